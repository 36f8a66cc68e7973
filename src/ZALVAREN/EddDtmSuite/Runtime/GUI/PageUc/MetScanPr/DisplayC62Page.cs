/*
 * Shows a parameter page with dropdowns for display language, display view and up to three
 * per-measurement value choices, filled from a methods object picked by the context's function
 * namespace. AddInitialisation fills each list and selects the value stored in devData. Each
 * change handler writes the chosen id back into devData, marks it offline-changed, refreshes the
 * modified markers through updateStatus and raises OnParameterChanged. The value dropdowns carry
 * their AB block index in Tag, which links the controls to the "AbSourceBlock" variable they read
 * and write.
 */
using System;
using System.ComponentModel;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
	/// <summary>
	/// Summary description for DisplayC62Page.
	/// </summary>
	public class DisplayC62Page : specialPagePict
	{
		/// <summary>
		/// Slots 1 to 3 hold sgMst1 to sgMst3 and slot 0 stays empty. Active measurements fill the
		/// slots in order, so a slot number need not match the measurement number.
		/// </summary>
		private sgDropdownList[]	listValue;

        private sgDropdownList listView;
        private sgDropdownList listLanguage;
        private sgDropdownList sgMst1;
        private sgDropdownList sgMst2;
        private sgDropdownList sgMst3;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		public DisplayC62Page()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The length is 4 so that the indices run 1 to 3, which lets the loops in
			// AddInitialisation and updateStatus start at 1.
			listValue = new sgDropdownList[4];
			// listValue[0]not available
			listValue[1] = sgMst1;
			listValue[2] = sgMst2;
			listValue[3] = sgMst3;
            
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null && components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.listLanguage = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgMst1 = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgMst2 = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgMst3 = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.panelParameter.SuspendLayout();
			this.pnlHd.SuspendLayout();
			this.panelPict.SuspendLayout();
			this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgMst3);
            this.panelParameter.Controls.Add(this.sgMst2);
            this.panelParameter.Controls.Add(this.sgMst1);
            this.panelParameter.Controls.Add(this.listView);
            this.panelParameter.Controls.Add(this.listLanguage);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(512, 184);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // lblHd
            // 
            this.lblHd.Name = "lblHd";
            // 
            // panelPict
            // 
            this.panelPict.Name = "panelPict";
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.CurrentValue = null;
            this.listView.CurrentValueId = -1;
            this.listView.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.REL;
            this.listView.HelpLink = null;
            this.listView.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.listView.Label = "Darstellung";
            this.listView.Location = new System.Drawing.Point(0, 48);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(520, 24);
            this.listView.State = ZALVAREN.EddDtmSuite.sgControls.State.None;
            this.listView.TabIndex = 3;
            this.listView.ToolTip = null;
            this.listView.ToolTipStatus = null;
            this.listView.ValueChanged += new System.EventHandler(this.listView_ValueChanged);
            // 
            // listLanguage
            // 
            this.listLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listLanguage.CurrentValue = null;
            this.listLanguage.CurrentValueId = -1;
            this.listLanguage.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.REL;
            this.listLanguage.HelpLink = null;
            this.listLanguage.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.listLanguage.Label = "Sprache";
            this.listLanguage.Location = new System.Drawing.Point(0, 12);
            this.listLanguage.Name = "listLanguage";
            this.listLanguage.Size = new System.Drawing.Size(520, 24);
            this.listLanguage.State = ZALVAREN.EddDtmSuite.sgControls.State.None;
            this.listLanguage.TabIndex = 2;
            this.listLanguage.ToolTip = null;
            this.listLanguage.ToolTipStatus = null;
            this.listLanguage.ValueChanged += new System.EventHandler(this.listLanguage_ValueChanged);
            // 
            // sgMst1
            // 
            this.sgMst1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgMst1.CurrentValue = null;
            this.sgMst1.CurrentValueId = -1;
            this.sgMst1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.REL;
            this.sgMst1.HelpLink = null;
            this.sgMst1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.sgMst1.Label = "Sprache";
            this.sgMst1.Location = new System.Drawing.Point(0, 90);
            this.sgMst1.Name = "sgMst1";
            this.sgMst1.Size = new System.Drawing.Size(520, 24);
            this.sgMst1.State = ZALVAREN.EddDtmSuite.sgControls.State.None;
            this.sgMst1.TabIndex = 4;
            this.sgMst1.ToolTip = null;
            this.sgMst1.ToolTipStatus = null;
            this.sgMst1.ValueChanged += new System.EventHandler(this.sgMst1_ValueChanged);
            // 
            // sgMst2
            // 
            this.sgMst2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgMst2.CurrentValue = null;
            this.sgMst2.CurrentValueId = -1;
            this.sgMst2.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.REL;
            this.sgMst2.HelpLink = null;
            this.sgMst2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.sgMst2.Label = "Sprache";
            this.sgMst2.Location = new System.Drawing.Point(0, 120);
            this.sgMst2.Name = "sgMst2";
            this.sgMst2.Size = new System.Drawing.Size(520, 24);
            this.sgMst2.State = ZALVAREN.EddDtmSuite.sgControls.State.None;
            this.sgMst2.TabIndex = 5;
            this.sgMst2.ToolTip = null;
            this.sgMst2.ToolTipStatus = null;
            this.sgMst2.ValueChanged += new System.EventHandler(this.sgMst1_ValueChanged);
            // 
            // sgMst3
            // 
            this.sgMst3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgMst3.CurrentValue = null;
            this.sgMst3.CurrentValueId = -1;
            this.sgMst3.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.REL;
            this.sgMst3.HelpLink = null;
            this.sgMst3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.sgMst3.Label = "Sprache";
            this.sgMst3.Location = new System.Drawing.Point(0, 150);
            this.sgMst3.Name = "sgMst3";
            this.sgMst3.Size = new System.Drawing.Size(520, 24);
            this.sgMst3.State = ZALVAREN.EddDtmSuite.sgControls.State.None;
            this.sgMst3.TabIndex = 6;
            this.sgMst3.ToolTip = null;
            this.sgMst3.ToolTipStatus = null;
            this.sgMst3.ValueChanged += new System.EventHandler(this.sgMst1_ValueChanged);
            // 
            // DisplayC62Page
            // 
            this.Name = "DisplayC62Page";
            this.Size = new System.Drawing.Size(512, 408);
			this.panelParameter.ResumeLayout(false);
			this.pnlHd.ResumeLayout(false);
			this.panelPict.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fills the header, the picture and all dropdowns from the dictionary and devData, then
		/// sets their modified markers; it always returns true.
		/// </summary>
		protected override bool AddInitialisation()
		{
			SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));

			initPicture(pg);
			showPicture();

			setHelpId(this.Controls);

			listLanguage.Label = dictionary.Text("4602");
			listView.Label = dictionary.Text("4608");

			MetScanPrMethods method = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

			#region  language

			listLanguage.Clear();

			SelectionList sellist = method.DisplayLanguage(new DtmMethodArgument(devData, context, dictionary));
			foreach (SelctionListItem item in sellist.Items)
			{
				listLanguage.Add(int.Parse(item.Name), item.Label);
			}
			// A stored value of -1 falls back to the first list entry, so the selection list needs
			// at least one item here.
			listLanguage.CurrentValueId = devData.GetVariable("MenuLanguageSel").ValueInt;
			if(listLanguage.CurrentValueId == -1)
            {
				listLanguage.CurrentValueId = int.Parse(sellist.Items[0].Name);
			}
			#endregion

			#region view

			listView.Clear();

			SelectionList sellistView = method.DisplayView(new DtmMethodArgument(devData, context, dictionary));
			foreach (SelctionListItem item in sellistView.Items)
			{
				listView.Add(int.Parse(item.Name), item.Label);
			}
			listView.CurrentValueId = devData.GetVariable("PlicscomPageIdSel").ValueInt;
			if(listView.CurrentValueId == -1)
            {
				listView.CurrentValueId = int.Parse(sellistView.Items[0].Name);
			}
			#endregion

			#region Mst Values
			// Values
			int listIndex = 0;
			// listIndex advances only for active measurements, so they are packed into the first
			// slots. For example, with 1 inactive and 2 and 3 active, measurement 2 lands in slot
			// 1 and 3 in slot 2, leaving slot 3 hidden. Each pass hides only slot mst, and no slot
			// shown earlier is above mst - 1, so it stays visible.
			for (int mst = 1; mst <= 3; mst++)
			{
				listValue[mst].Visible = false;

				// load data from DTM
				int fbItemIndex = method.BlockNoFromItemNo(mst, "FB", "", context.DeviceTypeId);

				DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, mst, paramList);

				if (method.IsMstActive(arg))
				{
					int abItemIndex = method.BlockNoFromItemNo(mst, "AB", "dis", context.DeviceTypeId);

					listValue[++listIndex].Visible = true;
					listValue[listIndex].Clear();
					// The AB index in Tag is what the change handler and updateStatus use to reach
					// the matching "AbSourceBlock" variable.
					listValue[listIndex].Tag = abItemIndex;
					listValue[listIndex].Label = dictionary.Text("7142", mst.ToString());

					SelectionList sellistValueC62 = method.DisplayValueSelectionC62(new DtmMethodArgument(devData, context, dictionary, abItemIndex, paramList));
					foreach (SelctionListItem item in sellistValueC62.Items)
					{
						listValue[listIndex].Add(int.Parse(item.Name), item.Label);
						listValue[listIndex].CurrentValueId = devData.GetVariable("AbSourceBlock", "AB", abItemIndex).ValueInt;

					}


				}

			}

			#endregion

			updateStatus();

			return true;

		}

		/// <summary>
		/// Re-reads the modified flags when parameter status changes outside this page.
		/// </summary>
		public override void OnParameterStatusChanged()
		{
			updateStatus();
		}

		private void updateStatus()
		{
            if (devData.GetVariable("MenuLanguageSel").Modified == VariableReadStatus.DataModified)
            {
                listLanguage.State = State.Modified;
            }
            else
            {
                listLanguage.State = State.None;
            }

            if (devData.GetVariable("PlicscomPageIdSel").Modified == VariableReadStatus.DataModified)
            {
                listView.State = State.Modified;
            }
            else
            {
                listView.State = State.None;
            }

            // Slots whose Tag is still null have never been filled, so they get no marker.
            for (int ucVal = 1; ucVal < listValue.Length; ucVal++)
			{
                if (listValue[ucVal].Tag != null)
                {
					int item = (int)listValue[ucVal].Tag;

					if (devData.GetVariable("AbSourceBlock", "AB", item).Modified == VariableReadStatus.DataModified)
					{
						listValue[ucVal].State = State.Modified;
					}
					else
					{
						listValue[ucVal].State = State.None;
					}
				}

			}

			
		}
		#region event handler
		/// <summary>
		/// The id of the chosen item becomes the variable's value, and it is flagged
		/// offline-changed before the markers refresh.
		/// </summary>
		private void listLanguage_ValueChanged(object sender, EventArgs e)
        {
			devData.GetVariable("MenuLanguageSel").ValueInt = listLanguage.CurrentValueId;
			devData.GetVariable("MenuLanguageSel").SetOfflineChanged();

			updateStatus();
			OnParameterChanged(false);
		}

        private void listView_ValueChanged(object sender, EventArgs e)
		{
            devData.GetVariable("PlicscomPageIdSel").ValueInt = listView.CurrentValueId;
            devData.GetVariable("PlicscomPageIdSel").SetOfflineChanged();

            updateStatus();
            OnParameterChanged(false);
        }

		/// <summary>
		/// All three value dropdowns share this handler, and the sender's Tag tells them apart. A
		/// null Tag, from a slot never filled, makes the change a no-op.
		/// </summary>
		private void sgMst1_ValueChanged(object sender, EventArgs e)
		{
			sgDropdownList c = sender as sgDropdownList;

			if (c.Tag != null)
			{
				int item = (int)c.Tag;
				devData.GetVariable("AbSourceBlock", "AB", item).ValueInt = c.CurrentValueId;
				devData.GetVariable("AbSourceBlock", "AB", item).SetOfflineChanged();


				updateStatus();
				OnParameterChanged(false);
			}
		}

		#endregion
	}
}
