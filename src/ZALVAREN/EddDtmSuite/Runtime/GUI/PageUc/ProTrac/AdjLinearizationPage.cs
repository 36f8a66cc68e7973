/*
 * Binds a three-column grid (active flag, count rate, adjusted value) to one set of calibration
 * arrays on the device, chosen in AddInitialisation from the application type. The grid is filled
 * from the arrays while bNoRefresh keeps the change handlers from writing back. After that, every
 * committed cell is parsed and written to the array element of its row and marked as changed
 * offline. A value typed into the empty new row raises the point count by one. onApply keeps the
 * page while an edit fails to commit or a row still carries an error.
 */
using System;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
  /// <summary>
  /// Calibration table of the ProTrac setup assistant: one row per calibration point (active, count rate,
  /// adjusted value), bound to the level, weigh or density calibration arrays of the current application.
  /// </summary>
  public class AdjLinearizationPage : specialPagePict
  {
    private DataGridView gridPoints;
    /// <summary>
    /// Number of points in use. The array length (ivX.Variables.Count) is the capacity.
    /// </summary>
    private InstanceVariable ivCount;
    private InstanceVariableArray ivX;
    private InstanceVariableArray ivY;
    private InstanceVariableArray ivActive;
    /// <summary>
    /// True while code fills the grid, so the validating and change handlers ignore those cell
    /// writes.
    /// </summary>
    private bool bNoRefresh;

    /// <summary>
    /// These indices must match the order of Columns.Add in InitializeComponent.
    /// </summary>
    private const int colActive = 0;
    private const int colX = 1;
    private const int colY = 2;

    public AdjLinearizationPage()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      this.gridPoints = new DataGridView();
      this.panelParameter.SuspendLayout();
      this.gridPoints.Dock = DockStyle.Fill;
      this.gridPoints.Name = "gridPoints";
      this.gridPoints.AllowUserToDeleteRows = false;
      this.gridPoints.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
      this.gridPoints.Columns.Add(new DataGridViewCheckBoxColumn());
      this.gridPoints.Columns.Add(new DataGridViewTextBoxColumn());
      this.gridPoints.Columns.Add(new DataGridViewTextBoxColumn());
      this.gridPoints.CellValidating += new DataGridViewCellValidatingEventHandler(this.gridPoints_CellValidating);
      this.gridPoints.CellValueChanged += new DataGridViewCellEventHandler(this.gridPoints_CellValueChanged);
      this.gridPoints.Enter += new System.EventHandler(this.sgField_Enter);
      this.panelParameter.Controls.Add(this.gridPoints);
      this.panelParameter.Name = "panelParameter";
      this.Name = "AdjLinearizationPage";
      this.Size = new System.Drawing.Size(540, 492);
      this.panelParameter.ResumeLayout(false);
    }

    protected override bool AddInitialisation()
    {
      this.minimalSize = new System.Drawing.Size(592, 490);
      DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
      // The functions object answers unit, format and weigh-mode questions for the headers and the
      // value column.
      ProTracFunctions functions = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

      SetHeader(dictionary.Text(pg.HeaderId, blockNo.ToString()), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
      initPicture(pg);
      showPicture();
      setHelpId(base.Controls);

      UnitList vo = new UnitList(2);
      string yText;
      // Each application family keeps its calibration points in its own arrays; all other
      // applications (density, point level, ...) use the density arrays.
      switch ((ProTracFunctions.Applications)devData.GetVariable("ApplicationTypeSel").ValueInt)
      {
        case ProTracFunctions.Applications.level:
        case ProTracFunctions.Applications.summationSlave:
        case ProTracFunctions.Applications.levelSumSlave:
          yText = dictionary.Text("4331");
          ivCount = devData.GetVariable("LevelCalibrationPoints");
          ivX = devData.GetVariable("LevelCalibrationPointX") as InstanceVariableArray;
          ivY = devData.GetVariable("LevelCalibrationPointY") as InstanceVariableArray;
          ivActive = devData.GetVariable("LevelCalibrationPointActive") as InstanceVariableArray;
          break;

        case ProTracFunctions.Applications.massFlow:
        case ProTracFunctions.Applications.weighScale:
        case ProTracFunctions.Applications.weighScaleSumSlave:
          ivCount = devData.GetVariable("WeighCalibrationPoints");
          ivX = devData.GetVariable("WeighCalibrationPointCountRate") as InstanceVariableArray;
          // Weigh applications show flow or mass as the adjusted value, depending on this check;
          // count, count rate and active arrays are the same either way.
          if (functions.WeighAdjustUnitMassFlow(arg))
          {
            yText = dictionary.Text("authorA_sId_715");
            ivY = devData.GetVariable("WeighCalibrationPointFlow") as InstanceVariableArray;
          }
          else
          {
            yText = dictionary.Text("authorA_sId_110927_090726");
            ivY = devData.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;
          }
          ivActive = devData.GetVariable("WeighCalibrationPointActive") as InstanceVariableArray;
          break;

        default:
          yText = dictionary.Text("2914");
          ivCount = devData.GetVariable("DensityCalibrationPoints");
          ivX = devData.GetVariable("DensityCalibrationPointX") as InstanceVariableArray;
          ivY = devData.GetVariable("DensityCalibrationPointY") as InstanceVariableArray;
          ivActive = devData.GetVariable("DensityCalibrationPointActive") as InstanceVariableArray;
          break;
      }

      gridPoints.Columns[colActive].HeaderText = dictionary.Text("6312");
      gridPoints.Columns[colX].HeaderText = dictionary.Text("authorA_sId_452") + " [" + vo.Unit(240) + "]";
      gridPoints.Columns[colY].HeaderText = yText + " [" + vo.Unit(functions.GetLinTableUnit(arg)) + "]";

      // The number of decimals comes from the device: 2 gives "0.00", so 1.5 shows as "1.50".
      string yFormat = "0." + new string('0', functions.FormatInfoAdjust(arg));
      // Never shows more rows than the arrays hold: a count of 12 with arrays of 10 gives 10 rows.
      int count = Math.Min(ivCount.ValueInt, ivX.Variables.Count);

      bNoRefresh = true;
      gridPoints.Rows.Clear();
      // Count rates are shown as whole numbers; a point is active when its flag is 1.
      for (int i = 0; i < count; i++)
        gridPoints.Rows.Add(ivActive.Variables[i].ValueInt == 1, ivX.Variables[i].ValueDbl.ToString("0"), ivY.Variables[i].ValueDbl.ToString(yFormat));
      // New points can be added only while the device arrays have room for them.
      gridPoints.AllowUserToAddRows = count < ivX.Variables.Count;
      bNoRefresh = false;

      return true;
    }

    #region OnValueChanged
    private void gridPoints_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
    {
      // Clears the row's earlier error before checking the new entry.
      gridPoints.Rows[e.RowIndex].ErrorText = "";
      // The check box column needs no parsing.
      if (e.ColumnIndex == colActive || bNoRefresh)
        return;

      // An empty entry is ignored, as on the other pages; any other text must be a number.
      string s = Convert.ToString(e.FormattedValue);
      if (s == "")
        return;
      try
      {
        // Parsed only to test the text; the value is written later in CellValueChanged.
        DtmMethodsBase.DoubleParseWithException(s);
      }
      catch (Exception)
      {
        gridPoints.Rows[e.RowIndex].ErrorText = gridPoints.Columns[e.ColumnIndex].HeaderText + ": " + s;
        // Cancelling keeps the cell in edit mode until the text is fixed or emptied.
        e.Cancel = true;
      }
    }

    private void gridPoints_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      // Ignores header events (row -1) and any row beyond the arrays' capacity.
      if (bNoRefresh || e.RowIndex < 0 || e.RowIndex >= ivX.Variables.Count)
        return;

      object v = gridPoints.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
      if (e.ColumnIndex == colActive)
      {
        // Checked stores 1; unchecked or a not-yet-set cell in a new row stores 0.
        ivActive.Variables[e.RowIndex].ValueInt = (v is bool && (bool)v) ? 1 : 0;
        ivActive.SetOfflineChanged();
      }
      else
      {
        string s = Convert.ToString(v);
        // Emptying a cell leaves the device value unchanged and, for a new row, does not add a
        // point.
        if (s == "")
          return;
        InstanceVariableArray iv = (e.ColumnIndex == colX) ? ivX : ivY;
        iv.Variables[e.RowIndex].ValueDbl = DtmMethodsBase.DoubleParse(s);
        iv.SetOfflineChanged();
      }

      // A value in a new row adds that point to the table.
      if (e.RowIndex >= ivCount.ValueInt)
      {
        // Example: with 3 points, typing in row index 3 (the new row) sets the count to 4. If the
        // arrays hold 4, adding rows is then switched off.
        ivCount.ValueInt = e.RowIndex + 1;
        ivCount.SetOfflineChanged();
        gridPoints.AllowUserToAddRows = ivCount.ValueInt < ivX.Variables.Count;
      }
      // Tells the page base that a parameter changed.
      OnParameterChanged(false);
    }
    #endregion

    /// <summary>
    /// Forward commits the cell being edited; a row still holding a wrong value keeps the page.
    /// </summary>
    protected override bool onApply()
    {
      // EndEdit fails when validation cancels the current cell, so the page is not left with an
      // uncommitted entry.
      if (!gridPoints.EndEdit())
        return false;
      foreach (DataGridViewRow row in gridPoints.Rows)
      {
        // ErrorText is set by gridPoints_CellValidating for text that does not parse.
        if (row.ErrorText != "")
          return false;
      }
      return true;
    }

    #region Bild-Handling
    private void sgField_Enter(object sender, System.EventArgs e)
    {
      // Entering the grid switches the help picture to its default.
      showPicture("");
    }
    #endregion
  }
}
