using System;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Wizard navigator restoring a parameter backup: after the choice of the import mode the
    /// backup is checked against the device and imported (RestoreBackupInfo).
    /// </summary>
    public class RestoreBackupAssiNavigator : ImportAssiNavigator
    {
        /// <summary>The backup read from its file.</summary>
        public class BackupData
        {
            public string FileName;
            public InstanceVariables Data;
        }

        private DtmMethodsBase.ImportDataOptions importOptions = new DtmMethodsBase.ImportDataOptions();
        private BackupData importData = new BackupData();

        /// <summary>
        /// backupFile holds the device data as saved by the backup (BackupCreator); a file that
        /// cannot be read leaves Data null.
        /// </summary>
        public RestoreBackupAssiNavigator(DtmMethodArgument assiData, string assistentType, string backupFile)
            : base(assiData, assistentType)
        {
            importData.FileName = backupFile;
            try
            {
                importData.Data = InstanceVariables.DeSerialize(File.ReadAllText(backupFile));
            }
            catch (Exception)
            {
                importData.Data = null;
            }
        }

        public DtmMethodsBase.ImportDataOptions ImportOptions
        {
            get { return importOptions; }
        }

        public BackupData ImportData
        {
            get { return importData; }
        }

        protected override AssiStep getFirstStep(object assiData)
        {
            return new AssiStep("importSelection", 1, "");
        }

        protected override AssiStep getNextStep(object assiData)
        {
            if (CurrentStep.Name != "importSelection")
                return null;
            AssiStep step = new AssiStep("restoreInfo", CurrentStep.No + 1, "");
            step.LastStep = true;
            return step;
        }

        protected override int MaxSteps
        {
            get { return 2; }
        }

        public override IPageInterface getPageControl()
        {
            if (CurrentStep.Name == "restoreInfo")
                return new RestoreBackupInfo();
            return base.getPageControl();
        }
    }
}
