/*
 * Adds a "FalseSignal" parameter to parentElement, holding a four-column table of ID, start, end
 * and amplitude read from the serialized "FalseSignal" device variable. The unit code for start
 * and end is read from device variables, mapped when the unit table selection is "PB", and named
 * through the HART unit list for the column headers. The platform value picks the serialized
 * format and the unit code the stored start and end values are converted from. The parameter is
 * attached only when the data deserializes to a non-null object, and a platform other than "P2" or
 * "P3" adds nothing.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

    public partial class SpecialPages
    {
        private void stoerEditieren(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // A zero from "DeviceUnit" is treated as unset, so the second variable supplies the
            // unit code instead.
            int iEinheit = VariablesAccess.GetIntValue("DeviceUnit");
            if (iEinheit == 0)
            {
                iEinheit = VariablesAccess.GetIntValue("DeviceUnits_PhysicalValueUnit");
            }

            var UnitTable = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(context.TypeData.UnitTableSelection);

            // With selection "PB" the code is first mapped through GetHartUnit, because the name
            // lookup below always uses the HART list. Any other selection passes the code through
            // unchanged.
            if (context.TypeData.UnitTableSelection == "PB")
                iEinheit = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(context.TypeData.UnitTableSelection).GetHartUnit(iEinheit);
            UnitTable = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList("HART");
            // The unit name ends up in the Start and End headers as "<text> [<name>]". Amplitude
            // always shows "[dB]".
            string sEinheit = UnitTable.Unit(iEinheit);

            // The parameter and its table are built here but attached to parentElement only after
            // the echo data has been read successfully.
            SXmlElement cParameter = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "FalseSignal", cParameter);
            Documentation.AddAttribute("Text", dictionary.Text("2113"), cParameter);
            Documentation.AddAttribute("Visible", true.ToString(), cParameter);
            Documentation.AddAttribute("Synchronized", true.ToString(), cParameter);

            SXmlElement cTabelle = new SXmlElement("Table");
            Documentation.AddAttribute("Name", "FalseSignalDataTable", cTabelle);
            Documentation.AddAttribute("Visible", true.ToString(), cTabelle);

            // Each column collects one entry per echo through AddParameter. Row keys are 1-based.
            SXmlElement cSpalteId = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "ID", cSpalteId);
            Documentation.AddAttribute("Text", dictionary.Text("2709"), cSpalteId);

            SXmlElement cSpalteStart = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Start", cSpalteStart);
            Documentation.AddAttribute("Text", dictionary.Text("2827") + " [" + sEinheit + "]", cSpalteStart);

            SXmlElement cSpalteEnde = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "End", cSpalteEnde);
            Documentation.AddAttribute("Text", dictionary.Text("2086") + " [" + sEinheit + "]", cSpalteEnde);

            SXmlElement cSpalteAmp = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Amplitude", cSpalteAmp);
            Documentation.AddAttribute("Text", dictionary.Text("2706") + " [dB]", cSpalteAmp);

            // Both branches fill the same four columns. They differ only in the deserialized type,
            // its field names and the source unit code.
            if (context.Plattform == "P2")
            {
                string sEchoData = VariablesAccess.GetValue("FalseSignal");
                EchodatenType cEchoDaten = EchodatenType.DeSerialize(sEchoData);
                if (cEchoDaten != null)
                {
                    int iEcho = cEchoDaten.AnzahlEchos;
                    StoerEchoDataElement[] cStoerEcho = cEchoDaten.EchoDatenSE;
                    // One row is added to every column per echo, up to AnzahlEchos. For iEchoCount
                    // 0 the names are "FalseSignalDataID1", "FalseSignalDataStart1" and so on,
                    // with row key "1".
                    for (int iEchoCount = 0; iEchoCount < iEcho; iEchoCount++)
                    {
                        double dStart;
                        double dEnde;
                        // Start and end are converted from unit code 48 into iEinheit and written
                        // with two decimals. Amplitude is not converted and is written with one
                        // decimal.
                        dStart = DtmLibrary.UnitConversionTable.ConvertUnit(cStoerEcho[iEchoCount].Anfang, 48, iEinheit, null);
                        dEnde = DtmLibrary.UnitConversionTable.ConvertUnit(cStoerEcho[iEchoCount].Ende, 48, iEinheit, null);
                        AddParameter("FalseSignalDataID" + (iEchoCount + 1), ((iEchoCount + 1)).ToString(), cStoerEcho[iEchoCount].IdNr.ToString(), cSpalteId);
                        AddParameter("FalseSignalDataStart" + (iEchoCount + 1), ((iEchoCount + 1)).ToString(), dStart.ToString("0.00"), cSpalteStart);
                        AddParameter("FalseSignalDataEnd" + (iEchoCount + 1), ((iEchoCount + 1)).ToString(), dEnde.ToString("0.00"), cSpalteEnde);
                        AddParameter("FalseSignalDataAmp" + (iEchoCount + 1), ((iEchoCount + 1)).ToString(), cStoerEcho[iEchoCount].Amp.ToString("0.0"), cSpalteAmp);
                    }

                    // The columns are added in the fixed order ID, Start, End, Amplitude. With a
                    // count of zero, an empty table is still attached.
                    cTabelle.AddElement(cSpalteId);
                    cTabelle.AddElement(cSpalteStart);
                    cTabelle.AddElement(cSpalteEnde);
                    cTabelle.AddElement(cSpalteAmp);
                    cParameter.AddElement(cTabelle);
                    parentElement.AddElement(cParameter);
                }
            }
            else if (context.Plattform == "P3")
            {
                string sEchoData = VariablesAccess.GetValue("FalseSignal");
                // A null or empty value skips deserialization, and parentElement stays unchanged.
                if (!string.IsNullOrEmpty(sEchoData))
                {
                    FalseSignalsDataP3 cEchoDaten = FalseSignalsDataP3.DeSerialize(sEchoData);
                    if (cEchoDaten != null)
                    {
                        int iEcho = cEchoDaten.FalseSignalsCount;
                        FalseSignalDataElementP3[] cStoerEcho = cEchoDaten.FalseSignalDataP3;
                        // The row count comes from FalseSignalsCount, and each row is read by
                        // index from FalseSignalDataP3.
                        for (int iEchoCount = 0; iEchoCount < iEcho; iEchoCount++)
                        {
                            double dStart;
                            double dEnde;
                            // Conversion works as in the "P2" branch, but from unit code 45. Begin
                            // and End map to the Start and End columns.
                            dStart = DtmLibrary.UnitConversionTable.ConvertUnit(cStoerEcho[iEchoCount].Begin, 45, iEinheit, null);
                            dEnde = DtmLibrary.UnitConversionTable.ConvertUnit(cStoerEcho[iEchoCount].End, 45, iEinheit, null);
                            AddParameter("FalseSignalDataID" + (iEchoCount + 1), ((iEchoCount + 1)).ToString(), cStoerEcho[iEchoCount].IdNr.ToString(), cSpalteId);
                            AddParameter("FalseSignalDataStart" + (iEchoCount + 1), ((iEchoCount + 1)).ToString(), dStart.ToString("0.00"), cSpalteStart);
                            AddParameter("FalseSignalDataEnd" + (iEchoCount + 1), ((iEchoCount + 1)).ToString(), dEnde.ToString("0.00"), cSpalteEnde);
                            AddParameter("FalseSignalDataAmp" + (iEchoCount + 1), ((iEchoCount + 1)).ToString(), cStoerEcho[iEchoCount].Amplitude.ToString("0.0"), cSpalteAmp);
                        }

                        // Attachment follows the same column order and nesting as in the "P2"
                        // branch.
                        cTabelle.AddElement(cSpalteId);
                        cTabelle.AddElement(cSpalteStart);
                        cTabelle.AddElement(cSpalteEnde);
                        cTabelle.AddElement(cSpalteAmp);
                        cParameter.AddElement(cTabelle);
                        parentElement.AddElement(cParameter);
                    }
                }
            }
        }
    }
}
