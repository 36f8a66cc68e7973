/*
 * Reads a device's dynamic values in repeated doJob calls, each of which advances a small state
 * machine at most one step. Each run prepares an XML value list, sends a packet of parameter
 * requests, polls until the reply arrives, can gather extra diagnosis statistics, and then marks
 * the job done. The XML document dynVarList is the shared state: it is built once from
 * DynValuesPradList, refreshed on later runs, filled from the reply in GetDynParam and handed out
 * by GetSpecificData. SetDynParam adds requests and GetDynParam reads them back by packet ID, so
 * both must keep the same order for each device type. Device data and job parameters passed in by
 * other calls are held back and applied only at the start of the next run.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using DtmLibPt=ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobDynValuesPradJob : CommJob
    {
        /// <summary>
        /// Packet for the current request; created in SetDynParam, polled in GetDynParam, and
        /// released and cleared when a release or pause request ends the job.
        /// </summary>
        private CommPacket comm;
        /// <summary>Information that communication simulation was actice in the last call</summary>
        private int onlineSimuInfo;
        /// <summary>
        /// Current step; each doJob call acts on it and advances at most one step.
        /// </summary>
        private CommJobDynValuesPradJob.States state;
        /// <summary>
        /// Status of the last completed poll; values up to 1 count as success, anything greater
        /// makes GetSpecificData blank the values and report an error.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// Result document with root DynValues; while its InnerXml is empty the next run does the
        /// full build instead of an update.
        /// </summary>
        private System.Xml.XmlDocument dynVarList;
        private DeviceDescription.Parameters parList;
        private Variables.InstanceVariables devData;
        /// <summary>
        /// Pending device data from NewDevData; merged into devData only at the start of the next
        /// run, when devDataChanged is set.
        /// </summary>
        private Variables.InstanceVariables newDevData;
        private DtmContext context;
        private DynValuesPradList dynValuesPradList;
        /// <summary>
        /// Counts full builds of dynVarList and is written as its build attribute; runs that only
        /// update the list leave it unchanged.
        /// </summary>
        private int buildCnt;
        /// <summary>
        /// Set from the latest AdditionalDiagnosisInfo job parameter; decides whether
        /// CommStatistics gathers extra statistics.
        /// </summary>
        private bool loadAddDiagnosisInfo;
        /// <summary>
        /// Queue of job parameter XML strings filled by SetJobParameter and drained by
        /// checkNewParameter, both under a lock on this job.
        /// </summary>
        private ArrayList newJobParameterXml;
        /// <summary>
        /// Statistics reader that exists only while a collection is in progress; null otherwise.
        /// </summary>
        private EbStatistics ebStat;
        private DtmLibrary.ZalvarenSubDeviceId id;

        #region "construction"
        public CommJobDynValuesPradJob(JobRequestData initData, NetCommWrapper commServer, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList, DtmContext context, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
                : base(initData, commServer,dictionary)
        {
            jobType = JobTypes.dynamicValues;
            //initiality jobs are not started
            state = States.notStarted;
            // The job keeps its own InstanceVariables object and merges the caller's values into
            // it, so later merges from NewDevData change this object rather than the caller's.
            this.devData = new Variables.InstanceVariables(true);
            this.devData.Merge(devData);
            this.parList = parList;
            this.context = context;
            // Left empty so the first run performs the full build.
            dynVarList = new System.Xml.XmlDocument();

            id = new ZalvarenSubDeviceId(context.DeviceTypeId);

            onlineSimuInfo = 0;
            loadAddDiagnosisInfo = false;
            newJobParameterXml = new ArrayList();
        #endregion
        }
        ///<summary>Refrest current online parameters with new device data</summary>
        public override void NewDevData(Variables.InstanceVariables newDevData)
        {
            //An alternative is to lock the InstanceVariables struct during the DoJob execution
            this.newDevData = new Variables.InstanceVariables(true);
            // A second call before the next run replaces the pending set, so only the latest data
            // gets merged.
            this.newDevData.Merge(newDevData);
            devDataChanged = true;
        }


        public override void SetJobParameter(string jobParameterXml)
        {
            // Locks the job itself, the same object checkNewParameter locks while taking the
            // queued strings.
            lock (this)
            {
                newJobParameterXml.Add(jobParameterXml);
            }
        }


        protected override void doJob()
        {
            // A release request wins over a pause request when both are set: the job ends as
            // failed with the error text Canceled.
            if (releaseRequest) {
                if (comm != null)
                {
                    comm.Release();
                    comm = null;
                }
                state = States.done;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }
            // A pause ends the job as successful with no error; restart can later send it back to
            // notStarted.
            if (pauseRequest) {
                if (comm != null)
                {
                    comm.Release();
                    comm = null;
                }
                state = States.done;
                lastError = "";
                Success = true;
                jobDone = true;
                return;
            }

            switch (state) {
                case States.notStarted:
                    pauseRequest = false;
                    if (devDataChanged)
                    {
                        devData.Merge(newDevData);
                        devDataChanged = false;
                    }
                    //additional actions, that has to be done before sending the request (e.g. check parameter)
                    checkNewParameter();
                    // The first run builds the full list and stamps it with a new build number;
                    // later runs, for example after restart, reload it from UpdateDynList on the
                    // same DynValuesPradList.
                    if (dynVarList.InnerXml == "")
                    {
                        dynValuesPradList = new DynValuesPradList(context, devData, parList, dictionary);
                        string xmlString = dynValuesPradList.DynList();
                        dynVarList.LoadXml(xmlString);
                        dynVarList.DocumentElement.SetAttribute("build", (++buildCnt).ToString());
                    }
                    else
                    {
                        string xmlString = dynValuesPradList.UpdateDynList(1);
                        dynVarList.LoadXml(xmlString);
                    }
                    state = States.setDynParam;
                    break;
                    
                #region State_setDynParam
                case States.setDynParam:
                    // The requests are only added here; the next doJob call starts polling for the
                    // reply.
                    SetDynParam();
                    state = States.getDynParam;
                    break;
                    #endregion

                case States.getDynParam:
                    // GetDynParam returns false while the reply is pending, so the state stays and
                    // polling repeats on the next call.
                    if (GetDynParam())
                    {
                        // A communication error inside GetDynParam has already set the state to
                        // done; this check keeps that from being overwritten.
                        if (state != States.done)
                        {
                            state = States.commStatisics;
                        }
                    }
                    break;

                #region State_commstatisics
                case States.commStatisics:
                    // Stays in this state while statistics collection is pending; on a statistics
                    // error SetErrorStat has already set done and Success stays false.
                    if (CommStatistics())
                    {
                        state = States.done;
                        Success = true;
                    }
                    break;
                    #endregion

                #region State_done
                case States.done:
                    // Reports full progress and flags the job finished; the state stays done until
                    // restart.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;
                    break;
                    #endregion
            }
        }


        /// <summary>
        /// Returns dynVarList to the caller, or, when the last poll failed, a marked copy with the
        /// values blanked and error info built from commStatus and lastError.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            CsrDynValues myData = new CsrDynValues();
            myData.Status = "0";

            // Status 0 or 1 returns the document unchanged with status 0.
            if (commStatus <= 1)
            {
                myData.XmlData = dynVarList.InnerXml;
                res.SpecificData = myData;
            }
            else
            {   // show "--" instead of values
                // Works on a copy so dynVarList keeps its values for the next run.
                XmlDocument resultDoc = new XmlDocument();
                resultDoc.LoadXml(dynVarList.InnerXml);
                resultDoc.DocumentElement.SetAttribute("commError", "1");
                // Covers every element two levels below the root, such as DynValues/SB_001/STATUS;
                // status items get 140, all others an empty value, and every item gets --- as its
                // formatted text.
                foreach (XmlNode item in resultDoc.SelectNodes("DynValues/*/*"))
                {
                    XmlElement elem = item as XmlElement;
                    if (item.Name == "STATUS" || item.Name == "MstSTATUS")
                    {
                        elem.SetAttribute("valueStr", "140");
                    }
                    else
                    {
                        elem.SetAttribute("valueStr", "");
                    }
                    elem.SetAttribute("valueStrFm", "---");
                }
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);

                myData.XmlData = resultDoc.InnerXml;
                myData.Status = commStatus.ToString();
                res.SpecificData = myData;
            }
        }


        /// <summary>
        /// Ends the job as failed; called when the statistics reader reports an error.
        /// </summary>
        private void SetErrorStat()
        {
            state = States.done;
            Success = false;
            jobDone = true;
        }


        /// <summary>
        /// Only a finished job is reset; in any other state the call does nothing. dynVarList is
        /// kept, so the next run updates it instead of rebuilding it.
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
        /// Releases the current packet if there is one.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }


        private void SetDynParam()
        {
            // Starts at 0 and is pre-incremented, so the first request gets ID 1, where
            // GetDynParam starts reading.
            int pId = 0;//packet ID

            // The packet is obtained for a download command with the previous packet passed in;
            // the three requests that follow are common to every device type and come back as
            // CHANGECOUNTER_EB, STATUS and SIGNAL.
            comm = NextCommPacket(comm, NetCommWrapper.Command.download);

            // SB_001, index: 0.7.1
            comm.AddParameter(++pId, 8, true, IndexBytes("7,1,0"));

            // SB_001, index: 0.1.0
            comm.AddParameter(++pId, 72, true, IndexBytes("1,0"));

            // SB_001, index: 0.1.0
            comm.AddParameter(++pId, 151, true, IndexBytes("11, 0"));


            // Device types not listed add only the three common requests; for the listed ones the
            // count and order here must match the reads in GetDynParam.
            switch (context.DeviceTypeId)
            {
                // Read back as MST_001 and then its MstSTATUS.
                case "170610":
                    // AB_002, sub index 1, interval 15s
                    comm.AddParameter(++pId, 183, true, IndexBytes("0,1,15"));

                    // AB_001, sub index 1, params 0,15,0,0,0, offset 1, length 2
                    comm.AddParameter(++pId, 79, true, IndexBytes("0, 15, 0, 0, 0, 1, 2"));
                    break;

                // Five requests of one kind, then five of the other, read back as MST_001 to
                // MST_005 and then their five MstSTATUS codes.
                case "170620":
                    // AB_002, sub index 1, interval 15s
                    comm.AddParameter(++pId, 183, true, IndexBytes("0,1,15"));

                    // AB_002, sub index 2, interval 15s
                    comm.AddParameter(++pId, 183, true, IndexBytes("0,2,15"));

                    // AB_002, sub index 3, interval 15s
                    comm.AddParameter(++pId, 183, true, IndexBytes("0,3,15"));

                    // AB_002, sub index 4, interval 16s
                    comm.AddParameter(++pId, 183, true, IndexBytes("0,4,16"));

                    // AB_002, sub index 5, interval 16s
                    comm.AddParameter(++pId, 183, true, IndexBytes("0,5,16"));

                    // AB_001, sub index 1, params 0,15,0,0,0, offset 1, length 2
                    comm.AddParameter(++pId, 79, true, IndexBytes("0, 15, 0, 0, 0, 1, 2"));

                    // AB_001, sub index 5, params 0,15,0,0,0, offset 5, length 2
                    comm.AddParameter(++pId, 79, true, IndexBytes("0, 15, 0, 0, 0, 5, 2"));

                    // AB_001, sub index 9, params 0,15,0,0,0, offset 9, length 2
                    if (devData.GetVariable("Input3Selection").ValueInt == 9)
                    {
                        // Used when Input3Selection is 9; this request then carries 15 as its
                        // second index byte.
                        comm.AddParameter(++pId, 79, true, IndexBytes("0, 15, 0, 0, 0, 9, 2"));
                    }
                    else
                    {
                        // Any other Input3Selection value sends 1 as the second index byte for the
                        // same offset.
                        comm.AddParameter(++pId, 79, true, IndexBytes("0,  1, 0, 0, 0, 9, 2"));
                    }

                    // AB_001, sub index 14, params 0,1,0,0,0, offset 14, length 2
                    comm.AddParameter(++pId, 79, true, IndexBytes("0,  1, 0, 0, 0, 14, 2"));

                    // AB_001, sub index 15, params 0,1,0,0,0, offset 15, length 2
                    comm.AddParameter(++pId, 79, true, IndexBytes("0,  1, 0, 0, 0, 15, 2"));

                    break;
                // Read back as MST_001, its MstSTATUS, then AB_002 MW_phys and AB_002 STATUS.
                case "170611":
                    // AB_002, sub index 1, interval 15s
                    comm.AddParameter(++pId, 183, true, IndexBytes("0,1,15"));

                    // AB_001, sub index 1, params 0,15,0,0,0, offset 1, length 2
                    comm.AddParameter(++pId, 79, true, IndexBytes("0, 15, 0, 0, 0, 1, 2"));

                    // AB_002, sub index 2, min/max values
                    comm.AddParameter(++pId, 27, true, IndexBytes("0,39,2,3"));

                    // SB_001, sub index 2 and 3
                    comm.AddParameter(++pId, 72, true, IndexBytes("2,3"));
                    break;
                default:
                    break;
            }
        }


        private bool GetDynParam()
        {
            // Starts at 1 to match the first request ID assigned in SetDynParam.
            int pId = 1; //packet ID
			PlicsRadioRTFunctions plicsFunc = new PlicsRadioRTFunctions();

            // While PollAsync returns false the method returns false and changes nothing.
            if (comm.PollAsync())
            {
                // Reset on each completed poll, so the simulation flag reflects only this reply.
                onlineSimuInfo = 0;
                commStatus = comm.GetCommStatus();
                // On a status above 1 the job ends as failed without touching dynVarList, which
                // keeps its previous values.
                if (commStatus > 1)
                {
                    setCommError();
                    return true; // job done
                }
                // CHANGECOUNTER_EB
                System.Xml.XmlElement varNode;
                varNode = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/CHANGECOUNTER_EB");
                varNode.SetAttribute("valueStr", comm.GetDataString(pId));
                varNode.SetAttribute("status", "0");
                pId++;

                // STATUS
				varNode = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/STATUS");
				int deviceStatus = comm.GetDataInt(pId);
				// For device type 160662 a status of 100 is stored as 0; every other type stores
				// the value as read.
				if (context.DeviceTypeId == "160662" && deviceStatus == 100) deviceStatus = 0;
				varNode.SetAttribute("valueStr", deviceStatus.ToString());
                varNode.SetAttribute("status", "0");
                pId++;

                // Signal
				varNode = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/SIGNAL");
				switch (context.DeviceTypeId)
				{
					case "160761":
					case "160762":
					case "160763":
						// For these three device types the raw signal is multiplied by 100,
						// divided by 5 and rounded to a whole number, so 2.5 becomes 50; other
						// types store the string as read.
						double resS = Math.Round(DtmMethodsBase.DoubleParse(comm.GetDataString(pId)) * 100 / 5.0,0);

						varNode.SetAttribute("valueStr", resS.ToString());
						varNode.SetAttribute("valueStrFm", resS.ToString());
						break;
					default:
						varNode.SetAttribute("valueStr", comm.GetDataString(pId));
						varNode.SetAttribute("valueStrFm", comm.GetDataString(pId));
						break;
				}
				
                // Unlike CHANGECOUNTER_EB and STATUS, which get a fixed status 0, SIGNAL takes its
                // status from the packet for its ID.
                varNode.SetAttribute("status", comm.GetParameterStatus(pId).ToString());
                varNode.SetAttribute("unitCode", "57");
                varNode.SetAttribute("unitStr", "%");
                pId++;

                int errCode = 0;
                switch (context.DeviceTypeId)
                {
                    case "170610":
                        // MST_001
                        varNode = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/MST_001");
                        MetScanPradCommFunctions.ReadPar183(pId, varNode, comm,dictionary);
                        pId++;

                        varNode = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/MST_001/MstSTATUS");
                        errCode = comm.GetDataInt(pId);
                        varNode.SetAttribute("valueStr", errCode.ToString());

                        if (errCode == 0)
                        {
							varNode.SetAttribute("valueStrFm", "OK");
                        }
                        else
                        {
							// A nonzero code shows as E plus three digits, so 7 becomes E007.
							varNode.SetAttribute("valueStrFm", "E" + errCode.ToString("000"));
                        }
                        // Code 29 sets the flag that ends up as the document's simulation
                        // attribute.
                        if (errCode == 29) onlineSimuInfo = 1;
                        pId++;

                        break;
                    case "170620":
                        // MST_001 .. MST_005
                        {
                            int chan = 1;
                            // First all five ReadPar183 values, then all five status codes,
                            // matching the request order in SetDynParam.
                            while (chan <= 5)
                            {
                                varNode = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/MST_00" + chan.ToString());
                                MetScanPradCommFunctions.ReadPar183(pId, varNode, comm, dictionary);
                                pId++;
                                chan++;
                            }
                            for (chan = 1; chan <= 5; chan++)
                            {
                                varNode = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/MST_00" + chan.ToString() + "/MstSTATUS");
                                errCode = comm.GetDataInt(pId);
                                if (errCode == 0)
                                {
                                    varNode.SetAttribute("valueStrFm", "OK");
                                }
                                else if (errCode == 104)
                                {
                                    // Only for this device type, code 104 is stored and shown as 0
                                    // and OK.
                                    errCode = 0;
                                    varNode.SetAttribute("valueStrFm", "OK");
                                }
                                else
                                {
                                    varNode.SetAttribute("valueStrFm", "E" + errCode.ToString("000"));
                                }

                                varNode.SetAttribute("valueStr", errCode.ToString());
                                // Any one channel with code 29 is enough to set the flag.
                                if (errCode == 29) onlineSimuInfo = 1;
                                pId++;
                            }
                            break;
                        }
                    case "170611":
                        // MST_001
                        varNode = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/MST_001");
                        MetScanPradCommFunctions.ReadPar183(pId, varNode, comm, dictionary);
                        pId++;

                        varNode = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/MST_001/MstSTATUS");
                        errCode = comm.GetDataInt(pId);
                        varNode.SetAttribute("valueStr", errCode.ToString());
						if (errCode == 0)
						{
							varNode.SetAttribute("valueStrFm","OK");
						}
						else
						{
							varNode.SetAttribute("valueStrFm", "E" + errCode.ToString("000"));
						}
						if (errCode == 29) onlineSimuInfo = 1;
						pId++;

                        // simulation measurement value
                        varNode = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/AB_002/MW_phys");
                        // The raw string is kept as valueStr; the formatted text comes from the
                        // float read of the same ID passed to FormattedValue with 3.
                        varNode.SetAttribute("valueStr", comm.GetDataString(pId));
                        varNode.SetAttribute("valueStrFm", DocumentationUtil.FormattedValue(comm.GetDataFloat(pId),3));
                        pId++;

                        // simulation status
                        varNode = (System.Xml.XmlElement)dynVarList.SelectSingleNode("DynValues/AB_002/STATUS");
                        varNode.SetAttribute("valueStr", comm.GetDataString(pId));
                        DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                        // The formatted text comes from GetStatusText applied to the integer read
                        // of the same ID.
                        varNode.SetAttribute("valueStrFm", plicsFunc.GetStatusText(args, comm.GetDataInt(pId)));
                        pId++;

                        break;
                    default:
                        break;
                }

                // (use static method in DynValuesList)
                DynValuesPradList.SetDeviceStatus(dynVarList, context, dictionary);

                // simulation mode
                dynVarList.DocumentElement.SetAttribute("simulation", onlineSimuInfo.ToString());

                // Reached once the reply is read, after SetDeviceStatus has run on the filled
                // document and the simulation flag is written.
                return true;
            }
            return false; //pool not done
        }


        private bool CommStatistics()
        {
            bool ready = true;
            // Without the diagnosis option no statistics are gathered and the method reports ready
            // at once.
            if (ebStat == null)
            {
                if (loadAddDiagnosisInfo)
                {
                    // Creating the reader takes one call and returns false, so the collection
                    // itself starts on the next doJob call.
                    ebStat = new EbStatistics(commServer, context, devData);
                    ready = false;
                }
            }
            else
            {
                // Returns false while the statistics are still being gathered into dynVarList.
                ready = ebStat.CommStatistics(dynVarList);
                if (ready)
                {
                    if (ebStat.CommStatus > 0)
                    {
                        // A nonzero statistics status ends the job as failed; returning false
                        // keeps doJob from setting Success, while the state is already done.
                        SetErrorStat();
                        ready = false;
                    }
                    else
                        ready = true;
                    // Cleared in both outcomes so the next run creates a new reader.
                    ebStat = null;
                }
            }
            return ready;
        }

        private void checkNewParameter()
        {
            // no other values expected now
            if (newJobParameterXml.Count == 0) return;
            // The count above is read without the lock as a quick exit; the copy and clear below
            // run together under the lock so no string added in between is lost.
            ArrayList newParm = new ArrayList();
            lock (this)
            {
                // swap lists to release main thread
                newParm = (ArrayList)newJobParameterXml.Clone();
                newJobParameterXml.Clear();
            }
            // Strings are applied in arrival order, so for AdditionalDiagnosisInfo the last one
            // wins; only enabled equal to 1 turns it on, any other value or a missing attribute
            // turns it off, and other root names change nothing.
            for (int i = 0; i < newParm.Count; i++)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml((string)newParm[i]);
                if (doc.DocumentElement != null)
                {
                    if (doc.DocumentElement.Name == "AdditionalDiagnosisInfo")
                    {
                        if (doc.DocumentElement.GetAttribute("enabled") == "1")
                            loadAddDiagnosisInfo = true;
                        else
                            loadAddDiagnosisInfo = false;
                    }
                }
            }
        }


        /// <summary>
        /// Same effect as SetErrorStat; used when the poll reports a status above 1.
        /// </summary>
        private void setCommError()
        {
            state = States.done;
            Success = false;
            jobDone = true;
        }

        #region JobStates
        /// <summary>possible states during job processing</summary>
        private enum States
        {
            /// <summary>
            /// Initial state and the state restart returns to; builds or updates the value list.
            /// </summary>
            notStarted,
            setDynParam,
            getDynParam,
            commStatisics,
            done
        }
        #endregion
    }
}
