/*
 * First page of the P3 device trend assistant. It lets the user choose which measured values the
 * trend records. initPage builds one checkbox for each entry in the trend recorded-values
 * selection list and tags each box with the entry's NumValue bit. It ticks the boxes whose bits
 * are set in the current variable value, or the first box if none match. ValidatePage ORs the tags
 * of the ticked boxes back into that variable. initPage must run before ValidatePage, because the
 * checkbox array is created there.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Zusammenfassung für DeviceTrendP3Page1.
	/// </summary>
	public class DeviceTrendP3Page1 : AssistentPageBase
	{
		private sgCheckbox[] cbMwSelect;
		private System.Windows.Forms.PictureBox pictureArea;

        internal static int marginLeft = 30;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DeviceTrendP3Page1()
		{
			InitializeComponent();
			
			// Only the height is raised here. initPage later replaces the whole minimum size once
			// the number of checkboxes is known.
			minimumSize.Height = 580;
		}

		/// <summary> 
		/// Nicht mehr verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.panelPicture.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			// 
			// panelEdit
			// 
			this.panelEdit.Name = "panelEdit";
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// pictureArea
			// 
			this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureArea.Location = new System.Drawing.Point(12, 30);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(570, 174);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 0;
			this.pictureArea.TabStop = false;
			// 
			// DeviceTrendP3Page1
			// 
			this.Name = "DeviceTrendP3Page1";
			this.panelPicture.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        public override bool ValidatePage()
        {
            P3Functions func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            int bits = 0;

            for (int i = 0; i < cbMwSelect.Length; i++)
            {
                // Tag holds the entry's NumValue, so it is cast back to int. Example: with tags 1,
                // 2 and 4, ticking the first and third box gives bits 5.
                if (cbMwSelect[i].CurrentValue)
                    bits |= (int)cbMwSelect[i].Tag;
            }

            // The combined mask is written even when it is 0.
            arg.Variables.GetVariable(func.GetParNameTrendRecordedValues()).ValueInt = bits;

            // The page is accepted only if at least one value is selected.
            return (bits > 0);

        }


      
		protected override bool initPage()
		{
            labelHeader.Text = arg.Dictionary.Text("6378");
			panelHeader.Visible = true;

            P3Functions func = ((P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace));
			pictureArea.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, "Pages\\PgXX_TrendUnit.png");

            SelectionList list = func.TrendRecordedValuesList(arg);
            int val = arg.Variables.GetVariable(func.GetParNameTrendRecordedValues()).ValueInt;
			// The counter starts at -1 so the first item gets index 0 at the top of the loop.
			int i = -1;
            bool setDefault = false;

            cbMwSelect  = new sgCheckbox[list.Items.Count];
			foreach (SelctionListItem item in list.Items)
			{
                i++;
                sgCheckbox cb = new sgCheckbox();
                // Boxes are stacked 20 pixels apart, starting at y 18: 18, 38, 58, and so on.
                cb.Location = new Point(marginLeft, 18 + i * 20);
                cb.Name = "cbMwSelect" + i.ToString();
                cb.Width = 600;
                cb.TabIndex = i;
                cb.Label = item.Label;
                cb.Tag = item.NumValue;
                cbMwSelect[i] = cb;

                panelEdit.Controls.Add(cb);

                // Example: a stored value of 6 with items 1, 2 and 4 ticks the second and third
                // box.
                if ((list.Items[i].NumValue & val) != 0)
                {
                    cbMwSelect[i].CurrentValue = true;
                    setDefault = true;
                }
			}
            // After this increment, i equals the number of checkboxes. It is used for the height
            // below.
            i++;

            if (!setDefault)
                cbMwSelect[0].CurrentValue = true;

            // Example: with three checkboxes the height is header plus picture plus 38 plus 60.
            minimumSize = new Size(500, panelHeader.Height + panelPicture.Height + 38 + i * 20);
			return true;
		}
	}
}
