/*
 * Runs the P3 page of the dielectric wizard, which gets a distance and starts the ERCalculate job
 * from it. initPage reads the application mode from the navigator, and both the live-value
 * handling and the request later branch on that mode. While the user has not touched the field,
 * dynamic-value callbacks keep filling it with the device's live distance. StartAsynchronousAction
 * sends the field text as XML. The erCalculate callback stores the returned value on the navigator
 * and ends the async action.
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
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class DielectricCalculateActionP3 : AssistentPageBase
    {
        /// <summary>
        /// Holds the request built in StartAsynchronousAction; the callback parses its reply into a
        /// local variable of the same name, so this field keeps the last request sent.
        /// </summary>
        private XmlDocument xmlDoc;
        private PictureBox pictureArea;
        private sgTextBox sgTextBoxDistSensor;
        /// <summary>
        /// Set in showInfo and used there to draw the page picture.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;

        /// <summary>
        /// This is read from the navigator in initPage, which decides both the field label and the
        /// DynVal used for the live value.
        /// </summary>
        private DielectricCalculateNavigator.ApplicationP3 application;

        /// <summary>
        /// Set by any key press or value change. Once set, live updates stop overwriting the field,
        /// so a value the user typed is kept.
        /// </summary>
        private bool userInputFlag = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #region constructor/destructor
        /// <summary>
        /// Only builds the controls here; the label, unit and picture depend on the navigator's
        /// mode and are set later in initPage.
        /// </summary>
        public DielectricCalculateActionP3()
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
            this.sgTextBoxDistSensor = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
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
            this.panelEdit.Controls.Add(this.sgTextBoxDistSensor);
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
            // sgTextBoxDistSensor
            // 
            this.sgTextBoxDistSensor.CurrentUnit = "";
            this.sgTextBoxDistSensor.CurrentValue = null;
            this.sgTextBoxDistSensor.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size4;
            this.sgTextBoxDistSensor.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Fl1;
            this.sgTextBoxDistSensor.FormatInfo = 3;
            this.sgTextBoxDistSensor.HelpLink = null;
            this.sgTextBoxDistSensor.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Size1;
            this.sgTextBoxDistSensor.Label = "Distanz zur Trennschicht";
            this.sgTextBoxDistSensor.Location = new System.Drawing.Point(8, 24);
            this.sgTextBoxDistSensor.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxDistSensor.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxDistSensor.Name = "sgTextBoxDistSensor";
            this.sgTextBoxDistSensor.Readonly = false;
            this.sgTextBoxDistSensor.Size = new System.Drawing.Size(576, 24);
            this.sgTextBoxDistSensor.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
            this.sgTextBoxDistSensor.TabIndex = 2;
            this.sgTextBoxDistSensor.ToolTip = null;
            this.sgTextBoxDistSensor.ToolTipStatus = null;
            this.sgTextBoxDistSensor.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxDistSensor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.sgTextBoxDistSensor_KeyDown);
            this.sgTextBoxDistSensor.ValueChanged += new System.EventHandler(this.sgTextBoxDistSensor_ValueChanged);
            // 
            // pictureArea
            // 
            this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureArea.Location = new System.Drawing.Point(0, 36);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(592, 164);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 3;
            this.pictureArea.TabStop = false;
            // 
            // DielectricCalculateActionP3
            // 
            this.Name = "DielectricCalculateActionP3";
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Uses the same non-empty test as StartAsynchronousAction, so a page that passes
        /// validation also sends a request.
        /// </summary>
        public override bool ValidatePage()
        {
            // "---" is the placeholder written when the live value is missing, so it counts as no
            // input. The non-short-circuit & makes no difference here, since both operands are
            // plain comparisons.
            if (sgTextBoxDistSensor.CurrentValue != "" & sgTextBoxDistSensor.CurrentValue != "---")
            {
                return true;
            }
            else
            {
                // The message text comes from the dictionary by id, so it follows the active
                // language.
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("jdoe_sId_236"));
                return false;
            }
        }

        /// <summary>
        /// Must run before any callback or showInfo is used, because both branch on the application
        /// field set here.
        /// </summary>
        protected override Boolean initPage()
        {

            application = ((DielectricCalculateNavigator)this.navigator).Application;

            if (application == DielectricCalculateNavigator.ApplicationP3.Interface)
            {
                sgTextBoxDistSensor.Label = arg.Dictionary.Text("jdoe_sId_120104_163446");
            }
            else
            {
                sgTextBoxDistSensor.Label = arg.Dictionary.Text("jdoe_sId_120105_151012");
            }
 
            // The unit starts as the text for the DeviceUnit variable; a live value can later
            // replace it with that value's own unitCode.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            String s = unitList.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            sgTextBoxDistSensor.CurrentUnit = s;
            sgTextBoxDistSensor.Enabled = true;
            
            // Called after application is set, so the picture generator sees the final mode.
            showInfo();
            return true;
        }



        /// <summary>
        /// Unlike the base page, the distance is sent as the displayed text without parsing, in the
        /// unit shown. The application mode is sent along as "interface" or "solid".
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            // If the field is empty or shows "---", nothing is sent and false is returned.
            if (sgTextBoxDistSensor.CurrentValue != "" & sgTextBoxDistSensor.CurrentValue != "---")
            {                
                // For example, in Interface mode with field text 1.250, data becomes <ERCalculate
                // ermode="calculate" application="interface" distance="1.250" />.
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<ERCalculate/>");

                XmlElement XERCalculate = (XmlElement)xmlDoc.SelectSingleNode("ERCalculate");

                XERCalculate.SetAttribute("ermode", "calculate");
                XERCalculate.SetAttribute("application", this.application == DielectricCalculateNavigator.ApplicationP3.Interface ? "interface" : "solid");
                XERCalculate.SetAttribute("distance", sgTextBoxDistSensor.CurrentValue);
               
                String data = xmlDoc.InnerXml.ToString();
                String returnData = "";
                // returnData is not read; the result arrives later through CallbackMessage with
                // job type erCalculate.
                onAction("ERCalculate", data, ref returnData);
                return true;
            }
            else
            {
                return false;
             }
        }



        /// <summary>
        /// Handles only "ServiceCallback" messages, splitting them by job type into live updates
        /// and the calculation reply; every other message type is ignored.
        /// </summary>
        public override string CallbackMessage(String messageType, Object messageData)
        {
            if (messageType == "ServiceCallback")
            {
                CommServiceResult csr = messageData as CommServiceResult;
                //Liveview Update
                if (csr.JobType == JobTypes.dynamicValues.ToString()  && !userInputFlag)
                {
                    CsrDynValues specX = csr.SpecificData as CsrDynValues;
                    XmlElement xDynValues = specX.GetDynValues();

                    if (xDynValues != null)
                    {
                        XmlElement xDynValue1;
                        
                        // The DynVal name depends on the mode, so Interface reads the interface
                        // distance and BulkSolid reads the level distance.
                        if (application == DielectricCalculateNavigator.ApplicationP3.Interface)
                            xDynValue1 = (XmlElement)xDynValues.SelectSingleNode("DynVal[@name=\"Interface_PhysicalDistanceAndHeightValues_Value1\"]");
                        else
                            xDynValue1 = (XmlElement)xDynValues.SelectSingleNode("DynVal[@name=\"Level_PhysicalDistanceAndHeightValues_Value1\"]");

                        UnitList unitList2 = new UnitList(arg.Context.TypeData.UnitTableSelection);

                        if (xDynValue1 != null)
                        {
                            // valueStrFm is the formatted string, and the unit is taken from the
                            // value's own unitCode, so the field may show a unit other than
                            // DeviceUnit.
                            sgTextBoxDistSensor.CurrentValue = xDynValue1.GetAttribute("valueStrFm");

                            String s2 = unitList2.Unit(DtmMethodsBase.IntParse(xDynValue1.GetAttribute("unitCode")));
                            sgTextBoxDistSensor.CurrentUnit = s2;
                        }
                        else
                        {
                            // This placeholder is what ValidatePage and StartAsynchronousAction
                            // reject, so a missing live value blocks moving on until the user
                            // types a value.
                            sgTextBoxDistSensor.CurrentValue = "---";
                            String s3 = unitList2.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
                            sgTextBoxDistSensor.CurrentUnit = s3;
                        }
                       
    
                        // Ensures the field can be edited once a live update has been applied.
                        if (!sgTextBoxDistSensor.Enabled)
                        {
                            sgTextBoxDistSensor.Enabled = true;
                        }
                        // This reset has no effect, because the branch only runs while the flag is
                        // already false. Setting CurrentValue above may still fire ValueChanged,
                        // which sets the flag to true.
                        userInputFlag = false;
                    }
                }

                // The calculation reply is handled whether or not the user has typed in the field.
                if (csr.JobType == JobTypes.erCalculate.ToString())
                {

                    if (csr.Success == 1)
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // The reply is XML whose root element has an ervalue attribute; for
                        // example ervalue="3" sets the navigator's ErValue to 3, which the result
                        // page reads.
                        xmlDoc.LoadXml(csr.SpecificData as String);

                        (this.navigator as DielectricCalculateNavigator).ErValue = double.Parse(xmlDoc.DocumentElement.GetAttribute("ervalue"));

                        // The value is stored before completion is reported, so whatever runs on
                        // completion already sees the new ErValue.
                        onAsyncActionFinished(true);
                    }
                    else
                    {
                        // On failure ErValue is left unchanged and keeps its earlier value, or 2
                        // if no calculation has succeeded.
                        onAsyncActionFinished(false);
                    }
                }
            }
            // The same reply is returned for every message, handled or not.
            return "1";
        }

        private void sgTextBoxDistSensor_ValueChanged(object sender, EventArgs e)
        {
            userInputFlag = true;
        }

        /// <summary>
        /// Both modes use one generator name; it loads images from the Bitmaps folder under the DTM
        /// path and fills the picture box once per initPage.
        /// </summary>
        private void showInfo()
        {
            if (application == DielectricCalculateNavigator.ApplicationP3.Interface)
            {
                // Both application modes use the same picture generator.
                pictGen = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.GetPictureGenerator("PictureGeneratorDielectricCalcFlexP3");
            }
            else
            {
                pictGen = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.GetPictureGenerator("PictureGeneratorDielectricCalcFlexP3");
            }

            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            pictureArea.Image = pictGen.GetPicture("");
        }

        private void sgTextBoxDistSensor_MouseDown(object sender, MouseEventArgs e)
        {
            userInputFlag = true;
        }

        private void sgTextBoxDistSensor_Enter(object sender, System.EventArgs e)
        {
            userInputFlag = true;
        }

        /// <summary>
        /// Any key press counts as input, even one that does not change the text, and it stops
        /// further live updates.
        /// </summary>
        private void sgTextBoxDistSensor_KeyDown(object sender, KeyEventArgs e)
        {
            userInputFlag = true;
        }
    }
}
