/*
 * An information page of the input-function wizard that shows two dictionary texts and a picture
 * of the selected application type. initPage sets the texts and then calls showInfo. ValidatePage
 * also calls showInfo and always returns true, so leaving the page is never blocked. The picture
 * is rebuilt from ApplicationTypeSel both on entry and on leaving.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	/// <summary>
	/// Zusammenfassung für AssiInputFunctionInfo.
	/// </summary>
	public class AssiInputFunctionInfo : AssistentPageBase
	{
		private PictureBox pictureAppl;
		private PictureGenerator pictGen;
		private System.Windows.Forms.Label labelDnInfo;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AssiInputFunctionInfo()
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
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.pictureAppl = new System.Windows.Forms.PictureBox();
            this.labelDnInfo = new System.Windows.Forms.Label();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureAppl);
            this.panelPicture.Name = "panelPicture";
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.labelDnInfo);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 260);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Visible = true;
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // pictureAppl
            // 
			this.pictureAppl.Location = new System.Drawing.Point(12, 0);
			this.pictureAppl.Name = "pictureAppl";
            this.pictureAppl.Size = new System.Drawing.Size(570, 272);
            this.pictureAppl.TabIndex = 11;
            this.pictureAppl.TabStop = false;
            // 
            // labelDnInfo
            // 
            this.labelDnInfo.Location = new System.Drawing.Point(36, 30);
            this.labelDnInfo.Name = "labelDnInfo";
            this.labelDnInfo.Size = new System.Drawing.Size(528, 138);
            this.labelDnInfo.TabIndex = 0;
            this.labelDnInfo.Text = "label1";
            // 
            // AssiInputFunctionFinish
            // 
            this.Name = "AssiInputFunctionFinish";
            this.Size = new System.Drawing.Size(592, 492);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region virtual methodes from AssistentPageBase

		/// <summary>
		///  validate user input
		/// </summary>
		/// <returns>true when success else false.</returns>
		public override bool ValidatePage()
		{

			this.showInfo();	
			return true;	
		}


		/// <summary>
		/// initial page
		/// </summary>
		protected override bool initPage()
		{
			this.labelHeader.Text = this.arg.Dictionary.Text("writer_sId_629");
			this.labelDnInfo.Text = this.arg.Dictionary.Text("writer_sId_632");
		
			this.showInfo();
			return true;
		}


		#endregion virtual methodes from AssistentPageBase



		private void showInfo()
		{
			// This is the same generator name and setup as on the finish page, so both pages draw
			// the same application picture.
			this.pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorProTracApplication");
			this.pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", this.viewSettings, 
                arg.Variables, 0, arg.Dictionary, arg.Context);			
			// The string value of ApplicationTypeSel selects which picture the generator returns.
			this.pictureAppl.Image = this.pictGen.GetPicture(arg.Variables.GetVariable("ApplicationTypeSel").ValueStr);				
		}
	}
}
