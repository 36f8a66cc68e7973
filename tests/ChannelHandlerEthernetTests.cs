using System;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Xml;
using DeviceStandIn;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
	/// <summary>
	/// 006's Ethernet channel handler, hosting the Ethernet adapter as the DTM of a network access does:
	/// its FDT channel, called by a child DTM through the frame, reaches the device stand-in.
	/// </summary>
	public class ChannelHandlerEthernetTests
	{
		const string Ns = "xmlns=\"x-schema:FDTVVOCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"";

		/// <summary>The child DTM's side of the channel: the responses the channel calls back with.</summary>
		class ChildDtm : Jigfdt.Fdt100.IFdtCommunicationEvents
		{
			public string Connected, Transferred, Disconnected;
			public void OnAbort(string communicationReference) { }
			public void OnConnectResponse(string invokeId, string response) { Connected = response; }
			public void OnDisconnectResponse(string invokeId, string response) { Disconnected = response; }
			public void OnTransactionResponse(string invokeId, string response) { Transferred = response; }
		}

		static XmlElement Response(ChannelHandlerEthernetCommunication handler, Func<string> response, string element)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (response() == null && watch.ElapsedMilliseconds < 30000)
			{
				handler.DoCyclicJobs();
				Thread.Sleep(5);
			}
			Assert.NotNull(response());
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(response());
			XmlElement result = (XmlElement)doc.DocumentElement.SelectSingleNode("*[local-name()='" + element + "']");
			Assert.True(result != null, response());
			return result;
		}

		[Fact]
		public void AChildDtmsTransactionPassesTheChannelToTheDevice()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.59"), 0))
			{
				DtmContext context = new DtmContext();
				context.DtmState = FdtTypes.FdtStates.online;
				context.DtmVendor = new VendorInfo();
				context.DtmPath = AppDomain.CurrentDomain.BaseDirectory;
				VvoDeviceTypeInfo typeInfo = new VvoDeviceTypeInfo();
				typeInfo.CommChannels = new[] { new CommChannelInfo { Name = "Ethernet", ChannelReference = "Ethernet" } };
				ChannelHandlerEthernetCommunication handler = new ChannelHandlerEthernetCommunication(typeInfo, context, new InstanceVariables(), new TextProvider(), null);
				ChannelCollection channels = new ChannelCollection();
				handler.CreateCommunicationChannels(channels, null);
				Assert.True(handler.SetCommunication());
				VvoCommWrapper.CommChannelClass channel = ((FdtCommunicationChannel)channels[0]).channel;

				ChildDtm child = new ChildDtm();
				string address = "127.0.0.59:" + device.VvoEndPoint.Port;
				Assert.True(channel.ConnectRequest(child, "1", "", "<FDT " + Ns + "><ConnectRequest selector=\"address\" address=\"" + address + "\"/></FDT>"));
				XmlElement connected = Response(handler, () => child.Connected, "ConnectResponse");
				string reference = connected.GetAttribute("communicationReference");
				Assert.Equal(address, connected.GetAttribute("WorkAddress"));

				// write parameter 48 (indexes 1 and 6), as the child DTM frames it
				Assert.True(channel.TransactionRequest("2", "<FDT " + Ns + "><DataExchangeRequest communicationReference=\"" + reference +
					"\" commandNumber=\"74\" transactionId=\"3\" address=\"\"><fdt:CommunicationData byteArray=\"010703300106ABCD\"/></DataExchangeRequest></FDT>"));
				XmlElement transferred = Response(handler, () => child.Transferred, "DataExchangeResponse");
				Assert.Equal("0", transferred.GetAttribute("communicationStatus"));
				Assert.Equal(new byte[] { 0xAB, 0xCD }, device.GetParameter(new byte[] { 48, 1, 6 }));

				Assert.True(channel.DisconnectRequest("4", "<FDT " + Ns + "><DisconnectRequest communicationReference=\"" + reference + "\"/></FDT>"));
				XmlElement disconnected = Response(handler, () => child.Disconnected, "DisconnectResponse");
				Assert.Equal(reference, disconnected.GetAttribute("communicationReference"));
			}
		}
	}
}
