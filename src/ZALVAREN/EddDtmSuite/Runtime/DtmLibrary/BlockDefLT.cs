namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// A linearisation table starts with one zero point for both X and Y.
	/// </summary>
	public class BlockDefLT	
	{
		protected BlockParameterCollection Items;

		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		public BlockDefLT()
		{
			Items = new BlockParameterCollection();
			Items.Add( new BlockParameter( "LinTabX", "0" ) );
			Items.Add( new BlockParameter( "LinTabY", "0" ) );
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
