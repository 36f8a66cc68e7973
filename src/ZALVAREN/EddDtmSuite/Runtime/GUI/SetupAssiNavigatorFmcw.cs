/*
 * Drives a setup wizard as a sequence of named steps, choosing the next step and its page from the
 * current step's name and the device's bus type, which is read from the context's device type id.
 * The constructor fixes the step count and, when device name and serial number are already fully
 * loaded, stores a serialized copy of the instance variables. The base navigator then calls
 * getFirstStep once and getNextStep on each advance, and getPageControl builds the page for
 * whichever step is current. The step counter and the total are shown to the user through
 * CurrentPageInfo.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Communication;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class SetupAssiNavigatorFmcw : AssiNavigator, ISetupAssiNavigator
    {
        #region public vars

        // Moden des Assistenten
        public Modes Mode;

        // Rschreiben der Gerätedaten nach Fehlerabbruch (download, upload)
        public RestoreModes RestoreMode;

        // Seriennumer des Gerätes
        public string SerialNumber;

        public bool SaveSpecialParameters;
        public bool SaveFalseSignals;

        // Daten des über die Seriennummer ausgewählten Gerätes
        public string DevDataBackup;

        public string OnlineXmlData;
        public string FileXmlData;
        public string DtmSubDevTypeId;
        public string DeviceSubDevTypeId;
        public string DeviceName;
        public int DeviceVersion;

        public enum Modes
        {
            internet = 0,
            file = 1,
            manual = 2,
            expert = 3
        };

        public enum RestoreModes
        {
            dtm = 0,
            file = 1,
            none = 2
        };
        #endregion

        #region private vars

        DtmContext context;

        bool interfaceGasPhase = true;
        /// <summary>
        /// Total number of steps shown to the user; the constructor sets it from the bus type, and
        /// the public MaxStep setter can override it later.
        /// </summary>
        int maxStep = 4;
        #endregion

        #region constructor
        public SetupAssiNavigatorFmcw(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
            DtmMethodArgument assiDataX = assiData;

            DevDataBackup = "";

            this.dictionary = assiDataX.Dictionary;
            this.context = assiDataX.Context;

            // The context's device type id is also decoded into the bus type, which decides the
            // step count here and the step order in getNextStep.
            this.DtmSubDevTypeId = assiDataX.Context.DeviceTypeId;
            this.DeviceSubDevTypeId = "";

            this.downloadRequest = DownloadRequestMode.no;

            // if the device data are already loaded, they are kept as backup so the user need not edit step 1
            if (assiDataX.Variables.GetVariable("DeviceName").Status == InstanceDataStatusTypes.allDataLoaded &&
                assiDataX.Variables.GetVariable("Serialnumber").Status == InstanceDataStatusTypes.allDataLoaded)
            {
                // Filled only when both variables report allDataLoaded; otherwise it stays the
                // empty string set above.
                DevDataBackup = assiDataX.Variables.Serialize();
            }

            P3PulsFlexFunctions p3PulsFlexFunctions = new P3PulsFlexFunctions();
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busArt = zalvarenSubDeviceId.BusType;

            maxStep = 4;
            // Fieldbus devices get the extra outputPA step, so the count must match the step path
            // in getNextStep: ff runs deviceData 1, application 2, adjustment 3, outputPA 4,
            // additional 5, while HART and pb end with additional as step 4.
            if (busArt == ZalvarenSubDeviceId.BusTypes.ff) maxStep++;
        }
        #endregion

        #region AssiNavigator abstract Methods
        protected override AssiStep getFirstStep(object assiData)
        {
            DtmMethodArgument assiDataX = assiData as DtmMethodArgument;
            AssiStep newAssiStep = null;
            // Clears the label id inherited from the base class before the wizard starts.
            this.labelId = "";

            // The wizard starts at deviceData numbered 1, so the intro step is never entered from
            // here.
            newAssiStep = new AssiStep("deviceData", 1, "");

            return newAssiStep;
        }

        protected override AssiStep getNextStep(object assiData)
        {
            DtmMethodArgument assiDataX = assiData as DtmMethodArgument;
            P3PulsFlexFunctions p3PulsFlexFunctions = new P3PulsFlexFunctions();
            AssiStep newAssiStep = null;
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busArt = zalvarenSubDeviceId.BusType;

            // Each step number is the current number plus one, so numbering stays consecutive. The
            // step named final, and any unknown name, returns null.
            switch (base.CurrentStep.Name)
            {
                case "intro":
                    newAssiStep = new AssiStep("deviceData", base.CurrentStep.No + 1, "");
                    break;

                case "deviceData":
                    newAssiStep = new AssiStep("application", base.CurrentStep.No + 1, "");
                    break;

                case "application":
                    newAssiStep = new AssiStep("adjustment", base.CurrentStep.No + 1, "");
                    break;

                case "adjustment": // Outputparameter

                    // For bus types not listed here, newAssiStep stays null, so no step follows
                    // adjustment.
                    switch (busArt)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            newAssiStep = new AssiStep("additional", base.CurrentStep.No + 1, "");
                            // additional is marked LastStep on every path that reaches it; the
                            // final step after it has no page.
                            newAssiStep.LastStep = true;
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            newAssiStep = new AssiStep("outputPA", base.CurrentStep.No + 1, "");
                            break;
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            newAssiStep = new AssiStep("additional", base.CurrentStep.No + 1, "");
                            newAssiStep.LastStep = true;
                            break;
                    }
                    break;

                case "outputPA":
                    newAssiStep = new AssiStep("additional", base.CurrentStep.No + 1, "");
                    newAssiStep.LastStep = true;
                    break;

                case "additional":
                    newAssiStep = new AssiStep("final", base.CurrentStep.No + 1, "");
                    break;

                default:
                    break;

            }

            return newAssiStep;
        }

        protected override int MaxSteps
        {
            get
            {
                return this.maxStep;
            }
        }

        public override IPageInterface getPageControl()
        {
            // The page caption gets two arguments, the current step number and maxStep, e.g. "3"
            // and "5" on the adjustment step of a fieldbus device.
            currentPageInfo = dictionary.Text("editor_sId_120104_144753", base.CurrentStep.No.ToString(), this.maxStep.ToString());

            switch (base.CurrentStep.Name)
            {
                case "deviceData":
                    // A new page instance is created on each call; none is cached between steps.
                    return new DeviceDataPageFmcw();

                case "application":
                    return new ApplicationPageFmcw();

                case "adjustment":
                    return new AdjustmentPageFmcw();

                case "outputPA":
                    return new OutputPAPageFmcw();

                case "additional":
                    return new AdditionalPageFmcw();

                case "final":
                    // final returns null like an unknown step name, so the caller receives no page
                    // for it.
                    return null;
                default:
                    return null;
            }
        }
        #endregion



        public bool InterfaceGasPhase
        {
            get { return interfaceGasPhase; }
            set { interfaceGasPhase = value; }
        }

        /// <summary>
        /// Exposes only the current step's number; the step's name is read through base.CurrentStep
        /// inside this class.
        /// </summary>
        public int CurrentStep
        {
            get
            {
                return base.CurrentStep.No;
            }
        }

        public int MaxStep
        {
            get { return maxStep; }
            set { maxStep = value; }
        }

        string currentPageInfo = "";

        /// <summary>
        /// Rewritten by every getPageControl call, so a value set from outside lasts only until the
        /// next page is built.
        /// </summary>
        public string CurrentPageInfo
        {
            get { return currentPageInfo; }
            set { currentPageInfo = value; }
        }


    }

}
