/*
 * Runs a hardware exchange wizard: each next page is chosen from the current step name, the chosen
 * Mode and RestoreMode, and, for SIL devices, the verification result kept in the action field.
 * The constructor stores a serialized copy of the connected device's variables in DevDataBackup
 * when both the device name and the serial number are fully loaded. getNextStep and getPageControl
 * share the step names, and getPageControl maps every name that getNextStep produces to a page.
 * ConvertServiceXml copies parameters from the newest device entry of a P2 service document into a
 * P3 service document, hides parameters not marked for mandatory download, and rebuilds the order
 * text rows through importOrderText.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using DtmLibrary = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.CsrHwExchange;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// Holds the wizard's shared state, which the pages read and write through the public fields and
  /// properties between calls to getNextStep.
  /// </summary>
  public class HwExNavigator : AssiNavigator
  {

    #region member
    /// <summary>
    /// Manual and expert lead to the same "manual" step and differ only in the text that ModeText
    /// returns.
    /// </summary>
    public enum Modes { internet, file, manual, expert };
    /// <summary>
    /// Decides which step follows "restore": dtm goes straight to "final", file goes to
    /// "fileRestore" and none goes to "noRestore".
    /// </summary>
    public enum RestoreModes { dtm, file, none };
    public Modes Mode;
    public RestoreModes RestoreMode;
    public string SerialNumber;
    public bool SaveSpecialParameters;
    public bool SaveFalseSignals;
    /// <summary>
    /// Holds the serialized device variables, or stays empty when the device data was not fully
    /// loaded at construction.
    /// </summary>
    public string DevDataBackup;
    public string OnlineXmlData;
    public string FileXmlData;
    /// <summary>
    /// Taken from the context's device type at construction; DeviceSubDevTypeId starts empty, and
    /// while it is empty IsDeviceLabelVisible, IsP3Device and IsP3CalibrationDevice all return
    /// false.
    /// </summary>
    public string DtmSubDevTypeId;
    public string DeviceSubDevTypeId;
    public string DeviceName;
    public int DeviceVersion;
    public DeviceIdentData IdentData;

    private DtmContext context;
    private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId.MeasuringTypes measType;

    private bool silDevice;
    // Verify:
    private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SilFunctions.Actions action;
    /// <summary>
    /// While this is null the "fileP4" step continues to "restore"; once a page sets it, the wizard
    /// enters the verification chain at "string".
    /// </summary>
    internal CsrHwExchangeSil verifyData;

    #endregion

    #region constructor
    public HwExNavigator(DtmMethodArgument assiData, string assistentType)
      : base(assiData, assistentType)
    {
      DtmMethodArgument args = assiData;

      // Backup of device data
      DevDataBackup = "";

      this.dictionary = args.Dictionary;
      this.IdentData = null;
      this.context = args.Context;
      this.DtmSubDevTypeId = args.Context.DeviceTypeId;
      this.DeviceSubDevTypeId = "";
      this.downloadRequest = DownloadRequestMode.yes;

      // Verify
      this.action = DtmLibrary.SilFunctions.Actions.verification;
      this.verifyData = null;
      this.silDevice = false;

      // Is device connected, read data for backup.
      if (args.Variables.GetVariable("DeviceName").Status == Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded &&
        args.Variables.GetVariable("Serialnumber").Status == Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
      {
        DevDataBackup = args.Variables.Serialize();
      }
    }

    /// <summary>
    /// Replaces the context that IsDeviceLabelVisible, importOrderText and DeleteOrderText read the
    /// device type and function namespace from.
    /// </summary>
    public void SetContext(DtmContext context)
    {
      this.context = context;
    }

    public DtmLibrary.ZalvarenSubDeviceId.MeasuringTypes MeasType
    {
      get { return measType; }
      set { measType = value; }
    }
    /// <summary>
    /// Returns P3Functions.IsPuls4x for the current DeviceSubDevTypeId; when it is true, the file
    /// path uses the "fileP4" step instead of "file".
    /// </summary>
    public bool IsPuls6X
    {
      get { return DtmLibrary.P3Functions.IsPuls4x(DeviceSubDevTypeId); }
    }


    #endregion

    #region overrides


    /// <summary>
    /// Always starts at the "intro" step with number 1, after clearing labelId.
    /// </summary>
    protected override AssiStep getFirstStep(object assiData)
    {
      DtmMethodArgument args = assiData as DtmMethodArgument;
      AssiStep firstStep = null;
      labelId = "";

      firstStep = new AssiStep("intro", 1, "");

      return firstStep;
    }

    /// <summary>
    /// Works as a state machine keyed on the current step name, numbering each new step one past
    /// the current one. It returns null where no case applies, for example after the three
    /// verification error steps, or from "selectionSil" when Mode is manual or expert.
    /// </summary>
    protected override AssiStep getNextStep(object assiData)
    {
      DtmMethodArgument args = assiData as DtmMethodArgument;
      AssiStep nextStep = null;

      switch (CurrentStep.Name)
      {
        case "intro":
          // SilDevice must be set before the wizard leaves the intro step, because this choice
          // splits the exchange path from the verification path.
          if (silDevice)
            nextStep = new AssiStep("selectionSil", CurrentStep.No + 1, "");
          else
            nextStep = new AssiStep("selection", CurrentStep.No + 1, "");
          break;

        case "selection":
          switch (Mode)
          {
            case Modes.internet:
              nextStep = new AssiStep("inet", CurrentStep.No + 1, "");
              break;

            case Modes.file:
              if (this.IsPuls6X)
                nextStep = new AssiStep("fileP4", CurrentStep.No + 1, "");
              else
                nextStep = new AssiStep("file", CurrentStep.No + 1, "");
              break;

            case Modes.manual:
              nextStep = new AssiStep("manual", CurrentStep.No + 1, "");
              break;
            case Modes.expert:
              nextStep = new AssiStep("manual", CurrentStep.No + 1, "");
              break;
          }
          break;
        case "inet":
          if (this.IsPuls6X)
            nextStep = new AssiStep("fileP4", CurrentStep.No + 1, "");
          else
            nextStep = new AssiStep("file", CurrentStep.No + 1, "");
          break;
        case "file":
        case "manual":
          nextStep = new AssiStep("restore", CurrentStep.No + 1, "");
          break;
        case "fileP4":
          // Choosing a file on the fileP4 page either continues the normal restore path or, when
          // verification data was loaded, goes into the verification chain.
          if (this.verifyData == null)
          {
            nextStep = new AssiStep("restore", CurrentStep.No + 1, "");

          }
          else
          {
            nextStep = new AssiStep("string", CurrentStep.No + 1, "");
          }
          break;
        case "restore":
          // Three separate checks, one for each RestoreModes value, so exactly one of them sets
          // the next step.
          if (RestoreMode == RestoreModes.dtm)
          {
            nextStep = new AssiStep("final", CurrentStep.No + 1, "");
            nextStep.LastStep = true;
          }
          if (RestoreMode == RestoreModes.file)
          {
            nextStep = new AssiStep("fileRestore", CurrentStep.No + 1, "");
          }
          if (RestoreMode == RestoreModes.none)
          {
            nextStep = new AssiStep("noRestore", CurrentStep.No + 1, "");
          }
          break;
        // The file restore and no-restore paths meet again at the final step, which ends the
        // wizard.
        case "fileRestore":
        case "noRestore":
          nextStep = new AssiStep("final", CurrentStep.No + 1, "");
          nextStep.LastStep = true;
          break;

        // Verify-Schritte
        case "selectionSil":
          // Only the internet and file modes are handled here; any other mode leaves nextStep
          // null.
          switch (Mode)
          {
            case Modes.internet:
              nextStep = new AssiStep("inetSil", CurrentStep.No + 1, "");
              break;

            case Modes.file:
              nextStep = new AssiStep("fileSil", CurrentStep.No + 1, "");
              break;
          }
          break;
        case "inetSil":
          nextStep = new AssiStep("fileSil", CurrentStep.No + 1, "");
          break;
        case "fileSil":
          nextStep = new AssiStep("string", CurrentStep.No + 1, "");
          break;

        // Verify:
        case "string":
          // On a failed check the wizard ends on an error page, and action is reset to
          // verification so the failure does not carry over into a later check.
          if (this.action == DtmLibrary.SilFunctions.Actions.verificationFailed)
          {
            nextStep = new AssiStep("stepStringError", CurrentStep.No + 1, "");
            nextStep.LastStep = true;
            this.action = DtmLibrary.SilFunctions.Actions.verification;
          }
          else
            nextStep = new AssiStep("snr", CurrentStep.No + 1, "");
          break;
        // Error steps are terminal and return null.
        case "stepStringError":
          break;

        case "snr":
          if (this.action == DtmLibrary.SilFunctions.Actions.verificationFailed)
          {
            nextStep = new AssiStep("stepSnrError", CurrentStep.No + 1, "");
            nextStep.LastStep = true;
            this.action = DtmLibrary.SilFunctions.Actions.verification;
          }
          else
          {
            nextStep = new AssiStep("verifyParams", CurrentStep.No + 1, "");
          }
          break;
        case "stepSnrError":
          break;

        // The last verification check chooses between the parameter error page and "finalSil".
        case "verifyParams":
          if (this.action == DtmLibrary.SilFunctions.Actions.verificationFailed)
          {
            nextStep = new AssiStep("stepParamsError", CurrentStep.No + 1, "");
            nextStep.LastStep = true;
            this.action = DtmLibrary.SilFunctions.Actions.verification;
          }
          else
          {
            nextStep = new AssiStep("finalSil", CurrentStep.No + 1, "");
          }
          // Marks whichever step was chosen as the last one, so "finalSil" also ends the wizard.
          nextStep.LastStep = true;
          break;
        case "stepParamsError":
          break;
      }

      return nextStep;
    }

    /// <summary>
    /// A fixed value that does not depend on which branch the wizard takes.
    /// </summary>
    protected override int MaxSteps
    {
      get { return 3; }
    }

    /// <summary>
    /// Returns actual GUI control handle.
    /// </summary>
    /// <returns></returns>
    public override IPageInterface getPageControl()
    {
      // Builds a new page instance on each call; an unknown step name falls through to null.
      switch (CurrentStep.Name)
      {
        case "intro":
          return new IntroPage();

        case "selection":
          return new SelectionPage();

        case "inet":
          return new InternetPage();

        case "file":
          return new FilePage();

        case "manual":
          // The manual page is chosen by the platform of DeviceSubDevTypeId, so the sub device id
          // must be set before this step.
          if (this.IsP3Device())
            return new ManualPageP3();
          else
            return new ManualPage();

        case "restore":
          return new RestoreDataPage();

        case "noRestore":
          return new NoDownloadPage();

        case "fileRestore":
          return new DtmFilePage();

        case "final":
          return new FinalPage();

        // Verify-Schritte
        case "selectionSil":
          return new SelectionPageSil();

        case "inetSil":
          return new InternetPageSil();

        case "fileSil":
          return new FilePageSil();

        case "string":
          return new VerifyString();

        case "stepStringError":
          return new VerifyInfo();

        case "snr":
          return new VerifySnr();

        case "stepSnrError":
          return new VerifyInfo();

        case "verifyParams":
          return new VerifyParams();

        case "stepParamsError":
          return new VerifyInfo();

        case "finalSil":
          return new VerifyFinal();

        case "fileP4":
          return new HwExchange.FilePageP4();
      }
      return null;
    }

    #endregion

    #region methods

    /// <summary>
    /// Looks up a dictionary text for the current Mode and uses a second set of keys when
    /// IsDeviceLabelVisible is true.
    /// </summary>
    public string ModeText
    {
      get
      {
        string text = "";
        switch (Mode)
        {
          case Modes.internet:
            if (IsDeviceLabelVisible())
              text = this.dictionary.Text("arno_sId_140428_093759");
            else
              text = this.dictionary.Text("bernd_sId_301");
            break;
          case Modes.file:
            if (IsDeviceLabelVisible())
              text = this.dictionary.Text("arno_sId_140428_093850");
            else
              text = this.dictionary.Text("bernd_sId_303");
            break;
          case Modes.manual:
            if (IsDeviceLabelVisible())
              text = this.dictionary.Text("arno_sId_140428_093929");
            else
              text = this.dictionary.Text("bernd_sId_302");
            break;
          case Modes.expert:
            if (IsDeviceLabelVisible())
              text = this.dictionary.Text("arno_sId_140428_095824");
            else
              text = this.dictionary.Text("bernd_sId_370");
            break;
        }
        return text;
      }
    }

    public DtmLibrary.SilFunctions.Actions SilAction
    {
      get { return this.action; }
      set { this.action = value; }
    }

    public bool SilDevice
    {
      get { return this.silDevice; }
      set { this.silDevice = value; }
    }

    /// <summary>
    /// Returns true only when the sub device id is set and either the context device type or the
    /// sub device id equals one of two fixed ids.
    /// </summary>
    public bool IsDeviceLabelVisible()
    {
      if (DeviceSubDevTypeId == "")
        return false;
      else if (context.DeviceTypeId == "160820" || DeviceSubDevTypeId == "160763")
        return true;
      else
        return false;
    }

    /// <summary>
    /// Parses DeviceSubDevTypeId and compares its platform with "P3".
    /// </summary>
    public bool IsP3Device()
    {
      if (DeviceSubDevTypeId == "")
        return false;
      else
      {
        ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(DeviceSubDevTypeId);
        return id.Plattform == "P3";
      }

    }

    /// <summary>
    /// Requires both the P3 platform and the USB measuring type.
    /// </summary>
    public bool IsP3CalibrationDevice()
    {
      if (DeviceSubDevTypeId == "")
        return false;
      else
      {
        ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(DeviceSubDevTypeId);
        if (id.Plattform == "P3" && id.MeasType == ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId.MeasuringTypes.USB)
          return true;
        else
          return false;
      }

    }

    /// <summary>
    /// Maps a device id to a sub device id by IdentData.busType, so IdentData must be set first. It
    /// returns 0 when the bus type or the id has no entry. Types 2 and 3 share their device ids but
    /// map to different ranges: 3070 gives 12163 for bus type 2 and 14163 for bus type 3.
    /// </summary>
    public int GetSubDeviceIdForP3DeviceType(int deviceId)
    {
      int subDeviceId = 0;
      if (this.IdentData.busType == 1)
      {
        switch (deviceId)
        {
          case 25308:
            subDeviceId = 11161;
            break;
          case 25307:
            subDeviceId = 11162;
            break;
          case 25306:
            subDeviceId = 11163;
            break;
          case 25305:
            subDeviceId = 11165;
            break;
          case 25304:
            subDeviceId = 11166;
            break;
          case 25303:
            subDeviceId = 11167;
            break;
          case 25302:
            subDeviceId = 11168;
            break;
          case 25286:
            subDeviceId = 11172;
            break;
        }
      }
      // Profibus
      if (this.IdentData.busType == 2)
      {
        switch (deviceId)
        {
          case 3068:
            subDeviceId = 12161;
            break;
          case 3069:
            subDeviceId = 12162;
            break;
          case 3070:
            subDeviceId = 12163;
            break;
          case 3071:
            subDeviceId = 12165;
            break;
          case 3072:
            subDeviceId = 12166;
            break;
          case 3073:
            subDeviceId = 12167;
            break;
          case 3074:
            subDeviceId = 12168;
            break;
          case 3292:
            subDeviceId = 12172;
            break;
        }
      }
      // DeviceNet
      if (this.IdentData.busType == 3)
      {
        switch (deviceId)
        {
          case 3068:
            subDeviceId = 14161;
            break;
          case 3069:
            subDeviceId = 14162;
            break;
          case 3070:
            subDeviceId = 14163;
            break;
          case 3071:
            subDeviceId = 14165;
            break;
          case 3072:
            subDeviceId = 14166;
            break;
          case 3073:
            subDeviceId = 14167;
            break;
          case 3074:
            subDeviceId = 14168;
            break;
          case 3292:
            subDeviceId = 14172;
            break;
        }
      }

      return subDeviceId;
    }

    /// <summary>
    /// Returns false when the P3 document has no Device node or the P2 document has no device
    /// entries. Otherwise it replaces xmlDocP3 with the converted XML and returns true. Parse
    /// errors from either document are not caught.
    /// </summary>
    public bool ConvertServiceXml(string xmlDocP2, ref string xmlDocP3)
    {
      // get P2-Parameter
      FdtXmlDocument doc = new FdtXmlDocument(xmlDocP2);

      // get P3 document
      XmlDocument docP3 = new XmlDocument();
      docP3.LoadXml(xmlDocP3);

      XmlElement root = (XmlElement)docP3.SelectSingleNode("ServiceDTM3/Devices/Device");
      if (root == null)
        return false;

      // get root element
      FdtXmlElement rootDev = null;
      DeviceVersionInfo newestDev = new DeviceVersionInfo(0, 0, 0);
      FdtXmlElement rootElement = doc.SelectSingleElement("x:ServiceDTM");
      // Keeps the device with the highest Composite version; because the comparison uses >=, the
      // last of several equal versions wins.
      foreach (FdtXmlElement dev in rootElement.SelectElements("x:Devices/x:Device"))
      {
        DeviceVersionInfo devInfo = DeviceVersionInfo.FromString(dev.GetAttribute("version"));
        if (devInfo.Composite >= newestDev.Composite)
        {
          newestDev = new DeviceVersionInfo(devInfo.Composite);
          rootDev = dev;
        }
      }
      if (rootDev == null)
        return false;

      ArrayList nodesToDelete = new ArrayList();

      // get busType
      HwExchangeP2P3Converter.BusTypes busType = HwExchangeP2P3Converter.BusTypes.HART;
      // The bus type stays HART when the fieldbusType attribute is missing; a value that is not
      // numeric makes Int32.Parse throw.
      XmlAttribute busXml = docP3.SelectSingleNode("ServiceDTM3/Devices/Device").Attributes.GetNamedItem("fieldbusType") as XmlAttribute;
      if (busXml != null)
      {
        busType = (HwExchangeP2P3Converter.BusTypes)Int32.Parse(busXml.Value);
      }

      // Mandatory to hidden
      foreach (XmlElement param in docP3.SelectNodes("ServiceDTM3/Devices/Device/Parameter"))
      {
        // Only mandatoryDownload="1" leaves a parameter visible; with "0" the attribute is first
        // set to hidden="0" and then overwritten to "1", and a missing attribute hides it
        // directly.
        bool sichtbar = false;
        if (param.Attributes.GetNamedItem("mandatoryDownload") != null)
        {
          sichtbar = param.GetAttribute("mandatoryDownload") == "1";
          param.SetAttribute("hidden", "0");
        }
        if (!sichtbar)
        {
          param.SetAttribute("hidden", "1");
        }
      }

      HwExchangeP2P3Converter converter = new HwExchangeP2P3Converter(busType);
      // The converter adds to nodesToDelete the names of nodes it treats as removed; only
      // "-Offset" is checked afterwards.
      converter.ConvertParameters(docP3, rootDev, nodesToDelete);

      // Order text is rebuilt after the parameter conversion, from the same P2 device entry.
      importOrderText(docP3, rootDev);

      // A removed offset is handled by hiding the Offset sequence rather than deleting it.
      if (nodesToDelete.Contains("-Offset"))
      {
        XmlElement seq = docP3.SelectSingleNode("ServiceDTM3/Devices/Device/Sequence[@sequenceType=\"Offset\"]") as XmlElement;
        if (seq != null)
        {
          seq.SetAttribute("hidden", "1");
        }
      }

      // overwrite service xml
      xmlDocP3 = docP3.OuterXml;

      return true;
    }

    private void importOrderText(XmlDocument docP3, FdtXmlElement devP2)
    {
      // Expects the context's function namespace to resolve to P3Functions, whose MaxOrderTextRows
      // sets the size of both arrays.
      DtmLibrary.P3Functions functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as DtmLibrary.P3Functions;
      string devOrderText = "";

      string[] partialNameOrderText = new string[functions.MaxOrderTextRows];
      string[] partialValueOrderText = new string[functions.MaxOrderTextRows];

      // Existing order text is removed before the new table is added.
      functions.DeleteOrderText(docP3);

      // first, copy partialVisible
      for (int n = 0; n < functions.MaxOrderTextRows; n++)
      {
        // Each row starts with a single space and then joins the values of E116.I(n;0;t) for t
        // from 0 up to 99, stopping at the first missing part; parts "AB" and "CD" followed by a
        // gap give " AB" plus "CD", that is " ABCD".
        devOrderText = " ";
        for (int t = 0; t < 100; t++)
        {
          FdtXmlElement param = HwExchangeP2P3Converter.FindP2Parameter(devP2, string.Format("E116.I({0};0;{1})", n, t));
          if (param == null)
          {
            break;
          }
          else
          {
            devOrderText += param.GetAttribute("value");
          }
        }
        partialNameOrderText[n] = devOrderText;
      }

      for (int n = 0; n < functions.MaxOrderTextRows; n++)
      {
        // Builds the value column the same way, using index 1 in place of 0.
        devOrderText = " ";
        for (int t = 0; t < 100; t++)
        {
          FdtXmlElement param = HwExchangeP2P3Converter.FindP2Parameter(devP2, string.Format("E116.I({0};1;{1})", n, t));
          if (param == null)
          {
            break;
          }
          else
          {
            devOrderText += param.GetAttribute("value");
          }
        }
        partialValueOrderText[n] = devOrderText;
      }

      // The order text pointer is added before the table that fills it.
      functions.AddOrderTextPointer(docP3, context.DeviceTypeId);
      if (partialNameOrderText[0] == "")
        partialNameOrderText[0] = "Not available!";
      functions.AddOrderTextTable(docP3, partialNameOrderText, partialValueOrderText, context.DeviceTypeId);
    }

    /// <summary>
    /// Resets the order text to defaults: every OrderText child of the Device node is removed, then
    /// a pointer and default rows are written.
    /// </summary>
    public void DeleteOrderText(XmlDocument docP3)
    {
      XmlNode node = null;
      XmlNode root = docP3.SelectSingleNode("ServiceDTM3/Devices/Device");
      // Removes matching children one at a time and searches again until none remain.
      do
      {
        node = root.SelectSingleNode("OrderText");
        if (node != null)
        {
          root.RemoveChild(node);
        }
      } while (node != null);

      DtmLibrary.P3Functions functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as DtmLibrary.P3Functions;
      functions.AddOrderTextPointer(docP3, context.DeviceTypeId);

      // Name row 0 gets "Not available!", and row 19 of both columns gets an empty string. If
      // MaxOrderTextRows is 20, name rows 1 to 18 and value rows 0 to 18 each get a single space.
      functions.AddOrderText(docP3, "PartialNameOrderText", 0, "Not available!", context.DeviceTypeId);
      for (int n = 1; n < functions.MaxOrderTextRows - 1; n++)
        functions.AddOrderText(docP3, "PartialNameOrderText", n, " ", context.DeviceTypeId);
      functions.AddOrderText(docP3, "PartialNameOrderText", 19, "", context.DeviceTypeId);
      for (int n = 0; n < functions.MaxOrderTextRows - 1; n++)
        functions.AddOrderText(docP3, "PartialValueOrderText", n, " ", context.DeviceTypeId);
      functions.AddOrderText(docP3, "PartialValueOrderText", 19, "", context.DeviceTypeId);
    }

    #endregion
  }
}
