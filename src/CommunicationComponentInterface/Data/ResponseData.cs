/*
 * Defines the answers an adapter returns for connect, transaction, disconnect and device scan
 * requests, each echoing the invoke id of the request it answers. A scan result holds a list of
 * found devices with their addressing and identity fields. Every type has a ToString that gives
 * multi-line debug text.
 */
using System;
using System.Collections.Generic;
using CommonPipeData.Enumerations;

namespace CommunicationComponentInterface.Data
{
	public class ConnectResponseData
	{
		public string InvokeId { get; set; }
		public bool Success { get; set; }
		public Guid CommunicationReference { get; set; }
		public string BusType { get; set; }
		public int DataRequestLen { get; set; }
		public int DataResponseLen { get; set; }
		public int MaxLongFrameDataRequestLen { get; set; }
		public int MaxLongFrameDataResponseLen { get; set; }
		public int ResponseTimeout { get; set; }
		public string WorkAddress { get; set; }
		public string ErrorMessage { get; set; }

		public override string ToString()
		{
			// Leaves out InvokeId and the two long-frame lengths.
			return string.Format("Success: {0}\r\nCommunicationReference: {1}\r\nBusType: {2}\r\nDataRequestLen: {3}\r\nDataResponseLen: {4}\r\nResponseTimeout: {5}\r\nWorkAddress: {6}\r\nErrorMessage: {7}\r\n",
				Success, CommunicationReference, BusType, DataRequestLen, DataResponseLen, ResponseTimeout, WorkAddress, ErrorMessage);
		}
	}

	public class TransactionResponseData
	{
		public string InvokeId { get; set; }
		public bool Success { get; set; }
		public Guid CommunicationReference { get; set; }
		public VvoCmd Cmd { get; set; }
		public ushort TransactionId { get; set; }
		/// <summary>
		/// Empty rather than null by default, like the request's sub-address.
		/// </summary>
		public byte[] SubAddress { get; set; } = new byte[0];
		public byte[] Data { get; set; }
		public string ErrorMessage { get; set; }

		public override string ToString()
		{
			// Data is shown as hyphen-separated hex pairs, e.g. {0x01,0xAB} as 01-AB; null shows
			// as nothing.
			return string.Format("Success: {0}\r\nCommunicationReference: {1}\r\nCmd: {2} TransactionId: {3}\r\nData: {4}\r\nErrorMessage: {5}\r\n",
				Success, CommunicationReference, Cmd, TransactionId, BitConverter.ToString(Data ?? new byte[0]), ErrorMessage);
		}
	}

	public class DisconnectResponseData
	{
		public string InvokeId { get; set; }
		public Guid CommunicationReference { get; set; }

		public override string ToString()
		{
			return "CommunicationReference: " + CommunicationReference + "\r\n";
		}
	}

	/// <summary>
	/// Result of a device scan; provisional lists are followed by a final one.
	/// </summary>
	public class DeviceScanList
	{
		public string InvokeId { get; set; }
		public bool Success { get; set; }
		public bool IsProvisional { get; set; }
		/// <summary>
		/// Starts as an empty list, so Count and the loop in ToString work without a null check.
		/// </summary>
		public List<VvoDeviceScanData> DeviceList { get; set; } = new List<VvoDeviceScanData>();

		public override string ToString()
		{
			// One summary line, then one line per device from its own ToString.
			string s = string.Format("Success: {0} IsProvisional: {1} Devices: {2}\r\n", Success, IsProvisional, DeviceList.Count);
			foreach (VvoDeviceScanData device in DeviceList)
				s += device + "\r\n";
			return s;
		}
	}

	/// <summary>
	/// One device found by a scan, with what the DTM needs to pick and address a child DTM.
	/// </summary>
	public class VvoDeviceScanData
	{
		public enum State
		{
			running,
			finished,
		}

		/// <summary>
		/// Defaults are running, empty strings, Connectable true and Rssi 0, so a partly filled
		/// entry never holds null text.
		/// </summary>
		public State ScanState { get; set; } = State.running;
		public string Address { get; set; } = "";
		public string SerialNumber { get; set; } = "";
		public string ManufacturerIdentificationCode { get; set; } = "";
		public string DeviceTypeID { get; set; } = "";
		public string DtmTypeID { get; set; } = "";
		public string DeviceName { get; set; } = "";
		public string Tag { get; set; } = "";
		public string InterfaceHardware { get; set; } = "";
		public string BusProtocol { get; set; } = "";
		public string BusType { get; set; } = "";
		public string Selector { get; set; } = "";
		public string PlicscomSubDevice { get; set; } = "";
		public bool Connectable { get; set; } = true;
		public int Rssi { get; set; }

		public override string ToString()
		{
			// Prints only the identity fields; bus, interface, selector, Rssi and Connectable are
			// left out.
			return string.Format("Address: {0} SerialNumber: {1} Manufacturer: {2} DeviceTypeID: {3} DtmTypeID: {4} DeviceName: {5} Tag: {6}",
				Address, SerialNumber, ManufacturerIdentificationCode, DeviceTypeID, DtmTypeID, DeviceName, Tag);
		}
	}
}
