/*
 * A wizard page that shows one checkbox for each standard relay block of the device and writes
 * each box's state into that block's AbSourceBlock variable. initPage loads the block numbers into
 * abs, hides all six boxes, then shows, labels and ticks one box per block; in SIL mode it
 * disables items 3 and 4. ValidatePage walks abs in the same order and stores 1 or 0, marking the
 * variable as changed offline. showInfo draws the picture for the first listed block, and the
 * resize handler realigns the note and the checkboxes. Because abs and check are paired by index,
 * initPage has to run before ValidatePage can write anything.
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
/// <summary>
/// Wizard page that lists the standard relays and lets the user enable or disable each one; the
/// choice is stored offline in each relay block's AbSourceBlock value.
/// </summary>
public class Setup391StdRelaisSel : AssistentPageBase
{
// ------------------------------------------------------------------------

    private System.Windows.Forms.CheckBox[] check;
    /// <summary>
    /// Block numbers of the standard relays for this device, in the same order as the visible
    /// checkboxes.
    /// </summary>
    private int[] abs;


    private System.Windows.Forms.CheckBox checkRelais0;
    private System.Windows.Forms.CheckBox checkRelais1;
    private System.Windows.Forms.CheckBox checkRelais2;
    private System.Windows.Forms.CheckBox checkRelais3;
    private System.Windows.Forms.CheckBox checkRelais4;
    private System.Windows.Forms.CheckBox checkRelais5;
    private System.Windows.Forms.PictureBox pictureArea;
    private PictureGenerator pictGen;
    private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote1;

    private System.ComponentModel.Container components = null;

    public Setup391StdRelaisSel()
    {
        InitializeComponent();

        // Fixed pool of six checkboxes; abs must never hold more than six block numbers or
        // indexing check[i] would overflow.
        check = new CheckBox[6];
        // Slot i matches checkRelais i, whose tab order and vertical position also run from 0 to
        // 5.
        check[0] = checkRelais0;
        check[1] = checkRelais1;
        check[2] = checkRelais2;
        check[3] = checkRelais3;
        check[4] = checkRelais4;
        check[5] = checkRelais5;

        // Empty until initPage runs, so ValidatePage before init writes nothing.
        abs = new int[0];
    }

    protected override void Dispose(bool disposing)
    {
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
        this.checkRelais0 = new System.Windows.Forms.CheckBox();
        this.checkRelais1 = new System.Windows.Forms.CheckBox();
        this.checkRelais2 = new System.Windows.Forms.CheckBox();
        this.checkRelais3 = new System.Windows.Forms.CheckBox();
        this.checkRelais4 = new System.Windows.Forms.CheckBox();
        this.checkRelais5 = new System.Windows.Forms.CheckBox();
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
        this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
        this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
        // 
        // panelEdit
        // 
        this.panelEdit.Controls.Add(this.sgNote1);
        this.panelEdit.Controls.Add(this.checkRelais5);
        this.panelEdit.Controls.Add(this.checkRelais4);
        this.panelEdit.Controls.Add(this.checkRelais3);
        this.panelEdit.Controls.Add(this.checkRelais2);
        this.panelEdit.Controls.Add(this.checkRelais1);
        this.panelEdit.Controls.Add(this.checkRelais0);
        this.panelEdit.Location = new System.Drawing.Point(0, 232);
        this.panelEdit.Name = "panelEdit";
        this.panelEdit.Size = new System.Drawing.Size(592, 238);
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
        // checkRelais0
        // 
        this.checkRelais0.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.checkRelais0.Location = new System.Drawing.Point(48, 16);
        this.checkRelais0.Name = "checkRelais0";
        this.checkRelais0.Size = new System.Drawing.Size(408, 16);
        this.checkRelais0.TabIndex = 0;
        this.checkRelais0.Text = "Relais x";
        // 
        // checkRelais1
        // 
        this.checkRelais1.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.checkRelais1.Location = new System.Drawing.Point(48, 40);
        this.checkRelais1.Name = "checkRelais1";
        this.checkRelais1.Size = new System.Drawing.Size(408, 16);
        this.checkRelais1.TabIndex = 1;
        this.checkRelais1.Text = "Relais x";
        // 
        // checkRelais2
        // 
        this.checkRelais2.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.checkRelais2.Location = new System.Drawing.Point(48, 64);
        this.checkRelais2.Name = "checkRelais2";
        this.checkRelais2.Size = new System.Drawing.Size(408, 16);
        this.checkRelais2.TabIndex = 2;
        this.checkRelais2.Text = "Relais x";
        // 
        // checkRelais3
        // 
        this.checkRelais3.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.checkRelais3.Location = new System.Drawing.Point(48, 88);
        this.checkRelais3.Name = "checkRelais3";
        this.checkRelais3.Size = new System.Drawing.Size(408, 16);
        this.checkRelais3.TabIndex = 3;
        this.checkRelais3.Text = "Relais x";
        // 
        // checkRelais4
        // 
        this.checkRelais4.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.checkRelais4.Location = new System.Drawing.Point(48, 112);
        this.checkRelais4.Name = "checkRelais4";
        this.checkRelais4.Size = new System.Drawing.Size(408, 16);
        this.checkRelais4.TabIndex = 4;
        this.checkRelais4.Text = "Relais x";
        // 
        // checkRelais5
        // 
        this.checkRelais5.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.checkRelais5.Location = new System.Drawing.Point(48, 136);
        this.checkRelais5.Name = "checkRelais5";
        this.checkRelais5.Size = new System.Drawing.Size(408, 16);
        this.checkRelais5.TabIndex = 5;
        this.checkRelais5.Text = "Relais x";
        // 
        // pictureArea
        // 
        this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pictureArea.Location = new System.Drawing.Point(0, 0);
        this.pictureArea.Name = "pictureArea";
        this.pictureArea.Size = new System.Drawing.Size(592, 200);
        this.pictureArea.SizeMode = PictureBoxSizeMode.CenterImage;
        this.pictureArea.TabIndex = 3;
        this.pictureArea.TabStop = false;
        // 
        // sgNote1
        // 
        this.sgNote1.ErrorTypes = sgControls.ErrorType.FAILED;
        this.sgNote1.HelpLink = null;
        this.sgNote1.Indent = sgControls.Indent.NONE;
        this.sgNote1.Label = "Note";
        this.sgNote1.Location = new System.Drawing.Point(16, 176);
        this.sgNote1.MeasValueStatus = sgControls.MeasValueStatusSymbol.NONE;
        this.sgNote1.MeasValueStatusSymbolInfo = "";
        this.sgNote1.Name = "sgNote1";
        this.sgNote1.Size = new System.Drawing.Size(544, 48);
        this.sgNote1.State = sgControls.State.NORMAL;
        this.sgNote1.TabIndex = 6;
        this.sgNote1.ToolTip = null;
        this.sgNote1.ToolTipStatus = null;
        // 
        // Setup391StdRelaisSel
        // 
        this.Name = "Setup391StdRelaisSel";
        this.Size = new System.Drawing.Size(592, 470);
        this.Resize += new System.EventHandler(this.Setup391StdRelaisSel_Resize);
        this.panelPicture.ResumeLayout(false);
        this.panelEdit.ResumeLayout(false);
        this.panelHeader.ResumeLayout(false);
        this.ResumeLayout(false);

    }
// ------------------------------------------------------------------------

    public override bool ValidatePage()
    {
        // This is never set to false, so the page always passes and only the writes below matter.
        bool valid = true;

        //// If parameter changed, take over the changed value.
        MetScanPrMethods menu = (MetScanPrMethods)DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);

        // check[i] belongs to abs[i]; the pairing relies on initPage filling both in the same
        // order.
        for (int i = 0; i < this.abs.Length; i++)
        {
            // The lookup uses the variable name, the block kind "AB" and the block number; a null
            // result skips this relay and leaves its checkbox unused.
            Variables.InstanceVariable ab = this.arg.Variables.GetVariable("AbSourceBlock", "AB", this.abs[i]);
            if (ab != null)
            {
                if (this.check[i].Checked)
                {
                    // Only marks a change when the value actually moves to 1, so an already
                    // enabled relay is not flagged as edited.
                    if (!(ab.ValueInt==1))
                    {
                        ab.ValueInt = 1;
                        // This records the edit as an offline change, so it is kept apart from
                        // values read from the device.
                        ab.SetOfflineChanged();
                    }
                }
                else
                {
                    // Unchecked always writes 0 and flags the change, even when the value was
                    // already 0.
                    ab.ValueInt = 0;
                    ab.SetOfflineChanged();
                }
            }
        }

        return valid;
    }


// ------------------------------------------------------------------------

    /// <summary>
    /// Shows the relay picture of the first standard relay of the list.
    /// </summary>
    private void showInfo()
    {
        // With no relay blocks there is no block number to draw, so the old picture stays in
        // place.
        if (this.abs.Length == 0)
            return;
        this.pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorRelais");
        // The generator gets the Bitmaps folder under the DTM path and abs[0], so the picture
        // describes only the first relay in the list.
        this.pictGen.Initialize(this.arg.Context.DtmPath + "\\Bitmaps\\", this.viewSettings, this.arg.Variables, this.abs[0], this.arg.Dictionary, this.arg.Context);
        this.pictureArea.Image = this.pictGen.GetPicture("");
    }

    protected override bool initPage()
    {
        // This matches the designer size of 592 by 470.
        this.minimumSize = new Size(592,470);

        MetScanPrMethods menu = (MetScanPrMethods)DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);

        this.panelHeader.Visible = true;
        this.labelHeader.Text = this.arg.Dictionary.Text("anton_sId_158");

        this.sgNote1.Label = this.arg.Dictionary.Text("bruno_sId_600");
        // This position replaces the one set in the designer.
        this.sgNote1.Top = 136;
        this.sgNote1.Left = 22;

        // Block numbers of the standard relays; their count decides how many checkboxes are shown.
        this.abs = DtmLibrary.MetAssistentFunctions.StandardRelaisAbList(this.arg, 0);

        // Hide all first so leftover boxes from a shorter list stay hidden.
        for (int i = 0; i < this.check.Length; i++)
        {
            this.check[i].Visible = false;
        }

        for (int i = 0; i < this.abs.Length; i++)
        {
            this.check[i].Visible = true;
            // Any nonzero source value counts as enabled.
            if (this.arg.Variables.GetVariable("AbSourceBlock", "AB", this.abs[i]).ValueInt == 0)
            {
                this.check[i].Checked = false;
            }
            else
            {
                this.check[i].Checked = true;
            }
            // The item number is the device-specific number of the relay; it feeds both the label
            // and the SIL lock below.
            int itemno = menu.ItemNoFromBlockNo(this.abs[i], "AB", this.arg.Context.DeviceTypeId);
            // The dictionary text "4347" is filled in with the item number, so a block that maps
            // to item 3 gets its label with "3" inserted.
            this.check[i].Text = this.arg.Dictionary.Text("4347", itemno.ToString());
            // In SIL mode items 3 and 4 are locked and cannot be changed here.
            if (menu.IsSIL(this.arg) && (itemno == 3 || itemno == 4))
                this.check[i].Enabled = false;
        }

        // The note is shown only in SIL mode.
        if (menu.IsSIL(this.arg))
            this.sgNote1.Visible = true;
        else
            this.sgNote1.Visible = false;

        // This runs after abs is filled, so the picture follows the current list.
        showInfo();
      
        return true;
    }

    private void Setup391StdRelaisSel_Resize(object sender, System.EventArgs e)
    {
        // This is the width available for embedded controls at the current page width; the note
        // spans all of it.
        int posWidth = SpecialPage.EmbeddedControlWidth(this.Width);
        int LabelX = sgBaseControl.GetTabPositions(posWidth, 24)[1] + SpecialPage.FieldsMarginLeft;
        // The following 2 things must be set manually
        this.sgNote1.Left = SpecialPage.FieldsMarginLeft;
        this.sgNote1.Width = posWidth;
        // Checkboxes line up with the second tab stop of the available width.
        this.checkRelais0.Left = LabelX;
        // All six boxes move, including hidden ones, so a box that becomes visible later is
        // already aligned.
        this.checkRelais1.Left = LabelX;
        this.checkRelais2.Left = LabelX;
        this.checkRelais3.Left = LabelX;
        this.checkRelais4.Left = LabelX;
        this.checkRelais5.Left = LabelX;
    }
}

}
