using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DataSystem.RestClient;

namespace ZALVAREN.VDS.CustomControls
{
    /// <summary>The login of the online data system in a window over the main window.</summary>
    public class WpfEmbeddedBrowser : IBrowser
    {
        private readonly Window owner;

        public WpfEmbeddedBrowser(Window owner)
        {
            this.owner = owner;
        }

        public Task<string> InvokeAsync(string startUrl, string endUrl)
        {
            TaskCompletionSource<string> result = new TaskCompletionSource<string>();
            WebBrowser webBrowser = new WebBrowser();
            Window window = new Window { Owner = owner, Width = 900, Height = 700, Title = owner.Title, Content = webBrowser };
            webBrowser.Navigating += (sender, e) =>
            {
                // The login is over once it sends the browser to the end address.
                if (e.Uri != null && e.Uri.ToString().StartsWith(endUrl, StringComparison.OrdinalIgnoreCase))
                {
                    e.Cancel = true;
                    result.TrySetResult(e.Uri.ToString());
                    window.Close();
                }
            };
            window.Closed += (sender, e) => result.TrySetResult(null);
            window.Show();
            webBrowser.Navigate(new Uri(startUrl));
            return result.Task;
        }
    }
}
