/*
 * Shows a filterable list of USB devices and shares its state with the wizard through the static
 * view model reference `m_USB_ViewModel`. Typing in the search box sets `SearchText`, which sets
 * each device's `IsVisible` and updates the found-devices message. Assigning `MyDevices` switches
 * the note text, the device count and several wizard controls between their empty-list and
 * non-empty-list states. Row selection checks devices, and double-clicking a row or pressing the
 * apply button hands control back to the wizard's view model.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZALVAREN.DtmLib;

namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// Interaction logic for ctrlUiWpfUsbDevices.xaml
    /// </summary>
    public partial class ctrlUiWpfUsbDevices : UserControl
    {
        /// <summary>
        /// Static, so the wizard and the handlers below reach the view model without a reference to
        /// the control; each new control instance replaces it.
        /// </summary>
        public static ctrlUiWpfUsbDevices_VM m_USB_ViewModel;

        public ctrlUiWpfUsbDevices()
        {
            // Builds the XAML tree before the DataContext is set, so bindings resolve against the
            // view model assigned next.
            this.InitializeComponent();

            //-> Create and associate the ViewModel with the View
            this.DataContext = m_USB_ViewModel = new ctrlUiWpfUsbDevices_VM();

        }
        //============================================================
        private void btÜbernehmen_Click(object sender, RoutedEventArgs e)
        {
            // Starts the wizard's user-configured scan and passes the current state of the
            // sub-device checkbox as its argument.
            ctrlUiWpFWizzard.m_ViewModel.StartUserConfiguredUSBScan(m_USB_ViewModel.SearchSubDevices_IsChecked);
        }
        //==========================================================
        private void txtSearchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting SearchText re-runs the filter and refreshes the count message for every
            // keystroke.
            m_USB_ViewModel.SearchText = (e.Source as TextBox).Text;

            // Non-empty text shows the reset button and collapses the placeholder; empty text
            // brings the placeholder back and hides the reset button.
            if ((e.Source as TextBox).Text != string.Empty)
            {
                m_USB_ViewModel.ResetSearchText_Visible = Visibility.Visible;
                m_USB_ViewModel.IsVisible_SearchText = Visibility.Collapsed;
            }
            else
            {
                // Hidden rather than Collapsed keeps the reset button's layout space, so the
                // search box does not shift when it disappears.
                m_USB_ViewModel.ResetSearchText_Visible = Visibility.Hidden;
                m_USB_ViewModel.IsVisible_SearchText = Visibility.Visible;
            }
        }
        /// <summary>
        /// Clearing the Text raises TextChanged, which already resets SearchText and the
        /// visibilities; the explicit assignment below then filters once more with the empty text.
        /// </summary>
        private void btResetSearchText_Click(object sender, RoutedEventArgs e)
        {
            //-> Text löschen löst den Filter aus
            txtSearchText.Text = string.Empty;

            //-> SearchText-Textbox freigeben
            m_USB_ViewModel.SearchText = string.Empty;
        }

        /// <summary>
        /// Collapsing the placeholder uncovers the search text box underneath it.
        /// </summary>
        private void btSearch_Click(object sender, RoutedEventArgs e)
        {
            //-> Überschreibe "Suchen" durch Textbox
            m_USB_ViewModel.IsVisible_SearchText = Visibility.Collapsed;
        }
        #region old
        private void txtSearchText_MouseLeave(object sender, MouseEventArgs e)
        {
        }


        /// <summary>
        /// Only the first newly added item is examined, and it is marked checked only if it is a
        /// USBDevice; rows that are deselected keep their IsChecked value.
        /// </summary>
        private void gridData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //-> Ist die Maus im Auswahlkästchen?
            if (Mouse.GetPosition(gridData).X < 45.0)
            {
                // Guards against a null argument, an empty selection change and non-device rows
                // such as placeholder items.
                if ((e != null && e.AddedItems != null)
                    && e.AddedItems.Count > 0
                    && e.AddedItems[0] is USBDevice)
                {
                    (e.AddedItems[0] as USBDevice).IsChecked = true;
                }
            }
            else
            {
                if ((e != null && e.AddedItems != null)
                    && e.AddedItems.Count > 0
                    && e.AddedItems[0] is USBDevice)
                {
                    (e.AddedItems[0] as USBDevice).IsChecked = true;
                }
            }
        }

        /// <summary>
        /// A double-click applies the devices only when the selected row holds a USBDevice, so
        /// double-clicking empty grid space does nothing.
        /// </summary>
        private void gridData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (gridData.SelectedItem is USBDevice)
            {
                ctrlUiWpFWizzard.DevicesÜbernehmenClick();
            }
        }
        #endregion
    }













    //==========================================================================================
    public class ctrlUiWpfUsbDevices_VM : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing list bound to the grid; it stays null until MyDevices is first assigned, and
        /// every member that reads it checks for null.
        /// </summary>
        private ObservableCollection<USBDevice> myDevices;

        private bool isSorted = true;

        private USBDevice selectedItem;

        private bool chooseAll_IsChecked;
        private bool searchSubDevices_IsChecked;

        private bool isVisible_DeviceTableNoteText;
        private bool isVisible_NumberFoundDevices;

        /// <summary>
        /// Visible-device count from the last FilterUSBDevices run, used by NumberFoundDevices only
        /// while a search text is set.
        /// </summary>
        private int numberFilteredDevices = 0;

        private Visibility resetSearchText_Visible;

        private Visibility isVisible_SearchText;
        //===========================================
        private bool btÜbernehmen_IsEnabled = false;
        //===========================================

        public ObservableCollection<USBDevice> MyDevices
        {
            get { return myDevices; }
            // The wizard's controls are updated before the list is stored, and the change events
            // are raised only after the new list is in place.
            set
            {
                //-> Visibility-Handling
                if (value.Count == 0)
                {
                    // Empty list: shows the note text in place of the device table and hides the
                    // apply button and the auto-upload option.
                    IsVisible_DeviceTableNoteText = true;
                    IsVisible_NumberFoundDevices = false;

                    //-> Main Window: Wizzard
                    ctrlUiWpFWizzard.m_ViewModel.IsVisible_DeviceApplyButton = false;
                    ctrlUiWpFWizzard.m_ViewModel.IsVisible_ScanOption_AutoUploadData = false;
                    // Both branches hide the sub-device option, so it stays hidden whether or not
                    // devices were found.
                    ctrlUiWpFWizzard.m_ViewModel.IsVisible_SearchSubDevices = false;
                }
                else
                {
                    IsVisible_DeviceTableNoteText = false;
                    IsVisible_NumberFoundDevices = true;

                    //-> Main Window: Wizzard
                    ctrlUiWpFWizzard.m_ViewModel.IsVisible_DeviceApplyButton = true;
                    ctrlUiWpFWizzard.m_ViewModel.IsVisible_ScanOption_AutoUploadData = true;
                    ctrlUiWpFWizzard.m_ViewModel.IsVisible_SearchSubDevices = false;
                }

                //-> MyDevices
                myDevices = value;
                RaisePropertyChanged("MyDevices");
                // The count message depends on MyDevices, so it is refreshed together with it.
                RaisePropertyChanged("NumberFoundDevices");
            }
        }

        /// <summary>
        /// SelectedItem and IsSorted raise no change events, so a value set from code does not
        /// update any bound control.
        /// </summary>
        public USBDevice SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }

        public bool IsSorted
        {
            get { return isSorted; }
            set { isSorted = value; }
        }

        public bool ChooseAll_IsChecked
        {
            get { return chooseAll_IsChecked; }
            set
            {
                chooseAll_IsChecked = value;

                // Setting the flag with no list present only stores it; once a list exists, every
                // device, including the ones hidden by the filter, gets the same IsChecked value.
                if (MyDevices != null)
                {
                    //-> Alle Elemente der Collection ändern
                    foreach (USBDevice item in myDevices)
                    {
                        item.IsChecked = value;
                    }

                }

                RaisePropertyChanged("ChooseAll_IsChecked");
            }
        }
        public bool SearchSubDevices_IsChecked
        {
            get { return searchSubDevices_IsChecked; }
            set
            {
                searchSubDevices_IsChecked = value;
                RaisePropertyChanged("SearchSubDevices_IsChecked");
            }
        }

        /// <summary>
        /// Defaults: sub-device search on, empty-list note shown, count hidden, placeholder visible
        /// and reset button hidden, matching an empty search box.
        /// </summary>
        public ctrlUiWpfUsbDevices_VM()
        {
            //-> Voreinstellungen
            searchSubDevices_IsChecked = true;

            IsVisible_DeviceTableNoteText = true;

            IsVisible_NumberFoundDevices = false;

            resetSearchText_Visible = Visibility.Hidden;
            isVisible_SearchText = Visibility.Visible;
        }

        //==============================================================
        public void ClearDevices()
        {
            if (myDevices != null)
            {
                // The bound ObservableCollection has to be changed on the UI thread, so the clear
                // is marshalled through the dispatcher and callers on worker threads can use this
                // method.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    myDevices.Clear();
                    RaisePropertyChanged("NumberFoundDevices");

                    // Only the apply button is hidden; the note text and count visibility keep the
                    // values set by the last MyDevices assignment.
                    ctrlUiWpFWizzard.m_ViewModel.IsVisible_DeviceApplyButton = false;
                });
            }

        }
        //===========================================
        public bool BtÜbernehmen_IsEnabled
        {
            get { return btÜbernehmen_IsEnabled; }
            set
            {
                btÜbernehmen_IsEnabled = value;
                RaisePropertyChanged("BtÜbernehmen_IsEnabled");
            }
        }
        public Visibility ResetSearchText_Visible
        {
            get { return resetSearchText_Visible; }
            set
            {
                resetSearchText_Visible = value;
                RaisePropertyChanged("ResetSearchText_Visible");
            }
        }
        public Visibility IsVisible_SearchText
        {
            get { return isVisible_SearchText; }
            set
            {
                isVisible_SearchText = value;
                RaisePropertyChanged("IsVisible_SearchText");
            }
        }
        //================================================================

        #region Filter Data

        private string searchText = string.Empty;

        /// <summary>
        /// The filter runs before the change event is raised, so listeners reading
        /// NumberFoundDevices already see the new count.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;

                //-> Call Filter
                FilterUSBDevices();

                RaisePropertyChanged("SearchText");
            }
        }
        /// <summary>
        /// Every device is re-evaluated on each call and numberFilteredDevices is overwritten; for
        /// example, 3 of 5 devices matching gives 3.
        /// </summary>
        private void FilterUSBDevices()
        {
            if (myDevices != null)
            {
                int numFilteredDevices = 0;

                foreach (USBDevice device in myDevices)
                {
                    //-> Apply the Search Filter
                    SetVisibilityOfDevice(device);

                    //-> Number of filered Devices
                    if (device.IsVisible) numFilteredDevices++;
                }

                //-> Update the Number of filtered Devices
                numberFilteredDevices = numFilteredDevices;
                RaisePropertyChanged("NumberFoundDevices");

            }
        }
        public void SetVisibilityOfDevice(USBDevice device)
        {
            // The match is a case-insensitive substring test on DtmName or Serialnumber; for
            // example, "ab" matches a serial number "XAB12". An empty search makes every device
            // visible.
            if (searchText != string.Empty)
            {
                bool tempVisibile = false;

                if (device.DtmName.ToLower().Contains(searchText.ToLower())) tempVisibile = true;
                if (device.Serialnumber.ToLower().Contains(searchText.ToLower())) tempVisibile = true;

                if (tempVisibile)
                    device.IsVisible = true;
                else
                    device.IsVisible = false;
            }
            else
                device.IsVisible = true;
        }
        #endregion
        public bool IsVisible_DeviceTableNoteText
        {
            get { return isVisible_DeviceTableNoteText; }
            set
            {
                isVisible_DeviceTableNoteText = value;
                RaisePropertyChanged("IsVisible_DeviceTableNoteText");
            }
        }

        public bool IsVisible_NumberFoundDevices
        {
            get { return isVisible_NumberFoundDevices; }
            set
            {
                isVisible_NumberFoundDevices = value;
                RaisePropertyChanged("IsVisible_NumberFoundDevices");
            }
        }

        /// <summary>
        /// Builds the count message from localized text by replacing its numbered placeholders with
        /// values.
        /// </summary>
        public string NumberFoundDevices
        {
            get
            {
                string msg = DtmTexte.Text("SampleDevA_sId_210602_141449");

                if (MyDevices != null)
                {
                    // With no search, {0} becomes the total count; with a search, a second text
                    // gets the filtered count, the total and the quoted search text, e.g. 2, 7 and
                    // "ab".
                    if (searchText == string.Empty)
                        msg = msg.Replace("{0}", MyDevices.Count.ToString());
                    else
                    {
                        msg = DtmTexte.Text("SampleDevA_sId_210621_113855");
                        msg = msg.Replace("{0}", numberFilteredDevices.ToString());
                        msg = msg.Replace("{1}", MyDevices.Count.ToString());
                        msg = msg.Replace("{2}", "\"" + searchText + "\"");
                    }
                }
                else
                    msg = msg.Replace("{0}", "0");

                return msg;
            }
        }

        private string languageShortname = "DE";

        public string LanguageShortname
        {
            get { return languageShortname; }
            set
            {
                // The event is raised only on a real change, so setting the same value again
                // triggers no binding refresh.
                if (languageShortname != value)
                {
                    languageShortname = value;
                    RaisePropertyChanged("LanguageShortname");
                }
            }
        }

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        #region  Raise PropertyChanged Event
        /// <summary>
        /// Raises the PropertyChanged event when a property in this class changes
        /// </summary>
        /// <param name="propertyName">The Property that was changed</param>
        protected void RaisePropertyChanged(string propertyName = null)
        {
            //-> https://msdn.microsoft.com/en-us/library/ms171414(v=vs.110).aspx
            if (this.PropertyChanged != null)
            {
                // The null check avoids an exception when nothing is subscribed; a null property
                // name signals that all properties changed.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #endregion      
    }



}
