/*
 * Page hooks for the linearisation and sensor assistant. Each PrePage method fills local
 * LinAssist_* variables or FB parameters before a page is built. Each PostPage method writes the
 * entered values back to FB parameters and to the linearisation table in LT block 127 plus the
 * block number. All state is shared through arg.Variables, so page order matters:
 * PrePageLinAssistAdjustment fills LinAssist_AdjustMin/MaxPhysical, GetHeightSpan reads them, and
 * both the flume page and the Mcert check build on that height span.
 * PostPageLinAssistEmptyDistance turns a semicolon-separated volume table into a trimmed, shifted
 * point list and hands it to a table manager. It then copies the manager's percent table, scaling
 * and adjustment values into the FB and LT blocks.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System.Collections;
    using ZALVAREN.EddDtmSuite.Runtime.GUI;
    using ZALVAREN.EddDtmSuite.Runtime.Tank;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    /// Class that contains master functions used in WIN-PC. Filterspecific.
    /// </summary>
    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Values of FbScalingUnitGroupSel (see FbScalingUnitList).
        /// </summary>
        private enum ScalingUnitGroup { Volume = 2, FlowRate = 5 }

        #region Methods

        /// <summary>
        /// Builds one colon-separated string from the three RGB component values and sets it as the
        /// online value of ColorConfigurationRelais; for example "255", "0" and "128" become
        /// "255:0:128".
        /// </summary>
        [UsedVariables("ColorConfigurationRelais,ColourRgbValueRangeEnd_Red,ColourRgbValueRangeEnd_Green,ColourRgbValueRangeEnd_Blue")]
        [UsedFunctions("")]
        [DtmFunction("Farbring-RGB Werte in virt. Variablen kopieren (Relais)")]
        public virtual void PostReadColourRgbValueRangeEnd(DtmMethodArgument arg)
        {
            // Only the target variable is checked for existence; the three component variables are
            // read without such a check.
            if (arg.Variables.Exists("ColorConfigurationRelais"))
            {
                arg.Variables.GetVariable("ColorConfigurationRelais").SetOnlineValue((arg.Variables.GetVariable("ColourRgbValueRangeEnd_Red").ValueStr + ":" + arg.Variables.GetVariable("ColourRgbValueRangeEnd_Green").ValueStr + ":") + arg.Variables.GetVariable("ColourRgbValueRangeEnd_Blue").ValueStr);
            }
        }

        /// <summary>
        /// Normaler Abgleich
        /// </summary>
        /// <param name="arg">The data for the method.</param>
        [UsedVariables("AdjustmentUnit,FbUnitSel")]
        [UsedFunctions("")]
        [DtmFunction("Vor dem Aufbau der Seite den FB-Parameter 'FbUnitSel' in den lokalen Parameter 'AdjustmentUnit' schreiben")]
        public void PrePageAdjustmentUnit(DtmMethodArgument arg)
        {
            int fbUnit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;

            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // A pressure unit is not kept as the adjustment unit: FbUnitSel is replaced by meter
            // and marked validModified.
            if (UnitConversionTable.IsPressureUnit(fbUnit))
            {
                arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt = (int)MetScanPrMethods.UnitConstants.meter;
                arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }

            // This runs in both branches, so FbUnitSel always ends with status allDataLoaded, set
            // after any validModified above.
            arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        /// <summary>
        /// Assistent Abgleich
        /// </summary>
        /// <param name="arg">The data for the method.</param>
        [UsedVariables("LinAssist_AdjustUnit,FbUnitSel")]
        [UsedFunctions("")]
        [DtmFunction("Vor dem Aufbau der Seite den FB-Parameter 'FbUnitSel' in den lokalen Parameter 'LinAssist_AdjustUnit' schreiben")]
        public void PrePageLinAssistAdjustmentUnit(DtmMethodArgument arg)
        {
            int fbUnit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // Same pressure-to-meter swap as PrePageAdjustmentUnit, but here the validModified
            // status is left in place.
            if (UnitConversionTable.IsPressureUnit(fbUnit))
            {
                arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt = (int)MetScanPrMethods.UnitConstants.meter;
                arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }

            // Read after the swap, so a pressure unit reaches LinAssist_AdjustUnit as meter;
            // SetOfflineChanged then flags the local copy as edited.
            arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
            arg.Variables.GetVariable("LinAssist_AdjustUnit").SetOfflineChanged();
        }

        /// <summary>
        /// Vorbelegung der Abgleichparameter
        /// </summary>
        /// <param name="arg">The data for the method.</param>
        [UsedVariables("LinAssist_AdjustMaxPhysical,FbAdjustMaxPhysical,LinAssist_AdjustMinPhysical,FbAdjustMinPhysical,FbAdjustMaxPercent,FbAdjustMinPercent")]
        [UsedFunctions("")]
        [DtmFunction("Vor dem Aufbau der Seite Abgleich im Assistenten müssen die beiden Abgleichparameter übernommen werden")]
        public void PrePageLinAssistAdjustment(DtmMethodArgument arg)
        {
            // Copies the device's physical adjustment points into the assistant's local copies.
            // PostPageLinAssistAdjustment writes them back, and GetHeightSpan derives the height
            // span from them.
            arg.Variables.GetVariable("LinAssist_AdjustMaxPhysical").ValueDbl = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl;
            arg.Variables.GetVariable("LinAssist_AdjustMinPhysical").ValueDbl = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl;
            // Percent points are preset to 100 and 0 only when FbAdjustmentPercentVisible returns
            // true; otherwise the local percent values stay as they are.
            if (this.FbAdjustmentPercentVisible(arg))
            {
                arg.Variables.GetVariable("LinAssist_AdjustMaxPercent").SetOfflineValue(100);
                arg.Variables.GetVariable("LinAssist_AdjustMinPercent").SetOfflineValue(0);
            }

            // Unlike PrePageLinAssistAdjustmentUnit, the unit is copied as is, without replacing a
            // pressure unit by meter.
            arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
        }

        /// <summary>
        /// Restores assistant variables from a tank definition stored as text in LinTabX of the LT
        /// block named by FbLinearisationTypeSel.
        /// </summary>
        [UsedVariables("")]
        [UsedFunctions("GetVariablesFromTank")]
        [DtmFunction("Abgespeicherte Infos zur Berechnung der Linearisierung auslesen ")]
        public void PrePageLinAssistCalcVesselType(DtmMethodArgument arg)
        {
            // FbLinearisationTypeSel is used as an LT block number here, such as the value 128
            // that PrePageLinAssistFlowLinType writes for block 1.
            int blockNo = arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo).ValueInt;
            string linData = arg.Variables.GetVariable("LinTabX", "LT", blockNo).ValueStr;
            // Only text starting with '<' is deserialised; any other content leaves all variables
            // unchanged.
            if (linData.StartsWith("<"))
            {
                TankDefinitionBase linDef = LinCurveDefinition.DeSerialize(linData) as TankDefinitionBase;
                TankDefinitionBase.GetVariablesFromTank(arg.Variables, arg.Context, arg.BlockNo, linDef);
            }
        }

        /// <summary>
        /// Vorbelegung der Messgröße und der Maßeinheit
        /// </summary>
        /// <param name="arg">The data for the method.</param>
        [UsedVariables("FbScalingUnitGroupSel,FbScalingUnitSel")]
        [UsedFunctions("")]
        [DtmFunction("Vorbelegung der Messgröße und der Maßeinheit auf der Seite Skalierung")]
        public void PrePageLinAssistScaling(DtmMethodArgument arg)
        {
            // The flow curve selection is preset to the flow-rate group and every other selection to
            // volume. The unit code is written only when the group actually changes, so a unit the
            // user chose earlier is kept.
            if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == (int)P3Functions.LinSelectionPara.FlowCurve)
            {
                if (arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueInt != (int)ScalingUnitGroup.FlowRate)
                {
                    arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).SetOfflineValue((int)ScalingUnitGroup.FlowRate);
                    arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineValue(131);
                }
            }
            else
            {
                if (arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueInt != (int)ScalingUnitGroup.Volume)
                {
                    arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).SetOfflineValue((int)ScalingUnitGroup.Volume);
                    arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineValue(41);
                }
            }
        }

        [UsedVariables("FbLinearisationTypeSel")]
        [UsedFunctions("")]
        [DtmFunction("Linearisierung auf frei programmierbar stehen (Wird beim zurückspringen im Assistent benötigt ")]
        public void PrePageLinAssistFlowLinType(DtmMethodArgument arg)
        {
            // The block number comes from the assistant's wizard data rather than arg.BlockNo, and
            // int.Parse throws for non-integer text. The value written, blockNo + 127, is the LT
            // index that PostPageLinAssistEmptyDistance and PostPageLinAssistFlowIsco fill; block
            // 1 gives 128.
            int blockNo = int.Parse(arg.WizardData.BlockNo);

            //Linearisierung auf frei programmierbar stellen
            arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", blockNo).SetOfflineValue(blockNo + 127);
        }

        /// <summary>
        /// Peiltabelle
        /// </summary>
        /// <param name="arg">The data for the method.</param>
        [UsedVariables("")]
        [UsedFunctions("")]
        [DtmFunction("Übernahme der Daten bei Linearisierung 'Peiltabelle'")]
        public void PostPageLinAssistEmptyDistance(DtmMethodArgument arg)
        {
            //Only do this for Plics Light
            DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // When IsMet8xx is false, the method ends without writing anything.
            if (methods.IsMet8xx(arg))
            {
                // Only the offline table and flow curve selections build a table here. Any other selection passes
                // through untouched.
                if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == (int)P3Functions.LinSelectionPara.OfflineTable
                    || arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == (int)P3Functions.LinSelectionPara.FlowCurve)
                {
                    LinTabManagerPlicsLightBase linTabManager;

                    // Bar and Dif sensor types get the pressure table manager and every other type
                    // gets the distance one. The choice also decides which formulas are used below
                    // for the end cut and the adjustment values.
                    if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == (int)BlockDefFB.SensorTypes.Bar
                        || arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == (int)BlockDefFB.SensorTypes.Dif)
                    {
                        linTabManager = new LinTabManagerPlicsLightForPressureMeasurement();
                    }
                    else
                    {
                        linTabManager = new LinTabManagerPlicsLightForDistanceMeasurement();
                    }

                    //Reset the value that is not used by the measurement type
                    if (linTabManager is LinTabManagerPlicsLightForDistanceMeasurement)
                        arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = 0;
                    else
                        arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = 0;

                    // span ends as the largest X of the raw table, taken before any trimming, and
                    // stays 0 when every X is zero or negative. It is used again for the
                    // adjustment values at the end.
                    float span = 0;
                    float maxY = 1e9f;

                    // The variable name carries the block number with two digits; block 1 reads
                    // LinAssist_TabVolume_01.
                    string linTabVolumeStr = arg.Variables.GetVariable("LinAssist_TabVolume_" + arg.BlockNo.ToString("00")).ValueStr;

                    // An empty string skips everything below, so neither the LT table nor any
                    // scaling or adjustment parameter changes.
                    if (linTabVolumeStr != "")
                    {
                        string[] linTabArr = linTabVolumeStr.Split(";".ToCharArray());

                        // The text alternates X and Y values: "0;0;1.5;200;3;450" gives count 3,
                        // and a trailing unpaired value is dropped by the integer division.
                        int count = linTabArr.Length / 2;

                        // Elements are boxed floats, and every later insert and assignment stores
                        // a float, so the ToArray(typeof(float)) calls further down can convert
                        // them.
                        ArrayList _valXarr = new ArrayList();
                        ArrayList _valYarr = new ArrayList();

                        //get span and maximum y value
                        if (linTabArr.Length >= 2)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                // Pairs keep their order from the string. The searches below take
                                // the first X past each cut, which matches the cut only when X
                                // rises along the table.
                                _valXarr.Add(DtmMethodsBase.FloatParse(linTabArr[i * 2]));
                                _valYarr.Add(DtmMethodsBase.FloatParse(linTabArr[i * 2 + 1]));

                                if ((float)_valXarr[i] > span)
                                    span = (float)_valXarr[i];

                                if ((float)_valYarr[i] > maxY)
                                    maxY = (float)_valYarr[i];
                            }
                        }

                        // Two cuts are applied. upperY, from LinAssist_FadingOutH2, trims points
                        // from the start of the table, and lowerX, from LinAssist_FadingOutH1,
                        // trims points from the end. A value of 0 or less leaves that end
                        // untouched.
                        float lowerX = (float)arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl;
                        float upperY = (float)arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl;
                        float boundaryOff = 0;

                        // low is the last index to drop from the front; -1 means nothing is
                        // dropped.
                        int low = -1;

                        //upper range value
                        if (upperY > 0)
                        {
                            // Example: X 0,1,2,3 with Y 0,10,20,30 and upperY 1.5. The first
                            // larger X is at i 2, so boundaryOff = 10 + (20-10)*0.5/1 = 15 and
                            // point 1 becomes (1.5, 15). low is 0, so point 0 is removed, and the
                            // shift below gives X 0,0.5,1.5 and Y 0,5,15.
                            for (int i = 0; i < count; i++)
                            {
                                // On an exact hit the point itself becomes the new first point,
                                // and only the points before it are dropped.
                                if ((float)_valXarr[i] == upperY)
                                {
                                    low = i - 1;
                                    boundaryOff = (float)_valYarr[i];
                                    break;
                                }
                                else if ((float)_valXarr[i] >= upperY)
                                {
                                    if (i == 0)
                                        boundaryOff = ((float)_valYarr[1] - (float)_valYarr[0]) * (upperY - (float)_valXarr[0]) / ((float)_valXarr[1] - (float)_valXarr[0]);
                                    else if (i == count - 1)
                                        boundaryOff = (float)_valYarr[i - 1] + ((float)_valYarr[i] - (float)_valYarr[i - 1]) * (upperY - (float)_valXarr[i - 1]) / ((float)_valXarr[i] - (float)_valXarr[i - 1]);
                                    else
                                        boundaryOff = (float)_valYarr[i - 1] + ((float)_valYarr[i] - (float)_valYarr[i - 1]) * (upperY - (float)_valXarr[i - 1]) / ((float)_valXarr[i] - (float)_valXarr[i - 1]);

                                    // When the very first point already lies past the cut, a new
                                    // point is put in front. Otherwise the point just before the
                                    // crossing is overwritten with the cut point, so one point
                                    // fewer has to be removed.
                                    if (i == 0)
                                    {
                                        _valXarr.Insert(0, upperY);
                                        _valYarr.Insert(0, boundaryOff);
                                    }
                                    else
                                    {
                                        _valXarr[i - 1] = upperY;
                                        _valYarr[i - 1] = boundaryOff;
                                    }

                                    // low = i - 2 drops every point before the overwritten one; in
                                    // the insert case it is negative and nothing is dropped.
                                    low = i - 2;
                                    break;
                                }
                            }

                            // ArrayList.Remove deletes the first element equal to the value.
                            // Points 0..i still form the front of the list at each step, so the
                            // first match lies among them and the loop drops exactly low + 1
                            // points while lowering count.
                            for (int i = low; i >= 0; i--)
                            {
                                _valXarr.Remove(_valXarr[i]);
                                _valYarr.Remove(_valYarr[i]);
                                count--;
                            }

                            // Subtracting the cut point moves it to (0, 0). If upperY exceeds
                            // every X, nothing was removed and boundaryOff is still 0, so only X
                            // is shifted.
                            for (int i = 0; i < _valXarr.Count; i++)
                            {
                                _valXarr[i] = (float)_valXarr[i] - upperY;
                                _valYarr[i] = (float)_valYarr[i] - boundaryOff;
                            }
                        }

                        // lower range value
                        low = count;

                        // low was reset to count, so no point is cut from the end unless the
                        // search below finds the cut.
                        if (lowerX > 0)
                        {
                            float valH = 0;

                            // valH is the end cut on the already shifted X axis. The distance case
                            // derives it from the empty distance minus lowerX and minus the upperY
                            // shift; the pressure case uses the last X minus lowerX.
                            if (linTabManager is LinTabManagerPlicsLightForDistanceMeasurement)
                                valH = (float)arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl - lowerX - upperY;
                            else
                                valH = (float)_valXarr[count - 1] - lowerX;

                            // Pressure example continuing X 0,0.5,1.5 and Y 0,5,15 with lowerX
                            // 0.5: valH is 1.0 and i 1 is the first X below it from the end.
                            // boundaryOff = 5 + (15-5)*0.5/1 = 10, (1.0, 10) is inserted at index
                            // 2, low becomes 3, and (1.5, 15) is removed.
                            for (int i = count - 1; i >= 0; i--)
                            {
                                // An exact hit keeps point i as the new last point and drops
                                // everything after it.
                                if ((float)_valXarr[i] == valH)
                                {
                                    low = i + 1;
                                    break;
                                }
                                else if ((float)_valXarr[i] < valH)
                                {
                                    if (i == 0)
                                        boundaryOff = ((float)_valYarr[1] - (float)_valYarr[0]) * (valH - (float)_valXarr[0]) / ((float)_valXarr[1] - (float)_valXarr[0]);
                                    else if (i == count - 1)
                                        boundaryOff = (float)_valYarr[i - 1] + ((float)_valYarr[i] - (float)_valYarr[i - 1]) * (valH - (float)_valXarr[i - 1]) / ((float)_valXarr[i] - (float)_valXarr[i - 1]);
                                    else
                                        boundaryOff = (float)_valYarr[i] + ((float)_valYarr[i + 1] - (float)_valYarr[i]) * (valH - (float)_valXarr[i]) / ((float)_valXarr[i + 1] - (float)_valXarr[i]);

                                    // The interpolated point is inserted after point i. Then every
                                    // index above it is removed, so the table ends at valH.
                                    _valXarr.Insert(i + 1, valH);
                                    _valYarr.Insert(i + 1, boundaryOff);
                                    // count grows with the insert so the removal loop below starts
                                    // at the real last index.
                                    count++;
                                    low = i + 2;
                                    break;
                                }
                            }

                            for (int i = count - 1; i >= low; i--)
                            {
                                _valXarr.Remove(_valXarr[i]);
                                _valYarr.Remove(_valYarr[i]);
                            }
                        }

                        // update plics light

                        if (_valXarr.Count > 0)
                        {
                            // realspan is the X range of the trimmed table, unlike span, which was
                            // the largest X before trimming.
                            float[] pointX = (float[])_valXarr.ToArray(typeof(float));
                            float[] pointY = (float[])_valYarr.ToArray(typeof(float));

                            //get real span
                            float realspan = (float)_valXarr[_valXarr.Count - 1] - (float)_valXarr[0];
                            // The manager gets the trimmed points and their X range; its
                            // PercentTable and Scale100 are read below.
                            linTabManager.CreateNewTable(realspan, pointX, pointY);
                        }

                        //update Linear Table
                        int LinIdx = 127 + arg.BlockNo;

                        // LT index 127 + BlockNo (128 for block 1) matches the value
                        // PrePageLinAssistFlowLinType writes into FbLinearisationTypeSel.
                        InstanceVariableArray LinTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX", "LT", LinIdx);
                        InstanceVariableArray LinTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY", "LT", LinIdx);

                        // The table holds 32 entries, 0 to 31. Entries past the manager's points
                        // are filled with 100/100, so with 5 points entries 5 to 31 hold 100.
                        for (int i = 0; i <= 31; i++)
                        {
                            if (i < linTabManager.PercentTable.Pts.Count)
                            {
                                LinTabX.Variables[i].ValueDbl = linTabManager.PercentTable.Pts[i].X;
                                LinTabY.Variables[i].ValueDbl = linTabManager.PercentTable.Pts[i].Y;
                            }
                            else
                            {
                                LinTabX.Variables[i].ValueDbl = 100;
                                LinTabY.Variables[i].ValueDbl = 100;
                            }
                        }

                        arg.Variables.GetVariable("LinTabX", "LT", LinIdx).SetOfflineChanged();
                        arg.Variables.GetVariable("LinTabY", "LT", LinIdx).SetOfflineChanged();

                        // Scaling runs from 0 to the manager's Scale100, and the unit group
                        // follows the curve selection; FbScalingUnitSel is not written here.
                        arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl = linTabManager.Scale100;
                        arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).ValueDbl = 0;

                        if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == (int)P3Functions.LinSelectionPara.FlowCurve)
                            arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueDbl = (double)ScalingUnitGroup.FlowRate;
                        else
                            arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueDbl = (double)ScalingUnitGroup.Volume;

                        //get Qh offset & calc FbAdjustMaxPhysical & FbAdjustMinPhysical

                        float realMaxPhysical, realMinPhysical, qhOffset;

                        // Distance example: empty distance 5, span 3, upperY 0.5 and lowerX 0.5
                        // give max 2.5, min 4.5 and Qh offset 2. The formulas use span from the
                        // raw table, not realspan.
                        if (linTabManager is LinTabManagerPlicsLightForDistanceMeasurement)
                        {
                            realMaxPhysical = (float)arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl - span + lowerX;
                            realMinPhysical = (float)arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl - upperY;
                            qhOffset = (float)arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl - span;
                        }
                        else
                        {
                            // Pressure example: socket 0.2, span 3, lowerX 0.5 and upperY 0.5 give
                            // max 2.3, min 0.3 and Qh offset 0.2.
                            float socket = (float)arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;
                            realMaxPhysical = -socket + span - lowerX;
                            realMinPhysical = -socket + upperY;
                            qhOffset = socket;
                        }

                        // These assignments go through ValueDbl and are flagged as changed
                        // afterwards, together with the scaling values.
                        arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl = realMaxPhysical;
                        arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl = realMinPhysical;

                        arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).SetOfflineChanged();
                        arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).SetOfflineChanged();
                        arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).SetOfflineChanged();
                        arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).SetOfflineChanged();
                        arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).SetOfflineChanged();

                        // LinAssist_QhOffset is stored only for the flow curve and, unlike the FB
                        // values above, is not flagged with SetOfflineChanged.
                        if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == (int)P3Functions.LinSelectionPara.FlowCurve)
                            arg.Variables.GetVariable("LinAssist_QhOffset").ValueDbl = (double)qhOffset;
                    }
                }
            }
        }

        /// <summary>
        /// Anzahl der Sensoren vorbelegen
        /// </summary>
        /// <param name="arg">The data for the method.</param>
        [UsedVariables("FbSourceBlock, SensorCounts")]
        [UsedFunctions("")]
        [DtmFunction("Anzahl der benutzten Sensoren vorbelegen")]
        public void PrePageSensorCount(DtmMethodArgument arg)
        {
            // For an onboard source below 16, the EB sensor addresses of blocks 1 and 2 decide;
            // otherwise the FB source blocks are compared. Equal values count as one sensor:
            // addresses 0 and 0 give 1, addresses 0 and 1 give 2.
            if (arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt < 16)           //Eingang1 ist ein interner Sensor
            {
                if (arg.Variables.GetVariable("EbSensorAddress", "EB", 1).ValueInt == arg.Variables.GetVariable("EbSensorAddress", "EB", 2).ValueInt)
                    arg.Variables.GetVariable("SensorCounts").ValueInt = 1;
                else
                    arg.Variables.GetVariable("SensorCounts").ValueInt = 2;
            }
            else                                           //Eingang1 ist ein externer Sensor
            {
                if (arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt == arg.Variables.GetVariable("FbSourceBlock", "FB", 2).ValueInt)
                    arg.Variables.GetVariable("SensorCounts").ValueInt = 1;
                else
                    arg.Variables.GetVariable("SensorCounts").ValueInt = 2;
            }
        }

        [UsedVariables("DisplayViews")]
        [UsedFunctions("")]
        [DtmFunction("Im Assistent der 2. Anwendung muss die Anzeige der 2. Messwertseite wenn nötig aktiviert werden.")]
        public void PrePageDisplayView2(DtmMethodArgument arg)
        {
            // int.Parse throws before any write if WizardData.BlockNo is not an integer.
            int blockNo = int.Parse(arg.WizardData.BlockNo);

            // A view count of 1 or less becomes 2; any higher count is kept.
            if (arg.Variables.GetVariable("DisplayViews").ValueInt <= 1)
                arg.Variables.GetVariable("DisplayViews").SetOfflineValue(2);
        }

        /// <summary>
        /// Sensorauswahl Regrümü 
        /// </summary>
        /// <param name="arg">The data for the method.</param>
        [UsedVariables("SensorCounts,FbSourceBlock")]
        [UsedFunctions("")]
        [DtmFunction("Funktion die bei der Anwendung Regenüberlaufbecken beim Betrieb mit einem Sensor den 2. Eingang vorbelegt")]
        public void PostPageSensorSelectionV2(DtmMethodArgument arg)
        {
            // skip becomes true only in assistant mode, for the CSO application read from FB block
            // 1, with one sensor counted. In every other case nothing is written.
            bool skip = false;

            int appType = arg.Variables.GetVariable("FbApplicationType", "FB", 1).ValueInt;

            if (arg.AssistantMode && appType == (int)FbApplicationTypeValue.CSO)
                skip = (arg.Variables.GetVariable("SensorCounts").ValueInt == 1);

            if (skip)
            {
                int block1 = arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt;

                // This uses the same threshold as PrePageSensorCount. Below 16, input 1 uses an
                // onboard sensor, so input 2 is pointed at Sensor2 and given the EB data of
                // block1.
                if (block1 < 16)
                {
                    int sourceBlock = (int)MetScanPrMethods.SourceBlock.Sensor2;
                    int block = 2;

                    // The value is written only when it differs, so a matching value is not set
                    // again.
                    if (arg.Variables.GetVariable("FbSourceBlock", "FB", block).ValueInt != sourceBlock)
                    {
                        arg.Variables.GetVariable("FbSourceBlock", "FB", block).SetOfflineValue(sourceBlock);
                    }

                    //copy some ebsensor data in case the second onboard sensor hasnt been set
                    int sensAddress = arg.Variables.GetVariable("EbSensorAddress", "EB", block1).ValueInt;
                    // The EB block index equals FB block 1's source block number, so the data
                    // comes from the sensor feeding input 1.
                    int sensTypeSel = arg.Variables.GetVariable("EbSensorTypeSel", "EB", block1).ValueInt;
                    int hartTypeId = arg.Variables.GetVariable("EbSensorTypeId", "EB", block1).ValueInt;
                    string serialNo = arg.Variables.GetVariable("EbSensorSerialnumber", "EB", block1).ValueStr;

                    BlockBuilder.SetEbSensorTypeV2(sourceBlock, block, sensAddress, sensTypeSel, serialNo, hartTypeId, arg.Variables);
                }
                else
                {
                    // For an external sensor, input 2 gets the same source block as input 1.
                    if (arg.Variables.GetVariable("FbSourceBlock", "FB", 2).ValueInt != block1)
                    {
                        arg.Variables.GetVariable("FbSourceBlock", "FB", 2).SetOfflineValue(block1);
                    }
                }

            }

        }

        /// <summary>
        /// Funktion die beim Verlassen einer Seite ausgeführt wird.
        /// </summary>
        /// <param name="arg">The data for the method.</param>
        [UsedVariables("")]
        [UsedFunctions("")]
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
        public void PostPageLinAssistFlowLinType(DtmMethodArgument arg)
        {
            // Only channel types below 9 are copied into FbLinearisationTypeSel. Higher codes,
            // such as 241 to 246 handled in LinAssistFlowMcertCheckValues, leave
            // FbLinearisationTypeSel unchanged.
            if (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt < 9)
            {
                arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo).ValueInt = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
                arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo).SetOfflineChanged();
            }
        }
        /// <summary>
        /// Funktion die beim Verlassen einer Seite ausgeführt wird.
        /// </summary>
        /// <param name="arg">The data for the method.</param>
        [UsedVariables("FbAdjustMinPhysical,LinAssist_AdjustMinPhysical,FbAdjustMaxPhysical,LinAssist_AdjustMaxPhysical,FbAdjustMaxPercent,FbAdjustMinPercent")]
        [UsedFunctions("")]
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
        public void PostPageLinAssistAdjustment(DtmMethodArgument arg)
        {
            // This is the counterpart of PrePageLinAssistAdjustment. The local physical values go
            // back to the FB block, and the percent points are set to 0 and 100 whether or not
            // they were shown.
            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("LinAssist_AdjustMinPhysical").ValueDbl);
            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("LinAssist_AdjustMaxPhysical").ValueDbl);
            arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).SetOfflineValue(100);
            arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).SetOfflineValue(0);
        }

        /// <summary>
        /// Returns the height span between the two local physical adjustment points in the
        /// adjustment unit. Its callers convert the span from FbUnitSel to meter or feet.
        /// </summary>
        [UsedVariables("")]
        [UsedFunctions("")]
        [DtmFunction("")]
        private float GetHeightSpan(DtmMethodArgument arg)
        {
            // get the full height span
            double hRangeMin = 0;
            double hRangeMax = 0;

            // normalize so HRangeMax > HRangeMin as HRangeMax is assumed 100%
            NormalizePhysAdjTo100Percent(
                arg.Variables.GetVariable("LinAssist_AdjustMinPhysical").ValueDbl,
                arg.Variables.GetVariable("LinAssist_AdjustMaxPhysical").ValueDbl,
                100.0,
                100.0,
                ref hRangeMin,
                ref hRangeMax);

            // The sign depends on the measurement type: distance returns hRangeMin - hRangeMax and
            // other measurement hRangeMax - hRangeMin. For example, hRangeMin 5 and hRangeMax 1
            // give 4 for distance.
            if (IsDistanceMeasurement(arg))
            {
                return (float)(hRangeMin - hRangeMax);
            }
            else
            {
                return (float)(hRangeMax - hRangeMin);
            }
        }

        /// <summary>
        /// Builds the LT table and flow scaling for the flume selected in
        /// LinAssist_Flow_IscoFlumeTypeList from the height span.
        /// </summary>
        [UsedVariables("LinAssist_Flow_IscoFlowUnit,LinAssist_Flow_OpenChannelType,LinTabX,LinTabY,FbScalingMax,FbScalingMin,FbScalingUnitGroupSel,FbScalingUnitSel")]
        [UsedFunctions("GetHeightSpan")]
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
        public void PostPageLinAssistFlowIsco(DtmMethodArgument arg)
        {
            // This function should only handle the object from the Parshal Flumes.
            // Additional DtmLibrary Environment should be created for other changes.
            FlowChannelList iscoList = arg.Context.IscoParshalFlumes?.GetData() as FlowChannelList;
            // Without flume data the method returns before writing anything.
            if (iscoList == null)
                return;

            // The stored unit index is mapped to a HART unit through the device's unit table and
            // cast to FlowUnit.
            FlowUnit flowUnitToUse = (FlowUnit)new UnitList(arg.Context.TypeData.UnitTableSelection).GetHartUnit(arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt);
            iscoList.SelectUnit(flowUnitToUse); // do this to convert numbers to correct formats  (eg mbar_s = 1022)

            int selectedFlume = arg.Variables.GetVariable("LinAssist_Flow_IscoFlumeTypeList").ValueInt;

            // get the full height span - this is the bit between the min/max physical
            double height = 0;
            // Height is still in the FbUnitSel unit at this point.
            height = GetHeightSpan(arg);


            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            int fbUnit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;

            // For CMpH or LpS the height is converted to meter, and for every other flow unit to
            // feet, before the flume calculation.
            if (flowUnitToUse == FlowUnit.CMpH || flowUnitToUse == FlowUnit.LpS)
            {
                height = (float)unitList.ConvertUnit(height, fbUnit, (int)MetScanPrMethods.UnitConstants.meter);
            }
            else
            {
                height = (float)unitList.ConvertUnit(height, fbUnit, (int)MetScanPrMethods.UnitConstants.feet);
            }

            // calc the lin table
            double[] pctTable, unitTable;
            // The loop below reads 32 entries from both tables, so CalcLinTable has to return at
            // least 32 values in each.
            iscoList.Flumes[selectedFlume].CalcLinTable(height, out pctTable, out unitTable);

            // This is the same LT index, 127 + BlockNo, as PostPageLinAssistEmptyDistance uses.
            int LinIdx = 127 + arg.BlockNo;

            InstanceVariableArray LinTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX", "LT", LinIdx);
            InstanceVariableArray LinTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY", "LT", LinIdx);

            for (int i = 0; i <= 31; i++)
            {
                LinTabX.Variables[i].ValueDbl = pctTable[i];
                LinTabY.Variables[i].ValueDbl = unitTable[i];
            }
            arg.Variables.GetVariable("LinTabX", "LT", LinIdx).SetOfflineChanged();
            arg.Variables.GetVariable("LinTabY", "LT", LinIdx).SetOfflineChanged();

            // Scaling max is the flume's flow at the full converted height and min is 0. The unit
            // code is the same LinAssist_Flow_IscoFlowUnit value used for the calculation.
            arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl = iscoList.Flumes[selectedFlume].FlowValue(height);
            arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).ValueDbl = 0;
            arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueDbl = (double)ScalingUnitGroup.FlowRate;
            arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt = arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt;

            arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
        }

        /// <summary>
        /// Check for right values for Flow Mcert
        /// </summary>
        /// <param name="arg">The data for the method.</param>
        /// <returns></returns>
        [UsedVariables("")]
        [UsedFunctions("LinAssistFlowMcertCheckValues")]
        [DtmFunction("Text für falsche Gerinnedaten")]
        public string LinAssistFlowMcertNoteText(DtmMethodArgument arg)
        {
            // Both flags are discarded; the page shows only the text, where "---" means no
            // message.
            bool valueError, calcError;

            return LinAssistFlowMcertCheckValues(arg, out valueError, out calcError);
        }

        /// <summary>
        /// Prüft die Gerinnedaten wie P3Puls2xFunctions/PulsP4Functions: die Maße (in der
        /// Abgleicheinheit FbUnitSel) gehen in Meter in die Durchflussberechnung. Tabelle und
        /// Skalierung schreibt hier die Seite selbst (LT 128), daher wird nichts gespeichert.
        /// valueError: Maße außerhalb der Grenzen, calcError: Berechnung nicht möglich.
        /// </summary>
        [DtmFunction("Prüft die Gerinnedaten und steuert Fehlermeldungen")]
        [UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel,LinAssist_Flow_McertApproachWidth,LinAssist_Flow_McertCrestHeight,LinAssist_Flow_McertCrestLength," +
            "LinAssist_Flow_McertCrestWidth,LinAssist_Flow_McertHumpHeight,LinAssist_Flow_McertNotchAngle,LinAssist_Flow_McertSlope,LinAssist_Flow_McertThroatLength,LinAssist_Flow_McertThroatWidth")]
        [UsedFunctions("GetHeightSpan")]
        private string LinAssistFlowMcertCheckValues(DtmMethodArgument arg, out bool valueError, out bool calcError)
        {
            // Both flags start false and are set before each error return. Both can end true when
            // bad dimensions also make the table calculation fail.
            valueError = false;
            calcError = false;
            UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
            int fbUnit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
            // toMeter converts 1.0 to get the factor from the adjustment unit to meter; a
            // millimetre unit would give 0.001. The height and every length below are scaled by
            // it.
            double toMeter = units.ConvertUnit(1.0, fbUnit, (int)UnitConstants.meter);
            double height = GetHeightSpan(arg) * toMeter;
            // Reads a local assistant variable and scales it to meter; slope and notch angle are
            // passed without this scaling.
            Func<string, double> length = name => arg.Variables.GetVariable(name).ValueDbl * toMeter;

            FlowLinearisation.FlowLinearisationInterface lin = null;
            // Codes 241 to 246 select one of six channel models, each given 0 and the height span
            // as its last two arguments.
            switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt)
            {
                case 241:   // rectangular flume
                    lin = new FlowLinearisation.Flume.RectangularFlume(length("LinAssist_Flow_McertApproachWidth"), length("LinAssist_Flow_McertThroatWidth"),
                        length("LinAssist_Flow_McertHumpHeight"), length("LinAssist_Flow_McertThroatLength"), 0, height);
                    break;
                case 242:   // trapezoidal flume
                    lin = new FlowLinearisation.Flume.TrapezoidalFlume(arg.Variables.GetVariable("LinAssist_Flow_McertSlope").ValueDbl, length("LinAssist_Flow_McertApproachWidth"),
                        length("LinAssist_Flow_McertThroatWidth"), length("LinAssist_Flow_McertHumpHeight"), length("LinAssist_Flow_McertThroatLength"), 0, height);
                    break;
                case 243:   // U-shaped flume
                    lin = new FlowLinearisation.Flume.UShapedFlume(length("LinAssist_Flow_McertApproachWidth"), length("LinAssist_Flow_McertThroatWidth"),
                        length("LinAssist_Flow_McertHumpHeight"), length("LinAssist_Flow_McertThroatLength"), 0, height);
                    break;
                case 244:   // triangular notch thin plate weir
                    lin = new FlowLinearisation.Weir.TriangularNotchThinPlateWeir(arg.Variables.GetVariable("LinAssist_Flow_McertNotchAngle").ValueDbl, 0, height);
                    break;
                case 245:   // rectangular thin plate weir
                    lin = new FlowLinearisation.Weir.RectangularThinPlateWeir(length("LinAssist_Flow_McertApproachWidth"), length("LinAssist_Flow_McertCrestWidth"),
                        length("LinAssist_Flow_McertCrestHeight"), 0, height);
                    break;
                case 246:   // broad crested weir
                    lin = new FlowLinearisation.Weir.RectangularBroadCrestedWeir(length("LinAssist_Flow_McertCrestHeight"), length("LinAssist_Flow_McertCrestLength"),
                        length("LinAssist_Flow_McertCrestWidth"), 0, height);
                    break;
            }
            // Another channel type has nothing to check.
            if (lin == null)
                return "---";

            FlowLinearisation.DimensionErrorCode res;
            try
            {
                // If Init or the dimension check throws, that counts as a calculation error and
                // returns at once, before valueError is set.
                lin.Init();
                res = lin.CheckFlumeDimensions();
            }
            catch (Exception)
            {
                calcError = true;
                return arg.Dictionary.Text("Anton_sId_160415_144500");
            }
            // A code is named by its enum name, as the siblings do for codes without a text.
            valueError = res != FlowLinearisation.DimensionErrorCode.Ok;
            try
            {
                // The table is calculated even when the dimension check failed, so a calculation
                // failure can be reported along with the code.
                lin.CalcLinearisationTable();
            }
            catch (Exception)
            {
                calcError = true;
                // With bad dimensions the code's enum name is returned; otherwise the generic
                // calculation text is.
                return valueError ? res.ToString() : arg.Dictionary.Text("Anton_sId_170323_140142");
            }
            // Here the table calculation succeeded but the dimensions are out of range, so the
            // text carries the code name as its argument.
            if (valueError)
                return arg.Dictionary.Text("Anton_sId_170425_160447", res.ToString());

            // As a final check at full height, a NaN or infinite flow counts as a calculation
            // error.
            double flow = lin.GetDischargeValueForHeight(height);
            if (double.IsNaN(flow) || double.IsInfinity(flow))
            {
                calcError = true;
                return arg.Dictionary.Text("Anton_sId_170323_140142");
            }
            // All checks passed.
            return "---";
        }
        #endregion
    }
}
