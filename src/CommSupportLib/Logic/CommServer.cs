/*
 * Holds at most one open link per transport and sends whole telegrams over whichever route the
 * caller names. A TCP link starts plain; StartEncryptionByPskOnTcpTls, called after
 * ConnectToTcpTls, swaps the stream for a TLS 1.2 PSK one that all later traffic uses. Receiving
 * takes no route: ReadBytes reads from Bluetooth if connected, else from an open WebSocket, else
 * from the TCP stream, and keeps WebSocket bytes beyond the telegram for the next read. Failures
 * do not throw out of the public methods here; they return false and leave the message in
 * LastError, and send or receive failures also set ConnectionLost.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Threading;
using CommSupportLib.Data;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tls;
using Org.BouncyCastle.Tls.Crypto.Impl.BC;

namespace CommSupportLib.Logic
{
	/// <summary>
	/// One link to a device, over TCP (plain or TLS-PSK), a WebSocket or Bluetooth, carrying VVO
	/// telegrams: a request is sent whole, a response is read until its length byte is satisfied.
	/// </summary>
	public class CommServer
	{
		private TcpClient tcpClient = null;
		private Stream tcpStream = null;
		private ClientWebSocket webSocket = null;
		private BluetoothLe.BleLink bleLink = null;

		/// <summary>
		/// Milliseconds, used as the TCP read timeout, the wait for each WebSocket operation and
		/// the Bluetooth read timeout.
		/// </summary>
		public int ResponseTimeout { get; set; } = 10000;

		public bool ConnectedToTcpTls
		{
			get { return (tcpClient != null) && tcpClient.Connected; }
		}

		public bool ConnectedToWebSocket
		{
			get { return (webSocket != null) && (webSocket.State == WebSocketState.Open); }
		}

		public bool ConnectedViaBluetooth
		{
			get { return (bleLink != null) && bleLink.IsConnected; }
		}

		/// <summary>Set once the TLS-PSK handshake on the TCP link has succeeded.</summary>
		public bool EncryptedTcpTls { get; private set; }

		/// <summary>Set when the link broke while sending or receiving.</summary>
		public bool ConnectionLost { get; private set; }

		public string LastError { get; private set; } = "";

		public bool ConnectToTcpTls(string ipAddress, int port)
		{
			try
			{
				tcpClient = new TcpClient();
				tcpClient.Connect(ipAddress, port);
				tcpClient.NoDelay = true;
				tcpStream = tcpClient.GetStream();
				// Set on the raw network stream before any TLS wrapping; a read that times out
				// throws, which ReceiveResponse turns into false.
				tcpStream.ReadTimeout = ResponseTimeout;
				EncryptedTcpTls = false;
				ConnectionLost = false;
				return true;
			}
			catch (Exception e)
			{
				LastError = e.Message;
				DisconnectFromTcpTls();
				return false;
			}
		}

		public bool ConnectToWebSocket(Uri uri)
		{
			try
			{
				webSocket = new ClientWebSocket();
				// ConnectAsync is waited on for at most ResponseTimeout; a slower connect counts
				// as a failure and the socket is disposed.
				if (!webSocket.ConnectAsync(uri, CancellationToken.None).Wait(ResponseTimeout))
					throw new IOException("WebSocket connect timed out");
				ConnectionLost = false;
				return true;
			}
			catch (Exception e)
			{
				LastError = e.Message;
				DisconnectWebSocket();
				return false;
			}
		}

		public bool ConnectViaBluetooth(BluetoothLe.BleCentral central, string deviceAddress)
		{
			// A null link from the central means the device was not reached; no exception is
			// caught here.
			bleLink = central.Connect(deviceAddress);
			if (bleLink == null)
			{
				LastError = "Bluetooth device " + deviceAddress + " not reachable";
				return false;
			}
			ConnectionLost = false;
			return true;
		}

		/// <summary>
		/// TLS-PSK handshake over the open TCP link; afterwards every telegram is encrypted.
		/// EncryptedTcpTls tells whether it succeeded.
		/// </summary>
		public void StartEncryptionByPskOnTcpTls(byte[] pskIdentity, byte[] pskKey)
		{
			EncryptedTcpTls = false;
			try
			{
				// The handshake runs over the TCP client's own stream, and tcpStream is replaced
				// only once it succeeds, so a failed handshake leaves the plain stream in use.
				TlsClientProtocol protocol = new TlsClientProtocol(tcpClient.GetStream());
				protocol.Connect(new PskClient(new BcTlsCrypto(new SecureRandom()), pskIdentity, pskKey));
				tcpStream = protocol.Stream;
				EncryptedTcpTls = true;
			}
			catch (Exception e)
			{
				LastError = e.Message;
			}
		}

		private class PskClient : PskTlsClient
		{
			public PskClient(BcTlsCrypto crypto, byte[] identity, byte[] key)
				: base(crypto, new BasicTlsPskIdentity(identity, key))
			{
			}

			protected override ProtocolVersion[] GetSupportedVersions()
			{
				return ProtocolVersion.TLSv12.Only();
			}
		}

		public bool SendRequest(byte[] txBytes, CommunicationRoute route)
		{
			try
			{
				switch (route)
				{
					case CommunicationRoute.TcpTls:
						tcpStream.Write(txBytes, 0, txBytes.Length);
						tcpStream.Flush();
						break;
					case CommunicationRoute.WebSocket:
						webSocket.SendAsync(new ArraySegment<byte>(txBytes), WebSocketMessageType.Binary, true, CancellationToken.None).Wait(ResponseTimeout);
						break;
					case CommunicationRoute.Bluetooth:
						bleLink.Write(txBytes);
						break;
				}
				return true;
			}
			catch (Exception e)
			{
				LastError = e.Message;
				ConnectionLost = true;
				return false;
			}
		}

		/// <summary>
		/// Reads one telegram: its second byte counts the bytes after the first, so the whole
		/// telegram is 1 + that value. False on timeout or a broken link.
		/// </summary>
		public bool ReceiveResponse(out byte[] rxBytes)
		{
			rxBytes = new byte[0];
			try
			{
				// Example: a head of 0x10, 0x05 gives a 6-byte telegram, so 4 more bytes are read
				// after the two-byte head.
				byte[] head = ReadBytes(2);
				byte[] telegram = new byte[1 + head[1]];
				Array.Copy(head, telegram, 2);
				if (telegram.Length > 2)
				{
					byte[] rest = ReadBytes(telegram.Length - 2);
					Array.Copy(rest, 0, telegram, 2, rest.Length);
				}
				rxBytes = telegram;
				return true;
			}
			catch (Exception e)
			{
				LastError = e.Message;
				ConnectionLost = true;
				return false;
			}
		}

		/// <summary>
		/// WebSocket bytes received but not yet consumed, since one message may carry more than a
		/// read asks for; DisconnectWebSocket empties it.
		/// </summary>
		private byte[] webSocketMessage = new byte[0];

		private byte[] ReadBytes(int count)
		{
			if (ConnectedViaBluetooth)
				return bleLink.Read(count, ResponseTimeout);

			byte[] buffer = new byte[count];
			int got = 0;
			if (ConnectedToWebSocket)
			{
				// Example: asking for 2 bytes when a 6-byte message arrives returns 2 and keeps 4
				// here for the next call.
				while (webSocketMessage.Length < count)
				{
					byte[] segment = new byte[4096];
					var receive = webSocket.ReceiveAsync(new ArraySegment<byte>(segment), CancellationToken.None);
					// A close message or no data within ResponseTimeout ends the read with an
					// IOException, which the caller catches.
					if (!receive.Wait(ResponseTimeout) || receive.Result.MessageType == WebSocketMessageType.Close)
						throw new IOException("WebSocket closed or timed out");
					byte[] joined = new byte[webSocketMessage.Length + receive.Result.Count];
					Array.Copy(webSocketMessage, joined, webSocketMessage.Length);
					Array.Copy(segment, 0, joined, webSocketMessage.Length, receive.Result.Count);
					webSocketMessage = joined;
				}
				Array.Copy(webSocketMessage, buffer, count);
				byte[] left = new byte[webSocketMessage.Length - count];
				Array.Copy(webSocketMessage, count, left, 0, left.Length);
				webSocketMessage = left;
				return buffer;
			}

			while (got < count)
			{
				int n = tcpStream.Read(buffer, got, count - got);
				// Read returns 0 once the peer has closed the stream; without this check the loop
				// would never end.
				if (n <= 0)
					throw new IOException("Connection closed by device");
				got += n;
			}
			return buffer;
		}

		public void DisconnectFromTcpTls()
		{
			try
			{
				// Closing errors are recorded but the fields are still reset, so the object can
				// connect again.
				tcpStream?.Close();
				tcpClient?.Close();
			}
			catch (Exception e)
			{
				LastError = e.Message;
			}
			tcpStream = null;
			tcpClient = null;
			EncryptedTcpTls = false;
		}

		public void DisconnectWebSocket()
		{
			try
			{
				if (ConnectedToWebSocket)
					webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(ResponseTimeout);
				webSocket?.Dispose();
			}
			catch (Exception e)
			{
				LastError = e.Message;
			}
			webSocket = null;
			webSocketMessage = new byte[0];
		}

		/// <summary>Closes whatever link is still open.</summary>
		public void DisconnectCommServer()
		{
			DisconnectFromTcpTls();
			DisconnectWebSocket();
			bleLink?.Close();
			bleLink = null;
		}
	}
}
