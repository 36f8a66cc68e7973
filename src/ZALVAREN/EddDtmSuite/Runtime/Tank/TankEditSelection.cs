/*
 * Lets the user choose a tank's shape and length unit. AddInitialization fills both dropdowns from
 * the tank and dictionary fields inherited from TankEditBase. Picking a type replaces the shared
 * tank with a fresh definition and raises OnChanged; picking a unit only rewrites tank.Unit.
 * SelectionChanged pushes an externally chosen tank into both lists.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	public class TankEditSelection : TankEditBase
	{
		
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList lstTyp;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList lstUnit;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteUnitInfo;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		
		public TankEditSelection()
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
			this.lstTyp = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.lstUnit = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgNoteUnitInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.SuspendLayout();
			// 
			// lstTyp
			// 
			this.lstTyp.CurrentValue = null;
			this.lstTyp.CurrentValueId = -1;
			this.lstTyp.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
			this.lstTyp.HelpLink = null;
			this.lstTyp.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
			this.lstTyp.Label = "Tanktyp";
			this.lstTyp.Location = new System.Drawing.Point(6, 12);
			this.lstTyp.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Normal;
			this.lstTyp.MeasValueStatusSymbolInfo = "";
			this.lstTyp.Name = "lstTyp";
			this.lstTyp.Size = new System.Drawing.Size(612, 24);
			this.lstTyp.Sorted = false;
			this.lstTyp.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.lstTyp.TabIndex = 0;
			this.lstTyp.ToolTip = null;
			this.lstTyp.ToolTipStatus = null;
			this.lstTyp.ValueChanged += new System.EventHandler(this.lstTyp_ValueChanged);
			// 
			// lstUnit
			// 
			this.lstUnit.CurrentValue = null;
			this.lstUnit.CurrentValueId = -1;
			this.lstUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Long;
			this.lstUnit.HelpLink = null;
			this.lstUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
			this.lstUnit.Label = "Maßeinheit";
			this.lstUnit.Location = new System.Drawing.Point(6, 42);
			this.lstUnit.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Normal;
			this.lstUnit.MeasValueStatusSymbolInfo = "";
			this.lstUnit.Name = "lstUnit";
			this.lstUnit.Size = new System.Drawing.Size(612, 24);
			this.lstUnit.Sorted = false;
			this.lstUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.lstUnit.TabIndex = 1;
			this.lstUnit.ToolTip = null;
			this.lstUnit.ToolTipStatus = null;
			this.lstUnit.ValueChanged += new System.EventHandler(this.lstUnit_ValueChanged);
			// 
			// sgNoteUnitInfo
			// 
			this.sgNoteUnitInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			this.sgNoteUnitInfo.HelpLink = null;
			this.sgNoteUnitInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
			this.sgNoteUnitInfo.Label = "Zur Erfassung...";
			this.sgNoteUnitInfo.Location = new System.Drawing.Point(42, 84);
			this.sgNoteUnitInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Normal;
			this.sgNoteUnitInfo.MeasValueStatusSymbolInfo = "";
			this.sgNoteUnitInfo.Name = "sgNoteUnitInfo";
			this.sgNoteUnitInfo.Size = new System.Drawing.Size(576, 66);
			this.sgNoteUnitInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgNoteUnitInfo.TabIndex = 2;
			this.sgNoteUnitInfo.ToolTip = null;
			this.sgNoteUnitInfo.ToolTipStatus = null;
			// 
			// TankEditSelection
			// 
			this.Controls.Add(this.sgNoteUnitInfo);
			this.Controls.Add(this.lstUnit);
			this.Controls.Add(this.lstTyp);
			this.Name = "TankEditSelection";
			this.ResumeLayout(false);

		}
		#endregion

		protected override void AddInitialization()
		{
			this.label = this.dictionary.Text("mira_sId_78");
			this.lstTyp.Label = this.dictionary.Text("4504");
			this.lstUnit.Label = this.dictionary.Text("2607");
			this.sgNoteUnitInfo.Label = this.dictionary.Text("tobias_sId_150114_075948");
			// Tanktypen
			this.lstTyp.Add((int)TankDefinitionBase.TankTypes.TankCylSt, this.dictionary.Text("101550000"));
			this.lstTyp.Add((int)TankDefinitionBase.TankTypes.TankCylLy, this.dictionary.Text("3004"));
			this.lstTyp.Add((int)TankDefinitionBase.TankTypes.TankSphere, this.dictionary.Text("1039"));
			this.lstTyp.Add((int)TankDefinitionBase.TankTypes.TankUserDef, this.dictionary.Text("104950000"));
			// Item ids are the TankTypes values cast to int, so this selects the entry matching
			// the tank's type.
			this.lstTyp.CurrentValueId = (int)this.tank.TankType;
			// Einheiten
			this.lstUnit.Add(1, "m");
			this.lstUnit.Add(2, "mm");
			// in and ft are offered only when OnlySIUnitsAllowed is false.
			if(!OnlySIUnitsAllowed)
			{
				this.lstUnit.Add(3, "in");
				this.lstUnit.Add(4, "ft");
			}

			// Defaults to mm; a non-empty stored unit overrides it, e.g. Unit "ft" shows ft, while
			// null or "" keeps mm.
			this.lstUnit.CurrentValue = "mm";
			if(this.tank.Unit != null && this.tank.Unit != "")
				this.lstUnit.CurrentValue = this.tank.Unit;

			// Writing back means a tank that arrived without a unit now holds "mm".
			this.tank.Unit = this.lstUnit.CurrentValue;
		}

		public override Bitmap GetBitmap()
		{
			Bitmap bitmap;

			try
			{
				bitmap = new Bitmap(10, 10);
			}
			catch
			{
				return new Bitmap(10, 10);
			}
			return bitmap;
		}

		public void SelectionChanged(TankDefinitionBase t)
		{
			this.tank = t;
			this.lstTyp.CurrentValueId = (int)this.tank.TankType;
			// An empty Unit leaves the unit list unchanged and, unlike AddInitialization, is not
			// filled in on the tank.
			if(this.tank.Unit != null && this.tank.Unit != "")
				this.lstUnit.CurrentValue = this.tank.Unit;
		}

		private void lstTyp_ValueChanged(object sender, EventArgs e)
		{

			// Each choice builds a new default definition, discarding dimensions entered for the
			// previous tank; an id matching no case keeps the current tank.
			switch(this.lstTyp.CurrentValueId)
			{
				case (int)TankDefinitionBase.TankTypes.TankCylSt:
					this.tank = new TankDefinitionSt();
					break;
				case (int)TankDefinitionBase.TankTypes.TankCylLy:
					this.tank = new TankDefinitionLy();
					break;
				case (int)TankDefinitionBase.TankTypes.TankSphere:
					this.tank = new TankDefinitionSphere();
					break;
				case (int)TankDefinitionBase.TankTypes.TankUserDef:
					this.tank = new TankDefinitionSegment();
					TankDefinitionSegment tds = (this.tank as TankDefinitionSegment);
					// Seeds a user-defined tank with three segments: box, pyramid, box.
					tds.Items.Add(new TankSegmentBox(300, 1000, 400));
					tds.Items.Add(new TankSegmentPyramid(500, 1000, 400, 400, 400));
					tds.Items.Add(new TankSegmentBox(300, 400, 400));
					break;
			}

			this.tank.Unit = this.lstUnit.CurrentValue;

			SendOnChanged();
		}

		private void lstUnit_ValueChanged(object sender, EventArgs e)
		{
			// Only relabels tank.Unit: stored values are not converted and no change event is
			// raised.
			this.tank.Unit = this.lstUnit.CurrentValue;
		}

	}
}
