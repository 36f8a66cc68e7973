/*
 * Lets the user read or write one Modbus register. The register type, value type and byte order
 * dropdowns, the register number and the value feed setButtonEnable after every change. It enables
 * reading for any register number from 0 to 65535, and writing only for holding registers with a
 * value that parses for the chosen type. A button click turns the current inputs into a
 * ModbusRegister XML request in formatRequestXml and passes it to DoActions. The reply comes back
 * through ServiceCallback, which puts a read value into the value field or shows the error text.
 * fillDropdownListByteOrder rebuilds the byte order choices whenever the value type changes.
 */
using System;

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.sgControls;

using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Modbus
{
	public class RegisterAccess : specialPagePict
	{
		private ZALVAREN.EddDtmSuite.sgControls.sgButton sgReadRegisterButton;
		private ZALVAREN.EddDtmSuite.sgControls.sgButton sgWriteRegisterButton;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgRegisterValue;
		/// <summary>
		/// Ids 0 and 1 stand for Input and Holding Register; setButtonEnable and formatRequestXml
		/// both depend on these ids.
		/// </summary>
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgDropdownListRegisterType;
		/// <summary>
		/// Text input; the register number is parsed and range-checked in setButtonEnable and sent
		/// trimmed in the request.
		/// </summary>
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgRegisterNo;
		/// <summary>
		/// Ids 0, 1 and 2 mean Float, DWord and Word in every switch of this class, so the order of
		/// the entries added in AddInitialisation must stay the same.
		/// </summary>
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgDropdownListValueType;
		/// <summary>
		/// Entries depend on the value type and are rebuilt by fillDropdownListByteOrder whenever
		/// it changes.
		/// </summary>
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgDropdownListByteOrder;
		private System.ComponentModel.Container components = null;

		#region Constructor & Dispose

		public RegisterAccess() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.sgRegisterNo = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgReadRegisterButton = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.sgWriteRegisterButton = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.sgRegisterValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgDropdownListRegisterType = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgDropdownListValueType = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgDropdownListByteOrder = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.panelParameter.SuspendLayout();
            this.panelParameter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panelParameter.Controls.Add(this.sgDropdownListByteOrder);
            this.panelParameter.Controls.Add(this.sgDropdownListValueType);
            this.panelParameter.Controls.Add(this.sgDropdownListRegisterType);
            this.panelParameter.Controls.Add(this.sgWriteRegisterButton);
            this.panelParameter.Controls.Add(this.sgReadRegisterButton);
            this.panelParameter.Controls.Add(this.sgRegisterValue);
            this.panelParameter.Controls.Add(this.sgRegisterNo);
            this.panelParameter.Dock = DockStyle.None;
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(512, 248);
            this.pnlHd.Name = "pnlHd";
            this.lblHdInfo.Name = "lblHdInfo";
            this.lblHd.Name = "lblHd";
            this.panelPict.Name = "panelPict";
            this.pictureHeader.Name = "pictureHeader";
            // 
            // sgRegisterNo
            // 
            this.sgRegisterNo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.sgRegisterNo.CurrentUnit = "";
            this.sgRegisterNo.CurrentValue = null;
            this.sgRegisterNo.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgRegisterNo.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
            this.sgRegisterNo.FormatInfo = 0;
            this.sgRegisterNo.HelpLink = null;
            this.sgRegisterNo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgRegisterNo.Label = "Register";
            this.sgRegisterNo.Location = new System.Drawing.Point(8, 48);
            this.sgRegisterNo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Manual;
            this.sgRegisterNo.MeasValueStatusSymbolInfo = "";
            this.sgRegisterNo.Name = "sgRegisterNo";
            this.sgRegisterNo.Readonly = false;
            this.sgRegisterNo.Size = new System.Drawing.Size(504, 24);
            this.sgRegisterNo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgRegisterNo.TabIndex = 2;
            this.sgRegisterNo.ToolTip = null;
            this.sgRegisterNo.ToolTipStatus = null;
            this.sgRegisterNo.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgRegisterNo.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgRegisterNo.ValueChanged += new System.EventHandler(this.sgRegisterNo_ValueChanged);
            // 
            // sgReadRegisterButton
            // 
            this.sgReadRegisterButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.sgReadRegisterButton.ButtonText = "Register lesen";
            this.sgReadRegisterButton.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgReadRegisterButton.HelpLink = null;
            this.sgReadRegisterButton.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgReadRegisterButton.Label = "";
            this.sgReadRegisterButton.Location = new System.Drawing.Point(8, 184);
            this.sgReadRegisterButton.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Manual;
            this.sgReadRegisterButton.MeasValueStatusSymbolInfo = "";
            this.sgReadRegisterButton.Name = "sgReadRegisterButton";
            this.sgReadRegisterButton.Size = new System.Drawing.Size(504, 24);
            this.sgReadRegisterButton.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgReadRegisterButton.TabIndex = 6;
            this.sgReadRegisterButton.ToolTip = null;
            this.sgReadRegisterButton.ToolTipStatus = null;
            this.sgReadRegisterButton.Click += new System.EventHandler(this.sgReadRegisterButton_Click);
            // 
            // sgWriteRegisterButton
            // 
            this.sgWriteRegisterButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.sgWriteRegisterButton.ButtonText = "Register schreiben";
            this.sgWriteRegisterButton.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgWriteRegisterButton.HelpLink = null;
            this.sgWriteRegisterButton.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgWriteRegisterButton.Label = "";
            this.sgWriteRegisterButton.Location = new System.Drawing.Point(8, 216);
            this.sgWriteRegisterButton.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Manual;
            this.sgWriteRegisterButton.MeasValueStatusSymbolInfo = "";
            this.sgWriteRegisterButton.Name = "sgWriteRegisterButton";
            this.sgWriteRegisterButton.Size = new System.Drawing.Size(504, 24);
            this.sgWriteRegisterButton.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgWriteRegisterButton.TabIndex = 7;
            this.sgWriteRegisterButton.ToolTip = null;
            this.sgWriteRegisterButton.ToolTipStatus = null;
            this.sgWriteRegisterButton.Click += new System.EventHandler(this.sgWriteRegisterButton_Click);
            // 
            // sgRegisterValue
            // 
            this.sgRegisterValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.sgRegisterValue.CurrentUnit = "";
            this.sgRegisterValue.CurrentValue = null;
            this.sgRegisterValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgRegisterValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgRegisterValue.FormatInfo = 0;
            this.sgRegisterValue.HelpLink = null;
            this.sgRegisterValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgRegisterValue.Label = "Wert";
            this.sgRegisterValue.Location = new System.Drawing.Point(8, 144);
            this.sgRegisterValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Manual;
            this.sgRegisterValue.MeasValueStatusSymbolInfo = "";
            this.sgRegisterValue.Name = "sgRegisterValue";
            this.sgRegisterValue.Readonly = false;
            this.sgRegisterValue.Size = new System.Drawing.Size(504, 24);
            this.sgRegisterValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgRegisterValue.TabIndex = 5;
            this.sgRegisterValue.ToolTip = null;
            this.sgRegisterValue.ToolTipStatus = null;
            this.sgRegisterValue.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgRegisterValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgRegisterValue.ValueChanged += new System.EventHandler(this.sgRegisterValue_ValueChanged);
            // 
            // sgDropdownListRegisterType
            // 
            this.sgDropdownListRegisterType.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.sgDropdownListRegisterType.CurrentValue = null;
            this.sgDropdownListRegisterType.CurrentValueId = -1;
            this.sgDropdownListRegisterType.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgDropdownListRegisterType.HelpLink = null;
            this.sgDropdownListRegisterType.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgDropdownListRegisterType.Label = "Registertyp";
            this.sgDropdownListRegisterType.Location = new System.Drawing.Point(8, 16);
            this.sgDropdownListRegisterType.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Manual;
            this.sgDropdownListRegisterType.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListRegisterType.Name = "sgDropdownListRegisterType";
            this.sgDropdownListRegisterType.Size = new System.Drawing.Size(504, 24);
            this.sgDropdownListRegisterType.Sorted = false;
            this.sgDropdownListRegisterType.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgDropdownListRegisterType.TabIndex = 1;
            this.sgDropdownListRegisterType.ToolTip = null;
            this.sgDropdownListRegisterType.ToolTipStatus = null;
            this.sgDropdownListRegisterType.ValueChanged += new System.EventHandler(this.sgDropdownListRegisterType_ValueChanged);
            // 
            // sgDropdownListValueType
            // 
            this.sgDropdownListValueType.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.sgDropdownListValueType.CurrentValue = null;
            this.sgDropdownListValueType.CurrentValueId = -1;
            this.sgDropdownListValueType.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgDropdownListValueType.HelpLink = null;
            this.sgDropdownListValueType.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgDropdownListValueType.Label = "Wertetyp";
            this.sgDropdownListValueType.Location = new System.Drawing.Point(8, 80);
            this.sgDropdownListValueType.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Manual;
            this.sgDropdownListValueType.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListValueType.Name = "sgDropdownListValueType";
            this.sgDropdownListValueType.Size = new System.Drawing.Size(504, 24);
            this.sgDropdownListValueType.Sorted = false;
            this.sgDropdownListValueType.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgDropdownListValueType.TabIndex = 3;
            this.sgDropdownListValueType.ToolTip = null;
            this.sgDropdownListValueType.ToolTipStatus = null;
            this.sgDropdownListValueType.ValueChanged += new System.EventHandler(this.sgDropdownListValueType_ValueChanged);
            // 
            // sgDropdownListByteOrder
            // 
            this.sgDropdownListByteOrder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.sgDropdownListByteOrder.CurrentValue = null;
            this.sgDropdownListByteOrder.CurrentValueId = -1;
            this.sgDropdownListByteOrder.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgDropdownListByteOrder.HelpLink = null;
            this.sgDropdownListByteOrder.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgDropdownListByteOrder.Label = "Bytereihenfolge (A = MSB)";
            this.sgDropdownListByteOrder.Location = new System.Drawing.Point(8, 112);
            this.sgDropdownListByteOrder.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Manual;
            this.sgDropdownListByteOrder.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListByteOrder.Name = "sgDropdownListByteOrder";
            this.sgDropdownListByteOrder.Size = new System.Drawing.Size(504, 24);
            this.sgDropdownListByteOrder.Sorted = false;
            this.sgDropdownListByteOrder.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgDropdownListByteOrder.TabIndex = 4;
            this.sgDropdownListByteOrder.ToolTip = null;
            this.sgDropdownListByteOrder.ToolTipStatus = null;
            this.sgDropdownListByteOrder.ValueChanged += new System.EventHandler(this.sgDropdownListByteOrder_ValueChanged);
            // 
            // RegisterAccess
            // 
            this.Name = "RegisterAccess";
            this.Size = new System.Drawing.Size(512, 480);

            this.panelParameter.ResumeLayout(false);

		}
		#endregion

		// 
		// AddInitialisation
		// 
		protected override bool AddInitialisation()
		{
			// Set SubPage's minimal size, including size of scroll bars
			this.minimalSize = new System.Drawing.Size(512, 500);
			// The header info text is built from the block number of this page.
			base.SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
			// initPicture is given the page description pg before showPicture displays it.
			base.initPicture(pg);
			base.showPicture();
			// Set HelpLink to Control
			this.setHelpId(Controls);

            // Only labels and button texts are translated; the dropdown entries below keep fixed
            // texts.
            this.sgReadRegisterButton.ButtonText    = dictionary.Text("jdoe_sId_110715_115314");
            this.sgWriteRegisterButton.ButtonText   = dictionary.Text("jdoe_sId_110715_115642");
            this.sgRegisterNo.Label                 = dictionary.Text("jdoe_sId_110715_115947");
            this.sgRegisterValue.Label              = dictionary.Text("5327");
            this.sgDropdownListRegisterType.Label   = dictionary.Text("jdoe_sId_111027_082403");
            this.sgDropdownListValueType.Label      = dictionary.Text("jdoe_sId_111027_082446");
            this.sgDropdownListByteOrder.Label      = dictionary.Text("jdoe_sId_111027_082521");

            if (context.Plattform == "P3")
            {
                // Some P3 device types get a different byte order label text.
                if (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsPuls2x(context.DeviceTypeId))
                    this.sgDropdownListByteOrder.Label      = dictionary.Text("SmithA_sId_190211_112405");
            }

            // Register number
            this.sgRegisterNo.Format         = ZALVAREN.EddDtmSuite.sgControls.Format.Unsigned;
            // The register number starts at 106, inside 0 to 65535, so the read button is enabled
            // as soon as the page opens.
            this.sgRegisterNo.CurrentValue   = "106";

            // Value
            this.sgRegisterValue.Format      = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            // An empty value keeps the write button disabled until the user enters one.
            this.sgRegisterValue.CurrentValue= "";

            // Register type
            this.sgDropdownListRegisterType.Clear();
            this.sgDropdownListRegisterType.Add(0, "Input Register");
            this.sgDropdownListRegisterType.Add(1, "Holding Register");
            // Input Register is the default, so writing stays off until Holding Register (id 1) is
            // chosen.
            this.sgDropdownListRegisterType.CurrentValueId  = 0; // Input Register

            // Value type
            this.sgDropdownListValueType.Clear();
            this.sgDropdownListValueType.Add(0, "Float");
            this.sgDropdownListValueType.Add(1, "DWord");
            this.sgDropdownListValueType.Add(2, "Word");
            // Float is chosen before the byte order list is filled, so the list gets all four
            // Float orders and the default id 2 below is valid.
            this.sgDropdownListValueType.CurrentValueId  = 0; // Float

            // Byte order
            this.fillDropdownListByteOrder();
            // set default value to P3 PULS 200LD
            this.sgDropdownListByteOrder.CurrentValueId = 2; // CDAB
            // Buttons are enabled once here with the defaults, since setting CurrentValue above
            // may happen before the handlers reflect the complete state.
            setButtonEnable();

            return true;
		}

        /// <summary>
        /// Recomputes both button states from scratch from the current inputs, so it can be called
        /// after any change in any order. For example, with Holding Register, Word and value
        /// "70000", the register number 106 passes, so read is enabled. UInt16.Parse overflows
        /// above 65535, however, so write stays disabled.
        /// </summary>
        private void setButtonEnable()
        {
            bool bReadEnabled  = false;
            bool bWriteEnabled = false;

            bool bRegisterNoOk = false;
            // CurrentValue is only compared with ""; text made of spaces passes here and then
            // fails Int32.Parse, which disables both buttons.
            string regNoStr    = sgRegisterNo.CurrentValue;
            if (regNoStr != "")
            {
                try
                {
                    // Parse throws on non-numeric or out-of-range text; the empty catch turns that
                    // into "register number not ok", disabling both buttons. The range check
                    // limits the number to what fits in 16 bits, 0 to 65535.
                    int regNo      = System.Int32.Parse(regNoStr);
                    if (regNo >= 0 && regNo < 65536)
                        bRegisterNoOk = true;
                } catch {
                }
            }

            // Reading depends only on a valid register number; register type, value type and byte
            // order are not checked.
            bReadEnabled     = bRegisterNoOk;

            if (bRegisterNoOk)
            {
                // write needs a value
                // only enabled for holding registers
                if (sgDropdownListRegisterType.CurrentValueId == 1)
                {
                    // The value is only checked for holding registers; for input registers it is
                    // ignored and writing stays off.
                    string sRegVal = sgRegisterValue.CurrentValue;
                    if (sRegVal != "")
                    {
                        // With no value type selected (id -1) no case matches and writing stays
                        // disabled.
                        switch (sgDropdownListValueType.CurrentValueId)
                        {
                            case 0: // Float
                            {
                                try {
                                    // Both comma and dot are accepted as decimal separator; e.g.
                                    // "3,14" becomes "3.14" and parses with the invariant culture.
                                    sRegVal = sRegVal.Replace(",", ".");
                                    // Single.Parse also accepts a sign and an exponent, such as
                                    // "-1.5e3", so such values enable writing too.
                                    float test = System.Single.Parse(sRegVal, System.Globalization.NumberFormatInfo.InvariantInfo);
                                    bWriteEnabled = true;
                                } catch {
                                }
                                break;
                            }
                            case 1: // DWord
                            {
                                try {
                                    // UInt32.Parse and UInt16.Parse reject negative numbers and
                                    // values above 4294967295 or 65535, so such values keep the
                                    // write button disabled.
                                    UInt32 test = System.UInt32.Parse(sRegVal);
                                    bWriteEnabled = true;
                                } catch {
                                }
                                break;
                            }
                            case 2: // Word
                            {
                                try {
                                    UInt16 test = System.UInt16.Parse(sRegVal);
                                    bWriteEnabled = true;
                                } catch {
                                }
                                break;
                            }
                        }
                    }
                }
            }

            // Both flags start false and are always assigned, so a button disabled by an earlier
            // call is enabled again once its inputs become valid.
            sgReadRegisterButton.Enabled = bReadEnabled;
            sgWriteRegisterButton.Enabled = bWriteEnabled;
        }

        // 
        // fillDropdownListByteOrder
        //
        private void fillDropdownListByteOrder()
        {
            // count holds the number of entries added below and bounds the range check on the old
            // selection.
            int count    = 0;
            // The previous byte order is remembered before Clear() so that switching between value
            // types keeps the choice when the new list has that id; e.g. CDAB (2) survives Float
            // to Float, but falls back to 0 when switching to DWord or Word, which offer only one
            // entry.
            int selected = this.sgDropdownListByteOrder.CurrentValueId;
            this.sgDropdownListByteOrder.Enabled = true;
            this.sgDropdownListByteOrder.Clear();
            // With no value type selected no entries are added, count stays 0 and the empty list
            // is set to id 0.
            switch (this.sgDropdownListValueType.CurrentValueId)
            {
                case 0: // Float
                    this.sgDropdownListByteOrder.Add(0, "ABCD");
                    this.sgDropdownListByteOrder.Add(1, "BADC");
                    this.sgDropdownListByteOrder.Add(2, "CDAB");
                    this.sgDropdownListByteOrder.Add(3, "DCBA");
                    count = 4;
                    break;
                case 1: // DWord
                    // DWord and Word offer a single fixed byte order, so the list is disabled to
                    // keep the user from changing it; Float re-enables it above.
                    this.sgDropdownListByteOrder.Enabled = false;
                    this.sgDropdownListByteOrder.Add(0, "ABCD");
                    count = 1;
                    break;
                case 2: // Word
                    this.sgDropdownListByteOrder.Enabled = false;
                    this.sgDropdownListByteOrder.Add(0, "AB");
                    count = 1;
                    break;
            }
            if (selected >= 0 && selected < count)
                this.sgDropdownListByteOrder.CurrentValueId = selected;
            else
                this.sgDropdownListByteOrder.CurrentValueId = 0;
        }

        #region Event_Handler
        /// <summary>
        /// Every input's change handler re-runs setButtonEnable, so the button states always follow
        /// the last edit.
        /// </summary>
        private void sgRegisterNo_ValueChanged(object sender, System.EventArgs e)
        {
            setButtonEnable();
        }

        private void sgDropdownListRegisterType_ValueChanged(object sender, System.EventArgs e)
        {
            setButtonEnable();
        }

        private void sgDropdownListValueType_ValueChanged(object sender, System.EventArgs e)
        {
            // The byte order list depends on the value type and must be refilled before the
            // buttons are re-evaluated.
            fillDropdownListByteOrder();
            setButtonEnable();
        }

        /// <summary>
        /// setButtonEnable does not read the byte order, so this call leaves the button states as
        /// they were.
        /// </summary>
        private void sgDropdownListByteOrder_ValueChanged(object sender, System.EventArgs e)
        {
            setButtonEnable();
        }


        private void sgRegisterValue_ValueChanged(object sender, System.EventArgs e)
        {
            setButtonEnable();
        }

        /// <summary>
        /// Builds the request for one register. The read and write forms differ only in the action
        /// attribute and in the value attribute, which only a write carries. For example, a read of
        /// Input Register 106 as Float in CDAB gives action="read" with registerNo="106"
        /// type="FLOAT" byteOrder="CDAB" and no value attribute.
        /// </summary>
        private string formatRequestXml(bool bRead)
        {
            string xml;
            string action = bRead ? "read" : "write";
            string val;
            if (bRead)
                val = "";
            else
            {
                string valStr = sgRegisterValue.CurrentValue;
                // The value is inserted as typed, with no escaping and without the comma-to-dot
                // conversion used in setButtonEnable; e.g. "1,5" passes the Float check but is
                // sent as value="1,5".
                val = "value=\"" + valStr + "\"";
            }

            string regType;
            switch (this.sgDropdownListRegisterType.CurrentValueId)
            {
                // The request uses these fixed names, which match the dropdown texts added in
                // AddInitialisation.
                case 0: regType = "Input Register"; break;
                case 1: regType = "Holding Register"; break;
                // Any other id, such as -1 with nothing selected, shows a message box, and the
                // request still goes out as Holding Register.
                default:
                    MessageBox.Show("internal error: unsupported register type", "Modbus Registers"); 
                    regType = "Holding Register"; 
                    break;
            }

            string valType;
            switch (this.sgDropdownListValueType.CurrentValueId)
            {
                case 0: valType = "FLOAT"; break;
                case 1: valType = "DWORD"; break;
                case 2: valType = "WORD"; break;
                default:
                    MessageBox.Show("internal error: unsupported value type", "Modbus Registers");
                    valType = "DWORD"; 
                    // The fallback only applies when no entry is selected (id -1 or unknown); the
                    // request then still goes out as DWORD after the message box is closed.
                    break;
            }
            // The byte order is sent as the displayed text (e.g. "CDAB"), not as its id, so the
            // entry texts in fillDropdownListByteOrder form part of the request format.
            string byteOrder = this.sgDropdownListByteOrder.CurrentValue;
            // Trim is applied only here; Int32.Parse in setButtonEnable already accepts
            // surrounding spaces, so an entry like " 106 " enables the buttons and is sent as
            // "106".
            string regNo = this.sgRegisterNo.CurrentValue.Trim();

            // Only the action and the Register element's attributes vary; the register type and
            // area ids are fixed at 1 and the area and register names at "dummy".
            xml =
            "<ModbusRegister action=\"" + action + "\">"+
                "  <RegisterTypes>" +
                    "    <RegisterType name=\"" + regType + "\" id=\"1\">" +
                        "      <RegisterAreas>" +
                            "        <RegisterArea name=\"dummy\" id=\"1\" textId=\"\">" +
                                "          <Register name=\"dummy\" textId=\"\" "+
                                      "registerNo=\"" + regNo      + "\" " +
                                      "type=\""       + valType    + "\" " +
                                      "byteOrder=\""  + byteOrder  + "\" " + 
                                      val                                  +
                                "/>" +
                            "        </RegisterArea>" +
                        "      </RegisterAreas>" +
                    "    </RegisterType>" +
                "  </RegisterTypes>" +
            "</ModbusRegister>";

            return xml;
        }

        private void sgReadRegisterButton_Click(object sender, System.EventArgs e)
        {
            // The read request has no value attribute; the read result arrives later through
            // ServiceCallback.
            string xml = formatRequestXml(true);
            this.DoActions("ModbusRegister", xml);
        }

        private void sgWriteRegisterButton_Click(object sender, System.EventArgs e)
        {
            // Reachable only while setButtonEnable has enabled the button, that is, for a holding
            // register with a value that parses.
            string xml = formatRequestXml(false);
            this.DoActions("ModbusRegister", xml);
        }


        /// <summary>
        /// Receives communication results for this page and always returns "1", whatever the job
        /// type or outcome.
        /// </summary>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            // Only results of the register access job are handled; any other job type is ignored
            // and still answered with "1".
            if (messageData.JobType == CommJob.JobTypes.modbusRegister.ToString())
            {
                // A nonzero Success means the job succeeded and SpecificData holds the reply XML.
                if (messageData.Success != 0)
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // The reply is expected to use the same XML layout as the request; a missing
                    // ModbusRegister or Register element leads to a NullReferenceException on the
                    // casts below.
                    xmlDocument.LoadXml(messageData.SpecificData as string);
                    // A successful write changes nothing on the page; only a read reply puts the
                    // returned value into the value field.
                    if ((xmlDocument.SelectSingleNode("/ModbusRegister") as XmlElement).GetAttribute("action") == "read")
                    {
                        // The value attribute of the reply's Register element is read;
                        // GetAttribute returns an empty string when it is missing, which clears
                        // the value field.
                        string readValue = (xmlDocument.SelectSingleNode("/ModbusRegister/RegisterTypes/RegisterType/RegisterAreas/RegisterArea/Register") as XmlElement).GetAttribute("value");
                        sgRegisterValue.CurrentValue = readValue;
                        // The value field is set in code, so the buttons are re-evaluated here for
                        // the new value.
                        setButtonEnable();
                    }
                }
                else
                {
                    // Failures of both read and write are reported to the user in a message box
                    // with the service's error message.
                    context.SpecificFunctionContext.FdtExclamationBox(messageData.ErrInfo.Message);
                }
            }

            return "1";
        }

        #endregion

    }
}
