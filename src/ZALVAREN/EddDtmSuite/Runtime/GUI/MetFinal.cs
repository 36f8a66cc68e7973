/*
 * Final assistant page that shows a summary of the settings gathered by earlier wizard steps in an
 * RTBox, and starts a device job when the battery-change step is validated. initPage chooses a
 * renderer from step.Name and, for the two application steps, from the ApplicationSel variable.
 * Each renderer adds sections built from dictionary texts, instance variables and MetScanPrMethods
 * or Plicsmobile2Functions helpers, then calls RefreshText. The step, arg and navigator members
 * are inherited from AssistentPageBase, and step.BlockNo supplies the item or block number the
 * summary describes. initPage sets the mstOnly field before it calls the application renderers,
 * because they branch on it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Page in Device Assistant
	/// </summary>
	public class MetFinal : AssistentPageBase
	{
		/// <summary>
		/// Label
		/// </summary>
		private System.Windows.Forms.Label labelInfo1;
		/// <summary>
		/// RTF Edit control
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox rtBox1;
		/// <summary>
		/// True only when initPage runs for step addrFinal. It is false for appFinal and left
		/// unchanged by every other step. The four application renderers read it to choose a single
		/// item numbered by step.BlockNo instead of the application header plus items 1 to 3.
		/// </summary>
		private bool mstOnly = false;
		/// <summary>
		/// Second info line. initPage replaces its designer text with dictionary text dev1_sId_488
		/// and hides it when arg.Context reports that communication is not possible.
		/// </summary>
		private System.Windows.Forms.Label labelInfo2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public MetFinal()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// This is the standard dispose pattern: the designer container is released only on an
			// explicit Dispose call, while base.Dispose runs in both cases.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
			this.labelInfo1 = new System.Windows.Forms.Label();
			this.rtBox1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox();
			this.labelInfo2 = new System.Windows.Forms.Label();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.labelInfo2);
			this.panelPicture.Controls.Add(this.labelInfo1);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(592, 48);
			// 
			// panelEdit
			// 
			this.panelEdit.BackColor = System.Drawing.Color.White;
			this.panelEdit.Controls.Add(this.rtBox1);
			this.panelEdit.Location = new System.Drawing.Point(0, 80);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 392);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// labelInfo1
			// 
			this.labelInfo1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right;
			this.labelInfo1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelInfo1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelInfo1.Location = new System.Drawing.Point(16, 8);
			this.labelInfo1.Name = "labelInfo1";
			this.labelInfo1.Size = new System.Drawing.Size(560, 16);
			this.labelInfo1.TabIndex = 0;
			this.labelInfo1.Text = "Der Assistent hat nun alle erforderlichen Daten für das Einrichten Ihrer Anwendung" +
				" gesammelt:";
			// 
			// rtBox1
			// 
			this.rtBox1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.rtBox1.Location = new System.Drawing.Point(16, 8);
			this.rtBox1.Name = "rtBox1";
			this.rtBox1.Size = new System.Drawing.Size(560, 368);
			this.rtBox1.TabIndex = 1;
			// 
			// labelInfo2
			// 
			this.labelInfo2.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right;
			this.labelInfo2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelInfo2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelInfo2.Location = new System.Drawing.Point(16, 32);
			this.labelInfo2.Name = "labelInfo2";
			this.labelInfo2.Size = new System.Drawing.Size(560, 16);
			this.labelInfo2.TabIndex = 1;
			this.labelInfo2.Text = "Mit Fertigstellen werden alle im DTM geänderten Daten ins Gerät übernommen";
			// 
			// MetFinal
			// 
			this.Name = "MetFinal";
			this.Size = new System.Drawing.Size(592, 472);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Hook for final action on validate page
		/// </summary>
		/// <remarks>
		/// <c>returns</c> true, if validation was successful
		/// </remarks>
		public override bool ValidatePage()
		{
			// Only the battery-change step has a final action. Every other step validates without
			// a device job.
			if (step.Name == "batteryChangeFinal")
			{
				String error = null;
				// The job request blocks the GUI while it runs but still shows progress. Its type
				// is the battery exchange, and its payload is the MaxBatteryCapacity value as a
				// string, the same value showBatteryPlicsMobile2 displays.
				JobRequestData data = new JobRequestData();
				data.BlockingGui = true;
				data.HideProgress = false;
				data.JobType = CommJob.JobTypes.batteryExchangePM2;
				data.SpecificData = arg.Variables.GetVariable("MaxBatteryCapacity").ValueStr;
				// The capacity variable's status is set to allDataLoaded before the job is
				// requested, whatever the job's outcome turns out to be.
				arg.Variables.GetVariable("MaxBatteryCapacity").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

				// error is passed by reference but is not read afterwards, so ValidatePage returns
				// true even when onStartCommJob fills it in.
				onStartCommJob(data, ref error);
			}
			return true;
		}

		/// <summary>
		/// Hook für die page init before visible
		/// </summary>
		/// <remarks>
		/// return true, wenn Seite erfolgreich abgeschlossen wurde.
		/// Anderenfalls wird automatisch eine Fehlermeldung angezeigt.
		/// </remarks>
		protected override bool initPage()
		{
			// The page is fixed at 592 x 472, matching its designer size. The info panel grows
			// from its designer height of 48 to 60 pixels.
			minimumSize = new Size(592, 472);
			panelPicture.Height = 60;
			// labelInfo2 always gets text dev1_sId_488, but it is shown only while communication
			// with the device is possible.
			labelInfo2.Text = arg.Dictionary.Text("dev1_sId_488");
			labelInfo2.Visible = arg.Context.CommunicationPossible;

			// The two application steps share one set of renderers. addrFinal switches them to the
			// single-item view through mstOnly, which must be set before the switch below calls
			// them.
			if(step.Name == "appFinal" || step.Name == "addrFinal")
			{
				if (step.Name == "addrFinal")
					mstOnly = true;
				else
					mstOnly = false;

				// ApplicationSel chooses the renderer. A value outside 0 to 3 matches no case, so
				// the RTBox gets nothing and labelInfo1 keeps its designer text.
				switch (arg.Variables.GetVariable("ApplicationSel").ValueInt)
				{
					case 0: //Standard
						showStandard();
						break;
					case 1: //Interface
						showInterface();
						break;
					case 2: //Druckbehälter
						showPressVessel();
						break;
					case 3: //Dichtemessung
						showDensity();
						break;
				}
			}

		  // Each remaining step name maps to one renderer. These are separate if statements, but
		  // step.Name holds one value, so at most one of them matches. A name that matches none
		  // leaves the page with only its label texts.
		  if(step.Name == "C662Final")
		  {
			showC62Mst();
		  }
		  if(step.Name == "mailFinal")
		  {
			showMail();
		  }
		  if(step.Name == "trendFinal")
		  {
			showTrend();
		  }
		  if(step.Name == "setup391Final")
		  {
			setup391();
		  }
		  if(step.Name == "inputFinal")
		  {
				showInputPlicsMobile2();
		  }
		  if(step.Name == "batteryChangeFinal")
		  {
				showBatteryPlicsMobile2();
		  }
		  // Returns true on every path, including unknown step names and ApplicationSel values
		  // that render nothing.
		  return true;
		}

		/// <summary>
		/// show message in final page "Standard" 
		/// </summary>
		private void showStandard()
		{
			//
			// Message
			//
			RtSection sec;
			// This method needs the context's function namespace to resolve to a MetScanPrMethods
			// instance, because the cast with as yields null for any other helper set.
			MetScanPrMethods functions = (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods);

			int blockNr;
			// Despite its name, twoTabs holds a single tab character. Columns come from combining
			// it with the tab setting passed as the second argument of rtBox1.Add.
			string twoTabs = "\t";
			string lineFeed = "\n";
			// step.BlockNo must parse as an integer even when the three-item listing is shown,
			// because it is parsed here unconditionally. int.Parse throws on empty or non-numeric
			// text.
			int restartBlock = int.Parse(step.BlockNo);

			//result page, this application was done
			if(arg.Context.DeviceTypeId == "160693" ||
				arg.Context.DeviceTypeId == "160624" ||
				arg.Context.DeviceTypeId == "160391" ||
				arg.Context.DeviceTypeId == "161391" ||
				arg.Context.DeviceTypeId == "160662" ||
				mstOnly)
			{
				// For the five listed device type ids, or on step addrFinal, only the restarted
				// item is summarised. No application header is written, and labelInfo1 gets text
				// 7318.
				this.labelInfo1.Text = arg.Dictionary.Text("7318");// "Die eingestellten Parameter wurden von der Wizard-Anwendung erstellt:";
			}
			else
			{
				//the application name and text3
				this.labelInfo1.Text = arg.Dictionary.Text("6203");
				// The application header is text 2224, a tab and the name of the ApplicationSel
				// application, written as a bold 9-point section with tab setting 4000.
				sec = rtBox1.Add(arg.Dictionary.Text("2224") + twoTabs + functions.ApplicationName(arg.Variables.GetVariable("ApplicationSel").ValueInt, arg.Dictionary) + lineFeed, "4000");
				sec.FontSize = 9;
				sec.Bold = true;
			}

			// Same condition as above, tested again to choose the listing: either one item
			// numbered restartBlock, or the fixed items 1, 2 and 3.
			if(arg.Context.DeviceTypeId == "160693" ||
				arg.Context.DeviceTypeId == "160624" ||
				arg.Context.DeviceTypeId == "160391" ||
				arg.Context.DeviceTypeId == "161391" ||
				arg.Context.DeviceTypeId == "160662" ||
				mstOnly)
			{
				//and the informations, nr. : sensortype, name, tag, measuredvalue, adjust value
				sec = rtBox1.Add(lineFeed, "");
				// Bold item heading: text 6123, a space and the item number. For example,
				// step.BlockNo "2" gives text 6123 followed by " 2".
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " " + restartBlock.ToString() + lineFeed, "300");
				sec.Bold = true;
				// FbSourceBlock of the item's FB block names the EB block that holds sensor type,
				// type and address. The AB block is derived from the item number by
				// BlockNoFromItemNo, using the "dis" kind for the current device type.
				blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", restartBlock).ValueInt;
				int blockNoAB = functions.BlockNoFromItemNo(restartBlock, "AB", "dis", arg.Context.DeviceTypeId);
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4555") + twoTabs + functions.SensortypeText(blockNr, arg) + lineFeed, "600;4000");
				// Here the address line appears only when EbType equals 4. The three-item listing
				// below prints it unconditionally for items 1 and 2.
				if(arg.Variables.GetVariable("EbType", "EB", blockNr).ValueInt == 4) //Hart Device
				{
					sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("EbSensorAddress", "EB", blockNr).ValueStr + lineFeed, "600;4000");
				}
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", restartBlock).ValueStr + lineFeed, "600;4000");

				// AnwendungText and MstMsgText turn the item's FB type and the AbValueSel
				// selection of its AB block into display text.
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(restartBlock) + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");
				sec = rtBox1.Add(lineFeed, "");
				rtBox1.RefreshText();

			}
			else
			{
				//and the informations, nr. : sensortype, name, tag, measuredvalue, adjust value
				sec = rtBox1.Add(lineFeed, "");
				// Fixed three-item listing. Items 1 and 2 get sensor type, address, tag,
				// application and value lines. Item 3 gets only tag, application and value lines.
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " 1" + lineFeed, "300");
				sec.Bold = true;
				blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt;
				int blockNoAB = functions.BlockNoFromItemNo(1, "AB", "dis", arg.Context.DeviceTypeId);
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4555") + twoTabs + functions.SensortypeText(blockNr, arg) + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("EbSensorAddress", "EB", blockNr).ValueStr + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", 1).ValueStr + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(1) + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");

				sec = rtBox1.Add(lineFeed, "");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " 2" + lineFeed, "300");
				sec.Bold = true;
				blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", 2).ValueInt;
				blockNoAB = functions.BlockNoFromItemNo(2, "AB", "dis", arg.Context.DeviceTypeId);
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4555") + twoTabs + functions.SensortypeText(blockNr, arg) + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("EbSensorAddress", "EB", blockNr).ValueStr + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", 2).ValueStr + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(2) + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");

				sec = rtBox1.Add(lineFeed, "");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " 3" + lineFeed, "300");
				sec.Bold = true;
				blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", 3).ValueInt;
				blockNoAB = functions.BlockNoFromItemNo(3, "AB", "dis", arg.Context.DeviceTypeId);
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", 3).ValueStr + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(3) + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");
				// RefreshText is called once, after all sections of either branch have been added.
				rtBox1.RefreshText();
			}
		}

		/// <summary>
		/// show message in final page "Schnittstelle" 
		/// </summary>
		private void showInterface()
		{
			//
			// Message
			//
			RtSection sec;
			MetScanPrMethods functions = (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods);

			// Fixed AbValueSel value that the three-item listing below writes for item 3, whatever
			// the variable held before.
			const int valueFrom1To1 = 10;  // value is hardcoded in wizard flow
			string twoTabs = "\t";
			string lineFeed = "\n";
			int format, unit;
			string unitText;
			// Starts at 0 and is parsed from step.BlockNo only in the single-item branch, so the
			// three-item view does not need BlockNo to be numeric.
			int restartBlock = 0;

			// Unlike showStandard, the choice here depends only on mstOnly, not on the device type
			// id.
			if(mstOnly)
			{
				this.labelInfo1.Text = arg.Dictionary.Text("7318"); // "Die eingestellten Parameter wurden von der Wizard-Anwendung erstellt:";
			}
			else
			{
				//result page, this application was done
				this.labelInfo1.Text = arg.Dictionary.Text("6203"); // "Die eingestellten Parameter sind:";
				//the application name and text3
				sec = rtBox1.Add(arg.Dictionary.Text("2224") + twoTabs + functions.ApplicationName(arg.Variables.GetVariable("ApplicationSel").ValueInt, arg.Dictionary) + lineFeed, "4000");
				sec.FontSize = 9;
				sec.Bold = true;
			}
			if(mstOnly)
			{
				restartBlock = int.Parse(step.BlockNo);
				//and the informations, nr. : sensortype, name, tag, measuredvalue, adjust value
				sec = rtBox1.Add(lineFeed, "");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " " + restartBlock.ToString() + lineFeed, "300");
				sec.Bold = true;
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", restartBlock).ValueStr + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(restartBlock) + lineFeed, "600;4000");

				int blockNoAB = functions.BlockNoFromItemNo(restartBlock, "AB", "dis", arg.Context.DeviceTypeId);
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");
				// The FbDkValue line always reads FB block 1, so it appears only when the
				// restarted item is item 1.
				if(restartBlock == 1)
				{
					sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6208") + twoTabs + FormattedValue("FbDkValue", 1) + lineFeed, "600;4000");
				}
				format = arg.Variables.GetVariable("FbAdjustFormat", "FB", restartBlock).ValueInt;
				unit = arg.Variables.GetVariable("FbUnitSel", "FB", restartBlock).ValueInt;
				// The unit text for the physical adjust values comes from FbUnitSel of the same FB
				// block, looked up with table selection "VVO2".
				unitText = DtmMethodsBase.UnitString(unit, "VVO2");

				// AB.AdjustMinPercent
				// AB.AdjustMaxPercent
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("3501") + twoTabs + FormattedValue("FbAdjustMinPercent", restartBlock) + "% " + arg.Dictionary.Text("6098") + " " + FormattedValue("FbAdjustMinPhysical", restartBlock) + unitText + lineFeed, "600;4000");
				// Adjustment takes two lines. The line above starts with label 3501 and gives the
				// min percent, "% ", text 6098, the min physical value and the unit. This line
				// repeats that layout for max, with a second tab in place of the label.
				sec = rtBox1.Add(twoTabs + twoTabs + FormattedValue("FbAdjustMaxPercent", restartBlock) + "% " + arg.Dictionary.Text("6098") + " " + FormattedValue("FbAdjustMaxPhysical", restartBlock) + unitText + lineFeed, "600;4000");
				sec = rtBox1.Add(lineFeed, "");
				rtBox1.RefreshText();
			}
			else
			{
				// Items 1 and 2 share one layout. Only item 1 gets the FbDkValue line.
				for(int i = 1; i <= 2; ++i)
				{
					//and the informations, nr. : sensortype, name, tag, measuredvalue, adjust value
					sec = rtBox1.Add(lineFeed, "");
					sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " " + i.ToString() + lineFeed, "300");
					sec.Bold = true;
					sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", i).ValueStr + lineFeed, "600;4000");
					sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(i) + lineFeed, "600;4000");

					int blockNoAB = functions.BlockNoFromItemNo(i, "AB", "dis", arg.Context.DeviceTypeId);
					sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");
					if(i == 1)
					{
						sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6208") + twoTabs + FormattedValue("FbDkValue", 1) + lineFeed, "600;4000");
					}
					format = arg.Variables.GetVariable("FbAdjustFormat", "FB", i).ValueInt;
					unit = arg.Variables.GetVariable("FbUnitSel", "FB", i).ValueInt;
					unitText = DtmMethodsBase.UnitString(unit, "VVO2");
					// AB.AdjustMinPercent
					// AB.AdjustMaxPercent
					sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("3501") + twoTabs + FormattedValue("FbAdjustMinPercent", i) + "% " + arg.Dictionary.Text("6098") + " " + FormattedValue("FbAdjustMinPhysical", i) + unitText + lineFeed, "600;4000");
					sec = rtBox1.Add(twoTabs + twoTabs + FormattedValue("FbAdjustMaxPercent", i) + "% " + arg.Dictionary.Text("6098") + " " + FormattedValue("FbAdjustMaxPhysical", i) + unitText + lineFeed, "600;4000");

					sec = rtBox1.Add(lineFeed, "");
				}
				// Item 3 is listed on its own. It has no application line, and its AbValueSel is
				// overwritten before it is displayed.
				int i1To1 = 3;
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " 3" + lineFeed, "300");
				sec.Bold = true;
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", i1To1).ValueStr + lineFeed, "600;4000");

				int blockNoAB1To1 = functions.BlockNoFromItemNo(i1To1, "AB", "dis", arg.Context.DeviceTypeId);
				// Writes valueFrom1To1 (10) into the stored instance variable, so this display
				// step changes instance data, not just the text shown.
				arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB1To1).ValueInt = valueFrom1To1; // set value independent from config
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB1To1).ValueInt) + lineFeed, "600;4000");

				format = arg.Variables.GetVariable("FbAdjustFormat", "FB", i1To1).ValueInt;
				unit = arg.Variables.GetVariable("FbUnitSel", "FB", i1To1).ValueInt;
				unitText = DtmMethodsBase.UnitString(unit, "VVO2");
				// AB.AdjustMinPercent
				// AB.AdjustMaxPercent
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("3501") + twoTabs + FormattedValue("FbAdjustMinPercent", i1To1) + "% " + arg.Dictionary.Text("6098") + " " + FormattedValue("FbAdjustMinPhysical", i1To1) + unitText + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + twoTabs + FormattedValue("FbAdjustMaxPercent", i1To1) + "% " + arg.Dictionary.Text("6098") + " " + FormattedValue("FbAdjustMaxPhysical", i1To1) + unitText + lineFeed, "600;4000");
				rtBox1.RefreshText();
			}
		}
		/// <summary>
		/// show message in final page "Druckbehälter" 
		/// </summary>
		private void showPressVessel()
		{
			//
			// Message
			//
			RtSection sec;
			MetScanPrMethods functions = (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods);

			int blockNr;
			string twoTabs = "\t";
			string lineFeed = "\n";

			// result page, this application was done
			if(mstOnly)
			{
				this.labelInfo1.Text = arg.Dictionary.Text("7318"); // "Die eingestellten Parameter wurden von der Wizard-Anwendung erstellt:";
			}
			else
			{
				//result page, this application was done
				this.labelInfo1.Text = arg.Dictionary.Text("6203"); // "Die eingestellten Parameter sind:";
				//the application name and text3
				sec = rtBox1.Add(arg.Dictionary.Text("2224") + twoTabs + functions.ApplicationName(arg.Variables.GetVariable("ApplicationSel").ValueInt, arg.Dictionary) + lineFeed, "4000");
				sec.FontSize = 9;
				sec.Bold = true;
			}
			if(mstOnly)
			{
				// In the single-item view the block number is parsed here. The three-item view
				// below never reads step.BlockNo.
				int restartBlock = int.Parse(step.BlockNo);
				//and the informations, nr. : sensortype, name, tag, measuredvalue, adjust value
				sec = rtBox1.Add(lineFeed, "");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " " + restartBlock.ToString() + lineFeed, "300");
				sec.Bold = true;
				blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", restartBlock).ValueInt;
				int blockNoAB = functions.BlockNoFromItemNo(restartBlock, "AB", "dis", arg.Context.DeviceTypeId);
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4555") + twoTabs + functions.SensortypeText(blockNr, arg) + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("EbSensorAddress", "EB", blockNr).ValueStr + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", restartBlock).ValueStr + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(restartBlock) + lineFeed, "600;4000");
				string text = "";
				int unitFB = arg.Variables.GetVariable("FbUnitSel", "FB", restartBlock).ValueInt;
				// Range lines pair a physical value with a percentage. Text e24 gives the max
				// physical value and unit, " ... " and the max percent followed by " %". Text e23
				// gives the same pair for min.
				text = FormattedValue("FbAdjustMaxPhysical", restartBlock) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMaxPercent", restartBlock) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e24") + twoTabs + text + lineFeed, "600;4000");
				text = FormattedValue("FbAdjustMinPhysical", restartBlock) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMinPercent", restartBlock) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e23") + twoTabs + text + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");
				sec = rtBox1.Add(lineFeed, "");
				rtBox1.RefreshText();
			}
			else
			{
				// Items 1 and 2 list sensor type, address, tag, application, both range lines and
				// the value selection. Item 3 drops sensor type and address and adds a density
				// line.
				sec = rtBox1.Add(lineFeed, "");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " 1" + lineFeed, "300");
				sec.Bold = true;
				blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt;
				int blockNoAB = functions.BlockNoFromItemNo(1, "AB", "dis", arg.Context.DeviceTypeId);
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4555") + twoTabs + functions.SensortypeText(blockNr, arg) + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("EbSensorAddress", "EB", blockNr).ValueStr + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", 1).ValueStr + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(1) + lineFeed, "600;4000");
				string text = "";
				int unitFB;
				// fb names the FB block for the range lines and is reassigned to 2 and 3 further
				// down. The unit is read again for each block.
				int fb = 1;
				unitFB = arg.Variables.GetVariable("FbUnitSel", "FB", fb).ValueInt;

				text = FormattedValue("FbAdjustMaxPhysical", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMaxPercent", fb) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e24") + twoTabs + text + lineFeed, "600;4000");
				text = FormattedValue("FbAdjustMinPhysical", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMinPercent", fb) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e23") + twoTabs + text + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");

				sec = rtBox1.Add(lineFeed, "");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " 2" + lineFeed, "300");
				sec.Bold = true;

				blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", 2).ValueInt;
				blockNoAB = functions.BlockNoFromItemNo(2, "AB", "dis", arg.Context.DeviceTypeId);

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4555") + twoTabs + functions.SensortypeText(blockNr, arg) + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("EbSensorAddress", "EB", blockNr).ValueStr + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", 2).ValueStr + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(2) + lineFeed, "600;4000");
				text = "";
				fb = 2;
				unitFB = arg.Variables.GetVariable("FbUnitSel", "FB", fb).ValueInt;

				text = FormattedValue("FbAdjustMaxPhysical", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMaxPercent", fb) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e24") + twoTabs + text + lineFeed, "600;4000");
				text = FormattedValue("FbAdjustMinPhysical", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMinPercent", fb) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e23") + twoTabs + text + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");

				sec = rtBox1.Add(lineFeed, "");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " 3" + lineFeed, "300");
				sec.Bold = true;
				blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", 3).ValueInt;
				blockNoAB = functions.BlockNoFromItemNo(3, "AB", "dis", arg.Context.DeviceTypeId);

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", 3).ValueStr + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(3) + lineFeed, "600;4000");
				text = "";
				fb = 3;

				// Item 3 first shows FbDensity in the unit from FbDensityUnitSel, then the range
				// lines in the unit from FbUnitSel. unitFB is reassigned in between.
				unitFB = arg.Variables.GetVariable("FbDensityUnitSel", "FB", fb).ValueInt;
				text = FormattedValue("FbDensity", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2914") + twoTabs + text + lineFeed, "600;4000");

				unitFB = arg.Variables.GetVariable("FbUnitSel", "FB", fb).ValueInt;
				text = FormattedValue("FbAdjustMaxPhysical", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMaxPercent", fb) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e24") + twoTabs + text + lineFeed, "600;4000");
				text = FormattedValue("FbAdjustMinPhysical", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMinPercent", fb) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e23") + twoTabs + text + lineFeed, "600;4000");

				// For item 3 a blank line separates the range lines from the value selection.
				// Items 1 and 2 have no blank line there.
				sec = rtBox1.Add(lineFeed, "");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");
				rtBox1.RefreshText();
			}
		}

		/// <summary>
		/// show message in final page "Dichtemessung" 
		/// </summary>
		private void showDensity()
		{
			//
			// Message
			//
			RtSection sec;
			MetScanPrMethods functions = (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods);

			int blockNr;
			string twoTabs = "\t";
			string lineFeed = "\n";

			// result page, this application was done
			if(mstOnly)
			{
				this.labelInfo1.Text = arg.Dictionary.Text("7318"); // "Die eingestellten Parameter wurden von der Wizard-Anwendung erstellt:";
			}
			else
			{
				//result page, this application was done
				this.labelInfo1.Text = arg.Dictionary.Text("6203"); // "Die eingestellten Parameter sind:";

				//the application name and text3
				sec = rtBox1.Add(arg.Dictionary.Text("2224") + twoTabs + functions.ApplicationName(arg.Variables.GetVariable("ApplicationSel").ValueInt, arg.Dictionary) + lineFeed, "4000");
				sec.FontSize = 9;
				sec.Bold = true;
			}
			if(mstOnly)
			{
				int restartBlock = int.Parse(step.BlockNo);
				//and the informations, nr. : sensortype, name, tag, measuredvalue, adjust value
				sec = rtBox1.Add(lineFeed, "");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " " + restartBlock.ToString() + lineFeed, "300");
				sec.Bold = true;
				blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", restartBlock).ValueInt;
				int blockNoAB = functions.BlockNoFromItemNo(restartBlock, "AB", "dis", arg.Context.DeviceTypeId);
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4555") + twoTabs + functions.SensortypeText(blockNr, arg) + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("EbSensorAddress", "EB", blockNr).ValueStr + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", restartBlock).ValueStr + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(restartBlock) + lineFeed, "600;4000");
				string text = "";
				int unitFB = arg.Variables.GetVariable("FbUnitSel", "FB", restartBlock).ValueInt;
				text = FormattedValue("FbAdjustMaxPhysical", restartBlock) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMaxPercent", restartBlock) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e24") + twoTabs + text + lineFeed, "600;4000");
				text = FormattedValue("FbAdjustMinPhysical", restartBlock) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMinPercent", restartBlock) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e23") + twoTabs + text + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");
				sec = rtBox1.Add(lineFeed, "");
				rtBox1.RefreshText();
			}
			else
			{
				// Items 1 and 2 match showPressVessel. Item 3 has range lines instead of a density
				// line and is followed by a scaling section and a display section.
				sec = rtBox1.Add(lineFeed, "");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " 1" + lineFeed, "300");
				sec.Bold = true;
				blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt;
				int blockNoAB = functions.BlockNoFromItemNo(1, "AB", "dis", arg.Context.DeviceTypeId);
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4555") + twoTabs + functions.SensortypeText(blockNr, arg) + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("EbSensorAddress", "EB", blockNr).ValueStr + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", 1).ValueStr + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(1) + lineFeed, "600;4000");
				string text = "";
				int unitFB;
				int fb = 1;
				unitFB = arg.Variables.GetVariable("FbUnitSel", "FB", fb).ValueInt;
				text = FormattedValue("FbAdjustMaxPhysical", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMaxPercent", fb) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e24") + twoTabs + text + lineFeed, "600;4000");
				text = FormattedValue("FbAdjustMinPhysical", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMinPercent", fb) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e23") + twoTabs + text + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");

				sec = rtBox1.Add(lineFeed, "");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " 2" + lineFeed, "300");
				sec.Bold = true;
				blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", 2).ValueInt;
				blockNoAB = functions.BlockNoFromItemNo(2, "AB", "dis", arg.Context.DeviceTypeId);
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4555") + twoTabs + functions.SensortypeText(blockNr, arg) + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("EbSensorAddress", "EB", blockNr).ValueStr + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", 2).ValueStr + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(2) + lineFeed, "600;4000");
				text = "";
				fb = 2;
				unitFB = arg.Variables.GetVariable("FbUnitSel", "FB", fb).ValueInt;
				text = FormattedValue("FbAdjustMaxPhysical", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMaxPercent", fb) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e24") + twoTabs + text + lineFeed, "600;4000");
				text = FormattedValue("FbAdjustMinPhysical", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMinPercent", fb) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e23") + twoTabs + text + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");

				sec = rtBox1.Add(lineFeed, "");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " 3" + lineFeed, "300");
				sec.Bold = true;
				blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", 3).ValueInt;
				blockNoAB = functions.BlockNoFromItemNo(3, "AB", "dis", arg.Context.DeviceTypeId);

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", 3).ValueStr + lineFeed, "600;4000");

				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2606") + twoTabs + AnwendungText(3) + lineFeed, "600;4000");
				text = "";
				fb = 3;
				unitFB = arg.Variables.GetVariable("FbUnitSel", "FB", fb).ValueInt;
				text = FormattedValue("FbAdjustMaxPhysical", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMaxPercent", fb) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e24") + twoTabs + text + lineFeed, "600;4000");
				text = FormattedValue("FbAdjustMinPhysical", fb) + " " + DtmMethodsBase.UnitString(unitFB, "VVO2");
				text += " ... " + FormattedValue("FbAdjustMinPercent", fb) + " %";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("e23") + twoTabs + text + lineFeed, "600;4000");

				sec = rtBox1.Add(lineFeed, "");
				// The scaling unit comes from FbScalingUnitSel of FB block 3. Min and max are
				// ValueDbl formatted with three decimals, so 2.5 becomes "2.500", with the decimal
				// mark of the current culture.
				string unitOut = DtmMethodsBase.UnitString(arg.Variables.GetVariable("FbScalingUnitSel", "FB", fb).ValueInt, "VVO2");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("Dev2_sId_140731_073818") + twoTabs + unitOut + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2623") + twoTabs + arg.Variables.GetVariable("FbScalingMin", "FB", fb).ValueDbl.ToString("0.000") + " " + unitOut + lineFeed, "600;4000");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2624") + twoTabs + arg.Variables.GetVariable("FbScalingMax", "FB", fb).ValueDbl.ToString("0.000") + " " + unitOut + lineFeed, "600;4000");
				sec = rtBox1.Add(lineFeed, "");
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6215") + twoTabs + MstMsgText(arg.Variables.GetVariable("AbValueSel", "AB", blockNoAB).ValueInt) + lineFeed, "600;4000");
				sec = rtBox1.Add(lineFeed, "");
				// Bold heading for the display section. It is followed by one line naming the
				// selected display page.
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("3546") + lineFeed, "300");
				sec.Bold = true;

				// DisplayView builds a selection list from a new DtmMethodArgument over the same
				// variables. The entry whose name equals PlicscomPageIdSel as a decimal string,
				// such as "3", supplies the label shown.
				SelectionList list = functions.DisplayView(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary));
				int pageId = arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt;
				SelctionListItem itemLabel = list.Items.GetItemByName(pageId.ToString());
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4608") + twoTabs + itemLabel.Label + lineFeed, "600;4000");
				rtBox1.RefreshText();
			}
		}
	  /// <summary>
	  /// Summary for step C662Final: one item numbered by step.BlockNo, with its tag, a fixed
	  /// sensor type, address and input number, its source text, and every PB block whose source
	  /// maps back to this item.
	  /// </summary>
	  private void showC62Mst()
	  {
		RtSection sec;
		MetScanPrMethods functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

		int blockNr;
		string twoTabs = "\t";
		string lineFeed = "\n";
		int restartBlock = 0;

		restartBlock = int.Parse(step.BlockNo);

		// The item's FB block number is derived with an empty kind string. It is also used below
		// as the EB block number for the address and the input selection.
		int blockNoFB =  functions.BlockNoFromItemNo(restartBlock, "FB", "", arg.Context.DeviceTypeId);
		labelInfo1.Text = arg.Dictionary.Text("7318");
		sec = rtBox1.Add(lineFeed, "");
		sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + " " + restartBlock.ToString() + lineFeed, "300");
		sec.Bold = true;

		sec = rtBox1.Add(lineFeed, "");
		sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", blockNoFB).ValueStr + lineFeed, "600;4000");

		sec = rtBox1.Add(lineFeed, "");
		blockNr = blockNoFB;
		// The sensor type is a fixed literal, not a SensortypeText lookup.
		sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4555") + twoTabs + "PLICSRADIO T6x" + lineFeed, "600;4000");
		// The address and input lines use tab setting 800;4000, which indents them further than
		// the 600;4000 lines around them.
		sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("EbSensorAddress", "EB", blockNr).ValueStr + lineFeed, "800;4000");
		// EbValueSel holds the C62 input selection. GetT6xInputNoFromC62InputSel converts it to
		// the input number printed on the next line.
		int t6xInput = functions.GetT6xInputNoFromC62InputSel(arg.Variables.GetVariable("EbValueSel", "EB", blockNr).ValueInt);
		sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("7314") + twoTabs + t6xInput.ToString() + lineFeed, "800;4000");
		sec = rtBox1.Add(lineFeed, "");

		string source = "";
		// Items 1 to 3 use text 6139 formatted with the item number. Higher items use text 6126
		// with the number reduced by 3, so item 5 gives text 6126 with "2".
		if(restartBlock <= 3)
		{
		  source = arg.Dictionary.Text("6139", restartBlock.ToString());
		}
		else
		{
		  source = arg.Dictionary.Text("6126", (restartBlock - 3).ToString());
		}
		sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("11038") + twoTabs + source + lineFeed, "600;4000");
		// Each PB block from 1 to MaxPbCount whose PbSourceBlock maps back to this item through
		// ItemNoFromBlockNo adds an indented line: text 7329 with the PB number. With MaxPbCount
		// 0, or no match, nothing follows the source line.
		int maxPbCount = arg.Variables.GetVariable("MaxPbCount").ValueInt;
		for(int i = 1; i <= maxPbCount; i++)
		{
		  InstanceVariable pbSourceBlock = arg.Variables.GetVariable("PbSourceBlock", "PB", i);
		  int ItemNrFormBlockNr = functions.ItemNoFromBlockNo(pbSourceBlock.ValueInt, "FB", arg.Context.DeviceTypeId);
		  if(ItemNrFormBlockNr == restartBlock)
		  {
			source = arg.Dictionary.Text("7329", i.ToString());
			sec = rtBox1.Add(twoTabs + twoTabs + source + lineFeed, "600;4000");
		  }
		}
		rtBox1.RefreshText();
	  }

	  /// <summary>
	  /// Summary for step mailFinal, for message block restartBlock. It covers server or account,
	  /// the event condition chosen by MbType, the message format, assigned attachments and router
	  /// state. Which parts appear depends on the three flags MailFileType derives from MbFileType
	  /// and on the IsPlicsMobile and IsPlicsMobile2 checks.
	  /// </summary>
	  private void showMail()
	  {	
		MetScanPrMethods functions = (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods);
		// A new Plicsmobile2Functions instance, used for the storage and power-scheme texts. The
		// AccuStateVis checks below cast the namespace helper set instead.
		Plicsmobile2Functions functionsp2 = new Plicsmobile2Functions();

		string mailType = "";
		string sensor = "";
		string unit = "";
		string str;
		int fb;
		int restartBlock = int.Parse(step.BlockNo);
		string twoTabs = "\t";
		string lineFeed = "\n";
		bool isMail = false;
		bool isWebVV = false;
		bool isPbVisible = false;
		// MailFileType sets isMail, isWebVV and isPbVisible from the file type. The blocks below
		// test each flag on its own, so when several hold, the last block that runs sets
		// labelInfo1.
		MetScanPrMethods.MailFileType(arg.Variables.GetVariable("MbFileType", "MB", restartBlock).ValueInt, ref isMail, ref isWebVV, ref isPbVisible);
		// MbType chooses the event section. Values 2 and 3 are branches of one if/else, while 1
		// and 4 are separate ifs. Any other value adds no event section.
		int mbType = arg.Variables.GetVariable("MbType", "MB", restartBlock).ValueInt;

		// E-Mail Server
		RtSection sec = rtBox1.Add(arg.Dictionary.Text("6272") + lineFeed, "0");
		sec.Bold = true;

		// The address and subject lines are skipped when IsMailEventRestart is true, even though
		// isMail holds.
		if(isMail && !functions.IsMailEventRestart(arg))
		{
		  labelInfo1.Text = arg.Dictionary.Text("6320");//"Es wurden folgende Einstellungen zu Ihrem Email-Postfach getroffen: ";

		  // E-Mail Betreff
		  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("MailAddress" + restartBlock.ToString()).ValueStr + lineFeed, "600;3000");
		  // Mail variables are not indexed by block. Instead the block number is appended to the
		  // name, so restartBlock 2 reads MailAddress2 and MailSubject2.
		  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6284") + twoTabs + arg.Variables.GetVariable("MailSubject" + restartBlock.ToString()).ValueStr + lineFeed, "600;3000");

		  sec = rtBox1.Add(lineFeed, "");
		}

		if(isWebVV)
		{
		  labelInfo1.Text = arg.Dictionary.Text("6320");//"Es wurden folgende Einstellungen zu Ihrem Email-Postfach getroffen: ";
		  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("29971") + twoTabs + arg.Variables.GetVariable("MailAddress" + restartBlock).ValueStr + lineFeed, "600;3000");
		  sec = rtBox1.Add(lineFeed, "");
		}

		if(isPbVisible)
		{
		  int fileType = arg.Variables.GetVariable("MbFileType", "MB", restartBlock).ValueInt;
		  // File types 60, 61, 63 and 64 set labelInfo1 to text dev1_sId_138. Any other type sets
		  // Dev2_sId_160126_134207.
		  switch(fileType)
		  {
			case 61:
			case 60:
			case 63:
			case 64:
			  labelInfo1.Text = arg.Dictionary.Text("dev1_sId_138");//"Es wurden folgende Einstellungen zu Ihrem WEB-VV Server getroffen: ";
			  break;
			default:
			  labelInfo1.Text = arg.Dictionary.Text("Dev2_sId_160126_134207");// "Es wurden folgende Einstellungen zu Ihrem DAMTOS-Server getroffen: ";
			  break;
		  }
		  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("MailAddress" + restartBlock.ToString()).ValueStr + lineFeed, "600;3000");
		  sec = rtBox1.Add(lineFeed, "");
		}

		if(mbType == 2)
		{
		  // Event >> Startbedingung
		  sec = rtBox1.Add(arg.Dictionary.Text("6313") + lineFeed, "0");
		  sec.Bold = true;

		  // Threshold event. The first check that passes decides how the condition line is built:
		  // IsPlicsMobile first, then IsPlicsMobile2, then the general case.
		  if(functions.IsPlicsMobile(arg))
		  {
			PlicsmobileFunctions functionspm = new PlicsmobileFunctions();
			fb =  arg.Variables.GetVariable("MbSourceBlock", "MB", restartBlock).ValueInt;
			// In this branch the unit comes from the source block's input value via
			// PlicsmobileFunctions. The hysteresis line is added only when
			// IsCompatibleVersion("C") holds.
			unit = DtmMethodsBase.UnitString(functionspm.GetUnitForInputValue(fb, arg.Variables), "VVO2");
			sensor = functions.GetMbBaText(arg.Variables.GetVariable("MbModeSel", "MB", restartBlock).ValueInt, 2, restartBlock, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId) + " / " + FormattedValue("MbThreshold", restartBlock) + unit;

			sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6314") + twoTabs + sensor + lineFeed, "600;3000");
			if(functions.IsCompatibleVersion("C", arg.Variables))
			{
			  sensor = arg.Dictionary.Text("Dev2_sId_160509_161216") + "\t" + FormattedValue("MbHysteresis", restartBlock) + " %   " + functions.GetMbHystBezug(restartBlock, arg.Variables, arg.Dictionary);
					sec = rtBox1.Add(twoTabs + sensor + lineFeed, "600;3000");
			}

		  }
		  else if(functions.IsPlicsMobile2(arg))
		  {
			fb =  arg.Variables.GetVariable("MbSourceBlock", "MB", restartBlock).ValueInt;
			Plicsmobile2Functions functionspm2 = new Plicsmobile2Functions();
			// Source block 16 is shown as text Dev3_sId_171103_071137, then MbThreshold read as an
			// integer with a percent sign, such as " 20%". No hysteresis line follows.
			if(fb == 16)
			{
			  sensor = arg.Dictionary.Text("Dev3_sId_171103_071137") + " " + arg.Variables.GetVariable("MbThreshold", "MB", restartBlock).ValueInt.ToString() + "%";
			  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6314") + twoTabs + sensor + lineFeed, "600;3000");
			}
			else
			{
			  unit = DtmMethodsBase.UnitString(functions.GetUnitForOutValue(arg.Variables.GetVariable("MbValueSel", "MB", restartBlock).ValueInt, fb, arg.Variables), "VVO2");
			  // sensor is assigned only when an FbTag variable exists for the source block.
			  // Otherwise it keeps its initial empty value, and the line shows only its label.
			  if(arg.Variables.GetVariable("FbTag", "FB", fb) != null)
				  sensor = functions.GetMbBaText(arg.Variables.GetVariable("MbModeSel", "MB", restartBlock).ValueInt, 2, restartBlock, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId) + " / " + FormattedValue("MbThreshold", restartBlock) + unit + " / " + arg.Dictionary.Text("6123") + ": " + arg.Variables.GetVariable("FbTag", "FB", fb).ValueStr;

			  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6314") + twoTabs + sensor + lineFeed, "600;3000");
			  // For this device the hysteresis line is always added, without the version check the
			  // other two branches use.
			  sensor = arg.Dictionary.Text("Dev2_sId_160509_161216") + "\t" + FormattedValue("MbHysteresis", restartBlock) + " %   " + functions.GetMbHystBezug(restartBlock, arg.Variables, arg.Dictionary);
			  sec = rtBox1.Add(twoTabs + sensor + lineFeed, "600;3000");
			}
		  }
		  else
		  {
			fb =  arg.Variables.GetVariable("MbSourceBlock", "MB", restartBlock).ValueInt;
			unit = DtmMethodsBase.UnitString(functions.GetUnitForOutValue(arg.Variables.GetVariable("MbValueSel", "MB", restartBlock).ValueInt, fb, arg.Variables), "VVO2");
			int value = functions.ItemNoFromBlockNo(fb, "FB", arg.Context.DeviceTypeId);
			if(arg.Variables.GetVariable("FbTag", "FB", fb) != null)
			{
			  // For device type 160662, when the source block's item number is above 3, the
			  // threshold and unit are left out of the condition.
			  if(arg.Context.DeviceTypeId == "160662" && value > 3)
			  {
				sensor = functions.GetMbBaText(arg.Variables.GetVariable("MbModeSel", "MB", restartBlock).ValueInt, 2, restartBlock, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId) + " / " + arg.Dictionary.Text("6123") + ": " + arg.Variables.GetVariable("FbTag", "FB", fb).ValueStr;
			  }
			  else
			  {
				sensor = functions.GetMbBaText(arg.Variables.GetVariable("MbModeSel", "MB", restartBlock).ValueInt, 2, restartBlock, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId) + " / " + FormattedValue("MbThreshold", restartBlock) + unit + " / " + arg.Dictionary.Text("6123") + ": " + arg.Variables.GetVariable("FbTag", "FB", fb).ValueStr;
			  }
			}

			sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6314") + twoTabs + sensor + lineFeed, "600;3000");
			if(functions.IsCompatibleVersion("C", arg.Variables))
			{
			  sensor = arg.Dictionary.Text("Dev2_sId_160509_161216") + "\t" + FormattedValue("MbHysteresis", restartBlock) + " %   " + functions.GetMbHystBezug(restartBlock, arg.Variables, arg.Dictionary);
			  sec = rtBox1.Add(twoTabs + sensor + lineFeed, "600;3000");
			}
		  }
		  sec = rtBox1.Add(lineFeed, "");
		}
		else if(mbType == 3)
		{
		  // Event >> Bedingung Info-Aufrufe
		  sec = rtBox1.Add(arg.Dictionary.Text("6313") + lineFeed, "0");
		  sec.Bold = true;
		  // The condition for MbType 3 is always text 4219.
		  sensor = arg.Dictionary.Text("4219");//"Jeder Aufruf";
		  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6314") + twoTabs + sensor + lineFeed, "600;3000");
		  sec = rtBox1.Add(lineFeed, "");
		}

		if(mbType == 1)
		{
		  // Event >> Zeitmodell
		  sec = rtBox1.Add(arg.Dictionary.Text("6323") + lineFeed, "0");
		  sec.Bold = true;
		  // Time model text from GetMbZeitText for this block. Both time-model sections pass true
		  // as the last argument.
		  str = functions.GetMbZeitText(restartBlock, arg.Variables, arg.Dictionary, true);
		  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6324") + twoTabs + str + lineFeed, "600;3000");
		  sec = rtBox1.Add(lineFeed, "");

		  // Falls PLICScom, AccuStateVis abfragen
		  if(functions.IsPlicsMobile2(arg))
		  {
			// The namespace helper set is cast to Plicsmobile2Functions here. The threshold line
			// needs both isPbVisible and AccuStateVis.
			Plicsmobile2Functions functionsP2 = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;
			if(isPbVisible && functionsP2.AccuStateVis(arg))
			{
			  int thrIndex = functionsP2.AccuStateVisAvailable(arg);
			  // AccuStateVisAvailable returns an MB block index, with 0 meaning none. Otherwise
			  // MbThreshold of that block is shown as an integer percent.
			  if(thrIndex != 0)
			  {
				sensor = arg.Dictionary.Text("Dev3_sId_171026_075056") + " " + arg.Variables.GetVariable("MbThreshold", "MB", thrIndex).ValueInt.ToString() + "%";
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("dev2_sId_745") + twoTabs + sensor + lineFeed, "600;3000");
			  }
			}

			// Aufzeichnung zeitabhaengig
			ByteArray mbList = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
			// MbList is read as a bit set. When bit 15 is set, a time-dependent storage section is
			// added, and GetMbStorageText builds its text for number 16. This is the same
			// zero-based bit and one-based number pairing the loops below use.
			if(mbList.GetBit(15))
			{
			  sec = rtBox1.Add(arg.Dictionary.Text("Dev2_sId_160818_085911") + lineFeed, "0");
			  sec.Bold = true;

			  sensor = functionsp2.GetMbStorageText(arg, 16);
			  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("dev2_sId_761") + twoTabs + sensor + lineFeed, "600;3000");
			  sec = rtBox1.Add(lineFeed, "");
			}
		  }
		}

		if(mbType == 4)
		{
		  // Event >> Zeitmodell
		  sec = rtBox1.Add(arg.Dictionary.Text("6323") + lineFeed, "0");
		  sec.Bold = true;
		  str = functions.GetMbZeitText(restartBlock, arg.Variables, arg.Dictionary, true);
		  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("dev2_sId_744") + twoTabs + str + lineFeed, "600;3000");
		  sec = rtBox1.Add(lineFeed, "");
		  // Bit i-1 of MbCbAssignment marks CB block i as assigned to this message. Each assigned
		  // block adds a line with its threshold, its unit and, when it exists, the FbTag of FB
		  // block i.
		  ByteArray mbCbAssignment = new ByteArray(arg.Variables.GetVariable("MbCbAssignment", "MB", restartBlock).ValueStr);
		  // UnitList(2) supplies the unit text for each CbValueUnit code.
		  UnitList units = new UnitList(2);
		  bool first = true;
		  for(int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
		  {
			if(mbCbAssignment.GetBit(i-1) == true)
			{
			  sensor = arg.Dictionary.Text("dev2_sId_757") + " / " + arg.Variables.GetVariable("CbThreshold", "CB", i).ValueStr;
			  int sel = arg.Variables.GetVariable("CbValueSel", "CB", i).ValueInt;
			  sensor = sensor + " " + units.Unit(arg.Variables.GetVariable("CbValueUnit", "CB", i).ValueInt);
			  if(arg.Variables.GetVariable("FbTag", "FB", i) != null)
				sensor = sensor + " / " + arg.Dictionary.Text("6123") + " " + i.ToString() + ": " + arg.Variables.GetVariable("FbTag", "FB", i).ValueStr;
			  // first tracks whether a labelled line has been written. The first line carries text
			  // dev2_sId_745, and later lines are indented without it.
			  if(first)
			  {
				sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("dev2_sId_745") + twoTabs + sensor + lineFeed, "600;3000");
				first = false;
			  }
			  else
				sec = rtBox1.Add(twoTabs + twoTabs + sensor + lineFeed, "600;3000");
			}
		  }
		  // The battery threshold line uses the same label logic but does not clear first.
		  if(functions.IsPlicsMobile2(arg) && isPbVisible) // Falls PLICScom, AccuStateVis abfragen
		  {
			Plicsmobile2Functions functionsP2 = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;
			if(functionsP2.AccuStateVis(arg))
			{
			  int thrIndex = functionsP2.AccuStateVisAvailable(arg);
			  if(thrIndex != 0)
			  {
				sensor = arg.Dictionary.Text("Dev3_sId_171026_075056") + " " + arg.Variables.GetVariable("MbThreshold", "MB", thrIndex).ValueInt.ToString() + "%";
				if(first)
				  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("dev2_sId_745") + twoTabs + sensor + lineFeed, "600;3000");
				else
				  sec = rtBox1.Add(twoTabs + twoTabs + sensor + lineFeed, "600;3000");
			  }
			}
		  }

		  // The minimum interval line appears only if at least one CB line was written.
		  // MbMinTimeIntervall is divided by 60 using integer division, so 150 gives "2 min".
		  if(first == false)
		  {
			int minutes = arg.Variables.GetVariable("MbMinTimeIntervall", "MB", restartBlock).ValueInt/60;
			sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("dev2_sId_746") + twoTabs + minutes.ToString() + " min" + lineFeed, "600;3000");
		  }
		  sec = rtBox1.Add(lineFeed, "");
		}

		// Event >> Nachricht >> Format
		sec = rtBox1.Add(arg.Dictionary.Text("6315") + lineFeed, "0");
		sec.Bold = true;

		if(functions.IsPlicsMobile2(arg))
		{
		  // When PmContinous equals 2, GetPowerSchemeText returns a dictionary id, which is looked
		  // up before it is displayed.
		  if(arg.Variables.GetVariable("PmContinous").ValueInt == 2)
		  {
			sensor = arg.Dictionary.Text(functionsp2.GetPowerSchemeText(arg));
			sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("dev2_sId_291") + twoTabs + sensor + lineFeed, "600;3000");
		  }
		}

		// The file type fills two reused strings: sensor holds the transport or format name and
		// unit holds the content text. An empty unit suppresses the content line. Types without a
		// case fall back to E-Mail with text 6359.
		switch(arg.Variables.GetVariable("MbFileType", "MB", restartBlock).ValueInt)
		{
		  case 0:
		  case 1:
		  case 2:
		  case 3:
		  case 4:
		  case 5:
		  case 6:
		  case 7:
		  case 8:
			sensor = "E-Mail";
			unit = arg.Dictionary.Text("38");//"CSV-Dateien";
			break;
		  case 9:
			sensor = "E-Mail";
			unit = arg.Dictionary.Text("6408");//"Geräteeinstellungsdatei";
			break;
		  case 20:
		  case 21:
		  case 22:
		  case 23:
		  case 24:
			sensor = "E-Mail";
			unit = arg.Dictionary.Text("6410");//"CSV-Dateien komprimiert";
			break;
		  case 100:
			sensor = "E-Mail";
			unit = arg.Dictionary.Text("6454");//"Reporting-Druck-Datei";
			break;
		  case 224:
			sensor = "E-Mail";
			unit = "Debug.log";
			break;
		  case 225:
			sensor = "E-Mail";
			unit = "Modem.log";
			break;
		  case 240:
			sensor = "E-Mail";
			unit = "WEB-VV.log";
			break;
		  case 241:
			sensor = "E-Mail";
			unit = "SMTP.log";
			break;
		  case 242:
			sensor = "E-Mail";
			unit = "POP.log";
			break;
		  case 238:
			sensor = "E-Mail";
			unit = arg.Dictionary.Text("6461");//"WEB-VV Einstellungsdatei";
			break;
		  case 111:
			sensor = "E-Mail";
			unit = arg.Dictionary.Text("dev2_sId_264");//"WEB-VV Report";
			break;
		  case 11:
			sensor = "SMS";
			unit = arg.Dictionary.Text("38");//"CSV-Dateien"; 
			break;
		  case 13:
			sensor = "SMS";
			unit =  arg.Dictionary.Text("3854");//"DAMTOS-Alarme";
			break;
		  case 40:
			sensor = arg.Dictionary.Text("Dev2_sId_170421_131539"); //"PLICScom BIN";
			unit = "";
			break;
		  case 41:
			sensor = arg.Dictionary.Text("dev1_sId_51");// "PLICScom FW";
			unit = "";
			break;
		  case 30:
			sensor = arg.Dictionary.Text("dev2_sId_826");//WEB-Seite
			unit = "";
			break;
		  case 60:
		  case 63:
			sensor = arg.Dictionary.Text("Dev2_sId_160616_135816");//PLICSMobile Einzeldokumentenformat
			unit = "";
			break;
		  case 61:
		  case 64:
			sensor = arg.Dictionary.Text("Dev2_sId_150914_081239");//PLICSMobile Zip-Documentenformat
			unit = "";
			break;
		  default:
			sensor = "E-Mail";
			unit = arg.Dictionary.Text("6359");
			break;
		}

		// Format line from text 6369, followed by the content line from text 6366 when unit is not
		// empty.
		sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6369") + twoTabs + sensor + lineFeed, "600;3000");
		if(unit != "")
		{
		  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6366") + twoTabs + unit + lineFeed, "600;3000");
		}

		// pbItemsList is filled only in the fallback branch for file types 0 to 9 and 11. The
		// isWebVV count below is also based on it.
		System.Collections.ArrayList pbItemsList = new System.Collections.ArrayList();
		System.Collections.ArrayList pbMailItemsList = new System.Collections.ArrayList();
		int firstMstForAttachementsIndex = 0;
		int restartBlockFromMb = 0;
		// A second switch on the same file type lists what is attached or assigned. File types not
		// listed here add nothing.
		switch(arg.Variables.GetVariable("MbFileType", "MB", restartBlock).ValueInt)
		{
		  case 20:
		  case 21:
		  case 22:
		  case 23:
		  case 24:
			ByteArray pbAssignment = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", restartBlock).ValueStr);
			firstMstForAttachementsIndex = 0;
			// Trend blocks are indexed from 0 here. A trend counts when it is active, its source
			// block is above 0, IsMstActive holds for that source block, and bit i of
			// MbPbAssignment is set. Its line shows i + 1, so trend block 0 appears as 1.
			for(int i = 0; i < arg.Variables.GetVariable("MaxTbCount").ValueInt; ++i)
			{
			  if(arg.Variables.GetVariable("TrendActive", "TB", i).ValueInt == 1)
			  {
				restartBlockFromMb = arg.Variables.GetVariable("TrendSourceBlock", "TB", i).ValueInt;
				if(restartBlockFromMb > 0)
				{
				  // restrictedArg carries the trend's source block as its block number, so
				  // IsMstActive tests that block.
				  DtmMethodArgument restrictedArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, restartBlockFromMb, arg.ParameterList);
				  if(functions.IsMstActive(restrictedArg))
				  {
					if(pbAssignment.GetBit(i) == true)
					{
					  // The counter only decides whether the line carries the 4363 label. Nothing
					  // else reads it.
					  if(firstMstForAttachementsIndex == 0)
					  {
						unit = arg.Dictionary.Text("4363") + " " + (i + 1).ToString() + "\t(" + arg.Variables.GetVariable("FbTag", "FB", restartBlockFromMb).ValueStr + ")";
						sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4363") + twoTabs + unit + lineFeed, "600;3000;5000");
					  }
					  else
					  {
						unit = arg.Dictionary.Text("4363") + " " + (i + 1).ToString() + "\t(" + arg.Variables.GetVariable("FbTag", "FB", restartBlockFromMb).ValueStr + ")";
						sec = rtBox1.Add(twoTabs + twoTabs + unit + lineFeed, "600;3000;5000");
					  }
					  firstMstForAttachementsIndex++;
					}
				  }
				}
			  }
			}
			break;
		  case 13:
		  case 30:
		  case 40:
		  case 41:
		  case 60:
		  case 61:
		  case 63:
		  case 64:
		  case 100:
		  case 224:
		  case 225:
		  case 238:
		  case 240:
		  case 241:
		  case 242:
			// For these types only a device passing IsPlicsMobile2 lists anything. It lists each
			// active item j from 1 to MaxMstCount whose bit j-1 is set, labelled with text 7142
			// formatted with j.
			if(functions.IsPlicsMobile2(arg))
			{
			  ByteArray pbAssignmentp2 = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", restartBlock).ValueStr);
			  bool first = true;
			  // i is the loop bound, read once from MaxMstCount. j is the item number.
			  for(int i = arg.Variables.GetVariable("MaxMstCount").ValueInt, j = 1; j <= i; j++)
			  {
				DtmMethodArgument restrictedArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, j);
				if(functions.IsMstActive(restrictedArg))
				{
				  if(pbAssignmentp2.GetBit(j - 1) == true)
				  {
					unit = arg.Dictionary.Text("7142", j.ToString());
					if(first)
					{
					  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6125") + twoTabs + unit + lineFeed, "600;3000;5000");
					  first = false;
					}
					else
					  sec = rtBox1.Add(twoTabs + twoTabs + unit + lineFeed, "600;3000;5000");
				  }
				}
			  }
			}
			break;
		  case 0:
		  case 1:
		  case 2:
		  case 3:
		  case 4:
		  case 5:
		  case 6:
		  case 7:
		  case 8:
		  case 9:
		  case 11:
			// Three variants. IsPlicsMobile lists up to four fixed modem texts selected by bits 0
			// to 3. IsPlicsMobile2 repeats the item listing above. Any other device lists PB
			// blocks.
			if(functions.IsPlicsMobile(arg))
			{
			  ByteArray pbAssignmentM = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", restartBlock).ValueStr);
			  // Bit j of MbPbAssignment selects plicsmobileModems[j], so the array order fixes
			  // which text each bit maps to.
			  string[] plicsmobileModems = new string[4]{arg.Dictionary.Text("3102"), arg.Dictionary.Text("3113"), arg.Dictionary.Text("3804"), arg.Dictionary.Text("10")};
			  sec = rtBox1.Add(lineFeed, "");
			  bool first = true;
			  for(int j = 0; j < plicsmobileModems.Length; ++j)
			  {
				unit = plicsmobileModems[j];
				if(pbAssignmentM.GetBit(j) == true)
				{
				  if(first)
				  {
					sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("2001") + twoTabs + unit + lineFeed, "600;3000;5000");
					first = false;
				  }
				  else
					sec = rtBox1.Add(twoTabs + twoTabs + unit + lineFeed, "600;3000;5000");
				}
			  }
			}
			else if(functions.IsPlicsMobile2(arg))
			{
			  ByteArray pbAssignmentp2 = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", restartBlock).ValueStr);
			  bool first = true;
			  for(int i = arg.Variables.GetVariable("MaxMstCount").ValueInt, j = 1; j <= i; j++)
			  {
				DtmMethodArgument restrictedArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, j);
				if(functions.IsMstActive(restrictedArg))
				{
				  if(pbAssignmentp2.GetBit(j - 1) == true)
				  {
					unit = arg.Dictionary.Text("7142", j.ToString());
					if(first)
					{
					  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6125") + twoTabs + unit + lineFeed, "600;3000;5000");
					  first = false;
					}
					else
					  sec = rtBox1.Add(twoTabs + twoTabs + unit + lineFeed, "600;3000;5000");
				  }
				}
			  }
			}
			else
			{
			  ByteArray pbAssignmentList = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", restartBlock).ValueStr);
			  unit = "";
			  // PB blocks are numbered from 1 and tested with bit i-1. Each set bit yields text
			  // 4351 formatted with the number, which may be followed by a tab and a tag in
			  // parentheses.
			  for(int i = 1; i <= arg.Variables.GetVariable("MaxPbCount").ValueInt; ++i)
			  {
				if(pbAssignmentList.GetBit(i - 1) == true)
				{
				  string strPb = arg.Dictionary.Text("4351", i.ToString());
				  if(arg.Variables.GetVariable("PbSourceBlock", "PB", i) != null)
				  {
					InstanceVariable pbSourceBlock = arg.Variables.GetVariable("PbSourceBlock", "PB", i);

					int itemNoFromBlockNo = functions.ItemNoFromBlockNo(pbSourceBlock.ValueInt, "FB", arg.Context.DeviceTypeId);
					if(arg.Variables.GetVariable("FbTag", "FB", itemNoFromBlockNo) != null)
					{
					  strPb = strPb + "\t" + "(" + arg.Variables.GetVariable("FbTag", "FB", pbSourceBlock.ValueInt).ValueStr + ")";
					}
				  }

				  pbItemsList.Add(strPb);
				}
			  }

			  // The first entry goes on the line labelled 6316. If no bit is set, that line still
			  // appears, with an empty value.
			  if(pbItemsList.Count > 0)
			  {
				unit = (string)pbItemsList[0];
			  }

			  sec = rtBox1.Add(lineFeed, "");
			  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6316") + twoTabs + unit + lineFeed, "600;3000;5000");

			  //DAMTOS Server, ALARM
			  for(int i = 1; i < pbItemsList.Count; i++)
			  {
				unit = (string)pbItemsList[i];
				sec = rtBox1.Add(twoTabs + twoTabs + unit + lineFeed, "600;3000;5000");
			  }
			}
			break;
		}

		if(isWebVV)
		{
		  if(!functions.IsPlicsMobile2(arg))
		  {
			// File type 13 gets no count line.
			if(arg.Variables.GetVariable("MbFileType", "MB", restartBlock).ValueInt != 13)
			{
			  sec = rtBox1.Add(lineFeed, "");
			  // The count shown is (entries + 3) / 3 using integer division: 0 entries give 1, 3
			  // give 2 and 6 give 3. Outside the fallback branch pbItemsList is empty, so the
			  // count is 1.
			  unit = ((pbItemsList.Count + 3)/3).ToString();
			  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6371") + twoTabs + unit + lineFeed, "600;3000;5000");
			}
		  }
		}

		if(isMail == true)
		{
		  //Anhang
		  sec = rtBox1.Add(lineFeed, "");
		  // Attachment text comes from GetMbFileTypeText. Types 9, 11, 13 and 20 show only this
		  // line, while types 0 to 8 and 21 to 24 add the separator and status lines.
		  unit = functions.GetMbFileTypeText(arg.Variables.GetVariable("MbFileType", "MB", restartBlock).ValueInt, arg);

		  switch(arg.Variables.GetVariable("MbFileType", "MB", restartBlock).ValueInt)
		  {
		  case 9:
		  case 11:
		  case 13:
		  case 20:
			sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6318") + twoTabs + unit + lineFeed, "600;3000");
			break;
		  case 0:
		  case 1:
		  case 2:
		  case 3:
		  case 4:
		  case 5:
		  case 6:
		  case 7:
		  case 8:
		  case 21:
		  case 22:
		  case 23:
		  case 24:
			sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6318") + twoTabs + unit + lineFeed, "600;3000");
			unit = functions.GetMbFileTypeText(arg.Variables.GetVariable("MbFileType", "MB", restartBlock).ValueInt, arg);
			// The decimal separator is shown in quotes, exactly as stored.
			sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6321") + " \"" + arg.Variables.GetVariable("MbSeparatorDp", "MB", restartBlock).ValueStr + "\"" + lineFeed, "4000");

			// A field separator that is a tab character is shown as the word TAB. Any other
			// separator is shown in quotes as stored.
			if(arg.Variables.GetVariable("MbSeparatorField", "MB", restartBlock).ValueStr == "\t")
			{
			  unit = " \"TAB\"";
			}
			else
			{
			  unit = " \"" + arg.Variables.GetVariable("MbSeparatorField", "MB", restartBlock).ValueStr + "\"";
			}
			sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6322") + unit + lineFeed + lineFeed, "4000");

			// The status line says yes (text 1) or no (text 2) depending only on whether the file
			// type supports a status option, not on any stored setting.
			if(functions.MbFileTypeHasStatusOption(arg.Variables.GetVariable("MbFileType", "MB", restartBlock).ValueInt) == true)
			{
			  unit = arg.Dictionary.Text("1");//"Ja"; 
			}
			else
			{
			  unit = arg.Dictionary.Text("2");//"Nein";
			}
			sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6319") + twoTabs + unit + lineFeed, "600;3000");
			break;
		  }
		}

		// The router section needs both isPbVisible and LucomRouterActiveVisible.
		// LucomRouterActive is compared with the string "1", and any other value is shown as text
		// 2.
		if(isPbVisible && functions.LucomRouterActiveVisible(arg))
		{
		  sec = rtBox1.Add(lineFeed + arg.Dictionary.Text("Dev2_sId_140903_140809") + lineFeed, "0");
		  sec.Bold = true;

		  if(arg.Variables.GetVariable("LucomRouterActive").ValueStr == "1")
			unit = arg.Dictionary.Text("1");//"Aktiv";
		  else
			unit = arg.Dictionary.Text("2");//"Nicht aktiv";
		  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("Dev2_sId_140903_151627") + twoTabs + unit + lineFeed, "600;3000");
		}
		rtBox1.RefreshText();
	  }

	  /// <summary>
	  /// show trend settings in Message page
	  /// </summary>
	  private void showTrend()
	  {
		//
		// Message
		//
		labelInfo1.Text = arg.Dictionary.Text("6379");
		// Copy of arg that carries the trend block number parsed from step.BlockNo, so the static
		// ShowTrendSettings can read it as arg.BlockNo.
		DtmMethodArgument arg1 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, int.Parse(step.BlockNo), arg.ParameterList);

		ShowTrendSettings(rtBox1, arg1);
	  }

	/// <summary>
	/// Writes trend block arg.BlockNo into rtBox1: source block, measured value type, recording
	/// mode, start and stop conditions, and the stop-if-full setting. It is public and static,
	/// creates its own MetScanPrMethods and uses only its parameters, so it works with any RTBox
	/// and any argument that carries a block number.
	/// </summary>
	public static void ShowTrendSettings(RTBox rtBox1, DtmMethodArgument arg)
	{
	  MetScanPrMethods functions = new MetScanPrMethods();
	  string twoTabs = "\t";
	  string lineFeed = "\n";
	  int i = arg.BlockNo;
	  // A TrendSourceBlock of 0 or less means no source, and the source line is then left out.
	  int msselekt = arg.Variables.GetVariable("TrendSourceBlock", "TB", i).ValueInt;
	  
	  string unit = DtmMethodsBase.UnitString(arg.Variables.GetVariable("TrendValueUnit", "TB", i).ValueInt, "VVO2");
	  string sensor;
	  int format = functions.TrendValueFormat(arg);
	  // The trigger difference is formatted with the trend's value format. Together with the unit
	  // it forms the reference text for the signal-triggered and combined modes.
	  string mindif = functions.GetFormatedValue(arg.Variables.GetVariable("TrendTriggerDifference", "TB", i).ValueDbl, format);

	  string bezugString = "";
	  //Event
	  RtSection sec = rtBox1.Add(arg.Dictionary.Text("6376") + lineFeed, "0");
	  sec.Bold = true;

	  if(msselekt > 0)
	  {
		sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6123") + twoTabs 
		  + arg.Variables.GetVariable("FbTag", "FB", msselekt).ValueStr 
		  + " (" + MetScanPrMethods.MstLabelText(msselekt, arg.Context, arg.Dictionary) + ")" 
		  + lineFeed, "600;3000");
	  }

	  sensor = functions.MeasValueTypeText(arg.Variables.GetVariable("TrendValueSel", "TB", i).ValueInt, arg.Dictionary);

	  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("38") + twoTabs + sensor + lineFeed , "600;3000"); 
	  rtBox1.Add(lineFeed, "");

	  //aufzeichnung
	  sec = rtBox1.Add(arg.Dictionary.Text("3852") + lineFeed , "0"); 
	  sec.Bold = true;

	  bezugString = mindif + " " + DtmMethodsBase.UnitString(arg.Variables.GetVariable("TrendValueUnit", "TB", i).ValueInt, "VVO2");

	  string bezugString1 ="";
	  // Mode 0 shows the sample raster with reference text 2245. Mode 1 shows text 2245 as the
	  // raster and the difference as the reference. Mode 2 shows both. For any other value, sensor
	  // still holds the measured value type text and bezugString1 stays empty.
	  switch(arg.Variables.GetVariable("TrendModeSel", "TB", i).ValueInt)
	  {
		case 0:// zeitgetriggert
		  sensor = functions.TrendRasterText(arg.Variables.GetVariable("TrendSamplerateSel", "TB", i).ValueDbl);
		  bezugString1 = arg.Dictionary.Text("2245");//keiner
		  break;
		case 1: //signalgetriggert
		  sensor = arg.Dictionary.Text("2245");//keiner
		  bezugString1 = bezugString;
		  break;
		case 2://kombiniert
		  sensor = functions.TrendRasterText(arg.Variables.GetVariable("TrendSamplerateSel", "TB", i).ValueDbl);
		  bezugString1 = bezugString ;
		  break;
	  }

	  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("3855") + twoTabs + sensor + lineFeed, "600;3000");
	  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("3856") + twoTabs + bezugString1 + lineFeed + lineFeed, "600;3000"); 

	  // The start and stop lines are built the same way, each from its own Enabled, Sel and
	  // Threshold variables, using the trend unit and format.
	  sensor = functions.TriggerCondition_Value_Unit(arg, "TrendStartConditionEnabled", 
		"TrendStartConditionSel", "TrendStartConditionThreshold", unit, "TB", i, format);

	  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("3858") + twoTabs + sensor + lineFeed, "600;3000"); 

	  sensor = functions.TriggerCondition_Value_Unit(arg, "TrendStopConditionEnabled", 
		"TrendStopConditionSel", "TrendStopConditionThreshold", unit, "TB", i, format);

	  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("3859") + twoTabs + sensor + lineFeed + lineFeed, "600;3000"); 

	  // TrendStopIfFull equal to 1 shows text 5253. Any other value shows 2245.
	  if(arg.Variables.GetVariable("TrendStopIfFull", "TB", i).ValueInt == 1)
	  {
		sensor = arg.Dictionary.Text("5253");//"Start und Stop";
	  }
	  else
	  {
		sensor = arg.Dictionary.Text("2245");//"keiner";
	  }
	  // Text 6380 is a heading line with no value. The 6381 line below carries the result.
	  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6380") + twoTabs + "\n", "600;3000");
	  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6381") + twoTabs + sensor + lineFeed, "600;3000");
	  rtBox1.RefreshText();
	}
	  /// <summary>
	  /// setup the Met 
	  /// </summary>
	  private void setup391()
	  {
		// A new helper instance is used here, not the namespace lookup the other renderers use.
		MetScanPrMethods functions = new MetScanPrMethods();
		RtSection sec;
		string twoTabs = "\t";
		string tabs = "\t\t";
		string lineFeed = "\n";
		// type fixes this summary to item 1. It is used both as the FB block and as the item
		// number.
		int type = 1;
		string unit = "";
		string sensor = "";

		// Every section in this summary uses this three-position tab setting, except the blank
		// separator lines.
		string tabSetting = "200;600;4000";
		// This page must run under a SetupMet391Navigator, because gui supplies the page
		// descriptions and the mail, WebVV and SMS choices. The cast with as yields null under any
		// other navigator.
		SetupMet391Navigator gui = navigator as SetupMet391Navigator;

		labelInfo1.Text = arg.Dictionary.Text("7318");// "Die eingestellten Parameter wurden von der Wizard-Anwendung erstellt:";

		//
		// head, tag/name device
		//
		sec = rtBox1.Add(arg.Dictionary.Text("3354") + ":" + lineFeed, tabSetting);
		sec.Bold = true;
		sec.FontSize = 11.25f;
		sec = rtBox1.Add(tabs + arg.Dictionary.Text("6052") + twoTabs + arg.Variables.GetVariable("DeviceTag").ValueStr + lineFeed, tabSetting); //, "Gerätebezeichnung:
		rtBox1.Add(lineFeed, "");	

		//
		// PPP
		//
		if(functions.IsPPP(arg))
		{
		  // PPP communication shows the Rs232 page, the DialIn page only for dial-in, and then
		  // DialOut. These device-level pages use block 0 and an empty block type.
		  showGenericPage(gui.PagesList.getPageByName("Rs232"), 0, "", tabSetting);
			if(functions.IsPPPDialIn(arg))
		  {
				showGenericPage(gui.PagesList.getPageByName("DialIn"), 0, "", tabSetting);
		  }
			showGenericPage(gui.PagesList.getPageByName("DialOut"), 0, "", tabSetting);
		}
		// Ethernet adds the LAN page, whether or not PPP applies.
		if(functions.IsEthernetCommunication(arg))
		{
		  showGenericPage(gui.PagesList.getPageByName("LAN"), 0, "", tabSetting);
		}

		rtBox1.Add(lineFeed, "");	
		//
		// measuring point, only one point in process
		//
		sec = rtBox1.Add(arg.Dictionary.Text("dev1_sId_125") + lineFeed, tabSetting); //, "Einstellungen des Sensors:"
		sec.Bold = true;
		sec.FontSize = 11.25f;

		// FbSourceBlock of FB block 1 gives the EB block that holds the sensor settings.
		int blockNr = arg.Variables.GetVariable("FbSourceBlock", "FB", type).ValueInt;
		int blockNoAB = functions.BlockNoFromItemNo(type, "AB", "dis", arg.Context.DeviceTypeId);
		sec = rtBox1.Add(tabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", type).ValueStr + lineFeed, tabSetting);//name from eb
		rtBox1.Add(lineFeed, "");	
		//
		// sensors
		//
		sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("4342") + lineFeed, tabSetting);//, "Sensoreinstellungen:"
		sec.Bold = true;
		// For sensor type selection 10, the label of the EbValueList entry keyed by EbValueSel is
		// shown. Otherwise the sensor type text is shown, plus the formatted EbValueSel when
		// DeviceWithHartInput holds.
		if(arg.Variables.GetVariable("EbSensorTypeSel", "EB", blockNr).ValueInt == 10)//customer
		{
		  SelectionList range = functions.EbValueList(arg);
		  int selek = arg.Variables.GetVariable("EbValueSel", "EB", blockNr).ValueInt;
		  SelctionListItem item = range.Items[selek.ToString()];
		  string info = item.Label.ToString();
		  sec = rtBox1.Add(tabs + arg.Dictionary.Text("3804") + twoTabs + info + lineFeed, tabSetting);
		}
		else
		{
		  sec = rtBox1.Add(tabs + arg.Dictionary.Text("3303") + twoTabs + functions.SensortypeText(blockNr, arg) + lineFeed, tabSetting);
		  if(functions.DeviceWithHartInput(arg))
		  {
			sec = rtBox1.Add(tabs + arg.Dictionary.Text("3804") + twoTabs + ZALVAREN.EddDtmSuite.Runtime.DocumentationUtil.FormattedVariableValue("EbValueSel", arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName("EbValueSel"), arg.Dictionary, blockNr) + lineFeed, tabSetting);
		  }

		}
		// The address line appears only for EbType 4, as in the single-item view of showStandard.
		if(arg.Variables.GetVariable("EbType", "EB", blockNr).ValueInt == 4) //Hart Device
		{
		  sec = rtBox1.Add(tabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("EbSensorAddress", "EB", blockNr).ValueStr + lineFeed, tabSetting);
		}
		rtBox1.Add(lineFeed, "");	

		//FBMsg
		//FBAbgleich
		//FBLinearisierung
		//FBSkalierung
		showGenericPage(gui.PagesList.getPageByName("Msg"), 1, "FB", tabSetting);
		// Function-block pages are shown for FB block 1. Totalizer2 is added only when
		// IsCompatibleVersion("V") holds.
		showGenericPage(gui.PagesList.getPageByName("Abgleich"), 1, "FB", tabSetting);
		showGenericPage(gui.PagesList.getPageByName("Linearisierung"), 1, "FB", tabSetting);
		showGenericPage(gui.PagesList.getPageByName("Skalierung"), 1, "FB", tabSetting);
		showGenericPage(gui.PagesList.getPageByName("Totalizer"), 1, "FB", tabSetting);
		if(functions.IsCompatibleVersion("V", arg.Variables))
		  showGenericPage(gui.PagesList.getPageByName("Totalizer2"), 1, "FB", tabSetting);

		//
		// relays
		//
		sec = rtBox1.Add(arg.Dictionary.Text("4346") + ":" + lineFeed, tabSetting);
		sec.Bold = true;
		sec.FontSize = 11.25f;
		// Each relay item is mapped to its AB relay block. The Relais page is shown only for
		// blocks that BlockArrayNodeFilter accepts.
		for (int i = 1; i <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; ++i)
		{
		  int blockNoRelais = functions.BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);

		  if(functions.BlockArrayNodeFilter(blockNoRelais, "AB", "relais", 
			arg.Variables, 1, arg.Context) == true)
		  {
			//
			// Geraet hat Relais
			//
			showGenericPage(gui.PagesList.getPageByName("Relais"), blockNoRelais, "AB", tabSetting);
		  }
		}


		// One server heading covers whichever of mail, WebVV and SMS were chosen in the navigator.
		if(gui.MailChecked || gui.WebVvChecked || gui.SmsChecked)
		{
		  sec = rtBox1.Add(arg.Dictionary.Text("dev1_sId_130") + lineFeed, tabSetting); //, "Server:"
		  sec.Bold = true;
		  sec.FontSize = 11.25f;
		}

		if(gui.MailChecked)
		{
		  showGenericPage(gui.PagesList.getPageByName("MailAccount"), 0, "", tabSetting);
		  showGenericPage(gui.PagesList.getPageByName("MailServer"), 0, "", tabSetting);
		}

		if(gui.WebVvChecked)
		{
		  // WebVV data come from the MB block the navigator records in WebVVMb. The address
		  // variable name again has the block number appended.
		  int blockNo = gui.WebVVMb;
		  int mbType = arg.Variables.GetVariable("MbType", "MB", blockNo).ValueInt;
		  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("dev1_sId_128") + lineFeed, tabSetting); //"WebVV-Event-Logbuch"
		  sec.Bold = true;

		  // Event >> Nachricht >> Daten
		  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6272") + lineFeed, tabSetting); //, "E-Mail Adresse"
		  sec.Bold = true;
		  sec = rtBox1.Add(tabs + arg.Dictionary.Text("40") + twoTabs + arg.Variables.GetVariable("MailAddress" + blockNo.ToString()).ValueStr + lineFeed, tabSetting);
		  rtBox1.Add(lineFeed, "");

		  // Event >> Zeitmodell
		  if(mbType == 1)
		  {
			sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6323") + lineFeed, tabSetting);//, "Zeitmodell"
			sec.Bold = true;
			unit = functions.GetMbZeitText(blockNo, arg.Variables, arg.Dictionary, true);

			sec = rtBox1.Add(tabs + arg.Dictionary.Text("6324") + twoTabs + unit + lineFeed, tabSetting);//, "Aufzeichnung"
			rtBox1.Add(lineFeed, "");
		  }

		  // Event >> Nachricht >> Format
		  sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6315") + lineFeed, tabSetting);//, "Format"
		  sec.Bold = true;
		  // Only file types 30, 40, 41, 60 and 61 set unit here. For any other type unit keeps its
		  // earlier value: the time model text when MbType is 1, and otherwise the empty string.
		  switch(arg.Variables.GetVariable("MbFileType", "MB", blockNo).ValueInt)
		  {
		  case 40:
			unit = arg.Dictionary.Text("Dev2_sId_170421_131539"); //"PLICScom BIN";
			break;
		  case 41:
			unit = arg.Dictionary.Text("dev1_sId_51");// "PLICScom FW";
			break;
		  case 30:
			unit = arg.Dictionary.Text("dev2_sId_826");//WEB-Seite
			break;
		  case 60:
			unit = arg.Dictionary.Text("Dev2_sId_160616_135816");//PLICSMobile Einzeldokumentenformat
			break;
		  case 61:
			unit = arg.Dictionary.Text("Dev2_sId_150914_081239");//PLICSMobile Zip-Documentenformat
			break;
		  }
		  sec = rtBox1.Add(tabs + arg.Dictionary.Text("6369") + twoTabs    + unit + lineFeed, tabSetting);
		  if(sensor != "")
		  {
			sec = rtBox1.Add(tabs + arg.Dictionary.Text("6366") + twoTabs + sensor + lineFeed, tabSetting);
		  }
		}

		if(gui.SmsChecked)
		{
		  rtBox1.Add(lineFeed, "");
		  //SMS-Server
		  showGenericPage(gui.PagesList.getPageByName("SMS"), 0, "", tabSetting);
		}
		rtBox1.RefreshText();
	  }

	  /// <summary>
	  /// Summary for step inputFinal. The item number from step.BlockNo is used directly as both FB
	  /// and EB block, and the summary shows tag, sensor address and the configured inputs.
	  /// </summary>
	  private void showInputPlicsMobile2()
	  {
			RtSection sec;
			Plicsmobile2Functions functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;

			int ebselekt = int.Parse(step.BlockNo);

			int fb = ebselekt;

			string tabs = "\t";
			string lineFeed = "\n";

			string twoTabs = "\t";

			sec = rtBox1.Add(lineFeed, "");
			sec = rtBox1.Add(tabs + arg.Dictionary.Text("6123") + " " + ebselekt.ToString() + lineFeed, "300");
			sec.Bold = true;

			sec = rtBox1.Add(lineFeed, "");
			sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("6055") + twoTabs + arg.Variables.GetVariable("FbTag", "FB", fb).ValueStr + lineFeed, "600;4000");
			// The address comes from GetEbSensorAddress for the block and is converted with
			// ToString.
			sec = rtBox1.Add(tabs + arg.Dictionary.Text("40") + twoTabs + functions.GetEbSensorAddress(arg, fb).ToString()+ lineFeed, "600;4000");

			sec = rtBox1.Add(lineFeed, "");

			sec = rtBox1.Add(tabs + arg.Dictionary.Text("Dev2_sId_151109_134857") + lineFeed, "600");//Konfiguration der Eingänge:

				int ebnr = fb;
				// Input slots are listed in this order, with slot 7 before slots 4 to 6. Each slot
				// reads EbValueSel_ followed by its number, so the fifth entry reads
				// "EbValueSel_7".
				int[] seleks = new int[]{0, 1, 2, 3, 7, 4, 5, 6 };
				for(int j=0; j<seleks.Length; j++)
				{
					// A slot whose value is 255 is skipped. Other slots print the text
					// EbValueTextId gives for the slot number, not the stored value.
					if(arg.Variables.GetVariable("EbValueSel_" + seleks[j].ToString(), "EB", ebnr).ValueInt == 255)
						continue;
					sec = rtBox1.Add(tabs + arg.Dictionary.Text(functions.EbValueTextId(seleks[j])) + lineFeed, "4000");
			}

			rtBox1.RefreshText();
		}

	  /// <summary>
	  /// Summary for step batteryChangeFinal: the MaxBatteryCapacity string followed by " mAh", the
	  /// same value ValidatePage later sends with the battery exchange job.
	  /// </summary>
	  private void showBatteryPlicsMobile2() 
	  {
		string twoTabs = "\t";
		string lineFeed = "\n";
		RtSection sec;
		Plicsmobile2Functions functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;

		labelInfo1.Text = arg.Dictionary.Text("Dev2_sId_160928_135446");
		
		sec = rtBox1.Add(lineFeed, "");
		sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("Dev2_sId_160928_134739") + lineFeed, "300");
		sec.Bold = true;
		sec = rtBox1.Add(lineFeed, "");
		sec = rtBox1.Add(twoTabs + arg.Dictionary.Text("176") + twoTabs + arg.Variables.GetVariable("MaxBatteryCapacity").ValueStr + " mAh" + lineFeed, "600;4000");
		rtBox1.RefreshText();
	  }
	/// <summary>
	/// Return a formated value
	/// </summary>
	/// <param name="id">parameter id</param>
	/// <param name="blockNo">block no</param>
	/// <returns>formated value</returns>
	private string FormattedValue(string id, int blockNo)
	{
		// The default placeholder wraps the id in question marks, such as "?FbDensity?". It is
		// returned when ParameterList has no parameter with that name.
		string returnValue = "?" + id + "?";
		DeviceDescription.Parameter input = arg.ParameterList.Items.GetItemByName(id);
		if (input != null)
		{
			// Otherwise DocumentationUtil formats the variable of the given block number using the
			// parameter's description.
			returnValue = DocumentationUtil.FormattedVariableValue(id, arg.Context, arg.Variables, input, arg.Dictionary, blockNo);
		}
		return returnValue;
	}

	/// <summary>
	/// Return the Appication text.
	/// </summary>
	/// <returns>Appication text</returns>
	private string AnwendungText(int blockNo)
	{
		MetScanPrMethods functions = (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods);
		
		// The argument is built with no parameter list. FbTypeText derives the application text
		// from the FB block passed as blockNo.
		DtmMethodArgument methodArg = new DtmMethodArgument(this.arg.Variables, this.arg.Context, this.arg.Dictionary, blockNo, null);
		return functions.FbTypeText(methodArg);
	}

	/// <summary>
	/// Return the Messagetypes text.
	/// </summary>
	/// <param name="sel">selection</param>
	/// <returns>Messagetypes text</returns>
	private string MstMsgText(int sel)
	{
		MetScanPrMethods functions = (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods);
		// The same MeasValueTypeText lookup ShowTrendSettings uses, applied here to an AbValueSel
		// value.
		return functions.MeasValueTypeText(sel, arg.Dictionary);
	}

	  /// <summary>
	  /// Show a page in the final page
	  /// </summary>
	  /// <param name="pg">page</param>
	  /// <param name="blockNo">block no. of instance data</param>
	  private void showGenericPage(DeviceDescription.Page pg, int blockNo, string blockType, string tabs)
	  {
		  string twoTabs = "\t";
		  string lineFeed = "\n";
		  string unit;
		  string str = "";

		  // A Header property on the page is evaluated with an empty block type. Without one, the
		  // header is text HeaderId formatted with the block number, such as "2" for relay block
		  // 2.
		  ElementProperty property = pg.PropertyList.GetItemByName("Header");
		  if(property != null)
		  {
			  str = (string)property.GetValue(arg.Context, arg.Variables, arg.Dictionary, "", blockNo, arg.ParameterList);
		  }
		  else
		  {
			  str = arg.Dictionary.Text(pg.HeaderId, blockNo.ToString());
		  }
		  // The header line gets one leading tab and is bold. Value lines below are indented by
		  // two tab strings.
		  RtSection sec = rtBox1.Add("\t" + str + lineFeed, tabs);
		  sec.Bold = true;
		  for(int j = 0; j < pg.PageElements.Count; ++j)
		  {
			  string valueString = "";

			  // Null entries in PageElements are skipped.
			  if(pg.PageElements[j] != null)
			  {
				  PageElement pageElement = pg.PageElements[j];

				  Parameter refID = arg.ParameterList.Items.GetItemByName(pageElement.ID);
				  string bez = arg.Dictionary.Text(pageElement.LabelId);

				  // Elements backed by a parameter print a label and a value. Elements without one
				  // print at most their label.
				  if(refID != null)
				  {
					  // Evaluate visibility of this parameter
					  bool visible = true;
					  ElementProperty visibleProperty = pageElement.PropertyList.GetItemByName("Visible");
					  if(visibleProperty != null)
					  {
						  // Visibility is the element's Visible property, when present, combined
						  // by AND with the parameter's own Visible property, which defaults to
						  // true. Either being false hides the line.
						  visible = (bool)(visibleProperty.GetValue(arg.Context, arg.Variables, arg.Dictionary, blockType, blockNo, arg.ParameterList));
					  }

					  visible &= (bool)refID.GetPropertyValue("Visible", arg.Context, arg.Variables, arg.Dictionary, blockType, blockNo, true);
					  // The parameter's LabelId replaces the element's label, so the element's
					  // LabelId text is used only for elements without a parameter.
					  bez = arg.Dictionary.Text((string)refID.GetPropertyValue("LabelId", arg.Context, arg.Variables, arg.Dictionary, blockType, blockNo, ""));
					  InstanceVariable instanceVar = arg.Variables.GetVariable(pageElement.ID, blockType, blockNo);
					  
					  // Nothing is printed when no instance variable exists for this id, block
					  // type and number, or when the element is hidden.
					  if((instanceVar != null) && visible)
					  {
						  valueString = DocumentationUtil.FormattedVariableValue(instanceVar, arg.Context, arg.Variables, refID, arg.Dictionary, blockNo, blockType);
						  // UnitCode defaults to -1 and is looked up in the device type's unit
						  // table. When that gives an empty string, the parameter's plain Unit
						  // property is used instead.
						  unit = DtmMethodsBase.UnitString((int)refID.GetPropertyValue("UnitCode", arg.Context, arg.Variables, arg.Dictionary, blockType.ToString(), blockNo, -1), arg.Context.TypeData.UnitTableSelection);
						  if(unit == "")
						  {
							  unit = (string)refID.GetPropertyValue("Unit", arg.Context, arg.Variables, arg.Dictionary, blockType, blockNo, "");
						  }

						  sec = rtBox1.Add(twoTabs + twoTabs + bez + twoTabs + valueString + " " + unit + lineFeed, tabs);
					  }
				  }
				  else
				  {
					  ElementProperty documentationProperty = pageElement.PropertyList.GetItemByName("DocumentationException");
					  if(documentationProperty != null)
					  {
						  // An element without a parameter prints its label alone, and only when
						  // DocumentationException evaluates to 1.
						  if((int)documentationProperty.GetValue(arg.Context, arg.Variables, 
							arg.Dictionary, blockType, blockNo, arg.ParameterList) == 1)
							  sec = rtBox1.Add(twoTabs + twoTabs + bez + lineFeed, tabs);
					  }
				  }

			  }
		  }
		  // A blank section with tab setting "0" closes each page, so consecutive pages are
		  // separated.
		  sec = rtBox1.Add(lineFeed, "0");
	  }
	}
}
