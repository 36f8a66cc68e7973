/*
 * Writes two kinds of service record files for the current device into the service record folder.
 * Both names are built from the Serialnumber variable and a local timestamp supplied by the
 * caller. CreateDocumentation checks folder access, stamps the export variables, loads
 * transaction, navigation and event list data, builds the report and hands its stream to the
 * viewer to save as PDF. ExportFileForBackup stamps the same variables, builds a backup parameter
 * set and writes it as UTF-8 text with the context's export extension. Failures reach the user as
 * message boxes, not exceptions.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.IO;
using System.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Newtonsoft.Json;
using System.Collections.Generic;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.Runtime.PictureGeneration;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public class DocumentationGenerator
    {
        public static void CreateDocumentation(DtmMethodArgument arg, DateTime BackupRecordsLocalDate)
        {
            DtmMethodsBase functionList = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string p_strServiceRecordFolder = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
            string p_strSerialNr = arg.Variables.GetVariable("Serialnumber").ValueStr;
            DateTime time = BackupRecordsLocalDate;
            // Builds serial_Documentation_yyyy-MM-dd_HH-mm-ss from the timestamp with zero padding
            // and a 24-hour clock. For example, month 3, hour 7 and second 9 become 03, 07 and 09.
            string exportFilename = p_strSerialNr + "_Documentation_" + time.Year.ToString("0000") + "-" + time.Month.ToString("00") + "-" + time.Day.ToString("00") + "_" + time.Hour.ToString("00") + "-" + time.Minute.ToString("00") + "-" + time.Second.ToString("00");
            exportFilename = Path.Combine(p_strServiceRecordFolder, exportFilename);

            // Without access to the service record folder the user sees a message, and nothing is
            // stamped, generated or written.
            if (!arg.Context.SpecificFunctionContext.CheckServiceRecordPathAccess()) {
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editorB_sId_160223_095805"));

			} else {
                // ExportTime and BackupSource are optional, and each is stamped only if present.
                // ExportTime stores the timestamp converted to UTC as an OLE Automation date: a
                // double counting days, with the time of day as the fraction.
                if (arg.Variables.GetVariable("ExportTime") != null)
                {
                    arg.Variables.GetVariable("ExportTime").ValueDbl = time.ToUniversalTime().ToOADate();
                    arg.Variables.GetVariable("ExportTime").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
                if (arg.Variables.GetVariable("BackupSource") != null)
                {
                    arg.Variables.GetVariable("BackupSource").ValueStr = "DTM";
                    arg.Variables.GetVariable("BackupSource").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }

                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables instVar = arg.Variables;
                Transactions trans = new Transactions();
                Documentation report = new Documentation();
                EventListLabels eventListLabels = VariableHandling.LoadEventListLabels(arg.Context);
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SelectionLists eventList = VariableHandling.LoadEventListEnums(arg.Context);

                // Transaction data is chosen by the SubDeviceType variable, and its content
                // lengths are updated from the parameter list before the report receives it.
                trans = VariableHandling.LoadTransactionData(instVar.GetVariable("SubDeviceType").ValueStr, arg.Context);
                VariableHandling.UpdateTransactionContentLen(trans, arg.ParameterList);

                Pages navpages = VariableHandling.LoadNavigationPages(arg.Context.DeviceTypeId, arg.Context);
                Treenodes navnodes = VariableHandling.LoadNavigationNodesTree(arg.Context.DeviceTypeId, arg.Context);

                // The static picture path is set before SensorDocumentation.PictureGenerator is
                // passed into the report environment.
                SensorDocumentation.DtmPicturePath = arg.Context.DtmPicturePath;

                // The environment must be set before GenerateDocumentation, and generation must
                // finish before the report is written to a stream.
                report.SetEnvironmentDeviceDocumentation(instVar, arg.ParameterList, trans, arg.Context, arg.Dictionary, navpages, navnodes, eventListLabels, eventList, false, SensorDocumentation.PictureGenerator, PrintSelection.Default, null, null);
                report.GenerateDocumentation(arg.Variables.GetVariable("UserNote").ValueStr);
                VvoDeviceTypeInfo info = new VvoDeviceTypeInfo();
                info.SubDeviceType = arg.Context.DeviceTypeId;

                // The using block disposes the stream after the viewer call, whether saving
                // succeeds, returns false or throws.
                using (Stream stream = report.WriteDocumenationToStream())
                {
                    try
                    {
                        string usedFilename = exportFilename + ".pdf";
                        string sPictureFolder = arg.Context.ToolsDataViewerImportPath;
                        bool saveDocumentIsSuccessful = RunViewAndPrint.StartViewerAndSaveDocument(stream, arg.Context.ViewerPath, usedFilename, sPictureFolder);

                        // A false result and a thrown exception both show the same text, as an
                        // info box and as an exclamation box respectively.
                        if (saveDocumentIsSuccessful == false)
                        {
                            arg.Context.SpecificFunctionContext.FdtInfoBox("Printing DTM failed");
                        }
                    }

                    catch
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox("Printing DTM failed");
                    }
                }
            }
        }

        public static void ExportFileForBackup(DtmMethodArgument arg, DateTime BackupRecordsLocalDate)
        {
            string p_strServiceRecordFolder = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
            string p_strSerialNr = arg.Variables.GetVariable("Serialnumber").ValueStr;
            DateTime time = BackupRecordsLocalDate;
            // Uses the same naming scheme as the documentation file, with _Backup_ in place of
            // _Documentation_ and the context's export extension appended after a dot.
            string exportFilename = p_strSerialNr + "_Backup_" + time.Year.ToString("0000") + "-" + time.Month.ToString("00") + "-" + time.Day.ToString("00") + "_" + time.Hour.ToString("00") + "-" + time.Minute.ToString("00") + "-" + time.Second.ToString("00");
            exportFilename = Path.Combine(p_strServiceRecordFolder, exportFilename);
            string fullExportFilename = exportFilename + "." + arg.Context.ExportFileExtension;

            Encoding encoding;
            encoding = Encoding.UTF8;

            // No folder access check precedes this export; a failure to write the file is caught
            // below instead.
            if (arg.Variables.GetVariable("ExportTime") != null)
            {
                arg.Variables.GetVariable("ExportTime").ValueDbl = time.ToUniversalTime().ToOADate();
                arg.Variables.GetVariable("ExportTime").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            if (arg.Variables.GetVariable("BackupSource") != null)
            {
                arg.Variables.GetVariable("BackupSource").ValueStr = "DTM";
                arg.Variables.GetVariable("BackupSource").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }

            // The variables are stamped on arg.Variables before the backup parameter set is
            // created from them.
            InstanceVariables instVar = DtmMethodsBase.CreateBackupParameterset(arg.Variables, arg);

            string sSerializedInstVar = instVar.Serialize();
            // The XML declaration produced by Serialize may name utf-16. It is replaced with
            // encoding.BodyName, which is utf-8 for Encoding.UTF8, so the declaration matches the
            // bytes actually written.
            if (sSerializedInstVar.IndexOf("encoding=\"utf-16\"") >= 0)
            {
                sSerializedInstVar = sSerializedInstVar.Replace("encoding=\"utf-16\"", "encoding=\"" + encoding.BodyName + "\"");
            }

            try
            {
                // With append set to false, an existing file of the same name is overwritten;
                // Encoding.UTF8 makes StreamWriter write a byte order mark first.
                StreamWriter sw = new StreamWriter(fullExportFilename, false, encoding);
                sw.Write(sSerializedInstVar);
                sw.Close();
            }
            catch
            {
                // Any failure to create or write the file shows dictionary text 118 with the full
                // file name as its argument.
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("118", fullExportFilename));
            }
        }
    }
}
