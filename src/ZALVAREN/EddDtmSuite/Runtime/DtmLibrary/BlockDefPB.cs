/*
 * Builds a PB parameter set for a source block given by the caller, with fixed format, value,
 * decimal and unit defaults. GetBlockParameter returns the same collection object each time.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class BlockDefPB
	{
		protected BlockParameterCollection Items;

		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="source">Source block</param>
		public BlockDefPB( string source )
		{
			Items = new BlockParameterCollection();
			// Source type "2" is the same default as AbSourceType in BlockDefAB.
			Items.Add( new BlockParameter( "PbSourceType", "2" ) );
			Items.Add( new BlockParameter( "PbSourceBlock", source ) );
			Items.Add( new BlockParameter( "PbFormatSel", "2" ) );
			Items.Add( new BlockParameter( "PbValueSel", "2" ) );
			Items.Add( new BlockParameter( "PbOptErrorCode", "0" ) );
			Items.Add( new BlockParameter( "PbDecimalPointWord", "2" ) );
			Items.Add( new BlockParameter( "PbUnitSel", "57" ) );
		}

		/// <summary>
		/// Return block parameter collection
		/// </summary>
		/// <returns></returns>
		public BlockParameterCollection GetBlockParameter()
		{
			return Items;
		}

		#endregion
	}
}
