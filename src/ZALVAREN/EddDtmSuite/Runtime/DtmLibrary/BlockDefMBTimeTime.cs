/*
 * Three time-controlled MB parameter sets, each passing MbTypes.Time, 1, to BlockDefMB; they
 * differ in the trigger mode and the scheduling defaults they append. BlockDefMBTimeTime uses
 * trigger mode 0 with a single trigger time. BlockDefMBTimeIntervallOldVersion uses mode 1 with an
 * interval of "0". BlockDefMBTimeIntervall uses mode 2 with an interval plus start and stop times.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	#region MB - Time - Time

	/// <summary>
	/// MB using time trigger mode and time controlled sending
	/// </summary>
	public class BlockDefMBTimeTime : BlockDefMB
	{
		#region Public Methods

		/// <summary>
		/// COnstructor
		/// </summary>
		public BlockDefMBTimeTime()
			: base( ( int )BlockDefMB.MbTypes.Time, ( int )BlockDefMB.TriggerModes.Time )
		{
			Items.Add( new BlockParameter( "MbFileType", "0" ) );
			Items.Add( new BlockParameter( "MbPbAssignment", "00000000" ) );
			Items.Add( new BlockParameter( "MbSeparatorDp", "." ) );
			Items.Add( new BlockParameter( "MbSeparatorField", ";" ) );
			// The trigger time is split into separate hour, minute and second entries, all
			// starting at "0".
			Items.Add( new BlockParameter( "MbTriggerTimeH", "0" ) );
			Items.Add( new BlockParameter( "MbTriggerTimeM", "0" ) );
			Items.Add( new BlockParameter( "MbTriggerTimeS", "0" ) );
			// The weekday default "62" is shared by every MB block in these files that has a
			// weekday entry.
			Items.Add( new BlockParameter( "MbWeekday", "62" ) );
			Items.Add( new BlockParameter( "MbSubject", "0" ) );
			Items.Add( new BlockParameter( "MbAddress", "0" ) );
		}

		#endregion
	}

	#endregion

	#region MB - Time - Intervall

	/// <summary>
	/// MB using time trigger mode and intervall controlled sending
	/// </summary>
	public class BlockDefMBTimeIntervallOldVersion: BlockDefMB
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		public BlockDefMBTimeIntervallOldVersion()
			: base( ( int )BlockDefMB.MbTypes.Time, ( int )BlockDefMB.TriggerModes.Interval )
		{
			Items.Add( new BlockParameter( "MbFileType", "0" ) );
			// This interval block starts with interval "0" and has no start, stop or weekday
			// entries.
			Items.Add( new BlockParameter( "MbInterval", "0" ) );
			Items.Add( new BlockParameter( "MbPbAssignment", "00000000" ) );
			Items.Add( new BlockParameter( "MbSeparatorDp", "." ) );
			Items.Add( new BlockParameter( "MbSeparatorField", ";" ) );
			Items.Add( new BlockParameter( "MbSubject", "0" ) );
			Items.Add( new BlockParameter( "MbAddress", "0" ) );
		}

		#endregion
	}

	#endregion


	#region MB - Time - Intervall

	/// <summary>
	/// MB using time trigger mode and intervall controlled sending
	/// </summary>
	public class BlockDefMBTimeIntervall : BlockDefMB
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		public BlockDefMBTimeIntervall()
			: base( ( int )BlockDefMB.MbTypes.Time, ( int )BlockDefMB.TriggerModes.Window )
		{
			// TriggerModes.Window is 2, which sets this block apart from
			// BlockDefMBTimeIntervallOldVersion and its Interval mode, 1.
			Items.Add( new BlockParameter( "MbFileType", "0" ) );
			// Interval "3600" is the same default as in BlockDefMBValueTimeIntervall, while
			// BlockDefMBTimeIntervallOldVersion keeps "0".
			Items.Add( new BlockParameter( "MbInterval", "3600" ) );
			Items.Add( new BlockParameter( "MbPbAssignment", "00000000" ) );
			Items.Add( new BlockParameter( "MbSeparatorDp", "." ) );
			Items.Add( new BlockParameter( "MbSeparatorField", ";" ) );
			// The start and stop times default to hours 8 and 18, with zero minutes and seconds.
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
