/*
 * Builds the linearization and device-detail parts of a device documentation page as XML elements
 * under a caller-supplied parent element, and renders curve pictures for them. The two
 * linearization methods read X/Y table arrays from instance variables and copy them into double
 * arrays up to an end marker. GetPointsCount then trims those arrays to their strictly increasing
 * prefix before GenerateLinPicture is called. GenerateLinPicture invokes the PictureGenerator
 * delegate and stores the result in Images under the image name, replacing any earlier picture
 * with that name. The main linearization page can also append a definition table chosen by the
 * linearization assistant's selection, and DeviceDetails adds a two-column table of non-blank rows
 * and returns how many rows it wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>
        /// Adds a curve picture for a table-type linearization and, where a documentation variable
        /// exists, a definition table for the tank or open-channel setup used to create it. If the
        /// curve-type value is below 128, or no curve-type variable is found, nothing is added to
        /// parentElement.
        /// </summary>
        void LinTableEditAdditionalGraphics(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            int index = -1;
            string image = "LinearizationCurve";

            // The curve type comes from the device-wide variable first, and falls back to the
            // per-block selection when that variable is absent.
            InstanceVariable v = VariablesAccess.GetInstanceVariable("LinarizationCurve_CurveType", -1);
            if (v == null)
                v = VariablesAccess.GetInstanceVariable("LinearisationTypeSel", BlockNo);

            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
            DtmMethodsBase funcBase = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // For MET and Met8xx devices, the per-block function-block variable replaces whatever
            // was found above.
            if (funcBase.IsMet8xx(arg) || funcBase.IsMET(arg))
            {
                // A block suffix keeps each block's picture distinct, for example block 2 gives
                // "LinearizationCurve2". Because GenerateLinPicture replaces a picture of the same
                // name, blocks sharing one name would overwrite each other.
                if (BlockNo > 0)
                    image += BlockNo.ToString();

                v = VariablesAccess.GetInstanceVariable("FbLinearisationTypeSel", BlockNo);
            }

            if (v != null)
            {
                index = v.ValueInt;

                // Only curve-type values of 128 and above lead to a table read and a picture.
                if (index >= 128)
                {
                    if (BlockNo < 0) index = -1;
                    string sPageValue = VariablesAccess.GetInstanceVariable("LinTabX", index).ValueStr;

                    bool bScaled = sPageValue.EndsWith("<Scaled/>");
                    double start = 0.0;
                    double end = 100.0;
                    int dim = 0;
                    string units = "%";
                    string label = "Lin %";
                    string format = "0.000";

                    // Flex P3 devices get dictionary axis texts. Other devices keep the "%" and
                    // "Lin %" defaults, and both paths take their decimal places from the LinTabX
                    // FormatInfo property.
                    if (funcBase is P3Functions && P3Functions.IsFlex(context.DeviceTypeId))
                    {
                        LinTabManager tempManager = new LinTabManager();

                        double minAdj = 0.0, maxAdj = 100.0;

                        P3Functions func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                        // Converts the physical and percent adjustment values into distances
                        // stored in minAdj and maxAdj, which the manager uses as its 0 % and 100 %
                        // adjustment points.
                        DtmMethodsBase.NormalizePhysAdjTo100Percent(devData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
                                                                    devData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
                                                                    devData.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl,
                                                                    devData.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl,
                                                                    ref minAdj, ref maxAdj);

                        tempManager.AdjDist0 = (float)minAdj;
                        tempManager.AdjDist100 = (float)maxAdj;
                        tempManager.Scale0 = (float)devData.GetVariable(func.GetParNameMinScale(arg)).ValueDbl;
                        tempManager.Scale100 = (float)devData.GetVariable(func.GetParNameMaxScale(arg)).ValueDbl;
                        tempManager.SocketH = (float)devData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                        tempManager.VesselH = (float)devData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

                        InstanceVariableArray iX = (InstanceVariableArray)devData.GetVariable("LinTabX");
                        InstanceVariableArray iY = (InstanceVariableArray)devData.GetVariable("LinTabY");

                        // Feeds the manager table points up to and including the first X value of
                        // 100 or more. Points after that end marker are ignored.
                        for (int i = 0; i < iX.Variables.Count; i++)
                        {
                            float tableXPerc = (float)iX.Variables[i].ValueDbl;
                            float tableYPerc = (float)iY.Variables[i].ValueDbl;
                            tempManager.InitPercentTablePoint(tableXPerc, tableYPerc, i);
                            if (tableXPerc >= 100)
                                //if Xi = 100 => skip remaining Xi
                                break;
                        }

                        float startPercent = tempManager.GetDisplayedScaled(0);
                        float endPercent = tempManager.GetDisplayedScaled(100);
                        start = startPercent;
                        end = endPercent;

                        dim = devData.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
                        units = dictionary.Text("78") + " [%]";
                        label = dictionary.Text("2610") + " [%]";
                        // FormatInfo gives the number of decimal places, defaulting to 3, so a
                        // value of 3 produces the format "0.000".
                        format = "0." + new string('0', (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3));
                    }
                    else
                        format = "0." + new string('0', (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3));

                    InstanceVariableArray xArray = VariablesAccess.GetInstanceVariable("LinTabX", index) as InstanceVariableArray;
                    InstanceVariableArray yArray = VariablesAccess.GetInstanceVariable("LinTabY", index) as InstanceVariableArray;

                    // The arrays are sized to the whole table, so entries after the end marker
                    // stay 0.0. GetPointsCount later removes that tail.
                    double[] linCurveX = new double[xArray.Variables.Count];
                    double[] linCurveY = new double[yArray.Variables.Count];

                    for (int i = 0; i < xArray.Variables.Count; i++)
                    {
                        string pX = xArray.Variables[i].ValueStr;
                        pX = DtmMethodsBase.DoubleParse(pX).ToString(format);
                        string pY = yArray.Variables[i].ValueStr;
                        pY = DtmMethodsBase.DoubleParse(pY).ToString(format);

                        linCurveX[i] = xArray.Variables[i].ValueDbl;
                        linCurveY[i] = yArray.Variables[i].ValueDbl;

                        // Setting i to Count ends the loop after the first point whose X reaches
                        // 100, and that point is kept. For example, X = [0, 50, 100, 7] copies
                        // three points and leaves the fourth at 0.
                        if (xArray.Variables[i].ValueDbl >= 100.0) i = xArray.Variables.Count;
                    }

                    //Curve Picture
                    SXmlElement curveElement = new SXmlElement("Parameter");
                    // The Image child carries the same name that GenerateLinPicture gives the
                    // stored picture.
                    Documentation.AddAttribute("Name", sPageName + "_Curve", curveElement);
                    Documentation.AddAttribute("Text", dictionary.Text("3343"), curveElement);
                    Documentation.AddAttribute("Visible", true.ToString(), curveElement);
                    Documentation.AddAttribute("Synchronized", true.ToString(), curveElement);

                    SXmlElement lincurveimg = new SXmlElement("Image");
                    Documentation.AddAttribute("Name", image, lincurveimg);
                    curveElement.AddElement(lincurveimg);
                    parentElement.AddElement(curveElement);

                    // Creates the picture list on first use.
                    if (images == null) images = new List<Picture>();

                    ViewSettings settings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");
                    var bgColor = settings.LinearisationBackgroundColorStandard;
                    var sub = new ZalvarenSubDeviceId(context.DeviceTypeId);
                    if (sub.Plattform == "P3" && sub.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                    {
                        bgColor = settings.LinearisationBackgroundColorNeutral;
                    }

                    // Counts the points before the X values stop increasing. For example, X = [0,
                    // 20, 100, 0, 0] gives 3, so only the first three X/Y pairs are drawn.
                    var pointCount = GetPointsCount(linCurveX);

                    GenerateLinPicture(PictureGenerator, new LinearisationCurveDto
                    {
                        XAxisText = units,
                        XAxisValues = linCurveX.Take(pointCount).ToArray(),
                        YAxisText = label,
                        YAxisValues = linCurveY.Take(pointCount).ToArray()
                    }, image);


                    // Met8xx devices use a documentation variable per block with a two-digit
                    // suffix, for example block 3 reads "LinearizationDocu_03". MET devices have
                    // none, and all other devices use the plain name.
                    if (funcBase.IsMet8xx(arg))
                        v = arg.Variables.GetVariable("LinearizationDocu_" + arg.BlockNo.ToString("00"));
                    else if (funcBase.IsMET(arg))
                        v = null;
                    else
                        v = arg.Variables.GetVariable("LinearizationDocu");

                    if (v != null)
                    {
                        LinearizationDataStorageV2 ldsV2 = new LinearizationDataStorageV2(arg);
                        // A version of 0 ends the method. The curve picture added above stays in
                        // parentElement, but no definition table follows it.
                        int docuVersion = ldsV2.ReadVariablesFromLinearizationDocu();
                        if (docuVersion == 0)
                            return;

                        SXmlElement docuTable;

                        // The assistant's selection decides which definition table, if any, is
                        // appended below the curve.
                        switch (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt)
                        {
                            case 0: //LIN_TYPE_PROG.TANK:
                                TankDefinitionBase td = TankDefinitionBase.GetTankFromVariables(arg.Variables, true, arg.Context);
                                if (td != null)
                                {
                                    td.Calculate(); //This step is necessary to execute all local properties that are not in RAM and not calculated in the “TankDefinition.CalculateAll()” method.

                                    docuTable = LinTabTankDefinition(td, BlockNo);
                                    parentElement.AddElement(docuTable);
                                }
                                break;

                            // Selections 1 to 3 add no definition table.
                            case 1:
                                break;

                            case 2:
                                break;

                            case 3:
                                break;

                            case 4: //LIN_TYPE_PROG.FLOW:
                                {
                                    // For flow linearization, the open-channel group chooses the
                                    // table. Group 1, and any value not listed, adds nothing.
                                    switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
                                    {
                                        case 1:
                                            break;

                                        case 2: //OPEN_CHANNEL_TYPES.MCERT
                                            // MCERT data is read in the V2 layout and then copied
                                            // field by field into McertDataStorage, the type that
                                            // LinTabMcertDefinition takes.
                                            McertDataStorage MCertStorage = new McertDataStorage();
                                            McertDataStorageV2 MCertStorageV2 = McertDataStorageV2.ReadFromVariables(arg);

                                            MCertStorage.ApproachWidth = MCertStorageV2.ApproachWidth;
                                            MCertStorage.CrestHeight = MCertStorageV2.CrestHeight;
                                            MCertStorage.CrestLength = MCertStorageV2.CrestLength;
                                            MCertStorage.CrestWidth = MCertStorageV2.CrestWidth;
                                            MCertStorage.FlumeType = MCertStorageV2.FlumeType;
                                            MCertStorage.HumpHeight = MCertStorageV2.HumpHeight;
                                            MCertStorage.NotchAngle = MCertStorageV2.NotchAngle;
                                            MCertStorage.Slope = MCertStorageV2.Slope;
                                            MCertStorage.ThroatLength = MCertStorageV2.ThroatLength;
                                            MCertStorage.ThroatWidth = MCertStorageV2.ThroatWidth;
                                            MCertStorage.UnitCode = MCertStorageV2.UnitCode;

                                            docuTable = LinTabMcertDefinition(MCertStorage, arg);
                                            parentElement.AddElement(docuTable);
                                            break;

                                        case 3: //OPEN_CHANNEL_TYPES.FORMULA:
                                            LinFormulaDataStorageV2 LinFormulaStorage;
                                            // Formula data comes from the same storage object that
                                            // already read the documentation variables above.
                                            LinFormulaStorage = ldsV2.ReadFromVariables() as LinFormulaDataStorageV2;

                                            docuTable = LinTabFormulaDefinition(LinFormulaStorage, arg);
                                            parentElement.AddElement(docuTable);
                                            break;

                                        case 4: //OPEN_CHANNEL_TYPES.ISCO:
                                            // The instance created here is replaced by the one
                                            // that ReadFromVariables returns.
                                            IscoDataStorageV2 IscoStorage = new IscoDataStorageV2();
                                            IscoStorage = IscoDataStorageV2.ReadFromVariables(arg);

                                            docuTable = LinTabIscoDefinition(IscoStorage, arg);
                                            parentElement.AddElement(docuTable);
                                            break;

                                        case 5: //OPEN_CHANNEL_TYPES.QH_TABEL:
                                            LinQhTabelleDataStorageV2 LinQhTabelleStorage = new LinQhTabelleDataStorageV2();
                                            LinQhTabelleStorage = LinQhTabelleDataStorageV2.ReadFromVariables(arg);

                                            docuTable = LinTabQhTableDefinition(LinQhTabelleStorage, arg);
                                            parentElement.AddElement(docuTable);
                                            break;

                                    }
                                    break;
                                }

                        } //switch (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt)
                    }
                }
            }
        }

        /// <summary>
        /// Adds the sensor linearization approval parameter, then, when a SensLinTabX variable
        /// exists, a numbered X/Y table and a curve picture named "SensorLinearization" with any
        /// positive block number appended.
        /// </summary>
        void SensorLinearisierung(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            int index = -1;
            string image = "SensorLinearization";

            if (BlockNo > 0)
                image += BlockNo.ToString();

            // The approval parameter is added even when the device has no sensor linearization
            // table.
            AddParameter("ApprovalSensLin", parentElement, BlockNo, Indent.Standard);


            // Devices without SensLinTabX get only the approval parameter.
            if (devData.GetVariable("SensLinTabX") != null)
            {
                SXmlElement tabElement = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "SensLinTab", tabElement);
                Documentation.AddAttribute("Text", dictionary.Text("userA_sId_22"), tabElement);
                // Visibility and synchronization of the table follow the SensLinTabX variable
                // state, read with index -1 regardless of BlockNo.
                Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("SensLinTabX", index).ToString(), tabElement);
                Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("SensLinTabX", index).ToString(), tabElement);

                SXmlElement tableElement = new SXmlElement("Table");
                Documentation.AddAttribute("Name", "LinTab", tableElement);
                Documentation.AddAttribute("Visible", true.ToString(), tableElement);

                SXmlElement numbersElement = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Numbers", numbersElement);
                Documentation.AddAttribute("Text", "", numbersElement);

                SXmlElement tableXElement = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Percent", tableXElement);
                // The column headers are the same dictionary texts later used as the picture's
                // axis labels, each given "bar" as an argument.
                Documentation.AddAttribute("Text", dictionary.Text("userB_sId_12", "bar"), tableXElement);

                SXmlElement tableYElement = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "LinPercent", tableYElement);
                Documentation.AddAttribute("Text", dictionary.Text("userB_sId_13", "bar"), tableYElement);

                InstanceVariableArray xArray = VariablesAccess.GetInstanceVariable("SensLinTabX", index) as InstanceVariableArray;
                InstanceVariableArray yArray = VariablesAccess.GetInstanceVariable("SensLinTabY", index) as InstanceVariableArray;

                double[] linCurveX = new double[xArray.Variables.Count];
                double[] linCurveY = new double[yArray.Variables.Count];

                string format = "0." + new string('0', (int)paramList.Items.GetItemByName("SensLinTabX").GetPropertyValue("FormatInfo", 3));

                for (int i = 0; i < xArray.Variables.Count; i++)
                {
                    string pX = xArray.Variables[i].ValueStr;
                    pX = DtmMethodsBase.DoubleParse(pX).ToString(format);
                    string pY = yArray.Variables[i].ValueStr;
                    pY = DtmMethodsBase.DoubleParse(pY).ToString(format);

                    // Row names and labels are 1-based, so i = 0 gives "SensLinTabX_1",
                    // "SensLinTabY_1" and "SensNumber_1".
                    AddParameter("SensLinTabX_" + (i + 1).ToString(), (i + 1).ToString(), pX, tableXElement);
                    AddParameter("SensLinTabY_" + (i + 1).ToString(), (i + 1).ToString(), pY, tableYElement);
                    AddParameter("SensNumber_" + (i + 1).ToString(), (i + 1).ToString(), (i + 1).ToString(), numbersElement);

                    linCurveX[i] = xArray.Variables[i].ValueDbl;
                    linCurveY[i] = yArray.Variables[i].ValueDbl;

                    // The end marker for this table is an X of 10000 or more rather than 100. The
                    // row holding it is still added before the loop ends.
                    if (xArray.Variables[i].ValueDbl >= 10000.0) i = xArray.Variables.Count;
                }

                // Columns are appended in display order: number, X, then Y.
                tableElement.AddElement(numbersElement);
                tableElement.AddElement(tableXElement);
                tableElement.AddElement(tableYElement);
                tabElement.AddElement(tableElement);
                parentElement.AddElement(tabElement);

                //Curve Picture
                tabElement = new SXmlElement("Parameter");
                // The curve parameter reuses the tabElement variable. The table parameter was
                // already added to parentElement, so it is not lost.
                Documentation.AddAttribute("Name", sPageName + "_Curve", tabElement);
                Documentation.AddAttribute("Text", dictionary.Text("3343"), tabElement);
                Documentation.AddAttribute("Visible", true.ToString(), tabElement);
                Documentation.AddAttribute("Synchronized", true.ToString(), tabElement);

                SXmlElement linImage = new SXmlElement("Image");
                Documentation.AddAttribute("Name", image, linImage);
                tabElement.AddElement(linImage);
                parentElement.AddElement(tabElement);

                if (images == null) images = new List<Picture>();

                var pointCount = GetPointsCount(linCurveX);

                GenerateLinPicture(PictureGenerator, new LinearisationCurveDto
                {
                    XAxisText = dictionary.Text("userB_sId_12", "bar"),
                    XAxisValues = linCurveX.Take(pointCount).ToArray(),
                    YAxisText = dictionary.Text("userB_sId_13", "bar"),
                    YAxisValues = linCurveY.Take(pointCount).ToArray()
                }, image);
            }
        }

        /// <summary>
        /// Returns how many leading X values are strictly increasing, used to drop the zero-filled
        /// tail after a table's end marker.
        /// </summary>
        private int GetPointsCount(double[] xValues)
        {
            // Starts at 1, so a single-element or empty array yields 1. For an empty array,
            // Take(1) still produces no points.
            var pointsCount = 1;

            if (xValues.Length > 1)
            {
                for (int i = 0; i < xValues.Length - 1; i++)
                {
                    // Equal neighbours also stop the count, so X = [0, 0, 0] gives 1, and X = [0,
                    // 20, 100, 0] gives 3.
                    if (xValues[i] < xValues[i + 1])
                    {
                        pointsCount++;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return pointsCount;
        }

        /// <summary>
        /// Renders a linearization curve through pictureGenerator and stores the string it returns
        /// as a Picture named pictureName, with the text pictureName plus ".png".
        /// </summary>
        private void GenerateLinPicture(Func<PictureType, object, string> pictureGenerator, LinearisationCurveDto dataObject, string pictureName)
        {
            // The picture is square, with its height copied from the width constant, and uses a
            // fixed font size.
            dataObject.FontSize = 20.48f;
            dataObject.PictureWidth = PICTURE_RAW_WIDTH;
            dataObject.PictureHeight = dataObject.PictureWidth;

            // With no generator delegate the path is null, and nothing is added to Images.
            string imgPath = pictureGenerator?.Invoke(PictureType.LinearisationCurve, dataObject);

            if(!string.IsNullOrEmpty(imgPath))
            {
                //Add documentation image
                Picture image = new Picture()
                {
                    PictureAsBytes = imgPath
                };

                if (image != null)
                {
                    image.Name = pictureName;
                    image.Text = pictureName + ".png";

                    // Removes an earlier picture with the same name so a regenerated page holds
                    // one picture per name instead of duplicates.
                    Picture imgOld = Images.Find(delegate(Picture img) { return img.Name == pictureName; });
                    if (imgOld != null)
                    {
                        Images.Remove(imgOld);
                    }

                    Images.Add(image);
                }
            }
        }

        //Geräteeinstellung
        int DeviceDetails(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // Adds a two-column device details table holding only the rows where at least one
            // column is non-blank, and returns the number of rows written.
            int count = 0;
            var measType = new ZalvarenSubDeviceId(context.DeviceTypeId);

            SXmlElement R_DeviceDetails = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "DeviceDetails", R_DeviceDetails);
            // Pressure measuring types (relative, absolute and differential) get one title text,
            // and every other type gets another.
            if (measType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel || measType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs || measType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                Documentation.AddAttribute("Text", dictionary.Text("6109"), R_DeviceDetails);
            else
                Documentation.AddAttribute("Text", dictionary.Text("4754"), R_DeviceDetails);
            Documentation.AddAttribute("Visible", true.ToString(), R_DeviceDetails);
            Documentation.AddAttribute("Synchronized", true.ToString(), R_DeviceDetails);

            SXmlElement R_DeviceDetailsTable = new SXmlElement("Table");
            Documentation.AddAttribute("Name", "DeviceDetails_Table", R_DeviceDetailsTable);
            Documentation.AddAttribute("Visible", true.ToString(), R_DeviceDetailsTable);

            SXmlElement DeviceDetailsColA = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "DeviceDetailsColA", DeviceDetailsColA);
            Documentation.AddAttribute("Text", dictionary.Text("4755"), DeviceDetailsColA);

            SXmlElement DeviceDetailsColB = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "DeviceDetailsColB", DeviceDetailsColB);
            Documentation.AddAttribute("Text", dictionary.Text("4756"), DeviceDetailsColB);

            InstanceVariableArray arrayA = VariablesAccess.GetInstanceVariable("DeviceDetailsColA", BlockNo) as InstanceVariableArray;
            InstanceVariableArray arrayB = VariablesAccess.GetInstanceVariable("DeviceDetailsColB", BlockNo) as InstanceVariableArray;

            // If either array is missing, or their lengths differ, nothing is added and 0 is
            // returned.
            if (arrayA != null && arrayB != null)
            {
                if (arrayA.Variables.Count == arrayB.Variables.Count)
                {
                    for (int i = 0; i < arrayA.Variables.Count; i++)
                    {
                        // A row is written when either cell has non-whitespace text. Names keep
                        // the original position, so if row 2 is blank the written rows are
                        // numbered 1 and 3.
                        if (arrayA.Variables[i].ValueStr.Trim() != "" || arrayB.Variables[i].ValueStr.Trim() != "")
                        {
                            AddParameter("DeviceDetailsColA_" + (i + 1).ToString(), (i + 1).ToString(), arrayA.Variables[i].ValueStr, DeviceDetailsColA);
                            AddParameter("DeviceDetailsColB_" + (i + 1).ToString(), (i + 1).ToString(), arrayB.Variables[i].ValueStr, DeviceDetailsColB);
                            count++;
                        }
                    }

                    // The table and its parameter are attached only when at least one row was
                    // written, so an all-blank table adds nothing to the page.
                    if (count > 0)
                    {
                        R_DeviceDetailsTable.AddElement(DeviceDetailsColA);
                        R_DeviceDetailsTable.AddElement(DeviceDetailsColB);
                        R_DeviceDetails.AddElement(R_DeviceDetailsTable);
                        parentElement.AddElement(R_DeviceDetails);
                    }
                }
            }

            return count;
        }
    }
}
