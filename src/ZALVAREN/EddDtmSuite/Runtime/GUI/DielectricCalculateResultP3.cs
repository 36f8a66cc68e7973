/*
 * Third page of the dielectric-calculation assistant. It shows a picture and dictionary-based
 * labels, and fills an edit box with the navigator's ER value. When the asynchronous action
 * starts, it sends the entered value to onAction as a small ERCalculate XML request. The outcome
 * arrives later through CallbackMessage, which ends the action as success or failure. initPage
 * must run first, because it sets the application field that both the picture and the request
 * depend on.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;
	using ZALVAREN.EddDtmSuite.Runtime;
	using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
    using ZALVAREN.EddDtmSuite.sgControls;

    /// <summary>
    /// Zusammenfassungsbeschreibung für DielectricCalculateResultP3.
    /// </summary>
    public class DielectricCalculateResultP3 : AssistentPageBase
    {
        #region ANWENDERDEFINIERTE VARIABLEN 
        #endregion

		#region Komponenten-Designer generierter Code
		/// <summary>
		/// Request document; StartAsynchronousAction builds a new one on each valid call.
		/// </summary>
		private System.Xml.XmlDocument xmlDoc;
        private PictureBox pictureArea;
        private sgLabel sgLabelEr;
        private sgNote sgNote1;
        private sgTextBox sgTextBoxErValue;
        // Container zum Verwalten der Komponenten.
        private System.ComponentModel.Container components = null;

		public DielectricCalculateResultP3() : base()
		{
			// Erforderlich für die Unterstützung des Windows Form-Designers.
			InitializeComponent();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the components container owned here is released; the base class handles the
			// rest.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

        #region Vom WarningWizard verwaltet
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. Der Inhalt
        /// der Methode mit dem folgenden Code-Generierungsmodul ändern.
        /// </summary>
        private void InitializeComponent()
        {
            this.sgTextBoxErValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.sgLabelEr = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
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
            this.panelEdit.Controls.Add(this.sgNote1);
            this.panelEdit.Controls.Add(this.sgLabelEr);
            this.panelEdit.Controls.Add(this.sgTextBoxErValue);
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
            // sgTextBoxErValue
            // 
            this.sgTextBoxErValue.CurrentUnit = "";
            this.sgTextBoxErValue.CurrentValue = null;
            this.sgTextBoxErValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.General;
            this.sgTextBoxErValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FixPoint;
            this.sgTextBoxErValue.FormatInfo = 1;
            this.sgTextBoxErValue.HelpLink = null;
            this.sgTextBoxErValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxErValue.Label = "Distanz zur Trennschicht";
            this.sgTextBoxErValue.Location = new System.Drawing.Point(8, 48);
            this.sgTextBoxErValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Noop;
            this.sgTextBoxErValue.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxErValue.Name = "sgTextBoxErValue";
            this.sgTextBoxErValue.Readonly = false;
            this.sgTextBoxErValue.Size = new System.Drawing.Size(576, 24);
            this.sgTextBoxErValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxErValue.TabIndex = 2;
            this.sgTextBoxErValue.ToolTip = null;
            this.sgTextBoxErValue.ToolTipStatus = null;
            this.sgTextBoxErValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxErValue.ValueChanged += new System.EventHandler(this.sgTextBoxDistSensor_ValueChanged);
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
            // sgLabelEr
            // 
            this.sgLabelEr.HelpLink = null;
            this.sgLabelEr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgLabelEr.Label = null;
            this.sgLabelEr.Location = new System.Drawing.Point(8, 16);
            this.sgLabelEr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Noop;
            this.sgLabelEr.MeasValueStatusSymbolInfo = "";
            this.sgLabelEr.Name = "sgLabelEr";
            this.sgLabelEr.Size = new System.Drawing.Size(576, 24);
            this.sgLabelEr.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelEr.TabIndex = 3;
            this.sgLabelEr.ToolTip = null;
            this.sgLabelEr.ToolTipStatus = null;
            // 
            // sgNote1
            // 
            this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNote1.HelpLink = null;
            this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgNote1.Label = null;
            this.sgNote1.Location = new System.Drawing.Point(8, 96);
            this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Noop;
            this.sgNote1.MeasValueStatusSymbolInfo = "";
            this.sgNote1.Name = "sgNote1";
            this.sgNote1.Size = new System.Drawing.Size(576, 40);
            this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNote1.TabIndex = 4;
            this.sgNote1.ToolTip = null;
            this.sgNote1.ToolTipStatus = null;
            // 
            // DielectricCalculateResultP3
            // 
            this.Name = "DielectricCalculateResultP3";
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region ANWENDERDEFINIERTE METHODEN

        /// <summary>
        /// Copied from the navigator in initPage and read by showInfo and StartAsynchronousAction.
        /// </summary>
        private DielectricCalculateNavigator.ApplicationP3 application;
        private PictureGenerator pictGen;

        protected override bool initPage()
        {
            application = (((DielectricCalculateNavigator)(object)navigator).Application);
            sgLabelEr.Label = base.arg.Dictionary.Text("jdoe_sId_120622_083609");
            sgTextBoxErValue.Label = base.arg.Dictionary.Text("jdoe_sId_120105_160052");
            sgNote1.Label = base.arg.Dictionary.Text("jdoe_sId_120622_083831");
            // The value is shown with three decimals, so an ErValue of 2.5 appears as "2.500",
            // using the current culture's decimal separator.
            sgTextBoxErValue.CurrentValue = (((object)navigator as DielectricCalculateNavigator).ErValue).ToString("0.000");
            sgTextBoxErValue.Enabled = true;
            showInfo();
            return true;
        }

        public override bool StartAsynchronousAction()
        {
            // Both an empty box and the "---" text count as no value and go to the message box
            // below.
            if ((sgTextBoxErValue.CurrentValue != "") & (sgTextBoxErValue.CurrentValue != "---"))
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<ERCalculate/>");
                XmlElement xmlEl = (XmlElement)xmlDoc.SelectSingleNode("ERCalculate");
                xmlEl.SetAttribute("ermode", "erwrite");
                // Every application other than Interface is sent as "solid".
                xmlEl.SetAttribute("application", (application == DielectricCalculateNavigator.ApplicationP3.Interface) ? "interface" : "solid");
                xmlEl.SetAttribute("ervalue", sgTextBoxErValue.CurrentValue);
                // For interface and "2.500" this yields <ERCalculate ermode="erwrite"
                // application="interface" ervalue="2.500" />.
                string input = xmlDoc.InnerXml.ToString();
                string output = "";
                // output is not read here; returning true only means the action was started, and
                // the result comes back through CallbackMessage.
                onAction("ERCalculate", input, ref output);
                return true;
            }
            else
            {
                base.arg.Context.SpecificFunctionContext.FdtExclamationBox(base.arg.Dictionary.Text("jdoe_sId_236"));
                // Returning false keeps the asynchronous action from starting.
                return false;
            }
        }

        public override string CallbackMessage(string messageType, object messageData)
        {
            if (messageType == "ServiceCallback")
            {
                CommServiceResult result = messageData as CommServiceResult;
                // Callbacks of other message or job types finish nothing, but they still get "1"
                // as the answer.
                if (result.JobType == CommJob.JobTypes.erCalculate.ToString())
                {
                    // Only a Success of exactly 1 counts as success; any other value finishes the
                    // action with false.
                    if (result.Success == 1)
                    {
                        onAsyncActionFinished(true);
                    }
                    else
                    {
                        onAsyncActionFinished(false);
                    }
                }
            }
            return "1";
        }
        #endregion

        private void sgTextBoxDistSensor_ValueChanged(object sender, System.EventArgs e)
        {

        }

        private void showInfo()
        {
            if (application == DielectricCalculateNavigator.ApplicationP3.Interface)
            {
                pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorDielectricCalcFlexP3");
            }
            else
            {
                pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorDielectricCalcFlexP3");
            }
            // Pictures load from the Bitmaps folder under the DTM path, using this page's view
            // settings, variables, dictionary and context.
            pictGen.Initialize(base.arg.Context.DtmPath + @"\Bitmaps\", base.viewSettings, base.arg.Variables, 0, base.arg.Dictionary, base.arg.Context);
            this.pictureArea.Image = pictGen.GetPicture("");
        }

    }
}
