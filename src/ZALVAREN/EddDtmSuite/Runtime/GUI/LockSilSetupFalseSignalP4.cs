/*
 * Shows the device's false-signal suppression curve in an embedded echo-curve viewer and asks a
 * yes/no question whose answer is stored in the device variable SetupAssist_FalseSignalCheck.
 * initPage caches the context, dictionary and variables from arg and sets the page texts. It then
 * creates the CurveViewP3 viewer and wires its callbacks, most of which here return fixed defaults
 * such as one shot, index 0 and a disabled state. It also builds an EchoShot from the
 * FalseSignalSuppression string, derives the measuring range and passes sensor info and shot to
 * the viewer. Forward navigation stays blocked until a radio button changes. CallbackMessage
 * reacts to results of the lockingP4 job, and Dispose detaches the viewer's handlers and disposes
 * it before the base class is disposed.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;


#endregion
namespace ZALVAREN.EddDtmSuite.Runtime.GUI {
  public class LockSilSetupFalseSignalP4 : AssistentPageBase {


    /// <summary>
    /// Set in initPage from SetupAssist_SafetyParamsCheck: true only when that variable reads 0,
    /// false for any other value.
    /// </summary>
    private bool verifySafetyParams;

    #region Echo curve
    /// <summary>
    /// Created in initPage and set back to null in Dispose, so it is null before initPage and after
    /// disposal; Fnt, BarColor and TextColor check for that.
    /// </summary>
    private CurveViewP3 curve;
    #endregion

    #region Private Members
    /// <summary>
    /// Copies of arg members taken in initPage. esi is filled there and handed to the viewer
    /// through SetSensorInfo.
    /// </summary>
    private DtmContext context;
    private EchoSensorInfo esi;
    private TextProvider dictionary;
    private InstanceVariables devData;
    #endregion

    /// <summary>
    /// Both radio buttons share the radio_CheckedChanged handler wired in InitializeComponent;
    /// their designer texts are replaced in initPage.
    /// </summary>
    private Label lblRadio;
    private sgNote sgNote1;
    private RadioButton radioNo;
    private RadioButton radioYes;
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="LockSilSetupFalseSignalP4"/> class.
    /// </summary>
    public LockSilSetupFalseSignalP4() {
      InitializeComponent();
    }


    /// <summary>
    /// Validates the page.
    /// </summary>
    public override bool ValidatePage() {
      // Always valid; the answer requirement is enforced through navigator.BlockStepForward
      // instead, which radio_CheckedChanged lifts.
      return true;
    }


    /// <summary>
    /// Initializes the page.
    /// </summary>
    protected override bool initPage() {
      this.minimumSize = new Size(600, 530);
      ShowHeader(arg.Dictionary.Text("DevA_sId_220118_115453"));
      DtmMethodsBase gfbn = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
      context = arg.Context;
      dictionary = this.arg.Dictionary;
      devData = this.arg.Variables;
      // Same as ValueInt == 0: a value of 0 gives true, while 1, 2 or any other nonzero value
      // gives false.
      this.verifySafetyParams = (this.arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt != 0) ? false : true;
      lblRadio.Text = arg.Dictionary.Text("DevB_sId_211119_114043");
      // The dictionary keys "1" and "2" supply the captions and override the designer texts.
      radioYes.Text = arg.Dictionary.Text("1");
      radioNo.Text = arg.Dictionary.Text("2");
      sgNote1.Label = arg.Dictionary.Text("DevB_sId_220104_074909");
      // The user cannot step forward until radio_CheckedChanged runs, so an answer must be picked
      // before leaving the page.
      navigator.BlockStepForward = true;
      // The viewer starts in DTM mode for setup; after the echo shot is built it is switched to
      // DTM_SIL_Assist further down.
      curve = new CurveViewP3();
      curve.Context = arg.Context;
      curve.AddInit();
      curve.Mode(CurveViewEvents.CurveViewMode.DTM);

      // The picture panel is fixed at 350 pixels high, and Dock.Fill makes the viewer take all of
      // it, placed in front of any other panel content.
      panelPicture.Height = 350;
      panelPicture.Controls.Add(curve);
      curve.Dock = DockStyle.Fill;
      curve.BringToFront();
      curve.BarColor = viewSettings.ProgressBarColor;
      // The viewer pulls state from the page through these callbacks. In this file they return
      // fixed values: one shot, current index 0, state Disabled, mode Default, empty file names
      // and comments, and false for navigation and printing.
      curve.StartRecord += new CurveViewEvents.StartRecordEvent(curve_StartRecord);
      curve.StopRecord += new CurveViewEvents.StopRecordEvent(curve_StopRecord);
      curve.LastShot += new CurveViewEvents.LastShotEvent(curve_LastShot);
      curve.PreviousShot += new CurveViewEvents.PreviousShotEvent(curve_PreviousShot);
      curve.NextShot += new CurveViewEvents.NextShotEvent(curve_NextShot);
      curve.FirstShot += new CurveViewEvents.FirstShotEvent(curve_FirstShot);
      curve.SetCurrentIndex += new CurveViewEvents.SetCurrentIndexEvent(curve_SetCurrentIndex);
      curve.GetCurrentIndex += new CurveViewEvents.GetCurrentIndexEvent(curve_GetCurrentIndex);
      curve.GetNumberOfShots += new CurveViewEvents.GetNumberOfShotsEvent(curve_GetNumberOfShots);
      curve.EchoCurveSelected += new CurveViewEvents.EchoCurveSelectedEvent(curve_EchoCurveSelected);
      curve.EchoCurveLogSelected += new CurveViewEvents.EchoCurveLogSelectedEvent(curve_EchoCurveLogSelected);
      curve.DetectionCurveSelected += new CurveViewEvents.DetectionCurveSelectedEvent(curve_DetectionCurveSelected);
      curve.ErrorCurveSelected += new CurveViewEvents.ErrorCurveSelectedEvent(curve_ErrorCurveSelected);
      curve.RawCurveSelected += new CurveViewEvents.RawCurveSelectedEvent(curve_RawCurveSelected);
      curve.BaselineCurveSelected += new CurveViewEvents.BaselineCurveSelectedEvent(curve_BaselineCurveSelected);
      curve.DifferenceBaselineCurveSelected += new CurveViewEvents.DifferenceBaselineCurveSelectedEvent(curve_DifferenceBaselineCurveSelected);
      curve.RawCurveVoltCurveSelected += new CurveViewEvents.RawCurveVoltCurveSelectedEvent(curve_RawCurveVoltCurveSelected);
      curve.DetectionVoltCurveSelected += new CurveViewEvents.DetectionVoltCurveSelectedEvent(curve_DetectionVoltCurveSelected);
      curve.OpenFile += new CurveViewEvents.OpenFileEvent(curve_OpenFile);
      curve.SaveFile += new CurveViewEvents.SaveFileEvent(curve_SaveFile);
      curve.NewFile += new CurveViewEvents.NewFileEvent(curve_NewFile);
      curve.GetSensorInfo += new CurveViewEvents.GetSensorInfoEvent(curve_GetSensorInfo);
      curve.SetSettingsToManager += new CurveViewEvents.SetSettingsToManagerEvent(curve_SetSettingsToManager);
      curve.GetCurrentShot += new CurveViewEvents.GetCurrentShotEvent(curve_GetCurrentShot);
      curve.GetState += new CurveViewEvents.GetStateEvent(curve_GetState);
      curve.GetServiceRecordState += new CurveViewEvents.GetServiceRecordStateEvent(curve_GetServiceRecordState);
      curve.GetShotIsFromFile += new CurveViewEvents.GetShotIsFromFileEvent(curve_GetShotIsFromFile);
      curve.GetMode += new CurveViewEvents.GetModeEvent(curve_GetMode);
      curve.GetFileName += new CurveViewEvents.GetFileNameEvent(curve_GetFileName);
      curve.PrintDocument += new CurveViewEvents.PrintDocumentEvent(curve_PrintDocument);
      curve.EchodataActive += new CurveViewEvents.EchodataActiveEvent(curve_EchodataActive);
      curve.ResolutionChanged += new CurveViewEvents.ResolutionChangedEvent(curve_ResolutionChanged);
      curve.ExtendedRangeActive += new CurveViewEvents.ExtendedRangeActiveEvent(curve_ExtendedRangeActive);
      curve.SetComment += new CurveViewEvents.SetCommentEvent(curve_SetComment);
      curve.GetComment += new CurveViewEvents.GetCommentEvent(curve_GetComment);
      curve.FileIsTemporary += new CurveViewEvents.FileIsTemporaryEvent(curve_FileIsTemporary);
      curve.SelectedEchoDataIdNo += new CurveViewEvents.SelectedEchoDataIdNoEvent(curve_SelectedEchoDataIdNo);
      curve.ShowEchoTable += new CurveViewEvents.ShowEchoTableEvent(curve_ShowEchoTable);
      curve.GetViewerSettings += new CurveViewEvents.GetViewerSettingsEvent(curve_GetViewerSettings);
      // Dictionary is assigned before SetLocalizedText is called at the end of initPage.
      curve.Dictionary = arg.Dictionary;
      curve.Context = arg.Context;

      // The shot is built locally and only reaches the viewer through SetEchoShot; the page keeps
      // no reference to it.
      EchoShot es = new EchoShot();
      esi = new EchoSensorInfo();
      // The sensor info carries the device type, the P3 file format version and the DTM version as
      // formatted by EchoManager.
      esi.DeviceTypeNo = context.DeviceTypeId;
      esi.Version = EchoFileBase.CurrentFileVersionP3;
      esi.DtmVersion = EchoManager.GetFormatedDtmVersion(arg.Context.DtmVersion);
      esi.Version = EchoFileBase.CurrentFileVersionP3;

      var ec = devData.GetVariable("EchoCurve").ValueStr;
      var str = ec.Split('#');

      // The device's FalseSignalSuppression string is placed in the FalseSignalCurveP3 slot, which is
      // the curve the viewer shows on this page.
      es.Items[(int)EchoShot.EchoShotItems.FalseSignalCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.FalseSignalCurveP3, devData.GetVariable("FalseSignalSuppression").ValueStr);
      // Only the false-signal curve and Pon_Verz are filled in here; the range search below also
      // looks at other curve slots and skips any that yield null.
      es.Items[(int)EchoShot.EchoShotItems.Pon_Verz] = new EchoShotItem(EchoShot.EchoShotItems.Pon_Verz, "0");

      // Range search: MB_Start starts at 0 and can only decrease, taking -XOffset when that is
      // smaller, while mb_end starts at 1 and takes the largest BereichseingrenzungEnd. Example: a
      // curve with XOffset 0.5 and end 12.3 gives MB_Start -0.5 and mb_end 12.3; with no curve
      // data the range stays 0 to 1.
      es.MB_Start = 0.0;
      double mb_end = 1;
      CurveDataP3 cd = (CurveDataP3)es.GetItemData((int)EchoShot.EchoShotItems.FalseSignalCurveP3);
      if (cd != null) {
        if (cd.BereichseingrenzungEnd > mb_end) mb_end = cd.BereichseingrenzungEnd;
        if (-cd.XOffset < es.MB_Start) es.MB_Start = -cd.XOffset;
      }
      // Same rule for the baseline voltage curve; each block only widens the range found so far.
      cd = (CurveDataP3)es.GetItemData((int)EchoShot.EchoShotItems.BaselineCurveP3Volt);
      if (cd != null) {
        if (cd.BereichseingrenzungEnd > mb_end) mb_end = cd.BereichseingrenzungEnd;
        if (-cd.XOffset < es.MB_Start) es.MB_Start = -cd.XOffset;
      }
      // Same rule for the echo curve.
      cd = (CurveDataP3)es.GetItemData((int)EchoShot.EchoShotItems.EchoCurveP3);
      if (cd != null) {
        if (cd.BereichseingrenzungEnd > mb_end) mb_end = cd.BereichseingrenzungEnd;
        if (-cd.XOffset < es.MB_Start) es.MB_Start = -cd.XOffset;
      }
      // Same rule for the difference-baseline voltage curve.
      cd = (CurveDataP3)es.GetItemData((int)EchoShot.EchoShotItems.DifferenceBaselineCurveP3Volt);
      if (cd != null) {
        if (cd.BereichseingrenzungEnd > mb_end) mb_end = cd.BereichseingrenzungEnd;
        if (-cd.XOffset < es.MB_Start) es.MB_Start = -cd.XOffset;
      }
      esi.Version = EchoFileBase.CurrentFileVersionP3;
      // Max_dB is stored as a string, like the other shot and sensor values.
      esi.Max_dB = "150";
      // mb_end becomes the Messbereich item via double.ToString, which formats with the current
      // culture, so 12.3 can become "12,3".
      es.Items[(int)EchoShot.EchoShotItems.Messbereich] = new EchoShotItem(EchoShot.EchoShotItems.Messbereich, mb_end.ToString());

      // The viewer gets its final mode, then the sensor info, the shot and its localized texts;
      // onDataChanged then notifies the page base of the new state.
      curve.Mode(CurveViewEvents.CurveViewMode.DTM_SIL_Assist);
      curve.SetSensorInfo(esi);
      curve.SetEchoShot(es);
      curve.SetLocalizedText();
      onDataChanged();
      return true;
    }

    /// <summary>
    /// Callback Events.
    /// </summary>
    /// <param name="messageType"></param>
    /// <param name="messageData"></param>
    public override string CallbackMessage(string messageType, object messageData) {
      // Only results of the P4 locking job (read, lock, unlock) are handled. Every other message
      // is ignored, and the method returns "1" in all cases.
      if (messageData is CommServiceResult) {
        CommServiceResult csr = messageData as CommServiceResult;
        // The job type is compared by the enum member's name as a string.
        if (csr.JobType == CommJob.JobTypes.lockingP4.ToString()) {
          // Success == 1 marks a completed communication job; the locking outcome itself is in the
          // CsrLocking specific data.
          if (csr.Success == 1) {
            CsrLocking csrLocking = csr.SpecificData as CsrLocking;
            // A successful lock finishes the asynchronous action with true; a refused lock shows a
            // message first and finishes with false.
            if (csrLocking.Success) {
              onAsyncActionFinished(true);
            } else {
              arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("DevC_sId_170315_153817"));
              onAsyncActionFinished(false);
            }
          } else {
            // When the communication job itself fails, only the message box is shown;
            // onAsyncActionFinished is not called on this path.
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("104"));
          }
        }
      }

      return "1";
    }

    /// <summary>
    /// Async Start Job.
    /// This gets invoked by the DTM core. Do not call.
    /// </summary>
    public override bool StartAsynchronousAction() {
      // The page starts no asynchronous job of its own and reports false.
      return false;
    }

    /// <summary>
    /// This gets invoked by the page. You can pass a info string.
    /// </summary>
    /// <param name="info"></param>
    public override bool StartAsynchronousAction(string info) {
      // "cancel" and any other info string both return false.
      if (info == "cancel") {
        return false;
      } else {
        return false;
      }
    }

    #region Interface
    /// <summary>
    /// Moving the selection raises CheckedChanged on both buttons, one unchecking and one checking,
    /// so this runs twice. Each run reads radioYes.Checked, so the final value is 1 for yes and 2
    /// for no whichever event comes last.
    /// </summary>
    private void radio_CheckedChanged(object sender, EventArgs e) {
      if (radioYes.Checked) this.arg.Variables.GetVariable("SetupAssist_FalseSignalCheck").ValueInt = 1;
      else this.arg.Variables.GetVariable("SetupAssist_FalseSignalCheck").ValueInt = 2;

      // Lifts the block set in initPage; it is never set again on this page, so any answer lets
      // the user continue.
      navigator.BlockStepForward = false;
      onDataChanged();
    }
    #endregion

    public void NewEchoData(EchoShot newShot) {

    }

    public void CurveProgress(double progress) {
    }

    #region Echo Curve
    private void curve_StartRecord() {

    }

    private void curve_StopRecord() {

    }

    /// <summary>
    /// Returning false reports that no move to another shot happened; the page holds a single shot.
    /// </summary>
    private bool curve_LastShot() {
      bool retVal = false;

      return retVal;
    }

    private bool curve_PreviousShot() {
      bool retVal = false;

      return retVal;
    }

    private bool curve_NextShot() {
      bool retVal = false;

      return retVal;
    }

    private bool curve_FirstShot() {
      bool retVal = false;

      return retVal;
    }

    private void curve_SetCurrentIndex(int currentIndex) {

    }

    /// <summary>
    /// Index 0 and a count of 1 tell the viewer there is exactly one shot and it is the current
    /// one.
    /// </summary>
    private int curve_GetCurrentIndex() {
      int retVal = 0;

      return retVal;
    }

    private int curve_GetNumberOfShots() {
      int retVal = 1;

      return retVal;
    }

    private void curve_EchoCurveSelected(bool bSelected) {
    }

    private void curve_EchoCurveLogSelected(bool bSelected) {
    }

    private void curve_DetectionCurveSelected(bool bSelected) {
    }

    private void curve_RawCurveSelected(bool bSelected) {
    }

    private void curve_DifferenceBaselineCurveSelected(bool bSelected) {
    }

    private void curve_BaselineCurveSelected(bool bSelected) {
    }

    private void curve_RawCurveVoltCurveSelected(bool bSelected) {
    }

    private void curve_DetectionVoltCurveSelected(bool bSelected) {
    }

    private void curve_ErrorCurveSelected(bool bSelected) {
    }

    private string curve_OpenFile() {
      string retVal = "";

      return retVal;
    }

    private string curve_SaveFile() {
      string retVal = "";

      return retVal;
    }

    /// <summary>
    /// Sensor info reaches the viewer through SetSensorInfo in initPage; this callback returns
    /// null.
    /// </summary>
    private EchoSensorInfo curve_GetSensorInfo() {
      EchoSensorInfo si = null;

      return si;
    }

    private void curve_SetSettingsToManager(ViewerSettings vs) {
    }

    /// <summary>
    /// Returns a new empty shot each time, not the shot passed in initPage.
    /// </summary>
    private EchoShot curve_GetCurrentShot() {
      EchoShot es = new EchoShot();

      return es;
    }

    /// <summary>
    /// The viewer is told the echo manager is Disabled, so it does not see an active recording
    /// state from this page.
    /// </summary>
    private EchoManager.States curve_GetState() {
      EchoManager.States retVal = EchoManager.States.Disabled;

      return retVal;
    }

    private EchoManager.ServiceRecordStates curve_GetServiceRecordState() {
      EchoManager.ServiceRecordStates state = EchoManager.ServiceRecordStates.Recording;

      return state;
    }

    private bool curve_GetShotIsFromFile() {
      bool retVal = false;

      return retVal;
    }

    private EchoManager.Modes curve_GetMode() {
      EchoManager.Modes retVal = EchoManager.Modes.Default;

      return retVal;
    }

    private string curve_GetFileName() {
      string retVal = "";

      return retVal;
    }

    /// <summary>
    /// Unlike Fnt and the colour properties, this setter does not check curve for null, so it needs
    /// initPage to have run and Dispose not to have run.
    /// </summary>
    public int Progress {
      set {
        curve.Progress = value;
      }
    }

    private bool curve_PrintDocument(Bitmap img, string date, string filename, string shotNr, string[,] Echodata, string[,] StoerEchodata, string Note, DeviceDocumentation.PrintDetails details) {
      bool success = false;


      return success;
    }

    private void curve_EchodataActive(bool bSelected) {
    }

    private void curve_ResolutionChanged(int iNewResolution) {
    }

    private void curve_ExtendedRangeActive(bool bSelected) {
    }

    private string curve_NewFile() {
      string retVal = "";

      return retVal;
    }

    /// <summary>
    /// Without a viewer the getter returns null and the setter does nothing.
    /// </summary>
    public Font Fnt {
      get {
        if (curve != null)
          return curve.Fnt;
        else
          return null;
      }
      set {
        if (curve != null)
          curve.Fnt = value;
      }
    }

    /// <summary>
    /// Without a viewer the getter falls back to yellow and the setter does nothing.
    /// </summary>
    public Color BarColor {
      get {
        if (curve != null)
          return curve.BarColor;
        else
          return Color.Yellow;
      }
      set {
        if (curve != null)
          curve.BarColor = value;
      }
    }

    /// <summary>
    /// Without a viewer the getter falls back to black and the setter does nothing.
    /// </summary>
    public Color TextColor {
      get {
        if (curve != null)
          return curve.TextColor;
        else
          return Color.Black;
      }
      set {
        if (curve != null)
          curve.TextColor = value;
      }
    }

    private void curve_SetComment(string sComment) {

    }

    private string curve_GetComment() {
      string retVal = "";

      return retVal;
    }

    /// <summary>
    /// Files are never reported as temporary.
    /// </summary>
    private bool curve_FileIsTemporary() {
      return false;
    }

    private void curve_SelectedEchoDataIdNo(int iIdNo) {
    }

    public void SetSelectedEchoDataIdNo(int iIdNo) {

    }

    private void echoDataPage1_SelectedEchoDataIdNo(int iIdNo) {

    }

    public void HideTable() {

    }

    public void ShowTable() {

    }

    /// <summary>
    /// Routes the viewer's request to ShowTable or HideTable; both are empty in this class, so the
    /// request has no visible effect.
    /// </summary>
    private void curve_ShowEchoTable(bool show) {
      if (show) {
        ShowTable();
      } else {
        HideTable();
      }
    }


    /// <summary>
    /// A new default ViewerSettings is returned on every call; nothing is cached.
    /// </summary>
    private ViewerSettings curve_GetViewerSettings() {
      return new ViewerSettings();
    }
    #endregion

    /// <summary>
    /// The viewer is detached and disposed whether or not disposing is true; setting curve to null
    /// afterwards makes the property getters return their defaults. Designer components are
    /// released only when disposing is true, and base.Dispose runs last.
    /// </summary>
    protected override void Dispose(bool disposing) {

      if (curve != null) {
        // Echo curve events
        curve.StartRecord -= new CurveViewEvents.StartRecordEvent(curve_StartRecord);
        curve.StopRecord -= new CurveViewEvents.StopRecordEvent(curve_StopRecord);
        curve.LastShot -= new CurveViewEvents.LastShotEvent(curve_LastShot);
        curve.PreviousShot -= new CurveViewEvents.PreviousShotEvent(curve_PreviousShot);
        curve.NextShot -= new CurveViewEvents.NextShotEvent(curve_NextShot);
        curve.FirstShot -= new CurveViewEvents.FirstShotEvent(curve_FirstShot);
        curve.SetCurrentIndex -= new CurveViewEvents.SetCurrentIndexEvent(curve_SetCurrentIndex);
        curve.GetCurrentIndex -= new CurveViewEvents.GetCurrentIndexEvent(curve_GetCurrentIndex);
        curve.GetNumberOfShots -= new CurveViewEvents.GetNumberOfShotsEvent(curve_GetNumberOfShots);
        curve.EchoCurveSelected -= new CurveViewEvents.EchoCurveSelectedEvent(curve_EchoCurveSelected);
        curve.EchoCurveLogSelected -= new CurveViewEvents.EchoCurveLogSelectedEvent(curve_EchoCurveLogSelected);
        curve.DetectionCurveSelected -= new CurveViewEvents.DetectionCurveSelectedEvent(curve_DetectionCurveSelected);
        curve.ErrorCurveSelected -= new CurveViewEvents.ErrorCurveSelectedEvent(curve_ErrorCurveSelected);
        curve.RawCurveSelected -= new CurveViewEvents.RawCurveSelectedEvent(curve_RawCurveSelected);
        curve.OpenFile -= new CurveViewEvents.OpenFileEvent(curve_OpenFile);
        curve.SaveFile -= new CurveViewEvents.SaveFileEvent(curve_SaveFile);
        curve.NewFile -= new CurveViewEvents.NewFileEvent(curve_NewFile);
        curve.GetSensorInfo -= new CurveViewEvents.GetSensorInfoEvent(curve_GetSensorInfo);
        curve.SetSettingsToManager -= new CurveViewEvents.SetSettingsToManagerEvent(curve_SetSettingsToManager);
        curve.GetCurrentShot -= new CurveViewEvents.GetCurrentShotEvent(curve_GetCurrentShot);
        curve.GetState -= new CurveViewEvents.GetStateEvent(curve_GetState);
        curve.GetServiceRecordState -= new CurveViewEvents.GetServiceRecordStateEvent(curve_GetServiceRecordState);
        curve.GetShotIsFromFile -= new CurveViewEvents.GetShotIsFromFileEvent(curve_GetShotIsFromFile);
        curve.GetMode -= new CurveViewEvents.GetModeEvent(curve_GetMode);
        curve.GetFileName -= new CurveViewEvents.GetFileNameEvent(curve_GetFileName);
        curve.PrintDocument -= new CurveViewEvents.PrintDocumentEvent(curve_PrintDocument);
        curve.EchodataActive -= new CurveViewEvents.EchodataActiveEvent(curve_EchodataActive);
        curve.ResolutionChanged -= new CurveViewEvents.ResolutionChangedEvent(curve_ResolutionChanged);
        curve.ExtendedRangeActive -= new CurveViewEvents.ExtendedRangeActiveEvent(curve_ExtendedRangeActive);
        curve.SetComment -= new CurveViewEvents.SetCommentEvent(curve_SetComment);
        curve.GetComment -= new CurveViewEvents.GetCommentEvent(curve_GetComment);
        curve.FileIsTemporary -= new CurveViewEvents.FileIsTemporaryEvent(curve_FileIsTemporary);
        curve.SelectedEchoDataIdNo -= new CurveViewEvents.SelectedEchoDataIdNoEvent(curve_SelectedEchoDataIdNo);
        curve.ShowEchoTable -= new CurveViewEvents.ShowEchoTableEvent(curve_ShowEchoTable);
        curve.Dispose();
        curve = null;
      }
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.lblRadio = new System.Windows.Forms.Label();
      this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
      this.radioNo = new System.Windows.Forms.RadioButton();
      this.radioYes = new System.Windows.Forms.RadioButton();
      this.panelPicture.SuspendLayout();
      this.panelEdit.SuspendLayout();
      this.panelHeader.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelEdit
      // 
      this.panelEdit.Controls.Add(this.lblRadio);
      this.panelEdit.Controls.Add(this.sgNote1);
      this.panelEdit.Controls.Add(this.radioNo);
      this.panelEdit.Controls.Add(this.radioYes);
      this.panelEdit.Location = new System.Drawing.Point(0, 232);
      this.panelEdit.Size = new System.Drawing.Size(592, 152);
      // 
      // lblRadio
      // 
      this.lblRadio.Location = new System.Drawing.Point(45, 80);
      this.lblRadio.Name = "lblRadio";
      this.lblRadio.Size = new System.Drawing.Size(518, 32);
      this.lblRadio.TabIndex = 27;
      this.lblRadio.Text = "Label";
      // 
      // sgNote1
      // 
      this.sgNote1.BlockNo = null;
      this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.NoError;
      this.sgNote1.HelpLink = null;
      this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
      this.sgNote1.Label = "Text";
      this.sgNote1.Location = new System.Drawing.Point(14, 19);
      this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.UnDef;
      this.sgNote1.MeasValueStatusSymbolInfo = "";
      this.sgNote1.Name = "sgNote1";
      this.sgNote1.Size = new System.Drawing.Size(562, 58);
      this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.Data;
      this.sgNote1.TabIndex = 26;
      this.sgNote1.ToolTip = null;
      this.sgNote1.ToolTipStatus = null;
      this.sgNote1.UseAutoLabelHeight = false;
      // 
      // radioNo
      // 
      this.radioNo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.radioNo.Location = new System.Drawing.Point(147, 115);
      this.radioNo.Name = "radioNo";
      this.radioNo.Size = new System.Drawing.Size(60, 18);
      this.radioNo.TabIndex = 25;
      this.radioNo.TabStop = true;
      this.radioNo.Text = "Nein";
      this.radioNo.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
      // 
      // radioYes
      // 
      this.radioYes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.radioYes.Location = new System.Drawing.Point(91, 115);
      this.radioYes.Name = "radioYes";
      this.radioYes.Size = new System.Drawing.Size(50, 18);
      this.radioYes.TabIndex = 24;
      this.radioYes.Text = "Ja";
      this.radioYes.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
      // 
      // LockSilSetupFalseSignalP4
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "LockSilSetupFalseSignalP4";
      this.panelPicture.ResumeLayout(false);
      this.panelEdit.ResumeLayout(false);
      this.panelHeader.ResumeLayout(false);
      this.panelHeader.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
