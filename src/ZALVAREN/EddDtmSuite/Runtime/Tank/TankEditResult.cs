/*
 * Shows the last wizard page: the tank's usable volume and a table of its linearization points,
 * with a combo box that picks the volume unit. AddInitialization recalculates the tank, fills the
 * unit list and selects the first entry; every unit change runs showResults again, which rebuilds
 * the label and all table rows in the chosen unit. The helper class unit turns the tank's length
 * unit into a factor for the chosen volume unit and chooses a number format from the size of the
 * converted volume. The VolumnUnit, VolumnFactor and VolumnFormat properties give the current
 * choice to callers, with fixed fallbacks if reading it throws.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	/// <summary>
	/// Zusammenfassung für TankEditResult.
	/// </summary>
	public class TankEditResult : TankEditBase
	{
		private System.Windows.Forms.ComboBox lstUnit;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblVol;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ListView resultView;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TankEditResult()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}


		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Komponenten-Designer generierter Code
		private void InitializeComponent()
		{
            this.lstUnit = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblVol = new System.Windows.Forms.Label();
            this.resultView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lstUnit
            // 
            this.lstUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstUnit.Location = new System.Drawing.Point(150, 42);
            this.lstUnit.Name = "lstUnit";
            this.lstUnit.Size = new System.Drawing.Size(66, 21);
            this.lstUnit.TabIndex = 1;
            this.lstUnit.SelectedIndexChanged += new System.EventHandler(this.lstUnit_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(142, 16);
            this.label2.TabIndex = 3;
            this.label2.Text = "Nutzvolumen (0% ... 100%)";
            // 
            // lblVol
            // 
            this.lblVol.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblVol.Location = new System.Drawing.Point(18, 42);
            this.lblVol.Name = "lblVol";
            this.lblVol.Size = new System.Drawing.Size(126, 18);
            this.lblVol.TabIndex = 4;
            this.lblVol.Text = "label3";
            this.lblVol.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // resultView
            // 
            this.resultView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.resultView.BackColor = System.Drawing.SystemColors.Control;
            this.resultView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this.resultView.Location = new System.Drawing.Point(240, 12);
            this.resultView.Name = "resultView";
            this.resultView.Size = new System.Drawing.Size(270, 186);
            this.resultView.TabIndex = 7;
            this.resultView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Nr.";
            this.columnHeader1.Width = 30;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "%";
            this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "lin%";
            this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "V []";
            this.columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader4.Width = 90;
            // 
            // TankEditResult
            // 
            this.Controls.Add(this.resultView);
            this.Controls.Add(this.lblVol);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lstUnit);
            this.Name = "TankEditResult";
            this.Size = new System.Drawing.Size(546, 204);
            this.ResumeLayout(false);

        }
		#endregion

		protected override void AddInitialization()
		{
			// label belongs to the base page; the texts come from the dictionary by key.
			label = dictionary.Text("userA_sId_77");
			lblVol.Height=lstUnit.Height;
			label2.Text=dictionary.Text("userA_sId_84");
			// Must run before showResults, which reads Np, Xp, Yp, Vol_0 and Vol_100 from the
			// tank.
			tank.Calculate();
			// Cubic metres is always the first entry, so index 0 below is valid even when only SI
			// units are allowed.
			lstUnit.Items.Add("m³");
            if (!OnlySIUnitsAllowed)
            {
                lstUnit.Items.Add("l");
                lstUnit.Items.Add("hl");
                lstUnit.Items.Add("ft³");
                lstUnit.Items.Add("in³");
                lstUnit.Items.Add("gal");
                lstUnit.Items.Add("yd³");
                lstUnit.Items.Add("barrel");
            }
			// Setting the index raises SelectedIndexChanged, which already runs showResults; the
			// call after it builds the view once more.
			lstUnit.SelectedIndex=0;
			showResults();
		}

		public override Bitmap GetBitmap()
		{
			// Plots the linearization curve, Xp against Yp, on a light grey background.
			return LintabGraph.GetBitmap(tank.Xp, tank.Yp, this.Width,this.Height, Color.FromArgb(250,250,250));
		}

		public override Bitmap GetBitmap(int width, int height)
		{
			return LintabGraph.GetBitmap(tank.Xp,tank.Yp,width,height,Color.FromArgb(250,250,250));
		}

		/// <summary>
		/// Rebuilds the volume label and the whole list from scratch, so it can be called again on
		/// any unit change.
		/// </summary>
		private void showResults()
		{
			// Example: tank in "cm" and unit "l" gives 100^-3 * 1000 = 0.001.
			double fakt=unit.VolumeFakt(tank.Unit, (string)lstUnit.SelectedItem);
			// One format, from the converted full volume, is used for the label and all rows, so
			// they share the same decimals.
			string format=unit.format(tank.Vol_100, tank.Unit,(string)lstUnit.SelectedItem);
			lblVol.Text=string.Format("{0:"+format+"}",tank.Vol_100*fakt);

			resultView.Columns[0].Width=30;
			resultView.Columns[1].Width=60;
			resultView.Columns[2].Width=60;
			resultView.Columns[3].Width=90;
			resultView.Columns[0].Text="Nr.";
			resultView.Columns[1].Text="%";
			resultView.Columns[2].Text="lin %";
			resultView.Columns[3].Text="Vol. ["+lstUnit.SelectedItem.ToString()+"]";
			// Clears old rows before refilling, so repeated calls leave no duplicates.
			resultView.Items.Clear();
			
			for (int i=0; i<tank.Np;i++)
			{
				ListViewItem item=new ListViewItem((i+1).ToString());
				item.Text=(i+1).ToString();
				resultView.Items.Add(item);
				item.SubItems.Add(string.Format("{0:0.000}",tank.Xp[i]));
				item.SubItems.Add(string.Format("{0:0.000}",tank.Yp[i]));
				// Row volume is Vol_100 scaled by Yp as a percentage plus Vol_0; with Vol_100 10,
				// Yp 50 and Vol_0 0.5 that is 5.5 before unit conversion.
				item.SubItems.Add(string.Format("{0:"+format+"}",(tank.Vol_100*tank.Yp[i]/100.0+tank.Vol_0)*fakt));
			}
		}

		private void lstUnit_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			showResults();
		}

		/// <summary>
		/// Returns "" if reading the selected unit throws.
		/// </summary>
		public string VolumnUnit 
		{
			get 
			{
				try
				{
					return (string)lstUnit.SelectedItem;
				}
				catch
				{
					return "";
				}
			}
		}
		
		/// <summary>
		/// Falls back to a factor of 1.0 if the conversion throws.
		/// </summary>
		public double VolumnFactor 
		{ 
			get 
			{
				try
				{
					return unit.VolumeFakt(tank.Unit, (string)lstUnit.SelectedItem);
				}
				catch
				{
					return 1.0;
				}
			}
		}

		/// <summary>
		/// Falls back to the integer format "0" if building the format throws.
		/// </summary>
		public string VolumnFormat 
		{
			get 
			{
				try
				{
					return unit.format(tank.Vol_100, tank.Unit,(string)lstUnit.SelectedItem);
				}
				catch
				{
					return "0";
				}
			}
		}
	}

    class unit
    {
        /// <summary>
        /// Multiplies a factor that turns the cube of the length unit into m³ with one that turns
        /// m³ into the volume unit; either unit unmatched leaves its factor at 1.0. Example: "mm"
        /// with "l" gives 1000^-3 * 1000 = 1e-6.
        /// </summary>
        public static double VolumeFakt(string lenghtUnit, string volUnit)
        {
            double lenFakt = 1.0;

            // The cube of the number of length units per metre, inverted; "cm" gives 1e-6.
            switch (lenghtUnit)
            {
                case "m":
                    lenFakt = 1.0;
                    break;
                case "cm":
                    lenFakt = Math.Pow(100.0, -3.0);
                    break;
                case "mm":
                    lenFakt = Math.Pow(1000.0, -3.0);
                    break;
                case "ft":
                    lenFakt = Math.Pow(3.28084, -3.0);
                    break;
                case "in":
                    lenFakt = Math.Pow(39.37008, -3.0);
                    break;
                case "yd":
                    lenFakt = Math.Pow(1.09361, -3.0);
                    break;
                default:
                    break;
            }

            double volFakt = 1.0;


            switch (volUnit)
            {
                case "m³":
                    volFakt = 1.0;
                    break;
                case "l":
                    volFakt = Math.Pow(10.0, 3.0);
                    break;
                case "hl":
                    volFakt = 10.0;
                    break;
                case "ft³":
                    volFakt = Math.Pow(3.28084, 3.0);
                    break;
                case "in³":
                    volFakt = Math.Pow(39.37008, 3.0);
                    break;
                case "gal":
                    volFakt = 264.173;
                    break;
                case "yd³":
                    volFakt = Math.Pow(1.09361, 3.0);
                    break;
                case "barrel":
                    volFakt = 6.28982;
                    break;
                default:
                    break;
            }

            // Example: "m" with "hl" gives 1.0 * 10 = 10.
            return lenFakt * volFakt;
        }

        public static string format(double volume, string lenghtUnit, string volUnit)
        {
            double vol = VolumeFakt(lenghtUnit,volUnit) * volume;
            string format;
            // Comparisons are strict, so a volume of exactly 1000 gets "0.0" and exactly 1.0 gets
            // "0.0000"; zero or negative volumes get five decimals.
            if (vol > 1000.0) format = "0";
            else
                if (vol > 100.0) format = "0.0";
                else
                    if (vol > 10.0) format = "0.00";
                    else
                        if (vol > 1.00) format = "0.000";
                        else
                            if (vol > 0.1) format = "0.0000";
                            else format = "0.00000";
            
            return format;
            
        }
    }
}
