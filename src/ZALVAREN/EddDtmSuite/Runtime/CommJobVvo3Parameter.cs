/*
 * Runs one parameter upload or download as a communication job that advances one step per doJob
 * call. The constructor reads attributes from the request XML into a type number, an index,
 * subindices, a direction and request bytes. The first doJob call either rejects the values or
 * builds and sends a packet. Later calls poll the packet until it finishes, then store its status
 * and response. GetSpecificData turns that stored state into a "transaction" XML result, and
 * commStatus decides which attributes and error information it fills in.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobVvo3Parameter: CommJob
    {
        private string direction;
        private int vvoType;
        private int parameterIndex;
        /// <summary>
        /// The subindex text as given, kept so GetSpecificData can echo it back unchanged.
        /// </summary>
        private string szParameterSubIndex;
        /// <summary>
        /// The subindex text parsed into numbers; it is empty when the attribute is missing or
        /// empty.
        /// </summary>
        private int[] parameterSubIndex;
        private byte[] reqData;
        private byte[] respData;
        /// <summary>
        /// Set to 6 on cancel and 5 on invalid input, otherwise taken from the finished packet;
        /// GetSpecificData branches on it.
        /// </summary>
        private int commStatus;
        private int parameterStatus = 0;
        /// <summary>
        /// Stays false until the packet is sent, and after that makes doJob poll instead of
        /// building a packet.
        /// </summary>
        private bool waiting = false;
        /// <summary>
        /// Stays null until a packet is built, so Release must check it.
        /// </summary>
        private CommPacket comm;

        public CommJobVvo3Parameter(JobRequestData initData, NetCommWrapper commServer, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.jobType = JobTypes.singleVvo3Parameter;
            // specificData must contain an xml document with
            //  VVOType, ParameterIndex, ParameterSubIndex, Direction ("up","down"), RequestData
            XmlDocument xmlDoc = new XmlDocument();
            // LoadXml throws on malformed XML, so a bad request fails while the job is being
            // built.
            xmlDoc.LoadXml(initData.SpecificData);
            string szVVOType = xmlDoc.DocumentElement.GetAttribute("VVOType");
            // A missing VVOType attribute defaults to type 3; any other non-numeric text makes
            // int.Parse throw.
            if (szVVOType == "")
                vvoType = 3;
            else
                vvoType = int.Parse(szVVOType);
            parameterIndex = DtmLibrary.DtmMethodsBase.IntParse(xmlDoc.DocumentElement.GetAttribute("ParameterIndex"));
            this.szParameterSubIndex = xmlDoc.DocumentElement.GetAttribute("ParameterSubIndex");
            // Subindices are separated by ';', so "3;7" gives the two values 3 and 7.
            string[] arrParameterSubIndex = szParameterSubIndex.Split(new char[] { ';' });
            int numParameterSubIndex;
            // Splitting "" still returns one empty element, so this check yields zero subindices
            // instead of trying to parse "".
            if (szParameterSubIndex == "")
                numParameterSubIndex = 0;
            else
                numParameterSubIndex = arrParameterSubIndex.Length;
            parameterSubIndex = new int[numParameterSubIndex];
            for (int i = 0; i < numParameterSubIndex; i++)
                parameterSubIndex[i] = DtmLibrary.DtmMethodsBase.IntParse(arrParameterSubIndex[i]);
            this.direction = xmlDoc.DocumentElement.GetAttribute("Direction");
            // RequestData is hex text; without it the request is an empty byte array, not null.
            if (xmlDoc.DocumentElement.GetAttribute("RequestData") != "")
            {
                reqData = DtmLibrary.ByteArray.HexToBytes(xmlDoc.DocumentElement.GetAttribute("RequestData"));
            }
            else 
            {
                reqData = new byte[0];
            }
            respData = new byte[0];
        }


        protected override void doJob()
        {
            // Cancellation is checked first on every call, so it wins over both sending and
            // polling.
            if (releaseRequest)
            {
                lastError = "Canceled";
                Success = false;
                jobDone = true;
                commStatus = 6;
            }
            else if (!waiting)
            {
                // Build CommPacket
                if ((vvoType == 3) && 
                    ((parameterIndex < 0) || (parameterIndex > 65535)
                    || (parameterSubIndex.Length != 1)
                    || (parameterSubIndex[0] > 255)
                    || (parameterSubIndex[0] < 0)))
                {
                    lastError = "invalid index";
                    Success = false;
                    jobDone = true;
                    commStatus = 5;
                    return;
                }
                else if ((vvoType == 1) && ((parameterIndex < 0) || (parameterIndex > 255) ))
                {
                    lastError = "invalid parameter number";
                    Success = false;
                    jobDone = true;
                    commStatus = 5;
                    return;
                }
                else if ((vvoType == 2) && ((parameterIndex < 0) || (parameterIndex > 65535) ))
                {
                    lastError = "invalid parameter number";
                    Success = false;
                    jobDone = true;
                    commStatus = 5;
                    return;
                }
                else if ((vvoType < 1) || (vvoType > 3))
                {
                    lastError = "invalid VVO type";
                    Success = false;
                    jobDone = true;
                    commStatus = 5;
                    return;
                }

                // Any direction other than "up", including an empty one, is handled as a download.
                if (direction == "up")
                {
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    if (vvoType == 3)
                    {
                        // The byte cast cannot truncate, because the checks above keep the
                        // subindex within 0 to 255.
                        comm.AddParameterG3(1, parameterIndex, (byte)this.parameterSubIndex[0]);
                        // An upload sends request bytes only if some were given.
                        if (reqData.Length > 0)
                            comm.SetDataAsByteArray(1, reqData);
                    }
                    else
                        comm.AddParameter(1, parameterIndex, vvoType == 2, parameterSubIndex);
                }
                else
                {
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    if (vvoType == 3)
                        comm.AddParameterG3(1, parameterIndex, (byte)this.parameterSubIndex[0]);
                    else
                        comm.AddParameter(1, parameterIndex, vvoType == 2, parameterSubIndex);
                    // A download always attaches the request bytes, even when the array is empty.
                    comm.SetDataAsByteArray(1, reqData);
                }
                // Send
                comm.SendAsync();
                // Because this flag is now set, the next doJob call polls the packet instead of
                // sending another one.
                waiting = true;
            }
            else
            {
                // PollAsync returning true means the exchange has finished and its results can be
                // read.
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                    {
                        respData = comm.GetDataArray(1);
                        Success = true;
                        lastError = string.Empty;
                        parameterStatus = comm.GetParameterStatus(1);
                    }
                    else if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                    {
                        lastError = "E"+comm.GetParameterStatus(1).ToString();
                        Success = false;
                        parameterStatus = comm.GetParameterStatus(1);
                    }
                    else
                    {
                        lastError = "E" + commStatus.ToString();
                        Success = false;
                    }
                    // The packet is released only after its data and statuses have been read.
                    comm.Release();
                    jobDone = true;
                }
            }
        }

        /// <summary>
        /// Frees the packet if one was built; comm is still null if the job was canceled or
        /// rejected before sending.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }


        public override void GetSpecificData(ref CommServiceResult res)
        {
            XmlDocument outResult = new XmlDocument();
            outResult.LoadXml("<transaction/>");
            outResult.DocumentElement.SetAttribute("VVOType", this.vvoType.ToString());
            outResult.DocumentElement.SetAttribute("ParameterIndex", this.parameterIndex.ToString());
            outResult.DocumentElement.SetAttribute("ParameterSubIndex", this.szParameterSubIndex);
            outResult.DocumentElement.SetAttribute("commStatus", this.commStatus.ToString());
            outResult.DocumentElement.SetAttribute("errorMsg", "");
            // The literal values 0 and 1 select the success and device-error cases; every other
            // value, including 5 and 6 set by doJob, falls through to the error message branch.
            if (commStatus == 0)
            {
                if (respData != null)
                {
                    outResult.DocumentElement.SetAttribute("responseData", DtmLibrary.ByteArray.BytesToHex(this.respData));
                }
                else
                {
                    outResult.DocumentElement.SetAttribute("responseData", "");
                }
                outResult.DocumentElement.SetAttribute("parameterStatus", this.parameterStatus.ToString());
            }
            else if (commStatus == 1)
            {
                // The parameter status becomes the error code and lastError becomes its text.
                res.ErrInfo = new CsrErrorInfo(parameterStatus.ToString(), lastError);
                outResult.DocumentElement.SetAttribute("parameterStatus", this.parameterStatus.ToString());
            }
            else
            {
                // If there is no stored message, the fallback text comes from the dictionary.
                if (lastError != "")
                    outResult.DocumentElement.SetAttribute("errorMsg", lastError);
                else
                    outResult.DocumentElement.SetAttribute("errorMsg", this.dictionary.Text("devA_sId_3") );
            }
            res.SpecificData = outResult.OuterXml;
        }

        /// <summary>
        /// Builds a finished, failed result with commStatus 4 and the same dictionary text, for use
        /// when no job can be run.
        /// </summary>
        public static CommServiceResult GetSpecificDataNoConnection(TextProvider dictionary)
        {
            CommServiceResult csr = new CommServiceResult();
            XmlDocument outResult = new XmlDocument();
            outResult.LoadXml("<transaction/>");
            outResult.DocumentElement.SetAttribute("commStatus", "4");
            outResult.DocumentElement.SetAttribute("errorMsg", dictionary.Text("devA_sId_3") );
            csr.ErrInfo = new CsrErrorInfo("4", dictionary.Text("devA_sId_3"));
            csr.Finished = "1";
            csr.Success = 0;
            csr.SpecificData = outResult.OuterXml;
            return csr;
        }

    }
}
