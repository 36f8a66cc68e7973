// Stands in for the PC's Bluetooth LE radio (the USB dongle on its COM port, or a built-in central) and its driver:
// it lists the peripherals in reach while scanning and opens links to them. A link carries the bytes written to the
// device's VVO characteristic to the device stand-in (over a loopback TCP connection to it) and hands back what the
// device answers. Peripherals come in reach through FieldDevice.AdvertiseOnBluetooth. A peripheral that wants a PIN
// carries no bytes until the radio has paired with it using that PIN.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace BluetoothLe
{
	public class BleAdvertisement
	{
		/// <summary>MAC address, "AA:BB:CC:DD:EE:FF".</summary>
		public string Address { get; set; }
		public string LocalName { get; set; }
		/// <summary>The device's identity, as it answers the network discovery.</summary>
		public string ManufacturerData { get; set; }
		public int Rssi { get; set; }
	}

	public class BlePeripheral
	{
		public BlePeripheral(BleAdvertisement advertisement, IPEndPoint device)
		{
			Advertisement = advertisement;
			Device = device;
		}

		public BleAdvertisement Advertisement { get; }
		internal IPEndPoint Device { get; }
		/// <summary>The PIN the device wants for pairing; null when it wants none.</summary>
		internal Func<string> RequiredPin { get; set; } = () => null;
		internal bool Paired { get; set; }
	}

	public class BleCentral
	{
		/// <summary>The peripherals in reach of the radio.</summary>
		public static readonly List<BlePeripheral> InRange = new List<BlePeripheral>();

		private bool scanning;
		private readonly List<string> reported = new List<string>();

		public string DongleAddress { get; private set; } = "00:1A:7D:DA:71:13";
		public string ComPort { get; private set; } = "COM3";
		public string Manufacturer { get; private set; } = "ZALVAREN";
		public string DeviceType { get; private set; } = "BLE-USB";
		public string SwVersion { get; private set; } = "1.0.0";
		public string Capabilities { get; private set; } = "central";
		public string DeviceId { get; private set; } = "1";
		public int NumSupportedConnections { get; private set; } = 4;

		/// <summary>
		/// The radio; a preferred dongle address that is not this radio's gives none.
		/// </summary>
		public static BleCentral Open(string preferredDongleAddress)
		{
			BleCentral central = new BleCentral();
			if (!string.IsNullOrEmpty(preferredDongleAddress) && preferredDongleAddress != central.DongleAddress)
				return null;
			return central;
		}

		public void StartScan()
		{
			lock (reported) reported.Clear();
			scanning = true;
		}

		/// <summary>Advertisements of peripherals not reported since StartScan.</summary>
		public List<BleAdvertisement> TakeAdvertisements()
		{
			List<BleAdvertisement> found = new List<BleAdvertisement>();
			if (!scanning)
				return found;
			lock (InRange)
			lock (reported)
			{
				foreach (BlePeripheral peripheral in InRange.Where(p => !reported.Contains(p.Advertisement.Address)))
				{
					reported.Add(peripheral.Advertisement.Address);
					found.Add(peripheral.Advertisement);
				}
			}
			return found;
		}

		public void StopScan()
		{
			scanning = false;
		}

		/// <summary>A link to the peripheral, or null when none with this address is in reach.</summary>
		public BleLink Connect(string address)
		{
			BlePeripheral peripheral = Find(address);
			if (peripheral == null)
				return null;
			try
			{
				TcpClient carrier = new TcpClient();
				carrier.Connect(peripheral.Device);
				return new BleLink(carrier, peripheral);
			}
			catch (SocketException)
			{
				return null;
			}
		}

		/// <summary>
		/// Pairs with the peripheral: true when it wants no PIN or this one; peer is its advertisement (null when out of reach).
		/// </summary>
		public bool Pair(string address, string pin, out BleAdvertisement peer)
		{
			BlePeripheral peripheral = Find(address);
			peer = peripheral?.Advertisement;
			if (peripheral == null)
				return false;
			string required = peripheral.RequiredPin();
			peripheral.Paired = (required == null) || (required == pin);
			return peripheral.Paired;
		}

		private static BlePeripheral Find(string address)
		{
			lock (InRange) return InRange.FirstOrDefault(p => string.Equals(p.Advertisement.Address, address, StringComparison.OrdinalIgnoreCase));
		}
	}

	public class BleLink
	{
		private TcpClient carrier;
		private readonly BlePeripheral peripheral;

		internal BleLink(TcpClient carrier, BlePeripheral peripheral)
		{
			this.carrier = carrier;
			this.peripheral = peripheral;
		}

		public bool IsConnected
		{
			get { return (carrier != null) && carrier.Connected; }
		}

		public void Write(byte[] bytes)
		{
			if (!peripheral.Paired && (peripheral.RequiredPin() != null))
				throw new IOException("Bluetooth device not paired");
			carrier.GetStream().Write(bytes, 0, bytes.Length);
		}

		/// <summary>Exactly count bytes; IOException when they do not come within the timeout.</summary>
		public byte[] Read(int count, int timeoutMs)
		{
			NetworkStream stream = carrier.GetStream();
			stream.ReadTimeout = timeoutMs;
			byte[] buffer = new byte[count];
			int got = 0;
			while (got < count)
			{
				int n = stream.Read(buffer, got, count - got);
				if (n <= 0)
					throw new IOException("Bluetooth link closed");
				got += n;
			}
			return buffer;
		}

		public void Close()
		{
			carrier?.Close();
			carrier = null;
		}
	}
}
