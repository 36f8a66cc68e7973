/*
 * Reads the device's safety-related parameter list and builds an XML verification document from
 * it, as a state machine driven by repeated doJob calls. It first writes a language selection to
 * the device, chosen from the dictionary's current locale. Then it uploads the entry count and a
 * checksum string, and after that three text values for each entry. The triples are turned into a
 * Verification XML with a SafeParams child holding one element per entry. The XML is stored in the
 * SafeParameterization instance variable, which GetSpecificData returns. The count, the per-entry
 * lists and the byte counters are fields shared across calls, so the states must run in the order
 * listed.
 */
using System;
using System.Collections;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    #region Class CommJobSilDocMet

    /// <summary>
    /// Class to handle the SIL documentation request job
    /// </summary>
    public class CommJobSilDocMet : CommJob
    {
        #region Local Declarations

        /// <summary>
        /// loadTextNo and waitLoadTextNo are never entered by doJob; the flow goes straight from
        /// waitLoadInfo to loadText.
        /// </summary>
        enum States
        {
            notStarted = 0,
            setLanguage = 1,
            waitSetLanguage = 2,
            waitLoadInfo = 3,
            loadTextNo = 4,
            waitLoadTextNo = 5,
            loadText = 6,
            waitLoadText = 7,
            doneOk = 8,
            doneError = 9
        }

        States state;
        DtmContext context;
        InstanceVariables devData;
        Parameters parList;
        Transactions transactionsList;
        /// <summary>
        /// Status of the last finished packet. doneOk and GetSpecificData derive success from it,
        /// so any failure path that goes through doneOk still reports failure.
        /// </summary>
        int commStatus;
        CommPacket comm;


        /// <summary>
        /// Number of safety parameter entries reported by the device. loadText caps it at 6, and
        /// both the request loop and the parse loop use it.
        /// </summary>
        int verificationTextCount;
        /// <summary>
        /// Filled from the second value of the info upload (the CRC) and written to the Snr
        /// attribute.
        /// </summary>
        string verificationSnr;
        string verificationStringParam = "";
        string verificationStringValue = "";
        string verificationStringParamId = "";

        /// <summary>
        /// Three parallel lists with one item per entry, filled in the same order by waitLoadText
        /// and read by the same index when the XML is built.
        /// </summary>
        ArrayList verificationName;
        ArrayList verificationValue;
        ArrayList verificationParamId;
        /// <summary>
        /// Two counters that make up the first two index bytes of each text request. They start at
        /// 1 and 0 and keep their values across calls because they are fields.
        /// </summary>
        int lowByte = 1;
        int highByte = 0;

        /// <summary>
        /// Language code written to the XML Language attribute; it follows the same locale branch
        /// as the value sent to the device.
        /// </summary>
        string verificationLanguage = "";
        string verificationDeviceType = "";
        string verificationAddress = "";
        string verificationTag = "";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="initData">Job initialization data</param>
        /// <param name="commServer">Reference to communication server</param>
        public CommJobSilDocMet(JobRequestData initData, NetCommWrapper commServer,
                                DtmContext context, InstanceVariables devData,
                                Parameters parList, Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.silDocument;
            state = States.notStarted;
            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;

        }
        #endregion

        #region Do job

        /// <summary>
        /// Starts or feeds the job. This function is called from the base cass when a progress
        /// check or a forced feed shall be done.
        /// Implement following structure according to your needs!
        /// </summary>
        protected override void doJob()
        {
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }

            int index;
            switch (state)
            {
                case States.notStarted:
                    // Registers two progress steps keyed by the numeric values of the waiting
                    // states that later call GetProgressInfo.
                    progressData.AddStep((int)States.waitSetLanguage, 5, dictionary.Text("103"));
                    progressData.AddStep((int)States.waitLoadText, 40, dictionary.Text("103"));
                    state = States.setLanguage;
                    break;

                case States.setLanguage:

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // The value sent with this parameter is set below, based on the current UI
                    // locale.
                    comm.AddParameter(1, 4323, true, IndexBytes("0"));

                    // Locale 1031 selects one device value and language code; every other locale
                    // falls back to the second pair.
                    if (dictionary.CurrentLanguage.LocaleId == 1031)
                        {
                    comm.SetData(1, "49");
                        verificationLanguage = "1031";
                    }
                    else
                    {
                        comm.SetData(1, "44");
                        verificationLanguage = "1033";
                    }

                    state = States.waitSetLanguage;
                    break;
                case States.waitSetLanguage:

                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(),jobType);

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {

                            // load verification info
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameter(1, 4296, true, IndexBytes("2")); // Count of safety related parameters
                            comm.AddParameter(2, 4297, true, IndexBytes("1")); // CRC of safety related settings
                            state = States.waitLoadInfo;
                        }
                        else
                        {
                            // A failed language write skips the rest. doneOk then reports failure,
                            // because it recomputes Success from commStatus.
                            state = States.doneOk;
                            Success = false;
                        }
                    }

                    break;
                case States.waitLoadInfo:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {

                            // Index 1 carries the entry count and index 2 carries the checksum
                            // string; the order matches the parameters added in the previous
                            // state.
                            verificationTextCount = comm.GetDataInt(1);
                            verificationSnr = comm.GetDataString(2);

                            verificationName = new ArrayList();
                            verificationValue = new ArrayList();
                            verificationParamId = new ArrayList();
                            // The lists are created fresh here, so the parse in waitLoadText
                            // always starts empty.
                            state = States.loadText;
                        }
                        else
                        {
                            state = States.doneOk;
                            Success = false;

                        }
                    }
                    break;
                case States.loadText:
                    int paramIndex = 0;
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    // At most six entries are requested, so the packet holds up to 18 parameters.
                    if (verificationTextCount > 6)
                        verificationTextCount = 6; //In new FW Text is not used anymore!

                    // Each entry needs three requests (j = 0, 1, 2), added at consecutive packet
                    // indexes starting at 0. With two entries, indexes 0 to 5 carry the index
                    // strings "1,0,0,2", "1,0,1,2", "1,0,2,2", "2,0,0,2", "2,0,1,2" and "2,0,2,2".
                    for (int i = 1; i <= verificationTextCount; i++)
                    {
                        for (int j = 0; j <= 2; j++)
                        {
                            // When lowByte reaches 255 it wraps back to 1 and carries into
                            // highByte, so 255 itself is never sent; with the cap of 6, lowByte
                            // only runs from 1 to 6.
                            if (lowByte == 255)
                            {
                                lowByte = 1;
                                highByte = highByte + 1;
                            }
                            
                            comm.AddParameter(paramIndex, 4295, true,
                                         IndexBytes(lowByte.ToString() + "," + highByte.ToString() + "," + j.ToString() + "," + "2"));
                            paramIndex = paramIndex + 1;
                        }
                          // lowByte moves forward once per entry, not once per request, so all
                          // three requests of an entry share the same first two bytes.
                          lowByte = lowByte + 1;
                    }
                    state = States.waitLoadText;
                    break;
                case States.waitLoadText:

                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(),
                                jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // load safety related Parameters from Container and set it!
                            paramIndex = 0;

                                    // get selection texts for parameter id
                                    DtmMethodsBase fkt = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                    SelectionList parameters;
                                    // The device-specific method set returns a selection list that
                                    // maps the raw parameter id text to a display label.
                                    parameters = fkt.SilParameterList(new DtmMethodArgument(devData, context, dictionary));

                                    // The replies are read back in the order they were requested:
                                    // name, then value, then parameter id for each entry, so
                                    // paramIndex advances three times per entry.
                                    for (int i = 1; i <= verificationTextCount; i++)
                                    {
                                        verificationStringParam = comm.GetDataString(paramIndex);
                                        verificationName.Add(verificationStringParam);
                             
                                        paramIndex = paramIndex + 1;
                                        verificationStringValue = comm.GetDataString(paramIndex);
                                        verificationValue.Add(verificationStringValue);

                                        paramIndex = paramIndex + 1;
                                        verificationStringParamId = comm.GetDataString(paramIndex);
                                        // The raw id is replaced by the matching label from the
                                        // selection list before it is stored.
                                        verificationStringParamId = parameters.Items[verificationStringParamId].Label;
                                        verificationParamId.Add(verificationStringParamId);
                                        paramIndex = paramIndex + 1;


                                    }

                                            
                                    verificationDeviceType = devData.GetVariable("DeviceName").ValueStr;
                                    // Every ampersand in the vendor address is doubled; for
                                    // example, "A&B" becomes "A&&B".
                                    verificationAddress = context.DtmVendor.Address.Replace("&", "&&");
                                    verificationTag = devData.GetVariable("DeviceTag").ValueStr;


                                    // build verification documentation
                                    XmlDocument xmlVerification = new XmlDocument();
                                    // All header values go on the root element as attributes,
                                    // including the entry count and the current lock state.
                                    xmlVerification.LoadXml("<Verification/>");
                                    xmlVerification.DocumentElement.SetAttribute("Language", verificationLanguage);
                                    xmlVerification.DocumentElement.SetAttribute("Name", verificationDeviceType);
                                    xmlVerification.DocumentElement.SetAttribute("Tag", verificationTag);
                                    xmlVerification.DocumentElement.SetAttribute("Snr", verificationSnr);
                                    xmlVerification.DocumentElement.SetAttribute("DtmId", devData.GetVariable("SubDeviceType").ValueStr);
                                    xmlVerification.DocumentElement.SetAttribute("TextCount", verificationTextCount.ToString());
                                    xmlVerification.DocumentElement.SetAttribute("LockState", context.OnlineInfo.LockState.ToString());
                                    xmlVerification.DocumentElement.SetAttribute("Address", verificationAddress);


                                    // create parameter view
                                    XmlElement safeParamsNode = xmlVerification.CreateElement("SafeParams");
                                    xmlVerification.DocumentElement.AppendChild(safeParamsNode);
                                    // Selecting the node again returns the SafeParams element that
                                    // was just appended, so the child elements below are added
                                    // under it.
                                    safeParamsNode = (XmlElement)xmlVerification.SelectSingleNode("Verification/SafeParams");
                                    for (index = 0; index < verificationTextCount; index++)
                                    {
                                        // Element names and Id attributes use three-digit indexes
                                        // starting at 000; for example, index 7 gives the element
                                        // Id007 with Id="007".
                                        XmlElement safeParam = xmlVerification.CreateElement("Id" + index.ToString("000"));
                                        safeParam.SetAttribute("Id", index.ToString("000"));
                                        safeParam.SetAttribute("ParamId", verificationParamId[index].ToString());
                                        safeParam.SetAttribute("Name", verificationName[index].ToString());
                                        safeParam.SetAttribute("Value", verificationValue[index].ToString());
                                        safeParamsNode.AppendChild(safeParam);
                                    }
                                    // The finished XML is stored in the instance variable and
                                    // marked as fully loaded; GetSpecificData reads it back from
                                    // there.
                                    devData.GetVariable("SafeParameterization").ValueStr = xmlVerification.InnerXml;
                                    devData.GetVariable("SafeParameterization").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                    state = States.doneOk;


                        }
                        else
                            state = States.doneOk;
                    }
                    break;

                case States.doneOk:

                    progress = new ProgressInfo(jobType, "", 100, false);
                    // Success comes only from the last packet status. This lets the failure
                    // branches reach this state without setting Success themselves.
                    Success = commStatus == (int)NetCommWrapper.VVOCommState.OK;
                    jobDone = true;
                    break;
            }

        }
        #endregion

        #region Release

        /// <summary>
        /// Releases the job and all allocated resources
        /// </summary>
        public override void Release()
        {
            // Only the packet currently held in comm is released; earlier packets were replaced as
            // each state created a new one.
            if (comm != null)
                comm.Release();
        }

        #endregion

        #region GetSpecificData

        /// <summary>
        /// Is called by JobResultEvent handler
        /// </summary>
        /// <param name="res"></param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Both branches return the SafeParameterization text. After a failure this is whatever
            // value the variable already held, together with the error info.
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
            {
                res.SpecificData = devData.GetVariable("SafeParameterization").ValueStr; ;
                res.Success = 1;
            }
            else
            {
                res.SpecificData = devData.GetVariable("SafeParameterization").ValueStr; ;
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                res.Success = 0;
            }
        }
        #endregion
    }

    #endregion
}
