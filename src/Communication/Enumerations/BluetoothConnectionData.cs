using CommunicationComponentInterface.Data;

namespace Communication.Enumerations
{
	/// <summary>State of a Bluetooth link as the DTM's channel sees it.</summary>
	public enum ConnectionStateBluetooth
	{
		Connecting,
		Connected,
		Disconnecting,
	}
}

namespace Communication.Data
{
	/// <summary>
	/// A Bluetooth connection: the common connection data plus the device's MAC address and the
	/// requests of the DTM's channel that concern it.
	/// </summary>
	public class BluetoothConnectionData : ConnectionData
	{
		public string MacAddress { get; set; } = "";

		public Enumerations.ConnectionStateBluetooth ConnectionState { get; set; } = Enumerations.ConnectionStateBluetooth.Connecting;

		public ConnectRequestParameter ConnectRequest
		{
			get { return ConnectRequestParameter; }
		}

		public TransactionRequestParameter TransactionRequest
		{
			get { return ActiveRequest as TransactionRequestParameter; }
		}

		/// <summary>Set as soon as a disconnect is asked for, so no transaction is started after it.</summary>
		public DisconnectRequestParameter DisconnectRequest { get; set; }

		/// <summary>The device's advertisement as the radio paired with it (its identity and signal strength); null before.</summary>
		public BluetoothLe.BleAdvertisement Advertisement { get; set; }

		/// <summary>The frame's abort request, kept by the channel.</summary>
		public string AbortRequest { get; set; }
	}
}
