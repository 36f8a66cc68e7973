/*
 * Shows register areas from an XML register description in a dropdown, and the registers of the
 * selected area in a list, and asks the host to read fresh values. InitGrid stores the argument
 * and loads xml\ModbusRegister.xml from the DTM path into domRegisters. It fills the dropdown with
 * ids that pack the parent type id into the high 16 bits and the area id into the low 16 bits,
 * then builds the columns and fills the list. The refresh button, or a one-shot timer after the
 * first init, marks the document for reading and raises OnAction with the whole document as XML.
 * The host hands its reply back through ServiceCallback, which replaces the document and redraws
 * the list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page
{
	/// <summary>
	/// Zusammenfassung für DiagPageRegisterTables.
	/// </summary>
	public class DiagPageRegisterTable : ExListPageBase
	{
		/// <summary>
		/// The only place this is raised, startRegisterReadJob, passes the whole serialized
		/// register document as tableId and a fixed string as actionId.
		/// </summary>
		public delegate void OnActionEvent(string tableId, string actionId);
		public event OnActionEvent OnAction;

		#region member

			private System.Windows.Forms.ListView listViewGrid;
			/// <summary>
			/// Set on the first InitGrid call so the button state and the timer start are decided
			/// only once, however often InitGrid runs.
			/// </summary>
			bool bInitialized = false;
			private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgRegisterRange;
			private ZALVAREN.EddDtmSuite.sgControls.sgButton sgButtonRefresh;
			/// <summary>
			/// Register document shared by the dropdown, the list and the read job; it comes from
			/// the file first and from ServiceCallback later.
			/// </summary>
			private System.Xml.XmlDocument domRegisters;
			private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument arg;
			/// <summary>
			/// Enabled only in the first InitGrid when communication is possible; its first tick
			/// starts one read job.
			/// </summary>
			private System.Windows.Forms.Timer timerDelayedJobStart;
			private System.ComponentModel.IContainer components;

		#endregion

		#region constructor

		public DiagPageRegisterTable()
		{
			// Dieser Aufruf ist f×r den Designer erforderlich.
			InitializeComponent();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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
			#region Vom Komponenten-Designer generierter Code
			/// <summary>
			/// Erforderliche Methode f×r die Designerunterstⁿtzung. 
			/// Der Inhalt der Methode darf nicht mit dem Code-Editor geΣndert werden.
			/// </summary>
			private void InitializeComponent()
			{
				this.components = new System.ComponentModel.Container();
				this.listViewGrid = new System.Windows.Forms.ListView();
				this.sgRegisterRange = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
				this.sgButtonRefresh = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
				this.timerDelayedJobStart = new System.Windows.Forms.Timer(this.components);
				this.timerDelayedJobStart.Tick += new System.EventHandler(this.timerDelayedJobStart1_Tick);
				this.SuspendLayout();
				// 
				// listViewGrid
				// 
				this.listViewGrid.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
					| System.Windows.Forms.AnchorStyles.Left) 
					| System.Windows.Forms.AnchorStyles.Right);
				this.listViewGrid.BackColor = System.Drawing.Color.WhiteSmoke;
				this.listViewGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
				this.listViewGrid.GridLines = true;
				this.listViewGrid.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
				this.listViewGrid.Location = new System.Drawing.Point(8, 104);
				this.listViewGrid.Name = "listViewGrid";
				this.listViewGrid.Size = new System.Drawing.Size(592, 192);
				this.listViewGrid.TabIndex = 0;
				this.listViewGrid.View = System.Windows.Forms.View.Details;
				// 
				// sgRegisterRange
				// 
				this.sgRegisterRange.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
					| System.Windows.Forms.AnchorStyles.Right);
				this.sgRegisterRange.BackColor = System.Drawing.SystemColors.Control;
				this.sgRegisterRange.CurrentValue = null;
				this.sgRegisterRange.CurrentValueId = -1;
				this.sgRegisterRange.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M;
				this.sgRegisterRange.HelpLink = null;
				this.sgRegisterRange.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
				this.sgRegisterRange.Label = "registerbereich";
				this.sgRegisterRange.Location = new System.Drawing.Point(8, 24);
				this.sgRegisterRange.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
				this.sgRegisterRange.MeasValueStatusSymbolInfo = "";
				this.sgRegisterRange.Name = "sgRegisterRange";
				this.sgRegisterRange.Size = new System.Drawing.Size(592, 24);
				this.sgRegisterRange.Sorted = false;
				this.sgRegisterRange.State = ZALVAREN.EddDtmSuite.sgControls.State.Undefined;
				this.sgRegisterRange.TabIndex = 1;
				this.sgRegisterRange.ToolTip = null;
				this.sgRegisterRange.ToolTipStatus = null;
				this.sgRegisterRange.ValueChanged += new System.EventHandler(this.sgRegisterRange_ValueChanged);
				// 
				// sgButtonRefresh
				// 
				this.sgButtonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
					| System.Windows.Forms.AnchorStyles.Right);
				this.sgButtonRefresh.BackColor = System.Drawing.SystemColors.Control;
				this.sgButtonRefresh.ButtonText = "register lesen";
				this.sgButtonRefresh.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M1;
				this.sgButtonRefresh.HelpLink = null;
				this.sgButtonRefresh.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
				this.sgButtonRefresh.Label = null;
				this.sgButtonRefresh.Location = new System.Drawing.Point(8, 64);
				this.sgButtonRefresh.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
				this.sgButtonRefresh.MeasValueStatusSymbolInfo = "";
				this.sgButtonRefresh.Name = "sgButtonRefresh";
				this.sgButtonRefresh.Size = new System.Drawing.Size(592, 24);
				this.sgButtonRefresh.State = ZALVAREN.EddDtmSuite.sgControls.State.Undefined;
				this.sgButtonRefresh.TabIndex = 2;
				this.sgButtonRefresh.ToolTip = null;
				this.sgButtonRefresh.ToolTipStatus = null;
				this.sgButtonRefresh.Click += new System.EventHandler(this.sgButtonRefresh_Click);
				// 
				// DiagPageRegisterTable
				// 
				this.Controls.Add(this.sgButtonRefresh);
				this.Controls.Add(this.sgRegisterRange);
				this.Controls.Add(this.listViewGrid);
				this.Name = "DiagPageRegisterTable";
				this.Size = new System.Drawing.Size(608, 304);
				this.ResumeLayout(false);
			}
			#endregion

		#endregion

		#region public Members

		/// <summary>
		/// Must run before any other member, since arg and domRegisters are first set here. Each
		/// call reloads the file and rebuilds the columns.
		/// </summary>
		public void InitGrid(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument diagArg)
			{
			arg = diagArg;
			// A new empty document means that, if the file is missing, the XPath queries find
			// nothing and the list stays empty.
			domRegisters = new XmlDocument();

			//
			//	Init Dropdown
			//
			sgRegisterRange.BackColor = Color.FromArgb(230,230,230);
			sgButtonRefresh.BackColor = Color.FromArgb(230,230,230);

			sgRegisterRange.Label = arg.Dictionary.Text("jdoe_sId_110715_132109");
			sgButtonRefresh.ButtonText = arg.Dictionary.Text("jdoe_sId_110715_115314");

			// Runs before UpdateRegisterList because the list reads the dropdown's CurrentValueId,
			// which is set here.
			OpenRegisterList();

			listViewGrid.Columns.Clear();
			listViewGrid.Columns.Add(arg.Dictionary.Text("jdoe_sId_110715_132244"), 160, HorizontalAlignment.Left);
			listViewGrid.Columns.Add(arg.Dictionary.Text("jdoe_sId_110715_132429"), 200, HorizontalAlignment.Left);
			listViewGrid.Columns.Add(arg.Dictionary.Text("5327"), 160, HorizontalAlignment.Left);


			UpdateRegisterList();
			SizeLastColumn(listViewGrid);

			if (!bInitialized)
			{
				
				bInitialized = true;
				// Without communication the button is disabled and the timer is never enabled, so
				// no automatic read happens.
				if (arg.Context.CommunicationPossible == true)
				{
					sgButtonRefresh.Enabled = true;
					timerDelayedJobStart.Enabled = true;
				}
				else
				{
					sgButtonRefresh.Enabled = false;
				}
			}
			minimalHeight = 300;
		}

		/// <summary>
		/// Replaces the document with the host's reply; later read jobs serialize this new
		/// document. The dropdown is not rebuilt, so the reply must keep the same type and area
		/// ids.
		/// </summary>
		public void ServiceCallback(XmlDocument domRegisters)
		{
			this.domRegisters = domRegisters;
			this.UpdateRegisterList();
		}

		/// <summary>
		/// rowTag is compared with the row index strings ("0", "1", ...) that UpdateRegisterList
		/// stores in Tag. Every matching row is updated, and a col past the last subitem is
		/// ignored.
		/// </summary>
		public void SetCellText(string rowTag, int col, string text)
		{
			foreach (ListViewItem lvItem in listViewGrid.Items)
			{
				if (((string)lvItem.Tag) == rowTag)
				{
					if (col < lvItem.SubItems.Count) lvItem.SubItems[col].Text = text;
				}
			}
		}
		#endregion
		#region private Members
		private void OpenRegisterList()
		{
			string path = Path.Combine(arg.Context.DtmPath, "xml\\ModbusRegister.xml");
			FileInfo fi = new FileInfo(path);
			if (fi.Exists)
			{
				this.domRegisters.Load(path);
				if (domRegisters.DocumentElement != null)
				{
					this.sgRegisterRange.Clear();
					int j = 1;
					int nodeIdx;
					// Selects every RegisterArea under every register type, in document order.
					XmlNodeList nodes = domRegisters.SelectNodes("/ModbusRegister/RegisterTypes/RegisterType/RegisterAreas/RegisterArea");
					foreach (XmlElement node in nodes)
					{
						// Areas with visible="0" are skipped, and j counts only the shown ones, so
						// the numbers in the labels run 1, 2, 3 without gaps.
						if (node.GetAttribute("visible") != "0")
						{
							string text = arg.Dictionary.Text("jdoe_sId_110921_081335", j.ToString() + " " + node.GetAttribute("name"));
							// Test für Identnummer
							int nA = int.Parse(node.GetAttribute("id"));
							int nB = int.Parse(((XmlElement)node.ParentNode.ParentNode).GetAttribute("id"));
							// For example, type id 2 and area id 1 give (2<<16)|1 = 131073.
							// int.Parse throws if an id is missing or not numeric.
							int nId = (nB<<16)|nA;
							// Test für Identnummer
							sgRegisterRange.Add(nId, text);
							j++;
						}
					}
					// The default selection is fixed at type 2, area 1 (131073), whichever areas
					// were actually added.
					nodeIdx = 2<<16|1;
					sgRegisterRange.CurrentValueId=nodeIdx;
				}
			}
		}

		private void UpdateRegisterList()
		{
			string txt = "";
			string txt1 = "";
			string txt2 = "";
		
			int nVal = sgRegisterRange.CurrentValueId;
			// Unpacks the dropdown id: 131073 gives nA = 2 and nB = 1. With the designer default
			// of -1, both become 65535, so the query normally finds no rows.
			int nA = (int)((nVal & 0xFFFF0000L) >> 16);
			int nB = nVal & 0xFFFF;

			listViewGrid.Items.Clear();
			int cnt = 0;
			// The ids are matched as attribute text, so "01" in the XML would not match 1.
			foreach (XmlElement node in domRegisters.SelectNodes("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + nA.ToString() + "\"]/RegisterAreas/RegisterArea[@id=\"" + nB.ToString() + "\"]/Register"))
			{
				// A non-empty textId is translated through the dictionary; otherwise the raw name
				// attribute is shown.
				if (node.GetAttribute("textId") != "")
					txt = arg.Dictionary.Text(node.GetAttribute("textId"));
				else
					txt = node.GetAttribute("name");

				txt1 = node.GetAttribute("registerNo");
				txt2 = node.GetAttribute("value");

				ListViewItem lvi = this.listViewGrid.Items.Add(txt1.ToString());
				// The row index string is what SetCellText later matches against.
				lvi.Tag = cnt.ToString();
				lvi.SubItems.Add(txt);
				lvi.SubItems.Add(txt2);
				cnt++;
			}
		}

		private void UpdateRegisterListOld()
		{
			string txt = "";
			string txt1 = "";
		
			int nVal = sgRegisterRange.CurrentValueId;
			int nA = (int)((nVal & 0xFFFF0000L) >> 16);
			int nB = nVal & 0xFFFF;

			listViewGrid.Items.Clear();
			int cnt = 0;
			foreach (XmlElement node in domRegisters.SelectNodes("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + nA.ToString() + "\"]/RegisterAreas/RegisterArea[@id=\"" + nB.ToString() + "\"]/Register"))
			{
				if (node.GetAttribute("textId") != "")
					txt = arg.Dictionary.Text(node.GetAttribute("textId"));
				else
					txt = node.GetAttribute("name");

				txt1 = node.GetAttribute("registerNo");

				ListViewItem lvi = this.listViewGrid.Items.Add(txt1.ToString());
				lvi.Tag = cnt.ToString();
				lvi.SubItems.Add(txt);
				XmlNode n = node.Attributes.GetNamedItem("value");
				if (n != null)
				{
					string unit = node.GetAttribute("unit");
					lvi.SubItems.Add(unit);
					string weert = n.Value;
					lvi.SubItems.Add(weert);

					XmlNode n1 = node.Attributes.GetNamedItem("valueHex");
					if (n1 != null)
					{
						string wert1 = n1.Value;
						lvi.SubItems.Add(wert1);
					}

				}
				cnt++;
			}
		}





		private void SizeLastColumn(ListView lv)
		{
			// A width of -2 makes the ListView stretch the last column over the remaining width.
			lv.Columns[lv.Columns.Count-1].Width = -2;
		}
		private void listViewGrid_Resize(object sender, System.EventArgs e)
		{
			if (bInitialized) SizeLastColumn((ListView)sender);
		}

		private void sgRegisterRange_ValueChanged(object sender, System.EventArgs e)
		{
			UpdateRegisterList();
		}

		private void sgButtonRefresh_Click(object sender, System.EventArgs e)
		{
			this.startRegisterReadJob();
		}

		private void timerDelayedJobStart1_Tick(object sender, System.EventArgs e)
		{
			// Disabling the timer before starting the job makes the tick act only once.
			if (!timerDelayedJobStart.Enabled) return;
			timerDelayedJobStart.Enabled = false;
			this.startRegisterReadJob();
		}

		/// <summary>
		/// Returns silently when the document has no ModbusRegister root, for example when the file
		/// was not found. The action attribute stays set on the in-memory document after the call.
		/// </summary>
		private void startRegisterReadJob()
		{
			XmlElement root = this.domRegisters.SelectSingleNode("/ModbusRegister") as XmlElement;
			if (root == null) return;
			root.SetAttribute("action","read");
			string argumentString = this.domRegisters.InnerXml.ToString();
			this.OnAction.Invoke(argumentString, "ModbusRegisterP3");
		}

		#endregion
	}
}
