/*
 * Owns one communication server object for a device DTM and exposes it as typed methods,
 * properties and .NET events. The constructor attaches private handlers to the server's events,
 * then initialises the server with the DTM folder, an installation id and the channel reference,
 * and sets its language. The handlers raise OnScanEvent, OnCommEvent with topic "online" or
 * "offline", OnPasswordChanged and OnOpenPasswordWindowRequest, and they keep the announced serial
 * number for password events. Release detaches the handlers and drops the server, so it must be
 * the last call.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using VvoCommWrapper;
using Jigfdt.Fdt100;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class NetCommWrapper
	{
		/// <summary>
		/// The enum value is cast to Int16 in NewCommPacket and passed to the server's
		/// CreateComObject.
		/// </summary>
		public enum Command : int { upload = 75, download = 74 };

		public delegate void CommEventsDelegate(object sender, string topic);
		public delegate void OnScanEventsDelegate(object sender, string topic, string responseData);
		public delegate void OnPasswordChangedEventsDelegate(object sender, string pwId, string newPassword, bool savePassword, bool passwordActivated, string serialNumber);
		public delegate void OnOpenPasswordWindowRequestDelegate(object sender, string sPasswordInputBoxData);


		public event CommEventsDelegate OnCommEvent;
		public event OnScanEventsDelegate OnScanEvent;
		public event OnPasswordChangedEventsDelegate OnPasswordChanged;
		public event OnOpenPasswordWindowRequestDelegate OnOpenPasswordWindowRequest;


		bool bGarbageCollectorOnRelease;
		bool bOptimizedRelease;

		private string passwordVvo = "";
		/// <summary>
		/// This holds the last serial number announced by the server and stays empty until then.
		/// While it is empty, commServer_OnPasswordChanged forwards nothing.
		/// </summary>
		private string serialNumberPwVvo = "";


		protected InstanceVariables devData;

		protected DtmContext context;

		cWrapperClass commServer;

		/// <summary>
		/// Creates the communication server for the device: it gets the DTM folder, the installation
		/// id (from OEM.xml, else the vendor's short name), the communication channel reference of
		/// the device type and the language, and its events are passed on as this class's events.
		/// </summary>
		public NetCommWrapper(DtmContext context, string languageId, InstanceVariables devData, string commChannelInfoReference, TextProvider dictionary)
		{
			this.context = context;
			this.devData = devData;

			commServer = new cWrapperClass();
			commServer.OnScanResponse += commServer_OnScanResponse;
			commServer.OnlineStateReached += commServer_OnlineStateReached;
			commServer.OfflineStateReached += commServer_OfflineStateReached;
			commServer.OnPasswordChanged += commServer_OnPasswordChanged;
			commServer.OnAnnounceSerialnumber += commServer_OnAnnounceSerialnumber;
			commServer.OnOpenPasswordWindowRequest += commServer_OnOpenPasswordWindowRequestEventHandler;
			// The handlers are attached before Init, so events raised during initialisation
			// already reach this class's subscribers.
			commServer.Init(context.DtmPath, ReadInstallationIdFromOemXml(context), commChannelInfoReference);
			SetLanguage(languageId);
		}


		#region ConnectedFuctions

		public bool ConnectedViaHart()
		{
			// The parent bus type is upper-cased before comparison, so "hart" or "Hart" also
			// counts as HART. The other three checks work the same way.
			return commServer.GetBusTypeParent().ToUpper() == "HART";
		}

		public bool ConnectedViaPB()
		{
			return commServer.GetBusTypeParent().ToUpper() == "PB_DPV1";
		}

		public bool ConnectedViaFF()
		{
			return commServer.GetBusTypeParent().ToUpper() == "FF";
		}

		public bool ConnectedViaModbus()
		{
			return commServer.GetBusTypeParent().ToUpper() == "MODBUS_SL";
		}

		#endregion

		public string GetBusTypeParent()
		{
			return commServer.GetBusTypeParent();
		}

		public string GetBusTypeChild()
		{
			return commServer.GetBusTypeChild();
		}

		/// <summary>
		/// The address is taken from the string value of the TargetAddress variable of the passed
		/// devData, not from the field of the same name.
		/// </summary>
		public void SetAddress(InstanceVariables devData)
		{
			//Adresse bei Eddl Dtm einstellen
			commServer.SetAddress(devData.GetVariable("TargetAddress").ValueStr);
		}

		/// <summary>
		/// Uebergabe IFdtCommunication Objeket
		/// daher nur dort in IDtm verfuegbar
		/// </summary>
		public bool SetCommunication(IFdtCommunication communication)
		{
			System.Diagnostics.Debug.Write("DtmBo IDtm::SetCommunication IFdtCommunication:" + communication.GetType().ToString());
			CommPtrWrapper dummyComm = null;
			try
			{
				// The host's interface is wrapped in CommPtrWrapper before the server gets it. The
				// result is false if the wrapping or SetCommunicationPtr throws, and the exception
				// is only written to the debug output.
				dummyComm = new CommPtrWrapper(communication);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.Write("DtmBo IDtm::SetCommunication DummyComm: " + ex.Message);
			}

			if (dummyComm == null) return false;

			bool result = false;
			try
			{
				result = commServer.SetCommunicationPtr(dummyComm);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.Write("DtmBo IDtm::SetCommunication error: " + ex.Message + "\nIFdtCommunication:" + communication.GetType().ToString());
			}
			return result;
		}

		/// <summary>
		/// Lets go of the communication server when the DTM is released: its events are no longer
		/// passed on and the server object is dropped.
		/// </summary>
		public void Release()
		{
			commServer.OnScanResponse -= commServer_OnScanResponse;
			commServer.OnlineStateReached -= commServer_OnlineStateReached;
			commServer.OfflineStateReached -= commServer_OfflineStateReached;
			commServer.OnPasswordChanged -= commServer_OnPasswordChanged;
			commServer.OnAnnounceSerialnumber -= commServer_OnAnnounceSerialnumber;
			commServer.OnOpenPasswordWindowRequest -= commServer_OnOpenPasswordWindowRequestEventHandler;
			// After this, NewCommPacket returns null, and the other members expect commServer to
			// be set, so nothing else should be called on this instance.
			commServer = null;
		}

		public bool PrepareToReleaseCommunication()
		{
			return commServer.PrepareToReleaseCommunication();
		}
		public bool ReleaseCommunication()
		{
			return commServer.ReleaseCommunication();
		}

		public void Reconnect()
		{
			commServer.reconnect();
		}

		public CommPacket NewCommPacket(Command cmd)
		{
			// Returns null both after Release and when the server fails to create the object, so
			// callers must check the result.
			if (commServer == null)
			{
				System.Diagnostics.Debug.WriteLine("CommWrapper:NewCommPacket -> commServer==null");
				return null;
			}
			else
			{
				try
				{
					return new CommPacket(commServer.CreateComObject((Int16)cmd));
				}
				catch (Exception ex)
				{
					System.Diagnostics.Debug.WriteLine("CommWrapper:NewCommPacket -> commServer==null " + ex.Message);
					return null;
				}
			}
		}

		public HartCommunication NewHartCommunication(int cmd)
		{
			// The int command is narrowed to short; in the default unchecked context, values
			// outside the Int16 range wrap around.
			return new HartCommunication(commServer.CreateHartComObject((short)cmd));
		}

		public ModbusCommunication NewModbusCommunication(ModbusCommunication.FunctionCodes functionCode, int startRegister, Int16 numRegisters)
		{
			return (new ModbusCommunication(commServer.CreateModbusComObject((Int16)functionCode, startRegister, numRegisters)));
		}

		public void InitScan(CommChannelClass channel)
		{
			channel.initScan(commServer);
		}

		#region Maxlen EDD

		public Int16 MaxDataLenReq
		{
			get
			{
				return commServer.GetMaxDataLenReq();
			}
			set
			{
				// The setter's own value is passed by reference. There is no backing field, so
				// each read comes from the server.
				commServer.SetMaxDataLenReq(ref value);
			}
		}
		public Int16 MaxDataLenResp
		{
			get
			{
				return commServer.GetMaxDataLenResp();
			}
			set
			{
				commServer.SetMaxDataLenResp(ref value);
			}
		}
		public int MaxDataLenLFReq
		{
			get
			{
				return commServer.GetMaxDataLenLFReq();
			}
			set
			{
				commServer.SetMaxDataLenLFReq(ref value);
			}
		}
		public int MaxDataLenLFResp
		{
			get
			{
				return commServer.GetMaxDataLenLFResp();
			}
			set
			{
				commServer.SetMaxDataLenLFResp(ref value);
			}
		}

		#endregion

		public void SetVvo3TransactionTable(string transactionsXml)
		{
			// VVO functions take their arguments as an object array passed by reference; here the
			// array holds only the XML.
			object[] pParameters = new object[] { transactionsXml };
			object zgv = commServer.VVOFunction("set_vvo3_transaction_table", ref pParameters);
		}

		public int VvoPasswordValue(string newVvoPw)
		{
			object[] pParameters = new object[] { newVvoPw };

			object zgv = commServer.VVOFunction("get_vvo_password_value", ref pParameters);

			// The server's answer is turned into text and parsed as an integer, so a non-numeric
			// answer throws FormatException to the caller.
			return int.Parse(zgv.ToString());
		}

		public void SetNewVvoPassword(string newVvoPw, string id, bool savePw)
		{
            bool passwordActivated = false;
			// Only the id PasswordVVO is handled; any other id does nothing and raises no event.
			if (id == "PasswordVVO")
			{
				object[] pParameters = new object[] { newVvoPw };
				commServer.VVOFunction("set_passwort_vvo", ref pParameters);
				if (savePw)
					passwordVvo = newVvoPw;
				else
					passwordVvo = "";

                // An empty password counts as deactivated: "" gives passwordActivated false and
                // "1234" gives true. The event carries the last announced serial number, which may
                // still be empty.
                if (newVvoPw != "") { passwordActivated = true; }
				if (OnPasswordChanged != null)
				{
                    OnPasswordChanged(this, id, newVvoPw, savePw, passwordActivated, serialNumberPwVvo);
				}
			}
		}


		#region ReadOemDtm

		//  <context.DtmPath>\XML\OEM.xml
		//<? xml version="1.0" encoding="UTF-8" standalone="yes" ?>
		//<oem installationId="PRIVATE">		
		//	<texts>	
		//	</texts>
		//</oem>

        private string ReadInstallationIdFromOemXml(DtmContext context)
		{
			// The vendor's short name is kept unless OEM.xml exists, loads and has a root element
			// named oem with a non-empty installationId attribute. Any load or parse error is
			// swallowed and the default is returned.
			string installationID = context.DtmVendor.ShortName;
			string path = Path.Combine(context.DtmPath, "XML\\OEM.xml");
			if (File.Exists(path))
			{
				XmlDocument document = new XmlDocument();
				// With no resolver, no external resources referenced by the file are fetched while
				// it loads.
				document.XmlResolver = null;
				try
				{
					document.Load(path);
					if (document.DocumentElement != null)
					{
						// The node is selected from the document node, so "oem" matches only the
						// root element.
						XmlElement oemElement = document.SelectSingleNode("oem") as XmlElement;
						if (oemElement != null)
						{
							if (oemElement.GetAttribute("installationId") != "")
								installationID = oemElement.GetAttribute("installationId");
						}
					}
				}
				catch
				{
				}
			}

			return installationID;
		}
		#endregion

		public bool OneParamPerTel
		{
			get
			{
				return commServer.GetOneParamPerTel();
			}
			set
			{
				commServer.SetOneParamPerTel(value);
			}
		}

		public bool VVOLongFrameSuppression
		{
			get
			{
				return commServer.GetVVOLongFrameSuppression();
			}
			set
			{
				commServer.SetVVOLongFrameSuppression(value);
			}
		}

		public Int32 PbVvoTunnelRestriction
		{
			get
			{
				return commServer.GetPbVvoTunnelRestriction();
			}
			set
			{
				commServer.SetPbVvoTunnelRestriction(value);
			}
		}
		public bool EncryptionSuppression
		{
			get
			{
				return commServer.GetEncryptionSuppression();
			}
			set
			{
				commServer.SetEncryptionSuppression(value);
			}
		}

		public bool I2CAsynchronModeInhibition
		{
			get
			{
				return commServer.GetI2CAsynchronModeInhibition();
			}
			set
			{
				commServer.SetI2CAsynchronModeInhibition(value);
			}
		}

		public string GetParameterType(bool bEscParameter, int parameterNumber)
		{
			string type = commServer.GetParameterType(bEscParameter, (short)parameterNumber);

			return type;
		}

		public void SetLanguage(string id)
		{
			// Chinese and Portuguese fall back to English, so "PT" reaches the server as "EN".
			// Every other id is passed on unchanged.
			if (id == "ZH") id = "EN";
			if (id == "PT") id = "EN";
			commServer.LanguageChanged(id);
		}

		public void Abort(string channel, string fieldbusFrame)
		{
			commServer.Abort(channel, fieldbusFrame);
		}

		/// <summary>
		/// Unlike CommPtrWrapper, these channel-addressed calls are forwarded without a null check
		/// or exception handling.
		/// </summary>
		public bool ConnectRequest(string channel, IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
		{
			return commServer.ConnectRequest(channel, callBack, invokeId, protocolId, fieldbusFrame);
		}

		public bool DisconnectRequest(string channel, string invokeId, string fieldbusFrame)
		{
			return commServer.DisconnectRequest(channel, invokeId, fieldbusFrame);
		}

		public bool TransactionRequest(string channel, string invokeId, string fieldbusFrame)
		{
			return commServer.TransactionRequest(channel, invokeId, fieldbusFrame);
		}


		private void commServer_OnScanResponse(string resultType, string resultXml)
		{
			//Zurueckliefern Event
			if (OnScanEvent != null)
			{
				OnScanEvent(this, resultType, resultXml);
			}
		}


		private void commServer_OnlineStateReached()
		{
			//Zurueckliefern Event
			if (OnCommEvent != null)
			{
				// Online and offline transitions share OnCommEvent and differ only in the topic
				// string.
				OnCommEvent(this, "online");
			}
		}

		private void commServer_OfflineStateReached()
		{
			//Zurueckliefern Event
			if (OnCommEvent != null)
			{
				OnCommEvent(this, "offline");
			}

		}

		private void commServer_OnPasswordChanged(bool savePassword, string newPassword)
		{
			if (OnPasswordChanged != null)
			{
				if (serialNumberPwVvo != "")
				{
                    // Server-side password changes are raised with an empty id and
                    // passwordActivated true, and only after a serial number has been announced.
                    OnPasswordChanged(this, "", newPassword, savePassword, true, serialNumberPwVvo);
				}
			}
		}


		private void commServer_OnAnnounceSerialnumber(string serialNumber)
		{
			serialNumberPwVvo = serialNumber;
			string defaultPin = "";

			// DeviceTypeId must parse as an integer or this handler throws. Only the listed device
			// types look up a default PIN; all others leave it empty.
			switch (int.Parse(context.DeviceTypeId))
			{
				case 160624:
				case 160625:
				case 160391:
                case 161391:
				case 160693:
				case 160662:
					KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
					defaultPin = keyStorage.ReadDefaultUserPin(serialNumber);
					// A missing stored PIN is treated like an empty one, so no password is sent.
					if (defaultPin == null) defaultPin = "";
					break;
			}

			if (defaultPin != "")
			{
				object[] pParameters = new object[] { defaultPin };
				// A non-empty default PIN is sent as the VVO password as soon as the serial number
				// arrives. It is not stored in passwordVvo and raises no OnPasswordChanged event.
				commServer.VVOFunction("set_passwort_vvo", ref pParameters);
			}
		}

		private void commServer_OnOpenPasswordWindowRequestEventHandler(string sPasswordInputBoxData, ref bool bEventAccepted)
		{
			if (OnOpenPasswordWindowRequest != null)
			{
				OnOpenPasswordWindowRequest(this, sPasswordInputBoxData);
				// The request is reported as accepted only when there is a subscriber; the answer
				// later goes back through SendPasswordWindowResponse.
				bEventAccepted = true;
			}
		}

		public enum VVOCommState { OK = 0, VVOErrorCode = 1, Busy = 2, RespFormat = 3, NoResp = 4, ReqFormat = 5, Unconnected = 6 };

		/// <summary>Return value of the communication server for a finished comm object (GetCommStatus).</summary>
		public enum CommSrvReturnVal : int { OK = 0 };

		/// <summary>VVO parameter that reads a device string by index (CommJobGpsPosition); number not in the code: next free.</summary>
		public static class DataType { public const int String = 274; }


		public void SendPasswordWindowResponse(string sPasswordInputBoxData)
		{
			object[] pParameters = new object[] { sPasswordInputBoxData };
			// Returns the filled-in input box data to the server through a VVO function, and the
			// server's return value is ignored.
			commServer.VVOFunction("set_password_inputbox_data", ref pParameters);
		}

	}
}
