using System.Windows;

namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// Interaktionslogik für "App.xaml"
    /// </summary>
    public partial class App : Application
    {

    }
}
