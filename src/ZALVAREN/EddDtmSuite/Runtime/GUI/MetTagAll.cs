/*
 * A wizard page for the tag and measured variable of each measuring point, backed by per-block
 * variables in arg.Variables. initPage sets the texts from arg.Dictionary, fills the tag boxes
 * from the FbTag variables and fills the combo boxes from the MetScanPrMethods selection lists.
 * ValidatePage writes tags of up to 16 characters and the chosen entries back, marking each as
 * offline changed. Devices in the single-point list use only the block of the current step; all
 * other devices use blocks 1 to 3. After initPage, each combo change writes the whole page at once
 * and redraws the application picture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Assistentenseite für Messstellen-TAG und Messgröße.
	/// </summary>
	public partial class MetTagAll : AssistentPageBase
	{
		/// <summary>
		/// Starts true so that combo-box events raised while initPage fills the lists do not write
		/// back to the variables; cleared only at the end of initPage.
		/// </summary>
		private bool initialization;

		private System.Windows.Forms.Label labelInfo1;
		private System.Windows.Forms.Panel panelTab;
		private System.Windows.Forms.Panel panelLabel;
		private System.Windows.Forms.Panel panelMsg;
		private System.Windows.Forms.Panel panelTag;
		private System.Windows.Forms.Label labelHdMsg;
		private System.Windows.Forms.Label labelHdrTag;
		private System.Windows.Forms.TextBox textTag1;
		private System.Windows.Forms.TextBox textTag2;
		private System.Windows.Forms.TextBox textTag3;
		private System.Windows.Forms.Label labelMsg1;
		private System.Windows.Forms.ComboBox cmbMsg1;
		private System.Windows.Forms.Label labelMst1;
		private System.Windows.Forms.Label labelTyp1;
		private System.Windows.Forms.ComboBox cmbMsg3;
		private System.Windows.Forms.ComboBox cmbMsg2;
		private System.Windows.Forms.Label labelTyp3;
		private System.Windows.Forms.Label labelMst3;
		private System.Windows.Forms.Label labelTyp2;
		private System.Windows.Forms.Label labelMst2;
		private System.Windows.Forms.Label labelMsg2;
		private System.Windows.Forms.Label labelMsg3;
		private System.Windows.Forms.PictureBox pictureAppl;
		/// <summary>
		/// Replaced by a new generator on every showInfo call.
		/// </summary>
		private PictureGenerator pictGen;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MetTagAll()
		{
			// Für Windows Form-Designer erforderlich.
			InitializeComponent();
			initialization = true;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert
		/// werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelInfo1 = new System.Windows.Forms.Label();
			this.panelTab = new System.Windows.Forms.Panel();
			this.panelTag = new System.Windows.Forms.Panel();
			this.textTag3 = new System.Windows.Forms.TextBox();
			this.textTag2 = new System.Windows.Forms.TextBox();
			this.textTag1 = new System.Windows.Forms.TextBox();
			this.labelHdrTag = new System.Windows.Forms.Label();
			this.panelMsg = new System.Windows.Forms.Panel();
			this.labelMsg3 = new System.Windows.Forms.Label();
			this.labelMsg2 = new System.Windows.Forms.Label();
			this.cmbMsg3 = new System.Windows.Forms.ComboBox();
			this.cmbMsg2 = new System.Windows.Forms.ComboBox();
			this.cmbMsg1 = new System.Windows.Forms.ComboBox();
			this.labelMsg1 = new System.Windows.Forms.Label();
			this.labelHdMsg = new System.Windows.Forms.Label();
			this.panelLabel = new System.Windows.Forms.Panel();
			this.labelTyp3 = new System.Windows.Forms.Label();
			this.labelMst3 = new System.Windows.Forms.Label();
			this.labelTyp2 = new System.Windows.Forms.Label();
			this.labelMst2 = new System.Windows.Forms.Label();
			this.labelTyp1 = new System.Windows.Forms.Label();
			this.labelMst1 = new System.Windows.Forms.Label();
			this.pictureAppl = new System.Windows.Forms.PictureBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.panelTab.SuspendLayout();
			this.panelTag.SuspendLayout();
			this.panelMsg.SuspendLayout();
			this.panelLabel.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureAppl);
			this.panelPicture.Controls.Add(this.labelInfo1);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(608, 72);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.panelTab);
			this.panelEdit.Location = new System.Drawing.Point(0, 138);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(608, 278);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// labelInfo1
			// 
			this.labelInfo1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelInfo1.Location = new System.Drawing.Point(16, 16);
			this.labelInfo1.Name = "labelInfo1";
			this.labelInfo1.Size = new System.Drawing.Size(304, 40);
			this.labelInfo1.TabIndex = 0;
			this.labelInfo1.Text = "Aufgrund Ihrer Einstellungen nimmt der Assistent die Zuordnung folgender Messstellentypen vor. ";
			// 
			// panelTab
			// 
			this.panelTab.Controls.Add(this.panelTag);
			this.panelTab.Controls.Add(this.panelMsg);
			this.panelTab.Controls.Add(this.panelLabel);
			this.panelTab.Location = new System.Drawing.Point(16, 16);
			this.panelTab.Name = "panelTab";
			this.panelTab.Size = new System.Drawing.Size(576, 200);
			this.panelTab.TabIndex = 1;
			// 
			// panelTag
			// 
			this.panelTag.Controls.Add(this.textTag3);
			this.panelTag.Controls.Add(this.textTag2);
			this.panelTag.Controls.Add(this.textTag1);
			this.panelTag.Controls.Add(this.labelHdrTag);
			this.panelTag.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelTag.Location = new System.Drawing.Point(376, 0);
			this.panelTag.Name = "panelTag";
			this.panelTag.Size = new System.Drawing.Size(200, 200);
			this.panelTag.TabIndex = 2;
			// 
			// textTag3
			// 
			this.textTag3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textTag3.Location = new System.Drawing.Point(8, 152);
			this.textTag3.Name = "textTag3";
			this.textTag3.Size = new System.Drawing.Size(184, 20);
			this.textTag3.TabIndex = 3;
			this.textTag3.Text = "textBox1";
			// 
			// textTag2
			// 
			this.textTag2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textTag2.Location = new System.Drawing.Point(8, 104);
			this.textTag2.Name = "textTag2";
			this.textTag2.Size = new System.Drawing.Size(184, 20);
			this.textTag2.TabIndex = 2;
			this.textTag2.Text = "textBox1";
			// 
			// textTag1
			// 
			this.textTag1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textTag1.Location = new System.Drawing.Point(8, 56);
			this.textTag1.Name = "textTag1";
			this.textTag1.Size = new System.Drawing.Size(184, 20);
			this.textTag1.TabIndex = 1;
			this.textTag1.Text = "textBox1";
			// 
			// labelHdrTag
			// 
			this.labelHdrTag.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelHdrTag.Location = new System.Drawing.Point(8, 8);
			this.labelHdrTag.Name = "labelHdrTag";
			this.labelHdrTag.Size = new System.Drawing.Size(144, 16);
			this.labelHdrTag.TabIndex = 0;
			this.labelHdrTag.Text = "Messstellen-TAG";
			// 
			// panelMsg
			// 
			this.panelMsg.Controls.Add(this.labelMsg3);
			this.panelMsg.Controls.Add(this.labelMsg2);
			this.panelMsg.Controls.Add(this.cmbMsg3);
			this.panelMsg.Controls.Add(this.cmbMsg2);
			this.panelMsg.Controls.Add(this.cmbMsg1);
			this.panelMsg.Controls.Add(this.labelMsg1);
			this.panelMsg.Controls.Add(this.labelHdMsg);
			this.panelMsg.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMsg.Location = new System.Drawing.Point(160, 0);
			this.panelMsg.Name = "panelMsg";
			this.panelMsg.Size = new System.Drawing.Size(416, 200);
			this.panelMsg.TabIndex = 1;
			// 
			// labelMsg3
			// 
			this.labelMsg3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelMsg3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelMsg3.Location = new System.Drawing.Point(8, 136);
			this.labelMsg3.Name = "labelMsg3";
			this.labelMsg3.Size = new System.Drawing.Size(192, 16);
			this.labelMsg3.TabIndex = 6;
			this.labelMsg3.Text = "label1";
			// 
			// labelMsg2
			// 
			this.labelMsg2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelMsg2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelMsg2.Location = new System.Drawing.Point(8, 88);
			this.labelMsg2.Name = "labelMsg2";
			this.labelMsg2.Size = new System.Drawing.Size(192, 16);
			this.labelMsg2.TabIndex = 5;
			this.labelMsg2.Text = "label1";
			// 
			// cmbMsg3
			// 
			this.cmbMsg3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbMsg3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMsg3.Location = new System.Drawing.Point(8, 152);
			this.cmbMsg3.Name = "cmbMsg3";
			this.cmbMsg3.Size = new System.Drawing.Size(200, 21);
			this.cmbMsg3.TabIndex = 4;
			this.cmbMsg3.SelectedValueChanged += new System.EventHandler(this.SelectedIndexChanged);
			// 
			// cmbMsg2
			// 
			this.cmbMsg2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbMsg2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMsg2.Location = new System.Drawing.Point(8, 104);
			this.cmbMsg2.Name = "cmbMsg2";
			this.cmbMsg2.Size = new System.Drawing.Size(200, 21);
			this.cmbMsg2.TabIndex = 3;
			this.cmbMsg2.SelectedValueChanged += new System.EventHandler(this.SelectedIndexChanged);
			// 
			// cmbMsg1
			// 
			this.cmbMsg1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbMsg1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMsg1.Location = new System.Drawing.Point(8, 56);
			this.cmbMsg1.Name = "cmbMsg1";
			this.cmbMsg1.Size = new System.Drawing.Size(200, 21);
			this.cmbMsg1.TabIndex = 2;
			this.cmbMsg1.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
			// 
			// labelMsg1
			// 
			this.labelMsg1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelMsg1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelMsg1.Location = new System.Drawing.Point(8, 40);
			this.labelMsg1.Name = "labelMsg1";
			this.labelMsg1.Size = new System.Drawing.Size(192, 16);
			this.labelMsg1.TabIndex = 1;
			this.labelMsg1.Text = "label1";
			// 
			// labelHdMsg
			// 
			this.labelHdMsg.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelHdMsg.Location = new System.Drawing.Point(8, 8);
			this.labelHdMsg.Name = "labelHdMsg";
			this.labelHdMsg.Size = new System.Drawing.Size(160, 16);
			this.labelHdMsg.TabIndex = 0;
			this.labelHdMsg.Text = "Messgröße";
			// 
			// panelLabel
			// 
			this.panelLabel.Controls.Add(this.labelTyp3);
			this.panelLabel.Controls.Add(this.labelMst3);
			this.panelLabel.Controls.Add(this.labelTyp2);
			this.panelLabel.Controls.Add(this.labelMst2);
			this.panelLabel.Controls.Add(this.labelTyp1);
			this.panelLabel.Controls.Add(this.labelMst1);
			this.panelLabel.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLabel.Location = new System.Drawing.Point(0, 0);
			this.panelLabel.Name = "panelLabel";
			this.panelLabel.Size = new System.Drawing.Size(160, 200);
			this.panelLabel.TabIndex = 0;
			// 
			// labelTyp3
			// 
			this.labelTyp3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelTyp3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelTyp3.Location = new System.Drawing.Point(24, 152);
			this.labelTyp3.Name = "labelTyp3";
			this.labelTyp3.Size = new System.Drawing.Size(128, 16);
			this.labelTyp3.TabIndex = 5;
			this.labelTyp3.Text = "Einzelmessung";
			// 
			// labelMst3
			// 
			this.labelMst3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelMst3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelMst3.Location = new System.Drawing.Point(8, 136);
			this.labelMst3.Name = "labelMst3";
			this.labelMst3.Size = new System.Drawing.Size(144, 16);
			this.labelMst3.TabIndex = 4;
			this.labelMst3.Text = "Messstelle #";
			// 
			// labelTyp2
			// 
			this.labelTyp2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelTyp2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelTyp2.Location = new System.Drawing.Point(24, 104);
			this.labelTyp2.Name = "labelTyp2";
			this.labelTyp2.Size = new System.Drawing.Size(128, 16);
			this.labelTyp2.TabIndex = 3;
			this.labelTyp2.Text = "Einzelmessung";
			// 
			// labelMst2
			// 
			this.labelMst2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelMst2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelMst2.Location = new System.Drawing.Point(7, 88);
			this.labelMst2.Name = "labelMst2";
			this.labelMst2.Size = new System.Drawing.Size(145, 16);
			this.labelMst2.TabIndex = 2;
			this.labelMst2.Text = "Messstelle #";
			// 
			// labelTyp1
			// 
			this.labelTyp1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelTyp1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelTyp1.Location = new System.Drawing.Point(24, 56);
			this.labelTyp1.Name = "labelTyp1";
			this.labelTyp1.Size = new System.Drawing.Size(128, 16);
			this.labelTyp1.TabIndex = 1;
			this.labelTyp1.Text = "Einzelmessung";
			// 
			// labelMst1
			// 
			this.labelMst1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelMst1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelMst1.Location = new System.Drawing.Point(8, 40);
			this.labelMst1.Name = "labelMst1";
			this.labelMst1.Size = new System.Drawing.Size(144, 16);
			this.labelMst1.TabIndex = 0;
			this.labelMst1.Text = "Messstelle #";
			// 
			// pictureAppl
			// 
			this.pictureAppl.Location = new System.Drawing.Point(328, 0);
			this.pictureAppl.Name = "pictureAppl";
			this.pictureAppl.Size = new System.Drawing.Size(450, 190);
			this.pictureAppl.TabIndex = 9;
			this.pictureAppl.TabStop = false;
			// 
			// MetTagAll
			// 
			this.Name = "MetTagAll";
			this.Size = new System.Drawing.Size(608, 416);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.panelTab.ResumeLayout(false);
			this.panelTag.ResumeLayout(false);
			this.panelMsg.ResumeLayout(false);
			this.panelLabel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// These device types show one measurement point, the block of the current step, instead of
		/// three.
		/// </summary>
		private bool isSingleMstDevice()
		{
			// Exact string comparison against four ids; any other id, null included, gives false.
			string typeId = arg.Context.DeviceTypeId;
			return typeId == "160693" || typeId == "160624" || typeId == "160391" || typeId == "161391";
		}

		/// <summary>
		/// Cuts the tag to 16 characters, e.g. a 20-character tag keeps its first 16; shorter tags
		/// pass unchanged.
		/// </summary>
		private static string limitTag(string tag)
		{
			if (tag.Length > 16)
			{
				return tag.Substring(0, 16);
			}
			return tag;
		}

		public override bool ValidatePage()
		{
			// int.Parse throws on a non-numeric BlockNo; the number is used only on the
			// single-point path below.
			int blockNo = int.Parse(step.BlockNo);

			if (isSingleMstDevice())
			{
				// Each GetVariable call looks the variable up again, so the value and the
				// offline-changed mark go to the same block.
				arg.Variables.GetVariable("FbTag", "FB", blockNo).ValueStr = limitTag(textTag1.Text);
				arg.Variables.GetVariable("FbTag", "FB", blockNo).SetOfflineChanged();
				validateMsg(blockNo, cmbMsg1);
			}
			else
			{
				// Measured variables are written only for application selections 0 and 3; for
				// other values only the tags are stored.
				switch (arg.Variables.GetVariable("ApplicationSel").ValueInt)
				{
					case 0:
					case 3:
						validateMsg(1, cmbMsg1);
						validateMsg(2, cmbMsg2);
						validateMsg(3, cmbMsg3);
						break;
				}

				// Tags of all three blocks are written whatever ApplicationSel is, and after the
				// measured variables.
				arg.Variables.GetVariable("FbTag", "FB", 1).ValueStr = limitTag(textTag1.Text);
				arg.Variables.GetVariable("FbTag", "FB", 2).ValueStr = limitTag(textTag2.Text);
				arg.Variables.GetVariable("FbTag", "FB", 3).ValueStr = limitTag(textTag3.Text);
				arg.Variables.GetVariable("FbTag", "FB", 1).SetOfflineChanged();
				arg.Variables.GetVariable("FbTag", "FB", 2).SetOfflineChanged();
				arg.Variables.GetVariable("FbTag", "FB", 3).SetOfflineChanged();
			}
			// No input is rejected here; a bad block number or failed lookup throws instead.
			return true;
		}

		protected override bool initPage()
		{
			// Matches the size set in InitializeComponent.
			minimumSize = new System.Drawing.Size( 608,416 );

			labelInfo1.Text = arg.Dictionary.Text("6200");
			labelHdMsg.Text = arg.Dictionary.Text("2606");
			labelHdrTag.Text = arg.Dictionary.Text("6055");
			// Computed for block 1; single-point devices overwrite it below with the step's block.
			labelMst1.Text = MetScanPrMethods.MstLabelText(1, arg.Context, arg.Dictionary);
			labelMst2.Text = arg.Dictionary.Text("7142", "2");
			labelMst3.Text = arg.Dictionary.Text("7142", "3");
			labelTyp1.Text = arg.Dictionary.Text("6201");
			labelTyp2.Text = arg.Dictionary.Text("6201");
			// Row 3 gets a different type text from rows 1 and 2.
			labelTyp3.Text = arg.Dictionary.Text("6202");

			// The fixed labels take the row of the type labels so they line up with the combo
			// boxes they replace.
			labelMsg1.Top = labelTyp1.Top;
			labelMsg2.Top = labelTyp2.Top;
			labelMsg3.Top = labelTyp3.Top;
			labelMsg1.Visible = false;
			labelMsg2.Visible = false;
			labelMsg3.Visible = false;

			// BlockNo must hold an integer string or int.Parse throws.
			int blockNo = int.Parse(step.BlockNo);
			// The as cast yields null for another methods type, and the first initMsgList call
			// then throws.
			MetScanPrMethods functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

			if (isSingleMstDevice())
			{
				labelMst1.Text = MetScanPrMethods.MstLabelText(blockNo, arg.Context, arg.Dictionary);
				hideMst2and3();
				textTag1.Text = arg.Variables.GetVariable("FbTag", "FB", blockNo).ValueStr;
				// Only the first row is filled; rows 2 and 3 stay empty and hidden.
				initMsgList(functions, cmbMsg1, blockNo);
			}
			else
			{
				// For application selection 1 the measured variables are shown as fixed labels
				// instead of combo boxes.
				if (arg.Variables.GetVariable("ApplicationSel").ValueInt == 1)
				{
					labelMsg1.Text = arg.Dictionary.Text("3517");
					labelMsg2.Text = arg.Dictionary.Text("4331");
					labelMsg3.Text = arg.Dictionary.Text("6152");
					cmbMsg1.Visible = false;
					cmbMsg2.Visible = false;
					cmbMsg3.Visible = false;
					labelMsg1.Visible = true;
					labelMsg2.Visible = true;
					labelMsg3.Visible = true;
				}

				// Blocks 1 to 3 are read no matter which block the step names.
				textTag1.Text = arg.Variables.GetVariable("FbTag", "FB", 1).ValueStr;
				textTag2.Text = arg.Variables.GetVariable("FbTag", "FB", 2).ValueStr;
				textTag3.Text = arg.Variables.GetVariable("FbTag", "FB", 3).ValueStr;
				// The lists are filled even when hidden; with ApplicationSel 1, ValidatePage never
				// reads them.
				initMsgList(functions, cmbMsg1, 1);
				initMsgList(functions, cmbMsg2, 2);
				initMsgList(functions, cmbMsg3, 3);
			}

			// Cleared before showInfo so that later selection changes write through ValidatePage.
			initialization = false;
			// Runs after the lists are set, so the picture uses the loaded values.
			showInfo();
			return true;
		}

		/// <summary>
		/// Fills the combo box for block fbNo from the difference selection (type 7) or the type
		/// list and selects the stored name, falling back to the first item when the name is not
		/// found.
		/// </summary>
		private void initMsgList(MetScanPrMethods func, ComboBox cmb, int fbNo)
		{
			SelectionList list;
			string selectedName;
			// A per-block argument makes the MetScanPrMethods calls work on block fbNo rather than
			// the step's block.
			DtmMethodArgument fbArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fbNo, arg.ParameterList);

			if (arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt == 7)
			{
				// Called before the list and the stored name are read.
				func.GetDifferenceFbInputOrder(fbArg);
				list = func.FbDifferenceSelection(fbArg);
				selectedName = arg.Variables.GetVariable("FbDifferenceOrder", "FB", fbNo).ValueStr;
			}
			else
			{
				list = func.FbTypeList(fbArg);
				selectedName = arg.Variables.GetVariable("FbType", "FB", fbNo).ValueStr;
			}

			// Items are replaced on every call, so a repeated initPage does not duplicate them.
			cmb.Items.Clear();
			int selIndex = -1;
			// Items keep list order; with duplicate names the last match wins, e.g. names A, B, A
			// with stored name A give index 2.
			foreach (SelctionListItem item in list.Items)
			{
				int index = cmb.Items.Add(item);
				if (item.Name == selectedName)
				{
					selIndex = index;
				}
			}

			if (selIndex >= 0)
			{
				// Any selection event raised here is ignored by SelectedIndexChanged while
				// initialization is still true.
				cmb.SelectedIndex = selIndex;
			}
			else
			{
				// Throws if the list is empty, since index 0 is out of range then.
				cmb.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// For a type 7 block the selected difference order is stored and the difference input order
		/// is written; otherwise the selected type is stored and the unit is reset to the first offered
		/// unit when the current one is no longer in the unit list.
		/// </summary>
		private bool validateMsg(int fbNo, ComboBox cmb)
		{
			// Resolved again on each call, the same way as in initPage.
			MetScanPrMethods functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
			DtmMethodArgument fbArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fbNo, arg.ParameterList);

			if (arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt == 7)
			{
				// A null SelectedItem makes the cast null and the access throw.
				arg.Variables.GetVariable("FbDifferenceOrder", "FB", fbNo).ValueStr = (cmb.SelectedItem as SelctionListItem).Name;
				arg.Variables.GetVariable("FbDifferenceOrder", "FB", fbNo).SetOfflineChanged();
				functions.SetDifferenceFbInputOrder(fbArg);
			}
			else
			{
				// Assumes a selection exists; initMsgList always sets SelectedIndex, so this holds
				// when the list had at least one item.
				arg.Variables.GetVariable("FbType", "FB", fbNo).ValueStr = (cmb.SelectedItem as SelctionListItem).Name;
				arg.Variables.GetVariable("FbType", "FB", fbNo).SetOfflineChanged();

				// Read after FbType is written, so the unit list matches the newly chosen type.
				SelectionList units = functions.FbUnitList(fbArg);
				string unit = arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueStr;
				bool found = false;
				// Exact name match, e.g. stored X with units Y, Z is not found and becomes Y
				// below.
				foreach (SelctionListItem item in units.Items)
				{
					if (item.Name == unit)
					{
						found = true;
						break;
					}
				}

				// An empty unit list leaves the stored unit unchanged.
				if (!found && units.Items.Count > 0)
				{
					arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueStr = units.Items[0].Name;
					arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).SetOfflineChanged();
				}
			}
			// Always true; ValidatePage ignores the result.
			return true;
		}

		/// <summary>
		/// Hides every control of rows 2 and 3 so that only the step's block stays visible.
		/// </summary>
		private void hideMst2and3()
		{
			labelTyp2.Visible = false;
			labelTyp3.Visible = false;
			labelMst2.Visible = false;
			labelMst3.Visible = false;
			labelMsg2.Visible = false;
			labelMsg3.Visible = false;
			cmbMsg2.Visible = false;
			cmbMsg3.Visible = false;
			textTag2.Visible = false;
			textTag3.Visible = false;
		}

		/// <summary>
		/// Shows the application picture of the measuring point of this step.
		/// </summary>
		private void showInfo()
		{
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorMetApplication");
			// The bitmap folder is DtmPath plus Bitmaps, and the picture uses the step's block
			// parsed again from BlockNo.
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, int.Parse(step.BlockNo), arg.Dictionary, arg.Context);
			pictureAppl.Image = pictGen.GetPicture("");
		}

		/// <summary>
		/// Writes the choice at once so that showInfo reflects the new measured variable.
		/// </summary>
		private void SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Shared by all three combo boxes; after initialization it writes the whole page, not
			// just the sender.
			if (!initialization)
			{
				// Also stores the current text-box tags, not only the changed selection.
				ValidatePage();
				showInfo();
			}
		}
	}
}
