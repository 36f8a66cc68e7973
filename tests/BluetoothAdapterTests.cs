using System.Collections.Generic;
using System.Net;
using CommunicationComponentInterface.Data;
using DeviceStandIn;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace EddDtmSuite.Tests
{
	// the class, not the namespace of the adapter's own helpers
	using BluetoothAdapter = ZALVAREN.EddDtmSuite.Runtime.Communication.BluetoothAdapter;

	public class BluetoothAdapterTests
	{
		static BluetoothAdapter NewAdapter()
		{
			BluetoothAdapter adapter = new BluetoothAdapter();
			string error;
			Assert.True(adapter.Initialize("", "test", new Dictionary<string, string> { { "DtmVendorShortName", "ZALVAREN" } }, new TextProvider(), new KeyStorage(""), out error), error);
			return adapter;
		}

		[Fact]
		public void ConnectsRunsATransactionAndDisconnects()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.59"), 0))
			{
				device.AdvertiseOnBluetooth("00:11:22:33:44:59");
				// the channel hands the address on as it reported it to the frame
				EthernetAdapterTests.ConnectWriteReadDisconnect(NewAdapter(), "Random:00-11-22-33-44-59", device);
			}
		}

		[Fact]
		public void ScanFindsTheAdvertisingDevice()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.60"), 0))
			{
				device.AdvertiseOnBluetooth("00:11:22:33:44:60");
				BluetoothAdapter adapter = NewAdapter();
				DeviceScanList found = null;
				adapter.DeviceScanRequest(new DeviceScanRequestParameter { OnCompleted = r => found = r });
				EthernetAdapterTests.RunUntil(adapter, () => found);
				VvoDeviceScanData scanned = Assert.Single(found.DeviceList, d => d.Address == "00:11:22:33:44:60");
				Assert.Equal(device.SerialNumber.ToString(), scanned.SerialNumber);
				Assert.Equal("BLE", scanned.BusType);
			}
		}
	}
}
