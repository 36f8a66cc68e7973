/*
 * Builds the picture for the current-output page. getPicture sizes a bitmap, then reads the device
 * type, the current mode, the HART address and the current-limit flag. From these it picks a
 * background grid file and one of three point generators, GetCurrentLineMet, GetCurrentLineProTrac
 * or GetCurrentLineSPF, chosen by the runtime type of the namespace's function object. The chosen
 * points are drawn as a red polyline over the scaled background. For proTracG3 devices the min/max
 * output values and their unit are printed under the grid, and for two Met6xx device type ids a
 * SIL label may be overlaid at the right edge.
 */
using System;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Relies on the base class for the context, instance data, dictionary, block number, picture
    /// path and the standard picture size; this class only chooses the files and the line geometry.
    /// </summary>
    public class PictureGeneratorStrom : PictureGenerator
    {
        public PictureGeneratorStrom()
            : base() { }

        /// <summary>
        /// Builds a new bitmap on every call. The grid image is drawn first so the red line and the
        /// labels land on top of it. When instData is null, no file or points are chosen, but the
        /// drawing steps below still run.
        /// </summary>
        protected override Bitmap getPicture(string selectedItem)
        {
            Bitmap myBitmap;
            Image bitmap;
            Graphics myGraph;
            Pen myPen;
            string filename;
            // Set only in the Met6xx branch for the two device type ids checked below; when true,
            // a SIL label image is drawn after everything else.
            bool silMessage = false;

            // Every picture has the standard size, and the background file is later scaled to this
            // same size, so grid coordinates in the line generators refer to this bitmap
            // regardless of the file's own pixel size.
            myBitmap = new Bitmap(standardPictureWidth, standardPictureHeight);
            myGraph = Graphics.FromImage(myBitmap);

            filename = "";

            // If no branch below replaces this array, the red line is drawn through these five
            // default (0,0) points. That happens for fmcwV2, for modes 12 and 13, and for any
            // unlisted mode.
            Point[] points = new Point[5];

            // The measuring type decoded from the device type id drives both the grid choice here
            // and the label block further down.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            // The runtime type of this object, tested with "is" below, decides which of the three
            // line generators is called.
            DtmMethodsBase dtm = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // Bundles the instance data, the context and the dictionary so that the generators can
            // read variables on their own.
            DtmMethodArgument arg = new DtmMethodArgument(instData, context, dictionary);
            if(instData != null)
            {
                bool hart = false;
                bool currentLimit = false;
                int currentMode;
                // Met6xx devices keep their settings in the "AB" block addressed by blockNo, so
                // they are read with the block-qualified overload. HART is never considered for
                // them.
                if (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
                {
                    currentMode = instData.GetVariable("AbCurrentModeSel", "AB", blockNo).ValueInt;
                    hart = false;
                    // The current-limit selector is optional. A missing variable leaves
                    // currentLimit false, and any nonzero value sets it.
                    InstanceVariable currentLimitVariable = instData.GetVariable("AbCurrentLimitSel", "AB", blockNo);
                    if(currentLimitVariable != null)
                        currentLimit = currentLimitVariable.ValueInt != 0;
                }
                else
                {
                    // All other measuring types read unqualified variables. Here currentLimit is
                    // always false, so the generators' limit-dependent cases only vary for Met6xx.
                    currentMode = instData.GetVariable("CurrentModeSel").ValueInt;
                    // A HART address that is not zero marks the device as in HART mode. A missing
                    // variable counts as no HART.
                    InstanceVariable hartVar = instData.GetVariable("HartAddress");
                    if (hartVar != null)
                        hart = (hartVar.ValueInt != 0);
                    currentLimit = false;
                }

                // With HART active, the grid file depends only on whether the device is proTracG3.
                // SPF and ProTrac generators then return a flat line themselves, because they
                // check HartAddress again.
                if (hart)
                {
                    // Falls keine Strom -Schleife vorhanden
                    if (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTracG3)
                        filename = "PgXX_Current_Grid3.png";
                    else
                        filename = "PgXX_Current_Grid.png";

                    // The same three-way dispatch appears in several branches below.
                    // MetScanPrMethods is checked first, then ProTracFunctions, and any other
                    // function object falls through to the SPF generator.
                    if (dtm is MetScanPrMethods)
                        points = GetCurrentLineMet(arg, currentLimit, currentMode);
                    else if (dtm is ProTracFunctions)
                        points = GetCurrentLineProTrac(arg, currentLimit, currentMode);
                    else
                        points = GetCurrentLineSPF(arg, currentLimit, currentMode);
                }
                else
                {
                    // Without HART, the grid is chosen per measuring type. fmcw uses application
                    // and linearisation settings; every other type except fmcwV2 uses the current
                    // mode.
                    switch (zalvarenSubDeviceId.MeasType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.fmcw:
                            // Only application type 2 has its own set of grids, selected by
                            // linearisation type. Any other application type gets the generic
                            // grid.
                            switch (instData.GetVariable("ApplicationType").ValueInt)
                            {
                                case 2:
                                    // Linearisation types other than 0, 3, 128, 9 and 10 match no
                                    // case and leave filename unchanged. Types 9 and 10 use the
                                    // "Grid2" files, which fit the wider coordinate set in
                                    // GetCurrentLineSPF.
                                    switch (instData.GetVariable("LinearisationTypeSel").ValueInt)
                                    {
                                        case 0:
                                            filename = "PgBR_Current_Grid_DP.png";
                                            break;
                                        case 3:
                                            filename = "PgBR_Current_Grid_Q.png";
                                            break;
                                        case 128:
                                            filename = "PgXX_Current_Grid.png";
                                            break;
                                        case 9:
                                            filename = "PgBR_Current_Grid2_DP.png";
                                            break;
                                        case 10:
                                            filename = "PgBR_Current_Grid2_Q.png";
                                            break;
                                    }
                                    break;
                                default:
                                    filename = "PgXX_Current_Grid.png";
                                    break;
                            }
                            // For fmcw the line is computed whatever the mode; the generator
                            // itself decides whether the mode yields a real line.
                            if (dtm is MetScanPrMethods)
                                points = GetCurrentLineMet(arg, currentLimit, currentMode);
                            else if (dtm is ProTracFunctions)
                                points = GetCurrentLineProTrac(arg, currentLimit, currentMode);
                            else
                                points = GetCurrentLineSPF(arg, currentLimit, currentMode);
                            break;
                        // fmcwV2 chooses neither a file nor points, so the picture keeps the
                        // initial values.
                        case ZalvarenSubDeviceId.MeasuringTypes.fmcwV2:
                            break;
                        default:
                            // Only the two Met6xx device type ids below are asked whether they are
                            // SIL devices, and only that answer sets silMessage.
                            if (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
                            {
                                if (context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391")
                                {
                                    MetScanPrMethods met = new MetScanPrMethods();
                                    silMessage = met.IsSIL(arg);
                                }
                            }
                            // The mode picks the grid file. Modes 33 to 36 and 39/40 also draw a
                            // characteristic line, while 12 and 13 show a pulse picture without
                            // computing points.
                            switch (currentMode)
                            {
                                // Modes 33 to 36 share a grid, except device type 161391, which
                                // has its own fourth grid. GetCurrentLineMet gives that device a
                                // computed ramp instead of a mode-based one.
                                case 33:
                                case 34:
                                case 35:
                                case 36:
                                    if(context.DeviceTypeId == "161391")
                                        filename = "PgXX_Current_Grid4.png";
                                    else
                                        filename = "PgXX_Current_Grid.png";

                                    if (dtm is MetScanPrMethods)
                                        points = GetCurrentLineMet(arg, currentLimit, currentMode);
                                    else if(dtm is ProTracFunctions)
                                        points = GetCurrentLineProTrac(arg, currentLimit, currentMode);
                                    else
                                        points = GetCurrentLineSPF(arg, currentLimit, currentMode);
                                    break;
                                // Modes 39 and 40 use the third grid. GetCurrentLineProTrac and
                                // the wide branch of GetCurrentLineSPF draw three-segment shapes
                                // for these modes, while GetCurrentLineMet has no case for them.
                                case 39:
                                case 40:
                                    filename = "PgXX_Current_Grid3.png";
                                    if (dtm is MetScanPrMethods)
                                        points = GetCurrentLineMet(arg, currentLimit, currentMode);
                                    else if (dtm is ProTracFunctions)
                                        points = GetCurrentLineProTrac(arg, currentLimit, currentMode);
                                    else
                                        points = GetCurrentLineSPF(arg, currentLimit, currentMode);
                                    break;
                                // Pulse modes 12 and 13 get no points. The red line then runs
                                // through the default origin points.
                                case 12:
                                    filename = "PgXX_Current_FlowPulse.png";
                                    break;
                                case 13:
                                    filename = "PgXX_Current_ProbePulse.png";
                                    break;
                            }
                            break;
                    }
                }
            }

            // The chosen name is stored on the base object before loading, so it stays available
            // to other code after the picture is built.
            pictureFilename = filename;
            // Every grid is loaded from the "pages" subfolder of the picture path.
            bitmap = LoadPictureFile(pictPath, @"pages\" + filename);
            // Scaling the background to the standard size keeps the generators' hard-coded pixel
            // coordinates lined up with the grid.
            myGraph.DrawImage(bitmap, 0, 0, standardPictureWidth, standardPictureHeight);
            // Hauptlinie
            myPen = new Pen(Color.Red, 2);
            // DrawLines connects consecutive points, so a four-point array draws three segments.
            // Every array the generators return has at least two points.
            myGraph.DrawLines(myPen, points);

            // Only proTracG3 pictures get numeric labels for the lower and upper ends of the
            // output range, plus the unit.
            if (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTracG3)
            {
                // A 7-point font with centered alignment, so each value is centered on the x
                // position given for it.
                Font font = new Font("Microsoft Sans Serif", 7f, FontStyle.Regular, GraphicsUnit.Point, 0);
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                // All three labels share this brush and the format below. Only the alignment
                // changes before the unit is drawn.
                Brush brush = new SolidBrush(Color.FromArgb(90, 90, 90));

                string variable1 = "";
                string variable2 = "";
                int unit1 = 0;
                ProTracFunctions pro = new ProTracFunctions();
            
                // Picks the pair of variables for the range ends and the unit code they are shown
                // in. Each application pair shares one entry.
                switch ((ProTracFunctions.Applications)instData.GetVariable("ApplicationTypeSel").ValueInt)
                {
                    case ProTracFunctions.Applications.level:
                    case ProTracFunctions.Applications.levelSumSlave:
                        variable1 = "LevelAdjustOutMin";
                        variable2 = "LevelAdjustOutMax";
                        unit1 = instData.GetVariable("LevelAdjustUnit").ValueInt;
                        break;
                    case ProTracFunctions.Applications.density:
                    case ProTracFunctions.Applications.densityAbsCoefficient:
                        variable1 = "DensityAdjustOutMin";
                        variable2 = "DensityAdjustOutMax";
                        unit1 = instData.GetVariable("DensityAdjustUnit").ValueInt;
                        break;
                    case ProTracFunctions.Applications.weighScale:
                    case ProTracFunctions.Applications.weighScaleSumMaster:
                        variable1 = "WeighAdjustOutMin";
                        variable2 = "WeighAdjustOutMax";
                        unit1 = instData.GetVariable("WeighAdjustUnit").ValueInt;
                        break;
                    // Mass flow reuses the density range variable names but shows the result in
                    // the PV unit. The actual values are computed from density times flow in the
                    // second switch.
                    case ProTracFunctions.Applications.massFlow:
                        variable1 = "DensityAdjustOutMin";
                        variable2 = "DensityAdjustOutMax";
                        unit1 = instData.GetVariable("PvUnit").ValueInt;
                        break;
                    // For point level, variable1 is the count-rate maximum and variable2 the
                    // minimum. So the left label shows the maximum and the right label the
                    // minimum.
                    case ProTracFunctions.Applications.pointLevel:
                    case ProTracFunctions.Applications.pointLevelNAMUR:
                        variable1 = "PointLevelCountRateMax";
                        variable2 = "PointLevelCountRateMin";
                        // In adjust mode 0 the maximum is not taken as stored. It is derived from
                        // the minimum and a percentage and written back into the instance data, so
                        // this drawing step changes device data.
                        if (instData.GetVariable("PointLevelAdjustMode").ValueInt == 0)
                        {
                            // The percentage is divided as a float, so it is not truncated.
                            // Example: minimum 1000 and delta 20 give 1000 × (1 − 0.2) = 800,
                            // stored as the maximum.
                            double val = instData.GetVariable(variable2).ValueDbl * (1f - instData.GetVariable("PointLevelPercentDeltai").ValueInt / 100f);
                            instData.GetVariable(variable1).ValueDbl = val;
                        }
                        // Point level and X-ray alarm both use the fixed unit code 240 rather than
                        // a unit variable.
                        unit1 = 240;
                        break;
                    case ProTracFunctions.Applications.xRayAlarm:
                        variable1 = "XRayAdjustCountRateMin";
                        variable2 = "XRayAdjustCountRateMax";
                        unit1 = 240;
                        break;
                }

                // The format info derived from the unit code controls how FormattedValue renders
                // both numbers.
                int info = pro.FormatInfo(unit1);
                // Turns the numeric unit code into display text using the device's unit table
                // selection.
                string unit = DtmMethodsBase.UnitString(unit1.ToString(), context.TypeData.UnitTableSelection);

                string value1 = "0", value2 = "0";

                // Read again from the device, so mass flow is computed here, and every other
                // application formats its two stored values directly.
                switch ((ProTracFunctions.Applications)instData.GetVariable("ApplicationTypeSel").ValueInt)
                {
                    // Mass flow is the product of density and flow. Both range ends are converted
                    // into fixed common unit codes, density into 92 and flow into 19, multiplied
                    // pairwise, and then converted from code 75 into the PV unit.
                    case ProTracFunctions.Applications.massFlow:
                        UnitList ul = new UnitList(UnitList.Table.PressureTemperature);
                        int unit0 = instData.GetVariable("DensityAdjustUnit").ValueInt;
                        // Density min and max are converted from the density adjust unit into unit
                        // code 92.
                        double val0 = ul.ConvertUnit(instData.GetVariable(variable1).ValueDbl, unit0, 92);
                        double val1 = ul.ConvertUnit(instData.GetVariable(variable2).ValueDbl, unit0, 92);
                        int unit2 = instData.GetVariable("FlowUnit").ValueInt;
                        // The flow scale ends are converted from FlowUnit into unit code 19, so
                        // they can be multiplied with the density values.
                        double val2 = ul.ConvertUnit(instData.GetVariable("FlowScalePvMin").ValueDbl, unit2, 19);
                        double val3 = ul.ConvertUnit(instData.GetVariable("FlowScalePvMax").ValueDbl, unit2, 19);
                        // The lower ends and the upper ends are multiplied separately. Example:
                        // density 2 and flow 3 give 6 in unit code 75 before the final conversion.
                        double result1 = val0 * val2;
                        double result2 = val1 * val3;
                        result1 = ul.ConvertUnit(result1, 75, unit1);
                        result2 = ul.ConvertUnit(result2, 75, unit1);

                        value1 = DocumentationUtil.FormattedValue(result1, info);
                        value2 = DocumentationUtil.FormattedValue(result2, info);
                        break;
                    default:
                        value1 = DocumentationUtil.FormattedValue(instData.GetVariable(variable1).ValueDbl, info);
                        value2 = DocumentationUtil.FormattedValue(instData.GetVariable(variable2).ValueDbl, info);
                        break;
                }
                
                // The lower value is centered at x 109, near the left end of the grid's horizontal
                // axis.
                PointF pos2 = new PointF(109, 183); //DrawString()表示绘图, 分别为内容，字体，字体颜色，位置，格式。
                myGraph.DrawString(value1, font, brush, pos2, format);
                // The upper value is centered at x 287, near the right end of the axis.
                pos2 = new PointF(287, 183);
                myGraph.DrawString(value2, font, brush, pos2, format);
                // unit
                format.Alignment = StringAlignment.Near;
                // The unit is left-aligned from x 327, so it starts right of the upper value and
                // grows to the right.
                pos2 = new PointF(327, 183);
                myGraph.DrawString("[" + unit + "]", font, brush, pos2, format);
            }

            // Drawn last, so the SIL label sits on top of the grid, the line and any labels.
            if (silMessage)
            {
                Image silLabelImage = LoadPictureFile(pictPath, @"misc\SilLabel.png");
                // Placed 4 pixels from the right edge and centered vertically. Example: a 400×200
                // picture with a 40×20 label puts it at x 356, y 90.
                myGraph.DrawImage(silLabelImage, standardPictureWidth - silLabelImage.Width - 4, standardPictureHeight / 2 - silLabelImage.Height / 2, silLabelImage.Width, silLabelImage.Height);
            }
            // The caller gets the finished bitmap.
            return myBitmap;
        }

        /// <summary>
        /// Returns the output line for Met devices. Device type 161391 gets a ramp computed from
        /// two FB-block values, and all others get fixed shapes per current mode. Screen y grows
        /// downward, so a smaller y is a higher current.
        /// </summary>
        [DtmFunction("Punkte für das Diagramm der Seite Stromausgang")]
        [UsedVariables("FbAdjustMaxPhysical,FbAdjustMinPhysical,CurrentMaxSel")]
        public Point[] GetCurrentLineMet(DtmMethodArgument arg, bool currentLimit, int currentMode)
        {
            // Pixel coordinates on the standard grid. The x axis runs from x0 = 90 to x11 = 306.
            // The pairs x1/x2/x3 and x6/x7/x8 are the nearby knee positions, and y1 to y5 are the
            // levels from low (170) to high (47).
            int x0 = 90;
            int x1 = 103;
            int x2 = 102;
            int x3 = 106;
            
            int x6 = 288;
            int x7 = 292;
            int x8 = 291;
            
            int x11 = 306;
            int y1 = 170;
            int y2 = 148;
            int y3 = 146;
            int y4 = 50;
            int y5 = 47;

            Point[] points = new Point[4];

            // For device 161391 the line has no mode cases. It is flat low, then a slope between
            // the two physical adjust values, then flat high.
            if (arg.Context.DeviceTypeId == "161391")
            {
                double maxCorPhysical = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueDbl;
                double minCorPhysical = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueDbl;

                // The 216-pixel axis is split into 24 steps with integer division, giving exactly
                // 9 pixels per unit. Example: max 20 gives 90 + 9 × 20 = 270, and min 4 gives 126.
                double x4 = x0 + ((x11 - x0) / 24) * maxCorPhysical;
                double x5 = x0 + ((x11 - x0) / 24) * minCorPhysical;

                // The casts truncate, so fractional adjust values land on the pixel to their left.
                int x44 = (int)x4;
                int x55 = (int)x5;

                // Flat at y 146 up to the minimum point, rising to y 50 at the maximum point, then
                // flat to the right edge.
                points = new Point[] {
                    new Point(x0, y3),
                    new Point(x55, y3),
                    new Point(x44, y4),
                    new Point(x11, y4)
                };
            }
            else
            {
                // Modes 33 and 34 rise from left to right and modes 35 and 36 fall. Any other mode
                // leaves the four zero points set above.
                switch (currentMode)
                {
                    // With the limit on, the upper level is y4 (50), reached at x6. Without it,
                    // the line goes a little higher to y5 (47), reached at x7.
                    case 34:
                        if(currentLimit)
                            points = new Point[] {
                                new Point(x0, y1),
                                new Point(x3, y1),
                                new Point(x6, y4),
                                new Point(x11, y4)
                            };
                        else
                            points = new Point[] {
                                new Point(x0, y1),
                                new Point(x3, y1),
                                new Point(x7, y5),
                                new Point(x11, y5)
                            };
                        break;
                    // Mode 33 starts at y 146 with the limit and at y 148 without it. Mode 34
                    // starts lower at y 170 in both cases.
                    case 33:
                        if(currentLimit)
                            points = new Point[] {
                                new Point(x0, y3),
                                new Point(x3, y3),
                                new Point(x6, y4),
                                new Point(x11, y4)
                            };
                        else
                            points = new Point[] {
                                new Point(x0, y2),
                                new Point(x1, y2),
                                new Point(x7, y5),
                                new Point(x11, y5)
                            };
                        break;
                    // Mirror of 33: starts high and ends at y 146 with the limit or y 148 without.
                    case 35:
                        if(currentLimit)
                            points = new Point[] {
                                new Point(x0, y4),
                                new Point(x3, y4),
                                new Point(x6, y3),
                                new Point(x11, y3)
                            };
                        else
                            points = new Point[] {
                                new Point(x0, y5),
                                new Point(x2, y5),
                                new Point(x8, y2),
                                new Point(x11, y2)
                            };
                        break;
                    // Mirror of 34: both variants end at the lowest level, y 170.
                    case 36:
                        if(currentLimit)
                            points = new Point[] {
                                new Point(x0, y4),
                                new Point(x3, y4),
                                new Point(x6, y1),
                                new Point(x11, y1)
                            };
                        else
                            points = new Point[] {
                                new Point(x0, y5),
                                new Point(x2, y5),
                                new Point(x6, y1),
                                new Point(x11, y1)
                        };
                        break;
                }
            }
            // Holds a fresh array for a matched case, and the zero-filled four-point array
            // otherwise.
            return points;
        }

        /// <summary>
        /// Returns the line for devices handled by neither the Met nor the ProTrac class. It reads
        /// HART, the min and max current selections and the linearisation type directly, and it
        /// ignores currentLimit.
        /// </summary>
        [DtmFunction("Punkte für das Diagramm der Seite Stromausgang")]
        [UsedVariables("HartAddress,CurrentMinSel,CurrentMaxSel,LinearisationTypeSel")]
        [UsedFunctions("")]
        public Point[] GetCurrentLineSPF(DtmMethodArgument arg, bool currentLimit, int currentMode)
        {
            // These y levels cover all branches. Here y1 is the low end (148) and y5 the top (47).
            // The x coordinates differ between the wide and the normal grid and are declared in
            // each branch.
            int y1 = 148;
            int y3 = 146;
            int y4 = 50;
            int y5 = 47;

            // Modes not handled below keep this five-point array of origin points.
            Point[] points = new Point[5];

            // A nonzero HART address skips all mode logic and yields a flat line.
            if (arg.Variables.GetVariable("HartAddress").ValueInt == 0)
            {
                // A value of 1 selects the raised lower end and 3 selects the higher upper end;
                // these two values decide which corner points each case picks.
                int currentMinus = arg.Variables.GetVariable("CurrentMinSel").ValueInt;
                int currentMax = arg.Variables.GetVariable("CurrentMaxSel").ValueInt;
                // Linearisation types 9 and 10 use the wider grid files chosen in getPicture. All
                // other types use the standard grid coordinates.
                switch (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt)
                {
                    case 9:                           // Flow/Level
                    case 10:
                        {
                            // Coordinates for the wide grid. The axis runs from 26 to 423, and x4
                            // = 224 is the middle point used by the three-segment modes 39 and 40.
                            int x0 = 26;
                            int x1 = 37;
                            int x2 = 33;
                            int x3 = 43;
                            int x4 = 224;
                            int x5 = 405;
                            int x6 = 415;
                            int x7 = 411;
                            int x9 = 423;

                            // Mode 33 rises, 35 falls, and 40 and 39 draw a V and an inverted V.
                            // Any other mode leaves the default array.
                            switch (currentMode)
                            {
                                case 33:
                                    // The lower end decides the start level and knee: y1 at x1, or
                                    // y3 at x3. The upper end then picks y4 at x5 or y5 at x6.
                                    if (currentMinus == 1)
                                    { // 4 -20 mA
                                        if (currentMax == 3)
                                            points = new Point[] {
                                                new Point(x0, y1), 
                                                new Point(x1, y1),
                                                new Point(x5, y4),
                                                new Point(x9, y4)
                                            };
                                        else
                                            points = new Point[] {
                                                new Point(x0, y1), 
                                                new Point(x1, y1),
                                                new Point(x6, y5),
                                                new Point(x9, y5)
                                            };
                                    }
                                    else
                                    { // 0 - 20 mA
                                        if (currentMax == 3)
                                            points = new Point[] {
                                                new Point(x0, y3), 
                                                new Point(x3, y3),
                                                new Point(x5, y4),
                                                new Point(x9, y4)
                                            };
                                        else
                                            points = new Point[] {
                                                new Point(x0, y3), 
                                                new Point(x3, y3),
                                                new Point(x6, y5),
                                                new Point(x9, y5)
                                            };
                                    }
                                    break;
                                // Mode 35 is the falling mirror. The upper selection sets the
                                // start level, and the lower selection sets the end level and the
                                // x where it is reached.
                                case 35:
                                    if (currentMax == 3)
                                    {
                                        if (currentMinus == 1)
                                            points = new Point[] {
                                                new Point(x0, y4),
                                                new Point(x3, y4),
                                                new Point(x7, y1),
                                                new Point(x9, y1)
                                            }; // 4 - 30 mA
                                        else
                                            points = new Point[] {
                                                new Point(x0, y4), 
                                                new Point(x3, y4),
                                                new Point(x5, y3),
                                                new Point(x9, y3)
                                            }; // 0 - 30 mA
                                    }
                                    else
                                    {
                                        if (currentMinus == 1)
                                            points = new Point[] {
                                                new Point(x0, y5),
                                                new Point(x2, y5),
                                                new Point(x7, y1),
                                                new Point(x9, y1)
                                            }; // 4 - 22.6 mA
                                        else
                                            points = new Point[] {
                                                new Point(x0, y5),
                                                new Point(x2, y5),
                                                new Point(x5, y3),
                                                new Point(x9, y3)
                                            }; // 0 - 22.6 mA
                                    }
                                    break;
                                // High at both edges and low in the middle. x2 and x6 are moved
                                // inward only for this mode before the points are built.
                                case 40:
                                    // Changes only this call's local coordinates. The other cases
                                    // keep their declared values.
                                    x2 = 38;
                                    x6 = 410;
                                    if (currentMax == 3)
                                        points = new Point[] {
                                            new Point(x0, y4), 
                                            new Point(x3, y4),
                                            new Point(x4, y3),
                                            new Point(x5, y4),
                                            new Point(x9, y4)
                                        };
                                    else
                                        points = new Point[] {
                                            new Point(x0, y5), 
                                            new Point(x2, y5),
                                            new Point(x4, y3),
                                            new Point(x6, y5),
                                            new Point(x9, y5)
                                        };
                                    break;
                                // Low at both edges and high in the middle. The start level
                                // depends on the lower end, and x1 and x7 are moved just for this
                                // mode.
                                case 39:
                                    x1 = 39;
                                    x7 = 409;
                                    if (currentMinus == 1)
                                        points = new Point[] {
                                            new Point(x0, y1), 
                                            new Point(x1, y1),
                                            new Point(x4, y4),
                                            new Point(x7, y1),
                                            new Point(x9, y1)
                                        };
                                    else
                                        points = new Point[] {
                                            new Point(x0, y3), 
                                            new Point(x3, y3),
                                            new Point(x4, y4),
                                            new Point(x5, y3),
                                            new Point(x9, y3)
                                        };
                                    break;
                            }
                            break;
                        }
                    // Standard grid for all other linearisation types. Only modes 33 and 35 are
                    // handled here, so 39, 40 and any other mode leave the five zero points.
                    default:                          // alle übrigen
                        {
                            // The same axis as the Met and ProTrac generators, 90 to 306. Here x4
                            // plays the role that x3 has in the other methods.
                            int x0 = 90;
                            int x1 = 103;
                            int x2 = 102;
                            int x4 = 106;
                            int x5 = 288;
                            int x6 = 292;
                            int x7 = 291;
                            int x9 = 306;

                            // The same rising and falling rules as the wide branch, on the
                            // narrower coordinates.
                            switch (currentMode)
                            {
                                case 33:
                                    if (currentMinus == 1)
                                    { // 4 -20 mA
                                        if (currentMax == 3)
                                            points = new Point[] {
                                                new Point(x0, y1), 
                                                new Point(x1, y1),
                                                new Point(x5, y4),
                                                new Point(x9, y4)
                                            };
                                        else
                                            points = new Point[] {
                                                new Point(x0, y1), 
                                                new Point(x1, y1),
                                                new Point(x6, y5),
                                                new Point(x9, y5)
                                            };
                                    }
                                    else
                                    { // 0 - 20 mA
                                        // The 0 mA start holds level y3 up to x4 before the ramp
                                        // begins.
                                        if (currentMax == 3)
                                            points = new Point[] {
                                                new Point(x0, y3), new Point(x4, y3),
                                                new Point(x5, y4),
                                                new Point(x9, y4)
                                            };
                                        else
                                            points = new Point[] {
                                                new Point(x0, y3),
                                                new Point(x4, y3),
                                                new Point(x6, y5),
                                                new Point(x9, y5)
                                            };
                                    }
                                    break;
                                // The falling mirror of mode 33, as in the wide branch.
                                case 35:
                                    if (currentMax == 3)
                                    {
                                        if (currentMinus == 1)
                                            points = new Point[] {
                                                new Point(x0, y4),
                                                new Point(x4, y4),
                                                new Point(x7, y1),
                                                new Point(x9, y1)
                                            }; // 4 - 30 mA
                                        else
                                            points = new Point[] {
                                                new Point(x0, y4),
                                                new Point(x4, y4),
                                                new Point(x5, y3),
                                                new Point(x9, y3)
                                            }; // 0 - 30 mA
                                    }
                                    else
                                    {
                                        if (currentMinus == 1)
                                            points = new Point[] {
                                                new Point(x0, y5),
                                                new Point(x2, y5),
                                                new Point(x7, y1),
                                                new Point(x9, y1)
                                            }; // 4 - 22.6 mA
                                        else
                                            points = new Point[] {
                                                new Point(x0, y5),
                                                new Point(x2, y5),
                                                new Point(x5, y3),
                                                new Point(x9, y3)
                                            }; // 0 - 22.6 mA
                                    }
                                    break;
                            }
                            break;
                        }
                }
            }
            else
            {
                // With HART active the output is drawn as a horizontal line at y 146 across the
                // standard axis.
                int x0 = 90;
                int x9 = 306;
                points = new Point[] {
                    new Point(x0, y3), 
                    new Point(x9, y3)
                };
            }


            return points;
        }

        /// <summary>
        /// Returns the line for ProTrac devices. Modes 39 and 40 either draw an 8-to-16 step, when
        /// the application supports it, or a ramp shaped by the min and max current selections.
        /// currentLimit is not used.
        /// </summary>
        [DtmFunction("Punkte für das Diagramm der Seite Stromausgang")]
        [UsedVariables("HartAddress,CurrentMinSel,CurrentMaxSel,ApplicationTypeSel")]
        public Point[] GetCurrentLineProTrac(DtmMethodArgument arg, bool currentLimit, int currentMode)
        {
            // The standard axis from 90 to 306. x4 = 197 is where the step of the 8-to-16 output
            // is drawn.
            int x0 = 90;
            int x1 = 103;
            int x2 = 102;
            int x3 = 106;
            int x4 = 197;

            int x6 = 288;
            int x7 = 292;
            int x8 = 291;

            int x11 = 306;
            // Levels from low to high. Here y3 (122) and y4 (74) are the two levels of the 8-to-16
            // step, and y5 and y6 are the two possible top levels.
            int y1 = 148;
            int y2 = 146;
            int y3 = 122;
            int y4 = 74;
            int y5 = 50;
            int y6 = 47;

            // Modes other than 39 and 40 return this four-point array of origin points.
            Point[] points = new Point[4];

            // A nonzero HART address skips the mode logic and returns the flat line in the else
            // branch.
            if (arg.Variables.GetVariable("HartAddress").ValueInt == 0)
            {
                int currentMinus = arg.Variables.GetVariable("CurrentMinSel").ValueInt;
                int currentMax = arg.Variables.GetVariable("CurrentMaxSel").ValueInt;
                // The cast throws if the namespace's functions are not ProTracFunctions.
                // getPicture only calls this method after checking that type.
                ProTracFunctions pro = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                switch (currentMode)
                {
                    case 39:
                        {
                            // The application type decides whether the output is a two-level step
                            // rather than a ramp.
                            ProTracFunctions.Applications appType = (ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
                            // Step from y 74 on the left to y 122 on the right, with a vertical
                            // segment at x4.
                            if (pro.IsCurrentOutput8to16(appType))
                                points = new Point[] {
                                    new Point(x0, y4),
                                    new Point(x4, y4),
                                    new Point(x4, y3),
                                    new Point(x11, y3)
                                };
                            else
                            {
                                // Ramp rising from y1 at x1 or y2 at x3, depending on the lower
                                // end, to y5 at x6 or y6 at x7, depending on the upper end.
                                if (currentMinus == 1)
                                {
                                    if (currentMax == 3)
                                        points = new Point[] {
                                            new Point(x0, y1),
                                            new Point(x1, y1),
                                            new Point(x6, y5),
                                            new Point(x11, y5)
                                        };
                                    else
                                        points = new Point[] {
                                            new Point(x0, y1),
                                            new Point(x1, y1),
                                            new Point(x7, y6),
                                            new Point(x11, y6)
                                        };
                                }
                                else
                                {
                                    if (currentMax == 3)
                                        points = new Point[] {
                                            new Point(x0, y2),
                                            new Point(x3, y2),
                                            new Point(x6, y5),
                                            new Point(x11, y5)
                                        };
                                    else
                                        points = new Point[] {
                                            new Point(x0, y2),
                                            new Point(x3, y2),
                                            new Point(x7, y6),
                                            new Point(x11, y6)
                                        };
                                }
                            }
                            break;
                        }
                    // Mirror of mode 39. The 8-to-16 step goes the other way, and the ramp falls.
                    case 40:
                        {
                            ProTracFunctions.Applications appType = (ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
                            // Step from y 122 on the left to y 74 on the right, again with a
                            // vertical segment at x4.
                            if (pro.IsCurrentOutput8to16(appType))
                                points = new Point[] {
                                    new Point(x0, y3),
                                    new Point(x4, y3),
                                    new Point(x4, y4),
                                    new Point(x11, y4)
                                };
                            else
                            {
                                // The upper selection sets the start level and knee. The lower
                                // selection sets the end level and where it is reached.
                                if (currentMax == 3)
                                {
                                    if (currentMinus == 1)
                                        points = new Point[] {
                                            new Point(x0, y5),
                                            new Point(x3, y5),
                                            new Point(x8, y1),
                                            new Point(x11, y1)
                                        };
                                    else
                                        points = new Point[] {
                                            new Point(x0, y5),
                                            new Point(x3, y5),
                                            new Point(x6, y2),
                                            new Point(x11, y2)
                                        };
                                }
                                else
                                {
                                    if (currentMinus == 1)
                                        points = new Point[] {
                                            new Point(x0, y6),
                                            new Point(x2, y6),
                                            new Point(x8, y1),
                                            new Point(x11, y1)
                                        };
                                    else
                                        points = new Point[] {
                                            new Point(x0, y6),
                                            new Point(x2, y6),
                                            new Point(x6, y2),
                                            new Point(x11, y2)
                                        };
                                }
                            }
                            break;
                        }
                }
            }
            else
            {
                // With HART active the output is a horizontal line at y 146 across the whole axis.
                points = new Point[] {
                    new Point(x0, y2), 
                    new Point(x11, y2)
                };
            }
            return points;
        }

        /// <summary>
        /// A wildcard pattern for the picture names this generator uses. The PgXX_Current_ files
        /// loaded in getPicture begin with this prefix.
        /// </summary>
        public override string PictureFile { get { return "PgXX_Current_*"; } }
    }
}
