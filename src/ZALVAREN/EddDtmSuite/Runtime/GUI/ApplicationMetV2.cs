/*
 * Provides a wizard page for choosing a function block's measurement application, and a control
 * that creates the wizard navigator for a named assistant. initPage fills the dropdown, remembers
 * the block's current application type and whether it was a two-channel application, and then runs
 * updateControls, showActualApplication and showInfo. Each dropdown change runs those three again.
 * updateControls writes the chosen id into FbApplicationType straight away, so the list, notes and
 * picture show the pending choice, and ValidatePage rebuilds the application only if the choice
 * differs from the remembered value. AssistentMetPrControl maps an assistant type string to a
 * navigator and returns the device data as its result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Application selection page.
    /// </summary>
    public class ApplicationMetV2 : AssistentPageBase
    {
        private MetScanPrMethods func = new MetScanPrMethods();
        /// <summary>
        /// FbApplicationType as read in initPage, before updateControls overwrites it. ValidatePage
        /// compares the selection against it, and showActualApplication passes it to
        /// GetUsedApplicationXml.
        /// </summary>
        private int appValueBackup = 0;
        /// <summary>
        /// Two-channel state captured in initPage before the variable changes. It is passed to
        /// DeleteApplication and decides whether block 2 is reset in ValidatePage.
        /// </summary>
        private bool twoChannelAppBackup = false;
        /// <summary>
        /// "0" means no conflict. Otherwise it holds the BlockConflict code of the last conflicting
        /// row; "1" selects one note text and any other code selects the second.
        /// </summary>
        private string appConflict = "0";
        /// <summary>
        /// A new generator is fetched on every showInfo call, so this always points to the latest
        /// one.
        /// </summary>
        protected PictureGenerator pictGen;

        #region Window
        private System.Windows.Forms.PictureBox pictureArea;
        private System.Windows.Forms.Label lblPicInfo;
        private sgDropdownList sgListApp;
        private sgLabel sgLblConfig;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnValue;
        private System.Windows.Forms.ListView listViewApp;
        private sgNote sgNote1;
        private sgNote sgNote2;
        private sgNote sgNote3;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion

        /// <summary>
        /// Universal constructor.
        /// </summary>
        public ApplicationMetV2()
        {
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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.lblPicInfo = new System.Windows.Forms.Label();
            this.sgListApp = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgLblConfig = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.listViewApp = new System.Windows.Forms.ListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnValue = new System.Windows.Forms.ColumnHeader();
            this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgNote2 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgNote3 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).BeginInit();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.lblPicInfo);
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgNote3);
            this.panelEdit.Controls.Add(this.sgNote2);
            this.panelEdit.Controls.Add(this.sgNote1);
            this.panelEdit.Controls.Add(this.listViewApp);
            this.panelEdit.Controls.Add(this.sgLblConfig);
            this.panelEdit.Controls.Add(this.sgListApp);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Size = new System.Drawing.Size(592, 444);
            this.panelEdit.Tag = "";
            // 
            // pictureArea
            // 
            this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureArea.Location = new System.Drawing.Point(0, 0);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(592, 200);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 1;
            this.pictureArea.TabStop = false;
            // 
            // lblPicInfo
            // 
            this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
            this.lblPicInfo.Name = "lblPicInfo";
            this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
            this.lblPicInfo.TabIndex = 6;
            this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sgListApp
            // 
            this.sgListApp.BlockNo = null;
            this.sgListApp.CurrentValue = null;
            this.sgListApp.CurrentValueId = -1;
            this.sgListApp.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgListApp.HelpLink = null;
            this.sgListApp.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgListApp.Label = "anwendung";
            this.sgListApp.Location = new System.Drawing.Point(24, 24);
            this.sgListApp.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Non;
            this.sgListApp.MeasValueStatusSymbolInfo = "";
            this.sgListApp.Name = "sgListApp";
            this.sgListApp.Size = new System.Drawing.Size(552, 24);
            this.sgListApp.Sorted = false;
            this.sgListApp.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgListApp.TabIndex = 0;
            this.sgListApp.ToolTip = null;
            this.sgListApp.ToolTipStatus = null;
            this.sgListApp.ValueChanged += new System.EventHandler(this.sgListApp_ValueChanged);
            // 
            // sgLblConfig
            // 
            this.sgLblConfig.BlockNo = null;
            this.sgLblConfig.HelpLink = null;
            this.sgLblConfig.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgLblConfig.Label = "gerätekonfiguration";
            this.sgLblConfig.Location = new System.Drawing.Point(24, 64);
            this.sgLblConfig.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Non;
            this.sgLblConfig.MeasValueStatusSymbolInfo = "";
            this.sgLblConfig.Name = "sgLblConfig";
            this.sgLblConfig.Size = new System.Drawing.Size(256, 24);
            this.sgLblConfig.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLblConfig.TabIndex = 5;
            this.sgLblConfig.ToolTip = null;
            this.sgLblConfig.ToolTipStatus = null;
            // 
            // listViewApp
            // 
            this.listViewApp.BackColor = System.Drawing.SystemColors.Menu;
            this.listViewApp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewApp.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnValue});
            this.listViewApp.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewApp.HideSelection = false;
            this.listViewApp.Location = new System.Drawing.Point(24, 96);
            this.listViewApp.MultiSelect = false;
            this.listViewApp.Name = "listViewApp";
            this.listViewApp.Size = new System.Drawing.Size(552, 160);
            this.listViewApp.TabIndex = 6;
            this.listViewApp.UseCompatibleStateImageBehavior = false;
            this.listViewApp.View = System.Windows.Forms.View.Details;
            // 
            // columnName
            // 
            this.columnName.Text = "Name";
            this.columnName.Width = 150;
            // 
            // columnValue
            // 
            this.columnValue.Text = "Wert";
            this.columnValue.Width = 150;
            // 
            // sgNote1
            // 
            this.sgNote1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgNote1.BlockNo = null;
            this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Warning;
            this.sgNote1.HelpLink = null;
            this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgNote1.Label = null;
            this.sgNote1.Location = new System.Drawing.Point(24, 264);
            this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Non;
            this.sgNote1.MeasValueStatusSymbolInfo = "";
            this.sgNote1.Name = "sgNote1";
            this.sgNote1.Size = new System.Drawing.Size(552, 45);
            this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNote1.TabIndex = 7;
            this.sgNote1.ToolTip = null;
            this.sgNote1.ToolTipStatus = null;
            // 
            // sgNote2
            // 
            this.sgNote2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgNote2.BlockNo = null;
            this.sgNote2.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNote2.HelpLink = null;
            this.sgNote2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgNote2.Label = null;
            this.sgNote2.Location = new System.Drawing.Point(24, 324);
            this.sgNote2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Non;
            this.sgNote2.MeasValueStatusSymbolInfo = "";
            this.sgNote2.Name = "sgNote2";
            this.sgNote2.Size = new System.Drawing.Size(552, 45);
            this.sgNote2.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNote2.TabIndex = 8;
            this.sgNote2.ToolTip = null;
            this.sgNote2.ToolTipStatus = null;
            // 
            // sgNote3
            // 
            this.sgNote3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgNote3.BlockNo = null;
            this.sgNote3.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Warning;
            this.sgNote3.HelpLink = null;
            this.sgNote3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgNote3.Label = null;
            this.sgNote3.Location = new System.Drawing.Point(24, 375);
            this.sgNote3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Non;
            this.sgNote3.MeasValueStatusSymbolInfo = "";
            this.sgNote3.Name = "sgNote3";
            this.sgNote3.Size = new System.Drawing.Size(552, 45);
            this.sgNote3.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNote3.TabIndex = 9;
            this.sgNote3.ToolTip = null;
            this.sgNote3.ToolTipStatus = null;
            // 
            // ApplicationMetV2
            // 
            this.Name = "ApplicationMetV2";
            this.Size = new System.Drawing.Size(592, 676);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private enum States
        {
            uninitialized,
            connecting,
            download,
            ready,
            error
        }

        /// <summary>
        /// Apply the changes after clicking on "next"
        /// </summary>
        /// <returns>True if validation was successful</returns>
        public override bool ValidatePage()
        {
            // Selecting the original application again skips all rewriting, even though
            // updateControls already wrote the variable back and forth. The old application is
            // deleted using its remembered two-channel flag before defaults for the new id are
            // set.
            if (appValueBackup != sgListApp.CurrentValueId)
            {
                MetV2Functions func = new MetV2Functions();
                func.DeleteApplication(arg, twoChannelAppBackup);
                func.SetNewApplicationToDefault(arg, sgListApp.CurrentValueId);
                // When a two-channel application is replaced by a one-channel one, block 2 is
                // reset too. A copy of the argument with BlockNo 2 gets application id 1 as its
                // default.
                if (twoChannelAppBackup && func.IsOneChannelApplication(arg))
                {
                    int blockNo = 2;
                    DtmMethodArgument arg2 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, blockNo, arg.ParameterList);
                    func.SetNewApplicationToDefault(arg2, 1);
                }
            }
            // Releases the back-navigation block that initPage set.
            navigator.BlockStepBack = false;

            return true;
        }

        /// <summary>
        /// Initialization method called once during start up.
        /// </summary>
        /// <returns>True on success</returns>
        protected override bool initPage()
        {
            minimumSize = new System.Drawing.Size(600, 580);
            // Stepping back stays blocked while this page is open; ValidatePage clears the block.
            navigator.BlockStepBack = true;
            MetV2Functions func = new MetV2Functions();
            //Values loading
            sgListApp.Label = arg.Dictionary.Text("2224");
            sgLblConfig.Label = arg.Dictionary.Text("alex_sId_120104_114144");

            SelectionList appList;
            int backupApplicationValue = 1;
            // Block 1 uses its own list, and any other block number uses Application2List.
            if (arg.BlockNo == 1)
                appList = func.Application1List(arg);
            else
                appList = func.Application2List(arg);

            // Overwrites the initial 1 with the block's current application type.
            backupApplicationValue = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;
            appValueBackup = backupApplicationValue;
            // Must be evaluated here, before updateControls writes the selection into the
            // variables.
            twoChannelAppBackup = func.IsTwoChannelApplication(arg);

            foreach (SelctionListItem app in appList.Items)
            {
                // Item names are parsed as integer ids that match FbApplicationType values;
                // int.Parse throws FormatException on a non-numeric name.
                sgListApp.Add(int.Parse(app.Name), app.Label);
            }
            sgListApp.CurrentValueId = backupApplicationValue;
            listViewApp.Width = 500;
            listViewApp.Columns[0].Width = 148; 
            // 148 plus 348 gives 496, which fits inside the 500-pixel list width.
            listViewApp.Columns[1].Width = 348;
            // updateControls runs first because it writes the variable and sets sgNote1
            // visibility, and showActualApplication places sgNote2 from that. showInfo runs last
            // so the picture uses the updated variables.
            updateControls();
            showActualApplication();
            showInfo();

            return true;
        }

        private void showInfo()
        {
            pictGen = PictureGenerator.GetPictureGenerator("PictureOverlay_Application");
            // The generator reads the bitmap folder under the DTM path and the variables of this
            // block, including the application type just written.
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, arg.BlockNo, arg.Dictionary, arg.Context);
            pictureArea.Image = pictGen.GetPicture("");
        }

        private void showActualApplication()
        {
            MetV2Functions func = new MetV2Functions();
            // Reset before scanning the rows so that a conflict from an earlier selection does not
            // stay set.
            appConflict = "0";
            List<ApplicationBlockMet> appUsedItems = func.GetUsedApplicationXml(arg, appValueBackup, twoChannelAppBackup, sgListApp.CurrentValueId);
            listViewApp.BeginUpdate();
            listViewApp.Items.Clear();
            ListViewItem item;
            for (int i = 0; i < appUsedItems.Count; i++)
            {
                ApplicationBlockMet appUsedItem = appUsedItems[i];
                item = listViewApp.Items.Add(appUsedItem.BlockLabel);
                // A conflicting row is shown in red. If several rows conflict, the code of the
                // last one is kept.
                if (appUsedItem.BlockConflict != "0")
                {
                    item.ForeColor = System.Drawing.Color.Red;
                    appConflict = appUsedItem.BlockConflict;
                }
                item.SubItems.Add(appUsedItem.BlockValue);
            }
            listViewApp.EndUpdate();
            // Each row gets 17 pixels, so 4 rows give a height of 68 and an empty list gives 0.
            listViewApp.Height = listViewApp.Items.Count * 17;

            // Notes sit 15 pixels below the list. With the list at top 96 and 4 rows, sgNote1 is
            // placed at 96 + 68 + 15 = 179.
            sgNote1.Top = listViewApp.Top + listViewApp.Height + 15;
            if (sgNote1.Visible)
                sgNote2.Top = sgNote1.Top + sgNote1.Height;
            else
                sgNote2.Top = listViewApp.Top + listViewApp.Height + 15;

            // A conflict hides both informational notes, shows sgNote3 in their place and blocks
            // the next step. Otherwise forward navigation is allowed again.
            if (appConflict != "0")
            {
                sgNote1.Visible = false;
                sgNote2.Visible = false;
                sgNote3.Visible = true;
                sgNote3.Top = listViewApp.Top + listViewApp.Height + 15;
                if (appConflict == "1")
                    sgNote3.Label = arg.Dictionary.Text("SmithJ_sId_210317_131306");
                else
                    sgNote3.Label = arg.Dictionary.Text("SmithJ_sId_210317_135521");
                navigator.BlockStepForward = true;
                // The base is notified in both branches, after BlockStepForward has been updated.
                base.onDataChanged();
            }
            else
            {
                sgNote3.Visible = false;
                navigator.BlockStepForward = false;
                base.onDataChanged();
            }
        }

        private void updateControls()
        {
            // Writes the selection into the block's variable immediately and marks it changed
            // offline. The write is skipped when the value is already equal, so an unchanged
            // selection is not flagged.
            if (arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt != sgListApp.CurrentValueId)
            {
                arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt = sgListApp.CurrentValueId;
                arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).SetOfflineChanged();
            }
            MetV2Functions f = new MetV2Functions();
            // Notes appear only for a two-channel device type whose second application is not
            // visible. lvalue, the formatted current application value, is inserted into the note
            // texts.
            if (f.IsTwoChannelType(arg) && (f.IsApplication2Visible(arg) == false))
            {
                string lvalue = DocumentationUtil.FormattedVariableValue("FbApplicationType", arg);

                sgNote1.Visible = true;
                // The text of sgNote1 depends on whether the combined-sewer-overflow check passes.
                if (f.IsCombinedSewerOverflow(arg))
                    sgNote1.Label = arg.Dictionary.Text("SmithJ_sId_200924_131715", lvalue);
                else
                    sgNote1.Label = arg.Dictionary.Text("SmithJ_sId_180524_102141", lvalue);

                sgNote2.Visible = false;
                // sgNote2 stays hidden unless the density check passes.
                if (f.IsDensity(arg))
                {
                    sgNote2.Visible = true;
                    sgNote2.Label = arg.Dictionary.Text("Alex_sId_140724_161445", lvalue);
                }
            }
            else
            {
                sgNote1.Visible = false;
                sgNote2.Visible = false;
            }
        }

        private void sgListApp_ValueChanged(object sender, EventArgs e)
        {
            // Same sequence as at the end of initPage, and in the same order for the same reasons.
            updateControls();
            showActualApplication();
            showInfo();
        }
    }

    /// <summary>
    /// Control for starting assistents.
    /// </summary>
    public class AssistentMetPrControl : Assistent2BaseControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Construtor.
        /// </summary>
        public AssistentMetPrControl()
        {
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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Creates the navigator for the requested assistent.
        /// </summary>
        /// <param name="blockNo">Whether the application should control block 1 or block 2.</param>
        /// <returns>True if the initialization was successful</returns>
        protected override bool addInitialization(int blockNo)
        {
            // Builds the argument for the requested block from this control's device data,
            // context, dictionary and parameter list.
            DtmMethodArgument arg2 = new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList);

            // Several type strings share one navigator class, and the string is passed on so the
            // navigator can tell them apart. An unknown type leaves navigator unchanged, and the
            // method still returns true.
            switch (assistentType)
            {
                //Applications
                case "StartApplicationAssistent":
                    navigator = new MetApplAssiNavigator(arg2, assistentType);
                    break;
                case "StartNewScanMstAssistent":
                case "StartEditScanMstAssistent":
                    navigator = new MetApplAssiNavigator(arg2, assistentType);
                    break;
                case "StartAddressAssistent":
                    navigator = new MetApplAssiNavigator(arg2, assistentType);
                    break;
                case "StartNewPlicsMobile2MstAssistent":
                case "StartEditPlicsMobile2MstAssistent":
                    navigator = new Pm2ApplAssiNavigator(arg2, assistentType);
                    break;

                //Common
                case "StartNewEventAssistent":
                case "StartEditEventAssistent":
                case "StartInfoEventAssistent":
                    navigator = new MailAssiNavigator(arg2, assistentType);
                    break;
                case "StartNewTrendAssistent":
                case "StartEditTrendAssistent":
                case "StartInfoTrendAssistent":
                    navigator = new TrendAssiNavigator(arg2, assistentType);
                    break;
                case "StartMetDiagFilesAssistent":
                    navigator = new DiagAssiNavigator(arg2, assistentType);
                    break;
                case "Start391SetupAssistent":
                    navigator = new SetupMet391Navigator(arg2, assistentType);
                    (navigator as SetupMet391Navigator).InitialDevData = originalDeviceData;
                    break;
                case "StartNewC62MstAssistent":
                case "StartEditC62MstAssistent":
                    navigator = new C62ApplAssiNavigator(arg2, assistentType);
                    break;
                case "StartPmSimCardAssistent":
                    navigator = new PmSimCardAssi(arg2, assistentType);
                    break;
                case "StartAccessProtectionAssistent":
                    navigator = new AccessProtectionAssiNavigator(arg2, assistentType);
                    break;
                case "StartAuthentificationBlePinPM2Assistent":
                case "StartAuthentificationPskPM2Assistent":
                    navigator = new AuthentificationPM2AssiNavigator(arg2, assistentType);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Called when closing the control to transfer the results into the parent control.
        /// </summary>
        /// <returns>The final result</returns>
        protected override object getResult()
        {
            // Returns deviceData, the same object passed as the first argument of the navigator's
            // DtmMethodArgument.
            return deviceData;
        }
    }
}
