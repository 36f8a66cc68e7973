/*
 * Edits a sensor's measuring range within the navigator's setup wizard. initPage looks up the
 * method set for the context's function namespace. It asks that set for the units that fit the
 * application and open-channel type stored earlier, then preloads range and unit from
 * SensorSetupParams. ValidatePage writes the three values back and always accepts. The unit
 * drop-down sets the unit shown beside both number boxes.
 */
using System;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Measuring range of a sensor with current output (sensor type 10): the physical values and
	/// unit that 4 mA and 20 mA stand for. The values go to the navigator's SensorSetupParams,
	/// which the adjustment and well pages read.
	/// </summary>
	public class SetupSensorCharacteristics : AssistentPageBase
	{
		private sgTextBox sgRangeMin;
		private sgTextBox sgRangeMax;
		private sgDropdownList sgRangeUnit;
		private System.ComponentModel.Container components = null;

		public SetupSensorCharacteristics()
		{
			InitializeComponent();
		}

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

		#region Vom Windows Form-Designer generierter Code

		private void InitializeComponent()
		{
			this.sgRangeUnit = new sgDropdownList();
			this.sgRangeMin = new sgTextBox();
			this.sgRangeMax = new sgTextBox();
			this.panelEdit.SuspendLayout();
			this.SuspendLayout();
			this.panelEdit.Controls.Add(this.sgRangeUnit);
			this.panelEdit.Controls.Add(this.sgRangeMin);
			this.panelEdit.Controls.Add(this.sgRangeMax);
			this.sgRangeUnit.Label = "Einheit";
			this.sgRangeUnit.Location = new System.Drawing.Point(0, 16);
			this.sgRangeUnit.Name = "sgRangeUnit";
			this.sgRangeUnit.Size = new System.Drawing.Size(594, 24);
			this.sgRangeUnit.TabIndex = 1;
			this.sgRangeMin.Format = Format.Float;
			this.sgRangeMin.Label = "Messbereichsanfang (4 mA)";
			this.sgRangeMin.Location = new System.Drawing.Point(0, 48);
			this.sgRangeMin.Name = "sgRangeMin";
			this.sgRangeMin.Size = new System.Drawing.Size(594, 24);
			this.sgRangeMin.TabIndex = 2;
			this.sgRangeMax.Format = Format.Float;
			this.sgRangeMax.Label = "Messbereichsende (20 mA)";
			this.sgRangeMax.Location = new System.Drawing.Point(0, 80);
			this.sgRangeMax.Name = "sgRangeMax";
			this.sgRangeMax.Size = new System.Drawing.Size(594, 24);
			this.sgRangeMax.TabIndex = 3;
			this.sgRangeUnit.ValueChanged += new System.EventHandler(this.sgRangeUnit_ValueChanged);
			this.Name = "SetupSensorCharacteristics";
			this.panelEdit.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		protected override bool initPage()
		{
			// A direct cast, so any other navigator type throws here.
			SetupMet391Navigator nav = (SetupMet391Navigator)navigator;
			// The as-cast gives null for a method set of another type, and the unit list call
			// below then throws.
			MetScanPrMethods method = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
			panelHeader.Visible = true;

			// The units offered follow the application chosen before (level, open channel, well).
			sgRangeUnit.Clear();
			SelectionList units = method.SensorCharacteristicsUnitList(arg, nav.AppSetupParams.Application, nav.AppSetupParams.AppOpenChannelType);
			foreach (SelctionListItem item in units.Items)
				sgRangeUnit.Add(item.NumValue, item.Label);
			// The stored unit is tried first; -1 afterwards means no unit is selected.
			sgRangeUnit.CurrentValueId = nav.SensorSetupParams.MeasRangeUnit;
			// Falls back to the first offered unit; an empty list leaves -1, which ValidatePage
			// then stores.
			if (sgRangeUnit.CurrentValueId == -1 && units.Items.Count > 0)
				sgRangeUnit.CurrentValueId = units.Items[0].NumValue;

			sgRangeMin.CurrentValue = nav.SensorSetupParams.MeasRangeMin.ToString();
			sgRangeMax.CurrentValue = nav.SensorSetupParams.MeasRangeMax.ToString();
			// Called directly so the boxes show the unit of the preloaded values as soon as the
			// page opens.
			sgRangeUnit_ValueChanged(null, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// Stores the range and unit for the following pages.
		/// </summary>
		public override bool ValidatePage()
		{
			SetupMet391Navigator nav = (SetupMet391Navigator)navigator;
			// Both bounds are stored as parsed, with no check that min is below max.
			nav.SensorSetupParams.MeasRangeMin = DtmMethodsBase.DoubleParse(sgRangeMin.CurrentValue);
			nav.SensorSetupParams.MeasRangeMax = DtmMethodsBase.DoubleParse(sgRangeMax.CurrentValue);
			nav.SensorSetupParams.MeasRangeUnit = sgRangeUnit.CurrentValueId;
			return true;
		}

		private void sgRangeUnit_ValueChanged(object sender, EventArgs e)
		{
			// Both boxes show the drop-down's unit text, because range start and end share one
			// unit.
			sgRangeMin.CurrentUnit = sgRangeUnit.CurrentValue;
			sgRangeMax.CurrentUnit = sgRangeUnit.CurrentValue;
		}
	}
}
