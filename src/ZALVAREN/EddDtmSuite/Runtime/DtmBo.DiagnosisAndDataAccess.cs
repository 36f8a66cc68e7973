using System;
using System.IO;

using System.Diagnostics;
using System.Windows.Forms;

using System.Threading;

using VvoCommWrapper;


using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.PictureGeneration;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.LocalTimeEvents;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using Jigfdt.Fdt100;
using Jigfdt.COMInterop;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public partial class DtmBo : IDtm, IDtmInformation, IFdtEvents, IDtmParameter, IDtmActiveXInformation, IDtmOnlineParameter, IDtmChannel,
        UCOMIPersist, UCOMIPersistPropertyBag, UCOMIPersistStreamInit, VVO.EddDtmSuite.Runtime.IDtmBo, IDtmOnlineDiagnosis, IDtmDocumentation,
        IDtmSingleDeviceDataAccess, IDtmSingleInstanceDataAccess,
        IDtm2, IDtmInformation2, IDtmDiagnosis, IDtmHardwareIdentification
    {

        #region IDtmChannel Members

        /// <summary>
        /// Builds the channel collection for the host. Returns null when the current state does not
        /// allow the call or when adding any channel throws.
        /// </summary>
        public IFdtChannelCollection GetChannels()
        {
            Debug.Write("+DtmBo ->IDtmChannel.GetChannels");

            if (FdtMethodCallCheck.CheckFdtState((int)eIDtmChannel.GetChannels, context.DtmState) == false)
            {
                return null;
            }

            FDTFUNCTIONSLib.ChannelDictionaryForFdtClass channelDictionary = new FDTFUNCTIONSLib.ChannelDictionaryForFdtClass();

            try
            {
                // We have to first add all communication channels so that they are the ones returned by the
                // dictionary for a query done by their ID! (We may have a base channel with same ID)
                foreach (FdtChannel thisChannel in channels)
                {
                    // Add takes the id by ref, so it needs a boxed local rather than the property
                    // itself.
                    object channelId = thisChannel.ChannelId;
                    Debug.Write("DtmBo ->IDtmChannel.GetChannels id=" + channelId.ToString());
                   if ((thisChannel is FdtCommunicationChannel) && (thisChannel.IsEnabled == true))
                    {
                        channelDictionary.Add((thisChannel as FdtCommunicationChannel).channel, ref channelId);
                    }

                }

                // The second pass adds only the non-communication channels. Disabled communication
                // channels are left out of the result entirely.
                foreach (FdtChannel thisChannel in channels)
                {
                    object channelId = thisChannel.ChannelId;
                    Debug.Write("DtmBo ->IDtmChannel.GetChannels id=" + channelId.ToString());
                    if (!(thisChannel is FdtCommunicationChannel))
                    {
                        // Non-communication channels are exposed through vbChannel, while
                        // communication channels use their channel member.
                        channelDictionary.Add(thisChannel.vbChannel, ref channelId);
                    }
                 }

            }
            catch (Exception e)
            {
                Debug.Write("-DtmBo ->IDtmChannel.GetChannels error="+e.Message);
                return null;
            }
            // This logs the count of the internal list, which can be higher than the number of
            // entries added, because disabled communication channels are skipped.
            Debug.Write("-DtmBo ->IDtmChannel.GetChannels Count=" + channels.Count.ToString());
            return channelDictionary;
        }

        #endregion

        public void GetClassID(out Guid pClassID)
        {
            pClassID = new Guid(classId);
        }

        public void InitNew()
        {
        }

        public void Load(Jigfdt.COMInterop.UCOMIPropertyBag pPropBag, Jigfdt.COMInterop.UCOMIErrorLog pErrorLog)
        {
        }

        public void Save(Jigfdt.COMInterop.UCOMIPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties)
        {
        }

        /// <summary>
        /// The reported maximum stream size is a fixed 100000 bytes. It becomes 0 when the state
        /// check rejects the call.
        /// </summary>
        public void GetSizeMax(out long pcbSize)
        {
            if (FdtMethodCallCheck.CheckFdtState((int)eIPersist.GetSizeMax, context.DtmState) == false)
            {
                pcbSize = 0;
            }
            else
                pcbSize = 100000;
        }

        /// <summary>
        /// This always reports the object as not dirty.
        /// </summary>
        public int IsDirty()
        {
            return 0;
        }

        /// <summary>
        /// Restores offline and online device data from the host stream. The state is forced to
        /// initialisation first, so that the Load state check is made against that state rather
        /// than the previous one.
        /// </summary>
        public void Load(System.Runtime.InteropServices.UCOMIStream pStm)
        {
            context.DtmState = FdtTypes.FdtStates.up;
            
            if (FdtMethodCallCheck.CheckFdtState((int)eIPersist.Load, context.DtmState) == false)
            {
                return;
            }
            // With null arguments the object only acts as a reader. The data comes from ReadData
            // below.
            PersistentDataDevice01 pd = new PersistentDataDevice01(null,null);


            // Falls die Gerätedaten von offline.dat geladen werden sollen, dann müssen die Daten vorher geladen werden
            if (pd.ReadData(pStm) == true)
            {
                // The sub-device type read from the offline data becomes the device type id of the
                // context. Documentation and navigation loading depend on it.
                devData = pd.GetOfflineData();
                onlineData = pd.GetOnlineData();
                context.DeviceTypeId = devData.GetVariable("SubDeviceType").ValueStr;
            }
            else
            {
                // DtmManualDownload erstellt gelegentlich solche Daten, dafür wird keine Meldung ausgegeben
                if (pd.ReadIdentifier[0] == 0x93 && pd.ReadIdentifier[1] == 0xB2 && pd.ReadIdentifier[2] == 0x00 && pd.ReadIdentifier[3] == 0x00)
                {
                }
                else
                {
                    // A failed read leaves devData and onlineData as they were before the call.
                    // The code below still dereferences devData, so it must already exist.
                    MessageBox.Show("DtmBO-UCOMIPersistStreamInit::Load() Fehler beim Laden der Daten");
                }
            }

            // The state moves straight to prepared even when reading failed.
            context.DtmState = FdtTypes.FdtStates.existing_created;	// eine Stufe übersprungen
            devData.Persistent = 1;
        }

        /// <summary>
        /// Writes offline and online data to the host stream. Afterwards it notifies the host of
        /// the persistence change and of the new parameter set.
        /// </summary>
        public void Save(System.Runtime.InteropServices.UCOMIStream pStm, bool fClearDirty)
        {
            if (FdtMethodCallCheck.CheckFdtState((int)eIPersist.Save, context.DtmState) == false)
            {
                return;
            }

            PersistentDataDevice01 pd = new PersistentDataDevice01(devData,onlineData);

            // The result of WriteData is ignored. The data is marked as loaded and the
            // notifications are sent even if writing failed.
            if (pd.WriteData(pStm) == true)
            {
            }


            devData.Persistent = 1;

            sendPersistenceChanged();

            // Lock auf null setzen wenn gesetzt (beim Cursorloeschen von FDTContainer nicht aufgerufen)
            if (fdtLock.LockedBy == 0)
            {
                // The unlock is attempted only when LockedBy is 0. A failure is reported to the
                // host as an error message and not thrown.
                bool bU = fdtLock.UnlockData();
                if (bU == false) context.SpecificFunctionContext.DtmEvents.OnErrorMessage(context.DtmSystemTag, "UnlockData failed");
            }
            try
            {
                // Serialization or event errors are only traced, so Save itself never fails
                // because of this notification.
                context.SpecificFunctionContext.DtmEvents.OnParameterChanged(context.DtmSystemTag, devData.Serialize());
            }
            catch (Exception e)
            {
                Debug.WriteLine("+DtmBo ->DtmEvents.OnParameterChanged Error:" + e.Message);
            }
        }
        #region IDtmOnlineDiagnosis
        /// <summary>
        /// Comparison of the Device Type Managers DTM offline parameters with the online parameters of the device
        /// </summary>
        /// <returns></returns>
        string IDtmOnlineDiagnosis.Compare()
        {
            Debug.WriteLine("IDtmOnlineDiagnosis.Compare");
            // The XML header is built before the state and lock checks. An empty string rather
            // than XML is returned when either check fails.
            string returnXmlString = @"<FDT xmlns=""x-schema:DTMOnlineCompareSchema.xml"" " +
                                             @"xmlns:fdt=""x-schema:FDTDataTypesSchema.xml"">" + "\n";

            if (FdtMethodCallCheck.CheckFdtState((int)eIDtmOnlineDiagnosis.Compare, context.DtmState) == false)
            {
                return "";
            }
            if (fdtLock.GetLock(FdtLock.LockSrc.lockedByUpload) == false)
            {
                return "";
            }

            Debug.WriteLine("Start Compare");
            bCompareRuns = true;

            // launch try to read data from device
            JobRequestData jrd = new JobRequestData();
            // A fixed invoke id lets CompareEnd recognise the completion and lets the job be found
            // in the list below. It also means only one compare can be identified at a time.
            jrd.FdtInvokeId = "Compare";			// don't use fdt invokeId to prevent genrating two at the same time
            jrd.JobType = CommJob.JobTypes.onlineCompareFdt;
            if (newCommJob(jrd) == true)
            {
                {
                    // The 5-minute limit applies only until the job reaches the running state.
                    // Once it is running, the loop waits for CompareEnd with no timeout.
                    DateTime endTime = DateTime.Now.AddMinutes(5);
                    bool bRunning = false;
                    CommJob actjob = null;
                    foreach (CommJob job in jobs.Items)
                    {
                        // If several jobs share the id, the last match wins. actjob stays null if
                        // no job matches, and it is dereferenced inside the loop.
                        if (job.FdtInvokeId == jrd.FdtInvokeId) actjob = job;
                    }

                    // This is a blocking wait on the calling thread. DoEvents keeps messages
                    // pumping so the job and its completion callback can run, which also lets
                    // other UI events re-enter during the wait.
                    while (bCompareRuns)
                    {
                        Thread.Sleep(10);
                        Application.DoEvents();

                        if (!bRunning)
                        {
                            if (DateTime.Now >= endTime)
                            {
                                bCompareRuns = false;
                                // Timeout is reported with the same -1 code as a communication
                                // failure, so both produce the noConnection element below.
                                iCompareResult = -1;		// Timeout
                                Debug.WriteLine("Compare Timeout");
                            }
                            if (actjob.JobState == CommJob.JobStates.inWork)
                            {
                                bRunning = true;
                                Debug.WriteLine("Compare Job runns");
                            }
                        }
                    }
                    Debug.WriteLine("End Compare with " + (iCompareResult == 1).ToString() + " result");
                    // A result of 1 means equal and -1 means no connection. Any other value means
                    // not equal.
                    if (iCompareResult == 1) returnXmlString += @"	<CompareResult statusFlag=""equal""/>" + "\n";
                    else if (iCompareResult == -1) returnXmlString += @"	<fdt:CommunicationError communicationError=""noConnection"" tag=""""/>" + "\n";
                    else
                    {
                        returnXmlString += @"	<CompareResult statusFlag=""notEqual"">" + "\n";
                        returnXmlString += @"	</CompareResult>" + "\n";
                    }

                }
            }
            else
            {
                returnXmlString += @"	<fdt:CommunicationError communicationError=""noConnection"" tag=""""/>" + "\n";
                Debug.WriteLine("Compare: CommJob failed");
            }
            returnXmlString += @"</FDT>";
            return returnXmlString;
        }

        /// <summary>
        /// Request the Device Type Manager for the status of the device
        /// </summary>
        /// <returns>Schema File: DTMDeviceStatusSchema.xml</returns>
        public string GetDeviceStatus()
        {
            string returnXmlString = @"<FDT xmlns=""x-schema:DTMDeviceStatusSchema.xml"" " +
                                             @"xmlns:fdt=""x-schema:FDTDataTypesSchema.xml"">" + "\n";

            if (FdtMethodCallCheck.CheckFdtState((int)eIDtmOnlineDiagnosis.GetDeviceStatus, context.DtmState) == false)
            {
                Debug.WriteLine("GetDeviceData: false state");
                return "";
            }
            if (fdtLock.GetLock(FdtLock.LockSrc.lockedByUpload) == false)
            {

                Debug.WriteLine("GetDeviceData: Communication is locked");
                return "";
            }

            // Cleared only by GetDeviceStatusEnd. Unlike Compare, there is no timeout, so this
            // method waits until the job reports back.
            bDevStatusRuns = true;

            // launch try to read data from device
            JobRequestData jrd = new JobRequestData();
            // This fixed id must match the string checked in GetDeviceStatusEnd.
            jrd.FdtInvokeId = "GetDeviceStatus";		// don't use fdt invokeId to prevent genrating two at the same time
            jrd.JobType = CommJob.JobTypes.getDeviceStatus;
            if (newCommJob(jrd) == true)
            {
                {
                    while (bDevStatusRuns)
                    {
                        Thread.Sleep(10);
                        Application.DoEvents();
                    }
                    Debug.WriteLine("End GetDeviceData");
                    // A result of 0 means ok and -1 means a communication error. Any other value
                    // is reported as its own error number, for example 5 gives index "5" and name
                    // "Error Nr. 5".
                    if (iDevStatusResult == 0) returnXmlString += @"	<DtmDeviceStatus fdt:statusFlag=""ok"">" + "\n";
                    else if (iDevStatusResult == -1)
                    {
                        returnXmlString += @"	<DtmDeviceStatus fdt:statusFlag=""error"">" + "\n";
                        returnXmlString += @"		<fdt:StatusInformation>" + "\n";
                        returnXmlString += @"			<fdt:EnumeratorEntry index=""0"" name=""Communication Error""/>" + "\n";
                        returnXmlString += @"		</fdt:StatusInformation>" + "\n";
                    }
                    else
                    {
                        returnXmlString += @"	<DtmDeviceStatus fdt:statusFlag=""error"">" + "\n";
                        returnXmlString += @"		<fdt:StatusInformation>" + "\n";
                        returnXmlString = returnXmlString + @"			<fdt:EnumeratorEntry index=""" + iDevStatusResult.ToString() + @""" name=""Error Nr. " + iDevStatusResult.ToString() + @"""/>" + "\n";
                        returnXmlString += @"		</fdt:StatusInformation>" + "\n";
                    }
                }
            }
            else
            {
                // The failure path also opens DtmDeviceStatus. The closing tag is appended below
                // for every path, so each branch must leave exactly one element open.
                returnXmlString += @"	<DtmDeviceStatus fdt:statusFlag=""error"">" + "\n";
                returnXmlString += @"		<fdt:StatusInformation>" + "\n";
                returnXmlString += @"			<fdt:EnumeratorEntry index=""-1"" name=""Communication"" descriptor=""Communication error""/>" + "\n";
                returnXmlString += @"		</fdt:StatusInformation>" + "\n";
                Debug.WriteLine("GetDeviceData: CommJob failed");
            }
            returnXmlString += @"	</DtmDeviceStatus>" + "\n";
            returnXmlString += @"</FDT>" + "\n";
            return returnXmlString;
        }

        /// <summary>
        /// This is the completion callback for the compare job. It ends the wait loop in Compare
        /// only for the fixed "Compare" id.
        /// </summary>
        private void CompareEnd(string invokeId, int iResult)
        {
            if (invokeId == "Compare")
            {
                iCompareResult = iResult;
                bCompareRuns = false;
            }

        }

        /// <summary>
        /// This is the completion callback for the device status job. It ends the wait loop only
        /// for the fixed "GetDeviceStatus" id.
        /// </summary>
        private void GetDeviceStatusEnd(string invokeId, int iResult)
        {
            if (invokeId == "GetDeviceStatus")
            {
                iDevStatusResult = iResult;
                bDevStatusRuns = false;
            }

        }
        #endregion

        #region IDtmDocumentation
        /// <summary>
        /// Common documentation
        /// </summary>
        /// <param name="functionCall">Schema File: FDTDocumentationSchema.xml</param>
        /// <returns></returns>
        public string GetDocumentation(string functionCall)
        {
            // Any parse, loading or generation error yields an empty string instead of an
            // exception.
            string sReturn = "";

            try
            {
                FdtXmlDocument xmlRequest = new FdtXmlDocument(functionCall);
                FdtXmlElement xmlRoot = xmlRequest.SelectSingleElement("x:FDT/x:FDTFunctionCall");
                DtmFunctions.FunctionID iFunctionID = (DtmFunctions.FunctionID)DtmMethodsBase.IntParse(xmlRoot.GetAttribute("func:functionId"));

                ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Documentation documentation = new ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Documentation();

                // Set environment for documentation to allow full text mode
                // Documentation according to PADImplementation Guideline v02.00.00; Dec 2014
                // "Each manufacturer specific parameter object interacting with user (including the
                // classification object) shall provide the elements <HelpKey> and <ItemDescriptor> 
                // based on the FDT DTC schema.."
                // "...
                // Creation of general device documentation
                // The entry point to the creation of the documentation is the function call of 
                // IDtmDocumentation::GetDocumentation. If further elements – besides the short 
                // text of elements and the documentation of the DTM element status signal overview – 
                // shall be documented as well, the following approach is recommended:
                // The entry point for the implementation of the optional elements is testing the
                // attribute documentationMode of the FDT manufacturer's DevicetypeHeader class.
                // If this is set to value full text mode, the function call is to be regarded as full
                // request for documentation. Then, in addition to the short text of all elements
                // the following is recommended:
                // • Complete output of all data elements (also vendor-specific). Even data elements,
                // which can be accessed only at a special access level.
                // • Complete output of all labels of the ‘CommunicationState’ and 
                // ‘EventListDescription’ elements
                // • Listing all pictures of the device data files (into a subfolder Pictures). ..."
               ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.EventListLabels listLabels = VariableHandling.LoadEventListLabels(context);
               ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SelectionLists enumLists = VariableHandling.LoadEventListEnums(context);
               ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Pages pages = VariableHandling.LoadNavigationPages(context.DeviceTypeId, context);
               ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Treenodes treenodes = VariableHandling.LoadNavigationNodesTree(context.DeviceTypeId, context);
             ZALVAREN.EddDtmSuite.Runtime.PictureGeneration.SensorDocumentation.DtmPicturePath = context.DtmPicturePath;
             // The offline device data is the default source. The cases below that need live
             // values set up the environment again with onlineData.
             documentation.SetEnvironmentDeviceDocumentation(this.devData, this.parList,this.transactionsList, this.context, this.dictionary,
                       pages, treenodes, listLabels, enumLists, false, SensorDocumentation.PictureGenerator, PrintSelection.Default, thisDeviceInfo, null);
                switch (iFunctionID)
                {
                    case DtmFunctions.FunctionID.fdtOfflineParameterize:      // in diesem Fall werden die Geräteparameter ausgewertet
                        documentation.GenerateDocumentation("");
                        break;
                    case DtmFunctions.FunctionID.fdtOnlineParameterize:         // in diesem Fall müssen online-Parameter ausgewertet werden
                        documentation.SetEnvironmentDeviceDocumentation(this.onlineData, this.parList,this.transactionsList, this.context, this.dictionary,
                                                                     pages, treenodes, listLabels, enumLists, false,
                                                                     SensorDocumentation.PictureGenerator, PrintSelection.Default, thisDeviceInfo, null);
                        documentation.GenerateDocumentation("");
                        break;
                    case DtmFunctions.FunctionID.fdtObserve:
                        // Here the device info argument is null, whereas the other setups pass
                        // thisDeviceInfo.
                        documentation.SetEnvironmentDeviceDocumentation(this.onlineData, this.parList, this.transactionsList, this.context, this.dictionary,
                                                                     pages, treenodes, listLabels, enumLists, false,
                                                                     SensorDocumentation.PictureGenerator, PrintSelection.Default, null, null);
                        documentation.GenerateMeasValuesDocumentation(this.xeDynamicValues, this.thisDeviceInfo);
                        break;
                    case DtmFunctions.FunctionID.fdtDiagnosis:
                        documentation.GenerateDiagnosisDocumentation(this.xeDynamicValues, this.thisDeviceInfo, this.onlineData);
                        break;
                    case DtmFunctions.FunctionID.fdtConfiguration:
                        documentation.GenerateConfigurationDocumentation(this.xeDynamicValues, this.thisDeviceInfo);
                        break;
                    // The information and miscellaneous requests generate nothing extra. They
                    // still return whatever GetDocumentation produces from the environment set
                    // above.
                    case DtmFunctions.FunctionID.fdtIdentify:
                        break;
                    case DtmFunctions.FunctionID.fdtAssetManagement:
                        break;
                }
                sReturn = documentation.GetDocumentation(functionCall, false);
            }
            catch (Exception e)
            {
                sReturn = "";
                System.Diagnostics.Debug.WriteLine(e);
            }

            return sReturn;
        }
        #endregion

        #region IDtmSingleDeviceDataAccess
        /// <summary>
        /// Cancelation of an asynchronous request of the FDT host
        /// </summary>
        /// <param name="invokeId"></param>
        /// <returns></returns>
        public bool CancelRequest(string invokeId)
        {
            System.Diagnostics.Trace.WriteLine("DtmBo IDtmSingleDeviceDataAccess::CancelRequest " + invokeId);
            // This always reports success, whether or not a job with this id existed.
            jobs.FdtAbort(invokeId);
            return true;
        }

        /// <summary>
        /// Returns the list of available I/O parameter
        /// </summary>
        /// <param name="invokeId">Unique handle of the reply to read process</param>
        public void ItemListRequest(string invokeId)
        {
            // If the container does not implement the events interface, the request goes
            // unanswered.
            IDtmSingleDeviceDataAccessEvents fdtEvents = context.SpecificFunctionContext.FdtContainer as IDtmSingleDeviceDataAccessEvents;
            if (fdtEvents != null)
            {
                fdtEvents.OnItemListResponse(invokeId, singleDeviceParameterHandler.GetItemList());
            }
        }

        /// <summary>
        /// Reads the parameter of a selected list from the device
        /// </summary>
        /// <param name="invokeId">Unique handle of the reply to read process</param>
        /// <param name="itemSelectionList">One or several parameter to read </param>
        public void ReadRequest(string invokeId, string itemSelectionList)
        {
            System.Diagnostics.Trace.WriteLine("DtmBo IDtmSingleDeviceDataAccess::ReadRequest " + invokeId);

            JobRequestData jrd = new JobRequestData();
            // The platform string chooses the job variant. "P3" has its own read job.
            if (context.Plattform == "P3")
            {
                jrd.JobType = CommJob.JobTypes.singleDeviceDataFdtP3;
            }
            else
            {
                jrd.JobType = CommJob.JobTypes.singleDeviceDataFdt;
            }

            jrd.FdtInvokeId = invokeId;
            jrd.SpecificData = itemSelectionList;

            if (newCommJob(jrd) == false)
            {
                IDtmSingleDeviceDataAccessEvents fdtEvents = context.SpecificFunctionContext.FdtContainer as IDtmSingleDeviceDataAccessEvents;
                // The error reply is sent without a null check on fdtEvents. A container that
                // lacks the events interface would throw here.
                fdtEvents.OnReadResponse(invokeId, singleDeviceParameterHandler.ErrorResponse( itemSelectionList, this.devData.GetVariable("DeviceTag").ValueStr, "noConnection"));
            }
        }

        /// <summary>
        /// Writes the parameter of a selected list into the device
        /// </summary>
        /// <param name="invokeId">Unique handle of the reply to read process</param>
        /// <param name="itemList">One or several parameter to write </param>
        public void WriteRequest(string invokeId, string itemList)
        {
            // The write uses the same read job types as ReadRequest. The item list is passed as
            // the job data.
            JobRequestData jrd = new JobRequestData();
            if (context.Plattform == "P3")
            {
                jrd.JobType = CommJob.JobTypes.singleDeviceDataFdtP3;
            }
            else
            {
                jrd.JobType = CommJob.JobTypes.singleDeviceDataFdt;
            }

            jrd.FdtInvokeId = invokeId;
            jrd.SpecificData = itemList;

            // An observer is always refused with noLock, before any lock or job is tried.
            if (context.FdtUser == FdtTypes.FdtUsers.Observer)
            {
                IDtmSingleDeviceDataAccessEvents fdtEvents = context.SpecificFunctionContext.FdtContainer as IDtmSingleDeviceDataAccessEvents;
                fdtEvents.OnWriteResponse(invokeId, singleDeviceParameterHandler.ErrorResponse(itemList, this.devData.GetVariable("DeviceTag").ValueStr, "noLock"));
            }
            else
            {
                // The lock is taken before the job is created. If the job cannot be started, the
                // reply is noConnection and the lock stays taken.
                if (fdtLock.GetLock(FdtLock.LockSrc.lockedByDownload) == false)
                {
                    IDtmSingleDeviceDataAccessEvents fdtEvents = context.SpecificFunctionContext.FdtContainer as IDtmSingleDeviceDataAccessEvents;
                    fdtEvents.OnWriteResponse(invokeId, singleDeviceParameterHandler.ErrorResponse(itemList, this.devData.GetVariable("DeviceTag").ValueStr, "noLock"));
                }
                else
                {
                    if (newCommJob(jrd) == false)
                    {
                        IDtmSingleDeviceDataAccessEvents fdtEvents = context.SpecificFunctionContext.FdtContainer as IDtmSingleDeviceDataAccessEvents;
                        fdtEvents.OnWriteResponse(invokeId, singleDeviceParameterHandler.ErrorResponse(itemList, this.devData.GetVariable("DeviceTag").ValueStr, "noConnection"));
                    }
                }
            }
        }

        #endregion

        #region IDtmParameter
        /// <summary>
        /// Provides the available device parameters as an XML list
        /// </summary>
        /// <returns>Schema File: ItemListSchema.xml</returns>
        public string GetItemList()
        {
            System.Diagnostics.Debug.WriteLine("ItemList", "GetItemList");
            string sR = fdtDtmParameters.GetItemList();
            System.Diagnostics.Debug.WriteLine(sR, "GetItemList");

            return sR;
        }

        public string Read(string itemSelectionList)
        {
            return fdtDtmParameters.Read(itemSelectionList);
        }

        public string Write(string itemList)
        {
            return fdtDtmParameters.Write(itemList);
        }
        #endregion

        #region IDtm2
        /// <summary>
        /// The IDtm2 interface allows FDT to pass extended information to the Device Type Manager.
        /// </summary>
        /// <param name="systemTag">System tag of the network or other bus structure the DTM is
        /// embedded in. It is the same for all Device Type Managers of a network or
        /// other bus structure.</param>
        /// <param name="container">The FDT Container calling this method.</param>
        /// <param name="frameInfo">Detailed information about the functionality supported
        /// by the FDT frame application. Schema File: FrameInformation.xsd</param>
        /// <returns></returns>
        public bool Environment2(string systemTag, IFdtContainer container, string frameInfo)
        {
            System.Diagnostics.Trace.WriteLine("DtmBo IDtm2::Environment2 " + systemTag);
            // The frame is assumed to be FDT 1.2.1 or later unless the version check below says
            // otherwise. A missing or malformed version counts as older.
            context.Fdt121Frame = true;
            try
            {
                FdtXmlDocument fdtTemp = new FdtXmlDocument(frameInfo);
                FdtXmlElement xmlVersion = fdtTemp.SelectSingleElement("x:FDT/x:FrameVersion/fdtvers:FDTVersion");
                // Each part is tested on its own. For example 1.2.0 fails the release test, and
                // 2.0.1 fails the minor test, so only versions with major above 0, minor of at
                // least 2 and release above 0 keep the flag.
                if (!(int.Parse(xmlVersion.GetAttribute("major")) > 0))
                {
                    context.Fdt121Frame = false;
                }
                else if (int.Parse(xmlVersion.GetAttribute("minor")) < 2)
                {
                    context.Fdt121Frame = false;
                }
                else if (!(int.Parse(xmlVersion.GetAttribute("release")) > 0))
                {
                    context.Fdt121Frame = false;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + frameInfo, "IDtm:Environment2");
                context.Fdt121Frame = false;
            }
            // Environment is called whatever the version check decided.
            return Environment(systemTag,container);
        }
        #endregion


        #region IDtmInformation2
        public bool SetSystemGuiLabel(string systemGuiLabel)
        {
            // A label that fails the schema check is rejected without changing the context.
            bool bRet = XmlSchemaCheck.CheckXmlDTMSystemGuiLabelSchema(systemGuiLabel);
            if (bRet == false)
            {
                System.Diagnostics.Debug.WriteLine("Error in SetSystemGuiLabel");
            return false;
        }
            FdtXmlDocument xmlRequest = new FdtXmlDocument(systemGuiLabel);
                FdtXmlElement xmlRoot = xmlRequest.SelectSingleElement("x:FDT/x:SystemGuiLabel");
            string guiLabel = xmlRoot.GetAttribute("fdt:systemGuiLabel");
            // An empty label attribute keeps the previous label but still returns true.
            if (guiLabel != "") context.SystemGuiLabel = guiLabel;
            return true;
        }

        public string GetDeviceIdentificationInformation(string request,string protocolId)
        {
            System.Diagnostics.Debug.WriteLine("GetDeviceIdentificationInformation:" + request + " protocolId:"+protocolId, "IDtmInformation2");
            FdtXmlDocument xmlRequest = new FdtXmlDocument(request);
            if (xmlRequest.ParseError != "")
            {
                System.Diagnostics.Debug.WriteLine("GetDeviceIdentificationInformation parse error:" + xmlRequest.ParseError + " Req:" + request + " protocolId:" + protocolId, "IDtmInformation2");
                return "";
            }
            FdtXmlElement xmlRoot = xmlRequest.SelectSingleElement("x:FDT/fdt:DtmDeviceType");
            if (xmlRoot == null)
            {
                System.Diagnostics.Debug.WriteLine("GetDeviceIdentificationInformation no DtmDeviceType Req:" + request + " protocolId:" + protocolId, "IDtmInformation2");
                return "";
            }
            // The request is answered only when TypeRequestSchema.xml exists in the schema path.
            // Errors while checking the file also give an empty answer.
            string schema = schemaPath;
            try
            {
                if (!System.IO.File.Exists(Path.Combine(schema, "TypeRequestSchema.xml")))
                {
                    System.Diagnostics.Debug.WriteLine("TypeRequestSchema.xml does not exists", "IDtmInformation2");
                    return "";
                }

            }
            catch
            {
                System.Diagnostics.Debug.WriteLine("TypeRequestSchema.xml failed", "IDtmInformation2");
                return "";
            }
            string subDeviceType = xmlRoot.GetAttribute("subDeviceType");
            string deviceTypeId = xmlRoot.GetAttribute("deviceTypeId");

            FdtXmlElement xmlRootVersion = xmlRequest.SelectSingleElement("x:FDT/fdt:DtmDeviceType/fdt:VersionInformation");
            if (xmlRootVersion == null)
            {
                System.Diagnostics.Debug.WriteLine("GetDeviceIdentificationInformation no DtmDeviceType Req:" + request + " protocolId:" + protocolId, "IDtmInformation2");
                return "";
            }
            string deviceTypeName = xmlRootVersion.GetAttribute("name");

            // An empty result means the device type is not known to this DTM. It is returned as it
            // is.
            string result = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfoFunctions.GetDeviceIdentificationInformation(this.deviceInfos, deviceTypeId, subDeviceType, deviceTypeName, protocolId, context);
            if (result == "")
            {
                System.Diagnostics.Debug.WriteLine("GetDeviceIdentificationInformation Req:" + request + " protocolId:" + protocolId + "\n", "IDtmInformation2");
            }
            System.Diagnostics.Debug.WriteLine("GetDeviceIdentificationInformation ->" + result, "IDtmInformation2");
            return result;
        }
        #endregion


        #region IDtmDiagnosis
        /// <summary>
        /// Compare is started and the data for comparisons is collected. Device data are compared within the function StartCompare.
        /// </summary>
        bool IDtmDiagnosis.Compare()
        {
            // Compare needs InitCompare first. Without it, this returns false.
            if (fdtComparer == null) return false;
            return fdtComparer.Compare(devData);
        }

		/// <summary>
		/// The function InitCompare is started and loads the parameters of the device into an internal temporary database 
		/// of the DTM. The data for the accomplishing of the function Compare can be collected.
		/// </summary>
		/// <param name="systemTag"></param>
		/// <returns></returns>
		public bool InitCompare(string systemTag)
        {
            // Each call replaces any earlier comparer without releasing it.
            fdtComparer = new FdtDtmCompare(context, parList);
            return fdtComparer.InitCompare(systemTag);
        }

		/// <summary>
		/// The function ReleaseCompare is started, so that the DTM can release all the compare data and other memory 
		/// used in the temporary database of the DTM
		/// </summary>
		/// <returns></returns>
		public bool ReleaseCompare()
        {
            // Calling this without a prior InitCompare throws, because fdtComparer is null.
            fdtComparer.ReleaseCompare();
            fdtComparer = null;
            return true;
        }
        #endregion

        #region IDtmDiagnosis
        /// <summary>
        /// The function Verify computes the checksum of the information stored in the device and 
        /// compares it with the checksum of the DTM.
        /// </summary>
        public bool Verify()
        {
            // This always reports success. No checksum is computed here.
            return true;
        }
        #endregion


        #region IDtmHardwareIdentification
		/// <summary>
		/// Abortion of an ongoing asynchronous action.
		/// </summary>
		/// <param name="invokeId">Unique handle of the process to abort</param>
		/// <returns></returns>
        bool IDtmHardwareIdentification.CancelAction(string invokeId)
        {
            // Cancelling a hardware scan is never supported.
            return false;
        }

		/// <summary>
		/// Connected devices are detected automatically by internally polling different addresses whereas 
		/// IDtmInformation::GetHardwareIdentification returns the currently connected devices.
		/// </summary>
		/// <param name="invokeId">Unique handle of the process</param>
		/// <param name="request">Hardware scan parameters, Schema File: HardwareSearchRequestSchema.xml</param>
		/// <returns></returns>
        bool IDtmHardwareIdentification.ScanHardwareRequest(string invokeId, string request)
        {
            System.Diagnostics.Trace.WriteLine("DtmBo IDtmHardwareIdentification::ScanHardwareRequest " + invokeId);
            // Only one scan at a time is allowed, and only when communication is possible.
            // hwScanAction is not cleared here: commJobResultCheck hands it the scan job's result
            // and clears it.
            if (hwScanAction == null && context.CommunicationPossible)
            {
                JobRequestData jrd = new JobRequestData();
                jrd.FdtInvokeId = invokeId;
                jrd.JobType = CommJob.JobTypes.scanFdt;
                // The scan job runs without a progress display.
                jrd.HideProgress = true;
                if (newCommJob(jrd) == true)
                {
                    hwScanAction = new HardwareScan(invokeId, context);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

        }
        #endregion


        #region IDtm

        /// <summary>
        /// Initializes a Device Type Manager (DTM).
        /// </summary>
        /// <param name="fdtRegisteredProgId"></param>
        public void Init(string fdtRegisteredProgId)
        {
            try
            {
                // The prog id drives both the compatible id and the lookup of the install paths.
                compatibleProgId = new VendorSpecifics.ProgId(fdtRegisteredProgId);
                VendorSpecifics.Installation installation = new VendorSpecifics.Installation(fdtRegisteredProgId, context.AssemblyPath);
                context.DtmPath = installation.InstallPath;
                context.SilPrinterPath = installation.SilPrinterPath;
                context.ToolsDataViewerImportPath = installation.ToolsDataViewerImportFilePath;
                context.ToolsMyZalvarenClientPath = installation.ToolsMyZalvarenClientFilePath;
                context.ViewerPath = installation.ViewerPath;
                DeviceDescription.DtmVersionInfo dtmInfo = DeviceDescription.DtmVersionInfo.Deserialize(Path.Combine(context.DtmPath, "xml\\DtmVersionInfo.xml"));
                context.DtmVersion = dtmInfo.DtmVersion;
                context.DtmDate = dtmInfo.DtmDate;
                context.DtmCollection = dtmInfo.DtmCollection;
            }
            catch (VendorSpecifics.LoadXmlException e)
            {
                Debug.WriteLine(e.FileName + " not found:", e.Message);
                // Placeholder version values are used when the install data or the version file
                // cannot be read, so Init never throws for these.
                context.DtmVersion = "0.0.0";
                context.DtmDate = "2000-01-01";
                context.DtmCollection = "?";
            }
            catch (Exception e)
            {
                Debug.WriteLine("DtmVersionInfo not found:", e.Message);
                context.DtmVersion = "0.0.0";
                context.DtmDate = "2000-01-01";
                context.DtmCollection = "?";
            }
            // The state becomes ready even when the version information failed to load.
            context.DtmState = FdtTypes.FdtStates.new_created;	// von FdtStateInitialisation zu FdtStateReady wg. Komponententest 1.2
        }

        /// <summary>
        /// Same as CallbackMessageString, needed for FDT 1.0
        /// </summary>
        public void CallbackMessageVoid(string messageType, string messageData)
        {
            // Any return value is discarded. FDT 1.0 callers expect no result.
            CallbackMessageString(messageType, messageData);
        }
        /// <summary>
        /// Notifies the receiver to do a specific action.
        /// </summary>
        public string CallbackMessageString(string messageType, string messageData)
        {
            try
            {
                return this.callbackMessageString(messageType, messageData);
            }
            catch (Exception e)
            {
                // Exceptions from the handler assert in debug builds. In release builds they turn
                // into an empty reply to the host.
                System.Diagnostics.Debug.Assert(false, "DTMBO CallbackMessageString " + e.Message, e.StackTrace);
                return "";
            }
        }
        #endregion

    }
}
