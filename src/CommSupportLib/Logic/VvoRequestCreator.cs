using System.Collections.Generic;
using CommunicationComponentInterface.Data;
using ZALVAREN.Vvo;

namespace CommSupportLib.Logic
{
	/// <summary>
	/// Builds VVO request telegrams. Like a response ([transactionId][len][data][CRC]), a request
	/// starts with the transaction id and a length byte that counts every byte after the first:
	/// [transactionId][len][cmd][number of sub-addresses][sub-addresses][data][CRC].
	/// </summary>
	public static class VvoRequestCreator
	{
		public static byte[] BuildRequestBytes(TransactionRequestParameter request, byte[] subaddresses)
		{
			List<byte> telegram = new List<byte>();
			telegram.Add((byte)request.TransactionId);
			telegram.Add(0);
			telegram.Add((byte)request.Cmd);
			telegram.Add((byte)subaddresses.Length);
			telegram.AddRange(subaddresses);
			if (request.Data != null)
				telegram.AddRange(request.Data);
			// the CRC byte still to come is counted as well
			telegram[1] = (byte)telegram.Count;
			telegram.Add(VvoConst.VvoCRC(telegram.ToArray()));
			return telegram.ToArray();
		}
	}
}
