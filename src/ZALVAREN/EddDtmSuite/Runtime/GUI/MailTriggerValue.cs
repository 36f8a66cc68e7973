/*
 * Edits the trigger settings of one MB block: which measurement source is watched, whether a high
 * or low threshold triggers, which value type is compared, and the threshold and hysteresis
 * values. initPage reads the block number from the step and sets up the mail type flags, then
 * initStepValue loads every control from arg.Variables while initControlFlag is set. Control
 * handlers write each edit back to the MB variable for mbNo and mark it changed offline. Choosing
 * a source goes through lstValMstChanged, which rebuilds the value-type list in initValueMsg.
 * showInfo redraws the help picture for the current context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;



using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class MailTriggerValue : AssistentPageBase
	{
		
		/// <summary>
		/// Block number parsed from the step in initPage; it indexes every "MB" variable read or
		/// written here.
		/// </summary>
		private int mbNo = 0;
		/// <summary>
		/// True while initStepValue fills the controls, so the text-changed handlers don't write
		/// the loaded text straight back.
		/// </summary>
		private bool initControlFlag;
		/// <summary>
		/// These three flags are filled by MailFileType through ref parameters in initPage.
		/// </summary>
		private bool isEmail = false;
		private bool isSMS = false;
		private bool isWebVV = false;
		/// <summary>
		/// Codes stored in MbValueSel as item values of lstValMsg; each is also passed to
		/// MeasValueTypeText to get the label.
		/// </summary>
		private int   msgPhys = 0;
		private int   msgEBWert = 10;
		private int   msgProz = 1;
		private int   msgLinProz = 2;
		private int   msgSkal = 3;
		/// <summary>
		/// Codes stored in MbModeSel as item values of lstValTrig; mbValue is only passed through
		/// to GetMbBaText.
		/// </summary>
		private int   mbBaSchwelleHigh  = 1;
		private int   mbBaSchwelleLow   = 0;
		private int   mbValue           = 2;
		private ComboBoxEx  lstValMst;
		private Label lblval1;
		private Label lblval2;
		private Label lblval4;
		private Label lblval3;
		private Label lblval5;
		private Label lblValMeh;
		private Label lblprozMeh;
		private Label lblval6;
		private ComboBoxEx  lstValTrig;
		private ComboBoxEx  lstValMsg;
		private TextBox     txtVal;
		private TextBox     txtHyst;
		private PictureBox pictureHd;
		private PictureGenerator pictGen;
		private NotifyIcon notifyIcon1;
		private System.ComponentModel.IContainer components;
		private MetScanPrMethods func = new MetScanPrMethods();

		public MailTriggerValue()
		{
			InitializeComponent();
		}

		/// <summary>
		/// components owns notifyIcon1, so disposing the container also removes that icon.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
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
			this.lstValMst = new ComboBoxEx();
			this.lstValTrig = new ComboBoxEx();
			this.lstValMsg = new ComboBoxEx();
			this.lblval1 = new Label();
			this.lblval2 = new Label();
			this.lblval4 = new Label();
			this.lblval3 = new Label();
			this.lblval5 = new Label();
			this.lblValMeh = new Label();
			this.lblprozMeh = new Label();
			this.lblval6 = new Label();
			this.txtVal = new TextBox();
			this.txtHyst = new TextBox();
			this.pictureHd = new PictureBox();
			this.notifyIcon1 = new NotifyIcon(this.components);
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureHd);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(616, 200);
			this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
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
			this.panelEdit.Size = new System.Drawing.Size(616, 224);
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
			this.lstValMst.DropDownStyle = ComboBoxStyle.DropDownList;
			this.lstValMst.Location = new System.Drawing.Point(192, 16);
			this.lstValMst.Name = "lstValMst";
			this.lstValMst.Size = new System.Drawing.Size(160, 21);
			this.lstValMst.TabIndex = 0;
			this.lstValMst.SelectedIndexChanged += new System.EventHandler(this.lstValMst_SelectedIndexChanged);
			// 
			// lstValTrig
			// 
			this.lstValTrig.DropDownStyle = ComboBoxStyle.DropDownList;
			this.lstValTrig.Location = new System.Drawing.Point(192, 56);
			this.lstValTrig.Name = "lstValTrig";
			this.lstValTrig.Size = new System.Drawing.Size(160, 21);
			this.lstValTrig.TabIndex = 1;
			this.lstValTrig.SelectedIndexChanged += new System.EventHandler(this.lstValTrig_SelectedIndexChanged);
			// 
			// lstValMsg
			// 
			this.lstValMsg.DropDownStyle = ComboBoxStyle.DropDownList;
			this.lstValMsg.Location = new System.Drawing.Point(440, 56);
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
			this.lblval1.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblval2
			// 
			this.lblval2.Location = new System.Drawing.Point(24, 56);
			this.lblval2.Name = "lblval2";
			this.lblval2.Size = new System.Drawing.Size(144, 24);
			this.lblval2.TabIndex = 5;
			this.lblval2.Text = "Auslöser für Versand";
			this.lblval2.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblval4
			// 
			this.lblval4.Location = new System.Drawing.Point(368, 56);
			this.lblval4.Name = "lblval4";
			this.lblval4.Size = new System.Drawing.Size(48, 24);
			this.lblval4.TabIndex = 6;
			this.lblval4.Text = "von";
			this.lblval4.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblval3
			// 
			this.lblval3.Location = new System.Drawing.Point(24, 96);
			this.lblval3.Name = "lblval3";
			this.lblval3.Size = new System.Drawing.Size(144, 16);
			this.lblval3.TabIndex = 7;
			this.lblval3.Text = "Überwachungswert";
			this.lblval3.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblval5
			// 
			this.lblval5.Location = new System.Drawing.Point(24, 136);
			this.lblval5.Name = "lblval5";
			this.lblval5.Size = new System.Drawing.Size(136, 16);
			this.lblval5.TabIndex = 8;
			this.lblval5.Text = "Hysterese";
			this.lblval5.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblValMeh
			// 
			this.lblValMeh.Location = new System.Drawing.Point(312, 101);
			this.lblValMeh.Name = "lblValMeh";
			this.lblValMeh.Size = new System.Drawing.Size(56, 16);
			this.lblValMeh.TabIndex = 9;
			this.lblValMeh.Text = "unit";
			this.lblValMeh.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblprozMeh
			// 
			this.lblprozMeh.Location = new System.Drawing.Point(312, 141);
			this.lblprozMeh.Name = "lblprozMeh";
			this.lblprozMeh.Size = new System.Drawing.Size(32, 16);
			this.lblprozMeh.TabIndex = 10;
			this.lblprozMeh.Text = "%";
			this.lblprozMeh.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblval6
			// 
			this.lblval6.AutoSize = true;
			this.lblval6.FlatStyle = FlatStyle.System;
			this.lblval6.Location = new System.Drawing.Point(384, 141);
			this.lblval6.Name = "lblval6";
			this.lblval6.Size = new System.Drawing.Size(53, 16);
			this.lblval6.TabIndex = 11;
			this.lblval6.Text = "entspricht";
			// 
			// txtVal
			// 
			this.txtVal.Location = new System.Drawing.Point(192, 96);
			this.txtVal.Name = "txtVal";
			this.txtVal.Size = new System.Drawing.Size(112, 20);
			this.txtVal.TabIndex = 12;
			this.txtVal.Text = "textBox1";
			this.txtVal.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			this.txtVal.Enter += new System.EventHandler(this.txtVal_Enter);
			// 
			// txtHyst
			// 
			this.txtHyst.Location = new System.Drawing.Point(192, 136);
			this.txtHyst.Name = "txtHyst";
			this.txtHyst.Size = new System.Drawing.Size(112, 20);
			this.txtHyst.TabIndex = 13;
			this.txtHyst.Text = "textBox2";
			this.txtHyst.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
			this.txtHyst.Enter += new System.EventHandler(this.txtHyst_Enter);
			// 
			// pictureHd
			// 
			this.pictureHd.Dock = DockStyle.Fill;
			this.pictureHd.Location = new System.Drawing.Point(0, 0);
			this.pictureHd.Name = "pictureHd";
			this.pictureHd.Size = new System.Drawing.Size(616, 200);
			this.pictureHd.SizeMode = PictureBoxSizeMode.CenterImage;
			this.pictureHd.TabIndex = 4;
			this.pictureHd.TabStop = false;
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.Text = "notifyIcon1";
			this.notifyIcon1.Visible = true;
			// 
			// MailTriggerValue
			// 
			this.Name = "MailTriggerValue";
			this.Size = new System.Drawing.Size(616, 456);
			this.Resize += new System.EventHandler(this.MailTriggerValue_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Passes only when both a value type and a source are selected; if initValueMsg left
		/// lstValMsg empty, the page cannot pass.
		/// </summary>
		public override bool ValidatePage()
		{
			bool retVal = false;
			if ((lstValMsg.SelectedIndex >=0) && (lstValMst.SelectedIndex >= 0))
			{
				retVal = true;
			}
			else retVal = false;

			return retVal;
		}

		protected override bool initPage()
		{
			minimumSize = new Size(600,420);
			panelHeader.Visible = true;
			this.labelHeader.Font = new Font(panelHeader.Font.FontFamily.Name, 8.25f);
			labelHeader.Text = this.arg.Dictionary.Text("6298");
			// int.Parse throws if BlockNo is not a whole number, so initPage fails before any
			// control is filled.
			mbNo = int.Parse(this.step.BlockNo);
           
			MetScanPrMethods.MailFileType(arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt,  ref isEmail, ref isSMS, ref isWebVV);
			initStepValue();
			return true;
		}

		private void initStepValue()
		{
			initControlFlag = true;
			lblValMeh.Text = "";
			lblval1.Text = arg.Dictionary.Text("6299");
			lblval2.Text = arg.Dictionary.Text("6300");
			lblval3.Text = arg.Dictionary.Text("6301");
			lblval4.Text = arg.Dictionary.Text("6302");
			lblval5.Text = arg.Dictionary.Text("3706");
			lblval6.Text = "";
			
			// The item value of each trigger entry is the MbModeSel code, so SetListEx selects by
			// the stored mode rather than by index.
			lstValTrig.Items.Clear();
			this.lstValTrig.AddItemEx(this.func.GetMbBaText(this.mbBaSchwelleHigh, this.mbValue, this.mbNo, this.arg.Variables, this.arg.Dictionary, this.arg.Context.DeviceTypeId), this.mbBaSchwelleHigh);
			this.lstValTrig.AddItemEx(this.func.GetMbBaText(this.mbBaSchwelleLow, this.mbValue, this.mbNo, this.arg.Variables, this.arg.Dictionary, this.arg.Context.DeviceTypeId), this.mbBaSchwelleLow);        
			lstValTrig.SetListEx(this.arg.Variables.GetVariable("MbModeSel", "MB", this.mbNo).ValueInt);

			DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

			lstValMst.Items.Clear();
			// The loop runs from 1 to MaxMstCount inclusive and adds only active sources. Each
			// entry carries its FB block number, so the list's values are block numbers, not item
			// numbers.
			for (int i=1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
			{
				if (func.IsMstActive(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i)))
				{
					int fbNo = func.BlockNoFromItemNo(i, "FB", "mst", arg.Context.DeviceTypeId);
					lstValMst.AddItemEx(MetScanPrMethods.MstLabelText(i, arg.Context, arg.Dictionary), fbNo);
				}
			}
			lstValMst.SetListEx(arg.Variables.GetVariable("MbSourceBlock", "MB", this.mbNo).ValueInt);
			
			// If the stored block is not among the active sources, the first entry is chosen.
			// Setting SelectedIndex raises SelectedIndexChanged, and that handler ignores
			// initControlFlag, so the first source is written to MbSourceBlock.
			if (lstValMst.SelectedItem == null)
			{
				if (lstValMst.Items.Count > 0)
				{
					lstValMst.SelectedIndex = 0;
				}
			}
			// Only version "C" shows the hysteresis field; otherwise every hysteresis-related
			// control is hidden.
			if (func.IsCompatibleVersion("C", arg.Variables))
			{
				txtHyst.Text       = arg.Variables.GetVariable("MbHysteresis", "MB", this.mbNo).ValueStr;
				lblval6.Text       = func.GetMbHystBezug(mbNo, arg.Variables, arg.Dictionary);
			}
			else
			{
				txtHyst.Visible    = false;
				lblval5.Visible    = false;
				lblval6.Visible    = false;
				lblprozMeh.Visible = false;
			}
			
			this.txtVal.Text         = this.arg.Variables.GetVariable("MbThreshold", "MB", this.mbNo).ValueStr;
			showInfo("");
			// Cleared last, after both text boxes have been loaded, so their TextChanged events
			// during loading are ignored.
			initControlFlag = false;
		}

		private void showInfo(string selectedItem)
		{
			// A new generator is created and initialised on each call; the argument picks which
			// picture GetPicture returns.
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorMeasuredTrigger");
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, arg.BlockNo, arg.Dictionary, arg.Context);
			pictureHd.Image = pictGen.GetPicture(selectedItem);
		}

		/// <summary>
		/// Stores the chosen block only when it differs, then adapts the threshold fields to the
		/// source. For example, on device type 160662 with item number 4, the threshold field is
		/// hidden and MbThreshold is forced to 50.
		/// </summary>
		private void lstValMstChanged()
		{
			int fbNo = lstValMst.ListEx();
			int itemNo = func.ItemNoFromBlockNo(fbNo, "FB", arg.Context.DeviceTypeId);
			if (arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt != fbNo)
			{
				this.arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt = fbNo;
				this.arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).SetOfflineChanged();
			}
			if (arg.Context.DeviceTypeId == "160662" && itemNo > 3)
			{
				this.lblval3.Visible = false;
				this.txtVal.Visible  = false;
				this.lblValMeh.Visible = false;
				if (this.arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueDbl != 50)
				{
					this.arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueDbl = 50;
					this.arg.Variables.GetVariable("MbThreshold", "MB", mbNo).SetOfflineChanged();
				}
			}
			else
			{
				this.lblval3.Visible = true;
				this.txtVal.Visible  = true;
				this.lblValMeh.Visible = true;
			}
			// The value-type list depends on the source block, so it is rebuilt after every source
			// change.
			initValueMsg();
		}

		private void initValueMsg()
		{
			int fbNo = this.arg.Variables.GetVariable("MbSourceBlock", "MB", this.mbNo).ValueInt;
			int itemNo = func.ItemNoFromBlockNo(fbNo, "FB", arg.Context.DeviceTypeId);
			this.lstValMsg.Items.Clear();
			// With an item number of 0 or less, lstValMsg stays empty and ValidatePage returns
			// false.
			if (itemNo > 0) 
			{
				if (arg.Context.DeviceTypeId != "160662")
				{					
					// On device type 160625 with source block 3, the first entry keeps the
					// msgEBWert label but stores msgPhys (0) as its value.
					if (arg.Context.DeviceTypeId == "160625" && fbNo == 3)	lstValMsg.AddItemEx(this.func.MeasValueTypeText(this.msgEBWert, this.arg.Dictionary), msgPhys);
					else lstValMsg.AddItemEx(this.func.MeasValueTypeText(this.msgEBWert, this.arg.Dictionary), msgEBWert);
					lstValMsg.AddItemEx(this.func.MeasValueTypeText(this.msgProz, this.arg.Dictionary), msgProz);
					lstValMsg.AddItemEx(this.func.MeasValueTypeText(this.msgLinProz, this.arg.Dictionary), msgLinProz);
					lstValMsg.AddItemEx(this.func.MeasValueTypeText(this.msgSkal, this.arg.Dictionary), msgSkal);
					lstValMsg.SetListEx(this.arg.Variables.GetVariable("MbValueSel", "MB", this.mbNo).ValueInt);
				}
				else
				{
					// Device type 160662 gets a single, hidden percent entry, and the trigger list
					// is rebuilt the same way as in initStepValue.
					lstValMsg.Visible = false;
					lblval4.Visible = false;
					this.lstValMsg.AddItemEx(this.func.MeasValueTypeText(this.msgProz, this.arg.Dictionary), msgProz);
					lstValMsg.SetListEx(this.arg.Variables.GetVariable("MbValueSel", "MB", this.mbNo).ValueInt);
					lstValTrig.Items.Clear();
					this.lstValTrig.AddItemEx(this.func.GetMbBaText(this.mbBaSchwelleHigh, this.mbValue, this.mbNo, this.arg.Variables, this.arg.Dictionary, this.arg.Context.DeviceTypeId), this.mbBaSchwelleHigh);
					this.lstValTrig.AddItemEx(this.func.GetMbBaText(this.mbBaSchwelleLow, this.mbValue, this.mbNo, this.arg.Variables, this.arg.Dictionary, this.arg.Context.DeviceTypeId), this.mbBaSchwelleLow);        
					lstValTrig.SetListEx(this.arg.Variables.GetVariable("MbModeSel", "MB", this.mbNo).ValueInt);
				}
			}
		}

		#region Event Routinen

		#region controls

		private void lstValMst_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			lstValMstChanged();
		}

		private void lstValTrig_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Unlike the other handlers, this one writes and marks MbModeSel on every selection
			// change, even when the value is the same.
			int valMode = lstValTrig.ListEx();
			this.arg.Variables.GetVariable("MbModeSel", "MB", this.mbNo).ValueInt  = valMode;
			this.arg.Variables.GetVariable("MbModeSel", "MB", this.mbNo).SetOfflineChanged();
			showInfo("");
		}

		private void lstValMsg_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int valNo  = lstValMsg.ListEx();
			int FbisNo = this.arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt;
			if (this.arg.Variables.GetVariable("MbValueSel", "MB", this.mbNo).ValueInt != valNo)
			{
				this.arg.Variables.GetVariable("MbValueSel", "MB", mbNo).ValueInt  = valNo;
				this.arg.Variables.GetVariable("MbValueSel", "MB", mbNo).SetOfflineChanged();
			}
			// The unit label is updated only for a source block from 1 to MaxMstCount; otherwise
			// it keeps its previous text.
			if (FbisNo > 0 && FbisNo <= arg.Variables.GetVariable("MaxMstCount").ValueInt)
			{
				lblValMeh.Text =  DtmMethodsBase.UnitString(this.func.GetUnitForOutValue(valNo, FbisNo, this.arg.Variables), "VVO2");
			}
			// The hysteresis reference text depends on the value type, so it is refreshed here for
			// version "C".
			if (func.IsCompatibleVersion("C", arg.Variables))
			{
				if (!func.IsPlicsMobile(arg))	lblval6.Text   = func.GetMbHystBezug(mbNo, this.arg.Variables, this.arg.Dictionary);
			}
		}

		private void textBox1_TextChanged(object sender, System.EventArgs e)
		{
			if (initControlFlag) return;
			// The field text is parsed with DtmMethodsBase.DoubleParse and compared with the
			// stored double, so only a real change is marked offline.
			Double val   = DtmMethodsBase.DoubleParse(this.txtVal.Text);
			if (this.arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueDbl != val)
			{
				this.arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueDbl = val;
				this.arg.Variables.GetVariable("MbThreshold", "MB", mbNo).SetOfflineChanged();
			}
		}

		private void textBox2_TextChanged(object sender, System.EventArgs e)
		{
			if (initControlFlag) return;
			Double hyst = DtmMethodsBase.DoubleParse(this.txtHyst.Text);
			// Hysteresis is stored as a whole number. Typing "2.7" stores 2, and then the field is
			// reset to "2". That reset raises TextChanged again, but the value now matches, so the
			// second pass does nothing.
			if (this.arg.Variables.GetVariable("MbHysteresis", "MB", mbNo).ValueInt != (int)hyst)
			{
				this.arg.Variables.GetVariable("MbHysteresis", "MB", mbNo).ValueInt = (int)hyst;
				this.arg.Variables.GetVariable("MbHysteresis", "MB", mbNo).SetOfflineChanged();
				this.txtHyst.Text = this.arg.Variables.GetVariable("MbHysteresis", "MB", mbNo).ValueStr;
				if (!func.IsPlicsMobile(arg))	lblval6.Text   = func.GetMbHystBezug(mbNo, this.arg.Variables, this.arg.Dictionary);
			}
		}

		#endregion controls

		#region page
		private void MailTriggerValue_Resize(object sender, System.EventArgs e)
		{
			// posX comes from the second tab position plus the left margin. Each offset equals the
			// designer X position minus 24, so with posX 24 the layout matches the designer's.
			int panelWidth = SpecialPage.EmbeddedControlWidth(this.Width);
			int posX = sgBaseControl.GetTabPositions(panelWidth, 24)[1] + SpecialPage.FieldsMarginLeft;
			lblval1.Left = posX;
			lblval2.Left = posX;
			lblval3.Left = posX;
			lblval5.Left = posX;
			lstValMst.Left = posX + 168;
			lstValTrig.Left = posX + 168;
			txtVal.Left = posX + 168;
			txtHyst.Left = posX + 168;
			lblval4.Left = posX + 344;
			lstValMsg.Left = posX + 416;
			lblValMeh.Left = posX + 288;
			lblprozMeh.Left = posX + 288;
			lblval6.Left = posX + 360;
		}
		#endregion page

		#region Focus
		/// <summary>
		/// Passing a variable name makes showInfo show the picture for that field instead of the
		/// general one.
		/// </summary>
		private void txtHyst_Enter(object sender, System.EventArgs e)
		{
			this.showInfo("MbHysteresis");
		}

		private void txtVal_Enter(object sender, System.EventArgs e)
		{
			this.showInfo("MbModeSel");
		}
		#endregion Focus

		#endregion Event Routinen
		
	}
}
