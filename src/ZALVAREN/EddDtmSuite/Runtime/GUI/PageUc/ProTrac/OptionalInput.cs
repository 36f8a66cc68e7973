/*
 * Pairs a checkbox that switches an optional input on or off with a dropdown of counts from 1 to
 * maxCount. The chosen number is kept in CurrentCount, with 0 meaning off. Init fills the list and
 * the starting state. After that, toggling the checkbox resets CurrentCount to 1 or 0 and raises
 * ValueChanged, while picking a count only updates CurrentCount.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	public class OptionalInput : System.Windows.Forms.UserControl
	{
		internal sgCheckbox sgOption;
		internal sgDropdownList sgCount;
		internal ProTracFunctions.InputTypes Usage;
		/// <summary>
		/// 0 while the checkbox is cleared; otherwise the count last chosen or set.
		/// </summary>
		internal int CurrentCount = 0;
		private int maxCount = 0;
		/// <summary>
		/// When false, the dropdown is never made visible.
		/// </summary>
		private bool showList = false;
		internal bool Used = false;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public event EventHandler ValueChanged;
		public OptionalInput()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.sgOption = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
			this.sgCount = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.SuspendLayout();
			// 
			// sgOption
			// 
			this.sgOption.CurrentValue = false;
			this.sgOption.HelpLink = null;
			this.sgOption.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.IND8;
			this.sgOption.Label = "Option";
			this.sgOption.Location = new System.Drawing.Point(0, 0);
			this.sgOption.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
			this.sgOption.MeasValueStatusSymbolInfo = "";
			this.sgOption.Name = "sgOption";
			this.sgOption.Size = new System.Drawing.Size(678, 24);
			this.sgOption.State = ZALVAREN.EddDtmSuite.sgControls.State.NORMAL;
			this.sgOption.TabIndex = 0;
			this.sgOption.ToolTip = null;
			this.sgOption.ToolTipStatus = null;
			this.sgOption.ValueChanged += new System.EventHandler(this.sgOption_ValueChanged);
			// 
			// sgCount
			// 
			this.sgCount.CurrentValue = null;
			this.sgCount.CurrentValueId = -1;
			this.sgCount.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.W8;
			this.sgCount.HelpLink = null;
			this.sgCount.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.IND8;
			this.sgCount.Label = null;
			this.sgCount.Location = new System.Drawing.Point(396, 0);
			this.sgCount.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
			this.sgCount.MeasValueStatusSymbolInfo = "";
			this.sgCount.Name = "sgCount";
			this.sgCount.Size = new System.Drawing.Size(388, 24);
			this.sgCount.Sorted = false;
			this.sgCount.State = ZALVAREN.EddDtmSuite.sgControls.State.NORMAL;
			this.sgCount.TabIndex = 1;
			this.sgCount.ToolTip = null;
			this.sgCount.ToolTipStatus = null;
			this.sgCount.ValueChanged += new System.EventHandler(this.sgCount_ValueChanged);
			// 
			// OptionalInput
			// 
			this.Controls.Add(this.sgCount);
			this.Controls.Add(this.sgOption);
			this.Name = "OptionalInput";
			this.Size = new System.Drawing.Size(708, 24);
			this.ResumeLayout(false);

		}
		#endregion
	

		/// <summary>
		/// Example: maxCount 3 and currentCount 2 check the box, list 1, 2 and 3, and select 2.
		/// With maxCount of 1 or less, the list stays hidden and the checkbox alone states on or
		/// off.
		/// </summary>
		public void Init(ProTracFunctions.InputTypes inputType, int maxCount, int currentCount, string label, string labelct, bool showList)
		{
			this.showList = showList;
			Usage = inputType;
			this.maxCount = maxCount;
			sgOption.CurrentValue = (currentCount > 0);
			CurrentCount = currentCount;
			sgOption.Label = label;
			sgCount.Label = labelct;
			if (maxCount > 1) 
			{
				sgCount.Visible = showList;
				// The list is enabled only when the input starts out switched on.
				sgCount.Enabled = (currentCount > 0);

				for (int i = 1; i <= maxCount; i++)
					sgCount.Add(i, i.ToString());
				
				if (CurrentCount > 0) 
					sgCount.CurrentValueId = CurrentCount;
			} 
			else
				sgCount.Visible = false;

		}

		/// <summary>
		/// Only stores the selection; ValueChanged is raised by the checkbox alone.
		/// </summary>
		private void sgCount_ValueChanged(object sender, System.EventArgs e)
		{
			CurrentCount = sgCount.CurrentValueId;
		}

		private void sgOption_ValueChanged(object sender, System.EventArgs e)
		{
			// Checking the box always restarts at count 1 and discards an earlier selection. The
			// list is enabled only when it has several entries and may be shown.
			if (sgOption.CurrentValue) {
				sgCount.Enabled = maxCount > 1 && showList;
				CurrentCount = 1;
				if (maxCount > 1)
					sgCount.CurrentValueId = CurrentCount;
			} else {
				sgCount.Enabled = false;
				CurrentCount = 0;
			}
			if (ValueChanged != null)
				ValueChanged.Invoke(this, e);
		}


	}
}
