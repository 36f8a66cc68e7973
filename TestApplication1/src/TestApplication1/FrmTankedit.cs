/*
 * A Windows Forms wizard hosts a tank-editing control. The constructor builds a DtmContext, a text
 * provider and view settings. The control's own Load handler then passes them in and starts it
 * with an empty tank definition. The Back, Forward and Cancel buttons move through the control's
 * steps, and after each move or step change their state is set from CurrentStepInfo. A save
 * notification sets a flag that the closing handler checks. Printing builds a linearization
 * document and hands it to a viewer, along with a timestamped PDF path in the service record
 * directory.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;




namespace TestApplication1
{
	/// <summary>
	/// Summary description for FrmTankedit.
	/// </summary>
		public class FrmTankedit : System.Windows.Forms.Form
		{
			private TankEditMain tankEditMain1;
			private System.Windows.Forms.Panel panel1;
			private System.Windows.Forms.Button cmdBack;
			private System.Windows.Forms.Button cmdFwd;
			private DtmContext context;
			private TextProvider dictionary;
			private System.Windows.Forms.Button cmdCancel;
			private ViewSettings viewSettings;
			private System.ComponentModel.Container components = null;

			#region Construction


			public FrmTankedit()
			{
                context = new DtmContext();
                // The language id is read per vendor and later parsed as an integer, so a
                // non-numeric stored value makes the constructor throw.
                context.LanguageId = EnvironmentSpecificContext.ReadLastLanguageId(DtmVendor.Id);
                // DtmPath and ViewerPath both come from this object, which is built from the first
                // DtmWrapper entry's name and the directory of the running assembly.
                VendorSpecifics.Installation installation =  new VendorSpecifics.Installation(VendorSpecifics.Register.DtmWrapper[0].Name,
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                // Installation diectory of DTM
				context.DtmPath = installation.InstallPath;

                // Installation of Viewer
                context.ViewerPath = installation.ViewerPath;

                // The program is its own host: its file and print dialogs are allowed
                context.PrivateDialogEnabled = true;

                // Initial start language
                dictionary = new TextProvider(context.DtmPath + "\\language");
                // Int32.Parse throws FormatException if LanguageId is not a numeric string.
                dictionary.ChangeLanguage(Int32.Parse(context.LanguageId));

                // View settings
                viewSettings = (ViewSettings) ZALVAREN.EddDtmSuite.GenericSerialization.ReadObjectFromXml
                    (context.DtmPath + "\\xml\\ViewSettings.xml", typeof(ViewSettings));

                // Get DTM start options for example the service directory
                context.SpecificFunctionContext.StartOptions.Read(context.DtmPath, DtmVendor.Id);

				// The buttons only exist after InitializeComponent, so the captions below must be
				// set afterwards; they replace the designer's fixed captions.
				InitializeComponent();

                // Controls
                cmdFwd.Text = dictionary.Text("5350") + " >";
                cmdBack.Text = "< " + dictionary.Text("5349");
                // Back is enabled only when the step number is above 1, so it starts disabled.
                cmdBack.Enabled = false;
                cmdCancel.Text = dictionary.Text("12");
			}
			
			#endregion

		#region Windows Form Designer generated code
		
		/// <summary>
		/// Only the OnFileSaved handler sets this, and nothing resets it, so after one save closing
		/// never prompts again.
		/// </summary>
		private bool fileSaved = false;

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new FrmTankedit());
		}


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

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmTankedit));
			this.tankEditMain1 = new TankEditMain();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdFwd = new System.Windows.Forms.Button();
			this.cmdBack = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tankEditMain1
			// 
			this.tankEditMain1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tankEditMain1.Location = new System.Drawing.Point(0, 0);
			this.tankEditMain1.Name = "tankEditMain1";
			this.tankEditMain1.OnlySIUnitsAllowed = false;
			this.tankEditMain1.Size = new System.Drawing.Size(628, 398);
			this.tankEditMain1.TabIndex = 0;
			this.tankEditMain1.Load += new System.EventHandler(this.tankEditMain1_Load);
			this.tankEditMain1.OnFileSaved += new TankEditMain.OnFileSavedEvent(this.tankEditMain1_OnFileSaved);
			this.tankEditMain1.print += new TankEditMain.Print(this.tankEditMain1_print);
			this.tankEditMain1.OnStepChanged += new System.EventHandler(this.tankEditMain1_OnStepChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cmdCancel);
			this.panel1.Controls.Add(this.cmdFwd);
			this.panel1.Controls.Add(this.cmdBack);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 398);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(628, 48);
			this.panel1.TabIndex = 1;
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(528, 12);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(90, 24);
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.Text = "Beenden";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdFwd
			// 
			this.cmdFwd.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cmdFwd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdFwd.Location = new System.Drawing.Point(426, 12);
			this.cmdFwd.Name = "cmdFwd";
			this.cmdFwd.Size = new System.Drawing.Size(90, 24);
			this.cmdFwd.TabIndex = 1;
			this.cmdFwd.Text = "Weiter >";
			this.cmdFwd.Click += new System.EventHandler(this.cmdFwd_Click);
			// 
			// cmdBack
			// 
			this.cmdBack.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cmdBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdBack.Location = new System.Drawing.Point(324, 12);
			this.cmdBack.Name = "cmdBack";
			this.cmdBack.Size = new System.Drawing.Size(90, 24);
			this.cmdBack.TabIndex = 0;
			this.cmdBack.Text = "< Zurück";
			this.cmdBack.Click += new System.EventHandler(this.cmdBack_Click);
			// 
			// FrmTankedit
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(628, 446);
			this.Controls.Add(this.tankEditMain1);
			this.Controls.Add(this.panel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(624, 450);
			this.Name = "FrmTankedit";
			this.Text = "Tank Calculation";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmTankedit_FormClosing);
			this.Load += new System.EventHandler(this.FrmTankedit_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		#endregion


		private void tankEditMain1_Load(object sender, EventArgs e)
		{
			// This runs in the control's Load event, after the constructor has prepared context,
			// dictionary and viewSettings. Initialize is called before the toolbar is requested
			// and before tank data is set.
			tankEditMain1.Initialize(context, dictionary, viewSettings);

			// Note: Der Toolstrip muss immer im Parent eingeführt werden (in welchem sich die Controls befinden)
			// Ansonsten kann die Schaltfläche Einheiten nicht plaziert werden (Umwandlung Byte -> textile)
			this.Controls.Add(tankEditMain1.GetToolbar());

			// DTM-Daten übergeben
			tankEditMain1.SetTankData(new TankDefinitionSt());
		}


        private void cmdFwd_Click(object sender, System.EventArgs e)
        {
            // Pressing Forward on the last step closes the form, which goes through the
            // FormClosing prompt.
            if(tankEditMain1.CurrentStepInfo.LastStep)
            {
                Close();
            }
            else
            {
                tankEditMain1.NextStep();
                // After advancing, the last step switches Cancel to text "13" and disables
                // Forward. Any other step restores the normal captions and lets Forward follow the
                // step's data validity.
                if(tankEditMain1.CurrentStepInfo.LastStep)
                {
                    cmdCancel.Text     = dictionary.Text("13");
                    cmdFwd.Enabled     = false;
                }
                else
                {
                    cmdCancel.Text = dictionary.Text("12");
                    cmdFwd.Text = dictionary.Text("5350") + " >";
                    cmdFwd.Enabled = tankEditMain1.CurrentStepInfo.DataValid;
                }

                // For example, moving from step 1 to step 2 gives No = 2, which enables Back.
                cmdBack.Enabled    = (tankEditMain1.CurrentStepInfo.No > 1) ? true : false;
            }
        }
		private void cmdBack_Click(object sender, System.EventArgs e)
        {
			tankEditMain1.PrevStep();
            // Going back to step 1 gives No = 1, which disables Back again.
            cmdBack.Enabled = (tankEditMain1.CurrentStepInfo.No > 1) ? true : false;
            if(tankEditMain1.CurrentStepInfo.LastStep)
            {
                cmdFwd.Enabled = false;
            }
            else
            {
                // This restores the Cancel caption that Forward may have switched to text "13" on
                // the last step.
                cmdCancel.Text = dictionary.Text("12");
                cmdFwd.Text = dictionary.Text("5350") + " >";
                cmdFwd.Enabled = tankEditMain1.CurrentStepInfo.DataValid;
            }
		}

		// Linearization page - datavalid?
		private void tankEditMain1_OnStepChanged(object sender, EventArgs e)
		{
            // Forward tracks the current step's validity, so the user cannot advance while the
            // step's data is invalid.
            cmdFwd.Enabled = tankEditMain1.CurrentStepInfo.DataValid;
		}


		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void tankEditMain1_OnFileSaved(string filePath)
		{
			this.fileSaved = true;
		}


		private void FrmTankedit_FormClosing(object sender, FormClosingEventArgs e)
		{
			// When nothing has been saved, a Yes/No question is shown, and answering No cancels
			// the close. After a save, or with Yes, the form closes.
			if (!this.fileSaved)
				if (MessageBox.Show(dictionary.Text("User_sId_130405_160839"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
					== DialogResult.No)
					e.Cancel = true;
		}

		/// <summary>
		/// The control calls this to print. Its return value is the viewer call's success flag, and
		/// it stays false unless that call returns true.
		/// </summary>
		private bool tankEditMain1_print(LinCurveDefinition tank, string sVolumnUnit, string sVolumnFormat, double dVolumnFactor)
        {
            ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Documentation doc = new ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Documentation();
            // The static picture path is set before the document is configured with the shared
            // PictureGenerator.
            ZALVAREN.EddDtmSuite.Runtime.PictureGeneration.SensorDocumentation.
                DtmPicturePath = context.DtmPicturePath;

            // Only the context, text provider, picture generator and default print selection are
            // supplied. All device-related inputs are null, and the Europe flag is false.
            doc.SetEnvironmentDeviceDocumentation(
                    null,                                           // 1) Inst. Variables
                    null,                                           // 2) Parameters
                    null,                                           // 3) Transactions
                    context,                                        // 4) DtmContext
                    dictionary,                                     // 5) Text provider
                    null,                                           // 6) Pages
                    null,                                           // 7) Treenodes
                    null,                                           // 8) EventListLabels
                    null,                                           // 9) Selection lists
                    false,                                          // 10) Europe
                    ZALVAREN.EddDtmSuite.Runtime.PictureGeneration.SensorDocumentation.PictureGenerator,    // 11) PictureHandler
                    PrintSelection.Default,                         // 12) Print selection
                    null,                                           // 13) Vvo  
                    null                                            // 14) LocalTimeHandler
                    );

            PrintDetails printDetails   = new PrintDetails();
            // Device data is left out, so the printout holds only the tank definition under
            // headline text "3911".
            printDetails.PrintDeviceData = false;
            printDetails.Headline        = dictionary.Text("3911");
            printDetails.DocumentType    = "Linearization";
            
            // Tankdefinition
            doc.TankDefinition(tank, sVolumnUnit, sVolumnFormat, dVolumnFactor, printDetails);

            bool ret = false;		// Erfolgreich gedruckt

            // Names follow Tank_yyyy-MM-dd_HH-mm-ss.pdf in local time, so two prints within the
            // same second produce the same name.
            string fileNameNow = String.Format("Tank_{0:yyyy-MM-dd_HH-mm-ss}.pdf", DateTime.Now);
            string olderPdf = Path.Combine(context.SpecificFunctionContext.StartOptions.ServiceRecordPath, fileNameNow);

            // The using block disposes the document stream once the viewer call returns.
            using (Stream documentStream = doc.WriteDocumenationToStream())
            {
                ret = RunViewAndPrint.StartViewerAndSaveDocument(documentStream, context.ViewerPath, olderPdf, true);
            }

            return ret;

        }



        private void FrmTankedit_Load(object sender, EventArgs e)
        {                 
            this.WindowState = FormWindowState.Normal;
        }




		}
}
