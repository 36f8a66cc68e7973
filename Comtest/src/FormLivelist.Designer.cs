namespace ZALVAREN.Comtest
{
  partial class FormLivelist
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button buttonSelect;
    private System.Windows.Forms.ListView listViewDevices;
    private System.Windows.Forms.ColumnHeader columnHeaderDevName;
    private System.Windows.Forms.ColumnHeader columnHeaderDevTag;
    private System.Windows.Forms.ColumnHeader columnHeaderSerNum;
    private System.Windows.Forms.ColumnHeader columnHeaderAddress;
    private System.Windows.Forms.Label lblTooltip;
    private System.Windows.Forms.Timer timerTooltip;
    private System.Windows.Forms.Button buttonCancel;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLivelist));
      this.buttonSelect = new System.Windows.Forms.Button();
      this.listViewDevices = new System.Windows.Forms.ListView();
      this.columnHeaderAddress = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderDevName = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderDevTag = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderSerNum = new System.Windows.Forms.ColumnHeader();
      this.lblTooltip = new System.Windows.Forms.Label();
      this.timerTooltip = new System.Windows.Forms.Timer(this.components);
      this.buttonCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // buttonSelect
      // 
      this.buttonSelect.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.buttonSelect.Enabled = false;
      this.buttonSelect.Location = new System.Drawing.Point(226, 270);
      this.buttonSelect.Name = "buttonSelect";
      this.buttonSelect.Size = new System.Drawing.Size(75, 23);
      this.buttonSelect.TabIndex = 1;
      this.buttonSelect.Text = "Select";
      this.buttonSelect.UseVisualStyleBackColor = true;
      this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
      // 
      // listViewDevices
      // 
      this.listViewDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                                    | System.Windows.Forms.AnchorStyles.Left) 
                                    | System.Windows.Forms.AnchorStyles.Right)));
      this.listViewDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                    this.columnHeaderAddress,
                                    this.columnHeaderDevName,
                                    this.columnHeaderDevTag,
                                    this.columnHeaderSerNum});
      this.listViewDevices.FullRowSelect = true;
      this.listViewDevices.HideSelection = false;
      this.listViewDevices.Location = new System.Drawing.Point(0, 0);
      this.listViewDevices.MultiSelect = false;
      this.listViewDevices.Name = "listViewDevices";
      this.listViewDevices.ShowGroups = false;
      this.listViewDevices.Size = new System.Drawing.Size(527, 264);
      this.listViewDevices.TabIndex = 0;
      this.listViewDevices.UseCompatibleStateImageBehavior = false;
      this.listViewDevices.View = System.Windows.Forms.View.Details;
      this.listViewDevices.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewDevices_ColumnClick);
      this.listViewDevices.ItemMouseHover += new System.Windows.Forms.ListViewItemMouseHoverEventHandler(this.listViewDevices_ItemMouseHover);
      this.listViewDevices.SelectedIndexChanged += new System.EventHandler(this.listViewDevices_SelectedIndexChanged);
      this.listViewDevices.DoubleClick += new System.EventHandler(this.listViewDevices_DoubleClick);
      this.listViewDevices.MouseLeave += new System.EventHandler(this.listViewDevices_MouseLeave);
      this.listViewDevices.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listViewDevices_MouseMove);
      // 
      // columnHeaderAddress
      // 
      this.columnHeaderAddress.Text = "Address";
      this.columnHeaderAddress.Width = 55;
      // 
      // columnHeaderDevName
      // 
      this.columnHeaderDevName.Text = "Device name";
      this.columnHeaderDevName.Width = 150;
      // 
      // columnHeaderDevTag
      // 
      this.columnHeaderDevTag.Text = "Tag";
      this.columnHeaderDevTag.Width = 150;
      // 
      // columnHeaderSerNum
      // 
      this.columnHeaderSerNum.Text = "Serial number";
      this.columnHeaderSerNum.Width = 150;
      // 
      // lblTooltip
      // 
      this.lblTooltip.AutoSize = true;
      this.lblTooltip.BackColor = System.Drawing.SystemColors.Info;
      this.lblTooltip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.lblTooltip.ForeColor = System.Drawing.SystemColors.InfoText;
      this.lblTooltip.Location = new System.Drawing.Point(12, 32);
      this.lblTooltip.Name = "lblTooltip";
      this.lblTooltip.Size = new System.Drawing.Size(41, 15);
      this.lblTooltip.TabIndex = 6;
      this.lblTooltip.Text = "Tooltip";
      this.lblTooltip.Visible = false;
      // 
      // timerTooltip
      // 
      this.timerTooltip.Interval = 5000;
      this.timerTooltip.Tick += new System.EventHandler(this.timerTooltip_Tick);
      // 
      // buttonCancel
      // 
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(441, 270);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 2;
      this.buttonCancel.TabStop = false;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // FormLivelist
      // 
      this.AcceptButton = this.buttonSelect;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(528, 299);
      this.Controls.Add(this.lblTooltip);
      this.Controls.Add(this.listViewDevices);
      this.Controls.Add(this.buttonSelect);
      this.Controls.Add(this.buttonCancel);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormLivelist";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Livelist";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
