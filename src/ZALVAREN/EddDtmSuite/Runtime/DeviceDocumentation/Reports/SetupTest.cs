/*
 * Builds the navigation tree for a setup and function test report, which a documentation renderer
 * turns into a PDF. GenerateSetupTestNavigation reads device variables, dictionary texts and
 * parameter list functions to fill hidden settings, fixed info, comment, result and summary pages.
 * It then calls PrintTopics twice to add the parameter topics that match the chosen test path, and
 * adds an optional photo page and the vendor logo. PrintTopics draws echo curves through
 * GenerateEchoCurve, which reads values through the static VariablesAccess that PrintTopics
 * configures first. The picture generator is kept in one static field shared by all calls, so
 * concurrent reports overwrite each other's generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using DocumentationContracts = ZALVAREN.Documentation.Contracts;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.Enums;
using System.Diagnostics;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Reports
{
  /// <summary>
  /// Navigation für Setup und Test
  /// </summary>

  public static class SetupTest
  {
    /// <summary>
    /// Turns a picture type and a viewer object into a picture string; GenerateEchoCurve invokes it
    /// with a null check, so while it is null, echo curves produce no picture.
    /// </summary>
    static Func<DocumentationContracts.Enums.PictureType, object,string> _pictureGenerator;
    /// <summary>
    /// Replaces the shared generator for all later calls; GenerateSetupTestNavigation also
    /// overwrites it with its own argument.
    /// </summary>
    public static void SetPictureGenerator(Func<DocumentationContracts.Enums.PictureType, object,string> pictureGenerator)
    {
      _pictureGenerator = pictureGenerator;
    }

		/// <summary>
		/// Returns the complete report navigation, or null when the function test mode variable is
		/// not 1, 2 or 3; in that case nothing after the test path switch runs.
		/// </summary>
		[ExportedMethod("GenerateSetupTestNavigation", "PostPageSetupDocumentation")]
    public static ZALVAREN.Documentation.Contracts.Navigation GenerateSetupTestNavigation(
      DtmMethodArgument arg, Func<DocumentationContracts.Enums.PictureType, object, string> pictureGenerator)
    {
      // Stored in the static field so GenerateEchoCurve, reached through PrintTopics, can render
      // echo curves for this report.
      _pictureGenerator = pictureGenerator;
      DocumentationContracts.Navigation result = new DocumentationContracts.Navigation();

      string resultTitle = arg.Dictionary.Text("editor1_sId_20");

      string docType = "Setup";
      string docName = "Setup";
      // Function set for the current namespace, used below for the firmware parameter name, the
      // SIL and WHG checks, list functions and topic printing.
      var funcs = DtmMethodsBase.GetFunctionsByNamespace(
        arg.Context.FunctionNameSpace) as PulsP4Functions;

      string serialNrAscii = arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
      string serialNr = arg.Variables.GetVariable("Serialnumber").ValueStr;
      string deviceName = arg.Variables.GetVariable("DeviceName").ValueStr;
      string deviceTag = arg.Variables.GetVariable("DeviceTag").ValueStr;
      string dtmId = arg.Context.OnlineInfo.SubDeviceType;
      // The firmware version parameter name comes from the function set, not from a fixed string
      // like the other variables.
      string version = arg.Variables.GetVariable(funcs.GetParNameFirmwareVersionAscii()).ValueStr;
      // One timestamp is taken here and reused for the file name, the PDF keywords and the time
      // stamp row, so all three agree.
      DateTime now = DateTime.Now;
      // Stays "---" unless the list function of the test mode parameter yields a matching entry
      // below.
      string method = "---";
      string pchecksumLastLock = arg.Variables.GetVariable("ParameterModificationChecksumLastLock_Crc32Value").ValueStr;
      string pictureInfo = arg.Variables.GetVariable("SetupAssist_PictureInfo").ValueStr;
      string testLocation = arg.Variables.GetVariable("SetupAssist_Location").ValueStr;
      // An empty location is shown as "---".
      if (string.IsNullOrEmpty(testLocation))
      {
        testLocation = "---";
      }
      string orderNumber = arg.Variables.GetVariable("OrderNumberComplete").ValueStr;
      var pages =
        VariableHandling.LoadNavigationPages(arg.Context.DeviceTypeId, arg.Context);

      // Each active approval adds its own line, so SIL plus WHG gives two lines and neither gives
      // an empty string in the Approvals row.
      StringBuilder approvals = new StringBuilder();
      if (funcs.IsSIL(arg))
      {
        approvals.AppendLine(arg.Dictionary.Text("sId_46"));
      }
      if (funcs.IsWHG(arg))
      {
        approvals.AppendLine(arg.Dictionary.Text("6179"));
      }

      // Resolves the readable name of the test mode: the parameter's ListFunction is invoked to
      // get its selection list, and the entry whose name equals the current variable value
      // supplies the label.
      var listFuncParameter = arg.ParameterList.Items.GetItemByName("SetupAssist_FunctionTestMode");
      if (listFuncParameter != null)
      {
        var listFunc = listFuncParameter.PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;
        if (listFunc != null)
        {
          var selectionList = funcs.InvokeFunction(listFunc.Function, arg, null) as DtmLibrary.SelectionList;
          if (selectionList != null)
          {
            var item = selectionList.Items.GetItemByName(arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueStr);
            if (item != null)
            {
              method = item.Label;
            }
          }
        }
      }

      // Builds a dotted path that PrintTopics matches against each topic's Path. Mode 1 with chain
      // check 1 gives "NoFillingChange.EmptyVessel.MeasuringChainCheck"; mode 3 with change value
      // 2 gives "WithFillingChange.LowerBorder"; mode 3 with a change value other than 1 to 3
      // leaves just "WithFillingChange".
      string testPath;
      switch (arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt)
      {
        case 1:
          testPath = "NoFillingChange.EmptyVessel";
          // Only the value 1 adds the chain check suffix; any other value keeps the two-part path.
          if (arg.Variables.GetVariable("SetupAssist_ChainSelectionCheck").ValueInt == 1)
          {
            testPath += ".MeasuringChainCheck";
          }
          break;

        case 2:
          testPath = "NoFillingChange.FilledVessel";
          if (arg.Variables.GetVariable("SetupAssist_ChainSelectionCheck").ValueInt == 1)
          {
            testPath += ".MeasuringChainCheck";
          }
          break;

        case 3:
          testPath = "WithFillingChange";
          switch (arg.Variables.GetVariable("SetupAssist_ChangeValueSelection").ValueInt)
          {
            case 1:
              testPath += ".UpperBorder";
              break;
            case 2:
              testPath += ".LowerBorder";
              break;
            case 3:
              testPath += ".Range";
              break;
          }
          break;
        // Any other mode aborts the whole report before anything is added to result.
        default:
          return null;
      }

      // Gives names like "<serial>_Setup_yyyy-MM-dd_HH-mm-ss.pdf" using local time; hyphens
      // replace the colons of the time.
      result.DocumentFileName = String.Format("{0}_{1}_{2:yyyy-MM-dd_HH-mm-ss}.pdf",
        serialNr, docType, now);
      // Read with a default, so a missing note variable yields an empty string and the comment
      // page shows "---".
      string note = arg.Variables.GetVariableOrDefault("SetupAssist_Note", string.Empty).ValueStr;
      // The keyword string uses UTC time with escaped colons, while the file name and the time
      // stamp row use local time.
      string pdfInfoKeywords = String.Format(
        "Type:{0} SnrAscii:{1} Snr:{2} Tag:{3} DtmId:{4} DeviceName:{5} TimeStamp:{6:yyyy-MM-dd HH\\:mm\\:ss}",
        docName, serialNrAscii, serialNr, deviceTag, dtmId, deviceName, now.ToUniversalTime());

      // The DeviceData entries are hidden (Visible false) and carry headline texts and renderer
      // settings rather than report rows; the flag entries use the value "1".
      DocumentationContracts.ElementResult element = new DocumentationContracts.ElementResult(
        "Headline", string.Empty, resultTitle)
      { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);
      element = new DocumentationContracts.ElementResult(
        "HeadlineDescription", string.Empty, method)
      { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);
      element = new DocumentationContracts.ElementResult(
        "DeviceTag", string.Empty, deviceTag) { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);
      element = new DocumentationContracts.ElementResult(
        "Serialnumber", string.Empty, serialNrAscii) { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);
      element = new DocumentationContracts.ElementResult(
        "DeviceName", string.Empty, deviceName) { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);
      element = new DocumentationContracts.ElementResult(
        "WideLineSpacing", string.Empty, "1") { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);
      element = new DocumentationContracts.ElementResult(
        "HideDeviceDate", string.Empty, "1") { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);
      element = new DocumentationContracts.ElementResult(
        "HideHeadlineNumbers", string.Empty, "1") { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);
      element = new DocumentationContracts.ElementResult(
        "HideSelectionDialog", string.Empty, "1") { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);
      element = new DocumentationContracts.ElementResult(
        "Date", string.Empty, arg.Dictionary.Text("29036")) { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);
      element = new DocumentationContracts.ElementResult(
        "Page", string.Empty, arg.Dictionary.Text("29023")) { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);
      element = new DocumentationContracts.ElementResult(
        "TableBackColorArgb", string.Empty, "-64") { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);
      // Passes the short name of the current dictionary language, the same language used for every
      // Text lookup in this report.
      element = new DocumentationContracts.ElementResult(
        "LanguageId", string.Empty, arg.Dictionary.CurrentLanguage.ShortName) { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);

      /* for PDF metadata */
      element = new DocumentationContracts.ElementResult(
        "PdfInfoTitle", string.Empty, resultTitle) { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);

      /* for PDF metadata */
      element = new DocumentationContracts.ElementResult(
        "PdfInfoKeywords", string.Empty, pdfInfoKeywords) { Synchronized = true, Visible = false };
      result.DeviceData.Add(element);

      // First visible page: device identity and order number, each row labelled with a dictionary
      // text.
      NavPage subNavPage = new NavPage()
      {
        Name = "SetupTestInfo",
        Text = arg.Dictionary.Text("sId_1") + ":",
        Underlined = false
      };
      //deviceName
      element = new DocumentationContracts.ElementResult(
        "DeviceName", arg.Dictionary.Text("28"), deviceName) { Synchronized = true };
      subNavPage.Items.Add(element);
      //deviceTag
      element = new DocumentationContracts.ElementResult(
        "DeviceTag", arg.Dictionary.Text("editor1_sId_235"), deviceTag) { Synchronized = true };
      subNavPage.Items.Add(element);
      //SerialnumberAscii
      element = new DocumentationContracts.ElementResult(
        "Serialnumber", arg.Dictionary.Text("1099"), serialNrAscii) { Synchronized = true };
      subNavPage.Items.Add(element);
      //Version
      element = new DocumentationContracts.ElementResult(
        "Version", arg.Dictionary.Text("2223"), version) { Synchronized = true };
      subNavPage.Items.Add(element);
      //OrdernumberComplete
      element = new DocumentationContracts.ElementResult(
        "OrderNumber", arg.Dictionary.Text("Kopf_sId_171018_67"), orderNumber) { Synchronized = true };
      subNavPage.Items.Add(element);

      result.Items.Add(subNavPage);

      // The comment page always gets a row: the note text, or "---" when the note is empty.
      subNavPage = new NavPage()
      {
        Name = "Comment",
        Text = arg.Dictionary.Text("25") + ":",
        Underlined = false
      };
      element = new DocumentationContracts.ElementResult()
      {
        Name = "Comment",
        Message = String.IsNullOrEmpty(note) ? "---" : note,
        Synchronized = true
      };
      subNavPage.Items.Add(element);

      // Adds blank space after the comment so the page keeps a similar height: an empty or
      // one-line note gets three blank lines, two lines get two, three to five lines a single
      // blank, and six or more lines get no spacer element.
      if (string.IsNullOrEmpty(note))
      {
        element = new DocumentationContracts.ElementResult("Space1", " ", " \n \n ") { Synchronized = true };
      }
      else
      {
        // Lines are counted by '\n', so "a\nb" counts as 2 and a trailing newline counts as an
        // extra line.
        int lineCount = note.Split('\n').Length;
        switch (lineCount)
        {
          case 1: element = new DocumentationContracts.ElementResult("Space1", " ", " \n \n ") { Synchronized = true }; break;
          case 2: element = new DocumentationContracts.ElementResult("Space1", " ", " \n ") { Synchronized = true }; break;
          case 3: element = new DocumentationContracts.ElementResult("Space1", " ", " ") { Synchronized = true }; break;
          case 4: element = new DocumentationContracts.ElementResult("Space1", " ", " ") { Synchronized = true }; break;
          case 5: element = new DocumentationContracts.ElementResult("Space1", " ", " ") { Synchronized = true }; break;
          default: element = null; break;
        }
      }
      // Null only for notes of six or more lines, which take enough space themselves.
      if (element != null)
        subNavPage.Items.Add(element);
      result.Items.Add(subNavPage);

      subNavPage = new NavPage()
      {
        Name = "TestResult",
        Text = arg.Dictionary.Text("editor4_sId_181004_155600") + ":",
        Underlined = false
      };
      // testResult is set to true here, so both result rows in this report show the OK text and
      // the OK marker.
      var testResult = true;
      element = new DocumentationContracts.ElementResult()
      {
        Name = "TestResult",
        Text = arg.Dictionary.Text("editor2_sId_211118_104205"),
        Value = testResult ?
          arg.Dictionary.Text("editor3_sId_210416_151102") :
          arg.Dictionary.Text("editor3_sId_210416_151134"),
        TestResult = GetTestResult(testResult),
        Synchronized = true,
      };
      subNavPage.Items.Add(element);
      // Repeats the test mode label resolved from the selection list, or "---".
      element = new DocumentationContracts.ElementResult(
        "Method", arg.Dictionary.Text("editor2_sId_211118_104339"), method) { Synchronized = true };
      subNavPage.Items.Add(element);
      // The "G" format follows the current culture, unlike the fixed formats used in the file name
      // and keywords.
      element = new DocumentationContracts.ElementResult(
        "TimeStamp", arg.Dictionary.Text("Kopf_sId_171018_69"),
        String.Format("{0:G}", now)) { Synchronized = true };
      subNavPage.Items.Add(element);
      element = new DocumentationContracts.ElementResult()
      {
        Name = "TestLocation",
        Text = arg.Dictionary.Text("editor3_sId_201218_102403"),
        Value = String.IsNullOrEmpty(testLocation) ? "---" : testLocation,
        Synchronized = true
      };
      subNavPage.Items.Add(element);
      //Checksum (ParameterModificationChecksum)
      element = new DocumentationContracts.ElementResult(
        "Checksum", arg.Dictionary.Text("editor2_sId_211118_110858"), pchecksumLastLock) { Synchronized = true };
      subNavPage.Items.Add(element);


      // An empty spacer row separating the checksum from the signature block.
      element = new DocumentationContracts.ElementResult("Space1", "", "") { Synchronized = true };
      subNavPage.Items.Add(element);

      element = new DocumentationContracts.ElementResult()
      {
        Message = arg.Dictionary.Text("editor3_sId_201218_101909"),
        IsBold = true,
        Synchronized = true
      };
      subNavPage.Items.Add(element);

      // Signature block as a two-column table, 40 and 60 wide; the header text of four newlines
      // leaves room to sign above each caption row.
      element = new DocumentationContracts.ElementResult("SignatureLine", "", "");
      element.ArrayElements = new List<ArrayColumn>();
      element.ArrayElements.Add(new DocumentationContracts.ArrayColumn()
      {
        Name = "SignatureDate",
        Text = "\n\n\n\n",
        Width = 40,
        Rows = new List<ElementResult>() {
          new ElementResult(){ Value = arg.Dictionary.Text("editor1_sId_137") }
        }
      });
      element.ArrayElements.Add(new DocumentationContracts.ArrayColumn()
      {
        Name = "TesterSignature",
        Text = "\n\n\n\n",
        Width = 60,
        Rows = new List<ElementResult>() {
          new ElementResult(){ Value = arg.Dictionary.Text("editor4_sId_181004_155639") }
        }
      });
      subNavPage.Items.Add(element);
      result.Items.Add(subNavPage);

      // Summary page; it reuses the page name "TestResult" of the earlier page and sets a tab
      // position of 73 percent, as the topic pages do.
      subNavPage = new NavPage()
      {
        Name = "TestResult",
        Text = arg.Dictionary.Text("editor5_sId_120118_164719"),
        Underlined = true,
        TabPosPercent = 73
      };

      element = new DocumentationContracts.ElementResult()
      {
        Name = "TestResult",
        Text = arg.Dictionary.Text("editor2_sId_211118_104205"),
        Value = testResult ?
          arg.Dictionary.Text("editor3_sId_210416_151102") :
          arg.Dictionary.Text("editor3_sId_210416_151134"),
        TestResult = GetTestResult(testResult),
        Synchronized = true,
      };
      subNavPage.Items.Add(element);

      element = new DocumentationContracts.ElementResult(
        "Approvals", arg.Dictionary.Text("editor2_sId_211118_113544"), approvals.ToString()) { Synchronized = true };
      subNavPage.Items.Add(element);
      element = new DocumentationContracts.ElementResult(
        "Checksum", arg.Dictionary.Text("editor2_sId_211118_110858"), pchecksumLastLock) { Synchronized = true };
      subNavPage.Items.Add(element);

      // The formatted value comes from DocumentationUtil rather than the raw ValueStr used for the
      // change counter below.
      string s = DocumentationUtil.FormattedVariableValue("ParameterModificationChecksumLastLock_TimeStamp", arg);
      element = new DocumentationContracts.ElementResult(
        "CrcTimeStamp",
        arg.Dictionary.Text("editor6_sId_211005_163517"), s) { Synchronized = true };
      subNavPage.Items.Add(element);

      s = arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeCounter").ValueStr;
      element = new DocumentationContracts.ElementResult(
        "Changecounter", arg.Dictionary.Text("1087"), s) { Synchronized = true };
      subNavPage.Items.Add(element);

      s = DocumentationUtil.FormattedVariableValue("LastModificationDate", arg);
      element = new DocumentationContracts.ElementResult(
        "CCTimeStamp", arg.Dictionary.Text("editor2_vdsID_303"), s) { Synchronized = true };
      subNavPage.Items.Add(element);

      s = arg.Variables.GetVariable("DeviceStatusAscii_DeviceStatusAscii").ValueStr;
      // An empty device status string is reported as "Ok".
      if (s == "")
        s = "Ok";
      element = new DocumentationContracts.ElementResult(
        "State", arg.Dictionary.Text("3606"), s) { Synchronized = true };
      subNavPage.Items.Add(element);

      result.Items.Add(subNavPage);
      // Topics are printed in two passes, Start then End, so all Start topics come before any End
      // topic no matter their order in the topic list.
      var tsTopics = PulsP4Functions.GetSilSetupAssistantDocumentationTopics();
      PrintTopics(arg, result, funcs, pages, DocumentationTopic.DocuPart.Start, testPath, tsTopics);
      PrintTopics(arg, result, funcs, pages, DocumentationTopic.DocuPart.End, testPath, tsTopics);

      /* add picture instructions */
      if (!string.IsNullOrEmpty(pictureInfo))
      {
        subNavPage = new NavPage()
        {
          Name = "PhotoMeasuringPoint",
          Text = arg.Dictionary.Text("editor3_sId_201218_105651"),
          TabPosPercent = 75,
          Underlined = true,
          AddPageBreak = true
        };

        result.Items.Add(subNavPage);
        element = new ElementResult()
        {
          Name = "PhotoMeasuringPointPic",
          Synchronized = true,
          Picture = "PhotoMeasuringPointPicture"
        };
        subNavPage.Items.Add(element);
        AddUserPicture(result, pictureInfo);
      }
      // The vendor logo is added last, after all pages and pictures.
      Documentation.AddVendorLogo(result, arg);
      return result;
    }

    /// <summary>
    /// Appends one page per topic of the given part whose Path fits testPath, filled from the
    /// topic's items. Each item is rendered as one of four kinds: a numeric value with unit, an
    /// echo curve child page, a parameter table from the locking result, or an enumerated or plain
    /// value. A page without items and without child pages is not added.
    /// </summary>
    internal static void PrintTopics(DtmMethodArgument arg, DocumentationContracts.Navigation navigation, P3Functions func,
      Pages pages,
      DocumentationTopic.DocuPart docuPart,
      string testPath,
      params DocumentationTopic[] docuTopics)
    {
      // Must run before any item is read, because GenerateEchoCurve reads its values through the
      // static VariablesAccess and not through arg.
      VariablesAccess.SetEnv(arg.Variables, arg.ParameterList, arg.Context, arg.Dictionary);
      var topics = docuTopics.Where(t => t.Part == docuPart);
      foreach (var topic in topics)
      {
        // A topic with a null Path is always printed. Otherwise "*." is removed and the rest must
        // occur in testPath: "*.MeasuringChainCheck" becomes "MeasuringChainCheck", which is found
        // in "NoFillingChange.EmptyVessel.MeasuringChainCheck" but not in
        // "NoFillingChange.FilledVessel".
        if (topic.Path != null && !testPath.Contains(topic.Path.Replace("*.", "")))
        {
          continue;
        }

        var navPage = new DocumentationContracts.NavPage()
        {
          Name = topic.HeaderId,
          Text = topic.ProvisionalLabel ?? arg.Dictionary.Text(topic.HeaderId),
          Underlined = true,
          AddPageBreak = false,
          TabPosPercent = 73
        };

        foreach (var item in topic.Items)
        {
          // Default text for an item whose value cannot be resolved.
          var value = "-";
          DtmLibrary.SelectionList list = null;
          InstanceVariable variable =
            arg.Variables.GetVariable(item.ParameterId);
          // Items whose parameter has no instance variable are skipped entirely.
          if (variable == null)
          {
            continue;
          }
          Debug.WriteLine(String.Format("TestItem: {0} - {1} - {2}",
            topic.ProvisionalLabel, item.ProvisionalLabel, variable.ValueInt));

          if (item.IsNumericValue && item.ParameterId != null)
          {
            value = DocumentationUtil.FormattedVariableValue(item.ParameterId, arg);

            var param = arg.ParameterList.Items.GetItemByName(item.ParameterId);
            if (param != null)
            {
              // A nonzero unit code appends a space and the unit text from the PV unit table to
              // the formatted value; code 0 leaves the value bare.
              var unitCode = (int)param.GetPropertyValue("UnitCode", 0, string.Empty, arg);
              if (unitCode != 0)
              {
                value = value + " " + new DtmLibrary.UnitList(DtmLibrary.UnitList.Table.PV).Unit(unitCode);
              }
            }

            var element = new DocumentationContracts.ElementResult(item.ParameterId,
              item.ProvisionalLabel ?? arg.Dictionary.Text(item.LabelId), value)
            { Synchronized = true, IsIndented = true };
            navPage.Items.Add(element);
          }
          else if (item.IsEchoGraphic && item.ParameterId != null)
          {
            // The first echo curve puts a page break before the parent topic; each later curve's
            // child page gets its own break, since ChildNavPages is then non-empty.
            if (navPage.ChildNavPages.Count == 0)
            {
              navPage.AddPageBreak = true;
            }
            var noEchoMemoryPage = new DocumentationContracts.NavPage()
            {
              Name = item.ParameterId + "info",
              Text = item.ProvisionalLabel ?? arg.Dictionary.Text(item.LabelId),
              AddPageBreak = navPage.ChildNavPages.Count > 0,
            };

            bool displayContents = true;
            // The false signal suppression curve is drawn only when the complex action variable
            // reports it was performed (nonzero).
            if (item.ParameterId == "FalseSignalSuppression")
            {
              if (arg.Variables.GetVariable("FalseSignalComplexAction_Performed").ValueInt == 0)
              {
                displayContents = false;
              }
            }

            if (displayContents)
            {
              // The curve is added to the child page before that page is attached, and its picture
              // is registered on the whole navigation.
              GenerateEchoCurve(navigation, noEchoMemoryPage, item.ParameterId, arg, func);
              navPage.ChildNavPages.Add(noEchoMemoryPage);
            }
          }
          else if (item.ParameterList != DocumentationItem.ParameterListPart.None &&
            item.ParameterId != null)
          {
            // The stored locking result is deserialized again for each such item; when it is null
            // or not successful, the item adds nothing.
            var locking =
              LockingResult.Deserialize(arg.Variables.GetVariable("SetupAssist_CsrLocking").ValueStr);
            if (locking != null)
            {
              if (locking.Success)
              {
                NavPage noParameterPage = navPage;
                var table = new DocumentationContracts.ElementResult();
                table.ArrayElements = new List<ArrayColumn>();
                var silParamIdColumn = new ArrayColumn("silParamId", arg.Dictionary.Text("15")) { Width = 10 };
                var silNameColumn = new ArrayColumn("silName", arg.Dictionary.Text("4208")) { Width = 45 };
                var silValueColumn = new ArrayColumn("silValue", arg.Dictionary.Text("5327")) { Width = 45 };
                // The End part lists the verify name and value arrays; every other part lists the
                // non-SIL arrays. Both fill the same three columns and put their rows on a new
                // child page.
                if (item.ParameterList == DocumentationItem.ParameterListPart.End)
                {
                  noParameterPage = new DocumentationContracts.NavPage()
                  {
                    Name = item.ParameterId + "info",
                    Text = item.ProvisionalLabel ?? arg.Dictionary.Text(item.LabelId)
                  };
                  navPage.ChildNavPages.Add(noParameterPage);
                  for (int i = 0; i < locking.VerifyName.Length; ++i)
                  {
                    // Row numbers are 1-based: the third entry gets ParamId "3" and row names
                    // "silParamId3", "silName3" and "silValue3".
                    var num = i + 1;
                    string silLocationParamId = num.ToString();
                    string name = locking.VerifyName[i];
                    string value2 = locking.VerifyValue[i];
                    if (string.IsNullOrEmpty(silLocationParamId) && string.IsNullOrEmpty(name) && string.IsNullOrEmpty(value2))
                    {
                      continue;
                    }
                    silParamIdColumn.Rows.Add(new ElementResult("silParamId" + num,
                      "ParamId", silLocationParamId));
                    silNameColumn.Rows.Add(new ElementResult("silName" + num, "Name", name));
                    silValueColumn.Rows.Add(new ElementResult("silValue" + num, "Value", value2));
                  }
                }
                else
                {
                  noParameterPage = new DocumentationContracts.NavPage()
                  {
                    Name = item.ParameterId + "info",
                    Text = item.ProvisionalLabel ?? arg.Dictionary.Text(item.LabelId)
                  };
                  navPage.ChildNavPages.Add(noParameterPage);
                  for (int i = 0; i < locking.NoneSilName.Length; ++i)
                  {
                    var num = i + 1;
                    string nonSilLocationParamId = num.ToString();
                    string nonSilName = locking.NoneSilName[i];
                    string nonSilValue = locking.NoneSilValue[i];
                    if (string.IsNullOrEmpty(nonSilLocationParamId) && string.IsNullOrEmpty(nonSilName) && string.IsNullOrEmpty(nonSilValue))
                    {
                      continue;
                    }
                    silParamIdColumn.Rows.Add(new ElementResult("silParamId" + num,
                      "ParamId", nonSilLocationParamId));
                    silNameColumn.Rows.Add(new ElementResult("silName" + num,
                      "Name", nonSilName));
                    silValueColumn.Rows.Add(new ElementResult("silValue" + num,
                      "Value", nonSilValue));
                  }
                }

                // When no rows were added, one row of "---" in all three columns keeps the table
                // from being empty.
                if (silParamIdColumn.Rows.Count == 0)
                {
                  silParamIdColumn.Rows.Add(new ElementResult("silParamId", "ParamId", "---"));
                  silNameColumn.Rows.Add(new ElementResult("silName", "Name", "---"));
                  silValueColumn.Rows.Add(new ElementResult("silValue", "Value", "---"));
                }


                table.ArrayElements.Add(silParamIdColumn);
                table.ArrayElements.Add(silNameColumn);
                table.ArrayElements.Add(silValueColumn);
                noParameterPage.Items.Add(table);


              }
            }
          }
          else
          {
            // "@parameter" means the list comes from the parameter's own ListFunction property;
            // any other non-null value names the list function directly.
            if (item.ParameterId != null && item.EnumListFunction == "@parameter")
            {
              var param = arg.ParameterList.Items.GetItemByName(item.ParameterId);
              if (param != null)
              {
                var listFunc = param.PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;
                if (listFunc != null)
                {
                  list = func.InvokeFunction(listFunc.Function, arg, null) as DtmLibrary.SelectionList;
                }
              }
            }
            else if (item.EnumListFunction != null)
            {
              list = func.InvokeFunction(item.EnumListFunction, arg, null) as DtmLibrary.SelectionList;
            }
            // With a list, the label of the entry named by the variable's string value is shown,
            // or "-" when no entry matches.
            if (list != null && variable != null)
            {
              var enumItem = list.Items.GetItemByName(variable.ValueStr);
              if (enumItem != null)
              {
                value = enumItem.Label;
              }
              var element = new DocumentationContracts.ElementResult(item.ParameterId,
                item.ProvisionalLabel ?? arg.Dictionary.Text(item.LabelId), value)
              { Synchronized = true };
              navPage.Items.Add(element);
            }
            else
            {
              // Without a list, a nonzero integer value is shown as "Ok" with the OK marker;
              // otherwise a string other than "" or "0" is appended to the label after a line
              // break with a blank value; else no row is added.
              if (variable.ValueInt != 0)
              {
                value = "Ok";
                var element = new DocumentationContracts.ElementResult(item.ParameterId,
                  item.ProvisionalLabel ?? arg.Dictionary.Text(item.LabelId), value)
                { Synchronized = true, TestResult = GetTestResult(true) };
                navPage.Items.Add(element);
              }
              else if (variable.ValueStr != "" && variable.ValueStr != "0")
              {
                value = variable.ValueStr;
                var element = new DocumentationContracts.ElementResult(item.ParameterId,
                  (item.ProvisionalLabel ?? arg.Dictionary.Text(item.LabelId)) +
                  "\r\n" + value, " ") { Synchronized = true };
                navPage.Items.Add(element);
              }
            }

          }
        }
        // Topics whose items were all skipped or empty do not appear in the navigation.
        if (navPage.Items.Count > 0 || navPage.ChildNavPages.Count > 0)
          navigation.Items.Add(navPage);
      }
    }

    /// <summary>
    /// Maps a pass/fail flag to the special character token the renderer shows as a test mark.
    /// </summary>
    static string GetTestResult(bool testResult)
    {
      if (testResult)
      {
        return "SPECIAL_CHARACTER__TEST_OK";
      }

      return "SPECIAL_CHARACTER__TEST_FAILED";
    }

    /// <summary>
    /// Success and Fail map to the same tokens as the bool overload; any other value gives an empty
    /// string.
    /// </summary>
    static string GetTestResult(DtmLibrary.TestResult testResult)
    {
      switch (testResult)
      {
        case DtmLibrary.TestResult.Success:
          return "SPECIAL_CHARACTER__TEST_OK";

        case DtmLibrary.TestResult.Fail:
          return "SPECIAL_CHARACTER__TEST_FAILED";
      }
      return string.Empty;
    }

    /// <summary>
    /// Rebuilds an echo shot from stored variable strings, renders it through the picture
    /// generator, and adds the picture to the navigation and a reference element to the given page.
    /// An empty curve variable instead adds a dictionary message row. Reads through
    /// VariablesAccess, so SetEnv must have run for this argument first.
    /// </summary>
    static bool GenerateEchoCurve(DocumentationContracts.Navigation navigation,
      DocumentationContracts.NavPage navigationPage, string echoParameterId,
      DtmMethodArgument arg, DtmMethodsBase func)
    {
      // Only ids starting with "SetupAssist_EchoCurve_" load curve, echo and additional data;
      // other ids are drawn from the false signal suppression data alone.
      bool isLastEchoSetupAssist = echoParameterId.StartsWith("SetupAssist_EchoCurve_");


      string allEchoData = VariablesAccess.GetValue(echoParameterId);


      if (allEchoData == "")
      {
        var element = new DocumentationContracts.ElementResult(echoParameterId,
          " ", arg.Dictionary.Text("editor2_sId_16")) { Synchronized = true };
        navigationPage.Items.Add(element);
      }
      else
      {
        var rdaSensorInfo = new EchoSensorInfo();

        DtmLibrary.ZalvarenSubDeviceId devId = new DtmLibrary.ZalvarenSubDeviceId(
          arg.Context.DeviceTypeId);

        var shot = new EchoShot();
        shot.MB_Start = 0;//startabstand

        string uploadDate = VariablesAccess.GetValue(echoParameterId);
        // The related variables are found by replacing "EchoCurve" in the id, so
        // "SetupAssist_EchoCurve_1" reads "SetupAssist_EchoData_1" and
        // "SetupAssist_EchoCurveAddData_1".
        string kurveData = VariablesAccess.GetValue(echoParameterId.Replace(
          "EchoCurve", "EchoData"));
        string kurveadd = VariablesAccess.GetValue(echoParameterId.Replace(
          "EchoCurve", "EchoCurveAddData"));
        string kurveTime = VariablesAccess.GetValue(echoParameterId.Replace(
          "EchoCurve", "EchoCurveTime"));
        string suppressionData = VariablesAccess.GetValue(
          "FalseSignalSuppression");

        if (isLastEchoSetupAssist)
        {
          // The stored curve is '#' separated; with at least four fields the first is the date
          // value and the second the curve data, and the rest are not read here.
          string[] chainL =
            uploadDate.Split(new char[] { '#' });
          if (chainL.Length >= 4)
          {
            shot.DateValue = DtmMethodsBase.DoubleParse(chainL[0]);
            CurveDataP3 tmpCurve = new CurveDataP3(chainL[1]);
            // The curve goes to the EchoCurveP3 slot for pulse, FMCW and Puls4x devices, and to the
            // RawCurveP3Volt slot for Flex devices.
            if (P3Functions.IsPuls(arg.Context.DeviceTypeId) ||
              P3Functions.IsFmcw(arg.Context.DeviceTypeId) || P3Functions.IsPuls4x(arg.Context.DeviceTypeId))
            {
              shot.Items[(int)EchoShot.EchoShotItems.EchoCurveP3] =
                new EchoShotItem(EchoShot.EchoShotItems.EchoCurveP3, tmpCurve.Serialize());
            }
            if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
            {
              shot.Items[(int)EchoShot.EchoShotItems.RawCurveP3Volt] =
                new EchoShotItem(EchoShot.EchoShotItems.RawCurveP3Volt, tmpCurve.Serialize());
            }
          }

          // Echo data needs at least three '#' fields; its date value overwrites the one taken
          // from the curve string when both are present.
          string[] kurveDatas =
            kurveData.Split(new char[] { '#' });
          if (kurveDatas.Length >= 3)
          {
            shot.DateValue = DtmMethodsBase.DoubleParse(kurveDatas[0]);
            shot.Items[(int)EchoShot.EchoShotItems.EchosP3] =
              new EchoShotItem(EchoShot.EchoShotItems.EchosP3, kurveDatas[1]);
          }

          if (P3Functions.IsPuls(arg.Context.DeviceTypeId) ||
            P3Functions.IsFmcw(arg.Context.DeviceTypeId) || P3Functions.IsPuls4x(arg.Context.DeviceTypeId))
          {
            shot.Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve] =
              new EchoShotItem(EchoShot.EchoShotItems.AdditionalInformationEchoCurve, kurveadd);
          }
          if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
          {
            shot.Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3] =
              new EchoShotItem(EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3, kurveadd);
          }
        }
        // The suppression curve is added for every echo id whenever its variable is non-empty.
        if (!string.IsNullOrEmpty(suppressionData))
        {
          shot.Items[(int)EchoShot.EchoShotItems.FalseSignalCurveP3] =
            new EchoShotItem(EchoShot.EchoShotItems.FalseSignalCurveP3, suppressionData);
        }

        // maxDist becomes the largest range end of all curves present. maxDistFlex starts at 0, so
        // only a negative range start lowers it. The amplitude limits are taken only from the
        // RawCurveP3Volt curve.
        double maxDist = 0; double maxDistFlex = 0;
        double minAmp = double.MaxValue; double maxAmp = double.MinValue;
        CurveDataP3 curveDataB;
        if ((curveDataB = (CurveDataP3)shot.GetItemData((int)EchoShot.EchoShotItems.FalseSignalCurveP3)) != null)
        {
          if (curveDataB.BereichseingrenzungEnd > maxDist)
            maxDist = curveDataB.BereichseingrenzungEnd;
          if (curveDataB.BereichseingrenzungStart < maxDistFlex)
            maxDistFlex = curveDataB.BereichseingrenzungStart;
        }
        // Item indices 20 and 22 are read the same way as the named curve slots.
        if ((curveDataB = (CurveDataP3)shot.GetItemData(20)) != null)
        {
          if (curveDataB.BereichseingrenzungEnd > maxDist)
            maxDist = curveDataB.BereichseingrenzungEnd;
          if (curveDataB.BereichseingrenzungStart < maxDistFlex)
            maxDistFlex = curveDataB.BereichseingrenzungStart;
        }
        if ((curveDataB = (CurveDataP3)shot.GetItemData((int)EchoShot.EchoShotItems.EchoCurveP3)) != null)
        {
          if (curveDataB.BereichseingrenzungEnd > maxDist)
            maxDist = curveDataB.BereichseingrenzungEnd;
          if (curveDataB.BereichseingrenzungStart < maxDistFlex)
            maxDistFlex = curveDataB.BereichseingrenzungStart;
        }
        if ((curveDataB = (CurveDataP3)shot.GetItemData(22)) != null)
        {
          if (curveDataB.BereichseingrenzungEnd > maxDist)
            maxDist = curveDataB.BereichseingrenzungEnd;
          if (curveDataB.BereichseingrenzungStart < maxDistFlex)
            maxDistFlex = curveDataB.BereichseingrenzungStart;
        }
        if ((curveDataB = (CurveDataP3)shot.GetItemData((int)EchoShot.EchoShotItems.RawCurveP3Volt)) != null)
        {
          if (curveDataB.BereichseingrenzungEnd > maxDist)
            maxDist = curveDataB.BereichseingrenzungEnd;
          if (curveDataB.BereichseingrenzungStart < maxDistFlex)
            maxDistFlex = curveDataB.BereichseingrenzungStart;
          if (curveDataB.MinValue < minAmp)
            minAmp = curveDataB.MinValue;
          if (curveDataB.MaxValue > maxAmp)
            maxAmp = curveDataB.MaxValue;
        }

        // Amplitude limits depend on the device family: Flex gets 0 dB and ±2500 mV, Puls gets 150
        // or 130 dB depending on the electronics variant, and every other device gets 150 dB.
        rdaSensorInfo.Version = EchoFileBase.CurrentFileVersionP3;

        if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
        {
          rdaSensorInfo.Max_dB = Convert.ToString(0);


          rdaSensorInfo.Max_mV = Convert.ToString(2500);
          rdaSensorInfo.Min_mV = Convert.ToString(-2500);
        }
        else if (P3Functions.IsPuls(arg.Context.DeviceTypeId))
          rdaSensorInfo.Max_dB = (arg.Variables.GetVariable("ElectronicsVariantPulsRadar").ValueInt == 3) ? Convert.ToString(150) : Convert.ToString(130);
        else
          rdaSensorInfo.Max_dB = Convert.ToString(150);

        // When the shot has no measuring range (MB_Ende is 0), the largest range end found above is
        // used instead. For example, curve ends of 12.5 and 20 give an MB_Ende of 20.
        if ((int)((double)shot.GetItemData((int)EchoShot.EchoShotItems.MB_Ende)) == 0)
        {
          shot.Items[(int)EchoShot.EchoShotItems.MB_Ende] =
            new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, maxDist.ToString());
        }

        GUI.Util.EchoCurveViewer echoCurveView = new GUI.Util.EchoCurveViewer();

        rdaSensorInfo.DeviceTypeNo = VariablesAccess.GetValue(
          "SubDeviceType");
        rdaSensorInfo.Spg_offset = func.FlexVoltageOffset(arg);

        // DeviceUnit is used first; only when it is 0 is the physical value unit read instead.
        int deviceUnit = VariablesAccess.GetIntValue(
          "DeviceUnit");
        if (deviceUnit == 0)
        {
          deviceUnit = VariablesAccess.GetIntValue(
            "DeviceUnits_PhysicalValueUnit");
        }
        var dunits = new DtmLibrary.UnitList(arg.Context.TypeData.UnitTableSelection);
        // For the "PB" unit table the code is converted to its HART equivalent, since the viewer
        // is given the code and the label text is looked up in the HART table.
        if (arg.Context.TypeData.UnitTableSelection == "PB")
          deviceUnit = new DtmLibrary.UnitList(arg.Context.TypeData.UnitTableSelection).GetHartUnit(deviceUnit);

        echoCurveView.ShowUnit = deviceUnit;
        echoCurveView.Plattform = arg.Context.Plattform;
        dunits = new DtmLibrary.UnitList("HART");
        string unitString = dunits.Unit(deviceUnit);

        echoCurveView.SetSensorInfo(rdaSensorInfo);
        echoCurveView.SetData(shot);

        var deviceId = new DtmLibrary.ZalvarenSubDeviceId(VariablesAccess.GetValue(
          "SubDeviceType"));
        // Flex devices name three curves; the others name four, adding a fourth dictionary text.
        if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
          echoCurveView.SetCurvesName(arg.Dictionary.Text("2807"), arg.Dictionary.Text("2797"), arg.Dictionary.Text("178"), "", "", "");
        else
          echoCurveView.SetCurvesName(arg.Dictionary.Text("2807"), arg.Dictionary.Text("2806"), arg.Dictionary.Text("178"), arg.Dictionary.Text("editor2_sId_89"), "", "");
        echoCurveView.DistanzString = arg.Dictionary.Text("8");

        if (rdaSensorInfo.IsFlexP3())
        {
          // Amplitude zoom needs at least one RawCurveP3Volt curve, since otherwise min stays above max.
          if (minAmp < maxAmp)
          {
            //Respect the real values (do not optimize plot view)
            maxAmp = (float)Math.Round(maxAmp + 0.1f, 1);
            minAmp = (float)Math.Round(minAmp - 0.1f, 1);
            // The zoom spans from the start distance to the measuring range end, which may be the
            // maxDist fallback set above.
            echoCurveView.Zoom(shot.MB_Start,
              (double)(shot.GetItemData((int)EchoShot.EchoShotItems.MB_Ende)), minAmp, maxAmp);
          }
        }
        // A null generator or an empty result leaves the page without a picture and without a
        // picture element.
        string diagramPic = _pictureGenerator?.Invoke(DocumentationContracts.Enums.PictureType.EchoCurve, echoCurveView);
        if (!string.IsNullOrEmpty(diagramPic))
        {
          ZALVAREN.Documentation.Contracts.Picture systemPicture = new Picture() { PictureAsBytes = diagramPic };
          if (systemPicture != null)
          {
            // The picture and its element share the parameter id as name, which is how the element
            // refers to the picture.
            systemPicture.Name = echoParameterId;
            systemPicture.Text = echoParameterId + ".png";
            navigation.Pictures.Add(systemPicture);

            var element2 = new DocumentationContracts.ElementResult()
            {
              Name = echoParameterId,
              Synchronized = true,
              Picture = echoParameterId
            };
            navigationPage.Items.Add(element2);

          }
        }
      }

      // Returns true on every path, including the empty-data message.
      return true;
    }

    /// <summary>
    /// Converts the image file through the rotation-aware serializer and registers it under the
    /// name "PhotoMeasuringPointPicture"; an empty result is not added.
    /// </summary>
    public static void AddUserPicture(DocumentationContracts.Navigation navigation, string pictureInfoFilePath)
    {
      DocumentationContracts.Picture systemPicture = new ZALVAREN.Documentation.Contracts.Picture();
      systemPicture.Name = "PhotoMeasuringPointPicture";
      systemPicture.PictureAsBytes = Fdt1SpecificFunctions.ImageConverter.SerializePictureWithRotation(pictureInfoFilePath);

      if (!string.IsNullOrEmpty(systemPicture.PictureAsBytes))
        navigation.Pictures.Add(systemPicture);
    }
  }
}
