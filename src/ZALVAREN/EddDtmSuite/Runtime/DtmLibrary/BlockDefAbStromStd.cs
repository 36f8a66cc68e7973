/*
 * Two current-output AB parameter sets, each deriving directly from BlockDefAB and so without the
 * relay defaults. BlockDefAbStromStd builds the standard current signal with AB type "3".
 * BlockDefAbStromPulse builds pulse operation with AB type "10", and its pulse defaults mirror
 * BlockDefAbRelaisPulse.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	#region Current output

	/// <summary>
	/// Current output definition
	/// </summary>
	public class BlockDefAbStromStd : BlockDefAB
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="source">Source FB</param>
		public BlockDefAbStromStd( string source )
			: base( ((int)BlockDefAB.AbTypes.CurrentStd).ToString(), source ) //acbType=3
		{
			// The default current mode "33" matches BlockDefAB.CurrentOutputModes.CuMode_4_20.
			Items.Add( new BlockParameter( "AbCurrentModeSel", "33" ) );
			Items.Add( new BlockParameter( "AbFalseSignalFunctionSel", "0" ) );
			Items.Add( new BlockParameter( "AbValueSel", "1" ) );
			Items.Add( new BlockParameter( "AbCurrentLimitSel", "0" ) );
			Items.Add( new BlockParameter( "AbApprovalWhg", "0" ) );
		}

		#endregion
	}

	#endregion

	#region Pulse current output

	/// <summary>
	/// Pulse current output
	/// </summary>
	public class BlockDefAbStromPulse : BlockDefAB
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="source">Source FB</param>
		public BlockDefAbStromPulse( string source )
			: base( ((int)BlockDefAB.AbTypes.CurrentPulse).ToString(), source ) //acbType=10
		{
			// Mode "12" matches CurrentOutputModes.CuModeFlowPulse, the same number the pulse
			// relay uses for RelaisOutputModes.FlowPulse.
			Items.Add( new BlockParameter( "AbCurrentModeSel", "12" ) );
			Items.Add( new BlockParameter( "AbFalseSignalFunctionSel", "0" ) );
			// AbValueSel is "2" here, against "1" for the standard current output.
			Items.Add( new BlockParameter( "AbValueSel", "2" ) );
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
