using System.Collections.Generic;
using CommunicationComponentInterface.Data;

namespace Communication.BaseClasses
{
	/// <summary>
	/// Base of the communication adapters: requests from the host are only queued here and are
	/// worked off in the adapter's DoJobs, on the thread that calls it.
	/// </summary>
	public abstract class CommAdapterBase
	{
		protected readonly Queue<RequestData> RequestQueue = new Queue<RequestData>();

		/// <summary>False before initialization and once release has begun: requests are refused.</summary>
		protected bool AcceptRequests { get; set; }

		protected bool EnqueueRequest(RequestData request)
		{
			if (!AcceptRequests)
				return false;
			lock (RequestQueue)
			{
				RequestQueue.Enqueue(request);
			}
			return true;
		}

		/// <summary>
		/// Takes the request at the head of the queue if it can be started now, otherwise leaves
		/// it there (and every request behind it); null when nothing is taken.
		/// </summary>
		protected RequestData DequeueRequest(System.Func<RequestData, bool> canStart)
		{
			lock (RequestQueue)
			{
				if ((RequestQueue.Count > 0) && canStart(RequestQueue.Peek()))
					return RequestQueue.Dequeue();
				return null;
			}
		}

		protected int QueuedRequests
		{
			get
			{
				lock (RequestQueue)
				{
					return RequestQueue.Count;
				}
			}
		}
	}
}
