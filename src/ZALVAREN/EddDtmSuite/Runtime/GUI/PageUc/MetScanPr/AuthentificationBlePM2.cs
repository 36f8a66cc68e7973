/*
 * Shows the device's Bluetooth access code in a read-only box and offers a button that starts the
 * wizard for changing it. AddInitialisation sets the header, picture and texts, and hides both
 * controls when Bluetooth is switched off. When online, it also enables the button and sends an
 * upload request under the authentificationPM2 job type. The reply comes back through
 * ServiceCallback, which copies the reported code into the box. Offline no request is sent and the
 * button stays disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using ZALVAREN.EddDtmSuite;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
	/// <summary>
	/// Settings page that shows the Bluetooth access code read from the device and starts the
	/// wizard that changes it.
	/// </summary>
	public class AuthentificationBlePM2 : specialPagePict
	{
        private System.ComponentModel.Container components = null;
        private sgTextBox sgTextBoxBle;
        private sgButton sgButtonPin;
		public AuthentificationBlePM2()
		{
			InitializeComponent();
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
		/// Builds the layout and wires the button's Click handler; the label and button texts set
		/// here are overwritten with dictionary texts in AddInitialisation.
		/// </summary>
		private void InitializeComponent()
		{
            this.sgTextBoxBle = new sgControls.sgTextBox();
            this.sgButtonPin = new sgControls.sgButton();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).BeginInit();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgButtonPin);
            this.panelParameter.Controls.Add(this.sgTextBoxBle);
            this.panelParameter.Size = new System.Drawing.Size(512, 272);
            // 
            // sgTextBoxBle
            // 
            this.sgTextBoxBle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxBle.BlockNo = null;
            this.sgTextBoxBle.CurrentUnit = "";
            this.sgTextBoxBle.CurrentValue = null;
            this.sgTextBoxBle.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.NORMAL;
            this.sgTextBoxBle.Format = ZALVAREN.EddDtmSuite.sgControls.Format.ASCII;
            this.sgTextBoxBle.FormatInfo = 0;
            this.sgTextBoxBle.HelpLink = null;
            this.sgTextBoxBle.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.SINGLE;
            this.sgTextBoxBle.Label = "bluetooth-zugangscode";
            this.sgTextBoxBle.Location = new System.Drawing.Point(8, 24);
            this.sgTextBoxBle.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxBle.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxBle.Name = "sgTextBoxBle";
            this.sgTextBoxBle.Readonly = true;
            this.sgTextBoxBle.Size = new System.Drawing.Size(520, 24);
            this.sgTextBoxBle.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxBle.TabIndex = 2;
            this.sgTextBoxBle.ToolTip = null;
            this.sgTextBoxBle.ToolTipStatus = null;
            this.sgTextBoxBle.ValueBackColor = System.Drawing.SystemColors.Control;
            this.sgTextBoxBle.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgButtonPin
            // 
            this.sgButtonPin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sgButtonPin.BlockNo = null;
            this.sgButtonPin.ButtonText = "ändern";
            this.sgButtonPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.NORMAL;
            this.sgButtonPin.HelpLink = null;
            this.sgButtonPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.NO;
            this.sgButtonPin.Label = null;
            this.sgButtonPin.Location = new System.Drawing.Point(8, 56);
            this.sgButtonPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgButtonPin.MeasValueStatusSymbolInfo = "";
            this.sgButtonPin.Name = "sgButtonPin";
            this.sgButtonPin.Size = new System.Drawing.Size(520, 24);
            this.sgButtonPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgButtonPin.TabIndex = 6;
            this.sgButtonPin.ToolTip = null;
            this.sgButtonPin.ToolTipStatus = null;
            this.sgButtonPin.Click += new System.EventHandler(this.sgButtonPin_Click);
            // 
            // AuthentificationBlePM2
            // 
            this.Name = "AuthentificationBlePM2";
            this.Size = new System.Drawing.Size(512, 496);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.pnlHd.PerformLayout();
            this.panelPict.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        protected override bool AddInitialisation()
        {
            this.MinimalSize = new System.Drawing.Size(500, 450);

            // The header info text receives the block number as its argument.
            base.SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));

            this.pictureHeader.Image = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.LoadPictureFile(context.DtmPicturePath, "Pages\\PgPMOBILE2_Pin.png");
            this.setHelpId(this.Controls);

            this.sgTextBoxBle.Label = dictionary.Text("Jdoe_sId_160830_133948");
            this.sgButtonPin.ButtonText = dictionary.Text("Jdoe_sId_160920_071239");

            // With Bluetooth switched off in the device data, both the code box and the change
            // button are hidden.
            if (this.devData.GetVariable("BluetoothEnabled").ValueInt == 0)
            {
                this.sgButtonPin.Visible = false;
                this.sgTextBoxBle.Visible = false;
            }

            // The same argument object, bundling device data, context and dictionary, feeds the
            // online check.
            DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);

            // The code is only requested from the device when online; offline the button stays
            // disabled and the box keeps its initial value.
            if (DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace).IsOnline(args) == true)
            {
                // Hiding the controls for disabled Bluetooth does not affect this branch, so the
                // code is still requested and the button enabled, though not visible.
                this.sgButtonPin.Enabled = true;
                string actReq = "<req mode=\"uploadInfo\"/>" ;
                // The reply to this request is handled in ServiceCallback under job type
                // authentificationPM2.
                this.DoActions("authentificationPM2", actReq);
            }
            else
            {
                this.sgButtonPin.Enabled = false;
            }

            return true;
        }

        /// <summary>
        /// Fills the code box from the reply to the upload request sent in AddInitialisation;
        /// replies for other job types are ignored. Always returns "1".
        /// </summary>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            if (messageType == "ServiceCallback")
            {
                CommServiceResult csr = messageData;
                if (csr != null)
                {
                    if (csr.JobType == CommJob.JobTypes.authentificationPM2.ToString())
                    {
                        // SpecificData is expected to carry the reply as CsrAuthentification, with
                        // the Bluetooth code in PwBle.
                        CsrAuthentification satdata = csr.SpecificData as CsrAuthentification;
                        // The code box keeps its previous value when the device reports an empty
                        // Bluetooth code.
                        if(satdata.PwBle != "")
                        {
                            this.sgTextBoxBle.CurrentValue = satdata.PwBle;
                        }
                    }
                }
            }

            return "1";
        }

        /// <summary>
        /// Wired to the button's Click in InitializeComponent; the button is enabled only in the
        /// online branch of AddInitialisation.
        /// </summary>
        private void sgButtonPin_Click(object sender, System.EventArgs e)
        {
            // The wizard type passed here selects the Bluetooth PIN wizard; the network page
            // passes its own type for the PSK wizard.
            base.DoActions("StartAssistent", "StartAuthentificationBlePinPM2Assistent", (int)Assistent.AssistentMs2TyoeList.AuthentificationBlePinPm2);
        }

	}
}
