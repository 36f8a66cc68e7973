/*
 * Converts a stored parameter set from the older P2 layout into the current P3 layout, and
 * supplies probe-type checks and selection lists for the device functions. ImportInstanceDataP2
 * starts from a copy of the current variables and corrects the device unit. It then uses
 * LoadConversion to read a per-family XML table that pairs P3 variable IDs with P2 names. For each
 * pair found, it either copies value and status directly or hands the pair to SpecialImport.
 * SpecialImport remaps enumeration codes, converts units, respects the bus type read from
 * SubDeviceType, and passes table arrays on to SpecialImportArray. Each probe-group check reads
 * ProbeFlex_Type and compares it against fixed enum members.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using System.Xml;
    using System.Collections.Generic;
    using System.IO;
    using DeviceDescription;
    using Variables;

    public partial class P3PulsFlexFunctions : P3Functions
    {
        #region P3PulsFlex individual functions

        #region IsProbeTypeGroup

        /// <summary>
        /// This fuction tells if the probe type is of Probe group 4
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual Boolean IsProbeTypeGroup4(DtmMethodArgument arg)
        {
            Boolean ret = false;
            // The stored integer is cast straight to the enum; an integer with no listed member
            // matches no case, so ret stays false.
            ProbeTypesFlex type = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            switch (type)
            {
                // The empty cases fall through, so any of these five HT members reaches the single
                // assignment below.
                case ProbeTypesFlex.Rod_dia_16mm_HT:

                case ProbeTypesFlex.Cable_dia_2mm_CW_HT:

                case ProbeTypesFlex.Cable_dia_2mm_GW_HT:

                case ProbeTypesFlex.Cable_dia_4mm_CW_HT:

                case ProbeTypesFlex.Cable_dia_4mm_GW_HT:
                    ret = true;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// This fuction tells if the probe type is of Probe group 5
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual Boolean IsProbeTypeGroup5(DtmMethodArgument arg)
        {
            Boolean ret = false;
            // Same cast as group 4; values outside the enum simply fail every case and give false.
            ProbeTypesFlex type = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            switch (type)
            {
                // Same fall-through pattern as group 4, but matching the five _Ref members
                // instead.
                case ProbeTypesFlex.Rod_dia_16mm_HT_Ref:

                case ProbeTypesFlex.Cable_dia_2mm_CW_HT_Ref:

                case ProbeTypesFlex.Cable_dia_2mm_GW_HT_Ref:

                case ProbeTypesFlex.Cable_dia_4mm_CW_HT_Ref:

                case ProbeTypesFlex.Cable_dia_4mm_GW_HT_Ref:
                    ret = true;
                    break;
            }
            return ret;
        }


        /// <summary>
        /// This fuction tells if the probe type is of Probe group 6
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual Boolean IsProbeTypeGroup6(DtmMethodArgument arg)
        {
            Boolean ret = false;

            ProbeTypesFlex type = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            // Groups 6 to 14 each test one enum member by equality; every other stored value,
            // including integers with no enum member, yields false.
            if (type == ProbeTypesFlex.Rod_dia_8mm_hygienic)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// This fuction tells if the probe type is of Probe group 7
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual Boolean IsProbeTypeGroup7(DtmMethodArgument arg)
        {
            Boolean ret = false;

            ProbeTypesFlex type = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            if (type == ProbeTypesFlex.Rod_dia_10mm_coated)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// This fuction tells if the probe type is of Probe group 8
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual Boolean IsProbeTypeGroup8(DtmMethodArgument arg)
        {
            Boolean ret = false;

            ProbeTypesFlex type = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            if (type == ProbeTypesFlex.Rod_dia_12mm)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// This fuction tells if the probe type is of Probe group 9
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual Boolean IsProbeTypeGroup9(DtmMethodArgument arg)
        {
            Boolean ret = false;
            ProbeTypesFlex type = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            if (type == ProbeTypesFlex.Cable_dia_4mm_coated_GW)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// This fuction tells if the probe type is of Probe group 10
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual Boolean IsProbeTypeGroup10(DtmMethodArgument arg)
        {
            Boolean ret = false;
            ProbeTypesFlex type = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            // Groups 10 to 14 differ only in the coax member compared, so a new coax probe type
            // needs its own group method or an added member here.
            if (type == ProbeTypesFlex.Coax_dia_21x8mm)
            {
                ret = true;
            }
            return ret;
        }


        /// <summary>
        /// This fuction tells if the probe type is of Probe group 11
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual Boolean IsProbeTypeGroup11(DtmMethodArgument arg)
        {
            Boolean ret = false;
            ProbeTypesFlex type = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            if (type == ProbeTypesFlex.Coax_dia_42x16mm)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// This fuction tells if the probe type is of Probe group 12
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual Boolean IsProbeTypeGroup12(DtmMethodArgument arg)
        {
            Boolean ret = false;

            ProbeTypesFlex type = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            if (type == ProbeTypesFlex.Coax_dia_42x16mm_HT)
            {
                ret = true;
            }
            return ret;
        }


        /// <summary>
        /// This fuction tells if the probe type is of Probe group 13
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual Boolean IsProbeTypeGroup13(DtmMethodArgument arg)
        {
            Boolean ret = false;

            ProbeTypesFlex type = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            if (type == ProbeTypesFlex.Coax_dia_42x16mm_HT_Ref)
            {
                ret = true;
            }
            return ret;
        }


        /// <summary>
        /// This fuction tells if the probe type is of Probe group 14
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual Boolean IsProbeTypeGroup14(DtmMethodArgument arg)
        {
            Boolean ret = false;
            ProbeTypesFlex type = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            if (type == ProbeTypesFlex.Coax_dia_21x6mm_HT)
            {
                ret = true;
            }
            return ret;
        }

        #endregion

        #region ERCharacteristicsList

        /// <summary>
        /// Liste für die bekannten Eigenschaften des oberen Mediums (bei Trennschicht)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste für die bekannten Eigenschaften des oberen Mediums (bei Trennschicht)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ERCharacteristicsList(DtmMethodArgument arg)
        {
            // A new list is built on every call; the keys "0" and "1" are the stored values, and
            // the display texts come from the dictionary by text ID.
            SelectionList ret = new SelectionList();

            // Keine 
            ret.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("jdoe_sId_120104_163400")));

            // Bekannt (Dielektrizitätszahl bei Messfrequenz)
            ret.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("jdoe_sId_120104_163446")));

            return ret;
        }

        #endregion

        #region EndOfProbeDecissionMode_ModeList
        /// <summary>
        /// Liste für die bekannten Eigenschaften des oberen Mediums (bei Trennschicht)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste für die bekannten Eigenschaften des oberen Mediums (bei Trennschicht)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList EndOfProbeDecissionMode_ModeList(DtmMethodArgument arg)
        {
            // Keys "0" and "1" are always present; the texts are again looked up per call.
            SelectionList ret = new SelectionList();

            // Simple
            ret.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));

            // Extended
            ret.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31310")));

            // X-Paired Transmission
            if (this.IsNotSIL(arg)) ret.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("jdoe_sId_533")));

            return ret;
        }

        #endregion

        #region Helper functions

        /// <summary>
        /// The ImportInstanceData() method is used to adjust variable names
        /// from P2 to P3 for VVO
        /// </summary>
        /// <param name="importP2"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("DeviceUnit,SubDeviceType")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart,ImportDeviceUnitCorrection,LoadConversion,SpecialImport")]
        protected InstanceVariables ImportInstanceDataP2(InstanceVariables importP2, DtmMethodArgument arg)
        {
            // P3 instanceData
            InstanceVariables importP3;
            // The result is built by serializing the current variables and deserializing them, so
            // every P3 variable starts at its current value and only variables mapped by the table
            // are overwritten below.
            importP3 = InstanceVariables.DeSerialize(arg.Variables.Serialize());

            // Convert the P2 HART unit code into the P3 unit code
            string unit = Convert.ToString(UnitList.GetUnitCodeFromHart(importP2.GetVariable("DeviceUnit").ValueInt, arg.Context));
            // The P2 DeviceUnit holds a HART unit code; its translated P3 code is written into the
            // copy before the table pass, so a table entry for DeviceUnit would later replace it
            // via SpecialImport.
            ImportDeviceUnitCorrection(importP3, arg, "DeviceUnit", unit);

            // Search subdevicetype (AIO firmware)
            string subDeviceType = arg.Variables.GetVariable("SubDeviceType").ValueStr;
            
            // Load the conversion table
            XmlDocument xmlDocConversions = this.LoadConversion(arg.Context);

            // A null document means the conversion file could not be loaded; the copy is then
            // returned with only the unit correction applied.
            if (xmlDocConversions != null)
            {
                foreach (var iV in importP3.Variables)
                {
                    // The P3 ID drives the lookup, so a P3 variable that no table entry names
                    // keeps its copied value.
                    string vName = iV.ID;
                    string oldName = ""; // Z.B.: "Damping"
                    int specialImportFunction = 0;
                    
                    // Get all matching entries in the G3Name value list
                    XmlNodeList xmlCollection = xmlDocConversions.SelectNodes("VVO2/Parameters/Parameter[@G3Name=\"" + vName + "\"]");

                    // The XPath returns every Parameter whose G3Name equals this ID; several
                    // matches are applied in document order, so a later match can overwrite what
                    // an earlier one wrote.
                    foreach (XmlElement element in xmlCollection)
                    {
                        oldName = element.GetAttribute("G2Name");
                        InstanceVariable iVOld = importP2.GetVariable(oldName);
                        // A value of zero selects a plain copy; any other number routes the pair
                        // to SpecialImport, which picks its conversion by the P2 name, not by this
                        // number.
                        specialImportFunction = DtmMethodsBase.IntParse(element.GetAttribute("SpecialImportFunction"));

                        // When no P2 variable carries the G2Name, the entry is skipped and the P3
                        // value stays as copied.
                        if (iVOld != null)
                        {
                            if (specialImportFunction == 0)
                            {
                                iV.ValueStr = iVOld.ValueStr;
                                iV.Status = iVOld.Status;
                            }
                            else
                            {
                                this.SpecialImport(iVOld, iV, importP2, arg);
                            }

                            // This runs after the copy or special import, so a P2 value flagged
                            // invalidModified arrives in P3 as validModified and overrides the
                            // status set just above.
                            if (iVOld.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                                iV.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                        }
                    }
                }
            }
            
            return importP3;
        }

        /// <summary>
        /// The SpecialImport() method is used to do some adjustments with some parameters
        /// from P2 to P3. For Example: HT transitions are only in the Pactware variables and the
        /// VVO-SPS variables need to be set.
        /// </summary>
        /// <param name="ivOld"></param>
        /// <param name="ivNew"></param>
        /// <param name="importP2"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("SubDeviceType,DeviceUnit,TubeDiameterUnit")]
        [UsedFunctions("UnitConversionTable.ConvertUnit,UnitList.GetUnitCodeFromHart")]
        private bool SpecialImport(InstanceVariable ivOld, InstanceVariable ivNew, InstanceVariables importP2, DtmMethodArgument arg)
        {
            // Both start at 0 on each call, so any P2 code missing from an enumeration map below
            // is written to P3 as 0.
            int iP2 = 0;
            int iP3 = 0;

            // Any exception raised while converting is caught below and replaced by a plain
            // value-and-status copy.
            try
            {
                switch (ivOld.ID)
                {
                    // Copied only for the pb bus and a nonempty P2 value; otherwise ivNew keeps
                    // its current P3 value.
                    case "PaSkalFormat":
                        ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(importP2.GetVariable("SubDeviceType").ValueStr);
                        if (ivOld.ValueStr != "" && subId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            ivNew.ValueStr = ivOld.ValueStr;
                            ivNew.Status = ivOld.Status;
                        }
                        break;

                    // Complement of the PaSkalFormat case: copied for every bus type except pb,
                    // again only when the P2 value is nonempty.
                    case "ScalingFormat":
                        subId = new ZalvarenSubDeviceId(importP2.GetVariable("SubDeviceType").ValueStr);
                        if (ivOld.ValueStr != "" && !(subId.BusType == ZalvarenSubDeviceId.BusTypes.pb))
                        {
                            ivNew.ValueStr = ivOld.ValueStr;
                            ivNew.Status = ivOld.Status;
                        }
                        break;

                    // Copied only when the sub-device bus type is ff and the P2 value is nonempty.
                    case "FfTbOffset":
                        subId = new ZalvarenSubDeviceId(importP2.GetVariable("SubDeviceType").ValueStr);
                        if (ivOld.ValueStr != "" && subId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                        {
                            ivNew.ValueStr = ivOld.ValueStr;
                            ivNew.Status = ivOld.Status;
                        }
                        break;

                    // Copied only when the sub-device bus type is pb and the P2 value is nonempty.
                    case "PaTbOffset":
                        subId = new ZalvarenSubDeviceId(importP2.GetVariable("SubDeviceType").ValueStr);
                        if (ivOld.ValueStr != "" && subId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            ivNew.ValueStr = ivOld.ValueStr;
                            ivNew.Status = ivOld.Status;
                        }
                        break;

                    case "CurrentMinSel":
                        // The P3 code is the P2 code minus one; for example, a P2 selection of 3
                        // becomes 2.
                        ivNew.ValueInt = ivOld.ValueInt - 1;
                        ivNew.Status = ivOld.Status;
                        break;

                    case "CurrentMaxSel":
                        // The P3 code is the P2 code minus three; for example, a P2 selection of 5
                        // becomes 2.
                        ivNew.ValueInt = ivOld.ValueInt - 3;
                        ivNew.Status = ivOld.Status;
                        break;

                    case "VesselLiquidSel":
                        iP2 = ivOld.ValueInt;
                        // Maps 1→0, 2→5, 3→6, and both 4 and 5→3, so two P2 codes collapse into
                        // one P3 code; any other code gives 0.
                        switch (iP2)
                        {
                            case 1:
                                iP3 = 0;
                                break;

                            case 2:
                                iP3 = 5;
                                break;

                            case 3:
                                iP3 = 6;
                                break;

                            case 4:
                                iP3 = 3;
                                break;

                            case 5:
                                iP3 = 3;
                                break;
                        }
                        ivNew.ValueInt = iP3;
                        ivNew.Status = ivOld.Status;
                        break;

                    case "VesselSolidSel":
                        iP2 = ivOld.ValueInt;
                        // Maps 1→0 and 2→1; any other code gives 0.
                        switch (iP2)
                        {
                            case 1:
                                iP3 = 0;
                                break;

                            case 2:
                                iP3 = 1;
                                break;
                        }
                        ivNew.ValueInt = iP3;
                        ivNew.Status = ivOld.Status;
                        break;

                    case "TubeDiameter":
                        // The value is converted from the unit in TubeDiameterUnit to the unit in
                        // DeviceUnit, with both unit codes read from the P2 set.
                        int iUnitNewP3 = importP2.GetVariable("DeviceUnit").ValueInt;
                        int iUnitOldP3 = importP2.GetVariable("TubeDiameterUnit").ValueInt;

                        ivNew.ValueDbl = UnitConversionTable.ConvertUnit(ivOld.ValueDbl, iUnitOldP3, iUnitNewP3, null);
                        ivNew.Status = ivOld.Status;
                        break;

                    // ivNew is left untouched and keeps the value copied from the current P3
                    // variables.
                    case "DeviceType":
                        // Ignore DeviceType, because DTM id is different
                        break;

                    case "CurrentModeSel":
                        iP2 = ivOld.ValueInt;
                        // Maps 33→0 and 35→1; any other code gives 0.
                        switch (iP2)
                        {
                            case 33:
                                iP3 = 0;
                                break;

                            case 35:
                                iP3 = 1;
                                break;
                        }
                        ivNew.ValueInt = iP3;
                        ivNew.Status = ivOld.Status;
                        break;

                    case "LinTabX":
                        // The whole value string is copied first; SpecialImportArray then rewrites
                        // element by element when both sides are arrays.
                        ivNew.ValueStr = ivOld.ValueStr;
                        ivNew.Status = ivOld.Status;
                        this.SpecialImportArray(ivOld, ivNew, importP2, arg);
                        break;

                    case "LinTabY":
                        ivNew.ValueStr = ivOld.ValueStr;
                        ivNew.Status = ivOld.Status;
                        this.SpecialImportArray(ivOld, ivNew, importP2, arg);
                        break;

                    case "CurrentFailureModeSel":
                        iP2 = ivOld.ValueInt;
                        // Maps 1→2, 2→3, 5→1 and 6→0; any other code, such as 3 or 4, gives 0.
                        switch (iP2)
                        {
                            case 1:
                                iP3 = 2;
                                break;

                            case 2:
                                iP3 = 3;
                                break;

                            case 5:
                                iP3 = 1;
                                break;

                            case 6:
                                iP3 = 0;
                                break;
                        }
                        ivNew.ValueInt = iP3;
                        ivNew.Status = ivOld.Status;
                        break;

                    case "ApplicationTypeSel":
                        iP2 = ivOld.ValueInt;
                        // Swaps 0 and 1; any other code gives 0.
                        switch (iP2)
                        {
                            case 0:
                                iP3 = 1;
                                break;
                            case 1:
                                iP3 = 0;
                                break;
                        }
                        ivNew.ValueInt = iP3;
                        ivNew.Status = ivOld.Status;
                        break;

                    case "MediumLiquidSel":
                        iP2 = ivOld.ValueInt;
                        // Shifts 1, 2 and 3 down by one to 0, 1 and 2; any other code gives 0.
                        switch (iP2)
                        {
                            case 1:
                                iP3 = 0;
                                break;

                            case 2:
                                iP3 = 1;
                                break;
                            case 3:
                                iP3 = 2;
                                break;
                        }
                        ivNew.ValueInt = iP3;
                        ivNew.Status = ivOld.Status;
                        break;

                    case "MediumSolidSel":
                        iP2 = ivOld.ValueInt;
                        // Same shift as MediumLiquidSel: 1→0, 2→1, 3→2, and anything else gives 0.
                        switch (iP2)
                        {
                            case 1:
                                iP3 = 0;
                                break;

                            case 2:
                                iP3 = 1;
                                break;

                            case 3:
                                iP3 = 2;
                                break;
                        }
                        ivNew.ValueInt = iP3;
                        ivNew.Status = ivOld.Status;
                        break;

                    case "DeviceUnit":
                    case "PaFbOutScaleUnit":
                    case "PaPrimaryValueUnit":
                    case "PaSecondaryValue1Unit":
                    case "PaSecondaryValue2Unit":
                        // These five unit variables are copied as they are; only for the pb bus
                        // with a nonempty P2 value is the integer then replaced by the unit code
                        // UnitList derives from the HART code.
                        subId = new ZalvarenSubDeviceId(importP2.GetVariable("SubDeviceType").ValueStr);
                        ivNew.ValueStr = ivOld.ValueStr;
                        ivNew.Status = ivOld.Status;

                        if (ivOld.ValueStr != "" && subId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            ivNew.ValueInt = UnitList.GetUnitCodeFromHart(ivOld.ValueInt, arg.Context);
                        }
                        break;

                    case "DisplayValueSel":
                        // The value is copied for every bus; only for the pb bus with a nonempty
                        // P2 value is it remapped 0→10, 1→1, 2→2, 6→7 and 7→6, and any other code
                        // there becomes 0.
                        ivNew.ValueStr = ivOld.ValueStr;
                        ivNew.Status = ivOld.Status;

                        subId = new ZalvarenSubDeviceId(importP2.GetVariable("SubDeviceType").ValueStr);
                        if (ivOld.ValueStr != "" && subId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            iP2 = ivOld.ValueInt;
                            switch (iP2)
                            {
                                case 0:
                                    iP3 = 10;
                                    break;

                                case 1:
                                    iP3 = 1;
                                    break;

                                case 2:
                                    iP3 = 2;
                                    break;

                                case 6:
                                    iP3 = 7;
                                    break;

                                case 7:
                                    iP3 = 6;
                                    break;
                            }
                            ivNew.ValueInt = iP3;
                        }
                        break;


                    // P2 names without a case here are carried across as value string and status.
                    default:
                        ivNew.ValueStr = ivOld.ValueStr;
                        ivNew.Status = ivOld.Status;
                        break;
                }
            }
            catch
            {
                // This fallback matches the default case, so a conversion that throws still brings
                // the raw P2 value and status across.
                ivNew.ValueStr = ivOld.ValueStr;
                ivNew.Status = ivOld.Status;
            }
            
            // Every path that returns yields true, so the result tells the caller nothing about
            // which conversion ran.
            return true;
        }

        /// <summary>
        /// The SpecialImportArray() method is used to do some adjustments with arrays 
        /// from P2 to P3. 
        /// </summary>
        /// <param name="ivOld"></param>
        /// <param name="ivNew"></param>
        /// <param name="importP2"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        private bool SpecialImportArray(InstanceVariable ivOld, InstanceVariable ivNew, InstanceVariables importP2, DtmMethodArgument arg)
        {
            // When either side is not an array, nothing is changed here, and the caller's
            // whole-string copy stands.
            if (ivOld is InstanceVariableArray && ivNew is InstanceVariableArray)
            {
                InstanceVariableArray iaOld = ivOld as InstanceVariableArray;
                InstanceVariableArray iaNew = ivNew as InstanceVariableArray;

                int countOld = iaOld.Variables.Count;

                // The new array's length drives the loop. For example, with 3 old and 5 new
                // elements, indices 0 to 2 are copied, and 3 and 4 are set to an empty string with
                // status invalidModified; old elements past the new length are dropped.
                for (int i = 0, endI = iaNew.Variables.Count; i < endI; i++)
                {
                    if (i < countOld)
                    {
                        iaNew.Variables[i].ValueStr = iaOld.Variables[i].ValueStr;
                        iaNew.Variables[i].Status = iaOld.Variables[i].Status;
                    }
                    else
                    {
                        iaNew.Variables[i].ValueStr = "";
                        iaNew.Variables[i].Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                    }
                }
            }

            // Always true, whether or not any element was written.
            return true;
        }

        /// <summary>
        /// The LoadConversion() method is used to load the Xml conversion
        /// file for the P2 to P3 data conversion.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>Document with the P2 - P3 data conversion Information</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public XmlDocument LoadConversion(DtmContext context)
        {
            // The family name forms the file name, so each DTM family reads its own conversion
            // table.
            string sensor = context.DtmFamily;

            //Sonderregelung für die Version 23
            sensor = sensor.Replace("23", "3");

            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                // Any failure, whether a missing file or malformed XML, makes the method return
                // null, which ImportInstanceDataP2 treats as having no table.
                xmlDocument.Load(Path.Combine(context.DtmPath, Path.Combine("XML", "Conversion_" + sensor + ".xml")));
            }
            catch (Exception exc)
            {
                string s = exc.Message;
                return null;
            }
            return xmlDocument;
        }
        #endregion

        #endregion // P3PulsFlex individual functions
    }
}
