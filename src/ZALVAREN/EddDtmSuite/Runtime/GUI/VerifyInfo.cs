/*
 * A wizard page that reports a failed verification. The designer places a failure note and a note
 * label in the edit panel, along with a picture box and a rich text box that starts hidden.
 * initPage then sets localised texts and picks the failure label from the current step's name.
 * ValidatePage always accepts, so this page never holds the user back.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using System.ComponentModel;
    using System.Drawing;
	using System.Windows.Forms;

    /// <summary>
    /// Zusammenfassende Beschreibung für VerifyInfo.
    /// </summary>
    public class VerifyInfo : AssistentPageBase
    {
        private ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox rtBox1;
        private System.Windows.Forms.PictureBox pictureInfoVerString;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgLabelFailure;
        private System.Windows.Forms.Label lblNote;
        /// <summary>
        ///Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public VerifyInfo()
        {
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is released here; the base class then disposes the rest,
            // whether or not disposing is true.
            if( disposing )
            {
                if (components != null) 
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
			this.rtBox1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox();
			this.pictureInfoVerString = new System.Windows.Forms.PictureBox();
			this.sgLabelFailure = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.lblNote = new System.Windows.Forms.Label();
			this.panelEdit.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(592, 32);
			// 
			// panelEdit
			// 
			this.panelEdit.BackColor = System.Drawing.Color.White;
			this.panelEdit.Controls.Add(this.lblNote);
			this.panelEdit.Controls.Add(this.sgLabelFailure);
			this.panelEdit.Controls.Add(this.pictureInfoVerString);
			this.panelEdit.Controls.Add(this.rtBox1);
			this.panelEdit.Location = new System.Drawing.Point(0, 64);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 408);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// lblHdInfo
			// 
			this.lblHdInfo.Name = "lblHdInfo";
			// 
			// vvoProgressBar1
			// 
			this.vvoProgressBar1.Name = "vvoProgressBar1";
			// 
			// rtBox1
			// 
			this.rtBox1.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right) | AnchorStyles.Top;
			this.rtBox1.Location = new System.Drawing.Point(16, 8);
			this.rtBox1.Name = "rtBox1";
			this.rtBox1.Size = new System.Drawing.Size(560, 640);
			this.rtBox1.TabIndex = 1;
			this.rtBox1.Visible = false;
			// 
			// pictureInfoVerString
			// 
			this.pictureInfoVerString.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right) | AnchorStyles.Top;
			this.pictureInfoVerString.Location = new System.Drawing.Point(0, 0);
			this.pictureInfoVerString.Name = "pictureInfoVerString";
			this.pictureInfoVerString.Size = new System.Drawing.Size(568, 648);
			this.pictureInfoVerString.TabIndex = 7;
			this.pictureInfoVerString.TabStop = false;
			// 
			// sgLabelFailure
			// 
			this.sgLabelFailure.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Validation;
			this.sgLabelFailure.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
			this.sgLabelFailure.HelpLink = null;
			this.sgLabelFailure.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.NoIndent;
			this.sgLabelFailure.Label = "Failure";
			this.sgLabelFailure.Location = new System.Drawing.Point(64, 16);
			this.sgLabelFailure.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.SimulationActive;
			this.sgLabelFailure.MeasValueStatusSymbolInfo = "";
			this.sgLabelFailure.Name = "sgLabelFailure";
			this.sgLabelFailure.Size = new System.Drawing.Size(512, 128);
			this.sgLabelFailure.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
			this.sgLabelFailure.TabIndex = 14;
			this.sgLabelFailure.ToolTip = null;
			this.sgLabelFailure.ToolTipStatus = null;
			// 
			// lblNote
			// 
			this.lblNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
			this.lblNote.Location = new System.Drawing.Point(88, 160);
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new System.Drawing.Size(496, 96);
			this.lblNote.TabIndex = 15;
			this.lblNote.Text = "label1";
			// 
			// VerifyInfo
			// 
			this.Name = "VerifyInfo";
			this.Size = new System.Drawing.Size(592, 472);
			this.panelEdit.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// Nothing on this page takes input, so there is nothing to check.
        /// </summary>
        public override bool ValidatePage()
        {
            return true;
        }

        protected override bool initPage()
        {
            this.minimumSize = new Size(350, 350);
            panelPicture.Height = 60;
            // This repeats the designer's error type, so the note shows as a validation error
            // whichever step opened the page.
            this.sgLabelFailure.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Validation;
            this.lblNote.Text = arg.Dictionary.Text("Tamsin_sId_150326_155120");
            // Each known step name has its own failure text. For any other name the label keeps
            // the designer's default, "Failure".
            switch (this.step.Name)
            {
                case "stepStringError":
                    sgLabelFailure.Label = arg.Dictionary.Text("tamsin_sId_569");
                    break;

                case "stepSnrError":
                    sgLabelFailure.Label = arg.Dictionary.Text("tamsin_sId_121127_093640");
                    break;

                case "stepParamsError":
                    sgLabelFailure.Label = arg.Dictionary.Text("Tamsin_sId_150326_114936");
                    break;
            }

            return true;
        }
    }
}
