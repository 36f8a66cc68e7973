/*
 * Draws a point-level graph on top of the overlay picture built by the base class.
 * GetConfiguration and GetCurrentState each call a named function from the namespace's function
 * source, and either one falls back to an error object if anything fails. The sensor value is then
 * mapped onto a horizontal bar by pairing eight threshold values with fixed pixel positions. An
 * arrow marker and the formatted value are drawn at that spot, and two output-state labels follow,
 * with the active one in bold. The state at the sensor is stored in ofStateAtSensor before
 * base.getPicture runs, so the label font override can bold the matching picture label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util.Misc;
using Point = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.Misc.Point;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{

    public class PictureGeneratorPointLevelGraph : PictureGeneratorGenericOverlay
    {
        /// <summary>
        /// Y coordinate of the bar's top edge; the marker line runs from y 56 down to this point.
        /// </summary>
        private const int pointLevelBarTopPosition = 72;
        private static readonly Color valueMarkerColor = Color.DarkBlue;

        /// <summary>
        /// DrawOutputLabel reads three keys: "Name" is compared with the output state to choose
        /// bold, "Position" is the anchor point, and "StringFormat" centres the text vertically on
        /// y 126.
        /// </summary>
        private static readonly Dictionary<string, object> withNormalStateLabelConfiguration = new Dictionary<string, object>() {
                {"Name", "NormalState"},
                {"Position", new PointF(6f, 126f)},
                {"StringFormat", new StringFormat() { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Near }}
        };

        /// <summary>
        /// LineAlignment Far puts the bottom of the text on y 159, so this label sits just above
        /// its anchor point.
        /// </summary>
        private static readonly Dictionary<string, object> withSafeStateLabelConfiguration = new Dictionary<string, object>() {
                {"Name", "SafeState"},
                {"Position", new PointF(6f, 159f)},
                {"StringFormat", new StringFormat() { LineAlignment = StringAlignment.Far, Alignment = StringAlignment.Near}}
        };


        /// <summary>
        /// Current reading from the device; a NaN sensor value marks the whole state as an error.
        /// </summary>
        public class CurrentState
        {
            public readonly double SensorValue;
            public readonly string StateAtSensor;
            public readonly string OutputState;
            public bool HasError { get { return double.IsNaN(SensorValue); } }

            public CurrentState(double sensorValue, string stateAtSensor, string outputState)
            {
                SensorValue = sensorValue;
                StateAtSensor = stateAtSensor;
                OutputState = outputState;
            }
            /// <summary>
            /// NaN makes HasError true, and both state strings become "ERROR", which can match a
            /// picture label whose text is exactly that.
            /// </summary>
            internal static CurrentState Error()
            {
                return new CurrentState(double.NaN, "ERROR", "ERROR");
            }
        }

        public class Configuration
        {
            public readonly InterpolationValues InterpolationValues;
            public readonly string ValueDisplayFormat;
            public readonly string OutputSafeStateLabel;
            public readonly string OutputNormalStateLabel;
            /// <summary>
            /// A case-insensitive substring test, so the Error() factory's "ERROR" format sets
            /// this, and so does any real format string that contains that word.
            /// </summary>
            public bool HasError { get { return this.ValueDisplayFormat.ToUpper().Contains("ERROR"); } }

            public Configuration(InterpolationValues interpolationValues, string valueDisplayFormat, string outputNormalStateLabel, string outputSafeStateLabel)
            {
                this.InterpolationValues = interpolationValues;
                ValueDisplayFormat = valueDisplayFormat;
                OutputNormalStateLabel = outputNormalStateLabel;
                OutputSafeStateLabel = outputSafeStateLabel;


            }
            /// <summary>
            /// The all-zero thresholds are never used for scaling, because HasError is already true
            /// and DrawValueMarker skips interpolation.
            /// </summary>
            public static Configuration Error()
            {
                return new Configuration(new InterpolationValues(0, 0, 0, 0, 0, 0, 0, 0), "ERROR", "1", "0");
            }
        }

        /// <summary>
        /// Eight breakpoints ordered from the lower margin to the upper margin; the same type holds
        /// both process thresholds and their pixel x positions.
        /// </summary>
        public class InterpolationValues
        {
            public readonly double LowerMargin;
            public readonly double LowerFailure;
            public readonly double LowerMaint;
            public readonly double LowerHyst;
            public readonly double UpperHyst;
            public readonly double UpperMaint;
            public readonly double UpperFailure;
            public readonly double UpperMargin;

            public InterpolationValues(double lowerMargin, double lowerFailure, double lowerMaint, double lowerHyst,
                    double upperHyst, double upperMaint, double upperFailure, double upperMargin)
            {

                LowerMargin = lowerMargin;
                LowerFailure = lowerFailure;
                LowerMaint = lowerMaint;
                LowerHyst = lowerHyst;
                UpperHyst = upperHyst;
                UpperMaint = upperMaint;
                UpperFailure = upperFailure;
                UpperMargin = upperMargin;
            }
        }

        /// <summary>
        /// Pixel x positions on the bar for each breakpoint; the two margins, 42 and 407, also
        /// clamp the marker position.
        /// </summary>
        private static readonly InterpolationValues pointLevelBarPixels = new InterpolationValues(42, 69, 124, 204, 244, 324, 379, 407);

        /// <summary>
        /// State label from the most recent getPicture call; it stays empty until the first call.
        /// </summary>
        private string ofStateAtSensor = String.Empty;

        public PictureGeneratorPointLevelGraph() : base("PointLevelGraph")
        {
            // The marker follows a live sensor value, so the generator is flagged for dynamic
            // update.
            NeedsDynamicUpdate = true;
        }

        protected override System.Drawing.Bitmap getPicture(string selectedItem)
        {
            DtmMethodArgument argumentsForCall =
                new DtmMethodArgument(instData, context, dictionary, blockNo);
            argumentsForCall.AssistantMode = assistantMode;

            DtmMethodsBase functionSource =
                DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // Both lookups catch their own exceptions, so drawing always goes ahead, with error
            // objects if needed.
            Configuration config = GetConfiguration(functionSource, argumentsForCall);
            CurrentState currentState = GetCurrentState(functionSource, argumentsForCall);
            // Must be assigned before base.getPicture, so that GetPictureLabelFontFor sees this
            // call's state if the base consults it while drawing labels.
            ofStateAtSensor = currentState.StateAtSensor;

            Bitmap target = base.getPicture(selectedItem);

            Font defaultFont = GetDefaultLabelFontFor(target);
            Graphics graphic = Graphics.FromImage(target);

            DrawPointLevelGraph(currentState, config, defaultFont, graphic);

            return target;
        }

        /// <summary>
        /// The marker is drawn first, then the normal-state and safe-state labels, each judged
        /// against the same output state.
        /// </summary>
        private void DrawPointLevelGraph(CurrentState currentState, Configuration withConfig, Font usingFont, Graphics intoGraphics)
        {
            DrawValueMarker(currentState, withConfig, usingFont, intoGraphics);

            string normalStateLabel = withConfig.OutputNormalStateLabel;
            string safeStateLabel = withConfig.OutputSafeStateLabel;
            string outputState = currentState.OutputState;

            DrawOutputLabel(normalStateLabel, outputState, withNormalStateLabelConfiguration, usingFont, intoGraphics);
            DrawOutputLabel(safeStateLabel, outputState, withSafeStateLabelConfiguration, usingFont, intoGraphics);
        }

        /// <summary>
        /// Bolds only a label whose text equals the stored state, using a case-sensitive ordinal
        /// comparison; every other label keeps the original font.
        /// </summary>
        protected override Font GetPictureLabelFontFor(PictureLabelInfo labelInfo, Font origin)
        {
            Font result = origin;
            if (ofStateAtSensor.Equals(labelInfo.Text))
            {
                result = new Font(origin, FontStyle.Bold);
            }
            return result;
        }


        private void DrawValueMarker(CurrentState ofCurrentState, Configuration withConfig, Font usingFont, Graphics intoGraphics)
        {
            float xPosOfValue;
            string stringToPrint;
            Pen markerPen;
            StringFormat markDrawFormat;


            // Interpolation runs only when both the configuration and the reading are valid,
            // because the error configuration's thresholds are all zero.
            if (!withConfig.HasError && !ofCurrentState.HasError)
            {
                double sensorValue = ofCurrentState.SensorValue;
                xPosOfValue = DetermineXPosFrom(sensorValue, withConfig.InterpolationValues);
                // The configured format gets the raw value; for example, "{0:F1} mm" with 12.34
                // gives "12.3 mm".
                stringToPrint = String.Format(withConfig.ValueDisplayFormat, sensorValue);
            }
            else
            {
                // On error the marker sits at the fixed x 225 and shows which side failed; a
                // configuration error takes priority in the text.
                xPosOfValue = 225;
                stringToPrint = withConfig.HasError ? "ConfigError" : "ValueError";
            }

            markerPen = new Pen(valueMarkerColor);
            // The arrow anchor is at the end point, y 72, so the arrow points down onto the bar.
            markerPen.SetLineCap(LineCap.Flat, LineCap.ArrowAnchor, System.Drawing.Drawing2D.DashCap.Triangle);
            markerPen.Width = 5;

            intoGraphics.DrawLine(markerPen, new PointF(xPosOfValue, 56), new PointF(xPosOfValue, pointLevelBarTopPosition));

            markDrawFormat = new StringFormat();
            markDrawFormat.Alignment = StringAlignment.Center;
            // The text is centred horizontally on the marker's x at y 17, above the arrow.
            intoGraphics.DrawString(stringToPrint, usingFont, new SolidBrush(valueMarkerColor), new PointF(xPosOfValue, 17), markDrawFormat);
        }

        /// <summary>
        /// Bold is used when the config's Name equals the output state, so an output of "SafeState"
        /// bolds only the safe label; the size is always 10 in the given font's family.
        /// </summary>
        private void DrawOutputLabel(string label, string regardingStateOfOutput, Dictionary<string, object> labelConfig, Font usingFont, Graphics into_graphics)
        {
            FontStyle style;

            if (labelConfig["Name"].Equals(regardingStateOfOutput))
            {
                style = FontStyle.Bold;
            }
            else
            {
                style = FontStyle.Regular;
            }
            Font fontToUse = new Font(usingFont.FontFamily, 10, style);

            SolidBrush drawBrush = new SolidBrush(Color.Black);
            PointF drawPoint = (PointF)labelConfig["Position"];
            StringFormat drawFormat = (StringFormat)labelConfig["StringFormat"];

            into_graphics.DrawString(label, fontToUse, drawBrush, drawPoint, drawFormat);
        }

        /// <summary>
        /// Builds a fresh scaler on each call from the configured thresholds. For example, with
        /// LowerHyst 10 and UpperHyst 20, mapped to pixels 204 and 244, a linear scale puts the
        /// value 15 at 224.
        /// </summary>
        private float DetermineXPosFrom(double value, InterpolationValues values)
        {
            LinearInterpolationTable interpolatedBarWidthTable = CreatePointLevelBarScalerFrom(values, pointLevelBarPixels);
            double position = interpolatedBarWidthTable.Scale(value);

            // Values beyond the outer thresholds are held inside the bar, between pixel 42 and
            // pixel 407.
            return (float)Limit(position, pointLevelBarPixels.LowerMargin, pointLevelBarPixels.UpperMargin);
        }

        /// <summary>
        /// Each threshold is paired with its pixel position, in order from the lower margin to the
        /// upper margin.
        /// </summary>
        private LinearInterpolationTable CreatePointLevelBarScalerFrom(InterpolationValues values, InterpolationValues pixels)
        {
            return LinearInterpolationTable.CreateFrom(new List<Point>() {
                new Point(values.LowerMargin, pixels.LowerMargin),
                new Point(values.LowerFailure, pixels.LowerFailure),
                new Point(values.LowerMaint, pixels.LowerMaint),
                new Point(values.LowerHyst, pixels.LowerHyst),
                new Point(values.UpperHyst, pixels.UpperHyst),
                new Point(values.UpperMaint, pixels.UpperMaint),
                new Point(values.UpperFailure, pixels.UpperFailure),
                new Point(values.UpperMargin, pixels.UpperMargin)
            }.AsReadOnly());
        }

        /// <summary>
        /// Clamps into the range [lower, upper]; for example, Limit(500, 42, 407) gives 407, and
        /// Limit(10, 42, 407) gives 42.
        /// </summary>
        private double Limit(double value, double lower, double upper)
        {
            return Math.Min(upper, Math.Max(lower, value));
        }


        /// <summary>
        /// Expects the result keys "SensorValue" as a boxed double and "StateAtSensor" and
        /// "StateOfOutput" as strings. A missing key, a failed invocation or any other cast type
        /// throws, and the catch returns the error state.
        /// </summary>
        private CurrentState GetCurrentState(DtmMethodsBase func, DtmMethodArgument arg)
        {
            try
            {
                var inputs = new Dictionary<string, object>();
                var result = (Dictionary<string, object>)func.InvokeFunction("PointLevelGraph_GetCurrentState", arg, inputs);
                return new CurrentState((double)result["SensorValue"], (string)result["StateAtSensor"], (string)result["StateOfOutput"]);
            }
            catch
            {
                return CurrentState.Error();
            }
        }

        /// <summary>
        /// "InterpolationValues" must be a Dictionary&lt;string, double&gt; holding all eight keys;
        /// any missing key or wrong type falls through to Configuration.Error().
        /// </summary>
        private Configuration GetConfiguration(DtmMethodsBase func, DtmMethodArgument arg)
        {
            try
            {
                var inputs = new Dictionary<string, object>();
                var result = (Dictionary<string, object>)func.InvokeFunction("PointLevelGraph_GetConfiguration", arg, inputs);
                var is_val = (Dictionary<string, double>)result["InterpolationValues"];
                return new Configuration(
                    new InterpolationValues(is_val["LowerMargin"], is_val["LowerFailure"], is_val["LowerMaint"], is_val["LowerHyst"],
                            is_val["UpperHyst"], is_val["UpperMaint"], is_val["UpperFailure"], is_val["UpperMargin"]),
                            (string)result["ValueDisplayFormat"], (string)result["OutputNormalStateLabel"], (string)result["OutputSafeStateLabel"]
                    );
            }
            catch
            {
                return Configuration.Error();
            }
        }
    }

}
