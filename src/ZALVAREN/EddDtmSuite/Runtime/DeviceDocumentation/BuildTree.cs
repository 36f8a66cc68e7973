/*
 * Builds the XML document that describes a device for printed documentation, by walking a tree of
 * navigation nodes and turning each visible page into a "Page" element holding "Parameter"
 * elements. AddNodes and AddNode recurse through the tree and expand block arrays into one node
 * per block. AddParameter renders one page's elements, or hands the page to SpecialPages. Before
 * any of this runs, the static SpecialPages and VariablesAccess environments are set from the same
 * inputs. The finished SXmlElement tree is serialized and loaded into an FdtXmlDocument, which
 * XmlTree returns, or null if loading failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using ZALVAREN.Documentation.Contracts.Enums;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// Holds the inputs for one documentation build. Use it in one of two ways: the full
    /// constructor builds at once, or the parameterless constructor is followed by setting
    /// properties and calling SetEnv. Only the SetEnv path adds the aggregated overview pages.
    /// </summary>
    public class BuildTree
    {
        /// <summary>
        /// Backing store for XmlTree. It stays null until a build finishes, and it is reset to null
        /// whenever parsing the generated XML fails or throws.
        /// </summary>
        FdtXmlDocument xmlDocument;

        public PrintSelection PrintingSelection { get; set; }

        /// <summary>
        /// Passed unchanged to SpecialPages.BuildSpecialPage. The BuildXmlTree overloads that take
        /// no time callback leave it null.
        /// </summary>
        public LocalTimeEvents.UtcToLocalTimeEvent SetUtcToLocalTime { get; set; } = null;

        /// <summary>
        /// Running counter that makes label element names unique across the whole build. It is not
        /// reset per page, so the third label anywhere in the document gets the suffix "_002".
        /// </summary>
        public int iLabelIndex { get; set; }

        public Pages Pages { get; set; }
        public Treenodes Tree { get; set; }
        public DtmContext Context { get; set; }

        public InstanceVariables DevData { get; set; }
        public Text.TextProvider Dictionary { get; set; }

        public Parameters ParamList { get; set; }
        public Transactions TransactionsList { get; set; }
        public EventListLabels Labels { get; set; }
        public SelectionLists Enums { get; set; }

        /// <summary>
        /// optional benötigt für die Darstellung eingebetteter Bilder in HTML-Seiten
        /// </summary>
        public Func<PictureType, object, string> PictureGenerator { get; set; }    

        /// <summary>
        /// Passed unchanged to every SpecialPages.BuildSpecialPage call made from AddParameter. The
        /// overloads without a child list pass an empty string.
        /// </summary>
        public string sChildList { get; set; }

        /// <summary>
        /// Collects, one per line, the IDs of generic parameters whose data was not synchronized.
        /// When a build ends with a non-empty list, it is written to the debug output.
        /// </summary>
        public string sNotSyncPara { get; set; } = "";


        /// <summary>
        /// BuildXmlTree
        /// </summary>
        /// <param name="devData"></param>
        /// <param name="paramList"></param>
        /// <param name="transactionsList"></param>
        /// <param name="dictionary"></param>
        /// <param name="user">zum Ermitteln von DD-Image und Parameterliste im Hintergrund</param>
        /// <param name="pgs"></param>
        /// <param name="tree"></param>
        /// <param name="labels"></param>
        /// <param name="enums"></param>
        /// <returns></returns>
        public static FdtXmlDocument BuildXmlTree(InstanceVariables devData, Parameters paramList, Transactions transactionsList, DtmContext context,
            Text.TextProvider dictionary, DtmContext.DtmUsers user, Pages pgs, Treenodes tree, EventListLabels labels, SelectionLists enums)
        {

            // Forwards with an empty child list to the overload that switches the active user.
            return BuildXmlTree(devData, paramList, transactionsList, context, dictionary, user, "", pgs, tree, labels, enums);
        }


        public static FdtXmlDocument BuildXmlTree(InstanceVariables devData, Parameters paramList, Transactions transactionsList, DtmContext context,
                        Text.TextProvider dictionary, DtmContext.DtmUsers user, string sChildList, Pages pgs, Treenodes tree, EventListLabels labels, SelectionLists enums)
        {

            FdtXmlDocument ret;

            // The build reads user levels from the context, so the requested user is set for the
            // duration of the build. The caller's user is restored once the document has been
            // taken.
            DtmContext.DtmUsers origUser = context.DtmUser;
            context.DtmUser = user;

            BuildTree bt = new BuildTree(devData, paramList, transactionsList, context, dictionary, sChildList, null, pgs, tree, labels, enums, PrintSelection.Default, null);
            ret = bt.XmlTree;
            // Restores the user saved before the build, so the caller's context is left as it was.
            context.DtmUser = origUser;
            return ret;
        }

        public static FdtXmlDocument BuildXmlTree(InstanceVariables devData, Parameters paramList, Transactions transactionsList, DtmContext context,
            Text.TextProvider dictionary, Pages pgs, Treenodes tree, EventListLabels labels, SelectionLists enums,
            Func<PictureType, object, string> pictureGenerator = null)
        {
            // Forwards with an empty child list. The picture generator stays optional.
            return BuildXmlTree(devData, paramList, transactionsList, context, dictionary, "", pgs, tree, labels, enums, pictureGenerator);
        }

        public static FdtXmlDocument BuildXmlTree(InstanceVariables devData, Parameters paramList, Transactions transactionsList, DtmContext context,
            Text.TextProvider dictionary, string sChildList, Pages pgs, Treenodes tree, EventListLabels labels, SelectionLists enums,
            Func<PictureType, object, string> pictureGenerator)
        {
            // The time callback is null and the selection is PrintSelection.Default. All work
            // happens inside the constructor, so the document is ready once it returns.
            BuildTree bt = new BuildTree(devData, paramList, transactionsList, context, dictionary, sChildList, null, pgs, tree, labels, enums, PrintSelection.Default, pictureGenerator);
            FdtXmlDocument ret = bt.XmlTree;
            return ret;
        }

        public static FdtXmlDocument BuildXmlTree(InstanceVariables devData, Parameters paramList, Transactions transactionsList, DtmContext context, Text.TextProvider dictionary, LocalTimeEvents.UtcToLocalTimeEvent setUtcToLocalTime, Pages pgs, Treenodes tree, EventListLabels labels,
            SelectionLists enums, PrintSelection printingSelection = PrintSelection.Default, Func<PictureType, object, string> pictureGenerator = null)
        {
            // The only static entry point that passes a time callback and a print selection
            // through. The child list is empty.
            BuildTree bt = new BuildTree(devData, paramList, transactionsList, context, dictionary, "", setUtcToLocalTime, pgs, tree, labels, enums, printingSelection, pictureGenerator);
            FdtXmlDocument ret = bt.XmlTree;
            return ret;
        }


        /// <summary>
        /// Runs the whole build at once. The labels and enums are handed to SpecialPages.SetEnv but
        /// are not stored in the Labels and Enums properties. This path does not call
        /// AddMeasValuesAndDiagnosticData, so overview groups are not produced.
        /// </summary>
        public BuildTree(InstanceVariables devData, Parameters paramList, Transactions transactionsList, DtmContext context, Text.TextProvider dictionary,
                         string sChildList, LocalTimeEvents.UtcToLocalTimeEvent setUtcToLocalTime,
                         Pages pgs, Treenodes tree,
                         EventListLabels labels, SelectionLists enums, PrintSelection printingSelection = PrintSelection.Default, Func<PictureType, object, string> pictureGenerator = null)
        {
            Pages = pgs;
            Tree = tree;
            DevData = devData;
            Context = context;
            Dictionary = dictionary;
            ParamList = paramList;
            TransactionsList = transactionsList;
            this.sChildList = sChildList;
            SetUtcToLocalTime = setUtcToLocalTime;
            PrintingSelection = printingSelection;
            this.PictureGenerator = pictureGenerator;
            sNotSyncPara = "";
            iLabelIndex = 0;

            // Both static environments must be set before AddNodes runs, because AddParameter and
            // the special page builders read variables and visibility through them rather than
            // through this instance.
            SpecialPages.SetEnv(devData, paramList, transactionsList, context, dictionary, labels, enums, printingSelection);
            VariablesAccess.SetEnv(devData, paramList, context, dictionary);

            // The tree is built as SXmlElement objects first and turned into XML text only at the
            // end, so nodes with no parameters can be dropped before anything is serialized.
            SXmlElement xmlRoot = new SXmlElement("root");
            AddNodes(tree.Items, xmlRoot, -1, -1, -1);
            // The lab parameter page is added after the navigation tree, so it appears as the last
            // child of root.
            AddLaborparameter(xmlRoot);


            try
            {
                this.xmlDocument = new FdtXmlDocument();
                // Loading re-parses the generated XML text. A false result means the text was not
                // well formed, and the parse error is traced.
                bool loadOk = this.xmlDocument.LoadXml(xmlRoot.XML);
                if (!loadOk)
                {
                    //Fehlerbehandlung
                    System.Diagnostics.Trace.WriteLine(this.xmlDocument.ParseError);

                    // Callers of XmlTree and BuildXmlTree receive null in this case, and also when
                    // LoadXml throws.
                    this.xmlDocument = null;
                }
            }
            catch (Exception ex)
            {
                this.xmlDocument = null;

                string s = ex.Message;
            }

            // Parameters marked unsynchronized during AddParameter are reported only once, after
            // the whole tree has been rendered.
            if (sNotSyncPara != "")
                System.Diagnostics.Debug.WriteLine(sNotSyncPara, "BuildTree: nicht syncronisierte (generic-) Parameter");

        }

        /// <summary>
        /// Creates an empty builder. The caller must set Pages, Tree, Context, DevData, Dictionary,
        /// ParamList, TransactionsList, Labels, Enums and PrintingSelection before calling SetEnv,
        /// otherwise XmlTree stays null.
        /// </summary>
        public BuildTree()
        {
            sNotSyncPara = "";
            iLabelIndex = 0;
        }

        /// <summary>
        /// Performs the same build as the full constructor, but from the properties already set,
        /// and in addition appends the diagnostic and measured-value overview groups. Calling it
        /// again replaces the document, while iLabelIndex and sNotSyncPara carry on from the
        /// previous run.
        /// </summary>
        public void SetEnv()
        {

            // Unlike the constructor, this passes the Labels and Enums properties, so they must be
            // set beforehand.
            SpecialPages.SetEnv(DevData, ParamList, TransactionsList, Context, Dictionary, Labels, Enums, PrintingSelection);
            VariablesAccess.SetEnv(DevData, ParamList, Context, Dictionary);

            SXmlElement xmlRoot = new SXmlElement("root");
            AddNodes(Tree.Items, xmlRoot, -1, -1, -1);
            AddLaborparameter(xmlRoot);
            // Runs after the tree, so the overview groups follow the lab parameter page in root.
            // The pages collected here are the ones that AddNode leaves out because they name a
            // documentation page.
            AddMeasValuesAndDiagnosticData(xmlRoot);

            try
            {
                this.xmlDocument = new FdtXmlDocument();
                bool loadOk = this.xmlDocument.LoadXml(xmlRoot.XML);
                if (!loadOk)
                {
                    //Fehlerbehandlung
                    System.Diagnostics.Trace.WriteLine(this.xmlDocument.ParseError);

                    this.xmlDocument = null;
                }
            }
            catch (Exception ex)
            {
                this.xmlDocument = null;

                string s = ex.Message;
            }

            if (sNotSyncPara != "")
                System.Diagnostics.Debug.WriteLine(sNotSyncPara, "BuildTree: nicht syncronisierte (generic-) Parameter");

        }

        /// <summary>
        /// The built document. It is null before a build, and null after a build whose XML could
        /// not be loaded.
        /// </summary>
        public FdtXmlDocument XmlTree
        {
            get
            {
                return xmlDocument;
            }
        }

        /// <summary>
        /// Adds every node of one tree level under parentElement and returns the total parameter
        /// count. A node without an array definition is added once and inherits the caller's block
        /// and index numbers. A node with an array definition is added once per block that passes
        /// the filter. At top level all three numbers are -1.
        /// </summary>
        private int AddNodes(TreenodeCollection tnc, SXmlElement parentElement, int blockNo, int indexNo, int parentBlockNo)
        {
            int ret = 0;

            for (int i = 0; i < tnc.Count; i++)
            {
                // Only positive results are added for plain nodes, while array entries add their
                // result unchecked.
                if (tnc[i].ArrayDef == null)
                {
                    int iRes = AddNode(tnc[i], parentElement, blockNo, indexNo, parentBlockNo);
                    if (iRes > 0) ret += iRes;
                }
                else
                {
                    // A "$" prefix marks the block count as coming from a device method rather
                    // than from a variable. In that case the block number and the index number are
                    // both the zero-based loop counter, so three blocks give blockNo 0, 1 and 2.
                    if (tnc[i].ArrayDef.MaxBlockCountRefVariable.StartsWith("$"))
                    {
                        DtmMethodsBase fl = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);

                        // The method lookup is done by the context's function namespace, so each
                        // device family supplies its own count and filter logic.
                        int count = fl.BlockArrayNodeCount(tnc[i].ArrayDef.MaxBlockCountRefVariable, Context, DevData);

                        for (int BlockCount = 0; BlockCount < count; BlockCount++)
                        {
                            // The filter receives parentBlockNo, which lets a node nested under a
                            // function block show only the blocks that belong to that parent.
                            int iCount = BlockCount;
                            bool iFilterOk = fl.BlockArrayNodeFilter(iCount, tnc[i].ArrayDef.BlockType, tnc[i].ArrayDef.BlockPhys, DevData, parentBlockNo, Context);
                            
                            if (iFilterOk)
                            {
                                ret += AddNode(tnc[i], parentElement, iCount, BlockCount, parentBlockNo);
                            }
                        }
                    }
                    else
                    {
                        // Here the count is the text value of a device variable, parsed as an
                        // integer. The items are numbered 1 to count. For example, a value of "2"
                        // gives items 1 and 2.
                        int count = int.Parse(DevData.GetVariable(tnc[i].ArrayDef.MaxBlockCountRefVariable).ValueStr);
                        for (int j = 1; j <= count; j++)
                        {
                            string blockType = tnc[i].ArrayDef.BlockType;                            
                            DtmMethodsBase fl = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
                            // Maps the one-based item number to the device's block number for this
                            // block type. The item number itself is kept as the index number
                            // passed to AddNode.
                            int iBlockNumber = fl.BlockNoFromItemNo(j, blockType, tnc[i].ArrayDef.BlockPhys, Context.DeviceTypeId);
                            // Items rejected by the filter produce no element at all and
                            // contribute nothing to the count.
                            bool iFilterOk = fl.BlockArrayNodeFilter(iBlockNumber, tnc[i].ArrayDef.BlockType, tnc[i].ArrayDef.BlockPhys, DevData, parentBlockNo, Context);

                            if (iFilterOk)
                            {
                                ret += AddNode(tnc[i], parentElement, iBlockNumber, j, parentBlockNo);
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Renders one tree node as a "Page" element under parentElement and returns the number of
        /// parameters it and its children contributed. A node that is hidden, has no matching page,
        /// or yields no parameters adds nothing and returns 0. A node marked noPrint is flattened,
        /// so its children attach directly to parentElement.
        /// </summary>
        private int AddNode(Treenode tn, SXmlElement parentElement, int blockNo, int indexNo, int parentBlockNo)
        {
            int ret = 0;

            // Visibility starts from the node's user level. A "Visible" property, when present and
            // non-null, can only narrow it further.
            bool element_visible = Context.CheckUserLevel(tn.DtmUser);

            ElementProperty ep = tn.PropertyList.GetItemByName(@"Visible");
            if (ep != null)
            {
                object _visible = ep.GetValue(Context, DevData, Dictionary, "", blockNo, ParamList);
                if (_visible != null)
                {
                    element_visible = element_visible && (bool)_visible;
                }
            }

            // Fehlerbehandlung: Gehört eine Seite nicht zum Dtm-User, dann soll sie impliziert nicht angezeigt werden
            if (!Context.CheckUserLevel(tn.DtmUser)) element_visible = false;
            // A node not used online is hidden, whatever its Visible property says.
            if (!tn.UsedOnline) element_visible = false;
            // These three page names are forced visible after all other checks, so their special
            // page builders always run, even when the user level or the Visible property would
            // hide them.
            if ((tn.PageName == "Spezialparameter") | (tn.PageName == "SpecialParameter") | (tn.PageName == "InputCommMember"))
                element_visible = true;                                           //SpecialPages müssen immer ausgeführt werden  

            if (element_visible)
            {
                string caption;
                string treeNodeBlockType = "";

                // A dynamic "Label" property takes precedence over the static label text ID.
                ep = tn.PropertyList.GetItemByName(@"Label");
                if (ep == null)
                {
                    caption = Dictionary.Text(tn.LabelId);
                }
                else
                {
                    caption = (string)ep.GetValue(Context, DevData, Dictionary, "", blockNo, ParamList);
                }

                switch (tn.PageName)
                {
                    // The page "Echokurve" always gets a fixed dictionary text as its caption,
                    // replacing both label sources.
                    case "Echokurve":
                        caption = Dictionary.Text("robin_sId_131217_171611");
                        break;
                }

                if (tn.ArrayDef != null)
                {
                    treeNodeBlockType = tn.ArrayDef.BlockType;
                    // When an array of function blocks is expanded, the current block becomes the
                    // parent block number for all child nodes. BlockArrayNodeFilter then receives
                    // it for nested arrays.
                    if (tn.ArrayDef.BlockType == "FB")
                    {
                        parentBlockNo = blockNo;
                    }
                }

                Page p = Pages.getPageByName(tn.PageName);
                // A node whose page name is not found in Pages is dropped along with all of its
                // children.
                if (p == null) return 0;
                // The page's own DocumentationException property is evaluated first, with
                // StandardPrint as the default. A property on the tree node then overrides it.
                DocumentationException docException = (DocumentationException)p.GetPropertyValue("DocumentationException", Context, DevData, Dictionary, treeNodeBlockType, blockNo, DocumentationException.StandardPrint);

                // The node property is evaluated with block number 0 and no block type. Its result
                // is parsed as an integer and cast to DocumentationException, so a value of 2
                // means noPrint.
                ep = tn.PropertyList.GetItemByName("DocumentationException");
                if (ep != null)
                {
                    object docExcpt = ep.GetValue(Context, DevData, Dictionary, "", 0, ParamList);
                    docException = (DocumentationException)DtmMethodsBase.IntParse(docExcpt.ToString());
                }

                // noPrint suppresses the page element itself but keeps its children, which are
                // added under this node's parent, so their pages move up one level. With
                // DataForStatistics this suppression is ignored.
                if (docException == DocumentationException.noPrint && !(PrintingSelection == PrintSelection.DataForStatistics))
                {
                    ret += AddNodes(tn.Items, parentElement, blockNo, indexNo, parentBlockNo);
                }
                else
                {
                    SXmlElement elem = new SXmlElement("Page");
                    Documentation.AddAttribute("Label", caption, elem);
                    Documentation.AddAttribute("PageName", tn.PageName, elem);
                    Documentation.AddAttribute("GenericPage", p.GenericPage.ToString(), elem);
                    Documentation.AddAttribute("GUIVisible", true.ToString(), elem);

                    int paraCount = 0;
                    // In system documentation, a page marked noPrintInDataSystem keeps its element
                    // and its children, but its own parameters, IndexNo and BlockNo are omitted.
                    if (PrintingSelection != PrintSelection.DataSystem || docException != DocumentationException.noPrintInDataSystem)
                    {
                        // Nodes outside any block array carry blockNo -1, so only pages produced
                        // from an array get IndexNo and BlockNo attributes.
                        if (blockNo >= 0)
                        {
                            Documentation.AddAttribute("IndexNo", indexNo.ToString(), elem);
                            Documentation.AddAttribute("BlockNo", blockNo.ToString(), elem);
                        }

                        paraCount += AddParameter(tn.PageName, elem, blockNo);
                    }

                    // Child pages nest inside this page's element, and their parameter counts add
                    // to this page's count. A page with no parameters of its own is therefore
                    // still kept when a descendant has some.
                    paraCount += AddNodes(tn.Items, elem, blockNo, indexNo, parentBlockNo);

                    // A page whose own and nested parameter count is zero is never attached.
                    if (paraCount > 0)
                    {
                        // A DocumentationPage value, from the page or overridden by the node,
                        // marks a page that belongs in the overview groups. Such a page is not
                        // attached here, and its count is not passed up to the parent.
                        string sDocName = p.GetPropertyValue("DocumentationPage", Context, DevData, Dictionary, treeNodeBlockType, blockNo, string.Empty) as string;

                        ep = tn.PropertyList.GetItemByName("DocumentationPage");
                        if (ep != null)
                        {
                            object docNameObj = ep.GetValue(Context, DevData, Dictionary, "", 0, ParamList);
                            sDocName = docNameObj.ToString();
                        }

                        // The count is returned only when the element is actually attached, so
                        // pages routed to the overview groups do not keep their parents alive.
                        if (string.IsNullOrEmpty(sDocName))
                        {
                            parentElement.AddElement(elem);
                            ret += paraCount;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Parameter werden mitberücksichtigt - hinzugefügt - wenn erlaubt.
        /// </summary>
        /// <param name="pageName"></param>
        /// <param name="parentElement"></param>
        /// <param name="blockNo"></param>
        /// <returns></returns>
        private int AddParameter(string pageName, SXmlElement parentElement, int blockNo)
        {
            // Counts the parameters written to parentElement. Labels and tables are counted, and
            // so are parameters with both a definition and instance data. TextBox, date, time and
            // weekday elements are written but not counted.
            int ret = 0;

            string iBlockType = "";
            SXmlElement elemLaborparameter = null;
            ElementProperty ep;

            Page p = Pages.getPageByName(pageName);
            if (p != null)
            {
                // Goes to SpecialPages when the page is not generic, when it is one of the four
                // listed measured-value or diagnosis pages, or when it is "DisplayAreas". Every
                // other generic page is rendered element by element below.
                if (!(p.GenericPage && pageName != "DiagnoseSensorP3" && pageName != "MesswerteP3"
                                                && pageName != "DiagnoseSensor" && pageName != "Messwerte")
                   || pageName == "DisplayAreas")
                {
                    ret = SpecialPages.BuildSpecialPage(pageName, parentElement, blockNo, sChildList, SetUtcToLocalTime, PictureGenerator);
                }
                else
                {
                    // Elements are emitted in page definition order. Inside this loop,
                    // parentElement may be swapped for a sub-page on the lab parameter page.
                    foreach (PageElement pe in p.PageElements)
                    {
                        int iBlockNo = blockNo;
                        bool bIgnoreBlockNoEnabled = false;
                        Parameter para = ParamList.Items.GetItemByName(pe.ID);
                        ElementProperty epDocException;

                        Variables.InstanceVariable dataVar = null;
                        DocumentationException docException = DocumentationException.StandardPrint;
                        // The parameter definition supplies the default documentation rule, read
                        // for block 0. An element property evaluated for the current block
                        // replaces it.
                        if (para != null)
                        {
                            docException = (DocumentationException)para.GetPropertyValue("DocumentationException", 0);    //für aktuelle Konvention: Objekteigenschaft gewinnt
                        }

                        epDocException = pe.PropertyList.GetItemByName("DocumentationException");
                        if (epDocException != null)
                        {
                            object docExcpt = epDocException.GetValue(Context, DevData, Dictionary, "", iBlockNo, ParamList);
                            docException = (DocumentationException)DtmMethodsBase.IntParse(docExcpt.ToString());
                        }

                        // Elements excluded from system documentation are skipped before any
                        // lookup, so they leave no element and no count.
                        if (PrintingSelection == PrintSelection.DataSystem && docException == DocumentationException.noPrintInDataSystem)
                        {
                            //Anlagendokumentation, parameter ignorieren
                        }
                        else
                        {
                            // A rule of Print forces the element visible in every branch except
                            // labels. There, Print is the only case in which the Visible property
                            // is evaluated at all.
                            if (docException == DocumentationException.Print) bIgnoreBlockNoEnabled = true;
                            // The block number used for lookups can be redirected, first by the
                            // page and then by the element. The element's NodeBlockNo wins when
                            // both are set.
                            ep = p.PropertyList.GetItemByName("NodeBlockNo");
                            if (ep != null)
                            {
                                iBlockNo = (int)ep.GetValue(Context, DevData, Dictionary, "", blockNo, ParamList);
                            }
                            ep = pe.PropertyList.GetItemByName("NodeBlockNo");
                            if (ep != null)
                            {
                                iBlockNo = (int)ep.GetValue(Context, DevData, Dictionary, "", blockNo, ParamList);
                            }
                            // Instance data is first looked up by ID alone. If nothing is found
                            // and a parameter definition exists, it is retried with the
                            // parameter's block type and the resolved block number.
                            dataVar = DevData.Variables.GetItemByID(pe.ID);
                            if (dataVar == null)
                            {
                                if (para != null)
                                {
                                    iBlockType = (string)para.GetPropertyValue("BlockType", "");
                                    dataVar = DevData.GetVariable(pe.ID, iBlockType, iBlockNo);
                                }
                            }

                            // An Indent of 2 prefixes four spaces to the displayed text. Every
                            // other indent adds nothing.
                            string ident = pe.Indent == 2 ? @"    " : @"";
                            // Group elements produce no output.
                            if (pe.Type != PageElement.InputFieldType.Gruppe)
                            {
                                if (pe.Type == PageElement.InputFieldType.Label || pe.Type == PageElement.InputFieldType.Note)
                                {
                                    // On the lab parameter page each label opens a new nested
                                    // "Page", which is hidden in the GUI. The parameters that
                                    // follow go into that sub-page until the next label appears.
                                    if (pageName == "Laborparameter")
                                    {
                                        // The first label stores the original container. Every
                                        // later label first attaches the previous sub-page to it,
                                        // and the last sub-page is attached after the loop.
                                        // Elements before the first label stay directly in the
                                        // container.
                                        if (elemLaborparameter != null)
                                        {
                                            elemLaborparameter.AddElement(parentElement);
                                        }
                                        else
                                        {
                                            elemLaborparameter = parentElement;
                                        }
                                        parentElement = new SXmlElement("Page");
                                        Documentation.AddAttribute("PageName", @"Laborparameter_" + pe.ID, parentElement);
                                        Documentation.AddAttribute("Label", ident + Dictionary.Text(pe.LabelId), parentElement);
                                        Documentation.AddAttribute("GUIVisible", false.ToString(), parentElement);
                                    }
                                    else
                                    {
                                        // Labels with an empty text ID are skipped and not
                                        // counted.
                                        string labelId = pe.LabelId;
                                        if (labelId != "")
                                        {
                                            bool visible = false;
                                            string label = Dictionary.Text(labelId);

                                            // A label's Visible attribute is false unless the rule
                                            // is Print, in which case it comes from the element's
                                            // Visible property, defaulting to true.
                                            if (bIgnoreBlockNoEnabled)
                                            {
                                                visible = (bool)resolveFunction(pe.PropertyList.GetItemByName(@"Visible"), iBlockNo, DevData, true);
                                            }

                                            SXmlElement eLabel = new SXmlElement("Parameter");
                                            // The counter is formatted with at least three digits:
                                            // 5 becomes "Header_005" for ID "Header", and 1234
                                            // stays "1234".
                                            Documentation.AddAttribute("Name", pe.ID + @"_" + (iLabelIndex++).ToString(@"000"), eLabel);
                                            Documentation.AddAttribute("Message", ident + label, eLabel);
                                            Documentation.AddAttribute("Visible", visible.ToString(), eLabel);
                                            parentElement.AddElement(eLabel);
                                            ret++;
                                        }
                                    }
                                }
                                else if ((pe.Type == PageElement.InputFieldType.TextBox || pe.Type == PageElement.InputFieldType.TextBoxMultiline) && para == null && dataVar == null)
                                {
                                    // This branch handles a text box with neither a parameter
                                    // definition nor instance data. It produces output only when
                                    // the element has a ValueFunction, and the value is whatever
                                    // that function returns.
                                    ElementProperty ep_functionValue = pe.PropertyList.GetItemByName("ValueFunction");
                                    if (ep_functionValue != null)
                                    {
                                        // noPrint skips the element here, except when printing
                                        // data for statistics.
                                        if (docException == DocumentationException.noPrint && !(PrintingSelection == PrintSelection.DataForStatistics)) continue;

                                        // A missing Visible property defaults to true. Hidden
                                        // elements are not written at all, rather than being
                                        // written with Visible false.
                                        bool visible = (bool)resolveFunction(pe.PropertyList.GetItemByName("Visible"), iBlockNo, DevData, true);
                                        if (bIgnoreBlockNoEnabled) visible = true;

                                        if (visible)
                                        {
                                            string id = pe.ID;
                                            string value = (string)resolveFunction(pe.PropertyList.GetItemByName("ValueFunction"), iBlockNo, DevData, "");
                                            string label = "";
                                            string tdpLabelId = pe.LabelId;
                                            if (tdpLabelId != "") label = Dictionary.Text(tdpLabelId);
                                            else if (para != null)
                                            {
                                                // This fallback needs para. Since para is null here
                                                // by the branch condition, it is skipped and the
                                                // label stays empty.
                                                tdpLabelId = (string)para.GetPropertyValue("LabelId", Context, DevData, Dictionary, "", iBlockNo, "");
                                                if (tdpLabelId != "")
                                                {
                                                    label = Dictionary.Text(tdpLabelId);
                                                }
                                                else
                                                {
                                                    label = (string)para.GetPropertyValue("Label", Context, DevData, Dictionary, iBlockType, iBlockNo, "");
                                                }
                                            }

                                            SXmlElement e = new SXmlElement("Parameter");
                                            Documentation.AddAttribute("Name", id, e);
                                            Documentation.AddAttribute("Text", ident + label, e);
                                            Documentation.AddAttribute("Value", value, e);
                                            Documentation.AddAttribute("Synchronized", "true", e);
                                            Documentation.AddAttribute("Visible", visible.ToString(), e);
                                            if (para != null)
                                            {
                                                string sCDD = (string)para.GetPropertyValue("CDDentry", Context, DevData, Dictionary, iBlockType.ToString(), iBlockNo, "");
                                                if (!string.IsNullOrEmpty(sCDD)) Documentation.AddAttribute("CDDentry", sCDD, e);
                                            }
                                            parentElement.AddElement(e);
                                        }
                                    }
                                }
                                else if (pe.Type == PageElement.InputFieldType.DatePicker || pe.Type == PageElement.InputFieldType.TimePicker)
                                {
                                    // Date and time elements follow the same noPrint and
                                    // visibility rules as the text box branch.
                                    if (docException == DocumentationException.noPrint && !(PrintingSelection == PrintSelection.DataForStatistics)) continue;

                                    bool visible = (bool)resolveFunction(pe.PropertyList.GetItemByName("Visible"), iBlockNo, DevData, true);
                                    if (bIgnoreBlockNoEnabled) visible = true;

                                    if (visible)
                                    {
                                        string name = pe.ID;
                                        // The variable's double value is read as seconds after
                                        // 1970-01-01 00:00. For example, 90000 seconds gives
                                        // 1970-01-02 01:00. It is formatted with the current
                                        // culture.
                                        DateTime result = new DateTime(1970, 1, 1).AddSeconds(dataVar.ValueDbl);
                                        string value = result.ToShortTimeString();
                                        // TimePicker keeps the short time text. DatePicker uses
                                        // the long date for Format 0 and the short date for any
                                        // other format.
                                        if (pe.Type == PageElement.InputFieldType.DatePicker)
                                        {
                                            if (pe.Format == 0)
                                            {
                                                value = result.ToLongDateString();
                                            }
                                            else
                                            {
                                                value = result.ToShortDateString();
                                            }
                                        }

                                        // Label lookup order is the element's text ID, then the
                                        // parameter's LabelId, then the parameter's Label
                                        // property.
                                        string label = "";
                                        string tdpLabelId = pe.LabelId;
                                        if (tdpLabelId != "") label = Dictionary.Text(tdpLabelId);
                                        else
                                        {
                                            tdpLabelId = (string)para.GetPropertyValue("LabelId", Context, DevData, Dictionary, "", iBlockNo, "");
                                            if (tdpLabelId != "")
                                            {
                                                label = Dictionary.Text(tdpLabelId);
                                            }
                                            else
                                            {
                                                label = (string)para.GetPropertyValue("Label", Context, DevData, Dictionary, iBlockType, iBlockNo, "");
                                            }
                                        }

                                        SXmlElement e = new SXmlElement("Parameter");
                                        Documentation.AddAttribute("Name", name, e);
                                        Documentation.AddAttribute("Text", ident + label, e);
                                        Documentation.AddAttribute("Value", value, e);
                                        Documentation.AddAttribute("Synchronized", "true", e);
                                        Documentation.AddAttribute("Visible", visible.ToString(), e);
                                        if (para != null)
                                        {
                                            string sCDD = (string)para.GetPropertyValue("CDDentry", Context, DevData, Dictionary, iBlockType.ToString(), iBlockNo, "");
                                            if (!string.IsNullOrEmpty(sCDD)) Documentation.AddAttribute("CDDentry", sCDD, e);
                                        }
                                        parentElement.AddElement(e);
                                    }
                                }
                                else if (pe.Type == PageElement.InputFieldType.Wochentage)
                                {
                                    // The weekday element follows the same noPrint and visibility
                                    // rules and is not counted in the return value.
                                    if (docException == DocumentationException.noPrint && !(PrintingSelection == PrintSelection.DataForStatistics)) continue;

                                    bool visible = (bool)resolveFunction(pe.PropertyList.GetItemByName("Visible"), iBlockNo, DevData, true);
                                    if (bIgnoreBlockNoEnabled) visible = true;

                                    if (visible)
                                    {

                                        string name = pe.ID;
                                        // The value "-" remains when no day bit is set.
                                        string value = "-";
                                        // The Wochentage branch reads dataVar and para without a
                                        // null test, so both must exist for such elements.
                                        int intValue = dataVar.ValueInt;
                                        List<string> icons = new List<string>();
                                        // The integer is reinterpreted as unsigned, so the shifts
                                        // below work on the raw bit pattern.
                                        UInt32 uintValue = (uint)intValue;
                                        // Bits 1 to 7 move down one place, and bit 0 moves to bit
                                        // 6. For example, 0x03 becomes 0x41, which selects
                                        // dictionary texts 167 and 166, joined with commas in the
                                        // order tested below.
                                        uintValue = ((uintValue >> 1) & 0x7f) | ((uintValue & 1) << 6);
                                        if ((uintValue & 1) != 0) icons.Add(Dictionary.Text(@"167"));
                                        if ((uintValue & 2) != 0) icons.Add(Dictionary.Text(@"168"));
                                        if ((uintValue & 4) != 0) icons.Add(Dictionary.Text(@"169"));
                                        if ((uintValue & 8) != 0) icons.Add(Dictionary.Text(@"170"));
                                        if ((uintValue & 0x10) != 0) icons.Add(Dictionary.Text(@"171"));
                                        if ((uintValue & 0x20) != 0) icons.Add(Dictionary.Text(@"172"));
                                        if ((uintValue & 0x40) != 0) icons.Add(Dictionary.Text(@"166"));
                                        // Selected texts are joined with "," and no spaces, in the
                                        // fixed order of the tests above.
                                        if (icons.Count > 0)
                                        {
                                            value = string.Join(",", icons.ToArray());
                                        }

                                        string label = "";
                                        string tdpLabelId = pe.LabelId;
                                        if (tdpLabelId != "") label = Dictionary.Text(tdpLabelId);
                                        else
                                        {
                                            tdpLabelId = (string)para.GetPropertyValue("LabelId", Context, DevData, Dictionary, "", iBlockNo, "");
                                            if (tdpLabelId != "")
                                            {
                                                label = Dictionary.Text(tdpLabelId);
                                            }
                                            else
                                            {
                                                label = (string)para.GetPropertyValue("Label", Context, DevData, Dictionary, iBlockType, iBlockNo, "");
                                            }
                                        }

                                        SXmlElement e = new SXmlElement("Parameter");
                                        Documentation.AddAttribute("Name", name, e);
                                        Documentation.AddAttribute("Text", ident + label, e);
                                        Documentation.AddAttribute("Value", value, e);
                                        Documentation.AddAttribute("Synchronized", "true", e);
                                        Documentation.AddAttribute("Visible", visible.ToString(), e);
                                        string sCDD2 = (string)para.GetPropertyValue("CDDentry", Context, DevData, Dictionary, iBlockType.ToString(), iBlockNo, "");
                                        if (!string.IsNullOrEmpty(sCDD2)) Documentation.AddAttribute("CDDentry", sCDD2, e);
                                        parentElement.AddElement(e);
                                    }
                                }
                                else if (pe.Type == PageElement.InputFieldType.Table)
                                {
                                    // Tables are not checked against noPrint. Only their
                                    // visibility decides whether they are written.
                                    bool visible = (bool)resolveFunction(pe.PropertyList.GetItemByName("Visible"), iBlockNo, DevData, true);
                                    if (bIgnoreBlockNoEnabled) visible = true;

                                    if (visible)
                                    {
                                        // Only elements that are really table elements with a
                                        // value function produce output. Anything else in this
                                        // branch is silently dropped.
                                        PageElementTable pet = pe as PageElementTable;
                                        if (pet != null && !string.IsNullOrEmpty(pet.ValueFunction))
                                        {
                                            DtmMethodsBase dmb = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
                                            DtmMethodArgument argument = new DtmMethodArgument(DevData, Context, Dictionary, iBlockNo, ParamList, pageName);

                                            // The device method fills the table. A result that is
                                            // not a TableValues object, including null, produces
                                            // nothing.
                                            TableValues tableValues = dmb.InvokeFunction(pet.ValueFunction, argument, null) as TableValues;
                                            if (tableValues != null)
                                            {
                                                // Headers are set on the table values before they
                                                // are read, and a false result drops the whole
                                                // table.
                                                bool isOk = dmb.SetTableControlLabels(argument, tableValues, pet);
                                                if (isOk)
                                                {
                                                    string label = ""; 
                                                    string tdpLabelId = pe.LabelId;
                                                    if (tdpLabelId != "")
                                                    {
                                                         label = Dictionary.Text(tdpLabelId);
                                                    }

                                                    SXmlElement e = new SXmlElement("Parameter");
                                                    Documentation.AddAttribute("Name", pe.ID, e);
                                                    Documentation.AddAttribute("Text", ident + label, e);
                                                    Documentation.AddAttribute("Visible", true.ToString(), e);
                                                    Documentation.AddAttribute("Synchronized", true.ToString(), e);

                                                    SXmlElement tableElement = new SXmlElement("Table");
                                                    Documentation.AddAttribute("Name", pe.ID, tableElement);
                                                    Documentation.AddAttribute("Visible", true.ToString(), tableElement);

                                                    // Columns stop at whichever is smaller, Cols or the
                                                    // header array length, so a column without a header
                                                    // is never read.
                                                    for (int col = 0; col < tableValues.Cols && col < tableValues.TableCols.Length; col++)
                                                    {
                                                        TableCol tableCol = tableValues.TableCols[col];
                                                        SXmlElement tableColumn = new SXmlElement("Column");
                                                        Documentation.AddAttribute("Name", tableCol.Id, tableColumn);
                                                        Documentation.AddAttribute("Text", tableCol.Header, tableColumn);

                                                        // Each column holds one Parameter per row. The rows
                                                        // are numbered from 1 in both the name and the text.
                                                        for (int row = 0; row < tableValues.Rows; row++)
                                                        {
                                                            TableCell tableCell = tableValues.GetCell(col, row);
                                                            SXmlElement tableParameter = new SXmlElement("Parameter");
                                                            // For example, column "Val", row index 0, gives the
                                                            // name "Val_1" and the text "1".
                                                            Documentation.AddAttribute("Name", tableCol.Id + "_" + (row + 1), tableParameter);
                                                            Documentation.AddAttribute("Text", (row + 1).ToString(), tableParameter);
                                                            Documentation.AddAttribute("Value", tableCell.Text, tableParameter);
                                                            tableColumn.AddElement(tableParameter);
                                                        }

                                                        tableElement.AddElement(tableColumn);
                                                    }

                                                    e.AddElement(tableElement);
                                                    parentElement.AddElement(e);
                                                    ret++;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // This branch handles every other element type, and it writes
                                    // output only when both a parameter definition and instance
                                    // data exist.
                                    if (para != null && dataVar != null)
                                    {
                                        // The noPrint check comes after the definition and data
                                        // checks, so only elements that would otherwise print are
                                        // skipped here.
                                        if (docException == DocumentationException.noPrint && !(PrintingSelection == PrintSelection.DataForStatistics))
                                        {
                                            continue;
                                        }

                                        // "---" is shown when the ValueFunction returns neither a
                                        // string nor a list of strings.
                                        string value = "---";
                                        ep = pe.PropertyList.GetItemByName("ValueFunction");
                                        if (ep != null)
                                        {
                                            // A string result is used as it is. A list of strings
                                            // is treated as text IDs, each translated and followed
                                            // by a newline.
                                            object _property = resolveFunction(pe.PropertyList.GetItemByName("ValueFunction"), iBlockNo, DevData, "");
                                            if (_property is string) value = (string)_property;
                                            var properties = _property as List<string>;
                                            if (properties != null)
                                            {
                                                value = "";
                                                foreach (string prop in properties)
                                                    value += Dictionary.Text(prop) + "\n";
                                            }
                                        }
                                        else
                                        {
                                            // Text and value
                                            value = DocumentationUtil.FormattedVariableValue(pe.ID, Context, DevData, para, Dictionary, iBlockNo);
                                            // The format defaults to 4 when the parameter has
                                            // none. Format 7 masks every character, so "abc"
                                            // becomes "***". Format 6 left-pads with zeros to four
                                            // characters, so "12" becomes "0012".
                                            int format = (int)para.GetPropertyValue("Format", Context, DevData, Dictionary, iBlockType, iBlockNo, 4);
                                            switch (format)
                                            {
                                                case 7:     // Password
                                                    value = new string('*', value.Length);
                                                    break;

                                                case 6:     // Pin
                                                    value = value.PadLeft(4, '0');
                                                    break;
                                            }
                                        }

                                        // Text
                                        string label;
                                        // Same label lookup order as the other branches: element
                                        // text ID, parameter LabelId, then parameter Label.
                                        string paraLabelId = pe.LabelId;
                                        if (paraLabelId != "") label = Dictionary.Text(paraLabelId);
                                        else
                                        {
                                            paraLabelId = (string)para.GetPropertyValue("LabelId", Context, DevData, Dictionary, "", iBlockNo, "");
                                            if (paraLabelId != "")
                                            {
                                                label = Dictionary.Text(paraLabelId);
                                            }
                                            else
                                            {
                                                label = (string)para.GetPropertyValue("Label", Context, DevData, Dictionary, iBlockType, iBlockNo, "");
                                            }
                                        }
                                        // A non-empty extension is appended in parentheses, so
                                        // label "Range" with extension "X1" becomes "Range (X1)".
                                        string sVdma = (string)para.GetPropertyValue("VdmaExtension", Context, DevData, Dictionary, "", iBlockNo, "");
                                        if (sVdma != "")
                                        {
                                            label = label + " (" + sVdma + ")";
                                        }

                                        // The unit code defaults to -1 and is looked up in the
                                        // device's unit list through the namespace-specific
                                        // methods.
                                        int unitCode = (int)para.GetPropertyValue("UnitCode", Context, DevData, Dictionary, iBlockType.ToString(), iBlockNo, -1);
                                        DtmMethodsBase dmb = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
                                        DtmMethodArgument argument = new DtmMethodArgument(DevData, Context, Dictionary, iBlockNo, ParamList);
                                        UnitList unitList = dmb.GetUnitList(argument);
                                        string unit = unitList.Unit(unitCode);

                                        // When the unit code gives no text, the Unit property is
                                        // used instead. An integer is looked up in a UnitList
                                        // built with 2, and any other value is used as its string.
                                        if (unit == "")
                                        {
                                            object unitObj = para.GetPropertyValue("Unit", Context, DevData, Dictionary, iBlockType.ToString(), iBlockNo, "");
                                            if (unitObj is int)
                                            {
                                                UnitList ul = new UnitList(2);
                                                unit = ul.Unit((int)unitObj);
                                            }
                                            else unit = unitObj.ToString();
                                        }

                                        // Value
                                        SXmlElement e = new SXmlElement("Parameter");

                                        // With NoDefaultData, a value still at its default is
                                        // shown as "---". The check uses the variable found by ID
                                        // alone.
                                        if (docException == DocumentationException.NoDefaultData)
                                        {
                                            Variables.InstanceVariable ve = DevData.GetVariable(pe.ID);
                                            if (ve != null)
                                            {
                                                if (ve.Status == InstanceVariables.InstanceDataStatusTypes.defaultData) value = "---";
                                            }
                                        }

                                        // StatusReference
                                        string statusReference = (string)para.GetPropertyValue("StatusReference", Context, DevData, Dictionary, iBlockType.ToString(), iBlockNo, "");
                                        // A status reference lets the operating state of another
                                        // value blank this one out.
                                        if (statusReference != "")
                                        {
                                            // The HART flag defaults to true. Only when it is
                                            // false is the bus-specific status converted first,
                                            // according to the bus type in the device type ID.
                                            bool hart7 = (bool)para.GetPropertyValue("HartDeviceSupport", Context, DevData, Dictionary, iBlockType.ToString(), iBlockNo, true);
                                            if (!hart7)
                                            {
                                                ZalvarenSubDeviceId vsdi = new ZalvarenSubDeviceId(Context.DeviceTypeId);
                                                if (vsdi.BusType == ZalvarenSubDeviceId.BusTypes.pb) statusReference = dmb.PaOutStatusToVvoStatus(statusReference);
                                                if (vsdi.BusType == ZalvarenSubDeviceId.BusTypes.profinet || vsdi.BusType == ZalvarenSubDeviceId.BusTypes.profinet) statusReference = dmb.PnOutStatusToVvoStatus(statusReference);
                                                if (vsdi.BusType == ZalvarenSubDeviceId.BusTypes.ff) statusReference = dmb.FfOutStatusToVvoStatus(statusReference);
                                            }

                                            // The value becomes "---" when bit 0x1 is set and bit
                                            // 0x10 is clear. For example, state 0x01 blanks the
                                            // value, while 0x11 and 0x00 keep it.
                                            int opState = DtmMethodsBase.IntParse(statusReference);
                                            if ((opState & 0x1) == 0x1 && (opState & 0x10) == 0)
                                            {
                                                value = "---";
                                            }
                                        }

                                        string name = pe.ID;
                                        string text = label;
                                        string valueText = value + @" " + unit;
                                        // A constant Numeration property prefixes the text with
                                        // the number in parentheses and two spaces, for example
                                        // "(3)  Label".
                                        ElementPropertyConst peConstNumeration = pe.PropertyList.GetItemByName("Numeration") as ElementPropertyConst;
                                        if (peConstNumeration != null) text = @"(" + peConstNumeration.ConstValue + @")  " + label;
                                        // By default a parameter counts as synchronized only when
                                        // all of its data has been loaded. The switch below
                                        // overrides this for listed IDs.
                                        bool synchronized = dataVar.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                        // Both conditions must hold: the variable must be visible
                                        // through VariablesAccess and the element's Visible
                                        // property must be true. Print overrides both.
                                        bool visible = VariablesAccess.IsVisible(pe.ID, iBlockNo);
                                        visible &= (bool)resolveFunction(pe.PropertyList.GetItemByName("Visible"), iBlockNo, DevData, true);
                                        if (bIgnoreBlockNoEnabled) visible = true;

                                        if (dataVar != null)
                                        {
                                            // These IDs take their synchronization from a related
                                            // variable, or mark it fixed. For AbRelaisModeLocalSel
                                            // the related variable depends on whether AbType is 6.
                                            switch (pe.ID)
                                            {
                                                case "IpOptionAutoDns":
                                                case "IpOptionDhcp":
                                                    synchronized = VariablesAccess.IsSyncronized("IpOptions", iBlockNo);
                                                    break;

                                                case "HartScanAddrStart":
                                                case "HartScanAddrEnd":
                                                    synchronized = true;
                                                    break;

                                                case "FbDifferenceOrder":
                                                    synchronized = VariablesAccess.IsSyncronized("FbSourceBlock", iBlockNo);
                                                    break;

                                                case "AbRelaisModeLocalSel":
                                                    if (VariablesAccess.GetIntValue("AbType", iBlockNo) == 6) synchronized = VariablesAccess.IsSyncronized("AbAlarmSelection", iBlockNo);
                                                    else synchronized = VariablesAccess.IsSyncronized("AbRelaisModeSel", iBlockNo);
                                                    break;

                                                case "AbProbeTimeEnabled":
                                                    synchronized = VariablesAccess.IsSyncronized("AbProbeTime", iBlockNo);
                                                    break;

                                                case "SmsProviderSel":
                                                    synchronized = VariablesAccess.IsSyncronized("SmsNumber", iBlockNo);
                                                    break;

                                                case "PppModemApn":
                                                    synchronized = VariablesAccess.IsSyncronized("PppModemInitString", iBlockNo);
                                                    break;

                                                case "SafeOperation":
                                                    synchronized = VariablesAccess.IsSyncronized("RadioPin", iBlockNo);
                                                    break;

                                                case "PaSecondaryValue2Unit":
                                                    ZalvarenSubDeviceId zalvarenSubDevId = new ZalvarenSubDeviceId(Context.DeviceTypeId);
                                                    if (zalvarenSubDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel 
                                                        || zalvarenSubDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs 
                                                        || zalvarenSubDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                                                        synchronized = dataVar.Status == InstanceVariables.InstanceDataStatusTypes.defaultData;
                                                    break;

                                                case "PinEnabled":
                                                    // PinEnabled shows one of two dictionary texts
                                                    // instead of its value and unit: one when the value
                                                    // is 0, the other for any other value.
                                                    if (VariablesAccess.GetIntValue("PinEnabled", iBlockNo) == 0) valueText = Dictionary.Text("30041");
                                                    else valueText = Dictionary.Text("5253");
                                                    break;
                                            }

                                            // When NodeBlockNo redirected the lookup, the block
                                            // number is appended to the name, so ID "Gain" read
                                            // from block 3 on a block 1 page becomes "Gain3".
                                            if (iBlockNo != blockNo) name += iBlockNo.ToString();
                                            Documentation.AddAttribute("Name", name, e);
                                            Documentation.AddAttribute("Text", ident + text, e);
                                            Documentation.AddAttribute("Value", valueText, e);
                                            // Each unsynchronized ID is recorded once per
                                            // occurrence, for the debug report at the end of the
                                            // build.
                                            if (synchronized == false) sNotSyncPara += "\n" + pe.ID;
                                            Documentation.AddAttribute("Synchronized", synchronized.ToString(), e);
                                            Documentation.AddAttribute("Visible", visible.ToString(), e);
                                            if (!string.IsNullOrEmpty(unit)) Documentation.AddAttribute("Unit", unit, e);
                                            string sCDD3 = (string)para.GetPropertyValue("CDDentry", Context, DevData, Dictionary, iBlockType.ToString(), iBlockNo, "");
                                            if (!string.IsNullOrEmpty(sCDD3)) Documentation.AddAttribute("CDDentry", sCDD3, e);
                                        }

                                        parentElement.AddElement(e);
                                        ret++;
                                    }
                                }
                            }
                        }
                    }

                    // Attaches the last open lab parameter sub-page. If no label occurred on the
                    // page, its parameters already sit directly in the container.
                    if (pageName == "Laborparameter")
                    {
                        if (elemLaborparameter != null)
                        {
                            elemLaborparameter.AddElement(parentElement);
                        }
                    }
                }

                // These generic pages get their element-by-element output plus a special page
                // built into the same element. The return value is then replaced by the special
                // page's result.
                if (p.GenericPage &&
                   (pageName == "LinTableEditPulsP3" ||
                    pageName == "LinTableEditPuls2x" || pageName == "LinTableEditP4" || pageName == "LinTableEditP2" ||
                    pageName == "HartVariables"))
                {
                    ret = SpecialPages.BuildSpecialPage(pageName, parentElement, blockNo, sChildList, SetUtcToLocalTime, PictureGenerator);
                }
            }

            return ret;
        }

        /// <summary>
        /// Adds the hidden page "Laborparameter", rendered without a block number. It is attached
        /// to root only when AddParameter counted at least one parameter, and sub-page labels alone
        /// do not count.
        /// </summary>
        private void AddLaborparameter(SXmlElement xmlRoot)
        {
            int ret = 0;

            SXmlElement elem = new SXmlElement("Page");
            Documentation.AddAttribute("PageName", "Laborparameter", elem);
            Documentation.AddAttribute("Label", Dictionary.Text("31256"), elem);
            Documentation.AddAttribute("GUIVisible", false.ToString(), elem);

            ret = AddParameter("Laborparameter", elem, -1);
            if (ret > 0)
            {
                xmlRoot.AddElement(elem);
            } 
        }

        /// <summary>
        /// Evaluates an element property and falls back to defaultReturn when there is no property.
        /// The type match is exact, so subclasses of the three listed types fall through to null.
        /// </summary>
        private object resolveFunction(ElementProperty attr, int blockNo, InstanceVariables DevData, object defaultReturn)
        {
            if (attr == null)
            {
                return defaultReturn;
            }
            else if (attr.GetType() == typeof(ElementPropertyMethod))
            {
                // A method property is evaluated for the current block, and a null result becomes
                // the default.
                ElementPropertyMethod methAttr = (ElementPropertyMethod)attr;
                object res = methAttr.GetValue(Context, DevData, Dictionary, "", blockNo, ParamList);
                return res == null ? defaultReturn : res;
            }
            else if (attr.GetType() == typeof(ElementPropertyReference))
            {
                // A reference property is always evaluated for block 0, whatever block is being
                // rendered.
                return attr.GetValue(Context, DevData, Dictionary, "", 0, ParamList);
            }
            else if (attr.GetType() == typeof(ElementPropertyConst))
            {
                // A constant property needs no context, so every argument is null.
                return attr.GetValue(null, null, null, "", 0, null);   //mit null parameter, damit return Value
            }
            else return null;
        }

        /// <summary>
        /// Aggregierte Übersichtsseiten bei der EDD-Doku ausgeben, und alle Seiten, die in die Doku-Übersichtsseiten einsortiert werden sollen
        /// </summary>
        /// <param name="xmlRoot"></param>
        private void AddMeasValuesAndDiagnosticData(SXmlElement xmlRoot)
        {
            // Overview groups are omitted from system documentation.
            if (PrintingSelection == PrintSelection.DataSystem)
            {
                // Keine Documentation der Übersichtsseiten in der Anlagendoku
            }
            else
            {
                List<SXmlElement> menuPages = new List<SXmlElement>();
                List<SXmlElement> generalPages = new List<SXmlElement>();

                foreach (Page page in this.Pages.Items)
                {
                    try
                    {
                        bool bVisible;
                        // A Visible value that does not parse as a boolean counts as visible.
                        if (!bool.TryParse(page.GetPropertyValue("Visible", Context, DevData, Dictionary, "", 0, true).ToString(), out bVisible))
                        {
                            bVisible = true;
                        }
                        // Only pages with a DocumentationPage value take part. These are the same
                        // pages that AddNode leaves out of the tree.
                        string pageDocumented = page.GetPropertyValue("DocumentationPage", Context, DevData, Dictionary, "", 0, string.Empty) as string;
                        if (!string.IsNullOrEmpty(pageDocumented) & bVisible)
                        {
                            // The value is split at "_" into a slot index and a group type. For
                            // example, "2_D" puts the page in slot 2 of the diagnosis group. A
                            // value that does not parse throws, and only that page is skipped.
                            string[] docPages = pageDocumented.Split('_');
                            int pageIndex = int.Parse(docPages[0]);
                            string pageType = docPages[1]; //MeasValue or DiagnosticData
                            string iLabel = "";
                            ElementProperty epLabel = page.PropertyList.GetItemByName("Label");
                            // A page's Label property takes precedence over its header text ID.
                            if (epLabel != null) iLabel = (string)page.GetPropertyValue("Label", Context, DevData, Dictionary, "", 0, true);
                            else iLabel = Dictionary.Text(page.HeaderId);
                            SXmlElement elem = new SXmlElement("Page");
                            Documentation.AddAttribute("Label", iLabel, elem);
                            Documentation.AddAttribute("PageName", page.Name, elem);
                            Documentation.AddAttribute("GUIVisible", true.ToString(), elem);

                            // Pages are rendered for block 0. Type "D" goes to the diagnosis list
                            // and "M" to the measured-value list, and any other type is dropped.
                            if (AddParameter(page.Name, elem, 0) > 0)
                            {
                                switch (pageType)
                                {
                                    case "D":
                                        // Each list is indexed by slot. An existing slot is
                                        // overwritten by a later page with the same index, and
                                        // missing slots are padded with null. For example, index 2
                                        // in an empty list adds null, null, then the page.
                                        if (menuPages.Count > pageIndex)
                                        {
                                            menuPages[pageIndex] = elem;
                                        }
                                        else
                                        {
                                            // The padding keeps a page at the position its index
                                            // names, so the final order follows the indexes and
                                            // not the page order.
                                            for (int i = menuPages.Count; i < pageIndex; i++)
                                            {
                                                menuPages.Add(null);
                                            }
                                            menuPages.Add(elem);
                                        }
                                        break;

                                    case "M":
                                        if (generalPages.Count > pageIndex)
                                        {
                                            generalPages[pageIndex] = elem;
                                        }
                                        else
                                        {
                                            for (int i = generalPages.Count; i < pageIndex; i++)
                                            {
                                                generalPages.Add(null);
                                            }
                                            generalPages.Add(elem);
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // A page with no counted parameters is rendered by its special
                                // page builder and placed in the diagnosis list, whatever its type
                                // letter says.
                                int ret = SpecialPages.BuildSpecialPage(page.Name, elem, 0, null, null, null);
                                if (menuPages.Count > pageIndex)
                                {
                                    menuPages[pageIndex] = elem;
                                }
                                else
                                {
                                    for (int i = menuPages.Count; i < pageIndex; i++)
                                    {
                                        menuPages.Add(null);
                                    }
                                    menuPages.Add(elem);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while handling one page skips just that page, and the loop
                        // continues with the next.
                        string err = ex.Message;
                    }
                }

                // The diagnosis group is hidden in the GUI and uses dictionary text 100 as its
                // label. It is attached only when at least one slot is filled.
                SXmlElement eDiag = new SXmlElement("Page");
                Documentation.AddAttribute("PageName", "DiagnoseGruppeExtended", eDiag);
                Documentation.AddAttribute("Label", Dictionary.Text("100"), eDiag);
                Documentation.AddAttribute("GUIVisible", false.ToString(), eDiag);

                int retd = 0;
                // Null padding slots are skipped, so gaps in the indexes leave no empty elements.
                foreach (SXmlElement sxml in menuPages)
                {
                    if (sxml != null)
                    {
                        eDiag.AddElement(sxml);
                        retd++;
                    }
                }
                if (retd > 0)
                {
                    xmlRoot.AddElement(eDiag);
                }

                // The measured-value group is visible in the GUI and uses dictionary text 2001 as
                // its label. It is attached only when at least one slot is filled.
                SXmlElement eMesswerte = new SXmlElement("Page");
                Documentation.AddAttribute("PageName", "MesswertGruppeExtended", eMesswerte);
                Documentation.AddAttribute("Label", Dictionary.Text("2001"), eMesswerte);
                Documentation.AddAttribute("GUIVisible", true.ToString(), eMesswerte);

                int retm = 0;
                foreach (SXmlElement sxml in generalPages)
                {
                    if (sxml != null)
                    {
                        eMesswerte.AddElement(sxml);
                        retm++;
                    }
                }
                if (retm > 0)
                {
                    xmlRoot.AddElement(eMesswerte);
                }
            }
        }

        /// <summary>
        /// How a page or parameter takes part in documentation. Values read from properties are
        /// cast from integers, so the declaration order fixes their meaning: StandardPrint 0, Print
        /// 1, noPrint 2, NoDefaultData 3, noPrintInDataSystem 4.
        /// </summary>
        public enum DocumentationException
        {
            /// <summary>
            /// The default when no rule is set. The element prints under the normal visibility
            /// checks.
            /// </summary>
            StandardPrint,
            /// <summary>
            /// Forces the element visible, bypassing the Visible property and VariablesAccess.
            /// </summary>
            Print,
            /// <summary>
            /// Skips the element and removes a page's own element, except when printing data for
            /// statistics.
            /// </summary>
            noPrint,
            /// <summary>
            /// Shows "---" instead of a value that is still at its default.
            /// </summary>
            NoDefaultData,
            /// <summary>
            /// Excluded only when the print selection is DataSystem.
            /// </summary>
            noPrintInDataSystem,
            next
        }
    }
}
