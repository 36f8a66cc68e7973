/*
 * Plugs the project wizard into the PACTware host as an add-in. The base class drives the
 * lifecycle and calls the overrides here. Initialization cleans old logs, caches the host kernel
 * and, when the licence check passes, writes the PROFIBUS unlock value; unloading writes the lock
 * value and drops the kernel. The single menu entry carries the LOAD token while no window id is
 * stored and the UNLOAD token otherwise. GetUserInterfaceControlName maps LOAD to the wizard
 * dialog, and OnStartApplication handles UNLOAD by starting to close the stored window.
 * BeginGetMenu and EndGetMenu expose the menu through the Begin/End pattern via AsApm.
 */
using PWID.Interfaces;
using PWID.Classes;
using PWBaseAddin.BaseClasses;
using PWID.Enumerations;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.DtmLib;
using PWDC.Controls;
using PWUtil5;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Timers;
using ZALVAREN.ProjectWizzard.OEM;
using BleCentralCheck;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using static ZALVAREN.ProjectWizzardPW6.BluetoothState;

namespace ZALVAREN.ProjectWizzardPW6
{
    public class Addin : clsPWBaseAddin, IPACTwareAddinKernel, IPACTwareDescriptor
    {
        /// <summary>
        /// Invoked from OnLanguage after the base class has handled a language change; subscribers
        /// can refresh their texts.
        /// </summary>
        public static Action OnLanguageChanged { get; set; }

        #region Field
        private IPACTwareKernel pactwareKernel = null;
        /// <summary>
        /// Id of the open wizard window; empty means none is open, which switches menu entries
        /// between the LOAD and UNLOAD tokens.
        /// </summary>
        private string addinWndId = "";
        public static IPACTwareLog PWBOLog;
        public static IPACTwareErrorHandler PWBOError;
        public static IPACTwareAction PWBOAction;
        private System.Timers.Timer timer;

        /// <summary>
        /// Command tokens that menu items carry back to OnStartApplication and
        /// GetUserInterfaceControlName; they are matched by exact string comparison.
        /// </summary>
        private const string CUIAddinLOAD = "###ProjectWizzardAddinLOAD###";
        private const string CUIAddinUNLOAD = "###ProjectWizzardAddinUNLOAD###";
        #endregion
        #region Constructor
        /// <summary>
        /// Registers with a fixed add-in GUID as a project-assistant add-in.
        /// </summary>
        public Addin() : base("{EC523A0D-9D97-4596-ACBE-64F070675346}", PACTwareEnumAddinTyp.PROJECTASSISTENT)
        {
        }
        #endregion
        #region Property
        internal IPACTwareKernel PWBO
        {
            get { return pactwareKernel; }
        }
        /// <summary>
        /// Write-only; each assignment tells the host the FILE menu changed, so the host can fetch
        /// entries that reflect the new window state.
        /// </summary>
        internal string AddinWndId
        {
            set
            {
                addinWndId = value;
                base.OnMenuChangedEvent(PACTwareEnumMenuTyp.FILE, null);
            }
        }
        #endregion

        /// <summary>
        /// Order matters: old logs are removed before the first message is written, and the licence
        /// check runs before base initialization, whose result is returned.
        /// </summary>
        protected override bool InitializeObject()
        {
            AppLogger.CleanLogFilesOlderThan10Days();
            AppLogger.SetMessage("Addin.InitializeObject()");

            bool returnValue = false;

            pactwareKernel = UIKernel.PACTwareKernel;

            // Only a valid licence writes the unlock value; an invalid one leaves the registry
            // entry unchanged.
            LicenceCheckResult result = Licence.CheckLicence("ZALVAREN");

            //Activate profibuspaths and plugins
            if (result.IsValid)
                clsLicenseSofting.UnlockProfibusDtm();

            returnValue = base.InitializeObject();

            return returnValue;
        }

        protected override bool UnloadObject()
        {
            // Lock profibus paths and plugins
            clsLicenseSofting.LockProfibusDtm(); 

            bool returnValue = base.UnloadObject();

            pactwareKernel = null;

            // The base result is overwritten, so unloading always reports success.
            returnValue = true;

            return returnValue;
        }
        /// <summary>
        /// Only the UNLOAD token under USERINTERFACE does anything; every other type or token
        /// returns an empty string.
        /// </summary>
        protected override string OnStartApplication(PACTwareEnumUserinterfaceType typ, string typinfo)
        {
            string returnValue = "";
            switch (typ)
            {
                case PACTwareEnumUserinterfaceType.USERINTERFACE:
                    switch (typinfo)
                    {
                        case CUIAddinUNLOAD:    // Addin visible -> "Dialog ausblenden"
                            if (addinWndId != "")
                            {
                                IPACTwareWindow clsWindow = UIKernel.GetWindow(addinWndId);
                                if (clsWindow != null)
                                {
                                    // Only starts closing the window; addinWndId is not cleared
                                    // here.
                                    clsWindow.BeginUnload(clsGuid.GetGuid(false), null, null);
                                }
                            }
                            break;
                    }
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Adds the single VIEW entry. Unlike BeginGetMenu, the first item argument here depends on
        /// whether a window id is set.
        /// </summary>
        protected override void SetMenu(List<PACTwareMenuItem> menu, PACTwareEnumMenuTyp typ, IPACTwareProjectNode node)
        {
            switch (typ)
            {
                case PACTwareEnumMenuTyp.VIEW:

                    menu.Add(new PACTwareMenuItem(
                        addinWndId == "",
                        DtmTexte.Text("TextEditor_sId_180327_144602"),
                        addinWndId != "",
                        true,
                        null,null,
                        PACTwareEnumUserinterfaceType.USERINTERFACE, 
                        addinWndId != "" ? CUIAddinUNLOAD : CUIAddinLOAD));
 
                    break;
            }
        }

        #region Language
        protected override void OnLanguage()
        {
            AppLogger.SetMessage("Addin.OnLanguage()");

            // The base handler runs before subscribers are notified.
            base.OnLanguage();

            OnLanguageChanged?.Invoke();
        }

        #endregion

        #region User Interface
        /// <summary>
        /// LOAD maps to the wizard control shown as a modal dialog and ABOUT maps to the about
        /// control shown modally; any other request gets null.
        /// </summary>
        protected override PACTwareUserInterfaceInformation GetUserInterfaceControlName(PACTwareEnumUserinterfaceType typ, string typinfo)
        {
            PACTwareUserInterfaceInformation clsReturn = null;
            switch (typ)
            {
                case PACTwareEnumUserinterfaceType.USERINTERFACE:
                    switch (typinfo)
                    {
                        case CUIAddinLOAD:

                            clsReturn = new PACTwareUserInterfaceInformation("ZALVAREN.ProjectWizzardPW6.ctrlUiWpFWizzard",
                                                                             PACTwareEnumWindowDisplayTyp.MODALDIALOG);
                            break;
                    }
                    break;
                case PACTwareEnumUserinterfaceType.ABOUT:
                    clsReturn = new PACTwareUserInterfaceInformation("ZALVAREN.ProjectWizzardPW6.ctrlUiWpFAbout",
                                                                      PACTwareEnumWindowDisplayTyp.MODAL);
                    break;
            }
            return clsReturn;
        }
        #endregion

        #region IPACTwareDescriptor Member

        /// <summary>
        /// Builds the menu on a thread-pool task. FILE and PROJECTMENUSTRIP get the same single
        /// entry; every other menu type gets an empty list. DtmTexte.Text runs on that worker
        /// thread and may trigger the first dictionary load there.
        /// </summary>
        public IAsyncResult BeginGetMenu(PACTwareEnumMenuTyp typ,  IPACTwareProjectNode node, AsyncCallback callback, object state)
        {

            Task<ReadOnlyCollection<PACTwareMenuItem>> t = new Task<ReadOnlyCollection<PACTwareMenuItem>>
                                    (() =>
            {             

                List<PACTwareMenuItem> l = new List<PACTwareMenuItem>();

                switch (typ)
                {
                    case PACTwareEnumMenuTyp.FILE:
                    case PACTwareEnumMenuTyp.PROJECTMENUSTRIP:
                        PACTwareMenuItem m1 = new PACTwareMenuItem(
                            true,
                            DtmTexte.Text("TextEditor_sId_180327_144602"),
                            addinWndId != "",
                            true,
                            null, null,
                            PACTwareEnumUserinterfaceType.USERINTERFACE, 
                            addinWndId != "" ? CUIAddinUNLOAD : CUIAddinLOAD);

                        l.Add(m1);
                        break;
                }


                return new ReadOnlyCollection<PACTwareMenuItem>(l);
            }
                                    );

            t.Start();

            // The caller receives the AsApm proxy task, and that same object is passed to the
            // callback.
            return t.AsApm(callback, state);
        }

        public ReadOnlyCollection<PACTwareMenuItem> EndGetMenu(IAsyncResult asyncResult)
        {
            // The cast works because AsApm returns a Task of the same type. Result blocks until
            // the task completes and rethrows faults wrapped in an AggregateException.
            Task<ReadOnlyCollection<PACTwareMenuItem>> t = asyncResult as Task<ReadOnlyCollection<PACTwareMenuItem>>;
            return t.Result;
        }
        #endregion
    }
}
