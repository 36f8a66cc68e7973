/*
 * Builds a device-parameter page that chooses where an automatic standardization value comes from:
 * a digital input (selection 1) or an input slot (selection 0). The page then edits that value and
 * its trigger. AddInitialisation derives inputNo from the block number, fills the dropdowns and
 * reads stored values. The three ValueChanged handlers write edits back into devData variables,
 * mark them changed offline and raise OnParameterChanged. updateStatus reads the same variables to
 * show each control's value and state, and runs after every edit and from
 * OnParameterStatusChanged. Switching the source also shifts the address and value slot arrays by
 * one and adjusts the slot count held in OptAutostandardize.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	/// <summary>
	/// Zusammenfassung für Eingabe-Page.
	/// </summary>
	public class InputStandardizePage : specialPagePict
	{

        /// <summary>
        /// Slot index of the input this page edits. It indexes the per-input value array and is
        /// passed to childInfo and to the assistant action. It stays 0 until AddInitialisation
        /// derives it from blockNo.
        /// </summary>
        private int inputNo;
        /// <summary>
        /// Created in AddInitialisation. updateStatus and every handler call through it, so they
        /// depend on initialisation having run first.
        /// </summary>
        private Runtime.DtmLibrary.ProTracFunctions func;

		//User Controls
        private System.Windows.Forms.Button cmdModify;
        private sgTextBox sgStdValue;
        private sgDropdownList sgInputSel;
        /// <summary>
        /// Shown only for the slot source outside assistant mode, together with the Modify button.
        /// </summary>
        private ChildInfo childInfo;
        /// <summary>
        /// Hidden in AddInitialisation when the H version check fails.
        /// </summary>
        private sgDropdownList sgTriggerSel;
        private sgNote sgNoteTriggerInfo;


		private System.ComponentModel.Container components = null;

		
		public InputStandardizePage()
		{
			InitializeComponent();
			// Overwritten in AddInitialisation once blockNo is known.
			this.inputNo=0;
		}
		protected override void Dispose( bool disposing )
    	{
        	if( disposing )
        	{
            	if (components != null) 
            	{
                	components.Dispose();
            	}
        	}
        	base.Dispose( disposing );
		}
		#region Vom Designer Generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		#region Designer
        private void InitializeComponent()
        {
            this.cmdModify = new System.Windows.Forms.Button();
            this.sgStdValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgInputSel = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.childInfo = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac.ChildInfo();
            this.sgTriggerSel = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgNoteTriggerInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelParameter.SuspendLayout();
            this.panelParameter.Controls.Add(this.sgNoteTriggerInfo);
            this.panelParameter.Controls.Add(this.sgTriggerSel);
            this.panelParameter.Controls.Add(this.sgInputSel);
            this.panelParameter.Controls.Add(this.sgStdValue);
            this.panelParameter.Controls.Add(this.cmdModify);
            this.panelParameter.Controls.Add(this.childInfo);
            // 
            // panelParameter
            // 
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(510, 340);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            this.pnlHd.Size = new System.Drawing.Size(510, 24);
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // lblHd
            // 
            this.lblHd.Name = "lblHd";
            // 
            // panelPict
            // 
            this.panelPict.Name = "panelPict";
            this.panelPict.Size = new System.Drawing.Size(510, 200);
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            this.pictureHeader.Size = new System.Drawing.Size(510, 200);
            // 
            // cmdModify
            // 
            this.cmdModify.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdModify.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdModify.Location = new System.Drawing.Point(378, 174);
            this.cmdModify.Name = "cmdModify";
            this.cmdModify.Size = new System.Drawing.Size(100, 24);
            this.cmdModify.TabIndex = 0;
            this.cmdModify.Text = "Modify";
            this.cmdModify.Click += new System.EventHandler(this.cmdModify_Click);
            // 
            // sgStdValue
            // 
            this.sgStdValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sgStdValue.CurrentUnit = "%";
            this.sgStdValue.CurrentValue = null;
            this.sgStdValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgStdValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Float;
            this.sgStdValue.FormatInfo = 0;
            this.sgStdValue.HelpLink = null;
            this.sgStdValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
            this.sgStdValue.Label = "korrekturwert";
            this.sgStdValue.Location = new System.Drawing.Point(6, 12);
            this.sgStdValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgStdValue.MeasValueStatusSymbolInfo = "";
            this.sgStdValue.Name = "sgStdValue";
            this.sgStdValue.Readonly = false;
            this.sgStdValue.Size = new System.Drawing.Size(448, 24);
            this.sgStdValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Nothing;
            this.sgStdValue.TabIndex = 2;
            this.sgStdValue.ToolTip = null;
            this.sgStdValue.ToolTipStatus = null;
            this.sgStdValue.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgStdValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgStdValue.ValueChanged += new System.EventHandler(this.sgStdValue_ValueChanged);
            // 
            // sgInputSel
            // 
            this.sgInputSel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sgInputSel.CurrentValue = null;
            this.sgInputSel.CurrentValueId = -1;
            this.sgInputSel.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgInputSel.HelpLink = null;
            this.sgInputSel.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
            this.sgInputSel.Label = "angeschlossener eingang";
            this.sgInputSel.Location = new System.Drawing.Point(6, 42);
            this.sgInputSel.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgInputSel.MeasValueStatusSymbolInfo = "";
            this.sgInputSel.Name = "sgInputSel";
            this.sgInputSel.Size = new System.Drawing.Size(448, 24);
            this.sgInputSel.Sorted = false;
            this.sgInputSel.State = ZALVAREN.EddDtmSuite.sgControls.State.Nothing;
            this.sgInputSel.TabIndex = 3;
            this.sgInputSel.ToolTip = null;
            this.sgInputSel.ToolTipStatus = null;
            this.sgInputSel.ValueChanged += new System.EventHandler(this.sgInputSel_ValueChanged);
            // 
            // childInfo
            // 
            this.childInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.childInfo.BackColor = System.Drawing.SystemColors.Control;
            this.childInfo.Location = new System.Drawing.Point(18, 168);
            this.childInfo.Name = "childInfo";
            this.childInfo.Size = new System.Drawing.Size(442, 156);
            this.childInfo.TabIndex = 4;
            // 
            // sgTriggerSel
            // 
            this.sgTriggerSel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTriggerSel.CurrentValue = null;
            this.sgTriggerSel.CurrentValueId = -1;
            this.sgTriggerSel.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgTriggerSel.HelpLink = null;
            this.sgTriggerSel.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
            this.sgTriggerSel.Label = "trigger";
            this.sgTriggerSel.Location = new System.Drawing.Point(6, 72);
            this.sgTriggerSel.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTriggerSel.MeasValueStatusSymbolInfo = "";
            this.sgTriggerSel.Name = "sgTriggerSel";
            this.sgTriggerSel.Size = new System.Drawing.Size(448, 24);
            this.sgTriggerSel.Sorted = false;
            this.sgTriggerSel.State = ZALVAREN.EddDtmSuite.sgControls.State.Nothing;
            this.sgTriggerSel.TabIndex = 5;
            this.sgTriggerSel.ToolTip = null;
            this.sgTriggerSel.ToolTipStatus = null;
            this.sgTriggerSel.ValueChanged += new System.EventHandler(this.sgTriggerSel_ValueChanged);
            // 
            // sgNoteTriggerInfo
            // 
            this.sgNoteTriggerInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sgNoteTriggerInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.NotActive;
            this.sgNoteTriggerInfo.HelpLink = null;
            this.sgNoteTriggerInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
            this.sgNoteTriggerInfo.Label = "wird der trigger...";
            this.sgNoteTriggerInfo.Location = new System.Drawing.Point(6, 108);
            this.sgNoteTriggerInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteTriggerInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteTriggerInfo.Name = "sgNoteTriggerInfo";
            this.sgNoteTriggerInfo.Size = new System.Drawing.Size(492, 54);
            this.sgNoteTriggerInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Nothing;
            this.sgNoteTriggerInfo.TabIndex = 6;
            this.sgNoteTriggerInfo.ToolTip = null;
            this.sgNoteTriggerInfo.ToolTipStatus = null;
            // 
            // InputStandardizePage
            // 
            this.Name = "InputStandardizePage";
            this.Size = new System.Drawing.Size(510, 564);
            this.panelParameter.ResumeLayout(false);

        }
		#endregion
		#endregion
        #region Page specific code
        #region "Initialisation"
		/// <summary>
		/// Sets up the page once: builds the method argument shared by the ProTracFunctions calls,
		/// sets header, picture and help ids, derives inputNo, and fills labels and dropdowns from
		/// stored variables. It always returns true.
		/// </summary>
		protected override bool AddInitialisation()
		{
            this.func = new ProTracFunctions();

            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument methodArg = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(this.devData, this.context, this.dictionary, this.blockNo);

            string headerText = this.func.InputStandardizeLabel(methodArg);
            this.SetHeader(headerText, this.dictionary.Text(this.pg.HeaderInfoId, this.blockNo.ToString()));

            this.initPicture(this.pg);
            this.showPicture();

            this.setHelpId(this.Controls);

            // When the digital source is stored and this is not block 0, the slot index is one
            // below the block number, so blockNo 3 gives inputNo 2. Otherwise it equals blockNo,
            // so block 0 gives 0 and blockNo 3 with the slot source gives 3.
            if (this.devData.GetVariable("InpAutostandardizeDig").ValueInt == 1
                && this.blockNo > 0)
            {
                this.inputNo = this.blockNo - 1;
            }
            else
            {
                this.inputNo = this.blockNo;
            }

            this.childInfo.Init(this.inputNo, ProTracFunctions.Applications.stdSlave, this.context, this.host, this.devData, this.dictionary);
            
            // Labels are replaced with dictionary texts at run time, overriding the designer
            // defaults.
            this.sgStdValue.Label = this.dictionary.Text("jdoe_sId_454");
            // The unit code from GetProcessValueUnit is turned into the display text shown next to
            // the value.
            UnitList units = new UnitList(2);
            this.sgStdValue.CurrentUnit = units.Unit(this.func.GetProcessValueUnit(methodArg));
            this.sgInputSel.Label = this.dictionary.Text("7644");
            this.sgTriggerSel.Label = this.dictionary.Text("jdoe_sId_140331_142351");
            this.sgNoteTriggerInfo.Label = this.dictionary.Text("Jdoe_sId_151202_113047") + "\n" + this.dictionary.Text("Jdoe_sId_160504_115350");
  
            this.cmdModify.Text = this.dictionary.Text("2088");

            // 0 means the value comes from an input slot and 1 from the digital input. The
            // dropdown ids use the same numbers.
            int nSelectedValue = 0;
            // For this application the digital source is forced and option 0 is never added. If
            // the device still holds another selection, it is rewritten to 1, the first address
            // slot and the slot count are reset to 0, and a parameter change is raised.
            if (this.func.IsApplicationSummationDensityMassFlow(methodArg))
            {
                nSelectedValue = 1;
                if (this.devData.GetVariable("InpAutostandardizeDig").ValueInt != nSelectedValue)
                {
                    this.devData.GetVariable("InpAutostandardizeDig").ValueInt = nSelectedValue;
                    this.devData.GetVariable("InpAutostandardizeDig").SetOfflineChanged();

                    this.devData.GetVariable("InpAutostandardizeAddr", "", 0, 0).ValueInt = 0;
                    this.devData.GetVariable("InpAutostandardizeAddr").SetOfflineChanged();


                    this.devData.GetVariable("OptAutostandardize").ValueInt = 0;
                    this.devData.GetVariable("OptAutostandardize").SetOfflineChanged();

                    this.OnParameterChanged(false);
                }
            }
            else
            {
                this.sgInputSel.Add(0, this.dictionary.Text("jdoe_sId_444"));
            }
            // In assistant mode both variables are marked changed even when their values were not
            // touched here.
            if (this.assistantMode)
            {
                this.devData.GetVariable("InpAutostandardizeDig").SetOfflineChanged();
                this.devData.GetVariable("OptAutostandardize").SetOfflineChanged();
            }
            // The digital option is offered only on block 0, only while that digital input is
            // free, and only when at most one slot is in use. The stored digital selection is
            // honoured only in that same case.
            if (this.blockNo == 0)
            {
                if (this.func.IsDigitalInputFree(ProTracFunctions.enDigInput.inpDigAS
                    , methodArg))
                {
                    if (this.devData.GetVariable("OptAutostandardize").ValueInt <= 1)
                    {
                        this.sgInputSel.Add(1, this.dictionary.Text("7662"));
                    }
                    if (this.devData.GetVariable("InpAutostandardizeDig").ValueInt == 1)
                    {
                        nSelectedValue = 1;
                    }
                }
            }
            this.sgInputSel.CurrentValueId = nSelectedValue;
            // The digital source or assistant mode hides the child info and the Modify button. The
            // else branch runs only outside assistant mode, so Modify is always shown there.
            if (nSelectedValue == 1
                || this.assistantMode)
            {
                this.childInfo.Visible = false;
                this.cmdModify.Visible = false;
            }
            else
            {
                this.childInfo.Visible = true;
                this.cmdModify.Visible =  ! this.assistantMode;
            }

            // The trigger dropdown is used only when this H check passes; otherwise it is hidden,
            // and updateStatus makes its own H check before touching its state.
            if (this.func.IsCompatibleVersion("H", methodArg.Variables))
            {
                // Cleared first so the list holds only the items returned for this device.
                this.sgTriggerSel.Clear();
                SelectionList triggerList = this.func.StandardizationTriggerList(methodArg);
                foreach (SelctionListItem item in triggerList.Items)
                {
                    this.sgTriggerSel.Add(item.NumValue, item.Label);
                }
                // If the J check passes and the slot source is active, the trigger is per block
                // and read at index blockNo. Otherwise one shared trigger variable is used.
                // sgTriggerSel_ValueChanged and updateStatus make the same choice.
                if (this.func.IsCompatibleVersion("J", this.devData)
                    && this.devData.GetVariable("InpAutostandardizeDig").ValueInt == 0)
                {
                    this.sgTriggerSel.CurrentValueId = this.devData.GetVariable("InpAutostandardizeTrigger", "", 0, this.blockNo).ValueInt;
                }
                else
                {
                    this.sgTriggerSel.CurrentValueId = this.devData.GetVariable("StandardizationTrigger").ValueInt;
                }
            }
            else
            {
                this.sgTriggerSel.Visible = false; 
            }

            // Runs last so values and states reflect any writes made above.
            this.updateStatus();
            return true;
		}

        /// <summary>
        /// Maps each variable's instance status onto its control's display state: defaultData and
        /// allDataLoaded show Nothing, invalidModified shows Fixed, and validModified shows Modified. Any other
        /// status leaves the control's state unchanged.
        /// </summary>
        private void updateStatus()
        {
            Runtime.Variables.InstanceVariables.InstanceDataStatusTypes status = devData.GetVariable("InpAutostandardizeDig").Status;
            if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData
                || status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                this.sgInputSel.State = State.Nothing;
            else if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                this.sgInputSel.State = State.Fixed;
            else if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified)
                this.sgInputSel.State = State.Modified;

            // The shown value follows the current selection: a nonzero id reads the single digital
            // value variable, and 0 reads this slot's element of the value array.
            if (this.sgInputSel.CurrentValueId != 0)
            {
                this.sgStdValue.CurrentValue = devData.GetVariable("InpAutostandardizeDigVal").ValueStr;

                status = devData.GetVariable("InpAutostandardizeDigVal").Status;
                if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData
                    || status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    this.sgStdValue.State = State.Nothing;
                else if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    this.sgStdValue.State = State.Fixed;
                else if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified)
                    this.sgStdValue.State = State.Modified;
            }
            else
            {
                // The array name comes from GetInpAutostandardizeValName, and the element id is
                // that name with inputNo appended. For example, inputNo 2 gives the name followed
                // by "2".
                InstanceVariableArray astdVal = (InstanceVariableArray)this.devData.GetVariable(func.GetInpAutostandardizeValName(this.devData));
                this.sgStdValue.CurrentValue = astdVal.Variables.GetItemByID(func.GetInpAutostandardizeValName(this.devData) + this.inputNo.ToString()).ValueStr;

                status = astdVal.Variables.GetItemByID(func.GetInpAutostandardizeValName(this.devData) + this.inputNo.ToString()).Status;
                if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData
                    || status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    this.sgStdValue.State = State.Nothing;
                else if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    this.sgStdValue.State = State.Fixed;
                else if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified)
                    this.sgStdValue.State = State.Modified;
            }
            // Trigger state is read from the same variable AddInitialisation chose for the trigger
            // value.
            if (this.func.IsCompatibleVersion("H", this.devData))
            {
                if (this.func.IsCompatibleVersion("J", this.devData)
                    && this.devData.GetVariable("InpAutostandardizeDig").ValueInt == 0)
                {
                    status = devData.GetVariable("InpAutostandardizeTrigger", "", 0, this.blockNo).Status;
                    if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData
                        || status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        this.sgTriggerSel.State = State.Nothing;
                    else if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                        this.sgTriggerSel.State = State.Fixed;
                    else if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified)
                        this.sgTriggerSel.State = State.Modified;
                }
                else
                {
                    status = devData.GetVariable("StandardizationTrigger").Status;
                    if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData
                        || status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        this.sgTriggerSel.State = State.Nothing;
                    else if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                        this.sgTriggerSel.State = State.Fixed;
                    else if (status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified)
                        this.sgTriggerSel.State = State.Modified;
                }
            }
        }
		#endregion
		
		#region "Event handling"
		#region "Input"	
		/// <summary>
		/// Starts the input assistant for this page's slot, passing inputNo.
		/// </summary>
		private void cmdModify_Click(object sender, System.EventArgs e)
		{
			this.DoActions("StartAssistent", "StartProtracInputAssistentStd", this.inputNo);	
		}

        /// <summary>
        /// Acts only when the selection differs from the stored one, so selecting the option
        /// already stored writes nothing.
        /// </summary>
        private void sgInputSel_ValueChanged(object sender, System.EventArgs e)
        { 
            if (this.devData.GetVariable("InpAutostandardizeDig").ValueInt != this.sgInputSel.CurrentValueId)
            {
                this.devData.GetVariable("InpAutostandardizeDig").ValueInt = this.sgInputSel.CurrentValueId;
                this.devData.GetVariable("InpAutostandardizeDig").SetOfflineChanged();
                this.sgInputSel.State = State.Modified;

                // Switching to the digital source drops one slot by moving entries down, so slot i
                // takes slot i+1. With a count of 3, slots 1 and 2 move to 0 and 1, slot 2's
                // address is cleared and the count becomes 2. Math.Max keeps the cleared index at
                // 0 when the count is 0.
                if (this.sgInputSel.CurrentValueId == 1)
                {
                    this.sgStdValue.CurrentValue = devData.GetVariable("InpAutostandardizeDigVal").ValueStr;
                    this.childInfo.Visible = false;
                    this.cmdModify.Visible = false;

                    int no = this.devData.GetVariable("OptAutostandardize").ValueInt;
                    for (int i = 0; i < no - 1; i++)
                    {
                        InstanceVariable var, varDown;
                        var = this.devData.GetVariable("InpAutostandardizeAddr", "", 0, i);
                        varDown = this.devData.GetVariable("InpAutostandardizeAddr", "", 0, i + 1);
                        var.ValueInt = varDown.ValueInt;
                        var.SetOfflineChanged();

                        var = this.devData.GetVariable(func.GetInpAutostandardizeValName(this.devData), "", 0, i);
                        varDown = this.devData.GetVariable(func.GetInpAutostandardizeValName(this.devData), "", 0, i + 1);
                        var.ValueStr = varDown.ValueStr;
                        var.SetOfflineChanged();
                    }
                    // The last slot is cleared after the loop, since its entry has moved down
                    // by one.
                    InstanceVariable varLast = this.devData.GetVariable("InpAutostandardizeAddr", "", 0, Math.Max(no - 1, 0));
                    varLast.ValueInt = 0;
                    varLast.SetOfflineChanged();
                    this.devData.GetVariable("OptAutostandardize").ValueInt = no - 1;
                }
                else
                {
                    // Switching to the slot source adds one slot at the front. Entries move up
                    // from the top down so none is overwritten before it is copied. With a count
                    // of 2, slot 1 moves to 2 and slot 0 to 1, slot 0's address is cleared, and
                    // the count becomes 3.
                    InstanceVariableArray astdVal = (InstanceVariableArray)this.devData.GetVariable(func.GetInpAutostandardizeValName(this.devData));
                    this.sgStdValue.CurrentValue = astdVal.Variables.GetItemByID(func.GetInpAutostandardizeValName(this.devData) + this.inputNo.ToString()).ValueStr;

                    // Child info and Modify return only outside assistant mode.
                    this.childInfo.Visible = !this.assistantMode;
                    this.cmdModify.Visible = !this.assistantMode;
                    int no = this.devData.GetVariable("OptAutostandardize").ValueInt;
                    for (int i = no; i > 0; i--)
                    {
                        InstanceVariable var, varDown;
                        var = this.devData.GetVariable("InpAutostandardizeAddr", "", 0, i);
                        varDown = this.devData.GetVariable("InpAutostandardizeAddr", "", 0, i - 1);
                        var.ValueInt = varDown.ValueInt;
                        var.SetOfflineChanged();

                        var = this.devData.GetVariable(func.GetInpAutostandardizeValName(this.devData), "", 0, i);
                        varDown = this.devData.GetVariable(func.GetInpAutostandardizeValName(this.devData), "", 0, i - 1);
                        var.ValueStr = varDown.ValueStr;
                        var.SetOfflineChanged();
                    }
                    InstanceVariable varLast = this.devData.GetVariable("InpAutostandardizeAddr", "", 0, 0);
                    varLast.ValueInt = 0;
                    varLast.SetOfflineChanged();
                    this.devData.GetVariable("OptAutostandardize").ValueInt = no + 1;

                }
                // The count was written in either branch and is marked changed once here, before
                // the parameter change is raised.
                this.devData.GetVariable("OptAutostandardize").SetOfflineChanged();

                this.OnParameterChanged(false);
            }
        }



        /// <summary>
        /// Writes the edited text to the digital value when a nonzero selection is active, or
        /// otherwise to the inputNo element of the slot value array. In the slot case both the
        /// element and its whole array are marked changed. updateStatus then reloads the value and
        /// state before the change is raised.
        /// </summary>
        private void sgStdValue_ValueChanged(object sender, System.EventArgs e)
        {
            if (this.sgInputSel.CurrentValueId != 0)
            {
                this.devData.GetVariable("InpAutostandardizeDigVal").ValueStr = this.sgStdValue.CurrentValue;
                this.devData.GetVariable("InpAutostandardizeDigVal").SetOfflineChanged();
            }
            else
            {
                this.devData.GetVariable(func.GetInpAutostandardizeValName(this.devData), "", 0, this.inputNo).ValueStr = this.sgStdValue.CurrentValue;
                this.devData.GetVariable(func.GetInpAutostandardizeValName(this.devData), "", 0, this.inputNo).SetOfflineChanged();
                this.devData.GetVariable(func.GetInpAutostandardizeValName(this.devData)).SetOfflineChanged();
            }
            updateStatus();
            this.OnParameterChanged(false);
        }

        /// <summary>
        /// Stores the trigger id in the per-block variable at index blockNo when the J check passes
        /// and the slot source is active, marking both the element and the array changed. Otherwise
        /// it stores the id in the shared trigger variable. This matches the choice made in
        /// AddInitialisation and updateStatus.
        /// </summary>
        private void sgTriggerSel_ValueChanged(object sender, System.EventArgs e)
        {
            if (this.func.IsCompatibleVersion("J", this.devData)
                 && this.devData.GetVariable("InpAutostandardizeDig").ValueInt == 0)
            {
                this.devData.GetVariable("InpAutostandardizeTrigger", "", 0, this.blockNo).ValueInt = this.sgTriggerSel.CurrentValueId;
                this.devData.GetVariable("InpAutostandardizeTrigger", "", 0, this.blockNo).SetOfflineChanged();
                this.devData.GetVariable("InpAutostandardizeTrigger").SetOfflineChanged();
            }
            else
            {
                this.devData.GetVariable("StandardizationTrigger").ValueInt = this.sgTriggerSel.CurrentValueId;
                this.devData.GetVariable("StandardizationTrigger").SetOfflineChanged();
            }
            updateStatus();
            this.OnParameterChanged(false);
        }

        #endregion
        #endregion
        /// <summary>
        /// Reloads the standardization value and the state markers of all three controls from
        /// devData, without refilling the dropdown lists.
        /// </summary>
        public override void OnParameterStatusChanged()
        {
            updateStatus();
        }
        #endregion
    }
}
