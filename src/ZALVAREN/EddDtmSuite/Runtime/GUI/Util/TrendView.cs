/*
 * Holds the state of a Windows Forms user control that shows trend curves. It declares five public
 * events, several bitmaps and rectangles for the drawing areas, three groups of start/end
 * coordinates, mouse and mode flags, progress bookkeeping, and a large set of child controls,
 * timers and menu items. The constructor builds the child controls and then picks a text rendering
 * hint from the OS major version. Dispose releases the component container and every bitmap the
 * control holds.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.GUI;
    using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    public partial class TrendView : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Each of these five events stays null until a handler subscribes, so any code that raises
        /// one has to check for null first or it throws NullReferenceException.
        /// </summary>
        public event TrendView.GetTrendFromDeviceEvent GetTrendFromDevice;
        public event TrendView.PrintDocumentEvent PrintDocument;
        public event TrendView.ExportDocumentEvent ExportDocument;
        public event TrendView.NewFileLoadedEvent NewFileLoaded;
        public event TrendView.ManualActualizeEvent ManualActualize;

        #region Beschreibungen der Variablen
        /*
        textRenderingHint: TextRenderer.Hinweis.
        bmpCurves:         Bild der TR-Kurven.
        bmpX:              Bild der X-Achse.
        bmpY:              Bild des Balkendiagramms der Y-Achse.
        bmpY2:             Bild des Balkendiagramms der zweiten Y-Achse.
        bmpXConst:         Bild der konstanten X-Achsen-Teilungen.
        bmpYConst:         Bild der konstanten Y-Achsen-Teilungen.

        // Rechtecke
        rectCurve
        rectX
        rectY
        rectY2

        // Start- und Endwerte des Rechtecks rectCurve in verschiedenen Ansichten (jeweils x-Achse und y-Achse).
        dStartXBack
        dEndXBack
        dStartYBack
        dEndYBack

        // Werte um den oberen oder unteren Bar shiften zu können.
        dStartY2Back
        dEndY2Back

        // Daten der anzuzeigenden Kurve (Koordinaten bei aktueller Auswahl / aktuellem Zoom)
        dStartXShow
        dEndXShow
        dStartYShow
        dEndYShow
        dStartY2Show
        dEndY2Show

        // Maximale Werte für Bildausschnitt (Bild neu zeichnen?)
        dStartXPic
        dEndXPic
        dStartYPic
        dEndYPic
        dStartY2Pic
        dEndY2Pic

        d10Seconds: 10 Sekunden Teilungen
        dDateOfShowPoint: Datum des angezeigten Punktes

        // Kurvenauswahl und Menüeinträge
        iCurve1Nr
        iCurve2Nr
        bInitCurveMenu
        alMstStelleNr
        alTbBlockNr
        alMenu1Items
        alMenu2Items
        alRadioButtons1
        AlRadioButtons2
        */
        #endregion


        #region Variablendeklaration

        // Mouse-Position
        private System.Drawing.Point pStart;
        /// <summary>
        /// pShifted and pMosuePosition hold further mouse positions next to pStart. clickedButton
        /// and holdButton keep separate button states, so a press can be told apart from a button
        /// still held down.
        /// </summary>
        private System.Drawing.Point pShifted;
        private System.Windows.Forms.MouseButtons clickedButton;
        private System.Windows.Forms.MouseButtons holdButton;
        private bool dblClk;

        /// <summary>
        /// Pixel offsets start at zero, so the first drawing runs without any shift until mouse
        /// handling changes them.
        /// </summary>
        int iXPxOffset = 0;
        int iYPxOffset = 0;

        // Bilder
        private System.Drawing.Text.TextRenderingHint textRenderingHint;
        /// <summary>
        /// The control owns these bitmaps. Dispose releases each non-null one, so a bitmap stored
        /// in one of these fields must not be shared with code that outlives the control.
        /// </summary>
        protected System.Drawing.Bitmap bmpCurves;
        protected System.Drawing.Bitmap bmpX;
        protected System.Drawing.Bitmap bmpY;
        protected System.Drawing.Bitmap bmpY2;
        protected System.Drawing.Bitmap bmpXConst;
        protected System.Drawing.Bitmap bmpYConst;

        // Rechtecke
        protected System.Drawing.Rectangle rectCurve;
        protected System.Drawing.Rectangle rectX;
        protected System.Drawing.Rectangle rectY;
        protected System.Drawing.Rectangle rectY2;
        /// <summary>
        /// pFrame starts null and rectFrame starts as a 1×1 rectangle at (1, 1), so the frame
        /// rectangle is never empty before it is first resized.
        /// </summary>
        System.Windows.Forms.Panel pFrame = null;
        System.Drawing.Rectangle rectFrame = new Rectangle(1, 1, 1, 1);

        // Default-Cursors
        System.Windows.Forms.Cursor defaultCursor = Cursors.Arrow;
        System.Windows.Forms.Cursor handMove = Cursors.Hand;
        System.Windows.Forms.Cursor handArrow = Cursors.Hand;

        // Flags für Bedienung
        private bool bShiftModus;
        private bool bMouseMoved;
        private bool bShiftCurveActive;
        private bool bContextmenu;
        private bool bNoDblClick;
        /// <summary>
        /// bFirst is the only mode flag here that starts true; the other flags take the bool
        /// default of false.
        /// </summary>
        private bool bFirst = true;

        // Koordinaten
        private double dStartXBack;
        private double dEndXBack;
        private double dStartYBack;
        private double dEndYBack;
        private double dStartY2Back;
        private double dEndY2Back;

        private double dStartXShow;
        private double dEndXShow;
        private double dStartYShow;
        private double dEndYShow;
        private double dStartY2Show;
        private double dEndY2Show;

        /// <summary>
        /// This third group follows the same six-value layout as the Back and Show groups above.
        /// All eighteen values start at 0.0 until code assigns them.
        /// </summary>
        private double dStartXPic;
        private double dEndXPic;
        private double dStartYPic;
        private double dEndYPic;
        private double dStartY2Pic;
        private double dEndY2Pic;

        /// <summary>
        /// Both doubles start at 0.0. The bool that follows starts false, so point values are off
        /// until it is set.
        /// </summary>
        private double d10Seconds;
        private double dDateOfShowPoint;

        private bool bShowValuesOfPoint;

        /// <summary>
        /// trendManager and the other protected fields are reachable from derived controls. A
        /// subclass that replaces them takes part in the same drawing state.
        /// </summary>
        protected ZALVAREN.EddDtmSuite.Runtime.TrendManagerBase trendManager;

        /// <summary>
        /// devData, parList, context and dictionary have no initializer and stay null until
        /// assigned, so any use before assignment throws.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData;

        // Hält alle aus dem Gerät geladenen Parameter, die über die DD verfügbar sind
        private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList;
        private ZALVAREN.EddDtmSuite.Runtime.DtmContext context;

        private ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary;

        private System.Windows.Forms.HScrollBar hScrollBar1;
        private System.Windows.Forms.Label labelY2;
        private System.Windows.Forms.Label labelY;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb panelX;
        private System.Windows.Forms.Button btStop;
        private System.Windows.Forms.Button btZoomIn;
        private System.Windows.Forms.Button btZoomOut;
        private System.Windows.Forms.Button bt100Percent;
        private System.Windows.Forms.Button btZoomModus;
        private System.Windows.Forms.Button btShiftModus;

        private ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb panelY2;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb panelY;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.PanelDb panelBitmap;
        private System.Windows.Forms.Label lblDatum;
        /// <summary>
        /// arg and func start null like the other reference fields without an initializer.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument arg;
        private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase func;
        private System.Windows.Forms.VScrollBar vScrollBar1;
        private System.Windows.Forms.VScrollBar vScrollBar2;
        private System.Windows.Forms.Button btRecord;
        private System.Windows.Forms.Panel panelRecordStop;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem14;
        private System.Windows.Forms.MenuItem menuItem15;
        private System.Windows.Forms.MenuItem menuItem16;
        private System.Windows.Forms.MenuItem menuItem17;
        private System.Windows.Forms.MenuItem menuItem18;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.MenuItem menuItem10;
        private System.Windows.Forms.MenuItem menuItem11;
        private System.Windows.Forms.MenuItem menuItem12;
        private System.Windows.Forms.MenuItem menuItem13;
        private System.Windows.Forms.MenuItem miUnzoom;
        private System.Windows.Forms.MenuItem miFileNew;
        private System.Windows.Forms.MenuItem miFileLoad;
        private System.Windows.Forms.MenuItem miFileSave;
        private System.Windows.Forms.MenuItem miPrint;
        private System.Windows.Forms.MenuItem miInfo;
        private System.Windows.Forms.MenuItem miCurve1;
        private System.Windows.Forms.MenuItem miCurve2;
        private System.Windows.Forms.MenuItem miCenterCurve1;
        private System.Windows.Forms.MenuItem miCenterCurve2;
        private System.Windows.Forms.Timer timerShowContextMenu;
        private System.Windows.Forms.MenuItem miLoadFromDevice;
        private System.Windows.Forms.Panel panelNote;
        private System.Windows.Forms.Label lblNote;
        private System.Windows.Forms.Label lblInfoName1;
        private System.Windows.Forms.Label lblInfoValue1;
        private System.Windows.Forms.Label lblInfoName2;
        private System.Windows.Forms.Label lblInfoValue2;
        private System.Windows.Forms.Label lblInfoValue3;
        private System.Windows.Forms.Label lblInfoName3;
        private System.Windows.Forms.Label lblInfoName4;
        private System.Windows.Forms.Label lblInfoValue4;
        private System.Windows.Forms.Label lblInfoValue5;
        private System.Windows.Forms.Label lblInfoName5;
        private System.Windows.Forms.Label lblSelDate;
        private System.Windows.Forms.Label lblSelYVal;
        private System.Windows.Forms.Label lblSelY2Val;
        private System.Windows.Forms.Label lblSelTime;
        private System.Windows.Forms.Timer timerNoDblClick;
        private System.Windows.Forms.Panel panelProgress;
        private System.Windows.Forms.MenuItem miSeparatorFile;
        private System.Windows.Forms.MenuItem miSeparatorCurve;
        private System.Windows.Forms.MenuItem miSeparatorCenter;
        private System.Windows.Forms.Label lblLoadDatum1;
        private System.Windows.Forms.Label lblLoadStart1;
        private System.Windows.Forms.Label lblLoadEnd1;
        private System.Windows.Forms.Label lblLoadDatum2;
        private System.Windows.Forms.Label lblLoadTime1;
        private System.Windows.Forms.Label lblLoadTime2;
        private System.Windows.Forms.Panel panelLoadFromDevice;
        private System.Windows.Forms.GroupBox gbLoadBereich;
        private System.Windows.Forms.DateTimePicker dtpLoadTimeStart;
        private System.Windows.Forms.DateTimePicker dtpLoadTimeEnd;
        private System.Windows.Forms.DateTimePicker dtpLoadDateStart;
        private System.Windows.Forms.DateTimePicker dtpLoadDateEnd;
        private System.Windows.Forms.Label lblLoadCurveSelect;
        private System.Windows.Forms.Label lblLoadHeadline;
        private System.Windows.Forms.Label lblLoadTimeStart;
        private System.Windows.Forms.Label lblLoadDateStart;
        private System.Windows.Forms.Label lblLoadDateEnd;
        private System.Windows.Forms.Label lblLoadTimeEnd;
        private System.Windows.Forms.Label lblLoadVerfBereich;
        private System.Windows.Forms.ComboBox cbLoadCurveSelect;
        private System.Windows.Forms.Button btLoadOK;
        private System.Windows.Forms.Button btLoadCancel;
        private System.Windows.Forms.Timer timerScrollWoData;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        /// <summary>
        /// The curve numbers start at 0 and bInitCurveMenu starts false. The ArrayList fields start
        /// null, so each list must be created before items are added to it.
        /// </summary>
        private int iCurve1Nr;
        private int iCurve2Nr;
        private bool bInitCurveMenu;
        private System.Collections.ArrayList alMstStelleNr;
        private System.Collections.ArrayList alTbBlockNr;
        private System.Collections.ArrayList alMenu1Items;
        private System.Collections.ArrayList alMenu2Items;
        private System.Collections.ArrayList alRadioButtons1;
        private System.Collections.ArrayList alRadioButtons2;

        /// <summary>
        /// bKeyDown starts false. curveViewer starts null. mode takes the default value of its enum
        /// type.
        /// </summary>
        private bool bKeyDown;
        protected TrendCurveViewer curveViewer;
        protected TrendView.TrendViewMode mode;
        /// <summary>
        /// The context menu starts enabled because this flag is explicitly false.
        /// </summary>
        private bool bDisableContextMenu = false;
        private System.Drawing.Font fnt;
        private System.Windows.Forms.Label labelYMst;
        private System.Windows.Forms.Label labelY2Mst;
        /// <summary>
        /// barCol and textCol start as default Color values (Color.Empty), not as any visible
        /// color, until they are assigned.
        /// </summary>
        private System.Drawing.Color barCol;
        private System.Drawing.Color textCol;
        private System.Windows.Forms.Label lblInfoName7;
        private System.Windows.Forms.Label lblInfoValue7;
        private System.Windows.Forms.Label lblInfoName6;
        private System.Windows.Forms.Label lblInfoValue6;
        private System.Windows.Forms.Label lblInfoValue8;
        private System.Windows.Forms.Label lblInfoName8;
        private System.Windows.Forms.Label lblInfoName9;
        private System.Windows.Forms.Label lblInfoValue9;
        private System.Windows.Forms.Label lblInfoValue10;
        private System.Windows.Forms.Label lblInfoName10;
        private System.Windows.Forms.Button btInfoOK;
        private System.Windows.Forms.Label lblInfoDevTag;
        private System.Windows.Forms.Label lblInfoDevTagVal;
        private System.Windows.Forms.Label lblInfoDevName;
        private System.Windows.Forms.Label lblInfoDevNameVal;
        private System.Windows.Forms.Label lblInfoDevSnVal;
        private System.Windows.Forms.Label lblInfoDevSn;
        private System.Windows.Forms.HelpProvider hp;
        private System.Windows.Forms.Label lblToolTip;
        private System.Windows.Forms.Timer timerToolTip;

        /// <summary>
        /// Recording starts off and no curve is placed on the second Y axis until these flags are
        /// set.
        /// </summary>
        private bool bStartRecord = false;
        private bool bCurveOnY2 = false;
        private System.Windows.Forms.Label lblRecordEnd;
        private System.Windows.Forms.Label lblRecordEndVal;
        private System.Windows.Forms.Label lblRecordBegin;
        private System.Windows.Forms.Label lblRecordBeginVal;
        private System.Windows.Forms.MenuItem miZoomSettings;
        private System.Windows.Forms.MenuItem miZoomIn;
        private System.Windows.Forms.MenuItem miZoomOut;
        private System.Windows.Forms.MenuItem miFile;
        private System.Windows.Forms.MenuItem miSeparatorZoom;
        private System.Windows.Forms.PictureBox pictureNamurStatus;
        private System.Windows.Forms.Label lblNamurStatus;

        /// <summary>
        /// components stays null unless something creates it, which is why Dispose checks it for
        /// null before disposing it.
        /// </summary>
        private System.ComponentModel.IContainer components;


        private System.Windows.Forms.Panel panelZoomsettings;
        private System.Windows.Forms.Button btZoomsettingsCancel;
        private System.Windows.Forms.Button btZoomsettingsOK;
        private System.Windows.Forms.Label lblZoomsettings;
        private System.Windows.Forms.Label lblZoomsettingsAmplitudeTo;
        private System.Windows.Forms.Label lblZoomsettingsAmplitudeFrom;
        private System.Windows.Forms.GroupBox gbZoomsettingsTime;
        private System.Windows.Forms.GroupBox gbZoomsettingsCurve1;
        private System.Windows.Forms.TextBox tbZoomsettingsCurve1From;
        private System.Windows.Forms.GroupBox gbZoomsettingsCurve2;
        private System.Windows.Forms.TextBox tbZoomsettingsCurve2From;
        private System.Windows.Forms.Label lblZoomsettingsAmplitudeFrom2;
        private System.Windows.Forms.Label lblZoomsettingsAmplitudeTo2;
        private System.Windows.Forms.Label lblZoomsettingsCurve1ToUnit;
        private System.Windows.Forms.Label lblZoomsettingsCurve1FromUnit;
        private System.Windows.Forms.TextBox tbZoomsettingsCurve1To;
        private System.Windows.Forms.Label lblZoomsettingsCurve2ToUnit;
        private System.Windows.Forms.Label lblZoomsettingsCurve2FromUnit;
        private System.Windows.Forms.TextBox tbZoomsettingsCurve2To;
        private System.Windows.Forms.DateTimePicker dtpZoomsettingsTimeFrom;
        private System.Windows.Forms.DateTimePicker dtpZoomsettingsTimeTo;
        private System.Windows.Forms.DateTimePicker dtpZoomsettingsDateFrom;
        private System.Windows.Forms.DateTimePicker dtpZoomsettingsDateTo;
        private System.Windows.Forms.Label lblZoomsettingsTime;
        private System.Windows.Forms.Label lblZoomsettingsDate;
        private System.Windows.Forms.Button buttonKeyControls;
        private System.Windows.Forms.Label lblInfoNameAll;
        private System.Windows.Forms.Label lblInfoValueAll;
        private System.Windows.Forms.Panel panelBtLoad;
        private System.Windows.Forms.Button btLoadFromDevice;
        private System.Windows.Forms.Label lblLoadNoData;
        private System.Windows.Forms.Label lblLoadNoData2;
        private System.Windows.Forms.Panel panelLoadFromDeviceNoData;
        private System.Windows.Forms.Button btLoadOKNoData;
        private System.Windows.Forms.Label lblLoadHeadlineNoData;
        private System.Windows.Forms.Button btLoadCancelNoData;
        private System.Windows.Forms.Label lblLoadNoDataNoData;
        private System.Windows.Forms.Label labelHideCurveVal;
        private System.Windows.Forms.Label lblFile;

        /// <summary>
        /// The status-info control and the two docked dialog anchors have no access modifier, so
        /// they are private by default like the other unmarked fields.
        /// </summary>
        UserContols.DynValuesStatusInfo dynValuesStatusInfo1;
        ZALVAREN.EddDtmSuite.Runtime.GUI.DockedDialog dockedDialogCurve1SelectAnchor;
        private System.Windows.Forms.Panel panelCurve1Select;
        private System.Windows.Forms.Panel panelCurve2Select;
        ZALVAREN.EddDtmSuite.Runtime.GUI.DockedDialog dockedDialogCurve2SelectAnchor;
        private System.Windows.Forms.Panel panelStd;
        private System.Windows.Forms.Button bt100Percent2;
        private System.Windows.Forms.Panel panelCenterCurves;
        private System.Windows.Forms.Panel panelUnZoom;
        private System.Windows.Forms.Button buttonCenterCurve1;
        private System.Windows.Forms.Button buttonCenterCurve2;
        private System.Windows.Forms.RadioButton rb2HideCurve;

        /// <summary>
        /// bTrenWithData starts false, so the control begins with no trend data marked as present.
        /// </summary>
        private bool bTrenWithData = false;
        #endregion

        #region myProgressbar variables
        /// <summary>
        /// bNewData starts true and progress at 0. dSecondsPerPercent, iLastProgress and tsRestTime
        /// start at zero, and dtFirstProgressStepTime starts at DateTime.MinValue. dtProgressTime
        /// takes the local time at which this instance is built, because field initializers run
        /// during construction.
        /// </summary>
        private bool bNewData = true;
        private int progress = 0;
        private double dSecondsPerPercent = 0;
        private System.DateTime dtFirstProgressStepTime = DateTime.MinValue;
        private System.TimeSpan tsRestTime = TimeSpan.FromSeconds(0);
        private System.DateTime dtProgressTime = System.DateTime.Now;
        private int iLastProgress = 0;
        #endregion

        /// <summary>
        /// bmp is released in Dispose together with the named bitmaps. paintEventActive starts
        /// false.
        /// </summary>
        private System.Drawing.Bitmap bmp;
        private bool paintEventActive = false;

        #region Argumente und Methoden
        /// <summary>
        /// Every zoom-settings flag in this region starts false, so no field of the zoom dialog
        /// counts as changed until code sets its flag.
        /// </summary>
        private bool bZoomSettingsSetNoChange = false;

        //V056
        private bool bZoomSettingsTimeFromChanged = false;
        private bool bZoomSettingsTimeToChanged = false;
        private bool bZoomSettingsCurve1Changed = false;
        private bool bZoomSettingsCurve2Changed = false;

        //V057Beta1
        private bool bNamurStatusVisible = false;
        #endregion

        private System.Drawing.Point pMosuePosition;

        /// <summary>
        /// InitializeComponent runs first, so the child controls exist before anything else in the
        /// constructor or later code uses them. After that, the text rendering hint is stored from
        /// a test of the OS major version against 6.
        /// </summary>
        public TrendView()
        {
            InitializeComponent();

            System.OperatingSystem os = System.Environment.OSVersion;
            if (os.Version.Major >= 6)
            {
                this.textRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            }
            else
            {
                this.textRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            }
        }
        /// <summary>
        /// When disposing is true, the component container and the seven bitmap fields are each
        /// released if they are non-null. Fields never assigned stay null and are skipped. When
        /// disposing is false, only the base call runs, because managed objects must not be touched
        /// from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (bmp != null)
                    bmp.Dispose();

                if (bmpCurves != null)
                    bmpCurves.Dispose();

                if (bmpX != null)
                    bmpX.Dispose();

                if (bmpXConst != null)
                    bmpXConst.Dispose();

                if (bmpY != null)
                    bmpY.Dispose();

                if (bmpY2 != null)
                    bmpY2.Dispose();

                if (bmpYConst != null)
                    bmpYConst.Dispose();
            }
            // base.Dispose runs on both paths and after the bitmaps, so the control's own handle
            // and base resources are always released last.
            base.Dispose(disposing);
        }
    }
}
