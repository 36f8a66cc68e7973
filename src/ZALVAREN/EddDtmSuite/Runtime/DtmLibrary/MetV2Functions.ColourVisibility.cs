/*
 * Decides which pages, tree nodes, notes and inputs of the device's configuration interface are
 * shown, based on instance variables read through arg.Variables. Most methods take a
 * DtmMethodArgument, read one or more variables by name, sometimes from an FB, TB, AB or MB block
 * chosen by arg.BlockNo or by a fixed number, and return a bool. Several combine others: the
 * simulation button is built from the three simulation input checks, and the data logger and SD
 * card pages are built on DeviceTrendVisible. The colour part turns ColourSelectionRange and
 * ColourRgbValueRange variables into RGB values, either one channel at a time in GetRangeColour or
 * as R:G:B strings for every range in DisplayAreasSelectedColors. The methods shown keep no state
 * of their own, so each result depends only on the current variable values and the calls can run
 * in any order.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class MetV2Functions : MetScanPrMethods
	{
		
		/// <summary>
		/// Sichtbarkeit des Relais 3 bei der Betriebsanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit des Relais 3 bei der Betriebsanzeige")]
		[UsedVariables("ColourBaseSignalisation")]
		[UsedFunctions("AbRelais3Visible")]
		public bool ColourBaseRelay3Visible(DtmMethodArgument arg)
		{		
			// The relay check runs only when ColourBaseSignalisation equals 50. For any other
			// value the method returns false without calling AbRelais3Visible. The relay 4 to 6
			// methods below use the same gate.
			int colourBaseSignalisation = arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt;
			if (colourBaseSignalisation == 50)
				return AbRelais3Visible(arg);
			else
				return false;
		}

		
		/// <summary>
		/// Sichtbarkeit des Relais 4 bei der Betriebsanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit des Relais 4 bei der Betriebsanzeige")]
		[UsedVariables("ColourBaseSignalisation")]
		[UsedFunctions("AbRelais4Visible")]
		public bool ColourBaseRelay4Visible(DtmMethodArgument arg)
		{	
			// Same gate as relay 3: AbRelais4Visible is consulted only at ColourBaseSignalisation
			// 50.
			int colourBaseSignalisation = arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt;
			if (colourBaseSignalisation == 50)
				return AbRelais4Visible(arg);
			else
				return false;
		}

		
		/// <summary>
		/// Sichtbarkeit des Relais 5 bei der Betriebsanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit des Relais 5 bei der Betriebsanzeige")]
		[UsedVariables("ColourBaseSignalisation")]
		[UsedFunctions("AbRelais5Visible")]
		public bool ColourBaseRelay5Visible(DtmMethodArgument arg)
		{	
			int colourBaseSignalisation = arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt;
			if (colourBaseSignalisation == 50)
				return AbRelais5Visible(arg);
			else
				return false;
		}

		
		/// <summary>
		/// Sichtbarkeit des Relais 6 bei der Betriebsanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit des Relais 6 bei der Betriebsanzeige")]
		[UsedVariables("ColourBaseSignalisation")]
		[UsedFunctions("AbRelais6Visible")]
		public bool ColourBaseRelay6Visible(DtmMethodArgument arg)
		{	
			int colourBaseSignalisation = arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt;
			if (colourBaseSignalisation == 50)
				return AbRelais6Visible(arg);
			else
				return false;
		}

		
		/// <summary>
		/// Sichtbarkeit der der Messwertseite Stromausgänge
		/// </summary>
		[DtmFunction("Sichtbarkeit der der Messwertseite Stromausgänge")]
		[UsedVariables("")]
		[UsedFunctions("IsGenericView,AbCurrentOutputVisible")]
		public bool MeasuredValuesCurrentOutputsVisible(DtmMethodArgument arg)
		{
			
			// Each probe builds a fresh argument from the same variables, context and dictionary,
			// with the last constructor argument set to 2, then 3, then 4. AbCurrentOutputVisible
			// is therefore asked once per output, and the first true answer ends the search.
			DtmMethodArgument arg1 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 2);
			if (AbCurrentOutputVisible(arg1))
				return true;
			
			DtmMethodArgument arg2 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 3);
			if (AbCurrentOutputVisible(arg2))
				return true;
			
			DtmMethodArgument arg3 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 4);
			if (AbCurrentOutputVisible(arg3))
				return true;

			// Reached only when all three probes answered false. The caller's own arg is never
			// passed on.
			return false;
		}

		
		/// <summary>
		/// Sichtbarkeit der der Messwertseite Relaisausgänge
		/// </summary>
		[DtmFunction("Sichtbarkeit der der Messwertseite Relaisausgänge")]
		[UsedVariables("")]
		[UsedFunctions("IsGenericView,AbRelais1Visible,AbRelais2Visible,AbRelais3Visible,AbRelais4Visible,AbRelais5Visible,AbRelais6Visible")]
		public bool MeasuredValuesRelayOutputsVisible(DtmMethodArgument arg)
		{
			// Short-circuit evaluation stops at the first relay that is visible and returns true.
			// The page stays hidden only when all six relays report hidden. The same arg, with its
			// block number, goes to each check.
			if (!AbRelais1Visible(arg)
			    && !AbRelais2Visible(arg)
			    && !AbRelais3Visible(arg)
			    && !AbRelais4Visible(arg)
			    && !AbRelais5Visible(arg)
			    && !AbRelais6Visible(arg)
			   )
				return false;
			else
				return true;
		}

		/// <summary>
		/// Sichtbarkeit der Diagnoseseite Kommunikationsstatistik
		/// </summary>
		[DtmFunction("Sichtbarkeit der Diagnoseseite Kommunikationsstatistik")]
		[UsedVariables("")]
		[UsedFunctions("IsHartChannel,EbInput1Visible,EbInput2Visible")]
		public bool IsDiagnoseCommStatisticsVisible(DtmMethodArgument arg)
		{
			// Both conditions must hold: a HART channel alone is not enough, and then either input
			// 1 or input 2 must be visible. The input checks are skipped when IsHartChannel
			// returns false.
			return IsHartChannel(arg) && (EbInput1Visible(arg) || EbInput2Visible(arg));
		}
		
		/// <summary>
		/// Sichtbarkeit der Echtzeituhr im Navigationsbaum
		/// </summary>
		[DtmFunction("Sichtbarkeit der Echtzeituhr im Navigationsbaum")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool RealtimeClockVisible(DtmMethodArgument arg)
		{
			// Visibility of the clock node follows IsMet86x alone.
			return IsMet86x(arg);
		}

		/// <summary>
		/// Gerätetrend Assistent: Sichtbarkeit Auswahl Zeitraster
		/// </summary>
		[DtmFunction("Gerätetrend Assistent: Sichtbarkeit Auswahl Zeitraster")]
		[UsedVariables("DeviceTrendAssist_Samplerate")]
		[UsedFunctions("")]
		public bool TrendSamplerateSelVisible(DtmMethodArgument arg)
		{
			// Read without a block name or number, unlike the start and stop conditions below. Any
			// non-zero value, not just 1, makes the selection visible.
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable deviceTrend_Samplerate = arg.Variables.GetVariable("DeviceTrendAssist_Samplerate");
			return (deviceTrend_Samplerate.ValueInt != 0);
		}
		
		/// <summary>
		/// Shows the measured-value difference selection whenever DeviceTrendAssist_Difference is
		/// non-zero, in the same way as the sample rate check above.
		/// </summary>
		[DtmFunction("Gerätetrend Assistent: Sichtbarkeit Auswahl Messwertdifferenz")]
		[UsedVariables("DeviceTrendAssist_Difference")]
		[UsedFunctions("")]
		public bool TrendTriggerDifferenceVisible(DtmMethodArgument arg)
		{
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable trend_Difference = arg.Variables.GetVariable("DeviceTrendAssist_Difference");
			return (trend_Difference.ValueInt != 0);
		}

		/// <summary>
		/// Gerätetrend Assistent: Sichtbarkeit Auswahl Startbedingung
		/// </summary>
		[DtmFunction("Gerätetrend Assistent: Sichtbarkeit Auswahl Startbedingung")]
		[UsedVariables("TrendStartConditionEnabled")]
		[UsedFunctions("")]
		public bool TrendStartConditionVisible(DtmMethodArgument arg)
		{
			// Read from the TB block given by arg.BlockNo, so each trend block decides its own
			// start condition visibility.
			return (arg.Variables.GetVariable("TrendStartConditionEnabled", "TB", arg.BlockNo).ValueInt != 0);
		}

	   /// <summary>
		/// Gerätetrend Assistent: Sichtbarkeit Auswahl Stoppbedingung
		/// </summary>
		[DtmFunction("Gerätetrend Assistent: Sichtbarkeit Auswahl Stoppbedingung")]
		[UsedVariables("TrendStopConditionEnabled")]
		[UsedFunctions("")]
		public bool TrendStopConditionVisible(DtmMethodArgument arg)
		{	
			// Mirrors the start condition check, using TrendStopConditionEnabled in the same TB
			// block.
			return (arg.Variables.GetVariable("TrendStopConditionEnabled", "TB", arg.BlockNo).ValueInt != 0);
		}
	
		/// <summary>
		/// Overrides the base rule. The scaled relay value is hidden for AbType 8, 10 and 13 of the
		/// AB block in arg.BlockNo. It is shown for every other type, including any value the
		/// switch does not list.
		/// </summary>
		public override bool RelaisValueScaledVisible(DtmMethodArgument arg)
		{
			int abType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;
			switch (abType)
			{
				case 8:
				case 10:
				case 13:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Sichtbarkeit des Knotens Gerätespeicher
		/// </summary>
		[DtmFunction("Sichtbarkeit des Knotens Gerätespeicher")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool DeviceMemoryVisible(DtmMethodArgument arg)
		{
			// Delegates so that the device memory node and the trend page always share the same
			// DeviceType list.
			return DeviceTrendVisible(arg);
		}

		/// <summary>
		/// Sichtbarkeit der Seite Messwertspeicher (Geraet)
		/// </summary>
		[DtmFunction("Sichtbarkeit der Seite Messwertspeicher (Geraet)")]
		[UsedVariables("DeviceType")]
		[UsedFunctions("")]
		public bool DeviceTrendVisible(DtmMethodArgument arg)
		{
			// Only the six listed DeviceType values show the page. For example, 2361 returns true,
			// while 2363 or any other unlisted value falls through to false.
			switch (arg.Variables.GetVariable("DeviceType").ValueInt)
			{
				case 2161:
				case 2162:
				case 2361:
				case 2362:
				case 2861:
				case 2862:
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Info anzeigen, wenn das Gerät schon über einen anderen Kommunikationskanal belegt ist
		/// </summary>
		[DtmFunction("Info anzeigen, wenn das Gerät schon über einen anderen Kommunikationskanal belegt ist")]
		[UsedVariables("")]
		[UsedFunctions("DeviceLockedEnabled")]
		public bool DeviceLockedNoteVisible(DtmMethodArgument arg)
		{				
			// The note is the exact inverse of DeviceLockedEnabled: it appears whenever that
			// function reports false.
			return !DeviceLockedEnabled(arg);
		}
		
		/// <summary>
		/// Seite Simulation: Eingabe des Simulationswertes
		/// </summary>
		[DtmFunction("Seite Simulation: Eingabe des Simulationswertes")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool SimulationValueVisible(DtmMethodArgument arg)
		{	
			bool b = false;
			// The three bases split SimulationGroup into bands: above 10000 and below 20000, above
			// 20000 and below 30000, and above 30000. The two list methods below repeat these
			// constants and must be kept in step with them.
			const int SIM_ENUM_RESULT_BASE_WEIGHING = 10000;
			const int SIM_ENUM_RESULT_BASE_LIST = 20000;
			const int SIM_ENUM_RESULT_BASE_NO_SIMULATION = 30000;
	
			int value = arg.Variables
							.GetVariable("SimulationGroup")
							.ValueInt;
			
			// Worked values: 10500 gives true, while 25000 and 30001 give false. The bounds are
			// exclusive, so 10000, 20000 and 30000 themselves, and anything up to 10000, drop to
			// the final else and give true.
			if (value > SIM_ENUM_RESULT_BASE_WEIGHING && value < SIM_ENUM_RESULT_BASE_LIST)
			{
			    b = true;
			}
			else if (value > SIM_ENUM_RESULT_BASE_LIST && value < SIM_ENUM_RESULT_BASE_NO_SIMULATION)
			{
			    b = false;
			}
			else if (value > SIM_ENUM_RESULT_BASE_NO_SIMULATION)
			{
			    b = false;
			}
			else
			{
				b = true;// Fehler (nicht zurückgelesen ),dann Standardmäßig SimulationValue anzeigen.
			}
			
			// Applied last, so it overrides every band: with MwSimulationActive at 0 the input is
			// hidden whatever SimulationGroup holds.
			if (arg.Variables.GetVariable("MwSimulationActive").ValueInt == 0)
				b = false;
			
			return b;
		}
	
		/// <summary>
		/// Seite Simulation:  Auswahl eines Simulationswertes aus einer Liste (High/Low)
		/// </summary>
		[DtmFunction("Seite Simulation:  Auswahl eines Simulationswertes aus einer Liste (High/Low)")]
		[UsedVariables("SimulationGroup,MwSimulationActive")]
		[UsedFunctions("")]
		public bool SimulationValueDigitalListVisible(DtmMethodArgument arg)
		{
			bool b = false;
			const int SIM_ENUM_RESULT_BASE_NO_SIMULATION = 30000;
	
			int value = arg.Variables.GetVariable("SimulationGroup").ValueInt;
			
			// Only values strictly above 30000 select this list; 30000 itself leaves it hidden.
			if(value > SIM_ENUM_RESULT_BASE_NO_SIMULATION)
			{
			    b = true;
			}
			
			// Same final override as SimulationValueVisible: MwSimulationActive 0 hides the list
			// in every case.
			if (arg.Variables.GetVariable("MwSimulationActive").ValueInt == 0)
				b = false;
	
			return b;
		}
		
		/// <summary>
		/// Seite Simulation: Auswahl eines Simulationswertes aus einer Liste (EIN/AUS)
		/// </summary>
		[DtmFunction("Seite Simulation: Auswahl eines Simulationswertes aus einer Liste (EIN/AUS)")]
		[UsedVariables("SimulationGroup,MwSimulationActive")]
		[UsedFunctions("")]
		public bool SimulationValueListVisible(DtmMethodArgument arg)
		{
			bool b = false;
			const int SIM_ENUM_RESULT_BASE_LIST = 20000;
			const int SIM_ENUM_RESULT_BASE_NO_SIMULATION = 30000;
	
			int value = arg.Variables
							.GetVariable("SimulationGroup")
							.ValueInt;
			
			// Strict bounds: 20001 to 29999 show the list, while 20000 and 30000 do not.
			if(value > SIM_ENUM_RESULT_BASE_LIST && value < SIM_ENUM_RESULT_BASE_NO_SIMULATION)
			{
			    b = true;
			}
	
			if (arg.Variables.GetVariable("MwSimulationActive").ValueInt == 0)
				b = false;
	
			return b;
		}
		
		/// <summary>
		/// Seite Simulation: Button für Simulationswert übernehmen sichtbar?
		/// </summary>
		[DtmFunction("Seite Simulation: Button für Simulationswert übernehmen sichtbar?")]
		[UsedVariables("")]
		[UsedFunctions("SimulationValueVisible,SimulationValueDigitalListVisible,SimulationValueListVisible")]
		public bool SimulationValueButtonVisible(DtmMethodArgument arg)
		{
			// True when any of the three input kinds is shown. Each of them already returns false
			// when MwSimulationActive is 0, so the button disappears then as well.
			// SimulationValueVisible is an override, so the call through this reaches the most
			// derived version.
			if (this.SimulationValueVisible(arg) || this.SimulationValueDigitalListVisible(arg) || this.SimulationValueListVisible(arg))
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// Seite Summenzähler: Summenzähler rücksetzen mit Digitaleingang/ zu Zeitpunkt
		/// </summary>
		[DtmFunction("Seite Summenzähler: Summenzähler rücksetzen mit Digitaleingang/ zu Zeitpunkt")]
		[UsedVariables("")]
		[UsedFunctions("IsCompatibleVersion,MeasuredValuesDigitalInputVisible")]
		public bool FbTotalizerResetVisible(DtmMethodArgument arg)
		{
			// Both the version check for "D" and the digital input page must pass. The inner check
			// runs only for compatible versions.
			if (this.IsCompatibleVersion("D", arg.Variables))
			{
				if (this.MeasuredValuesDigitalInputVisible(arg))
					return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Seite Summenzähler 1: Sichtbare Unterpunkte von Rücksetzen mit Digitaleingang 
		/// </summary>
		[DtmFunction("Seite Summenzähler 1: Sichtbare Unterpunkte von Rücksetzen mit Digitaleingang ")]
		[UsedVariables("FbTotalizerResetIfContact")]
		[UsedFunctions("")]
		public bool FbTotalizerResetContactVisible(DtmMethodArgument arg)
		{
			// Exact comparison with 1, so any other value, including 2, hides the sub-items. The
			// FB block comes from arg.BlockNo.
			return arg.Variables.GetVariable("FbTotalizerResetIfContact", "FB", arg.BlockNo).ValueInt == 1;
		}
		
		/// <summary>
		/// Seite Summenzähler 1: Sichtbare Unterpunkte von Rücksetzen zu Zeitpunkt 
		/// </summary>
		[DtmFunction("Seite Summenzähler 1: Sichtbare Unterpunkte von Rücksetzen zu Zeitpunkt ")]
		[UsedVariables("FbTotalizerResetAtTime")]
		[UsedFunctions("")]
		public bool FbTotalizerResetTimeVisible(DtmMethodArgument arg)
		{
			// Same exact test against 1, for the time-based reset of the totalizer in the current
			// FB block.
			return arg.Variables.GetVariable("FbTotalizerResetAtTime", "FB", arg.BlockNo).ValueInt == 1;
		}
		
		/// <summary>
		/// Seite Summenzähler 2: Sichtbare Unterpunkte von Rücksetzen mit Digitaleingang 
		/// </summary>
		[DtmFunction("Seite Summenzähler 2: Sichtbare Unterpunkte von Rücksetzen mit Digitaleingang ")]
		[UsedVariables("FbTotalizer2ResetIfContact")]
		[UsedFunctions("")]
		public bool FbTotalizer2ResetContactVisible(DtmMethodArgument arg)
		{
			// Second totalizer, same rule: only a value of 1 in the current FB block shows the
			// contact sub-items.
			return arg.Variables.GetVariable("FbTotalizer2ResetIfContact", "FB", arg.BlockNo).ValueInt == 1;
		}
		
		/// <summary>
		/// Seite Summenzähler 2: Sichtbare Unterpunkte von Rücksetzen zu Zeitpunkt 
		/// </summary>
		[DtmFunction("Seite Summenzähler 2: Sichtbare Unterpunkte von Rücksetzen zu Zeitpunkt ")]
		[UsedVariables("FbTotalizer2ResetAtTime")]
		[UsedFunctions("")]
		public bool FbTotalizer2ResetTimeVisible(DtmMethodArgument arg)
		{
			// Second totalizer, time-based reset: visible only at exactly 1.
			return arg.Variables.GetVariable("FbTotalizer2ResetAtTime", "FB", arg.BlockNo).ValueInt == 1;
		}
		
		/// <summary>
		/// Sichtbarkeit der Elemente wenn Datenlogger aktiviert/deaktiviert 
		/// </summary>
		[DtmFunction("Sichtbarkeit der Elemente wenn Datenlogger aktiviert/deaktiviert ")]
		[UsedVariables("MbFileType")]
		[UsedFunctions("")]
		public bool MbTypeActivated(DtmMethodArgument arg)
		{
			// Always reads MB block 1, whatever arg.BlockNo is. The null-conditional makes a
			// missing variable compare as null == 1, which is false, so the method returns false
			// instead of throwing.
			return arg.Variables.GetVariable("MbType", "MB", 1)?.ValueInt == 1 ;
		}

		/// <summary>
		/// Sichtbarkeit der Seite Datenlogger
		/// </summary>
		[DtmFunction("Sichtbarkeit der Seite Datenlogger")]
		[UsedVariables("")]
		[UsedFunctions("IsCompatibleVersion")]
		public bool DataLoggerVisible(DtmMethodArgument arg)
		{			
			// Needs version "D" and one of the DeviceType values accepted by DeviceTrendVisible.
			return IsCompatibleVersion("D", arg.Variables) && DeviceTrendVisible(arg);
		}
		
		/// <summary>
		/// Sichtbarkeit der Notiz für Unbekannte Anwendung
		/// </summary>
		[DtmFunction("Sichtbarkeit der Notiz für Unbekannte Anwendung")]
		[UsedVariables("")]
		[UsedFunctions("IsCompatibleVersion")]
		public bool UnknownApplication(DtmMethodArgument arg)
		{			
			// Block 1's application type is read first as a formatted string. An empty string
			// counts as no known application.
			DtmMethodArgument arg1 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 1, arg.ParameterList);
			string applicationType = DocumentationUtil.FormattedVariableValue("FbApplicationType", arg1);

			// For two-channel types with a non-empty block 1 value, the result rests on block 2
			// instead. For example, block 1 filled and block 2 empty gives true. If block 1 is
			// already empty, block 2 is not read and the note shows.
			if((IsTwoChannelType(arg)) && (applicationType != "")) // 2 Kanal Geräte
			{
				arg1 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 2, arg.ParameterList); // 2 Kanal
			    applicationType = DocumentationUtil.FormattedVariableValue("FbApplicationType", arg1);
			}

			return applicationType == "";
		}
		
		/// <summary>
		/// Sichtbarkeit der Seite Anzahl Sensoren
		/// </summary>
		[DtmFunction("Sichtbarkeit der Seite Anzahl Sensoren")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool SensorCountPageVisible(DtmMethodArgument arg)
		{			
			//Anzahl der Sensoren darf nur editirt werden, bei badtemperature 
			return (arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt == 136);		
		}

		/// <summary>
		/// Sichtbarkeit der TAGs auf der Seite Messstellennamen
		/// </summary>
		[DtmFunction("Sichtbarkeit der TAGs auf der Seite Messstellennamen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool FbTagVisible(DtmMethodArgument arg)
		{			
			//Bei badtemperature soll immer FB1 aktiv sein auch wenn FB3 noch drin ist...
			if (arg.BlockNo == 3 && (arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt == 136))
				return false;
			else
				return true;
		}

		/// <summary>
		/// Sichtbarkeit der Info zu den aktivierten Kurven bei Aktivierung des Datenlogger im Assistent
		/// </summary>
		[DtmFunction("Sichtbarkeit der Info zu den aktivierten Kurven bei Aktivierung des Datenlogger im Assistent")]
		[UsedVariables("MbType")]
		[UsedFunctions("")]
		public bool DataLoggerActivateVisible(DtmMethodArgument arg)
		{			
			// Used as the MB block number, not as a type value. The result is true only when
			// MbType in MB block 1 equals 1.
			const int MbType = 1;

			if (arg.Variables.GetVariable("MbType", "MB", MbType).ValueInt == 1)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Sichtbarkeit der Farbauswahl für Störung
		/// </summary>
		[DtmFunction("Sichtbarkeit der Farbauswahl für Störung")]
		[UsedVariables("")]
		[UsedFunctions("UserDefinedColorSelectionActive")]
		public bool ColourSelectionStateVisible(DtmMethodArgument arg)
		{	
			// Shown under the same condition as UserDefinedColorSelectionActive, which makes
			// ColourBaseSignalisation 48 the only value that hides it.
			return this.UserDefinedColorSelectionActive(arg);
		}
		
		/// <summary>
		/// Sichtbarkeit Blinken für Störung
		/// </summary>
		[DtmFunction("Sichtbarkeit Blinken für Störung")]
		[UsedVariables("ColourSelectionState")]
		[UsedFunctions("UserDefinedColorSelectionActive")]
		public bool ColourSelectionBlinkingStateVisible(DtmMethodArgument arg)
		{	
			// Blinking needs user-defined colour selection and a ColourSelectionState other than
			// 7. With ColourBaseSignalisation at 48 the method returns false before the state is
			// read.
			return this.UserDefinedColorSelectionActive(arg) && 
						(arg.Variables.GetVariable("ColourSelectionState").ValueInt != 7); //Individuell ist nicht möglich		
		}
		
		/// <summary>
		/// Sichtbarkeit der individuellen Farbauswahl für Störung
		/// </summary>
		[DtmFunction("Sichtbarkeit der individuellen Farbauswahl für Störung")]
		[UsedVariables("ColourSelectionState")]
		[UsedFunctions("UserDefinedColorSelectionActive")]
		public bool ColourSelectionStateIndividualVisible(DtmMethodArgument arg)
		{	
			// Starts from UserDefinedColorSelectionActive, then hides the picker for any
			// ColourSelectionState other than 0. It therefore shows only when both conditions
			// hold.
			bool visible = this.UserDefinedColorSelectionActive(arg);			
			if (arg.Variables.GetVariable("ColourSelectionState").ValueInt != 0)//Farbe anzeigen wenn Störung auf Individuell steht
			{
				visible = false;
			}						
			
			return visible;
		}
		
		/// <summary>
		/// Sichtbarkeit der individuellen Farbauswahl für Relais
		/// </summary>
		[DtmFunction("Sichtbarkeit der individuellen Farbauswahl für Relais")]
		[UsedVariables("ColourSelectionRangeEnd,ColourBaseSignalisation")]
		[UsedFunctions("")]
		public bool ColourIndividualForRelayVisible(DtmMethodArgument arg)
		{
			// Needs ColourBaseSignalisation 50, the same value that gates the relay 3 to 6 checks,
			// together with ColourSelectionRangeEnd 0.
			if (arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt == 50 
			    && arg.Variables.GetVariable("ColourSelectionRangeEnd").ValueInt == 0) //"Individuell" gewählt
			{
				return true;
            }
			else
				return false;
		}
		
		/// <summary>
		/// Sichtbarkeit der Info auf Einstellung der Betriebszustände
		/// </summary>
		[DtmFunction("Sichtbarkeit der Info auf Einstellung der Betriebszustände")]
		[UsedVariables("ColourBaseSignalisation")]
		[UsedFunctions("")]
		public bool ColourBaseOperatingStateVisible(DtmMethodArgument arg)
		{	
			// Only the single value 49 shows the info; 48 and 50 do not.
			if (arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt == 49)// Messwert bzw Relais
			{
				return true;
			}						
			else
				return false;

		}
		
		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("DisplayMwVisible")]
		public bool DisplayMw1Visible(DtmMethodArgument arg)
		{
			// Each DisplayMw wrapper fixes the view (first number, 1 to 3) and the measured-value
			// slot (second number, 0 to 3). It leaves the decision to DisplayMwVisible.
			return DisplayMwVisible(arg, 1, 0);
		}
		
		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("DisplayMwVisible")]
		public bool DisplayMw11Visible(DtmMethodArgument arg)
		{
			return DisplayMwVisible(arg, 1, 1);
		}
		
		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("DisplayMwVisible")]
		public bool DisplayMw12Visible(DtmMethodArgument arg)
		{
			return DisplayMwVisible(arg, 1, 2);
		}
		
		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("DisplayMwVisible")]
		public bool DisplayMw13Visible(DtmMethodArgument arg)
		{
			return DisplayMwVisible(arg, 1, 3);
		}

		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("DisplayMwVisible")]
		public bool DisplayMw2Visible(DtmMethodArgument arg)
		{
			return DisplayMwVisible(arg, 2, 0);
		}

		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("DisplayMwVisible")]
		public bool DisplayMw21Visible(DtmMethodArgument arg)
		{
			return DisplayMwVisible(arg, 2, 1);
		}

		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("DisplayMwVisible")]
		public bool DisplayMw22Visible(DtmMethodArgument arg)
		{
			return DisplayMwVisible(arg, 2, 2);
		}

		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("DisplayMwVisible")]
		public bool DisplayMw23Visible(DtmMethodArgument arg)
		{
			return DisplayMwVisible(arg, 2, 3);
		}

		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("DisplayMwVisible")]
		public bool DisplayMw3Visible(DtmMethodArgument arg)
		{
			return DisplayMwVisible(arg, 3, 0);
		}

		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("DisplayMwVisible")]
		public bool DisplayMw31Visible(DtmMethodArgument arg)
		{
			return DisplayMwVisible(arg, 3, 1);
		}

		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("DisplayMwVisible")]
		public bool DisplayMw32Visible(DtmMethodArgument arg)
		{
			return DisplayMwVisible(arg, 3, 2);
		}

		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("DisplayMwVisible")]
		public bool DisplayMw33Visible(DtmMethodArgument arg)
		{
			return DisplayMwVisible(arg, 3, 3);
		}

		/// <summary>
		/// Sichtbarkeit der Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("")]
		private bool DisplayMwVisible(DtmMethodArgument arg, int mwPage, int mwPageNo)
		{
			// Starts false, so an mwPage outside 1 to 3 gives false.
			bool visible = false;
			
			switch(mwPage)
			{
				case 1:
				{
					// View 1 needs no DisplayViews check and is always evaluated.
					visible = this.DisplayMwPageNoVisible(arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt, mwPageNo);
				}
					break;
				case 2:
				{
					// View 2 is considered when DisplayViews is at least 2, and view 3 only when
					// it is exactly 3. For example, DisplayViews 2 shows view 2 but hides every
					// slot of view 3.
					if (arg.Variables.GetVariable("DisplayViews").ValueInt >= 2)
					{
						visible = this.DisplayMwPageNoVisible(arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt, mwPageNo);
					}
				}
					break;
				case 3:
				{
					if (arg.Variables.GetVariable("DisplayViews").ValueInt == 3)
					{
						visible = this.DisplayMwPageNoVisible(arg.Variables.GetVariable("DisplayView3MeasCount").ValueInt, mwPageNo);
					}
				}
					break;
			}
			
			return visible;
		}
		
		/// <summary>
		/// Sichtbarkeit der einzelnen Messwerte auf Seite Messwertanzeige
		/// </summary>
		[DtmFunction("Sichtbarkeit der einzelnen Messwerte auf Seite Messwertanzeige")]
		[UsedVariables("")]
		[UsedFunctions("")]
		private bool DisplayMwPageNoVisible(int mwCount, int mwPageNo)
		{
			// Slot 0 is shown unconditionally once its view is shown. Slots 1 to 3 need at least
			// that many measured values. For example, a count of 2 shows slots 0, 1 and 2 and
			// hides slot 3. Any slot number above 3 gives false.
			bool visible = false;
			
			switch(mwPageNo)
			{
				case 0:
				{
					visible = true;
				}
					break;
					case 1:
				{
					if (mwCount >= 1)
						visible = true;
				}
					break;
    			case 2:
				{
					if (mwCount >= 2)
						visible = true;
				}
					break;
    			case 3:
				{
					if (mwCount >= 3)
						visible = true;
				}
					break;
			}
			
			return visible;
		}
		
		/// <summary>
		/// SD-Karte gesteckt und schreibbar?
		/// </summary>
		[DtmFunction("SD-Karte gesteckt und schreibbar?")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool SdCardAvailable(DtmMethodArgument arg)
		{	
			// The two SD card methods test SdCardPlugged in opposite ways: 0 means available here
			// and 1 means not available below. Any other value makes both methods return false.
			return (arg.Variables.GetVariable("SdCardPlugged").ValueInt == 0);
		}
		
		/// <summary>
		/// SD-Karte nicht gesteckt oder nicht schreibbar?
		/// </summary>
		[DtmFunction("SD-Karte nicht gesteckt oder nicht schreibbar?")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool SdCardNotAvailable(DtmMethodArgument arg)
		{	
			return (arg.Variables.GetVariable("SdCardPlugged").ValueInt == 1);
		}
		
		/// <summary>
		/// Seite SD-Karte sichtbar
		/// </summary>
		[DtmFunction("Seite SD-Karte sichtbar")]
		[UsedVariables("")]
		[UsedFunctions("IsCompatibleVersion,IsMet86x")]
		public bool SdCardVisible(DtmMethodArgument arg)
		{	
			// Uses the same device list as the trend page, but with version "E" instead of "D".
			return IsCompatibleVersion("E", arg.Variables) && DeviceTrendVisible(arg);
		}
		
		/// <summary>
		/// Seite Datenlogger: Manuelles kopieren sichtbar
		/// </summary>
		[DtmFunction("Seite Datenlogger: Manuelles kopieren sichtbar")]
		[UsedVariables("")]
		[UsedFunctions("IsMet86x")]
		public bool DataLoggerManualCopyVisible(DtmMethodArgument arg)
		{
			// Uses exactly the same condition as SdCardVisible, so the SD card page and the manual
			// copy option appear together.
			return IsCompatibleVersion("E", arg.Variables) && DeviceTrendVisible(arg);
		}
		
		public bool TrendStopConditionBreakAvailable(DtmMethodArgument arg)
		{	
			var functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			const int FIRMWARE_THRESHOLD = 1012000;			
			// The firmware version is wrapped in DeviceVersionInfo, and its Composite value is
			// compared against the threshold.
			DeviceVersionInfo fw = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
			
			// Both the IsMet86x check and the firmware threshold must pass before any trend block
			// is inspected.
			if(IsMet86x(arg) && fw.Composite >= FIRMWARE_THRESHOLD)
			{
				// Scans TB indices from 0 up to MaxTbCount - 1. It returns true at the first block
				// whose TrendStopConditionEnabled has a status other than default data. A count of
				// 0, or no such block, gives false. MaxTbCount is read again on every iteration.
				for (int tbIndex = 0; tbIndex < arg.Variables.GetVariable("MaxTbCount").ValueInt; ++tbIndex)            		
				{
					if (arg.Variables.GetVariable("TrendStopConditionEnabled", "TB", tbIndex).Status != InstanceVariables.InstanceDataStatusTypes.defaultData) 
						return true;
				}				
			}
			
			return false;
		}

		/// <summary>
		/// Seite Abgleich: Sichtbarkeit des Max./Min.-Prozent-Wertes
		/// </summary>
		[DtmFunction("Seite Abgleich: Sichtbarkeit des Max./Min.-Prozent-Wertes")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool FbAdjustmentPercentVisible(DtmMethodArgument arg)
		{
			bool visible = false;
			// Nothing shows for block 3 or below version "G". Otherwise the value starts hidden in
			// the assistant and shown outside it.
			if (IsCompatibleVersion("G", arg.Variables) && arg.BlockNo != 3)
			{
				visible = !arg.AssistantMode;
				// Any non-default percent forces visibility. For example, in assistant mode max 95
				// and min 0 gives true, while max 100 and min 0 gives false. The comparisons use
				// exact double equality.
				if ((arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).ValueDbl != 100.0) || (arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).ValueDbl != 0.0))
					visible = true;
			}
			return visible;
		}
		
		/// <summary>
		/// Seite Abgleich: Sichtbarkeit des Max./Min.-Prozent-Wertes
		/// </summary>
		[DtmFunction("Seite Abgleich: Sichtbarkeit des Max./Min.-Prozent-Wertes")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool FbAdjustmentNoteVisible(DtmMethodArgument arg)
		{
			bool visible = true;
			// Shows the note only while both percents are exactly 100 and 0, the case in which
			// FbAdjustmentPercentVisible hides the values in assistant mode. Unlike that method,
			// it checks neither the version nor the block number.
			if ((arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).ValueDbl != 100.0) || (arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).ValueDbl != 0.0))
				visible = false;
			return visible;
		}
				
		/// <summary>
		/// Colour selection counts as user-defined for every ColourBaseSignalisation value except
		/// 48. Several visibility checks in this class start from this result.
		/// </summary>
		[DtmFunction("Farbauswahl per Messwert oder Relais")]
		[UsedVariables("ColourBaseSignalisation")]
		[UsedFunctions("")]
		public bool UserDefinedColorSelectionActive(DtmMethodArgument arg)
		{
			return (arg.Variables.GetVariable("ColourBaseSignalisation").ValueInt != 48); //"Keine using Zuweisung" ist gewählt
		}
		
		/// <summary>
		/// Farbe für die Anzeige zurückgeben
		/// </summary>
		[DtmFunction("Farbe für die Anzeige zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public int GetRangeColour(DtmMethodArgument arg, int range, String rgbColour, int endRange)
		{
			// White (255, 255, 255) is the result whenever the selection is neither 0 nor in 1 to
			// 7, for example 8 or a negative value.
			int red = 255;
			int green = 255;
			int blue = 255;
			string fieldName;
			
			//Color
			int colourRange;
			// The range equal to endRange reads the End variable rather than a numbered one. With
			// endRange 3, range 3 reads ColourSelectionRangeEnd and range 2 reads
			// ColourSelectionRange2.
			if (range == endRange)
			{
				colourRange = arg.Variables.GetVariable("ColourSelectionRangeEnd").ValueInt;
			}
			else
			{
				colourRange = arg.Variables.GetVariable(string.Format("ColourSelectionRange{0}",range)).ValueInt;
			}			
			// Selection 0 takes the three channel values from the matching ColourRgbValueRange
			// variables, for example ColourRgbValueRangeEnd_Red for the end range.
			if (colourRange == 0)//RGB
			{
				if (range == endRange)
				{
					fieldName = "ColourRgbValueRangeEnd";
				}
				else
				{
	            	fieldName = "ColourRgbValueRange" + range.ToString();
				}
				
				red   = arg.Variables.GetVariable(fieldName + "_Red" ).ValueInt;
				green = arg.Variables.GetVariable(fieldName + "_Green" ).ValueInt;
				blue  = arg.Variables.GetVariable(fieldName +  "_Blue").ValueInt;
			}
			else if (colourRange >= 1 && colourRange <= 7)//Vordefinierte Palettenfarben
			{
				// Palette selections 1 to 7 are resolved through GetColourSelectionListColour,
				// with one call per channel.
				red = this.GetColourSelectionListColour(colourRange, "red");
				green = this.GetColourSelectionListColour(colourRange, "green");
				blue = this.GetColourSelectionListColour(colourRange, "blue");
			}
			
			// Only one channel is returned per call, so a full colour needs three calls. An
			// unknown channel name returns red.
			switch (rgbColour)
			{
				case "red":
				{
					return red;
				}
				case "green":
				{
					return green;
				}
				case "blue":
				{
					return blue;
				}
				default :
				{
					return red;
				}
			}
		}
		
		/// <summary>
		/// The four name builders share one rule: the index equal to maxAreas maps to the End
		/// variable, and every other index maps to the numbered name. For example, (2, 4) gives
		/// ColourSelectionRange2 and (4, 4) gives ColourSelectionRangeEnd. No bounds are checked,
		/// so (5, 4) gives ColourSelectionRange5.
		/// </summary>
		public string GetColorSelectionRangeName(int i, int maxAreas)
		{
			if (i == maxAreas)
			{
            	return "ColourSelectionRangeEnd";
			}
			else
				return string.Format("ColourSelectionRange{0}",i);
		}
		
		public string GetBlinkRangeName(int i, int maxAreas)
		{
			if (i == maxAreas)
			{
				return "ColourSelectionBlinkingRangeEnd";
			}
			else
				return string.Format("ColourSelectionBlinkingRange{0}",i);
		}
		
		public string GetUpperRangeValueName(int i, int maxAreas)
		{
			if (i == maxAreas)
			{
				return "ColourSelectionUpperValueRangeEnd";
			}
			else
				return string.Format("ColourSelectionUpperValueRange{0}",i);
		}
		
		public string GetColourRgbValueRangeName(int i, int maxAreas)
		{
			if (i == maxAreas)
			{
				return "ColourRgbValueRangeEnd";
			}
			else
				return string.Format("ColourRgbValueRange{0}",i);
		}
		
		/// <summary>
		/// Liste der ausgewählten Farben für Menüpunkt Betiebszustände
		/// </summary>
		[DtmFunction("Liste der ausgewählten Farben für Menüpunkt Betiebszustände")]
		[UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
		[UsedFunctions("")]
		public override List<string> DisplayAreasSelectedColors(DtmMethodArgument arg)
		{
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable range = arg.Variables.GetVariable("ColourSelectionRangeCount");
			// Builds the list only once ColourSelectionRangeCount holds a value (any status but
			// default data); a count still at its default, or a missing variable, gives an empty list.
			if (range != null && range.Status != ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData)
			{
				var colors = new List<string>(range.ValueInt);
				// Fallback entry, used when an RGB channel variable is missing and for selection
				// 7.
				string colorDef = "255:255:255:00";
					
				// Loop index i maps to suffix i + 1, and the extra last pass maps to End. A count
				// of 2 visits ColourSelectionRange1, ColourSelectionRange2 and
				// ColourSelectionRangeEnd, giving three entries in that order.
				for(int i = 0; i < range.ValueInt + 1; i++)// +1 wegen End.
				{
					string rangeSuffix;
					if (i == range.ValueInt)
					{
						rangeSuffix = "End";
					}
					else
					{
						rangeSuffix = (i + 1).ToString();
					}					
					ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable rangeColour = arg.Variables.GetVariable("ColourSelectionRange" + rangeSuffix);
					
					// A single missing range variable discards every entry gathered so far and
					// returns an empty list.
					if (rangeColour == null)
					{
						return new List<String>();
					}
					
					switch (rangeColour.ValueInt)
					{
						case 0://RGB
						{
							//Color = {R,G,B}
							ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable r,g,b;
							r = arg.Variables.GetVariable("ColourRgbValueRange"+rangeSuffix+"_Red");
							g = arg.Variables.GetVariable("ColourRgbValueRange"+rangeSuffix+"_Green");
							b = arg.Variables.GetVariable("ColourRgbValueRange"+rangeSuffix+"_Blue");
							
							if (r != null && g != null && b != null)
							{
								// RGB entries are joined as R:G:B from the string values of the
								// three channel variables.
								colors.Add(r.ValueStr+":"+g.ValueStr+":"+b.ValueStr);
							}
							else
							{
								colors.Add(colorDef);
							}
							break;
						}
							
						case 7://Individuell nicht unterstützt im HMI-Interaktion
						{
							colors.Add(colorDef);
							break;
						}
							
						default://Namen der Farben
						{
							// Every other selection, that is anything but 0 and 7, goes to
							// GetColourSelectionListColour and is formatted as R:G:B from the
							// integers it returns.
							colors.Add(GetColourSelectionListColour(rangeColour.ValueInt, "red").ToString()
							           +":"+GetColourSelectionListColour(rangeColour.ValueInt, "green").ToString()
							           +":"+GetColourSelectionListColour(rangeColour.ValueInt, "blue").ToString());
							break;
						}
					}
				}
				return colors;
			}
			else
			{
				return new List<String>();
			}
		}
		
		
		[DtmFunction("Optinen für Linearisierunsassistent freigeben/sperren")]
		[UsedVariables("FbUnitSel,FbSensorType")]
		[UsedFunctions("")]
		public override bool LinAssistModeTankCalculationEnabled(DtmMethodArgument arg)
		{
			// Enabled exactly when FbUnitSel exists in the FB block named by arg.BlockNo; its
			// value is never read. The flow curve and offline table options below use the same
			// test, so all three are enabled or disabled together.
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable a = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo);
		    if (a == null)
		    	return false;
		    return true;
		}
				
		[DtmFunction("Optinen für Linearisierunsassistent freigeben/sperren")]
		[UsedVariables("")]
		[UsedFunctions("LinAssistModeTankCalculationEnabled")]
		public override bool LinAssistModeFlowCurveEnabled(DtmMethodArgument arg)
		{			
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable a = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo);
		    if (a == null)
		    	return false;
		    return true;
		}
				
		[DtmFunction("Optinen für Linearisierunsassistent freigeben/sperren")]
		[UsedVariables("")]
		[UsedFunctions("LinAssistModeTankCalculationEnabled")]
		public override bool LinAssistModeOfflineTableEnabled(DtmMethodArgument arg)
		{
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable a = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo);
		    if (a == null )
		    	return false;
		    return true;
		}
	}
}
