using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using ZALVAREN.DtmLib;

namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// View model of a list of found devices (Ethernet, Bluetooth): the devices, the search filter over their texts and
    /// the number of found devices. Adding and removing devices switches the wizard's apply button.
    /// </summary>
    public abstract class DeviceList_VM<TDevice> : INotifyPropertyChanged
    {
        private ObservableCollection<TDevice> myDevices = new ObservableCollection<TDevice>();
        private TDevice selectedItem;
        private string searchText = string.Empty;
        private int numberFilteredDevices = 0;
        private string languageShortname = "DE";

        protected abstract bool IsChecked(TDevice device);
        protected abstract bool IsVisible(TDevice device);
        protected abstract void SetVisible(TDevice device, bool visible);
        /// <summary>The texts of a device the search looks in.</summary>
        protected abstract string[] SearchedTexts(TDevice device);

        public ObservableCollection<TDevice> MyDevices
        {
            get { return myDevices; }
            set
            {
                myDevices = value;
                RaisePropertyChanged("MyDevices");
                FilterDevices();
            }
        }

        public TDevice SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }

        public void AddDevice(TDevice device)
        {
            myDevices.Add(device);
            FilterDevices();
            ctrlUiWpFWizzard.m_ViewModel.IsVisible_DeviceApplyButton = true;
        }

        public void RemoveDevice(TDevice device)
        {
            myDevices.Remove(device);
            FilterDevices();
            if (myDevices.Count == 0)
                ctrlUiWpFWizzard.m_ViewModel.IsVisible_DeviceApplyButton = false;
        }

        public void ClearDevices()
        {
            if (myDevices != null)
            {
                // The collection is bound to the grid, so it is changed on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    myDevices.Clear();
                    FilterDevices();
                    ctrlUiWpFWizzard.m_ViewModel.IsVisible_DeviceApplyButton = false;
                });
            }
        }

        public bool IsOnlyOneDeviceChecked()
        {
            return myDevices.Count(device => IsChecked(device)) == 1;
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                FilterDevices();
                RaisePropertyChanged("SearchText");
            }
        }

        private void FilterDevices()
        {
            int numFilteredDevices = 0;
            foreach (TDevice device in myDevices)
            {
                SetVisibilityOfDevice(device);
                if (IsVisible(device)) numFilteredDevices++;
            }
            numberFilteredDevices = numFilteredDevices;
            RaisePropertyChanged("NumberFoundDevices");
        }

        /// <summary>
        /// An empty search shows every device; otherwise a device is shown if one of its texts contains the search
        /// text, ignoring case.
        /// </summary>
        public void SetVisibilityOfDevice(TDevice device)
        {
            SetVisible(device, searchText == string.Empty
                || SearchedTexts(device).Any(text => text != null && text.ToLower().Contains(searchText.ToLower())));
        }

        /// <summary>
        /// Same texts as the USB list: the total count, or with a search the filtered count, the total and the search
        /// text.
        /// </summary>
        public string NumberFoundDevices
        {
            get
            {
                string msg = DtmTexte.Text("SampleDevA_sId_210602_141449");
                if (searchText == string.Empty)
                    return msg.Replace("{0}", myDevices.Count.ToString());
                msg = DtmTexte.Text("SampleDevA_sId_210621_113855");
                msg = msg.Replace("{0}", numberFilteredDevices.ToString());
                msg = msg.Replace("{1}", myDevices.Count.ToString());
                return msg.Replace("{2}", "\"" + searchText + "\"");
            }
        }

        public string LanguageShortname
        {
            get { return languageShortname; }
            set
            {
                if (languageShortname != value)
                {
                    languageShortname = value;
                    RaisePropertyChanged("LanguageShortname");
                    RaisePropertyChanged("NumberFoundDevices");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName = null)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
