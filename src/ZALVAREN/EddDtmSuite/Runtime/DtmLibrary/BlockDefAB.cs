using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// Base for output blocks. Derived constructors append their own parameters after the six set
	/// here.
	/// </summary>
	public class BlockDefAB
	{
		#region Enum for current outputs

		/// <summary>
		/// Content of current output signal
		/// </summary>
		public enum CurrentOutputModes
		{
			/// <summary>
			/// Current signal in mA: 0 mA: Out of Range, 4 mA: 0%, 20 mA: 100%
			/// </summary>
			CuMode_4_20 = 33,

			/// <summary>
			/// Current signal in mA: 0 mA: Out of Range, 20 mA: 0%, 4 mA: 100%
			/// </summary>
			CuMode_20_4 = 35,

			/// <summary>
			/// Current signal in mA: 0 mA: Out of Range, 0 mA: 0%, 20 mA: 100%
			/// </summary>
			CuMode_0_20 = 34,

			/// <summary>
			/// Current signal in mA: 0 mA: Out of Range, 20 mA: 0%, 0 mA: 100%
			/// </summary>
			CuMode_20_0 = 36,

			/// <summary>
			/// Flow pulse output
			/// </summary>
			CuModeFlowPulse = 12,

			/// <summary>
			/// Probe pulse output
			/// </summary>
			CuModeProbePulse = 13,

			/// <summary>
			/// Pt100 output, normal
			/// </summary>
			CuModePT_Normal = 39,

			/// <summary>
			/// Pt100 output, inverted
			/// </summary>
			CuModePT_Inverted = 40
		}

		#endregion

		#region Enum for relays

		/// <summary>
		/// Betriebsart einer Pumpengruppe (Werte von AbRelaisOperationMode: Wechselbetrieb, 1 = Staffelbetrieb)
		/// </summary>
		public enum OperationModesRelais
		{
			Alternate = 0
		}

		/// <summary>
		/// Relais output modes
		/// </summary>
		public enum RelaisOutputModes
		{
			/// <summary>
			/// Overfill protection
			/// </summary>
			OverFillProtection = 1,

			/// <summary>
			/// Dry running protection
			/// </summary>
			DryRunningProtection = 2,

			/// <summary>
			/// Window function on
			/// </summary>
			WindowOn = 3,

			/// <summary>
			/// Window function off
			/// </summary>
			WindowOff = 4,

			/// <summary>
			/// Trendfunction: Rising trend
			/// </summary>
			TendenceRise = 5,

			/// <summary>
			/// Trendfunction: Falling trend
			/// </summary>
			TendenceFall = 6,

			/// <summary>
			/// Flow meter
			/// </summary>
			FlowPulse = 12,

			/// <summary>
			/// Probe pulse
			/// </summary>
			ProbePulse = 13,

			/// <summary>
			/// Pump switching -> Groups for switch
			/// </summary>
			PumpSt1 = 14,

			/// <summary>
			/// Pump switching -> Groups for switch
			/// </summary>
			PumpSt2 = 15,

			/// <summary>
			/// Pump switching -> Groups for switch
			/// </summary>
			PumpSt3 = 16,

			/// <summary>
			/// Pump switching -> Groups for switch
			/// </summary>
			PumpSt4 = 17
		}

		#endregion

		#region Enum for AB types

		/// <summary>
		/// AB types
		/// </summary>
		public enum AbTypes
		{
			/// <summary>
			/// Undefined type
			/// </summary>
			Null = 0,

			/// <summary>
			/// Relay configured as standard relay
			/// </summary>
			RelaisStd = 1,

			/// <summary>
			/// Transmitter identification
			/// </summary>
			Trans = 2,

			/// <summary>
			/// Standard current signal
			/// </summary>
			CurrentStd = 3,

			/// <summary>
			/// Free scaleable voltage output
			/// </summary>
			Voltage = 4,

			/// <summary>
			/// Display function
			/// </summary>
			Display = 5,

			/// <summary>
			/// False signal generator
			/// </summary>
			FalseSignal = 6,

			/// <summary>
			/// Relay operated in pulse mode
			/// </summary>
			RelaisPulse = 8,

			/// <summary>
			/// Current output operated in pulse mode
			/// </summary>
			CurrentPulse = 10,

			/// <summary>
			/// Tendency function
			/// </summary>
			RelaisTendence = 13
		}

		#endregion

		#region Enum for fail mode

		/// <summary>
		/// Failure modes
		/// </summary>
		public enum FailureMode
		{
			/// <summary>
			/// AB output to 0 mA
			/// </summary>
			Fm_0 = 0,


			/// <summary>
			/// AB outout to 22 mA
			/// </summary>
			Fm_22 = 1,

			/// <summary>
			/// Unchanged AB output
			/// </summary>
			Fm_Unchanged,

			/// <summary>
			/// AB output to 0%
			/// </summary>
			Fm_0_Percent,

			/// <summary>
			/// AB output to 100%
			/// </summary>
			Fm_100_Percent,

			/// <summary>
			/// AB output to 20.5 mA
			/// </summary>
			Fm_20dot5,

			/// <summary>
			/// AB output to 3.6 mA
			/// </summary>
			Fm_3dot6,

			/// <summary>
			/// AB output to 4 mA
			/// </summary>
			Fm_4 = 10,

			/// <summary>
			/// AB output to 20 mA
			/// </summary>
			Fm_20
		}

		#endregion

		#region MeasuredValues enum of all types

		/// <summary>
		/// All in all available measured value views
		/// </summary>
		public enum DisplayViews
		{
			/// <summary>
			/// For HMT-120: MST1 in index 1 as HEX
			/// </summary>
			mwdMst1 = 10001,

			/// <summary>
			/// For HMT-120: MST2 in index 1 as HEX
			/// </summary>
			mwdMst2 = 10002,

			/// <summary>
			/// For HMT-120: MST3 in index 1 as HEX
			/// </summary>
			mwdMst3 = 10003,

			/// <summary>
			/// For HMT-625: Display view 5, one value and MST as HEX
			/// </summary>
			mwdAll625 = 10004,

			/// <summary>
			/// For HMT-624: Display view 5, one value and MST as HEX
			/// </summary>
			mwdAll624 = 10005,

			/// <summary>
			/// Display blocks 1-2
			/// </summary>
			mwd_1to2 = 10007,

			/// <summary>
			/// Display blocks 4-5
			/// </summary>
			mwd_4to5 = 10009,

			/// <summary>
			/// Display blocks 1-3
			/// </summary>
			mwd_1to3 = 10010,

			/// <summary>
			/// Display blocks 4-6
			/// </summary>
			mwd_4to6 = 10011,

			/// <summary>
			/// Display blocks 7-9
			/// </summary>
			mwd_7to9 = 10012,

			/// <summary>
			/// Display blocks 10-12
			/// </summary>
			mwd_10to12 = 10013,

			/// <summary>
			/// Display blocks 13-15
			/// </summary>
			mwd_13to15 = 10014,

			/// <summary>
			/// Display with MV and totalizer
			/// </summary>
			mwd_MvAndTotalizer = 10015,

			/// <summary>
			/// Display with MV and pump control
			/// </summary>
			mwd_MvAndPumpControl = 10016,

			/// <summary>
			/// Display with MV and totalizer
			/// </summary>
			mwd_MvAndTotalizer12 = 10017,


			/// <summary>
			/// Measured value for current output
			/// </summary>
			mwd_1_C = 10001,

			/// <summary>
			/// Measured value 2 for current output
			/// </summary>
			mwd_2_C = 10002,

			/// <summary>
			/// Measured value 3 for current output
			/// </summary>
			mwd_3_C = 10003,

			/// <summary>
			/// Measured value for current output in percent 0.0-100.0 %
			/// </summary>
			mwd_1to3_C = 10004,

			/// <summary>
			/// Measured value for current output in percent -999.9-999.9 %
			/// </summary>
			mwd_4to6_C = 10020,


			/// <summary>
			/// Measured value for transistor output in percent 0.0-100.0 %
			/// </summary>
			mwd_1to3_T = 10004,

			/// <summary>
			/// Measured value for transistor output in percent -999.9-999.9 %
			/// </summary>
			mwd_4to5_T = 10020,

			/// <summary>
			/// Measured value for transistor output - MST1 in Hex
			/// </summary>
			mwd_Sig_T = 10008,


			/// <summary>
			/// Measured value 1 for transistor output
			/// </summary>
			mwd_1_T = 10005,

			/// <summary>
			/// Measured value 1 for transistor output - MST1 in Hex
			/// </summary>
			mwd_sig1_T = 10006,


			/// <summary>
			/// Measured value 1 for HART relais
			/// </summary>
			mwd_1_R = 10005,

			/// <summary>
			/// Measured value 1 for HART relais - MST1 in Hex
			/// </summary>
			mwd_sig1_R = 10006,

			/// <summary>
			/// Measured value for transistor output - MST1 in Hex
			/// </summary>
			mwd_Sig_R = 10008
		}

		#endregion

		#region Protected Members

		/// <summary>
		/// Collection of block parameter
		/// </summary>
		protected BlockParameterCollection Items;

		#endregion


		#region Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="type">AB type</param>
		/// <param name="source">Source block</param>
		public BlockDefAB( string type, string source )
		{
			Items = new BlockParameterCollection();
			Items.Add( new BlockParameter( "AbType", type ) );
			Items.Add( new BlockParameter( "AbSourceBlock", source ) );
			// Source type "2" is fixed here, whatever block is passed as the source.
			Items.Add( new BlockParameter( "AbSourceType", "2" ) );
			// A change counter of -1 marks a block built from defaults.
			Items.Add( new BlockParameter( "AbChangeCounter", "-1" ) );
			Items.Add( new BlockParameter( "AbMwState", "0", "140;160;340;360;840;860" ) );
			Items.Add( new BlockParameter( "AbMwPhys", "0", "140;160;340;360;840;860" ) );
			Items.Add( new BlockParameter( "AbMwAscii", "0", "140;160;340;360;840;860" ) );
		}

		/// <summary>
		/// Return filled block parameter collection
		/// </summary>
		/// <returns></returns>
		public BlockParameterCollection GetBlockParameter()
		{
			return Items;
		}

		#endregion
	}
}
