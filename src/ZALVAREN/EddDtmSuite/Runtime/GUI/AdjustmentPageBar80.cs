/*
 * Drives one adjustment step of a setup wizard, binding text boxes and a dropdown to named device
 * variables and keeping them in step with the device. initPage sets labels and bindings, arranges
 * the layout, blocks navigation and starts a background upload. CallbackMessage handles every
 * reply: upload results refresh the controls, unblock navigation and start a one-second timer, and
 * each timer tick asks for the live measured value, which comes back as dynamicValues results.
 * Every edit handler sets downloadRequired. StartAsynchronousAction reads that flag to send a
 * partial Download, whose reply releases navigation and reports completion. The page shares the
 * navigator's block flags, downloadRequired and the three measured-value parameter names across
 * these methods.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;


#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Summary description for AdjustmentPageBar80.
    /// </summary>
    public class AdjustmentPageBar80 : AssistentPageBase
    {
        // internals
        private bool downloadRequired;
        private sgLabel sgLabelHeader;
        private PictureBox pictureBoxAdjLevel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private sgTextBoxAssistent sgTextBoxLevelCorMax;
        private sgTextBoxAssistent sgTextBoxLevelCorMin;
        private sgTextBoxAssistent sgTextBoxLevelMin;
        private sgTextBoxAssistent sgTextBoxLevelMax;
        private sgTextBoxAssistent sgTextBoxZero;
        private sgTextBoxAssistent sgTextBoxSpan;
        private sgTextBoxAssistent sgTextBoxInterfaceDistance;
        private sgTextBoxAssistent sgTextBoxSensorDistance;
        private sgLabel sgLabelCurrentOutput;
        private sgDropdownListAssistent sgDropdownListFalse;
        private sgTextBoxAssistent sgTextBoxCurrentMax;
        private sgTextBoxAssistent sgTextBoxCurrentMin;
        private sgTextBoxAssistent sgTextBoxPhysicalValue;
        /// <summary>
        /// Replaced on every showInfo call. It holds the generator whose picture last filled
        /// pictureBoxAdjLevel.
        /// </summary>
        private PictureGenerator pictGen;
        /// <summary>
        /// Stays null until initPage fills it, together with the unit and status names. timer1_Tick
        /// and the DynVal lookup in CallbackMessage both read it, so initPage must run before
        /// either.
        /// </summary>
        private string parNameMW;
        private string parNameMWUnit;
        /// <summary>
        /// Created through components, so Dispose releases it. No interval or Enabled is set in the
        /// designer; only a successful UploadNonSync reply sets the interval and turns it on.
        /// </summary>
        private Timer timer1;
        private string parNameMWStatus;
        internal static int marginLeft = 30;

        /// <summary>
        /// The designer controls are built first, because the rest of the page reads and moves
        /// them. minimumSize is not declared in this class and is set to 750 x 300 here.
        /// </summary>
        public AdjustmentPageBar80()
        {
            // 
            // Needed for Windows Form Designer support
            // 
            InitializeComponent();

            // Minimum Size of Assistents Page
            minimumSize = new Size(750, 300);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components, including timer1, are released only on an explicit Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // base.Dispose is called whether disposing is true or false, so the base page always
            // gets its own cleanup.
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AdjustmentPageBar80));
            this.pictureBoxAdjLevel = new System.Windows.Forms.PictureBox();
            this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgTextBoxLevelMax = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxLevelCorMax = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxLevelCorMin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxLevelMin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxZero = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxSpan = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxInterfaceDistance = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxSensorDistance = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgLabelCurrentOutput = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgDropdownListFalse = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgTextBoxCurrentMax = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxCurrentMin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxPhysicalValue = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panelPicture.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.sgTextBoxPhysicalValue);
            this.panelPicture.Controls.Add(this.sgLabelHeader);
            this.panelPicture.Controls.Add(this.pictureBoxAdjLevel);
            this.panelPicture.Controls.Add(this.sgTextBoxCurrentMin);
            this.panelPicture.Controls.Add(this.sgTextBoxCurrentMax);
            this.panelPicture.Controls.Add(this.sgTextBoxLevelCorMin);
            this.panelPicture.Controls.Add(this.sgTextBoxLevelMin);
            this.panelPicture.Controls.Add(this.sgTextBoxLevelCorMax);
            this.panelPicture.Controls.Add(this.sgTextBoxLevelMax);
            this.panelPicture.Controls.Add(this.sgLabelCurrentOutput);
            this.panelPicture.Controls.Add(this.sgDropdownListFalse);
            this.panelPicture.Controls.Add(this.sgTextBoxSensorDistance);
            this.panelPicture.Controls.Add(this.sgTextBoxInterfaceDistance);
            this.panelPicture.Controls.Add(this.sgTextBoxSpan);
            this.panelPicture.Controls.Add(this.sgTextBoxZero);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(824, 576);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxZero, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxSpan, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxInterfaceDistance, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxSensorDistance, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListFalse, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelCurrentOutput, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxLevelMax, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxLevelCorMax, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxLevelMin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxLevelCorMin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxCurrentMax, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxCurrentMin, 0);
            this.panelPicture.Controls.SetChildIndex(this.pictureBoxAdjLevel, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxPhysicalValue, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Location = new System.Drawing.Point(0, 608);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(824, 8);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(824, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(824, 36);
            // 
            // pictureBoxAdjLevel
            // 
            this.pictureBoxAdjLevel.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxAdjLevel.Image")));
            this.pictureBoxAdjLevel.Location = new System.Drawing.Point(392, 96);
            this.pictureBoxAdjLevel.Name = "pictureBoxAdjLevel";
            this.pictureBoxAdjLevel.Size = new System.Drawing.Size(416, 190);
            this.pictureBoxAdjLevel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxAdjLevel.TabIndex = 43;
            this.pictureBoxAdjLevel.TabStop = false;
            // 
            // sgLabelHeader
            // 
            this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelHeader.HelpLink = null;
            this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgLabelHeader.Label = "Abgleich";
            this.sgLabelHeader.Location = new System.Drawing.Point(8, 48);
            this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeader.Name = "sgLabelHeader";
            this.sgLabelHeader.Size = new System.Drawing.Size(808, 24);
            this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgLabelHeader.TabIndex = 55;
            this.sgLabelHeader.ToolTip = null;
            this.sgLabelHeader.ToolTipStatus = null;
            // 
            // sgTextBoxLevelMax
            // 
            this.sgTextBoxLevelMax.CurrentUnit = "";
            this.sgTextBoxLevelMax.CurrentValue = null;
            this.sgTextBoxLevelMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Value;
            this.sgTextBoxLevelMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxLevelMax.FormatInfo = 0;
            this.sgTextBoxLevelMax.HelpLink = null;
            this.sgTextBoxLevelMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgTextBoxLevelMax.Label = "Max.-Abgleich";
            this.sgTextBoxLevelMax.Location = new System.Drawing.Point(48, 120);
            this.sgTextBoxLevelMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgTextBoxLevelMax.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxLevelMax.Name = "sgTextBoxLevelMax";
            this.sgTextBoxLevelMax.Readonly = false;
            this.sgTextBoxLevelMax.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxLevelMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxLevelMax.TabIndex = 63;
            this.sgTextBoxLevelMax.ToolTip = null;
            this.sgTextBoxLevelMax.ToolTipStatus = null;
            this.sgTextBoxLevelMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxLevelMax.ValueChanged += new System.EventHandler(this.sgTextBoxLevelMax_ValueChanged);
            // 
            // sgTextBoxLevelCorMax
            // 
            this.sgTextBoxLevelCorMax.CurrentUnit = "";
            this.sgTextBoxLevelCorMax.CurrentValue = null;
            this.sgTextBoxLevelCorMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Value;
            this.sgTextBoxLevelCorMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxLevelCorMax.FormatInfo = 0;
            this.sgTextBoxLevelCorMax.HelpLink = null;
            this.sgTextBoxLevelCorMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgTextBoxLevelCorMax.Label = "entspricht";
            this.sgTextBoxLevelCorMax.Location = new System.Drawing.Point(48, 144);
            this.sgTextBoxLevelCorMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgTextBoxLevelCorMax.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxLevelCorMax.Name = "sgTextBoxLevelCorMax";
            this.sgTextBoxLevelCorMax.Readonly = false;
            this.sgTextBoxLevelCorMax.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxLevelCorMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxLevelCorMax.TabIndex = 64;
            this.sgTextBoxLevelCorMax.ToolTip = null;
            this.sgTextBoxLevelCorMax.ToolTipStatus = null;
            this.sgTextBoxLevelCorMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxLevelCorMax.ValueChanged += new System.EventHandler(this.sgTextBoxLevelCorMax_ValueChanged);
            // 
            // sgTextBoxLevelCorMin
            // 
            this.sgTextBoxLevelCorMin.CurrentUnit = "";
            this.sgTextBoxLevelCorMin.CurrentValue = null;
            this.sgTextBoxLevelCorMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Value;
            this.sgTextBoxLevelCorMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxLevelCorMin.FormatInfo = 0;
            this.sgTextBoxLevelCorMin.HelpLink = null;
            this.sgTextBoxLevelCorMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgTextBoxLevelCorMin.Label = "entspricht";
            this.sgTextBoxLevelCorMin.Location = new System.Drawing.Point(48, 240);
            this.sgTextBoxLevelCorMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgTextBoxLevelCorMin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxLevelCorMin.Name = "sgTextBoxLevelCorMin";
            this.sgTextBoxLevelCorMin.Readonly = false;
            this.sgTextBoxLevelCorMin.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxLevelCorMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxLevelCorMin.TabIndex = 66;
            this.sgTextBoxLevelCorMin.ToolTip = null;
            this.sgTextBoxLevelCorMin.ToolTipStatus = null;
            this.sgTextBoxLevelCorMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxLevelCorMin.ValueChanged += new System.EventHandler(this.sgTextBoxLevelCorMin_ValueChanged);
            // 
            // sgTextBoxLevelMin
            // 
            this.sgTextBoxLevelMin.CurrentUnit = "";
            this.sgTextBoxLevelMin.CurrentValue = null;
            this.sgTextBoxLevelMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Value;
            this.sgTextBoxLevelMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxLevelMin.FormatInfo = 0;
            this.sgTextBoxLevelMin.HelpLink = null;
            this.sgTextBoxLevelMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgTextBoxLevelMin.Label = "Max.-Abgleich";
            this.sgTextBoxLevelMin.Location = new System.Drawing.Point(48, 216);
            this.sgTextBoxLevelMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgTextBoxLevelMin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxLevelMin.Name = "sgTextBoxLevelMin";
            this.sgTextBoxLevelMin.Readonly = false;
            this.sgTextBoxLevelMin.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxLevelMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxLevelMin.TabIndex = 65;
            this.sgTextBoxLevelMin.ToolTip = null;
            this.sgTextBoxLevelMin.ToolTipStatus = null;
            this.sgTextBoxLevelMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxLevelMin.ValueChanged += new System.EventHandler(this.sgTextBoxLevelMin_ValueChanged);
            // 
            // sgTextBoxZero
            // 
            this.sgTextBoxZero.BackColor = System.Drawing.Color.White;
            this.sgTextBoxZero.CurrentUnit = "";
            this.sgTextBoxZero.CurrentValue = null;
            this.sgTextBoxZero.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Value;
            this.sgTextBoxZero.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Level;
            this.sgTextBoxZero.FormatInfo = 0;
            this.sgTextBoxZero.HelpLink = null;
            this.sgTextBoxZero.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgTextBoxZero.Label = "Zero";
            this.sgTextBoxZero.Location = new System.Drawing.Point(48, 448);
            this.sgTextBoxZero.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgTextBoxZero.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxZero.Name = "sgTextBoxZero";
            this.sgTextBoxZero.Readonly = false;
            this.sgTextBoxZero.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxZero.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxZero.TabIndex = 67;
            this.sgTextBoxZero.ToolTip = null;
            this.sgTextBoxZero.ToolTipStatus = null;
            this.sgTextBoxZero.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxZero.ValueChanged += new System.EventHandler(this.sgTextBoxZero_ValueChanged);
            // 
            // sgTextBoxSpan
            // 
            this.sgTextBoxSpan.BackColor = System.Drawing.Color.White;
            this.sgTextBoxSpan.CurrentUnit = "";
            this.sgTextBoxSpan.CurrentValue = null;
            this.sgTextBoxSpan.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Value;
            this.sgTextBoxSpan.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Level;
            this.sgTextBoxSpan.FormatInfo = 0;
            this.sgTextBoxSpan.HelpLink = null;
            this.sgTextBoxSpan.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgTextBoxSpan.Label = "Span";
            this.sgTextBoxSpan.Location = new System.Drawing.Point(48, 480);
            this.sgTextBoxSpan.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgTextBoxSpan.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxSpan.Name = "sgTextBoxSpan";
            this.sgTextBoxSpan.Readonly = false;
            this.sgTextBoxSpan.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxSpan.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxSpan.TabIndex = 68;
            this.sgTextBoxSpan.ToolTip = null;
            this.sgTextBoxSpan.ToolTipStatus = null;
            this.sgTextBoxSpan.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxSpan.ValueChanged += new System.EventHandler(this.sgTextBoxSpan_ValueChanged);
            // 
            // sgTextBoxInterfaceDistance
            // 
            this.sgTextBoxInterfaceDistance.BackColor = System.Drawing.Color.White;
            this.sgTextBoxInterfaceDistance.CurrentUnit = "";
            this.sgTextBoxInterfaceDistance.CurrentValue = null;
            this.sgTextBoxInterfaceDistance.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Value;
            this.sgTextBoxInterfaceDistance.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxInterfaceDistance.FormatInfo = 0;
            this.sgTextBoxInterfaceDistance.HelpLink = null;
            this.sgTextBoxInterfaceDistance.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgTextBoxInterfaceDistance.Label = "Abstand der Sensoren (A)";
            this.sgTextBoxInterfaceDistance.Location = new System.Drawing.Point(48, 304);
            this.sgTextBoxInterfaceDistance.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgTextBoxInterfaceDistance.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxInterfaceDistance.Name = "sgTextBoxInterfaceDistance";
            this.sgTextBoxInterfaceDistance.Readonly = false;
            this.sgTextBoxInterfaceDistance.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxInterfaceDistance.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxInterfaceDistance.TabIndex = 69;
            this.sgTextBoxInterfaceDistance.ToolTip = null;
            this.sgTextBoxInterfaceDistance.ToolTipStatus = null;
            this.sgTextBoxInterfaceDistance.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxInterfaceDistance.ValueChanged += new System.EventHandler(this.sgTextBoxInterfaceDistance_ValueChanged);
            // 
            // sgTextBoxSensorDistance
            // 
            this.sgTextBoxSensorDistance.BackColor = System.Drawing.Color.White;
            this.sgTextBoxSensorDistance.CurrentUnit = "";
            this.sgTextBoxSensorDistance.CurrentValue = null;
            this.sgTextBoxSensorDistance.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Value;
            this.sgTextBoxSensorDistance.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxSensorDistance.FormatInfo = 0;
            this.sgTextBoxSensorDistance.HelpLink = null;
            this.sgTextBoxSensorDistance.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgTextBoxSensorDistance.Label = "Abstand der Sensoren (A)";
            this.sgTextBoxSensorDistance.Location = new System.Drawing.Point(48, 336);
            this.sgTextBoxSensorDistance.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgTextBoxSensorDistance.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxSensorDistance.Name = "sgTextBoxSensorDistance";
            this.sgTextBoxSensorDistance.Readonly = false;
            this.sgTextBoxSensorDistance.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxSensorDistance.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxSensorDistance.TabIndex = 70;
            this.sgTextBoxSensorDistance.ToolTip = null;
            this.sgTextBoxSensorDistance.ToolTipStatus = null;
            this.sgTextBoxSensorDistance.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxSensorDistance.ValueChanged += new System.EventHandler(this.sgTextBoxSensorDistance_ValueChanged);
            // 
            // sgLabelCurrentOutput
            // 
            this.sgLabelCurrentOutput.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelCurrentOutput.HelpLink = null;
            this.sgLabelCurrentOutput.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgLabelCurrentOutput.Label = "Stromausgang";
            this.sgLabelCurrentOutput.Location = new System.Drawing.Point(8, 376);
            this.sgLabelCurrentOutput.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgLabelCurrentOutput.MeasValueStatusSymbolInfo = "";
            this.sgLabelCurrentOutput.Name = "sgLabelCurrentOutput";
            this.sgLabelCurrentOutput.Size = new System.Drawing.Size(416, 24);
            this.sgLabelCurrentOutput.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgLabelCurrentOutput.TabIndex = 72;
            this.sgLabelCurrentOutput.ToolTip = null;
            this.sgLabelCurrentOutput.ToolTipStatus = null;
            // 
            // sgDropdownListFalse
            // 
            this.sgDropdownListFalse.CurrentValue = null;
            this.sgDropdownListFalse.CurrentValueId = -1;
            this.sgDropdownListFalse.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgDropdownListFalse.HelpLink = null;
            this.sgDropdownListFalse.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgDropdownListFalse.Label = "Verhalten bei Störung";
            this.sgDropdownListFalse.Location = new System.Drawing.Point(48, 408);
            this.sgDropdownListFalse.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgDropdownListFalse.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListFalse.Name = "sgDropdownListFalse";
            this.sgDropdownListFalse.Size = new System.Drawing.Size(376, 24);
            this.sgDropdownListFalse.Sorted = false;
            this.sgDropdownListFalse.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgDropdownListFalse.TabIndex = 71;
            this.sgDropdownListFalse.ToolTip = null;
            this.sgDropdownListFalse.ToolTipStatus = null;
            this.sgDropdownListFalse.ValueChanged += new System.EventHandler(this.sgDropdownListFalse_ValueChanged);
            // 
            // sgTextBoxCurrentMax
            // 
            this.sgTextBoxCurrentMax.CurrentUnit = "mA";
            this.sgTextBoxCurrentMax.CurrentValue = null;
            this.sgTextBoxCurrentMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Value;
            this.sgTextBoxCurrentMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxCurrentMax.FormatInfo = 0;
            this.sgTextBoxCurrentMax.HelpLink = null;
            this.sgTextBoxCurrentMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgTextBoxCurrentMax.Label = "100% entspricht";
            this.sgTextBoxCurrentMax.Location = new System.Drawing.Point(48, 168);
            this.sgTextBoxCurrentMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgTextBoxCurrentMax.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxCurrentMax.Name = "sgTextBoxCurrentMax";
            this.sgTextBoxCurrentMax.Readonly = true;
            this.sgTextBoxCurrentMax.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxCurrentMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxCurrentMax.TabIndex = 73;
            this.sgTextBoxCurrentMax.ToolTip = null;
            this.sgTextBoxCurrentMax.ToolTipStatus = null;
            this.sgTextBoxCurrentMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxCurrentMin
            // 
            this.sgTextBoxCurrentMin.CurrentUnit = "mA";
            this.sgTextBoxCurrentMin.CurrentValue = "";
            this.sgTextBoxCurrentMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Value;
            this.sgTextBoxCurrentMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxCurrentMin.FormatInfo = 0;
            this.sgTextBoxCurrentMin.HelpLink = null;
            this.sgTextBoxCurrentMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgTextBoxCurrentMin.Label = "0% entspricht";
            this.sgTextBoxCurrentMin.Location = new System.Drawing.Point(48, 264);
            this.sgTextBoxCurrentMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgTextBoxCurrentMin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxCurrentMin.Name = "sgTextBoxCurrentMin";
            this.sgTextBoxCurrentMin.Readonly = true;
            this.sgTextBoxCurrentMin.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxCurrentMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxCurrentMin.TabIndex = 74;
            this.sgTextBoxCurrentMin.ToolTip = null;
            this.sgTextBoxCurrentMin.ToolTipStatus = null;
            this.sgTextBoxCurrentMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxPhysicalValue
            // 
            this.sgTextBoxPhysicalValue.CurrentUnit = "";
            this.sgTextBoxPhysicalValue.CurrentValue = "";
            this.sgTextBoxPhysicalValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Value;
            this.sgTextBoxPhysicalValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxPhysicalValue.FormatInfo = 0;
            this.sgTextBoxPhysicalValue.HelpLink = null;
            this.sgTextBoxPhysicalValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgTextBoxPhysicalValue.Label = "Aktueller Messwert";
            this.sgTextBoxPhysicalValue.Location = new System.Drawing.Point(48, 80);
            this.sgTextBoxPhysicalValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Nothing;
            this.sgTextBoxPhysicalValue.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPhysicalValue.Name = "sgTextBoxPhysicalValue";
            this.sgTextBoxPhysicalValue.Readonly = false;
            this.sgTextBoxPhysicalValue.Size = new System.Drawing.Size(376, 24);
            this.sgTextBoxPhysicalValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxPhysicalValue.TabIndex = 75;
            this.sgTextBoxPhysicalValue.ToolTip = null;
            this.sgTextBoxPhysicalValue.ToolTipStatus = null;
            this.sgTextBoxPhysicalValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // AdjustmentPageBar80
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "AdjustmentPageBar80";
            this.Size = new System.Drawing.Size(824, 616);
            this.Resize += new System.EventHandler(this.AdjustmentPageBar80_Resize);
            this.panelPicture.ResumeLayout(false);

		}
        #endregion

        public override bool ValidatePage()
        {
            // Leaving this page is always allowed, so forward navigation is unblocked and the page
            // always validates.
            navigator.BlockStepForward = false;
            return true;
        }

        #region AssistentPage80 - Init

        /// <summary>
        /// Runs the setup in a fixed order: header and panels, progress info, bindings and labels,
        /// application-dependent labels, the HART-only current output, layout and picture, then the
        /// background upload. Every path returns true, because the upload's outcome arrives later
        /// through CallbackMessage.
        /// </summary>
        protected override bool initPage()
        {
            labelHeader.Text = "Quick Setup VEGAFLEX 80 (Abgleich Trennschicht)";
            panelHeader.Visible = true;
            panelHeader.BackColor = SystemColors.Control;

            // With panelEdit hidden and given zero height, panelPicture is docked to Fill and
            // takes all the space below the header.
            panelEdit.Visible = false;

            panelPicture.Dock = DockStyle.Fill;
            panelPicture.BackColor = Color.White;
            panelEdit.Height = 0;

            // The step counters come from the wizard navigator, which is expected to be a
            // SetupAssiNavigatorBar80.
            InitProgressInfo(((SetupAssiNavigatorBar80)navigator).MaxStep, ((SetupAssiNavigatorBar80)navigator).CurrentStep, ((SetupAssiNavigatorBar80)navigator).CurrentPageInfo);
            // Called after InitProgressInfo so that it draws the step values just passed in; the
            // Resize handler calls it again later.
            showProgressStep();

            sgLabelHeader.Label = arg.Dictionary.Text("3501");
            // Every helper query below goes through this library, which is looked up by the
            // context's function namespace and cast to P3BarFunctions.
            P3BarFunctions functionLibrary = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            bool elDif = functionLibrary.IsElDif(arg);
            bool dif = functionLibrary.IsDif(arg);

            // Each Initialize binds a control to one named variable. updateControls later re-reads
            // the same names through UpdateValue, and the upload list in this method requests most
            // of them from the device.
            sgTextBoxLevelMax.Initialize("AdjustmentData_MaxPercentValue", arg);
            sgTextBoxLevelCorMax.Initialize("AdjustmentData_MaxPhysicalValue", arg);
            sgTextBoxLevelMin.Initialize("AdjustmentData_MinPercentValue", arg);
            sgTextBoxLevelCorMin.Initialize("AdjustmentData_MinPhysicalValue", arg);
            sgTextBoxInterfaceDistance.Initialize("ConfigInterfaceMeasuring_DistanceBetweenSensors", arg);
            sgTextBoxSensorDistance.Initialize("ConfigDensityMeasuring_DistanceBetweenSensors", arg);
            sgTextBoxSpan.Initialize("AdjustmentDataZeroSpan_SpanPhysicalValue", arg);
            sgTextBoxZero.Initialize("AdjustmentDataZeroSpan_ZeroPhysicalValue", arg);

            // These are assigned after Initialize, so the dictionary texts replace any label the
            // designer or Initialize left on these boxes.
            sgTextBoxPhysicalValue.Label = arg.Dictionary.Text("userA_sId_776");

            sgTextBoxLevelMax.Label = arg.Dictionary.Text("e24");
            sgTextBoxLevelMin.Label = arg.Dictionary.Text("e23");

            sgTextBoxSensorDistance.Label = arg.Dictionary.Text("userA_sId_130529_135033");
            // Both distance boxes deliberately use the same dictionary text.
            sgTextBoxInterfaceDistance.Label = arg.Dictionary.Text("userA_sId_130529_135033");
            sgTextBoxSpan.Label = arg.Dictionary.Text("UserA_sId_140806_102128");
            sgTextBoxZero.Label = arg.Dictionary.Text("UserA_sId_140806_102112");

            // The active application is read as an int and cast to the enum. It decides which
            // labels the two physical-value rows get.
            P3BarFunctions.Application appl = (P3BarFunctions.Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            // For these three applications, both physical-value rows use the fixed text "6098".
            // Other applications get their label ids from the function library.
            if (appl == P3BarFunctions.Application.Pressure ||
                appl == P3BarFunctions.Application.DiffPressure ||
                appl == P3BarFunctions.Application.Flow)
            {
                sgTextBoxLevelCorMax.Label = arg.Dictionary.Text("6098");
                sgTextBoxLevelCorMin.Label = arg.Dictionary.Text("6098");
            }
            else
            {
                sgTextBoxLevelCorMax.Label = arg.Dictionary.Text(functionLibrary.SetAdjustLabelIdMaxPhys(arg));
                sgTextBoxLevelCorMin.Label = arg.Dictionary.Text(functionLibrary.SetAdjustLabelIdMinPhys(arg));
            }

            // Only HART devices get the dropdown binding and the current-output texts. On other
            // devices the heading, dropdown and both current boxes are hidden and never bound,
            // which is why updateControls checks IsHart again before refreshing the dropdown.
            if (functionLibrary.IsHart(arg))
            {
                sgDropdownListFalse.Initialize("MainCurrentOutput_Configuration_ErrorCurrentType", arg);
                sgLabelCurrentOutput.Label = arg.Dictionary.Text("3502") + ":";
                // Even on HART devices, the current-output heading is shown only when
                // CheckHartStandard agrees.
                sgLabelCurrentOutput.Visible = ((P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace)).CheckHartStandard(arg);
                sgDropdownListFalse.Label = arg.Dictionary.Text("3562");
                sgTextBoxCurrentMax.Label = arg.Dictionary.Text("e14");
                sgTextBoxCurrentMin.Label = arg.Dictionary.Text("e15");
                // Runs last in this branch so that the labels are already set when
                // CurrentMinMaxAdjVisible decides whether the two current boxes are shown.
                showCurrentMinMax();
            }
            else
            {
                sgLabelCurrentOutput.Visible = false;
                sgDropdownListFalse.Visible = false;
                sgTextBoxCurrentMax.Visible = false;
                sgTextBoxCurrentMin.Visible = false;
            }



            // The names of the measured value, its unit and its status are fetched once here.
            // Later they feed the UpdateDynValues request and the DynVal lookup.
            parNameMW = functionLibrary.GetParNameMWPhysicalValue(arg);
            parNameMWUnit = functionLibrary.GetParNameMWPhysicalValueUnit(arg);
            parNameMWStatus = functionLibrary.GetParNameMWPhysicalValueStatus(arg);


            // The layout is arranged once with the initial values, then again from updateControls
            // after the upload returns.
            updateVisibleControls();
            // The picture is drawn from whatever values the variables hold before the upload. The
            // upload reply calls showInfo again with the device's values.
            showInfo();

            // Without communication, no upload starts, navigation is never blocked and timer1
            // never runs, so the page shows only the values held locally.
            if (arg.Context.CommunicationPossible)
            {
                // The same namespace lookup as above, this time cast to P3Functions, which
                // supplies ParameterListForPage.
                P3Functions functionsP3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                string dummy = "";

                // The page's own parameters, joined by commas with no spaces. ParameterListForPage
                // then reduces the list, using arg.Variables and arg.ParameterList.
                string parameterList = "DeviceUnit,MediumType,AdjustmentData_MaxPercentValue,AdjustmentData_MaxPhysicalValue,AdjustmentData_MinPercentValue";
                parameterList += ",AdjustmentData_MinPhysicalValue,ConfigInterfaceMeasuring_DistanceBetweenSensors,ConfigDensityMeasuring_DistanceBetweenSensors";
                parameterList += ",AdjustmentDataZeroSpan_SpanPhysicalValue,AdjustmentDataZeroSpan_ZeroPhysicalValue";

                // Example: if this returns "", the final list is only the four limit names. If it
                // returns "DeviceUnit", the result is
                // "DeviceUnit,AdjustmentZeroSpanLimitsMax_SpanPhysicalValue,..." with exactly one
                // comma between the two parts.
                parameterList = functionsP3.ParameterListForPage(parameterList, arg.Variables, arg.ParameterList, true);

                // The comma is added only when the filtered list is non-empty, so the list never
                // starts with a separator.
                if (parameterList != "") parameterList += ",";
                    // The limit parameters are appended after ParameterListForPage, so they are
                    // requested every time, whatever the filter kept.
                    parameterList += "AdjustmentZeroSpanLimitsMax_SpanPhysicalValue,AdjustmentZeroSpanLimitsMin_SpanPhysicalValue,AdjustmentLimitsMax_MaxPhysicalValue,AdjustmentLimitsMin_MaxPhysicalValue";

                // Both navigation directions stay blocked while the upload runs. CallbackMessage
                // unblocks them when an Upload result reports success or an UploadNonSync result
                // arrives, so the user can't leave the page while values are still loading.
                navigator.BlockStepForward = true;
                navigator.BlockStepBack = true;
                // Called after every change to the block flags, here and in each CallbackMessage
                // branch, so the base page learns the new navigation state.
                base.onDataChanged();

                // UploadNonSync answers through CallbackMessage rather than here, so the dummy
                // return string is not inspected.
                base.onAction("UploadNonSync", parameterList, ref dummy);
            }

            return true;
        }

        /// <summary>
        /// Only CommServiceResult data is handled; any other messageData falls through to the
        /// acknowledgement. The job type is compared with the names of CommJob.JobTypes members as
        /// strings, in separate if blocks, one for each job kind.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            if (messageData is CommServiceResult)
            {
                CommServiceResult result = messageData as CommServiceResult;
                if (result.JobType == CommJob.JobTypes.dynamicValues.ToString())
                {                    
                    // For dynamicValues results, SpecificData is cast to CsrDynValues. When
                    // GetDynValues returns null, both the value and the unit keep what they showed
                    // before.
                    XmlElement tempNode = ((CsrDynValues)result.SpecificData).GetDynValues();
                    if (tempNode != null)
                    {
                        // The measured value is looked up by its parameter name among the DynVal
                        // children. If it is absent, the box shows "---" and the unit below is
                        // left empty.
                        XmlElement xmlTempNode = (XmlElement)tempNode.SelectSingleNode("DynVal[@name=\"" + parNameMW + "\"]");
                        if (xmlTempNode != null)
                            sgTextBoxPhysicalValue.CurrentValue = xmlTempNode.GetAttribute("valueStrFm");
                        else
                            sgTextBoxPhysicalValue.CurrentValue = "---";

                        UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
                        string unit = xmlTempNode != null ? xmlTempNode.GetAttribute("unitStr") : "";
                        sgTextBoxPhysicalValue.CurrentUnit = unit;

                    }
                }

                // The synchronous upload reply. On success it refreshes the page the same way as
                // UploadNonSync but does not start timer1. On failure it shows the message and
                // leaves the navigation flags as they were.
                if (result.JobType == CommJob.JobTypes.uploadGui.ToString())
                {
                    if (result.Success == 1)
                    {
                        updateControls();
                        showInfo();
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        base.onDataChanged();
                    }
                    else
                    {
                        // All three failure branches show the same dictionary message in an
                        // exclamation box.
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userB_sId_248"));
                    }
                }

                // The reply to the UploadNonSync request sent by initPage, which left both
                // navigation directions blocked.
                if (result.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
                {
                    if (result.Success == 1)
                    {
                        updateControls();
                        showInfo();
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        base.onDataChanged();

                        // The live-value polling starts only after a successful UploadNonSync, so
                        // parNameMW and the page values are loaded before the first request goes
                        // out.
                        timer1.Interval = 1000;
                        timer1.Enabled = true;

                    }
                    else
                    {
                        // Even after a failed upload, navigation is released so the wizard is not
                        // stuck. timer1 stays off, so no live value is polled.
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        base.onDataChanged();
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userB_sId_248"));
                    }
                }


                // Navigation is released before Success is checked, so the page never stays locked
                // after a download attempt. onAsyncActionFinished runs only on success.
                if (result.JobType == CommJob.JobTypes.downloadGui.ToString())
                {
                    navigator.BlockStepForward = false;
                    navigator.BlockStepBack = false;
                    base.onDataChanged();
                    if (result.Success == 1)
                    {
                        // Only a successful download reports that the asynchronous action
                        // finished. A failed one shows the message and reports nothing.
                        base.onAsyncActionFinished(true);
                    }
                    else
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userB_sId_248"));
                    }
                }
            }

            // Every callback is acknowledged with "1", including messages this page does not
            // handle.
            return "1";
        }

        /// <summary>
        /// Called by the wizard to write the page's edits. It returns false when no edit happened,
        /// when there is no communication, or when onAction did not answer "1".
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            string returnString = "";
            // A download happens only when an edit handler has set downloadRequired and the device
            // can be reached. Otherwise returnString stays empty and the method returns false.
            if (downloadRequired && arg.Context.CommunicationPossible)
            {
                // Only stepping back is blocked here. The Download branch of CallbackMessage
                // releases both directions whether the download succeeded or not.
                navigator.BlockStepBack = true;
                base.onDataChanged();
                DownloadRequestInfo param = new DownloadRequestInfo();
                // The whole variable set is serialized into the request, and DownloadAll set to
                // false below marks the write as partial.
                param.InstanceDataXml = arg.Variables.Serialize();
                // DownloadAll is false, so this is a partial write. SynchronizedMode is false, so
                // the outcome arrives later in CallbackMessage.
                param.DownloadAll = false;
                param.SynchronizedMode = false;
                // onAction fills returnString. Example: with no edit, downloadRequired is false,
                // this is skipped, returnString stays "" and the method returns false.
                base.onAction("Download", param.Serialize(), ref returnString);
            }
            // The method returns true only when onAction wrote "1" into returnString.
            return returnString == "1" ? true : false;
        }

        /// <summary>
        /// This re-reads every bound control from the variables after an upload. The dropdown is
        /// included only for HART, as in initPage.
        /// </summary>
        private void updateControls()
        {
            // UpdateValue pulls each box's uploaded value from the variable it was bound to in
            // initPage.
            sgTextBoxLevelMax.UpdateValue();
            sgTextBoxLevelCorMax.UpdateValue();
            sgTextBoxLevelMin.UpdateValue();
            sgTextBoxLevelCorMin.UpdateValue();
            sgTextBoxInterfaceDistance.UpdateValue();
            sgTextBoxSensorDistance.UpdateValue();
            sgTextBoxSpan.UpdateValue();
            sgTextBoxZero.UpdateValue();

            P3BarFunctions functionLibrary = 
                (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // The fault-behaviour dropdown is initialized only on HART devices in initPage, so it
            // is refreshed only then.
            if (functionLibrary.IsHart(arg))
                sgDropdownListFalse.UpdateValue();

            // Runs last so that positions are computed after the controls have been refreshed.
            updateVisibleControls();
        }

        /// <summary>
        /// Only positions and the read-only flag change here; each box's Visible flag is used as
        /// found. The interface-distance box is never moved, so every position is derived from
        /// fixed anchors and repeated calls give the same layout.
        /// </summary>
        private void updateVisibleControls()
        {
            P3BarFunctions functionLibrary = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // Sensor distance takes the same slot as interface distance. Zero and Span take the
            // rows of the two "corresponds to" boxes, so whichever of them is visible appears in
            // the same place.
            int top = sgTextBoxInterfaceDistance.Top;
            // Worked case with the designer positions: the interface-distance box sits at x 48, y
            // 304. Sensor distance moves to y 304, Zero to y 144 (the LevelCorMax row) and Span to
            // y 240 (the LevelCorMin row), all at x 48.
            int left = sgTextBoxInterfaceDistance.Left;
            sgTextBoxSensorDistance.Top = top;
            sgTextBoxZero.Top = sgTextBoxLevelCorMax.Top;
            sgTextBoxSpan.Top = sgTextBoxLevelCorMin.Top;
            sgTextBoxZero.Left = left;
            sgTextBoxSpan.Left = left;

            if (functionLibrary.IsZeroSpanVisible(arg))
            {
                // The current boxes move one 24 px row, the height of one control, below Span and
                // Zero when the zero/span pair is shown.
                sgTextBoxCurrentMax.Top = sgTextBoxSpan.Top + 24;
                // Continuing the example, CurrentMax moves to 240 + 24 = 264 below Span and
                // CurrentMin to 144 + 24 = 168 below Zero. When the pair is hidden, the current
                // boxes keep their designer rows.
                sgTextBoxCurrentMin.Top = sgTextBoxZero.Top + 24;
            }

            P3BarFunctions.Application appl = (P3BarFunctions.Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;

            // When neither distance box nor Zero is visible, the current-output block moves up
            // into the free distance slot. Otherwise it sits one 32 px row lower.
            if (!sgTextBoxInterfaceDistance.Visible && !sgTextBoxSensorDistance.Visible && !sgTextBoxZero.Visible)
            {
                // With top 304, the heading goes to 304 and the dropdown to 336. In the other
                // branch they go to 336 and 368.
                sgLabelCurrentOutput.Top = top;
                sgDropdownListFalse.Top = top + 32;
            }
            else
            {
                sgLabelCurrentOutput.Top = top + 32;
                sgDropdownListFalse.Top = top + 64;
            }

            // The live measured value is display-only here, although the designer creates it as
            // editable.
            sgTextBoxPhysicalValue.Readonly = true;
        }

        /// <summary>
        /// Called only from initPage's HART branch, so the IsHart check inside passes there. It is
        /// not called after the upload, so the mA texts reflect the gradient type held when the
        /// page opened.
        /// </summary>
        private void showCurrentMinMax()
        {
            P3Functions functionsP3P = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // Whether the current values are shown depends on CurrentMinMaxAdjVisible. The values
            // themselves are filled in only for HART devices.
            bool newVisible = functionsP3P.CurrentMinMaxAdjVisible(arg);

            sgTextBoxCurrentMax.Visible = newVisible;
            sgTextBoxCurrentMin.Visible = newVisible;

            if (functionsP3P.IsHart(arg))
            {
                // Gradient type 0 maps 100 % to 20 mA and 0 % to 4 mA. Any other value swaps them,
                // giving 100 % = 4 mA and 0 % = 20 mA.
                if(arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt == 0)
                {
                    sgTextBoxCurrentMax.CurrentValue = "20";
                    sgTextBoxCurrentMin.CurrentValue = "4";
                }
                else
                {
                    sgTextBoxCurrentMax.CurrentValue = "4";
                    sgTextBoxCurrentMin.CurrentValue = "20";            
                }
            }
        }

        #endregion

        private void sgTextBoxLevelMax_ValueChanged(object sender, System.EventArgs e)
        {
            sgTextBoxLevelMax.OnValueChanged();
            // Every edit handler sets downloadRequired, and StartAsynchronousAction reads it to
            // decide whether to write to the device.
            downloadRequired = true;
        }

        /// <summary>
        /// The same pattern as the other edit handlers: the control applies its own change first,
        /// then the page marks a download as due.
        /// </summary>
        private void sgTextBoxLevelCorMax_ValueChanged(object sender, System.EventArgs e)
        {
            sgTextBoxLevelCorMax.OnValueChanged();
            downloadRequired = true;
        }

        private void sgTextBoxLevelMin_ValueChanged(object sender, System.EventArgs e)
        {
            sgTextBoxLevelMin.OnValueChanged();
            downloadRequired = true;
        }

        private void sgTextBoxLevelCorMin_ValueChanged(object sender, System.EventArgs e)
        {
            sgTextBoxLevelCorMin.OnValueChanged();
            downloadRequired = true;
        }

        /// <summary>
        /// A generator is fetched by name and re-initialized on every call with the Bitmaps folder
        /// under the DTM path, the view settings, the current variables and the dictionary. Its
        /// picture for an empty key replaces the displayed image.
        /// </summary>
        private void showInfo()
        {
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorAdjBar80Assistant");
            // The path is built by concatenating with backslashes, so DtmPath must not already end
            // in a separator, and the folder passed in always ends with one.
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            pictureBoxAdjLevel.Image = pictGen.GetPicture("");
        }

        private void AdjustmentPageBar80_Resize(object sender, System.EventArgs e)
        {
            // The progress display is redrawn so it fits the new width.
            showProgressStep();
        }

        private void sgTextBoxZero_ValueChanged(object sender, System.EventArgs e)
        {
            sgTextBoxZero.OnValueChanged();
            // After a zero edit, the Span box is re-read so it shows the value the data model now
            // holds.
            sgTextBoxSpan.UpdateValue();
            downloadRequired = true;
        }

        /// <summary>
        /// Unlike a Zero edit, a Span edit does not refresh any other box.
        /// </summary>
        private void sgTextBoxSpan_ValueChanged(object sender, System.EventArgs e)
        {
            sgTextBoxSpan.OnValueChanged();
            downloadRequired = true;
        }

        /// <summary>
        /// Only reachable on HART devices, because the dropdown is hidden and never bound
        /// elsewhere.
        /// </summary>
        private void sgDropdownListFalse_ValueChanged(object sender, System.EventArgs e)
        {
            sgDropdownListFalse.OnValueChanged();
            downloadRequired = true;
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            string returnString = "";
            // The tick turns the timer off while the request runs and on again afterwards, so an
            // UpdateDynValues request goes out about every 1000 ms.
            timer1.Enabled = false;
            // The three names are joined by commas in the order value, unit, status. The answer
            // comes back through CallbackMessage as a dynamicValues result, not through
            // returnString.
            base.onAction("UpdateDynValues",
                parNameMW + "," + parNameMWUnit + "," + parNameMWStatus,
                ref returnString);
            timer1.Enabled = true;
        }

        /// <summary>
        /// The interface-distance and sensor-distance handlers follow the same pattern and share
        /// one screen slot, so whichever box is visible receives the edit.
        /// </summary>
        private void sgTextBoxInterfaceDistance_ValueChanged(object sender, EventArgs e)
        {
            sgTextBoxInterfaceDistance.OnValueChanged();
            downloadRequired = true;
        }

        private void sgTextBoxSensorDistance_ValueChanged(object sender, EventArgs e)
        {
            sgTextBoxSensorDistance.OnValueChanged();
            downloadRequired = true;
        }

    }
}
