/*
 * Answers yes/no questions about which pages, lists and blocks to show for a device, and returns
 * one string setting. Each method reads instance variables through arg.Variables, such as
 * DeviceType, FbApplicationType, AbRelaisModeSel, AbType and the display counts, and tests the
 * value against a fixed set of numbers or strings. Variables are looked up by name, block type
 * string and block number; where a relay item number must become a block number, BlockNoFromItemNo
 * does the mapping. Several methods build on others: IsApplication2NotVisible negates
 * IsApplication2Visible, the view 2 and view 3 value checks first require DisplayView2Visible or
 * DisplayView3Visible, and IsHartInput negates IsCurrentInput. No fields are kept, so every call
 * works only from the variable values current at that moment.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class MetV2Functions : MetScanPrMethods
	{
		/// <summary>
		/// Gibt an ob ein Baustein vorhanden ist (abhängig vom Gerät)
		/// </summary>
		[DtmFunction("Gibt an ob ein Baustein vorhanden ist (abhängig vom Gerät)")]
		[UsedVariables("DeviceType")]
		[UsedFunctions("")]
		public bool IsBlockAvailable(DtmMethodArgument arg, string blockType, int blockNo)
		{
			// retVal starts false, so the result is false for any DeviceType outside the four
			// groups, for any blockType other than "EB", "FB" or "AB", and for block numbers
			// outside the listed ranges.
			bool retVal = false;
			// The device type comes from the "DeviceType" variable, read without a block type or
			// number, and is compared as an integer; each region below groups three DeviceType
			// values that share one block layout.
			switch (arg.Variables.GetVariable("DeviceType").ValueInt)
			{
				#region  MET 4-20 mA
				case 2141:
				case 2341:
				case 2841:
					// blockType is matched as an exact, case-sensitive string, so "eb" or " EB"
					// falls through every case and leaves retVal false.
					switch (blockType)
					{
						case "EB":
							if (blockNo == 16) retVal = true;
							break;
						case "FB":
							if (blockNo == 1) retVal = true;
							break;
						case "AB":
							// Example: for DeviceType 2141, "AB" with blockNo 2 or 9 gives true,
							// while blockNo 11 gives false because the upper range ends at 10.
							if ((blockNo == 2) || (blockNo >= 8 && blockNo <= 10)) retVal = true;
							break;
					}
					break;
				#endregion
				#region MET 4-20 mA/HART/AMPERO
				case 2161:
				case 2361:
				case 2861:
					switch (blockType)
					{
						case "EB":
							// Compared with the group above, this group also has EB blocks 1, 11
							// and 12.
							if (blockNo == 1 || blockNo == 11 || blockNo == 12 || blockNo == 16) retVal = true;
							break;
						case "FB":
							if (blockNo == 1) retVal = true;
							break;
						case "AB":
							// The AB range here reaches 11, one further than the 4-20 mA group, so
							// blockNo 11 is true only from this group onward.
							if ((blockNo == 2) || (blockNo >= 8 && blockNo <= 11)) retVal = true;
							break;
					}
					break;
				#endregion
				#region MET 4-20 mA (2-Kanal)
				case 2142:
				case 2342:
				case 2842:
					switch (blockType)
					{
						case "EB":
							// The two-channel groups add EB 17 next to EB 16.
							if (blockNo == 16 || blockNo == 17) retVal = true;
							break;
						case "FB":
							// FB blocks 1 to 3 inclusive; for example, blockNo 3 gives true and
							// blockNo 4 gives false.
							if ((blockNo >= 1) && (blockNo <= 3)) retVal = true;
							break;
						case "AB":
							// Example: blockNo 3 gives true (range 2 to 3), blockNo 1 gives false,
							// and blockNo 10 gives true (range 8 to 10).
							if (((blockNo >= 2) && (blockNo <= 3)) || (blockNo >= 8 && blockNo <= 10)) retVal = true;
							break;
					}
					break;
				#endregion
				#region MET 4-20 mA/HART (2-Kanal)
				case 2162:
				case 2362:
				case 2862:
					switch (blockType)
					{
						case "EB":
							if (blockNo == 1 || blockNo == 2 || blockNo == 16 || blockNo == 17) retVal = true;
							break;
						case "FB":
							if ((blockNo >= 1) && (blockNo <= 3)) retVal = true;
							break;
						case "AB":
							// This group has the widest AB set, 1 to 4 and 8 to 13, so blockNo 13
							// gives true here and false in every other group.
							if (((blockNo >= 1) && (blockNo <= 4)) || (blockNo >= 8 && blockNo <= 13)) retVal = true;
							break;
					}
					break;
				#endregion
			}
			return retVal;
		}


		/// <summary>
		/// Ist Bluetooth im Gerät aktiviert?
		/// </summary>
		[DtmFunction("Ist im Gerät Bluetooth aktiviert?")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool BluetoothVisible(DtmMethodArgument arg)
		{
            // The argument is not inspected, so the answer is the same for every device.
            return true;
		}

		/// <summary>
		/// Gibt an ob für ein Subdevice eine Serviceaufzeichnung vorhanden ist
		/// </summary>
		public override bool ServiceRecordingAvailable(string subDeviceTypeId)
		{
			// subDeviceTypeId is not read, so every sub device reports that a service recording is
			// present.
			return true;
		}

		/// <summary>
		/// Gibt an ob eine Seriennummer als String vorhanden ist
		/// </summary>
		[DtmFunction("Gibt an ob eine Seriennummer als String vorhanden ist")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool SerialnumberAsciiAvailable()
		{
			return true;
		}

		/// <summary>
		/// Gibt an ob das Strukturelement ConnectionState bei Parameter ParameterizationState vorhanden ist
		/// </summary>
		[DtmFunction("Gibt an ob das Strukturelement ConnectionState bei Parameter ParameterizationState vorhanden ist")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool ConnectionStateAvailable()
		{
			return true;
		}

		/// <summary>
		/// Distanzeinheit in Sensorkennwerte/Sensor ausgewählt
		/// </summary>
		[DtmFunction("Distanzeinheit in Sensorkennwerte/Sensor ausgewählt")]
		[UsedVariables("EbUnitSel")]
		[UsedFunctions("EbNofromFbBlockNo")]
		public bool IsEbDistanceUnit(DtmMethodArgument arg)
		{
			bool retVal = false;

			// The EB number comes from EbNofromFbBlockNo, so the unit tested belongs to the EB
			// that the current FB is tied to, not to the block arg.BlockNo names directly.
			int ebNo = EbNofromFbBlockNo(arg);
			int unitVal;

			// Five unit selection values count: 44, 45, 47, 48 and 49. Value 46 and any other
			// value leave retVal false.
			switch (unitVal = arg.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueInt)
			{
				case 44:
				case 45:
				case 47:
				case 48:
				case 49:
					retVal = true;
					break;
			}
			return retVal;
		}

		/// <summary>
		/// Distanzeinheit ausgewählt
		/// </summary>
		[DtmFunction("Distanzeinheit ausgewählt")]
		[UsedVariables("FbUnitSel")]
		[UsedFunctions("")]
		public bool IsDistanceUnit(DtmMethodArgument arg)
		{
			bool retVal = false;

			int unitVal;

			// This uses the same five values as IsEbDistanceUnit but reads the FB block at
			// arg.BlockNo, so the two methods agree only when the FB and its EB carry the same
			// unit value.
			switch (unitVal = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt)
			{
				case 44:
				case 45:
				case 47:
				case 48:
				case 49:
					retVal = true;
					break;
			}
			return retVal;
		}

		/// <summary>
		/// Gibt an ob eine Echtzeituhr vorhanden ist.
		/// </summary>
		[DtmFunction("gibt an ob eine Echtzeituhr vorhanden ist")]
		[UsedVariables("")]
		[UsedFunctions("IsMet86x")]
		public override bool RealTimeClockAvailable(DtmMethodArgument arg)
		{
			// The answer depends only on IsMet86x, so a change there also changes the clock pages.
			return IsMet86x(arg);
		}

		/// <summary>
		/// Konfigurationsseite existier für diesen Device-Type
		/// </summary>
		[DtmFunction("Konfigurationsseite existiert für diesen Device-Type")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool ConfigPageVisible(DtmContext context)
		{
			// The context is not read, so the page is reported for every device type.
			return true;
		}

		
		/// <summary>
		/// Anwendung die nur einen Eingangskanal hat.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool IsOneChannel(DtmMethodArgument arg)
		{
			// No variable is read; the result is the context's IsApp flag, the same value
			// IsGenericView returns.
			return arg.Context.IsApp ;
		}


		/// <summary>
		/// Nur anzeigen bei generischer Darstellung (z.B. App oder EDD)
		/// </summary>
		[DtmFunction("Nur anzeigen bei generischer Darstellung (z.B. App oder EDD)")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool IsGenericView(DtmMethodArgument arg)
		{
			// This returns the same flag as IsOneChannel, so the two methods always agree.
			return arg.Context.IsApp;
		}


		/// <summary>
		/// Anwendung die nur einen Eingangskanal benötigt
		/// </summary>
		[DtmFunction("Anwendung die nur einen Eingangskanal benötigt")]
		[UsedVariables("FbApplicationType")]
		[UsedFunctions("")]
		public bool IsOneChannelApplication(DtmMethodArgument arg)
		{
			//Applikationen, 1 Kanal ausgewählt
            int appType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;

			// Values 0 to 6 and 8 to 10 count as one-channel applications. Value 7 is not listed,
			// and none of 128 to 136, which IsTwoChannelApplication accepts, is listed either.
			switch (appType)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 8:
				case 9:
				case 10:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Anwendung die zwei Eingangskanäle benötigt
		/// </summary>
		[DtmFunction("Anwendung die zwei Eingangskanäle benötigt")]
		[UsedVariables("FbApplicationType")]
		[UsedFunctions("")]
		public bool IsTwoChannelApplication(DtmMethodArgument arg)
		{
            // Unlike IsOneChannelApplication, this always reads FB block 1 and not arg.BlockNo, so
            // it gives the same answer on every block page.
            int appType = arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt;

			// 128 to 136 inclusive count as two-channel applications. This range does not overlap
			// the one-channel set, but a value such as 11 or 137 makes both methods return false.
			switch (appType)
			{
				case 128:
				case 129:
				case 130:
				case 131:
				case 132:
				case 133:
				case 134:
				case 135:
				case 136:
					return true;
			}
			return false;
		}

		/// <summary>
		/// 2. Anwendung kann nicht immer eingestellt werden.
		/// </summary>
		[DtmFunction("2. Anwendung kann nicht immer eingestellt werden")]
		[UsedVariables("FbApplicationType")]
		[UsedFunctions("IsTwoChannelType")]
		public bool IsApplication2Visible(DtmMethodArgument arg)
		{
			//Applikationen, 2 Kanal ausgewählt
			if (IsTwoChannelType(arg))
			{
                // This line is reached only on two-channel device types; any other DeviceType
                // returns false without reading the application type.
                int appType = arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt;

				// Every one-channel value except 0 and 7, plus every two-channel value 128 to 136,
				// shows the second application. Value 0 falls through to the false after the
				// switch, as unknown values do.
				switch (appType)
				{
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 8:
					case 9:
					case 10:
					case 128:
					case 129:
					case 130:
					case 131:
					case 132:
					case 133:
					case 134:
					case 135:
					case 136:
                        return true;
					// Value 7 is listed separately, but it gives the same false as the
					// fall-through below.
					case 7:
						return false;
				}
				return false;
			}
			else return false;
		}

		/// <summary>
		/// 2. Anwendung kann nicht immer eingestellt werden.
		/// </summary>
		[DtmFunction("2. Anwendung kann nicht immer eingestellt werden")]
		[UsedVariables("")]
		[UsedFunctions("IsApplication2Visible")]
		public bool IsApplication2NotVisible(DtmMethodArgument arg)
		{
			// This is the exact complement, so every device that is not two-channel gets true
			// here.
			return (!IsApplication2Visible(arg));
		}

        /// <summary>
        /// 2. und 3. Anwendung kann nicht immer eingestellt werden.
        /// </summary>
        [DtmFunction("2. Anwendung kann nicht immer eingestellt werden")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public bool IsMst3Available(DtmMethodArgument arg)
        {
            // This always reads FB block 1, whichever block the page belongs to.
            int appType = arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt;

            // Only 128 to 135 count. 136, which IsTwoChannelApplication accepts, gives false here;
            // for example, 135 gives true and 136 gives false.
            switch (appType)
            {
                case 128:
                case 129:
                case 130:
                case 131:
                case 132:
                case 133:
                case 134:
                case 135:
                    return true;
            }
            return false;
        }

		/// <summary>
		/// Linearisierung für die Anwendung 1 notwendig?
		/// </summary>
		[DtmFunction("Linearisierung für die Anwendung 1 notwendig?")]
		[UsedVariables("FbApplicationType")]
		[UsedFunctions("")]
		public bool IsLinearisationAvailable(DtmMethodArgument arg)
		{
			// The initial 0 is always overwritten before the switch reads it.
			int appType = 0;

			//Anwendung 1 auswählen
			int blockNo = int.Parse(arg.WizardData.BlockNo);

            // The block number comes from the wizard data string parsed on the line above, not
            // from arg.BlockNo. A non-numeric string makes int.Parse throw before any variable is
            // read.
            appType = arg.Variables.GetVariable("FbApplicationType", "FB", blockNo).ValueInt;

			// The logic is inverted: the listed types have no linearisation, and every other
			// value, including 0 and unknown values, returns true. For example, 129 gives false
			// and 128 gives true.
			switch (appType)
			{
				case 3:
				case 5:
				case 9:
				case 10:
				case 129:
				case 130:
				case 131:
				case 132:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Für die Linearisierung im Assistenten ist eine Q/h-Tabelle ausgewählt
		/// </summary>
		[DtmFunction("Für die Linearisierung im Assistenten ist eine Q/h-Tabelle ausgewählt")]
		[UsedVariables("FbLinearisationTypeSel, LinAssist_LinSelection, LinAssist_Flow_OpenChannelType")]
		[UsedFunctions("")]
		public bool IsLinearisationQhTable(DtmMethodArgument arg)
		{
			// The FB value is read at arg.BlockNo, while the two assistant values are read without
			// a block, so they are the same for every block.
			int flowLin = arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo).ValueInt;
			int linAssist = arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt;
			int openChannelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;

			// All three conditions must hold. Example: flowLin 130, linAssist 4 and
			// openChannelType 11 give true; flowLin 127 with the same assistant values gives
			// false.
			if ((flowLin >= 128) && (linAssist == 4) && (openChannelType == 11)) return true;
			else return false;
		}

        /// <summary>
        /// 1 Sensor für 2 Messstellen einer Anwendung benutzen (RÜB)
        /// </summary>
        [DtmFunction("1 Sensor für 2 Messstellen einer Anwendung benutzen (RÜB)")]
        [UsedVariables("FbApplicationType, FbSourceBlock,EbSensorAddress")]
        [UsedFunctions("")]
        public bool IsTwoChannelOneSensorApp(DtmMethodArgument arg)
        {
			// bei MET Hydro vorhanden
            int appType = arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt;

            // Only application type 136 on FB 1 can share one sensor between two points; every
            // other type goes straight to the final false.
            switch (appType)
            {
                case 136:
					// A source block value below 16 selects the comparison of the sensor addresses
					// of EB 1 and EB 2. Equal addresses mean both points use one sensor.
					if (arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt < 16)
					{
						if (arg.Variables.GetVariable("EbSensorAddress", "EB", 1).ValueInt == arg.Variables.GetVariable("EbSensorAddress", "EB", 2).ValueInt)
							return true;
					}
					else
					{
						// When the source block value is 16 or above, the two FB blocks' source
						// block numbers are compared instead; for example, 17 and 17 give true,
						// and 16 and 17 give false.
						if (arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt == arg.Variables.GetVariable("FbSourceBlock", "FB", 2).ValueInt)
							return true;
					}
					// If the values differ, control leaves the switch and the method returns
					// false.
					break;
            }
            return false;
        }


		/// <summary>
		///  RelaisAnzeige.OnTime Seiten anzeigen
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		public override bool RelaisOnTimeAvailable(DtmMethodArgument arg)
		{
			// The argument is not read, so the relay on-time pages are always offered.
			return true;
		}

		/// <summary>
		///  RelaisAnzeige.SwitchOn Seiten anzeigen
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool RelaisSwitchOnAvailable(DtmMethodArgument arg)
		{
			// The argument is not read, so the relay switch-on pages are always offered.
			return true;
		}

        /// <summary>
        /// Auswahl Relais in der Liste Signalisierung Hintergrundbeleuchtung auswählbar
        /// Funktion momentan nicht benutzt
        /// </summary>
        [DtmFunction("Auswahl Relais in der Liste Signalisierung Hintergrundbeleuchtung auswählbar (Funktion momentan nicht benutzt)")]
        [UsedVariables("MaxRelaisCount,AbType,AbSourceBlock")]
        [UsedFunctions("BlockNoFromItemNo")]
        public bool RelaySignalisationAvailable(DtmMethodArgument arg)
        {
            // MaxRelaisCount is read again on every loop test. If it is 0 or negative, the loop
            // body never runs and the method returns false.
            for (int ii = 1; ii <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; ii++)
            {
                // Relay item numbers 1 to MaxRelaisCount are turned into AB block numbers for the
                // context's DeviceTypeId, because the relay blocks are not assumed to be numbered
                // consecutively.
                int blockNo = BlockNoFromItemNo(ii, "AB", "relais", arg.Context.DeviceTypeId);

                // Relays whose AbType is 6 are skipped, whatever their source block holds.
                if (arg.Variables.GetVariable("AbType", "AB", blockNo).ValueInt != 6)
                {
                    // The method returns true at the first non-skipped relay whose source block is
                    // above 0; a source block of 0 or below does not count.
                    if (arg.Variables.GetVariable("AbSourceBlock", "AB", blockNo).ValueInt > 0)
                        return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Handelt es sich um ein Gerät MET 1
		/// </summary>
		[DtmFunction("Handelt es sich um ein 1-Kanal Gerät")]
		[UsedVariables("DeviceType")]
		[UsedFunctions("")]
		public bool IsOneChannelType(DtmMethodArgument arg)
		{
            // The method reads the same DeviceType variable that IsBlockAvailable switches on.
            int deviceType = arg.Variables.GetVariable("DeviceType").ValueInt;

			// These six values are exactly the two single-channel groups in IsBlockAvailable.
			switch(deviceType)
            {
				case 2141:
				case 2161:
				case 2341:
				case 2361:
				case 2841:
				case 2861:
					return true;
            }
			return false;
		}

		/// <summary>
		/// Handelt es sich um ein Gerät MET 2
		/// </summary>
		[DtmFunction("Handelt es sich um ein 2-Kanal Gerät")]
		[UsedVariables("DeviceType")]
		[UsedFunctions("")]
		public bool IsTwoChannelType(DtmMethodArgument arg)
		{
            // The method reads the same DeviceType variable that IsOneChannelType uses.
            int deviceType = arg.Variables.GetVariable("DeviceType").ValueInt;

			 // These six values are the two-channel groups. A DeviceType outside both lists makes
			 // both IsOneChannelType and IsTwoChannelType return false.
			 switch(deviceType)
            {
				case 2142:
				case 2162:
				case 2342:
				case 2362:
				case 2842:
				case 2862:
					return true;
            }
			return false;

		}

		/// <summary>
		/// Ist der Analogkanal vorhanden?
		/// </summary>
		[DtmFunction("MET")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool IsAnalogChannel(DtmMethodArgument arg)
		{
			
			// This compares the context's DeviceTypeId string, not the DeviceType variable. The
			// match is exact string equality, so any other text, including null, returns false.
			switch (arg.Context.DeviceTypeId)
			{
				case "162140":
				case "162340":
				case "162840":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Ist der HART-Kanal vorhanden?
		/// </summary>
        [DtmFunction("MET")]
        [UsedVariables("SubDeviceType")]
		[UsedFunctions("")]
        public bool IsHartChannel(DtmMethodArgument arg)
		{
            // This reads the SubDeviceType variable as a string, not the context id.
            // IsCommunicationHart returns this same result.
            switch (arg.Variables.GetVariable("SubDeviceType").ValueStr)
			{
                case "162160":
                case "162360":
                case "162860":
					return true;
				default:
					return false;
			}
        }


        /// <summary>
		/// Prüft ob die Diagnose/Messwert Darstellung mit generischen Seiten dargestellt wird (Lagergeräte)
		/// </summary>
		[DtmFunction("Prüft ob die Diagnose-/Messwertdarstellung mit generischen Seiten dargestellt wird (Lagergeräte)")]
		[UsedVariables("")]
		[UsedFunctions("")]
        public override bool IsDiagnosisPagesGeneric(DtmMethodArgument arg)
		{
			return true;
		}



		/// <summary>
		/// MET 4..20/HART Eingang
		/// </summary>
		[DtmFunction("MET 4..20/HART Eingang")]
		[UsedVariables("FbSourceBlock")]
		[UsedFunctions("")]
		public bool IsCurrentInput(DtmMethodArgument arg)
		{
            // arg.BlockNo is treated as an item number and mapped to an FB block number through
            // BlockNoFromItemNo with an empty item kind.
            int appBlockNo = BlockNoFromItemNo(arg.BlockNo, "FB", "", arg.Context.DeviceTypeId);
            // The local appType holds the FbSourceBlock value of the mapped block, not an
            // application type. Per the comment below, only 16 or 17 give true.
            int appType = arg.Variables.GetVariable("FbSourceBlock", "FB", appBlockNo).ValueInt;
            // 16 = analoger Eingang, 17 = Hart-Eingang
            if (appType == 16 || appType == 17) return true;
            else return false;
		}

		/// <summary>
		/// Auswahl der Berechnung 1-2 oder 2-1
		/// </summary>
		[DtmFunction("Auswahl der Berechnung 1-2 oder 2-1")]
		[UsedVariables("FbDifferenceOrder")]
		[UsedFunctions("")]
		public string InputDifferenceSelection(DtmMethodArgument arg)
		{
			// The stored string is returned unchanged; no check is made on its content.
			return arg.Variables.GetVariable("FbDifferenceOrder", "FB", arg.BlockNo).ValueStr;
		}


		/// <summary>
		/// MET 4..20/HART Eingang
		/// </summary>
		[DtmFunction("MET 4..20/HART Eingang")]
		[UsedVariables("")]
		[UsedFunctions("IsCurrentInput")]
		public bool IsHartInput(DtmMethodArgument arg)
		{
			// This is a plain negation, so any source block other than 16 or 17, including 0, is
			// reported as a HART input.
			return (!IsCurrentInput(arg));
		}

		/// <summary>
		/// Geräte mit HART-Eingang
		/// </summary>
		[DtmFunction("Geräte mit HART-Eingang")]
		[UsedVariables("")]
		[UsedFunctions("IsHartChannel")]
		public override bool IsCommunicationHart(DtmMethodArgument arg)
		{
			// The result depends only on the SubDeviceType string tested in IsHartChannel.
			return IsHartChannel(arg);
		}

		/// <summary>
		/// Ist bei Anwendung 2 deaktiviert
		/// </summary>
		[DtmFunction("Ist bei Anwendung 2 deaktiviert?")]
		[UsedVariables("FbApplicationType")]
		[UsedFunctions("")]
		public bool IsApp2Deactivated(DtmMethodArgument arg)
		{
            // This always looks at FB block 2; an application type of 0 there means deactivated.
            if (arg.Variables.GetVariable("FbApplicationType", "FB", 2).ValueInt == 0) return true;
            else return false;
		}

      
		/// <summary>
		///  Ist das Fb eine Differenzmessung
		/// </summary>
		[DtmFunction("FB ist Differenzmessung")]
		[UsedVariables("FbType")]
		[UsedFunctions("")]
		public override bool IsFbDifference(DtmMethodArgument arg)
		{
			// The FbType is read at the block of the current page.
			InstanceVariable iV = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);

			// If GetVariable yields null, the method returns false instead of reading ValueInt.
			if (iV != null)
			{
                // Only FbType 7 counts as a difference measurement.
                return iV.ValueInt == 7;
			}

			return false;
		}

		/// <summary>
		///  Mögliche Funktionen für Einstellung der Bezugsgröße auswählen
		/// </summary>
		[DtmFunction("Berechnung MST3 auf Seite Eingangsgröße sichtbar")]
		[UsedVariables("FbType")]
		[UsedFunctions("")]
		public bool IsFbValueSelVisible(DtmMethodArgument arg)
		{
            // visible stays false when the variable is missing.
            bool visible = false;

            // The FbType is read at arg.BlockNo, the same variable IsFbDifference tests.
            InstanceVariable iV = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);

            if (iV != null)
            {
                // FbType 7, 9 or 10 shows the selection, so every difference block (type 7) also
                // passes here.
                if (iV.ValueInt == 9 || iV.ValueInt == 10 || iV.ValueInt == 7)
                    visible = true;
                else
                    visible = false;
            }
            return visible;
		}


		/// <summary>
		/// Ist bei Anwendung 1 Pumpstation ausgewählt, dann kann nur noch Universell u. deaktiviert ausgewählt werden.
		/// </summary>
		[DtmFunction("Ist bei Anwendung 1 Pumpstation ausgewählt, dann kann nur noch Universell u. deaktiviert ausgewählt werden")]
		[UsedVariables("FbApplicationType")]
		[UsedFunctions("")]
		public bool IsNotApp1PumpStation(DtmMethodArgument arg)
		{
			// This always reads FB block 1. Value 10, also a one-channel type in
			// IsOneChannelApplication, hides the other choices.
			if (arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt == 10) return false;
			else return true;
		}

		/// <summary>
		/// Gehört das Relais zu einer Pumpenstuerung?
		/// </summary>
		[DtmFunction("Gehört das Relais zu einer Pumpensteuerung?")]
		[UsedVariables("AbRelaisModeSel")]
		[UsedFunctions("")]
		public bool IsRelayPumpControl(DtmMethodArgument arg, int abNo)
		{
			// The caller picks the AB block number; RelayPumpControlVisible passes the current
			// page's block.
			InstanceVariable iV = arg.Variables.GetVariable("AbRelaisModeSel", "AB", abNo);

			if (iV != null)
			{
				// Relay modes 14 to 17 inclusive belong to a pump control; a missing variable
				// gives false.
				if (iV.ValueInt == 14 ||
						iV.ValueInt == 15 ||
						iV.ValueInt == 16 ||
                        iV.ValueInt == 17)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gehört das Relais zu einer Pumpenstuerung?
		/// </summary>
		[DtmFunction("Gehört das Relais zu einer Pumpensteuerung?")]
		[UsedVariables("")]
		[UsedFunctions("IsRelayPumpControl")]
		public bool RelayPumpControlVisible(DtmMethodArgument arg)
		{
			// This applies the pump control test to the block of the page being shown.
			return IsRelayPumpControl(arg, arg.BlockNo);
		}

		/// <summary>
		/// Seite Schaltpunkte anzeigen
		/// </summary>
		[DtmFunction("Seite Schaltpunkte anzeigen")]
		[UsedVariables("AbRelaisModeSel")]
		[UsedFunctions("")]
		public bool RelaySwitchingPointVisible(DtmMethodArgument arg)
		{
			// The relay mode is read at the current AB block.
			InstanceVariable iV = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);

			if (iV != null)
			{
				// Modes 5, 6, 12 and 13 hide the switching points. A missing variable shows them,
				// the opposite default to IsRelayPumpControl.
				if (iV.ValueInt == 12 ||
						iV.ValueInt == 13 ||
						iV.ValueInt == 6 ||
						iV.ValueInt == 5)
				{
					return false;
				}
			}
			return true;
		}

        /// <summary>
        /// Die Bezugsgröße soll bei Betriebsart Tendenz steigend/fallend auf der Seite Relais x angezeigt werden.
        /// </summary>
        [DtmFunction("Die Bezugsgröße soll bei Betriebsart Tendenz steigend/fallend auf der Seite Relais x angezeigt werden")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public bool OutputsRelayAbValueSelVisible(DtmMethodArgument arg)
        {
            // The relay mode is read at the current AB block, the same variable
            // RelaySwitchingPointVisible tests.
            InstanceVariable iV = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);

            if (iV != null)
            {
                // For modes 5 and 6 this gives true while RelaySwitchingPointVisible gives false.
                // For modes 12 and 13 both give false.
                if (iV.ValueInt == 6 ||
                        iV.ValueInt == 5)
                {
                    return true;
                }
            }
            return false;
        }

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool PumpWeatherAllowed(DtmMethodArgument arg)
		{
			// This always returns true, so the PumpWeatherAllowed gate in the two methods below
			// never stops them.
			return true;
		}

        /// <summary>
        /// Seiten Pump weather anzeigen
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsAbPumpWeather(DtmMethodArgument arg)
        {

            // The gate is passed on every call, since PumpWeatherAllowed returns true.
            if (PumpWeatherAllowed(arg))
            {
                // A relay with AbType 6 returns false without scanning the other relays.
                if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt != 6)
                {
                    // This is the mode of the relay whose page is shown; the scan below looks for
                    // relays with the same mode.
                    int my_ElementA = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;

                    // ii holds MaxRelaisCount, read once when the loop starts, and jj counts the
                    // relay items from 1 to ii.
                    for (int ii = arg.Variables.GetVariable("MaxRelaisCount").ValueInt, jj = 1; jj <= ii; jj++)
                    {
                        int blockNo = BlockNoFromItemNo(jj, "AB", "relais", arg.Context.DeviceTypeId);
                        // Each relay item is mapped to its AB block before its mode is read; a
                        // missing mode variable skips that relay.
                        InstanceVariable iV = arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo);

                        if (iV != null)
                        {
                            // A relay matches only if its mode is 15 or 17 and equals the current
                            // relay's mode, so a current mode of 14 never matches. The current
                            // relay is scanned too. Example: the current mode is 15 and relay 3
                            // has mode 15, so the active flag of relay 3 is checked.
                            if ((arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt == 15 ||
                            arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt == 17) &&
                                arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt == my_ElementA)
                            {
                                // The method returns true at the first matching relay whose
                                // AbPumpWeatherActive is 1.
                                if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockNo).ValueInt == 1)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }


		/// <summary>
		///  Seiten Pump weather anzeigen
		/// </summary>
		[DtmFunction("Prüft ob Schönwetterpumpe eingeschaltet ist")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool IsAbPumpWeatherGroup(DtmMethodArgument arg)
		{
			// As in IsAbPumpWeather, the gate is passed on every call, because PumpWeatherAllowed
			// returns true.
			if (!PumpWeatherAllowed(arg)) return false;

			// This is the mode of the current relay, used as the value other relays must match.
			int my_ElementA = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;

			// Unlike IsAbPumpWeather, this scans a fixed four relay items instead of
			// MaxRelaisCount, and it does not check AbType.
			int maxPumpCount = 4;
			for (int ii = 1; ii <= maxPumpCount; ii++)
			{
				int blockNo = BlockNoFromItemNo(ii, "AB", "relais", arg.Context.DeviceTypeId);
				// Here the null test is made on AbPumpWeatherActive, so relays without that
				// variable are skipped.
				InstanceVariable iV = arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockNo);
				if (iV == null) continue;

				// The match rule is the same as in IsAbPumpWeather: mode 15 or 17 and equal to the
				// current relay's mode.
				if ((arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt == 15 ||
					arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt == 17)
					&&
					arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt == my_ElementA)
				{
					// The method returns true at the first matching relay whose
					// AbPumpWeatherActive is 1; otherwise it goes on to the next item.
					if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockNo).ValueInt == 1)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Pumpstation als zweite Anwendung sichtbar?
		/// </summary>
		[DtmFunction("Pumpstation als zweite Anwendung sichtbar?")]
		[UsedVariables("DeviceType")]
		[UsedFunctions("")]
		public bool PumpstationListVisible(DtmMethodArgument arg)
		{
			// Only DeviceType 2862 offers the pump station list.
			return arg.Variables.GetVariable("DeviceType").ValueInt == 2862;
		}

		/// <summary>
		///  2. Anzeige sichtbar
		/// </summary>
		[DtmFunction("2. Anzeige sichtbar")]
		[UsedVariables("DisplayViews")]
		[UsedFunctions("")]
        public bool DisplayView2Visible(DtmMethodArgument arg)
        {
            // A DisplayViews value of 2 or more enables view 2.
            return arg.Variables.GetVariable("DisplayViews").ValueInt >= 2;
        }

        /// <summary>
		///  3. Anzeige sichtbar
		/// </summary>
        [DtmFunction("3. Anzeige sichtbar")]
        [UsedVariables("DisplayViews")]
        [UsedFunctions("")]
        public bool DisplayView3Visible(DtmMethodArgument arg)
        {
            // A DisplayViews value of 3 or more enables view 3.
            return arg.Variables.GetVariable("DisplayViews").ValueInt >= 3;
        }

		/// <summary>
		///  erster Anzeigewert im Messwert-Bild 1 
		/// </summary>
		[DtmFunction("Anzeige Messwertbild 1, Anzeigewert 2 sichtbar")]
		[UsedVariables("DisplayView1MeasCount")]
		[UsedFunctions("")]
		public bool DisplayView12Visible(DtmMethodArgument arg)
		{
			// Value 2 of view 1 shows when the count is 2 or more; view 1 itself is not gated.
			return arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt >= 2;
		}

		/// <summary>
		///  zweiter Anzeigewert im Messwert-Bild 1 
		/// </summary>
		[DtmFunction("Anzeige Messwertbild 1, Anzeigewert 3 sichtbar")]
		[UsedVariables("DisplayView1MeasCount")]
		[UsedFunctions("")]
		public bool DisplayView13Visible(DtmMethodArgument arg)
		{
			// Value 3 of view 1 needs a count of 3 or more.
			return arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt >= 3;
		}

		/// <summary>
		///  erster Anzeigewert im Messwert-Bild 2
		/// </summary>
		[DtmFunction("Anzeige Messwertbild 2, Anzeigewert 1 sichtbar")]
		[UsedVariables("DisplayView2MeasCount")]
		[UsedFunctions("DisplayView2Visible")]
		public bool DisplayView21Visible(DtmMethodArgument arg)
		{
			// Both view 2 being enabled and the count are needed. For example, DisplayViews 1 with
			// DisplayView2MeasCount 3 gives false, because the && stops at the first test.
			return DisplayView2Visible(arg) && arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt >= 1;
		}

		/// <summary>
		///  zweiter Anzeigewert im Messwert-Bild 2 
		/// </summary>
		[DtmFunction("Anzeige Messwertbild 2, Anzeigewert 2 sichtbar")]
		[UsedVariables("DisplayView2MeasCount")]
		[UsedFunctions("DisplayView2Visible")]
		public bool DisplayView22Visible(DtmMethodArgument arg)
		{
			// Example: DisplayViews 2 with a count of 2 gives true.
			return DisplayView2Visible(arg) && arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt >= 2;
		}

		/// <summary>
		///  dritter Anzeigewert im Messwert-Bild 2
		/// </summary>
		[DtmFunction("Anzeige Messwertbild 2, Anzeigewert 3 sichtbar")]
		[UsedVariables("DisplayView2MeasCount")]
		[UsedFunctions("DisplayView2Visible")]
		public bool DisplayView23Visible(DtmMethodArgument arg)
		{
			// Example: DisplayViews 2 with a count of 2 gives false, because the count must reach
			// 3.
			return DisplayView2Visible(arg) && arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt >= 3;
		}

		/// <summary>
		///  erster Anzeigewert im Messwert-Bild 3 
		/// </summary>
		[DtmFunction("Anzeige Messwertbild 3, Anzeigewert 1 sichtbar")]
		[UsedVariables("DisplayView3MeasCount")]
		[UsedFunctions("DisplayView3Visible")]
		public bool DisplayView31Visible(DtmMethodArgument arg)
		{
			// Example: DisplayViews 3 with DisplayView3MeasCount 2 makes values 1 and 2 of view 3
			// visible and value 3 hidden.
			return DisplayView3Visible(arg) && arg.Variables.GetVariable("DisplayView3MeasCount").ValueInt >= 1;
		}

		/// <summary>
		///  zweiter Anzeigewert im Messwert-Bild 3 
		/// </summary>
		[DtmFunction("Anzeige Messwertbild 3, Anzeigewert 2 sichtbar")]
		[UsedVariables("DisplayView3MeasCount")]
		[UsedFunctions("DisplayView3Visible")]
		public bool DisplayView32Visible(DtmMethodArgument arg)
		{
			// Value 2 of view 3 needs DisplayViews of 3 or more and a count of at least 2.
			return DisplayView3Visible(arg) && arg.Variables.GetVariable("DisplayView3MeasCount").ValueInt >= 2;
		}

		/// <summary>
		///  dritter Anzeigewert im Messwert-Bild 3
		/// </summary>
		[DtmFunction("Anzeige Messwertbild 3, Anzeigewert 3 sichtbar")]
		[UsedVariables("DisplayView3MeasCount")]
		[UsedFunctions("DisplayView3Visible")]
		public bool DisplayView33Visible(DtmMethodArgument arg)
		{
			// Value 3 of view 3 needs DisplayViews of 3 or more and a count of at least 3.
			return DisplayView3Visible(arg) && arg.Variables.GetVariable("DisplayView3MeasCount").ValueInt >= 3;
		}

		/// <summary>
		///  Bargraph im ersten Anzeigewert im Messwert-Bild 1 
		/// </summary>
		[DtmFunction("Anzeige Messwertbild 1, Auswahl Bargraph sichtbar")]
		[UsedVariables("DisplayView1MeasCount")]
		[UsedFunctions("")]
		public bool DisplayView11BarGraphVisible(DtmMethodArgument arg)
		{
			// The bargraph choice shows only when exactly one value is displayed; a count of 2 or
			// 0 hides it.
			return (arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt == 1);
		}

		/// <summary>
		///  Bargraph im ersten Anzeigewert im Messwert-Bild 2 
		/// </summary>
		[DtmFunction("Anzeige Messwertbild 2, Auswahl Bargraph sichtbar")]
		[UsedVariables("DisplayView2MeasCount")]
		[UsedFunctions("")]
		public bool DisplayView21BarGraphVisible(DtmMethodArgument arg)
		{
			// Unlike DisplayView21Visible, this does not check DisplayView2Visible, so the choice
			// follows the count alone.
			return (arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt == 1);
		}

		/// <summary>
		///  Bargraph im ersten Anzeigewert im Messwert-Bild 3 
		/// </summary>
		[DtmFunction("Anzeige Messwertbild 3, Auswahl Bargraph sichtbar")]
		[UsedVariables("DisplayView3MeasCount")]
		[UsedFunctions("")]
		public bool DisplayView31BarGraphVisible(DtmMethodArgument arg)
		{
			// Unlike DisplayView31Visible, this does not check DisplayView3Visible, so the choice
			// follows the count alone.
			return (arg.Variables.GetVariable("DisplayView3MeasCount").ValueInt == 1);
		}

		/// <summary>
		///  Sichtbarkeit der Seite Bedienung sperren/freigeben
		/// </summary>
		[DtmFunction("Sichtbarkeit der Seite Bedienung sperren/freigeben")]
		[UsedVariables("AccessProtection_ActiveMode_Mode")]
		[UsedFunctions("")]
		public bool AccessProtectionActiveVisible(DtmMethodArgument arg)
		{
			// Only mode 1 shows the lock/unlock page.
			return arg.Variables.GetVariable("AccessProtection_ActiveMode_Mode").ValueInt == 1;
		}

		/// <summary>
		///  Zeigt an ob AbValueSel sichtbar ist
		/// </summary>
		[DtmFunction("Zeigt an ob AbValueSel sichtbar ist")]
		[UsedVariables("AbType")]
		[UsedFunctions("")]
		public override bool AbValueSelVisible(DtmMethodArgument arg)
		{
            int abType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;

			// AbType 1, 3, 8, 10 or 13 shows the value selection; any other type hides it.
			switch (abType)
			{
				case 1:
				case 3:
				case 8:
				case 10:
				case 13:
					return true;
			}
			return false;
		}

		/// <summary>
		///  Bandbreite für Schaltpunkte ist nur bei bestimmten Betriebsarten sichtbar.
		/// </summary>
		[DtmFunction("Bandbreite für Schaltpunkte ist nur bei bestimmten Betriebsarten sichtbar")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool AbBandWidthVisible(DtmMethodArgument arg)
		{
			// The argument is not read, so the bandwidth is visible for every relay mode.
			return true;

		}

		/// <summary>
		/// Seite Abgleicheinheit im Assistenten anzeigen?
		/// </summary>
		[DtmFunction("Seite Abgleicheinheit im Assistenten anzeigen?")]
		[UsedVariables("FbSensorType")]
		[UsedFunctions("")]
		public bool AdjustmentUnitPageVisible(DtmMethodArgument arg)
		{
            // FB 1 application type 128 in assistant mode hides the page before the sensor type is
            // looked at.
            int appType = arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt;

            if (appType == 128 &&
                arg.AssistantMode)
            {

                return false;
            }

			// Only sensor types 1 and 2 on the current FB can show the page; every other type
			// falls through to false.
			if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 1 ||
					arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 2)
			{
				// The EB is found from the current FB, as in IsEbDistanceUnit.
				int ebNo = EbNofromFbBlockNo(arg);
				// Only membership matters, not the order; these ten unit values allow the page.
				int[] validUnits = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };

				UnitList uList = new UnitList(2);				

				for (int j = 0; j < validUnits.Length; j++)
				{
					// EbUnitSel is read again for each array entry, and the method returns at the
					// first match. For example, 237 gives true and 3 gives false.
					if (arg.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueInt == validUnits[j])
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Seiten für 2-Kanal Anwendungen sichtbar
		/// </summary>
		[DtmFunction("Seiten für 2-Kanal Anwendungen sichtbar")]
		[UsedVariables("FbSensorType")]
		[UsedFunctions("")]
		public bool PageCh2Visible(DtmMethodArgument arg)
		{
            // The application type is read at the current FB block.
            int appType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;

			// Only 129 and 136 show these pages.
			switch (appType)
			{
                case 129:
				case 136:
							return true;
			}
			return false;
		}
		
		/// <summary>
		/// Seiten für 2-Kanal Anwendungen mit kompletten Messstellenabfolge sichtbar
		/// </summary>
		[DtmFunction("Seiten für 2-Kanal Anwendungen mit kompletten Messstellenabfolge sichtbar")]
		[UsedVariables("FbSensorType")]
		[UsedFunctions("")]
		public bool PageCh2CalcVisible(DtmMethodArgument arg)
		{
            // The application type is read at the current FB block.
            int appType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;

			// 130 to 132 inclusive show these pages; 129 shows the pages of PageCh2Visible but not
			// these.
			switch (appType)
			{
				case 130:
				case 131:
				case 132:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Seite Eingang nur bei Messstelle 1 u. Messstelle 2 sichtbar sein
		/// </summary>
		[DtmFunction("Seite Eingang nur bei Messstelle 1 u. Messstelle 2 sichtbar")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool InputSelectionVisible(DtmMethodArgument arg)
		{
			bool retVal = false;

			// Only blocks 1 and 2 start out visible.
			retVal = ((arg.BlockNo == 1) || (arg.BlockNo == 2));

			// generisch
			if (!IsTwoChannelType(arg) && !IsMet86x(arg)) retVal = false;

			// The line above clears the result unless the device is two-channel or IsMet86x holds.
			// For example, block 2 on a single-channel device that is not MET 86x gives false.
			return retVal;
		}
	}
}
