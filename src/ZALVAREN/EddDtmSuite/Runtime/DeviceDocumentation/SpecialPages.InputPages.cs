/*
 * Builds the input-related special pages of the device documentation by reading device variables
 * through devData and VariablesAccess, labelling them with dictionary texts and unit strings, and
 * appending Parameter rows (some holding a Table of Column elements) under the caller's
 * parentElement. Most page methods stand alone. InputXRayAlarm, InputStandardize and
 * InputVaporComp finish by handing the chosen child inputs to InputChildList. DisplayAreasSettings
 * only picks one of three display-page builders by device type. Every page method except
 * DisplayAreasSettings catches its own exceptions, so a failing page leaves parentElement holding
 * only what was added before the failure.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
	public partial class SpecialPages
	{
        //-------------------------------------------------------------------------------------------------------------------------
        // xray adjust

        private void AdjPointXRay(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // Any exception here, such as a missing variable or a failed cast, ends the page
            // without a report, but the parameters already appended to parentElement stay there.
            try
            {

                DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
                // The functions object is looked up from the namespace carried by the context in
                // args and cast to ProTracFunctions; a failed cast lands in the empty catch before
                // any row is written.
                ProTracFunctions pro = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(args.Context.FunctionNameSpace);
                ProTracFunctions.Applications app = (ProTracFunctions.Applications)VariablesAccess.GetIntValue("ApplicationTypeSel");
                // The count unit string built here is appended to every count-rate row below.
                string sCU = DtmMethodsBase.UnitString("240", "VVO2");
                // Both switching points are the minimum count rate plus a sigma multiple of its
                // square root: with a level of 100, a max sigma of 3 and a min sigma of 2,
                // sqrt(100) is 10, giving 130 for the unsafe point and 120 for the safe one.
                double dUnsafeLevel = VariablesAccess.GetDblValue("XRayAdjustCountRateMin");
                double dUnsafeCoeff = (System.Math.Sqrt(dUnsafeLevel) * VariablesAccess.GetDblValue("XRaySigmaCoeffMax")) + dUnsafeLevel;
                double dSafeCoeff = (System.Math.Sqrt(dUnsafeLevel) * VariablesAccess.GetDblValue("XRaySigmaCoeffMin")) + dUnsafeLevel;
                // These defaults apply to every XRayAdjustMode other than 0. They show the safe
                // label and the maximum count-rate variable unchanged.
                string sAdjustType = dictionary.Text("7805"); // Safe
                string sCountType = "XRayAdjustCountRateMax";
                int iCountRate = VariablesAccess.GetIntValue(sCountType);
                // Mode 0 switches to the unsafe label and to the minimum count-rate variable shown
                // ten times larger, e.g. a stored 50 is shown as 500. sCountType also changes, so
                // the sync and visibility flags of the CountsMax row follow the minimum variable.
                if (devData.GetVariable("XRayAdjustMode").ValueInt == 0)
                {
                    sAdjustType = dictionary.Text("7804"); // Unsafe
                    sCountType = "XRayAdjustCountRateMin";
                    iCountRate = 10 * VariablesAccess.GetIntValue(sCountType);
                }

                AddParameter("BackgroundCountsMin", dictionary.Text("editorA_sId_198") /*Background Chanel (0...80 / 32768)*/, VariablesAccess.GetIntValue("XRayAdjustCountRateMin").ToString() + " " + sCU, VariablesAccess.IsSyncronized("XRayAdjustCountRateMin"), VariablesAccess.IsVisible("XRayAdjustCountRateMin"), parentElement);
                // Label rows carry a single-space value and are always flagged as synchronized and
                // visible.
                AddParameter("XRayCoeffLabel", dictionary.Text("editorA_sId_412")/*Maximum und Minimum Level*/, " ", true, true, parentElement);
                string sCoeffMax = VariablesAccess.GetIntValue("XRaySigmaCoeffMax").ToString() + " Sigma";
                // The row text joins the sigma value, fixed space padding, the dictionary text and
                // the computed switching point rounded to a whole number by the "0" format. Max
                // sigma pairs with dUnsafeCoeff and min sigma with dSafeCoeff.
                sCoeffMax = sCoeffMax + "                  " + dictionary.Text("6098") /*(min)*/ + "      " + dUnsafeCoeff.ToString("0") + " " + sCU;
                AddParameter("XRayCoeffMax", dictionary.Text("editorA_sId_152")/*Unsafe switching point xxx Sigma*/, sCoeffMax, VariablesAccess.IsSyncronized("XRaySigmaCoeffMax"), VariablesAccess.IsVisible("XRaySigmaCoeffMax"), parentElement);
                string sCoeffMin = VariablesAccess.GetIntValue("XRaySigmaCoeffMin").ToString() + " Sigma";
                sCoeffMin = sCoeffMin + "                  " + dictionary.Text("6098") /*(min)*/ + "      " + dSafeCoeff.ToString("0") + " " + sCU;
                AddParameter("XRayCoeffMin", dictionary.Text("editorA_sId_153")/*Safe switching point xxx Sigma*/, sCoeffMin, VariablesAccess.IsSyncronized("XRaySigmaCoeffMin"), VariablesAccess.IsVisible("XRaySigmaCoeffMin"), parentElement);

                AddParameter("LabelOutput", dictionary.Text("editorA_sId_507")/*Output current trigger XRay adjust*/, " ", true, true, parentElement);
                // The value is the label chosen from XRayAdjustMode above, while the sync and
                // visibility flags are read from PointLevelAdjustMode.
                AddParameter("TypeList", dictionary.Text("editorA_sId_440")/*Type of adjustment*/, sAdjustType, VariablesAccess.IsSyncronized("PointLevelAdjustMode"), VariablesAccess.IsVisible("PointLevelAdjustMode"), parentElement);
                // This row uses the literal suffix " unit" rather than sCU, and appends a
                // parenthesised dictionary text after the padding.
                string sMinCount = VariablesAccess.GetIntValue("XRayAdjustCountRateMin").ToString() + " unit";
                sMinCount = sMinCount + "                  (" + dictionary.Text("editorA_sId_504") + ")";
                AddParameter("CountsMin", dictionary.Text("editorA_sId_505")/*Signal at lower current point 4 / 4,8 mA*/, sMinCount, VariablesAccess.IsSyncronized("XRayAdjustCountRateMin"), VariablesAccess.IsVisible("XRayAdjustCountRateMin"), parentElement);
                // Both the value and the flags switch with the adjust mode, through iCountRate and
                // sCountType.
                AddParameter("CountsMax", dictionary.Text("editorA_sId_506")/*Signal at upper current point 20 / 20,5 mA*/, iCountRate.ToString() + " " + sCU, VariablesAccess.IsSyncronized(sCountType), VariablesAccess.IsVisible(sCountType), parentElement);
            }
            catch
            { }
        }
        //-------------------------------------------------------------------------------------------------------------------------
        // temp compensation

        private void TempComp(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // The catch only copies the message into a local, so failures here are silent.
            try
            {
                DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                ProTracFunctions pro = new ProTracFunctions();
                // One UnitList resolves both the temperature unit code and the density adjustment
                // unit code into display strings.
                UnitList cUnits = new UnitList(2);

                string sTempUnit = cUnits.Unit(devData.GetVariable("TempCompUnit").ValueInt);
                string sDensUnit = cUnits.Unit(pro.GetAdjustmentUnit(args));

                // The reference temperature row is added straight to parentElement, before the
                // table is built, so it survives a later failure.
                AddParameter("RefTemp", dictionary.Text("7686"), VariablesAccess.GetValue("TempCompTempRef") + " " + sTempUnit, VariablesAccess.IsSyncronized("TempCompTempRef"), VariablesAccess.IsVisible("TempCompTempRef"), parentElement);

                bool bIsApi = false;
                // An API density adjustment unit switches the whole table to the API point count,
                // the API arrays and API-specific headers.
                if (devData.GetVariable("DensityAdjustUnit").ValueInt == (int)DensityAdjustUnit.API)
                {
                    bIsApi = true;
                }
                InstanceVariableArray iaTemp = null;
                InstanceVariableArray iaDens = null;
                int iCount = 0;
                string sTableTemp;
                string sTableDens;
                if (bIsApi)
                {
                    // In API mode the first column header is the density unit alone and the second
                    // is a dictionary text followed by " /°F". The column names stay Temp and
                    // Density either way.
                    sTableTemp = sDensUnit;
                    sTableDens = dictionary.Text("7871") + " /°F";

                    iCount = devData.GetVariable("TempCompApiPoints").ValueInt;
                    // The `as` casts yield null for a non-array variable. The first row access
                    // then throws inside the per-row catch, so every row is skipped and the
                    // columns stay empty.
                    iaTemp = devData.GetVariable("TempCompApiDensity") as InstanceVariableArray;
                    iaDens = devData.GetVariable("TempCompApiCoeff") as InstanceVariableArray;
                }
                else
                {
                    // Outside API mode each header is a dictionary text with its unit in
                    // parentheses.
                    sTableTemp = dictionary.Text("19") + " (" + sTempUnit + ")";
                    sTableDens = dictionary.Text("2914") + " (" + sDensUnit + ")";

                    iCount = devData.GetVariable("TempCompPoints").ValueInt;
                    iaTemp = devData.GetVariable("TempCompTemp") as InstanceVariableArray;
                    iaDens = devData.GetVariable("TempCompDensity") as InstanceVariableArray;
                }

                // The element tree is Parameter > Table > two Columns, and each column holds one
                // child parameter per table row.
                SXmlElement parameter = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "TempComp", parameter);
                if (bIsApi)
                    Documentation.AddAttribute("Text", dictionary.Text("editorA_sId_848"), parameter);
                else
                    Documentation.AddAttribute("Text", dictionary.Text("editorA_sId_338"), parameter);

                SXmlElement table = new SXmlElement("Table");
                Documentation.AddAttribute("Name", "TempCompTab", table);
                Documentation.AddAttribute("Visible", true.ToString(), table);

                SXmlElement column = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Temp", column);
                Documentation.AddAttribute("Text", sTableTemp, column);
                SXmlElement column2 = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Density", column2);
                Documentation.AddAttribute("Text", sTableDens, column2);

                // The row count comes from the points variable, not from the array length. A zero
                // or negative count gives empty columns, and an index past the array end only
                // drops that row.
                for (int i = 0; i < iCount; i++)
                {
                    try
                    {
                        // Both values are read before either is added, so a failed read drops the
                        // whole row and keeps the two columns aligned.
                        string sTemp = iaTemp.Variables[i].ValueStr;
                        string sDens = iaDens.Variables[i].ValueStr;
                        // Entry names are 1-based, "Temp_n" and "Densityn" as written, and each
                        // entry's label is its row number.
                        AddParameter("Temp_" + (i + 1).ToString(), (i + 1).ToString(), sTemp, column);
                        AddParameter("Density" + (i + 1).ToString(), (i + 1).ToString(), sDens, column2);
                    }
                    catch
                    { }
                }

                // The tree is attached to parentElement only at the end, so an exception before
                // this point adds nothing but the reference temperature row.
                table.AddElement(column);
                table.AddElement(column2);
                parameter.AddElement(table);
                parentElement.AddElement(parameter);
            }
            catch (Exception ex)
            {
                string sEx = ex.Message;
            }
        }

        //-------------------------------------------------------------------------------------------------------------------------
        // Input Communication Member List
        private void InputCommMember(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList)
        {
            try
            {
                ProTracFunctions pro = new ProTracFunctions();
                // iMax is inclusive in the loops below, so addresses 0 through 99, 100 bits in
                // all, are checked.
                int iMax = 99;

                SXmlElement newParam = new SXmlElement("Parameter");
                SXmlElement tableElem = new SXmlElement("Table");
                Documentation.AddAttribute("Name", "InputCommMemberTab", tableElem);
                Documentation.AddAttribute("Visible", true.ToString(), tableElem);

                // The columns are created as Adr, Tag, Name, Snr, and they are appended to the
                // table in that same order further down despite the variable numbering.
                SXmlElement tableColumn = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Adr", tableColumn);
                Documentation.AddAttribute("Text", dictionary.Text("40") /*Address*/, tableColumn);
                SXmlElement tableColumn4 = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Tag", tableColumn4);
                Documentation.AddAttribute("Text", dictionary.Text("6052") /*Tag*/, tableColumn4);
                SXmlElement tableColumn2 = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Name", tableColumn2);
                Documentation.AddAttribute("Text", dictionary.Text("31360") /*Device Name*/, tableColumn2);
                SXmlElement tableColumn3 = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Snr", tableColumn3);
                Documentation.AddAttribute("Text", dictionary.Text("1099") /*Serialnumber*/, tableColumn3);

                // When the device holds a ChildDeviceList variable, its value replaces the
                // sChildList argument. Otherwise the argument is used as passed.
                if (devData.GetVariable("ChildDeviceList") != null)
                    sChildList = devData.GetVariable("ChildDeviceList").ValueStr;
                // A null or empty list leads to the branch that still lists every member address,
                // with "-" placeholders.
                if ((sChildList != null) && (sChildList != ""))
                {
                    XmlDocument doc = new XmlDocument();
                    // With a null XmlResolver, LoadXml does not fetch external DTDs or entities
                    // referenced by the child list.
                    doc.XmlResolver = null;
                    try
                    {
                        // Malformed XML is written to the debug output under the DTM system tag.
                        // The method then returns before the table is attached, so this page adds
                        // nothing.
                        doc.LoadXml(sChildList);
                    }
                    catch (Exception ex)
                    {
                        Debug.Write("Error in ChildList:" + ex.Message + "\n" + sChildList, context.DtmSystemTag);
                        return;
                    }

                    for (int i = 0; i <= iMax; i++)
                    {
                        // The CyclicCommMaster bit mask is parsed again on each iteration, and a
                        // set bit i marks bus address i as a cyclic communication member.
                        ByteArray ba = new ByteArray(devData.GetVariable("CyclicCommMaster").ValueStr);
                        if (ba.GetBit(i))
                        {
                            // Only members whose address has a matching child element get tag,
                            // name and serial number; the rest get "-" placeholders. GetAttribute
                            // returns an empty string for a missing attribute.
                            XmlElement child = ProTracFunctions.GetChildForAddress(i, doc);
                            if (child != null)
                            {
                                // Entry names and labels use the bus address, e.g. "Adr7", so they
                                // can skip numbers.
                                AddParameter("Adr" + i.ToString(), i.ToString(), i.ToString(), tableColumn);
                                AddParameter("Tag" + i.ToString(), i.ToString(), child.GetAttribute("tag"), tableColumn4);
                                AddParameter("Name" + i.ToString(), i.ToString(), child.GetAttribute("name"), tableColumn2);
                                AddParameter("Snr" + i.ToString(), i.ToString(), child.GetAttribute("snr"), tableColumn3);
                            }
                            else
                            {
                                AddParameter("Adr" + i.ToString(), i.ToString(), i.ToString(), tableColumn);
                                AddParameter("Tag" + i.ToString(), i.ToString(), "-", tableColumn4);
                                AddParameter("Name" + i.ToString(), i.ToString(), "-", tableColumn2);
                                AddParameter("Snr" + i.ToString(), i.ToString(), "-", tableColumn3);
                            }
                        }
                    }
                }
                else
                {
                    // Without a child list, each set bit still produces a row with placeholder
                    // values.
                    for (int i = 0; i <= iMax; i++)
                    {
                        ByteArray ba = new ByteArray(devData.GetVariable("CyclicCommMaster").ValueStr);
                        if (ba.GetBit(i))
                        {
                            AddParameter("Adr" + i.ToString(), i.ToString(), i.ToString(), tableColumn);
                            AddParameter("Tag" + i.ToString(), i.ToString(), "-", tableColumn4);
                            AddParameter("Name" + i.ToString(), i.ToString(), "-", tableColumn2);
                            AddParameter("Snr" + i.ToString(), i.ToString(), "-", tableColumn3);
                        }
                    }
                }
                tableElem.AddElement(tableColumn);
                tableElem.AddElement(tableColumn4);
                tableElem.AddElement(tableColumn2);
                tableElem.AddElement(tableColumn3);
                newParam.AddElement(tableElem);

                parentElement.AddElement(newParam);
            }
            catch (Exception ex)
            {
                string sEx = ex.Message;
            }
        }
        
        //-------------------------------------------------------------------------------------------------------------------------
        // Input Summation Member List

        private void InputSummation(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList)
        {
            try
            {
                ProTracFunctions.Applications inputApp;
                ProTracFunctions pro = new ProTracFunctions();
                // Only the InputNormCompensation page uses the norm compensation list. Every other
                // page name falls through to the device-class choice.
                if (sPageName == "InputNormCompensation")
                {
                    inputApp = ProTracFunctions.Applications.normCompensation;
                }
                else
                {
                    // Outside vapor-free norm compensation, the device class decides between the
                    // weighScaleSumSlave and summationSlave input lists.
                    if (pro.GetDeviceClass(context.DeviceTypeId) == ProTracFunctions.ProtracDeviceClass.weigh)
                        inputApp = ProTracFunctions.Applications.weighScaleSumSlave;
                    else
                        inputApp = ProTracFunctions.Applications.summationSlave;
                }

                // The list variable name and the slave count both depend on inputApp. Unlike
                // InputCommMember, the loop below stops before iMax.
                string sListName = pro.GetInputListName(inputApp);
                int iMax = pro.GetSlaveInputCount(inputApp, devData);

                SXmlElement newParam = new SXmlElement("Parameter");
                SXmlElement tableElem = new SXmlElement("Table");
                Documentation.AddAttribute("Name", "InputSummationTab", tableElem);
                Documentation.AddAttribute("Visible", true.ToString(), tableElem);

                SXmlElement tableColumn = new SXmlElement("Column");
                // The address column and its entries are keyed "Ard" here, so page layouts
                // matching these names must use that spelling.
                Documentation.AddAttribute("Name", "Ard", tableColumn);
                Documentation.AddAttribute("Text", dictionary.Text("40") /*Address*/, tableColumn);
                SXmlElement tableColumn4 = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Tag", tableColumn4);
                Documentation.AddAttribute("Text", dictionary.Text("6052") /*Tag*/, tableColumn4);
                SXmlElement tableColumn2 = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Name", tableColumn2);
                Documentation.AddAttribute("Text", dictionary.Text("31360") /*Device Name*/, tableColumn2);
                SXmlElement tableColumn3 = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Snr", tableColumn3);
                Documentation.AddAttribute("Text", dictionary.Text("1099") /*Serialnumber*/, tableColumn3);

                // Unlike InputCommMember, only the argument is consulted. An empty list leaves a
                // table with headers but no rows.
                if ((sChildList != null) && (sChildList != ""))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    try
                    {
                        doc.LoadXml(sChildList);
                    }
                    catch (Exception ex)
                    {
                        // Malformed XML is logged the same way as in InputCommMember and returns
                        // without attaching the table.
                        Debug.Write("Error in ChildList:" + ex.Message + "\n" + sChildList, context.DtmSystemTag);
                        return;
                    }

                    for (int i = 0; i < iMax; i++)
                    {
                        InstanceVariable var;
                        // Element i of the input list is fetched by index. A null result skips
                        // that index, leaving a gap in the entry names.
                        var = devData.GetVariable(sListName, "", 0, i);
                        if (var != null)
                        {
                            // The element's integer value is the address used for the lookup and
                            // its string is shown in the address column, while the entry names use
                            // the list index i.
                            XmlElement child = ProTracFunctions.GetChildForAddress(var.ValueInt, doc);
                            if (child != null)
                            {
                                AddParameter("Ard" + i.ToString(), i.ToString(), var.ValueStr, tableColumn);
                                AddParameter("Tag" + i.ToString(), i.ToString(), child.GetAttribute("tag"), tableColumn4);
                                AddParameter("Name" + i.ToString(), i.ToString(), child.GetAttribute("name"), tableColumn2);
                                AddParameter("Snr" + i.ToString(), i.ToString(), child.GetAttribute("snr"), tableColumn3);
                            }
                            else
                            {
                                AddParameter("Ard" + i.ToString(), i.ToString(), var.ValueStr, tableColumn);
                                AddParameter("Tag" + i.ToString(), i.ToString(), "-", tableColumn4);
                                AddParameter("Name" + i.ToString(), i.ToString(), "-", tableColumn2);
                                AddParameter("Snr" + i.ToString(), i.ToString(), "-", tableColumn3);
                            }
                        }
                    }
                }
                tableElem.AddElement(tableColumn);
                tableElem.AddElement(tableColumn4);
                tableElem.AddElement(tableColumn2);
                tableElem.AddElement(tableColumn3);
                newParam.AddElement(tableElem);

                parentElement.AddElement(newParam);
            }
            catch (Exception ex)
            {
                string sEx = ex.Message;
            }
        }
        
        //-------------------------------------------------------------------------------------------------------------------------
        // Input X-Ray Alarm

        private void InputXRayAlarm(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList)
        {
            try
            {
                ProTracFunctions pro = new ProTracFunctions();
                DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary, BlockNo);
                string sLabel = pro.InputStandardizeLabel(args);

                string sText = "";
                string sValue = "";
                bool bStatus = true;

                int iAppBlockNo;
                // A digital X-ray input moves every block after the first down by one for the
                // child list, e.g. BlockNo 2 uses block 1; block 0 is never changed.
                if ((devData.GetVariable("InpXRayDig").ValueInt == (int)DigitalInput.Digital) && (BlockNo > 0))
                    iAppBlockNo = BlockNo - 1;
	            else
                    iAppBlockNo = BlockNo;

                // The input row shows the default dictionary text unless the digital case below
                // applies.
                sText = dictionary.Text("7644");
                sValue = dictionary.Text("editorA_sId_444");
                int iDigInput = 0;
                // Only block 0 can show the digital input. That needs the X-ray digital input to
                // be free according to IsDigitalInputFree and InpXRayDig set to Digital, and it
                // also suppresses the child list.
                if (BlockNo == 0)
                {
                    if (new ProTracFunctions().IsDigitalInputFree(ProTracFunctions.enDigInput.inpDigXRay, args))
                    {
                        if (devData.GetVariable("InpXRayDig").ValueInt == (int)DigitalInput.Digital)
                        {
                            sValue = dictionary.Text("7662");		// Digital
                            iDigInput = 1;
                        }
                    }
                }
                // The row is flagged as synchronized only when InpXRayDig is fully loaded.
                bStatus = (devData.GetVariable("InpXRayDig").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded);

                AddParameter("Input", sText, sValue, bStatus, true, parentElement);

                // In every non-digital case the chosen inputs are listed for the xRayAlarm
                // application, using the adjusted block number.
                if (iDigInput == 0)
                {
            	    //Add List of Chosen/OptionalInputs at this point            
                    InputChildList(parentElement,sChildList,iAppBlockNo,ProTracFunctions.Applications.xRayAlarm);
                }
            }
            catch (Exception ex)
            {
                string sEx = ex.Message;
            }
        }
        //-------------------------------------------------------------------------------------------------------------------------
        // Input Standardize

        private void InputStandardize(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList)
        {
            try
            {
                ProTracFunctions pro = new ProTracFunctions();
                DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary, BlockNo);
                string sLabel = pro.InputStandardizeLabel(args);

                string sText = "";
                string sValue = "";
                string sValUnit = "";
                string sStdVal = "";
                string sStdTrigger = "";
                bool bStatus = true;
                bool bStdStatus = true;
                bool bConfigurable = true;

                string sText2 = "";
                string sValue2 = "";

                int iAppBlockNo;
                // This is the same block shift as the X-ray page: a digital autostandardize input
                // maps blocks above 0 to the previous block for value lookup and the child list.
                if ((devData.GetVariable("InpAutostandardizeDig").ValueInt == (int)DigitalInput.Digital) && (BlockNo > 0))
                    iAppBlockNo = BlockNo - 1;
	            else
                    iAppBlockNo = BlockNo;

                sText = dictionary.Text("editorA_sId_454");
                UnitList cUnits = new UnitList(2);
                // The correction value is shown in the unit of the process value.
                sValUnit = cUnits.Unit(pro.GetProcessValueUnit(args));

                sText2 = dictionary.Text("7644");
                sValue2 = dictionary.Text("editorA_sId_444");
                sStdTrigger = dictionary.Text("editorA_sId_140331_142351");
                int iDigInput = 0;
                if (BlockNo == 0)
                {
                    if (new ProTracFunctions().IsDigitalInputFree(ProTracFunctions.enDigInput.inpDigAS, args))
                    {
                        if (devData.GetVariable("InpAutostandardizeDig").ValueInt == (int)DigitalInput.Digital)
                        {
                            sValue2 = dictionary.Text("7662");		// Digital
                            iDigInput = 1;
                        }
                    }
                }
                // bStdStatus flags the input-selection row, while bStatus, set below, flags the
                // correction-value row.
                bStdStatus = (devData.GetVariable("InpAutostandardizeDig").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded);
                if (iDigInput != 0)
                {
                    // In the digital case the correction value comes from a single variable rather
                    // than a per-block array.
                    sStdVal = devData.GetVariable("InpAutostandardizeDigVal").ValueStr;
                    bStatus = (devData.GetVariable("InpAutostandardizeDigVal").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded);
                }
                else
                {
                    // The direct cast throws for a non-array variable. Because every row is added
                    // only after these reads, the outer catch then leaves this page empty.
                    InstanceVariableArray arStdVal = (InstanceVariableArray)devData.GetVariable(pro.GetInpAutostandardizeValName(devData));
                    // The item ID is the array's variable name followed by the block number, e.g.
                    // block 1 appends "1".
                    InstanceVariable varStdVal = arStdVal.Variables.GetItemByID(pro.GetInpAutostandardizeValName(devData) + iAppBlockNo.ToString());
                    sStdVal = varStdVal.ValueStr;
                    bStatus = (varStdVal.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded);
                }
                // The trigger row exists only for versions compatible with "H". From "J" on, with
                // an analog input, the trigger is read per block; otherwise the single
                // StandardizationTrigger applies.
                if (pro.IsCompatibleVersion("H", args.Variables))
                {
                    int iTrigger;
                    if (pro.IsCompatibleVersion("J", args.Variables) && devData.GetVariable("InpAutostandardizeDig").ValueInt == (int)DigitalInput.Analog)
                    {
                        iTrigger = devData.GetVariable("InpAutostandardizeTrigger", "", 0, iAppBlockNo).ValueInt;
                        bConfigurable = (devData.GetVariable("InpAutostandardizeTrigger", "", 0, iAppBlockNo).Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded);
                    }
                    else
                    {
                        iTrigger = devData.GetVariable("StandardizationTrigger").ValueInt;
                        bConfigurable = devData.GetVariable("StandardizationTrigger").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }

                    // Any trigger value other than Analog is shown as Digital.
                    if (iTrigger == (int)DigitalInput.Analog)
                        sValue = dictionary.Text("editorA_sId_140331_142420");		// Analog
                    else
                        sValue = dictionary.Text("editorA_sId_140331_142412");		// Digital
                }
                // Rows are written as correction value with unit, optional trigger, input
                // selection, then the child list.
                AddParameter("Correcture", sText, sStdVal + " " + sValUnit, bStatus, true, parentElement);
                
                // The same version check as above gates the row, so the empty default of sValue is
                // never shown.
                if (pro.IsCompatibleVersion("H", args.Variables))
                    AddParameter("stTrigger", sStdTrigger, sValue, bConfigurable, true, parentElement);
                
                AddParameter("Input", sText2, sValue2, bStdStatus, true, parentElement);
                
                if (iDigInput == 0)
                {
                    //Add List of Chosen/OptionalInputs at this point            
                    InputChildList(parentElement, sChildList, iAppBlockNo, ProTracFunctions.Applications.stdSlave);
                }
            }
            catch (Exception ex)
            {
                string sEx = ex.Message;
            }
        }

        //-------------------------------------------------------------------------------------------------------------------------
        // Input Vapor Compensation

        private void InputVaporComp(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList)
        {
            try
            {
                // This page holds only the child input list for vapor compensation, and BlockNo is
                // passed without the digital-input shift used by the other input pages.
                InputChildList(parentElement, sChildList, BlockNo, ProTracFunctions.Applications.vaporCompensation);
            }
            catch (Exception ex)
            {
                string sEx = ex.Message;
            }
        }
        
        /// <summary>
        /// Adds two rows, the reference counts with the count unit and the correction factor as its
        /// raw string. Each row is flagged by the load status of its own variable.
        /// </summary>
        private void VaporComp(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList)
        {
            try
            {
                string sText = dictionary.Text("7657");      // Ref. Counts
                string sValUnit = DtmMethodsBase.UnitString("240", "VVO2");
                string sValue = devData.GetVariable("InpVaporRefCounts").ValueStr;
                bool bStatus = devData.GetVariable("InpVaporRefCounts").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                AddParameter("RefCounts", sText, sValue + " " + sValUnit, bStatus, true, parentElement);

                string sText2 = dictionary.Text("editorA_sId_110824_161648");      // calc. factor
                string sValue2 = devData.GetVariable("VaporCorrectionFactor").ValueStr;
                bool bStatus2 = devData.GetVariable("VaporCorrectionFactor").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                AddParameter("calcFactor", sText2, sValue2, bStatus2, true, parentElement);
            }
            catch (Exception ex)
            {
                string sEx = ex.Message;
            }
        }

        //-------------------------------------------------------------------------------------------------------------------------
        // Source type Isotope

        private void SourceType(string sPageName, SXmlElement parentElement, int BlockNo, string sChildList)
        {
            try
            {
                InstanceVariable igDecayCompensationDate = devData.GetVariable("DecayCompensationDate");
                // The compensation-date row is written only when the device has that variable.
                if (igDecayCompensationDate != null)
                {
                    string sText0 = dictionary.Text("editorB_sId_180725_100701");
                    bool bStatus0 = igDecayCompensationDate.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    // The hex value is decoded into six bytes: a year offset added to 2000, then
                    // month, day, hour, minute and second. A short array or an out-of-range field
                    // throws, and the outer catch then also drops the source type row.
                    byte[] aDateTime = ByteArray.HexToBytes(igDecayCompensationDate.ValueStr);
                    DateTime dtDateTime = new DateTime(2000 + aDateTime[0], aDateTime[1], aDateTime[2], aDateTime[3], aDateTime[4], aDateTime[5]);
                    // The "d" format gives the short date pattern of the current culture.
                    string sValue0 = dtDateTime.ToString("d");
                    AddParameter("DecayCompensationDate", sText0, sValue0, bStatus0, true, parentElement);
                }

                string sText3 = dictionary.Text("7639");
                bool bStatus3 = devData.GetVariable("SourceTypeSel").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                // The source type is formatted through its entry in paramList rather than shown as
                // a raw value.
                string sValue3 = DocumentationUtil.FormattedVariableValue("SourceTypeSel", context, devData, paramList.Items.GetItemByName("SourceTypeSel"), dictionary, -1);
                AddParameter("SourceTypeSel", sText3, sValue3, bStatus3, true, parentElement);
            }
            catch (Exception ex)
            {
                string sEx = ex.Message;
            }
        }

        //-------------------------------------------------------------------------------------------------------------------------
        // Display Settings

        private void DisplayAreasSettings(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // The Puls42 check wins over the Swing check, and only the bar-meter builder also
            // receives BlockNo. No exception handling wraps this dispatch, so an exception from a
            // chosen builder reaches the caller.
            if (P3Functions.IsPuls42(context.DeviceTypeId))
            {
                DisplayAreasSettingsPuls(sPageName, parentElement);   
            }
            else
                if (P3Functions.IsSwing(context.DeviceTypeId))
                {
                    DisplayAreasSettingsSwing(sPageName, parentElement);
                }
                else
                {
                    DisplayAreasSettingsBarMet(sPageName, parentElement, BlockNo);
                }
        }
    }
}
