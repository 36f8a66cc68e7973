/*
 * Checks MainView and the other FDT screens as the frame example hosts them. open() starts the
 * DTM, puts a GenericControl in a shown Form, initialises it with the function call and waits for
 * the apply button. Tests then drive the view through its tree, text boxes, buttons and private
 * menu fields reached by reflection. Stored values are read back by deserialising the DTM's
 * offline data set; frame traffic is checked in the shared log. Online tests use a
 * DeviceStandIn.FieldDevice with AssistantTests.View instead. Each test closes its form before
 * releasing the DTM, because closing releases the screen. Temporary files and folders are removed
 * in finally blocks.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DnControl;
using FdtFrame;
using VeTestCsDtm;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
    /// <summary>MainView of 039 as the frame example opens it for function 1 (offline parameterization).</summary>
    public class MainViewTests
    {
        /// <summary>The tree node of that text, as the user finds it.</summary>
        private static TreeNode node(TreeView tree, string text)
        {
            // Only top-level nodes are searched; First throws when no node has that text.
            return tree.Nodes.Cast<TreeNode>().First(n => n.Text == text);
        }

        /// <summary>
        /// Depth-first search by Tag. tag.Equals(c.Tag) tolerates controls whose Tag is null; the
        /// first match wins, and null means none was found.
        /// </summary>
        private static Control findTag(Control parent, string tag)
        {
            foreach (Control c in parent.Controls)
            {
                if (tag.Equals(c.Tag)) return c;
                Control found = findTag(c, tag);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The frame's start and its ActiveX for the function call, in a form.</summary>
        private static MainView open(StringWriter log, out DtmMainProxy dtm, out Form form)
        {
            // Each call starts a fresh DTM with its own frame, so tests share no DTM state.
            dtm = Program.Start(new Frame(log, Path.GetTempPath()), log);
            GenericControl control = new GenericControl();
            form = new Form();
            // The form is sized to the control's own size before the control is docked to fill it.
            form.ClientSize = control.Size;
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            // as the frame does: the screen is released when its window closes
            form.FormClosed += delegate { control.PrepareToRelease(); };
            form.Show();
            // The invoke id and Program.FunctionCall ask for function 1; Init must return true
            // before the "child" view exists.
            Assert.True(control.Init("FdtFrame_invoke_1", Program.FunctionCall, dtm));
            MainView view = (MainView)control.Controls["child"];
            // The page opens for editing once the DTM holds the frame's lock of the data set.
            Button apply = (Button)view.Controls.Find("cmdApply", true)[0];
            // Polls up to 250 times at 20 ms each, about 5 s, pumping messages. If the button is
            // still disabled after that, the view is returned anyway.
            for (int i = 0; i < 250 && !apply.Enabled; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return view;
        }

        [Fact]
        public void MainViewOpensOfflineWithTheNavigationTreeAndShowsTheChosenPage()
        {
            StringWriter log = new StringWriter();
            DtmMainProxy dtm;
            Form form;
            MainView view = open(log, out dtm, out form);
            try
            {
                TreeView tree = SpecialPagesTests.Find<TreeView>(view);
                // All ten top-level pages of the device type, in the order the tree shows them.
                Assert.Equal(new[] { "Device information", "Basic setup", "Measured value", "Linearisation table", "Modbus registers", "Register access", "Laboratory parameters", "Echo curve", "Echo data", "Device trend" },
                    tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());

                // Selecting the second node opens the Basic setup page; pumping messages lets the
                // page be built.
                tree.SelectedNode = tree.Nodes[1];
                Application.DoEvents();
                genericPage page = SpecialPagesTests.Find<genericPage>(view);
                Assert.NotNull(page);
                Assert.Equal("Basic setup", page.Controls.Find("lblHd", true)[0].Text);
                // The Damping field is found by its Tag, not by its control name.
                Assert.NotNull(findTag(page, "Damping"));
            }
            finally
            {
                form.Close();
                dtm.PrepareToRelease();
            }
        }

        [Fact]
        public void ChangedValueIsCheckedStoredAndMarkedChanged()
        {
            StringWriter log = new StringWriter();
            DtmMainProxy dtm;
            Form form;
            MainView view = open(log, out dtm, out form);
            try
            {
                TreeView tree = SpecialPagesTests.Find<TreeView>(view);
                tree.SelectedNode = tree.Nodes[1];
                genericPage page = SpecialPagesTests.Find<genericPage>(view);
                TextBox damping = SpecialPagesTests.Find<TextBox>(findTag(page, "Damping"));
                Assert.True(damping.Enabled);

                // Above the range the device functions give: kept but invalid, the node red.
                damping.Text = "1500";
                Assert.Equal(System.Drawing.Color.Red, tree.Nodes[1].ForeColor);
                // A value in range clears the red. The page's node turns bold as changed, while
                // the untouched first node keeps a null NodeFont.
                damping.Text = "12.5";
                Assert.NotEqual(System.Drawing.Color.Red, tree.Nodes[1].ForeColor);
                Assert.True(tree.Nodes[1].NodeFont.Bold);
                Assert.Null(tree.Nodes[0].NodeFont);

                ((Button)view.Controls.Find("cmdApply", true)[0]).PerformClick();
                // GetOfflineData returns the DTM's serialised data set, so this reads what Apply
                // actually stored.
                InstanceVariable stored = InstanceVariables.DeSerialize(dtm.CallbackMessageString("GetOfflineData", "")).GetVariable("Damping");
                Assert.Equal(12.5f, stored.ValueFloat);
                // The stored value is marked valid and modified, and the DTM asks the frame to
                // save.
                Assert.Equal(InstanceVariables.InstanceDataStatusTypes.validModified, stored.Status);
                Assert.Contains("frame <- SaveRequest " + Program.SystemTag, log.ToString());
            }
            finally
            {
                form.Close();
                dtm.PrepareToRelease();
            }
        }

        [Fact]
        public void ToolbarUploadShowsTheDevicesValueAndOkDownloadsAChangedValue()
        {
            using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.0.81"), 0))
            using (AssistantTests.View online = new AssistantTests.View(device))
            {
                MainView view = online.Main;
                ToolBar toolBar = SpecialPagesTests.Find<ToolBar>(view);
                ToolBarButton upload = toolBar.Buttons.Cast<ToolBarButton>().First(b => b.Name == "toolBarButtonUpload");
                // Upload is enabled only once the online view is ready; the wait avoids clicking
                // too early.
                Assert.True(AssistantTests.View.Wait(() => upload.Enabled));
                TreeView tree = SpecialPagesTests.Find<TreeView>(view);
                tree.SelectedNode = tree.Nodes[1];
                device.SetParameter(new byte[] { 23, 0 }, System.Text.Encoding.ASCII.GetBytes("4.5"));
                // OnButtonClick is protected, so it is invoked by reflection as a toolbar click
                // would be.
                typeof(ToolBar).GetMethod("OnButtonClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(upload) });
                TextBox damping = SpecialPagesTests.Find<TextBox>(findTag(SpecialPagesTests.Find<genericPage>(view), "Damping"));
                AssistantTests.View.Wait(() => damping.Text == "4.5");
                Assert.Equal("4.5", damping.Text);

                // OK online downloads the changed value before the view closes; the frame then releases its communication.
                bool released = false;
                // Hooked before OK, so releasing the communication runs when the view's form
                // closes.
                online.Form.FormClosed += delegate { released = Program.ReleaseCommunication(online.Dtm, online.Host, online.Log); };
                damping.Text = "2.5";
                ((Button)view.Controls.Find("cmdOK", true)[0]).PerformClick();
                // The device must hold the new "2.5" after the view has closed, which shows the
                // download came before the close.
                Assert.True(AssistantTests.View.Wait(() => online.Form.IsDisposed));
                Assert.True(released, online.Log.ToString());
                Assert.Equal("2.5", System.Text.Encoding.ASCII.GetString(device.GetParameter(new byte[] { 23, 0 })));
            }
        }

        [Fact]
        public void ValueOutOfRangeIsNotStored()
        {
            StringWriter log = new StringWriter();
            DtmMainProxy dtm;
            Form form;
            MainView view = open(log, out dtm, out form);
            try
            {
                TreeView tree = SpecialPagesTests.Find<TreeView>(view);
                tree.SelectedNode = tree.Nodes[1];
                // 1500 is above the allowed range. The earlier test shows it stays in the field,
                // marked invalid.
                SpecialPagesTests.Find<TextBox>(findTag(SpecialPagesTests.Find<genericPage>(view), "Damping")).Text = "1500";

                ((Button)view.Controls.Find("cmdApply", true)[0]).PerformClick();
                InstanceVariable stored = InstanceVariables.DeSerialize(dtm.CallbackMessageString("GetOfflineData", "")).GetVariable("Damping");
                // The value out of range is not written: Damping keeps the 0 of the new data set,
                // and no save request reaches the frame.
                Assert.Equal(0f, stored.ValueFloat);
                Assert.DoesNotContain("frame <- SaveRequest", log.ToString());
            }
            finally
            {
                form.Close();
                dtm.PrepareToRelease();
            }
        }

        [Fact]
        public void EachFdtControlOpensForItsFunctionId()
        {
            StringWriter log = new StringWriter();
            DtmMainProxy dtm = Program.Start(new Frame(log, Path.GetTempPath()), log);
            // Function ids mapped to the screen type that each id must open; ids 1 and 12 both
            // open MainView.
            var screens = new System.Collections.Generic.Dictionary<int, System.Type>
            {
                { 1, typeof(MainView) }, { 12, typeof(MainView) }, { 15, typeof(FdtControlMainOperation) },
                { 18, typeof(VvoPassword) }, { 20, typeof(ServiceLogin) }, { 31, typeof(BlePin) },
                { 32, typeof(AddNote) }, { 33, typeof(PasswordLogin) }, { 35, typeof(PasswordPsk) },
                { 34, typeof(FdtControlFirmwareUpdateApl) }
            };
            // The password login opens on the comm server's request, which leaves its data with the DTM.
            dtm.CallbackMessageString("SetPasswordInputboxData", "<PasswordInputBox state=\"openWindow\" headline=\"Login\" value=\"\" />");
            try
            {
                foreach (var screen in screens)
                {
                    // A fresh control and form for every id, released before the next one.
                    GenericControl control = new GenericControl();
                    using (Form form = new Form())
                    {
                        form.ClientSize = control.Size;
                        form.Controls.Add(control);
                        form.Show();
                        // Only the functionId attribute is replaced, so the rest of the call stays
                        // the same.
                        string call = Program.FunctionCall.Replace("functionId=\"1\"", "functionId=\"" + screen.Key + "\"");
                        // The messages name the function id, so a failure shows which screen
                        // broke.
                        Assert.True(control.Init("FdtFrame_invoke_" + screen.Key, call, dtm), "function " + screen.Key);
                        Assert.IsType(screen.Value, control.Controls["child"]);
                        Assert.True(control.PrepareToRelease(), "release " + screen.Key);
                    }
                }
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        [Fact]
        public void DocumentationCommandWritesTheDeviceReportPdf()
        {
            // The start options supply ServiceRecordPath, where the documentation PDF is looked
            // for.
            DtmStartOptions options = new DtmStartOptions();
            options.Read("", "ZALVAREN");
            // One second back, so a file written within the same second as the start still counts
            // as new.
            System.DateTime start = System.DateTime.Now.AddSeconds(-1);
            StringWriter log = new StringWriter();
            DtmMainProxy dtm;
            Form form;
            MainView view = open(log, out dtm, out form);
            try
            {
                MenuItem command = (MenuItem)typeof(MainView).GetField("menuItemPrintParam", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
                // Where no PDF viewer can show the report, a message says so; it is answered.
                Timer answer = AssistantTests.AnswerMessages(new System.Collections.Generic.List<string>());
                command.PerformClick();
                answer.Stop();

                // Picks the newest matching PDF written since the test started; earlier reports in
                // the folder are ignored.
                FileInfo pdf = new DirectoryInfo(options.ServiceRecordPath).GetFiles("0_Documentation_*.pdf")
                    .Where(f => f.LastWriteTime >= start).OrderBy(f => f.LastWriteTime).LastOrDefault();
                Assert.NotNull(pdf);
                // A PDF file begins with the four characters "%PDF".
                Assert.Equal("%PDF", File.ReadAllText(pdf.FullName).Substring(0, 4));
                // pdftotext with "-" writes the text to standard output; the tool must be
                // installed for this step.
                var text = new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + pdf.FullName + "\" -") { UseShellExecute = false, RedirectStandardOutput = true };
                using (var process = System.Diagnostics.Process.Start(text))
                    Assert.Contains("Basic setup", process.StandardOutput.ReadToEnd());
                pdf.Delete();
            }
            finally
            {
                form.Close();
                dtm.PrepareToRelease();
            }
        }
            /// <summary>
            /// Reads a private field of the view's runtime type. If no field has that name,
            /// GetField returns null and the call throws.
            /// </summary>
            private static MenuItem menu(Control view, string name)
        {
            return (MenuItem)view.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
        }

        [Fact]
        public void PrintMenuOffersNoSilPrintOrTestsOnTheExampleDevice()
        {
            StringWriter log = new StringWriter();
            DtmMainProxy dtm;
            Form form;
            MainView view = open(log, out dtm, out form);
            try
            {
                ContextMenu print = (ContextMenu)typeof(MainView).GetField("contextMenuPrint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
                // OnPopup is invoked by reflection so the menu sets its items' visibility as it
                // would when opened.
                typeof(ContextMenu).GetMethod("OnPopup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(print, new object[] { System.EventArgs.Empty });
                // the plics functions have neither the SIL documents (P3, P4 setup) nor the tests
                Assert.Equal(new[] { "menuItemPrintParam" }, new[] { "menuItemPrintParam", "menuItemPrintSil", "menuItemPrintSeparator", "menuItemExecuteDeviceTest",
                    "menuItemExecuteProofTest", "menuItemExecuteWhgTest", "menuItemExecuteSilWhgTest" }.Where(n => menu(view, n).Visible).ToArray());
            }
            finally
            {
                form.Close();
                dtm.PrepareToRelease();
            }
        }

        [Fact]
        public void RestoredBackupShowsOnTheOpenPage()
        {
            // A random name under the temp folder, removed in finally.
            string file = Path.Combine(Path.GetTempPath(), "mv" + Path.GetRandomFileName() + ".xml");
            StringWriter log = new StringWriter();
            DtmMainProxy dtm;
            Form form;
            MainView view = open(log, out dtm, out form);
            try
            {
                // The backup is the DTM's current data set with only Damping changed to 7.5.
                InstanceVariables backup = InstanceVariables.DeSerialize(dtm.CallbackMessageString("GetOfflineData", ""));
                backup.GetVariable("Damping").ValueFloat = 7.5f;
                File.WriteAllText(file, backup.Serialize());
                TreeView tree = SpecialPagesTests.Find<TreeView>(view);
                tree.SelectedNode = tree.Nodes[1];
                TextBox damping = SpecialPagesTests.Find<TextBox>(findTag(SpecialPagesTests.Find<genericPage>(view), "Damping"));
                // The page shows the data set's own 0.0 before the import.
                Assert.Equal("0.0", damping.Text);

                // The file dialog that menuImport opens is answered with the backup's path.
                EchoTrendTankTests.AnswerFileDialog(file, -1);
                menu(view, "menuImport").PerformClick();
                // The import updates the page that is already open, without a new selection.
                Assert.Equal("7.5", damping.Text);
            }
            finally
            {
                form.Close();
                dtm.PrepareToRelease();
                File.Delete(file);
            }
        }

        [Fact]
        public void EchoCurvePageOpensAnEchoFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mv" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // As the DTM keeps the curves of a device of this family (EchoManager.InitNew, CommJobEchoP2).
            EchoFileV2 written = EchoTrendTankTests.NewEchoFile(dir, EchoFileBase.EchoCurveP2Ext, EchoFileBase.CurrentFileVersionP2);
            // A radar's echo curve comes as its raw value curve.
            EchoKurveData curve = new EchoKurveData(EchoKurveData.CurveTypes.rohwerte);
            curve.Abtastrate = 0.01;
            curve.AbtastrateGesamt = 0.01;
            curve.BereichseingrenzungEnd = 10;
            // 1000 samples of 20 to 26, from 20 + i % 7, with a plateau of 85 for samples 401 to
            // 449.
            curve.CurveData = Enumerable.Range(0, 1000).Select(i => (short)(i > 400 && i < 450 ? 85 : 20 + i % 7)).ToArray();
            curve.Status = EchoKurveData.CurveStates.valid;
            EchoShot echo = new EchoShot();
            // The OA date value is checked later through DateTime.FromOADate in the date label.
            echo.DateValue = 45000.5;
            echo.Items[(int)EchoShot.EchoShotItems.Rohwertkurve] = new EchoShotItem(EchoShot.EchoShotItems.Rohwertkurve, curve.Serialize());
            echo.Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, "10");
            // LastError is the failure message if the shot cannot be added.
            Assert.True(written.AddShot(echo), written.LastError);
            // The file is closed before the view opens it.
            written.Close();

            StringWriter log = new StringWriter();
            DtmMainProxy dtm;
            Form form;
            MainView view = open(log, out dtm, out form);
            try
            {
                TreeView tree = SpecialPagesTests.Find<TreeView>(view);
                tree.SelectedNode = node(tree, "Echo curve");
                CurveView curveView = SpecialPagesTests.Find<CurveView>(SpecialPagesTests.Find<echoPage>(view));
                EchoTrendTankTests.AnswerFileDialog(Path.Combine(dir, "4711_Echo" + EchoFileBase.EchoCurveP2Ext), -1);
                menu(curveView, "miFileOpen").PerformClick();
                // The view keeps the full path of the file it opened.
                Assert.Equal(Path.Combine(dir, "4711_Echo" + EchoFileBase.EchoCurveP2Ext), curveView.FileName);
                Assert.Equal(System.DateTime.FromOADate(45000.5).ToString(), curveView.Controls.Find("lblDatum", true)[0].Text);
            }
            finally
            {
                form.Close();
                dtm.PrepareToRelease();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void EchoCurvePageRecordsTheCurveOfTheDevice()
        {
            using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.32.1"), 0))
            using (AssistantTests.View online = new AssistantTests.View(device))
            {
                // online parameterization: the view uploads the device, then reads its curve
                MainView view = online.Main;
                TreeView tree = SpecialPagesTests.Find<TreeView>(view);
                tree.SelectedNode = node(tree, "Echo curve");
                CurveView curveView = SpecialPagesTests.Find<CurveView>(SpecialPagesTests.Find<echoPage>(view));
                // The echo manager is a private field of MainView and is read by reflection to
                // check its state and shots.
                EchoManager manager = (EchoManager)typeof(MainView).GetField("echoManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
                Button record = (Button)curveView.Controls.Find("btRecord2", true)[0];
                AssistantTests.View.Wait(() => record.Enabled);
                record.PerformClick();
                Assert.Equal(EchoManager.States.Recording, manager.State);
                // the curve of the upload and, recording, the next one
                AssistantTests.View.Wait(() => manager.GetNumberOfShots() >= 2, 1000);
                ((Button)curveView.Controls.Find("btStop2", true)[0]).PerformClick();
                Assert.Equal(EchoManager.States.Idle, manager.State);
                Assert.True(manager.GetNumberOfShots() >= 2, manager.LastError);
                Assert.NotEqual("", curveView.Controls.Find("lblDatum", true)[0].Text);
                // a second online DTM of the same device starts its own echo file; the recorded shots stay and are shown
                using (new AssistantTests.View(device))
                    foreach (string step in new[] { "btFirst", "btLast" })
                    {
                        ((Button)curveView.Controls.Find(step, true)[0]).PerformClick();
                        // btFirst moves to shot 0 and btLast to the last shot.
                        Assert.Equal(step == "btFirst" ? 0 : manager.GetNumberOfShots() - 1, manager.CurrentIndex);
                        // The shown shot is read from the view's private field "es", and its raw
                        // curve is deserialised for comparison.
                        EchoKurveData raw = new EchoKurveData(AssistantTests.field<EchoShot>(curveView, "es").Items[(int)EchoShot.EchoShotItems.Rohwertkurve].SerializedData, 1);
                        // Each shown shot's raw curve equals the device's echo-curve bytes,
                        // widened to short.
                        Assert.Equal(device.EchoCurve.Select(b => (short)b).ToArray(), raw.CurveData);
                    }
            }
        }

        [Fact]
        public void DeviceTrendPageOpensATrendFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mv" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            DeviceTrendV1 file = new DeviceTrendV1();
            Assert.True(file.OpenFile(dir + Path.DirectorySeparatorChar, "4711_trend"));
            TrendSensorInfo sensor = new TrendSensorInfo();
            sensor.Tag = "Tank 7";
            DeviceTrendInfo info = new DeviceTrendInfo();
            info.TrendAktAnzahl = 4;
            info.TrendMerkmalRaster = 1200;
            info.TrendStartTime = new System.DateTime(2026, 3, 5, 12, 0, 0).ToOADate();
            // Four points at 0, 1200, 2400 and 3600, one TrendMerkmalRaster step of 1200 apart,
            // with levels 8, 6, 5 and 2 and one status string per point.
            Assert.True(file.SetValue(new[] { 0, 1200, 2400, 3600 }, new float[,] { { 8f, 6f, 5f, 2f } }, new[] { "10000000", "10000000", "10000000", "10000000" }, info, sensor));

            StringWriter log = new StringWriter();
            DtmMainProxy dtm;
            Form form;
            MainView view = open(log, out dtm, out form);
            try
            {
                TreeView tree = SpecialPagesTests.Find<TreeView>(view);
                tree.SelectedNode = node(tree, "Device trend");
                TrendView trendView = SpecialPagesTests.Find<TrendView>(SpecialPagesTests.Find<TrendPage>(view));
                // The path the file dialog answers with: the name given to OpenFile plus the
                // device-trend extension.
                string path = Path.Combine(dir, "4711_trend" + TrendFileBase.DeviceTrendExt);
                EchoTrendTankTests.AnswerFileDialog(path, -1);
                menu(trendView, "miFileLoad").PerformClick();
                Assert.Equal(path, trendView.Filename);
                // The label shows only the file name; Filename keeps the full path.
                Assert.Equal("4711_trend" + TrendFileBase.DeviceTrendExt, trendView.Controls.Find("lblFile", true)[0].Text);
            }
            finally
            {
                form.Close();
                dtm.PrepareToRelease();
                Directory.Delete(dir, true);
            }
        }
    }
}
