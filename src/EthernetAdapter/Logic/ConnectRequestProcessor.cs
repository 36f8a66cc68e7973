using System;
using Communication.Data;
using Communication.Enumerations;
using CommSupportLib.Logic;
using TemporaryInterfaces;

namespace EthernetAdapter.Logic
{
	/// <summary>
	/// Opens the link of a connection in state connectTo and picks the state that follows.
	/// </summary>
	internal class ConnectRequestProcessor
	{
		private Communication.Interfaces.ICommAdapterForDataProvision _commAdapter = null;

		internal ConnectRequestProcessor(Communication.Interfaces.ICommAdapterForDataProvision commAdapter)
		{
			this._commAdapter = commAdapter;
		}

		/// <summary>
		/// A device whose scan answer names the WebSocket transport is reached over a WebSocket,
		/// every other over TCP. Over TCP an APL device always needs the PSK authentication, the
		/// others are asked whether they need encryption; a WebSocket link has no PSK step.
		/// </summary>
		public void ProcessConnect(ConnectionData connData, IDebugInfoProvider debugInfo)
		{
			Communication.WhoIs.WhoIsZalvarenModel identity = connData.WhoIsZalvarenIdentity;
			bool overWebSocket = (identity != null) && (identity.VvoTransport == "WS");

			connData.CommServer = new CommServer();
			bool connected = overWebSocket
				? connData.CommServer.ConnectToWebSocket(new Uri("ws://" + connData.IpAddress + ":" + connData.Port + "/"))
				: connData.CommServer.ConnectToTcpTls(connData.IpAddress, int.Parse(connData.Port));

			if (!connected)
			{
				debugInfo.NotifyDebugEvent("Connect failed: " + connData.CommServer.LastError, "");
				connData.CommServer = null;
				connData.LastError = this._commAdapter.Dictionary.Text("AuthorB_vdsID_29");
				connData.State = ConnState.connectFail;
				return;
			}

			debugInfo.NotifyDebugEvent("Connected " + (overWebSocket ? "(WebSocket) " : "(TCP) ") + connData.IpAddress + ":" + connData.Port, "");

			if (overWebSocket)
			{
				connData.State = ConnState.connectOK;
			}
			else if ((identity != null) && (identity.FieldBusSystem == "A"))
			{
				// the serial number is the key of the device's PSK
				uint serialNumber;
				if (uint.TryParse(identity.SerialNo, out serialNumber))
					connData.SerialNumber = serialNumber;
				connData.State = ConnState.sslRequired;
			}
			else
			{
				connData.State = ConnState.getSslInfo;
			}
		}
	}
}
