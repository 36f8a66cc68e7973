using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// Base definition for message blocks
	/// </summary>
	public class BlockDefMB
	{
		#region Enum for mb types

		/// <summary>
		/// MB type enumeration
		/// </summary>
		public enum MbTypes
		{
			/// <summary>
			/// Undefined type
			/// </summary>
			Undefined = 0,

			/// <summary>
			/// Time controlled
			/// </summary>
			Time = 1,

			/// <summary>
			/// Value controlled
			/// </summary>
			Value = 2,

			/// <summary>
			/// Status controlled
			/// </summary>
			Status = 3,

			/// <summary>
			/// Value and time controlled
			/// </summary>
			ValueTime = 4
		}

		#endregion

		#region Enum for trigger modes

		/// <summary>
		/// Enum for trigger mode
		/// </summary>
		public enum TriggerModes
		{
			/// <summary>
			/// Every time trigger
			/// </summary>
			Time = 0,

			/// <summary>
			/// Trigger on low level -> Low();
			/// </summary>
			LevelLow = 0,

			/// <summary>
			/// Every intervall trigger
			/// </summary>
			Interval = 1,

			/// <summary>
			/// Trigger on high level -> High()
			/// </summary>
			LevelHigh = 1,

			/// <summary>
			/// Window function
			/// </summary>
			Window = 2,
		}
		#endregion

		#region Enum for file types

		/// <summary>
		/// MB file type enumatrion
		/// </summary>
		public enum FileTypes
		{
			/// <summary>
			/// File type none
			/// </summary>
			MessageOnly = 0,

			/// <summary>
			/// Text file format
			/// </summary>
			Text = 1,

			/// <summary>
			/// Text file format with time and status
			/// </summary>
			TextandStatus = 2,

			/// <summary>
			/// Csv file format
			/// </summary>
			CSV = 3,

			/// <summary>
			/// CSV with sttaus and time
			/// </summary>
			CSVandStatus = 4,

			/// <summary>
			/// HTML file format
			/// </summary>
			HTML = 5,

			/// <summary>
			/// HTML with status and time
			/// </summary>
			HTMLandStatus = 6,

			/// <summary>
			/// XML file format
			/// </summary>
			XML = 7,

			/// <summary>
			/// XML with status and time
			/// </summary>
			XMLandStatus = 8,

			/// <summary>
			/// Mobile WEB WiewView
			/// </summary>
			VV = 9,

			/// <summary>
			/// SMS message type
			/// </summary>
			SMS = 11,

			/// <summary>
			/// SMS message type with logcode for later evaluation for Inmaster
			/// </summary>
			SMSStatus = 13,


			/// <summary>
			/// File format for Inmaster telegram as GND
			/// </summary>
			GTrendGND = 20,

			/// <summary>
			/// File format for Inmaster telegram as TXT
			/// </summary>
			GtrendTXT = 21,

			/// <summary>
			/// File format for Inmaster telegram as CSV
			/// </summary>
			GTrendCSV = 22,

			/// <summary>
			/// File format for Inmaster telegram as HTML
			/// </summary>
			GtrendHTML = 23,

			/// <summary>
			/// File format for Inmaster telegram as XML
			/// </summary>
			GTrendXML = 24,


			/// <summary>
			/// Firmware 1.80
			/// WebVisualisation message packet format for realtime data
			/// </summary>
			WebVVPacked = 30,

			/// <summary>
			/// Firmware 1.80
			/// WebVisualisation message text format for mobile optimisation 1 value
			/// </summary>
			WebVV = 40,

			/// <summary>
			/// Firmware 1.80
			/// WebVisualisation message binary format for mobile optimisation 4 value
			/// </summary>
			WebVVBin = 41,


			/// <summary>
			/// VIS format for touch panel
			/// </summary>
			VIS = 60,

			/// <summary>
			/// VIS format for touch panel with time and status binary
			/// </summary>
			VISBin = 61,

			/// <summary>
			/// VIS format for touch panel with 6 floats 
			/// </summary>
			VISAccu = 62,

			/// <summary>
			/// VISV2 format for panel v2 empty binary file
			/// </summary>
			VISV2 = 63,

			/// <summary>
			/// VISV2 format for panel v2
			/// </summary>
			VISV2Bin = 64,

			/// <summary>
			/// MeldeBuffer.csv in FAT
			/// </summary>
			MeldeBuffer = 100,

			/// <summary>
			/// Restart
			/// </summary>
			Restart = 111,

			/// <summary>
			/// Debug log
			/// </summary>
			DebugLog = 224,

			/// <summary>
			/// Modem log
			/// </summary>
			ModemLog = 225,

			/// <summary>
			/// These log and state file types have no doc comments; 238 sits out of numeric order.
			/// </summary>
			WebVVLog = 240,
			SmtpLog = 241,
			PopLog = 242,
			CommState = 238
		}

		#endregion

		#region Protected Members

		/// <summary>
		/// Collection of block paremeter
		/// </summary>
		protected BlockParameterCollection Items;

		#endregion

		#region Definition

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="mbType">MB type</param>
		/// <param name="mbMode">MB mode</param>
		public BlockDefMB( int mbType, int mbMode )
		{
			// MbType, the change counter and the mode go first, then the message-list fields, then
			// the power scheme; subclasses add their parameters after these.
			Items = new BlockParameterCollection();

			Items.Add( new BlockParameter( "MbType", mbType.ToString() ) );
			// A change counter of -1 marks a block built from defaults.
			Items.Add( new BlockParameter( "MbChangeCounter", "-1" ) );
			Items.Add( new BlockParameter( "MbModeSel", mbMode.ToString() ) );

			Items.Add( new BlockParameter( "MessageListEventType", "1" ) );
			Items.Add( new BlockParameter( "MessageListMessageType", "0" ) );
			Items.Add( new BlockParameter( "MessagetListContentType", "0" ) );

			Items.Add( new BlockParameter( "MbPowerScheme", "1" ) );
		}

		#endregion

		#region Public Methods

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
