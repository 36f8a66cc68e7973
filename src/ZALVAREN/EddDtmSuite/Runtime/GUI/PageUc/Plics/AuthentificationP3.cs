/*
 * Provides a settings page that shows a device's Bluetooth access code and offers a button to
 * change it through an assistant. On initialisation the page loads its labels from the dictionary,
 * hides the Bluetooth selection list, draws the header picture and sends an uploadBlePin request.
 * The code arrives later through ServiceCallback, which fills the read-only text box when the job
 * type matches. When the selection list changes, it writes its selected id into the
 * BluetoothEnabled device variable and enables the change button only for a non-zero id. The list
 * is then recoloured from the variable's Modified flag, which updateStatus also applies whenever
 * the host reports parameter changes.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.sgControls;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Authentifizierungsmaske der Dienstemaske p3
    /// </summary>
    public class AuthentificationP3 : specialPagePict
    {
        /// <summary>
        /// ButtonPin
        /// </summary>
        private sgButton sgButtonPin;

        /// <summary>
        /// Ble List Authentification
        /// </summary>
        private sgDropdownList sgListBle;

        /// <summary>
        /// Zeigt den Bluetooth-Zugangscode
        /// </summary>
        private sgTextBox sgTextBoxBle;

        /// <summary>
        /// components
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// AuthentificationP3 Konstruktor
        /// </summary>
        public AuthentificationP3()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Bereinigen Sie alle verwendeten Ressourcen.
        /// </summary>
        /// <param name="disposing">Gibt true an, falls verwaltete Ressourcen gelöscht werden sollen; andernfalls false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            // The base page releases its own resources in both cases.
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Initialisieren der Komponente
        /// </summary>
        private void InitializeComponent()
        {
            this.sgListBle = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgTextBoxBle = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgButtonPin = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.panelParameter.SuspendLayout();
            this.panelParameter.Controls.Add(this.sgButtonPin);
            this.panelParameter.Controls.Add(this.sgTextBoxBle);
            this.panelParameter.Controls.Add(this.sgListBle);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(512, 272);
            this.pnlHd.Name = "pnlHd";
            this.lblHdInfo.Name = "lblHdInfo";
            this.lblHd.Name = "lblHd";
            this.panelPict.Name = "panelPict";
            this.pictureHeader.Name = "pictureHeader";

            // 
            // sgListBle
            // 
            this.sgListBle.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.sgListBle.CurrentValue = null;
            this.sgListBle.CurrentValueId = -1;
            this.sgListBle.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgListBle.HelpLink = null;
            this.sgListBle.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indentation1;
            this.sgListBle.Label = "authentifizierung über bluetooth";
            this.sgListBle.Location = new System.Drawing.Point(8, 24);
            this.sgListBle.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgListBle.MeasValueStatusSymbolInfo = "";
            this.sgListBle.Name = "sgListBle";
            this.sgListBle.Size = new System.Drawing.Size(520, 24);
            this.sgListBle.Sorted = false;
            this.sgListBle.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgListBle.TabIndex = 0;
            this.sgListBle.ToolTip = null;
            this.sgListBle.ToolTipStatus = null;
            this.sgListBle.ValueChanged += new System.EventHandler(this.sgListBle_ValueChanged);

            // 
            // sgTextBoxBle
            // 
            this.sgTextBoxBle.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.sgTextBoxBle.CurrentUnit = "";
            this.sgTextBoxBle.CurrentValue = null;
            this.sgTextBoxBle.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxBle.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Ganzzahl;
            this.sgTextBoxBle.FormatInfo = 0;
            this.sgTextBoxBle.HelpLink = null;
            this.sgTextBoxBle.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indentation1;
            this.sgTextBoxBle.Label = "bluetooth-zugangscode";
            this.sgTextBoxBle.Location = new System.Drawing.Point(8, 56);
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
            this.sgButtonPin.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.sgButtonPin.ButtonText = "ändern";
            this.sgButtonPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgButtonPin.HelpLink = null;
            this.sgButtonPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.FullSize;
            this.sgButtonPin.Label = null;
            this.sgButtonPin.Location = new System.Drawing.Point(8, 88);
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
            // AuthentificationP3
            // 
            this.Name = "AuthentificationP3";
            this.Size = new System.Drawing.Size(512, 496);
            this.panelParameter.ResumeLayout(false);
        }

        #endregion Vom Komponenten-Designer generierter Code

        /// <summary>
        /// AddInitialisation
        /// </summary>
        /// <returns>Initialisierung</returns>
        protected override bool AddInitialisation()
        {
            // Minimum size of the page
            this.MinimalSize = new Size(500, 450);

            // Set header
            this.SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));

            // Set help IDs
            setHelpId(this.Controls);

            // Set label
            sgListBle.Label = dictionary.Text("Talvin_sId_160830_091637");

            // Set ble label
            sgTextBoxBle.Label = dictionary.Text("Talvin_sId_160830_133948");

            // Set button label
            sgButtonPin.ButtonText = dictionary.Text("Talvin_sId_160920_071239");

            // Invisible block ble item
            sgListBle.Visible = false;

            // Show information
            showInfo();

            // Doaction
            string strReq = "<req mode=\"uploadBlePin\"/>";
            // The code is not read from this call; ServiceCallback receives the authentificationP3
            // job result and fills sgTextBoxBle.
            DoActions("authentificationP3", strReq);

            // The page reports itself initialised once the request is issued, and the code box
            // stays empty until the callback delivers a value.
            return true;
        }

        /// <summary>
        /// Show authentification picture
        /// </summary>
        private void showInfo()
        {
            // Create the DTM method argument to form the context and pictgen var id
            DtmMethodArgument Arg = new DtmMethodArgument(this.devData, this.context, this.dictionary);

            // Create the picture generator
            this.pictGen = Util.PictureGenerator.GetPictureGenerator("PictureGeneratorAuthentification");
            // Bitmaps are loaded from the Bitmaps folder under the DTM path, and the variables and
            // context come from the argument built above.
            this.pictGen.Initialize(Arg.Context.DtmPath + "\\Bitmaps\\", this.viewSettings, Arg.Variables, 0, Arg.Dictionary, Arg.Context);
            // The generated image becomes the page header picture.
            this.pictureHeader.Image = this.pictGen.GetPicture(string.Empty);
        }

        /// <summary>
        /// Callback function
        /// </summary>
        /// <param name="messageType">message type</param>
        /// <param name="messageData">message data</param>
        /// <returns> return value as string </returns>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            // Only messages of type ServiceCallback are handled, and any other type falls through
            // to the fixed return value.
            if (messageType == "ServiceCallback")
            {
                CommServiceResult jobInfo = messageData;
                if (jobInfo != null)
                {
                    // Results of other jobs are ignored, so only the authentificationP3 request
                    // sent in AddInitialisation updates this page.
                    if (jobInfo.JobType == ZALVAREN.EddDtmSuite.Runtime.CommJob.JobTypes.authentificationP3.ToString())
                    {
                        // SpecificData is expected to carry a CsrAuthentification holding the
                        // received code.
                        CsrAuthentification csrAuthentificationP3 = jobInfo.SpecificData as CsrAuthentification;

                        // Return the ble pin
                        if (csrAuthentificationP3.PwBle != string.Empty)
                        {
                            // An empty code leaves the previous box content in place rather than
                            // clearing it.
                            sgTextBoxBle.CurrentValue = csrAuthentificationP3.PwBle;
                        }
                    }
                }
            }

            // The same string is returned whether or not the message was used.
            return "1";
        }

        /// <summary>
        /// Parameter changes after action => update status
        /// </summary>
        public override void OnParameterChanged()
        {
            // Re-reads the BluetoothEnabled Modified flag so the list's highlighting follows
            // changes made elsewhere.
            this.updateStatus();
        }

        /// <summary>
        /// Parameter changes after action => update status
        /// </summary>
        public override void OnParameterStatusChanged()
        {
            // Update colors
            this.updateStatus();
        }

        /// <summary>
        /// Handles the Click event of the sgButtonPin control.
        /// </summary>
        /// <param name="sender">Der Sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void sgButtonPin_Click(object sender, System.EventArgs e)
        {
            // Start pin assistent flow
            DoActions("StartAssistent", "StartAuthentificationBlePinP3Assistent", 1);
        }

        /// <summary>
        /// Handles the ValueChanged event of the sgListBle control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void sgListBle_ValueChanged(object sender, System.EventArgs e)
        {
            // Set bluetooth enabled value
            devData.GetVariable("BluetoothEnabled").ValueInt = this.sgListBle.CurrentValueId;
            // Flags the newly stored value as an offline change to the device data.
            devData.GetVariable("BluetoothEnabled").SetOfflineChanged();

            // If no bluetooth selected disable ble Pin
            if (sgListBle.CurrentValueId == 0)
            {
                // A selected id of 0 disables the change button, and any other id enables it.
                sgButtonPin.Enabled = false;
            }
            else
            {
                sgButtonPin.Enabled = true;
            }

            // Update status
            this.updateStatus();

            // The base page is notified only after the variable, the button and the highlighting
            // have been updated.
            base.OnParameterChanged(false);
        }

        /// <summary>
        /// Update status
        /// </summary>
        private void updateStatus()
        {
            // Highlight Panel
            if (devData.GetVariable("BluetoothEnabled").Modified == 1)
            {
                // A Modified value of exactly 1 marks the list as changed, and any other value
                // shows it as normal.
                this.sgListBle.State = ZALVAREN.EddDtmSuite.sgControls.State.DataModified;
            }
            else
            {
                this.sgListBle.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            }
        }
    }
}
