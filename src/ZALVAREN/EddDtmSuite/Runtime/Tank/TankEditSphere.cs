/*
 * Edits the inner diameter of a spherical tank through one text box: AddInitialization fills it
 * from the tank's InnerDia and unit, and every edit parses the text back into InnerDia.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	public class TankEditSphere : TankEditBase
	{
		
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox txtDia;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TankEditSphere()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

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
			this.txtDia = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.SuspendLayout();
			// 
			// txtDia
			// 
			this.txtDia.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.txtDia.CurrentUnit = "";
			this.txtDia.CurrentValue = null;
			this.txtDia.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.txtDia.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Fixed;
			this.txtDia.FormatInfo = 0;
			this.txtDia.HelpLink = null;
			this.txtDia.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
			this.txtDia.Label = "Innendurchmesser";
			this.txtDia.Location = new System.Drawing.Point(6, 12);
			this.txtDia.Name = "txtDia";
			this.txtDia.Readonly = false;
			this.txtDia.Size = new System.Drawing.Size(612, 24);
			this.txtDia.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.txtDia.TabIndex = 0;
			this.txtDia.ToolTip = null;
			this.txtDia.ValueChanged += new System.EventHandler(this.txtDia_ValueChanged);
			// 
			// TankEditSphere
			// 
			this.Controls.Add(this.txtDia);
			this.Name = "TankEditSphere";
			this.ResumeLayout(false);

		}
		#endregion

		protected override void AddInitialization()
		{
			this.txtDia.Label = this.dictionary.Text("mira_sId_81");
			// The tank must be a TankDefinitionSphere; for another type the as cast yields null
			// and reading InnerDia throws.
			this.txtDia.CurrentValue = (this.tank as TankDefinitionSphere).InnerDia.ToString();
			this.txtDia.CurrentUnit = this.tank.Unit;
		}

		/// <summary>
		/// Writes to the tank on each change without raising OnChanged, unlike a type change on the
		/// selection page.
		/// </summary>
		private void txtDia_ValueChanged(object sender, EventArgs e)
		{
			(this.tank as TankDefinitionSphere).InnerDia = DtmMethodsBase.DoubleParse(this.txtDia.CurrentValue);
		}


	}
}
