/*
 * Converts numeric readings between HART unit codes by looking up a conversion rule for each code
 * and passing the value through the base unit of the rule's class. Lookups check a per-DTM
 * override list keyed by a DTM id string first. They then try a table indexed directly by HART
 * code, then an extension table for codes from UnitList.unitExtOffsetHart onward. ConvertUnit
 * undoes the source rule to reach the base value, then applies the target rule. Its density
 * overload bridges length and pressure through a hydrostatic formula. The class predicates compare
 * the Class field of looked-up rules. All tables are static fields shared by every caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// One conversion rule: the unit class a code belongs to, the formula ConvertUnit applies
    /// (Conversion 0, 1 or 2), and the constants that formula reads. Lookups hand out the table
    /// instance itself and its fields are public, so assigning to a returned item changes every
    /// later conversion that uses that code.
    /// </summary>
    public class UnitConversionItem
    {
        /// <summary>
        /// Unit class, compared against the class constants of UnitConversionTable; 0 matches none
        /// of them.
        /// </summary>
        public int Class;
        /// <summary>
        /// Formula selector. 0 scales by Factor, 1 scales by Factor and adds Offset, and 2 uses the
        /// reciprocal form with Offset and Numerator. Any other value makes ConvertUnit skip that
        /// step and keep the value it has.
        /// </summary>
        public int Conversion;
        /// <summary>
        /// How many of this unit equal one base unit of the class: value = base × Factor for kinds
        /// 0 and 1; kind 2 ignores it.
        /// </summary>
        public Double Factor;
        /// <summary>
        /// Added after scaling for kind 1, and subtracted from the value before dividing for kind
        /// 2.
        /// </summary>
        public Double Offset;
        /// <summary>
        /// Read only by kind 2, where value = Offset + Numerator / base.
        /// </summary>
        public Double Numerator;

        /// <summary>
        /// Placeholder used for unused codes. Conversion -1 matches no case in ConvertUnit, so that
        /// step leaves the value untouched, and Class 0 makes IsPressureUnit and IsTemperatureUnit
        /// return false.
        /// </summary>
        public UnitConversionItem()
        {
            Class = 0;
            Conversion = -1;
            Factor = 0;
            Offset = 0;
            Numerator = 0;
        }

        /// <summary>
        /// Parameter order matches the table rows: class, conversion kind, factor, offset,
        /// numerator.
        /// </summary>
        public UnitConversionItem(int Class, int Conversion, Double Factor, Double Offset, Double Numerator)
        {
            this.Class = Class;
            this.Conversion = Conversion;
            this.Factor = Factor;
            this.Offset = Offset;
            this.Numerator = Numerator;
        }
    }

    /// <summary>
    /// Rule tied to an explicit unit code, so a DTM can replace single codes without supplying a
    /// full positional table.
    /// </summary>
    class UnitConversionItemWithIndex : UnitConversionItem
    {
        /// <summary>
        /// Unit code this rule replaces; getItem(int, string) matches it against the requested
        /// code.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Passes the rule fields to the base constructor and records the code being overridden.
        /// </summary>
        public UnitConversionItemWithIndex(int index, int Class, int Conversion, double Factor, double Offset, double Numerator)
            : base(Class, Conversion, Factor, Offset, Numerator)
        {
            Index = index;
        }
    }
    /// <summary>
    /// Stateless lookup and conversion helpers over static rule tables; every public member is
    /// static and reads the tables through one of the two getItem overloads.
    /// </summary>
    public class UnitConversionTable
    {
        //unit classes
        private const int Density = 1;
        /// <summary>
        /// Class values stored in UnitConversionItem.Class. Only Length, Pressure and Temperature
        /// are tested by name below; the others only group codes for IsSameClass.
        /// </summary>
        private const int Length = 2;
        private const int SolidsContent = 3;
        private const int Velocity = 4;
        private const int Mass = 5;
        private const int Percent = 6;
        private const int Time = 7;
        private const int Temperature = 8;
        private const int VolumeFlow = 9;
        private const int MassFlow = 10;
        private const int SugarContent = 11;
        private const int Gradient = 12;
        private const int Pressure = 13;
        private const int Volume = 14;

        //conversion kinds
        private const int Factor = 0;
        /// <summary>
        /// Conversion kinds. ConvertUnit switches on the literals 0, 1 and 2 rather than on these
        /// names, so the values here must stay equal to those literals.
        /// </summary>
        private const int Offset = 1;
        /// <summary>
        /// Kind 2 links value and base through a reciprocal with an offset, so as the base value
        /// grows the unit value approaches Offset.
        /// </summary>
        private const int Reciprocal = 2;

        //unit codes
        private const int Pascal = 11;
        /// <summary>
        /// The only code that ConvertTemperatureDifferenceUnit reacts to; its table row is kind 1
        /// with factor 1.8 and offset 32.
        /// </summary>
        private const int DegF = 33;
        /// <summary>
        /// Meter and Pascal are the intermediate codes for the hydrostatic bridge in the density
        /// overload. Row 45 is Length with factor 1, and row 11 is Pressure with factor 100000.
        /// </summary>
        private const int Meter = 45;

        /// <summary>
        /// Indexed directly by HART unit code: 256 slots for codes 0 through 255, with placeholders
        /// in unused slots. Within a class, kind 0 rows with Factor 1 equal the base unit. For
        /// example, 2 in code 7 (factor 1) to code 11 (factor 100000) gives 2 / 1 × 100000 =
        /// 200000. Kind 1 and kind 2 rows are not proportional: base 1 maps to 10 in code 104 and
        /// to 0 in code 100. The array is public, so replacing a slot changes every later lookup of
        /// that code.
        /// </summary>
        public static UnitConversionItem[] ItemsHART = {
                    new UnitConversionItem(), //unused //0
                    new UnitConversionItem(Pressure,Factor,402.18,0,0),
                    new UnitConversionItem(Pressure,Factor,29.53,0,0),
                    new UnitConversionItem(Pressure,Factor,33.515,0,0),
                    new UnitConversionItem(Pressure,Factor,10197,0,0),
                    new UnitConversionItem(Pressure,Factor,750.1,0,0),
                    new UnitConversionItem(Pressure,Factor,14.504,0,0),
                    new UnitConversionItem(Pressure,Factor,1,0,0),
                    new UnitConversionItem(Pressure,Factor,1000,0,0),
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //10
                    new UnitConversionItem(Pressure,Factor,100000,0,0),
                    new UnitConversionItem(Pressure,Factor,100,0,0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(VolumeFlow,Factor,2.118880002,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,15.85032306,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,60,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,13.1981549,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,3.6,0,0),

                    new UnitConversionItem(Velocity,Factor,3.2808399,0,0), //20
                    new UnitConversionItem(Velocity,Factor,1,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,0.264172051,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,0.02282446532,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,1,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,0.0864,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,0.035314667,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,3051.187205,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,0.001,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,86.4,0,0),

                    new UnitConversionItem(VolumeFlow,Factor,791.8892939,0,0), //30
                    new UnitConversionItem(VolumeFlow,Factor,19005.34305,0,0),
                    new UnitConversionItem(Temperature,Factor,1,0,0),
                    new UnitConversionItem(Temperature,Offset,1.8,32,0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(Temperature,Offset,1,273.16,0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(Volume,Factor,264.172107,0,0), //40
                    new UnitConversionItem(Volume,Factor,1000,0,0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(Volume,Factor,1,0,0),
                    new UnitConversionItem(Length,Factor,3.2808399,0,0),
                    new UnitConversionItem(Length,Factor,1,0,0),
                    new UnitConversionItem(Volume,Factor,6.28981077,0,0),
                    new UnitConversionItem(Length,Factor,39.3700787,0,0),
                    new UnitConversionItem(Length,Factor,100,0,0),
                    new UnitConversionItem(Length,Factor,1000,0,0),

                    new UnitConversionItem(Time,Factor,0.016666667,0,0), //50
                    new UnitConversionItem(Time,Factor,1,0,0),
                    new UnitConversionItem(Time,Factor,0.000277778,0,0),
                    new UnitConversionItem(Time,Factor,0.0000115741,0,0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(Percent,Factor,1,0,0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(Mass,Factor,1,0,0), //60
                    new UnitConversionItem(Mass,Factor,0.001,0,0),
                    new UnitConversionItem(Mass,Factor,0.000001,0,0),
                    new UnitConversionItem(Mass,Factor,0.0022046230,0,0),
                    new UnitConversionItem(Mass,Factor,0.00000110231,0,0),
                    new UnitConversionItem(Mass,Factor,0.000000984207,0,0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(MassFlow,Factor,1,0,0), //70
                    new UnitConversionItem(MassFlow,Factor,60,0,0),
                    new UnitConversionItem(MassFlow,Factor,3600,0,0),
                    new UnitConversionItem(MassFlow,Factor,0.001,0,0),
                    new UnitConversionItem(MassFlow,Factor,0.06,0,0),
                    new UnitConversionItem(MassFlow,Factor,3.6,0,0),
                    new UnitConversionItem(MassFlow,Factor,86.4,0,0),
                    new UnitConversionItem(MassFlow,Factor,0.00006,0,0),
                    new UnitConversionItem(MassFlow,Factor,0.0036,0,0),
                    new UnitConversionItem(MassFlow,Factor,0.0864,0,0),

                    new UnitConversionItem(MassFlow,Factor,0.0022046230,0,0), //80
                    new UnitConversionItem(MassFlow,Factor,0.1322773570,0,0),
                    new UnitConversionItem(MassFlow,Factor,7.9366414320,0,0),
                    new UnitConversionItem(MassFlow,Factor,190.47939440,0,0),
                    new UnitConversionItem(MassFlow,Factor,0.0000661387,0,0),
                    new UnitConversionItem(MassFlow,Factor,0.003968321,0,0),
                    new UnitConversionItem(MassFlow,Factor,0.095239697,0,0),
                    new UnitConversionItem(MassFlow,Factor,0.003543144,0,0),
                    new UnitConversionItem(MassFlow,Factor,0.0850354440,0,0),
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(Density,Factor,1,0,0), //90
                    new UnitConversionItem(Density,Factor,1,0,0),
                    new UnitConversionItem(Density,Factor,1000,0,0),
                    new UnitConversionItem(Density,Factor,8.345404488,0,0),
                    new UnitConversionItem(Density,Factor,62.42796056,0,0),
                    new UnitConversionItem(Density,Factor,1,0,0),
                    new UnitConversionItem(Density,Factor,1,0,0),
                    new UnitConversionItem(Density,Factor,1000,0,0),
                    new UnitConversionItem(Density,Factor,0.036127292,0,0),
                    new UnitConversionItem(Density,Factor,0.842777467,0,0),

                    new UnitConversionItem(Density,Offset,200,-200,0), //100
                    new UnitConversionItem(SugarContent,Reciprocal,0,261.3,-261.3),
                    new UnitConversionItem(Density,Reciprocal,0,145,-145),
                    new UnitConversionItem(Density,Reciprocal,0,-130,140),
                    new UnitConversionItem(Density,Reciprocal,0,-131.5,141.5),
                    new UnitConversionItem(SolidsContent,Factor,1,0,0),
                    new UnitConversionItem(SolidsContent,Factor,1,0,0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //110
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(Volume,Factor,35.31466688,0,0),
                    new UnitConversionItem(Volume,Factor,61023.7439,0,0),
                    new UnitConversionItem(Velocity,Factor,39.3700787,0,0),
                    new UnitConversionItem(Velocity,Factor,2362.204722,0,0),
                    new UnitConversionItem(Velocity,Factor,196.850394,0,0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(Velocity,Factor,3600,0,0), //120
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(Mass,Factor,0.035273962,0,0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(VolumeFlow,Factor,127.1328001,0,0), //130
                    new UnitConversionItem(VolumeFlow,Factor,0.06,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,0.006289,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,0.377388,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,22.643319,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,543.4396506,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,951.0193885,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,0.2199692483,0,0),
                    new UnitConversionItem(VolumeFlow,Factor,3600,0,0),
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //140
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //150
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(SugarContent,Reciprocal,0,260,-260), //160
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //170
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(Density,Factor,1,0,0),
                    new UnitConversionItem(Volume,Factor,0.000264172,0,0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //180
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //190
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //200
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //210
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //220
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //230
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(VolumeFlow,Factor,22824.46532,0,0),
                    new UnitConversionItem(Volume,Factor,10,0,0),
                    new UnitConversionItem(Pressure,Factor,0.1,0,0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //240
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(Gradient,Factor,0.671962,0,0),
                    new UnitConversionItem(Gradient,Factor,1,0,0),
                    new UnitConversionItem(), //unused

                    new UnitConversionItem(), //unused //250
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                };
        /// <summary>
        /// Second positional table, read only when a code misses the HART range. The code minus
        /// UnitList.unitExtOffsetHart is the index, so it covers nine consecutive codes; slots 0 to
        /// 2, 5 and 6 are placeholders.
        /// </summary>
        private static UnitConversionItem[] ItemsExtension = {
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(Velocity, Factor, 3600, 0, 0),
                    new UnitConversionItem(Velocity, Factor, 11811.02364, 0, 0),
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(), //unused
                    new UnitConversionItem(Velocity, Factor, 1, 0, 0),
                    new UnitConversionItem(Velocity, Factor, 0.304799999536704, 0, 0),
                };

        /// <summary>
        /// Per-DTM overrides keyed by the dtmId passed to ConvertUnit, compared exactly with the
        /// default string comparer. Each array lists only codes whose rule differs for that DTM,
        /// and codes not listed fall back to the shared tables. The single entry gives code 243, a
        /// placeholder in ItemsHART, a Pressure factor of 10.197 for that id.
        /// </summary>
        private static Dictionary<string, UnitConversionItemWithIndex[]> deviceSpecificUnitConversions = new Dictionary<string, UnitConversionItemWithIndex[]>{
            { "50110", new UnitConversionItemWithIndex[] {
                new UnitConversionItemWithIndex(243, Pressure, Factor, 10.197, 0, 0)
            } },
        };

        /// <summary>
        /// Lookup without device overrides, used by the class predicates. It tries the HART range
        /// first, then the extension range, and returns null for negative codes and any code in
        /// neither range.
        /// </summary>
        private static UnitConversionItem getItem(int unitNo)
        {
            if ((unitNo >= 0) && (unitNo < ItemsHART.Length))
            {
                return ItemsHART[unitNo];
            }
            else if ((unitNo >= UnitList.unitExtOffsetHart) && (unitNo < UnitList.unitExtOffsetHart + ItemsExtension.Length))
            {
                // Subtracting the offset turns the code into a zero-based index into
                // ItemsExtension.
                return ItemsExtension[unitNo - UnitList.unitExtOffsetHart];
            }
            // Null marks an unknown code: ConvertUnit then returns its input unchanged, and the
            // predicates return false.
            return null;
        }

        /// <summary>
        /// Same positional lookup as getItem(int), preceded by a search of the override list for
        /// dtmId. A matching Index wins over the shared tables, and if a list names a code twice,
        /// the first entry is used.
        /// </summary>
        private static UnitConversionItem getItem(int unitNo, string dtmId)
        {
            // A null dtmId, which is the default of both ConvertUnit overloads, skips the
            // overrides entirely.
            if (dtmId != null)
            {
                if (deviceSpecificUnitConversions.Keys.Contains(dtmId))
                {
                    var conversions = deviceSpecificUnitConversions[dtmId];
                    // A key mapped to a null array falls through to the shared tables.
                    if (conversions != null)
                    {
                        var item = conversions.FirstOrDefault(i => i.Index == unitNo);
                        // No override for this code, so control falls through to the positional
                        // lookup below.
                        if (item != null)
                        {
                            return item;
                        }
                    }
                }
            }
            // From here on the logic matches getItem(int), so both overloads must change together
            // to keep predicates and conversions agreeing.
            if ((unitNo >= 0) && (unitNo < ItemsHART.Length))
            {
                return ItemsHART[unitNo];
            }
            else if ((unitNo >= UnitList.unitExtOffsetHart) && (unitNo < UnitList.unitExtOffsetHart + ItemsExtension.Length))
            {
                return ItemsExtension[unitNo - UnitList.unitExtOffsetHart];
            }
            return null;
        }

        /// <summary>
        /// Converts a temperature span rather than a reading, so the 32 offset of code 33 is not
        /// applied and only the 1.8 scale is used. Any pair of codes in which neither side is DegF
        /// returns valIn unchanged, and the table is not consulted.
        /// </summary>
        public static double ConvertTemperatureDifferenceUnit(double valIn, int unitFrom, int unitTo)
        {
            double valOut = valIn;
            if (unitFrom == DegF) valOut = valIn * 1.8;
            if (unitTo == DegF) valOut = valIn / 1.8;
            return valOut;
        }

        //main function for converting units
        public static double ConvertUnit(double valIn, int unitFrom, int unitTo, string dtmId = null)
        {
            // Both codes are looked up with dtmId, so device overrides apply. Classes are never
            // compared, so codes from different classes still produce a number, computed through
            // the source rule's base.
            UnitConversionItem From = getItem(unitFrom, dtmId);
            UnitConversionItem To = getItem(unitTo, dtmId);
            // Either code unknown: the input is returned unconverted instead of throwing.
            if ((From == null) || (To == null))
            {
                return valIn;
            }

            // Starts as valIn, so a guarded or unmatched source case passes the input on as if it
            // were already the base value.
            Double valOut = valIn;

            //firstly convert into the base unit
            switch (From.Conversion)
            {
                // Base = value / Factor. For example, 200000 in code 11 gives 200000 / 100000 = 2
                // in the Pressure base.
                case 0: //Factor
                    // A Factor of 0 would divide by zero; the value is then treated as already in
                    // base.
                    if (From.Factor != 0)
                    {
                        valOut = valIn / From.Factor;
                    }
                    break;
                // Inverse of base × Factor + Offset. For example, 212 in code 33 gives (212 - 32)
                // / 1.8 = 100.
                case 1: //Offset
                    if (From.Factor != 0)
                    {
                        valOut = (valIn - From.Offset) / From.Factor;
                    }
                    break;
                // Inverse of Offset + Numerator / base, that is base = Numerator / (value -
                // Offset). For example, 10 in code 104 gives 141.5 / (10 + 131.5) = 1.
                case 2: //Factor2
                    // A value equal to Offset would divide by zero; it is then passed on unchanged
                    // as the base value.
                    if (valIn - From.Offset != 0)
                    {
                        valOut = From.Numerator / (valIn - From.Offset);
                    }
                    break;
            }

            //secondly convert into the desired unit
            switch (To.Conversion)
            {
                // Base × Factor. For example, 2 in the Pressure base into code 11 gives 200000.
                case 0: //Factor
                    valOut *= To.Factor;
                    break;
                // For example, base 100 into code 33 gives 100 × 1.8 + 32 = 212, and into code 35
                // gives 100 × 1 + 273.16 = 373.16.
                case 1: //Offset
                    valOut = valOut * To.Factor + To.Offset;
                    break;
                // For example, base 1 into code 101 gives 261.3 + (-261.3) / 1 = 0, and into code
                // 104 gives -131.5 + 141.5 / 1 = 10.
                case 2: //Factor2
                    if (valOut != 0)
                    {
                        valOut = To.Offset + To.Numerator / valOut;
                    }
                    else
                    {
                        // A zero base has no reciprocal, so the result is forced to 0 rather than
                        // to an infinite value.
                        valOut = 0;
                    }
                    break;
            }

            // For a target whose Conversion matches no case, such as a placeholder slot, the base
            // value is returned as it stands.
            return valOut;
        }

        //main function for converting units
        public static double ConvertUnit(double valIn, int unitFrom, int unitTo, double density, string dtmId = null)
        {
            // Adds a hydrostatic bridge when the source is Length and the target Pressure, or the
            // reverse. Every other pair goes to the plain overload and ignores density. The class
            // checks use the override-aware lookup, so a code mapped by a device entry counts in
            // its overridden class.
            UnitConversionItem From = getItem(unitFrom, dtmId);
            UnitConversionItem To = getItem(unitTo, dtmId);
            if ((From == null) || (To == null))
            {
                return valIn;
            }

            // Zero, negative or tiny densities are raised to 0.001 so the pressure-to-length
            // division stays finite. For example, density 0 is treated as 0.001, and 1 in code 11
            // then gives about 0.102 in code 45.
            if (density < 0.001) density = 0.001;  //for safety's sake

            // Only the source class picks the outer branch; the target class is tested inside it.
            if (From.Class == Length)
            {
                if (To.Class == Pressure)
                {
                    // Hydrostatic pressure is height * density * 1000 * 9.80665. Example: 10 in
                    // code 45 with density 1 gives 98066.5, which is taken as a value in code 11
                    // and then converted to unitTo.
                    return ConvertUnit(ConvertUnit(valIn, unitFrom, Meter, dtmId) * density * 1000 * 9.80665, Pascal, unitTo, dtmId);
                }
                else
                {
                    // Length to a non-pressure class: density plays no part.
                    return ConvertUnit(valIn, unitFrom, unitTo, dtmId);
                }
            }
            else if (From.Class == Pressure)
            {
                if (To.Class == Length)
                {
                    // Inverse of the hydrostatic formula: height = pressure / (density × 1000 ×
                    // 9.80665). For example, 98066.5 in code 11 with density 1 gives 10, which is
                    // read as code 45 and then converted to unitTo.
                    return ConvertUnit(ConvertUnit(valIn, unitFrom, Pascal, dtmId) / density / 1000 / 9.80665, Meter, unitTo, dtmId);
                }
                else
                {
                    // Pressure to a non-length class, Pressure to Pressure included: density is
                    // ignored.
                    return ConvertUnit(valIn, unitFrom, unitTo, dtmId);
                }
            }
            else
            {
                // Any other source class, or an unknown class value such as 0, converts without
                // density.
                return ConvertUnit(valIn, unitFrom, unitTo, dtmId);
            }
        }

        /// <summary>
        /// Uses the lookup without device overrides, so a code defined only by a device entry is
        /// judged by its generic slot. Unknown codes and placeholders give false.
        /// </summary>
        public static bool IsPressureUnit(int unitCodeHART)
        {
            UnitConversionItem From = getItem(unitCodeHART);
            if (From == null)
            {
                return false;
            }
            return (From.Class == Pressure);
        }

        /// <summary>
        /// True only for codes whose row is in the Temperature class, such as 32, 33 and 35 in
        /// ItemsHART.
        /// </summary>
        public static bool IsTemperatureUnit(int unitCodeHART)
        {
            UnitConversionItem From = getItem(unitCodeHART);
            if (From == null)
            {
                return false;
            }
            return (From.Class == Temperature);
        }

        /// <summary>
        /// Compares only the Class fields of the two rules, without device overrides; an unknown
        /// code on either side gives false.
        /// </summary>
        public static bool IsSameClass(int unitCodeHART1, int unitCodeHART2)
		{
            UnitConversionItem From = getItem(unitCodeHART1);
            UnitConversionItem To = getItem(unitCodeHART2);
            if ((From == null) || (To == null))
            {
                return false;
            }
            return (From.Class == To.Class);
        }

    }
}
