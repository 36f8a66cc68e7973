/*
 * Wizard page that binds seven dropdowns to device variables, draws a preview of the display from
 * those variables, and downloads edited values to the device. initPage sets labels, binds each
 * dropdown with Initialize, then reads the values and draws the preview. The value-changed
 * handlers pass each edit to its control through OnValueChanged and set downloadRequired.
 * StartAsynchronousAction serializes the variables into a download request sent through onAction.
 * CallbackMessage takes the communication results: it refreshes the controls on success, shows an
 * error box on failure, and ends the pending action for downloads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI {
	/// <summary>
	/// Wizard page that edits language, display mode, four displayed values and backlight, previews
	/// the display, and downloads changes.
	/// </summary>
	public class DisplayPageDis82 : AssistentPageBase {
		/// <summary>
		/// Command name passed to onAction together with the serialized download request.
		/// </summary>
		private const string downloadCommand = "Download";
		// Designervariablen
		#region Designer generated code
		private sgControls.sgLabel sgLabelHeader;
		private sgControls.sgLabel sgLabelDisplay;
		private Util.sgDropdownListAssistent sgDropdownListDisplaySelection;
		private Util.sgDropdownListAssistent sgDropdownListLight;
		private Util.sgDropdownListAssistent sgDropdownListDisplay1;
		private Util.sgDropdownListAssistent sgDropdownListDisplay2;
		private Util.sgDropdownListAssistent sgDropdownListDisplay3;
		private Util.sgDropdownListAssistent sgDropdownListDisplay4;
		private PictureBox pictureBoxDisplay;
		private Util.sgDropdownListAssistent sgDropdownListLanguageSelection;
		internal static int marginLeft = 30;
		/// <summary>
		/// Starts false. Every value-changed handler sets it, and StartAsynchronousAction builds a
		/// download only while it is true.
		/// </summary>
		private bool downloadRequired;

		#endregion
		/// <summary>
		/// Replaced on each showInfo call. It holds the generator that produced the current preview
		/// image.
		/// </summary>
		private Util.PictureGenerator pictGen;

		// --------------------------------------------
		// Methoden
		// --------------------------------------------

		public DisplayPageDis82() {
			InitializeComponent();
			// Sets the base-class minimumSize to 750x300, smaller than the 856x448 size that
			// InitializeComponent gives the page.
			minimumSize = new Size(750, 300);
		}

		#region Component Designer generated code
		/// <summary>
		/// Builds the controls inside the base panelPicture, sets German default labels that
		/// initPage later overwrites with dictionary text, and wires every dropdown's ValueChanged
		/// to its handler. Each SetChildIndex(..., 0) moves a control to the front, so the language
		/// dropdown, set last, ends frontmost.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DisplayPageDis82));
			this.sgDropdownListDisplaySelection = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.pictureBoxDisplay = new System.Windows.Forms.PictureBox();
			this.sgLabelDisplay = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgDropdownListDisplay1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgDropdownListDisplay2 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgDropdownListDisplay3 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgDropdownListDisplay4 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgDropdownListLight = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgDropdownListLanguageSelection = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.panelPicture.SuspendLayout();

			this.panelPicture.Controls.Add(this.sgDropdownListLanguageSelection);
			this.panelPicture.Controls.Add(this.sgDropdownListLight);
			this.panelPicture.Controls.Add(this.sgDropdownListDisplay4);
			this.panelPicture.Controls.Add(this.sgDropdownListDisplay3);
			this.panelPicture.Controls.Add(this.sgDropdownListDisplay2);
			this.panelPicture.Controls.Add(this.sgDropdownListDisplay1);
			this.panelPicture.Controls.Add(this.sgLabelDisplay);
			this.panelPicture.Controls.Add(this.pictureBoxDisplay);
			this.panelPicture.Controls.Add(this.sgDropdownListDisplaySelection);
			this.panelPicture.Controls.Add(this.sgLabelHeader);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(856, 336);
			this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListDisplaySelection, 0);
			this.panelPicture.Controls.SetChildIndex(this.pictureBoxDisplay, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgLabelDisplay, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListDisplay1, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListDisplay2, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListDisplay3, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListDisplay4, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListLight, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListLanguageSelection, 0);

			this.panelEdit.Location = new System.Drawing.Point(0, 368);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(856, 80);

			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(856, 32);
			this.labelHeader.Name = "labelHeader";
			this.lblHdInfo.Name = "lblHdInfo";

			this.vvoProgressBar1.Name = "vvoProgressBar1";
			this.vvoProgressBar1.Size = new System.Drawing.Size(856, 36);




			// sgDropdownListDisplaySelection
			// 
			this.sgDropdownListDisplaySelection.CurrentValue = null;
			this.sgDropdownListDisplaySelection.CurrentValueId = -1;
			this.sgDropdownListDisplaySelection.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListDisplaySelection.HelpLink = null;
			this.sgDropdownListDisplaySelection.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgDropdownListDisplaySelection.Label = "Darstellung";
			this.sgDropdownListDisplaySelection.Location = new System.Drawing.Point(8, 120);
			this.sgDropdownListDisplaySelection.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListDisplaySelection.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListDisplaySelection.Name = "sgDropdownListDisplaySelection";
			this.sgDropdownListDisplaySelection.Size = new System.Drawing.Size(584, 24);
			this.sgDropdownListDisplaySelection.Sorted = false;
			this.sgDropdownListDisplaySelection.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListDisplaySelection.TabIndex = 32;
			this.sgDropdownListDisplaySelection.ToolTip = null;
			this.sgDropdownListDisplaySelection.ToolTipStatus = null;
			this.sgDropdownListDisplaySelection.ValueChanged += new System.EventHandler(this.sgDropdownListDisplaySelection_ValueChanged);
			// 
			// sgLabelHeader 
			// 
			this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.sgLabelHeader.HelpLink = null;
			this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
			this.sgLabelHeader.Label = "Einstellung der Anzeigewerte";
			this.sgLabelHeader.Location = new System.Drawing.Point(8, 48);
			this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
			this.sgLabelHeader.Name = "sgLabelHeader";
			this.sgLabelHeader.Size = new System.Drawing.Size(584, 24);
			this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgLabelHeader.TabIndex = 39;
			this.sgLabelHeader.ToolTip = null;
			this.sgLabelHeader.ToolTipStatus = null;
			// 
			// pictureBoxDisplay
			// 
			this.pictureBoxDisplay.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxDisplay.Image")));
			this.pictureBoxDisplay.Location = new System.Drawing.Point(576, 80);
			this.pictureBoxDisplay.Name = "pictureBoxDisplay";
			this.pictureBoxDisplay.Size = new System.Drawing.Size(232, 192);
			this.pictureBoxDisplay.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxDisplay.TabIndex = 42;
			this.pictureBoxDisplay.TabStop = false;
			// 
			// sgLabelDisplay 
			// 
			this.sgLabelDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.sgLabelDisplay.HelpLink = null;
			this.sgLabelDisplay.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgLabelDisplay.Label = "Anzeigewerte";
			this.sgLabelDisplay.Location = new System.Drawing.Point(8, 160);
			this.sgLabelDisplay.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabelDisplay.MeasValueStatusSymbolInfo = "";
			this.sgLabelDisplay.Name = "sgLabelDisplay";
			this.sgLabelDisplay.Size = new System.Drawing.Size(584, 24);
			this.sgLabelDisplay.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgLabelDisplay.TabIndex = 43;
			this.sgLabelDisplay.ToolTip = null;
			this.sgLabelDisplay.ToolTipStatus = null;
			// 
			// sgDropdownListDisplay1
			// 
			this.sgDropdownListDisplay1.CurrentValue = null;
			this.sgDropdownListDisplay1.CurrentValueId = -1;
			this.sgDropdownListDisplay1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListDisplay1.HelpLink = null;
			this.sgDropdownListDisplay1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Large;
			this.sgDropdownListDisplay1.Label = "Anzeigewert 1";
			this.sgDropdownListDisplay1.Location = new System.Drawing.Point(8, 192);
			this.sgDropdownListDisplay1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListDisplay1.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListDisplay1.Name = "sgDropdownListDisplay1";
			this.sgDropdownListDisplay1.Size = new System.Drawing.Size(584, 24);
			this.sgDropdownListDisplay1.Sorted = false;
			this.sgDropdownListDisplay1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListDisplay1.TabIndex = 44;
			this.sgDropdownListDisplay1.ToolTip = null;
			this.sgDropdownListDisplay1.ToolTipStatus = null;
			this.sgDropdownListDisplay1.ValueChanged += new System.EventHandler(this.sgDropdownListDisplay1_ValueChanged);
			// 
			// sgDropdownListDisplay2
			// 
			this.sgDropdownListDisplay2.CurrentValue = null;
			this.sgDropdownListDisplay2.CurrentValueId = -1;
			this.sgDropdownListDisplay2.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListDisplay2.HelpLink = null;
			this.sgDropdownListDisplay2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Large;
			this.sgDropdownListDisplay2.Label = "Anzeigewert 2";
			this.sgDropdownListDisplay2.Location = new System.Drawing.Point(8, 224);
			this.sgDropdownListDisplay2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListDisplay2.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListDisplay2.Name = "sgDropdownListDisplay2";
			this.sgDropdownListDisplay2.Size = new System.Drawing.Size(584, 24);
			this.sgDropdownListDisplay2.Sorted = false;
			this.sgDropdownListDisplay2.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListDisplay2.TabIndex = 45;
			this.sgDropdownListDisplay2.ToolTip = null;
			this.sgDropdownListDisplay2.ToolTipStatus = null;
			this.sgDropdownListDisplay2.ValueChanged += new System.EventHandler(this.sgDropdownListDisplay2_ValueChanged);
			// 
			// sgDropdownListDisplay3
			// 
			this.sgDropdownListDisplay3.CurrentValue = null;
			this.sgDropdownListDisplay3.CurrentValueId = -1;
			this.sgDropdownListDisplay3.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListDisplay3.HelpLink = null;
			this.sgDropdownListDisplay3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Large;
			this.sgDropdownListDisplay3.Label = "Anzeigewert 3";
			this.sgDropdownListDisplay3.Location = new System.Drawing.Point(8, 256);
			this.sgDropdownListDisplay3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListDisplay3.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListDisplay3.Name = "sgDropdownListDisplay3";
			this.sgDropdownListDisplay3.Size = new System.Drawing.Size(584, 24);
			this.sgDropdownListDisplay3.Sorted = false;
			this.sgDropdownListDisplay3.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListDisplay3.TabIndex = 46;
			this.sgDropdownListDisplay3.ToolTip = null;
			this.sgDropdownListDisplay3.ToolTipStatus = null;
			this.sgDropdownListDisplay3.ValueChanged += new System.EventHandler(this.sgDropdownListDisplay3_ValueChanged);
			// 
			// sgDropdownListDisplay4
			// 
			this.sgDropdownListDisplay4.CurrentValue = null;
			this.sgDropdownListDisplay4.CurrentValueId = -1;
			this.sgDropdownListDisplay4.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListDisplay4.HelpLink = null;
			this.sgDropdownListDisplay4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Large;
			this.sgDropdownListDisplay4.Label = "Anzeigewert 4";
			this.sgDropdownListDisplay4.Location = new System.Drawing.Point(8, 288);
			this.sgDropdownListDisplay4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListDisplay4.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListDisplay4.Name = "sgDropdownListDisplay4";
			this.sgDropdownListDisplay4.Size = new System.Drawing.Size(584, 24);
			this.sgDropdownListDisplay4.Sorted = false;
			this.sgDropdownListDisplay4.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListDisplay4.TabIndex = 47;
			this.sgDropdownListDisplay4.ToolTip = null;
			this.sgDropdownListDisplay4.ToolTipStatus = null;
			this.sgDropdownListDisplay4.ValueChanged += new System.EventHandler(this.sgDropdownListDisplay4_ValueChanged);
			// 
			// sgDropdownListLight
			// 
			this.sgDropdownListLight.CurrentValue = null;
			this.sgDropdownListLight.CurrentValueId = -1;
			this.sgDropdownListLight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListLight.HelpLink = null;
			this.sgDropdownListLight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgDropdownListLight.Label = "Beleuchtung";
			this.sgDropdownListLight.Location = new System.Drawing.Point(8, 328);
			this.sgDropdownListLight.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListLight.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListLight.Name = "sgDropdownListLight";
			this.sgDropdownListLight.Size = new System.Drawing.Size(584, 24);
			this.sgDropdownListLight.Sorted = false;
			this.sgDropdownListLight.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListLight.TabIndex = 48;
			this.sgDropdownListLight.ToolTip = null;
			this.sgDropdownListLight.ToolTipStatus = null;
			this.sgDropdownListLight.ValueChanged += new System.EventHandler(this.sgDropdownListLight_ValueChanged);
			// 
			// sgDropdownListLanguageSelection
			// 
			this.sgDropdownListLanguageSelection.CurrentValue = null;
			this.sgDropdownListLanguageSelection.CurrentValueId = -1;
			this.sgDropdownListLanguageSelection.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
			this.sgDropdownListLanguageSelection.HelpLink = null;
			this.sgDropdownListLanguageSelection.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgDropdownListLanguageSelection.Label = "Sprache";
			this.sgDropdownListLanguageSelection.Location = new System.Drawing.Point(8, 88);
			this.sgDropdownListLanguageSelection.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDropdownListLanguageSelection.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListLanguageSelection.Name = "sgDropdownListLanguageSelection";
			this.sgDropdownListLanguageSelection.Size = new System.Drawing.Size(584, 24);
			this.sgDropdownListLanguageSelection.Sorted = false;
			this.sgDropdownListLanguageSelection.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListLanguageSelection.TabIndex = 49;
			this.sgDropdownListLanguageSelection.ToolTip = null;
			this.sgDropdownListLanguageSelection.ToolTipStatus = null;
			this.sgDropdownListLanguageSelection.ValueChanged += new System.EventHandler(this.sgDropdownListLanguageSelection_ValueChanged);


			// 
			// DisplayPageDis82
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Name = "DisplayPageDis82";
			this.Size = new System.Drawing.Size(856, 448);
			this.panelPicture.ResumeLayout(false);
		}
		#endregion

		// --------------------------------------------

		/// <summary>
		/// Page-Action when pressing Next-Button
		/// </summary>
		/// <returns></returns>
		public override bool ValidatePage() {
			// Forward navigation is always allowed. Sending changes is left to
			// StartAsynchronousAction.
			navigator.BlockStepForward = false;
			return true;
		}

		/// <summary>
		/// Page-Action called from BasePage.StepInto()
		/// </summary>
		/// <returns></returns>
		protected override bool initPage() {
			// Unlike the labels set below, the header text is fixed and not looked up in the
			// dictionary.
			labelHeader.Text = "Quick Setup VEGADIS 82 (Einstellung der Anzeigewerte)";
			panelHeader.Visible = true;
			panelHeader.BackColor = System.Drawing.SystemColors.Control;
			panelEdit.Visible = false;


			this.panelPicture.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelPicture.BackColor = System.Drawing.Color.White;
			// The edit panel is hidden and collapsed to zero height so the docked picture panel
			// takes the whole page.
			this.panelEdit.Height = 0;


			// The navigator must be a SetupAssiNavigatorDis82, or these casts throw
			// InvalidCastException.
			InitProgressInfo(((SetupAssiNavigatorDis82)navigator).MaxStep, ((SetupAssiNavigatorDis82)navigator).CurrentStep, ((SetupAssiNavigatorDis82)navigator).CurrentPageInfo);
			// Displays the step values that InitProgressInfo just stored.
			showProgressStep();

			// Set before the dropdowns below receive arg through Initialize.
			arg.AssistantMode = true;

			// Dictionary keys replace the German designer defaults, so the labels follow the
			// dictionary's language.
			sgLabelHeader.Label = arg.Dictionary.Text("3546");
			sgDropdownListLanguageSelection.Label = arg.Dictionary.Text("4602"); // Sprache
			sgDropdownListDisplaySelection.Label = arg.Dictionary.Text("4608"); // Darstellung
			sgLabelDisplay.Label = arg.Dictionary.Text("dev1_sId_131108_101103"); // Anzeigewerte
			sgDropdownListDisplay1.Label = arg.Dictionary.Text("dev1_sId_120206_081830"); // Anzeigewert 1
			sgDropdownListDisplay2.Label = arg.Dictionary.Text("Dev2_sId_120418_125019"); // Anzeigewert 2
			sgDropdownListDisplay3.Label = arg.Dictionary.Text("Dev2_sId_130925_155243"); // Anzeigewert 3
			sgDropdownListDisplay4.Label = arg.Dictionary.Text("Dev2_sId_130925_155404"); // Anzeigewert 4
			sgDropdownListLight.Label = arg.Dictionary.Text("dev2_sId_257");              // Backlight


			// Each dropdown must be bound to its device variable before updateControls reads
			// values.
			sgDropdownListLanguageSelection.Initialize("MenuLanguageSel", arg);
			sgDropdownListDisplaySelection.Initialize("PlicscomPageIdSel", arg);
			sgDropdownListDisplay1.Initialize("DisplayedValue1Sel", arg);
			sgDropdownListDisplay2.Initialize("DisplayedValue2Sel", arg);
			sgDropdownListDisplay3.Initialize("DisplayedValue3Sel", arg);
			sgDropdownListDisplay4.Initialize("DisplayedValue4Sel", arg);
			sgDropdownListLight.Initialize("BacklightSel", arg);

			// Reads each bound variable into its dropdown and then redraws the preview.
			updateControls();
			showInfo();

			return true;
		}

		public override string CallbackMessage(string messageType, object messageData) {
			// Any messageData that is not a CommServiceResult is ignored. The method still returns
			// "1".
			if (messageData is CommServiceResult) {
				CommServiceResult csResult = messageData as CommServiceResult;

				// A downloadGui result passes through this block and also the next one. On success
				// the controls refresh before the action ends. On failure the exclamation box is
				// shown once in each block.
				if (csResult.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString() ||
					csResult.JobType == CommJob.JobTypes.downloadGui.ToString()) {

					// Only a Success value of exactly 1 counts as success. Any other value,
					// including 0, takes the error branch.
					if (csResult.Success == 1) {
						// A successful read or write refreshes every dropdown and the preview from
						// the device variables.
						updateControls();
					}
					else {
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_248")); // Fehler in der Kommunikation!
					}
				}
				if (csResult.JobType == CommJob.JobTypes.downloadGui.ToString()) {
					if (csResult.Success == 1) {
						// A download ends the async action. On failure, a message box appears
						// first and the action ends as unsuccessful.
						onAsyncActionFinished(true);
					}
					else {
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_248")); // Fehler in der Kommunikation!
						onAsyncActionFinished(false);
					}
				}
			}

			// This always returns "1", whatever the job type or result.
			return "1";
		}

		public override bool StartAsynchronousAction() {
			String returnString = "";
			// downloadRequired is set only by the value-changed handlers and is never reset here,
			// so any later entry into this method downloads again.
			if (downloadRequired && arg.Context.CommunicationPossible) {

				//Zurücknavigation verbieten.
				navigator.BlockStepBack = true;
				onDataChanged();

				DtmLibrary.DownloadRequestInfo download = new DtmLibrary.DownloadRequestInfo();
				// The current instance data is serialized into the request. DownloadAll and
				// SynchronizedMode are false, so this is a partial download that does not wait for
				// completion.
				download.InstanceDataXml = arg.Variables.Serialize();
				download.DownloadAll = false;
				download.SynchronizedMode = false;

				// returnString is filled through ref. Its value decides the method's result below.
				onAction(downloadCommand, download.Serialize(), ref returnString);
			}
			// Returns true only when onAction set returnString to "1". With no pending change or
			// no communication, it returns false and no download is started.
			return returnString.Equals("1");
		}

		/// <summary>
		/// Refreshes in screen order: language, display mode, the four values, then backlight. The
		/// preview is redrawn last so it reflects all refreshed variables.
		/// </summary>
		private void updateControls() {
			// Anzeigesprache
			this.sgDropdownListLanguageSelection.UpdateValue();

			// Anzeigeseite
			this.sgDropdownListDisplaySelection.UpdateValue();

			// Anzeigewerte
			this.sgDropdownListDisplay1.UpdateValue();
			this.sgDropdownListDisplay2.UpdateValue();
			this.sgDropdownListDisplay3.UpdateValue();
			this.sgDropdownListDisplay4.UpdateValue();

			// Beleuchtung
			this.sgDropdownListLight.UpdateValue();

			showInfo();
		}

		private void showInfo() {
			// The generator is fetched and initialized on every redraw. The bitmap folder path
			// needs the trailing backslash.
			pictGen = Util.PictureGenerator.GetPictureGenerator("PictureGeneratorDisplayDis80");
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			// Replaces the image loaded from resources in InitializeComponent.
			pictureBoxDisplay.Image = pictGen.GetPicture("");
		}


		/// <summary>
		/// OnValueChanged runs before updateControls, so the refresh happens after the control has
		/// handled the edit.
		/// </summary>
		private void sgDropdownListDisplaySelection_ValueChanged(object sender, System.EventArgs e) {
			this.sgDropdownListDisplaySelection.OnValueChanged();
			downloadRequired = true;
			updateControls();
		}

		private void sgDropdownListDisplay1_ValueChanged(object sender, System.EventArgs e) {
			sgDropdownListDisplay1.OnValueChanged();
			// Only this handler and the display-mode handler redraw the preview at once. The other
			// handlers only mark the change for download.
			updateControls();
			// The order of these two steps does not matter, because updateControls does not read
			// downloadRequired.
			downloadRequired = true;
		}
		/// <summary>
		/// Edits to values 2 to 4, backlight and language appear in the preview only at the next
		/// updateControls. That happens after a successful upload or download callback, or after a
		/// change to display mode or value 1.
		/// </summary>
		private void sgDropdownListDisplay2_ValueChanged(object sender, System.EventArgs e) {
			sgDropdownListDisplay2.OnValueChanged();
			downloadRequired = true;
		}
		private void sgDropdownListDisplay3_ValueChanged(object sender, System.EventArgs e) {
			sgDropdownListDisplay3.OnValueChanged();
			downloadRequired = true;
		}
		private void sgDropdownListDisplay4_ValueChanged(object sender, System.EventArgs e) {
			sgDropdownListDisplay4.OnValueChanged();
			downloadRequired = true;
		}
		private void sgDropdownListLight_ValueChanged(object sender, System.EventArgs e) {
			this.sgDropdownListLight.OnValueChanged();
			downloadRequired = true;
		}

		/// <summary>
		/// Like the other handlers, this one leaves the dictionary-based labels unchanged. The
		/// labels are set only in initPage.
		/// </summary>
		private void sgDropdownListLanguageSelection_ValueChanged(object sender, System.EventArgs e) {
			this.sgDropdownListLanguageSelection.OnValueChanged();
			downloadRequired = true;
		}
	}
}
