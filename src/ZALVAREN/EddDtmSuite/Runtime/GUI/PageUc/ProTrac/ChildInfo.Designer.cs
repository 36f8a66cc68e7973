namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac {
	partial class ChildInfo {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.sgAddress = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgTag = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgSnr = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgName = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgInfoText = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.SuspendLayout();
			this.sgAddress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.sgAddress.CurrentUnit = "";
			this.sgAddress.CurrentValue = null;
			this.sgAddress.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
			this.sgAddress.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
			this.sgAddress.FormatInfo = 0;
			this.sgAddress.HelpLink = null;
			this.sgAddress.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Halfsteps;
			this.sgAddress.Label = "Address";
			this.sgAddress.Location = new System.Drawing.Point(0, 36);
			this.sgAddress.Name = "sgAddress";
			this.sgAddress.Readonly = true;
			this.sgAddress.Size = new System.Drawing.Size(456, 24);
			this.sgAddress.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgAddress.TabIndex = 0;
			this.sgAddress.ToolTip = null;
			this.sgAddress.ToolTipStatus = null;
			this.sgTag.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.sgTag.CurrentUnit = "";
			this.sgTag.CurrentValue = null;
			this.sgTag.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
			this.sgTag.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
			this.sgTag.FormatInfo = 0;
			this.sgTag.HelpLink = null;
			this.sgTag.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Halfsteps;
			this.sgTag.Label = "TAG";
			this.sgTag.Location = new System.Drawing.Point(0, 66);
			this.sgTag.Name = "sgTag";
			this.sgTag.Readonly = true;
			this.sgTag.Size = new System.Drawing.Size(456, 24);
			this.sgTag.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTag.TabIndex = 1;
			this.sgTag.ToolTip = null;
			this.sgTag.ToolTipStatus = null;
			this.sgSnr.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.sgSnr.CurrentUnit = "";
			this.sgSnr.CurrentValue = null;
			this.sgSnr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
			this.sgSnr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
			this.sgSnr.FormatInfo = 0;
			this.sgSnr.HelpLink = null;
			this.sgSnr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Halfsteps;
			this.sgSnr.Label = "Serialnumber";
			this.sgSnr.Location = new System.Drawing.Point(0, 96);
			this.sgSnr.Name = "sgSnr";
			this.sgSnr.Readonly = true;
			this.sgSnr.Size = new System.Drawing.Size(456, 24);
			this.sgSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgSnr.TabIndex = 2;
			this.sgSnr.ToolTip = null;
			this.sgSnr.ToolTipStatus = null;
			this.sgName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.sgName.CurrentUnit = "";
			this.sgName.CurrentValue = null;
			this.sgName.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
			this.sgName.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
			this.sgName.FormatInfo = 0;
			this.sgName.HelpLink = null;
			this.sgName.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Halfsteps;
			this.sgName.Label = "Type";
			this.sgName.Location = new System.Drawing.Point(0, 126);
			this.sgName.Name = "sgName";
			this.sgName.Readonly = true;
			this.sgName.Size = new System.Drawing.Size(456, 24);
			this.sgName.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgName.TabIndex = 3;
			this.sgName.ToolTip = null;
			this.sgName.ToolTipStatus = null;
			this.sgInfoText.HelpLink = null;
			this.sgInfoText.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Halfsteps;
			this.sgInfoText.Label = "assigned";
			this.sgInfoText.Location = new System.Drawing.Point(0, 6);
			this.sgInfoText.Name = "sgInfoText";
			this.sgInfoText.Size = new System.Drawing.Size(456, 24);
			this.sgInfoText.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgInfoText.TabIndex = 4;
			this.sgInfoText.ToolTip = null;
			this.sgInfoText.ToolTipStatus = null;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.sgInfoText);
			this.Controls.Add(this.sgName);
			this.Controls.Add(this.sgSnr);
			this.Controls.Add(this.sgTag);
			this.Controls.Add(this.sgAddress);
			this.Name = "ChildInfo";
			this.Size = new System.Drawing.Size(456, 156);
			this.ResumeLayout(false);

		}

		private ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary;
		private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.IHostInterface host;
		private ZALVAREN.EddDtmSuite.Runtime.DtmContext context;
		private int inputIndex;
		private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ProTracFunctions.Applications application;

		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgAddress;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTag;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgSnr;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgName;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgInfoText;

	}
}
