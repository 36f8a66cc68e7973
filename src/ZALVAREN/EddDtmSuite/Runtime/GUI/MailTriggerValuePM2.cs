/*
 * Provides a wizard page that sets how one mail block is triggered by a measured value, stored in
 * arg.Variables under "MB" at index mbNo. initPage fills the three lists and two text boxes from
 * stored variables while initControlFlag mutes most change handlers, then ChangeVisible chooses
 * between the measurement-point controls and the battery controls. After that, each handler writes
 * its control's value back to the variables and marks it with SetOfflineChanged, usually only when
 * the value differs. Choosing source value 16 switches the page into battery mode, where the
 * threshold comes from sgTextBoxAccuLoad and ValidatePage checks that box's State.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Zusammenfassung für MailTriggerValue.
	/// </summary>
	public class MailTriggerValuePM2 : AssistentPageBase
	{
		/// <summary>
		/// Set by MetScanPrMethods.MailFileType from the stored MbFileType during initPage.
		/// </summary>
		bool isEmail = false;
		bool isSMS = false; 
		bool    isWebVV  = false;
		/// <summary>
		/// Mail block number parsed from step.BlockNo; it is the index for every "MB" variable this
		/// page reads or writes.
		/// </summary>
		int mbNo;
		/// <summary>
		/// True while initStepValue loads controls, so the guarded handlers don't write the loaded
		/// values back as user changes.
		/// </summary>
		bool initControlFlag = false;
        /// <summary>
        /// Item values for the value-type list; the selected one is stored in MbValueSel.
        /// </summary>
        int msgEBWert = 10, msgProz = 1, msgLinProz = 2, msgSkal = 3, msgPv = 11, msgSv=12, msgTv = 13, msgQv=14;
        /// <summary>
        /// The two threshold-mode values are what lstValTrig stores in MbModeSel; mbValue is only
        /// passed to GetMbBaText for the item texts.
        /// </summary>
        int mbBaSchwelleHigh = 1, mbBaSchwelleLow = 0, mbValue = 2;
        private ComboBoxEx lstValMst;
        private System.Windows.Forms.Label lblval1;
        private System.Windows.Forms.Label lblval2;
		private System.Windows.Forms.Label lblval4;
		private System.Windows.Forms.Label lblval3;
		private System.Windows.Forms.Label lblval5;
        private ComboBoxEx lstValTrig;
        private System.Windows.Forms.Label lblValMeh;
		private System.Windows.Forms.Label lblprozMeh;
		private System.Windows.Forms.Label lblval6;
        private ComboBoxEx lstValMsg;
        private System.Windows.Forms.TextBox txtVal;
        private System.Windows.Forms.TextBox txtHyst;
        private System.Windows.Forms.PictureBox pictureHd;
		/// <summary>
		/// Replaced by a new generator on each showInfo call.
		/// </summary>
		private PictureGenerator pictGen;
		Plicsmobile2Functions func = new Plicsmobile2Functions();
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private sgTextBox sgTextBoxAccuLoad;
		private sgNote sgNoteAccu;
		private System.Windows.Forms.Label lblPicInfo;
		private System.ComponentModel.IContainer components;

		public MailTriggerValuePM2()
		{			
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();
		}

		/// <summary>
		/// Disposes the designer container when disposing is true, then lets the base class release
		/// its own resources.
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

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.lstValMst = new ZALVAREN.EddDtmSuite.Runtime.GUI.ComboBoxEx();
            this.lstValTrig = new ZALVAREN.EddDtmSuite.Runtime.GUI.ComboBoxEx();
            this.lstValMsg = new ZALVAREN.EddDtmSuite.Runtime.GUI.ComboBoxEx();
            this.lblval1 = new System.Windows.Forms.Label();
            this.lblval2 = new System.Windows.Forms.Label();
            this.lblval4 = new System.Windows.Forms.Label();
            this.lblval3 = new System.Windows.Forms.Label();
            this.lblval5 = new System.Windows.Forms.Label();
            this.lblValMeh = new System.Windows.Forms.Label();
            this.lblprozMeh = new System.Windows.Forms.Label();
            this.lblval6 = new System.Windows.Forms.Label();
            this.txtVal = new System.Windows.Forms.TextBox();
            this.txtHyst = new System.Windows.Forms.TextBox();
            this.pictureHd = new System.Windows.Forms.PictureBox();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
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
            this.panelEdit.Controls.Add(this.txtHyst);
            this.panelEdit.Controls.Add(this.txtVal);
            this.panelEdit.Controls.Add(this.lblval6);
            this.panelEdit.Controls.Add(this.lblprozMeh);
            this.panelEdit.Controls.Add(this.lblValMeh);
            this.panelEdit.Controls.Add(this.lblval5);
            this.panelEdit.Controls.Add(this.lblval3);
            this.panelEdit.Controls.Add(this.lblval4);
            this.panelEdit.Controls.Add(this.lblval2);
            this.panelEdit.Controls.Add(this.lblval1);
            this.panelEdit.Controls.Add(this.lstValMsg);
            this.panelEdit.Controls.Add(this.lstValTrig);
            this.panelEdit.Controls.Add(this.lstValMst);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(616, 248);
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
            // lstValMst
            // 
            this.lstValMst.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstValMst.Location = new System.Drawing.Point(224, 16);
            this.lstValMst.Name = "lstValMst";
            this.lstValMst.Size = new System.Drawing.Size(160, 21);
            this.lstValMst.TabIndex = 0;
            this.lstValMst.SelectedIndexChanged += new System.EventHandler(this.lstValMst_SelectedIndexChanged);

            // 
            // lstValTrig
            // 
            this.lstValTrig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstValTrig.Location = new System.Drawing.Point(224, 56);
            this.lstValTrig.Name = "lstValTrig";
            this.lstValTrig.Size = new System.Drawing.Size(160, 21);
            this.lstValTrig.TabIndex = 1;
            this.lstValTrig.SelectedIndexChanged += new System.EventHandler(this.lstValTrig_SelectedIndexChanged);
            // 
            // lstValMsg
            // 
            this.lstValMsg.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstValMsg.Location = new System.Drawing.Point(472, 56);
            this.lstValMsg.Name = "lstValMsg";
            this.lstValMsg.Size = new System.Drawing.Size(128, 21);
            this.lstValMsg.TabIndex = 2;
            this.lstValMsg.SelectedIndexChanged += new System.EventHandler(this.lstValMsg_SelectedIndexChanged);
            // 
            // lblval1
            // 
            this.lblval1.Location = new System.Drawing.Point(24, 16);
            this.lblval1.Name = "lblval1";
            this.lblval1.Size = new System.Drawing.Size(144, 24);
            this.lblval1.TabIndex = 4;
            this.lblval1.Text = "Überwachung";
            this.lblval1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblval2
            // 
            this.lblval2.Location = new System.Drawing.Point(24, 56);
            this.lblval2.Name = "lblval2";
            this.lblval2.Size = new System.Drawing.Size(144, 24);
            this.lblval2.TabIndex = 5;
            this.lblval2.Text = "Auslöser für Versand";
            this.lblval2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblval4
            // 
            this.lblval4.Location = new System.Drawing.Point(400, 56);
            this.lblval4.Name = "lblval4";
            this.lblval4.Size = new System.Drawing.Size(48, 24);
            this.lblval4.TabIndex = 6;
            this.lblval4.Text = "von";
            this.lblval4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblval3
            // 
            this.lblval3.Location = new System.Drawing.Point(24, 96);
            this.lblval3.Name = "lblval3";
            this.lblval3.Size = new System.Drawing.Size(144, 16);
            this.lblval3.TabIndex = 7;
            this.lblval3.Text = "Überwachungswert";
            this.lblval3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblval5
            // 
            this.lblval5.Location = new System.Drawing.Point(24, 136);
            this.lblval5.Name = "lblval5";
            this.lblval5.Size = new System.Drawing.Size(136, 16);
            this.lblval5.TabIndex = 8;
            this.lblval5.Text = "Hysterese";
            this.lblval5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblValMeh
            // 
            this.lblValMeh.Location = new System.Drawing.Point(344, 104);
            this.lblValMeh.Name = "lblValMeh";
            this.lblValMeh.Size = new System.Drawing.Size(56, 16);
            this.lblValMeh.TabIndex = 9;
            this.lblValMeh.Text = "unit";
            this.lblValMeh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblprozMeh
            // 
            this.lblprozMeh.Location = new System.Drawing.Point(344, 144);
            this.lblprozMeh.Name = "lblprozMeh";
            this.lblprozMeh.Size = new System.Drawing.Size(32, 16);
            this.lblprozMeh.TabIndex = 10;
            this.lblprozMeh.Text = "%";
            this.lblprozMeh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblval6
            // 
            this.lblval6.AutoSize = true;
            this.lblval6.FlatStyle =  System.Windows.Forms.FlatStyle.System ;
            this.lblval6.Location = new System.Drawing.Point(416, 144);
            this.lblval6.Name = "lblval6";
            this.lblval6.Size = new System.Drawing.Size(53, 16);
            this.lblval6.TabIndex = 11;
            this.lblval6.Text = "entspricht";
            // 
            // txtVal
            // 
            this.txtVal.Location = new System.Drawing.Point(224, 96);
            this.txtVal.Name = "txtVal";
            this.txtVal.Size = new System.Drawing.Size(112, 20);
            this.txtVal.TabIndex = 12;
            this.txtVal.Text = "textBox1";
            this.txtVal.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.txtVal.Enter += new System.EventHandler(txtVal_Enter);
            // 
            // txtHyst
            // 
            this.txtHyst.Location = new System.Drawing.Point(224, 136);
            this.txtHyst.Name = "txtHyst";
            this.txtHyst.Size = new System.Drawing.Size(112, 20);
            this.txtHyst.TabIndex = 13;
            this.txtHyst.Text = "textBox2";
            this.txtHyst.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
            this.txtHyst.Enter += new System.EventHandler(this.txtHyst_Enter);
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
            // sgTextBoxAccuLoad
            // 
            this.sgTextBoxAccuLoad.CurrentUnit = "%";
            this.sgTextBoxAccuLoad.CurrentValue = null;
            this.sgTextBoxAccuLoad.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Middle;
            this.sgTextBoxAccuLoad.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Numeric;
            this.sgTextBoxAccuLoad.FormatInfo = 0;
            this.sgTextBoxAccuLoad.HelpLink = null;
            this.sgTextBoxAccuLoad.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgTextBoxAccuLoad.Label = "akku/Batterieladung";
            this.sgTextBoxAccuLoad.Location = new System.Drawing.Point(24, 168);
            this.sgTextBoxAccuLoad.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxAccuLoad.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxAccuLoad.Name = "sgTextBoxAccuLoad";
            this.sgTextBoxAccuLoad.Readonly = false;
            this.sgTextBoxAccuLoad.Size = new System.Drawing.Size(400, 24);
            this.sgTextBoxAccuLoad.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgTextBoxAccuLoad.TabIndex = 23;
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
            this.sgNoteAccu.Location = new System.Drawing.Point(24, 232);
            this.sgNoteAccu.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteAccu.MeasValueStatusSymbolInfo = "";
            this.sgNoteAccu.Name = "sgNoteAccu";
            this.sgNoteAccu.Size = new System.Drawing.Size(584, 56);
            this.sgNoteAccu.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgNoteAccu.TabIndex = 25;
            this.sgNoteAccu.ToolTip = null;
            this.sgNoteAccu.ToolTipStatus = null;
            // 
            // lblPicInfo
            // 
            this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
            this.lblPicInfo.Name = "lblPicInfo";
            this.lblPicInfo.Size = new System.Drawing.Size(616, 32);
            this.lblPicInfo.TabIndex = 6;
            this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MailTriggerValuePM2
            // 
            this.Name = "MailTriggerValuePM2";
            this.Size = new System.Drawing.Size(616, 480);
            this.Resize += new System.EventHandler(this.MailTriggerValue_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
				#endregion

        #region Steuerung

		/// <summary>
		/// Battery mode passes unless the charge box is in Error; Warning, which changeAccuLoad
		/// sets after a stored change, does not block the page.
		/// </summary>
		public override bool ValidatePage()
		{
            if (lstValMst.ListEx() == 16)
            {
                if (sgTextBoxAccuLoad.State == State.Error) return false;
                return true;
            }
            else
            {
                // In measurement-point mode both a source and a value type must be selected; the
                // value-type list stays empty when initValueMsg finds no valid item number, so the
                // page cannot pass then.
                if ((lstValMsg.SelectedIndex >= 0 && lstValMst.SelectedIndex >= 0)
                    || (lstValMst.ListEx() == 16))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            
        }

		protected override bool initPage()
		{
            // minimumSize is a member of the base page.
            this.minimumSize = new System.Drawing.Size(600, 272);
            lblPicInfo.Text = arg.Dictionary.Text("6298");
            // Int32.Parse throws if BlockNo is not an integer, so the page cannot load without a
            // numeric block number.
            mbNo = Int32.Parse(step.BlockNo);
            
            // The three flags are filled by reference from the stored file type before the
            // controls are loaded.
            MetScanPrMethods.MailFileType(arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt,  ref isEmail, ref  isSMS, ref isWebVV);
            initStepValue();
            ChangeVisible();
			return true;
		}
        
		private void initStepValue()
		{
            // Raised first and lowered only at the end of this method, so every guarded handler
            // fired by the Items and SetListEx calls below returns at once.
            initControlFlag = true;
            lblValMeh.Text = "";
            lblval1.Text = arg.Dictionary.Text("6299"); // Überwachung
            lblval2.Text = arg.Dictionary.Text("6300"); // Auslöser für Versand
            lblval3.Text = arg.Dictionary.Text("6301"); // Überwachungswert
            lblval4.Text = arg.Dictionary.Text("6302"); // von
            lblval5.Text = arg.Dictionary.Text("3706"); // Hysterese
            lblval6.Text = "";
            this.sgTextBoxAccuLoad.Label = arg.Dictionary.Text("UserA_sId_171026_075056"); // Ladung:
            this.sgTextBoxAccuLoad.CurrentUnit = "%";
            this.sgNoteAccu.Label = arg.Dictionary.Text("UserA_sId_171027_111919"); // bei Erreichen von 20% LAdung ausloesen...

            

            lstValTrig.Items.Clear();
            // Each item pairs display text with the value later written to MbModeSel; SetListEx
            // then selects the entry whose value matches the stored mode.
            lstValTrig.AddItemEx(func.GetMbBaText(mbBaSchwelleHigh, mbValue, mbNo, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId), mbBaSchwelleHigh);
            lstValTrig.AddItemEx(func.GetMbBaText(mbBaSchwelleLow, mbValue, mbNo, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId), mbBaSchwelleLow);
            lstValTrig.SetListEx(arg.Variables.GetVariable("MbModeSel",   "MB", mbNo).ValueInt);

            DtmMethodsBase _functionsNameSpace = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            if (func.MbSourceBlockMstVisible(arg))
            {
                lstValMst.Items.Clear();
                // Only active measurement points from 1 to MaxMstCount are offered, each carrying
                // its block number, not its item number, as the list value.
                for (int mstCount = 1; mstCount <= arg.Variables.GetVariable("MaxMstCount").ValueInt; mstCount++)
                {
                    if (func.IsMstActive(new DtmMethodArgument(arg.Variables, arg.Context,arg.Dictionary,mstCount))) 
                    {
                        int blockNo = func.BlockNoFromItemNo(mstCount, "FB", "mst", arg.Context.DeviceTypeId); 
                        lstValMst.AddItemEx(MetScanPrMethods.MstLabelText(mstCount,arg.Context, arg.Dictionary), blockNo);
                    }
                        
                }
            }
            // The battery entry uses the fixed value 16, which the rest of the page tests to
            // switch into battery mode.
            if (func.BatteryAvailable(arg))
                lstValMst.AddItemEx(arg.Dictionary.Text("UserA_sId_171019_152623"), 16); // Akku/Batterieladung

            

            // If the stored source block matches no item, nothing is selected; the fallback picks
            // the first entry and stores its value, so page and variables agree.
            lstValMst.SetListEx(arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt);
            if (lstValMst.SelectedItem == null)
            {
                if (lstValMst.Items.Count > 0) 
                {
                    lstValMst.SelectedIndex = 0;
                    if (arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt != lstValMst.ListEx())
                    {
                        arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt = lstValMst.ListEx();
                        arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).SetOfflineChanged();
                    }
                    
                }   
            }

            txtHyst.Text = arg.Variables.GetVariable("MbHysteresis",   "MB", mbNo).ValueStr;
            lblval6.Text = func.GetMbHystBezug(mbNo, arg.Variables, arg.Dictionary);
            txtVal.Text  = arg.Variables.GetVariable("MbThreshold",    "MB", mbNo).ValueStr;

            //Accu
            if (lstValMst.ListEx() == 16)
            {
                // In battery mode the charge box shows the stored threshold; otherwise it is
                // preset to 20 for a later switch to battery mode.
                sgTextBoxAccuLoad.CurrentValue = arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueStr;
            }
            else
            {
                sgTextBoxAccuLoad.CurrentValue = "20";
            }


            // Must run after the source list is set, because the value types offered depend on the
            // selected source.
            initValueMsg();
            showInfo("");
            initControlFlag = false;
        }
        
        /// <summary>
        /// Builds a fresh generator on each call, initializes it from the Bitmaps folder under
        /// DtmPath and the current variables, and shows the result in pictureHd.
        /// </summary>
        private void showInfo(string selectedItem)
		{
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorMeasuredTrigger");
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, arg.BlockNo, arg.Dictionary, arg.Context); 
			pictureHd.Image= pictGen.GetPicture("");
		}
        
        private void initValueMsg()
        {
            // Turns the selected source block number into an item number; only items 1 to 15 get
            // value types, so for source 16 or no match the list is left empty.
            int mstBlockNo = lstValMst.ListEx();
            int mstItemNo = func.ItemNoFromBlockNo(mstBlockNo, "FB", arg.Context.DeviceTypeId);
            lstValMsg.Items.Clear();
            if (mstItemNo > 0 && mstItemNo < 16) 
            {
                // The four base value types are offered together when EbValueSel_0 of that item is
                // not 255; each further type depends on its own EbValueSel variable in the same
                // way.
                if (arg.Variables.GetVariable("EbValueSel_0", "EB", mstItemNo).ValueInt != 255)
                {
                    lstValMsg.AddItemEx(func.MeasValueTypeText(msgEBWert, arg.Dictionary), msgEBWert);
                    lstValMsg.AddItemEx(func.MeasValueTypeText(msgProz, arg.Dictionary), msgProz);
                    lstValMsg.AddItemEx(func.MeasValueTypeText(msgLinProz, arg.Dictionary), msgLinProz);
                    lstValMsg.AddItemEx(func.MeasValueTypeText(msgSkal, arg.Dictionary), msgSkal);
                }
                if (arg.Variables.GetVariable("EbValueSel_7", "EB", mstItemNo).ValueInt != 255)
                    lstValMsg.AddItemEx(func.MeasValueTypeText(msgPv, arg.Dictionary), msgPv);
                if (arg.Variables.GetVariable("EbValueSel_4", "EB", mstItemNo).ValueInt != 255)
                    lstValMsg.AddItemEx(func.MeasValueTypeText(msgSv, arg.Dictionary), msgSv);
                if (arg.Variables.GetVariable("EbValueSel_5", "EB", mstItemNo).ValueInt != 255)
                    lstValMsg.AddItemEx(func.MeasValueTypeText(msgTv, arg.Dictionary), msgTv); 
                if (arg.Variables.GetVariable("EbValueSel_6", "EB", mstItemNo).ValueInt != 255)
                    lstValMsg.AddItemEx(func.MeasValueTypeText(msgQv, arg.Dictionary), msgQv);   

                // Selects the stored value type; if it is not among the offered types, nothing is
                // selected.
                lstValMsg.SetListEx(arg.Variables.GetVariable("MbValueSel", "MB", mbNo).ValueInt);
            
            }
        }
        #endregion

        

       

        private void lstValMst_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Ignores selection changes made during initialization.
            if (initControlFlag) return;
            int mstBlockNo = lstValMst.ListEx();
            if (mstBlockNo == 16) //Accu
            {
                // Battery mode hands the block setup to SetNewStandardAccuMbBlock, then copies the
                // charge box value into MbThreshold, so the threshold shown in battery mode is the
                // one stored.
                func.SetNewStandardAccuMbBlock(arg, mbNo);
                double istValue = DtmMethodsBase.DoubleParse(sgTextBoxAccuLoad.CurrentValue);
                if (arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueDbl != istValue)
                {
                    arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueDbl = istValue;
                    arg.Variables.GetVariable("MbThreshold", "MB", mbNo).SetOfflineChanged();
                }
            }
            else
            {
                int mstItemNo = func.ItemNoFromBlockNo(mstBlockNo, "FB", arg.Context.DeviceTypeId); 
                if (arg.Variables.GetVariable("MbSourceBlock",   "MB", mbNo).ValueInt != mstBlockNo) 
                {
                    arg.Variables.GetVariable("MbSourceBlock",   "MB", mbNo).ValueInt = mstBlockNo;
                    arg.Variables.GetVariable("MbSourceBlock",   "MB", mbNo).SetOfflineChanged();
                }
                // A new source can offer different value types, so the list is rebuilt after the
                // source is stored.
                initValueMsg();
            }
            // Visibility and picture are refreshed for both branches.
            ChangeVisible();
            showInfo("");
        }

        private void lstValTrig_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int index = lstValTrig.ListEx();
            // Stores the selected mode and marks it changed without comparing to the stored value
            // first.
            arg.Variables.GetVariable("MbModeSel",   "MB", mbNo).ValueInt = index;
            arg.Variables.GetVariable("MbModeSel",   "MB", mbNo).SetOfflineChanged();
            showInfo("");
        }

        private void lstValMsg_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int index = lstValMsg.ListEx();
            int mstBlockNo = arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt; 
            if (arg.Variables.GetVariable("MbValueSel",   "MB", mbNo).ValueInt != index)
            {
                arg.Variables.GetVariable("MbValueSel",   "MB", mbNo).ValueInt = index;
                arg.Variables.GetVariable("MbValueSel",   "MB", mbNo).SetOfflineChanged();
            }
            // Unit and hysteresis-reference texts are updated only when the stored source block
            // lies between 1 and MaxMstCount; otherwise the labels keep their text.
            if (mstBlockNo > 0 && mstBlockNo <= arg.Variables.GetVariable("MaxMstCount").ValueInt)  
            {
                lblValMeh.Text = DtmMethodsBase.UnitString(func.GetUnitForOutValue(index, mstBlockNo, arg.Variables), "VVO2");
                lblval6.Text = func.GetMbHystBezug(mbNo, arg.Variables, arg.Dictionary);
            }
        }

        private void textBox1_TextChanged(object sender, System.EventArgs e)
        {
            if (initControlFlag) return;
            // Typed text is parsed with DtmMethodsBase.DoubleParse and stored only when it differs
            // from the stored threshold.
            double d = DtmMethodsBase.DoubleParse(txtVal.Text);
            if (arg.Variables.GetVariable("MbThreshold",   "MB", mbNo).ValueDbl != d)
            {
                arg.Variables.GetVariable("MbThreshold",   "MB", mbNo).ValueDbl = d;
                arg.Variables.GetVariable("MbThreshold",   "MB", mbNo).SetOfflineChanged();
            }
        }

        private void textBox2_TextChanged(object sender, System.EventArgs e)
        {
            if (initControlFlag) return;
            double d = DtmMethodsBase.DoubleParse(txtHyst.Text);
            // Hysteresis is kept as an integer: typing 2.7 gives d = 2.7 and stores (int)d = 2,
            // truncating toward zero.
            if (arg.Variables.GetVariable("MbHysteresis",   "MB", mbNo).ValueInt != (int)d)
            {
                arg.Variables.GetVariable("MbHysteresis",   "MB", mbNo).ValueInt = (int)d;	

                arg.Variables.GetVariable("MbHysteresis",   "MB", mbNo).SetOfflineChanged();   
                // Writing the stored text back shows the truncated value and raises TextChanged
                // again; that second pass finds the same integer and stops.
                txtHyst.Text = arg.Variables.GetVariable("MbHysteresis",   "MB", mbNo).ValueStr;
                lblval6.Text = func.GetMbHystBezug(mbNo, arg.Variables, arg.Dictionary);
            }
        }

        private void MailTriggerValue_Resize(object sender, System.EventArgs e)
        {
            int embeddedWidth = SpecialPage.EmbeddedControlWidth(this.Width);
            int[] tab = sgBaseControl.GetTabPositions(embeddedWidth, 24);
            // All controls are laid out from one left edge, the second tab position of the
            // embedded width plus the page margin; inputs sit 200 pixels to its right.
            int x = tab[1] + SpecialPage.FieldsMarginLeft;
            lblval1.Left = x;
            lblval2.Left = x;
            lblval3.Left = x;
            lblval5.Left = x;
            this.lstValMst.Left = x + 200;
            this.lstValTrig.Left = x + 200;
            this.txtVal.Left = x + 200;
            this.txtHyst.Left = x + 200;
            this.lblval4.Left = x + 376;
            this.lstValMsg.Left = x + 448;
            this.lblValMeh.Left = x + 320;
            this.lblprozMeh.Left = x + 320;
            this.lblval6.Left = x + 392;
            this.sgTextBoxAccuLoad.Left = x;
            this.sgNoteAccu.Left = x;
            // The battery controls take the rows of the trigger and hysteresis controls, which
            // ChangeVisible hides in battery mode.
            this.sgTextBoxAccuLoad.Top = this.lblval2.Top;
            this.sgNoteAccu.Top = this.lblval5.Top;
        }

        private void txtHyst_Enter(object sender, System.EventArgs e)
        {
            showInfo("MbHysteresis");
        }

        private void txtVal_Enter(object sender, System.EventArgs e)
        {
            showInfo("MbModeSel");
        }

        #region Change Visible
        private void ChangeVisible()
        {
            int mbSourceBlock = lstValMst.ListEx();
            bool visibController = true;
            bool visibAccu = true;
            // Any source other than 16 shows the measurement-point controls; 16 shows only the
            // battery controls. lblval1 and lstValMst stay visible in both modes.
            if (mbSourceBlock != 16)
            {
                visibController = true;
                visibAccu = false;
            }
            else
            {
                visibController = false;
                visibAccu = true;
            }

            //controller control
            lblval2.Visible = visibController;
            lstValTrig.Visible = visibController;
            lblval4.Visible = visibController;
            lstValMsg.Visible = visibController;
            lblval3.Visible = visibController;
            txtVal.Visible = visibController;
            lblValMeh.Visible = visibController;
            lblval5.Visible = visibController;
            txtHyst.Visible = visibController;	
            lblprozMeh.Visible = visibController;
            lblval6.Visible = visibController;

            //Accu control
            sgTextBoxAccuLoad.Visible = visibAccu;
            sgNoteAccu.Visible = visibAccu;
        }
        #endregion

        private void sgTextBoxAccuLoad_ValueChanged(object sender, System.EventArgs e)
        {
            changeAccuLoad();
        }

        private void changeAccuLoad()
        {
            if (initControlFlag) return;
            // The charge is read as an integer and checked by ValidationCheckMbThreshold against
            // the rules for this mail block before anything is stored.
            int inputValue =  DtmMethodsBase.IntParse(sgTextBoxAccuLoad.CurrentValue);
            DtmMethodArgument checkArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary,mbNo);
            checkArg.ValueToCheck = inputValue.ToString();
            if (func.ValidationCheckMbThreshold(checkArg))
            {
                 if (arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueDbl != inputValue)
                {
                     arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueDbl = inputValue;	
                     arg.Variables.GetVariable("MbThreshold", "MB", mbNo).SetOfflineChanged();
                     // A valid new value is stored and the box is marked Warning; ValidatePage
                     // still lets the page pass in this state.
                     sgTextBoxAccuLoad.State = State.Warning;
                 }
                 else if (sgTextBoxAccuLoad.State == State.Error)
                 {
                     // A valid value equal to the stored one clears an earlier Error mark, so
                     // ValidatePage no longer blocks the page.
                     sgTextBoxAccuLoad.State = State.OK;
                 }
            }
            else
            {
                // An invalid value is not stored; the box turns Error, which makes ValidatePage
                // fail, and the check's OutParameter becomes its status tooltip.
                sgTextBoxAccuLoad.State = State.Error;
                sgTextBoxAccuLoad.ToolTipStatus = checkArg.OutParameter;
            }

        }

    }
    
}
