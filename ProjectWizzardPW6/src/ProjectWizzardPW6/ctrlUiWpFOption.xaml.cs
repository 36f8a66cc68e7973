using System.Windows;
using System.Windows.Controls;
using ZALVAREN.DtmLib;

namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// Interaction logic for ctrlUiWpFOption.xaml: the scan options (data upload, COM port) shown in a dialog window.
    /// The choice counts only when the dialog is left with OK.
    /// </summary>
    public partial class ctrlUiWpFOption : UserControl
    {
        public ctrlUiWpFOption(bool autoUpload)
        {
            InitializeComponent();

            ScanOption_AutoUpload = autoUpload;
            SelectedIndexComPort = ctrlUiWpFWizzard.m_ViewModel.SelectedIndexComPort;

            CHK_AutoUpload.Content = DtmTexte.Text("DevM_sId_180327_143334");   // Gerätedaten laden
            CHK_AutoUpload.IsChecked = autoUpload;
            Label_ComPort.Text = DtmTexte.Text("6177");                         // RS232
            CB_ComPort.ItemsSource = ctrlUiWpFWizzard.m_ViewModel.ListOfComPorts;
            CB_ComPort.SelectedIndex = SelectedIndexComPort;
            btOk.Content = DtmTexte.Text("5");
            btCancel.Content = DtmTexte.Text("12");
        }

        /// <summary>True until the dialog is left with OK (closing the window cancels).</summary>
        public bool Canceled { get; private set; } = true;

        public bool ScanOption_AutoUpload { get; private set; }

        public int SelectedIndexComPort { get; private set; }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            ScanOption_AutoUpload = CHK_AutoUpload.IsChecked == true;
            // Without any COM port nothing is selected, and the index stays as it was.
            if (CB_ComPort.SelectedIndex >= 0)
                SelectedIndexComPort = CB_ComPort.SelectedIndex;
            Canceled = false;
            Window.GetWindow(this).Close();
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }
    }
}
