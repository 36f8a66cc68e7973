/*
 * Lets the user split the total trend memory among the trend blocks as percentages, with one text
 * box per block and a read-only sum. AddInitialisation lays out the boxes, loads each from the
 * TrendMaxMemory variable of TB block ix, and sets the enabled and changed states. Each edit
 * reruns checkSum, which updates the sum and shows two warning labels when the total is above 100
 * percent. Changed values are written back only when the sum fits. ServiceCallback enables or
 * disables boxes from the TrendAction values in downloadGui results.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using ZALVAREN.EddDtmSuite.sgControls;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
	public class TrendMemoryManagement : specialPagePict
	{
		private int tbCnt;
		/// <summary>
		/// One flag per trend block, reallocated to MaxTbCount entries in AddInitialisation; all
		/// entries are false when no communication is set.
		/// </summary>
		private bool[] tbEnabled;
		private sgTextBox sgSum;
		private sgTextBox[] sgTable;
		private Label labelInfo;
		private Label lblmsg0;
		private Label lblmsg1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TrendMemoryManagement()
		{
			InitializeComponent();
			tbEnabled = new bool[16];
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.sgSum = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.labelInfo = new System.Windows.Forms.Label();
            this.lblmsg0 = new System.Windows.Forms.Label();
            this.lblmsg1 = new System.Windows.Forms.Label();
            this.panelParameter.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.lblmsg1);
            this.panelParameter.Controls.Add(this.lblmsg0);
            this.panelParameter.Controls.Add(this.labelInfo);
            this.panelParameter.Controls.Add(this.sgSum);
            this.panelParameter.Name = "panelParameter";
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            this.lblHdInfo.Name = "lblHdInfo";
            this.lblHd.Name = "lblHd";
            // 
            // panelPict
            // 
            this.panelPict.Name = "panelPict";
            this.pictureHeader.Name = "pictureHeader";
            // 
            // sgSum
            // 
            this.sgSum.CurrentUnit = "%";
            this.sgSum.CurrentValue = null;
            this.sgSum.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Long;
            this.sgSum.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Decimal;
            this.sgSum.FormatInfo = 0;
            this.sgSum.HelpLink = null;
            this.sgSum.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.OneSpot;
            this.sgSum.Label = "Summe";
            this.sgSum.Location = new System.Drawing.Point(0, 36);
            this.sgSum.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoStatusSymbol;
            this.sgSum.MeasValueStatusSymbolInfo = "";
            this.sgSum.Name = "sgSum";
            this.sgSum.Readonly = false;
            this.sgSum.Size = new System.Drawing.Size(342, 24);
            this.sgSum.State = ZALVAREN.EddDtmSuite.sgControls.State.Fine;
            this.sgSum.TabIndex = 0;
            this.sgSum.ToolTip = null;
            this.sgSum.ToolTipStatus = null;
            // 
            // labelInfo
            // 
            this.labelInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelInfo.Location = new System.Drawing.Point(6, 12);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(420, 18);
            this.labelInfo.TabIndex = 1;
            this.labelInfo.Text = "Aufteilung des Gesamtspeichers";
            // 
            // lblmsg0
            // 
            this.lblmsg0.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblmsg0.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblmsg0.Location = new System.Drawing.Point(66, 210);
            this.lblmsg0.Name = "lblmsg0";
            this.lblmsg0.Size = new System.Drawing.Size(384, 18);
            this.lblmsg0.TabIndex = 2;
            this.lblmsg0.Text = "label1";
            this.lblmsg0.Visible = false;
            // 
            // lblmsg1
            // 
            this.lblmsg1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblmsg1.Location = new System.Drawing.Point(66, 240);
            this.lblmsg1.Name = "lblmsg1";
            this.lblmsg1.Size = new System.Drawing.Size(384, 42);
            this.lblmsg1.TabIndex = 3;
            this.lblmsg1.Text = "label1";
            this.lblmsg1.Visible = false;
            // 
            // TrendMemoryManagement
            // 
            this.Name = "TrendMemoryManagement";
            this.panelParameter.ResumeLayout(false);

		}
		#endregion

		protected override bool AddInitialisation()
		{
			SetHeader(dictionary.Text(pg.HeaderId), "");
			initPicture(pg);
			showPicture();

			setHelpId(this.Controls);

			tbCnt = devData.GetVariable("MaxTbCount").ValueInt;
			sgTable = new sgTextBox[tbCnt];
			sgSum.CurrentUnit = "%";
			sgSum.Label = dictionary.Text("6384");
			sgSum.Readonly = true;

			lblmsg0.Text = dictionary.Text("6385");
			lblmsg1.Text = dictionary.Text("6386");
			labelInfo.Text = dictionary.Text("6383");

			tbEnabled = new bool[tbCnt];
			bool state = true;
			if (context.ConnectionState == ConnectionStates.noCommSet)
				state = false;
			for (int ix = 0; ix < tbEnabled.Length; ix++)
			{
				tbEnabled[ix] = state;
			}

			int top, left;
			top = 0;
			left = 0;
			for (int ix = 0; ix < tbCnt; ix++)
			{
				sgTextBox sg = new sgTextBox(Format.Decimal, 0);
				sg.SuspendLayout();
				sg.Name = "sg" + ix.ToString();
				sg.Width = sgSum.Width;
				sg.Label = dictionary.Text("sId_32", (ix + 1).ToString());
				sg.CurrentUnit = "%";
				// Boxes fill columns of five: ix 7 goes to row 2 of column 1, so Top is 36 plus
				// two box heights with spacing and Left is one box width plus 10.
				sg.Top = 36 + (ix % 5) * (sgSum.Height + 2);
				sg.Left = (ix / 5) * (sgSum.Width + 10);
				sg.Visible = true;
				sg.Tag = ix;
				sg.Indent = Indent.OneSpot;
				sg.CurrentValue = "0";
				sg.EditSize = EditSize.Long;
				panelParameter.Controls.Add(sg);
				sg.ValueChanged += new EventHandler(sg_ValueChanged);
				sgTable[ix] = sg;
				// After the loop, top and left point just below the last box, which is where the
				// sum control is placed.
				top = sg.Top + sgSum.Height + 2;
				left = sg.Left;
				sg.PerformLayout();
			}
			//move sum control to " unimportant" row
			sgSum.Top = top;
			sgSum.Left = left;

			lblmsg0.Top = sgSum.Top + sgSum.Height * 2;
			lblmsg1.Top = lblmsg0.Top + lblmsg0.Height + 5;
			minimalSize.Height = panelParameter.Top + lblmsg1.Top + lblmsg1.Height;

			setHelpId(this.Controls);

			fillList();
			setEnabled();
			setChangedIcons();

			return true;
		}

		public override void OnParameterStatusChanged()
		{
			setChangedIcons();
		}
		
		private void setEnabled()
		{
			for (int ix = 0; ix < tbCnt; ix++)
			{
				sgTable[ix].Enabled = tbEnabled[ix];
			}
		}

		private void fillList()
		{
			for (int ix = 0; ix < tbCnt; ix++)
			{
				sgTextBox sg = sgTable[ix];
				// The TB block number passed here is the zero-based loop index; a missing variable
				// leaves the box at the "0" set during initialisation.
				InstanceVariable var = devData.GetVariable("TrendMaxMemory", "TB", ix);
				if (var != null)
				{
					sg.CurrentValue = var.ValueStr;
				}
				sg.RecalcLayout();
			}
			this.checkSum();
		}

		private bool checkSum()
		{
			bool result;
			double sum = 0;
			for (int ix = 0; ix < tbCnt; ix++)
			{
				sum += DtmMethodsBase.DoubleParse(sgTable[ix].CurrentValue);
			}
			sgSum.CurrentValue = sum.ToString();
			// A total above 100 percent shows both warning labels and returns false, which stops
			// sg_ValueChanged from storing any value.
			if (sum > 100)
			{
				result = false;
				lblmsg0.Visible = true;
				lblmsg1.Visible = true;
			}
			else
			{
				result = true;
				lblmsg0.Visible = false;
				lblmsg1.Visible = false;
			}
			return result;
		}

		private void sg_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.checkSum())
			{
				for (int ix = 0; ix < tbCnt; ix++)
				{
					// Values are truncated to whole numbers, so 12.7 is stored as 12; only
					// variables whose value differs are marked changed.
					int v = (int)DtmMethodsBase.DoubleParse(sgTable[ix].CurrentValue);
					InstanceVariable var = devData.GetVariable("TrendMaxMemory", "TB", ix);
					if (var.ValueInt != v)
					{
						var.ValueInt = v;
						var.SetOfflineChanged();
					}
				}
			}
			// The changed icons and the parameter-changed notice run even when the sum is
			// rejected.
			setChangedIcons();
			OnParameterChanged(false);
		}
		
		private void setChangedIcons()
		{
			for (int ix = 0; ix < tbCnt; ix++)
			{
				sgTextBox sg = sgTable[ix];
				sg.State = State.Fine;
				InstanceVariable var = devData.GetVariable("TrendMaxMemory", "TB", ix);
				if (var != null)
				{
					if (var.Modified == 1)
						sg.State = State.FormChanged;
				}
			}
		}

		public override string ServiceCallback(string messageType, CommServiceResult messageData)
		{
				// Only downloadGui results are processed, and every path returns "1".
				if (messageData.JobType != JobTypes.downloadGui.ToString())
                    return "1";
			
            XmlElement varsList = (messageData.SpecificData as CsrDynValues).GetDynValues();
            XmlNodeList varItems = varsList.SelectNodes("*");
            foreach (XmlNode xmlVar in varItems)
            {
				if (xmlVar.Name.StartsWith("TB_") == false)
					continue;

			    // The last three characters of the element name give the block number, so a name
			    // ending in 003 addresses block 3.
			    int tbNo = int.Parse(xmlVar.Name.Substring(xmlVar.Name.Length-3));

                XmlElement xmlVarTrendAction = xmlVar.SelectSingleNode("DynVar[@name=\"TrendAction\"]") as XmlElement;
                if (xmlVarTrendAction != null)
                {
                        int TrendAction = DtmMethodsBase.IntParse(xmlVarTrendAction.GetAttribute("valueStr"));

						// Action 0 enables the block's box, actions 1 and 2 disable it, and any
						// other value skips to the next element; indexes beyond the array are
						// ignored.
						switch (TrendAction)
						{
							case 0:
								if (tbNo < tbEnabled.Length)
									tbEnabled[tbNo] = true;
								break;
							case 1:
							case 2:
								if (tbNo < tbEnabled.Length)
									tbEnabled[tbNo] = false;
								break;
							default:
								continue;
						}
                }
            }
			setEnabled();

			return "1";
        }
	}
}
