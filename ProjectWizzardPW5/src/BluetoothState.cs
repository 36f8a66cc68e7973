/*
 * Queries the availability of the internal and external BLE central adapters and publishes the
 * results in static fields that any caller can read, then raises BluetoothStateAvailableEvent.
 * Because all state is static, one CheckBluetoothState call updates it for every reader, and
 * subscribers should read the fields once the event fires. The text fields change only when both
 * queries succeed; otherwise they keep their earlier values.
 */
using System;
using ZALVAREN.DtmLib;

namespace ZALVAREN.ProjectWizzardPW5
{
	public class BluetoothState
	{
		/// <summary>
		/// These two flags are written directly as out arguments by the availability query.
		/// </summary>
		public static bool IsInternalBleAvailable = false;
		public static bool IsExternalBleAvailable = false;
		public static string GlobalBleAdapterInfo = string.Empty;
		public static string ActiveBleAdapterDetailInfo = string.Empty;
		public static string AlternativeBleAdapterDetailInfo = string.Empty;
		/// <summary>
		/// Is set to true only on a successful check and never back to false here, so it stays true
		/// after a later failing call.
		/// </summary>
		public static bool Success = false;
		public delegate void BluetoothStateAvailableDelegate();
		public static event BluetoothStateAvailableDelegate BluetoothStateAvailableEvent = null;

		public BluetoothState()
		{
		}

		public static void CheckBluetoothState()
		{
			BleCentralCheck.BleCentralCheck myBt = new BleCentralCheck.BleCentralCheck();

			BleCentralCheck.BleCentralCheck.BleCentralAvailability primaryBtType; // Primary Bluetooth Adapter type
			BleCentralCheck.BleCentralCheck.BleCentralAvailability alternativeBtType; // Secondary Bluetooth Adapter type
			string availablePrimaryBtManufacturer;
			string availableAlternativeBtManufacturer;

			// Both queries run even when the first one fails, and the texts are updated only if
			// both of them report success.
			bool toolIsAvailable = myBt.GetBleCentralAvailability(out IsInternalBleAvailable, out IsExternalBleAvailable);
			bool retVal = myBt.GetBleCentralInformation(out primaryBtType, out availablePrimaryBtManufacturer, out alternativeBtType, out availableAlternativeBtManufacturer);
			// Applied to both names before use, so any detail text shows the short form.
			availablePrimaryBtManufacturer = FormatManufacturer(availablePrimaryBtManufacturer);
			availableAlternativeBtManufacturer = FormatManufacturer(availableAlternativeBtManufacturer);

			if (toolIsAvailable && retVal)
			{
				Success = true;
            // For the primary adapter, NONE clears the detail text, BT_Available appends the
            // manufacturer in parentheses, and PC_Available uses the label alone; any other value
            // leaves both fields unchanged.
            switch (primaryBtType)
            {
                case BleCentralCheck.BleCentralCheck.BleCentralAvailability.NONE:
                    GlobalBleAdapterInfo = DtmTexte.Text(@"DevAuthor_sId_201023_141653");
                    ActiveBleAdapterDetailInfo = "";
                    break;
                case BleCentralCheck.BleCentralCheck.BleCentralAvailability.BT_Available:
                    GlobalBleAdapterInfo = DtmTexte.Text(@"DevAuthor_sId_201023_140954");
                    ActiveBleAdapterDetailInfo = DtmTexte.Text("DevAuthor_sId_201023_140954") + " (" + availablePrimaryBtManufacturer + ")";
                    break;
                case BleCentralCheck.BleCentralCheck.BleCentralAvailability.PC_Available:
                    GlobalBleAdapterInfo = DtmTexte.Text("DevAuthor_sId_201023_141012");
                    ActiveBleAdapterDetailInfo = DtmTexte.Text("DevAuthor_sId_201023_141012");
                    break;
            }
            // The alternative adapter affects only its detail text, so GlobalBleAdapterInfo always
            // describes the primary adapter.
            switch (alternativeBtType)
            {
                case BleCentralCheck.BleCentralCheck.BleCentralAvailability.NONE: // no second Bluetooth adater
                    AlternativeBleAdapterDetailInfo = "";
                    break;
                case BleCentralCheck.BleCentralCheck.BleCentralAvailability.BT_Available:
                    AlternativeBleAdapterDetailInfo = DtmTexte.Text("DevAuthor_sId_201023_140954") + " (" + availableAlternativeBtManufacturer + ")";
                    break;
                case BleCentralCheck.BleCentralCheck.BleCentralAvailability.PC_Available: // second internal Bluetooth adater
                    AlternativeBleAdapterDetailInfo = DtmTexte.Text(@"DevAuthor_sId_201023_141012");
                    break;
                default:
                    break;
			}
		}
			// Raised after every check, whether it succeeded or not, on the thread that called
			// CheckBluetoothState.
			if (BluetoothStateAvailableEvent != null) BluetoothStateAvailableEvent();
		}

		/// <summary>
		/// Compares the lowercased name, so a match is case-insensitive and depends only on the
		/// prefix; a name matching neither prefix is returned unchanged.
		/// </summary>
		private static string FormatManufacturer(string manufacturer)
		{
			if (manufacturer.ToLower().StartsWith("cambridge silicon radio"))
			{
				return "CSR";
			}
			else if (manufacturer.ToLower().StartsWith("laird"))
			{
				return "BT900";
			}

			return manufacturer;
		}

	}
}
