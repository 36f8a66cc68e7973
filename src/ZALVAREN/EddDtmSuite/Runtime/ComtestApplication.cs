using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime
{
   /// <summary>
   /// Links one user transaction to the external communication-test program through the exchange
   /// object.
   /// </summary>
   public class ComtestApplication
   {
      #region Membervariables

      private DtmContext context;
      private VvoDeviceTypeInfo deviceInfo;
      private DalroNix.ServerConnectionPointClass remoteObject;
      private byte applicationClosed;
      private string newTransaction;
      private bool communicationPossible;

      #endregion

      #region Constructor

      /// <summary>
      /// The contructor of this class.
      /// </summary>
      /// <param name="context">The context of this user transaction.</param>
      /// <param name="deviceInfo">The information of the engaged device.</param>
      public ComtestApplication(DtmContext context, VvoDeviceTypeInfo deviceInfo)
      {
         this.remoteObject = null;
         this.context = context;
         this.deviceInfo = deviceInfo;
         this.newTransaction = "";
         this.applicationClosed = 0;
         // Starts from the context's state so that only later changes are reported by
         // ConnectionState.
         this.communicationPossible = context.CommunicationPossible;
      }

      #endregion

      #region Methods

      /// <summary>
      /// Opens the exchange object under a new connection id, described by the device data, and
      /// starts the communication-test program (Comtest.exe beside the DTM assemblies) with that
      /// id, so it links to this transaction; it starts in its own folder, where its files lie.
      /// </summary>
      public void StartApplication()
      {
         remoteObject = new DalroNix.ServerConnectionPointClass();
         remoteObject.OnTransactionRequest += new DalroNix.__ServerConnectionPoint_OnTransactionRequestEventHandler(remoteObject_OnTransactionRequest);
         remoteObject.OnApplicationClosed += new DalroNix.__ServerConnectionPoint_OnApplicationClosedEventHandler(remoteObject_OnApplicationClosed);

         System.Xml.XmlDocument info = new System.Xml.XmlDocument();
         System.Xml.XmlElement dtm = info.CreateElement("Dtm");
         info.AppendChild(dtm);
         dtm.SetAttribute("Label", context.SystemGuiLabel);
         dtm.SetAttribute("DeviceId", deviceInfo.DeviceTypeId);
         dtm.SetAttribute("SubDeviceTypeId", deviceInfo.SubDeviceType);
         dtm.SetAttribute("Fieldbus", deviceInfo.FieldbusInterface);

         string connId = "";
         string infoXml = info.OuterXml;
         remoteObject.Init(ref connId, ref infoXml);
         this.applicationClosed = 0;
         System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(System.IO.Path.Combine(context.AssemblyPath, "Comtest.exe"), connId) { WorkingDirectory = context.AssemblyPath });
      }

      /// <summary>
      /// Release this instance.
      /// Cleans up all data and close the external application.
      /// </summary>
      public void Release()
      {
         if (remoteObject != null)
         {
            remoteObject.CloseApplication();
            this.remoteObject = null;
         }
      } // end Release ()

      /// <summary>
      /// Send the received transaction result to the ComtestWin applikation.
      /// </summary>
      /// <param name="commres"></param>
      public void SendTransactionResult(CommServiceResult commres)
      {
         if (remoteObject != null)
         {
            // The result payload is passed as a string; a payload of any other type arrives as
            // null.
            string msg = commres.SpecificData as string;

            remoteObject.TransactionResponse(ref msg);
         }
      }

      /// <summary>
      /// Get the next transaction for processing.
      /// </summary>
      /// <returns></returns>
      public JobRequestData GetNextTransaction()
      {
         // With no external application connected, no job is built and any queued transaction
         // stays in the slot.
         if (remoteObject == null) return null;
         string ts = "";

         lock (this)
         {
            // Only one transaction is held: reading it clears the slot under the lock, so each
            // request is handed out once and a new request before this call overwrites an unread
            // one.
            ts = newTransaction;
            if (ts != "")
               newTransaction = "";
         }
         if (ts != "")
         {
            JobRequestData jd = new JobRequestData();
            jd.HideProgress = true;
            jd.SendFdtOnProgress = false;
            jd.OwnerId = "comtest";
            jd.GuiId = "comtest";
            jd.JobType = CommJob.JobTypes.singleVvo3Parameter;
            jd.SpecificData = ts;
            return jd;
         }
         else
            return null;
      }

      /// <summary>
      /// 0 = not terminated
      /// 1 = external terminated (close window)
      /// 2 = internal terminated
      /// </summary>
      /// <returns></returns>
      public byte ApplicationClosed
      {
         get { return this.applicationClosed; }
         set { this.applicationClosed = value; }
      }

      //Connection status has changed
      //connected == true if now connected
      public void ConnectionState(bool connected)
      {
         // Only a real change is forwarded, so repeated reports of the same state send nothing to
         // the external application.
         if (communicationPossible != connected)
         {
            this.communicationPossible = connected;
            if (remoteObject != null)
               remoteObject.ConnectionStateChanged(ref communicationPossible);
         }
      }

      /// <summary>
      /// Event handler for the close application event.
      /// </summary>
      /// <param name="dataChanged">True when the application is not closed internally.</param>
      private void remoteObject_OnApplicationClosed(ref bool dataChanged)
      {
         // A true flag maps to 1 (closed from outside), false to 2 (closed internally), matching
         // the ApplicationClosed codes.
         if (dataChanged)
            this.applicationClosed = 1; // Application closed by Windows ;)
         else
            this.applicationClosed = 2; // Closed by internal trigger, we close this connection already.

         // The reference is dropped after closing, so later calls see no connection and Release
         // does not close it a second time.
         remoteObject.CloseApplication();
         this.remoteObject = null;
      } // end remoteObject_OnApplicationClosed() 

      /// <summary>
      /// Event handler for the transaction request event.
      /// </summary>
      /// <param name="data"></param>
      private void remoteObject_OnTransactionRequest(ref string data)
      {
         // Written under the lock that GetNextTransaction holds while it reads and clears the
         // slot.
         lock (this)
         {
            this.newTransaction = data;
         }
      } // end remoteObject_OnTransactionRequest() 

      #endregion

   } // end class ComtestApplication
} // end namespace ZALVAREN.EddDtmSuite.Runtime
