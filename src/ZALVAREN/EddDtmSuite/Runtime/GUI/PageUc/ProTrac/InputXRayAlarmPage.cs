/*
 * Configures an X-ray alarm input on a picture page. On block 0, a dropdown can switch the page to
 * a digital input (InpXRayDig = 1), but only while that digital input is free. Changing the choice
 * writes InpXRayDig and shifts the InpXRayAddr list one slot down or up, lowering or raising
 * OptXRay by one. Every variable it touches is marked as changed offline, and the page is then
 * notified. The ChildInfo panel and the Modify button are hidden while the digital input is chosen
 * or in assistant mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	/// <summary>
	/// Zusammenfassung für InputXRayAlarmPage.
	/// </summary>
	public class InputXRayAlarmPage : ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.specialPagePict
	{
		/// <summary>
		/// Input number actually served; it is derived from blockNo in AddInitialisation.
		/// </summary>
		private int inputNo;
		private System.Windows.Forms.Button cmdModify;
		/// <summary>
		/// Offers entry 0 and, on block 0 with the digital input free, entry 1; the chosen id is
		/// written to InpXRayDig.
		/// </summary>
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgInputSel;
		ChildInfo childInfo;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public InputXRayAlarmPage()
		{
			InitializeComponent();
			inputNo = 0;
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.cmdModify = new System.Windows.Forms.Button();
            this.sgInputSel = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.childInfo = new ChildInfo();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.childInfo);
            this.panelParameter.Controls.Add(this.sgInputSel);
            this.panelParameter.Controls.Add(this.cmdModify);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(540, 202);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            this.pnlHd.Size = new System.Drawing.Size(540, 24);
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
            this.panelPict.Size = new System.Drawing.Size(540, 200);
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            this.pictureHeader.Size = new System.Drawing.Size(476, 200);
            // 
            // cmdModify
            // 
            this.cmdModify.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.cmdModify.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdModify.Location = new System.Drawing.Point(426, 54);
            this.cmdModify.Name = "cmdModify";
            this.cmdModify.Size = new System.Drawing.Size(102, 24);
            this.cmdModify.TabIndex = 0;
            this.cmdModify.Text = "Modify";
            this.cmdModify.Click += new System.EventHandler(this.cmdModify_Click);
            this.sgInputSel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right));
            this.sgInputSel.CurrentValue = null;
            this.sgInputSel.CurrentValueId = -1;
            this.sgInputSel.EditSize = EditSize.W15;
            this.sgInputSel.HelpLink = null;
            this.sgInputSel.Indent = Indent.IND8;
            this.sgInputSel.Label = "input";
            this.sgInputSel.Location = new System.Drawing.Point(0, 12);
            this.sgInputSel.Name = "sgInputSel";
            this.sgInputSel.Size = new System.Drawing.Size(408, 24);
            this.sgInputSel.State = ZALVAREN.EddDtmSuite.sgControls.State.NORMAL;
            this.sgInputSel.TabIndex = 3;
            this.sgInputSel.ToolTip = null;
            this.sgInputSel.ToolTipStatus = null;
            this.sgInputSel.ValueChanged += new System.EventHandler(this.sgInputSel_ValueChanged);
            // 
            // childInfo
            // 
            this.childInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.childInfo.BackColor = System.Drawing.SystemColors.Control;
            this.childInfo.Location = new System.Drawing.Point(0, 48);
            this.childInfo.Name = "childInfo";
            this.childInfo.Size = new System.Drawing.Size(408, 156);
            this.childInfo.TabIndex = 4;
            // 
            // InputXRayAlarmPage
            // 
            this.Name = "GenInputXRayAlarmPage";
            this.Size = new System.Drawing.Size(540, 426);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		protected override bool AddInitialisation()
		{

			ProTracFunctions proTracFunc = new ProTracFunctions();
			// The block number is passed along so that the label is built for this block.
			DtmMethodArgument dtmMetArg = new DtmMethodArgument(devData, context, dictionary, blockNo);
			// Compose Header-Txt
			string label = proTracFunc.InputXRayLabel(dtmMetArg);
			SetHeader(label, "");

			initPicture(pg);
			showPicture();
			setHelpId(Controls);

			cmdModify.Text = dictionary.Text("2088");

			//Welcher Eingang ist der wirkliche Eingang
			if (devData.GetVariable("InpXRayDig").ValueInt == 1 && blockNo > 0)
				inputNo = blockNo - 1;
			else
				inputNo = blockNo;
			childInfo.Init(inputNo, ProTracFunctions.Applications.xRayAlarm, context, host, devData, dictionary);

			sgInputSel.Label = dictionary.Text("7644");
			sgInputSel.Add(0, dictionary.Text("staff_sId_444"));
			//Eingang 1 kann man als Stoerung-Eingang benutzen
			int otherInput = 0;
			// Only block 0 can offer entry 1, and only while the digital input is free.
			if (blockNo == 0)
			{
				if (new ProTracFunctions().IsDigitalInputFree(ProTracFunctions.enDigInput.inpDigBS, dtmMetArg))
				{
					sgInputSel.Add(1, dictionary.Text("7662"));
					if (devData.GetVariable("InpXRayDig").ValueInt == 1)
					{
						otherInput = 1;
					}
				}
			}
			// The dropdown shows 1 only when entry 1 was added and InpXRayDig is 1; otherwise it
			// shows 0.
			sgInputSel.CurrentValueId = otherInput;
			InstanceVariables.InstanceDataStatusTypes statusText = devData.GetVariable("InpXRayDig").Status;
			// Each of the four status values sets its own state.
			if (statusText == InstanceVariables.InstanceDataStatusTypes.defaultData
				||statusText == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
				sgInputSel.State = sgControls.State.NORMAL;
			else if (statusText ==  InstanceVariables.InstanceDataStatusTypes.validModified)
                sgInputSel.State = sgControls.State.WAITING;	
			else if (statusText ==  InstanceVariables.InstanceDataStatusTypes.invalidModified)
				sgInputSel.State = sgControls.State.ERROR;

			// With the digital input chosen, the panel and the button are hidden even outside
			// assistant mode.
			if (otherInput == 1 || assistantMode)
			{
				childInfo.Visible = false;
				cmdModify.Visible = false;
			}
			else 
			{
				childInfo.Visible = true;
				cmdModify.Visible = !assistantMode;
			}
			return true;
		}

		private void cmdModify_Click(object sender, System.EventArgs e)
		{
			DoActions("StartAssistent", "StartProtracInputAssistentXRay", inputNo);
		}

		private void sgInputSel_ValueChanged(object sender, System.EventArgs e)
		{
			// Reselecting the value already stored does nothing, so the addresses are never
			// shifted twice for one choice.
			if (devData.GetVariable("InpXRayDig").ValueInt == sgInputSel.CurrentValueId)
				return;

			devData.GetVariable("InpXRayDig").ValueInt = sgInputSel.CurrentValueId;
			devData.GetVariable("InpXRayDig").SetOfflineChanged();
			sgInputSel.State =sgControls.State.WAITING;

			// Choosing the digital input removes the first address slot. Choosing 0 inserts an
			// empty slot at the front.
			if (sgInputSel.CurrentValueId == 1) {
				childInfo.Visible = false;
				cmdModify.Visible = false;
				int count = devData.GetVariable("OptXRay").ValueInt;
				// Moves each address one slot down. With count 3: addr[0]=addr[1],
				// addr[1]=addr[2]. Afterwards the last slot is set to 0 and OptXRay becomes 2.
				for (int j = 0; j < count - 1; j++)
				{
					InstanceVariable targetV = devData.GetVariable("InpXRayAddr", "", 0, j);
					InstanceVariable sourceV = devData.GetVariable("InpXRayAddr", "", 0, j + 1);
					targetV.ValueInt = sourceV.ValueInt;
					targetV.SetOfflineChanged();
				}
				// Math.Max keeps the index at 0 or above when OptXRay is 0.
				InstanceVariable v = devData.GetVariable("InpXRayAddr", "", 0, Math.Max(count - 1, 0));
				v.ValueInt = 0;
				v.SetOfflineChanged();
				devData.GetVariable("OptXRay").ValueInt = count - 1;
			}
			else 
			{
				childInfo.Visible = !assistantMode;
				cmdModify.Visible = !assistantMode;
				int count = devData.GetVariable("OptXRay").ValueInt;
				// Copies from the top down so that each value is read before it is overwritten.
				// With count 2: addr[2]=addr[1], then addr[1]=addr[0]. After that, addr[0] is set
				// to 0 and OptXRay becomes 3.
				for (int j = count; j > 0; j--)
					{
						InstanceVariable targetV = devData.GetVariable("InpXRayAddr", "", 0, j);
						InstanceVariable sourceV = devData.GetVariable("InpXRayAddr", "", 0, j - 1);
						targetV.ValueInt = sourceV.ValueInt;
						targetV.SetOfflineChanged();
					}
				InstanceVariable v = devData.GetVariable("InpXRayAddr", "", 0, 0);
				v.ValueInt = 0;
				v.SetOfflineChanged();
				devData.GetVariable("OptXRay").ValueInt = count + 1;
			}
			// OptXRay is marked changed offline in both branches, after its new count has been
			// written.
			devData.GetVariable("OptXRay").SetOfflineChanged();
			OnParameterChanged(false);
		}

	}
}
