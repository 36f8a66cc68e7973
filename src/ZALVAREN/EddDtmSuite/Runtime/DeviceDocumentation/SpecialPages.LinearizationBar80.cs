/*
 * Builds documentation output for a linearization curve when the selected linearization type is
 * 128 or higher. It loads adjustment, scaling and vessel geometry values into a LinTabManagerBar
 * and gives it the LinTabX/LinTabY point table, up to and including the first point at 100 % or
 * more. It then asks the manager for displayed percent, height, linear percent and scaled values
 * for each point. From these it builds two XML tables: a raw percent table, and a scaled table
 * that adds interpolated rows where the displayed percent crosses 0 or 100. It also renders a
 * curve picture, may add a tank definition section, and ends with a page holding the adjusted
 * volume and height texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>
        /// Output goes into parentElement in a fixed order: the raw table, the curve image, the
        /// optional tank definition, then the scaled page. BlockNo selects the block for variable
        /// lookups and suffixes the image name, and sPageName only names the curve parameter.
        /// </summary>
        private void LinearisierungBar80(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // Any exception below is caught at the end, where only its message is read. Elements
            // already attached to parentElement stay, and the remaining steps are skipped.
            try
            {
                // inZeit first holds the linearization type and is then set to -1, which every
                // later VariablesAccess lookup of the table variables uses as its instance index.
                int inZeit = -1;

                // The image name is "LinearizationCurve" for block 0 and, for example,
                // "LinearizationCurve2" for block 2. The Image element and the generated picture
                // both use this name, so they must stay identical.
                string BlockNoStr = "LinearizationCurve";
                if (BlockNo > 0)
                {
                    BlockNoStr += BlockNo.ToString();
                }

                InstanceVariable linVar = VariablesAccess.GetInstanceVariable("LinearisationTypeSel", BlockNo);

                // If the selector variable is not found, nothing is written.
                if (linVar != null)
                {
                    inZeit = linVar.ValueInt;
                    // Only type values of 128 and above produce output; lower values leave the
                    // method without adding anything.
                    if (inZeit >= 128)
                    {
                        inZeit = -1;

                        // The string value of this variable is checked again near the end: a
                        // leading "<" marks a serialized curve definition.
                        InstanceVariable linA1 = VariablesAccess.GetInstanceVariable("LinTabX", inZeit); ;
                        string _r = linA1.ValueStr;

                        // The cast requires the function set registered for the context namespace
                        // to be a P3BarFunctions; any other type throws into the outer catch.
                        P3BarFunctions p3Functions = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                        // margsx bundles device data, context, dictionary, block number and
                        // parameter list. Every p3Functions query below takes it to resolve
                        // block-specific parameter names, formats and units.
                        DtmMethodArgument margsx = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);

                        UnitList lUnits = p3Functions.GetUnitList(margsx);

                        double dLinHeight0 = 0.0;
                        double dLinHeight100 = 100.0;

                        // Unit codes are read as integers and turned into display strings through
                        // the unit list. The physical value unit labels the distance columns and
                        // the scaling unit labels the scaled columns.
                        int linInputUnitM = devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                        int linScaledUnitM = devData.GetVariable(p3Functions.GetParNameScalingUnit(margsx)).ValueInt;
                        int linFlowUnit = devData.GetVariable("DeviceUnits_FlowUnit").ValueInt;

                        string strInputUnitM = lUnits.Unit(linInputUnitM);
                        string strScaledUnitM = lUnits.Unit(linScaledUnitM);
                        string strFlowUnitM = lUnits.Unit(linFlowUnit);

                        string strLinPercent = dictionary.Text("78") + " [%]";
                        string strDrehMoment = dictionary.Text("2610") + " [%]";
                        string strFillMassHead = dictionary.Text("10144") + " [" + strInputUnitM + "]";
                        // The header of the value column depends on the physical unit: a pressure
                        // unit keeps text 10144, and any other unit gets text 2003, the same text
                        // the fill height column uses.
                        int unitNo = lUnits.UnitNo(strInputUnitM);

                        if (UnitConversionTable.IsPressureUnit(unitNo))
                        {
                            strFillMassHead = dictionary.Text("10144") + " [" + strInputUnitM + "]";
                        }
                        else
                        {
                            strFillMassHead = dictionary.Text("2003") + " [" + strInputUnitM + "]";
                        }

                        // These format strings are replaced further down by "0." followed by as
                        // many zeros as the configured decimals; for example, 2 decimals give
                        // "0.00".
                        string strDistance = "0.000";
                        string strFillHeight = "0.000";
                        string strLinTable = "0.000";

                        LinTabManagerBar m = new LinTabManagerBar();

                        // Both values start at 0 and 100. NormalizePhysAdjTo100Percent overwrites
                        // them through ref from the min/max physical and percent adjustment
                        // values, and they become the manager's adjustment heights.
                        double drLin_0 = 0.0;
                        double drLin_100 = 100.0;

                        DtmMethodsBase.NormalizePhysAdjTo100Percent(
                            devData.GetVariable("AdjustmentData_MinPhysicalValue").ValueDbl,
                            devData.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl,
                            devData.GetVariable("AdjustmentData_MinPercentValue").ValueDbl,
                            devData.GetVariable("AdjustmentData_MaxPercentValue").ValueDbl,
                            ref drLin_0,
                            ref drLin_100);

                        m.AdjHeight0 = (float)drLin_0;
                        m.AdjHeight100 = (float)drLin_100;

                        // Scale endpoints, sensor zero offset (SocketH) and vessel height feed the
                        // manager's conversions. They are stored as float, so they carry only
                        // single precision.
                        m.Scale0 = (float)devData.GetVariable(p3Functions.GetParNameMinScale(margsx)).ValueDbl;
                        m.Scale100 = (float)devData.GetVariable(p3Functions.GetParNameMaxScale(margsx)).ValueDbl;
                        m.SocketH = (float)devData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                        m.VesselH = (float)devData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

                        m.ScalingUnit = devData.GetVariable(p3Functions.GetParNameScalingUnit(margsx)).ValueInt;
                        m.ScalingFormat = devData.GetVariable(p3Functions.GetParNameScalingFormat(margsx)).ValueInt;

                        // Both casts require array variables. A2 is indexed with A1's index, so it
                        // must have at least as many entries as A1 up to the point where the loop
                        // stops.
                        InstanceVariableArray A1 = (InstanceVariableArray)devData.GetVariable("LinTabX");
                        InstanceVariableArray A2 = (InstanceVariableArray)devData.GetVariable("LinTabY");

                        // Points are handed over in order with their index. The loop stops right
                        // after the first point whose X is 100 or more, so that point is included.
                        // For example, X = 0, 40, 100, 0 gives three points.
                        for (int i = 0; i < A1.Variables.Count; i++)
                        {
                            float linCol1 = (float)A1.Variables[i].ValueDbl;
                            float linCol2 = (float)A2.Variables[i].ValueDbl;

                            m.InitPercentTablePoint(linCol1, linCol2, i);

                            if (linCol1 >= 100.0)
                            {
                                break;
                            }
                        }

                        // This must run after all points and geometry are set, because every
                        // GetDisplayed call below reads its results.
                        m.CalculateToScaledTank(); ;

                        float linMinY = m.GetDisplayedScaled(0);
                        float linMaxY = m.GetDisplayedScaled(100);

                        dLinHeight0 = linMinY;
                        dLinHeight100 = linMaxY;

                        // The table decimals come from the FormatInfo property of LinTabX, the
                        // distance decimals from the device unit, and the fill height decimals
                        // from the scaling format variable.
                        strLinTable = "0." + new string('0', (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3));
                        strDistance = "0." + new string('0', p3Functions.FormatInfoDeviceUnit(margsx));
                        strFillHeight = "0." + new string('0', devData.GetVariable(p3Functions.GetParNameScalingFormat(margsx)).ValueInt);

                        // adjVol100 is Scale100 with the scaling decimals and unit. adjH100 is the
                        // span between the manager's adjustment heights measured from the vessel
                        // bottom. For example, 8.5 and 0.5 with "0.00" in m give "8.00 m".
                        string adjVol100 = m.Scale100.ToString(strFillHeight) + " " + strScaledUnitM;
                        string adjH100 = (m.Adj100FromVesselBottom - m.Adj0FromVesselBottom).ToString(strDistance) + " " + strInputUnitM;

                        string strExclude = "";

                        // The sentence template depends on whether the unit is a distance unit;
                        // both templates receive the two formatted values.
                        if (p3Functions.IsDistanceUnit(margsx))
                            strExclude = dictionary.Text("dev1_sId_130326_103759",adjVol100,adjH100);
                        else
                            strExclude = dictionary.Text("dev2_sId_130730_151514", adjVol100, adjH100);

                        int x1 = 0, x2 = 0;

                        // The two values are found again inside the finished sentence to split it
                        // into labels. The text before adjVol100 becomes the volume label, and the
                        // text between the end of adjVol100 and the start of adjH100 becomes the
                        // height label. Both must occur, volume first, otherwise Remove throws
                        // into the outer catch. For example, "Volume 500.0 l at height 8.00 m"
                        // gives "Volume" and "at height".
                        x1 = strExclude.IndexOf(adjVol100);
                        x2 = strExclude.IndexOf(adjH100);

                        string adjVol100_excluded = strExclude.Remove(x1, strExclude.Length - x1).Trim();
                        string adjH100_excluded = strExclude.Remove(x2, strExclude.Length - x2).Remove(0, x1 + adjVol100.Length).Trim();

                        // The first parameter wraps the raw table "LinTab". Its visibility and
                        // synchronization are taken from LinTabX at instance index inZeit.
                        SXmlElement elem1 = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "LinTab", elem1);
                        Documentation.AddAttribute("Text", dictionary.Text("dev3_sId_121114_160359"), elem1);
                        Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("LinTabX", inZeit).ToString(), elem1);
                        Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("LinTabX", inZeit).ToString(), elem1);

                        // The raw table has four columns: ID, input percent, linearized percent
                        // and the value in the input unit.
                        SXmlElement elemt = new SXmlElement("Table");
                        Documentation.AddAttribute("Name", "LinTab", elemt);
                        Documentation.AddAttribute("Visible", true.ToString(), elemt);

                        SXmlElement elem1_1 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Numbers", elem1_1);
                        Documentation.AddAttribute("Text", "ID", elem1_1);

                        SXmlElement elem1_2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Percent", elem1_2);
                        Documentation.AddAttribute("Text", strLinPercent, elem1_2);

                        SXmlElement elem1_3 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "LinPercent", elem1_3);
                        Documentation.AddAttribute("Text", strDrehMoment, elem1_3);

                        SXmlElement elem1_4 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Scaled", elem1_4);
                        Documentation.AddAttribute("Text", strFillMassHead, elem1_4);

                        // The second parameter wraps "LinTabSkaled". Its six columns receive only
                        // rows whose displayed percent lies in 0 to 100, plus interpolated rows at
                        // boundary crossings.
                        SXmlElement elem1_7 = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "LinTabSkaled", elem1_7);
                        Documentation.AddAttribute("Text", dictionary.Text("dev1_sId_130326_110816"), elem1_7);
                        Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("LinTabX", inZeit).ToString(), elem1_7);
                        Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("LinTabX", inZeit).ToString(), elem1_7);

                        SXmlElement linScaled = new SXmlElement("Table");
                        Documentation.AddAttribute("Name", "LinTabSkaled", linScaled);
                        Documentation.AddAttribute("Visible", true.ToString(), linScaled);

                        SXmlElement linScaled1 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Numbers2", linScaled1);
                        Documentation.AddAttribute("Text", "ID", linScaled1);

                        SXmlElement linScaled2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Distance2", linScaled2);
                        Documentation.AddAttribute("Text", strFillMassHead, linScaled2);

                        SXmlElement linScaled3 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "FillingHight2", linScaled3);
                        Documentation.AddAttribute("Text", dictionary.Text("2003") + " [" + strInputUnitM + "]", linScaled3);

                        SXmlElement linScaled4 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Percent2", linScaled4);
                        Documentation.AddAttribute("Text", dictionary.Text("9") + " [%]", linScaled4);

                        SXmlElement linScaled5 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "LinPercent2", linScaled5);
                        Documentation.AddAttribute("Text", dictionary.Text("11") + " [%]", linScaled5);

                        SXmlElement linScaled6 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Scaled2", linScaled6);
                        Documentation.AddAttribute("Text", dictionary.Text("10") + " [" + strScaledUnitM + "]", linScaled6);

                        // The arrays are read again through VariablesAccess with as. If either is
                        // not an array, the Count access below throws into the outer catch.
                        InstanceVariableArray instVarArr1 = VariablesAccess.GetInstanceVariable("LinTabX", inZeit) as InstanceVariableArray;
                        InstanceVariableArray instVarArr2 = VariablesAccess.GetInstanceVariable("LinTabY", inZeit) as InstanceVariableArray;

                        // Both arrays have full length, and entries after the loop stops stay 0.
                        // GetPointsCount later decides how many are passed to the picture.
                        double[] values1 = new double[instVarArr1.Variables.Count];
                        double[] values2 = new double[instVarArr2.Variables.Count];

                        // lastHeight and lastPercent hold the previous row's displayed percent and
                        // X. MinValue marks that there is no previous row, so the first row never
                        // triggers interpolation. add counts inserted rows and shifts the indices
                        // of all later scaled rows.
                        float lastHeight = float.MinValue;
                        double lastPercent = Double.MinValue;
                        int add = 0;

                        for (int i = 0; i < instVarArr1.Variables.Count; i++)
                        {
                            // X and Y are parsed from their string values and reformatted with the
                            // table decimals.
                            string linTabXText = instVarArr1.Variables[i].ValueStr;
                            double linCol1 = DtmMethodsBase.DoubleParse(linTabXText);
                            linTabXText = linCol1.ToString(strLinTable);

                            string linTabYText = instVarArr2.Variables[i].ValueStr;
                            linTabYText = DtmMethodsBase.DoubleParse(linTabYText).ToString(strLinTable);

                            // ftheight is the displayed percent for this X. It decides whether the
                            // row enters the scaled table and whether a boundary was crossed.
                            float ftheight = m.GetDisplayedPercent((float)linCol1);

                            // Fill height is VesselH·X/100 − SocketH. For example, VesselH 10, X
                            // 40 and SocketH 0.5 give 3.5.
                            string stringfillingHeight = (m.VesselH * linCol1 / 100.0 - m.SocketH).ToString(strDistance);
                            string floatingHeight = m.GetDisplayedHeight((float)linCol1).ToString(strDistance);
                            string stringfloatingHeight = (ftheight).ToString(strLinTable);
                            string floatingPercent = m.GetDisplayedPercent((float)linCol1).ToString(strLinTable);
                            string floatingLinPercent = m.GetDisplayedLinPercent((float)linCol1).ToString(strLinTable);
                            string floatingScaled = m.GetDisplayedScaled((float)linCol1).ToString(strFillHeight);


                            // The raw table gets every row up to the stop, whatever its displayed
                            // percent.
                            AddParameter("Number_" + (i + 1).ToString(), (i + 1).ToString(), (i + 1).ToString(), elem1_1);
                            AddParameter("LinTabX_" + (i + 1).ToString(), (i + 1).ToString(), linTabXText, elem1_2);
                            AddParameter("LinTabY_" + (i + 1).ToString(), (i + 1).ToString(), linTabYText, elem1_3);
                            AddParameter("Scaled_" + (i + 1).ToString(), (i + 1).ToString(), stringfillingHeight, elem1_4);

                            // A crossing of 0 means the previous row was below 0 and this one is
                            // at 0 or above. No row is inserted when this row's displayed percent
                            // already formats as 0.
                            if (ftheight >= 0 && lastHeight < 0 && lastHeight != Single.MaxValue && lastHeight != Single.MinValue)
                            {
                                if (stringfloatingHeight != (0.0).ToString(strLinTable))
                                {
                                    int StepPercent = 0;
                                    // Linear interpolation finds the X where the displayed percent
                                    // equals StepPercent: X − (X − lastX)/(h − lastH)·(h − step).
                                    // For example, lastX 10 at −5 and X 20 at 15 give 20 −
                                    // 10/20·15 = 12.5.
                                    double PercValue = (double)(linCol1 - (linCol1 - lastPercent) / (ftheight - lastHeight) * (ftheight - StepPercent));

                                    string stringfillingHeight2 = (m.VesselH * PercValue / 100.0 - m.SocketH).ToString(strLinTable);
                                    string floatingHeight2 = m.GetDisplayedHeight((float)PercValue).ToString(strDistance);
                                    string floatingPercent2 = m.GetDisplayedPercent((float)PercValue).ToString(strLinTable);
                                    string floatingLinPercent2 = m.GetDisplayedLinPercent((float)PercValue).ToString(strLinTable);
                                    string floatingScaled2 = m.GetDisplayedScaled((float)PercValue).ToString(strFillHeight);

                                    // An inserted row has an empty ID cell, so it can be told
                                    // apart from a table point.
                                    AddParameter("Number2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), "", linScaled1);
                                    AddParameter("Distance2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), stringfillingHeight2, linScaled2);
                                    AddParameter("FillingHight2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), floatingHeight2, linScaled3);
                                    AddParameter("Percent2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), floatingPercent2, linScaled4);
                                    AddParameter("LinPercent2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), floatingLinPercent2, linScaled5);
                                    AddParameter("Scaled2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), floatingScaled2, linScaled6);
                                    // Incrementing add gives the crossing row and this point's own
                                    // row distinct indices.
                                    add++;

                                }
                            }

                            // The same rule applies at 100: the previous row was below 100 and
                            // this one is at 100 or above. For example, lastX 80 at 90 and X 100
                            // at 110 give 100 − 20/20·10 = 90. A jump from below 0 to 100 or more
                            // inserts both rows, the 0 crossing first.
                            if (ftheight >= 100 && lastHeight < 100 && lastHeight != Single.MaxValue && lastHeight != Single.MinValue)
                            {

                                if (stringfloatingHeight != (100).ToString(strLinTable))
                                {
                                    int StepPercent = 100;
                                    double PercValue = (double)(linCol1 - (linCol1 - lastPercent) / (ftheight - lastHeight) * (ftheight - StepPercent));

                                    string stringfillingHeight2 = (m.VesselH * PercValue / 100.0 - m.SocketH).ToString(strLinTable);
                                    string floatingHeight2 = m.GetDisplayedHeight((float)PercValue).ToString(strDistance);
                                    string floatingPercent2 = m.GetDisplayedPercent((float)PercValue).ToString(strLinTable);
                                    string floatingLinPercent2 = m.GetDisplayedLinPercent((float)PercValue).ToString(strLinTable);
                                    string floatingScaled2 = m.GetDisplayedScaled((float)PercValue).ToString(strFillHeight);

                                    AddParameter("Number2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), "", linScaled1);
                                    AddParameter("Distance2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), stringfillingHeight2, linScaled2);
                                    AddParameter("FillingHight2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), floatingHeight2, linScaled3);
                                    AddParameter("Percent2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), floatingPercent2, linScaled4);
                                    AddParameter("LinPercent2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), floatingLinPercent2, linScaled5);
                                    AddParameter("Scaled2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), floatingScaled2, linScaled6);
                                    add++;

                                }
                            }

                            // These update before the range check, so an out-of-range row still
                            // serves as the previous row for the next crossing.
                            lastHeight = ftheight;
                            lastPercent = linCol1;

                            // Only rows whose displayed percent is in 0 to 100 appear, keeping
                            // their original ID i+1.
                            if (ftheight >= 0.0f && ftheight <= 100.0f)
                            {

                                AddParameter("Number2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), (i + 1).ToString(), linScaled1);
                                AddParameter("Distance2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), stringfillingHeight, linScaled2);
                                AddParameter("FillingHight2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), floatingHeight, linScaled3);
                                AddParameter("Percent2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), floatingPercent, linScaled4);
                                AddParameter("LinPercent2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), floatingLinPercent, linScaled5);
                                AddParameter("Scaled2_" + (i + 1 + add).ToString(), (i + 1 + add).ToString(), floatingScaled, linScaled6);

                            }

                            // The raw doubles are collected for the curve picture.
                            values1[i] = instVarArr1.Variables[i].ValueDbl;
                            values2[i] = instVarArr2.Variables[i].ValueDbl;

                            // Setting i to Count ends the loop after the first X of 100 or more,
                            // matching where the manager loop stopped.
                            if (instVarArr1.Variables[i].ValueDbl >= 100)
                            {
                                i = instVarArr1.Variables.Count;
                            }
                        }


                        // Columns are attached after they are filled, and the AddElement order
                        // sets the column order.
                        elemt.AddElement(elem1_1);
                        elemt.AddElement(elem1_2);
                        elemt.AddElement(elem1_3);
                        elemt.AddElement(elem1_4);

                        elem1.AddElement(elemt);

                        linScaled.AddElement(linScaled1);
                        linScaled.AddElement(linScaled2);
                        linScaled.AddElement(linScaled3);
                        linScaled.AddElement(linScaled4);
                        linScaled.AddElement(linScaled5);
                        linScaled.AddElement(linScaled6);

                        elem1_7.AddElement(linScaled);

                        // The curve parameter carries the Image element whose name matches the
                        // generated picture.
                        SXmlElement elem2 = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", sPageName + "_Curve", elem2);
                        Documentation.AddAttribute("Text", dictionary.Text("3343"), elem2);
                        Documentation.AddAttribute("Visible", true.ToString(), elem2);
                        Documentation.AddAttribute("Synchronized", true.ToString(), elem2);

                        SXmlElement elem3 = new SXmlElement("Image");
                        Documentation.AddAttribute("Name", BlockNoStr, elem3);
                        elem2.AddElement(elem3);

                        double min = 0.0;
                        double max = 100.0;

                        double vesselH = VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance") + VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight");

                        int count = 0;



                        // min and max are the adjustment points as a percent of vessel height,
                        // measured with the sensor offset. For example, offset 0.5, min physical 0
                        // and vessel 10 give 5 %, and max physical 8 gives 85 %. If a lookup
                        // throws, the defaults 0 and 100 remain.
                        try
                        {
                            min = (VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance") + VariablesAccess.GetDblValue("AdjustmentData_MinPhysicalValue"))
                                / VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight") * 100.0;

                            max = (VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance") + VariablesAccess.GetDblValue("AdjustmentData_MaxPhysicalValue"))
                                / VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight") * 100.0;
                        }
                        catch { }

                        // The picture list is created on first use.
                        if (images == null)
                            images = new List<ZALVAREN.Documentation.Contracts.Picture>();

                        // Both axes are cut to the same count so the X and Y values stay paired.
                        count = GetPointsCount(values1);

                        GenerateLinPicture(PictureGenerator, new ZALVAREN.Documentation.Contracts.DataObjects.LinearisationCurveDto
                        {
                            XAxisText = strLinPercent,
                            XAxisValues = values1.Take(count).ToArray(),
                            YAxisText = strDrehMoment,
                            YAxisValues = values2.Take(count).ToArray(),
                            MinAdjustment = min,
                            MaxAdjustment = max
                        }, BlockNoStr);


                        parentElement.AddElement(elem1);
                        parentElement.AddElement(elem2);

                        // A curve definition serialized as markup starting with "<" adds a tank
                        // definition section.
                        if (linA1.ValueStr.StartsWith("<"))
                        {
                            LinCurveDefinition linCurveDef = LinCurveDefinition.DeSerialize(linA1.ValueStr);
                            SXmlElement LinTabDef;

                            // For tank definitions, the grayed heights are scaled onto the tank's
                            // HTotal. The lower one is (min physical + offset)/vessel·HTotal, and
                            // the upper one is (vessel − max physical − offset)/vessel·HTotal. For
                            // example, vessel 10, offset 0.5, min 0, max 8 and HTotal 20 give 1
                            // and 3.
                            if (linCurveDef is TankDefinitionBase)
                            {
                                double minAbWgLinCurveZeroType = (VariablesAccess.GetDblValue("AdjustmentData_MinPhysicalValue") + VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance"))
                                / VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight") * (linCurveDef as TankDefinitionBase).HTotal;

                                double maxAbWgLinCurveZeroType = (VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight") - VariablesAccess.GetDblValue("AdjustmentData_MaxPhysicalValue") - VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance")) 
                                    / VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight") * (linCurveDef as TankDefinitionBase).HTotal;

                                (linCurveDef as TankDefinitionBase).AbglHeGrayed_0 = minAbWgLinCurveZeroType;
                                (linCurveDef as TankDefinitionBase).AbglHeGrayed_100 = maxAbWgLinCurveZeroType;
                                (linCurveDef as TankDefinitionBase).IsAdjustmentRelativeLinCurve = false;
                            }

                            // The definition table uses text 78 as its header and is added after
                            // the curve image.
                            LinTabDef = LinTabTankDefinition(linCurveDef, dictionary.Text("78"), BlockNo);
                            parentElement.AddElement(LinTabDef);
                        }

                        // The scaled page comes last. It holds the adjusted volume and height,
                        // labelled from the split sentence, and then the scaled table parameter.
                        SXmlElement elempage = new SXmlElement("Page");
                        Documentation.AddAttribute("Label", dictionary.Text("dev1_sId_130326_110816"), elempage);
                        Documentation.AddAttribute("PageName", "LineraisationSkaled", elempage);
                        Documentation.AddAttribute("GenericPage", false.ToString(), elempage);
                        Documentation.AddAttribute("GuiVisible", true.ToString(), elempage);

                        AddParameter("AdjustedVol", adjVol100_excluded, adjVol100, elempage);
                        AddParameter("AdjustedHeight", adjH100_excluded, adjH100, elempage);
                        elempage.AddElement(elem1_7);

                        parentElement.AddElement(elempage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is read; the exception is not rethrown, so the caller sees a
                // normal return.
                string ss = ex.Message;
            }
        }
    }
}
