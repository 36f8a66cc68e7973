/*
 * Builds the relay AB parameter set for the trend function on the BlockDefAbRelais defaults, with
 * the AB type fixed to AbTypes.RelaisTendence, "13".
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	#region Relay in tendency mode

	/// <summary>
	/// Relay definition in tendency mode
	/// </summary>
	public class BlockDefAbRelaisTendence : BlockDefAbRelais
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="source">Source FB</param>
		public BlockDefAbRelaisTendence( string source )
			: base( ((int)BlockDefAB.AbTypes.RelaisTendence).ToString(), source ) //acbType=13
		{
			// Mode "5" matches RelaisOutputModes.TendenceRise, so the trend relay starts on rising
			// trend in both the general and the local selection.
			Items.Add( new BlockParameter( "AbRelaisModeSel", "5" ) );
			Items.Add( new BlockParameter( "AbRelaisModeLocalSel", "5" ) );
			Items.Add( new BlockParameter( "AbTrendLowerThreshold", "1" ) );
			Items.Add( new BlockParameter( "AbTrendUpperThreshold", "1" ) );
			Items.Add( new BlockParameter( "AbTrendTime", "60" ) );
			Items.Add( new BlockParameter( "AbApprovalWhg", "0" ) );

			Items.Add( new BlockParameter( "AbTrendUnit", "57", "140;160;340;360;840;860" ) );
			Items.Add( new BlockParameter( "AbTrendHysteresis", "0", "140;160;340;360;840;860" ) );
		}

		#endregion
	}
	#endregion
}
