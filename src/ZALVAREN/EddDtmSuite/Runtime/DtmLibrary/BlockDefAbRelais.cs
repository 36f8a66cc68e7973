/*
 * Relay AB parameter sets are built by constructor chaining: BlockDefAB adds the common AB
 * parameters, BlockDefAbRelais adds relay defaults, and each subclass appends its own
 * mode-specific parameters in that order. BlockDefAbStandardRelais and BlockDefAbPumpStRelais both
 * fix the AB type to AbTypes.RelaisStd, "1". The pump variants take the relay mode from the
 * caller, and BlockDefAbPumpStRelaisMoni appends monitoring parameters after the pump switching
 * ones. The finished collection is read through GetBlockParameter.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	#region Relay

	/// <summary>
	/// Baisc relay definition
	/// </summary>
	public class BlockDefAbRelais : BlockDefAB
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="type">Relay type</param>
		/// <param name="source">Source FB</param>
		public BlockDefAbRelais( string type, string source )
			: base( type, source )
		{
			Items.Add( new BlockParameter( "AbFalseSignalFunctionSel", "0" ) );
			// AbValueSel is "2" for relays, while the display and standard current outputs use
			// "1".
			Items.Add( new BlockParameter( "AbValueSel", "2" ) );

			// Like the base AB measured-value entries, these two use the three-argument
			// BlockParameter form with the same semicolon-separated list of six numbers.
			Items.Add( new BlockParameter( "AbMwRelaisStatistic", "0", "140;160;340;360;840;860" ) );
			Items.Add( new BlockParameter( "AbMwRelaisSwitchOn", "0", "140;160;340;360;840;860" ) );
		}

		#endregion
	}

	#endregion

	#region Standard relay

	/// <summary>
	/// Relay definition as standard relay
	/// </summary>
	public class BlockDefAbStandardRelais : BlockDefAbRelais
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="source">Source FB</param>
		public BlockDefAbStandardRelais( string source ) : base( ((int)BlockDefAB.AbTypes.RelaisStd).ToString(), source )
		{
			// Mode "1" matches RelaisOutputModes.OverFillProtection, so a new standard relay
			// starts in that mode for both the general and the local selection.
			Items.Add( new BlockParameter( "AbRelaisModeSel", "1" ) );
			Items.Add( new BlockParameter( "AbRelaisModeLocalSel", "1" ) );
			Items.Add( new BlockParameter( "AbLowerThreshold", "0" ) );
			Items.Add( new BlockParameter( "AbUpperThreshold", "100" ) );
			Items.Add( new BlockParameter( "AbUnitSel", "57" ) );
			Items.Add( new BlockParameter( "AbSwitchOnDelay", "0" ) );
			Items.Add( new BlockParameter( "AbSwitchOffDelay", "0" ) );
			Items.Add( new BlockParameter( "AbApprovalWhg", "0" ) );
			Items.Add( new BlockParameter( "AbBandWidth", "0" ) );

			// AbRelaisGroup is added here with the same list argument as the measured-value
			// parameters, while the pump switching relay adds it in the two-argument form.
			Items.Add( new BlockParameter( "AbRelaisGroup", "0", "140;160;340;360;840;860" ) );
		}

		#endregion
	}

	#endregion

	#region Pump switching relay with monitoring parameters

	/// <summary>
	/// Pump switching definition for relay with pump monitoring
	/// </summary>
	public class BlockDefAbPumpStRelaisMoni : BlockDefAbPumpStRelais
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="source">Source FB</param>
		public BlockDefAbPumpStRelaisMoni( string source, int mode )
			: base( source, mode )
		{
			// This runs after the whole BlockDefAbPumpStRelais constructor, so these monitoring
			// parameters come last in the collection, each defaulting to "0".
			Items.Add( new BlockParameter( "AbPumpMonitoringActive", "0" ) );
			Items.Add( new BlockParameter( "AbPumpMonitoringDevice", "0" ) );
			Items.Add( new BlockParameter( "AbPumpMonitoringTime", "0" ) );
			Items.Add( new BlockParameter( "AbPumpMonitoringLevel", "0" ) );
			Items.Add( new BlockParameter( "AbPumpMonitoringInput", "0" ) );
		}

		#endregion
	}

	#endregion

	#region Pump switching definition for relay

	/// <summary>
	/// Pump switching definition for relay
	/// </summary>
	public class BlockDefAbPumpStRelais : BlockDefAbRelais
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="source">Source FB</param>
		public BlockDefAbPumpStRelais( string source, int mode )
			: base( ((int)BlockDefAB.AbTypes.RelaisStd).ToString(), source )
		{
			// The caller's mode is written as decimal text to both the general and the local
			// selection; for example, mode 14, RelaisOutputModes.PumpSt1, gives "14" in both.
			Items.Add( new BlockParameter( "AbRelaisModeSel", mode.ToString() ) );
			Items.Add( new BlockParameter( "AbRelaisModeLocalSel", mode.ToString() ) );
			Items.Add( new BlockParameter( "AbLowerThreshold", "0" ) );
			Items.Add( new BlockParameter( "AbUpperThreshold", "100" ) );
			Items.Add( new BlockParameter( "AbUnitSel", "57" ) );
			Items.Add( new BlockParameter( "AbSwitchOnDelay", "0" ) );
			Items.Add( new BlockParameter( "AbSwitchOffDelay", "0" ) );
			Items.Add( new BlockParameter( "AbApprovalWhg", "0" ) );
			Items.Add( new BlockParameter( "AbRelaisGroup", "0" ) );
			Items.Add( new BlockParameter( "AbPumpSwitchingForce", "0" ) );
			Items.Add( new BlockParameter( "AbPumpSwitchingForceTime", "0" ) );
			Items.Add( new BlockParameter( "AbPumpWeatherActive", "0" ) );
			Items.Add( new BlockParameter( "AbRelaisOperationMode", "255" ) );
			Items.Add( new BlockParameter( "AbBandWidth", "0" ) );
		}

		#endregion
	}

	#endregion
}
