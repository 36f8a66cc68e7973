/*
 * Provides the function set of a device with up to four active measurement points. It supplies
 * page lists for diagnostics and measured values, relay mode texts, hysteresis documentation, unit
 * lookups, selection lists and a key-storage command string. Every method reads or writes instance
 * variables by name, and for block variables also by block type and number, so each result depends
 * on what the variable store holds at the time of the call. Some members rely on others: the
 * energy option list asks PowerSavingModeAvailable, and the diagnostics version checks run on the
 * function set found for the context namespace. The APN post-upload step must run after
 * PppModemInitString has been loaded, because it derives PppModemApn from that string.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Xml;

//*BEGINNNAMESPACES*
using System.Collections.Generic;

//*ENDNAMESPACES*

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class PlicsmobileFunctions : MetScanPrMethods
	{
		// Codes of the measured value kinds as MeasValueTypeText uses them.
		private enum OutputMstSelection { RelativeLevel = 1, Volume = 2, Distance = 3 }
		// MbModeSel values of the relay operating modes.
		private enum RelaisOperatingModeChoices { NC = 0, NS = 1, Trend = 2 }
		// MbSourceBlock values (EB numbers) of the sensor value and the scaled value.
		private enum MBHysteresis { InvIntern = 3, prozIntern = 4 }
		// CbValueSel values of the cell value selection.
		private enum CbValueTypeSelection { Distance = 0, Self = 1, Awv = 2, Relative = 3 }
		// Protection states handed to the key storage.
		private enum KeyStorageProtectionReadState { NOT_PROTECTED = 0, READPROTECTION = 1, PROTECTIONSTATUS_READ_WRITEPROTECTION = 3 }

		//***********************************************************
		// PLICSMOBILE-spezifischer Code (generiert aus Device C#-Dateien)
		//***********************************************************

		//*BEGINNCODE*
		
		public PlicsmobileFunctions() {}

        /// <summary>
        /// Names the six change-counter variables in a fixed order as one comma-separated string
        /// with no spaces.
        /// </summary>
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            return "ChangeCounterEb,ChangeCounterMb,ChangeCounterSb,ChangeCounterFile1,ChangeCounterFile2,ChangeCounterFile3";
        }
		
		//*ENDCODE*
			
		//***********************************************************	
		/// Typer for MST-Block part
		//***********************************************************	
			
		//*BEGINNTYPEMST*
		//*ENDTYPEMST*
		
		//***********************************************************	
        /// Functions for SB-Block part
		//***********************************************************	

		//*BEGINNFUNCSB*
		//*ENDFUNCSB*
		
		//***********************************************************
		/// Functions for AG-Block part
		//***********************************************************
		
		//*BEGINNFUNCAG*
		//*ENDFUNCAG*

		//***********************************************************
		/// Functions for MST/AL-Block part
		//***********************************************************
		
		//*BEGINNFUNCMST*
		//*ENDFUNCMST*
		
		//***********************************************************
		/// Functions for AL-Block part
		//***********************************************************
		
		//*BEGINNFUNCAL*
		//*ENDFUNCAL*
		
		//***********************************************************
		/// Functions for EB-Block part
		//***********************************************************
		
		//*BEGINNFUNCEB*
		//*ENDFUNCEB*
		
		//***********************************************************
		/// Functions for MB-Block part
		//***********************************************************
		
		//*BEGINNFUNCMB*
		//*ENDFUNCMB*

		//***********************************************************
		/// Functions for FB-Block part
		//***********************************************************
		
		//*BEGINNFUNCFB*
		//*ENDFUNCFB*
		
		//***********************************************************
		/// Functions for Communication part
		//***********************************************************
		
		//*BEGINNFUNCCOM*
		//*ENDFUNCCOM*

		//***********************************************************
		/// Functions for Docu part
		//***********************************************************
		
		//*BEGINNFUNCFDOC*
		//*ENDFUNCDOC*

		//***********************************************************
		/// Functions for Security part
		//***********************************************************
		
		//*BEGINNFUNCSEC*
		//*ENDFUNCSEC*

		//***********************************************************
		/// Functions for HartUnit part
		//***********************************************************
		
		//*BEGINNFUNCHART*
		//*ENDFUNCHART*
		
		//***********************************************************
		/// Functions for SensorIdent part
		//***********************************************************
		
		//*BEGINNFUNCSENSID*
		//*ENDFUNCSENSID*

		#region Plicsmobile - functions

        public override bool ConfigPageVisible(DtmContext context)
        {
            // The configuration page is never shown for this device, whatever the context.
            return false;
        }

        /// <summary>
        /// Assembles the diagnostics page as a list of blocks in a fixed order. First comes network
        /// information, then device status, then one block per measurement point 1..MaxMstCount,
        /// and last the statistics and network statistics blocks. Log files are switched on and the
        /// statistics flag is off.
        /// </summary>
        [DtmFunction("Liste der Diagnosewerte die auf der Diagnode-Page angezeigt werden (momentan nur für MET gültig!)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override MvItemInfoList DiagValuePageList(DtmMethodArgument arg)
        {
            // Version checks are made on the function set registered for the context namespace,
            // not on this instance.
            MetScanPrMethods functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
            MvItemInfoList result = new MvItemInfoList();
            result.Blocks = new MvItemInfoListCollection();
			result.DiagLogFiles = true;
			result.DiagStatistics = false;

			MvItemInfoList list = new MvItemInfoList();
			list.Name = "SB_001/NetInformation";
			list.Label = arg.Dictionary.Text("editorA_sId_358");
			list.ContentType = "NetInfo";
			result.Blocks.Add(list);
			// Item names are paths of the form block/variable; ContentType sets the item kind,
			// Value for the signal and Variable for the entries that follow.
			MvItemInfo item = new MvItemInfo("SB_001/SIGNAL", arg.Dictionary.Text("7306"));
			item.ContentType = "Value";
			list.Items.Add(item);
			item = new MvItemInfo("SB_001/PROVIDER_NAME", arg.Dictionary.Text("6403"));
			item.ContentType = "Variable";
			list.Items.Add(item);
			item = new MvItemInfo("SB_001/ROAMING_ACTIVE", arg.Dictionary.Text("editorA_sId_361"));
			item.ContentType = "Variable";
			list.Items.Add(item);
			item = new MvItemInfo("SB_001/NET_CONNECTION_TYPE", arg.Dictionary.Text("editorA_sId_360"));
			item.ContentType = "Variable";
			list.Items.Add(item);
			item = new MvItemInfo("SB_001/NET_STATE", arg.Dictionary.Text("3854"));
			item.ContentType = "Variable";
			list.Items.Add(item);
			item = new MvItemInfo("SB_001/IMEI_NUMBER", arg.Dictionary.Text("editorA_sId_121012_135433"));
			item.ContentType = "Variable";
			list.Items.Add(item);

            // The SIM id and stationary data rows appear only when the device passes the U
            // compatibility check. The S check further down gates the battery load row in the same
            // way.
            if (functions.IsCompatibleVersion("U", arg.Variables))
            {
                item = new MvItemInfo("SB_001/SIMCARD_ID", arg.Dictionary.Text("EditorA_sId_140806_143713"));
                item.ContentType = "Variable";
                list.Items.Add(item);
                item = new MvItemInfo("SB_001/SIMCARD_STATIONARYDATA", arg.Dictionary.Text("EditorA_sId_140806_143730"));
                item.ContentType = "Variable";
                list.Items.Add(item);
            }

			list = new MvItemInfoList();
			list.Name = "DeviceStatus/STATUS";
			list.Label = arg.Dictionary.Text("3606");
			list.ContentType = "DeviceStatus";
			result.Blocks.Add(list);
			item = new MvItemInfo("DeviceStatus/STATUS", arg.Dictionary.Text("3606"));
			item.ContentType = "Status";
			list.Items.Add(item);
			item = new MvItemInfo("Serialnumber", arg.Dictionary.Text("1099"));
			item.ContentType = "Variable";
			list.Items.Add(item);
			item = new MvItemInfo("FirmwareVersion", arg.Dictionary.Text("2223"));
			item.ContentType = "Variable";
			list.Items.Add(item);
			item = new MvItemInfo("SB_001/INTERNAL_VOLTAGE", arg.Dictionary.Text("editorA_sId_420"));
			item.ContentType = "Value";
			list.Items.Add(item);
			if (functions.IsCompatibleVersion("S", arg.Variables))
			{
				item = new MvItemInfo("SB_001/Battery_Load", arg.Dictionary.Text("editorA_sId_120413_112500"));
				item.ContentType = "Value";
				list.Items.Add(item);
			}

           // MaxMstCount is read again on every loop test; a value of 0 or less adds no
           // measurement point blocks.
           for (int itemCount = 1; itemCount <= arg.Variables.GetVariable("MaxMstCount").ValueInt; itemCount++)
            {
                DtmMethodArgument cloneArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, itemCount);
                bool isPh = true;
                int fbBlockNo = BlockNoFromItemNo(itemCount, "FB", "", arg.Context.DeviceTypeId);
                
				list = new MvItemInfoList();
				// Block names are zero-padded to three digits, so point 1 becomes MST_001.
				list.Name = "MST_" + itemCount.ToString("000");
				list.Label = arg.Dictionary.Text("4342");
				list.ContentType = "MeasLoop";
				list.ItemNo = itemCount;
				result.Blocks.Add(list);

				item = new MvItemInfo("MST_" + itemCount.ToString("000") + "/MstSTATUS", arg.Dictionary.Text("3854"));
				list.Items.Add(item);
				// All three sensor rows use the fixed path EB_001. The real EB block of this
				// point, computed from the item number and the device type, is carried in BlockNo
				// and BlockType instead.
				int ebBlockNo = BlockNoFromItemNo(itemCount, "EB", "", arg.Context.DeviceTypeId);
				item = new MvItemInfo("EB_001/EbSensorTypeText", arg.Dictionary.Text("3303"));
				item.ContentType = "Value";
				item.BlockNo = ebBlockNo;
				item.BlockType = "EB";
				list.Items.Add(item);
				item = new MvItemInfo("EB_001/EbSensorTag", arg.Dictionary.Text("2902"));
				item.ContentType = "Value";
				item.BlockNo = ebBlockNo;
				item.BlockType = "EB";
				list.Items.Add(item);
				item = new MvItemInfo("EB_001/EbSensorSerialnumberText", arg.Dictionary.Text("1099"));
				item.ContentType = "Value";
				item.BlockNo = ebBlockNo;
				item.BlockType = "EB";
				list.Items.Add(item);
				// Every measurement point lists its own MW_phys, chosen by the loop index.
				item = new MvItemInfo("MST_" + itemCount.ToString("000") + "/MW_phys", arg.Dictionary.Text("3804"));
				item.ContentType = "Value";
				list.Items.Add(item);
            }

            // The two statistics blocks are added without items; they carry only a name, a label
            // and a content type.
            MvItemInfoList statistikList = new MvItemInfoList();
            statistikList.Name = "Statistics";
			statistikList.Label = arg.Dictionary.Text("EditorB_sId_4x");
            statistikList.ContentType = "Statistics";
            result.Blocks.Add(statistikList);

			MvItemInfoList netStatistikList = new MvItemInfoList();
			netStatistikList.Name = "NetStatistics";
			netStatistikList.Label = arg.Dictionary.Text("EditorB_sId_5x");
			netStatistikList.ContentType = "NetStatistics";
			result.Blocks.Add(netStatistikList);

            return result;
        }

        /// <summary>
        /// Depends on nothing: it returns true for every argument.
        /// </summary>
        [DtmFunction("Button für Anwendung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        /// <summary>
        /// Performs the visibility check for the next button..
        /// </summary>
        /// <param name="arg">MethodArguments</param>
        /// <returns>True, wenn dieser Schritt sichtbar ist.</returns>
        public bool StartSIMPinAssistent(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// The header text of the second column is always empty.
        /// </summary>
        public override string SgHeaderTextCol2(DtmMethodArgument arg)
        {
            return "";
        }

        /// <summary>
        /// Only block numbers 1 to 4 count as active; 0, negative numbers and 5 or more give false.
        /// </summary>
        [DtmFunction("Messstelle ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMstActive(DtmMethodArgument arg)
        {
            bool result = false;
            if ((0 < arg.BlockNo) && (arg.BlockNo <= 4))
                result = true;
            return result;
        }

        /// <summary>
        /// Lists the measured values of measurement point 1 only: MW_phys, MW_proz, MW_linproz and
        /// MW_skal, labelled in that order by MeasValueTypeText codes 0 to 3.
        /// </summary>
        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            MvItemInfoList result = new MvItemInfoList();
            result.Blocks = new MvItemInfoListCollection();
            int maxMst = arg.Variables.GetVariable("MaxMstCount").ValueInt;

            int count = 1;
            DtmMethodArgument loopArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, count);
            MvItemInfoList list = new MvItemInfoList();
            list.Name = "MST_" + count.ToString("000");
            list.Label = "";
            list.ItemNo = count;
            MvItemInfo item;
            // Code 0 has no member in OutputMstSelection and is passed as a literal.
            item = new MvItemInfo("MW_phys", MeasValueTypeText(0, arg.Dictionary));
            list.Items.Add(item);
            item = new MvItemInfo("MW_proz", MeasValueTypeText((int)OutputMstSelection.RelativeLevel, arg.Dictionary));
            list.Items.Add(item);
            item = new MvItemInfo("MW_linproz", MeasValueTypeText((int)OutputMstSelection.Volume, arg.Dictionary));
            list.Items.Add(item);
            item = new MvItemInfo("MW_skal", MeasValueTypeText((int)OutputMstSelection.Distance, arg.Dictionary));
            list.Items.Add(item);
            result.Blocks.Add(list);
            return result;
        }

        /// <summary>
        /// Returns the unit code of EB block ebNo from its single EbUnitSel variable, or 0 when
        /// that variable does not exist.
        /// </summary>
        [DtmFunction("Einheitencode für EB")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int GetUnitForInputValue(int ebNo, InstanceVariables variables)
        {
            int result = 0;
            InstanceVariable variable = variables.GetVariable("EbUnitSel", "EB", ebNo);
            if (variable != null)
                result = variable.ValueInt;
            return result;
        }

        /// <summary>
        /// Chooses the operating mode text by relay type and mode. Type 1 gives text 6436 for NS
        /// and Trend and 6303 for NC. Type 2 gives 6305 for NS and 6306 for NC. Type 3 gives 6264
        /// whatever the mode. Any other type, and type 2 with Trend, return an empty string.
        /// </summary>
        [DtmFunction("Text für MB Betriebsart")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetMbBaText(int mbMode, int mbType, int mbNo, InstanceVariables variables, TextProvider texte, string subDevTypeId)
        {
            string result = "";
            if (mbType == 1)
            {
                if (mbMode == (int)RelaisOperatingModeChoices.NS)
                {
                    result = texte.Text("6436"); // strSwitchingTrendFalls;
                }
                if (mbMode == (int)RelaisOperatingModeChoices.Trend)
                {
                    result = texte.Text("6436"); // strSwitchingTrendFalls;
                }
                if (mbMode == (int)RelaisOperatingModeChoices.NC)
                {
                    result = texte.Text("6303"); //strSwitchingLevelFalls
                }
            }
            if (mbType == 2)
            {
                if (mbMode == (int)RelaisOperatingModeChoices.NS)
                {
                    result = texte.Text("6305");
                }
                if (mbMode == (int)RelaisOperatingModeChoices.NC)
                {
                    result = texte.Text("6306");
                }
            }
            if (mbType == 3) // Eco
            {
                result = texte.Text("6264");
            }
            return result;
        }

        /// <summary>
        /// Builds the documentation line for the hysteresis of relay MbNo. MbSourceBlock names the
        /// EB block (3 or 4) whose unit and range are used, and the hysteresis percentage is turned
        /// into an absolute amount of that range. Any other source block gives an empty string.
        /// </summary>
        [DtmFunction("Doku-Text zur Beschreibung der MB Hysterese")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetMbHystBezug(int MbNo, InstanceVariables variables, TextProvider texte)
        {
            string mbHystDocString = "";
            double ebZero = 0;
            double ebSpan = 0;
            string strHysteresis = texte.Text("6098"); // Hysterese
            string unit = "";
            // The number of decimal places handed to FormattedValue for the hysteresis amount.
            int decreePlace = 2;
            int mbHystSelection = variables.GetVariable("MbSourceBlock", "MB", MbNo).ValueInt;
            switch (mbHystSelection)
            {
                case (int)MBHysteresis.InvIntern:

                    // The line is built as label, three spaces, amount, a space and the unit. For
                    // block 3 the span is taken as an absolute value, so swapped range limits
                    // still give a positive amount: min 0, max 10 and MbHysteresis 5 give 10 / 100
                    // * 5 = 0.5.
                    unit = DtmMethodsBase.UnitString(variables.GetVariable("EbUnitSel", "EB", mbHystSelection).ValueInt, "VVO2");
                    ebSpan = variables.GetVariable("EbRangeMax", "EB", mbHystSelection).ValueDbl;
                    ebZero = variables.GetVariable("EbRangeMin", "EB", mbHystSelection).ValueDbl;
                    mbHystDocString = strHysteresis + "   " + ZALVAREN.EddDtmSuite.Runtime.DocumentationUtil.FormattedValue(Math.Abs(ebZero - ebSpan) / 100 * variables.GetVariable("MbHysteresis", "MB", MbNo).ValueDbl, decreePlace) + " " + unit;
                    break;

                case (int)MBHysteresis.prozIntern:
                    // Block 4 is documented only when the device passes the R version check;
                    // otherwise the result stays empty.
                    if (IsCompatibleVersion("R", (variables)))
                    {
                        unit = DtmMethodsBase.UnitString(variables.GetVariable("EbUnitSel", "EB", mbHystSelection).ValueInt, "VVO2");
                        ebSpan = variables.GetVariable("EbRangeMax", "EB", mbHystSelection).ValueDbl;
                        ebZero = variables.GetVariable("EbRangeMin", "EB", mbHystSelection).ValueDbl;
                        // Here the span is the signed max minus min, so min 20, max 120 and
                        // MbHysteresis 2 give 100 / 100 * 2 = 2.
                        mbHystDocString = strHysteresis + "   " + ZALVAREN.EddDtmSuite.Runtime.DocumentationUtil.FormattedValue((ebSpan - ebZero) / 100 * variables.GetVariable("MbHysteresis", "MB", MbNo).ValueDbl, decreePlace) + " " + unit;
                    }
                    break;

            }
            return mbHystDocString;
        }

        /// <summary>
        /// Trend display is off for every sub device type.
        /// </summary>
        [DtmFunction("DTM Trend verfügbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DtmTrendAvailable(string subDeviceTypeId)
        {
            bool result = false;
            return result;
        }

        /// <summary>
        /// Power saving is offered unless some relay block 1..MaxMbCount has MbType 2 or 3; the
        /// loop stops at the first such block. Missing MbType variables are skipped, and a
        /// MaxMbCount of 0 gives true.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("MaxMbCount,MbType")]
        [UsedFunctions("MbType")]
        public bool PowerSavingModeAvailable(DtmMethodArgument arg)
        {
            bool result = true;
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMbCount").ValueInt; i++)
            {
                InstanceVariable variable = arg.Variables.GetVariable("MbType", "MB", i);
                if (variable != null)
                {
                    if ((variable.ValueInt == 3) || (variable.ValueInt == 2))
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool HardwareExchangeSupported(DtmContext context)
        {
            // Hardware exchange is reported as supported for every context.
            return true;
        }

        [DtmFunction("Enabled für PppModemApn")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool PppModemApnEnabled(DtmMethodArgument arg)
        {
            // The APN field is editable for every argument.
            return true;
        }

        /// <summary>
        /// Derives PppModemApn from the loaded PppModemInitString. After trimming, the text that
        /// follows the 16-character prefix AT+CGDCONT=1,IP, becomes the APN, so
        /// AT+CGDCONT=1,IP,myapn gives myapn. A bare AT, or any string without that prefix, leaves
        /// the APN empty.
        /// </summary>
        [DtmFunction("Post Load für PppModemInitString")]
        [UsedVariables("PppModemInitString,PppModemApn")]
        [UsedFunctions("")]
        public void GetPppModemApnPostUpload(DtmMethodArgument arg)
        {
            string pppModemInit = arg.Variables.GetVariable("PppModemInitString").ValueStr.Trim();
            if (pppModemInit == "AT")
            {
                arg.Variables.GetVariable("PppModemApn").ValueStr = "";
            }
            if (pppModemInit.StartsWith("AT+CGDCONT=1,IP,") == true)
            {
                // Substring(16) removes exactly the prefix. The prefix match is case-sensitive,
                // and everything after it, including quotes or inner spaces, is kept as is.
                arg.Variables.GetVariable("PppModemApn").ValueStr = pppModemInit.Substring(16);
            }
            else
            {
                arg.Variables.GetVariable("PppModemApn").ValueStr = "";
            }
            // Marks the derived APN as fully loaded, because its value was set here from the init
            // string.
            arg.Variables.GetVariable("PppModemApn").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        /// <summary>
        /// Maps the cell value selection to a unit code. Distance takes the unit of EB block 3 and
        /// Relative that of EB block 4. Self and Awv get the fixed code 57, and any other selection
        /// gets 0.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("EbUnitSel")]
        [UsedFunctions("")]
        public override int CbValueSelUnit(DtmMethodArgument arg, int mstNo, int CbValueSel)
        {
            int resultZelleEinheit = 0;
            switch (CbValueSel)
            {
                case ((int)CbValueTypeSelection.Distance):
                    resultZelleEinheit = arg.Variables.GetVariable("EbUnitSel", "EB", 3).ValueInt;
                    break;
                case ((int)CbValueTypeSelection.Self):
                case ((int)CbValueTypeSelection.Awv):
                    resultZelleEinheit = 57; // m/s
                    break;
                case ((int)CbValueTypeSelection.Relative):
                    resultZelleEinheit = arg.Variables.GetVariable("EbUnitSel", "EB", 4).ValueInt; // % 
                    break;
            }
            return resultZelleEinheit;
        }

        /// <summary>
        /// Asks for an automatic upload only when the dynamic data reports no communication error.
        /// Its SB_001/CHANGECOUNTER_EB element must also carry status 0 and a value text different
        /// from the stored ChangeCounterEb. Example: device 12, stored 11 and status 0 give true;
        /// the same values with status 1 give false.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ChangeCounterEb")]
        [UsedFunctions("")]
        public override bool CheckAutomaticUploadRequired(DtmContext context, InstanceVariables variables, XmlElement dyndata)
        {
            // GetAttribute returns an empty string for a missing attribute, so data without
            // commError counts as an error and gives false.
            if (dyndata != null &&
                dyndata.GetAttribute("commError") == "0")
            {
                // The element is looked up by a relative XPath below the dynamic data element; if
                // it or the stored counter is missing, the method returns false.
                XmlElement status = dyndata.SelectSingleNode("SB_001/CHANGECOUNTER_EB") as XmlElement;
                InstanceVariable currentChangeCounterEb = variables.GetVariable("ChangeCounterEb");
                if (status != null && currentChangeCounterEb != null)
                {
                    if ((status.GetAttribute("valueStr") != currentChangeCounterEb.ValueStr) &&
                        status.GetAttribute("status") == "0")
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Builds a command-line style string of switches for the key storage: serial number,
        /// quoted device name, quoted tag and three protection states. Bluetooth and TCP/IP are
        /// fixed at 3, and the parameter state depends on PasswordActivated.
        /// </summary>
        [DtmFunction("String für KeyStorage Status Zugriffschutz vorbereiten")]
        [UsedVariables("BluetoothEnabled,PskEnabled,Serialnumber,DeviceName,DeviceTag")]
        [UsedFunctions("")]
        public override string GetKeyStorageProtectionStates(DtmMethodArgument arg)
        {
            // BluetoothProtectionState: NOT_PROTECTED=0, READPROTECTION=1, PROTECTIONSTATUS_READ_WRITEPROTECTION=3
            int blueProtectionState = (int)KeyStorageProtectionReadState.PROTECTIONSTATUS_READ_WRITEPROTECTION;
            // ParameterProtectionState: NOT_PROTECTED=0, READPROTECTION=1, PROTECTIONSTATUS_READ_WRITEPROTECTION=3
            int paraProtectionState = 0;
            // PasswordActivated 1 yields /ParameterProtectionState 1; any other value, such as 0,
            // yields 3.
            if (arg.Variables.GetVariable("PasswordActivated").ValueInt == 1)
                paraProtectionState = (int)KeyStorageProtectionReadState.READPROTECTION;
            else
                paraProtectionState = (int)KeyStorageProtectionReadState.PROTECTIONSTATUS_READ_WRITEPROTECTION;

            // TcpIpProtectionState: NOT_PROTECTED=0, PROTECTIONSTATUS_READ_WRITEPROTECTION=3
            int tcpipProtection = (int)KeyStorageProtectionReadState.PROTECTIONSTATUS_READ_WRITEPROTECTION;

            string command = "";
            // Every switch ends with a space, so the finished string has a trailing space; the
            // serial number is inserted without quotes.
            command += String.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
            command += String.Format("/DeviceName \"{0}\" ", arg.Variables.GetVariable("DeviceName").ValueStr);
            // Only the tag is HTML-encoded, which turns characters such as quotes and ampersands
            // into entities before the tag is placed between the quotes.
            command += String.Format("/DeviceTag \"{0}\" ", System.Web.HttpUtility.HtmlEncode(arg.Variables.GetVariable("DeviceTag").ValueStr));
            command += String.Format("/BluetoothProtectionState {0} ", blueProtectionState);
            command += String.Format("/ParameterProtectionState {0} ", paraProtectionState);
            command += String.Format("/TcpIpProtectionState {0} ", tcpipProtection);
            return command;
        }

        /// <summary>
        /// Offers value 0 (Normal) always and value 1 only when PowerSavingModeAvailable allows it,
        /// so a device with a relay of type 2 or 3 gets a single entry.
        /// </summary>
        [DtmFunction("Auswahlliste für die Energieoptionen")]
        [UsedVariables("")]
        [UsedFunctions("PowerSavingModeAvailable")]
        public virtual SelectionList EnergieschemaList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorB_sId_442")));  // Normal
            if (this.PowerSavingModeAvailable(arg))
            {
                list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_292")));
            }
            return list;
        }

        [DtmFunction("Auswahlliste für Roaming aktiv/nicht aktiv")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList NetRoamingList(DtmMethodArgument arg)
        {
            // Two fixed entries with localized texts: 0 for not active and 1 for active.
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2245")));  // Nicht aktiv
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("6312")));  // Aktiv
            return list;
        }

        [DtmFunction("Auswahlliste für Verbindungsart GSM/GPRS")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList NetConnectionList(DtmMethodArgument arg)
        {
            // GSM and GPRS are literal texts, not dictionary lookups.
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", "GSM"));
            list.Items.Add(new SelctionListItem("1", "GPRS"));
            return list;
        }

        /// <summary>
        /// Visible only when the service check of the function set for the context namespace passes
        /// and PmContinous is 1; otherwise the result is false.
        /// </summary>
        [DtmFunction("Vorlaufzeit Sensor nur sichtbar im Energiesparmodus")]
        [UsedVariables("PmContinous")]
        [UsedFunctions("IsZalvarenService")]
        [DDExportableList]
        public bool SensorLeadTimeVisible(DtmMethodArgument arg)
        {
            bool result = false;
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            if (functions.IsZalvarenService(arg))
            {
                if (arg.Variables.GetVariable("PmContinous").ValueInt == 1)
                    result = true;
            }
            return result;
        }

        /// <summary>
        /// Has the same members and values as the InputEbSelection nested in Plicsmobile2Functions,
        /// but it is a separate type, so moving values between the two needs a cast.
        /// </summary>
        public enum InputEbSelection
        {
            Percent = 0x02,
            LinPercent = 0x01,
            Physical = 0x03,
            Scaled = 0x04
        }

        #endregion
        //*ENDFUNCSICHT*
		
		//*ENDFUNC*
	}
}
