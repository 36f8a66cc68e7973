/*
 * A start page with two views that share one spot: a setup panel (quick setup, manual operation,
 * maintenance) and a maintenance panel (diagnosis, service recording, hardware exchange, software
 * update, address change). addFdtAxInit sets up the page: it sets the texts, sets which buttons
 * are enabled from the communication state and the user, and picks pictures and hidden buttons by
 * device type. It then resets the page to the setup panel, and executionContextChanged runs it
 * again when communication or language changes. The maintenance button and the back button swap
 * the two panels and toggle close/back. Each maintenance-panel button shares its Click handler
 * with a matching context-menu item, which opens another FDT UI through FdtUiFunctions.ShowFdtUi
 * or a SequentialOpenUiRequest message.
 */
using System;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    public partial class FdtControlMainOperation : FdtControlSimpleSg
    {
        /// <summary>
        /// Funktion : "Constructor FdtControlMainOperation.cs"
        /// </summary>
        public FdtControlMainOperation()
        {
            // Builds the controls and wires the handlers; the layout also places the base class's
            // panelAction, panelParameter, statusBar1 and buttonClose.
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region public

        #endregion public

        #region protected

        /// <summary>
        /// Funktion : "addFdtAxInit"
        /// </summary>
        protected override bool addFdtAxInit()
        {
            initDevData();
            setInfo();
            initStatusBar();

            // Minimum size is 808 x 470 (670 - 200).
            this.MinimalSize = new System.Drawing.Size(808, 670 - 200);

            statusBar1.SetDtmState(this.context, this.dictionary, FdtControlBase.ConnectionStates.None);
            statusBar1.SetNamurIcon(DtmMethodsBase.StatusIconId.unvisible, this.dictionary);
            statusBar1.SetUserIcon(this.context, this.dictionary);
            statusBar1.SetDatasetStateIcon(this.devData, this.dictionary);
            statusBar1.SetDataSource(this.context, this.dictionary, ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls.StatusBarDb.DataSource.device, false, false);

            buttonClose.Text = dictionary.Text("13");
            sgLabelHeader.Label = dictionary.Text("txt_sId_120217_150458");
            buttonQuickSetup.Text = dictionary.Text("txt_sId_120217_145228");
            buttonEnhancedOp.Text = dictionary.Text("txt_sId_120217_145342");
            buttonMaintenance.Text = dictionary.Text("txt_sId_120217_145452");
            sgNoteQuickSetup.Label = dictionary.Text("txt_sId_120217_151443");
            sgNoteEnhancedOp.Label = dictionary.Text("txt_sId_120217_151956");
            sgNoteMaintenance.Label = dictionary.Text("txt_sId_120217_152240");
            buttonAddress.Text = dictionary.Text("txt_sId_120223_083119");
            buttonSwUpdate.Text = dictionary.Text("2180");
            buttonHwChange.Text = dictionary.Text("txt_sId_120223_083302");
            buttonService.Text = dictionary.Text("txt_sId_120223_083408");
            buttonDiagnose.Text = dictionary.Text("100");

            panelParameter.Enabled = true;

            // Zustand der Buttons aus dem Kommunikationszustand einstellen
            this.buttonQuickSetup.Enabled = context.CommunicationPossible;
            sgNoteQuickSetup.Enabled = context.CommunicationPossible;
            this.buttonMaintenance.Enabled = context.CommunicationPossible;
            sgNoteMaintenance.Enabled = context.CommunicationPossible;

            // Bilder abhängig vom Gerätetyp wählen
            DtmMethodsBase methods;
            methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // The device-type blocks below run in order, and later ones overwrite what earlier
            // ones set; a Bar device first gets the Flex/Puls/Bar pictures here, then its own
            // quick-setup picture and a visible hardware-exchange button further down.
            if (P3Functions.IsFlex(context.DeviceTypeId) || P3Functions.IsPuls(context.DeviceTypeId) || P3Functions.IsBar(context.DeviceTypeId))
            {
                // With ApprovalSil "1", quick setup and its note are hidden and the rest move up.
                // Manual operation goes to the former quick-setup slot (button 48, note 88), and
                // maintenance follows 128 lower (button 176, note 216). In the layout they stood
                // at 184/224 and 320/360.
                if (devData.GetVariable("ApprovalSil").ValueStr == "1")
                {
                    buttonQuickSetup.Visible = false;
                    sgNoteQuickSetup.Visible = false;
                    buttonEnhancedOp.Top = 48;
                    sgNoteEnhancedOp.Top = 88;
                    buttonMaintenance.Top = buttonEnhancedOp.Top + 128;
                    sgNoteMaintenance.Top = sgNoteEnhancedOp.Top + 128;
                }

                this.pictureBoxSetup.Image = Util.PictureGenerator.LoadPictureFile(
                                                        context.DtmPicturePath, @"Pages\PgFX_3x08x_QuickSetup.png");
                this.pictureBoxService.Image = Util.PictureGenerator.LoadPictureFile(
                                                        context.DtmPicturePath, @"Pages\PgXX_QuickSetup_Wartung.png");
            }

            // For Flex devices the hardware-exchange button is shown only if the device functions
            // report support; a missing device functions object would fail here.
            if (P3Functions.IsFlex(context.DeviceTypeId))
            {
                // Button Elektroniktausch ein-/ausblenden
                buttonHwChange.Visible = methods.HardwareExchangeSupported(context);
            }

            // A device that is Fmcw but neither Puls69 nor Puls64 keeps whatever setup picture was
            // set before.
            if (P3Functions.IsFmcw(context.DeviceTypeId))
            {
                if (P3Functions.IsPuls69(context.DeviceTypeId))
                    this.pictureBoxSetup.Image = Util.PictureGenerator.LoadPictureFile(
                                                    context.DtmPicturePath, @"Pages\PgPs_1x169_QuickSetup.png");
                if (P3Functions.IsPuls64(context.DeviceTypeId))
                    this.pictureBoxSetup.Image = Util.PictureGenerator.LoadPictureFile(
                                                    context.DtmPicturePath, @"Pages\PgPs_1x164_QuickSetup.png");
                this.pictureBoxService.Image = Util.PictureGenerator.LoadPictureFile(
                                                        context.DtmPicturePath, @"Pages\PgXX_QuickSetup_Wartung.png");

                // Button Elektroniktausch ein-/ausblenden
                buttonHwChange.Visible = methods.HardwareExchangeSupported(context);
            }

            if (P3Functions.IsBar(context.DeviceTypeId))
            {
                this.pictureBoxSetup.Image = Util.PictureGenerator.LoadPictureFile(
                                                    context.DtmPicturePath, @"Pages\PgBR_5xx8x_QuickSetup.png");
                this.pictureBoxService.Image = Util.PictureGenerator.LoadPictureFile(
                                                    context.DtmPicturePath, @"Pages\PgXX_QuickSetup_Wartung.png");
                buttonHwChange.Visible = true;
            }

            // Dis82 devices hide service recording and address change, force hardware exchange
            // visible and swap all three note texts; the vendor check that follows can still hide
            // hardware exchange.
            if (DtmMethodsBase.IsDis82(context.DeviceTypeId))
            {
                this.pictureBoxSetup.Image = Util.PictureGenerator.LoadPictureFile(
                                                    context.DtmPicturePath, @"Pages\PgDIS_QuickSetup.png");
                this.pictureBoxService.Image = Util.PictureGenerator.LoadPictureFile(
                                                    context.DtmPicturePath, @"Pages\PgXX_QuickSetup_Wartung.png");
                buttonService.Visible = false;
                buttonAddress.Visible = false;
                buttonHwChange.Visible = true;
                sgNoteQuickSetup.Label = dictionary.Text("txt_sId_140618_113101");
                sgNoteEnhancedOp.Label = dictionary.Text("Txt_sId_140710_150718");
                sgNoteMaintenance.Label = dictionary.Text("txt_sId_140618_113153");
            }

            // Vendor darf die Hardware ersetzen
            if (!context.DtmVendor.HardwareExchangeFunction)
                buttonHwChange.Visible = false;

            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            // Without a known bus type there is no address to change, so the address button is
            // hidden.
            if (zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.undefined) buttonAddress.Visible = false;

            // On platform "P3", the listed device type ids also hide the address button.
            if (this.context.Plattform  == "P3")
            {
                if (this.context.DeviceTypeId == "50180" || this.context.DeviceTypeId == "80180")
                {
                    this.buttonAddress.Visible = false;
                }
            }

            uint id;
            uint hashCode;
            // systemTag is passed in and then overwritten by the out parameter of the same call;
            // hashCode comes from the parent DTM and decides the software-update button below.
            string systemTag = ParentDtm.GetParentDtmSystemTag(context);
            ParentDtm.GetParentDtmDeviceTypeId(context, systemTag, out id, out hashCode, out systemTag);

            if (hashCode == 160765 || hashCode == 160766)
            {
                buttonSwUpdate.Visible = false;
            }

            // Every init, including a re-init after a context change, returns the view to the
            // setup panel with close shown and back hidden. It also moves back from its layout
            // position of 776 to Left 544.
            panelWartung.Visible = false;
            panelSetup.Visible = true;
            buttonBack.Left = 544;
            buttonBack.Visible = false;
            buttonClose.Visible = true;
            buttonBack.Text = dictionary.Text("5349");

            #region UserLevels

            // Operators lose quick setup and maintenance even when communication is possible;
            // their notes keep the communication-based state set above.
            switch (context.FdtUser)
            {
                case FdtTypes.FdtUsers.Operator:
                    buttonQuickSetup.Enabled = false;
                    buttonMaintenance.Enabled = false;
                    break;
                default:
                    break;
            }

            #endregion UserLevels

            return true;
        }

        protected override int addFdtAxPrepareToRelease()
        {
            // Returns the constant 1 without checking any state of this page.
            return 0x00000001;
        }
        
        /// <summary>
        /// Funktion : "serviceCallback wertet das Ergebnis des eCommJobProtocols/ServiceCallbackProtocols aus."
        /// </summary>
        protected override void serviceCallback(string messageType, string messageData)
        {
            if (messageType == "ServiceCallbackProgress") return;

            if (messageType == "ServiceCallback")
            {
                CommServiceResult progressResult = CommServiceResult.DeSerialize(messageData);

                if (progressResult == null) return;
                if (progressResult.JobType == CommJob.JobTypes.undefined.ToString()) return;
            }
        }

        /// <summary>
        /// Funktion : "executionContextChanged aktualisert Gui bei Änderung des Kontext"
        /// </summary>
        protected override void executionContextChanged(DtmContext oldContext)
        {
            // Only a change in communication availability or language triggers the full init
            // again. Going offline, for example, disables quick setup and maintenance and also
            // drops the user back from the maintenance panel to the setup panel.
            if (context.CommunicationPossible != oldContext.CommunicationPossible ||
                context.LanguageId != oldContext.LanguageId)
            {
                this.addFdtAxInit();
            }
        }

        #endregion protected

        #region private

        /// <summary>
        /// Shared by menuItem1 and buttonHwChange; opens the hardware-exchange UI.
        /// </summary>
        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            FdtUiFunctions.ShowFdtUi(DtmFunctions.FunctionID.zalvarenHwExchange, context);
        }

        /// <summary>
        /// Shared by menuItem2 and buttonSwUpdate.
        /// </summary>
        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            FdtUiFunctions.ShowFdtUi(DtmFunctions.FunctionID.zalvarenDeviceUpdate, context);
        }

        /// <summary>
        /// Shared by menuItem3 and buttonAddress.
        /// </summary>
        private void menuItem3_Click(object sender, System.EventArgs e)
        {
            FdtUiFunctions.ShowFdtUi(DtmFunctions.FunctionID.zalvarenChangeSlaveAddress, context);
        }

        /// <summary>
        /// Shared by menuItem4 and buttonService. It builds a request for the online parameterize
        /// UI with requestInfo "StartServiceRecording". It sends the request and asks for this UI
        /// to close only when communication is possible; offline the click does nothing.
        /// </summary>
        private void menuItem4_Click(object sender, System.EventArgs e)
        {
            System.Xml.XmlDocument xmlEntry = new System.Xml.XmlDocument();
            xmlEntry.LoadXml("<SequentialOpenUiRequest/>");
            xmlEntry.DocumentElement.SetAttribute("functionId", ((int)DtmFunctions.FunctionID.fdtOnlineParameterize).ToString());
            xmlEntry.DocumentElement.SetAttribute("requestInfo", "StartServiceRecording");

            if (context.CommunicationPossible)
            {
                sendMessageToBoString("SequentialOpenUiRequest", xmlEntry.OuterXml);
                closeUIRequest();
            }
        }

        /// <summary>
        /// Manual operation: requests the online parameterize UI when communication is possible,
        /// otherwise the offline one, and in both cases asks for this UI to close.
        /// </summary>
        private void button2_Click(object sender, System.EventArgs e)
        {
            System.Xml.XmlDocument xmlEntry = new System.Xml.XmlDocument();
            xmlEntry.LoadXml("<SequentialOpenUiRequest/>");
            xmlEntry.DocumentElement.SetAttribute("requestInfo", "");

            if (context.CommunicationPossible)
            {
                xmlEntry.DocumentElement.SetAttribute("functionId", ((int)DtmFunctions.FunctionID.fdtOnlineParameterize).ToString());
                sendMessageToBoString("SequentialOpenUiRequest", xmlEntry.OuterXml);
            }
            else
            {
                xmlEntry.DocumentElement.SetAttribute("functionId", ((int)DtmFunctions.FunctionID.fdtOfflineParameterize).ToString());
                sendMessageToBoString("SequentialOpenUiRequest", xmlEntry.OuterXml);
            }

            closeUIRequest();
        }

        /// <summary>
        /// Quick setup opens the commissioning assistant.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            FdtUiFunctions.ShowFdtUi(DtmFunctions.FunctionID.zalvarenCommissioningAssistant, context);
        }

        /// <summary>
        /// Both panels sit at the same location and size, so visibility alone decides which one
        /// shows; close gives way to back while the maintenance panel is up.
        /// </summary>
        private void button4_Click(object sender, System.EventArgs e)
        {
            panelWartung.Visible = true;
            panelSetup.Visible = false;
            buttonClose.Visible = false;
            buttonBack.Visible = true;
        }

        /// <summary>
        /// A right-click on the maintenance button shows the same actions as a context menu. The
        /// menu is placed at the click offset plus the button's Left/Top inside its panel; a
        /// left-click goes through button4_Click instead.
        /// </summary>
        private void button4_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                pStart = new System.Drawing.Point(e.X + buttonMaintenance.Left, e.Y + buttonMaintenance.Top);
                contextMenu1.Show(this, pStart);

            }
        }

        /// <summary>
        /// Reverses button4_Click, bringing back the setup panel and the close button.
        /// </summary>
        private void buttonBack_Click(object sender, System.EventArgs e)
        {
            buttonBack.Visible = false;
            panelWartung.Visible = false;
            panelSetup.Visible = true;
            buttonClose.Visible = true;
        }

        /// <summary>
        /// Shared by menuItem5 and buttonDiagnose; opens the diagnosis UI.
        /// </summary>
        private void menuItem5_Click(object sender, System.EventArgs e)
        {
            FdtUiFunctions.ShowFdtUi(DtmFunctions.FunctionID.fdtDiagnosis, context);
        }

        #endregion private
    }
}
