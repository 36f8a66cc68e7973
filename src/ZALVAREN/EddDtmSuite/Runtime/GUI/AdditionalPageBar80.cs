/*
 * Provides an extra setup-assistant page with three follow-up actions: a parameter backup, a
 * device documentation that includes a user comment, and locking operation with a PIN. Each button
 * blocks navigation and starts a device job through onAction. The job result comes back in
 * CallbackMessage, which dispatches on the job type and, for uploads, on the addFunction field
 * that the button handler set. The documentation path and timestamp, and the entered PIN, are also
 * kept in fields by the starting handler and read back in the callback. Finished uploads and
 * failed locks release the navigation blocks, while a successful lock keeps back and cancel
 * blocked and disables the action buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ZALVAREN.Documentation.Contracts;
using GuiBase;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// Zusatzoptionen für das Quicksetup VEGABAR80
  /// </summary>
  public class AdditionalPageBar80 : AssistentPageBase
  {
    internal static int marginLeft = 30;


    private sgLabel sgLabelHeader;
    private sgNote sgNotePin;
    private sgNote sgNoteParam;
    private sgNote sgNoteDoku;
    private sgButton sgButtonParam;
    private sgButton sgButtonDoku;
    private sgButton sgButtonPin;
    private System.Windows.Forms.SaveFileDialog saveFile;
    private sgLabel sgLabelParam;
    private sgLabel sgLabelPin;
    private sgLabel sgLabelDoku;
    #region Designer generated code
    private System.ComponentModel.Container components = null;
    #endregion

    /// <summary>
    /// Step count read from the navigator in initPage and passed on to InitProgressInfo.
    /// </summary>
    private int maxSteps = 0;
    /// <summary>
    /// Selects what runs when an upload result arrives: "saveParam" is set by the backup button and
    /// "docu" by the documentation flow. CallbackMessage compares against these exact strings. The
    /// value is never cleared, and any other value only releases navigation after a successful
    /// upload.
    /// </summary>
    private string addFunction = "";

    /// <summary>
    /// Set in sgButtonDoku_Click from the service record directory, the serial number and the click
    /// time; CallbackMessage appends ".pdf" to it for the viewer output.
    /// </summary>
    private string exportDocumentPathWithoutExtension = "";     //in this control the file name will be creatd and used
    /// <summary>
    /// Click time of the documentation button; it is written into ExportTime, so the document
    /// carries this time rather than the time the callback runs.
    /// </summary>
    private DateTime exportDocumentTimestamp = new DateTime(1970,1,1);    //at this point we take the timestamp
    private PinInput pinInput1;

    /// <summary>
    /// PIN from the last PinInputAction, held until the lockingP3 result arrives, where it is
    /// stored through KeyStorage.
    /// </summary>
    private string keyPin = "";
    private System.Windows.Forms.Label lblComment;
    private System.Windows.Forms.RichTextBox rtBoxComment;      //from this textbuox we start the documentation

    /// <summary>
    /// Last comment text with at most seven lines; rtBoxComment_TextChanged restores it when an
    /// edit goes beyond that.
    /// </summary>
    private string oldComment = "";                             //old string because of counting Lines

    /// <summary>
    /// Construktur
    /// </summary>
    public AdditionalPageBar80()
    {
      InitializeComponent();
      // Definiert die Mindestgröße der SetupAssistantBar (siehe ALPUA-730)
      minimumSize = new Size( 500, 300 );
    }


    #region Clean up
    /// <summary>
    /// Disposes the designer container only on an explicit Dispose, not from a finalizer, then lets
    /// the base class release its own resources.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    #endregion

    #region Designer created code
    /// <summary>
    /// Each SetChildIndex(..., 0) moves a control to the front, so pinInput1, moved last, ends up
    /// above the rows it overlaps while it is visible. The note texts set here are replaced in
    /// initPage.
    /// </summary>
    private void InitializeComponent()
    {
      this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
      this.sgButtonPin = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
      this.sgButtonParam = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
      this.sgButtonDoku = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
      this.sgNotePin = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
      this.sgNoteParam = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
      this.sgNoteDoku = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
      this.saveFile = new System.Windows.Forms.SaveFileDialog();
      this.sgLabelPin = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
      this.sgLabelParam = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
      this.sgLabelDoku = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
      this.pinInput1 = new GuiBase.PinInput();
      this.lblComment = new System.Windows.Forms.Label();
      this.rtBoxComment = new System.Windows.Forms.RichTextBox();
      this.panelPicture.SuspendLayout();
      this.panelHeader.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelPicture
      // 
      this.panelPicture.Controls.Add(this.pinInput1);
      this.panelPicture.Controls.Add(this.lblComment);
      this.panelPicture.Controls.Add(this.rtBoxComment);
      this.panelPicture.Controls.Add(this.sgLabelDoku);
      this.panelPicture.Controls.Add(this.sgLabelParam);
      this.panelPicture.Controls.Add(this.sgLabelPin);
      this.panelPicture.Controls.Add(this.sgNoteDoku);
      this.panelPicture.Controls.Add(this.sgNoteParam);
      this.panelPicture.Controls.Add(this.sgNotePin);
      this.panelPicture.Controls.Add(this.sgButtonDoku);
      this.panelPicture.Controls.Add(this.sgButtonParam);
      this.panelPicture.Controls.Add(this.sgButtonPin);
      this.panelPicture.Controls.Add(this.sgLabelHeader);
      this.panelPicture.Size = new System.Drawing.Size(800, 520);
      this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgButtonPin, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgButtonParam, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgButtonDoku, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgNotePin, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgNoteParam, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgNoteDoku, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgLabelPin, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgLabelParam, 0);
      this.panelPicture.Controls.SetChildIndex(this.sgLabelDoku, 0);
      this.panelPicture.Controls.SetChildIndex(this.rtBoxComment, 0);
      this.panelPicture.Controls.SetChildIndex(this.lblComment, 0);
      this.panelPicture.Controls.SetChildIndex(this.pinInput1, 0);
      // 
      // panelEdit
      // 
      this.panelEdit.Location = new System.Drawing.Point(0, 552);
      this.panelEdit.Size = new System.Drawing.Size(800, 16);
      // 
      // panelHeader
      // 
      this.panelHeader.Size = new System.Drawing.Size(800, 32);
      // 
      // vvoProgressBar1
      // 
      this.vvoProgressBar1.Size = new System.Drawing.Size(800, 36);
      // 
      // sgLabelHeader
      // 
      this.sgLabelHeader.BlockNo = null;
      this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.sgLabelHeader.HelpLink = null;
      this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent0;
      this.sgLabelHeader.Label = "Zusätzliche Einstellungen";
      this.sgLabelHeader.Location = new System.Drawing.Point(8, 48);
      this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
      this.sgLabelHeader.Name = "sgLabelHeader";
      this.sgLabelHeader.Size = new System.Drawing.Size(688, 24);
      this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
      this.sgLabelHeader.TabIndex = 56;
      this.sgLabelHeader.ToolTip = null;
      this.sgLabelHeader.ToolTipStatus = null;
      // 
      // sgButtonPin
      // 
      this.sgButtonPin.BlockNo = null;
      this.sgButtonPin.ButtonText = "Jetzt sperren";
      this.sgButtonPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.small;
      this.sgButtonPin.HelpLink = null;
      this.sgButtonPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent1;
      this.sgButtonPin.Label = "Bedienung nach der Eingabe mit PIN sperren?";
      this.sgButtonPin.Location = new System.Drawing.Point(264, 410);
      this.sgButtonPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgButtonPin.MeasValueStatusSymbolInfo = "";
      this.sgButtonPin.Name = "sgButtonPin";
      this.sgButtonPin.Size = new System.Drawing.Size(544, 24);
      this.sgButtonPin.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
      this.sgButtonPin.TabIndex = 58;
      this.sgButtonPin.ToolTip = null;
      this.sgButtonPin.ToolTipStatus = null;
      this.sgButtonPin.Click += new System.EventHandler(this.sgButtonPin_Click);
      // 
      // sgButtonParam
      // 
      this.sgButtonParam.BlockNo = null;
      this.sgButtonParam.ButtonText = "Jetzt durchführen";
      this.sgButtonParam.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.small;
      this.sgButtonParam.HelpLink = null;
      this.sgButtonParam.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent1;
      this.sgButtonParam.Label = "Sicherung der Geräteparametrierung erstellen?";
      this.sgButtonParam.Location = new System.Drawing.Point(264, 80);
      this.sgButtonParam.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgButtonParam.MeasValueStatusSymbolInfo = "";
      this.sgButtonParam.Name = "sgButtonParam";
      this.sgButtonParam.Size = new System.Drawing.Size(544, 24);
      this.sgButtonParam.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
      this.sgButtonParam.TabIndex = 59;
      this.sgButtonParam.ToolTip = null;
      this.sgButtonParam.ToolTipStatus = null;
      this.sgButtonParam.Click += new System.EventHandler(this.sgButtonParam_Click);
      // 
      // sgButtonDoku
      // 
      this.sgButtonDoku.BlockNo = null;
      this.sgButtonDoku.ButtonText = "Jetzt durchführen";
      this.sgButtonDoku.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.small;
      this.sgButtonDoku.HelpLink = null;
      this.sgButtonDoku.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent1;
      this.sgButtonDoku.Label = "";
      this.sgButtonDoku.Location = new System.Drawing.Point(264, 196);
      this.sgButtonDoku.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgButtonDoku.MeasValueStatusSymbolInfo = "";
      this.sgButtonDoku.Name = "sgButtonDoku";
      this.sgButtonDoku.Size = new System.Drawing.Size(544, 24);
      this.sgButtonDoku.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
      this.sgButtonDoku.TabIndex = 60;
      this.sgButtonDoku.ToolTip = null;
      this.sgButtonDoku.ToolTipStatus = null;
      this.sgButtonDoku.Click += new System.EventHandler(this.sgButtonDoku_Click);
      // 
      // sgNotePin
      // 
      this.sgNotePin.BlockNo = null;
      this.sgNotePin.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.none;
      this.sgNotePin.HelpLink = null;
      this.sgNotePin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent2;
      this.sgNotePin.Label = "Text noch zu definieren";
      this.sgNotePin.Location = new System.Drawing.Point(8, 450);
      this.sgNotePin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgNotePin.MeasValueStatusSymbolInfo = "";
      this.sgNotePin.Name = "sgNotePin";
      this.sgNotePin.Size = new System.Drawing.Size(784, 64);
      this.sgNotePin.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
      this.sgNotePin.TabIndex = 62;
      this.sgNotePin.ToolTip = null;
      this.sgNotePin.ToolTipStatus = null;
      // 
      // sgNoteParam
      // 
      this.sgNoteParam.BlockNo = null;
      this.sgNoteParam.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.none;
      this.sgNoteParam.HelpLink = null;
      this.sgNoteParam.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent2;
      this.sgNoteParam.Label = "Text noch zu definieren";
      this.sgNoteParam.Location = new System.Drawing.Point(8, 120);
      this.sgNoteParam.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgNoteParam.MeasValueStatusSymbolInfo = "";
      this.sgNoteParam.Name = "sgNoteParam";
      this.sgNoteParam.Size = new System.Drawing.Size(784, 64);
      this.sgNoteParam.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
      this.sgNoteParam.TabIndex = 63;
      this.sgNoteParam.ToolTip = null;
      this.sgNoteParam.ToolTipStatus = null;
      // 
      // sgNoteDoku
      // 
      this.sgNoteDoku.BlockNo = null;
      this.sgNoteDoku.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.none;
      this.sgNoteDoku.HelpLink = null;
      this.sgNoteDoku.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent2;
      this.sgNoteDoku.Label = "Text noch zu definieren";
      this.sgNoteDoku.Location = new System.Drawing.Point(8, 331);
      this.sgNoteDoku.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgNoteDoku.MeasValueStatusSymbolInfo = "";
      this.sgNoteDoku.Name = "sgNoteDoku";
      this.sgNoteDoku.Size = new System.Drawing.Size(784, 64);
      this.sgNoteDoku.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
      this.sgNoteDoku.TabIndex = 64;
      this.sgNoteDoku.ToolTip = null;
      this.sgNoteDoku.ToolTipStatus = null;
      // 
      // saveFile
      // 
      this.saveFile.OverwritePrompt = false;
      // 
      // sgLabelPin
      // 
      this.sgLabelPin.BlockNo = null;
      this.sgLabelPin.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.sgLabelPin.HelpLink = null;
      this.sgLabelPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent1;
      this.sgLabelPin.Label = "Bedienung nach der Eingabe mit PIN sperren";
      this.sgLabelPin.Location = new System.Drawing.Point(16, 410);
      this.sgLabelPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgLabelPin.MeasValueStatusSymbolInfo = "";
      this.sgLabelPin.Name = "sgLabelPin";
      this.sgLabelPin.Size = new System.Drawing.Size(512, 24);
      this.sgLabelPin.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
      this.sgLabelPin.TabIndex = 66;
      this.sgLabelPin.ToolTip = null;
      this.sgLabelPin.ToolTipStatus = null;
      // 
      // sgLabelParam
      // 
      this.sgLabelParam.BlockNo = null;
      this.sgLabelParam.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.sgLabelParam.HelpLink = null;
      this.sgLabelParam.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent1;
      this.sgLabelParam.Label = "Sicherung der Geräteparametrierung erstellen?";
      this.sgLabelParam.Location = new System.Drawing.Point(16, 80);
      this.sgLabelParam.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgLabelParam.MeasValueStatusSymbolInfo = "";
      this.sgLabelParam.Name = "sgLabelParam";
      this.sgLabelParam.Size = new System.Drawing.Size(512, 24);
      this.sgLabelParam.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
      this.sgLabelParam.TabIndex = 67;
      this.sgLabelParam.ToolTip = null;
      this.sgLabelParam.ToolTipStatus = null;
      // 
      // sgLabelDoku
      // 
      this.sgLabelDoku.BlockNo = null;
      this.sgLabelDoku.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.sgLabelDoku.HelpLink = null;
      this.sgLabelDoku.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent1;
      this.sgLabelDoku.Label = "Gerätedokumentation erstellen?";
      this.sgLabelDoku.Location = new System.Drawing.Point(16, 196);
      this.sgLabelDoku.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
      this.sgLabelDoku.MeasValueStatusSymbolInfo = "";
      this.sgLabelDoku.Name = "sgLabelDoku";
      this.sgLabelDoku.Size = new System.Drawing.Size(512, 24);
      this.sgLabelDoku.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
      this.sgLabelDoku.TabIndex = 68;
      this.sgLabelDoku.ToolTip = null;
      this.sgLabelDoku.ToolTipStatus = null;
      // 
      // pinInput1
      // 
      this.pinInput1.Location = new System.Drawing.Point(176, 152);
      this.pinInput1.Name = "pinInput1";
      this.pinInput1.Size = new System.Drawing.Size(376, 224);
      this.pinInput1.TabIndex = 72;
      this.pinInput1.Visible = false;
      this.pinInput1.PinInputAction += new GuiBase.PinInput.PinInputActionDelegate(this.pinInput1_PinInputAction);
      this.pinInput1.PinInputCancel += new GuiBase.PinInput.PinInputCancelDelegate(this.pinInput1_PinInputCancel);
      // 
      // lblComment
      // 
      this.lblComment.AutoSize = true;
      this.lblComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblComment.Location = new System.Drawing.Point(87, 224);
      this.lblComment.Name = "lblComment";
      this.lblComment.Size = new System.Drawing.Size(164, 13);
      this.lblComment.TabIndex = 74;
      this.lblComment.Text = "kommentar für die dokumentation";
      // 
      // rtBoxComment
      // 
      this.rtBoxComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.rtBoxComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.rtBoxComment.Location = new System.Drawing.Point(112, 245);
      this.rtBoxComment.MaxLength = 250;
      this.rtBoxComment.Name = "rtBoxComment";
      this.rtBoxComment.Size = new System.Drawing.Size(593, 71);
      this.rtBoxComment.TabIndex = 73;
      this.rtBoxComment.Text = "";
      this.rtBoxComment.TextChanged += new System.EventHandler(this.rtBoxComment_TextChanged);
      // 
      // AdditionalPageBar80
      // 
      this.BackColor = System.Drawing.Color.White;
      this.Name = "AdditionalPageBar80";
      this.Size = new System.Drawing.Size(800, 568);
      this.Resize += new System.EventHandler(this.AdditionalPageBar80_Resize);
      this.panelPicture.ResumeLayout(false);
      this.panelPicture.PerformLayout();
      this.panelHeader.ResumeLayout(false);
      this.panelHeader.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion


    /// <summary>
    /// Schaltflächen freigeben
    /// </summary>
    /// <returns></returns>
    public override bool ValidatePage()
    {
      // Weiterschalten erlauben
      navigator.BlockStepForward = false;
      // When UploadState is 1, the change counters are reset before the variables are handed on.
      if (arg.Variables.UploadState == 1)
      {
        DtmMethodsBase.ResetChangeCounters(this.arg);
      }
      string serialData = "";
      // The serialized variable set is sent as SetOfflineData; serialData is not inspected, and
      // the page always reports itself valid.
      this.onAction("SetOfflineData", this.arg.Variables.Serialize(), ref serialData);

      return true;
    }


    /// <summary>
    /// Setzt die Texte der Seite nach einer ggf. erfolgten Sprachumschaltung
    /// </summary>
    /// <returns></returns>
    protected override bool initPage()
    {
      labelHeader.Text = "Quick Setup VEGABAR 80 (Zusätzliche Einstellungen)";

      // Der Seitenkopf wird beim Aufruf von SetuP ebenfalls angezeigt und kann dort nur in der Farbe geändert werden. Die Höhe des Seitenkopfes ist 32 Pixel.
      panelHeader.Visible = true;
      panelHeader.BackColor = SystemColors.Control;

      // Panel unter der Progressbar nicht anzeigen
      panelEdit.Visible = false;
      // With panelEdit hidden and set to zero height, panelPicture fills the space it frees.
      panelPicture.Dock = DockStyle.Fill;
      panelPicture.BackColor = Color.White;
      panelEdit.Height = 0;

      // QsProgressbar setzen
      // Anzahl der MaxSteps holen, currentStep und CurrentPageInfo vom Navigator holen, damit QsBar initialisieren
      this.maxSteps = (navigator as ISetupAssiNavigator).MaxStep;
      // The progress bar takes the navigator's maximum and current step; showProgressStep also
      // runs on every resize.
      this.InitProgressInfo(maxSteps,
                            (navigator as ISetupAssiNavigator).CurrentStep,
                            (navigator as ISetupAssiNavigator).CurrentPageInfo);
      this.showProgressStep();

      // Menüpunkt
      sgLabelHeader.Label = arg.Dictionary.Text( "authorA_sId_120206_104303" );
      // Pin
      sgButtonPin.Label = arg.Dictionary.Text( "authorA_sId_120206_104115" );//Bedienung nach der Eingabe mit PIN sperren
      // The backup and documentation buttons share one caption id, while the PIN button has its
      // own.
      sgButtonPin.ButtonText = arg.Dictionary.Text( "authorA_sId_120224_113157" );
      sgNotePin.Label = arg.Dictionary.Text( "authorA_sId_120217_162523" );

      // Parameteraliserungssicherung
      sgButtonParam.Label = arg.Dictionary.Text( "authorA_sId_120206_104351" );
      sgButtonParam.ButtonText = arg.Dictionary.Text( "authorA_sId_120116_144207" );
      sgNoteParam.Label = arg.Dictionary.Text( "authorA_sId_120217_163053" );

      // Dokumentation
      sgButtonDoku.Label = arg.Dictionary.Text( "authorA_sId_120206_104452" );
      sgButtonDoku.ButtonText = arg.Dictionary.Text( "authorA_sId_120116_144207" );
      sgNoteDoku.Label = arg.Dictionary.Text( "authorA_sId_140307_102530" );

      // The side labels reuse the text ids of their row's button label.
      sgLabelPin.Label = arg.Dictionary.Text( "authorA_sId_120206_104115" );
      sgLabelParam.Label = arg.Dictionary.Text( "authorA_sId_120206_104351" );
      sgLabelDoku.Label = arg.Dictionary.Text( "authorA_sId_120206_104452" );

      lblComment.Text = arg.Dictionary.Text("authorB_sId_210326_125917");
      return true;
    }


    /// <summary>
    /// Nachricht vom Logikmodul abfangen
    /// </summary>
    /// <param name="messageType">Name des Nachrichtentyps</param>
    /// <param name="messageData">Verweis auf die eigentlichen Nachrichtendaten</param>
    /// <returns>0 bei Misserfolg, 1 bei Erfolg.</returns>
    public override string CallbackMessage(string messageType, object messageData)
    {
      // Only CommServiceResult messages are handled; any other message falls through to the final
      // return.
      if (messageData is CommServiceResult)
      {
        CommServiceResult res = messageData as CommServiceResult;

        if ((res.JobType == CommJob.JobTypes.uploadGui.ToString()) ||
          (res.JobType == CommJob.JobTypes.uploadGui.ToString()))
        {
          // On a successful upload, the follow-up chosen by addFunction runs, and then navigation
          // is released.
          if (res.Success == 1)
          {
            if (addFunction == "saveParam")
            {
              if (!arg.Context.PrivateDialogEnabled)
              {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                // This return comes before the release below, so the navigation blocks set by the
                // click stay in place.
                return "1";
              }

              DateTime timestamp = DateTime.Now;
              String serialnr = arg.Variables.GetVariable("Serialnumber").ValueStr;
              String exportFileDirectory = this.arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
              // The name is the serial, "_Backup_" and the local time as
              // year-month-day_hour-minute-second with zero padding, so month 3 and second 7
              // appear as 03 and 07.
              String fileName = serialnr + "_Backup_" +
                timestamp.Year.ToString("0000") + "-" + timestamp.Month.ToString("00") + "-" + timestamp.Day.ToString("00") + "_" +
                timestamp.Hour.ToString("00") + "-" + timestamp.Minute.ToString("00") + "-" + timestamp.Second.ToString("00");
              String exportFilePathWithoutExtension = Path.Combine(exportFileDirectory, fileName);

              DateTime utcTimestamp = timestamp;

              string exportList = "";
              // The list filled by GetChildList is handed to PrintPreparation, so the variables
              // are prepared before they are exported.
              this.onAction("GetChildList", "", ref exportList);
              P3Functions tempDtmFunctions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
              tempDtmFunctions.PrintPreparation(this.arg, exportList);

              if (this.arg.Variables.GetVariable("ExportTime") != null)
              {
                // ExportTime is stored as an OLE Automation date converted to UTC, and marked
                // allDataLoaded so the backup carries it as a fixed value.
                this.arg.Variables.GetVariable("ExportTime").ValueDbl = utcTimestamp.ToUniversalTime().ToOADate();
                this.arg.Variables.GetVariable("ExportTime").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              }
              // Both ExportTime and BackupSource are optional; each is skipped when GetVariable
              // returns null.
              if (this.arg.Variables.GetVariable("BackupSource") != null)
              {
                this.arg.Variables.GetVariable("BackupSource").ValueStr = "DTM";
                this.arg.Variables.GetVariable("BackupSource").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              }

              // Writes the backup from the current variables, stamped with the time taken when the
              // upload result arrived.
              ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.DocumentationGenerator.ExportFileForBackup(arg, utcTimestamp);
            }
            else if (addFunction == "docu")
            {
              if (!arg.Context.PrivateDialogEnabled)
              {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                return "1";
              }

              // Eine Uhrzeit muss im Variablenbaum stehen
              DtmMethodsBase tempDtmFunctions = DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
              // Komma-Versorgung durchführen
              string exportList = "";
              this.onAction("GetChildList", "", ref exportList);
              tempDtmFunctions.PrintPreparation(this.arg, exportList);
              // Zeitstempel setzen
              if (this.arg.Variables.GetVariable("ExportTime") != null)
              {
                // Uses the click time from exportDocumentTimestamp, converted to UTC and stored as
                // an OLE Automation date.
                this.arg.Variables.GetVariable("ExportTime").ValueDbl = exportDocumentTimestamp.ToUniversalTime().ToOADate();
                this.arg.Variables.GetVariable("ExportTime").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              }
              // Quelle setzen
              if (this.arg.Variables.GetVariable("BackupSource") != null)
              {
                this.arg.Variables.GetVariable("BackupSource").ValueStr = "DTM";
                this.arg.Variables.GetVariable("BackupSource").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              }

              //Create the documentation
              DeviceDocumentation.Documentation doc = new DeviceDocumentation.Documentation();
              // Transaction data, event list labels and enums, navigation pages and the node tree
              // for the device type all feed SetEnvironmentDeviceDocumentation below.
              Transactions transactions = VariableHandling.LoadTransactionData(this.arg.Context.DeviceTypeId, arg.Context);
              EventListLabels eventlistlabels = VariableHandling.LoadEventListLabels(this.arg.Context);
              SelectionLists eventlisttypes = VariableHandling.LoadEventListEnums(this.arg.Context);
              Pages pages = VariableHandling.LoadNavigationPages(this.arg.Context.DeviceTypeId, arg.Context);
              Treenodes nodes = VariableHandling.LoadNavigationNodesTree(this.arg.Context.DeviceTypeId, arg.Context);
              // The static picture path is set before generation because SensorDocumentation's
              // picture generator is passed into the environment.
              ZALVAREN.EddDtmSuite.Runtime.PictureGeneration.SensorDocumentation.DtmPicturePath = this.arg.Context.DtmPicturePath;
              doc.SetEnvironmentDeviceDocumentation(this.arg.Variables, this.arg.ParameterList, transactions, this.arg.Context, this.arg.Dictionary, pages, nodes, eventlistlabels, eventlisttypes, false, ZALVAREN.EddDtmSuite.Runtime.PictureGeneration.SensorDocumentation.PictureGenerator);
              // The text typed into rtBoxComment, at most 250 characters and seven lines, goes
              // into the generated document.
              doc.GenerateDocumentation(rtBoxComment.Text);

              // write documenation to stream
              using (Stream documentationStream = doc.WriteDocumenationToStream())
              {
                try
                {
                  string viewerDataPath = this.arg.Context.ToolsDataViewerImportPath;
                  // The PDF path is the path fixed at click time plus ".pdf"; the stream is
                  // disposed when the using block ends, after the viewer call returns.
                  String viewerPDFFile = exportDocumentPathWithoutExtension + ".pdf";
                  bool success = RunViewAndPrint.StartViewerAndSaveDocument(documentationStream, this.arg.Context.ViewerPath, viewerPDFFile, viewerDataPath);
                  // A false result only shows an info box; navigation is released below either
                  // way.
                  if (!success)
                    this.arg.Context.SpecificFunctionContext.FdtInfoBox("Printing DTM failed");
                }
                catch (Exception)
                {
                }

              }
            }

            // Also reached when addFunction matches neither branch, so navigation is freed after
            // any successful upload.
            navigator.BlockStepBack = false;
            navigator.BlockStepCancel = false;
            navigator.BlockStepForward = false;
            onDataChanged();
          }
          else
          {
            // A failed upload shows the same message whatever follow-up was pending and leaves
            // addFunction unchanged.
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorC_sId_248"));
            navigator.BlockStepBack = false;
            navigator.BlockStepCancel = false;
            navigator.BlockStepForward = false;
            onDataChanged();
          }
        }
        else if (res.JobType == CommJob.JobTypes.lockingP3.ToString())
        {
          if (res.Success == 1)
          {
            arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("authorA_sId_120522_134039"));

            // Lock accepted: the PIN entered in pinInput1_PinInputAction is stored for the online
            // serial number.
            KeyStorage key = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
            key.WriteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber, keyPin);

            int sensorProtected = 1;
            string param = "";
            // The protection state is passed as a switch string; for serial 12345 it reads
            // "/WriteAddInfo 12345 /ParameterProtectionState 1 ".
            param += string.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
            param += string.Format("/ParameterProtectionState {0} ", sensorProtected);

            key.WriteProtectionState(param);

            // Once locked, all three actions are disabled and only forward stays open, so the user
            // can finish but not go back or cancel.
            sgButtonPin.Enabled = false;

            sgButtonParam.Enabled = false;
            sgButtonDoku.Enabled = false;

            navigator.BlockStepBack = true;
            navigator.BlockStepCancel = true;
            navigator.BlockStepForward = false;
            onDataChanged();
          }
          else
          {
            arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("authorA_sId_120522_135008")); // Sperren nicht möglich
            // Enabled again so that another PIN can be tried.
            sgButtonPin.Enabled = true;
            navigator.BlockStepBack = false;
            navigator.BlockStepCancel = false;
            navigator.BlockStepForward = false;
            onDataChanged();
          }
        }
        else if (res.JobType == CommJob.JobTypes.deviceDetails.ToString())
        {
          if (res.Success == 1)
          {
            if (res.SpecificData is String)
            {
              // Only a string payload is stored as device details.
              DtmMethodsBase.SetDeviceDetails(arg.Variables, res.SpecificData as String);
            }

            string action = "";
            // Starts the upload that finishes the documentation; navigation stays blocked because
            // the flow continues with that upload's result.
            this.onAction("Upload", "LoadMinMaxValues", ref action);
            this.addFunction = "docu";
          }
          else
          {
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorC_sId_248"));
            navigator.BlockStepBack = false;
            navigator.BlockStepCancel = false;
            navigator.BlockStepForward = false;
            onDataChanged();
          }
        }
      }
      // Every path returns "1", including unhandled messages and early exits.
      return "1";
    }

    private void sgButtonParam_Click(object sender, EventArgs e)
    {
      // Without private dialogs, the action ends before anything is blocked or uploaded.
      if (!arg.Context.PrivateDialogEnabled)
      {
        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
        return;
      }

      // Gerätedaten holen
      string retvalue = "";
      // Speicher & Zurück nicht freigeben
      this.navigator.BlockStepBack = true;
      // All three navigation steps stay blocked until CallbackMessage handles the upload result.
      this.navigator.BlockStepCancel = true;
      this.navigator.BlockStepForward = true;
      this.onDataChanged();

      // AktData holen
      this.onAction("Upload", "", ref retvalue);
      addFunction = "saveParam";
    }


    private void sgButtonDoku_Click(object sender, EventArgs e)
    {
      if (!arg.Context.PrivateDialogEnabled)
      {
        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
        return;
      }

      // Gerätedaten holen
      string retvalue = "";

      // Zeit & serial holen
      
      DateTime timestamp = DateTime.Now;
      // Path and time are fixed at click time and kept in fields, because the document is written
      // only later in CallbackMessage.
      String serialnr = arg.Variables.GetVariable("Serialnumber").ValueStr;
      String exportFileDirectory = this.arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
      String fileName = serialnr + "_Documentation_" +
        timestamp.Year.ToString("0000") + "-" + timestamp.Month.ToString("00") + "-" + timestamp.Day.ToString("00") + "_" +
        timestamp.Hour.ToString("00") + "-" + timestamp.Minute.ToString("00") + "-" + timestamp.Second.ToString("00");
      this.exportDocumentPathWithoutExtension = Path.Combine(exportFileDirectory, fileName);
      this.exportDocumentTimestamp = timestamp;
      // Speicher & Zurück nicht freigeben
      this.navigator.BlockStepBack = true;
      this.navigator.BlockStepCancel = true;
      this.navigator.BlockStepForward = true;
      this.onDataChanged();

      // prüfen ob Geräteinfos schon hochgeladen sind, falls nicht diese NACH Upload abholen
      bool loadDeviceDetails = true;
      var colA = arg.Variables.GetVariable("DeviceDetailsColA") as InstanceVariableArray;
      var colB = arg.Variables.GetVariable("DeviceDetailsColB") as InstanceVariableArray;
      // If either details array is missing, no detail load is attempted; if colA's first entry has
      // any status other than defaultData, the details count as already loaded.
      if ((colA == null) || (colB == null))
      {
        loadDeviceDetails = false;
      }
      else if (colA.Variables.Count > 0)
      {
        // Status defaultData on the first entry means the details were never loaded. An empty colA leaves
        // loadDeviceDetails true.
        if (colA.Variables[0].Status != InstanceVariables.InstanceDataStatusTypes.defaultData) // defaultData = noch nicht geladen
        {
          loadDeviceDetails = false;
        }
      }

      // AktData + Gerätedetails holen
      if (loadDeviceDetails)
      {
        // Details are fetched first, and the deviceDetails branch of CallbackMessage then starts
        // the upload and sets addFunction.
        this.onAction("DeviceDetails", "", ref retvalue);
      }
      else
      {
        this.onAction("Upload", "LoadMinMaxValues", ref retvalue);
        addFunction = "docu";
      }
    }


    private void sgButtonPin_Click(object sender, EventArgs e)
    {
      // The dialog is prepared with the dictionary and context before it is shown; it ends in
      // PinInputAction or PinInputCancel.
      this.pinInput1.Initialize(this.arg.Dictionary, this.arg.Context);
      this.pinInput1.Visible = true;

      navigator.BlockStepBack = true;
      navigator.BlockStepCancel = true;
      navigator.BlockStepForward = true;
      onDataChanged();
    }


    private void AdditionalPageBar80_Resize(object sender, EventArgs e)
    {
      // The progress step is redrawn on each resize.
      this.showProgressStep();
    }


    private void pinInput1_PinInputAction(String pin, bool storage)
    {
      string validity = "";

      // Kept for the lockingP3 callback, which stores it once the device confirms the lock.
      keyPin = pin;

      SilFunctions.Actions lockAction = SilFunctions.Actions.lockNotSil;
      // The lock request is built as XML for the lockNotSil action and sent through LockUnlock;
      // any validity other than "1" counts as refused.
      this.onAction("LockUnlock", SilFunctions.GetLockActionXml(lockAction, pin), ref validity);

      if (validity != "1")
      {
        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorA_sId_120522_135008"));
        navigator.BlockStepBack = false;
        navigator.BlockStepCancel = false;
        navigator.BlockStepForward = false;
        onDataChanged();
        return;
      }

      // The PIN button is disabled once the lock request was accepted; a refused request releases
      // navigation above and leaves the button enabled.
      sgButtonPin.Enabled = false;
    }


    private bool SaveExportFile(String filename)
    {
      bool saved = false;
      Encoding encoding = System.Text.Encoding.UTF8;
      String data = arg.Variables.Serialize();

      if (data.IndexOf("encoding=\"utf-16\"") >= 0)
      {
        data = data.Replace("encoding=\"utf-16\"", "encoding=\"" + encoding.BodyName + "\"");
      }

      try
      {
        StreamWriter w = new StreamWriter(filename, false, encoding);
        w.Write(data);
        w.Close();
        saved = true;
      }
      catch
      {
        this.arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("118", filename));
      }

      return saved;
    }


    private void pinInput1_PinInputCancel()
    {
      // Closing the PIN dialog without a PIN releases every navigation block set by
      // sgButtonPin_Click.
      navigator.BlockStepBack = false;
      navigator.BlockStepCancel = false;
      navigator.BlockStepForward = false;
      this.onDataChanged();
    }


    private void rtBoxComment_TextChanged(object sender, EventArgs e)
    {
      
      // The box allows 250 characters and at most seven lines; an eighth line makes Lines.Length
      // 8, so the previous text is restored and a message is shown.
      if ( this.rtBoxComment.Lines.Length  > 7)
      {
        // Setting Text raises TextChanged again with the old text, which then passes the check and
        // is stored unchanged.
        this.rtBoxComment.Text = this.oldComment;
        this.arg.Context.SpecificFunctionContext.FdtInfoBox(this.arg.Dictionary.Text("authorB_sId_210325_083753"));
      }
      else
      {
        this.oldComment = this.rtBoxComment.Text;  
      }
     
    }
  }
}
