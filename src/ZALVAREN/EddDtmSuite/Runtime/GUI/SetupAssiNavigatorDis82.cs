using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class SetupAssiNavigatorDis82 : AssiNavigator
    {
        public enum Modes { internet, file, manual, expert };                               // possible modes of this assistant
        public enum RestoreModes { dtm, file, none };                                       // possible modes for the restore

        public Modes Mode;                                                                  // current mode of this assistant
        public RestoreModes RestoreMode;                                                    // current restore mode of this assistant
        public string SerialNumber;                                                         // device serial number read from the device
        public bool SaveSpecialParameters;                                                  // save the special parameters to file system or not
        public string DevDataBackup;                                                        // keep a Dtm Data backup for restore if necessary

        public string OnlineXmlData;                                                        // XML data from connected device
        public string FileXmlData;                                                          // XML data from XML file

        public string DtmSubDevTypeId;                                                      // Sub device type id from context
        public string DeviceSubDevTypeId;                                                   // Sub device type id from device
        public string DeviceName;                                                           // Device name (product designation) from device
        public int DeviceVersion;                                                           // Device version (e.g. 015902)                             

        private DtmContext context;

        public SetupAssiNavigatorDis82(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
            // assiData must be a DtmMethodArgument; any other type gives null here and the next
            // line throws.
            DtmMethodArgument MArg = assiData;
            DevDataBackup = "";
            dictionary = MArg.Dictionary;
            context = MArg.Context;
            DtmSubDevTypeId = MArg.Context.DeviceTypeId;
            DeviceSubDevTypeId = "";
            downloadRequest = DownloadRequestMode.no;

            // A backup is kept only when both DeviceName and Serialnumber report LimitsInvalid;
            // otherwise DevDataBackup stays empty.
            if (MArg.Variables.GetVariable("DeviceName").Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified &&
                MArg.Variables.GetVariable("Serialnumber").Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
            {
                DevDataBackup = MArg.Variables.Serialize();
            }
            DisFunctions myDisFunctions = new DisFunctions();
            ZalvarenSubDeviceId mSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
        }
        // sets the first setep of the navigator
        protected override DeviceDescription.AssiStep getFirstStep(Object assiData)
        {
            DtmMethodArgument MArg = assiData as DtmMethodArgument;
            AssiStep myStep = null;
            labelId = "";
            // Numbering starts at 1 so that the page count ends at maxStep.
            myStep = new AssiStep("deviceData", 1, "");
            return myStep;
        }

        // sets the next setep of the navigator
        protected override DeviceDescription.AssiStep getNextStep(object assiData)
        {
            DtmMethodArgument MArg = assiData as DtmMethodArgument;
            AssiStep myStep = null;
            ZalvarenSubDeviceId mSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);

            switch (base.CurrentStep.Name)
            {
                case "intro":
                    myStep = new AssiStep("deviceData", base.CurrentStep.No + 1, ""); ;
                    break;

                case "deviceData":
                    myStep = new AssiStep("display", base.CurrentStep.No + 1, "");
                    break;

                case "display":
                    //check the settings
                    int pageTypeId = MArg.Variables.GetVariable("PlicscomPageIdSel").ValueInt;
                    int numDisplayedValues = 1;
                    // Reads 1 displayed value for ids up to 10002; above that the count is id
                    // minus 10001, so 10003 gives 2 and 10004 gives 3.
                    if (pageTypeId > 10002)
                        numDisplayedValues = pageTypeId - 10001;

                    for (int i = 1; i <= numDisplayedValues; i++)
                    {
                        // One displayed value set to 3 is enough to need the scaling page.
                        if (MArg.Variables.GetVariable($"DisplayedValue{i}Sel").ValueInt == 3)
                        {
                            //the scaling page is necessary
                            myStep = new AssiStep("scaling", base.CurrentStep.No + 1, "");
                            // Leaves only the for loop; the switch is left at the break below.
                            break;
                        }
                    }
                    // Reached with myStep null only when no displayed value needed scaling.
                    if (myStep == null)
                    {
                        // Skipping scaling still adds 2, so the additional page is always number 4
                        // (display 2 + 2), matching maxStep.
                        myStep = new AssiStep("additional", base.CurrentStep.No + 2, "");
                        // Marks additional as the last page when scaling is skipped.
                        myStep.LastStep = true;
                    }
                    break;

                case "scaling":
                    myStep = new AssiStep("additional", base.CurrentStep.No + 1, "");
                    //last page so it is finished
                    myStep.LastStep = true;
                    break;

                // Returning null after the last page ends the navigation.
                case "additional":
                    //this was the last page
                    myStep = null;
                    break;

                // Unknown step names end the navigation.
                default:
                    myStep = null;
                    break;
            }

            return myStep;
        }

        // returns the steps of this navigator
        protected override int MaxSteps { get { return maxStep; } }

        /// <summary>
        /// Equals the highest step number reached: deviceData 1, display 2, scaling 3, additional
        /// 4.
        /// </summary>
        int maxStep = 4;
        string currentPageInfo = "";

        // returns the page to the current step
        public override IPageInterface getPageControl()
        {
            // Built on every call so the page info follows the current step number and maxStep.
            currentPageInfo = dictionary.Text("editor_sId_120104_144753", base.CurrentStep.No.ToString(), maxStep.ToString());
            switch (base.CurrentStep.Name)
            {
                case "deviceData":
                    return new DeviceDataPageDis82();
                    
                case "scaling":
                    return new ScalingPageDis82();

                case "display":
                    return new DisplayPageDis82();

                case "additional":
                    return new AdditionalPageDis82();

                // "final" and unknown step names have no page and return null.
                case "final":
                    break;
            };
            return null;
        }

        // gets the current step number
        public int CurrentStep { get { return (base.CurrentStep.No); } }

        // gets/sets the last step number
        public int MaxStep { get { return maxStep; } set { maxStep = value; } }

        public string CurrentPageInfo { get { return currentPageInfo; } set { currentPageInfo = value; } }       

    }// endclass SetupAssiNavigatorDis82
}// endnamespace GUI
