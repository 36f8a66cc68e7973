/*
 * Builds the standard MET8xx FB parameter set for one source block. Both constructors lead to the
 * same init method after BlockDefFB has received the FB type and tag. The string form fixes the
 * type at "0" and parses the source text, while the integer form passes both values through. init
 * then appends the unit, the source, two totalizers and the measured-value state and output
 * defaults, so every parameter it adds comes after those of the base class.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	#region MET806 FB-Standard

	/// <summary>
	/// Standard MET80x FB definition
	/// </summary>
	public class BlockDefFbStandardMet8xx : BlockDefFB
	{
		/// <summary>
		/// Initialize block with source value
		/// </summary>
		/// <param name="source">Source identifier</param>
		public BlockDefFbStandardMet8xx( string source, string tag ) : base( "0", tag )
		{
			// int.Parse turns the source text into a number, so a null, non-numeric or
			// out-of-range source throws before init adds any parameter; for example, "03" parses
			// to 3 and is stored as "3".
			init( 0, int.Parse( source ), tag );
		}

		/// <summary>
		/// This form lets the caller choose the FB type; for example, (5, 2, tag) hands "5" to the
		/// base class and stores "2" as FbSourceBlock.
		/// </summary>
		public BlockDefFbStandardMet8xx( int fbType, int source, string tag )
			: base( fbType.ToString(), tag )
		{
			init( fbType, source, tag );
		}


		private void init( int fbType, int source, string tag )
		{
			Items.Add( new BlockParameter( "FbUnitSel", "251" ) );
			Items.Add( new BlockParameter( "FbSensorType", "0" ) );
			// The source is written back as decimal text, so the entry holds the normalized number
			// rather than the caller's original string.
			Items.Add( new BlockParameter( "FbSourceBlock", source.ToString() ) );
			// Source type "1" and value selection "0" here, against "2" and "1" for both sources
			// of the difference block.
			Items.Add( new BlockParameter( "FbSourceType", "1" ) );
			Items.Add( new BlockParameter( "FbValueSel", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizerDecimalPointSel", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizerPulseFactor", "1" ) );
			Items.Add( new BlockParameter( "FbTotalizerTotalDigits", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizerScale", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizerUnitSel", "43" ) );
			Items.Add( new BlockParameter( "FbTotalizerEnabled", "0" ) );
			Items.Add( new BlockParameter( "FbTotalizerResetTime", "25200" ) );
			Items.Add( new BlockParameter( "FbTotalizerResetTimeLocal", "07:00" ) );
			// Reset contacts "11" and "12" keep the two totalizers on separate contacts, as in the
			// difference block.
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
