/*
 * Supplies the P3 PULS and FLEX device methods that build selection lists for language, medium
 * type, application, medium and vessel shape, and that check scaling limits by counting their
 * digits. Every method reads its input from the DtmMethodArgument: the device type id, device
 * variables, text dictionary and the GenerateMaxEnumList and AssistantMode flags. None of the
 * methods keeps state of its own. Lists branch on the device family, either through IsPuls or
 * through the measuring type that ZalvarenSubDeviceId decodes. Conditional items are added with
 * AddExt together with a BoolFunction predicate, then passed through FilterVisibleItems, which is
 * also handed GenerateMaxEnumList.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Gerätespezifische Funktionen von P3 PULS FLEX
    /// </summary>
    public partial class P3PulsFlexFunctions : P3Functions
    {

        /// <summary>
        /// Überprüft den angegebenen maximalen Skalierungswert auf Überschreitung des gültigen Skalierungsbereichs
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns>true falls der angegebene maximale Skalierungswert im gültigen Bereich liegt
        ///          false wenn der maximale Skalierungswert außerhalb des gültigen Bereichs liegt</returns>
        [DtmFunction("Überprüfen, ob sich der maximale Skalierungswert noch im gültigen Bereich befindet")]
        [UsedVariables("Level_Scaling_DecimalPlacesDisplay, ScalingFormat")]
        [UsedFunctions("")]
        public override bool ScalingMaxValidation(DtmMethodArgument arg)
        {
            bool ret = false;
            // ValueToCheck holds the candidate limit as text. After parsing, only its magnitude is
            // used, so a negative minimum is held to the same digit budget as a positive maximum.
            double tmp = DoubleParse(arg.ValueToCheck);
            // PULS devices keep the decimal count in ScalingFormat and all others in
            // Level_Scaling_DecimalPlacesDisplay. The integer read from the chosen variable sets
            // both the formatting below and the range shown in the error text.
            string varName="Level_Scaling_DecimalPlacesDisplay";
            if (IsPuls(arg.Context.DeviceTypeId))
                varName="ScalingFormat";
            int decSep = arg.Variables.GetVariable(varName).ValueInt;
            // The magnitude is formatted with decSep decimals, then both '.' and ',' are removed.
            // The length test therefore works whichever of the two decimal separators the
            // formatting produces.
            string str = DocumentationUtil.FormattedValue(Math.Abs(tmp), decSep);
            str = str.Replace(".", "");
            str = str.Replace(",", "");
            // Five characters is the limit for integer and fractional part together. Example with
            // decSep 2: if the formatted value is '999.99', str becomes '99999' (5, accepted); if
            // it is '1000.00', str becomes '100000' (6, rejected).
            if (str.Length > 5) {
                string errMsg="";
                // Builds the largest allowed magnitude: 5 - decSep nines, a '.', then decSep
                // nines. With decSep 2 this gives '999.99', and the message argument becomes
                // '-999.99...999.99'. When decSep exceeds 5, the first loop runs zero times.
                for (int i=0;i<5-decSep;i++) {
                    errMsg+="9";
                }
                errMsg+='.';
                for (int i=0;i<decSep;i++) {
                    errMsg+="9";
                }
                // The range string is passed as the argument of dictionary entry 2627, so the
                // wording comes from the dictionary and the numbers from here.
                arg.OutParameter = arg.Dictionary.Text("2627", "-"+errMsg+"..."+errMsg);
            }
            else
                arg.OutParameter = "";
            // The return value uses the same length test as the branch above, so the result and
            // the message always agree.
            ret = (str.Length <= 5);

            return ret;
        }

        /// <summary>
        /// Überprüft den angegebenen minimalen Skalierungswert auf Überschreitung des gültigen Skalierungsbereichs
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns>true falls der angegebene minimale Skalierungswert im gültigen Bereich liegt
        ///          false wenn der minimale Skalierungswert außerhalb des gültigen Bereichs liegt</returns>
        [DtmFunction("Überprüfen, ob sich der minimale Skalierungswert noch im gültigen Bereich befindet")]
        [UsedVariables("")]
        [UsedFunctions("ScalingMaxValidation")]
        public override bool ScalingMinValidation(DtmMethodArgument arg)
        {
            // Delegates unchanged. The maximum check tests only the absolute value, so the minimum
            // gets the same digit budget, decimal variable and error text.
            return ScalingMaxValidation(arg);
            
        }

        /// <summary>
        /// Überprüft den angegebenen maximalen Skalierungswert der Trennschicht auf Überschreitung des gültigen Skalierungsbereichs
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns>true falls der angegebene maximale Skalierungswert im gültigen Bereich liegt
        ///          false wenn der maximale Skalierungswert außerhalb des gültigen Bereichs liegt</returns>
        [DtmFunction("Überprüfen, ob sich der maximale Skalierungswert der Trennschicht noch im gültigen Bereich befindet")]
        [UsedVariables("Interface_Scaling_DecimalPlacesDisplay")]
        [UsedFunctions("")]
        public bool ScalingInterfaceMaxValidation(DtmMethodArgument arg)
        {
            bool ret = false;
            double tmp =DoubleParse(arg.ValueToCheck);
            // Unlike the level check, the decimal count always comes from
            // Interface_Scaling_DecimalPlacesDisplay, whatever the device family.
            int decSep = arg.Variables.GetVariable("Interface_Scaling_DecimalPlacesDisplay").ValueInt;
            string str = DocumentationUtil.FormattedValue(Math.Abs(tmp), decSep);
            str = str.Replace(".", "");
            str = str.Replace(",", "");
            // The message shows the range that matches the decimal count used for the digit
            // check, built the same way as in the level check.
            string range = new string('9', Math.Max(0, 5 - decSep)) + "." + new string('9', Math.Max(0, decSep));
            // Uses the same five-character limit as the level check. For example, decSep 1 accepts
            // '9999.9' and reports the range '-9999.9...9999.9'.
            if (str.Length > 5)
                arg.OutParameter = arg.Dictionary.Text("2627", "-" + range + "..." + range);
            else
                arg.OutParameter = "";
            ret = (str.Length <= 5);

            return ret;
        }

        /// <summary>
        /// Überprüft den angegebenen minimalen Skalierungswert der Trennschicht auf Überschreitung des gültigen Skalierungsbereichs
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns>true falls der angegebene minimale Skalierungswert im gültigen Bereich liegt
        ///          false wenn der minimale Skalierungswert außerhalb des gültigen Bereichs liegt</returns>
        [DtmFunction("Überprüfen, ob sich der minimale Skalierungswert der Trennschicht noch im gültigen Bereich befindet")]
        [UsedVariables("")]
        [UsedFunctions("ScalingMaxValidation")]
        public bool ScalingInterfaceMinValidation(DtmMethodArgument arg)
        {
            // Both interface limits share one check, so the minimum is also validated by magnitude
            // against Interface_Scaling_DecimalPlacesDisplay.
            return ScalingInterfaceMaxValidation(arg);
        }

         /// <summary>
        /// Liste für die Sprachauswahl
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste für die Sprachauswahl")]
        [DDExportableList]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("IsPuls")]
        public override SelectionList DisplaySprache(DtmMethodArgument arg)
        {
            // Item values are strings, and each value maps to the same dictionary key in both
            // branches, e.g. '49' to 2617 and '86' to 2633.
            SelectionList list = new SelectionList();

            // PULS devices start with seven fixed entries and gain up to two more by firmware.
            // Other devices get ten fixed entries and up to three more, depending on bus type, SIL
            // and firmware.
            if (IsPuls(arg.Context.DeviceTypeId))
            {
                list.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617")));
                list.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618")));
                list.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619")));
                list.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620")));
                list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615")));
                list.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621")));
                list.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622")));
                // The FirmwareVersion string becomes a DeviceVersionInfo whose Composite number is
                // compared against fixed thresholds. GenerateMaxEnumList skips the version test,
                // so an exported list carries every PULS entry.
                DeviceVersionInfo vInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr, true);
                // The two checks are independent. Firmware at or above 4050000 passes both and
                // gets '86' and '81'; firmware from 4010000 up to below 4050000 gets only '86'.
                if (vInfo.Composite >= 4010000 || arg.GenerateMaxEnumList)
                    list.Items.Add(new SelctionListItem("86", arg.Dictionary.Text("2633")));
                if (vInfo.Composite >= 4050000 || arg.GenerateMaxEnumList)
                    list.Items.Add(new SelctionListItem("81", arg.Dictionary.Text("2634")));
            }
            else
            {
                // Compared with the PULS list, this one adds '35' and always offers '86' and '81'
                // without any firmware check.
                list.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617")));
                list.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618")));
                list.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619")));
                list.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620")));
                list.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("author1_sId_120206_080650")));
                list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615")));
                list.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621")));
                list.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622")));
                list.Items.Add(new SelctionListItem("86", arg.Dictionary.Text("2633")));
                list.Items.Add(new SelctionListItem("81", arg.Dictionary.Text("2634")));
                DeviceVersionInfo vInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr, true);
                // The device type id is decoded to read its bus type. The three branches are
                // tested in order, so a HART device lands in the first branch when IsSIL holds and
                // in the second otherwise.
                ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                // BusTypes.pb devices and HART SIL devices need a Composite of at least 1010000
                // for the extra entries '90', '48' and '42'.
                if (deviceId.BusType == ZalvarenSubDeviceId.BusTypes.pb || (deviceId.IsHartDevice() && IsSIL(arg)))
                {
                    if (vInfo.Composite >= 1010000 || arg.GenerateMaxEnumList)
                    {
                        list.Items.Add(new SelctionListItem("90", arg.Dictionary.Text("author1_sId_130417_115252")));
                        list.Items.Add(new SelctionListItem("48", arg.Dictionary.Text("author1_sId_130417_115348")));
                        list.Items.Add(new SelctionListItem("42", arg.Dictionary.Text("author1_sId_130417_115356")));
                    }
                }
                else if (deviceId.BusType == ZalvarenSubDeviceId.BusTypes.ff || (deviceId.IsHartDevice() && !IsSIL(arg)))
                {
                    if (vInfo.Composite >= 1020000 || arg.GenerateMaxEnumList)
                    {
                        list.Items.Add(new SelctionListItem("90", arg.Dictionary.Text("author1_sId_130417_115252")));
                        list.Items.Add(new SelctionListItem("48", arg.Dictionary.Text("author1_sId_130417_115348")));
                        list.Items.Add(new SelctionListItem("42", arg.Dictionary.Text("author1_sId_130417_115356")));
                    }
                }
                else if (deviceId.BusType == ZalvarenSubDeviceId.BusTypes.modbus)
                {
                    list.Items.Add(new SelctionListItem("90", arg.Dictionary.Text("author1_sId_130417_115252")));
                    list.Items.Add(new SelctionListItem("48", arg.Dictionary.Text("author1_sId_130417_115348")));
                    list.Items.Add(new SelctionListItem("42", arg.Dictionary.Text("author1_sId_130417_115356")));
            
                }
            }
            return list;
        }


        /// <summary>
        /// Anzusetzende Mediumtypliste für Puls:
        /// Wenn Sondenverlängerung nicht angewählt ist, dann
        /// Flüssigkeit    Null
        /// Schüttgut      Eins
        /// sonst  (Sondenverlängerung wurde ausgewählt)
        /// Flüssigkeit    Null
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns>Liste mit Auswahlmöglichkeiten für den DeviceMessage-Assistenten</returns>
        [DtmFunction("")]
        [DDExportableList]
        [UsedVariables("ProbetypePulsRadar")]
        [UsedFunctions("IsWL61,IsWLS61")]
        public new SelectionList MediumType(DtmMethodArgument arg) // 0-Liquid, 1-Solids
        {
            // The 'new' modifier hides the base MediumType instead of overriding it. A call made
            // through a P3Functions reference therefore runs the base version.
            SelectionList list = new SelectionList();

            // 3204: "Liquids"
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3204")));
            // && binds tighter than ||, so GenerateMaxEnumList alone adds Solids. Otherwise all
            // three conditions must hold: ProbetypePulsRadar is not 3, the device is not WL61 and
            // it is not WLS61.
            if (arg.GenerateMaxEnumList || arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt != 3 
                                        && (!IsWL61(arg.Context.DeviceTypeId)) && !IsWLS61(arg.Context.DeviceTypeId))
            {
                // 3203: "Solids"
                list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3203")));
            }
            return list;
        }

        /// <summary>
        /// Anzusetzende Mediumtypliste für Flex:
        /// Wenn Koax-Sonde direkt für Schüttgüter angewählt ist und Referenzimpedanz verstellt wird
        /// Flüssigkeit    Null
        /// sonst
        /// Flüssigkeit    Null
        /// Schüttgut      Eins
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns>Liste mit Auswahlmöglichkeiten für den DeviceMessage-Assistenten</returns>
        [DtmFunction("")]
        [DDExportableList]
        [UsedVariables("")]
        [UsedFunctions("IsMediumTypeSolid")]
        public SelectionList MediumTypeFlex(DtmMethodArgument arg) // 0-Liquid, 1-Solids
        {
            // Liquids is unconditional. Solids carries IsMediumTypeSolid as its predicate and is
            // kept or dropped by FilterVisibleItems, which also receives GenerateMaxEnumList.
            SelectionList list = new SelectionList();

            // 3204: "Liquids"
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3204")));
            // 3203: "Solids"
            list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("3203")),
                              new BoolFunction(IsMediumTypeSolid), arg);

            return list.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Testet, ob Schüttgutschalter angezeigt werden soll
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("ProbeTypeCoax,ProbeTypeCoaxRef")]
        public virtual bool IsMediumTypeSolid(DtmMethodArgument arg)
        {
            bool ret = false;
            // Solids are offered only when the probe is neither ProbeTypeCoax nor
            // ProbeTypeCoaxRef. The method is virtual, and the BoolFunction in MediumTypeFlex
            // binds to the most derived override, so a subclass can change the rule there.
            if (!ProbeTypeCoax(arg) && !ProbeTypeCoaxRef(arg))
                ret = true;
            return ret;
        }

        /// <summary>
        /// Liste für den Anwendungstyp bei Flüssigkeit
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [DDExportableList]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationVisibleLevel,IsApplicationVisibleInterface,IsApplicationVisibleLevelVessel,IsApplicationVisibleLevelBypass,IsApplicationVisibleInterfaceVessel,IsApplicationVisibleInterfaceBypass,IsApplicationVisibleDemonstaration,IsNotWLS61")]
        public SelectionList ApplicationTypeLiquids(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();

            // The measuring type from the device id picks the list. A type that is neither puls
            // nor flex yields an empty list.
            ZalvarenSubDeviceId deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (deviceTypeId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                // PULS values run 0 to 12 in order. Entries 2, 5 and 6 carry IsNotWLS61, so
                // filtering can drop them for a WLS61 device, leaving ten of the thirteen entries.
                selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("4516"))); //Füllstand in Behälter
                selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("author2_sId_376")));
                selectionList.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("author2_sId_377")),
                                            new BoolFunction(IsNotWLS61), arg);
                selectionList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("author2_sId_378")));
                selectionList.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("author2_sId_379")));
                selectionList.Items.AddExt(new SelctionListItem(5, arg.Dictionary.Text("4517")),
                                            new BoolFunction(IsNotWLS61), arg);
                selectionList.Items.AddExt(new SelctionListItem(6, arg.Dictionary.Text("author2_sId_380")),
                                            new BoolFunction(IsNotWLS61), arg);
                selectionList.Items.Add(new SelctionListItem(7, arg.Dictionary.Text("author2_sId_381")));
                selectionList.Items.Add(new SelctionListItem(8, arg.Dictionary.Text("author2_sId_382")));
                selectionList.Items.Add(new SelctionListItem(9, arg.Dictionary.Text("author2_sId_383")));
                selectionList.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("author2_sId_384")));
                selectionList.Items.Add(new SelctionListItem(11, arg.Dictionary.Text("author2_sId_385")));
                selectionList.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("author2_sId_386")));
            }
            else if (deviceTypeId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                // Value 1 is used by both Level and Level Bypass, and 3 by both Interface and
                // Interface Bypass. Their predicates test different named probe types (coax versus
                // rod and cable), which keeps each pair apart in normal filtering.
                selectionList.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("4331")), new BoolFunction(IsApplicationVisibleLevel), arg); //Level
                selectionList.Items.AddExt(new SelctionListItem(3, arg.Dictionary.Text("3517")), new BoolFunction(IsApplicationVisibleInterface), arg); //Interface
                selectionList.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("author1_sId_120105_160702")), new BoolFunction(IsApplicationVisibleLevelVessel), arg); //Level Vessel
                selectionList.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("author1_sId_120105_160718")), new BoolFunction(IsApplicationVisibleLevelBypass), arg); //Level Bypass
                selectionList.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("author1_sId_120105_160732")), new BoolFunction(IsApplicationVisibleInterfaceVessel), arg); //Interface Vessel
                selectionList.Items.AddExt(new SelctionListItem(3, arg.Dictionary.Text("author1_sId_120105_160745")), new BoolFunction(IsApplicationVisibleInterfaceBypass), arg); //Interface Bypass
                selectionList.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("author1_sId_120217_155103")), new BoolFunction(IsApplicationVisibleDemonstaration), arg); //Demonstaration
            }
            // Filtering runs for both branches. In the PULS branch the only predicates attached
            // are the three IsNotWLS61 ones.
            selectionList = selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);

            return selectionList;
        }

        /// <summary>
        /// Testet, ob Anwendung Stabmessung angezeigt werden soll
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual bool IsApplicationVisibleLevel(DtmMethodArgument arg)
        {
            bool ret = false;
            // The int in ProbeFlex_Type is cast directly to ProbeTypesFlex. A number that matches
            // none of the listed members yields false.
            ProbeTypesFlex selectedProbeTyp = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            // Only coax probes, including the HT and HT_Ref variants, make Level visible.
            if (selectedProbeTyp == ProbeTypesFlex.Coax_dia_21x8mm || selectedProbeTyp == ProbeTypesFlex.Coax_dia_42x16mm ||
                selectedProbeTyp == ProbeTypesFlex.Coax_dia_42x16mm_HT || selectedProbeTyp == ProbeTypesFlex.Coax_dia_42x16mm_HT_Ref ||
                selectedProbeTyp == ProbeTypesFlex.Coax_dia_21x6mm_HT)            
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Testet, ob Anwendung Trennschichtmessung angezeigt werden soll
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual bool IsApplicationVisibleInterface(DtmMethodArgument arg)
        {
            bool ret = false;
            ProbeTypesFlex selectedProbeTyp = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            // Uses the same coax set as IsApplicationVisibleLevel, so Level and Interface are
            // shown or hidden together unless a subclass overrides one of them.
            if (selectedProbeTyp == ProbeTypesFlex.Coax_dia_21x8mm || selectedProbeTyp == ProbeTypesFlex.Coax_dia_42x16mm ||
                selectedProbeTyp == ProbeTypesFlex.Coax_dia_42x16mm_HT || selectedProbeTyp == ProbeTypesFlex.Coax_dia_42x16mm_HT_Ref ||
                selectedProbeTyp == ProbeTypesFlex.Coax_dia_21x6mm_HT)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Testet, ob Anwendung Stabmessung für Behälter angezeigt werden soll
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual bool IsApplicationVisibleLevelVessel(DtmMethodArgument arg)
        {
            bool ret = false;
            ProbeTypesFlex selectedProbeTyp = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            // Lists rod and cable probes for the vessel variants. Unlike
            // IsApplicationVisibleLevelBypass, this set has no _Ref probe types but does include
            // Cable_dia_6mm_coated_GW and Cable_dia_11mm_coated_GW.
            if (selectedProbeTyp == ProbeTypesFlex.Rod_dia_8mm ||
                selectedProbeTyp == ProbeTypesFlex.Rod_dia_8mm_hygienic ||
                selectedProbeTyp == ProbeTypesFlex.Rod_dia_10mm_coated ||
                selectedProbeTyp == ProbeTypesFlex.Rod_dia_12mm ||
                selectedProbeTyp == ProbeTypesFlex.Rod_dia_16mm ||
                selectedProbeTyp == ProbeTypesFlex.Rod_dia_16mm_HT ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_2mm_CW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_2mm_GW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_2mm_CW_HT ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_2mm_GW_HT ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_GW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_CW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_GW_HT ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_CW_HT ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_solids_GW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_coated_GW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_6mm_solids_GW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_6mm_coated_GW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_11mm_coated_GW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Testet, ob Anwendung Stabmessung für Bypässe angezeigt werden soll
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual bool IsApplicationVisibleLevelBypass(DtmMethodArgument arg)
        {
            bool ret = false;
            ProbeTypesFlex selectedProbeTyp = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            // The bypass set adds the five _Ref variants: Rod_dia_16mm_HT_Ref and the 2 mm and 4
            // mm cable HT_Ref types. A 6 mm or 11 mm coated cable therefore shows the vessel
            // variants but not the bypass ones.
            if (selectedProbeTyp == ProbeTypesFlex.Rod_dia_8mm ||
                selectedProbeTyp == ProbeTypesFlex.Rod_dia_8mm_hygienic ||
                selectedProbeTyp == ProbeTypesFlex.Rod_dia_10mm_coated ||
                selectedProbeTyp == ProbeTypesFlex.Rod_dia_12mm ||
                selectedProbeTyp == ProbeTypesFlex.Rod_dia_16mm ||
                selectedProbeTyp == ProbeTypesFlex.Rod_dia_16mm_HT ||
                selectedProbeTyp == ProbeTypesFlex.Rod_dia_16mm_HT_Ref ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_2mm_CW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_2mm_GW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_2mm_CW_HT ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_2mm_GW_HT ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_2mm_CW_HT_Ref ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_2mm_GW_HT_Ref ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_GW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_CW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_GW_HT ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_CW_HT ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_CW_HT_Ref ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_GW_HT_Ref ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_solids_GW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm_coated_GW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_6mm_solids_GW ||
                selectedProbeTyp == ProbeTypesFlex.Cable_dia_4mm)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Testet, ob Anwendung Trennschichtmessung für Behälter angezeigt werden soll
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationVisibleLevelVessel")]
        public virtual bool IsApplicationVisibleInterfaceVessel(DtmMethodArgument arg)
        {
            bool ret = false;
            // Interface Vessel follows the Level Vessel rule exactly. Because the call is virtual,
            // an override of IsApplicationVisibleLevelVessel also changes this result.
            ret=IsApplicationVisibleLevelVessel(arg);
            return ret;
        }

        /// <summary>
        /// Testet, ob Anwendung Trennschichtmessung für Bypässe angezeigt werden soll
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationVisibleLevelBypass")]
        public virtual bool IsApplicationVisibleInterfaceBypass(DtmMethodArgument arg)
        {
            bool ret = false;
            // Mirrors IsApplicationVisibleLevelBypass through a virtual call, so both bypass
            // entries appear or vanish together.
            ret = IsApplicationVisibleLevelBypass(arg);
            return ret;
        }

        /// <summary>
        /// Testet, ob Anwendung Demonstration angezeigt werden soll
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsApplicationVisibleDemonstaration(DtmMethodArgument arg)
        {
            bool ret = false;
            // Demonstration is offered only outside assistant mode. Inside the assistant the
            // predicate returns false.
            if (!arg.AssistantMode)//Es handelt sich um eine DD
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Liste für den Anwendungstyp bei Feststoff
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ApplicationTypeSolids(DtmMethodArgument arg)
        {
            // Unlike ApplicationTypeLiquids, no predicates are attached and no filtering is done,
            // so GenerateMaxEnumList has no effect here. A measuring type other than puls or flex
            // gives an empty list.
            SelectionList selectionList = new SelectionList();
            ZalvarenSubDeviceId subTypes = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (subTypes.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                // PULS values run 0 to 5 in order. Value 5 reuses text key author2_sId_386, the
                // key of liquids value 12.
                selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("4521"))); //Füllstand in Behälter
                selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4522"))); //Füllstand in Bypass
                selectionList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("author2_sId_387")));
                selectionList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("author2_sId_388")));
                selectionList.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("author2_sId_389")));
                selectionList.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("author2_sId_386")));
            }
            else if (subTypes.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                // FLEX offers three fixed entries. The Demonstration key matches the one in
                // ApplicationTypeLiquids, but here it has value 2 and no AssistantMode check.
                selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("author1_sId_120105_160802"))); //Füllstand in Behälter
                selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("author1_sId_120105_160816"))); //Füllstand in Bypass
                selectionList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("author1_sId_120217_155103"))); //Demonstration
            }
            return selectionList;
        }

        /// <summary>
        /// Liste für das Medium bei Flüssigkeit
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsWL61,IsWLS61")]
        [DDExportableList]
        public SelectionList MediumLiquids(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // The list depends on the measuring type from the device id. Other types yield an
            // empty list.
            ZalvarenSubDeviceId deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (deviceTypeId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                // Values '0' and '1' are left out for WL61 and WLS61 devices unless
                // GenerateMaxEnumList is set. '2' is always added, so such a device sees a
                // one-item list.
                if (arg.GenerateMaxEnumList || (!IsWL61(arg.Context.DeviceTypeId)) && !IsWLS61(arg.Context.DeviceTypeId))
                {
                    selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("author1_sId_120323_090844"))); //PULS Wasser und Wasserlösungen
                    selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("author1_sId_120112_135752"))); //ohne Anlagerung
                }
                selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("author1_sId_120323_092505"))); //mit Anlagerung
            }
            else if (deviceTypeId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                // FLEX adds the same three value strings in reverse order 2, 1, 0. Its '2' uses a
                // different text key from the PULS '2'.
                selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("author1_sId_120112_135821"))); //mit Anlagerung
                selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("author1_sId_120112_135752"))); //ohne Anlagerung
                selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("author1_sId_120112_135702"))); //Wasser und Wasserlösungen
            }
            return selectionList;
        }

        /// <summary>
        /// Liste für das Medium bei Feststoff
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MediumSolids(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            ZalvarenSubDeviceId deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (deviceTypeId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                // PULS values '0' to '2' are added in ascending order with numeric text keys.
                selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4513")));
                selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4514")));
                selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4515")));
            }
            else if (deviceTypeId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                // FLEX uses the descending order 2, 1, 0, as in MediumLiquids.
                selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("author1_sId_120418_102828")));  //mit Anlagerung
                selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("author1_sId_120112_140142")));  //ohne Anlagerung
                selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("author1_sId_120112_140053")));  //Schüttgüter
            }
            return selectionList;
        }

        /// <summary>
        /// Liste für die Behälter-Oberfläche bei Flüssigkeit
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList VesselTopLiquids(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // The top list has only two shapes. Its keys 106550000 and author2_sId_278 are also
            // used for values '0' and '1' of VesselBottomLiquids.
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("106550000"))); // Flaches Dach
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("author2_sId_278"))); // Konisches Dach
            return selectionList;
        }

        /// <summary>
        /// Liste für den Behälter-Boden bei Flüssigkeit
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList VesselBottomLiquids(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // Values '0' to '3' follow with no gaps.
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("106550000"))); //flacher Boden
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("author2_sId_278"))); //konischer Boden
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("author2_sId_279"))); //gewölbter Boden
            selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("author2_sId_280"))); //ohne Einbauten
            return selectionList;
        }

        /// <summary>
        /// Liste für den Behälter-Boden bei Feststoff
        /// </summary>
        /// <param name="arg">Aufrufparameter in Form eines DtmMethodArgument</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList VesselBottomSolids(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // Value '1' is skipped, leaving '0', '2' and '3'. Each value keeps the text key it has
            // in VesselBottomLiquids, so a given value names the same option for both media.
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("106550000"))); //flacher Boden
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("author2_sId_279"))); //gewölbter Boden
            selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("author2_sId_280"))); //ohne Einbauten
            return selectionList;
        }
    }
}
