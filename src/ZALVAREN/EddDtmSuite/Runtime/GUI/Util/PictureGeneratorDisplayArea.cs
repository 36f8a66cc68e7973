using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// PictureGenerator for the DisplayArea01 picture
    /// </summary>
    public class PictureGeneratorDisplayArea : PictureGenerator
    {
        //############################ Properties ##################################

        /// <summary>
        /// Get or set the type of the picture generator
        /// </summary>
        protected string pictureType;

        /// <summary>
        /// Minimum of the measuring range.
        /// </summary>
        public double MeasuringRangeMin { get; set; }

        /// <summary>
        /// Maximum of the measuring range.
        /// </summary>
        public double MeasuringRangeMax { get; set; }

        /// <summary>
        /// Unit of the physical measuring variable.
        /// </summary>
        public string PhysicalValueUnit { get; set; }

        /// <summary>
        /// Number of decimal digits of the physical measuring variable.
        /// </summary>
        public int? PhysicalValueDecimalDigits { get; set; }

        /// <summary>
        /// Threshold value for the 1st limiting value switch.
        /// </summary>
        public double Threshold1 { get; set; }

        /// <summary>
        /// Threshold value for the 2nd limiting value switch.
        /// </summary>
        public double Threshold2 { get; set; }

        /// <summary>
        /// Threshold value for the 3rd limiting value switch.
        /// </summary>
        public double Threshold3 { get; set; }

        /// <summary>
        /// Threshold value for the 4th limiting value switch.
        /// </summary>
        public double Threshold4 { get; set; }

        /// <summary>
        /// Number of possible color ranges.
        /// </summary>
        public int NumberOfRanges { get; set; } = 1;

        /// <summary>
        /// Color of the picture background.
        /// </summary>
        public Color AeraBackgroundColor { get; set; } = Color.White;

        /// <summary>
        /// Color of the display areas outline.
        /// </summary>
        public Color RangesOutlineColor { get; set; } = Color.DarkGray;

        /// <summary>
        /// Color of the display areas labels.
        /// </summary>
        public Color LabelsColor { get; set; } = Color.Black;

        /// <summary>
        /// Color used to indicate errors.
        /// </summary>
        public Color ErrorRangeColor { get; set; } = Color.LightGray;

        /// <summary>
        /// Color used to indicate the error message.
        /// </summary>
        public Color ErrorMessageColor { get; set; } = Color.Red;

        /// <summary>
        /// Is the first color range used?
        /// </summary>
        public bool Range1UseColor { get; set; }

        /// <summary>
        /// R-portion of the color used for the first color range.
        /// </summary>
        public byte Range1Color_R { get; set; }

        /// <summary>
        /// G-portion of the color used for the first color range.
        /// </summary>
        public byte Range1Color_G { get; set; }

        /// <summary>
        /// B-portion of the color used for the first color range.
        /// </summary>
        public byte Range1Color_B { get; set; }

        /// <summary>
        /// Is the second color range used?
        /// </summary>
        public bool Range2UseColor { get; set; }

        /// <summary>
        /// R-portion of the color used for the second color range.
        /// </summary>
        public byte Range2Color_R { get; set; }

        /// <summary>
        /// G-portion of the color used for the second color range.
        /// </summary>
        public byte Range2Color_G { get; set; }

        /// <summary>
        /// B-portion of the color used for the second color range.
        /// </summary>
        public byte Range2Color_B { get; set; }

        /// <summary>
        /// Is the third color range used?
        /// </summary>
        public bool Range3UseColor { get; set; }

        /// <summary>
        /// R-portion of the color used for the third color range.
        /// </summary>
        public byte Range3Color_R { get; set; }

        /// <summary>
        /// G-portion of the color used for the third color range.
        /// </summary>
        public byte Range3Color_G { get; set; }

        /// <summary>
        /// B-portion of the color used for the third color range.
        /// </summary>
        public byte Range3Color_B { get; set; }

        /// <summary>
        /// Is the fourth color range used?
        /// </summary>
        public bool Range4UseColor { get; set; }

        /// <summary>
        /// R-portion of the color used for the fourth color range.
        /// </summary>
        public byte Range4Color_R { get; set; }

        /// <summary>
        /// G-portion of the color used for the fourth color range.
        /// </summary>
        public byte Range4Color_G { get; set; }

        /// <summary>
        /// B-portion of the color used for the fourth color range.
        /// </summary>
        public byte Range4Color_B { get; set; }

        /// <summary>
        /// Is the fifth color range used?
        /// </summary>
        public bool Range5UseColor { get; set; }

        /// <summary>
        /// R-portion of the color used for the fifth color range.
        /// </summary>
        public byte Range5Color_R { get; set; }

        /// <summary>
        /// G-portion of the color used for the fifth color range.
        /// </summary>
        public byte Range5Color_G { get; set; }

        /// <summary>
        /// B-portion of the color used for the fifth color range.
        /// </summary>
        public byte Range5Color_B { get; set; }

        /// <summary>
        /// Should the percent scale legend being shown?
        /// </summary>
        public bool ShowPercentScale { get; set; } = false;

        /// <summary>
        /// Should the percent scale legend show diff-meas values?
        /// </summary>
        public bool PercentScaleDiffMeasurement { get; set; } = false;

        /// <summary>
        /// Defines a min angle for controlling the display (fixes display bugs)
        /// </summary>
        public float MinDrawAngle_deg { get; } = 5f;

        //############################ ValueLabel ##################################

        /// <summary>
        /// Class for displaying labels
        /// </summary>
        private class ValueLabel
        {
            /// <summary>
            /// Line for the measuring.
            /// </summary>
            public PointF[] Line { get; set; }

            /// <summary>
            /// Formated value for display as text.
            /// </summary>
            public string ValueDisplay { get; set; }

            /// <summary>
            /// Size of the label, calculated by MeasureString(ValueDisplay).
            /// </summary>
            public SizeF ValueDisplaySize { get; set; }

            /// <summary>
            /// Alignment of the label text.
            /// </summary>
            public StringAlignment StringAlignment { get; set; }
        }

        /// <summary>
        /// Constructor for the PictureGeneratorDisplayArea
        /// </summary>
        public PictureGeneratorDisplayArea()
            : base()
        {
            pictureType = "Standard";
        }

        /// <summary>
        /// draws the picture
        /// </summary>
        /// <returns>the drawn picture</returns>
        protected override Bitmap getPicture(string selectedItem)
        {
            int pictureWidth = 450;
            int pictureHeight = 190;

            // get the picture size
            Size imageSize = new Size(pictureWidth, pictureHeight);

            // create a bitmap and a graphic to show it
            Bitmap img = new Bitmap(imageSize.Width, imageSize.Height);

            SolidBrush labelBrush = new SolidBrush(this.LabelsColor);
            SolidBrush errorMessageBrush = new SolidBrush(this.ErrorMessageColor);

            Font labelFont = new Font("Arial", 10);

            float percentTextX, percentTextY;

            Graphics g = Graphics.FromImage(img);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // Paint the background
            g.Clear(this.AeraBackgroundColor);

            Rectangle dataOuterCircle = new Rectangle(pictureWidth / 2 - 90, 10, 180, 180);
            Rectangle dataInnerCircle = new Rectangle(pictureWidth / 2 - 75, 25, 150, 150);
            Rectangle innerLineOuterCircle = new Rectangle(pictureWidth / 2 - 91, 9, 182, 182);
            Rectangle innerLineInnerCircle = new Rectangle(pictureWidth / 2 - 74, 26, 148, 148);

            string dataErrorText;
            // When the thresholds are out of range or out of order, a grey ring and the error text
            // are drawn in place of the coloured ranges.
            if (CheckDataValidity(out dataErrorText))
            {
                //##################### Paint the display areas ####################
                double totalMeasuringRange = MeasuringRangeMax - MeasuringRangeMin;
                float globalStartAngle = 45;
                float globalRange = 270;
                float rangeRelation;
                float displayAngle;
                List<ValueLabel> leftLabels = new List<ValueLabel>();
                List<ValueLabel> rightLabels = new List<ValueLabel>();

                // The loop runs from the highest range down to range 1, because each angle depends
                // on the sweep left over by the ranges above it.
                for (int currentRange = this.NumberOfRanges; currentRange >= 1; currentRange--)
                {
                    bool isFirstArea = (currentRange == 1);
                    bool isLastArea = (currentRange == this.NumberOfRanges);
                    double rangeMin;
                    double rangeMax;
                    bool useColor;
                    byte redValue, greenValue, blueValue;

                    switch (currentRange)
                    {
                        case 1:
                            rangeMin = MeasuringRangeMin;
                            // The highest range in use always ends at the top of the measuring
                            // range, whichever threshold would otherwise close it.
                            rangeMax = isLastArea ? MeasuringRangeMax : Threshold1;
                            useColor = Range1UseColor;
                            redValue = Range1Color_R;
                            greenValue = Range1Color_G;
                            blueValue = Range1Color_B;
                            break;

                        case 2:
                            rangeMin = Threshold1;
                            rangeMax = isLastArea ? MeasuringRangeMax : Threshold2;
                            useColor = Range2UseColor;
                            redValue = Range2Color_R;
                            greenValue = Range2Color_G;
                            blueValue = Range2Color_B;
                            break;

                        case 3:
                            rangeMin = Threshold2;
                            rangeMax = isLastArea ? MeasuringRangeMax : Threshold3;
                            useColor = Range3UseColor;
                            redValue = Range3Color_R;
                            greenValue = Range3Color_G;
                            blueValue = Range3Color_B;
                            break;

                        case 4:
                            rangeMin = Threshold3;
                            rangeMax = isLastArea ? MeasuringRangeMax : Threshold4;
                            useColor = Range4UseColor;
                            redValue = Range4Color_R;
                            greenValue = Range4Color_G;
                            blueValue = Range4Color_B;
                            break;

                        case 5:
                            rangeMin = Threshold4;
                            rangeMax = MeasuringRangeMax;
                            useColor = Range5UseColor;
                            redValue = Range5Color_R;
                            greenValue = Range5Color_G;
                            blueValue = Range5Color_B;
                            break;
                        default:
                            // NumberOfRanges above 5 ends up here and throws, since only five
                            // colour ranges are defined.
                            throw new InvalidDataException();
                    }

                    // Calculate the angle
                    if (isFirstArea)
                    {
                        // Range 1 is drawn last and takes whatever sweep remains, starting at 135
                        // degrees, so it always fills the gap up to the lower end of the gauge.
                        displayAngle = globalRange;

                        // A range is never drawn narrower than MinDrawAngle_deg, even when its
                        // span is zero or negative.
                        if (displayAngle < this.MinDrawAngle_deg)
                        {
                            displayAngle = this.MinDrawAngle_deg;
                        }

                        globalStartAngle = 135;
                    }
                    else
                    {
                        // Every range except the first takes a share of the 270 degree sweep in
                        // proportion to its span, for example a span of 25 in a 0 to 100 range
                        // gives 0.25 * 270 = 67.5 degrees.
                        rangeRelation = (float)((rangeMax - rangeMin) / totalMeasuringRange);
                        displayAngle = rangeRelation * 270;

                        if (displayAngle < this.MinDrawAngle_deg)
                        {
                            displayAngle = this.MinDrawAngle_deg;
                        }

                        // The ranges are drawn from the highest downwards, so each one is cut off
                        // the top of the remaining sweep, and its start angle moves back by its
                        // own width.
                        globalRange -= displayAngle;
                        globalStartAngle -= displayAngle;

                        // Start angles are kept within 0 to 360 degrees, for example 45 - 67.5 =
                        // -22.5 becomes 337.5.
                        if (globalStartAngle < 0) globalStartAngle += 360;
                    }

                    float startAngle = globalStartAngle;
                    float areaAngle = displayAngle;

                    // When there are several ranges, every range above the first loses 3 degrees
                    // at its lower end, which leaves a visible gap between neighbouring ranges.
                    if (this.NumberOfRanges > 1)
                    {
                        if (!isFirstArea)
                        {
                            areaAngle -= 3;
                            startAngle += 3;
                        }
                    }

                    //Create a new brush for inside the area
                    SolidBrush areaBrush = new SolidBrush(Color.FromArgb(redValue, greenValue, blueValue));
                    //Create the pen for the areaOutline
                    Pen areaOutline = new Pen(this.RangesOutlineColor, 1);

                    //Modify the brush and the pen if the area should not be used (only draw out background with a dashed line)
                    if (!useColor)
                    {
                        //Set the inside to the background color
                        areaBrush = new SolidBrush(this.AeraBackgroundColor);
                        areaOutline.DashStyle = DashStyle.Dash;
                        areaOutline.DashPattern = new float[] { 3.0f, 3.0f };
                    }

                    //Set up a new graphic path
                    GraphicsPath graphPath = new GraphicsPath();

                    graphPath.StartFigure();

                    // Add the outer circle to the path
                    graphPath.AddArc(dataOuterCircle, startAngle, areaAngle);
                    // The first point of the outer arc is the lower edge of this range, and that
                    // is where its threshold label line starts.
                    PointF labelLineStart = graphPath.PathPoints[0];

                    //Add the inner circle to the path
                    graphPath.AddArc(dataInnerCircle, startAngle + areaAngle, -areaAngle);
                    graphPath.CloseFigure();

                    //Draw inside of the path
                    g.FillPath(areaBrush, graphPath);

                    //Draw outline of the path
                    g.DrawPath(areaOutline, graphPath);

                    //Draw the labels for this measuring range
                    if (!isFirstArea)
                    {
                        ValueLabel currentValueLabel = new ValueLabel();

                        currentValueLabel.ValueDisplay = FormattedValue(rangeMin, this.PhysicalValueDecimalDigits);
                        // In percent mode the unit appears only once, in the centre, so it is left
                        // out of each threshold label.
                        if (!this.ShowPercentScale) currentValueLabel.ValueDisplay = currentValueLabel.ValueDisplay + " " + this.PhysicalValueUnit;
                        currentValueLabel.ValueDisplaySize = g.MeasureString(currentValueLabel.ValueDisplay, labelFont);

                        currentValueLabel.Line = new PointF[3];
                        currentValueLabel.Line[0] = labelLineStart; //Get the point for the start of the label line
                        // The side of the gauge the label point lies on decides the side of the
                        // picture where the label goes and how its text is aligned.
                        if (currentValueLabel.Line[0].X < pictureWidth / 2) //All labels to the left should have left-aligned strings
                        {
                            currentValueLabel.Line[0].X -= 5; //start the measuring line a little bit to the left
                            currentValueLabel.StringAlignment = StringAlignment.Near;

                            //Calculate the start point for the line out of the circle
                            float circleRad = 65;
                            //Calculate the line start point for out of the circle
                            currentValueLabel.Line[1] = new PointF(circleRad + currentValueLabel.ValueDisplaySize.Width, currentValueLabel.Line[0].Y);
                            currentValueLabel.Line[2] = new PointF(circleRad, currentValueLabel.Line[0].Y);

                            //Add the current valueLabel to the left-aligned list
                            leftLabels.Insert(0, currentValueLabel);
                        }
                        else //All labels to the right should have a right-aligned string
                        {
                            currentValueLabel.Line[0].X += 5; //Start the measuring line a little bit to the right
                            currentValueLabel.StringAlignment = StringAlignment.Far;

                            // Right labels end at x = pictureWidth - 65, so they mirror the left
                            // labels.
                            float circleRad = pictureWidth - 65;
                            currentValueLabel.Line[1] = new PointF(circleRad - currentValueLabel.ValueDisplaySize.Width, currentValueLabel.Line[0].Y);
                            currentValueLabel.Line[2] = new PointF(circleRad, currentValueLabel.Line[0].Y);

                            rightLabels.Add(currentValueLabel);
                        }
                    }
                }

                this.DrawValueLabels(g, labelFont, labelBrush, leftLabels);
                this.DrawValueLabels(g, labelFont, labelBrush, rightLabels);
            }
            else // data is invalid, paint error range
            {
                SolidBrush errorRangeBrush = new SolidBrush(ErrorRangeColor);

                GraphicsPath graphPath = new GraphicsPath();

                graphPath.StartFigure();
                // This ring has the same 270 degree shape, from 135 degrees, as the full set of
                // ranges.
                graphPath.AddArc(dataOuterCircle, 135, 270);
                graphPath.AddArc(dataInnerCircle, 45, -270);
                graphPath.CloseFigure();

                g.FillPath(errorRangeBrush, graphPath);
                g.DrawPath(new Pen(this.RangesOutlineColor, 1), graphPath);


                //Add Error message
                float errorMessageX = imageSize.Width / 2;
                float errorMessageY = imageSize.Height / 2;
                g.DrawString(dataErrorText, labelFont, errorMessageBrush, errorMessageX, errorMessageY, new StringFormat() { Alignment = StringAlignment.Center });
            }
            //##################### Paint the measuring range ################
            if (this.ShowPercentScale)
            {
                int percentLineGray = 160;

                SolidBrush percentLineBrush = new SolidBrush(Color.FromArgb(percentLineGray, percentLineGray, percentLineGray));
                Pen percentLinePen = new Pen(percentLineBrush, 1);

                Font percentTextBrush = new Font("Arial", 9);

                percentTextX = (pictureWidth / 2) - 50;
                // The minimum and maximum labels sit just above the bottom of the picture, and
                // their height is measured with the label font.
                percentTextY = pictureHeight - 5 - g.MeasureString(this.PhysicalValueUnit, labelFont).Height;
                g.DrawString(FormattedValue(this.MeasuringRangeMin, this.PhysicalValueDecimalDigits), labelFont, labelBrush, percentTextX, percentTextY, new StringFormat() { Alignment = StringAlignment.Far });
                percentTextX = (pictureWidth / 2) + 50;
                g.DrawString(FormattedValue(this.MeasuringRangeMax, this.PhysicalValueDecimalDigits), labelFont, labelBrush, percentTextX, percentTextY);

                percentTextX = (pictureWidth / 2);
                g.DrawString(this.PhysicalValueUnit, labelFont, labelBrush, percentTextX, percentTextY - 15, new StringFormat() { Alignment = StringAlignment.Center });

                // draw the percent values
                float percentLineOuterRad = innerLineInnerCircle.Width / 2f * 0.97f;
                float percentLineInnerRad = innerLineInnerCircle.Width / 2f * 0.90f;
                float percentTextInnerRad = innerLineInnerCircle.Width / 2f * 0.82f;
                float percentTextOuterRad = innerLineInnerCircle.Width / 2f * 0.78f;

                float percentMidX = innerLineInnerCircle.Width / 2 + innerLineInnerCircle.X;
                float percentMidY = innerLineInnerCircle.Height / 2 + innerLineInnerCircle.Y;

                float sweepAngle = 270f;
                float startAngle = (360f - sweepAngle) / 2f;

                // The sweep is split into 12 steps for the scale from -10 to 110 %, or into 22
                // steps for the scale from -110 to 110 %, with one tick every 10 %.
                float step = sweepAngle / (PercentScaleDiffMeasurement ? 22 : 12);//220 for diff / 120 for abs

                for (int percentage = PercentScaleDiffMeasurement ? -110 : -10; percentage <= 110; percentage += 10)
                {
                    // Moving the lowest percentage to step 0 means that, for example on the
                    // absolute scale, 50 % is (50 + 10) / 10 = 6 steps from the start angle.
                    float angle = ((percentage + (PercentScaleDiffMeasurement ? 110 : 10)) / 10f) * step + startAngle;
                    // With the negative sine for x and the cosine for y, the angle is counted from
                    // the bottom of the circle.
                    float percentLinePtOuterX = -percentLineOuterRad * (float)Math.Sin(angle * Math.PI / 180.0) + percentMidX;
                    float percentLinePtOuterY = percentLineOuterRad * (float)Math.Cos(angle * Math.PI / 180.0) + percentMidY;
                    float percentLinePtInnerX = -percentLineInnerRad * (float)Math.Sin(angle * Math.PI / 180.0) + percentMidX;
                    float percentLinePtInnerY = percentLineInnerRad * (float)Math.Cos(angle * Math.PI / 180.0) + percentMidY;
                    float percentTextPtInnerX = -percentTextInnerRad * (float)Math.Sin(angle * Math.PI / 180.0) + percentMidX;
                    float percentTextPtInnerY = percentTextInnerRad * (float)Math.Cos(angle * Math.PI / 180.0) + percentMidY;
                    float percenttextPtOuterX = -percentTextOuterRad * (float)Math.Sin(angle * Math.PI / 180.0) + percentMidX;
                    float percenttextPtOuterY = percentTextOuterRad * (float)Math.Cos(angle * Math.PI / 180.0) + percentMidY;

                    // Only the labelled ticks, -100, 0 or 50, and 100, are drawn long and carry a
                    // text. All other ticks are short lines.
                    if ((PercentScaleDiffMeasurement == false && percentage == 0)
                        || (percentage == -100))
                    {
                        g.DrawLines(percentLinePen, new PointF[] { new PointF(percentLinePtOuterX, percentLinePtOuterY), new PointF(percentTextPtInnerX, percentTextPtInnerY) });
                        g.DrawString(percentage.ToString() + "%", percentTextBrush, percentLineBrush, percenttextPtOuterX, percenttextPtOuterY - 10);
                    }
                    else if ((PercentScaleDiffMeasurement == false && percentage == 50)
                            || (PercentScaleDiffMeasurement == true && percentage == 0))
                    {
                        g.DrawLines(percentLinePen, new PointF[] { new PointF(percentLinePtOuterX, percentLinePtOuterY), new PointF(percentTextPtInnerX, percentTextPtInnerY) });
                        g.DrawString(percentage.ToString() + "%", percentTextBrush, percentLineBrush, percenttextPtOuterX, percenttextPtOuterY,
                             new StringFormat() { Alignment = StringAlignment.Center });
                    }
                    else if (percentage == 100)
                    {
                        g.DrawLines(percentLinePen, new PointF[] { new PointF(percentLinePtOuterX, percentLinePtOuterY), new PointF(percentTextPtInnerX, percentTextPtInnerY) });
                        g.DrawString(percentage.ToString() + "%", percentTextBrush, percentLineBrush, percenttextPtOuterX, percenttextPtOuterY - 10,
                           new StringFormat() { Alignment = StringAlignment.Far });
                    }
                    else
                    {
                        g.DrawLines(percentLinePen, new PointF[] { new PointF(percentLinePtOuterX, percentLinePtOuterY), new PointF(percentLinePtInnerX, percentLinePtInnerY) });
                    }
                }

            }
            else
            {
                percentTextX = (pictureWidth / 2) - 50;
                percentTextY = pictureHeight - 5 - g.MeasureString(this.PhysicalValueUnit, labelFont).Height;
                // Without the percent scale, the unit is added to both range ends.
                g.DrawString(FormattedValue(this.MeasuringRangeMin, this.PhysicalValueDecimalDigits) + " " + this.PhysicalValueUnit, labelFont, labelBrush, percentTextX, percentTextY,
                    new StringFormat() { Alignment = StringAlignment.Far });
                percentTextX = (pictureWidth / 2) + 50;
                g.DrawString(FormattedValue(this.MeasuringRangeMax, this.PhysicalValueDecimalDigits) + " " + this.PhysicalValueUnit, labelFont, labelBrush, percentTextX, percentTextY);
            }

            return img;
        }
        //############################ Conversion Methods ###########################
        /// <summary>
        /// Get the picture File
        /// </summary>
        public override string PictureFile
        {
            get { return @"pages\Pg*_LIN_*"; }
        }

        /// <summary>
        /// Check the data
        /// </summary>
        /// <param name="errorMessage">String with the possible error message</param>
        /// <returns></returns>
        private bool CheckDataValidity(out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            // The checks run in a fixed order and only the first failure is reported. Only the
            // thresholds used by NumberOfRanges are checked, so thresholds that are not used are
            // ignored.
            if (this.NumberOfRanges > 1 && Threshold1 < MeasuringRangeMin)
            {
                // Without a dictionary, the error text stays empty, but the result is still
                // invalid.
                if (this.dictionary != null)
                    errorMessage = this.dictionary.Text("UserA_sId_200626_085910");
            }
            else if (this.NumberOfRanges > 2 && Threshold2 < MeasuringRangeMin)
            {
                if (this.dictionary != null)
                    errorMessage = this.dictionary.Text("UserA_sId_200626_090100");
            }
            else if (this.NumberOfRanges > 3 && Threshold3 < MeasuringRangeMin)
            {
                if (this.dictionary != null)
                    errorMessage = this.dictionary.Text("UserA_sId_200626_090114");
            }
            else if (this.NumberOfRanges > 4 && Threshold4 < MeasuringRangeMin)
            {
                if (this.dictionary != null)
                    errorMessage = this.dictionary.Text("UserA_sId_200626_090114");
            }
            else if (this.NumberOfRanges > 1 && Threshold1 > MeasuringRangeMax)
            {
                if (this.dictionary != null)
                    errorMessage = this.dictionary.Text("UserA_sId_200626_090200");
            }
            else if (this.NumberOfRanges > 2 && Threshold2 > MeasuringRangeMax)
            {
                if (this.dictionary != null)
                    errorMessage = this.dictionary.Text("UserA_sId_200626_090212");
            }
            else if (this.NumberOfRanges > 3 && Threshold3 > MeasuringRangeMax)
            {
                if (this.dictionary != null)
                    errorMessage = this.dictionary.Text("UserA_sId_200626_090224");
            }
            else if (this.NumberOfRanges > 4 && Threshold4 > MeasuringRangeMax)
            {
                if (this.dictionary != null)
                    errorMessage = this.dictionary.Text("UserA_sId_200626_090224");
            }
            else if (this.NumberOfRanges > 2 && Threshold1 > Threshold2)
            {
                if (this.dictionary != null)
                    errorMessage = this.dictionary.Text("UserA_sId_200626_090256");
            }
            else if (this.NumberOfRanges > 3 && Threshold2 > Threshold3)
            {
                if (this.dictionary != null)
                    errorMessage = this.dictionary.Text("UserA_sId_200626_090319");
            }
            else if (this.NumberOfRanges > 4 && Threshold3 > Threshold4)
            {
                if (this.dictionary != null)
                    errorMessage = this.dictionary.Text("UserA_sId_200626_090319");
            }
            else
            {
                result = true;
            }

            return result;
        }


        /// <summary>
        /// Format the values to a string based on the resolution
        /// </summary>
        /// <param name="v">number input</param>
        /// <param name="dp">resolution decimal precision</param>
        /// <returns></returns>
        private static string FormattedValue(double v, int? dp)
        {
            string format;
            // A null or negative number of digits falls back to the default ToString formatting.
            if (dp == null || dp < 0)
                return v.ToString();

            // This gives a fixed number of decimals, for example 2 digits gives "0.00", which
            // turns 3.14159 into "3.14".
            format = "0." + new string('0', (int)dp);

            // Values with a magnitude above 1e9 switch to scientific notation, whatever the number
            // of digits.
            if (Math.Abs(v) > 1e+9)
                format = "0.######E+00";

            return v.ToString(format);
        }

        /// <summary>
        /// Draw the labels onto the canvas
        /// </summary>
        /// <param name="graphic">Canvas to draw onto</param>
        /// <param name="labelsFont">Text Font</param>
        /// <param name="labelsBrush">Brush to draw the text with</param>
        /// <param name="valueLabels">List of the labels that should be drawn</param>
        private void DrawValueLabels(Graphics graphic, Font labelsFont, Brush labelsBrush, List<ValueLabel> valueLabels)
        {
            //first pass -> too high values
            for (int i = 1; i < valueLabels.Count; i++)
            {
                if (valueLabels[i].Line[1].Y > valueLabels[i - 1].Line[1].Y) //current start-point y > previous start-point y
                {
                    valueLabels[i].Line[1].Y = valueLabels[i - 1].Line[1].Y - 1;
                }

                if (valueLabels[i].Line[1].Y > valueLabels[i - 1].Line[1].Y - valueLabels[i - 1].ValueDisplaySize.Height)
                {
                    valueLabels[i].Line[1].Y = valueLabels[i - 1].Line[1].Y - valueLabels[i - 1].ValueDisplaySize.Height - 5;
                    valueLabels[i].Line[2].Y = valueLabels[i].Line[1].Y;
                }
            }

            // This second pass runs from the top back down. It pushes labels down again where they
            // overlap the label above them, and keeps every label at least one text height below
            // the top edge of the picture.
            for (int i = valueLabels.Count - 1; i >= 0; i--)
            {
                if (i != valueLabels.Count - 1
                    && (valueLabels[i].Line[1].Y <
                    (valueLabels[i + 1].Line[1].Y + valueLabels[i + 1].ValueDisplaySize.Height)))
                {
                    valueLabels[i].Line[1].Y = valueLabels[i + 1].Line[1].Y + valueLabels[i + 1].ValueDisplaySize.Height + 5;
                    valueLabels[i].Line[2].Y = valueLabels[i].Line[1].Y;
                }

                if (valueLabels[i].Line[1].Y - valueLabels[i].ValueDisplaySize.Height < 0)
                {
                    valueLabels[i].Line[1].Y = valueLabels[i].ValueDisplaySize.Height + 5;
                    valueLabels[i].Line[2].Y = valueLabels[i].Line[1].Y;
                }
            }

            //Third pass -> draw lines and strings
            foreach (ValueLabel currentLabel in valueLabels)
            {
                graphic.DrawLines(new Pen(this.LabelsColor, 1), currentLabel.Line);
                // The text is drawn above the line, ending or starting at the outer end of the
                // line, Line[2].
                graphic.DrawString(currentLabel.ValueDisplay, labelsFont, labelsBrush, currentLabel.Line[2].X, currentLabel.Line[2].Y - currentLabel.ValueDisplaySize.Height,
                    new StringFormat() { Alignment = currentLabel.StringAlignment });
            }
        }

    }
}
