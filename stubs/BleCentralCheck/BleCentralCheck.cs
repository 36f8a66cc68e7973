// Stands in for BleCentralCheck, the tool that tells which Bluetooth LE centrals the PC offers: a USB dongle (external)
// or a built-in radio (internal) and their makers. It asks the PC's radio stand-in (BluetoothLe.BleCentral), which is
// a USB dongle.
namespace BleCentralCheck
{
	public class BleCentralCheck
	{
		public enum BleCentralAvailability
		{
			NONE, none = NONE,
			BT_Available, external = BT_Available,
			PC_Available, internalCentral = PC_Available,
		}

		public bool GetBleCentralAvailability(out bool internalAvailable, out bool externalAvailable)
		{
			internalAvailable = false;
			externalAvailable = BluetoothLe.BleCentral.Open(null) != null;
			return true;
		}

		/// <summary>The central in use and the other one; the dongle is preferred over a built-in radio.</summary>
		public bool GetBleCentralInformation(out BleCentralAvailability active, out string activeManufacturer,
			out BleCentralAvailability alternative, out string alternativeManufacturer)
		{
			BluetoothLe.BleCentral dongle = BluetoothLe.BleCentral.Open(null);
			active = dongle != null ? BleCentralAvailability.BT_Available : BleCentralAvailability.NONE;
			activeManufacturer = dongle != null ? dongle.Manufacturer : "";
			alternative = BleCentralAvailability.NONE;
			alternativeManufacturer = "";
			return true;
		}
	}
}
