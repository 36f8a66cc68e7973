/*
 * Builds the standard function block from a source block number and a tag, with an optional
 * function-block type. Each constructor lets BlockDefFB add the shared entries first and then
 * calls init. init appends unit, sensor type, source, value selection, two totalizers and the
 * measured-value entries. Unlike the difference block, it reads from a single source.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    public class BlockDefFbStandard : BlockDefFB
    {
        /// <summary>
        /// Uses type "0", which is FbApplications.Undefined. The source is read with int.Parse, so
        /// a non-numeric string throws FormatException. The number is written back as text, so "03"
        /// is stored as "3".
        /// </summary>
        public BlockDefFbStandard(string source, string tag)
            : base("0", tag)
        {
            // Konstruktor mit nur 2 Parametern
            this.init(0, int.Parse(source), tag);
        }
        /// <summary>
        /// fbType becomes the FbType text, for example 8 gives "8". Here source is already a number
        /// and needs no parsing.
        /// </summary>
        public BlockDefFbStandard(int fbType, int source, string tag) : base(fbType.ToString(), tag)
        {
            // Konstruktor mit 3 Parametern
            this.init(fbType, source, tag);
        }
        /// <summary>
        /// This only works after the base constructor has run, because it appends to the Items
        /// collection that BlockDefFB creates. Its entries therefore follow the shared ones.
        /// </summary>
        private void init(int fbType, int source, string tag)
        {
            Items.Add(new BlockParameter("FbUnitSel", "251"));
            Items.Add(new BlockParameter("FbSensorType", "0"));
            // Concatenating with "" turns the int into its text, so source 2 gives "2".
            Items.Add(new BlockParameter("FbSourceBlock", "" + source));
            Items.Add(new BlockParameter("FbSourceType", "1"));
            Items.Add(new BlockParameter("FbValueSel", "0"));
            // Only the totalizer entries carry the device-type list "391". Every other entry here
            // takes the "*" default of BlockParameter.
            Items.Add(new BlockParameter("FbTotalizerDecimalPointSel", "0", "391"));
            Items.Add(new BlockParameter("FbTotalizerPulseFactor", "1", "391"));
            Items.Add(new BlockParameter("FbTotalizerTotalDigits", "0", "391"));
            Items.Add(new BlockParameter("FbTotalizerScale", "0", "391"));
            Items.Add(new BlockParameter("FbTotalizerUnitSel", "43", "391"));
            Items.Add(new BlockParameter("FbTotalizerEnabled", "0", "391"));
            Items.Add(new BlockParameter("FbTotalizer2DecimalPointSel", "0", "391"));
            Items.Add(new BlockParameter("FbTotalizer2PulseFactor", "1", "391"));
            Items.Add(new BlockParameter("FbTotalizer2TotalDigits", "0", "391"));
            Items.Add(new BlockParameter("FbTotalizer2UnitSel", "43", "391"));
            Items.Add(new BlockParameter("FbTotalizer2Enabled", "0", "391"));
            // The measured-value entries all start at "0" and are the same list as in
            // BlockDefFbDifference.
            Items.Add(new BlockParameter("FbMwSensorState", "0"));
            Items.Add(new BlockParameter("FbMwInputState", "0"));
            Items.Add(new BlockParameter("FbMwMstState", "0"));
            Items.Add(new BlockParameter("FbMwNamurState", "0"));
            Items.Add(new BlockParameter("FbMwPhysAscii", "0"));
            Items.Add(new BlockParameter("FbMwPhysFormat", "0"));
            Items.Add(new BlockParameter("FbMwHeightAscii", "0"));
            Items.Add(new BlockParameter("FbMwHeightFormat", "0"));
            Items.Add(new BlockParameter("FbMwProzAscii", "0"));
            Items.Add(new BlockParameter("FbMwProzFormat", "0"));
            Items.Add(new BlockParameter("FbMwLinProz", "0"));
            Items.Add(new BlockParameter("FbMwLinProzAscii", "0"));
            Items.Add(new BlockParameter("FbMwLinProzFormat", "0"));
            Items.Add(new BlockParameter("FbMwSkalAscii", "0"));
            Items.Add(new BlockParameter("FbMwSkalFormat", "0"));
            Items.Add(new BlockParameter("FbMwTotalizer1", "0"));
            Items.Add(new BlockParameter("FbMwTotalizer1Format", "0"));
            Items.Add(new BlockParameter("FbMwTotalizer2", "0"));
            Items.Add(new BlockParameter("FbMwTotalizer2Format", "0"));
        }
    }
}
