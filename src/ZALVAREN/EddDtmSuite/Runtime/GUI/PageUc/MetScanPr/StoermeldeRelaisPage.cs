/*
 * Shows one checkbox per active item, each tied to one bit of the AbAlarmSelection string in AB
 * block 1. AddInitialisation stacks the checkboxes vertically and stores each one's FB block
 * number in its Tag. It also reads each initial state from the bit at that block number minus one.
 * check_ValueChanged writes the toggled bit back and flags the variable as changed offline. It
 * then refreshes the label through updateStatus, which the parameter-change callbacks also call.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ZALVAREN.EddDtmSuite.sgControls;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
	public class StoermeldeRelaisPage : specialPagePict
	{
		/// <summary>
		/// Indexed by item number minus one; slots for inactive items stay null.
		/// </summary>
		private sgCheckbox[] check;
		private int mstCnt;
		private sgLabel sgLabel1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public StoermeldeRelaisPage()
		{
			InitializeComponent();
			check = null;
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
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.sgLabel1 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.panelParameter.SuspendLayout();
			this.pnlHd.SuspendLayout();
			this.panelPict.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelParameter
			// 
			this.panelParameter.Controls.Add(this.sgLabel1);
			this.panelParameter.Name = "panelParameter";
			// 
			// pnlHd
			// 
			this.pnlHd.Name = "pnlHd";
			this.lblHdInfo.Name = "lblHdInfo";
			this.lblHd.Name = "lblHd";
			// 
			// panelPict
			// 
			this.panelPict.Name = "panelPict";
			this.pictureHeader.Name = "pictureHeader";
			// 
			// sgLabel1
			// 
			this.sgLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sgLabel1.HelpLink = null;
			this.sgLabel1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.OneSpot;
			this.sgLabel1.Label = "Störungen der folgenden zzzzzzzzzzzzzzz...";
			this.sgLabel1.Location = new System.Drawing.Point(0, 16);
			this.sgLabel1.Name = "sgLabel1";
			this.sgLabel1.Size = new System.Drawing.Size(512, 24);
			this.sgLabel1.State = ZALVAREN.EddDtmSuite.sgControls.State.FormChanged;
			this.sgLabel1.TabIndex = 2;
			this.sgLabel1.ToolTip = null;
			this.sgLabel1.ToolTipStatus = null;
			// 
			// StoermeldeRelaisPage
			// 
			this.Name = "StoermeldeRelaisPage";
			this.panelParameter.ResumeLayout(false);
			this.pnlHd.ResumeLayout(false);
			this.panelPict.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override bool AddInitialisation()
		{
			SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, this.blockNo.ToString()));
			initPicture(pg);
			showPicture();

			setHelpId(this.Controls);
			int actBlockNo = 1;
			MetScanPrMethods func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
			int y = SpecialPage.FieldsMarginTop;
			sgLabel1.Top = y;
			sgLabel1.Width = panelParameter.Width;
			// y is the running top for the next control: each placed control advances it by its
			// height plus the field spacing, and its final value sets the minimal edit area
			// height.
			y += sgLabel1.Height + SpecialPage.FieldsSpace;
			sgLabel1.Label = dictionary.Text("6119");

			mstCnt = devData.GetVariable("MaxMstCount").ValueInt;
			check = new sgCheckbox[mstCnt];
			ByteArray baAbAlarmSelection = new ByteArray(devData.GetVariable("AbAlarmSelection", "AB", actBlockNo).ValueStr);
			for (int ix = 0; ix < mstCnt; ix++)
			{
				int mstNo = ix + 1;
				// Only active items get a checkbox, so the stack has no gaps when some item
				// numbers are skipped.
				if (func.IsMstActive(new DtmMethodArgument(devData, context, dictionary, mstNo)))
				{
					int fbBlockNo = func.BlockNoFromItemNo(mstNo, "FB", "", context.DeviceTypeId);
					check[ix] = new sgCheckbox();
					check[ix].Left = 0;
					check[ix].Top = y;
					y += check[ix].Height + SpecialPage.FieldsSpace;
					check[ix].Width = panelParameter.Width;
					check[ix].Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
					check[ix].Visible = true;
					check[ix].Name = "check" + ix.ToString();
					check[ix].Label = MetScanPrMethods.MstLabelText(mstNo, context, dictionary) +
										": " + devData.GetVariable("FbTag", "FB", fbBlockNo).ValueStr;
					check[ix].Indent = Indent.TwoSpot;
					check[ix].ValueChanged += new EventHandler(check_ValueChanged);
					// The Tag carries the FB block number so the change handler can find the bit
					// without the loop index.
					check[ix].Tag = fbBlockNo;
					panelParameter.Controls.Add(check[ix]);
					// Bits are zero-based while FB block numbers start at 1, so block 3 reads bit
					// 2.
					check[ix].CurrentValue = baAbAlarmSelection.GetBit(fbBlockNo-1);
				}
			}
			setMinimalEditAreaHeight(y);

			updateStatus();
			return true;
		}

		public override void OnParameterChanged()
		{
			updateStatus();
		}

		public override void OnParameterStatusChanged()
		{
			updateStatus();
		}

		private void updateStatus()
		{
			// The label shows the changed state only outside assistant mode and only while the
			// selection variable is flagged modified.
			if (devData.GetVariable("AbAlarmSelection", "AB", 1).Modified == 1 && !assistantMode)
			{
				sgLabel1.State = State.FormChanged;
			}
			else
			{
				sgLabel1.State = State.Fine;
			}
		}

		// Method sets the device type specific alarm indication.
		private void check_ValueChanged(object sender, System.EventArgs e)
		{
			sgCheckbox sgCh = sender as sgCheckbox;

			int fbNo = (int)sgCh.Tag;
			ByteArray baAbAlarmSelection = new ByteArray(devData.GetVariable("AbAlarmSelection", "AB", 1).ValueStr);

			baAbAlarmSelection.SetBit(fbNo - 1, sgCh.CurrentValue);

			//Device type specific: the following three bits follow the selected one
			if (context.DeviceTypeId == "160662" && fbNo < 13)
			{
				baAbAlarmSelection.SetBit((fbNo - 1) + 1, sgCh.CurrentValue);
				baAbAlarmSelection.SetBit((fbNo - 1) + 2, sgCh.CurrentValue);
				baAbAlarmSelection.SetBit((fbNo - 1) + 3, sgCh.CurrentValue);
			}
			
			devData.GetVariable("AbAlarmSelection", "AB", 1).ValueStr = baAbAlarmSelection.StringValue;
			// The whole string is written back, then flagged as an offline change before the label
			// state is refreshed.
			devData.GetVariable("AbAlarmSelection", "AB", 1).SetOfflineChanged();
			updateStatus();
			OnParameterChanged(false);
		}
	}
}
