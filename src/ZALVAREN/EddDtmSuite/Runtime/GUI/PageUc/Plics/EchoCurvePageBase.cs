/*
 * Builds a curve view inside a page and routes every query and command the view raises to
 * whichever echo manager is currently attached, answering with neutral defaults while none is. The
 * view is created and wired once in AddInitialisation. InitializeEchoData then swaps managers: it
 * unsubscribes from the old one and subscribes to the new one, then pushes its sensor info, file
 * name, shot, state and stored viewer settings into the view. After that, manager events push new
 * shots and states. The subclasses choose the view mode, and two add wiring of their own.
 */
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
    /// A page showing the curves of an echo manager in a curve view (CurveViewP3 for P3
    /// devices, else CurveView). The view asks the manager for its shots through its events; the
    /// host hands the manager over with InitializeEchoData.
    /// </summary>
    public abstract class EchoCurvePageBase : SpecialPage
    {
        /// <summary>
        /// Null until AddInitialisation runs, so members that can be called earlier check it.
        /// </summary>
        protected ICurveViewBase curve;
        /// <summary>
        /// The handlers wired in AddInitialisation read this field at call time, so replacing it
        /// redirects the view without rewiring.
        /// </summary>
        protected EchoManager manager;

        /// <summary>The mode the curve view is shown in.</summary>
        protected abstract CurveViewEvents.CurveViewMode ViewMode { get; }

        /// <summary>Upload progress in percent, shown by the curve view.</summary>
        public int Progress
        {
            set
            {
                // Progress set before the view exists is dropped.
                if (curve != null)
                    curve.Progress = value;
            }
        }

        protected override bool AddInitialisation()
        {
            // A platform equal to P3 picks CurveViewP3, and any other value picks CurveView; both
            // must implement ICurveViewBase or the cast below throws.
            UserControl view = context.Plattform == "P3" ? new CurveViewP3() : new CurveView();
            curve = (ICurveViewBase)view;
            view.Dock = DockStyle.Fill;
            Controls.Add(view);
            curve.Dictionary = dictionary;
            curve.Context = context;
            curve.BarColor = viewSettings.ProgressBarColor;
            curve.helpProvider = hp;
            // Each handler tests manager first, so the view can query before one is attached:
            // booleans fall back to false, the count to 0, the index to -1, strings to empty and
            // objects to null.
            curve.FirstShot += () => manager != null && manager.FirstShot();
            curve.PreviousShot += () => manager != null && manager.PreviousShot();
            curve.NextShot += () => manager != null && manager.NextShot();
            curve.LastShot += () => manager != null && manager.LastShot();
            curve.SetCurrentIndex += i => { if (manager != null) manager.CurrentIndex = i; };
            curve.GetCurrentIndex += () => manager != null ? manager.CurrentIndex : -1;
            curve.GetNumberOfShots += () => manager != null ? manager.GetNumberOfShots() : 0;
            curve.StartRecord += () => { if (manager != null) manager.StartRecord(); };
            curve.StopRecord += () => { if (manager != null) manager.StopRecord(); };
            curve.GetSensorInfo += () => manager != null ? manager.GetSensorInfo() : null;
            curve.GetCurrentShot += () => manager != null ? manager.GetShot() : null;
            curve.GetState += () => manager != null ? manager.State : EchoManager.States.Disabled;
            // The service record state is always None, whatever the manager holds.
            curve.GetServiceRecordState += () => EchoManager.ServiceRecordStates.None;
            curve.GetShotIsFromFile += () => manager != null && manager.ShotLoadedFromFile;
            curve.GetMode += () => manager != null ? manager.Mode : EchoManager.Modes.Default;
            curve.GetFileName += () => manager != null ? manager.GetFileName() : "";
            curve.OpenFile += () => manager != null ? manager.OpenFile() : "";
            curve.SaveFile += () => manager != null ? manager.SaveFile() : "";
            curve.SetSettingsToManager += vs => { if (manager != null) manager.SettingsOfViewer = vs; };
            curve.GetViewerSettings += () => manager != null ? manager.SettingsOfViewer : null;
            // Without file info the comment reads as empty, and a comment that is set is dropped.
            curve.GetComment += () => manager != null && manager.GetFileInfo() != null ? manager.GetFileInfo().Comment : "";
            curve.SetComment += c => { if (manager != null && manager.GetFileInfo() != null) manager.GetFileInfo().Comment = c; };
            // Runs only after all handlers are attached, so any event it raises already reaches
            // this page.
            curve.AddInit();
            curve.Mode(ViewMode);
            curve.SetLocalizedText();
            return true;
        }

        /// <summary>
        /// Connects the page to its manager: its shots and states are shown from now on. A null
        /// manager leaves the view as it is.
        /// </summary>
        public void InitializeEchoData(EchoManager manager)
        {
            // The old manager is unsubscribed first, so it stops pushing shots here; passing the
            // same manager again leaves it subscribed once, not twice.
            disconnect();
            this.manager = manager;
            // A null manager still clears the field, so the view's handlers fall back to their
            // defaults from now on.
            if (manager == null || curve == null)
                return;
            manager.NewEchoData += manager_NewEchoData;
            manager.StateChanged += manager_StateChanged;
            curve.SetSensorInfo(manager.GetSensorInfo(), true);
            curve.FileName = manager.GetFileName();
            curve.BNewFile = true;
            curve.SetEchoShot(manager.GetShot());
            // Calls the handler directly, so the current state shows at once instead of waiting
            // for the next StateChanged event.
            manager_StateChanged(manager, manager.State);
            // Settings the view once handed over through SetSettingsToManager are restored last,
            // after the shot has been set.
            if (manager.SettingsOfViewer != null)
                curve.RestoreSettings(manager.SettingsOfViewer);
        }

        private void manager_NewEchoData(object sender, EchoShot newShot)
        {
            // No null check is needed: this is only subscribed once the view exists.
            curve.SetEchoShot(newShot);
        }

        private void manager_StateChanged(object sender, EchoManager.States state)
        {
            // Reads ShotLoadedFromFile from the field, not from sender.
            curve.NewState(state, EchoManager.ServiceRecordStates.None, manager.ShotLoadedFromFile);
        }

        private void disconnect()
        {
            if (manager == null)
                return;
            manager.NewEchoData -= manager_NewEchoData;
            manager.StateChanged -= manager_StateChanged;
            // Before detaching, the view saves its settings together with the old manager's file
            // comment, or an empty string.
            if (curve != null)
                curve.SaveSettings(manager.GetFileInfo() != null ? manager.GetFileInfo().Comment : "");
        }

        public override void OnLanguageChanged(Text.TextProvider dictionary)
        {
            base.OnLanguageChanged(dictionary);
            if (curve != null)
            {
                curve.Dictionary = dictionary;
                curve.SetLocalizedText();
            }
        }

        public override void Release()
        {
            // Runs before manager is cleared and the view released, because it needs both to
            // unsubscribe and save settings.
            disconnect();
            manager = null;
            if (curve != null)
                curve.Release();
            base.Release();
        }
    }

    /// <summary>The live echo curves of the connected device.</summary>
    public class echoPage : EchoCurvePageBase
    {
        protected override CurveViewEvents.CurveViewMode ViewMode
        {
            get { return CurveViewEvents.CurveViewMode.DTM; }
        }
    }

    /// <summary>The curves stored in the device; they are loaded on request.</summary>
    public class EchoCurveStoragePageP3 : EchoCurvePageBase
    {
        protected override CurveViewEvents.CurveViewMode ViewMode
        {
            get { return CurveViewEvents.CurveViewMode.DTM_Storage; }
        }

        protected override bool AddInitialisation()
        {
            if (!base.AddInitialisation())
                return false;
            // This runs a device action rather than a manager call, and the handler returns the
            // result of DoActions to the view.
            curve.GetSavedCurvesFromDevice += () => DoActions("EchoCurveStorage", "<EchoCurveStorage selection=\"LoadStoredCurve\"/>");
            // True only when the manager holds shots and the current shot was not opened from a
            // file.
            curve.GetIsEchocurveLoadedFromDevice += () => manager != null && !manager.ShotLoadedFromFile && manager.GetNumberOfShots() > 0;
            return true;
        }
    }

    /// <summary>The comparison curve (the curve of the setup) kept in the device data.</summary>
    public class ComparisonCurvePageP3 : EchoCurvePageBase
    {
        protected override CurveViewEvents.CurveViewMode ViewMode
        {
            get { return CurveViewEvents.CurveViewMode.DTM_Comparison; }
        }

        protected override bool AddInitialisation()
        {
            if (!base.AddInitialisation())
                return false;
            // Shows the stored comparison curve as soon as the view exists.
            NewComparisonCurve();
            return true;
        }

        /// <summary>
        /// Shows the comparison curve of the device data ("date#curve###", its echoes as
        /// "date#echoes##"); without one the view stays empty.
        /// </summary>
        public void NewComparisonCurve()
        {
            // A missing variable gives an empty string, which splits into one element and returns
            // at the check below. For example, "x#abc" gives c[0] "x", parsed with DoubleParse as
            // DateValue, and c[1] "abc" as the curve.
            string[] c = devData.GetVariableOrDefault("ComparisonEchoCurve", "").ValueStr.Split('#');
            if (c.Length < 2 || c[1] == "")
                return;
            EchoShot es = new EchoShot();
            es.DateValue = DtmLibrary.DtmMethodsBase.DoubleParse(c[0]);
            es.Items[(int)EchoShot.EchoShotItems.EchoCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.EchoCurveP3, c[1]);
            // The echoes are optional: a missing or empty second field leaves EchosP3 unset, and
            // only the curve is shown.
            string[] d = devData.GetVariableOrDefault("ComparisonEchoData", "").ValueStr.Split('#');
            if (d.Length > 1 && d[1] != "")
                es.Items[(int)EchoShot.EchoShotItems.EchosP3] = new EchoShotItem(EchoShot.EchoShotItems.EchosP3, d[1]);
            curve.BNewFile = true;
            curve.SetEchoShot(es);
        }
    }
}
