/*
 * Final assistant page that lists a summary in a rich text box and can prefill a cyclic
 * communication setting. The base class calls initPage, which reads texts from arg.Dictionary,
 * fills the labels, and appends sections to rtBox1. It then redraws the box once at the end.
 */
#region Using

using System.ComponentModel;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using C1.Win.C1FlexGrid;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Uses panelPicture, panelEdit and panelHeader from AssistentPageBase and fills them with its
    /// own controls.
    /// </summary>
    public class SetupAssFinal : AssistentPageBase
    {

        private System.Windows.Forms.Label labelInfo;
        private ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox rtBox1;
        private System.Windows.Forms.Label labelInfo2;
        private System.ComponentModel.Container components = null;
        public SetupAssFinal()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            labelInfo = new System.Windows.Forms.Label();
            rtBox1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox();
            labelInfo2 = new System.Windows.Forms.Label();
            panelPicture.SuspendLayout();
            panelEdit.SuspendLayout();
            panelHeader.SuspendLayout();
            SuspendLayout();
            // 
            // panelPicture
            // 
            panelPicture.Controls.Add(labelInfo2);
            panelPicture.Controls.Add(labelInfo);
            panelPicture.Name = "panelPicture";
            panelPicture.Size = new System.Drawing.Size(592, 58);
            // 
            // panelEdit
            // 
            panelEdit.BackColor = System.Drawing.Color.White;
            panelEdit.Controls.Add(rtBox1);
            panelEdit.Location = new System.Drawing.Point(0, 90);
            panelEdit.Name = "panelEdit";
            panelEdit.Size = new System.Drawing.Size(592, 294);
            // 
            // panelHeader
            // 
            panelHeader.Name = "panelHeader";
            // 
            // labelHeader
            // 
            labelHeader.Name = "labelHeader";
            // 
            // labelInfo
            // 
            labelInfo.Location = new System.Drawing.Point(12, 12);
            labelInfo.Name = "labelInfo";
            labelInfo.Size = new System.Drawing.Size(564, 18);
            labelInfo.TabIndex = 0;
            labelInfo.Text = "Der Assistent ...";
            // 
            // rtBox1
            // 
            rtBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            rtBox1.Location = new System.Drawing.Point(12, 12);
            rtBox1.Name = "rtBox1";
            rtBox1.Size = new System.Drawing.Size(576, 278);
            rtBox1.TabIndex = 2;
            // 
            // labelInfo2
            // 
            labelInfo2.Location = new System.Drawing.Point(12, 36);
            labelInfo2.Name = "labelInfo2";
            labelInfo2.Size = new System.Drawing.Size(564, 18);
            labelInfo2.TabIndex = 1;
            labelInfo2.Text = "Mit \"Fertig stellen\" wird die Aufzeichnung im Gerät gestartet.";
            // 
            // DeviceTrendPageFinal
            // 
            Name = "DeviceTrendPageFinal";
            panelPicture.ResumeLayout(false);
            panelEdit.ResumeLayout(false);
            panelHeader.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Always accepts, so this page never blocks the assistant from finishing.
        /// </summary>
        public override bool ValidatePage()
        {
            return true;
        }

        protected override bool initPage()
        {
            string nl = "\n";

            ProTracFunctions refFunc = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            panelPicture.Height = 50;
            labelInfo.Text = arg.Dictionary.Text("userA_sId_303") + ":";
            labelInfo2.Text = arg.Dictionary.Text("userB_sId_488");
            // The hint about starting recording is shown only when the device can be reached.
            labelInfo2.Visible = arg.Context.CommunicationPossible;
            // Add returns the new section, so l is reused to set Bold on the text just added.
            RtSection l = rtBox1.Add(nl, "");

            if (refFunc.AdjustmentLinearizationVisible(arg))
            {
                // Abgleich Volumen/Masserute
                l = rtBox1.Add(nl + nl + nl, "600;4000");

                l = rtBox1.Add(arg.Dictionary.Text("userB_sId_100") + nl, "600;4000");
                l.Bold = true;
                // ApplicationTypeSel values 5 or 10 pick one text; any other value picks between
                // two texts by whether vapor compensation is visible.
                if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 5 || arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 10)
                    l = rtBox1.Add(arg.Dictionary.Text("userA_sId_766"), "600;4000");
                else
                    if (refFunc.InpVaporCompVisible(arg))
                        l = rtBox1.Add(arg.Dictionary.Text("userA_sId_110901_102049"), "600;4000");
                    else
                        l = rtBox1.Add(arg.Dictionary.Text("userA_sId_464"), "600;4000");
                l.Bold = true;
            }
            // set CyclicCommMaster in case of version 'J' (list of slaves)
            ProTracFunctions functions = new ProTracFunctions();
            if (functions.IsCompatibleVersion("J", arg.Variables))
            {
                // A value of 0 means the list is not set manually, so it is rebuilt and marked as
                // an offline change; a manual list is kept.
                if (arg.Variables.GetVariable("CyclicCommManually").ValueInt == 0)
                {
                    arg.Variables.GetVariable("CyclicCommMaster").ValueStr = functions.GetFunctionMasterSlaveList(arg, true);
                    arg.Variables.GetVariable("CyclicCommMaster").SetOfflineChanged();
                }
            }
            // Redraw the box after every section has been added.
            rtBox1.RefreshText();
            return true;
        }
    }
}
