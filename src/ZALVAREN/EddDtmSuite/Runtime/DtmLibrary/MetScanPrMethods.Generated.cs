/*
 * Implements device-specific callbacks that a DTM runtime calls around reading and editing device
 * parameters. They include post-read and post-edit hooks that keep linked instance variables
 * consistent, predicates that drive visibility and enablement, and builders for reset selections,
 * reset XML, status icons and status texts. Every method works on the shared variable store in
 * DtmMethodArgument.Variables, addressing per-block variables by group name and block number, with
 * item numbers mapped to block numbers through BlockNoFromItemNo. Many branches are gated by
 * IsCompatibleVersion with a letter code, so behaviour depends on firmware level. Predicates build
 * on each other; for example, MailAccountVisible combines IsEthernetCommunication with IsPPP,
 * which ORs the dial-in and dial-out checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using	ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using	ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class MetScanPrMethods : DtmMethodsBase
	{
		#region Methodes

		/// <summary>
		/// Post-read hook that derives the AbPumpSwitchingForce flag from the stored time for every
		/// relay item, so the flag always mirrors the time that was read.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("AbPumpSwitchingForceTime,AbPumpSwitchingForce")] 
		[UsedFunctions("")] 
		public void PostReadAbPumpSwitchingForceTime(DtmMethodArgument arg)
		{
			if (IsCompatibleVersion("S", arg.Variables))
			{
				// Loops over item numbers 1..MaxRelaisCount and maps each to its block number,
				// because item and block numbering differ per device type.
				for (int blockNo1 = 1; blockNo1 <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; blockNo1++)
				{
					int blockNo2 = BlockNoFromItemNo(blockNo1,"AB","relais",arg.Context.DeviceTypeId);
					 // Blocks that lack the time variable are skipped and their flag is left
					 // untouched.
					 InstanceVariable rsvVariable=arg.Variables.GetVariable("AbPumpSwitchingForceTime","AB",blockNo2);
					if(rsvVariable!=null)
					{
						// Any nonzero time gives flag 1, e.g. 3600 gives 1 and 0 gives 0; negative
						// or fractional values also count as nonzero.
						if(rsvVariable.ValueDbl!=0)
							arg.Variables.GetVariable("AbPumpSwitchingForce","AB",blockNo2).ValueInt=1;
						else
							arg.Variables.GetVariable("AbPumpSwitchingForce","AB",blockNo2).ValueInt=0;
						// The validModified status makes the derived flag count as changed,
						// although no user edited it.
						arg.Variables.GetVariable("AbPumpSwitchingForce","AB",blockNo2).Status=InstanceVariables.InstanceDataStatusTypes.validModified;
					}
				}
			}
		}

		/// <summary>
		/// Post-read hook for relay blocks whose local mode selection is 14 to 17: a stored
		/// operation mode of exactly "0" is replaced by "255". Other modes, and other values in
		/// these modes, are left unchanged.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("AbRelaisModeLocalSel,AbRelaisOperationMode")] 
		[UsedFunctions("")] 
		public void PostReadAbRelaisOperationMode(DtmMethodArgument arg)
		{
			if (IsCompatibleVersion("V", arg.Variables))
			{
				for (int blockNo1 = 1; blockNo1 <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; blockNo1++)
				{
					int blockNo2 = BlockNoFromItemNo(blockNo1,"AB","relais",arg.Context.DeviceTypeId);
					int test = arg.Variables.GetVariable("AbRelaisModeLocalSel","AB",blockNo2).ValueInt;
					switch (test)
					{
						case 14:
						case 15:
						case 16:
						case 17:
							// The comparison is an exact string match, so values such as " 0" or
							// "00" are not rewritten.
							if (arg.Variables.GetVariable("AbRelaisOperationMode","AB",blockNo2).ValueStr=="0")
							{
								arg.Variables.GetVariable("AbRelaisOperationMode","AB",blockNo2).ValueStr="255";
								arg.Variables.GetVariable("AbRelaisOperationMode","AB",blockNo2).Status=InstanceVariables.InstanceDataStatusTypes.validModified;
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Counterpart of PostReadAbPumpSwitchingForceTime. Switching the flag off writes time 0,
		/// and switching it on writes 3600, which a later read maps back to flag 1.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("AbPumpSwitchingForceTime,AbPumpSwitchingForce")] 
		[UsedFunctions("")]
		public virtual void PostEditAbPumpSwitchingForce(DtmMethodArgument arg)
		{
			if (IsCompatibleVersion("S", arg.Variables))
			{
				// Only blocks 8 to 11 inclusive are handled; edits in any other block change
				// nothing.
				if (8 <= arg.BlockNo && arg.BlockNo <= 11)
				{
					InstanceVariable rsvVariable=arg.Variables.GetVariable("AbPumpSwitchingForce","AB",arg.BlockNo);
					if(rsvVariable!=null)
					{
						if(rsvVariable.ValueInt==0)
						{
							arg.Variables.GetVariable("AbPumpSwitchingForceTime","AB",arg.BlockNo).ValueInt=0;
							arg.Variables.GetVariable("AbPumpSwitchingForceTime","AB",arg.BlockNo).SetOfflineChanged();
						}
						else
						{   
							arg.Variables.GetVariable("AbPumpSwitchingForceTime","AB",arg.BlockNo).ValueInt=3600;
							arg.Variables.GetVariable("AbPumpSwitchingForceTime","AB",arg.BlockNo).SetOfflineChanged();
						}
					}
				}
			}
		}

		/// <summary>
		/// Post-edit hook that rewrites the password in place, replacing the stored string with the
		/// transformed characters.
		/// </summary>
		[DtmFunction("Das Webserver-Kennwort muss vor dem Download chiffriert werden")]
		[UsedVariables("WebServerPassword")] 
		[UsedFunctions("")] 
		public void PostEditWebserverPassword(DtmMethodArgument arg)
		{
			InstanceVariable rsvWebServerPassword = arg.Variables.GetVariable("WebServerPassword");
			if (rsvWebServerPassword != null)
			{
				string pw = rsvWebServerPassword.ValueStr;
				// The result buffer is sized from the string length; for an empty password the
				// loop is skipped and an empty string is written back.
				char[] ergebnis = new char[pw.Length];
				int i = 0;
				if (pw != "")
				{
					#region Mischung
					byte[] mischung = new byte[14] {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
					#endregion
					byte[] pw2 = ByteArray.AsciiToByteArray(pw);
					int count = 0;
					

					// Each byte is XORed with the mask byte at count, and count wraps to 0 after
					// the last mask index, so the mask repeats; byte 15 pairs with mask index 0
					// again.
					while (pw2.Length > i )
					{
						byte b_pw2 = (byte)(pw2[i]^mischung[count]);
						// Each resulting byte becomes one char, so the written string holds one
						// character per converted byte.
						ergebnis[i] = (char)(b_pw2);
						i++;
						count++;
						if (count == mischung.Length) count = 0;
					}
				}
				rsvWebServerPassword.ValueStr = new string(ergebnis);
			}
		}

		[DtmFunction("Text 'Stunden' als Unit anzeigen")]
		[UsedVariables("")] 
		[UsedFunctions("")]
		public string UnitHourString(DtmMethodArgument arg)
		{
			return arg.Dictionary.Text("6434");
		}

		[DtmFunction("Text 'Minuten' als Unit anzeigen")]
		[UsedVariables("")] 
		[UsedFunctions("")]
		public string UnitMinutesString(DtmMethodArgument arg)
		{
			return arg.Dictionary.Text("30116");
		}

		/// <summary>
		/// Returns whether the current FB block's FbScalingUnitSel is listed in a table of
		/// selection values. Firmware compatible with "O" uses the longer table.
		/// </summary>
		[DtmFunction("Durchflusseinheit als Skalierungseinheit ausgewählt?")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool IsScalingUnitFlow(DtmMethodArgument arg)
		{
			bool res = false;
			// This one-element array is always replaced in one of the two branches below.
			int[] checkTable= new int[1];
			if (IsCompatibleVersion("O", arg.Variables))
			{
				checkTable = new int[] {24, 17, 138, 25, 28, 131, 19, 29, 80, 81, 82, 83, 22, 16, 136, 235, 23, 26, 15, 130, 27, 132, 133, 134, 135, 137, 18, 30, 31, 70, 71, 72, 73, 74, 75, 76, 84, 85, 86, 87, 88, 77, 78, 79};
			}
			else
			{
				checkTable = new int[] {24, 17, 138, 28, 131, 19, 80, 81, 82, 22, 16, 136, 26, 15, 130, 73, 74, 75};
			}
			// The loop does not stop at the first match; the result is true if any entry matches.
			// For example, 24 matches in both tables, while 25 matches only on "O" firmware.
			for (int i = 0; i < checkTable.Length; i++)
			{
				if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt == checkTable[i]) res = true;
			}
			return res;
		}   
		
		/// <summary>
		/// True only when PumpWeatherAllowed holds, the current block has AbRelaisModeSel, and one
		/// of the first four relay items has mode 15 or 17 equal to the current block's mode with
		/// AbPumpWeatherActive 1. Example: current mode 15 and relay item 2 in mode 15 with weather
		/// active gives true; current mode 16 always gives false.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")] 
		[UsedFunctions("")]
		public virtual bool IsAbPumpWeather(DtmMethodArgument arg)
		{
			if (PumpWeatherAllowed(arg))
			{
				if (arg.Variables.Exists("AbRelaisModeSel","AB",arg.BlockNo))
				{
					int rsvAbRelaisModeSel = arg.Variables.GetVariable("AbRelaisModeSel","AB",arg.BlockNo).ValueInt;
					// The loop is fixed to four items rather than MaxRelaisCount.
					for (int blockNo1 = 1; blockNo1 <= 4; blockNo1++)
					{
						int bn = BlockNoFromItemNo(blockNo1,"AB","relais",arg.Context.DeviceTypeId);
						if ((arg.Variables.GetVariable("AbRelaisModeSel","AB",bn).ValueInt == 15 || arg.Variables.GetVariable("AbRelaisModeSel","AB",bn).ValueInt == 17) && arg.Variables.GetVariable("AbRelaisModeSel","AB",bn).ValueInt == rsvAbRelaisModeSel)
						{
							if (arg.Variables.GetVariable("AbPumpWeatherActive","AB", bn).ValueInt == 1)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Decodes a reset code produced by ResetAuswahl into a reset XML element, using numeric
		/// ranges checked from highest to lowest.
		/// </summary>
		public override string ResetInformationXml(string resetType, ZALVAREN.EddDtmSuite.Runtime.DtmContext context)
		{
			// int.Parse throws for non-numeric or out-of-range text.
			int v = int.Parse(resetType);
			// Codes above 10000 carry the block number as an offset: 10001 gives blockNr 1,
			// blockSel 2, and id 4, or 18 for device type "160662".
			if (v > 10000)
			{
				if (context.DeviceTypeId == "160662") { // VEGABAR 62
					return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"2\"/>", 4 + 14, v - 10000);
				} else {
					return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"2\"/>", 4, v - 10000);
				}
			}
			else if (v >= 2100) 
			{
				// Codes from 2100 up give id 21 with blockNr v-2100, e.g. 2103 gives blockNr 3.
				return string.Format("<reset id=\"21\" blockNr=\"{0}\" blockSel=\"3\"/>", v - 2100);
			}
			else if (v >= 2005) return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"3\"/>", 2005, v - 2005);
			else if (v >= 2004) return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"3\"/>", 2004, v - 2004);
			else if (v >= 2003) return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"3\"/>", 2003, v - 2003);
			else if (v >= 2002) return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"3\"/>", 2002, v - 2002);
			else if (v >= 2001) return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"3\"/>", 2001, v - 2001);
			else if (v >= 2000) return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"3\"/>", 2000, v - 2000);
			else if (v >= 1500) return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"3\"/>", 1500, v - 1500);
			else return string.Format("<reset id=\"{0}\" blockNr=\"1\" blockSel=\"0\"/>", resetType);
		}
		
		/// <summary>
		/// Builds the reset choices for the current device type; the item values are the codes that
		/// ResetInformationXml decodes.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		public virtual SelectionList ResetAuswahl(DtmMethodArgument arg)
		{
			SelectionList ausgabe = new SelectionList();
			switch (arg.Context.DeviceTypeId)
			{
				case "160391":
				case "161391":
					ausgabe.Items.Add(new SelctionListItem(1,arg.Dictionary.Text("anton_sId_239"))); // Kein Reset 
					ausgabe.Items.Add(new SelctionListItem(10001,arg.Dictionary.Text("karl_sId_262",""))); // Manometerstart
					// One entry per AB block with active pump monitoring, valued 2100 + block
					// number and labelled with the item number shown to the user.
					for (int blockNo1= 1; blockNo1 <= arg.Variables.GetVariable("MaxAbCount").ValueInt; blockNo1++)
					{
						InstanceVariable isActive = arg.Variables.GetVariable("AbPumpMonitoringActive","AB",blockNo1);
						// Blocks without the monitoring variable are skipped.
						if (isActive != null)
						{
							if (isActive.ValueInt == 1)
							{
								int itemNo = ItemNoFromBlockNo(blockNo1,"AB",arg.Context.DeviceTypeId);
								ausgabe.Items.Add(new SelctionListItem(blockNo1 + 2100, arg.Dictionary.Text("karl_sId_263", itemNo.ToString()))); // ClearAbnutzungHydrostatArray
							}
						}
					}
					break;
				case "160624":
					ausgabe.Items.Add(new SelctionListItem(1,arg.Dictionary.Text("anton_sId_239"))); // Kein Reset 
					ausgabe.Items.Add(new SelctionListItem(10001,arg.Dictionary.Text("karl_sId_262",""))); // Manometerstart
					break;
				case "160625":
				case "160693":
				case "160662":
					ausgabe.Items.Add(new SelctionListItem(1,arg.Dictionary.Text("anton_sId_239"))); // Kein Reset 
					for (int blockNo1= 1; blockNo1 <= arg.Variables.GetVariable("MaxMstCount").ValueInt; blockNo1++)
					{
						// A fresh argument per block lets IsMstActive evaluate that block number
						// instead of the caller's.
						DtmMethodArgument bpArg = new DtmMethodArgument(arg.Variables,arg.Context,arg.Dictionary, blockNo1);
						if (IsMstActive(bpArg))
						{
							// Values 10000 + block number fall into the above-10000 branch of
							// ResetInformationXml.
							ausgabe.Items.Add(new SelctionListItem(blockNo1 + 10000, arg.Dictionary.Text("karl_sId_262", blockNo1.ToString())));
						}
					}
					break;
				case "160761":   //VEGAWELL 61
				case "160762":   //VEGAWELL 62    
					ausgabe.Items.Add(new SelctionListItem(1,arg.Dictionary.Text("anton_sId_239"))); // Kein Reset 
					ausgabe.Items.Add(new SelctionListItem(23,arg.Dictionary.Text("karl_sId_419"))); // Zweileiterbetrieb
					break;
				case "160770": // MiniCer
					ausgabe.Items.Add(new SelctionListItem(1,arg.Dictionary.Text("anton_sId_239"))); // Kein Reset 
					break;
				// Unknown device types get no device-specific entries; only the version-gated
				// entry below can still be added.
				default:
					break;
			}
			// Added for every device type on firmware compatible with "D"; code 6 takes the
			// pass-through branch in ResetInformationXml.
			if (IsCompatibleVersion("D", arg.Variables))
			{
				ausgabe.Items.Add(new SelctionListItem(6,arg.Dictionary.Text("karl_sId_264"))); // Referenzwerte bzw Linearisierung
			}
			return ausgabe;
		}
	
		/// <summary>
		/// Maps a status number to an icon. An empty string yields unvisible before parsing; 0
		/// yields ok and 29 temporarilyInvalid. Then the lists are checked in the order failure
		/// (warning icon), error and off-spec (maintenance icon), and the first match wins.
		/// Example: 44 gives warning, 80 gives error, 117 gives maintenance, and 1 gives unvisible.
		/// </summary>
		[DtmFunction("Namur-Icon für Statusanzeige aus VVO Gerätestatus")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override StatusIconId GetNamurStatusIconIndex(DtmMethodArgument arg, string statusNo)
		{
			if (statusNo == "") return StatusIconId.unvisible;
			int[] failureBits = {7, 11, 13, 16, 17, 21, 22, 26, 30, 44, 52, 53, 62, 86, 100, 104, 110, 111, 112, 113, 115, 116, 125};
			int[] errorBits = {3, 8, 12, 14, 15, 34, 35, 36, 37, 40, 41, 42, 43, 80};
			int[] offSpecBits = {117};
			
			int rsvStatus = IntParse(statusNo);    

			if (rsvStatus == 0) return StatusIconId.ok;
			if (rsvStatus == 29) return StatusIconId.temporarilyInvalid;
			
			for (int i = 0; i < failureBits.Length; i++)
			{
				if (failureBits[i] == rsvStatus) return StatusIconId.warning;
			}
			for (int i = 0; i < errorBits.Length; i++)
			{
				if (errorBits[i] == rsvStatus) return StatusIconId.error;
			}   
			for (int i = 0; i < offSpecBits.Length; i++)
			{
				if (offSpecBits[i] == rsvStatus) return StatusIconId.maintenance;
			}
			return StatusIconId.unvisible;
		}

		/// <summary>
		/// Converts a sensor NAMUR status: 0 becomes 1 and 1 becomes 5, while all other values pass
		/// through, e.g. 3 stays 3.
		/// </summary>
		[DtmFunction("Namur-Index für Statusanzeige aus Mst-Gerätestatus")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public int NamurStatusNoToMET(int namurStatusNoSensor)
		{
			int namurStatus = 0;
			switch (namurStatusNoSensor)
			{
				case 0:    // Sensorstatus: Kein Fehler --> Met Fehler nötig 
					namurStatus = 1;
					break;
				case 1: // Sensorstatus: Wartungsbedarf vorhanden --> nur in den Status 'Kein Gerätefehler', 'kein Messwetistatus', 'Ausser der Spezifikation' und 'nicht bewertet'
					namurStatus = 5;
					break;
				default:
					namurStatus = namurStatusNoSensor;
					break;
			}
			return namurStatus;
			
		}
	
		/// <summary>
		/// Returns false when the sensor status is not allowed under the given Met status. Met 4
		/// and unlisted Met values always return true. Example: Met 2 with sensor 3 gives false,
		/// with sensor 5 gives true; Met 5 with sensor 1 gives true, with sensor 2 gives false.
		/// </summary>
		[DtmFunction("Namur-Index für Statusanzeige aus Mst-Gerätestatus")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool NamurStatusCompareMet(int namurStatusNoMet, int namurStatusNoSensor)
		{
			bool ok = true;
			switch (namurStatusNoMet)
			{
				case 0: // Kein Gerätefehler *)
					if (namurStatusNoSensor > 0) ok = false;
					break;
				case 1: // Ausfall *)
					if (namurStatusNoSensor > 1) ok = false;
					break;
				case 2: // Funktionskontrolle *)
					if (namurStatusNoSensor > 2 && namurStatusNoSensor < 5) ok = false;
					break;
				case 3: // Wartungsbedarf *)
					if (namurStatusNoSensor > 3 && namurStatusNoSensor < 5) ok = false;
					break;
				case 4: // Fehler *)
					break;
				case 5: // Ausserhalb der Spezifikation *)
					if (namurStatusNoSensor > 1 && namurStatusNoSensor < 5) ok = false;
					break;
			}
			return ok;
			
		}

		/// <summary>
		/// Looks up the status number in the device's error code table; returns an empty string
		/// when the table or the code is missing.
		/// </summary>
		[DtmFunction("Diagnosetexte für Gerätestatus/Messwertstatus")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override string GetStatusText(DtmMethodArgument arg, int statusNo)
		{
			string ausgabe = "";
			DeviceErrorCodes rsvDeviceErrorCodes = VariableHandling.LoadDeviceErrorCodes(arg.Context);
			if (rsvDeviceErrorCodes != null)
			{
				DeviceErrorCode errCode = rsvDeviceErrorCodes.Items.GetItemByErrorCode(statusNo);
				if (errCode != null) ausgabe = arg.Dictionary.Text(errCode.LabelId);
			}
			return ausgabe;
		}

		/// <summary>
		/// Visible only for user level ServiceEbene2.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")] 
		public virtual bool HartRetryCountVisible(DtmMethodArgument arg)
		{
			if(arg.Context.DtmUser == (ZALVAREN.EddDtmSuite.Runtime.DtmContext.DtmUsers.ServiceEbene2))
			{
				return true;
			}
			
			return false;
		}		
		
		/// <summary>
		/// Enabled only while the context reports that communication is not possible.
		/// </summary>
		[DtmFunction("Hardwareauswahl darf nur im Offline-Zustand erfolgen")]
		[UsedFunctions("")]
		[UsedVariables("")]
		public bool CommunicationHardwareSelEnabled(DtmMethodArgument arg)
		{
			
			if(arg.Context.CommunicationPossible == true)
			{
				return false;
			}
			return true;
		}
			
		/// <summary>
		/// Keeps start &lt;= end after an edit of the end address by pulling start down, e.g. start
		/// 10 with end set to 5 makes start 5.
		/// </summary>
		[DtmFunction("PostEdit für HartScanAddrEnd")]
		[UsedVariables("HartScanAddrEnd,HartScanAddrStart")]
		[UsedFunctions("")] 
		public virtual void ChangeHartScanAddrEnd(DtmMethodArgument arg)
		{ 
			if (arg.Variables.GetVariable("HartScanAddrEnd").ValueInt < arg.Variables.GetVariable("HartScanAddrStart").ValueInt)
			{
				arg.Variables.GetVariable("HartScanAddrStart").ValueInt = arg.Variables.GetVariable("HartScanAddrEnd").ValueInt;
				arg.Variables.GetVariable("HartScanAddrStart").SetOfflineChanged();
			}
		}
		/// <summary>
		/// Mirror of ChangeHartScanAddrEnd: an edit of the start address pulls end up, e.g. end 5
		/// with start set to 8 makes end 8.
		/// </summary>
		[DtmFunction("PostEdit für HartScanAddrStart")]
		[UsedVariables("HartScanAddrEnd,HartScanAddrStart")]
		[UsedFunctions("")] 
		public virtual void ChangeHartScanAddrStart(DtmMethodArgument arg)
		{ 
			if (arg.Variables.GetVariable("HartScanAddrEnd").ValueInt < arg.Variables.GetVariable("HartScanAddrStart").ValueInt)
			{
				arg.Variables.GetVariable("HartScanAddrEnd").ValueInt = arg.Variables.GetVariable("HartScanAddrStart").ValueInt;
				arg.Variables.GetVariable("HartScanAddrEnd").SetOfflineChanged();
			}
		}				
		
		/// <summary>
		/// When hardware selection 8 is chosen, every TB block has TrendActive cleared and every
		/// variable returned to unmodified default-data status.
		/// </summary>
		[DtmFunction("PostEdit für Einstellung der Kommunikations-Hardware")]
		[UsedFunctions("")]
		[UsedVariables("")]
         public void ChangeCommHardware(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == 8)  // VVO Datenlogger
            {
                foreach (Block rsvBlock in arg.Variables.Groups["TB"].Blocks)
                {
                    foreach (InstanceVariable rsvVariable in rsvBlock.Variables)
                    {
                        if (rsvVariable.ID == "TrendActive")
                        {
                            if (rsvVariable.ValueInt == 1)
                            {
                                rsvVariable.ValueInt = 0;
                            }
                        }
                        // This reset applies to every variable in the block, not just TrendActive,
                        // so earlier edits there are no longer marked as modified.
                        rsvVariable.Modified = 0;
                        rsvVariable.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;
                    }
                }
            }
        }		

		/// <summary>
		/// True for hardware selection 12 or 9; a missing selection variable gives false.
		/// </summary>
		[DtmFunction("Geräte mit Ethernet/RS232 Schnittstelle")]
		[UsedVariables("CommunicationHardwareSel")]
        public bool IsCommunication(DtmMethodArgument arg)
        {
		bool ok = false;
        	InstanceVariable rsvInstVar1 = arg.Variables.GetVariable("CommunicationHardwareSel");
        if (rsvInstVar1 != null)
        	{
				if (rsvInstVar1.ValueInt == 12 || rsvInstVar1.ValueInt == 9) ok = true;               
        	}
		return ok;
    	}

		/// <summary>
		/// Starts from the same 12-or-9 test, and is also true when the device is not SIL, firmware
		/// is compatible with "Q", and HartDeactivated exists and equals 0, whatever the hardware
		/// selection.
		/// </summary>
		[DtmFunction("Geräte mit Ethernet/RS232 Schnittstelle")]
		[UsedVariables("CommunicationHardwareSel")]
        public virtual bool IsCommunicationHart(DtmMethodArgument arg)
        {
		bool ok = false;
        	InstanceVariable rsvInstVar2 = arg.Variables.GetVariable("CommunicationHardwareSel");
			if (rsvInstVar2.ValueInt == 12 || rsvInstVar2.ValueInt == 9) ok = true;               
			if (IsSIL(arg) == false)
			{
					if ( (IsCompatibleVersion("Q", arg.Variables) == true) && (arg.Variables.GetVariable("HartDeactivated") != null))
					{
						if (arg.Variables.GetVariable("HartDeactivated").ValueInt == 0) ok = true;
					}
			}
	    	return ok;
    	}

		/// <summary>
		/// True for every selection except 12, including 9.
		/// </summary>
		[DtmFunction("Geräte mit nicht Ethernet Schnittstelle")]
		[UsedVariables("CommunicationHardwareSel")]
        public bool IsNotEthernetCommunication(DtmMethodArgument arg)
        {
        	InstanceVariable rsvInstVar3 = arg.Variables.GetVariable("CommunicationHardwareSel");
			return (rsvInstVar3.ValueInt != 12);
        }    
              
		[DtmFunction("Geräte mit Ethernet Schnittstelle")]
		[UsedVariables("CommunicationHardwareSel")]
		public bool IsEthernetCommunication(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == 12;
		}

		[DtmFunction("Geräte mit Rs232 Schnittstelle")]
		[UsedVariables("CommunicationHardwareSel")]
		public bool IsRs232Communication(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == 9;
		}

		/// <summary>
		/// Visible for Ethernet (selection 12) or any PPP mode.
		/// </summary>
		[DtmFunction("Mail Konto sichtbar")]
		[UsedVariables("")]
        public bool MailAccountVisible(DtmMethodArgument arg)
        {
            if (IsEthernetCommunication(arg))
            {
                return true;
            }
            else
            {
                if (IsPPP(arg))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

		/// <summary>
		/// Dial-in needs selection 9, protocol 4 or 5, and direction 2 or 3. Direction 3 satisfies
		/// both dial-in and dial-out.
		/// </summary>
		[DtmFunction("PPP Dial In")]
		[UsedVariables("CommunicationHardwareSel")]
		public virtual bool IsPPPDialIn(DtmMethodArgument arg)
		{
			if (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == 9)
			{
				if (arg.Variables.GetVariable("Rs232ProtocollSel").ValueInt == 4 || arg.Variables.GetVariable("Rs232ProtocollSel").ValueInt == 5)
				{
					if (arg.Variables.GetVariable("PppDirection").ValueInt == 2 || arg.Variables.GetVariable("PppDirection").ValueInt == 3)
					{
						return true;
					}
				}
			}
			return false;
		}

        
		/// <summary>
		/// Same as IsPPPDialIn except that direction 1 or 3 is required.
		/// </summary>
		[DtmFunction("PPP Dial Out")]
		[UsedVariables("CommunicationHardwareSel")]
		public virtual bool IsPPPDialOut(DtmMethodArgument arg)
		{
			if (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == 9)
			{
				if (arg.Variables.GetVariable("Rs232ProtocollSel").ValueInt == 4 || arg.Variables.GetVariable("Rs232ProtocollSel").ValueInt == 5)
				{
					if (arg.Variables.GetVariable("PppDirection").ValueInt == 1 || arg.Variables.GetVariable("PppDirection").ValueInt == 3)
					{
						return true;
					}
				}
			}
			return false;
		}

		[DtmFunction("PPP Mode")]
		[UsedVariables("CommunicationHardwareSel")]
		public bool IsPPP(DtmMethodArgument arg)
		{
			return IsPPPDialOut(arg) || IsPPPDialIn(arg);
		}

		/// <summary>
		/// Bit 0 of IpOptions clear means manual addressing; e.g. IpOptions 2 gives true here but
		/// false in ManualDnsServerAddress.
		/// </summary>
		[DtmFunction("Manuelle IP-Adressvergabe")]
		[UsedVariables("IpOptions")]
		public bool ManualIpAddress(DtmMethodArgument arg)
		{
			if ((arg.Variables.GetVariable("IpOptions").ValueInt&0x00000001) == 0)
			{
				return true;
			}
			return false;
		}

		[DtmFunction("Manuelle DNS Server-Adressvergabe")]
		[UsedVariables("IpOptions")]
		public bool ManualDnsServerAddress(DtmMethodArgument arg)
		{
			if ((arg.Variables.GetVariable("IpOptions").ValueInt&0x00000002) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Splits IpOptions into the two local variables. AutoDns keeps the masked value 2 rather
		/// than 1, e.g. IpOptions 3 gives Dhcp 1 and AutoDns 2.
		/// </summary>
		[DtmFunction("PostRead für lokale Variable IpOptionDhcp,IpOptionAutoDns")]
		[UsedVariables("IpOptions,IpOptionDhcp,IpOptionAutoDns")]
		public void GetIpOptions(DtmMethodArgument arg)
		{
			arg.Variables.GetVariable("IpOptionDhcp").ValueInt = (arg.Variables.GetVariable("IpOptions").ValueInt&0x00000001);
			arg.Variables.GetVariable("IpOptionAutoDns").ValueInt = (arg.Variables.GetVariable("IpOptions").ValueInt&0x00000002);
		}

		/// <summary>
		/// Turning DHCP off zeroes the whole IpOptions value, including the DNS bit and any other
		/// bits. Turning it on sets both bits, so automatic DNS follows DHCP.
		/// </summary>
		[DtmFunction("PostEdit für IP-Optionen")]
		[UsedVariables("IpOptions")]
		public void ChangeIpOptionDhcp(DtmMethodArgument arg)
		{
			if (arg.Variables.GetVariable("IpOptionDhcp").ValueInt == 0)
			{
				arg.Variables.GetVariable("IpOptions").ValueInt = 0x00000000;
				arg.Variables.GetVariable("IpOptionAutoDns").ValueInt = 0x00000000;
			}
			else
			{
				arg.Variables.GetVariable("IpOptions").ValueInt |= 0x00000001;
				arg.Variables.GetVariable("IpOptions").ValueInt |= 0x00000002;
				arg.Variables.GetVariable("IpOptionAutoDns").ValueInt = 0x00000002;
			}
			// Only IpOptions is marked as changed; the local mirror variables are not.
			arg.Variables.GetVariable("IpOptions").SetOfflineChanged();
		}

		[DtmFunction("IP-Adresse automatisch beziehen(DHCP)")]
		[UsedVariables("IpOptionDhcp")]
		public bool IsIpOptionDhcp(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("IpOptionDhcp").ValueInt != 0;
		}
		
		/// <summary>
		/// Sets or clears only bit 1 and preserves the other bits of IpOptions.
		/// </summary>
		[DtmFunction("PostEdit für IP-Optionen")]
		[UsedVariables("IpOptions")]
		public void ChangeIpOptionAutoDns(DtmMethodArgument arg)
		{
			if (arg.Variables.GetVariable("IpOptionAutoDns").ValueInt == 0)
			{
				arg.Variables.GetVariable("IpOptions").ValueInt &= ~0x00000002;
			}
			else
			{
				arg.Variables.GetVariable("IpOptions").ValueInt |= 0x00000002;
			}
			arg.Variables.GetVariable("IpOptions").SetOfflineChanged();
		}

		/// <summary>
		/// Derives the APN from the init string. Trimmed text that starts with the 16-character
		/// prefix yields the remainder, e.g. "AT+CGDCONT=1,IP,internet" gives "internet". Anything
		/// else, including plain "AT", yields an empty APN.
		/// </summary>
		[DtmFunction("Pre-Edit für PppModemInitString")]
		[UsedVariables("PppModemInitString,PppModemApn")]
		public void SetPppModemApn(DtmMethodArgument arg)
		{
			string initstring = arg.Variables.GetVariable("PppModemInitString").ValueStr.Trim();
			if (initstring == "AT")
			{
				arg.Variables.GetVariable("PppModemApn").ValueStr = "";
			}
			if (initstring.StartsWith("AT+CGDCONT=1,IP,"))
			{
				arg.Variables.GetVariable("PppModemApn").ValueStr = initstring.Substring(16);
			}
			else
			{
				arg.Variables.GetVariable("PppModemApn").ValueStr = "";
			}
		}

		/// <summary>
		/// Inverse of SetPppModemApn: an empty APN writes "AT", and anything else writes the prefix
		/// plus the APN. The string is written and marked as changed only when it differs, so
		/// re-entering the same value leaves it unmodified.
		/// </summary>
		[DtmFunction("Post-Edit für PppModemInitString")]
		[UsedVariables("PppModemInitString,PppModemApn")]
		[UsedFunctions("")]
		public void ChangePppModemApn(DtmMethodArgument arg)
		{
			string apn = arg.Variables.GetVariable("PppModemApn").ValueStr.Trim();
			if (apn == "")
			{
				if (arg.Variables.GetVariable("PppModemInitString").ValueStr != "AT")
				{
					arg.Variables.GetVariable("PppModemInitString").ValueStr = "AT";
					arg.Variables.GetVariable("PppModemInitString").SetOfflineChanged();
				}
			}
			else
			{
				apn = "AT+CGDCONT=1,IP," + apn;
				if (arg.Variables.GetVariable("PppModemInitString").ValueStr != apn)
				{
					arg.Variables.GetVariable("PppModemInitString").ValueStr = apn;
					arg.Variables.GetVariable("PppModemInitString").SetOfflineChanged();
				}
			}
		}

		/// <summary>
		/// Enabled only when the init string has a form ChangePppModemApn produces and
		/// FirmwareVersion is at least the composite value of version "N" for this device type.
		/// </summary>
		[DtmFunction("Enabled für PppModemApn")]
		[UsedVariables("PppModemInitString")]
		public virtual bool PppModemApnEnabled(DtmMethodArgument arg)
		{
			string initstring = arg.Variables.GetVariable("PppModemInitString").ValueStr.Trim();
			
			if (initstring == "AT" || initstring.StartsWith("AT+CGDCONT=1,IP,"))
			{
	            if (arg.Variables.GetVariable("FirmwareVersion").ValueInt >= CompatibleVersion(arg.Context.DeviceTypeId, "N").Composite)
                {
                    return true;
                }
                else
                {
                    return false;
                }
			}
			else
			{
				return false;
			}
		}

        /// <summary>
        /// True only for the Met6xx measuring type on firmware compatible with "L" with Ethernet
        /// selected.
        /// </summary>
        public bool IpInfosAvailable(DtmMethodArgument arg)
        {
            if (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
            {
                if (!IsCompatibleVersion("L", arg.Variables))
                {
                    return false;
                }

                else if (!IsEthernetCommunication(arg))
                {
                    return false;
                }

                else return true;
            }
            else return false;
        }

        /// <summary>
        /// Returns the HART scan range as "start;end" from the variables' string values, falling
        /// back to "0;15" when either variable is missing.
        /// </summary>
        public override string GetScanRange(DtmMethodArgument arg)
        {
            string adrRange = "0;15";
            InstanceVariable rsvHartScanAddrStart = arg.Variables.GetVariable("HartScanAddrStart");
            InstanceVariable rsvHartScanAddrEnd = arg.Variables.GetVariable("HartScanAddrEnd");
            if ((rsvHartScanAddrStart != null) && (rsvHartScanAddrEnd != null))
            {
                adrRange = rsvHartScanAddrStart.ValueStr + ";" + rsvHartScanAddrEnd.ValueStr;
            }
            
            return adrRange;
        }
    

		#endregion

	}
}
