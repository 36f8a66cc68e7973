/*
 * Builds a standalone FB parameter set from a type and a tag, then appends fixed defaults.
 * GetBlockParameter hands out this same collection instance, so changes made through it stay in
 * this object.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class BlockDefFBC6X
	{
		protected BlockParameterCollection Items;

		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="type">FB type</param>
		public BlockDefFBC6X( string type, string tag )
		{
			Items = new BlockParameterCollection();
			Items.Add( new BlockParameter( "FbType", type ) );
			Items.Add( new BlockParameter( "FbTag", tag ) );

			Items.Add( new BlockParameter( "FbSensorType", "0" ) );
			Items.Add( new BlockParameter( "FbUnitSelC6x", "0" ) );
			Items.Add( new BlockParameter( "FbSourceBlock", "1" ) );
			// A change counter of "-1" is the same initial value the AB and MB blocks use in these
			// files.
			Items.Add( new BlockParameter( "FbChangeCounter", "-1" ) );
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
