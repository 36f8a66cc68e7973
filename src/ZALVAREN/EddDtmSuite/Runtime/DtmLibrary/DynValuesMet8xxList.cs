/*
 * Builds and updates an XML document named DynValues that lists a device's dynamic values, grouped
 * per block (SB_001, DeviceStatus, EB_nnn, MST_nnn, AB_nnn, PB_nnn, TB_nnn). DynList creates the
 * groups and their value elements from the device variables in devData, with empty value
 * attributes and fixed pnr/i1..i4 attributes on many of them. UpdateDynList takes such a document
 * back, sets each group's enabled flag from the current device variables, and refreshes unit and
 * format attributes for MST and PB groups. The static SetDeviceStatus fills DeviceStatus/STATUS
 * from SB_001/STATUS and the MstSTATUS values of the MST groups. SetDeviceStatus needs the
 * SB_001/STATUS and DeviceStatus/STATUS nodes that DynList creates, and only reports a real status
 * once SB_001/STATUS has the status "allDataLoaded".
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Holds the device data, parameter list, context and text provider given to the constructor;
    /// DynList and UpdateDynList read them, while the static SetDeviceStatus gets its context and
    /// text provider as arguments instead.
    /// </summary>
    public class DynValuesMet8xxList
    {
        /// <summary>
        /// Source of every per-block lookup (GetVariable by name, block tag and index) and of the
        /// block counts such as MaxEbCount that bound the loops in DynList.
        /// </summary>
        private InstanceVariables devData;
        /// <summary>
        /// Only passed on into each DtmMethodArgument.
        /// </summary>
        private Parameters parList;
        /// <summary>
        /// Its FunctionNameSpace selects the function set used in DynList, and its DeviceTypeId is
        /// checked in UpdateDynList.
        /// </summary>
        private DtmContext context;
        private  TextProvider dictionary;

        /// <summary>
        /// Stores the four references as given, without checks.
        /// </summary>
        public DynValuesMet8xxList(DtmContext context, InstanceVariables devData, Parameters parList, TextProvider dictionary)
        {
            this.devData = devData;
            this.parList = parList;
            this.context = context;
            this.dictionary = dictionary;
        }

        /// <summary>
        /// XML-Dokument für die dynamischen Variablen
        /// </summary>
        public string DynList()
        {
            // Rebuilt for each block index in the EB and MST loops so that IsMstActive and the
            // totalizer label calls see the right index.
            DtmMethodArgument arg;
            MetV2Functions met;
            System.Xml.XmlElement elem;
            System.Xml.XmlElement elemGroup;
            // The result is built in this document and returned as a string; the document itself
            // is not kept by the class.
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();


            // SB, EB, ProgBlocks
            doc.LoadXml("<DynValues simulation=\"0\" simulationGroup=\"1\" simulationVariable=\"2\" commError=\"0\"/>");

            string name = "";
            string devBlock = "";
            arg = new DtmMethodArgument(devData, context, dictionary, 0, parList);
            // The as-cast yields null when the namespace's function set is not a MetV2Functions;
            // the first met.IsMstActive call then throws a NullReferenceException.
            met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;

            // A single unit table serves every unitStr lookup in this method; Unit takes the
            // integer unit selection, while unitCode stores the same variable's ValueStr.
            UnitList units = new UnitList(2);

            // SB
            elem = doc.CreateElement("SB_001");
            // The SB group is always enabled, and UpdateDynList also enables it every time.
            elem.SetAttribute("enabled", "1");
            doc.DocumentElement.AppendChild(elem);

            // The path starts at the document root and returns the group that was just appended,
            // because each group name occurs once.
            elemGroup = (System.Xml.XmlElement)doc.SelectSingleNode("DynValues/SB_001");

            // Both status entries get the same empty value attributes and differ only in pnr and
            // i1 (72/1 for STATUS, 225/0 for NAMURSTATUS).
            string[] statusVariables = "STATUS;NAMURSTATUS".Split(';');
            for (int k = 0; k < statusVariables.Length; k++)
            {
                elem = doc.CreateElement(statusVariables[k]);
                elem.SetAttribute("enabled", "1");
                elem.SetAttribute("idx", "");
                elem.SetAttribute("valueStr", "");
                elem.SetAttribute("valueStrFm", "---");
                elem.SetAttribute("status", "");
                elem.SetAttribute("nameId", "");
                elem.SetAttribute("unitCode", "");
                elem.SetAttribute("unitStr", "");
                if (statusVariables[k] == "STATUS")
                {
                    elem.SetAttribute("pnr", "72");
                    elem.SetAttribute("i1", "1");
                }
                else
                {
                    elem.SetAttribute("pnr", "225");
                    elem.SetAttribute("i1", "0");
                }
                elem.SetAttribute("i2", "0");
                elemGroup.AppendChild(elem);
            }

            // Systemzeit
            foreach (string stateName in "ParamStateSilActive;ParamStateState;ParamStateConnectionState;ParamStateBusId;SystemTime".Split(';'))
            {
                // These five entries carry no enabled attribute; UpdateDynList adds one when it
                // enables the children of SB_001, unless the device type is skipped there.
                elem = doc.CreateElement(stateName);
                elem.SetAttribute("valueStr", "");
                elem.SetAttribute("valueStrFm", "---");
                elem.SetAttribute("status", "");
                elemGroup.AppendChild(elem);
            }

            elem = doc.CreateElement("SystemTimeDifference");
            elem.SetAttribute("valueStr", "0");
            elem.SetAttribute("valueStrFm", "---");
            elem.SetAttribute("status", "");
            elem.SetAttribute("timeUploadCount", "123");
            elem.SetAttribute("timeFormat", "0");
            elemGroup.AppendChild(elem);

            elem = doc.CreateElement("OnTime");
            elem.SetAttribute("valueStr", "0");
            elem.SetAttribute("valueStrFm", "---");
            elem.SetAttribute("status", "");
            elemGroup.AppendChild(elem);

            // Unlike its siblings, this entry starts with "1" in both valueStr and valueStrFm
            // rather than an empty value or "---".
            elem = doc.CreateElement("SdCardPlugged");
            elem.SetAttribute("valueStr", "1");
            elem.SetAttribute("valueStrFm", "1");
            elem.SetAttribute("status", "");
            elemGroup.AppendChild(elem);

            elem = doc.CreateElement("SdCardMemory");
            elem.SetAttribute("valueStr", "");
            elem.SetAttribute("valueStrFm", "");
            elem.SetAttribute("status", "");
            elemGroup.AppendChild(elem);

            // EB Change Counter
            elem = doc.CreateElement("CHANGECOUNTER_EB");
            // The EB change counter is placed inside the SB_001 group, not in any EB group.
            elem.SetAttribute("enabled", "1");
            elem.SetAttribute("idx", "");
            elem.SetAttribute("valueStr", "");
            elem.SetAttribute("valueStrFm", "");
            elem.SetAttribute("status", "");
            elem.SetAttribute("nameId", "");
            elemGroup.AppendChild(elem);

            // Device Status
            elem = doc.CreateElement("DeviceStatus");
            // The group and its STATUS child start disabled; UpdateDynList skips DeviceStatus, so
            // only SetDeviceStatus writes to it afterwards.
            elem.SetAttribute("enabled", "0");
            doc.DocumentElement.AppendChild(elem);

            elemGroup = (System.Xml.XmlElement)doc.SelectSingleNode("DynValues/DeviceStatus");
            elem = doc.CreateElement("STATUS");
            elem.SetAttribute("enabled", "0");
            elem.SetAttribute("valueStr", "");
            elem.SetAttribute("valueStrFm", "---");
            elem.SetAttribute("status", "");
            elem.SetAttribute("nameId", "");
            elemGroup.AppendChild(elem);

            // EB´s
            devBlock = "EB";
            name = "EbChangeCounter";
            // Indices run from 1 to MaxEbCount inclusive, and the count is read again on each
            // pass; if MaxEbCount is missing, GetVariable's null result makes this line throw.
            for (int i = 1; i <= devData.GetVariable("MaxEbCount").ValueInt; i++)
            {
                arg = new DtmMethodArgument(devData, context, dictionary, i, parList);
                // Indices 16, 17 and 11 to 14 are always taken; any other index only when
                // IsMstActive is true for it. Because of short-circuiting, IsMstActive is not
                // called for 16 and 17 but is still called for 11 to 14. Example: i = 12 with
                // IsMstActive false is taken through the range test.
                if (i == 16 || i == 17 || met.IsMstActive(arg) || (i >= 11 && i <= 14))
                {
                    InstanceVariable ebType = devData.GetVariable("EbType", devBlock, i);
                    // An index with no EbType variable gets no EB group at all.
                    if (ebType != null)
                    {
                        string[] variables = "STATUS".Split(';');
                        // The two type checks exclude each other: type 4 gives STATUS and
                        // STATISTIK, type 1 gives MW_schalt and STATUS, and any other type gives
                        // STATUS alone.
                        if (ebType.ValueInt == 4) // Rechenergebnis
                        {
                            variables = "STATUS;STATISTIK".Split(';');
                        }
                        if (ebType.ValueInt == 1) // Schaltausgang
                        {
                            variables = "MW_schalt;STATUS".Split(';');
                        }

                        // EB
                        elem = doc.CreateElement("EB_" + i.ToString("000"));
                        elem.SetAttribute("enabled", "1");
                        doc.DocumentElement.AppendChild(elem);

                        for (int k = 0; k < variables.Length; k++)
                        {
                            // Looks up the EB group appended just above again for each variable;
                            // the name is unique, so this is the same element.
                            elemGroup = (System.Xml.XmlElement)doc.SelectSingleNode("DynValues/EB_" + i.ToString("000"));
                            elem = doc.CreateElement(variables[k]);
                            elem.SetAttribute("enabled", "1");
                            elem.SetAttribute("idx", "");
                            elem.SetAttribute("valueStr", "");
                            elem.SetAttribute("valueStrFm", "---");
                            elem.SetAttribute("status", "");
                            elem.SetAttribute("nameId", "");
                            elem.SetAttribute("unitCode", "");
                            elem.SetAttribute("unitStr", "");

                            // STATISTIK is labelled with the block index, e.g. "4" for EB_004.
                            if (variables[k] == "STATISTIK") elem.SetAttribute("label", i.ToString());
                            // STATUS gets pnr 72 with the literal "n" in i1 and "1" in i2;
                            // MW_schalt and STATISTIK get no pnr.
                            if (variables[k] == "STATUS") { elem.SetAttribute("pnr", "72"); elem.SetAttribute("i1", "n"); elem.SetAttribute("i2", "1"); }
                            elem.SetAttribute("simulationEnabled", "1");
                            elemGroup.AppendChild(elem);
                        }
                    }
                }
            }

            // Messstellen
            for (int i = 1; i <= devData.GetVariable("MaxMstCount").ValueInt; i++)
            {
                // This argument carries the MST index both to the activity check and to the
                // totalizer label calls below.
                arg = new DtmMethodArgument(devData, context, dictionary, i, parList);
                if (met.IsMstActive(arg))
                {
                    elem = doc.CreateElement("MST_" + i.ToString("000"));
                    elem.SetAttribute("enabled", "1");
                    doc.DocumentElement.AppendChild(elem);

                    // Every active measuring point gets all ten elements, whether or not its
                    // totalizer variables exist.
                    string[] variables = "MW_phys;MW_height;MW_proz;MW_linproz;MW_skal;MW_Totalizer1;MW_Totalizer2;STATUS;MstSTATUS;SensorSTATUS".Split(';');
                    devBlock = "FB";
                    for (int j = 0; j < variables.Length; j++)
                    {
                        elemGroup = (System.Xml.XmlElement)doc.SelectSingleNode("DynValues/MST_" + i.ToString("000"));
                        elem = doc.CreateElement(variables[j]);
                        elem.SetAttribute("enabled", "1");
                        elem.SetAttribute("idx", "");
                        elem.SetAttribute("valueStr", "");
                        elem.SetAttribute("valueStrFm", "---");
                        elem.SetAttribute("status", "");
                        switch (variables[j])
                        {
                            case "MW_schalt":
                            case "MW_phys":
                                // FbUnitSel and FbAdjustFormat must exist for every active index,
                                // or the .ValueStr access throws.
                                elem.SetAttribute("unitCode", devData.GetVariable("FbUnitSel", devBlock, i).ValueStr);
                                elem.SetAttribute("unitStr", units.Unit(devData.GetVariable("FbUnitSel", devBlock, i).ValueInt));
                                elem.SetAttribute("formatInfo", devData.GetVariable("FbAdjustFormat", devBlock, i).ValueStr);
                                elem.SetAttribute("nameId", "3804");
                                elem.SetAttribute("pnr", "27");
                                elem.SetAttribute("i1", "0");
                                elem.SetAttribute("i2", "meh");
                                elem.SetAttribute("i3", "n");
                                elem.SetAttribute("i4", "2");
                                elem.SetAttribute("simulation", "0");
                                elem.SetAttribute("simulationValue", "0");
                                elem.SetAttribute("simulationEnabled", "1");
                                break;
                            // Uses the same unit and format variables as MW_phys; only nameId
                            // differs (2003 instead of 3804).
                            case "MW_height":
                                elem.SetAttribute("unitCode", devData.GetVariable("FbUnitSel", devBlock, i).ValueStr);
                                elem.SetAttribute("unitStr", units.Unit(devData.GetVariable("FbUnitSel", devBlock, i).ValueInt));
                                elem.SetAttribute("formatInfo", devData.GetVariable("FbAdjustFormat", devBlock, i).ValueStr);
                                elem.SetAttribute("nameId", "2003");
                                elem.SetAttribute("pnr", "27");
                                elem.SetAttribute("i1", "0");
                                elem.SetAttribute("i2", "meh");
                                elem.SetAttribute("i3", "n");
                                elem.SetAttribute("i4", "2");
                                elem.SetAttribute("simulation", "0");
                                elem.SetAttribute("simulationValue", "0");
                                elem.SetAttribute("simulationEnabled", "1");
                                break;
                            // Percentage values use the fixed unit code 57 and formatInfo "2"
                            // instead of device variables; MW_proz and MW_linproz differ in
                            // nameId, i1 and i2.
                            case "MW_proz":
                                elem.SetAttribute("unitCode", "57");
                                elem.SetAttribute("unitStr", units.Unit(57));
                                elem.SetAttribute("formatInfo", "2");
                                elem.SetAttribute("nameId", "9");
                                elem.SetAttribute("pnr", "27");
                                elem.SetAttribute("i1", "1");
                                elem.SetAttribute("i2", "57");
                                elem.SetAttribute("i3", "n");
                                elem.SetAttribute("i4", "2");
                                elem.SetAttribute("simulation", "0");
                                elem.SetAttribute("simulationValue", "0");
                                elem.SetAttribute("simulationEnabled", "1");
                                break;
                            case "MW_linproz":
                                elem.SetAttribute("unitCode", "57");
                                elem.SetAttribute("unitStr", units.Unit(57));
                                elem.SetAttribute("formatInfo", "2");
                                elem.SetAttribute("nameId", "11");
                                elem.SetAttribute("pnr", "27");
                                elem.SetAttribute("i1", "2");
                                elem.SetAttribute("i2", "106");
                                elem.SetAttribute("i3", "n");
                                elem.SetAttribute("i4", "2");
                                elem.SetAttribute("simulation", "0");
                                elem.SetAttribute("simulationValue", "0");
                                elem.SetAttribute("simulationEnabled", "1");
                                break;
                            // The scaled value takes its unit and format from the scaling
                            // variables, not from FbUnitSel.
                            case "MW_skal":
                                elem.SetAttribute("unitCode", devData.GetVariable("FbScalingUnitSel", devBlock, i).ValueStr);
                                elem.SetAttribute("unitStr", units.Unit(devData.GetVariable("FbScalingUnitSel", devBlock, i).ValueInt));
                                elem.SetAttribute("formatInfo", devData.GetVariable("FbScalingFormat", devBlock, i).ValueStr);
                                elem.SetAttribute("nameId", "10");
                                elem.SetAttribute("pnr", "27");
                                elem.SetAttribute("i1", "3");
                                elem.SetAttribute("i2", "250");
                                elem.SetAttribute("i3", "n");
                                elem.SetAttribute("i4", "2");
                                elem.SetAttribute("simulation", "0");
                                elem.SetAttribute("simulationValue", "0");
                                elem.SetAttribute("simulationEnabled", "1");
                                break;
                            case "MW_Totalizer1":
                                // Only the presence of FbTotalizerEnabled is checked, not its
                                // value; once present, the unit and decimal point variables must
                                // exist too. If it is missing, the element keeps only the base
                                // attributes set above.
                                if (devData.GetVariable("FbTotalizerEnabled", devBlock, i) != null)
                                {
                                    elem.SetAttribute("unitCode", devData.GetVariable("FbTotalizerUnitSel", devBlock, i).ValueStr);
                                    elem.SetAttribute("unitStr", units.Unit(devData.GetVariable("FbTotalizerUnitSel", devBlock, i).ValueInt));
                                    elem.SetAttribute("formatInfo", devData.GetVariable("FbTotalizerDecimalPointSel", devBlock, i).ValueStr);
                                    // The label comes from the function set for this MST index,
                                    // using the argument built at the top of the loop.
                                    elem.SetAttribute("nameId", met.FbTotalizer1Label(arg));
                                    elem.SetAttribute("pnr", "175");
                                    elem.SetAttribute("i1", "1");
                                    elem.SetAttribute("i2", "n");
                                    elem.SetAttribute("i3", "2");
                                    elem.SetAttribute("simulation", "0");
                                    elem.SetAttribute("simulationValue", "0");
                                    elem.SetAttribute("simulationEnabled", "1");
                                }
                                break;
                            case "MW_Totalizer2":
                                // Same rule as the first totalizer, using the FbTotalizer2
                                // variables and i1 "2".
                                if (devData.GetVariable("FbTotalizer2Enabled", devBlock, i) != null)
                                {

                                    elem.SetAttribute("unitCode", devData.GetVariable("FbTotalizer2UnitSel", devBlock, i).ValueStr);
                                    elem.SetAttribute("unitStr", units.Unit(devData.GetVariable("FbTotalizer2UnitSel", devBlock, i).ValueInt));
                                    elem.SetAttribute("formatInfo", devData.GetVariable("FbTotalizer2DecimalPointSel", devBlock, i).ValueStr);
                                    elem.SetAttribute("nameId", met.FbTotalizer2Label(arg));
                                    elem.SetAttribute("pnr", "175");
                                    elem.SetAttribute("i1", "2");
                                    elem.SetAttribute("i2", "n");
                                    elem.SetAttribute("i3", "2");
                                    elem.SetAttribute("simulation", "0");
                                    elem.SetAttribute("simulationValue", "0");
                                    elem.SetAttribute("simulationEnabled", "1");
                                }
                                break;
                            // STATUS and MstSTATUS get no nameId or unit attributes;
                            // SetDeviceStatus later reads the valueStr of the MstSTATUS elements.
                            case "STATUS":
                                elem.SetAttribute("pnr", "72");
                                elem.SetAttribute("i1", "n");
                                elem.SetAttribute("i2", "2");
                                break;
                            case "MstSTATUS":
                                elem.SetAttribute("pnr", "157");
                                elem.SetAttribute("i1", "n");
                                break;
                            // SensorSTATUS takes its nameId from a fixed text id rather than a
                            // number.
                            case "SensorSTATUS":
                                elem.SetAttribute("nameId", "user_sId_121022_162704");
                                elem.SetAttribute("pnr", "225");
                                elem.SetAttribute("i1", "0");
                                elem.SetAttribute("i2", "0");
                                elem.SetAttribute("i3", "n");
                                elem.SetAttribute("i4", "1");
                                break;
                            default:
                                break;
                        }

                        // Every name in the list is appended, including totalizers that got no
                        // details.
                        elemGroup.AppendChild(elem);
                    }
                }
            }


            // AB´s
            name = "AbChangeCounter";
            // An AB group exists only for indices whose AbChangeCounter variable is present;
            // AbType is then read with no null check, so it must exist too.
            devBlock = "AB";
            for (int i = 1; i <= devData.GetVariable("MaxAbCount").ValueInt; i++)
            {
                if (devData.GetVariable(name, devBlock, i) != null)
                {
                    // AB
                    elem = doc.CreateElement("AB_" + i.ToString("000"));
                    elem.SetAttribute("enabled", "1");
                    doc.DocumentElement.AppendChild(elem);
                    elemGroup = (System.Xml.XmlElement)doc.SelectSingleNode("DynValues/AB_" + i.ToString("000"));

                    int abType = devData.GetVariable("AbType", devBlock, i).ValueInt;
                    // Types 1, 6, 8 and 13 get a MW_schalt value and any other type gets MW_phys
                    // with unit 39. Simulation is allowed for MW_schalt except for type 6, and for
                    // MW_phys only for types 3 and 10. Example: type 10 gives MW_phys with
                    // simulationEnabled "1", type 2 gives "0".
                    switch (abType)
                    {
                        case 1:         // Schaltausgang
                        case 6:         // KYNCH
                        case 8:         // NAMUR
                        case 13:        // MigraPULS
                            elem = doc.CreateElement("MW_schalt");
                            elem.SetAttribute("enabled", "1");
                            elem.SetAttribute("idx", "");
                            elem.SetAttribute("valueStr", "");
                            elem.SetAttribute("valueStrFm", "---");
                            elem.SetAttribute("status", "");
                            elem.SetAttribute("nameId", "");
                            elem.SetAttribute("unitCode", "");
                            elem.SetAttribute("unitStr", "");
                            elem.SetAttribute("pnr", "27");
                            elem.SetAttribute("i1", "0");
                            elem.SetAttribute("i2", "250");
                            elem.SetAttribute("i3", "n");
                            elem.SetAttribute("i4", "3");
                            elem.SetAttribute("simulation", "0");
                            elem.SetAttribute("simulationValue", "0");
                            elem.SetAttribute("simulationEnabled", abType == 6 ? "0" : "1");
                            elemGroup.AppendChild(elem);
                            break;
                        default:        // Stromausgang
                            elem = doc.CreateElement("MW_phys");
                            elem.SetAttribute("enabled", "1");
                            elem.SetAttribute("idx", "");
                            elem.SetAttribute("valueStr", "");
                            elem.SetAttribute("valueStrFm", "---");
                            elem.SetAttribute("status", "");
                            elem.SetAttribute("nameId", "");
                            elem.SetAttribute("unitCode", "39");
                            elem.SetAttribute("unitStr", units.Unit(39));
                            elem.SetAttribute("formatInfo", "2");
                            elem.SetAttribute("pnr", "27");
                            elem.SetAttribute("i1", "0");
                            elem.SetAttribute("i2", "39");
                            elem.SetAttribute("i3", "n");
                            elem.SetAttribute("i4", "3");
                            elem.SetAttribute("simulation", "0");
                            elem.SetAttribute("simulationValue", "0");
                            elem.SetAttribute("simulationEnabled", (abType == 3 || abType == 10) ? "1" : "0");
                            elemGroup.AppendChild(elem);
                            break;
                    }
                    // STATUS
                    elem = doc.CreateElement("STATUS");
                    elem.SetAttribute("enabled", "1");
                    elem.SetAttribute("idx", "");
                    elem.SetAttribute("valueStr", "");
                    elem.SetAttribute("valueStrFm", "---");
                    elem.SetAttribute("status", "");
                    elem.SetAttribute("nameId", "");
                    elem.SetAttribute("unitCode", "");
                    elem.SetAttribute("unitStr", "");
                    elem.SetAttribute("pnr", "72");
                    elem.SetAttribute("i1", "n");
                    elem.SetAttribute("i2", "3");
                    elemGroup.AppendChild(elem);


                    // AbType is read a second time; only types 1 and 13 get the two relay entries,
                    // so AB_002 of type 13 ends up with MW_schalt, STATUS, RelaisStatistic and
                    // RelaisSwitchOn.
                    switch (devData.GetVariable("AbType", devBlock, i).ValueInt)
                    {
                        case 1:         // Schaltausgang
                        case 13:        // MigraPULS
                            string[] relaisVariables = "RelaisStatistic;RelaisSwitchOn".Split(';');
                            for (int k = 0; k < relaisVariables.Length; k++)
                            {
                                elem = doc.CreateElement(relaisVariables[k]);
                                elem.SetAttribute("enabled", "1");
                                // Unlike the other entries, the relay entries carry the block
                                // index in idx.
                                elem.SetAttribute("idx", i.ToString());
                                elem.SetAttribute("valueStr", "");
                                elem.SetAttribute("valueStrFm", "---");
                                elem.SetAttribute("status", "");
                                // The two relay entries differ only in nameId.
                                elem.SetAttribute("nameId", relaisVariables[k] == "RelaisStatistic" ? "6394" : "User_sId_150618_095715");
                                elem.SetAttribute("unitCode", "");
                                elem.SetAttribute("unitStr", "");
                                elemGroup.AppendChild(elem);
                            }
                            break;
                    }
                }
            }

            // PB´s
            devBlock = "PB";
            // A PB group is created for every index from 1 to MaxPbCount, always disabled; only
            // UpdateDynList enables it.
            for (int i = 1; i <= devData.GetVariable("MaxPbCount").ValueInt; i++)
            {
                // PB
                elem = doc.CreateElement("PB_" + i.ToString("000"));
                elem.SetAttribute("enabled", "0");
                doc.DocumentElement.AppendChild(elem);

                // Both entries, STATUS included, get the PB unit and decimal point settings.
                string[] variables = "MW_phys;STATUS".Split(';');
                for (int j = 0; j < variables.Length; j++)
                {
                    elemGroup = (System.Xml.XmlElement)doc.SelectSingleNode("DynValues/PB_" + i.ToString("000"));
                    elem = doc.CreateElement(variables[j]);
                    elem.SetAttribute("enabled", "1");
                    elem.SetAttribute("idx", "");
                    elem.SetAttribute("valueStr", "");
                    elem.SetAttribute("valueStrFm", "---");
                    elem.SetAttribute("status", "");
                    elem.SetAttribute("nameId", "");
                    // PbUnitSel and PbDecimalPointWord must exist for every index up to
                    // MaxPbCount, or these lines throw.
                    elem.SetAttribute("unitCode", devData.GetVariable("PbUnitSel", devBlock, i).ValueStr);
                    elem.SetAttribute("unitStr", units.Unit(devData.GetVariable("PbUnitSel", devBlock, i).ValueInt));
                    elem.SetAttribute("formatInfo", devData.GetVariable("PbDecimalPointWord", devBlock, i).ValueStr);

                    elemGroup.AppendChild(elem);
                }
            }


            // TB´s
            devBlock = "TB";
            // TB indices are zero-based, unlike the other blocks: MaxTbCount 3 gives TB_000 to
            // TB_002, and 0 gives none.
            for (int i = 0; i <= devData.GetVariable("MaxTbCount").ValueInt - 1; i++)
            {
                // TB
                elem = doc.CreateElement("TB_" + i.ToString("000"));
                elem.SetAttribute("enabled", "0");
                doc.DocumentElement.AppendChild(elem);

                string[] variables = "TrendAction;TrendCount;TrendStatus;MW_COUNTMAX;MW_START;MW_END".Split(';');
                for (int j = 0; j < variables.Length; j++)
                {
                    elemGroup = (System.Xml.XmlElement)doc.SelectSingleNode("DynValues/TB_" + i.ToString("000"));
                    // All trend children share the element name DynVar and are told apart by their
                    // name attribute; each starts with valueStr "0".
                    elem = doc.CreateElement("DynVar");
                    elem.SetAttribute("enabled", "1");
                    elem.SetAttribute("name", variables[j]);
                    elem.SetAttribute("idx", "");
                    elem.SetAttribute("valueStr", "0");
                    elem.SetAttribute("valueStrFm", "---");
                    elem.SetAttribute("status", "");
                    elemGroup.AppendChild(elem);
                }
            }

            // ToString on the InnerXml string returns it unchanged.
            return doc.InnerXml.ToString();
        }

        /// <summary>
        /// Changes the given document in place and returns its serialized form; dynVersion only
        /// matters for PB groups.
        /// </summary>
        public string UpdateDynList(int dynVersion, System.Xml.XmlDocument dynVarListDoc)
        {
            UnitList units = new UnitList(2);
            foreach (System.Xml.XmlElement elem in dynVarListDoc.SelectNodes("DynValues/*"))
            {
                // These group names have no three-digit suffix and are left unchanged; every other
                // top-level element must end in three digits.
                if (elem.Name == "DeviceStatus" || elem.Name == "NetworkInfo" || elem.Name == "SimCardInfo" || elem.Name == "SIL_CPU") continue;
                // The index comes from the last three characters and the block from the first
                // three, e.g. "MST_012" gives 12 and "MST". A suffix that is not a number throws a
                // FormatException, and a name shorter than three characters throws as well.
                int idx = int.Parse(elem.Name.Substring(elem.Name.Length - 3));
                string devBlock = elem.Name.Substring(0, 3);
                bool enabled = false;
                // A group is enabled only when its type-like variable exists and is nonzero; SB is
                // always enabled, and an unrecognized prefix stays disabled.
                switch (devBlock)
                {
                    case "SB_":
                        enabled = true;
                        break;
                    case "EB_":
                        // EB groups are enabled on a nonzero EbType, a different test from the one
                        // DynList uses to create them.
                        if (devData.GetVariable("EbType", "EB", idx) != null) { if (devData.GetVariable("EbType", "EB", idx).ValueInt != 0) enabled = true; }
                        break;
                    case "MST":
                        if (devData.GetVariable("FbType", "FB", idx) != null) { if (devData.GetVariable("FbType", "FB", idx).ValueInt != 0) enabled = true; }
                        break;
                    case "AB_":
                        if (devData.GetVariable("AbType", "AB", idx) != null) { if (devData.GetVariable("AbType", "AB", idx).ValueInt != 0) enabled = true; }
                        break;
                    // PB groups can only be enabled when dynVersion is 2 and PbSourceBlock is
                    // nonzero; with any other version every PB group is disabled.
                    case "PB_":
                        if (dynVersion == 2)
                        {
                            if (devData.GetVariable("PbSourceBlock", "PB", idx) != null) { if (devData.GetVariable("PbSourceBlock", "PB", idx).ValueInt != 0) enabled = true; }
                        }
                        break;
                    case "TB_":
                        // The index parsed from a TB name is zero-based, matching how DynList
                        // numbers TB groups.
                        if (devData.GetVariable("TrendActive", "TB", idx) != null) { if (devData.GetVariable("TrendActive", "TB", idx).ValueInt != 0) enabled = true; }
                        break;
                }

                if (enabled)
                {
                    elem.SetAttribute("enabled", "1");

                    // For this device type the group itself is enabled but its children keep their
                    // enabled flags and unit attributes as they are.
                    if (context.DeviceTypeId == "160662")
                    {

                    }
                    else
                    {
                        // All children of an enabled group are enabled, including SB children that
                        // had no enabled attribute before.
                        foreach (System.Xml.XmlElement elem2 in elem.SelectNodes("*"))
                        {
                            elem2.SetAttribute("enabled", "1");

                            switch (devBlock)
                            {
                                case "EB_":
                                    break;
                                case "MST":
                                    switch (elem2.Name)
                                    {
                                        // Only MW_phys and MW_skal are refreshed; MW_height and
                                        // the totalizers keep the unit and format set when the
                                        // list was built.
                                        case "MW_phys":
                                            elem2.SetAttribute("unitCode", devData.GetVariable("FbUnitSel", "FB", idx).ValueStr);
                                            elem2.SetAttribute("unitStr", units.Unit(devData.GetVariable("FbUnitSel", "FB", idx).ValueInt));
                                            elem2.SetAttribute("formatInfo", devData.GetVariable("FbAdjustFormat", "FB", idx).ValueStr);
                                            break;
                                        case "MW_skal":
                                            elem2.SetAttribute("unitCode", devData.GetVariable("FbScalingUnitSel", "FB", idx).ValueStr);
                                            elem2.SetAttribute("unitStr", units.Unit(devData.GetVariable("FbScalingUnitSel", "FB", idx).ValueInt));
                                            elem2.SetAttribute("formatInfo", devData.GetVariable("FbScalingFormat", "FB", idx).ValueStr);
                                            break;
                                    }
                                    break;
                                case "AB_":
                                    break;
                                case "PB_":
                                    // Every PB child gets the current unit and format, so
                                    // PbUnitSel and PbDecimalPointWord must exist for each PB
                                    // index in the document.
                                    elem2.SetAttribute("unitCode", devData.GetVariable("PbUnitSel", "PB", idx).ValueStr);
                                    elem2.SetAttribute("unitStr", units.Unit(devData.GetVariable("PbUnitSel", "PB", idx).ValueInt));
                                    elem2.SetAttribute("formatInfo", devData.GetVariable("PbDecimalPointWord", "PB", idx).ValueStr);
                                    break;
                                case "TB_":
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // A disabled group also disables every child, so no value element stays
                    // enabled under it.
                    elem.SetAttribute("enabled", "0");
                    foreach (System.Xml.XmlElement elem2 in elem.SelectNodes("*"))
                    {
                        elem2.SetAttribute("enabled", "0");
                    }
                }
            }


            return dynVarListDoc.InnerXml.ToString();
        }

        /// <summary>
        /// Both nodes must exist in the document, or the first attribute access throws. Only the
        /// STATUS element of DeviceStatus is written.
        /// </summary>
        public static void SetDeviceStatus(System.Xml.XmlDocument dynVarList, DtmContext context, TextProvider dictionary)
        {
            
            System.Xml.XmlElement devStatus = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/DeviceStatus/STATUS");
            System.Xml.XmlElement sb = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/STATUS");
            // Until SB_001/STATUS reports "allDataLoaded", the device status is reset to "0" and
            // "---".
            if (sb.GetAttribute("status") == "allDataLoaded")
            {
                // An empty or non-numeric valueStr makes int.Parse throw here.
                int errorCode = int.Parse(sb.GetAttribute("valueStr"));
                // A zero error code means OK unless an MST reports an MstSTATUS other than "0" or
                // "29". The first such value wins and ends the loop: with MST_001 at "0", MST_002
                // at "29" and MST_003 at "7", the result is valueStr "7" with text 149.
                if (errorCode == 0)
                {
                    devStatus.SetAttribute("valueStrFm", dictionary.Text("5")); // Gerätestatus: OK
                    devStatus.SetAttribute("valueStr", "0");
                    foreach (var item in dynVarList.SelectNodes("DynValues/*/MstSTATUS"))
                    {
                        // The wildcard path also matches MstSTATUS under other groups, so only
                        // parents named MST_ count.
                        if (((System.Xml.XmlNode)item).ParentNode.Name.StartsWith("MST_"))
                        {
                            // If the element has no valueStr attribute, GetNamedItem returns null
                            // and .Value throws; elements built by DynList always have one.
                            string v = ((System.Xml.XmlNode)item).Attributes.GetNamedItem("valueStr").Value;
                            if (v == "0" || v == "29")
                            { }
                            else
                            {
                                devStatus.SetAttribute("valueStrFm", dictionary.Text("149")); // Gerätestatus: Func. Check
                                devStatus.SetAttribute("valueStr", v);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    string categoryId = "";
                    // The error code table is loaded again on every call that sees a nonzero code.
                    DeviceErrorCodes errorCodes = VariableHandling.LoadDeviceErrorCodes(context);
                    DeviceErrorCode item = errorCodes.Items.GetItemByErrorCode(errorCode);
                    // Unknown codes leave the category empty, so the text is just the padded code,
                    // e.g. 42 becomes "042"; a known code with category C gives "C042".
                    if (item != null) categoryId = item.CategoryId;

                    // valueStr receives the raw attribute text, not the padded number.
                    devStatus.SetAttribute("valueStr", sb.GetAttribute("valueStr"));
                    devStatus.SetAttribute("valueStrFm", categoryId + errorCode.ToString("000"));
                }
            }
            else
            {
                devStatus.SetAttribute("valueStr", "0");
                devStatus.SetAttribute("valueStrFm", "---");
            }
        }
    }
}
