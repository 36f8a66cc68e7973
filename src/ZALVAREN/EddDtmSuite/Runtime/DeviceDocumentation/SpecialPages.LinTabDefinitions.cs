/*
 * Builds documentation pages as SXmlElement trees for the linearisation assistant and for HART
 * burst-mode messages. Each static LinTab method creates a "Page" element with one shared label
 * and page name, then appends "Parameter" children. Their Text comes from dictionary lookups and
 * their Value from the passed data storage or from device variables read through the
 * DtmMethodArgument. The Mcert and formula pages attach an "Image" child to a placeholder
 * parameter and register a picture under the same name through AddImage. The Qh-table page parses
 * a semicolon-separated variable into a two-column table, and HartVariablesAddBurstMode appends up
 * to three burst-message pages to a caller-supplied parent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.Documentation.Contracts.Enums;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
  public partial class SpecialPages
  {
    //---------------------------------------
    public static SXmlElement LinTabMcertDefinition(McertDataStorage mcertData, DtmMethodArgument arg)
    {
      // Page for the Mcert flume: a flume-type row, one row per Mcert parameter, then a
      // placeholder row that carries the flume picture.
      SXmlElement elemPage = new SXmlElement("Page");

      // The page label comes from the class-level static dictionary, while the parameter texts
      // below use arg.Dictionary.
      string label = dictionary.Text("UserA_sId_160308_105439");

      Documentation.AddAttribute("Label", label, elemPage);
      // All five LinTab builders in this file give their page this same PageName, so they differ
      // only in the rows they add.
      Documentation.AddAttribute("PageName", "LineraisationAssistent", elemPage);
      Documentation.AddAttribute("GenericPage", false.ToString(), elemPage);
      Documentation.AddAttribute("GuiVisible", true.ToString(), elemPage);

      SXmlElement elemParameter;

      // Lookup from unit code to unit text, built from table (UnitList.Table)2; every unit text on
      // these pages goes through the same table.
      UnitList units = new UnitList((UnitList.Table)2);
      // The parameter set depends on the flume type and the unit text, and the array order fixes
      // the order of the rows below.
      DtmLibrary.McertParameter[] parameters = McertDefinitions.GetParameterList(mcertData.FlumeType, units.Unit(mcertData.UnitCode));

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "flumeType", elemParameter);
      Documentation.AddAttribute("Text", arg.Dictionary.Text("UserB_sId_770"), elemParameter);
      // The value is the translated header text of the flume type, not a number.
      Documentation.AddAttribute("Value", arg.Dictionary.Text(McertDefinitions.GetHeaderTextId(mcertData.FlumeType)), elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      foreach(DtmLibrary.McertParameter param in parameters)
      {
        // The value is fetched from mcertData by parameter name, so each name in the definition
        // list has to be a key the storage knows.
        float v = mcertData.Get(param.Name);

        elemParameter = new SXmlElement("Parameter");
        Documentation.AddAttribute("Name", param.Name, elemParameter);
        // The short sign is appended in parentheses: a label "L" with sign "S" gives the text "L
        // (S)".
        Documentation.AddAttribute("Text", arg.Dictionary.Text(param.LabelId) + string.Format(" ({0})", param.ShortSign), elemParameter);
        // Fixed three decimals in the current culture followed by the unit, so 1.5 with unit "m"
        // becomes "1.500 m".
        Documentation.AddAttribute("Value", v.ToString("0.000") + " " + param.Unit, elemParameter);
        Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
        elemPage.AddElement(elemParameter);
      }

      // This row has empty text and value and exists only to hold the Image child added below.
      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "flumePictureDummy", elemParameter);
      Documentation.AddAttribute("Text", "", elemParameter);
      Documentation.AddAttribute("Value", "", elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);

      string picture = "flumePicture";
      // With BlockNo 2 the picture is named "flumePicture2"; a BlockNo of 0 or below keeps
      // "flumePicture", so each block gets its own image name.
      if(arg.BlockNo > 0)
        picture += arg.BlockNo.ToString();
      SXmlElement pictureElement = new SXmlElement("Image");
      Documentation.AddAttribute("Name", picture, pictureElement);
      elemParameter.AddElement(pictureElement);

      // The placeholder is appended only after its Image child is attached.
      elemPage.AddElement(elemParameter);

      // The open channel type read from the device variables picks the picture in AddImage; 0.75
      // is passed as its last argument.
      int openChannelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
      // The image is registered under the same name as the Image element, which is how the element
      // and the picture are matched.
      AddImage(picture, PictureType.Flume, openChannelType, 0.75);
      
      return elemPage;
    }

    //---------------------------------------
    public static SXmlElement LinTabFormulaDefinition(LinFormulaDataStorageV2 linFormulaData, DtmMethodArgument arg)
    {
      // Page for the formula-based linearisation: a fixed formula label, exponent, factor K and
      // minimum height, plus a fixed picture file.
      SXmlElement elemPage = new SXmlElement("Page");

      string label = dictionary.Text("UserA_sId_160308_105439");

      Documentation.AddAttribute("Label", label, elemPage);
      Documentation.AddAttribute("PageName", "LineraisationAssistent", elemPage);
      Documentation.AddAttribute("GenericPage", false.ToString(), elemPage);
      Documentation.AddAttribute("GuiVisible", true.ToString(), elemPage);

      SXmlElement elemParameter;

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "FlowFormula", elemParameter);
      Documentation.AddAttribute("Text", arg.Dictionary.Text("UserB_sId_770"), elemParameter);
      // Unlike the Mcert page, the value is a fixed dictionary text rather than a text derived
      // from stored data.
      Documentation.AddAttribute("Value", arg.Dictionary.Text("UserB_sId_772"), elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "exponent", elemParameter);
      Documentation.AddAttribute("Text", arg.Dictionary.Text("UserB_sId_789"), elemParameter);
      // Exponent and factor K are shown with three decimals and no unit.
      Documentation.AddAttribute("Value", linFormulaData.Exponent.ToString("0.000"), elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "faktorK", elemParameter);
      Documentation.AddAttribute("Text", arg.Dictionary.Text("UserB_sId_788"), elemParameter);
      Documentation.AddAttribute("Value", linFormulaData.FactorK.ToString("0.000"), elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      UnitList units = new UnitList((UnitList.Table)2);

      // The unit for the minimum height is read from the FbUnitSel variable of the FB block given
      // by arg.BlockNo.
      string sUnitCode = units.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "minHeight", elemParameter);
      Documentation.AddAttribute("Text", arg.Dictionary.Text("UserB_sId_786"), elemParameter);
      // A minimum height of 0.05 is shown as "0.050" followed by a space and that unit text.
      Documentation.AddAttribute("Value", linFormulaData.MinHeight.ToString("0.000") + " " + sUnitCode, elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "flumePictureDummy", elemParameter);
      Documentation.AddAttribute("Text", "", elemParameter);
      Documentation.AddAttribute("Value", "", elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);

      string picture = "flumePicture";
      if (arg.BlockNo > 0)
        picture += arg.BlockNo.ToString();
      SXmlElement pictureElement = new SXmlElement("Image");
      Documentation.AddAttribute("Name", picture, pictureElement);
      elemParameter.AddElement(pictureElement);

      elemPage.AddElement(elemParameter);

      // Here AddImage gets a fixed file name instead of the open channel type used by the Mcert
      // page.
      AddImage(picture, PictureType.Flume, "PgMETxxx_Durchfluss_Formel.png", 0.75);

      return elemPage;
    }

    //---------------------------------------
    public static SXmlElement LinTabFixedCurvesDefinition(McertDataStorage mcertData, DtmMethodArgument arg)
    {
      // Same rows as the Mcert page: flume type, one row per Mcert parameter and the picture
      // placeholder.
      SXmlElement elemPage = new SXmlElement("Page");

      string label = dictionary.Text("UserA_sId_160308_105439");

      Documentation.AddAttribute("Label", label, elemPage);
      Documentation.AddAttribute("PageName", "LineraisationAssistent", elemPage);
      Documentation.AddAttribute("GenericPage", false.ToString(), elemPage);
      Documentation.AddAttribute("GuiVisible", true.ToString(), elemPage);

      SXmlElement elemParameter;

      UnitList units = new UnitList((UnitList.Table)2);
      DtmLibrary.McertParameter[] parameters = McertDefinitions.GetParameterList(mcertData.FlumeType, units.Unit(mcertData.UnitCode));

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "flumeType", elemParameter);
      Documentation.AddAttribute("Text", arg.Dictionary.Text("UserB_sId_770"), elemParameter);
      Documentation.AddAttribute("Value", arg.Dictionary.Text(McertDefinitions.GetHeaderTextId(mcertData.FlumeType)), elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      foreach (DtmLibrary.McertParameter param in parameters)
      {
        float v = mcertData.Get(param.Name);

        elemParameter = new SXmlElement("Parameter");
        Documentation.AddAttribute("Name", param.Name, elemParameter);
        Documentation.AddAttribute("Text", arg.Dictionary.Text(param.LabelId) + string.Format(" ({0})", param.ShortSign), elemParameter);
        Documentation.AddAttribute("Value", v.ToString("0.000") + " " + param.Unit, elemParameter);
        Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
        elemPage.AddElement(elemParameter);
      }

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "flumePictureDummy", elemParameter);
      Documentation.AddAttribute("Text", "", elemParameter);
      Documentation.AddAttribute("Value", "", elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);

      string picture = "flumePicture";
      if (arg.BlockNo > 0)
        picture += arg.BlockNo.ToString();
      SXmlElement pictureElement = new SXmlElement("Image");
      Documentation.AddAttribute("Name", picture, pictureElement);
      elemParameter.AddElement(pictureElement);

      // No AddImage call follows here, unlike LinTabMcertDefinition, so this page only names the
      // image.
      elemPage.AddElement(elemParameter);


      return elemPage;
    }

    //---------------------------------------
    public static SXmlElement LinTabIscoDefinition(IscoDataStorageV2 iscoData, DtmMethodArgument arg)
    {
      // Page for the Isco linearisation, whose values are all read and formatted from device
      // variables through arg.
      SXmlElement elemPage = new SXmlElement("Page");

      string label = dictionary.Text("UserA_sId_160308_105439");

      Documentation.AddAttribute("Label", label, elemPage);
      Documentation.AddAttribute("PageName", "LineraisationAssistent", elemPage);
      Documentation.AddAttribute("GenericPage", false.ToString(), elemPage);
      Documentation.AddAttribute("GuiVisible", true.ToString(), elemPage);

      SXmlElement elemParameter;

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "LinAssist_Flow_IscoFlumeTypeList", elemParameter);
      Documentation.AddAttribute("Text", arg.Dictionary.Text("UserB_sId_785"), elemParameter);
			// DocumentationUtil formats the variable's current value for display.
			Documentation.AddAttribute("Value", DocumentationUtil.FormattedVariableValue("LinAssist_Flow_IscoFlumeTypeList", arg), elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      UnitList units = new UnitList((UnitList.Table)2);

      // The flow unit row shows the unit text of the LinAssist_Flow_IscoFlowUnit variable.
      string sUnitCode = units.Unit(arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt);

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "LinAssist_Flow_IscoFlowUnit", elemParameter);
      Documentation.AddAttribute("Text", arg.Dictionary.Text("UserB_sId_160"), elemParameter);
      Documentation.AddAttribute("Value", sUnitCode, elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      // The function set is resolved from the static context's namespace and cast to
      // MetV2Functions; its GetFbUnitSel then replaces sUnitCode for the minimum height row.
      MetV2Functions function = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
      sUnitCode = units.Unit(function.GetFbUnitSel(arg));

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "LinAssist_Flow_IscoMinHeight", elemParameter);
      Documentation.AddAttribute("Text", arg.Dictionary.Text("UserB_sId_786"), elemParameter);
			Documentation.AddAttribute("Value", DocumentationUtil.FormattedVariableValue("LinAssist_Flow_IscoMinHeight", arg) + " " + sUnitCode, elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "LinAssist_Flow_IscoFormula", elemParameter);
      Documentation.AddAttribute("Text", arg.Dictionary.Text("UserB_sId_772"), elemParameter);
			Documentation.AddAttribute("Value", DocumentationUtil.FormattedVariableValue("LinAssist_Flow_IscoFormula", arg), elemParameter);
			Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      return elemPage;
    }

    //---------------------------------------
    public static SXmlElement LinTabQhTableDefinition(LinQhTabelleDataStorageV2 lintabStorage, DtmMethodArgument arg)
    {
      // Page for the Qh table: header rows for the table type, the vessel unit and either empty
      // distance or socket correction, then the table itself.
      SXmlElement elemPage = new SXmlElement("Page");

      string label = dictionary.Text("UserA_sId_160308_105439");

      Documentation.AddAttribute("Label", label, elemPage);
      Documentation.AddAttribute("PageName", "LineraisationAssistent", elemPage);
      Documentation.AddAttribute("GenericPage", false.ToString(), elemPage);
      Documentation.AddAttribute("GuiVisible", true.ToString(), elemPage);

      SXmlElement elemParameter;

      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "LinAssist_Flow_QhTableList", elemParameter);
      Documentation.AddAttribute("Text", arg.Dictionary.Text("UserB_sId_770"), elemParameter);
      // The value is a fixed dictionary text, the same ID that later labels the table parameter.
      Documentation.AddAttribute("Value", arg.Dictionary.Text("UserC_sId_200519_104900"), elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      UnitList units = new UnitList((UnitList.Table)2);
      string vesselUnit = "";

      // Here the function set is resolved from arg.Context, whereas the Isco page uses the static
      // context.
      DtmMethodsBase function = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
      // The vessel unit is filled in only for Met8xx devices; for any other device the row is
      // still added with an empty value.
      if (function.IsMet8xx(arg))
        vesselUnit = units.Unit(arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt);
      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "FbScalingUnitSel", elemParameter);
      Documentation.AddAttribute("Text", arg.Dictionary.Text("UserB_sId_160"), elemParameter);
      Documentation.AddAttribute("Value", vesselUnit, elemParameter);
      Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      // Each of these casts is null unless the function set is of that type, and the null checks
      // below rely on that.
      MetV2Functions metV2 = function as MetV2Functions;
      PulsP4Functions pulsP4 = function as PulsP4Functions;
      P3Puls2xFunctions p3Puls2 = function as P3Puls2xFunctions;

      string unit = "";
      // The unit appended to the distance row stays empty unless the function set is a
      // MetV2Functions.
      if (metV2 != null)
      {
        unit = units.Unit(metV2.GetFbUnitSel(arg));
      }
      elemParameter = new SXmlElement("Parameter");
      Documentation.AddAttribute("Name", "LinAssist_EmptyDistance", elemParameter);
      // MetV2 reports a bool while the other two report a string that must equal "true" exactly;
      // if any reports a distance measurement the row shows the empty distance, otherwise the
      // socket correction, and in both cases the Name stays "LinAssist_EmptyDistance".
      if (metV2?.IsDistanceMeasurement(arg) == true ||
          pulsP4?.IsDistanceMeasurement(arg) == "true" ||
          p3Puls2?.IsDistanceMeasurement(arg) == "true")
      {
				Documentation.AddAttribute("Text", arg.Dictionary.Text("UserA_sId_130325_165634"), elemParameter);
				Documentation.AddAttribute("Value", DocumentationUtil.FormattedVariableValue("LinAssist_EmptyDistance", arg) + " " + unit, elemParameter);
      }
      else
      {
        Documentation.AddAttribute("Text", arg.Dictionary.Text("UserC_sId_200526_132728"), elemParameter);
				Documentation.AddAttribute("Value", DocumentationUtil.FormattedVariableValue("LinAssist_SocketCorrection", arg) + " " + unit, elemParameter);
			}

			Documentation.AddAttribute("Visible", true.ToString(), elemParameter);
      elemPage.AddElement(elemParameter);

      // The LinTab parameter wraps a Table holding two Column elements, one for the X values and
      // one for the Y values.
      SXmlElement elemLinTab = new SXmlElement("Parameter");

      Documentation.AddAttribute("Name", "LinTab", elemLinTab);
      Documentation.AddAttribute("Text", dictionary.Text("UserC_sId_200519_104900"), elemLinTab);
      Documentation.AddAttribute("Visible", true.ToString(), elemLinTab);

      SXmlElement elemTable = new SXmlElement("Table");

      Documentation.AddAttribute("Name", "LinTab", elemTable);
      Documentation.AddAttribute("Visible", true.ToString(), elemTable);

      // For MetV2 the units come from the FB block variables, for all other function sets from the
      // assistant and level scaling variables.
      string volUnit = "";
      string levelUnit = "";
      if (metV2 != null)
      {
        volUnit = units.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
        levelUnit = units.Unit(arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt);
      }
      else
      {
        volUnit = units.Unit(arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt);
        levelUnit = units.Unit(arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt);
      }

      SXmlElement col;
      col = new SXmlElement("Column");
      Documentation.AddAttribute("Name", "Percent", col);
      // The unit is appended in parentheses without a space, e.g. text "T" and unit "u" give
      // "T(u)".
      Documentation.AddAttribute("Text", dictionary.Text("78") + "(" + volUnit + ")", col);

      SXmlElement colLin;
      colLin = new SXmlElement("Column");
      Documentation.AddAttribute("Name", "LinPercent", colLin);
      Documentation.AddAttribute("Text", dictionary.Text("57") + "(" + levelUnit + ")", colLin);

      // For Met8xx devices the linearisation data is copied into the assistant before the
      // LinAssist_TabVolume variable is read below.
      if (function.IsMet8xx(arg))
        function.CopyLinearisationDataToLinAssist(arg);

      string t;
      int fmtFactor;
      int decimals;

      if (function.IsMet8xx(arg))
      {
        // The variable name carries the block number in two digits, so BlockNo 3 reads
        // "LinAssist_TabVolume_03"; other devices always read "_01".
        t = arg.Variables.GetVariable("LinAssist_TabVolume_" + arg.BlockNo.ToString("00")).ValueStr;
        fmtFactor = function.FormatInfo(arg, arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
        decimals = arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;
      }
      else
      {
        t = arg.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr;
        // These defaults only matter when the table yields no rows, because the loop reassigns
        // fmtFactor and decimals for every row.
        fmtFactor = 3;
        decimals = 3;
      }

      // An empty table string adds no Table at all, and the page ends with its three header rows.
      if (t != "")
      {
        // Values alternate x;y. "0;0;50;1.2;100;2.5" has 6 parts and so 3 rows: (0,0), (50,1.2),
        // (100,2.5). With an odd count the last part is dropped, and a trailing ';' adds an empty
        // part, so "0;0;" gives 3 parts and 1 row.
        string[] tableValues = t.Split(';');
        int iTableEntrys = tableValues.Length / 2;

        // A string with no ';' gives one part and no rows, yet the empty columns and table are
        // still attached below.
        if (tableValues.Length >= 2)
        {
          for (int i = 0; i < iTableEntrys; i++)
          {
            // Each pair is at indices 2i and 2i+1 and is parsed through
            // DtmMethodsBase.DoubleParse.
            double x = DtmMethodsBase.DoubleParse(tableValues[i * 2]);
            double y = DtmMethodsBase.DoubleParse(tableValues[i * 2 + 1]);

            if (metV2 != null)
            {
              // This branch checks metV2, not IsMet8xx: MetV2 formats from the FB block variables,
              // the others use FormatInfo with an extra argument of 3 and the level scaling
              // decimal places.
              fmtFactor = function.FormatInfo(arg, arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
              decimals = arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;
            }
            else
            {
              fmtFactor = function.FormatInfo(arg, arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt, 3);
              decimals = arg.Variables.GetVariable("Level_Scaling_DecimalPlacesDisplay").ValueInt;
            }
            // X is formatted with fmtFactor and Y with decimals, both through GetFormatedValue.
            string xFmt = function.GetFormatedValue(x, fmtFactor);
            string yFmt = function.GetFormatedValue(y, decimals);

            SXmlElement value;
            value = new SXmlElement("Parameter");
            // Names and texts are 1-based, so the first pair becomes LinTabX_1 and LinTabY_1 with
            // text "1".
            Documentation.AddAttribute("Name", "LinTabX_" + (i + 1).ToString(), value);
            Documentation.AddAttribute("Text", (i + 1).ToString(), value);
            Documentation.AddAttribute("Value", xFmt, value);
            // X values fill the Percent column and Y values the LinPercent column, one entry per
            // pair in table order.
            col.AddElement(value);

            value = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "LinTabY_" + (i + 1).ToString(), value);
            Documentation.AddAttribute("Text", (i + 1).ToString(), value);
            Documentation.AddAttribute("Value", yFmt, value);
            colLin.AddElement(value);
          }
        }
        // The columns are added in a fixed order, Percent before LinPercent, and the table is
        // wrapped in the LinTab parameter before that parameter joins the page.
        elemTable.AddElement(col);
        elemTable.AddElement(colLin);
        elemLinTab.AddElement(elemTable);
        elemPage.AddElement(elemLinTab);
      }
      return elemPage;
    }

    //---------------------------------------
    private void HartVariablesAddBurstMode(string sPageName, SXmlElement parentElement, int BlockNo)
    {
      // Any exception is caught and discarded, so on failure parentElement keeps whatever pages
      // were appended before it.
      try
      {
        // The argument is built from the class's static device data, context, dictionary and
        // parameter list for the given block.
        DtmMethodArgument arg = new DtmMethodArgument(SpecialPages.devData, SpecialPages.context, SpecialPages.dictionary, BlockNo, SpecialPages.paramList);
        DtmMethodsBase function = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

        // A missing variable or a false value adds no pages at all.
        if(arg.Variables.GetVariable("HartBurst_ModeState")?.ValueBool ?? false)
        {
					// One page for each of burst messages 0, 1 and 2.
					for (int i = 0; i <= 2; ++i)
					{
						SXmlElement elemPage = new SXmlElement("Page");

						// Each message index has its own page label text.
						if (i == 0)
							Documentation.AddAttribute("Label", arg.Dictionary.Text("UserC_sId_240206_085445"), elemPage);
						else if (i == 1)
							Documentation.AddAttribute("Label", arg.Dictionary.Text("UserC_sId_240206_085530"), elemPage);
						else
							Documentation.AddAttribute("Label", arg.Dictionary.Text("UserC_sId_240206_085643"), elemPage);

						// The index is appended to the page name, e.g.
						// "HartVariablesAddBurstMode1" for message 1.
						Documentation.AddAttribute("PageName", "HartVariablesAddBurstMode" + i.ToString(), elemPage);
						Documentation.AddAttribute("GenericPage", false.ToString(), elemPage);
						Documentation.AddAttribute("GuiVisible", true.ToString(), elemPage);

						// The control code row is always listed; the other rows follow only when
						// that code is nonzero.
						this.AddParameter(string.Format("HartBurstModeControl_Msg{0}_BurstModeControlCode", i), elemPage, BlockNo, SpecialPages.Indent.Standard);
						if (arg.Variables.GetVariable(string.Format("HartBurstModeControl_Msg{0}_BurstModeControlCode", i)).ValueInt != 0)
						{
							this.AddParameter(string.Format("HartBurstModeControl_Msg{0}_BurstCommandNumber", i), elemPage, BlockNo, SpecialPages.Indent.Standard);
							this.AddParameter(string.Format("HartBurstModeControl_Msg{0}_BurstTriggerMode", i), elemPage, BlockNo, SpecialPages.Indent.Standard);
							// Whether the trigger value row appears is decided by the function set
							// cast to PulsP4Functions for this message.
							if ((function as PulsP4Functions).HartBurstMsgTriggerValueVisible(arg, i))
							{
								this.AddParameter(string.Format("HartBurstModeControl_Msg{0}_TriggerValue", i), elemPage, BlockNo, SpecialPages.Indent.Standard);
							}
							this.AddParameter(string.Format("HartBurstModeControl_Msg{0}_UpdateTime_ms", i), elemPage, BlockNo, SpecialPages.Indent.Standard);
							this.AddParameter(string.Format("HartBurstModeControl_Msg{0}_MaxUpdateTime_ms", i), elemPage, BlockNo, SpecialPages.Indent.Standard);
							
							// Only when the burst command number is 9 or 33 are a separator row
							// and the device variable slots added.
							if (arg.Variables.GetVariable(string.Format("HartBurstModeControl_Msg{0}_BurstModeControlCode", i)).ValueInt != 0 
							  && (arg.Variables.GetVariable(string.Format("HartBurstModeControl_Msg{0}_BurstCommandNumber", i)).ValueInt == 9 
								|| arg.Variables.GetVariable(string.Format("HartBurstModeControl_Msg{0}_BurstCommandNumber", i)).ValueInt == 33))
							{
								// The separator row uses the overload that takes name, text and
								// value strings directly instead of reading a variable.
								this.AddParameter(string.Format("HartBurstModeControl_Msg{0}_Leerzeile", i), "", "", true, true, elemPage);

								for (int j = 0; j <= 7; ++j)
								{
									// Slots 0 to 7 are checked in order, and a slot whose code
									// equals 250 is left out.
									if (arg.Variables.GetVariable(string.Format("HartBurstModeControl_Msg{0}_DevVarCodeSlot_{1}", i, j)).ValueInt != 250)
									{
										this.AddParameter(string.Format("HartBurstModeControl_Msg{0}_DevVarCodeSlot_{1}", i, j), elemPage, BlockNo, SpecialPages.Indent.Standard);
									}
								}
							}
						}
						// The page is appended even when it holds only the control code row.
						parentElement.AddElement(elemPage);
					}
				}
      }
      catch (Exception)
      {
      }
    }
	}
}
