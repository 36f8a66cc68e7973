using System;
using System.Diagnostics;
using System.IO;

namespace ZALVAREN.Documentation.Generator
{
    public static class Program
    {
        /// <summary>
        /// PdfGenerator "&lt;xml&gt;" [/dontshow] /save ["&lt;pdf&gt;"] [/import "&lt;path&gt;"]: makes the PDF of the
        /// Navigation XML, hands it to the import tool and shows it. Without a target the PDF goes
        /// beside the XML. Exit code 0 when the PDF was made.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
                return 1;
            var save = Array.IndexOf(args, "/save");
            var pdf = save >= 0 && save + 1 < args.Length && args[save + 1] != "/import" && args[save + 1] != "/dontshow" ? args[save + 1] : Path.ChangeExtension(args[0], ".pdf");
            if (!new PdfGenerator().CreatePdfDocument(args[0], pdf))
                return 1;
            var import = Array.IndexOf(args, "/import");
            if (import >= 0 && import + 1 < args.Length)
                Process.Start(args[import + 1], "\"" + pdf + "\"");
            try
            {
                if (Array.IndexOf(args, "/dontshow") < 0)
                    Process.Start(pdf);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Trace.WriteLine("No viewer for " + pdf + ": " + ex.Message);
            }
            return 0;
        }
    }
}
