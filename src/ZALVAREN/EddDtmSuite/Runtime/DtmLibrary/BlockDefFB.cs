/*
 * Holds the enumerations that number function-block applications, difference settings, output
 * values and sensor types, together with the function-block parameters that all blocks share. The
 * constructor fills the protected collection with the caller's type and tag and with default
 * scaling, adjustment, density and linearisation values. Subclasses then append their own entries,
 * so the base entries always come first. GetBlockParameter returns that collection itself.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    /// <summary>
    /// Zusammenstellung von Blockparameter
    /// </summary>
    public class BlockDefFB
    {

        #region BlockParameter - Funktionsblock
        /// <summary>
       /// Auflistung der Funktionsblöcke
       /// </summary>
        public enum FbApplications
        {
            /// <summary>
            /// Number 4 is not used: the numbering jumps from Pressure 3 to Interface 5.
            /// </summary>
            Undefined   = 0,
            Generic     = 1,
            Level       = 2,
            Pressure    = 3,
            Interface   = 5,
            Temperature = 6,
            Difference  = 7,
            Flow        = 8,
            Sum         = 9,
            Average     = 10,
            // function block types of the MET controllers the linearisation pictures tell apart
            Density     = 11,
            MassFlow    = 12,
            MassFlowByVelocity = 13,
            FlowVolumeCompensated = 14,
        }

        /// <summary>
        /// FbValueSel of a difference measuring point: 0 takes the value of the first input.
        /// </summary>
        public enum ValueSel { InputValue1 = 0 }

        /// <summary>
        /// Anwendungen der Differenzmessung (Werte von ApplicationSel, siehe FbDifferenceSelection)
        /// </summary>
        public enum ApplicationTypes
        {
            Level = 0,
            Union = 1
        }

        /// <summary>
        /// Messwerte der Differenzmessung (Werte von FbValueSel, wie in MetV2Functions.FbValueSelList;
        /// Füllhöhe und HART-Wert/Prozent sind beide die Differenz der Eingänge)
        /// </summary>
        public enum DiffValueSettings
        {
            /// <summary>
            /// Level and HartValueOrPercent share 0, so a value read back cannot tell them apart,
            /// and Enum.ToString on 0 may give either name. Value 4 has no name.
            /// </summary>
            Level = 0,
            HartValueOrPercent = 0,
            InterfaceLevel = 1,
            LinearizedInterfaceLevel = 2,
            TemperatureCompensation = 3,
            Velocity = 5
        }

        /// <summary>
        /// Matches the first three values of DeviceApplications, which also has Density 3.
        /// </summary>
        public enum MetApplications
        {
            Standard           = 0,
            Interface          = 1,
            PressurizedVessel  = 2
        }

        /// <summary>
        /// DigitalValue and BatteryState sit at 1000 and 1001, apart from the other values, which
        /// all lie below 21.
        /// </summary>
        public enum OutValues
        {
            Phys                  = 0,
            Percent               = 1,
            LinPercent            = 2,
            Scaled                = 3,
            Current               = 4,
            Temperature           = 5,
            LevelHeight           = 7,
            SensorValue           = 10,
            Pv                    = 11,
            Sv                    = 12,
            Tv                    = 13,
            Qv                    = 14,
            Totalizer1            = 19,
            Totalizer2            = 20,
            DigitalValue          = 1000,
            BatteryState          = 1001
        }

        public enum SensorTypes
        {
            //none
            Undefined   = 0,
            //EB1
            Bar         = 1,    //p
            Dif         = 2,    //p-Diff
            Son         = 3,    //VEGASON
            Puls        = 4,    //VEGAPULS
            Flex        = 5,    //VEGAFLEX
            Cap         = 6,    //VibrationLimit
            Switch      = 7,    //Switch
            Temp        = 8,    //Temp
            /// <summary>
            /// Values 9, 11 and 12 are skipped.
            /// </summary>
            Current     = 10,   //Current
            HART        = 13,   //HartSensor
            InterfaceFlex = 14, //Grenzstanderfassung
            Rfc         = 15,
            PROFINET    = 16,
        }
        #endregion

        /// <summary>
        /// Created by the constructor and extended by subclasses. Entries keep the order in which
        /// they are added.
        /// </summary>
        protected BlockParameterCollection Items;

        public BlockDefFB(string type, string tag)
        {
            Items = new BlockParameterCollection();

            // Type and tag are stored as given, with no check. Subclasses pass the type as a
            // number string, such as "7" for the difference block.
            Items.Add(new BlockParameter("FbType", type));
            Items.Add(new BlockParameter("FbTag", tag));
            Items.Add(new BlockParameter("FbScalingUnitSel", "0"));
            Items.Add(new BlockParameter("FbScalingUserDefinedUnit", ""));
            // Scaling defaults to 0 to 100. The adjustment maps physical 0 to 1 onto 0 to 100
            // percent.
            Items.Add(new BlockParameter("FbScalingMin", "0"));
            Items.Add(new BlockParameter("FbScalingMax", "100"));
            Items.Add(new BlockParameter("FbScalingUnitGroupSel", "0"));
            Items.Add(new BlockParameter("FbScalingFormat", "2"));
            Items.Add(new BlockParameter("FbIntegrationTime", "0"));
            Items.Add(new BlockParameter("FbAdjustMinPhysical", "0"));
            Items.Add(new BlockParameter("FbAdjustMaxPhysical", "1"));
            Items.Add(new BlockParameter("FbAdjustPhysRangeMax", "1"));
            Items.Add(new BlockParameter("FbAdjustPhysRangeMin", "0"));
            Items.Add(new BlockParameter("FbAdjustMinPercent", "0"));
            Items.Add(new BlockParameter("FbAdjustMaxPercent", "100"));
            Items.Add(new BlockParameter("FbAdjustFormat", "3"));
            Items.Add(new BlockParameter("FbChangeDate", "0"));
            // The change counter starts at "-1", as in the input blocks.
            Items.Add(new BlockParameter("FbChangeCounter", "-1"));
            Items.Add(new BlockParameter("FbDensity", "1"));
            Items.Add(new BlockParameter("FbDensityUnitSel", "96"));
            Items.Add(new BlockParameter("FbDkValue", "1"));
            Items.Add(new BlockParameter("FbLinearisationTypeSel", "0")); // Linearisation DK/DIEL-Value
            Items.Add(new BlockParameter("FbOptSuppressNegValues", "0"));
            Items.Add(new BlockParameter("FbApprovalWhg", "0"));
            // Concatenation turns the enum cast into text: (int)DeviceApplications.Interface is 1,
            // so the default is "1". DeviceApplications is declared further down but is still in
            // scope here.
            Items.Add(new BlockParameter("FbApplicationType", "" + (int)DeviceApplications.Interface));
        }

        /// <summary>
        /// Anwendebreiche des Gerätes
        /// </summary>
        public enum DeviceApplications
        {
            /// <summary>
            /// FbApplicationType defaults to Interface from this list.
            /// </summary>
            Standard        = 0,
            Interface       = 1,
            PressVessel     = 2,
            Density         = 3
        }

        /// <summary>
        /// Returns the live collection, not a copy.
        /// </summary>
        public BlockParameterCollection GetBlockParameter()
        {
            return Items;
        }
    }
}
