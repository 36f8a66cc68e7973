/*
 * Finishes one weigh calibration step in a wizard page. initPage fills a summary label from the
 * values held by the page's navigator, used as a CalibrationNavigator. ValidatePage, run when the
 * page is left, computes a flow from those same values. It writes that flow, the counts, the time,
 * the speed, the date and the weight or mass into the slot of each point array at the current
 * point count. It then stores the arrays back, increments the count and records the weight unit
 * used, so repeated runs append points one after another.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

#pragma warning disable 1591

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// Summary description for CalibrationFinal.
  /// </summary>
  public class CalibrationFinal : AssistentPageBase
  {
    private RTBox rtBox1;
    private PictureBox pictureInfoVerString;
    private Label lblNote;
    private Container components = null;
    /// <summary>
    /// Per-point arrays, fetched fresh in ValidatePage; each is indexed by calibration point
    /// number, and only the slot at the current point count is written per run.
    /// </summary>
    private InstanceVariableArray ivX = null;
    private InstanceVariableArray ivY = null;
    private InstanceVariableArray ivSpeed = null;
    private InstanceVariableArray ivPeriod = null;
    private InstanceVariableArray ivWeight = null;
    private InstanceVariableArray ivActive = null;
    private InstanceVariableArray ivDate = null;
    /// <summary>
    /// Weight unit id read from the navigator in initPage; it is used only to pick the unit text
    /// shown after the weight.
    /// </summary>
    int weightUnit = 0;

    public CalibrationFinal()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Owned components are released only on an explicit Dispose, not from a finalizer pass.
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.rtBox1 = new RTBox();
      this.pictureInfoVerString = new System.Windows.Forms.PictureBox();
      this.lblNote = new System.Windows.Forms.Label();
      this.panelEdit.SuspendLayout();
      this.panelHeader.SuspendLayout();
      this.SuspendLayout();
      //
      // panelPicture
      //
      this.panelPicture.Name = "panelPicture";
      this.panelPicture.Size = new System.Drawing.Size(592, 32);
      //
      // panelEdit
      //
      this.panelEdit.BackColor = System.Drawing.Color.White;
      this.panelEdit.Controls.Add(this.lblNote);
      this.panelEdit.Controls.Add(this.pictureInfoVerString);
      this.panelEdit.Controls.Add(this.rtBox1);
      this.panelEdit.Location = new System.Drawing.Point(0, 64);
      this.panelEdit.Name = "panelEdit";
      this.panelEdit.Size = new System.Drawing.Size(592, 408);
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
      // rtBox1
      //
      this.rtBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
      this.rtBox1.Location = new System.Drawing.Point(16, 8);
      this.rtBox1.Name = "rtBox1";
      this.rtBox1.Size = new System.Drawing.Size(560, 384);
      this.rtBox1.TabIndex = 1;
      this.rtBox1.Visible = false;
      //
      // pictureInfoVerString
      //
      this.pictureInfoVerString.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureInfoVerString.Location = new System.Drawing.Point(0, 0);
      this.pictureInfoVerString.Name = "pictureInfoVerString";
      this.pictureInfoVerString.Size = new System.Drawing.Size(568, 392);
      this.pictureInfoVerString.TabIndex = 7;
      this.pictureInfoVerString.TabStop = false;
      //
      // lblNote
      //
      this.lblNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.lblNote.Location = new System.Drawing.Point(32, 48);
      this.lblNote.Name = "lblNote";
      this.lblNote.Size = new System.Drawing.Size(496, 112);
      this.lblNote.TabIndex = 15;
      this.lblNote.Text = "Kalibrierablauf:";
      //
      // CalibrationFinal
      //
      this.Name = "CalibrationFinal";
      this.Size = new System.Drawing.Size(592, 472);
      this.panelEdit.ResumeLayout(false);
      this.panelHeader.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// This occures befor a page is leaved.
    /// The return value states whether the page can be leaved or not.
    /// </summary>
    public override bool ValidatePage()
    {
		// Always returns true, so leaving the page is never blocked; all work here is a side
		// effect on arg.Variables.
		double calcWeighFlow = 0;
      ProTracFunctions functions = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ProTracFunctions();

      // unit conversion
      UnitList unitList = new UnitList(UnitList.Table.MASS_FLOW);

      // calculate flow
      double calibrationWeight = 0f;
      int calibrationWeightUnit = (int)(UnitList.MassUnits.KG);
      double calibrationTime = 0f;
      int calibrationWeightLengthId = (int)(UnitList.LengthUnits.M);
      double calibrationWeightLength = 0f;
      int speedUnit = (int)(UnitList.FlowUnits.M_S);
      double calibrationSpeed = 0f;
    
	  // An empty weight leaves calibrationWeight at 0 for the flow calculation, and the point is
	  // later stored as inactive.
	  if ((navigator as CalibrationNavigator).CalibrationWeight != "")
		calibrationWeight = double.Parse((navigator as CalibrationNavigator).CalibrationWeight);
	  
	  calibrationWeightUnit = (navigator as CalibrationNavigator).CalibrationWeightUnitId;
      // Length and time are parsed with double.Parse without an empty check, so they must hold
      // numbers in the current culture's format.
      calibrationWeightLength = double.Parse((navigator as CalibrationNavigator).CalibrationLength);
      calibrationWeightLengthId = (navigator as CalibrationNavigator).CalibrationLengthUnitId;
      calibrationTime = double.Parse((navigator as CalibrationNavigator).CalibrationTime);
	  
	  speedUnit = arg.Variables.GetVariable("ProcessSpeedUnit").ValueInt;

	   // When the speed column is hidden, the maximum process speed stands in for an entered
	   // speed.
	   if (functions.ProcessSpeedColVisible(arg)) {
		calibrationSpeed = double.Parse((navigator as CalibrationNavigator).CalibrationSpeed);
      } else {
        calibrationSpeed = functions.ProcessSpeedMax(arg);
      }

      // The flow is derived from weight, time, speed and length, each passed with its unit id.
      calcWeighFlow = functions.GetCalcWeighFlowNew(arg, calibrationWeight, calibrationWeightUnit, calibrationTime, calibrationSpeed, speedUnit, calibrationWeightLength, calibrationWeightLengthId, 0.0f);

      // The existing point count doubles as the index of the new slot: with 3 stored points, index
      // 3 is written and the count becomes 4.
      int pointIndex = arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt;     

      this.ivX = arg.Variables.GetVariable("WeighCalibrationPointCountRate") as InstanceVariableArray;

      // In mass-flow mode Y holds flows and masses go into a separate array; otherwise the mass
      // array itself serves as Y.
      if (functions.WeighAdjustUnitMassFlow(arg))     
      {
        ivY = arg.Variables.GetVariable("WeighCalibrationPointFlow") as InstanceVariableArray;
        ivWeight = arg.Variables.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;
      }
      else
      {
        ivY = arg.Variables.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;
      } 
        
      ivSpeed = arg.Variables.GetVariable("WeighCalibrationPointSpeed") as InstanceVariableArray;      
      ivPeriod = arg.Variables.GetVariable("WeighCalibrationPointPeriod") as InstanceVariableArray;
      ivActive = arg.Variables.GetVariable("WeighCalibrationPointActive") as InstanceVariableArray;
      ivDate = arg.Variables.GetVariable("WeighCalibrationPointDate") as InstanceVariableArray;

      if (functions.WeighAdjustUnitMassFlow(arg))
      {   
        // convert stored unit if changed during process
        if (arg.Variables.GetVariable("WeighCalibrationUnit").ValueInt != calibrationWeightUnit)
        {
          // Rescales the masses of every already stored point from the previously saved unit to
          // the newly chosen one, so all points share one unit; this runs before the new point is
          // written, so the new weight is not converted.
          for (int i = arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt, j = 0; j < i; j++)
          {
            ivWeight.Variables[j].ValueDbl = unitList.ConvertUnit(ivWeight.Variables[j].ValueDbl, arg.Variables.GetVariable("WeighCalibrationUnit").ValueInt, calibrationWeightUnit);
          }
        }
      }

	  string counts = (navigator as CalibrationNavigator).CalibrationCounts;
      // Counts are parsed as an integer but stored as a double in the X array.
      int iCounts = DtmMethodsBase.IntParse(counts);
      ivX.Variables[pointIndex].ValueDbl = iCounts;
      ivY.Variables[pointIndex].ValueDbl = calcWeighFlow;
      // The timestamp is stored as an OLE Automation date, meaning days since 1899-12-30.
      ivDate.Variables[pointIndex].ValueDbl = DateTime.Now.ToOADate();

      // With the weight column shown, the weight is stored raw in the unit it was entered in.
      if (functions.WeightColVisible(arg))
        ivWeight.Variables[pointIndex].ValueDbl = calibrationWeight;

      // With the mass column shown, the slot is overwritten with mass per length, so this value
      // wins when both columns are visible.
      if (functions.MassColVisible(arg))
      {

        // Converting to kg and m first makes the quotient a kg/m value: 2 kg over 4 m gives 0.5
        // kg/m, which is then converted to the mass layer unit derived from the weight unit.
        calibrationWeight = unitList.ConvertUnit(calibrationWeight, calibrationWeightUnit, (int)UnitList.MassUnits.KG);
        calibrationWeightLength = unitList.ConvertUnit(calibrationWeightLength, calibrationWeightLengthId, (int)UnitList.LengthUnits.M);

        double kgPerM = calibrationWeight / calibrationWeightLength;
        int massLayerUnit = functions.MassLayerUnit(calibrationWeightUnit);

        ivWeight.Variables[pointIndex].ValueDbl = unitList.ConvertUnit(kgPerM, (int)UnitList.Units.KG_M, massLayerUnit);            
      }

      // The period is read again from the raw time text through DoubleParse instead of reusing
      // calibrationTime.
      ivPeriod.Variables[pointIndex].ValueDbl = DtmMethodsBase.DoubleParse((navigator as CalibrationNavigator).CalibrationTime);

	  // A point counts as active only when a weight was entered.
	  if ((navigator as CalibrationNavigator).CalibrationWeight != "")
        ivActive.Variables[pointIndex].ValueInt = 1;
      else
		ivActive.Variables[pointIndex].ValueInt = 0;
		
      ivSpeed.Variables[pointIndex].ValueDbl = calibrationSpeed;
      // Each array is put back under the same name it was read from and flagged as changed
      // offline; without mass-flow mode the Y array returns under the mass name.
      arg.Variables.Variables["WeighCalibrationPointCountRate"] = this.ivX;
      arg.Variables.GetVariable("WeighCalibrationPointCountRate").SetOfflineChanged();

      if (functions.WeighAdjustUnitMassFlow(arg))
      {
        arg.Variables.Variables["WeighCalibrationPointFlow"] = this.ivY;
        arg.Variables.GetVariable("WeighCalibrationPointFlow").SetOfflineChanged();

        arg.Variables.Variables["WeighCalibrationPointMass"] = this.ivWeight;
        arg.Variables.GetVariable("WeighCalibrationPointMass").SetOfflineChanged();
      }
      else
      {
        arg.Variables.Variables["WeighCalibrationPointMass"] = this.ivY;
        arg.Variables.GetVariable("WeighCalibrationPointMass").SetOfflineChanged();
      }

      arg.Variables.Variables["WeighCalibrationPointActive"] = this.ivActive;
      arg.Variables.GetVariable("WeighCalibrationPointActive").SetOfflineChanged();

      arg.Variables.Variables["WeighCalibrationPointDate"] = this.ivDate;
      arg.Variables.GetVariable("WeighCalibrationPointDate").SetOfflineChanged();

      arg.Variables.Variables["WeighCalibrationPointSpeed"] = this.ivSpeed;
      arg.Variables.GetVariable("WeighCalibrationPointSpeed").SetOfflineChanged();

      arg.Variables.Variables["WeighCalibrationPointPeriod"] = this.ivPeriod;
      arg.Variables.GetVariable("WeighCalibrationPointPeriod").SetOfflineChanged();

      // The count is raised only after all slots are filled, so the next run appends rather than
      // overwriting.
      arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt = pointIndex + 1;
      arg.Variables.GetVariable("WeighCalibrationPoints").SetOfflineChanged();

      // The unit is saved so the next run can detect a unit change and rescale the stored masses.
      arg.Variables.GetVariable("WeighCalibrationUnit").ValueInt = calibrationWeightUnit;
      arg.Variables.GetVariable("WeighCalibrationUnit").SetOfflineChanged();

      return true;
    }

    /// <summary>
    /// This occures after a page was loaded.
    /// Every Control of the page has now an instance.
    /// If the return value is false the page will be closed.
    /// </summary>
    protected override bool initPage()
    {
      // Only builds the summary text and always returns true, so the page is never closed from
      // here.
      UnitList unitList = new UnitList(UnitList.Table.MASS_FLOW);
      ProTracFunctions functions = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ProTracFunctions();

      // Enforces a minimum page size and a taller header panel.
      this.minimumSize = new System.Drawing.Size(350, 350);
      panelPicture.Height = 60;
      weightUnit = (navigator as CalibrationNavigator).CalibrationWeightUnitId;

      // In static mode the summary shows the counts and the length; in other modes it shows the
      // counts and the measuring time.
      if (this.arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == (int)ProTracFunctions.CalibrationMode.calStatic)
      {
        int lengthUnit = (navigator as CalibrationNavigator).CalibrationLengthUnitId;
        
        // Label lines come from dictionary keys, followed by the navigator's raw strings and a
        // unit text from UnitList; the values are not reformatted.
        lblNote.Text = arg.Dictionary.Text("ella_sId_728") + "\r\n" +
                                                                  "\r\n";

        lblNote.Text = lblNote.Text + arg.Dictionary.Text("ella_sId_760") + ": " + (navigator as CalibrationNavigator).CalibrationCounts + "ct/s"  + "\r\n";

        lblNote.Text = lblNote.Text + arg.Dictionary.Text("ella_sId_729") + ": " + (navigator as CalibrationNavigator).CalibrationLength + unitList.Unit(lengthUnit) + "\r\n";
      
        // The speed line appears only when the speed column is visible, the same test ValidatePage
        // uses to choose its speed.
        if(functions.ProcessSpeedColVisible(arg)) {
          lblNote.Text = lblNote.Text + arg.Dictionary.Text("ella_sId_732") + ": " + (navigator as CalibrationNavigator).CalibrationSpeed + unitList.Unit(arg.Variables.GetVariable("ProcessSpeedUnit").ValueInt) + "\r\n";
        }

        lblNote.Text = lblNote.Text + arg.Dictionary.Text("ella_sId_730") + ": " + (navigator as CalibrationNavigator).CalibrationWeight + unitList.Unit(weightUnit) + "\r\n";
        
      }
      else
      {
        // Non-static modes use different dictionary keys for the counts and weight lines and show
        // the time in seconds.
        lblNote.Text = arg.Dictionary.Text("ella_sId_728") + "\r\n" +
                                                                  "\r\n";

        lblNote.Text = lblNote.Text + arg.Dictionary.Text("ella_sId_647") + ": " + (navigator as CalibrationNavigator).CalibrationCounts + "ct/s"  + "\r\n";

        lblNote.Text = lblNote.Text + arg.Dictionary.Text("ella_sId_731") + ": " + (navigator as CalibrationNavigator).CalibrationTime + "s" + "\r\n";

        
        if(functions.ProcessSpeedColVisible(arg)) {
          lblNote.Text = lblNote.Text + arg.Dictionary.Text("ella_sId_732") + ": " + (navigator as CalibrationNavigator).CalibrationSpeed + unitList.Unit(arg.Variables.GetVariable("ProcessSpeedUnit").ValueInt) + "\r\n";
        }

        // The weight line uses the unit id captured earlier in weightUnit.
        lblNote.Text = lblNote.Text + arg.Dictionary.Text("ella_sId_830") + ": " + (navigator as CalibrationNavigator).CalibrationWeight + unitList.Unit(weightUnit) + "\r\n";
      }
      
	  return true;
    }
  }

}
