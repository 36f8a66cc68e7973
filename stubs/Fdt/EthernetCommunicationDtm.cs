// Stands in for the frame's Ethernet communication DTM (the "ZALVAREN Ethernet" entry of a frame's catalogue): one VVO
// channel that finds the devices on the network by asking "WHO IS ZALVAREN?" on UDP port 5678 and answers the
// sub-topology scan with their VVODevice entries, and that carries the VVO telegrams of the DTMs below it over TCP
// (FDT VVO ConnectRequest with the device address, DataExchangeRequest/Response with the telegram's data in byteArray
// hex; the channel frames it as the VVO telegram: transaction id, length, command, sub-addresses, data, CRC-8).
// The real DTM asks the whole network by broadcast; this one asks the addresses in ScanAddresses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using Jigfdt.Fdt100;

namespace CommDtmStandIn
{
	public class EthernetCommunicationDtm : IDtmChannel
	{
		private readonly EthernetChannel channel;

		/// <param name="events">where the DTM's scan responses go (the frame's event sink for this DTM)</param>
		public EthernetCommunicationDtm(IDtmScanEvents events)
		{
			channel = new EthernetChannel(events);
		}

		/// <summary>The addresses the scan asks; an address may carry the device's VVO port as "ip:port".</summary>
		public List<string> ScanAddresses { get { return channel.ScanAddresses; } }

		public IFdtChannelCollection GetChannels()
		{
			return new ChannelCollection { channel };
		}

		private class ChannelCollection : List<IFdtChannel>, IFdtChannelCollection
		{
		}
	}

	public class EthernetChannel : IFdtChannel, IFdtCommunication, IFdtChannelSubTopology
	{
		public const string VvoBusCategory = "41AC4930-B617-11D4-9393-004033A0F806";
		private const string VvoNs = "x-schema:FDTVVOCommunicationSchema.xml", FdtNs = "x-schema:FDTDataTypesSchema.xml";
		private const int VvoPort = 8100, WhoIsPort = 5678, ScanTime = 1000;

		private readonly IDtmScanEvents events;
		private readonly Dictionary<string, Connection> connections = new Dictionary<string, Connection>();
		public readonly List<string> ScanAddresses = new List<string>();
		private string[] lastLink;

		private class Connection
		{
			public IFdtCommunicationEvents CallBack;
			public TcpClient Client;
		}

		public EthernetChannel(IDtmScanEvents events)
		{
			this.events = events;
		}

		public string GetChannelPath()
		{
			return "Ethernet";
		}

		public string GetChannelParameters(string parameterPath, string protocolId)
		{
			return "<FDT xmlns=\"" + VvoNs + "\"><ScanAddresses addresses=\"" + SecurityElement.Escape(string.Join(";", ScanAddresses)) + "\"/></FDT>";
		}

		public bool SetChannelParameters(string parameterPath, string protocolId, string xmlDocument)
		{
			XmlElement addresses = Find(xmlDocument, "ScanAddresses");
			if (addresses == null)
				return false;
			ScanAddresses.Clear();
			ScanAddresses.AddRange(addresses.GetAttribute("addresses").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
			return true;
		}

		public string GetSupportedProtocols()
		{
			return "<?xml version=\"1.0\"?><FDT xmlns=\"x-schema:DTMProtocolsSchema.xml\" xmlns:fdt=\"" + FdtNs + "\"><fdt:BusCategories>" +
				"<fdt:BusCategory busCategory=\"" + VvoBusCategory + "\" busCategoryName=\"VVO\"/></fdt:BusCategories></FDT>";
		}

		/// <summary>Asks every scan address, waits for the answers and sends the devices found as the scan response.</summary>
		public bool ScanRequest(string invokeId)
		{
			new Thread(() => events.OnScanResponse(invokeId, Scan())) { IsBackground = true }.Start();
			return true;
		}

		private string Scan()
		{
			StringBuilder devices = new StringBuilder();
			using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
			{
				byte[] question = Encoding.ASCII.GetBytes("WHO IS ZALVAREN?");
				// each device is asked once, however many scan addresses name it
				foreach (string ip in new HashSet<string>(ScanAddresses.ConvertAll(a => a.Split(':')[0])))
					udp.Send(question, question.Length, new IPEndPoint(IPAddress.Parse(ip), WhoIsPort));
				DateTime end = DateTime.UtcNow.AddMilliseconds(ScanTime);
				while (DateTime.UtcNow < end)
				{
					if (udp.Available == 0)
					{
						Thread.Sleep(20);
						continue;
					}
					IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
					// DeviceName:Ip:HostName:SerialNo:System:Manufacturer:DeviceType:DtmId:DeviceTag:...
					string[] identity = Encoding.ASCII.GetString(udp.Receive(ref from)).Split(':');
					if (identity.Length < 9)
						continue;
					string address = ScanAddresses.Find(a => a.Split(':')[0] == from.Address.ToString()) ?? from.Address.ToString();
					devices.Append("<fdtvvodevice:VVODevice fdtvvo:address=\"" + SecurityElement.Escape(address) + "\" fdtvvo:serialnumber=\"" + SecurityElement.Escape(identity[3]) +
						"\" fdt:manufacturerId=\"" + SecurityElement.Escape(identity[5]) + "\" fdt:deviceTypeId=\"" + SecurityElement.Escape(identity[6]) +
						"\" fdt:subDeviceType=\"" + SecurityElement.Escape(identity[7]) + "\" deviceName=\"" + SecurityElement.Escape(identity[0]) +
						"\" fdt:tag=\"" + SecurityElement.Escape(identity[8]) + "\"/>");
				}
			}
			return "<?xml version=\"1.0\"?><TopologyScan xmlns=\"x-schema:DTMTopologyScanSchema.xml\" xmlns:fdt=\"" + FdtNs + "\" xmlns:fdtvvo=\"" + VvoNs +
				"\" xmlns:fdtvvodevice=\"x-schema:DTMVVODeviceSchema.xml\">" + devices + "</TopologyScan>";
		}

		/// <summary>Opens a TCP link to the device at the request's address ("ip" or "ip:port"); the link carries the telegram
		/// lengths the Ethernet channel gives (242 bytes of request data, 253 of response data), within the telegram's length byte.</summary>
		public bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
		{
			XmlElement request = Find(fieldbusFrame, "ConnectRequest");
			if (request == null)
				return false;
			string[] address = request.GetAttribute("address").Split(':');
			// a bus address alone (a device's HART address, which the DTM connects under once it changed it) names the
			// device on the link this channel opened last
			int busAddress;
			if (address.Length == 1 && int.TryParse(address[0], out busAddress) && lastLink != null)
				address = lastLink;
			lastLink = address;
			new Thread(() =>
			{
				try
				{
					TcpClient client = new TcpClient(address[0], address.Length > 1 ? int.Parse(address[1]) : VvoPort);
					string reference = Guid.NewGuid().ToString().ToUpper();
					lock (connections) connections[reference] = new Connection { CallBack = callBack, Client = client };
					callBack.OnConnectResponse(invokeId, Frame("<ConnectResponse communicationReference=\"" + reference + "\" DataRequestLen=\"242\" DataResponseLen=\"253\" WorkAddress=\"" +
						SecurityElement.Escape(request.GetAttribute("address")) + "\"/>"));
				}
				catch (Exception e)
				{
					callBack.OnConnectResponse(invokeId, Frame(Error(e.Message)));
				}
			}) { IsBackground = true }.Start();
			return true;
		}

		/// <summary>
		/// Sends the request's data as a VVO telegram ([transactionId][len][commandNumber][n][sub-addresses][data][CRC])
		/// and answers with the data of the device's response telegram ([transactionId][len][data][CRC]).
		/// </summary>
		public bool TransactionRequest(string invokeId, string fieldbusFrame)
		{
			XmlElement request = Find(fieldbusFrame, "DataExchangeRequest");
			XmlElement data = Find(fieldbusFrame, "CommunicationData");
			Connection connection = request == null || data == null ? null : Get(request.GetAttribute("communicationReference"));
			if (connection == null)
				return false;
			byte[] telegram = Telegram(request, Bytes(data.GetAttribute("byteArray")));
			new Thread(() =>
			{
				try
				{
					byte[] response;
					// one telegram at a time on the link, so each answer meets its request
					lock (connection)
					{
						NetworkStream stream = connection.Client.GetStream();
						stream.Write(telegram, 0, telegram.Length);
						byte[] head = Read(stream, 2);
						response = new byte[1 + head[1]];
						Array.Copy(head, response, 2);
						Array.Copy(Read(stream, response.Length - 2), 0, response, 2, response.Length - 2);
					}
					if (response.Length < 3 || Crc(response, response.Length - 1) != response[response.Length - 1])
						throw new IOException("response telegram with a wrong check byte");
					connection.CallBack.OnTransactionResponse(invokeId, Frame("<DataExchangeResponse commandNumber=\"" + SecurityElement.Escape(request.GetAttribute("commandNumber")) +
						"\" communicationReference=\"" + SecurityElement.Escape(request.GetAttribute("communicationReference")) + "\" communicationStatus=\"0\">" +
						"<fdt:CommunicationData byteArray=\"" + BitConverter.ToString(response, 2, response.Length - 3).Replace("-", "") + "\"/></DataExchangeResponse>"));
				}
				catch (Exception e)
				{
					connection.CallBack.OnTransactionResponse(invokeId, Frame(Error(e.Message)));
				}
			}) { IsBackground = true }.Start();
			return true;
		}

		private static byte[] Telegram(XmlElement request, byte[] data)
		{
			byte transactionId, command;
			byte.TryParse(request.GetAttribute("transactionId"), out transactionId);
			byte.TryParse(request.GetAttribute("commandNumber"), out command);
			string address = request.GetAttribute("address");
			List<byte> telegram = new List<byte> { transactionId, 0, command, 0 };
			foreach (string sub in address == "" ? new string[0] : address.Split(','))
				telegram.Add(byte.Parse(sub.Trim()));
			telegram[3] = (byte)(telegram.Count - 4);
			telegram.AddRange(data);
			telegram[1] = (byte)telegram.Count;
			telegram.Add(Crc(telegram.ToArray(), telegram.Count));
			return telegram.ToArray();
		}

		/// <summary>CRC-8, polynomial 0x07, over the first count bytes.</summary>
		private static byte Crc(byte[] bytes, int count)
		{
			byte crc = 0;
			for (int i = 0; i < count; i++)
			{
				crc ^= bytes[i];
				for (int bit = 0; bit < 8; bit++)
					crc = (byte)(((crc & 0x80) != 0) ? ((crc << 1) ^ 0x07) : (crc << 1));
			}
			return crc;
		}

		public bool DisconnectRequest(string invokeId, string fieldbusFrame)
		{
			XmlElement request = Find(fieldbusFrame, "DisconnectRequest");
			string reference = request == null ? null : request.GetAttribute("communicationReference");
			Connection connection = Close(reference);
			if (connection == null)
				return false;
			new Thread(() => connection.CallBack.OnDisconnectResponse(invokeId, Frame("<DisconnectResponse communicationReference=\"" + reference + "\"/>"))) { IsBackground = true }.Start();
			return true;
		}

		public void Abort(string fieldbusFrame)
		{
			XmlElement request = Find(fieldbusFrame, "Abort");
			string reference = request == null ? null : request.GetAttribute("communicationReference");
			Connection connection = Close(reference);
			if (connection != null)
				connection.CallBack.OnAbort(reference);
		}

		/// <summary>Sequences (timed groups of transactions) are not offered by this channel.</summary>
		public bool SequenceBegin(string fieldbusFrame) { return false; }
		public bool SequenceEnd(string fieldbusFrame) { return false; }
		public bool SequenceStart(string fieldbusFrame) { return false; }

		private Connection Get(string reference)
		{
			Connection connection;
			lock (connections)
				return connections.TryGetValue(reference, out connection) ? connection : null;
		}

		private Connection Close(string reference)
		{
			Connection connection = reference == null ? null : Get(reference);
			if (connection != null)
			{
				lock (connections) connections.Remove(reference);
				connection.Client.Close();
			}
			return connection;
		}

		private static byte[] Read(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			for (int got = 0, n; got < count; got += n)
				if ((n = stream.Read(buffer, got, count - got)) <= 0)
					throw new IOException("connection closed by the device");
			return buffer;
		}

		private static byte[] Bytes(string hex)
		{
			byte[] bytes = new byte[hex.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber);
			return bytes;
		}

		private static string Error(string descriptor)
		{
			return "<fdt:CommunicationError communicationError=\"noConnection\" descriptor=\"" + SecurityElement.Escape(descriptor) + "\"/>";
		}

		private static string Frame(string body)
		{
			return "<?xml version=\"1.0\"?><FDT xmlns=\"" + VvoNs + "\" xmlns:fdt=\"" + FdtNs + "\">" + body + "</FDT>";
		}

		private static XmlElement Find(string xml, string localName)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml);
				XmlNodeList nodes = doc.GetElementsByTagName(localName, "*");
				return nodes.Count > 0 ? (XmlElement)nodes[0] : null;
			}
			catch (XmlException)
			{
				return null;
			}
		}
	}
}
