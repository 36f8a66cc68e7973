/*
 * Lets the user set up one mail block, picked by the step's block number: its message type,
 * trigger and content, stored in the device variables MbFileType, MbType and MbList, plus the
 * per-block MailAddress and MailSubject. initPage builds the type list from device type, firmware
 * version, communication and user level, creates the block if it does not exist, and maps the
 * stored MbFileType back to a type id. It then fills the trigger list and the content list, and
 * writes MbFileType back from the selected content. A type change rebuilds the trigger list and
 * recreates the block. A trigger change recreates the block, and a content change only rewrites
 * MbFileType. ValidatePage needs a type and, on mobile device types, fills MbPbAssignment. It
 * reads the func field that initPage sets, so initPage has to run first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// The page reads arg, step and navigator, and fills panelPicture and panelEdit; all of these
	/// are inherited, not declared here.
	/// </summary>
	public class MailEventType : AssistentPageBase
	{
        /// <summary>
        /// Parsed from step.BlockNo in initPage. It is the instance index of every "MB" variable,
        /// the suffix of the MailAddress and MailSubject names, and bit mbNo - 1 in MbList.
        /// </summary>
        private int mbNo;
        /// <summary>
        /// The committed type id: 0 e-mail, 1 SMS, 2 to 6 the transfer types. initPage sets it from
        /// the stored MbFileType, and the type handler updates it only at its end, so during the
        /// handler it still holds the previous id.
        /// </summary>
        private int typeSelection=0;

        private sgDropdownList sgTypeSelection;
        private sgDropdownList sgEventType;
        private sgDropdownList sgContent;
        private System.Windows.Forms.PictureBox pictureHd;
        private sgTextBox sgTextBoxFileNr;
        private System.Windows.Forms.Label lblPicInfo;
        /// <summary>
        /// Set only in initPage. ValidatePage uses this field, while the other methods resolve
        /// their own local copy.
        /// </summary>
        private MetScanPrMethods func = null;
        /// <summary>
        /// Shown only on IsPlicsMobile2 devices whose PmContinous is 1. It is not moved or resized
        /// in the Resize handler.
        /// </summary>
        private sgNote sgNotePowerSavingMode;
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only builds the controls. No device variable is read until initPage runs.
		/// </summary>
		public MailEventType()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is released here, and only on an explicit dispose. The
			// base class is called in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Vom Komponenten-Designer generierter Code
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.sgTypeSelection = new sgDropdownList();
            this.sgEventType = new sgDropdownList();
            this.sgContent = new sgDropdownList();
            this.pictureHd = new System.Windows.Forms.PictureBox();
            this.sgTextBoxFileNr = new sgTextBox();
            this.lblPicInfo = new System.Windows.Forms.Label();
            this.sgNotePowerSavingMode = new sgNote();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.lblPicInfo);
            this.panelPicture.Controls.Add(this.pictureHd);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
            //
            // panelEdit
            //
            this.panelEdit.Controls.Add(this.sgNotePowerSavingMode);
            this.panelEdit.Controls.Add(this.sgTextBoxFileNr);
            this.panelEdit.Controls.Add(this.sgContent);
            this.panelEdit.Controls.Add(this.sgEventType);
            this.panelEdit.Controls.Add(this.sgTypeSelection);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 224);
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
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            // 
            // sgTypeSelection
            // 
            this.sgTypeSelection.CurrentValue = null;
            this.sgTypeSelection.CurrentValueId = -1;
            this.sgTypeSelection.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Middle;
            this.sgTypeSelection.HelpLink = null;
            this.sgTypeSelection.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LevelOne;
            this.sgTypeSelection.Label = "Nachrichtentyp";
            this.sgTypeSelection.Location = new System.Drawing.Point(0, 18);
            this.sgTypeSelection.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTypeSelection.MeasValueStatusSymbolInfo = "";
            this.sgTypeSelection.Name = "sgTypeSelection";
            this.sgTypeSelection.Size = new System.Drawing.Size(594, 24);
            this.sgTypeSelection.Sorted = false;
            this.sgTypeSelection.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgTypeSelection.TabIndex = 0;
            this.sgTypeSelection.ToolTip = null;
            this.sgTypeSelection.ToolTipStatus = null;
            this.sgTypeSelection.ValueChanged += new System.EventHandler(this.sgTypeSelection_ValueChanged);
            // 
            // sgEventType
            // 
            this.sgEventType.CurrentValue = null;
            this.sgEventType.CurrentValueId = -1;
            this.sgEventType.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Middle;
            this.sgEventType.HelpLink = null;
            this.sgEventType.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LevelOne;
            this.sgEventType.Label = "Ereignistyp";
            this.sgEventType.Location = new System.Drawing.Point(0, 66);
            this.sgEventType.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgEventType.MeasValueStatusSymbolInfo = "";
            this.sgEventType.Name = "sgEventType";
            this.sgEventType.Size = new System.Drawing.Size(594, 24);
            this.sgEventType.Sorted = false;
            this.sgEventType.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgEventType.TabIndex = 1;
            this.sgEventType.ToolTip = null;
            this.sgEventType.ToolTipStatus = null;
            this.sgEventType.ValueChanged += new System.EventHandler(this.sgEventType_ValueChanged);
            // 
            // sgContent
            // 
            this.sgContent.CurrentValue = null;
            this.sgContent.CurrentValueId = -1;
            this.sgContent.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Middle;
            this.sgContent.HelpLink = null;
            this.sgContent.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LevelOne;
            this.sgContent.Label = "Nachrichteninhalt";
            this.sgContent.Location = new System.Drawing.Point(0, 114);
            this.sgContent.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgContent.MeasValueStatusSymbolInfo = "";
            this.sgContent.Name = "sgContent";
            this.sgContent.Size = new System.Drawing.Size(594, 24);
            this.sgContent.Sorted = false;
            this.sgContent.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgContent.TabIndex = 2;
            this.sgContent.ToolTip = null;
            this.sgContent.ToolTipStatus = null;
            this.sgContent.ValueChanged += new System.EventHandler(this.sgContent_ValueChanged);
            // 
            // pictureHd
            // 
            this.pictureHd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureHd.Location = new System.Drawing.Point(0, 0);
            this.pictureHd.Name = "pictureHd";
            this.pictureHd.Size = new System.Drawing.Size(592, 200);
            this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureHd.TabIndex = 1;
            this.pictureHd.TabStop = false;
            // 
            // sgTextBoxFileNr
            // 
            this.sgTextBoxFileNr.CurrentUnit = "";
            this.sgTextBoxFileNr.CurrentValue = null;
            this.sgTextBoxFileNr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgTextBoxFileNr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Number;
            this.sgTextBoxFileNr.FormatInfo = 0;
            this.sgTextBoxFileNr.HelpLink = null;
            this.sgTextBoxFileNr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LevelOne;
            this.sgTextBoxFileNr.Label = "Dateinummer";
            this.sgTextBoxFileNr.Location = new System.Drawing.Point(0, 156);
            this.sgTextBoxFileNr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxFileNr.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxFileNr.Name = "sgTextBoxFileNr";
            this.sgTextBoxFileNr.Readonly = false;
            this.sgTextBoxFileNr.Size = new System.Drawing.Size(594, 24);
            this.sgTextBoxFileNr.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgTextBoxFileNr.TabIndex = 3;
            this.sgTextBoxFileNr.ToolTip = null;
            this.sgTextBoxFileNr.ToolTipStatus = null;
            this.sgTextBoxFileNr.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxFileNr.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxFileNr.ValueChanged += new System.EventHandler(this.sgTextBoxFileNr_ValueChanged);
            // 
            // lblPicInfo
            // 
            this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
            this.lblPicInfo.Name = "lblPicInfo";
            this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
            this.lblPicInfo.TabIndex = 8;
            this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sgNotePowerSavingMode
            // 
            this.sgNotePowerSavingMode.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNotePowerSavingMode.HelpLink = null;
            this.sgNotePowerSavingMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.LevelTwo;
            this.sgNotePowerSavingMode.Label = "ereignisse mit dem ereignistyp...";
            this.sgNotePowerSavingMode.Location = new System.Drawing.Point(0, 192);
            this.sgNotePowerSavingMode.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNotePowerSavingMode.MeasValueStatusSymbolInfo = "";
            this.sgNotePowerSavingMode.Name = "sgNotePowerSavingMode";
            this.sgNotePowerSavingMode.Size = new System.Drawing.Size(600, 60);
            this.sgNotePowerSavingMode.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgNotePowerSavingMode.TabIndex = 4;
            this.sgNotePowerSavingMode.ToolTip = null;
            this.sgNotePowerSavingMode.ToolTipStatus = null;
            // 
            // MailEventType
            // 
            this.Name = "MailEventType";
            this.Size = new System.Drawing.Size(592, 456);
            this.Resize += new System.EventHandler(this.MailEventType_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
		    }
		    #endregion

        /// <summary>
        /// Returns false only when no type id is selected. In every other case it returns true,
        /// after possibly seeding the sensor assignment of this block on mobile device types.
        /// </summary>
        public override bool ValidatePage()
        {
            // -1 means no message type was offered or chosen. The page refuses to continue rather
            // than write an undefined MbFileType.
            if (sgTypeSelection.CurrentValueId == -1) return false;

            // Two ways of seeding: these two device types get a fixed mask, while IsPlicsMobile2
            // devices get a mask built from the sensors that are active. All other device types
            // leave MbPbAssignment alone.
            if (arg.Context.DeviceTypeId == "160761" || arg.Context.DeviceTypeId == "160762")
            {
            // The assignment is only filled in when the stored hex string starts with "00". A
            // value the user already set is left as it is.
            if (arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr.StartsWith("00"))
            {
                // Assigns the first four sensors, as the trailing note says, so a new block on
                // these two device types never leaves with no sensor.
                arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr = "0F000000"; // bits 1 to 4
                // Marks the new mask as changed offline so it is part of what gets written to the
                // device.
                arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).SetOfflineChanged();
            }
                
            }
            else if (DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId))
            {
                // Same "00" test as the branch above, so an assignment the user already made is
                // kept.
                if (arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr.StartsWith("00"))
                {   
                    // Upper bound of the sensor loop. A value of 0 or less means no sensor is
                    // checked and no bit is set.
                    int maxSensorCount = arg.Variables.GetVariable("MaxMstCount").ValueInt;
                    // Starts from the stored value, so bits already set stay set. The loop below
                    // can only add bits, never clear them.
                    ByteArray bits = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr);
                    // Sensor numbers are 1-based, while bit positions in the ByteArray are
                    // 0-based, hence mstNo - 1. Sensor 3 sets bit 2.
                    for (int mstNo = 1; mstNo <= maxSensorCount; mstNo++)
                    {
                        // A separate argument per sensor index, so IsMstActive looks at sensor
                        // mstNo and not at the block.
                        DtmMethodArgument arg2 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
                        // Uses the func field, which is null until initPage has run.
                        if (func.IsMstActive(arg2))
                        {
                            bits.SetBit(mstNo - 1, true);
                        }
                    }
                    // Writes back the bits of every sensor that is active. If none is active, the
                    // stored value is unchanged apart from being marked as changed offline.
                    arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr = bits.StringValue;
                    arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).SetOfflineChanged();
                }
            }

            return true;
        }

        /// <summary>
        /// Sets the picture and the offered type ids, creates a missing block, then selects the
        /// type from the stored MbFileType. It then fills the trigger and content lists in a fixed
        /// order, and returns true.
        /// </summary>
        protected override bool initPage()
        {
            // Floor size for the page. panelEdit itself is laid out by the designer and the Resize
            // handler.
            minimumSize = new System.Drawing.Size(600, 390);

            lblPicInfo.Text = "";
            // Set for 160761, 160762 and IsPlicsMobile2 devices. It forces e-mail into the list,
            // lets SMS skip the version E test and lets the transfer section skip the PPP/Ethernet
            // test.
            bool isPlicsMobile = false;

            // The header picture is chosen by device type. Every device not named here gets the
            // fallback picture in the else branch.
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
                pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgMET391_Datenversand.png");
            else if (arg.Context.DeviceTypeId == "160761" || arg.Context.DeviceTypeId == "160762")
            {
                isPlicsMobile = true;
                pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgPMobile_Datenversand.png");
                }
            else if (DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId))
            {
                isPlicsMobile = true;
                pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgPMobile2_Datenversand.png");
            }
            else
                pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgMET6xx_Datenversand.png");

            // Stays -1 when neither e-mail nor SMS is offered. A stored code with no mapping then
            // selects type id -1, and ValidatePage refuses.
            int ix = -1;
            // func is used without a null check below. The namespace has to resolve to a
            // MetScanPrMethods, or the first func call throws.
            func = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
            // step.BlockNo has to hold an integer string. Int32.Parse throws on anything else.
            mbNo = Int32.Parse(step.BlockNo);
            // Used only when the block has to be created.
            BlockBuilder bldr = new BlockBuilder(arg.Variables, arg.ParameterList);

            // No MbFileType variable means the block does not exist yet, so it is created as a
            // time-triggered block before any of its variables are read.
            if (arg.Variables.GetVariable("MbFileType", "MB", mbNo) == null)
            {   // Block nicht vorhanden
                // Created as valid and modified, so the new block counts as changed data.
                bldr.CreateBlock(mbNo, new BlockDefMBTimeTime(), InstanceVariables.InstanceDataStatusTypes.validModified);
                // Only on the wizard's first step are old address and subject values cleared, so
                // they are not carried into the new block.
                if (((MailAssiNavigator)this.navigator).StepCnt == 0)
                {
                    // Each value is cleared and marked only when it is not already empty, so
                    // untouched variables are not flagged as changed.
                    if (arg.Variables.GetVariable("MailAddress" + mbNo.ToString()).ValueStr != "")
                    {
                        arg.Variables.GetVariable("MailAddress" + mbNo.ToString()).ValueStr = "";
                        arg.Variables.GetVariable("MailAddress" + mbNo.ToString()).SetOfflineChanged();
                    }
                    if (arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).ValueStr != "")
                    {
                        arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).ValueStr = "";
                        arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).SetOfflineChanged();
                    }
                }
            }

            // Dictionary texts replace the designer labels at runtime.
            sgTypeSelection.Label = arg.Dictionary.Text("6369");
            sgContent.Label = arg.Dictionary.Text("6366");
            sgEventType.Label = arg.Dictionary.Text("6435");
            sgTextBoxFileNr.Label = arg.Dictionary.Text("dev_sId_74");
            // The default file number is "100". The text box stays hidden until content entry 10
            // is chosen in contentTypeChanged.
            sgTextBoxFileNr.CurrentValue = "100";
            sgTextBoxFileNr.Visible = false;
            sgNotePowerSavingMode.Label = arg.Dictionary.Text("Dev_sId_170207_102549");
            sgNotePowerSavingMode.Visible = false;

            if (DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId))
            {
                // A continuous mode of 1 shows the note. This same variable also narrows the
                // trigger list in initEventTypeSelection.
                if (arg.Variables.GetVariable("PmContinous").ValueInt == 1)
                    sgNotePowerSavingMode.Visible = true;
            }

            // The non-short-circuit | still evaluates the left side when isPlicsMobile is true.
            // Both forms give the same result. ix holds the id that is selected when the stored
            // file type matches no known code.
            if ((func.IsPPP(arg) || func.IsEthernetCommunication(arg)) | isPlicsMobile)
            {
                // E-mail is offered first, so if it is offered it becomes the fallback id.
                sgTypeSelection.Add(0, "E-Mail");
                ix = 0;
            }

            // SMS also needs RS232 communication. It becomes the fallback only when e-mail was not
            // offered.
            if (func.IsCompatibleVersion("E", arg.Variables) | isPlicsMobile)
            {
                if (func.IsRs232Communication(arg))
                {
                    sgTypeSelection.Add(1,"SMS");
                    if (ix==-1) ix=1;
                }
            }

            // Test on empty file trans
            if (func.IsCompatibleVersion("G", arg.Variables) && (func.IsPPP(arg) || func.IsEthernetCommunication(arg)) | isPlicsMobile)
            {
                // Because | binds tighter than && in C#, the condition above reads G-compatible &&
                // ((PPP or Ethernet) | isPlicsMobile). Version G is therefore needed even on
                // mobile devices, and isPlicsMobile only replaces the communication test.
                int ii = 0;
                // Counts the other blocks that already hold an event-type transfer, meaning codes
                // 40, 41, 30, 60 and 61. The current block is skipped so it can keep its own
                // choice.
                for (int mbNoN = 1; mbNoN <= arg.Variables.GetVariable("MaxMbCount").ValueInt; mbNoN++)
                {
                    // Null for block numbers that do not exist, and those are skipped. With
                    // MaxMbCount 0 the loop does not run and ii stays 0.
                    InstanceVariable fTypeVar = arg.Variables.GetVariable("MbFileType", "MB", mbNoN);

                    if (fTypeVar != null && mbNoN != mbNo)
                    {
                        if (fTypeVar.ValueInt == 40 || fTypeVar.ValueInt == 41 || fTypeVar.ValueInt == 30 || fTypeVar.ValueInt == 60 || fTypeVar.ValueInt == 61)  //event types
                            ii++;
                    }

                }

                // These transfer types are offered only while no other block uses one, which
                // allows at most one such block per device.
                if (ii == 0)
                {
                    // IsPlicsMobile2 devices get ids 6 and 5 without the version V test, and never
                    // ids 2 to 4. Id 5 needs Service level 1 or higher in both branches.
                    if (DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId))
                    {
                        sgTypeSelection.Add(6, arg.Dictionary.Text("Dev_sId_150914_081239"));
                        if (arg.Context.DtmUser >= DtmContext.DtmUsers.ServiceEbene1)
                            sgTypeSelection.Add(5, arg.Dictionary.Text("Dev_sId_160616_135816"));
                    }
                    else
                    {
                        // On the other devices, ids 6 and 5 need version V.
                        if (func.IsCompatibleVersion("V", arg.Variables))
                        {
                            sgTypeSelection.Add(6, arg.Dictionary.Text("Dev_sId_150914_081239"));
                            if (arg.Context.DtmUser >= DtmContext.DtmUsers.ServiceEbene1)
                                sgTypeSelection.Add(5, arg.Dictionary.Text("Dev_sId_160616_135816"));
                        }

                        // Users below Service level see these entries only on 160761 or 160762.
                        if (!(arg.Context.DtmUser < DtmContext.DtmUsers.ServiceEbene1 && arg.Context.DeviceTypeId != "160761") || arg.Context.DeviceTypeId == "160762")
                        {
                            // Id 2 has no version test of its own. Id 3 needs version O, and id 4
                            // needs version Q plus Service level.
                            sgTypeSelection.Add(2, arg.Dictionary.Text("Dev_sId_170421_131539"));
                            if (func.IsCompatibleVersion("O", arg.Variables))
                            {
                                sgTypeSelection.Add(3, arg.Dictionary.Text("dev2_sId_51"));
                            }

                            if (func.IsCompatibleVersion("Q", arg.Variables) && arg.Context.DtmUser >= DtmContext.DtmUsers.ServiceEbene1)
                            {
                                sgTypeSelection.Add(4, arg.Dictionary.Text("dev_sId_826"));
                            }
                        }
                    }
                }
            }

			// The page keeps two numbering schemes for one device value: MbFileType codes (11/13
			// SMS, 40, 41, 30, 60, 61) map to type ids 1 to 6 here, and contentTypeChanged maps
			// them back. Any new code has to be added in both places. Codes with no entry fall
			// back to ix, the first type id that was offered.
			switch(arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt)
			{
				case 11 :
                case 13:
						typeSelection = 1;
						break;
                case 40:
						typeSelection = 2;
						break;
                case 41:
						typeSelection = 3;
						break;
                case 30:
						typeSelection = 4;
						break;
                case 60:
                        typeSelection = 5;
                        break;
                case 61:
                        typeSelection = 6;
                        break;
                // Example: a stored 100 (a service content under e-mail) matches no case and takes
                // ix, which is 0 when e-mail was offered.
                default :
                    typeSelection = ix;
                    break;
            }

			// The id chosen here may not be in the list. For example, a stored 60 whose type was
			// not offered on this device or to this user level.
			sgTypeSelection.CurrentValueId = typeSelection;
            // The order matters: the trigger list first; then the content list, which reads
            // MbFileType to pick its position; then contentTypeChanged writes MbFileType back from
            // that position. A stored 22, for instance, gives position 2 and is kept as 22.
            initEventTypeSelection();
			initLstTypeContent();
			contentTypeChanged();
			return true;
		}

        /// <summary>
        /// Rebuilds the trigger list for the current type id and selects the stored MbType of this
        /// block.
        /// </summary>
        private void initEventTypeSelection()
        {
            // This local copy hides the func field.
            MetScanPrMethods func = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

            // Time trigger (1) is always available. The entries added after it depend on the
            // message type.
            sgEventType.Clear();
            // GetMbTypText gives the label for each trigger id: 1 time, 2 value, 3 status, 4 the
            // value trigger of the transfer types.
            sgEventType.Add(1, func.GetMbTypText(1, arg.Dictionary));
            // Types 2 to 6 offer trigger 4 only from version Q on. E-mail, SMS and ids with no
            // case offer triggers 2 and 3.
            switch (sgTypeSelection.CurrentValueId)
            {
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    if (func.IsCompatibleVersion("Q", arg.Variables)) sgEventType.Add(4, func.GetMbTypText(4, arg.Dictionary));
                    break;
                default:
                    if (func.IsPlicsMobile(arg) || func.IsPlicsMobile2(arg))
                    {
                        // With PmContinous set, mobile devices offer only the time trigger for
                        // e-mail and SMS.
                        if (arg.Variables.GetVariable("PmContinous").ValueInt == 0)
                        {
                            sgEventType.Add(2, func.GetMbTypText(2, arg.Dictionary));
                            sgEventType.Add(3, func.GetMbTypText(3, arg.Dictionary));
                        }
                    }
                    else
                    {
                        sgEventType.Add(2, func.GetMbTypText(2, arg.Dictionary));
                        sgEventType.Add(3, func.GetMbTypText(3, arg.Dictionary));
                    }
                    break;
            }

            // Read from the block, so after eventTypeChanged has recreated it the list shows the
            // new block's trigger.
            int mbType = arg.Variables.GetVariable("MbType", "MB", mbNo).ValueInt;
            sgEventType.CurrentValueId = mbType;
            // A stored MbType that is not in the list gives -1, so the control falls back to id 0.
            if (sgEventType.CurrentValueId == -1) sgEventType.CurrentValueId = 0;
        }

        /// <summary>
        /// Rebuilds the content list for the current type id, and selects the position that matches
        /// the stored MbFileType. It also sets which controls are enabled and marks the block
        /// active in MbList.
        /// </summary>
        private void initLstTypeContent()
        {
            MetScanPrMethods func = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

            sgContent.Clear();
            switch (sgTypeSelection.CurrentValueId)
            {
                case 0:
                    // Entry 0 is always there for e-mail. Entries 1 and 2 are left out for 160662,
                    // 160761, 160762 and IsPlicsMobile2 devices.
                    sgContent.Add(0, arg.Dictionary.Text("38"));
                    if (arg.Context.DeviceTypeId != "160662" && arg.Context.DeviceTypeId != "160761" && arg.Context.DeviceTypeId != "160762" && !DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId))
                    {
                        sgContent.Add(1, arg.Dictionary.Text("6408"));
                        sgContent.Add(2, arg.Dictionary.Text("6410"));
                    }
                    // Entry 3 needs Service level 1 or higher. Entries 4 to 10 also need version
                    // R, and entry 9 is left out on the mobile device types.
                    if (arg.Context.DtmUser >= DtmContext.DtmUsers.ServiceEbene1)
                    {
                        sgContent.Add(3, arg.Dictionary.Text("6454"));
                        if (func.IsCompatibleVersion("R", arg.Variables))
                        {
                            sgContent.Add(4, "Debug.log");
                            sgContent.Add(5, "Modem.log");
                            sgContent.Add(6, "WEB-VV.log");
                            sgContent.Add(7, "SMTP.log");
                            sgContent.Add(8, "POP.log");
                            if (arg.Context.DeviceTypeId != "160761" && arg.Context.DeviceTypeId != "160762" && !DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId))
                                sgContent.Add(9, arg.Dictionary.Text("6461"));
                            sgContent.Add(10, arg.Dictionary.Text("6359"));
                        }
                    }
                    break;
                case 1:
                    sgContent.Add(0, arg.Dictionary.Text("38"));
                    sgContent.Add(1, arg.Dictionary.Text("3854"));
                    break;
                // Types 2 to 6 each have one fixed entry at id 0, with the same text as their type
                // entry.
                case 2:
                    sgContent.Add(0, arg.Dictionary.Text("Dev_sId_170421_131539"));
                    break;
                case 3:
                    sgContent.Add(0, arg.Dictionary.Text("dev2_sId_51"));
                    break;
                case 4:
                    sgContent.Add(0, arg.Dictionary.Text("dev_sId_826"));
                    break;
                case 5:
                    sgContent.Add(0, arg.Dictionary.Text("Dev_sId_160616_135816"));
                    break;
                case 6:
                    sgContent.Add(0, arg.Dictionary.Text("Dev_sId_150914_081239"));
                    break;
            }

            // Both controls are enabled again on every call, so a lock set for an earlier
            // event-type code does not stay.
            int lstPos = 0;
            sgEventType.Enabled = true;
            sgContent.Enabled = true;
            switch (arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt)
            {
					// Inverse of the contentTypeChanged switch. Examples: 11 gives 0, 13 gives 1
					// (the second SMS entry), 9 gives 1 (the second e-mail entry), 21 gives 2, 238
					// gives 9.
					case 0:
					case 1: 
                    case 2:
					case 3:
					case 4:
					case 5:
                    case 6:
                    case 7:
                    case 8:
					case 11:
						lstPos = 0; 
						break;
                    case 30:
                    case 40: 
                    case 41: 
                    case 60:
                    case 61:
                        lstPos = 0;
                        // Event-type transfers fix the content, and the trigger stays changeable
                        // only from version Q on.
                        if (func.IsCompatibleVersion("Q", arg.Variables)) sgEventType.Enabled = true; else sgEventType.Enabled = false;
                        sgContent.Enabled = false; 
                        break;
					case 9 : 
					case 13: 
						lstPos = 1; 
						break;
					case 20: 
					case 21: 
					case 22: 
					case 23:
                    case 24:
                        lstPos = 2;
						break;
					case 100: lstPos = 3; break;
					case 224: lstPos = 4; break;
					case 225: lstPos = 5; break;
					case 240: lstPos = 6; break;
					case 241: lstPos = 7; break;
                    case 242: lstPos = 8; break;
                    case 238: lstPos = 9; break;
                    // Any code not in the list counts as a user-entered file number (list position
                    // 10), and the raw value is copied into the text box.
                    default: lstPos = 10; sgTextBoxFileNr.CurrentValue = arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueStr; break;
            }
			// A position with no entry in the list, for example 10 without version R, is still
			// assigned here.
			sgContent.CurrentValueId = lstPos;

            #region Configuration - Active Mail Blocks
            // Marks this block as active in MbList. Bit mbNo - 1 is set, so block 1 sets bit 0.
            ByteArray current = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
            current.SetBit(mbNo - 1, true);
            arg.Variables.GetVariable("MbList").ValueStr = current.StringValue;
            arg.Variables.GetVariable("MbList").SetOfflineChanged();
            #endregion
        }

        /// <summary>
        /// Recreates the block to match the chosen trigger, which resets its parameters. Afterwards
        /// the content is written first and the list rebuilt, so that list reflects the new
        /// MbFileType.
        /// </summary>
        private void eventTypeChanged()
        {
            // Creating a block resets its parameters, and the trigger id decides which definition
            // is used.
            BlockBuilder bldr = new BlockBuilder(arg.Variables, arg.ParameterList);

            // Block neu laden falls neues Ereignis angelegt wird
            switch (sgTypeSelection.CurrentValueId)
            {
                case 0:
                case 1:
                    // A trigger id with no case, such as 0 after the fallback in
                    // initEventTypeSelection, leaves the block as it is.
                    switch (sgEventType.CurrentValueId)
                    {
                        case 1:
                            bldr.CreateBlock(mbNo, new BlockDefMBTimeTime(), InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                        case 2:
                            bldr.CreateBlock(mbNo, new BlockDefMBValue(0), InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                        case 3:
                            bldr.CreateBlock(mbNo, new BlockDefMBStatus(), InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                    }
                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    switch (sgEventType.CurrentValueId)
                    {
                        case 1:
                            // Transfer types use interval variants of the block definitions.
                            bldr.CreateBlock(mbNo, new BlockDefMBTimeIntervall(), InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                        case 4:
                            bldr.CreateBlock(mbNo, new BlockDefMBValueTimeIntervall(), InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                    }
                    break;
            }

            // The content is written first so that the recreated block gets a MbFileType.
            // initLstTypeContent then reads that value to place the content list and sets MbList
            // again.
            contentTypeChanged();
            initLstTypeContent();
        }

        /// <summary>
        /// Turns the type id and content position into a MbFileType code. Examples: type 1 with
        /// content 1 gives 13; type 0 with content 3 gives 100; type 4 gives 30 whatever the
        /// content is.
        /// </summary>
        private void contentTypeChanged()
        {
            // Hidden on every call. Only e-mail content 10 shows it again.
            sgTextBoxFileNr.Visible = false;
            switch (sgTypeSelection.CurrentValueId)
            {
                case 0:
                    switch (sgContent.CurrentValueId)
                    {
                        case 0:
                            // Codes 0 to 8 all fall under the first content entry and are kept as
                            // they are. Anything else is reset to 0.
                            switch (arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt)
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                    break;
                                default: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 0;
                                    break;
                            }
                            break;
                        case 1:
                            // The subject is bound to this block number, with a fixed subject
                            // text.
                            arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 9;
                            // MbSubject is written without SetOfflineChanged. Only MailSubject
                            // and, at the end, MbFileType are marked here.
                            arg.Variables.GetVariable("MbSubject", "MB", mbNo).ValueInt = mbNo;
                            arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).ValueStr = "com558";
                            arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).SetOfflineChanged();
                            break;
                        case 2:
                            switch (arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt)
                            {
                                // 20 and 22 are both kept for this entry. Any other value is set
                                // to 20.
                                case 20:
                                case 22: break;
                                // Example: coming from code 9, entry 2 sets 20. Coming from 22, it
                                // keeps 22.
                                default: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 20;
                                    break;
                            }
                            break;
                        case 3: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 100;
                            break;
                        case 4: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 224;
                            break;
                        case 5: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 225;
                            break;
                        case 6: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 240;
                            break;
                        case 7: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 241;
                            break;
                        case 8: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 242;
                            break;
                        case 9: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 238;
                            break;
                        case 10: sgTextBoxFileNr.Visible = true;
                            // Takes the number from the text box. The text box handler below
                            // writes it again on every edit.
                            arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = DtmMethodsBase.IntParse(sgTextBoxFileNr.CurrentValue);
                            break;
                        default: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 0;
                            break;

                    }
                    break;
                case 1:
                    switch (sgContent.CurrentValueId)
                    {
                        case 0: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 11;
                            break;
                        case 1: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 13;
                            break;
                        // SMS content positions other than 1 fall back to plain SMS, code 11.
                        default: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 11;
                            break;
                    }
                    break;
                // Transfer types ignore the content position, since their list has only one fixed
                // entry.
                case 2: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 40;
                    break;
                case 3: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 41;
                    break;
                case 4: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 30;
                    break;
                case 5: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 60;
                    break;
                case 6: arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 61;
                    break;
            }
            // Marked once at the end, so every branch is sent even when the value did not change.
            arg.Variables.GetVariable("MbFileType", "MB", mbNo).SetOfflineChanged();
        }


        /// <summary>
        /// Rebuilds the triggers and recreates the block for the new type. It clears the recipient
        /// and subject when the new type is e-mail or SMS, or when the change is from e-mail or SMS
        /// to a transfer type.
        /// </summary>
        private void sgTypeSelection_ValueChanged(object sender, System.EventArgs e)
        {
            bool clearRecipient = false;
            MetScanPrMethods func = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
            switch (sgTypeSelection.CurrentValueId)
            {
                case 0:
                case 1:
                    sgEventType.Enabled = true;
                    sgContent.Enabled = true;
                    // The list is rebuilt before the id 4 test, so the test sees the stored MbType
                    // after it has been filtered.
                    initEventTypeSelection();
                    // Id 4 exists only for transfer types. It is reset to the time trigger when
                    // switching back to e-mail or SMS.
                    if (sgEventType.CurrentValueId == 4) sgEventType.CurrentValueId = 1;
                    // Recreates the block with the chosen trigger, and rewrites MbFileType for the
                    // new type.
                    eventTypeChanged();
                    clearRecipient = true;
                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    // Below version Q the trigger list is not rebuilt and is locked. The check
                    // below still forces its id to 1 or 4.
                    if (func.IsCompatibleVersion("Q", arg.Variables))
                    {
                        initEventTypeSelection();
                        sgEventType.Enabled = true;
                    }
                    else
                    {
                        sgEventType.Enabled = false;
                    }

                    // Transfer types support only trigger 1 or 4.
                    if (sgEventType.CurrentValueId != 1 &&
                       sgEventType.CurrentValueId != 4) sgEventType.CurrentValueId = 1;
                    eventTypeChanged();
                    if (typeSelection==0 || typeSelection==1) clearRecipient = true;

                    break;
            }
            // typeSelection is only updated here, after the switch, so case 2 to 6 above still
            // sees the previous type. That is how clearRecipient tells a change away from e-mail
            // or SMS (ids 0 and 1) from a change between two transfer types.
            typeSelection = sgTypeSelection.CurrentValueId; //darf nicht über ValueChanged gesetzt werden, da in init auch sgEventType.CurrentValueId = sgType... gesetzt wird...

            // Each value is cleared and marked only when it holds text.
            if (clearRecipient)
            {
                if (arg.Variables.GetVariable("MailAddress" + mbNo.ToString()).ValueStr != "")
                {
                    arg.Variables.GetVariable("MailAddress" + mbNo.ToString()).ValueStr = "";
                    arg.Variables.GetVariable("MailAddress" + mbNo.ToString()).SetOfflineChanged();
                }
                if (arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).ValueStr != "")
                {
                    arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).ValueStr = "";
                    arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).SetOfflineChanged();
                }
            }
        }

        /// <summary>
        /// Every trigger change recreates the block, and with it the content code and the content
        /// list.
        /// </summary>
        private void sgEventType_ValueChanged(object sender, System.EventArgs e)
        {
            eventTypeChanged();
        }

        /// <summary>
        /// A content change only rewrites MbFileType. The block and its trigger stay.
        /// </summary>
        private void sgContent_ValueChanged(object sender, System.EventArgs e)
        {
            contentTypeChanged();
        }

        /// <summary>
        /// Places the four edit controls at the shared left margin, with the width taken from
        /// EmbeddedControlWidth.
        /// </summary>
        private void MailEventType_Resize(object sender, System.EventArgs e)
        {
            int editWidth = PageUc.SpecialPage.EmbeddedControlWidth(this.Width);
            // indent is computed but not applied to any control here.
            int indent = sgBaseControl.GetTabPositions(editWidth, 24)[(int)Indent.LevelOne] + PageUc.SpecialPage.FieldsMarginLeft;


            // The power saving note and the picture panel are not moved here.
            this.sgTypeSelection.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.sgEventType.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.sgContent.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.sgTextBoxFileNr.Left = PageUc.SpecialPage.FieldsMarginLeft;

            this.sgTypeSelection.Width = editWidth;
            this.sgEventType.Width = editWidth;
            this.sgContent.Width = editWidth;
            this.sgTextBoxFileNr.Width = editWidth;


        }

        /// <summary>
        /// Writes the typed number straight into MbFileType and marks it. The text box is only
        /// shown for content entry 10.
        /// </summary>
        private void sgTextBoxFileNr_ValueChanged(object sender, System.EventArgs e)
        {
            arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = DtmMethodsBase.IntParse(sgTextBoxFileNr.CurrentValue);
            arg.Variables.GetVariable("MbFileType", "MB", mbNo).SetOfflineChanged();

        }
    }
}
