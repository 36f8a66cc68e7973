/*
 * Wizard page where the user picks which value of a linked input block an item uses. initPage
 * takes the item number from the step, follows the function block's FbSourceBlock to the input
 * block, fills the dropdown from EbValueList and selects the stored EbValueSel. A user change
 * writes EbValueSel back, marks it changed offline, applies SetMstDefaultValues and redraws the
 * picture for the input block's sensor type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class MetSensorValueSel : AssistentPageBase
	{
		private System.ComponentModel.Container components = null;
		int mstNo;
		/// <summary>
		/// Input block number read from FbSourceBlock; at 16 the page neither reads nor writes
		/// EbValueSel.
		/// </summary>
		int eb;
		/// <summary>
		/// True from construction until initPage ends, so ValueChanged events raised while the page
		/// fills the dropdown or sets the selection are ignored.
		/// </summary>
		bool initFlag;

		PictureGenerator pictGen;
		private sgDropdownList sgSensorValue;
		private PictureBox pictureAppl;

		public MetSensorValueSel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			mstNo = 1;
			initFlag = true;
		}

		/// <summary> 
		/// Clean up any resources being used.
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.sgSensorValue = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.pictureAppl = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelPicture.Controls.Add(this.pictureAppl);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(592, 196);
            this.panelPicture.Controls.SetChildIndex(this.pictureAppl, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelEdit.Controls.Add(this.sgSensorValue);
            this.panelEdit.Location = new System.Drawing.Point(0, 228);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 156);
            this.panelHeader.Name = "panelHeader";
            this.labelHeader.Name = "labelHeader";
            this.lblHdInfo.Name = "lblHdInfo";
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            // 
            // sgSensorValue
            // 
            this.sgSensorValue.CurrentValue = null;
            this.sgSensorValue.CurrentValueId = -1;
            this.sgSensorValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgSensorValue.HelpLink = null;
            this.sgSensorValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgSensorValue.Label = "xxxxxxx";
            this.sgSensorValue.Location = new System.Drawing.Point(18, 30);
            this.sgSensorValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoMeasurementValue;
            this.sgSensorValue.MeasValueStatusSymbolInfo = "";
            this.sgSensorValue.Name = "sgSensorValue";
            this.sgSensorValue.Size = new System.Drawing.Size(450, 24);
            this.sgSensorValue.Sorted = false;
            this.sgSensorValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgSensorValue.TabIndex = 0;
            this.sgSensorValue.ToolTip = null;
            this.sgSensorValue.ToolTipStatus = null;
            this.sgSensorValue.ValueChanged += new System.EventHandler(this.sgSensorValue_ValueChanged);
            // 
            // pictureAppl
            // 
            this.pictureAppl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureAppl.Location = new System.Drawing.Point(12, 0);
            this.pictureAppl.Name = "pictureAppl";
            this.pictureAppl.Size = new System.Drawing.Size(592, 200);
            this.pictureAppl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureAppl.TabIndex = 9;
            this.pictureAppl.TabStop = false;
            // 
            // MetSensorValueSel
            // 
            this.Name = "MetSensorValueSel";
            this.Size = new System.Drawing.Size(582, 306);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);

		}
		#endregion

		public override bool ValidatePage()
		{
			bool blockOk	= true;

			return blockOk;
		}
		#region AssistentPageBase
		protected override bool initPage()
		{

			minimumSize = new  Size(582,306);

			// BlockNo must be a numeric string, or Int32.Parse throws.
			mstNo = Int32.Parse(step.BlockNo);

			panelHeader.Visible	= true;

			labelHeader.Text = arg.Dictionary.Text("editor_sId_411",mstNo.ToString());
			sgSensorValue.Label = arg.Dictionary.Text("3804");

			MetScanPrMethods func = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
			int fbNo = func.BlockNoFromItemNo(mstNo,"FB","",arg.Context.DeviceTypeId);
			eb			= arg.Variables.GetVariable("FbSourceBlock","FB",fbNo).ValueInt;
           
            MetScanPrMethods metScanPrFunc = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
			SelectionList selList = metScanPrFunc.EbValueList(
				new DtmMethodArgument(arg.Variables,arg.Context,arg.Dictionary,mstNo,arg.ParameterList));
			
			sgSensorValue.Clear();
			foreach(SelctionListItem item in selList.Items)
			{
				// Each item's Name must parse as an integer; that id is what gets compared with
				// EbValueSel.
				sgSensorValue.Add(Int32.Parse(item.Name),item.Label);
			}
			
			if (eb != 16)
			{
				bool wait = initFlag;
				initFlag = true;
				sgSensorValue.CurrentValueId = arg.Variables.GetVariable("EbValueSel","EB",eb).ValueInt;
				initFlag = wait;
			}
			
			initFlag = false;
			
			showInfo();

			return true;
		}
		#endregion
		
		private void showInfo()
		{
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorMetSensorSel");
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\",viewSettings,arg.Variables,Int32.Parse(step.BlockNo),arg.Dictionary,arg.Context);
			// The picture follows the sensor type of the linked input block, so it is refreshed after
			// every change.
			pictureAppl.Image = pictGen.GetPicture(arg.Variables.GetVariable("EbSensorTypeSel","EB",eb).ValueStr);		
		}

		private void sgSensorValue_ValueChanged(object sender, System.EventArgs e)
		{
			if (initFlag) return;

			if (eb != 16)
			{
				// Writing only on a real change means picking the same entry again does not mark
				// the variable changed or reset defaults.
				if (arg.Variables.GetVariable("EbValueSel","EB",eb).ValueInt != sgSensorValue.CurrentValueId)
				{
					arg.Variables.GetVariable("EbValueSel","EB",eb).ValueInt = sgSensorValue.CurrentValueId;
					arg.Variables.GetVariable("EbValueSel","EB",eb).SetOfflineChanged();
					BlockBuilder.SetMstDefaultValues(mstNo,arg.Variables);
				}
				showInfo();
			}

		}
	}
}
