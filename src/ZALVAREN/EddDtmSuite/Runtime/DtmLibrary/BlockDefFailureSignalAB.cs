/*
 * Builds the AB parameter set for the false signal generator without deriving from BlockDefAB. It
 * sets AB type 6, AbTypes.FalseSignal, and no source block, then repeats the base change counter
 * and measured-value entries.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class BlockDefFailureSignalAB
	{
		protected BlockParameterCollection Items;

		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		public BlockDefFailureSignalAB()
		{
			Items = new BlockParameterCollection();
			// 6.ToString() gives "6", the value of BlockDefAB.AbTypes.FalseSignal; keep the two in
			// step.
			Items.Add( new BlockParameter( "AbType", 6.ToString() ) );
			Items.Add( new BlockParameter( "AbAlarmSelection", "FFFF" ) );
			Items.Add( new BlockParameter( "AbRelaisModeLocalSel", "0" ) );
			Items.Add( new BlockParameter( "AbChangeCounter", "-1" ) );
			Items.Add( new BlockParameter( "AbMwState", "0", "140;160;340;360;840;860" ) );
			Items.Add( new BlockParameter( "AbMwPhys", "0", "140;160;340;360;840;860" ) );
			Items.Add( new BlockParameter( "AbMwAscii", "0", "140;160;340;360;840;860" ) );
		}

		/// <summary>
		/// Return filled block parameter collection
		/// </summary>
		/// <returns>The parameters</returns>
		public BlockParameterCollection GetBlockParameter()
		{
			return Items;
		}

		#endregion
	}
}
