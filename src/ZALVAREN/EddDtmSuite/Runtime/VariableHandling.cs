/*
 * Reads the device's generated definition files and builds the device variable set from a
 * parameter list. The file loaders read a file named by a prefix and the device type id or the
 * device family from the xml folder below context.DtmPath. They report an exception through
 * context.OnError and then return null. UpdateTransactionContentLen sets array lengths in a loaded
 * transaction list, either as fixed values by transaction name or from the matching parameter's
 * FormatInfo. LoadDevData adds one variable for each parameter that is not block-specific and not
 * yet present. The two event list loaders derive a family and a bus type name from the device type
 * id and prefer a bus-specific file over a family-wide one.
 */
using System;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Klasse zur Verwaltung der Geraetedaten
    /// </summary>
    public class VariableHandling
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public VariableHandling() { }

        /// <summary>
        /// Laedt die Parameterliste des Geraetes, die in DTMVisualCreator aus der FDT-XML-Datei generiert wurde
        /// </summary>
        /// <param name="deviceTypeId">die Produktkennung des Geraetes</param>
        /// <param name="context">der Devicekontext</param>
        /// <returns>Parameterliste</returns>
        public static Parameters LoadParameterData(string deviceTypeId, DtmContext context)
        {
            // Reads DtmPath/xml/Parameter_<id>.xml. If the deserialized object is not a
            // Parameters, the "as" cast yields null and no error is reported.
            Parameters res;
            try
            {
                res =
                    GenericSerialization.ReadObjectFromXml(Path.Combine(context.DtmPath, Path.Combine("xml", "Parameter_" + deviceTypeId + ".xml")),
                                                typeof(Parameters)) as Parameters;
                }
            catch (Exception e)
            {
                // Only the exception message is passed on, and the caller receives null.
                context.OnError(e.Message);
                return null;
            }
            return res;
        }

        /// <summary>
        /// Laedt die Datentransfertransaktionsliste des Geraetes, die in DTMVisualCreator aus der FDT-XML-Datei generiert wurde
        /// </summary>
        /// <param name="deviceTypeId">die Produktkennung des Geraetes</param>
        /// <param name="context">der Devicekontext</param>
        /// <returns>TransactionenListe</returns>
        public static Transactions LoadTransactionData(string deviceTypeId, DtmContext context)
        {
            Transactions res;
            try
            {
                // Same pattern as LoadParameterData, with the Transaction_ prefix.
                res =
                    GenericSerialization.ReadObjectFromXml(Path.Combine(context.DtmPath, Path.Combine("xml", "Transaction_" + deviceTypeId + ".xml")), typeof(Transactions)) as Transactions;
            }
            catch (Exception e)
            {
                context.OnError(e.Message);
                return null;
            }
            return res;
        }

        /// <summary>
        /// Aktualisiert die Transaktionsliste : Längen der Daten von den Parametern
        /// </summary>
        /// <param name="transactionList">zu aktualisierende Transaktionsliste</param>
        /// <param name="parameterList">zu Grunde liegende Parameterliste</param>
        public static void UpdateTransactionContentLen(Transactions transactionList, Parameters parameterList)
        {
            // Only the length fields of existing entries change, so enumerating the list is not
            // affected.
            foreach (Transaction item in transactionList.Items)
            {
                // The continue statements in the cases apply to the enclosing foreach. These named
                // transactions skip the content loop, and only their first content entry gets a
                // length, so Content must not be empty.
                switch (item.Name)
                {
                    case "FbList":
                    case "MbList":
                    case "AbAlarmSelection":
                        item.Content[0].ArrayLength = 32;
                        continue;
                    case "HartMessageRead":
                    case "HartMessageWrite":
                        item.Content[0].ArrayLength = 24;
                        continue;
                }

                foreach (TransactionContent article in item.Content)
                {
                    // Only ASCII contents get a length from the parameter list. Entries of other
                    // types, and those whose parameter is not found, keep their value.
                    if (article.DataType == VvoTransaction.VVODataTypes.ASCII) // es ist eine Variableliste
                    {
                        Parameter par = parameterList.Items.GetItemByName(article.ParameterName);
                        if (par != null)
                        {
                            // An existing non-zero length is kept, so a second call changes
                            // nothing.
                            if (article.ArrayLength == 0) // nur wenn die Liste nicht schon gesetzt ist
                            {
                                // FormatInfo defaults to 19 when missing, which gives a length of
                                // 20. A FormatInfo of 8 gives 9.
                                int len = (int)par.GetPropertyValue("FormatInfo", 19) + 1; // berechnet die Länge und akzeptiert sie gleich als Arraylänge
                                article.ArrayLength = len;
                            }
                        }
                    }
                }
            }
            }

        /// <summary>
        /// Laedt die Geraetedaten
        /// </summary>
        /// <param name="parList">Parameterliste des Geraetes mit den notwendigen Informationen</param>
        /// <param name="initNew">wird ein neuer Datensatz angelegt oder an einen alten angehaengt</param>
        /// <param name="context">der Devicekontext</param>
        /// <param name="devData">die Geraetedaten, werden sie neu angelegt, kommen sie als Ruckgabewert</param>
        /// <param name="dictionary">Uebersetzungswoerterbuch</param>
        public static void LoadDevData(Parameters parList, bool initNew, DtmContext context,
                                       ref InstanceVariables devData, TextProvider dictionary)
        {
            InstanceVariable parAdd;
            bool newSet = false;

            // A null set is replaced by a new one, which the caller receives through the ref
            // parameter.
            if (devData == null)
            {
                devData = new InstanceVariables(true);
            }
            foreach (Parameter par in parList.Items) // jeden Paramter der Paramterliste hinzufuegen
            {
                // Existing variables are left as they are, so a call on a filled set adds only the
                // parameters that are missing.
                if (devData.GetVariable(par.Name) == null)
                {
                    try
                    {
                        // A parameter without a BlockType property evaluates to "none" and is
                        // created here. Block-specific parameters are skipped.
                        if ((string) par.GetPropertyValue("BlockType", null, null, null, "", 0, "none") == "none")
                        {
                            // nur die Parameter, die nicht blockspezifisch sind, sollen hier angelegt werden
                            string def = "";
                            ElementProperty defProp = par.PropertyList.GetItemByName("Default");
                            if (defProp != null)
                            {
                                // The default is evaluated against the set under construction, so
                                // it can read variables added earlier in list order.
                                def = (string) defProp.GetValue(context, devData, dictionary, "", 0, null);
                            }
                            ElementProperty arrayProp = par.PropertyList.GetItemByName("Array");
                            if (arrayProp != null)
                            {
                                // The array property is converted to text and parsed. A
                                // non-integer value throws, and the catch block then skips this
                                // parameter.
                                int arrayLen =
                                    int.Parse(arrayProp.GetValue(context, devData, dictionary, "", 0, null).ToString());
                                parAdd = new InstanceVariableArray(par.Name,
                                                                  par.DtmDataType);
                                parAdd.ValueStr = def;
                                (parAdd as InstanceVariableArray).InitVariableArray(arrayLen);
                                // Elements are addressed by name plus index. Here element 1 of
                                // each linearisation table starts at 100.
                                if (par.Name == "LinTabX" || par.Name == "LinTabY")
                                {
                                    (parAdd as InstanceVariableArray).Variables[par.Name + "1"].ValueDbl = 100;
                                }
                                if (par.Name == "SensLinTabX" || par.Name == "SensLinTabY")
                                {
                                    (parAdd as InstanceVariableArray).Variables[par.Name + "0"].ValueDbl = -10000;
                                    // For example, with arrayLen 3 the elements become -10000,
                                    // 10000, 10000.
                                    for (int n = 1; n < arrayLen; n++)
                                    {
                                        (parAdd as InstanceVariableArray).Variables[par.Name + n.ToString()].ValueDbl =
                                            10000;
                                    }
                                }
                            }
                            else
                            {
                                parAdd = new InstanceVariable(par.Name,
                                                             par.DtmDataType);
                                parAdd.ValueStr = def;
                            }

                            // The variable is added only once it is complete, so an exception
                            // before this point adds nothing for this parameter.
                            devData.Variables.Add(parAdd);
                            newSet = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is reported and the loop goes on with the next parameter.
                        context.OnError("Error while adding Parameter " + par.Name + "\n" + ex.Message);
                        continue;
                    }
                }
            }

            // Change counters are reset only when at least one variable was added, so reloading a
            // complete set leaves them untouched.
            if (newSet)
            {
                // Aenderungszaehler fuer dieses Geraet auf null setzen. Geraetedaten wurden neu angelegt
                DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
                DtmMethodsBase.ResetChangeCounters(args);
            }
        }

        /// <summary>
        /// Laedt die Geraetenavigation
        /// </summary>
        /// <param name="deviceTypeId">die Produktkennung des Geraetes</param>
        /// <param name="context">der Devicekontext</param>
        /// <returns>Navigation</returns>
        public static Treenodes LoadNavigationNodesTree(string deviceTypeId, DtmContext context)
        {
            Treenodes res;
            try
            {
                // Same pattern, with the Navigation_ prefix.
                res =
                    GenericSerialization.ReadObjectFromXml(
                        Path.Combine(context.DtmPath, Path.Combine("xml", "Navigation_" + deviceTypeId + ".xml")),
                        typeof(Treenodes)) as Treenodes;
                }
            catch (Exception e)
            {
                context.OnError(e.Message);
                return null;
            }
            return res;
        }

        /// <summary>
        /// Lädt die Menüs
        /// </summary>
        /// <param name="deviceTypeId">die Produktkennung des Gerätes</param>
        /// <param name="context">der Kontext</param>
        /// <returns>Alle Menüs der Navigation</returns>
        public static Pages LoadNavigationPages(string deviceTypeId, DtmContext context)
        {
            Pages res;
            try
            {
                // Same pattern, with the Pages_ prefix.
                res =
                    GenericSerialization.ReadObjectFromXml(
                        Path.Combine(context.DtmPath, Path.Combine("xml", "Pages_" + deviceTypeId + ".xml")),
                        typeof(Pages)) as Pages;
                }
            catch (Exception e)
            {
                context.OnError(e.Message);
                return null;
            }
            return res;
        }

        /// <summary>
        /// Laedt die Geraetefehlercodes
        /// </summary>
        /// <param name="context">der Kontext</param>
        /// <returns>Error Codes des Gerätes</returns>
        public static DeviceErrorCodes LoadDeviceErrorCodes(DtmContext context)
        {
            // No file is read here. The data comes from the context, and a result of another type
            // yields null.
            return context.DeviceErrorCodes.GetData() as DeviceErrorCodes;
        }

        /// <summary>
        /// Lädt die Event Liste Labels
        /// </summary>
        /// <param name="context">der Kontext</param>
        /// <returns>Event Panel Labels</returns>
        public static EventListLabels LoadEventListLabels(DtmContext context)
        {
            String backupFamilieName = "";
            string deviceFamily = context.DtmFamily;
            // Replace changes every "23" in the family name, for example "X23" becomes "X3".
            deviceFamily = deviceFamily.Replace("23", "3");

            // With a device type id, both names come from ZalvarenSubDeviceId and override the
            // family set above. Without one, the bus name stays "", and the first file tried ends
            // in "_.xml".
            if (context.DeviceTypeId != "")
            {
                ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                deviceFamily = deviceId.FamilyName;
                backupFamilieName = deviceId.BusTypeName;
            }

            EventListLabels res;
            try
            {
                // Bluetooth devices read only the family-wide file. Other devices try the
                // bus-specific file first.
                if (backupFamilieName == "Bluetooth")
                    res =
                            GenericSerialization.ReadObjectFromXml(
                                    Path.Combine(context.DtmPath, Path.Combine("xml", "EventListLabels_" + deviceFamily + ".xml")),
                                    typeof(EventListLabels)) as EventListLabels;
                else
                {
                    res =
                            GenericSerialization.ReadObjectFromXml(
                                    Path.Combine(context.DtmPath, Path.Combine("xml", "EventListLabels_" + deviceFamily + "_" + backupFamilieName + ".xml")),
                                    typeof(EventListLabels)) as EventListLabels;
                    // The fallback runs only when the first read yields null. An exception from
                    // the first read goes straight to the catch block.
                    if (res == null)
                        res =
                            GenericSerialization.ReadObjectFromXml(
                                Path.Combine(context.DtmPath, Path.Combine("xml", "EventListLabels_" + deviceFamily + ".xml")),
                                typeof(EventListLabels)) as EventListLabels;
                }
            }
            catch (Exception e)
            {
                context.OnError(e.Message);
                return null;
            }
            return res;
        }

        /// <summary>
        /// Lädt die Auswahllisten der Eventliste
        /// </summary>
        /// <param name="context">der Kontext</param>
        /// <returns>Auswahllisten der Eventliste</returns>
        public static SelectionLists LoadEventListEnums(DtmContext context)
        {
            string deviceFamily = context.DtmFamily;
            deviceFamily = deviceFamily.Replace("23", "3");
            // Derived the same way as in LoadEventListLabels.
            string backupFamilieName = "";

            if (context.DeviceTypeId != "")
            {
                ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                deviceFamily = deviceId.FamilyName;
                backupFamilieName = deviceId.BusTypeName;
            }

            SelectionLists res = null;
            try
            {
                // Here File.Exists chooses the file: the bus-specific one, then the family-wide
                // one. If neither exists, null is returned without any error report.
                if (File.Exists(Path.Combine(context.DtmPath, Path.Combine("xml", "Enums_" + deviceFamily + "_" + backupFamilieName + ".xml"))))
                        res = GenericSerialization.ReadObjectFromXml(Path.Combine(context.DtmPath, Path.Combine("xml", "Enums_" + deviceFamily + "_" + backupFamilieName + ".xml")), typeof(SelectionLists)) as SelectionLists;
                else if (File.Exists(Path.Combine(context.DtmPath, Path.Combine("xml", "Enums_" + deviceFamily + ".xml"))))
                        res = GenericSerialization.ReadObjectFromXml(Path.Combine(context.DtmPath, Path.Combine("xml", "Enums_" + deviceFamily + ".xml")), typeof(SelectionLists)) as SelectionLists;
                else
                    res = null;
            }
            catch (Exception e)
            {
                // Only exceptions from reading an existing file are reported.
                context.OnError(e.Message);
                return null;
            }
            return res;
        }
    }
}
