/*
 * Settings page for turning on a Bluetooth log file for the device, and for saving that choice,
 * the folder and the file name in a shared ini file. AddInitialisation fills in labels and
 * defaults. GetIniValues then overrides them from the ini file and from the device variable
 * "LogFileEnabled", and locks all five input controls when communication is possible. onApply
 * first writes the ini through SetIniValues, then copies the logging checkbox into
 * "LogFileEnabled". The event handlers keep the path fields enabled to match the logging checkbox
 * and keep the browse button aligned.
 */
#region Using directives

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;

using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc {
  /// <summary>
  ///  Buisness logic for LogFileBle
  /// </summary>
  public class LogFilePageBle: specialPagePict {

      /// <summary>
      /// Holds the dynamic values taken from the latest service result of job type dynamicValues.
      /// </summary>
      private XmlElement dynInfo;
      private System.Windows.Forms.Button buttonSelectPath;
      private sgTextBox sgTextBoxFilePath;
      private sgTextBox sgTextBoxFileName;
      private sgCheckbox sgCheckboxLogFileSave;
      private sgCheckbox sgCheckboxLogFile;
      private System.Windows.Forms.Panel panelLogFile;
      private System.ComponentModel.Container components = null;

      #region KonstruktorUndDispose
      /// <summary>
      /// Default-Konstruktor
      /// </summary>
      public LogFilePageBle () {
          InitializeComponent();
      }

      /// <summary>
      /// Ressourcen bereinigen.
      /// </summary>
      protected override void Dispose( bool disposing ) {
          if( disposing ) {
              if (components != null) {
                  components.Dispose();
              }
          }
          base.Dispose( disposing );
      }
      #endregion

      /// <summary>
      /// Designer layout; the German labels set here are replaced by dictionary texts in
      /// AddInitialisation.
      /// </summary>
      private void InitializeComponent() {
          this.panelLogFile = new System.Windows.Forms.Panel();
          this.buttonSelectPath = new System.Windows.Forms.Button();
          this.sgTextBoxFilePath = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
          this.sgTextBoxFileName = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
          this.sgCheckboxLogFileSave = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
          this.sgCheckboxLogFile = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
          this.panelParameter.SuspendLayout();
          this.panelLogFile.SuspendLayout();
          //
          // panelParameter
          //
          this.panelParameter.Controls.Add(this.panelLogFile);
          this.panelParameter.Name = "panelParameter";
          this.panelParameter.Size = new System.Drawing.Size(708, 208);
          this.panelParameter.Resize += new System.EventHandler(this.panelParameter_Resize);
          //
          // pnlHd
          //
          this.pnlHd.Name = "pnlHd";
          this.pnlHd.Size = new System.Drawing.Size(708, 24);
          //
          // lblHdInfo
          //
          this.lblHdInfo.Name = "lblHdInfo";
          //
          // lblHd
          //
          this.lblHd.Name = "lblHd";
          //
          // panelPict
          //
          this.panelPict.Name = "panelPict";
          this.panelPict.Size = new System.Drawing.Size(708, 200);
          //
          // pictureHeader
          //
          this.pictureHeader.Name = "pictureHeader";
          this.pictureHeader.Size = new System.Drawing.Size(708, 200);
          this.panelLogFile.Controls.Add(this.buttonSelectPath);
          this.panelLogFile.Controls.Add(this.sgTextBoxFilePath);
          this.panelLogFile.Controls.Add(this.sgTextBoxFileName);
          this.panelLogFile.Controls.Add(this.sgCheckboxLogFileSave);
          this.panelLogFile.Controls.Add(this.sgCheckboxLogFile);
          this.panelLogFile.Location = new System.Drawing.Point(12, 6);
          this.panelLogFile.Name = "panelLogFile";
          this.panelLogFile.Size = new System.Drawing.Size(696, 192);
          this.panelLogFile.TabIndex = 11;
          //
          // buttonSelectPath
          //
          this.buttonSelectPath.Location = new System.Drawing.Point(648, 132);
          this.buttonSelectPath.Name = "buttonSelectPath";
          this.buttonSelectPath.Size = new System.Drawing.Size(30, 24);
          this.buttonSelectPath.TabIndex = 15;
          this.buttonSelectPath.Text = "....";
          this.buttonSelectPath.Click += new System.EventHandler(this.buttonSelectPath_Click);
          //
          // sgTextBoxFilePath
          //
          this.sgTextBoxFilePath.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
          this.sgTextBoxFilePath.CurrentUnit = null;
          this.sgTextBoxFilePath.CurrentValue = null;
          this.sgTextBoxFilePath.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Long;
          this.sgTextBoxFilePath.Enabled = false;
          this.sgTextBoxFilePath.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
          this.sgTextBoxFilePath.FormatInfo = 0;
          this.sgTextBoxFilePath.HelpLink = null;
          this.sgTextBoxFilePath.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
          this.sgTextBoxFilePath.Label = "verzeichnis";
          this.sgTextBoxFilePath.Location = new System.Drawing.Point(12, 132);
          this.sgTextBoxFilePath.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NotUsed;
          this.sgTextBoxFilePath.MeasValueStatusSymbolInfo = "";
          this.sgTextBoxFilePath.Name = "sgTextBoxFilePath";
          this.sgTextBoxFilePath.Readonly = false;
          this.sgTextBoxFilePath.Size = new System.Drawing.Size(630, 24);
          this.sgTextBoxFilePath.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
          this.sgTextBoxFilePath.TabIndex = 14;
          this.sgTextBoxFilePath.ToolTip = null;
          this.sgTextBoxFilePath.ToolTipStatus = null;
          this.sgTextBoxFilePath.ValueBackColor = System.Drawing.SystemColors.Window;
          this.sgTextBoxFilePath.ValueForeColor = System.Drawing.SystemColors.ControlText;
          //
          // sgTextBoxFileName
          //
          this.sgTextBoxFileName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
          this.sgTextBoxFileName.CurrentUnit = null;
          this.sgTextBoxFileName.CurrentValue = null;
          this.sgTextBoxFileName.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Standard;
          this.sgTextBoxFileName.Format = default(ZALVAREN.EddDtmSuite.sgControls.Format);
          this.sgTextBoxFileName.FormatInfo = 0;
          this.sgTextBoxFileName.HelpLink = null;
          this.sgTextBoxFileName.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
          this.sgTextBoxFileName.Label = "dateiname";
          this.sgTextBoxFileName.Location = new System.Drawing.Point(12, 102);
          this.sgTextBoxFileName.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NotUsed;
          this.sgTextBoxFileName.MeasValueStatusSymbolInfo = "";
          this.sgTextBoxFileName.Name = "sgTextBoxFileName";
          this.sgTextBoxFileName.Readonly = false;
          this.sgTextBoxFileName.Size = new System.Drawing.Size(630, 24);
          this.sgTextBoxFileName.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
          this.sgTextBoxFileName.TabIndex = 13;
          this.sgTextBoxFileName.ToolTip = null;
          this.sgTextBoxFileName.ToolTipStatus = null;
          this.sgTextBoxFileName.ValueBackColor = System.Drawing.SystemColors.Window;
          this.sgTextBoxFileName.ValueForeColor = System.Drawing.SystemColors.ControlText;
          //
          // sgCheckboxLogFileSave
          //
          this.sgCheckboxLogFileSave.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
          this.sgCheckboxLogFileSave.CurrentValue = false;
          this.sgCheckboxLogFileSave.HelpLink = null;
          this.sgCheckboxLogFileSave.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
          this.sgCheckboxLogFileSave.Label = "protokolldatei künftig...";
          this.sgCheckboxLogFileSave.Location = new System.Drawing.Point(12, 48);
          this.sgCheckboxLogFileSave.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NotUsed;
          this.sgCheckboxLogFileSave.MeasValueStatusSymbolInfo = "";
          this.sgCheckboxLogFileSave.Name = "sgCheckboxLogFileSave";
          this.sgCheckboxLogFileSave.Size = new System.Drawing.Size(630, 24);
          this.sgCheckboxLogFileSave.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
          this.sgCheckboxLogFileSave.TabIndex = 12;
          this.sgCheckboxLogFileSave.ToolTip = null;
          this.sgCheckboxLogFileSave.ToolTipStatus = null;
          //
          // sgCheckboxLogFile
          //
          this.sgCheckboxLogFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
          this.sgCheckboxLogFile.CurrentValue = false;
          this.sgCheckboxLogFile.HelpLink = null;
          this.sgCheckboxLogFile.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
          this.sgCheckboxLogFile.Label = "protokolldatei erzeugen";
          this.sgCheckboxLogFile.Location = new System.Drawing.Point(12, 18);
          this.sgCheckboxLogFile.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NotUsed;
          this.sgCheckboxLogFile.MeasValueStatusSymbolInfo = "";
          this.sgCheckboxLogFile.Name = "sgCheckboxLogFile";
          this.sgCheckboxLogFile.Size = new System.Drawing.Size(630, 24);
          this.sgCheckboxLogFile.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
          this.sgCheckboxLogFile.TabIndex = 11;
          this.sgCheckboxLogFile.ToolTip = null;
          this.sgCheckboxLogFile.ToolTipStatus = null;
          this.sgCheckboxLogFile.ValueChanged += new System.EventHandler(this.sgCheckboxLogFile_ValueChanged);
          //
          // LogFilePageBle
          //
          this.Name = "LogFilePageBle";
          this.Size = new System.Drawing.Size(708, 432);
          this.panelParameter.ResumeLayout(false);
          this.panelLogFile.ResumeLayout(false);
      }


      #region ImplementierteSpecialpageMethoden
      /// <summary>
      /// Sets the default path (service record path) and name ("Bluetooth") before GetIniValues, so
      /// the ini only replaces them when it holds non-empty entries; returns true.
      /// </summary>
      protected override bool AddInitialisation() {
         base.SetHeader( dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
         pictureHeader.Image = Runtime.GUI.Util.PictureGenerator.LoadPictureFile (context.DtmPath, @"Bitmaps\Pages\PgCOM_Logfile.png");
         sgCheckboxLogFile.Label         = dictionary.Text( "Dev_sId_151217_105823");
         sgCheckboxLogFileSave.Label     = dictionary.Text( "Dev_sId_151217_110550");
         sgTextBoxFileName.Label         = dictionary.Text( "29953");
         sgTextBoxFileName.CurrentUnit   = "_[xxx].vvm";
         sgTextBoxFilePath.Label         = dictionary.Text( "Dev_sId_151217_111431");
         sgTextBoxFilePath.CurrentValue  = context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
         sgTextBoxFileName.CurrentValue  ="Bluetooth";
         // Must follow the defaults above, because it reads the ini and device variable state over
         // them and may disable the controls.
         GetIniValues();
         // Puts the button on the path field's row at the same height; its horizontal position is
         // set in panelParameter_Resize.
         buttonSelectPath.Top = sgTextBoxFilePath.Top;
         buttonSelectPath.Height = sgTextBoxFilePath.Height;
         minimalSize                    = new System.Drawing.Size(700, 444);
         return true;
      }


      ///<summary>
      /// Callbackfunktion für Ergebnisse von Kommunikationsaufträgen.
      ///<param name="messageType">Unterscheidet registrierte Callbackfunktionen.</param>
      ///<param name="messageData">Daten für Callbackergebnis.</param>
      public override string ServiceCallback (string messageType, CommServiceResult messageData) {
         // Results of other job types are ignored; the return value is "1" in both cases.
         if (messageData.JobType != CommJob.JobTypes.dynamicValues.ToString())
            return "1";
         dynInfo = (messageData.SpecificData as CsrDynValues).GetDynValues();
         return "1";
     }


      ///<summary>
      /// '{OK}'-Botton wurde gedrückt, Inhalte übernehmen.
      ///</summary>
      protected override bool onApply() {
         // The ini is written on every apply, even when LogFileEnabled does not change.
         SetIniValues();
         int enabled = 0;
         if (sgCheckboxLogFile.CurrentValue)                                   
            enabled = 1;
         // Only a real change marks the variable and raises a parameter change. For example,
         // checkbox ticked and stored value 0 gives 1, validModified and
         // OnParameterChanged(false); a stored 1 leaves everything untouched.
         if (devData.GetVariable("LogFileEnabled").ValueInt!=enabled){
            devData.GetVariable("LogFileEnabled").ValueInt = enabled;
            devData.GetVariable("LogFileEnabled").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            base.OnParameterChanged(false); 
                                     
            }
         return (true);
      }
      #endregion

      /// <summary>
      /// Reads the settings from CommonApplicationData\&lt;vendor short name&gt;\dtm.ini, the same
      /// path that SetIniValues builds.
      /// </summary>
      private void GetIniValues(){
         string vendor;
         string folder;
         string iniFile;
         
         vendor = context.DtmVendor.ShortName;
         folder = System.Environment.GetFolderPath (System.Environment.SpecialFolder.CommonApplicationData);
         folder = System.IO.Path.Combine (folder, vendor);
         iniFile = System.IO.Path.Combine (folder, "dtm.ini");
         IniFile ini = new IniFile (iniFile);
         string tempiniValue = ini.GetIniValue("LogFiles", "BleLogfile");
         // Any value other than empty or "0" counts as saved-on; for example "1" ticks the save
         // checkbox and enables the path controls.
         if (tempiniValue != "" && tempiniValue != "0"){
            sgCheckboxLogFileSave.CurrentValue = true;
            sgTextBoxFileName.Enabled = true;
            sgTextBoxFilePath.Enabled = true;
            buttonSelectPath.Enabled = true;
            }
         else{
            sgTextBoxFileName.Enabled = false;
            sgTextBoxFilePath.Enabled = false;
            buttonSelectPath.Enabled = false;
            }
         // The device variable wins unless it still holds default data; in that case the logging
         // checkbox copies the saved ini choice, so BleLogfile "1" starts it ticked.
         if(devData.GetVariable("LogFileEnabled").Status!=InstanceVariables.InstanceDataStatusTypes.defaultData)
            sgCheckboxLogFile.CurrentValue = (devData.GetVariable("LogFileEnabled").ValueInt==1);
         else
            sgCheckboxLogFile.CurrentValue = sgCheckboxLogFileSave.CurrentValue;
         tempiniValue = ini.GetIniValue("LogFiles", "BleLogfilePath");
         if (tempiniValue != "")
            sgTextBoxFilePath.CurrentValue = tempiniValue;
         else
            sgTextBoxFilePath.CurrentValue = context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
         tempiniValue = ini.GetIniValue("LogFiles", "BleLogfileName");
         if (tempiniValue != "")
            sgTextBoxFileName.CurrentValue = tempiniValue;
         else
            sgTextBoxFileName.CurrentValue ="Bluetooth"; 
         // While communication is possible, this overrides every enable decision above, so nothing
         // on the page can be edited.
         if (context.CommunicationPossible){
            sgCheckboxLogFile.Enabled = false;
            sgCheckboxLogFileSave.Enabled = false;
            sgTextBoxFileName.Enabled = false;
            sgTextBoxFilePath.Enabled = false; 
            buttonSelectPath.Enabled = false; 
            }
         }
      /// <summary>
      /// BleLogfile is always written as "1" or "0". Path and name are written only when either
      /// checkbox is ticked, and the name is then also copied into the device variable "LogFile".
      /// With both unchecked, the earlier path and name stay in the ini.
      /// </summary>
      private void SetIniValues(){
         string vendor;
         string folder;
         string iniFile;         
         
         vendor = context.DtmVendor.ShortName;
         folder = System.Environment.GetFolderPath (System.Environment.SpecialFolder.CommonApplicationData);
         folder = System.IO.Path.Combine (folder, vendor);
         iniFile = System.IO.Path.Combine (folder, "dtm.ini");
         IniFile ini = new IniFile (iniFile);
         bool retVal=false;
         if(sgCheckboxLogFileSave.CurrentValue)
            retVal = ini.WriteIniValue("LogFiles", "BleLogfile", "1");
         else
            retVal = ini.WriteIniValue("LogFiles", "BleLogfile", "0");
         if(sgCheckboxLogFileSave.CurrentValue || sgCheckboxLogFile.CurrentValue){
            retVal = ini.WriteIniValue("LogFiles", "BleLogfilePath", sgTextBoxFilePath.CurrentValue);
            retVal = ini.WriteIniValue("LogFiles", "BleLogfileName", sgTextBoxFileName.CurrentValue);
            devData.GetVariable("LogFile").ValueStr = sgTextBoxFileName.CurrentValue;
            }
         }
      /// <summary>
      /// The dialog starts at the current path; only OK replaces the field, and Cancel keeps it.
      /// </summary>
      private void buttonSelectPath_Click(object sender, System.EventArgs e){
         System.Windows.Forms.FolderBrowserDialog path = new  System.Windows.Forms.FolderBrowserDialog();
         string pathStr = sgTextBoxFilePath.CurrentValue;
         path.SelectedPath = pathStr;
         System.Windows.Forms.DialogResult result = path.ShowDialog(this);
         if(result == System.Windows.Forms.DialogResult.OK)
            sgTextBoxFilePath.CurrentValue = path.SelectedPath;
         }

      /// <summary>
      /// The path field is anchored left and right, so its width changes with the panel; the button
      /// is then moved to sit directly after it.
      /// </summary>
      private void panelParameter_Resize(object sender, System.EventArgs e){
         panelLogFile.Width = this.Size.Width;
         buttonSelectPath.Left = sgTextBoxFilePath.Left + sgTextBoxFilePath.Width;
         }

      /// <summary>
      /// Ties the name, path and browse controls to the logging checkbox, whereas GetIniValues
      /// enables them from the save checkbox.
      /// </summary>
      private void sgCheckboxLogFile_ValueChanged(object sender, System.EventArgs e){
         if(sgCheckboxLogFile.CurrentValue){
            sgTextBoxFileName.Enabled = true;
            sgTextBoxFilePath.Enabled = true;
            buttonSelectPath.Enabled = true;
            }
         else{
            sgTextBoxFileName.Enabled = false;
            sgTextBoxFilePath.Enabled = false;
            buttonSelectPath.Enabled = false;
            }
         }
   }
}
