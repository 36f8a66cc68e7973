/*
 * Edits the measurements of one tank definition: a TankDefinitionSphere, a TankDefinitionSt, or a
 * TankDefinitionLy. AddInitialization fills labels and values from the tank and hides fields that
 * do not apply, then lays out the height fields and reports validation. Every value or
 * radio-button change runs readControls, which parses the fields back into the tank, raises the
 * change notice, reloads the height field that is not being entered, and validates again. The
 * initialisation flag is shared between these steps so that filling the fields does not write them
 * back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	public class TankEditCenter : TankEditBase
	{
		#region Window controls
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox txtH;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox txtDia;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox txtAl;
	    private System.Windows.Forms.RadioButton rBInputHTotal;
	    private System.Windows.Forms.RadioButton rBInputHZyl;
	    private ZALVAREN.EddDtmSuite.sgControls.sgTextBox txtHTotal;
	    /// <summary>
	    /// True only while AddInitialization assigns field values; readControls returns at once
	    /// while it is set, because those assignments can raise ValueChanged before every field has
	    /// been filled.
	    /// </summary>
	    private bool initialisation = false;
	    private System.ComponentModel.Container components = null;

      public TankEditCenter()
      {
         InitializeComponent();
      }


	     protected override void Dispose(bool disposing)
	     {
	         if (disposing)
	         {
	             if (components != null)
	             {
	                 components.Dispose();
	             }
	         }
	         base.Dispose(disposing);
	     }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtH = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.txtDia = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.txtAl = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.rBInputHTotal = new System.Windows.Forms.RadioButton();
            this.rBInputHZyl = new System.Windows.Forms.RadioButton();
            this.txtHTotal = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.SuspendLayout();
            // 
            // txtH
            // 
            this.txtH.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtH.CurrentUnit = "";
            this.txtH.CurrentValue = null;
            this.txtH.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.txtH.Format = ZALVAREN.EddDtmSuite.sgControls.Format.KeyUnit;
            this.txtH.FormatInfo = 0;
            this.txtH.HelpLink = null;
            this.txtH.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.PagePlus;
            this.txtH.Label = "Länge zylindrischer Teil (L)";
            this.txtH.Location = new System.Drawing.Point(6, 102);
            this.txtH.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.txtH.MeasValueStatusSymbolInfo = "";
            this.txtH.Name = "txtH";
            this.txtH.Readonly = false;
            this.txtH.Size = new System.Drawing.Size(612, 24);
            this.txtH.State = ZALVAREN.EddDtmSuite.sgControls.State.Undefined;
            this.txtH.TabIndex = 0;
            this.txtH.ToolTip = null;
            this.txtH.ToolTipStatus = null;
            this.txtH.ValueBackColor = System.Drawing.SystemColors.Window;
            this.txtH.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.txtH.ValueChanged += new System.EventHandler(this.txtH_ValueChanged);
            // 
            // txtDia
            // 
            this.txtDia.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDia.CurrentUnit = "";
            this.txtDia.CurrentValue = null;
            this.txtDia.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.txtDia.Format = ZALVAREN.EddDtmSuite.sgControls.Format.KeyUnit;
            this.txtDia.FormatInfo = 0;
            this.txtDia.HelpLink = null;
            this.txtDia.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.PagePlus;
            this.txtDia.Label = "Innendurchmesser (D)";
            this.txtDia.Location = new System.Drawing.Point(6, 72);
            this.txtDia.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.txtDia.MeasValueStatusSymbolInfo = "";
            this.txtDia.Name = "txtDia";
            this.txtDia.Readonly = false;
            this.txtDia.Size = new System.Drawing.Size(612, 24);
            this.txtDia.State = ZALVAREN.EddDtmSuite.sgControls.State.Undefined;
            this.txtDia.TabIndex = 1;
            this.txtDia.ToolTip = null;
            this.txtDia.ToolTipStatus = null;
            this.txtDia.ValueBackColor = System.Drawing.SystemColors.Window;
            this.txtDia.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.txtDia.ValueChanged += new System.EventHandler(this.txtDia_ValueChanged);

            // 
            // txtAl
            // 
            this.txtAl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
            this.txtAl.CurrentUnit = "";
            this.txtAl.CurrentValue = null;
            this.txtAl.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.txtAl.Format = ZALVAREN.EddDtmSuite.sgControls.Format.KeyUnit;
            this.txtAl.FormatInfo = 0;
            this.txtAl.HelpLink = null;
            this.txtAl.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.PagePlus;
            this.txtAl.Label = "Neigungswinkel (a)";
            this.txtAl.Location = new System.Drawing.Point(6, 132);
            this.txtAl.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.txtAl.MeasValueStatusSymbolInfo = "";
            this.txtAl.Name = "txtAl";
            this.txtAl.Readonly = false;
            this.txtAl.Size = new System.Drawing.Size(612, 24);
            this.txtAl.State = ZALVAREN.EddDtmSuite.sgControls.State.Undefined;
            this.txtAl.TabIndex = 2;
            this.txtAl.ToolTip = null;
            this.txtAl.ToolTipStatus = null;
            this.txtAl.ValueBackColor = System.Drawing.SystemColors.Window;
            this.txtAl.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.txtAl.ValueChanged += new System.EventHandler(this.txtAl_ValueChanged);
            // 
            // rBInputHTotal
            // 
            this.rBInputHTotal.Checked = true;
            this.rBInputHTotal.Location = new System.Drawing.Point(36, 12);
            this.rBInputHTotal.Name = "rBInputHTotal";
            this.rBInputHTotal.Size = new System.Drawing.Size(378, 18);
	        this.rBInputHTotal.TabIndex = 3;
	        this.rBInputHTotal.TabStop = true;
	        this.rBInputHTotal.Text = "die gesamthöhe (innenmaß) des behälters ist bekannt";
	        this.rBInputHTotal.CheckedChanged += new System.EventHandler(this.rBInputHTotal_CheckedChanged);
            // 
            // rBInputHZyl
            // 
            this.rBInputHZyl.Location = new System.Drawing.Point(36, 36);
            this.rBInputHZyl.Name = "rBInputHZyl";
            this.rBInputHZyl.Size = new System.Drawing.Size(378, 18);
	        this.rBInputHZyl.TabIndex = 4;
	        this.rBInputHZyl.Text = "die höhe des zylindrischen teils des behälters ist bekannt";
	        this.rBInputHZyl.CheckedChanged += new System.EventHandler(this.rBInputHZyl_CheckedChanged);
            // 
            // txtHTotal
            // 
            this.txtHTotal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
            this.txtHTotal.CurrentUnit = "";
            this.txtHTotal.CurrentValue = null;
            this.txtHTotal.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.txtHTotal.Format = ZALVAREN.EddDtmSuite.sgControls.Format.KeyUnit;
            this.txtHTotal.FormatInfo = 0;
            this.txtHTotal.HelpLink = null;
            this.txtHTotal.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.PagePlus;
            this.txtHTotal.Label = "gesamthöhe (innenmaß) (L)";
            this.txtHTotal.Location = new System.Drawing.Point(6, 162);
            this.txtHTotal.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.txtHTotal.MeasValueStatusSymbolInfo = "";
            this.txtHTotal.Name = "txtHTotal";
            this.txtHTotal.Readonly = false;
            this.txtHTotal.Size = new System.Drawing.Size(612, 24);
            this.txtHTotal.State = ZALVAREN.EddDtmSuite.sgControls.State.Undefined;
            this.txtHTotal.TabIndex = 5;
            this.txtHTotal.ToolTip = null;
            this.txtHTotal.ToolTipStatus = null;
            this.txtHTotal.ValueBackColor = System.Drawing.SystemColors.Window;
            this.txtHTotal.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.txtHTotal.ValueChanged += new System.EventHandler(this.txtHTotal_ValueChanged);
            
            this.Controls.Add(this.txtHTotal);
	        this.Controls.Add(this.rBInputHZyl);
	        this.Controls.Add(this.rBInputHTotal);
	        this.Controls.Add(this.txtAl);
            this.Controls.Add(this.txtDia);
            this.Controls.Add(this.txtH);
            this.Resize += new System.EventHandler(this.TankEditCenter_Resize);

	        this.Name = "TankEditCenter";
	        this.ResumeLayout(false);

      }
      #endregion

		#endregion


		#region Implementation of TankEdit
		/// <summary>
		/// Must run after tank and dictionary are set; it reads both, and it ends by laying out the
		/// fields and raising validation.
		/// </summary>
		protected override void AddInitialization()
		{
		    rBInputHTotal.Text = dictionary.Text("Karl_sId_150925_131052");
		    rBInputHZyl.Text = dictionary.Text("Karl_sId_150925_140026");

		    txtDia.Label = dictionary.Text("peter_sId_81") + " (D)";
		    txtH.Label = dictionary.Text("peter_sId_83") + " (L)";
		    txtHTotal.Label = dictionary.Text("Karl_sId_150928_092424") + " (L)";

            txtAl.Label = dictionary.Text("101350000")+" (a)";

		    // Set before any CurrentValue or Checked assignment below, since each can reach
		    // readControls through an event handler.
		    initialisation = true;

		    // A sphere needs only the diameter, so every other field and both radio buttons are
		    // hidden.
		    if (tank is ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionSphere)
		    {
		        label = dictionary.Text("peter_sId_74");
                highlight = "";
                txtDia.CurrentValue = (tank as ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionSphere).InnerDia.ToString();
				txtDia.Tag = "InnerDia";

			    txtH.Visible = false;
			    txtAl.Visible = false;
			    rBInputHTotal.Visible = false;
			    rBInputHZyl.Visible = false;
			    txtHTotal.Visible = false;
		    }
			else
		    {
		        label = dictionary.Text("peter_sId_73");
                highlight = "center";
                // OptionHeight 0 selects total-height input and highlight "all"; any other value
                // selects the cylindrical-part input and highlight "center". Checking rBInputHZyl
                // fires both CheckedChanged handlers, and readControls returns early inside them.
                if (tank is TankDefinitionSt)
		        {
		            if ((tank as TankDefinitionSt).OptionHeight == 0)
		            {
		                rBInputHTotal.Checked = true;
		                highlight = "all";
		            }
		            else
		                rBInputHZyl.Checked = true;

		            txtH.CurrentValue = (tank as TankDefinitionSt).CentralHeight.ToString();
		            txtH.Tag = "CentralHeight";

		            txtDia.CurrentValue = (tank as TankDefinitionSt).InnerDia.ToString();
		            txtDia.Tag = "InnerDia";

		            txtAl.Visible = false;

                    txtHTotal.CurrentValue = (tank as TankDefinitionSt).TotalHeight.ToString();
                    txtHTotal.Tag = "TotalHeight";
                }
		        else
		        {
		            txtH.CurrentValue = (tank as TankDefinitionLy).CentralHeight.ToString();
		            txtH.Tag = "CentralHeight";

		            txtDia.CurrentValue = (tank as TankDefinitionLy).InnerDia.ToString();
		            txtDia.Tag = "InnerDia";

		            txtAl.CurrentValue = (tank as TankDefinitionLy).Angle.ToString();
		            txtAl.Tag = "Angle";

		            rBInputHTotal.Visible = false;
		            rBInputHZyl.Visible = false;
		            txtHTotal.Visible = false;
		        }
                
		    }


            txtDia.CurrentUnit = tank.Unit;
			txtH.CurrentUnit = tank.Unit;
            txtHTotal.CurrentUnit = tank.Unit;
			// The angle is always in degrees, whatever unit the tank uses.
			txtAl.CurrentUnit = "°";

		    initialisation = false;

            updateControls();
		    showErrorStatus();
		}
		

		
		
		/// <summary>
		/// The image follows the tank type and, for TankDefinitionSt, OptionHeight, with
		/// tankCSt.png for any other type. If loading fails, the error is logged to the debugger
		/// and a blank 10x10 bitmap is returned, so callers never receive null.
		/// </summary>
		public override Bitmap GetBitmap()
		{
		    string file = string.Empty;
		    if (tank is TankDefinitionLy)
		    {
		        file = picturePath + "tankCLy.png";
		    }
		    else if (tank is TankDefinitionSphere)
		    {
		        file = picturePath + "spherical.png";
		    }
		    else if (tank is TankDefinitionSt)
		    {
                if ((tank as TankDefinitionSt).OptionHeight == 0)
		            file = picturePath + "tankCSt2.png";
                else 
                    file = picturePath + "tankCSt.png";
		    }
		    else
		    {
                file = picturePath + "tankCSt.png";
		    }

            Bitmap tmp;
            try
            {
                tmp = new Bitmap(file);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Log(0, "err", file + " error" + ex.Message + ex.StackTrace);
                return new Bitmap(10, 10);
            }
            
            return tmp;
		}

		/// <summary>
		/// Uses &amp;= rather than &amp;&amp; so setErrorStatus runs on all four fields, including
		/// hidden ones, and each shows its own status; the result is true only if every call
		/// returns true.
		/// </summary>
		private void showErrorStatus()
		{
			bool validation = true;

			validation &= setErrorStatus(txtDia);
			validation &= setErrorStatus(txtH);
      validation &= setErrorStatus(txtAl);
			validation &= setErrorStatus(txtHTotal);
			
			sendOnValidation(validation);
		}



		private void readControls()
		{
		    // Skips writing while AddInitialization is filling fields.
		    if (initialisation) return;
          
            if (tank as TankDefinitionSphere != null)
            { 
                (tank as TankDefinitionSphere).InnerDia = DtmMethodsBase.DoubleParse(txtDia.CurrentValue);
            }
            else
            {
                // The radio choice is stored as OptionHeight 0 or 1, matching the cases
                // AddInitialization and GetBitmap read back.
                if (tank is TankDefinitionSt)
                {
                    if (rBInputHTotal.Checked)
                    {
                        (tank as TankDefinitionSt).OptionHeight = 0;
                        highlight = "all";
                    }
                    else
                    {
                        (tank as TankDefinitionSt).OptionHeight = 1;
                        highlight = "center";
                    }
                    
                    (tank as TankDefinitionSt).TotalHeight = DtmMethodsBase.DoubleParse(txtHTotal.CurrentValue);
                    (tank as TankDefinitionSt).CentralHeight = DtmMethodsBase.DoubleParse(txtH.CurrentValue);;
                    (tank as TankDefinitionSt).InnerDia = DtmMethodsBase.DoubleParse(txtDia.CurrentValue);
                }
                else
                {
                    (tank as TankDefinitionLy).CentralHeight = DtmMethodsBase.DoubleParse(txtH.CurrentValue);
                    (tank as TankDefinitionLy).InnerDia = DtmMethodsBase.DoubleParse(txtDia.CurrentValue);
                    (tank as TankDefinitionLy).Angle = DtmMethodsBase.DoubleParse(txtAl.CurrentValue);
                }
            }
            // Sent after all values are written, so listeners see a complete tank.
            SendOnChanged();
            
            // Reloads the height the user is not entering from the tank. With total height
            // checked, txtH shows the tank's CentralHeight; otherwise txtHTotal shows its
            // TotalHeight.
            if (tank is TankDefinitionSt)
            {
                if (rBInputHTotal.Checked)
                    txtH.CurrentValue = (tank as TankDefinitionSt).CentralHeight.ToString();
                else
                    txtHTotal.CurrentValue = (tank as TankDefinitionSt).TotalHeight.ToString();
		    }
		    showErrorStatus();
		}

	    /// <summary>
	    /// Shows only the height field that matches OptionHeight; tanks other than TankDefinitionSt
	    /// never show the radio buttons.
	    /// </summary>
	    private void updateControls()
	    {
            if (tank is TankDefinitionSt)
	        {
	            if ((tank as TankDefinitionSt).OptionHeight == 0)
	            {
                    txtH.Visible = false;
                    txtHTotal.Visible = true;
                    // Moves the total-height field into the slot of the hidden txtH, for example
                    // from y=162 up to y=102, so no gap remains.
                    txtHTotal.Top = txtH.Top;
	            }
	            else
	            {
                    txtH.Visible = true;
                    txtHTotal.Visible = false;
                }
	        }
	        else
	        {
                rBInputHTotal.Visible = false;
	            rBInputHZyl.Visible = false;
	        }
	    }
        #endregion



        private void txtH_ValueChanged(object sender, EventArgs e)
        {
            readControls();
        }

        private void txtDia_ValueChanged(object sender, EventArgs e)
        {
            readControls();
        }

        private void txtAl_ValueChanged(object sender, EventArgs e)
        {
            readControls();
        }

        private void txtHTotal_ValueChanged(object sender, EventArgs e)
        {
            readControls();
        }

	    /// <summary>
	    /// updateControls runs first, from the OptionHeight stored so far, and readControls then
	    /// stores the new choice. Because one button unchecks as the other checks, both handlers
	    /// run on each switch.
	    /// </summary>
	    private void rBInputHTotal_CheckedChanged(object sender, EventArgs e)
	    {
	        updateControls();
	        readControls();
	    }
	    private void rBInputHZyl_CheckedChanged(object sender, EventArgs e)
	    {
	        updateControls();
	        readControls();
	    }

        /// <summary>
        /// Lines both radio buttons up 32 pixels left of the second tab position that
        /// GetTabPositions returns for txtDia's current size.
        /// </summary>
        private void TankEditCenter_Resize(object sender, EventArgs e)
        {
            int left = txtDia.Left + ZALVAREN.EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(txtDia.Width, txtDia.Height)[1];
            rBInputHTotal.Left = left - 32;
            rBInputHZyl.Left = left - 32;
        }
    }
		

}
