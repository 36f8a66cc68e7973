/*
 * Answers the device-specific questions the DTM runtime asks about this device family: which
 * features exist, which change counters to read, which texts or text IDs to show, and which
 * entries go into selection lists for language, output mode, display values and applications. Most
 * methods read a variable from arg.Variables, such as ApplicationTypeSel, SubDeviceType,
 * ApprovalSil or FirmwareVersion, and map it to a dictionary text or to a text ID that the caller
 * resolves. The largest piece is ApplicationSelForTypeAndUsage. It combines the user level, the
 * device class from GetDeviceClass, the SubDeviceType, ApprovalSil and IsCompatibleVersion checks,
 * and labels each entry through ApplicationText. The shown methods read no instance fields, so
 * each result depends only on the arguments and the variables they carry.
 * ApplicationSelForTypeAndUsage and DisplayValueList switch to their complete export form when
 * GenerateMaxEnumList is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions : PlicsMethods
    {
        /// <summary>
        /// Passes straight to the base constructor and sets up nothing of its own. The methods
        /// below read only their arguments, so no call order between them is needed.
        /// </summary>
        public ProTracFunctions() : base()
          {
          }
        #region DtmFunctions

        /// <summary>
        /// Builds the result by string concatenation: seven counter names joined by commas, plus an
        /// eighth only when the version check passes. A caller that splits on commas therefore gets
        /// seven or eight names and never an empty trailing entry.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion")]
        /// <summary>
        /// Funktion zur unabhängigen Ermittlung des Changecounterbereichs
        /// </summary>
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            // in DSV 3 gibt es zusätzlichen ChangeCounter für BeltScale
            string clist =
                "ChangeCounterSum," +			
                "ChangeCounterMassFlow," +		
                "ChangeCounterLinDataLevel," +	
                "ChangeCounterLinDataDensity," +
                "ChangeCounterMeasurementData," +
                "ChangeCounterProcessTempComp," +
                "ChangeCounterUserParameter";
            // The BeltScale counter is appended only where the "D" compatibility check passes. The
            // leading comma keeps the list comma separated.
            if (IsCompatibleVersion("D", arg.Variables))
                clist += ",ChangeCounterBeltScale";
            // Example: a device that fails the "D" check gets a list ending in
            // ChangeCounterUserParameter, and one that passes gets ChangeCounterBeltScale as the
            // last name.
            return clist;
        }

        /// <summary>
        /// Uses the current ApplicationTypeSel value. If that value is outside the ApplicationText
        /// table, the header ends in ": ---" and does not throw.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("ApplicationText")]
        override public String SgHeaderTextCol2(DtmMethodArgument arg)
            {
            // Column header is the "2224" text, then ": ", then the text of the selected
            // application.
            return arg.Dictionary.Text("2224") + ": " + ApplicationText(arg.Variables.GetVariable("ApplicationTypeSel").ValueInt, arg);
            }

        /// <summary>
        /// Maps a device type ID to the class that ApplicationSelForTypeAndUsage uses at normal
        /// user level. ZalvarenSubDeviceId parses the ID, and only its DeviceTypeNo string is
        /// compared below.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public ProtracDeviceClass GetDeviceClass(string devTypeId)
            {
            // Starting at undefined makes unlisted numbers fall through. No case matches,
            // undefined is returned, and at normal user level that class adds neither master nor
            // slave applications, so only a missing current value can still be appended.
            ProtracDeviceClass devClass = ProtracDeviceClass.undefined;

            ZalvarenSubDeviceId devTypeInfo = new ZalvarenSubDeviceId(devTypeId);

            // The switch compares strings, so only the exact values listed match. For example
            // "206" gives weigh, while any other spelling of that number gives undefined.
            switch (devTypeInfo.DeviceTypeNo)
                {
                // These six numbers form the soliAndFiber class. At normal user level the master
                // list for this class depends on SubDeviceType, and the slave list always holds
                // summationSlave.
                case "222" :
                case "201" :
                case "200" :
                case "202" :
                case "223" :
                case "211" :
                    devClass = ProtracDeviceClass.soliAndFiber;
                    break;

                // These eight numbers form the mini class. Both its master and slave lists depend
                // further on SubDeviceType and ApprovalSil.
                case "196" :
                case "197" :
                case "203" :
                case "210" :
                case "204" :
                case "205" :
                case "208" :
                case "209" :
                    devClass = ProtracDeviceClass.mini;
                    break;

                // A single number maps to weigh. At normal user level this class ignores
                // SubDeviceType and offers weighScale as master and weighScaleSumSlave as slave,
                // unless ApprovalSil is 1.
                case "206" :
                    devClass = ProtracDeviceClass.weigh;
                    break;
                }
            return devClass;
            }

        /// <summary>
        /// Turns a numeric application value into display text through the dictionary. Every
        /// application list entry gets its text here, and so does the header in SgHeaderTextCol2.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string ApplicationText(int app, DtmMethodArgument arg)
            {
            // The array is indexed by the numeric Applications value, so its order must follow the
            // enum. Adding an application needs a text ID at the same position.
            string[] txtIdArray = new string[]
                {
                "1290",
                "4331",
                "2914",
                "7604",
                "7605",
                "7608",
                "7602",
                "7603",
                "dev1_sId_453",
                "7606",
                "7609"
                };
            // Values outside the table, including negatives, show "---" and do not throw.
            if (app >= 0 && app < txtIdArray.Length)
                return arg.Dictionary.Text(txtIdArray[app]);
            // Example: with eleven entries, app 10 resolves the last text ID and app 11 returns
            // "---". The application list relies on this when it appends a current value that is
            // not in the table.
            return "---";
            }

        
        /// <summary>
        /// Returns false for every sub device type. The argument is not read.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool EchoCurveAvailable(string subDeviceTypeId)
            {            
            return false;
            }

        /// <summary>
        /// Returns true for every sub device type. The argument is not read.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DtmTrendAvailable(string subDeviceTypeId)
            {
            return true;
            }

        
        /// <summary>
        /// Reports a device memory or event list for every device. The argument is not read.
        /// </summary>
        [DtmFunction("Gibt an ob eine Gerätespeicher/Ereignisliste vorhanden ist")]
        [UsedVariables()]
        [UsedFunctions("")]
        public override bool DeviceMemoryAvailable(DtmMethodArgument arg)
            {
            return true;
            }
        
              /// <summary>
              /// Accepts every block. None of the arguments is read, so no block is ever filtered
              /// out here.
              /// </summary>
              [DtmFunction]
        [UsedVariables()]
        [UsedFunctions("")]
        public override bool BlockArrayNodeFilter(int blockNo, string blockType, string blockPhys, InstanceVariables devData, int parentBlockNo, DtmContext context)
            {
            bool result = true;
            return result;
            }

        /// <summary>
        /// Gives the number of array nodes for the two node types named in the note above.
        /// GetInputCount computes the count from devData for the application that matches the node
        /// type.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions("GetInputCount")]
        // einzusetzen als BlockArrayNodeCount("$autoStandardize") :Int bzw BlockArrayNodeCount("$xRayAlarm")
        public override int BlockArrayNodeCount(string nodeType, DtmContext context, InstanceVariables devData)
            {
            // Any other node type, including null, matches no case and yields 0 nodes.
            int count = 0;
            switch (nodeType)
                {
                case "$autoStandardize":
                    count = GetInputCount(Applications.stdSlave, devData);
                    break;
                case "$xRayAlarm":
                    count = GetInputCount(Applications.xRayAlarm, devData);
                    break;
                }
            return count;
            }

        /// <summary>
        /// Compares the full device type ID string from the context, unlike GetDeviceClass, which
        /// works on the parsed DeviceTypeNo.
        /// </summary>
        [DtmFunction("Elektroniktausch existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool HardwareExchangeSupported(DtmContext context)
            {
            // These full type IDs never support hardware exchange. All others follow the vendor
            // setting.
            switch (context.DeviceTypeId)
                {
                case "71222" :
                case "71223" :
                case "71210" :
                case "71209" :
                case "71208" :
                case "71196" :
                case "71211" :
                    return false; // beim SoliConnect und MiniProTrac gibt es keinen Elektroniktausch
                default :
                    // For every other ID the answer is the vendor's HardwareExchangeFunction
                    // setting, so the same device type can answer differently for different
                    // vendors.
                    return context.DtmVendor.HardwareExchangeFunction;

                }
            }

        /// <summary>
        /// Label for the standardize input parameter. arg.BlockNo tells which input the label is
        /// for, and GetInputCount decides whether a number is needed at all.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]        
        [UsedFunctions("GetInputCount")]
        // einzusetzen als LabelFunction des anzeigenden Parameters
        public string InputStandardizeLabel(DtmMethodArgument arg)
            {
            // Masterdevice -> Input auf 0 %; Slavedevice -> Input auf 100 %.

            string strLabel = arg.Dictionary.Text("dev1_sId_462");
            // The block number is shown 1-based, and only when more than one input exists. For
            // example BlockNo 0 gives the label with " (1)".
            if (GetInputCount(Applications.stdSlave,arg.Variables) > 1)
                {                
                // Example: BlockNo 2 with three standardize inputs gives the base text followed by
                // " (3)". With a single input no suffix is added, whatever BlockNo holds.
                strLabel += String.Format(" ({0})", 1 + arg.BlockNo);
                }
            return strLabel;
            }

        /// <summary>
        /// Label for the X-ray alarm input. It is built like InputStandardizeLabel but counts
        /// xRayAlarm inputs and starts from a different base text.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("GetInputCount")]
        // einzusetzen als LabelFunction des anzeigenden Parameters
        public string InputXRayLabel(DtmMethodArgument arg)
            {
            // Input auf 100 % Slavedevice.

            string strLabel = arg.Dictionary.Text("7603");
            // Same numbering rule as the standardize label.
            if (GetInputCount(Applications.xRayAlarm, arg.Variables) > 1)
                {
                // Example: BlockNo 1 with two X-ray alarm inputs appends " (2)". With one input
                // only the base text is returned.
                strLabel += String.Format(" ({0})", 1 + arg.BlockNo);
                }
            return strLabel;
            }

        /// <summary>
        /// A call of this Function must be made simultaneously with setting the variables:
        /// DensityAdjustOutMax, DensityAdjustOutMin, DensityAdjustUnit, AdjCaptureValueSlave1, !!! and if available AdjCaptureValueSlave2
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>String ID </returns>
        [DtmFunction("Label für die Einheit auf Seite Abgleich")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public string DensityAdjustUnitLabelId(DtmMethodArgument arg)
            {
            // Returns a text ID, not a text; the caller resolves it. The initial value and the
            // default branch are the same ID, so only massFlow changes the result.
            String returnId = "dev1_sId_294";
            // The integer is cast to Applications without a range check. A value outside the enum
            // lands in the default branch and gets the default ID.
            Applications application = (Applications) arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
            switch (application)
                {
                case Applications.massFlow:
                    returnId = "1104";
                    break;
                default:
                    returnId = "dev1_sId_294";
                    break;
                }
            return returnId;
            }


        /// <summary>
        /// Follows the same pattern as DensityAdjustUnitLabelId: massFlow selects its own ID for
        /// the maximum label, and every other application value keeps the default.
        /// </summary>
        [DtmFunction("Label für den max-Wert auf Seite Abgleich")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public string DensityAdjustOutMaxLabelId(DtmMethodArgument arg)
            {
            String returnId = "dev1_sId_531";
            Applications application = (Applications) arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
            switch (application)
                {
                case Applications.massFlow:
                    returnId = "dev1_sId_637";
                    break;
                default:
                    returnId = "dev1_sId_531";
                    break;
                }
            return returnId;
            }

        /// <summary>
        /// Counterpart for the minimum label. massFlow is again the only application with a
        /// separate ID; all other values return the default.
        /// </summary>
        [DtmFunction("Label für den min-Wert auf Seite Abgleich")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public string DensityAdjustOutMinLabelId(DtmMethodArgument arg)
            {
            String returnId = "dev1_sId_532";
            Applications application = (Applications) arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
            switch (application)
                {
                case Applications.massFlow:
                    returnId = "dev1_sId_638";
                    break;
                default:
                    returnId = "dev1_sId_532";
                    break;
                }
            return returnId;
            }

        /// <summary>
        /// Returns a text ID, not a text. It is chosen only from the integer value of
        /// DensityAdjustUnit.
        /// </summary>
        [DtmFunction("HeaderInfo auf Seite TempComp")]
        [UsedVariables("DensityAdjustUnit")]
        [UsedFunctions("")]
        public string TempCompHeaderInfoId(DtmMethodArgument arg)
            {
            String returnId = "dev1_sId_337";
            // 0x68 is the unit code for which the header switches to the temperature-compensated
            // density text.
            if (arg.Variables.GetVariable("DensityAdjustUnit").ValueInt == 0x68)
                {
                returnId = "dev1_sId_831"; // temperaturkompensierte Dichte
                }
            // Any other unit value, such as 0x67, returns the default ID.
            return returnId;
            }
        
        /// <summary>
        /// Returns a resolved text, unlike the LabelId methods above, which return IDs.
        /// </summary>
        [DtmFunction("Label für die automatische Nullratenbestimmung")]
        [UsedVariables()]
        [UsedFunctions("")]
        public string AutoNullrateLabel(DtmMethodArgument arg)
            {
            string returnLabel = arg.Dictionary.Text("Dev1_sId_151130_105621");
            // Because && short-circuits, IsCompatibleVersion is evaluated only when the
            // application is weighScale.
            Applications app = (Applications) arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
            // The alternative label needs both weighScale and the "L" compatibility check.
            if( app ==  Applications.weighScale && IsCompatibleVersion("L",arg.Variables)) // fuer verion >= A3_8 
                returnLabel = arg.Dictionary.Text("dev1_sId_462");
            // Example: weighScale on a device that fails the "L" check keeps the default label. A
            // level application keeps it whatever the version.
            return returnLabel;
            }


        [DtmFunction("Label der dynamischen Parameter")]
        [UsedVariables()]
        [UsedFunctions("")]

        override public string DynValLabel(DtmMethodArgument arg, string sDynValueId)
            {
            // Any failure, such as an unknown parameter name, yields an empty label instead of an
            // exception. The assertion only fires in debug builds.
            String strLabel = "";
            // Looks up the parameter named by sDynValueId in arg.ParameterList. If the lookup
            // returns null, the next property access throws and the catch leaves the empty label.
            // The same happens if either property value is not a string.
            try
                {
                // Get Parameter of String
                Parameter item = arg.ParameterList.Items.GetItemByName(sDynValueId);

                Debug.Assert(item != null, "Item not found in DeviceFunctions.MvItemInfo()", "Parameterlist[" + sDynValueId + "]");

                // The LabelId property decides which source is used for the label.
                string labelid = (string)item.GetPropertyValue("LabelId", "", "", arg);
                // A non-empty LabelId takes precedence over the literal Label property.
                if (labelid == "")
                    {
                    strLabel = (string)item.GetPropertyValue("Label", "", "", arg);
                    }
                else
                    {
                    // A text ID is resolved through the dictionary, while a literal Label is
                    // returned as stored.
                    strLabel = arg.Dictionary.Text(labelid);
                    }
                }
            catch
                {
                }
            return strLabel;
            }


        /// <summary>
        /// Two HART output mode entries. Their values are the strings "1" and "0", in that order,
        /// so the inverted format is listed first.
        /// </summary>
        [DtmFunction("Liste für den HART Ausgangsmode")]
        [UsedVariables()]       
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList OutputModeList(DtmMethodArgument arg)
            {
            // Each entry is built from a dictionary text. The list does not depend on any device
            // variable.
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev1_sId_120419_142113"))); // invertiertes Format (0..42.5 mA)
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("dev1_sId_120419_142134"))); // nicht invertiertes Format (42.5..0 mA)
            return list;
            }

        [DtmFunction("")]
        [UsedVariables("FirmwareVersion")]        
        [UsedFunctions("")]
        [DDExportableList]
        override public SelectionList DisplaySprache(DtmMethodArgument arg)
            {
            // Source: sitzung5d-englisch.xls
            SelectionList list = new SelectionList();
            // Each entry pairs a value string with a dictionary text. The order of these calls,
            // not the numeric value, decides the order in which the languages appear.
            list.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617"))); // CN
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2618"))); // DE
            list.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619"))); // RU
            list.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620"))); // ES
            // FirmwareVersion is read as a string and parsed by DeviceVersionInfo. Composite is
            // the single number compared below.
            DeviceVersionInfo fwVersNo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            // Turkish is offered only when Composite is at least 1070003. Placing it before EN
            // keeps the display order as listed.
            if (fwVersNo.Composite >= 1070003)
                list.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("dev1_sId_120206_080650"))); // Türkisch
            list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615"))); // EN
            list.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621"))); // IT
            list.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622"))); // JP
            // The result has seven entries, or eight when the version test passes.
            return list;
            }

        [DtmFunction("")]
        [UsedVariables()]       
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList FalseSignalFunctionList(DtmMethodArgument arg)
            {
            // A one-entry list: value 0 with its dictionary text. No variable is read.
            SelectionList listFalseSignalFunction = new SelectionList();
            listFalseSignalFunction.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6081")));
            return listFalseSignalFunction;
            }

        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions("ApplicationSelForTypeAndUsage")]
        [DDExportableList]
        public SelectionList ApplicationSel(DtmMethodArgument arg)
            {
            // Asks for both master and slave applications and passes currentId 0. Because only a
            // currentId above 0 is appended, this entry point never adds a current value.
            return ApplicationSelForTypeAndUsage(arg, true, true, 0);
            }


        [DtmFunction("")]
        [UsedVariables("SubDeviceType,ApprovalSil")]
        [UsedFunctions("ApplicationText,IsCompatibleVersion,GetDeviceClass")]        
        public SelectionList ApplicationSelForTypeAndUsage(DtmMethodArgument arg, bool master, bool slave, int currentId)
            {
            // Builds the application selection list. In export mode it returns all ten
            // applications. Otherwise the user level decides: the ServiceEbene2 level uses a
            // single switch over SubDeviceType, and any other level builds a master group and a
            // slave group from the device class. Outside export mode a missing current value is
            // appended at the end so that a stored selection can still be shown.
            SelectionList listApplication = new SelectionList();
            // Empty start value, so any path that assigns nothing produces no entries.
            Applications[] applist = new Applications[] {};

            // The full list is used for export, so every application must appear here.
            if (arg.GenerateMaxEnumList)
                {
                // The order of this array is the export order. All ten entries are labelled
                // through ApplicationText.
                applist = new Applications[]
                    {
                    Applications.level,
                    Applications.pointLevel,
                    Applications.density,
                    Applications.massFlow,
                    Applications.weighScale,
                    Applications.summationSlave,
                    Applications.stdSlave,
                    Applications.xRayAlarm,
                    Applications.vaporCompensation,
                    Applications.weighScaleSumSlave
                    };

                // The export path ends after this loop. The current-value check sits in the else
                // branch and does not run here, so currentId has no effect on the export list.
                for (int i = 0; i < applist.Length; i++)
                    {
                    listApplication.Items.Add(new SelctionListItem((int) applist[i], ApplicationText((int) applist[i], arg)));
                    }
                }
            else
                {
                // get DeviceTypeNo from DevTyp
                int devType = arg.Variables.GetVariable("SubDeviceType").ValueInt;                
                // ApprovalSil is compared only with 1 below, so every other value is treated the
                // same way.
                int approvalSil = arg.Variables.GetVariable("ApprovalSil").ValueInt;

                // hasFdt12 stays false unless the "F" check passes. Where the code uses it, it
                // adds vaporCompensation to the list or leaves it out.
                bool hasFdt12 = false;
                // bis DSV 19 können nur Softwareversionen instanziert werden,
                // die vor Fix FIX_ProTrac_EDD_DTM_0002 / 500069 released worden.
                // Fur HackSoft, und USB-Device Tests für Device-Versionen <= P1_7_5_10  sind im feld APprovalSil KEINE Validen Werte ungleich 0 oder 1. 
                if (IsCompatibleVersion("F", arg.Variables))
                    hasFdt12 = true;

                // Max users get the wider lists below. A SubDeviceType that matches no case, or
                // matches one of the empty cases, leaves applist empty, so only the current value
                // can appear.
                if (arg.Context.CheckUserLevel(DtmContext.DtmUsers.ServiceEbene2.ToString()))
                    {
                    // Switches on the integer SubDeviceType, not on the device class. The master
                    // and slave arguments are ignored on this path, so masters and slaves appear
                    // together in one list, in the order of each array.
                    switch (devType)
                        {                        
                        // These two sub types give level, pointLevel and summationSlave whatever
                        // ApprovalSil and the version say.
                        case 71222 :
                        case 71223 :
                            applist = new ProTracFunctions.Applications[]
                                {
                                ProTracFunctions.Applications.level,
                                ProTracFunctions.Applications.pointLevel,
                                ProTracFunctions.Applications.summationSlave
                                };

                            break;

                        // Example: SubDeviceType 72201 with ApprovalSil 0 and a passing "F" check
                        // gives seven applications ending with vaporCompensation. With the check
                        // failing it gives the first six of them, and with ApprovalSil 1 it gives
                        // three.
                        case 71200 :
                        case 71201 :
                        case 72200 :
                        case 72201 :
                        case 74200 :
                        case 74201 :
                            // An ApprovalSil of exactly 1 restricts the choice. Any other value,
                            // including 0, gives the full list for the version.
                            if (approvalSil == 1)
                                applist = new ProTracFunctions.Applications[]
                                    {
                                    ProTracFunctions.Applications.level,
                                    ProTracFunctions.Applications.pointLevel,
                                    ProTracFunctions.Applications.summationSlave
                                    };
                            else
                                if (hasFdt12)
                                    {
                                    applist = new ProTracFunctions.Applications[]
                                        {
                                        ProTracFunctions.Applications.level,
                                        ProTracFunctions.Applications.pointLevel,
                                        ProTracFunctions.Applications.density,
                                        ProTracFunctions.Applications.summationSlave,
                                        ProTracFunctions.Applications.stdSlave,
                                        ProTracFunctions.Applications.xRayAlarm,
                                        ProTracFunctions.Applications.vaporCompensation
                                        };
                                    }
                                else
                                    {
                                    applist = new ProTracFunctions.Applications[]
                                        { // minderversion fuer hackSoft.
                                        ProTracFunctions.Applications.level,
                                        ProTracFunctions.Applications.pointLevel,
                                        ProTracFunctions.Applications.density,
                                        ProTracFunctions.Applications.summationSlave,
                                        ProTracFunctions.Applications.stdSlave,
                                        ProTracFunctions.Applications.xRayAlarm
                                        };
                                    }

                            break;

                        // A single sub type with three fixed entries, independent of ApprovalSil
                        // and version.
                        case 71211 :
                            applist = new ProTracFunctions.Applications[]
                                {
                                ProTracFunctions.Applications.level,
                                ProTracFunctions.Applications.pointLevel,
                                ProTracFunctions.Applications.summationSlave
                                };

                            break;

                        // The same three-way choice as the group above, with massFlow added to
                        // both version-dependent lists: eight entries with hasFdt12, seven
                        // without, three with ApprovalSil 1.
                        case 71202 :
                        case 72202 :
                        case 74202 :
                            if (approvalSil == 1)
                                applist = new ProTracFunctions.Applications[]
                                    {
                                    ProTracFunctions.Applications.level,
                                    ProTracFunctions.Applications.pointLevel,
                                    ProTracFunctions.Applications.summationSlave
                                    };
                            else
                                if (hasFdt12)
                                    {
                                    applist = new ProTracFunctions.Applications[]
                                        {
                                        ProTracFunctions.Applications.level,
                                        ProTracFunctions.Applications.pointLevel,
                                        ProTracFunctions.Applications.density,
                                        ProTracFunctions.Applications.massFlow,
                                        ProTracFunctions.Applications.summationSlave,
                                        ProTracFunctions.Applications.stdSlave,
                                        ProTracFunctions.Applications.xRayAlarm,
                                        ProTracFunctions.Applications.vaporCompensation
                                        };
                                    }
                                else
                                    {
                                    applist = new ProTracFunctions.Applications[]
                                        {
                                        ProTracFunctions.Applications.level,
                                        ProTracFunctions.Applications.pointLevel,
                                        ProTracFunctions.Applications.density,
                                        ProTracFunctions.Applications.massFlow,
                                        ProTracFunctions.Applications.summationSlave,
                                        ProTracFunctions.Applications.stdSlave,
                                        ProTracFunctions.Applications.xRayAlarm
                                        };
                                    }

                            break;

                        // Three fixed entries for these sub types, independent of ApprovalSil and
                        // version.
                        case 71208 :
                        case 71209 :
                        case 71210 :
                            applist = new ProTracFunctions.Applications[]
                                {
                                ProTracFunctions.Applications.level,
                                ProTracFunctions.Applications.pointLevel,
                                ProTracFunctions.Applications.summationSlave
                                };

                            break;

                        // Follows the 71202 group exactly: three entries with ApprovalSil 1,
                        // otherwise eight or seven depending on the "F" check.
                        case 71203 :
                        case 71204 :
                        case 71205 :
                        case 72203 :
                        case 72204 :
                        case 72205 :
                        case 74203 :
                        case 74204 :
                        case 74205 :
                            if (approvalSil == 1)
                                applist = new ProTracFunctions.Applications[]
                                    {
                                    ProTracFunctions.Applications.level,
                                    ProTracFunctions.Applications.pointLevel,
                                    ProTracFunctions.Applications.summationSlave
                                    };
                            else
                                if (hasFdt12)
                                    {
                                    applist = new ProTracFunctions.Applications[]
                                        {
                                        ProTracFunctions.Applications.level,
                                        ProTracFunctions.Applications.pointLevel,
                                        ProTracFunctions.Applications.density,
                                        ProTracFunctions.Applications.massFlow,
                                        ProTracFunctions.Applications.summationSlave,
                                        ProTracFunctions.Applications.stdSlave,
                                        ProTracFunctions.Applications.xRayAlarm,
                                        ProTracFunctions.Applications.vaporCompensation
                                        };
                                    }
                                else
                                    {
                                    applist = new ProTracFunctions.Applications[]
                                        {
                                        ProTracFunctions.Applications.level,
                                        ProTracFunctions.Applications.pointLevel,
                                        ProTracFunctions.Applications.density,
                                        ProTracFunctions.Applications.massFlow,
                                        ProTracFunctions.Applications.summationSlave,
                                        ProTracFunctions.Applications.stdSlave,
                                        ProTracFunctions.Applications.xRayAlarm
                                        };
                                    }

                            break;

                        // This is the only group at this level that offers weighScale and
                        // weighScaleSumSlave. It gives ten entries with hasFdt12 and nine without.
                        case 71206 :
                        case 72206 :
                        case 74206 :
                            // With ApprovalSil 1 this device type offers nothing at max level
                            // either.
                            if (approvalSil == 1)
                                applist = new ProTracFunctions.Applications[]
                                    {
                                    };
                            else
                                if (hasFdt12)
                                    {
                                    applist = new ProTracFunctions.Applications[]
                                        {
                                        ProTracFunctions.Applications.level,
                                        ProTracFunctions.Applications.pointLevel,
                                        ProTracFunctions.Applications.density,
                                        ProTracFunctions.Applications.massFlow,
                                        ProTracFunctions.Applications.weighScale,
                                        ProTracFunctions.Applications.summationSlave,
                                        ProTracFunctions.Applications.stdSlave,
                                        ProTracFunctions.Applications.xRayAlarm,
                                        ProTracFunctions.Applications.weighScaleSumSlave,
                                        ProTracFunctions.Applications.vaporCompensation
                                        };
                                    }
                                else
                                    {
                                    applist = new ProTracFunctions.Applications[]
                                        {
                                        ProTracFunctions.Applications.level,
                                        ProTracFunctions.Applications.pointLevel,
                                        ProTracFunctions.Applications.density,
                                        ProTracFunctions.Applications.massFlow,
                                        ProTracFunctions.Applications.weighScale,
                                        ProTracFunctions.Applications.summationSlave,
                                        ProTracFunctions.Applications.stdSlave,
                                        ProTracFunctions.Applications.xRayAlarm,
                                        ProTracFunctions.Applications.weighScaleSumSlave
                                        };
                                    }

                            break;

                        // This sub type offers pointLevel alone, whatever ApprovalSil and version
                        // say.
                        case 71196:
                            applist = new ProTracFunctions.Applications[]
                                {
                                ProTracFunctions.Applications.pointLevel
                                };
                            break;
                        // ApprovalSil 1 reduces the list to pointLevel. Any other value adds
                        // stdSlave and xRayAlarm. The version check is not consulted for this
                        // group.
                        case 71197 :
                        case 72197 :
                        case 74197 :
                            if (approvalSil == 1)
                                applist = new ProTracFunctions.Applications[]
                                    {
                                    ProTracFunctions.Applications.pointLevel
                                    };
                            else
                                applist = new ProTracFunctions.Applications[]
                                    {
                                    ProTracFunctions.Applications.pointLevel,
                                    ProTracFunctions.Applications.stdSlave,
                                    ProTracFunctions.Applications.xRayAlarm
                                    };

                            break;

                        // These device types deliberately offer no application at max level;
                        // applist stays empty.
                        case 71198:
                            break;

                        case 71199 :
                            break;
                        case 71207 :
                            break;
                        case 71212 :
                            break;
                        case 71213 :
                            break;
                        case 71214 :
                            break;
                        case 71215 :
                            break;
                        case 71216 :
                            break;
                        case 71217 :
                            break;
                        case 71218 :
                            break;
                        case 71219 :
                            break;
                        case 71220 :
                            break;
                        case 71221 :
                            break;
                        case 72198 :
                            break;
                        case 72199 :
                            break;

                        

                        // Like the other empty cases, these leave applist as the empty start
                        // value, so only the current-value step below can add an entry.
                        case 74198 :
                            break;
                        case 74199 :
                            break;
                        }

                    // Each entry's numeric value is the Applications value, and its text comes
                    // from ApplicationText.
                    foreach (Applications app in applist)
                        {
                        listApplication.Items.Add(new SelctionListItem((int) app, ApplicationText((int) app, arg)));
                        }
                    }
                else
                    {
                    // normaler Benutzer Level                    
                    if (master)
                        {
                        // The class comes from the context's DeviceTypeId, while the inner
                        // switches use the SubDeviceType variable. A sub type not listed under its
                        // class leaves applist unchanged, which can be the empty array or a list
                        // assigned earlier.
                        switch (GetDeviceClass(arg.Context.DeviceTypeId))
                            {
                            // Master choices for soliAndFiber: level and pointLevel for every
                            // listed sub type, with density added for the 71202 group. ApprovalSil
                            // and version are not consulted here.
                            case ProtracDeviceClass.soliAndFiber :
                                switch (devType)
                                    {                                    
                                    case 71222 :
                                    case 71223 :
                                        applist = new ProTracFunctions.Applications[]
                                            {
                                            ProTracFunctions.Applications.level,
                                            ProTracFunctions.Applications.pointLevel
                                            };

                                        break;

                                    case 71200 :
                                    case 71201 :
                                    case 72200 :
                                    case 72201 :
                                    case 74200 :
                                    case 74201 :
                                        applist = new ProTracFunctions.Applications[]
                                            {
                                            ProTracFunctions.Applications.level,
                                            ProTracFunctions.Applications.pointLevel
                                            };
                                        break;

                                    case 71211 :
                                        applist = new ProTracFunctions.Applications[]
                                            {
                                            ProTracFunctions.Applications.level,
                                            ProTracFunctions.Applications.pointLevel
                                            };

                                        break;

                                    case 71202 :
                                    case 72202 :
                                    case 74202 :
                                        applist = new ProTracFunctions.Applications[]
                                            {
                                            ProTracFunctions.Applications.level,
                                            ProTracFunctions.Applications.pointLevel,
                                            ProTracFunctions.Applications.density
                                            };
                                        break;
                                    }
                                break;

                            // Mini master choices. Most groups also depend on ApprovalSil, but
                            // none of them depends on the version check.
                            case ProtracDeviceClass.mini :
                                switch (devType)
                                    {
                                    case 71209 :
                                    case 71210 :
                                        applist = new ProTracFunctions.Applications[]
                                            {
                                            ProTracFunctions.Applications.level,
                                            ProTracFunctions.Applications.pointLevel
                                            };
                                        break;

                                    // Example: 71204 with ApprovalSil 0 gives level, pointLevel,
                                    // density and massFlow. With ApprovalSil 1 it gives only level
                                    // and pointLevel.
                                    case 71203 :
                                    case 71204 :
                                    case 72203 :
                                    case 72204 :
                                    case 74203 :
                                    case 74204 :
                                        if (approvalSil == 1)
                                            {
                                            applist = new ProTracFunctions.Applications[]
                                                {
                                                ProTracFunctions.Applications.level,
                                                ProTracFunctions.Applications.pointLevel
                                                };
                                            }
                                        else
                                            {
                                            applist = new ProTracFunctions.Applications[]
                                                {
                                                ProTracFunctions.Applications.level,
                                                ProTracFunctions.Applications.pointLevel,
                                                ProTracFunctions.Applications.density,
                                                ProTracFunctions.Applications.massFlow
                                                };
                                            }

                                        break;
                                    // This sub type offers pointLevel alone as master.
                                    case 71208 :
                                        applist = new ProTracFunctions.Applications[]
                                            {
                                            ProTracFunctions.Applications.pointLevel
                                            };
                                        break;

                                    // ApprovalSil 1 leaves pointLevel. Any other value adds
                                    // density; unlike the 71203 group, massFlow is never offered
                                    // here.
                                    case 71205 :
                                    case 72205 :
                                    case 74205 :
                                        if (approvalSil == 1)
                                            applist = new ProTracFunctions.Applications[]
                                                {
                                                ProTracFunctions.Applications.pointLevel
                                                };
                                        else
                                            applist = new ProTracFunctions.Applications[]
                                                {
                                                ProTracFunctions.Applications.pointLevel,
                                                ProTracFunctions.Applications.density
                                                };
                                        break;
                                    // These four sub types offer only pointLevel as master,
                                    // whatever ApprovalSil says.
                                    case 71196 :
                                    case 71197 :
                                    case 72197 :
                                    case 74197 :
                                        applist = new ProTracFunctions.Applications[]
                                            {
                                            ProTracFunctions.Applications.pointLevel
                                            };
                                        break;
                                    }
                                break;

                            // The weigh class ignores SubDeviceType. ApprovalSil 1 gives an empty
                            // master list.
                            case ProtracDeviceClass.weigh :
                                if (approvalSil == 1)
                                    applist = new ProTracFunctions.Applications[]
                                        {
                                        };
                                else
                                    applist = new ProTracFunctions.Applications[]
                                        {
                                        ProTracFunctions.Applications.weighScale
                                        };

                                break;
                            }
                        }

                    // Master entries go into listApplication before the slave switch runs, which
                    // fixes the master-then-slave order.
                    foreach (Applications app in applist)
                        {
                        listApplication.Items.Add(new SelctionListItem((int) app, ApplicationText((int) app, arg)));
                        }

                    // Reset before the slave block. Without it, a call with slave false would add
                    // the master applications a second time in the loop below.
                    applist = new Applications[] {};

                    // The slave group is added after the master group, so list order is master
                    // first, then slave.
                    if (slave)
                        {
                        // The class is computed again from the context. Slave lists depend on the
                        // class and, for mini, also on SubDeviceType.
                        switch (GetDeviceClass(arg.Context.DeviceTypeId))
                            {
                            // Every soliAndFiber sub type gets summationSlave as its only slave,
                            // whatever ApprovalSil and version say.
                            case ProtracDeviceClass.soliAndFiber :
                                applist = new Applications[]
                                    {
                                    Applications.summationSlave
                                    };
                                break;

                            // Sub types missing from this switch keep the empty list from the
                            // reset above, the same result as the explicit empty cases.
                            case ProtracDeviceClass.mini :
                                switch (devType)
                                    {
                                    case 71196 :
                                    case 71208 :
                                    case 71209 :
                                    case 71210 :
                                        applist = new Applications[]
                                            {
                                            };
                                        break;
                                    case 71203 :
                                    case 71204 :
                                    case 72203 :
                                    case 72204 :
                                    case 74203 :
                                    case 74204 :
                                        // Example: 72203 with ApprovalSil 0 and a passing "F"
                                        // check gives stdSlave, xRayAlarm, vaporCompensation and
                                        // summationSlave. A failing check drops vaporCompensation,
                                        // and ApprovalSil 1 gives no slaves.
                                        if (approvalSil == 1)
                                            applist = new Applications[]
                                                {
                                                };
                                        else
                                            {
                                            if (hasFdt12)
                                                applist = new Applications[]
                                                    {
                                                    ProTracFunctions.Applications.stdSlave,
                                                    ProTracFunctions.Applications.xRayAlarm,
                                                    ProTracFunctions.Applications.vaporCompensation,
                                                    ProTracFunctions.Applications.summationSlave
                                                    };
                                            else
                                                applist = new Applications[]
                                                    {
                                                    ProTracFunctions.Applications.stdSlave,
                                                    ProTracFunctions.Applications.xRayAlarm,
                                                    ProTracFunctions.Applications.summationSlave
                                                    };

                                            }
                                        break;

                                    case 71205 :
                                    case 72205 :
                                    case 74205 :
                                        // ApprovalSil 1 gives no slave. Any other value gives
                                        // stdSlave alone, independent of the version check.
                                        if (approvalSil == 1)
                                            applist = new Applications[] {};
                                        else
                                            applist = new Applications[]
                                                {
                                                ProTracFunctions.Applications.stdSlave
                                                };
                                        break;

                                    case 71197 :
                                    case 72197 :
                                    case 74197 :
                                        if (approvalSil == 1)
                                            applist = new Applications[]
                                                {
                                                    
                                                };
                                        else
                                            applist = new Applications[]
                                                {
                                                ProTracFunctions.Applications.stdSlave,
                                                ProTracFunctions.Applications.xRayAlarm
                                                };
                                        break;
                                    }
                                break;

                            // The weigh class offers weighScaleSumSlave as its only slave, unless
                            // ApprovalSil is 1.
                            case ProtracDeviceClass.weigh :
                                if (approvalSil == 1)
                                    applist = new Applications[]
                                        {
                                        };
                                else
                                    applist = new Applications[]
                                        {
                                        ProTracFunctions.Applications.weighScaleSumSlave
                                        };
                                break;
                            }
                        }

                    foreach (Applications app in applist)
                        {
                        listApplication.Items.Add(new SelctionListItem((int) app, ApplicationText((int) app, arg)));
                        }
                    }

                // Check if current value is contained
                bool isContained = false;
                // Scans every entry, including the slave group, and compares each NumValue with
                // currentId.
                for (int i = 0; i < listApplication.Items.Count; i++)
                    {
                    if (listApplication.Items[i].NumValue == currentId)
                        isContained = true;
                    }
                // if not add current value to list
                if (!isContained && currentId > 0)
                    {
                    // The value is appended last, after the master and slave groups. Example:
                    // weigh class, ApprovalSil 0, master and slave true gives weighScale, then
                    // weighScaleSumSlave, and a currentId for density then becomes the third
                    // entry. A currentId of 0 or below is never added.
                    listApplication.Items.Add(new SelctionListItem(currentId, ApplicationText(currentId, arg)));
                    }
                }
            return listApplication;
            }

        [DtmFunction("")]
        [UsedVariables()]        
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList SourceTypeList()
            {
            // Two fixed entries with literal names instead of dictionary texts. The method takes
            // no argument, so the list is the same on every call.
            SelectionList listSourceType = new SelectionList();
            listSourceType.Items.Add(new SelctionListItem(1, "Cs-137"));
            listSourceType.Items.Add(new SelctionListItem(2, "Co-60"));
            return listSourceType;
            }

        [DtmFunction("-->DisplayValueList_Export")]
        [UsedVariables()]
        [UsedFunctions("IsDisplayValueItemProcessValueVisible,IsDisplayValueItemCurrentVisible,IsDisplayValueItemProcessTemperatureVisible,IsDisplayValueItemFlowRateVisible,IsDisplayValueItemDensityVisible,IsPa")]
        [DDExportableList]
        public SelectionList DisplayValueList(DtmMethodArgument arg)
            {
            SelectionList retList = new SelectionList();
            // Values 0 and 5 are added with Add and carry no predicate. All later entries go
            // through AddExt with a predicate.
            retList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("dev1_sId_452"))); //keine Angabe
            retList.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("dev2_sId_205"))); //Pulsrate
            // The order of these calls fixes the list order, not the numeric values. The values
            // run 0, 5, 3, 4, 15, 16, 17, 6, 8, 9.
            retList.Items.AddExt(new SelctionListItem(3, arg.Dictionary.Text("7688")), IsDisplayValueItemProcessValueVisible, arg); //Prozessvariable
            retList.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("18")), IsDisplayValueItemCurrentVisible, arg); // Ausgangsstrom
            retList.Items.AddExt(new SelctionListItem(15, arg.Dictionary.Text("7689")), IsDisplayValueItemProcessTemperatureVisible, arg); //Prozessdruck
            retList.Items.AddExt(new SelctionListItem(16, arg.Dictionary.Text("7774")), IsDisplayValueItemFlowRateVisible, arg); //Durchflussrate
            retList.Items.AddExt(new SelctionListItem(17, arg.Dictionary.Text("2914")), IsDisplayValueItemDensityVisible, arg); //Kalibrierte Dichte
            // The last three entries share the IsPa predicate, so they are shown or hidden
            // together.
            retList.Items.AddExt(new SelctionListItem(6, arg.Dictionary.Text("dev1_sId_429")), IsPa, arg); //Schallgeschwindigkeit
            retList.Items.AddExt(new SelctionListItem(8, arg.Dictionary.Text("dev1_sId_430")), IsPa, arg); //Schallimpedanz
            retList.Items.AddExt(new SelctionListItem(9, arg.Dictionary.Text("dev1_sId_431")), IsPa, arg); //Offsets
            // Items added with AddExt are subject to their visibility predicate. With
            // GenerateMaxEnumList the filter receives true, as for the other export lists.
            return retList.FilterVisibleItems(arg.GenerateMaxEnumList);
            }

        

        [DtmFunction("Einheit der Pulsrate")]
        [UsedVariables()]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList DisplayCountrateUnitList(DtmMethodArgument arg)
            {
            // Two fixed unit entries with literal strings, values 0 and 1. No variable or
            // dictionary text is used.
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem(0, "ct/s"));
            list.Items.Add(new SelctionListItem(1, "kct/s"));
            return list;
            }

        #region DisplayValue-Funktion

        /// <summary>
        /// Decides whether the output-current entry appears in DisplayValueList, where it is passed
        /// as the AddExt predicate.
        /// </summary>
        [DtmFunction("Prüft ob DisplayValueItem sichtbar")]
        [UsedVariables()]
        [UsedFunctions("IsHart,IsApplicationDensiy,IsApplicationLevel,IsApplicationMassFlow,IsApplicationWeighScale,IsApplicationVaporCompensation,IsApplicationSummationSlave,IsApplicationWeighScaleSumSlave,IsApplicationXRayAlarm,OutputVisible,IsApplicationPointLevel,IsApplicationStdSlave")]

        public virtual bool IsDisplayValueItemCurrentVisible(DtmMethodArgument arg)
            {
            // Starts false and is set only inside the HART branch, so a device for which IsHart is
            // false never shows the entry.
            bool displayVisible = false;
            // HART?     
            if (IsHart(arg))
                {
                // ----- Hart-Ausgang wird oft nicht genutzt -----
                // -- Bedingung, wenn: Output ist Visible, ApplicationTypeSel = xx ---
                if ((
                      IsApplicationDensity(arg) ||
                      IsApplicationLevel(arg) ||
                      IsApplicationMassFlow(arg) ||
                      IsApplicationWeighScale(arg) ||
                      IsApplicationPointLevel(arg) ||
                      (IsApplicationVaporCompensation(arg) && OutputVisible(arg)) ||
                      (IsApplicationSummationSlave(arg) && OutputVisible(arg)) ||
                      (IsApplicationWeighScaleSumSlave(arg) && OutputVisible(arg)) ||
                      (IsApplicationXRayAlarm(arg) && OutputVisible(arg)))) // wenn Output nicht sichtbar UND z.B. Dichteapplication eingestellt ist -> Hart ist einstellbar -> DisplayValue muss aktiv sein.
                    {
                    // Example: when only IsApplicationVaporCompensation is true and OutputVisible
                    // is false, this test fails. The second test also fails because
                    // vaporCompensation is a known application, so the result stays false. Density
                    // gives true without asking OutputVisible.
                    displayVisible = true;
                    }
                // If no known application is set, the current stays selectable. stdSlave is
                // checked here but is not part of the list above, so for stdSlave the result stays
                // false.
                if (!IsApplicationDensity(arg) &&
                    !IsApplicationLevel(arg) &&
                    !IsApplicationMassFlow(arg) &&
                    !IsApplicationSummationSlave(arg) &&
                    !IsApplicationVaporCompensation(arg) &&
                    !IsApplicationWeighScale(arg) &&
                    !IsApplicationWeighScaleSumSlave(arg) &&
                    !IsApplicationXRayAlarm(arg) &&
                    !IsApplicationPointLevel(arg) &&
                    !IsApplicationStdSlave(arg)) // wenn Hauptanwendung nicht gefunden wird
                    {
                    displayVisible = true; // dann natürlich auch visible setzen, wenn nicht aufgeführt wird, dass der Ausgang hier verändert werden kann
                    }
                }
            // Both tests can only set the value to true; neither resets it. A HART device
            // therefore returns true if either condition holds.
            return displayVisible;
            }

            #endregion

        #endregion
        }


    }
