/*
 * Lets the user pick one service record from a table and stores its full path in the
 * ServiceSupportServiceRecordList variable, where a later service request reads it.
 * AddInitialisation finds the start button and the record table among editFields by their Tag text
 * and hooks their events. The button starts recording through DoActions and disables the forward
 * button. When a ServiceRecordFinished callback arrives, the forward button is enabled again,
 * initialisation runs again and the last row is selected, so its path becomes the chosen record.
 * Leaving by back or cancel while the record is not activated sends a cancel action.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI {

    using System;
    using System.Windows.Forms;
    using System.IO;
    using ZALVAREN.EddDtmSuite.Runtime.GUI.GenericControls;
    /// <summary>
    /// page to choose users serviceRecord for attachment
    /// </summary>
    public partial class ServiceSupportAttachmentPage : ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All.genericPage {

        /// <summary>
        /// Method argument built with block 0 whose variables hold the chosen record path; it is
        /// replaced on every AddInitialisation.
        /// </summary>
        private DtmLibrary.DtmMethodArgument arg;
        /// <summary>
        /// Record table found during initialisation; it stays null until a control tagged
        /// ServiceRecordTable is found.
        /// </summary>
        private GenericTableControl table1;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ServiceSupportAttachmentPage() {
            InitializeComponent();
        }

        protected override bool AddInitialisation() {
            base.AddInitialisation();
            arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, 0, paramList);
            // Clears any earlier choice, so after a rerun nothing is attached until a row is
            // selected again.
            arg.Variables.GetVariable("ServiceSupportServiceRecordList").ValueStr = "";
            for (int nIndex = 0; nIndex < editFields.Length; nIndex++) {
                if (editFields[nIndex] != null) {
                    if (editFields[nIndex].Tag.ToString() == "ServiceRecordStart") {
                        sgControls.sgButton but = ((editFields[nIndex]) as sgControls.sgButton);
                        if (but != null) {
                            // Removing before adding keeps exactly one handler attached, since
                            // this method runs again after each finished record.
                            but.Click -= But_Click;
                            but.Click += But_Click;
                        }
                    }
                    if (editFields[nIndex].Tag.ToString() == "ServiceRecordTable") {
                        GenericControls.GenericTableControl but = ((editFields[nIndex]) as GenericControls.GenericTableControl);
                        if (but != null) {
                            but.SelectionChanged -= Table_SelectionChanged;
                            but.SelectionChanged += Table_SelectionChanged;
                            table1 = (GenericTableControl)editFields[nIndex];
                        }
                    }
                }
            }
            return true;
        }

        private void Table_SelectionChanged(int row) {
            String serviceRecordToAttach = "";
            if(table1?.SelectedIndex >= 0) {
                // Reads column 0 of the row passed in, not of SelectedIndex; the guard only checks
                // that some selection exists.
                serviceRecordToAttach = table1.GetTableValue(0, row);
            }
            // With no selection the name stays empty and Path.Combine returns the record folder
            // itself, e.g. "C:\Records" and "" give "C:\Records".
            string selectedPath = Path.Combine(arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath, serviceRecordToAttach);
            arg.Variables.GetVariable("ServiceSupportServiceRecordList").ValueStr = selectedPath;
        }

        private void But_Click(object sender, EventArgs e) {
            if (this.setEnableForwardButton != null) {
                // disable next button till finished
                setEnableForwardButton(false);
            }
            // The forward button stays disabled until CallbackMessage receives
            // ServiceRecordFinished.
            DoActions("StartServiceRecordSupport", "", blockNo);
        }

        /// <summary>
        /// Abort page
        /// </summary>
        /// <param name="info">back or cancel</param>
        /// <returns></returns>
        public override bool StartAsynchronousAction(string info) {
            // Only back and cancel are handled; any other info value does nothing.
            if ((info == "cancel") || (info == "back")) {
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase func = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                // Cancels the pending record only when the namespace's functions report it as not
                // activated.
                if(func.ServiceRecordNotActivated(arg)) {
                    DoActions("CancelServiceRecordSupport", "", blockNo);
                }
            }
            // Returns false in every case.
            return false;
        }

        /// <summary>
        /// Handles callback for this page
        /// </summary>
        /// <param name="messageType">type of message</param>
        /// <param name="messageData">content of message</param>
        public override string CallbackMessage(string messageType, object messageData) {

            DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
            if(messageType== "ServiceRecordFinished") {
                if(setEnableForwardButton != null) {
                    setEnableForwardButton(true);
                }
                // Running initialisation again clears the stored path and hooks the table again,
                // and SelectLastRow then picks the new record.
                AddInitialisation();
                SelectLastRow();
                return "1";
            }
            return "1";
        }

        private void SelectLastRow() {
            for (int nIndex = 0; nIndex < editFields.Length; nIndex++) {
                if (editFields[nIndex] != null) {
                    if (editFields[nIndex].Tag.ToString() == "ServiceRecordTable") {
                        GenericControls.GenericTableControl but = ((editFields[nIndex]) as GenericControls.GenericTableControl);
                        if (but != null) {
                            but.SelectionChanged -= Table_SelectionChanged;
                            but.SelectionChanged += Table_SelectionChanged;
                            table1 = (GenericTableControl)editFields[nIndex];
                            // Selects the last row, e.g. with 3 rows it selects row 2; the handler
                            // is then called directly with the same index so the stored path
                            // matches that row.
                            table1.Select(table1.TableItemsCount - 1);
                            Table_SelectionChanged(table1.TableItemsCount - 1);
                            table1.Focus();
                        }
                    }
                }
            }
        }
    }
}
