/*
 * Drives the echo-curve and impedance-curve managers against a TestHost that records queued jobs
 * and can report itself busy. Each test feeds the manager hand-built CommServiceResult answers
 * through ServiceCallback and then inspects the shots the manager holds and the jobs it has
 * queued. A manager is prepared by calling SetEnv with device data and a context, then setting
 * Host and any mode, and finally calling InitNew. Every test closes its manager in a finally
 * block. The colour slider and the curve view are tested on their own, without a host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
    /// <summary>Echo half of 039: online echo/impedance managers, colour slider, curve view settings.</summary>
    public class RuntimeGuiEchoTests
    {
        /// <summary>
        /// Creates four Ascii variables, but only Serialnumber and DeviceTag are given values.
        /// </summary>
        private static InstanceVariables deviceData(string serial)
        {
            InstanceVariables devData = new InstanceVariables();
            foreach (string name in new[] { "DeviceTag", "DeviceName", "SubDeviceType", "Serialnumber" })
                devData.Variables.Add(new InstanceVariable(name, InstanceVariables.InstanceDataTypes.Ascii));
            devData.Variables["Serialnumber"].ValueStr = serial;
            devData.Variables["DeviceTag"].ValueStr = "Radar Sensor 6X";
            return devData;
        }

        private static DtmContext p3Context()
        {
            DtmContext context = new DtmContext();
            context.Plattform = "P3";
            context.DeviceTypeId = "1";
            return context;
        }

        /// <summary>
        /// JobType is stored as the enum's name, and the tests pass 1 as Success.
        /// </summary>
        private static CommServiceResult result(CommJob.JobTypes type, int success, string data)
        {
            CommServiceResult res = new CommServiceResult();
            res.JobType = type.ToString();
            res.Success = success;
            res.SpecificData = data;
            return res;
        }

        /// <summary>
        /// Builds a shot whose only filled item is the distance. Different date values are used to
        /// produce distinct shots.
        /// </summary>
        private static string shotXml(double date)
        {
            EchoShot es = new EchoShot();
            es.DateValue = date;
            es.Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(EchoShot.EchoShotItems.Distanz, "1.5");
            return es.SerializeXml();
        }

        /// <summary>
        /// Sets Host before InitNew, following the same order the other tests use.
        /// </summary>
        private static EchoManager onlineManager(TestHost host, string serial)
        {
            EchoManager manager = new EchoManager();
            manager.SetEnv(deviceData(serial), p3Context(), null);
            manager.Host = host;
            manager.InitNew(p3Context());
            return manager;
        }

        [Fact]
        public void EchoManagerWaitsWhileTheHostIsBusy()
        {
            TestHost host = new TestHost { Busy = true };
            EchoManager manager = onlineManager(host, "T" + Guid.NewGuid().ToString("N"));
            try
            {
                // While the host is busy, a downloadGui answer returns false and leaves the
                // manager waiting instead of queuing a job.
                Assert.False(manager.ServiceCallback("", result(CommJob.JobTypes.downloadGui, 1, "")));
                Assert.True(manager.WaitingForTriger);
                host.Busy = false;
                // Once Busy is cleared, a trigger queues exactly one job and ends the wait.
                manager.TriggerCurveStart();
                Assert.False(manager.WaitingForTriger);
                Assert.Single(host.Jobs);
            }
            finally
            {
                manager.Close();
            }
        }

        [Fact]
        public void StoredCurvesReplaceTheLoadedOnesButAStoreAnswerKeepsThem()
        {
            TestHost host = new TestHost();
            EchoManager manager = new EchoManager();
            manager.SetEnv(deviceData("T" + Guid.NewGuid().ToString("N")), p3Context(), null);
            manager.Host = host;
            // The mode is set before InitNew, which is why the uploadGui answer queues a storage
            // job that asks for LoadStoredCurve.
            manager.Mode = EchoManager.Modes.Storage;
            manager.InitNew(p3Context());
            try
            {
                Assert.True(manager.ServiceCallback("", result(CommJob.JobTypes.uploadGui, 1, "")));
                Assert.Equal(CommJob.JobTypes.echoCurveStorage, host.Jobs[0].JobType);
                Assert.Contains("LoadStoredCurve", host.Jobs[0].SpecificData);
                XmlDocument dom = new XmlDocument();
                dom.LoadXml("<EchoCurveStorage/>");
                // The stored shots travel as attributes named es0 and es1, each holding a
                // serialized shot.
                dom.DocumentElement.SetAttribute("es0", shotXml(45000));
                dom.DocumentElement.SetAttribute("es1", shotXml(45001));
                manager.ServiceCallback("", result(CommJob.JobTypes.echoCurveStorage, 1, dom.OuterXml));
                // The same answer is sent twice and the count stays at 2, so a load replaces the
                // held shots instead of appending to them.
                manager.ServiceCallback("", result(CommJob.JobTypes.echoCurveStorage, 1, dom.OuterXml));
                Assert.Equal(2, manager.GetNumberOfShots());
                // An answer that carries only activationState and no shots leaves the loaded shots
                // in place.
                manager.ServiceCallback("", result(CommJob.JobTypes.echoCurveStorage, 1, "<EchoCurveStorage activationState=\"1\"/>"));
                Assert.Equal(2, manager.GetNumberOfShots());
            }
            finally
            {
                manager.Close();
            }
        }

        [Fact]
        public void ImpedanceCurveManagerKeepsTheCurvesOfTheDevice()
        {
            TestHost host = new TestHost();
            ImpedanceCurveManager manager = new ImpedanceCurveManager();
            manager.SetEnv(deviceData("T" + Guid.NewGuid().ToString("N")), p3Context(), null);
            manager.Host = host;
            // HiResolution is set before InitNew, which is why the request queued on uploadGui
            // asks for the fine X resolution.
            manager.HiResolution = true;
            manager.InitNew(p3Context());
            try
            {
                Assert.True(manager.ServiceCallback("", result(CommJob.JobTypes.uploadGui, 1, "")));
                Assert.Equal(EnumImpedanceCurveXResolution.fine, RequestImpedanceCurvesPoint.DeSerializeXml(host.Jobs[0].SpecificData).XResolution);
                ImpedanceCurveShot shot = new ImpedanceCurveShot();
                shot.AddCurvePoint(0, 1.5f);
                ImpedanceCurveShot shown = null;
                manager.NewImpedanceData += (s, sh) => shown = sh;
                manager.ServiceCallback("", result(CommJob.JobTypes.deviceCurves, 1, shot.SerializeXml()));
                manager.ServiceCallback("", result(CommJob.JobTypes.deviceCurves, 1, shot.SerializeXml()));
                // Each deviceCurves answer adds one shot, and the newest becomes current: two
                // answers give two shots with index 1.
                Assert.Equal(2, manager.GetNumberOfShots());
                Assert.Equal(1, manager.CurrentIndex);
                Assert.True(manager.PreviousShot());
                // PreviousShot moves from index 1 to index 0 and returns true, then returns false
                // once the first shot is reached.
                Assert.False(manager.PreviousShot());
                // The event has delivered the shot being shown, with the point value 1.5 from the
                // answer.
                Assert.Equal(1.5f, shown.GetPointAtIndex(0).ValueY);
            }
            finally
            {
                manager.Close();
            }
        }

        [Fact]
        public void ColorSliderRunsOverTheColoursOfTheMap()
        {
            ColorSlider slider = new ColorSlider();
            int changes = 0;
            slider.ValueChanged += (s, e) => changes++;
            LedColorMap map = new LedColorMap();
            // A map of three colours with Ids 0 to 2 gives Maximum 2, and the index starts at the
            // last colour.
            map.ColorList = new[] { new LedColor { Id = 0, R = 255 }, new LedColor { Id = 1, G = 255 }, new LedColor { Id = 2, B = 255 } };
            slider.ColorMap = map;
            Assert.Equal(2, slider.Maximum);
            Assert.Equal(2, slider.ColorMapIndex);
            slider.ColorMapIndex = 7;
            // Asking for index 7, which is outside the map, leaves the index at 2.
            Assert.Equal(2, slider.ColorMapIndex);
            slider.Value = 0;
            // Two ValueChanged events in total are counted across the map assignment, the
            // out-of-range index and Value = 0.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void CurveViewSettingsComeBackAsSaved()
        {
            using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
            {
                CurveView view = new CurveView();
                form.Controls.Add(view);
                form.Show();
                DtmContext context = p3Context();
                view.Context = context;
                // The view is placed on a shown form and given a context before AddInit, and only
                // then are its settings used.
                view.AddInit();
                ViewerSettings saved = null;
                view.SetSettingsToManager += vs => saved = vs;
                view.ShowDistanceBegin = 2;
                view.ShowDistanceEnd = 6;
                // SaveSettings hands the view's current settings, with the note, to the
                // SetSettingsToManager handler.
                view.SaveSettings("note");
                Assert.Equal("note", saved.Note);
                view.ShowDistanceBegin = 0;
                view.ShowDistanceEnd = 30;
                // The distances are changed after saving, so getting 2 and 6 back proves that
                // RestoreSettings applied the saved values.
                view.RestoreSettings(saved);
                Assert.Equal(2, view.ShowDistanceBegin);
                Assert.Equal(6, view.ShowDistanceEnd);
                view.Release();
            }
        }
    }
}
