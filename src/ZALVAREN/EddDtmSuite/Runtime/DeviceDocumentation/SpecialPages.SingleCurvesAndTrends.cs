/*
 * Builds documentation pages for single captured curves and trends as SXmlElement trees. Each
 * public method returns a "root" element whose children are Page elements holding Parameter, Image
 * and Table elements. Each method also serializes the passed image into the shared images list
 * under a fixed name, removing the first stored picture with that name beforehand, and the Image
 * element placed in the page carries the same name. Labels come from dictionary.Text. The static
 * printingSelection, context.Plattform, the SubDeviceType variable and the shape of the passed
 * arrays decide which parameters, columns and pages appear. The methods do not call each other and
 * may run in any order; the only shared field they assign is images.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.Documentation.Contracts;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation {
    public partial class SpecialPages {

        #region public methods

        #region echo curve

        /// <summary>
        /// Erzeugt die Seiten Echo, Date, FileName, ShotNr, EchoData, FalseSignal und Note
        /// </summary>
        /// <param name="img"></param>
        /// <param name="Date"></param>
        /// <param name="FileName"></param>
        /// <param name="ShotNr"></param>
        /// <param name="Echodata"></param>
        /// <param name="StoerEchodata"></param>
        /// <param name="Note"></param>
        /// <returns></returns>
        public static SXmlElement SingleEchoCurve(Image img, string Date, string FileName, string ShotNr, string[,] Echodata, string[,] StoerEchodata, string Note, string PageNameId, ZalvarenSubDeviceId.MeasuringTypes MeasType = ZalvarenSubDeviceId.MeasuringTypes.undefined, string Unit = null) {
            // Container returned to the caller: it always receives the echo curve page, and then
            // the EchoData, FalseSignal and Note pages, depending on the array shapes and on Note.
            SXmlElement documentation = new SXmlElement("root");

            // When the caller leaves MeasType at undefined, it is derived from the SubDeviceType
            // variable. MeasType later picks the amplitude units and decides whether Column3 and
            // Column5 are placed in the table, so a wrong value changes both headers and table
            // layout.
            if (MeasType == ZalvarenSubDeviceId.MeasuringTypes.undefined) {
                ZalvarenSubDeviceId subdevice = new ZalvarenSubDeviceId(VariablesAccess.GetValue("SubDeviceType"));
                MeasType = subdevice.MeasType;
            }

            #region Echo
            // Curve page whose label comes from PageNameId; its parameters are Date, optionally
            // FileName, ShotNr and the EchoCurve image holder, in that order.
            SXmlElement parameters = new SXmlElement("Page");

            Documentation.AddAttribute("Label", dictionary.Text(PageNameId), parameters);
            Documentation.AddAttribute("PageName", "EchoCurvex", parameters);
            Documentation.AddAttribute("GenericPage", false.ToString(), parameters);
            Documentation.AddAttribute("GuiVisible", true.ToString(), parameters);

            SXmlElement datum = new SXmlElement("Parameter");

            Documentation.AddAttribute("Name", "Date", datum);
            Documentation.AddAttribute("Text", dictionary.Text("29036"), datum);
            Documentation.AddAttribute("Value", Date, datum);
            Documentation.AddAttribute("Synchronized", true.ToString(), datum);
            Documentation.AddAttribute("Visible", true.ToString(), datum);

            parameters.AddElement(datum);

            // FileName is left out when printing for the data system, while Date and ShotNr are
            // written for every print selection.
            if (printingSelection != PrintSelection.DataSystem) {
                datum = new SXmlElement("Parameter");

                Documentation.AddAttribute("Name", "FileName", datum);
                Documentation.AddAttribute("Text", dictionary.Text("29953"), datum);
                Documentation.AddAttribute("Value", FileName, datum);
                Documentation.AddAttribute("Synchronized", true.ToString(), datum);
                Documentation.AddAttribute("Visible", true.ToString(), datum);

                parameters.AddElement(datum);
            }

            datum = new SXmlElement("Parameter");

            Documentation.AddAttribute("Name", "ShotNr", datum);
            // The ShotNr parameter reuses the PageNameId text as its label, the same text already
            // used for the page label.
            Documentation.AddAttribute("Text", dictionary.Text(PageNameId), datum);
            Documentation.AddAttribute("Value", ShotNr, datum);
            Documentation.AddAttribute("Synchronized", true.ToString(), datum);
            Documentation.AddAttribute("Visible", true.ToString(), datum);

            parameters.AddElement(datum);
            //###############
            datum = new SXmlElement("Parameter");

            // Placeholder parameter whose child Image element is named EchoCurve, the same Name
            // given to the Picture stored in images further down; keep both strings in step when
            // renaming either one.
            Documentation.AddAttribute("Name", "EchoCurve", datum);
            Documentation.AddAttribute("Text", "", datum);
            Documentation.AddAttribute("Visible", true.ToString(), datum);
            Documentation.AddAttribute("Synchronized", true.ToString(), datum);

            SXmlElement currDatum = new SXmlElement("Image");

            Documentation.AddAttribute("Name", "EchoCurve", currDatum);

            datum.AddElement(currDatum);

            parameters.AddElement(datum);

            documentation.AddElement(parameters);

            // images is created on first use, so whichever of the four methods runs first still
            // finds a list to add to.
            if (images == null)
                images = new List<Picture>();

            // The bitmap is serialized to bytes through the ImageConverter and stored with the
            // name EchoCurve and the file text EchoCurve.png.
            Picture image = new Picture() { PictureAsBytes = Fdt1SpecificFunctions.ImageConverter.SerializePicture(img) };
            image.Name = "EchoCurve";
            image.Text = "EchoCurve.png";

            // The first stored picture with the same name is removed before adding, so calling
            // this method again replaces the earlier echo curve image instead of appending a
            // second one; pictures with other names are kept.
            Picture currentImage = images.Find((Picture picture) => picture.Name == "EchoCurve");
            if (currentImage != null) {
                images.Remove(currentImage);
            }
            images.Add(image);
            #endregion

            //################
            #region EchoData
            string currunit = Unit;
            // Without an explicit Unit, the unit code is read from DeviceUnit, and a code of 0
            // falls back to DeviceUnits_PhysicalValueUnit. The resolved text is used in the
            // Distance, Width, Start and End headers.
            if (string.IsNullOrEmpty(currunit)) {
                int selectedUnit = VariablesAccess.GetIntValue("DeviceUnit");
                if (selectedUnit == 0) {
                    selectedUnit = VariablesAccess.GetIntValue("DeviceUnits_PhysicalValueUnit");
                }

                UnitList ul = new UnitList(context.TypeData.UnitTableSelection);
                // For the PB unit table, the code is first translated with GetHartUnit, because
                // the text is always looked up in the HART list on the next lines; any other table
                // selection passes the code through unchanged.
                if (context.TypeData.UnitTableSelection == "PB") selectedUnit = new UnitList(context.TypeData.UnitTableSelection).GetHartUnit(selectedUnit);
                ul = new UnitList("HART");
                currunit = ul.Unit(selectedUnit);
            }

            // EchoData page: a single table whose columns are filled row by row from Echodata; the
            // page is attached to root only when Echodata has 6 or 7 columns.
            SXmlElement Page = new SXmlElement("Page");

            Documentation.AddAttribute("Label", dictionary.Text("3421"), Page);
            Documentation.AddAttribute("PageName", "EchoData", Page);
            Documentation.AddAttribute("GenericPage", false.ToString(), Page);
            Documentation.AddAttribute("GuiVisible", true.ToString(), Page);

            SXmlElement parameter = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "EchoData", parameter);

            Documentation.AddAttribute("Visible", true.ToString(), parameter);
            Documentation.AddAttribute("Synchronized", true.ToString(), parameter);
            //-----------------------------

            SXmlElement Table = new SXmlElement("Table");
            Documentation.AddAttribute("Name", "EchoDataTable", Table);
            Documentation.AddAttribute("Visible", true.ToString(), Table);
            //--------------
            SXmlElement Column = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Distance", Column);

            string Reflected_Flow = dictionary.Text("2802");
            // The unit text is wrapped in brackets after the translated label, so an empty
            // currunit still yields a header ending in "[]".
            Documentation.AddAttribute("Text", Reflected_Flow + " [" + currunit + "]", Column);

            SXmlElement Column1 = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Amplitude", Column1);
            // Amplitude is labelled in mV only for a P3 device measuring with flex; every other
            // platform and measuring type combination uses dB.
            if (context.Plattform == "P3" && MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                Documentation.AddAttribute("Text", dictionary.Text("2706") + " [mV]", Column1);
            else
                Documentation.AddAttribute("Text", dictionary.Text("2706") + " [dB]", Column1);

            SXmlElement Column2 = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Width", Column2);
            Documentation.AddAttribute("Text", dictionary.Text("2804") + " [" + currunit + "]", Column2);

            // Columns 3 to 6 are created for every platform but receive Name and Text only on P2
            // (columns 3 to 5) or P3 (columns 3 to 6). Which of them go into the table is decided
            // after the rows are filled.
            SXmlElement Column3 = new SXmlElement("Column");
            SXmlElement Column4 = new SXmlElement("Column");
            SXmlElement Column5 = new SXmlElement("Column");
            SXmlElement Column6 = new SXmlElement("Column");



            // P2 names columns 3 to 5 EffectiveEcho, RelativAmplitude and Treshold and never names
            // Column6.
            if (context.Plattform == "P2") {
                Documentation.AddAttribute("Name", "EffectiveEcho", Column3);
                Documentation.AddAttribute("Text", dictionary.Text("2805") + " [%]", Column3);

                Documentation.AddAttribute("Name", "RelativAmplitude", Column4);
                Documentation.AddAttribute("Text", dictionary.Text("2704"), Column4);

                Documentation.AddAttribute("Name", "Treshold", Column5);
                Documentation.AddAttribute("Text", dictionary.Text("2703") + " [dB]", Column5);

            } else if (context.Plattform == "P3") {
                // P3 names all four extra columns: Stoerechow, Messsicher, Mobilitaet and
                // Fuellstand.
                Documentation.AddAttribute("Name", "Stoerechow", Column3);
                Documentation.AddAttribute("Text", dictionary.Text("dev1_sId_368") + " [%]", Column3);
                //++++++++++
                Documentation.AddAttribute("Name", "Messsicher", Column4);
                // On P3 the Messsicher header switches unit with MeasType, mV for flex and dB
                // otherwise, matching the rule used for the Amplitude column.
                if (MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                    Documentation.AddAttribute("Text", dictionary.Text("dev1_sId_120426_144043") + " [mV]", Column4);
                else
                    Documentation.AddAttribute("Text", dictionary.Text("4654") + " [dB]", Column4);

                Documentation.AddAttribute("Name", "Mobilitaet", Column5);
                Documentation.AddAttribute("Text", dictionary.Text("dev1_sId_94") + " [%]", Column5);

                // Column6 is labelled here for every P3 device, but it is filled and placed only
                // when Echodata has a seventh column.
                Documentation.AddAttribute("Name", "Fuellstand", Column6);
                Documentation.AddAttribute("Text", dictionary.Text("dev2_sId_598") + " [%]", Column6);
            }

            //<Parameter for pages of EchoData--------------------------

            SpecialPages exa = new SpecialPages();

            // AddParameter is called on an instance, so exa serves both the echo and the false
            // signal tables. nZeilen is the first dimension of Echodata, one table row per entry.
            int nZeilen = Echodata.GetLength(0);

            // Each row i becomes one parameter per column, named with the 1-based row number; row
            // 0 gives EchoDataDist1, EchoDataAmp1 and so on. Columns 0 to 2 are always read, 3 to
            // 5 on P2 and P3, and column 6 only on P3 with a 7-column array. Any other column
            // count skips the whole EchoData page. Zero rows still produce the page with empty
            // columns.
            if (Echodata.GetLength(1) == 6 || Echodata.GetLength(1) == 7) {
                for (int i = 0; i < nZeilen; i++) {
                    exa.AddParameter("EchoDataDist" + (i + 1).ToString(), (i + 1).ToString(), Echodata[i, 0], Column);
                    exa.AddParameter("EchoDataAmp" + (i + 1).ToString(), (i + 1).ToString(), Echodata[i, 1], Column1);
                    exa.AddParameter("EchoDataWidth" + (i + 1).ToString(), (i + 1).ToString(), Echodata[i, 2], Column2);
                    if (context.Plattform == "P2") {
                        exa.AddParameter("EchoDataEff" + (i + 1).ToString(), (i + 1).ToString(), Echodata[i, 3], Column3);
                        exa.AddParameter("EchoDataRelAmp" + (i + 1).ToString(), (i + 1).ToString(), Echodata[i, 4], Column4);
                        exa.AddParameter("EchoDataTres" + (i + 1).ToString(), (i + 1).ToString(), Echodata[i, 5], Column5);

                    } else if (context.Plattform == "P3") {
                        exa.AddParameter("EchoDataStoerechow" + (i + 1).ToString(), (i + 1).ToString(), Echodata[i, 3], Column3);
                        exa.AddParameter("EchoDataMesssicherheit" + (i + 1).ToString(), (i + 1).ToString(), Echodata[i, 4], Column4);
                        exa.AddParameter("EchoDataMobilitaet" + (i + 1).ToString(), (i + 1).ToString(), Echodata[i, 5], Column5);
                        // A 6-column array on P3 leaves Fuellstand unfilled, and the check further
                        // down keeps that column out of the table as well.
                        if (Echodata.GetLength(1) == 7)
                            exa.AddParameter("EchoDataFuellstandsw" + (i + 1).ToString(), (i + 1).ToString(), Echodata[i, 6], Column6);
                    }

                }

                // Distance, Amplitude and Width always come first. For example, a P3 flex array
                // with 7 columns yields Distance, Amplitude, Width, Messsicher, Mobilitaet and
                // Fuellstand, six columns, while its Stoerechow values stay out of the table.
                Table.AddElement(Column);
                Table.AddElement(Column1);
                Table.AddElement(Column2);
                // Column3 is dropped only for the P3 and flex combination, even though the rows
                // above have already written values into it.
                if (!(context.Plattform == "P3" && MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex))
                    Table.AddElement(Column3);
                Table.AddElement(Column4);
                // For fmcw the rows still write the sixth array value into Column5, but the column
                // itself is not placed in the table.
                if (MeasType != ZalvarenSubDeviceId.MeasuringTypes.fmcw) { Table.AddElement(Column5); };

                if (context.Plattform == "P3" && Echodata.GetLength(1) == 7) {
                    Table.AddElement(Column6);
                }

                // The table is nested in the parameter, the parameter in the page and the page in
                // root, all inside the shape check, so a rejected array adds nothing at all.
                parameter.AddElement(Table);
                Page.AddElement(parameter);
                documentation.AddElement(Page);
            }
            //--------------
            #endregion

            #region FalseSignal
            SXmlElement FalseSignalPage = new SXmlElement("Page");

            // FalseSignal page: a four-column table (ID, Start, End, Amplitude) built from
            // StoerEchodata, independent of whether the EchoData page was added.
            Documentation.AddAttribute("Label", dictionary.Text("2113"), FalseSignalPage);
            Documentation.AddAttribute("PageName", "FalseSignal", FalseSignalPage);
            Documentation.AddAttribute("GenericPage", false.ToString(), FalseSignalPage);
            Documentation.AddAttribute("GuiVisible", true.ToString(), FalseSignalPage);


            SXmlElement falseSignalParameter = new SXmlElement("Parameter");

            Documentation.AddAttribute("Name", "FalseSignal", falseSignalParameter);

            Documentation.AddAttribute("Visible", true.ToString(), falseSignalParameter);
            Documentation.AddAttribute("Synchronized", true.ToString(), falseSignalParameter);
            //-----------------------------

            SXmlElement FalseSignalTable = new SXmlElement("Table");

            Documentation.AddAttribute("Name", "FalseSignalDataTable", FalseSignalTable);
            Documentation.AddAttribute("Visible", true.ToString(), FalseSignalTable);
            //--------------
            SXmlElement IdColumn = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "ID", IdColumn);
            Documentation.AddAttribute("Text", dictionary.Text("2709"), IdColumn);

            SXmlElement StartColumn = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Start", StartColumn);
            Documentation.AddAttribute("Text", dictionary.Text("2827") + " [" + currunit + "]", StartColumn);

            SXmlElement EndColumn = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "End", EndColumn);
            Documentation.AddAttribute("Text", dictionary.Text("2086") + " [" + currunit + "]", EndColumn);
            SXmlElement AmplitudeColumn = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Amplitude", AmplitudeColumn);
            // Unlike the echo table, the false signal amplitude header is always labelled dB,
            // whatever the platform or MeasType.
            Documentation.AddAttribute("Text", dictionary.Text("2706") + " [dB]", AmplitudeColumn);

            // Rows are read only when StoerEchodata has exactly 4 columns; otherwise the
            // FalseSignal page is omitted. Names again use 1-based row numbers, so row 0 becomes
            // FalseSignalDataID1.
            int nStoerZeilen = StoerEchodata.GetLength(0);

            if (StoerEchodata.GetLength(1) == 4) {
                for (int i = 0; i < nStoerZeilen; i++) {
                    exa.AddParameter("FalseSignalDataID" + (i + 1).ToString(), (i + 1).ToString(), StoerEchodata[i, 0], IdColumn);
                    exa.AddParameter("FalseSignalDataStart" + (i + 1).ToString(), (i + 1).ToString(), StoerEchodata[i, 1], StartColumn);
                    exa.AddParameter("FalseSignalDataEnd" + (i + 1).ToString(), (i + 1).ToString(), StoerEchodata[i, 2], EndColumn);
                    exa.AddParameter("FalseSignalDataAmp" + (i + 1).ToString(), (i + 1).ToString(), StoerEchodata[i, 3], AmplitudeColumn);
                }
                // The column order here fixes the order of children in the table: ID, Start, End
                // and Amplitude.
                FalseSignalTable.AddElement(IdColumn);
                FalseSignalTable.AddElement(StartColumn);
                FalseSignalTable.AddElement(EndColumn);
                FalseSignalTable.AddElement(AmplitudeColumn);

                falseSignalParameter.AddElement(FalseSignalTable);
                FalseSignalPage.AddElement(falseSignalParameter);
                documentation.AddElement(FalseSignalPage);
            }
            //--------------
            #endregion

            #region Note
            if (Note != null && Note != "") {
                // Reached only for a non-empty Note; a null or empty Note leaves the page out.
                SXmlElement NotePage = new SXmlElement("Page");

                Documentation.AddAttribute("Label", dictionary.Text("2880"), NotePage);
                Documentation.AddAttribute("PageName", "Note", NotePage);
                Documentation.AddAttribute("GenericPage", false.ToString(), NotePage);
                Documentation.AddAttribute("GuiVisible", true.ToString(), NotePage);


                SXmlElement noteParameter = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "Note", noteParameter);

                // The note text goes into a Message attribute rather than Value, unlike the other
                // parameters on these pages.
                Documentation.AddAttribute("Message", Note, noteParameter);
                Documentation.AddAttribute("Synchronized", true.ToString(), noteParameter);
                Documentation.AddAttribute("Visible", true.ToString(), noteParameter);

                NotePage.AddElement(noteParameter);
                documentation.AddElement(NotePage);
            }
            #endregion

            // Root holds between one and four pages: always the curve page, and the others
            // depending on the array shapes and on Note.
            return documentation;
        }

        /// <summary>
        /// Creates the ImpedanceCurve page and the Note page
        /// </summary>
        /// <param name="img"></param>
        /// <param name="Date"></param>
        /// <param name="FileName"></param>
        /// <param name="ShotNr"></param>
        /// <param name="Note"></param>
        /// <returns></returns>
        public static SXmlElement SingleImpedanceCurve(Image img, string Date, string FileName, string ShotNr, string Note) {
            // Same layout as the echo curve page but without tables: a curve page with Date,
            // optional FileName, ShotNr and an ImpedanceCurve image holder, plus a Note page for a
            // non-empty Note.
            SXmlElement documentation = new SXmlElement("root");

            #region Impedance
            SXmlElement parameters = new SXmlElement("Page");

            // The page label and the ShotNr label share one text id, as PageNameId does in
            // SingleEchoCurve.
            Documentation.AddAttribute("Label", dictionary.Text("dev3_sId_171103_143222"), parameters);
            Documentation.AddAttribute("PageName", "ImpedanceCurvex", parameters);
            Documentation.AddAttribute("GenericPage", false.ToString(), parameters);
            Documentation.AddAttribute("GuiVisible", true.ToString(), parameters);

            SXmlElement datum = new SXmlElement("Parameter");

            Documentation.AddAttribute("Name", "Date", datum);
            Documentation.AddAttribute("Text", dictionary.Text("29036"), datum);
            Documentation.AddAttribute("Value", Date, datum);
            Documentation.AddAttribute("Synchronized", true.ToString(), datum);
            Documentation.AddAttribute("Visible", true.ToString(), datum);

            parameters.AddElement(datum);

            // As on the echo page, FileName is dropped for data system printing while Date is
            // kept.
            if (printingSelection != PrintSelection.DataSystem) {
                datum = new SXmlElement("Parameter");

                Documentation.AddAttribute("Name", "FileName", datum);
                Documentation.AddAttribute("Text", dictionary.Text("29953"), datum);
                Documentation.AddAttribute("Value", FileName, datum);
                Documentation.AddAttribute("Synchronized", true.ToString(), datum);
                Documentation.AddAttribute("Visible", true.ToString(), datum);

                parameters.AddElement(datum);
            }

            datum = new SXmlElement("Parameter");

            Documentation.AddAttribute("Name", "ShotNr", datum);
            Documentation.AddAttribute("Text", dictionary.Text("dev3_sId_171103_143222"), datum);
            Documentation.AddAttribute("Value", ShotNr, datum);
            Documentation.AddAttribute("Synchronized", true.ToString(), datum);
            Documentation.AddAttribute("Visible", true.ToString(), datum);

            parameters.AddElement(datum);
            //###############
            datum = new SXmlElement("Parameter");

            // The Image element name ImpedanceCurve matches the Picture name set further down;
            // keep both in step.
            Documentation.AddAttribute("Name", "ImpedanceCurve", datum);
            Documentation.AddAttribute("Text", "", datum);
            Documentation.AddAttribute("Visible", true.ToString(), datum);
            Documentation.AddAttribute("Synchronized", true.ToString(), datum);

            SXmlElement currDatum = new SXmlElement("Image");

            Documentation.AddAttribute("Name", "ImpedanceCurve", currDatum);

            datum.AddElement(currDatum);

            parameters.AddElement(datum);

            documentation.AddElement(parameters);

            if (images == null)
                images = new List<Picture>();

            Picture image = new Picture() { PictureAsBytes = Fdt1SpecificFunctions.ImageConverter.SerializePicture(img) };
            image.Name = "ImpedanceCurve";
            image.Text = "ImpedanceCurve.png";

            // Only a picture named ImpedanceCurve is replaced, so an EchoCurve picture stored by
            // SingleEchoCurve stays in images next to it.
            Picture currentImage = images.Find((Picture picture) => picture.Name == "ImpedanceCurve");
            if (currentImage != null) {
                images.Remove(currentImage);
            }
            images.Add(image);
            #endregion

            #region Note
            // Note page with the same rule as in SingleEchoCurve: added only for a non-empty Note,
            // with the text placed in Message.
            if (Note != null && Note != "") {
                SXmlElement Page = new SXmlElement("Page");

                Documentation.AddAttribute("Label", dictionary.Text("2880"), Page);
                Documentation.AddAttribute("PageName", "Note", Page);
                Documentation.AddAttribute("GenericPage", false.ToString(), Page);
                Documentation.AddAttribute("GuiVisible", true.ToString(), Page);


                SXmlElement parameter = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "Note", parameter);

                Documentation.AddAttribute("Message", Note, parameter);
                Documentation.AddAttribute("Synchronized", true.ToString(), parameter);
                Documentation.AddAttribute("Visible", true.ToString(), parameter);

                Page.AddElement(parameter);
                documentation.AddElement(Page);
            }
            #endregion

            // Root holds the impedance page and, for a non-empty Note, the Note page.
            return documentation;
        }
        #endregion

        #region device trends
        /// <summary>
        /// Creates the DeviceTrend page and the record and stop conditions
        /// </summary>
        /// <param name="img"></param>
        /// <param name="date"></param>
        /// <param name="filename"></param>
        /// <param name="sRecMode"></param>
        /// <param name="sStartStop"></param>
        /// <returns></returns>
        public static SXmlElement SingleDeviceTrend(Image img, string date, string filename, string[,] sRecMode, string[,] sStartStop) {
            // Builds one DeviceTrend page. The recording mode and start/stop pages are nested
            // inside it rather than added to root, so root always holds exactly one page.
            SXmlElement documentation = new SXmlElement("root");
            //###############
            #region #1
            SXmlElement Page = new SXmlElement("Page");
            //##########################

            string subDevType = devData.Variables["SubDeviceType"].ValueStr;
            // The label depends on the platform parsed from SubDeviceType, read here through
            // devData, while SingleEchoCurve reads the same variable through VariablesAccess.
            ZalvarenSubDeviceId subdevice = new ZalvarenSubDeviceId(subDevType);
            if (subdevice.Plattform == "P3")
                Documentation.AddAttribute("Label", dictionary.Text("dev2_sId_176"), Page);
            else
                Documentation.AddAttribute("Label", dictionary.Text("2146"), Page);

            Documentation.AddAttribute("PageName", "DeviceTrend", Page);
            Documentation.AddAttribute("GenericPage", false.ToString(), Page);
            Documentation.AddAttribute("GuiVisible", true.ToString(), Page);
            // Only this page sets SplitPageAlowed; no other page built in this class part carries
            // it.
            Documentation.AddAttribute("SplitPageAlowed", true.ToString(), Page);
            //##########################
            //#################
            SXmlElement datum = new SXmlElement("Parameter");
            // Unlike the curve pages, Date is dropped together with FileName for data system
            // printing, so that page starts directly with the image holder.
            if (printingSelection != PrintSelection.DataSystem) {
                Documentation.AddAttribute("Name", "Date", datum);
                Documentation.AddAttribute("Text", dictionary.Text("29036"), datum);
                Documentation.AddAttribute("Value", date, datum);
                Documentation.AddAttribute("Synchronized", true.ToString(), datum);
                Documentation.AddAttribute("Visible", true.ToString(), datum);

                Page.AddElement(datum);
                datum = new SXmlElement("Parameter");

                Documentation.AddAttribute("Name", "FileName", datum);
                Documentation.AddAttribute("Text", dictionary.Text("29953"), datum);
                Documentation.AddAttribute("Value", filename, datum);
                Documentation.AddAttribute("Synchronized", true.ToString(), datum);
                Documentation.AddAttribute("Visible", true.ToString(), datum);

                Page.AddElement(datum);
            }
            //#################
            #endregion
            #region #2
            //+++++++++++++++++++++

            SXmlElement Parameter = new SXmlElement("Parameter");

            // Image holder named DeviceTrend, paired with the Picture of the same name added at
            // the end of the method.
            Documentation.AddAttribute("Name", "DeviceTrend", Parameter);
            Documentation.AddAttribute("Text", "", Parameter);
            Documentation.AddAttribute("Visible", true.ToString(), Parameter);
            Documentation.AddAttribute("Synchronized", true.ToString(), Parameter);
            //+++++++++++++++++++++++
            SXmlElement Parameter1 = new SXmlElement("Image");

            Documentation.AddAttribute("Name", "DeviceTrend", Parameter1);
            Parameter.AddElement(Parameter1);

            Page.AddElement(Parameter);
            //+++++++++++++++++++++++
            #endregion
            #region #3.1
            if (sRecMode.GetLength(1) >= 2 && sRecMode.GetLength(0) >= 1) {
                SXmlElement RecMode = new SXmlElement("Page");

                Documentation.AddAttribute("Label", dictionary.Text("3852"), RecMode);
                Documentation.AddAttribute("PageName", "RecordingMode", RecMode);
                Documentation.AddAttribute("GenericPage", false.ToString(), RecMode);
                Documentation.AddAttribute("GuiVisible", true.ToString(), RecMode);


                for (int i = 0; i < sRecMode.GetLength(0); i++) {
                    SXmlElement docElement = new SXmlElement("Parameter");

                    Documentation.AddAttribute("Name", "RecordingMode" + i.ToString(), docElement);
                    Documentation.AddAttribute("Text", sRecMode[i, 0], docElement);
                    Documentation.AddAttribute("Value", sRecMode[i, 1], docElement);
                    Documentation.AddAttribute("Synchronized", true.ToString(), docElement);
                    Documentation.AddAttribute("Visible", true.ToString(), docElement);

                    RecMode.AddElement(docElement);
                }
                Page.AddElement(RecMode);
            }
            #endregion
            #region #3.2
            // Same rule for start/stop conditions: an array with 0 rows or fewer than 2 columns
            // leaves only this nested page out and does not affect the recording mode page.
            if (sStartStop.GetLength(1) >= 2 && sStartStop.GetLength(0) >= 1) {
                SXmlElement StartStopCondition = new SXmlElement("Page");

                Documentation.AddAttribute("Label", dictionary.Text("3853"), StartStopCondition);
                Documentation.AddAttribute("PageName", "StartStopCondition", StartStopCondition);
                Documentation.AddAttribute("GenericPage", false.ToString(), StartStopCondition);
                Documentation.AddAttribute("GuiVisible", true.ToString(), StartStopCondition);

                for (int i = 0; i < sStartStop.GetLength(0); i++) {
                    SXmlElement docElement = new SXmlElement("Parameter");

                    Documentation.AddAttribute("Name", "StartStopCondition" + i.ToString(), docElement);
                    Documentation.AddAttribute("Text", sStartStop[i, 0], docElement);
                    Documentation.AddAttribute("Value", sStartStop[i, 1], docElement);
                    Documentation.AddAttribute("Synchronized", true.ToString(), docElement);
                    Documentation.AddAttribute("Visible", true.ToString(), docElement);

                    StartStopCondition.AddElement(docElement);
                }
                Page.AddElement(StartStopCondition);
            }
            // The page goes to root once, after its children. Their order is date and file name
            // (when printed), image holder, recording mode, then start/stop conditions.
            documentation.AddElement(Page);
            //-----------------------
            #endregion
            //################
            #region paragraph 2

            //----------------------
            if (images == null)
                images = new List<Picture>();

            // The picture is stored after the page is built; a DeviceTrend picture from an earlier
            // call is removed first, so only the newest one remains.
            Picture image = new Picture() { PictureAsBytes = Fdt1SpecificFunctions.ImageConverter.SerializePicture(img) };
            image.Name = "DeviceTrend";
            image.Text = "DeviceTrend.png";

            Picture currentImage = images.Find((Picture picture) => picture.Name == "DeviceTrend");
            if (currentImage != null) {
                images.Remove(currentImage);
            }
            images.Add(image);
            //+++++++++++++++++++++++
            #endregion
            return documentation;
        }
        /// <summary>
        /// Creates the DtmTrend page
        /// </summary>
        /// <param name="img"></param>
        /// <param name="date"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static SXmlElement SingleDtmTrend(Image img, string date, string filename) {
            // Simplest variant: one DtmTrend page with optional Date and FileName and an image
            // holder, without tables, nested pages or a Note page.
            SXmlElement documentation = new SXmlElement("root");

            //############
            #region paragraph 1 - Datum, Filename

            //##########################

            string subDevType = devData.Variables["SubDeviceType"].ValueStr;
            ZalvarenSubDeviceId subdevice = new ZalvarenSubDeviceId(subDevType);
            SXmlElement Page = new SXmlElement("Page");
            // As in SingleDeviceTrend, P3 devices get a different page label, taken from the
            // platform in SubDeviceType.
            if (subdevice.Plattform == "P3")
                Documentation.AddAttribute("Label", dictionary.Text("dev1_sId_241007_173124"), Page);
            else
                Documentation.AddAttribute("Label", dictionary.Text("2145"), Page);

            Documentation.AddAttribute("PageName", "DtmTrend", Page);
            Documentation.AddAttribute("GenericPage", false.ToString(), Page);
            Documentation.AddAttribute("GuiVisible", true.ToString(), Page);

            //##########################

            //#################
            SXmlElement datum = new SXmlElement("Parameter");
            // Both Date and FileName are dropped for data system printing, leaving only the image
            // holder on the page.
            if (printingSelection != PrintSelection.DataSystem) {
                Documentation.AddAttribute("Name", "Date", datum);
                Documentation.AddAttribute("Text", dictionary.Text("29036"), datum);
                Documentation.AddAttribute("Value", date, datum);
                Documentation.AddAttribute("Synchronized", true.ToString(), datum);
                Documentation.AddAttribute("Visible", true.ToString(), datum);

                Page.AddElement(datum);
                datum = new SXmlElement("Parameter");

                Documentation.AddAttribute("Name", "FileName", datum);
                Documentation.AddAttribute("Text", dictionary.Text("29953"), datum);
                Documentation.AddAttribute("Value", filename, datum);
                Documentation.AddAttribute("Synchronized", true.ToString(), datum);
                Documentation.AddAttribute("Visible", true.ToString(), datum);

                Page.AddElement(datum);
            }
            //#################
            #endregion

            #region paragraph 2
            //+++++++++++++++++++++

            SXmlElement Parameter = new SXmlElement("Parameter");

            Documentation.AddAttribute("Name", "DtmTrend", Parameter);
            Documentation.AddAttribute("Text", "", Parameter);
            Documentation.AddAttribute("Visible", true.ToString(), Parameter);
            Documentation.AddAttribute("Synchronized", true.ToString(), Parameter);
            //+++++++++++++++++++++++
            SXmlElement Parameter1 = new SXmlElement("Image");

            // The Image name DtmTrend must match the Picture name stored below.
            Documentation.AddAttribute("Name", "DtmTrend", Parameter1);
            Parameter.AddElement(Parameter1);

            Page.AddElement(Parameter);
            documentation.AddElement(Page);
            //+++++++++++++++++++++++
            #endregion

            //----------------------
            if (images == null)
                images = new List<Picture>();

            Picture image = new Picture() { PictureAsBytes = Fdt1SpecificFunctions.ImageConverter.SerializePicture(img) };
            image.Name = "DtmTrend";
            image.Text = "DtmTrend.png";

            // Replaces a DtmTrend picture from an earlier call; pictures stored by the other
            // methods keep their own names and stay in images.
            Picture currentImage = images.Find((Picture picture) => picture.Name == "DtmTrend");
            if (currentImage != null) {
                images.Remove(currentImage);
            }
            images.Add(image);
            //+++++++++++++++++++++++

            return documentation;
        }
        #endregion

        #endregion
    }
}
