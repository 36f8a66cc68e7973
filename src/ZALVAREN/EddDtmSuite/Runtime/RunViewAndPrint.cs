using System.Diagnostics;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Runs the environmental specific functions for printing and viewing.
    /// </summary>
    public class RunViewAndPrint
    {
        /// <summary>
        /// Starts the Viewer and save the pdf document to disk
        /// </summary>
        /// <param name="document"></param>
        /// <param name="viewerPath"></param>
        /// <param name="documentPath"></param>
        /// <returns></returns>
        public static bool StartViewerAndSaveDocument(Stream document, string viewerPath, string documentPath, string importerPath)
        {
            // This overload always shows the document and passes the importer, which is used only
            // if that file exists.
            return StartViewer(document, viewerPath, true, documentPath, true, importerPath);
        }

        /// <summary>
        /// Starts the Viewer and save the pdf document to disk.
        /// </summary>
        /// <param name="document">The Xml stream with the document content.</param>
        /// <param name="viewerPath">The path to the PDF-viewer.</param>
        /// <param name="documentPath">The path where to svae the pdf document.</param>
        /// <param name="showDocument">If true theshows Pdf-Viewer.</param>
        /// <returns></returns>
        public static bool StartViewerAndSaveDocument(Stream document, string viewerPath, string documentPath, bool showDocument = true)
        {
            return StartViewer(document, viewerPath, true, documentPath, showDocument, string.Empty);
        }
        
        #region private Methods
        static bool StartViewer(Stream document, string viewerPath, bool saveDocument, string documentPath, bool showPdfDocument, string importerPath)
        {
            Trace.WriteLine("+ StartViewer", "Documentation");
            bool success = true;
            string pdfGeneratorPath = viewerPath;
            string filePath = Path.GetTempPath();
            // The GUID in "N" format, 32 hex digits without hyphens, makes the name unique, so
            // parallel calls do not overwrite each other's temp files; the files are not deleted
            // here.
            string fileName = "PrintingDocument" + System.Guid.NewGuid().ToString("N") + ".xml";
            string fullPath = Path.Combine(filePath, fileName);

            // Save Xml Stream
            using (Stream fs = File.OpenWrite(fullPath))
            {
                // Output stream to file
                byte[] buffer = new byte[16384];
                // The stream must be seekable; it is rewound before copying and again afterwards
                // so the caller can read it once more.
                document.Seek(0, SeekOrigin.Begin);
                int bytesRead;
                while ((bytesRead = document.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fs.Write(buffer, 0, bytesRead);
                }
                document.Seek(0, SeekOrigin.Begin);
            }

            Process pdfGenerator = new Process();

            // Set argument
            // NOTE: If the arg-file contains any white space,
            // enclose the filename in doubble quotes:
            string dialogArguments = "\"" + fullPath + "\"";
            if (saveDocument)
            {
                if (!showPdfDocument)
                {
                    dialogArguments += " /dontshow";
                }
                dialogArguments += " /save";
                // An empty documentPath sends /save without a target path.
                if (documentPath != "")
                {
                    dialogArguments = dialogArguments + " \"" + documentPath + "\"";
                }
                try
                {
                    // Creating the target folder is best effort; a null or empty path or an access
                    // failure is ignored, and the generator then reports any error itself.
                    if (!Directory.Exists(Path.GetDirectoryName(documentPath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(documentPath));
                    }
                }
                catch
                {
                }
            }
            if (!string.IsNullOrEmpty(importerPath) && File.Exists(importerPath))
            {
                dialogArguments += " /import \"" + importerPath + "\"";
            }
            pdfGenerator.StartInfo.Arguments = dialogArguments;
            pdfGenerator.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // The executable is started from viewerPath, where it was found.
            if (File.Exists(Path.Combine(pdfGeneratorPath, "PdfGenerator.exe")))
            {
                pdfGenerator.StartInfo.FileName = Path.Combine(pdfGeneratorPath, "PdfGenerator.exe");
            }
            else
            {
                Trace.WriteLine("PdfGenerator.exe not found");
                return false;
            }
            pdfGenerator.StartInfo.WorkingDirectory = pdfGeneratorPath;
            Trace.WriteLine(pdfGenerator.StartInfo.WorkingDirectory, "Viewer WorkingDirectory: ");
            Trace.WriteLine(pdfGenerator.StartInfo.Arguments, "Viewer Arguments: ");
            success = pdfGenerator.Start();
            if (!success)
            {
                // Start returns false when no new process was started, and reading ExitCode then
                // can itself throw.
                Trace.WriteLine("StartViewer failed, ExitCode: " + pdfGenerator.ExitCode, "Documentation");
                return false;
            }
            else
            {
                // Wait 30 seconds to view and save document
                bool pdfGeneratorExit = pdfGenerator.WaitForExit(30000);

                // After the timeout the generator is left running and the call reports failure.
                if (!pdfGeneratorExit)
                {
                    Trace.WriteLine("StartViewer failed takes, longer than 30 seconds", "Documentation");
                    return false;
                }
            }
            
            Trace.WriteLine("- StartViewer", "Documentation");
            // Only exit code 0 counts as success, so a document is only reported saved after the
            // generator has finished.
            return (pdfGenerator.ExitCode == 0);
        }
        #endregion
    }
}
