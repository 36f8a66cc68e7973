/*
 * Hosts a screen control inside a UserControl. Init stores the invoke id, the function call XML
 * and the DTM, then sends an "init" message through the callback object, whose event handler runs
 * InitInvoke with those stored values. InitInvoke reads the function id from the XML, has
 * FdtControlFactory create a matching child control, docks it to fill this control and forwards
 * Init to it. PrepareToRelease takes the same route with a "release" message and forwards to the
 * child. Replies cross the callback as the strings "1" and "0".
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;
using MelravexVbCallback;
using VVO.EddDtmSuite.Runtime;
using Jigfdt.Fdt100;

namespace DnControl
{
    /// <summary>
    /// Zusammenfassung für GenericControl.
    /// </summary>
    [GuidAttribute("F0CAE467-AE43-4a3e-B6DA-0C62E38E20B3")]//don't change
    public partial class GenericControl : UserControl,IDtmActiveXControl
    {
        /// <summary>
        /// The screen created in InitInvoke; it is null until then and is disposed together with
        /// this control.
        /// </summary>
        private System.Windows.Forms.Control child = null;

        /// <summary>
        /// notwendige Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public delegate bool InitDelegate(string invokeId, string functionCall, IDtm dtm);
        public delegate bool PrepareToReleaseDelegate();
        public InitDelegate initDelegate = null;
        public PrepareToReleaseDelegate prepareToReleaseDelegate = null;

        private string invokeId = null;
        private string functionCall = null;
        private IDtm dtm = null;

        /// <summary>
        /// Created in the constructor; its event is how Init and PrepareToRelease reach InitInvoke
        /// and PrepareToReleaseInvoke.
        /// </summary>
        private VbGuiCallbackObjectClass vbCallback;

        /// <summary>
        /// The callback object hands the init and release messages back to this control, so the
        /// screen is built and released on the control's side.
        /// </summary>
        public GenericControl()
        {
            InitializeComponent();
            vbCallback = new VbGuiCallbackObjectClass();
            vbCallback.CallbackEvent += new CallbackEventHandler(vbCallback_CallbackEvent);
        }

        protected override void Dispose( bool disposing )
        {
            Debug.WriteLine("Dispose "+disposing.ToString(),"GenericControl");
            if (disposing)
            {
                Debug.WriteLine("Dispose","GenericControl");
                if( child != null )
                    child.Dispose();
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent()
        {
            this.Name = "GenericControl";
            this.Size = new System.Drawing.Size(822, 630);
        }
        #endregion

#region IDtmActiveXControl
        public bool Init(string invokeId, string functionCall, IDtm dtm)
        {
            Debug.WriteLine("+Init","GenericControl");
            // The callback handler reads these fields rather than parameters, so they must be set
            // before the callback message is sent.
            this.invokeId = invokeId;
            this.functionCall = functionCall;
            this.dtm = dtm;
            Debug.WriteLine("+Init callback","GenericControl");
            // Only the reply "1" counts as success; any other string gives false.
            bool result = vbCallback.IDtmGui_CallbackMessageString("init", "") == "1";
            Debug.WriteLine("-Init callback", "GenericControl");
            return result;
        }
        public bool PrepareToRelease()
        {
            bool result = vbCallback.IDtmGui_CallbackMessageString("release", "") == "1";
            return result;
        }
        private void vbCallback_CallbackEvent(string messageType, string messageData, ref string result)
        {
            bool res = false;
            Debug.WriteLine("+vbCallback_CallbackEvent", "GenericControl");
            if (messageType == "init")
                res = InitInvoke(invokeId, functionCall, dtm);
            if (messageType == "release")
                res = PrepareToReleaseInvoke();
            Debug.WriteLine("-vbCallback_CallbackEvent", "GenericControl");
            // An unknown message type leaves res false, so the reply becomes "0".
            result = res ? "1" : "0";
        }
#endregion
        public bool InitInvoke(string invokeId, string functionCall, IDtm dtm)
        {
            Debug.WriteLine("+Init", "GenericControl");
            string progId;
            bool res = false;
            this.BackColor = System.Drawing.SystemColors.Control;
            IDtmCore dtmCore = null;

            try
            {
                Debug.Write("FdtControlBase", "FdtControlBase.Init() - dtmCore.GetDtmBo() ");
                // A DTM that doesn't implement IDtmCore throws here and the method returns false;
                // a null dtm passes the cast and is stopped by the null check below.
                dtmCore = (IDtmCore)dtm;
            }
            catch (System.Exception ex) {
                Debug.Write("FdtControlBase", "FdtControlBase.Init() - dtmCore.GetDtmBo() Error: " + ex.Message);
                return false;
            }

            if (dtmCore == null)
            {
                Debug.Write("FdtControlBase", "FdtControlBase.Init() - dtmCore == null ");
                return false;
            }
            progId = dtmCore.SendPrivateMessage("GetProgId", "");

            FdtXmlDocument xmlDocFunctionCall = new FdtXmlDocument(functionCall);
            FdtXmlElement xmlElementFdtFunctionCall = xmlDocFunctionCall.SelectSingleElement("x:FDT/x:FDTFunctionCall");
            // Stays 1 when the element or attribute is missing or not an integer, because the
            // parse failure is only logged.
            int functionId = 1;
            try
            {
                functionId = System.Int32.Parse(xmlElementFdtFunctionCall.GetAttribute("func:functionId"));// enums are int
            }
            catch (Exception e)
            {
                Debug.Write("Error reading FDTFunctionCall "+e.ToString());
            }


            try
            {
            // Any exception while creating or initializing the child is only logged and leaves res
            // false.
            child = FdtControlFactory.CreateFdtControl(functionId);
            this.Controls.Add(child);
            child.Visible = true;
            child.Name = "child";
            child.Dock = System.Windows.Forms.DockStyle.Fill;

            // If the child doesn't implement IDtmActiveXControl, the as-cast yields null and the
            // Init call throws, which the catch below handles.
            IDtmActiveXControl iDtmActiveXControl = child as IDtmActiveXControl;
            res = iDtmActiveXControl.Init(invokeId, functionCall, dtm);
            // Subscribed after the child's Init, so caption changes made during Init are not
            // copied to this control.
            child.TextChanged += new EventHandler(this.child_TextChanged);
            }
            catch(Exception e)
            {
                Debug.Write("Error:"+e.Message);
            }
            Debug.WriteLine("-Init", "GenericControl");
            return res;
        }
        /// <summary>
        /// The screen's caption becomes the caption of this control.
        /// </summary>
        private void child_TextChanged(object sender, EventArgs e)
        {
            this.Text = child.Text;
        }

        public bool PrepareToReleaseInvoke()
        {
            Debug.WriteLine("PrepareToRelease", "GenericControl");

            // Needs the child created by InitInvoke; if child is null, the cast gives null and the
            // call throws.
            IDtmActiveXControl iDtmActiveXControl = child as IDtmActiveXControl;
            bool res = iDtmActiveXControl.PrepareToRelease();
            return res;
        }
    }
}
