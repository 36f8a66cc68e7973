/*
 * Supplies list-view sorting helpers (a row-and-column wrapper, its comparer, and a column header
 * that stores a sort direction) plus a parameter page for one function block. On initialisation
 * the page parses the child list returned by DoActions and passes it to GetEbInfos. It then fills
 * the sensor-value dropdown for the block's source EB and shows the address, tag, type and serial
 * fields only when EbType is 4. A later dropdown change writes EbValueSel back to devData,
 * reapplies EB and block defaults and notifies the host.
 */
#region Using
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.sgControls;
#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
	//-------------------------------------------------------------------------
	/// <summary>
	/// helpfunctions for columnsorting
	/// </summary>
	public class SortWrapper
	{
		/// <summary>
		/// Row being compared; the comparer reads its Checked state or one of its subitems.
		/// </summary>
		internal ListViewItem sortItem;			// item
		internal int sortColumn;				// column index

		public SortWrapper( ListViewItem Item, int iColumn )
		{
			sortItem = Item;
			sortColumn = iColumn;
		}

		public string Text
		{
			get
			{
				return sortItem.SubItems[sortColumn].Text;
			}
		}

		/// <summary>
		/// Both objects passed to Compare must be SortWrapper instances, or the casts throw
		/// InvalidCastException.
		/// </summary>
		public class SortComparer : IComparer
		{
			private bool ascending;

			public SortComparer( bool asc )
			{
				ascending = asc;
			}

			public int Compare( object x, object y )
			{
				int result=0;

				SortWrapper val1 = (SortWrapper)x;
				SortWrapper val2 = (SortWrapper)y;
				// Column 0 is ordered by check state, not by text, and only the first wrapper's
				// column index is consulted.
				if(val1.sortColumn == 0)
				{
					// With ascending true, checked versus unchecked gives 1, so checked rows sort
					// after unchecked ones; with ascending false the result flips to -1 and
					// checked rows come first.
					if(val1.sortItem.Checked && !val2.sortItem.Checked)
						result = ascending? 1:-1;
					else if(!val1.sortItem.Checked && val2.sortItem.Checked)
						result = !ascending? 1:-1;
					else result=0;
				} 
				else
				{
					string t1 = val1.sortItem.SubItems[val1.sortColumn].Text;
					string t2 = val2.sortItem.SubItems[val2.sortColumn].Text;

					// Ordinal-free string comparison negated for descending, e.g. "A" vs "B" gives
					// -1 ascending and 1 descending.
					result = t1.CompareTo(t2) * (ascending? 1:-1);
				}
				return result;
			}


		}
	}



	//-------------------------------------------------------------------------
	/// <summary>
	/// column header that keeps its sort direction
	/// </summary>
	public class ColHeader : ColumnHeader
	{
		/// <summary>
		/// Starts false with the default constructor; the other constructor takes it from its
		/// caller.
		/// </summary>
		public bool ascending;

		public ColHeader()
		{
			ascending = false;
		}

		public ColHeader( string text, int width, HorizontalAlignment align, bool asc )
		{
			Text = text;
			Width = width;
			TextAlign = align;
			ascending = asc;
		}

	}



	/// <summary>
	/// Summary description for InputMetScan.
	/// </summary>
	public class InputMetScan : ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.specialPagePict
	{
		private sgButton sgButton1;
		private sgDropdownList sgSensorValue;
		private sgTextBox sgAddress;
		private sgTextBox sgTag;
		private sgTextBox sgType;
		private sgTextBox sgSnr;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public InputMetScan()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.sgButton1 = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
			this.sgSensorValue = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgAddress = new sgControls.sgTextBox();
			this.sgTag = new sgControls.sgTextBox();
			this.sgType = new sgControls.sgTextBox();
			this.sgSnr = new sgControls.sgTextBox();
			this.panelParameter.SuspendLayout();
			this.pnlHd.SuspendLayout();
			this.panelPict.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelParameter
			// 
			this.panelParameter.Controls.AddRange(new System.Windows.Forms.Control[] {
			  this.sgSnr,this.sgType,this.sgTag,this.sgAddress,
			  this.sgSensorValue,this.sgButton1});
			this.panelParameter.Name = "panelParameter";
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
			// sgButton1
			// 
			this.sgButton1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
			this.sgButton1.ButtonText = "Ändern";
			this.sgButton1.HelpLink = null;
			this.sgButton1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgButton1.Label = "Zuordnung";
			this.sgButton1.Location = new System.Drawing.Point(0, 8);
			this.sgButton1.Name = "sgButton1";
			this.sgButton1.Size = new System.Drawing.Size(512, 24);
			this.sgButton1.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgButton1.TabIndex = 0;
			this.sgButton1.ToolTip = null;
			this.sgButton1.Click += new System.EventHandler(this.sgButton1_Click);
			// 
			// sgSensorValue
			// 
			this.sgSensorValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
			this.sgSensorValue.CurrentValue = null;
			this.sgSensorValue.CurrentValueId = -1;
			this.sgSensorValue.EditSize = ((ZALVAREN.EddDtmSuite.sgControls.EditSize)(1));
			this.sgSensorValue.HelpLink = null;
			this.sgSensorValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgSensorValue.Label = "Sensorwert";
			this.sgSensorValue.Location = new System.Drawing.Point(0, 40);
			this.sgSensorValue.Name = "sgSensorValue";
			this.sgSensorValue.Size = new System.Drawing.Size(512, 24);
			this.sgSensorValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
			this.sgSensorValue.TabIndex = 1;
			this.sgSensorValue.ToolTip = null;
			this.sgSensorValue.ValueChanged += new System.EventHandler(this.sgSensorValue_ValueChanged);
			// 
			// sgAddress
			// 
			this.sgAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
			this.sgAddress.CurrentUnit = "";
			this.sgAddress.CurrentValue = null;
			this.sgAddress.EditSize = ((sgControls.EditSize)(1));
			this.sgAddress.Enabled = false;
			this.sgAddress.Format = ((sgControls.Format)(1));
			this.sgAddress.FormatInfo = ((ushort)(0));
			this.sgAddress.HelpLink = null;
			this.sgAddress.Indent = ((sgControls.Indent)(1));
			this.sgAddress.Label = "Adresse";
			this.sgAddress.Location = new System.Drawing.Point(0, 64);
			this.sgAddress.Name = "sgAddress";
			this.sgAddress.Readonly = false;
			this.sgAddress.Size = new System.Drawing.Size(512, 24);
			this.sgAddress.State = ((sgControls.State)(0));
			this.sgAddress.TabIndex = 2;
			this.sgAddress.ToolTip = null;
			// 
			// sgTag
			// 
			this.sgTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
			this.sgTag.CurrentUnit = "";
			this.sgTag.CurrentValue = null;
			this.sgTag.EditSize = ((sgControls.EditSize)(1));
			this.sgTag.Enabled = false;
			this.sgTag.Format = ((sgControls.Format)(4));
			this.sgTag.FormatInfo = ((ushort)(0));
			this.sgTag.HelpLink = null;
			this.sgTag.Indent = ((sgControls.Indent)(1));
			this.sgTag.Label = "TAG";
			this.sgTag.Location = new System.Drawing.Point(0, 88);
			this.sgTag.Name = "sgTag";
			this.sgTag.Readonly = false;
			this.sgTag.Size = new System.Drawing.Size(512, 24);
			this.sgTag.State = ((sgControls.State)(0));
			this.sgTag.TabIndex = 3;
			this.sgTag.ToolTip = null;

			// 
			// sgType
			// 
			this.sgType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
			this.sgType.CurrentUnit = "";
			this.sgType.CurrentValue = null;
			this.sgType.EditSize = ((sgControls.EditSize)(1));
			this.sgType.Enabled = false;
			this.sgType.Format = ((sgControls.Format)(4));
			this.sgType.FormatInfo = ((ushort)(0));
			this.sgType.HelpLink = null;
			this.sgType.Indent = ((sgControls.Indent)(1));
			this.sgType.Label = "Sensortyp";
			this.sgType.Location = new System.Drawing.Point(0, 112);
			this.sgType.Name = "sgType";
			this.sgType.Readonly = false;
			this.sgType.Size = new System.Drawing.Size(512, 24);
			this.sgType.State = ((sgControls.State)(0));
			this.sgType.TabIndex = 4;
			this.sgType.ToolTip = null;
	    // 
	    // sgSnr
	    // 
	    this.sgSnr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
	    this.sgSnr.CurrentUnit = "";
	    this.sgSnr.CurrentValue = null;
	    this.sgSnr.EditSize = ((sgControls.EditSize)(1));
	    this.sgSnr.Enabled = false;
	    this.sgSnr.Format = ((sgControls.Format)(4));
	    this.sgSnr.FormatInfo = ((ushort)(0));
	    this.sgSnr.HelpLink = null;
	    this.sgSnr.Indent = ((sgControls.Indent)(1));
	    this.sgSnr.Label = "Seriennummer";
	    this.sgSnr.Location = new System.Drawing.Point(0, 136);
	    this.sgSnr.Name = "sgSnr";
	    this.sgSnr.Readonly = false;
	    this.sgSnr.Size = new System.Drawing.Size(512, 24);
	    this.sgSnr.State = ((sgControls.State)(0));
	    this.sgSnr.TabIndex = 5;
	    this.sgSnr.ToolTip = null;
			// 
			// InputMetScan
			// 
			this.Name = "InputMetScan";
			this.panelParameter.ResumeLayout(false);
			this.pnlHd.ResumeLayout(false);
			this.panelPict.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region IDtmPage interface

		/// <summary>
		/// add some initialisations
		/// </summary>
		/// <returns>true if successful</returns>
		protected override bool AddInitialisation()
		{
			this.minimalSize = new Size(512, 384 );

			SetHeader(this.dictionary.Text(this.pg.HeaderId), this.dictionary.Text(this.pg.HeaderInfoId,this.blockNo.ToString()));
			initPicture(this.pg);
			showPicture();
            setHelpId(Controls);

			sgButton1.Label = "";
			sgButton1.ButtonText = dictionary.Text("usr_sId_161");
			sgSensorValue.Label = dictionary.Text("3804");
			sgAddress.Label = dictionary.Text("40");
			sgTag.Label = dictionary.Text("3922");
			sgType.Label = dictionary.Text("3303");
		    sgSnr.Label = dictionary.Text("1099");

			// If the child list does not parse as XML, the method returns early, so the dropdown
			// stays empty and the four detail fields keep their designer state.
			string retString = DoActions("GetChildList","");


            System.Xml.XmlDocument ebXml = new System.Xml.XmlDocument();
			ebXml.XmlResolver = null;
			try
			{
				ebXml.LoadXml(retString);
			}
			catch(Exception e)
			{
				System.Diagnostics.Debug.Write("Error in ChildList:"+e.Message+"\n"+retString, context.DtmSystemTag );
				return true; // Single Sensor
			}




		    DtmLibrary.MetScanPrMethods methods = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetScanPrMethods;
			DtmLibrary.DtmMethodArgument args = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, blockNo, null);
			// GetEbInfos receives the parsed child list before any EB variable is read below.
			methods.GetEbInfos(args,ebXml);

			// FbSourceBlock of this block gives the EB index used for every EB variable on this
			// page.
			int ebIndex = devData.GetVariable("FbSourceBlock","FB",blockNo).ValueInt;

			if(devData.GetVariable("EbType","EB",ebIndex).ValueInt == 4)
			{
				sgAddress.CurrentValue=devData.GetVariable("EbSensorAddress","EB",ebIndex).ValueStr;
				sgSnr.CurrentValue=devData.GetVariable("EbSensorSerialnumberText","EB",ebIndex).ValueStr;
				sgTag.CurrentValue=devData.GetVariable("EbSensorTag","EB",ebIndex).ValueStr;
				sgType.CurrentValue=devData.GetVariable("EbSensorTypeText","EB",ebIndex).ValueStr;
			}
			else
			{
				sgAddress.Visible=false;
				sgSnr.Visible=false;
				sgTag.Visible=false;
				sgType.Visible=false;
			}

		    DtmLibrary.SelectionList list = methods.EbValueList(args);

		    foreach (DtmLibrary.SelctionListItem item in list.Items)
		    {
		        // Item names are parsed as integer ids, so a non-numeric name throws
		        // FormatException.
		        sgSensorValue.Add(int.Parse(item.Name), item.Label);
		    }

			sgSensorValue.CurrentValueId = devData.GetVariable("EbValueSel","EB",ebIndex).ValueInt;
			// Enabled only when the list has more than one entry, e.g. one entry leaves the
			// dropdown locked.
			sgSensorValue.Enabled=list.Items.Count>1; // Single Sensor devices



			return true;
		}
		


		#endregion




		private void sgButton1_Click(object sender, System.EventArgs e)
		{


			// Starts the address assistant for this block; the page performs no other work on
			// click.
			DoActions("StartAssistent","StartAddressAssistent",blockNo);

		}

		private void sgSensorValue_ValueChanged(object sender, System.EventArgs e)
		{
			int ebIndex = devData.GetVariable("FbSourceBlock","FB",blockNo).ValueInt;

			if (ebIndex == 16) // gasFindEb, during assist
				return;


			// Writes only on a real change, so reselecting the current value does not mark the
			// variable changed or reset defaults.
			if (devData.GetVariable("EbValueSel","EB",ebIndex).ValueInt != sgSensorValue.CurrentValueId)
			{
				devData.GetVariable("EbValueSel","EB",ebIndex).ValueInt = sgSensorValue.CurrentValueId;
				devData.GetVariable("EbValueSel","EB",ebIndex).SetOfflineChanged();

				// Runs after EbValueSel is stored, using the current sensor type and the new
				// value, then block defaults are rebuilt before the host is told a parameter
				// changed.
				ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.BlockBuilder.SetEbDefaults(devData.GetVariable("EbSensorTypeSel","EB",ebIndex).ValueInt, sgSensorValue.CurrentValueId, ebIndex, devData);
				ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.BlockBuilder.SetMstDefaultValues(blockNo, devData);

				host.OnParameterChanged(false);
			}

		}
	}
}
