/*
 * Checks a new value, given as text, against a parameter's RangeMin and RangeMax properties, and
 * builds the text that shows the allowed range. CheckRanges clears the stored message and calls
 * checkRange for the minimum, then for the maximum, and stops at the first failure. checkRange
 * parses the input as a long or a double, depending on the parameter's data type, and compares it
 * with the bound from GetRangeValue. GetRangeValue evaluates the bound and converts its unit when
 * needed. GetRangeValueText gets its text either from a validation method or from both bounds. The
 * message of the last failed check stays in a field that ErrorMessage reads.
 */
using System;
using System.Globalization;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Zentrale Klasse zum Pruefen von Wertebereichen
    /// </summary>
    public class RangeChecker
    {
        // Referenzen
        private DtmContext context;
        /// <summary>
        /// Supplies the message texts by id and is passed into every property evaluation.
        /// </summary>
        private TextProvider dictionary;
        /// <summary>
        /// Device variable set used to evaluate properties and to read the current value and the
        /// density variables.
        /// </summary>
        private InstanceVariables deviceData;
        /// <summary>
        /// Empty until a check fails, then holds the dictionary text for that failure.
        /// </summary>
        private string errorMessage;
        /// <summary>
        /// blockType and blockNo are set only in the constructor, to "" and 0, and are passed into
        /// every property evaluation of this class.
        /// </summary>
        private string blockType;
        private int blockNo;
        /// <summary>
        /// Used to resolve the parameter named by a referencing range property.
        /// </summary>
        private Parameters parList;


        /// <summary>
        /// Initialisiert das Werkzeug zum Pruefen von Wertebereichen
        /// </summary>
        /// <param name="context">der Devicekontext</param>
        /// <param name="dictionary">das Woerterbuch</param>
        /// <param name="deviceData">Zugriff auf die Geraetedaten</param>
        /// <param name="parList">Zugriff auf die Parameterliste</param>
        public RangeChecker(DtmContext context, TextProvider dictionary, InstanceVariables deviceData,
            Parameters parList)
        {
            this.context = context;
            this.deviceData = deviceData;
            this.dictionary = dictionary;
            this.parList = parList;
            // Starts empty, so ErrorMessage reads "" before any check has run.
            errorMessage = "";
            blockNo = 0;
            blockType = "";
        }

        /// <summary>
        /// Fehlermeldung
        /// </summary>
        public string ErrorMessage
        {
            // After a passing CheckRanges this is "", because CheckRanges clears it first.
            get { return errorMessage; }
        }

        /// <summary>
        /// Prueft ein Wert anhand der RangeMin-, RangeMax-Definition
        /// </summary>
        /// <param name="parameter">Referenz auf den Parameter</param>
        /// <param name="newValue">neuer Wert</param>
        /// <returns>true, wenn der Wert OK ist, false, wenn der Range Check eine Fehlermeldung erzeugt</returns>
        public bool CheckRanges(Parameter parameter, string newValue)
        {
            // Cleared first so that a passing value does not leave a message from an earlier call.
            errorMessage = "";

            // The minimum runs first. If the input cannot be parsed, this step already returns the
            // parse message, and the RangeMax check is never reached.
            if (!checkRange("RangeMin", parameter, newValue))
                return false;

            if (!checkRange("RangeMax", parameter, newValue))
                return false;

            return true;
        }

        /// <summary>
        /// Interne Routine zum Pruefen des Bereichs
        /// </summary>
        /// <param name="check">Bereichspruefung RangeMin, RangeMax</param>
        /// <param name="parameter">Referenz auf den Parameter</param>
        /// <param name="newValue">neuer Wert</param>
        /// <returns>true, wenn der Wert OK ist, false, wenn der Range Check eine Fehlermeldung erzeugt</returns>
        private bool checkRange(string check, Parameter parameter, string newValue)
        {
            // Without a property of this name the value passes this check, through the return true
            // at the end.
            ElementProperty range = parameter.PropertyList.GetItemByName(check);
            if (range != null) // der Wert schränkt auf einen Bereich ein
            {
                // Only the Int and Real data types are compared. Any other type passes even when a
                // range property exists.
                if (parameter.DtmDataType == InstanceVariables.InstanceDataTypes.Int) // der Wert ist ganzzahlig
                {
                    // The double bound is cast to long, which truncates toward zero: a RangeMin of
                    // 1.9 becomes 1, so an input of 1 is accepted.
                    long rangeValue = (long)GetRangeValue(check, parameter);

                    long newIntValue = 0;
                    try
                    {
                        // Input such as "1.5", or a number outside the long range, throws here and
                        // is reported with the invalid-input text.
                        newIntValue = long.Parse(newValue);
                    }
                    catch
                    {
                        errorMessage = dictionary.Text("8057");
                        return false;
                    }

                    // The comparisons are strict, so a value equal to the bound passes, and both
                    // bounds are inclusive.
                    if (check == "RangeMin")
                        if (newIntValue < rangeValue)
                        {
                            errorMessage = dictionary.Text("22");
                            return false; // RangeMin nicht erfüllt
                        }

                    if (check == "RangeMax")
                        if (newIntValue > rangeValue)
                        {
                            errorMessage = dictionary.Text("22");
                            return false; // RangeMax nicht erfüllt
                        }
                }

                // Same steps as the integer branch, but with the bound kept as a double with no
                // truncation.
                if (parameter.DtmDataType == InstanceVariables.InstanceDataTypes.Real) // der Wert ist fliesskommazahl
                {
                    double rangeValue = GetRangeValue(check, parameter);

                    double newFloatValue = 0;
                    try
                    {
                        // Any exception from DoubleParse is treated as invalid input.
                        newFloatValue = DtmMethodsBase.DoubleParse(newValue);
                    }
                    catch (Exception)
                    {
                        errorMessage = dictionary.Text("8057");
                        return false;
                    }
                    if (check == "RangeMin")
                        if (newFloatValue < rangeValue)
                        {
                            errorMessage = dictionary.Text("22");
                            return false; // RangeMin nicht erfüllt
                        }

                    if (check == "RangeMax")
                        if (newFloatValue > rangeValue)
                        {
                            errorMessage = dictionary.Text("22");
                            return false; // RangeMax nicht erfüllt
                        }
                }
            }
            // Reached when there is no range property, when the type is neither Int nor Real, or
            // when the value lies within the bound.
            return true;
        }


        /// <summary>
        /// Liefert den Wert des Ranges da doppelt gebraucht, konvertierung PV RANGE Lin und RangeEXt
        /// </summary>
        /// <param name="check">Bereichspruefung RangeMin, RangeMax</param>
        /// <param name="parameter">Referenz auf den Parameter</param>
        /// <returns>Doublewert des Ranges</returns>
        public double GetRangeValue(string check, Parameter parameter)
        {
            // Stays 0 for any check name other than RangeMin or RangeMax.
            double rangeValue = 0;

            if (check == "RangeMin")
            {
                // When the property is missing, these fallbacks (-2147483648 and 2147483647) are
                // returned. GetRangeValueText then shows them as the range.
                rangeValue = int.MinValue; // RangevalueMin
            }
            if (check == "RangeMax")
            {
                rangeValue = int.MaxValue; // RangeValueMax
            }
            ElementProperty range = parameter.PropertyList.GetItemByName(check);
            if (range == null) return rangeValue;
            {
                ElementProperty rangeProp = parameter.PropertyList.GetItemByName(check);
                // The property is evaluated and cast to string before parsing, so a bound property
                // must yield a string.
                rangeValue = DtmMethodsBase.DoubleParse((string)rangeProp.GetValue(context, deviceData, dictionary,
                        blockType, blockNo, null));

                // A referencing bound takes its value from another parameter, which may be in a
                // different unit.
                if (rangeProp is ElementPropertyReference)
                {
                    Parameter refParameter =
                        parList.Items.GetItemByName((rangeProp as ElementPropertyReference).VariableReference);
                    // -1 means the referenced parameter has no UnitCode, and then no conversion
                    // takes place.
                    int refUnit = (int)refParameter.GetPropertyValue("UnitCode", context, deviceData, dictionary,
                        blockType, blockNo, -1);
                    if (refUnit != -1)
                    {
                        int parUnit = (int)parameter.GetPropertyValue("UnitCode", context, deviceData, dictionary,
                            blockType, blockNo, -1);
                        // The bound is converted from the referenced parameter's unit into this
                        // parameter's unit. Equal units leave it unchanged.
                        if (refUnit != parUnit) // Parameter mit Referenz müssen in der gleichen Einheit sein
                        {
                            // If a Density variable exists, it is first converted from its
                            // selected unit into unit code 96. A positive result is passed as an
                            // extra argument to the conversion; zero or a negative result falls
                            // back to the plain conversion.
                            InstanceVariable densityVariable = deviceData.GetVariable("Density");
                            if (densityVariable != null)
                            {
                                double density = UnitConversionTable.ConvertUnit(densityVariable.ValueDbl,
                                    deviceData.GetVariable("DensityUnitSel").ValueInt,
                                    96);
                                if (density > 0) rangeValue = UnitConversionTable.ConvertUnit(rangeValue, refUnit, parUnit,
                                           density);
                                else rangeValue = UnitConversionTable.ConvertUnit(rangeValue, refUnit, parUnit);
                            }
                            else rangeValue = UnitConversionTable.ConvertUnit(rangeValue, refUnit, parUnit);
                        }
                    }
                }
                else // nur bei not Reference prüfen
                {
                    // For a bound that does not reference another parameter, the parameter's
                    // UnitCode is mapped through the unit table chosen by UnitTableSelection.
                    UnitList dtmUnits = new UnitList(context.TypeData.UnitTableSelection);
                    int refHartUnit =
                        dtmUnits.GetHartUnit((int)parameter.GetPropertyValue("UnitCode", context, deviceData,
                            dictionary,
                            blockType, blockNo, -1));

                    // Only when the mapped code is one of these four is the bound converted from
                    // code 45 into that code. Any other unit leaves the parsed value as it is.
                    if (refHartUnit == 44
                        || refHartUnit == 47
                        || refHartUnit == 48
                        || refHartUnit == 49)
                    {
                        rangeValue = UnitConversionTable.ConvertUnit(rangeValue,
                            45,
                            refHartUnit);
                    }
                }
            }
            return rangeValue;
        }

        /// <summary>
        /// Ermittelt den Text, der gültige Bereich anzeigt
        /// </summary>
        /// <param name="parameter">der Parameter</param>
        /// <param name="blockNo">Blocknummer</param>
        /// <returns>Text, der den Bereich anzeigt</returns>
        public string GetRangeValueText(Parameter parameter, int blockNo)
        {
            string res = "";
            // A ValidationFunction method takes priority: the text then comes from that method,
            // not from the bounds.
            ElementPropertyMethod userValidation = parameter.PropertyList.GetItemByName("ValidationFunction") as ElementPropertyMethod;
            if (userValidation != null)
            {
                DtmMethodArgument args = new DtmMethodArgument(deviceData, context, dictionary, blockNo, parList);
                // With a BlockType constant, the current value is read per block with the blockNo
                // argument; without one, it is read as a plain variable.
                ElementPropertyConst block = parameter.PropertyList.GetItemByName("BlockType") as ElementPropertyConst;
                if (block == null)
                    args.ValueToCheck = deviceData.GetVariable(parameter.Name).ValueStr;
                else
                    args.ValueToCheck = deviceData.GetVariable(parameter.Name, block.ConstValue, blockNo).ValueStr;
                // The method is expected to leave its text in OutParameter, which is returned
                // unchanged.
                userValidation.GetValue(args);
                res = args.OutParameter;
            }
            else
            {
                string minVal = "";
                string maxVal = "";
                // Defaults when the properties are missing: no scaling and integer formatting.
                double scale = 1;
                int formatValue = 1;

                ElementProperty scaleProp = parameter.PropertyList.GetItemByName("ScalingFactor");
                if (scaleProp != null)
                    scale = DtmMethodsBase.DoubleParse((string)scaleProp.GetValue(context, deviceData, dictionary,
                                                                          blockType, blockNo, null));

                scaleProp = parameter.PropertyList.GetItemByName("Format");
                // The Format value is unboxed to int, so the property must yield an int.
                if (scaleProp != null)
                    formatValue = (int)(scaleProp.GetValue(context, deviceData, dictionary, blockType,
                                                           blockNo, null));

                // The bounds come from GetRangeValue, which uses the field blockNo (always 0), not
                // the blockNo argument.
                double minValue = GetRangeValue("RangeMin", parameter);
                double maxValue = GetRangeValue("RangeMax", parameter);

                // Only an exact scale of 1 skips the multiplication; the bounds are then printed
                // with the current culture's default format.
                if (scale == 1)
                {
                    minVal = minValue.ToString();
                    maxVal = maxValue.ToString();
                }
                else
                {
                    minValue = minValue * scale;
                    maxValue = maxValue * scale;

                    if (formatValue == 1) // int
                    {
                        // Adding 0.5 and casting rounds positive values half up: with a scale of
                        // 0.1, a bound of 25 gives 2.5 + 0.5 = 3. Casting truncates toward zero,
                        // so -2.7 gives -2.
                        int minInt = (int)(minValue + 0.5);
                        int maxInt = (int)(maxValue + 0.5);
                        minVal = minInt.ToString(CultureInfo.CurrentCulture);
                        maxVal = maxInt.ToString(CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        minVal = minValue.ToString();
                        maxVal = maxValue.ToString();
                    }
                }

                // The min and max strings are joined as, for example, "0...100" and passed as the
                // argument of text id editor_sId_31.
                res = dictionary.Text("editor_sId_31", minVal + "..." + maxVal);

            }
            return res;
        }
    }
}
