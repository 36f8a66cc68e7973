/*
 * Two MB parameter sets for value-and-time control, both passing MbTypes.ValueTime, 4, to
 * BlockDefMB. BlockDefMBValueTimeTime uses trigger mode 0 with one trigger time.
 * BlockDefMBValueTimeIntervall uses mode 2, TriggerModes.Window, with an interval and start and
 * stop times. Apart from the type, each one repeats its time-only counterpart and adds
 * MbMinTimeIntervall and MbCbAssignment.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	#region MB - Value - Time

	/// <summary>
	/// MB using value/time trigger mode and time controlled sending
	/// </summary>
	public class BlockDefMBValueTimeTime : BlockDefMB
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		public BlockDefMBValueTimeTime()
			: base( ( int )BlockDefMB.MbTypes.ValueTime, ( int )BlockDefMB.TriggerModes.Time)
		{
			Items.Add( new BlockParameter( "MbFileType", "0" ) );
			// MbMinTimeIntervall "120" appears only in these two value-and-time blocks.
			Items.Add( new BlockParameter( "MbMinTimeIntervall", "120" ) );
			// The CB assignment, like the PB assignment, defaults to eight "0" characters.
			Items.Add( new BlockParameter( "MbCbAssignment", "00000000" ) );
			Items.Add( new BlockParameter( "MbPbAssignment", "00000000" ) );
			Items.Add( new BlockParameter( "MbSeparatorDp", "." ) );
			Items.Add( new BlockParameter( "MbSeparatorField", ";" ) );
			Items.Add( new BlockParameter( "MbTriggerTimeH", "0" ) );
			Items.Add( new BlockParameter( "MbTriggerTimeM", "0" ) );
			Items.Add( new BlockParameter( "MbTriggerTimeS", "0" ) );
			Items.Add( new BlockParameter( "MbWeekday", "62" ) );
			Items.Add( new BlockParameter( "MbSubject", "0" ) );
			Items.Add( new BlockParameter( "MbAddress", "0" ) );
		}

		#endregion
	}

	#endregion

	#region MB - Value - Intervall

	/// <summary>
	/// MB using value/time trigger mode and intervall controlled sending
	/// </summary>
	public class BlockDefMBValueTimeIntervall : BlockDefMB
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		public BlockDefMBValueTimeIntervall()
			: base( ( int )BlockDefMB.MbTypes.ValueTime, ( int )BlockDefMB.TriggerModes.Window)
		{
			Items.Add( new BlockParameter( "MbFileType", "0" ) );
			Items.Add( new BlockParameter( "MbMinTimeIntervall", "120" ) );
			Items.Add( new BlockParameter( "MbCbAssignment", "00000000" ) );
			// The interval "3600" and the start and stop hours 8 and 18 match
			// BlockDefMBTimeIntervall.
			Items.Add( new BlockParameter( "MbInterval", "3600" ) );
			Items.Add( new BlockParameter( "MbPbAssignment", "00000000" ) );
			Items.Add( new BlockParameter( "MbSeparatorDp", "." ) );
			Items.Add( new BlockParameter( "MbSeparatorField", ";" ) );
			Items.Add( new BlockParameter( "MbStartTimeH", "8" ) );
			Items.Add( new BlockParameter( "MbStartTimeM", "0" ) );
			Items.Add( new BlockParameter( "MbStartTimeS", "0" ) );
			Items.Add( new BlockParameter( "MbStopTimeH", "18" ) );
			Items.Add( new BlockParameter( "MbStopTimeM", "0" ) );
			Items.Add( new BlockParameter( "MbStopTimeS", "0" ) );
			Items.Add( new BlockParameter( "MbWeekday", "62" ) );
			Items.Add( new BlockParameter( "MbSubject", "0" ) );
			Items.Add( new BlockParameter( "MbAddress", "0" ) );
		}

		#endregion
	}
	#endregion
}
