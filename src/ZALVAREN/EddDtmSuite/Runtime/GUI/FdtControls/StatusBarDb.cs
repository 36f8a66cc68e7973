/*
 * Shows the device tool's state in a Windows Forms status bar with nine owner-drawn panels:
 * connection status, communication activity, data source, two change flags, direct mode,
 * diagnosis, user role and a progress bar. Initialize loads the icons from the icons folder under
 * context.DtmPath and starts a 500 ms timer. After that, the Set methods turn context, user,
 * dataset and diagnosis states into text, tooltip and icon for one panel each, and they all go
 * through SetPanelInfo. SetPanelInfo invalidates the control only when a value actually changes.
 * Draw paints each panel from the stored values. DefWndProc routes erase and paint messages
 * through an off-screen bitmap that OnSizeChanged keeps at the control's size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Drawing.Design;
using System.IO;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    /// <summary>
    /// Each panel's contents live only in its StatusBarPanel object. Every panel is OwnerDraw, so
    /// what appears on screen is whatever Draw paints from each panel's Text and Icon, not the
    /// default rendering.
    /// </summary>
    public class StatusBarDb : System.Windows.Forms.StatusBar
    {
        /// <summary>
        /// Where the displayed values come from. SetDataSource chooses the Source panel's text and
        /// icon from this value and also stores it in dataSource.
        /// </summary>
        public enum DataSource
        {
            database = 0,
            device = 1,
            synchronized = 2
        }

        /// <summary>
        /// Positions of the panels in Panels. These numbers must match the order of the AddRange
        /// call in the constructor, because every Set method and Draw index Panels by them.
        /// </summary>
        private enum PanelIndex
        {
            Status = 0,
            Online = 1,
            Source = 2,
            Changed = 3,
            ChangedInDev = 4,
            DiMode = 5,
            Diagn = 6,
            User = 7,
            Progress = 8
        }

        // datasource
        DataSource dataSource = DataSource.database;

        // running communication stuff
        bool runningComm;
        /// <summary>
        /// Holds whichever of the two dynamic-value icons the timer showed last. It is null until
        /// the first tick while runningComm is set.
        /// </summary>
        Icon runningCommIcon;

        //double buffering
        Bitmap offScreenBmp;
        /// <summary>
        /// Graphics drawing onto offScreenBmp. OnSizeChanged always replaces both together, and
        /// Dispose frees the Graphics before the bitmap.
        /// </summary>
        Graphics offScreenDC;
        /// <summary>
        /// Window message numbers matched in DefWndProc. WM_PRINTCLIENT is also sent from there so
        /// the native control paints into the off-screen DC.
        /// </summary>
        private const int WM_PAINT = 0x00F;
        private const int WM_ERASEBKGND = 0x0014;
        private const int WM_PRINTCLIENT = 0x0318;
        private const int WM_VSCROLL = 0x115;
        private const int WM_HSCROLL = 0x114;
        private const int WM_NCPAINT = 0x0085;

        /// <summary>
        /// Once Initialize enables it, this timer ticks every 500 ms, and each tick sets the Online
        /// panel from runningComm.
        /// </summary>
        private System.Windows.Forms.Timer runningCommTimer;
        private System.Windows.Forms.StatusBarPanel statusBarPanelStatus;
        private System.Windows.Forms.StatusBarPanel statusBarPanelOnline;
        private System.Windows.Forms.StatusBarPanel statusBarPanelSource;
        private System.Windows.Forms.StatusBarPanel statusBarPanelChanged;
        private System.Windows.Forms.StatusBarPanel statusBarPanelChangedInDev;
        private System.Windows.Forms.StatusBarPanel statusBarPanelDiMode;
        private System.Windows.Forms.StatusBarPanel statusBarPanelDiagn;
        private System.Windows.Forms.StatusBarPanel statusBarPanelUser;
        private System.Windows.Forms.StatusBarPanel statusBarPanelProg;
        private Icon icoChanged;
        private Icon icoInvalid;
        private Icon icoModified;
        private Icon icoConnecting;
        private Icon icoDiconnectedDisturbed;
        private Icon icoConnected;
        private Icon icoDisconnecting;
        private Icon icoDisconnected;
        private Icon icoDynamicValue;
        private Icon icoDynamicValue_2;
        private Icon icoSynchronized;
        private Icon icoLocked;
        private Icon icoValuesFromDb;
        private Icon icoValuesFromDevice;
        /// <summary>
        /// Diagnosis icons, indexed by the integer value of DtmMethodsBase.StatusIconId.
        /// </summary>
        private Icon[] icoNamurStatus;
        /// <summary>
        /// Kept within 0–100 by the Progress setter. Draw turns it into the filled width of the
        /// progress panel.
        /// </summary>
        private int progress = 0;
        private string progressText = "";
        private Color barCol = Color.Yellow;
        private Color textCol = Color.Black;

        /// <summary>
        /// The panels are built in code here. The off-screen bitmap is first made from the
        /// control's size at construction, and OnSizeChanged replaces it once the control gets its
        /// real size.
        /// </summary>
        public StatusBarDb()
        {
            runningComm = false;
            runningCommIcon = null;

            // setup double buffering
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            offScreenBmp = new System.Drawing.Bitmap(Width,Height);
            offScreenDC = Graphics.FromImage(offScreenBmp);

            // Six slots, filled by Initialize. Until then every entry is null, so the Diagn panel
            // draws no icon.
            icoNamurStatus = new Icon[6];

            // The timer is created here but not started; Initialize sets its interval and enables
            // it.
            runningCommTimer = new System.Windows.Forms.Timer();
            this.runningCommTimer.Tick += new System.EventHandler(this.runningCommTimer_Tick);

            statusBarPanelStatus = new System.Windows.Forms.StatusBarPanel();
            statusBarPanelOnline = new System.Windows.Forms.StatusBarPanel();
            statusBarPanelSource = new System.Windows.Forms.StatusBarPanel();
            statusBarPanelChanged = new System.Windows.Forms.StatusBarPanel();
            statusBarPanelChangedInDev = new System.Windows.Forms.StatusBarPanel();
            statusBarPanelDiMode = new System.Windows.Forms.StatusBarPanel();
            statusBarPanelDiagn = new System.Windows.Forms.StatusBarPanel();
            statusBarPanelUser = new System.Windows.Forms.StatusBarPanel();
            statusBarPanelProg = new System.Windows.Forms.StatusBarPanel();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelOnline)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelChanged)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelChangedInDev)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelDiMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelDiagn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelProg)).BeginInit();

            // 
            // statusBarPanelStatus
            // 
            this.statusBarPanelStatus.Text = "Getrennt";
            // Panel texts set here are only starting values; the Set methods overwrite them
            // through SetPanelInfo.
            this.statusBarPanelStatus.Width = 98;
            this.statusBarPanelStatus.Style = StatusBarPanelStyle.OwnerDraw;
            // 
            // statusBarPanelOnline
            // 
            this.statusBarPanelOnline.Width = 24;
            this.statusBarPanelOnline.Style = StatusBarPanelStyle.OwnerDraw;
            // 
            // statusBarPanelSource
            // 
            this.statusBarPanelSource.Width = 130;
            this.statusBarPanelSource.Style = StatusBarPanelStyle.OwnerDraw;
            // 
            // statusBarPanelChanged
            // 
            this.statusBarPanelChanged.ToolTipText = "Valid modified";
            this.statusBarPanelChanged.Width = 24;
            this.statusBarPanelChanged.Style = StatusBarPanelStyle.OwnerDraw;
            // 
            // statusBarPanelChangedInDev
            // 
            this.statusBarPanelChangedInDev.ToolTipText = "Changed in Device";
            this.statusBarPanelChangedInDev.Width = 24;
            this.statusBarPanelChangedInDev.Style = StatusBarPanelStyle.OwnerDraw;
            // 
            // statusBarPanelDiMode
            // 
            this.statusBarPanelDiMode.ToolTipText = "Direct Mode";
            this.statusBarPanelDiMode.Width = 24;
            this.statusBarPanelDiMode.Style = StatusBarPanelStyle.OwnerDraw;
            // 
            // statusBarPanelDiagn
            // 
            this.statusBarPanelDiagn.Width = 24;
            this.statusBarPanelDiagn.Style = StatusBarPanelStyle.OwnerDraw;
            // 
            // statusBarPanelUser
            // 
            this.statusBarPanelUser.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.statusBarPanelUser.Text = "User";
            this.statusBarPanelUser.Style = StatusBarPanelStyle.OwnerDraw;
            // 
            // statusBarPanelProg
            // 
            this.statusBarPanelProg.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarPanelProg.Style = StatusBarPanelStyle.OwnerDraw;
            // Draw paints the progress panel from progressText, not from this Text, so this string
            // never appears in that panel.
            this.statusBarPanelProg.Text = "Gerätetyp prüfen";
            this.statusBarPanelProg.Width = 286;

            // Added in the same order as PanelIndex, which is what makes Panels[(int)PanelIndex.X]
            // reach the intended panel.
            this.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] 
            {
                this.statusBarPanelStatus,
                this.statusBarPanelOnline,
                this.statusBarPanelSource,
                this.statusBarPanelChanged,
                this.statusBarPanelChangedInDev,
                this.statusBarPanelDiMode,
                this.statusBarPanelDiagn,
                this.statusBarPanelUser,
                this.statusBarPanelProg});
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelOnline)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelChanged)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelChangedInDev)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelDiMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelDiagn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelProg)).EndInit();

            // The icon panels start empty until SetDtmState, the timer or the other Set methods
            // supply an icon.
            Panels[(int)PanelIndex.Online].Icon = null;
            Panels[(int)PanelIndex.Changed].Icon = null;
            Panels[(int)PanelIndex.ChangedInDev].Icon = null;
            Panels[(int)PanelIndex.DiMode].Icon = null;
            Panels[(int)PanelIndex.Diagn].Icon = null;
        }

        /// <summary>
        /// Disposes the Graphics before the bitmap it draws on; both are created and owned by this
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                offScreenDC.Dispose();
                offScreenBmp.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Loads every icon from the icons folder under context.DtmPath, then starts the
        /// communication timer. It must run before the Set methods can show any icon, because all
        /// icon fields are null until then.
        /// </summary>
        public void Initialize(DtmContext context)
        {
            try
            {
                // Files are loaded one after another, so the first missing or unreadable file
                // throws, and the icons after it in this list are not loaded.
                icoChanged = new Icon(context.DtmPath + "\\icons\\DataSetUnequalDevice.ico");
                icoInvalid = new Icon(context.DtmPath + "\\icons\\invalide value.ico");
                icoModified = new Icon(context.DtmPath + "\\icons\\value is changed by user.ico");
                icoConnecting = new Icon(context.DtmPath + "\\icons\\Connecting.ico");
                icoDiconnectedDisturbed = new Icon(context.DtmPath + "\\icons\\DisconnectedDisturbed.ico");
                icoConnected = new Icon(context.DtmPath + "\\icons\\connected.ico");
                icoDisconnecting = new Icon(context.DtmPath + "\\icons\\Disconnecting.ico");
                icoDisconnected = new Icon(context.DtmPath + "\\icons\\Disconnected.ico");
                icoDynamicValue = new Icon(context.DtmPath + "\\icons\\dynamic value.ico");
                icoDynamicValue_2 = new Icon(context.DtmPath + "\\icons\\dynamic value 2.ico");
                icoSynchronized = new Icon(context.DtmPath + "\\icons\\Synchronized.ico");
                icoLocked = new Icon(context.DtmPath + "\\icons\\Locked.ico");
                icoValuesFromDb = new Icon(context.DtmPath + "\\icons\\values from database.ico");
                icoValuesFromDevice = new Icon(context.DtmPath + "\\icons\\values from device.ico");

                icoNamurStatus[1] = new Icon(context.DtmPath + "\\icons\\device ok.ico");
                icoNamurStatus[0] = new Icon(context.DtmPath + "\\icons\\device diagnosis passiv.ico");
                icoNamurStatus[3] = new Icon(context.DtmPath + "\\icons\\device off specification.ico");
                icoNamurStatus[2] = new Icon(context.DtmPath + "\\icons\\device maintenance required.ico");
                icoNamurStatus[4] = new Icon(context.DtmPath + "\\icons\\device failure.ico");
                icoNamurStatus[5] = new Icon(context.DtmPath + "\\icons\\device under test.ico");
            }
            catch (Exception ex)
            {
                // The failure is reported through context.OnError and the single icon fields
                // listed below are set to null. Panels then show text only, because Draw skips a
                // null icon.
                context.OnError("Icon not found:" + ex.Message);
                icoChanged = null;
                icoInvalid = null;
                icoModified = null;
                icoConnecting = null;
                icoDiconnectedDisturbed = null;
                icoConnected = null;
                icoDisconnecting = null;
                icoDisconnected = null;
                icoDynamicValue = null;
                icoDynamicValue_2 = null;
                icoSynchronized = null;
                icoLocked = null;
                icoValuesFromDb = null;
            }

            // The timer starts whether or not the icons loaded. If both dynamic icons are null,
            // each tick passes null to SetPanelInfo and the Online panel stays blank.
            runningCommTimer.Interval = 500;
            runningCommTimer.Enabled = true;
        }

        /// <summary>
        /// Stops the timer, so the Online panel is no longer updated; calling Initialize enables it
        /// again.
        /// </summary>
        public void Release()
        {
            runningCommTimer.Enabled = false;
        }

        /// <summary>
        /// Sets the Changed panel from DataSetState and the ChangedInDev panel from
        /// ProvDataSetState. A state not listed in a switch leaves that panel as it was.
        /// </summary>
        public void SetDatasetStateIcon(InstanceVariables devData, TextProvider dictionary)
        {
            // DataSetState is compared against the enum values cast to int, while ProvDataSetState
            // below is compared against the enum directly.
            switch (devData.DataSetState)
            {
                case (int)InstanceVariables.InstanceDataStatusTypes.allDataLoaded:
                case (int)InstanceVariables.InstanceDataStatusTypes.defaultData:
                    {
                        // Loaded or default data clears the panel: empty text, empty tooltip and
                        // no icon.
                        SetPanelInfo((int)PanelIndex.Changed, "", "", null);
                        break;
                    }
                case (int)InstanceVariables.InstanceDataStatusTypes.invalidModified:
                    {
                        SetPanelInfo((int)PanelIndex.Changed, "", dictionary.Text("txt_sId_148"), icoInvalid);
                        break;
                    }
                case (int)InstanceVariables.InstanceDataStatusTypes.validModified: //"Changed but valid"
                    {
                        SetPanelInfo((int)PanelIndex.Changed, "", dictionary.Text("txt_sId_147"), icoChanged);
                        break;
                    }
            }

            switch (devData.ProvDataSetState)
            {
                case InstanceVariables.InstanceDataStatusTypes.allDataLoaded:
                case InstanceVariables.InstanceDataStatusTypes.defaultData:
                    {
                        SetPanelInfo((int)PanelIndex.ChangedInDev, "", "", null);
                        break;
                    }
                case InstanceVariables.InstanceDataStatusTypes.invalidModified:
                    {
                        // Both panels show the same tooltip and icon for invalid data; only the
                        // valid-modified case differs between the two.
                        SetPanelInfo((int)PanelIndex.ChangedInDev, "", dictionary.Text("txt_sId_148"), icoInvalid);
                        break;
                    }
                case InstanceVariables.InstanceDataStatusTypes.validModified: //"Changed but valid"
                    {
                        SetPanelInfo((int)PanelIndex.ChangedInDev, "", dictionary.Text("txt_sId_30"), icoModified);
                        break;
                    }
            }
        }

        /// <summary>
        /// Puts a role name into the User panel as text only. The tooltip is empty and no icon is
        /// set, so Draw centers the text.
        /// </summary>
        public void SetUserIcon(DtmContext context, TextProvider dictionary)
        {
            string txt = "";
            switch (context.FdtUser) 
            {
                case FdtTypes.FdtUsers.Maintenance:
                    txt = dictionary.Text("txt_sId_6");//"Maintenance";
                    break;
                case FdtTypes.FdtUsers.PlanningEngineer:
                    txt = dictionary.Text("txt_sId_8");//"Key User";
                    break;
                case FdtTypes.FdtUsers.Service:
                    txt = dictionary.Text("txt_sId_7");//"Service";
                    break;
                case FdtTypes.FdtUsers.Operator:
                    // An Operator with FdtAdminFlag set gets its own text instead of the plain
                    // operator text.
                    if (context.FdtAdminFlag)
                    {
                        txt = dictionary.Text("txt_sId_50");
                    }
                    else
                    {
                        txt = dictionary.Text("txt_sId_9");//"Operator";
                    }
                    break;
                default:
                    break;
            }
            // Any DtmUser other than Kunde overrides the text chosen above, whatever FdtUser is.
            // An FdtUser outside the four cases, combined with DtmUser Kunde, leaves the text
            // empty.
            if (context.DtmUser != DtmContext.DtmUsers.Kunde)
            {
                txt = dictionary.Text("txt_sId_10");//"Expert User";
            }
            SetPanelInfo((int)PanelIndex.User, txt, "", null);
        }

        /// <summary>
        /// Shows the diagnosis state in the Diagn panel as an icon with a tooltip and no text. The
        /// icon is taken from icoNamurStatus at the enum's integer value, so those values must
        /// match the slots 0 to 5 that Initialize fills. A value not listed leaves the panel
        /// unchanged.
        /// </summary>
        public void SetNamurIcon(DtmLibrary.DtmMethodsBase.StatusIconId namurStatusId, TextProvider dictionary)
        {
            switch (namurStatusId)
            {
                case DtmLibrary.DtmMethodsBase.StatusIconId.error:
                    SetPanelInfo((int)PanelIndex.Diagn, "", dictionary.Text("txt_sId_25"), icoNamurStatus[(int)namurStatusId]);
                    break;
                case DtmLibrary.DtmMethodsBase.StatusIconId.ok:
                    SetPanelInfo((int)PanelIndex.Diagn, "", dictionary.Text("txt_sId_24"), icoNamurStatus[(int)namurStatusId]);
                    break;
                case DtmLibrary.DtmMethodsBase.StatusIconId.maintenance:
                    SetPanelInfo((int)PanelIndex.Diagn, "", dictionary.Text("txt_sId_23"), icoNamurStatus[(int)namurStatusId]);
                    break;
                case DtmLibrary.DtmMethodsBase.StatusIconId.warning:
                    SetPanelInfo((int)PanelIndex.Diagn, "", dictionary.Text("8028"), icoNamurStatus[(int)namurStatusId]);
                    break;
                case DtmLibrary.DtmMethodsBase.StatusIconId.unvisible:
                    SetPanelInfo((int)PanelIndex.Diagn, "", dictionary.Text("txt_sId_26"), icoNamurStatus[(int)namurStatusId]);
                    break;
                case DtmLibrary.DtmMethodsBase.StatusIconId.temporarilyInvalid:
                    SetPanelInfo((int)PanelIndex.Diagn, "", dictionary.Text("txt_sId_27"), icoNamurStatus[(int)namurStatusId]);
                    break;
            }
        }

        /// <summary>
        /// Shows the connection state in the Status panel. Every call here passes a null tooltip,
        /// which SetPanelInfo turns into the same string as the text.
        /// </summary>
        public void SetDtmState(DtmContext context, TextProvider dictionary, FdtControlBase.ConnectionStates connectionState)
        {
            switch (context.DtmState)
            {
                case FdtTypes.FdtStates.going_online:
                    SetPanelInfo((int)PanelIndex.Status, dictionary.Text("txt_sId_59"), null, icoConnecting);
                    break;
                case FdtTypes.FdtStates.online:
                    // While online, a commError connection state shows the disturbed text and icon
                    // instead of the connected ones.
                    if (connectionState == FdtControlBase.ConnectionStates.commError)
                    {
                        SetPanelInfo((int)PanelIndex.Status, dictionary.Text("3504"), null, icoDiconnectedDisturbed);
                    }
                    else
                    {
                        SetPanelInfo((int)PanelIndex.Status, dictionary.Text("8021"), null, icoConnected);
                    }
                    break;
                case FdtTypes.FdtStates.going_offline:
                    SetPanelInfo((int)PanelIndex.Status, dictionary.Text("txt_sId_59"), null, icoDisconnecting);
                    break;
                case FdtTypes.FdtStates.communication_set:
                    if (connectionState == FdtControlBase.ConnectionStates.commError)
                    {
                        SetPanelInfo((int)PanelIndex.Status, dictionary.Text("3504"), null, icoDiconnectedDisturbed);
                    }
                    else if (context.DeviceTypeId == "260000" || context.DeviceTypeId == "160765" || context.DeviceTypeId == "160766")
                    {
                        // For the three listed device type IDs, communication_set is shown as
                        // connected; any other type shows the disconnected icon.
                        SetPanelInfo((int)PanelIndex.Status, dictionary.Text("8021"), null, icoConnected);
                    }
                    else
                    {
                        SetPanelInfo((int)PanelIndex.Status, dictionary.Text("txt_sId_59"), null, icoDisconnected);
                    }
                    break;
                default:
                    // Any FdtState not matched above shows this text with the disconnected icon.
                    SetPanelInfo((int)PanelIndex.Status, dictionary.Text("txt_sId_58"), null, icoDisconnected);
                    break;
            }
        }

        /// <summary>
        /// Stores source and shows it in the Source panel; a lock replaces the source text with a
        /// locked text and the locked icon.
        /// </summary>
        public void SetDataSource(DtmContext context, TextProvider dictionary, DataSource source, bool fdtLocked, bool deviceLocked)
        {
            // Either flag counts as a lock; which locked text appears depends on the case below.
            bool onlineLocked = fdtLocked || deviceLocked;
            dataSource = source; 
            switch (source)
            {
                case DataSource.synchronized:
                    if (!onlineLocked)
                    {
                        SetPanelInfo((int)PanelIndex.Source, dictionary.Text("txt_sId_57"), null, icoSynchronized);
                    }
                    else
                    {
                        // When both flags are true, deviceLocked decides and gives the txt_sId_212
                        // text; fdtLocked alone gives the txt_sId_213 text.
                        if (deviceLocked)
                        {
                            SetPanelInfo((int)PanelIndex.Source, dictionary.Text("txt_sId_212"), null, icoLocked);
                        }
                        else
                        {
                            SetPanelInfo((int)PanelIndex.Source, dictionary.Text("txt_sId_213"), null, icoLocked);
                        }
                    }
                    break;
                case DataSource.database:
                    // Database mode also clears the Online panel. The timer rewrites that panel on
                    // its next tick from runningComm.
                    SetPanelInfo((int)PanelIndex.Online, "", null, null);
                    if (!onlineLocked)
                    {
                        SetPanelInfo((int)PanelIndex.Source, dictionary.Text("txt_sId_65"), null, icoValuesFromDb);
                    }
                    else
                    {
                        // When locked, database mode always shows the txt_sId_213 text and device
                        // mode always shows the txt_sId_212 text, whichever flag caused the lock.
                        SetPanelInfo((int)PanelIndex.Source, dictionary.Text("txt_sId_213"), null, icoLocked);
                    }
                    break;
                case DataSource.device:
                    if (!onlineLocked)
                    {
                        SetPanelInfo((int)PanelIndex.Source, dictionary.Text("4555"), null, icoValuesFromDevice);
                    }
                    else
                    {
                        SetPanelInfo((int)PanelIndex.Source, dictionary.Text("txt_sId_212"), null, icoLocked);
                    }
                    break;
            }
        }

        /// <summary>
        /// Every Set method and the timer go through this setter. It writes text, tooltip and icon
        /// only when they differ from the current values, and invalidates the control and its
        /// children only if something changed. That way the timer repeating the same icon causes no
        /// repaint. A panel index at or beyond Panels.Count is ignored.
        /// </summary>
        public void SetPanelInfo(int panel, string text, string tooltip, Icon icon)
        {
            bool update = false;

            if (panel < Panels.Count) // avoid index exception
            {
                if (Panels[panel].Text != text)
                {
                    Panels[panel].Text = text;
                    update = true; 
                }
                // A null tooltip means "use the text"; pass an empty string to get no tooltip.
                // Example: text "x" with tooltip null stores the tooltip "x".
                if (tooltip == null) tooltip = text;
                if (Panels[panel].ToolTipText != tooltip)
                {
                    Panels[panel].ToolTipText = tooltip; 
                    update = true;
                }
                // Icons are compared by reference, so only a different Icon object counts as a
                // change.
                if (Panels[panel].Icon != icon)
                {
                    Panels[panel].Icon = icon;
                    update = true;
                }
                if (update) Invalidate(true);
            }
        }

        /// <summary>
        /// Only sets the flag. The animated icon appears at the next timer tick, up to 500 ms
        /// later, and only once Initialize has started the timer.
        /// </summary>
        public void StartCommunication()
        {
            runningComm = true;
        }

        /// <summary>
        /// Also takes effect at the next tick, which clears the Online panel.
        /// </summary>
        public void StopCommunication()
        {
            runningComm = false;
        }
        
        // progressBar members
        public int Progress 
        {
            get { return progress; }
            // Out-of-range values are clamped, not rejected: 150 becomes 100 and -5 becomes 0. The
            // setter does not invalidate, so the bar changes only at the control's next repaint.
            set 
            { 
                progress = value; 
                if (progress > 100) progress = 100;
                if (progress < 0) progress = 0;
            }
        }
        
        /// <summary>
        /// Text drawn centered over the progress bar; an empty string draws no text.
        /// </summary>
        public string ProgressText
        {
            get { return progressText; }
            set { progressText = value; }
        }
        
        /// <summary>
        /// Fill color of the progress bar; the panel background is always SystemColors.Control.
        /// </summary>
        public Color ProgressBarColor
        {
            get { return barCol; }
            set { barCol = value; }
        }
       
        /// <summary>
        /// Color of the progress text and also of the text in every other panel that Draw paints.
        /// </summary>
        public Color ProgressTextColor
        {
            get { return textCol; }
            set { textCol = value; }
        }

        /// <summary>
        /// Paints one owner-drawn panel into sbdevent.Graphics, chosen by sbdevent.Index. The
        /// Progress panel gets a bar from progress and progressText. Every other panel gets its
        /// stored Icon and Text over a Control-colored background.
        /// </summary>
        public void Draw(StatusBarDrawItemEventArgs sbdevent)
        {
            if (sbdevent.Index == (int)PanelIndex.Progress) //Process Progress Bar
            {
                StringFormat sf= new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                sf.FormatFlags = StringFormatFlags.NoWrap;

                
                Brush b = new SolidBrush(SystemColors.Control);
                sbdevent.Graphics.FillRectangle(b, sbdevent.Bounds);
                
                // At 0, only the background is painted, so no bar shows.
                if (progress > 0)
                {
                    // The bar width is a share of the panel width. For example, a 286-px panel at
                    // progress 40 gives (int)(286 * 40 / 100.0) = 114 px, filled from the left
                    // edge.
                    Rectangle rect = new Rectangle(sbdevent.Bounds.Location.X, 
                                                    sbdevent.Bounds.Location.Y, 
                                                   (int)(sbdevent.Bounds.Size.Width * (double)progress / 100.0), 
                                                    sbdevent.Bounds.Size.Height);
                   
                    Brush b2 = new SolidBrush(barCol);
                    sbdevent.Graphics.FillRectangle(b2, rect);
                }
                
                if (progressText != "")
                {
                    Brush b3 = new SolidBrush(textCol);
                    sbdevent.Graphics.DrawString(progressText, 
                        this.Font, 
                        b3,
                        sbdevent.Bounds,
                        sf);
                }
            }
            else //Normal Info Panel
            {
                Brush b = new SolidBrush(SystemColors.Control);
                sbdevent.Graphics.FillRectangle(b, sbdevent.Bounds);
                
                Icon icon = Panels[sbdevent.Index].Icon;

                // The icon is drawn at its own size, 1 px in from the panel's top-left corner.
                if (icon != null)
                    sbdevent.Graphics.DrawIcon(icon, sbdevent.Bounds.X + 1, sbdevent.Bounds.Y + 1);

                string txt = Panels[sbdevent.Index].Text;
                if (txt != "")
                {
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Center;
                    sf.FormatFlags = StringFormatFlags.NoWrap;

                    // With an icon, the text rectangle moves 18 px to the right and the text is
                    // left-aligned; without one, the text is centered in the whole panel.
                    Rectangle rect = sbdevent.Bounds;
                    if (icon != null)
                        rect.Offset(18, 0); //Offset if icon present
                    else
                        sf.Alignment = StringAlignment.Center; //Center if no icon

                    Brush b2 = new SolidBrush(textCol);
                    sbdevent.Graphics.DrawString(txt, 
                        this.Font, 
                        b2,
                        rect, 
                        sf);
                }
            }
        }

        /// <summary>
        /// Recreates the off-screen bitmap at the new size so WM_PAINT has a buffer that covers the
        /// whole control. A zero width or height keeps the old buffer, because a Bitmap needs
        /// positive dimensions.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
           if ((Width > 0) && (Height > 0))
           {
              // The previous bitmap and Graphics are disposed before they are replaced.
              if (offScreenDC != null) offScreenDC.Dispose();
              if (offScreenBmp != null) offScreenBmp.Dispose();
              offScreenBmp = new Bitmap(Width, Height);
              offScreenDC = Graphics.FromImage(offScreenBmp);
           }
           base.OnSizeChanged(e);
        }

        //double buffering
        protected override void DefWndProc(ref Message m)
        {
            // Routes erase and paint through the off-screen bitmap, so the bar is composed off
            // screen and copied to the screen in one step; all other messages go to the base
            // handler.
            switch (m.Msg)
            {
                case WM_ERASEBKGND:
                    // Passing the off-screen DC in wParam makes the default erase paint into the
                    // bitmap instead of the screen. The HDC is released right afterwards because
                    // offScreenDC cannot be used as a Graphics while its HDC is held.
                    m.WParam = offScreenDC.GetHdc();
                    base.DefWndProc(ref m);
                    offScreenDC.ReleaseHdc(m.WParam);
                    return;
                case WM_PAINT:
                    Win32.RECT rect = new Win32.RECT();
                    // A zero result means there is no update region, so the message returns before
                    // any BeginPaint/EndPaint pair.
                    if (Win32.GetUpdateRect(m.HWnd, ref rect, false) == 0)
                        return;

                    Win32.PAINTSTRUCT ps = new Win32.PAINTSTRUCT();
                    IntPtr dc = Win32.BeginPaint(m.HWnd, ref ps);

                    using (Graphics screen = Graphics.FromHdc(dc))
                    {
                        // WM_PRINTCLIENT asks the native status bar to render its client area into
                        // the off-screen DC; the nested DefWndProc call falls through to the
                        // default branch.
                        IntPtr ptr = offScreenDC.GetHdc();
                        Message msg = Message.Create(Handle, WM_PRINTCLIENT, ptr, IntPtr.Zero);
                        DefWndProc(ref msg);
                        // The HDC must be released before offScreenDC is used as a Graphics in
                        // OnPaint.
                        offScreenDC.ReleaseHdc(ptr);

                        // OnPaint draws over the native output, with the update rectangle as its
                        // clip rectangle; then the whole bitmap is copied to the screen at 0,0.
                        OnPaint(new PaintEventArgs(offScreenDC, Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom)));
                        screen.DrawImage(offScreenBmp, 0, 0);
                    }

                    // EndPaint pairs with BeginPaint and validates the updated region, so Windows
                    // stops sending WM_PAINT for it.
                    Win32.EndPaint(m.HWnd, ref ps);
                    return;
                default:
                    base.DefWndProc(ref m);
                    break;

            }
        }
        
        /// <summary>
        /// Alternates the Online panel between the two dynamic-value icons while runningComm is
        /// set, one swap per 500 ms tick. The first tick after a start shows icoDynamicValue,
        /// because runningCommIcon is then null or icoDynamicValue_2. When runningComm is cleared,
        /// the panel is emptied on the next tick.
        /// </summary>
        private void runningCommTimer_Tick(object sender, EventArgs e)
        { 
            //Toggle icon for communication active
            if (runningComm)
            {
                if (runningCommIcon == icoDynamicValue)
                    runningCommIcon = icoDynamicValue_2;
                else
                    runningCommIcon = icoDynamicValue;

                SetPanelInfo((int)PanelIndex.Online, "", null, runningCommIcon);
            }
            else
                SetPanelInfo((int)PanelIndex.Online, "", null, null);
        }
    }
}
