/*
 * Builds the function block for a difference measurement, with type "7"
 * (FbApplications.Difference) and the caller's tag. It reads from two sources, so block, source
 * type and value selection are each given twice. It also adds percent limits for the difference,
 * two totalizers and the measured-value entries, all after the base entries from BlockDefFB.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    public class BlockDefFbDifference : BlockDefFB
    {
        public BlockDefFbDifference(string tag)
            : base("7", tag)
        {
            Items.Add(new BlockParameter("FbUnitSel", "57"));
            Items.Add(new BlockParameter("FbSensorType", "13"));
            // The sources default to blocks 1 and 2, both with source type 2.
            Items.Add(new BlockParameter("FbSourceBlock", "1"));
            Items.Add(new BlockParameter("FbSourceBlock2", "2"));
            Items.Add(new BlockParameter("FbSourceType", "2"));
            Items.Add(new BlockParameter("FbSourceType2", "2"));
            // Both value selections start at 1, not at ValueSel.InputValue1, which is 0.
            Items.Add(new BlockParameter("FbValueSel", "1"));
            Items.Add(new BlockParameter("FbValue2Sel", "1"));
            // The difference adjustment spans 0 to 100 percent, next to the base
            // FbAdjustMinPercent and FbAdjustMaxPercent entries.
            Items.Add(new BlockParameter("FbAdjustDiffMinPercent", "0"));
            Items.Add(new BlockParameter("FbAdjustDiffMaxPercent", "100"));
            Items.Add(new BlockParameter("FbDifferenceOrder", "1"));
            // Unlike in BlockDefFbStandard, the totalizer entries here carry no device-type list,
            // so they take the "*" default of BlockParameter.
            Items.Add(new BlockParameter("FbTotalizerDecimalPointSel", "0"));
            Items.Add(new BlockParameter("FbTotalizerPulseFactor", "1"));
            Items.Add(new BlockParameter("FbTotalizerTotalDigits", "0"));
            Items.Add(new BlockParameter("FbTotalizerScale", "0"));
            Items.Add(new BlockParameter("FbTotalizerUnitSel", "43"));
            Items.Add(new BlockParameter("FbTotalizerEnabled", "0"));
            Items.Add(new BlockParameter("FbTotalizer2DecimalPointSel", "0"));
            Items.Add(new BlockParameter("FbTotalizer2PulseFactor", "1"));
            Items.Add(new BlockParameter("FbTotalizer2TotalDigits", "0"));
            Items.Add(new BlockParameter("FbTotalizer2UnitSel", "43"));
            Items.Add(new BlockParameter("FbTotalizer2Enabled", "0"));
            // The measured-value entries all start at "0" and are the same list as in
            // BlockDefFbStandard.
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
