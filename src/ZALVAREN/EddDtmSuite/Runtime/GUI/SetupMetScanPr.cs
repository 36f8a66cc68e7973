/*
 * Drives a step-by-step setup assistant. getFirstStep opens at the "Ass391Tag" step, and each
 * later call to getNextStep maps the current step name to the next one. The route runs through
 * input and sensor selection, the measuring function, adjustment, linearisation, scaling and
 * totalizer, then the fault, pump and standard relays, and finally LAN, dial-out, WebVV mail,
 * mail, SMS and the realtime clock before the final step. getPageControl turns the current step
 * name into the control shown for it, so the names built in getNextStep and the names matched
 * there have to agree. Branching reads device variables through arg, the public parameter objects,
 * the mail, WebVV and SMS flags, and the relay block list in abs, which one step fills and the
 * following relay steps index into.
 */
using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Assistant navigator whose route depends on the device type id, the connection state and the
    /// values chosen on earlier pages; the base class calls the overridden step and page members
    /// below.
    /// </summary>
    public class SetupMet391Navigator : AssiNavigator
    {
        /// <summary>
        /// Holds the sensor list that the "GetChildList" action returns; it is reparsed each time
        /// the inputSelection step finds no current input selected.
        /// </summary>
        private XmlDocument childList;
        /// <summary>
        /// Page definitions loaded once in the constructor; every step that carries a page gets it
        /// from here by name.
        /// </summary>
        private Pages pgs;
        /// <summary>
        /// Kept from the constructor, so getNextStep, getPageControl and WellAppDownloadRequired
        /// all work on the same argument, context and variable set.
        /// </summary>
        private DtmMethodArgument arg;
        /// <summary>
        /// Relay block numbers for the relay steps: refilled by the pump relay steps and the
        /// standard relay steps, and read by index in the Relais0, Relais1, … steps, so those steps
        /// depend on the list the last selection step stored.
        /// </summary>
        private int[] abs;
        /// <summary>
        /// Read in the Setup391MailSel and checkMail steps to decide whether the dial-out and mail
        /// account pages appear.
        /// </summary>
        private bool mailChecked = false;
        /// <summary>
        /// Read in the Setup391MailSel and checkWebVV steps; when set, the WebVV mail address,
        /// value and time pages are added.
        /// </summary>
        private bool webVvChecked = false;
        /// <summary>
        /// Read in the checkSMS step to decide whether the SMS page appears.
        /// </summary>
        private bool smsChecked = false;
        /// <summary>
        /// MB block number passed as the argument of the WebVV mail steps and used to read that
        /// block's MbType; 0 until a caller sets it.
        /// </summary>
        private int webVVMb = 0;


        #region Init
        /// <summary>
        /// Filled from block 1 variables in getFirstStep, before any page is shown.
        /// </summary>
        public SensorSetupParameter SensorSetupParams;
        /// <summary>
        /// Its Application value picks the branch after the MeasFunction, SensorCharacteristics and
        /// adjustment steps.
        /// </summary>
        public AppSetupParameter AppSetupParams;
        public LinFormulaParameter LinFormulaParams;
        public LinIscoParameter LinIscoParams;
        /// <summary>
        /// Not created in the constructor; while it stays null, WellAppDownloadRequired returns
        /// false and the configuration download step is never inserted.
        /// </summary>
        public InstanceVariables InitialDevData;
        public McertDataStorage McertParams;
        /// <summary>
        /// Set only when the inputSelection step configures a single offline sensor: true for
        /// deviceTypeId 25300 or 25301, which adds the flexApplSel page after input1.
        /// </summary>
        public bool IsFlex80 = false;
        /// <summary>
        /// Block and step argument used by most steps; it is parsed back to the integer 1 wherever
        /// a block number is needed.
        /// </summary>
        private string mstNo = "1";

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="assiData">Argumentenstruktur für den Methodenaufruf</param>
        public SetupMet391Navigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData)
        {
            // Stored before anything else so the pages definition below can be loaded from this
            // argument's context.
            arg = assiData;
            MetScanPrMethods functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace)
                as MetScanPrMethods;
            picturePanelHeight = 200;
            labelId = "alex_sId_11";

            childList = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities named in the
            // child list text.
            childList.XmlResolver = null;
            // Loaded here once; a page name missing from the definition only shows up when
            // getPageByName is called for that step.
            pgs = DtmMethodsBase.LoadPagesDefinition(arg.Context);
            // Starts empty, so any Length check on abs works before a relay step has filled it.
            abs = new int[0];

            // The parameter objects are created here so getFirstStep and the pages can use them at
            // once; InitialDevData is left for the caller to assign.
            SensorSetupParams = new SensorSetupParameter();
            AppSetupParams = new AppSetupParameter();
            LinFormulaParams = new LinFormulaParameter();
            LinIscoParams = new LinIscoParameter();
            McertParams = new McertDataStorage();
        }
        #endregion

        #region properties
        /// <summary>
        /// Stores the WebVV choice that getNextStep reads when it leaves the mail selection step.
        /// </summary>
        public bool WebVvChecked
        {
            get { return this.webVvChecked; }
            set { this.webVvChecked = value; }
        }

        public bool MailChecked
        {
            get { return this.mailChecked; }
            set { this.mailChecked = value; }
        }

        public bool SmsChecked
        {
            get { return this.smsChecked; }
            set { this.smsChecked = value; }
        }

        /// <summary>
        /// MB block number for the WebVV mail steps; it has to be set before checkWebVV runs, or
        /// block 0 is used.
        /// </summary>
        public int WebVVMb
        {
            get { return this.webVVMb; }
            set { this.webVVMb = value; }
        }

        /// <summary>
        /// Read-only access to the page definitions loaded in the constructor.
        /// </summary>
        public Pages PagesList
        {
            get { return this.pgs; }
        }
        #endregion

        #region override members
        /// <summary>
        /// Uses its own parameter rather than the stored field: it initialises the sensor
        /// parameters from it, then returns step number 1 named "Ass391Tag" with the page of the
        /// same name.
        /// </summary>
        protected override AssiStep getFirstStep(object assiData)
        {
            DtmMethodArgument arg = assiData as DtmMethodArgument;
            AssiStep righteousStep = null;

            // Sets the well unit and well head height from the device variables of block 1 before
            // the first page appears.
            SensorSetupParams.SensorSetupInit(arg);
            Page pg = pgs.getPageByName("Ass391Tag");
            righteousStep = new AssiStep("Ass391Tag", 1, pg, mstNo);


            return righteousStep;
        }

        /// <summary>
        /// Works as a loop over step names: sr starts as the current step's name, and each case
        /// either builds the next step, which ends the loop, or rewrites sr to another name and
        /// goes round again. Names such as "startMeasFunction" or "checkWebVV" only serve as jump
        /// targets, so a skipped page costs no step number.
        /// </summary>
        protected override AssiStep getNextStep(object assiData)
        {
            AssiStep righteousStep = null;
            string sr = "";
            int i = 1;
            // The new step's number is one past the current step's number. Example: current step
            // "input1" is No 3, the device is not Flex80 and value selection is hidden, so sr runs
            // on to "input1sv", then "startMeasFunction", and the MeasFunction step is built as No
            // 4.
            if (CurrentStep != null) { sr = CurrentStep.Name; i = CurrentStep.No + 1; }
            Page pg = null;

            // A direct cast, so a function namespace whose object is not MetScanPrMethods throws
            // InvalidCastException here, on every call.
            MetScanPrMethods func = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            do
            {
                switch (sr)
                {
                    // HART devices get the current input selection step, which has no page;
                    // getPageControl supplies MetCurrentInputSel for it. All other devices jump
                    // straight to the measuring function.
                    case "Ass391Tag":
                        if (func.IsCommunicationHart(arg))
                        {
                            righteousStep = new AssiStep("inputSelection", i, null, mstNo);
                        }
                        else
                        {
                            sr = "startMeasFunction";
                        }
                        break;
                    case "inputSelection":
                        // When an input is already selected, the sensor selection steps are
                        // skipped entirely.
                        if (MetAssistentFunctions.CurrentInputSelected(arg))
                        {
                            sr = "startMeasFunction";
                        }
                        else
                        {
                            string childString = "";
                            // The child list XML comes back through the ref string.
                            base.Action("GetChildList", "", ref childString);
                            try
                            {
                                // A parse failure is only written to debug output; the offline
                                // sensor count below then runs on whatever childList holds.
                                childList.LoadXml(childString);
                            }
                            catch (Exception ex)
                            {
                                System.Diagnostics.Debug.Write("Error in ChildList:" + ex.Message +"\n"+ childString, arg.Context.DtmSystemTag);
                            }

                            // Exactly one offline sensor is configured without asking, and the
                            // sensor selection page is skipped by continuing at the input1 case.
                            // With none or several, the input1 page is shown so the user picks
                            // one.
                            if (childList.SelectNodes("Sensors/offline/*").Count == 1)
                            {
                                XmlElement e = childList.SelectNodes("Sensors/offline/*").Item(0) as XmlElement;
                                // GetAttribute returns an empty string for a missing attribute,
                                // and int.Parse throws FormatException on it, so address,
                                // sensortyp and deviceTypeId must all be present and numeric.
                                int add = int.Parse(e.GetAttribute("address"));
                                int styp = int.Parse(e.GetAttribute("sensortyp"));
                                int dti = int.Parse(e.GetAttribute("deviceTypeId"));
                                if (dti == 25300 || dti == 25301) IsFlex80 = true;
                                else IsFlex80 = false;
                                int sser = 0;
                                // An empty or "---" serial number is stored as 0; any other value
                                // must parse as an integer.
                                if (e.GetAttribute("snr") == "" || e.GetAttribute("snr") == "---")
                                {
                                    sser = 0;
                                }
                                else
                                    sser = int.Parse(e.GetAttribute("snr"));

                                // Writes the detected sensor into arg.Variables, where later steps
                                // read it, for instance FbSensorType in the MeasFunction case.
                                BlockBuilder.SetEbSensorType(1, 1, add, styp, sser, dti, arg.Variables);
                                sr = "input1"; // increment was overlied
                            }
                            else
                            {
                                righteousStep = new AssiStep("input1", i, null, mstNo);
                            }
                        }
                        break;
                    case "input1":
                        // Flex80 devices always get the application selection page; the value
                        // selection check follows in the flexApplSel case.
                        if (IsFlex80)
                        {
                            righteousStep = new AssiStep("flexApplSel", i, null, mstNo);
                        }
                        else
                        {
                            // The value selection page is added only when it is visible for block
                            // mstNo; otherwise the route continues at the measuring function.
                            if (MetAssistentFunctions.ValueSelectionVisible(arg, int.Parse(mstNo)))
                            {
                                righteousStep = new AssiStep("input1sv", i, null, mstNo);
                            }
                            else
                            {
                                sr = "input1sv"; // increment was overlied
                            }
                        }
                        break;
                    case "flexApplSel":              
                        if (MetAssistentFunctions.ValueSelectionVisible(arg, int.Parse(mstNo)))
                        {
                            righteousStep = new AssiStep("input1sv", i, null, mstNo);
                        }
                        else
                        {
                            sr = "input1sv"; // increment was overlied
                        }
                        break;
                    // Pseudo-step after value selection, shown or skipped, that leads on to the
                    // measuring function.
                    case "input1sv":
                        sr = "startMeasFunction";
                        break;
                    // The measuring function page comes right after the input steps in every
                    // branch that reaches this case.
                    case "startMeasFunction":
                        {
                            pg = pgs.getPageByName("MeasFunction");
                            righteousStep = new AssiStep("MeasFunction", i, pg, mstNo);
                        }
                        break;
                    case "MeasFunction":
                        {
                            // Branches on the application chosen on the MeasFunction page: 3 goes
                            // to adjustment, 0 and 1 depend on the sensor type, and 2 may insert
                            // the configuration download.
                            switch (AppSetupParams.Application)
                            {
                                case 3:
                                        pg = pgs.getPageByName("Abgleich");
                                        righteousStep = new AssiStep("Abgleich", i, pg, mstNo);
                                    break;
                                case 0:
                                case 1:
                                    // Reads the FB block mstNo sensor type as a string and parses
                                    // it; 10, the value SensorSetupInit marks as a surface sensor,
                                    // gets the sensor characteristics page first.
                                    int sensorType = int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", int.Parse(mstNo)).ValueStr);
                                    if (sensorType == 10)
                                    {
                                        pg = pgs.getPageByName("SensorCharacteristics");
                                        righteousStep = new AssiStep("SensorCharacteristics", i, pg, mstNo);
                                    }
                                    else
                                    {
                                        pg = pgs.getPageByName("Abgleich");
                                        righteousStep = new AssiStep("Abgleich", i, pg, mstNo);
                                    }
                                    break;
                                case 2:
                                    {
                                        // The download step is offered only with a checked online
                                        // connection and when WellAppDownloadRequired finds block
                                        // 1 changed against the initial data; otherwise the route
                                        // goes to what follows SetupConfigDownload without a page.
                                        bool onlineSensorConfig = false;
                                        if (arg.Context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
                                        {
                                            onlineSensorConfig = WellAppDownloadRequired(1);
                                        }
                                        if (onlineSensorConfig)
                                        {
                                            righteousStep = new AssiStep("SetupConfigDownload", i, null, mstNo);
                                        }
                                        else
                                        {
                                            sr = "SetupConfigDownload";
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                    case "SetupConfigDownload":
                        {
                            // Same sensor type test as in the MeasFunction case: sensor type 10
                            // still gets the characteristics page, and any other type goes to the
                            // well input page.
                            int sensorType = int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", int.Parse(mstNo)).ValueStr);
                            if (sensorType == 10)
                            {
                                pg = pgs.getPageByName("SensorCharacteristics");
                                righteousStep = new AssiStep("SensorCharacteristics", i, pg, mstNo);
                            }
                            else
                            {
                                pg = pgs.getPageByName("InputWell");
                                righteousStep = new AssiStep("InputWell", i, pg, mstNo);
                            }
                        }
                        break;
                    case "SensorCharacteristics":
                        // For application 2 the characteristics page leads to the well input; for
                        // any other value it leads to SetupAdjust.
                        switch (AppSetupParams.Application)
                        {
                            case 2:
                                pg = pgs.getPageByName("InputWell");
                                righteousStep = new AssiStep("InputWell", i, pg, mstNo);
                                break;
                            default: 
                                pg = pgs.getPageByName("SetupAdjust");
                                righteousStep = new AssiStep("SetupAdjust", i, pg, mstNo);
                                break;
                        }
                        break;
                    case "InputWell":
                        // The well input page skips linearisation, scaling and the totalizer and
                        // continues with the fault relay.
                        sr = "CheckSetup391StmRelais"; // increment was overlied
                        break;
                    case "SetupAdjust":
                    case "Abgleich":
                        // Only application 1 chooses a linearisation page by AppOpenChannelType;
                        // any other application always goes to LinearisierungAssistant.
                        if (AppSetupParams.Application == 1) // open channel flow
                        {
                            switch (AppSetupParams.AppOpenChannelType)
                            {
                                case 9: // lin isco
                                    pg = pgs.getPageByName("SetupLinIsco");
                                    righteousStep = new AssiStep("SetupLinIsco", i, pg, mstNo);
                                    break;
                                case 10: // lin manual
                                    pg = pgs.getPageByName("SetupLinFormula");
                                    righteousStep = new AssiStep("SetupLinFormula", i, pg, mstNo);
                                    break;
                                case 3: //no lin 
                                case 5: //no lin 
                                case 6: //no lin 
                                case 8: //no lin 
                                case 128: // no lin
                                    pg = pgs.getPageByName("Skalierung");
                                    righteousStep = new AssiStep("Skalierung", i, pg, mstNo);
                                    break;
                                case 241: // lin mcert
                                case 242: // lin mcert
                                case 243: // lin mcert
                                case 244: // lin mcert
                                case 245: // lin mcert
                                case 246: // lin mcert 
                                    pg = pgs.getPageByName("SetupLinMcert");
                                    righteousStep = new AssiStep("SetupLinMcert", i, pg, mstNo);
                                    break;
                                // Any type not listed, including -1 when nothing was chosen, also
                                // gets this page.
                                default: //lin tableut, lin semi, lin
                                    pg = pgs.getPageByName("LinearisierungAssistant");
                                    righteousStep = new AssiStep("LinearisierungAssistant", i, pg, mstNo);
                                    break;
                            }
                        }
                        else // no open channel flow
                        {// no lin
                            pg = pgs.getPageByName("LinearisierungAssistant");
                            righteousStep = new AssiStep("LinearisierungAssistant", i, pg, mstNo);
                        }
                        break;
                    case "LinearisierungAssistant":
                        // The general linearisation page is always followed by scaling.
                        pg = pgs.getPageByName("Skalierung");
                        righteousStep = new AssiStep("Skalierung", i, pg, mstNo);
                        break;
                    case "SetupLinIsco":
                    case "SetupLinMcert":
                    case "SetupLinFormula":
                        // The three special linearisation pages share one scaling page.
                        pg = pgs.getPageByName("SetupLinScaling");
                        righteousStep = new AssiStep("SetupLinScaling", i, pg, mstNo);
                        break;
                    case "SetupLinScaling":
                    case "Skalierung":
                        // FbType is read from block 1 directly, not from mstNo; the totalizer page
                        // appears only for value 8 on device type ids "160391" and "161391".
                        if (arg.Variables.GetVariable("FbType", "FB", 1).ValueInt == 8 && (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391"))
                        {
                            pg = pgs.getPageByName("Totalizer");
                            righteousStep = new AssiStep("Totalizer", i, pg, mstNo);
                        }
                        else
                        {
                            sr = "CheckSetup391StmRelais"; // increment was overlied
                        }
                        break;
                    case "Totalizer":
                        // The second totalizer page needs both FbTotalizerEnabled equal to 1 and a
                        // compatible device version.
                        if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", 1).ValueInt == 1 &&
                            func.IsCompatibleVersion("V", arg.Variables))
                        {
                            pg = pgs.getPageByName("Totalizer2");
                            righteousStep = new AssiStep("Totalizer2", i, pg, mstNo);
                        }
                        else
                            sr = "CheckSetup391StmRelais"; // increment was overlied
                        break;
                    case "Totalizer2":
                        sr = "CheckSetup391StmRelais"; // increment was overlied
                        break;
                    case "CheckSetup391StmRelais":
                        // Both device families build a step named "Setup391StmRelais". For
                        // "160391" and "161391" it carries no page and getPageControl returns
                        // Setup391StmRelais; for all others it carries StoermeldeRelaisPage, and
                        // getPageControl returns the control of that name.
                        if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
                        {
                            righteousStep = new AssiStep("Setup391StmRelais", i, null, mstNo);
                        }
                        else
                        {
                            pg = pgs.getPageByName("StoermeldeRelaisPage");
                            righteousStep = new AssiStep("Setup391StmRelais", i, pg, mstNo);
                        }
                        break;
                    case "Setup391StmRelais":
                        // Picks the pump relay step of the device family, using the same id test
                        // as the fault relay step.
                        if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
                            righteousStep = new AssiStep("Setup391PumpRelais", i, null, mstNo);
                        else
                            righteousStep = new AssiStep("Setup624PumpRelais", i, null, mstNo);
                        // On SIL devices the pump relay step just built is replaced by the
                        // standard relay selection when the AB block for relay item 2 has AbType
                        // 6. A null lookup keeps the pump relay step.
                        if (func.IsSIL(arg))
                        {
                            int sil_abNo = 2;
                            InstanceVariable ivarSil = arg.Variables.GetVariable("AbType", "AB",
                                func.BlockNoFromItemNo(sil_abNo, "AB", "relais", arg.Context.DeviceTypeId));
                            if (ivarSil != null)
                            {
                                if (ivarSil.ValueInt == 6)
                                    righteousStep = new AssiStep("Setup391StdRelaisSel", i, null, mstNo);
                            }
                        }
                        break;
                    case "Setup391PumpRelais":
                        // Stores the pump relay block list in abs; when it is empty the pump pages
                        // are skipped for the standard relay selection.
                        abs = MetAssistentFunctions.PumpRelaisAbList(arg);
                        if (abs.Length > 0)
                            righteousStep = new AssiStep("Setup391PumpRelaisMode", i, null, mstNo);
                        else
                            righteousStep = new AssiStep("Setup391StdRelaisSel", i, null, mstNo);
                        break;
                    case "Setup391PumpRelaisMode":
                        // A weather page appears only when the pump weather function is active;
                        // otherwise the parameter page follows.
                        if (func.IsAbPumpWeatherActive(arg))
                            righteousStep = new AssiStep("Setup391PumpRelaisWeather", i, null, mstNo);
                        else
                            righteousStep = new AssiStep("Setup391PumpRelaisParameter", i, null, mstNo);
                        break;
                    case "Setup624PumpRelais":
                        // Same test as the 391 pump relay case, but it leads to the 624 mode page.
                        abs = MetAssistentFunctions.PumpRelaisAbList(arg);
                        if (abs.Length > 0)
                            righteousStep = new AssiStep("Setup624PumpRelaisMode", i, null, mstNo);
                        else
                            righteousStep = new AssiStep("Setup391StdRelaisSel", i, null, mstNo);
                        break;
                    case "Setup624PumpRelaisMode": 
                        // The 624 mode always goes to the parameter page; it has no weather
                        // branch.
                        righteousStep = new AssiStep("Setup391PumpRelaisParameter", i, null, mstNo);
                        break;
                    case "Setup391PumpRelaisWeather":
                    case "Setup391PumpRelaisParameter":
                        // Overwrites abs with the standard relay list, argument 0; an empty list
                        // skips the relay pages and goes on to the LAN check.
                        abs = MetAssistentFunctions.StandardRelaisAbList(arg, 0);
                        if (abs.Length > 0)
                            righteousStep = new AssiStep("Setup391StdRelaisSel", i, null, mstNo);
                        else
                            sr = "LanSelect";
                        break;
                    case "Setup391StdRelaisSel":
                        // Refills abs with argument 1; each entry later gets one "Relais" page
                        // whose step argument is that block number as text, starting with abs[0]
                        // in step "Relais0".
                        abs = MetAssistentFunctions.StandardRelaisAbList(arg, 1);
                        if (abs.Length > 0)
                        {
                            pg = pgs.getPageByName("Relais");
                            righteousStep = new AssiStep("Relais0", i, pg, abs[0].ToString());
                        }
                        else
                        {
                            sr = "LanSelect";
                        }
                        break;
                    case "Relais0":
                    case "Relais1":
                    case "Relais2":
                    case "Relais3":
                    case "Relais4":
                    case "Relais5":
                        {
                            // The number after "Relais" is the index of the relay just shown,
                            // so "Relais2" gives abNo 3, the next entry in abs. Indices above 5
                            // reach this case through the default branch.
                            int abNo = 1 + int.Parse(sr.Substring(6));
                            // Example: abs is {4, 7}. From "Relais0", abNo 1 < 2 builds "Relais1"
                            // with argument "7"; from "Relais1", abNo 2 is not < 2, so sr becomes
                            // "LanSelect".
                            if (abNo < abs.Length)
                            {
                                pg = pgs.getPageByName("Relais");
                                righteousStep = new AssiStep("Relais" + abNo.ToString(), i, pg, abs[abNo].ToString());
                            }
                            else
                            {
                                sr = "LanSelect";
                            }
                        }
                        break;

                    case "LanSelect":
                        // Without communication the assistant ends here, marked as last step.
                        // RS232 skips the LAN and DNS pages; other communication shows LAN first.
                        if (func.IsCommunication(arg))
                        {
                            if (func.IsRs232Communication(arg))
                            {
                                righteousStep = new AssiStep("Setup391MailSel", i, null, mstNo);
                            }
                            else
                            {
                                pg = pgs.getPageByName("LAN");
                                righteousStep = new AssiStep("LAN", i, pg, "");
                            }
                        }
                        else
                        {
                            righteousStep = new AssiStep("setup391Final", i, null, mstNo);
                            righteousStep.LastStep = true;
                        }
                        break;
                    case "LAN":
                        // The LAN page is always followed by DNS, and DNS by mail selection.
                        pg = pgs.getPageByName("DnsServer");
                        righteousStep = new AssiStep("DnsServer", i, pg, "");
                        break;
                    case "DnsServer":
                        righteousStep = new AssiStep("Setup391MailSel", i, null, mstNo);
                        break;
                    case "Setup391MailSel":
                        // Dial-out is offered only on RS232 and only when mail or WebVV was
                        // chosen; after it, or without it, the WebVV check follows.
                        if (func.IsRs232Communication(arg) && (mailChecked || webVvChecked))
                        {
                            pg = pgs.getPageByName("DialOut");
                            righteousStep = new AssiStep("DialOut", i, pg, "");
                        }
                        else
                        {
                            sr = "checkWebVV";
                        }
                        break;
                    case "DialOut":
                        sr = "checkWebVV";
                        break;
                    case "checkWebVV":
                        // The WebVV mail steps pass webVVMb as their argument, so the pages edit
                        // that MB block.
                        if (webVvChecked)
                        {
                            righteousStep = new AssiStep("WebVVMailAddress", i, null, webVVMb.ToString());
                        }
                        else
                        {
                            sr = "checkMail";
                        }
                        break;
                    case "WebVVMailAddress":
                        // MbType 4 on block webVVMb adds the measured value page before the time
                        // page; any other type goes straight to the time page.
                        if (arg.Variables.GetVariable("MbType", "MB", webVVMb).ValueInt == 4)
                            righteousStep = new AssiStep("WebVVMailValue", i, null, webVVMb.ToString());
                        else 
                            righteousStep = new AssiStep("WebVVmailTime", i, null, webVVMb.ToString());
                        break;
                    case "WebVVMailValue":
                        righteousStep = new AssiStep("WebVVmailTime", i, null, webVVMb.ToString());
                        break;
                    case "WebVVmailTime":
                        sr = "checkMail";
                        break;       
                    case "checkMail":
                        // Mail account and mail server pages follow each other; without mail the
                        // SMS check follows.
                        if (mailChecked)
                        {
                            pg = pgs.getPageByName("MailAccount");
                            righteousStep = new AssiStep("MailAccount", i, pg, "");
                        }
                        else
                        {
                            sr = "checkSMS";
                        }
                        break;
                    case "MailAccount":
                        pg = pgs.getPageByName("MailServer");
                        righteousStep = new AssiStep("MailServer", i, pg, "");
                        break;
                    case "MailServer":
                        sr = "checkSMS";
                        break;
                    case "checkSMS":
                        // The SMS page is added only when smsChecked is set; both paths then reach
                        // the realtime clock check.
                        if (smsChecked)
                        {
                            pg = pgs.getPageByName("SMS");
                            righteousStep = new AssiStep("SMS", i, pg, "");
                        }
                        else
                        {
                            sr = "checkRealtimeClock";
                        }
                        break;
                    case "SMS":
                        sr = "checkRealtimeClock";
                        break;
                    case "checkRealtimeClock":
                        // The clock page is shown only with a checked online connection; offline,
                        // the final step follows at once and is marked LastStep.
                        if (arg.Context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
                        {
                            pg = pgs.getPageByName("RealtimeClockMet");
                            righteousStep = new AssiStep("RealtimeClock", i, pg, "");
                        }
                        else
                        {
                            righteousStep = new AssiStep("setup391Final", i, null, mstNo);
                            righteousStep.LastStep = true;
                        }
                        break;
                    case "RealtimeClock":
                            // After the clock page only the final step remains, and it is marked
                            // as last.
                            righteousStep = new AssiStep("setup391Final", i, null, mstNo);
                            righteousStep.LastStep = true;
                        break;
                    default:
                        // Step names "Relais6" and higher have no case label of their own and are
                        // sent to the shared relay case through this goto.
                        if (sr.StartsWith("Relais")) goto case "Relais0";
                        break;

                }//switch
            }
            while (righteousStep == null && sr != "appFinal");
            return righteousStep;
        }

        /// <summary>
        /// holt das Panel
        /// </summary>
        /// <returns>Returns a PageInterface</returns>
        public override IPageInterface getPageControl()
        {
            // Picks the control by step name alone. Names without a case here, such as Abgleich,
            // Skalierung, LAN, DnsServer, Totalizer and all Relais steps, get the generic page
            // control.
            switch (CurrentStep.Name)
            {
                case "inputSelection":
                    return new MetCurrentInputSel();
                case "input1":
                    return new MetSensorSelection();
                case "flexApplSel":
                    return new MetSensorAppSel();
                case "input1sv":
                    return new MetSensorValueSel();
                case "setup391Final":
                    return new MetFinal();
                case "Setup391StmRelais":
                    // Has to use the same device type test as the CheckSetup391StmRelais case in
                    // getNextStep, which decides whether that step carries a page.
                    if (this.arg.Context.DeviceTypeId == "160391" || this.arg.Context.DeviceTypeId == "161391")
                        return new Setup391StmRelais();
                    else
                        return new PageUc.MetScanPr.StoermeldeRelaisPage();
                case "Setup391PumpRelais":
                    return new Setup391PumpRelais();
                case "Setup624PumpRelais":
                    return new Setup624PumpRelais();
                case "Setup391PumpRelaisMode":
                    return new Setup391PumpRelaisMode();
                case "Setup624PumpRelaisMode":
                    return new Setup624PumpRelaisMode();
                case "Setup391PumpRelaisWeather":
                    return new Setup391PumpRelaisWeather();
                case "Setup391StdRelaisSel":
                    return new Setup391StdRelaisSel();
                case "Setup391PumpRelaisParameter":
                    return new Setup391PumpRelaisParameter();
                case "Setup391MailSel":
                    return new Setup391MailSel();
                case "WebVVMailAddress":
                    return new MailAddress();
                case "WebVVMailValue":
                    return new MailMeasValDiff();
                case "WebVVmailTime":
                    return new MailTime();
                case "RealtimeClock":
                    return new PageUc.MetScanPr.RealtimeClockMet();
                case "MeasFunction":
                    return new SetupMeasFunction();
                case "InputWell":
                    return new SetupAdjustWell();
                case "SensorCharacteristics":
                    return new SetupSensorCharacteristics();
                case "SetupAdjust":
                    return new SetupAdjust();
                case "SetupLinFormula":
                    return new SetupLinFormula();
                case "SetupLinIsco":
                    return new SetupLinIsco();
                case "SetupLinMcert":
                    return new SetupLinMcert();
                case "SetupLinScaling":
                    return new SetupLinScaling();
                case "SetupConfigDownload":
                    return new SetupConfigDownload();
                default:
                    return new PageUc.All.genericPage();
            }
        }

        /// <summary>
        /// Maximale Schritte in der Steps Liste.
        /// </summary>
        protected override int MaxSteps
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns true as soon as one FB variable of block fbNo differs from the InitialDevData
        /// snapshot, checked in a fixed order. FbType must exist on both sides, or the result is
        /// false; every later variable missing on either side is simply skipped.
        /// </summary>
        public bool WellAppDownloadRequired(int fbNo)
        {
            if (InitialDevData == null) return false;

            InstanceVariable curVar = this.arg.Variables.GetVariable("FbType", "FB", fbNo);
            InstanceVariable initVar = InitialDevData.GetVariable("FbType", "FB", fbNo);
            if (curVar == null) return false;
            if (initVar == null) return false;
            // The comparison is on value strings, so "1.0" and "1" count as different even when
            // they are numerically equal.
            if (curVar.ValueStr != initVar.ValueStr) return true;

            curVar = this.arg.Variables.GetVariable("FbDensity", "FB", fbNo);
            initVar = InitialDevData.GetVariable("FbDensity", "FB", fbNo);
            if (curVar != null && initVar != null)
            {
                if (curVar.ValueStr != initVar.ValueStr) return true;
            }
            curVar = this.arg.Variables.GetVariable("FbDensityUnitSel", "FB", fbNo);
            initVar = InitialDevData.GetVariable("FbDensityUnitSel", "FB", fbNo);
            if (curVar != null && initVar != null)
            {
                if (curVar.ValueStr != initVar.ValueStr) return true;
            }
            curVar = this.arg.Variables.GetVariable("FbUnitSel", "FB", fbNo);
            initVar = InitialDevData.GetVariable("FbUnitSel", "FB", fbNo);
            if (curVar != null && initVar != null)
            {
                if (curVar.ValueStr != initVar.ValueStr) return true;
            }
            curVar = this.arg.Variables.GetVariable("FbSensorType", "FB", fbNo);
            initVar = InitialDevData.GetVariable("FbSensorType", "FB", fbNo);
            if (curVar != null && initVar != null)
            {
                if (curVar.ValueStr != initVar.ValueStr) return true;
            }
            curVar = this.arg.Variables.GetVariable("FbSourceBlock", "FB", fbNo);
            initVar = InitialDevData.GetVariable("FbSourceBlock", "FB", fbNo);
            if (curVar != null && initVar != null)
            {
                if (curVar.ValueStr != initVar.ValueStr) return true;
            }
            curVar = this.arg.Variables.GetVariable("FbValueSel", "FB", fbNo);
            initVar = InitialDevData.GetVariable("FbValueSel", "FB", fbNo);
            if (curVar != null && initVar != null)
            {
                if (curVar.ValueStr != initVar.ValueStr) return true;
            }
            curVar = this.arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo);
            initVar = InitialDevData.GetVariable("FbAdjustMinPhysical", "FB", fbNo);
            if (curVar != null && initVar != null)
            {
                if (curVar.ValueStr != initVar.ValueStr) return true;
            }
            curVar = this.arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo);
            initVar = InitialDevData.GetVariable("FbAdjustMaxPhysical", "FB", fbNo);
            if (curVar != null && initVar != null)
            {
                if (curVar.ValueStr != initVar.ValueStr) return true;
            }


            // Reached only when FbType and every variable present on both sides has the same
            // string value.
            return false;
        }
        #endregion
    }
    /// <summary>
    /// Holds the sensor and well values shared between the assistant pages; SensorSetupInit fills
    /// only the well unit and well head height, and the other values keep their defaults until set.
    /// </summary>
    public class SensorSetupParameter
    {
        public void SensorSetupInit(DtmMethodArgument arg)
        {
            // Sensor type comes from block 1 as a parsed string. For type 10 the well unit is
            // taken from FbScalingUnitSel only when it is one of the five listed length units,
            // with 45 in every other case; other sensor types copy FbUnitSel.
            if (int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", 1).ValueStr) == 10) // Oberflächensensor
            {
                switch (arg.Variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt)
                {
                    case 44:    // feet
                    case 45:    // meter
                    case 47:    // inch
                    case 48:    // mm
                    case 49:    // cm
                        wellUnit = arg.Variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt;
                        break;
                    default:
                        wellUnit = 45;
                        break;
                }
            }
            else wellUnit = arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt;
            // Set from block 1's FbScalingMax whatever the sensor type.
            wellHeadHeight = arg.Variables.GetVariable("FbScalingMax", "FB", 1).ValueDbl;   
        }

        #region properties
        /// <summary>
        /// Defaults 20 and 4 for the range, and 39 for its unit, stay in place unless a caller sets
        /// them; SensorSetupInit does not touch them.
        /// </summary>
        double measRangeMax = 20;
        public double MeasRangeMax
        {
            get { return this.measRangeMax; }
            set { this.measRangeMax = value; }
        }
        double measRangeMin = 4;
        public double MeasRangeMin
        {
            get { return this.measRangeMin; }
            set { this.measRangeMin = value; }
        }
        int measRangeUnit = 39;
        public int MeasRangeUnit
        {
            get { return this.measRangeUnit; }
            set { this.measRangeUnit = value; }
        }
        int wellUnit = 45;
        public int WellUnit
        {
            get { return this.wellUnit; }
            set { this.wellUnit = value; }
        }
        double wellHeadHeight = 0;
        public double WellHeadHeight
        {
            get { return this.wellHeadHeight; }
            set { this.wellHeadHeight = value; }
        }
        /// <summary>
        /// Stays 0 until a caller sets it.
        /// </summary>
        double wellDeep = 0;
        public double WellDeep
        {
            get { return this.wellDeep; }
            set { this.wellDeep = value; }
        }
        #endregion

    }

    /// <summary>
    /// Application settings chosen on the measuring function page. -1 means nothing chosen yet;
    /// the pages then take the first list entry.
    /// </summary>
    public class AppSetupParameter
    {
        /// <summary>
        /// getNextStep routes only the values 0, 1, 2 and 3 after the MeasFunction step.
        /// </summary>
        public int Application { get; set; } = -1;
        public int AppUnit { get; set; } = -1;
        /// <summary>
        /// Read only when Application is 1; it picks the Isco, formula, Mcert, scaling or general
        /// linearisation page.
        /// </summary>
        public int AppOpenChannelType { get; set; } = -1;
        public int AppOpenChannelTypePreselection { get; set; } = -1;
    }

    /// <summary>
    /// Flow formula settings (Q = K * h^Exp) of the formula linearisation page. A flow unit of -1
    /// means none was chosen yet.
    /// </summary>
    public class LinFormulaParameter
    {
        public double FactorK { get; set; }
        public double ExponentExp { get; set; }
        public double MinFlowHeight { get; set; }
        public int FlowUnit { get; set; } = -1;
    }

    /// <summary>
    /// Flume and flow unit chosen on the Isco linearisation page; -1 means none was chosen yet.
    /// </summary>
    public class LinIscoParameter
    {
        public int FlumeTypeList { get; set; } = -1;
        public int FlowUnit { get; set; } = -1;
    }
}
