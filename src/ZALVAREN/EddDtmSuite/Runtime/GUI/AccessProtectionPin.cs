/*
 * Assistant page that shows the "PinEnabled" device variable as a checkbox and lets the PIN text
 * box be edited only while that checkbox is ticked. initPage fills the labels from the dictionary
 * and reads the variable into the checkbox. It then applies the enabled state and loads a picture
 * from a named picture generator. Ticking the box writes 1 or 0 back to the variable and marks it
 * changed offline. Editing the PIN decides whether the navigator may step forward.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// assistent page for locking the on-site operation with a pin.
	/// </summary>
	public class AccessProtectionPin : AssistentPageBase
	{   
        private PictureBox pictureArea;
        private Label lblPicInfo;
        protected PictureGenerator pictGen;
        MetScanPrMethods func = new MetScanPrMethods();

        private sgCheckbox sgCheckboxPin;
        private sgTextBoxAssistent sgTextBoxPin;
        private sgNote sgNotePinInfo;

        private System.ComponentModel.Container components = null;

		public AccessProtectionPin()
		{
			InitializeComponent();
        }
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
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.lblPicInfo = new System.Windows.Forms.Label();
            this.sgCheckboxPin = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            this.sgTextBoxPin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgNotePinInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.lblPicInfo);
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgNotePinInfo);
            this.panelEdit.Controls.Add(this.sgTextBoxPin);
            this.panelEdit.Controls.Add(this.sgCheckboxPin);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 280);
            this.panelEdit.Tag = "";
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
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
            // 
            // pictureArea
            // 
            this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureArea.Location = new System.Drawing.Point(0, 0);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(592, 200);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 1;
            this.pictureArea.TabStop = false;
            // 
            // lblPicInfo
            // 
            this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
            this.lblPicInfo.Name = "lblPicInfo";
            this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
            this.lblPicInfo.TabIndex = 6;
            this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sgCheckboxPin
            // 
            this.sgCheckboxPin.CurrentValue = false;
            this.sgCheckboxPin.HelpLink = null;
            this.sgCheckboxPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgCheckboxPin.Label = "Vor-Ort-Bedienung sperren";
            this.sgCheckboxPin.Location = new System.Drawing.Point(24, 24);
            this.sgCheckboxPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Invalid;
            this.sgCheckboxPin.MeasValueStatusSymbolInfo = "";
            this.sgCheckboxPin.Name = "sgCheckboxPin";
            this.sgCheckboxPin.Size = new System.Drawing.Size(536, 24);
            this.sgCheckboxPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgCheckboxPin.TabIndex = 2;
            this.sgCheckboxPin.ToolTip = null;
            this.sgCheckboxPin.ToolTipStatus = null;
            this.sgCheckboxPin.ValueChanged += new System.EventHandler(sgCheckboxPin_ValueChanged);
            // 
            // sgTextBoxPin
            // 
            this.sgTextBoxPin.CurrentUnit = "";
            this.sgTextBoxPin.CurrentValue = null;
            this.sgTextBoxPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgTextBoxPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.NormalText;
            this.sgTextBoxPin.FormatInfo = 0;
            this.sgTextBoxPin.HelpLink = null;
            this.sgTextBoxPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.NestedLevel;
            this.sgTextBoxPin.Label = "pin";
            this.sgTextBoxPin.Location = new System.Drawing.Point(24, 56);
            this.sgTextBoxPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Invalid;
            this.sgTextBoxPin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPin.Name = "sgTextBoxPin";
            this.sgTextBoxPin.Readonly = false;
            this.sgTextBoxPin.Size = new System.Drawing.Size(536, 24);
            this.sgTextBoxPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxPin.TabIndex = 3;
            this.sgTextBoxPin.ToolTip = null;
            this.sgTextBoxPin.ToolTipStatus = null;
            this.sgTextBoxPin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxPin.ValueChanged += new System.EventHandler(sgTextBoxPin_ValueChanged);
            // 
            // sgNotePinInfo
            // 
            this.sgNotePinInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNotePinInfo.HelpLink = null;
            this.sgNotePinInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.NestedLevel2;
            this.sgNotePinInfo.Label = "Die Pin besteht...";
            this.sgNotePinInfo.Location = new System.Drawing.Point(24, 96);
            this.sgNotePinInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Invalid;
            this.sgNotePinInfo.MeasValueStatusSymbolInfo = "";
            this.sgNotePinInfo.Name = "sgNotePinInfo";
            this.sgNotePinInfo.Size = new System.Drawing.Size(536, 56);
            this.sgNotePinInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNotePinInfo.TabIndex = 4;
            this.sgNotePinInfo.ToolTip = null;
            this.sgNotePinInfo.ToolTipStatus = null;
            // 
            // AccessProtectionPin
            // 
            this.Name = "AccessProtectionPin";
            this.Size = new System.Drawing.Size(592, 512);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);

        }
		#endregion

        // to be redefined in derived class:
        public override Boolean ValidatePage()
        {
            return true;
        }

        // to be redefined in derived class
        protected override Boolean initPage()
        {
            minimumSize = new Size(600, 488);

            panelHeader.Visible = true;
            labelHeader.Text = arg.Dictionary.Text("Dev1_sId_150519_132646") + "            (" +
                                arg.Dictionary.Text("5258") + ")";

            sgTextBoxPin.Initialize("Pin", arg);

            sgCheckboxPin.Label = arg.Dictionary.Text("Dev1_sId_150520_094218");
            sgTextBoxPin.Label = arg.Dictionary.Text("4337");
            sgNotePinInfo.Label = arg.Dictionary.Text("Dev1_sId_150520_095139");

            // Any nonzero value counts as enabled, so a stored 2 or -1 ticks the box just as 1
            // does.
            if (arg.Variables.GetVariable("PinEnabled").ValueInt != 0)
                sgCheckboxPin.CurrentValue = true;
            else
                sgCheckboxPin.CurrentValue = false;

            // enablePin runs after the checkbox has been set, so the text box's enabled state
            // matches the value just loaded.
            enablePin();
            showInfo();

            return true;
        }

        /// <summary>
        /// shows the information picture
        /// </summary>
        private void showInfo()
        {
            // The generator is looked up by name and initialized with the Bitmaps folder under
            // DtmPath and the shared variables. It is then asked for its picture with an empty
            // key.
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorAccessProtectionMet");
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            pictureArea.Image = pictGen.GetPicture("");
        }

        /// <summary>
        /// sets the state of the pinfield
        /// </summary>
        private void enablePin()
        {
            // The PIN box follows the checkbox: editable when ticked, disabled otherwise, whatever
            // text it holds.
            if (sgCheckboxPin.CurrentValue == true)
            {
                sgTextBoxPin.Enabled = true;
            }
            else
            {
                sgTextBoxPin.Enabled = false;
            }
        }

        void sgTextBoxPin_ValueChanged(object sender, EventArgs e)
        {
            // The control's own change handling runs before checkStepForward reads the control's
            // State.
            sgTextBoxPin.OnValueChanged();
            checkStepForward();
        }

        void sgCheckboxPin_ValueChanged(object sender, EventArgs e)
        {
            if (sgCheckboxPin.CurrentValue == true)
                arg.Variables.GetVariable("PinEnabled").ValueInt = 1;
            else
                arg.Variables.GetVariable("PinEnabled").ValueInt = 0;

            // After writing 1 or 0, the variable is flagged as changed offline and the checkbox is
            // shown as Modified. enablePin then applies the new value to the PIN box.
            arg.Variables.GetVariable("PinEnabled").SetOfflineChanged();
            sgCheckboxPin.State = State.Modified;
            enablePin();
        }

        void checkStepForward()
        {
            // Only a Red PIN box blocks stepping forward; any other state unblocks it.
            // onDataChanged reports the edit either way.
            if (sgTextBoxPin.State == State.Red)
                navigator.BlockStepForward = true;
            else
                navigator.BlockStepForward = false;

            this.onDataChanged();
        }
	}
}
