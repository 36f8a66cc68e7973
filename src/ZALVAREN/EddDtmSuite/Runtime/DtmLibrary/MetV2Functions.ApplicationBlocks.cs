/*
 * Builds a scratch XML model of the input (EB), function (FB) and output (AB) blocks for one
 * application, marks which are visible and which conflict, and flattens the visible ones into
 * ApplicationBlockMet entries. Its values come from the device variables in the DtmMethodArgument
 * and from the application templates returned by GetMetApplication. GetUsedApplicationXml uses
 * GetAbBlockName, GetAbRelaisModeLabel and GetAbCurrentModeLabel to fill labels and values.
 * CheckApplicationConfiguration calls RelaisModeSelList in assistant mode to check relay modes.
 * The remaining members build selection lists for output modes and pick the fault relay block per
 * device type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Mit dieser Funktion werden die möglichen Ein- und Ausgänge in Abhängigkeit der aktuellen Applikation ermittelt.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="appValueBackup"></param>
        /// <param name="twoChannelAppBackup"></param>
        /// <param name="appValueTemp"></param>
        /// <returns></returns>

        [DtmFunction("Gibt die verwendeten Blöcke u.Konflikte der aktuellen Anwendung zurück"),
            UsedVariables(""), UsedFunctions("")]
        public List<ApplicationBlockMet> GetUsedApplicationXml(DtmMethodArgument arg, int appValueBackup, bool twoChannelAppBackup, int appValueTemp)
        {
            int i = 0;
            bool equal = false;
            bool conflict = false;
            // equal means the application being shown is the one already stored in the device. EB,
            // FB and AB values are then read from the live device variables; otherwise they come
            // from the template's default AppValues.
            if (appValueBackup == appValueTemp)
                equal = true;

            // The document is only a working structure. Elements are named Eb_NN, Fb_NN and Ab_NN
            // so later steps can find them again by XPath.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<Application/>");

            XmlElement application = (XmlElement)xmlDoc.SelectSingleNode("Application");
            // This "0" is only a placeholder. It is replaced by "true" or "false" at the end of
            // the appValueTemp != 0 branch.
            application.SetAttribute("AppConflict", "0");

            XmlElement eb = xmlDoc.CreateElement("EbList");
            xmlDoc.SelectSingleNode("Application").AppendChild(eb);

            XmlElement fb = xmlDoc.CreateElement("FbList");
            xmlDoc.SelectSingleNode("Application").AppendChild(fb);

            XmlElement ab = xmlDoc.CreateElement("AbList");
            xmlDoc.SelectSingleNode("Application").AppendChild(ab);

            List<ApplicationBlockMet> appBlockMet;

            // An appValueTemp of 0 means no application is selected. Everything is skipped, the
            // three lists stay empty, and the method returns an empty list.
            if (appValueTemp != 0)
            {
                string deviceType;
                deviceType = DocumentationUtil.FormattedVariableValue("DeviceType", arg);
                MetApplications applicationXml = GetMetApplication(arg);

                // Each of the three lookups repeats the same template search by device type, block
                // number and application value. Each one dereferences every step, so the device
                // type and application must exist in the template set.
                EbList ebApplicationList = applicationXml.Items.GetItemByName(deviceType).ApplicationList.GetItemByApp(arg.BlockNo, appValueTemp).EbList;
                FbList fbApplicationList = applicationXml.Items.GetItemByName(deviceType).ApplicationList.GetItemByApp(arg.BlockNo, appValueTemp).FbList;
                AbList abApplicationList = applicationXml.Items.GetItemByName(deviceType).ApplicationList.GetItemByApp(arg.BlockNo, appValueTemp).AbList;

                // fbSourceA is indexed from 1 to match block numbers, and slot 0 stays unused. It
                // is sized Count+1, so the two-channel branch, which writes slot 2, needs at least
                // two FB template entries.
                string[] fbSourceA = new string[fbApplicationList.Count + 1];

                // A two-channel application fills the sources of FB blocks 1 and 2. A one-channel
                // application fills only slot 1, taken from the block arg.BlockNo.
                if (!IsOneChannelApplication(arg))
                {
                    if (equal)
                    {
                        fbSourceA[1] = arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueStr;
                        fbSourceA[2] = arg.Variables.GetVariable("FbSourceBlock", "FB", 2).ValueStr;
                    }
                    else
                    {
                        fbSourceA[1] = fbApplicationList[0].Items.GetItemByName("FbSourceBlock").AppValue;
                        fbSourceA[2] = fbApplicationList[1].Items.GetItemByName("FbSourceBlock").AppValue;
                    }
                }
                else
                {
                    if (equal)
                        fbSourceA[1] = arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueStr;
                    else
                        fbSourceA[1] = fbApplicationList[0].Items.GetItemByName("FbSourceBlock").AppValue;
                }
                int ebCount;
                // An element is created for every EB up to MaxEbCount, visible or not, so the
                // flattening step at the end only has to filter on Visible.
                ebCount = arg.Variables.GetVariable("MaxEbCount").ValueInt;
                for (i = 1; i <= ebCount; i++)
                {
                    int value = i;
                    // The "00" format pads the name to two digits: Eb_01 through Eb_09, then Eb_10
                    // and up.
                    eb = xmlDoc.CreateElement("Eb_" + i.ToString("00"));
                    eb.SetAttribute("blNo", i.ToString());
                    // IsEbApplicationElement decides membership from the FB source blocks
                    // collected in fbSourceA.
                    if (IsEbApplicationElement(arg, fbSourceA, i))
                    {
                        // Label numbering restarts after 15. For example, i = 17 gives label
                        // number 2, while i = 1..15 keep their own number.
                        if (value > 15)
                            value = i - 15;
                        eb.SetAttribute("Label", arg.Dictionary.Text("editorA_sId_119", value.ToString()));
                        eb.SetAttribute("Value", GetEbBlockName(arg, "EbType", i));
                        eb.SetAttribute("Visible", "true");
                        eb.SetAttribute("Conflict", "0");
                    }
                    else
                        eb.SetAttribute("Visible", "false");

                    xmlDoc.SelectSingleNode("Application/EbList").AppendChild(eb);
                }

                int fbCounter;
                // Every FB up to MaxFbCount gets an element that starts hidden. Only blocks
                // accepted by IsFbApplicationElement become visible and get a Value.
                fbCounter = arg.Variables.GetVariable("MaxFbCount").ValueInt;
                for (i = 1; i <= fbCounter; i++)
                {
                    fb = xmlDoc.CreateElement("Fb_" + i.ToString("00"));
                    fb.SetAttribute("blNo", i.ToString());
                    fb.SetAttribute("Label", arg.Dictionary.Text("7142", i.ToString()));
                    fb.SetAttribute("Visible", "false");
                    if (IsFbApplicationElement(arg, i))
                    {
                        if (equal)
                            fb.SetAttribute("Value", arg.Variables.GetVariable("FbTag", "FB", i).ValueStr);
                        else
                            fb.SetAttribute("Value", arg.Dictionary.Text(fbApplicationList[i - arg.BlockNo].Items.GetItemByName("FbTag").DictionaryId));
                        fb.SetAttribute("Visible", "true");
                        fb.SetAttribute("Conflict", "0");
                    }
                    xmlDoc.SelectSingleNode("Application/FbList").AppendChild(fb);
                }

                //Temporäre Werte lesen für Ab + Conflict implementierung
                int abCounter;
                // AB elements are built from device variables when equal is true, and from the
                // template otherwise. Both branches leave every AB hidden with Conflict 0;
                // visibility is decided afterwards.
                abCounter = arg.Variables.GetVariable("MaxAbCount").ValueInt;
                if (equal)
                {
                    for (i = 1; i <= abCounter; i++)
                    {
                        int hilfsAb = 0;
                        ab = xmlDoc.CreateElement("Ab_" + i.ToString("00"));

                        ab.SetAttribute("blNo", i.ToString());
                        // An AB without an AbSourceBlock variable gets only blNo, Visible and
                        // Conflict, with no Label or Value.
                        if (arg.Variables.GetVariable("AbSourceBlock", "AB", i) != null)
                        {
                            // AbType 3 or 10 gets the current-output label numbered i - 1 (i = 2
                            // gives 1). AbType 1, 8 or 13 gets the relay label numbered i - 7 (i =
                            // 9 gives 2). Any other type gets no label or value.
                            switch (arg.Variables.GetVariable("AbType", "AB", i).ValueInt)
                            {
                                case 3:
                                case 10:
                                    hilfsAb = i - 1;
                                    ab.SetAttribute("Label", arg.Dictionary.Text("6139", hilfsAb.ToString()));
                                    ab.SetAttribute("Value", GetAbBlockName(arg, "AbCurrentModeSel", i));
                                    break;
                                case 1:
                                case 8:
                                case 13:
                                    hilfsAb = i - 7;
                                    ab.SetAttribute("Label", arg.Dictionary.Text("4347", hilfsAb.ToString()));
                                    ab.SetAttribute("Value", GetAbBlockName(arg, "AbRelaisModeSel", i));
                                    break;
                            }
                        }
                        // All ABs start hidden here. The template pass below makes the ones used
                        // by the application visible.
                        ab.SetAttribute("Visible", "false"); // false damit std. nicht angezeigt wird
                        ab.SetAttribute("Conflict", "0");

                        xmlDoc.SelectSingleNode("Application/AbList").AppendChild(ab);
                    }
                }
                else
                {
                    for (i = 1; i <= abCounter; i++)
                    {
                        ab = xmlDoc.CreateElement("Ab_" + i.ToString("00"));
                        ab.SetAttribute("blNo", i.ToString());
                        // Scans the whole template AB list for entries whose BlockNo equals the
                        // current output number.
                        for (int j = 0; j < abApplicationList.Count; j++)
                        {
                            int hilfsAb = 0;
                            if (i == abApplicationList[j].BlockNo)
                            {
                                // A matching entry replaces the element created before the scan.
                                // If several template entries share a BlockNo, the last one
                                // processed is the one appended.
                                ab = xmlDoc.CreateElement("Ab_" + i.ToString("00"));

                                ab.SetAttribute("blNo", i.ToString());
                                // The template's AbType item must exist and hold an integer,
                                // because int.Parse throws on a null or non-numeric value.
                                switch (int.Parse(abApplicationList[j].Items.GetItemByName("AbType")?.AppValue))
                                {
                                    case 3:
                                    case 10:
                                        hilfsAb = i - 1;
                                        ab.SetAttribute("Label", arg.Dictionary.Text("6139", hilfsAb.ToString()));
                                        // The Value is first taken from the device variable. It is
                                        // then overwritten with the template's mode label when the
                                        // template carries an AbCurrentModeSel item; unknown modes
                                        // yield "".
                                        ab.SetAttribute("Value", GetAbBlockName(arg, "AbCurrentModeSel", i));
                                        string pvMode2 = abApplicationList[j].Items.GetItemByName("AbCurrentModeSel")?.AppValue;
                                        if (pvMode2 != null)
                                            ab.SetAttribute("Value", GetAbCurrentModeLabel(arg, int.Parse(pvMode2)));
                                        break;
                                    case 1:
                                    case 8:
                                    case 13:
                                        hilfsAb = i - 7;
                                        ab.SetAttribute("Label", arg.Dictionary.Text("4347", hilfsAb.ToString()));
                                        // For relay outputs there is no device-variable fallback,
                                        // so Value stays unset when the template has no
                                        // AbRelaisModeSel item.
                                        string pvMode = abApplicationList[j].Items.GetItemByName("AbRelaisModeSel")?.AppValue;
                                        if (pvMode != null)
                                            ab.SetAttribute("Value", GetAbRelaisModeLabel(arg, int.Parse(pvMode)));
                                        break;
                                }
                            }
                            else continue;
                        }
                        ab.SetAttribute("Visible", "false"); // false damit std. nicht angezeigt wird
                        ab.SetAttribute("Conflict", "0");
                        xmlDoc.SelectSingleNode("Application/AbList").AppendChild(ab);
                    }
                }

                // relaisSrcAbA is indexed by template entry position (1..Count), not by AB block
                // number. Slots stay null for entries that are skipped.
                string[] relaisSrcAbA = new string[abApplicationList.Count + 1];

                for (i = 1; i <= abApplicationList.Count; i++)
                {

                    DeviceVersionInfo versionInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion")
                                                                                .ValueStr);

                    // Template entries whose Version is above the firmware's composite number are
                    // ignored. For example, a composite of 1020 against a Version of "1030" leaves
                    // the slot null. Version must parse as an integer.
                    if (versionInfo.Composite >= int.Parse(abApplicationList[i - 1].Version))
                    {
                        if (abApplicationList[i - 1].Items.GetItemByName("AbSourceBlock") != null)
                            relaisSrcAbA[i] = abApplicationList[i - 1].Items.GetItemByName("AbSourceBlock").AppValue;
                    }
                }
                for (i = 1; i <= abApplicationList.Count; i++)
                {
                    if (relaisSrcAbA[i] != null)
                    {
                        // IsAbApplicationElement is evaluated for slot i of the template sources.
                        // The matching element is then located through that entry's BlockNo, not
                        // through i.
                        if (IsAbApplicationElement(arg, relaisSrcAbA, i))
                        {
                            int aktAb = abApplicationList[i - 1].BlockNo;
                            // The element is found by the same two-digit name used when it was
                            // created.
                            ab = (XmlElement)xmlDoc.SelectSingleNode("Application/AbList/Ab_" + aktAb.ToString("00"));
                            // A template output is shown only when the device actually has an
                            // AbSourceBlock variable for that block.
                            if (arg.Variables.GetVariable("AbSourceBlock", "AB", aktAb) != null)
                            {
                                ab.SetAttribute("Visible", "true");
                                ab.SetAttribute("Conflict", "0");
                            }
                        }
                    }
                }

                // checkt aktuelle appliaktion mit Bl 1 und 2 + conflict

                int blockNo = 1;
                // abSrcA holds the device's current source block for each AB, indexed by block
                // number 1..MaxAbCount. Entries stay null where the variable is absent.
                string[] abSrcA = new string[abCounter + 1];

                for (i = 1; i <= abCounter; i++)
                {
                    if (arg.Variables.GetVariable("AbSourceBlock", "AB", i) != null)
                        abSrcA[i] = arg.Variables.GetVariable("AbSourceBlock", "AB", i).ValueStr;
                }

                // Decides which block's current configuration the outputs are compared against,
                // and whether the comparison runs at all.
                bool isconflictchecked = true;
                if (equal)
                {
                    blockNo = arg.BlockNo;
                    // Example: with equal true, BlockNo 2 and a two-channel backup application, no
                    // conflict check is done.
                    if (blockNo == 2 & twoChannelAppBackup)
                        isconflictchecked = false;
                }
                else
                {
                    // When the application changed, the comparison uses the other block: BlockNo 1
                    // compares with block 2, and BlockNo 2 keeps blockNo 1. The check is skipped
                    // when that other block is 2 and either the new or the stored application is
                    // two-channel.
                    if (arg.BlockNo == 1) blockNo = 2;
                    if (blockNo == 2 && (IsTwoChannelApplication(arg) | twoChannelAppBackup))
                        isconflictchecked = false;
                }

                if (isconflictchecked)
                {
                    {
                        DtmMethodArgument argTemp;
                        // argTemp shares the variables, context, dictionary and parameter list,
                        // and differs only in block number. IsAbApplicationElement therefore
                        // judges the outputs for blockNo.
                        argTemp = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, blockNo, arg.ParameterList);

                        for (i = 1; i <= abCounter; i++)
                        {
                            ab = (XmlElement)xmlDoc.SelectSingleNode("Application/AbList/Ab_" + i.ToString("00"));
                            // Outputs with no element or no device source block are not checked.
                            if (ab != null && abSrcA[i] != null)
                            {
                                if (equal)
                                {
                                    // With an unchanged application, Conflict "1" marks either an
                                    // output the device assigns to this block that the template
                                    // hid (it is made visible), or a visible output the device
                                    // does not assign.
                                    if (IsAbApplicationElement(argTemp, abSrcA, i))
                                    {
                                        if (ab.GetAttribute("Visible") == "false")
                                        {
                                            ab.SetAttribute("Visible", "true");
                                            ab.SetAttribute("Conflict", "1");
                                            conflict = true;
                                        }
                                    }
                                    else
                                    {
                                        if (ab.GetAttribute("Visible") == "true")
                                        {
                                            ab.SetAttribute("Conflict", "1");
                                            // AppendChild on a node that is already in AbList
                                            // moves it to the end, so conflicting outputs follow
                                            // the others in the returned list.
                                            xmlDoc.SelectSingleNode("Application/AbList").AppendChild(ab);
                                            conflict = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // With a changed application, Conflict "2" marks an output the
                                    // new application shows that the other block's current
                                    // configuration also claims.
                                    if (IsAbApplicationElement(argTemp, abSrcA, i))
                                    {
                                        if (ab.GetAttribute("Visible") == "true")
                                        {
                                            ab.SetAttribute("Conflict", "2");
                                            xmlDoc.SelectSingleNode("Application/AbList").AppendChild(ab);
                                            conflict = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // AppConflict is set to "true" or "false" only in this branch. It stays "0" when
                // no application is selected.
                application = (XmlElement)xmlDoc.SelectSingleNode("Application");
                if (conflict)
                    application.SetAttribute("AppConflict", "true");
                else
                    application.SetAttribute("AppConflict", "false");

            }
            appBlockMet = new List<ApplicationBlockMet>();

            if (appValueTemp != 0)
            {
                ApplicationBlockMet applBlckMet = new ApplicationBlockMet();
                // The results are flattened in the order EB, FB, AB, each in document order,
                // taking only elements with Visible "true". Only AB entries carry a conflict code.
                XmlElement ebAppElem = (XmlElement)xmlDoc.SelectSingleNode("Application/EbList");
                foreach (XmlElement xmlEle in ebAppElem.ChildNodes)
                {
                    if (xmlEle.GetAttribute("Visible") == "true")
                    {
                        applBlckMet = new ApplicationBlockMet();
                        applBlckMet.BlockLabel = xmlEle.GetAttribute("Label");
                        applBlckMet.BlockValue = xmlEle.GetAttribute("Value");
                        appBlockMet.Add(applBlckMet);
                    }
                }

                ebAppElem = (XmlElement)xmlDoc.SelectSingleNode("Application/FbList");
                foreach (XmlElement xmlEle in ebAppElem.ChildNodes)
                {
                    if (xmlEle.GetAttribute("Visible") == "true")
                    {
                        applBlckMet = new ApplicationBlockMet();
                        applBlckMet.BlockLabel = xmlEle.GetAttribute("Label");
                        applBlckMet.BlockValue = xmlEle.GetAttribute("Value");
                        appBlockMet.Add(applBlckMet);
                    }
                }

                ebAppElem = (XmlElement)xmlDoc.SelectSingleNode("Application/AbList");
                foreach (XmlElement xmlEle in ebAppElem.ChildNodes)
                {
                    if (xmlEle.GetAttribute("Visible") == "true")
                    { 
                        applBlckMet = new ApplicationBlockMet();
                        applBlckMet.BlockLabel = xmlEle.GetAttribute("Label");
                        applBlckMet.BlockValue = xmlEle.GetAttribute("Value");
                        applBlckMet.BlockConflict = xmlEle.GetAttribute("Conflict");
                        appBlockMet.Add(applBlckMet);
                    }
                }
            }
            // The list is empty when appValueTemp is 0 or when no element ended up visible.
            return appBlockMet;
        }
        /// <summary>
        /// Es wird geprüft, ob die angegebene Seite eine EB/AB-Seite im Assistenten ist
        /// </summary>
        /// <param name="pageName"></param>
        /// <returns></returns>
        [DtmFunction("Eine EB/AB-Seite im Assistenten"),
            UsedVariables(""),
            UsedFunctions("")]
        public override bool IsBlockPageName(string pageName)
        {
            // An exact, case-sensitive match against six page names. Any other value, including
            // null, returns false.
            if (pageName == "Mst_Outputs_Relay" ||
                    pageName == "Outputs_Relay_Monitoring" ||
                    pageName == "Outputs_Relay_SwitchingPoint" ||
                    pageName == "Outputs_Relay_Pump" ||
                    pageName == "Outputs_Relay_PumpWeatherPoint" ||
                    pageName == "2Ch-OutputsRelais-Mst3")
            {
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Bezeichnung für den ausgewählten AB-Block
        /// </summary>
        /// <param name="varId"></param>
        /// <param name="blNo"></param>
        /// <returns></returns>
        [DtmFunction("Bezeichnung für den ausgewählten AB-Block"),
            UsedVariables(""),
            UsedFunctions("FormattedVariableValue")]
        public string GetAbBlockName(DtmMethodArgument arg, string varId, int blNo)
        {
            // The parameter definition is looked up by varId in arg.ParameterList and passed with
            // blNo, so the formatted value is that of block blNo rather than arg.BlockNo.
            return DocumentationUtil.FormattedVariableValue(varId, arg.Context, arg.Variables,
                                                            arg.ParameterList.Items.GetItemByName(varId), arg.Dictionary, blNo);
        }
        [DtmFunction("Bezeichnung für den ausgewählten AB-Block"),
            UsedVariables(""),
            UsedFunctions("")]
        public string GetAbRelaisModeLabel(DtmMethodArgument arg, int mode)
        {
            // Uses the same numeric mode values that RelaisModeSelList offers. Any value not
            // listed returns an empty string.
            string strvalue = "";
            switch (mode)
            {
                case 1: strvalue = arg.Dictionary.Text("6077"); break;
                case 2: strvalue = arg.Dictionary.Text("6078"); break;
                case 3: strvalue = arg.Dictionary.Text("6079"); break;
                case 4: strvalue = arg.Dictionary.Text("6080"); break;
                case 12: strvalue = arg.Dictionary.Text("6335"); break;
                case 13: strvalue = arg.Dictionary.Text("6339"); break;
                case 5: strvalue = arg.Dictionary.Text("6393"); break;
                case 6: strvalue = arg.Dictionary.Text("6392"); break;
                case 14: strvalue = arg.Dictionary.Text("editorB_sId_510", "1"); break;
                case 15: strvalue = arg.Dictionary.Text("editorB_sId_510", "2"); break;
                case 16: strvalue = arg.Dictionary.Text("editorB_sId_510", "3"); break;
                case 17: strvalue = arg.Dictionary.Text("editorB_sId_510", "4"); break;

            }
            return strvalue;
        }
        [DtmFunction("Bezeichnung für den ausgewählten AB-Block"),
            UsedVariables(""),
            UsedFunctions("")]
        public string GetAbCurrentModeLabel(DtmMethodArgument arg, int mode)
        {
            string strvalue = "";
            switch (mode)
            {
                // Mode 34 and any unlisted value return an empty string. The values match those
                // offered by AusgangsbetriebsartStrom.
                case 33: strvalue = arg.Dictionary.Text("7059"); break;
                case 35: strvalue = arg.Dictionary.Text("3570"); break;
                case 36: strvalue = arg.Dictionary.Text("editorC_sId_180530_100612"); break;
                case 12: strvalue = arg.Dictionary.Text("6335"); break;
                case 13: strvalue = arg.Dictionary.Text("6339"); break;
                case 34: break;
            }
            return strvalue;
        }

        /// <summary>
        /// Mit dieser Funktion werden Änderungen an der EB bzw. AB-Konfiguration gecheckt
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="appNo"></param>
        /// <returns></returns>
        [DtmFunction("Anwendungen auf Änderungen der Konfiguration checken (Eingänge/Ausgänge)"),
        UsedVariables("FbSourceBlock,FbApplicationType,DeviceType,AbSourceBlock"),
        UsedFunctions("")]
        public bool CheckApplicationConfiguration(DtmMethodArgument arg, int appNo)
        {
            // Returns true only when FbApplicationType of block appNo formats to non-empty text
            // and, for a nonzero type, every AB's assignment to appNo matches the template and
            // relay modes in AB 8-13 are all offered. A zero type with non-empty text skips the
            // loop and returns true.
            int i = 1;
            string fbApplicationType = "";
            bool isGeraeteEbUsed = true;
            bool isEbAbChanged = true;
            bool identityAbCheck = true;

            // The templates are loaded through a separate MetV2Functions instance, not through
            // this one.
            MetV2Functions metFunction = new MetV2Functions();

            DtmMethodArgument argTemp;
            // argTemp targets block appNo, so FbApplicationType is formatted for that block rather
            // than for arg.BlockNo.
            argTemp = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, appNo, arg.ParameterList);

            // i holds the application number until it is reused as the loop counter for the
            // outputs.
            i = arg.Variables.GetVariable("FbApplicationType", "FB", appNo).ValueInt;
            fbApplicationType = DocumentationUtil.FormattedVariableValue("FbApplicationType", argTemp);
            if (fbApplicationType == "") isGeraeteEbUsed = false;
            if (i != 0 && fbApplicationType != "")
            {

                string deviceType;
                deviceType = DocumentationUtil.FormattedVariableValue("DeviceType", arg);
                MetApplications applicationXml = metFunction.GetMetApplication(arg);

                EbList ebApplicationList = applicationXml.Items.GetItemByName(deviceType).ApplicationList.GetItemByApp(appNo, i).EbList;
                FbList fbApplicationList = applicationXml.Items.GetItemByName(deviceType).ApplicationList.GetItemByApp(appNo, i).FbList;
                AbList abApplicationList = applicationXml.Items.GetItemByName(deviceType).ApplicationList.GetItemByApp(appNo, i).AbList;

                int abCounter = arg.Variables.GetVariable("MaxAbCount").ValueInt;
                string relaisSrcAbA = "";
                string abSrcA = "";
                for (i = 1; i <= abCounter; i++)
                {
                    relaisSrcAbA = "";
                    abSrcA = "";
                    bool isAbValid = true;
                    if (arg.Variables.GetVariable("AbSourceBlock", "AB", i) != null)
                    {
                        abSrcA = arg.Variables.GetVariable("AbSourceBlock", "AB", i).ValueStr;
                        // Only sources equal to appNo count. "0" or another block becomes "". For
                        // example, with appNo 1, a source of "2" becomes "".
                        if (abSrcA == "0" || abSrcA != appNo.ToString()) abSrcA = "";
                        if (abSrcA != "")
                        {
                            // SeMoRelais eingetragen
                            if (i >= 8 && i <= 13)
                            {
                                // For AB 8 to 13 with a source block, the stored relay mode must
                                // appear in the list RelaisModeSelList builds for that output;
                                // isAbValid stays false otherwise.
                                isAbValid = false;
                                int curAbRelaisMod = arg.Variables.GetVariable("AbRelaisModeSel", "AB", i).ValueInt;
                                // argAb targets output i with AssistantMode set, so
                                // RelaisModeSelList takes its assistant branch. That branch's
                                // modes depend on the application type of the output's source
                                // block.
                                DtmMethodArgument argAb = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
                                argAb.AssistantMode = true;
                                var abRelaisModeList = RelaisModeSelList(argAb);
                                for (int j = 0; j < abRelaisModeList.Items.Count; j++)
                                {
                                    if (curAbRelaisMod == abRelaisModeList.Items[j].NumValue)
                                        isAbValid = true;
                                }
                            }
                        }
                    }
                    // One invalid relay mode makes the whole check return false.
                    if (!isAbValid) identityAbCheck = false;
                    // Template entries without an AbSourceBlock item are ignored. If several
                    // entries share block i, the last one wins.
                    for (int j = 1; j <= abApplicationList.Count; j++)
                    {
                        if (abApplicationList[j - 1].Items.GetItemByName("AbSourceBlock") != null)
                        {
                            if (abApplicationList[j - 1].BlockNo == i)
                            {
                                relaisSrcAbA = abApplicationList[j - 1].Items.GetItemByName("AbSourceBlock").AppValue;
                                if (relaisSrcAbA == "0" || relaisSrcAbA != appNo.ToString()) relaisSrcAbA = "";
                            }
                        }
                    }
                    // A mismatch in either direction fails the check. For example, the device
                    // assigns AB 9 to appNo but the template does not, or the other way round.
                    if (relaisSrcAbA != abSrcA) isEbAbChanged = false;
                }
            }
            if ((isEbAbChanged & identityAbCheck) && isGeraeteEbUsed) return true;
            else return false;
        }

        [DtmFunction("Liste für Ausgangsbetriebsart bei Stromausgang"),
          UsedVariables("AbApprovalWhg,FirmwareVersion"),
          UsedFunctions("IsWhgAB")]
        public override SelectionList AusgangsbetriebsartStrom(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Device type "160662" gets only modes 33 and 35. Other devices always get 33 and 34,
            // plus 35, 36, 12 and 13 when IsWhgAB is false for this block.
            if (arg.Context.DeviceTypeId == "160662")
            {
                list.Items.Add(new SelctionListItem(33.ToString(), arg.Dictionary.Text("7059")));
                list.Items.Add(new SelctionListItem(35.ToString(), arg.Dictionary.Text("3570")));
            }
            else
            {
                // Current Mode
                list.Items.Add(new SelctionListItem(33.ToString(), arg.Dictionary.Text("7059")));
                list.Items.Add(new SelctionListItem(34.ToString(), arg.Dictionary.Text("editorC_sId_180530_100523")));
                if (!IsWhgAB(arg.BlockNo, arg.Variables))
                {
                    list.Items.Add(new SelctionListItem(35.ToString(), arg.Dictionary.Text("3570")));
                    list.Items.Add(new SelctionListItem(36.ToString(), arg.Dictionary.Text("editorC_sId_180530_100612")));
                    list.Items.Add(new SelctionListItem(12.ToString(), arg.Dictionary.Text("6335")));
                    list.Items.Add(new SelctionListItem(13.ToString(), arg.Dictionary.Text("6339")));
                }
            }

            return list;
        }

        [DtmFunction("Liste für Betriebsart bei Relaisausgängen"),
          UsedVariables("ApprovalSil,AbApprovalWhg,FirmwareVersion,AbSourceBlock,FbApplicationType,MaxRelaisCount,AbType"),
          UsedFunctions("ItemNoFromBlockNo,GetPossibleFaultRelaisAb,IsTwoChannelType")]
        public override SelectionList RelaisModeSelList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            int whgApproval = 0;
            var v = arg.Variables.GetVariable("AbApprovalWhg", "AB", arg.BlockNo);
            if (v != null)
                whgApproval = v.ValueInt;
            int silApproval = 0;
            v = arg.Variables.GetVariable("ApprovalSil");
            if (v != null)
                silApproval = v.ValueInt;
            bool onlyFaultRelais = false;

            int itemNo = ItemNoFromBlockNo(arg.BlockNo, "AB", arg.Context.DeviceTypeId);
            // The fault relay block comes from GetPossibleFaultRelaisAb. Outside assistant mode,
            // that block gets item 0 ahead of the other modes.
            if (arg.BlockNo == GetPossibleFaultRelaisAb(arg))
            {
                onlyFaultRelais = true;
            }

            if (onlyFaultRelais && !arg.AssistantMode)
            {
                list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6076")));
            }


            // In assistant mode the offered modes depend on the application type of the FB that
            // feeds this relay. The relay's AbSourceBlock variable must exist, because ValueInt is
            // read from it directly.
            if (arg.AssistantMode)
            {
                // EBxxType zum Relais
                int relaisBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
                int appNo = arg.Variables.GetVariable("FbApplicationType", "FB", relaisBlock).ValueInt;

                // The listed application types get modes 1 to 4, and types 5 and 10 get only pump
                // modes 14 to 17. Any other type leaves the list without assistant items.
                switch (appNo)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 8:
                    case 9:
                    case 128:
                    case 129:
                    case 130:
                    case 131:
                    case 132:
                    case 133:
                        list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6077")));
                        list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("6078")));
                        list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("6079")));
                        list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("6080")));
                        break;
                    // Each pump item is passed to AddExt together with its PumpControlNListVisible
                    // delegate and arg.
                    case 5:
                    case 10:
                        // Nur PumpenAB zulassen
                        list.Items.AddExt(new SelctionListItem(14, arg.Dictionary.Text("editorB_sId_510", "1")), PumpControl1ListVisible, arg);
                        list.Items.AddExt(new SelctionListItem(15, arg.Dictionary.Text("editorB_sId_510", "2")), PumpControl2ListVisible, arg);
                        list.Items.AddExt(new SelctionListItem(16, arg.Dictionary.Text("editorB_sId_511", "3")), PumpControl3ListVisible, arg);
                        list.Items.AddExt(new SelctionListItem(17, arg.Dictionary.Text("editorB_sId_511", "4")), PumpControl4ListVisible, arg);
                        break;
                    default:
                        // NICHTS
                        break;
                }
            }
            else
            {
                // Alle RelaisAB zulassen
                list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6077")));
                list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("6078")));
                list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("6079")));
                list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("6080")));
                list.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("6335")));
                list.Items.Add(new SelctionListItem(13, arg.Dictionary.Text("6339")));
                list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("6393")));
                list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("6392")));
                // maxNonOutput is the highest block offered pump modes. For example, a
                // MaxRelaisCount of 5 gives 12, an AbType of 6 lowers it to 11, and a two-channel
                // type fixes it at 11. Blocks above the limit get no pump items.
                int maxNonOutput = 7 + arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
                if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 6)
                {
                    maxNonOutput--;
                }

                if (IsTwoChannelType(arg))
                    maxNonOutput = 11;

                if (arg.BlockNo <= maxNonOutput)
                {
                    // Nur PumpenAB zulassen
                    list.Items.AddExt(new SelctionListItem(14, arg.Dictionary.Text("editorB_sId_510", "1")), PumpControl1ListVisible, arg);
                    list.Items.AddExt(new SelctionListItem(15, arg.Dictionary.Text("editorB_sId_510", "2")), PumpControl2ListVisible, arg);
                    list.Items.AddExt(new SelctionListItem(16, arg.Dictionary.Text("editorB_sId_511", "3")), PumpControl3ListVisible, arg);
                    list.Items.AddExt(new SelctionListItem(17, arg.Dictionary.Text("editorB_sId_511", "4")), PumpControl4ListVisible, arg);
                }
            }

            // The returned list is what FilterVisibleItems yields for arg.GenerateMaxEnumList, not
            // the raw list.
            return list.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        public override int GetPossibleFaultRelaisAb(DtmMethodArgument arg)
        {
            // Maps the device type id to the AB block used as fault relay. The first group and any
            // unlisted id give 3.
            switch (arg.Context.DeviceTypeId)
            {
                case "162140":
                case "162340":
                case "162840":
                    return 3;
                case "162160":
                case "162360":
                case "162860":
                    // For the second group, the sub-device id parsed from the device type id
                    // decides the block: 6 when its DeviceTypeNo is 162, 362 or 862, otherwise 4.
                    ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                    if (subDeviceId.DeviceTypeNo == "162" || subDeviceId.DeviceTypeNo == "362" || subDeviceId.DeviceTypeNo == "862")
                        return 6;
                    return 4;
                default:
                    return 3;
            }
        }
    }
}
