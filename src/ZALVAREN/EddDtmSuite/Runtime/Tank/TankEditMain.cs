/*
 * Hosts a step-by-step editor for a tank or linearisation curve definition. It keeps one current
 * definition in `tank` and one hosted edit page, which is chosen from the navigator's current
 * step. `loadPage` swaps pages: it takes back the outgoing page's data, then builds and wires the
 * next page. Page events flow back through `OnTankChanged`, `OnTankAction` and
 * `editPage_OnValidation`, which redraw the pictures and notify `OnStepChanged` listeners.
 * `Initialize` must run before any page load or file action, because those read the context and
 * text provider. File menus save XML or a text table and load XML or a `.def` import, and every
 * load restarts the wizard through `SetTankData`.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	/// <summary>
	/// Summary description for TankEditMain.
	/// </summary>
	public class TankEditMain : System.Windows.Forms.UserControl, IAssistentControl
	{
		/// <summary>
		/// The definition being edited. It is replaced by page `GetData` results, by `SetTankData`
		/// and by file loads, and starts as an empty `TankDefinitionSt`.
		/// </summary>
		private LinCurveDefinition tank;
		/// <summary>
		/// Public and replaced wholesale by `SetTankData`, so callers should not keep a reference
		/// to an old navigator.
		/// </summary>
		public AssiNavigator Navigator;
		/// <summary>
		/// The page currently docked in `panelEdit`. It is null until the first `loadPage`, and
		/// `Resize` checks for that before redrawing.
		/// </summary>
		private IEditPage editPage;
		private DtmContext context;
		private TextProvider dictionary;
		private String tankFileExtension;
		/// <summary>
		/// An empty string means no file has been chosen yet; Save then falls through to Save As.
		/// </summary>
		private String tankFile;
		private ViewSettings viewSettings;
		/// <summary>
		/// Copied into the selection and result pages only when they are created, so a change takes
		/// effect at the next page load.
		/// </summary>
		private bool onlySIUnitsAllowed;
		private System.Windows.Forms.Panel panelPict;
		private System.Windows.Forms.Panel panelEdit;
		private System.Windows.Forms.Label lblHeader;
		private System.Windows.Forms.PictureBox pictureArea;
		private System.Windows.Forms.ToolBar tools;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBarButton toolPrint;
		private System.Windows.Forms.ToolBarButton toolFile;
		private System.Windows.Forms.ContextMenu contextMenuFile;
		private System.Windows.Forms.MenuItem menFileOpen;
		private System.Windows.Forms.MenuItem menFileSave;
		private System.Windows.Forms.MenuItem menFileSaveAs;
		private System.Windows.Forms.OpenFileDialog openFile;
		private System.Windows.Forms.SaveFileDialog saveFile;
		private System.Windows.Forms.PictureBox picTank;
		private System.Windows.Forms.PictureBox picDetail;
		private System.Windows.Forms.ContextMenu contextMenuInsert;
		private System.Windows.Forms.MenuItem menuInsCyl;
		private System.Windows.Forms.MenuItem menuInsBox;
		private System.Windows.Forms.MenuItem menuInsCone;
		private System.Windows.Forms.MenuItem menuInsPyr;
		private System.Windows.Forms.ToolBarButton toolInsertSeg;
		private System.Windows.Forms.ToolBarButton toolDeleteSeg;
		private System.Windows.Forms.ToolBarButton toolUpSeg;
		private System.Windows.Forms.ToolBarButton toolDownSeg;
		private System.Windows.Forms.ToolBarButton toolSepSeg;
		private System.Windows.Forms.Panel panelShadow;
		private System.Windows.Forms.Label labelInfo;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// `InitializeComponent` must run first, because the toolbar setup below reads
		/// `imageList1`, which it creates. The toolbar is not added to this control's `Controls`;
		/// hosts obtain it through `GetToolbar`.
		/// </summary>
		public TankEditMain()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();

			editPage = null;
			tankFileExtension = "tank";
			tankFile = "";
			onlySIUnitsAllowed = false;
			tank = new TankDefinitionSt();
			// The `context` and `dictionary` fields are still unset at this point, so this
			// navigator is built with null values. `SetTankData` later replaces it with one built
			// from the initialized fields.
			DtmMethodArgument dtmMethodArgument = new DtmMethodArgument(null, context, dictionary);
			Navigator = new TankAssiNavigator(dtmMethodArgument);

			//
			// TankToolBar
			//
			tools = new System.Windows.Forms.ToolBar();
			toolFile = new System.Windows.Forms.ToolBarButton();
			toolPrint = new System.Windows.Forms.ToolBarButton();
			contextMenuFile = new System.Windows.Forms.ContextMenu();
			menFileOpen = new System.Windows.Forms.MenuItem();
			menFileSave = new System.Windows.Forms.MenuItem();
			menFileSaveAs = new System.Windows.Forms.MenuItem();
			toolSepSeg = new System.Windows.Forms.ToolBarButton();
			toolInsertSeg = new System.Windows.Forms.ToolBarButton();
			contextMenuInsert = new System.Windows.Forms.ContextMenu();
			menuInsCyl = new System.Windows.Forms.MenuItem();
			menuInsBox = new System.Windows.Forms.MenuItem();
			menuInsCone = new System.Windows.Forms.MenuItem();
			menuInsPyr = new System.Windows.Forms.MenuItem();
			toolDeleteSeg = new System.Windows.Forms.ToolBarButton();
			toolUpSeg = new System.Windows.Forms.ToolBarButton();
			toolDownSeg = new System.Windows.Forms.ToolBarButton();

			// The array order is the on-screen button order. The Tag strings set below are what
			// `tools_ButtonClick` switches on.
			this.tools.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                     this.toolPrint,
                                                                                     this.toolFile,
                                                                                     this.toolSepSeg,
                                                                                     this.toolInsertSeg,
                                                                                     this.toolDeleteSeg,
                                                                                     this.toolUpSeg,
                                                                                     this.toolDownSeg});
			this.tools.ButtonSize = new System.Drawing.Size(20, 20);
			this.tools.DropDownArrows = true;
			this.tools.ImageList = this.imageList1;
			this.tools.Location = new System.Drawing.Point(0, 0);
			this.tools.Name = "tools";
			this.tools.ShowToolTips = true;
			this.tools.Size = new System.Drawing.Size(702, 28);
			this.tools.TabIndex = 0;
			this.tools.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tools_ButtonClick);
			// 
			// toolPrint
			// 
			this.toolPrint.ImageIndex = 6;
			// Tag strings are dispatch keys in `tools_ButtonClick`, so renaming one requires
			// changing the matching case there.
			this.toolPrint.Tag = "print";
			this.toolPrint.ToolTipText = "Print";
			// file
			this.toolFile.DropDownMenu = this.contextMenuFile;
			this.toolFile.ImageIndex = 0;
			this.toolFile.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.toolFile.Tag = "file";
			// These literal captions and tooltips are defaults only; `Initialize` overwrites them
			// from the text provider.
			this.toolFile.ToolTipText = "Datei";
			this.contextMenuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                         this.menFileOpen,
                                                                                         this.menFileSave,
                                                                                         this.menFileSaveAs});
			this.menFileOpen.Index = 0;
			this.menFileOpen.Text = "Öfnen ...";
			this.menFileOpen.Click += new System.EventHandler(this.menFileOpen_Click);
			this.menFileSave.Index = 1;
			this.menFileSave.Text = "Speichern";
			this.menFileSave.Click += new System.EventHandler(this.menFileSave_Click);
			this.menFileSaveAs.Index = 2;
			this.menFileSaveAs.Text = "Speichern unter ...";
			this.menFileSaveAs.Click += new System.EventHandler(this.menFileSaveAs_Click);
			// Segment
			this.toolSepSeg.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// The insert button has no case in `tools_ButtonClick`. The segment shape is picked
			// from its dropdown menu, whose handlers do the insert.
			this.toolInsertSeg.DropDownMenu = this.contextMenuInsert;
			this.toolInsertSeg.ImageIndex = 2;
			this.toolInsertSeg.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.toolInsertSeg.Tag = "segInsert";
			this.toolInsertSeg.ToolTipText = "Segment hinzufügen";
			this.contextMenuInsert.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                              this.menuInsCyl,
                                                                                              this.menuInsBox,
                                                                                              this.menuInsCone,
                                                                                              this.menuInsPyr});
			this.menuInsCyl.Index = 0;
			this.menuInsCyl.Text = "Zylinder";
			this.menuInsCyl.Click += new System.EventHandler(this.menuInsCyl_Click);
			this.menuInsBox.Index = 1;
			this.menuInsBox.Text = "Quader";
			this.menuInsBox.Click += new System.EventHandler(this.menuInsBox_Click);
			this.menuInsCone.Index = 2;
			this.menuInsCone.Text = "Kegel";
			this.menuInsCone.Click += new System.EventHandler(this.menuInsCone_Click);
			this.menuInsPyr.Index = 3;
			this.menuInsPyr.Text = "Pyramide";
			this.menuInsPyr.Click += new System.EventHandler(this.menuInsPyr_Click);
			this.toolDeleteSeg.ImageIndex = 3;
			this.toolDeleteSeg.Tag = "segDelete";
			this.toolDeleteSeg.ToolTipText = "Segment Löschen";
			this.toolUpSeg.ImageIndex = 5;
			this.toolUpSeg.Tag = "segUp";
			this.toolUpSeg.ToolTipText = "Segment nach oben verschieben";
			this.toolDownSeg.ImageIndex = 4;
			this.toolDownSeg.Tag = "segDown";
			this.toolDownSeg.ToolTipText = "Segment nach unten verschieben";
		}
		#region IDisposable Methods

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion IDisposable Methods

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TankEditMain));
			this.panelPict = new System.Windows.Forms.Panel();
			this.labelInfo = new System.Windows.Forms.Label();
			this.picDetail = new System.Windows.Forms.PictureBox();
			this.picTank = new System.Windows.Forms.PictureBox();
			this.panelShadow = new System.Windows.Forms.Panel();
			this.lblHeader = new System.Windows.Forms.Label();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.panelEdit = new System.Windows.Forms.Panel();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.openFile = new System.Windows.Forms.OpenFileDialog();
			this.saveFile = new System.Windows.Forms.SaveFileDialog();
			this.panelPict.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPict
			// 
			this.panelPict.BackColor = System.Drawing.Color.White;
			this.panelPict.Controls.Add(this.labelInfo);
			this.panelPict.Controls.Add(this.picDetail);
			this.panelPict.Controls.Add(this.picTank);
			this.panelPict.Controls.Add(this.panelShadow);
			this.panelPict.Controls.Add(this.lblHeader);
			this.panelPict.Controls.Add(this.pictureArea);
			this.panelPict.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelPict.Location = new System.Drawing.Point(0, 0);
			this.panelPict.Name = "panelPict";
			this.panelPict.Size = new System.Drawing.Size(702, 210);
			this.panelPict.TabIndex = 0;
			// 
			// labelInfo
			// 
			this.labelInfo.Location = new System.Drawing.Point(12, 42);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(306, 54);
			this.labelInfo.TabIndex = 6;
			this.labelInfo.Text = "labelInfo";
			this.labelInfo.Visible = false;
			// 
			// picDetail
			// 
			this.picDetail.BackColor = System.Drawing.Color.White;
			this.picDetail.Location = new System.Drawing.Point(6, 30);
			this.picDetail.Name = "picDetail";
			this.picDetail.Size = new System.Drawing.Size(300, 170);
			this.picDetail.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picDetail.TabIndex = 4;
			this.picDetail.TabStop = false;
			// 
			// picTank
			// 
			this.picTank.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
								   | System.Windows.Forms.AnchorStyles.Left)
								  | System.Windows.Forms.AnchorStyles.Right;
			this.picTank.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(240)));
			this.picTank.Location = new System.Drawing.Point(372, 12);
			this.picTank.Name = "picTank";
			this.picTank.Size = new System.Drawing.Size(312, 184);
			this.picTank.TabIndex = 3;
			this.picTank.TabStop = false;
			// 
			// panelShadow
			// 
			this.panelShadow.BackColor = System.Drawing.Color.DarkGray;
			this.panelShadow.Location = new System.Drawing.Point(414, 18);
			this.panelShadow.Name = "panelShadow";
			this.panelShadow.Size = new System.Drawing.Size(264, 234);
			this.panelShadow.TabIndex = 5;
			// 
			// lblHeader
			// 
			this.lblHeader.AutoSize = true;
			this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader.Location = new System.Drawing.Point(12, 12);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(49, 18);
			this.lblHeader.TabIndex = 2;
			this.lblHeader.Text = "Header";
			// 
			// pictureArea
			// 
			this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureArea.Location = new System.Drawing.Point(0, 0);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(702, 210);
			this.pictureArea.TabIndex = 1;
			this.pictureArea.TabStop = false;
			// 
			// panelEdit
			// 
			this.panelEdit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelEdit.Location = new System.Drawing.Point(0, 210);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(702, 240);
			this.panelEdit.TabIndex = 1;
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// saveFile
			// 
			this.saveFile.DefaultExt = "xml";
			this.saveFile.OverwritePrompt = false;
			this.saveFile.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFile_FileOk);
			// 
			// TankEditMain
			// 
			this.Controls.Add(this.panelEdit);
			this.Controls.Add(this.panelPict);
			this.Name = "TankEditMain";
			this.Size = new System.Drawing.Size(702, 450);
			this.Resize += new System.EventHandler(this.TankEditMain_Resize);
			this.panelPict.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion Component Designer generated code

		#region IAssistentControl Members

		/// <summary>
		/// Stores the context and text provider for later page loads, file dialogs and messages,
		/// then relabels the toolbar and menus. `OnLanguageChanged` calls it again with a new
		/// provider.
		/// </summary>
		public void Initialize(DtmContext context, TextProvider dictionary)
		{
			this.context = context;
			this.dictionary = dictionary;
			//
			// TankToolBar
			//
			this.toolFile.ToolTipText = dictionary.Text("6344");
			this.toolPrint.ToolTipText = dictionary.Text("29010");
			this.toolInsertSeg.ToolTipText = dictionary.Text("jonas_sId_86");
			this.toolDeleteSeg.ToolTipText = dictionary.Text("jonas_sId_87");
			this.toolUpSeg.ToolTipText = dictionary.Text("jonas_sId_88");
			this.toolDownSeg.ToolTipText = dictionary.Text("jonas_sId_89");
			this.menuInsCyl.Text = dictionary.Text("jonas_sId_68");
			this.menuInsBox.Text = dictionary.Text("jonas_sId_66");
			this.menuInsCone.Text = dictionary.Text("jonas_sId_67");
			this.menuInsPyr.Text = dictionary.Text("jonas_sId_69");
			this.menFileOpen.Text = dictionary.Text("jonas_sId_90");
			this.menFileSave.Text = dictionary.Text("35");
			this.menFileSaveAs.Text = dictionary.Text("jonas_sId_91");

			// Print stays disabled until `loadPage` reaches the result step.
			this.toolPrint.Enabled = false;
		}

		/// <summary>
		/// View settings supply the highlight colour for tank pictures and the curve background
		/// colour; when they are null, `TankPict` keeps its own highlight colour.
		/// </summary>
		public void Initialize(DtmContext context, TextProvider dictionary, ViewSettings viewSettings)
		{
			Initialize(context, dictionary);
			this.viewSettings = viewSettings;

		}

		/// <summary>
		/// The page is reloaded and the host notified only when the navigator moved to a new step
		/// (NextStep returns 0 at the end of the wizard).
		/// </summary>
		public void NextStep()
		{
			if (Navigator.NextStep(tank) != 0)
			{
				// Passing false makes `loadPage` copy the outgoing page's edits into `tank` before
				// the next page is built from it.
				loadPage(false);
				if (OnStepChanged != null) OnStepChanged(this, new EventArgs());
			}
		}

		public void PrevStep()
		{
			// Unlike `NextStep`, the page is always reloaded and listeners are always notified,
			// whatever the navigator did.
			Navigator.PrevStep();
			loadPage(false);
			if (OnStepChanged != null) OnStepChanged(this, new EventArgs());
		}

		public AssiStep CurrentStepInfo
		{
			get { return Navigator.CurrentStepInfo; }
		}

		public ToolBar GetToolbar()
		{
			return tools;
		}

		/// <summary>
		/// A fixed value; hosts reading it get this size regardless of any assigned minimum.
		/// </summary>
		public override System.Drawing.Size MinimumSize
		{
			get { return new Size(618, 375); }
		}

		/// <summary>
		/// Raised after a step change, after a tank replacement and after every validation report
		/// from a page.
		/// </summary>
		public event EventHandler OnStepChanged;
		#endregion

		#region IAssistentControl Delegates
		/// <summary>
		/// Reloads the current step with init true, so edits held only in the current page are
		/// dropped and `tank` is shown as it stands.
		/// </summary>
		public void SetTankData()
		{
			loadPage(true);
		}

		/// <summary>
		/// Builds a fresh navigator so the wizard restarts for the new definition; `Initialize`
		/// must already have set `context` and `dictionary`.
		/// </summary>
		public void SetTankData(LinCurveDefinition newTank)
		{
			this.tank = newTank;
			DtmMethodArgument dtmMethodArgument = new DtmMethodArgument(null, this.context, this.dictionary);
			Navigator = new TankAssiNavigator(dtmMethodArgument);
			Navigator.Initialize(tank);
			// Init true stops the old page's data from being copied back over `newTank`.
			loadPage(true);
			if (OnStepChanged != null) OnStepChanged(this, new EventArgs());
		}

		public LinCurveDefinition TankData
		{
			get { return tank; }
		}

		#endregion

		#region EditPage Handling
		/* loadPage
		 * */
		private void loadPage(bool init)
		{
			// Print is disabled up front and re-enabled only by the result-step case below.
			toolPrint.Enabled = false;
			if (editPage != null)
			{
				// This must happen before the new page is created, because the new page is
				// initialized from `tank`.
				if (!init) tank = editPage.GetData();
				panelEdit.Controls.Remove((Control)editPage);				
				editPage = null;
			}
			// The open menu is hidden on every step except selection, which re-shows it.
			menFileOpen.Visible = false;
			switch (Navigator.CurrentStep.Control)
			{
				case "TankEditSelection":
					menFileOpen.Visible = true;
					editPage = new TankEditSelection();
					((TankEditSelection)editPage).OnlySIUnitsAllowed = onlySIUnitsAllowed;
					break;
				case "TankEditCap":
					editPage = new TankEditCap();
					break;
				case "TankEditCenter":
					editPage = new TankEditCenter();
					break;
				// The sphere step reuses the centre page class; the step object passed to
				// `Initialize` below is what distinguishes them.
				case "TankEditSphere":
					editPage = new TankEditCenter();
					break;
				case "TankEditAdjustment":
					editPage = new TankEditAdjustment();
					break;
				case "TankEditSegment":
					editPage = new TankEditSeg();
					break;
				case "TankEditResult":
					editPage = new TankEditResult();
					((TankEditResult)editPage).OnlySIUnitsAllowed = onlySIUnitsAllowed;
					toolPrint.Enabled = true;
					break;
			}
			// Every page class is used both as an `IEditPage` and as a `Control`, so it can be
			// docked into `panelEdit`.
			Control editControl = (Control)editPage;
			panelEdit.SuspendLayout();
			panelEdit.Controls.Add(editControl);
			editControl.Name = "edit";
			editControl.Dock = DockStyle.Fill;

			editPage.OnChanged += new TankEditBase.OnChangedEventHandler(this.OnTankChanged);
			editPage.OnAction += new TankEditBase.OnActionEventHandler(this.OnTankAction);
			editPage.OnValidation += new TankEditBase.OnValidationEventHandler(editPage_OnValidation);
			// Each page gets the current data, the step description, the bitmap folder under the
			// DTM path and the text provider.
			editPage.Initialize(tank, Navigator.CurrentStep, System.IO.Path.Combine(context.DtmPath, @"bitmaps\tankedit\"), dictionary);

			lblHeader.Text = editPage.Label;
			panelEdit.ResumeLayout();
			// The tank is re-initialized before any picture is drawn from it, the same order
			// `OnTankChanged` uses.
			tank.Initialize();
			// Geometric definitions are drawn with `TankPict` here. Other definitions are drawn
			// through `OnTankChanged`, which treats them as a `SimpleLinCurve` point table.
			if (tank is TankDefinitionBase)
			{
				TankPict tpict = new TankPict((TankDefinitionBase)tank, picTank.Width, picTank.Height);
				if (viewSettings != null) tpict.HighlightColor = viewSettings.TreeColor;
				// On the result step the page renders the whole overview at `picTank`'s size, and
				// the detail picture is hidden.
				if (Navigator.CurrentStep.Control == "TankEditResult")
				{
					pictureArea.Image = null;
					picDetail.Image = null;
					picDetail.Visible = false;
					pictureArea.Visible = true;
					picTank.Visible = true;
					panelShadow.Visible = true;
					picTank.Image = editPage.GetBitmap(picTank.Width, picTank.Height);
					// The info label is shown only when the context reports that device
					// communication is possible.
					if (context.CommunicationPossible)
					{
						labelInfo.Text = dictionary.Text("jonas_sId_488");
						labelInfo.Visible = true;
					}
					else
						labelInfo.Visible = false;
				}
				else
				{
					pictureArea.Image = null;
					// On the other steps the page supplies the detail picture, and `TankPict`
					// highlights the part the page names in `Highlight`.
					picDetail.Image = editPage.GetBitmap();
					picDetail.Visible = true;
					pictureArea.Visible = true;
					picTank.Visible = true;
					panelShadow.Visible = true;
					picTank.Image = tpict.GetBitmap(editPage.Highlight);
					labelInfo.Visible = false;
				}
			}
			else
			{
				OnTankChanged(this);
			}
		}

		/// <summary>
		/// Relabels the control and rebuilds the current page so it picks up the new texts; false
		/// keeps the user's edits.
		/// </summary>
		public void OnLanguageChanged(ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
		{
			this.dictionary = dictionary;
			this.Initialize(context, dictionary);
			loadPage(false);
		}
		#endregion
        
		#region EventHandler

		/// <summary>
		/// Raised by the page on each edit. It takes the page's data as the new `tank`,
		/// re-initializes it and redraws.
		/// </summary>
		private void OnTankChanged(object sender)
		{
			tank = editPage.GetData();
			tank.Initialize();
			picDetail.Image = editPage.GetBitmap();
			if (tank is TankDefinitionBase)
			{
				TankPict tpict = new TankPict((TankDefinitionBase)tank, picTank.Width, picTank.Height);
				if (viewSettings != null) tpict.HighlightColor = viewSettings.TreeColor;
				picTank.Image = tpict.GetBitmap(editPage.Highlight);
			}
			else
			{
				// Small blank bitmaps clear the detail and background areas; the point table is
				// then plotted in `picTank` with its selected point passed along.
				picDetail.Image = new Bitmap(10, 10);
				pictureArea.Image = new Bitmap(10, 10);
				picTank.Image = LintabGraph.GetBitmap(((SimpleLinCurve)tank).Xp, ((SimpleLinCurve)tank).Yp, picTank.Width, picTank.Height, ((SimpleLinCurve)tank).SelectedIndex, viewSettings.LinearisationBackgroundColorStandard);
			}
		}

		/// <summary>
		/// Pages request toolbar and redraw changes by action name. StandardMenu hides the five
		/// segment buttons, and SegEditMenu shows them.
		/// </summary>
		private void OnTankAction(object sender, string action)
		{
			switch (action)
			{
				case "StandardMenu":
					toolInsertSeg.Visible = false;
					toolDeleteSeg.Visible = false;
					toolUpSeg.Visible = false;
					toolDownSeg.Visible = false;
					toolSepSeg.Visible = false;
					break;
				case "SegEditMenu":
					toolInsertSeg.Visible = true;
					toolDeleteSeg.Visible = true;
					toolUpSeg.Visible = true;
					toolDownSeg.Visible = true;
					toolSepSeg.Visible = true;
					break;
				// A redraw uses the current `tank` without pulling data from the page, unlike
				// `OnTankChanged`.
				case "RedrawPicture":
					if (tank is TankDefinitionBase)
					{
						// The result step redraws only the overview, again rendered by the page
						// itself.
						if (Navigator.CurrentStep.Control == "TankEditResult")
						{
							picTank.Image = editPage.GetBitmap(picTank.Width, picTank.Height);
						}
						else
						{
							picDetail.Image = editPage.GetBitmap();
							TankPict tpict = new TankPict((TankDefinitionBase)tank, picTank.Width, picTank.Height);
							if (viewSettings != null) tpict.HighlightColor = viewSettings.TreeColor;
							picTank.Image = tpict.GetBitmap(editPage.Highlight);
						}
					}
					else
					{
						picDetail.Image = new Bitmap(10, 10);
						pictureArea.Image = new Bitmap(10, 10);
						// This branch reads the background colour from the settings file under the
						// DTM path on each redraw, and passes no selected point.
						ViewSettings settings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");
						Color linearisationBackgroundColor = settings.LinearisationBackgroundColorStandard;
						picTank.Image = LintabGraph.GetBitmap(((SimpleLinCurve)tank).Xp, ((SimpleLinCurve)tank).Yp, picTank.Width, picTank.Height, linearisationBackgroundColor);
					}
					break;
			}
		}



		/// <summary>
		/// Records the page's validity on the current step, then notifies listeners so they can
		/// re-read `CurrentStepInfo`.
		/// </summary>
		private void editPage_OnValidation(object sender, bool valid)
		{
			Navigator.CurrentStepInfo.DataValid = valid;
			if (OnStepChanged != null) OnStepChanged(this, new EventArgs());
		}


		private void menFileOpen_Click(object sender, System.EventArgs e)
		{
			// Every file action is refused with a message when the context does not allow private
			// dialogs.
			if (!context.PrivateDialogEnabled)
			{
				context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
				return;
			}
			openFile.AddExtension = true;
			openFile.DefaultExt = tankFileExtension;
			// The filter offers both the native extension and `.def`; the extension of the chosen
			// file decides which loader runs.
			openFile.Filter = String.Format("Tank|*.{0};*.def", tankFileExtension);
			openFile.FileName = "";


			if (openFile.ShowDialog() == DialogResult.OK)
			{
				// `GetExtension` includes the dot and the comparison is case-sensitive, so only a
				// lower-case `.def` goes to the import.
				if (Path.GetExtension(openFile.FileName) == ".def")
				{
					loadDefConfig(openFile.FileName);
				}
				else
				{
					loadConfig(openFile.FileName);
				}
			}
		}


		private void menFileSave_Click(object sender, System.EventArgs e)
		{
			if (!context.PrivateDialogEnabled)
			{
				context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
				return;
			}
			// With no file chosen yet, Save behaves exactly like Save As.
			if (tankFile == "")
			{
				menFileSaveAs_Click(sender, e);
				return;
			}
			saveConfig(tankFile);
			if (OnFileSaved != null) OnFileSaved(tankFile);
		}


		/// <summary>
		/// The chosen path becomes `tankFile`, so later Save calls write to it without asking
		/// again.
		/// </summary>
		private void menFileSaveAs_Click(object sender, System.EventArgs e)
		{
			if (!context.PrivateDialogEnabled)
			{
				context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
				return;
			}
			saveFile.DefaultExt = tankFileExtension;
			saveFile.Filter = String.Format("Tank|*.{0}|Table|*.txt", tankFileExtension);

			if (saveFile.ShowDialog() == DialogResult.OK)
			{
				tankFile = saveFile.FileName;
				// A `.txt` name writes the point table; any other name writes the XML definition.
				if (Path.GetExtension(tankFile) == ".txt")
				{
					saveTable(tankFile);
				}
				else
				{
					saveConfig(tankFile);
				}
				if (OnFileSaved != null) OnFileSaved(tankFile);
			}
		}


		public bool OnlySIUnitsAllowed
		{
			get { return onlySIUnitsAllowed; }
			set { onlySIUnitsAllowed = value; }
		}

		#endregion

		#region Save/Load File handling
		/// <summary>
		/// Save table file
		/// </summary>
		/// <param name="filename"></param>
		private void saveTable(String filename)
		{
			// Writes one line per point: X to three decimals, padded to 13 characters, a space,
			// then Y to three decimals. Commas are turned into dots, so the decimal separator is a
			// dot in any culture. For example, X 1.5 and Y 20 give "1.500", eight spaces, then "
			// 20.000".
			FileInfo fileInfo = new FileInfo(filename);
			FileStream fileStream;
			fileStream = fileInfo.Create();
			StreamWriter w = new StreamWriter(fileStream);
			double last = double.MinValue;
			for (int i = 0; i < tank.Xp.Length; i++)
			{
				// Writing stops at the first X smaller than the one before, while equal values are
				// kept. For example, Xp {0, 1, 0.5} writes two lines.
				if (tank.Xp[i] < last) 
                {
				    // Setting the index to the length ends the loop after the increment.
				    i = tank.Xp.Length;
                }
				else
				{
					String line = tank.Xp[i].ToString("0.000").PadRight(13, ' ') + " " + tank.Yp[i].ToString("0.000");
					// The "0.000" format has no group separator, so only the decimal separator is
					// affected.
					line = line.Replace(",", ".");
					w.WriteLine(line);
					last = tank.Xp[i];
				}
			}
			w.Flush();
			w.Close();
		}

		/// <summary>
		/// Save tank file
		/// </summary>
		/// <param name="filename"></param>
		private void saveConfig(string filename)
		{
			// Stores the whole definition as XML; `loadConfig` reads it back with the matching
			// reader.
			LinCurveDefinition.SaveObjectAsXml(tank, filename);
		}

		/// <summary>
		/// Load tank file
		/// </summary>
		/// <param name="filename"></param>
		private void loadConfig(string filename)
		{
			// A null read leaves the current tank and step untouched. Otherwise `SetTankData`
			// restarts the wizard with the loaded object.
			LinCurveDefinition obj = LinCurveDefinition.ReadObjectFromXml(filename);
			if (obj != null)
				SetTankData(obj);
		}
		#endregion

		#region ToolBar interface
		private void tools_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons without a Tag, and Tags with no case, such as the insert button, do nothing
			// here.
			if( e == null || e.Button == null || e.Button.Tag == null) return;
			switch (e.Button.Tag.ToString())
			{
				// The segment buttons are visible only after a page sends SegEditMenu, which is
				// how these casts rely on a segment page being current.
				case "segDelete":
					((TankEditSeg)editPage).EditAction(TankEditSeg.EditActions.delete);
					break;
				case "segUp":
					((TankEditSeg)editPage).EditAction(TankEditSeg.EditActions.moveUp);
					break;
				case "segDown":
					((TankEditSeg)editPage).EditAction(TankEditSeg.EditActions.moveDown);
					break;
				case "print":
					if (!context.PrivateDialogEnabled)
					{
						context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
						return;
					}else if (print != null)
					{
						string vu = "";
						string vf = "";
						double vfact = 1;
						if (editPage is TankEditResult)
						{
							TankEditResult vcombo = (TankEditResult)editPage;
							vu = vcombo.VolumnUnit;
							vf = vcombo.VolumnFormat;
							vfact = vcombo.VolumnFactor;
						}
						print(tank, vu, vf, vfact);
					}
					break;
			}                           
		}


		/// <summary>
		/// Each insert menu item asks the segment page to add one segment of the named shape.
		/// </summary>
		private void menuInsBox_Click(object sender, System.EventArgs e)
		{
			((TankEditSeg)editPage).EditAction(TankEditSeg.EditActions.add, TankSegment.TankSegmentType.box);
		}

		private void menuInsCone_Click(object sender, System.EventArgs e)
		{
			((TankEditSeg)editPage).EditAction(TankEditSeg.EditActions.add, TankSegment.TankSegmentType.cone);
		}

		private void menuInsCyl_Click(object sender, System.EventArgs e)
		{
			((TankEditSeg)editPage).EditAction(TankEditSeg.EditActions.add, TankSegment.TankSegmentType.cylinder);
		}

		private void menuInsPyr_Click(object sender, System.EventArgs e)
		{
			((TankEditSeg)editPage).EditAction(TankEditSeg.EditActions.add, TankSegment.TankSegmentType.pyramid);
		}
		#endregion

		/// <summary>
		/// Sizes the overview to the panel height minus 26 at a 1.2 width-to-height ratio, capped
		/// at half the panel width minus 60. With a 702x210 panel: height 184 and width 220 (under
		/// the 291 cap), left 351 and top 12.
		/// </summary>
		private void TankEditMain_Resize(object sender, System.EventArgs e)
		{
			// Anchoring is cleared so the docking layout does not move the box away from this
			// manual placement.
			picTank.Anchor = AnchorStyles.None;
			picTank.Height = panelPict.Height - 26;
			picTank.Width = (int)(picTank.Height * 1.2);
			if (picTank.Width > panelPict.Width / 2 - 60)
			{
				picTank.Width = panelPict.Width / 2 - 60;
				picTank.Height = (int)(picTank.Width / 1.2);
			}
			picTank.Left = panelPict.Width / 2;
			picTank.Top = (panelPict.Height - picTank.Height) / 2 - 1;
			panelShadow.Anchor = AnchorStyles.None;
			panelShadow.Width = picTank.Width;
			panelShadow.Height = picTank.Height;
			// The shadow matches the picture's size, offset 5 pixels down and right.
			panelShadow.Top = picTank.Top + 5;
			panelShadow.Left = picTank.Left + 5;
			// Bitmaps are rendered at `picTank`'s pixel size, so they are redrawn after every
			// resize.
			if (editPage != null) OnTankAction(sender, "RedrawPicture");
		}

		/// <summary>
		/// `OverwritePrompt` is off, so this handler asks through the context's question box
		/// instead. An empty name, or a No answer, cancels and keeps the dialog open.
		/// </summary>
		private void saveFile_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (sender is SaveFileDialog)
			{
				SaveFileDialog obj = (sender as SaveFileDialog);
				String fileName = obj.FileName;
				if (fileName == "")
				{
					e.Cancel = true;
					return;
				}
				if (System.IO.File.Exists(fileName))
				{
					DialogResult dresult = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("lukas_sId_120", fileName), MessageBoxButtons.YesNo);
					if (dresult == DialogResult.No)
					{
						e.Cancel = true;
						return;
					}
				}
			}

		}

		#region Import ASMtank
		/// <summary>
		/// Load def file
		/// </summary>
		/// <param name="filename"></param>
		private void loadDefConfig(string filename)
		{
			// Converts a key-value `.def` file into a tank definition. The `T_Meh` code picks the
			// unit text and a multiplier applied to each length read; an unknown code leaves the
			// unit empty and the factor 1. For example, code 1 with `Wd` 12.5 gives `WallThk` 125
			// with unit mm.
			IniFile def = new IniFile(filename);
			StreamReader reader = new StreamReader(filename);
			int unitFactor = 1;
			TankDefinitionBase baseTank = null;
			bool isQS = false;
			int maxSegment = 0;
			TankSegment seg = null;
			string unit = "";
			switch (def.GetIniValue("Tank", "T_Meh"))
			{
				case "0":
					unit = "m";
					break;
				case "1":
					unit = "mm";
					unitFactor = 10;
					break;
				case "2":
					unit = "mm";
					break;
				case "3":
					unit = "ft";
					break;
				case "4":
					unit = "in";
					break;
				case "11":
					unit = "ft";
					unitFactor = 3;
					break;
			}
			// `T_Typ` 1 and 2 read the same `TypSL` keys, 3 reads `TypK`, and 4 reads segments
			// from `TypU`; any other value leaves `baseTank` null and the current tank unchanged.
			switch (def.GetIniValue("Tank", "T_Typ"))
			{
				case "1":
					TankDefinitionSt tankst = new TankDefinitionSt();
					tankst.WallThk = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "Wd"))*unitFactor;
					// The top end comes from the "A" keys and the bottom end from "C". Both ends
					// are then given the shell's inner diameter `B_DI`.
					tankst.top = loadTankEnd(def, "A", unitFactor);
					tankst.top.InnerDia = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "B_DI"))*unitFactor;
					tankst.InnerDia = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "B_DI"))*unitFactor;
					tankst.CentralHeight = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "B_ZH"))*unitFactor;
					tankst.bottom = loadTankEnd(def, "C", unitFactor);
					tankst.bottom.InnerDia = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "B_DI"))*unitFactor;
					tankst.AbglHe_0 = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "H_0"))*unitFactor;
					tankst.AbglHe_100 = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "H_100"))*unitFactor;
					tankst.Unit = unit;
					baseTank = tankst;
					break;
				case "2":
					TankDefinitionLy tankly = new TankDefinitionLy();
					tankly.WallThk = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "Wd"))*unitFactor;
					// The angle is not multiplied by the unit factor.
					tankly.Angle = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "N_W"));
					tankly.top = loadTankEnd(def, "A", unitFactor);
					tankly.top.InnerDia = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "B_DI"))*unitFactor;
					tankly.InnerDia = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "B_DI"))*unitFactor;
					tankly.CentralHeight = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "B_ZH"))*unitFactor;
					tankly.bottom = loadTankEnd(def, "C", unitFactor);
					tankly.bottom.InnerDia = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "B_DI"))*unitFactor;
					tankly.AbglHe_0 = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "H_0"))*unitFactor;
					tankly.AbglHe_100 = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "H_100"))*unitFactor;
					tankly.Unit = unit;
					baseTank = tankly;
					break;
				case "3":
					TankDefinitionSphere tankhu = new TankDefinitionSphere();
					tankhu.InnerDia = DtmMethodsBase.DoubleParse(def.GetIniValue("TypK", "B_DI"))*unitFactor;
					tankhu.AbglHe_0 = DtmMethodsBase.DoubleParse(def.GetIniValue("TypK", "H_0"))*unitFactor;
					tankhu.AbglHe_100 = DtmMethodsBase.DoubleParse(def.GetIniValue("TypK", "H_100"))*unitFactor;
					tankhu.Unit = unit;
					baseTank = tankhu;
					break;
				case "4":
					TankDefinitionSegment tankseg = new TankDefinitionSegment();
					// `U_QS` "1" selects box and pyramid segments; any other value selects
					// cylinder and cone segments.
					isQS = def.GetIniValue("TypU", "U_QS") == "1";
					maxSegment = DtmMethodsBase.IntParse(def.GetIniValue("TypU", "U_N"));
					tankseg.AbglHe_0 = DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "H_0"))*unitFactor;
					tankseg.AbglHe_100 = DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "H_100"))*unitFactor;
					// Segment keys carry a two-digit index, so segment 3 reads `U_Typ03`,
					// `U_DB03`, `U_H03` and so on, and segments are added in index order.
					for (int i = 1; i <= maxSegment; i++)
					{
						// Types 2 and 3 build identical segments from the same keys.
						switch (def.GetIniValue("TypU", "U_Typ" + i.ToString("00")))
						{
							case "1":
								if (isQS)
								{
									seg = new TankSegmentBox();
									// Each value is scaled, then turned back into text because
									// `SetProperty` takes a string.
									seg.SetProperty(TankSegment.Properties.xB, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DB" + i.ToString("00")))*unitFactor).ToString());
									seg.SetProperty(TankSegment.Properties.yB, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DBZ" + i.ToString("00")))*unitFactor).ToString());
								}
								else
								{
									seg = new TankSegmentCylinder();
									seg.SetProperty(TankSegment.Properties.xB, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DB" + i.ToString("00")))*unitFactor).ToString());
								}
								break;
							case "2":
								if (isQS)
								{
									seg = new TankSegmentPyramid();
									seg.SetProperty(TankSegment.Properties.xB, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DB" + i.ToString("00")))*unitFactor).ToString());
									seg.SetProperty(TankSegment.Properties.xT, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DT" + i.ToString("00")))*unitFactor).ToString());
									seg.SetProperty(TankSegment.Properties.yB, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DBZ" + i.ToString("00")))*unitFactor).ToString());
									seg.SetProperty(TankSegment.Properties.yT, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DTZ" + i.ToString("00")))*unitFactor).ToString());
								}
								else
								{
									seg = new TankSegmentCone();
									seg.SetProperty(TankSegment.Properties.xB, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DB" + i.ToString("00")))*unitFactor).ToString());
									seg.SetProperty(TankSegment.Properties.xT, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DT" + i.ToString("00")))*unitFactor).ToString());
								}
								break;
							case "3":
								if (isQS)
								{
									seg = new TankSegmentPyramid();
									seg.SetProperty(TankSegment.Properties.xB, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DB" + i.ToString("00")))*unitFactor).ToString());
									seg.SetProperty(TankSegment.Properties.xT, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DT" + i.ToString("00")))*unitFactor).ToString());
									seg.SetProperty(TankSegment.Properties.yB, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DBZ" + i.ToString("00")))*unitFactor).ToString());
									seg.SetProperty(TankSegment.Properties.yT, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DTZ" + i.ToString("00")))*unitFactor).ToString());
								}
								else
								{
									seg = new TankSegmentCone();
									seg.SetProperty(TankSegment.Properties.xB, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DB" + i.ToString("00")))*unitFactor).ToString());
									seg.SetProperty(TankSegment.Properties.xT, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_DT" + i.ToString("00")))*unitFactor).ToString());
								}
								break;
						}
						// Every segment gets its height from `U_Hnn`, whatever its shape.
						seg.SetProperty(TankSegment.Properties.h, (DtmMethodsBase.DoubleParse(def.GetIniValue("TypU", "U_H" + i.ToString("00")))*unitFactor).ToString());
						tankseg.Items.Add(seg);
					}
					baseTank = tankseg;
					break;
			}
			// The import replaces the current tank only when a known type was read, and restarts
			// the wizard like an XML load.
			if (baseTank != null) SetTankData(baseTank);
		}

		/// <summary>
		/// Read tank end
		/// </summary>
		/// <param name="def"></param>
		/// <param name="sSegmentChar"></param>
		/// <param name="iUnitFactor"></param>
		/// <returns></returns>
		private TankEnd loadTankEnd(IniFile def, string sSegmentChar, int iUnitFactor)
		{
			// Maps the trimmed `<letter>_Typ` code to an end class, with codes 6 and 7 both giving
			// `TankEndDin6608`. Sizes are then read by type, and all lengths are multiplied by the
			// unit factor.
			TankEnd tankend = null;
			switch (def.GetIniValue("TypSL", sSegmentChar + "_Typ").Trim())
			{
				case "0": // Flat
					tankend = new TankEndFlat();
					break;
				case "1": // Kloepper 2:1
					tankend = new TankEndSpheric();
					break;
				case "2": // Conic
					tankend = new TankEndCone();
					break;
				case "3": // Kloepper
					tankend = new TankEndKloepper();
					break;
				case "4":// Toriconic
					tankend = new TankEndKorbbogen();
					break;
				case "5": // slope
					tankend = new TankEndSlope();
					break;
				case "6": // Korbboden
					tankend = new TankEndDin6608();
					break;
				case "7": // Korbboden
					tankend = new TankEndDin6608();
					break;
			}
			// The type checks are independent, so an end matching more than one check receives
			// each matching set of values.
			if (tankend is TankEndRounded)
			{
				((TankEndRounded)tankend).H1 = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", sSegmentChar + "_H1"))*iUnitFactor;
				((TankEndRounded)tankend).WallThk = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", "Wd"))*iUnitFactor;
			}
			// Spherical and flat ends take their height from `_H`; slope and cone ends use `_HS`.
			if (tankend is TankEndSpheric || tankend is TankEndFlat)
				tankend.Height = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", sSegmentChar + "_H"))*iUnitFactor;
			if (tankend is TankEndSlope)
				tankend.Height = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", sSegmentChar + "_HS"))*iUnitFactor;
			if (tankend is TankEndCone)
			{
				// A cone end also reads its end diameter from `_DE`.
				tankend.Height = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", sSegmentChar + "_HS"))*iUnitFactor;
				((TankEndCone)tankend).EndDia = DtmMethodsBase.DoubleParse(def.GetIniValue("TypSL", sSegmentChar + "_DE"))*iUnitFactor;
			}

			return tankend;
		}

        /// <summary>
        /// Signature of the host's print handler; its bool result is not read by
        /// `tools_ButtonClick`.
        /// </summary>
        public delegate bool Print(LinCurveDefinition tank, string sVolumnUnit, string sVolumnFormat, double dVolumnFactor);
        public event Print print;
        /// <summary>
        /// Raised with the written path after Save or Save As has written a file.
        /// </summary>
        public delegate void OnFileSavedEvent(string filePath);
        public event OnFileSavedEvent OnFileSaved;
		#endregion
	}
}
