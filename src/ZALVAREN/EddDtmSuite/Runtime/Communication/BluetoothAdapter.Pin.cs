/*
 * Builds the PIN dialog data for the connection whose advertised identity carries the given serial
 * number, reading the shared connections under their lock.
 */
using System.Linq;
using Communication.Data;
using Communication.WhoIs;

namespace ZALVAREN.EddDtmSuite.Runtime.Communication
{
	public partial class BluetoothAdapter
	{
		/// <summary>What the PIN dialog shows for the device whose connect waits for its PIN.</summary>
		public CsrBlePin GetPinDialogData(string serialNumber)
		{
			lock (connections)
			{
				ConnectionData connData = connections.Values.FirstOrDefault(c => (c.WhoIsZalvarenIdentity != null) && (c.WhoIsZalvarenIdentity.SerialNo == serialNumber));
				// Without a matching connection an empty identity is used, and PairingFailed stays
				// false.
				WhoIsZalvarenModel identity = connData?.WhoIsZalvarenIdentity ?? new WhoIsZalvarenModel();
				return new CsrBlePin
				{
					DeviceName = identity.DeviceName,
					DeviceTag = identity.DeviceTag,
					Serialnumber = serialNumber,
					SerialnumberForDisplay = serialNumber,
					PairingFailed = (connData != null) && (connData.PskAttemptsCount > 0)
				};
			}
		}
	}
}
