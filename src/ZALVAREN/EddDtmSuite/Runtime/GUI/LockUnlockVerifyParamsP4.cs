/*
 * Shows a wizard page that lists the safety-related parameters a device locking job reported and
 * asks the operator to confirm them with a Yes/No radio pair. initPage picks labels and layout
 * from the device type and fills the list from the LockingResult stored in the wizard variable
 * SetupAssist_CsrLocking. Forward navigation stays blocked until a radio button changes.
 * radio_CheckedChanged then writes the answer back into a wizard variable. CallbackMessage turns a
 * finished lockingP4 communication job into a success or failure of the page's asynchronous
 * action.
 */
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for LockUnlockVerifyParamsP4.
	/// </summary>
	public class LockUnlockVerifyParamsP4 : AssistentPageBase
	{
		#region Member
		private System.Windows.Forms.ColumnHeader columnValue;
		private System.Windows.Forms.RadioButton radioNo;
		private System.Windows.Forms.RadioButton radioYes;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.ColumnHeader columnNr;
		private System.Windows.Forms.PictureBox pictureArea;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote1;
		private System.Windows.Forms.Label lblRadio;
		private System.Windows.Forms.ListView listParameter;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelTable;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxParCounts;
		/// <summary>
		/// Chooses the data source and target variable: when true, the list shows the Verify*
		/// arrays and the answer goes to SetupAssist_SafetyParamsCheck; otherwise NoneSil* arrays
		/// and SetupAssist_NotSafetyParamsCheck.
		/// </summary>
		bool verifySafetyParams;
		/// <summary>
		/// When true, the count box is hidden and the question text and radio layout are replaced;
		/// set in initPage from the device type id.
		/// </summary>
		bool verifyAllSafetyParams;

		/// <summary> Required designer variable. </summary>
		private System.ComponentModel.Container components = null;
        #endregion

        #region constructor / destructor / initialisation
        /// <summary>
		/// Constructor.
		/// </summary>
		public LockUnlockVerifyParamsP4()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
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
			// Base disposal runs on both the disposing and finalizer paths; only the component
			// container is released here.
			base.Dispose( disposing );
		}
 
		#region designer code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listParameter = new System.Windows.Forms.ListView();
			this.columnNr = new System.Windows.Forms.ColumnHeader();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnValue = new System.Windows.Forms.ColumnHeader();
			this.radioNo = new System.Windows.Forms.RadioButton();
			this.radioYes = new System.Windows.Forms.RadioButton();
			this.sgTextBoxParCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgLabelTable = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.lblRadio = new System.Windows.Forms.Label();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureArea)).BeginInit();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Size = new System.Drawing.Size(798, 200);
			this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
			this.panelPicture.Controls.SetChildIndex(vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.lblRadio);
			this.panelEdit.Controls.Add(this.sgLabelTable);
			this.panelEdit.Controls.Add(this.sgNote1);
			this.panelEdit.Controls.Add(this.sgTextBoxParCounts);
			this.panelEdit.Controls.Add(this.radioNo);
			this.panelEdit.Controls.Add(this.radioYes);
			this.panelEdit.Controls.Add(this.listParameter);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Size = new System.Drawing.Size(798, 344);
			// 
			// panelHeader
			// 
			this.panelHeader.Size = new System.Drawing.Size(798, 32);
			// 
			// vvoProgressBar1
			// 
			this.vvoProgressBar1.Size = new System.Drawing.Size(798, 36);
			// 
			// listParameter
			// 
			this.listParameter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.listParameter.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.columnNr,
																							 this.columnName,
																							 this.columnValue});
			this.listParameter.GridLines = true;
			this.listParameter.HideSelection = false;
			this.listParameter.Location = new System.Drawing.Point(48, 36);
			this.listParameter.MultiSelect = false;
			this.listParameter.Name = "listParameter";
			this.listParameter.Size = new System.Drawing.Size(360, 90);
			this.listParameter.TabIndex = 0;
			this.listParameter.UseCompatibleStateImageBehavior = false;
			this.listParameter.View = System.Windows.Forms.View.Details;
			// 
			// columnNr
			// 
			this.columnNr.Text = "Nr.";
			this.columnNr.Width = 30;
			// 
			// columnName
			// 
			this.columnName.Text = "Name";
			this.columnName.Width = 150;
			// 
			// columnValue
			// 
			this.columnValue.Text = "Wert";
			this.columnValue.Width = 150;
			// 
			// radioNo
			// 
			this.radioNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.radioNo.Location = new System.Drawing.Point(139, 274);
			this.radioNo.Name = "radioNo";
			this.radioNo.Size = new System.Drawing.Size(60, 18);
			this.radioNo.TabIndex = 14;
			this.radioNo.TabStop = true;
			this.radioNo.Text = "Nein";
			this.radioNo.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// radioYes
			// 
			this.radioYes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.radioYes.Location = new System.Drawing.Point(83, 274);
			this.radioYes.Name = "radioYes";
			this.radioYes.Size = new System.Drawing.Size(50, 18);
			this.radioYes.TabIndex = 13;
			this.radioYes.Text = "Ja";
			this.radioYes.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// sgTextBoxParCounts
			// 
			this.sgTextBoxParCounts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sgTextBoxParCounts.BlockNo = null;
			this.sgTextBoxParCounts.CurrentUnit = "";
			this.sgTextBoxParCounts.CurrentValue = null;
			this.sgTextBoxParCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size10stdChar;
			this.sgTextBoxParCounts.Enabled = false;
			this.sgTextBoxParCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Normal;
			this.sgTextBoxParCounts.FormatInfo = 0;
			this.sgTextBoxParCounts.HelpLink = null;
			this.sgTextBoxParCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_1cm;
			this.sgTextBoxParCounts.Label = "Anzahl der geänderten sicherheitsrelevanten Parameter";
			this.sgTextBoxParCounts.Location = new System.Drawing.Point(6, 192);
			this.sgTextBoxParCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgTextBoxParCounts.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxParCounts.Name = "sgTextBoxParCounts";
			this.sgTextBoxParCounts.Readonly = true;
			this.sgTextBoxParCounts.Size = new System.Drawing.Size(780, 24);
			this.sgTextBoxParCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgTextBoxParCounts.TabIndex = 16;
			this.sgTextBoxParCounts.ToolTip = null;
			this.sgTextBoxParCounts.ToolTipStatus = null;
			this.sgTextBoxParCounts.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxParCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// pictureArea
			// 
			this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pictureArea.Location = new System.Drawing.Point(11, 13);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(776, 190);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 3;
			this.pictureArea.TabStop = false;
			// 
			// sgNote1
			// 
			this.sgNote1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sgNote1.BlockNo = null;
			this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			this.sgNote1.HelpLink = null;
			this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_0cm;
			this.sgNote1.Label = "Text";
			this.sgNote1.Location = new System.Drawing.Point(6, 156);
			this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgNote1.MeasValueStatusSymbolInfo = "";
			this.sgNote1.Name = "sgNote1";
			this.sgNote1.Size = new System.Drawing.Size(780, 24);
			this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgNote1.TabIndex = 20;
			this.sgNote1.ToolTip = null;
			this.sgNote1.ToolTipStatus = null;
			this.sgNote1.UseAutoLabelHeight = false;
			// 
			// sgLabelTable
			// 
			this.sgLabelTable.BlockNo = null;
			this.sgLabelTable.HelpLink = null;
			this.sgLabelTable.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_0cm;
			this.sgLabelTable.Label = "label";
			this.sgLabelTable.LeadingIconName = null;
			this.sgLabelTable.Location = new System.Drawing.Point(54, 6);
			this.sgLabelTable.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabelTable.MeasValueStatusSymbolInfo = "";
			this.sgLabelTable.Name = "sgLabelTable";
			this.sgLabelTable.Size = new System.Drawing.Size(354, 24);
			this.sgLabelTable.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgLabelTable.TabIndex = 22;
			this.sgLabelTable.ToolTip = null;
			this.sgLabelTable.ToolTipStatus = null;
			this.sgLabelTable.UseAutoLabelHeight = false;
			// 
			// lblRadio
			// 
			this.lblRadio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblRadio.Location = new System.Drawing.Point(50, 239);
			this.lblRadio.Name = "lblRadio";
			this.lblRadio.Size = new System.Drawing.Size(885, 32);
			this.lblRadio.TabIndex = 23;
			this.lblRadio.Text = "Label";
			// 
			// LockUnlockVerifyParamsP4
			// 
			this.Name = "LockUnlockVerifyParamsP4";
			this.Size = new System.Drawing.Size(798, 576);
			this.Resize += new System.EventHandler(this.LockUnlockVerify_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.panelHeader.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureArea)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region IEDDWizardPage Members

		/// <summary>
		/// Always accepts the page; whether the user may continue is controlled instead through
		/// navigator.BlockStepForward.
		/// </summary>
		public override bool ValidatePage()
		{
			return true;
		}
		#endregion

		#region AssistentPageBase methods
		protected override bool initPage()
		{
			// Lower size limit for this page.
			minimumSize = new System.Drawing.Size(600, 550);
			DtmMethodsBase dtmFunction = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			pictureArea.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath,@"PagesV2\SIL-Stufe-2-Einstellungen.png");
			verifySafetyParams = true;
			// Decides between the "all safety parameters" layout and the table-based layout below.
			verifyAllSafetyParams = DtmLibrary.P3Functions.IsSwing(arg.Context.DeviceTypeId);
			labelHeader.Text = arg.Dictionary.Text("editorC_sId_211111_114834"); //"Prüfung der eingestellten SIL-relevanten Parameter";

			// The designer width of 360 is overridden. Columns of 30 + 150 + 150 = 330 px fit
			// inside 332 px.
			listParameter.Width = 332;
			listParameter.Columns[0].Width = 30;
			listParameter.Columns[1].Width = 150;
			listParameter.Columns[2].Width = 150;
			listParameter.Columns[0].Text = arg.Dictionary.Text("15"); // Nr. headline in the given List, headline von einer 3-spaltigen Liste
			listParameter.Columns[1].Text = arg.Dictionary.Text("4208"); // Name headline in the given List, headline von einer 3-spaltigen Liste
			listParameter.Columns[2].Text = arg.Dictionary.Text("5327"); // Value headline in the given List, headline von einer 3-spaltigen Liste
			lblRadio.Text = arg.Dictionary.Text("editorA_sId_121116_164010");//"Wurden die Parameter entsprechend der SIL-Tabelle eingestellt, sprich ist die Einstellung so im Gerät hinterlegt?";
			radioYes.Text = arg.Dictionary.Text("1"); // "Ja"
			radioNo.Text = arg.Dictionary.Text("2"); // "Nein"
			sgNote1.Label = arg.Dictionary.Text("editorA_sId_565"); // "Hinweis:  Die angezeigten Parameter beachten das Protokoll bzw. SIL-Release des Gerätes"

			if(verifyAllSafetyParams) // Verify parameters to accept
			{
				sgTextBoxParCounts.Visible = false;
				sgLabelTable.Label = arg.Dictionary.Text("editorC_sId_250722_151849"); //"Liste aller sicherheitsrelevanten Parameter";
				lblRadio.Text = arg.Dictionary.Text("editorC_sId_250912_130419"); //"Wird die im Gerät gespeicherte Konfiguration als sicher bestätigt?";
				// Stacks the question 30 px below the note and the radios directly under the
				// question. Example: note at Top 156 with height 24 puts the label at 210. A 32 px
				// label puts both radios at 242.
				lblRadio.Top = sgNote1.Top + sgNote1.Height + 30;
				radioNo.Top = lblRadio.Top + lblRadio.Height;
				radioYes.Top = lblRadio.Top + lblRadio.Height;
			}
			else
			{
				if(verifySafetyParams)
				{
					sgTextBoxParCounts.Label = arg.Dictionary.Text("editorA_sId_567"); // Anzahl der Parameter die nicht nach SIL-Tabelle eingestellt werden können
					sgLabelTable.Label = arg.Dictionary.Text("editorB_sId_518");//SIL-Parameter Tabelle
				}
                else
                {
					sgLabelTable.Label = arg.Dictionary.Text("editorA_sId_120319_105403");//Defaultparameter
					sgTextBoxParCounts.Label = arg.Dictionary.Text("editorA_sId_121204_103920");//Anzahl der angezeigten Default-Parameter
				}
			}
			
			// Clearing first keeps rows from being duplicated when the page is initialised again.
			listParameter.Items.Clear();
			// If the variable does not deserialize to a result, or the result reports no success,
			// the list stays empty and the count box keeps its previous value.
			LockingResult LockingResult = DtmLibrary.LockingResult.Deserialize(arg.Variables.GetVariable("SetupAssist_CsrLocking").ValueStr);
			if (LockingResult != null)
			{
                if (LockingResult.Success)
                {
                    if (verifySafetyParams)
                    {
                        // Name and value arrays are read at the same index, so each value array
                        // must be at least as long as its name array.
                        for (int i = 0; i < LockingResult.VerifyName.Length; i++)
                        {
                            // Row numbers in the first column are 1-based.
                            int j = i + 1;
                            ListViewItem item = listParameter.Items.Add(j.ToString());
                            item.SubItems.Add(LockingResult.VerifyName[i]);
                            item.SubItems.Add(LockingResult.VerifyValue[i]);
                        }
                        sgTextBoxParCounts.CurrentValue = LockingResult.VerifySilCounts;
                    }
                    else
                    {
                        for (int i = 0; i < LockingResult.NoneSilName.Length; i++)
                        {
                            int j = i + 1;
                            ListViewItem item = listParameter.Items.Add(j.ToString());
                            item.SubItems.Add(LockingResult.NoneSilName[i]);
                            item.SubItems.Add(LockingResult.NoneSilValue[i]);
                        }
                        sgTextBoxParCounts.CurrentValue = LockingResult.VerifyCounts;
                    }
                }
			}
			// Forward navigation is blocked until the operator answers. radio_CheckedChanged lifts
			// the block.
			navigator.BlockStepForward = true;
			base.onDataChanged();
			return true;
		}

		/// <summary>
		/// Only CommServiceResult messages for the lockingP4 job are handled. All other messages
		/// are ignored. The string "1" is returned in every case.
		/// </summary>
		public override string CallbackMessage(string messageType, object messageData)
		{
			if (messageData is CommServiceResult)
			{
				CommServiceResult res = messageData as CommServiceResult;
				if (res.JobType == CommJob.JobTypes.lockingP4.ToString()
					|| res.JobType == CommJob.JobTypes.lockingP4.ToString()
					|| res.JobType == CommJob.JobTypes.lockingP4.ToString())
				{
					// Two levels of success are checked. The communication result must be 1, and
					// the CsrLocking payload must report success. Either failure shows a message
					// box and finishes the action with false.
					if(res.Success == 1)
					{
						CsrLocking csrLocking = res.SpecificData as CsrLocking;
						if (csrLocking.Success)
						{
							base.onAsyncActionFinished(true);
						}
						else
						{
							arg.Context.SpecificFunctionContext.FdtExclamationBox( arg.Dictionary.Text("EditorA_sId_170315_153817"));
							base.onAsyncActionFinished(false);
						}
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox( arg.Dictionary.Text("104"));
						base.onAsyncActionFinished(false);
					}
				}
			}
			return "1";
		}

		public override bool StartAsynchronousAction()
		{
			// This page starts no asynchronous action of its own.
			return false;
		}

        /// <summary>
        /// Resize-Event
        /// </summary>
        private void LockUnlockVerify_Resize(object sender, System.EventArgs e)
        {
            // Widths and positions are derived from the current page width, so every control is
            // placed again whenever the page is resized.
            int wCtrl = SpecialPage.EmbeddedControlWidth(Width);
            int[] offsetPosition = ZALVAREN.EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(wCtrl, 24);

            // The list, its caption and the question align on the second tab position plus the
            // page's left margin.
            int xLabelColumn = offsetPosition[1] + SpecialPage.FieldsMarginLeft;
            sgNote1.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxParCounts.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxParCounts.Left = SpecialPage.FieldsMarginLeft;
            sgNote1.Width = wCtrl;
            sgTextBoxParCounts.Width = wCtrl;
            sgTextBoxParCounts.Width = wCtrl;
            listParameter.Left = xLabelColumn;
            listParameter.Left = listParameter.Left;
            sgLabelTable.Left = listParameter.Left;
            sgLabelTable.Width = listParameter.Width;
            lblRadio.Left = xLabelColumn;
            // The radios sit 50 px apart, which matches radioYes's designer width of 50, so "No"
            // starts right where "Yes" ends.
            radioYes.Left = xLabelColumn + 50;
            radioNo.Left = xLabelColumn + 50 + 50;
        }

        /// <summary>
        /// For "cancel" a warning is shown before returning. Every path returns false, so no
        /// asynchronous action is reported as started.
        /// </summary>
        public override bool StartAsynchronousAction(string info)
        {
            if (info == "cancel") //"Falls Abweichung!! Bitte Inbetriebnehmer wegen gewählter Einstellung vorher dringend befragen den Abbruch zu bestätigen. Fall er nicht einverstanden ist, muss die Einstellung bestätigt werden. Die gewählten Einstellungen dennoch nicht hinnehmen!
            {
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editorA_sId_590"));// "Parametereinstellung entspricht nicht der Tabelle.\nBitte Inbetriebnehmer befragen ob Bediener Einstellung selbst gewählt hat!");
				return false;
			}
            else
			{
				return false;
			}
        }
		#endregion
		/// <summary>
		/// Wired to both radio buttons, so it also fires for the button that loses its check.
		/// Because the written value depends only on radioYes.Checked, each call stores the current
		/// answer: 1 for Yes, 2 for No.
		/// </summary>
		private void radio_CheckedChanged(object sender, System.EventArgs e)
		{
			if(verifySafetyParams)
			{
				if(radioYes.Checked)
					arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt = 1;
				else
					arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt = 2;
			}
			else
			{
				if(radioYes.Checked) // Confirm Default-, NoneSil- parameters
					arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt = 1;
				else // Decline Default-, NoneSil- parameters
					arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt = 2;
			}
			// Any answer, Yes or No, unblocks the forward step. onDataChanged then tells the base
			// page that the data changed.
			navigator.BlockStepForward = false;
			base.onDataChanged();
		}
	}
}
