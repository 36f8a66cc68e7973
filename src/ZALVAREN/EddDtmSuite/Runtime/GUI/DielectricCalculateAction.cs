/*
 * A wizard page takes a distance value, sends it to the device as a dcMeasurement communication
 * job, and writes the returned value into the DielectricConstVal variable. initPage sets the
 * input's label, takes its unit from the DeviceUnit variable through a UnitList, disables the
 * input and draws the page picture. The input stays disabled until the first dynamicValues
 * callback arrives. That callback enables it and fills it with the gap between the LevelInterface
 * and Level readings. StartAsynchronousAction builds and sends the request, and CallbackMessage
 * later ends the asynchronous action and either stores the result or shows a message chosen by
 * DcState.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using System.Xml;


using Microsoft.Win32;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;



using System.Collections.Generic;



namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public partial class DielectricCalculateAction : AssistentPageBase
    {
        /// <summary>
        /// Request document rebuilt on every start; its InnerXml text becomes the job's
        /// SpecificData.
        /// </summary>
        private XmlDocument xmlDoc;
        private PictureBox pictureArea;
        /// <summary>
        /// Replaced each time showInfo runs, so every initPage call builds a fresh generator.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
        private sgTextBox sgTextBox1;

        /// <summary>
        /// Starts at 1 and is overwritten by every dynamicValues callback with the clamped distance
        /// computed there.
        /// </summary>
        private double DielectricCalculateDefault = 1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #region constructor/destructor
        public DielectricCalculateAction()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit Dispose call frees the designer container; the base class disposes
            // in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.sgTextBox1 = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgTextBox1);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 152);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            // 
            // sgTextBox1
            // 
            this.sgTextBox1.CurrentUnit = "";
            this.sgTextBox1.CurrentValue = null;
            this.sgTextBox1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size5;
            this.sgTextBox1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Fl;
            this.sgTextBox1.FormatInfo = 0;
            this.sgTextBox1.HelpLink = null;
            this.sgTextBox1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Size1;
            this.sgTextBox1.Label = null;
            this.sgTextBox1.Location = new System.Drawing.Point(32, 24);
            this.sgTextBox1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBox1.MeasValueStatusSymbolInfo = "";
            this.sgTextBox1.Name = "sgTextBox1";
            this.sgTextBox1.Readonly = false;
            this.sgTextBox1.Size = new System.Drawing.Size(504, 24);
            this.sgTextBox1.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
            this.sgTextBox1.TabIndex = 2;
            this.sgTextBox1.ToolTip = null;
            this.sgTextBox1.ToolTipStatus = null;
            this.sgTextBox1.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // pictureArea
            // 
            this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureArea.Location = new System.Drawing.Point(0, 36);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(592, 164);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 4;
            this.pictureArea.TabStop = false;
            // 
            // DielectricCalculateAction
            // 
            this.Name = "DielectricCalculateAction";
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Shows the dielectric calculation picture.
        /// </summary>
        private void showInfo()
        {
            // The generator is looked up by name and is given the Bitmaps folder under the DTM
            // path for its images.
            pictGen = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.GetPictureGenerator("PictureGeneratorDielectricCalcFlexP3");
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            pictureArea.Image = pictGen.GetPicture("");
        }

        protected override Boolean initPage()
        {
            sgTextBox1.Label = arg.Dictionary.Text("jdoe_sId_235");
            // The DeviceUnit integer is an index into the unit table selected by the type data,
            // and the result becomes the text shown as the box's unit.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            String s = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            sgTextBox1.CurrentUnit = s;
            // Disabled so nothing can be entered before live level data arrives; the first
            // dynamicValues callback enables it.
            sgTextBox1.Enabled = false;
            showInfo();
            return true;
        }



        /// <summary>
        /// Sends the entered distance as a DcMeasurement job (dcMeasurement), with DcI2 always "0";
        /// the result comes back through CallbackMessage. It returns false and shows a warning only
        /// when the field is empty.
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            // Any non-empty text is passed to DoubleParse, and the empty case ends in the warning
            // branch below.
            if (sgTextBox1.CurrentValue != "")
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<DcMeasurement/>");

                // The query selects the root element that was just loaded, so the attributes below
                // go onto the request root.
                XmlElement XDcMeasurement = (XmlElement)xmlDoc.SelectSingleNode("DcMeasurement");

                double value = DtmMethodsBase.DoubleParse(sgTextBox1.CurrentValue);

                // The parsed number is written back as text, so the attribute carries the number's
                // own formatting and not the raw entry.
                XDcMeasurement.SetAttribute("DcLevel", value.ToString());
                XDcMeasurement.SetAttribute("DcI2", "0");

                JobRequestData wake = new JobRequestData();
                // BlockingGui holds the interface while the job runs; the page learns the outcome
                // only through CallbackMessage.
                wake.BlockingGui = true;
                wake.SendFdtOnProgress = false;
                wake.SpecificData = xmlDoc.InnerXml;
                wake.JobType = JobTypes.dcMeasurement;
                wake.GuiId = "unknown";
                String returnData = "";
                onStartCommJob(wake, ref returnData);
                // True here only means the job was handed off, and completion is reported later
                // through onAsyncActionFinished.
                return true;
            }
            else
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jdoe_sId_236"));
                return false;
            }
        }



        /// <summary>
        /// Handles two kinds of callback: live level values, which prefill the distance, and the        /// dcMeasurement result, which is either stored or turned into a message. It always returns "1".
        /// </summary>
        public override string CallbackMessage(String messageType, Object messageData)
        {
            if (messageType == "ServiceCallback")
            {
                CommServiceResult csr = messageData as CommServiceResult;
                //Liveview Update
                if (csr.JobType == JobTypes.dynamicValues.ToString())
                {
                    CsrDynValues specX = csr.SpecificData as CsrDynValues;
                    XmlElement xDynValues = specX.GetDynValues();

                    // Missing readings stay at -1, so if both are absent the difference is 0 and
                    // the clamp below gives 1.
                    double levelFromSensor = -1;
                    double levelInterfaceFromSensor = -1;
                    
                    XmlElement xDynValue1 = (XmlElement)xDynValues.SelectSingleNode("DynVal[@name=\"Level\"]");
                    if (xDynValue1 != null)
                    {
                        levelFromSensor = DtmMethodsBase.DoubleParse(xDynValue1.GetAttribute("valueStr"));
                    }

                    xDynValue1 = (XmlElement)xDynValues.SelectSingleNode("DynVal[@name=\"LevelInterface\"]");
                    if (xDynValue1 != null)
                    {
                        levelInterfaceFromSensor = DtmMethodsBase.DoubleParse(xDynValue1.GetAttribute("valueStr"));
                    }

                    // Example: LevelInterface 3.5 and Level 1.2 give 2.3, and if Level is the
                    // larger reading the result is negative and is replaced by 1.
                    double newDistance = levelInterfaceFromSensor - levelFromSensor;
                    if (newDistance <= 0)
                        newDistance = 1;

                    DielectricCalculateDefault = newDistance;
                    // Only the first live update fills the box, and later updates change the
                    // stored default without overwriting what the user typed. For example, 2.3 is
                    // shown as "2.300".
                    if (!sgTextBox1.Enabled)
                    {
                        sgTextBox1.Enabled = true;
                        sgTextBox1.CurrentValue = newDistance.ToString("0.000");
                    }
                }

                // Checked separately from the dynamicValues branch, so a callback is handled by
                // whichever job type it names.
                if (csr.JobType == JobTypes.dcMeasurement.ToString())
                {
                    // An empty result is handled in the else branch and shows the same message as
                    // DcState 4.
                    if (csr.SpecificData.ToString() != "")
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(csr.SpecificData as String);

                        if (csr.Success == 1)
                        {
                            // Both outcomes end the asynchronous action with true before the
                            // result is read or a message is shown.
                            onAsyncActionFinished(true);

                            String s = xmlDoc.DocumentElement.GetAttribute("DcValue");
                            // The DcValue text is stored unchanged and marked as changed offline,
                            // and OnParameterChanged then tells the page host about the new value.
                            arg.Variables.GetVariable("DielectricConstVal").ValueStr = s;
                            arg.Variables.GetVariable("DielectricConstVal").SetOfflineChanged();
                            OnParameterChanged();
                        }
                        else
                        {
                            onAsyncActionFinished(true);

                            String s = xmlDoc.DocumentElement.GetAttribute("DcState");
                            // States 1 and 2 share a message, and any state outside 0 to 4 shows
                            // nothing.
                            switch (s)
                            {
                                case "0": //ok
                                    break;
                                case "1":
                                case "2":
                                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jdoe_sId_236"));
                                    break;
                                case "3":
                                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jdoe_sId_237"));
                                    break;
                                case "4": //error
                                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jdoe_sId_238"));
                                    break;
                            }
                        }
                    }
                    else
                    {
                        onAsyncActionFinished(true);
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jdoe_sId_238"));
                    }
                   
                }
            }
            // The same reply is returned for every message type, whether or not it was handled.
            return "1";
        }
    }
}
