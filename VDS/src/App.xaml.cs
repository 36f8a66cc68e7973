/*
 * Starts the WPF application and opens the main window at startup.
 */
using System.Windows;

namespace ZALVAREN.VDS;

public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        new MainWindow().Show();
    }
}
