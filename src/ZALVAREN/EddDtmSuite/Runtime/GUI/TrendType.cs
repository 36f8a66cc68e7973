/*
 * A wizard page where the user chooses which active source block feeds a trend block and which
 * measured-value type it records. initPage parses the block number and calls initStepType, which
 * creates the TB block if it is missing (or marks it modified), picks a default source, seeds the
 * trend variables on first activation and fills the source list. Choosing a source writes
 * TrendSourceBlock and refills the value-type list through fillLstTypeMW. Choosing a value type
 * writes TrendValueSel. ValidatePage passes only when a source is selected; it then also sets
 * TrendSourceType and TbChangeCounter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for TrendType.
	/// </summary>
	public class TrendType : AssistentPageBase
	{
		private int tbNo;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label lblType3;
		private System.Windows.Forms.Label lblType5;
		private System.Windows.Forms.Label lblType4;
		private ComboBoxEx lstTypeMst;
		private ComboBoxEx lstTypeMw;
		/// <summary>
		/// Used both to test whether a source number is active and to get the display text of each
		/// value type.
		/// </summary>
		private MetScanPrMethods func = new MetScanPrMethods();

		/// <summary>
		/// Codes stored as item values in lstTypeMw; TrendValueSel holds one of them, so the seed
		/// value 1 set on first activation selects msgProz.
		/// </summary>
		int msgPhys = 0;
		int msgProz = 1;
		int msgLinProz = 2;
		int msgSkal = 3;

		private System.ComponentModel.Container components = null;

		public TrendType()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TrendType));
			this.lblType3 = new System.Windows.Forms.Label();
			this.lblType5 = new System.Windows.Forms.Label();
			this.lblType4 = new System.Windows.Forms.Label();
			this.lstTypeMst = new ZALVAREN.EddDtmSuite.Runtime.GUI.ComboBoxEx();
			this.lstTypeMw = new ZALVAREN.EddDtmSuite.Runtime.GUI.ComboBoxEx();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.lblType3);
			this.panelPicture.Controls.Add(this.pictureBox1);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(712, 152);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.lstTypeMw);
			this.panelEdit.Controls.Add(this.lstTypeMst);
			this.panelEdit.Controls.Add(this.lblType4);
			this.panelEdit.Controls.Add(this.lblType5);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(712, 310);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// lblType3
			// 
			this.lblType3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblType3.Location = new System.Drawing.Point(16, 16);
			this.lblType3.Name = "lblType3";
			this.lblType3.Size = new System.Drawing.Size(400, 104);
			this.lblType3.TabIndex = 0;
			this.lblType3.Text = "label1";
			// 
			// lblType5
			// 
			this.lblType5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblType5.Location = new System.Drawing.Point(16, 24);
			this.lblType5.Name = "lblType5";
			this.lblType5.Size = new System.Drawing.Size(112, 16);
			this.lblType5.TabIndex = 1;
			this.lblType5.Text = "Messstelle";
			// 
			// lblType4
			// 
			this.lblType4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblType4.Location = new System.Drawing.Point(16, 64);
			this.lblType4.Name = "lblType4";
			this.lblType4.Size = new System.Drawing.Size(112, 16);
			this.lblType4.TabIndex = 2;
			this.lblType4.Text = "Messwert";
			// 
			// lstTypeMst
			// 
			this.lstTypeMst.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstTypeMst.Location = new System.Drawing.Point(152, 16);
			this.lstTypeMst.Name = "lstTypeMst";
			this.lstTypeMst.Size = new System.Drawing.Size(192, 21);
			this.lstTypeMst.TabIndex = 3;
			this.lstTypeMst.SelectedIndexChanged += new System.EventHandler(this.lstTypeMst_SelectedIndexChanged);
			// 
			// lstTypeMw
			// 
			this.lstTypeMw.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstTypeMw.Location = new System.Drawing.Point(152, 56);
			this.lstTypeMw.Name = "lstTypeMw";
			this.lstTypeMw.Size = new System.Drawing.Size(192, 21);
			this.lstTypeMw.TabIndex = 4;
			this.lstTypeMw.SelectedIndexChanged += new System.EventHandler(this.lstTypeMw_SelectedIndexChanged);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(464, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(197, 217);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			// 
			// TrendType
			// 
			this.Name = "TrendType";
			this.Size = new System.Drawing.Size(712, 528);
			this.Resize += new System.EventHandler(this.TrendType_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public override bool ValidatePage()
		{
			bool valid = true;

			// SelectedIndex is -1 when nothing is chosen, for example when no source is active and
			// the list is empty.
			if (lstTypeMst.SelectedIndex >= 0)
			{
				this.arg.Variables.GetVariable("TrendSourceType", "TB", tbNo).ValueInt = 2;
				// Auftragseingang zuruecksetzen
				this.arg.Variables.GetVariable("TbChangeCounter", "TB", tbNo).ValueInt = -1;
				valid = true;
			}
			else
			{
				valid = false;
			}

			return valid;
		}

		protected override bool initPage()
		{
			this.minimumSize = new System.Drawing.Size(712, 300);

			this.tbNo = int.Parse(step.BlockNo);

			initStepType();

			return true;
		}

		private void initStepType()
		{
			lblType3.Text = this.arg.Dictionary.Text("6378");
			lblType4.Text = this.arg.Dictionary.Text("38");
			lblType5.Text = this.arg.Dictionary.Text("6123");

			lstTypeMst.Items.Clear();

			// Fallback passed to BlockDefTB when the block has no TrendMaxMemory variable yet.
			string memory = "6";
			if (this.arg.Variables.GetVariable("TrendMaxMemory", "TB", tbNo) != null)
				memory = this.arg.Variables.GetVariable("TrendMaxMemory", "TB", tbNo).ValueStr;

			// A missing TrendActive means the TB block does not exist yet. It has to be created
			// here because the code below reads TrendActive, TrendSourceBlock and TrendValueSel
			// without null checks.
			if (arg.Variables.GetVariable("TrendActive", "TB", tbNo) == null)
			{
				BlockBuilder tb = new BlockBuilder(arg.Variables, arg.ParameterList);
				tb.CreateBlock(tbNo, new BlockDefTB(memory), InstanceDataStatusTypes.validModified);
			}
			else
			{
				arg.Variables.Groups["TB"].Blocks[tbNo.ToString()].SetStatus(InstanceDataStatusTypes.validModified, true);
			}

			// Default-MST
			int defaultMST = 0;
			// The preferred default is source tbNo+1 (e.g. block 0 → source 1). Otherwise the
			// lowest active number from 1 to MaxMstCount is used, and 0 if none is active.
			DtmMethodArgument arg0 = new DtmMethodArgument(arg.Variables, this.arg.Context, this.arg.Dictionary, tbNo+1, this.arg.ParameterList);
			if (func.IsMstActive(arg0))
			{
				defaultMST = tbNo+1;
			}
			else
			{
				for (int no = 1; no <= this.arg.Variables.GetVariable("MaxMstCount").ValueInt; no ++)
				{
					DtmMethodArgument arg1 = new DtmMethodArgument(arg.Variables, this.arg.Context, this.arg.Dictionary, no, this.arg.ParameterList);
					if (func.IsMstActive(arg1))
					{
						defaultMST = no;
						break;
					}
				}
			}

			// Only a block with TrendActive at 0 is seeded, so settings already stored are kept.
			if (arg.Variables.GetVariable("TrendActive", "TB", tbNo).ValueInt == 0)
			{
				arg.Variables.GetVariable("TrendActive", "TB", tbNo).ValueInt = 1;
				arg.Variables.GetVariable("TrendSourceBlock", "TB", tbNo).ValueInt = defaultMST;
				arg.Variables.GetVariable("TrendValueSel", "TB", tbNo).ValueInt = 1;
			}

			// Only active sources are listed, each carrying its number as item value.
			for (int no = 1; no <= this.arg.Variables.GetVariable("MaxMstCount").ValueInt; no ++)
			{
				DtmMethodArgument arg1 = new DtmMethodArgument(arg.Variables, this.arg.Context, this.arg.Dictionary, no, this.arg.ParameterList);
				if (func.IsMstActive(arg1))
				{
					lstTypeMst.AddItemEx(MetScanPrMethods.MstLabelText(no, arg.Context, arg.Dictionary), no);
				}
			}

			// If the selection changes here, lstTypeMst_SelectedIndexChanged fires. That handler
			// is the only path that fills lstTypeMw.
			this.lstTypeMst.SetListEx(arg.Variables.GetVariable("TrendSourceBlock", "TB", tbNo).ValueInt);
			
			// For these device types the source row is hidden and the value-type row moves up into
			// its place.
			if  (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391" || arg.Context.DeviceTypeId == "160624")
			{
				this.lblType5.Visible = false;
				this.lstTypeMst.Visible = false;
				this.lblType4.Top = this.lblType5.Top;
				this.lstTypeMw.Top = this.lstTypeMst.Top;
			}
		}

		private void fillLstTypeMW()
		{
			this.lstTypeMw.Items.Clear();

			int tbNo = arg.Variables.GetVariable("TrendSourceBlock", "TB", this.tbNo).ValueInt;

			lstTypeMw.AddItemEx(func.MeasValueTypeText(msgPhys, this.arg.Dictionary), msgPhys);
			lstTypeMw.AddItemEx(func.MeasValueTypeText(msgProz, this.arg.Dictionary), msgProz);
			lstTypeMw.AddItemEx(func.MeasValueTypeText(msgLinProz, this.arg.Dictionary), msgLinProz);
			lstTypeMw.AddItemEx(func.MeasValueTypeText(msgSkal, this.arg.Dictionary), msgSkal);

			// Restores the stored value-type selection after the list is rebuilt.
			lstTypeMw.SetListEx(arg.Variables.GetVariable("TrendValueSel", "TB", this.tbNo).ValueInt);
		}

		private void lstTypeMst_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Stores the chosen source number and flags the variable as changed offline, then
			// rebuilds the value-type list.
			this.arg.Variables.GetVariable("TrendSourceBlock", "TB", tbNo).ValueInt = lstTypeMst.ListEx();
			this.arg.Variables.GetVariable("TrendSourceBlock", "TB", tbNo).SetOfflineChanged();
			fillLstTypeMW();
		}

		private void lstTypeMw_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			arg.Variables.GetVariable("TrendValueSel", "TB", tbNo).ValueInt = lstTypeMw.ListEx();
			arg.Variables.GetVariable("TrendValueSel", "TB", tbNo).SetOfflineChanged();
		}


		private void TrendType_Resize(object sender, System.EventArgs e)
		{
			int embeddedWidth = SpecialPage.EmbeddedControlWidth(Width);
			int[] tabPos = sgBaseControl.GetTabPositions(embeddedWidth, 24);

			int left = tabPos[1] + SpecialPage.FieldsMarginLeft;		 
			
			// Labels sit on the field column, and both lists sit 136 px to their right.
			this.lblType5.Left = left;
			this.lblType4.Left = left;

			this.lstTypeMst.Left = left + 136;
			this.lstTypeMw.Left = left + 136;
		}

	}
}
