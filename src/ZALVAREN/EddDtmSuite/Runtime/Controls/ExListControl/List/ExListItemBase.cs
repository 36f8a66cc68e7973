/*
 * Draws one row of an expandable list as a user control with a right-anchored picture box for its
 * expand icon. Clicks on the row or on the icon both go through OnClick, which raises
 * ShowPageClick. Setting Expanded swaps the row's background between two embedded bitmaps and
 * picks the icon image according to ExpandIconType, so that type should be set before Expanded. ID
 * is only stored for callers.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List
{
	/// <summary>
	/// Summary description for ExListItem.
	/// </summary>
	public class ExListItemBase : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// detail page clicked
        /// </summary>
        public event System.EventHandler ShowPageClick;

		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Fields are assigned directly after InitializeComponent, so no resource is loaded here;
		/// the designer images stay until Expanded is first set.
		/// </summary>
		public ExListItemBase()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            expandIconType = 1;
			id = "";
			showExpandIcon = true;
			expanded = false;
		}

        public string ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public bool ShowExpandIcon
		{
			get
			{
				return showExpandIcon;
			}
			set
			{
				showExpandIcon = value;
				// Keeps the flag and the icon's visibility in step; the constructor sets only the
				// flag, and the picture box starts out visible.
				expandIcon.Visible = value;
			}
		}

        public int ExpandIconType
        {
            get
            {
                return expandIconType;
            }
            set
            {
                // Only stored; the images change at the next Expanded assignment.
                expandIconType = value;
            }
        }

        public int StandardWith
        {
            get
            {
                return standardWith;
            }
            set
            {
                standardWith = value;
                // Aligns the icon's right edge with the given width: with the 16-pixel-wide icon,
                // a value of 360 gives Left 344.
                expandIcon.Left = standardWith - expandIcon.Width; 
            }
        }

		#region Component Designer generated code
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

		//Required by the Designer
		private void InitializeComponent()
		{
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExListItemBase));
      this.expandIcon = new System.Windows.Forms.PictureBox();
      this.SuspendLayout();
      // 
      // expandIcon
      // 
      this.expandIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.expandIcon.BackColor = System.Drawing.Color.Transparent;
      this.expandIcon.Image = ((System.Drawing.Image)(resources.GetObject("expandIcon.Image")));
      this.expandIcon.Location = new System.Drawing.Point(342, 6);
      this.expandIcon.Name = "expandIcon";
      this.expandIcon.Size = new System.Drawing.Size(16, 18);
      this.expandIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.expandIcon.TabIndex = 0;
      this.expandIcon.TabStop = false;
      this.expandIcon.Click += new System.EventHandler(this.expandIcon_Click);
      // 
      // ExListItemBase
      // 
      this.BackColor = System.Drawing.Color.White;
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.Controls.Add(this.expandIcon);
      this.Name = "ExListItemBase";
      this.Size = new System.Drawing.Size(360, 30);
      this.Click += new System.EventHandler(this.ExListItemBase_Click);
      this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// The base method is not called, so Click handlers are not invoked; ShowPageClick is
        /// raised instead, and only when it has a subscriber.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (ShowPageClick != null)
                ShowPageClick(this, e);
        }

        private void expandIcon_Click(object sender, System.EventArgs e)
        {
            OnClick(e);
        }

		private void ExListItemBase_Click(object sender, System.EventArgs e)
		{
			OnClick(e);
		}

		public bool Expanded
		{
			get
			{
				return expanded;
			}
			set
			{
				expanded = value;
                // Type 2 always shows the file image; other types clear the icon when expanded
                // and, when collapsed, set the more image only for type 1, leaving any other
                // type's icon as it was.
                if(expandIconType == 2)
                {
                    if(expanded)
                    {
                        BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.h1.bmp"));
                    }
                    else
                    {
                        BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.h2.bmp"));
                    }

                    expandIcon.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.file.png"));
                }
                else
                {
                    if (expanded)
                    {
                        expandIcon.Image = null;
                        BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.h1.bmp"));
                    }
                    else
                    {
                        BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.h2.bmp"));
                        
                        if (expandIconType == 1)
                        {
                            expandIcon.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.more.gif"));
                        }
                    }
                }
			}
		}
        
        /// <summary>
        /// ExListItem ID
        /// </summary>
		protected string id;
		protected bool expanded;
		private bool showExpandIcon;
		private int standardWith;
		private int expandIconType;
		private PictureBox expandIcon;

	}
}
