using System;
using System.IO;
using System.Net.Sockets;

namespace CommSupportLib.Data
{
	/// <summary>
	/// The way a CommServer reaches its device.
	/// </summary>
	public enum CommunicationRoute
	{
		WebSocket,
		TcpTls,
		Bluetooth,
	}

	/// <summary>
	/// A plain TCP socket with its reader and writer, as the device scan uses it.
	/// </summary>
	public class SocketStuff
	{
		public TcpClient TcpClient { get; set; }

		public IntPtr SocketHandle { get; set; } = IntPtr.Zero;

		public BinaryReader InStream { get; set; }

		public BinaryWriter OutStream { get; set; }
	}
}
