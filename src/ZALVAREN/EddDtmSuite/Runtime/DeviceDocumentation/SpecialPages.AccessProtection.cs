/*
 * Builds the documentation XML for several special device pages. Each method reads device
 * variables through VariablesAccess or devData and resolves display texts through the dictionary.
 * Some methods also turn stored selection numbers into labels, using selection lists from the
 * MetScanPrMethods function set for the context's namespace. Rows are written with AddParameter
 * under the given parent element, or under hidden child "Page" elements with GUIVisible false.
 * Several of those child pages are attached only when a visibility check or a content count allows
 * it. Block numbers decide which instance of a variable is read: some come from the caller and
 * some are derived per measurement point or per trend.
 */
using System.Data;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>
        /// Every read after the first uses the block number stored in FbSourceBlock, not BlockNo
        /// itself. When the EbType variable is missing from that source block, nothing is written
        /// at all.
        /// </summary>
        private void InputMetScan(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            int FbSourceBlockNo = VariablesAccess.GetIntValue("FbSourceBlock", BlockNo);
            MetScanPrMethods functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
            DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, BlockNo, null);

            // The selection list is built from an argument carrying BlockNo, while the selected
            // index is read from the source block. The index is turned into a string key for the
            // lookup below.
            DtmLibrary.SelectionList selList = functions.EbValueList(arg);
            int selItem = VariablesAccess.GetIntValue("EbValueSel", FbSourceBlockNo);
            Variables.InstanceVariable ebType = VariablesAccess.GetInstanceVariable("EbType", FbSourceBlockNo);
            if(ebType != null)
            {
                // The value-selection row is only written when the list has entries. The indexer
                // is looked up by key, so EbValueSel = 3 looks for the item keyed "3". Any
                // exception during the lookup or while reading its label is caught, and the row
                // then shows "---".
                if(selList.Items.Count > 0)
                {
                    try
                    {
                        DtmLibrary.SelctionListItem item = selList.Items[selItem.ToString()];
                        AddParameter("ValueSel", dictionary.Text("3804"), item.Label.ToString(), parentElement);
                    }
                    catch
                    {
                        AddParameter("ValueSel", dictionary.Text("3804"), "---", parentElement);
                    }
                }
                // Only for EbType value 4 are the four sensor rows added, each read from the
                // source block with standard indentation. For any other type, only the
                // value-selection row appears.
                if(ebType.ValueInt == 4)        // Typ Sensor serially
                {
                    AddParameter("EbSensorAddress", parentElement, FbSourceBlockNo, Indent.Standard);
                    AddParameter("EbSensorSerialnumberText", parentElement, FbSourceBlockNo, Indent.Standard);
                    AddParameter("EbSensorTag", parentElement, FbSourceBlockNo, Indent.Standard);
                    AddParameter("EbSensorTypeText", parentElement, FbSourceBlockNo, Indent.Standard);
                }
            }
        }

        private void OutputsMetScan(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // Each of the three calls passes a count read with block index -1, a heading text, a
            // kind string and a block prefix. The relay and current lists share the "Ab" prefix;
            // the Pb list passes an empty kind string.
            fillOutputList(VariablesAccess.GetIntValue("MaxRelaisCount", -1), dictionary.Text("6075"), "relais", "Ab", parentElement, BlockNo);
            fillOutputList(VariablesAccess.GetIntValue("MaxStromCount", -1), dictionary.Text("3502"), "current", "Ab", parentElement, BlockNo);
            fillOutputList(VariablesAccess.GetIntValue("MaxPbCount", -1), dictionary.Text("6074"), "", "Pb", parentElement, BlockNo);
        }

        /// <summary>
        /// Each selection row follows one pattern: the stored integer is turned into an item name
        /// and looked up in its list. If no item has that name, the label of the first list item is
        /// shown, so every list used here must contain at least one item.
        /// </summary>
        private void DisplayMetScanPrPage(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            string sValue, sLabel;
            int nItem;
            bool bSync = false;
            DtmLibrary.MetScanPrMethods functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;

            DtmLibrary.SelectionList selListLang = functions.DisplayLanguage(new DtmMethodArgument(devData, context, dictionary));
            DtmLibrary.SelectionList selListPlicManu = functions.DisplayView(new DtmMethodArgument(devData, context, dictionary));

            // display language
            nItem = VariablesAccess.GetIntValue("MenuLanguageSel", BlockNo);
            // For example, MenuLanguageSel = 2 looks up the item named "2". A missing item falls
            // back to Items[0].
            DtmLibrary.SelctionListItem selItem = selListLang.Items.GetItemByName(nItem.ToString());
            if(selItem != null)
                sValue = selItem.Label;
            else
                sValue = selListLang.Items[0].Label;
            sLabel = dictionary.Text("4602");
            bSync = VariablesAccess.IsSyncronized("MenuLanguageSel", BlockNo);
            AddParameter("MenuLanguageSel", sLabel, sValue, bSync, true, parentElement);

            // manufacturer view
            nItem = VariablesAccess.GetIntValue("PlicscomPageIdSel", BlockNo);
            selItem = selListPlicManu.Items.GetItemByName(nItem.ToString());
            if(selItem != null)
                sValue = selItem.Label;
            else
                sValue = selListPlicManu.Items[0].Label;
            sLabel = dictionary.Text("4608");
            bSync = VariablesAccess.IsSyncronized("PlicscomPageIdSel", BlockNo);
            AddParameter("PlicscomPageIdSel", sLabel, sValue, bSync, true, parentElement);

            // Backlight
            bool bVisible = false;
            // Backlight is only documented when the parameter list knows it and the device's
            // FirmwareVersion value is at least the composite of that parameter's FromVersion. Its
            // row is always marked synchronized and gets a " %" suffix.
            Parameter param = paramList.Items.GetItemByName("Backlight");
            if(param != null)
            {
                DeviceVersionInfo from = new DeviceVersionInfo(param.FromVersion);
                if(devData.GetVariable("FirmwareVersion").ValueInt >= from.Composite)
                {
                    bVisible = true;
                }
            }
            if(bVisible)
            {
                sLabel = dictionary.Text("2635");
                sValue = VariablesAccess.GetValue("Backlight", BlockNo);
                sValue = sValue + " %";
                bSync = true;
                AddParameter("Backlight", sLabel, sValue, bSync, true, parentElement);
            }

            // Measurement points are numbered from 1 up to and including MaxMstCount, and the
            // bound is read again on every pass. Only points that IsMstActive reports as active
            // produce a row.
            for(int iMST = 1; iMST <= devData.GetVariable("MaxMstCount").ValueInt; iMST++)
            {
                if(functions.IsMstActive(new DtmLibrary.DtmMethodArgument(devData, context, dictionary, iMST)))
                {
                    // The point's AB block with the "dis" tag holds the selected value, while its
                    // FB block supplies the selection list. The row name gets the point number
                    // appended, e.g. "AbValueSel3", so the names stay distinct.
                    int AbBlockNo = functions.BlockNoFromItemNo(iMST, "AB", "dis", context.DeviceTypeId);
                    int FbBlockNo = functions.BlockNoFromItemNo(iMST, "FB", "", context.DeviceTypeId);
                    DtmLibrary.SelectionList selListPrTypes = functions.DisplayValueSelection(new DtmMethodArgument(devData, context, dictionary, FbBlockNo));
                    nItem = VariablesAccess.GetIntValue("AbValueSel", AbBlockNo);
                    selItem = selListPrTypes.Items.GetItemByName(nItem.ToString());
                    if(selItem != null)
                        sValue = selItem.Label;
                    else
                        sValue = selListPrTypes.Items[0].Label;
                    sLabel = dictionary.Text("6082") + " " + MetScanPrMethods.MstLabelText(iMST, context, dictionary);
                    bSync = VariablesAccess.IsSyncronized("AbValueSel", AbBlockNo);
                    AddParameter("AbValueSel" + iMST.ToString(), sLabel, sValue, bSync, true, parentElement);
                }
            }
        }

        /// <summary>
        /// Writes one status row per trend. Each active trend also gets a hidden page named
        /// "Curve1", "Curve2" and so on, which ShowTrend fills. Those pages are collected under one
        /// hidden "Konfiguration" page.
        /// </summary>
        private void DeviceTrendList(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            int nOptionalPageCount = 0;                                                             // the number of added pages
            SXmlElement optioanlPagesElement = new SXmlElement("Page");                             // initialize optional pages-element
            Documentation.AddAttribute("GUIVisible", false.ToString(), optioanlPagesElement);
            Documentation.AddAttribute("PageName", "Konfiguration", optioanlPagesElement);
            Documentation.AddAttribute("Label", dictionary.Text("5000"), optioanlPagesElement);

            // The trend index is zero-based and is used directly as the block index for
            // TrendActive and ShowTrend. Labels and page names add 1, so index 0 becomes "Curve1".
            // The MaxTbCount bound is read again on each pass.
            for(int iTrend = 0; iTrend < VariablesAccess.GetIntValue("MaxTbCount", -1); iTrend++)
            {
                string sTrend = "Curve" + (iTrend + 1).ToString();
                string sLabel = dictionary.Text("sId_32", (iTrend + 1).ToString());                         // "Parameter 1-xx"
                string sValue;

                if(VariablesAccess.GetIntValue("TrendActive", iTrend) != 0)
                {
                    sValue = dictionary.Text("6421");
                    #region Add Page
                    SXmlElement pageElement = new SXmlElement("Page");
                    Documentation.AddAttribute("PageName", sTrend, pageElement);
                    Documentation.AddAttribute("Label", sLabel, pageElement);
                    Documentation.AddAttribute("GUIVisible", false.ToString(), pageElement);
                    ShowTrend(sPageName, pageElement, iTrend);
                    optioanlPagesElement.AddElement(pageElement);
                    // Counts the attached trend pages so the container page is only added when it
                    // holds at least one trend.
                    nOptionalPageCount++;
                    #endregion
                }
                else
                {
                    sValue = dictionary.Text("156");
                }
                // Active trends show text 6421 and inactive ones text 156. The sync and visibility
                // flags come from TrendActive of the same trend index.
                AddParameter(sTrend, sLabel, sValue,
                    VariablesAccess.IsSyncronized("TrendActive", iTrend),
                    VariablesAccess.IsVisible("TrendActive", iTrend),
                    parentElement);
            }
            if(nOptionalPageCount > 0)
            {
                parentElement.AddElement(optioanlPagesElement);
            }
        }


        /// <summary>
        /// Lists each trend's TrendMaxMemory share from its TB instance as a percentage and then
        /// adds a total row. For example, values of 25 and 40 produce a total row of "65 %".
        /// </summary>
        private void TrendMemoryManagement(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            string sName;
            string sLabel;
            string sValue;
            double dSum = 0.0;
            bool bSync = false;
            int Tb_Max = devData.GetVariable("MaxTbCount").ValueInt;
            for(int iTrend = 0; iTrend < Tb_Max; iTrend++)
            {
                // Row names are zero-based ("sg0", "sg1"), while the labels count from 1.
                sName = "sg" + iTrend.ToString();                                           // internal parameter-name
                sLabel = dictionary.Text("sId_32", (iTrend + 1).ToString());       // "Parameter 1-8"
                Variables.InstanceVariable tr = devData.GetVariable("TrendMaxMemory", "TB", iTrend);
                // When the variable is missing, the row shows an empty value and nothing is added
                // to the sum.
                if(tr!=null)
                {
                    sValue = tr.ValueStr + " %";
                    dSum += tr.ValueDbl;
                    bSync = VariablesAccess.IsSyncronized("TrendMaxMemory", iTrend);
                }
                else
                    sValue = "";
                AddParameter(sName, sLabel, sValue, bSync, true, parentElement);
            }
            sName = "sgSum";
            sLabel = dictionary.Text("6384");
            // The double sum is formatted with the current culture before " %" is appended. The
            // total row is always marked synchronized and visible.
            sValue = dSum.ToString() + " %";
            AddParameter(sName, sLabel, sValue, true, true, parentElement);
        }

        /// <summary>
        /// After a header message, writes one row per active measurement point. Each row shows
        /// whether that point's FB block bit is set in the alarm selection stored in AB instance 1.
        /// </summary>
        private void StoermeldeRelaisPage(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            string sName;
            string sLabel;
            string sValue;
            bool bSync = false;
            int nFbBlockNo;
            int iPbIndex = 1;
            DtmLibrary.MetScanPrMethods functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
            AddMessage("Lbl1", dictionary.Text("6119"), true, parentElement);
            int nOpe = devData.GetVariable("MaxMstCount").ValueInt;
            // iPbIndex stays 1, so the bit array and the sync flag both come from the first AB
            // instance. That one sync flag is reused for every row.
            ByteArray alarm = new ByteArray(devData.GetVariable("AbAlarmSelection", "AB", iPbIndex).ValueStr);
            bSync = VariablesAccess.IsSyncronized("AbAlarmSelection", iPbIndex);

            for(int iOpe = 1; iOpe <= nOpe; iOpe++)
            {
                if(functions.IsMstActive(new DtmLibrary.DtmMethodArgument(devData, context, dictionary, iOpe)))
                {
                    nFbBlockNo = functions.BlockNoFromItemNo(iOpe, "FB", "", context.DeviceTypeId);
                    sName = "check" + iOpe.ToString();                                      // internal parameter-name                                                                
                    // The label joins the measurement-point text with that point's FbTag, which is
                    // read from FB instance iOpe.
                    sLabel = MetScanPrMethods.MstLabelText(iOpe, context, dictionary) + ": " + devData.GetVariable("FbTag", "FB", iOpe).ValueStr;
                    // Bits are zero-based against one-based block numbers, so FB block 1 tests bit
                    // 0. A set bit shows text "1" and a clear bit shows text "2".
                    if(alarm.GetBit(nFbBlockNo - 1))
                        sValue = dictionary.Text("1");
                    else
                        sValue = dictionary.Text("2");
                    AddParameter(sName, sLabel, sValue, bSync, true, parentElement);
                }
            }
        }

        /// <summary>
        /// Writes up to four hidden child pages: PIN, password, remote PSK and webserver. Inside
        /// each page, a row is added only when its parameter exists in paramList. The fourth
        /// AddParameter argument is true for every row written here.
        /// </summary>
        private void AccessProtectionPage(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            string sLabel;
            string sValue;
            bool bVisible = false;
            // One argument object, carrying BlockNo and paramList, is shared by all four
            // visibility checks and by the activation list.
            DtmLibrary.DtmMethodArgument arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
            DtmLibrary.MetScanPrMethods functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
            #region PIN
            SXmlElement pageElement = new SXmlElement("Page");
            Documentation.AddAttribute("GUIVisible", false.ToString(), pageElement);
            Documentation.AddAttribute("PageName", "PinPage", pageElement); // PageType = PIN
            Documentation.AddAttribute("Label", dictionary.Text("Editor_sId_150519_132646"), pageElement); // Label = "Activation PIN code"

            Parameter parameter = paramList.Items.GetItemByName("PinEnabled");
            if(parameter != null)
            {
                sLabel = dictionary.Text("Editor_sId_150519_132646"); // Label = "Activation PIN code"
                sValue = VariablesAccess.GetValue("PinEnabled", BlockNo);
                bVisible = true;
                AddParameter("PinEnabled", sLabel, sValue, bVisible, true, pageElement);
            }
            parameter = paramList.Items.GetItemByName("Pin");
            if(parameter != null)
            {
                sLabel = dictionary.Text("4337"); // "PIN code"
                sValue = VariablesAccess.GetValue("Pin", BlockNo);
                bVisible = true;
                AddParameter("Pin", sLabel, sValue, bVisible, true, pageElement);
            }
            // The PIN page is attached in every case, even when neither PinEnabled nor Pin exists
            // and the page stays empty.
            parentElement.AddElement(pageElement);
            #endregion

            #region Password
            // The password page is only built when DtmOperationVisible holds. Unlike the PIN page,
            // it is only attached when a PasswordActivated parameter exists.
            if(functions.DtmOperationVisible(arg))
            {
                pageElement = new SXmlElement("Page");
                Documentation.AddAttribute("GUIVisible", false.ToString(), pageElement);
                Documentation.AddAttribute("PageName", "PasswordPage", pageElement); // PageType = Password
                Documentation.AddAttribute("Label", dictionary.Text("Editor_sId_150519_132828"), pageElement); // Label = "Sensor access protection"

                sLabel = dictionary.Text("Editor_sId_150519_132828"); // Label = "Sensor access protection"
                // The activation key is "0" unless PasswordActivated reads exactly 1, in which
                // case it becomes "1". That key selects the activation-list label, so the list
                // must contain an item for both keys.
                sValue = "0"; // hide password by default
                bVisible = true;
                SelectionList activationList = functions.PasswordActivationList(arg);

                parameter = paramList.Items.GetItemByName("PasswordActivated");
                if(parameter != null)
                {
                    // PasswordActivated is read here without a block number, unlike the other
                    // reads in this method, which pass BlockNo.
                    if(VariablesAccess.GetIntValue("PasswordActivated") == 1)
                        sValue = "1";
                    SelctionListItem actItem = activationList.Items.GetItemByName(sValue);
                    AddParameter("PasswordActivated", sLabel, actItem.Label.ToString(), bVisible, true, pageElement);
                    if(VariablesAccess.GetIntValue("PasswordActivated") == 1)
                    {
                        // The password row is only added when the password is activated. It always
                        // shows the fixed mask, and the stored password is never read.
                        sLabel = dictionary.Text("30123");
                        sValue = "******";
                        bVisible = true;
                        AddParameter("PasswordVVO", sLabel, sValue, bVisible, true, pageElement);
                    }
                    parentElement.AddElement(pageElement);
                }
            }
            #endregion

            #region RemotePSK
            // With DtmRemoteAccessVisible true, the remote PSK page is attached even when
            // PskEnabled does not exist and the page stays empty.
            if(functions.DtmRemoteAccessVisible(arg))
            {
                pageElement = new SXmlElement("Page");
                Documentation.AddAttribute("GUIVisible", false.ToString(), pageElement);
                Documentation.AddAttribute("PageName", "RemotePskPage", pageElement);  // PageType = RemotePsk
                Documentation.AddAttribute("Label", dictionary.Text("Editor_sId_150519_133705"), pageElement); // Label = "Remote access protection"

                // remote pin
                parameter = paramList.Items.GetItemByName("PskEnabled");
                if(parameter != null)
                {
                    sLabel = dictionary.Text("Editor_sId_150519_133705"); // Label = "Remote access protection"
                    sValue = VariablesAccess.GetValue("PskEnabled", BlockNo);
                    bVisible = true;
                    AddParameter("PskEnabled", sLabel, sValue, bVisible, true, pageElement);
                }
                parentElement.AddElement(pageElement);
            }
            #endregion

            #region OPC / Webserver
            // The webserver page depends only on WebServerVisible; each of its three rows is added
            // only when the matching parameter is present.
            if(functions.WebServerVisible(arg))
            {
                pageElement = new SXmlElement("Page");
                Documentation.AddAttribute("GUIVisible", false.ToString(), pageElement);
                Documentation.AddAttribute("PageName", "WebServerPage", pageElement);  // PageType = WebServer
                Documentation.AddAttribute("Label", dictionary.Text("Editor_sId_150519_133748"), pageElement); // Label = "Webserver"

                // WebserverEnabled
                parameter = paramList.Items.GetItemByName("WebServerEnabled");
                if(parameter != null)
                {
                    sLabel = dictionary.Text("Editor_sId_150519_133748"); // Label = "Webserver"
                    sValue = VariablesAccess.GetValue("WebServerEnabled", BlockNo);
                    bVisible = true;
                    AddParameter("WebServerEnabled", sLabel, sValue, bVisible, true, pageElement);
                }
                // WebServerUsername
                parameter = paramList.Items.GetItemByName("WebServerUsername");
                if(parameter != null)
                {
                    sLabel = dictionary.Text("6239");   // "User name"
                    sValue = VariablesAccess.GetValue("WebServerUsername", BlockNo);
                    // An empty user name is replaced by a single space, so the row never carries
                    // an empty value.
                    if(sValue == "")
                        sValue = " ";
                    bVisible = true;
                    AddParameter("WebServerUsername", sLabel, sValue, bVisible, true, pageElement);
                }
                // WebServerPassword
                parameter = paramList.Items.GetItemByName("WebServerPassword");
                if(parameter != null)
                {
                    // The password row shows the fixed mask whatever WebServerEnabled holds, and
                    // the stored password is not read.
                    sLabel = dictionary.Text("6250");   // "User password"
                    int isEnabled = VariablesAccess.GetIntValue("WebServerEnabled", BlockNo);
                    if(isEnabled != 0)
                        sValue = "******";
                    else
                        sValue = "******";
                    bVisible = true;
                    AddParameter("WebServerPassword", sLabel, sValue, bVisible, true, pageElement);
                }
                parentElement.AddElement(pageElement);
            }
            #endregion
        }

        private void AccessProtectionPM2Page(string sPageName, SXmlElement parentElement, int BlockNo)
        {
        }
    }
}
