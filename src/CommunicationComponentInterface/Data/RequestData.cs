/*
 * Defines the requests a host hands to a communication adapter: connect, disconnect, transaction
 * and device scan. Each carries an invoke id from the base class and an OnCompleted callback
 * taking the matching response type; disconnect and transaction requests name their connection by
 * its communication reference. ToString chains from the base, so every dump starts with the invoke
 * id.
 */
using System;
using System.Text;
using CommonPipeData.Enumerations;

namespace CommunicationComponentInterface.Data
{
	/// <summary>
	/// Base of every request handed to a communication adapter; the invoke id comes back with the
	/// response that answers it.
	/// </summary>
	public abstract class RequestData
	{
		/// <summary>
		/// Each instance gets a new GUID unless the caller sets its own.
		/// </summary>
		public string InvokeId { get; set; } = Guid.NewGuid().ToString();

		public override string ToString()
		{
			return "InvokeId: " + InvokeId + "\r\n";
		}
	}

	public class ConnectRequestParameter : RequestData
	{
		public ConnectRequestParameter(string address, string logFileName = null)
		{
			Address = address;
			LogFileName = logFileName;
		}

		/// <summary>"ip:port" or "ip:port,subaddress" for Ethernet, the device's address for Bluetooth.</summary>
		public string Address { get; set; }

		public string LogFileName { get; set; }

		public Action<ConnectResponseData> OnCompleted { get; set; }

		public override string ToString()
		{
			return base.ToString() + "Address: " + Address + "\r\n";
		}
	}

	public class DisconnectRequestParameter : RequestData
	{
		public DisconnectRequestParameter(Guid communicationReference)
		{
			CommunicationReference = communicationReference;
		}

		public Guid CommunicationReference { get; set; }

		public Action<DisconnectResponseData> OnCompleted { get; set; }

		public override string ToString()
		{
			return base.ToString() + "CommunicationReference: " + CommunicationReference + "\r\n";
		}
	}

	public class TransactionRequestParameter : RequestData
	{
		public TransactionRequestParameter(Guid communicationReference, VvoCmd cmd, byte[] data)
		{
			CommunicationReference = communicationReference;
			Cmd = cmd;
			Data = data;
		}

		public Guid CommunicationReference { get; set; }

		public VvoCmd Cmd { get; set; }

		/// <summary>
		/// Unsigned 16 bits, so it runs from 0 to 65535.
		/// </summary>
		public ushort TransactionId { get; set; }

		public byte[] Data { get; set; }

		/// <summary>
		/// Empty by default, so a request without a sub-address carries zero bytes rather than
		/// null.
		/// </summary>
		public byte[] SubAddress { get; set; } = new byte[0];

		public Action<TransactionResponseData> OnCompleted { get; set; }

		/// <summary>
		/// "1,2" gives {1,2}; null or empty gives no sub-address.
		/// </summary>
		public static byte[] CreateSubaddress(string address)
		{
			// Each comma-separated part must parse as a byte after trimming: "1, 2" gives {1,2},
			// while "256" throws OverflowException and "1,,2" throws FormatException for the empty
			// part.
			if (string.IsNullOrEmpty(address))
				return new byte[0];
			string[] parts = address.Split(',');
			byte[] result = new byte[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				result[i] = byte.Parse(parts[i].Trim());
			return result;
		}

		public override string ToString()
		{
			// Null Data prints as an empty string rather than throwing.
			return base.ToString() +
				"CommunicationReference: " + CommunicationReference + "\r\n" +
				"Cmd: " + Cmd + " TransactionId: " + TransactionId + "\r\n" +
				"Data: " + BitConverter.ToString(Data ?? new byte[0]) + "\r\n";
		}
	}

	public class DeviceScanRequestParameter : RequestData
	{
		public string RangeBegin { get; set; }

		public string RangeEnd { get; set; }

		public Action<DeviceScanList> OnCompleted { get; set; }
	}
}
