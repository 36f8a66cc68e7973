/*
 * Base screen for simple functions, built from a parameter panel, an action panel with the close
 * button, and a status bar. Subclasses call initDevData, setInfo and initStatusBar from their own
 * addFdtAxInit, with initDevData first so that the status bar can show the data set state. A job
 * is wrapped in showCommunication and hideCommunication, with setCommunicationLabel and
 * setProgressBar reporting progress in between. While the job runs, the centred communication
 * panel covers the parameters and the parameters are disabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
	/// <summary>
	/// Simple FDT screen: a parameter panel, an action panel with the close button and the status
	/// bar; a communication panel with text and progress is shown over the parameters while a
	/// job runs.
	/// </summary>
	public class FdtControlSimpleSg : FdtControlBase
	{
		/// <summary>
		/// Null until initDevData runs; initStatusBar skips the data set icon in that case.
		/// </summary>
		protected InstanceVariables devData;
		protected StatusBarDb statusBar1;
		protected Panel panelAction;
		protected Panel panelParameter;
		protected Button buttonClose;
		private Panel panelCommunication;
		private Label labelCommunication;
		private ProgressBar progressBarCommunication;

		public FdtControlSimpleSg()
		{
			statusBar1 = new StatusBarDb { Dock = DockStyle.Bottom };
			panelAction = new Panel { Dock = DockStyle.Bottom, Height = 40, Name = "panelAction" };
			panelParameter = new Panel { Dock = DockStyle.Fill, AutoScroll = true, Name = "panelParameter" };
			buttonClose = new Button { Location = new Point(8, 8), Size = new Size(88, 24), Name = "buttonClose" };
			// Close asks FdtControlBase to close the UI through closeUIRequest.
			buttonClose.Click += (s, e) => closeUIRequest();
			panelAction.Controls.Add(buttonClose);
			labelCommunication = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
			progressBarCommunication = new ProgressBar { Dock = DockStyle.Bottom, Height = 16 };
			panelCommunication = new Panel { Size = new Size(300, 100), BorderStyle = BorderStyle.FixedSingle, Visible = false };
			panelCommunication.Controls.Add(labelCommunication);
			panelCommunication.Controls.Add(progressBarCommunication);
			// The control added last is docked first, so the status bar takes the bottom edge,
			// panelAction sits above it, and panelParameter fills the rest; panelCommunication is
			// not docked and is placed by hand in showCommunication.
			Controls.Add(panelCommunication);
			Controls.Add(panelParameter);
			Controls.Add(panelAction);
			Controls.Add(statusBar1);
		}

		protected override bool addFdtAxInit()
		{
			buttonClose.Text = dictionary.Text("13");
			return true;
		}

		/// <summary>Reads the offline data set of the DTM.</summary>
		protected void initDevData()
		{
			// The offline data set arrives as a string reply to "GetOfflineData" and is
			// deserialized into a new object each call.
			devData = InstanceVariables.DeSerialize(sendMessageToBoString("GetOfflineData", ""));
		}

		/// <summary>The screen's caption is the frame's label of the device.</summary>
		protected void setInfo()
		{
			Text = context.SystemGuiLabel;
		}

		protected void initStatusBar()
		{
			statusBar1.Initialize(context);
			statusBar1.SetUserIcon(context, dictionary);
			if (devData != null)
				statusBar1.SetDatasetStateIcon(devData, dictionary);
		}

		protected void showCommunication(string label)
		{
			labelCommunication.Text = label;
			progressBarCommunication.Value = 0;
			// Centred by hand; a 500-pixel-wide screen gives left = (500 - 300) / 2 = 100.
			panelCommunication.Left = (Width - panelCommunication.Width) / 2;
			panelCommunication.Top = (Height - panelCommunication.Height) / 2;
			panelCommunication.Visible = true;
			panelCommunication.BringToFront();
			// While the panel shows, the parameters cannot be edited; hideCommunication enables
			// them again.
			panelParameter.Enabled = false;
			statusBar1.StartCommunication();
		}

		protected void hideCommunication()
		{
			panelCommunication.Visible = false;
			panelParameter.Enabled = true;
			statusBar1.StopCommunication();
		}

		protected void setCommunicationLabel(string label)
		{
			labelCommunication.Text = label;
		}

		/// <summary>Shows the job progress (0..100 %) with its text.</summary>
		protected void setProgressBar(string text, int percent)
		{
			// Clamped to 0..100, the ProgressBar's default range, so 130 shows 100 and -5 shows 0.
			int value = Math.Max(0, Math.Min(100, percent));
			progressBarCommunication.Value = value;
			statusBar1.ProgressText = text;
			statusBar1.Progress = value;
		}
	}
}
