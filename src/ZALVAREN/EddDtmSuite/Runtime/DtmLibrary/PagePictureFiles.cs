/*
 * Turns device instance variables and the DTM context into the file name of a picture for
 * configuration, adjustment, application, linearisation, current-output, access and assistant
 * pages. Most public methods carry DtmFunctionAttribute. Each starts from a default name, reads
 * one or more variables or the parsed device type id, and overwrites the default through nested
 * switches, so an unmatched value leaves the default, an empty string or null depending on the
 * method. Several thin wrappers fix one argument and delegate to a shared worker, such as the
 * totalizer, current-output, switching-output and relay-assistant generators, and the level
 * application dispatcher hands off to private per-platform helpers. Helper objects such as
 * P3BarFunctions, P3PulsFlexFunctions, ProTracFunctions and ZalvarenSubDeviceId are created inside
 * each call, and the class holds no fields, so calls share no state and need no particular order.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;

#region Using directives
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Tank;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Static catalogue of picture generators for configuration, adjustment and assistant pages.
    /// Each method maps instance variables and the device context to one image file name, and most
    /// start from a default name so that an unmatched value still yields a picture.
    /// </summary>
    public class PagePictureFiles
    {

        /// <summary>
        /// Picks the picture for several adjustment and flow selectors. The selector value is
        /// compared in sequence rather than with else-if, so a branch may rewrite it and let a
        /// later block finish the choice. A selector that matches no branch returns null.
        /// </summary>
        public static string PictureOverlaySelector(string selection, DtmContext context, InstanceVariables instData, int blockNo)
        {
            // picturePath stays null until a matching block assigns it, and apart from a rewritten
            // selection it is the only value carried from one block to the next. Example:
            // "P3Adjustment" with LinAssist_LinSelection 4 becomes "FlowAdjustment", and with
            // open-channel group 3 the call returns "FlowLinTypeFormula".
            string picturePath = null;

            // This branch only applies when the function block exists. Without that block the
            // result stays null.
            if (selection == "MetAdjustment")
            {
                // Exists uses the same variable name, block type "FB" and blockNo as the
                // GetVariable call on the next lines, so that read only happens for a block that
                // defines FbApplicationType. The other selectors make no such check and read their
                // variables directly.
                if (instData.Exists("FbApplicationType", "FB", blockNo))
                {
                    // Baseline for this selector. Application types listed without an assignment
                    // of their own keep this name.
                    picturePath = "Adjustment";
                    
                    // The application type is read once and compared with fixed codes. Codes with
                    // no case label, for example 11, match nothing and keep the "Adjustment"
                    // baseline, as the codes listed with an empty body further down do. Example:
                    // code 8 gives "AdjustmentFlow" and code 9 gives "AdjustmentBrunnen".
                    switch (instData.GetVariable("FbApplicationType", "FB", blockNo).ValueInt)
                    {
                        case 3:
                            picturePath = "AdjustmentLevel";
                            break;
                        case 8:
                            picturePath = "AdjustmentFlow";
                            break;
                        case 5:
                            picturePath = "AdjustmentHebewerk";
                            break;
                        case 129:
                            picturePath = "AdjustmentRechen";
                            break;
                        case 1:
                            picturePath = "AdjustmentUniversal";
                            break;
                        case 10:
                            picturePath = "AdjustmentPumpstation";
                            break;
                        // Codes 130, 131 and 132 fall through to one shared assignment, so all
                        // three return "AdjustmentCalculation" here. The "InputCalculation"
                        // selector further down does not group them the same way: it puts 130 with
                        // 128 and 129.
                        case 130:
                        case 131:
                        case 132:
                            picturePath = "AdjustmentCalculation";
                            break;
                        case 9:
                            picturePath = "AdjustmentBrunnen";
                            break;
                        case 128:
                            // Block 1 has its own pressurized-vessel picture. Every other block
                            // number shares the generic one.
                            if (blockNo == 1)
                                picturePath = "AdjustmentPressurizedVesselMst1";
                            else
                                picturePath = "AdjustmentPressurizedVessel";

                            break;
                        case 136:
                            picturePath = "AdjustmentCombinedSewerOverflow";
                            break;
                        case 133:
                            picturePath = "AdjustmentDensity";
                            break;
                        case 2:
                        case 4:
                        case 6:
                        case 7:
                        case 134:
                        case 135:
                            break;
                    }
                }
            }
            // Linearisation selection 4 hands the work on by rewriting the selector. The flow
            // block below then sees "FlowAdjustment" and picks the flow picture, so this check
            // must stay before that block.
            if (selection == "P3Adjustment")
            {
                // Unlike the MetAdjustment block, this reads a device-wide variable with no block
                // arguments and no Exists check, so LinAssist_LinSelection has to be present
                // whenever this selector is used. Any value other than 4 ends with "Adjustment",
                // because no later block tests for "P3Adjustment".
                if (instData.GetVariable("LinAssist_LinSelection").ValueInt == 4)
                    selection = "FlowAdjustment";
                else
                    picturePath = "Adjustment";
            }

            // Handles both the direct "FlowLinType" selector and the one rewritten above.
            // Open-channel groups 1, 2 and 5 differ only by whether the adjustment variant is
            // wanted; groups 3 and 4 ignore the selector.
            if ((selection == "FlowLinType") || (selection == "FlowAdjustment"))
            {
                // A group outside 1 to 5 leaves the earlier value in place. For a rewritten
                // "P3Adjustment" that value is null, because the else branch above never ran.
                switch (instData.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
                {
                    // Example: group 2 with the rewritten "FlowAdjustment" selector gives
                    // "FlowLinTypeAdjustment", and the same group with "FlowLinType" gives
                    // "FlowLinType". The open-channel group is read without an Exists check, so
                    // the variable has to exist for both selectors.
                    case 1:
                    case 2:
                    case 5:
                        if (selection == "FlowLinType")
                            picturePath = "FlowLinType";
                        else
                            picturePath = "FlowLinTypeAdjustment";
                        break;
                    case 3:
                        picturePath = "FlowLinTypeFormula";
                        break;

                    case 4:
                        picturePath = "FlowLinTypeIsco";
                        break;
                }
            }

            // "Application" is the fallback for every application type except 128 to 130, which
            // show the difference input picture.
            if (selection == "InputCalculation")
            {
                picturePath = "Application";
                // This read has no Exists guard, unlike the MetAdjustment block, so
                // FbApplicationType for blockNo must exist whenever "InputCalculation" is
                // requested. Example: code 129 gives "InputDifference" and code 3 gives
                // "Application".
                switch (instData.GetVariable("FbApplicationType", "FB", blockNo).ValueInt)
                {
                    case 128:
                    case 129:
                    case 130:
                        picturePath = "InputDifference";
                        break;
                    case 131:
                    case 132:
                        picturePath = "Application";
                        break;
                }
            }

            // Callers must be ready for null. Besides an unknown selector, "MetAdjustment" for a
            // block without FbApplicationType also ends here with nothing assigned.
            return picturePath;
        }


        #region - Image list generators for sensor plug-ins


        /// <summary>
        /// Adjustment picture for pressure devices. Differential probes and the other probes use
        /// separate tables keyed by the active application. Within a table, the master and slave
        /// sensor types further refine the choice.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorAdjBar80")]
        public static string PictureGeneratorAdjBar80(InstanceVariables instData, DtmContext context, string pictureType)
        {

            // This online-help name is kept when instData is null, when a differential probe has
            // an active application outside 1 to 5, and when a non-differential probe has an
            // application outside 0 to 6. Example: a non-differential probe with application 7
            // returns it.
            string retValue = "PgBr_ADJ_5xx8x_Onlinehelp-1.png";

            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // P3BARFunktionsobjekt erzeugen
            P3BarFunctions p3BarFct = new P3BarFunctions();

            // The probe flags are read before the null check on instData, so they are computed
            // even on the default path. Without instData ElDif is false and the sensor types stay 0.
            bool newElDifProbe = (instData != null) && p3BarFct.IsElDif(functionArguments);
            // The && on the line above skips IsElDif when instData is null. IsDif has no such
            // guard and runs on every call, with the argument object built from the possibly null
            // instData and the context. Its result is only looked at inside the instData block
            // below.
            bool newDifProbe = p3BarFct.IsDif(functionArguments);

            // PictureSensorType reduces the raw sensor system type to a picture class. A value of
            // 0 selects the first variant of each image pair.
            int newSensorTypeMaster = (instData != null) ? p3BarFct.PictureSensorType(functionArguments, instData.GetVariable("SensorSystemInfoMaster_Type").ValueInt) : 0;
            // Both sensor types are computed up front, although only applications 2, 3 and 4 of
            // the non-differential branch compare them. Each value passes through
            // PictureSensorType, so the comparisons below test the reduced picture class and not
            // the raw SensorSystemInfo type.
            int newSensorTypeSlave = (instData != null) ? p3BarFct.PictureSensorType(functionArguments, instData.GetVariable("SensorSystemInfoSlave_Type").ValueInt) : 0;

            // Image name creation
            if (instData != null)
            {
                // For differential probes the active application alone decides, and application 0
                // keeps the online-help default.
                if (newDifProbe == true)
                {
                    switch (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        // Within the differential branch the master and slave classes are not
                        // consulted. Application 2 gives Level_4 and application 3 gives Density_4
                        // whichever sensors are fitted.
                        case 1:
                            retValue = "PgBr_ADJ_DIFF_8xx8x.png";
                            break;
                        case 2:
                            retValue = "PgBr_ADJ_Level_4_5xx8x.png";
                            break;
                        case 3:
                            retValue = "PgBR_ADJ_Density_4_5xx8x.png";
                            break;
                        case 4:
                            retValue = "PgBR_ADJ_Interface_4_5xx8x.png";
                            break;
                        case 5:
                            retValue = "PgBr_ADJ_FLOW_5xx8x.png";
                            break;
                        default:
                            break;
                    }

                }
                else
                {
                    // The non-differential branch lists application 0, so the online-help default
                    // only remains for unlisted values such as 7. Application 1 returns the same
                    // DIFF_8xx8x name as in the differential branch.
                    switch (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        case 0:
                            retValue = "PgBr_ADJ_ZS_5xx8x.png";
                            break;
                        case 1:
                            retValue = "PgBr_ADJ_DIFF_8xx8x.png";
                            break;
                        case 2:
                            // With an electronic differential probe, both sensors matter. If they
                            // differ (one 0, the other not) the result is the Level_2 picture,
                            // whichever side carries the 0.
                            if (newElDifProbe)
                            {
                                // Worked cases for an electronic differential probe: master 0 and
                                // slave 0 give Level_6; master non-zero and slave 0 give Level_2;
                                // master 0 and slave non-zero also give Level_2; both non-zero
                                // give Level_7. A single-sensor probe takes the else branch below
                                // and ignores the slave class.
                                if (newSensorTypeMaster == 0)
                                {
                                    if (newSensorTypeSlave == 0)
                                        retValue = "PgBr_ADJ_Level_6_5xx8x.png";
                                    else
                                        retValue = "PgBR_ADJ_Level_2_5xx8x.png";
                                }
                                else
                                {
                                    if (newSensorTypeSlave == 0)
                                        retValue = "PgBR_ADJ_Level_2_5xx8x.png";
                                    else
                                        retValue = "PgBR_ADJ_Level_7_5xx8x.png";
                                }
                            }
                            else
                            {
                                // With a single-sensor probe only the master type is looked at.
                                if (newSensorTypeMaster == 0)
                                    retValue = "PgBr_ADJ_MM_5xx8x.png";
                                else
                                    retValue = "PgBR_ADJ_Level_5_5xx8x.png";
                            }
                            break;
                        // The density and interface names here begin with "PgBR" while most other
                        // names in this method begin with "PgBr", so each file has to exist under
                        // exactly the spelling used, wherever the picture store compares names
                        // with case.
                        case 3:
                            // Density and interface use the same symmetric pattern. Both 0 gives
                            // picture 1, both non-zero gives the third variant, and a mixed pair
                            // gives the middle one.
                            if (newSensorTypeMaster == 0)
                            {
                                if (newSensorTypeSlave == 0)
                                    retValue = "PgBR_ADJ_Density_1_5xx8x.png";
                                else
                                    retValue = "PgBR_ADJ_Density_2_5xx8x.png";
                            }
                            else
                            {
                                if (newSensorTypeSlave == 0)
                                    retValue = "PgBR_ADJ_Density_2_5xx8x.png";
                                else
                                    retValue = "PgBR_ADJ_Density_3_5xx8x.png";
                            }
                            break;
                        case 4:
                            // The interface numbering does not follow the density pattern. A mixed
                            // pair gives Interface_3 and both non-zero give Interface_2, while
                            // master 0 and slave 0 give Interface_1.
                            if (newSensorTypeMaster == 0)
                            {
                                if (newSensorTypeSlave == 0)
                                    retValue = "PgBR_ADJ_Interface_1_5xx8x.png";
                                else
                                    retValue = "PgBR_ADJ_Interface_3_5xx8x.png";
                            }
                            else
                            {
                                if (newSensorTypeSlave == 0)
                                    retValue = "PgBR_ADJ_Interface_3_5xx8x.png";
                                else
                                    retValue = "PgBR_ADJ_Interface_2_5xx8x.png";
                            }
                            break;
                        case 5:
                            // Flow pictures differ only by whether the probe is electronic
                            // differential.
                            if (newElDifProbe == true)
                                retValue = "PgBr_ADJ_FLOWEL_5xx8x.png";
                            else
                                retValue = "PgBr_Adj_5xx8x_Durchfluss.png";
                            break;
                        // Application 6 ignores the probe kind and both sensor classes and yields
                        // one fixed density-compensated picture.
                        case 6:
                            retValue = "PgBR_ADJ_Level_DensityCompensated_5xx8x.png";
                            break;
                        default:
                            break;
                    }
                }
            }

            // Every assignment in this method is a non-empty file name, so the result is never
            // null or empty.
            return retValue;
        }

        /// <summary>
        /// Thin wrapper that ignores the caller's pictureType and forces the "Level" branch of
        /// PictureGeneratorAdjFlexP3.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorAdjFlexP3Level")]
        public static string PictureGeneratorAdjFlexP3Level(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // The caller's pictureType is dropped. The "_Assi" names are only produced for
            // "Assistant", so this page never receives one, and a solid medium still gets the
            // plain silo picture.
            return PictureGeneratorAdjFlexP3(instData, context, "Level");
        }

        /// <summary>
        /// Thin wrapper that forces the "Interface" branch.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorAdjFlexP3Interface")]
        public static string PictureGeneratorAdjFlexP3Interface(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // With "Interface", only liquid application types 2 and 3 change the result. Every
            // other liquid type, and a null instData, return the storage-tank default.
            return PictureGeneratorAdjFlexP3(instData, context, "Interface");
        }

        /// <summary>
        /// Adjustment picture for guided-wave devices. Solid media (MediumType 1) short-circuit to
        /// the silo picture. Liquids branch first on pictureType, then on the liquid application
        /// type.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorAdjFlexP3")]
        public static string PictureGeneratorAdjFlexP3(InstanceVariables instData, DtmContext context, string pictureType)
        {

            // The default is kept for a null instData, for a pictureType other than the three
            // handled strings, and for a liquid application type that the chosen branch does not
            // list. Example: "Level" with application type 5 returns this name.
            string retValue = "PgFX_ADJ_3x08x_Lagertank.png";

            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // P3PULSFLEXFunktionsobjekt erzeugen
            P3PulsFlexFunctions p3PulsFlexFct = new P3PulsFlexFunctions();

            // Image name creation
            if (instData != null)
            {
                // MediumType 1 is handled before pictureType. A "Level" or "Interface" request for
                // a solid medium therefore still gets a silo picture.
                if (instData.GetVariable("MediumType").ValueInt == 1)
                {
                    // For solids only "Assistant" gets the _Assi variant. Any other pictureType,
                    // including null or "Interface", returns the plain silo picture. The
                    // comparison is an exact, case-sensitive string match.
                    if (pictureType == "Assistant")
                        retValue = "PgFX_ADJ_3x08x_Silo_Assi.png";
                    else
                        retValue = "PgFX_ADJ_3x08x_Silo.png";
                }
                else
                {
                    // A pictureType other than "Level", "Interface" or "Assistant" keeps the
                    // storage-tank default.
                    switch (pictureType)
                    {
                        case "Level":
                            // Types 0 and 4 set the same name as the default, so they behave like
                            // unlisted types. Type 1 depends on the probe, type 2 on the gas
                            // phase, and type 3 on both.
                            switch (instData.GetVariable("ApplicationTypeLiquids").ValueInt)
                            {
                                case 0:
                                case 4:
                                    retValue = "PgFX_ADJ_3x08x_Lagertank.png";
                                    break;
                                case 1:

                                    // Coax and coax-reference probes show the tank picture even in
                                    // a bypass application. Any other probe type shows the bypass
                                    // picture.
                                    if (p3PulsFlexFct.ProbeTypeCoax(functionArguments) || p3PulsFlexFct.ProbeTypeCoaxRef(functionArguments))
                                        retValue = "PgFX_ADJ_3x08x_Lagertank.png";
                                    else
                                        retValue = "PgFX_ADJ_3x08x_Bypass.png";
                                    break;
                                case 2:

                                    // OverlappedGasPhase 0 means no gas-phase variant is shown.
                                    // Any non-zero value selects the gas variant.
                                    if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                        retValue = "PgFX_ADJ_3x08x_AbgleichTrennschichtFuellstand.png";
                                    else
                                        retValue = "PgFX_ADJ_3x08x_Trennschicht_Gas.png";

                                    break;
                                case 3:

                                    // Type 3 combines probe and gas phase into four outcomes.
                                    // ProbeTypeCoaxRef is only evaluated when ProbeTypeCoax is
                                    // false. Example: a coax probe with OverlappedGasPhase 0 gives
                                    // AbgleichTrennschicht, and a non-coax probe with a non-zero
                                    // gas phase gives Trennschicht_Bypass_Gas.
                                    if (p3PulsFlexFct.ProbeTypeCoax(functionArguments) || p3PulsFlexFct.ProbeTypeCoaxRef(functionArguments))
                                    {
                                        if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                            retValue = "PgFX_ADJ_3x08x_AbgleichTrennschicht.png";
                                        else
                                            retValue = "PgFX_ADJ_3x08x_Trennschicht_Gas.png";
                                    }
                                    else
                                    {

                                        if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                            retValue = "PgFX_ADJ_3x08x_TrennschichtFuellstand_Bypass.png";
                                        else
                                            retValue = "PgFX_ADJ_3x08x_Trennschicht_Bypass_Gas.png";

                                    }
                                    break;
                            }
                            break;
                        // In the interface branch only application types 2 and 3 change the
                        // picture. The others keep the storage-tank default.
                        case "Interface":
                            // The interface branch does not consult the probe type, unlike level
                            // types 1 and 3, so a coax probe with type 3 still gets a bypass name
                            // here. Example: type 3 with gas phase 1 gives
                            // AbgleichTrennschicht_Bypass_Gas.
                            switch (instData.GetVariable("ApplicationTypeLiquids").ValueInt)
                            {
                                case 2:
                                    if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                        retValue = "PgFX_ADJ_3x08x_AbgleichTrennschicht.png";
                                    else
                                        retValue = "PgFX_ADJ_3x08x_AbgleichTrennschicht_Gas.png";

                                    break;
                                case 3:
                                    if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                        retValue = "PgFX_ADJ_3x08x_AbgleichTrennschicht_Bypass.png";
                                    else
                                        retValue = "PgFX_ADJ_3x08x_AbgleichTrennschicht_Bypass_Gas.png";

                                    break;

                            }
                            break;
                        case "Assistant":

                            // Unlisted types in the assistant branch keep the non-assistant
                            // storage-tank default, so an assistant page can receive a name
                            // without the _Assi suffix. Types 0 and 4 give the storage-tank
                            // assistant picture, and type 1 the bypass assistant picture, with no
                            // probe check.
                            switch (instData.GetVariable("ApplicationTypeLiquids").ValueInt)
                            {
                                case 0:
                                case 4:
                                    retValue = "PgFX_ADJ_3x08x_Lagertank_Assi.png";
                                    break;
                                case 1:
                                    retValue = "PgFX_ADJ_3x08x_Bypass_Assi.png";
                                    break;
                                case 2:

                                    if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                        retValue = "PgFX_ADJ_3x08x_AbgleichTrennschicht_Assi.png";
                                    else
                                    {
                                        // For the assistant with an overlapped gas phase,
                                        // CommonAdjustment 0 selects the "NichtIdentisch" variant,
                                        // and any other value the common one.
                                        if (instData.GetVariable("CommonAdjustment_CommonAdjustment").ValueInt == 0)
                                            retValue = "PgFX_ADJ_3x08x_Trennschicht_Gas_Assi_NichtIdentisch.png";
                                        else
                                            retValue = "PgFX_ADJ_3x08x_Trennschicht_Gas_Assi.png";
                                    }

                                    break;
                                case 3:

                                    // Type 3 mirrors type 2 with bypass names. Gas phase 0 gives
                                    // Trennschicht_Bypass_Assi, and a non-zero gas phase is split
                                    // again by CommonAdjustment: 0 gives the NichtIdentisch
                                    // variant.
                                    if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                        retValue = "PgFX_ADJ_3x08x_Trennschicht_Bypass_Assi.png";
                                    else
                                    {
                                        if (instData.GetVariable("CommonAdjustment_CommonAdjustment").ValueInt == 0)
                                            retValue = "PgFX_ADJ_3x08x_Trennschicht_Bypass_Gas_Assi_NichtIdentisch.png";
                                        else
                                            retValue = "PgFX_ADJ_3x08x_Trennschicht_Bypass_Gas_Assi.png";

                                    }

                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // Every assignment here is a non-empty name, so the method does not return null or an
            // empty string.
            return retValue;
        }

        /// <summary>
        /// Adjustment picture for the FMCW range. Medium 1 and 0 each have a normal and an
        /// assistant variant. Any other medium keeps the 1x169 default.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorAdjFmcw")]
        public static string PictureGeneratorAdjFmcw(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // This name is returned unchanged when instData is null or the medium type is neither
            // 0 nor 1. pictureType has no effect in those cases.
            string retValue = "PgPS_ADJ_1x169.png";

            if (instData != null)
            {
                // Application_MediumType is fetched again for the test of 0 below, so it is read
                // at most twice. pictureType is compared exactly, so "assistant" in lower case
                // gets the non-assistant name.
                if (instData.GetVariable("Application_MediumType").ValueInt == 1)
                {
                    if (pictureType == "Assistant")
                        retValue = "PgPS_ADJ_1x169_Assi.png";
                    else
                        retValue = "PgPS_ADJ_1x169.png";
                }
                else if (instData.GetVariable("Application_MediumType").ValueInt == 0)
                {
                    // Liquids use the 1x164 picture family and solids use 1x169, the same split as
                    // in the prefixes of PictureGeneratorApplicFmcw.
                    if (pictureType == "Assistant")
                        retValue = "PgPS_ADJ_1x164_Assi.png";
                    else
                        retValue = "PgPS_ADJ_1x164.png";
                }
            }
            return retValue;
        }

        /// <summary>
        /// Adjustment picture for pulse devices. The default depends on the WL or WLS device
        /// flavour, checked in that order. When both flags are true, the WL name wins.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorAdjPulsP3")]
        public static string PictureGeneratorAdjPulsP3(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // P3Functions is instantiated because IsWL61 and IsWLS61 are called as instance
            // methods here. IsFmcw, IsBar1x and IsPuls2x are called statically elsewhere in this
            // class.
            P3Functions p3Fct = new P3Functions();

            String retValue;

            // Both flags are taken from context.DeviceTypeId, so context must not be null even
            // when instData is.
            bool wlMode = p3Fct.IsWL61(context.DeviceTypeId);
            // Both flags are evaluated even when the first already matched, and the if-else chain
            // below then lets WL win. pictureNamePulsP3 assigns WLS last instead, so a device
            // matching both gets WL here and WLS on the application page.
            bool wlsMode = p3Fct.IsWLS61(context.DeviceTypeId);

            // Namensermittlung
            if (wlMode)
                retValue = "PgPSWL_ADJ_1x06x.png";
            else if (wlsMode)
                retValue = "PgPSWLS_ADJ_1x06x.png";
            else
                retValue = "PgPS_ADJ_1x06x.png";

            // Without instData the WL, WLS or generic base name chosen above is returned, so the
            // flavour shows even when no variables are available.
            if (instData != null)
            {

                // Solids, and any medium value other than 0, keep the base name. Only liquids can
                // reach the flow pictures.
                if (instData.GetVariable("MediumType").ValueInt == 0) // liquid
                {
                    // Liquid application type 10 switches WL and WLS devices to the flow picture.
                    // Other device types keep their base picture.
                    if (instData.GetVariable("ApplicationTypeLiquids").ValueInt == 10)
                    {
                        if (wlMode || wlsMode)
                        {
                            // The flow picture replaces the flavour-specific base name, so WL and
                            // WLS devices get the same name from here on.
                            retValue = "PgMETxxx_ADJ_Flow.png";

                            // The channel type is read before the preselection is known, so
                            // FlowOpenChannelType has to exist for WL and WLS liquid flow devices
                            // even when the preselection is not 2.
                            int openChannelType = instData.GetVariable("FlowOpenChannelType").ValueInt;

                            // Bildname erzeugen
                            if (instData.GetVariable("FlowOpenChannelTypePreselection").ValueInt == 2)
                            {
                                // Only preselection 2 looks at the channel type. Example:
                                // preselection 2 with type 244 gives VNotchWeir, type 240 keeps
                                // "PgMETxxx_ADJ_Flow.png", and preselection 1 keeps that generic
                                // flow name for every type.
                                switch (openChannelType)
                                {
                                    case 241:
                                        retValue = "PgMCERT_ADJ_RectangularFlume.png";
                                        break;
                                    case 242:
                                        retValue = "PgMCERT_ADJ_TrapezoidalFlume.png";
                                        break;
                                    case 243:
                                        retValue = "PgMCERT_ADJ_UFlume.png";
                                        break;
                                    case 244:
                                        retValue = "PgMCERT_ADJ_VNotchWeir.png";
                                        break;
                                    case 245:
                                        retValue = "PgMCERT_ADJ_RectangularThinPlateWeir.png";
                                        break;
                                    case 246:
                                        retValue = "PgMCERT_ADJ_RectangularBroadcrestedWeir.png";
                                        break;
                                    default:
                                        break;
                                }
                                
                            }
                        }
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Application picture for flume types. It starts from the WL name, and a WLS device
        /// overrides it. Every other device returns the WL name as well.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorFlowAdjustFlumeType")]
        public static string PictureGeneratorFlowAdjustFlumeType(InstanceVariables instData, DtmContext context)
        {
            string retVal = "PgPSWL_APP_1x06x_OffeneGerinne.png";

            if (instData != null)
            {
                // context.DeviceTypeId is only read inside the instData guard, so a null instData
                // returns the WL name without touching context.
                P3Functions p3Fct = new P3Functions();

                if (p3Fct.IsWL61(context.DeviceTypeId))
                    retVal = "PgPSWL_APP_1x06x_OffeneGerinne.png";

                if (p3Fct.IsWLS61(context.DeviceTypeId))
                    retVal = "PgPSWLS_APP_1x06x_OffeneGerinne.png";
            }

            return retVal;
        }

        /// <summary>
        /// Picture for the certified flume selection. The name itself comes from McertDefinitions,
        /// and this method only chooses which variable holds the flume type.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorFlowLinMcert")]
        public static string PictureGeneratorFlowLinMcert(InstanceVariables instData, DtmContext context)
        {
            // This name is returned only when instData is null. Otherwise the result always comes
            // from McertDefinitions.
            string pictFilename = "PgPSWL_APP_1x06x_OffeneGerinne.png";

            if (instData != null)
            {
                int flumeType;

                // The functions object is chosen from context.FunctionNameSpace, so whether a
                // device counts as Met8xx depends on that object's IsMet8xx, not on a check in
                // this class.
                DtmMethodsBase fct = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                DtmMethodArgument dmA = new DtmMethodArgument(instData, context, null);

                // Met8xx devices and the listed pulse, aura and air device families store the type
                // in LinAssist_Flow_OpenChannelType. All other devices use FlowOpenChannelType.
                if (fct.IsMet8xx(dmA))
                {
                    flumeType = instData.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
                }
                else
                {
                    // This path uses the static family checks of P3Functions on the raw device
                    // type id, independent of the namespace object used for the Met8xx test above.
                    String deviceTypeId =  dmA.Context.DeviceTypeId;

                    if (P3Functions.IsPuls2x(deviceTypeId) || P3Functions.IsAura(deviceTypeId) || P3Functions.IsPuls4x(deviceTypeId) || P3Functions.IsAirG2(deviceTypeId))
                        flumeType = instData.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
                    else
                        flumeType = instData.GetVariable("FlowOpenChannelType").ValueInt;
                }

                // The flume type, including 0 or an unrecognised code, is passed straight on. What
                // such a code maps to is decided by McertDefinitions.GetPictureName, and that
                // result replaces the default.
                pictFilename = McertDefinitions.GetPictureName(flumeType);

            }
            return pictFilename;
        }

        /// <summary>
        /// Adjustment picture for pressure sensors. It is keyed on the measuring type decoded from
        /// the device type id, then on ApplicationTypeSel.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorAdjustmentPressureSensor")]
        public static string PictureGeneratorAdjustmentPressureSensor(InstanceVariables instData, DtmContext context)
        {
            //Der Dateinamen wird aus der Variablen 'SubDeviceType' generiert. z.B. für 'SubDeviceType = 162510': PgXX_Fuellstand_5x12x.png
            string pict = "PgBr_ADJ_MM_5xxxx.png";

            // context is parsed before any check and instData is not null-tested anywhere in this
            // method, so both must be present. Only MeasType and DeviceTypeNo of the parsed id are
            // used.
            ZalvarenSubDeviceId sDev = new ZalvarenSubDeviceId(context.DeviceTypeId);

            // For differential sensors, application values outside 0 to 2 keep the 5xxxx level
            // default rather than an 8xxxx picture.
            switch (sDev.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    // Example: a differential sensor with ApplicationTypeSel 2 gives FLOW_8xxxx,
                    // while value 3 keeps the 5xxxx level default set at the top.
                    switch(instData.GetVariable("ApplicationTypeSel").ValueInt)
                    {
                        case 0:
                            pict = "PgBr_ADJ_MM_8xxxx.png";
                            break;
                        case 1:
                            pict = "PgBr_ADJ_DIFF_8xxxx.png";
                            break;
                        case 2:
                            pict = "PgBr_ADJ_FLOW_8xxxx.png";
                            break;
                    }
                    break;

                default: //other sensors are unknown...
                    // For non-differential sensors, a non-zero application always maps to the ZS
                    // picture. Device numbers 150 and 66/67 only affect application 0.
                    if (instData.GetVariable( "ApplicationTypeSel" ).ValueInt == 0)
                    {
                        // DeviceTypeNo is compared as text with ==, so only the exact strings
                        // "150", "66" and "67" pick the special pictures. Example: device "67"
                        // with application 0 gives MM_5x066.
                        if (sDev.DeviceTypeNo=="150")
                        {
                            pict = "PgBr_ADJ_MM_5x15x.png";
                        }
                        else if (sDev.DeviceTypeNo=="66" || sDev.DeviceTypeNo=="67")
                        {
                            pict = "PgBr_ADJ_MM_5x066.png";
                        }
                        else
                        {
                            pict = "PgBr_ADJ_MM_5xxxx.png";
                        }
                    }
                    else
                    {
                        pict = "PgBr_ADJ_ZS_5xxxx.png";
                    }
                    break;
            }
            
            return pict;


        }

        /// <summary>
        /// Application-page counterpart of PictureGeneratorAdjBar80, using the same decision tree
        /// with APP picture names. For application 0 only, the assistant gets its own name.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorApplicBar80")]
        public static string PictureGeneratorApplicBar80(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // Standart-Rückgabewert
            string retValue = "PgBr_APP_5xx8x_Onlinehelp-1.png";

            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // P3BARFunktionsobjekt erzeugen
            P3BarFunctions p3BarFct = new P3BarFunctions();

            bool newElDifProbe = (instData != null) && p3BarFct.IsElDif(functionArguments);
            bool newDifProbe = p3BarFct.IsDif(functionArguments);

            // As in the adjustment generator, these are evaluated before the instData null check.
            int newSensorTypeMaster = (instData != null) ? p3BarFct.PictureSensorType(functionArguments, instData.GetVariable("SensorSystemInfoMaster_Type").ValueInt) : 0;
            int newSensorTypeSlave = (instData != null) ? p3BarFct.PictureSensorType(functionArguments, instData.GetVariable("SensorSystemInfoSlave_Type").ValueInt) : 0;

            // Image name creation
            if (instData != null)
            {
                if (newDifProbe == true)
                {
                    // Differential probes get 8xxxx application pictures for 1, 2 and 5, while
                    // density and interface reuse the 4_5xx8x names. Application 0 and values
                    // above 5 keep the online-help default.
                    switch (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        case 1:
                            retValue = "PgBr_APP_DIFF_8xxxx.png";
                            break;
                        case 2:
                            retValue = "PgBr_APP_LEVEL_8xxxx.png";
                            break;
                        case 3:
                            retValue = "PgBR_APP_Density_4_5xx8x.png";
                            break;
                        case 4:
                            retValue = "PgBR_APP_Interface_4_5xx8x.png";
                            break;
                        case 5:
                            retValue = "PgBr_APP_FLOW_8xxxxx.png";
                            break;
                        default:
                            break;
                    }

                }
                else
                {
                    switch (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        case 0:
                            // Only application 0 distinguishes the assistant. The two names differ
                            // in case ("PgBR" against "PgBr") and in the suffix ("5xx8x" against
                            // "5xxxxx"), so both files have to exist under these exact spellings.
                            if (pictureType == "Assistant")
                                retValue = "PgBR_APP_ZS_5xx8x.png";
                            else
                                retValue = "PgBr_APP_ZS_5xxxxx.png";
                            break;
                        // On the application page, application 1 of a non-differential probe gives
                        // the DIFFEL picture. The adjustment generator returns DIFF_8xx8x for the
                        // same case.
                        case 1:
                            retValue = "PgBr_APP_DIFFEL_5xx8x.png";
                            break;
                        case 2:
                            // Mixed master and slave types give Level_2 for either order. Both 0
                            // gives Level_3, and both non-zero gives Level_6.
                            if (newElDifProbe)
                            {
                                if (newSensorTypeMaster == 0)
                                {
                                    if (newSensorTypeSlave == 0)
                                        retValue = "PgBR_APP_Level_3_5xx8x.png";
                                    else
                                        retValue = "PgBR_APP_Level_2_5xx8x.png";
                                }
                                else
                                {
                                    if (newSensorTypeSlave == 0)
                                        retValue = "PgBR_APP_Level_2_5xx8x.png";
                                    else
                                        retValue = "PgBR_APP_Level_6_5xx8x.png";
                                }
                            }
                            else
                            {
                                // Single-sensor probes: master class 0 gives Level_5xxxxx and any
                                // non-zero class gives Level_5x066. The slave class is not
                                // consulted.
                                if (newSensorTypeMaster == 0)
                                    retValue = "PgBr_APP_Level_5xxxxx.png";
                                else
                                    retValue = "PgBR_APP_Level_5x066.png";
                            }
                            break;
                        case 3:
                            // Density follows the same table as in the adjustment generator: both
                            // 0 give Density_1, a mixed pair gives Density_2, and both non-zero
                            // give Density_3.
                            if (newSensorTypeMaster == 0)
                            {
                                if (newSensorTypeSlave == 0)
                                    retValue = "PgBR_APP_Density_1_5xx8x.png";
                                else
                                    retValue = "PgBR_APP_Density_2_5xx8x.png";
                            }
                            else
                            {
                                if (newSensorTypeSlave == 0)
                                    retValue = "PgBR_APP_Density_2_5xx8x.png";
                                else
                                    retValue = "PgBR_APP_Density_3_5xx8x.png";
                            }
                            break;
                        case 4:
                            // Interface again swaps the last two numbers compared with density: a
                            // mixed pair gives Interface_3 and both non-zero give Interface_2.
                            if (newSensorTypeMaster == 0)
                            {
                                if (newSensorTypeSlave == 0)
                                    retValue = "PgBR_APP_Interface_1_5xx8x.png";
                                else
                                    retValue = "PgBR_APP_Interface_3_5xx8x.png";
                            }
                            else
                            {
                                if (newSensorTypeSlave == 0)
                                    retValue = "PgBR_APP_Interface_3_5xx8x.png";
                                else
                                    retValue = "PgBR_APP_Interface_2_5xx8x.png";
                            }
                            break;
                        // Flow depends only on the electronic differential flag, not on either
                        // sensor class.
                        case 5:
                            if (newElDifProbe == true)
                                retValue = "PgBr_APP_FLOWEL_5xx8x.png";
                            else
                                retValue = "PgBr_APP_5xx8x_Durchfluss.png";
                            break;
                        // The density-compensated application picture has no size suffix, unlike
                        // its adjustment counterpart, which ends in 5xx8x.
                        case 6:
                            retValue = "PgBR_APP_Level_DensityCompensated.png";
                            break;
                        default:
                            break;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Application picture for FMCW devices, built as a medium-specific prefix plus an
        /// application-specific tail.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorApplicFmcw")]
        public static string PictureGeneratorApplicFmcw(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // "leer.bmp" is returned only when instData is null or the medium is neither 0 nor 1.
            string retValue = "leer.bmp";
            // preImageName is only the tail. Every branch of both switches assigns it, default
            // branches included, so the empty start value never reaches the result.
            string preImageName = "";


            if (instData != null)
            {
                if (instData.GetVariable("Application_MediumType").ValueInt == 1)
                {
                    // Only solid application 5 looks at pictureType. Example: solids 2 gives
                    // "PgPs_APP_1x169_BunkerSchnelleBefuellung.png" on every page.
                    switch (instData.GetVariable("Application_ApplicationTypeSolids").ValueInt)
                    {
                        case 0:
                            preImageName = "Silo.png";
                            break;
                        case 1:
                            preImageName = "Bunker.png";
                            break;
                        case 2:
                            preImageName = "BunkerSchnelleBefuellung.png";
                            break;
                        case 3:
                            preImageName = "ProfilerfassungSchuettguthalden.png";
                            break;
                        case 4:
                            preImageName = "Brecher.png";
                            break;
                        case 5:
                            if (pictureType == "Assistant")
                                preImageName = "DemonstrationTest_Assi.png";
                            else
                                preImageName = "DemonstrationTest.png";

                            break;
                        // An unknown solid application still gets a medium-specific placeholder
                        // tail, so the prefix is always applied.
                        default:
                            preImageName = "NichtBekannt_sol.png";
                            break;
                    }

                    // Example: solids application 1 gives "PgPs_APP_1x169_Bunker.png".
                    retValue = "PgPs_APP_1x169_" + preImageName;

                }
                else if (instData.GetVariable("Application_MediumType").ValueInt == 0)
                {

                    // Liquid applications 5 and 6 are not listed here and fall to the
                    // "NichtBekannt_liq" placeholder.
                    switch (instData.GetVariable("Application_ApplicationTypeLiquids").ValueInt)
                    {
                        // Example: liquids 9 gives "PgPs_APP_1x164_PegelGewaesser.png", and
                        // liquids 6 gives "PgPs_APP_1x164_NichtBekannt_liq.png".
                        case 0:
                            preImageName = "Lagertank.png";
                            break;
                        case 1:
                            preImageName = "Ruehrwerk.png";
                            break;
                        case 2:
                            preImageName = "Schiff.png";
                            break;
                        case 3:
                            preImageName = "Reaktion.png";
                            break;
                        case 4:
                            preImageName = "Dosierbehaelter.png";
                            break;
                        case 7:
                            preImageName = "Kunststofftank.png";
                            break;
                        case 8:
                            preImageName = "MobilerKunststofftank.png";
                            break;
                        case 9:
                            preImageName = "PegelGewaesser.png";
                            break;
                        case 10:
                            preImageName = "OffeneGerinne.png";
                            break;
                        case 11:
                            preImageName = "RegenwasserUeberfallWehr.png";
                            break;
                        // Liquid application 12 is the only liquid case with an assistant variant,
                        // matching solid application 5.
                        case 12:
                            if (pictureType == "Assistant")
                               preImageName = "DemonstrationTest_Assi.png";
                            else
                               preImageName = "DemonstrationTest.png";

                            break;
                        default:
                            preImageName = "NichtBekannt_liq.png";
                            break;

                    }
                    // Example: liquids application 0 gives "PgPs_APP_1x164_Lagertank.png".
                    retValue = "PgPs_APP_1x164_" + preImageName;
                }
            }
            // These application names begin with "PgPs", while the FMCW adjustment names begin
            // with "PgPS", so the two families differ in letter case.
            return retValue;
        }

        /// <summary>
        /// The empty-distance assistant picture depends only on whether the device type id belongs
        /// to the FMCW family. The initial "leer.bmp" is always overwritten.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorLinEmptyDistance")]
        public static string PictureGeneratorLinEmptyDistance(InstanceVariables instData, DtmContext context)
        {
            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // Standart-Rückgabewert
            string retValue = "leer.bmp";

            // Only the device type id is read, taken from the Context property of the argument
            // object created above, so the result does not depend on the instance variables. An
            // FMCW id gives the PS picture and every other id the FX picture.
            if (P3Functions.IsFmcw(functionArguments.Context.DeviceTypeId))
                retValue = "PgPS_ADJ_1x169_EmptyDist_Assi.png";
            else
                retValue = "PgFX_ADJ_3x08x_EmptyDist_Assi.png";


            return retValue;
        }

        /// <summary>
        /// Always returns the fading-out-range assistant picture, whatever the instance data holds.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorLinFadingOutRange")]
        public static string PictureGeneratorLinFadingOutRange(InstanceVariables instData, DtmContext context)
        {
            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // Standart-Rückgabewert
            string retValue = "leer.bmp";

            retValue = "PgXX_Fading_out_range_Assi.png";


            return retValue;
        }

        /// <summary>
        /// Alias that shares the picture of PictureGeneratorLinFadingOutRange.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorLinCalcFadingOutLinMode2")]
        public static string PictureGeneratorLinCalcFadingOutLinMode2(InstanceVariables instData, DtmContext context)
        {
            // The LinMode2 page returns the same fixed fading-out picture, so a change to
            // PictureGeneratorLinFadingOutRange affects both pages.
            return PictureGeneratorLinFadingOutRange(instData, context);
        }

        /// <summary>
        /// Application picture for the Puls2x family, built as a device-type prefix plus an
        /// application tail.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorApplicPuls2x")]
        public static string PictureGeneratorApplicPuls2x( InstanceVariables instData, DtmContext context, string pictureType)
        {
            // This name is returned only when instData is null. With instData present, the
            // concatenation at the end replaces it on every path.
            string retVal = "PgPSC11_APP_Lagertank.png";

            // tailPictureName holds the application part including ".png", and headPicturName the
            // device prefix ending in "_APP_". The two are joined with no separator.
            string tailPictureName = "";
            string headPicturName = "";

            // SubDeviceType is read when instData exists; otherwise the context device type id is
            // used.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId((instData != null) ? instData.GetVariable("SubDeviceType").ValueStr : context.DeviceTypeId);

            // Device types 111 and 121 share the PSC11 prefix. An unlisted type leaves the prefix
            // empty, so the result is just the tail.
            switch (subDevice.DeviceTypeNo) //device type
            {
                // Example: device "120" with liquid application 13 gives
                // "PgPS21_APP_Pumpstation.png", and device "110" with liquid 0 gives
                // "PgPS11_APP_Lagertank.png".
                case "110":
                    headPicturName = "PgPS11_APP_";
                    break;
                case "111":
                    headPicturName = "PgPSC11_APP_";
                    break;
                case "120":
                    headPicturName = "PgPS21_APP_";
                    break;
                case "121":
                    headPicturName = "PgPSC11_APP_";
                    break;
            }
            // The prefix is taken from SubDeviceType when instData exists, so the context id only
            // matters when instData is null, and in that case the default above is returned
            // anyway.
            if (instData != null)
            {
                // The listed solid applications 0, 1, 3 and 4 set an empty tail, and the result is
                // then only the prefix. Solid application 2 and any unlisted value also end with
                // whatever tail was set before, which is empty.
                if (instData.GetVariable("Application_MediumType").ValueInt == 1) // Solid
                {
                   switch (instData.GetVariable("Application_ApplicationTypeSolids").ValueInt)
                    {
                        case 0: // Silo Metall
                            tailPictureName = "";
                            break;
                        case 1: // Silo Beton
                            tailPictureName = "";
                            break;
                        case 3: // Profilerfassung Schüttguthalden
                            tailPictureName = "";
                            break;
                        case 4: // Brecher
                            tailPictureName = "";
                            break;
                        // Solid application 5 is the only solid value that produces a tail.
                        // Example: device "111" gives "PgPSC11_APP_DemonstrationTest.png".
                        case 5: // Demonstrationstest
                            tailPictureName = "DemonstrationTest.png";
                            break;
                    }
                }
                else if (instData.GetVariable("Application_MediumType").ValueInt == 0)// Liquid
                {
                    // Liquid values not listed, such as 2 to 6, leave the tail empty, so the
                    // result is only the prefix, for example "PgPS11_APP_". A medium other than 0
                    // or 1 gives the same prefix-only result.
                    switch (instData.GetVariable("Application_ApplicationTypeLiquids").ValueInt)
                    {
                        case 13: // Pumpstation
                            tailPictureName = "Pumpstation.png";
                            break;
                        case 1: // Regenüberlaufbecken
                            tailPictureName = "RegenUeberlaufbecken.png";
                            break;
                        case 0: // Lagertank
                            tailPictureName = "Lagertank.png";
                            break;
                        case 7: // Kunststofftank
                            tailPictureName = "Kunststofftank.png";
                            break;
                        case 8: // MobilerKunststofftank
                            tailPictureName = "MobilerKunststofftank.png";
                            break;
                        case 14: // Faulbehälter 
                            tailPictureName = "Faulbehaelter.png";
                            break;
                        case 9: // PegelGewaesser
                            tailPictureName = "PegelGewaesser.png";
                            break;
                        case 10: // OffeneGerinne
                            tailPictureName = "OffeneGerinne.png";
                            break;
                        case 11: // RegenwasserUeberfallWehr
                            tailPictureName = "RegenwasserUeberfallWehr.png";
                            break;
                        case 12: // DemonstrationTest
                            tailPictureName = "DemonstrationTest.png";
                            break;
                    }
                }
                // This concatenation replaces the default even when both parts are empty, so an
                // unmatched device and application returns "".
                retVal = headPicturName + tailPictureName;
            }

            return retVal;
        }


        /// <summary>
        /// Application picture dispatcher for level devices. Platform P3 reads MediumType; the
        /// other platforms read ApplicationTypeSel. The measuring type then selects the helper.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorApplicPlics")]
        public static string PictureGeneratorApplicPlics(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // The device id comes from the context, so context must be non-null even when instData
            // is null. Plattform and MeasType of this parsed id decide the whole dispatch.
            ZalvarenSubDeviceId currentDevice = new ZalvarenSubDeviceId(context.DeviceTypeId);
            string pictureNameKey = "PS"; // default value

            // "leer.bmp" stays when instData is null and for every measuring type that neither
            // switch below handles, such as fmcw or proTrac.
            string filename = "leer.bmp";

            if (instData != null)
            {
                // The name key is computed but not used further in this method.
                pictureNameKey = new ZalvarenSubDeviceId(context.DeviceTypeId).TypePictureNameKey;

                // Plattform is compared with "P3" exactly. Any other value takes the second
                // branch, which reads ApplicationTypeSel.
                if (currentDevice.Plattform == "P3")
                {
                    // On P3 the MediumType value is passed as the application selector. The P3
                    // helpers treat 1 as solids and 0 as liquids, the reverse of the non-P3
                    // helpers, where ApplicationTypeSel 0 means solids.
                    InstanceVariable applicationVariable = instData.GetVariable("MediumType");

                    switch (currentDevice.MeasType)
                    {
                        // On P3, differential, relative, absolute, capacitive and sonar
                        // measurements keep "leer.bmp".
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                            break;

                        // The flex helper also receives pictureType, and the puls helper below
                        // does not.
                        case ZalvarenSubDeviceId.MeasuringTypes.flex:
                            filename = pictureNameFlexP3(instData, context, applicationVariable .ValueInt, pictureType);
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.puls:
                            filename = pictureNamePulsP3(instData, context, applicationVariable.ValueInt);
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.son:
                            break;
                    }
                }
                else
                {
                    // ApplicationTypeSel is fetched before the switch, even for capacitive
                    // devices, which use CalSensorTypeSel instead, so it has to exist for every
                    // non-P3 device with instData.
                    InstanceVariable applicationVariable = instData.GetVariable("ApplicationTypeSel");

                    switch (currentDevice.MeasType)
                    {
                        // Differential pressure passes only the application value. Relative and
                        // absolute pressure also pass the parsed id so that device numbers can
                        // pick special pictures.
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            filename = pictureNameDifP2(applicationVariable .ValueInt);
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                            filename = pictureNameBarP2(applicationVariable.ValueInt, currentDevice);
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                            // Capacitive devices pass the sensor type selection rather than the
                            // application variable.
                            filename = pictureNameCalP2(instData.GetVariable("CalSensorTypeSel").ValueInt);
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.flex:
                            filename = pictureNameFlexP2(applicationVariable .ValueInt);
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.puls:
                            filename = pictureNamePulsP2(instData, applicationVariable.ValueInt);
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.son:
                            filename = pictureNameSonP2(instData, applicationVariable .ValueInt);
                            break;
                    }
                }
            }

            return filename;
        }

        /// <summary>
        /// Puls picture for non-P3 platforms. Application 0 is solids and 1 is liquids. Any other
        /// value leaves the tail empty and returns "PgPs_APP_1x06x_.png".
        /// </summary>
        private static string pictureNamePulsP2(InstanceVariables instData, int applicationTypeSel)
        {
            // filename holds only the vessel part without extension. The prefix and ".png" are
            // added in the return statement.
            string filename = "";

            // Application 0 reads the solid vessel and 1 the liquid vessel, and the two ifs cannot
            // both run. Example: application 0 with VesselSolidSel 2 gives
            // "PgPs_APP_1x06x_Bunker.png".
            if (applicationTypeSel == 0)
            {
                // instData is dereferenced without a null check. The only caller invokes this
                // helper inside its instData guard.
                switch (instData.GetVariable("VesselSolidSel").ValueInt)
                {
                    case 1:
                        filename = "Silo";
                        break;
                    case 2:
                        filename = "Bunker";
                        break;
                    default:
                        filename = "NichtBekannt_sol";
                        break;
                }
            }
            if (applicationTypeSel == 1)
            {
                switch (instData.GetVariable("VesselLiquidSel").ValueInt)
                {
                    case 1:
                        filename = "Lagertank";
                        break;
                    case 2:
                        filename = "Standrohr";
                        break;
                    case 3:
                        filename = "Bypass";
                        break;
                    case 4:
                        filename = "Ruehrwerk";
                        break;
                    case 5:
                        filename = "Reaktion";
                        break;
                    default:
                        filename = "NichtBekannt_liq";
                        break;
                }
            }
            // Example: application 1 with VesselLiquidSel 9 gives
            // "PgPs_APP_1x06x_NichtBekannt_liq.png".
            return ("PgPs_APP_1x06x_" + filename + ".png");
        }

        /// <summary>
        /// Sonar counterpart of pictureNamePulsP2, with longer vessel tails and an open-vessel
        /// option 6. An application other than 0 or 1 yields "PgSn_APP_2x06x_.png".
        /// </summary>
        private static string pictureNameSonP2(InstanceVariables instData, int applicationTypeSel)
        {
            string filename = "";

            if (applicationTypeSel == 0)
            {
                switch (instData.GetVariable("VesselSolidSel").ValueInt)
                {
                    case 1:
                        filename = "Silo";
                        break;
                    case 2:
                        filename = "Bunker";
                        break;

                    default:
                        filename = "NichtBekannt_sol";
                        break;
                }
            }
            if (applicationTypeSel == 1)
            {
                switch (instData.GetVariable("VesselLiquidSel").ValueInt)
                {
                    case 1:
                        filename = "Lagertank";
                        break;

                    case 2:
                        filename = "Standrohr";
                        break;

                    case 3:
                        filename = "Bypass";
                        break;

                    case 4:
                        filename = "Ruehrwerksbehaelter";
                        break;

                    case 5:
                        filename = "Reaktionsbehaelter";
                        break;
                    // Option 6 exists only in the sonar table. Example: application 1 with
                    // VesselLiquidSel 6 gives "PgSn_APP_2x06x_Offener_Behaelter.png", while the
                    // puls helper turns the same value into its liquid placeholder.
                    case 6:
                        filename = "Offener_Behaelter";
                        break;
                    default:
                        filename = "NichtBekannt_liq";
                        break;
                }

            }

            return ("PgSn_APP_2x06x_" + filename + ".png");
        }

        /// <summary>
        /// Returns "" for an application outside 0 to 2.
        /// </summary>
        private static string pictureNameDifP2(int applicationTypeSel)
        {
            // Each result is a complete file name, not a fragment. Example: application 1 gives
            // "PgDF_APP_8x06x_Filter.png".
            string filename = "";
            switch (applicationTypeSel)
                {
                    case 0:
                        filename = "PgDF_APP_8x06x_Fuellstand.png";
                        break;

                    case 1:
                        filename = "PgDF_APP_8x06x_Filter.png";
                        break;

                    case 2:
                        filename = "PgDF_APP_8x06x_Blende.png";
                        break;
                }
            return filename;
        }

        /// <summary>
        /// Application 0 maps to the bunker picture, and every other value to the storage tank.
        /// </summary>
        private static string pictureNameFlexP2(int applicationTypeSel)
        {
            string filename = "";
            // Only 0 is tested, so negative or large values also get the storage-tank picture.
            if (applicationTypeSel == 0)
            {
                filename = "PgFX_APP_3x06x_Bunker.png";
            }
            else
            {
                filename = "PgFX_APP_3x06x_Lagertank.png";
            }
            return filename;
        }

        /// <summary>
        /// Device number 150 and 66/67 override the level picture. Both checks run in sequence and
        /// the numbers cannot match together, so at most one override applies. Applications other
        /// than 0 and 1 give "".
        /// </summary>
        private static string pictureNameBarP2(int applicationTypeSel, ZalvarenSubDeviceId id)
        {
            string filename = "";
            switch (applicationTypeSel)
            {
                case 0:
                    filename = "PgBR_APP_Level_5xxxxx.png";
                    // Example: device "150" with application 0 gives "PgBR_APP_Level_5x150.png",
                    // device "66" gives "PgBR_APP_Level_5x066.png", and other numbers keep
                    // "PgBR_APP_Level_5xxxxx.png".
                    if (id.DeviceTypeNo=="150")
                    {
                        filename="PgBR_APP_Level_5x150.png";
                    }
                    if (id.DeviceTypeNo=="66" || id.DeviceTypeNo=="67")
                    {
                        filename="PgBR_APP_Level_5x066.png";
                    }
                    break;

                // Application 1 has no device-specific variant, so every device gets the same ZS
                // picture.
                case 1:
                    filename = "PgBR_APP_ZS_5xxxxx.png";
                    break;
            }
            return filename;
        }

        /// <summary>
        /// Sensor types 2 and 4 show the cladding-tube picture. Every other value, including
        /// unknown ones, shows the plain picture.
        /// </summary>
        private static string pictureNameCalP2(int huellrohr)
        {
            string filename = "";
            // Example: sensor type 4 gives the Huellrohr picture, and sensor type 3 gives the
            // plain one.
            switch (huellrohr)
            {
                case 2:
                case 4:
                    filename = "PgCL_APP_6xxxx_Huellrohr.png";
                    break;
                default:
                    filename = "PgCL_APP_6xxxx.png";
                    break;
            }
            return filename;
        }

        /// <summary>
        /// P3 pulse application picture. The WL or WLS marker is inserted between "PgPs" and
        /// "_APP", and a WLS match set last wins over WL.
        /// </summary>
        private static string pictureNamePulsP3(InstanceVariables instData, DtmContext context, int applicationTypeSel)
        {
            // fileName holds the tail including ".png" and bl the flavour marker. Both start
            // empty, so a generic device with an application other than 0 or 1 gives
            // "PgPs_APP_1x06x_".
            string fileName="";
            string bl=""; 
            P3Functions p3Fct = new P3Functions();

            // context.DeviceTypeId is read directly, so context must be non-null. The checks are
            // separate ifs, so a device matching both ends with "WLS", whereas
            // PictureGeneratorAdjPulsP3 uses else-if and gives WL.
            if (p3Fct.IsWL61(context.DeviceTypeId))
                bl = "WL";
            if (p3Fct.IsWLS61(context.DeviceTypeId))
                bl = "WLS";

            // (Sollte immer möglich sein, auch ohne Verbindung zum Gerät!)
            if (applicationTypeSel == 1)
            {
                // On P3, application 1 means solids. Example: solids 3 on a generic device gives
                // "PgPs_APP_1x06x_ProfilerfassungSchuettguthalden.png".
                switch (instData.GetVariable("ApplicationTypeSolids").ValueInt)
                {
                    case 0: // Silo Metall
                        fileName = "Silo.png";
                        break;
                    case 1: // Silo Beton
                        fileName = "Bunker.png";
                        break;
                    case 2: // Bunker Schüttgut mit schnellDurchlauf und schnellem Wechsel
                        fileName = "BunkerSchnelleBefuellung.png";
                        break;
                    case 3: // ProfileErfassung Schüttgut Halden
                        fileName = "ProfilerfassungSchuettguthalden.png";
                        break;
                    case 4: // Brecher
                        fileName = "Brecher.png";
                        break;
                    case 5: // DemonstartionsTest
                        fileName = "DemonstrationTest.png";
                        break;
                    default:
                        fileName = "NichtBekannt_sol.png";
                        break;
                }
            }
            if (applicationTypeSel == 0)
            {
                // Unlike the FMCW application generator, this list includes 5 and 6, so Standrohr
                // and Bypass have their own names here. Example: a WLS device with liquids 6 gives
                // "PgPsWLS_APP_1x06x_Bypass.png".
                switch (instData.GetVariable("ApplicationTypeLiquids").ValueInt)
                {
                    case 0: // Lagertank
                        fileName = "Lagertank.png";
                        break;

                    case 1: // Ruehrwerk
                        fileName = "Ruehrwerk.png";
                        break;

                    case 2: // Schiff
                        fileName = "Schiff.png";
                        break;

                    case 3: // Reaktion
                        fileName = "Reaktion.png";
                        break;

                    case 4: // Dosierbehaelter
                        fileName = "Dosierbehaelter.png";
                        break;

                    case 5: // Standrohr
                        fileName = "Standrohr.png";
                        break;

                    case 6: // Bypass
                        fileName = "Bypass.png";
                        break;
                    case 7: // Kunststofftank
                        fileName = "Kunststofftank.png";
                        break;
                    case 8: // MobilerKunststofftank
                        fileName = "MobilerKunststofftank.png";
                        break;
                    case 9: // Pegel an Gewässer
                        fileName = "PegelGewaesser.png";
                        break;
                    case 10: //OffeneGerinne
                        fileName = "OffeneGerinne.png";
                        break;  
                    case 11: //RegenwasserUeberfallWehr
                            fileName = "RegenwasserUeberfallWehr.png";
                        break;  
                    case 12: // DemonstrationTest
                        fileName = "DemonstrationTest.png";
                        break;

                    default:
                        fileName = "NichtBekannt_liq.png";
                        break;
                }
            }
            // Example: a WL device with liquid application 0 gives
            // "PgPsWL_APP_1x06x_Lagertank.png".
            return "PgPs" + bl + "_APP_1x06x_" + fileName;
        }

        /// <summary>
        /// P3 guided-wave application picture. Application 1 is solids and 0 is liquids. Unlisted
        /// values return "".
        /// </summary>
        private static string pictureNameFlexP3(InstanceVariables instData, DtmContext context, int applicationTypeSel, string pictureType)
        {
            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // P3PULSFLEXFunktionsobjekt erzeugen
            P3PulsFlexFunctions p3PulsFlexFct = new P3PulsFlexFunctions();

            // fileName stays empty for an application other than 0 or 1 and for unlisted solid or
            // liquid types, and that empty string is passed back to PictureGeneratorApplicPlics
            // unchanged.
            string fileName = "";

            // (Sollte immer möglich sein, auch ohne Verbindung zum Gerät!)
            if (applicationTypeSel == 1)
            {
                // Solid types 0 and 1 both map to the SiloMetall picture. Solid type 2 and liquid
                // type 4 use "PgFx" with a lower-case x, unlike the "PgFX" names around them.
                switch (instData.GetVariable("ApplicationTypeSolids").ValueInt)
                {
                    case 0: // Silo Metall
                        fileName = "PgFX_APP_3x08x_SiloMetall.png";
                        break;
                    case 1: // Silo Beton
                        fileName = "PgFX_APP_3x08x_SiloMetall.png";
                        break;
                    case 2: // Demonstrationstest
                        fileName = "PgFx_APP_3x08x_DemonstrationTest.png";
                        break;
                }
            }
            if (applicationTypeSel == 0)
            {
                switch (instData.GetVariable("ApplicationTypeLiquids").ValueInt)
                {
                    case 0: // Lagertank
                        fileName = "PgFX_APP_3x08x_Lagertank.png";
                        break;

                    case 1: // Standrohr / Bypass

                        // Coax probes show the storage tank even when a bypass is selected,
                        // matching the adjustment generator.
                        if (p3PulsFlexFct.ProbeTypeCoax(functionArguments) || p3PulsFlexFct.ProbeTypeCoaxRef(functionArguments))
                            fileName = "PgFX_APP_3x08x_Lagertank.png";
                        else
                            fileName = "PgFX_APP_3x08x_Bypass.png";
                        break;

                    case 2: // Trennschicht

                        if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                            fileName = "PgFX_APP_3x08x_Trennschicht.png";
                        else
                            fileName = "PgFX_APP_3x08x_Trennschicht_Gas.png";

                        break;
                    case 3: // Trennschicht und Bypass/Standrohr

                        // ProbeTypeCoaxRef only runs when ProbeTypeCoax is false. A coax probe
                        // with gas phase 0 gives plain Trennschicht, the same name as liquid type
                        // 2.
                        if (p3PulsFlexFct.ProbeTypeCoax(functionArguments) || p3PulsFlexFct.ProbeTypeCoaxRef(functionArguments))
                        {
                            if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                fileName = "PgFX_APP_3x08x_Trennschicht.png";
                            else
                                fileName = "PgFX_APP_3x08x_Trennschicht_Gas.png";
                        }
                        else
                        {
                            if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                fileName = "PgFX_APP_3x08x_Trennschicht_Bypass.png";
                            else
                                fileName = "PgFX_APP_3x08x_Trennschicht_Bypass_Gas.png";
                        }
                        break;

                    case 4: // Demonstrationstest

                        if (pictureType == "Assistant")
                            fileName = "PgFx_APP_3x08x_DemonstrationTest.png";
                        else
                            fileName = "PgFx_APP_3x08x_DemonstrationTest.png";

                        break;
                }
            }
            return fileName;
        }

        /// <summary>
        /// Base-settings picture. The P3 function namespaces distinguish only the WL and WLS
        /// flavours. Elsewhere only the proTrac measuring type changes the generic picture.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorBaseSettings")]
        public static string PictureGeneratorBaseSettings(InstanceVariables instData, DtmContext context)
        {
            // The parsed id is only used outside the P3 namespaces, for the proTrac check.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(context.DeviceTypeId);
            DtmMethodsBase devFct = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // This generic name stays for P3 namespaces that match neither WL nor WLS and for
            // non-P3 devices other than proTrac.
            string imageFileName = "PgPS_GS_1x06x.png"; // Signalisierung generisch

            // The four namespaces are compared as exact strings. Inside this branch SubDeviceType
            // is read, so instData must be non-null for these namespaces. Outside it instData is
            // not read.
            if ((context.FunctionNameSpace == "P3") || (context.FunctionNameSpace == "P3Bar") || (context.FunctionNameSpace == "P3FMCW") || (context.FunctionNameSpace == "P3Bar1x"))
            {
                P3Functions p3Fct = new P3Functions();

                // The WL and WLS check here uses the SubDeviceType variable, not
                // context.DeviceTypeId, and a WLS match is checked last.
                if (p3Fct.IsWL61(instData.GetVariable("SubDeviceType").ValueStr))
                    imageFileName = "PgPSWL_GS_1x06x.png";

                if (p3Fct.IsWLS61(instData.GetVariable("SubDeviceType").ValueStr))
                    imageFileName = "PgPSWLS_GS_1x06x.png";
            }
            else
            {
                // Only the proTrac measuring type changes the non-P3 result.
                if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                    imageFileName = "PgPRO_Inbetriebnahme_7xxxx.png";
            }
            return imageFileName;
        }

        /// <summary>
        /// Device-address picture chosen by bus type: HART, then Modbus, then the remaining
        /// protocols.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorChangeAddress")]
        public static string PictureGeneratorChangeAddress(InstanceVariables instData, DtmContext context)
        {

            // Every branch below assigns retValue, so this initial value is not returned as such.
            string retValue = "PgPS_Hart_1x06xx.png";

            // Parameter Argumentenliste erzeugen
            DtmMethodArgument devMethode = new DtmMethodArgument(instData, context, null);
            // IsHart and IsModbus come from the namespace functions object. HART is tested first,
            // so a device for which both report true gets a HART picture.
            DtmMethodsBase devFct = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // Bildname ermitteln
            if (devFct.IsHart(devMethode))
            {
                // Only the WL flavour is recognised here. A WLS device on P3 gets the generic HART
                // picture.
                if (context.Plattform == "P3")
                {
                    // The cast assumes the namespace of a P3 platform resolves to P3Functions. Any
                    // other type throws InvalidCastException.
                    P3Functions devFctP3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                    // SubDeviceType is checked here, not context.DeviceTypeId, so instData must be
                    // non-null for a P3 HART device.
                    if (devFctP3.IsWL61(instData.GetVariable("SubDeviceType").ValueStr))
                        retValue = "PgPSWL_Hart_1x06xx.png";
                    else
                        retValue = "PgPS_Hart_1x06xx.png";

                }
                else
                {
                    retValue = "PgPS_Hart_1x06xx.png";
                }
            }
            else if (devFct.IsModbus(devMethode))
            {
                // On P3 a Modbus device shows the generic PA/FF address picture. Other platforms
                // have a Modbus-specific one.
                if (context.Plattform == "P3")
                    retValue = "PgXX_Geraeteadresse_PA_FF.png";
                else
                    retValue = "PgMODBUS_Geraeteadresse.png";
            }
            else
            {
                // This branch covers every protocol that is neither HART nor Modbus. On P3 the WL
                // flavour gets its own address picture; every other case uses the shared PA/FF
                // picture.
                if (context.Plattform == "P3")
                {
                    P3Functions devFctP3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                    if (devFctP3.IsWL61(instData.GetVariable("SubDeviceType").ValueStr))
                        retValue = "PgPSWL_Geraeteadresse_PA_FF.png";
                    else
                        retValue = "PgXX_Geraeteadresse_PA_FF.png";

                }
                else
                {
                    retValue = "PgXX_Geraeteadresse_PA_FF.png";
                }
            }


            return retValue;
        }

        #endregion


        #region - Image list generators for DTM plug-ins

        // Bildliste für Bild ändern in Seite Abgleich_Liquids bei FLEX-SENSOREN in P3-DTMs generieren
        [DtmFunctionAttribute("PictureGeneratorDielectricCalcFlexP3")]
        public static string PictureGeneratorDielectricCalcFlexP3(InstanceVariables instData, DtmContext context)
        {
            // Standardwert
            string retValue = "PgFX_Distanz_DzAssi.png";

            // P3PulsFlexFktObj
            P3PulsFlexFunctions p3PulsFlexFctObj = new P3PulsFlexFunctions();

            // Only interface applications get an ErCalculate picture. Liquid application 2 is the
            // plain interface picture; any other application value uses the bypass variants.
            if (p3PulsFlexFctObj.IsInterfaceApp(new DtmMethodArgument(instData, context, null)))
            {
                // Inside an interface application a null instData leaves this plain ErCalculate
                // picture. IsInterfaceApp receives an argument built from the possibly null
                // instData.
                retValue = "PgFX_APP_3x08x_ErCalculate_Trennschicht.png";

                if (instData != null)
                {
                    // Application type 2 gives the non-bypass names. Every other value that
                    // IsInterfaceApp accepts gets the bypass names. Example: type 3 with gas phase
                    // 1 gives ErCalculate_Trennschicht_Bypass_Gas.
                    if (instData.GetVariable("ApplicationTypeLiquids").ValueInt == 2)
                    {
                        if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                            retValue = "PgFX_APP_3x08x_ErCalculate_Trennschicht.png";
                        else
                            retValue = "PgFX_APP_3x08x_ErCalculate_Trennschicht_Gas.png";
                    }
                    else
                    {
                        if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                            retValue = "PgFX_APP_3x08x_ErCalculate_Trennschicht_Bypass.png";
                        else
                            retValue = "PgFX_APP_3x08x_ErCalculate_Trennschicht_Bypass_Gas.png";
                    }
                }
            }
            else
            {
                retValue = "PgFX_Distanz_DzAssi.png";
            }

            return retValue;
        }

        // Bildliste für Anzeigekonfiguration bei P3-Geräten generieren
        [DtmFunctionAttribute("PictureGeneratorDisplayP3")]
        public static string PictureGeneratorDisplayP3(InstanceVariables instData, DtmContext context)
        {
            // Standard-Rückgabewert
            string p3ImageName = "PgXX_DIS_View1.png";

            // DisplayConfig_PictureSelection is preferred. PlicscomPageIdSel is the fallback when
            // the first variable is missing, and View1 is kept when both are missing.
            InstanceVariable displayPictureVar = instData.GetVariable("DisplayConfig_PictureSelection");
            // instData must be non-null, because GetVariable is called on it before any check. The
            // null test only concerns the returned variable.
            if (displayPictureVar == null)
                displayPictureVar = instData.GetVariable("PlicscomPageIdSel");

            if (displayPictureVar != null)
            {
                // On P3, page ids outside the three listed, such as 10004, keep View1.
                // PictureGeneratorDisplayProTrac handles 10004.
                switch (displayPictureVar.ValueInt)
                {
                    case 10002:
                        p3ImageName = "PgXX_DIS_View2.png";
                        break;
                    case 10001:
                        p3ImageName = "PgXX_DIS_View1.png";
                        break;
                    case 10003:
                        p3ImageName = "PgXX_DIS_View3.png";
                        break;
                }
            }
            return p3ImageName;
        }

        // Bildliste für Anzeigekonfiguration bei P3-Geräten generieren
        [DtmFunctionAttribute("PictureGeneratorDisplayProTrac")]
        public static string PictureGeneratorDisplayProTrac(InstanceVariables instData, DtmContext context)
        {
            // Standard-Rückgabewert
            string p3ImageName = "PgXX_DIS_View1.png";

            // Same lookup as PictureGeneratorDisplayP3, except that 10003 maps to View4 and 10004
            // to View3.
            InstanceVariable displayPictureVar = instData.GetVariable("DisplayConfig_PictureSelection");
            if (displayPictureVar == null)
                displayPictureVar = instData.GetVariable("PlicscomPageIdSel");

            if (displayPictureVar != null)
            {
                // Example: 10003 gives View4 and 10004 gives View3, while 10005 keeps View1.
                switch (displayPictureVar.ValueInt)
                {
                    case 10002:
                        p3ImageName = "PgXX_DIS_View2.png";
                        break;
                    case 10001:
                        p3ImageName = "PgXX_DIS_View1.png";
                        break;
                    case 10003:
                        p3ImageName = "PgXX_DIS_View4.png";
                        break;
                    case 10004:
                        p3ImageName = "PgXX_DIS_View3.png";
                        break;
                }
            }
            return p3ImageName;
        }

        // Bildliste für Seite Zugriffschutz_Liquids generieren
        [DtmFunctionAttribute("PictureGeneratorLockUnlock")]
        public static string PictureGeneratorLockUnlock(InstanceVariables instData, DtmContext context)
        {
            // context must be non-null. The id is parsed even when the platform branch later
            // matches no measuring type.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(context.DeviceTypeId);

            string retVal = "PgPS_Pin_1x06x.png";

            // Plattform is compared with "P3" exactly. Everything else takes the shorter table
            // below.
            if (context.Plattform == "P3")
            {
                // This cast runs for every P3 device before the measuring type is known. It
                // requires the namespace functions to be P3Functions.
                P3Functions devFctP3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                switch (subDevice.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        // WL is tested before WLS with else-if, so a device matching both gets the
                        // WL pin picture. pictureNamePulsP3 assigns WLS last instead.
                        if (devFctP3.IsWL61(context.DeviceTypeId))
                            retVal = "PgPSWL_Pin_1x06x.png";
                        else if (devFctP3.IsWLS61(context.DeviceTypeId))
                            retVal = "PgPSWLS_Pin_1x06x.png";
                        else
                            retVal = "PgPS_Pin_1x06x.png";
                        break;

                    case ZalvarenSubDeviceId.MeasuringTypes.fmcw:
                        retVal = "PgPS_Pin_1x06x.png";
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.fmcwV2:
                        // fmcwV2 devices reuse the Puls2x picture logic, which keys on
                        // SubDeviceType.
                        retVal = PictureGeneratorPinPuls2x(instData, context);
                        break;

                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        retVal = "PgPS_Pin_1x06x.png";
                        break;

                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        // Bar1x pressure devices have their own pin picture. Other pressure
                        // devices use the generic one.
                        if (P3Functions.IsBar1x(context.DeviceTypeId))
                            retVal = "PgBR2x_Pin_5x11x.png";
                        else
                            retVal = "PgPS_Pin_1x06x.png";
                        break;

                    case ZalvarenSubDeviceId.MeasuringTypes.point:
                        retVal = "PgPOINT_Pin_2x.png";
                        break;

                    // Sonar, capacitive and proTrac keep the generic default on P3.
                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                        break;

                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
                        break;
                }
            }
            else
            {
                // Measuring types not listed here, such as the pressure types or cap, keep the
                // generic pin picture off P3.
                switch (subDevice.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        retVal = "PgPS_Pin_1x06x.png";
                        break;

                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        retVal = "PgPS_Pin_1x06x.png";
                        break;

                    case ZalvarenSubDeviceId.MeasuringTypes.Met6xx:
                        // Device type id 160820 is singled out with the display lock picture.
                        // Other Met6xx devices show the MET391 lock.
                        if (context.DeviceTypeId == "160820")
                            retVal = "PgDIS_Lock.png";
                        else
                            retVal = "PgMET391_Lock.png";
                        break;

                    case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
                        retVal = "PgPRO_Lock_7xxxx.png";
                        break;
                }
            }
            return retVal;
        }

        // Bildliste für Seite Authentification bei PULSV2x, Platzhalter für andere DTMs generieren
        [DtmFunctionAttribute("PictureGeneratorAuthentification")]
        public static string PictureGeneratorAuthentification(InstanceVariables instData, DtmContext context)
        {
            // On P3 the generic pin picture is also the result when the device is neither Bar1x
            // nor Puls2x.
            string retVal = "PgPS_Pin_1x06x.png";
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(context.DeviceTypeId);

            // Off P3 the generic pin picture is always returned. On P3 the Puls2x check runs after
            // the Bar1x check and wins when both match.
            if (context.Plattform == "P3")
            {
                // P3 Barxx
                if (P3Functions.IsBar1x(context.DeviceTypeId)) retVal = PictureGeneratorPinBar1x(instData, context);

                // P3 Puls2x
                if (P3Functions.IsPuls2x(context.DeviceTypeId)) retVal = PictureGeneratorPinPuls2x(instData, context);
            }

            return retVal;
        }

        // Bildliste Gerätespezifische Seiten - konfigurierbare Schleichmenge für BAR-Geräte generieren
        [DtmFunctionAttribute("PictureGeneratorLowFlowSupBar80")]
        public static string PictureGeneratorLowFlowSupBar80(InstanceVariables instData)
        {
            // Standardwert
            string retValue = "PgBR_Schleichmenge.png";

            // A null instData, or a linearisation type other than 10, returns the plain low-flow
            // picture. Case 3 assigns the same name as the default.
            if (instData != null)
            {
                switch (instData.GetVariable("LinearisationTypeSel").ValueInt)
                {
                    case 3:
                        retValue = "PgBR_Schleichmenge.png";
                        break;

                    case 10:
                        retValue = "PgBR_Schleichmenge_BI.png";
                        break;
                }
            }
            return retValue;
        }

        // Bildliste für Seite Ausblendung in P3-Geräten generieren
        [DtmFunctionAttribute("PictureGeneratorOffsetBar80")]
        public static string PictureGeneratorOffsetBar80(InstanceVariables instData, DtmContext context)
        {
            // Standardwert
            string retValue = "PgBr_Lagekorrektur_5xxxx.png";

            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // P3BARFunktionsobjekt erzeugen
            P3BarFunctions p3BarFct = new P3BarFunctions();

            bool newElDifProbe = (instData != null) && p3BarFct.IsElDif(functionArguments);
            bool newDifProbe = p3BarFct.IsDif(functionArguments);

            // With a null instData the mounting-correction default is returned.
            if (instData != null)
            {

                // Only differential probes distinguish by application. Applications 2 to 4 show
                // the plain offset and 1 and 5 the flow offset. Non-differential probes always
                // show the mounting correction.
                if (newDifProbe == true)
                {
                    // Differential applications 0 and 6, and other unlisted values, keep the
                    // mounting-correction default even for a differential probe. Example:
                    // application 5 gives Offset_8xxxx_Flow.
                    switch (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        case 2:
                        case 3:
                        case 4:
                            retValue = "PgBr_Offset_8xxxx.png";
                            break;

                        case 1:
                        case 5:
                            retValue = "PgBr_Offset_8xxxx_Flow.png";
                            break;
                    }
                }
                else
                {
                    retValue = "PgBr_Lagekorrektur_5xxxx.png";
                }
            }
            return retValue;
        }

        // Bildliste für Seite Ausgang_XRay (bzw. Ausgang_XRay_Liquids) generieren
        [DtmFunctionAttribute("PictureGeneratorOutputXRay")]
        public static string PictureGeneratorOutputXRay(InstanceVariables instData)
        {
            //Standard
            string retValue = "PgPRO_OutputXRay_7xxxx_SafeState.png"; 

            bool xRayIdIsSuppressed = false;
            
            ProTracFunctions protFct = new ProTracFunctions();
            // The suppression option is only read for devices compatible with version "K". For
            // other devices xRayIdIsSuppressed stays false. instData is passed to the version
            // check and dereferenced below, so it must be non-null.
            if (protFct.IsCompatibleVersion("K", instData))
            {
                if (instData.GetVariable("OptXRaySuppression").ValueInt == 1)
                    xRayIdIsSuppressed = true;
            }

            if (xRayIdIsSuppressed)
            {
                retValue = "PgPRO_OutputXRay_7xxxx_SafeState.png";
            }
            else
            {
                // Alarm indication 0 gives the dithering picture. 1 and any unlisted value keep
                // the safe-state default.
                switch (instData.GetVariable("XRayAlarmIndication").ValueInt)
                {
                    case 0:
                        retValue = "PgPRO_OutputXRay_7xxxx_Dithering.png";
                        break;
                    case 1:
                        retValue = "PgPRO_OutputXRay_7xxxx_SafeState.png";
                        break;
                }
            }
            return retValue;
        }

        //Bild für Seite PbAdd
        [DtmFunctionAttribute("PictureGeneratorPbAddValue")]
        public static string PictureGeneratorPbAddValue(InstanceVariables instData, DtmContext context)
        {
            string retValue = "PgPS_ADDPA_x2xxx.png";
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(context.DeviceTypeId);

            // Measuring types other than the pressure types and flex keep the PS default.
            switch (subDevice.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barRel: //Pressure sensors use different picture
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    retValue = "PgBR_ADDPA_x2xxx.png";
                    break;

                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // Only flex device number "67" gets its own picture. Other flex devices keep
                    // "PgPS_ADDPA_x2xxx.png".
                    if (subDevice.DeviceTypeNo == "67")
                        retValue = "PgFX_ADDPA_32067.png";
                    break;

                default:
                    break;
            }

            return retValue;

        }

        //Prozesshook: Bild für Probenlänge_Sonde generieren
        [DtmFunctionAttribute("PictureGeneratorProbeLenFlexP3")]
        public static string PictureGeneratorProbeLenFlexP3(InstanceVariables instData)
        {
            // Standard-Rückgabewert
            string p3ImageName = "PgFX_Dichtflaeche_3x08x_Stab.png";

            if (instData != null)
            {
                // ProbeFlex_Type is bucketed by hundreds. Example: 150 gives Seil and 250 gives
                // Koax, while 300 or -1 keep the default.
                int sensorTyp = instData.GetVariable("ProbeFlex_Type").ValueInt;

                // The range results begin with "PgFx" while the default begins with "PgFX", so
                // type 50 and a null instData give names that differ only in letter case.
                if ((sensorTyp >= 0) && (sensorTyp <= 99))
                    p3ImageName = "PgFx_Dichtflaeche_3x08x_Stab.png";

                if ((sensorTyp >= 100) && (sensorTyp <= 199))
                    p3ImageName = "PgFx_Dichtflaeche_3x08x_Seil.png";

                if ((sensorTyp >= 200) && (sensorTyp <= 299))
                    p3ImageName = "PgFx_Dichtflaeche_3x08x_Koax.png";
            }

            return p3ImageName;
        }

        #endregion


        #region - Image list generators for DTM - MeasurementProcessor

        // Bildliste für 'gemessenes Triggersignal generieren'
        [DtmFunctionAttribute("PictureGeneratorMeasuredTrigger")]
        public static string PictureGeneratorMeasuredTrigger(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            // Mode 1 always shows the exceedance picture. Otherwise, source block 16 shows the
            // accumulator state, and every other block shows the shortfall picture.
            if (instData.GetVariable("MbModeSel", "MB", blockNo).ValueInt == 1)
                return "PgMET6xx_Messwertueberschreitung.png";
            else
            {
                // MbSourceBlock is only read when the mode is not 1, so for mode 1 it need not
                // exist. Example: mode 0 with source block 16 gives the accumulator picture.
                if (instData.GetVariable("MbSourceBlock", "MB", blockNo).ValueInt == 16)
                    return "PgPMOBILE2_AccuState.png";
                
                return "PgMET6xx_Messwertunterschreitung.png";
            }
        }

        // Bildliste für Fluidmodus Sichtbarkeit  generieren
        [DtmFunctionAttribute("PictureGeneratorAccuStateVis")]
        public static string PictureGeneratorAccuStateVis(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            // Returns the accumulator-state picture unconditionally, the same name
            // PictureGeneratorMeasuredTrigger gives for source block 16.
            return "PgPMOBILE2_AccuState.png";
        }

        // Bildliste für Seite Abgleich Fluss generieren
        [DtmFunctionAttribute("PictureGeneratorProTracAdj")]
        public static string PictureGeneratorProTracAdj(InstanceVariables instData)
        {
            // Standard-Einstellungen
            string retProTrac = "PgPRO_ADJ_Level.png";

            // fiberExtension is appended to most names as returned by
            // GetStandardPicExtFromDevType. referenceBackgroundString receives it only when it
            // equals "_Fiber".
            string fiberExtension = "";
            string referenceBackgroundString = "";



            // SubDeviceType is read without a null check on instData, so instData must be present.
            // Only DeviceTypeNo of the parsed id is used.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            // Bestimmte Image Referenz auf Hintergrundstrahlung für Fiber Geräte generieren
            ProTracFunctions protFct = new ProTracFunctions();
            fiberExtension = protFct.GetStandardPicExtFromDevType(subDevice.DeviceTypeNo);


            // Weigh-scale pictures take the extension only when it is exactly "_Fiber". Any other
            // extension is dropped for them.
            if (fiberExtension == "_Fiber")
                referenceBackgroundString = fiberExtension;


            // Applications not listed, such as 0 or 11, keep "PgPRO_ADJ_Level.png". Only level,
            // weigh scale and point level use "ADJ" names here; the other applications use "APP"
            // names.
            switch (instData.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 1: // Level
                    // Device types 202, 211 and 206 always use the plain level and summation-slave
                    // names, without an extension.
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "202":
                        case "211":
                        case "206":
                            retProTrac = "PgPRO_ADJ_Level.png";
                            break;
                        default:
                            // Example: an extension of "_Fiber" gives "PgPRO_ADJ_Level_Fiber.png",
                            // and an empty extension gives the plain level name.
                            retProTrac = "PgPRO_ADJ_Level" + fiberExtension + ".png";
                            break;
                    }
                    break;

                case 2: // Density
                    retProTrac = "PgPRO_APP_Density" + fiberExtension + ".png";
                    break;
                case 4: // MassFlow
                    retProTrac = "PgPRO_APP_MassFlow" + fiberExtension + ".png";
                    break;

                // Example: an extension other than "_Fiber" gives "PgPRO_ADJ_WeighScale.png",
                // because only referenceBackgroundString is appended here.
                case 5: // Weigh Scale
                    retProTrac = "PgPRO_ADJ_WeighScale" + referenceBackgroundString + ".png";
                    break;

                case 8: // Standard-Slave
                    retProTrac = "PgPRO_APP_StdSlave" + fiberExtension + ".png";
                    break;

                case 3: // PointLevel

                    retProTrac = "PgPRO_ADJ_PointLevel" + fiberExtension + ".png";
                    break;
                // Summation slave makes the same device exception as level: 202, 211 and 206 drop
                // the extension.
                case 6: // Summation-Slave
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "202":
                        case "211":
                        case "206":
                            retProTrac = "PgPRO_APP_SummSlave.png";
                            break;
                        default:
                            retProTrac = "PgPRO_APP_SummSlave" + fiberExtension + ".png";
                            break;
                    }
                    break;
                case 9: // VaporComp
                    retProTrac = "PgPRO_APP_VaporComp" + fiberExtension + ".png";
                    break;
                case 10: // Weigh Scale & Summation Slave
                    retProTrac = "PgPRO_APP_WeighScale_SummSlave" + referenceBackgroundString + ".png";
                    break;
                case 7: // Xray
                    retProTrac = "PgPRO_APP_XRay" + fiberExtension + ".png";
                    break;
            }

            return retProTrac;
        }

        /// <summary>
        /// "None" returns an empty name. Every other picture type returns null, leaving the choice
        /// to the caller.
        /// </summary>
        [DtmFunctionAttribute("ProtracLinearisationCurve")]
        public static string ProtracLinearisationCurve(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // The string is compared exactly, so "none" in lower case returns null.
            if (pictureType == "None")
                return String.Empty;

            return null;
        }

        /// <summary>
        /// Same contract as ProtracLinearisationCurve: an empty name for "None" and null for every
        /// other pictureType.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorTracLin")]
        public static string PictureGeneratorTracLin(InstanceVariables instData, DtmContext context, string pictureType)
        {
            if (pictureType == "None")
                return String.Empty;

            return null;
        }

        /// <summary>
        /// A third generator with the same contract, registered under its own function name.
        /// </summary>
        [DtmFunctionAttribute("DynamicLinearisationCurve")]
        public static string DynamicLinearisationCurve(InstanceVariables instData, DtmContext context, string pictureType)
        {
            if (pictureType == "None")
                return String.Empty;

            return null;
        }


        /// <summary>
        /// Point adjustment picture. It is assembled as "PgPRO_ADJ_" + base + "Point" + extension,
        /// for example "PgPRO_ADJ_PointLevel_1Point.png" when the extension is empty.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorProTracAdjPoint")]
        public static string PictureGeneratorProTracAdjPoint(InstanceVariables instData)
        {
            string retProTrac = "";
            string pointBasePicture = "";

            // Example: application 3 with PointLevelAdjustMode 1 and extension "_Fiber" gives
            // "PgPRO_ADJ_PointLevel_2Point_Fiber.png".
            switch (instData.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 8: //Standard-Slave
                    pointBasePicture = "StdSlave_";
                    // Adjust mode 1 selects variant 2, and any other value selects variant 1.
                    if (instData.GetVariable("PointLevelAdjustMode").ValueInt == 1)
                        pointBasePicture += "2";
                    else
                        pointBasePicture += "1";
                    break;

                case 3: //PointLevel
                    pointBasePicture = "PointLevel_";
                    if (instData.GetVariable("PointLevelAdjustMode").ValueInt == 1)
                        pointBasePicture += "2";
                    else
                        pointBasePicture += "1";
                    break;

                case 7: // Xray
                    pointBasePicture = "XRAY_";
                    // For X-ray both branches append "2", so XRayAdjustMode does not change the
                    // name.
                    if (instData.GetVariable("XRayAdjustMode").ValueInt == 1)
                        pointBasePicture += "2";
                    else
                        pointBasePicture += "2";
                    break;
            }

            // SubDeviceType is read after the switch, and only its DeviceTypeNo is used to pick
            // the extension.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            ProTracFunctions protFct = new ProTracFunctions();
            string ext = protFct.GetStandardPicExtFromDevType(subDevice.DeviceTypeNo);
            // An application other than 8, 3 or 7 leaves the base empty and gives
            // "PgPRO_ADJ_Point" + extension + ".png".
            retProTrac = "PgPRO_ADJ_" + pointBasePicture + "Point" + ext + ".png";
            
            return retProTrac;
        }

        /// <summary>
        /// Alias that shares the picture of PictureGeneratorProTracApplication.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorProTracApp")]
        public static string PictureGeneratorProTracApp(InstanceVariables instData, DtmContext context, string selectedItem)
        {
            return PictureGeneratorProTracApplication(instData, context, selectedItem);
        }

        // Bildliste für Seite Anwendung_Fluss generieren
        [DtmFunctionAttribute("PictureGeneratorProTracApplication")]
        public static string PictureGeneratorProTracApplication(InstanceVariables instData, DtmContext context, string selectedItem)
        {
            // Standard-Einstellungen
            string appProTrac = "PgPRO_APP_Level.png";
            // comprBits collects one '0' or '1' character per option. Order and length depend on
            // the application, and the finished string is matched against literal patterns.
            string comprBits = "";
            string fiberExtension = "";


            // instData must be non-null, because SubDeviceType is read before selectedItem is
            // looked at.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            // Example: selectedItem "4" selects mass flow without reading ApplicationTypeSel. A
            // null selectedItem makes TryParse fail, so the stored value decides.
            double selectedValue;

            // A numeric selectedItem, parsed in the invariant culture, takes precedence. If it
            // does not parse, the stored ApplicationTypeSel is used. A value with a fraction is
            // truncated by the int cast below.
            if (!double.TryParse(selectedItem, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out selectedValue))
            {
                selectedValue = instData.GetVariable("ApplicationTypeSel").ValueInt;
            }

            // Parameter Argumentenliste erzeugen
            ProTracFunctions protFct = new ProTracFunctions();
            // The "J" version checks use dmP3.Variables, while the "H" check for moisture and all
            // option reads use instData directly.
            DtmMethodArgument dmP3 = new DtmMethodArgument(instData, context, null);

            // Bestimmte Image Referenz auf Hintergrundstrahlung für Fiber Geräte generieren
            fiberExtension = protFct.GetStandardPicExtFromDevType(subDevice.DeviceTypeNo);

            // Applications other than 1 to 10 keep the level default without extension. The cast
            // truncates toward zero, so "-0.5" becomes 0 and also keeps the default.
            switch ((int)selectedValue)
            {

                case 1: // Level
                    appProTrac = "PgPRO_APP_Level.png";
                    // Flag order for level: norm compensation, X-ray, vapour, auto-standardise,
                    // summation. Norm compensation counts only for version "J", and before that it
                    // is always "0". Example: X-ray plus summation gives "01001".
                    if (protFct.IsCompatibleVersion("J", dmP3.Variables))
                    {
                        // Example for level: norm 1 on a version "J" device, X-ray 0, vapour 1,
                        // auto-standardise 0 and summation 1 give "10101" and
                        // "PgPRO_APP_Level_SummVaporNorm" plus the extension.
                        if (instData.GetVariable("OptNormCompensation").ValueInt != 0)
                            comprBits = "1";
                        else
                            comprBits = "0";
                    }
                    else
                    {
                        comprBits = "0";
                    }

                    if (instData.GetVariable("OptXRay").ValueInt != 0)
                        comprBits += "1";
                    else
                        comprBits += "0";

                    if (instData.GetVariable("OptVaporcomp").ValueInt != 0)
                        comprBits += "1";
                    else
                        comprBits += "0";

                    // Auto-standardisation counts when either the digital input or the option is
                    // set.
                    if ((instData.GetVariable("InpAutostandardizeDig").ValueInt != 0) || (instData.GetVariable("OptAutostandardize").ValueInt != 0))
                        comprBits += "1";
                    else
                        comprBits += "0";

                    if (instData.GetVariable("OptSummation").ValueInt != 0)
                        comprBits += "1";
                    else
                        comprBits += "0";

                    // Device types 202, 211 and 206 drop the extension for every level picture.
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "202":
                        case "211":
                        case "206":
                            fiberExtension = "";
                            break;
                    }

                    // The string always has exactly five characters, so each of the 32
                    // combinations hits one case. Some combinations deliberately share a name,
                    // such as "10010" and "00010".
                    switch (comprBits)
                    {
                        case "00000":
                            appProTrac = "PgPRO_APP_Level" + fiberExtension + ".png";
                            break;
                        case "00001":
                            appProTrac = "PgPRO_APP_Level_Summ" + fiberExtension + ".png";
                            break;
                        case "00010":
                            appProTrac = "PgPRO_APP_Level_Std" + fiberExtension + ".png";
                            break;
                        case "00011":
                            appProTrac = "PgPRO_APP_Level_SummStd" + fiberExtension + ".png";
                            break;
                        case "00100":
                            appProTrac = "PgPRO_APP_Level_Vapor" + fiberExtension + ".png";
                            break;
                        case "00101":
                            appProTrac = "PgPRO_APP_Level_SummVapor" + fiberExtension + ".png";
                            break;
                        case "00110":
                            appProTrac = "PgPRO_APP_Level_StdVapor" + fiberExtension + ".png";
                            break;
                        case "00111":
                            appProTrac = "PgPRO_APP_Level_SummStdVapor" + fiberExtension + ".png";
                            break;
                        case "01000":
                            appProTrac = "PgPRO_APP_Level_XRay" + fiberExtension + ".png";
                            break;
                        case "01001":
                            appProTrac = "PgPRO_APP_Level_SummXRay" + fiberExtension + ".png";
                            break;
                        case "01010":
                            appProTrac = "PgPRO_APP_Level_StdXRay" + fiberExtension + ".png";
                            break;
                        case "01011":
                            appProTrac = "PgPRO_APP_Level_SummStdXRay" + fiberExtension + ".png";
                            break;
                        case "01100":
                            appProTrac = "PgPRO_APP_Level_VaporXRay" + fiberExtension + ".png";
                            break;
                        case "01101":
                            appProTrac = "PgPRO_APP_Level_SummVaporXRay" + fiberExtension + ".png";
                            break;
                        case "01110":
                            appProTrac = "PgPRO_APP_Level_StdVaporXRay" + fiberExtension + ".png";
                            break;
                        case "01111":
                            appProTrac = "PgPRO_APP_Level_SummStdVaporXRay" + fiberExtension + ".png";
                            break;
                        case "10000":
                            appProTrac = "PgPRO_APP_LevelNorm" + fiberExtension + ".png";
                            break;
                        case "10001":
                            appProTrac = "PgPRO_APP_Level_SummNorm" + fiberExtension + ".png";
                            break;
                        case "10010":
                            appProTrac = "PgPRO_APP_Level_Std" + fiberExtension + ".png";
                            break;
                        case "10011":
                            appProTrac = "PgPRO_APP_Level_SummStdNorm" + fiberExtension + ".png";
                            break;
                        case "10100":
                            appProTrac = "PgPRO_APP_Level_VaporNorm" + fiberExtension + ".png";
                            break;
                        case "10101":
                            appProTrac = "PgPRO_APP_Level_SummVaporNorm" + fiberExtension + ".png";
                            break;
                        case "10110":
                            appProTrac = "PgPRO_APP_Level_StdVapor" + fiberExtension + ".png";
                            break;
                        case "10111":
                            appProTrac = "PgPRO_APP_Level_SummStdVaporNorm" + fiberExtension + ".png";
                            break;
                        case "11000":
                            appProTrac = "PgPRO_APP_Level_XRayNorm" + fiberExtension + ".png";
                            break;
                        case "11001":
                            appProTrac = "PgPRO_APP_Level_SummXRayNorm" + fiberExtension + ".png";
                            break;
                        case "11010":
                            appProTrac = "PgPRO_APP_Level_StdXRayNorm" + fiberExtension + ".png";
                            break;
                        case "11011":
                            appProTrac = "PgPRO_APP_Level_SummStdXRayNorm" + fiberExtension + ".png";
                            break;
                        case "11100":
                            appProTrac = "PgPRO_APP_Level_VaporXRayNorm" + fiberExtension + ".png";
                            break;
                        case "11101":
                            appProTrac = "PgPRO_APP_Level_SummVaporXRayNorm" + fiberExtension + ".png";
                            break;
                        case "11110":
                            appProTrac = "PgPRO_APP_Level_StdVaporXRayNorm" + fiberExtension + ".png";
                            break;
                        case "11111":
                            appProTrac = "PgPRO_APP_Level_SummStdVaporXRayNorm" + fiberExtension + ".png";
                            break;
                    }
                    break;

                case 2: // Density
                    // Flag order for density: norm compensation, standardise, X-ray, temperature,
                    // giving four characters. Example: "0101" is standardise plus temperature.
                    if (protFct.IsCompatibleVersion("J", dmP3.Variables))
                    {
                        // Density places standardise before X-ray, the reverse of level. Example:
                        // norm 0, standardise 1, X-ray 1 and temperature 0 give "0110" and
                        // DensityXRayStd.
                        if (instData.GetVariable("OptNormCompensation").ValueInt != 0)
                            comprBits = "1";
                        else
                            comprBits = "0";
                    }
                    else
                    {
                        comprBits = "0";
                    }

                    if ((instData.GetVariable("InpAutostandardizeDig").ValueInt != 0) || (instData.GetVariable("OptAutostandardize").ValueInt != 0))
                        comprBits += "1";
                    else
                        comprBits += "0";

                    if (instData.GetVariable("OptXRay").ValueInt != 0)
                        comprBits += "1";
                    else
                        comprBits += "0";

                    if (instData.GetVariable("OptTempcomp").ValueInt != 0)
                        comprBits += "1";
                    else
                        comprBits += "0";

                    // All 16 four-character patterns are listed, so density always replaces the
                    // level default.
                    switch (comprBits)
                    {
                        case "0000":
                            appProTrac = "PgPRO_APP_Density" + fiberExtension + ".png";
                            break;
                        case "0001":
                            appProTrac = "PgPRO_APP_DensityTemp" + fiberExtension + ".png";
                            break;
                        case "0010":
                            appProTrac = "PgPRO_APP_DensityXRay" + fiberExtension + ".png";
                            break;
                        case "0011":
                            appProTrac = "PgPRO_APP_DensityXRayTemp" + fiberExtension + ".png";
                            break;
                        case "0100":
                            appProTrac = "PgPRO_APP_DensityStd" + fiberExtension + ".png";
                            break;
                        case "0101":
                            appProTrac = "PgPRO_APP_DensityTempStd" + fiberExtension + ".png";
                            break;
                        case "0110":
                            appProTrac = "PgPRO_APP_DensityXRayStd" + fiberExtension + ".png";
                            break;
                        case "0111":
                            appProTrac = "PgPRO_APP_DensityXRayTempStd" + fiberExtension + ".png";
                            break;
                        case "1000":
                            appProTrac = "PgPRO_APP_DensityNorm" + fiberExtension + ".png";
                            break;
                        case "1001":
                            appProTrac = "PgPRO_APP_DensityTempNorm" + fiberExtension + ".png";
                            break;
                        case "1010":
                            appProTrac = "PgPRO_APP_DensityXRayNorm" + fiberExtension + ".png";
                            break;
                        case "1011":
                            appProTrac = "PgPRO_APP_DensityXRayTempNorm" + fiberExtension + ".png";
                            break;
                        case "1100":
                            appProTrac = "PgPRO_APP_DensityStdNorm" + fiberExtension + ".png";
                            break;
                        case "1101":
                            appProTrac = "PgPRO_APP_DensityTempStdNorm" + fiberExtension + ".png";
                            break;
                        case "1110":
                            appProTrac = "PgPRO_APP_DensityXRayStdNorm" + fiberExtension + ".png";
                            break;
                        case "1111":
                            appProTrac = "PgPRO_APP_DensityXRayTempStdNorm" + fiberExtension + ".png";
                            break;
                    }
                    break;

                case 4: // MassFlow

                    // Flag order for mass flow: standardise, X-ray, temperature, giving three
                    // characters.
                    if ((instData.GetVariable("InpAutostandardizeDig").ValueInt != 0) || (instData.GetVariable("OptAutostandardize").ValueInt != 0))
                        comprBits = "1";
                    else
                        comprBits = "0";

                    if (instData.GetVariable("OptXRay").ValueInt != 0)
                        comprBits += "1";
                    else
                        comprBits += "0";

                    if (instData.GetVariable("OptTempcomp").ValueInt != 0)
                        comprBits += "1";
                    else
                        comprBits += "0";

                    // Mass flow has no norm flag and uses three characters. Example: standardise
                    // 1, X-ray 0 and temperature 1 give "101" and MassFlow_TempStd. All eight
                    // patterns are listed.
                    switch (comprBits)
                    {
                        case "000":
                            appProTrac = "PgPRO_APP_MassFlow" + fiberExtension + ".png";
                            break;
                        case "001":
                            appProTrac = "PgPRO_APP_MassFlow_Temp" + fiberExtension + ".png";
                            break;
                        case "010":
                            appProTrac = "PgPRO_APP_MassFlow_XRay" + fiberExtension + ".png";
                            break;
                        case "011":
                            appProTrac = "PgPRO_APP_MassFlow_XRayTemp" + fiberExtension + ".png";
                            break;
                        case "100":
                            appProTrac = "PgPRO_APP_MassFlowStd" + fiberExtension + ".png";
                            break;
                        case "101":
                            appProTrac = "PgPRO_APP_MassFlow_TempStd" + fiberExtension + ".png";
                            break;
                        case "110":
                            appProTrac = "PgPRO_APP_MassFlow_XRayStd" + fiberExtension + ".png";
                            break;
                        case "111":
                            appProTrac = "PgPRO_APP_MassFlow_XRayTempStd" + fiberExtension + ".png";
                            break;
                    }
                    break;

                case 5: // Weigh Scale
                    appProTrac = "PgPRO_APP_WeighScale.png";
                    // Weigh scale ignores the standard extension and uses "_Fiber" only for device
                    // types 200, 201, 222 and 223.
                    fiberExtension = "";

                    // Devices 200, 201, 222 and 223 get "_Fiber". All others drop the extension
                    // for weigh scale.
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            fiberExtension = "_Fiber";
                            break;
                    }

                    // Flag order for weigh scale: norm, X-ray, summation, moisture. Moisture
                    // counts only for version "H" on a non-SIL device, and is "0" otherwise.
                    if (protFct.IsCompatibleVersion("J", dmP3.Variables))
                    {
                        if (instData.GetVariable("OptNormCompensation").ValueInt != 0)
                            comprBits = "1";
                        else
                            comprBits = "0";
                    }
                    else
                    {
                        comprBits = "0";
                    }

                    if (instData.GetVariable("OptXRay").ValueInt != 0)
                        comprBits += "1";
                    else
                        comprBits += "0";

                    if (instData.GetVariable("OptSummation").ValueInt != 0)
                        comprBits += "1";
                    else
                        comprBits += "0";

                    // The && means IsNotSIL is only called when the device is compatible with
                    // version "H". Example: norm 0, X-ray 1, summation 0 and moisture 1 on such a
                    // device give "0101" and WeighScale_XRay_Moisture.
                    if (protFct.IsCompatibleVersion("H", instData) && protFct.IsNotSIL(dmP3))
                    {
                        if (instData.GetVariable("OptMoistcomp").ValueInt != 0)
                            comprBits += "1";
                        else
                            comprBits += "0";
                    }
                    else
                    {
                        comprBits += "0";
                    }

                    // All 16 patterns are listed, so the initial weigh-scale name is always
                    // replaced, possibly by one with the "_Fiber" extension.
                    switch (comprBits)
                    {
                        case "0000":
                            appProTrac = "PgPRO_APP_WeighScale" + fiberExtension + ".png";
                            break;
                        case "0001":
                            appProTrac = "PgPRO_APP_WeighScale_Moisture" + fiberExtension + ".png";
                            break;
                        case "0010":
                            appProTrac = "PgPRO_APP_WeighScale_Summ" + fiberExtension + ".png";
                            break;
                        case "0011":
                            appProTrac = "PgPRO_APP_WeighScale_Summ_Moisture" + fiberExtension + ".png";
                            break;
                        case "0100":
                            appProTrac = "PgPRO_APP_WeighScale_XRay" + fiberExtension + ".png";
                            break;
                        case "0101":
                            appProTrac = "PgPRO_APP_WeighScale_XRay_Moisture" + fiberExtension + ".png";
                            break;
                        case "0110":
                            appProTrac = "PgPRO_APP_WeighScale_SummXRay" + fiberExtension + ".png";
                            break;
                        case "0111":
                            appProTrac = "PgPRO_APP_WeighScale_SummXRay_Moisture" + fiberExtension + ".png";
                            break;
                        case "1000":
                            appProTrac = "PgPRO_APP_WeighScaleNorm" + fiberExtension + ".png";
                            break;
                        case "1001":
                            appProTrac = "PgPRO_APP_WeighScale_MoistureNorm" + fiberExtension + ".png";
                            break;
                        case "1010":
                            appProTrac = "PgPRO_APP_WeighScale_Summ_Norm" + fiberExtension + ".png";
                            break;
                        case "1011":
                            appProTrac = "PgPRO_APP_WeighScale_Summ_MoistureNorm" + fiberExtension + ".png";
                            break;
                        case "1100":
                            appProTrac = "PgPRO_APP_WeighScale_XRayNorm" + fiberExtension + ".png";
                            break;
                        case "1101":
                            appProTrac = "PgPRO_APP_WeighScale_XRay_MoistureNorm" + fiberExtension + ".png";
                            break;
                        case "1110":
                            appProTrac = "PgPRO_APP_WeighScale_SummXRayNorm" + fiberExtension + ".png";
                            break;
                        case "1111":
                            appProTrac = "PgPRO_APP_WeighScale_SummXRay_MoistureNorm" + fiberExtension + ".png";
                            break;
                    }

                    break;

                case 3: // PointLevel
                    // Example: X-ray enabled with extension "_Fiber" gives
                    // "PgPRO_APP_PointLevel_Xray_Fiber.png". These names spell "Xray", while the
                    // level names spell "XRay".
                    if (instData.GetVariable("OptXRay").ValueInt != 0)
                        comprBits = "1";
                    else
                        comprBits = "0";

                    // Point level only looks at the X-ray option.
                    if (comprBits == "1")
                        appProTrac = "PgPRO_APP_PointLevel_Xray" + fiberExtension + ".png";
                    else
                        appProTrac = "PgPRO_APP_PointLevel" + fiberExtension + ".png";

                    break;

                // Standard slave uses the standard extension and checks no options.
                case 8: // Standard-Slave
                    appProTrac = "PgPRO_APP_StdSlave" + fiberExtension + ".png";
                    break;

                case 6: // Summation-Slave

                    // Summation slave adds the "Std" variant when standardisation is active.
                    // Device types 202, 211 and 206 use names without an extension.
                    if ((instData.GetVariable("InpAutostandardizeDig").ValueInt != 0) || (instData.GetVariable("OptAutostandardize").ValueInt != 0))
                        comprBits = "1";
                    else
                        comprBits = "0";

                    // Example: device "206" with auto-standardise active gives
                    // "PgPRO_APP_SummSlaveStd.png", and device "200" gives SummSlaveStd plus that
                    // device's standard extension.
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "202":
                        case "211":
                        case "206":
                            if (comprBits == "1")
                                appProTrac = "PgPRO_APP_SummSlaveStd.png";
                            else
                                appProTrac = "PgPRO_APP_SummSlave.png";
                            break;
                        default:
                            if (comprBits == "1")
                                appProTrac = "PgPRO_APP_SummSlaveStd" + fiberExtension + ".png";
                            else
                                appProTrac = "PgPRO_APP_SummSlave" + fiberExtension + ".png";
                            break;
                    }
                    break;

                case 9: // VaporComp
                    appProTrac = "PgPRO_APP_VaporComp" + fiberExtension + ".png";
                    break;

                case 10: // Weigh Scale & Summation Slav
                    // Weigh scale with summation slave uses the same fiber rule as weigh scale.
                    fiberExtension = "";

                    // Same fiber device list as weigh scale.
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            fiberExtension = "_Fiber";
                            break;
                    }
                    appProTrac = "PgPRO_APP_WeighScale_SummSlave" + fiberExtension + ".png";
                    break;

                case 7: // Xray
                    appProTrac = "PgPRO_APP_XRay" + fiberExtension + ".png";
                    break;
            }

            return appProTrac;
        }


        // Bildliste für Seite Istwertkorrektur_Fluss generieren
        [DtmFunctionAttribute("PictureGeneratorProTracAutoStandardization")]
        public static string PictureGeneratorProTracAutoStandardization(InstanceVariables instData)
        {
            // Standard-Einstellungen
            string retProTrac = "PgPRO_Hintergrundstrahlung_Level_ST31.png";

            // vSensorSupport is a fixed device suffix from the table below, not the extension from
            // GetStandardPicExtFromDevType.
            string vSensorSupport = "";


            // instData must be non-null. Only DeviceTypeNo of the parsed SubDeviceType is used.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            // Parameter Argumentenliste erzeugen
            ProTracFunctions protFct = new ProTracFunctions();

            // Bestimmte Image Referenz auf Hintergrundstrahlung für Fiber Geräte generieren
            switch (subDevice.DeviceTypeNo)
            {
                case "202":
                case "211":
                    vSensorSupport = "_ST31";
                    break;

                case "203":
                case "210":
                    vSensorSupport = "_MT31";
                    break;

                // Device 206 is grouped with _MT32 here, while the background-radiation level
                // table gives it _ST31.
                case "197":
                case "196":
                case "204":
                case "209":
                case "206":
                    vSensorSupport = "_MT32";
                    break;

                case "200":
                case "223":
                case "201":
                case "222":
                    vSensorSupport = "_FT31";
                    break;

                // Unlisted devices fall back to _MT31, so every handled application gets a
                // suffixed name.
                default:
                    vSensorSupport = "_MT31";
                    break;
            }

            // Applications other than 1, 2, 4 and 6 keep the background-radiation default, whose
            // "_ST31" does not follow the device table. Example: device "200" with application 1
            // gives "PgPRO_Istwertkorrektur_automatisch_FT31.png".
            switch (instData.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 1: // Level
                    retProTrac = "PgPRO_Istwertkorrektur_automatisch" + vSensorSupport + ".png";
                    break;

                case 2: // Density
                    retProTrac = "PgPRO_Istwertkorrektur_Density_automatisch" + vSensorSupport + ".png";
                    break;

                case 4: // MassFlow
                    retProTrac = "PgPRO_Istwertkorrektur_MassFlow_automatisch" + vSensorSupport + ".png";
                    break;

                // Summation slave shares the density picture name.
                case 6: // Summation-Slave
                    retProTrac = "PgPRO_Istwertkorrektur_Density_automatisch" + vSensorSupport + ".png";
                    break;
            }

            return retProTrac;
        }


        // Bildliste für Seite Abgleich_Hintergrundstrahlung generieren
        [DtmFunctionAttribute("PictureGeneratorProTracBackgroundR")]
        public static string PictureGeneratorProTracBackgroundR(InstanceVariables instData)
        {
            // Standard-Einstellungen
            string retProTrac = "PgPRO_Hintergrundstrahlung_Level_ST31.png";

            string vSensorSupport = "";


            // instData must be non-null. The parsed id only supplies DeviceTypeNo for the tables
            // below.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            // Parameter Argumentenliste erzeugen
            ProTracFunctions protFct = new ProTracFunctions();

            // Background-radiation picture. Each application has its own device-to-suffix table,
            // and the same device may get different suffixes in different applications. An
            // unlisted device gets an empty suffix, for example
            // "PgPRO_Hintergrundstrahlung_Level.png".
            switch (instData.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 1: // Level
                    // Example: device "206" gives "_ST31" and device "200" gives "_Fiber" for
                    // level.
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "202":
                        case "211":
                        case "206":
                            vSensorSupport = "_ST31";
                            break;

                        case "203":
                        case "210":
                            vSensorSupport = "_MT31";
                            break;

                        case "197":
                        case "196":
                        case "204":
                        case "209":
                            vSensorSupport = "_MT32";
                            break;

                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            vSensorSupport = "_Fiber";
                            break;
                    }
                    retProTrac = "PgPRO_Hintergrundstrahlung_Level" + vSensorSupport + ".png";
                    break;

                case 2: // Density
                    // Density, standard slave and vapour compensation take the suffix from
                    // GetStandardPicExtFromDevType instead of a table.
                    vSensorSupport = protFct.GetStandardPicExtFromDevType(subDevice.DeviceTypeNo);
                    retProTrac = "PgPRO_Hintergrundstrahlung_Density" + vSensorSupport + ".png";
                    break;

                case 3: // PointLevel
                    // The point-level table differs from level: 196 and 197 get "_PT31", and 202,
                    // 211 and 206 move to "_MT32".
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "203":
                        case "210":
                            vSensorSupport = "_MT31";
                            break;

                        case "197":
                        case "196":
                            vSensorSupport = "_PT31";
                            break;

                        case "202":
                        case "211":
                        case "204":
                        case "209":
                        case "206":
                            vSensorSupport = "_MT32";
                            break;

                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            vSensorSupport = "_Fiber";
                            break;
                    }
                    retProTrac = "PgPRO_Hintergrundstrahlung_PointLevel" + vSensorSupport + ".png";
                    break;

                case 4: // MassFlow
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "203":
                        case "210":
                            vSensorSupport = "_MT31";
                            break;

                        case "197":
                        case "196":
                        case "202":
                        case "211":
                        case "204":
                        case "209":
                        case "206":
                            vSensorSupport = "_MT32";
                            break;

                        // Fiber devices get "_MT33" for mass flow instead of "_Fiber".
                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            vSensorSupport = "_MT33";
                            break;
                    }
                    retProTrac = "PgPRO_Hintergrundstrahlung_MassFlow" + vSensorSupport + ".png";
                    break;

                case 8: // Standard-Slave
                    vSensorSupport = protFct.GetStandardPicExtFromDevType(subDevice.DeviceTypeNo);
                    retProTrac = "PgPRO_Hintergrundstrahlung_StdSlave" + vSensorSupport + ".png";
                    break;

                case 5: // Weigh Scale
                    vSensorSupport = "";

                    switch (subDevice.DeviceTypeNo)
                    {
                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            vSensorSupport = "_Fiber";
                            break;
                    }
                    retProTrac = "PgPRO_Hintergrundstrahlung_WeighScale" + vSensorSupport + ".png";
                    break;

                case 6: // Summation-Slave
                    vSensorSupport = "";

                    // Every listed non-fiber device gets "_ST31" for summation slave. Device
                    // "203", for example, gets "_MT31" under level.
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "202":
                        case "211":
                        case "206":
                        case "203":
                        case "210":
                        case "197":
                        case "196":
                        case "204":
                        case "209":
                            vSensorSupport = "_ST31";
                            break;

                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            vSensorSupport = "_Fiber";
                            break;
                    }
                    retProTrac = "PgPRO_Hintergrundstrahlung_SummSlave" + vSensorSupport + ".png";
                    break;

                case 9: // VaporComp
                    vSensorSupport = protFct.GetStandardPicExtFromDevType(subDevice.DeviceTypeNo);
                    retProTrac = "PgPRO_Hintergrundstrahlung_VaporComp" + vSensorSupport + ".png";
                    break;

                case 10: // Weigh Scale & Summation Slav
                    vSensorSupport = "";

                    switch (subDevice.DeviceTypeNo)
                    {
                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            vSensorSupport = "_Fiber";
                            break;
                    }
                    retProTrac = "PgPRO_Hintergrundstrahlung_WeighScale_SummSlave" + vSensorSupport + ".png";
                    break;
            }

            // An application outside the listed values keeps the level _ST31 default.
            return retProTrac;
        }


        // Bildliste für Seite Abgleich_Nullrate generieren
        [DtmFunctionAttribute("PictureGeneratorProTracNullRate")]
        public static string PictureGeneratorProTracNullRate(InstanceVariables instData)
        {
            // Standard-Einstellungen
            string retProTrac = "PgPRO_ZeroRate_WeighScale.png";
            string vSensorSupport = "";


            // instData must be non-null. Only the device number is used; no application variable
            // is read.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            switch (subDevice.DeviceTypeNo)
            {
                case "200":
                case "223":
                case "201":
                case "222":
                    vSensorSupport = "_Fiber";
                    break;
            }
            // The default is always overwritten. Unlisted devices get
            // "PgPRO_ZeroRate_WeighScale.png", and the fiber devices get
            // "PgPRO_ZeroRate_WeighScale_Fiber.png".
            retProTrac = "PgPRO_ZeroRate_WeighScale" + vSensorSupport + ".png";

            return retProTrac;
        }


        // Bildliste für Seite Anwendung_Slave_Masse_Fluss generieren
        [DtmFunctionAttribute("PictureGeneratorProTracSensorSelection")]
        public static string PictureGeneratorProTracSensorSelection(InstanceVariables instData, string selectedItem)
        {
            // SubDeviceType is parsed before selectedItem is checked, so instData must be non-null
            // even for an unknown item.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            string vSensorSupport = "";
            string retProTrac = "";

            // selectedItem is matched exactly. A null or unknown item returns the empty string,
            // because retProTrac starts empty and there is no default branch.
            switch (selectedItem)
            {
                case "xRayAlarm":
                    ProTracFunctions xrayFct = new ProTracFunctions();
                    // Example: an extension of "_Fiber" gives "PgPRO_ADJ_XRay_Fiber.png".
                    vSensorSupport = xrayFct.GetStandardPicExtFromDevType(subDevice.DeviceTypeNo);
                    retProTrac = "PgPRO_ADJ_XRay" + vSensorSupport + ".png";
                    break;

                case "vaporCompensation":
                    // Vapour compensation always uses the "_MT31" suffix, whatever the device
                    // type.
                    vSensorSupport = "_MT31";
                    retProTrac = "PgPRO_APP_VaporComp" + vSensorSupport + ".png";
                    break;

                case "stdSlave":
                    // In "stdSlave", device types 206 and unlisted types get an empty suffix.
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "203":
                        case "210":
                            vSensorSupport = "_MT31";
                            break;

                        case "204":
                        case "209":
                        case "197":
                        case "196":
                            vSensorSupport = "_MT32";
                            break;

                        case "202":
                        case "211":
                            vSensorSupport = "_ST31";
                            break;

                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            vSensorSupport = "_FT31";
                            break;
                    }

                    // Example: device "210" gives "PgPRO_Istwertkorrektur_automatisch_MT31.png".
                    retProTrac = "PgPRO_Istwertkorrektur_automatisch" + vSensorSupport + ".png";
                    break;

                // Summation slave and norm compensation share the level summation picture, with
                // "_Fiber" only for devices 200, 201, 222 and 223.
                case "summationSlave":
                case "normCompensation":
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            retProTrac = "PgPRO_APP_Level_Summ_Fiber.png";
                            break;

                        default:
                            retProTrac = "PgPRO_APP_Level_Summ.png";
                            break;
                    }
                    break;

                case "weighScaleSumSlave":
                    switch (subDevice.DeviceTypeNo)
                    {
                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            retProTrac = "PgPRO_APP_WeighScale_SummSlave_Fiber.png";
                            break;

                        default:
                            retProTrac = "PgPRO_APP_WeighScale_SummSlave.png";
                            break;
                    }
                    break;
            }

            return retProTrac;
        }

        // Bildliste für Seite Abgleich_Fluss generieren
        [DtmFunctionAttribute("PictureGeneratorProTracStandardization")]
        public static string PictureGeneratorProTracStandardization(InstanceVariables instData)
        {
            // Standard-Einstellungen
            string retProTrac = "PgPRO_Istwertkorrektur_Manuell_7xxxx.png";

            string vSensorSupport = "";


            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            // Parameter Argumentenliste erzeugen
            ProTracFunctions protFct = new ProTracFunctions();

            // Only density builds a device-specific name. Every other application, including
            // level, returns the manual 7xxxx picture. Example: density with extension "_Fiber"
            // gives "PgPRO_Istwertkorrektur_Density_Manuell_Fiber.png".
            switch (instData.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 2: // Density

                    vSensorSupport = protFct.GetStandardPicExtFromDevType(subDevice.DeviceTypeNo);
                    retProTrac = "PgPRO_Istwertkorrektur_Density_Manuell" + vSensorSupport + ".png";
                    break;
                default:
                    retProTrac = "PgPRO_Istwertkorrektur_Manuell_7xxxx.png";
                    break;
            }

            return retProTrac;
        }


        // Bildliste für Seite Ausgang_Signalrelais generieren
        [DtmFunctionAttribute("PictureGeneratorRelaisProTrac")]
        public static string PictureGeneratorRelaisProTrac(InstanceVariables instData, DtmContext context)
        {
            string retProTrac = "";
            ProTracFunctions protFct = new ProTracFunctions();
            // The argument object is only used for the visibility test. The relay values are read
            // from instData directly.
            DtmMethodArgument dmP3 = new DtmMethodArgument(instData, context, null);

            // RelayValueSelVisible chooses which of two variables is decoded. In both, unlisted
            // values return "", because retProTrac starts empty and neither switch has a default.
            if (protFct.RelayValueSelVisible(dmP3))
            {
                switch (instData.GetVariable("RelayValueSel").ValueInt)
                {
                    case 0:
                        retProTrac = "PgPRO_StoermeldeRelais_Device.png";
                        break;
                    case 1:
                        retProTrac = "PgPRO_StoermeldeRelais_Temp.png";
                        break;
                    // Values 2, 3 and 4 share the counts picture.
                    case 2:
                    case 3:
                    case 4:
                        retProTrac = "PgPRO_StoermeldeRelais_cts.png";
                        break;
                    case 5:
                        retProTrac = "PgPRO_StoermeldeRelais_Xray.png";
                        break;
                }
            }
            else
            {
                // In this variable 1 means counts rather than temperature, unlike in
                // RelayValueSel.
                switch (instData.GetVariable("RelayValueSel2").ValueInt)
                {
                    case 0:
                        retProTrac = "PgPRO_StoermeldeRelais_Device.png";
                        break;
                    case 1:
                        retProTrac = "PgPRO_StoermeldeRelais_cts.png";
                        break;
                    case 5:
                        retProTrac = "PgPRO_StoermeldeRelais_Xray.png";
                        break;
                }
            }

            return retProTrac;
        }

        #endregion


        #region - Image list generators for DTM - P3-Bar

        // Bildliste für Schleichmenge SMU bei DIF-SENSOREN generieren
        [DtmFunctionAttribute("PictureGeneratorSchleichmengeDIF")]
        public static string PictureGeneratorSchleichmengeDIF(InstanceVariables instData)
        {
            // Standardwert
            string outImageName = "PgDF_Schleichmenge.png";

            // Linearisation type 3 keeps the plain low-flow picture and 10 selects the BI variant.
            // Any other value keeps the default.
            if (instData != null)
            {
                // Same decision as PictureGeneratorLowFlowSupBar80 with PgDF names. A null
                // instData also returns the default.
                switch (instData.GetVariable("LinearisationTypeSel").ValueInt)
                {
                    // Mengensumme
                    case 3:
                        outImageName = "PgDF_Schleichmenge.png";
                        break;

                    // Grenzsummation
                    case 10:
                        outImageName = "PgDF_Schleichmenge_BI.png";
                        break;
                }
            }
            return outImageName;
        }

        #endregion


        #region - Image list generators for BAR80

        // Bildliste für Datenspeicherzähler beim BAR80 generieren
        public static string PictureGeneratorTotalizer(InstanceVariables instData, string parameter)
        {
            // Standardwert
            string outImageName = "leer.bmp";

            // parameter is the name of the instance variable to decode, and the four wrappers
            // below pass fixed names. A null instData or a value outside 0 to 2 returns
            // "leer.bmp".
            if (instData != null)
            {
                // Example: a count mode of 1 gives "PgBR_Totalize_PosNeg_8xxxx.png".
                switch (instData.GetVariable(parameter).ValueInt)
                {
                    // Absolut
                    case (0):
                        outImageName = "PgBR_Totalize_Absolute_8xxxx.png";
                        break;
                    // PosNeg
                    case (1):
                        outImageName = "PgBR_Totalize_PosNeg_8xxxx.png";
                        break;
                    // Pos
                    case (2):
                        outImageName = "PgBR_Totalize_Pos_8xxxx.png";
                        break;
                }
            }
            return outImageName;
        }

        // Bildliste für vollständige Volumenrichtung im Datenspeicher beim BAR80 generieren
        [DtmFunctionAttribute("PictureGeneratorTotalizerComplete")]
        public static string PictureGeneratorTotalizerComplete(InstanceVariables instData)
        {
            // Decodes CountDirectionComplete. The three wrappers below differ only in the variable
            // name they pass.
            return PictureGeneratorTotalizer(instData, "CountDirectionComplete");
        }

        // Bildliste für zeitweise Volumenrichtung im Datenspeicher beim BAR80 generieren
        [DtmFunctionAttribute("PictureGeneratorTotalizerPart")]
        public static string PictureGeneratorTotalizerPart(InstanceVariables instData)
        {
            return PictureGeneratorTotalizer(instData, "CountDirectionPart");
        }

        // Bildliste für Datenspeicher mit Totalizer 1 beim BAR80 generieren
        [DtmFunctionAttribute("PictureGeneratorTotalizer1Bar80")]
        public static string PictureGeneratorTotalizer1Bar80(InstanceVariables instData)
        {
            return PictureGeneratorTotalizer(instData, "ConfigTotalizer1_CountMode");
        }

        // Bildliste für Datenspeicher mit Totalizer 2 beim BAR80 generieren
        [DtmFunctionAttribute("PictureGeneratorTotalizer2Bar80")]
        public static string PictureGeneratorTotalizer2Bar80(InstanceVariables instData)
        {
            return PictureGeneratorTotalizer(instData, "ConfigTotalizer2_CountMode");
        }

        // Bildliste für Displaykonfiguration beim BAR80 generieren
        [DtmFunctionAttribute("PictureGeneratorDisplayDis80")]
        public static string PictureGeneratorDisplayDis80(InstanceVariables instData)
        {
            // Page ids 10001 to 10005 select a view. Any other id returns "".
            string retValue = "";

            // instData must be non-null. Example: 10004 gives "PgDIS_DIS_View4.png", whereas
            // PictureGeneratorDisplayP3 keeps View1 for that id.
            switch (instData.GetVariable("PlicscomPageIdSel").ValueInt)
            {
                case 10002:
                    retValue = "PgDIS_DIS_View2.png";
                    break;
                case 10001:
                    retValue = "PgDIS_DIS_View1.png";
                    break;
                case 10003:
                    retValue = "PgDIS_DIS_View3.png";
                    break;
                case 10004:
                    retValue = "PgDIS_DIS_View4.png";
                    break;
                case 10005:
                    retValue = "PgDIS_DIS_View5.png";
                    break;
            }
            return retValue;
        }

        // Bildliste für Ausgang, Ausgang_Strom, Linearisierung beim FLEXSENSOR P3 generieren
        // currentOutput: 1=Ausgang 1, 2=Ausgang 2
        public static string PictureGeneratorStromP3(InstanceVariables instData, string currentOutput)
        {
            //Standardwert
            string retImage = "PgXX_Current_Grid.png";
            
            // Any currentOutput other than "2", including "1" and "0", uses the main output
            // variables throughout.
            int loopCurrentModeVarValue = instData.GetVariable("LoopCurrentMode").ValueInt;    
            int gradientTypeVarValue = instData.GetVariable ("MainCurrentOutput_Configuration_GradientType").ValueInt;
            
            // For output 2 the loop mode and gradient are replaced by the AnalogChannel2 variables
            // before min and max are read.
            if (currentOutput == "2")
            {
                loopCurrentModeVarValue = instData.GetVariable ("AnalogChannel2_LoopCurrentMode").ValueInt;               
                gradientTypeVarValue = instData.GetVariable ("AnalogChannel2_CurrentOutputData_GradientType").ValueInt;        
            }

             // The min and max variables of the main output are read even for output 2 and then
             // replaced, so both variable sets must exist.
             int minCurrentVarValue = instData.GetVariable ("MainCurrentOutput_Configuration_MinCurrent").ValueInt;     
             int maxCurrentVarValue = instData.GetVariable ("MainCurrentOutput_Configuration_MaxCurrent").ValueInt;
             
             if (currentOutput == "2")
             {
                 minCurrentVarValue = instData.GetVariable ("AnalogChannel2_CurrentOutputData_MinCurrent").ValueInt;
                 maxCurrentVarValue = instData.GetVariable ("AnalogChannel2_CurrentOutputData_MaxCurrent").ValueInt;
                 gradientTypeVarValue =  instData.GetVariable ("AnalogChannel2_CurrentOutputData_GradientType").ValueInt;
             }
            
            // Value 0 selects the extended range limits. Example: min 0 and max 1 give "38" and
            // "20".
            string minVal = "4";
            if (minCurrentVarValue == 0) { minVal = "38"; }
            // The non-zero defaults give "4" and "202", and value 0 switches them to "38" and
            // "20". Example: min 1 and max 0 give "4" and "20".
            string maxVal = "202";
            if (maxCurrentVarValue == 0) { maxVal = "20"; }

            // Loop current mode 0 shows the fixed-current picture whatever the gradient.
            if (loopCurrentModeVarValue == 0)
            {
                retImage = "PgXX_Current_Fixed_Grau.png";
            }
            else
            {
                // Example for gradient 2 with max 0: "PgXX_Current_20_4_20_Grau.png". Gradient
                // values outside 0 to 3 keep the grid picture.
                switch (gradientTypeVarValue)
                {
                    // Example: gradient 0 with min 1 and max 1 gives
                    // "PgXX_Current_4_202_Grau.png". Gradient 3 with min 0 gives
                    // "PgXX_Current_38_20_38_Grau.png".
                    case 0:
                        retImage = "PgXX_Current_" + minVal + "_" + maxVal + "_Grau.png";
                        break;
                    case 1:
                        retImage = "PgXX_Current_" + maxVal + "_" + minVal + "_Grau.png";
                        break;
                    case 2:
                        retImage = "PgXX_Current_" + maxVal + "_4_" + maxVal + "_Grau.png";
                        break;
                    case 3:
                        retImage = "PgXX_Current_" + minVal + "_20_" + minVal + "_Grau.png";
                        break;
                }
            }
            return retImage;
        }

        // Bildliste für Seite Ausgang, Ausgang_Strom und Linearisierung beim BAR P3 generieren (1. stromausgang)
        [DtmFunctionAttribute("PictureGeneratorStromBarP3")]
        public static string PictureGeneratorStromBarP3(InstanceVariables instData)
        {
            // Output 1 wrapper for pressure devices. The flex and FMCW wrappers below pass the
            // same arguments, so all three give the same result for the same variables.
            return PictureGeneratorStromP3 (instData, "1");
        }

        // Bildliste für Seite Ausgang, Ausgang_Strom und Linearisierung beim BAR P3 (Advanced Modus) generieren (2. stromausgang)
        [DtmFunctionAttribute("PictureGeneratorStromAusgang2BarP3")]
        public static string PictureGeneratorStromAusgang2BarP3(InstanceVariables instData)
        {
            // Output 2 wrapper. The worker reads both the main and the AnalogChannel2 variable
            // sets, so both have to exist.
            return PictureGeneratorStromP3 (instData, "2");
        }

        // Bildliste für Seite Ausgang, Ausgang_Strom und Linearisierung beim FLEXSENSOR P3 generieren
        [DtmFunctionAttribute("PictureGeneratorStromFlexP3")]
        public static string PictureGeneratorStromFlexP3(InstanceVariables instData)
        {
           return PictureGeneratorStromP3 (instData, "1");
        }
        
        [DtmFunctionAttribute("PictureGeneratorStromAusgang2FlexP3")]
        public static string PictureGeneratorStromAusgang2FlexP3(InstanceVariables instData)
        {
            return PictureGeneratorStromP3 (instData, "2");
        }

        [DtmFunctionAttribute("PictureGeneratorStromFmcw")]
        public static string PictureGeneratorStromFmcw(InstanceVariables instData)
        {
            return PictureGeneratorStromP3 (instData, "1");           
        }
        
        [DtmFunctionAttribute("PictureGeneratorStromAusgang2Fmcw")]
        public static string PictureGeneratorStromAusgang2Fmcw(InstanceVariables instData)
        {
            return PictureGeneratorStromP3 (instData, "2");
        }

        // Bildliste für Seite Ausgang, Ausgang_Strom und Linearisierung beim Puls P3 generieren
        [DtmFunctionAttribute("PictureGeneratorStromPulsP3")]
        public static string PictureGeneratorStromPulsP3(InstanceVariables instData)
        {
            //Standardwert
            string retImage = "PgXX_Current_Grid.png";

            // The loop mode and the three selector variables are read unconditionally, so all four
            // must exist even when the fixed picture is returned.
            int loopCurrentModeVarValue = instData.GetVariable("LoopCurrentMode").ValueInt;

            int currentModeSelVarValue = instData.GetVariable ("CurrentModeSel").ValueInt;
            int currentMinSelVarValue  = instData.GetVariable ("CurrentMinSel").ValueInt;
            int currentMaxSelVarValue  = instData.GetVariable ("CurrentMaxSel").ValueInt;
            
            // Same limit mapping as PictureGeneratorStromP3: selector value 0 gives "38" and "20",
            // and any other value gives "4" and "202".
            string minVal = "4";
            if (currentMinSelVarValue == 0) { minVal = "38"; }
            string maxVal = "202";
            if (currentMaxSelVarValue == 0) { maxVal = "20";}

            if (loopCurrentModeVarValue == 0) 
            {
                 retImage = "PgXX_Current_Fixed_Grau.png";
            }
            else
            {
                // Only modes 0 and 1 are handled, and any other mode keeps the grid picture.
                // Example: mode 1 with min 0 and max 1 gives "PgXX_Current_202_38_Grau.png".
                switch (currentModeSelVarValue)
                {
                    case 0:
                        retImage = "PgXX_Current_" + minVal + "_" + maxVal + "_Grau.png";
                        break;
                    case 1:
                        retImage = "PgXX_Current_" + maxVal + "_" + minVal + "_Grau.png";
                        break;
                }
             }
            return retImage;
        }
        
        #endregion


        #region - Image list generators for DTM - MET

        // Bildliste für Seite Ausgang und Ausgang_Strom beim MET und MET3xx generieren
        [DtmFunctionAttribute("StromAusgang")]
        public static string StromAusgang(InstanceVariables instData, DtmContext context)
        {
            string imageName = null;
            bool hartAddrFixed = false;
           
            // CurrentModeSel is read before the address check and without a null guard, so it must
            // exist even when the fixed picture is chosen.
            int currentModeSelVarValue = instData.GetVariable ("CurrentModeSel").ValueInt;
            // HartAddress is optional: when no variable comes back, the address counts as not
            // fixed. A non-zero address selects the fixed-current picture regardless of the
            // current mode.
            InstanceVariable addr = instData.GetVariable("HartAddress");

            if (addr != null)
                hartAddrFixed = (addr.ValueInt != 0);

            if (hartAddrFixed) 
            {
                imageName = "PgXX_Current_Fixed_Grau.png";
            }
            else
            {
                // Unlisted current modes return null.
                switch (currentModeSelVarValue)
                {
                    // Example: mode 33 gives "PgXX_Current_4_20_Grau.png", and mode 40 gives
                    // "PgXX_Current_4_20_4_Grau.png".
                    case 34:
                        imageName = "PgXX_Current_0_20_Grau.png";
                        break;
                    case 33:
                        imageName = "PgXX_Current_4_20_Grau.png";
                        break;
                    case 35:
                        imageName = "PgXX_Current_20_4_Grau.png";
                        break;
                    case 36:
                        imageName = "PgXX_Current_20_0_Grau.png";
                        break;
                    case 39:
                        imageName = "PgXX_Current_20_4_20_Grau.png";
                        break;
                    case 40:
                        imageName = "PgXX_Current_4_20_4_Grau.png";
                        break;
                }
            }
            return imageName;
        }

        // Bildliste für Seiten Linearisierung beim BAR und LEVEL generieren
        [DtmFunctionAttribute("LinearisierungBar80")]
        public static string LinearisierungBar80(InstanceVariables instData, DtmContext context)
        {
            // instData must be non-null and provide LinearisationTypeSel. The variable is read as
            // an integer for the 128 test and as a string for the switches.
            InstanceVariable linTypeVar = instData.GetVariable ("LinearisationTypeSel");
            string outImageName = null;     

            // Prüfen ob KundenTank aktiv
            if (linTypeVar.ValueInt >= 128)
            {
                // Grafik für Kundentank existiert nicht
                outImageName = "PGBR_LIN_5XX8X_KUGELTANK_OHNEDIAGRAMM.PNG";
            }
            else
            {
                // Parameter Argumentenliste erzeugen
                DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

                // P3BARFunktionsobjekt erzeugen
                P3BarFunctions p3BarFct = new P3BarFunctions();
    
                // The electronic differential flag is only consulted in the default case of the
                // non-differential switch.
                bool newElDifProbe = p3BarFct.IsElDif(functionArguments);
                bool newDifProbe = p3BarFct.IsDif(functionArguments);
                
                if (newDifProbe)
                {
                    // The switch compares the string form of the type, so it relies on ValueStr
                    // holding the plain decimal text, for example "10".
                    switch (linTypeVar.ValueStr)
                    {      
                        case "0":
                            // Type 0 under application 5 is the flow-linear picture. Otherwise the
                            // picture depends on the probe family.
                            if (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == 5)
                                outImageName = "PgBr_LIN_8xxxx_Linear_Grau.png";
                            else
                                outImageName = "PgBr_LIN_8xxxx_Level_Grau.png";

                            break;
                        // For differential probes, types 1 and 2 give level tank pictures whatever
                        // the active application.
                        case "1":
                            outImageName = "PgBr_LIN_Level_8xxxx_LiegenderRundtank_Grau.png";
                            break;
                        case "2":
                            outImageName = "PgBr_LIN_Level_8xxxx_Kugeltank_Grau.png";
                            break;
                        case "3":
                            outImageName = "PgBr_LIN_8xxxx_Rad_Grau.png";
                            break;
                        case "9":
                            outImageName = "PgBr_LIN_8xxxx_BiLinear_Grau.png";
                            break;
                        case "10":
                            outImageName = "PgBr_LIN_8xxxx_BiRad_Grau.png";
                            break;
                        // Example: unlisted type 5 on a differential probe with application 5
                        // gives Linear_OhneDiagramm. With any other application it gives
                        // Kugeltank_OhneDiagramm.
                        default:
                            if (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == 5)
                                outImageName = "PgBr_LIN_8xxxx_Linear_OhneDiagramm.png";
                            else
                                outImageName = "PgBr_LIN_Level_8xxxx_Kugeltank_OhneDiagramm.png";

                            break;
                    }
                }
                else
                {
                    // Non-differential probes add the flow correction types 5, 6 and 8, and map
                    // both types 1 and 2 to the spherical picture without a diagram.
                    switch (linTypeVar.ValueStr)
                    {
                        case "0":
                            if (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == 5)
                                outImageName = "PgBr_LIN_8xxxx_Linear_Grau.png";
                            else
                                outImageName = "PgBR_LIN_5xx8x_Linear.png";

                            break;
                        case "1":
                            outImageName = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
                            break;
                        case "2":
                            outImageName = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
                            break;
                        case "3":
                            outImageName = "PgBr_LIN_8xxxx_Rad_Grau.png";
                            break;
                        case "5":
                            outImageName = "PgBR_LIN_5xx8x_Venturi_Korrektur.png";
                            break;
                        case "6":
                            outImageName = "PgBR_LIN_5xx8x_Palmer_Korrektur.png";
                            break;
                        case "8":
                            outImageName = "PgBR_LIN_5xx8x_VNotch_Korrektur.png";
                            break;
                        case "9":
                            outImageName = "PgBr_LIN_8xxxx_BiLinear_Grau.png";
                            break;
                        case "10":
                            outImageName = "PgBr_LIN_8xxxx_BiRad_Grau.png";
                            break;
                        default:
                            // For unlisted types, application 5 shows the flow picture without a
                            // diagram, the electronic-differential one taking precedence. Every
                            // other application shows the spherical tank without a diagram.
                            if (newElDifProbe == true && instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == 5)
                                outImageName = "PgBr_LIN_8xxxx_Linear_OhneDiagramm.png";
                            else
                                if (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == 5)
                                outImageName = "PgBR_LIN_5xx8x_Venturi_Korrektur_OhneDiagramm.png";
                            else
                                outImageName = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
                            break;
                    }
                }
            }   
            // Every path above assigns a name, so the initial null is not returned.
            return outImageName;
        }

        // Bildliste für Seiten Linearisierung beim FLEX generieren
        [DtmFunctionAttribute("LinearisierungFlex80")]
        public static string LinearisierungFlex80(InstanceVariables instData, DtmContext context)
        {
            // Same 128 threshold as LinearisierungBar80. Values of 128 and above never reach the
            // string switch.
            InstanceVariable linTypeVar = instData.GetVariable ("LinearisationTypeSel");
            string outImageName = null;     

                // Prüfen ob KundenTank aktiv
                if (linTypeVar.ValueInt >= 128)
                {
                    // Grafik für Kundentank existiert nicht
                    outImageName = "PGFX_LIN_3X08X_KUGELTANK_OHNEDIAGRAMM.PNG";
                }
                else
                {
                    // Prefix and suffix are fixed here, so only linText varies. Example: type 9
                    // gives "PgFX_LIN_3x08x_BiLinear.png", and unlisted type 4 gives
                    // "PgFX_LIN_3x08x_Kugeltank_OhneDiagramm.png".
                    string appPrefix = "FX";
                    string appSuffix = "3x08x";
                    string linText = "Linear";

                    switch (linTypeVar.ValueStr)
                    {		       
                        case "0":
                            linText = "Linear";
                            break;
                        case "1":
                            linText = "LiegenderRundtank";
                            break;
                        case "2":
                            linText = "Kugeltank";
                            break;
                        case "3":
                            linText = "Rad";
                            break;
                        case "5":
                            linText = "Venturi";
                            break;
                        case "6":
                            linText = "Palmer";
                            break;
                        case "8":
                            linText = "VNotch";
                            break;
                        case "9":
                            linText = "BiLinear";
                            break;
                        case "10":
                            linText = "BiRad"; 
                            break;
                        default:   
                            linText = "Kugeltank_OhneDiagramm";
                            break;
                    }
                    outImageName = "Pg" + appPrefix + "_LIN_" + appSuffix + "_" + linText + ".png";
                }   
            return outImageName;
        }

        // Bildliste für Seiten Linearisierung beim FMCW generieren
        [DtmFunctionAttribute("LinearisierungFmcw")]
        public static string LinearisierungFmcw(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // The "None" check runs before any variable is read, so instData is not touched for
            // that picture type.
            if (pictureType == "None")
            {
                return String.Empty;
            }

            // This generator uses LinarizationCurve_CurveType, not LinearisationTypeSel, and has
            // no threshold at 128. Here 128 is an ordinary case.
            InstanceVariable linTypeVar = instData.GetVariable ("LinarizationCurve_CurveType");
            string outImageName = null;     

            string appPrefix = "PS";
            string appSuffix = "1x169";
            string linText = "Linear";

            // A medium other than 0 or 1 keeps linText "Linear" and suffix 1x169, giving
            // "PgPS_LIN_1x169_Linear.png".
            if (instData.GetVariable("Application_MediumType").ValueInt == 1 )
            {
                // Solids list only 0, 11, 12, 13 and 128. Example: type 12 gives
                // "PgPS_LIN_1x169_quad_pyramide.png".
                switch (linTypeVar.ValueStr)
                {		       
                    case "0":
                        linText = "Linear_Grau";
                        break;
                    case "11":
                        linText = "zyl_konisch"; 
                        break;
                    case "12":
                        linText = "quad_pyramide"; 
                        break;
                    case "13":
                        linText = "quad_schraeg"; 
                        break;
                    // Type 128 shows the free-programmable picture on the standard page and the
                    // table picture elsewhere.
                    case "128":
                        if (pictureType == "Standard")
                            linText = "FreiProgrammierbar";
                        else
                            linText = "Tabelle_1";

                        break;
                    default:
                        linText = "Linear_OhneDiagramm";
                        break;
                }
            }
            else if (instData.GetVariable("Application_MediumType").ValueInt == 0 )
            {

                appSuffix = "1x164";

                // Example: liquid type 1 gives "PgPS_LIN_1x164_LiegenderRundtank.png". Type 3 is
                // not listed and gives Linear_OhneDiagramm.
                switch (linTypeVar.ValueStr)
                {		       
                    case "0":
                        linText = "Linear";
                        break;
                    case "1":
                        linText = "LiegenderRundtank";
                        break;
                    case "2":
                        linText = "Kugeltank";
                        break;
                    case "5":
                        linText = "Venturi";
                        break;
                    case "6":
                        linText = "Palmer";
                        break;
                    case "8":
                        linText = "VNotch";
                        break;
                    case "128":
                        if (pictureType == "Standard")
                            linText = "FreiProgrammierbar";
                        else
                            linText = "Tabelle_1";

                        break;
                    default:
                        linText = "Linear_OhneDiagramm";
                        break;
                }
            }
            // Example: solids with type 128 on the "Standard" page give
            // "PgPS_LIN_1x169_FreiProgrammierbar.png".
            outImageName = "Pg" + appPrefix + "_LIN_" + appSuffix + "_" + linText + ".png";

            return outImageName;
        }
        
        // Standardisierte Bildliste für die Seite Linearisierung von P1-P2 und P3 Geräten generieren
        [DtmFunctionAttribute("Linearisierung")]
        public static string Linearisierung(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // instData must be non-null. The part after "Pg" comes from TypePictureNameKey of the
            // parsed SubDeviceType, not from the context id.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            InstanceVariable linTypeVar = instData.GetVariable ("LinearisationTypeSel");
            
            string appPrefix = subDevice.TypePictureNameKey;
            string outImageName;
            // appSuffix starts as 1x06x and is only changed in the general branch further down.
            string appSuffix = "1x06x";
            string linText = "Linear";
            
            // Types 128 and above get a fixed picture per measuring type.
            if (linTypeVar.ValueInt >= 128)
            {
                // Types of 128 and above ignore the application and return upper-case names.
                // Measuring types not listed, such as puls, get the universal picture.
                switch (subDevice.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.son:  
                        outImageName = "PGSN_LIN_2X06X_KUGELTANK.PNG";
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        outImageName = "PGFX_LIN_3X08X_LINEAR_OHNEDIAGRAMM.PNG";
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        outImageName = "PGBR_LIN_5XX8X_KUGELTANK.PNG";
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                        outImageName = "PGCL_LIN_6X06X_KUGELTANK.PNG";
                        break;
                   default:
                        outImageName = "PGXX_LIN_UNIVERSELL_KUGELTANK.PNG";
                        break;
                }
            }
            else
            {
                // Ausnhame: BAR8x: abhängig von Anwendung:
                if ((subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) && (instData.GetVariable("ApplicationTypeSel").ValueInt == 2))
                {
                    // Differential application 2 uses full names instead of the prefix scheme. An
                    // unlisted type, for example 1, leaves linText at its initial "Linear" and
                    // gives "Linear.png".
                    switch (linTypeVar.ValueStr)
                    {		       
                        case "0":
                            linText = "PgBr_Lin_8xxxx_linear";
                            break;
                        case "3":
                            linText = "PgBr_Lin_8xxxx_Rad";
                            break;
                        case "9":
                            linText = "PgBr_Lin_8xxxx_BiLinear";
                            break;
                        case "10":
                            linText = "PgBr_Lin_8xxxx_BiRad"; 
                            break;
                    }
                    outImageName = linText + ".png";
                }
                else if ((subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) && (instData.GetVariable("ApplicationTypeSel").ValueInt == 1))
                {
                    // Differential application 1 starts from a DIFF default, so unlisted types
                    // still get a DIFF picture.
                    linText = "PgBr_Lin_8xxxx_DIFF";
                    switch (linTypeVar.ValueStr)
                    {		       
                        case "0":
                            linText = "PgBr_LIN_8xxxx_DIFF";
                            break;
                        case "1":
                            linText = "PgBr_LIN_8xxxx_DIFF_liegenderRundtank";
                            break;
                        case "2":
                            linText = "PgBr_LIN_8xxxx_DIFF_Kugeltank";
                            break;
                    }   
                    outImageName = linText + ".png";
                }
                else if ((subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) && (instData.GetVariable("ApplicationTypeSel").ValueInt == 0))
                {
                    // Differential application 0 has the same fallback as application 2: unlisted
                    // types give "Linear.png".
                    switch (linTypeVar.ValueStr)
                    {		       
                        case "0":
                            linText = "PgBr_Lin_8xxxx_Level";
                            break;
                        case "1":
                            linText = "PgBr_Lin_Level_8xxxx_LiegenderRundtank";
                            break;
                        case "2":
                            linText = "PgBr_Lin_Level_8xxxx_Kugeltank";
                            break;
                    }   
                    outImageName = linText + ".png";
                }
                else //all other types
                {
                    // linName is an optional tail placed before ".png", and only the P3 flex
                    // assistant sets it.
                    string linName = "";

                    switch (linTypeVar.ValueStr)
                    {		       
                        case "0":
                            linText = "Linear";
                            break;
                        case "1":
                            linText = "LiegenderRundtank";
                            break;
                        case "2":
                            linText = "Kugeltank";
                            break;
                        case "3":
                            linText = "Rad";
                            break;
                        case "5":
                            linText = "Venturi";
                            break;
                        case "6":
                            linText = "Palmer";
                            break;
                        case "8":
                            linText = "VNotch";
                            break;
                        case "9":
                            linText = "BiLinear";
                            break;
                        case "10":
                            linText = "BiRad"; 
                            break;
                        // An unlisted type keeps linText "Linear". The assignment to outImageName
                        // here is overwritten below.
                        default:   
                            outImageName = "Linear";
                            break;
                    }

                    // Measuring types not listed here, such as fmcw or proTrac, keep the 1x06x
                    // suffix.
                    switch (subDevice.MeasType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.puls:
                            appSuffix = "1x06x";
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.son:
                            appSuffix = "2x06x";
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.flex:
                            // P3 guided-wave devices use 3x08x, and the assistant uses the picture
                            // without a diagram. Other platforms use 3x06x.
                            if (subDevice.Plattform == "P3")
                            {
                                appSuffix = "3x08x";

                                if (pictureType == "Assistant")
                                    linName = "_OhneDiagramm";
                            }
                            else
                                appSuffix = "3x06x";

                            break;

                        // Example: device "67" with type 2 gives suffix 5x066, device "67" with
                        // type 3 stays at 5x06x, and device "150" gets 5x150 for every type.
                        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                            appSuffix = "5x06x";
                            if (subDevice.DeviceTypeNo=="150")
                            {
                                appSuffix="5x150";
                            }
                            // The 5x066 suffix exists only for linear, horizontal round and
                            // spherical curves. It is checked after device 150 and, for those
                            // curves, overrides it.
                            if ((subDevice.DeviceTypeNo=="66" || subDevice.DeviceTypeNo=="67") && (linText == "Linear" || linText == "LiegenderRundtank" || linText == "Kugeltank"))
                            {
                                appSuffix="5x066";
                            }
                            break;

                        // Differential pressure reaches this branch only with an
                        // ApplicationTypeSel other than 0, 1 and 2.
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            appSuffix = "8xxxx";
                            break;

                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                            appSuffix = "6x06x";
                            break;
                    }
                    
                    // Example: a sonar device with type 1 gives "Pg" + key +
                    // "_LIN_2x06x_LiegenderRundtank.png".
                    outImageName = "Pg" + appPrefix + "_LIN_" + appSuffix + "_" + linText + linName + ".png";
                }
            }
            return outImageName;
        }

        // Bildliste für Geräteeinstellungen generieren
        [DtmFunctionAttribute("PictureGeneratorPowerManagement")]
        public static string PictureGeneratorPowerManagement(InstanceVariables instData, DtmContext context)
        {
            // PmContinous 2 selects the combined picture. Values 0, 1 and unlisted ones show the
            // standard power-management picture.
            string retValue = "PgPMOBILE2_PowerManagement.png";

            InstanceVariable pmContinousVar = instData.GetVariable ("PmContinous");
            
            switch (pmContinousVar.ValueInt)
            {		       
                case 0:
                        retValue = "PgPMOBILE2_PowerManagement.png";
                        break;
                case 1:
                        retValue = "PgPMOBILE2_PowerManagement.png";
                        break;
                case 2:
                        retValue = "PgPMOBILE2_PowerManagementCombi.png";
                        break;
            }
            return retValue;
        }

        // Erläuterung der Relaisbilder beim MET_2 generieren
        [DtmFunctionAttribute("PictureGeneratorMetV2AssiOutputsRelayAssi")]
        public static string PictureGeneratorMetV2AssiOutputsRelayAssi(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            // The as cast yields null when the namespace resolves to another functions type, and
            // the method then returns an empty name instead of throwing.
            MetV2Functions devFctMet2 = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
            if (devFctMet2 == null)
                return "";

            // blockNo is passed into this argument object, which is later handed to
            // IsAbPumpWeatherGroup.
            DtmMethodArgument dm = new DtmMethodArgument(instData, context, null, blockNo, null);
            String imageName = "";
            
            // The application type comes from the sensor block that feeds this relay, not from the
            // relay block itself.
            int sensorBlk = dm.Variables.GetVariable("AbSourceBlock", "AB", blockNo).ValueInt;
            // Example: AbSourceBlock 3 for this relay makes the FB lookup use block 3. That source
            // block needs an FbApplicationType variable.
            int appType   = dm.Variables.GetVariable("FbApplicationType", "FB", sensorBlk).ValueInt;

            // Unlisted modes, for example 7, leave imageName empty, and mode 0 returns "leer.bmp".
            switch (dm.Variables.GetVariable("AbRelaisModeLocalSel", "AB", blockNo).ValueInt)
            {
                case 0:
                    imageName = "leer.bmp";
                    break;
                case 2:
                    imageName = "M-REL-Drp.png";
                    break;
                case 12:
                    imageName = "M-REL-FlowPulse.png";
                    break;
                case 1:
                    imageName = "M-REL-Ovp.png";
                    break;
                case 13:
                    imageName = "M-REL-ProbePulse.png";
                    break;
                case 14:
                    // Pump modes 14 and 16 differ only by application. Application 10 shows the
                    // pump picture, and every other application shows the tank picture.
                    switch (appType)
                    {
                        case 10:
                            imageName = "M-MET-Ass-Pump-fuellen-2.png";
                            break;
                        default:
                            imageName = "M-MET-Ass-Pump-Tank-fuellen-2.png";
                            break;
                    }
                    break;
                case 15:
                    // Modes 15 and 17 show the weather-pump picture when the relay belongs to the
                    // weather-pump group, and the emptying picture otherwise.
                    if (devFctMet2.IsAbPumpWeatherGroup(dm))
                    {
                        switch (appType)
                        {
                            case 10:
                                imageName = "M-MET-Ass-Pump-HiHi.png";
                                break;
                            default:
                                imageName = "Assistent-09-07-Pumpensteuerung-Schoenwetterpumpe.png";
                                break;
                        }
                    }
                    else
                    {
                        switch (appType)
                        {
                            case 10:
                                imageName = "M-MET-Ass-Pump-leeren-2.png";
                                break;
                            default:
                                imageName = "M-MET-Ass-Pump-Tank-leeren-2.png";
                                break;
                        }
                    }
                    break;
                // Mode 16 has the same outcome as mode 14.
                case 16:
                    switch (appType)
                    {
                        case 10:
                            imageName = "M-MET-Ass-Pump-fuellen-2.png";
                            break;
                        default:
                            imageName = "M-MET-Ass-Pump-Tank-fuellen-2.png";
                            break;
                    }
                    break;
                // Mode 17 repeats the logic of mode 15, including the weather-group test.
                case 17:
                    if (devFctMet2.IsAbPumpWeatherGroup(dm))
                    {
                        switch (appType)
                        {
                            case 10:
                                imageName = "M-MET-Ass-Pump-HiHi.png";
                                break;
                            default:
                                imageName = "Assistent-09-07-Pumpensteuerung-Schoenwetterpumpe.png";
                                break;
                        }
                    }
                    else
                    {
                        switch (appType)
                        {
                            case 10:
                                imageName = "M-MET-Ass-Pump-leeren-2.png";
                                break;
                            default:
                                imageName = "M-MET-Ass-Pump-Tank-leeren-2.png";
                                break;
                        }
                    }
                    break;
                case 6:
                    imageName = "M-REL-TendF.png";
                    break;
                case 5:
                    imageName = "M-REL-TendR.png";
                    break;
                case 4:
                    imageName = "M-REL-WinOff.png";
                    break;
                case 3:
                    imageName = "M-REL-WinOn.png";
                    break;
                default:
                    break;
            }

            return imageName;

        }

        [DtmFunctionAttribute("PictureGeneratorMetV2AssiOutputsRelayMonitoring")]
        public static string PictureGeneratorMetV2AssiOutputsRelayMonitoring(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            return PictureGeneratorMetV2AssiOutputsRelayAssi(instData, context, imageType, blockNo);
        }

        /// <summary>
        /// Finds the relay block in pump control that is fed by this sensor block and shows that
        /// relay's assistant picture.
        /// </summary>
        [DtmFunctionAttribute("PictureGeneratorMetV2AssiOutputsRelaySwitchingPointAssi")]
        public static string PictureGeneratorMetV2AssiOutputsRelaySwitchingPointAssi(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            // If no relay in pump control mode is fed by this block, block 8 is passed on
            // unchanged.
            int blockNoMain = 8; // Just a default that in the worst case does not show a graphic.
            int blockNoThis = blockNo;
            // MetV2Functions is created directly here. The delegated call resolves its functions
            // object from the namespace and returns "" if that is not MetV2Functions.
            MetV2Functions devFctMet2 = new MetV2Functions();
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // Behaviour:
            //   * If the relay is in "Function" mode the graphic of the connected sensor block shall be displayed.
            //   * If the relay is in "Automatic pump control" or "Weather pump control" mode the graphic of sensor
            //     block shall be displayed which can switch on the relay for pump control.
            // Implementation: Iterate over all relays and find out which one is in pump control mode.

            int maxRelays = instData.GetVariable("MaxRelaisCount").ValueInt;
            // Relays are numbered from 1 to MaxRelaisCount. When several match, the last one wins
            // because later iterations overwrite blockNoMain.
            for (int i = 1; i <= maxRelays; i++)
            {
                // BlockNoFromItemNo turns the relay index into an AB block number, using the
                // device type id.
                int blockNoRel = devFctMet2.BlockNoFromItemNo(i, "AB", "relais", functionArguments.Context.DeviceTypeId);  // One based into possible block number, i.e. [2], [3], ...
                InstanceVariable sourceBlock = functionArguments.Variables.GetVariable("AbSourceBlock", "AB", blockNoRel);

                // Example: if relays on blocks 2 and 3 are both in pump control and fed by this
                // block, block 3 is passed on. A MaxRelaisCount of 0 or less skips the loop and
                // passes block 8.
                if (devFctMet2.IsRelayPumpControl(functionArguments, blockNoRel) && (sourceBlock.ValueInt == blockNoThis))
                {
                    blockNoMain = blockNoRel;
                }
            }
            // The chosen relay block number is passed as blockNo, so the assistant reads the AB
            // variables of that relay and the FB variables of its source block.
            return PictureGeneratorMetV2AssiOutputsRelayAssi(instData, context, imageType, blockNoMain);

        }

        [DtmFunctionAttribute("PictureGeneratorMetV2AssiOutputsRelayPumpWeatherPoint")]
        public static string PictureGeneratorMetV2AssiOutputsRelayPumpWeatherPoint(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            return PictureGeneratorMetV2AssiOutputsRelayAssi(instData, context, imageType, blockNo);
        }
        
        // Bildliste für Strom für MET V2: Bild für Seite Ausgang generieren.
        public static string PictureGeneratorStromMetV2(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            // retValue starts empty, and unlisted current modes leave it that way.
            string retValue = "";
            bool hartAddrFixed = false;
           
            // AbCurrentModeSel is read per AB block. Example: mode 33 gives "M-Current_4_20.png",
            // while 12 and 13 reuse the relay pulse pictures.
            int currentModeSelVarValue = instData.GetVariable ("AbCurrentModeSel", "AB", blockNo).ValueInt;

            if (hartAddrFixed) 
            {
                retValue = "M-Current_Fixed.png";
            }
            else
            {
                switch (currentModeSelVarValue)
                {
                    case 34:
                        retValue = "M-Current_0_20.png";
                        break;
                    case 33:
                        retValue = "M-Current_4_20.png";
                        break;
                    case 35:
                        retValue = "M-Current_20_4.png";
                        break;
                    case 36:
                        retValue = "M-Current_20_0.png";
                        break;
                    case 12:
                        retValue = "M-REL-FlowPulse.png";
                        break;
                    case 13:
                        retValue = "M-REL-ProbePulse.png";
                        break;
                    default:
                        break;

                }
            }
            return retValue;
        }
        #endregion


        #region - Image list generators for DTM - Puls2x

        // Bildliste für Seite Statussignale Puls2X generieren
        [DtmFunctionAttribute("Puls2x: Bild für Seite Statussignale")]
        public static string PictureGeneratorStateSignalsPuls2x(InstanceVariables instData, DtmContext context)
        {
            // Devices "111" and "121" get the same name as the default, so an unlisted device
            // number gives the same result as they do. Example: "120" gives
            // "PgPS21_StateSignals.png". The other Puls2x page generators below use the same
            // device table.
            string retVal = "PgPSC11_StateSignals.png";
            // SubDeviceType is read without a null guard, so instData must be non-null.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            switch (subDevice.DeviceTypeNo)
            {
                case "110":
                    retVal = "PgPS11_StateSignals.png";
                    break;
                case "111":
                    retVal = "PgPSC11_StateSignals.png";
                    break;
                case "120":
                    retVal = "PgPS21_StateSignals.png";
                    break;
                case "121":
                    retVal = "PgPSC11_StateSignals.png";
                    break;
            }
            return retVal;
        }

        // Bildliste für Seite Abbgleich PULS2X generieren
        [DtmFunctionAttribute("Puls2x: Bild für Seite Abgleich")]
        public static string PictureGeneratorAdjPuls2x(InstanceVariables instData, DtmContext context)
        {
            string retVal = "PgPSC11_ADJ.png";
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            switch (subDevice.DeviceTypeNo)
            {
                case "110":
                    retVal = "PgPS11_ADJ.png";
                    break;
                case "111":
                    retVal = "PgPSC11_ADJ.png";
                    break;
                case "120":
                    retVal = "PgPS21_ADJ.png";
                    break;
                case "121":
                    retVal = "PgPSC11_ADJ.png";
                    break;
            }
            return retVal;
        }

        // Bildliste für Allgemeine Seiten von PULS2X generieren
        [DtmFunctionAttribute("Puls2x: Bild für allgemeine Seiten ")]
        public static string PictureGeneratorDevicePuls2x(InstanceVariables instData, DtmContext context)
        {
            string retVal = "PgPSC11_GS.png";
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            switch (subDevice.DeviceTypeNo)
            {
                case "110":
                    retVal = "PgPS11_GS.png";
                    break;
                case "111":
                    retVal = "PgPSC11_GS.png";
                    break;
                case "120":
                    retVal = "PgPS21_GS.png";
                    break;
                case "121":
                    retVal = "PgPSC11_GS.png";
                    break;
            }
            return retVal;
        }

        // Bildliste für Seite Einheiten von PULS2X generieren
        [DtmFunctionAttribute("Puls2x: Bild für Seite Einheiten")]
        public static string PictureGeneratorUnitsPuls2x(InstanceVariables instData, DtmContext context)
        {
            // The units page returns the same GS names as the general-pages generator above.
            string retVal = "PgPSC11_GS.png";
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            switch (subDevice.DeviceTypeNo)
            {
                case "110":
                    retVal = "PgPS11_GS.png";
                    break;
                case "111":
                    retVal = "PgPSC11_GS.png";
                    break;
                case "120":
                    retVal = "PgPS21_GS.png";
                    break;
                case "121":
                    retVal = "PgPSC11_GS.png";
                    break;
            }
            return retVal;
        }

        // Bildliste für Seite Zugriffschutz PULS2x generieren
        [DtmFunctionAttribute("Puls2x: Bild für Seite Zugriffschutz")]
        public static string PictureGeneratorPinPuls2x(InstanceVariables instData, DtmContext context)
        {
            string retVal = "PgPSC11_Pin.png";
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            switch (subDevice.DeviceTypeNo)
            {
                case "110":
                    retVal = "PgPS11_Pin.png";
                    break;
                case "111":
                    retVal = "PgPSC11_Pin.png";
                    break;
                // Device types 112 and 260 have access-protection pictures outside the Puls2x
                // naming.
                case "112":			
                    retVal = "L-Picture-A23.png";	
                    break;
                case "120":
                    retVal = "PgPS21_Pin.png";
                    break;
                case "121":
                    retVal = "PgPSC11_Pin.png";
                    break;
                case "260":
                    retVal = "PgPS_Pin_1x06x.png";
                    break;
            }
            return retVal;

        }

        // Bildliste für Seite HART-Variablen PULS2x generieren
        [DtmFunctionAttribute("Puls2x: Bild für Seite HART Variablen")]
        public static string PictureGeneratorHartVarPuls2x(InstanceVariables instData, DtmContext context)
        {
            string retVal = "PgPSC11_Hart.png";
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            switch (subDevice.DeviceTypeNo)
            {
                case "110":
                    retVal = "PgPS11_Hart.png";
                    break;
                case "111":
                    retVal = "PgPSC11_Hart.png";
                    break;
                case "120":
                    retVal = "PgPS21_Hart.png";
                    break;
                case "121":
                    retVal = "PgPSC11_Hart.png";
                    break;
            }
            return retVal;
        }

        // Bildliste für Reset PULS2X generieren
        [DtmFunctionAttribute("Puls2x: Bild für Seite Reset")]
        public static string PictureGeneratorResetPuls2x(InstanceVariables instData, DtmContext context)
        {
            string retVal = "PgPSC11_Reset.png";
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            switch (subDevice.DeviceTypeNo)
            {
                case "110":
                    retVal = "PgPS11_Reset.png";
                    break;
                case "111":
                    retVal = "PgPSC11_Reset.png";
                    break;
                case "120":
                    retVal = "PgPS21_Reset.png";
                    break;
                case "121":
                    retVal = "PgPSC11_Reset.png";
                    break;
            }
            return retVal;
        }

        // Bildliste für Info generieren
        [DtmFunctionAttribute("Puls2x: Bild für Seite Info")]
        public static string PictureGeneratorInfoPuls2x(InstanceVariables instData, DtmContext context)
        {
            string retVal = "PgPSC11_Info.png";
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            switch (subDevice.DeviceTypeNo)
            {
                case "110":
                    retVal = "PgPS11_Info.png";
                    break;
                case "111":
                    retVal = "PgPSC11_Info.png";
                    break;
                case "120":
                    retVal = "PgPS21_Info.png";
                    break;
                case "121":
                    retVal = "PgPSC11_Info.png";
                    break;
            }
            return retVal;
        }

        // Bildliste für Seite Störsignalausblendung PULV21X generieren
        [DtmFunctionAttribute("Puls2x: Bild für Seite Störsignalausblendung")]
        public static string PictureGeneratorFalseSignalPuls2x(InstanceVariables instData, DtmContext context)
        {
            string retVal = "PgPSC11_STSIG.png";
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            switch (subDevice.DeviceTypeNo)
            {
                case "110":
                    retVal = "PgPS11_STSIG.png";
                    break;
                case "111":
                    retVal = "PgPSC11_STSIG.png";
                    break;
                case "120":
                    retVal = "PgPS21_STSIG.png";
                    break;
                case "121":
                    retVal = "PgPSC11_STSIG.png";
                    break;
            }
            return retVal;
        }

        // Standardisierte Bildliste für die Seite Linearisierung von PULS2x generieren
        [DtmFunctionAttribute("Puls2x: Bild für Seite Linearisierung")]
        public static string LinearisierungPuls2x(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // instData must be non-null; both the curve type and SubDeviceType are read from it.
            InstanceVariable linTypeVar = instData.GetVariable ("LinarizationCurve_CurveType");
            string outImageName = "PgPSC11_LIN_Linear.png";

            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
    
            // Unlisted device numbers keep the PgPSC11 prefix.
            string appPrefix = "PgPSC11";
            switch (subDevice.DeviceTypeNo)
            {
                case "110":
                    appPrefix = "PgPS11";
                    break;
                case "111":
                    appPrefix = "PgPSC11";
                    break;
                case "120":
                    appPrefix = "PgPS21";
                    break;
                case "121":
                    appPrefix = "PgPSC11";
                    break;
            }

            string linText = "Linear";
            // Curve type 2 is not listed, so it falls to Linear_OhneDiagramm. Example: device
            // "120" with type 5 gives "PgPS21_LIN_Venturi.png".
            switch (linTypeVar.ValueStr)
            {		       
                case "0":
                    linText = "Linear";
                    break;
                case "1":
                    linText = "LiegenderRundtank";
                    break;
                case "5":
                    linText = "Venturi";
                    break;
                case "6":
                    linText = "Palmer";
                    break;
                case "8":
                    linText = "VNotch";
                    break;
                // Type 128 on the "Standard" page gives FreiProgrammierbar. Every other page,
                // including a null pictureType, gives Tabelle_1.
                case "128":
                    if (pictureType == "Standard")
                        linText = "FreiProgrammierbar";
                    else
                        linText = "Tabelle_1";

                    break;
                default:   
                    linText = "Linear_OhneDiagramm";
                    break;
            }

            outImageName = appPrefix + "_LIN_" + linText + ".png";
            return outImageName;
        }
        
        #endregion


        #region - Image list generators for DTM - Bar1x (P3-Bar1x)
        
        // Bildliste für Seite Einbaulage BAR1x generieren
        [DtmFunctionAttribute("Bar1x: Bild für Seite Offsetkorrektur")]
        public static string PictureGeneratorSensorMountingBar1x(InstanceVariables instData, DtmContext context)
        {
            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // P3BAR1XFunktionsobjekt erzeugen
            P3Bar1xFunctions p3Bar1xFct = new P3Bar1xFunctions();

            // The default equals the no-display name, so only a true DisplayVisible result
            // switches from BR2x to BR3x. The other Bar1x page generators below follow this
            // pattern.
            string p3ImageName = "PgBR2x_Lagekorrektur_5x11x.png";

            if (p3Bar1xFct.DisplayVisible(functionArguments))
                p3ImageName = "PgBR3x_Lagekorrektur_5x11x.png";
            else
                p3ImageName = "PgBR2x_Lagekorrektur_5x11x.png";

            return p3ImageName;
        }

        // Bildliste für Seite Messstellenkennzeichnung BAR1x generieren
        [DtmFunctionAttribute("Bar1x: Bild für allgemeine Seiten")]
        public static string PictureGeneratorDeviceBar1x(InstanceVariables instData, DtmContext context)
        {
            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // P3BAR1XFunktionsobjekt erzeugen
            P3Bar1xFunctions p3Bar1xFct = new P3Bar1xFunctions();

            string p3ImageName = "PgBR2x_MeasurementLoopName_5x11x.png";

            if (p3Bar1xFct.DisplayVisible(functionArguments))
                p3ImageName = "PgBR3x_MeasurementLoopName_5x11x.png";
            else
                p3ImageName = "PgBR2x_MeasurementLoopName_5x11x.png";

            return p3ImageName;
        }

        // Bildliste für der Seite Reset BAR1X generieren
        [DtmFunctionAttribute("Bar1x: Bild für Seite Reset")]
        public static string PictureGeneratorResetBar1x(InstanceVariables instData, DtmContext context)
        {
            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // P3BAR1XFunktionsobjekt erzeugen
            P3Bar1xFunctions p3Bar1xFct = new P3Bar1xFunctions();

            string p3ImageName = "PgBR2x_Reset_5x11x.png";

            if (p3Bar1xFct.DisplayVisible(functionArguments))
                p3ImageName = "PgBR3x_Reset_5x11x.png";
            else
                p3ImageName = "PgBR2x_Reset_5x11x.png";
            
            return p3ImageName;
        }

        // Bildliste für die Seite Info BAR1X generieren
        [DtmFunctionAttribute("Bar1x: Bild für Seite Info")]
        public static string PictureGeneratorInfoBar1x(InstanceVariables instData, DtmContext context)
        {
            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // P3BAR1XFunktionsobjekt erzeugen
            P3Bar1xFunctions p3Bar1xFct = new P3Bar1xFunctions();

            string p3ImageName = "PgBR2x_Info_5x11x.png";

            if (p3Bar1xFct.DisplayVisible(functionArguments))
                p3ImageName = "PgBR3x_Info_5x11x.png";
            else
                p3ImageName = "PgBR2x_Info_5x11x.png";

            return p3ImageName;
        }

        // Bildliste für die Seite Service BAR1X generieren
        [DtmFunctionAttribute("Bar1x: Bild für Seite Service")]
        public static string PictureGeneratorServiceBar1x(InstanceVariables instData, DtmContext context)
        {
            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // P3BAR1XFunktionsobjekt erzeugen
            P3Bar1xFunctions p3Bar1xFct = new P3Bar1xFunctions();

            string p3ImageName = "PgBR2x_Service_5x11x.png";

            if (p3Bar1xFct.DisplayVisible(functionArguments))
                p3ImageName = "PgBR3x_Service_5x11x.png";
            else
                p3ImageName = "PgBR2x_Service_5x11x.png";

            return p3ImageName;
        }

        // Bildliste für Seite Zugriffschutz BAR1X generieren
        [DtmFunctionAttribute("Bar1x: Bild für Seite Zugriffschutz")]
        public static string PictureGeneratorPinBar1x(InstanceVariables instData, DtmContext context)
        {
            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // P3BAR1XFunktionsobjekt erzeugen
            P3Bar1xFunctions p3Bar1xFct = new P3Bar1xFunctions();

            // The no-display pin picture uses the BR1x prefix rather than BR2x.
            string p3ImageName = "PgBR1x_AccessProtection_5x11x.png";

            if (p3Bar1xFct.DisplayVisible(functionArguments))
                p3ImageName = "PgBR3x_AccessProtection_5x11x.png";
            else
                p3ImageName = "PgBR1x_AccessProtection_5x11x.png";

            return p3ImageName;
        }

        // Bildliste für Seite Display BAR1X generieren
        [DtmFunctionAttribute("Bar1x: Bild für Seite Display")]
        public static string PictureGeneratorDisplayBar1x(InstanceVariables instData, DtmContext context)
        {
            // Standard-Rückgabewert
            string outStr = "";

            // P3BARFunktionsobjekt erzeugen
            P3Bar1xFunctions p3BarFct = new P3Bar1xFunctions();

            // Parameter Argumentenliste erzeugen
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);

            // Three-wire versions always show View4, because only Pa is available there. Unlisted
            // selections return "".
            bool threeWireVersion = p3BarFct.IsThreeWireVersion(functionArguments);

            // instData must be non-null. Example: selection 10002 gives View2, or View4 for a
            // three-wire version.
            switch (instData.GetVariable("DisplayConfig_PictureSelection").ValueInt)
            {
                case 10001:
                    if (threeWireVersion)
                        outStr = "PgBR3x_DIS_View4.png";
                    else
                        outStr = "PgBR3x_DIS_View1.png";
                    break;
                case 10002:
                    if (threeWireVersion)
                        outStr = "PgBR3x_DIS_View4.png";
                    else
                        outStr = "PgBR3x_DIS_View2.png";   
                    break;
                case 10003:
                    if (threeWireVersion)
                        outStr = "PgBR3x_DIS_View4.png"; // Use View4 because there is only Pa available
                    else
                        outStr = "PgBR3x_DIS_View3.png";
                    break;
            }
            return outStr;
        }

        // Bildliste für Seite Schaltausgang generieren
        [DtmFunctionAttribute("Bar1x: Bild für Seite Ausgang")]
        public static string PictureGeneratorSwitchingOutputBar1x(InstanceVariables instData)
        {
            // Output "0" and output "1" both decode switching output 1.
            return PictureGeneratorSwitchingOutputBar1x(instData, "0");
        }

        // Bildliste für Seite Schaltausgang generieren
        [DtmFunctionAttribute("Bar1x: Bild für Seite Ausgang")]
        public static string PictureGeneratorSwitchingOutput1Bar1x(InstanceVariables instData)
        {
            return PictureGeneratorSwitchingOutputBar1x(instData, "1");
        }

        // Bildliste für Seite Schaltausgang generieren
        [DtmFunctionAttribute("Bar1x: Bild für Seite Ausgang")]
        public static string PictureGeneratorSwitchingOutput2Bar1x(InstanceVariables instData)
        {
            return PictureGeneratorSwitchingOutputBar1x(instData, "2");
        }

        // Bildliste für Seite Schaltausgang generieren
        [DtmFunctionAttribute("Bar1x: Bild für Seite Ausgang")]
        public static string PictureGeneratorSwitchingOutputBar1x(InstanceVariables instData, string switchingOutput)
        {
            // Switching output picture. The mode picks hysteresis (0, 1) or window (2, 3) and the
            // HNx or FNx delay variables. The two delay flags then pick the variant.
            string retValue = "";

            string modeVariableName = "";
            string onDelayVariableName = "";
            string offDelayVariableName = "";

            // Prüfen welcher Schaltausgang angesprochen werden soll
            if ((switchingOutput == "0") || (switchingOutput == "1"))
            {
                modeVariableName = "VDMAOutputMode1_mode";
                // Mode 0 or 1 selects the HNx delay variables. Any other mode, including 2, 3 or
                // an unexpected value, selects FNx.
                int schaltmode = instData.GetVariable(modeVariableName).ValueInt;
                if ((schaltmode == 0) || (schaltmode == 1))
                {
                    onDelayVariableName = "ConfigurationSwitch1_HNx_OnDelayTime_s";
                    offDelayVariableName = "ConfigurationSwitch1_HNx_OffDelayTime_s";
                }
                else
                {
                    onDelayVariableName = "ConfigurationSwitch1_FNx_OnDelayTime_s";
                    offDelayVariableName = "ConfigurationSwitch1_FNx_OffDelayTime_s";
                }
            }
            else if (switchingOutput == "2")       
            {
                // Output 2 mirrors output 1 with the ConfigurationSwitch2 variables.
                modeVariableName = "VDMAOutputMode2_mode";
                int schaltmode = instData.GetVariable(modeVariableName).ValueInt;
                if ((schaltmode == 0) || (schaltmode == 1))
                {
                    onDelayVariableName = "ConfigurationSwitch2_HNx_OnDelayTime_s";
                    offDelayVariableName = "ConfigurationSwitch2_HNx_OffDelayTime_s";
                }
                else
                {
                    onDelayVariableName = "ConfigurationSwitch2_FNx_OnDelayTime_s";
                    offDelayVariableName = "ConfigurationSwitch2_FNx_OffDelayTime_s";
                }
            }
            
            // Bildnamen erstellen
            // 0 Einschaltverzögerung
            // 1 Ausschaltverzögerung
            string modeStr = "";
            // First flag: on-delay greater than 0; second flag: off-delay greater than 0. Example:
            // only an off-delay gives "01" and variant 4.
            if (instData.GetVariable(onDelayVariableName).ValueInt > 0)
                modeStr += "1";
            else
                modeStr += "0";
            // The mode variable is read again for the final switch. Example: on-delay 5 and
            // off-delay 0 give "10", so hysteresis mode 1 returns Hysterese2.
            if (instData.GetVariable(offDelayVariableName).ValueInt > 0)
                modeStr += "1";
            else
                modeStr += "0";

            // An unknown switching output leaves the variable names empty before they are read. A
            // mode outside 0 to 3 returns "".
            switch (instData.GetVariable(modeVariableName).ValueInt)
            {
                // Variant numbers are not in flag order: "01" maps to 4 and "11" to 3, for both
                // hysteresis and window.
                case 0:
                case 1:
                    switch (modeStr)
                    {
                        case "00":
                            retValue = "PgBR1x_Schaltausgang_Hysterese1.png";
                            break;
                        case "10":
                            retValue = "PgBR1x_Schaltausgang_Hysterese2.png";
                            break;
                        case "01":
                            retValue = "PgBR1x_Schaltausgang_Hysterese4.png";
                            break;
                        case "11":
                            retValue = "PgBR1x_Schaltausgang_Hysterese3.png";
                            break;
                    }
                    break;
                case 2:
                case 3:
                    switch (modeStr)
                    {
                        case "00":
                            retValue = "PgBR1x_Schaltausgang_Window1.png";
                            break;
                        case "10":
                            retValue = "PgBR1x_Schaltausgang_Window2.png";
                            break;
                        case "01":
                            retValue = "PgBR1x_Schaltausgang_Window4.png";
                            break;
                        case "11":
                            retValue = "PgBR1x_Schaltausgang_Window3.png";
                            break;
                    }
                    break;
            }
            return retValue;
        }
        #endregion


        #region - Image list generators for DTM - Point2x

        // Bildliste für Seite Anwendung und Medium 
        [DtmFunctionAttribute("Point2x: Bild für Seite Anwendung u. Medium")]
        public static string PictureGeneratorApplicationPoint2x(InstanceVariables instData, DtmContext context)
        {
            // instData must be non-null. Example: application 2 gives the DryRun picture.
            string retVal = "";
            // Point2x application picture. Unlisted applications return "".
            switch (instData.GetVariable("ApplicationImpedanceMeasure_Application").ValueInt)
            {
                case 0:
                    retVal = "PgPOINT_APP_LimitLevelDetection_MinMax_2x.png";
                    break;
                case 1:
                    retVal = "PgPOINT_APP_LimitLevelDetection_Overfill_2x.png";
                    break;
                case 2:
                    retVal = "PgPOINT_APP_LimitLevelDetection_DryRun_2x.png";
                    break;
                case 3:
                    retVal = "PgPOINT_APP_MediumDifferentiationInterfaceDetection__2x.png";
                    break;
                case 4:
                    retVal = "PgPOINT_APP_FoamDetection_2x.png";
                    break;
            }
            return retVal;
        }

        // Bildliste für Seite Stromausgang generieren
        [DtmFunctionAttribute("Point2x: Bild für Seite Stromausgang")]
        public static string PictureGeneratorCurrentOutputPoint2x(InstanceVariables instData, DtmContext context)
        {
            string retVal = "";
            // The error current type picks the 38 or 21 end of the picture name for each gradient
            // direction.
            int errorCurr    = instData.GetVariable("ConfigurationCurrentOutput_ErrorCurrentType").ValueInt;
            // Example: gradient 1 with error current type 0 gives "PgXX_16-8-38.png", and a
            // non-zero error type gives the 21 variant. Gradients other than 0 and 1 return "".
            switch (instData.GetVariable("ConfigurationCurrentOutput_GradientType").ValueInt)
            {
                case 0: 
                    if (errorCurr == 0)
                        retVal = "PgXX_8-16-38.png";
                    else
                        retVal = "PgXX_8-16-21.png";
                    break;
                case 1:
                    if (errorCurr == 0)
                        retVal = "PgXX_16-8-38.png";
                    else
                        retVal = "PgXX_16-8-21.png";
                    break;
            }
            return retVal;
        }

        // Bildliste für Stromausgang Puls6x bzw. Fmcw generieren
        [DtmFunctionAttribute("Puls2x: Bild für Seite Stromausgang")]
        public static string PictureGeneratorStromFmcwV2(InstanceVariables instData, DtmContext context)
        {
            string retVal = "";
            // currAssign starts at 1, so a device without LoopCurrentMode is treated as having an
            // active loop.
            int currAssign = 1;

            // LoopCurrentMode is optional and counts as active when missing. A value of 0 shows
            // the fixed current.
            if (instData.Exists("LoopCurrentMode"))
            {
                currAssign = instData.GetVariable("LoopCurrentMode").ValueInt;
            }
            // Gradient and limit are read unconditionally, even when the fixed picture is chosen,
            // so both must exist.
            int grad = instData.GetVariable ("MainCurrentOutput_Configuration1_GradientType").ValueInt;
            int limit = instData.GetVariable ("MainCurrentOutput_Configuration1_CurrentLimits").ValueInt;    

            // Example: no LoopCurrentMode variable, gradient 1 and limit 0 give
            // "PGXX_CURRENT_202_38.PNG". A gradient other than 0 or 1 returns "".
            if (currAssign != 0)
            {
                // normal: "Slave Selekt" != "Slave Aus"
                switch (grad)
                {
                    // Limit 0 selects the extended 3.8 to 20.2 range picture, and any other value
                    // the 4 to 20 picture.
                    case 0: 
                        if (limit == 0)
                            retVal = "PGXX_CURRENT_38_202.PNG";
                        else
                            retVal = "PGXX_CURRENT_4_20.PNG";
                        break;
                    case 1:
                        if (limit == 0)
                            retVal = "PGXX_CURRENT_202_38.PNG";
                        else
                            retVal = "PGXX_CURRENT_20_4.PNG";
                        break;
                }
            }
            else
            {
                // Konstantstrom: Slave Selekt = Slave Aus
                retVal = "PGXX_CURRENT_FIXED.PNG";
            }
            return retVal;

        }

        // Bildliste für Stromausgang Puls6x bzw. Fmcw generieren
        [DtmFunctionAttribute("Puls 6X: Bild für Seite Stromausgang")]
        public static string PictureGeneratorStrom2FmcwV2(InstanceVariables instData, DtmContext context)
        {
            // Second current output picture. It has no loop-mode check, so it never shows the
            // fixed picture.
            string retVal = "";
            // Example: gradient 0 and limit 1 give "PGXX_CURRENT_4_20.PNG".
            int grad = instData.GetVariable ("AnalogChannel2_CurrentOutputData_GradientType").ValueInt;
            int limit = instData.GetVariable ("AnalogChannel2_CurrentOutputData_CurrentLimits").ValueInt;    

            switch (grad)
            {
                case 0: 
                    if (limit == 0)
                        retVal = "PGXX_CURRENT_38_202.PNG";
                    else
                        retVal = "PGXX_CURRENT_4_20.PNG";
                    break;
                case 1:
                    if (limit == 0)
                        retVal = "PGXX_CURRENT_202_38.PNG";
                    else
                        retVal = "PGXX_CURRENT_20_4.PNG";
                    break;
            }
            return retVal;
        }
        #endregion


        #region - Image list generators for DTM - Pressure

        // Bildliste für den Leerabgleich im Assistent für feststehende Behälter (mit Boden oben/unten) generieren
        [DtmFunctionAttribute("PictureGeneratorLinCalcFadingOut")]
        public static string PictureGeneratorLinCalcFadingOut(InstanceVariables instData, DtmContext context)
        {
            String bildName = string.Empty;
            // Vessel type 2 distinguishes inclined from level mounting by an angle strictly
            // greater than 0. Every other vessel type shows the generic tank picture.
            if (instData.GetVariable("LinAssist_VesselType").ValueInt == 2)
            {
                // The angle is read as a double. Example: 2.5 gives the inclined picture, and 0 or
                // a negative angle gives the not-inclined one.
                if (instData.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl > 0)
                {
                    bildName = "PgXX_Inclined_Fading_out_range_Assi_.png";                
                }
                else
                {
                    bildName = "PgXX_NotInclined_Fading_out_range_Assi.png";
                }
            } 
            else
            {
                bildName = "TankAbglSt.png";
            }
            return bildName;
        }

        // Bildliste für die Oberseite im Assistent für feststehende Behälter (mit Boden oben/unten) generieren
        [DtmFunctionAttribute("PictureGeneratorLinCalcCenter")]
        public static string PictureGeneratorLinCalcCenter(InstanceVariables instData, DtmContext context)
        {
            // Centre picture depends on the tank model class. A standing tank with OptionHeight 0
            // has its own picture, and unknown models fall back to the standing tank.
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(instData, false, context);
            // The tank class from GetTankFromVariables decides the picture. The is tests run in
            // the order Ly, Sphere, St, and a null tank fails all of them and gets the
            // standing-tank picture.
            string bildName = string.Empty;

            if (tank is TankDefinitionLy)
            {
                bildName = "tankCLy.png";
            }
            else if (tank is TankDefinitionSphere)
            {
                bildName = "spherical.png";
            }
            else if (tank is TankDefinitionSt)
            {
                // The cast is guarded by the is test above. Example: a standing tank with
                // OptionHeight 0 gives "tankCSt2.png".
                if (((TankDefinitionSt)tank).OptionHeight == 0)
                    bildName = "tankCSt2.png";
                else
                    bildName = "tankCSt.png";
            }
            else
            {
                bildName = "tankCSt.png";
            }

            return bildName;
        }

        // Bildliste für die Oberseite im Assistent für feststehende Behälter (mit Boden oben/unten) generieren
        [DtmFunctionAttribute("PictureGeneratorLinCalcUpperEnd")]
        public static string PictureGeneratorLinCalcUpperEnd(InstanceVariables instData, DtmContext context)
        {
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(instData, false, context);
            string bildName = string.Empty;
            TankEnd.CapType cType;
            // Any tank that is not a standing tank is cast to the lying model, so other tank
            // classes throw InvalidCastException here.
            if (tank is TankDefinitionSt)
            {
                cType = ((TankDefinitionSt)tank).top.Bodentyp;
            }
            else
            {
                cType = ((TankDefinitionLy)tank).top.Bodentyp;
            }

            // Three cap types share "kloepper". An unlisted cap type leaves bildName empty, so the
            // result is just the suffix, for example "Top.png".
            switch (cType)
            {
                case TankEnd.CapType.Dkloepper:
                case TankEnd.CapType.Dkorb:
                case TankEnd.CapType.D6608:
                    bildName = "kloepper";
                    break;
                case TankEnd.CapType.Dflach:
                    bildName = "flat";
                    break;
                case TankEnd.CapType.Dkugel:
                    bildName = "sphere";
                    break;
                case TankEnd.CapType.Dkegel:
                    bildName = "cone";
                    break;
                case TankEnd.CapType.DSchraeg:
                    bildName = "slope";
                    break;

            }
            // Standing tanks end in "Top.png" and lying tanks in "top.png". File name case
            // therefore matters where the file store is case-sensitive.
            if (tank is TankDefinitionSt)
            {
                bildName += "Top.png";
            }
            else
            {
                bildName += "top.png";
            }

            return bildName;
        }
        
        // Bildliste für die Unterseite im Assistent für feststehende Behälter (mit Boden oben/unten) generieren
        [DtmFunctionAttribute("PictureGeneratorLinCalcLowerEnd")]
        public static string PictureGeneratorLinCalcLowerEnd(InstanceVariables instData, DtmContext context)
        {
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(instData, false, context);
            string bildName = string.Empty;

            TankEnd.CapType cType;
            if (tank is TankDefinitionSt)
            {
                cType = ((TankDefinitionSt)tank).bottom.Bodentyp;
            }
            else
            {
                cType = ((TankDefinitionLy)tank).bottom.Bodentyp;
            }
            // An unlisted cap type leaves the base empty and returns just "Bottom.png".
            switch (cType)
            {
                // Same cap mapping as the upper end. Example: a lying tank with a cone bottom
                // gives "coneBottom.png".
                case TankEnd.CapType.Dkloepper:
                case TankEnd.CapType.Dkorb:
                case TankEnd.CapType.D6608:
                    bildName = "kloepper";
                    break;
                case TankEnd.CapType.Dflach:
                    bildName = "flat";
                    break;
                case TankEnd.CapType.Dkugel:
                    bildName = "sphere";
                    break;
                case TankEnd.CapType.Dkegel:
                    bildName = "cone";
                    break;
                case TankEnd.CapType.DSchraeg:
                    bildName = "slope";
                    break;

            }
            if (tank is TankDefinitionSt)
            {
                bildName += "Bottom.png";
            }
            else
            {
                bildName += "Bottom.png";
            }

            return bildName;
        }
        
        // Bildliste für den Leerabgleich generieren
        [DtmFunctionAttribute("PictureGeneratorLinCalcEmptyDistance")]
        public static string PictureGeneratorLinCalcEmptyDistance(InstanceVariables instData, DtmContext context, string pictureType, int blockNo)
        {
            String bildName = string.Empty;

            // Vessel type 3 selects the spherical variants.
            bool spherical = instData.GetVariable("LinAssist_VesselType").ValueInt == 3;

            int sensorType;
            DtmMethodArgument functionArguments = new DtmMethodArgument(instData, context, null);
            // The functions object is resolved from the context namespace and only used for the
            // Met8xx test.
            DtmMethodsBase devFct = DtmMethodsBase.GetFunctionsByNamespace(functionArguments.Context.FunctionNameSpace);
            // Met8xx devices read the sensor type from the function block. Other devices map
            // guided-wave to 5 and everything else to 4.
            if (devFct.IsMet8xx(functionArguments)) {
              // blockNo is only used here, to read the sensor type from the matching function
              // block.
              sensorType = instData.GetVariable("FbSensorType", "FB", blockNo).ValueInt;
            } else {
               ZalvarenSubDeviceId currentDevice = new ZalvarenSubDeviceId(functionArguments.Context.DeviceTypeId);
               // IsFlex is a static check on the parsed context id.
               if (P3Functions.IsFlex(currentDevice)) {
                      sensorType = 5; 
               } else {
                     sensorType = 4; 
               }
            }            

            // Sensor type 3 and unlisted types return an empty name.
            switch (sensorType)
            {
                // Sensor types 1 and 2 give a pressure picture that ignores the spherical flag.
                // Example: a guided-wave non-Met8xx device with vessel type 3 gets sensor type 5
                // and "PgFX_ADJ_3x08x_EmptyDist_Sph_Assi.png".
                case 1:
                case 2:
                    bildName = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
                    break;
                case 4:
                    if (spherical)
                        bildName = "PgPS_ADJ_1x169_EmptyDist_Sph_Assi.png";
                    else
                        bildName = "PgPS_ADJ_1x169_EmptyDist_Assi.png";
                    break;
                // Sensor type 14 shares the guided-wave pictures of type 5.
                case 5:
                case 14:
                    if (spherical)
                        bildName = "PgFX_ADJ_3x08x_EmptyDist_Sph_Assi.png";
                    else
                        bildName = "PgFX_ADJ_3x08x_EmptyDist_Assi.png";
                    break;
                case 3:
                    break;
            }

            return bildName;
        }

        // Bildliste für den Stutzenabgleich generieren
        [DtmFunctionAttribute("PictureGeneratorLinCalcSocketCorrection")]
        public static string PictureGeneratorLinCalcSocketCorrection(InstanceVariables instData, DtmContext context)
        {
            TankDefinitionBase TankData = TankDefinitionBase.GetTankFromVariables(instData, false, context);
            string bildName = string.Empty;

            bildName = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";

            return bildName;
        }

        [DtmFunctionAttribute("PictureGeneratorLinCalcHorizontalTankLevel")]
        public static string PictureGeneratorLinCalcHorizontalTankLevel(InstanceVariables instData, DtmContext context)
        {
            // Returns the fixed inclined-level assistant picture. The pressure counterpart below
            // returns the inclined-pressure picture.
            TankDefinitionBase TankData = TankDefinitionBase.GetTankFromVariables(instData, false, context);
            string bildName = string.Empty;
            bildName = "PgXX_Inclined_Level_Assi.png";
            return bildName;
        }

        [DtmFunctionAttribute("PictureGeneratorLinCalcHorizontalTankPressure")]
        public static string PictureGeneratorLinCalcHorizontalTankPressure(InstanceVariables instData, DtmContext context)
        {
            TankDefinitionBase TankData = TankDefinitionBase.GetTankFromVariables(instData, false, context);
            string bildName = string.Empty;
            bildName = "PgXX_Inclined_Pressure_Assi.png";
            return bildName;
        }

        // Bildliste zur Auswahl des Behältermodells generieren
        [DtmFunctionAttribute("PictureGeneratorLinCalcVesselType")]
        public static string PictureGeneratorLinCalcVesselType(InstanceVariables instData, DtmContext context)
        {
            // Vessel types 1 to 4 map to a picture, and any other value returns an empty name.
            int vsSelection = instData.GetVariable("LinAssist_VesselType").ValueInt;

            // Example: vessel type 2 gives "Lin_liegend.png", and 0 or 5 give an empty name.
            switch (vsSelection)
            {
                case 1:
                    return "Lin_lager.png";
                case 2:
                    return "Lin_liegend.png";
                case 3:
                    return "Lin_kugel.png";
                case 4:
                    return "LIN_seg.png";
                default:
                    return String.Empty;
            }
        }

        // Bildliste zur Auswahl des Behältermodells generieren
        [DtmFunctionAttribute("PictureGeneratorLinCalcSegmented")]
        public static string PictureGeneratorLinCalcSegmented(InstanceVariables instData, DtmContext context, string selectedItem)
        {
            String bildName = string.Empty;
            // A null or unknown segment name returns an empty name.
            if (selectedItem != null)
            {
                // Matching is exact and case-sensitive, so "Box" or "cone" return an empty name.
                // For cones "_dn" gives the plain picture and "_up" the "2" picture, while
                // pyramids use the opposite order.
                switch (selectedItem)
                {
                    case "box":
                        bildName = "segBox.png";
                        break;
                    case "cone_dn":
                        bildName = "segCone.png";
                        break;
                    case "cone_up":
                        bildName = "segCone2.png";
                        break;
                    case "cylinder":
                        bildName = "segCyl.png";
                        break;
                    case "pyramid_up":
                        bildName = "segPyr.png";
                        break;
                    case "pyramid_dn":
                        bildName = "segPyr2.png";
                        break;
                }
            }
            return bildName;
        }
        #endregion
    }
}
