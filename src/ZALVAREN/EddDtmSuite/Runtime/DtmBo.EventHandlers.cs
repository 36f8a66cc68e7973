/*
 * Handles events from the communication server, the channels, the FDT lock, the variable editor
 * and the comtest application, and routes each one to the comm jobs, the device data, the UI
 * clients or the frame. The online and offline topics update the DTM and connection state, then
 * notify the functions and send a context change. Topology events are answered according to the
 * function namespace, which selects the device-specific validator. Variable edits come as a
 * start/end pair: the start handler takes the FDT data lock, and the end handler marks the device
 * data modified and asks for a save.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
namespace ZALVAREN.EddDtmSuite.Runtime

{
  /// <summary>
  /// Basisklasse für die Schnittstelle der Gerätekomponente zu zalvaren-Funktionen.
  /// </summary>
  public partial class DtmBo : IDtm, IDtmInformation, IFdtEvents, IDtmParameter, IDtmActiveXInformation, IDtmOnlineParameter, IDtmChannel, Jigfdt.COMInterop.UCOMIPersist, Jigfdt.COMInterop.UCOMIPersistPropertyBag, Jigfdt.COMInterop.UCOMIPersistStreamInit, VVO.EddDtmSuite.Runtime.IDtmBo, IDtmOnlineDiagnosis, IDtmDocumentation, IDtmSingleDeviceDataAccess, IDtmSingleInstanceDataAccess, IDtm2, IDtmInformation2, IDtmDiagnosis, IDtmHardwareIdentification
  {

    #region methods


    /// <summary>
    /// Aktualisierung der Job-Online-Daten
    /// </summary>
    /// <param name="onlineData"></param>
    private void updateDynValJobData(Variables.InstanceVariables onlineData)
    {
        // Every job in the store receives the same online data object, so each job decides for
        // itself what to pick from it.
        for (int i = 0; i < jobs.Items.Count; i++)
          {
            jobs.Items[i].NewDevData(onlineData);
          }
    }


    /// <summary>
    /// Aktualisierung Job-Parameter
    /// </summary>
    /// <param name="jobParameter"></param>
    private void updateJobParameter(string jobParameter)
    {
      // The parameter string is passed unchanged to every job, whatever its type.
      for (int i = 0; i < jobs.Items.Count; i++)
      {
        jobs.Items[i].SetJobParameter(jobParameter);
      }
    }



    /// <summary>
    /// Kommunikationsjob aus dem Jobspeicher entfernen
    /// </summary>
    /// <param name="jobData"></param>
    private bool cancelCommJob(JobRequestData jobData)
    {
      // A job matches only when both FdtInvokeId and JobType are equal. Every matching job is
      // prepared for release, not just the first one. The result is true if at least one job
      // matched, and false when the store is null or empty.
      bool cancelSuccess = false;

      if (jobs != null)
      {
        for (int i = 0; i < jobs.Items.Count; i++)
        {
          CommJob job = jobs.Items[i];
          if (job != null)
          {
            if ((job.FdtInvokeId == jobData.FdtInvokeId) && (job.JobType == jobData.JobType))
            {
              job.PrepareToRelease();
              cancelSuccess = true;
            }
          }
        }
      }
      return cancelSuccess;
    }


    /// <summary>
    /// Verarbeitung der Jobs der Kommunikationstest-Anwendung
    /// </summary>
    private void doComtestJobs()
    {
      // Without a comtest application there is nothing to poll, so all the steps below are
      // skipped.
      if (comtest == null)
      {
        return;
      }

      // The connection state is pushed on every poll, so the comtest application follows changes
      // in CommunicationPossible.
      comtest.ConnectionState(context.CommunicationPossible);

      //Job-Empfang
      JobRequestData jobRequest = comtest.GetNextTransaction();
      // At most one transaction is taken per call. When newCommJob refuses it, a no-connection
      // result is sent back so that the comtest application still gets an answer.
      if (jobRequest != null)
      {
        if (!newCommJob(jobRequest))
        {
          comtest.SendTransactionResult(CommJobVvo3Parameter.GetSpecificDataNoConnection(dictionary));
        }
      }

      // Any nonzero ApplicationClosed value is handled once and then reset to 0 below. Only the
      // value 1, with communication possible, leads to the question about starting a scan.
      if (comtest.ApplicationClosed != 0)
      {
        if ((comtest.ApplicationClosed == 1)&&(context.CommunicationPossible))
        {
          DialogResult autoScan = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("dev_sId_242"), MessageBoxButtons.YesNo);
          if (autoScan == DialogResult.Yes)
          {
            // On Yes, a scanFdt job tagged with GuiId "comtest" is queued through the same path as
            // comtest transactions. Its return value is not checked.
            jobRequest = new JobRequestData();
            jobRequest.JobType = ZALVAREN.EddDtmSuite.Runtime.CommJob.JobTypes.scanFdt;
            jobRequest.GuiId = "comtest";
            newCommJob(jobRequest);

          }
        }
        comtest.ApplicationClosed = 0;
      }
    }

    #region Events

    /// <summary>
    /// Only the topics "online" and "offline" change state. Any other topic returns from the
    /// default branch before the connection state and the notifications below are touched.
    /// </summary>
    private void commServer_OnCommEvent(object sender, string topic)
    {
      switch (topic)
      {
        case "online":
          context.BusTypeParent = commServer.GetBusTypeParent();
          context.DtmState = FdtInterface.FdtTypes.FdtStates.online;
          // An exception from the frame's OnOnlineStateChanged is only logged, so the DTM state
          // set above is kept and the connection state update below still runs.
          try
          {
            context.SpecificFunctionContext.DtmEvents.OnOnlineStateChanged(context.DtmSystemTag, true);
          }
          catch (Exception ex)
          {
            System.Diagnostics.Debug.WriteLine("+DtmBo ->DtmEvents.OnOnlineStateChanged Error:" + ex.Message);
          }
          break;

        case "offline":
          context.DtmState = FdtInterface.FdtTypes.FdtStates.communication_set;
          try
          {
            context.SpecificFunctionContext.DtmEvents.OnOnlineStateChanged(context.DtmSystemTag, false);
          }
          catch (Exception ex)
          {
            System.Diagnostics.Debug.WriteLine("+DtmBo ->DtmEvents.OnOnlineStateChanged Error:" + ex.Message);
          }
          break;

        default:
          return;
       
      }

      // Online maps to onlineChecked and offline to commSet. In both cases the functions and the
      // context are re-sent afterwards, because the available functions depend on the connection
      // state.
      if (topic == "online")
      {
        context.ConnectionState = DtmContext.ConnectionStates.onlineChecked;
        functions.SendOnFunctionsChanged();
        sendContextChanged();
      }
      else
      {
        context.ConnectionState = DtmContext.ConnectionStates.commSet;
        functions.SendOnFunctionsChanged();
        sendContextChanged();
      }
    }


    /// <summary>
    /// Handle timer tick event.
    /// </summary>
    private void timerCyclicJobs_Tick(object sender, EventArgs e)
    {
      // This flag makes a tick that arrives while doCyclicJobs is still running return at once, so
      // the cyclic work never runs nested inside itself.
      if (timerFunctionActive) return;
      timerFunctionActive = true;
      doCyclicJobs();
      timerFunctionActive = false;
    }


    /// <summary>
    /// Handle to the Lock State Change event.
    /// </summary>
    private void onLockChanged()
    {
      // The lock state is mirrored into the context before anything else reads it.
      // SendChangesRequest is then set so that the change is reported later.
      context.FdtLock = fdtLock.DataLocked;
      context.FdtLockPossible = fdtLock.UnlockRequest;
      fdtLock.SendChangesRequest = true;

      // An audit trail session is started only when the lock is held after the change. Losing the
      // lock does not start one.
      startTimer();
      
      if (context.FdtLock)
        auditTrailManager.StartSession(devData);
    }


    //onStartVariableEdit event.
    private void OnStartVariableEdit(object sender, ref bool success, ref string message)
    {
      // Editing needs at least planning engineer rights and the FDT data lock; without either, success is
      // false and message holds the reason.
      if (context.FdtUser >= FdtInterface.FdtTypes.FdtUsers.PlanningEngineer)
      {
        // For a user with enough rights, success depends only on getting the FDT lock. When the
        // lock is refused, the message is the fixed text "Data locked".
        success = fdtLock.GetLock();
        if (!success) message = "Data locked";
      }
      else
      {
        message = dictionary.Text("4275");
        success = false;
      }
    }


    /// <summary>
    /// onEndVariableEdit event.
    /// </summary>
    private void OnEndVariableEdit(object sender, bool variableChanged)
    {
      // A real change marks the data as not persistent and validModified. With Persistent 0,
      // DtmParametersHandler.GetParameters reports storageState "transient".
      if (variableChanged)
      {
        devData.Persistent = 0;
        devData.DataSetState = (int)Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
        CheckChannelConfigChanges();
      }
      // The save request goes out even when nothing changed, whereas the instance-data
      // notification below is sent only after a change.
      FdtSaveRequest();

      if (variableChanged)
      {
        sendInstanceDataChanged();
      }
    }


    /// <summary>
    /// EditVariable event.
    /// </summary>
    private bool DtmBo_OnEditVariable(object sender, string variableName, string newValue, bool setModified)
    {
      bool success = false;

      // An unknown variable name leaves success false and changes nothing. With setModified false,
      // the value is replaced without being marked as changed offline.
      Variables.InstanceVariable variable = devData.GetVariable(variableName);
      if (variable != null)
      {
        variable.ValueStr = newValue;
        if (setModified) variable.SetOfflineChanged();
        success = true;
      }
      return success;
    }


    /// <summary>
    /// SendInstanceData event.
    /// </summary>
    private void OnSendInstanceData(object sender, string typeName)
    {
      sendInstanceDataChanged();
    }


    /// <summary>
    /// ShowBlePinDialog event.
    /// </summary>
    private void OnShowBlePinDialog(object sender, out bool success)
    {
      // With showDialog set, a modal FDT dialog is opened and its result becomes success.
      // Otherwise the UI is only requested through ShowFdtUi and success stays false.
      success = false;
      System.Diagnostics.Debug.WriteLine("+OnShowBlePinDialog, " + context.FrameName);
      if (showDialog)
      {
        DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
        FdtUiFunctions fdtUi = new FdtUiFunctions(context, devData);
        success = fdtUi.ShowFdtDialog(FdtInterface.DtmFunctions.FunctionID.zalvarenBlePin, context.FrameName);
      }
      else
        FdtUiFunctions.ShowFdtUi(FdtInterface.DtmFunctions.FunctionID.zalvarenBlePin, context);

      System.Diagnostics.Debug.WriteLine(String.Format("-OnShowBlePinDialog {0}", success));
    }


    /// <summary>
    /// OnSendDataToBlePinDialog event.
    /// </summary>
    private void OnSendDataToBlePinDialog(object sender, string bleData)
    {
      System.Diagnostics.Debug.WriteLine("OnSendDataToBlePinDialog");
      // The BLE data goes to every UI client under the "ServiceCallback" message, whether or not
      // that client shows the dialog.
      for (int i = 0; i < uiClientList.Count; i++)
      {
        uiClient ui = uiClientList[i];
        ui.Ui.CallbackMessageVoid("ServiceCallback", bleData);
      }

    }


    /// <summary>
    /// ShowPasswordPskDialog event.
    /// </summary>
    private void OnShowPasswordPskDialog(object sender, out bool success)
    {
      // Works like the BLE PIN handler, but for the password/PSK function: success is true only
      // when the modal dialog path reports it.
      success = false;
      System.Diagnostics.Debug.WriteLine("+OnShowPasswordPskDialog, " + context.FrameName);
      if (showDialog)
      {
        DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
        FdtUiFunctions fdtUi = new FdtUiFunctions(context, devData);
        success = fdtUi.ShowFdtDialog(FdtInterface.DtmFunctions.FunctionID.zalvarenPasswordPsk, context.FrameName);
      }
      else
        FdtUiFunctions.ShowFdtUi(FdtInterface.DtmFunctions.FunctionID.zalvarenPasswordPsk, context);

      System.Diagnostics.Debug.WriteLine(String.Format("-OnShowBlePinDialog {0}", success));
    }


    private void OnSendDataToPasswordPsDialog(object sender, string pskData)
    {
      System.Diagnostics.Debug.WriteLine("OnSendDataToPasswordPsDialog");
      // The PSK data is broadcast to every UI client under the same "ServiceCallback" message as
      // the BLE data.
      for (int i = 0; i < uiClientList.Count; i++)
      {
        uiClient ui = uiClientList[i];
        ui.Ui.CallbackMessageVoid("ServiceCallback", pskData);
      }
        
    }


   
    /// <summary>
    /// This signature matches CommChannel_OnTopology; success is passed by ref so the handler can
    /// accept or reject a child.
    /// </summary>
    public delegate void TopologyEventDelegate(object sender, string channelId, string eventName, string eventData, ref bool success);

    /// <summary>
    /// This signature matches CommChannel_OnScanEvent.
    /// </summary>
    public delegate void ScanEventDelegate(object sender, string eventName, string eventData);

    /// <summary>
    /// OnTopology channel event.
    /// </summary>
    void CommChannel_OnTopology(object sender, string channelId, string eventName, string eventData, ref bool success)
    {
      // The method set is looked up again for each event, based on the current FunctionNameSpace.
      DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

      switch (eventName)
      {
        case "OnAddChild":
          // For ProTrac functions, a child being added forces MgcAddress to 99. This happens only
          // when the variable exists, is not already 99 and is not in default-data status.
          if (methods is ProTracFunctions)
          {
            InstanceVariable Mgc = devData.GetVariable("MgcAddress");

            if (Mgc != null)
            {
              if (Mgc.ValueInt != 99)
              {
                if(Mgc.Status != InstanceVariables.InstanceDataStatusTypes.defaultData)
                {
                  Mgc.ValueInt = 99;
                  // Only the changed variable is sent, as a clone inside a fresh
                  // InstanceVariables. The client list is cloned so that changes to uiClientList
                  // during the callbacks don't disturb the loop.
                  InstanceVariables newInstData = new InstanceVariables(true);
                  newInstData.Variables.Add(Mgc.Clone());
                  UiClients uiClients = uiClientList.Clone();
                  foreach (uiClient ui in uiClients)
                  {
                    ui.Ui.CallbackMessageVoid("SynchronizeData", newInstData.Serialize());
                  }
                }
              }
            }
          }

          // Every OnAddChild is forwarded as a general message, whether or not MgcAddress was
          // changed.
          sendGeneralMessage(eventName, eventData);
          break;


        case "OnRemoveChild":
         
          sendGeneralMessage(eventName, eventData);
          break;

        case "OnValidateAddChild":
          // The validator is chosen by the method class: MetScanPr uses ValidateAddChildMet, Ble
          // uses ValidateAddChildBle, Ethernet uses ValidateAddChildEthernet, and any other class
          // uses ValidateAddChildPlicsRadio.
          if (methods is MetScanPrMethods)
          {
            success = FdtChildFunctions.ValidateAddChildMet(channelId, eventData, context);
          }
          else
          {
            if (methods is BleFunctions)
              success = FdtChildFunctions.ValidateAddChildBle(channelId, eventData, context);
            else
              if(methods is EthernetFunctions)
              success = FdtChildFunctions.ValidateAddChildEthernet(channelId, eventData, context);
            else
              success = FdtChildFunctions.ValidateAddChildPlicsRadio(channelId, eventData, context);
          }

          break;


        // Removing a child is accepted without any check.
        case "OnValidateRemoveChild":
          success = true;
          break;

        // Unknown events leave success as the caller passed it in.
        default:
          return;
      }
    }
   
    /// <summary>
    /// OnScanEvent channel event.
    /// </summary>
    private void CommChannel_OnScanEvent(object sender, string eventName, string eventData)
    {
      sendGeneralMessage(eventName, eventData);
    }


    /// <summary>
    /// OnEditVariable event.
    /// </summary>
    private bool commServer_OnEditVariable(object sender, string variableName, string newValue)
    {
      // The change is handed to the namespace-specific ChangeVariable together with the shared
      // parList. Its bool result is returned to the communication server as is.
      DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
      DtmMethodArgument methodArg = new DtmMethodArgument(devData, context, dictionary);
      return methods.ChangeVariable(variableName, newValue, methodArg, parList);
    }


    /// <summary>
    /// OnPasswordChanged event.
    /// </summary>
    private void commServer_OnPasswordChanged(object sender, string id, string newPassword, bool savePassword, bool passwordActivated, string serialNumber)
    {
      // The new PIN is stored under the serialNumber passed with the event, whereas the protection
      // arguments below use the device's Serialnumber variable.
      KeyStorage devKey =new KeyStorage(context.ToolsMyZalvarenClientPath);
      devKey.WriteDefaultUserPin(serialNumber, newPassword);  

      // An activated password maps to PasswordActivated 1 and protection state 1, and a
      // deactivated one maps to 0 and 3.
      int ProtectionState = 0;
      if (passwordActivated)
      {
        devData.GetVariable("PasswordActivated").ValueInt = 1;
        ProtectionState = 1;
      }
      else
      {
        devData.GetVariable("PasswordActivated").ValueInt = 0;
        ProtectionState = 3;
      }

      // For example, serial "123" with the password activated gives "/WriteAddInfo 123
      // /ParameterProtectionState 1 ", including the trailing space.
      string args = "";
      args += String.Format("/WriteAddInfo {0} ", devData.GetVariable("Serialnumber").ValueStr);
      args += String.Format("/ParameterProtectionState {0} ", ProtectionState);

      devKey.WriteProtectionState(args);
            

      // Both instance data and online data are reported, because PasswordActivated has just
      // changed in devData.
      sendInstanceDataChanged();
      sendOnlineDataChanged();
    }


    /// <summary>
    /// OnOpenPasswordWindowRequest event.
    /// </summary>
    private void commServer_OnOpenPasswordWindowRequest(object sender, string sPasswordInputBoxData)
    {
      // The input-box data is kept in passwordInputBoxData before the login dialog is opened. The
      // dialog's result is not checked here.
      passwordInputBoxData = sPasswordInputBoxData;
      DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
      FdtUiFunctions fdtUi = new FdtUiFunctions(context, devData);
      fdtUi.ShowFdtDialog(FdtInterface.DtmFunctions.FunctionID.zalvarenPasswordLogin, context.FrameName);
    }
    #endregion

    #endregion


    #region additional methods
    
    /// <summary>
    /// Stores the ProgIds and ClassIds of the normal and the small UI wrapper.
    /// </summary>
    public void SetUiLoader(string wrapperProgId, string wrapperClassId, string wrapperProgIdSmall, string wrapperClassIdSmall)
    {
      this.wrapperProgId = wrapperProgId;
      this.wrapperClassId = wrapperClassId;
      this.wrapperProgIdSmall = wrapperProgIdSmall;
      this.wrapperClassIdSmall = wrapperClassIdSmall;
    }


    /// <summary>
    /// The export happens only when the start options ask for export to the data viewer and private
    /// dialogs are enabled. Otherwise the method returns without writing a file.
    /// </summary>
    private void ExportEventTable(EventHistory evh)
    {
      if (!context.SpecificFunctionContext.StartOptions.ExportRecordsToDataViewer)
      {
        return;
      }
        
      // Do not open external program in background
      if (!context.PrivateDialogEnabled)
      {
        return;
      }

      // GetTempFileName creates an empty file. That file is deleted and only its unique name is
      // reused, with ".evl" appended.
      string fileName = System.IO.Path.GetTempFileName();
      if (File.Exists(fileName)) File.Delete(fileName);
      fileName += ".evl";

      // The data viewer is started only when serialization succeeded, so it never gets a missing
      // or partly written file.
      if (evh.Serialize(fileName))
      {
        
        DataViewerFunctions.ExportRecordToDataViewer(context, dictionary, fileName, true);
      }
    }

    #endregion


    /// <summary>
    /// FunctionId names the requested application and RequestInfo carries its text. The request
    /// starts inactive with empty info.
    /// </summary>
    private class OpenApplicationRequest
    {
      public enum openApplicationRequestState
      {
        inactive,
        waitingForCloseUi,
        active,
      }
      public FdtInterface.DtmFunctions.FunctionID FunctionId;
      public openApplicationRequestState State = openApplicationRequestState.inactive;
      public string RequestInfo = "";
    }


    /// <summary>
    /// Steps of the prepare-to-release handling for communication, from waiting for the request
    /// until ready.
    /// </summary>
    public enum PrepareToReleaseCommunicationStates
    {
      waitingForRequest,
      requestRecieved,
      waitingForJobs,
      ready    
    }
  }


 
}
