/*
 * A wizard page where the user picks which of up to three coupling relay outputs work as pump
 * relays and chooses one pump relay mode that they all share. initPage reads each output block's
 * variables to set the check boxes and to preselect the mode from the first pump relay output.
 * ValidatePage writes the choice back: checked outputs get block defaults, mode, source, error
 * reaction and polarity group, and unchecked outputs that still hold a pump mode are reset. The
 * check box handlers show the mode dropdown only while any box is checked. The dropdown handler
 * copies the chosen mode into the local selection of every pump relay output. Each device write is
 * followed by SetOfflineChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;



using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class Setup624PumpRelais : AssistentPageBase
    {
        #region *** Construction and Initialization ***
        /// <summary> 
        /// Constructor
        /// </summary>
        public Setup624PumpRelais()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // The array has five slots, but only indices 1 to 3 are filled, so the loops over
            // 1..maxAnzRelais can use the relay item number directly as the index.
            check = new CheckBox[5];
            check[1] = checkRelais1;
            check[2] = checkRelais2;
            check[3] = checkRelais3;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not from the finalizer
            // path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkRelais1 = new System.Windows.Forms.CheckBox();
            this.checkRelais2 = new System.Windows.Forms.CheckBox();
            this.checkRelais3 = new System.Windows.Forms.CheckBox();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.sgMode = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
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
            this.panelEdit.Controls.Add(this.sgMode);
            this.panelEdit.Controls.Add(this.checkRelais3);
            this.panelEdit.Controls.Add(this.checkRelais2);
            this.panelEdit.Controls.Add(this.checkRelais1);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 152);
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
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            // 
            // checkRelais1
            // 
            this.checkRelais1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkRelais1.Location = new System.Drawing.Point(48, 16);
            this.checkRelais1.Name = "checkRelais1";
            this.checkRelais1.Size = new System.Drawing.Size(464, 16);
            this.checkRelais1.TabIndex = 0;
            this.checkRelais1.Text = "Relais1";
            this.checkRelais1.CheckedChanged += new System.EventHandler(this.checkRelais1_CheckedChanged);
            // 
            // checkRelais2
            // 
            this.checkRelais2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkRelais2.Location = new System.Drawing.Point(48, 40);
            this.checkRelais2.Name = "checkRelais2";
            this.checkRelais2.Size = new System.Drawing.Size(464, 16);
            this.checkRelais2.TabIndex = 1;
            this.checkRelais2.Text = "Relais1";
            this.checkRelais2.CheckedChanged += new System.EventHandler(this.checkRelais2_CheckedChanged);
            // 
            // checkRelais3
            // 
            this.checkRelais3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkRelais3.Location = new System.Drawing.Point(48, 64);
            this.checkRelais3.Name = "checkRelais3";
            this.checkRelais3.Size = new System.Drawing.Size(464, 16);
            this.checkRelais3.TabIndex = 2;
            this.checkRelais3.Text = "Relais1";
            this.checkRelais3.CheckedChanged += new System.EventHandler(this.checkRelais3_CheckedChanged);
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
            // sgMode
            // 
            this.sgMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgMode.CurrentValue = null;
            this.sgMode.CurrentValueId = -1;
            this.sgMode.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgMode.HelpLink = null;
            this.sgMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
            this.sgMode.Label = "betriebsart";
            this.sgMode.Location = new System.Drawing.Point(48, 120);
            this.sgMode.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgMode.MeasValueStatusSymbolInfo = "";
            this.sgMode.Name = "sgMode";
            this.sgMode.Size = new System.Drawing.Size(464, 24);
            this.sgMode.Sorted = false;
            this.sgMode.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadOnly;
            this.sgMode.TabIndex = 5;
            this.sgMode.ToolTip = null;
            this.sgMode.ToolTipStatus = null;
            this.sgMode.ValueChanged += new System.EventHandler(this.sgMode_ValueChanged);
            // 
            // Setup624PumpRelais
            // 
            this.Name = "Setup624PumpRelais";
            this.Resize += new System.EventHandler(this.Setup391PumpRelais_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);

        }
        #endregion


        #region *** Methods ***
        /// <summary>
        /// For each relay item 1..maxAnzRelais, the method maps the item to its output block and
        /// then either configures that block as a pump relay or removes a leftover pump mode from
        /// it. retVal is never set to false, so the page never rejects.
        /// </summary>
        public override bool ValidatePage()
        {
            bool retVal = true;
            MetScanPrMethods mscanFunc = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // Variables =======================================================================
            // 1262 AbType
            // 4299 AbRelaisGroup
            // 4289 AbRelaisModeSel
            // 4296 AbRelaisModeLocalSel
            // 4398 AbSourceBlock
            // 4370 AbFalseSignalFunctionSel
            // ------------------------------------------------------
            // Navigator
            // 4347  relais grenzschalter [1,2,3,4]
            // 6063  betriebsart [min,max,überw,limit+,1,2,3,4]
            // ======================================================

            for (int i = 1; i <= maxAnzRelais; i++)
            {
                // The 1-based relay item number becomes the block instance number that every
                // GetVariable call below addresses.
                int a = mscanFunc.BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                if (check[i].Checked)
                {
                    // 1262 AbType
                    int abType = arg.Variables.GetVariable("AbType", "AB", a).ValueInt;
                    // 6063  betriebsart [min,max,überw,limit+,1,2,3,4]
                    int mode = sgMode.CurrentValueId;
                    // The block is rebuilt only when its type is not the standard relay type, its
                    // mode differs from the dropdown, or its source block is not 1. If all three
                    // already match, the block's existing settings are kept.
                    if (abType != (int)BlockDefAB.AbTypes.RelaisStd || arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).ValueInt != mode || arg.Variables.GetVariable("AbSourceBlock", "AB", a).ValueInt != 1)
                    {
                        // hier für alle Relais die einfachen Defaults setzen
                        BlockBuilder b = new BlockBuilder(arg.Variables, arg.ParameterList);
                        // CreateBlock loads the prototype defaults for mode and source "1". The
                        // following lines still write both mode variables and flag them, together
                        // with the source block, as offline changed, so that these values are
                        // included in a later download.
                        b.CreateBlock(a, new BlockDefAbPumpStRelaisMoni("1", mode), InstanceDataStatusTypes.defaultData);
                        // 4289 AbRelaisModeSel immer setzen
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).ValueInt = mode;
                        // 4296 AbRelaisModeLocalSel immer setzen
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", a).ValueInt = mode;
                        // beachte, die folgenden Variablen wurden mit dem Prototyp in den Parameter-Stand übernommen. Änderungen erhalten damit den Status "online changed"
                        // deshalb muss jetzt hier auf "offline" geändert werden, damit diese Menge später wieder herunter geladen werden kann.
                        // nur die grundlegenden 2 Variablen
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).SetOfflineChanged();
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", a).SetOfflineChanged();
                        // zusätzliche Variablen
                        arg.Variables.GetVariable("AbSourceBlock", "AB", a).ValueInt = 1;
                        arg.Variables.GetVariable("AbSourceBlock", "AB", a).SetOfflineChanged();
                    }

                    // Fehlerreaktion setzen, verschoben von Sollstufe hierher
                    if (arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", a).ValueInt != 0)
                    {
                        // The error reaction is forced to 0 on every checked relay. It is written
                        // only when it differs, so an unchanged value is not flagged.
                        arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", a).ValueInt = 0;
                        arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", a).SetOfflineChanged();
                    }

                    // jetzt werden immer die Parameter für die Polarität gesetzt, weil alte Versionen diese ggf. nicht automatisch angepasst haben.
                    // Polarität
                    // wichtig ist, das dies nach der evtl. Sollstufen-Belegung passiert, sonst wird hier diese überschrieben
                    // soll: pol 0 = no 00, pol 1 = no 01 , pol 2 = nc 01 , pol 3 = nc 10
                    switch(sgMode.CurrentValueId)
                    {
                        // This runs after the possible block rebuild so that the CreateBlock
                        // defaults cannot overwrite the polarity. Example: mode id 15 sets
                        // AbRelaisGroup to 1. relaisModeSelList offers only ids 14 and 15, while
                        // 16 and 17 map to groups 2 and 3.
                        case 14: arg.Variables.GetVariable("AbRelaisGroup", "AB", a).ValueInt = 0; break;					// no 00
                        case 15: arg.Variables.GetVariable("AbRelaisGroup", "AB", a).ValueInt = 1; break;					// no 01
                        case 16: arg.Variables.GetVariable("AbRelaisGroup", "AB", a).ValueInt = 2; break;					// nc 01
                        case 17: arg.Variables.GetVariable("AbRelaisGroup", "AB", a).ValueInt = 3; break;					// nc 10
                    }
                    // The group is flagged offline changed even when no case matched and its value
                    // was left as it was.
                    arg.Variables.GetVariable("AbRelaisGroup", "AB", a).SetOfflineChanged();
                }
                else
                {	// Relais ist nicht aktiv
                    // wenn für diesen Abgang bisher eine Pumpen-Steuerung eingestellt war, muss das zurückgesetzt werden
                    if(arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).ValueInt == 14 ||
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).ValueInt == 15 ||
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).ValueInt == 16 ||
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).ValueInt == 17 )
                    {
                        // An unchecked output whose mode is one of 14..17 is moved back to mode 1.
                        // Outputs with any other mode are left alone, and neither type nor source
                        // block is touched here.
                        int Off = 1;	// die Nummer des ersten Schalt-(Koppel-)Relais ...
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).ValueInt = Off;
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", a).ValueInt = Off;
                        // beachte, die folgenden Variablen wurden mit dem Prototyp in den Parameter-Stand übernommen. Änderungen erhalten damit den Status "online changed"
                        // deshalb muss jetzt hier auf "offline" geändert werden, damit diese Menge später wieder herunter geladen werden kann.
                        // nur die grundlegenden 2 Variablen
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).SetOfflineChanged();
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", a).SetOfflineChanged();
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Loads texts, picture and mode list first, then derives each check box from the device
        /// variables, and finally sets the dropdown visibility to match.
        /// </summary>
        protected override bool initPage()
        {
            // 592 by 384 covers panelEdit, which starts at y 232 with a height of 152 (232 + 152 =
            // 384).
            minimumSize = new Size(592, 384);

            // This helper object supplies the item-to-block mapping and the SIL query for this
            // device's function namespace.
            MetScanPrMethods mscanFunc = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            labelHeader.Text = arg.Dictionary.Text("editor_sId_104");	// Relais
            sgMode.Label = arg.Dictionary.Text("6063");	// betriebsart [min,max,überw,limit+,1,2,3,4]
            pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, "Pages\\PgMET6xx_REL_Pump1.png");

            // 14 is the fallback when PumpRelaisAbList returns no output. Otherwise the first
            // listed output supplies the preselected mode, because all pump relays share one mode.
            int selPumpRelaisMode = 14;
            abs = MetAssistentFunctions.PumpRelaisAbList(arg);
            if(abs.Length > 0)
                selPumpRelaisMode = arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", abs[0]).ValueInt;
            MetAssistentFunctions.PopulateListItems(sgMode, relaisModeSelList(), selPumpRelaisMode.ToString());
            
            for (int i = 1; i <= maxAnzRelais; i++) 
            {
                // The label text comes from dictionary entry 4347, with the item number passed as
                // its argument.
                check[i].Text = arg.Dictionary.Text("4347", i.ToString());

                // es wird prinzipiell im Block für diesen Abgang immer "pumpStarkegradabhaengigesRelais" gelesen, der Typ wird dann später beim Schreiben je nach Einstellung gesetzt.
                int a = mscanFunc.BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                // A box is checked only when three conditions hold: the block has the standard
                // relay type, its mode is one of 14..17, and its source block is 1. These are the
                // values ValidatePage writes, so a validated page reopens with the same relays
                // checked.
                InstanceVariable variableAbType = arg.Variables.GetVariable("AbType", "AB", a);
                if (variableAbType.ValueInt == (int)BlockDefAB.AbTypes.RelaisStd)
                {	// die Gerätevariable hat einen der Pumpen-Modi gesetzt, das muss auch auf der GUI dargestellt werden

                    // Relais ist aktiv (ist Pumprelais+ Magnetventil)
                    if ((arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).ValueInt == 14 ||
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).ValueInt == 15 ||
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).ValueInt == 16 ||
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", a).ValueInt == 17 )
                        && arg.Variables.GetVariable("AbSourceBlock", "AB", a).ValueInt == 1)
                    {
                        check[i].Checked = true;
                    }
                    else
                    {
                        check[i].Checked = false;
                    }
                }
                else
                {
                    check[i].Checked = false;
                }
            }

            // nur 2 Koppelrelais statt 3 bei SIL
            if (mscanFunc.IsSIL(arg))
            {
                // Only the third box's visibility changes here. Its Checked state set above stays
                // in effect, and ValidatePage still iterates up to maxAnzRelais.
                check[3].Visible = false;
            }

            // This must come after the loop so that the dropdown reflects the loaded check states.
            updateVisible();
            return true;
        }


        /// <summary>
        /// Builds two entries, ids 14 and 15, each labelled with dictionary text 6406 followed by
        /// its number.
        /// </summary>
        private SelectionList relaisModeSelList()
        {
            SelectionList retVal = new SelectionList();
            retVal.Items.Add(new SelctionListItem(14, arg.Dictionary.Text("6406") + " 1"));					// Pumprelais 1
            retVal.Items.Add(new SelctionListItem(15, arg.Dictionary.Text("6406") + " 2"));					// Pumprelais 2
            return retVal;
        }


        #endregion



        #region *** Controls ***

        //  ===========================================================
        private CheckBox[] check;
        private CheckBox checkRelais1;      // 4347 relais grenzschalter [1,2,3,4]
        private CheckBox checkRelais2;      // 4347 relais grenzschalter [1,2,3,4]
        private CheckBox checkRelais3;      // 4347 relais grenzschalter [1,2,3,4]

        //  ===========================================================
        private PictureBox pictureArea;

        //  ===========================================================
        private sgDropdownList sgMode;

        #endregion

        #region *** Members ***

        /// <summary>
        /// Upper bound of every relay loop and the highest index used in check.
        /// </summary>
        private int maxAnzRelais = 3;
        /// <summary>
        /// Block numbers from PumpRelaisAbList. The array is refreshed in initPage and again on
        /// each dropdown change.
        /// </summary>
        private int[] abs;

        #endregion
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// All four controls are aligned to one left edge, computed as the embedded control width
        /// for the page width, then its second tab position for height 24, plus the left field
        /// margin.
        /// </summary>
        private void Setup391PumpRelais_Resize(object sender, EventArgs e)
        {
            int embeddedControlWidth = SpecialPage.EmbeddedControlWidth(this.Width);
            embeddedControlWidth = sgBaseControl.GetTabPositions(embeddedControlWidth, 24)[1];
            embeddedControlWidth += SpecialPage.FieldsMarginLeft;
            checkRelais1.Left = embeddedControlWidth;
            checkRelais2.Left = embeddedControlWidth;
            checkRelais3.Left = embeddedControlWidth;
            sgMode.Left = embeddedControlWidth;
        }

        /// <summary>
        /// One dropdown serves all relays. Each change writes its id into AbRelaisModeLocalSel of
        /// every output that PumpRelaisAbList returns. AbRelaisModeSel is written only later, in
        /// ValidatePage.
        /// </summary>
        private void sgMode_ValueChanged(object sender, EventArgs e)
        {
            // wenn irgendeines der pumprelaisart-Dropdown-Menüs geändert wird, ändern sich alle
            abs = MetAssistentFunctions.PumpRelaisAbList(arg);
            for (int i = 0; i < abs.Length; i++)
            {
                arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", abs[i]).ValueInt = sgMode.CurrentValueId;
            }
        }
        /// <summary>
        /// Each of the three check box handlers only refreshes the dropdown visibility.
        /// </summary>
        private void checkRelais1_CheckedChanged(object sender, EventArgs e)
        {
            updateVisible();
        }
        private void checkRelais2_CheckedChanged(object sender, EventArgs e)
        {
            updateVisible();
        }

        /// <summary>
        /// The dropdown is shown when at least one of the three boxes is checked and hidden
        /// otherwise, so no mode is offered while no relay is selected.
        /// </summary>
        private void updateVisible()
        {
            if (checkRelais1.Checked || checkRelais2.Checked || checkRelais3.Checked)
            {
                // ein Koppelrelais ist gesetzt, das entsprechende Drop-Down muss eingestellt sein
                // aber es gibt nur eins
                sgMode.Visible = true;
            }
            else
            {
                sgMode.Visible = false;
            }
        }

        private void checkRelais3_CheckedChanged(object sender, EventArgs e)
        {
            updateVisible();
        }
    }
}
