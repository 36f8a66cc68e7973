/*
 * Declares the contract between an echo-curve viewer and the code that hosts it. Events carry user
 * actions and data requests out of the view, and methods and properties let the host push shots,
 * sensor info, state, settings and display options into it. Every outward call uses a delegate
 * type nested in CurveViewEvents. Text, context and some flags are injected through write-only
 * properties.
 */
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
  public interface ICurveViewBase
  {
    /// <summary>
    /// Recording and shot-navigation requests that the view raises for its subscriber to carry out.
    /// </summary>
    event CurveViewEvents.StartRecordEvent StartRecord;
    event CurveViewEvents.StopRecordEvent StopRecord;
    event CurveViewEvents.FirstShotEvent FirstShot;
    event CurveViewEvents.PreviousShotEvent PreviousShot;
    event CurveViewEvents.NextShotEvent NextShot;
    event CurveViewEvents.LastShotEvent LastShot;
    event CurveViewEvents.SetCurrentIndexEvent SetCurrentIndex;
    /// <summary>
    /// The Get... events use delegate types from CurveViewEvents, so whatever they return is fixed
    /// by those signatures, and a handler must match each one exactly.
    /// </summary>
    event CurveViewEvents.GetCurrentIndexEvent GetCurrentIndex;
    event CurveViewEvents.GetNumberOfShotsEvent GetNumberOfShots;
    /// <summary>
    /// There is one event per selectable curve kind, each with its own delegate type, so a
    /// subscriber attaches to a specific kind rather than to a shared selection event.
    /// </summary>
    event CurveViewEvents.EchoCurveSelectedEvent EchoCurveSelected;
    event CurveViewEvents.DetectionCurveSelectedEvent DetectionCurveSelected;
    event CurveViewEvents.ErrorCurveSelectedEvent ErrorCurveSelected;
    event CurveViewEvents.EchoCurveLogSelectedEvent EchoCurveLogSelected;
    event CurveViewEvents.RawCurveSelectedEvent RawCurveSelected;
    event CurveViewEvents.BaselineCurveSelectedEvent BaselineCurveSelected;
    event CurveViewEvents.DifferenceBaselineCurveSelectedEvent DifferenceBaselineCurveSelected;
    event CurveViewEvents.RawCurveVoltCurveSelectedEvent RawCurveVoltCurveSelected;
    event CurveViewEvents.EchoCurveComparisonSelectedEvent EchoCurveComparisonSelected;
    event CurveViewEvents.DetectionVoltCurveSelectedEvent DetectionVoltCurveSelected;
    event CurveViewEvents.SilFunctionTestCurveSelected SilFunctionTestCurveSelected;
    event CurveViewEvents.OverfillSelectedEvent OverfillSelected;

    event CurveViewEvents.ShowEchoEvent ShowEcho;
    event CurveViewEvents.ShowEchoP3Event ShowEchoP3;
    event CurveViewEvents.OpenFileEvent OpenFile;
    event CurveViewEvents.SaveFileEvent SaveFile;
    event CurveViewEvents.NewFileEvent NewFile;
    event CurveViewEvents.GetSensorInfoEvent GetSensorInfo;
    event CurveViewEvents.SetSettingsToManagerEvent SetSettingsToManager;
    event CurveViewEvents.GetCurrentShotEvent GetCurrentShot;
    event CurveViewEvents.GetModeEvent GetMode;
    event CurveViewEvents.GetStateEvent GetState;
    event CurveViewEvents.GetServiceRecordStateEvent GetServiceRecordState;
    event CurveViewEvents.GetShotIsFromFileEvent GetShotIsFromFile;
    event CurveViewEvents.GetFileNameEvent GetFileName;
    event CurveViewEvents.NewSpeedEvent NewSpeed;
    event CurveViewEvents.PrintDocumentEvent PrintDocument;
    event CurveViewEvents.ResolutionChangedEvent ResolutionChanged;
    event CurveViewEvents.EchodataActiveEvent EchodataActive;
    event CurveViewEvents.ExtendedRangeActiveEvent ExtendedRangeActive;
    event CurveViewEvents.SetCommentEvent SetComment;
    event CurveViewEvents.GetCommentEvent GetComment;
    event CurveViewEvents.NewFileLoadedEvent NewFileLoaded;
    event CurveViewEvents.FileIsTemporaryEvent FileIsTemporary;
    event CurveViewEvents.SelectedEchoDataIdNoEvent SelectedEchoDataIdNo;
    event CurveViewEvents.UnitChangedEvent UnitChanged;
    event CurveViewEvents.GetSavedCurvesFromDeviceEvent GetSavedCurvesFromDevice;
    event CurveViewEvents.GetIsEchocurveLoadedFromDeviceEvent GetIsEchocurveLoadedFromDevice;
    // table support
    event CurveViewEvents.ShowEchoTableEvent ShowEchoTable;
    event CurveViewEvents.GetViewerSettingsEvent GetViewerSettings;

    /// <summary>
    /// From here on are the calls the host makes into the view.
    /// </summary>
    void AddInit();
    void Mode(CurveViewEvents.CurveViewMode eMode);
    void SetEchoShot(EchoShot esNew);
    void SetSensorInfo(EchoSensorInfo esiNew);
    /// <summary>
    /// This overload adds a flag for whether the sensor info comes with new echo data, and the
    /// one-argument form leaves that choice to the implementation.
    /// </summary>
    void SetSensorInfo(EchoSensorInfo esiNew, bool bNewEchodata);
    /// <summary>
    /// The recording state, the service-record state and the from-file flag arrive together in one
    /// call rather than separately.
    /// </summary>
    void NewState(EchoManager.States state, EchoManager.ServiceRecordStates serviceState, bool bShotLoadedFromFile);
    void RestoreSettings(ViewerSettings vs);
    /// <summary>
    /// Saving takes a plain string, while restoring takes a ViewerSettings object.
    /// </summary>
    void SaveSettings(string s);

    string FileName { get; set; }
    /// <summary>
    /// This property is write-only, so the host can report progress but cannot read it back through
    /// this interface.
    /// </summary>
    int Progress { set; }
    double ShowDistanceBegin { get; set; }
    double ShowDistanceEnd { get; set; }
    double ShowAmplitudeBegin { get; set; }
    double ShowAmplitudeEnd { get; set; }
    /// <summary>
    /// The unit names are read-only here, unlike the bound properties above.
    /// </summary>
    string ShowDistanceUnit { get; }
    string ShowAmplitudeUnit { get; }

    void SetPlaySpeed(int iSpeed);
    void Release();

    TextProvider Dictionary { set; }
    DtmContext Context { set; }
    /// <summary>
    /// SetLocalizedText takes no arguments, so the text it applies has to come from state already
    /// set on the view, such as Dictionary.
    /// </summary>
    void SetLocalizedText();

    Font Fnt { get; set; }
    Color BarColor { get; set; }
    Color TextColor { get; set; }

    int UnitId { get; set; }
    bool BNewFile { set; }

    void RefreshPicture();
    System.Windows.Forms.HelpProvider helpProvider { get; set; }
    void ShowFalseSignal();
    void SetStartOptions();
    void SetStartOptions(bool bStoersignal);
    void PrintCurrentView();
    void ZoomSettings();
    /// <summary>
    /// This sets the selection that the SelectedEchoDataIdNo event reports outward.
    /// </summary>
    void SetSelectedEchoDataIdNo(int iIdNo);
  }
}
