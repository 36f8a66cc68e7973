/*
 * Writes one message to a file, replacing any earlier content.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace ZALVAREN.ProjectWizzardPW5
{
    public static class ctrlWizzard
    {
        public static void LogToFile(string path, string msg)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            FileStream fs = File.Create(path);
            // The true flag only affects GetPreamble; GetBytes emits no byte order mark, so the
            // file holds just the message bytes.
            Byte[] buffer = new UTF8Encoding(true).GetBytes(msg);
            fs.Write(buffer, 0, buffer.Length);
            fs.Flush();
            fs.Close();
        }
    }
}
