using System;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    /// <summary>
    /// MainView: assistants shown in place of the page, and the test and SIL print menu items.
    /// </summary>
    public partial class MainView : FdtControlBase, IHostInterface
    {
        #region assistants
        /// <summary>
        /// The hosts of the assistants; each knows its own assistant types and refuses the others
        /// (no navigator, Initialize false).
        /// </summary>
        private static readonly Type[] assistentHosts =
            { typeof(AssistentSensorControl), typeof(AssistentMetPrControl), typeof(AssistentProtracControl) };

        /// <summary>type of the running assistant, "" while none runs</summary>
        private string assistentType = "";

        /// <summary>
        /// Shows the assistant of the type in the page panel in place of the page; false when an
        /// assistant already runs or no host knows the type.
        /// </summary>
        private bool startAssistent(string type, int blockNo)
        {
            if (assistent != null)
                return false;
            foreach (Type hostType in assistentHosts)
            {
                Assistent2BaseControl host = (Assistent2BaseControl)Activator.CreateInstance(hostType);
                host.OnAction += assistent_OnAction;
                host.OnStartCommJob += assistent_OnStartCommJob;
                host.OnAssistentFinished += assistent_OnAssistentFinished;
                host.Host = this;
                // the device description's pages of the assistant see the view in assistant mode from the first one on
                assistent = host;
                assistentType = type;
                if (!host.Initialize(context, paramList, devData, devData, viewSettings, blockNo, dictionary, type, pgs, fdtAppId))
                {
                    assistent = null;
                    assistentType = "";
                    host.Dispose();
                    continue;
                }
                if (pageControl != null)
                    pageControl.Visible = false;
                host.Dock = DockStyle.Fill;
                panelPage.Controls.Add(host);
                host.BringToFront();
                return true;
            }
            return false;
        }

        private void assistent_OnAction(object sender, string requestId, string requestData, ref string resultData)
        {
            resultData = DoActions(requestId, requestData);
        }

        private void assistent_OnStartCommJob(object sender, JobRequestData rd, ref string resultData)
        {
            resultData = StartCommJob(rd) ? "1" : "0";
        }

        /// <summary>
        /// Back to the page: a finished assistant hands its data over to the dataset and, online,
        /// downloads it when the assistant asks for it.
        /// </summary>
        private void assistent_OnAssistentFinished(object sender, bool success, object result, AssiNavigator.DownloadRequestMode downloadRequest)
        {
            Control host = sender as Control;
            panelPage.Controls.Remove(host);
            assistent = null;
            assistentType = "";
            host.Dispose();
            if (pageControl != null)
                pageControl.Visible = true;

            if (!success)
                return;
            if (result is InstanceVariables)
                devData.Merge((InstanceVariables)result);
            OnParameterChanged(true);
            if (downloadRequest != AssiNavigator.DownloadRequestMode.no && connectionState == ConnectionStates.Online)
                startDownload(false);
        }
        #endregion

        #region trend pages
        /// <summary>
        /// The device trend pages show the trend read from the device, any other trend page the
        /// trend the DTM records, whose manager is made when its first page is shown.
        /// </summary>
        private void connectTrendPage(TrendPage page)
        {
            TrendManagerBase manager;
            if (page.Name == "GeraeteTrend" || page.Name == "DeviceTrend")
                manager = devTrendManager;
            else
            {
                if (dtmTrendManager == null)
                {
                    dtmTrendManager = new DtmTrendManager();
                    dtmTrendManager.Host = this;
                }
                manager = dtmTrendManager;
            }
            manager.SetEnv(devData, paramList, context, dictionary);
            page.InitializeTrendData(manager);
        }
        #endregion

        #region print and test menu
        /// <summary>
        /// The drop-down offers the SIL print and the tests only where the device's functions have
        /// them: the SIL documents are those of the P3 devices (lock record) and of the P4 setup.
        /// </summary>
        private void contextMenuPrint_Popup(object sender, EventArgs e)
        {
            DtmMethodsBase funcs = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = CreateDtmMethodArgument();
            menuItemPrintSil.Visible = context.Plattform == "P3" ? funcs is P3Functions : funcs is PulsP4Functions;
            menuItemExecuteDeviceTest.Visible = funcs.DeviceTestFunctionAvailable(arg);
            menuItemExecuteProofTest.Visible = funcs.SILProofTestFunctionAvailable(arg);
            menuItemExecuteWhgTest.Visible = funcs.WHGProofTestFunctionAvailable(arg);
            // the SIL/WHG proof test of the other families is a wizard of the description for the display
            // module (003 GenericWizard, named by DeviceTypeInfo.XCOM_UsedGenericWizardDefinition), which
            // nothing in the DTM loads or steps: only the point switches' assistant runs a proof test
            menuItemExecuteSilWhgTest.Visible = funcs.DeviceFunctionSilWhgTestFunctionAvailable(arg) && funcs is P3PointFunctions;
            menuItemPrintSeparator.Visible = menuItemExecuteDeviceTest.Visible || menuItemExecuteProofTest.Visible
                || menuItemExecuteWhgTest.Visible || menuItemExecuteSilWhgTest.Visible;
        }

        /// <summary>
        /// Documents the SIL settings: the locking record on P3 devices, the SIL setup otherwise.
        /// </summary>
        private void menuItemPrintSil_Click(object sender, EventArgs e)
        {
            CreateDocumentation(CreateDtmMethodArgument(), context.Plattform == "P3" ? "StartSilLockP3Assistent" : "StartSilLockP4SetupAssistent");
        }

        private void menuItemExecuteDeviceTest_Click(object sender, EventArgs e)
        {
            startAssistent("StartMetrologyAssistent", 0);
        }

        private void menuItemExecuteProofTest_Click(object sender, EventArgs e)
        {
            startAssistent("StartSilMetrologyAssistent", 0);
        }

        /// <summary>The proof test assistant; the device's approval mode makes it a WHG or SIL/WHG test.</summary>
        private void menuItemExecuteWhgTest_Click(object sender, EventArgs e)
        {
            startAssistent("StartProofAssistent", 0);
        }

        private void menuItemExecuteSilWhgTest_Click(object sender, EventArgs e)
        {
            startAssistent("StartProofAssistent", 0);
        }
        #endregion
    }
}
