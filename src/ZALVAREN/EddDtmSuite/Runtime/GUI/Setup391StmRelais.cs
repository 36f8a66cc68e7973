/*
 * Lets the user decide whether one relay output block of the device acts as a failure-signal
 * relay. initPage picks the relay item (6, or 2 when the method set reports SIL), puts that number
 * into the page texts and ticks the box when the block's AbType is 6. ValidatePage resolves the
 * same block and writes the choice back through BlockBuilder. The Resize handler places the note
 * and checkbox by hand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
public class Setup391StmRelais : AssistentPageBase
{
// ------------------------------------------------------------------------

    private System.Windows.Forms.CheckBox checkRelais;

    private System.Windows.Forms.PictureBox pictureArea;
    private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote1;

    private System.ComponentModel.Container components = null;

    public Setup391StmRelais()
    {
// ------------------------------------------------------------------------

        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        // The designer container is released only on an explicit Dispose, not from a finalizer.
        if(disposing)
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

// ------------------------------------------------------------------------

    private void InitializeComponent()
    {
        this.checkRelais = new System.Windows.Forms.CheckBox();
        this.pictureArea = new System.Windows.Forms.PictureBox();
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
        // 
        // panelEdit
        // 
        this.panelEdit.Controls.Add(this.sgNote1);
        this.panelEdit.Controls.Add(this.checkRelais);
        this.panelEdit.Name = "panelEdit";
        // 
        // panelHeader
        // 
        this.panelHeader.Name = "panelHeader";
        this.panelHeader.Visible = true;
        // 
        // labelHeader
        // 
        this.labelHeader.Name = "labelHeader";
        // 
        // checkRelais
        // 
        this.checkRelais.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.checkRelais.Location = new System.Drawing.Point(48, 24);
        this.checkRelais.Name = "checkRelais";
        this.checkRelais.Size = new System.Drawing.Size(368, 16);
        this.checkRelais.TabIndex = 0;
        this.checkRelais.Text = "Relais 6 als Störmelderelais aktivieren";
        // 
        // pictureArea
        // 
        this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pictureArea.Location = new System.Drawing.Point(0, 0);
        this.pictureArea.Name = "pictureArea";
        this.pictureArea.Size = new System.Drawing.Size(592, 200);
        this.pictureArea.SizeMode = PictureBoxSizeMode.CenterImage;
        this.pictureArea.TabIndex = 0;
        this.pictureArea.TabStop = false;
        // 
        // sgNote1
        // 
        this.sgNote1.ErrorTypes = sgControls.ErrorType.FAILED;
        this.sgNote1.HelpLink = null;
        this.sgNote1.Indent = sgControls.Indent.NONE;
        this.sgNote1.Label = "Note";
        this.sgNote1.Location = new System.Drawing.Point(16, 72);
        this.sgNote1.Name = "sgNote1";
        this.sgNote1.Size = new System.Drawing.Size(576, 72);
        this.sgNote1.State = sgControls.State.NORMAL;
        this.sgNote1.TabIndex = 2;
        this.sgNote1.ToolTip = null;
        this.sgNote1.ToolTipStatus = null;
        // 
        // Setup391StmRelais
        // 
        this.Name = "Setup391StmRelais";
        this.Resize += new System.EventHandler(this.Setup391StmRelais_Resize);
        this.panelPicture.ResumeLayout(false);
        this.panelEdit.ResumeLayout(false);
        this.panelHeader.ResumeLayout(false);
        this.ResumeLayout(false);

    }
// ------------------------------------------------------------------------

    public override bool ValidatePage()
    {
        bool valid = true;

        // The cast throws InvalidCastException if the namespace maps to a different methods class.
        MetScanPrMethods menu = (MetScanPrMethods)DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);

        // This item selection must match initPage, so validation writes the block whose number the
        // labels showed.
        int item = 6;
        if (menu.IsSIL(this.arg))
            item = 2;

        int ABNo = menu.BlockNoFromItemNo(item, "AB", "relais", this.arg.Context.DeviceTypeId);

        Variables.InstanceVariable relaisAB = this.arg.Variables.GetVariable("AbType", "AB", ABNo);

        // If the block has no AbType variable, nothing is written and the page still passes.
        if  (relaisAB != null)
        {
            if (checkRelais.Checked)
            {
                DtmLibrary.BlockBuilder bb = new DtmLibrary.BlockBuilder(this.arg.Variables, this.arg.ParameterList);
                // A ticked box always recreates the block as a failure-signal block, even if it
                // already is one.
                bb.CreateBlock(ABNo, new DtmLibrary.BlockDefFailureSignalAB(), Variables.InstanceVariables.InstanceDataStatusTypes.validModified);
            }
            else
            {
                int check = this.arg.Variables.GetVariable("AbType", "AB", ABNo).ValueInt;
                // An AbType that is already 1 is left untouched, so an existing standard relay
                // keeps its settings. For example, AbType 6 with the box cleared becomes a
                // standard relay with both mode selections set to 1.
                if (check != 1)
                {
                    int val = 1; 
                    DtmLibrary.BlockBuilder bb = new DtmLibrary.BlockBuilder(this.arg.Variables, this.arg.ParameterList);
                    bb.CreateBlock(ABNo, new DtmLibrary.BlockDefAbStandardRelais("1"), Variables.InstanceVariables.InstanceDataStatusTypes.validModified);
                    this.arg.Variables.GetVariable("AbRelaisModeSel", "AB", ABNo).ValueInt = val;
                    this.arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", ABNo).ValueInt = val;

                    // The two mode values are flagged as changed offline after both are written.
                    this.arg.Variables.GetVariable("AbRelaisModeSel", "AB", ABNo).SetOfflineChanged();
                    this.arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", ABNo).SetOfflineChanged();
                }
            }
        }

        // The result never depends on the input; this page cannot block the assistant.
        return valid;
    }

    protected override bool initPage()
    {
        this.minimumSize = new Size(592,384); 
        this.labelHeader.Text = this.arg.Dictionary.Text("anton_sId_103");
        this.pictureArea.Image = PictureGenerator.LoadPictureFile(this.arg.Context.DtmPicturePath, "Pages\\PgMET6xx_StoermeldeRelais.png");
        MetScanPrMethods menu = (MetScanPrMethods)DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);

        int item = 6;
        if (menu.IsSIL(this.arg))
            item = 2;

        this.sgNote1.Label = this.arg.Dictionary.Text("anton_sId_101", item.ToString());
        this.checkRelais.Text = this.arg.Dictionary.Text("anton_sId_102", item.ToString());
        Variables.InstanceVariable ab  = this.arg.Variables.GetVariable("AbType", "AB", menu.BlockNoFromItemNo(item, "AB", "relais", this.arg.Context.DeviceTypeId));
        if (ab != null)
        {
            // Only AbType 6 counts as a failure-signal relay. If the variable is missing, the
            // checkbox keeps its designer default.
            if (ab.ValueInt == 6)
            {
                this.checkRelais.Checked = true;
            }
            else
            {
                this.checkRelais.Checked = false;
            }
        }

        return true;
    }

    private void Setup391StmRelais_Resize(object sender, System.EventArgs e)
    {
        int posWidth = SpecialPage.EmbeddedControlWidth(this.Width);
        // The checkbox lines up with the second tab stop of a 24-step grid, offset by the page's
        // field margin.
        int LabelX = sgBaseControl.GetTabPositions(posWidth, 24)[1] + SpecialPage.FieldsMarginLeft;
        // The following 2 things must be set manually
        this.sgNote1.Left = SpecialPage.FieldsMarginLeft;
        this.sgNote1.Width = posWidth;
        this.checkRelais.Left = LabelX;
    }
}
}
