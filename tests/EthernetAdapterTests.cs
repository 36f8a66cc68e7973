using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using CommonPipeData.Enumerations;
using CommunicationComponentInterface.Data;
using CommunicationComponentInterface.Interfaces;
using DeviceStandIn;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace EddDtmSuite.Tests
{
	// the class, not the namespace of the adapter's own helpers
	using EthernetAdapter = ZALVAREN.EddDtmSuite.Runtime.Communication.EthernetAdapter;

	public class EthernetAdapterTests
	{
		// parameter 48 with indexes 1 and 6, as a VVO telegram: [count][recLen][idxLen][48,1,6][data]
		internal static readonly byte[] WriteLevelUnit = { 1, 7, 3, 48, 1, 6, 0x12, 0x34 };
		internal static readonly byte[] ReadLevelUnit = { 1, 5, 3, 48, 1, 6 };

		/// <summary>Calls DoJobs, as the DTM's channel does cyclically, until the result is there.</summary>
		internal static T RunUntil<T>(IBaseCommAdapter adapter, Func<T> result) where T : class
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (result() == null && watch.ElapsedMilliseconds < 30000)
			{
				adapter.DoJobs();
				Thread.Sleep(5);
			}
			Assert.NotNull(result());
			return result();
		}

		/// <summary>Connects, writes a parameter, reads it back and disconnects.</summary>
		internal static void ConnectWriteReadDisconnect(IBaseCommAdapter adapter, string address, FieldDevice device)
		{
			ConnectResponseData connected = null;
			adapter.ConnectRequest(new ConnectRequestParameter(address) { OnCompleted = r => connected = r });
			RunUntil(adapter, () => connected);
			Assert.True(connected.Success, connected.ErrorMessage);
			Assert.Equal(address, connected.WorkAddress);

			TransactionResponseData written = null;
			adapter.TransactionRequest(new TransactionRequestParameter(connected.CommunicationReference, (VvoCmd)74, WriteLevelUnit) { TransactionId = 7, OnCompleted = r => written = r });
			RunUntil(adapter, () => written);
			Assert.True(written.Success, written.ErrorMessage);
			Assert.Equal(7, written.TransactionId);
			Assert.Equal(new byte[] { 0x12, 0x34 }, device.GetParameter(new byte[] { 48, 1, 6 }));

			TransactionResponseData read = null;
			adapter.TransactionRequest(new TransactionRequestParameter(connected.CommunicationReference, (VvoCmd)75, ReadLevelUnit) { OnCompleted = r => read = r });
			RunUntil(adapter, () => read);
			Assert.Equal(new byte[] { 4, 0, 0x12, 0x34 }, read.Data);

			DisconnectResponseData disconnected = null;
			adapter.DisconnectRequest(new DisconnectRequestParameter(connected.CommunicationReference) { OnCompleted = r => disconnected = r });
			RunUntil(adapter, () => disconnected);
			Assert.Equal(connected.CommunicationReference, disconnected.CommunicationReference);
		}

		static EthernetAdapter NewAdapter(string routerIpAddress)
		{
			EthernetAdapter adapter = new EthernetAdapter();
			Dictionary<string, string> settings = new Dictionary<string, string> { { "DtmVendorShortName", "ZALVAREN" }, { "RouterIPAddress", routerIpAddress } };
			string error;
			Assert.True(adapter.Initialize("", "test", settings, new TextProvider(), new KeyStorage(""), out error));
			return adapter;
		}

		[Fact]
		public void ConnectsRunsATransactionAndDisconnects()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.57"), 0))
			{
				ConnectWriteReadDisconnect(NewAdapter("127.0.0.1"), "127.0.0.57:" + device.VvoEndPoint.Port, device);
			}
		}

		[Fact]
		public void ScanFindsTheDeviceBehindTheRouterAddress()
		{
			// in a network of its own, so that the scan's broadcasts reach no host but this one
			RunInOwnNetwork(() =>
			{
				using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.58"), 0))
				{
					EthernetAdapter adapter = NewAdapter("127.0.0.1");
					DeviceScanList found = null;
					adapter.DeviceScanRequest(new DeviceScanRequestParameter { OnCompleted = r => found = r });
					RunUntil(adapter, () => found);
					VvoDeviceScanData scanned = Assert.Single(found.DeviceList);
					Assert.Equal("127.0.0.58:8200", scanned.Address);
					Assert.Equal(device.SerialNumber.ToString(), scanned.SerialNumber);
					Assert.Equal(device.DtmId, scanned.DtmTypeID);
				}
			});
		}

		[DllImport("libc", SetLastError = true)]
		static extern int unshare(int flags);

		[DllImport("libc", SetLastError = true)]
		static extern int socket(int domain, int type, int protocol);

		[DllImport("libc", SetLastError = true)]
		static extern int ioctl(int fd, ulong request, byte[] ifreq);

		[DllImport("libc")]
		static extern int close(int fd);

		/// <summary>
		/// Runs the body on a thread with a network namespace of its own (only loopback, brought up).
		/// </summary>
		static void RunInOwnNetwork(Action body)
		{
			Exception failure = null;
			Thread thread = new Thread(() =>
			{
				try
				{
					Assert.True(unshare(0x40000000) == 0, "unshare(CLONE_NEWNET) failed: " + Marshal.GetLastWin32Error());
					byte[] ifreq = new byte[40];
					ifreq[0] = (byte)'l';
					ifreq[1] = (byte)'o';
					int fd = socket(2, 2, 0);
					Assert.Equal(0, ioctl(fd, 0x8913, ifreq));
					ifreq[16] |= 1; // IFF_UP
					Assert.Equal(0, ioctl(fd, 0x8914, ifreq));
					close(fd);
					body();
				}
				catch (Exception e)
				{
					failure = e;
				}
			});
			thread.Start();
			thread.Join();
			if (failure != null)
				ExceptionDispatchInfo.Capture(failure).Throw();
		}
	}
}
