namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// One dimension of a certified (MCERTS) flume or weir, as the linearisation assistant asks
    /// for it. Name is the field of McertDataStorage/McertDataStorageV2 it is stored in.
    /// </summary>
    public class McertParameter
    {
        public McertParameter(string name, string labelId, string shortSign, string unit, bool isLenghtUnit, float? rangeMin, float? rangeMax)
        {
            Name = name;
            LabelId = labelId;
            ShortSign = shortSign;
            Unit = unit;
            IsLenghtUnit = isLenghtUnit;
            RangeMin = rangeMin;
            RangeMax = rangeMax;
        }

        public string Name { get; private set; }

        public string LabelId { get; private set; }

        /// <summary>Symbol of the dimension in the picture of the flume, e.g. "b".</summary>
        public string ShortSign { get; private set; }

        public string Unit { get; private set; }

        /// <summary>The value is a length in Unit; the others (slope, angle) are not converted.</summary>
        public bool IsLenghtUnit { get; private set; }

        /// <summary>Limits of the value, lengths in m (unit code 45); null leaves that side open.</summary>
        public float? RangeMin { get; private set; }

        public float? RangeMax { get; private set; }
    }

    /// <summary>
    /// The certified open channel types (flume type 241 to 246 of the open channel selection) with
    /// the dimensions each one needs, its name and its picture. The limits are the single-value
    /// limits of the dimension check of the flow linearisation.
    /// </summary>
    public static class McertDefinitions
    {
        /// <summary>
        /// The dimensions of a flume type in the order the assistant shows them; lengths are given
        /// in lengthUnit. An unknown type has none.
        /// </summary>
        public static McertParameter[] GetParameterList(int flumeType, string lengthUnit)
        {
            McertParameter approachWidth = new McertParameter("ApproachWidth", "McertApproachWidth", "B", lengthUnit, true, null, null);
            McertParameter throatWidth = new McertParameter("ThroatWidth", "McertThroatWidth", "b", lengthUnit, true, 0.1f, null);
            McertParameter humpHeight = new McertParameter("HumpHeight", "McertHumpHeight", "p", lengthUnit, true, 0f, null);
            McertParameter throatLength = new McertParameter("ThroatLength", "McertThroatLength", "L", lengthUnit, true, 1f, null);
            McertParameter crestWidth = new McertParameter("CrestWidth", "McertCrestWidth", "b", lengthUnit, true, 0.15f, null);
            McertParameter crestHeight = new McertParameter("CrestHeight", "McertCrestHeight", "p", lengthUnit, true, 0.1f, null);

            switch (flumeType)
            {
                case 241: // rectangular flume
                case 243: // U-shaped flume
                    return new McertParameter[] { approachWidth, throatWidth, humpHeight, throatLength };
                case 242: // trapezoidal flume
                    return new McertParameter[] { new McertParameter("Slope", "McertSlope", "m", "", false, 0f, 3f), approachWidth, throatWidth, humpHeight, throatLength };
                case 244: // V-notch thin plate weir
                    return new McertParameter[] { new McertParameter("NotchAngle", "McertNotchAngle", "α", "°", false, 20f, 100f) };
                case 245: // rectangular thin plate weir
                    return new McertParameter[] { approachWidth, crestWidth, crestHeight };
                case 246: // rectangular broad crested weir
                    return new McertParameter[] { crestHeight, new McertParameter("CrestLength", "McertCrestLength", "L", lengthUnit, true, 0.2f, null), crestWidth };
                default:
                    return new McertParameter[0];
            }
        }

        /// <summary>Text id of the name of the flume type; "" for an unknown type.</summary>
        public static string GetHeaderTextId(int flumeType)
        {
            switch (flumeType)
            {
                case 241: return "DevB_sId_160301_082432";
                case 242: return "DevB_sId_160301_082450";
                case 243: return "DevB_sId_160301_165558";
                case 244: return "DevB_sId_160301_082520";
                case 245: return "DevB_sId_160301_082532";
                case 246: return "DevB_sId_160301_082545";
                default: return "";
            }
        }

        /// <summary>Picture of the flume type; the open channel picture for an unknown type.</summary>
        public static string GetPictureName(int flumeType)
        {
            switch (flumeType)
            {
                case 241: return "PgMCERT_ADJ_RectangularFlume.png";
                case 242: return "PgMCERT_ADJ_TrapezoidalFlume.png";
                case 243: return "PgMCERT_ADJ_UFlume.png";
                case 244: return "PgMCERT_ADJ_VNotchWeir.png";
                case 245: return "PgMCERT_ADJ_RectangularThinPlateWeir.png";
                case 246: return "PgMCERT_ADJ_RectangularBroadcrestedWeir.png";
                default: return "PgPSWL_APP_1x06x_OffeneGerinne.png";
            }
        }
    }
}
