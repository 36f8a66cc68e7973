/*
 * Enables visual styles and runs FormMain on an STA thread, passing it the command-line arguments.
 */
using System;
using System.Windows.Forms;

namespace ZALVAREN.Comtest
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain(args));
        }
    }
}
