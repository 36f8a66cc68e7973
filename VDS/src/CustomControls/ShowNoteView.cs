using System.Windows;

namespace ZALVAREN.VDS.CustomControls
{
    /// <summary>A window showing a device's note.</summary>
    public class ShowNoteView : Window
    {
    }
}
