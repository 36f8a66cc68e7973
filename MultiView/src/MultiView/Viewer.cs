/*
 * Hosts an MDI main window that opens trend, echo-curve, export and event-history files in child
 * windows, and turns export files into device documentation shown in an external viewer. Main
 * checks the licence first. It then uses a named mutex, so a second start forwards its
 * command-line paths to the running window as a series of user window messages, which WndProc
 * reassembles and passes to OpenFiles. AddInit must run before any file is opened: it fills the
 * lowercased extension lists used for routing and builds the shared DtmContext and TextProvider
 * that every child is configured from. Language changes are pushed to open children through
 * SetDict and Renew.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Collections.Specialized;
using Microsoft.Win32;
using System.Windows;
using System.Runtime.InteropServices;
using VendorSpecifics;
using ZALVAREN.EddDtmSuite;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace MultiView
{
    /// <summary>
    /// Main MDI form; it holds the extension lists, the shared context and the dictionary that its
    /// child windows are set up from.
    /// </summary>
    public class Viewer : System.Windows.Forms.Form
    {
        /// <summary>
        /// Extension lists filled and lowercased by AddInit; OpenFiles, Viewer_DragEnter and the
        /// menu handlers match a file's lowercased extension against them to pick the child window
        /// type.
        /// </summary>
        private StringCollection scTrendFileExt;
        private StringCollection scEchoFileExt;
        /// <summary>
        /// The three import groups are treated alike when routing to OpenExportFile;
        /// miCompare_Click joins them in P2, P1, P3 order.
        /// </summary>
        private StringCollection scImportFileExtP1;
        private StringCollection scImportFileExtP2;
        private StringCollection scImportFileExtP3;
        private StringCollection scEventListExt;

        /// <summary>
        /// Source of all menu and message texts; it is null until AddInit gets past its context
        /// part, which is why the error paths test it before use.
        /// </summary>
        private TextProvider dictionary;
        /// <summary>
        /// Shared context built once in AddInit; child windows get instances deserialized from it,
        /// while transaction loading and the Info dialog use this instance directly.
        /// </summary>
        private DtmContext context;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem miFile;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem miExit;
        private System.Windows.Forms.MenuItem miOpenEcho;
        private System.Windows.Forms.MenuItem miOpenTrend;
        private System.Windows.Forms.MenuItem miWindows;
        private System.Windows.Forms.MenuItem miOptionsLanguage;
        private System.Windows.Forms.MenuItem miOptions;
        private System.Windows.Forms.MenuItem miUeberlappend;
        private System.Windows.Forms.MenuItem miUntereinander;
        private System.Windows.Forms.MenuItem miNebeneinander;
        private System.Windows.Forms.MenuItem miOpenExportFile;
        private System.Windows.Forms.MenuItem miHelp;
        private System.Windows.Forms.MenuItem miHelpInfo;
        private System.Windows.Forms.MenuItem miAnordnen;
        /// <summary>
        /// Runs only between Start and Stop in the open handlers, calling Application.DoEvents on
        /// each tick while a child's OpenFile runs.
        /// </summary>
        private System.Windows.Forms.Timer timerDoEvents;
        private System.Windows.Forms.MenuItem miCompare;
        private System.Windows.Forms.MenuItem miEvent;
        private System.Windows.Forms.MenuItem miOptLangEnglish;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Constructor used when no paths are given; AddInit must follow InitializeComponent
        /// because it sets Visible on the designer-created menu items.
        /// </summary>
        public Viewer()
        {
            //
            // Erforderlich für die Windows Form-Designerunterstützung
            //
            InitializeComponent();

            AddInit();
        }

        public Viewer(string[] args)
        {
            //
            // Erforderlich für die Windows Form-Designerunterstützung
            //
            InitializeComponent();

            AddInit();
            // Runs after AddInit because OpenFiles needs the extension lists, context and
            // dictionary that AddInit creates.
            OpenFiles(args);
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the designer container, which owns the main menu and
            // the timer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Viewer));
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.miFile = new System.Windows.Forms.MenuItem();
            this.miOpenEcho = new System.Windows.Forms.MenuItem();
            this.miOpenTrend = new System.Windows.Forms.MenuItem();
            this.miOpenExportFile = new System.Windows.Forms.MenuItem();
            this.miCompare = new System.Windows.Forms.MenuItem();
            this.miEvent = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.miExit = new System.Windows.Forms.MenuItem();
            this.miOptions = new System.Windows.Forms.MenuItem();
            this.miOptionsLanguage = new System.Windows.Forms.MenuItem();
            this.miWindows = new System.Windows.Forms.MenuItem();
            this.miAnordnen = new System.Windows.Forms.MenuItem();
            this.miUeberlappend = new System.Windows.Forms.MenuItem();
            this.miUntereinander = new System.Windows.Forms.MenuItem();
            this.miNebeneinander = new System.Windows.Forms.MenuItem();
            this.miHelp = new System.Windows.Forms.MenuItem();
            this.miHelpInfo = new System.Windows.Forms.MenuItem();
            this.timerDoEvents = new System.Windows.Forms.Timer(this.components);
            this.miOptLangEnglish = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miFile,
            this.miOptions,
            this.miWindows,
            this.miHelp});
            // 
            // miFile
            // 
            this.miFile.Index = 0;
            this.miFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miOpenEcho,
            this.miOpenTrend,
            this.miOpenExportFile,
            this.miCompare,
            this.miEvent,
            this.menuItem2,
            this.miExit});
            this.miFile.Text = "File";
            // 
            // miOpenEcho
            // 
            this.miOpenEcho.Index = 0;
            this.miOpenEcho.Text = "Open EchoCurve";
            this.miOpenEcho.Click += new System.EventHandler(miOpenEcho_Click);
            // 
            // miOpenTrend
            // 
            this.miOpenTrend.Index = 1;
            this.miOpenTrend.Text = "Open TrendFile";
            this.miOpenTrend.Click += new System.EventHandler(miOpenTrend_Click);
            // 
            // miOpenExportFile
            // 
            this.miOpenExportFile.Index = 2;
            this.miOpenExportFile.Text = "Open Export File";
            this.miOpenExportFile.Click += new System.EventHandler(miOpenExportFile_Click);
            // 
            // miCompare
            // 
            this.miCompare.Index = 3;
            this.miCompare.Text = "Compare Export Files";
            this.miCompare.Click += new System.EventHandler(miCompare_Click);
            // 
            // miEvent
            // 
            this.miEvent.Index = 4;
            this.miEvent.Text = "EventHistory";
            this.miEvent.Click += new System.EventHandler(miEvent_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 5;
            this.menuItem2.MdiList = true;
            this.menuItem2.Text = "-";
            // 
            // miExit
            // 
            this.miExit.Index = 6;
            this.miExit.Text = "Exit";
            this.miExit.Click += new System.EventHandler(miExit_Click);
            // 
            // miOptions
            // 
            this.miOptions.Index = 1;
            this.miOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miOptionsLanguage});
            this.miOptions.MergeOrder = 11;
            this.miOptions.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.miOptions.Text = "Options";
            // 
            // miOptionsLanguage
            // 
            this.miOptionsLanguage.Index = 0;
            this.miOptionsLanguage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miOptLangEnglish});
            this.miOptionsLanguage.Text = "Language";
            // 
            // miWindows
            // 
            this.miWindows.Enabled = false;
            this.miWindows.Index = 2;
            this.miWindows.MdiList = true;
            this.miWindows.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miAnordnen});
            this.miWindows.MergeOrder = 12;
            this.miWindows.Text = "Windows";
            // 
            // miAnordnen
            // 
            this.miAnordnen.Index = 0;
            this.miAnordnen.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miUeberlappend,
            this.miUntereinander,
            this.miNebeneinander});
            this.miAnordnen.Text = "Anordnen";
            // 
            // miUeberlappend
            // 
            this.miUeberlappend.Index = 0;
            this.miUeberlappend.Text = "Überlappend";
            this.miUeberlappend.Click += new System.EventHandler(this.ArrangeSubWindows_Click);
            // 
            // miUntereinander
            // 
            this.miUntereinander.Index = 1;
            this.miUntereinander.Text = "Untereinander";
            this.miUntereinander.Click += new System.EventHandler(this.ArrangeSubWindows_Click);
            // 
            // miNebeneinander
            // 
            this.miNebeneinander.Index = 2;
            this.miNebeneinander.Text = "Nebeneinander";
            this.miNebeneinander.Click += new System.EventHandler(this.ArrangeSubWindows_Click);
            // 
            // miHelp
            // 
            this.miHelp.Index = 3;
            this.miHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miHelpInfo});
            this.miHelp.MergeOrder = 13;
            this.miHelp.Text = "Hilfe";
            // 
            // miHelpInfo
            // 
            this.miHelpInfo.Index = 0;
            this.miHelpInfo.Text = "Info";
            this.miHelpInfo.Click += new System.EventHandler(this.miHelpInfo_Click);
            // 
            // timerDoEvents
            // 
            this.timerDoEvents.Tick += new System.EventHandler(this.timerDoEvents_Tick);
            // 
            // miOptLangEnglish
            // 
            this.miOptLangEnglish.Checked = true;
            this.miOptLangEnglish.Index = 0;
            this.miOptLangEnglish.RadioCheck = true;
            this.miOptLangEnglish.Text = "English";
            this.miOptLangEnglish.Click += new System.EventHandler(this.miOptionsLanguageChanged_Click);
            // 
            // Viewer
            // 
            this.AllowDrop = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1152, 697);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Menu = this.mainMenu1;
            this.Name = "Viewer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MultiViewer";
            this.MdiChildActivate += new System.EventHandler(this.Viewer_MdiChildActivate);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Viewer_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Viewer_DragEnter);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Viewer_Paint);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.Viewer_Layout);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Fixed culture for every ToLower call, so stored extensions and file extensions are
        /// lowercased the same way whatever the user's culture is.
        /// </summary>
        public static CultureInfo cul = new CultureInfo("en");

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            //check for licence
            if (!Licence.CheckLicence(DtmVendor.Id).IsValid)
            {
                // Fallback text, kept if the DTM folder is missing or the localized lookup fails.
                string sMessage = "This function is not available in the standard version.";
                string sDtmPath = new Installation(Register.DtmWrapper[0].Name).InstallPath;

                // The localized text needs the DTM's language folder, so it is attempted only when
                // the install path exists.
                if (Directory.Exists(sDtmPath))
                {
                    try
                    {
                        // Any failure here, such as a non-numeric stored language id, is swallowed
                        // and the fallback text stays.
                        int languageId = int.Parse(EnvironmentSpecificContext.ReadLastLanguageId(DtmVendor.Id));
                        TextProvider dictionary = new TextProvider(sDtmPath + "\\language");
                        dictionary.ChangeLanguage(languageId);
                        sMessage = dictionary.Text("dev1_sId_24","MultiViewer") + "\n" + dictionary.Text("dev1_sId_25","MultiViewer");
                    }
                    catch
                    { }
                }

                // Without a valid licence the program stops after this message, before the mutex
                // is created.
                MessageBox.Show(sMessage, "MultiViewer");
                return;
            }

            //check for other instance
            bool createdNew = false;
            // Fallback mutex name, used if reading the assembly name throws.
            string sMutexName = Application.ProductName;

            try
            {
                string AssemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
                // Vendor id plus assembly name form the mutex name; a second process that computes
                // the same name gets createdNew false.
                sMutexName = DtmVendor.Id + " " + AssemblyName;
            }
            catch
            { }

            // initiallyOwned is true, so the first process holds the mutex until Application.Run
            // returns; a start during the whole session therefore forwards its arguments instead
            // of opening a window.
            Mutex aMutex = new Mutex(true, sMutexName, out createdNew);
            if (createdNew)
            {
                try
                {
                    if (args.Length == 0)
                    {
                        //No arguments... create new Viewer
                        Application.Run(new Viewer());
                    }
                    else
                    {
                        //Arguments... pass to viewer
                        Application.Run(new Viewer(args));
                    }
                }
                catch (Exception e)
                {
                    // Exceptions that escape the message loop are only traced; the mutex is still
                    // released below.
                    Trace.WriteLine("Error: " + e.Message, "Multiviewer");
                }

                aMutex.ReleaseMutex();
            }
            else
            {
                // A second instance opens no window; it forwards its arguments to the running one
                // and ends. With no arguments only the restore message is sent.
                SendMessageToFirstInstance(args);
            }
        }

        /// <summary>
        /// Prepares everything needed before files can be opened: extension lists, menu visibility,
        /// the shared context, the dictionary and the language menu. Failures in the context part
        /// are traced and rethrown, so the constructor fails.
        /// </summary>
        public void AddInit()
        {
            FileExtensions fileExtensions = new FileExtensions();

            scTrendFileExt = new StringCollection();
            scEchoFileExt = new StringCollection();
            scImportFileExtP1 = new StringCollection();
            scImportFileExtP2 = new StringCollection();
            scImportFileExtP3 = new StringCollection();
            scEventListExt = new StringCollection();

            scTrendFileExt.AddRange(FileExtensions.TrendFileExtensions);
            scEchoFileExt.AddRange(FileExtensions.EchoFileExtensions);

            scImportFileExtP1.AddRange(FileExtensions.ImportP1FileExtensions);
            scImportFileExtP2.AddRange(FileExtensions.ImportP2FileExtensions);
            scImportFileExtP3.AddRange(FileExtensions.ImportP3FileExtensions);

            scEventListExt.Add(FileExtensions.EventListFileExtension);

            // Lowercasing here lets later Contains checks, which are case-sensitive on
            // StringCollection, match lowercased file extensions; a stored '.ABC' becomes '.abc'.
            for (int i = 0; i < scTrendFileExt.Count; i++)
            {
                scTrendFileExt[i] = scTrendFileExt[i].ToLower(cul);
            }
            for (int i = 0; i < scEchoFileExt.Count; i++)
            {
                scEchoFileExt[i] = scEchoFileExt[i].ToLower(cul);
            }

            for (int i = 0; i < scImportFileExtP1.Count; i++)
            {
                scImportFileExtP1[i] = scImportFileExtP1[i].ToLower(cul);
            }
            for (int i = 0; i < scImportFileExtP2.Count; i++)
            {
                scImportFileExtP2[i] = scImportFileExtP2[i].ToLower(cul);
            }
            for (int i = 0; i < scImportFileExtP3.Count; i++)
            {
                scImportFileExtP3[i] = scImportFileExtP3[i].ToLower(cul);
            }

            for (int i = 0; i < scEventListExt.Count; i++)
            {
                scEventListExt[i] = scEventListExt[i].ToLower(cul);
            }

            // A menu entry is hidden when its extension group is empty; opening and comparing
            // export files share the three import groups.
            miOpenTrend.Visible = scTrendFileExt.Count > 0;
            miOpenEcho.Visible = scEchoFileExt.Count > 0;
            miOpenExportFile.Visible = (scImportFileExtP1.Count > 0 || scImportFileExtP2.Count > 0 || scImportFileExtP3.Count > 0);
            miCompare.Visible = (scImportFileExtP1.Count > 0 || scImportFileExtP2.Count > 0 || scImportFileExtP3.Count > 0);
            miEvent.Visible = scEventListExt.Count > 0;
            try
            {   
                context = new DtmContext();                
                // All paths in the context come from the installation data of the first registered
                // DTM wrapper.
                Installation installation = new Installation(Register.DtmWrapper[0].Name); 
                context.DtmPath = installation.InstallPath;
                context.SilPrinterPath = installation.SilPrinterPath;
                context.ViewerPath = installation.ViewerPath;
                context.AssemblyPath = installation.AssemblyPath;
                // Licence state is stored as 1 or 0 in the context.
                context.DtmLicence = (Licence.CheckLicence(DtmVendor.Id).IsValid) ? 1 : 0 ;

                // Unlike the version file below, this read has no local catch, so an exception
                // from it reaches the outer catch and aborts start-up.
                VendorInfo vendorInfo = (VendorInfo)GenericSerialization.ReadObjectFromXml(Path.Combine(context.DtmPath,@"xml\VendorInfo.xml"), Encoding.UTF8, typeof(VendorInfo));
                context.DtmVendor = vendorInfo;
                try
                {
                    DtmVersionInfo dtmVersionInfo = DtmVersionInfo.Deserialize(Path.Combine(context.DtmPath,@"xml\DtmVersionInfo.xml"));
                    context.DtmVersion = dtmVersionInfo.DtmVersion;
                    context.DtmDate = dtmVersionInfo.DtmDate;
                    context.DtmCollection = dtmVersionInfo.DtmCollection;
                }
                catch (Exception)
                {
                    // Placeholder version values keep the context usable when DtmVersionInfo.xml
                    // cannot be read.
                    context.DtmVersion = "?";
                    context.DtmDate = "2000-01-01";
                    context.DtmCollection = "?";
                }

                // Start options are read using the vendor short name, so the VendorInfo read above
                // must come first.
                context.SpecificFunctionContext.StartOptions.Read(context.DtmPath, context.DtmVendor.ShortName);

                // The id stays undefined when the stored text cannot be parsed, and ChangeLanguage
                // then receives undefined's numeric value.
                TextProvider.LanguageID langID = TextProvider.LanguageID.undefined;
                string sLanguage = EnvironmentSpecificContext.ReadLastLanguageId(DtmVendor.Id);
                try
                {
                    // An empty or non-numeric stored id keeps undefined.
                    langID = (TextProvider.LanguageID)int.Parse(sLanguage);
                }
                catch
                { }

                // Language files are read from the language subfolder of the DTM path.
                dictionary = new TextProvider(context.DtmPath + "\\language");
                dictionary.ChangeLanguage((int)langID);

                // initializeLanguageMenu replaces the designer's single English item with one item
                // per available language; SetLanguageMenu then checks the current one and relabels
                // all menus.
                initializeLanguageMenu();
                SetLanguageMenu(langID);

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error: " + ex.Message + "\n" + ex.StackTrace, "AddInit");
                throw (ex);
            }
            // Both start equal; Viewer_Layout tracks later changes so WndProc can restore the
            // state that was active before minimizing.
            lastWindowState = WindowState;
            actWindowState = WindowState;
        }

        /// <summary>
        /// Rebuilds the language submenu from the dictionary's language list. Each item's Tag holds
        /// the language's LocaleId, which miOptionsLanguageChanged_Click and SetLanguageMenu
        /// compare with TextProvider.LanguageID values, so both numberings are used
        /// interchangeably.
        /// </summary>
        private void initializeLanguageMenu()
        {
            miOptionsLanguage.MenuItems.Clear();
            for (int i = 0; i < dictionary.GetLanguageList().Count; i++)
            {
                Language lan = dictionary.GetLanguageList().GetLanguage(i);
                MenuItem mi = new MenuItem(lan.Name, new EventHandler(miOptionsLanguageChanged_Click));
                mi.Index = i;
                mi.Tag = lan.LocaleId;
                miOptionsLanguage.MenuItems.Add(mi);
            }
        }

        #region event Handling

        /// <summary>
        /// Opens an echo curve picked by the child's own OpenFile; an empty return string means
        /// nothing was loaded, and the child is closed instead of shown.
        /// </summary>
        private void miOpenEcho_Click(object sender, System.EventArgs e)
        {
            // Each child gets its own context deserialized from the shared one, so the child works
            // on that instance rather than on the context field.
            DtmContext localContext = DtmContext.DeSerialize(context.Serialize());
            Cursor = Cursors.WaitCursor;
            timerDoEvents.Start();

            EchoViewer echo = new EchoViewer();
            echo.MdiParent = this;
            echo.Location = new Point(0, 0);
            // Size leaves a 20-pixel margin inside the client area; with the designer's 1152x697
            // client this gives 1132x677.
            echo.Size = new System.Drawing.Size((this.ClientSize.Width - 20), (this.ClientSize.Height - 20));
            // MdiParent was set above, so this child already counts: a length of 1 means it is the
            // only child, and it opens maximized.
            if (MdiChildren.Length == 1)
                echo.WindowState = FormWindowState.Maximized;
            echo.SetEnv(dictionary, localContext);
            if (echo.OpenFile() != "")
            {
                echo.Show();
            }
            else
            {
                echo.Close();
            }

            timerDoEvents.Stop();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Works like miOpenEcho_Click, but OpenFile may return a file name prefixed with '?' to
        /// mark an older trend format, which is handed to the external old viewer.
        /// </summary>
        private void miOpenTrend_Click(object sender, System.EventArgs e)
        {
            DtmContext localContext = DtmContext.DeSerialize(context.Serialize());
            Cursor = Cursors.WaitCursor;
            timerDoEvents.Start();

            TrendViewer trendViewer = new TrendViewer();
            trendViewer.MdiParent = this;
            trendViewer.Location = new Point(0, 0);
            trendViewer.Size = new System.Drawing.Size((this.ClientSize.Width - 20), (this.ClientSize.Height - 20));
            if (MdiChildren.Length == 1)
                trendViewer.WindowState = FormWindowState.Maximized;
            trendViewer.SetEnv(dictionary, localContext);
            string ret = trendViewer.OpenFile();
            if (ret != "")
            {
                if (ret.StartsWith("?"))
                {
                    // old trend format found
                    trendViewer.Close();
                    // Removes the marker: '?C:\data\file' becomes 'C:\data\file'.
                    StartOldEchoViewer(ret.Remove(0, 1));
                }
                else
                    trendViewer.Show();
            }
            else
            {
                trendViewer.Close();
            }

            timerDoEvents.Stop();
            Cursor = Cursors.Default;
        }


        /// <summary>
        /// Closes each child window, then the main form.
        /// </summary>
        private void miExit_Click(object sender, System.EventArgs e)
        {

            foreach (Form ifrm in MdiChildren)
            {
                ifrm.Close();
            }

            this.Close();
        }

        /// <summary>
        /// Shared handler for all language items. The check mark moves to the clicked item first;
        /// the language is switched only when the item carries an int Tag, that id is not undefined
        /// and it differs from the current locale, so clicking the active language only redraws the
        /// check marks.
        /// </summary>
        private void miOptionsLanguageChanged_Click(object sender, System.EventArgs e)
        {
            if (sender is MenuItem)
            {
                MenuItem issuer = sender as MenuItem;
                for (int n = 0; n < issuer.Parent.MenuItems.Count; n++)
                {
                    issuer.Parent.MenuItems[n].Checked = false;
                }
                issuer.Checked = true;

                TextProvider.LanguageID lanId = TextProvider.LanguageID.undefined;
                // Items without an int Tag keep undefined and change nothing but the check marks.
                if (issuer.Tag is int)
                    lanId = (TextProvider.LanguageID)(int)issuer.Tag;
                if (dictionary.CurrentLanguage.LocaleId != (int)lanId && lanId != TextProvider.LanguageID.undefined)
                {
                    dictionary.ChangeLanguage((int)lanId);
                    ChangeMenuLang();
                    // Only the four known child types are refreshed; each gets the same dictionary
                    // instance and then rebuilds its texts with Renew.
                    foreach (Form ifrm in MdiChildren)
                    {
                        if (ifrm is TrendViewer)
                        {
                            (ifrm as TrendViewer).SetDict(dictionary);
                            (ifrm as TrendViewer).Renew();
                        }
                        if (ifrm is EchoViewer)
                        {
                            (ifrm as EchoViewer).SetDict(dictionary);
                            (ifrm as EchoViewer).Renew();
                        }
                        if (ifrm is CompareExportData)
                        {
                            (ifrm as CompareExportData).SetDict(dictionary);
                            (ifrm as CompareExportData).Renew();
                        }
                        if (ifrm is EventHistoryView)
                        {
                            (ifrm as EventHistoryView).SetDict(dictionary);
                            (ifrm as EventHistoryView).Renew();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the item whose Tag equals lanId and unchecks the others; with undefined no item
        /// is checked. The menus are then relabelled in the dictionary's current language.
        /// </summary>
        private void SetLanguageMenu(TextProvider.LanguageID lanId)
        {
            foreach (MenuItem mi in miOptionsLanguage.MenuItems)
            {
                if (mi.Tag is int)
                    mi.Checked = (int)mi.Tag == (int)lanId;
            }
            ChangeMenuLang();
        }

        /// <summary>
        /// Opens each path in the child type that its lowercased extension selects. Problems are
        /// collected as text lines in ret and shown together in one warning box from the finally
        /// block, so one bad file does not stop the others.
        /// </summary>
        public void OpenFiles(string[] args)
        {
            Cursor = Cursors.WaitCursor;
            string ret = "";
            try
            {
                foreach (string sFileName in args)
                {
                    try
                    {
                        string sRoot = Path.GetPathRoot(sFileName);
                        // A UNC path whose share root cannot be reached ends the whole loop with
                        // return, not just this file; the finally block still shows the collected
                        // text, and the paths after it in args are not opened.
                        if (sRoot.StartsWith("\\\\") && !Directory.Exists(sRoot))
                        {
                            ret += dictionary.Text("dev2_sId_308") + "\n";
                            return;
                        }

                        if (File.Exists(sFileName))
                        {
                            // Routing is by extension only and checks trend, echo, import, then
                            // event list, so an extension listed in several groups opens in the
                            // first matching type.
                            string sFileExt = Path.GetExtension(sFileName).ToLower(cul);
                            if (scTrendFileExt.Contains(sFileExt))
                            {
                                DtmContext localContext = DtmContext.DeSerialize(context.Serialize());
                                TrendViewer trendViewer = new TrendViewer();
                                trendViewer.MdiParent = this;
                                trendViewer.Location = new Point(0, 0);
                                trendViewer.Size = new System.Drawing.Size((this.ClientSize.Width - 20), (this.ClientSize.Height - 20));
                                trendViewer.SetEnv(dictionary, localContext);
                                if (trendViewer.OpenFile(sFileName) != "")
                                {
                                    trendViewer.Show();
                                }
                            }
                            else if (scEchoFileExt.Contains(sFileExt))
                            {
                                DtmContext localContext = DtmContext.DeSerialize(context.Serialize());
                                EchoViewer echo = new EchoViewer();
                                echo.MdiParent = this;
                                echo.Location = new Point(0, 0);
                                echo.Size = new System.Drawing.Size((this.ClientSize.Width - 20), (this.ClientSize.Height - 20));
                                echo.SetEnv(dictionary, localContext);
                                if (echo.OpenFile(sFileName) != "")
                                {
                                    echo.Show();
                                }

                            }
                            else if (scImportFileExtP1.Contains(sFileExt) || scImportFileExtP2.Contains(sFileExt) || scImportFileExtP3.Contains(sFileExt))
                            {
                                OpenExportFile(sFileName);
                            }

                            else if (scEventListExt.Contains(sFileExt))
                            {
                                DtmContext localContext = DtmContext.DeSerialize(context.Serialize());
                                EventHistoryView eventHV = new EventHistoryView();
                                eventHV.MdiParent = this;
                                eventHV.Location = new Point(0, 0);
                                eventHV.Size = new System.Drawing.Size((this.ClientSize.Width - 20), (this.ClientSize.Height - 20));
                                eventHV.SetEnv(dictionary, localContext);
                                // The event viewer receives the form's own extension collection.
                                eventHV.Extensions = scEventListExt;
                                if (eventHV.OpenFile(sFileName) != "")
                                {
                                    eventHV.Show();
                                }
                            }
                            else
                            {
                                // The file exists but its extension is in no group.
                                ret = ret + dictionary.Text("dev1_sId_51", sFileExt) + "\n";
                            }
                        }
                        else if (sFileName != "")
                        {
                            // The file does not exist; empty names are skipped without a message.
                            ret = ret + dictionary.Text("dev1_sId_50", sFileName) + "\n";
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception while opening one file is reported, and the loop goes on
                        // with the next path.
                        ret = ret + dictionary.Text("111", sFileName) + "\n";
                    }
                }
            }
            finally
            {
                Cursor = Cursors.Default;
                if (ret != "")
                    MessageBox.Show(ret, "MultiViewer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }
        delegate void OpenFilesDelegate(string[] args);

        /// <summary>
        /// Sets every menu caption from the dictionary by text id; called after each language
        /// change and once at start through SetLanguageMenu.
        /// </summary>
        private void ChangeMenuLang()
        {
            miFile.Text = dictionary.Text("6344");
            miExit.Text = dictionary.Text("13");
            miOpenEcho.Text = dictionary.Text("29517");
            miOpenTrend.Text = dictionary.Text("29518");
            miOpenExportFile.Text = dictionary.Text("dev2_sId_246");
            miEvent.Text = dictionary.Text("dev1_sId_333");
            miWindows.Text = dictionary.Text("29516");
            miOptions.Text = dictionary.Text("3313");
            miOptionsLanguage.Text = dictionary.Text("3344");
            miHelp.Text = dictionary.Text("3320");
            miWindows.Text = dictionary.Text("29516");
            miHelpInfo.Text = dictionary.Text("191");
            miAnordnen.Text = dictionary.Text("dev1_sId_46");
            miUeberlappend.Text = dictionary.Text("dev1_sId_47");
            miUntereinander.Text = dictionary.Text("dev1_sId_48");
            miNebeneinander.Text = dictionary.Text("dev1_sId_49");
            miCompare.Text = dictionary.Text("dev1_sId_114");
        }

        #region Fenster

        /// <summary>
        /// The Windows menu is enabled only while a child is active, so it turns off again when the
        /// last child closes.
        /// </summary>
        private void Viewer_MdiChildActivate(object sender, System.EventArgs e)
        {
            Trace.WriteLine("Viewer_MdiChildActivate");
            if (this.ActiveMdiChild == null)
                this.miWindows.Enabled = false;
            else
                this.miWindows.Enabled = true;
        }

        /// <summary>
        /// One handler for the three arrange items, told apart by sender; any sender other than the
        /// first two items tiles vertically.
        /// </summary>
        private void ArrangeSubWindows_Click(object sender, System.EventArgs e)
        {
            if (sender == miUeberlappend)
            {
                this.LayoutMdi(MdiLayout.Cascade);
            }
            else if (sender == miUntereinander)
            {
                this.LayoutMdi(MdiLayout.TileHorizontal);
            }
            else
            {
                this.LayoutMdi(MdiLayout.TileVertical);
            }
        }
        #endregion
    
        #region Extentions

        /// <summary>
        /// Builds one filter entry that covers all three import groups. With groups holding '.abc'
        /// and '.def' the loops give ';*.abc;*.def', the leading ';' is removed and the filter
        /// becomes 'DTM-Datafile|*.abc;*.def'. With all groups empty the pattern is empty.
        /// </summary>
        private void miOpenExportFile_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dlgOpenFile = new OpenFileDialog();

            string sFileExt = "";
            foreach (string sExt in scImportFileExtP1)
            {
                sFileExt = sFileExt + ";*" + sExt;
            }
            foreach (string sExt in scImportFileExtP2)
            {
                sFileExt = sFileExt + ";*" + sExt;
            }
            foreach (string sExt in scImportFileExtP3)
            {
                sFileExt = sFileExt + ";*" + sExt;
            }
            if (sFileExt.StartsWith(";"))
            {
                sFileExt = sFileExt.Remove(0, 1);
            }

            dlgOpenFile.Filter = "DTM-Datafile|" + sFileExt;
            if (dlgOpenFile.ShowDialog() == DialogResult.OK)
            {
                Cursor = Cursors.WaitCursor;
                OpenExportFile(dlgOpenFile.FileName);
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Turns an export file into device documentation shown in the external viewer. It first
        /// tries the XML instance-variable format, then the V1 import format; a V1 file that fails
        /// to read or matches no type entry goes to the older external viewer instead. The device
        /// type id read from the file drives platform, unit table and the loading of parameters and
        /// transactions.
        /// </summary>
        private void OpenExportFile(string sFilename)
        {
            DtmContext localContext = DtmContext.DeSerialize(context.Serialize());

            bool readV1Import = false;

            InstanceVariables instanceVariables = null;
            Parameters parameters = new Parameters();
            Transactions transactions = new Transactions();

            // read instance data - v2 and v1
            try
            {
                // A failed XML read is not an error yet; null selects the V1 path below.
                try
                {
                    instanceVariables = (InstanceVariables)GenericSerialization.ReadObjectFromXml(sFilename, typeof(InstanceVariables));
                }
                catch
                {
                    instanceVariables = null;
                }

                if (instanceVariables != null)
                {
                    // The device type id from the file decides everything below, including which
                    // type-info and parameter data are loaded.
                    localContext.DeviceTypeId = instanceVariables.GetVariable("SubDeviceType").ValueStr.Trim();

                    ZalvarenSubDeviceId zalvarenDeviceType = new ZalvarenSubDeviceId(localContext.DeviceTypeId);
                    localContext.Plattform = zalvarenDeviceType.Plattform;

                    // set the correct hart/pb-unit table 
                    localContext.TypeData.UnitTableSelection = "HART";
                    if (zalvarenDeviceType.Plattform == "P3")
                    {
                        if (zalvarenDeviceType.BusType == ZalvarenSubDeviceId.BusTypes.ff ||
                            zalvarenDeviceType.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            localContext.TypeData.UnitTableSelection = "PB";
                        }
                    }

                    localContext.DtmVersion = instanceVariables.GetVariable("DtmVersionCreation").ValueStr.Trim();
                    // ApprovalSil is optional in the file; when present, any value above 0 marks
                    // SIL approval.
                    if (instanceVariables.GetVariable("ApprovalSil") != null)
                    {
                        localContext.TypeData.ApprovalSil = instanceVariables.GetVariable("ApprovalSil").ValueInt > 0;
                    }

                    parameters = VariableHandling.LoadParameterData(localContext.DeviceTypeId, localContext);
                    // Parameters are loaded with the local context, which now carries the device
                    // type, while transactions are loaded with the shared context.
                    transactions = VariableHandling.LoadTransactionData(localContext.DeviceTypeId, context);
                    localContext.DtmFamily = zalvarenDeviceType.FamilyName;

                    // GetDeviceTypeInfos has already shown a message when nothing is found, so a
                    // null result just ends the import.
                    VvoDeviceTypeInfos infos = GetDeviceTypeInfos(localContext, dictionary);
                    if (infos == null)
                    {
                        return;
                    }

                    VvoDeviceTypeInfo typeinfo = infos.GetDeviceType(localContext.DeviceTypeId);
                    // Without a matching type entry the function namespace stays unset, and
                    // documentation is still generated.
                    if (typeinfo != null)
                    {
                        localContext.FunctionNameSpace = typeinfo.FunctionNamespace;
                        localContext.FunctionCall = DtmMethodsBase.GetFunctionsByNamespace(localContext.FunctionNameSpace);
                    }
                }
                else
                {
                    // V1 path: the file's header gives device type and DTM version, and the
                    // instance variables are created fresh instead of being read.
                    ImportInstanceDataV1 importData = new ImportInstanceDataV1();
                    try
                    {
                        importData.OpenImportFileV1(sFilename);
                    }
                    catch
                    {
                        importData = null;
                    }
                    if (importData != null)
                    {
                        instanceVariables = new InstanceVariables(true);

                        localContext.DeviceTypeId = importData.DeviceTypeId;

                        ZalvarenSubDeviceId zalvarenDeviceType = new ZalvarenSubDeviceId(localContext.DeviceTypeId);
                        localContext.Plattform = zalvarenDeviceType.Plattform;
                        localContext.DtmVersion = importData.DtmVersion;
                        localContext.DtmFamily = zalvarenDeviceType.FamilyName;

                        VvoDeviceTypeInfos infos = GetDeviceTypeInfos(localContext, dictionary);
                        if (infos == null)
                        {
                            return;
                        }

                        VvoDeviceTypeInfo typeinfo = infos.GetDeviceType(localContext.DeviceTypeId);
                        if (typeinfo != null)
                        {
                            localContext.FunctionNameSpace = typeinfo.FunctionNamespace;
                            localContext.FunctionCall = DtmMethodsBase.GetFunctionsByNamespace(localContext.FunctionNameSpace);

                            parameters = VariableHandling.LoadParameterData(importData.DeviceTypeId, localContext);
                            transactions = VariableHandling.LoadTransactionData(importData.DeviceTypeId, context);

                            // LoadDevData fills instanceVariables from the parameter data first;
                            // ImportXmlV1 then writes the file's values into the same object, and
                            // SubDeviceType is set afterwards from the V1 device type id.
                            VariableHandling.LoadDevData(parameters, true, localContext, ref instanceVariables, dictionary);

                            importData.ImportXmlV1(ref instanceVariables, localContext);
                            instanceVariables.GetVariable("SubDeviceType").ValueStr = importData.DeviceTypeId;
                        }
                        else
                        {
                            // no corresponding dtm has been found -> try to open structure import with old multiviewer
                            readV1Import = true;
                        }
                    }
                    else
                    {
                        // no corresponding dtm has been found -> try to open structure import with old multiviewer
                        readV1Import = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading ends the import with a message; the fixed German
                // text covers a missing dictionary.
                if (dictionary != null)
                    MessageBox.Show(dictionary.Text("111", sFilename) + "\n" + dictionary.Text("dev1_sId_87"));
                else
                    MessageBox.Show("Fehler beim Öffnen der Datei " + sFilename + "\nImportdatei ist fehlerhaft");
                string msg = ex.Message;
                return;
            }

            try
            {
                // Files that could not be matched to a device type of this DTM go to the older
                // external viewer.
                if (readV1Import)
                {
                    StartOldEchoViewer(sFilename);
                }
                else
                {
                    // The documentation receives variables, parameters, transactions, navigation
                    // pages and tree, and event-list labels and enums for the device type.
                    Documentation doc = new Documentation();
                    doc.SetEnvironmentDeviceDocumentation(instanceVariables, parameters, transactions, localContext, dictionary,
                        VariableHandling.LoadNavigationPages(localContext.DeviceTypeId, localContext), VariableHandling.LoadNavigationNodesTree(localContext.DeviceTypeId, localContext),
                        VariableHandling.LoadEventListLabels(localContext), VariableHandling.LoadEventListEnums(localContext));
                    doc.GenerateDocumentation();

                    // The generated document goes as a stream to the external viewer at
                    // ViewerPath; using disposes the stream once StartViewerAndSaveDocument
                    // returns.
                    using (Stream stream = doc.WriteDocumenationToStream())
                    {
                        RunViewAndPrint.StartViewerAndSaveDocument(stream, context.ViewerPath, "");
                    } // end using
                }
            }
            catch (Exception ex)
            {
                // Failures in generating or starting the viewer show a print error message.
                if (dictionary != null)
                    MessageBox.Show(dictionary.Text("dev1_sId_88"));
                else
                    MessageBox.Show("Fehler beim Drucken");
                string msg = ex.Message;
            } // end catch
        }

        /// <summary>
        /// Starts the separately installed older MultiViewer with the file as its argument. Its
        /// folder comes from the VVOPath value under a local-machine registry key; when the key,
        /// the value or the exe is missing, a message saying the old viewer is needed is shown, and
        /// any exception shows a generic open error.
        /// </summary>
        private void StartOldEchoViewer(string sFileName)
        {
            try
            {
                RegistryKey regKeyZalvarenMechanic = (new DtmRegistry(DtmVendor.Id)).OpenRegKeyLm(DtmRegistry.RegPath.VEGADTM, false);
                if (regKeyZalvarenMechanic != null)
                {
                    string sVvoPath = regKeyZalvarenMechanic.GetValue("VVOPath").ToString();
                    if (sVvoPath != "")
                    {
                        // Splits at invalid path characters, which include the double quote. A
                        // quoted value such as '"C:\Tool\app.exe" /x' splits into '',
                        // 'C:\Tool\app.exe' and ' /x', so element 1 is the path; an unquoted value
                        // uses element 0, the text before the first such character.
                        string[] Delimiter = sVvoPath.Split(Path.GetInvalidPathChars());
                        if (sVvoPath.StartsWith("\""))
                        {
                            sVvoPath = Delimiter[1];
                        }
                        else
                        {
                            sVvoPath = Delimiter[0];
                        }
                        string sExeFilename = "MultiViewer.exe";
                        // Only the folder of VVOPath is used; the old viewer is looked for there
                        // as MultiViewer.exe.
                        string sVvoDir = Path.GetDirectoryName(sVvoPath);
                        if (File.Exists(Path.Combine(sVvoDir, sExeFilename)))
                        {

                            // The file name is wrapped in quotes so a path with spaces arrives as
                            // one argument; the process is not waited for.
                            new System.Diagnostics.Process()
                            {
                                StartInfo = { Arguments = "\"" + sFileName + "\"", FileName = sExeFilename, WorkingDirectory = sVvoDir }
                            }.Start();
                        }
                        else
                        {
                            if (dictionary != null)
                                MessageBox.Show(dictionary.Text("dev1_sId_85",sFileName), dictionary.Text("dev1_sId_86"), MessageBoxButtons.OK);
                            else
                                MessageBox.Show("Zum Öffnen der Datei " + sFileName + " wird der alte Multiviewer benötigt.", "Alter Multiviewer nicht gefunden", MessageBoxButtons.OK);
                        }
                    }
                    else
                    {
                        if (dictionary != null)
                            MessageBox.Show(dictionary.Text("dev1_sId_85", sFileName), dictionary.Text("dev1_sId_86"), MessageBoxButtons.OK);
                        else
                            MessageBox.Show("Zum Öffnen der Datei " + sFileName + " wird der alte Multiviewer benötigt.", "Alter Multiviewer nicht gefunden", MessageBoxButtons.OK);
                    }
                }
                else
                {
                    if (dictionary != null)
                        MessageBox.Show(dictionary.Text("dev1_sId_85", sFileName), dictionary.Text("dev1_sId_86"), MessageBoxButtons.OK);
                    else
                        MessageBox.Show("Zum Öffnen der Datei " + sFileName + " wird der alte Multiviewer benötigt.", "Alter Multiviewer nicht gefunden", MessageBoxButtons.OK);
                }
            }
            catch (Exception ex)
            {
                if (dictionary != null)
                    MessageBox.Show(dictionary.Text("111", sFileName), dictionary.Text("8028"), MessageBoxButtons.OK);
                else
                    MessageBox.Show("Fehler beim Öffnen der Datei " + sFileName, "Fehler", MessageBoxButtons.OK);
                string msg = ex.Message;
            }
        }

        #endregion

        #region Hilfe
        /// <summary>
        /// Shows the info dialog modally over the main form, using the shared context.
        /// </summary>
        private void miHelpInfo_Click(object sender, System.EventArgs e)
        {
            Info info = new Info(context);
            info.ShowDialog(this);
        }

        #endregion

        #endregion

        private void Viewer_Paint(object sender, PaintEventArgs e)
        {
        }

        private void timerDoEvents_Tick(object sender, EventArgs e)
        {
            // Handles pending window messages on each tick while the timer runs during file
            // opening.
            Application.DoEvents();
        }

        /// <summary>
        /// Accepts a drop only when every dragged file has a known extension; the first unknown
        /// extension sets None and ends the check. Data that is not a file drop is refused.
        /// </summary>
        private void Viewer_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
                string[] sFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string sFile in sFiles)
                {
                    string sFileExt = Path.GetExtension(sFile).ToLower(cul);
                    if (scEchoFileExt.Contains(sFileExt) || scTrendFileExt.Contains(sFileExt) ||
                        scImportFileExtP1.Contains(sFileExt) || scImportFileExtP2.Contains(sFileExt) || scImportFileExtP3.Contains(sFileExt) ||
                        scEventListExt.Contains(sFileExt))
                    {
                    }
                    else
                    {
                        e.Effect = DragDropEffects.None;
                        break;
                    }
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Dropped files go through the same OpenFiles routing as command-line paths.
        /// </summary>
        private void Viewer_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] sFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
                OpenFiles(sFiles);
            }
        }

        /// <summary>
        /// Sending side of the forwarding protocol between instances. It finds another process with
        /// this assembly name, or with the '.vshost' suffix if none is found, sends the restore
        /// message with wParam and lParam 0, then one message per character: code 0x8000 plus the
        /// character value, wParam the character's index and lParam the string's length. Nothing is
        /// sent when that process has no main window handle.
        /// </summary>
        public static void SendMessageToFirstInstance(params string[] sa)
        {
            string AssemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            
            int pid = Process.GetCurrentProcess().Id;
            Process[] myProcesses = Process.GetProcessesByName(AssemblyName);
            if (myProcesses.Length == 0)
            {
                myProcesses = Process.GetProcessesByName(AssemblyName + ".vshost");
            }
            foreach (var p in myProcesses)
            {
                if (p.Id != pid)
                {
                    IntPtr hWnd = p.MainWindowHandle;
                    if (hWnd != IntPtr.Zero)
                    {
                        int WM_USER_MSG = i32UserMessage;
                        SendMessage(hWnd, WM_USER_MSG, (IntPtr)(0), (IntPtr)(0));

                        foreach (var s in sa)
                        {
                            var ca = s.Length;
                            for (var i = 0; i < ca; i++)
                            {
                                var c = Convert.ToInt32(s[i]);
                                // Example: for 'C:\a' (length 4) the first message is 0x8000+67 =
                                // 0x8043 with wParam 0 and lParam 4, and the last is 0x8000+97 =
                                // 0x8061 with wParam 3 and lParam 4.
                                int msgCode = WM_USER_MSG + c;
                                
                                SendMessage(hWnd, msgCode, (IntPtr)(i), (IntPtr)(ca));
                            }
                        }
                    }
                    // The loop ends after the first process that is not this one, whether or not
                    // it had a window.
                    break;
                }
            }
        }

        #region Methoden für Mehrfachinstanzstart zum selben ViewerByDtm

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Start of the user message range; the restore message uses this code, and character
        /// messages use the codes above it.
        /// </summary>
        const int i32UserMessage = 32768; //0x8000 =User message start

        /// <summary>
        /// Receive buffer and counters for the string currently being reassembled in WndProc; they
        /// are reset by the restore message and after each completed string.
        /// </summary>
        char[] caMessageText;
        int iMessageLength = 0;
        int iReceivedChars = 0;

        /// <summary>
        /// Receiving side of SendMessageToFirstInstance. Code 0x8000 with wParam and lParam 0
        /// restores a minimized window to lastWindowState, focuses it and resets the buffer. Codes
        /// 0x8001 to 0x80FF carry one character each: the first one allocates a buffer of lParam
        /// characters, and each message whose lParam equals that length stores its character at
        /// index wParam. Character codes outside 1 to 255 fall outside this range and go to
        /// base.WndProc.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == i32UserMessage)
            {
                if (m.WParam.ToInt32() == 0)
                {
                    if (m.LParam.ToInt32() == 0)
                    {
                        if (WindowState == FormWindowState.Minimized)
                        {
                            WindowState = lastWindowState;
                        }
                        this.Focus();
                        iMessageLength = 0;
                        iReceivedChars = 0;
                    }
                }
            }
            if ((m.Msg > i32UserMessage) && (m.Msg < (i32UserMessage + 256)))
            {
                if (iMessageLength == 0)
                {
                    if (m.LParam.ToInt32() > 0)
                    {
                        iMessageLength = m.LParam.ToInt32();
                        caMessageText = new char[iMessageLength];
                    }
                }
                // Messages whose length does not match the current buffer, or whose index is out
                // of range, are passed on to base.WndProc.
                if (m.LParam.ToInt32() == iMessageLength)
                {
                    if (m.WParam.ToInt32() < iMessageLength)
                    {
                        caMessageText[m.WParam.ToInt32()] = (char)(m.Msg - i32UserMessage);
                        iReceivedChars++;
                        // For length 4, the fourth stored character opens the assembled path and
                        // resets both counters for the next string.
                        if (iReceivedChars == iMessageLength)
                        {
                            OpenFiles(new string[] { new String(caMessageText) });
                            iMessageLength = 0;
                            iReceivedChars = 0;
                        }
                        // Character messages that were handled are not passed to base.WndProc.
                        return;
                    }
                }
            }

            base.WndProc(ref m);
        }

        #endregion

        // To Check last state of window layout in use.
        private FormWindowState lastWindowState; private FormWindowState actWindowState;


        /// <summary>
        /// Records the previous window state whenever it changes: going from Maximized to Minimized
        /// leaves lastWindowState at Maximized, which the restore message in WndProc then
        /// reapplies.
        /// </summary>
        private void Viewer_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
            if (actWindowState != this.WindowState)
            {
                lastWindowState = actWindowState;
                actWindowState = this.WindowState;
            }
        }

        /// <summary>
        /// Opens an empty compare window. Its import extensions start as a new collection holding
        /// the P2 group, and then P1 and P3 are appended through the ImportDataExtensions property.
        /// </summary>
        private void miCompare_Click(object sender, System.EventArgs e)
        {
            DtmContext localContext = DtmContext.DeSerialize(context.Serialize());
            CompareExportData cmpExport = new CompareExportData();
            cmpExport.MdiParent = this;
            cmpExport.Location = new Point(0, 0);
            cmpExport.Size = new System.Drawing.Size((this.ClientSize.Width - 20), (this.ClientSize.Height - 20));
            if (MdiChildren.Length == 1)
                cmpExport.WindowState = FormWindowState.Maximized;
            cmpExport.SetEnv(dictionary, localContext);
            StringCollection importExtensions = new StringCollection();
            foreach (string sExt in scImportFileExtP2)
                importExtensions.Add(sExt);
            cmpExport.ImportDataExtensions = importExtensions;
            string[] a = new String[scImportFileExtP1.Count];
            scImportFileExtP1.CopyTo(a,0);
            cmpExport.ImportDataExtensions.AddRange(a);
            a = new String[scImportFileExtP3.Count];
            scImportFileExtP3.CopyTo(a,0);
            cmpExport.ImportDataExtensions.AddRange(a);
            cmpExport.Show();
        }

        /// <summary>
        /// Opens an event-history window whose OpenFile picks the file; the window is shown only
        /// when that call returns a non-empty string.
        /// </summary>
        private void miEvent_Click(object sender, System.EventArgs e)
        {
            #region unterscheidung für Eventanzeige:
            DtmContext localContext = DtmContext.DeSerialize(context.Serialize());
            EventHistoryView eventHV = new EventHistoryView();
            eventHV.MdiParent = this;
            eventHV.Location = new Point(0, 0);
            eventHV.Size = new System.Drawing.Size((this.ClientSize.Width - 20), (this.ClientSize.Height - 20));
            eventHV.SetEnv(dictionary, localContext);
            eventHV.Extensions = scEventListExt;
            if (eventHV.OpenFile() != "")
            {
                eventHV.Show();
            }
            #endregion
        }

        /// <summary>
        /// Finds and loads the type-information file for the context's device family. The search
        /// order is TypeInfo_&lt;family&gt;.xml, then the family cut after its last 'G' with '23'
        /// appended, then every TypeInfo_*.xml in the xml folder until one lists the device type
        /// id. When no file is found, it shows a not-found message and returns null.
        /// </summary>
        public static VvoDeviceTypeInfos GetDeviceTypeInfos(DtmContext localContext, TextProvider dictionary)
        {
            VvoDeviceTypeInfos typeInfos = null;

            ZalvarenSubDeviceId zalvarenDeviceType = new ZalvarenSubDeviceId(localContext.DeviceTypeId);
            string sFamily = localContext.DtmFamily;

            string sInfoFile = localContext.DtmPath + "\\xml\\TypeInfo_" + sFamily + ".xml";
            if (!File.Exists(sInfoFile))
            {
                // Case-insensitive search for the last 'G'. For family 'ABG5', lastG is 3, which
                // gives 'ABG23'. A family without 'G' gives lastG 0, so the whole name is replaced
                // and 'TypeInfo_23.xml' is tried; an empty family stays unchanged.
                int lastG = sFamily.ToUpper(cul).LastIndexOf('G') + 1;
                if (lastG >= 0 && lastG < sFamily.Length)
                {
                    sFamily = sFamily.Remove(lastG, sFamily.Length - lastG) + @"23";
                    sInfoFile = localContext.DtmPath + "\\xml\\TypeInfo_" + sFamily + ".xml";
                }
            }
            if (!File.Exists(sInfoFile))
            {
                foreach (string sFN in Directory.GetFiles(localContext.DtmPath + "\\xml", "TypeInfo_*.xml"))
                {
                    // Each candidate file is deserialized in full just to test whether it lists
                    // the device type; the matching file is read again below.
                    VvoDeviceTypeInfos f = (VvoDeviceTypeInfos)GenericSerialization.ReadObjectFromXml(sFN, typeof(VvoDeviceTypeInfos));

                    if (f.GetDeviceType(localContext.DeviceTypeId) != null)
                    {
                        sInfoFile = sFN; break;
                    }
                }
            }
            if (File.Exists(sInfoFile))
            {
                typeInfos = (VvoDeviceTypeInfos)GenericSerialization.ReadObjectFromXml(sInfoFile, typeof(VvoDeviceTypeInfos));
            }

            // Callers stop their work on null and rely on this message to inform the user.
            if (typeInfos == null)
            {
                if (dictionary != null)
                    MessageBox.Show(dictionary.Text("dev1_sId_69", dictionary.Text("4555")));
                else
                    MessageBox.Show("Gerät wurde nicht gefunden");
                typeInfos = null;
            }
            return typeInfos;
        }


    }
}
