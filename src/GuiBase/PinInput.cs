/*
 * Collects a four-digit PIN, checks it, and reports the result through events. Initialize must run
 * after construction and before use: it stores the text provider and context, replaces the
 * designer's fixed captions with looked-up texts, and fills the field with a default PIN read from
 * key storage for the device serial number. While typing, the OK button is enabled only for
 * exactly four characters that parse to 0 to 9999. OK checks the value again, raises
 * PinInputAction with the zero-padded PIN and hides the control. Cancel raises PinInputCancel and
 * hides it.
 */
using System;
// ----------------------------------------------------------------------------
// Additional References
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
// ----------------------------------------------------------------------------

namespace GuiBase
{
  public class PinInput : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// These stay null until Initialize runs, and both button handlers dereference them.
    /// </summary>
    private TextProvider dictionary = null;
    private DtmContext context = null;

    private System.Windows.Forms.Button btOk;
    private System.Windows.Forms.Button btCancel;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private System.Windows.Forms.Panel panel1;
    private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgPin;
    private System.Windows.Forms.Label labelInfo;
    private System.Windows.Forms.Label lblNote;

    #region Events

    /// <summary>
    /// The OK handler always passes a four-digit string and passes savePin as true.
    /// </summary>
    public delegate void PinInputActionDelegate(string pin, bool savePin);
    public event PinInputActionDelegate PinInputAction;

    public delegate void PinInputCancelDelegate();
    public event PinInputCancelDelegate PinInputCancel;
    #endregion

    #region Constructor
    public PinInput()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    public void Initialize(TextProvider dictionary, DtmContext context)
    {
      this.dictionary = dictionary;
      this.context = context;

      lblNote.Text = dictionary.Text("editor1_sId_120206_104115");
      labelInfo.Text = dictionary.Text("editor1_sId_140211_091741");

      sgPin.Label = dictionary.Text("4337");

      btCancel.Text = dictionary.Text("12");
      btOk.Text     = dictionary.Text("5");

      KeyStorage keystorage = new KeyStorage(context.ToolsMyZalvarenClientPath);

      string defaultPin = keystorage.ReadDefaultUserPin(context.OnlineInfo.SerialNumber);

      // A null or empty stored PIN leaves the field empty, which replaces the designer's "0000".
      if( defaultPin != null && defaultPin != "" ) {
        sgPin.CurrentValue = defaultPin;
      } else {
        sgPin.CurrentValue = "";
      }
    }
    #endregion

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.sgPin = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
      this.btOk = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.panel1 = new System.Windows.Forms.Panel();
      this.lblNote = new System.Windows.Forms.Label();
      this.labelInfo = new System.Windows.Forms.Label();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // sgPin
      // 
      this.sgPin.CurrentUnit = "";
      this.sgPin.CurrentValue = "0000";
      this.sgPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
      this.sgPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
      this.sgPin.FormatInfo = ((short)(4));
      this.sgPin.HelpLink = null;
      this.sgPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
      this.sgPin.Label = "Aktuelle PIN";
      this.sgPin.Location = new System.Drawing.Point(16, 128);
      this.sgPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatus;
      this.sgPin.MeasValueStatusSymbolInfo = "";
      this.sgPin.Name = "sgPin";
      this.sgPin.Readonly = false;
      this.sgPin.Size = new System.Drawing.Size(304, 24);
      this.sgPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Unknown;
      this.sgPin.TabIndex = 0;
      this.sgPin.ToolTip = null;
      this.sgPin.ToolTipStatus = null;
      this.sgPin.ValueBackColor = System.Drawing.SystemColors.Window;
      this.sgPin.ValueForeColor = System.Drawing.SystemColors.ControlText;
      this.sgPin.ValueChanged += new System.EventHandler(this.sgPin_ValueChanged);
      // 
      // btOk
      // 
      this.btOk.Location = new System.Drawing.Point(184, 184);
      this.btOk.Name = "btOk";
      this.btOk.Size = new System.Drawing.Size(80, 24);
      this.btOk.TabIndex = 2;
      this.btOk.Text = "Ok";
      this.btOk.Click += new System.EventHandler(this.btOk_Click);
      // 
      // btCancel
      // 
      this.btCancel.Location = new System.Drawing.Point(280, 184);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(80, 24);
      this.btCancel.TabIndex = 3;
      this.btCancel.Text = "Abbrechen";
      this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.SystemColors.Control;
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel1.Controls.Add(this.lblNote);
      this.panel1.Controls.Add(this.labelInfo);
      this.panel1.Controls.Add(this.btOk);
      this.panel1.Controls.Add(this.btCancel);
      this.panel1.Controls.Add(this.sgPin);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(376, 224);
      this.panel1.TabIndex = 4;
      // 
      // lblNote
      // 
      this.lblNote.BackColor = System.Drawing.SystemColors.ActiveCaption;
      this.lblNote.Dock = System.Windows.Forms.DockStyle.Top;
      this.lblNote.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.lblNote.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
      this.lblNote.Location = new System.Drawing.Point(0, 0);
      this.lblNote.Name = "lblNote";
      this.lblNote.Size = new System.Drawing.Size(374, 16);
      this.lblNote.TabIndex = 5;
      this.lblNote.Text = "Gerätebedienung sperren";
      // 
      // labelInfo
      // 
      this.labelInfo.Location = new System.Drawing.Point(8, 32);
      this.labelInfo.Name = "labelInfo";
      this.labelInfo.Size = new System.Drawing.Size(360, 80);
      this.labelInfo.TabIndex = 4;
      this.labelInfo.Text = "Zum Sperren der Bedienung mit der aktuellen PIN betätigen Sie die Taste \"OK\".";
      // 
      // PinInput
      // 
      this.Controls.Add(this.panel1);
      this.Name = "PinInput";
      this.Size = new System.Drawing.Size(376, 224);
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    #region Event control

    private void btOk_Click(object sender, System.EventArgs e)
    {
      // An empty field shows the range message without parsing, and the control stays visible.
      if( sgPin.CurrentValue == "" ) {
        context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("editor2_sId_29") + " (0000 ... 9999)");
      } else {
        int currentPin;
        try
        {
          // Non-numeric text such as "12ab" makes Parse throw. The catch shows the same message
          // and returns so nothing is raised.
          currentPin = Int32.Parse(sgPin.CurrentValue);
        }
        catch
        {
          context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("editor2_sId_29") + " (0000 ... 9999)");
          return;
        }
        if( currentPin < 0 || currentPin > 9999 ) {
          context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("editor2_sId_29") + " (0000 ... 9999)");
        } else {
          // Parsing drops leading zeros, so "0042" becomes 42; the "0000" format turns it back
          // into "0042" before raising the event.
          if (PinInputAction != null) PinInputAction(currentPin.ToString("0000"), true);
          
          // The control hides even when no handler is attached.
          this.Visible = false;
        }
      }
    }

    private void btCancel_Click(object sender, System.EventArgs e)
    {
      if (PinInputCancel != null) PinInputCancel();
      this.Visible = false;
    }
    #endregion

    private void sgPin_ValueChanged(object sender, System.EventArgs e)
    {
      // The length check runs first, so "123" disables OK. A four-character "-123" parses to -123
      // and is then rejected by the range check.
      if( sgPin.CurrentValue.Length != 4 ) {
        sgPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Init;
        btOk.Enabled = false;
      } else {
        int currentPin;
        try {
          currentPin = Int32.Parse(sgPin.CurrentValue);
        } catch {
          sgPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Init;
          btOk.Enabled = false;
          return;
        }
        if( currentPin < 0 || currentPin > 9999 ) {
          sgPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Init;
          btOk.Enabled = false;
        } else {
          sgPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Valid;
          btOk.Enabled = true;
        }
      }
    }
  }
}
