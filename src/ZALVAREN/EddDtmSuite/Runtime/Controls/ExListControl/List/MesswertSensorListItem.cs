/*
 * Shows one measured-value row: a name, a value, a unit and an optional status icon with a
 * tooltip. The designer code lays the labels out on a 340 by 32 row, and the properties write
 * their strings straight into those labels. Clicks on any label are forwarded to the row's own
 * OnClick. Symbol chooses the icon from embedded device-state images and hides it for every other
 * value.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List
{
	/// <summary>
	/// Summary description for MesswertSensorListItem.
	/// </summary>
  public class MesswertSensorListItem : ExListItemBase
	{
		/// <summary>
		/// Last value given to Symbol; the getter returns it unchanged, even for values that only
		/// hid the icon.
		/// </summary>
		private int symbol;
    private System.Windows.Forms.Label lblName;
    private System.Windows.Forms.Label lblValue;
    private System.Windows.Forms.Label lblUnit;
    private System.Windows.Forms.PictureBox statusIcon;
    private System.Windows.Forms.ToolTip toolTipForIcon;
    /// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public MesswertSensorListItem()
		{
			// Diese Anforderung ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
      // Matches the designer state, which already hides the icon, so no setter call is needed
      // here.
      symbol = 0;
    }

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposing components also disposes the tooltip, which was created on that container.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MesswertSensorListItem));
            this.lblName = new System.Windows.Forms.Label();
            this.lblValue = new System.Windows.Forms.Label();
            this.lblUnit = new System.Windows.Forms.Label();
            this.statusIcon = new System.Windows.Forms.PictureBox();
            this.toolTipForIcon = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            this.lblName.Location = new System.Drawing.Point(8, 8);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(160, 16);
            this.lblName.TabIndex = 1;
            this.lblName.Text = "Name";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblName.Click += new System.EventHandler(this.lblName_Click);
            // 
            // lblValue
            // 
            this.lblValue.BackColor = System.Drawing.Color.Transparent;
            this.lblValue.Location = new System.Drawing.Point(192, 8);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(72, 16);
            this.lblValue.TabIndex = 2;
            this.lblValue.Text = "0.0";
            this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblValue.Click += new System.EventHandler(this.lblValue_Click);
            // 
            // lblUnit
            // 
            this.lblUnit.BackColor = System.Drawing.Color.Transparent;
            this.lblUnit.Location = new System.Drawing.Point(264, 8);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(56, 16);
            this.lblUnit.TabIndex = 3;
            this.lblUnit.Text = "unit";
            this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUnit.Click += new System.EventHandler(this.lblUnit_Click);
            // 
            // statusIcon
            // 
            this.statusIcon.BackColor = System.Drawing.Color.Transparent;
            this.statusIcon.Image = ((System.Drawing.Image)(resources.GetObject("statusIcon.Image")));
            this.statusIcon.Location = new System.Drawing.Point(168, 6);
            this.statusIcon.Name = "statusIcon";
            this.statusIcon.Size = new System.Drawing.Size(18, 18);
            this.statusIcon.TabIndex = 4;
            this.statusIcon.TabStop = false;
            this.statusIcon.Visible = false;
            // 
            // MesswertSensorListItem
            // 
            this.Controls.Add(this.statusIcon);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblName);
            this.Name = "MesswertSensorListItem";
            this.Size = new System.Drawing.Size(340, 32);
            this.Controls.SetChildIndex(this.lblName, 0);
            this.Controls.SetChildIndex(this.lblValue, 0);
            this.Controls.SetChildIndex(this.lblUnit, 0);
            this.Controls.SetChildIndex(this.statusIcon, 0);
            this.ResumeLayout(false);

        }
		#endregion

    #region event handlers
    private void lblName_Click(object sender, System.EventArgs e)
    {
      // Makes a click on the name label count as a click on the row. The value and unit labels do
      // the same, but the icon does not.
      base.OnClick( e );
    }

    private void lblValue_Click(object sender, System.EventArgs e)
    {
      base.OnClick( e );
    }

    private void lblUnit_Click(object sender, System.EventArgs e)
    {
      base.OnClick( e );
    }
    #endregion

    #region public Properties
    public string LabelText
    {
      set
      {
        lblName.Text = value;
      }

      get
      {
        return this.lblName.Text;
      }
    }

    public string CurrentValue
    {
      set
      {
        // The value arrives as ready-made text and is shown unchanged, right-aligned next to the
        // unit label.
        lblValue.Text = value;
      }

      get
      {
        return this.lblValue.Text;
      }
    }

    public string Unit
    {
      set
      {
				lblUnit.Text = value;
      }

      get
      {
        return this.lblUnit.Text;
      }
    }

    public int Symbol
    {
      set
      {
        symbol = value ;
        // Only 1 to 5 show an icon, each loading a new image from its embedded resource. Zero and
        // every other value, including 10 to 15, hide it. No case changes any label colour.
        switch (symbol)
        {
          case 0: statusIcon.Visible = false;
            break;
          case 1: statusIcon.Image = 
                    System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly().
                    GetManifestResourceStream( "ExListControl.deviceStat_1.gif" ) );
            statusIcon.Visible = true;
            break;
          case 2: statusIcon.Image = 
                    System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly().
                    GetManifestResourceStream( "ExListControl.deviceStat_2.gif" ) );
            statusIcon.Visible = true;
            break;
          case 3: statusIcon.Image = 
                    System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly().
                    GetManifestResourceStream( "ExListControl.deviceStat_3.gif" ) );
            statusIcon.Visible = true;
            break;
          case 4: statusIcon.Image = 
                    System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly().
                    GetManifestResourceStream( "ExListControl.deviceStat_4.gif" ) );
            statusIcon.Visible = true;
            break;
          case 5: statusIcon.Image = 
                    System.Drawing.Image.FromStream( Assembly.GetExecutingAssembly().
                    GetManifestResourceStream( "ExListControl.deviceStat_5.gif" ) );
            statusIcon.Visible = true;
            break;
          default: statusIcon.Visible = false;
            break;
        }
      }
      get
      {
        return symbol;
      }
    }

		public string SymbolTooltip
		{
			set
			{
				// The text is stored against the icon whatever its visibility; reading returns
				// that stored text.
				this.toolTipForIcon.SetToolTip(this.statusIcon, value);
			}

			get
			{
				return this.toolTipForIcon.GetToolTip(this.statusIcon);
			}
		}
    #endregion
  }
}
