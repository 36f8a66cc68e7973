// Stand-in for the ZalvarenDnHtmlViewer library's ZalvarenViewerControl (outside code that can't be
// had here): shows an HTML file as plain text, line breaks kept, tags dropped and entities decoded.
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ZalvarenDnHtmlViewer
{
    public class ZalvarenViewerControl : UserControl
    {
        private readonly TextBox text = new TextBox();

        public ZalvarenViewerControl()
        {
            text.Multiline = true;
            text.ReadOnly = true;
            text.ScrollBars = ScrollBars.Both;
            text.WordWrap = false;
            text.Dock = DockStyle.Fill;
            Controls.Add(text);
        }

        public void ShowHtmlFile(string fileName)
        {
            string html = File.ReadAllText(fileName);
            html = Regex.Replace(html, @"\r?\n", " ");
            html = Regex.Replace(html, @"<\s*(br|/p|/tr|/h\d|/div|/li)\s*/?>", "\r\n", RegexOptions.IgnoreCase);
            text.Text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", ""));
        }
    }
}
