/*
 * Holds the results of a function test as seventeen scalar values and converts them to and from
 * semicolon-separated text. The values are two offsets, a precondition flag, a result code, a
 * compare region, an intersection point, a maximum adjustment point, two validity flags, a region
 * count and three begin/end pairs. Serialize writes the fields in a fixed order, and DeSerialize
 * reads them back in the same order from a pre-split string array. DeSerialize starts at a given
 * position and returns the position after the last field read, so several sections can be read one
 * after another from one array. Changing the field order or count in one method needs the same
 * change in the other.
 */
using System;
using System.Globalization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// SIL-specific data container for function test
    /// </summary>
    [Serializable()]
    public class SilFunctionTestDataPart
    {
        private float xOffset;
        private float yOffset;

        private bool preconditionFailed;
        private int testResult;
        private float compareRegionBegin;
        private float compareRegionEnd;
        private float intersectionPoint;
        private float maxAdjustmentPoint;
        private bool predictionUpperAdjustmentValid;
        private bool upperAdjustmentValid;
        private int numberOfRegions;
        private float region1begin;
        private float region1end;
        private float region2begin;
        private float region2end;
        private float region3begin;
        private float region3end;

        /// <summary>
        /// Sets every field to zero or false, the same state DeSerialize produces when too few
        /// parts remain.
        /// </summary>
        public SilFunctionTestDataPart()
        {
            this.xOffset = 0;
            this.yOffset = 0;

            this.preconditionFailed = false;
            this.testResult = 0;
            this.compareRegionBegin = 0;
            this.compareRegionEnd = 0;
            this.intersectionPoint = 0;
            this.maxAdjustmentPoint = 0;
            this.predictionUpperAdjustmentValid = false;
            this.upperAdjustmentValid = false;
            this.numberOfRegions = 0;
            this.region1begin = 0;
            this.region1end = 0;
            this.region2begin = 0;
            this.region2end = 0;
            this.region3begin = 0;
            this.region3end = 0;
        }

        /// <summary>
        /// Reads from dataPart[offset] onward; the caller must split the text on ';' first. Returns
        /// the next unread position so the following section can continue from there.
        /// </summary>
        public int DeSerialize(string[] dataPart, int offset)
        {
            int n=  offset;
            string[] parts = dataPart;
            // All 17 fields are read only when at least 17 entries remain after offset. With 20
            // entries and offset 3, entries 3 to 19 are read and 20 is returned. With fewer
            // entries, nothing is consumed, all fields are reset and offset is returned unchanged.
            if (parts.Length - offset > 16)
            {
                this.xOffset = DtmMethodsBase.FloatParse(parts[n++]);
                this.yOffset = DtmMethodsBase.FloatParse(parts[n++]);

                // A flag is true only for the value 1; 0, 2 or any other number gives false.
                this.preconditionFailed = DtmMethodsBase.IntParse(parts[n++]) == 1;
                this.testResult = DtmMethodsBase.IntParse(parts[n++]);
                
                this.compareRegionBegin = DtmMethodsBase.FloatParse(parts[n++]);
                this.compareRegionEnd = DtmMethodsBase.FloatParse(parts[n++]);
                this.intersectionPoint = DtmMethodsBase.FloatParse(parts[n++]);
                this.maxAdjustmentPoint = DtmMethodsBase.FloatParse(parts[n++]);
                this.predictionUpperAdjustmentValid = DtmMethodsBase.IntParse(parts[n++]) == 1;
                this.upperAdjustmentValid = DtmMethodsBase.IntParse(parts[n++]) == 1;
                // numberOfRegions is read as given and is not checked against the three region
                // pairs, which are always read after it.
                this.numberOfRegions = DtmMethodsBase.IntParse(parts[n++]);
                this.region1begin = DtmMethodsBase.FloatParse(parts[n++]);
                this.region1end = DtmMethodsBase.FloatParse(parts[n++]);
                this.region2begin = DtmMethodsBase.FloatParse(parts[n++]);
                this.region2end = DtmMethodsBase.FloatParse(parts[n++]);
                this.region3begin = DtmMethodsBase.FloatParse(parts[n++]);
                this.region3end = DtmMethodsBase.FloatParse(parts[n++]);
            }
            else
            {
                // Resetting here means a reused instance keeps no values from an earlier call.
                this.xOffset = 0;
                this.yOffset = 0;
                
                this.preconditionFailed = false;
                this.testResult = 0;
                this.compareRegionBegin = 0;
                this.compareRegionEnd = 0;
                this.intersectionPoint = 0;
                this.maxAdjustmentPoint = 0;
                this.predictionUpperAdjustmentValid = false;
                this.upperAdjustmentValid = false;
                this.numberOfRegions = 0;
                this.region1begin = 0;
                this.region1end = 0;
                this.region2begin = 0;
                this.region2end = 0;
                this.region3begin = 0;
                this.region3end = 0;

            }
            return n;
        }

        /// <summary>
        /// Plain accessors with no range checks; values set here are written out unchanged by
        /// Serialize.
        /// </summary>
        public float XOffset { get { return this.xOffset; } set { this.xOffset = value; } }
        public float YOffset { get { return this.yOffset; } set { this.yOffset = value; } }
        public bool PreconditionFailed { get { return this.preconditionFailed; } set { this.preconditionFailed = value; } }
        public int TestResult { get { return this.testResult; } set { this.testResult = value; } }
        public float CompareRegionBegin { get { return this.compareRegionBegin; } set { this.compareRegionBegin = value; } }
        public float CompareRegionEnd { get { return this.compareRegionEnd; } set { this.compareRegionEnd = value; } }
        public float IntersectionPoint { get { return this.intersectionPoint; } set { this.intersectionPoint = value; } }
        public float MaxAdjustmentPoint { get { return this.maxAdjustmentPoint; } set { this.maxAdjustmentPoint = value; } }
        public bool PredictionUpperAdjustmentValid { get { return this.predictionUpperAdjustmentValid; } set { this.predictionUpperAdjustmentValid = value; } }
        public bool UpperAdjustmentValid { get { return this.upperAdjustmentValid; } set { this.upperAdjustmentValid = value; } }
        public int NumberOfRegions { get { return this.numberOfRegions; } set { this.numberOfRegions = value; } }
        public float Region1begin { get { return this.region1begin; } set { this.region1begin = value; } }
        public float Region1end { get { return this.region1end; } set { this.region1end = value; } }
        public float Region2begin { get { return this.region2begin; } set { this.region2begin = value; } }
        public float Region2end { get { return this.region2end; } set { this.region2end = value; } }
        public float Region3begin { get { return this.region3begin; } set { this.region3begin = value; } }
        public float Region3end { get { return this.region3end; } set { this.region3end = value; } }

        /// <summary>
        /// Uses the invariant culture, so decimals always use a point whatever the system locale.
        /// Floats keep at most three decimals, so 1.23456 becomes "1.235" and 2.5 becomes "2.5",
        /// and a round trip loses any digits beyond that. Every field, the last one included, is
        /// followed by ';', so splitting the result gives 18 entries, the last of them empty.
        /// </summary>
        public string Serialize()
        {
            string erg = "";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0.###}", this.xOffset) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0.###}", this.yOffset) + ";";
            // Booleans are written as 1 or 0, which DeSerialize maps back to true and false.
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0}", preconditionFailed ? 1 : 0) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0}", testResult) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0.###}", compareRegionBegin) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0.###}", compareRegionEnd) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0.###}", intersectionPoint) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0.###}", maxAdjustmentPoint) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0}", predictionUpperAdjustmentValid ? 1 : 0) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0}", upperAdjustmentValid ? 1 : 0) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0}", numberOfRegions) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0.###}", region1begin) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0.###}", region1end) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0.###}", region2begin) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0.###}", region2end) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0.###}", region3begin) + ";";
            erg += String.Format(CultureInfo.InvariantCulture, "{0:0.###}", region3end) + ";";
            return erg;
        }
    }
}
