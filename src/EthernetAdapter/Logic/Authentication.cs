using System.Collections.Generic;
using Communication.Data;
using Communication.Enumerations;
using CommunicationComponentInterface.Enumerations;
using KeyChainUtility;
using TemporaryInterfaces;

namespace EthernetAdapter.Logic
{
	/// <summary>
	/// PSK authentication of an APL device: the key comes from the user's key chain or from the
	/// user, and is proven by a TLS-PSK handshake on the connection's TCP link.
	/// </summary>
	internal class Authentication
	{
		private ZALVAREN.EddDtmSuite.Runtime.Communication.EthernetAdapter _commAdapter = null;

		internal Authentication(ZALVAREN.EddDtmSuite.Runtime.Communication.EthernetAdapter commAdapter)
		{
			this._commAdapter = commAdapter;
		}

		public void AuthenticateWithKeyChain(AuthenticationMethod method, ConnectionData connData, IDebugInfoProvider debugInfo)
		{
			string key = new MyZalvarenKeyChainAccess(string.Empty).ReadKeyFromChain(connData.WhoIsZalvarenIdentity.SerialNo, method);
			debugInfo.NotifyDebugEvent("key chain for " + connData.WhoIsZalvarenIdentity.SerialNo + ": " + ((key == "") ? "no key" : "key found"), "");
			if (key != "")
			{
				Authenticate(connData, key, debugInfo);
			}
		}

		/// <summary>
		/// Asks the host for the key. Without anyone to ask, or while release is pending, the
		/// connection goes on without authentication.
		/// </summary>
		public void HandleAuthenticationKeyByUserEntry(ConnectionData connData, IDebugInfoProvider debugInfo, AuthenticationMethod method)
		{
			if (this._commAdapter.PrepareToReleaseRequested || !this._commAdapter.IsOnAuthenticationDataRequestSubscribed())
			{
				debugInfo.NotifyDebugEvent("no authentication data available", "");
				connData.State = ConnState.authenticationfailed;
				return;
			}

			string commandText = "";
			// an earlier key was refused
			if (connData.PskAttemptsCount > 0)
			{
				commandText = this._commAdapter.Dictionary.Text("AuthorC_sId_160419_150902") + "\r\n\r\n";
			}
			commandText += this._commAdapter.Dictionary.Text("AuthorC_sId_160419_150848").Replace("{0}", connData.WhoIsZalvarenIdentity.SerialNo);

			connData.IsAuthenticating = true;
			this._commAdapter.HandleOnAuthenticationDataRequest(connData, method, commandText, 0);
			connData.State = ConnState.authenticationResponse;
		}

		/// <summary>
		/// Takes at most one answer of the host, under the queue's lock; null while none is there.
		/// </summary>
		public AuthenticationResponseData GetAuthenticationResponse(Queue<AuthenticationResponseData> responses)
		{
			lock (responses)
			{
				return (responses.Count > 0) ? responses.Dequeue() : null;
			}
		}

		public void AuthenticateWithUserInput(AuthenticationResponseData response, ConnectionData connData, IDebugInfoProvider debugInfo, ITextProvider dictionary)
		{
			if (response.Canceled)
			{
				debugInfo.NotifyDebugEvent("authentication canceled by user", "");
				connData.IsAuthenticating = false;
				connData.LastError = dictionary.Text("AuthorB_vdsID_29");
				connData.State = ConnState.connectFail;
				return;
			}

			connData.PskAttemptsCount++;
			connData.PskUserEntry = response.Data;
			Authenticate(connData, response.Data, debugInfo);
		}

		/// <summary>
		/// A refused handshake leaves the TCP link unusable, so it is opened anew for the next try.
		/// </summary>
		private void Authenticate(ConnectionData connData, string key, IDebugInfoProvider debugInfo)
		{
			connData.IsAuthenticating = true;
			ZALVAREN.EddDtmSuite.Runtime.Communication.EthernetAdapter.GenerateSecrets(connData,
				ZALVAREN.EddDtmSuite.Runtime.Communication.EthernetAdapter.CleanPskString(key));
			connData.CommServer.StartEncryptionByPskOnTcpTls(connData.SslIdentity, connData.SslKey);

			connData.IsAuthenticated = connData.CommServer.EncryptedTcpTls;
			debugInfo.NotifyDebugEvent("TLS-PSK handshake " + (connData.IsAuthenticated ? "succeeded" : "failed: " + connData.CommServer.LastError), "");
			if (connData.IsAuthenticated)
			{
				connData.SslOpen = true;
				connData.IsAuthenticating = false;
				connData.State = ConnState.connectOK;
			}
			else
			{
				connData.CommServer.DisconnectFromTcpTls();
				connData.CommServer.ConnectToTcpTls(connData.IpAddress, int.Parse(connData.Port));
			}
		}
	}
}
