/*
 * A weekday picker of seven label and check box pairs, whose state is an int bit mask with one bit
 * per box. Setting Selection pushes the mask into the boxes with the noEvent flag raised, so
 * nothing fires back. A user click rebuilds the mask from all boxes and raises OnChanged. Init
 * only sets label texts, and layout is fixed once in the constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for WeekdaySelection.
	/// </summary>
	public class WeekdaySelection : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Raised only after a user click on a box, never when Selection is assigned.
		/// </summary>
		public event EventHandler OnChanged;
		/// <summary>
		/// Weekday bit mask where bit i matches boxes[i] and labels[i]. So 1 is box 0 and 64 is box
		/// 6, and 3 checks boxes 0 and 1.
		/// </summary>
		private int selection;
		private System.Windows.Forms.Label[] labels;
		private System.Windows.Forms.CheckBox[] boxes;
		/// <summary>
		/// True only inside showSelection, where box changes come from code.
		/// </summary>
		private bool noEvent;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label0;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.CheckBox checkBox4;
		private System.Windows.Forms.CheckBox checkBox5;
		private System.Windows.Forms.CheckBox checkBox6;
		private System.Windows.Forms.CheckBox checkBox0;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public WeekdaySelection()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Array order fixes the bit order, so index i must be the same weekday in both arrays.
			labels = new System.Windows.Forms.Label[] {label0, label1,label2,label3,label4,label5,label6 };
			boxes  = new System.Windows.Forms.CheckBox[] {checkBox0, checkBox1,checkBox2,checkBox3,checkBox4,checkBox5,checkBox6 };

			selection = 0;

			// Boxes sit one label height plus 5 pixels below the labels.
			int y = label1.Height + 5;
			int x = 0;
			// Boxes 1 to 6 are laid out left to right, then box 0 is placed last at the right end.
			for (int i = 1; i <= 6; i++)
			{
				labels[i].Top = 0;
				labels[i].Left = x;
				boxes[i].Top = y;
				boxes[i].Left = x + 3;
				// Each column is as wide as its label plus 4. If every label is 22 wide, lefts run
				// 0, 26, 52 and so on, and label0 lands at 156.
				x += labels[i].Width + 4;
			}
			label0.Top = 0;
			label0.Left = x;
			checkBox0.Top = y;
			checkBox0.Left = x + 3;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label0 = new System.Windows.Forms.Label();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.checkBox5 = new System.Windows.Forms.CheckBox();
			this.checkBox6 = new System.Windows.Forms.CheckBox();
			this.checkBox0 = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(22, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "MO";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(30, 6);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(22, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "MO";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(60, 6);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(22, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "MO";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(90, 6);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(22, 16);
			this.label4.TabIndex = 3;
			this.label4.Text = "MO";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(120, 6);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(22, 16);
			this.label5.TabIndex = 4;
			this.label5.Text = "MO";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(150, 6);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(22, 16);
			this.label6.TabIndex = 5;
			this.label6.Text = "MO";
			// 
			// label0
			// 
			this.label0.AutoSize = true;
			this.label0.Location = new System.Drawing.Point(180, 6);
			this.label0.Name = "label0";
			this.label0.Size = new System.Drawing.Size(21, 16);
			this.label0.TabIndex = 6;
			this.label0.Text = "SO";
			// 
			// checkBox1
			// 
			this.checkBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox1.Location = new System.Drawing.Point(6, 30);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(12, 18);
			this.checkBox1.TabIndex = 7;
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// checkBox2
			// 
			this.checkBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox2.Location = new System.Drawing.Point(30, 30);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(12, 18);
			this.checkBox2.TabIndex = 8;
			this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// checkBox3
			// 
			this.checkBox3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox3.Location = new System.Drawing.Point(60, 30);
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.Size = new System.Drawing.Size(12, 18);
			this.checkBox3.TabIndex = 9;
			this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// checkBox4
			// 
			this.checkBox4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox4.Location = new System.Drawing.Point(90, 30);
			this.checkBox4.Name = "checkBox4";
			this.checkBox4.Size = new System.Drawing.Size(12, 18);
			this.checkBox4.TabIndex = 10;
			this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// checkBox5
			// 
			this.checkBox5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox5.Location = new System.Drawing.Point(114, 30);
			this.checkBox5.Name = "checkBox5";
			this.checkBox5.Size = new System.Drawing.Size(12, 18);
			this.checkBox5.TabIndex = 11;
			this.checkBox5.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// checkBox6
			// 
			this.checkBox6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox6.Location = new System.Drawing.Point(144, 30);
			this.checkBox6.Name = "checkBox6";
			this.checkBox6.Size = new System.Drawing.Size(12, 18);
			this.checkBox6.TabIndex = 12;
			this.checkBox6.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// checkBox0
			// 
			this.checkBox0.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox0.Location = new System.Drawing.Point(180, 30);
			this.checkBox0.Name = "checkBox0";
			this.checkBox0.Size = new System.Drawing.Size(12, 18);
			this.checkBox0.TabIndex = 13;
			this.checkBox0.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// WeekdaySelection
			// 
			this.Controls.Add(this.checkBox0);
			this.Controls.Add(this.checkBox6);
			this.Controls.Add(this.checkBox5);
			this.Controls.Add(this.checkBox4);
			this.Controls.Add(this.checkBox3);
			this.Controls.Add(this.checkBox2);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.label0);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "WeekdaySelection";
			this.Size = new System.Drawing.Size(228, 66);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Sets texts only and does not redo the layout, which used the label widths at
		/// construction time.
		/// </summary>
		public void Init(TextProvider text)
		{
			for (int i = 0; i <= 6; i++)
			{
				// Label i takes dictionary text i+166, so label0 gets "166" and label6 gets "172".
				this.labels[i].Text = text.Text((i+166).ToString());
			}
		}

		/// <summary>
		/// Assigning updates the boxes but raises no OnChanged.
		/// </summary>
		public int Selection
		{
			set
			{
				this.selection = value;
				this.showSelection();
			}
			get
			{
				return this.selection;
			}
		}

		private void showSelection()
		{
			// Suppresses OnChanged and the read-back while the boxes are set from code. The
			// assigned value is therefore kept as given, including bits above 6.
			noEvent = true;
			int m = 1;
			for (int i = 0; i <= 6; i ++)
			{
				boxes[i].Checked = ((m & selection) != 0);
				// m runs 1, 2, 4 and so on up to 64, one bit per box.
				m = m * 2;
			}
			noEvent = false;
		}

		private void getSelection()
		{
			int m = 1;
			// Rebuilt from the boxes alone, so bits above 6 from an earlier assignment are
			// dropped.
			selection = 0;
			for (int i = 0; i <= 6; i++)
			{
				if (boxes[i].Checked)
					selection += m;
				m = m * 2;
			}
		}

		private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
		{
			// All seven boxes share this handler.
			if (! noEvent)
			{
				getSelection();
				if (OnChanged != null)
					OnChanged(this, e);
			}
		}
	}
}
