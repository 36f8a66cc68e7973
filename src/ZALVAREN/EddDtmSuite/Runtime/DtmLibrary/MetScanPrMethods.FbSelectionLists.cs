/*
 * Builds the option lists that the device editor shows for the FB and EB blocks, linearization,
 * scaling units, totalizers and the PLS values of this device family. Each list builder returns a
 * new SelectionList whose item keys are the values written to the matching variable and whose
 * labels come from arg.Dictionary text keys or from the HART unit table. The items offered depend
 * on the current configuration, read through arg.Variables from the block in arg.BlockNo or from
 * fixed blocks 1 and 2, on arg.Context.DeviceTypeId, and on IsCompatibleVersion checks. A few
 * helpers sit beside the lists: mapping a scaling unit to a totalizer unit, computing the 0 % and
 * 100 % scaling values, reporting the lock state, and assembling the key storage command string.
 * No method keeps state between calls, so they can be called in any order.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using ZALVAREN.EddDtmSuite.Runtime;
    using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using Newtonsoft.Json;
using System.Web;

    #endregion

    public partial class MetScanPrMethods : DtmMethodsBase
    {
        /// <summary>
        /// Messwerte für den PLS-Ausgang (Werte von PbValueSel, siehe PbValueSelectionList); die
        /// P1-Werte sind die Basiswerte, zu denen PbValueSelectionC62List die FB-Nummer addiert.
        /// </summary>
        public enum PLSvalues
        {
            /// <summary>
            /// Values 0 to 5 are stored as they are by PbValueSelectionList. They stay below 16, so
            /// they never collide with the P1 bases below.
            /// </summary>
            NotAssigned = 0,
            SensorValue = 1,
            Logic = 2,
            Fixfrequency = 3,
            Totalizer1 = 4,
            Totalizer2 = 5,
            /// <summary>
            /// The P1 bases are spaced 16 apart. PbValueSelectionC62List adds an FB number of at
            /// most 12 to them, so the ranges stay separate. For example, P1NotAssigned + 12 = 28,
            /// which is still below P1SensorValue = 32.
            /// </summary>
            P1NotAssigned = 16,
            P1SensorValue = 32,
            P1Logic = 48,
            P1Fixfrequency = 64
        }


        /// <summary>
        /// Returns five fixed entries keyed "1" to "5". These keys are exactly the preselection
        /// values that FbOpenChannelTypeList switches on, so the value chosen here is passed to it
        /// as its second argument.
        /// </summary>
        public SelectionList FbOpenChannelTypePreSelectionList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor1_sId_160301_082614")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editor1_sId_160301_082630")));
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor1_sId_160301_082644")));
            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("editor1_sId_160301_082704")));
            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("editor1_sId_160301_082723")));

            return list;
        }


        /// <summary>
        /// Returns the concrete open channel types for one preselection key from
        /// FbOpenChannelTypePreSelectionList. Any preselection outside 1 to 5 falls through the
        /// switch and yields an empty list.
        /// </summary>
        public SelectionList FbOpenChannelTypeList(DtmMethodArgument arg, int preselection)
        {
            int FbType = 0;
            // FbType is read from the FbType variable of this block. If
            // the FbType variable is missing, FbType stays 0.
            InstanceVariable var = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);
            if (var != null) 
            { 
                FbType = var.ValueInt; 
            }
            
            SelectionList list = new SelectionList();

            // Item keys are the stored type codes, so the display order does not match numeric
            // order. In case 1, for example, "6" is listed before "5" and "8".
            switch (preselection)
            {
                // fest angeboten:
                case 1 :    // FbPreSel->FbWeir
                    list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));    // Thomson ISO 1438
                    list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));    // Parabolisch
                    list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014")));     // Rampe
                    list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor2_sId_48")));    //  freie Linearisierung
                    break;

                case 2 :    // FbPreSel->FbFlume
                    list.Items.Add(new SelctionListItem("241", arg.Dictionary.Text("editor1_sId_160301_082432")));  // Venturi Rinne
                    list.Items.Add(new SelctionListItem("242", arg.Dictionary.Text("editor1_sId_160301_082450")));  // HCF Throat Rinne
                    list.Items.Add(new SelctionListItem("243", arg.Dictionary.Text("editor1_sId_160301_165558")));  // LL HCF-Rinne
                    list.Items.Add(new SelctionListItem("244", arg.Dictionary.Text("editor1_sId_160301_082520")));  // ISCO FlumeRinne
                    list.Items.Add(new SelctionListItem("245", arg.Dictionary.Text("editor1_sId_160301_082532")));  // Palmer-Bowlus-Rinne
                    list.Items.Add(new SelctionListItem("246", arg.Dictionary.Text("editor1_sId_160301_082545")));  // NF Rinne
                    break;

                case 3 :    // FbPreSel->3.Messstelle
                    // For a differential measurement FB, preselections 3 and 4 produce an empty
                    // list, because their only entry is left out.
                    if (FbType != (int)MetScanPrMethods.FbTypes.DifflowMeasurement_e)
                    {
                        // FbPreSel->Wenn3.Messstelle keine Differenzmessung
                        list.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("editor2_sId_772"))); // Berechnung
                    }
                    break;


                case 4 :    // FbPreSel->4.Messstelle
                    if (FbType != (int)MetScanPrMethods.FbTypes.DifflowMeasurement_e)
                    {   // FbPreSel->Wenn3.Messstelle keine Differenzmessung
                        list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("editor2_sId_771"))); // Berechnung
                    }
                    break;

                case 5 :    // FbPreSel->Value
                    // MaxLtCount is read without a block and re-read on every pass of the loop
                    // condition. A value of 0 or less adds no items.
                    for (int i = 0; i < arg.Variables.GetVariable("MaxLtCount").ValueInt; i++)   // Variable von applikatorische_function.ltxt
                    {
                        // Worked example: with MaxLtCount = 3, the keys are "128", "129" and
                        // "130", labelled with text 6007 formatted with "1", "2" and "3".
                        // Linearisierung builds the same table entries.
                        string SelX = (128 + i).ToString();
                        list.Items.Add(new SelctionListItem(SelX, arg.Dictionary.Text("6007", (i + 1).ToString())));
                    }
                    break;
            }

            return list;
        }





        [DtmFunction(@"Liste der möglichen Sensormessgrößen eines EBs zur Messstelle definiert durch arg.BlockNo(=FB-Nr!)")]
        [UsedVariables("FbSourceBlock,EbSensorTypeSel,ApplicationSel,ApprovalWhg")]
        [UsedFunctions()]
        public virtual SelectionList EbValueList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            // FbSourceBlock of this FB holds, as a string, the address of the EB block that feeds
            // it. Int32.Parse throws if that string is not a whole number, and the exception is
            // not caught here.
            int EbAdr = Int32.Parse(arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueStr);
            // The sensor type is read from that EB block, not from the FB in arg.BlockNo.
            int ebSensorType = Int32.Parse(arg.Variables.GetVariable("EbSensorTypeSel", "EB", EbAdr).ValueStr);

            // The integer is cast to BlockDefFB.SensorTypes, while the item keys come from
            // BlockDefEB.SensorValues. A sensor type with no case below, such as Rfc, leaves the
            // list empty.
            switch ((BlockDefFB.SensorTypes)ebSensorType)
            {
                case BlockDefFB.SensorTypes.Son:
                case BlockDefFB.SensorTypes.Puls:
                case BlockDefFB.SensorTypes.Flex:
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Phys).ToString(), arg.Dictionary.Text("8")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Primary).ToString(), arg.Dictionary.Text("6112")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Secondary).ToString(), arg.Dictionary.Text("6113")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Third).ToString(), arg.Dictionary.Text("6114")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Forth).ToString(), arg.Dictionary.Text("6115")));
                    break;

                case BlockDefFB.SensorTypes.InterfaceFlex:
                    // The approval flag is compared as the string "0". Any other string, including
                    // "1", hides the Phys entry, while DistLevelFlex67 and the four numbered
                    // values are always added.
                    if (arg.Variables.GetVariable("FbApprovalWhg", "FB", arg.BlockNo).ValueStr == "0") //immer OUT=false:Direkte Zuweisung ohne Skalierung
                        list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Phys).ToString(), arg.Dictionary.Text("130")));    //Immer anzeigen, wenn nicht ZG
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.DistLevelFlex67).ToString(), arg.Dictionary.Text("editor2_sId_825")));

                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Primary).ToString(), arg.Dictionary.Text("6112")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Secondary).ToString(), arg.Dictionary.Text("6113")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Third).ToString(), arg.Dictionary.Text("6114")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Forth).ToString(), arg.Dictionary.Text("6115")));
                    break;

                case BlockDefFB.SensorTypes.Bar:
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Phys).ToString(), arg.Dictionary.Text("10144")));
                    // Temp is offered only when both conditions hold: FbApprovalWhg is "0" and the
                    // global ApplicationSel is not Level. Phys and the four numbered values are
                    // added regardless.
                    if (arg.Variables.GetVariable("FbApprovalWhg", "FB", arg.BlockNo).ValueStr == "0" && (arg.Variables.GetVariable("ApplicationSel").ValueInt != (int)BlockDefFB.ApplicationTypes.Level))	//Nur ohne ZG anzeigen, nicht fr Level	
                        list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Temp).ToString(), arg.Dictionary.Text("19")));

                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Primary).ToString(), arg.Dictionary.Text("6112")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Secondary).ToString(), arg.Dictionary.Text("6113")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Third).ToString(), arg.Dictionary.Text("6114")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Forth).ToString(), arg.Dictionary.Text("6115")));
                    break;

                case BlockDefFB.SensorTypes.Cap:
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Phys).ToString(), arg.Dictionary.Text("176")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Primary).ToString(), arg.Dictionary.Text("6112")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Secondary).ToString(), arg.Dictionary.Text("6113")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Third).ToString(), arg.Dictionary.Text("6114")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Forth).ToString(), arg.Dictionary.Text("6115")));
                    break;

                // Dif and HART sensors get only the four numbered values and no Phys entry.
                case BlockDefFB.SensorTypes.Dif:
                case BlockDefFB.SensorTypes.HART:
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Primary).ToString(), arg.Dictionary.Text("6112")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Secondary).ToString(), arg.Dictionary.Text("6113")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Third).ToString(), arg.Dictionary.Text("6114")));
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Forth).ToString(), arg.Dictionary.Text("6115")));
                    break;



                // Current sensors get only the Phys entry, labelled with text 7059.
                case BlockDefFB.SensorTypes.Current:
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Phys).ToString(), arg.Dictionary.Text("7059")));
                    break;

                // An undefined sensor type still yields a single entry, so the list is not empty
                // in that case.
                case BlockDefFB.SensorTypes.Undefined:
                    list.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Undefined).ToString(), arg.Dictionary.Text("6071")));
                    break;
            }
            return list;
        }

        [DtmFunction()]
        [UsedVariablesAttribute()]
        [UsedFunctions()]
        public override SelectionList Linearisierung(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            // The result of CheckIfDifDurchfluss chooses between a short list and the full list.
            // Both lists start with key "0" and end with the MaxLtCount table entries.
            if (this.CheckIfDifDurchfluss(arg))
            {
                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003")));	// vorh prog. Tabels

                // The Free entry is added only when this block has an FbType variable. The value
                // of FbType is not checked.
                InstanceVariable var = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);
                if (var != null)
                {
                    list.Items.Add(new SelctionListItem(((int)MetScanPrMethods.LinearizationTypes.Free).ToString(), arg.Dictionary.Text("editor2_sId_48")));
                }

                for (int i = 0; i < arg.Variables.GetVariable("MaxLtCount").ValueInt; i++)   // Variable von applikatorische_function.ltxt
                {
                    string SelX = (128 + i).ToString();
                    list.Items.Add(new SelctionListItem(SelX, arg.Dictionary.Text("6007", (i + 1).ToString())));
                }
            }
            else
            {
                // The full list adds keys "1" and "2" for the create and edit actions, the fixed
                // curves "6" and "5", which use the same text keys as case 1 of
                // FbOpenChannelTypeList, and the Ramp entry, which is always present in this
                // branch.
                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003")));	// vorh prog. Tabels
                list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));	// Create
                list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039")));	// Edit
                list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));
                list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));
                InstanceVariable var = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);
                if (var != null)
                {
                    list.Items.Add(new SelctionListItem(((int)MetScanPrMethods.LinearizationTypes.Free).ToString(), arg.Dictionary.Text("editor2_sId_48")));
                }
                list.Items.Add(new SelctionListItem(((int)MetScanPrMethods.LinearizationTypes.Ramp).ToString(), arg.Dictionary.Text("3014")));

                for (int i = 0; i < arg.Variables.GetVariable("MaxLtCount").ValueInt; i++)   // Variable von applikatorische_function.ltxt
                {
                    string SelX = (128 + i).ToString();
                    list.Items.Add(new SelctionListItem(SelX, arg.Dictionary.Text("6007", (i + 1).ToString())));
                }
            }

            return list;
        }

        [DtmFunction(@"Eingangszuordnung Differenzmessung")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual SelectionList FbDifferenceSelection(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Key "1" is hidden when the global ApplicationSel is Level or Union. Key "2" is
            // always added, so the list is never empty.
            if (arg.Variables.GetVariable("ApplicationSel").ValueInt != (int)BlockDefFB.ApplicationTypes.Level
                && arg.Variables.GetVariable("ApplicationSel").ValueInt != (int)BlockDefFB.ApplicationTypes.Union)
            {
                list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("6073")));	// Messstellen zuordnen
            }
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("6095")));	// Eingng zugeordneten EBs
            return list;
        }


        [DtmFunction(@"Messwertauswahl Differenzmessung")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual SelectionList FbValueSelList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            // Only devices with type id 160625 get options. Every other device type receives an
            // empty list.
            if (arg.Context.DeviceTypeId != "160625") return list;
            // These two entries use the integer constructor with literal, untranslated labels and
            // are always the first two items.
            list.Items.Add(new SelctionListItem((int)BlockDefFB.DiffValueSettings.InterfaceLevel, "%"));	//  %
            list.Items.Add(new SelctionListItem((int)BlockDefFB.DiffValueSettings.LinearizedInterfaceLevel, "lin%"));	//  lin%

            // The Level entry is considered only when EB blocks 1 and 2 both deliver Phys or
            // DistLevelFlex67; each block may use either of the two. Blocks 1 and 2 are fixed here
            // and do not depend on arg.BlockNo.
            if ((arg.Variables.GetVariable("EbValueSel", "EB", 1).ValueInt == (int)BlockDefEB.SensorValues.Phys
                    || arg.Variables.GetVariable("EbValueSel", "EB", 1).ValueInt == (int)BlockDefEB.SensorValues.DistLevelFlex67)
                && (arg.Variables.GetVariable("EbValueSel", "EB", 2).ValueInt == (int)BlockDefEB.SensorValues.Phys
                    || arg.Variables.GetVariable("EbValueSel", "EB", 2).ValueInt == (int)BlockDefEB.SensorValues.DistLevelFlex67))
            {
                // The defaults "a" and "b" differ on purpose. Two sensor types that match no case
                // below then never compare equal, so no Level entry is offered for them.
                string sensorText1 = "a";	// alle anderen
                switch (arg.Variables.GetVariable("EbSensorTypeSel", "EB", 1).ValueInt)
                {
                    // Ultrasonic
                    case (int)BlockDefFB.SensorTypes.Son:
                    //PulsFlex 1188235 begin
                    case (int)BlockDefFB.SensorTypes.Puls:

                    //PulsFlex 1188235 end
                    case (int)BlockDefFB.SensorTypes.Flex:
                    case (int)BlockDefFB.SensorTypes.Rfc:

                        sensorText1 = "8";    // Distanz
                        break;

                    // Radar
                    case (int)BlockDefFB.SensorTypes.Bar:
                        sensorText1 = "10144";

                        break;

                    // Kapazität
                    case (int)BlockDefFB.SensorTypes.Cap:
                        sensorText1 = "176";
                        break;

                    default:
                        break;
                }

                string sensorText2 = "b";	// alle anderen
                switch (arg.Variables.GetVariable("EbSensorTypeSel", "EB", 2).ValueInt)
                {
                    // Ultrasonic
                    case (int)BlockDefFB.SensorTypes.Son:
                    case (int)BlockDefFB.SensorTypes.Puls:
                    case (int)BlockDefFB.SensorTypes.Flex:
                    case (int)BlockDefFB.SensorTypes.Rfc:

                        sensorText2 = "8";    // Distanz
                        break;

                    // Radar
                    case (int)BlockDefFB.SensorTypes.Bar:
                        sensorText2 = "10144";
                        break;

                    // Kapazität
                    case (int)BlockDefFB.SensorTypes.Cap:
                        sensorText2 = "176";
                        break;

                    default:
                        break;
                }
                // Worked example: Son on EB 1 and Flex on EB 2 both give "8", so Level is added
                // with text 8. Son on EB 1 and Bar on EB 2 give "8" and "10144", so nothing is
                // added.
                if (sensorText1 == sensorText2)
                {
                    list.Items.Add(new SelctionListItem((int)BlockDefFB.DiffValueSettings.Level, arg.Dictionary.Text(sensorText1)));	//  Füllsthöhe
                }
            }
            else if (arg.Variables.GetVariable("EbSensorTypeSel", "EB", 1).ValueInt == (int)BlockDefFB.SensorTypes.HART && arg.Variables.GetVariable("EbSensorTypeSel", "EB", 2).ValueInt == (int)BlockDefFB.SensorTypes.HART)
            {
                // This branch is an else-if, so it runs only when the Phys/DistLevelFlex67
                // condition above failed. It needs HART sensors on both EB blocks.
                list.Items.Add(new SelctionListItem((int)BlockDefFB.DiffValueSettings.HartValueOrPercent, arg.Dictionary.Text("3804")));	//  %
            }

            // Temperature compensation depends only on FB blocks 1 and 2 having the same scaling
            // unit code, regardless of the sensor types.
            if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt == arg.Variables.GetVariable("FbScalingUnitSel", "FB", 2).ValueInt)
            {
                list.Items.Add(new SelctionListItem((int)BlockDefFB.DiffValueSettings.TemperatureCompensation, arg.Dictionary.Text("6037")));	//  Temperaturkompensation
            }

            // Velocity is offered when both EB blocks deliver Temp. This condition cannot hold
            // when the Level branch ran, because both conditions test the same EbValueSel
            // variables for different values.
            if (arg.Variables.GetVariable("EbValueSel", "EB", 1).ValueInt == (int)BlockDefEB.SensorValues.Temp
                && arg.Variables.GetVariable("EbValueSel", "EB", 2).ValueInt == (int)BlockDefEB.SensorValues.Temp)
            {
                list.Items.Add(new SelctionListItem((int)BlockDefFB.DiffValueSettings.Velocity, arg.Dictionary.Text("19")));	//  Strömungsgeschw
            }

            return list;
        }

        [DtmFunction()]
        [UsedVariables()]
        public override SelectionList SkalierungMessgroesse(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            // Keys 0 to 5 are always present. Key 6 is never offered by this list.
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editor2_sId_130128_134710")));	// keine Skalierung
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2611")));						// Flow
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("2610")));						// Level
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("78")));						// frei
            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10144")));					// Spannung
            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("57")));						// Temperatur
            // The N and S version checks are independent, so either extra entry can appear without
            // the other.
            if (this.IsCompatibleVersion("N", arg.Variables))
            {
                list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("19")));					// Geschwindigkeit
            }
            if (this.IsCompatibleVersion("S", arg.Variables))
            {
                list.Items.Add(new SelctionListItem(((int)MetScanPrMethods.Messgroessen.Messgroesse_SUMMENZAHLER).ToString(), arg.Dictionary.Text("2914")));	 // Summenzähler
            }

            return list;
        }

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions("MetScanPrMethods.IsCompatibleVersion,CheckSiLimited")]
        public override SelectionList SkalierungsMehListe(DtmMethodArgument arg, int messgroesse, string mode)
        {
            SelectionList list = new SelectionList();
            // This initial one-element array is replaced by every branch of the switch below.
            int[] arrList = new int[1];

            ZalvarenSubDeviceId zalvaren = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // The version checks in the switch go through the instance registered for the
            // context's function namespace, not through this instance.
            MetScanPrMethods funcs = MetScanPrMethods.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

            switch (messgroesse)
            {
                // The S version check adds three more codes to the list for Messgroesse_Null.
                case (int)MetScanPrMethods.Messgroessen.Messgroesse_Null:
                    if (funcs.IsCompatibleVersion("S", arg.Variables))
                        arrList = new int[] { 57, 251, 240, 241, 242 };
                    else
                        arrList = new int[] { 57, 251 };
                    break;
                case (int)MetScanPrMethods.Messgroessen.Messgroesse_LUFT:
                    if (funcs.IsCompatibleVersion("O", arg.Variables))
                    {
                        arrList = new int[] { 61, 62, 63, 60, 64, 65, 125 };
                    }
                    else
                    {
                        arrList = new int[] { 61, 62, 63 };
                    }
                    break;

                case (int)MetScanPrMethods.Messgroessen.Messgroesse_DURCHFLUSS:
                    if (funcs.IsCompatibleVersion("O", arg.Variables))
                    {
                        arrList = new int[] { 41, 236, 43, 113, 40, 112, 46, 42, 111, 124, 110 };
                    }
                    else
                    {
                        arrList = new int[] { 41, 236, 43, 113, 40, 112 };
                    }
                    break;

                case (int)MetScanPrMethods.Messgroessen.Messgroesse_MASSE:
                    arrList = new int[] { 49, 48, 45, 47, 44 };
                    break;

                case (int)MetScanPrMethods.Messgroessen.Messgroesse_SPANNUNGSMESSUNG:
                    arrList = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };
                    break;

                case (int)MetScanPrMethods.Messgroessen.Messgroesse_TEMPERATUR:

                    if (funcs.IsCompatibleVersion("O", arg.Variables))
                    {
                        arrList = new int[] { 24, 17, 138, 25, 28, 131, 19, 29, 80, 81, 82, 83, 22, 16, 136, 235, 23, 26, 15, 130, 27, 132, 133, 134, 135, 137, 18, 30, 31, 70, 71, 72, 73, 74, 75, 76, 84, 85, 86, 87, 88, 77, 78, 79 };
                    }
                    else
                    {
                        arrList = new int[] { 24, 17, 138, 28, 131, 19, 80, 81, 82, 22, 16, 136, 26, 15, 130, 73, 74, 75 };
                    }

                    break;

                case (int)MetScanPrMethods.Messgroessen.Messgroesse_VOLUMEN:
                    arrList = new int[] { 32, 33, 35 };
                    break;

                case (int)MetScanPrMethods.Messgroessen.Messgroesse_SUMMENZAHLER:
                    arrList = new int[] { 92, 96, 91, 95, 97, 94, 93, 98, 99, 101, 103, 102, 105, 106, 104, 90 };
                    break;

                // An unknown measurand gives a one-element array holding 0. That array still goes
                // through CheckSiLimited and the label loop, so the list can contain an entry
                // keyed "0".
                default:
                    arrList = new int[1];
                    break;
            }

            // The filtered array from CheckSiLimited sets both the items and their order. Each key
            // is the unit code as a string.
            arrList = this.CheckSiLimited(arrList, arg);

            // The labels come from the HART unit table built for this device type id. Labels are
            // looked up only for the codes that remain after filtering.
            UnitList unitList = new UnitList((int)UnitList.Table.HART, arg.Context.DeviceTypeId);

            for (int i = 0; i < arrList.Length; i++)
            {
                list.Items.Add(new SelctionListItem(arrList[i].ToString(), unitList.Unit(arrList[i])));
            }

            return list;
        }

        [DtmFunction(@"Nachkommastellen Summenzähler")]
        [UsedVariables()]
        [UsedFunctions()]
        public SelectionList FbTotalizerDecimalPointSelList()
        {
            SelectionList list = new SelectionList();
            // The key is the number of decimal places. Every mask keeps nine digit positions and
            // only moves the decimal point, from "#########" for 0 to "#####.####" for 4.
            list.Items.Add(new SelctionListItem("0", "#########"));
            list.Items.Add(new SelctionListItem("1", "########.#"));
            list.Items.Add(new SelctionListItem("2", "#######.##"));
            list.Items.Add(new SelctionListItem("3", "######.###"));
            list.Items.Add(new SelctionListItem("4", "#####.####"));
            return list;
        }

        [DtmFunction(@"Totalizer Einheiten")]
        [UsedVariables]
        [UsedFunctions]
        public virtual SelectionList FbTotalizerUnitList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            #region Applikations Variablen

            int[] arrList;

            // The O version appends more flow codes and the second group of codes to the six base
            // codes. The result then goes through the same CheckSiLimited filter as
            // SkalierungsMehListe.
            if (this.IsCompatibleVersion("O", arg.Variables))
            {
                arrList = new int[] { 41, 236, 43, 113, 40, 112, 46, 42, 111, 124, 110, 61, 62, 63, 60, 64, 65, 125 };
            }
            else
            {
                arrList = new int[] { 41, 236, 43, 113, 40, 112};
            }

            arrList = this.CheckSiLimited(arrList, arg);

            #endregion

            for (int i = 0; i < arrList.Length; i++)
            {
                // A new HART unit table is built on each pass, without a device type id. Only the
                // label lookup uses it.
                UnitList unitList = new UnitList((int)UnitList.Table.HART);
                list.Items.Add(new SelctionListItem(arrList[i].ToString(), unitList.Unit(arrList[i])));
            }
            return list;
        }


        /// <summary>
        /// Konvertierung der Skalierungseinheit in die englische Einheit eines Totalisers. Wird für den QRG benötigt.
        /// </summary>
        /// <param name="skalUnit">Skalierungseinheit</param>
        /// <returns>Totalisereinheit</returns>
        [DtmFunction(@"Totalizer Einheiten")]
        [UsedVariables]
        [UsedFunctions]
        public int ChangeTotalizerUnit(int skalUnit)
        {
            // Every result code maps to itself when passed in again: 41, 43, 40, 112, 61, 63, 62,
            // 64 and 65 each lie in their own group, and the pass-through codes return unchanged.
            // Applying the method twice therefore gives the same result as applying it once.
            int unit = 0;

            switch (skalUnit)
            {
                // Worked example: 24 maps to 41 and 136 maps to 40.
                case 17:
                case 24:
                case 41:
                case 138:
                    // 17 = m/h;24 = m³/h;41=m³/h (Percent);138 = m³/h (klass. 0)
                    unit = 41; //m³
                    break;
                case 19:
                case 28:
                case 29:
                case 43:
                case 131:
                    //19 = gpm(US);28 = USgal/min;29 = Imp.Gal/min;43 = USgal/min (Percent);131 = USgal/min (klass. 0)
                    unit = 43; // USgal
                    break;
                case 16:
                case 22:
                case 23:
                case 31:
                case 40:
                case 42:
                case 136:
                case 235:
                    //16 = l/min;22 = l/h;23 = l/s;31 = bls/h;40 = l/s (Percent);42 = l/h (Percent);136 = l/s (klass. 0);235 = gpm/s(US)
                    unit = 40; // Liter
                    break;
                case 15:
                case 26:
                case 27:
                case 112:
                case 130:
                    //15 = kg/h;26 = kg/s;27 = kg/min;112 = kg/s (Percent);130 = kg/s (klass. 0)
                    unit = 112; //kg
                    break;

                case 61:
                case 73:
                case 74:
                case 75:
                case 76:
                    //61 = °C;73 = degF;74 = degR;75 = Ku;76 = degRe
                    unit = 61; // degC
                    break;

                case 63:
                case 80:
                case 81:
                case 82:
                case 83:
                    //63 = psi;80 = Pa;81 = MPa;82 = hPa;83 = kPa
                    unit = 63; //psi

                    break;
                case 62:
                case 77:
                case 78:
                case 79:
                    //62 = bar;77 = mbar;78 = Torr;79 = mmHg
                    unit = 62; //bar

                    break;
                case 64:
                case 84:
                case 85:
                case 86:
                    //64 = m WS;84 = inch WC;85 = inch WC (4 °C);86 = ft WC (4 °C)
                    unit = 64; //m WS

                    break;
                case 65:
                case 87:
                case 88:
                    //65 = mm Hg;87 = inch Hg;88 = inch Hg (0 °C)
                    unit = 65; //mm Hg

                    break;
                // These four codes are returned unchanged, for example 236 yields 236.
                case 60:
                case 113:
                case 125:
                case 236:
                    unit = skalUnit; //engineering;112 = kg/s (Percent);125 = kg/h (Percent);236 = kg
                    break;

                // Any code not listed above, including 0, yields 0. Callers can use 0 to tell that
                // no totalizer unit exists for the scaling unit.
                default:
                    unit = 0; // nicht aus Liste!
                    break;
            }

            return unit;
        }

        [DtmFunction(@"Messwertauswahl PLS")]
        [UsedVariables]
        [UsedFunctions]
        public SelectionList PbValueSelectionList(DtmMethodArgument arg)
        {
            // For device type 160662 the empty branch leaves the list empty. That device's values
            // are built by PbValueSelectionC62List instead, so exactly one of the two methods
            // returns items for any device type.
            SelectionList list = new SelectionList();

            // Device MetScanPr C62 -> show no Pls
            if (arg.Context.DeviceTypeId == "160662")
            {

            }
            else
            {
                // The keys are the plain PLSvalues numbers 0 to 3, passed through the integer
                // constructor of the list item.
                list.Items.Add(new SelctionListItem((int)PLSvalues.NotAssigned, arg.Dictionary.Text("3804")));
                list.Items.Add(new SelctionListItem((int)PLSvalues.SensorValue, arg.Dictionary.Text("9")));
                list.Items.Add(new SelctionListItem((int)PLSvalues.Logic, arg.Dictionary.Text("11")));
                list.Items.Add(new SelctionListItem((int)PLSvalues.Fixfrequency, arg.Dictionary.Text("10")));

                // Totalizer1 requires device type 160391 or 161391, FB block 1 of totalizer type,
                // and FbTotalizerEnabled set to 1. Block 1 is fixed and does not depend on
                // arg.BlockNo.
                if ((arg.Context.DeviceTypeId == "160391") || (arg.Context.DeviceTypeId == "161391"))
                {
                    if (arg.Variables.GetVariable("FbType", "FB", 1).ValueInt == (int)MetScanPrMethods.FbTypes.Category_Totalizer_e)
                    {
                        if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", 1).ValueInt == 1)
                        {
                            list.Items.Add(new SelctionListItem((int)PLSvalues.Totalizer1, arg.Dictionary.Text("editor2_sId_130522_080040")));
                        }

                    }

                }
                // Totalizer2 is checked on its own and also needs the V version. It can therefore
                // appear without Totalizer1 when only FbTotalizer2Enabled is 1.
                if (((arg.Context.DeviceTypeId == "160391") || (arg.Context.DeviceTypeId == "161391")) && this.IsCompatibleVersion("V", arg.Variables))
                {
                    if (arg.Variables.GetVariable("FbType", "FB", 1).ValueInt == (int)MetScanPrMethods.FbTypes.Category_Totalizer_e)
                    {
                        if (arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", 1).ValueInt == 1)
                        {
                            list.Items.Add(new SelctionListItem((int)PLSvalues.Totalizer2, arg.Dictionary.Text("editor2_sId_130522_080122")));
                        }

                    }

                }
            }


            return list;
        }

        [DtmFunction(@"Messwertauswahl PLS für C62")]
        [UsedVariables("PbSourceBlock")]
        [UsedFunctions("ItemNoFromBlockNo,BlockNoFromItemNo")]
        public SelectionList PbValueSelectionC62List(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Device MetScanPr C62 -> show PLS values for P - Device  
            if (arg.Context.DeviceTypeId == "160662")
            {
                // PbSourceBlock of the PB block in arg.BlockNo names the FB block that is the
                // source of the values.
                int sourceBlock = arg.Variables.GetVariable("PbSourceBlock", "PB", arg.BlockNo).ValueInt;

                int FB = 0;

                // The source block is passed through ItemNoFromBlockNo and then BlockNoFromItemNo
                // with the fixed type id 160662 and block type FB, and the number returned is used
                // as FB.
                FB = BlockNoFromItemNo(ItemNoFromBlockNo(sourceBlock, "FB", "160662"), "FB", "", "160662");

                // Worked example: FB = 2 gives the keys 18, 34, 50 and 66, that is, each P1 base
                // plus 2.
                if (FB < 13)		// == 14 Spez: P1 x x; P1 = 0 .. 13; x = 2 .. 4
                {
                    list.Items.Add(new SelctionListItem((int)PLSvalues.P1NotAssigned + FB, arg.Dictionary.Text("3804")));
                    list.Items.Add(new SelctionListItem((int)PLSvalues.P1SensorValue + FB, arg.Dictionary.Text("9")));
                    list.Items.Add(new SelctionListItem((int)PLSvalues.P1Logic + FB, arg.Dictionary.Text("11")));
                    list.Items.Add(new SelctionListItem((int)PLSvalues.P1Fixfrequency + FB, arg.Dictionary.Text("10")));
                }
                else												// == 13 Spez: P1 P2 P3			
                {
                    // For FB of 13 or more, only one entry is offered, keyed with FB itself rather
                    // than with a base plus FB.
                    list.Items.Add(new SelctionListItem(FB, arg.Dictionary.Text("3804")));
                }
            }
            return list;
        }



        [DtmFunction(@"Nachkommastellen PLS")]
        [UsedVariables]
        [UsedFunctions]
        public SelectionList PbDecimalPointSelList()
        {
            SelectionList list = new SelectionList();
            // The key is the number of decimal places. Unlike the totalizer masks, these show a
            // single integer digit followed by that many decimal places.
            list.Items.Add(new SelctionListItem("0", "#"));
            list.Items.Add(new SelctionListItem("1", "#.#"));
            list.Items.Add(new SelctionListItem("2", "#.##"));
            list.Items.Add(new SelctionListItem("3", "#.###"));
            list.Items.Add(new SelctionListItem("4", "#.####"));
            return list;
        }

        [DtmFunction()]
        [UsedVariables()]
        [DDExportableList]
        public override SelectionList SilParameterList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            // Six fixed entries keyed 1 to 6. The labels are the only lookups, so the list does
            // not depend on the configuration.
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("editor3_sId_370")));
            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("editor3_sId_371")));
            list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("editor3_sId_372")));
            list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("editor3_sId_373")));
            list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("editor3_sId_374")));
            list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("editor3_sId_375")));
            return list;
        }


        /// <summary>
        /// Berechnet die 0 und 100% Werte fuer den angegebenen Block.
        /// </summary>
        /// <param name="arg">Methoden Argument.</param>
        /// <param name="percent0">0% Wert, Referenz.</param>
        /// <param name="percent100">100% Wert, Referenz.</param>
        /// <param name="scalingUnit">Skalierungseinheit.</param>
        /// <returns>True, wenn fehlerfrei.</returns>
        public override bool Scaled0And100PercentValues(DtmMethodArgument arg, ref double percent0, ref double percent100, ref int scalingUnit)
        {
            // The method returns false only when an exception is caught below.
            bool success = true;
            // zalvaren and measType are computed but not used in the calculation below.
            ZalvarenSubDeviceId zalvaren = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes measType = zalvaren.MeasType;

            try
            {
                // calculate linear equation ( scale from FF Monitor)
                // 4 mA -> y0 = PercentScalingBeginn
                // 20 mA -> y100 = PercentScalingBeginn + 100 * Range / 16 mA

                double iOut0 = 0;
                // With iOut0 = 0 and iOut100 = 100, the divisor is always 100, so the division
                // cannot be by zero.
                double iOut100 = 100;
                double scalingBeginn = arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).ValueDbl;
                double scalingEnd = arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl;
                // With iOut0 = 0 the subtracted term is 0, so percent0 equals FbScalingMin and
                // percent100 equals FbScalingMax. Worked example: min 2 and max 10 give percent0 =
                // 2 and percent100 = 2 + 100 * 8 / 100 = 10.
                percent0 = scalingBeginn - ((scalingEnd - scalingBeginn) / (iOut100 - iOut0) * iOut0);
                percent100 = percent0 + 100.0 * (scalingEnd - scalingBeginn) / (iOut100 - iOut0);
                // The ref values are written one by one. If reading FbScalingUnitSel throws,
                // percent0 and percent100 have already been overwritten while scalingUnit keeps
                // the caller's value, even though the method returns false.
                scalingUnit = arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt;
            }
            catch (Exception ex)
            {
                // The exception is only written to the debug output under the category
                // "P3Functions" and is not rethrown, so callers must check the returned flag.
                Debug.WriteLine("Scaled0And100PercentValues Error: " + ex.Message, "P3Functions");
                success = false;
            }

            return success;
        }

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions]
        public virtual bool DeviceLocked(DtmMethodArgument arg)
        {
            // DeviceLocked always returns the negation of DeviceNotLocked, since both read the
            // same context flag.
            return !arg.Context.DeviceUnLocked;
        }

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool DeviceNotLocked(DtmMethodArgument arg)
        {
            return arg.Context.DeviceUnLocked;
        }

        /// <summary>
        /// Baut den FunctionName zur Erstellung des externen KeyStorage Eintrages für den Zugriffsschutz zusammen.
        /// </summary>
        /// <param name="arg">DtmMethodArgument.</param>
        /// <returns>FunctionName mit Parametern.</returns>
        [DtmFunction("String für KeyStorage Status Zugriffschutz vorbereiten")]
        [UsedVariables("PasswordActivated,PskEnabled,Serialnumber,DeviceName,DeviceTag")]
        [UsedFunctions()]
        public override string GetKeyStorageProtectionStates(DtmMethodArgument arg)
        {
            //Immer "Adjustment & display" setzen, damit das nur mit BT geht
            int bluetoothProtectionState = (int)MetScanPrMethods.AccessibilityState.AdjustmentAndDisplay;
            
            //Prozess + Service, über Passwort
            int parameterProtectionState = 0;
            
            // If PasswordActivated is missing, parameterProtectionState stays 0. Otherwise a value
            // of 1 grants complete access and any other value limits access to adjustment and
            // display.
            InstanceVariable localAccess = arg.Variables.GetVariable("PasswordActivated");
            if (localAccess != null)
            {
                if (localAccess.ValueInt == 1)
                {
                    parameterProtectionState = (int)MetScanPrMethods.AccessibilityState.CompleteAccessAllowed; //Passwort = Vollzugriff
                }
                else
                {
                    parameterProtectionState = (int)MetScanPrMethods.AccessibilityState.AdjustmentAndDisplay; //Kein Passwort
                }
            }

            //Bei der Netzwerkkonfiguration gibt es eine weitere Einstellung, um den Zugriff auf Adjust & Display zu beschränken
            int tcpipProtectionState = 0;

            // If PskEnabled is missing, tcpipProtectionState stays 0. Otherwise a value of 1
            // grants complete access and any other value limits access to display only.
            localAccess = arg.Variables.GetVariable("PskEnabled");
            if (localAccess != null)
            {
                if (localAccess.ValueInt == 1)
                {
                    tcpipProtectionState = (int)MetScanPrMethods.AccessibilityState.CompleteAccessAllowed; //alle den Zugriff erlauben, PSK = autorisiert
                }
                else
                {
                    tcpipProtectionState = (int)MetScanPrMethods.AccessibilityState.DisplayOnly;
                }
            }

            // Each switch is appended with a trailing space, so the string ends in a space.
            // Example shape: /WriteAddInfo <serial> /DeviceName "<name>" /DeviceTag "<tag>"
            // /BluetoothProtectionState n /ParameterProtectionState n /TcpIpProtectionState n.
            string functionName = "";
            functionName += string.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
            functionName += string.Format("/DeviceName \"{0}\" ", arg.Variables.GetVariable("DeviceName").ValueStr);
            // Only DeviceTag is HTML-encoded before it is placed between the quotes. DeviceName
            // and Serialnumber are inserted as read.
            functionName += string.Format("/DeviceTag \"{0}\" ", HttpUtility.HtmlEncode(arg.Variables.GetVariable("DeviceTag").ValueStr));
            functionName += string.Format("/BluetoothProtectionState {0} ", bluetoothProtectionState);
            functionName += string.Format("/ParameterProtectionState {0} ", parameterProtectionState);
            functionName += string.Format("/TcpIpProtectionState {0} ", tcpipProtectionState);

            return functionName;
        }
    }
}
