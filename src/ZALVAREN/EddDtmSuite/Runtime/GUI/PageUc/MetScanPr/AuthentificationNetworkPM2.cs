/*
 * Lets the user switch remote maintenance and network access protection, and shows the network
 * access code with a change button that only a service login sees. AddInitialisation fills both
 * lists from the device variables RemoteMaintenanceEnabled and PskEnabled, hides the remote switch
 * on devices that fail the "B" version check, and disables both lists offline. It always sends an
 * upload request, and ServiceCallback copies the reply's code into the box. Each list change
 * writes its variable back to the device data, marks it changed offline, refreshes the New or
 * Normal state through updateStatus and reports the change to the base page. Switching remote
 * maintenance off also disables the protection list and runs PostEditRadioModule.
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
	/// Settings page for remote maintenance and network access protection, showing the network
	/// access code and starting the wizard that changes it.
	/// </summary>
	public class AuthentificationNetworkPM2 : specialPagePict
	{
        private System.ComponentModel.Container components = null;
        private sgTextBox sgTextBoxPsk;
        private sgButton sgButtonPsk;
        /// <summary>
        /// Set in AddInitialisation and read by sgListPsk_ValueChanged to decide the change
        /// button's visibility.
        /// </summary>
        private bool zalvarenServiceLogin = false;
        private sgDropdownList sgListPsk;
        private sgDropdownList sgListRemoteEnabled;
        
        public AuthentificationNetworkPM2()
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
		/// Builds the layout top to bottom: remote switch at y 24, protection list at 56, code box
		/// at 88 and button at 120. Label texts set here are overwritten in AddInitialisation, and
		/// both lists' ValueChanged and the button's Click are wired here.
		/// </summary>
		private void InitializeComponent()
		{
            this.sgTextBoxPsk = new sgControls.sgTextBox();
            this.sgListPsk = new sgControls.sgDropdownList();
            this.sgButtonPsk = new sgControls.sgButton();
            this.sgListRemoteEnabled = new sgControls.sgDropdownList();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgListRemoteEnabled);
            this.panelParameter.Controls.Add(this.sgButtonPsk);
            this.panelParameter.Controls.Add(this.sgTextBoxPsk);
            this.panelParameter.Controls.Add(this.sgListPsk);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(512, 272);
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
            // sgTextBoxPsk
            // 
            this.sgTextBoxPsk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxPsk.CurrentUnit = "";
            this.sgTextBoxPsk.CurrentValue = null;
            this.sgTextBoxPsk.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.NORMAL;
            this.sgTextBoxPsk.Format = ZALVAREN.EddDtmSuite.sgControls.Format.PASSWORD;
            this.sgTextBoxPsk.FormatInfo = 0;
            this.sgTextBoxPsk.HelpLink = null;
            this.sgTextBoxPsk.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.SINGLE;
            this.sgTextBoxPsk.Label = "netzwerk-zugangscode";
            this.sgTextBoxPsk.Location = new System.Drawing.Point(0, 88);
            this.sgTextBoxPsk.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxPsk.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPsk.Name = "sgTextBoxPsk";
            this.sgTextBoxPsk.Readonly = true;
            this.sgTextBoxPsk.Size = new System.Drawing.Size(520, 24);
            this.sgTextBoxPsk.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxPsk.TabIndex = 4;
            this.sgTextBoxPsk.ToolTip = null;
            this.sgTextBoxPsk.ToolTipStatus = null;
            this.sgTextBoxPsk.ValueBackColor = System.Drawing.SystemColors.Control;
            this.sgTextBoxPsk.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgListPsk
            // 
            this.sgListPsk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sgListPsk.CurrentValue = null;
            this.sgListPsk.CurrentValueId = -1;
            this.sgListPsk.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.NORMAL;
            this.sgListPsk.HelpLink = null;
            this.sgListPsk.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.SINGLE;
            this.sgListPsk.Label = "netzwerkzugriff schützen";
            this.sgListPsk.Location = new System.Drawing.Point(0, 56);
            this.sgListPsk.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgListPsk.MeasValueStatusSymbolInfo = "";
            this.sgListPsk.Name = "sgListPsk";
            this.sgListPsk.Size = new System.Drawing.Size(520, 24);
            this.sgListPsk.Sorted = false;
            this.sgListPsk.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgListPsk.TabIndex = 3;
            this.sgListPsk.ToolTip = null;
            this.sgListPsk.ToolTipStatus = null;
            this.sgListPsk.ValueChanged += new System.EventHandler(this.sgListPsk_ValueChanged);
            // 
            // sgButtonPsk
            // 
            this.sgButtonPsk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sgButtonPsk.ButtonText = "zugangscode ändern";
            this.sgButtonPsk.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.NORMAL;
            this.sgButtonPsk.HelpLink = null;
            this.sgButtonPsk.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.NO;
            this.sgButtonPsk.Label = null;
            this.sgButtonPsk.Location = new System.Drawing.Point(0, 120);
            this.sgButtonPsk.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgButtonPsk.MeasValueStatusSymbolInfo = "";
            this.sgButtonPsk.Name = "sgButtonPsk";
            this.sgButtonPsk.Size = new System.Drawing.Size(520, 24);
            this.sgButtonPsk.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgButtonPsk.TabIndex = 5;
            this.sgButtonPsk.ToolTip = null;
            this.sgButtonPsk.ToolTipStatus = null;
            this.sgButtonPsk.Click += new System.EventHandler(this.sgButtonPsk_Click);
            // 
            // sgListRemoteEnabled
            // 
            this.sgListRemoteEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sgListRemoteEnabled.CurrentValue = null;
            this.sgListRemoteEnabled.CurrentValueId = -1;
            this.sgListRemoteEnabled.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.NORMAL;
            this.sgListRemoteEnabled.HelpLink = null;
            this.sgListRemoteEnabled.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.SINGLE;
            this.sgListRemoteEnabled.Label = "fernwartung erlauben";
            this.sgListRemoteEnabled.Location = new System.Drawing.Point(0, 24);
            this.sgListRemoteEnabled.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgListRemoteEnabled.MeasValueStatusSymbolInfo = "";
            this.sgListRemoteEnabled.Name = "sgListRemoteEnabled";
            this.sgListRemoteEnabled.Size = new System.Drawing.Size(520, 24);
            this.sgListRemoteEnabled.Sorted = false;
            this.sgListRemoteEnabled.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgListRemoteEnabled.TabIndex = 6;
            this.sgListRemoteEnabled.ToolTip = null;
            this.sgListRemoteEnabled.ToolTipStatus = null;
            this.sgListRemoteEnabled.ValueChanged += new System.EventHandler(this.sgListRemoteEnabled_ValueChanged);
            // 
            // AuthentificationNetworkPM2
            // 
            this.Name = "AuthentificationNetworkPM2";
            this.Size = new System.Drawing.Size(512, 496);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        protected override bool AddInitialisation()
        {
            this.MinimalSize = new System.Drawing.Size(500, 450);

            base.SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));

            this.pictureHeader.Image = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.LoadPictureFile(context.DtmPicturePath, "Pages\\PgPMOBILE2_Pin.png");
            this.setHelpId(this.Controls);

            this.sgListRemoteEnabled.Label = dictionary.Text("SmithK_sId_171019_133648");
            this.sgListPsk.Label = dictionary.Text("Jdoe_sId_170125_131138");
            this.sgTextBoxPsk.Label = dictionary.Text("Jdoe_sId_170125_131106");
            this.sgButtonPsk.ButtonText = dictionary.Text("Jdoe_sId_160920_071239");

            // This object serves the service login check; the online check further down fetches
            // the functions again by the same namespace.
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace);
            DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
            // Only a service login sees the change button; sgListPsk_ValueChanged relies on the
            // stored flag rather than asking again.
            this.zalvarenServiceLogin = functions.IsZalvarenService(args);
            if (this.zalvarenServiceLogin)
                this.sgButtonPsk.Visible = true;
            else
                this.sgButtonPsk.Visible = false;


            // Entry ids are the raw values of "PskEnabled": 1 for protected, 0 for unprotected, so
            // CurrentValueId is written back unchanged.
            sgListPsk.Add(1, dictionary.Text("5253"));
            sgListPsk.Add(0, dictionary.Text("30041"));
            sgListPsk.CurrentValueId = devData.GetVariable("PskEnabled").ValueInt;
            
           // The version check reads the variables held in args.
           Plicsmobile2Functions functionsM = new Plicsmobile2Functions();
            // Devices that fail the "B" version check have no remote maintenance switch, so that
            // list is hidden and its variable is never read here.
            if (functionsM.IsCompatibleVersion("B", args.Variables))
            {
                // Entry ids are the raw values of RemoteMaintenanceEnabled, 1 and 0, so
                // CurrentValueId is written back unchanged in sgListRemoteEnabled_ValueChanged.
                sgListRemoteEnabled.Add(1, dictionary.Text("1"));
                sgListRemoteEnabled.Add(0, dictionary.Text("2"));
                sgListRemoteEnabled.CurrentValueId = devData.GetVariable("RemoteMaintenanceEnabled").ValueInt;
                // With remote maintenance off, protection cannot be changed;
                // sgListRemoteEnabled_ValueChanged keeps this rule when the user switches it.
                if (sgListRemoteEnabled.CurrentValueId == 0)
                {
                    // Nothing re-enables the list here; it keeps its default enabled state when
                    // the stored value is 1.
                    this.sgListPsk.Enabled = false;
                }
                    
            }
            else
            {
                sgListRemoteEnabled.Visible = false;
            }

            // Offline both lists are disabled but still show the stored values, and the upload
            // request below is sent regardless of the connection state.
            if (DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace).IsOnline(args) != true)
            {
                // This check runs after the remote maintenance rule, so offline both lists end up
                // disabled whatever the stored values are.
                this.sgListRemoteEnabled.Enabled = false;
                this.sgListPsk.Enabled = false;
            }

            string actReq = "<req mode=\"uploadInfo\"/>";
            // The reply is handled in ServiceCallback under job type authentificationPM2.
            this.DoActions("authentificationPM2", actReq);

            return true;
        }

        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            if (messageType == "ServiceCallback")
            {
                CommServiceResult csr = messageData;
                if (csr != null)
                {
                    if (csr.JobType == CommJob.JobTypes.authentificationPM2.ToString())
                    {
                        CsrAuthentification satdata = csr.SpecificData as CsrAuthentification;
                        // The code box keeps its previous value when the device reports an empty
                        // network code.
                        if (satdata.PwPsk != "")
                        {
                            this.sgTextBoxPsk.CurrentValue = satdata.PwPsk;
                        }
                    }
                }
            }

            return "1";
        }

        public override void OnParameterChanged()
        {
            // Both parameter notifications only refresh the New or Normal state of the two lists;
            // values and enabled states are left as they are.
            updateStatus();
        }

        public override void OnParameterStatusChanged()
        {
            updateStatus();
        }

        private void sgButtonPsk_Click(object sender, System.EventArgs e)
        {
            // Same action as the Bluetooth page, but with the PSK wizard type.
            base.DoActions("StartAssistent", "StartAuthentificationPskPM2Assistent", (int)Assistent.AssistentMs2TyoeList.AuthentificationPskPm2);
        }

        private void sgListPsk_ValueChanged(object sender, System.EventArgs e)
        {
            // The value is stored offline and marked changed; updateStatus then marks the list as
            // new until the device takes the value.
            devData.GetVariable("PskEnabled").ValueInt = sgListPsk.CurrentValueId;
            devData.GetVariable("PskEnabled").SetOfflineChanged();

            // Any non-zero entry id, that is 1 for protected, makes the button visible.
            bool visible = false ;
            if (sgListPsk.CurrentValueId != 0)
                visible = true;

            Plicsmobile2Functions functions = new Plicsmobile2Functions();
            // On devices that pass the "B" version check, the button keeps the visibility set at
            // initialisation; otherwise it follows the protection switch, e.g. value 0 hides it
            // even for a service login.
            if (!functions.IsCompatibleVersion("B", devData))
            {
                if (this.zalvarenServiceLogin)
                   this.sgButtonPsk.Visible = visible;
                else
                    this.sgButtonPsk.Visible = false;
            }

            updateStatus();
            // The base page is told about the change only after the New state has been set.
            base.OnParameterChanged(false);
        }

        /// <summary>
        /// Marks each list as new while its variable has Modified equal to 1, otherwise as normal.
        /// </summary>
        private void updateStatus()
        {
            if (this.devData.GetVariable("PskEnabled").Modified == 1)
                this.sgListPsk.State = State.New;
            else
                this.sgListPsk.State = State.Normal;

            // RemoteMaintenanceEnabled is read even on devices where its list is hidden.
            if (this.devData.GetVariable("RemoteMaintenanceEnabled").Modified == 1)
                this.sgListRemoteEnabled.State = State.New;
            else
                this.sgListRemoteEnabled.State = State.Normal;
        }

        private void sgListRemoteEnabled_ValueChanged(object sender, System.EventArgs e)
        {
            // Example: choosing entry 0 disables the protection list, and choosing 1 enables it
            // again; this happens before the value is stored.
            if (sgListRemoteEnabled.CurrentValueId == 0)
            {
                this.sgListPsk.Enabled = false;
            }
            else
            {
                this.sgListPsk.Enabled = true;
            }

            // PostEditRadioModule runs after the new value is stored, so it sees the changed
            // setting.
            devData.GetVariable("RemoteMaintenanceEnabled").ValueInt = sgListRemoteEnabled.CurrentValueId;
            devData.GetVariable("RemoteMaintenanceEnabled").SetOfflineChanged();

            Plicsmobile2Functions function = new Plicsmobile2Functions();
            DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
            function.PostEditRadioModule(args);


            updateStatus();
            // Unlike sgListPsk_ValueChanged, this handler leaves the change button's visibility
            // untouched.
            base.OnParameterChanged(false);
        }
	}
}
