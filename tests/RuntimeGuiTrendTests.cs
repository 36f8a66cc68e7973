/*
 * Drives the trend and assistant code through its public calls and checks what each step leaves
 * behind. The trend test writes a real trend file into a temporary folder, then feeds the manager
 * serialized service results as the communication side would. It expects a trend to load only when
 * the result names that file. The backup test writes serialized device data to a file and walks
 * the restore navigator to its final page. The last test follows the new-trend and info-trend
 * assistants step by step.
 */
using System;
using System.IO;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
    /// <summary>Trend and assistant half of 039: device trend manager, backup and trend navigators.</summary>
    public class RuntimeGuiTrendTests
    {
        /// <summary>
        /// Both variables are created as Ascii, but only DeviceTag gets a value; the trend and
        /// backup tests compare against that tag.
        /// </summary>
        private static InstanceVariables deviceData()
        {
            InstanceVariables devData = new InstanceVariables();
            foreach (string name in new[] { "DeviceTag", "Serialnumber" })
                devData.Variables.Add(new InstanceVariable(name, InstanceVariables.InstanceDataTypes.Ascii));
            devData.Variables["DeviceTag"].ValueStr = "Radar Sensor 6X";
            return devData;
        }

        /// <summary>
        /// Builds the serialized text that ServiceCallback takes: the job type as its enum name, a
        /// success flag where 1 means success, and the job-specific payload, which may be null.
        /// </summary>
        private static string result(CommJob.JobTypes type, int success, string data)
        {
            CommServiceResult res = new CommServiceResult();
            res.JobType = type.ToString();
            res.Success = success;
            res.SpecificData = data;
            return res.Serialize();
        }

        [Fact]
        public void DeviceTrendManagerLoadsTheTrendTheJobWrote()
        {
            // A GUID folder name gives each run its own folder, and the finally block deletes it
            // with everything in it.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                DeviceTrendV1 file = new DeviceTrendV1();
                // OpenFile is given the folder with a trailing separator and a base name without
                // extension.
                Assert.True(file.OpenFile(dir + Path.DirectorySeparatorChar, "1234_trend"));
                TrendSensorInfo sensor = new TrendSensorInfo();
                sensor.Tag = "Radar Sensor 6X";
                // Writes two samples, at times 0 and 60 with values 1.5 and 2.5, tagged with the
                // same sensor tag that the loaded trend must show later.
                Assert.True(file.SetValue(new[] { 0, 60 }, new float[,] { { 1.5f, 2.5f } }, new[] { "0", "0" }, new DeviceTrendInfo(), sensor));

                DeviceTrendManager manager = new DeviceTrendManager(false);
                manager.SetEnv(deviceData(), null, new DtmContext(), null);
                TrendData shown = null;
                manager.NewTrendData += (s, data) => shown = data;
                Assert.False(manager.HasDynamicData());
                // A successful dynamicValues result is enough to switch HasDynamicData from false
                // to true.
                manager.ServiceCallback("", result(CommJob.JobTypes.dynamicValues, 1, null));
                Assert.True(manager.HasDynamicData());
                // start/stop answer with an xml: nothing to load
                manager.ServiceCallback("", result(CommJob.JobTypes.deviceTrend, 1, "<deviceTrend/>"));
                Assert.Null(shown);
                // Here the payload is the trend path without extension, so the manager loads the
                // file and raises NewTrendData. GetFilename then reports "1234_trend" followed by
                // DeviceTrendExt.
                manager.ServiceCallback("", result(CommJob.JobTypes.deviceTrend, 1, Path.Combine(dir, "1234_trend")));
                Assert.NotNull(shown);
                // values keep the blank after "TAG;": the viewer trims them as it takes them
                Assert.Equal("Radar Sensor 6X", shown.trendSensorInfo.Tag.Trim());
                Assert.Equal("1234_trend" + TrendFileBase.DeviceTrendExt, manager.GetFilename());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void RestoreBackupReadsTheBackupAndEndsOnTheCheckPage()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bak");
            File.WriteAllText(file, deviceData().Serialize());
            try
            {
                DtmMethodArgument arg = new DtmMethodArgument(deviceData(), new DtmContext(), null);
                // The constructor already reads the backup file, which is why ImportData is
                // checked before Initialize.
                RestoreBackupAssiNavigator navigator = new RestoreBackupAssiNavigator(arg, "StartRestoreBackupAssistent", file);
                Assert.Equal("Radar Sensor 6X", navigator.ImportData.Data.GetVariable("DeviceTag").ValueStr);
                Assert.Equal(DtmMethodsBase.ImportMode.oldStyle, navigator.ImportSelection);
                navigator.Initialize(arg);
                Assert.False(navigator.CurrentStep.LastStep);
                // NextStep returns 2 when it moves to the check page. On that last page it returns
                // 0 and the navigator goes no further.
                Assert.Equal(2, navigator.NextStep(arg));
                Assert.True(navigator.CurrentStep.LastStep);
                Assert.Equal(0, navigator.NextStep(arg));
                // a backup that cannot be read leaves no data to check
                Assert.Null(new RestoreBackupAssiNavigator(arg, "StartRestoreBackupAssistent", file + ".missing").ImportData.Data);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TrendAssistantGoesThroughTypeAndModeUnlessOnlyInfo()
        {
            // The extra argument 2 reappears as the string BlockNo "2" on the first step.
            DtmMethodArgument arg = new DtmMethodArgument(deviceData(), new DtmContext(), null, 2);
            TrendAssiNavigator navigator = new TrendAssiNavigator(arg, "StartNewTrendAssistent");
            navigator.Initialize(arg);
            Assert.Equal("trendType", navigator.CurrentStep.Name);
            Assert.Equal("2", navigator.CurrentStep.BlockNo);
            navigator.NextStep(arg);
            Assert.Equal("trendModus", navigator.CurrentStep.Name);
            navigator.NextStep(arg);
            Assert.Equal("trendFinal", navigator.CurrentStep.Name);
            Assert.True(navigator.CurrentStep.LastStep);

            // The info assistant skips the type and mode pages and starts on the final page.
            TrendAssiNavigator info = new TrendAssiNavigator(arg, "StartInfoTrendAssistent");
            info.Initialize(arg);
            Assert.Equal("trendFinal", info.CurrentStep.Name);
            Assert.True(info.CurrentStep.LastStep);
        }
    }
}
