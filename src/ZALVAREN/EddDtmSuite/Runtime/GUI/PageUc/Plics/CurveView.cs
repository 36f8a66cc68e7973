/*
 * Declares the state and child controls of a Windows Forms curve display control that is built
 * around a central bitmap panel. The constructor must call InitializeComponent before anything
 * else, because every later step reads the bounds of controls that call creates. It then stores
 * each surrounding control's position and size as an offset from that bitmap panel, in readonly
 * fields that are fixed once construction ends. It also registers the control as an
 * application-wide message filter and selects a text rendering hint. Dispose works in reverse
 * order: it unregisters the filter first, then frees the cached images, the designer components
 * and the base control.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using System.Drawing;


using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Threading;

using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics {
    public partial class CurveView : UserControl, ICurveViewBase, System.Windows.Forms.IMessageFilter {
        private Graphics gr;
        private Point pStart;
        private Point pShifted;

        /// <summary>
        /// Cached GDI+ images. Dispose frees img, img2, imgDist, imgGrid, imgSaved, imgSaved2,
        /// imgX, imgY, imgY2 and imgMinMax, but only the instance each field holds at that moment.
        /// Before a new image is assigned to one of these fields, the old one must be disposed, or
        /// its native handle stays alive until finalization.
        /// </summary>
        private Image img;
        private MouseButtons clickedButton;
        private MouseButtons holdButton;
        private bool dblClk;

        private bool bShiftModus;
        private Cursor defaultCursor;
        private Cursor handMove;
        private Cursor handArrow;

        private Image imgBitmap;
        private Image imgX;
        private Image imgY;
        private Image imgDist;
        private Image imgY2;
        private Image imgSaved;
        private Image imgSaved2;

        private bool bPosChanged;

        private Image img2;
        private Image imgGrid;

        private Image imgMinMax;

        /// <summary>
        /// Each axis keeps three start/end pairs: Show, Back and Pic. The Show and Back pairs start
        /// at the default value 0.
        /// </summary>
        private float fStartXShow;
        private float fEndXShow;
        private float fStartYShow;
        private float fEndYShow;

        private float fStartXBack;
        private float fEndXBack;

        private float fStartYBack;
        private float fEndYBack;

        /// <summary>
        /// The Pic pairs are the only extent fields with non-zero starting values: 0 to 20 on X and
        /// 0 to 120 on Y.
        /// </summary>
        private float fStartXPic = 0;
        private float fEndXPic = 20;

        private float fStartYPic = 0;
        private float fEndYPic = 120;

        private EchoCurveViewer ecv;
        private EchoPictureInfo epi;

        private EchoShot es;

        private EchoShot esSaved;

        private int iIdNrOfDataToShow = -1;

        private int iSavedCurvesShows;
        private EchodatenType edt;
        private EchodatenType edtStoer;

        private int iYPositionOfInfo;
        private int iXPositionOfLastEcho;

        private EchosDataP3 edtP3;
        private FalseSignalsDataP3 edtFalseSigP3;

        private bool bRecordOn;

        private bool bEchoCurveActive;
        private bool bDetectionCurveActive;
        private bool bErrorCurveActive;
        private bool bEchoCurveLogActive;
        private bool bRawCurveActive;

        private bool bEchoCurveComparisonActive;

        private bool bOverfillActive;

        private bool bEchoCurveLogIsActive;

        private bool bFocusAreaActive;

        private bool bEchoDataActive;

        private bool bNoPaintNow;

        private bool bNewFile;

        private bool bInfoOfPointIsVisible;

        private bool bOnline;

        private bool bMouseMoved;

        private bool bContextmenu;

        private bool bNoDblClick;

        private int progress;
        /// <summary>
        /// Each curve name has a matching Hold field in the next declaration, except
        /// sEchoCurveComparisonName, which has none.
        /// </summary>
        private string sEchoCurveName, sDetektionCurveName, sFalseSignalCurveName, sLogEchoCurveName, sRawCurveName, sEchoCurveComparisonName, sOverfillName, sBaselineCurve, sDifferenceBaselineCurve, sDetectionTresholdCurve;
        private string sEchoCurveNameHold, sDetektionCurveNameHold, sFalseSignalCurveNameHold, sLogEchoCurveNameHold, sRawCurveNameHold, sOverfillNameHold, sBaselineCurveHold, sDifferenceBaselineCurveHold, sDetectionTresholdCurveHold;
        string sFilenameName;
        string sHoldCurveName;

        Font fnt;
        Color barCol;
        Color textCol;

        private bool bBaselineCurveActive = false;
        private bool bDifferenceBaselineCurveActive = false;
        private bool bRawCurveVoltActive = false;
        private bool bDetectionCurveVoltActive = false;

        CurveViewEvents.CurveViewMode eCurveViewMode;

        private TextProvider dictionary;
        private DtmContext context;
        private System.Drawing.Text.TextRenderingHint textRenderingHint;

        public int iUnitId = 45;

        int iTrackBarMin = 1;

        double dGridStart = 0;
        double dGridEnd = 0;

        Rectangle rectFrame = new Rectangle(1, 1, 1, 1);
        Panel pFrame = null;

        /// <summary>
        /// Layout offsets are readonly, so only the constructor can assign them. Each one is a
        /// distance or a size difference measured from panelBitmap's bounds as they are right after
        /// InitializeComponent, so they describe the designer layout and not any later size.
        /// </summary>
        private readonly int iOffTrackBarSeletShotNrLeft;
        private readonly int iOffTrackBarSeletShotNrWidth;
        private readonly int iOffLabelYLeft;
        private readonly int iOffLabelYTop;
        private readonly int iOffPanelDistLeft;
        private readonly int iOffPanelDistTop;
        private readonly int iOffPanelDistWidth;
        private readonly int iOffLabelY2Left;
        private readonly int iOffLabelY2Top;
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
        private readonly int iOffPanelY2Left;
        private readonly int iOffPanelY2Top;
        private readonly int iOffPanelY2Height;
        private readonly int iOffPanelXLeft;
        private readonly int iOffPanelXTop;
        private readonly int iOffPanelXWidth;
        private readonly int iOffLabelXLeft;
        private readonly int iOffLabelXTop;
        private readonly int iOffHScrollBar1Left;
        private readonly int iOffHScrollBar1Top;
        private readonly int iOffHScrollBar1Width;

        private bool bMBDownOnTB1;
        private Point pMosuePosition;

        /// <summary>
        /// These are the Win32 message identifiers for a key press and a key release. As an
        /// IMessageFilter, this control can compare them with Message.Msg in PreFilterMessage
        /// before the messages reach the focused control.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;

        #region controls
        private Label lblFile;
        private Label labelY2;
        private Label labelX;
        private Label labelY;
        private PanelDb panelX;
        private Button btStop;
        private Button btPlay;
        private Panel panel2;
        private Button btLast;
        private Button btNext;
        private Button btPrev;
        private Button btFirst;
        private Panel panel1;
        private Button btZoomIn;
        private Button btZoomOut;
        private Button bt100Percent;
        private Button btZoomModus;
        private Button btShiftModus;
        private PanelDb panelDist;
        private PanelDb panelY2;
        private PanelDb panelBitmap;
        private VScrollBar vScrollBar1;
        private HScrollBar hScrollBar1;
        private CheckBox cbHold;
        private Label lblDatum;
        private System.Windows.Forms.Timer timerShowContextMenu;
        private ContextMenu cmPanelBitmap;
        private MenuItem menuItemZoomIn;
        private MenuItem menuItemZoomOut;
        private MenuItem menuItemUnZoom;
        private System.Windows.Forms.Timer timerPlay;
        private Panel panelPlayStop;
        private Panel panelPlayRecordStop;
        private Button btStop2;
        private Button btPlay2;
        private Button btRecord2;
        private MenuItem miEchoCurveAct;
        private MenuItem miTimeScroll;
        private MenuItem miCurve;
        private MenuItem miFile;
        private MenuItem miFileOpen;
        private MenuItem miFileSaveAs;
        private MenuItem miDetectionCurveAct;
        private MenuItem miErrorCurveAct;
        private MenuItem miEchoCurveLog;
        private MenuItem miSpeed;
        private MenuItem miSpeedSlow;
        private MenuItem miSpeedMedium;
        private MenuItem miSpeedFast;
        private Panel panelProgress;
        private MenuItem miFileNew;
        private MenuItem miFilePrint;
        private MenuItem miUnitM;
        private MenuItem miUnitFt;
        private MenuItem miUnit;
        private TrackBar trackBarSelectShotNr;
        private TextBox tbShotNr;
        private MenuItem miOptions;
        private MenuItem miOptionsHighres;
        private MenuItem miOptionsEchodata;
        private MenuItem miOptionsExtended;
        private System.Windows.Forms.Timer timerNoDblClick;
        private HelpProvider hp;
        private PanelDb panelY;
        private Label lblInfoDevTag;
        private Label lblInfoDevTagVal;
        private Label lblInfoDevName;
        private Label lblInfoDevNameVal;
        private Label lblInfoDevSnVal;
        private Label lblInfoDevSn;
        private Button btInfoOK;
        private MenuItem miInfo;
        private Panel panelInfo;
        private MenuItem miRawCurveAct;
        private MenuItem miOptionsLegende;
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
        private System.Windows.Forms.Timer timerToolTip;
        private Button buttonKeyControls;
        private MenuItem miSeparatorInit;
        private MenuItem miEchoCurveComparison;
        private MenuItem miLoadFromDevice;
        private MenuItem menuItem1;
        private MenuItem menuItem3;
        private MenuItem menuItem2;
        private Label lblHerkunft;
        private MenuItem miOverfill;
        private MenuItem miFocusArea;
        private MenuItem miSplitterFocus;
        private Panel panelBtLoad;
        private Button btLoadFromDevice;
        private MenuItem miBaselineVolt;
        private MenuItem miDifferenceBaselineVolt;
        private MenuItem miRawCurveVolt;
        private MenuItem miDetectionVolt;
        private Label labelInfo;
        private System.ComponentModel.IContainer components;
        #endregion

        #region events
        /// <summary>
        /// Each event uses a delegate type nested in CurveViewEvents. Invoking an event that has no
        /// subscribers is a null delegate call and throws NullReferenceException, so any code that
        /// raises these events must check for null first.
        /// </summary>
        public event CurveViewEvents.StartRecordEvent StartRecord;
        public event CurveViewEvents.StopRecordEvent StopRecord;
        public event CurveViewEvents.FirstShotEvent FirstShot;
        public event CurveViewEvents.PreviousShotEvent PreviousShot;
        public event CurveViewEvents.NextShotEvent NextShot;
        public event CurveViewEvents.LastShotEvent LastShot;
        public event CurveViewEvents.SetCurrentIndexEvent SetCurrentIndex;
        public event CurveViewEvents.GetCurrentIndexEvent GetCurrentIndex;
        public event CurveViewEvents.GetNumberOfShotsEvent GetNumberOfShots;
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
        public event CurveViewEvents.GetSensorInfoEvent GetSensorInfo;
        public event CurveViewEvents.SetSettingsToManagerEvent SetSettingsToManager;
        public event CurveViewEvents.GetCurrentShotEvent GetCurrentShot;
        public event CurveViewEvents.GetModeEvent GetMode;
        public event CurveViewEvents.GetStateEvent GetState;
        public event CurveViewEvents.GetServiceRecordStateEvent GetServiceRecordState;
        public event CurveViewEvents.GetShotIsFromFileEvent GetShotIsFromFile;
        public event CurveViewEvents.GetFileNameEvent GetFileName;
        public event CurveViewEvents.NewSpeedEvent NewSpeed;
        public event CurveViewEvents.PrintDocumentEvent PrintDocument;
        public event CurveViewEvents.ResolutionChangedEvent ResolutionChanged;
        public event CurveViewEvents.EchodataActiveEvent EchodataActive;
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

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public CurveView() {
            // Must run first, because it creates the child controls and gives them their designer
            // bounds. Reading panelBitmap or the other controls before this call would find null
            // fields.
            InitializeComponent();

            // The view starts in DTM mode every time the control is constructed.
            eCurveViewMode = CurveViewEvents.CurveViewMode.DTM;

            // Reads panelBitmap's bounds once, so every offset below is measured against the same
            // snapshot. Right and Bottom are derived values, Left + Width and Top + Height.
            int iPanelBitmapLeft = panelBitmap.Left;
            int iPanelBitmapRight = panelBitmap.Right;
            int iPanelBitmapTop = panelBitmap.Top;
            int iPanelBitmapBottom = panelBitmap.Bottom;
            int iPanelBitmapWidth = panelBitmap.Width;
            int iPanelBitmapHeight = panelBitmap.Height;

            // For the bitmap panel, left and top are stored as absolute positions. Width and
            // height are stored as differences from the control's own size. For example, a
            // 500-pixel-wide panel in a 600-pixel-wide control gives iOffPanelBitmapWidth = -100,
            // so the panel's width can later be recovered as this.Width - 100.
            iOffPanelBitmapLeft = panelBitmap.Left;
            iOffPanelBitmapTop = panelBitmap.Top;
            iOffPanelBitmapWidth = panelBitmap.Width - this.Width;
            iOffPanelBitmapHeight = panelBitmap.Height - this.Height;

            // The track bar's left edge is stored relative to the panel's left edge, and its width
            // as the difference from the panel's width. For example, a panel at Left 40 that is
            // 500 wide, with a track bar at Left 50 that is 480 wide, gives a left offset of 10
            // and a width offset of -20.
            iOffTrackBarSeletShotNrLeft = trackBarSelectShotNr.Left - iPanelBitmapLeft;
            iOffTrackBarSeletShotNrWidth = trackBarSelectShotNr.Width - iPanelBitmapWidth;

            // labelY, panelDist, vScrollBar1 and panelY all take their left and top offsets from
            // the panel's top-left corner. panelDist's width follows the panel's width, and the
            // heights of vScrollBar1 and panelY follow the panel's height.
            iOffLabelYLeft = labelY.Left - iPanelBitmapLeft;
            iOffLabelYTop = labelY.Top - iPanelBitmapTop;

            iOffPanelDistLeft = panelDist.Left - iPanelBitmapLeft;
            iOffPanelDistTop = panelDist.Top - iPanelBitmapTop;
            iOffPanelDistWidth = panelDist.Width - iPanelBitmapWidth;

            // labelY2 sits beyond the panel's right edge, so its left offset is measured from
            // Right and not from Left. With Right = 540 and labelY2.Left = 550, the offset is 10.
            iOffLabelY2Left = labelY2.Left - iPanelBitmapRight;
            iOffLabelY2Top = labelY2.Top - iPanelBitmapTop;

            iOffVScrollBar1Left = vScrollBar1.Left - iPanelBitmapLeft;
            iOffVScrollBar1Top = vScrollBar1.Top - iPanelBitmapTop;
            iOffVScrollBar1Height = vScrollBar1.Height - iPanelBitmapHeight;

            iOffPanelYLeft = panelY.Left - iPanelBitmapLeft;
            iOffPanelYTop = panelY.Top - iPanelBitmapTop;
            iOffPanelYHeight = panelY.Height - iPanelBitmapHeight;

            // panelY2 also takes its left offset from the right edge. Its height offset is
            // measured against the panel's height, the same way as panelY.
            iOffPanelY2Left = panelY2.Left - iPanelBitmapRight;
            iOffPanelY2Top = panelY2.Top - iPanelBitmapTop;
            iOffPanelY2Height = panelY2.Height - iPanelBitmapHeight;

            // panelX lies below the panel, so its top offset is measured from Bottom. With Bottom
            // = 300 and panelX.Top = 305, iOffPanelXTop is 5. Its left offset still comes from the
            // panel's left edge.
            iOffPanelXLeft = panelX.Left - iPanelBitmapLeft;
            iOffPanelXTop = panelX.Top - iPanelBitmapBottom;
            iOffPanelXWidth = panelX.Width - iPanelBitmapWidth;

            // labelX takes its left offset from the right edge and its top offset from the bottom
            // edge, which places it at the panel's lower-right corner.
            iOffLabelXLeft = labelX.Left - iPanelBitmapRight;
            iOffLabelXTop = labelX.Top - iPanelBitmapBottom;

            // The horizontal scroll bar takes its left offset from the left edge and its top
            // offset from the bottom edge. Its width follows the panel's width, like panelX.
            iOffHScrollBar1Left = hScrollBar1.Left - iPanelBitmapLeft;
            iOffHScrollBar1Top = hScrollBar1.Top - iPanelBitmapBottom;
            iOffHScrollBar1Width = hScrollBar1.Width - iPanelBitmapWidth;

            // Adds this control to the application's message filters, so it sees messages on the
            // UI thread's message loop before they are dispatched. The registration holds a
            // reference to the control until RemoveMessageFilter is called in Dispose.
            Application.AddMessageFilter(this);
            // The branch depends on Environment.OSVersion's major version. The stored hint is
            // SingleBitPerPixelGridFit, which draws one-bit glyphs snapped to the pixel grid
            // without antialiasing.
            OperatingSystem OS = Environment.OSVersion;
            if(OS.Version.Major >= 6) {
                textRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            }
            else {
                textRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            // Unregisters the filter before anything is freed. Otherwise the message loop could
            // keep calling PreFilterMessage on a control whose images and components have already
            // been disposed.
            Application.RemoveMessageFilter(this);
            // Each null check lets Dispose run safely when that image was never assigned. These
            // images are freed whatever the value of disposing is.
            if(img != null) img.Dispose();
            if(img2 != null) img2.Dispose();

            if(imgDist != null) imgDist.Dispose();
            if(imgGrid != null) imgGrid.Dispose();

            if(imgSaved != null) imgSaved.Dispose();
            if(imgSaved2 != null) imgSaved2.Dispose();

            if(imgX != null) imgX.Dispose();
            if(imgY != null) imgY.Dispose();
            if(imgY2 != null) imgY2.Dispose();
            if(imgMinMax != null) imgMinMax.Dispose();

            // The designer's components container, which holds non-control components such as the
            // timers, is disposed only on an explicit Dispose(true).
            if(disposing) {
                if(components != null) {
                    components.Dispose();
                }
            }
            // The base class releases the window handle and disposes the child controls, so this
            // call stays last, after this control's own resources are freed.
            base.Dispose(disposing);
        }
    }
}
