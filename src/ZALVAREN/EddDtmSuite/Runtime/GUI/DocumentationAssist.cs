/*
 * Builds device documentation when a docuAssist job result arrives. ServiceCallback merges the
 * deserialized instance data into devData, marks all data as loaded and calls CreateDocumentation.
 * Any dynamic-values payload is cached for later runs. CreateDocumentation prepares printing with
 * a child list and writes the documentation and backup export under one timestamp. It adds peak
 * indicators, the comparison echo and the echo curve when they are available, then exports the
 * records to the data viewer.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public partial class DocumentationAssist : ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All.genericPage
    {
        /// <summary>
        /// Only values cached by an earlier callback are used: within one callback the docuAssist
        /// branch runs before this field is updated.
        /// </summary>
        private string lastDynamicValuesXmlData;

        public DocumentationAssist()
            : base()
        {
            InitializeComponent();
        }

        protected override bool AddInitialisation()
        {
            base.AddInitialisation();

            return true;
        }

        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            if (messageData.JobType == CommJob.JobTypes.docuAssist.ToString())
            {
                devData.Merge(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.DeSerialize(messageData.SpecificData.ToString()));
                // Marks the merged data set as complete before the method argument is built from
                // devData.
                devData.ProvDataSetState = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, paramList);

                CreateDocumentation(arg);
            }


            //Handle an incoming message
            if (messageData.SpecificData is CsrDynValues)
            {
                lastDynamicValuesXmlData = (messageData.SpecificData as CsrDynValues).XmlData;
            }

            return base.ServiceCallback(messageType, messageData);
        }

        public override void CreateDocumentation(DtmMethodArgument arg)
        {
            //first dtm method should be done: upload, now open and download of sensor-based data
            //create download file and send downloaded data to dataviewer

            DtmMethodsBase dtmMethodsBase = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // The measuring type of this sub-device id decides which child list is requested.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            string childList = "";
            // For this measuring type the list also includes the device itself, not only its
            // children; the string is passed as-is to PrintPreparation.
            if (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Tse1x2GhzWithMilltronicMr82)
                childList = DoActions("GetChildAndSelfList", ""); //Due to an issue in the device type related Documentation-Creator: Mr82 here just contains a wrong child dtm - exclude child
            else
                childList = DoActions("GetChildList", "");

            dtmMethodsBase.PrintPreparation(arg, childList);

            // One timestamp is shared by every generator call below, so the files written in this
            // run belong together.
            DateTime timeStamp = DateTime.Now;

            DeviceDocumentation.DocumentationGenerator.CreateDocumentation(arg, timeStamp);
            DeviceDocumentation.DocumentationGenerator.ExportFileForBackup(arg, timeStamp);

            // A null or empty cache means no dynamic values were received, and only a debug line
            // is written.
            if (lastDynamicValuesXmlData != null && lastDynamicValuesXmlData != "")
                DeviceDocumentation.BackupGenerator.AddPeakIndicatorsAndComparisonEchoFromDynamicData(arg, timeStamp, lastDynamicValuesXmlData);
            else
                System.Diagnostics.Debug.WriteLine("## no dynval");

            // The last echo curve is added only when dtmMethodsBase reports that this device type
            // supports it.
            if (dtmMethodsBase.EchoCurveAvailable(context.DeviceTypeId))
                DeviceDocumentation.BackupGenerator.AddLastEchoCurveFromDeviceData(arg, timeStamp);

            // Runs last, after all records for this timestamp have been added.
            DeviceDocumentation.BackupGenerator.ExportBackupRecordsToDataViewer(arg, timeStamp, true);
        }
    }
}
