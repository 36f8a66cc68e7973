/*
 * Runs parameter transactions through a DTM connection point as a polled state machine behind the
 * CommBase interface. The constructor binds the connection point and reads device details from its
 * info XML. StartTransaction only stores the TransactionManager and arms the machine; each later
 * DoCyclicJobs call either sends the current item as an XML request or consumes the response the
 * DTM callback left behind. Items are handled in order by CurrentTransactionIndex until the list
 * ends or a communication-level error stops the run, and completion is reported through
 * SendCommActionFinished. The DTM's other callbacks only set flags that the owner reads through
 * the properties.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace ZALVAREN.Comtest
{
    internal class DtmCommunication : CommBase
    {
        /// <summary>
        /// A transaction goes transactionStart → transactionPollResponse and back to
        /// transactionStart for each item, returning to ready after the last item or on error; only
        /// ready counts as online and ready for a transaction.
        /// </summary>
        public enum CommState
        {
            uninitialized,
            ready,
            transactionStart,
            transactionPollResponse
        }

        private CommState state = CommState.uninitialized;
        private FormMain parent;
        private string remoteDtmId;
        private DalroNix.ClientConnectionPointClass remoteDtm;
        /// <summary>
        /// Latest response XML from the DTM callback; empty means none is pending. It is written in
        /// the callback and taken in DoCyclicJobs, both under lock(this).
        /// </summary>
        private string responseDataXml = "";
        private bool closeAppReq;
        private bool connected;
        private bool connectedChanged;
        private bool activateApplication;
        private int vvoRevision;
        private string label;
        private int deviceId;
        private int subDeviceTypeId;
        private string fieldbus;

        public string Label
        {
            get { return label; }
        }
        public int DeviceId
        {
            get { return deviceId; }
        }
        public int SubDeviceTypeId
        {
            get { return subDeviceTypeId; }
        }
        public string Fieldbus
        {
            get { return fieldbus; }
        }
        public bool CloseAppRequest
        {
            get { return closeAppReq; }
        }
        public int VvoRevision
        {
            get { return vvoRevision; }
        }
        /// <summary>
        /// Set by the DTM callback; the setter lets the owner clear the flag after acting on it.
        /// </summary>
        public bool ActivateApplication
        {
            get { return activateApplication; }
            set { activateApplication = value; }
        }
        /// <summary>
        /// Set by the connection-state callback; the owner may clear it once handled.
        /// </summary>
        public bool ConnectedChanged
        {
            get { return connectedChanged; }
            set { connectedChanged = value; }
        }
        public bool Connected
        {
            get { return connected; }
        }

        /// <summary>
        /// Links to the DTM's connection point registered under remoteDtmId; its info XML gives
        /// Label, DeviceId, SubDeviceTypeId, Fieldbus and VvoRevision. An unknown id leaves no
        /// connection point and lastError set.
        /// </summary>
        public DtmCommunication(string remoteDtmId, FormMain parent)
        {
            this.remoteDtmId = remoteDtmId;
            this.parent = parent;
            remoteDtm = new DalroNix.ClientConnectionPointClass();
            remoteDtm.OnTransactionResponse += remoteDtm_OnTransactionResponse;
            remoteDtm.OnConnectionStateChanged += remoteDtm_OnConnectionStateChanged;
            remoteDtm.CloseAppllicationRequest += remoteDtm_CloseAppllicationRequest;
            remoteDtm.ActivateApplicationRequest += remoteDtm_ActivateApplicationRequest;
            // Init takes the DTM id and hands back the info XML through the same reference.
            string info = remoteDtmId;
            if (!remoteDtm.Init(ref info))
            {
                remoteDtm = null;
                lastError = "DTM " + remoteDtmId + " not found";
                return;
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver the info XML cannot pull in external resources while it is parsed.
            doc.XmlResolver = null;
            doc.LoadXml(info);
            label = doc.DocumentElement.GetAttribute("Label");
            // A missing or non-numeric attribute leaves the value 0, since TryParse writes 0 when
            // it fails.
            int.TryParse(doc.DocumentElement.GetAttribute("DeviceId"), out deviceId);
            int.TryParse(doc.DocumentElement.GetAttribute("SubDeviceTypeId"), out subDeviceTypeId);
            fieldbus = doc.DocumentElement.GetAttribute("Fieldbus");
            int.TryParse(doc.DocumentElement.GetAttribute("VvoRevision"), out vvoRevision);
        }

        private void remoteDtm_ActivateApplicationRequest() { activateApplication = true; }
        private void remoteDtm_OnConnectionStateChanged(ref bool connected)
        {
            // Only a real change sets the flag; a repeated report of the same state clears it
            // again.
            connectedChanged = (this.connected != connected);
            this.connected = connected;
        }
        private void remoteDtm_CloseAppllicationRequest() { closeAppReq = true; }
        private void remoteDtm_OnTransactionResponse(ref string data) { lock (this) { responseDataXml = data; } }

        /// <summary>
        /// No link is set up here: this and ConnectToDevice only mark the object ready, and the
        /// address is not used.
        /// </summary>
        public override CommBase.ReturnCode InitConnection()
        {
            state = CommState.ready;
            return ReturnCode.ok;
        }
        public override ReturnCode ConnectToDevice( string address )
        {
            state = CommState.ready;
            return ReturnCode.ok;
        }
        public override ReturnCode DisconnectDevice() 
        {
            state = CommState.uninitialized;
            return ReturnCode.ok;
        }
        /// <summary>
        /// Always reports error; no live list is gathered through a DTM.
        /// </summary>
        public override CommBase.ReturnCode GetLivelist()
        {
            return CommBase.ReturnCode.error;
        }
        public override bool IsReadyForTransaction()
        {
            return state == CommState.ready;
        }
        public override bool IsConnectionOnline()
        {
            return state == CommState.ready;
        }
        /// <summary>
        /// Returns busy at once; the work happens in later DoCyclicJobs calls, starting at
        /// trManager's current index. Error fields and the status byte are reset first, so the
        /// previous transaction's result does not carry over.
        /// </summary>
        public override CommBase.ReturnCode StartTransaction( TransactionManager trManager )
        {
            this.trManager = trManager;
            lastError = "";
            LastErrorStatus = "";
            vvoStatusByte = "0";
            state = CommState.transactionStart;
            return ReturnCode.busy;
        }
        /// <summary>
        /// Returns ok while idle, busy while an item is pending or awaiting its response, and ok or
        /// error on the call that ends the run.
        /// </summary>
        public override ReturnCode DoCyclicJobs()
        {
            ReturnCode prc = ReturnCode.busy;
            switch (state)
            {
                case CommState.uninitialized:
                case CommState.ready:
                    prc = ReturnCode.ok;
                    break;

                case CommState.transactionStart:
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml("<transaction/>");

                        TransactionItem ti = trManager.Items[trManager.CurrentTransactionIndex];
                        // Direction is "up" for uploads and "dn" for every other operation.
                        doc.DocumentElement.SetAttribute("Direction", ti.Operation == TransactionItem.Operations.upload ? "up" : "dn");
                        if(ti.TransactionDefinition is Vvo3Transaction)
                        {
                            doc.DocumentElement.SetAttribute("VVOType", "3"); // "" if parameter not supported
                            doc.DocumentElement.SetAttribute("ParameterIndex", ti.TransactionDefinitionVVO3.Index.ToString());
                            doc.DocumentElement.SetAttribute("ParameterSubIndex", ti.TransactionDefinitionVVO3.SubIndex.ToString());
                            if (ti.Operation == TransactionItem.Operations.upload)
                                lastRequest = ti.GetUploadRequestData();
                            else
                                lastRequest = ti.GetRequestData();
                            doc.DocumentElement.SetAttribute("RequestData", BytesToHex(lastRequest));
                        }
                        else
                        {
                            doc.DocumentElement.SetAttribute("VVOType", ti.TransactionDefinitionVVO1.bEscPara ? "2" : "1"); // "" if parameter not supported
                            doc.DocumentElement.SetAttribute("ParameterIndex", ti.TransactionDefinitionVVO1.paraNo.ToString());
                            string si = "";
                            // Sub-indices are joined with ";", e.g. idxUsed {1, 4, 7} gives
                            // "1;4;7".
                            for (int i = 0; i < ti.TransactionDefinitionVVO1.ContentVVO1.idxUsed.Length; i++)
                            {
                                if (si != "") si += ";";
                                si += ti.TransactionDefinitionVVO1.ContentVVO1.idxUsed[i].ToString();
                            }
                            doc.DocumentElement.SetAttribute("ParameterSubIndex", si);

                            // create request data for DTM
                            VvoParameter vp = new VvoParameterG12(ti.TransactionDefinitionVVO1.bEscPara, ti.TransactionDefinitionVVO1.paraNo, ti.TransactionDefinitionVVO1.ContentVVO1.idxUsed, ti.TransactionDefinitionVVO1.ContentVVO1.dataPart, ti.TransactionDefinitionVVO1.dataType);
                            byte[] tlg;
                            if (ti.Operation == TransactionItem.Operations.upload)
                                tlg = vp.GetUploadBytes();
                            else
                                tlg = vp.GetDownloadBytes();

                            // Only part of the built telegram goes to the DTM: bytes tlg[1]+2
                            // through tlg[0]-1. For example, tlg[0]=10 and tlg[1]=3 copy the five
                            // bytes at positions 5 to 9.
                            byte[] vvo1Request = new byte[tlg[0] - 2 - tlg[1]];
                            for (int i = 0; i < vvo1Request.Length; i++)
                                vvo1Request[i] = tlg[tlg[1] + 2 + i];
                            lastRequest = vvo1Request; 
                            doc.DocumentElement.SetAttribute("RequestData", BytesToHex(lastRequest));
                        }
                        // The request is logged and sent once; switching to polling makes the
                        // following calls wait for the response instead of resending.
                        string request = doc.OuterXml;
                        parent.NotifyDebugEvent( "Req:  " + request, "", "", "");
                        remoteDtm.TransactionRequest(ref request);
                        state = CommState.transactionPollResponse;
                    }
                    break;

                case CommState.transactionPollResponse:
                    // Taking and clearing the pending response in one locked step means each
                    // response is consumed only once.
                    string response = "";
                    lock (this)
                    {
                        response = this.responseDataXml;
                        this.responseDataXml = "";
                    }
                    // With no response yet the state is kept and busy is returned.
                    if (response.Length > 0)
                    {
                        parent.NotifyDebugEvent("Resp: " + response, "", "", "");
                        TransactionItem ti = trManager.Items[trManager.CurrentTransactionIndex];
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.LoadXml(response);
                        if (doc.DocumentElement != null)
                        {
                            // commStatus 0 and 1 both count as a finished exchange: the item gets
                            // its result and the run moves on. 0 marks the parameter as
                            // successful, 1 marks it failed with parameterStatus. Any other value
                            // stops the run.
                            if (doc.DocumentElement.GetAttribute("commStatus") == "0" || doc.DocumentElement.GetAttribute("commStatus") == "1")
                            {
                                // nur Sensor und NICHT DtmDevice beachten. DtmDevice liefert immer Ok. Wenn keine Kommunikation, dann keine Fehlerbehandlung gewünscht/gefordert
                                if(ti.TransactionDefinition is Vvo3Transaction)
                                {
                                    if(doc.DocumentElement.GetAttribute("commStatus") == "0")
                                    {
                                        ti.ValidResponse = true;
                                        ti.ResponseState = 0;
                                        // The status goes to the first content entry only, and an
                                        // empty Content array is skipped.
                                        if(ti.TransactionDefinitionVVO3.Content.Length >= 1)
                                            ti.TransactionDefinitionVVO3.Content[0].status = doc.DocumentElement.GetAttribute("parameterStatus");
                                        ti.SetResponseData(HexToBytes(doc.DocumentElement.GetAttribute("responseData")));
                                        lastResponse = HexToBytes(doc.DocumentElement.GetAttribute("responseData")); 
                                    }
                                    else
                                    {
                                        ti.ValidResponse = false;
                                        if(ti.TransactionDefinitionVVO3.Content.Length >= 1)
                                            ti.TransactionDefinitionVVO3.Content[0].status = doc.DocumentElement.GetAttribute("parameterStatus");
                                        lastError = "Telegram status: " + doc.DocumentElement.GetAttribute("parameterStatus") + 
                                            " (" + VvoTelegram.GetStatusText( doc.DocumentElement.GetAttribute("parameterStatus") ) + ")";
                                        LastErrorStatus = doc.DocumentElement.GetAttribute("parameterStatus");
                                        lastResponse = null; 
                                        vvoStatusByte = LastErrorStatus;
                                    }
                                }
                                else // must be Vvo1_2
                                {
                                    if (doc.DocumentElement.GetAttribute("commStatus") == "0") 
                                    {
                                        if (doc.DocumentElement.GetAttribute("VVOType") == "") // means: parameter is not supported
                                        {
                                            MessageBox.Show("DTM interface for VVO1+2 parameters not supported", 
                                                Assembly.GetExecutingAssembly().GetName().Name, 
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            ti.ValidResponse = false;
                                            lastError = "DTM interface for VVO1+2 parameters not supported";
                                            LastErrorStatus = "128";
                                            lastResponse = null; 
                                            state = CommState.ready;
                                            SendCommActionFinished( ReturnCode.error );
                                            prc = ReturnCode.error;
                                        }
                                        else
                                        {
                                            ti.ValidResponse = true;
                                            ti.ResponseState = 0;
                                            ti.TransactionDefinitionVVO1.ContentVVO1.status = doc.DocumentElement.GetAttribute("parameterStatus");
                                            lastResponse = HexToBytes(doc.DocumentElement.GetAttribute("responseData"));
                                            // Uploads are valid only if SetResponseData accepts
                                            // the data, and its error is copied to lastError;
                                            // downloads keep no response data.
                                            if (ti.Operation == TransactionItem.Operations.upload)
                                            {
                                                if (ti.SetResponseData(lastResponse))
                                                {
                                                    ti.ValidResponse = true;
                                                }
                                                else
                                                {
                                                    ti.ValidResponse = false;
                                                    lastError = ti.lastError;
                                                }
                                                ti.ClearDataFieldsIfNoResponseData = true;
                                            }
                                            else
                                            {
                                                ti.ResponseData = null;
                                                ti.ValidResponse = true;
                                                ti.ClearDataFieldsIfNoResponseData = false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ti.ValidResponse = false;
                                        ti.TransactionDefinitionVVO1.ContentVVO1.status = doc.DocumentElement.GetAttribute("parameterStatus");
                                        lastError = "Telegram status: " + doc.DocumentElement.GetAttribute("parameterStatus") +
                                            " (" + VvoTelegram.GetStatusText(doc.DocumentElement.GetAttribute("parameterStatus")) + ")";
                                        LastErrorStatus = doc.DocumentElement.GetAttribute("parameterStatus");
                                        lastResponse = null;
                                        vvoStatusByte = LastErrorStatus;
                                    }
                                }

                                // After the last item the run ends with ok even if some items were
                                // marked invalid, so callers have to check each item's
                                // ValidResponse.
                                trManager.CurrentTransactionIndex++;
                                if (trManager.CurrentTransactionIndex < trManager.Items.Count)
                                {
                                    state = CommState.transactionStart;
                                }
                                else
                                {
                                    state = CommState.ready;
                                    SendCommActionFinished( ReturnCode.ok );
                                    prc = ReturnCode.ok;
                                }
                            }
                            else
                            {
                                // Any other commStatus is a communication failure: the run stops
                                // at this item and later items are not sent.
                                ti.ValidResponse = false;
                                lastError = "Communication Error " + doc.DocumentElement.GetAttribute("errorMsg"); 
                                LastErrorStatus = "128";
                                state = CommState.ready;
                                SendCommActionFinished(ReturnCode.error);
                                prc = ReturnCode.error;
                            }
                        }
                        else
                        {
                            // A response without a root element is treated as the same
                            // communication failure.
                            ti.ValidResponse = false;
                            lastError = "Communication Error";
                            LastErrorStatus = "128";
                            state = CommState.ready;
                            SendCommActionFinished(ReturnCode.error);
                            prc = ReturnCode.error;
                        }
                    }
                    break;
                
            }
            return prc;
        }
        /// <summary>
        /// Drops the connection point reference, so later OnApplicationClosed calls do nothing.
        /// </summary>
        public override void Close()
        {
            if (remoteDtm != null)
            {
                remoteDtm = null;
            }
            state = CommState.uninitialized;
        }
        public override void Cancel()
        {
        }

        /// <summary>
        /// Passes dataChanged to the DTM by reference; does nothing after Close or when the
        /// constructor found no DTM.
        /// </summary>
        public void OnApplicationClosed(bool dataChanged)
        {
            if (remoteDtm != null)
                remoteDtm.ApplicationClosed(ref dataChanged);
        }
    }
}
