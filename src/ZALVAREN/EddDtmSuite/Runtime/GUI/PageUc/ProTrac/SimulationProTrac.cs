/*
 * Lets the user pick one of the device's measured values and switch a simulation of it on or off.
 * The chosen value is sent as a Simulation XML string through DoActions("SetCommJobData").
 * AddInitialisation fills sgMsgSimuList and mwList in step and leaves everything disabled.
 * ServiceCallback then stores every dynamic-values result in dynInfo. On the first such result,
 * CheckSimulation reads back which value the device is already simulating and enables the
 * controls. SetNewMeasValue chooses the text box or one of the three dropdowns for the selected
 * value and fills it from dynInfo, so it must run after dynInfo is set to show real data.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	/// <summary>
	/// Zusammenfassung für SimulationProTrac.
	/// </summary>
	public class SimulationProTrac: specialPagePict
	{
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgMsgSimuList;
		private ZALVAREN.EddDtmSuite.sgControls.sgButton sgCmdActivate;
		private ZALVAREN.EddDtmSuite.sgControls.sgButton sgCmdChange;
		private XmlElement dynInfo;
		private ZalvarenSubDeviceId id;
		private ZalvarenSubDeviceId.MeasuringTypes mpType;
        /// <summary>
        /// Names of the selectable measured values, in the same order as the sgMsgSimuList entries.
        /// A dropdown id is therefore directly an index here, and it is also the id attribute that
        /// SetSimulationXml writes.
        /// </summary>
        private ArrayList mwList;
        /// <summary>
        /// True while a simulation is active on this page. It decides which controls are enabled,
        /// whether incoming values overwrite the input, and whether SetSimulationXml marks the
        /// selected entry as enabled.
        /// </summary>
        private bool chkSimu = false;
		/// <summary>
		/// Set at the end of AddInitialisation and cleared by CheckSimulation, so the device's
		/// existing simulation state is read back only on the first dynamic-values callback.
		/// </summary>
		private bool startFlag = false;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgDigital;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgSimuInput1;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgRelais;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgSwitching;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SimulationProTrac()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose; base.Dispose runs in both
			// cases.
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
		private void InitializeComponent() {
			this.sgMsgSimuList = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgCmdActivate = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
			this.sgSimuInput1 = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgCmdChange = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
			this.sgRelais = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgDigital = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgSwitching = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.panelParameter.SuspendLayout();
			// 
			// panelParameter
			// 
			this.panelParameter.Controls.Add(this.sgSwitching);
			this.panelParameter.Controls.Add(this.sgCmdChange);
			this.panelParameter.Controls.Add(this.sgCmdActivate);
			this.panelParameter.Controls.Add(this.sgMsgSimuList);
			this.panelParameter.Controls.Add(this.sgRelais);
			this.panelParameter.Controls.Add(this.sgDigital);
			this.panelParameter.Controls.Add(this.sgSimuInput1);
			this.panelParameter.Name = "panelParameter";
			this.panelParameter.Size = new System.Drawing.Size(512, 220);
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
			this.panelPict.Name = "panelPict";
			// 
			// pictureHeader
			// 
			this.pictureHeader.Name = "pictureHeader";
			// 
			// sgMsgSimuList
			// 
			this.sgMsgSimuList.CurrentValue = null;
			this.sgMsgSimuList.CurrentValueId = -1;
			this.sgMsgSimuList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgMsgSimuList.HelpLink = null;
			this.sgMsgSimuList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indented;
			this.sgMsgSimuList.Label = "Messgröße";
			this.sgMsgSimuList.Location = new System.Drawing.Point(12, 24);
			this.sgMsgSimuList.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgMsgSimuList.MeasValueStatusSymbolInfo = "";
			this.sgMsgSimuList.Name = "sgMsgSimuList";
			this.sgMsgSimuList.Size = new System.Drawing.Size(512, 24);
			this.sgMsgSimuList.Sorted = false;
			this.sgMsgSimuList.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgMsgSimuList.TabIndex = 5;
			this.sgMsgSimuList.ToolTip = null;
			this.sgMsgSimuList.ToolTipStatus = null;
			this.sgMsgSimuList.ValueChanged += new System.EventHandler(this.sgMsgSimuList_ValueChanged);
			// 
			// sgCmdActivate
			// 
			this.sgCmdActivate.ButtonText = "aktivieren";
			this.sgCmdActivate.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgCmdActivate.HelpLink = null;
			this.sgCmdActivate.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Standard;
			this.sgCmdActivate.Label = null;
			this.sgCmdActivate.Location = new System.Drawing.Point(12, 60);
			this.sgCmdActivate.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgCmdActivate.MeasValueStatusSymbolInfo = "";
			this.sgCmdActivate.Name = "sgCmdActivate";
			this.sgCmdActivate.Size = new System.Drawing.Size(512, 24);
			this.sgCmdActivate.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgCmdActivate.TabIndex = 6;
			this.sgCmdActivate.ToolTip = null;
			this.sgCmdActivate.ToolTipStatus = null;
			this.sgCmdActivate.Click += new System.EventHandler(this.sgCmdActivate_click);
			// 
			// sgSimuInput1
			// 
			this.sgSimuInput1.CurrentUnit = "";
			this.sgSimuInput1.CurrentValue = null;
			this.sgSimuInput1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgSimuInput1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Number;
			this.sgSimuInput1.FormatInfo = 0;
			this.sgSimuInput1.HelpLink = null;
			this.sgSimuInput1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indented;
			this.sgSimuInput1.Label = "Simulationswert";
			this.sgSimuInput1.Location = new System.Drawing.Point(12, 102);
			this.sgSimuInput1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgSimuInput1.MeasValueStatusSymbolInfo = "";
			this.sgSimuInput1.Name = "sgSimuInput1";
			this.sgSimuInput1.Readonly = false;
			this.sgSimuInput1.Size = new System.Drawing.Size(512, 24);
			this.sgSimuInput1.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgSimuInput1.TabIndex = 7;
			this.sgSimuInput1.ToolTip = null;
			this.sgSimuInput1.ToolTipStatus = null;
			this.sgSimuInput1.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgSimuInput1.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgSimuInput1.ValueChanged += new System.EventHandler(this.sgSimuInput1_ValueChanged);
			// 
			// sgCmdChange
			// 
			this.sgCmdChange.ButtonText = "";
			this.sgCmdChange.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgCmdChange.HelpLink = null;
			this.sgCmdChange.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Standard;
			this.sgCmdChange.Label = null;
			this.sgCmdChange.Location = new System.Drawing.Point(12, 138);
			this.sgCmdChange.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgCmdChange.MeasValueStatusSymbolInfo = "";
			this.sgCmdChange.Name = "sgCmdChange";
			this.sgCmdChange.Size = new System.Drawing.Size(512, 24);
			this.sgCmdChange.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgCmdChange.TabIndex = 8;
			this.sgCmdChange.Tag = "ändern";
			this.sgCmdChange.ToolTip = null;
			this.sgCmdChange.ToolTipStatus = null;
			this.sgCmdChange.Click += new System.EventHandler(this.sgCmdChange_Click);
			// 
			// sgRelais
			// 
			this.sgRelais.CurrentValue = null;
			this.sgRelais.CurrentValueId = -1;
			this.sgRelais.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgRelais.HelpLink = null;
			this.sgRelais.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indented;
			this.sgRelais.Label = null;
			this.sgRelais.Location = new System.Drawing.Point(12, 102);
			this.sgRelais.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgRelais.MeasValueStatusSymbolInfo = "";
			this.sgRelais.Name = "sgRelais";
			this.sgRelais.Size = new System.Drawing.Size(512, 24);
			this.sgRelais.Sorted = false;
			this.sgRelais.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgRelais.TabIndex = 9;
			this.sgRelais.ToolTip = null;
			this.sgRelais.ToolTipStatus = null;
			// 
			// sgDigital
			// 
			this.sgDigital.CurrentValue = null;
			this.sgDigital.CurrentValueId = -1;
			this.sgDigital.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgDigital.HelpLink = null;
			this.sgDigital.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indented;
			this.sgDigital.Label = "Schaltzustand";
			this.sgDigital.Location = new System.Drawing.Point(12, 102);
			this.sgDigital.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgDigital.MeasValueStatusSymbolInfo = "";
			this.sgDigital.Name = "sgDigital";
			this.sgDigital.Size = new System.Drawing.Size(512, 24);
			this.sgDigital.Sorted = false;
			this.sgDigital.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgDigital.TabIndex = 16;
			this.sgDigital.ToolTip = null;
			this.sgDigital.ToolTipStatus = null;
			// 
			// sgSwitching
			// 
			this.sgSwitching.CurrentValue = null;
			this.sgSwitching.CurrentValueId = -1;
			this.sgSwitching.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgSwitching.HelpLink = null;
			this.sgSwitching.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indented;
			this.sgSwitching.Label = null;
			this.sgSwitching.Location = new System.Drawing.Point(12, 102);
			this.sgSwitching.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgSwitching.MeasValueStatusSymbolInfo = "";
			this.sgSwitching.Name = "sgSwitching";
			this.sgSwitching.Size = new System.Drawing.Size(512, 24);
			this.sgSwitching.Sorted = false;
			this.sgSwitching.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
			this.sgSwitching.TabIndex = 17;
			this.sgSwitching.ToolTip = null;
			this.sgSwitching.ToolTipStatus = null;
			// 
			// SimulationProTrac
			// 
			this.Name = "SimulationProTrac";
			this.Size = new System.Drawing.Size(512, 444);
			this.Resize += new System.EventHandler(this.SimulationProTrac_Resize);
			this.panelParameter.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Builds the page: translated labels, the fixed two-entry dropdowns for relay, switching
		/// and digital state, and the list of measured values the device configuration uses.
		/// Returning true signals that initialisation succeeded.
		/// </summary>
		protected override bool AddInitialisation()
		{
            SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId,blockNo.ToString()));

			initPicture (pg);
			showPicture ();
			setHelpId (Controls);
            mwList = new ArrayList();

            sgMsgSimuList.Label = dictionary.Text("2606");
            sgCmdActivate.ButtonText = dictionary.Text("authorA_sId_121112_163323");
            sgCmdChange.ButtonText = dictionary.Text("authorA_sId_72");
            sgSimuInput1.Label = dictionary.Text("authorB_sId_166");
            sgRelais.Label = dictionary.Text("10131");
            sgDigital.Label = dictionary.Text("7662");
            sgSwitching.Label = dictionary.Text("authorA_sId_111102_171959");
            sgRelais.Add(0,dictionary.Text("31164"));
            sgRelais.Add(1, dictionary.Text("31310"));
            sgSwitching.Add(0, dictionary.Text("AuthorA_sId_160504_140722"));
            sgSwitching.Add(1, dictionary.Text("AuthorA_sId_160504_140715"));
            sgDigital.Add(0, dictionary.Text("authorB_sId_183"));
            sgDigital.Add(1, dictionary.Text("authorB_sId_182"));
            sgRelais.Visible = false;
            sgSwitching.Visible = false;
            sgDigital.Visible = false;
			DtmMethodArgument dma = new DtmMethodArgument(devData, context, dictionary);
			ProTracFunctions ptf = new ProTracFunctions();

			// The sub-device id string gives the bus type, which later picks the lookup branch in
			// SetNewMeasValue and CheckSimulation. Its measuring type is kept for the flow
			// conversion in SetSimulationXml.
			id = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
			mpType = id.MeasType;
			
            // count is both the dropdown id and the mwList position, and each branch adds to both
            // before incrementing, so the two stay aligned. For example, with only process value
            // and relay in use, ids are 0 CountRate, 1 ProcessValue, 2 RelayOut.
            int count=0;
			sgMsgSimuList.Add(count, dictionary.Text("authorA_sId_452"));
			mwList.Add ("CountRate");
            count++;

			if (ptf.ProcessValueUsed(dma))
			{
				sgMsgSimuList.Add(count, dictionary.Text("7688"));
				mwList.Add ("ProcessValue");
                count++;
            }
			if(ptf.IsAnalogInputUsed(dma))
			{
				sgMsgSimuList.Add(count, dictionary.Text("authorB_sId_97"));
				mwList.Add ("AnalogIn");
                count++;
            }
			// Digital input gets one DigitalIn entry whether it is used for switching or
			// frequency. The readers decide later between the DigitalInBool and DigitalIn dynamic
			// values.
			if(ptf.IsDigitalInputUsed(dma))
			{
				sgMsgSimuList.Add(count, dictionary.Text("7662"));
				mwList.Add ("DigitalIn");
                count++;
			}
			if(ptf.RelayValueUsed(dma))
			{
				sgMsgSimuList.Add(count, dictionary.Text("7321"));
				mwList.Add ("RelayOut");
                count++;
            }
            if(ptf.SwitchingStateValueUsed(dma))
            {
                sgMsgSimuList.Add(count, dictionary.Text("authorA_sId_111102_171959"));
                mwList.Add("SwitchingState");
                count++;
            }
            if (ptf.CurrentValueUsed(dma))
            {
                sgMsgSimuList.Add(count, dictionary.Text("3502"));
                mwList.Add("Current");
                count++;
            }

			// Selecting CountRate, which is always at id 0, keeps the mwList lookups in
			// SetNewMeasValue and checkRange away from the designer default of -1. All inputs stay
			// disabled until the first dynamic values arrive.
			sgMsgSimuList.CurrentValueId = 0;
			sgMsgSimuList.Enabled = false;
			sgCmdActivate.Enabled = false;
			sgSimuInput1.Enabled = false;
            sgRelais.Enabled = false;	
            sgSwitching.Enabled = false;
            sgDigital.Enabled = false;	
			sgCmdChange.Enabled = false;
			startFlag = true;

			minimalSize = new System.Drawing.Size(512,444);
			return true;
        }

		/// <summary>
		/// Runs once, on the first dynamic values. It enables selection and activation, then looks
		/// for DynVal entries whose simulation attribute is nonzero and, for each one, switches the
		/// page into active-simulation mode with that value selected and loaded.
		/// </summary>
		private void CheckSimulation()
        {
			int chk;
			XmlElement de = null;

			// Cleared first, so this restore is not repeated even when dynInfo is null and nothing
			// is restored.
			startFlag = false;

			sgMsgSimuList.Enabled = true;
			sgCmdActivate.Enabled = true;

			ArrayList parList = new ArrayList ();
			ProTracFunctions ptf = new ProTracFunctions();
			DtmMethodArgument dma = new DtmMethodArgument(devData, context, dictionary);

            if (dynInfo != null)
            {
				parList.Add ("CountRate");
				if (ptf.ProcessValueUsed(dma)) parList.Add("ProcessValue");
				if (ptf.IsAnalogInputUsed(dma)) parList.Add ("AnalogIn");
				// Both digital-input variants are checked by their dynamic-value names;
				// DigitalInBool is mapped back to the DigitalIn entry in the loop below.
				if (ptf.IsDigitalInputSwitchingUsed(dma)) parList.Add ("DigitalInBool");
				if (ptf.IsDigitalInputFrequencyUsed(dma)) parList.Add ("DigitalIn");
				if (ptf.RelayValueUsed(dma)) parList.Add ("RelayOut");
                if (ptf.SwitchingStateValueUsed(dma)) parList.Add ("SwitchingState");
                if (ptf.CurrentValueUsed(dma)) parList.Add("Current");
				// The profile channel names are also checked. Any name missing from mwList gives
				// index -1 below and is passed over.
				if(id.BusType == ZalvarenSubDeviceId.BusTypes.pb)
				{
					parList.Add ("PaFb1ChannelVal");
					parList.Add ("PaFb2ChannelVal");
					parList.Add ("PaFb3ChannelVal");
				}
				// On this bus type, a nonzero FfSimulationLock keeps the activate button disabled
				// and skips the restore, so the page stays in inactive mode.
				if (id.BusType == ZalvarenSubDeviceId.BusTypes.ff && devData.Variables["FfSimulationLock"].ValueInt != 0)
				{
					sgCmdActivate.Enabled = false;
				}
				else
				{
					for (int i = 0; i < parList.Count; i ++)
					{
						de = (XmlElement)dynInfo.SelectSingleNode ("DynVal[@name=\"" + parList [i] + "\"]");
						if (de != null)
						{
							// int.Parse throws FormatException if the simulation attribute is
							// absent (GetAttribute then returns "") or is not numeric.
							chk = int.Parse (de.GetAttribute ("simulation"));
							string mwName = parList [i].ToString () == "DigitalInBool" ? "DigitalIn" : parList [i].ToString ();
							int mwIndex = mwList.IndexOf (mwName);
							// Every flagged entry that is in mwList switches the page to active
							// mode. If several are flagged, the last one in parList order ends up
							// selected.
							if (chk != 0 && mwIndex >= 0)
							{
								sgMsgSimuList.CurrentValueId = mwIndex;
								sgSimuInput1.Enabled = true;
								sgRelais.Enabled = true;
								sgSwitching.Enabled = true;
								sgDigital.Enabled = true;
								sgCmdChange.Enabled = true;
								sgMsgSimuList.Enabled = false;
								sgCmdActivate.ButtonText = dictionary.Text("authorA_sId_121113_161932");
								SetNewMeasValue ();
								chkSimu = true;
							}
						}
					}
				}
            }
		}

		/// <summary>
		/// Writes one Simu element per mwList entry, with id equal to its index. Only the selected
		/// entry, and only while active with a non-null input, gets enabled="1" and the real value.
		/// For example, with [CountRate, RelayOut], RelayOut selected and relay id 1, the result is
		/// &lt;Simulation&gt;&lt;Simu enabled="0" id="0" name="CountRate" value="0" /&gt;&lt;Simu
		/// enabled="1" id="1" name="RelayOut" value="1" /&gt;&lt;/Simulation&gt;.
		/// </summary>
		private string SetSimulationXml()
		{
			XmlElement de;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml ("<Simulation/>");
			for (int i = 0; i < mwList.Count; i ++)
			{
				if (sgSimuInput1.CurrentValue != null && chkSimu == true && sgMsgSimuList.CurrentValueId == i)
				{
					de = doc.CreateElement ("Simu");
					de.SetAttribute ("enabled", "1");
					de.SetAttribute ("id", i.ToString());
					de.SetAttribute ("name", mwList[i].ToString());
					// For a Flow entry in this application type, the entered value is rescaled to
					// a 0..100 range by ChangeFlowSimuValue before sending.
					if (mpType == ZalvarenSubDeviceId.MeasuringTypes.proTrac && 
						devData.Variables["ApplicationType"].ValueInt == 2 &&
						mwList[i].ToString() == "Flow")
						de.SetAttribute ("value", ChangeFlowSimuValue (sgSimuInput1.CurrentValue.ToString()));
					else
					{
						// The value comes from whichever control is visible. If more than one were
						// visible, the later assignment would overwrite, in the order text, relay,
						// switching, digital.
						if (sgSimuInput1.Visible == true)
							de.SetAttribute ("value", sgSimuInput1.CurrentValue.ToString());
						if (sgRelais.Visible == true)
							de.SetAttribute ("value", sgRelais.CurrentValueId.ToString());
						if (sgSwitching.Visible == true)
							de.SetAttribute ("value", sgSwitching.CurrentValueId.ToString());
						if (sgDigital.Visible == true)
							de.SetAttribute ("value", sgDigital.CurrentValueId.ToString());
					}
					doc.DocumentElement.AppendChild (de);
				}
				else
				{
					de = doc.CreateElement ("Simu");
					de.SetAttribute ("enabled", "0");
					de.SetAttribute ("id", i.ToString());
					de.SetAttribute ("name", mwList[i].ToString());
					de.SetAttribute ("value", "0");
					doc.DocumentElement.AppendChild (de);
				}
			}
			return doc.OuterXml.ToString();
		}

		/// <summary>
		/// Toggles the simulation. Either way, the full XML is sent afterwards, so deactivating
		/// sends every entry with enabled="0" because chkSimu is already false by then.
		/// </summary>
		private void sgCmdActivate_click (Object sender, System.EventArgs e)
		{
			if (chkSimu == true)
			{
				sgSimuInput1.Enabled = false;
                sgRelais.Enabled = false;
                sgSwitching.Enabled = false;
                sgDigital.Enabled = false;
				sgCmdChange.Enabled = false;
				sgMsgSimuList.Enabled = true;
				sgCmdActivate.ButtonText = dictionary.Text("authorA_sId_121112_163323");
				chkSimu = false;
			}
			else
			{
				// Loads the device's current reading into the input before unlocking it, so the
				// simulation starts from the live value.
				SetNewMeasValue();
				sgSimuInput1.Enabled = true;
                sgRelais.Enabled = true;
                sgSwitching.Enabled = true;
                sgDigital.Enabled = true;
				sgCmdChange.Enabled = true;
				sgMsgSimuList.Enabled = false;
				sgCmdActivate.ButtonText = dictionary.Text("authorA_sId_121113_161932");
				chkSimu = true;
			}
			base.DoActions ("SetCommJobData", SetSimulationXml());
		}

		private void sgCmdChange_Click (Object sender, System.EventArgs e)
		{
			string errmsg = "";

			// checkRange can return false on an empty input without setting a message; the info
			// box is then shown with an empty string and nothing is sent.
			if(!checkRange(ref errmsg))
			{
				context.SpecificFunctionContext.FdtInfoBox(errmsg);
				return;
			}

			base.DoActions ("SetCommJobData", SetSimulationXml ());
		}

		/// <summary>
		/// Checks the text input against the selected value's range, taken from the parameter with
		/// the same name as the mwList entry. If no range is available, or max is not above min,
		/// any value passes.
		/// </summary>
		private bool checkRange (ref string errorMessage)
		{
			double min = 0.0;
			double max = 0.0;

			PlicsMethods pm = new PlicsMethods();

			Parameter par = paramList.Items.GetItemByName(mwList[sgMsgSimuList.CurrentValueId].ToString());

			DtmMethodArgument dma = new DtmMethodArgument(devData, context, dictionary, 0, null);

			if(pm.MeasurementValueRangeMinMax(dma, par, ref min, ref max))
			{
				// Current uses a fixed range regardless of what the device reports. For example,
				// input 25 gives the dictionary message followed by "  (3.55...22)".
				if (par.Name =="Current")
				{
					min = 3.55;
					max = 22.0;
				}

				// An empty input fails the check but leaves errorMessage unchanged.
				if(sgSimuInput1.CurrentValue == "")
				{
					return false;
				}

				if(max>min)
				{
					double val = DtmMethodsBase.DoubleParse(sgSimuInput1.CurrentValue);

					if(val > max || val < min)
					{
						errorMessage = dictionary.Text("22");
						errorMessage += "  (" + min.ToString() + "..." + max.ToString() + ")";
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Only dynamic-values results are handled, and "1" is returned in every case. While a
		/// simulation is active the displayed input is not refreshed, so the user's entry is not
		/// overwritten by live readings.
		/// </summary>
		public override string ServiceCallback(string messageType, CommServiceResult messageData)
		{
			if(messageData.JobType != CommJob.JobTypes.dynamicValues.ToString())
				return "1";

			dynInfo = (messageData.SpecificData as CsrDynValues).GetDynValues();

			if (startFlag) 
				CheckSimulation ();
            if (!chkSimu)
            {
                SetNewMeasValue();
            }

			return "1";
		}

		/// <summary>展示测量值：
		/// 根据测量值的属性设置控件(数值，枚举，继电器)
		/// </summary>
		private void SetNewMeasValue ()
		{
			// Resets the page to show the text input, then picks the DynVal element for the
			// selected entry according to bus type. It shows a dropdown instead for relay,
			// switching or boolean digital values. Bus types without a branch, or names without a
			// case, leave de null, so the input shows 0 with no unit and formatInfo 3.
			double val = 0.0;
			string unitStr = "";
			int formatInfo = 3;
			XmlElement de = null;
			ProTracFunctions ptf = new ProTracFunctions();
			UnitList ul = new UnitList(2);

			sgRelais.Visible = false;
            sgSwitching.Visible = false;
			sgDigital.Visible = false;
			sgSimuInput1.Visible = true;

			string mValType = (string)mwList[sgMsgSimuList.CurrentValueId];
			if (dynInfo != null)
			{
				switch(id.BusType)
				{
					case ZalvarenSubDeviceId.BusTypes.hart4L:
					case ZalvarenSubDeviceId.BusTypes.hart2L1:
					case ZalvarenSubDeviceId.BusTypes.hart2L2:
                        switch (mwList[sgMsgSimuList.CurrentValueId].ToString())
                        {
							case "Current":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"Current\"]");
								break;

							case "CountRate":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"CountRate\"]");
								break;

							case "ProcessValue":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"ProcessValue\"]");
								break;

							case "AnalogIn":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"AnalogIn\"]");
								break;

							case "DigitalIn":
								DtmMethodArgument dma = new DtmMethodArgument(devData, context, dictionary);
								ProTracFunctions ptf1 = new ProTracFunctions();
								// When the digital input is used for switching, the boolean value
								// and the state dropdown are used; otherwise the numeric DigitalIn
								// value is shown in the text box.
								if (ptf1.IsDigitalInputSwitchingUsed (dma))
								{
									de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"DigitalInBool\"]");
									sgDigital.Visible = true;
									sgRelais.Visible = false;
									sgSwitching.Visible = false;
									sgSimuInput1.Visible = false;
								} else {
									de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"DigitalIn\"]");
								}
								break;

							case "RelayOut":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"RelayOut\"]");
								sgRelais.Visible = true;
                                sgSwitching.Visible = false;
								sgDigital.Visible = false;
								sgSimuInput1.Visible = false;
								break;

							case "SwitchingState":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"SwitchingState\"]");
								sgRelais.Visible = false;
                                sgSwitching.Visible = true;
                                sgDigital.Visible = false;
								sgSimuInput1.Visible = false;
								break;
						}
						break;
					case ZalvarenSubDeviceId.BusTypes.pb:
                        switch (mwList[sgMsgSimuList.CurrentValueId].ToString())
                        {
							case "CountRate":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"CountRate\"]");
								break;

							case "ProcessValue":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"ProcessValue\"]");
								break;

							case "AnalogIn":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"AnalogIn\"]");
								break;

							case "RelayOut":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"RelayOut\"]");
								sgRelais.Visible = true;
                                sgSwitching.Visible = false;
								sgDigital.Visible = false;
								sgSimuInput1.Visible = false;
								break;

							case "SwitchingState":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"SwitchingState\"]");
								sgRelais.Visible = false;
                                sgSwitching.Visible = true;
                                sgDigital.Visible = false;
								sgSimuInput1.Visible = false;
								break;

							case "PaFb1ChannelVal":
							case "PaFb2ChannelVal":
							case "PaFb3ChannelVal":
								// Dropping the last three characters turns, for example,
								// "PaFb2ChannelVal" into "PaFb2Channel". That variable's string is
								// mapped by GetChannelParaName to the DynVal name to read.
								string channel = ptf.GetChannelParaName (devData.GetVariable (mValType.Substring (0, mValType.Length - 3)).ValueStr);
								de = (XmlElement)dynInfo.SelectSingleNode ("DynVal[@name=\"" + channel + "\"]");
								break;
						}

						break;

					case ZalvarenSubDeviceId.BusTypes.ff:
                        switch (mwList[sgMsgSimuList.CurrentValueId].ToString())
                        {
							case "CountRate":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"CountRate\"]");
								break;

							case "ProcessValue":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"ProcessValue\"]");
								break;

							case "AnalogIn":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"AnalogIn\"]");
								break;

							case "DigitalIn":
								DtmMethodArgument dma = new DtmMethodArgument(devData, context, dictionary);
								ProTracFunctions ptf1 = new ProTracFunctions();
								if (ptf1.IsDigitalInputSwitchingUsed (dma))
								{
                                    de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"DigitalInBool\"]");
                                    sgDigital.Visible = true;
                                    sgRelais.Visible = false;
                                    sgSimuInput1.Visible = false;
								} else {
									de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"DigitalIn\"]");
								}
								break;

							case "RelayOut":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"RelayOut\"]");
								sgRelais.Visible = true;
								sgDigital.Visible = false;
								sgSimuInput1.Visible = false;
								break;

							case "SwitchingState":
								de = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"SwitchingState\"]");
								sgRelais.Visible = false;
                                sgSwitching.Visible = true;
                                sgDigital.Visible = false;
								sgSimuInput1.Visible = false;
								break;
						}
						break;
				}
				if(de != null)
				{
					val = DtmMethodsBase.DoubleParse (de.GetAttribute ("valueStr"));
					unitStr = de.GetAttribute ("unitStr");
					// The unit string is converted to a unit number, which selects the display
					// format for the text input.
					formatInfo = ptf.FormatInfo (ul.UnitNo(unitStr));
				}
			}

			if (sgSimuInput1.Visible == true)
			{
				sgSimuInput1.CurrentValue = DocumentationUtil.FormattedValue (val, formatInfo);
				sgSimuInput1.CurrentUnit = unitStr;
			}

			// When a dropdown is shown, the raw value is also put into sgSimuInput1, because
			// SetSimulationXml requires that input to be non-null. The int cast truncates, so
			// valueStr "1" selects id 1.
			if (sgRelais.Visible == true)
			{
				sgSimuInput1.CurrentValue = val.ToString();
				sgRelais.CurrentValueId = (int)val;
			}

			if (sgSwitching.Visible == true)
            {
                sgSimuInput1.CurrentValue = val.ToString();
                sgSwitching.CurrentValueId = (int)val;
            }

			if (sgDigital.Visible == true)
			{
				sgSimuInput1.CurrentValue = val.ToString();
				sgDigital.CurrentValueId = (int)val;
			}
		}

		private void sgMsgSimuList_ValueChanged(object sender, System.EventArgs e)
		{
			SetNewMeasValue();
		}

		/// <summary>
		/// Maps a flow value linearly from [FlowScalingMin, FlowScalingMax] onto 0..100. For
		/// example, with min 10 and max 60 the factor is 2 and lowValue is -20, so 35 becomes 50.
		/// Equal min and max make the double division non-finite rather than throwing.
		/// </summary>
		private string ChangeFlowSimuValue (string flowStr)
		{
			// Scaling limits are read from the online device data, not from devData.
			InstanceVariables iv = GetOnlineDeviceData();
			DtmMethodArgument dma = new DtmMethodArgument (iv, context, dictionary);
			double flowScalingMax = dma.Variables.GetVariable ("FlowScalingMax").ValueDbl;
			double flowScalingMin = dma.Variables.GetVariable ("FlowScalingMin").ValueDbl;
			double hValue = 100.0;
			double lValue = 0.0;
			double lowValue = lValue - (hValue - lValue) / (flowScalingMax - flowScalingMin) * flowScalingMin;
			return (((hValue - lValue) / (flowScalingMax - flowScalingMin)) * 
				DtmMethodsBase.DoubleParse(flowStr) + lowValue).ToString();
		}

		/// <summary>
		/// Validates on every edit and only marks the input with an error state and tooltip.
		/// Sending is blocked separately in sgCmdChange_Click.
		/// </summary>
		private void sgSimuInput1_ValueChanged(object sender, System.EventArgs e)
		{
			string errmsg = "";

			if(!checkRange(ref errmsg))
			{
				sgSimuInput1.State = ZALVAREN.EddDtmSuite.sgControls.State.error;
				sgSimuInput1.ToolTipStatus = errmsg;
			}
			else
			{
				sgSimuInput1.State = ZALVAREN.EddDtmSuite.sgControls.State.none;
				sgSimuInput1.ToolTipStatus = "";
			}
		}

		/// <summary>
		/// Stretches each embedded control to the width of its parent panel.
		/// </summary>
		private void SimulationProTrac_Resize(object sender, System.EventArgs e)
		{
			ResizeEmbeddedControl(sgMsgSimuList, sgMsgSimuList.Parent.Width);
			ResizeEmbeddedControl(sgCmdActivate, sgCmdActivate.Parent.Width);
			ResizeEmbeddedControl(sgRelais, sgRelais.Parent.Width);
			ResizeEmbeddedControl(sgSwitching, sgRelais.Parent.Width);
			ResizeEmbeddedControl(sgDigital, sgRelais.Parent.Width);
			ResizeEmbeddedControl(sgSimuInput1, sgSimuInput1.Parent.Width);
			ResizeEmbeddedControl(sgCmdChange, sgCmdChange.Parent.Width);
		}
	}
}
