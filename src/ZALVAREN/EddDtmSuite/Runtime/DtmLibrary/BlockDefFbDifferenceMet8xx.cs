/*
 * Builds a MET8xx FB parameter set that reads from two source blocks, 1 and 2, on top of the
 * parameters BlockDefFB adds for FB type "7" and the given tag. The defaults after the source
 * selection set the adjust range, the difference order, two independent totalizers and the
 * measured-value state and output entries. The totalizer and measured-value entries are the same,
 * line for line, as those in BlockDefFbStandardMet8xx.
 */
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	#region MET806 FB-Difference

	/// <summary>
	/// MET80x FB definition for difference of volume from two different channels
	/// </summary>
	public class BlockDefFbDifferenceMet8xx : BlockDefFB
	{
		/// <summary>
		/// Initialize block
		/// </summary>
		public BlockDefFbDifferenceMet8xx( string tag ) : base( "7", tag )
		{
			Items.Add( new BlockParameter( "FbUnitSel", "57" ) );
			Items.Add( new BlockParameter( "FbSensorType", "13" ) );
			// Both sources use source type "2" and value selection "1"; the standard MET8xx block
			// instead reads one source with type "1" and value "0".
			Items.Add( new BlockParameter( "FbSourceBlock", "1" ) );
			Items.Add( new BlockParameter( "FbSourceBlock2", "2" ) );
			Items.Add( new BlockParameter( "FbSourceType", "2" ) );
			Items.Add( new BlockParameter( "FbSourceType2", "2" ) );
			Items.Add( new BlockParameter( "FbValueSel", "1" ) );
			Items.Add( new BlockParameter( "FbValue2Sel", "1" ) );
			// The adjust range defaults to the full 0 to 100 percent span.
			Items.Add( new BlockParameter( "FbAdjustDiffMinPercent", "0" ) );
			Items.Add( new BlockParameter( "FbAdjustDiffMaxPercent", "100" ) );
			Items.Add( new BlockParameter( "FbDifferenceOrder", "1" ) );
			Items.Add( new BlockParameter( "FbTotalizerDecimalPointSel", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizerPulseFactor", "1" ) );
			Items.Add( new BlockParameter( "FbTotalizerTotalDigits", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizerScale", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizerUnitSel", "43" ) );
			Items.Add( new BlockParameter( "FbTotalizerEnabled", "0" ) );
			// 25200 equals 7 × 3600, the same hour as the "07:00" text two lines below, which
			// gives the matching local reset time.
			Items.Add( new BlockParameter( "FbTotalizerResetTime", "25200" ) );
			Items.Add( new BlockParameter( "FbTotalizerResetTimeLocal", "07:00" ) );
			// The first totalizer defaults to reset contact "11" and the second to "12", so the
			// two start on different contacts.
			Items.Add( new BlockParameter( "FbTotalizerResetContact", "11" ) );
			Items.Add( new BlockParameter( "FbTotalizerResetAtTime", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizerResetIfContact", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizerResetContInv", "0" ) );

			Items.Add( new BlockParameter( "FbTotalizer2DecimalPointSel", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizer2PulseFactor", "1" ) );
			Items.Add( new BlockParameter( "FbTotalizer2TotalDigits", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizer2UnitSel", "43" ) );
			Items.Add( new BlockParameter( "FbTotalizer2Enabled", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizer2ResetTime", "25200" ) );
			Items.Add( new BlockParameter( "FbTotalizer2ResetTimeLocal", "07:00" ) );
			Items.Add( new BlockParameter( "FbTotalizer2ResetContact", "12" ) );
			Items.Add( new BlockParameter( "FbTotalizer2ResetAtTime", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizer2ResetIfContact", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizer2ResetContInv", "0" ) );

			Items.Add( new BlockParameter( "FbMwSensorState", "0" ) );
			Items.Add( new BlockParameter( "FbMwInputState", "0" ) );
			Items.Add( new BlockParameter( "FbMwMstState", "0" ) );
			Items.Add( new BlockParameter( "FbMwMstStateReasonTexte", "" ) );
			Items.Add( new BlockParameter( "FbMwMstStateRemovalTexte", "" ) );
			Items.Add( new BlockParameter( "FbMwNamurState", "0" ) );

			// Each output value has a matching format entry, and both default to "0"; FbMwLinProz
			// also has a plain entry next to its ASCII form.
			Items.Add( new BlockParameter( "FbMwPhysAscii", "0" ) );
			Items.Add( new BlockParameter( "FbMwPhysFormat", "0" ) );
			Items.Add( new BlockParameter( "FbMwHeightAscii", "0" ) );
			Items.Add( new BlockParameter( "FbMwHeightFormat", "0" ) );
			Items.Add( new BlockParameter( "FbMwProzAscii", "0" ) );
			Items.Add( new BlockParameter( "FbMwProzFormat", "0" ) );
			Items.Add( new BlockParameter( "FbMwLinProz", "0" ) );
			Items.Add( new BlockParameter( "FbMwLinProzAscii", "0" ) );
			Items.Add( new BlockParameter( "FbMwLinProzFormat", "0" ) );
			Items.Add( new BlockParameter( "FbMwSkalAscii", "0" ) );
			Items.Add( new BlockParameter( "FbMwSkalFormat", "0" ) );
			Items.Add( new BlockParameter( "FbMwTotalizer1", "0" ) );
			Items.Add( new BlockParameter( "FbMwTotalizer1Format", "0" ) );
			Items.Add( new BlockParameter( "FbMwTotalizer2", "0" ) );
			Items.Add( new BlockParameter( "FbMwTotalizer2Format", "0" ) );
		}
	}

	#endregion
}
