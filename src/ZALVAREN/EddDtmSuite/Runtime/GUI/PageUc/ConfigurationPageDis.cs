/*
 * Shows one checkbox that mirrors and edits the device variable "HartCommunication": the box is
 * checked exactly when the variable's integer value is 820, and toggling it writes 820 or 821
 * back. Language changes and parameter changes both go through AddInitialisation, which rereads
 * the variable and relabels the box. The click handler reports each edit through the base
 * OnParameterChanged(false) overload.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;    // Dictionary
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc {
	public class ConfigurationPageDis : SpecialPage {

		#region Member Data

		private System.Windows.Forms.CheckBox checkBoxHart;
		private System.ComponentModel.Container components = null;
		#endregion


		#region Constructor

		public ConfigurationPageDis()
			: base() {

			InitializeComponent();
		}
		#endregion


		/// --------------------------------------------------

		#region Dispose


		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#endregion


		/// --------------------------------------------------

		#region Designer

		private void InitializeComponent()
		{
			this.checkBoxHart = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// checkBoxHart
			// 
			this.checkBoxHart.Location = new System.Drawing.Point(32, 24);
			this.checkBoxHart.Name = "checkBoxHart";
			this.checkBoxHart.Size = new System.Drawing.Size(432, 24);
			this.checkBoxHart.TabIndex = 0;
			this.checkBoxHart.Text = "Gerät mit HART Kommunikation";
			this.checkBoxHart.CheckedChanged += new System.EventHandler(this.checkBoxHart_CheckedChanged);
			// 
			// ConfigurationPageDis
			// 
			this.Controls.Add(checkBoxHart);
			this.Name = "ConfigurationPageDis";
			this.ResumeLayout(false);
		}
		#endregion


		/// --------------------------------------------------
		#region Language and Parameter Changes

		// --------------------------------------------------

		/// <summary>
		/// SpecialPage.OnLanguageChanged override
		/// Translate any language dependent string and update the screen
		/// </summary>
		/// --------------------------------------------------
		public override void OnLanguageChanged(TextProvider dictionary) {
			base.OnLanguageChanged(dictionary);
			AddInitialisation();
		}

		// --------------------------------------------------

		/// <summary>
		/// SpecialPage.OnParameterChanged override
		/// Input data has been changed, check and update
		/// </summary>
		/// --------------------------------------------------
		public override void OnParameterChanged() {
			AddInitialisation();
		}
		#endregion


		#region Initialisation

		// --------------------------------------------------

		/// <summary>
		/// Basic userPage inisalization
		/// Uses dynamic device data to set screen values
		/// </summary>
		/// --------------------------------------------------
		protected override bool AddInitialisation() {
			// The translated text replaces the designer's default label on every refresh,
			// including after a language change.
			checkBoxHart.Text = dictionary.Text("Jordan_sId_130925_144311");
			// The handler is detached while Checked is set from device data, so that a refresh
			// does not write the value back and raise another parameter change; it is reattached
			// right after.
			this.checkBoxHart.CheckedChanged -= new System.EventHandler(this.checkBoxHart_CheckedChanged);
			checkBoxHart.Checked = devData.GetVariable("HartCommunication").ValueInt == 820;
			this.checkBoxHart.CheckedChanged += new System.EventHandler(this.checkBoxHart_CheckedChanged);
			// The box is editable only while the variable's status is validModified; with any
			// other status it still shows the value but is greyed out.
			checkBoxHart.Enabled = devData.GetVariable("HartCommunication").Status == InstanceVariables.InstanceDataStatusTypes.validModified;
			return true;
		}
		#endregion


		/// --------------------------------------------------

		#region Events

		private void checkBoxHart_CheckedChanged(object sender, System.EventArgs e) {
			// Checked maps to 820 and unchecked to 821; this page writes no other value.
			devData.GetVariable("HartCommunication").ValueInt = (this.checkBoxHart.Checked) ? 820 : 821;
			OnParameterChanged(false);
		}
		#endregion
	}
}
