/*
 * Shows a device's real-time clock as the PC clock plus a stored offset in seconds, and lets the
 * user edit the date, the time and, for some device types, a 12/24-hour format before writing a
 * new offset back. ServiceCallback receives dynamic-value results and reads SystemTimeDifference.
 * When the upload counter changes, it moves the page from uninitialized or download to running and
 * starts the one-second timer. Typing or changing a picker switches the page to editing, which
 * stops the live refresh. buttonDownload turns the picker values into an offset and sends a
 * SetTime job, and the page waits in download until the next matching callback.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
	/// <summary>
	/// Page for time setting in MetScanPr
	/// </summary>	
	public class RealtimeClockMet : ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.specialPagePict
	{
		private System.Windows.Forms.DateTimePicker dtpTime;
		private System.Windows.Forms.DateTimePicker dtpDate;
		private System.Windows.Forms.Button buttonSetPcTime;
		private System.Windows.Forms.Label labelTime;		
		private System.Windows.Forms.Label labelDate;
		private System.Windows.Forms.Timer timer1;		
		private System.Windows.Forms.Button buttonDownload;
		private System.Windows.Forms.Label labelFormat;
		private System.Windows.Forms.ComboBox comboBoxFormat;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// uninitialized until the first callback. In running, each timer tick refreshes the
		/// pickers. In editing, setTime leaves the user's values alone. In download, the page waits
		/// for the device to confirm a write.
		/// </summary>
		private enum states
		{
			uninitialized,
			running,
			editing,
			download
		}

		private states state;
		/// <summary>
		/// Seconds between the device clock and the PC clock; setTime adds it to DateTime.Now.
		/// </summary>
		private long timeDifference;

		/// <summary>
		/// Set while setTime writes the pickers, so dtpTime_ValueChanged does not mistake that
		/// write for a user edit.
		/// </summary>
		private bool changeFlag;
		/// <summary>
		/// The page leaves uninitialized or download only once a callback reports a count different
		/// from this value.
		/// </summary>
		private int timeUploadCount;
		/// <summary>
		/// Cleared by callbacks when WebVV, VIS or trend activity is found; nothing in this class
		/// sets it back to true.
		/// </summary>
		private bool changeAllowed;

		/// <summary>
		/// Read from and written to XML attributes as text; setCustomFormat treats any value other
		/// than "0" as 12-hour.
		/// </summary>
		private string timeFormat;		// 0: 24 hour, 1: 12 hour
		/// <summary>
		/// Chooses whether the format combo is shown and whether callbacks take the format from the
		/// device.
		/// </summary>
		private bool formatVisible;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote1;
		private System.Windows.Forms.Panel panelCommunication;
		private System.Windows.Forms.Label labelCommunication;
		private ProgressIndictor.ProgressIndicator progressIndicatorCommunication;

		public RealtimeClockMet()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			state = states.uninitialized;
			changeFlag = false;
			timeUploadCount = 0;
			changeAllowed = true;
			timeFormat = "0";
			formatVisible = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
            this.components = new System.ComponentModel.Container();
            this.dtpTime = new System.Windows.Forms.DateTimePicker();
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.buttonSetPcTime = new System.Windows.Forms.Button();
            this.labelTime = new System.Windows.Forms.Label();
            this.labelDate = new System.Windows.Forms.Label();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.labelFormat = new System.Windows.Forms.Label();
            this.comboBoxFormat = new System.Windows.Forms.ComboBox();
            this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelCommunication = new System.Windows.Forms.Panel();
            this.labelCommunication = new System.Windows.Forms.Label();
            this.progressIndicatorCommunication = new ProgressIndictor.ProgressIndicator();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.panelCommunication.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.comboBoxFormat);
            this.panelParameter.Controls.Add(this.labelFormat);
            this.panelParameter.Controls.Add(this.buttonDownload);
            this.panelParameter.Controls.Add(this.labelDate);
            this.panelParameter.Controls.Add(this.labelTime);
            this.panelParameter.Controls.Add(this.buttonSetPcTime);
            this.panelParameter.Controls.Add(this.dtpDate);
            this.panelParameter.Controls.Add(this.dtpTime);
            this.panelParameter.Controls.Add(this.sgNote1);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(512, 244);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // lblHd
            // 
            this.lblHd.Name = "lblHd";
            // 
            // panelPict
            // 
            this.panelPict.Controls.Add(this.panelCommunication);
            this.panelPict.Name = "panelPict";
            this.panelPict.Controls.SetChildIndex(this.pictureHeader, 0);
            this.panelPict.Controls.SetChildIndex(this.panelCommunication, 0);
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            // 
            // dtpTime
            // 
            this.dtpTime.Enabled = false;
            this.dtpTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtpTime.Location = new System.Drawing.Point(126, 72);
            this.dtpTime.Name = "dtpTime";
            this.dtpTime.ShowUpDown = true;
            this.dtpTime.Size = new System.Drawing.Size(114, 20);
            this.dtpTime.TabIndex = 0;
            this.dtpTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dtpTime_KeyPress);
            this.dtpTime.ValueChanged += new System.EventHandler(this.dtpTime_ValueChanged);
            // 
            // dtpDate
            // 
            this.dtpDate.Enabled = false;
            this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpDate.Location = new System.Drawing.Point(126, 12);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(114, 20);
            this.dtpDate.TabIndex = 1;
            this.dtpDate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dtpTime_KeyPress);
            this.dtpDate.ValueChanged += new System.EventHandler(this.dtpTime_ValueChanged);
            // 
            // buttonSetPcTime
            // 
            this.buttonSetPcTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSetPcTime.Location = new System.Drawing.Point(48, 108);
            this.buttonSetPcTime.Name = "buttonSetPcTime";
            this.buttonSetPcTime.Size = new System.Drawing.Size(288, 24);
            this.buttonSetPcTime.TabIndex = 2;
            this.buttonSetPcTime.Text = "PC Systemzeit übernehmen";
            this.buttonSetPcTime.Click += new System.EventHandler(this.buttonSetPcTime_Click);
            // 
            // labelTime
            // 
            this.labelTime.Location = new System.Drawing.Point(48, 72);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(66, 18);
            this.labelTime.TabIndex = 3;
            this.labelTime.Text = "Uhrzeit";
            this.labelTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelDate
            // 
            this.labelDate.Location = new System.Drawing.Point(48, 12);
            this.labelDate.Name = "labelDate";
            this.labelDate.Size = new System.Drawing.Size(66, 16);
            this.labelDate.TabIndex = 4;
            this.labelDate.Text = "Datum";
            this.labelDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonDownload
            // 
            this.buttonDownload.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonDownload.Location = new System.Drawing.Point(48, 162);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new System.Drawing.Size(288, 24);
            this.buttonDownload.TabIndex = 7;
            this.buttonDownload.Text = "Aktuelle Einstellung in Gerät schreiben";
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // labelFormat
            // 
            this.labelFormat.Location = new System.Drawing.Point(48, 42);
            this.labelFormat.Name = "labelFormat";
            this.labelFormat.Size = new System.Drawing.Size(66, 16);
            this.labelFormat.TabIndex = 8;
            this.labelFormat.Text = "Format";
            this.labelFormat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxFormat
            // 
            this.comboBoxFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFormat.Location = new System.Drawing.Point(126, 42);
            this.comboBoxFormat.Name = "comboBoxFormat";
            this.comboBoxFormat.Size = new System.Drawing.Size(114, 21);
            this.comboBoxFormat.TabIndex = 9;
            this.comboBoxFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxFormat_SelectedIndexChanged);
            // 
            // sgNote1
            // 
            this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNote1.HelpLink = null;
            this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
            this.sgNote1.Label = "label";
            this.sgNote1.Location = new System.Drawing.Point(24, 198);
            this.sgNote1.Name = "sgNote1";
            this.sgNote1.Size = new System.Drawing.Size(438, 36);
            this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.NotReadOnly;
            this.sgNote1.TabIndex = 11;
            this.sgNote1.ToolTip = null;
            this.sgNote1.ToolTipStatus = null;
            // 
            // panelCommunication
            // 
            this.panelCommunication.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
            this.panelCommunication.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCommunication.Controls.Add(this.labelCommunication);
            this.panelCommunication.Controls.Add(this.progressIndicatorCommunication);
            this.panelCommunication.Location = new System.Drawing.Point(88, 58);
            this.panelCommunication.Name = "panelCommunication";
            this.panelCommunication.Size = new System.Drawing.Size(336, 84);
            this.panelCommunication.TabIndex = 11;
            this.panelCommunication.Visible = false;
            // 
            // labelCommunication
            // 
            this.labelCommunication.Location = new System.Drawing.Point(88, 32);
            this.labelCommunication.Name = "labelCommunication";
            this.labelCommunication.Size = new System.Drawing.Size(232, 32);
            this.labelCommunication.TabIndex = 2;
            this.labelCommunication.Text = "---";
            // 
            // progressIndicatorCommunication
            // 
            this.progressIndicatorCommunication.CircleColor = System.Drawing.Color.DarkGreen;
            this.progressIndicatorCommunication.Location = new System.Drawing.Point(17, 17);
            this.progressIndicatorCommunication.Name = "progressIndicatorCommunication";
            this.progressIndicatorCommunication.Size = new System.Drawing.Size(48, 48);
            this.progressIndicatorCommunication.TabIndex = 1;
            this.progressIndicatorCommunication.Text = "progressIndicator1";
            // 
            // RealtimeClockMet
            // 
            this.Name = "RealtimeClockMet";
            this.Size = new System.Drawing.Size(512, 468);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.panelCommunication.ResumeLayout(false);
            this.ResumeLayout(false);
            }
		#endregion
		
		/// <summary>
		/// Builds the header and localized texts and decides from the device type whether format
		/// selection applies. The state is still uninitialized here, so setEnabled leaves every
		/// input disabled until the first callback.
		/// </summary>
		protected override bool AddInitialisation()
		{
			this.minimalSize = new System.Drawing.Size(512, 470);

			this.SetHeader(this.dictionary.Text(this.pg.HeaderId), this.dictionary.Text(this.pg.HeaderInfoId, this.blockNo.ToString()));
			this.initPicture(this.pg);
			this.showPicture();
			this.setHelpId(this.Controls);
			ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(this.context.DeviceTypeId);
			// Only these device type IDs get the format combo; all others keep the plain Time
			// picker format.
			if ((this.context.DeviceTypeId == "160391") ||
				(this.context.DeviceTypeId == "161391") ||
				(this.context.DeviceTypeId == "162140") ||
				(this.context.DeviceTypeId == "162160") ||
				(this.context.DeviceTypeId == "162340") ||
				(this.context.DeviceTypeId == "162360") ||
				(this.context.DeviceTypeId == "162840") ||
				(this.context.DeviceTypeId == "162860"))
			{
				this.formatVisible = true;
			}
			else
			{
				this.formatVisible = false;
			}

			this.buttonDownload.Text = this.dictionary.Text("editor1_sId_153");
			this.buttonSetPcTime.Text = this.dictionary.Text("6332");
			this.labelDate.Text = this.dictionary.Text("29036");
			this.labelTime.Text = this.dictionary.Text("6285");
			this.sgNote1.Label = this.dictionary.Text("editor1_sId_355");

			if (this.formatVisible)
			{
				this.dtpTime.Format = DateTimePickerFormat.Custom;
				this.labelFormat.Text = this.dictionary.Text("editor1_sId_154");
				this.comboBoxFormat.Items.Add("24 " + this.dictionary.Text("6434"));
				this.comboBoxFormat.Items.Add("12 " + this.dictionary.Text("6434"));
				// Setting SelectedIndex raises comboBoxFormat_SelectedIndexChanged, which sets
				// timeFormat from the item text before setCustomFormat runs.
				if (this.devData.GetVariable("TimeFormat").ValueInt == 0)
				{
					this.comboBoxFormat.SelectedIndex = 0;
				}
				else
				{
					this.comboBoxFormat.SelectedIndex = 1;
				}
				setCustomFormat();
			}
			else
			{
				this.dtpTime.Format = DateTimePickerFormat.Time;
			}
			this.comboBoxFormat.Visible = this.formatVisible;
			this.labelFormat.Visible = this.formatVisible;
			setEnabled();
			return true;
		}

		/// <summary>
		/// Ignores every job type except dynamicValues, and returns "1" in all cases.
		/// </summary>
		public override string ServiceCallback(string messageType, CommServiceResult messageData)
		{
			if (messageData.JobType != CommJob.JobTypes.dynamicValues.ToString()) return "1";

			// Results are applied only while waiting for data, so device values never overwrite
			// what the user is editing in running or editing.
			if ((this.state == states.uninitialized) || (this.state == states.download))	// JobType == ReadDynInfo
			{
				// Read DynInfo results
				XmlElement resultsEdit = (messageData.SpecificData as CsrDynValues).GetDynValues();

				// 1.ToString("000") gives "001", so the path is SB_001/SystemTimeDifference.
				XmlElement timeEdit = (XmlElement) resultsEdit.SelectSingleNode("SB_" + 1.ToString("000") + "/SystemTimeDifference");
				if (timeEdit != null)
				{
					this.timeDifference = DtmMethodsBase.LongParse(timeEdit.GetAttribute("valueStr"));
					if (this.formatVisible)
					{
						// The device format is taken on first load here; after a write it is
						// re-read only when the counter changes.
						if (this.state == states.uninitialized)
						{
							this.timeFormat = timeEdit.GetAttribute("timeFormat");
							// The attribute must parse as 0 or 1 to match the two combo entries;
							// the selection change then resets timeFormat from the item text.
							this.comboBoxFormat.SelectedIndex = int.Parse(this.timeFormat);
							setCustomFormat();
						}
					}
					else
					{
						this.dtpTime.Format = DateTimePickerFormat.Time;
					}
					// A new counter value means fresh data: switch to running, start ticking, and
					// hide the progress overlay.
					if (this.timeUploadCount != int.Parse(timeEdit.GetAttribute("timeUploadCount")))
					{
						if (this.formatVisible)
						{
							if (this.state == states.download)
							{
								this.timeFormat = timeEdit.GetAttribute("timeFormat");
								setCustomFormat();
							}
						}
						this.timeUploadCount = int.Parse(timeEdit.GetAttribute("timeUploadCount"));
						timer1.Enabled = true;
						this.state = states.running;
						setTime();
						hideCommunication();
					}

					// A WebVV or VIS entry set in MbList is enough to block writing.
					if (checkForWebVV() || checkForVIS())	// change not allowed
					{
						this.changeAllowed = false;
					}
					if (checkForTrend(resultsEdit))	// change not allowed
					{
						this.changeAllowed = false;
					}
				}
				setEnabled();
			}
			return "1";
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			setTime();
		}

		private void setTime()
		{
			if (this.state == states.running)
			{
				this.changeFlag = true;
				// For example, with timeDifference 3600 and the PC at 10:00:00, both pickers show
				// 11:00:00.
				DateTime actTime = System.DateTime.Now.AddSeconds(timeDifference);
				this.dtpTime.Value = actTime;
				this.dtpDate.Value = actTime;
				this.changeFlag = false;
			}
		}

		private void setEnabled()
		{
			switch (this.state)
			{
				case states.uninitialized:				
				case states.download:
					this.dtpTime.Enabled = false;
					this.dtpDate.Enabled = false;
					this.buttonSetPcTime.Enabled = false;				
					this.buttonDownload.Enabled = false;
					this.comboBoxFormat.Enabled = false;
					break;						
				case states.running:
				case states.editing:
					this.dtpTime.Enabled = true;
					this.dtpDate.Enabled = true;
					this.buttonSetPcTime.Enabled = true;
					this.buttonDownload.Enabled = true;
					this.comboBoxFormat.Enabled = true;
					break;
			}
		}

		private void dtpTime_ValueChanged(object sender, System.EventArgs e)
		{
			setCustomFormat();
			// setCustomFormat runs before the guard, so the AM/PM suffix follows the hour even
			// during timer updates.
			if (this.changeFlag) return;
			this.state = states.editing;
			setEnabled();
		}

		/// <summary>
		/// Any key in either picker counts as editing, even if the value does not change.
		/// </summary>
		private void dtpTime_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			this.state = states.editing;
			setEnabled();
		}

		private void buttonDownload_Click(object sender, System.EventArgs e)
		{
			if (!this.changeAllowed)
			{
				MetScanPrMethods da=new MetScanPrMethods();
				InstanceVariables deviceData = this.host.GetOnlineDeviceData();
			DtmMethodArgument localMethodArgument = new DtmMethodArgument(deviceData, this.context, this.dictionary);
			if(da.IsPlicsMobile2(localMethodArgument))
			{
			this.context.SpecificFunctionContext.FdtExclamationBox(this.dictionary.Text("editor2_sId_170316_081401"));
				
			}
			else
			{
			if( da.IsCompatibleVersion("K", this.devData))
				{
				this.context.SpecificFunctionContext.FdtExclamationBox(this.dictionary.Text("6486"));} 
				else
				{
					this.context.SpecificFunctionContext.FdtExclamationBox(this.dictionary.Text("6427"));
				}
			}
			}
			else
			{
				// Builds an OLE Automation date: the time picker gives the day fraction, and the
				// date picker truncated to whole days gives the day number. Subtracting Now and
				// multiplying by 86400 gives seconds. For example, a picker 2 hours ahead on
				// today's date gives 2/24 day, which is 7200.
				double secondsDiff = dtpTime.Value.Hour / 24.0 + dtpTime.Value.Minute / (24.0 * 60.0);
				secondsDiff += dtpTime.Value.Second / (24.0 * 60.0 * 60.0);
				secondsDiff += (int) dtpDate.Value.ToOADate();

				secondsDiff -= DateTime.Now.ToOADate();

				secondsDiff = secondsDiff * 3600 * 24;

				XmlDocument xmlttimeEdit = new XmlDocument();
				xmlttimeEdit.LoadXml("<SetTime/>");
				// The "0" format rounds the offset to whole seconds.
				xmlttimeEdit.DocumentElement.SetAttribute("difference", secondsDiff.ToString("0"));
				xmlttimeEdit.DocumentElement.SetAttribute("format", this.timeFormat);
				
				// Download must be set before sending, because ServiceCallback only handles the
				// reply in this state; setEnabled then disables the inputs.
				this.state = states.download;
				
				// In synchronized mode the job data goes to DoActions instead of a job started by
				// this page.
				if (!this.context.SynchronizedModeActive)
					StartCommJob(JobRequestData.CreateJobRequestDataDynValues(xmlttimeEdit.OuterXml));
					else DoActions("SetCommJobData",xmlttimeEdit.OuterXml);

				showCommunication(this.dictionary.Text("editor1_sId_351"));

				setEnabled();
			}
		}

		private void buttonSetPcTime_Click(object sender, System.EventArgs e)
		{
			// A zero offset makes the next tick show plain PC time. The controls are already
			// enabled, since this button is only usable in running or editing.
			this.timeDifference = 0;
			this.state = states.running;
			setCustomFormat();
		}

		private void buttonContinueRun_Click(object sender, System.EventArgs e)
		{
			if (this.state == states.editing)
			{
				this.state = states.running;
				setEnabled();
			}
		}

		/// <summary>
		/// MbList is a bit list, and ConfiguredMbList returns indices that start at 1, hence the
		/// -1. Returns true at the first set bit.
		/// </summary>
		private bool checkForWebVV()
		{
			InstanceVariables deviceData = this.host.GetOnlineDeviceData();
			DtmMethodArgument ma = new DtmMethodArgument(deviceData, this.context, this.dictionary);
			ByteArray mbList = new ByteArray(ma.Variables.GetVariable("MbList").ValueStr);
			int[] mbIndices = MetScanPrMethods.ConfiguredMbList(ma, MetScanPrMethods.MbSearchFilter.webVV);
			for (int i = 0; i < mbIndices.Length; i++)
			{
				if (mbList.GetBit(mbIndices[i] - 1))
				{
					return true;
				}
			}
			return false;
		}

		private bool checkForVIS()
		{
			InstanceVariables deviceData = this.host.GetOnlineDeviceData();
			DtmMethodArgument ma = new DtmMethodArgument(deviceData, this.context, this.dictionary);
			ByteArray mbList = new ByteArray(ma.Variables.GetVariable("MbList").ValueStr);
			int[] mbIndices = MetScanPrMethods.ConfiguredMbList(ma, MetScanPrMethods.MbSearchFilter.vis);
			for (int i = 0; i < mbIndices.Length; i++)
			{
				if (mbList.GetBit(mbIndices[i] - 1))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// When IsCompatibleVersion("K") is true this returns false without looking. Otherwise it
		/// scans TB_000 up to MaxTbCount-1 and reports TrendAction "1" or "2". A MaxTbCount of 0
		/// skips the loop.
		/// </summary>
		private bool checkForTrend(XmlElement dynInfo)
		{
			MetScanPrMethods metScanPrMethods = new MetScanPrMethods();
                      
                if (metScanPrMethods.IsCompatibleVersion("K", this.devData))
                    {
                       
                    }

        else
              {
			InstanceVariables deviceData = this.host.GetOnlineDeviceData();
			for(int tbCount=0; tbCount<=deviceData.GetVariable("MaxTbCount").ValueInt-1; tbCount++)
			{
				XmlElement trend = dynInfo.SelectSingleNode("TB_" + tbCount.ToString("000") + "/DynVar[@name=\"TrendAction\"]") as XmlElement;
				if (trend != null)// change not allowed
					{
					if (trend.GetAttribute("valueStr")=="1" || trend.GetAttribute("valueStr")=="2")
						{
							return true;				
						}
				}
			}
              }
			return false;
		}

		/// <summary>
		/// The 12-hour suffix is literal text chosen from the picker's hour at call time, so it
		/// changes only when this method runs again.
		/// </summary>
		private void setCustomFormat()
		{
			dtpTime.Format = DateTimePickerFormat.Custom;
			if (this.timeFormat == "0")
			{
			dtpTime.CustomFormat = "HH:mm:ss";
			}
			else
			{			
				if (this.dtpTime.Value.Hour >= 12)
				{
				dtpTime.CustomFormat = "h:mm:ss 'PM";
				}
				else
				{	
					dtpTime.CustomFormat = "h:mm:ss 'AM";
				}
			}
		}

		private void comboBoxFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Decides by the item's leading "12", matching the items added in AddInitialisation.
			if (comboBoxFormat.SelectedItem.ToString().StartsWith("12"))
			{
				this.timeFormat = "1";
			}
			else
			{
				this.timeFormat = "0";
			}
			setCustomFormat();
		}

		public override void Release()
		{
			base.Release();
			// Stops the timer so ticks no longer write the pickers after release.
			this.timer1.Enabled = false;
		}

		/// <summary>
		/// Centres the overlay horizontally in panelParameter and vertically in panelPict, then
		/// shows the message and spinner until hideCommunication runs.
		/// </summary>
		private void showCommunication(string label)
		{
			panelCommunication.Left = panelParameter.Width / 2 - panelCommunication.Width / 2;
			panelCommunication.Top = panelPict.Height / 2 - panelCommunication.Height / 2;
			panelCommunication.Visible = true;
			panelCommunication.BackColor= viewSettings.TreeColor;
			panelCommunication.Refresh();
			labelCommunication.Text = label;
			progressIndicatorCommunication.CircleColor = Color.Green;
			progressIndicatorCommunication.Start();
		}

		private void hideCommunication()
		{
			panelCommunication.Visible = false;
			progressIndicatorCommunication.Stop();
		}
	}
}
