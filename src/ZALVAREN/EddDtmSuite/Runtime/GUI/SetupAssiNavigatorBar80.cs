/*
 * Runs a setup wizard for a device. It decides which step follows the current one, how many steps
 * appear in the "step x of y" text, and which page control shows each step. The constructor sets
 * the step count from the bus type and a HART check, and saves the device variables when they are
 * fully loaded. getNextStep goes from deviceData through application, mountingCorrection and
 * adjustment. It then branches by bus type to output2, outputPA or straight to additional, which
 * is marked as the last step before final. getPageControl builds its page text from maxStep, so
 * the step count must be adjusted before the page is requested.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;
using System.IO;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  public class SetupAssiNavigatorBar80 : AssiNavigator, ISetupAssiNavigator
  {
    public enum Modes {internet = 0, file = 1, manual = 2, expert = 3 };
    public enum RestoreModes {dtm = 0, file = 1, none = 2};
    public SetupAssiNavigatorBar80.Modes Mode;
    public SetupAssiNavigatorBar80.RestoreModes RestoreMode;
    public string SerialNumber;
    public bool SaveSpecialParameters = false;
    public bool SaveFalseSignals = false;
    /// <summary>
    /// Holds the serialized instance variables, or stays empty unless both DeviceName and
    /// Serialnumber report allDataLoaded when the wizard is built.
    /// </summary>
    public string DevDataBackup = "";
    public string OnlineXmlData;
    public string FileXmlData;
    public string DtmSubDevTypeId; //saves the device information which uses the DTM
    public string DeviceSubDevTypeId = ""; // saves the device information which is connected to this dtm
    public string DeviceName;
    public int DeviceVersion;

    ZALVAREN.EddDtmSuite.Runtime.DtmContext context;

    /// <summary>
    /// Total step count shown to the user; the constructor replaces the initial 7 and getNextStep
    /// may raise it once.
    /// </summary>
    int maxStep = 7;
    string m_currentPageInfo = "";
    /// <summary>
    /// Guards the one-time increment of maxStep so leaving deviceData again does not add the output
    /// 2 step a second time.
    /// </summary>
    bool SecCurrentCheck = false;

    public SetupAssiNavigatorBar80(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument assiData, string assistentType) :
      base(assiData, assistentType)
    {
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument methodArgument = assiData;
      DevDataBackup = "";
      dictionary = methodArgument.Dictionary;
      context = methodArgument.Context;
      DtmSubDevTypeId = methodArgument.Context.DeviceTypeId;
      DeviceSubDevTypeId = "";
      downloadRequest = AssiNavigator.DownloadRequestMode.no;

      // get complete backup, if complete data is available. It is needed in case the user deleted data
      if (methodArgument.Variables.GetVariable("DeviceName").Status==
        InstanceDataStatusTypes.allDataLoaded && methodArgument.Variables.GetVariable("Serialnumber").Status==
        InstanceDataStatusTypes.allDataLoaded)
        DevDataBackup = methodArgument.Variables.Serialize();

      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3BarFunctions p3bar = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3BarFunctions();
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId devId = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId(context.DeviceTypeId);
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId.BusTypes busType = devId.BusType;
      // Worked example: a HART device starts at 6, drops to 5 here, and returns to 6 later if
      // current output 2 turns out to be visible.
      maxStep = 6;// the max step vary according to the connected device.
      if (p3bar.IsHart(methodArgument) == true) maxStep = maxStep - 1;
      if (busType == ZalvarenSubDeviceId.BusTypes.vbus) maxStep=maxStep-1; // Only used for Simulator
    }

    protected override ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep getFirstStep(object assiData)
    {
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument methodArgument = assiData as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument;
      ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep firstStep = null;
      labelId = ""; // no Id is valid because for the first step there is no description in the swp-File
      // The wizard starts at deviceData as step 1; the intro case in getNextStep only applies if
      // the current step is named intro.
      firstStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("deviceData", 1, "");
      return firstStep;
    }

    protected override ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep getNextStep(object assiData)
    {
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument methodArgument = assiData as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument;
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3BarFunctions p3bar = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3BarFunctions();
      ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep nextStep = null;

      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId devId = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId(context.DeviceTypeId);
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId.BusTypes busType = devId.BusType;

      // Each step number is the previous one plus one; a name not listed here, such as final,
      // leaves nextStep null.
      switch (base.CurrentStep.Name)
      {
        case "intro":
          nextStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("deviceData", base.CurrentStep.No + 1, "");
          break;

        case "deviceData":
          nextStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("application", base.CurrentStep.No + 1, "");
          // Output 2 visibility is only known after device data is read, so the extra step is
          // counted here rather than in the constructor.
          if (p3bar.CurrentOutput2Visible(methodArgument)==true && SecCurrentCheck == false)
          {
            maxStep = maxStep+1;
            SecCurrentCheck = true;
          }
          break;

        case "application":
          nextStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("mountingCorrection", base.CurrentStep.No + 1, "");
          break;

        case "mountingCorrection":
          nextStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("adjustment", base.CurrentStep.No + 1, "");
          break;

        case "adjustment":
          // Bus types not listed leave nextStep null after adjustment.
          switch (busType)
          {
            case ZalvarenSubDeviceId.BusTypes.hart2L1:
            case ZalvarenSubDeviceId.BusTypes.hart2L2:
            case ZalvarenSubDeviceId.BusTypes.hart4L:
              // A HART device with output 2 visible gets the extra output2 page; otherwise
              // additional follows directly and ends the wizard.
              if (p3bar.CurrentOutput2Visible(methodArgument) == true)
                {
                  nextStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("output2", base.CurrentStep.No + 1, "");
                }
                else
                {
                  nextStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("additional", base.CurrentStep.No + 1, "");
                  nextStep.LastStep = true;
                }
              break;
            case ZalvarenSubDeviceId.BusTypes.pb:
              nextStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("outputPA", base.CurrentStep.No + 1, "");
              break;
            case ZalvarenSubDeviceId.BusTypes.vbus:
              nextStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("additional", base.CurrentStep.No + 1, "");
              nextStep.LastStep = true;
              break;
          }
          break;

        // Both output pages lead to additional, which is flagged as the last step, so final is
        // only reached by moving on from it.
        case "output2":
        case "outputPA":
          nextStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("additional", base.CurrentStep.No + 1, "");
          nextStep.LastStep = true;
          break;

        case "additional":
          nextStep = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep("final", base.CurrentStep.No + 1, "");
          break;
      }
      return nextStep;
    }
    /// <summary>
    /// Gives the base navigator the same adjusted count that the page text uses.
    /// </summary>
    protected override int MaxSteps
    {
      get
      {
        return maxStep;
      }
    }

    public override IPageInterface getPageControl()
    {
      // Fills the dictionary text with the current step number and maxStep, for example 3 and 6
      // for step 3 of 6. It is rebuilt on every call, so any value stored through CurrentPageInfo
      // is overwritten.
      m_currentPageInfo = dictionary.Text("editor_sId_120104_144753", base.CurrentStep.No.ToString(), maxStep.ToString());

      // A new page instance is created on each call; final and any unlisted name return null.
      switch (base.CurrentStep.Name)
      {
        case "deviceData":
          return new DeviceDataPageBar80();
        case "mountingCorrection":
          return new SensorMountingCorrectionBar80();
        case "application":
          return new ApplicationPageBar80();
        case "adjustment":
          return new AdjustmentPageBar80();
        case "output":
          return new OutputPageBar80();
        case "output2":
          return new Output2PageBar80();
        case "outputPA":
          return new OutputPAPageBar80();
        case "additional":
          return new AdditionalPageBar80();
        case "final":
          break;
      }

      return null;

    }
    /// <summary>
    /// Exposes only the step number from the base step, for the ISetupAssiNavigator interface.
    /// </summary>
    public int CurrentStep
    {
      get
      {
        return base.CurrentStep.No;
      }
    }
    /// <summary>
    /// The setter lets outside code replace the count; later getNextStep increments and page texts
    /// then work from that value.
    /// </summary>
    public int MaxStep
    {
      get
      {
        return maxStep;
      }
      set
      {
        maxStep = value;
      }
    }
    public string CurrentPageInfo
    {
      get{ return m_currentPageInfo;}
      set{m_currentPageInfo = value; }
    }
  }
}
