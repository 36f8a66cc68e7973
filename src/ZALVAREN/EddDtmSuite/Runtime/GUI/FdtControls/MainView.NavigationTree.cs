using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    /// <summary>
    /// MainView: navigation tree, page area, information area and the host members the pages use.
    /// </summary>
    public partial class MainView : FdtControlBase, IHostInterface
    {
        private ViewSettings viewSettings = new ViewSettings();

        #region start
        /// <summary>
        /// Reads the dataset and the device description, fills tree, header and status bar and
        /// shows the first page. Online functions (diagnosis, observe, online parameterization)
        /// first identify the device; the result arrives in serviceCallback.
        /// </summary>
        protected override bool addFdtAxInit()
        {
            devData = InstanceVariables.DeSerialize(sendMessageToBoString("GetOfflineData", ""));
            paramList = VariableHandling.LoadParameterData(context.DeviceTypeId, context);
            transactionsList = VariableHandling.LoadTransactionData(context.DeviceTypeId, context);
            pgs = VariableHandling.LoadNavigationPages(context.DeviceTypeId, context);
            tree = VariableHandling.LoadNavigationNodesTree(context.DeviceTypeId, context);
            dynValues = new DynamicValueManager(fdtInvokeId);
            DtmMethodsBase funcs = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            if (funcs.EchoCurveAvailable(context.DeviceTypeId))
            {
                echoManager = new EchoManager();
                echoManager.SetEnv(devData, context, dictionary);
                echoManager.Host = this;
                echoManager.NewEchoData += (sender, shot) => (pageControl as PageUc.Plics.EchoDataPage)?.NewEchoData(shot);
            }
            // the curves stored in a P3 sensor, loaded beside its live curves after the upload
            P3Functions p3 = funcs as P3Functions;
            if (p3 != null && p3.EchoCurveStorageAvailable(CreateDtmMethodArgument()))
            {
                echoManagerStorage = new EchoManager();
                echoManagerStorage.SetEnv(devData, context, dictionary);
                echoManagerStorage.Host = this;
                echoManagerStorage.Mode = EchoManager.Modes.Storage;
            }
            if (funcs.ImpedanceCurveAvailable(CreateDtmMethodArgument()))
            {
                impedanceCurveManager = new ImpedanceCurveManager();
                impedanceCurveManager.SetEnv(devData, context, dictionary);
                impedanceCurveManager.Host = this;
            }
            // the device trend's manager takes the measured values from the start: the trend is read from a device that sent them
            if (pgs != null && (pgs.getPageByName("GeraeteTrend") != null || pgs.getPageByName("DeviceTrend") != null))
                devTrendManager = new DeviceTrendManager(context.Plattform == "P3" || context.FunctionNameSpace == "protrac");
            // The request this view was opened with (e.g. StartServiceRecording), read once.
            guiStartInfo = sendMessageToBoString("OpenUiRequestInfo", "") ?? "";

            statusBar1.Initialize(context);
            panelHeader.Initialize(dictionary, context, devData);
            connectionState = ConnectionStates.Offline;
            state = GuiStates.running;
            buildTree(false);
            setInfo();
            setLockMode();
            setToolbar();
            updateStatusBar();
            if (treeView1.Nodes.Count > 0)
                treeView1.SelectedNode = treeView1.Nodes[0];

            if (fdtAppId == 6 || fdtAppId == 9 || fdtAppId == 12)
            {
                if (startCommJob(CommJob.JobTypes.ident))
                    state = GuiStates.identification;
                else
                    context.SpecificFunctionContext.OnError(dictionary.Text("tom_sId_3"));
                setLockMode();
            }
            // the hardware exchange function shows its assistant in place of the pages
            if (fdtAppId == (int)FdtInterface.DtmFunctions.FunctionID.zalvarenHwExchange)
                startAssistent("StartHwExchangeAssistent", 0);
            // the setup assistant function shows the setup assistant in place of the pages
            if (fdtAppId == (int)FdtInterface.DtmFunctions.FunctionID.zalvarenCommissioningAssistant)
                startAssistent("StartSetupAssistent", 0);
            return true;
        }
        #endregion

        #region navigation tree
        /// <summary>
        /// Builds the navigation tree from the device description's Navigation. Returns true when
        /// the tree was rebuilt, false when the visible nodes stayed the same (only the changed
        /// marks are refreshed then). keepState keeps the expanded nodes and the selection.
        /// </summary>
        private bool buildTree(bool keepState)
        {
            if (tree == null || pgs == null)
                return false;

            ArrayList nodes = new ArrayList();
            addTreeNodes(tree.Items, nodes, -1, -1, -1);

            if (keepState && sameTree(nodes, treeView1.Nodes))
            {
                setTreeChangedInfo();
                return false;
            }

            TreeState treeState = keepState ? new TreeState(treeView1) : null;
            string selectedId = null;
            if (keepState && treeView1.SelectedNode != null)
                selectedId = (treeView1.SelectedNode.Tag as treeNodeInfo).Id;

            treeNodeEventEnabled = false;
            treeView1.BeginUpdate();
            treeView1.Nodes.Clear();
            treeView1.Nodes.AddRange((TreeNode[])nodes.ToArray(typeof(TreeNode)));
            if (treeState != null)
                treeState.SetNodes(treeView1);
            if (selectedId != null)
                treeView1.SelectedNode = getTreeNodeById(selectedId, treeView1.Nodes);
            treeView1.EndUpdate();
            treeNodeEventEnabled = true;

            setTreeChangedInfo();
            return true;
        }

        private void addTreeNodes(TreenodeCollection tnc, IList parentNodes, int blockNo, int indexNo, int parentBlockNo)
        {
            DtmMethodsBase fl = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            for (int i = 0; i < tnc.Count; i++)
            {
                if (tnc[i].ArrayDef == null)
                {
                    addTreeNode(tnc[i], parentNodes, blockNo, indexNo, parentBlockNo);
                }
                else if (tnc[i].ArrayDef.MaxBlockCountRefVariable.StartsWith("$"))
                {
                    // The namespace functions give the count; the loop index is block and index number.
                    int count = fl.BlockArrayNodeCount(tnc[i].ArrayDef.MaxBlockCountRefVariable, context, devData);
                    for (int blockCount = 0; blockCount < count; blockCount++)
                    {
                        if (fl.BlockArrayNodeFilter(blockCount, tnc[i].ArrayDef.BlockType, tnc[i].ArrayDef.BlockPhys, devData, parentBlockNo, context))
                            addTreeNode(tnc[i], parentNodes, blockCount, blockCount, parentBlockNo);
                    }
                }
                else
                {
                    // The count is read from a device variable; indexes run from 1.
                    int count = DtmMethodsBase.IntParse(devData.GetVariable(tnc[i].ArrayDef.MaxBlockCountRefVariable).ValueStr);
                    for (int j = 1; j <= count; j++)
                    {
                        int blockNumber = fl.BlockNoFromItemNo(j, tnc[i].ArrayDef.BlockType, tnc[i].ArrayDef.BlockPhys, context.DeviceTypeId);
                        if (fl.BlockArrayNodeFilter(blockNumber, tnc[i].ArrayDef.BlockType, tnc[i].ArrayDef.BlockPhys, devData, parentBlockNo, context))
                            addTreeNode(tnc[i], parentNodes, blockNumber, j, parentBlockNo);
                    }
                }
            }
        }

        private void addTreeNode(Treenode tn, IList parentNodes, int blockNo, int indexNo, int parentBlockNo)
        {
            bool visible = context.CheckUserLevel(tn.DtmUser);
            ElementProperty ep = tn.PropertyList.GetItemByName("Visible");
            if (ep != null)
            {
                object v = ep.GetValue(context, devData, dictionary, "", blockNo, paramList);
                if (v != null)
                    visible = visible && (bool)v;
            }
            // A node is shown only where the description allows it: online or offline.
            if (connectionState == ConnectionStates.Online ? !tn.UsedOnline : !tn.UsedOffline)
                visible = false;
            if (!visible || pgs.getPageByName(tn.PageName) == null)
                return;

            string caption;
            ep = tn.PropertyList.GetItemByName("Label");
            if (ep == null)
                caption = dictionary.Text(tn.LabelId);
            else
                caption = (string)ep.GetValue(context, devData, dictionary, "", blockNo, paramList);

            if (tn.ArrayDef != null && tn.ArrayDef.BlockType == "FB")
                parentBlockNo = blockNo;

            TreeNode node = new TreeNode(caption);
            node.Tag = tn.ArrayDef != null
                ? new treeNodeInfo(tn.Name, tn.PageName, indexNo, blockNo)
                : new treeNodeInfo(tn.Name, tn.PageName, indexNo < 0 ? 0 : indexNo, blockNo < 0 ? 0 : blockNo);
            addTreeNodes(tn.Items, node.Nodes, blockNo, indexNo, parentBlockNo);
            parentNodes.Add(node);
        }

        /// <summary>
        /// True when the new nodes have the same ids and captions in the same order as the tree.
        /// </summary>
        private bool sameTree(IList nodes, TreeNodeCollection current)
        {
            if (nodes.Count != current.Count)
                return false;
            for (int i = 0; i < nodes.Count; i++)
            {
                TreeNode n = (TreeNode)nodes[i];
                if ((n.Tag as treeNodeInfo).Id != (current[i].Tag as treeNodeInfo).Id || n.Text != current[i].Text)
                    return false;
                if (!sameTree(n.Nodes, current[i].Nodes))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Marks every node whose page, or a page below it, holds modified or invalid values:
        /// modified in bold, invalid in red.
        /// </summary>
        private void setTreeChangedInfo()
        {
            foreach (TreeNode node in treeView1.Nodes)
                setNodeChangedInfo(node);
        }

        private treeNodeInfo.ParameterState setNodeChangedInfo(TreeNode node)
        {
            treeNodeInfo info = node.Tag as treeNodeInfo;
            info.ParameterModified = pageParameterState(info);
            info.ChildModified = treeNodeInfo.ParameterState.unchanged;
            foreach (TreeNode child in node.Nodes)
                info.ChildModified = higherState(info.ChildModified, setNodeChangedInfo(child));

            treeNodeInfo.ParameterState all = higherState(info.ParameterModified, info.ChildModified);
            node.ForeColor = all == treeNodeInfo.ParameterState.invalid ? Color.Red : treeView1.ForeColor;
            node.NodeFont = all == treeNodeInfo.ParameterState.unchanged ? null : new Font(treeView1.Font, FontStyle.Bold);
            return all;
        }

        private treeNodeInfo.ParameterState pageParameterState(treeNodeInfo info)
        {
            treeNodeInfo.ParameterState result = treeNodeInfo.ParameterState.unchanged;
            Page page = pgs.getPageByName(info.PageName);
            if (page == null)
                return result;
            foreach (PageElement element in page.PageElements)
            {
                InstanceVariable iv = info.IsBlock
                    ? devData.GetVariable(element.ID, null, info.BlockNo)
                    : devData.GetVariable(element.ID);
                if (iv == null)
                    continue;
                if (iv.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    return treeNodeInfo.ParameterState.invalid;
                if (iv.Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                    result = treeNodeInfo.ParameterState.modified;
            }
            return result;
        }

        private static treeNodeInfo.ParameterState higherState(treeNodeInfo.ParameterState a, treeNodeInfo.ParameterState b)
        {
            return (int)a >= (int)b ? a : b;
        }

        /// <summary>
        /// First node (depth first) showing the given page, or null.
        /// </summary>
        private TreeNode getSubTreeNodeByTag(string pageName, TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if ((node.Tag as treeNodeInfo).PageName == pageName)
                    return node;
                TreeNode found = getSubTreeNodeByTag(pageName, node.Nodes);
                if (found != null)
                    return found;
            }
            return null;
        }

        private TreeNode getTreeNodeById(string id, TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if ((node.Tag as treeNodeInfo).Id == id)
                    return node;
                TreeNode found = getTreeNodeById(id, node.Nodes);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Filling the tree selects nodes too; only a selection by the user opens a page.
            if (!treeNodeEventEnabled || e.Node == null)
                return;
            treeNodeInfo info = e.Node.Tag as treeNodeInfo;
            showPage(info.PageName, info.BlockNo);
        }

        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 1;
            e.Node.SelectedImageIndex = 1;
        }

        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 0;
            e.Node.SelectedImageIndex = 0;
        }
        #endregion

        #region page area
        private bool showPage(string pageName)
        {
            return showPage(pageName, 0);
        }

        /// <summary>
        /// Replaces the shown page: a generic page for a description page marked GenericPage, the
        /// special page of the same name for any other. Returns false when the page is unknown or
        /// does not initialise.
        /// </summary>
        private bool showPage(string pageName, int blockNo)
        {
            Page page = pgs == null ? null : pgs.getPageByName(pageName);
            if (page == null)
                return false;

            UserControl newPage = createPageControl(page);
            if (newPage == null)
                return false;

            bPageInitRuns = true;
            try
            {
                if (pageControl != null)
                {
                    (pageControl as IPageInterface).Release();
                    panelPage.Controls.Remove(pageControl);
                    oldPageControl = pageControl;
                    pageControl = null;
                    oldPageControl.Dispose();
                }

                newPage.Dock = DockStyle.Fill;
                panelPage.Controls.Add(newPage);
                // a special page may show the pages below its node (a diagnosis group)
                if (newPage is PageUc.SpecialPage)
                {
                    ((PageUc.SpecialPage)newPage).SetTreeNodes(tree);
                    ((PageUc.SpecialPage)newPage).SetPages(pgs);
                }
                if (!(newPage as IPageInterface).InitPage(context, paramList, page, this, devData, viewSettings, blockNo, dictionary))
                {
                    panelPage.Controls.Remove(newPage);
                    newPage.Dispose();
                    currentPage = null;
                    return false;
                }
                pageControl = newPage;
                currentPage = page;
                if (newPage is TrendPage)
                    connectTrendPage((TrendPage)newPage);
                if (newPage is PageUc.Plics.echoPage)
                    ((PageUc.Plics.echoPage)newPage).InitializeEchoData(echoManager);
                if (newPage is PageUc.Plics.EchoDataPage)
                    ((PageUc.Plics.EchoDataPage)newPage).InitializeEchoData(echoManager);
                if (newPage is PageUc.Plics.EchoCurveStoragePageP3)
                    ((PageUc.Plics.EchoCurveStoragePageP3)newPage).InitializeEchoData(echoManagerStorage);
                if (newPage is PageUc.Plics.ImpedanceCurve)
                    ((PageUc.Plics.ImpedanceCurve)newPage).InitializeImpedanceData(impedanceCurveManager);
            }
            finally
            {
                bPageInitRuns = false;
            }
            setLockMode();
            return true;
        }

        private UserControl createPageControl(Page page)
        {
            if (page.GenericPage)
                return new genericPage();
            if (page.Name == "GeraeteTrend" || page.Name == "DeviceTrend")
                return new TrendPage();
            // the class of the page's name, else of its name with "Page" (the names the functions and jobs know, e.g.
            // InputStandardize, VaporCompRefPuls), else without its number (a page of one of several ranges, DisplayArea1 ... 4);
            // the summation inputs and those of the norm compensation share one class
            string name = page.Name == "InputSummation" || page.Name == "InputNormCompensation" ? "SummationInputsPage" : page.Name;
            Type[] types = typeof(MainView).Assembly.GetTypes();
            foreach (string className in new[] { name, name + "Page", name.TrimEnd("0123456789".ToCharArray()) })
                foreach (Type t in types)
                {
                    if (t.Name == className && !t.IsAbstract && typeof(UserControl).IsAssignableFrom(t)
                        && typeof(IPageInterface).IsAssignableFrom(t))
                        return (UserControl)Activator.CreateInstance(t);
                }
            return null;
        }
        #endregion

        #region information area, status bar, lock
        /// <summary>
        /// Fills the header and the information area from the device data.
        /// </summary>
        private void setInfo()
        {
            panelHeader.InfoRow1 = variableText("DeviceName");
            panelHeader.InfoRow2 = dictionary.Text(context.DeviceTypeDescriptionTextId);
            panelHeader.InfoRow3 = variableText("DeviceTag");
            labelSnr.Text = variableText("Serialnumber");
            labelVersion.Text = variableText("FirmwareVersion");
            disSerNumber.Text = dictionary.Text("1099");
            disVersion.Text = dictionary.Text("2223");
        }

        private string variableText(string name)
        {
            InstanceVariable iv = devData.GetVariable(name);
            return iv == null ? "" : iv.ValueStr;
        }

        private void updateStatusBar()
        {
            StatusBarDb.DataSource source = StatusBarDb.DataSource.database;
            if (connectionState == ConnectionStates.Online)
                source = context.SynchronizedModeActive ? StatusBarDb.DataSource.synchronized : StatusBarDb.DataSource.device;

            statusBar1.SetDtmState(context, dictionary, connectionState);
            statusBar1.SetNamurIcon(namurStatusId, dictionary);
            statusBar1.SetUserIcon(context, dictionary);
            statusBar1.SetDatasetStateIcon(devData, dictionary);
            statusBar1.SetDataSource(context, dictionary, source, !context.FdtLock, !context.DeviceUnLocked);
        }

        /// <summary>
        /// Locks the page while the view is not running, a job is pending, the DTM does not hold
        /// the frame's lock of the data set (FdtLock), another window shows the same device or the
        /// connected device is locked.
        /// </summary>
        private void setLockMode()
        {
            bool deviceLocked = connectionState == ConnectionStates.Online && !context.DeviceUnLocked;
            bool locked = state != GuiStates.running || pendingCommJob != null || !context.FdtLock
                          || lockedByDuplicateGui || deviceLocked;

            if (pageControl != null)
                (pageControl as IPageInterface).Lock = locked;
            cmdApply.Enabled = !locked;
            cmdOK.Enabled = !locked;
            cmdUnlock.Visible = deviceLocked;
            panelSilLock.Visible = deviceLocked;
        }
        /// <summary>
        /// The business object's context changed (e.g. it got or lost the data set lock).
        /// </summary>
        protected override void executionContextChanged(DtmContext oldContext)
        {
            setLockMode();
            updateStatusBar();
        }
        #endregion

        #region host members
        public InstanceVariables GetOnlineDeviceData()
        {
            return InstanceVariables.DeSerialize(sendMessageToBoString("GetOnlineData", ""));
        }

        public bool AssistantMode()
        {
            return assistent != null;
        }

        public string AssistantType()
        {
            return assistentType;
        }

        public void OnMinimalSizeChanged()
        {
            if (pageControl != null)
                panelPage.AutoScrollMinSize = (pageControl as IPageInterface).MinimalSize;
        }

        /// <summary>
        /// Hands a job to the business object; only its answer "1" means accepted. An accepted job
        /// that blocks the GUI stays pending (and the page locked) until its result comes back.
        /// </summary>
        public bool StartCommJob(JobRequestData rd)
        {
            rd.GuiId = this.fdtInvokeId;
            if (sendMessageToBoString("NewCommJob", rd.Serialize()) != "1")
                return false;
            if (rd.BlockingGui)
            {
                pendingCommJob = rd;
                setLockMode();
            }
            return true;
        }

        private bool startCommJob(CommJob.JobTypes jobType)
        {
            JobRequestData rd = new JobRequestData();
            rd.JobType = jobType;
            rd.BlockingGui = true;
            return StartCommJob(rd);
        }
        #endregion
    }
}
