/*
 * Nests in one class the enum of modes a curve view runs in and the delegate types it uses towards
 * its owner. Delegates that return a value let the view pull shots, indices, file names and
 * manager state. The void ones with a bool push the new state of a curve or option check box, and
 * the other void ones report speed, unit, resolution or file changes. CurveViewP3 holds fields of
 * these types and checks each for null before calling it.
 */
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
  /// <summary>
  /// The events a curve view (ICurveViewBase) raises towards its owner, and the modes it runs in.
  /// </summary>
  public class CurveViewEvents
  {
    public enum CurveViewMode
    {
      DTM,
      MultiViewer,
      /// <summary>
      /// An alias with MultiViewer's value 1, so the two names compare equal; DTM_SIL_Assist
      /// continues from it with 2, then DTM_Comparison 3 and DTM_Storage 4.
      /// </summary>
      CurveViewMode_Echo = MultiViewer,
      DTM_SIL_Assist,
      DTM_Comparison,
      DTM_Storage
    }

    public delegate void StartRecordEvent();
    public delegate void StopRecordEvent();
    /// <summary>
    /// The shot moves return whether they moved; playback in CurveViewP3 stops as soon as NextShot
    /// returns false.
    /// </summary>
    public delegate bool FirstShotEvent();
    public delegate bool PreviousShotEvent();
    public delegate bool NextShotEvent();
    public delegate bool LastShotEvent();
    /// <summary>
    /// Indices are zero-based; the view shows the index plus one as the shot number.
    /// </summary>
    public delegate void SetCurrentIndexEvent(int currentIndex);
    public delegate int GetCurrentIndexEvent();
    public delegate int GetNumberOfShotsEvent();
    public delegate void EchoCurveSelectedEvent(bool bSelected);
    public delegate void DetectionCurveSelectedEvent(bool bSelected);
    public delegate void ErrorCurveSelectedEvent(bool bSelected);
    public delegate void EchoCurveLogSelectedEvent(bool bSelected);
    public delegate void RawCurveSelectedEvent(bool bSelected);
    public delegate void BaselineCurveSelectedEvent(bool bSelected);
    public delegate void DifferenceBaselineCurveSelectedEvent(bool bSelected);
    public delegate void RawCurveVoltCurveSelectedEvent(bool bSelected);
    public delegate void EchoCurveComparisonSelectedEvent(bool bSelected);
    public delegate void DetectionVoltCurveSelectedEvent(bool bSelected);
    /// <summary>
    /// Raised by both SIL function test check boxes with only the box's new state, so the receiver
    /// cannot tell which box changed.
    /// </summary>
    public delegate void SilFunctionTestCurveSelected(bool bSelected);
    public delegate void OverfillSelectedEvent(bool bSelected);
    public delegate void ShowEchoEvent(EchodatenType edt);
    public delegate void ShowEchoP3Event(EchosDataP3 edtP3);
    /// <summary>
    /// The file delegates return the chosen path; CurveViewP3 treats null or empty as nothing
    /// chosen.
    /// </summary>
    public delegate string OpenFileEvent();
    public delegate string SaveFileEvent();
    public delegate string NewFileEvent();
    public delegate EchoSensorInfo GetSensorInfoEvent();
    public delegate void SetSettingsToManagerEvent(ViewerSettings vs);
    public delegate EchoShot GetCurrentShotEvent();
    public delegate EchoManager.Modes GetModeEvent();
    public delegate EchoManager.States GetStateEvent();
    public delegate EchoManager.ServiceRecordStates GetServiceRecordStateEvent();
    public delegate bool GetShotIsFromFileEvent();
    public delegate string GetFileNameEvent();
    public delegate void NewSpeedEvent(int iSpeed);
    /// <summary>
    /// CurveViewP3 passes echo tables of 7 and 4 columns and disposes img once the call returns, so
    /// a handler must finish with the picture before it returns.
    /// </summary>
    public delegate bool PrintDocumentEvent(Bitmap img, string date, string filename, string shotNr, string[,] Echodata, string[,] StoerEchodata, string Note, PrintDetails details);
    /// <summary>
    /// CurveViewP3 sends 1 for high resolution and 0 for normal.
    /// </summary>
    public delegate void ResolutionChangedEvent(int iNewResolution);
    public delegate void EchodataActiveEvent(bool bSelected);
    public delegate void ExtendedRangeActiveEvent(bool bSelected);
    public delegate void SetCommentEvent(string sComment);
    public delegate string GetCommentEvent();
    public delegate void NewFileLoadedEvent(string sFileName);
    public delegate bool FileIsTemporaryEvent();
    public delegate void SelectedEchoDataIdNoEvent(int iIdNo);
    public delegate void UnitChangedEvent(int iUnitId);
    public delegate void GetSavedCurvesFromDeviceEvent();
    public delegate bool GetIsEchocurveLoadedFromDeviceEvent();
    public delegate void ShowEchoTableEvent(bool show);
    public delegate ViewerSettings GetViewerSettingsEvent();
  }
}
