/*
 * Shows a device's name, serial number and tag in a step-by-step setup page, lets the user edit
 * the tag, say whether the probe was shortened, and enter or automatically calculate a new probe
 * length, and on Profibus shows and edits the device address. initPage sets texts, links the boxes
 * to instance variables, lays out the controls and, when communication is possible, starts a
 * non-synchronized upload with forward navigation blocked. CallbackMessage receives communication
 * results, matches them by job type name and refreshes the controls through updateControls, which
 * ends in updateVisibleControls. Edits set downloadRequired, and StartAsynchronousAction later
 * downloads the changed values. The fields probeLength, LockState and downloadRequired carry state
 * between these paths.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.sgControls;
namespace ZALVAREN.EddDtmSuite.Runtime
{
    namespace GUI 
    {
        /// <summary>
        /// Summary description for DeviceDataPage.
        /// </summary>
        public class DeviceDataPage : AssistentPageBase
        {
			#region private variables
            /// <summary>
            /// Set to true by edits of the tag, the new length or the address, and by a successful
            /// automatic length calculation. StartAsynchronousAction reads it to decide whether a
            /// download is started.
            /// </summary>
            private bool downloadRequired;
            private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgDropdownListSL;
            private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxNewSL;
            private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxDevName;
            private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxSnr;
            private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxTAG;
            private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelSLen;
            private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelHeader;
            private System.Windows.Forms.ImageList imageList1;
            private System.Windows.Forms.Button buttonAuto;
            private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelAuto;
            private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteNameInfo;
            private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteButton;
            private System.ComponentModel.IContainer components;
            private System.Windows.Forms.PictureBox pictureBoxProbeType;
            /// <summary>
            /// Created in showInfo and used there to build the probe picture.
            /// </summary>
            private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
            private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxDevAddress;
            private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgAddressConfig;
            /// <summary>
            /// Replaced in initPage by the lock state from the online info and again by each ident
            /// result. After a successful upload, lockedNotSIL disables the probe choice and blocks
            /// forward navigation.
            /// </summary>
            private DeviceLockStates LockState = DeviceLockStates.parameterizationNotSIL;
            private double probeLength = 0d;
            private int oldAdr = 0;
			#endregion

            // Constructor, Initialize Page when loading
            public DeviceDataPage()
            {
                //
                // Required for Win Form Designer support
                //
                InitializeComponent();
                //
                // Add custom initialization here
                //
                minimumSize = new Size(500, 300);
            }

            // Clean up all used components
            protected override void Dispose(bool disposing)
            {
                // Managed components are disposed only on an explicit Dispose call, not from a
                // finalizer.
                if (disposing)
                {
                    // components holds the image list created in InitializeComponent, so disposing
                    // it also disposes that list.
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                // The base page releases its own panels and resources after this class's
                // components.
                base.Dispose(disposing);
            }

            #region Komponenten-Designer generierter Code

            /// <summary>
            /// Erforderliche Methode fï¿½r die Designerunterstï¿½tzung.
            /// Der Inhalt der Methode darf nicht mit dem Code-Editor geï¿½ndert werden.
            /// </summary>
            private void InitializeComponent()
            {
                this.components = new System.ComponentModel.Container();
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DeviceDataPage));
                this.sgTextBoxDevName = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
                this.sgTextBoxSnr = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
                this.sgTextBoxTAG = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
                this.sgDropdownListSL = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
                this.sgTextBoxNewSL = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
                this.sgLabelSLen = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
                this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
                this.imageList1 = new System.Windows.Forms.ImageList(this.components);
                this.buttonAuto = new System.Windows.Forms.Button();
                this.sgLabelAuto = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
                this.pictureBoxProbeType = new System.Windows.Forms.PictureBox();
                this.sgNoteNameInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
                this.sgNoteButton = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
                this.sgTextBoxDevAddress = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
                this.sgAddressConfig = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
                this.panelPicture.SuspendLayout();
                this.panelHeader.SuspendLayout();
                this.SuspendLayout();
                // 
                // panelPicture
                // 
                this.panelPicture.Controls.Add(this.sgAddressConfig);
                this.panelPicture.Controls.Add(this.sgTextBoxDevAddress);
                this.panelPicture.Controls.Add(this.pictureBoxProbeType);
                this.panelPicture.Controls.Add(this.sgNoteNameInfo);
                this.panelPicture.Controls.Add(this.buttonAuto);
                this.panelPicture.Controls.Add(this.sgLabelHeader);
                this.panelPicture.Controls.Add(this.sgLabelSLen);
                this.panelPicture.Controls.Add(this.sgDropdownListSL);
                this.panelPicture.Controls.Add(this.sgTextBoxTAG);
                this.panelPicture.Controls.Add(this.sgTextBoxSnr);
                this.panelPicture.Controls.Add(this.sgTextBoxDevName);
                this.panelPicture.Controls.Add(this.sgTextBoxNewSL);
                this.panelPicture.Controls.Add(this.sgLabelAuto);
                this.panelPicture.Controls.Add(this.sgNoteButton);
                this.panelPicture.Name = "panelPicture";
                this.panelPicture.Size = new System.Drawing.Size(800, 544);
                this.panelPicture.Controls.SetChildIndex(this.sgNoteButton, 0);
                this.panelPicture.Controls.SetChildIndex(this.sgLabelAuto, 0);
                this.panelPicture.Controls.SetChildIndex(this.sgTextBoxNewSL, 0);
                this.panelPicture.Controls.SetChildIndex(this.sgTextBoxDevName, 0);
                this.panelPicture.Controls.SetChildIndex(this.sgTextBoxSnr, 0);
                this.panelPicture.Controls.SetChildIndex(this.sgTextBoxTAG, 0);
                this.panelPicture.Controls.SetChildIndex(this.sgDropdownListSL, 0);
                this.panelPicture.Controls.SetChildIndex(this.sgLabelSLen, 0);
                this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
                this.panelPicture.Controls.SetChildIndex(this.buttonAuto, 0);
                this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
                this.panelPicture.Controls.SetChildIndex(this.sgNoteNameInfo, 0);
                this.panelPicture.Controls.SetChildIndex(this.pictureBoxProbeType, 0);
                this.panelPicture.Controls.SetChildIndex(this.sgTextBoxDevAddress, 0);
                this.panelPicture.Controls.SetChildIndex(this.sgAddressConfig, 0);
                // 
                // panelEdit
                // 
                this.panelEdit.Location = new System.Drawing.Point(0, 576);
                this.panelEdit.Name = "panelEdit";
                this.panelEdit.Size = new System.Drawing.Size(800, 16);
                // 
                // panelHeader
                // 
                this.panelHeader.Name = "panelHeader";
                this.panelHeader.Size = new System.Drawing.Size(800, 32);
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
                this.vvoProgressBar1.Size = new System.Drawing.Size(800, 36);
                // 
                // sgTextBoxDevName
                // 
                this.sgTextBoxDevName.CurrentUnit = "";
                this.sgTextBoxDevName.CurrentValue = null;
                this.sgTextBoxDevName.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
                this.sgTextBoxDevName.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
                this.sgTextBoxDevName.FormatInfo = 0;
                this.sgTextBoxDevName.HelpLink = null;
                this.sgTextBoxDevName.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.OneStep;
                this.sgTextBoxDevName.Label = "Gerätename";
                this.sgTextBoxDevName.Location = new System.Drawing.Point(8, 104);
                this.sgTextBoxDevName.MeasValueStatus = 0;
                this.sgTextBoxDevName.MeasValueStatusSymbolInfo = "";
                this.sgTextBoxDevName.Name = "sgTextBoxDevName";
                this.sgTextBoxDevName.Readonly = true;
                this.sgTextBoxDevName.Size = new System.Drawing.Size(640, 24);
                this.sgTextBoxDevName.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
                this.sgTextBoxDevName.TabIndex = 0;
                this.sgTextBoxDevName.ToolTip = null;
                this.sgTextBoxDevName.ToolTipStatus = null;
                this.sgTextBoxDevName.ValueForeColor = System.Drawing.SystemColors.ControlText;
                // 
                // sgTextBoxSnr
                // 
                this.sgTextBoxSnr.CurrentUnit = "";
                this.sgTextBoxSnr.CurrentValue = null;
                this.sgTextBoxSnr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
                this.sgTextBoxSnr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
                this.sgTextBoxSnr.FormatInfo = 0;
                this.sgTextBoxSnr.HelpLink = null;
                this.sgTextBoxSnr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.OneStep;
                this.sgTextBoxSnr.Label = "Seriennummer";
                this.sgTextBoxSnr.Location = new System.Drawing.Point(8, 136);
                this.sgTextBoxSnr.MeasValueStatus = 0;
                this.sgTextBoxSnr.MeasValueStatusSymbolInfo = "";
                this.sgTextBoxSnr.Name = "sgTextBoxSnr";
                this.sgTextBoxSnr.Readonly = true;
                this.sgTextBoxSnr.Size = new System.Drawing.Size(640, 24);
                this.sgTextBoxSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
                this.sgTextBoxSnr.TabIndex = 1;
                this.sgTextBoxSnr.ToolTip = null;
                this.sgTextBoxSnr.ToolTipStatus = null;
                this.sgTextBoxSnr.ValueForeColor = System.Drawing.SystemColors.ControlText;
                // 
                // sgTextBoxTAG
                // 
                this.sgTextBoxTAG.CurrentUnit = "";
                this.sgTextBoxTAG.CurrentValue = null;
                this.sgTextBoxTAG.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
                this.sgTextBoxTAG.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
                this.sgTextBoxTAG.FormatInfo = 0;
                this.sgTextBoxTAG.HelpLink = null;
                this.sgTextBoxTAG.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.OneStep;
                this.sgTextBoxTAG.Label = "Messstellenname";
                this.sgTextBoxTAG.Location = new System.Drawing.Point(8, 168);
                this.sgTextBoxTAG.MeasValueStatus = 0;
                this.sgTextBoxTAG.MeasValueStatusSymbolInfo = "";
                this.sgTextBoxTAG.Name = "sgTextBoxTAG";
                this.sgTextBoxTAG.Readonly = false;
                this.sgTextBoxTAG.Size = new System.Drawing.Size(640, 24);
                this.sgTextBoxTAG.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
                this.sgTextBoxTAG.TabIndex = 2;
                this.sgTextBoxTAG.ToolTip = null;
                this.sgTextBoxTAG.ToolTipStatus = null;
                this.sgTextBoxTAG.ValueForeColor = System.Drawing.SystemColors.ControlText;
                this.sgTextBoxTAG.ValueChanged += new System.EventHandler(this.sgTextBoxTAG_ValueChanged);
                // 
                // sgDropdownListSL
                // 
                this.sgDropdownListSL.CurrentValue = null;
                this.sgDropdownListSL.CurrentValueId = -1;
                this.sgDropdownListSL.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
                this.sgDropdownListSL.HelpLink = null;
                this.sgDropdownListSL.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.TwoSteps;
                this.sgDropdownListSL.Label = "Sondenlänge geändert?";
                this.sgDropdownListSL.Location = new System.Drawing.Point(8, 288);
                this.sgDropdownListSL.MeasValueStatus = 0;
                this.sgDropdownListSL.MeasValueStatusSymbolInfo = "";
                this.sgDropdownListSL.Name = "sgDropdownListSL";
                this.sgDropdownListSL.Size = new System.Drawing.Size(640, 24);
                this.sgDropdownListSL.Sorted = false;
                this.sgDropdownListSL.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
                this.sgDropdownListSL.TabIndex = 5;
                this.sgDropdownListSL.ToolTip = null;
                this.sgDropdownListSL.ToolTipStatus = null;
                this.sgDropdownListSL.ValueChanged += new System.EventHandler(this.sgDropdownListSL_ValueChanged);
                // 
                // sgTextBoxNewSL
                // 
                this.sgTextBoxNewSL.CurrentUnit = "";
                this.sgTextBoxNewSL.CurrentValue = null;
                this.sgTextBoxNewSL.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
                this.sgTextBoxNewSL.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
                this.sgTextBoxNewSL.FormatInfo = 0;
                this.sgTextBoxNewSL.HelpLink = null;
                this.sgTextBoxNewSL.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.TwoSteps;
                this.sgTextBoxNewSL.Label = "Sensorlänge ab Dichtfläche";
                this.sgTextBoxNewSL.Location = new System.Drawing.Point(8, 320);
                this.sgTextBoxNewSL.MeasValueStatus = 0;
                this.sgTextBoxNewSL.MeasValueStatusSymbolInfo = "";
                this.sgTextBoxNewSL.Name = "sgTextBoxNewSL";
                this.sgTextBoxNewSL.Readonly = false;
                this.sgTextBoxNewSL.Size = new System.Drawing.Size(640, 24);
                this.sgTextBoxNewSL.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
                this.sgTextBoxNewSL.TabIndex = 6;
                this.sgTextBoxNewSL.ToolTip = null;
                this.sgTextBoxNewSL.ToolTipStatus = null;
                this.sgTextBoxNewSL.ValueForeColor = System.Drawing.SystemColors.ControlText;
                this.sgTextBoxNewSL.ValueChanged += new System.EventHandler(this.sgTextBoxNewSL_ValueChanged);
                // 
                // sgLabelSLen
                // 
                this.sgLabelSLen.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.sgLabelSLen.HelpLink = null;
                this.sgLabelSLen.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.OneStep;
                this.sgLabelSLen.Label = "Sondenlänge";
                this.sgLabelSLen.Location = new System.Drawing.Point(8, 256);
                this.sgLabelSLen.MeasValueStatus = 0;
                this.sgLabelSLen.MeasValueStatusSymbolInfo = "";
                this.sgLabelSLen.Name = "sgLabelSLen";
                this.sgLabelSLen.Size = new System.Drawing.Size(640, 24);
                this.sgLabelSLen.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
                this.sgLabelSLen.TabIndex = 25;
                this.sgLabelSLen.ToolTip = null;
                this.sgLabelSLen.ToolTipStatus = null;
                // 
                // sgLabelHeader
                // 
                this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.sgLabelHeader.HelpLink = null;
                this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
                this.sgLabelHeader.Label = "Gerätekonfiguration";
                this.sgLabelHeader.Location = new System.Drawing.Point(8, 56);
                this.sgLabelHeader.MeasValueStatus = 0;
                this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
                this.sgLabelHeader.Name = "sgLabelHeader";
                this.sgLabelHeader.Size = new System.Drawing.Size(640, 24);
                this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
                this.sgLabelHeader.TabIndex = 26;
                this.sgLabelHeader.ToolTip = null;
                this.sgLabelHeader.ToolTipStatus = null;
                // 
                // imageList1
                // 
                this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
                this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
                // 
                // buttonAuto
                // 
                this.buttonAuto.FlatStyle = System.Windows.Forms.FlatStyle.System;
                this.buttonAuto.Location = new System.Drawing.Point(416, 352);
                this.buttonAuto.Name = "buttonAuto";
                this.buttonAuto.Size = new System.Drawing.Size(112, 24);
                this.buttonAuto.TabIndex = 29;
                this.buttonAuto.Text = "Jetzt durchführen";
                this.buttonAuto.Click += new System.EventHandler(this.buttonAuto_Click);
                // 
                // sgLabelAuto
                // 
                this.sgLabelAuto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.sgLabelAuto.HelpLink = null;
                this.sgLabelAuto.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.TwoSteps;
                this.sgLabelAuto.Label = "Sondenlänge automatisch bestimmen";
                this.sgLabelAuto.Location = new System.Drawing.Point(8, 352);
                this.sgLabelAuto.MeasValueStatus = 0;
                this.sgLabelAuto.MeasValueStatusSymbolInfo = "";
                this.sgLabelAuto.Name = "sgLabelAuto";
                this.sgLabelAuto.Size = new System.Drawing.Size(640, 24);
                this.sgLabelAuto.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
                this.sgLabelAuto.TabIndex = 30;
                this.sgLabelAuto.ToolTip = null;
                this.sgLabelAuto.ToolTipStatus = null;
                // 
                // pictureBoxProbeType
                // 
                this.pictureBoxProbeType.BackColor = System.Drawing.Color.White;
                this.pictureBoxProbeType.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxProbeType.Image")));
                this.pictureBoxProbeType.Location = new System.Drawing.Point(560, 240);
                this.pictureBoxProbeType.Name = "pictureBoxProbeType";
                this.pictureBoxProbeType.Size = new System.Drawing.Size(312, 192);
                this.pictureBoxProbeType.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
                this.pictureBoxProbeType.TabIndex = 34;
                this.pictureBoxProbeType.TabStop = false;
                // 
                // sgNoteNameInfo
                // 
                this.sgNoteNameInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Message;
                this.sgNoteNameInfo.HelpLink = null;
                this.sgNoteNameInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.TwoSteps;
                this.sgNoteNameInfo.Label = "Maximal 19 Zeichen. Es können Klein-, Großbuchstaben ...";
                this.sgNoteNameInfo.Location = new System.Drawing.Point(8, 200);
                this.sgNoteNameInfo.MeasValueStatus = 0;
                this.sgNoteNameInfo.MeasValueStatusSymbolInfo = "";
                this.sgNoteNameInfo.Name = "sgNoteNameInfo";
                this.sgNoteNameInfo.Size = new System.Drawing.Size(640, 48);
                this.sgNoteNameInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
                this.sgNoteNameInfo.TabIndex = 36;
                this.sgNoteNameInfo.ToolTip = null;
                this.sgNoteNameInfo.ToolTipStatus = null;
                // 
                // sgNoteButton
                // 
                this.sgNoteButton.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Message;
                this.sgNoteButton.HelpLink = null;
                this.sgNoteButton.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.TwoSteps;
                this.sgNoteButton.Label = "Eine automatische Sondenlängenbestimmung ist nur möglich,";
                this.sgNoteButton.Location = new System.Drawing.Point(48, 384);
                this.sgNoteButton.MeasValueStatus = 0;
                this.sgNoteButton.MeasValueStatusSymbolInfo = "";
                this.sgNoteButton.Name = "sgNoteButton";
                this.sgNoteButton.Size = new System.Drawing.Size(600, 40);
                this.sgNoteButton.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
                this.sgNoteButton.TabIndex = 37;
                this.sgNoteButton.ToolTip = null;
                this.sgNoteButton.ToolTipStatus = null;
                 
                // 
                // sgTextBoxDevAddress
                // 
                this.sgTextBoxDevAddress.CurrentUnit = "";
                this.sgTextBoxDevAddress.CurrentValue = null;
                this.sgTextBoxDevAddress.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
                this.sgTextBoxDevAddress.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
                this.sgTextBoxDevAddress.FormatInfo = 0;
                this.sgTextBoxDevAddress.HelpLink = null;
                this.sgTextBoxDevAddress.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.OneStep;
                this.sgTextBoxDevAddress.Label = "Geräteadresse";
                this.sgTextBoxDevAddress.Location = new System.Drawing.Point(8, 472);
                this.sgTextBoxDevAddress.MeasValueStatus = 0;
                this.sgTextBoxDevAddress.MeasValueStatusSymbolInfo = "";
                this.sgTextBoxDevAddress.Name = "sgTextBoxDevAddress";
                this.sgTextBoxDevAddress.Readonly = false;
                this.sgTextBoxDevAddress.Size = new System.Drawing.Size(640, 24);
                this.sgTextBoxDevAddress.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
                this.sgTextBoxDevAddress.TabIndex = 38;
                this.sgTextBoxDevAddress.ToolTip = null;
                this.sgTextBoxDevAddress.ToolTipStatus = null;
                this.sgTextBoxDevAddress.ValueForeColor = System.Drawing.SystemColors.ControlText;
                this.sgTextBoxDevAddress.ValueChanged += new System.EventHandler(this.sgTextBoxDevAddress_ValueChanged);
                // 
                // sgAddressConfig
                // 
                this.sgAddressConfig.CurrentUnit = "";
                this.sgAddressConfig.CurrentValue = null;
                this.sgAddressConfig.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Long;
                this.sgAddressConfig.Format = ZALVAREN.EddDtmSuite.sgControls.Format.AlphaNumerical;
                this.sgAddressConfig.FormatInfo = 0;
                this.sgAddressConfig.HelpLink = null;
                this.sgAddressConfig.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.OneStep;
                this.sgAddressConfig.Label = "Adresseinstellung";
                this.sgAddressConfig.Location = new System.Drawing.Point(8, 504);
                this.sgAddressConfig.MeasValueStatus = 0;
                this.sgAddressConfig.MeasValueStatusSymbolInfo = "";
                this.sgAddressConfig.Name = "sgAddressConfig";
                this.sgAddressConfig.Readonly = false;
                this.sgAddressConfig.Size = new System.Drawing.Size(640, 24);
                this.sgAddressConfig.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
                this.sgAddressConfig.TabIndex = 39;
                this.sgAddressConfig.ToolTip = null;
                this.sgAddressConfig.ToolTipStatus = null;
                this.sgAddressConfig.ValueForeColor = System.Drawing.SystemColors.ControlText;
                // 
                // DeviceDataPage
                // 
                this.BackColor = System.Drawing.Color.White;
                this.Name = "DeviceDataPage";
                this.Size = new System.Drawing.Size(800, 592);
                this.Resize += new System.EventHandler(this.DeviceDataPage_Resize);
                this.panelPicture.ResumeLayout(false);
                this.panelHeader.ResumeLayout(false);
                this.ResumeLayout(false);

            }
            #endregion Komponenten-Designer generierter Code
            /// <summary>
            /// validate actually shown page 
            /// </summary>
            /// <returns></returns>
            public override bool ValidatePage()
            {
                // Validation always succeeds and releases any block on moving forward.
                navigator.BlockStepForward = false;
                return true;
            }

            /// <summary>
            /// initialize actual page
            /// </summary>
            protected override bool initPage()
            {
                //Initialize header
                labelHeader.Text = "Quick Setup VEGAFLEX 80 (Gerätekonfiguration)";
                // The header panel is shown in the system control color, while the content panel
                // below is white.
                panelHeader.Visible = true;
                panelHeader.BackColor = System.Drawing.SystemColors.Control;
                //Initialize Footer
                panelEdit.Visible = false;
                // With the footer hidden and its height set to zero, the docked picture panel
                // fills the whole page area.
                panelPicture.Dock = DockStyle.Fill;
                panelPicture.BackColor = Color.White;
                panelEdit.Height = 0;
                // The navigator must be a SetupAssiNavigator, or these casts throw.
                InitProgressInfo(((SetupAssiNavigator)navigator).MaxStep, ((SetupAssiNavigator)navigator).CurrentStep, ((SetupAssiNavigator)navigator).CurrentPageInfo);
                // The same progress drawing runs again on every resize through
                // DeviceDataPage_Resize.
                showProgressStep();

                // The designer's German labels are replaced here by texts from the dictionary,
                // looked up by their keys.
                sgLabelHeader.Label = arg.Dictionary.Text("editorA_sId_120104_114144");
                sgTextBoxDevName.Label = arg.Dictionary.Text("28");
                sgTextBoxSnr.Label = arg.Dictionary.Text("1099");
                sgTextBoxTAG.Label = arg.Dictionary.Text("editorB_sId_235");
                sgLabelSLen.Label = arg.Dictionary.Text("4702");
                sgDropdownListSL.Label = arg.Dictionary.Text("editorA_sId_120104_112210");
                sgTextBoxNewSL.Label = arg.Dictionary.Text("editorA_sId_120104_112825");
                sgLabelAuto.Label = arg.Dictionary.Text("editorA_sId_120104_112416");
                buttonAuto.Text = arg.Dictionary.Text("editorA_sId_120116_144207");
                sgNoteButton.Label = arg.Dictionary.Text("editorA_sId_120109_082338");
                sgNoteNameInfo.Label = arg.Dictionary.Text("editorA_sId_120109_082602");

                // The length as read when the page opens. updateVisibleControls writes it back
                // when the user says the probe was not shortened, and a successful automatic
                // calculation replaces it.
                probeLength = arg.Variables.GetVariable("ProbeFlex_Length").ValueDbl;
                // Each box is linked to the variable of that name. updateControls later calls
                // UpdateValue on these same boxes to refresh what they show.
                sgTextBoxDevName.Initialize("DeviceName", arg);
                sgTextBoxSnr.Initialize("Serialnumber", arg);
                sgTextBoxTAG.Initialize("DeviceTag", arg);
                // The new-length box uses the same variable, ProbeFlex_Length, that probeLength
                // was just read from.
                sgTextBoxNewSL.Initialize("ProbeFlex_Length", arg);
                // The two entries get ids 1 and 2. updateVisibleControls compares CurrentValueId
                // with ProbeLengthDpS values to decide what is shown.
                sgDropdownListSL.Add(1, arg.Dictionary.Text("1"));
                sgDropdownListSL.Add(2, arg.Dictionary.Text("2"));
                // The page starts with the probe marked as unchanged, so the length box and the
                // auto button are hidden until the user picks the other entry.
                sgDropdownListSL.CurrentValueId = (int)ProbeLengthDpS.UnchangedButRepeatFirbatorMapping;

                // Device Address Config and Device Address
                ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                // The bus type comes from the device type id. updateControls derives it again in
                // the same way.
                ZalvarenSubDeviceId.BusTypes busType = subDev.BusType;
                if (busType == ZalvarenSubDeviceId.BusTypes.pb)   // only for Profibus
                {
                    // Only in this branch do the address box and the writability box get a
                    // variable, so updateControls refreshes them only for Profibus as well.
                    sgTextBoxDevAddress.Label = arg.Dictionary.Text("2236");
                    sgTextBoxDevAddress.Initialize("PA_PB_DeviceAddress_Data", arg);
                    this.sgTextBoxDevAddress.Visible = true;
                    this.sgAddressConfig.Visible = true;

                    // The address as read when the page opens.
                    oldAdr = arg.Variables.GetVariable("PA_PB_DeviceAddress_Data").ValueInt;

                    // A writability value of 0 disables address editing. Any other value leaves it
                    // enabled.
                    if (arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueInt == 0)
                        sgTextBoxDevAddress.Enabled = false;

                    // The address writability is shown as a value. It cannot be changed on this
                    // page.
                    sgAddressConfig.Initialize("PA_PB_DeviceAddressWritability_Data", arg);
                    // The writability setting is always shown read-only. updateControls disables
                    // it again after each refresh.
                    sgAddressConfig.Enabled = false;
                    sgAddressConfig.Label = arg.Dictionary.Text("editorA_sId_424");

                    // For Profibus the address controls are placed below the name note, and every
                    // later control is moved down by the height of the one above it plus an 8
                    // pixel gap.
                    sgTextBoxDevAddress.Top = sgNoteNameInfo.Top + sgNoteNameInfo.Height + 8;
                    // Example with the designer values, where the name note has top 200 and height
                    // 48: the address box goes to 256, the config box to 288, the length label to
                    // 320, the dropdown to 352, the length box to 384, the auto label to 416 and
                    // the note to 448.
                    sgAddressConfig.Top = sgTextBoxDevAddress.Top + sgTextBoxDevAddress.Height + 8;
                    sgLabelSLen.Top = sgAddressConfig.Top + sgAddressConfig.Height + 8;
                    sgDropdownListSL.Top = sgLabelSLen.Top + sgLabelSLen.Height + 8;
                    sgTextBoxNewSL.Top = sgDropdownListSL.Top + sgDropdownListSL.Height + 8;
                    sgLabelAuto.Top = sgTextBoxNewSL.Top + sgTextBoxNewSL.Height + 8;
                    sgNoteButton.Top = sgLabelAuto.Top + sgLabelAuto.Height + 8;
                    // The button is placed on the same row as its label, not below it.
                    buttonAuto.Top = sgLabelAuto.Top;
                    // A fixed top position for the picture.
                    pictureBoxProbeType.Top = 320;
                }
                else
                {
                    // Outside Profibus both address controls are hidden and keep their designer
                    // positions. The probe controls then stay at their designer tops.
                    this.sgTextBoxDevAddress.Visible = false;
                    this.sgAddressConfig.Visible = false;
                }

                // The lock state is taken before updateControls runs. A later GetIdentNoLock
                // result replaces it.
                LockState = arg.Context.OnlineInfo.LockState;
                // This first refresh shows the values already held in arg.Variables, before any
                // upload result arrives. It also applies the unchanged-probe visibility through
                // updateVisibleControls.
                updateControls();
                // The probe picture is built only here, from the variables as they are when the
                // page opens.
                showInfo();

                // Without communication no upload is started and forward navigation is not blocked
                // here, so the page shows only the stored values.
                if (arg.Context.CommunicationPossible)
                {
                    // The cast throws if the functions for this namespace are not a P3Functions.
                    P3Functions fd = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                    // The result string of onAction is passed by reference but is not examined
                    // after the call.
                    string res = "";
					// Values to read from the device when the page opens. The two address
					// variables are added for Profibus PA only, because only that bus type shows
					// the address controls.
					string varNames = "DeviceUnit,DeviceName,Serialnumber,DeviceTag,ProbeFlex_Length,Pin,ApplicationLocked";
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb)   // only for Profibus
                        varNames += ",PA_PB_DeviceAddress_Data,PA_PB_DeviceAddressWritability_Data";

                    // Forward navigation stays blocked while the non-synchronized upload runs.
                    // ValidatePage clears the block again.
                    navigator.BlockStepForward = true;
                    // The host is told about the changed navigation state before the upload
                    // starts.
                    onDataChanged();
                    // The names are sent as one comma-separated string. The upload runs without
                    // synchronization, so its result comes back later through CallbackMessage.
                    onAction("UploadNonSync", varNames, ref res);
                }

                return true;
            }

            /// <summary>
            /// Handles the results of communication jobs. Job types are matched by their name
            /// string. The method always returns "1", whatever the job type and whether it
            /// succeeded.
            /// </summary>
            public override String CallbackMessage(String messageType, Object messageData)
            {
                // Messages that are not a CommServiceResult are ignored, and messageType itself is
                // never looked at.
                if (messageData is CommServiceResult)
                {
                    CommServiceResult csr = messageData as CommServiceResult;

                    // Each job type is checked in its own if, by comparing with the enum name as a
                    // string. One result matches at most one branch.
                    if (csr.JobType == CommJob.JobTypes.ident.ToString())
                    {
                        CsrDeviceIdent csd = csr.SpecificData as CsrDeviceIdent;
                        // csd is not checked for null. SpecificData has to hold a CsrDeviceIdent
                        // for this job type.
                        LockState = (DeviceLockStates)csd.LockState;
                    }

                    if (csr.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
                    {
                        // Only a Success value of exactly 1 counts as success. Any other value
                        // takes the error path.
                        if (csr.Success == 1)
                        {
                            // After the upload the device length becomes the value that
                            // updateVisibleControls restores.
                            probeLength = arg.Variables.GetVariable("ProbeFlex_Length").ValueDbl;
                            // The refresh ends in updateVisibleControls. When the probe is marked
                            // unchanged, it writes the just-read length back as a user change.
                            updateControls();

                            // If the device is locked by another party, the result is shown but
                            // the probe choice is disabled and the wizard cannot move forward.
                            if (LockState == DeviceLockStates.lockedNotSIL)
                            {
                                sgDropdownListSL.Enabled = false;
                                arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("editorA_sId_120531_153454"));
                                navigator.BlockStepForward = true;
                            }
                            else
                                navigator.BlockStepForward = false;

                            // This is called in both lock cases, so the host sees the new
                            // BlockStepForward value.
                            onDataChanged();
                        }
                        else
                        {
                            // On failure the forward block set in initPage stays in place, so the
                            // user cannot move on from this page.
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editorB_sId_248"));
                        }
                    }

                    // result of a download
                    if (csr.JobType == CommJob.JobTypes.downloadGui.ToString())
                    {
                        if (csr.Success == 1)
                        {
                            // This ends the download started in StartAsynchronousAction. On
                            // failure only the message is shown.
                            onAsyncActionFinished(true);
                        }
                        else
                        {
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editorB_sId_248"));
                        }
                    }

                    // buttonAuto_Click starts this job by sending the ProbeLenCalculate action.
                    if (csr.JobType == CommJob.JobTypes.probeLenCalculate.ToString())
                    {
                        if (csr.Success == 1)
                        {
                            // The vendor-specific result is a string that holds the new length. It
                            // is marked as changed on the device, and downloadRequired makes the
                            // next step write it back.
                            arg.Variables.GetVariable("ProbeFlex_Length").ValueStr = (String)csr.SpecificData;
                            arg.Variables.GetVariable("ProbeFlex_Length").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                            downloadRequired = true;
                            sgTextBoxNewSL.UpdateValue();
                            // The auto button is visible only in the shortened case, so
                            // updateVisibleControls leaves the calculated length in place here and
                            // does not restore probeLength.
                            updateControls();
                        }
                        else
                        {
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editorB_sId_248"));
                        }
                    }

                    // This branch uses its own error text, which differs from the one used for the
                    // other jobs.
                    if (csr.JobType == CommJob.JobTypes.changeDeviceAddress.ToString())
                    {
                        if (csr.Success == 1)
                        {
                            onAsyncActionFinished(true);
                        }
                        else
                        {
                            // On failure onAsyncActionFinished is not called here.
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editorA_sId_241"));
                        }
                    }
                }
                // The same reply is returned for every message.
                return "1";
            }

            /// <summary>
            /// Starts an asynchronous action if necessary. While async.
            /// action is executed the page is freezed.
            /// </summary>
            /// <returns>Returns 'true' if an async. action was started. Otherwise 'false'.</returns>
            public override Boolean StartAsynchronousAction()
            {
                // Stays empty unless a download is started. So the method reports true only if
                // onAction set "1".
                String res = "";

                //do a download if necessary
                if (downloadRequired && (arg.Context.CommunicationPossible))
                {
                    // All instance variables are serialized into the request. The device side gets
                    // the full data set even though only changed values are written.
                    DownloadRequestInfo dl = new DownloadRequestInfo();
                    dl.InstanceDataXml = arg.Variables.Serialize();
                    // Only changed values are downloaded, asynchronously. Going back is blocked
                    // while the download runs.
                    dl.DownloadAll = false;
                    dl.SynchronizedMode = false;
                    //start async. download
                    onAction("Download", dl.Serialize(), ref res);
                    // Only the step-back block is set here. onAsyncActionFinished is reached
                    // through the downloadGui or changeDeviceAddress branches of CallbackMessage.
                    navigator.BlockStepBack = true;
                    onDataChanged();
                }

                //save to keystorage if required
                if(arg.Variables.GetVariable("DeviceTag").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                {
                    // This runs on its own condition, so a changed tag updates the key storage
                    // even when no download could be started.
                    DtmMethodsBase dtm = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                    KeyStorage ks = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                    // The protection states are worked out by the DTM functions for this namespace
                    // and written to the key storage at the client path.
                    ks.WriteProtectionState(dtm.GetKeyStorageProtectionStates(arg));
                }

                // The result is true only when a download was started and onAction set res to "1".
                // Without communication the method returns false and downloadRequired stays set.
                return (res == "1");
            }

            /// <summary>
            /// Switching between unchanged and shortened shows or hides the length controls at
            /// once. Switching back to unchanged also restores the length read from the device.
            /// </summary>
            private void sgDropdownListSL_ValueChanged(object sender, EventArgs e)
            {
                updateVisibleControls();
            }

            private void sgDropdownListAuto_ValueChanged(object sender, EventArgs e)
            {
                updateVisibleControls();
            }

            /// <summary>
            /// The text boxes are refreshed first, then the Profibus address boxes, and visibility
            /// is applied last.
            /// </summary>
            private void updateControls()
            {
                sgTextBoxDevName.UpdateValue();
                sgTextBoxSnr.UpdateValue();
                sgTextBoxTAG.UpdateValue();
                sgTextBoxNewSL.UpdateValue();

                // The bus type is read again from the device type id, and the address controls are
                // refreshed only for Profibus PA.
                ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.BusTypes busType = subDev.BusType;
                if (busType == ZalvarenSubDeviceId.BusTypes.pb)   // only for Profibus
                {
                    sgTextBoxDevAddress.UpdateValue();
                    sgAddressConfig.UpdateValue();
                    // UpdateValue may enable the writability box again, so it is disabled each
                    // time.
                    sgAddressConfig.Enabled = false;
                }

                // The visibility update runs last, because in the unchanged case it overwrites the
                // probe length that was just shown.
                updateVisibleControls();
            }

            /// <summary>
            /// Example: the user picks shortened, types 1.2 and then picks unchanged again.
            /// ProbeFlex_Length goes back to probeLength, is marked validModified and the box is
            /// hidden.
            /// </summary>
            private void updateVisibleControls()
            {
                // Only ShortenedNoFirbatorIsland shows the new-length box and the auto button. Any
                // other choice puts the value read when the page opened back into
                // ProbeFlex_Length, so a length that was typed or calculated meanwhile is not
                // written to the device.
                if (sgDropdownListSL.CurrentValueId == (int)ProbeLengthDpS.ShortenedNoFirbatorIsland)
                {
                    sgTextBoxNewSL.Visible = true;
                    sgLabelAuto.Visible = true;
                    buttonAuto.Visible = true;
                    sgNoteButton.Visible = true;
                }
                else
                {
                    // set default value when UnchangedButRepeatFirbatorMapping is selected so that actually calculated probe length is not downloaded
                    arg.Variables.GetVariable("ProbeFlex_Length").ValueDbl = probeLength;
                    // The status is set as user-changed even when the value did not change, so the
                    // restored length counts as an edit.
                    arg.Variables.GetVariable("ProbeFlex_Length").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    // The hidden box is refreshed too, so the restored value shows if the user
                    // picks shortened again.
                    sgTextBoxNewSL.UpdateValue();
                    sgTextBoxNewSL.Visible = false;
                    sgLabelAuto.Visible = false;
                    buttonAuto.Visible = false;
                    sgNoteButton.Visible = false;
                }
            }

            /// <summary>
            /// The progress display is redrawn to match the new page size.
            /// </summary>
            private void DeviceDataPage_Resize(object sender, System.EventArgs e)
            {
                showProgressStep();
            }

            internal static int marginLeft = 30;

            /// <summary>
            /// Fires for each change of the tag box's value.
            /// </summary>
            private void sgTextBoxTAG_ValueChanged(object sender, System.EventArgs e)
            {
                // Every edit of the name, length or address marks the page for download in
                // StartAsynchronousAction.
                sgTextBoxTAG.OnValueChanged();
                //directly download
                downloadRequired = true;
            }

            private void buttonAuto_Click(object sender, System.EventArgs e)
            {
                String tmp = "";
                // The action takes no argument. The calculated length arrives as a string in the
                // probeLenCalculate branch of CallbackMessage.
                this.onAction("ProbeLenCalculate", "", ref tmp);
            }

            /// <summary>
            /// Both typed lengths and the value set by updateVisibleControls go through the same
            /// variable. Only a user change raises this handler and sets downloadRequired.
            /// </summary>
            private void sgTextBoxNewSL_ValueChanged(object sender, System.EventArgs e)
            {
                sgTextBoxNewSL.OnValueChanged();
                //directly download
                downloadRequired = true;
            }

            private void showInfo()
            {
                // The probe picture is drawn from the current variables, using the Bitmaps folder
                // below the DTM path.
                pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorProbeLenFlexP3");
                pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
                // The generator's picture, built with an empty argument, replaces the designer's
                // default image.
                pictureBoxProbeType.Image = pictGen.GetPicture("");
            }

            /// <summary>
            /// Only the Profibus layout shows this box, so only there can this handler set
            /// downloadRequired.
            /// </summary>
            private void sgTextBoxDevAddress_ValueChanged(object sender, System.EventArgs e)
            {
                sgTextBoxDevAddress.OnValueChanged();
                //directly download
                downloadRequired = true;
            }
        }
    }
}
