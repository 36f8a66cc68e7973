using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for FinalPage.
	/// </summary>
	public class FinalPage : AssistentPageBase
	{
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		internal static int marginLeft = 30;

		public FinalPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.minimumSize = new Size(500, 300);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.panelPicture.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.label1);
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
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(528, 136);
			this.label1.TabIndex = 2;
			this.label1.Text = "Die Initialisierung wurde erfolgreich durchgeführt";
			// 
			// FinalPage
			// 
			this.Name = "FinalPage";
			this.panelPicture.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Public methods

		public override bool ValidatePage()
		{
			return true;
		}

		#endregion

		#region Protected methods

		protected override bool initPage()
		{
			this.labelHeader.Text = arg.Dictionary.Text("deva_sId_297");

			this.panelHeader.Visible = true;


			string text = this.arg.Dictionary.Text("deva_sId_422");
			// The completion note is built from parts: the label note or the offline note, then
			// optional notes for restore mode, calibration devices and the listed device types.
			if (((HwExNavigator)this.navigator).IsDeviceLabelVisible())
				text+="\n"+ arg.Dictionary.Text("devb_sId_140428_102137"); //"\nBitte beachten Sie, dass die Tamper-Detection (Geraeteetikett geoeffnet) vorruebergehend deaktiviert wurde und nach erfolgreichem Login wieder aktiviert wird."
			else
				text+="\n" + arg.Dictionary.Text("deva_sId_423"); // "\nBitte ignorieren Sie den ersten Hinweis, in DTM AssetManagement zu wechseln und Tastenkombination umzustellen.", da Sie sich im Offline-Modus befinden!"

			if (((HwExNavigator)this.navigator).RestoreMode!=HwExNavigator.RestoreModes.none)
				text+="\n" +arg.Dictionary.Text("deva_sId_424"); // Nach Beenden dieser Sitzung starten Sie bitte das Auto-Restore-Tool, um die selbsterstellten Backups der Geraeteeinstellungen zu laden."

			if (((HwExNavigator)this.navigator).Mode == HwExNavigator.Modes.manual && ((HwExNavigator)this.navigator).IsP3CalibrationDevice())
			{
				text+="\n\n\n"+arg.Dictionary.Text("deva_sId_489") ; //"Das Geraet wird nach Abschluss der Initialisierung\nneu geladen, um die neuen Geraeteeinstellungen zu uebernehmen"
			}

			// These device type ids get an extra note, and StartAsynchronousAction skips the reset
			// and upload for the same ids.
			if (arg.Context.DeviceTypeId == "90000" || arg.Context.DeviceTypeId == "91000" || arg.Context.DeviceTypeId == "92000" || arg.Context.DeviceTypeId == "94000")
			{
				text+="\n\n\n"+ arg.Dictionary.Text("Deva_sId_140212_085832") ; // FLOWLINE L Dichteabgleich durchfuehren, nachdem die Konfigurationsdateien geschrieben wurden
			}

			this.label1.Text = text;

			return true;
		}


		public override bool StartAsynchronousAction()
		{
			// Returning false here means no reset or upload runs for these device types.
			if (arg.Context.DeviceTypeId == "90000" || arg.Context.DeviceTypeId == "91000" || arg.Context.DeviceTypeId == "92000" || arg.Context.DeviceTypeId == "94000")
				return false;

			string sResult = "";
            // Both actions share sResult, so only the Upload result decides the return value.
            base.onAction("ResetChangeCountersAndParameterStates", "", ref sResult);
            base.onAction("Upload", "", ref sResult);
			return (sResult == "1");
		}

		public override string CallbackMessage(string messageType, object messageData)
		{
			// First approach: Distinction between AsynchronousAction ...
			if (messageData is CommServiceResult)
			{
				CommServiceResult serviceResult = messageData as CommServiceResult;
				// depending on jobType and success (int 1 = success, else false)
				if (serviceResult.JobType == CommJob.JobTypes.reset.ToString() || serviceResult.JobType == CommJob.JobTypes.uploadGui.ToString())
				{
					if (serviceResult.Success == 1)
					{
						base.onAsyncActionFinished(true);
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("deva_sId_248"));
						return "1";
					}
				}
			}
			return "1";
		}

		#endregion
	}
}
