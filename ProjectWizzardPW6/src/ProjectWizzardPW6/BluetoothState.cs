/*
 * Queries the BleCentralCheck library for built-in and external Bluetooth LE adapters and
 * publishes the results in static fields as localized display texts. CheckBluetoothState fills the
 * availability flags and builds the active and alternative adapter descriptions with a shortened
 * manufacturer name. It sets Success only when both library calls return true, and it raises
 * BluetoothStateAvailableEvent in every case. Readers take the static fields after the event
 * fires; nothing resets them between checks.
 */
using BleCentralCheck;
using System;
using ZALVAREN.DtmLib;
using static BleCentralCheck.BleCentralCheck;

namespace ZALVAREN.ProjectWizzardPW6
{
  public  class BluetoothState
    {
        /// <summary>
        /// Written directly by GetBleCentralAvailability through out arguments.
        /// </summary>
        public static bool IsInternalBleAvailable = false;
        public static bool IsExternalBleAvailable = false;
        public static string GlobalBleAdapterInfo = string.Empty;
        public static string ActiveBleAdapterDetailInfo = string.Empty;
        public static string AlternativeBleAdapterDetailInfo = string.Empty;
        /// <summary>
        /// Set to true on success and never set back to false here, so it stays true after one
        /// successful check.
        /// </summary>
        public static bool Success = false;
        
        public BluetoothState()
        {
        }

        public delegate void BluetoothStateAvailableDelegate();

        /// <summary>
        /// This Event is fired when the BluetoothState is evaluated. State of Event is no matter.
        /// </summary>
        public static event BluetoothStateAvailableDelegate BluetoothStateAvailableEvent = null;
        public static void CheckBluetoothState()
        {
            BleCentralCheck.BleCentralCheck bc = new BleCentralCheck.BleCentralCheck();
            bool b1 = bc.GetBleCentralAvailability(out IsInternalBleAvailable, out IsExternalBleAvailable);

            BleCentralAvailability active;
            string activeManuf;
            BleCentralAvailability alternative;
            string alternativeManuf;
            // Both library calls always run, even when the first returns false.
            bool b2 = bc.GetBleCentralInformation(out active, out activeManuf, out alternative, out alternativeManuf);

            activeManuf = FormatManufacturer(activeManuf);
            alternativeManuf = FormatManufacturer(alternativeManuf);

            // If either call fails, the text fields keep their previous values, yet the event
            // below still fires.
            if (b1 && b2)
            {
                Success = true;

                switch (active)
                {
                    // With no active adapter, the global text is set and the detail text is
                    // emptied.
                    case BleCentralAvailability.none:
                        GlobalBleAdapterInfo = DtmTexte.Text("TextEditor_sId_201023_141653");
                        ActiveBleAdapterDetailInfo = "";
                        break;
                    case BleCentralAvailability.external:
                        GlobalBleAdapterInfo = DtmTexte.Text("TextEditor_sId_201023_140954");
                        // External adapters always get the parentheses, so an empty manufacturer
                        // yields "text ()"; the internal case below adds them only when the
                        // manufacturer is non-empty.
                        ActiveBleAdapterDetailInfo = DtmTexte.Text("TextEditor_sId_201023_140954")
                                                    + " (" + activeManuf + ")";

                        break;
                    case BleCentralAvailability.internalCentral:
                        GlobalBleAdapterInfo = DtmTexte.Text("TextEditor_sId_201023_141012");
                        ActiveBleAdapterDetailInfo = DtmTexte.Text("TextEditor_sId_201023_141012");
                        if (activeManuf != string.Empty)
                            ActiveBleAdapterDetailInfo += " (" + activeManuf + ")";
                        break;
                }


                // The alternative adapter affects only its own detail text; GlobalBleAdapterInfo
                // reflects only the active adapter.
                switch (alternative)
                {
                    case BleCentralAvailability.none:
                        AlternativeBleAdapterDetailInfo = "";
                        break;
                    case BleCentralAvailability.external:
                        AlternativeBleAdapterDetailInfo = DtmTexte.Text("TextEditor_sId_201023_140954")
                                                         + " (" + alternativeManuf + ")";
                        break;
                    case BleCentralAvailability.internalCentral:
                        AlternativeBleAdapterDetailInfo = DtmTexte.Text("TextEditor_sId_201023_141012");
                        if (alternativeManuf != string.Empty)
                            AlternativeBleAdapterDetailInfo += " (" + alternativeManuf + ")";

                        break;
                }
            }

            BluetoothStateAvailableEvent?.Invoke();
        }

        /// <summary>
        /// Replace the several longest Manufacturer string with an shorter representation
        /// </summary>
        static string FormatManufacturer(string manufacturer)
        {
            // A name starting with either listed prefix, in any case, is replaced by its short
            // form; all other names pass through unchanged.
            if (manufacturer.ToLower().StartsWith("cambridge silicon radio")) return "CSR";
            else if (manufacturer.ToLower().StartsWith("laird")) return "BT900";
            return manufacturer;
        }
    }
}
