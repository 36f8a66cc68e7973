/*
 * User control forming a white header strip with a gray gradient across its top rows, a device
 * picture docked left, three label/value rows with an extra value beside the third row, a vendor
 * logo and a demo label at the right, and two badge pictures that start hidden. Initialize must
 * run first: it stores the context that every Set*Picture method reads, sets the localized
 * captions, loads all four pictures and switches the badges on from device variables. The resize
 * handler then keeps the value fields and right-hand items fitted to the current width.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class sgHeader : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Set only by Initialize; the picture setters read its DtmPath, so calling them earlier
		/// fails on a null context.
		/// </summary>
		DtmContext context;

		private System.Windows.Forms.PictureBox pictureDevice;
		private System.Windows.Forms.Label lblHdrDev;
		private System.Windows.Forms.Label lblHdrDescr;
		private System.Windows.Forms.Label lblHdrTag;
		private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel infoTyp;
		private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel infoDescr;
		private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel infoTag;
		private System.Windows.Forms.PictureBox pictureVendor;
		private System.Windows.Forms.PictureBox pictureSil;
		private System.Windows.Forms.PictureBox pictureWhg;
		private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel infoApp;
		private System.Windows.Forms.Label infoDemo;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public sgHeader()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// The gradient in OnPaint is drawn one line at a time, so double buffering keeps
			// repaints from flickering.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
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


		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(sgHeader));
			this.pictureDevice = new System.Windows.Forms.PictureBox();
			this.pictureVendor = new System.Windows.Forms.PictureBox();
			this.lblHdrDev = new System.Windows.Forms.Label();
			this.lblHdrDescr = new System.Windows.Forms.Label();
			this.lblHdrTag = new System.Windows.Forms.Label();
			this.infoTyp = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel();
			this.infoDescr = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel();
			this.infoTag = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel();
			this.infoApp = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel();
			this.pictureSil = new System.Windows.Forms.PictureBox();
			this.pictureWhg = new System.Windows.Forms.PictureBox();
			this.infoDemo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pictureDevice
			// 
			this.pictureDevice.BackColor = System.Drawing.Color.Transparent;
			this.pictureDevice.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureDevice.Image = ((System.Drawing.Image)(resources.GetObject("pictureDevice.Image")));
			this.pictureDevice.Location = new System.Drawing.Point(0, 0);
			this.pictureDevice.Name = "pictureDevice";
			this.pictureDevice.Size = new System.Drawing.Size(72, 96);
			this.pictureDevice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureDevice.TabIndex = 1;
			this.pictureDevice.TabStop = false;
			// 
			// pictureVendor
			// 
			this.pictureVendor.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.pictureVendor.Image = ((System.Drawing.Image)(resources.GetObject("pictureVendor.Image")));
			this.pictureVendor.Location = new System.Drawing.Point(606, 30);
			this.pictureVendor.Name = "pictureVendor";
			this.pictureVendor.Size = new System.Drawing.Size(107, 30);
			this.pictureVendor.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureVendor.TabIndex = 4;
			this.pictureVendor.TabStop = false;
			// 
			// lblHdrDev
			// 
			this.lblHdrDev.AutoSize = true;
			this.lblHdrDev.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHdrDev.Location = new System.Drawing.Point(78, 30);
			this.lblHdrDev.Name = "lblHdrDev";
			this.lblHdrDev.Size = new System.Drawing.Size(36, 16);
			this.lblHdrDev.TabIndex = 7;
			this.lblHdrDev.Text = "Gerät:";
			// 
			// lblHdrDescr
			// 
			this.lblHdrDescr.AutoSize = true;
			this.lblHdrDescr.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHdrDescr.Location = new System.Drawing.Point(78, 48);
			this.lblHdrDescr.Name = "lblHdrDescr";
			this.lblHdrDescr.Size = new System.Drawing.Size(77, 16);
			this.lblHdrDescr.TabIndex = 6;
			this.lblHdrDescr.Text = "Beschreibung:";
			// 
			// lblHdrTag
			// 
			this.lblHdrTag.AutoSize = true;
			this.lblHdrTag.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHdrTag.Location = new System.Drawing.Point(78, 66);
			this.lblHdrTag.Name = "lblHdrTag";
			this.lblHdrTag.Size = new System.Drawing.Size(102, 16);
			this.lblHdrTag.TabIndex = 5;
			this.lblHdrTag.Text = "XXXXXXXXXXXXX";
			// 
			// infoTyp
			// 
			this.infoTyp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.infoTyp.BackColor = System.Drawing.Color.White;
			this.infoTyp.Location = new System.Drawing.Point(225, 30);
			this.infoTyp.Name = "infoTyp";
			this.infoTyp.Size = new System.Drawing.Size(375, 16);
			this.infoTyp.TabIndex = 8;
			this.infoTyp.Text = "Device Name";
			this.infoTyp.UseMnemonic = false;
			// 
			// infoDescr
			// 
			this.infoDescr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.infoDescr.BackColor = System.Drawing.Color.White;
			this.infoDescr.Location = new System.Drawing.Point(225, 48);
			this.infoDescr.Name = "infoDescr";
			this.infoDescr.Size = new System.Drawing.Size(375, 16);
			this.infoDescr.TabIndex = 9;
			this.infoDescr.Text = "Radar-Sensor zur kontinuierlichen Füllstandmessung";
			this.infoDescr.UseMnemonic = false;
			// 
			// infoTag
			// 
			this.infoTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.infoTag.BackColor = System.Drawing.Color.White;
			this.infoTag.Location = new System.Drawing.Point(225, 66);
			this.infoTag.Name = "infoTag";
			this.infoTag.Size = new System.Drawing.Size(216, 16);
			this.infoTag.TabIndex = 10;
			this.infoTag.Text = "LT 1023";
			this.infoTag.UseMnemonic = false;
			// 
			// infoApp
			// 
			this.infoApp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.infoApp.BackColor = System.Drawing.Color.White;
			this.infoApp.Location = new System.Drawing.Point(426, 66);
			this.infoApp.Name = "infoApp";
			this.infoApp.Size = new System.Drawing.Size(170, 16);
			this.infoApp.TabIndex = 11;
			// 
			// pictureSil
			// 
			this.pictureSil.BackColor = System.Drawing.Color.Transparent;
			this.pictureSil.Image = ((System.Drawing.Image)(resources.GetObject("pictureSil.Image")));
			this.pictureSil.Location = new System.Drawing.Point(42, 72);
			this.pictureSil.Name = "pictureSil";
			this.pictureSil.Size = new System.Drawing.Size(27, 16);
			this.pictureSil.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureSil.TabIndex = 12;
			this.pictureSil.TabStop = false;
			this.pictureSil.Visible = false;
			// 
			// pictureWhg
			// 
			this.pictureWhg.BackColor = System.Drawing.Color.Transparent;
			this.pictureWhg.Image = ((System.Drawing.Image)(resources.GetObject("pictureWhg.Image")));
			this.pictureWhg.Location = new System.Drawing.Point(5, 72);
			this.pictureWhg.Name = "pictureWhg";
			this.pictureWhg.Size = new System.Drawing.Size(27, 16);
			this.pictureWhg.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureWhg.TabIndex = 13;
			this.pictureWhg.TabStop = false;
			this.pictureWhg.Visible = false;
			// 
			// infoDemo
			// 
			this.infoDemo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.infoDemo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.infoDemo.Location = new System.Drawing.Point(606, 60);
			this.infoDemo.Name = "infoDemo";
			this.infoDemo.Size = new System.Drawing.Size(108, 30);
			this.infoDemo.TabIndex = 14;
			this.infoDemo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// sgHeader
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.pictureVendor);
			this.Controls.Add(this.pictureWhg);
			this.Controls.Add(this.pictureSil);
			this.Controls.Add(this.infoApp);
			this.Controls.Add(this.infoTag);
			this.Controls.Add(this.infoDescr);
			this.Controls.Add(this.infoTyp);
			this.Controls.Add(this.lblHdrDev);
			this.Controls.Add(this.lblHdrDescr);
			this.Controls.Add(this.lblHdrTag);
			this.Controls.Add(this.pictureDevice);
			this.Controls.Add(this.infoDemo);
			this.Name = "sgHeader";
			this.Size = new System.Drawing.Size(728, 96);
			this.Resize += new System.EventHandler(this.sgHeader_Resize);
			this.ResumeLayout(false);

		}
		#endregion


		public void Initialize(TextProvider dictionary, DtmContext context, InstanceVariables devData)
		{
			this.context = context;

			// The tag caption depends on platform and function namespace first; the device type's
			// measuring type decides it only when neither condition holds.
			if (context.Plattform == "P3" || context.FunctionNameSpace == "Dis")
			{
				lblHdrTag.Text = dictionary.Text("alex_sId_235") + ":";
			}
			else
			{
				ZalvarenSubDeviceId sd = new ZalvarenSubDeviceId( context.DeviceTypeId );
				switch ( sd.MeasType )
				{
					case ZalvarenSubDeviceId.MeasuringTypes.puls:
					case ZalvarenSubDeviceId.MeasuringTypes.son:
					case ZalvarenSubDeviceId.MeasuringTypes.barRel:
					case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
					case ZalvarenSubDeviceId.MeasuringTypes.flex:
					case ZalvarenSubDeviceId.MeasuringTypes.cap:
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
						lblHdrTag.Text = dictionary.Text("2902") + ":"; //S_Tag_Nr
						break;
					case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
						lblHdrTag.Text = dictionary.Text("alex_sId_235") + ":"; // 	Sensorseriennummer
						break;
					default:
						lblHdrTag.Text = dictionary.Text("6052") + ":"; //C_Tag_Nr
						break;
				}
			}

			lblHdrDescr.Text = dictionary.Text("1570") + ":"; // Beschreibung
			lblHdrDev.Text = dictionary.Text("28") + ":"; // Gerät

			SetDevicePicture( Path.Combine(context.DtmPath, @"bitmaps\device\" + devData.GetVariable("DeviceBmp").ValueStr) );
			SetVendorPicture( Path.Combine(context.DtmPath, @"bitmaps\" + context.DtmVendor.Bitmap) );
			SetSilPicture( Path.Combine(context.DtmPath, @"bitmaps\misc\SilSmall.png") );
			SetWhgPicture( Path.Combine( context.DtmPath, @"bitmaps\misc\WhgSmall.png" ) );
			
			// A missing approval variable is treated like value 0, so the badge stays hidden
			// instead of dereferencing null.
			if(devData.GetVariable("ApprovalSil") != null)
				SetSilPictureVisible( devData.GetVariable("ApprovalSil").ValueInt );
			else
				SetSilPictureVisible( 0 );

			if(devData.GetVariable("ApprovalWhg") != null)
				SetWhgPictureVisible( devData.GetVariable("ApprovalWhg").ValueInt );
			else
				SetWhgPictureVisible( 0 );
			
			// With the identification area switched off in the start options, the whole header is
			// hidden, although captions and pictures are still set up.
			if(context.SpecificFunctionContext.StartOptions.IdentificationArea == false)
				this.Visible = false;
		}


		public void CleanupPictures()
		{
			// Device and vendor images are disposed only as a pair; if either image is already
			// null, neither is touched. Each image is set to null after Dispose so the PictureBox
			// never paints a disposed image, and exceptions during disposal are swallowed.
			if (pictureDevice != null && pictureVendor != null)
			{
				if (pictureDevice.Image != null && pictureVendor.Image != null)
				{
					try 
					{
						pictureDevice.Image.Dispose();
						pictureVendor.Image.Dispose();
						pictureDevice.Image = null;
						pictureVendor.Image = null;
					} 
					catch {}
				}
			}

			if(pictureSil != null)
			{
				if (pictureSil.Image != null)
				{
					try 
					{
						pictureSil.Image.Dispose();
						pictureSil.Image = null;
					} 
					catch {}
				}
			}

			if(pictureWhg != null)
			{
				if (pictureWhg.Image != null)
				{
					try 
					{
						pictureWhg.Image.Dispose();
						pictureWhg.Image = null;
					} 
					catch {}
				}
			}

		}


		public string InfoRow1
		{
			get
			{
				return infoTyp.Text;
			}
			set
			{
				infoTyp.Text = value;
			}
		}


		public string InfoRow2
		{
			get
			{
				return infoDescr.Text;
			}
			set
			{
				infoDescr.Text = value;
			}
		}


		public string InfoRow3
		{
			get
			{
				return infoTag.Text;
			}
			set
			{
				infoTag.Text = value;
			}
		}


		/// <summary>
		/// Text of the field beside the tag value; whether it is empty decides how SgHeaderResize
		/// splits the third row.
		/// </summary>
		public string InfoRow3_1
		{
			get
			{
				return infoApp.Text;
			}
			set
			{
				infoApp.Text = value;
			}
		}


		public string InfoDemo
		{
			get
			{
				return infoDemo.Text;
			}
			set
			{
				infoDemo.Text = value;
			}
		}


		/// <summary>
		/// Expects Initialize to have set context first.
		/// </summary>
		public void SetDevicePicture(string pictFile)
		{
			// LOAD PICTURE FILE FROM THE DTM DIRECTORY STRUCTURE
			//
			pictureDevice.Image = PictureGenerator.LoadPictureFile(context.DtmPath, pictFile);
		}


		public void SetSilPicture(string pictFile)
		{
			//	LOAD PICTURE FILE FROM THE DTM DIRECTORY STRUCTURE
			//
			pictureSil.Image = PictureGenerator.LoadPictureFile(context.DtmPath, pictFile);
		}


		public void SetWhgPicture(string pictFile)
		{
			//	LOAD PICTURE FILE FROM THE DTM DIRECTORY STRUCTURE
			//
			pictureWhg.Image = PictureGenerator.LoadPictureFile(context.DtmPath, pictFile);
		}


		public void SetVendorPicture(string pictFile)
		{
			// LOAD PICTURE FILE FROM THE DTM DIRECTORY STRUCTURE
			//
			pictureVendor.Image = PictureGenerator.LoadPictureFile(context.DtmPath, pictFile);
		}


		/// <summary>
		/// Any nonzero value shows the badge, not only 1.
		/// </summary>
		public void SetSilPictureVisible(int silDevice)
		{
			if(silDevice != 0)
				pictureSil.Visible = true;
			else
				pictureSil.Visible = false;
		}


		public void SetWhgPictureVisible(int whgDevice)
		{
			if(whgDevice != 0)
				pictureWhg.Visible = true;
			else
				pictureWhg.Visible = false;
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			Graphics g = e.Graphics;

			// 'Grauverlauf'
   			double Zaehler = 200;
			// Gray starts at 200 and rises by 1.75 per pixel row, so row k gets 200 + 1.75k
			// truncated; after row 31 (254.25 drawn as 254) the value reaches 256 and the loop
			// returns, leaving rows 32 and below on the white background.
			for (int ypos = 0; ypos < 100; ypos++)  
			{
				Pen p_pen = new Pen(Color.FromArgb((int)Zaehler, (int)Zaehler, (int)Zaehler));
				g.DrawLine(p_pen, 0, ypos, e.ClipRectangle.Right, ypos);
				Zaehler = Zaehler + 1.75;			
				if (Zaehler > 255)
					return;
			}
		}


		private void sgHeader_Resize(object sender, System.EventArgs e)
		{
			SgHeaderResize();
		}


		/// <summary>
		/// Public so callers can re-fit the layout after changing InfoRow3_1, since the split below
		/// depends on that text and is otherwise recomputed only on resize.
		/// </summary>
		public void SgHeaderResize()
		{
			// Picture
			pictureVendor.Left = this.Width - pictureVendor.Width - 16;

			// Device Name
			infoTyp.Width = pictureVendor.Left-infoTyp.Left;

			// Beschreibung
			infoDescr.Width = pictureVendor.Left-infoDescr.Left;
			
			// S-Tag
			int tagWidth = pictureVendor.Left-infoTag.Left;
			// Example with width 728 and a 107-wide logo: the logo's left edge is 605 and tagWidth
			// is 605 - 225 = 380. Empty extra text gives the tag field 342 and the extra field 38;
			// otherwise 114 and 266.
			if(infoApp.Text == "")
			{
				infoTag.Width = (int)(tagWidth * 0.90);
				infoApp.Width = (int)(tagWidth * 0.10);
			}
			else
			{
				infoTag.Width = (int)(tagWidth * 0.30);
				infoApp.Width = (int)(tagWidth * 0.70);
			}

			// Keeps the extra field directly after the tag field; at 342 wide it starts at 225 +
			// 342 = 567.
			infoApp.Left = infoTag.Left + infoTag.Width;
			
			// DEMO
			infoDemo.Left = this.Width - infoDemo.Width - 16;
		}
	}
}
