/*
 * A wizard page that lets the user pick a numbered file on the connected device, request it
 * through a fileUpload communication job, view the returned text in an HTML viewer and save it
 * locally. initPage fills the selector and sets access by user role and connection state. The Load
 * button starts the job for selectedFile, and the result arrives later through CallbackMessage,
 * which hands fileUpload results to showFileData. showFileData writes a temp file for the viewer,
 * keeps the text in the fileContent field and enables Save, so saving is only possible after a
 * successful load. The dialog's own overwrite prompt is off, so the FileOk handler asks before
 * overwriting.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
#region Using directives----------------------------------------------------------
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

#endregion


/// <summary>
/// Zusammenfassung für DiagMetFiles.
/// </summary>
/// <history>
/// V3.0.1.0 - userPageInit  set minimumSize
/// V4.1.8.0 - ValidatePage
/// </history>
public class DiagMetFiles : AssistentPageBase
{
  #region Win. Designer private variables
  private ZALVAREN.EddDtmSuite.sgControls.sgButton sgButtonLoad;
  private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgFileSel;
  private ZalvarenDnHtmlViewer.ZalvarenViewerControl zalvarenViewerControl2;
  private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgFileNo;
  private ZALVAREN.EddDtmSuite.sgControls.sgButton sgSaveFile;
  private SaveFileDialog saveFileDialog1;

  private System.ComponentModel.Container components = null;
  #endregion


  /// <summary>
  /// Number of the file to request; set from the selector or the number box, or forced to 100 for
  /// Kunde users, and reused in the temp file name and the default save name.
  /// </summary>
  int selectedFile = 0;

  /// <summary>
  /// Text of the last successful load; null until showFileData succeeds, which is also when Save
  /// becomes enabled.
  /// </summary>
  string fileContent;
  
  /// <summary>
  /// Initialisierung von DiagMetFiles ... 
  /// </summary>
  /// <history>
  /// <element version="V2.1.1.0">
  /// </element></history>
  public DiagMetFiles()
  {
    //
    // Erforderlich für die Windows Form-Designerunterstützung
    //
    InitializeComponent();
  }

  
  /// <summary>
  /// 
  /// </summary>
  /// <param name="disposing"></param>
  protected override void Dispose( bool disposing )
  {
    if( disposing )
    {
      if (components != null) 
      {
        components.Dispose();
      }
    }
    base.Dispose( disposing );
  }



  #region Windows Form Designer generated code
  /// <summary>
  /// 
  /// </summary>
  private void InitializeComponent()
  {
            this.sgFileSel = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgFileNo = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgButtonLoad = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.sgSaveFile = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.zalvarenViewerControl2 = new ZalvarenDnHtmlViewer.ZalvarenViewerControl();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.zalvarenViewerControl2);
            this.panelPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(592, 328);
            this.panelPicture.Controls.SetChildIndex(this.zalvarenViewerControl2, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgSaveFile);
            this.panelEdit.Controls.Add(this.sgButtonLoad);
            this.panelEdit.Controls.Add(this.sgFileNo);
            this.panelEdit.Controls.Add(this.sgFileSel);
            this.panelEdit.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelEdit.Location = new System.Drawing.Point(0, 228);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 132);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            // 
            // sgFileSel
            // 
            this.sgFileSel.CurrentValue = null;
            this.sgFileSel.CurrentValueId = -1;
            this.sgFileSel.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgFileSel.HelpLink = null;
            this.sgFileSel.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgFileSel.Label = "Dateiauswahl";
            this.sgFileSel.Location = new System.Drawing.Point(0, 6);
            this.sgFileSel.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Kein_Status;
            this.sgFileSel.MeasValueStatusSymbolInfo = "";
            this.sgFileSel.Name = "sgFileSel";
            this.sgFileSel.Size = new System.Drawing.Size(546, 24);
            this.sgFileSel.Sorted = false;
            this.sgFileSel.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgFileSel.TabIndex = 8;
            this.sgFileSel.ToolTip = null;
            this.sgFileSel.ToolTipStatus = null;
            this.sgFileSel.ValueChanged += new System.EventHandler(this.sgFileSel_ValueChanged);
            // 
            // sgFileNo
            // 
            this.sgFileNo.CurrentUnit = "";
            this.sgFileNo.CurrentValue = null;
            this.sgFileNo.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgFileNo.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Default;
            this.sgFileNo.FormatInfo = 0;
            this.sgFileNo.HelpLink = null;
            this.sgFileNo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgFileNo.Label = "Datei-Nr.";
            this.sgFileNo.Location = new System.Drawing.Point(0, 36);
            this.sgFileNo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Kein_Status;
            this.sgFileNo.MeasValueStatusSymbolInfo = "";
            this.sgFileNo.Name = "sgFileNo";
            this.sgFileNo.Readonly = false;
            this.sgFileNo.Size = new System.Drawing.Size(546, 24);
            this.sgFileNo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgFileNo.TabIndex = 9;
            this.sgFileNo.ToolTip = null;
            this.sgFileNo.ToolTipStatus = null;
            this.sgFileNo.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgButtonLoad
            // 
            this.sgButtonLoad.ButtonText = "Laden";
            this.sgButtonLoad.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgButtonLoad.HelpLink = null;
            this.sgButtonLoad.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgButtonLoad.Label = null;
            this.sgButtonLoad.Location = new System.Drawing.Point(0, 66);
            this.sgButtonLoad.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Kein_Status;
            this.sgButtonLoad.MeasValueStatusSymbolInfo = "";
            this.sgButtonLoad.Name = "sgButtonLoad";
            this.sgButtonLoad.Size = new System.Drawing.Size(546, 24);
            this.sgButtonLoad.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgButtonLoad.TabIndex = 10;
            this.sgButtonLoad.ToolTip = null;
            this.sgButtonLoad.ToolTipStatus = null;
            this.sgButtonLoad.Click += new System.EventHandler(this.sgButtonLoad_Click);
            // 
            // sgSaveFile
            // 
            this.sgSaveFile.ButtonText = "Speichern";
            this.sgSaveFile.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgSaveFile.Enabled = false;
            this.sgSaveFile.HelpLink = null;
            this.sgSaveFile.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgSaveFile.Label = null;
            this.sgSaveFile.Location = new System.Drawing.Point(0, 96);
            this.sgSaveFile.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Kein_Status;
            this.sgSaveFile.MeasValueStatusSymbolInfo = "";
            this.sgSaveFile.Name = "sgSaveFile";
            this.sgSaveFile.Size = new System.Drawing.Size(546, 24);
            this.sgSaveFile.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgSaveFile.TabIndex = 11;
            this.sgSaveFile.ToolTip = null;
            this.sgSaveFile.ToolTipStatus = null;
            this.sgSaveFile.Click += new System.EventHandler(this.sgSaveFile_Click);
            // 
            // zalvarenViewerControl2
            // 
            this.zalvarenViewerControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.zalvarenViewerControl2.BackColor = System.Drawing.Color.White;
            this.zalvarenViewerControl2.Location = new System.Drawing.Point(6, 6);
            this.zalvarenViewerControl2.Name = "zalvarenViewerControl2";
            this.zalvarenViewerControl2.Size = new System.Drawing.Size(582, 168);
            this.zalvarenViewerControl2.TabIndex = 0;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.OverwritePrompt = false;
            this.saveFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog1_FileOk);
            // 
            // DiagMetFiles
            // 
            this.Name = "DiagMetFiles";
            this.Size = new System.Drawing.Size(592, 360);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

  }
  #endregion



  /// <summary>
  /// 
  /// </summary>
  /// <returns></returns>
  public override bool ValidatePage()
  {
    // The page never blocks leaving it.
    return true;
  }


  /// <summary>
  /// Initialisiert die Benutzerseite.
  /// </summary>
  protected override bool initPage()
  {
    //---- default size
    minimumSize = new Size(592, 450);

    //--file-menu
    MetScanPrMethods funcs = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods ;

    // Clearing first keeps a repeated initPage from duplicating entries; each id is the file
    // number sent as the job's SpecificData.
    sgFileSel.Clear();
    sgFileSel.Add(100, arg.Dictionary.Text("6454"));
    sgFileSel.Add(80, "Net.ini");
    sgFileSel.Add(81, "Address.ini");
    sgFileSel.Add(82, "Subject.ini");
    sgFileSel.Add(221, "Memory");
    sgFileSel.Add(222, "Watchdog");
    sgFileSel.Add(223, "Netstatus");
    sgFileSel.Add(224, "Debug.log");
    sgFileSel.Add(225, "Modem.log");
    // These extra entries appear only when IsCompatibleVersion("R", ...) returns true.
    if(funcs.IsCompatibleVersion("R", arg.Variables))
    {
    sgFileSel.Add(240, "WEB-VV.log");
    sgFileSel.Add(241, "SMTP.log");
    sgFileSel.Add(242, "POP.log");
    sgFileSel.Add(220, "Geräte-Status");
    sgFileSel.Add(227, "HTTP-Status");
    sgFileSel.Add(238, arg.Dictionary.Text("6461"));
    }
    // Id 0 is the entry that unlocks sgFileNo so any number can be typed (see
    // sgFileSel_ValueChanged).
    sgFileSel.Add(0, arg.Dictionary.Text("6359"));

    //
    sgFileSel.CurrentValueId = 100;


    //-- Texts
    sgButtonLoad.ButtonText = arg.Dictionary.Text("2064"); // Laden
    sgSaveFile.ButtonText = arg.Dictionary.Text("35"); // Speichern
    sgFileSel.Label = arg.Dictionary.Text("sId_64"); //Dateiauswahl
    sgFileNo.Label = arg.Dictionary.Text("dev1_sId_74"); //Dateinummer
    // Keeps the number box in step with the preselected id 100.
    sgFileNo.CurrentValue  = "100";
    sgFileNo.Enabled = false;
    // Input-Filter
    if(arg.Context.DtmUser==DtmContext.DtmUsers.Kunde)
    {
      // Kunde users can neither change the selection nor see the number; Load then always requests
      // 100.
      this.sgFileSel.Enabled = false;
      this.sgFileNo.Visible = false;
    }
    else
    {
      this.sgFileSel.Enabled = true;
      this.sgFileNo.Visible = true;
    }

    //---- Files laden-button
    sgButtonLoad.Enabled = (arg.Context.ConnectionState==DtmContext.ConnectionStates.onlineChecked) ;
    
    return true;
  }


  /// <summary>
  /// Laden-button
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void sgButtonLoad_Click(object sender, EventArgs e)
  {
    if(arg.Context.DtmUser==DtmContext.DtmUsers.Kunde)
    {
      selectedFile = 100; // Gäste dürfen immer nur Eventlog
    }
    else
    {
      int fileNo;
      // For other roles the number box, not the selector, gives the number; text that is not an
      // integer ends the click without starting a job, and the range is not checked here.
      if(!int.TryParse(sgFileNo.CurrentValue, out fileNo))
      {
        return;
      }
      selectedFile = fileNo;
    }

    // Blocking GUI job with no progress events; the reply comes back asynchronously through
    // CallbackMessage.
    JobRequestData request=new JobRequestData();
    request.BlockingGui=true;
    request.SendFdtOnProgress=false;
    request.SpecificData=selectedFile.ToString();
    request.JobType = CommJob.JobTypes.fileUpload;
    request.GuiId = "unknown";
    string dtmJobId = ""; 
    base.onStartCommJob(request, ref dtmJobId);

    // The job id comes back by ref; "0" is reported to the user as a full buffer, and any other id
    // needs nothing further here.
    if(dtmJobId=="0") //BufferFull
    {
      arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("8031"));
    }
  }


  /// <summary>
  /// aktuelle Dateiauswahl wird eingelesen
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void sgFileSel_ValueChanged(object sender, EventArgs e)
  {
    // Choosing id 0 enables the box and shows "0" so the user can type, say, 17, which Load then
    // requests; choosing 81 disables the box and shows "81".
    selectedFile = sgFileSel.CurrentValueId;
    if(selectedFile == 0) //Fileselector: User-spec. Dateinr. (0-255)
    {
      sgFileNo.Enabled = true;
    }
    else
    {
      sgFileNo.Enabled = false;
    }
    sgFileNo.CurrentValue = selectedFile.ToString();
  }



  /// <summary>
  /// 
  /// </summary>
  /// <param name="messageType"></param>
  /// <param name="messageData"></param>
  /// <returns></returns>
  public override string CallbackMessage(string messageType, object messageData)
  {
    //Files anzeigen...
    if(messageType != "ServiceCallback")  return "1";
    // "1" is returned in every case; only ServiceCallback messages carrying a CommServiceResult
    // whose JobType text equals fileUpload are displayed.
    if(!(messageData is CommServiceResult))      return "1";

    if(((CommServiceResult)messageData).JobType == CommJob.JobTypes.fileUpload.ToString())
    {
      showFileData((CommServiceResult)messageData);
    }

    return "1";
  }



  //------------------------------------------------------------------------------------
  /// <summary>
  /// Speicherort des angezeigten HTML-Files auswählen
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void sgSaveFile_Click(object sender, EventArgs e)
  {
    // Default name: id 100 gives "Eventlog.html", any other id the entry's text plus ".html", e.g.
    // "Net.ini.html".
    if(selectedFile == 100) //Eventlog
    {
      saveFileDialog1.FileName = "Eventlog.html";
    }
    else
    {
      saveFileDialog1.FileName = sgFileSel.CurrentValue + ".html"; 
    }
    //
    DialogResult dlgResult = saveFileDialog1.ShowDialog();
    if(dlgResult == DialogResult.Cancel)
    {
      return;
    }
    //
    if(saveFileDialog1.FileName == "")
    {
      return;
    }
    //
    try
    {
      // Writes the stored fileContent, not the formatted temp file; any exception shows message
      // 118 with the path.
      System.IO.StreamWriter sw = System.IO.File.CreateText(saveFileDialog1.FileName);
      sw.Write(fileContent);
      sw.Close();
    }
    catch
    {
      arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("118", saveFileDialog1.FileName));
    }
  }



  /// <summary>
  /// Daten als HTML in Temp-Datei schreiben und anzeigen
  /// </summary>
  /// <param name="messageData"></param>
  private void showFileData(CommServiceResult messageData)
  {
	  // Success 0 shows a message and leaves the viewer, the field and the Save button as they
	  // were.
	  if(messageData.Success == 0)
    {
      arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("104"));
      return;
    }

    // Temporäre Datei-Namen
    // überschreibt HTML-refresh-anweisungen
    string fileContent = messageData.SpecificData.ToString();
    string myString;
    string myNewString;
    // Renaming the attribute stops a loaded refresh tag from making the viewer reload the page.
    myString = "meta http-equiv=\"refresh\"";
    myNewString = "meta zalvaren=\"dummy\"";
    fileContent = fileContent.Replace(myString,myNewString);
    //
    string extension = ".html";
    // The check is case-sensitive: text containing "<html>" stays .html, text starting with
    // "<?xml" becomes .xml, and anything else is wrapped in html and body tags.
    if(fileContent.IndexOf("<html>") == -1)
    {
      if(fileContent.StartsWith("<?xml"))
      {
        extension = ".xml";
      }
      else
      {
        fileContent = "<html><body>"+fileContent+"</body></html>";
      }
    }
    //
    string fName;
    // The viewer gets the DtmUtil-formatted text; the temp name is serial number, "_", file number
    // and extension, e.g. serial 1234 and file 80 give "1234_80.html", overwritten on each load.
    DtmUtil du = new DtmUtil();
    string cFile = du.FormatTextForHTML(fileContent);
    fName=System.IO.Path.Combine(System.IO.Path.GetTempPath(),arg.Variables.GetVariable("Serialnumber").ValueStr+"_"+this.selectedFile.ToString()+extension);
    System.IO.StreamWriter sw = System.IO.File.CreateText(fName);
    sw.Write(cFile);
    sw.Flush();
    sw.Close();
    zalvarenViewerControl2.ShowHtmlFile(fName);

    // Copies the local text into the field used by sgSaveFile_Click.
    this.fileContent = fileContent;
    sgSaveFile.Enabled= true;
  }



  /// <summary>
  /// SaveFileDialog geöffnet
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void saveFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
  {
    if(sender is SaveFileDialog)
    {
      SaveFileDialog sfd = (sender as SaveFileDialog);
      string filename = sfd.FileName;
      //
      if(filename=="")
      {
        // Cancelling the event keeps the dialog open.
        e.Cancel=true;
      }
      else
      {
        if(System.IO.File.Exists(filename))
        {
          // An existing file prompts a question; No keeps the dialog open for another name, Yes
          // lets sgSaveFile_Click overwrite it.
          DialogResult result = arg.Context.SpecificFunctionContext.FdtQuestionBox(arg.Dictionary.Text("dev2_sId_120", filename), MessageBoxButtons.YesNo);
          if(result == DialogResult.No)
          {
            e.Cancel=true;
          }
        } // end if
      }
      //
    }
  }




}
}
