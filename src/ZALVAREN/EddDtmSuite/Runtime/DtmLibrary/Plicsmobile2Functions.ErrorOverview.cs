/*
 * Supplies device helpers for evaluation value slots, for function-block sources and for the
 * parameter-change event table. The first group covers text ids, unit-variable names, HART value
 * names and the FB source block. These slot helpers share one numbering: each of eight value slots
 * spans fifteen block numbers, so a block number is slot * 15 + measurement point. The table path
 * deserializes the stored EventHistory variable and turns each parameter-change event into seven
 * texts, using label and value helpers of the namespace function set. It then sorts the rows
 * newest first and copies them into a TableValues grid. Two visibility checks compare the newest
 * stored event id with the device's current modification id, and they can only be true while
 * online.
 */
using System;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Xml;
//*BEGINNNAMESPACES*
using System.Collections.Generic;

//*ENDNAMESPACES*

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class Plicsmobile2Functions : MetScanPrMethods
    {
        // MbValueSel codes of the output values; each picks the EbUnitSel_n of its value slot.
        private enum OutputEbSelection { Distance = 0, ZeroMin = 1, Amplitude = 2, RelativeAmplitude = 3, Awv = 7, Range = 10, SignalToNoise = 11, Dos1 = 12, Dos2 = 13, Amplitude2 = 14 }

		//***********************************************************
		// PLICSMOBILE2-spezifischer Code (generiert aus Device C#-Dateien)
		//***********************************************************
		//*BEGINNCODE*


		//*ENDCODE*
		//***********************************************************
		/// Typer for MST-Block part
		//***********************************************************
		
		//*BEGINNTYPEMST*


		//*ENDTYPEMST*
		
		//***********************************************************
		/// Functions for MST/AL-Block part
		//***********************************************************
		
		//*BEGINNFUNCMST*


		//*ENDFUNCMST*
		
		//***********************************************************
		/// Functions for EB-Block part
		//***********************************************************
		
		//*BEGINNFUNCEB*

        public enum HartMasterModeSelection
        {
            Primary = 0x01,
            Secondary = 0x00
        }

        public enum InputEbSelection
        {
            Percent = 0x02,
            LinPercent = 0x01,
            Physical = 0x03,
            Scaled = 0x04
        }

        #region Text-Functions

        /// <summary>
        /// Maps a value selection from 0 to 7 to the text id of its name and returns that id as a
        /// string, not the resolved text. Any other selection gives an empty string.
        /// </summary>
        [DtmFunction("Name der auswählbaren Messgrößen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string EbValueTextId(int ebValueSel)
        {
            string enumText = "";
            switch (ebValueSel)
            {
                case 0: enumText = "3804"; break;   //Distance
                case 1: enumText = "9"; break;      //Zero min
                case 2: enumText = "11"; break;     //Zero max
                case 3: enumText = "10"; break;     //Amplitude
                case 4: enumText = "6113"; break;   //Noise
                case 5: enumText = "6114"; break;   //Sig.-Qual.
                case 6: enumText = "6115"; break;   //Dos1
                case 7: enumText = "6112"; break;   //Dos2
            }
            return enumText;
        }

        #endregion

        #region Units and output functions

        /// <summary>
        /// Picks the unit variable name from the block number in bands of fifteen: 1 to 15 gives
        /// EbUnitSel_0, 16 to 30 gives EbUnitSel_1, and so on up to 106 to 120 for EbUnitSel_7. For
        /// example, ebStartNo 47 lies in 46..60 and gives EbUnitSel_3. Numbers of 0 or below, or
        /// above 120, give an empty string.
        /// </summary>
        [DtmFunction("Parametername der Eb-Einheit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetEbUnitName(int ebStartNo)
        {
            int ebNo = ebStartNo;
            string result = "";
            // Each band has an open lower bound and a closed upper bound, so 15 still belongs to
            // the first band and 16 to the second.
            if ((0 < ebNo) && (ebNo <= 15))
                result = "EbUnitSel_0";
            if ((15 < ebNo) && (ebNo <= 30))
                result = "EbUnitSel_1";
            if ((30 < ebNo) && (ebNo <= 45))
                result = "EbUnitSel_2";
            if ((45 < ebNo) && (ebNo <= 60))
                result = "EbUnitSel_3";
            // The bands below 61 are tested by separate ifs and the upper four by an else chain.
            // The bands do not overlap, so at most one test can match and the result is the same
            // either way.
            if ((60 < ebNo) && (ebNo <= 75))
                result = "EbUnitSel_4";
            else
                if ((75 < ebNo) && (ebNo <= 90))
                    result = "EbUnitSel_5";
                else
                    if ((90 < ebNo) && (ebNo <= 105))
                        result = "EbUnitSel_6";
                    else
                        if ((105 < ebNo) && (ebNo <= 120))
                            result = "EbUnitSel_7";
            return result;
        }

        /// <summary>
        /// Gives a HART variable name only for the upper four bands of fifteen: 61..75 Sv, 76..90
        /// Tv, 91..105 Qv and 106..120 Pv. Numbers from 1 to 60, and all numbers outside 1..120,
        /// return an empty string.
        /// </summary>
        [DtmFunction("Name des HART-Messwertes")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetHartMeasuredValueType(int ebStartNo)
        {
            int ebNo = ebStartNo;
            string result = "";
            if ((60 < ebNo) && (ebNo <= 75))
                result = "Sv";                 
            else
                if ((75 < ebNo) && (ebNo <= 90))
                    result = "Tv";
                else
                    if ((90 < ebNo) && (ebNo <= 105))
                        result = "Qv";
                    else
                        if ((105 < ebNo) && (ebNo <= 120))
                            result = "Pv";
            return result;
        }

        /// <summary>
        /// Finds the first value slot 0..7 of point mstNo whose EbValueSel is not 255. Its block
        /// number, slot * 15 + mstNo, is stored in FbSourceBlock of FB block mstNo. Example: mstNo
        /// 2, with slot 0 at 255 and slot 1 set, gives 1 * 15 + 2 = 17.
        /// </summary>
        [DtmFunction("richtige EB-Nummer ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void GetFbSourceBlock(DtmMethodArgument arg, int mstNo)
        {
            // Zero means nothing has been found yet; if all eight slots hold 255, the value 0 is
            // written.
            int ebSelected = 0;
            // richtige EB-Nummer ermitteln
            for (int ebCount = 0; ebCount <= 7; ebCount++)
            {
                // The non-short-circuit & fetches all eight variables even after a match. The
                // ebSelected == 0 test keeps the first match as long as that block number is
                // nonzero.
                if ((arg.Variables.GetVariable("EbValueSel_" + ebCount.ToString(), "EB", mstNo).ValueInt != 255) & (ebSelected == 0))
                {
                    //FB-Block einstellen
                    ebSelected = ebCount * 15 + mstNo;
                }
            }
            arg.Variables.GetVariable("FbSourceBlock", "FB", mstNo).ValueInt = ebSelected;
            // Flags FbSourceBlock as changed offline, after its new value has been written.
            arg.Variables.GetVariable("FbSourceBlock", "FB", mstNo).SetOfflineChanged();
        }

        /// <summary>
        /// Returns the unit code held in the EbUnitSel_n variable that belongs to output value kind
        /// valueId in EB block ebNo. Distance, Awv and Range share EbUnitSel_0; Dos1 (12), for
        /// example, reads EbUnitSel_4.
        /// </summary>
        public override int GetUnitForOutValue(int valueId, int ebNo, InstanceVariables variables)
        {
            int result = 0;
            // EbUnitSel_0 is the default, so value ids without a case, such as 4 or 8, also read
            // the first unit variable.
            InstanceVariable variable = variables.GetVariable("EbUnitSel_0", "EB", ebNo);
            switch (valueId)
            {
                case (int)OutputEbSelection.Distance:
                case (int)OutputEbSelection.Awv:
                case (int)OutputEbSelection.Range:
                    variable = variables.GetVariable("EbUnitSel_0", "EB", ebNo);
                    break;
                case (int)OutputEbSelection.ZeroMin:                    
                    variable = variables.GetVariable("EbUnitSel_1", "EB", ebNo);
                    break;
                case (int)OutputEbSelection.Amplitude:                    
                    variable = variables.GetVariable("EbUnitSel_2", "EB", ebNo);
                    break;
                case (int)OutputEbSelection.RelativeAmplitude:                    
                    variable = variables.GetVariable("EbUnitSel_3", "EB", ebNo);
                    break;
                case (int)OutputEbSelection.SignalToNoise:                    
                    variable = variables.GetVariable("EbUnitSel_7", "EB", ebNo);
                    break;
                case (int)OutputEbSelection.Dos1:
                    variable = variables.GetVariable("EbUnitSel_4", "EB", ebNo);
                    break;
                case (int)OutputEbSelection.Dos2:
                    variable = variables.GetVariable("EbUnitSel_5", "EB", ebNo);
                    break;
                case (int)OutputEbSelection.Amplitude2:
                    variable = variables.GetVariable("EbUnitSel_6", "EB", ebNo);
                    break;
            }
            // A missing variable yields unit code 0 instead of an exception.
            if (variable != null)
                result = variable.ValueInt;
            return result;
        }

        #endregion

        #region Hotfix

        /// <summary>
        /// Always reports that no automatic upload is needed; the context, the variables and the
        /// dynamic data are not inspected.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ChangeCounterEb")]
        [UsedFunctions("")]
        public override bool CheckAutomaticUploadRequired(DtmContext context, InstanceVariables variables, XmlElement dyndata)
        {
            // kurzfristiger Hotfix
            return false;
        } 

        #endregion

        #region docu functions

        /// <summary>
        /// Empty override: no preparation is done before printing, whatever the child list holds.
        /// </summary>
        public override void PrintPreparation(DtmMethodArgument arg, string sChildList)
        {
        }

        /// <summary>
        /// Stores the message text unchanged in GPSPosition, with no parsing or checks, and always
        /// reports success.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("GPSPosition")]
        [UsedFunctions("")]
        public bool SaveGpsPosition(DtmMethodArgument arg, string messageData)
        {
            arg.Variables.GetVariable("GPSPosition").ValueStr = messageData;
            return true;
        }

        /// <summary>
        /// Stores a PIN mode in LockAdjustEnabled and a change counter in ChangeCounterSb as
        /// strings, each only when given, and always returns true.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("LockAdjustEnabled")]
        [UsedFunctions("")]
        public bool SaveLockAdjustEnabled(DtmMethodArgument arg, string pwPinMode, string changeCounterSb)
        {
            // An empty string means "not given", so a caller can update one of the two variables
            // while the other keeps its value.
            if (pwPinMode != "")
                arg.Variables.GetVariable("LockAdjustEnabled").ValueStr = pwPinMode;
            if (changeCounterSb != "")
                arg.Variables.GetVariable("ChangeCounterSb").ValueStr = changeCounterSb;
            return true;
        }           
        #endregion

        #region EventHistory

        /// <summary>
        /// Builds the event grid from the stored EventHistory. Only parameter-change events become
        /// rows, other event kinds are skipped, and the rows are ordered newest first by EventDate.
        /// </summary>
        [DtmFunction("Tabellen-Daten für Event-Liste")]
        [UsedVariables("EventHistory")]
        [UsedFunctions("")]
        public ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableValues GetErrorOverviewTableGridValues(DtmMethodArgument arg)
        {
            // Label and value texts come from the function set registered for the context
            // namespace, cast to this class, so those lookups run on that instance rather than on
            // this one.
            Plicsmobile2Functions functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;
            // The unit table, labels, enum lists and cached transactions are fetched once and
            // passed to every row's label and value lookups.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            DeviceDescription.EventHistory eventByteList = new DeviceDescription.EventHistory();
            // The whole history is rebuilt from its serialized string on every call; nothing is
            // kept between calls.
            eventByteList.Deserialize(arg.Variables.GetVariable("EventHistory").ValueStr);
            DeviceDescription.EventListLabels eventLabels = arg.Context.EventListLabels.GetData() as DeviceDescription.EventListLabels;
            SelectionLists enumsList = arg.Context.EventListEnums.GetData() as SelectionLists;
            DeviceDescription.Transactions cachedValues = arg.Context.TransactionsList.GetData() as DeviceDescription.Transactions;
            // The seven columns are: icon path, local time, changed by, parameter label, new
            // value, old value and Vvo2Index.
            int tableTextCols = 7;
            int itemCount = 0;
            //Generic list to sort events-
            List<KeyValuePair<Int64, string[]>> sortList = new List<KeyValuePair<Int64, string[]>>();

            for (int i = 0; i < eventByteList.Count; i++)
            {
                if (eventByteList[i] is DeviceDescription.EventHistoryParameterItem)
                {
                    DeviceDescription.EventHistoryParameterItem eventParameter = eventByteList[i] as DeviceDescription.EventHistoryParameterItem;

                    string[] rowText = new string[tableTextCols];
                    rowText[0] = System.IO.Path.Combine("misc", "stift-klein.bmp");
                    // EventDateTime is converted to local time and formatted with the current
                    // culture's default date and time pattern.
                    rowText[1] = eventParameter.EventDateTime.ToLocalTime().ToString();
                    rowText[2] = eventParameter.EventItemChangedBy(arg);
                    rowText[3] = functions.GetEventListParameterLabel(arg, eventParameter.Index, eventParameter.Vvo2Index, cachedValues, eventLabels);
                    rowText[4] = functions.GetEventListParameterValue(arg, eventParameter, cachedValues, eventLabels, enumsList, unitList);
                    rowText[5] = functions.GetEventListParameterOldValue(arg, eventParameter, cachedValues, eventLabels, enumsList, unitList);
                    rowText[6] = eventParameter.Vvo2Index;

                    // The raw EventDate is the sort key, so rows are ordered by that number and
                    // not by the formatted text.
                    sortList.Add(new KeyValuePair<Int64, string[]>(eventParameter.EventDate, rowText));
                    itemCount++;
                }
            }

            // Liste sortieren. 
            sortList.Sort(delegate(KeyValuePair<Int64, string[]> x, KeyValuePair<Int64, string[]> y)
            {
                // Sort items to descending order of Date
                int result = x.Key.CompareTo(y.Key);
                // Inverts CompareTo to sort in descending order. For keys 100 and 200, CompareTo
                // gives -1, the delegate returns 1, and 200 lands before 100. List.Sort is not
                // stable, so events with equal dates may come out in any order.
                if (result == 0)
                    return 0;
                else
                    return (result == 1) ? -1 : 1;
            });

            // itemCount now serves as the row index for the copy below, so it is reset to zero
            // here.
            itemCount = 0;
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableValues result1;

            // The grid is sized to exactly the number of collected rows, so every row index
            // written below exists; with no parameter events the grid has zero rows.
            result1 = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableValues(tableTextCols, sortList.Count);

            result1.AllowSort = true;
            foreach (KeyValuePair<Int64, string[]> sortItem in sortList)
            {
                // Jetzt die berechneten Werte in das TableValues-Objects schreiben

                result1.TableCols[0].TableRows[itemCount] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell()
                {
                    Text = sortItem.Value[0]
                };
                result1.TableCols[1].TableRows[itemCount] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell()
                {
                    Text = sortItem.Value[1],
                };
                result1.TableCols[2].TableRows[itemCount] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell()
                {
                    Text = sortItem.Value[2]
                };
                result1.TableCols[3].TableRows[itemCount] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell()
                {
                    Text = sortItem.Value[3]
                };
                result1.TableCols[4].TableRows[itemCount] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell()
                {
                    Text = sortItem.Value[4]
                };                
                result1.TableCols[5].TableRows[itemCount] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell()
                {
                    Text = sortItem.Value[5]
                };                
                result1.TableCols[6].TableRows[itemCount] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell()
                {
                    Text = sortItem.Value[6]
                };
                itemCount++;
            }

            return result1;
        }

        /// <summary>
        /// Tells whether the device holds a parameter change newer than any stored in the history.
        /// It takes the highest EventId among parameter events and compares
        /// ParamModifStorageStatus_CurrentParameterModificationId against it. Example: stored ids 4
        /// and 7 with a device id of 9 give true; a device id of 7 gives false.
        /// </summary>
        public bool ErrorOverviewTableNewValuesAvailable(DtmMethodArgument arg)
        {
            // Starts at -1 so that, with no parameter events, any device id of 0 or more counts as
            // new.
            Int64 parameterModifId = -1;
            DeviceDescription.EventHistory eventByteList = new DeviceDescription.EventHistory();
            eventByteList.Deserialize(arg.Variables.GetVariable("EventHistory").ValueStr);

            // prüfen ob in der Event-Liste ParameterEvents vorhanden sind. Dann abfragen ob der Errorstatus verändert wurde.
            for (int i = 0; i < eventByteList.Count; i++)
            {
                if (eventByteList[i] is DeviceDescription.EventHistoryParameterItem)
                {
                    DeviceDescription.EventHistoryParameterItem eventParameter = eventByteList[i] as DeviceDescription.EventHistoryParameterItem;
                    if (eventParameter != null)
                    {
                        if (eventParameter.EventId > parameterModifId)
                        {
                            parameterModifId = eventParameter.EventId;
                        }
                    }
                }
            }

            // The test is strictly greater: an equal id means the history already holds the latest
            // change.
            if ((arg.Variables.GetVariable("ParamModifStorageStatus_CurrentParameterModificationId").ValueInt > parameterModifId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only while online and when new values exist; like its counterpart, it deserializes
        /// the history again on each call.
        /// </summary>
        public bool ErrorOverviewTableNewValuesVisible(DtmMethodArgument arg)
        {
            return (IsOnline(arg) && (ErrorOverviewTableNewValuesAvailable(arg) == true));
        }

        /// <summary>
        /// Complements the previous check: while online exactly one of the two is true, and offline
        /// neither is.
        /// </summary>
        public bool ErrorOverviewTableNoNewValuesVisible(DtmMethodArgument arg)
        {
            return (IsOnline(arg) && (ErrorOverviewTableNewValuesAvailable(arg) == false));
        }

        #endregion

        //*ENDFUNC*
		//***********************************************************
		// Plicsmobile2-spezifischer Code (generiert aus Devicefunctions.cs)
		//***********************************************************

		//*BEGINNCODE*


		//*ENDCODE*
		//***********************************************************
		/// Functions for MST/AL-Block part
		//***********************************************************
		
		//*BEGINNFUNCPROFESS*


		//*ENDFUNCPROFESS*

    }
}
