/*
 * Provides bindable rows for Ethernet, Bluetooth and USB devices, plus a holder for found-device
 * XML elements. Each row class implements INotifyPropertyChanged and raises events from the
 * setters of the shown values: name or caption, serial, tag, address, visibility and checked
 * state. Catalogue node, catalogue id, level and error state change without events. All three rows
 * build DeviceIcon on each read from the catalogue node's icon through the shared
 * EthernetDevice.IconSource helper. Only the Bluetooth row checks a selection, against its device
 * info and busy flag, and it shows a modal warning when it refuses one.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Xml;
using ZALVAREN.DtmLib;
using PWID.Interfaces;
using System.Windows.Media;

namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// One selectable Ethernet device row. The setters that raise PropertyChanged are the ones a
    /// bound view follows.
    /// </summary>
    public class EthernetDevice : INotifyPropertyChanged
    {
        private string name;
        private string serialnumber;
        private string tag;
        private string adresse;
        /// <summary>
        /// The only source of DeviceIcon. While it is null the row has no icon.
        /// </summary>
        private IPACTwareCatalogueNode catalogueNode;
        private string catalogueId;
        /// <summary>
        /// Null until DeviceInfoNode is assigned. deviceInfoXmlDocument is rebuilt from it on each
        /// assignment.
        /// </summary>
        private XmlNode deviceInfoNode;
        private XmlDocument deviceInfoXmlDocument;
        /// <summary>
        /// Starts as an empty string rather than null. It raises no event when changed.
        /// </summary>
        private string errorState;
        private bool isVisible;
        private bool isChecked;
        /// <summary>
        /// Stays at the int default of 0 unless Level is set, because the constructor does not
        /// touch it.
        /// </summary>
        private int level;

        #region Properties

        public string Serialnumber
        {
            get
            {
                return serialnumber;
            }
            set
            {
                serialnumber = value;
                RaisePropertyChanged("Serialnumber");
            }
        }

        public string Adresse
        {
            get
            {
                return adresse;
            }
            set
            {
                adresse = value;
                RaisePropertyChanged("Adresse");
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
                // Caption mirrors Name, so it must be announced together with it.
                RaisePropertyChanged("Caption");
            }
        }

        /// <summary>
        /// Read-only and returns the same string as Name, so a binding to either shows the same
        /// text.
        /// </summary>
        public string Caption
        {
            get
            {
                return name;
            }

        }

        public string TAG
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
                RaisePropertyChanged("TAG");
            }
        }

        /// <summary>
        /// Setting it raises no PropertyChanged, not even for DeviceIcon, so a bound icon keeps the
        /// image it read earlier.
        /// </summary>
        public IPACTwareCatalogueNode CatalogueNode
        {
            get
            {
                return catalogueNode;
            }
            set
            {
                catalogueNode = value;
            }
        }

        public string CatalogueId
        {
            get
            {
                return catalogueId;
            }
            set
            {
                catalogueId = value;
            }
        }

        /// <summary>
        /// Frees the GDI bitmap handle returned by GetHbitmap. Disposing the managed Bitmap does
        /// not release that handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// The image of a catalogue icon; the GDI bitmap made on the way is freed after it is copied.
        /// </summary>
        internal static ImageSource IconSource(System.Drawing.Icon icon)
        {
            // The using block disposes the intermediate managed bitmap once the GDI copy has been
            // taken from it.
            using (var bitmap = icon.ToBitmap())
            {
                // GetHbitmap creates a separate GDI bitmap, and the caller owns that handle.
                var handle = bitmap.GetHbitmap();
                try
                {
                    // The pixels are copied into a WPF BitmapSource, so the handle can be deleted
                    // even though the source is returned. IntPtr.Zero means no palette, and
                    // Int32Rect.Empty takes the whole bitmap.
                    var imageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    return imageSource;
                }
                finally
                {
                    // Runs after the return value is computed, and also when the conversion
                    // throws, so the handle is released on both paths.
                    DeleteObject(handle);
                }
            }
        }

        public ImageSource DeviceIcon
        {
            get
            {
                // A new bitmap source is built from the catalogue icon on every read. Without a
                // catalogue node there is no icon.
                if (catalogueNode != null)
                {
                    return EthernetDevice.IconSource(catalogueNode.Icon);
                }
                else
                    return null;
            }
        }

        public XmlNode DeviceInfoNode
        {
            get
            {
                return deviceInfoNode;
            }
            set
            {
                // The node is deep-imported into a fresh document as its root.
                // DeviceInfoXmlDocument therefore stays a copy, rebuilt on every assignment, and
                // later changes to the source node are not reflected.
                deviceInfoNode = value;
                deviceInfoXmlDocument = new XmlDocument();
                var node = deviceInfoXmlDocument.ImportNode(deviceInfoNode, true);
                deviceInfoXmlDocument.AppendChild(node);
            }
        }

        /// <summary>
        /// Has no setter and can only change through DeviceInfoNode. It stays null until that
        /// property is first assigned.
        /// </summary>
        public XmlDocument DeviceInfoXmlDocument
        {
            get
            {
                return deviceInfoXmlDocument;
            }
        }

        /// <summary>
        /// Raises no event. This row never reads it.
        /// </summary>
        public string ErrorState
        {
            get
            {
                return errorState;
            }
            set
            {
                errorState = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// No validation here: any value is stored, and the event is raised even when the value has
        /// not changed.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }

            set
            {
                isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Raises no PropertyChanged, so a view bound to it does not follow later changes.
        /// </summary>
        public int Level
        {
            get
            {
                return level;
            }

            set
            {
                level = value;
            }
        }
        #endregion

        /// <summary>
        /// Level is left at 0 here, whereas USBDevice starts at 1.
        /// </summary>
        public EthernetDevice()
        {
            // Goes through the setter, but no handler can be attached yet, so the null check in
            // RaisePropertyChanged makes the event a no-op.
            IsChecked = false;
            // The remaining state is written through the fields, so no events are attempted for
            // it.
            isVisible = true;
            deviceInfoNode = null;
            deviceInfoXmlDocument = null;
            errorState = string.Empty;
        }

        /// <summary>
        /// Handlers are called synchronously on the thread that runs the setter.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// A null name means, by the INotifyPropertyChanged convention, that all properties
        /// changed. Every call in this file passes an explicit name.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }
    }

    /// <summary>
    /// One selectable Bluetooth device row. Unlike the Ethernet and USB rows, a checked state is
    /// only accepted when device info is present and the device is not busy.
    /// </summary>
    public class BluetoothDevice : INotifyPropertyChanged
    {
        private string name;
        private string serialnumber;
        private string tag;
        private string adresse;
        private IPACTwareCatalogueNode catalogueNode;
        private string catalogueId;
        /// <summary>
        /// Blocks only a new selection and drives BusyText. It never unchecks a row that is already
        /// checked.
        /// </summary>
        private bool isDeviceBusy;
        /// <summary>
        /// Its null state is the first reason IsChecked refuses a selection.
        /// </summary>
        private XmlNode deviceInfoNode;
        private XmlDocument deviceInfoXmlDocument;
        /// <summary>
        /// Compared with string.Empty by value. Any other value appears in the missing-info warning
        /// in place of the device name.
        /// </summary>
        private string errorState;
        private bool isVisible;
        private bool isChecked;
        private int level;       

        #region Properties

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
                RaisePropertyChanged("Caption");
            }
        }

        public string Caption
        {
            get
            {
                return name;
            }

        }

        public string Serialnumber
        {
            get
            {
                return serialnumber;
            }
            set
            {
                serialnumber = value;
                RaisePropertyChanged("Serialnumber");
            }
        }

        public string TAG
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
                RaisePropertyChanged("TAG");
            }
        }

        public string Adresse
        {
            get
            {
                return adresse;
            }
            set
            {
                adresse = value;
                RaisePropertyChanged("Adresse");
            }
        }

        public IPACTwareCatalogueNode CatalogueNode
        {
            get
            {
                return catalogueNode;
            }
            set
            {
                catalogueNode = value;
            }
        }

        public string CatalogueId
        {
            get
            {
                return catalogueId;
            }
            set
            {
                catalogueId = value;
            }
        }

        /// <summary>
        /// Shares the Ethernet helper, so each read builds a new ImageSource from the catalogue
        /// icon.
        /// </summary>
        public ImageSource DeviceIcon
        {
            get
            {
                if (catalogueNode != null)
                {
                    return EthernetDevice.IconSource(catalogueNode.Icon);
                }
                else
                    return null;
            }
        }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public bool IsChecked
        {
            get
            {
                return isChecked;
            }

            set
            {
                // Setting the current value again does nothing and raises no event.
                if (value != isChecked)
                {
                    //Falls das Gerät ausgewählt wird aber ProjectWizzard keine DevicInfo bekommen hat dies zurückweisen
                    if (value == true)
                    {
                        // Without device info the selection is refused. The warning names the
                        // error state if one is set, otherwise the device name.
                        if (deviceInfoNode == null)
                        {
                            string message;
                            // Supplies the warning box caption. TrimEnd removes every trailing
                            // colon from the looked-up text.
                            string dmg = DtmTexte.Text("DevA_sId_180327_145510").TrimEnd(':');
                            if (errorState != string.Empty)
                            {
                                // Replace substitutes every "{0}" in the text. Unlike
                                // string.Format, other braces are left as they are and cannot
                                // cause a format error.
                                message = DtmTexte.Text("DevA_sId_220413_143108").Replace("{0}", errorState);
                            }
                            else
                            {
                                message = DtmTexte.Text("DevA_sId_220413_143108").Replace("{0}", name);
                            }

                            // The box is modal, so the setter, and the binding update that called
                            // it, waits until the user closes it.
                            MessageBox.Show(message, dmg, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                            isChecked = false;
                            // The event is raised even though the field stays false, so a bound
                            // checkbox that already shows a tick is reset.
                            RaisePropertyChanged("IsChecked");
                        }
                        //Falls das Gerät ausgewählt wird aber von Dtm belegt ist ProjectWizzard zurückweisen 
                        else
                        {
                            // A device reported busy is also refused, and the warning names its
                            // serial number.
                            if (isDeviceBusy)
                            {
                                // Reached only when device info is present. A busy device without
                                // info gets the missing-info warning instead, because that test
                                // comes first.
                                string dmg = DtmTexte.Text("DevB_sId_180119_091135");
                                // Only the serial number is filled in, so a row with a null serial
                                // shows the text without it.
                                string message = DtmTexte.Text("DevA_sId_220411_151616").Replace("{0}", serialnumber);
                                MessageBox.Show(message, dmg, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                                isChecked = false;
                                RaisePropertyChanged("IsChecked");
                            }
                            else
                            {
                                // Reached only when device info exists and the device is not busy.
                                isChecked = value;
                                RaisePropertyChanged("IsChecked");
                            }
                        }
                    }
                    else
                    {
                        // Unchecking is always accepted.
                        isChecked = value;
                        RaisePropertyChanged("IsChecked");
                    }
                }
            }
        }

        /// <summary>
        /// Raises no event, like Level on the other rows.
        /// </summary>
        public int Level
        {
            get
            {
                return level;
            }

            set
            {
                level = value;
            }
        }

        /// <summary>
        /// Setting busy does not change IsChecked, so a row checked earlier stays checked.
        /// </summary>
        public bool IsDeviceBusy
        {
            get
            {
                return isDeviceBusy;
            }
            set
            {
                isDeviceBusy = value;
                RaisePropertyChanged("IsDeviceBusy");
                // BusyText depends on IsDeviceBusy, so both are announced.
                RaisePropertyChanged("BusyText");
            }
        }

        public string ErrorState
        {
            get
            {
                return errorState;
            }
            set
            {
                errorState = value;
            }
        }

        /// <summary>
        /// Returns an empty string, not null, when the device is free, so a bound text element
        /// shows nothing.
        /// </summary>
        public string BusyText
        {
            get
            {
                if (isDeviceBusy)
                {
                    return DtmTexte.Text("DevA_sId_210616_111153");
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Assigning device info does not reopen a refused selection. The row stays unchecked until
        /// IsChecked is set to true again.
        /// </summary>
        public XmlNode DeviceInfoNode
        {
            get
            {
                return deviceInfoNode;
            }
            set
            {
                deviceInfoNode = value;
                deviceInfoXmlDocument = new XmlDocument();
                var node = deviceInfoXmlDocument.ImportNode(deviceInfoNode, true);
                deviceInfoXmlDocument.AppendChild(node);
            }
        }

        public XmlDocument DeviceInfoXmlDocument
        {
            get
            {
                return deviceInfoXmlDocument;
            }
        }
        #endregion

        public BluetoothDevice()
        {
            // This goes through the setter, but since the value equals the default false, no check
            // or event takes place.
            IsChecked = false;
            isVisible = true;          
            isDeviceBusy = false;
            deviceInfoNode = null;
            deviceInfoXmlDocument = null;
            // With the error state empty, the missing-info warning names the device instead.
            errorState = String.Empty;        
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same pattern as in the Ethernet row: the event is raised only when a handler is
        /// attached.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }
    }

    /// <summary>
    /// One selectable USB device row. Selection is not validated here.
    /// </summary>
    public class USBDevice : INotifyPropertyChanged
    {
        private string serialnumber;
        /// <summary>
        /// Vendor and product ids are stored without events, so they suit values that are fixed
        /// before the row is shown.
        /// </summary>
        private string vendorId;
        private string productId;
        /// <summary>
        /// The USB row has no name field. Its caption comes from this value.
        /// </summary>
        private string dtmName;
        private IPACTwareCatalogueNode catalogueNode;
        private string catalogueId;
        /// <summary>
        /// A flag stored without any event and not read anywhere in this class.
        /// </summary>
        private bool usesZalvarenUsbDtm;
        private bool isVisible;
        private bool isChecked;
        private int level;



        #region Properties
        /// <summary>
        /// Serialnumber is the only identifier on this row that raises a change event.
        /// </summary>
        public string Serialnumber
        {
            get
            {
                return serialnumber;
            }
            set
            {
                serialnumber = value;
                RaisePropertyChanged("Serialnumber");
            }
        }

        public string VendorId
        {
            get
            {
                return vendorId;
            }
            set
            {
                vendorId = value;
            }
        }

        public string ProductId
        {
            get
            {
                return productId;
            }
            set
            {
                productId = value;
            }
        }

        /// <summary>
        /// Also announces Caption, because Caption reads this field.
        /// </summary>
        public string DtmName
        {
            get
            {
                return dtmName;
            }
            set
            {
                dtmName = value;
                RaisePropertyChanged("DtmName");
                RaisePropertyChanged("Caption");
            }
        }

        /// <summary>
        /// Read-only and returns dtmName, so it is null until DtmName is set.
        /// </summary>
        public string Caption
        {
            get
            {
                return dtmName;
            }

        }

        public IPACTwareCatalogueNode CatalogueNode
        {
            get
            {
                return catalogueNode;
            }
            set
            {
                catalogueNode = value;
            }
        }

        public string CatalogueId
        {
            get
            {
                return catalogueId;
            }
            set
            {
                catalogueId = value;
            }
        }

        /// <summary>
        /// Built through EthernetDevice.IconSource on each read, as in the other rows.
        /// </summary>
        public ImageSource DeviceIcon
        {
            get
            {
                if (catalogueNode != null)
                {
                    return EthernetDevice.IconSource(catalogueNode.Icon);
                }
                else
                    return null;
            }
        }

        public bool UsesZalvarenUsbDtm
        {
            get
            {
                return usesZalvarenUsbDtm;
            }
            set
            {
                usesZalvarenUsbDtm = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Any value is accepted without checks, and an event is raised even when the value is
        /// unchanged.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }

            set
            {
                isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        public int Level
        {
            get
            {
                return level;
            }

            set
            {
                level = value;
            }
        }
        #endregion


        /// <summary>
        /// Unlike the other rows, the constructor leaves the catalogue fields null without setting
        /// them explicitly.
        /// </summary>
        public USBDevice()
        {
            // Goes through the setter while no handler is attached, so no event reaches any
            // listener.
            IsChecked = false;
            isVisible = true;
            // USB rows start at level 1. The Ethernet and Bluetooth rows keep the default 0.
            level = 1;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }
    }

    /// <summary>
    /// The FoundDevice entries of a VEGAidentify document, one XML element each.
    /// </summary>
    public class FoundDeviceCollection : System.Collections.ObjectModel.Collection<XmlElement>
    {
    }

    /// <summary>
    /// Holds the collected found-device elements in a single public field rather than a property.
    /// </summary>
    public class FoundAndIdentifiedDevices
    {
        /// <summary>
        /// A public field, so callers can replace the collection or set it to null. WPF data
        /// binding does not bind to fields.
        /// </summary>
        public FoundDeviceCollection VEGAidentify;

        public FoundAndIdentifiedDevices()
        {
            // The collection is created up front, so VEGAidentify is non-null unless it is
            // reassigned.
            VEGAidentify = new FoundDeviceCollection();
        }
    }
}
