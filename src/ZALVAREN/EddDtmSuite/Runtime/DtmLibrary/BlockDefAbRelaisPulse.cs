/*
 * Builds the relay AB parameter set for pulse output on top of the BlockDefAbRelais defaults, with
 * the AB type fixed to AbTypes.RelaisPulse, "8".
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	#region Relay in pulse mode

	/// <summary>
	/// Relay definition in pulse mode
	/// </summary>
	public class BlockDefAbRelaisPulse : BlockDefAbRelais
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="source">Source FB</param>
		public BlockDefAbRelaisPulse( string source )
			: base( ((int)BlockDefAB.AbTypes.RelaisPulse).ToString(), source ) //acbType AB pulse
		{
			// Mode "12" matches RelaisOutputModes.FlowPulse, and the pulse defaults that follow
			// are the same as those in BlockDefAbStromPulse for the current output.
			Items.Add( new BlockParameter( "AbRelaisModeSel", "12" ) );
			Items.Add( new BlockParameter( "AbRelaisModeLocalSel", "12" ) );
			Items.Add( new BlockParameter( "AbZeroSuppression", "0" ) );
			Items.Add( new BlockParameter( "AbPulseFactor", "0" ) );
			Items.Add( new BlockParameter( "AbUnitSel", "43" ) );
			Items.Add( new BlockParameter( "AbProbeTime", "3600" ) );
			Items.Add( new BlockParameter( "AbProbeTimeEnabled", "1" ) );
			Items.Add( new BlockParameter( "AbApprovalWhg", "0" ) );

			Items.Add( new BlockParameter( "AbFlowPulseValUnit", "0", "140;160;340;360;840;860" ) );
		}

		#endregion
	}
	#endregion
}
