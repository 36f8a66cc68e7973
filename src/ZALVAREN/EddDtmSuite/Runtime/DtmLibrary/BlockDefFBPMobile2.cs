/*
 * Builds an FB parameter set of input selections and output placeholders for a sensor block, with
 * the tag taken from the caller. Unlike BlockDefFBC6X, it adds no FbType entry. Output text values
 * start as "---" and the format entries as numeric codes, and GetBlockParameter returns the
 * collection itself.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class BlockDefFBPMobile2
	{
		protected BlockParameterCollection Items;

		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="type">FB type</param>
		public BlockDefFBPMobile2( string type, string tag )
		{
			Items = new BlockParameterCollection();
			Items.Add( new BlockParameter( "FbSensorType", "0" ) );
			Items.Add( new BlockParameter( "FbSensorAddress", "0" ) );

			// Intern (FbEx)
			Items.Add( new BlockParameter( "FbTag", tag ) );
			// The source block is "1" with source type "1"; the AB and PB blocks default their
			// source type to "2" instead.
			Items.Add( new BlockParameter( "FbSourceBlock", "1" ) );
			Items.Add( new BlockParameter( "FbSourceType", "1" ) );
			Items.Add( new BlockParameter( "FbValueSelCheck_SensorValue", "0" ) );
			Items.Add( new BlockParameter( "FbValueSelCheck_Pv", "0" ) );
			Items.Add( new BlockParameter( "FbValueSelCheck_Sv", "0" ) );
			Items.Add( new BlockParameter( "FbValueSelCheck_Tv", "0" ) );
			Items.Add( new BlockParameter( "FbValueSelCheck_Qv", "0" ) );

			// Outputs
			Items.Add( new BlockParameter( "FbMwPhysAscii", "---" ) );
			// The ASCII output values start as "---", where the MET8xx FB blocks start theirs at
			// "0".
			Items.Add( new BlockParameter( "FbMwHeightAscii", "---" ) );
			Items.Add( new BlockParameter( "FbMwProzAscii", "---" ) );
			Items.Add( new BlockParameter( "FbMwLinProzAscii", "---" ) );
			Items.Add( new BlockParameter( "FbMwSkalAscii", "---" ) );
			Items.Add( new BlockParameter( "FbMwPvAscii", "---" ) );
			Items.Add( new BlockParameter( "FbMwSvAscii", "---" ) );
			Items.Add( new BlockParameter( "FbMwTvAscii", "---" ) );
			Items.Add( new BlockParameter( "FbMwQvAscii", "---" ) );
			Items.Add( new BlockParameter( "FbSensorCommunicationStatistics", "" ) );
			// The NAMUR state default holds two semicolon-separated fields, "0;0", unlike the
			// single "0" in the MET8xx blocks.
			Items.Add( new BlockParameter( "FbMwNamurState", "0;0" ) );
			Items.Add( new BlockParameter( "FbMwPhysFormat", "0" ) );
			Items.Add( new BlockParameter( "FbMwProzFormat", "0" ) );
			Items.Add( new BlockParameter( "FbMwLinProzFormat", "0" ) );
			Items.Add( new BlockParameter( "FbMwSkalFormat", "0" ) );
			// The four PV to QV formats default to "3", while the other formats default to "0".
			Items.Add( new BlockParameter( "FbMwPvFormat", "3" ) );
			Items.Add( new BlockParameter( "FbMwSvFormat", "3" ) );
			Items.Add( new BlockParameter( "FbMwTvFormat", "3" ) );
			Items.Add( new BlockParameter( "FbMwQvFormat", "3" ) );
			Items.Add( new BlockParameter( "FbState", "---" ) );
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
