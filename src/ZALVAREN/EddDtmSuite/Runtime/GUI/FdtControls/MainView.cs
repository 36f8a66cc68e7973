/*
 * Holds the working state of a Windows Forms control that derives from FdtControlBase and
 * implements IHostInterface: the GUI and connection state, device and instance data, page and tree
 * helpers, echo, trend and backup managers, and the designer-created panels, menus and toolbar
 * buttons. The constructor first lets InitializeComponent build the controls, then puts the data
 * fields into their starting values: uninitialized, disconnected, no pending job and no current
 * page. Dispose releases the designer component container before handing over to the base class.
 */
using System.Xml;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls {
  public partial class MainView : FdtControlBase, IHostInterface {
    /// <summary>
    /// Set to GuiStates.uninitialized by the constructor, so the control begins in that state.
    /// </summary>
    private GuiStates state;
    /// <summary>
    /// ConnectionStates is nested in FdtControlBase and is written here without the prefix because
    /// this class inherits from it; the constructor sets it to Disconnected.
    /// </summary>
    private ConnectionStates connectionState;
    private string lastCommError;

    /// <summary>
    /// devData and instanceData are two separate InstanceVariables objects, both built by the
    /// constructor with the same argument.
    /// </summary>
    private InstanceVariables devData;
    private InstanceVariables instanceData;

    private Pages      pgs;
    private Treenodes  tree;
    private FdtUiFunctions functions;

    private Parameters     paramList;
    private Transactions   transactionsList;
    /// <summary>
    /// Holds no job when the constructor finishes.
    /// </summary>
    private JobRequestData pendingCommJob;
    
    /// <summary>
    /// XmlElement comes from System.Xml; both fields start as null because the constructor does not
    /// assign them.
    /// </summary>
    private XmlElement mvList;
    private XmlElement mvListForPeakIndicators;

    private IAssistentContainer assistent;
    /// <summary>
    /// Three separate EchoManager references, none of which the constructor creates, so each stays
    /// null until some other code assigns it.
    /// </summary>
    private EchoManager            echoManager;
    private EchoManager            echoManagerStorage;
    private EchoManager            echoManagerComparison;
    private ImpedanceCurveManager  impedanceCurveManager;

    private bool lockedByDuplicateGui = false;

    /// <summary>
    /// These page-control references start as null; the old* fields have the same types as the
    /// current ones.
    /// </summary>
    private UserControl echoPageControl = null;
    private UserControl trendPageControl = null;
    private UserControl oldEchoPageControl = null;
    private UserControl oldTrendPageControl = null;
    private UserControl oldPageControl = null;

    private System.Windows.Forms.HelpProvider hp;

    private DtmMethodsBase.StatusIconId namurStatusId;
    private bool mvDisplayVisible = false;
    private bool showNavigationArea;
    private bool treeNodeEventEnabled = false;
    private bool _splitterMoved = false;
    /// <summary>
    /// Starts with no selected page; the constructor assigns null again.
    /// </summary>
    private Page currentPage = null;

    private int iSplitterPositionBottom = 0;
    private int iSplitterPositionPageBottom = 0;
    /// <summary>
    /// A const field is fixed at compile time and shared by every instance, so changing this value
    /// means recompiling.
    /// </summary>
    private const int minimalSplitterPositionPageBottom = 100;
    private bool panelCommunicationVisible = false;
    private bool synchronizeBeforeClose = false;

    private string createDocumentationText = string.Empty;
    private bool panelCreateDocumentationVisible = false;

    /// <summary>
    /// Service-record support starts off and the update count starts at zero.
    /// </summary>
    private bool serviceRecordSupportFlag = false;
    private int serviceRecordUpdateCount = 0;

    private DeviceTrendManager devTrendManager;
    private DtmTrendManager dtmTrendManager;
    private DynamicValueManager dynValues = null;

    private string guiStartInfo;

    private BackupCreator backupCreator;
    private BackupCreator backupCreatorPeakIndicator;
    private ServiceRecordingInfo serviceRecordInfo;
    private string peakIndicatroFileNameAtServiceRecordStartStart;

    private string lastPageUpload;

    private bool isCommunicationDTM = false;
    
    // Declare an instance for the Fieldmaster primary value Display
    // 
    private compactMsValDisplay mvDisplay;

    /// <summary>
    /// Unlike the designer fields below, this tooltip is created by its field initializer, which
    /// runs before the constructor body and so before InitializeComponent.
    /// </summary>
    private System.Windows.Forms.ToolTip ToolTipState = new System.Windows.Forms.ToolTip();
    private bool resizeActive = false;
    private bool bPageInitRuns = false;

    private sgHeader panelHeader;
    private StatusBarDb statusBar1;
    private System.Windows.Forms.Panel panelParameter;
    private System.Windows.Forms.Panel panelAction;
    private System.Windows.Forms.Splitter splitter1;
    private System.Windows.Forms.ToolBar toolBar1;
    private System.Windows.Forms.ImageList imageListToolbar;
    private System.Windows.Forms.ToolBarButton toolBarButton3;
    private System.Windows.Forms.ToolBarButton toolBarButton8;
    private System.Windows.Forms.ContextMenu contextMenuHelp;
    private System.Windows.Forms.MenuItem menuItem1;
    /// <summary>
    /// The designer's component container; Dispose disposes it only when it is not null.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.ToolBarButton toolBarButtonLan;
    private System.Windows.Forms.ToolBarButton toolBarButtonServiceSupport;
    private System.Windows.Forms.ContextMenu contextMenuLan;
    private System.Windows.Forms.UserControl pageControl;
    private System.Windows.Forms.Panel panelLeft;
    private TreeViewDb treeView1;
    private System.Windows.Forms.Panel panelInfo;
    private System.Windows.Forms.ContextMenu contextMenuView;
    private System.Windows.Forms.ImageList imageListTree;
    private System.Windows.Forms.ContextMenu contextMenuOptions;
    private System.Windows.Forms.MenuItem menuItemServiceLogin;
    private System.Windows.Forms.MenuItem menuItem19;
    private System.Windows.Forms.ToolBarButton toolBarButtonOptions;
    private System.Windows.Forms.ImageList imageListStatus;
    private System.Windows.Forms.Label disDeviceStatus;
    private TruncLabel lblDeviceStatus;
    private System.Windows.Forms.Label disSerNumber;
    private System.Windows.Forms.Label disVersion;
    private System.Windows.Forms.Panel panelAssistent;
    private System.Windows.Forms.Button cmdApply;
    private System.Windows.Forms.Button cmdCancel;
    private System.Windows.Forms.Button cmdOK;
    private System.Windows.Forms.Panel panelPage;
    private System.Windows.Forms.Panel panelExtra;
    private System.Windows.Forms.Splitter splitterPage;
    private System.Windows.Forms.MenuItem menuItemViewEcho;
    private System.Windows.Forms.MenuItem menuExport;
    private System.Windows.Forms.MenuItem menuImport;
    private System.Windows.Forms.ToolBarButton toolBarButtonPrint;
    private System.Windows.Forms.OpenFileDialog openFile;
    private System.Windows.Forms.SaveFileDialog saveFile;
    private System.Windows.Forms.Panel panelCommunication;
    private System.Windows.Forms.Button buttonCancelCommAction;
    private System.Windows.Forms.Label labelPanelCommunicationInfo;
    private ProgressIndictor.ProgressIndicator progressIndicatorCommunication;
    private System.Windows.Forms.MenuItem menuHelpThemes;
    private System.Windows.Forms.Button cmdUnlock;
    private System.Windows.Forms.MenuItem menuItemWebDeviceInfo;
    private System.Windows.Forms.ToolBarButton toolBarButtonView;
    private System.Windows.Forms.ToolBarButton toolBarButtonHelp;
    private System.Windows.Forms.MenuItem menuItemViewAdditionalInfos;
    private System.Windows.Forms.MenuItem menuItemViewIdentification;
    private TruncLabel labelSnr;
    private TruncLabel labelVersion;
    private System.Windows.Forms.MenuItem menuItemLoadAll;
    private System.Windows.Forms.MenuItem menuItemSepLoadAll;
    private System.Windows.Forms.MenuItem menuItemSepChangeAddress;
    private System.Windows.Forms.MenuItem menuItemChangeAddress;
    private System.Windows.Forms.MenuItem menuItemViewDtmTrend;
    private System.Windows.Forms.Panel panelSilLock;
    private System.Windows.Forms.PictureBox pictureSilLock;
    private System.Windows.Forms.PictureBox pictureSilUnlocked;
    private System.Windows.Forms.ContextMenu contextMenuPrint;
    private System.Windows.Forms.ToolBarButton toolBarButtonPrintMet;
    private System.Windows.Forms.ToolBarButton toolBarButtonUpload;
    private System.Windows.Forms.ToolBarButton toolBarButtonUploadSep;
    private System.Windows.Forms.Panel panelNoCommunication;
    private System.Windows.Forms.Label labelNoCommunication;
    private System.Windows.Forms.Button cmdCloseNoCommunication;
    private System.Windows.Forms.Panel panelNonSynchronized;
    private System.Windows.Forms.Label labelNonSynchronized;
    private System.Windows.Forms.Panel panelBleVvoEncryption;
    private ServiceRecordingControl panelServiceRecording;
    private System.Windows.Forms.ToolBarButton toolBarButtonSvrStart;
    private System.Windows.Forms.ToolBarButton toolBarButtonSvrEnd;
    private System.Windows.Forms.ToolBarButton toolBarButtonSvrPause;
    private System.Windows.Forms.ToolBarButton toolBarButtonSepSvr1;
    private System.Windows.Forms.ToolBarButton toolBarButtonSepSvr2;
    private System.Windows.Forms.ToolBarButton toolBarButton1;
    private System.Windows.Forms.ImageList imageListLanguage;
    private System.Windows.Forms.ToolBarButton toolBarButtonSvrOpenFolder;
    private System.Windows.Forms.ToolBarButton toolBarButtonSvrNewNote;
    private System.Windows.Forms.MenuItem menuItemHelpInfo;
    private System.Windows.Forms.Panel panelCreateDocumentation;
    private System.Windows.Forms.Label labelCreateDocumentation;
    private ProgressIndictor.ProgressIndicator progressIndicatorCreateDocumentation;
    private System.Windows.Forms.MenuItem menuItemPrintParam;
    private System.Windows.Forms.MenuItem menuItemPrintSil;
    private System.Windows.Forms.MenuItem menuItemPrintSeparator;
    private System.Windows.Forms.MenuItem menuItemExecuteDeviceTest;
    private System.Windows.Forms.MenuItem menuItemExecuteProofTest;
    private System.Windows.Forms.MenuItem menuItemExecuteWhgTest;
    private System.Windows.Forms.MenuItem menuItemExecuteSilWhgTest;
    private System.Windows.Forms.PictureBox pictureBleVvoEncryption;
    private RequestImpedanceCurvesPoint requestImpCurve;

    /// <summary>
    /// The constructor generate base items and set the start state.
    /// </summary>
    public MainView() {
      // Runs first, so the designer-declared controls are built before the constructor sets any
      // data field.
      InitializeComponent();

      // Prepare data
      lockedByDuplicateGui = false;
      // Each field gets its own new instance, so changes to one do not show up in the other.
      devData      = new InstanceVariables(true);
      instanceData = new InstanceVariables(true);

      pendingCommJob      = null;
      // Starting state for the GUI and the connection: uninitialized and disconnected, with no
      // communication job assigned.
      state               = GuiStates.uninitialized;
      connectionState     = FdtControlBase.ConnectionStates.Disconnected;

      // Only the object is created here; this constructor does not add it to any panel.
      mvDisplay = new compactMsValDisplaySensor();
      // The HelpProvider is created in code, not by the designer, so the constructor sets hp
      // directly.
      hp = new HelpProvider();
      namurStatusId = DtmMethodsBase.StatusIconId.unvisible;
      // Constructor assignments run after field initializers, so these values win over any
      // initializer; a changed starting value has to be changed here as well.
      mvDisplayVisible = false;
      // showNavigationArea has no field initializer, so this is the only place that gives it its
      // starting value of true.
      showNavigationArea = true;
      treeNodeEventEnabled = false;
      currentPage = null;
      panelCommunicationVisible = false;
      panelCreateDocumentationVisible = false;
      synchronizeBeforeClose = false;
      // Both strings start empty rather than null.
      lastPageUpload = "";
      guiStartInfo = "";
      isCommunicationDTM = false;
    }

    /// <summary>
    /// Releases the resources used by the control.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose( bool disposing ) {
      // Managed objects are released only on the disposing path; when the runtime finalizes the
      // object, disposing is false and the container is left alone.
      if( disposing ) {
        // The null check covers the case where the container was never set up.
        if(components != null) {
          components.Dispose();
        }
      }
      // Runs on both paths so the base control can release its own resources.
      base.Dispose( disposing );
    }
  } // Class
} // Namespace
