/*
 * A Windows Forms window that shows a trend recording in an embedded trend view control, and lets
 * the user jump to a date and time, print, zoom, and export selected curves to a text file.
 * OpenFile gets a trend manager through TrendManagerOpenFile and wires up its data and cursor
 * events. It then fills the shared context with device-type data taken from the recording, and
 * hands device data built by GetSimpleDevData to both the manager and the view. SetEnv supplies
 * the text provider and context, which OpenFile, Renew, printing and export all read. Renew
 * rebuilds the trend view and refills it from the trend manager it kept. An echo viewer can be
 * linked, so the Goto menu can move it to the trend's show point and it can be told when this
 * window closes.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;

namespace MultiView
{
  public class TrendViewer : System.Windows.Forms.Form, IViewerClientWindow
  {
    /// <summary>
    /// Shared with the trend manager, the trend view and printing; OpenFile overwrites its
    /// platform, family, device type, function namespace and unit table fields for each recording
    /// it opens.
    /// </summary>
    private ZALVAREN.EddDtmSuite.Runtime.DtmContext context;
    private ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary;
    /// <summary>
    /// Null until OpenFile succeeds; export, Renew's data transfer and GetSimpleDevData all check
    /// it for null first.
    /// </summary>
    private ZALVAREN.EddDtmSuite.Runtime.TrendManagerBase trendManager;
    private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView trendView;
    /// <summary>
    /// One curve viewer instance, handed to every trend view this form creates, including those
    /// built by Renew.
    /// </summary>
    private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendCurveViewer trendCurve;
    /// <summary>
    /// Linked echo viewer, or null; it drives the enabled state of the Show Echo menu item.
    /// </summary>
    private MultiView.EchoViewer m_evEchoView;
    private System.Windows.Forms.Panel panelTrend;
    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem miExportExport;
    private System.Windows.Forms.MenuItem miGoto;
    private System.Windows.Forms.MenuItem miGotoTime;
    private System.Windows.Forms.Panel panelGotoDateTime;
    private System.Windows.Forms.Button buttonGotoOk;
    private System.Windows.Forms.DateTimePicker dtpGotoTime;
    private System.Windows.Forms.DateTimePicker dtpGotoDate;
    private System.Windows.Forms.Button buttonGotoCancel;
    private System.Windows.Forms.Button buttonGotoTransfer;
    private System.Windows.Forms.Label labelGotoDate;
    private System.Windows.Forms.Label labelGotoTime;
    private System.Windows.Forms.MenuItem miGotoEcho;
    private System.Windows.Forms.MenuItem miView;
    private System.Windows.Forms.MenuItem miPrint;
    private System.Windows.Forms.MenuItem miZoomSettings;
    private System.Windows.Forms.MenuItem miOptions;
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    public TrendViewer()
    {
      InitializeComponent();
      // Runs after InitializeComponent because it adds the trend view to panelTrend, which must
      // already exist.
      this.AddInit();
    }

    /// <summary> 
    /// Die verwendeten Ressourcen bereinigen.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && components != null )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Vom Windows Form-Designer generierter Code
    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendViewer));
      this.panelTrend = new System.Windows.Forms.Panel();
      this.panelGotoDateTime = new System.Windows.Forms.Panel();
      this.labelGotoDate = new System.Windows.Forms.Label();
      this.buttonGotoOk = new System.Windows.Forms.Button();
      this.dtpGotoTime = new System.Windows.Forms.DateTimePicker();
      this.dtpGotoDate = new System.Windows.Forms.DateTimePicker();
      this.buttonGotoCancel = new System.Windows.Forms.Button();
      this.buttonGotoTransfer = new System.Windows.Forms.Button();
      this.labelGotoTime = new System.Windows.Forms.Label();
      this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
      this.miView = new System.Windows.Forms.MenuItem();
      this.miPrint = new System.Windows.Forms.MenuItem();
      this.miZoomSettings = new System.Windows.Forms.MenuItem();
      this.miGoto = new System.Windows.Forms.MenuItem();
      this.miGotoEcho = new System.Windows.Forms.MenuItem();
      this.miGotoTime = new System.Windows.Forms.MenuItem();
      this.miOptions = new System.Windows.Forms.MenuItem();
      this.miExportExport = new System.Windows.Forms.MenuItem();
      this.panelTrend.SuspendLayout();
      this.panelGotoDateTime.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelTrend
      // 
      this.panelTrend.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.panelTrend.Controls.Add(this.panelGotoDateTime);
      this.panelTrend.Location = new System.Drawing.Point(8, 8);
      this.panelTrend.Name = "panelTrend";
      this.panelTrend.Size = new System.Drawing.Size(712, 496);
      this.panelTrend.TabIndex = 0;
      this.panelTrend.Resize += new System.EventHandler(this.panelTrend_Resize);
      // 
      // panelGotoDateTime
      // 
      this.panelGotoDateTime.BackColor = System.Drawing.SystemColors.Control;
      this.panelGotoDateTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelGotoDateTime.Controls.Add(this.labelGotoDate);
      this.panelGotoDateTime.Controls.Add(this.buttonGotoOk);
      this.panelGotoDateTime.Controls.Add(this.dtpGotoTime);
      this.panelGotoDateTime.Controls.Add(this.dtpGotoDate);
      this.panelGotoDateTime.Controls.Add(this.buttonGotoCancel);
      this.panelGotoDateTime.Controls.Add(this.buttonGotoTransfer);
      this.panelGotoDateTime.Controls.Add(this.labelGotoTime);
      this.panelGotoDateTime.Location = new System.Drawing.Point(8, 8);
      this.panelGotoDateTime.Name = "panelGotoDateTime";
      this.panelGotoDateTime.Size = new System.Drawing.Size(272, 96);
      this.panelGotoDateTime.TabIndex = 0;
      this.panelGotoDateTime.Visible = false;
      // 
      // labelGotoDate
      // 
      this.labelGotoDate.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.labelGotoDate.Location = new System.Drawing.Point(8, 8);
      this.labelGotoDate.Name = "labelGotoDate";
      this.labelGotoDate.Size = new System.Drawing.Size(80, 20);
      this.labelGotoDate.TabIndex = 2;
      this.labelGotoDate.Text = "Datum:";
      this.labelGotoDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // buttonGotoOk
      // 
      this.buttonGotoOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonGotoOk.Location = new System.Drawing.Point(8, 64);
      this.buttonGotoOk.Name = "buttonGotoOk";
      this.buttonGotoOk.Size = new System.Drawing.Size(80, 23);
      this.buttonGotoOk.TabIndex = 1;
      this.buttonGotoOk.Text = "OK";
      this.buttonGotoOk.Click += new System.EventHandler(this.buttonGotoOk_Click);
      // 
      // dtpGotoTime
      // 
      this.dtpGotoTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
      this.dtpGotoTime.Location = new System.Drawing.Point(96, 32);
      this.dtpGotoTime.Name = "dtpGotoTime";
      this.dtpGotoTime.ShowUpDown = true;
      this.dtpGotoTime.Size = new System.Drawing.Size(96, 20);
      this.dtpGotoTime.TabIndex = 0;
      this.dtpGotoTime.ValueChanged += new System.EventHandler(this.dtpGotoTime_ValueChanged);
      // 
      // dtpGotoDate
      // 
      this.dtpGotoDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.dtpGotoDate.Location = new System.Drawing.Point(96, 8);
      this.dtpGotoDate.Name = "dtpGotoDate";
      this.dtpGotoDate.ShowUpDown = true;
      this.dtpGotoDate.Size = new System.Drawing.Size(96, 20);
      this.dtpGotoDate.TabIndex = 0;
      this.dtpGotoDate.ValueChanged += new System.EventHandler(this.dtpGotoDate_ValueChanged);
      // 
      // buttonGotoCancel
      // 
      this.buttonGotoCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonGotoCancel.Location = new System.Drawing.Point(96, 64);
      this.buttonGotoCancel.Name = "buttonGotoCancel";
      this.buttonGotoCancel.Size = new System.Drawing.Size(80, 23);
      this.buttonGotoCancel.TabIndex = 1;
      this.buttonGotoCancel.Text = "Abbrechen";
      this.buttonGotoCancel.Click += new System.EventHandler(this.buttonGotoCancel_Click);
      // 
      // buttonGotoTransfer
      // 
      this.buttonGotoTransfer.Enabled = false;
      this.buttonGotoTransfer.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonGotoTransfer.Location = new System.Drawing.Point(184, 64);
      this.buttonGotoTransfer.Name = "buttonGotoTransfer";
      this.buttonGotoTransfer.Size = new System.Drawing.Size(80, 23);
      this.buttonGotoTransfer.TabIndex = 1;
      this.buttonGotoTransfer.Text = "Übernehmen";
      this.buttonGotoTransfer.Click += new System.EventHandler(this.buttonGotoTransfer_Click);
      // 
      // labelGotoTime
      // 
      this.labelGotoTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.labelGotoTime.Location = new System.Drawing.Point(8, 32);
      this.labelGotoTime.Name = "labelGotoTime";
      this.labelGotoTime.Size = new System.Drawing.Size(80, 20);
      this.labelGotoTime.TabIndex = 2;
      this.labelGotoTime.Text = "Zeit:";
      this.labelGotoTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                              this.miView,
                                              this.miGoto,
                                              this.miOptions});
      // 
      // miView
      // 
      this.miView.Index = 0;
      this.miView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                               this.miPrint,
                                               this.miZoomSettings});
      this.miView.Text = "Ansicht";
      // 
      // miPrint
      // 
      this.miPrint.Index = 0;
      this.miPrint.Text = "Drucken";
      this.miPrint.Click += new System.EventHandler(this.miPrint_Click);
      // 
      // miZoomSettings
      // 
      this.miZoomSettings.Enabled = false;
      this.miZoomSettings.Index = 1;
      this.miZoomSettings.Text = "Zoomeinstellung";
      this.miZoomSettings.Click += new System.EventHandler(this.miZoomSettings_Click);
      // 
      // miGoto
      // 
      this.miGoto.Index = 1;
      this.miGoto.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                              this.miGotoEcho,
                                              this.miGotoTime});
      this.miGoto.Text = "Goto";
      // 
      // miGotoEcho
      // 
      this.miGotoEcho.Enabled = false;
      this.miGotoEcho.Index = 0;
      this.miGotoEcho.Shortcut = System.Windows.Forms.Shortcut.F2;
      this.miGotoEcho.Text = "Show Echo";
      this.miGotoEcho.Click += new System.EventHandler(this.miGotoEcho_Click);
      // 
      // miGotoTime
      // 
      this.miGotoTime.Index = 1;
      this.miGotoTime.Text = "Date / Time";
      this.miGotoTime.Click += new System.EventHandler(this.miGotoTime_Click);
      // 
      // miOptions
      // 
      this.miOptions.Index = 2;
      this.miOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                this.miExportExport});
      this.miOptions.MergeOrder = 11;
      this.miOptions.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
      this.miOptions.Text = "Options";
      // 
      // miExportExport
      // 
      this.miExportExport.Index = 0;
      this.miExportExport.MergeOrder = 2;
      this.miExportExport.Text = "Daten Exportieren";
      this.miExportExport.Click += new System.EventHandler(this.miExportExport_Click);
      // 
      // TrendViewer
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.AutoScroll = true;
      this.AutoScrollMinSize = new System.Drawing.Size(600, 400);
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size(728, 510);
      this.Controls.Add(this.panelTrend);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Menu = this.mainMenu1;
      this.Name = "TrendViewer";
      this.Text = "TrendViewer";
      this.Closing += new System.ComponentModel.CancelEventHandler(this.TrendViewer_Closing);
      this.panelTrend.ResumeLayout(false);
      this.panelGotoDateTime.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    /// <summary>
    /// Erstes Laden einer TrendView
    /// </summary>
    public void AddInit()
    {
      trendCurve = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendCurveViewer();

      trendView = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView();
      trendView.AddInit();

      trendView.Mode = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView.TrendViewMode.MultiView;
      trendView.PrintDocument += new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView.PrintDocumentEvent(this.trendView_PrintDocument);
      trendView.NewFileLoaded += new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView.NewFileLoadedEvent(this.trendView_NewFileLoaded);
      // The same trendCurve object is reused here and in Renew, so curve settings survive a
      // rebuild of the view.
      trendView.CurveViewer = trendCurve;
      trendView.Dock = DockStyle.Fill;
      // The goto panel shares this parent, so miGotoTime_Click calls BringToFront to show it above
      // the docked view.
      this.panelTrend.Controls.Add(trendView);
      // No echo viewer is linked until SetEchoViewer is called.
      this.m_evEchoView = null;
    }

    /// <summary>
    /// Erneutes Laden einer TrendView
    /// </summary>
    public void Renew()
    {
      // Detaches the old view and removes this form's handlers, so the discarded instance can no
      // longer raise print or file events into this form.
      this.panelTrend.Controls.Remove(trendView);

      trendView.PrintDocument -= new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView.PrintDocumentEvent(this.trendView_PrintDocument);
      trendView.NewFileLoaded -= new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView.NewFileLoadedEvent(this.trendView_NewFileLoaded);
      // The file name is read before the view is replaced so it can be put back on the new view at
      // the end.
      string strFileName = trendView.Filename;

      trendView = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView();
      trendView.AddInit();

      trendView.Mode = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView.TrendViewMode.MultiView;
      trendView.PrintDocument += new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView.PrintDocumentEvent(this.trendView_PrintDocument);
      trendView.NewFileLoaded += new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView.NewFileLoadedEvent(this.trendView_NewFileLoaded);
      trendView.CurveViewer = trendCurve;
      trendView.Dock = DockStyle.Fill;
      this.panelTrend.Controls.Add(trendView);
      InstanceVariables idd;
      ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parlist;
      // With no trend manager both outputs come back null, so the new view is given null device
      // data in that case.
      GetSimpleDevData(out idd, out parlist);
      trendView.SetEnv(idd, parlist, context, dictionary);
      trendView.SetLocalizedText();

      //Daten in die neuen View reinlegen
      if (trendManager != null)
      {
        // The new view only gets data back when a file had been opened; otherwise it stays empty.
        trendView.TrendManager = trendManager;
        TrendData td;
        trendManager.GetTrendCurve(out td);
        trendView.NewTrendData(td);
        trendView.Filename = strFileName;
      }
    }

    ///<summary>
    ///Initalisierung von Variablen für den Aufruf der Viewer.dll
    ///</summary>
    public void SetEnv(ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider Dictionary, ZALVAREN.EddDtmSuite.Runtime.DtmContext Context)
    {
      //daten werden lokal in MV vorgehalten
      dictionary = Dictionary;
      // Kept on the form because OpenFile, Renew, printing and export read these later.
      context = Context;

      //und an trendView weitergeleitet
      InstanceVariables idd;
      ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parlist;
      // Before any file is opened GetSimpleDevData yields nulls, so the view is given only the
      // context and dictionary.
      GetSimpleDevData(out idd, out parlist);
      trendView.SetEnv(idd, parlist, context, dictionary);
      trendView.SetLocalizedText();

      // Replaces the designer's default menu, label and button texts with entries from the text
      // provider, looked up by key.
      miOptions.Text = dictionary.Text("3313");
      miExportExport.Text = dictionary.Text("3318");
      miGoto.Text = dictionary.Text("author1_sId_99");
      miGotoTime.Text = dictionary.Text("author2_sId_137");
      miGotoEcho.Text = dictionary.Text("author2_sId_5");
      miView.Text = dictionary.Text("3306");
      miZoomSettings.Text = dictionary.Text("29521");
      miPrint.Text = dictionary.Text("29010");
      labelGotoDate.Text = dictionary.Text("29036") + ":";
      labelGotoTime.Text = dictionary.Text("6285") + ":";
      buttonGotoCancel.Text = dictionary.Text("12");
      buttonGotoOk.Text = dictionary.Text("5");
      buttonGotoTransfer.Text = dictionary.Text("5323");
    }

    /// <summary>
    /// Diese Methode dient zur Übergabe der Daten bei einer Sprachumstellung
    /// </summary>
    public void SetDict(ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider Dictionary)
    {
      // Reruns the whole SetEnv with the current context, so the trend view is also given the new
      // dictionary and relocalized.
      this.SetEnv(Dictionary, this.context);
    }

    /// <summary>
    /// siehe zugehörige OpenFile(string sFilename)-Methode
    /// </summary>
    public string OpenFile()
    {
      // An empty name selects TrendManagerOpenFile's OpenFile overload that takes no argument.
      return OpenFile("");
    }

    ///<summary>
    ///Öffnet eine Trenddatei und lädt sie in die TrendView
    ///</summary>
    public string OpenFile(string sFilename)
    {
      TrendManagerOpenFile tmof = new TrendManagerOpenFile();
      // The helper is given only the context and dictionary; device data does not exist yet
      // because it is derived from the file being opened.
      tmof.SetEnv(null, null, context, dictionary);
      string sFn = "";
      if (sFilename == "")
        sFn = tmof.OpenFile();
      else
        sFn = tmof.OpenFile(sFilename);
      // An empty result means nothing was opened; the previous manager and view content stay as
      // they were and "" is returned.
      if (sFn != "")
      {
        trendManager = tmof.NewManager;
        trendView.TrendManager = trendManager;
        // Data and cursor events are hooked up only for these two manager types; any other manager
        // type still gets its data shown below, but pushes no updates.
        if (trendManager is DtmTrendManager)
        {
          (trendManager as DtmTrendManager).NewTrendData += new TrendManagerBase.NewTrendDataEvent(this.trendManager_NewTrendData);
          (trendManager as DtmTrendManager).SetCursor += new TrendManagerBase.SetCursorEvent(TrendViewer_SetCursor);
        }
        if (trendManager is DeviceTrendManager)
        {
          (trendManager as DeviceTrendManager).NewTrendData += new TrendManagerBase.NewTrendDataEvent(this.trendManager_NewTrendData);
          (trendManager as DeviceTrendManager).SetCursor += new TrendManagerBase.SetCursorEvent(TrendViewer_SetCursor);
        }
        TrendData tdd;
        trendManager.GetTrendCurve(out tdd);
        // Any exception in this block returns the file name prefixed with "?". By then
        // trendManager and the view's TrendManager already point to the new manager.
        try
        {
          //einige Variablen werden von den neuen Funktionen mit gebraucht
          ZalvarenSubDeviceId subdevid = new ZalvarenSubDeviceId(tdd.trendSensorInfo.DeviceTypeNo);
          // The device type number in the recording's sensor info is the source for these context
          // fields, which later lookups depend on.
          context.Plattform = subdevid.Plattform;
          context.DtmFamily = subdevid.FamilyName;
          context.DeviceTypeId = subdevid.SubId;

          //FunctionsNamespace zuerst aus den FunctionTypes holen dann den alte Weg versuchen
          VvoDeviceTypeInfos typeInfos = Viewer.GetDeviceTypeInfos(context, dictionary);
          VvoDeviceTypeInfo deviceType = null;
          if (typeInfos != null)
            deviceType = typeInfos.GetDeviceType(context.DeviceTypeId);
          if (deviceType != null)
          {
            context.FunctionNameSpace = deviceType.FunctionNamespace;
          }
          else
          {
            switch (subdevid.MeasType)
            {
              case ZalvarenSubDeviceId.MeasuringTypes.Met6xx:
                context.FunctionNameSpace = "MetScanPr";
                break;

              case ZalvarenSubDeviceId.MeasuringTypes.Prad6x:
                context.FunctionNameSpace = "PlicsRadioRTFunctions";
                break;

              case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
                context.FunctionNameSpace = "protrac";
                break;

              default:
                // Any other measuring type falls back by platform: "P3" keeps its own namespace,
                // every other platform gets "plics".
                if (subdevid.Plattform == "P3")
                  context.FunctionNameSpace = "P3";
                else
                  context.FunctionNameSpace = "plics";
                break;
            }
          }

          // Defaults to the HART unit table; only pb and ff bus types switch it to "PB".
          context.TypeData.UnitTableSelection = "HART";
          if (subdevid.BusType == ZalvarenSubDeviceId.BusTypes.pb || subdevid.BusType == ZalvarenSubDeviceId.BusTypes.ff)
            context.TypeData.UnitTableSelection = "PB";

          InstanceVariables idd;
          ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parlist;
          // Called after trendManager has been replaced, so the device data describes the
          // recording just opened.
          GetSimpleDevData(out idd, out parlist);
          trendManager.SetEnv(idd, parlist, context, dictionary);
          trendView.SetEnv(idd, parlist, context, dictionary);
          trendView.NewTrendData(tdd);
          trendView.Filename = sFn;
          // The title shows only the file name, e.g. "logs\run1.csv" becomes "run1.csv".
          this.Text = System.IO.Path.GetFileName(sFn);
        }
        catch (System.Exception)
        {
          return ("?" + sFn);
        }
      }
      return sFn;
    }

    /// <summary>
    /// Dokumentation der Trend erstellen und im Viewer anzeigen
    /// </summary>
    private bool trendView_PrintDocument(Bitmap bmp, string date, string filename,
      string[,] sRecMode, string[,] sStartStop, ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.PrintDetails details)
    {
      InstanceVariables idd;
      ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parlist;
      // Device data is built from the current recording so the generated document carries its tag,
      // serial number and device name.
      GetSimpleDevData(out idd, out parlist);

      bool bRet = false;
      Documentation doc = new Documentation();
      doc.SetEnv(idd, parlist, context, dictionary, null, null);
      // The document content depends on the manager type: DTM trends get no record-mode or
      // start/stop tables. With neither type (or no manager), no trend content is added before
      // writing.
      if (trendManager is ZALVAREN.EddDtmSuite.Runtime.DtmTrendManager)
        doc.DtmTrend(bmp, date, filename, details);
      if (trendManager is ZALVAREN.EddDtmSuite.Runtime.DeviceTrendManager)
        doc.DeviceTrend(bmp, date, filename, sRecMode, sStartStop, details);
      using(System.IO.Stream stream = doc.WriteDocumenationToStream())
        bRet = ZALVAREN.EddDtmSuite.Runtime.RunViewAndPrint.StartViewerAndSaveDocument(stream, context.ViewerPath, "");
      // Processes pending window messages before control goes back to the trend view.
      Application.DoEvents();
      return bRet;
    }

    /// <summary>
    /// Raised by the trend manager when new data arrives; the data is forwarded to whichever view
    /// is current, including one rebuilt by Renew.
    /// </summary>
    private void trendManager_NewTrendData(object sender, TrendData trendData)
    {
      if (trendView != null)
        trendView.NewTrendData(trendData);
    }

    private void panelTrend_Resize(object sender, System.EventArgs e)
    {
      // Forces a repaint of the panel and its children after every size change.
      panelTrend.Refresh();
    }

    /// <summary>
    /// Raised by the trend view when it loads a file itself, so the title follows the view's file.
    /// </summary>
    private void trendView_NewFileLoaded(string sFileName)
    {
      this.Text = System.IO.Path.GetFileName(sFileName);
    }

    #region export
    private void miExportExport_Click(object sender, System.EventArgs e)
    {
      // Export is only possible once a file has been opened.
      if (trendManager == null)
        return;
      Export dlg = new Export();
      dlg.SetText(dictionary);
      ZALVAREN.EddDtmSuite.Runtime.TrendData td;
      trendManager.GetTrendCurve(out td);
      // One display name per curve, index-aligned with the curve numbers the dialog returns.
      string[] names = new string[td.GetCurveCount()];
      for (int i = 0; i < td.GetCurveCount(); i++)
      {
        string sText = "";
        string sName = td.GetName(i);
        sText += dictionary.Text(sName);
        // A text provider result starting with "?" is taken as a missing entry, and the raw curve
        // name is used instead.
        if (sText.StartsWith("?"))
          sText = sName;
        if (td.alValueNameNr[i].ToString() != "")
          sText = sText + " " + td.alValueNameNr[i].ToString();
        // The parent part is added in brackets, e.g. name "Level", number "2", parent "Sensor",
        // number "1" gives "Level 2 (Sensor 1)", if the provider returns names unchanged.
        if (td.alParentName[i].ToString() != "")
        {
          sText += " (";
          sText += dictionary.Text(td.alParentName[i].ToString());
          if (td.alParentNameNr[i].ToString() != "")
            sText = sText + " " + td.alParentNameNr[i].ToString();
          sText += ")";
        }
        names[i] = sText;
      }
      dlg.SetColNames(names, dictionary);

      if (dlg.ShowDialog(this) == DialogResult.OK)
      {
        bool bHeadline = dlg.GetShowHeadline();
        string[] saNames = dlg.GetSelectedCurveNames();
        int[] iaCurveIndex = dlg.GetSelectedCurveIndex();
        char cSplitChar = dlg.GetSplitChar();
        Export.eTimeMode timeMode = dlg.timeMode;
        // Only runs when the dialog was confirmed; cancelling writes nothing.
        exportCurves(iaCurveIndex, saNames, cSplitChar, bHeadline, timeMode);
      }
    }

    private void exportCurves(int[] iaCurveIndex,
      string[] saNames, char cSplitChar, bool bHeadline, Export.eTimeMode timeMode)
    {

      SaveFileDialog dlg = new SaveFileDialog();
      dlg.DefaultExt = "txt";
      // The filter offers .txt and .csv, but the column separator comes from the export dialog,
      // not from the chosen type.
      dlg.Filter = "Textdatei|*.txt|CSV|*.csv";
      dlg.AddExtension = true;

      if (dlg.ShowDialog(this) == DialogResult.OK)
      {
        System.IO.StreamWriter sw = System.IO.File.CreateText(dlg.FileName);
        ZALVAREN.EddDtmSuite.Runtime.TrendData td;
        trendManager.GetTrendCurve(out td);

        //Headline schreiben
        System.Text.StringBuilder s = new System.Text.StringBuilder();
        // Without a headline an empty first line is still written, so data always starts on the
        // second line.
        if (bHeadline)
        {
          foreach (string sHead in saNames)
          {
            s.Append(sHead);
            s.Append(cSplitChar);
          }
        }
        // Each header name is followed by the separator, so the header line ends with one.
        sw.WriteLine(s.ToString());
        s = new System.Text.StringBuilder();

        //jetzt nur die markierten Kurven ausgeben
        DateTime dtStartTime = td.GetXVal(0);//Starttime für Outputtime=Seconds
        // One output line per sample; the selected curve indexes fix the column order within each
        // line.
        for (int i = 0; i < td.GetLength(); i++)
        {
          foreach (int nCurveNr in iaCurveIndex)
          {
            // Index -1 stands for the time column; in DateTime mode it produces two fields, date
            // and time, separated by the split character.
            if (nCurveNr == -1)
            {
              DateTime t = td.GetXVal(i);
              switch (timeMode)
              {
                case Export.eTimeMode.Second:
                  // Seconds since the first sample, truncated toward zero, e.g. 90.7 s is written
                  // as 90.
                  s.Append((int)(t - dtStartTime).TotalSeconds);
                  break;

                case Export.eTimeMode.Time:
                  s.Append(t.ToLongTimeString());
                  break;

                case Export.eTimeMode.DateTime:
                  s.Append(t.ToShortDateString());
                  s.Append(cSplitChar);
                  s.Append(t.ToLongTimeString());
                  break;
              }
            }
            else
              s.Append(td.GetCurveVal(nCurveNr, i).ToString("0.######"));
            // Every field, the last one included, is followed by the separator, so each data line
            // ends with one.
            s.Append(cSplitChar);
          } //foreach	
          sw.WriteLine(s.ToString());
          s = new System.Text.StringBuilder();
        }//for
        sw.Close();
      }
    }

    #endregion


    private void TrendViewer_SetCursor(object sender, Cursor cursor)
    {
      // Raised by the trend manager; the form and the trend view's default cursor are set
      // together, so the cursor matches over both.
      this.Cursor = cursor;
      trendView.DefaultCursor = cursor;
    }

    private void TrendViewer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Tells a linked echo viewer that this trend window is closing.
      if (m_evEchoView != null)
        m_evEchoView.TrendClosed();
    }

    /// <summary>
    /// es wird der Echoviewer mit übergeben, wenn der aktiv ist
    /// </summary>
    public void SetEchoViewer(EchoViewer ev)
    {
      m_evEchoView = ev;
      // Show Echo is enabled only while an echo viewer is linked; EchoViewerClosed reverses this.
      this.miGotoEcho.Enabled = true;
    }

    public void EchoViewerClosed()
    {
      m_evEchoView = null;
      this.miGotoEcho.Enabled = false;
    }

    /// <summary>
    /// es wird der Cursor in der Trend auf eine bestimmt Zeit gesetzt
    /// </summary>
    public void SetTrendTime(double dTime)
    {
      // The value is an OLE Automation date, the same format miGotoTime_Click turns back into a
      // DateTime.
      trendView.SelectedTime = dTime;
    }

    private void miGotoTime_Click(object sender, System.EventArgs e)
    {
      DateTime dt = DateTime.FromOADate(trendView.SelectedTime);
      // Both pickers get the full value; one displays only the date, the other only the time.
      dtpGotoDate.Value = dt;
      dtpGotoTime.Value = dt;
      panelGotoDateTime.Visible = true;
      panelGotoDateTime.BringToFront();
    }

    private void buttonGotoCancel_Click(object sender, System.EventArgs e)
    {
      panelGotoDateTime.Visible = false;

    }

    private void buttonGotoTransfer_Click(object sender, System.EventArgs e)
    {
      // Date from one picker and time of day from the other are combined; e.g. a date at midnight
      // plus 14:30:00 gives that day at 14:30.
      DateTime dt = dtpGotoDate.Value.Date;
      TimeSpan ts = dtpGotoTime.Value.TimeOfDay;
      dt = dt.Add(ts);
      trendView.SelectedTime = dt.ToOADate();
      // Disabled until one of the pickers differs from the applied time again.
      buttonGotoTransfer.Enabled = false;
    }

    private void dtpGotoDate_ValueChanged(object sender, System.EventArgs e)
    {
      DateTime dt = dtpGotoDate.Value.Date;
      TimeSpan ts = dtpGotoTime.Value.TimeOfDay;
      dt = dt.Add(ts);
      // Only enables Transfer when the combined value differs from the current selection; nothing
      // here disables it.
      if (dt.ToOADate() != trendView.SelectedTime)
        buttonGotoTransfer.Enabled = true;
    }

    private void dtpGotoTime_ValueChanged(object sender, System.EventArgs e)
    {
      DateTime dt = dtpGotoDate.Value.Date;
      TimeSpan ts = dtpGotoTime.Value.TimeOfDay;
      dt = dt.Add(ts);
      if (dt.ToOADate() != trendView.SelectedTime)
        buttonGotoTransfer.Enabled = true;
    }

    private void buttonGotoOk_Click(object sender, System.EventArgs e)
    {
      // Unlike Transfer, OK also hides the panel after applying the time.
      panelGotoDateTime.Visible = false;
      DateTime dt = dtpGotoDate.Value.Date;
      TimeSpan ts = dtpGotoTime.Value.TimeOfDay;
      dt = dt.Add(ts);
      trendView.SelectedTime = dt.ToOADate();
      buttonGotoTransfer.Enabled = false;
    }

    private void miGotoEcho_Click(object sender, System.EventArgs e)
    {
      try
      {
        // The time comes from the manager's viewer settings, not from the view's selection;
        // without a manager the exception is caught and only traced.
        double dDate = trendManager.SettingsOfViewer.dDateOfShowPoint;
        if (this.m_evEchoView != null)
        {
          this.m_evEchoView.SetEchoCurveTime(dDate);
          // The echo viewer is moved to that time and brought to the front.
          this.m_evEchoView.BringToFront();
        }
      }
      catch (System.Exception ex)
      {
        System.Diagnostics.Trace.WriteLine("Error: " + ex.Message, "TrendViewer GotoEcho");
      }
    }

    private void miPrint_Click(object sender, System.EventArgs e)
    {
      trendView.PrintCurrentView();
    }

    private void miZoomSettings_Click(object sender, System.EventArgs e)
    {
      trendView.ZoomSettings();
    }

    private void GetSimpleDevData(out InstanceVariables devData, out Parameters parList)
    {
      if (trendManager == null)
      {
        devData = null;
        parList = null;
        return;
      }
      TrendData td;
      trendManager.GetTrendCurve(out td);
      devData = new InstanceVariables(true);
      parList = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters();
      if (td == null)
      {
        devData = null;
        parList = null;
        return;
      }
      try
      {
        // GenerateDeviceData replaces both objects created above; the values below are then filled
        // in from the recording's sensor info.
        SimpleDeviceData.GenerateDeviceData(out parList, out devData);
        devData.Variables["DeviceTag"].ValueStr = td.trendSensorInfo.Tag.Trim();
        devData.Variables["DeviceTag"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        devData.Variables["Serialnumber"].ValueStr = td.trendSensorInfo.SerialNumber.Trim();
        devData.Variables["Serialnumber"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        devData.Variables["DeviceName"].ValueStr = td.trendSensorInfo.DeviceName.Trim();
        devData.Variables["DeviceName"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        devData.Variables["SubDeviceType"].ValueStr = td.trendSensorInfo.DeviceTypeNo.Trim();
        devData.Variables["SubDeviceType"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        // The maximum scale value of the trend data becomes the measurement range maximum.
        devData.Variables["MeasRangeMax"].ValueStr = td.maxScaleVal;
        devData.Variables["MeasRangeMax"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        // These variables are set only when the generated data contains them, and then always to
        // an empty value marked as loaded.
        if (devData.Variables["PowerSupply"] != null)
        {
          devData.Variables["PowerSupply"].ValueStr = "";
          devData.Variables["PowerSupply"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }
        if (devData.Variables["HartAddress"] != null)
        {
          devData.Variables["HartAddress"].ValueStr = "";
          devData.Variables["HartAddress"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }
        if (devData.Variables["FirmwareVersion"] != null)
        {
          devData.Variables["FirmwareVersion"].ValueStr = "";
          devData.Variables["FirmwareVersion"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }
        if (devData.Variables["DtmVersionCreation"] != null)
        {
          devData.Variables["DtmVersionCreation"].ValueStr = "";
          devData.Variables["DtmVersionCreation"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }
        if (devData.Variables["DTMVersionLastSave"] != null)
        {
          devData.Variables["DTMVersionLastSave"].ValueStr = "";
          devData.Variables["DTMVersionLastSave"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }
      }
      catch (System.Exception)
      {

      }
    }
  }//class

}//namespace
