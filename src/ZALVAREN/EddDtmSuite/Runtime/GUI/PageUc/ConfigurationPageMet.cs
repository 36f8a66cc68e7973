/*
 * Shows a configuration page with two dropdowns, one for the communication interface and one for
 * the SIL approval, each filled from a selection list that the device's MetScanPrMethods functions
 * produce. AddInitialisation rebuilds both lists and their enabled and visible states from the
 * instance data, and it runs again after every language, online-state or parameter change. User
 * edits go back through the ValueChanged handlers. An interface choice is written to
 * CommunicationHardwareSel and then passed to ChangeCommHardware, and a SIL choice is sent to the
 * host as an action. The scannerParent field carries the parent-DTM result from AddInitialisation
 * into sgSil_ValueChanged, so releasing the interface lock still obeys it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
	public class ConfigurationPageMet : ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage
	{
        /// <summary>
        /// Hint label that AddInitialisation makes visible exactly when editing of the interface is
        /// blocked.
        /// </summary>
        private System.Windows.Forms.Label labelInfo1;
        private sgDropdownList sgInterface;
        /// <summary>
        /// Starts disabled in the designer and is hidden on every AddInitialisation pass, so it
        /// appears only through the interface-8 branches below.
        /// </summary>
        private sgDropdownList sgSil;
        // Set by AddInitialisation: under a scanner parent the interface stays locked.
        private bool scannerParent;
		#region Variablendeklarationen
		private System.ComponentModel.Container components = null;
		#endregion

		#region Konstruktor und Dispose
		public ConfigurationPageMet()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.sgInterface = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgSil = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.labelInfo1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // sgInterface
            // 
            this.sgInterface.CurrentValue = null;
            this.sgInterface.CurrentValueId = -1;
            this.sgInterface.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
            this.sgInterface.HelpLink = null;
            this.sgInterface.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.none;
            this.sgInterface.Label = "Schnittstelle";
            this.sgInterface.Location = new System.Drawing.Point(24, 48);
            this.sgInterface.Name = "sgInterface";
            this.sgInterface.Size = new System.Drawing.Size(456, 24);
            this.sgInterface.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgInterface.TabIndex = 0;
            this.sgInterface.ToolTip = null;
            this.sgInterface.ToolTipStatus = null;
            this.sgInterface.ValueChanged += new System.EventHandler(this.sgInterface_ValueChanged);
            // 
            // sgSil
            // 
            this.sgSil.CurrentValue = null;
            this.sgSil.CurrentValueId = -1;
            this.sgSil.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
            this.sgSil.Enabled = false;
            this.sgSil.HelpLink = null;
            this.sgSil.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.none;
            this.sgSil.Label = "SIL-Zulassung";
            this.sgSil.Location = new System.Drawing.Point(24, 96);
            this.sgSil.Name = "sgSil";
            this.sgSil.Size = new System.Drawing.Size(456, 24);
            this.sgSil.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgSil.TabIndex = 2;
            this.sgSil.ToolTip = null;
            this.sgSil.ToolTipStatus = null;
            this.sgSil.ValueChanged += new System.EventHandler(this.sgSil_ValueChanged);
            // 
            // labelInfo1
            // 
            this.labelInfo1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelInfo1.Location = new System.Drawing.Point(24, 282);
            this.labelInfo1.Name = "labelInfo1";
            this.labelInfo1.Size = new System.Drawing.Size(492, 36);
            this.labelInfo1.TabIndex = 9;
            this.labelInfo1.Text = "Die Geräteeinstellungen wurden bereits aus dem Sensor gelesen...";
            this.labelInfo1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.labelInfo1.Visible = false;
            // 
            // ConfigurationPageMet
            // 
            this.Controls.Add(this.labelInfo1);
            this.Controls.Add(this.sgSil);
            this.Controls.Add(this.sgInterface);
            this.Name = "ConfigurationPageMet";
            this.Size = new System.Drawing.Size(678, 330);
            this.ResumeLayout(false);

		}
		#endregion

        #region OnlineStates / Sichtbarkeiten
		protected override bool AddInitialisation()
		{
            // Editing is allowed only once DeviceName holds non-default data; a scanner parent
            // found below overrides this to false.
            bool edit = devData.GetVariable(InstanceDataNames.DeviceName).Status != InstanceVariables.InstanceDataStatusTypes.defaultData;
            bool isScanner = false;
            bool isScannerDirectUsbInvalid = false;

            sgInterface.Label = dictionary.Text("31060");
            sgSil.Label = dictionary.Text("31376");

            uint sysGwlId;
            uint interfaceId;
            string interfaceModuleName;
            string systemTag = FdtInterface.ParentDtm.GetParentDtmSystemTag(context);
            // The parent DTM's device type decides the lock: interface id 200000 or 210000
            // together with an empty module name marks a scanner parent; any other id, or a
            // non-empty module name, leaves edit as computed above.
            FdtInterface.ParentDtm.GetParentDtmDeviceTypeId(context, systemTag, out sysGwlId, out interfaceId, out interfaceModuleName);
            if ((interfaceId == 200000) && (interfaceModuleName == ""))
                isScanner = true;
            if ((interfaceId == 210000) && (interfaceModuleName == ""))
                isScannerDirectUsbInvalid = true;
            
            scannerParent = isScanner || isScannerDirectUsbInvalid;
            if (scannerParent)
                edit = false;

            Parameter p = paramList.Items.GetItemByName(InstanceDataNames.CommunicationHardwareSel);
            MetScanPrMethods m = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
            DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
            // The list function's name comes from the parameter's ListFunction property and is
            // invoked by name; a null result skips the refill, so the dropdown keeps whatever
            // entries it had before.
            SelectionList sList = (SelectionList)m.InvokeFunction((string)p.GetPropertyValue("ListFunction", ""), args);

            if (sList != null)
            {
                // Clearing first matters because this method runs again on every language,
                // online-state and parameter change; without it the entries would pile up.
                sgInterface.Clear();
                foreach (SelctionListItem item in sList.Items)
                {
                    sgInterface.Add(item.NumValue, item.Label);
                }
                sgInterface.CurrentValueId = devData.GetVariable(InstanceDataNames.CommunicationHardwareSel).ValueInt;
                sgInterface.RecalcLayout();
            }
            sgInterface.Enabled = edit;

            // Hidden at the start of every pass; only the branch below can show it again.
            this.sgSil.Visible = false;

            if (m.CheckSil(args))
            {
                p = paramList.Items.GetItemByName(InstanceDataNames.ApprovalSil);
                sList = (SelectionList)m.InvokeFunction((string)p.GetPropertyValue("ListFunction", ""), args);
                if (sList != null)
                {
                    this.sgSil.Clear();
                    foreach (SelctionListItem item in sList.Items)
                    {
                        this.sgSil.Add(item.NumValue, item.Label);
                    }
                    this.sgSil.CurrentValueId = devData.GetVariable(InstanceDataNames.ApprovalSil).ValueInt;
                    this.sgSil.RecalcLayout();

                    // The SIL dropdown appears only when the interface value is 8, and even then
                    // it stays disabled while ApprovalSil still holds default data.
                    if (this.sgInterface.CurrentValueId == 8)
                    {
                        this.sgSil.Visible = true;
                        this.sgSil.Enabled = true;
                        if (devData.GetVariable(InstanceDataNames.ApprovalSil).Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
                            this.sgSil.Enabled = false;
                    }

                    //bei Kit, ist SIL verpflichtend
                    if(this.sgSil.CurrentValueId == 1)
                    {
                        // A SIL value of 1 pins the interface to 8 and locks it, overriding the
                        // edit flag set above.
                        this.sgInterface.CurrentValueId = 8; //USB
                        this.sgInterface.Enabled = false;
                    }
                }
            }

            labelInfo1.Text = dictionary.Text("torberio_sId_175");
            // Example: a page under a scanner parent has edit false, so the hint is shown even
            // when DeviceName holds real data.
            labelInfo1.Visible = (edit == false);

            return true;
		}

        /// <summary>
        /// Accepts without further work, because the handlers below write each change into the
        /// instance data as soon as it happens.
        /// </summary>
        protected override bool onApply()
        {
            return true;
        }

        private void sgInterface_ValueChanged(object sender, System.EventArgs e)
        {
            MetScanPrMethods m = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
            DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
            // The new value is stored and flagged as an offline change before ChangeCommHardware
            // is called with the same instance data.
            devData.GetVariable(InstanceDataNames.CommunicationHardwareSel).ValueInt = sgInterface.CurrentValueId;
            devData.GetVariable(InstanceDataNames.CommunicationHardwareSel).SetOfflineChanged();
            m.ChangeCommHardware(args);

            //CheckSil anzeigen
            if (this.sgInterface.CurrentValueId != 8)
            {
                this.sgSil.Visible = false;
            }
            else
            {
                if (m.CheckSil(args))
                {
                    this.sgSil.Visible = true;
                    this.sgSil.Enabled = true;
                    if (devData.GetVariable(InstanceDataNames.ApprovalSil).Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
                        this.sgSil.Enabled = false;
                }
            }
        }

        private void sgSil_ValueChanged(object sender, System.EventArgs e)
        {
            MetScanPrMethods m = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
            DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);

            int curMaskVal = this.sgSil.CurrentValueId;
            // Sends the selected SIL id to the host as text, for example "1".
            host.DoActions("ChangeMet391Sil", this.sgSil.CurrentValueId.ToString());

            //Kit: wenn SIL -> es bleibt immer direct USB an
            if (this.sgSil.CurrentValueId == 1)
                this.sgInterface.Enabled = false;
            else
            {
                // Releasing the interface lock follows the same offline and scanner rule as AddInitialisation.
                bool edit = !scannerParent && devData.GetVariable(InstanceDataNames.DeviceName).Status != InstanceVariables.InstanceDataStatusTypes.defaultData;
                this.sgInterface.Enabled = edit;
            }
        }

        public override void OnLanguageChanged(TextProvider dictionary)
        {
            base.OnLanguageChanged(dictionary);
            // Runs the base handler first, then rebuilds the page so that labels and list entries
            // are fetched again from the new dictionary.
            AddInitialisation();
        }

        public override void OnOnlineStateChanged()
        {
            AddInitialisation();
        }

        public override void OnParameterChanged()
        {
            AddInitialisation();
        }
        #endregion
	}
}
