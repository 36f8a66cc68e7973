/*
 * Displays one TankSegment as a single row of text boxes, showing only the fields its shape uses,
 * and writes the user's edits back into that segment. Init binds the segment, sets the type icon
 * and translated type name, then calls showValues to fill the boxes. The noChange flag is shared
 * between showValues and the five TextChanged handlers, so filling the boxes is not treated as an
 * edit. After that, each handler passes the box's raw text to SetProperty and raises OnChanged
 * with Index. Entering any part of the row raises OnSelect with Index.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	/// <summary>
	/// One row of the segment editor: shows the values of a single TankSegment, writes edits back
	/// into it and reports changes and focus by its row Index.
	/// </summary>
	public class SegEdit : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Edits go straight into this object through SetProperty, so the segment the caller passed
		/// to Init changes as the user types.
		/// </summary>
		private TankSegment seg;
		/// <summary>
		/// Row position in the owning segEditTab list, passed back in OnChanged and OnSelect; the
		/// owner renumbers it whenever rows move.
		/// </summary>
		public int Index;
		/// <summary>
		/// Backing value for Selected; its only visible effect is the weight of the type label's
		/// font.
		/// </summary>
		private bool selected;
		private System.Windows.Forms.Label lblA2;
		private System.Windows.Forms.TextBox txtA12;
		private System.Windows.Forms.Label lblA1;
		private System.Windows.Forms.Label lblH;
		private System.Windows.Forms.TextBox txtA11;
		private System.Windows.Forms.TextBox txtH;
		private System.Windows.Forms.PictureBox picShape;
		/// <summary>
		/// While true, every TextChanged handler returns before touching seg.
		/// </summary>
		private bool noChange;
		private System.Windows.Forms.TextBox txtA22;
		private System.Windows.Forms.TextBox txtA21;
		private System.Windows.Forms.Label lblX2;
		private System.Windows.Forms.Label lblX1;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.PictureBox typePict;
		private System.ComponentModel.IContainer components;

		public SegEdit()
		{
			InitializeComponent();
			// Placeholder segment until Init supplies the real one; noChange keeps the text
			// handlers from writing into it before then.
			seg = new TankSegmentBox();
			noChange = true;
		}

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
		/// Every text box and label sends Enter to SegEdit_Enter, and the labels and pictures send
		/// Click to SegEditParts_Click, so focus arriving anywhere in the row leads to OnSelect.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SegEdit));
			this.txtA22 = new System.Windows.Forms.TextBox();
			this.lblA2 = new System.Windows.Forms.Label();
			this.txtA21 = new System.Windows.Forms.TextBox();
			this.txtA12 = new System.Windows.Forms.TextBox();
			this.lblA1 = new System.Windows.Forms.Label();
			this.lblH = new System.Windows.Forms.Label();
			this.txtA11 = new System.Windows.Forms.TextBox();
			this.txtH = new System.Windows.Forms.TextBox();
			this.picShape = new System.Windows.Forms.PictureBox();
			this.lblX1 = new System.Windows.Forms.Label();
			this.lblX2 = new System.Windows.Forms.Label();
			this.lblType = new System.Windows.Forms.Label();
			this.typePict = new System.Windows.Forms.PictureBox();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// txtA22
			// 
			this.txtA22.Location = new System.Drawing.Point(474, 0);
			this.txtA22.Name = "txtA22";
			this.txtA22.Size = new System.Drawing.Size(48, 20);
			this.txtA22.TabIndex = 26;
			this.txtA22.Text = "1000.00";
			this.txtA22.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtA22.TextChanged += new System.EventHandler(this.txtA22_TextChanged);
			this.txtA22.Enter += new System.EventHandler(this.SegEdit_Enter);
			// 
			// lblA2
			// 
			this.lblA2.AutoSize = true;
			this.lblA2.BackColor = System.Drawing.Color.Transparent;
			this.lblA2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblA2.Location = new System.Drawing.Point(384, 3);
			this.lblA2.Name = "lblA2";
			this.lblA2.Size = new System.Drawing.Size(18, 16);
			this.lblA2.TabIndex = 25;
			this.lblA2.Text = "A2";
			this.lblA2.Click += new System.EventHandler(this.SegEditParts_Click);
			this.lblA2.Enter += new System.EventHandler(this.SegEdit_Enter);
			// 
			// txtA21
			// 
			this.txtA21.Location = new System.Drawing.Point(402, 0);
			this.txtA21.Name = "txtA21";
			this.txtA21.Size = new System.Drawing.Size(48, 20);
			this.txtA21.TabIndex = 24;
			this.txtA21.Text = "1000.00";
			this.txtA21.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtA21.TextChanged += new System.EventHandler(this.txtA21_TextChanged);
			this.txtA21.Enter += new System.EventHandler(this.SegEdit_Enter);
			// 
			// txtA12
			// 
			this.txtA12.Location = new System.Drawing.Point(324, 0);
			this.txtA12.Name = "txtA12";
			this.txtA12.Size = new System.Drawing.Size(48, 20);
			this.txtA12.TabIndex = 23;
			this.txtA12.Text = "1000.00";
			this.txtA12.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtA12.TextChanged += new System.EventHandler(this.txtA12_TextChanged);
			this.txtA12.Enter += new System.EventHandler(this.SegEdit_Enter);
			// 
			// lblA1
			// 
			this.lblA1.AutoSize = true;
			this.lblA1.BackColor = System.Drawing.Color.Transparent;
			this.lblA1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblA1.Location = new System.Drawing.Point(234, 3);
			this.lblA1.Name = "lblA1";
			this.lblA1.Size = new System.Drawing.Size(18, 16);
			this.lblA1.TabIndex = 22;
			this.lblA1.Text = "A1";
			this.lblA1.Click += new System.EventHandler(this.SegEditParts_Click);
			this.lblA1.Enter += new System.EventHandler(this.SegEdit_Enter);
			// 
			// lblH
			// 
			this.lblH.AutoSize = true;
			this.lblH.BackColor = System.Drawing.Color.Transparent;
			this.lblH.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblH.Location = new System.Drawing.Point(162, 3);
			this.lblH.Name = "lblH";
			this.lblH.Size = new System.Drawing.Size(12, 16);
			this.lblH.TabIndex = 21;
			this.lblH.Text = "H";
			this.lblH.Click += new System.EventHandler(this.SegEditParts_Click);
			this.lblH.Enter += new System.EventHandler(this.SegEdit_Enter);
			// 
			// txtA11
			// 
			this.txtA11.Location = new System.Drawing.Point(252, 0);
			this.txtA11.Name = "txtA11";
			this.txtA11.Size = new System.Drawing.Size(48, 20);
			this.txtA11.TabIndex = 20;
			this.txtA11.Text = "1000.00";
			this.txtA11.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtA11.TextChanged += new System.EventHandler(this.txtA11_TextChanged);
			this.txtA11.Enter += new System.EventHandler(this.SegEdit_Enter);
			// 
			// txtH
			// 
			this.txtH.Location = new System.Drawing.Point(180, 0);
			this.txtH.Name = "txtH";
			this.txtH.Size = new System.Drawing.Size(48, 20);
			this.txtH.TabIndex = 19;
			this.txtH.Text = "1000.00";
			this.txtH.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtH.TextChanged += new System.EventHandler(this.txtH_TextChanged);
			this.txtH.Enter += new System.EventHandler(this.SegEdit_Enter);
			// 
			// picShape
			// 
			this.picShape.Image = ((System.Drawing.Image)(resources.GetObject("picShape.Image")));
			this.picShape.Location = new System.Drawing.Point(12, 0);
			this.picShape.Name = "picShape";
			this.picShape.Size = new System.Drawing.Size(16, 16);
			this.picShape.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picShape.TabIndex = 18;
			this.picShape.TabStop = false;
			this.picShape.Visible = false;
			this.picShape.Click += new System.EventHandler(this.SegEditParts_Click);
			// 
			// lblX1
			// 
			this.lblX1.AutoSize = true;
			this.lblX1.BackColor = System.Drawing.Color.Transparent;
			this.lblX1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblX1.Location = new System.Drawing.Point(306, 3);
			this.lblX1.Name = "lblX1";
			this.lblX1.Size = new System.Drawing.Size(18, 16);
			this.lblX1.TabIndex = 27;
			this.lblX1.Text = "A2";
			this.lblX1.Click += new System.EventHandler(this.SegEditParts_Click);
			this.lblX1.Enter += new System.EventHandler(this.SegEdit_Enter);
			// 
			// lblX2
			// 
			this.lblX2.AutoSize = true;
			this.lblX2.BackColor = System.Drawing.Color.Transparent;
			this.lblX2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblX2.Location = new System.Drawing.Point(456, 3);
			this.lblX2.Name = "lblX2";
			this.lblX2.Size = new System.Drawing.Size(18, 16);
			this.lblX2.TabIndex = 28;
			this.lblX2.Text = "B2";
			this.lblX2.Click += new System.EventHandler(this.SegEditParts_Click);
			this.lblX2.Enter += new System.EventHandler(this.SegEdit_Enter);
			// 
			// lblType
			// 
			this.lblType.AutoSize = true;
			this.lblType.Location = new System.Drawing.Point(72, 3);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(35, 16);
			this.lblType.TabIndex = 29;
			this.lblType.Text = "label1";
			this.lblType.Click += new System.EventHandler(this.SegEditParts_Click);
			this.lblType.Enter += new System.EventHandler(this.SegEdit_Enter);
			// 
			// typePict
			// 
			this.typePict.Image = ((System.Drawing.Image)(resources.GetObject("typePict.Image")));
			this.typePict.Location = new System.Drawing.Point(36, 3);
			this.typePict.Name = "typePict";
			this.typePict.Size = new System.Drawing.Size(16, 16);
			this.typePict.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.typePict.TabIndex = 30;
			this.typePict.TabStop = false;
			this.typePict.Click += new System.EventHandler(this.SegEditParts_Click);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// SegEdit
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.typePict);
			this.Controls.Add(this.lblType);
			this.Controls.Add(this.lblX2);
			this.Controls.Add(this.lblX1);
			this.Controls.Add(this.txtA22);
			this.Controls.Add(this.lblA2);
			this.Controls.Add(this.txtA21);
			this.Controls.Add(this.txtA12);
			this.Controls.Add(this.lblA1);
			this.Controls.Add(this.lblH);
			this.Controls.Add(this.txtA11);
			this.Controls.Add(this.txtH);
			this.Controls.Add(this.picShape);
			this.Name = "SegEdit";
			this.Size = new System.Drawing.Size(546, 24);
			this.Enter += new System.EventHandler(this.SegEdit_Enter);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Returns the placeholder box until Init has been called.
		/// </summary>
		public TankSegment Seg
		{
			get
			{
				return seg;
			}

		}

		public bool Selected
		{
			get 
			{ 
				return selected; 
			}
			set
			{
				selected = value;
				// The font is rebuilt with only the style changed, so a selected row shows its
				// type label in bold.
				lblType.Font = new System.Drawing.Font(lblType.Font, 
					value ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
			}
		}

		/// <summary>
		/// imageList1 positions 0 to 3 hold box, pyramid, cylinder and cone icons. A shape not
		/// listed keeps the previous icon and text.
		/// </summary>
		public void Init(TankSegment seg, string unit, TextProvider dictionary)
		{
			this.seg = seg;
			switch(seg.Shape)
			{
				case TankSegment.TankSegmentType.box:
					typePict.Image = imageList1.Images[0];
					lblType.Text = dictionary.Text("alex_sId_66");
					break;
				case TankSegment.TankSegmentType.cone:
					typePict.Image = imageList1.Images[3];
					lblType.Text = dictionary.Text("alex_sId_67");
					break;
				case TankSegment.TankSegmentType.cylinder:
					typePict.Image = imageList1.Images[2];
					lblType.Text = dictionary.Text("alex_sId_68");
					break;
				case TankSegment.TankSegmentType.pyramid:
					typePict.Image = imageList1.Images[1];
					lblType.Text = dictionary.Text("alex_sId_69");
					break;
			}
			// Runs after the new segment is stored, because showValues reads seg.Shape and casts
			// seg to the matching concrete type.
			showValues();
		}

		public void SelectCurrentControl()
		{
			// The height box is always visible, whatever the shape.
			txtH.Select();
		}

		/// <summary>
		/// Hides all optional fields, then shows only those the shape uses. noChange stays true
		/// while the boxes are filled, so these assignments are not parsed back by SetProperty or
		/// raised as OnChanged.
		/// </summary>
		private void showValues()
		{
			// Reset first, so boxes left visible by a previous shape disappear when a row is
			// rebound to a different shape.
			txtA11.Visible = false;
			txtA12.Visible = false;
			lblA1.Visible = false;
			txtA21.Visible = false;
			txtA22.Visible = false;
			lblA2.Visible = false;
			lblX1.Visible = false;
			lblX2.Visible = false;
			noChange = true;
			switch(seg.Shape)
			{
				case TankSegment.TankSegmentType.box:
					txtA11.Visible = true;
					txtA12.Visible = true;
					lblA1.Visible = true;
					lblX1.Visible = true;
					lblA1.Text = "A";
					lblX1.Text = "B";
					// Numbers use the current culture's default format. Edited text is later
					// passed unparsed to SetProperty.
					txtH.Text = seg.Height.ToString();					
					// The cast requires seg's concrete type to agree with its Shape; if they
					// differ, it throws InvalidCastException.
					txtA11.Text = ((TankSegmentBox)seg).XWidth.ToString();
					txtA12.Text = ((TankSegmentBox)seg).YWidth.ToString();
					break;
				case TankSegment.TankSegmentType.cone:
					txtA11.Visible = true;
					lblA1.Visible = true;
					txtA21.Visible = true;
					lblA2.Visible = true;
					lblA1.Text = "D1";
					lblA2.Text = "D2";
					txtH.Text = seg.Height.ToString();					
					txtA11.Text = ((TankSegmentCone)seg).DiameterTop.ToString();
					txtA21.Text = ((TankSegmentCone)seg).DiameterBottom.ToString();
					break;
				case TankSegment.TankSegmentType.cylinder:
					txtA11.Visible = true;
					lblA1.Visible = true;
					lblA1.Text = "D";
					// A cylinder uses only txtA11, so its diameter edits reach SetProperty as xT.
					txtH.Text = seg.Height.ToString();					
					txtA11.Text = ((TankSegmentCylinder)seg).Diameter.ToString();
					break;
				case TankSegment.TankSegmentType.pyramid:
					txtA11.Visible = true;
					txtA12.Visible = true;
					lblA1.Visible = true;
					txtA21.Visible = true;
					txtA22.Visible = true;
					lblA2.Visible = true;
					lblX1.Visible = true;
					lblX2.Visible = true;
					lblA1.Text = "A1";
					lblX1.Text = "B1";
					lblA2.Text = "A2";
					lblX2.Text = "B2";
					txtH.Text = seg.Height.ToString();
					txtA11.Text = ((TankSegmentPyramid)seg).XWidthTop.ToString();
					txtA12.Text = ((TankSegmentPyramid)seg).YWidthTop.ToString();
					txtA21.Text = ((TankSegmentPyramid)seg).XWidthBottom.ToString();
					txtA22.Text = ((TankSegmentPyramid)seg).YWidthBottom.ToString();
					break;
			}
			// Cleared only after every box is filled; from here on, each text change is written to
			// seg.
			noChange = false;
		}

		/// <summary>
		/// Both events carry the row's Index rather than the control, so the owner looks the row up
		/// by position.
		/// </summary>
		public delegate void OnChangedEvent(int index);
		public event OnChangedEvent OnChanged;
		public delegate void OnSelectEvent(int index);
		public event OnSelectEvent OnSelect;

		/// <summary>
		/// Raised again each time focus moves between boxes inside the same row, so the owner can
		/// receive repeated OnSelect calls for one row.
		/// </summary>
		private void SegEdit_Enter(object sender, System.EventArgs e)
		{
			if (OnSelect != null) OnSelect(this.Index);
		}

		/// <summary>
		/// Box-to-property mapping: txtA11 to xT, txtA12 to yT, txtA21 to xB, txtA22 to yB. For a
		/// cone, the bottom diameter is therefore written as xB.
		/// </summary>
		private void txtH_TextChanged(object sender, System.EventArgs e)
		{
			if (noChange) return;
			// Every keystroke sends the whole current text; typing 12 into an empty box calls
			// SetProperty with "1" and then with "12".
			seg.SetProperty(TankSegment.Properties.h, txtH.Text);
			// Raised after the write, so a handler that reads the segment sees the new value.
			if (OnChanged != null) OnChanged(this.Index);
		}

		private void txtA11_TextChanged(object sender, System.EventArgs e)
		{
			if (noChange) return;
			seg.SetProperty(TankSegment.Properties.xT, txtA11.Text);
			if (OnChanged != null) OnChanged(this.Index);
		}

		private void txtA12_TextChanged(object sender, System.EventArgs e)
		{
			if (noChange) return;
			seg.SetProperty(TankSegment.Properties.yT, txtA12.Text);
			if (OnChanged != null) OnChanged(this.Index);
		}

		private void txtA21_TextChanged(object sender, System.EventArgs e)
		{
			if (noChange) return;
			seg.SetProperty(TankSegment.Properties.xB, txtA21.Text);
			if (OnChanged != null) OnChanged(this.Index);
		}

		private void txtA22_TextChanged(object sender, System.EventArgs e)
		{
			if (noChange) return;
			seg.SetProperty(TankSegment.Properties.yB, txtA22.Text);
			if (OnChanged != null) OnChanged(this.Index);
		}

		/// <summary>
		/// Labels and icons cannot take focus themselves, so clicking them focuses the row, which
		/// makes it active and reports the selection.
		/// </summary>
		private void SegEditParts_Click(object sender, System.EventArgs e)
		{
			this.Focus();
		}

	}
}
