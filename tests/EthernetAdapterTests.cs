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
	}
}
