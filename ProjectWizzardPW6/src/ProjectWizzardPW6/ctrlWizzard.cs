/*
 * Writes a message to a file, replacing any earlier content.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using PWID.Enumerations;
using PWID.Interfaces;
using ZALVAREN.DtmLib;

namespace ZALVAREN.ProjectWizzardPW6
{
    public static class ctrlWizzard
    {
        public static void LogToFile(string path, string msg)
        {
            // Deleting first ensures no old content is left. The encoding's BOM flag has no effect
            // here because GetBytes writes no preamble.
            if (File.Exists(path)) File.Delete(path);

            FileStream fs = File.Create(path);
            Byte[] bytes = new UTF8Encoding(true).GetBytes(msg);
            fs.Write(bytes, 0, bytes.Length);
            fs.Flush();
            fs.Close();
        }

    }
}
