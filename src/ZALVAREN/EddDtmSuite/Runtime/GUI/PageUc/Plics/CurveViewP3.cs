/*
 * Hosts an interactive echo-curve viewer as a WinForms user control that also acts as an
 * application-wide message filter. The fields hold start/end ranges per axis for the shown,
 * backed-up, picture and unzoom views, plus cached plot images, per-curve visibility flags and
 * texts, and layout offsets. The events pass recording, shot navigation, file handling and curve
 * selection requests out to whatever host subscribes. The constructor must run InitializeComponent
 * first, because it then measures child controls against panelBitmap to store the offsets used for
 * resizing, and it registers the message filter. Dispose unregisters that filter and frees the
 * cached images before calling the base class.
 */
#region Using-Directives

using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Text;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
	/// <summary>
	/// CurveViewP3 anzeigen.
	/// </summary>
	public partial class CurveViewP3 : System.Windows.Forms.UserControl, ICurveViewBase, IMessageFilter
	{
		#region Variable declaration

		#region shared constants

		/// <summary>Key down message.</summary>
		private const int WM_KEYDOWN = 0x100;
		/// <summary> Key up message.</summary>
		private const int WM_KEYUP = 0x101;

		#endregion

		#region private fields

		private Graphics gr;

		/// <summary>
		/// Created during field initialisation, so a helper instance already exists before the
		/// constructor body and InitializeComponent run.
		/// </summary>
		private VisibleControlsHelper helper = new VisibleControlsHelper();
		
		private Point			pStart;
		private Point			pShifted;

		/// <summary>
		/// Public auto-property with no backing logic here, so it starts false and any caller can
		/// switch it without this class reacting.
		/// </summary>
		public bool IsSilFunctionTestAvailable { get; set; }  

		private Image			img;
		private MouseButtons	clickedButton;
		private MouseButtons	holdButton;
		private bool			dblClk;
		private bool			bShiftModus;
		private Cursor			defaultCursor;
		private Cursor			handMove; 
		private Cursor			handArrow;

		private Image				imgBitmap;
		private Image				imgX;
		private Image				imgY;
		private Image				imgDist;
		private Image				imgSaved;
		private bool				bPosChanged;
		private Image				imgGrid;
		private Image				imgMinMax;
		
		/// <summary>
		/// Show and Back have no initialisers, so each of their start/end values is 0 until
		/// assigned; only the Pic and Unzoom pairs below carry non-zero defaults.
		/// </summary>
		private float				fStartXShow;
		private float				fEndXShow;
		private float				fStartYShow;
		private float				fEndYShow;
		private float				fStartXBack;
		private float				fEndXBack;
		private float				fStartYBack;
		private float				fEndYBack;
		/// <summary>
		/// Initial picture range is 0 to 20 on the X axis and 0 to 120 on the Y axis, and the Y
		/// unzoom pair below starts at the same 0 to 120, so an unzoom before any other assignment
		/// returns to the starting vertical range.
		/// </summary>
		private float				fStartXPic			= 0;
		private float				fEndXPic			= 20;
		private float				fStartYPic			= 0;
		private float				fEndYPic			= 120;
		private float				fStartYUnzoom		= 0;
		private float				fEndYUnzoom			= 120;
		/// <summary>
		/// Not initialised here; the constructor sets it to true as its last step, so it reads
		/// false only while InitializeComponent and the offset measurements run.
		/// </summary>
		private bool				bUnzoomToFirstCurve;
		
		private EchoCurveViewer		ecv;
		private EchoPictureInfo		epi;
		private EchoShot			es;
		private EchoShot			esSaved;
		
		private int					iSavedCurvesShows;
		/// <summary>
		/// Starts at -1 rather than 0, so the initial value differs from index 0.
		/// </summary>
		private int					iIdNrOfDataToShow	= -1;
		private int					iYPositionOfInfo;
		private int					iXPositionOfLastEcho;
		
		/// <summary>
		/// Boolean and bool are the same type, so these flags behave exactly like the bool flags
		/// that follow; all of them start false.
		/// </summary>
		private Boolean				bBaselineCurveActive			= false;
		private Boolean				bDifferenceBaselineCurveActive	= false;
		private Boolean				bRawCurveVoltActive				= false;
		private Boolean				bDetectionCurveVoltPosActive	= false;
		private Boolean				bDetectionCurveVoltNegActive	= false;
		private Boolean				bSilFunctionTestWithMediumActive = false;
		private Boolean				bSilFunctionTestWithoutMediumActive = false;
		private Boolean				bSilFunctionTestResultVisible = false;

		private bool				bRecordOn;
		private bool				bEchoCurveActive;
		private bool				bDetectionCurveActive;
		private bool				bErrorCurveActive;
		private bool				bEchoCurveLogActive;
		private bool				bRawCurveActive;
		private bool				bEchoCurveComparisonActive;
		private bool				bOverfillActive;
		private bool				bFocusAreaActive;
		
		private bool				bOptionsHighresActive;
		private bool				bOptionsExtendedActive;
		private bool				bOptionsLegendeActive;
		/// <summary>
		/// Readonly with an initialiser of true, so only a constructor can change it, and the
		/// constructor shown leaves it untouched.
		/// </summary>
		private readonly bool		bOptionsEchodataActive = true;
		
		private bool				bEchoDataTableVisible;

		private bool				bNoPaintNow;
		private bool				bNewFile;
		private bool				bInfoOfPointIsVisible;
		private bool				bMouseMoved;
		private bool				bContextmenu;
		private bool				bNoDblClick;
		
		private int					progress;

		/// <summary>
		/// Public mutable field, so other code can overwrite the default of 45 directly without
		/// this class being notified.
		/// </summary>
		public int					iUnitId						= 45;
		
		private EchosDataP3			edtP3;
		private FalseSignalsDataP3	edtFalseSigP3;
		
		private string				sEchoCurveName;
		private string				sDetektionCurveName;
		private string				sFalseSignalCurveName;
		private string				sLogEchoCurveName;
		private string				sRawCurveName;
		private string				sEchoCurveComparisonName;
		private string				sOverfillName;

		private string				sBaselineCurve;
		private string				sDifferenceBaselineCurve;
		private string				sDetectionTresholdCurvePos;
		private string				sDetectionTresholdCurveNeg;
		private string				sSilFunctionTestWithMedium;
		private string				sSilFunctionTestWithoutMedium;

		// Text of CurvePoints during Hold
		private string				sEchoCurveNameHold;
		private string				sDetektionCurveNameHold;
		private string				sFalseSignalCurveNameHold;
		private string				sLogEchoCurveNameHold;
		private string				sRawCurveNameHold;
		private string				sOverfillNameHold;

		private string				sBaselineCurveHold;
		private string				sDifferenceBaselineCurveHold;
		private string				sDetectionTresholdCurvePosHold;
		private string				sDetectionTresholdCurveNegHold;

		private string				sFilenameName;
		private string				sHoldCurveName;

		private System.Drawing.Font fnt;
		private Color				barCol;
		private Color				textCol;
		private Boolean				bOpenWithStoersignalausblendung = false;
		/// <summary>
		/// Starts as a 1 by 1 rectangle at (1, 1) rather than Rectangle.Empty, so it has a non-zero
		/// size before any real frame is assigned.
		/// </summary>
		private	Rectangle			rectFrame = new Rectangle(1, 1, 1, 1);
		/// <summary>
		/// Null until assigned, so any use of it must check for null first.
		/// </summary>
		private Panel				pFrame = null;

		private EchoManager.States			managerState;
		private EchoManager.ServiceRecordStates managerServiceState;
		private bool bShotFromFile;
		private Image imgSilFunctionTestResult;
		private string sSilFunctionTestResult;

		private bool bMBDownOnTB1;
        Point pMosuePosition;

		CurveViewEvents.CurveViewMode eCurveViewMode;

		private TextProvider dictionary;
		private DtmContext context;

		/// <summary>
		/// Wraps the designer button btCurveHold; the constructor creates it and subscribes to its
		/// CheckedChanged event.
		/// </summary>
		private CurveHold cbHold;

		private String lblFileText;

		/// <summary>
		/// Set once in the constructor; the same value results on every OS version that the
		/// constructor checks.
		/// </summary>
		private TextRenderingHint textRenderingHint;

		#region Curveselect

		/// <summary>
		/// One visibility flag per curve-select checkbox, numbered 1 to 7 like the checkboxes, plus
		/// one for the comparison checkbox; all start false.
		/// </summary>
		private Boolean bCheckBoxCurveSel1Visible;
		private Boolean bCheckBoxCurveSel2Visible;
		private Boolean bCheckBoxCurveSel3Visible;
		private Boolean bCheckBoxCurveSel4Visible;
		private Boolean bCheckBoxCurveSel5Visible;
		private Boolean bCheckBoxCurveSel6Visible;
		private Boolean bCheckBoxCurveSel7Visible;
		private Boolean bCheckBoxCurveSelCompVisible;

		private Label labelX;
		private Label labelY;

		private FdtControls.PanelDb panelX;
		private System.Windows.Forms.Button btStop;
		private System.Windows.Forms.Button btPlay;
		private Panel panel2;
		private Button btLast;
		private Button btNext;
		private Button btPrev;
		private Button btFirst;
		private Panel panel1;
		private Button bt100Percent;
		private Button btZoomModus;
		private Button btShiftModus;
		private FdtControls.PanelDb panelDist;
		private FdtControls.PanelDb panelBitmap;
		private VScrollBar vScrollBar1;
		private HScrollBar hScrollBar1;
		private Label lblDatum;
		private Timer timerShowContextMenu;
		private ContextMenu cmPanelBitmap;
		private MenuItem menuItemUnZoom;
		private Timer timerPlay;
		private Panel panelPlayStop;
		private MenuItem miTimeScroll;
		private MenuItem miFile;
		private MenuItem miFileOpen;
		private Panel panelProgress;
		private MenuItem miFilePrint;
		private MenuItem miUnitM;
		private MenuItem miUnitFt;
		private MenuItem miUnit;
		private TrackBar trackBarSelectShotNr;
		private TextBox tbShotNr;
		/// <summary>
		/// Layout offsets are readonly, so they can only be set in a constructor; the one shown
		/// measures them once from the designer layout, and later resizing can only read them.
		/// </summary>
		private readonly int iOffTrackBarSeletShotNrLeft;
		private readonly int iOffTrackBarSeletShotNrWidth;
		private readonly int iOffLabelYLeft;
		private readonly int iOffLabelYTop;
		private readonly int iOffPanelDistLeft;
		private readonly int iOffPanelDistTop;
		private readonly int iOffPanelDistWidth;
		private readonly int iOffVScrollBar1Left;
		private readonly int iOffVScrollBar1Top;
		private readonly int iOffVScrollBar1Height;
		private readonly int iOffPanelYLeft;
		private readonly int iOffPanelYTop;
		private readonly int iOffPanelYHeight;
		private readonly int iOffPanelBitmapLeft;
		private readonly int iOffPanelBitmapTop;
		private readonly int iOffPanelBitmapWidth;
		private readonly int iOffPanelBitmapHeight;
		private readonly int iOffPanelXLeft;
		private readonly int iOffPanelXTop;
		private readonly int iOffPanelXWidth;
		private readonly int iOffLabelXLeft;
		private readonly int iOffLabelXTop;
		private readonly int iOffHScrollBar1Left;
		private readonly int iOffHScrollBar1Top;
		private readonly int iOffHScrollBar1Width;
		private Timer timerNoDblClick;
		private HelpProvider hp;
		private FdtControls.PanelDb panelY;
		private Label lblInfoDevTag;
		private Label lblInfoDevTagVal;
		private Label lblInfoDevName;
		private Label lblInfoDevNameVal;
		private Label lblInfoDevSnVal;
		private Label lblInfoDevSn;
		private Button btInfoOK;
		private Panel panelInfo;
		/// <summary>
		/// The shot track bar minimum is kept as 1 instead of the TrackBar default of 0.
		/// </summary>
		private int iTrackBarMin = 1;
		private Panel panelZoomsettings;
		private Label lblZoomsettings;
		private Button btZoomsettingsCancel;
		private Button btZoomsettingsOK;
		private GroupBox gbZoomsettingsDistance;
		private GroupBox gbZoomsettingsAmplitude;
		private TextBox tbZoomsettingsDistanceFrom;
		private TextBox tbZoomsettingsDistanceTo;
		private TextBox tbZoomsettingsAmplitudeFrom;
		private TextBox tbZoomsettingsAmplitudeTo;
		private Label lblZoomsettingsDistanceFrom;
		private Label lblZoomsettingsDistanceTo;
		private Label lblZoomsettingsAmplitudeFrom;
		private Label lblZoomsettingsAmplitudeTo;
		private MenuItem menuItemZoomSettings;
		private Label lblZoomsettingsDistanceToUnit;
		private Label lblZoomsettingsDistanceFromUnit;
		private Label lblZoomsettingsAmplitudeToUnit;
		private Label lblZoomsettingsAmplitudeFromUnit;
		private Label lblToolTip;
		private Timer timerToolTip;
		private Button buttonKeyControls;
		private MenuItem miLoadFromDevice;
		private MenuItem menuItem1;
		private MenuItem menuItem3;
		private MenuItem menuItem2;
		private Label lblHerkunft;
		private MenuItem miSplitterFocus;
		/// <summary>
		/// Grid start and end both begin at 0, an empty span until something assigns them.
		/// </summary>
		private double dGridStart = 0;
		private double dGridEnd = 0;
		private Panel panelBtLoad;
		private Button btLoadFromDevice;
		private CheckBox checkBoxCurveSel4;
		private CheckBox checkBoxCurveSel3;
		private CheckBox checkBoxCurveSel2;
		private CheckBox checkBoxCurveSel1;
		private Panel panelCurveOptions;
		private CheckBox checkBoxCurveOpt1;
		private CheckBox checkBoxCurveOpt2;
		private CheckBox checkBoxCurveOpt3;
		private CheckBox checkBoxCurveOpt4;
		private CheckBox checkBoxCurveOpt5;
		private Button btCurveHold;
		private Panel panelProgress2;
		private DockedDialog dockedDialogCurveSelectAnchor;
		private RadioButton radioButtonViewPos;
		private RadioButton radioButtonViewNeg;
		private RadioButton radioButtonViewError;
		private CheckBox checkBoxCurveSel5;
		private CheckBox checkBoxCurveSelComp;
		private Panel panelCurveSelectCurve;
		private Panel panelCurveSelectView;
		private Panel panelCurveSelectComp;
		private RadioButton radioButtonViewBasic;
		private RadioButton radioButtonViewFree;
		private Panel panel3;
		private MenuItem miInfo;
		private MenuItem miFileSaveAs;
		private Label labelInfo;
		private CheckBox checkBoxCurveSel7;
		private CheckBox checkBoxCurveSel6;
		private PictureBox pictureBoxSilFunctionTestResult;
		private Label labelSilFunctionTestResult;
		private DockedDialog dockedDialogCurveOptionsAnchor;


		#endregion

		#endregion

		# region Components


		# endregion Components

		#region Events

		/// <summary>
		/// Events for recording and shot navigation; the control raises them so that its subscriber
		/// can act on each request.
		/// </summary>
		public event CurveViewEvents.StopRecordEvent StopRecord;
		public event CurveViewEvents.FirstShotEvent FirstShot;
		public event CurveViewEvents.PreviousShotEvent PreviousShot;
		public event CurveViewEvents.NextShotEvent NextShot;
		public event CurveViewEvents.LastShotEvent LastShot;
		public event CurveViewEvents.SetCurrentIndexEvent SetCurrentIndex;
		public event CurveViewEvents.GetCurrentIndexEvent GetCurrentIndex;
		public event CurveViewEvents.GetNumberOfShotsEvent GetNumberOfShots;

		/// <summary>
		/// Events raised when a curve type is picked in the view.
		/// </summary>
		public event CurveViewEvents.EchoCurveSelectedEvent EchoCurveSelected;
		public event CurveViewEvents.DetectionCurveSelectedEvent DetectionCurveSelected;
		public event CurveViewEvents.ErrorCurveSelectedEvent ErrorCurveSelected;
		public event CurveViewEvents.EchoCurveLogSelectedEvent EchoCurveLogSelected;
		public event CurveViewEvents.RawCurveSelectedEvent RawCurveSelected;
		public event CurveViewEvents.BaselineCurveSelectedEvent BaselineCurveSelected;
		public event CurveViewEvents.DifferenceBaselineCurveSelectedEvent DifferenceBaselineCurveSelected;
		public event CurveViewEvents.RawCurveVoltCurveSelectedEvent RawCurveVoltCurveSelected;
		public event CurveViewEvents.EchoCurveComparisonSelectedEvent EchoCurveComparisonSelected;
		public event CurveViewEvents.DetectionVoltCurveSelectedEvent DetectionVoltCurveSelected;
		public event CurveViewEvents.SilFunctionTestCurveSelected SilFunctionTestCurveSelected;
		public event CurveViewEvents.OverfillSelectedEvent OverfillSelected;

		public event CurveViewEvents.ShowEchoEvent ShowEcho;
		public event CurveViewEvents.ShowEchoP3Event ShowEchoP3;
		public event CurveViewEvents.OpenFileEvent OpenFile;
		public event CurveViewEvents.SaveFileEvent SaveFile;
		public event CurveViewEvents.NewFileEvent NewFile;

		/// <summary>
		/// Events whose names mark them as queries to the host for sensor, shot, mode, state, file
		/// and settings information.
		/// </summary>
		public event CurveViewEvents.GetSensorInfoEvent GetSensorInfo;
		public event CurveViewEvents.SetSettingsToManagerEvent SetSettingsToManager;

		public event CurveViewEvents.GetCurrentShotEvent GetCurrentShot;
		public event CurveViewEvents.GetModeEvent GetMode;
		public event CurveViewEvents.GetStateEvent GetState;
		public event CurveViewEvents.GetServiceRecordStateEvent GetServiceRecordState;
		public event CurveViewEvents.GetShotIsFromFileEvent GetShotIsFromFile;
		public event CurveViewEvents.NewSpeedEvent NewSpeed;
		public event CurveViewEvents.PrintDocumentEvent PrintDocument;
		public event CurveViewEvents.ResolutionChangedEvent ResolutionChanged;
		public event CurveViewEvents.ExtendedRangeActiveEvent ExtendedRangeActive;
		public event CurveViewEvents.SetCommentEvent SetComment;
		public event CurveViewEvents.GetCommentEvent GetComment;
		public event CurveViewEvents.NewFileLoadedEvent NewFileLoaded;
		public event CurveViewEvents.FileIsTemporaryEvent FileIsTemporary;

		public event CurveViewEvents.SelectedEchoDataIdNoEvent SelectedEchoDataIdNo;
		public event CurveViewEvents.UnitChangedEvent UnitChanged;
		public event CurveViewEvents.GetSavedCurvesFromDeviceEvent GetSavedCurvesFromDevice;
		public event CurveViewEvents.GetIsEchocurveLoadedFromDeviceEvent GetIsEchocurveLoadedFromDevice;
		public event CurveViewEvents.ShowEchoTableEvent ShowEchoTable;
		public event CurveViewEvents.GetViewerSettingsEvent GetViewerSettings;
		public event CurveViewEvents.StartRecordEvent StartRecord;
		public event CurveViewEvents.GetFileNameEvent GetFileName;
		public event CurveViewEvents.EchodataActiveEvent EchodataActive;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public CurveViewP3() {

			//
			// Required for Windows.Forms Class Composition Designer support.
			//
			InitializeComponent();

			//
			// Shere context
			//
			context = new DtmContext();
		   
			//
			// Midi Curve Hold button.
			//
			cbHold = new CurveHold(btCurveHold);
			// The handler is attached right after the wrapper is created, so a checked-state
			// change on the hold button goes to cbHold_CheckedChanged from then on.
			cbHold.CheckedChanged		+= cbHold_CheckedChanged;

			//
			// Init label
			//
			lblFileText = "";
			// New controls start in DTM view mode with an empty file label.
			eCurveViewMode = CurveViewEvents.CurveViewMode.DTM;

			// compute some computational constants for faster resizing.
			int iOffsetPanelLeft = panelBitmap.Left;
			int iOffsetPanelRight = panelBitmap.Right;
			int iOffsetPanelTop = panelBitmap.Top;
			int iOffsetPanelBottom = panelBitmap.Bottom;
			int iOffsetPanelWidth = panelBitmap.Width;
			int iOffsetPanelHeight = panelBitmap.Height;
			iOffPanelBitmapLeft = panelBitmap.Left;
			iOffPanelBitmapTop = panelBitmap.Top;
			// Width and height are stored as differences from the control's own size; for example,
			// a 600-pixel control with a 500-pixel panel gives -100, so at 800 pixels the panel
			// would become 700.
			iOffPanelBitmapWidth = panelBitmap.Width - Width;
			iOffPanelBitmapHeight = panelBitmap.Height - Height;
			// Width offsets for the track bar, panelDist, panelX and hScrollBar1 are differences
			// from the panel width, so these children grow and shrink by the same amount as
			// panelBitmap.
			iOffTrackBarSeletShotNrLeft = trackBarSelectShotNr.Left - iOffsetPanelLeft;
			iOffTrackBarSeletShotNrWidth = trackBarSelectShotNr.Width - iOffsetPanelWidth;
			iOffLabelYLeft = labelY.Left - iOffsetPanelLeft;
			iOffLabelYTop = labelY.Top - iOffsetPanelTop;
			iOffPanelDistLeft = panelDist.Left - iOffsetPanelLeft;
			iOffPanelDistTop = panelDist.Top - iOffsetPanelTop;
			iOffPanelDistWidth = panelDist.Width - iOffsetPanelWidth;
			iOffVScrollBar1Left = vScrollBar1.Left - iOffsetPanelLeft;
			iOffVScrollBar1Top = vScrollBar1.Top - iOffsetPanelTop;
			iOffVScrollBar1Height = vScrollBar1.Height - iOffsetPanelHeight;
			iOffPanelYLeft = panelY.Left - iOffsetPanelLeft;
			iOffPanelYTop = panelY.Top - iOffsetPanelTop;
			iOffPanelYHeight = panelY.Height - iOffsetPanelHeight;
			iOffPanelXLeft = panelX.Left - iOffsetPanelLeft;
			// panelX and hScrollBar1 tops are measured from the panel's bottom edge, so they stay
			// the same distance below the plot when its height changes.
			iOffPanelXTop = panelX.Top - iOffsetPanelBottom;
			iOffPanelXWidth = panelX.Width - iOffsetPanelWidth;
			// labelX is measured from the panel's right edge rather than its left, so it keeps its
			// gap to the right side of the plot as the width changes.
			iOffLabelXLeft = labelX.Left - iOffsetPanelRight;
			iOffLabelXTop = labelX.Top - iOffsetPanelBottom;
			iOffHScrollBar1Left = hScrollBar1.Left - iOffsetPanelLeft;
			iOffHScrollBar1Top = hScrollBar1.Top - iOffsetPanelBottom;
			iOffHScrollBar1Width = hScrollBar1.Width - iOffsetPanelWidth;
			// Registers this control with the application's message loop, so its PreFilterMessage
			// sees messages for the whole application, not just this control; Dispose removes it
			// again.
			Application.AddMessageFilter(this);
			#region Windows7-Patch
			//For Windows 7, if Enumeration with FullGridFit, NET writes grid over the letters...stupid, short time patch
			if (Environment.OSVersion.Version.Major >= 6)
			{
				// Version.Major 6 and above covers Windows Vista and later releases.
				textRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
			}
			else
			{
				textRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
			}
			#endregion

			// Set last, after the layout measurements, so the first unzoom goes back to the first
			// curve's range.
			bUnzoomToFirstCurve = true;
		}

		#endregion Constructors


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Removed first so that the application message loop stops calling into the control
			// before any of its resources are released; otherwise the filter list would keep a
			// reference to a disposed control.
			Application.RemoveMessageFilter(this);
			// The cached images are freed outside the disposing check, so they are released on
			// both the Dispose and the finalizer path; each is checked for null because it may
			// never have been created.
			if (img != null)
				img.Dispose();
			if( imgDist != null )
				imgDist.Dispose();
			if( imgGrid != null )
				imgGrid.Dispose();
			if( imgSaved != null )
				imgSaved.Dispose();
			if( imgX != null )
				imgX.Dispose();
			if( imgY != null )
				imgY.Dispose();
			if( imgMinMax != null )
				imgMinMax.Dispose();
			// Other managed components are released only on an explicit Dispose, not from a
			// finalizer.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			// The base class call comes last so that the control's own cleanup is done before the
			// UserControl tears down its handle and children.
			base.Dispose( disposing );
		}

		#endregion Variable declaration

	}
}
