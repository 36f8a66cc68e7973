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

		[Fact]
		public void ConnectAsksForThePinUntilTheRightOneIsGiven()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.61"), 0) { Pin = "1234" })
			{
				device.AdvertiseOnBluetooth("00:11:22:33:44:61");
				BluetoothAdapter adapter = NewAdapter();
				List<int> requests = new List<int>();
				string successfulPin = null;
				adapter.OnAuthenticationDataRequest += (serial, method, attempts, query, defaultValue, wait) => { Assert.Equal(device.SerialNumber.ToString(), serial); requests.Add(attempts); };
				adapter.OnAuthenticationSuccess += (serial, method, pin) => successfulPin = pin;
				ConnectResponseData connected = null;
				adapter.ConnectRequest(new ConnectRequestParameter("Random:00-11-22-33-44-61") { OnCompleted = r => connected = r });
				EthernetAdapterTests.RunUntil(adapter, () => requests.Count == 1 ? requests : null);
				Assert.NotEqual(System.Guid.Empty, adapter.TimeWindowOwnerCommunicationReference);

				adapter.AuthenticationDataResponse(device.SerialNumber.ToString(), CommunicationComponentInterface.Enumerations.AuthenticationMethod.None, "0000", false, false);
				EthernetAdapterTests.RunUntil(adapter, () => requests.Count == 2 ? requests : null);
				Assert.Equal(new List<int> { 0, 1 }, requests);
				Assert.Null(connected);

				adapter.AuthenticationDataResponse(device.SerialNumber.ToString(), CommunicationComponentInterface.Enumerations.AuthenticationMethod.None, "1234", false, false);
				EthernetAdapterTests.RunUntil(adapter, () => connected);
				Assert.True(connected.Success, connected.ErrorMessage);
				Assert.Equal("1234", successfulPin);
				Assert.Equal(System.Guid.Empty, adapter.TimeWindowOwnerCommunicationReference);
			}
		}
	}
}
