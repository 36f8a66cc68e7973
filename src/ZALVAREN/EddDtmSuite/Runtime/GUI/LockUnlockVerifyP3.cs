/*
 * Shows the result of a lock or unlock as a wizard page and asks the user to confirm it. initPage
 * reads the CsrLocking verify data held by the LockUnlockP3Navigator and fills two parameter lists
 * and three read-only boxes from it. It uses the function namespace and the device type to decide
 * which fields are shown. StartAsynchronousAction() records a "no" answer on the navigator, and
 * StartAsynchronousAction(string) with "cancel" sends the verificationFailed lock action with the
 * navigator's stored PIN. CallbackMessage turns locking job results into onAsyncActionFinished
 * calls, and the resize handler realigns controls that InitializeComponent placed.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Wizard page that shows the changed parameters, the serial number and the change counts after
    /// a lock or unlock, and asks the user to confirm them.
    /// </summary>
    public class LockUnlockVerifyP3 : AssistentPageBase
    {
        #region Auto Generated Code
        private System.Windows.Forms.ColumnHeader columnValue;
        private System.Windows.Forms.RadioButton radioNo;
        private System.Windows.Forms.RadioButton radioYes;
        private sgTextBox sgTextBoxSnr;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnNr;
        private System.Windows.Forms.PictureBox pictureArea;
        private sgNote sgNote1;
        private System.Windows.Forms.Label lblRadio;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ListView listSilParameter;
        private sgLabel sgLabelSilTable;
        private System.Windows.Forms.ListView listNoneSilParameter;
        private sgLabel sgLabelNoneSilTable;
        private sgTextBox sgTextBoxParSilCounts;
        private sgTextBox sgTextBoxParCounts;

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Builds the controls only; the designer texts such as "Label", "label" and "Text" are
        /// placeholders that initPage replaces with dictionary texts.
        /// </summary>
        public LockUnlockVerifyP3()
        {
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();
        }

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose call, so the designer components are
            // released only then.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // base.Dispose runs whether or not disposing is true, so the base page always gets its
            // own cleanup.
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            listSilParameter = new System.Windows.Forms.ListView();
            columnNr = new System.Windows.Forms.ColumnHeader();
            columnName = new System.Windows.Forms.ColumnHeader();
            columnValue = new System.Windows.Forms.ColumnHeader();
            radioNo = new System.Windows.Forms.RadioButton();
            radioYes = new System.Windows.Forms.RadioButton();
            sgTextBoxSnr = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            sgTextBoxParSilCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            pictureArea = new System.Windows.Forms.PictureBox();
            sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            sgLabelSilTable = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            lblRadio = new System.Windows.Forms.Label();
            listNoneSilParameter = new System.Windows.Forms.ListView();
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            columnHeader2 = new System.Windows.Forms.ColumnHeader();
            columnHeader3 = new System.Windows.Forms.ColumnHeader();
            sgLabelNoneSilTable = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            sgTextBoxParCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).BeginInit();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Size = new System.Drawing.Size(798, 200);
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgTextBoxParCounts);
            this.panelEdit.Controls.Add(this.sgLabelNoneSilTable);
            this.panelEdit.Controls.Add(this.listNoneSilParameter);
            this.panelEdit.Controls.Add(this.lblRadio);
            this.panelEdit.Controls.Add(this.sgLabelSilTable);
            this.panelEdit.Controls.Add(this.sgNote1);
            this.panelEdit.Controls.Add(this.sgTextBoxParSilCounts);
            this.panelEdit.Controls.Add(this.sgTextBoxSnr);
            this.panelEdit.Controls.Add(this.radioNo);
            this.panelEdit.Controls.Add(this.radioYes);
            this.panelEdit.Controls.Add(this.listSilParameter);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Size = new System.Drawing.Size(798, 344);
            // 
            // panelHeader
            // 
            this.panelHeader.Size = new System.Drawing.Size(798, 32);
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Size = new System.Drawing.Size(798, 36);
            // 
            // listSilParameter
            // 
            this.listSilParameter.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left;
            this.listSilParameter.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                    this.columnNr,
                    this.columnName,
                    this.columnValue});
            this.listSilParameter.GridLines = true;
            this.listSilParameter.HideSelection = false;
            this.listSilParameter.Location = new System.Drawing.Point(48, 36);
            this.listSilParameter.MultiSelect = false;
            this.listSilParameter.Name = "listSilParameter";
            this.listSilParameter.Size = new System.Drawing.Size(360, 90);
            this.listSilParameter.TabIndex = 0;
            this.listSilParameter.UseCompatibleStateImageBehavior = false;
            this.listSilParameter.View = System.Windows.Forms.View.Details;
            // 
            // columnNr
            // 
            this.columnNr.Text = "Nr.";
            this.columnNr.Width = 30;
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
            // radioNo
            // 
            this.radioNo.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right;
            this.radioNo.Checked = true;
            this.radioNo.Location = new System.Drawing.Point(68, 323);
            this.radioNo.Name = "radioNo";
            this.radioNo.Size = new System.Drawing.Size(830, 18);
            this.radioNo.TabIndex = 14;
            this.radioNo.TabStop = true;
            this.radioNo.Text = "Nein";
            // 
            // radioYes
            // 
            this.radioYes.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right;
            this.radioYes.Location = new System.Drawing.Point(68, 299);
            this.radioYes.Name = "radioYes";
            this.radioYes.Size = new System.Drawing.Size(830, 18);
            this.radioYes.TabIndex = 13;
            this.radioYes.Text = "Ja";
            // 
            // sgTextBoxSnr
            // 
            this.sgTextBoxSnr.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.sgTextBoxSnr.BlockNo = null;
            this.sgTextBoxSnr.CurrentUnit = "";
            this.sgTextBoxSnr.CurrentValue = null;
            this.sgTextBoxSnr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size_18;
            this.sgTextBoxSnr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxSnr.FormatInfo = 0;
            this.sgTextBoxSnr.HelpLink = null;
            this.sgTextBoxSnr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_1;
            this.sgTextBoxSnr.Label = "Seriennummer des Gerätes";
            this.sgTextBoxSnr.Location = new System.Drawing.Point(6, 234);
            this.sgTextBoxSnr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxSnr.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxSnr.Name = "sgTextBoxSnr";
            this.sgTextBoxSnr.Readonly = true;
            this.sgTextBoxSnr.Size = new System.Drawing.Size(780, 24);
            this.sgTextBoxSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.Ok;
            this.sgTextBoxSnr.TabIndex = 15;
            this.sgTextBoxSnr.ToolTip = null;
            this.sgTextBoxSnr.ToolTipStatus = null;
            this.sgTextBoxSnr.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxSnr.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxParSilCounts
            // 
            this.sgTextBoxParSilCounts.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.sgTextBoxParSilCounts.BlockNo = null;
            this.sgTextBoxParSilCounts.CurrentUnit = "";
            this.sgTextBoxParSilCounts.CurrentValue = null;
            this.sgTextBoxParSilCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size_18;
            this.sgTextBoxParSilCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxParSilCounts.FormatInfo = 0;
            this.sgTextBoxParSilCounts.HelpLink = null;
            this.sgTextBoxParSilCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_1;
            this.sgTextBoxParSilCounts.Label = "Anzahl der geänderten sicherheitsrelevanten Parameter";
            this.sgTextBoxParSilCounts.Location = new System.Drawing.Point(6, 174);
            this.sgTextBoxParSilCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxParSilCounts.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxParSilCounts.Name = "sgTextBoxParSilCounts";
            this.sgTextBoxParSilCounts.Readonly = true;
            this.sgTextBoxParSilCounts.Size = new System.Drawing.Size(780, 24);
            this.sgTextBoxParSilCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.Ok;
            this.sgTextBoxParSilCounts.TabIndex = 16;
            this.sgTextBoxParSilCounts.ToolTip = null;
            this.sgTextBoxParSilCounts.ToolTipStatus = null;
            this.sgTextBoxParSilCounts.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxParSilCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // pictureArea
            // 
            this.pictureArea.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right;
            this.pictureArea.Location = new System.Drawing.Point(11, 13);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(776, 174);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 3;
            this.pictureArea.TabStop = false;
            // 
            // sgNote1
            // 
            this.sgNote1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.sgNote1.BlockNo = null;
            this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNote1.HelpLink = null;
            this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_0;
            this.sgNote1.Label = "Text";
            this.sgNote1.Location = new System.Drawing.Point(6, 138);
            this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNote1.MeasValueStatusSymbolInfo = "";
            this.sgNote1.Name = "sgNote1";
            this.sgNote1.Size = new System.Drawing.Size(780, 24);
            this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.Ok;
            this.sgNote1.TabIndex = 20;
            this.sgNote1.ToolTip = null;
            this.sgNote1.ToolTipStatus = null;
            // 
            // sgLabelSilTable
            // 
            this.sgLabelSilTable.BlockNo = null;
            this.sgLabelSilTable.HelpLink = null;
            this.sgLabelSilTable.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_0;
            this.sgLabelSilTable.Label = "label";
            this.sgLabelSilTable.Location = new System.Drawing.Point(54, 6);
            this.sgLabelSilTable.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelSilTable.MeasValueStatusSymbolInfo = "";
            this.sgLabelSilTable.Name = "sgLabelSilTable";
            this.sgLabelSilTable.Size = new System.Drawing.Size(354, 24);
            this.sgLabelSilTable.State = ZALVAREN.EddDtmSuite.sgControls.State.Ok;
            this.sgLabelSilTable.TabIndex = 22;
            this.sgLabelSilTable.ToolTip = null;
            this.sgLabelSilTable.ToolTipStatus = null;
            // 
            // lblRadio
            // 
            this.lblRadio.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.lblRadio.Location = new System.Drawing.Point(50, 264);
            this.lblRadio.Name = "lblRadio";
            this.lblRadio.Size = new System.Drawing.Size(885, 32);
            this.lblRadio.TabIndex = 23;
            this.lblRadio.Text = "Label";
            // 
            // listNoneSilParameter
            // 
            this.listNoneSilParameter.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left;
            this.listNoneSilParameter.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                    this.columnHeader1,
                    this.columnHeader2,
                    this.columnHeader3});
            this.listNoneSilParameter.GridLines = true;
            this.listNoneSilParameter.HideSelection = false;
            this.listNoneSilParameter.Location = new System.Drawing.Point(432, 36);
            this.listNoneSilParameter.MultiSelect = false;
            this.listNoneSilParameter.Name = "listNoneSilParameter";
            this.listNoneSilParameter.Size = new System.Drawing.Size(360, 90);
            this.listNoneSilParameter.TabIndex = 24;
            this.listNoneSilParameter.UseCompatibleStateImageBehavior = false;
            this.listNoneSilParameter.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Nr.";
            this.columnHeader1.Width = 30;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Name";
            this.columnHeader2.Width = 150;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Wert";
            this.columnHeader3.Width = 150;
            // 
            // sgLabelNoneSilTable
            // 
            this.sgLabelNoneSilTable.BlockNo = null;
            this.sgLabelNoneSilTable.HelpLink = null;
            this.sgLabelNoneSilTable.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_0;
            this.sgLabelNoneSilTable.Label = "label";
            this.sgLabelNoneSilTable.Location = new System.Drawing.Point(432, 6);
            this.sgLabelNoneSilTable.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelNoneSilTable.MeasValueStatusSymbolInfo = "";
            this.sgLabelNoneSilTable.Name = "sgLabelNoneSilTable";
            this.sgLabelNoneSilTable.Size = new System.Drawing.Size(384, 24);
            this.sgLabelNoneSilTable.State = ZALVAREN.EddDtmSuite.sgControls.State.Ok;
            this.sgLabelNoneSilTable.TabIndex = 25;
            this.sgLabelNoneSilTable.ToolTip = null;
            this.sgLabelNoneSilTable.ToolTipStatus = null;
            // 
            // sgTextBoxParCounts
            // 
            this.sgTextBoxParCounts.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.sgTextBoxParCounts.BlockNo = null;
            this.sgTextBoxParCounts.CurrentUnit = "";
            this.sgTextBoxParCounts.CurrentValue = null;
            this.sgTextBoxParCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size_18;
            this.sgTextBoxParCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
            this.sgTextBoxParCounts.FormatInfo = 0;
            this.sgTextBoxParCounts.HelpLink = null;
            this.sgTextBoxParCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent_1;
            this.sgTextBoxParCounts.Label = "Anzahl der geänderten sicherheitsrelevanten Parameter";
            this.sgTextBoxParCounts.Location = new System.Drawing.Point(6, 204);
            this.sgTextBoxParCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxParCounts.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxParCounts.Name = "sgTextBoxParCounts";
            this.sgTextBoxParCounts.Readonly = true;
            this.sgTextBoxParCounts.Size = new System.Drawing.Size(780, 24);
            this.sgTextBoxParCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.Ok;
            this.sgTextBoxParCounts.TabIndex = 26;
            this.sgTextBoxParCounts.ToolTip = null;
            this.sgTextBoxParCounts.ToolTipStatus = null;
            this.sgTextBoxParCounts.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxParCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // LockUnlockVerify
            // 
            this.Name = "LockUnlockVerify";
            this.Size = new System.Drawing.Size(798, 576);
            this.Resize += new System.EventHandler(this.LockUnlockVerify_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        #region IAssistentPage Members

        /// <summary>
        /// There is no input to check, since the choice is evaluated in StartAsynchronousAction.
        /// </summary>
        public override bool ValidatePage()
        {
            return true;
        }
        #endregion
    
        #region IAssistenPage Abstract Members
        /// <summary>
        /// Needs arg and navigator to be set before it runs. It returns true on every path that
        /// does not throw, so a problem shows as an exception, not as a false result.
        /// </summary>
        protected override bool initPage()
        {
            // Fensterbegrenzungen
            this.minimumSize = new System.Drawing.Size(600, 550);

            // functions is used here only to pick the header text ID for the current SIL action.
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // Bild
            pictureArea.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, "Pages\\DTM-SIL-Auge.png");

            // The header text depends on the SIL action chosen earlier, which is read from the
            // navigator. This page therefore works only under a LockUnlockP3Navigator.
            labelHeader.Text = arg.Dictionary.Text(functions.LockHeaderTextIdAction(arg, ((LockUnlockP3Navigator)this.navigator).SilAction));

            // bei Bedarf Breite der Liste anpassen
            listSilParameter.Width = 360;
            // These values repeat the designer widths, so a runtime reset gives the same column
            // layout on every device.
            listSilParameter.Columns[0].Width = 30;
            listSilParameter.Columns[1].Width = 150;
            listSilParameter.Columns[2].Width = 150;

            // Texte für alle Spaltenüberschriften
            listSilParameter.Columns[0].Text = arg.Dictionary.Text("15");
            // The second list uses the same three dictionary keys, so both tables always show
            // identical column headings.
            listSilParameter.Columns[1].Text = arg.Dictionary.Text("4208");
            listSilParameter.Columns[2].Text = arg.Dictionary.Text("5327");

            // These two device type IDs have no non-SIL table, so both the list and its heading
            // are hidden.
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
            {
                // Hiding the list does not stop rows being added later, because the fill loop
                // below checks the measuring type and platform but not visibility.
                this.listNoneSilParameter.Visible = false;
                this.sgLabelNoneSilTable.Visible = false;
            }
            else
            {
                // Visibility is set in both branches, so a page initialised again for another
                // device type does not keep an earlier hide.
                this.listNoneSilParameter.Visible = true;
                this.sgLabelNoneSilTable.Visible = true;

                // bei Bedarf Breite der Liste anpassen
                listNoneSilParameter.Width = 360;
                listNoneSilParameter.Columns[0].Width = 30;
                listNoneSilParameter.Columns[1].Width = 150;
                listNoneSilParameter.Columns[2].Width = 150;

                // Texte für alle Spaltenüberschriften
                listNoneSilParameter.Columns[0].Text = arg.Dictionary.Text("15");
                listNoneSilParameter.Columns[1].Text = arg.Dictionary.Text("4208");
                listNoneSilParameter.Columns[2].Text = arg.Dictionary.Text("5327");
            }

            // Radio
            lblRadio.Text = arg.Dictionary.Text("editorA_sId_568", arg.Variables.GetVariable("DeviceName").ValueStr);

            // LabeLes setzen
            sgTextBoxSnr.Label        = arg.Dictionary.Text("editorA_sId_566");
            sgTextBoxParSilCounts.Label  = arg.Dictionary.Text("editorA_sId_567");
            // The designer gives this box the same label as the SIL count box, and this line
            // replaces it with the box's own text.
            sgTextBoxParCounts.Label  = arg.Dictionary.Text("editorA_sId_121204_103920");
            // The Yes and No texts come from dictionary keys "1" and "2" and replace the designer
            // defaults "Ja" and "Nein".
            radioYes.Text             = arg.Dictionary.Text("1"); 
            radioNo.Text              = arg.Dictionary.Text("2");
            sgNote1.Label             = arg.Dictionary.Text("editorA_sId_565");
            sgLabelSilTable.Label     = arg.Dictionary.Text("editorB_sId_518");
            sgLabelNoneSilTable.Label = arg.Dictionary.Text("editorA_sId_120319_105403");

            // Both lists are cleared, so rows are rebuilt when the page is initialised again.
            this.listSilParameter.Items.Clear();
            this.listNoneSilParameter.Items.Clear();

            // The namespace decides which fields appear. The P3 family hides the serial number and
            // uses a different radio prompt. Unlisted namespaces hide the non-SIL count and move
            // the serial number box up into its slot.
            switch (arg.Context.FunctionNameSpace)
            {
                // protrac keeps the serial number box as designed and also shows the non-SIL count
                // box.
                case "protrac":
                    sgTextBoxParCounts.Visible = true;
                    break;
                case "P3":
                case "P3Bar":
                case "P3FMCW":
                case "P3Bar1x":
                case "PulsP4":
                    // The serial number box is only hidden, and its value is still written below
                    // when the verify data reports success.
                    this.sgTextBoxSnr.Visible = false;
                    // This overwrites the prompt set earlier, so for these namespaces the radio
                    // text is built without the device name.
                    this.lblRadio.Text = arg.Dictionary.Text("editorA_sId_121116_164010");
                    sgTextBoxParCounts.Visible = true;
                    break;
                default:
                    // In the designer layout the count box has Top 204 and the serial box has Top
                    // 234, so the serial box moves up 30 pixels into the freed slot.
                    sgTextBoxParCounts.Visible = false;
                    // This must run after the designer layout, because it copies the Top value of
                    // the hidden count box.
                    sgTextBoxSnr.Top = sgTextBoxParCounts.Top;
                    break;

            }
            
            // The navigator owns the verify data, and this page only reads it and never changes
            // it.
            CsrLocking verifyData = ((LockUnlockP3Navigator)this.navigator).verifyData;

            // With no verify data, or an unsuccessful result, the lists stay empty and the three
            // text boxes keep their earlier values.
            if (verifyData != null)
            {
                if (verifyData.Success)
                {
                    // VerifyValue must have at least as many entries as VerifyName, or indexing
                    // throws. Rows are numbered from 1, so three names give rows "1", "2", "3".
                    for (int i = 0; i < verifyData.VerifyName.Length; i++)
                    {
                        int counter = i + 1;
                        // Items.Add with a string puts the row number in the first column, and the
                        // two SubItems then fill the Name and Value columns in that order.
                        System.Windows.Forms.ListViewItem item = listSilParameter.Items.Add(counter.ToString());
                        item.SubItems.Add(verifyData.VerifyName[i]);
                        item.SubItems.Add(verifyData.VerifyValue[i]);
                    }

                    // The device type ID is parsed here only so its measuring type can be read for
                    // the check below.
                    ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

                    // Non-SIL rows are filled only for the fmcw measuring type or the P3
                    // platform. For other devices the second list stays empty even when it is
                    // visible.
                    if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw || arg.Context.Plattform == "P3")
                    {
                        // The same length rule applies to NoneSilValue against NoneSilName.
                        for (int i = 0; i < verifyData.NoneSilName.Length; i++)
                        {
                            int counter = i + 1;
                            System.Windows.Forms.ListViewItem item = listNoneSilParameter.Items.Add(counter.ToString());
                            item.SubItems.Add(verifyData.NoneSilName[i]);
                            item.SubItems.Add(verifyData.NoneSilValue[i]);
                        }
                    }

                    // DeviceSnr is written even when the P3 family has hidden the serial number
                    // box.
                    sgTextBoxSnr.CurrentValue = verifyData.DeviceSnr;
                    sgTextBoxParSilCounts.CurrentValue = verifyData.VerifySilCounts;
                    // VerifyCounts is also written when the default namespace case has hidden this
                    // box.
                    sgTextBoxParCounts.CurrentValue = verifyData.VerifyCounts;
                }
            }

            // Both list rows and box values depend on the verify data, so a page shown before that
            // data is set opens with empty tables.
            return true;
        }
        #endregion

       #region Profibus Request
        /// <summary>
        /// messageType is never read, and the branch taken depends only on the runtime type of
        /// messageData and its JobType.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            // Überprüfen ob es das gewünschte Ergebnis des AsyncCommand Kommandos ist
            if (messageData is CommServiceResult)
            {
                // The "is" check above ensures result is not null here.
                CommServiceResult result = messageData as CommServiceResult;

                // Only results of the three locking jobs are handled. Any other result falls
                // through and the method still returns "1".
                if (result.JobType == CommJob.JobTypes.lockingP3.ToString() ||
                    result.JobType == CommJob.JobTypes.lockingP3V2.ToString() || 
                    result.JobType == CommJob.JobTypes.lockingP3.ToString())
                {
                    // A failed transport shows a message and finishes the waiting action as failed.
                    if (result.Success == 1)
                    {
                        // Return data 
                        CsrLocking csrValue = result.SpecificData as CsrLocking;

                        // csrValue comes from an "as" cast and is dereferenced without a null
                        // check. SpecificData must be a CsrLocking for every locking job.
                        if (csrValue.Success)
                        {
                            // The action finishes as successful, and no value from csrValue is
                            // kept on this page.
                            this.onAsyncActionFinished(true);
                        }
                        else
                        {
                            // The device answered but reported the locking as unsuccessful, so a
                            // message box explains this before the action is finished as failed.
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editorA_sId_270"));
                            this.onAsyncActionFinished(false);
                        }
                    }
                    else
                    {
                        // Any Success value other than 1 is treated as a failed request and gets a
                        // different message from the device-side failure above.
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("104"));
                        this.onAsyncActionFinished(false);
                    }
                }
            }

            // The result returned is always "1", whatever the message contains.
            return "1";
        }

        public override bool StartAsynchronousAction()
        {
            // Declining is only recorded on the navigator as an Undo action. Nothing is sent to
            // the device here, and returning false means the page starts no asynchronous action.
            if (radioNo.Checked) ((LockUnlockP3Navigator)this.navigator).SilAction = SilFunctions.Actions.verificationFailed;
            // The same false result is returned whether the user chose yes or no.
            return false;
        }
        #endregion

        #region Methods
        private void LockUnlockVerify_Resize(object sender, System.EventArgs e)
        {
            // EmbeddedControlWidth turns the page width into the width shared by the note and the
            // three text boxes.
            int width = SpecialPage.EmbeddedControlWidth(this.Width);

            // Lists, radio buttons and prompt align to the second of the tab positions computed
            // from the embedded width, shifted by the left field margin.
            int tabPos = EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(width, 24)[1] + 
            SpecialPage.FieldsMarginLeft;     

            // Full-width fields start at the left margin, while the lists, the prompt and the
            // radios start at tabPos, which adds the second tab position to that same margin.
            this.sgNote1.Left = SpecialPage.FieldsMarginLeft;
            this.sgTextBoxParCounts.Left = SpecialPage.FieldsMarginLeft;
            this.sgTextBoxParSilCounts.Left = SpecialPage.FieldsMarginLeft;
            this.sgTextBoxSnr.Left = SpecialPage.FieldsMarginLeft;
            this.sgNote1.Width = width;

            this.sgTextBoxParCounts.Width = width;
            this.sgTextBoxParSilCounts.Width = width;
            this.sgTextBoxSnr.Width = width;
            // Only Left changes for the lists, and their widths stay at the 360 set in initPage.
            this.listSilParameter.Left = tabPos;
            // The non-SIL list sits 24 pixels to the right of the SIL list, so with the fixed
            // width of 360 it starts 384 pixels after the SIL list's left edge.
            this.listNoneSilParameter.Left = this.listSilParameter.Left + this.listSilParameter.Width + 24;
            this.sgLabelSilTable.Left = this.listSilParameter.Left;
            this.sgLabelNoneSilTable.Left = this.listNoneSilParameter.Left;
            // The table headings follow their lists in both position and width.
            this.sgLabelSilTable.Width = this.listSilParameter.Width;
            this.sgLabelNoneSilTable.Width = this.listNoneSilParameter.Width;
            // The prompt and both radio buttons share tabPos, so they stay left-aligned with the
            // SIL list at any page width.
            this.lblRadio.Left = tabPos;
            this.radioYes.Left = tabPos;
            this.radioNo.Left = tabPos;
        }
        #endregion

        /// <summary>
        /// This overload reacts only to the "cancel" signal; any other info value does nothing and
        /// returns false.
        /// </summary>
        public override bool StartAsynchronousAction(string info)
        {
            // res is passed by ref to onAction, and C# needs a ref argument to be assigned first.
            string res = "";
            if (info == "cancel")
            {
                // The message box comes first, so the user is told before the undo request is
                // sent.
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editorA_sId_590"));
                // Cancelling always undoes the lock action on the device, using the stored input
                // PIN, after the user has been told.
                base.onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.verificationFailed, ((LockUnlockP3Navigator)this.navigator).InputPin), ref res);
                return false;
            }
            else
            {
                return false;
            }
        }
    }
}
