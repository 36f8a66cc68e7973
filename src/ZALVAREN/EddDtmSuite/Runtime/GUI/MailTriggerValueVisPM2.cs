/*
 * Wizard page where the user turns sending of the accumulator/battery state on or off and sets the
 * load threshold in percent. initPage asks Plicsmobile2Functions for the MB block that carries the
 * accu state, where 0 means there is none. It then fills the checkbox and threshold box from that
 * block's MbThreshold, or from a default, and shows a generated picture. Ticking the box enables
 * or disables the block through SetNewVisAccuMbBlock, and text edits are checked and written into
 * MbThreshold with an offline-changed mark. ValidatePage holds the wizard on this page while the
 * threshold box shows an error.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;



namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Assistenten-Einzelseite, auf der der Versand des Akku-/Batteriestatus 
	/// eingestellt werden kann.
	/// </summary>
	public class MailTriggerValueVisPM2 : AssistentPageBase
	{
		/// <summary>
		/// Helper for block lookup, block enabling and threshold validation; initStepValue replaces
		/// it with a fresh instance, so the instance in use after initialization is that one.
		/// </summary>
		private Plicsmobile2Functions func = new Plicsmobile2Functions();
        private int mbNo;
        /// <summary>
        /// Number of the MB block holding the accu state, 0 when none exists; every MbThreshold
        /// read and write on this page addresses this block.
        /// </summary>
        private int mbNoAccuState;
        private System.Windows.Forms.PictureBox pictureHd;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
        private NotifyIcon notifyIcon1;
		/// <summary>
		/// True while initStepValue assigns control values, so the ValueChanged events raised by
		/// those assignments do not write back into the variables.
		/// </summary>
		private bool initControlFlag;
		private ZALVAREN.EddDtmSuite.sgControls.sgCheckbox sgCheckboxAccuState;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxAccuLoad;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteAccu;
		private System.Windows.Forms.Label lblPicInfo;
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		

		/// <summary>
		/// DefaultKonstruktor
		/// </summary>
		public MailTriggerValueVisPM2()
        {
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();
		}

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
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

		#region Vom Komponenten-Designer generierter Code
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureHd = new System.Windows.Forms.PictureBox();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.sgCheckboxAccuState = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            this.sgTextBoxAccuLoad = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgNoteAccu = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.lblPicInfo = new System.Windows.Forms.Label();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.lblPicInfo);
            this.panelPicture.Controls.Add(this.pictureHd);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(616, 200);
            this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgNoteAccu);
            this.panelEdit.Controls.Add(this.sgTextBoxAccuLoad);
            this.panelEdit.Controls.Add(this.sgCheckboxAccuState);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(616, 280);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(616, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(616, 36);
            // 
            // pictureHd
            // 
            this.pictureHd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureHd.Location = new System.Drawing.Point(0, 0);
            this.pictureHd.Name = "pictureHd";
            this.pictureHd.Size = new System.Drawing.Size(616, 200);
            this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureHd.TabIndex = 4;
            this.pictureHd.TabStop = false;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Text = "notifyIcon1";
            this.notifyIcon1.Visible = true;
            // 
            // sgCheckboxAccuState
            // 
            this.sgCheckboxAccuState.CurrentValue = false;
            this.sgCheckboxAccuState.HelpLink = null;
            this.sgCheckboxAccuState.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgCheckboxAccuState.Label = "akku/batteriestatus versenden";
            this.sgCheckboxAccuState.Location = new System.Drawing.Point(16, 40);
            this.sgCheckboxAccuState.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Ok;
            this.sgCheckboxAccuState.MeasValueStatusSymbolInfo = "";
            this.sgCheckboxAccuState.Name = "sgCheckboxAccuState";
            this.sgCheckboxAccuState.Size = new System.Drawing.Size(456, 16);
            this.sgCheckboxAccuState.State = ZALVAREN.EddDtmSuite.sgControls.State.Ok;
            this.sgCheckboxAccuState.TabIndex = 20;
            this.sgCheckboxAccuState.ToolTip = null;
            this.sgCheckboxAccuState.ToolTipStatus = null;
            this.sgCheckboxAccuState.ValueChanged += new System.EventHandler(this.sgCheckboxAccuState_ValueChanged);
            // 
            // sgTextBoxAccuLoad
            // 
            this.sgTextBoxAccuLoad.CurrentUnit = "%";
            this.sgTextBoxAccuLoad.CurrentValue = null;
            this.sgTextBoxAccuLoad.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxAccuLoad.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Dec;
            this.sgTextBoxAccuLoad.FormatInfo = 0;
            this.sgTextBoxAccuLoad.HelpLink = null;
            this.sgTextBoxAccuLoad.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxAccuLoad.Label = "akku/Batterieladung";
            this.sgTextBoxAccuLoad.Location = new System.Drawing.Point(16, 72);
            this.sgTextBoxAccuLoad.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Ok;
            this.sgTextBoxAccuLoad.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxAccuLoad.Name = "sgTextBoxAccuLoad";
            this.sgTextBoxAccuLoad.Readonly = false;
            this.sgTextBoxAccuLoad.Size = new System.Drawing.Size(456, 24);
            this.sgTextBoxAccuLoad.State = ZALVAREN.EddDtmSuite.sgControls.State.Ok;
            this.sgTextBoxAccuLoad.TabIndex = 21;
            this.sgTextBoxAccuLoad.ToolTip = null;
            this.sgTextBoxAccuLoad.ToolTipStatus = null;
            this.sgTextBoxAccuLoad.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxAccuLoad.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxAccuLoad.ValueChanged += new System.EventHandler(this.sgTextBoxAccuLoad_ValueChanged);
            // 
            // sgNoteAccu
            // 
            this.sgNoteAccu.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteAccu.HelpLink = null;
            this.sgNoteAccu.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgNoteAccu.Label = null;
            this.sgNoteAccu.Location = new System.Drawing.Point(16, 144);
            this.sgNoteAccu.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Ok;
            this.sgNoteAccu.MeasValueStatusSymbolInfo = "";
            this.sgNoteAccu.Name = "sgNoteAccu";
            this.sgNoteAccu.Size = new System.Drawing.Size(584, 56);
            this.sgNoteAccu.State = ZALVAREN.EddDtmSuite.sgControls.State.Ok;
            this.sgNoteAccu.TabIndex = 26;
            this.sgNoteAccu.ToolTip = null;
            this.sgNoteAccu.ToolTipStatus = null;
            // 
            // lblPicInfo
            // 
            this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
            this.lblPicInfo.Name = "lblPicInfo";
            this.lblPicInfo.Size = new System.Drawing.Size(616, 32);
            this.lblPicInfo.TabIndex = 5;
            this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MailTriggerValueVisPM2
            // 
            this.Name = "MailTriggerValueVisPM2";
            this.Size = new System.Drawing.Size(616, 512);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion



		/// <summary>
		/// Prüft die Eingaben der Seite
		/// </summary>
		/// <returns>true:OK</returns>
		public override bool ValidatePage() 
		{
			// Only the threshold box can block the page; states such as ChangeNotVerified or Ok
			// let the wizard continue.
			if ( this.sgTextBoxAccuLoad.State == State.Error)
			{
				return false; 
			}

			return true;
		}  


		/// <summary>
		/// Initialisiert die Seite
		/// </summary>
		/// <returns>true</returns>
		protected override bool initPage() 
		{
			// Mindestgröße setzen
			this.minimumSize = new Size(600, 272);
			// Texte
			this.lblPicInfo.Text = this.arg.Dictionary.Text("6298");

            // int.Parse throws if BlockNo is not integer text. mbNoAccuState must be found before
            // initStepValue runs, because its value picks which branch fills the controls.
            this.mbNo = int.Parse(step.BlockNo);
            //Datenpunkte des MB holen, über die entschieden wird, ob die Seite zu zeigen ist
			this.mbNoAccuState = func.AccuStateVisAvailable(arg);
			// Steuerelementinhalte setzen
			this.initStepValue();
			return true;
		}

		/// <summary>
		/// Belegt die Seite mit Werten und Texten
		/// </summary>
		private void initStepValue() 
		{
			// Set before any CurrentValue assignment below; otherwise changeAccuLoad would run
			// during filling and could mark the threshold as changed.
			this.initControlFlag = true;

			this.func = new Plicsmobile2Functions();

			//Texte der Seite setzen
			this.sgCheckboxAccuState.Label  = arg.Dictionary.Text("DevA_sId_171024_090342");  //Akkuzustand/Batteriestatus versenden
			this.sgTextBoxAccuLoad.Label  = arg.Dictionary.Text("DevA_sId_171026_075056");     //Akku / Batterie ausladung
			this.sgNoteAccu.Label = arg.Dictionary.Text("DevA_sId_171027_111919");

            //Datenpunkte der Seite setzen
            if (this.mbNoAccuState != 0)
            {
                // A block already exists, so the box is ticked and the threshold text is read from
                // that block's MbThreshold.
                this.sgCheckboxAccuState.CurrentValue = true;
                this.sgTextBoxAccuLoad.CurrentValue = arg.Variables.GetVariable("MbThreshold", "MB", mbNoAccuState).ValueStr;
                this.sgNoteAccu.Visible = true;
            }
            else
            {
                this.sgCheckboxAccuState.CurrentValue = false;
                // With no block, 20 is only shown in the box; no variable is written until the
                // user ticks the checkbox.
                this.sgTextBoxAccuLoad.CurrentValue = "20";
                this.sgNoteAccu.Visible = false;
            }

            // The unit is set again here, after the value has been assigned.
            this.sgTextBoxAccuLoad.CurrentUnit = "%";

            //Bild anzeigen
			this.showInfo("");

            //Sichtbarkeit der Steuerelemente setzen
            changeVisible();

			// From here on, edits in the threshold box reach changeAccuLoad and are validated and
			// stored.
			this.initControlFlag = false;
		}

        /// <summary>
        /// Aufruf der ShellSteuerelementes um das Bild anzuzeigen
        /// </summary>
        /// <param name="selectedItem">wird nicht ausgewertet</param>
        private void showInfo(string selectedItem) 
		{
            // The generator is looked up by key and initialized on every call, using the Bitmaps
            // folder under the DTM path; selectedItem is not passed on, and GetPicture receives an
            // empty string.
            this.pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorAccuStateVis");
            this.pictGen.Initialize(this.arg.Context.DtmPath + "\\Bitmaps\\", this.viewSettings, this.arg.Variables, this.arg.BlockNo, this.arg.Dictionary, arg.Context);
			this.pictureHd.Image = this.pictGen.GetPicture("");
		}

		#region steuerelementevents
        /// <summary>
        /// Sichtbarkeit der Steuerelemente in Abhängigkeit der Checkbox
        /// </summary>
        private void changeVisible()
        {
            // Both controls follow the checkbox, so this overrides the note visibility set earlier
            // in initStepValue.
            this.sgTextBoxAccuLoad.Visible = this.sgCheckboxAccuState.CurrentValue;
            this.sgNoteAccu.Visible = this.sgCheckboxAccuState.CurrentValue;
        }

        /// <summary>
		/// Änderung der Akku-/Batterieladung
		/// </summary>
		private void sgTextBoxAccuLoad_ValueChanged(object sender, System.EventArgs e)
		{
			// All checking and storing is done in changeAccuLoad.
			this.changeAccuLoad();
		}

		/// <summary>
		/// Änderung der Checkbox Akkuzustand
		/// </summary>
		private void sgCheckboxAccuState_ValueChanged(object sender, System.EventArgs e)
		{
            if (this.sgCheckboxAccuState.CurrentValue)
            {
                // The returned block number replaces mbNoAccuState, so the threshold write below
                // and later edits target the enabled block; for example, a page that started with
                // 0 then addresses the number returned here.
                this.mbNoAccuState = func.SetNewVisAccuMbBlock(arg, mbNoAccuState, true);

                //Akkuladung aus der Textbox lesen und im Datenpunkt setzen
                int accuLoad = DtmMethodsBase.IntParse(this.sgTextBoxAccuLoad.CurrentValue);
                // The argument carries the current block number, so the threshold check works
                // against that block.
                DtmMethodArgument fArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mbNoAccuState);
                fArg.ValueToCheck = accuLoad.ToString();
                // The threshold is written only when it passes the check and differs, so ticking
                // the box with an unchanged value leaves no offline change behind.
                if (this.func.ValidationCheckMbThreshold(fArg) && this.arg.Variables.GetVariable("MbThreshold", "MB", mbNoAccuState).ValueDbl != accuLoad)
                {
                    this.arg.Variables.GetVariable("MbThreshold", "MB", mbNoAccuState).ValueDbl = accuLoad;
                    this.arg.Variables.GetVariable("MbThreshold", "MB", mbNoAccuState).SetOfflineChanged();
                }
            }
            else
            {
                // When disabling, the return value is dropped and mbNoAccuState keeps its old
                // number; ticking again passes that number back in.
                this.func.SetNewVisAccuMbBlock(arg, mbNoAccuState, false);
            }
            //Sichtbarkeit der Steuerelemente setzen
            changeVisible();
        }
		
        /// <summary>
        /// Akkuladung prüfen und übernehmen
        /// </summary>
        private void changeAccuLoad()
        {
            // Ignores the events raised while initStepValue fills the controls.
            if (this.initControlFlag)
                return;
            // The text is reduced to an integer before the check, so a decimal entry is validated
            // and stored as a whole percent, and ticking the checkbox stores the same whole
            // percent.
            int toCheck = DtmMethodsBase.IntParse(this.sgTextBoxAccuLoad.CurrentValue);
            
            // The whole-percent text is what ValidationCheckMbThreshold sees, so the same value is
            // both checked and stored.
            DtmMethodArgument fArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mbNoAccuState);
            fArg.ValueToCheck = toCheck.ToString();
            if (this.func.ValidationCheckMbThreshold(fArg))
            {
                // nur bei geändertem Wert übernehmen
                if (arg.Variables.GetVariable("MbThreshold", "MB", mbNoAccuState).ValueDbl != toCheck)
                {
                    arg.Variables.GetVariable("MbThreshold", "MB", mbNoAccuState).ValueDbl = toCheck;
                    arg.Variables.GetVariable("MbThreshold", "MB", mbNoAccuState).SetOfflineChanged();
                    // Marks the box as changed but not yet confirmed; ValidatePage accepts this
                    // state because only Error blocks the page.
                    this.sgTextBoxAccuLoad.State = State.ChangeNotVerified;
                }
                else if (this.sgTextBoxAccuLoad.State == State.Error)
                {
                    // A value that passes the check but equals the stored one clears an earlier
                    // Error mark, so ValidatePage no longer blocks the page.
                    this.sgTextBoxAccuLoad.State = State.Ok;
                }
            }
            else //ungültiger Wert: Textbox kennzeichnen
            {
                // The stored MbThreshold keeps its previous value; the message from the check is
                // shown as the status tooltip, and the Error state blocks ValidatePage until a
                // valid value is entered.
                this.sgTextBoxAccuLoad.State = State.Error;
                this.sgTextBoxAccuLoad.ToolTipStatus = fArg.OutParameter;
            }
        } 

		#endregion steuerelementevents

	}                                     // class-Ende
}                                      // namespace-Ende
