/*
 * Fills a device's instance variables with preset configurations for three applications and
 * provides static helpers for UI visibility, dropdown filling and relay output lists. An instance
 * holds one DtmMethodArgument and a newConfi flag. Each Prepare method pushes values through
 * SetAssiParameter, and its ForceSettings decide per parameter whether the value is forced,
 * written only over default data, or left alone. Variables are looked up by name, category ("EB",
 * "FB", "AB") and block number. PrepareForDrBeh ends by calling CorrectDrBehAbgleich, which uses
 * abgleichNormieren to reconcile units and adjustment ranges across FB blocks 1 to 3. The static
 * helpers read arg.Context.DeviceTypeId and selected variables and never use the instance fields.
 */
using System.Collections;
using System.Diagnostics;
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Create one instance per assistant run with the method argument and the newConfi flag, then
    /// call the Prepare method for the chosen application. The instance keeps no other state, so
    /// repeated calls simply write the same presets again.
    /// </summary>
    public class MetAssistentFunctions
    {
        /// <summary>
        /// Controls how SetAssiParameter treats an existing value when newConfi is false. When
        /// newConfi is true, the setting is ignored and every parameter is written.
        /// </summary>
        public enum ForceSettings
        {
            /// <summary>
            /// Write only while the variable's status is still defaultData, so a value the user
            /// already edited is kept.
            /// </summary>
            fsForce,
            /// <summary>
            /// Never write the value on an existing configuration. The variable is still
            /// overwritten when newConfi is true.
            /// </summary>
            fsOptional,
            fsNone
        }
        /// <summary>
        /// Supplies the variable store (Variables), the text lookup (Dictionary) and the device
        /// context for every read and write in the instance methods.
        /// </summary>
        private DtmMethodArgument arg;
        /// <summary>
        /// When true, SetAssiParameter overwrites every parameter and marks it offline-changed,
        /// whatever its ForceSettings and current value.
        /// </summary>
        private Boolean newConfi;

        /// <summary>
        /// Stores both arguments without checks. A null arg only fails later, at the first variable
        /// lookup.
        /// </summary>
        public MetAssistentFunctions(DtmMethodArgument arg, bool newConfi)
        {

            this.arg = arg;
            this.newConfi = newConfi;
        }
        /// <summary>
        /// Unit ids that CorrectDrBehAbgleich accepts for FbUnitSel of FB blocks 1 and 2. A fresh
        /// array is built on every read, so a caller that modifies the returned array does not
        /// change later reads.
        /// </summary>
        public static int[] DrBehMstMst1Units
        {
            get
            {
                return new int[] { 8, 7, 6, 11, 12, 237, 5, 4, 2, 1 };
            }
        }
        /// <summary>
        /// Unit ids that CorrectDrBehAbgleich accepts for FbUnitSel of FB block 3. The list holds
        /// every id of DrBehMstMst1Units plus four more placed in front.
        /// </summary>
        public static int[] DrBehMstMst3Units
        {
            get
            {
                return new int[] { 45, 44, 48, 49, 8, 7, 6, 11, 12, 237, 5, 4, 2, 1 };
            }
        }
        /// <summary>
        /// Setzt das mit "pName" übergenene Parameter auf den mit "newVal" übergebenen Wert.
        /// Es kann angegeben werden, ob der Wert erzwungen werden soll, optional überschrieben werden darf, oder garnicht gesetzt werden.
        /// Ist der Wert optional, wird dies nur getan, wenn er noch den Default-Wert hat.
        /// Ist der Wert geändert worden, wird der true zurückgegeben und der Parameter auf offlineChanged).
        /// Wird der Parameter auf "Offline verändert" gesetzt, kann "setOfflineChanged" auf false gesetzt werden, um trotzdem im FDT z.B. das Offline-Parameter direkt zu schreiben
        /// </summary>
        /// <param name="pName"></param>
        /// <param name="newVal"></param>
        /// <param name="forceSetting"></param>
        /// <param name="blNo"></param>
        /// <param name="blcat"></param>
        /// <param name="setToOffline"></param>
        /// <returns></returns>
        private Boolean SetAssiParameter(String pName, String newVal, ForceSettings forceSetting, int blNo, String blcat, Boolean setToOffline)
        {
            Boolean rv = false;
            // The variable is found by name, category and block number together. For example,
            // "FbTag" with "FB" and block 2 is a different variable from "FbTag" in block 1.
            InstanceVariable p = arg.Variables.GetVariable(pName, blcat, blNo);
            // An unknown variable stops only debug builds at the assert. In any build the method
            // then returns false and writes nothing, so the caller sees no change.
            if (p == null)
            {
                Debug.Assert(false, "SetAssiParameter: Unknown Variable:" + pName);
                return false;
            }

            // A new configuration replaces everything. It returns true even when the stored string
            // already equals newVal, so a caller that feeds this result into setToOffline marks
            // the later parameters of the block as well.
            if (newConfi)
            {
                rv = true;
                p.ValueStr = newVal;
                p.SetOfflineChanged();
            }
            else
            {
                if (forceSetting == ForceSettings.fsForce)
                {
                    // The comparison is on the string form. For example, a stored "4" against
                    // newVal "4" gives rv false, but a stored "4.0" against "4" counts as a
                    // change.
                    if (p.ValueStr != newVal)
                    {
                        rv = true;
                    }
                    p.ValueStr = newVal;
                    // The non-short-circuit | evaluates both flags. The variable is marked
                    // offline-changed when the caller asks for it or when the value actually
                    // differed. A forced write of an unchanged value with setToOffline false
                    // leaves the offline state untouched.
                    if (setToOffline | rv)
                    {
                        p.SetOfflineChanged();
                    }
                }
                else if (forceSetting == ForceSettings.fsOptional)
                {
                    // Only a variable still in defaultData status is written. Once it is written
                    // and marked offline-changed, later optional calls on a non-new configuration
                    // leave it alone, because SetOfflineChanged is expected to move it out of
                    // defaultData.
                    if (p.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)     // Option? Ist das erste Change auf einen Default-Inhalt!!!
                    {
                        if (p.ValueStr != newVal)
                        {
                            rv = true;
                        }
                        p.ValueStr = newVal;
                        p.SetOfflineChanged();
                    }
                }
                else
                {
                    // Variable darf nicht gesetzt werden
                }
            }
            // true only when a write happened and either newConfi was set or the new string
            // differed from the old one. fsNone on an existing configuration always ends here with
            // false.
            return rv;
        }
        /// <summary>
        /// Convenience overload that turns the int into its decimal string and delegates, so int
        /// and string calls follow identical rules. For example, 45 becomes "45".
        /// </summary>
        private Boolean SetAssiParameter(String pName, int newVal, ForceSettings forceSetting, int blNo, String blcat, Boolean setToOffline)
        {
            return SetAssiParameter(pName, newVal.ToString(), forceSetting, blNo, blcat, setToOffline);
        }
        /// <summary>
        /// Applies the preset for the Interface application: EB sensor blocks 1 and 2, FB measuring
        /// points 1 (Interface), 2 and 3 (Difference of blocks 1 and 2), and the AB output blocks
        /// 18 to 20. Within each block, the result of the first SetAssiParameter call is passed as
        /// setToOffline to every later call of that block. hasChanged is reset between blocks so
        /// this marking does not carry over.
        /// </summary>
        public void PrepareForTrennschicht()
        {
            // Physical adjustment bounds shared by FB blocks 1 and 2. Block 3 uses their
            // difference, maxVal - minVal = 20, as its physical span.
            int maxVal = 20;
            int minVal = 0;
            Boolean hasChanged = false;
            // Local aliases for the three ForceSettings. In the calls below they read as forced,
            // dynamic (user-editable) and hidden (only written on a new configuration).
            ForceSettings fsForce = ForceSettings.fsForce;
            ForceSettings fsDynamic = ForceSettings.fsOptional;
            ForceSettings fsHidden = ForceSettings.fsNone;
            int bNo;
            // Sensor 1
            bNo = 1;
            // The EbType result decides, through hasChanged, whether the later forced EB
            // parameters of block 1 are marked offline-changed even when their own values are
            // unchanged. For example, if EbType was not yet 4, every forced parameter of block 1
            // below is marked.
            hasChanged = SetAssiParameter(DI2Variable.EbType.ToString(), 4, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbSensorTypeSel.ToString(), (int)EbSensorsAusw.KDU30, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbValueSel.ToString(), 0, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbUnitSel.ToString(), 45, fsForce, bNo, "EB", hasChanged);
            // Sensor 2
            hasChanged = false;
            // Same EB preset as block 1, except for EbValueSel. This block passes EbType as the
            // string "4"; the int overload would produce the same string.
            bNo = 2;
            hasChanged = SetAssiParameter(DI2Variable.EbType.ToString(), 4.ToString(), fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbSensorTypeSel.ToString(), (int)EbSensorsAusw.KDU30, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbValueSel.ToString(), (int)EbValuesAppl_1Ausw.IU_200_INOX, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbUnitSel.ToString(), 45, fsForce, bNo, "EB", hasChanged);
            // Primär-Messstelle
            hasChanged = false;
            bNo = 1;
            // The application is written as the string form of the enum's int value. The later FB
            // parameters of this block are interpreted against that application.
            hasChanged = SetAssiParameter(DI2Variable.FbType.ToString(), ((int)BlockDefFB.FbApplications.Interface).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSensorType.ToString(), ((int)FbSensorTypeTRschAusw.Trennschicht_1_2).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbValueSel.ToString(), 0.ToString(), fsForce, bNo, "FB", hasChanged);
            // The tag text comes from the dictionary in the current language and may be longer
            // than the device field. It is written only while the tag is still default, or always
            // on a new configuration.
            SetAssiParameter(DI2Variable.FbTag.ToString(), arg.Dictionary.Text("3517"), fsDynamic, bNo, "FB", hasChanged);              // Trennschicht
            // Truncates whatever tag is now stored, whether it was set just now or kept from the
            // user, to its first 16 characters. For example, a 20-character text keeps characters
            // 0 to 15.
            if (arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Length > 16)
            {
                arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr = arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Substring(0, 16);
            }
            // Dynamic settings such as unit, adjustment physicals and DK value are only preset
            // over default data, so values the user has already entered survive a rerun of the
            // assistant.
            SetAssiParameter(DI2Variable.FbUnitSel.ToString(), (int)FbUnitListAusw.mm, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbScalingUnitSel.ToString(), (int)FbUnitListAusw.PERCENT, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbScalingMin.ToString(), 0, fsHidden, bNo, "FB", hasChanged);          // Skalierung
            SetAssiParameter(DI2Variable.FbScalingMax.ToString(), 100, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbScalingFormat.ToString(), (int)GTPrintFormatAusw._1dec, fsHidden, bNo, "FB", hasChanged);
            // The two physical adjustment points are user-editable and are only written while they
            // still hold default data.
            SetAssiParameter(DI2Variable.FbAdjustMinPhysical.ToString(), maxVal, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPhysical.ToString(), minVal, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPercent.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPercent.ToString(), 100, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustFormat.ToString(), (int)GTPrintFormatAusw._3dec, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbDkValue.ToString(), 1, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbIntegrationTime.ToString(), 0, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbLinearisationTypeSel.ToString(), (int)FbLinearisationTypeAusw.Linear_physikalisch, fsHidden, bNo, "FB", hasChanged);
            // Binds FB block 1 to sensor block 1 as its input. FB block 2 below binds to sensor
            // block 2, giving each measuring point its own EB source.
            SetAssiParameter(DI2Variable.FbSourceBlock.ToString(), 1, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceType.ToString(), (int)FbSourceTypeAusw.Sensor, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbOptSuppressNegValues.ToString(), (int)FbOptSuppressNegValuesAusw.no, fsHidden, bNo, "FB", hasChanged);
            // Sekundär-Messstelle
            hasChanged = false;
            bNo = 2;
            // The secondary point uses a different application type from block 1. Its later
            // parameters, including density and density unit, are written under that type.
            hasChanged = SetAssiParameter(DI2Variable.FbType.ToString(), ((int)FbTypeAusw.Gewicht).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSensorType.ToString(), ((int)FbSensorTypeGewAusw.Tr_Spezifisches_Gewicht).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbValueSel.ToString(), 0.ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbTag.ToString(), arg.Dictionary.Text("4331"), fsDynamic, bNo, "FB", hasChanged);                          // Gewicht
            if (arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Length > 16)
            {
                arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr = arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Substring(0, 16);
            }
            SetAssiParameter(DI2Variable.FbUnitSel.ToString(), (int)FbUnitListAusw.mm, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbScalingUnitSel.ToString(), (int)FbUnitListAusw.PERCENT, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbScalingMin.ToString(), 0, fsHidden, bNo, "FB", hasChanged);          // Skalierung
            SetAssiParameter(DI2Variable.FbScalingMax.ToString(), 100, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbScalingFormat.ToString(), (int)GTPrintFormatAusw._1dec, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPhysical.ToString(), maxVal, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPhysical.ToString(), minVal, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPercent.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPercent.ToString(), 100, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustFormat.ToString(), (int)GTPrintFormatAusw._3dec, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbDensity.ToString(), 1, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbDensityUnitSel.ToString(), (int)FbUnitListAusw.kgDM3, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbIntegrationTime.ToString(), 0, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbLinearisationTypeSel.ToString(), (int)FbLinearisationTypeAusw.Linear_physikalisch, fsHidden, bNo, "FB", hasChanged);
            // Source block 2 pairs this measuring point with sensor block 2 configured above.
            SetAssiParameter(DI2Variable.FbSourceBlock.ToString(), 2, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceType.ToString(), (int)FbSourceTypeAusw.Sensor, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbOptSuppressNegValues.ToString(), (int)FbOptSuppressNegValuesAusw.no, fsHidden, bNo, "FB", hasChanged);
            // 2-Leiter Messstelle
            hasChanged = false;
            bNo = 3;
            // The int overload is used here, so the Difference application id is written as its
            // decimal string, the same as the explicit ToString calls on blocks 1 and 2.
            hasChanged = SetAssiParameter(DI2Variable.FbType.ToString(), (int)BlockDefFB.FbApplications.Difference, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSensorType.ToString(), ((int)FbSensorTypeTRschAusw.Trennschicht_1_2).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbValueSel.ToString(), 0.ToString(), fsForce, bNo, "FB", hasChanged);
            // The second value selection applies only to a Difference block; blocks 1 and 2 set
            // none.
            SetAssiParameter(DI2Variable.FbValue2Sel.ToString(), ((int)FbValue2AnwAusw.IDM_200_DIFF).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbTag.ToString(), arg.Dictionary.Text("6342"), fsDynamic, bNo, "FB", hasChanged);                         // Messstelle 2-Leiter
            if (arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Length > 16)
            {
                arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr = arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Substring(0, 16);
            }
            SetAssiParameter(DI2Variable.FbUnitSel.ToString(), (int)FbUnitListAusw.mm, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbScalingUnitSel.ToString(), (int)FbUnitListAusw.PERCENT, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbScalingMin.ToString(), 0, fsHidden, bNo, "FB", hasChanged);          // Skalierung
            SetAssiParameter(DI2Variable.FbScalingMax.ToString(), 100, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbScalingFormat.ToString(), (int)GTPrintFormatAusw._1dec, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPhysical.ToString(), 0, fsDynamic, bNo, "FB", hasChanged);
            // With maxVal 20 and minVal 0, the physical span of the difference is preset to 20,
            // while the lower physical point is fixed at 0.
            SetAssiParameter(DI2Variable.FbAdjustMaxPhysical.ToString(), maxVal - minVal, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPercent.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPercent.ToString(), 100, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustDiffMinPercent.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustDiffMaxPercent.ToString(), 100, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustFormat.ToString(), (int)GTPrintFormatAusw._3dec, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbIntegrationTime.ToString(), 0, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbLinearisationTypeSel.ToString(), (int)FbLinearisationTypeAusw.Linear_physikalisch, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbDensity.ToString(), 1, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbDensityUnitSel.ToString(), (int)FbUnitListAusw.kgDM3, fsHidden, bNo, "FB", hasChanged);
            // The difference takes its first input from FB block 1 with source type MB_max and its
            // second from FB block 2 with source type 2, so FB blocks 1 and 2 must be configured
            // before this block is read.
            SetAssiParameter(DI2Variable.FbSourceBlock.ToString(), 1, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceType.ToString(), (int)FbSourceTypeAusw.MB_max, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceBlock2.ToString(), 2, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceType2.ToString(), 2, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbOptSuppressNegValues.ToString(), (int)FbOptSuppressNegValuesAusw.no, fsHidden, bNo, "FB", hasChanged);
            // 4-20mA Ausgänge
            hasChanged = false;
            // Output blocks 18 and 19 are preset to selection 7 and block 20 to selection 0. Only
            // default values are replaced, because the setting is dynamic.
            bNo = 18;
            SetAssiParameter(DI2Variable.AbValueSel.ToString(), 7, fsDynamic, bNo, "AB", hasChanged);
            bNo = 19;
            SetAssiParameter(DI2Variable.AbValueSel.ToString(), 7, fsDynamic, bNo, "AB", hasChanged);
            bNo = 20; // Variable 20 bzw. 37
            // hasChanged was reset to false before the output blocks, so these calls never force
            // offline marking; only an actual write marks them.
            SetAssiParameter(DI2Variable.AbValueSel.ToString(), 0, fsDynamic, bNo, "AB", hasChanged);
        }
        /// <summary>
        /// Applies the DrBeh preset to the same EB, FB and AB blocks as PrepareForTrennschicht,
        /// with transmission sensors and a physical range of 0 to 1. It then calls
        /// CorrectDrBehAbgleich, which must run last because it reads the units and adjustment
        /// values written here and overwrites FB block 2's maximum, minimum and unit.
        /// </summary>
        public void PrepareForDrBeh()
        {
            int bNo;
            Boolean hasChanged;
            ForceSettings fsForce = ForceSettings.fsForce;
            ForceSettings fsDynamic = ForceSettings.fsOptional;

            // FB blocks 1 and 2 receive these as physical adjustment values, and block 3 receives
            // the span maxVal - minVal = 1.
            int maxVal = 1;
            int minVal = 0;
            hasChanged = false;
            // Sensor 1
            bNo = 1;
            // As in the other presets, the EbType result controls offline marking for the
            // remaining forced EB parameters of this block.
            hasChanged = SetAssiParameter(DI2Variable.EbType.ToString(), 4, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbSensorTypeSel.ToString(), (int)EbSensorsAusw.Durchstrahl_L, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbValueSel.ToString(), 0, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbUnitSel.ToString(), 7, fsForce, bNo, "EB", hasChanged);
            // Sensor 2
            hasChanged = false;
            bNo = 2;
            hasChanged = SetAssiParameter(DI2Variable.EbType.ToString(), 4, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbSensorTypeSel.ToString(), (int)EbSensorsAusw.Durchstrahl_L, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbValueSel.ToString(), 0, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbUnitSel.ToString(), 7, fsForce, bNo, "EB", hasChanged);
            // Primär-Messstelle
            hasChanged = false;
            bNo = 1;
            // The application id is passed as the plain int 3 through the int overload and stored
            // as "3". PrepareForDensity writes the same string via 3.ToString().
            hasChanged = SetAssiParameter(DI2Variable.FbType.ToString(), 3, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSensorType.ToString(), ((int)FbSensorTypeBaseAusw.Durchstrahlung).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbValueSel.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbTag.ToString(), arg.Dictionary.Text("10173"), fsDynamic, bNo, "FB", hasChanged);                 // Aktiver Sensor
            if (arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Length > 16)
            {
                arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr = arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Substring(0, 16);
            }
            // The unit is only a default proposal. CorrectDrBehAbgleich later resets it to m if
            // the stored unit is not in DrBehMstMst1Units.
            SetAssiParameter(DI2Variable.FbUnitSel.ToString(), (int)FbUnitListAusw.m, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPhysical.ToString(), maxVal, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPhysical.ToString(), minVal, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPercent.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPercent.ToString(), 100, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustFormat.ToString(), (int)GTPrintFormatAusw._3dec, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbDensity.ToString(), 1, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbDensityUnitSel.ToString(), (int)FbUnitListAusw.kgDM3, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceBlock.ToString(), 1, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceType.ToString(), (int)FbSourceTypeAusw.Sensor, fsForce, bNo, "FB", hasChanged);
            // Sekundär-Messstelle
            hasChanged = false;
            bNo = 2;
            hasChanged = SetAssiParameter(DI2Variable.FbType.ToString(), 3, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSensorType.ToString(), ((int)FbSensorTypeBaseAusw.Durchstrahlung).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbValueSel.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbTag.ToString(), arg.Dictionary.Text("10174"), fsDynamic, bNo, "FB", hasChanged);                 // Passiver Sensor
            if (arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Length > 16)
            {
                arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr = arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Substring(0, 16);
            }
            SetAssiParameter(DI2Variable.FbUnitSel.ToString(), (int)FbUnitListAusw.m, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPhysical.ToString(), maxVal, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPhysical.ToString(), minVal, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPercent.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPercent.ToString(), 100, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustFormat.ToString(), (int)GTPrintFormatAusw._3dec, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbDensity.ToString(), 1, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbDensityUnitSel.ToString(), (int)FbUnitListAusw.kgDM3, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceBlock.ToString(), 2, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceType.ToString(), (int)FbSourceTypeAusw.Sensor, fsForce, bNo, "FB", hasChanged);
            // 2-Leiter Messstelle
            hasChanged = false;
            bNo = 3;
            // FB block 3 computes the difference used by CorrectDrBehAbgleich. Its adjustment,
            // density and unit settings are the inputs for the range of block 2.
            hasChanged = SetAssiParameter(DI2Variable.FbType.ToString(), (int)BlockDefFB.FbApplications.Difference, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSensorType.ToString(), ((int)FbSensorTypeBaseAusw.Durchstrahlung).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbValueSel.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            // The second value selection is passed through the int overload, so the enum's numeric
            // value is written as its decimal string.
            SetAssiParameter(DI2Variable.FbValue2Sel.ToString(), (int)FbValue2BaseAusw.Diff_MIND1_g_cm2__MIND2_g_cm2, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbTag.ToString(), arg.Dictionary.Text("4331"), fsDynamic, bNo, "FB", hasChanged);                        // 2-Leiter Messstelle
            if (arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Length > 16)
            {
                arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr = arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Substring(0, 16);
            }
            SetAssiParameter(DI2Variable.FbUnitSel.ToString(), (int)FbUnitListAusw.mm, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPhysical.ToString(), 0, fsDynamic, bNo, "FB", hasChanged);
            // Span 1 - 0 = 1 for the difference point. Unlike the other presets, the percent
            // bounds below are dynamic here, so user-edited percentages are kept.
            SetAssiParameter(DI2Variable.FbAdjustMaxPhysical.ToString(), maxVal - minVal, fsDynamic, bNo, "FB", hasChanged);
            // These percent bounds feed abgleichNormieren in CorrectDrBehAbgleich. Equal values
            // there make the normalisation fall back to the raw physical maximum.
            SetAssiParameter(DI2Variable.FbAdjustMinPercent.ToString(), 0, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPercent.ToString(), 100, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustDiffMinPercent.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustDiffMaxPercent.ToString(), 100, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustFormat.ToString(), (int)GTPrintFormatAusw._3dec, fsDynamic, bNo, "FB", hasChanged);
            // Density and its unit are dynamic on block 3 and are read back by
            // CorrectDrBehAbgleich to convert between units.
            SetAssiParameter(DI2Variable.FbDensity.ToString(), 1, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbDensityUnitSel.ToString(), (int)FbUnitListAusw.kgDM3, fsDynamic, bNo, "FB", hasChanged);
            // Unlike PrepareForTrennschicht, the first input is FB block 2 and the second FB block
            // 1, both with source type 2.
            SetAssiParameter(DI2Variable.FbSourceBlock.ToString(), 2, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceType.ToString(), 2, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceBlock2.ToString(), 1, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceType2.ToString(), 2, fsForce, bNo, "FB", hasChanged);
            // 4-20mA Ausgänge
            hasChanged = false;
            bNo = 18;
            // All three outputs are proposed with the same value selection, and only while they
            // are still default.
            SetAssiParameter(DI2Variable.AbValueSel.ToString(), (int)AbValuesDensityAusw.FB_3__MIND2, fsDynamic, bNo, "AB", hasChanged);
            bNo = 19;
            SetAssiParameter(DI2Variable.AbValueSel.ToString(), (int)AbValuesDensityAusw.FB_3__MIND2, fsDynamic, bNo, "AB", hasChanged);
            bNo = 20; // Variable 20 bzw. 37
            SetAssiParameter(DI2Variable.AbValueSel.ToString(), (int)AbValuesDensityAusw.FB_3__MIND2, fsDynamic, bNo, "AB", hasChanged);

            // Runs after every preset write so that it sees the final units, adjustments and
            // density of FB blocks 1 to 3.
            CorrectDrBehAbgleich();
        }
        /// <summary>
        /// Brings the FB units and adjustment points in line for the DrBeh layout. Blocks 1 and 2
        /// fall back to m and block 3 to mm when their unit is not allowed. Block 1's lower
        /// physical point becomes 0. Block 2's maximum becomes block 1's maximum plus block 3's
        /// normalised maximum, converted into block 1's unit. Block 2's minimum becomes 0 and it
        /// takes block 1's unit. Every write happens only when the value differs, so unchanged
        /// variables are never marked offline-changed.
        /// </summary>
        public void CorrectDrBehAbgleich()
        {
            String p;
            Double val;
            int bNo;
            // Wrapping the joined ids in semicolons lets a plain IndexOf test exact membership.
            // For example, ids 8, 7, 6 become ";8;7;6;", and a stored "1" is searched as ";1;",
            // which matches only the whole id 1 and never part of 11 or 12.
            String gr1 = ";" + String.Join(";", DrBehMstMst1Units) + ";";
            String gr3 = ";" + String.Join(";", DrBehMstMst3Units) + ";";
            //MST 1
            bNo = 1;
            // A unit string not found in the list, including an empty ValueStr searched as ";;",
            // replaces the unit with m and marks it offline-changed.
            if ((gr1.IndexOf(";" + arg.Variables.GetVariable("FbUnitSel", "FB", bNo).ValueStr + ";")) < 0)
            {
                arg.Variables.GetVariable("FbUnitSel", "FB", bNo).ValueInt = (int)FbUnitListAusw.m;
                arg.Variables.GetVariable("FbUnitSel", "FB", bNo).SetOfflineChanged();
            }
            bNo = 2;
            if ((gr1.IndexOf(";" + arg.Variables.GetVariable("FbUnitSel", "FB", bNo).ValueStr + ";")) < 0)
            {
                arg.Variables.GetVariable("FbUnitSel", "FB", bNo).ValueInt = (int)FbUnitListAusw.m;
                arg.Variables.GetVariable("FbUnitSel", "FB", bNo).SetOfflineChanged();
            }
            bNo = 3;
            // Block 3 is checked against the larger list and falls back to mm instead of m.
            if ((gr3.IndexOf(";" + arg.Variables.GetVariable("FbUnitSel", "FB", bNo).ValueStr + ";")) < 0)
            {
                arg.Variables.GetVariable("FbUnitSel", "FB", bNo).ValueInt = (int)FbUnitListAusw.mm;
                arg.Variables.GetVariable("FbUnitSel", "FB", bNo).SetOfflineChanged();
            }

            // Abgleich MST1 normalisieren
            p = DI2Variable.FbAdjustMinPhysical.ToString();
            // Block 1's lower physical adjustment is pinned to 0. Reading and writing ValueDbl
            // compares numerically, so a stored 0.0 counts as equal and is left untouched.
            val = 0; // nach add.initiate 
            // Exact double comparison is used, so any non-zero remainder, however small, triggers
            // a write.
            if (arg.Variables.GetVariable(p, "FB", 1).ValueDbl != val)
            {
                arg.Variables.GetVariable(p, "FB", 1).ValueDbl = val;
                arg.Variables.GetVariable(p, "FB", 1).SetOfflineChanged();
            }

            // Berechnungen für MST2
            Double sourceMax_phy = 0;
            // Receives the normalised lower physical value from abgleichNormieren. Only
            // sourceMax_phy is used afterwards.
            Double diff_sourceMax_sourceMin_phy = 0;
            Double relDens = 1;
            /*
             abgleich u <-> o (abs) in prozent abbilden:
               umrechnen: abs <-> prozent
                  - bestimme Abgleich-Messbereich:
                     Abs -> Percent
                     Percent -> Abs
                  - Rechne die gewünschte Skalierung aus (auf flowRateAddV)
                  - passe Skalierung an
             */
            if (!abgleichNormieren(
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 3).ValueDbl
                , arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).ValueDbl
                , arg.Variables.GetVariable("FbAdjustMinPercent", "FB", 3).ValueDbl
                , arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", 3).ValueDbl
                , out diff_sourceMax_sourceMin_phy
                , out sourceMax_phy
                ))
            {
                // Abgleich-Messbereich Null oder falsches Ende
                // Fehlerbehandlung
                sourceMax_phy = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).ValueDbl;
            }
            // Dichte umrechnen
            relDens = UnitConversionTable.ConvertUnit(
                arg.Variables.GetVariable("FbDensity", "FB", 3).ValueDbl
                , arg.Variables.GetVariable("FbDensityUnitSel", "FB", 3).ValueInt
                , (int)FbUnitListAusw.kgDM3
                , null);

            // Adapt Max_MST1
            Double new_abgleichMax_phy_Mst1 = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueDbl;
            // Converts block 3's normalised maximum from block 3's unit into block 1's unit.
            // relDens is passed as the extra conversion argument, so density takes part in the
            // conversion wherever the units require it.
            Double new_abgleichMax_phy_Mst2 = UnitConversionTable.ConvertUnit(
                sourceMax_phy
                , arg.Variables.GetVariable("FbUnitSel", "FB", 3).ValueInt
                , arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt
                , relDens
                , null);
            p = DI2Variable.FbAdjustMaxPhysical.ToString();
            // Block 2's upper physical point is the sum of block 1's current maximum and block 3's
            // converted maximum. For example, with block 1 at 1 m and block 3 at 500 mm, block 2
            // becomes 1.5 m, assuming a straight length conversion.
            val = new_abgleichMax_phy_Mst1 + new_abgleichMax_phy_Mst2;
            if (arg.Variables.GetVariable(p, "FB", 2).ValueDbl != val)
            {
                arg.Variables.GetVariable(p, "FB", 2).ValueDbl = val;
                arg.Variables.GetVariable(p, "FB", 2).SetOfflineChanged();
            }
            // und jetzt den minimalen Abgleich von MST1 rauf schieben:
            p = DI2Variable.FbAdjustMinPhysical.ToString();
            // Block 2's lower physical point is fixed at 0 rather than derived from block 1.
            val = 0; // 2018-08-28 V4.8, folgt fix der eingebenen Inbetriebnahme
            if (arg.Variables.GetVariable(p, "FB", 2).ValueDbl != val)
            {
                arg.Variables.GetVariable(p, "FB", 2).ValueDbl = val;
                arg.Variables.GetVariable(p, "FB", 2).SetOfflineChanged();
            }
            p = DI2Variable.FbUnitSel.ToString();
            // Block 2 is forced to block 1's unit so that the sum written above is read in the
            // unit it was computed in.
            int m1_u = arg.Variables.GetVariable(p, "FB", 1).ValueInt;
            if (arg.Variables.GetVariable(p, "FB", 2).ValueInt != m1_u)
            {
                arg.Variables.GetVariable(p, "FB", 2).ValueInt = m1_u;
                arg.Variables.GetVariable(p, "FB", 2).SetOfflineChanged();
            }
        }
        /// <summary>
        /// 2018-09-05 Herstellen, dass die Abgleich-Punkte (u, o) Gleiche Abgleich-Bereiche in Abs-Skala wie in Prozent
        /// </summary>
        /// <param name="u_abs">unten, Abs-Einheit</param>
        /// <param name="o_abs">oben, Abs-Einheit</param>
        /// <param name="u_prozent">unten, Anteil (%)</param>
        /// <param name="o_prozent">oben, Anteil (%)</param>
        /// <returns></returns>
        private bool abgleichNormieren(Double u_abs, Double o_abs, Double u_prozent, Double o_prozent, out Double neu_u_abs, out Double neu_o_abs)
        {
            // Extends a two-point adjustment linearly to the full 0 % to 100 % range. Each percent
            // step is worth p100 physical units, the lower point is moved down to 0 % and the
            // upper point up to 100 %. Example: u_abs 2, o_abs 6, u_prozent 20, o_prozent 60 give
            // p100 = 4 / 40 = 0.1, neu_u_abs = 2 - 20 × 0.1 = 0 and neu_o_abs = 6 + 40 × 0.1 = 10.
            Double p100 = 0;
            neu_u_abs = 0;
            neu_o_abs = 0;
            //# Umrechnungsfaktor holen:
            if (o_prozent - u_prozent == 0)
            {
                // Equal percent points would divide by zero. The out values stay 0, and the caller
                // substitutes block 3's raw physical maximum.
                return false; // aktue Abgleichwerte behalten
            }

            // The sign follows the inputs. A reversed physical range (o_abs < u_abs) gives a
            // negative p100 and extrapolates downward.
            p100 = (o_abs - u_abs) / (o_prozent - u_prozent);

            // abgleich u <-> o (abs) in prozent abbilden:
            neu_u_abs = u_abs - u_prozent * p100;
            // Both points are extrapolated independently from the same factor, so the result
            // always spans exactly 100 % of the original slope.
            neu_o_abs = o_abs + (100 - o_prozent) * p100;
            return true;
        }
        /// <summary>
        /// Applies the density preset to EB blocks 1 and 2, FB blocks 1 to 3 and AB blocks 18 to
        /// 20, then switches the display page. Unlike the other presets, the FB unit is forced to m
        /// on all three blocks, and block 3 gets a hidden dimensionless scaling and a fixed
        /// difference order.
        /// </summary>
        public void PrepareForDensity()
        {
            int bNo;
            Boolean hasChanged;
            ForceSettings fsForce = ForceSettings.fsForce;
            ForceSettings fsDynamic = ForceSettings.fsOptional;
            ForceSettings fsHidden = ForceSettings.fsNone;

            hasChanged = false;
            // Sensor 1
            bNo = 1;
            hasChanged = SetAssiParameter(DI2Variable.EbType.ToString(), 4, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbSensorTypeSel.ToString(), (int)EbSensorsAusw.Durchstrahl_L, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbValueSel.ToString(), 0, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbUnitSel.ToString(), 7, fsForce, bNo, "EB", hasChanged);
            // Sensor 2
            hasChanged = false;
            bNo = 2;
            hasChanged = SetAssiParameter(DI2Variable.EbType.ToString(), 4, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbSensorTypeSel.ToString(), (int)EbSensorsAusw.Durchstrahl_L, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbValueSel.ToString(), 0, fsForce, bNo, "EB", hasChanged);
            SetAssiParameter(DI2Variable.EbUnitSel.ToString(), 7, fsForce, bNo, "EB", hasChanged);
            // Primär-Messstelle
            hasChanged = false;
            bNo = 1;
            // Each FB block restarts hasChanged, so only this block's application change controls
            // the offline marking of its forced parameters.
            hasChanged = SetAssiParameter(DI2Variable.FbType.ToString(), 3.ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSensorType.ToString(), ((int)FbSensorTypeBaseAusw.Durchstrahlung).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbValueSel.ToString(), 0.ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbTag.ToString(), arg.Dictionary.Text("Jordan_sId_140725_101209"), fsDynamic, bNo, "FB", hasChanged);      // Aktiver Sensor
            if (arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Length > 16)
            {
                arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr = arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Substring(0, 16);
            }
            // The unit is forced, so a user-chosen unit is replaced on every run and marked
            // offline-changed when it differs.
            SetAssiParameter(DI2Variable.FbUnitSel.ToString(), (int)FbUnitListAusw.m, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPhysical.ToString(), 0, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPhysical.ToString(), 1, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPercent.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPercent.ToString(), 100, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustFormat.ToString(), (int)GTPrintFormatAusw._3dec, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceBlock.ToString(), 1, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceType.ToString(), (int)FbSourceTypeAusw.Sensor, fsForce, bNo, "FB", hasChanged);
            // Sekundär-Messstelle
            hasChanged = false;
            bNo = 2;
            hasChanged = SetAssiParameter(DI2Variable.FbType.ToString(), 3.ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSensorType.ToString(), ((int)FbSensorTypeBaseAusw.Durchstrahlung).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbValueSel.ToString(), 0.ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbTag.ToString(), arg.Dictionary.Text("Jordan_sId_140725_111633"), fsDynamic, bNo, "FB", hasChanged);      // Passiver Sensor
            if (arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Length > 16)
            {
                arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr = arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Substring(0, 16);
            }
            SetAssiParameter(DI2Variable.FbUnitSel.ToString(), (int)FbUnitListAusw.m, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPhysical.ToString(), 0, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPhysical.ToString(), 1, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPercent.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPercent.ToString(), 100, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustFormat.ToString(), (int)GTPrintFormatAusw._3dec, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceBlock.ToString(), 2, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceType.ToString(), (int)FbSourceTypeAusw.Sensor, fsForce, bNo, "FB", hasChanged);
            // 2-Leiter Messstelle
            hasChanged = false;
            bNo = 3;
            hasChanged = SetAssiParameter(DI2Variable.FbType.ToString(), (int)BlockDefFB.FbApplications.Difference, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSensorType.ToString(), ((int)FbSensorTypeBaseAusw.Durchstrahlung).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbValueSel.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbValue2Sel.ToString(), ((int)FbValue2BaseAusw.Diff_MIND1_g_cm2__MIND2_g_cm2).ToString(), fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbTag.ToString(), arg.Dictionary.Text("2914"), fsDynamic, bNo, "FB", hasChanged);                          // 2-Leiter Messstelle
            if (arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Length > 16)
            {
                arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr = arg.Variables.GetVariable("FbTag", "FB", bNo).ValueStr.Substring(0, 16);
            }
            // Block 3 also uses m, matching blocks 1 and 2, so the difference is formed in one
            // unit.
            SetAssiParameter(DI2Variable.FbUnitSel.ToString(), (int)FbUnitListAusw.m, fsForce, bNo, "FB", hasChanged);
            // The scaling group, unit, 0 to 1 range and format are hidden and only written on a
            // new configuration.
            SetAssiParameter(DI2Variable.FbScalingUnitGroupSel.ToString(), (int)FbUnitGroupAusw.Dimensionslos, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbScalingUnitSel.ToString(), (int)FbUnitListAusw.kgDM3, fsHidden, bNo, "FB", hasChanged);          // Skalierung für Hilfs-Variablen auf 0..100%
            SetAssiParameter(DI2Variable.FbScalingMin.ToString(), 0, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbScalingMax.ToString(), 1, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbScalingFormat.ToString(), (int)GTPrintFormatAusw._3dec, fsHidden, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPhysical.ToString(), 0, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPhysical.ToString(), 1, fsDynamic, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMinPercent.ToString(), 0, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustMaxPercent.ToString(), 100, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbAdjustFormat.ToString(), (int)GTPrintFormatAusw._3dec, fsForce, bNo, "FB", hasChanged);         // Einstellungen für Skalierung
            // Fixes which input is subtracted from which. Together with source blocks 2 and 1
            // below, this sets the sign of the difference.
            SetAssiParameter(DI2Variable.FbDifferenceOrder.ToString(), (int)FbDiffAusw.MIND2_minus_MIND1_g_cm2, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceBlock.ToString(), 2, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceBlock2.ToString(), 1, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceType.ToString(), 2, fsForce, bNo, "FB", hasChanged);
            SetAssiParameter(DI2Variable.FbSourceType2.ToString(), 2, fsForce, bNo, "FB", hasChanged);

            // 4-20mA Ausgänge
            bNo = 18;
            // hasChanged still holds the result of FB block 3's FbType write, but the dynamic
            // setting used here does not read it.
            SetAssiParameter(DI2Variable.AbValueSel.ToString(), (int)AbValuesDensityAusw.FB_3__MIND2, fsDynamic, bNo, "AB", hasChanged);
            bNo = 19;
            SetAssiParameter(DI2Variable.AbValueSel.ToString(), (int)AbValuesDensityAusw.FB_3__MIND2, fsDynamic, bNo, "AB", hasChanged);
            bNo = 20;
            // Outputs 18 and 19 propose the block 3 value and output 20 the block 1 value.
            SetAssiParameter(DI2Variable.AbValueSel.ToString(), (int)AbValuesDensityAusw.FB_1__MIND1, fsDynamic, bNo, "AB", hasChanged);


            // MensurAnzeigeGTSel auf einfache Anzeige
            String p = DI2Variable.PlicscomPageIdSel.ToString();
            // PlicscomPageIdSel is looked up by name only, without category or block. It is set to
            // the enum value and marked offline-changed only when it differs.
            if (arg.Variables.GetVariable(p).ValueInt != (int)PlicscomPageIdSel.PlicscomTemplateScreen_1_000__1_000__Mensuranzeige_klein__Anzeige_und_Grafik)
            {
                arg.Variables.GetVariable(p).ValueInt = (int)PlicscomPageIdSel.PlicscomTemplateScreen_1_000__1_000__Mensuranzeige_klein__Anzeige_und_Grafik;
                arg.Variables.GetVariable(p).SetOfflineChanged();
            }
        }

        #region Helper
        /// <summary>
        /// Tells whether the EB value selection for blockNo should be offered. For device type
        /// "160625" the answer depends on ApplicationSel; for every other device it depends only on
        /// the value list.
        /// </summary>
        public static Boolean ValueSelectionVisible(DtmMethodArgument arg, int blockNo)
        {
            Boolean retval = false;
            // For this device type only the Density application can show the selection; every
            // other listed or unlisted application returns false.
            if (arg.Context.DeviceTypeId == "160625")
            {
                switch (arg.Variables.GetVariable(DI2Variable.ApplicationSel.ToString()).ValueInt)
                {
                    case (int)BlockDefFB.DeviceApplications.Density:
                        // Überprüfen
                        MetScanPrMethods dMessSt = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
                        // A new DtmMethodArgument carries the requested blockNo so that
                        // EbValueList builds the list for that block. The selection is visible
                        // only when it offers more than one choice, because a single entry leaves
                        // nothing to choose.
                        SelectionList sleb = dMessSt.EbValueList(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, blockNo, arg.ParameterList));
                        retval = (sleb.Items.Count > 1);
                        break;
                    // These cases return false explicitly, and the default branch keeps the
                    // initial false, so the result matches for any other application.
                    case (int)ApplicationAusw.Flex_Anwendung:
                        retval = false;
                        break;
                    case (int)BlockDefFB.DeviceApplications.PressVessel:
                        retval = false;
                        break;
                    case (int)BlockDefFB.DeviceApplications.Interface:
                        retval = false;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Same list-count rule as the Density case, applied to every application of other
                // device types.
                MetScanPrMethods dMessSt = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
                SelectionList sleb = dMessSt.EbValueList(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, blockNo, arg.ParameterList));
                retval = (sleb.Items.Count > 1);
            }
            return retval;

        }
        /// <summary>
        /// Always returns false. The method lookup has no effect on the result.
        /// </summary>
        public static Boolean FlexApplSelectionVisible(DtmMethodArgument arg, int blockNo)
        {
            MetScanPrMethods dMessSt = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
            return false;
        }
        /// <summary>
        /// true for device type "160625" with the Density, PressVessel or Interface application.
        /// Flex_Anwendung, unlisted applications and every other device type give false.
        /// </summary>
        public static Boolean SecondSensorSelection(DtmMethodArgument arg)
        {
            Boolean retval = false;
            if (arg.Context.DeviceTypeId == "160625")
            {
                switch (arg.Variables.GetVariable(DI2Variable.ApplicationSel.ToString()).ValueInt)
                {
                    case (int)BlockDefFB.DeviceApplications.Density:
                        retval = true;
                        break;
                    case (int)ApplicationAusw.Flex_Anwendung:
                        retval = false;
                        break;
                    case (int)BlockDefFB.DeviceApplications.PressVessel:
                        retval = true;
                        break;
                    case (int)BlockDefFB.DeviceApplications.Interface:
                        retval = true;
                        break;
                    default:
                        break;
                }
            }
            else retval = false;
            return retval;
        }
        /// <summary>
        /// true only on device types "160624", "160391" and "161391" when FB block 1 takes its
        /// input from the AI source block; otherwise false.
        /// </summary>
        public static Boolean CurrentInputSelected(DtmMethodArgument arg)
        {
            if (arg.Context.DeviceTypeId == "160624" ||
                arg.Context.DeviceTypeId == "160391" ||
                arg.Context.DeviceTypeId == "161391")
            {

                // Only FB block 1 is examined; the sources of other FB blocks do not affect the
                // result.
                int source = arg.Variables.GetVariable(DI2Variable.FbSourceBlock.ToString(), "FB", 1).ValueInt;

                if (source == (int)FbSourceBlockBase.AI)
                {
                    return true;
                }
                else return false;
            }
            else return false;
        }
        /// <summary>
        /// Refills a dropdown from a SelectionList, with each item's Name parsed as the integer id
        /// and its Label as the text, then selects selectedId. A non-numeric Name makes int.Parse
        /// throw FormatException, leaving the dropdown partly filled.
        /// </summary>
        public static void PopulateListItems(sgDropdownList newField, SelectionList list, String selectedId)
        {
            // Remembers the first item's id as a fallback selection, with -1 meaning the list was
            // empty.
            int pItem = -1;
            newField.Clear();
            foreach (SelctionListItem pSel in list.Items)
            {
                newField.Add(int.Parse(pSel.Name), pSel.Label);
                if (pItem == -1) pItem = int.Parse(pSel.Name);
            }
            // When the control then reports -1 as its current id, the first item is selected
            // instead. An empty list leaves the selection at -1.
            newField.CurrentValueId = DtmUtil.ToInt(selectedId);
            if (newField.CurrentValueId == -1)
                if (pItem != -1) newField.CurrentValueId = pItem;
        }
        /// <summary>
        /// Same filling as the overload above but without setting any selection, so the dropdown
        /// keeps whatever current id it reports after Clear and Add.
        /// </summary>
        public static void PopulateListItems(sgDropdownList newField, SelectionList list)
        {
            newField.Clear();
            foreach (SelctionListItem pSel in list.Items)
            {
                newField.Add(int.Parse(pSel.Name), pSel.Label);
            }

        }
        /// <summary>
        /// Collects the AB block numbers of relay outputs that work as pump control. The relays are
        /// checked in item order 1 to relMax, so the array keeps that order and is empty when none
        /// qualify.
        /// </summary>
        public static int[] PumpRelaisAbList(DtmMethodArgument arg)
        {
            ArrayList newList = new ArrayList();
            MetScanPrMethods mf = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // Device types "160391" and "161391" check four relays; all others check three.
            int relMax = 3;
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
            {
                relMax = 4;
            }
            for (int i = 1; i <= relMax; i++)
            {
                // Converts the relay's item number into the device-specific AB block number, which
                // is then used for every variable lookup of that relay.
                int abBlockNo = mf.BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                InstanceVariable iVariable = arg.Variables.GetVariable(DI2Variable.AbType.ToString(), "AB", abBlockNo);
                // Only standard relays count. A relay in another AB type is skipped whatever its
                // mode.
                if (iVariable.ValueInt == (int)BlockDefAB.AbTypes.RelaisStd)
                {
                    if (arg.Variables.GetVariable(DI2Variable.AbRelaisModeSel.ToString(), "AB", abBlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt1 ||
                        arg.Variables.GetVariable(DI2Variable.AbRelaisModeSel.ToString(), "AB", abBlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt2 ||
                        arg.Variables.GetVariable(DI2Variable.AbRelaisModeSel.ToString(), "AB", abBlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt3 ||
                        arg.Variables.GetVariable(DI2Variable.AbRelaisModeSel.ToString(), "AB", abBlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt4)
                    {
                        newList.Add(abBlockNo);
                    }
                }
            }
            // The ArrayList holds boxed ints; CopyTo unboxes them into the typed array returned to
            // the caller.
            int[] rArray = new int[newList.Count];
            newList.CopyTo(rArray);
            return rArray;
        }
        /// <summary>
        /// Collects AB blocks for relays 1 to MaxRelaisCount that are not pump relays, filtered by
        /// source. A source of 0 means no filter; any other value keeps only blocks whose
        /// AbSourceBlock equals it. Standard relays in pump mode and TSS_Schreiberanschluss outputs
        /// are left out, current and voltage outputs are included under the same filter, and other
        /// types are ignored.
        /// </summary>
        public static int[] StandardRelaisAbList(DtmMethodArgument arg, int source)
        {
            ArrayList newList = new ArrayList();
            MetScanPrMethods mf = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // The relay count comes from the device variable, so 0 or a negative value gives an
            // empty array.
            int maxRelais = arg.Variables.GetVariable(DI2Variable.MaxRelaisCount.ToString()).ValueInt;
            for (int i = 1; i <= maxRelais; i++)
            {
                int abBlockNo = mf.BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                InstanceVariable iVariable = arg.Variables.GetVariable(DI2Variable.AbType.ToString(), "AB", abBlockNo);
                // Every lookup below uses the translated block number, not the loop index.
                switch (iVariable.ValueInt)
                {
                    case (int)BlockDefAB.AbTypes.RelaisStd:
                        if (arg.Variables.GetVariable(DI2Variable.AbRelaisModeSel.ToString(), "AB", abBlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt1 ||
                        arg.Variables.GetVariable(DI2Variable.AbRelaisModeSel.ToString(), "AB", abBlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt2 ||
                        arg.Variables.GetVariable(DI2Variable.AbRelaisModeSel.ToString(), "AB", abBlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt3 ||
                        arg.Variables.GetVariable(DI2Variable.AbRelaisModeSel.ToString(), "AB", abBlockNo).ValueInt == (int)BlockDefAB.RelaisOutputModes.PumpSt4)
                        {
                            // continue here skips to the next relay, leaving the pump relays to
                            // PumpRelaisAbList.
                            continue;
                        }
                        // Example: with source 2, a relay whose AbSourceBlock is 2 is kept and one
                        // with 1 is dropped; with source 0 both are kept.
                        if (source != 0)
                        {
                            if (arg.Variables.GetVariable(DI2Variable.AbSourceBlock.ToString(), "AB", abBlockNo).ValueInt == source)
                            {
                                newList.Add(abBlockNo);
                            }
                        }
                        else newList.Add(abBlockNo);
                        break;
                    // Explicitly excluded from the list, whatever its source.
                    case (int)ZalvarenFunctionTypes.AbTypes.TSS_Schreiberanschluss:
                        continue;
                    // Current and voltage outputs share the source rule of standard relays but
                    // have no mode check.
                    case (int)BlockDefAB.AbTypes.CurrentStd:
                    case (int)BlockDefAB.AbTypes.Voltage:
                        if (source != 0)
                        {
                            if (arg.Variables.GetVariable(DI2Variable.AbSourceBlock.ToString(), "AB", abBlockNo).ValueInt == source)
                            {
                                newList.Add(abBlockNo);
                            }
                        }
                        else newList.Add(abBlockNo);
                        break;
                    // Any other AB type adds nothing.
                    default:
                        break;
                }
            }
            // The order of the result follows the relay item numbers.
            int[] rArray = new int[newList.Count];
            newList.CopyTo(rArray);
            return rArray;
        }
        /// <summary>
        /// Decides whether the sensor described by selChild may be chosen. On device types
        /// "160624", "160625" and "160693" with a firmware composite version below 1092000, a
        /// sensor whose subDeviceType reports platform "P3" is refused after a message box. Every
        /// other case returns true.
        /// </summary>
        public static Boolean CheckIfSensorIsSupported(XmlElement selChild, DtmMethodArgument arg)
        {
            if (arg.Context.DeviceTypeId == "160624" ||
                arg.Context.DeviceTypeId == "160625" ||
                arg.Context.DeviceTypeId == "160693")
            {
                DeviceVersionInfo deviceSwVersion = new DeviceVersionInfo(arg.Variables.GetVariable(DI2Variable.FirmwareVersion.ToString()).ValueStr);
                // The firmware string is parsed into a composite number, so the check is a plain
                // integer comparison against the threshold.
                if (deviceSwVersion.Composite < 1092000)
                {
                    // The platform is read from the XML element's subDeviceType attribute.
                    // GetAttribute returns an empty string when the attribute is missing, and what
                    // that parses to is decided by ZalvarenSubDeviceId.
                    ZalvarenSubDeviceId sensorSubDevId = new ZalvarenSubDeviceId(selChild.GetAttribute("subDeviceType"));
                    if (sensorSubDevId.Plattform == "P3")
                    {
                        // The user is told through the FDT message box before false is returned,
                        // so callers need not report the refusal themselves.
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("morgan_sId_435"));
                        return false;
                    }
                }
            }
            // Reached for other device types, for new enough firmware and for non-"P3" platforms.
            return true;
        }
        #endregion // Helper
    }
}
