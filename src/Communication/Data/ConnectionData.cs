/*
 * Bundles everything an adapter tracks per connection: its reference and address parts, the
 * CommServer link and log writer, the device identity, and the PSK and authentication bookkeeping.
 * The values are plain settable properties; ToString gives a multi-line dump, and the class beside
 * it carries the host's answer to an authentication request.
 */
using System;
using Communication.Enumerations;
using Communication.WhoIs;
using CommSupportLib.Logic;
using CommunicationComponentInterface.Data;

namespace Communication.Data
{
	/// <summary>
	/// Everything an adapter keeps about one connection, from its connect request to its removal.
	/// </summary>
	public class ConnectionData
	{
		/// <summary>
		/// Disconnect and transaction requests name their connection by a Guid of this kind.
		/// </summary>
		public Guid CommunicationReference { get; set; }

		/// <summary>The request being worked on: connect, transaction or disconnect.</summary>
		public RequestData ActiveRequest { get; set; }

		public ConnectRequestParameter ConnectRequestParameter { get; set; }

		public string Address { get; set; }

		public int StartTime { get; set; }

		public ConnState State { get; set; }

		public string LastError { get; set; } = "";

		public string IpAddress { get; set; } = "";

		public string Port { get; set; } = "";

		public string SubAddress { get; set; } = "";

		public byte[] SubAddressAsBytes { get; set; } = new byte[0];

		public CommServer CommServer { get; set; }

		public VvmWriter VvmLog { get; set; }

		public WhoIsZalvarenModel WhoIsZalvarenIdentity { get; set; }

		public uint SerialNumber { get; set; }

		public PskSource PskSourceValue { get; set; }

		public string PskUserEntry { get; set; } = "";

		public bool SavePskUserEntry { get; set; }

		public int PskAttemptsCount { get; set; }

		public byte[] SslIdentity { get; set; }

		public byte[] SslKey { get; set; }

		public bool SslOpen { get; set; }

		public bool IsAuthenticated { get; set; }

		public bool IsAuthenticating { get; set; }

		public override string ToString()
		{
			// The reference is shown upper-case; the active request and last error lines appear
			// only when set, and the request adds its own lines.
			return "CommunicationReference: " + CommunicationReference.ToString().ToUpper() + "\r\n" +
				"Address: " + Address + "\r\n" +
				"State: " + State + "\r\n" +
				"SerialNumber: " + SerialNumber + "\r\n" +
				"SslOpen: " + SslOpen + " IsAuthenticated: " + IsAuthenticated + "\r\n" +
				(ActiveRequest != null ? "ActiveRequest:\r\n" + ActiveRequest : "") +
				(string.IsNullOrEmpty(LastError) ? "" : "LastError: " + LastError + "\r\n");
		}
	}

	/// <summary>
	/// The host's answer to an authentication data request.
	/// </summary>
	public class AuthenticationResponseData
	{
		public string SerialNumber { get; set; }

		public CommunicationComponentInterface.Enumerations.AuthenticationMethod Selection { get; set; }

		public string Data { get; set; }

		public bool Canceled { get; set; }

		public bool SaveOnPc { get; set; }
	}
}
