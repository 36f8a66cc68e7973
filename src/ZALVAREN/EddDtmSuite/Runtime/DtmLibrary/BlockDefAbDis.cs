/*
 * Builds the parameter set for an AB block of type "5", AbTypes.Display, adding two selection
 * defaults after the base AB parameters.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class BlockDefAbDis : BlockDefAB
	{
		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="source">Source FB</param>
		public BlockDefAbDis( string source )
			: base( "5", source ) //AB Display
		{
			Items.Add( new BlockParameter( "AbFalseSignalFunctionSel", "0" ) );
			Items.Add( new BlockParameter( "AbValueSel", "1" ) );
		}

		#endregion
	}
}
