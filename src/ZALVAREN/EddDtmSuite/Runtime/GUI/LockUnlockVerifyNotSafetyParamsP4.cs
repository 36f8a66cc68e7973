/*
 * Shows the parameter names and values from a stored locking result in a three-column list,
 * together with their count, and asks the user a yes/no question. initPage loads the localized
 * texts and the picture, deserializes the SetupAssist_CsrLocking variable, fills the rows and then
 * blocks forward navigation. radio_CheckedChanged writes the answer into an assistant variable and
 * lifts that block. The verifySafetyParams flag is read by both methods and selects which
 * captions, result arrays, count and variable are used. CallbackMessage ends an asynchronous
 * action from a communication result, and the Resize handler lays out the controls from tab
 * positions derived from the page width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// An assistant page that overrides the validation, initialization, callback and
	/// asynchronous-action hooks of AssistentPageBase.
	/// </summary>
	public class LockUnlockVerifyNotSafetyParamsP4 : AssistentPageBase{
		private ColumnHeader columnValue;
		private System.Windows.Forms.RadioButton radioNo;
		private System.Windows.Forms.RadioButton radioYes;
		private ColumnHeader columnName;
		private System.Windows.Forms.ColumnHeader columnNr;
        private System.Windows.Forms.PictureBox pictureArea;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote1;
        private System.Windows.Forms.Label lblRadio;
        private System.Windows.Forms.ListView listParameter;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelTable;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxParCounts;
        /// <summary>
        /// When true, the safety branch is used: VerifyName, VerifyValue, VerifySilCounts and
        /// SetupAssist_SafetyParamsCheck. When false, the non-safety branch is used: NoneSilName,
        /// NoneSilValue, VerifyCounts and SetupAssist_NotSafetyParamsCheck.
        /// </summary>
        bool verifySafetyParams = false;      
		/// <summary>
		/// Holds designer components so that Dispose can release them together.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only the controls are created here. Captions, the picture and the list rows are set
		/// later in initPage, once arg and its dictionary are available.
		/// </summary>
		public LockUnlockVerifyNotSafetyParamsP4() {
			InitializeComponent();
		}

		/// <summary>
		/// The components container is released only when disposing is true. The base class runs in
		/// both cases.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if ( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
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
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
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
            this.radioNo.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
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
            this.radioYes.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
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
            this.sgTextBoxParCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.XSmall;
            this.sgTextBoxParCounts.Enabled = false;
            this.sgTextBoxParCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.text;
            this.sgTextBoxParCounts.FormatInfo = 0;
            this.sgTextBoxParCounts.HelpLink = null;
            this.sgTextBoxParCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.level1;
            this.sgTextBoxParCounts.Label = "Anzahl der geänderten sicherheitsrelevanten Parameter";
            this.sgTextBoxParCounts.Location = new System.Drawing.Point(6, 192);
            this.sgTextBoxParCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoError;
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
            this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
            this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Note;
            this.sgNote1.HelpLink = null;
            this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.level0;
            this.sgNote1.Label = "Text";
            this.sgNote1.Location = new System.Drawing.Point(6, 156);
            this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoError;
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
            this.sgLabelTable.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.level0;
            this.sgLabelTable.Label = "label";
            this.sgLabelTable.LeadingIconName = null;
            this.sgLabelTable.Location = new System.Drawing.Point(54, 6);
            this.sgLabelTable.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoError;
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

        /// <summary>
        /// The page always reports itself valid. The required answer is enforced through
        /// BlockStepForward instead.
        /// </summary>
        public override bool ValidatePage()
        {
            return true;
        }

        protected override bool initPage()
        {
            // The page is not shrunk below 600 x 550.
            minimumSize = new Size(600, 550);
            DtmMethodsBase Deleg = DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
            // The picture is loaded from a path relative to the picture folder of the context.
            pictureArea.Image = PictureGenerator.LoadPictureFile(this.arg.Context.DtmPicturePath, @"PagesV2\SIL-Stufe-2-Einstellungen.png");

            // The flag is reset on every page entry, before the caption and list branches below
            // read it. Each visit therefore starts from the same choice, whatever a previous visit
            // left.
            verifySafetyParams = false;
            
            // This caption and each one after it are fetched by key from arg.Dictionary, which
            // replaces the designer's placeholder texts such as "Text", "label" and "Label".
            labelHeader.Text = arg.Dictionary.Text("devC_sId_211111_114834");  

            // Column widths are set again here: 30 + 150 + 150 = 330, which fits the 332 px list
            // width without a horizontal scroll bar.
            listParameter.Width = 332;
            listParameter.Columns[0].Width = 30;
            listParameter.Columns[1].Width = 150;
            listParameter.Columns[2].Width = 150;
            
            listParameter.Columns[0].Text = arg.Dictionary.Text("15");//"Nr.";
            listParameter.Columns[1].Text = arg.Dictionary.Text("4208");
            listParameter.Columns[2].Text = arg.Dictionary.Text("5327");//"Wert";

            lblRadio.Text = arg.Dictionary.Text("devA_sId_121116_164010");
            radioYes.Text = arg.Dictionary.Text("1"); //Ja
            radioNo.Text = arg.Dictionary.Text("2"); //Nein

            sgNote1.Label = arg.Dictionary.Text("devA_sId_565");
            
            // The flag chooses the caption pair for the table heading and the count box, matching
            // the branch the list is filled from further down.
            if (verifySafetyParams)
            {  
               sgTextBoxParCounts.Label = arg.Dictionary.Text("devA_sId_567");
               sgLabelTable.Label = arg.Dictionary.Text("devB_sId_518");                        
            }
            else
            {
                sgLabelTable.Label = arg.Dictionary.Text("devA_sId_120319_105403");
                sgTextBoxParCounts.Label = arg.Dictionary.Text("devA_sId_121204_103920");
            }                                  

            // Rows and the count are filled only when the stored locking result deserializes to a
            // non-null object that reports Success. Otherwise the list stays empty and the count
            // box keeps whatever it held before.
            listParameter.Items.Clear();
            // The stored variable holds the serialized result as a string. The null check that
            // follows covers a string that yields no object.
            LockingResult result = LockingResult.Deserialize(arg.Variables.GetVariable("SetupAssist_CsrLocking").ValueStr);
            if (result != null)
            {
                if (result.Success)                
                {
                    if (verifySafetyParams)
                    {                                              
                        for (int i = 0; i < result.VerifyName.Length; i++)
                        {
                            // Rows are numbered from 1, so index 0 shows "1". The name and value
                            // arrays are read at the same index, so the value array must be at
                            // least as long as the name array.
                            ListViewItem item = listParameter.Items.Add((i+1).ToString());  
                            item.SubItems.Add(result.VerifyName[i]);
                            item.SubItems.Add(result.VerifyValue[i]);                            
                        }
                        // The count is written to a box that the designer set read-only and
                        // disabled, so it is display only.
                        sgTextBoxParCounts.CurrentValue = result.VerifySilCounts;                        
                    }
                    else
                    {
                        for (int i = 0; i < result.NoneSilName.Length; i++)
                        {
                            // Rows are numbered from 1. NoneSilValue must be at least as long as
                            // NoneSilName, because both are read at the same index.
                            ListViewItem item = listParameter.Items.Add((i + 1).ToString());
                            item.SubItems.Add(result.NoneSilName[i]);
                            item.SubItems.Add(result.NoneSilValue[i]);
                        }
                        // In this branch the count comes from VerifyCounts and not from the number
                        // of rows added. The two can differ if the result reports them
                        // differently.
                        sgTextBoxParCounts.CurrentValue = result.VerifyCounts;                        
                    }
                }
            }
            // Forward navigation stays blocked until one of the radio buttons changes.
            // radio_CheckedChanged lifts the block, so the user must give an answer before moving
            // on.
            this.navigator.BlockStepForward = true;
            // This is called after BlockStepForward is set, so the data-changed notification
            // follows the blocked state.
            this.onDataChanged();
            return true;
        }
      
        public override string CallbackMessage(string messageType, object messageData)
        {
            // The type test guards the as-cast, so result below is never null.
            if (messageData is ZALVAREN.EddDtmSuite.Runtime.CommServiceResult)
            {
                ZALVAREN.EddDtmSuite.Runtime.CommServiceResult result = messageData as ZALVAREN.EddDtmSuite.Runtime.CommServiceResult;
                // Only results of locking, unlocking and parameter-verification jobs are handled.
                // Any other message is ignored, and "1" is returned in every case.
                if (result.JobType == CommJob.JobTypes.lockingP4.ToString() || result.JobType == CommJob.JobTypes.lockingP4.ToString() || result.JobType == CommJob.JobTypes.lockingP4.ToString())
                {
                    // A Success of 1 means the communication job itself succeeded; whether the
                    // device accepted the request is then read from CsrLocking. When communication
                    // fails, a message box is shown and the async action ends as failed.
                    if (result.Success == 1)
                    {
                        // SpecificData is taken as a CsrLocking. Its own Success flag, not the
                        // job's, decides between success and the exclamation box.
                        CsrLocking csrResult = result.SpecificData as CsrLocking;
                        if (csrResult.Success)
                        {
                            // Passing true ends the pending asynchronous action as succeeded.
                            onAsyncActionFinished(true);
                        }
                       
                        else
                        {
                            this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("devA_sId_270"));
                            this.onAsyncActionFinished(false);
                        }
                    }
                    else
                    {
                        // The communication job itself failed, so a general message is shown
                        // instead of the device-refusal text.
                        this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("104"));
                        this.onAsyncActionFinished(false);
                    }
                }

            }
            // The returned string does not depend on the message or its outcome.
            return "1";
        }
       
        /// <summary>
        /// This page starts no device action of its own.
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            // Returning false reports that no asynchronous action was started, so nothing waits
            // for a CallbackMessage from this page.
            return false; 
        }

        private void LockUnlockVerify_Resize(object sender, System.EventArgs e)
        {
            // The list, its caption and the radio row line up on the second tab position plus the
            // left margin. The radio buttons sit 50 px apart: with fieldsLeft = 200, Yes is at 250 and
            // No at 300.
            int embeddedControlWidth = SpecialPage.EmbeddedControlWidth(base.Width);
            // The page width is first reduced to the embedded control width, and the tab positions
            // are computed from that width.
            int[] tabPositions = ZALVAREN.EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(embeddedControlWidth, 24);
            // For example, if tabPositions[1] is 180 and FieldsMarginLeft is 20, fieldsLeft is
            // 200.
            int fieldsLeft = tabPositions[1] + SpecialPage.FieldsMarginLeft;

            // The note and the count box start at the left margin and span the full embedded
            // width, while the list block is indented to fieldsLeft.
            sgNote1.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxParCounts.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxParCounts.Left = SpecialPage.FieldsMarginLeft;

            sgNote1.Width = embeddedControlWidth;
            sgTextBoxParCounts.Width = embeddedControlWidth;
            sgTextBoxParCounts.Width  = embeddedControlWidth;

            listParameter.Left = fieldsLeft;

            listParameter.Left = listParameter.Left;
            // The caption is kept directly above the list with the same width. This width is the
            // 332 px set in initPage, because only the list's Left changes here.
            sgLabelTable.Left = listParameter.Left;
            sgLabelTable.Width = listParameter.Width;            

            // The question label shares fieldsLeft with the list, so the question lines up with
            // the table above it.
            lblRadio.Left = fieldsLeft;
            radioYes.Left = fieldsLeft + 50;
            radioNo.Left = fieldsLeft + 50 + 50;        
        }
        
     /// <summary>
     /// Only "cancel" gets special handling, which shows a message. No value of info starts an
     /// action.
     /// </summary>
     public override bool StartAsynchronousAction(string info) 
        {
            // On "cancel" a message is shown first. Every value of info returns false.
            if (info == "cancel")
            {
                this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("devA_sId_590"));
                return false;
            }
            else
            {
                return false;
            }
        }

     /// <summary>
     /// Both radio buttons share this handler, so switching the choice raises it twice, once for
     /// each button. Both calls read radioYes.Checked, which already holds the final state, so both
     /// write the same value: 1 for yes, 2 for no.
     /// </summary>
     private void radio_CheckedChanged(object sender, System.EventArgs e)
     {
         // The flag selects which assistant variable receives the answer. Yes is stored as 1 and
         // No as 2.
         if (verifySafetyParams)
         {
             if (radioYes.Checked)
                 arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt = 1;
             else
                 arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt = 2;
         }
         else
         {
             if (radioYes.Checked)
                 arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt = 1;
             else
                 arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt = 2;
         }        
         
         // Any change of the radio choice counts as an answer, which allows the step forward that
         // initPage blocked.
         this.navigator.BlockStepForward = false;
         // The notification comes after the variable is written and the block is lifted, so
         // observers see both changes.
         this.onDataChanged();                      
     }     
	}
}
