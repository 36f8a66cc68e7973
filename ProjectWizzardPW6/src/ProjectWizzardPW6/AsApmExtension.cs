/*
 * Adapts a Task<T> to the Begin/End asynchronous pattern. It returns a proxy task whose AsyncState
 * is the caller's state. When the source task finishes, its exceptions, cancellation or result are
 * copied into the proxy, and then the callback is invoked with the proxy.
 */
using System;
using System.Threading.Tasks;

namespace ZALVAREN.ProjectWizzardPW6
{
    public static class AsApmExtension
    {
        public static IAsyncResult AsApm<T>(this Task<T> task, AsyncCallback callback, Object state)
        {
            if (task == null) throw new ArgumentNullException("task");

            var tcs = new TaskCompletionSource<T>(state);
            task.ContinueWith(t =>
            {
                if (t.IsFaulted) tcs.TrySetException(t.Exception.InnerExceptions);
                else if (t.IsCanceled) tcs.TrySetCanceled();
                else tcs.TrySetResult(t.Result);
                // The callback runs after the proxy is completed, so an End call made inside it
                // does not block.
                if (callback != null) callback(tcs.Task);
            }, TaskScheduler.Default);

            return tcs.Task;
        }
    }
}
