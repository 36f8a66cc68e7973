/*
 * Fills the shared nav object's DeviceData list with ElementResult entries, adds a logo to
 * nav.Pictures, and can then serialize nav to an XML stream. Three fill routines build different
 * sets of entries. WriteDeviceDataForCover reads live device values through VariablesAccess and
 * the device-specific method object t. WriteDeviceData takes its values from a PrintDetails
 * record, and WriteNoDeviceData adds mostly hidden layout flags. The fill routines only append, so
 * nav must be filled before WriteDocumenationToStream, which serializes whatever nav holds at the
 * time of the call.
 */
#region Using Directives

using System;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

#endregion

using System.Linq;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using ZALVAREN.Documentation.Contracts;
using System.Drawing;
using System.Globalization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
	public partial class Documentation
	{
        #region private methodes

        /// <summary>
        /// Builds the cover entries from live device values. The bus type, platform and measuring
        /// type decoded from SubDeviceType, and checks made by the method object t, decide which
        /// source variable feeds each row. Visible rows come first, then hidden text entries, then
        /// the logo, settings and PDF metadata. Any exception is only traced, so entries added
        /// before the failing step stay in nav.DeviceData and the rest are missing.
        /// </summary>
        private void WriteDeviceDataForCover(string sComment = "")
        {
            Trace.WriteLine("+ WriteDeviceDataForCover", "Documentation");
            try
            {
                #region DeviceData
                ElementResult r;

                // Every branch below reads this parsed id through BusType, Plattform and MeasType,
                // so the tag, address and measuring range rows all depend on the SubDeviceType
                // value.
                ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(VariablesAccess.GetValue("SubDeviceType"));
                if (zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    // For ff devices Plattform picks which variable supplies the tag, but the
                    // Synchronized flag below always reads the state of "DeviceTag", whichever
                    // variable gave the value.
                    if (zalvarenSubDeviceId.Plattform == "P3")
                        r = new ElementResult("DeviceTag", VariablesAccess.GetName("FF_RB_PDTag_Text"), VariablesAccess.GetValue("FF_RB_PDTag_Text"));
                    else
                        r = new ElementResult("DeviceTag", VariablesAccess.GetName("FfPdTag"), VariablesAccess.GetValue("FfPdTag"));

                    r.Synchronized = VariablesAccess.IsSyncronized("DeviceTag");
                    nav.DeviceData.Add(r);
                }
                else
                {
                    // Every bus type other than ff reads the tag from the DeviceTag variable
                    // directly.
                    r = new ElementResult("DeviceTag", VariablesAccess.GetName("DeviceTag"), VariablesAccess.GetValue("DeviceTag"));
                    r.Synchronized = VariablesAccess.IsSyncronized("DeviceTag");
                    nav.DeviceData.Add(r);
                }

                // t is the method object for the current function namespace. It decides the serial
                // number source, WHG and SIL visibility, the firmware text and the 8xx row, and it
                // is reused for the PDF keywords at the end.
                var t = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                if (t.SerialnumberAsciiAvailable())
                    r = new ElementResult("Serialnumber", VariablesAccess.GetName("SerialNumberAscii_SerialNumberAscii"), VariablesAccess.GetValue("SerialNumberAscii_SerialNumberAscii"));
                else
                    r = new ElementResult("Serialnumber", VariablesAccess.GetName("Serialnumber"), VariablesAccess.GetValue("Serialnumber"));

                // Only a serial number of exactly "0" is shown as "---"; an empty value or any
                // other text passes through unchanged.
                if (r.Value == "0")
                   r.Value = "---";

                r.Synchronized = VariablesAccess.IsSyncronized("Serialnumber");
                nav.DeviceData.Add(r);
                
                // DeviceName is always added, even when its value is empty.
                r = new ElementResult("DeviceName", VariablesAccess.GetName("DeviceName"), VariablesAccess.GetValue("DeviceName"));
                r.Synchronized = VariablesAccess.IsSyncronized("DeviceName");
                nav.DeviceData.Add(r);

                // PowerSupply gets a row only when its value is not empty, so a device without
                // that value shows no blank row.
                if (VariablesAccess.GetValue("PowerSupply") != "")
                {
                    r = new ElementResult("PowerSupply", VariablesAccess.GetName("PowerSupply"), VariablesAccess.GetValue("PowerSupply"));
                    r.Synchronized = VariablesAccess.IsSyncronized("PowerSupply");
                    nav.DeviceData.Add(r);
                }


                // Address row: ff uses FfNodeAddress, pb picks its variable by Plattform, and the
                // three hart bus types use HartAddress. Any other bus type adds no address row at
                // all.
                if (zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    r = new ElementResult("DeviceAddress", VariablesAccess.GetName("FfNodeAddress"), VariablesAccess.GetValue("FfNodeAddress"));
                    r.Synchronized = VariablesAccess.IsSyncronized("FfNodeAddress");
                    nav.DeviceData.Add(r);
                }
                else if (zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                {

                    if (zalvarenSubDeviceId.Plattform == "P3")
                        r = new ElementResult("DeviceAddress", VariablesAccess.GetName("PA_PB_DeviceAddress_Data"), VariablesAccess.GetValue("PA_PB_DeviceAddress_Data"));
                    else
                        r = new ElementResult("DeviceAddress", VariablesAccess.GetName("ProfibusAddress"), VariablesAccess.GetValue("ProfibusAddress"));

                    // When the address element has no Text, a dictionary text is put in its place.
                    // This pb row is always marked synchronized, while the ff row asks
                    // VariablesAccess.
                    if (r.Text == "")
                        r.Text = dictionary.Text("2236");
                    r.Synchronized = true;
                    nav.DeviceData.Add(r);
                }
                else if (zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.hart4L || zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.hart2L1 || zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.hart2L2)
                {
                    // The hart address row is skipped when its value is empty. The MgcAddress row
                    // below depends only on MeasType being proTrac and on its own value, not on
                    // HartAddress.
                    if (VariablesAccess.GetValue("HartAddress") != "")
                    {
                        r = new ElementResult("DeviceAddress", VariablesAccess.GetName("HartAddress"), VariablesAccess.GetValue("HartAddress"));
                        r.Synchronized = VariablesAccess.IsSyncronized("HartAddress");
                        nav.DeviceData.Add(r);
                    }


                    if (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                    {
						if (VariablesAccess.GetValue("MgcAddress") != "") 
                        {

                            string dtmMgcAddressStr = VariablesAccess.GetName("MgcAddress");
                            // When the variable has no display name, a dictionary text serves as
                            // the label, so the row is never shown without one.
                            if (dtmMgcAddressStr == "")
                                dtmMgcAddressStr = dictionary.Text("editorA_sId_242");

                            r = new ElementResult("MgcAddress", dtmMgcAddressStr, VariablesAccess.GetValue("MgcAddress"));
                            r.Synchronized = true;
                            nav.DeviceData.Add(r);
                        }
                    }


                }

                // mArg bundles device data, context and dictionary for the method object's checks.
                // This one instance is passed to ApprovalWhgVisible, CheckSil,
                // GetFirmwareVersionAscii and IsMet8xx.
                DtmMethodArgument mArg = new DtmMethodArgument(devData, context, dictionary, 0, parList);
                // The WHG check takes the integer firmware version from devData. If GetVariable
                // returned null, this access would throw and the catch would end the method,
                // leaving out every later entry, the logo and the metadata.
                bool visible = t.CheckWhg(context, devData.GetVariable("FirmwareVersion").ValueInt);
                //restriciton for metScanPr E6 due to device issues
                if (t is MetScanPrMethods)
                {
                    // For MetScanPrMethods the WHG row also needs ApprovalWhgVisible to agree; &=
                    // keeps the row hidden when either check says no.
                    visible &= (t as MetScanPrMethods).ApprovalWhgVisible(mArg);
                }

                if (visible)
                {
                    // Even when the checks allow it, the row is added only for a non-empty
                    // ApprovalWhg value.
                    if (VariablesAccess.GetValue("ApprovalWhg") != "")
                    {
                        r = new ElementResult("ApprovalWhg", VariablesAccess.GetName("ApprovalWhg"), VariablesAccess.GetValue("ApprovalWhg"));
                        InstanceVariable whg = VariablesAccess.GetInstanceVariable("ApprovalWhg");
                        // Both allDataLoaded and defaultData count as synchronized here, so a freshly
                        // created value is not flagged as out of sync. A null instance variable
                        // would throw and end the method.
                        r.Synchronized = (whg.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) || (whg.Status == InstanceVariables.InstanceDataStatusTypes.defaultData);
                        nav.DeviceData.Add(r);
                    }
                }

                // A SIL row needs three things: CheckSil must pass, the platform or measuring type
                // test below must hold, and ApprovalSil must not be empty.
                if (t.CheckSil(mArg))
                {
                    // By De Morgan this reads as: context.Plattform is "P3", or the measuring type
                    // is cap, or it is proTrac. This test uses context.Plattform, while the
                    // device tag and address branches use zalvarenSubDeviceId.Plattform.
                    if (!(context.Plattform != "P3" && zalvarenSubDeviceId.MeasType != ZalvarenSubDeviceId.MeasuringTypes.cap) || zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                        if (VariablesAccess.GetValue("ApprovalSil") != "")
                        {
                            r = new ElementResult("ApprovalSil", VariablesAccess.GetName("ApprovalSil"), VariablesAccess.GetValue("ApprovalSil"));
                            InstanceVariable sil = VariablesAccess.GetInstanceVariable("ApprovalSil");
                            // Like the WHG row, sync state comes from the instance variable's
                            // Status rather than from IsSyncronized.
                            r.Synchronized = (sil.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) || (sil.Status == InstanceVariables.InstanceDataStatusTypes.defaultData);
                            nav.DeviceData.Add(r);
                        }
                }

                // The label and sync state come from the FirmwareVersion variable, while the shown
                // value is the text built by GetFirmwareVersionAscii. A result of "0" is replaced
                // by "---" just below.
                r = new ElementResult("FirmwareVersion", VariablesAccess.GetName("FirmwareVersion"), t.GetFirmwareVersionAscii(mArg));
                r.Synchronized = VariablesAccess.IsSyncronized("FirmwareVersion");
                if (r.Value == "0")
                    r.Value = "---";
                nav.DeviceData.Add(r);

                // Measuring range
                if ((zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel) || (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs) ||
                    (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif))
                {
                    // Only the three bar measuring types get a range row. The format "0.00#" gives
                    // two or three decimals: a minimum of 0 and a maximum of 2.5 give "0.00 … 2.50
                    // " plus the unit text, and 0.1234 becomes "0.123". ToString uses the current
                    // culture, so the decimal separator follows it.
                    UnitList units = new UnitList(2);
                    string measRange = "";

                    measRange += VariablesAccess.GetDblValue("MeasRangeMin").ToString("0.00#");
                    measRange += " … ";
                    measRange += VariablesAccess.GetDblValue("MeasRangeMax").ToString("0.00#");
                    measRange += " ";
                    measRange += units.Unit(7); // mbar

                    if (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel || zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs)
                    {
                        // Only barRel and barAbs get a suffix. MeasurementType 3 appends one
                        // dictionary text in brackets and 2 appends another. Any other value
                        // appends nothing, and barDif never gets a suffix.
                        int measType = VariablesAccess.GetIntValue("MeasurementType");
                        if (measType == 3)
                            measRange = measRange + " (" + dictionary.Text("84") + ")";
                        if (measType == 2)
                            measRange = measRange + " (" + dictionary.Text("85") + ")";
                    }

                    // The label is a fixed dictionary text rather than a variable name. The row is
                    // always marked synchronized, because its value is assembled here from two
                    // variables.
                    r = new ElementResult("MeasRange", dictionary.Text("3385"), measRange);
                    r.Synchronized = true;
                    nav.DeviceData.Add(r);
                }


                // Only for 8xxx

                if (t.IsMet8xx(mArg))
                {
                    // The counter is taken as raw text and flagged synchronized without asking
                    // VariablesAccess.
                    r = new ElementResult("ChangeCounterSb", VariablesAccess.GetName("ChangeCounterSb"), VariablesAccess.GetValue("ChangeCounterSb"));
                    r.Synchronized = true;
                    nav.DeviceData.Add(r);
                }

				//DtmVersionCreation
                if (context.IsApp)
                {
                    // In app mode a single row of two fixed dictionary texts stands in for the
                    // version details, and the DTMVersionLastSave row exists only outside app
                    // mode.
                    r = new ElementResult("DtmVersionCreation", dictionary.Text("29037"), dictionary.Text("editorE_sId_210521_081239"));
                    r.Synchronized = true;
                    nav.DeviceData.Add(r);
                }
                else
                {
                    // Outside app mode both version rows take label and value from their variables
                    // and are marked synchronized without a check.
                    r = new ElementResult("DtmVersionCreation", VariablesAccess.GetName("DtmVersionCreation"), VariablesAccess.GetValue("DtmVersionCreation"));

                    r.Synchronized = true;
                    nav.DeviceData.Add(r);

                    r = new ElementResult("DTMVersionLastSave", VariablesAccess.GetName("DTMVersionLastSave"), VariablesAccess.GetValue("DTMVersionLastSave"));

                    r.Synchronized = true;
                    nav.DeviceData.Add(r);
                }


                // ******************************************************
                // sensor docu
                string sensorDocumentation = string.Empty;
                // The print selection picks the title text. The same text goes into the hidden
                // SensorDocumentation entry and, through sensorDocumentation, into PdfInfoTitle
                // near the end, so the two always match.
                if (printingSelection == PrintSelection.DataSystem)
                {
                    sensorDocumentation = dictionary.Text("editorB_sId_190910_160058");
                    r = new ElementResult("SensorDocumentation", "", dictionary.Text("editorB_sId_190910_160058"));
                }
                else
                {
                    sensorDocumentation = dictionary.Text("5156");
                    r = new ElementResult("SensorDocumentation", "", dictionary.Text("5156"));
                }
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                // A run of hidden entries with empty labels follows, each holding a dictionary
                // text under a fixed key. Contents and TableOfContent both take the same
                // dictionary text.
                r = new ElementResult("Date", "", dictionary.Text("29036"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);


                r = new ElementResult("Generated", "", dictionary.Text("29037"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                string dccName = dictionary.Text("editorC_sId_180413_143554");
                // The collection entry reads "<CollectionName> <DtmCollection> (<text>)". The
                // bracketed text switches to another dictionary text when the connection state is
                // noCommSet.
                if (context.ConnectionState == DtmContext.ConnectionStates.noCommSet)
                    dccName = dictionary.Text("editorD_sId_200228_085725");
                r = new ElementResult("DTM_Collection", "", context.DtmVendor.CollectionName + " " + context.DtmCollection + " (" + dccName + ")");
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                r = new ElementResult("Notes", "", dictionary.Text("25"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                // sComment is stored unchanged; the default "" gives an empty UserNote entry.
                r = new ElementResult("UserNote", "", sComment);
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                r = new ElementResult("Contents", "", dictionary.Text("2241"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                r = new ElementResult("Footnote", "", dictionary.Text("2226"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                r = new ElementResult("PrintOutNote", "", dictionary.Text("29027"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                r = new ElementResult("Print", "", dictionary.Text("editorA_sId_246"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                r = new ElementResult("Page", "", dictionary.Text("29023"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                r = new ElementResult("Cover", "", dictionary.Text("29041"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                r = new ElementResult("DeviceData", "", dictionary.Text("3354"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);


                r = new ElementResult("TableOfContent", "", dictionary.Text("2241"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

				r = new ElementResult("CreatedOn", "", dictionary.Text("editorB_vdsID_130221_171628"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                // This entry has a fixed key, an empty name and the export time as its value.
                string backupDateLabel = "BackupDateValue";  
                string backupDateName = ""; 
                // ExportTime holds an OLE Automation date, a count of days from a fixed epoch.
                // FromOADate returns a DateTime of unspecified kind, which ToLocalTime treats as
                // UTC and shifts by the local offset. The text uses the invariant culture, and the
                // escaped colons stay literal rather than becoming a culture time separator.
                DateTime backupTimeStamp = DateTime.FromOADate(VariablesAccess.GetDblValue("ExportTime"));
				backupTimeStamp = backupTimeStamp.ToLocalTime();
				r = new ElementResult(backupDateLabel, backupDateName,  backupTimeStamp.ToString("yyyy-MM-dd HH\\:mm\\:ss", CultureInfo.InvariantCulture));
				r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
				nav.DeviceData.Add(r);
                
                r = new ElementResult("DocumentProperty", "", dictionary.Text("editorB_sId_201029_112250"));
                r.Visible = false; // statt auf der Seite wird diese in den Metadaten der PDF hinterlegt
                nav.DeviceData.Add(r);

                #endregion

				// store the Zalvaren-Logo image
				Picture logo = new Picture { Name = "VendorImage", Text = "Logo" };
                // The built-in logo is an embedded resource named "<assembly
                // name>.Resources.ZalvarenLogoYellow.png". Renaming the assembly or the resource
                // changes that lookup.
                if (useBuiltinLogo)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    logo.PictureAsBytes = Fdt1SpecificFunctions.ImageConverter.SerializePicture(assembly.GetManifestResourceStream(assembly.GetName().Name + ".Resources.ZalvarenLogoYellow.png"));
                }
                else
                {
                    // add support for datasystems individual content
                    string logoPath = context.DtmPath + "\\Bitmaps\\Documentation\\Logo.png";
                    // The logo file comes from the Bitmaps\Documentation folder under DtmPath.
                    // Here Text becomes "Logo.png", while the built-in branch keeps "Logo".
                    logo.PictureAsBytes = Fdt1SpecificFunctions.ImageConverter.SerializePicture(logoPath);
                    logo.Text = Path.GetFileName(logoPath);
                }

                // Each call adds exactly one picture, from whichever branch ran.
                nav.Pictures.Add(logo);

                // background color of 8xxxPD table is loaded from the ViewSettings
                ViewSettings viewSettings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");

                // ToArgb packs alpha, red, green and blue into one signed int, written as decimal
                // text; opaque white, 0xFFFFFFFF, becomes "-1".
                r = new ElementResult("TableBackColorArgb", "", viewSettings.TreeColor.ToArgb().ToString());
                r.Visible = false;
                nav.DeviceData.Add(r);

                // add language id                
                r = new ElementResult("LanguageId", "", context.LanguageId);
                // The language id and the dictionary folder under DtmPath are stored as hidden
                // entries alongside the texts.
                r.Visible = false;
                nav.DeviceData.Add(r);

                // add dict path
                r = new ElementResult("DictionaryPath", "", context.DtmPath + "\\language");
                r.Visible = false;
                nav.DeviceData.Add(r);

                // store details for pdf meta information: Title
                r = new ElementResult("PdfInfoTitle", "", sensorDocumentation);
                r.Visible = false;
                nav.DeviceData.Add(r);

                // store device specific details for pdf meta information: keywords               
                string sPdfInfoKeywords = "Type:DeviceDocumentation";
                // Keywords are space-separated Key:Value pairs. SnrAscii uses the ASCII serial
                // variable when the method object supports it and otherwise falls back to
                // Serialnumber, so SnrAscii and Snr can hold the same text.
                if (t.SerialnumberAsciiAvailable())
                    sPdfInfoKeywords = sPdfInfoKeywords + " SnrAscii:" + VariablesAccess.GetValue("SerialNumberAscii_SerialNumberAscii");
                else
                    sPdfInfoKeywords = sPdfInfoKeywords + " SnrAscii:" + VariablesAccess.GetValue("Serialnumber");
                
                // These values are read raw from VariablesAccess. Unlike the visible serial row, a
                // "0" serial is not turned into "---" here.
                sPdfInfoKeywords = sPdfInfoKeywords + " Snr:" + VariablesAccess.GetValue("Serialnumber");
                sPdfInfoKeywords = sPdfInfoKeywords +  " Tag:" + VariablesAccess.GetValue("DeviceTag");
                sPdfInfoKeywords = sPdfInfoKeywords +  " DtmId:" + VariablesAccess.GetValue("SubDeviceType");
                sPdfInfoKeywords = sPdfInfoKeywords +  " DeviceName:" + VariablesAccess.GetValue("DeviceName");

                // The same ExportTime is read again but not converted to local time, unlike
                // BackupDateValue. A value before the cutoff, such as 0 at the OLE Automation
                // epoch, is replaced by the current UTC time.
                DateTime timeStamp = DateTime.FromOADate(VariablesAccess.GetDblValue("ExportTime"));

                if (timeStamp < new DateTime(1971, 01, 01))   //older than 31.12.1970 -->use current date 
                {
                    timeStamp = DateTime.UtcNow;
                }
                // The full value reads "Type:DeviceDocumentation SnrAscii:… Snr:… Tag:… DtmId:…
                // DeviceName:… TimeStamp:yyyy-MM-dd HH:mm:ss", with the escaped colons kept
                // literal.
                sPdfInfoKeywords = sPdfInfoKeywords + " TimeStamp:" + timeStamp.ToString("yyyy-MM-dd HH\\:mm\\:ss");
                r = new ElementResult("PdfInfoKeywords", "", sPdfInfoKeywords);

                r.Visible = false;
                nav.DeviceData.Add(r);

                Trace.WriteLine("- WriteDeviceDataForCover", "Documentation");
            }
            catch (Exception ex)
            {
                // Only the message is traced and the method returns normally, so a caller cannot
                // tell a partial fill from a full one.
                Trace.WriteLine("x WriteDeviceDataForCover Error: " + ex.Message, "Documentation");                
            }
        }

        /// <summary>
        /// forces the generation of the device data
        /// </summary>
        private void WriteDeviceData(PrintDetails details)
        {
            // Builds the entries from a PrintDetails record: labels are fixed dictionary texts and
            // values come from details. Visible rows follow details.PrintDeviceData and are all
            // flagged synchronized. The method only appends, and an exception is traced and leaves
            // a partial list.
            Trace.WriteLine("+ WriteDeviceData", "Documentation");
            try
            {

                // details.Headline is reused for the hidden SensorDocumentation and PdfInfoTitle
                // entries below, so all three carry the same text.
                ElementResult r = new ElementResult("Headline", "", details.Headline);
                r.Visible = false;
                nav.DeviceData.Add(r);

                // When PrintDeviceData is false these rows are still added but hidden, so their
                // values remain in the serialized data.
                r = new ElementResult("DeviceTag", dictionary.Text("6052"), details.DeviceTag);
                r.Visible = details.PrintDeviceData;
                r.Synchronized = true;
                nav.DeviceData.Add(r);

                // A serial of "0" in details is shown as "---", the same rule as on the cover.
                r = new ElementResult("Serialnumber", dictionary.Text("1099"), details.SerialNr);
                r.Visible = details.PrintDeviceData;
                if (r.Value == "0")
                    r.Value = "---";
                r.Synchronized = true;
                nav.DeviceData.Add(r);

                r = new ElementResult("DeviceName", dictionary.Text("28"), details.DeviceName);
                r.Visible = details.PrintDeviceData;
                r.Synchronized = true;
                nav.DeviceData.Add(r);

                if (context.IsApp)
                {
                    r = new ElementResult("DtmVersionCreation", dictionary.Text("29037"), dictionary.Text("editorE_sId_210521_081239"));
                }
                else
                {
                    // Outside app mode the version comes from details.RecordDtmVersion rather than
                    // from a device variable.
                    r = new ElementResult("DtmVersionCreation", dictionary.Text("29040"), details.RecordDtmVersion);
                }

                r.Visible = details.PrintDeviceData;
                r.Synchronized = true;

                // Both "0.0.0" and an empty value become "---". In app mode the value is a
                // dictionary text and is replaced only if it equals one of those.
                if (r.Value == "0.0.0" || r.Value == "")
                    r.Value = "---";

                nav.DeviceData.Add(r);

                //filter
                if (details.RecordStartAt != "")
                {
                    // The start and end rows are added independently and only for non-empty text,
                    // so either, both or neither may appear. Their keys are RecordStartAtStart and
                    // RecordEndAtStart.
                    r = new ElementResult("RecordStartAtStart", dictionary.Text("2140"), details.RecordStartAt);

                    r.Visible = details.PrintDeviceData;
                    r.Synchronized = true;

                    nav.DeviceData.Add(r);
                }

                if (details.RecordEndAt != "")
                {
                    r = new ElementResult("RecordEndAtStart", dictionary.Text("2141"), details.RecordEndAt);

                    r.Visible = details.PrintDeviceData;
                    r.Synchronized = true;

                    nav.DeviceData.Add(r);
                }


                r = new ElementResult("SensorDocumentation", "", details.Headline);
                r.Visible = false;
                nav.DeviceData.Add(r);


                r = new ElementResult("Print", "", dictionary.Text("editorA_sId_246"));
                r.Visible = false;
                nav.DeviceData.Add(r);

                r = new ElementResult("Date", "", dictionary.Text("29036"));
                r.Visible = false;
                nav.DeviceData.Add(r);


                r = new ElementResult("Page", "", dictionary.Text("29023"));
                r.Visible = false;
                nav.DeviceData.Add(r);

                r = new ElementResult("DeviceData", "", dictionary.Text("3354"));
                r.Visible = false;
                nav.DeviceData.Add(r);

                r = new ElementResult("Notes", "", dictionary.Text("25"));
                r.Visible = false;
                nav.DeviceData.Add(r);

                r = new ElementResult("PrintOutNote", "", dictionary.Text("29027"));
                r.Visible = false;
                nav.DeviceData.Add(r);

                // This mArg uses the three-argument constructor and is passed only to
                // AddVendorLogo.
                DtmMethodArgument mArg = new DtmMethodArgument(devData, context, dictionary);

                // store the Zalvaren-Logo image
                AddVendorLogo(nav, mArg);

                // background color of 8xxxPD table is loaded from the ViewSettings
                ViewSettings viewSettings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");

                // Same settings file and encoding as the cover: the tree colour as decimal ARGB
                // text.
                r = new ElementResult("TableBackColorArgb", "", viewSettings.TreeColor.ToArgb().ToString());
                r.Visible = false;
                nav.DeviceData.Add(r);

                // add language id                
                r = new ElementResult("LanguageId", "", context.LanguageId);
                r.Visible = false;
                nav.DeviceData.Add(r);

                // add dict path
                r = new ElementResult("DictionaryPath", "", context.DtmPath + "\\language");
                r.Visible = false;
                nav.DeviceData.Add(r);

                // store details for pdf meta information: Title
                r = new ElementResult("PdfInfoTitle", "", details.Headline);
                r.Visible = false;
                nav.DeviceData.Add(r);

                // store device specific details for pdf meta information: keywords               
                string sPdfInfoKeywords = "Type:" + details.DocumentType;
                // Type comes from details.DocumentType, but serial, tag, id and name are read from
                // live variables through VariablesAccess, not from details. They can therefore
                // differ from the visible rows above.
                var t = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                if (t.SerialnumberAsciiAvailable())
                    sPdfInfoKeywords = sPdfInfoKeywords + " SnrAscii:" + VariablesAccess.GetValue("SerialNumberAscii_SerialNumberAscii");
                else
                    sPdfInfoKeywords = sPdfInfoKeywords + " SnrAscii:" + VariablesAccess.GetValue("Serialnumber");

                sPdfInfoKeywords = sPdfInfoKeywords + " Snr:" + VariablesAccess.GetValue("Serialnumber");
                sPdfInfoKeywords = sPdfInfoKeywords + " Tag:" + VariablesAccess.GetValue("DeviceTag");
                sPdfInfoKeywords = sPdfInfoKeywords + " DtmId:" + VariablesAccess.GetValue("SubDeviceType");
                sPdfInfoKeywords = sPdfInfoKeywords + " DeviceName:" + VariablesAccess.GetValue("DeviceName");
                // Same fallback as the cover: a time before the cutoff is replaced by the current
                // UTC time, with no local conversion.
                DateTime timeStamp = DateTime.FromOADate(VariablesAccess.GetDblValue("ExportTime"));
                if (timeStamp < new DateTime(1971, 01, 01))   //older than 31.12.1970 -->use current date 
                {
                    timeStamp = DateTime.UtcNow;
                }
                sPdfInfoKeywords = sPdfInfoKeywords + " TimeStamp:" + timeStamp.ToString("yyyy-MM-dd HH\\:mm\\:ss");
                r = new ElementResult("PdfInfoKeywords", "", sPdfInfoKeywords);
                r.Visible = false;
                nav.DeviceData.Add(r);

                Trace.WriteLine("- WriteDeviceData", "Documentation");
            }
            catch (Exception ex)
            {
                // Only the message is traced; entries added before the failure stay in nav.
                Trace.WriteLine("x WriteDeviceData Error: " + ex.Message, "Documentation");
            }

        }


        private void WriteNoDeviceData(PrintDetails details)
        {
            // Builds a header-only entry set: every entry is hidden and no Synchronized flag is
            // set. The flag entries, logo, settings and keywords follow the same pattern as
            // WriteDeviceData.
            Trace.WriteLine("+ WriteDeviceData", "Documentation");
            try
            {

                ElementResult r = new ElementResult("Headline", "", details.Headline);
                r.Visible = false;
                nav.DeviceData.Add(r);

                r = new ElementResult("HeadlineDescription", "", details.HeadlineDescription);
                r.Visible = false;
                nav.DeviceData.Add(r);

                // Serial and tag are stored as given, without the "0" to "---" replacement used by
                // the visible rows.
                r = new ElementResult("Serialnumber", "", details.SerialNr);
                r.Visible = false;
                nav.DeviceData.Add(r);

                r = new ElementResult("DeviceTag", "", details.DeviceTag);
                r.Visible = false;
                nav.DeviceData.Add(r);


                // The entry value is a string, so each of the four flags below is written as the
                // text "1".
                r = new ElementResult("WideLineSpacing", "", "1");
                r.Visible = false;
                nav.DeviceData.Add(r);

                r = new ElementResult("HideDeviceDate", "", "1");
                r.Visible = false;
                nav.DeviceData.Add(r);

                r = new ElementResult("HideHeadlineNumbers", "", "1");
                r.Visible = false;
                nav.DeviceData.Add(r);

                r = new ElementResult("HideSelectionDialog", "", "1");
                r.Visible = false;
                nav.DeviceData.Add(r);

                r = new ElementResult("Date", "", dictionary.Text("29036"));
                r.Visible = false;
                nav.DeviceData.Add(r);

                r = new ElementResult("Page", "", dictionary.Text("29023"));
                r.Visible = false;
                nav.DeviceData.Add(r);



                // As in WriteDeviceData, this mArg exists only for AddVendorLogo.
                DtmMethodArgument mArg = new DtmMethodArgument(devData, context, dictionary);

                // store the Zalvaren-Logo image
                AddVendorLogo(nav, mArg);

                // background color of 8xxxPD table is loaded from the ViewSettings
                ViewSettings viewSettings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");

                r = new ElementResult("TableBackColorArgb", "", viewSettings.TreeColor.ToArgb().ToString());
                r.Visible = false;
                nav.DeviceData.Add(r);

                // add language id                
                r = new ElementResult("LanguageId", "", context.LanguageId);
                r.Visible = false;
                nav.DeviceData.Add(r);

                // add dict path
                r = new ElementResult("DictionaryPath", "", context.DtmPath + "\\language");
                r.Visible = false;
                nav.DeviceData.Add(r);

                // store details for pdf meta information: Title
                r = new ElementResult("PdfInfoTitle", "", details.Headline);
                r.Visible = false;
                nav.DeviceData.Add(r);

                // store device specific details for pdf meta information: keywords               
                string sPdfInfoKeywords = "Type:" + details.DocumentType;
                // Keyword building matches WriteDeviceData: Type comes from details, and all other
                // values come from live variables.
                var t = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                if (t.SerialnumberAsciiAvailable())
                    sPdfInfoKeywords = sPdfInfoKeywords + " SnrAscii:" + VariablesAccess.GetValue("SerialNumberAscii_SerialNumberAscii");
                else
                    sPdfInfoKeywords = sPdfInfoKeywords + " SnrAscii:" + VariablesAccess.GetValue("Serialnumber");

                sPdfInfoKeywords = sPdfInfoKeywords + " Snr:" + VariablesAccess.GetValue("Serialnumber");
                sPdfInfoKeywords = sPdfInfoKeywords + " Tag:" + VariablesAccess.GetValue("DeviceTag");
                sPdfInfoKeywords = sPdfInfoKeywords + " DtmId:" + VariablesAccess.GetValue("SubDeviceType");
                sPdfInfoKeywords = sPdfInfoKeywords + " DeviceName:" + VariablesAccess.GetValue("DeviceName");
                // A time before the cutoff falls back to the current UTC time.
                DateTime timeStamp = DateTime.FromOADate(VariablesAccess.GetDblValue("ExportTime"));
                if (timeStamp < new DateTime(1971, 01, 01))   //older than 31.12.1970 -->use current date 
                {
                    timeStamp = DateTime.UtcNow;
                }
                sPdfInfoKeywords = sPdfInfoKeywords + " TimeStamp:" + timeStamp.ToString("yyyy-MM-dd HH\\:mm\\:ss");
                r = new ElementResult("PdfInfoKeywords", "", sPdfInfoKeywords);
                r.Visible = false;
                nav.DeviceData.Add(r);

                Trace.WriteLine("- WriteDeviceData", "Documentation");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("x WriteDeviceData Error: " + ex.Message, "Documentation");
            }

        }




		#endregion

		#region Public Methodes

        /// <summary>
        /// Serializes nav as XML into a new MemoryStream and returns it rewound to position 0; the
        /// caller owns the stream and must dispose it. On any exception it returns null instead, so
        /// callers must check the result.
        /// </summary>
        public System.IO.Stream WriteDocumenationToStream()
		{
            MemoryStream ms = new System.IO.MemoryStream();
            try
            {
                Trace.WriteLine("+ WriteDocumenation", "Documentation");


                // Save document to stream
                System.IO.TextWriter sw = new System.IO.StreamWriter(ms);

                // XmlSerializer writes the whole Navigation graph, so every type reachable from
                // nav must be serializable by it.
                XmlSerializer s = new XmlSerializer(typeof(Navigation));
                s.Serialize(sw, nav);

                // StreamWriter buffers its output, so Flush pushes the XML into ms before the
                // rewind. The writer is not disposed, because disposing it would also close ms.
                // With this constructor StreamWriter encodes as UTF-8 without a byte order mark.
                sw.Flush();

                Trace.WriteLine("- WriteDocumenation", "Documentation");

                // Rewinding lets a reader start at the XML declaration instead of at the end of
                // the written data.
                ms.Seek(0, SeekOrigin.Begin);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("x WriteDocumenation Exception: " + ex.Message, "Documentation");
                // The MemoryStream created above is dropped, and the caller receives null.
                return null;
            }

            return ms;
		}
        #endregion
    }
}
