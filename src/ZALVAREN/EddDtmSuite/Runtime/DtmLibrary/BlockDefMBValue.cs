/*
 * Builds a value-controlled MB parameter set. BlockDefMB receives MbTypes.Value, 2, and the
 * caller's trigger mode unchanged; for example, TriggerModes.LevelHigh passes 1.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	#region BM - Value

	/// <summary>
	/// MB using value controlled trigger mode
	/// </summary>
	public class BlockDefMBValue : BlockDefMB
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="mode">MB trigger mode</param>
		public BlockDefMBValue( int mode )
			: base( ( int )BlockDefMB.MbTypes.Value, mode )
		{
			Items.Add( new BlockParameter( "MbFileType", "0" ) );
			// The hysteresis, the source block and the threshold all start at "0", and the value
			// selection starts at "1".
			Items.Add( new BlockParameter( "MbHysteresis", "0" ) );
			Items.Add( new BlockParameter( "MbValueSel", "1" ) );
			Items.Add( new BlockParameter( "MbPbAssignment", "00000000" ) );
			Items.Add( new BlockParameter( "MbSourceBlock", "0" ) );
			Items.Add( new BlockParameter( "MbThreshold", "0" ) );
			Items.Add( new BlockParameter( "MbSeparatorDp", "." ) );
			Items.Add( new BlockParameter( "MbSeparatorField", ";" ) );
			Items.Add( new BlockParameter( "MbSubject", "0" ) );
			Items.Add( new BlockParameter( "MbAddress", "0" ) );
		}

		#endregion
	}
	#endregion
}
