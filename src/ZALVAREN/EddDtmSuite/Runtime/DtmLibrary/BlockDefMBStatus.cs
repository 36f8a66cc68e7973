/*
 * Builds a status-controlled MB parameter set. The base receives MbTypes.Status, 3, and
 * TriggerModes.Time, 0, and then the file type, assignment, separator, subject and address
 * defaults are appended.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	#region MB - Status - Time

	/// <summary>
	/// MB using status trigger
	/// </summary>
	public class BlockDefMBStatus : BlockDefMB
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		public BlockDefMBStatus()
			: base( ( int )BlockDefMB.MbTypes.Status, ( int )BlockDefMB.TriggerModes.Time )
		{
			Items.Add( new BlockParameter( "MbFileType", "0" ) );
			// The PB assignment defaults to eight "0" characters.
			Items.Add( new BlockParameter( "MbPbAssignment", "00000000" ) );
			Items.Add( new BlockParameter( "MbSeparatorDp", "." ) );
			Items.Add( new BlockParameter( "MbSeparatorField", ";" ) );
			Items.Add( new BlockParameter( "MbSubject", "0" ) );
			Items.Add( new BlockParameter( "MbAddress", "0" ) );
		}

		#endregion
	}
	#endregion
}
