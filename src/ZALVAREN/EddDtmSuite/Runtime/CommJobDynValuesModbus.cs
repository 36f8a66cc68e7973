/*
 * Reads the dynamic values of a Modbus device and keeps them in an XML document for the caller.
 * doJob is called repeatedly and runs one step of a small state machine each time. The first step
 * builds the XML list through DynValuesModbusList, or refreshes it. The next step queues one
 * upload packet. The step after that polls for the reply and writes the values into the XML. A
 * cancel or pause request ends the job at once and frees the packet. GetSpecificData returns the
 * XML, with its values blanked when communication failed. Device data passed to NewDevData is only
 * merged in at the start of the next cycle.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Windows.Forms;
using System.Xml;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Lesen der Dynamischen Werte fuer Geraetetyp Modbus
    /// </summary>
    public class CommJobDynValuesModbus : CommJob
    {
        /// <summary>
        /// Steps of doJob in the order they run. restart goes back from done to notStarted for the
        /// next cycle.
        /// </summary>
        enum States
        {
            notStarted = 0, standardParameter, waitingStandardParameter, done
        };

        States state = States.notStarted;
        /// <summary>
        /// Status from the last GetCommStatus call. Values above VVOCommState.OK count as an error,
        /// both in the Get methods and in GetSpecificData.
        /// </summary>
        int commStatus;
        /// <summary>
        /// Holds the dynamic values as XML. An empty InnerXml makes the next notStarted step
        /// rebuild the whole list instead of only updating it.
        /// </summary>
        XmlDocument dynVarList;
        XmlDocument dynVarSimuList;
        InstanceVariables dynVars;
        ArrayList items = new ArrayList();
        InstanceVariables devData;
        InstanceVariables newDevData;
        ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList;
        ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList;
        /// <summary>
        /// Packet of the current request. NextCommPacket replaces it for each new request. Cancel
        /// and pause release it and set it to null.
        /// </summary>
        CommPacket comm;
        DtmContext context;
        /// <summary>
        /// Counts full rebuilds of dynVarList. The count is written to the root's build attribute,
        /// so the first build gets "1".
        /// </summary>
        int buildCnt = 0;
        DynValuesModbusList dynValuesModbusList;

        public CommJobDynValuesModbus(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData,
             ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList, 
             DtmContext context, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            // jobType is also passed to ProgressInfo when the job reaches done.
            jobType = CommJob.JobTypes.dynamicValues;

            // The caller's data is merged into a fresh InstanceVariables instead of keeping the
            // caller's reference. Later changes arrive only through NewDevData.
            this.devData = new InstanceVariables(true);
            this.devData.Merge(devData);
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            devDataChanged = false;

            // Starts empty, so the first notStarted step takes the full-build path.
            dynVarList = new XmlDocument();

            UnitList unitList = new UnitList((int)UnitList.Table.ST92);

        }

        /// <summary>
        /// Stores a merged copy and raises devDataChanged. The data is not used at once: the next
        /// notStarted step merges it into devData and clears dynVarList, which forces a full
        /// rebuild.
        /// </summary>
        public override void NewDevData(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables newDevData)
        {
            this.newDevData = new InstanceVariables(true);
            this.newDevData.Merge(newDevData);
            devDataChanged = true;
        }

        /// <summary>
        /// Runs one step per call. Cancel and pause are checked before the state switch, so either
        /// one ends the job in any state, even while a reply is pending.
        /// </summary>
        protected override void doJob()
        {
            // Cancel ends with Success false and "Canceled". Pause ends with Success true and an
            // empty error. Both release the packet first.
            if (releaseRequest)
            {
                if (comm != null)
                {
                    comm.Release();
                    comm = null;
                }

                state = States.done;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else if (pauseRequest)
            {
                if (comm != null)
                {
                    comm.Release();
                    comm = null;
                }

                state = States.done;
                lastError = "";
                Success = true;
                jobDone = true;
            }
            else
            switch (state)
            {
                case States.notStarted:
                    pauseRequest = false;

                    // Pending device data is applied only here, at the start of a cycle. Clearing
                    // the list afterwards makes the build below use the new data.
                    if (devDataChanged)
                    {
                        devData.Merge(newDevData);
                        dynVarList = new XmlDocument();
                        devDataChanged = false;
                    }

                    // A full build creates a new DynValuesModbusList and keeps it in the field.
                    // The update branch depends on that kept instance, which exists because the
                    // list can only be non-empty after a full build.
                    if (dynVarList.InnerXml == "")
                    {
                        dynValuesModbusList = new DynValuesModbusList(context, devData, parList, dictionary);
                        string str = dynValuesModbusList.DynList();
                        dynVarList.LoadXml(str);
                        // After one rebuild caused by NewDevData, for example, the attribute reads
                        // "2".
                        dynVarList.DocumentElement.SetAttribute("build", (++buildCnt).ToString());
                    }
                    else
                    {
                        string str = dynValuesModbusList.UpdateDynList(1);
                        dynVarList.LoadXml(str);
                    }

                    state = States.standardParameter;
                    break;

                // The request is only queued here. The state moves on at once, and the reply is
                // awaited by the next calls.
                case States.standardParameter:
                    SetDynParam();
                    state = States.waitingStandardParameter;
                    break;

                case States.waitingStandardParameter:
                    // GetDynParam returns false while no reply has arrived, so the state stays and
                    // the next call polls again. It also returns true after an error, and then
                    // SetErrorStat has already set done and Success false. The inner check keeps
                    // that false from being overwritten with true.
                    if (GetDynParam())
                    {
                        if (state != States.done)
                        {
                            state = States.done;
                            Success = true;
                        }
                    }
                    break;

                // Done is reported as 100 percent progress. jobDone is set again on every later
                // call until restart.
                case States.done:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// Acts only after done. The list is kept, so the next cycle uses UpdateDynList unless
        /// NewDevData asked for a rebuild.
        /// </summary>
        protected override void restart()
        {
            if (state == States.done)
            {
                pauseRequest = false;
                state = States.notStarted;
            }
        }

        /// <summary>
        /// Releases the packet but leaves the reference set, unlike the cancel and pause branches
        /// in doJob.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
                comm.Release();
        }

        #region --- communication functions ---------------

        /// <summary>
        /// Queues four upload parameters with code 118, numbered 1 to 4. GetUnitParam reads them
        /// back in the same order, so the two lists must change together.
        /// </summary>
        private void SetUnitParam() // # Maximalanzahl CommParameter < 32
        {
            int parCnt = 0;
            comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
            comm.AddParameter(++parCnt, 118, true, IndexBytes("1,1,5"));
            comm.AddParameter(++parCnt, 118, true, IndexBytes("1,2,5"));
            comm.AddParameter(++parCnt, 118, true, IndexBytes("1,3,5"));
            comm.AddParameter(++parCnt, 118, true, IndexBytes("1,4,5"));
        }

        /// <summary>
        /// Returns false while the reply is pending. It returns true after an error, handled by
        /// SetErrorStat, or after storing the four integers. par starts at 1 to match the
        /// pre-incremented parCnt.
        /// </summary>
        private bool GetUnitParam()
        {
            int par = 1;
            ModbusFunctions modbusFunctions = new ModbusFunctions();

            // auf Response warten
            if (!comm.PollAsync())
                return false;

            commStatus = comm.GetCommStatus();
            // Any status above OK ends the job, and no data is read from the packet.
            if (commStatus > (int)NetCommWrapper.VVOCommState.OK)
            {
                SetErrorStat();
                return true;
            }

            devData.GetVariable("PbUnitPv").ValueInt = comm.GetDataInt(par++);
            devData.GetVariable("PbUnitSv").ValueInt = comm.GetDataInt(par++);
            devData.GetVariable("PbUnitTv").ValueInt = comm.GetDataInt(par++);
            devData.GetVariable("PbUnitQv").ValueInt = comm.GetDataInt(par++);

            return true;
        }

        /// <summary>
        /// Queues 16 parameters, numbered 1 to 16. Number 1 is the status. Numbers 2 to 9 are four
        /// pairs of value and unit code, for PV, SV, TV and QV. Numbers 10 to 16 are seven
        /// statistics. GetDynParam depends on this exact order and count.
        /// </summary>
        private void SetDynParam()  // # Maximalanzahl CommParameter < 32
        {
            int parCnt = 0;
            comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
            comm.AddParameter(++parCnt, 157, true, IndexBytes("1"));
            comm.AddParameter(++parCnt, 27, true, IndexBytes("0, 0, 1, 5"));
            comm.AddParameter(++parCnt, 118, true, IndexBytes("1,1,5"));
            comm.AddParameter(++parCnt, 27, true, IndexBytes("0, 44, 2, 5"));
            comm.AddParameter(++parCnt, 118, true, IndexBytes("1,2,5"));
            comm.AddParameter(++parCnt, 27, true, IndexBytes("0, 0, 3, 2"));
            comm.AddParameter(++parCnt, 118, true, IndexBytes("1,3,5"));
            comm.AddParameter(++parCnt, 27, true, IndexBytes("0, 0, 4, 1"));
            comm.AddParameter(++parCnt, 118, true, IndexBytes("1,4,5"));
            comm.AddParameter(++parCnt, 48, true, IndexBytes("24, 0, 1, 1"));
            comm.AddParameter(++parCnt, 48, true, IndexBytes("25, 0, 1, 1"));
            comm.AddParameter(++parCnt, 48, true, IndexBytes("26, 0, 1, 1"));
            comm.AddParameter(++parCnt, 48, true, IndexBytes("27, 0, 1, 1"));
            comm.AddParameter(++parCnt, 48, true, IndexBytes("28, 0, 1, 1"));
            comm.AddParameter(++parCnt, 48, true, IndexBytes("29, 0, 1, 1"));
            comm.AddParameter(++parCnt, 48, true, IndexBytes("8, 0, 1, 1"));

        }
        /// <summary>
        /// Reads the reply in the order SetDynParam queued it, advancing par one position per
        /// parameter.
        /// </summary>
        private bool GetDynParam()
        {
            int par = 1;
            ModbusFunctions modbusFunctions = new ModbusFunctions();

            // auf Response warten
            if (!comm.PollAsync())
                return false;

            commStatus = comm.GetCommStatus();
            if (commStatus > (int)NetCommWrapper.VVOCommState.OK)
            {
                SetErrorStat();
                return true;
            }

            // Parameter 1 is stored as an integer in the STATUS element, and its status attribute
            // is reset to "0".
            XmlElement el = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/STATUS");
            int wert = comm.GetDataInt(par);
            el.SetAttribute("valueStr", wert.ToString());
            el.SetAttribute("status", "0");
            par++;


            int loopStat = 0;

            // PrimaryValue (PV)
            el = (XmlElement)dynVarList.SelectSingleNode("DynValues//DynVal[@name=\"PV\"]");
            // Each setValues call uses two positions. PV reads 2 and 3, SV 4 and 5, TV 6 and 7,
            // and QV 8 and 9, so par is 10 afterwards.
            setValues(el, ref par, ref loopStat);

            // SecondaryValue (SV)
            el = (XmlElement)dynVarList.SelectSingleNode("DynValues//DynVal[@name=\"SV\"]");
            setValues(el, ref par, ref loopStat);

            // TeriaryValue (TV)
            el = (XmlElement)dynVarList.SelectSingleNode("DynValues//DynVal[@name=\"TV\"]");
            setValues(el, ref par, ref loopStat);

            // QuaternaryValue (QV)
            el = (XmlElement)dynVarList.SelectSingleNode("DynValues//DynVal[@name=\"QV\"]");
            setValues(el, ref par, ref loopStat);


            // Modbus Statistik
            el = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/MODBUS_STATISTIK/MODBUS_RTU_CORRECT");
            // Positions 10 to 16 are statistics counters, read as text. The same text goes to both
            // the raw and the formatted attribute.
            el.SetAttribute("valueStr", comm.GetDataString(par));
            el.SetAttribute("valueStrFm", comm.GetDataString(par));
            par++;

            el = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/MODBUS_STATISTIK/MODBUS_RTU_FAILED");
            el.SetAttribute("valueStr", comm.GetDataString(par));
            el.SetAttribute("valueStrFm", comm.GetDataString(par));
            par++;

            el = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/MODBUS_STATISTIK/MODBUS_ASCII_CORRECT");
            el.SetAttribute("valueStr", comm.GetDataString(par));
            el.SetAttribute("valueStrFm", comm.GetDataString(par));
            par++;

            el = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/MODBUS_STATISTIK/MODBUS_ASCII_FAILED");
            el.SetAttribute("valueStr", comm.GetDataString(par));
            el.SetAttribute("valueStrFm", comm.GetDataString(par));
            par++;

            el = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/MODBUS_STATISTIK/LEVELMASTER_CORRECT");
            el.SetAttribute("valueStr", comm.GetDataString(par));
            el.SetAttribute("valueStrFm", comm.GetDataString(par));
            par++;

            el = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/MODBUS_STATISTIK/LEVELMASTER_FAILED");
            el.SetAttribute("valueStr", comm.GetDataString(par));
            el.SetAttribute("valueStrFm", comm.GetDataString(par));
            par++;

            el = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SENSOR_STATISTIK");
            el.SetAttribute("valueStr", comm.GetDataString(par));
            el.SetAttribute("valueStrFm", comm.GetDataString(par));
            par++;

            // Runs after all values are written, so the device status is derived from the filled
            // list.
            DynValuesModbusList.SetDeviceStatus(dynVarList, context, dictionary);
            return true;
        }

        #endregion --- communication functions ---------------

        #region --- device handling -------------------------
        /// <summary>
        /// Without a communication error the stored XML is returned unchanged and ErrInfo is left
        /// untouched. Otherwise a modified copy and the error code are returned.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            CsrDynValues sres = new CsrDynValues();
            sres.Status = "0"; // ok
            if (commStatus <= (int)NetCommWrapper.VVOCommState.OK)
            {
                sres.XmlData = dynVarList.InnerXml;
                res.SpecificData = sres;
            }
            else
            {
                // Because the copy is a separate XmlDocument, the masking below leaves the stored
                // values in dynVarList intact.
                XmlDocument xd = new XmlDocument();
                xd.LoadXml(dynVarList.InnerXml);
                xd.DocumentElement.SetAttribute("commError", "1");
                // Selects the grandchildren of the root. STATUS and MstSTATUS get "140", every
                // other element gets an empty value, and all of them show "---".
                foreach (XmlNode node in xd.SelectNodes("DynValues/*/*"))
                {
                    XmlElement el = node as XmlElement;
                    if (node.Name == "STATUS" || node.Name == "MstSTATUS")
                    {
                        el.SetAttribute("valueStr", "140");
                    }
                    else
                    {
                        el.SetAttribute("valueStr", "");
                    }
                    el.SetAttribute("valueStrFm", "---");
                }
                // The communication status becomes both the error code and the result's Status, in
                // place of the "0" set above.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                sres.XmlData = xd.InnerXml;
                sres.Status = commStatus.ToString();
                res.SpecificData = sres;
            }
        }

        #endregion --- device handling -------------------------

        #region --- dtm datahandling helper functions ------

        /// <summary>
        /// Rebuilds dynVarList from scratch with a DynVar entry for each parameter that is Dynamic
        /// and Enabled, and fills dynVars in the same order. A second list gets every Dynamic
        /// parameter, whether enabled or not, with formatInfo "0".
        /// </summary>
        void updateList()
        {
            dynVars = new InstanceVariables(true);
            dynVarList = new XmlDocument();
            dynVarList.LoadXml("<DynValues/>");
            PlicsMethods methods = new PlicsMethods();
            DtmMethodArgument iArg = new DtmMethodArgument(devData, context, dictionary);
            foreach (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter parameter in parList.Items)
            {
                if ((bool)parameter.GetPropertyValue("Dynamic", false))
                {
                    bool en = (bool)parameter.GetPropertyValue("Enabled", context, devData, dictionary, "", 0, true);
                    if (en)
                    {
                        XmlElement item = dynVarList.CreateElement("DynVar");
                        item.SetAttribute("name", parameter.Name);
                        item.SetAttribute("transaction", parameter.TransactionName);
                        int unitCode = (int)parameter.GetPropertyValue("UnitCode", context, devData, null, "", 0, 0);
                        item.SetAttribute("unitCode", unitCode.ToString());
                        string unitStr;
                        // A unit code of 0 takes the Unit text property. Any other code is looked
                        // up in the unit table selected in the context.
                        if (unitCode == 0)
                            unitStr = (string)parameter.GetPropertyValue("Unit", context, devData, null, "", 0, "");
                        else
                            unitStr = DtmMethodsBase.UnitString(unitCode, context.TypeData.UnitTableSelection);
                        item.SetAttribute("unitStr", unitStr);
                        // -1 means the parameter sets no format, so one is computed from the unit
                        // code. A result that is still negative gives an empty attribute.
                        int formatInfo = (int)parameter.GetPropertyValue("FormatInfo", context, devData, null, "", 0, -1);
                        if(formatInfo == -1)
                            formatInfo = methods.FormatInfo(iArg, unitCode, 3);
                        if (formatInfo >= 0)
                            item.SetAttribute("formatInfo", formatInfo.ToString());
                        else
                            item.SetAttribute("formatInfo", "");
                        // The label comes from DynValLabel first. If that is empty, the dictionary
                        // text for LabelId is used, and the plain Label property is the last
                        // fallback.
                        string label = methods.DynValLabel(iArg, parameter.Name);
                        if (label == "")
                        {
                            string help = (string)parameter.GetPropertyValue("LabelId", context, devData, dictionary, "", 0, "");
                            if (help != "")
                                label = dictionary.Text(help);
                            else
                                label = (string)parameter.GetPropertyValue("Label", context, devData, dictionary, "", 0, "");
                        }
                        item.SetAttribute("label", label);
                        dynVarList.DocumentElement.AppendChild(item);
                        // Each listed entry gets a matching variable. getUploadItemList walks this
                        // collection.
                        dynVars.Variables.Add(new InstanceVariable(parameter.Name, parameter.DtmDataType));
                    }
                }

            }

            // Simulationsdaten; fuer aufrufende Funktionen in DTM-Serveranwendung bereitstellen
            dynVarSimuList = new XmlDocument();
            dynVarSimuList.LoadXml("<DynValuesSimu/>");
            foreach (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter parameter in parList.Items)
            {
                if ((bool)parameter.GetPropertyValue("Dynamic", false))
                {
                    XmlElement item = dynVarSimuList.CreateElement("DynVar");
                    item.SetAttribute("name", parameter.Name);
                    item.SetAttribute("formatInfo", "0");
                    dynVarSimuList.DocumentElement.AppendChild(item);
                }
            }

        }

        /// <summary>
        /// Expects dynVars to be filled by updateList. Only parameters whose transaction is a
        /// VvoTransaction produce an item. idx counts only added items, so if the second variable
        /// has no transaction, the third one gets index 1.
        /// </summary>
        ArrayList getUploadItemList()
        {
            int idx = 0;
            ArrayList itemList = new ArrayList();
            foreach (InstanceVariable iVar in dynVars.Variables)
            {
                ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter param = parList.Items.GetItemByName(iVar.ID);
                if (param != null)
                {
                    ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transaction trans = transactionsList.Items.GetItemByName(param.TransactionName);
                    if (trans != null)
                        if (trans is ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoTransaction)
                        {
                            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoTransaction vvoTrans = trans as ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoTransaction;
                            int[] vvoIdxList = new int[vvoTrans.IndexList.Length]; // auch uebernehmen in ParallelHandler.UploadSelectedItems
                            for (int i = 0; i < vvoIdxList.Length; i++)
                            {
                                ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoIndex ind = vvoTrans.IndexList[i];
                                // Reference indices are read from devData and enum indices become
                                // 0. Any other index is treated as VvoIndexConst.
                                if (ind is ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoIndexRef)
                                    vvoIdxList[i] = (ind as ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoIndexRef).GetData(null, devData);
                                else
                                    if (ind is ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoIndexEnum)
                                        vvoIdxList[i] = 0;
                                    else
                                        vvoIdxList[i] = (ind as ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoIndexConst).IndexValue;
                            }
                            itemList.Add(new upDownloadItem(idx, trans, vvoIdxList));   // device param: gebe die Variablen eines VVO-Objekts nur mit
                            idx++;
                        }
                }
            }
            return itemList;
        }

        /// <summary>
        /// Reads a value at idx and a unit code at idx+1. idx always advances by two, so later
        /// positions stay aligned even when a parameter fails.
        /// </summary>
        private void setValues(XmlElement block, ref int idx, ref int loopStat)
        {
            int status = comm.GetParameterStatus(idx);
            if (status == 0)
            {
                double wert = comm.GetDataFloat(idx);
                // The formatInfo attribute set when the list was built decides how the value is
                // formatted.
                int form = DtmMethodsBase.IntParse(block.GetAttribute("formatInfo"));
                block.SetAttribute("valueStr", wert.ToString());  
                block.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(wert, form));
            }
            else
            {
                // On failure the value's status and "---" are written, and valueStr keeps its
                // previous content.
                loopStat = status;  // nimmt den letzten Fehler auf
                block.SetAttribute("status", status.ToString());
                block.SetAttribute("valueStrFm", "---");
            }
            idx++;
            status = comm.GetParameterStatus(idx);
            // If the unit code fails, the unit attributes keep their earlier values and no status
            // is recorded.
            if (status == 0)
            {
                int codeWert = comm.GetDataInt(idx);
                UnitList unitList = new UnitList(UnitList.Table.ST92);
                block.SetAttribute("unitCode", codeWert.ToString());
                block.SetAttribute("unitStr", unitList.Unit(codeWert));
            }
            idx++;
        }

        /// <summary>
        /// Ends the job as failed. doJob's waiting state checks for done so that it does not set
        /// Success back to true.
        /// </summary>
        private void SetErrorStat()
        {
            state = States.done;
            Success = false;
            jobDone = true;
        }
        #endregion --- dtm datahandling helper functions ------

    }
}
