/*
 * Builds the last page of a device trend wizard. The page shows the recording settings in a rich
 * text box and, when the user finishes, sends them as an XML action message. initPage reads the
 * navigator's type and flags to pick one of three layouts (Plics, P3 or ProTrac), or the P3
 * echo-curve-storage layout, and stores the flags in isP3 and isProTrac. StartAsynchronousAction
 * later uses those same flags, and the navigator type again, to pick the matching message builder,
 * so initPage must have run first. Each builder copies the current variable values into XML
 * attributes and passes the XML to onAction; a reply other than "1" shows an error and returns
 * false. CallbackMessage then handles the device's result: on success it stores the returned
 * modification date and calls onAsyncActionFinished(true).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Controls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Uses members it does not declare, so they come from AssistentPageBase: navigator, arg,
	/// onAction, onAsyncActionFinished and the panels that InitializeComponent arranges.
	/// </summary>
	public class DeviceTrendPageFinal : AssistentPageBase
	{
		/// <summary>
		/// Set only in initPage: true for the echo-curve-storage navigator and for a
		/// DeviceTrendNavigator that reports P3. StartAsynchronousAction tests it before isProTrac.
		/// </summary>
		private bool isP3;
		/// <summary>
		/// Only matters when isP3 is false; the echo-curve-storage branch always sets it false.
		/// </summary>
		private bool isProTrac;

		private System.Windows.Forms.Label labelInfo;
		/// <summary>
		/// Holds the settings summary. Each of the three static show methods clears it and refills
		/// it with sections before calling RefreshText.
		/// </summary>
		private RTBox rtBox1;
		private System.Windows.Forms.Label labelInfo2;
		private System.Windows.Forms.PageSetupDialog pageSetupDialog1;

		/// <summary>
		/// InitializeComponent never assigns this container, so it stays null; Dispose checks for
		/// null before disposing it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DeviceTrendPageFinal()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the designer container only on an explicit dispose, then always lets the base
		/// class release its own resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Suspends layout on the inherited panels and the page, adds the two info labels to
		/// panelPicture and rtBox1 to panelEdit, then resumes layout without forcing an immediate
		/// pass. Each SetChildIndex(…, 0) call moves a control to the front, so vvoProgressBar1,
		/// moved last, ends up in front of both labels. The label texts set here are placeholders
		/// that initPage overwrites with dictionary texts. rtBox1 is anchored on all four sides, so
		/// it resizes with panelEdit.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelInfo = new System.Windows.Forms.Label();
			this.rtBox1 = new RTBox();
			this.labelInfo2 = new System.Windows.Forms.Label();
			this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.labelInfo2);
			this.panelPicture.Controls.Add(this.labelInfo);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(592, 76);
			this.panelPicture.Controls.SetChildIndex(this.labelInfo, 0);
			this.panelPicture.Controls.SetChildIndex(this.labelInfo2, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.BackColor = System.Drawing.Color.White;
			this.panelEdit.Controls.Add(this.rtBox1);
			this.panelEdit.Location = new System.Drawing.Point(0, 108);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 276);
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
			// labelInfo
			// 
			this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelInfo.Location = new System.Drawing.Point(12, 12);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(564, 18);
			this.labelInfo.TabIndex = 0;
			this.labelInfo.Text = "Der Assistent ...";
			// 
			// rtBox1
			// 
			this.rtBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rtBox1.Location = new System.Drawing.Point(12, 12);
			this.rtBox1.Name = "rtBox1";
			this.rtBox1.Size = new System.Drawing.Size(1100, 260);
			this.rtBox1.TabIndex = 2;
			// 
			// labelInfo2
			// 
			this.labelInfo2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelInfo2.Location = new System.Drawing.Point(12, 36);
			this.labelInfo2.Name = "labelInfo2";
			this.labelInfo2.Size = new System.Drawing.Size(564, 36);
			this.labelInfo2.TabIndex = 1;
			this.labelInfo2.Text = "Mit \"Fertig stellen\" wird die Aufzeichnung im Gerät gestartet.";
			// 
			// DeviceTrendPageFinal
			// 
			this.Name = "DeviceTrendPageFinal";
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Nothing on this page takes input, so there is nothing to validate and the wizard may
		/// always move on.
		/// </summary>
		public override bool ValidatePage()
		{
			return true;
		}

		/// <summary>
		/// Chooses the summary layout and the header texts, and sets the flags that later pick the
		/// message builder. Every path returns true, so the page never refuses to open.
		/// </summary>
		protected override bool initPage()
		{
			// The echo-curve-storage navigator takes the P3 layout with echoStorage set to true;
			// any other navigator is treated as a DeviceTrendNavigator.
			if(navigator is EchoCurveStorageNavigator)
			{
				// isP3 is set to true so that StartAsynchronousAction enters the P3 path, which
				// checks the navigator type again and sends the echo-curve message instead of the
				// trend message.
				this.isP3 = true;
				this.isProTrac = false;
				this.panelPicture.Height = 76;
				showTrendSettingsPlicsP3(this.rtBox1, this.arg, true);
				labelInfo.Text = this.arg.Dictionary.Text("devA_sId_469");
				labelInfo2.Text = this.arg.Dictionary.Text("devA_sId_263") + " " + this.arg.Dictionary.Text("devA_sId_476");
			}
			else
			{
				// The cast uses "as", so a navigator of any other type gives null here, and
				// reading isP3 from it throws a NullReferenceException.
				this.isP3 = (navigator as DeviceTrendNavigator).isP3;
				this.isProTrac = (navigator as DeviceTrendNavigator).isProTrac;

				this.panelPicture.Height = 76;
				// P3 is tested before ProTrac, so if the navigator reports both, the P3 layout
				// wins. StartAsynchronousAction uses the same order, so the summary shown and the
				// message sent stay matched.
				if (this.isP3)
				{
					showTrendSettingsPlicsP3(this.rtBox1, this.arg, false);
					labelInfo.Text = this.arg.Dictionary.Text("devA_sId_207");
					labelInfo2.Text = this.arg.Dictionary.Text("devA_sId_263") + " " + this.arg.Dictionary.Text("devA_sId_477");
				}
				else if (this.isProTrac)
				{
					showTrendSettingsProTrac(this.rtBox1, this.arg);
					labelInfo.Text = this.arg.Dictionary.Text("devA_sId_207");
					labelInfo2.Text = this.arg.Dictionary.Text("devA_sId_263") + " " + this.arg.Dictionary.Text("devA_sId_477");
				}
				else
				{
					// Plics is the fallback for any device that is neither P3 nor ProTrac;
					// StartAsynchronousAction sends the P2 message for the same case.
					labelInfo.Text = this.arg.Dictionary.Text("6379");
					labelInfo2.Text = this.arg.Dictionary.Text("devA_sId_263") + " " + this.arg.Dictionary.Text("devA_sId_477");
					showTrendSettingsPlics(this.rtBox1, this.arg);
				}
			}
			return true;
		}

		/// <summary>
		/// Uses the same priority as initPage (P3, then ProTrac, then P2), so the message always
		/// matches the summary the user just saw. If initPage has not run, both flags are false and
		/// the P2 message is sent.
		/// </summary>
		public override bool StartAsynchronousAction()
		{
			if (this.isP3)
				return startAsynchronousActionP3();
			else if (this.isProTrac)
				return startAsynchronousActionProTrac();
			else
				return startAsynchronousActionP2();
		}

		/// <summary>
		/// Builds &lt;TBAction&gt;&lt;TB_000 enabled="1"&gt;&lt;STATUS …/&gt;&lt;Download
		/// …/&gt;&lt;/TB_000&gt;&lt;/TBAction&gt;. Download carries one attribute per trend
		/// variable, named after the variable and set to its ValueStr.
		/// </summary>
		private bool startAsynchronousActionP2()
		{
			string callBackValue = "";
			int index = 0;

			System.Xml.XmlElement prop;
			System.Xml.XmlElement tbEle;
			System.Xml.XmlDocument messageXml = new System.Xml.XmlDocument();
			messageXml.LoadXml("<TBAction/>");

			// With index 0, index.ToString("00") gives "00", so the element is named "TB_000". The
			// lookup below must build the same name to find it.
			prop = messageXml.CreateElement("TB_0" + index.ToString("00"));
			prop.SetAttribute("enabled", "1");
			messageXml.DocumentElement.AppendChild(prop);

			// Looks up the block element it just appended, by path, so that STATUS and Download
			// can be nested inside it.
			tbEle = (System.Xml.XmlElement)messageXml.SelectSingleNode("TBAction/TB_0" + index.ToString("00"));

			// STATUS always carries valueStr "1" and empty format and status attributes. This part
			// of the message does not depend on any variable.
			prop = messageXml.CreateElement("STATUS");
			prop.SetAttribute("enabled", "1");
			prop.SetAttribute("valueStr", "1");
			prop.SetAttribute("valueStrFm", "");
			prop.SetAttribute("status", "");
			tbEle.AppendChild(prop);

			// The attribute order below only decides the order in the serialized XML. Each name is
			// read with GetVariable, so every one of these variables is expected to exist in
			// arg.Variables.
			prop = messageXml.CreateElement("Download");

			string namePar = "TrendStartConditionSel";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendStopConditionSel";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendModeSel";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendTemperatureRecording";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendStartConditionEnabled";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendStopConditionEnabled";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendSamplerateSel";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendTriggerDifference";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendTriggerDifferenceShow";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendStartConditionThreshold";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendStartConditionThresholdShow";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendStopConditionThreshold";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendStopConditionThresholdShow";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendValueSel";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendMeasValNr";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendMeasValSelect";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendStopIfFull";

			// TrendStopIfFull is the last attribute. Download is appended to the block only after
			// all attributes are set.
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			tbEle.AppendChild(prop);
			
			// onAction fills callBackValue by ref. Any reply except "1" is treated as a failed
			// start: the error text 4218 is shown and false is returned. A successful start is
			// completed later in CallbackMessage.
			this.onAction("DeviceTrend", messageXml.OuterXml, ref callBackValue);

			if (callBackValue != "1")
			{
				this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("4218"));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Uses the same TBAction/TB_000/STATUS envelope as the P2 builder, but the Download
		/// attributes use the fixed ProTrac names with TrendBaseRecordSettings_ and
		/// TrendExtendedRecordSettings_ prefixes. These are the same variables that
		/// showTrendSettingsProTrac displays.
		/// </summary>
		private bool startAsynchronousActionProTrac()
		{
			string callBackValue = "";
			int index = 0;

			System.Xml.XmlElement prop;
			System.Xml.XmlElement tbEle;
			System.Xml.XmlDocument messageXml = new System.Xml.XmlDocument();
			messageXml.LoadXml("<TBAction/>");

			prop = messageXml.CreateElement("TB_0" + index.ToString("00"));
			prop.SetAttribute("enabled", "1");
			messageXml.DocumentElement.AppendChild(prop);

			// This literal path matches the "TB_0" + "00" name built just above only while index
			// stays 0.
			tbEle = (System.Xml.XmlElement)messageXml.SelectSingleNode("TBAction/TB_000");

			prop = messageXml.CreateElement("STATUS");
			prop.SetAttribute("enabled", "1");
			prop.SetAttribute("valueStr", "1");
			prop.SetAttribute("valueStrFm", "");
			prop.SetAttribute("status", "");
			tbEle.AppendChild(prop);

			prop = messageXml.CreateElement("Download");

			string namePar = "TrendBaseRecordSettings_SampleTime_ms";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendBaseRecordSettings_ValueDifference";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendBaseRecordSettings_RecordMode";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendBaseRecordSettings_StopMemoryFull";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendBaseRecordSettings_RecordedValues";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendBaseRecordSettings_TriggeredValue";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendExtendedRecordSettings_StartTrigger";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendExtendedRecordSettings_StopTrigger";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendExtendedRecordSettings_StartTriggerCondition";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendExtendedRecordSettings_StopTriggerCondition";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendExtendedRecordSettings_StartTriggerValue";
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = "TrendExtendedRecordSettings_StopTriggerValue";

			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			tbEle.AppendChild(prop);

			// Sent under the same "DeviceTrend" action name as the other trend messages. Success
			// is judged by the same "1" reply.
			this.onAction("DeviceTrend", messageXml.OuterXml, ref callBackValue);

			if (callBackValue != "1")
			{
				this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("4218"));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Both echo-curve storage and P3 trending arrive here with isP3 true, so the navigator
		/// type is checked a second time to tell them apart.
		/// </summary>
		private bool startAsynchronousActionP3()
		{
			if (navigator is EchoCurveStorageNavigator)
				return startEchoCurveActionP3();
			else
				return startTrendActionP3();
		}

		/// <summary>
		/// Uses a different envelope: the root element EchoCurveStorage with
		/// selection="StartRecording", and Download placed directly under the root, with no TB_000
		/// block and no STATUS element. The attribute names come from the P3Functions object found
		/// for the context's function namespace. The hard cast throws if that lookup returns
		/// another type.
		/// </summary>
		private bool startEchoCurveActionP3()
		{
			System.Xml.XmlDocument messageXml = new System.Xml.XmlDocument();
			messageXml.LoadXml("<EchoCurveStorage selection=\"StartRecording\"/>");
			System.Xml.XmlElement prop = messageXml.CreateElement("Download");

			P3Functions functions = (P3Functions)(DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace));
			string namePar = functions.GetParNameEchoStorageSampleTimes();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameEchoStorageValueDifference();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameEchoStorageRecordMode();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameEchoStorageTriggeredValue();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameEchoStorageStopMemoryFull();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			// The same name is set again further down. SetAttribute with an existing name
			// overwrites the value, so the message still holds one such attribute.
			namePar = functions.GetParNameEchoStorageStopTriggerValue();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameEchoStorageStartTrigger();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameEchoStorageStopTrigger();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameEchoStorageStartTriggerCondition();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameEchoStorageStopTriggerCondition();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameEchoStorageStartTriggerValue();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameEchoStorageStopTriggerValue();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			// The event trigger attribute appears only in the echo-curve message; the P3 trend
			// builder has no such attribute.
			namePar = functions.GetParNameEchoStorageEventTrigger();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			messageXml.DocumentElement.AppendChild(prop);

			string callBackValue = "";
			// Sent under the "EchoCurveStorage" action name. CallbackMessage handles the matching
			// echoCurveStorage job type.
			this.onAction("EchoCurveStorage", messageXml.OuterXml, ref callBackValue);

			if (callBackValue != "1")
			{
				this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("4218"));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same TBAction envelope as the P2 builder, but all attribute names come from the
		/// P3Functions getters. These are the same trend names that showTrendSettingsPlicsP3 reads
		/// when echoStorage is false.
		/// </summary>
		private bool startTrendActionP3()
		{
			string callBackValue = "";
			int index = 0;

			System.Xml.XmlElement prop;
			System.Xml.XmlElement tbEle;
			System.Xml.XmlDocument messageXml = new System.Xml.XmlDocument();
			messageXml.LoadXml("<TBAction/>");

			prop = messageXml.CreateElement("TB_0" + index.ToString("00"));
			prop.SetAttribute("enabled", "1");
			messageXml.DocumentElement.AppendChild(prop);

			tbEle = (System.Xml.XmlElement)messageXml.SelectSingleNode("TBAction/TB_000");

			prop = messageXml.CreateElement("STATUS");
			prop.SetAttribute("enabled", "1");
			prop.SetAttribute("valueStr", "1");
			prop.SetAttribute("valueStrFm", "");
			prop.SetAttribute("status", "");
			tbEle.AppendChild(prop);

			prop = messageXml.CreateElement("Download");

			P3Functions functions = (P3Functions)(DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace));
			string namePar = functions.GetParNameTrendSampleTimeMs();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameTrendValueDifference();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameTrendRecordMode();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameTrendStopMemoryFull();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameTrendRecordedValues();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameTrendTriggeredValue();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameTrendStartTrigger();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameTrendStopTrigger();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameTrendStartTriggerCondition();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameTrendStopTriggerCondition();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameTrendStartTriggerValue();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			namePar = functions.GetParNameTrendStopTriggerValue();
			prop.SetAttribute(namePar, this.arg.Variables.GetVariable(namePar).ValueStr);
			tbEle.AppendChild(prop);

			this.onAction("DeviceTrend", messageXml.OuterXml, ref callBackValue);

			if (callBackValue != "1")
			{
				this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("4218"));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Handles only CommServiceResult data, and only the deviceTrend and echoCurveStorage job
		/// types, both in the same way. Whatever the data, it returns "1".
		/// </summary>
		public override string CallbackMessage(string messageType, object messageData)
		{
			if (messageData is CommServiceResult)
			{
				CommServiceResult csr = messageData as CommServiceResult;
				if (csr.JobType == CommJob.JobTypes.deviceTrend.ToString())
				{
					if (csr.Success == 1)
					{
						System.Xml.XmlDocument recXml = new System.Xml.XmlDocument();
						// An empty SpecificData skips the date update, but a successful job still
						// reaches onAsyncActionFinished.
						if (csr.SpecificData as string != "")
						{
							recXml.LoadXml(csr.SpecificData as string);

							if (recXml.DocumentElement.GetAttribute("modificationDate") != null)
							{
								// Copies the device's modification date into LastModificationDate,
								// marks that variable as allDataLoaded and sets Persistent on the
								// variable set to 0.
								this.arg.Variables.GetVariable("LastModificationDate").ValueStr = recXml.DocumentElement.GetAttribute("modificationDate");
								this.arg.Variables.GetVariable("LastModificationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                this.arg.Variables.Persistent = 0;
							}
						}
						// Only a successful result finishes the asynchronous action. On failure,
						// the code shows the error text 4218 and does not call
						// onAsyncActionFinished.
						onAsyncActionFinished(true);
					}
					else
					{
						this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("4218"));
					}
				}

                // This is a separate if rather than else-if, but the two job type names differ, so
                // at most one of the two blocks runs for a result.
                if (csr.JobType == CommJob.JobTypes.echoCurveStorage.ToString())
                {
                    if (csr.Success == 1)
                    {
                        System.Xml.XmlDocument recXml = new System.Xml.XmlDocument();
                        if (csr.SpecificData as string != "")
                        {
                            recXml.LoadXml(csr.SpecificData as string);

                            if (recXml.DocumentElement.GetAttribute("modificationDate") != null)
                            {
                                this.arg.Variables.GetVariable("LastModificationDate").ValueStr = recXml.DocumentElement.GetAttribute("modificationDate");
                                this.arg.Variables.GetVariable("LastModificationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                this.arg.Variables.Persistent = 0;
                            }
                        }
                        onAsyncActionFinished(true);
                    }
                    else
                    {
                        this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("4218"));
                    }
                }
			}

			// Returns "1" for every message, handled or not.
			return "1";
		}

		/// <summary>
		/// Fills the box with the Plics trend summary: a heading and the measured value, then the
		/// recording raster and trigger difference, then the start and stop conditions, and last
		/// the memory-full behaviour. It is public and static, so it needs only the box and the
		/// argument, not a page instance. sVarName records the variable names being read; if
		/// anything throws, the catch writes the message and those names to the debug output, and
		/// the box keeps whatever was added so far, without a RefreshText.
		/// </summary>
		public static void showTrendSettingsPlics(RTBox rtBox1, DtmMethodArgument arg)
		{
			string sVarName = "";
			try
			{
				RtSection section;
				PlicsMethods functions = (PlicsMethods)(DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace));
				string sep = "\t";
				string nl = "\n";

				rtBox1.Clear();

				sVarName = "TrendMeasValNr TrendMeasValSelect TrendValueSel";
				// Combines the three selection variables into one index, then looks for an item
				// with that index as its name in the selection list. If the list or the item is
				// missing, modeText stays empty and the row shows no mode.
				int measValSel = functions.GetDeviceTrendModeSelectionForParameter(arg.Variables.GetVariable("TrendMeasValNr").ValueInt,
					arg.Variables.GetVariable("TrendMeasValSelect").ValueInt, arg.Variables.GetVariable("TrendValueSel").ValueInt, arg.Context);
				string modeText = "";

				SelectionList sl = functions.GTrendMesswertAuswahl(arg);
				if (sl != null)
				{
					SelctionListItem itThe = sl.Items.GetItemByName(measValSel.ToString());

					if (itThe != null)
					{
						modeText = itThe.Label;
					}
				}

				// general infos on the field "current trending settings"
				section = rtBox1.Add(arg.Dictionary.Text("6376") + nl, "0");
				// Headings are added with layout "0" and set to bold 9-point text. Data rows use
				// "\t label \t value" with layout "600;3000".
				section.FontSize = 9;
				section.Bold = true;
				// GetVariableOrDefault with 0 treats a missing temperature variable as "not
				// recorded". When it is recorded, dictionary text 19 is added after a comma, e.g.
				// "<mode>,<text 19>".
				if (arg.Variables.GetVariableOrDefault("TrendTemperatureRecording", 0).ValueInt == 1)
				{
					modeText = modeText + "," + arg.Dictionary.Text("19");
				}
				section = rtBox1.Add(sep + arg.Dictionary.Text("38") + sep + modeText + nl, "600;3000");
				section = rtBox1.Add(arg.Dictionary.Text("3852") + nl, "0");
				section.FontSize = 9;
				section.Bold = true;


				// format of trending data in measurement range unit
				int valFormat = functions.TrendValueFormat(arg);

				// unit of trigger values
				sVarName = "TrendValueUnit";
				// The trigger unit string is looked up in the "VVO2" unit table from
				// TrendValueUnit. It follows every trigger difference and threshold shown below.
				string sUnit = DtmMethodsBase.UnitString(arg.Variables.GetVariable("TrendValueUnit").ValueInt, "VVO2");


				// recording mode specific output
				string info = "";
				string value = "";
				sVarName = "TrendModeSel";
				// Mode 0 shows the raster text and text 2245 for the difference. Mode 1 shows text
				// 2245 for the raster and the formatted difference with its unit. Mode 2 shows
				// both. Any other value leaves info and value empty, so the two rows are still
				// added with no text.
				switch (arg.Variables.GetVariable("TrendModeSel").ValueInt)
				{
					case 0: // databased recording
						sVarName = "TrendSamplerateSel";
						info = functions.TrendRasterText(arg.Variables.GetVariable("TrendSamplerateSel").ValueDbl);
						value = arg.Dictionary.Text("2245");
						break;
					case 1:	// triggered recording
						info = arg.Dictionary.Text("2245");
						sVarName = "TrendTriggerDifferenceShow";
						value = functions.GetFormatedValue(arg.Variables.GetVariable("TrendTriggerDifferenceShow").ValueDbl, valFormat) + " " + sUnit;
						break;
					case 2: // databased and triggered recording
						sVarName = "TrendSamplerateSel";
						info = functions.TrendRasterText(arg.Variables.GetVariable("TrendSamplerateSel").ValueDbl);
						sVarName = "TrendTriggerDifferenceShow";
						value = functions.GetFormatedValue(arg.Variables.GetVariable("TrendTriggerDifferenceShow").ValueDbl, valFormat) + " " + sUnit;
						break;
				}
				section = rtBox1.Add(sep + arg.Dictionary.Text("3855") + sep + info + nl, "600;3000");
				section = rtBox1.Add(sep + arg.Dictionary.Text("3856") + sep + value + nl, "600;3000");


				// additional conditions for start and stop
				section = rtBox1.Add(arg.Dictionary.Text("3853") + nl, "0");
				section.FontSize = 9;
				section.Bold = true;

				// start condition
				sVarName = "TrendStartConditionEnabled TrendStartConditionSel TrendStartConditionThresholdShow";
				// Builds one text from the enabled flag, the selected condition and the threshold,
				// formatted with valFormat and followed by the unit. The stop condition below uses
				// the same helper with the stop variables.
				info = functions.TriggerCondition_Value_Unit(arg,
					"TrendStartConditionEnabled", "TrendStartConditionSel", "TrendStartConditionThresholdShow", sUnit, valFormat);
				section = rtBox1.Add(sep + arg.Dictionary.Text("3858") + sep + info + nl, "600;3000");

				// stop condition
				sVarName = "TrendStopConditionEnabled TrendStopConditionSel TrendStopConditionThresholdShow";
				info = functions.TriggerCondition_Value_Unit(arg, 
					"TrendStopConditionEnabled", "TrendStopConditionSel", "TrendStopConditionThresholdShow", sUnit, valFormat);
				// The extra newline leaves an empty line before the memory-full block.
				section = rtBox1.Add(sep + arg.Dictionary.Text("3859") + sep + info + nl + nl, "600;3000");

				// start if memory is full mode
				if (arg.Variables.GetVariable("TrendStopIfFull").ValueInt == 1)
				{
					// A TrendStopIfFull value of 1 selects text 5253; any other value selects text
					// 2245.
					info = arg.Dictionary.Text("5253");
				}
				else
				{
					info = arg.Dictionary.Text("2245");
				}
				// The heading row has an empty value column; the setting itself goes on the next
				// row.
				section = rtBox1.Add(sep + arg.Dictionary.Text("6380") + sep + nl, "600;3000");
				section = rtBox1.Add(sep + arg.Dictionary.Text("6381") + sep + info + nl, "600;3000");

				// Called once after all sections are added, so the box is redrawn one time.
				rtBox1.RefreshText();
			}
			catch (Exception ex)
			{
				Debug.WriteLine("showTrendSettingsPlics Error: " + ex.Message, "DeviceTrendPageFinal");
				Debug.WriteLine("Failed Parameter = " + sVarName);
			}
		}

		/// <summary>
		/// Draws the P3 summary for both trending and echo-curve storage. With echoStorage set,
		/// every parameter name is switched to its echo-storage getter, the unit comes from
		/// EchoStorage_TriggerUnit, and the event trigger name is set. The recorded-values name has
		/// no echo version, which is why that row appears only for trending.
		/// </summary>
		public static void showTrendSettingsPlicsP3(RTBox rtBox1, DtmMethodArgument arg, bool echoStorage)
		{
			P3Functions functions = (P3Functions)(DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace));
			string parNameTrendSampleTimeMs = functions.GetParNameTrendSampleTimeMs();
			string parNameTrendValueDifference = functions.GetParNameTrendValueDifference();
			string parNameTrendRecordMode = functions.GetParNameTrendRecordMode();
			string parNameTrendTriggeredValue = functions.GetParNameTrendTriggeredValue();
			string parNameTrendStartTriggerValue = functions.GetParNameTrendStartTriggerValue();
			string parNameTrendStopTriggerValue = functions.GetParNameTrendStopTriggerValue();
			string parNameTrendStartTriggerCondition = functions.GetParNameTrendStartTriggerCondition();
			string parNameTrendStopTriggerCondition = functions.GetParNameTrendStopTriggerCondition();
			string parNameTrendStopMemoryFull = functions.GetParNameTrendStopMemoryFull();
			string parNameTrendStopTrigger = functions.GetParNameTrendStopTrigger();
			string parNameTrendStartTrigger = functions.GetParNameTrendStartTrigger();
			string parNameTrendRecordedValues = functions.GetParNameTrendRecordedValues();
			string parNameTrendUnit = "TrendTriggerUnit";
			// Stays empty unless echoStorage is set. It is read only in the echo-curve branch
			// further down, which requires echoStorage.
			string parNameTrendEventTrigger = "";
			if(echoStorage)
			{
				parNameTrendTriggeredValue = functions.GetParNameEchoStorageTriggeredValue();
				parNameTrendSampleTimeMs = functions.GetParNameEchoStorageSampleTimes();
				parNameTrendValueDifference = functions.GetParNameEchoStorageValueDifference();
				parNameTrendRecordMode = functions.GetParNameEchoStorageRecordMode();
				parNameTrendStartTriggerValue = functions.GetParNameEchoStorageStartTriggerValue();
				parNameTrendStopTriggerValue = functions.GetParNameEchoStorageStopTriggerValue();
				parNameTrendStartTriggerCondition = functions.GetParNameEchoStorageStartTriggerCondition();
				parNameTrendStopTriggerCondition = functions.GetParNameEchoStorageStopTriggerCondition();
				parNameTrendStopMemoryFull = functions.GetParNameEchoStorageStopMemoryFull();
				parNameTrendStopTrigger = functions.GetParNameEchoStorageStopTrigger();
				parNameTrendStartTrigger = functions.GetParNameEchoStorageStartTrigger();
				parNameTrendUnit = "EchoStorage_TriggerUnit";
				parNameTrendEventTrigger = functions.GetParNameEchoStorageEventTrigger();
			}

			RtSection section;
			string sep = "\t";
			string nl = "\n";

			rtBox1.Clear();

			#region recorded values
			if(!echoStorage)
			{
				int recValues = arg.Variables.GetVariable(parNameTrendRecordedValues).ValueInt;
				string recValuesStr = functions.GetTrendRecordedValuesNames(recValues, false, arg);
				section = rtBox1.Add(nl + sep + arg.Dictionary.Text("devA_sId_340") + sep + recValuesStr + nl + nl, "500;4000");
			}
			else
			{
				// Echo storage has no recorded-values row, so a bare newline keeps the next block
				// at the same vertical position.
				section = rtBox1.Add(nl, "500;4000");
			}
			#endregion

			#region start trigger
			section = rtBox1.Add(sep + arg.Dictionary.Text("devB_sId_1") + nl, "500;4000");
			// The formatted triggered-value text is shown here only when the record mode is not 0.
			// It is also passed to both trigger-condition texts below.
			string synchroSourceStr = DocumentationUtil.FormattedVariableValue(parNameTrendTriggeredValue, arg);
			if (arg.Variables.GetVariable(parNameTrendRecordMode).ValueInt != 0)
				section = rtBox1.Add(sep + arg.Dictionary.Text("devB_sId_130711_090557") + sep + synchroSourceStr + nl, "700;4000");
			
			// The unit table comes from the device type data. sUnit is appended to the value
			// difference and to the trigger conditions.
			UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string sUnit = ul.Unit(arg.Variables.GetVariable(parNameTrendUnit).ValueInt);

			string info = "";
			string value = "";
			// Turns the triggered-value index into a one-bit mask: an index of 2 gives 1 << 2 = 4.
			// TrendRecordedValuesFormatInfo uses the mask with the unit to choose the number
			// format.
			uint UnitTrendValue = (uint)(1 << arg.Variables.GetVariable(parNameTrendTriggeredValue).ValueInt);
			int valFormat = functions.TrendRecordedValuesFormatInfo(arg, UnitTrendValue, arg.Variables.GetVariable(parNameTrendUnit).ValueInt);
			// Only modes 0 and 2 fill value with the sample time, and only modes 1 and 2 fill info
			// with the value difference. Mode 1 shows text 2245 as the raster.
			switch (arg.Variables.GetVariable(parNameTrendRecordMode).ValueInt)
			{
				case 0: // time based recording
					// The sample time is formatted first through its parameter-list entry. If that
					// returns an empty string, the code formats the number itself: echo storage
					// already holds seconds, and trending holds milliseconds, so 2500 becomes "2.5
					// s". ToString("0.0") uses the current culture's decimal separator.
					value = DocumentationUtil.FormattedVariableValue(arg.Variables.GetVariable(parNameTrendSampleTimeMs), arg.Context, arg.Variables,
						arg.ParameterList.Items.GetItemByName(parNameTrendSampleTimeMs), arg.Dictionary, 0, "");
					if(value == "")
					{
						if(echoStorage)
							value = ((arg.Variables.GetVariable(parNameTrendSampleTimeMs)).ValueDbl).ToString("0.0") + " s";
						else
							value = ((arg.Variables.GetVariable(parNameTrendSampleTimeMs)).ValueDbl / 1000).ToString("0.0") + " s";
					}
					info = arg.Dictionary.Text("2245");
					break;
				case 1:	// triggered recording
					value = arg.Dictionary.Text("2245");
					info = functions.GetFormatedValue(arg.Variables.GetVariable(parNameTrendValueDifference).ValueDbl, valFormat) + " " + sUnit;
					break;
				case 2: // time and triggered recording
					value = DocumentationUtil.FormattedVariableValue(arg.Variables.GetVariable(parNameTrendSampleTimeMs), arg.Context, arg.Variables,
						arg.ParameterList.Items.GetItemByName(parNameTrendSampleTimeMs), arg.Dictionary, 0, "");
					if(value == "")
					{
						if(echoStorage)
							value = ((arg.Variables.GetVariable(parNameTrendSampleTimeMs)).ValueDbl).ToString("0.0") + " s";
						else
							value = ((arg.Variables.GetVariable(parNameTrendSampleTimeMs)).ValueDbl / 1000).ToString("0.0") + " s";
					}
					info = functions.GetFormatedValue(arg.Variables.GetVariable(parNameTrendValueDifference).ValueDbl, valFormat) + " " + sUnit;
					break;
			}
			// The raster row is always added; the difference or trigger rows follow only for modes
			// above 0.
			section = rtBox1.Add(sep + arg.Dictionary.Text("3855") + sep + value + nl, "700;4000");
			if (arg.Variables.GetVariable(parNameTrendRecordMode).ValueInt > 0)
			{
				// Echo storage whose triggered value is 2 (echo curves) replaces the difference
				// row with event trigger rows. Each of those rows shows dictionary text 6312.
				if(echoStorage && arg.Variables.GetVariable(parNameTrendTriggeredValue).ValueInt == 2)	// echo curves
				{
					section = rtBox1.Add(nl, "");
					// Value 0 adds only the start row, 1 only the stop row, and 2 both. Any other
					// value adds neither, leaving just the two blank lines.
					switch(arg.Variables.GetVariable(parNameTrendEventTrigger).ValueInt)
					{
						case 0:	// start trigger
							value = arg.Dictionary.Text("6312");
							section = rtBox1.Add(sep + arg.Dictionary.Text("devA_sId_467") + sep + value + nl, "500;4000");
							break;
						case 1:	// stop trigger
							info = arg.Dictionary.Text("6312");
							section = rtBox1.Add(sep + arg.Dictionary.Text("devA_sId_468") + sep + info + nl, "500;4000");
							break;
						case 2:	// start and stop trigger
							value = arg.Dictionary.Text("6312");
							info = arg.Dictionary.Text("6312");
							section = rtBox1.Add(sep + arg.Dictionary.Text("devA_sId_467") + sep + value + nl, "500;4000");
							section = rtBox1.Add(sep + arg.Dictionary.Text("devA_sId_468") + sep + info + nl, "500;4000");
							break;
					}
					section = rtBox1.Add(nl, "");
				}
				else
				{
					section = rtBox1.Add(sep + arg.Dictionary.Text("3856") + sep + info + nl + nl, "700;4000");
				}
			}
			#endregion

			// The condition reduces to "not (echo storage with triggered value 2)". The start and
			// stop conditions are therefore skipped exactly where the event trigger rows were
			// shown.
			if(!echoStorage || (echoStorage && !(arg.Variables.GetVariable(parNameTrendTriggeredValue).ValueInt == 2)))
			{
			#region trending condition
				// Builds one text from the trigger parameter, its condition and its value, using
				// the unit, the triggered-value text and valFormat. The stop line uses the same
				// call with the stop names.
				value = functions.TriggerCondition_ParameterName_Value_Unit(arg,
					parNameTrendStartTrigger, parNameTrendStartTriggerCondition, parNameTrendStartTriggerValue,  sUnit, synchroSourceStr, valFormat);
				section = rtBox1.Add(sep + arg.Dictionary.Text("3858") + sep + value + nl, "500;4000");
				value = functions.TriggerCondition_ParameterName_Value_Unit(arg,
					parNameTrendStopTrigger, parNameTrendStopTriggerCondition, parNameTrendStopTriggerValue,  sUnit, synchroSourceStr, valFormat);
				section = rtBox1.Add(sep + arg.Dictionary.Text("3859") + sep + value + nl + nl, "500;4000");
			#endregion
			}

			#region memory full
			// A memory-full value of 1 selects text 5253; any other value selects text 2245, the
			// same rule as in the Plics summary.
			if(arg.Variables.GetVariable(parNameTrendStopMemoryFull).ValueInt == 1)
			{
				value = arg.Dictionary.Text("5253");
			}
			else
			{
				value = arg.Dictionary.Text("2245");
			}
			section = rtBox1.Add(sep + arg.Dictionary.Text("6380") + sep + nl, "500;4000");
			section = rtBox1.Add(sep + arg.Dictionary.Text("6381") + sep + value + nl, "500;4000");
			#endregion memory full


			rtBox1.RefreshText();
		}

		/// <summary>
		/// Uses the same heading and row layout as the Plics summary, with fixed ProTrac variable
		/// names. The functions object is created directly here, not looked up by namespace, and
		/// the unit comes from TrendTriggerUnit. There is no try/catch, so a failed lookup throws
		/// to the caller.
		/// </summary>
		public static void showTrendSettingsProTrac(RTBox rtBox1, DtmMethodArgument arg)	
		{
			ProTracFunctions functions = new ProTracFunctions();

			RtSection section;
			string sep = "\t";
			string nl = "\n";

			rtBox1.Clear();

			#region recorded values
			int recValues = arg.Variables.GetVariable("TrendBaseRecordSettings_RecordedValues").ValueInt;
			string recValuesStr = functions.GetTrendRecordedValuesNames(recValues, false, arg);
			#endregion

			#region linearized level
			string synchroSourceStr = DocumentationUtil.FormattedVariableValue("TrendBaseRecordSettings_TriggeredValue", arg);
			#endregion

			section = rtBox1.Add(arg.Dictionary.Text("6376") + nl, "0");
			section.FontSize = 9;
			section.Bold = true;
			// The first section lists the recorded values and the triggered-value text, both
			// computed above.
			section = rtBox1.Add(sep + arg.Dictionary.Text("38") + sep + recValuesStr + nl, "600;3000");
			section = rtBox1.Add(sep + arg.Dictionary.Text("devA_sId_450") + sep + synchroSourceStr + nl, "600;3000");

			section = rtBox1.Add(arg.Dictionary.Text("3852") + nl, "0");
			section.FontSize = 9;
			section.Bold = true;

			UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string sUnit = ul.Unit(arg.Variables.GetVariable("TrendTriggerUnit").ValueInt);


			string info = "";
			string value = "";
			// Converts the stored milliseconds to seconds for TrendRasterText, e.g. 500 ms gives
			// 0.5.
			double sampleTimeS = arg.Variables.GetVariable("TrendBaseRecordSettings_SampleTime_ms").ValueDbl / 1000;
			// Mode 0 shows the raster and text 2245, mode 1 shows text 2245 and the difference,
			// and mode 2 shows both. Other values leave both rows empty.
			switch (arg.Variables.GetVariable("TrendBaseRecordSettings_RecordMode").ValueInt)
			{
				case 0: // time based recording
					info = functions.TrendRasterText(sampleTimeS);
					value = arg.Dictionary.Text("2245");
					break;
				case 1:	// triggered recording
					info = arg.Dictionary.Text("2245");
                    value = arg.Variables.GetVariable("TrendBaseRecordSettings_ValueDifference").ValueStr + " " + sUnit; // fallback if ToFloat nan is produce e.g. negative 0 produce nan
					break;
				case 2: // time and triggered recording
					info = functions.TrendRasterText(sampleTimeS);
                    value = arg.Variables.GetVariable("TrendBaseRecordSettings_ValueDifference").ValueStr + " " + sUnit; // fallback if ToFloat nan is produce e.g. negative 0 produce nan
					break;
			}
			section = rtBox1.Add(sep + arg.Dictionary.Text("3855") + sep + info + nl, "600;3000");
			section = rtBox1.Add(sep + arg.Dictionary.Text("3856") + sep + value + nl, "600;3000");

			section = rtBox1.Add(arg.Dictionary.Text("3853") + nl, "0");
			section.FontSize = 9;
			section.Bold = true;

			// start condition
			info = functions.TriggerCondition_ParameterName_Value_Unit(arg, "TrendExtendedRecordSettings_StartTrigger", "TrendExtendedRecordSettings_StartTriggerCondition", "TrendExtendedRecordSettings_StartTriggerValue", sUnit, synchroSourceStr);
			// The start and stop condition texts are built from the parameter, condition and value
			// names together with the unit and the triggered-value text. The stop line adds an
			// extra newline before the memory-full block.
			section = rtBox1.Add(sep + arg.Dictionary.Text("3858") + sep + info + nl, "600;3000");

			// stop condition
			info = functions.TriggerCondition_ParameterName_Value_Unit(arg, "TrendExtendedRecordSettings_StopTrigger", "TrendExtendedRecordSettings_StopTriggerCondition", "TrendExtendedRecordSettings_StopTriggerValue", sUnit, synchroSourceStr);
			section = rtBox1.Add(sep + arg.Dictionary.Text("3859") + sep + info + nl + nl, "600;3000");

			// start if memory is full mode
			if (arg.Variables.GetVariable("TrendBaseRecordSettings_StopMemoryFull").ValueInt == 1)
			{
				// A StopMemoryFull value of 1 selects text 5253; any other value selects text
				// 2245.
				info = arg.Dictionary.Text("5253");
			}
			else
			{
				info = arg.Dictionary.Text("2245");
			}
			section = rtBox1.Add(sep + arg.Dictionary.Text("6380") + sep + nl, "600;3000");
			section = rtBox1.Add(sep + arg.Dictionary.Text("6381") + sep + info + nl, "600;3000");

			// Called once at the end, after every row is added, to redraw the box.
			rtBox1.RefreshText();
		}
	}
}
