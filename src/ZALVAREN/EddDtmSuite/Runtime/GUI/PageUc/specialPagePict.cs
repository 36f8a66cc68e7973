using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
   /// <summary>
   /// Derived specialPage with header and picture area
   /// </summary>
   public partial class specialPagePict : SpecialPage
  {
      //---------------------------------------------------
      // controls and windows elements
      //---------------------------------------------------

      protected System.Windows.Forms.Panel panelParameter;     //!< Panel for parameter section
      protected System.Windows.Forms.Panel pnlHd;              //!< Parent panel for header
      protected System.Windows.Forms.Label lblHdInfo;          //!< address or other info in header
      protected System.Windows.Forms.Label lblHd;              //!< page title-header
      protected System.Windows.Forms.Panel panelPict;          //!< Panel for the Picture/Graphic

      protected System.Windows.Forms.PictureBox pictureHeader; //!< Picture box in right upper corner of page 

      //----------------------------------
      // private or other variables
      //----------------------------------

      // --- picture Generator
      protected EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen; //!< right upper picture generator (PictureArea)

      //--- Picture
      protected bool showPictureArea;

      private System.ComponentModel.IContainer components = null;
      
      /// <summary>
      /// CTOR initialises the object
      /// </summary>
      public specialPagePict()
      {
         InitializeComponent();
         // The picture area is shown by default; setting ShowPictureArea re-initialises the
         // picture.
         showPictureArea = true;
      }

      /// <summary>
      /// Release Resources
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
               components.Dispose();
         }
         base.Dispose(disposing);
      }


      /// <summary>
      /// Generated designer code is contained in this method
      /// </summary>
      private void InitializeComponent()
      {
         this.panelParameter = new System.Windows.Forms.Panel();
         this.pnlHd = new System.Windows.Forms.Panel();
         this.lblHdInfo = new System.Windows.Forms.Label();
         this.lblHd = new System.Windows.Forms.Label();
         this.panelPict = new System.Windows.Forms.Panel();
         this.pictureHeader = new System.Windows.Forms.PictureBox();
         this.pnlHd.SuspendLayout();
         this.panelPict.SuspendLayout();
         this.SuspendLayout();
         // 
         // panelParameter
         // 
         this.panelParameter.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelParameter.Location = new System.Drawing.Point(0, 224);
         this.panelParameter.Name = "panelParameter";
         this.panelParameter.Size = new System.Drawing.Size(512, 160);
         this.panelParameter.TabIndex = 2;
         // 
         // pnlHd
         // 
         this.pnlHd.BackColor = System.Drawing.Color.White;
         this.pnlHd.Controls.Add(this.lblHdInfo);
         this.pnlHd.Controls.Add(this.lblHd);
         this.pnlHd.Dock = System.Windows.Forms.DockStyle.Top;
         this.pnlHd.Location = new System.Drawing.Point(0, 0);
         this.pnlHd.Name = "pnlHd";
         this.pnlHd.Size = new System.Drawing.Size(512, 24);
         this.pnlHd.TabIndex = 3;
         // 
         // lblHdInfo
         // 
         this.lblHdInfo.AutoSize = true;
         this.lblHdInfo.Location = new System.Drawing.Point(210, 6);
         this.lblHdInfo.Name = "lblHdInfo";
         this.lblHdInfo.Size = new System.Drawing.Size(68, 16);
         this.lblHdInfo.TabIndex = 3;
         this.lblHdInfo.Text = "(..................)";
         this.lblHdInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // lblHd
         // 
         this.lblHd.AutoSize = true;
         this.lblHd.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblHd.Location = new System.Drawing.Point(6, 5);
         this.lblHd.Name = "lblHd";
         this.lblHd.Size = new System.Drawing.Size(70, 18);
         this.lblHd.TabIndex = 2;
         this.lblHd.Text = "Überschrift";
         // 
         // panelPict
         // 
         this.panelPict.Controls.Add(this.pictureHeader);
         this.panelPict.Dock = System.Windows.Forms.DockStyle.Top;
         this.panelPict.Location = new System.Drawing.Point(0, 24);
         this.panelPict.Name = "panelPict";
         this.panelPict.Size = new System.Drawing.Size(512, 200);
         this.panelPict.TabIndex = 4;
         // 
         // pictureHeader
         // 
         this.pictureHeader.BackColor = System.Drawing.Color.White;
         this.pictureHeader.Dock = System.Windows.Forms.DockStyle.Fill;
         this.pictureHeader.Location = new System.Drawing.Point(0, 0);
         this.pictureHeader.Name = "pictureHeader";
         this.pictureHeader.Size = new System.Drawing.Size(512, 200);
         this.pictureHeader.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
         this.pictureHeader.TabIndex = 1;
         this.pictureHeader.TabStop = false;
         // 
         // specialPagePict
         // 
         this.Controls.Add(this.panelParameter);
         this.Controls.Add(this.panelPict);
         this.Controls.Add(this.pnlHd);
         this.Name = "specialPagePict";
         this.Size = new System.Drawing.Size(512, 384);
         this.pnlHd.ResumeLayout(false);
         this.panelPict.ResumeLayout(false);
         this.ResumeLayout(false);

      }

      /// <summary>
      /// description is splitted into a header info and a description info
      /// header and a info or address is set on the top line
      /// </summary>
      /// <param name="header">heading string information</param>
      /// <param name="info">Info or address value, they will be given in braces</param>
      protected void SetHeader(string header, string info)
      {
         lblHd.Text = header;
         // A non-empty info is trimmed and put in parentheses, e.g. " 12 " becomes "(12)"; an
         // empty info leaves the label empty.
         if (info != "")
            info = "(" + info.Trim() + ")";
         lblHdInfo.Text = info;
      }

      /// <summary>
      /// local method to call set minimal height after evaluating current height of static windows elements
      /// min height plus SpecialPage-Minimal-Size height
      /// </summary>
      ///
      /// <param name="h">height of edit area</param>
      protected void setMinimalEditAreaHeight(int h)
      {
         Size minsize = MinimalSize;
         // Only the height is replaced: edit area plus header and picture panels, e.g. h = 100
         // with designer sizes 24 and 200 gives 324; the width is kept.
         minsize.Height = h + pnlHd.Height + panelPict.Height;
         MinimalSize = minsize;
      }

      /// <summary>
      /// Handle changed parameter
      /// </summary>
      public override void OnParameterChanged()
      {
         // The header picture may show parameter values, so every parameter change redraws it.
         showPicture();
      }

      /// <summary>
      /// Callback function on language changed
      /// </summary>
      /// <param name="dictionary"></param>
      public override void OnLanguageChanged(EddDtmSuite.Runtime.Text.TextProvider dictionary)
      {
         base.OnLanguageChanged(dictionary);

         // The base updates dictionary and help first, so the picture is rebuilt with the new
         // language text.
         initPicture(pg);
      }

      /// <summary>
      /// Call back function when device is connected/disconnected
      /// </summary>
      public override void OnOnlineStateChanged()
      {
         initPicture(pg);
      }

      /// <summary>
      /// Settings needs to be reloaded 
      /// </summary>
      protected override void onViewSettingsChanged()
      {
         initPicture(pg);
      }

      /// <summary>
      /// This function will reinit (show) the picture.
      /// Usually used for variables displayed in header area of page
      /// </summary>
      protected void showPicture()
      {
         showPicture("");
      }

      /// <summary>
      /// This function will reinit (show) the picture.
      /// </summary>
      /// <param name="selectedIndex">Index of selected item</param>
      protected void showPicture(int selectedIndex)
      {
         // The index is passed to the picture generator as its decimal string, e.g. 3 becomes "3".
         showPicture(selectedIndex.ToString());
      }
      
      /// <summary>
      /// This function will reinit (show) the picture.
      /// </summary>
      /// <param name="selectedItem">Name of selectedItem</param>
      protected void showPicture(string selectedItem)
      {
         // In optimized release mode the old bitmap is disposed before a new one is assigned,
         // instead of waiting for finalisation.
         if (context.SpecificFunctionContext.StartOptions.OptimizedRelease)
         {
            if (pictureHeader.Image != null)
            {
               int oldGeneration = 0;

               pictureHeader.Image.Dispose();
               if (context.SpecificFunctionContext.StartOptions.GarbageCollectorOnRelease)
               {
                  // The generation is read while the image is still referenced, so the following
                  // collection targets the generation the old bitmap lives in.
                  oldGeneration = GC.GetGeneration(pictureHeader.Image);
               }

               pictureHeader.Image = null;

               if (context.SpecificFunctionContext.StartOptions.GarbageCollectorOnRelease)
               {
                  GC.Collect(oldGeneration);
               }
            }
         }

         // Without a picture generator the box keeps its current image, which may be null after
         // the release step above.
         if (pictGen != null)
         {
            pictureHeader.Image = pictGen.GetPicture(selectedItem);
         }

         // Forces an immediate repaint so the freshly assigned image replaces the disposed one on
         // screen.
         if (context.SpecificFunctionContext.StartOptions.OptimizedRelease) pictureHeader.Refresh();
      }

      /// <summary>
      /// Each change immediately re-initialises the picture for the current page.
      /// </summary>
      /// <summary>
      /// Sets up the picture area of the page: the page's picture generator, or else its fixed
      /// picture (PictureId, a path under Bitmaps), and shows the picture.
      /// </summary>
      protected void initPicture(EddDtmSuite.Runtime.DeviceDescription.Page page)
      {
         panelPict.Visible = showPictureArea;
         pictGen = null;
         if (page == null || !showPictureArea) return;

         pictGen = page.PictureGenerator != "" ? EddDtmSuite.Runtime.GUI.Util.PictureGenerator.GetPictureGenerator(page.PictureGenerator) : new EddDtmSuite.Runtime.GUI.Util.PictureGenerator();
         pictGen.Initialize(context.DtmPath + "\\Bitmaps\\", viewSettings, devData, blockNo, dictionary, context);
         pictGen.AssistantMode = assistantMode;
         if (page.PictureId != "") pictGen.PictureName = page.PictureId;
         showPicture();
      }

      public override bool ShowPictureArea { set { showPictureArea = value; initPicture(pg); } }

      public override void Release()
      {
         // Base release runs first; context is not cleared there, so the start options below can
         // still be read.
         base.Release();

         if (context.SpecificFunctionContext.StartOptions.OptimizedRelease)
         {
            if (pictureHeader.Image != null)
            {
               var bm = pictureHeader.Image as Bitmap;
               bm.Dispose();
               // The generation is read before the image reference is dropped so the collection
               // can target it.
               int oldGeneration = GC.GetGeneration(pictureHeader.Image);
               pictureHeader.Image = null;

               if (context.SpecificFunctionContext.StartOptions.GarbageCollectorOnRelease)
               {
                  GC.Collect(oldGeneration);
               }
            }
         }
      }
   }
}
