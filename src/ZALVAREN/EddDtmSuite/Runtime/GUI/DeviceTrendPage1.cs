/*
 * Builds the first page of the device-trend wizard, where the user picks which measured value to
 * record as a trend and, where the device offers it, whether to record temperature too. initPage
 * reads three stored trend variables and turns them into one selection code. It adds one radio
 * button per list entry, with the entry's number kept in Tag, and checks the button whose number
 * matches that code. ValidatePage does the reverse: it takes the Tag of the checked button, splits
 * it back into the three variables, and stores the unit for that value. DeviceTrendPage2 reads
 * that unit and uses marginLeft for its own layout.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI {
  public class DeviceTrendPage1 : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase {
    /// <summary>
    /// Left edge, in pixels, for the generated radio buttons and the temperature box;
    /// DeviceTrendPage2 uses it to line up its check boxes.
    /// </summary>
    internal static int marginLeft = 30;

    private bool tempVisible = false;
    /// <summary>
    /// Starts as an empty array, so ValidatePage leaves sel at 0 when it runs before initPage has
    /// built any buttons.
    /// </summary>
    private RadioButton[] rbMwSelect;

    private System.Windows.Forms.CheckBox temperatureSelection;

    private System.Windows.Forms.Label labelInfo;
    private System.Windows.Forms.PictureBox pictureArea;

    private System.ComponentModel.Container components = null;

    public DeviceTrendPage1() {

      InitializeComponent();
      rbMwSelect=new RadioButton[0];
    }
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if( components != null ) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Vom Designer generierter Code
    private void InitializeComponent() {
      this.temperatureSelection = new System.Windows.Forms.CheckBox();
      this.labelInfo = new System.Windows.Forms.Label();
      this.pictureArea = new System.Windows.Forms.PictureBox();
      this.panelPicture.SuspendLayout();
      this.panelEdit.SuspendLayout();
      this.panelHeader.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelPicture
      // 
      this.panelPicture.Controls.Add(this.pictureArea);
      this.panelPicture.Controls.Add(this.labelInfo);
      this.panelPicture.Name = "panelPicture";
      // 
      // panelEdit
      // 
      this.panelEdit.Controls.Add(this.temperatureSelection);
      this.panelEdit.Name = "panelEdit";
      this.panelEdit.Size = new System.Drawing.Size(592, 190);
      // 
      // panelHeader
      // 
      this.panelHeader.Name = "panelHeader";
      // 
      // labelHeader
      // 
      this.labelHeader.Name = "labelHeader";
      // 
      // temperatureSelection
      // 
      this.temperatureSelection.Location = new System.Drawing.Point(30, 102);
      this.temperatureSelection.Name = "temperatureSelection";
      this.temperatureSelection.Size = new System.Drawing.Size(372, 18);
      this.temperatureSelection.TabIndex = 1;
      this.temperatureSelection.Text = "Temperatur";
      // 
      // labelInfo
      // 
      this.labelInfo.Location = new System.Drawing.Point(24, 6);
      this.labelInfo.Name = "labelInfo";
      this.labelInfo.Size = new System.Drawing.Size(552, 36);
      this.labelInfo.TabIndex = 0;
      this.labelInfo.Text = "Bitte wählen Sie...";
      // 
      // pictureArea
      // 
      this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureArea.Location = new System.Drawing.Point(12, 30);
      this.pictureArea.Name = "pictureArea";
      this.pictureArea.Size = new System.Drawing.Size(570, 174);
      this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pictureArea.TabIndex = 1;
      this.pictureArea.TabStop = false;
      // 
      // DeviceTrendPage1
      // 
      this.Name = "DeviceTrendPage1";
      this.Size = new System.Drawing.Size(592, 408);
      this.panelPicture.ResumeLayout(false);
      this.panelEdit.ResumeLayout(false);
      this.panelHeader.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    public override bool ValidatePage() {
      PlicsMethods plicsMethods = (PlicsMethods)DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);

      int sel=0;
      // Only one radio button in the panel can be checked, so sel ends up as that button's list
      // number, or 0 if none is checked.
      for( int i=0;i<rbMwSelect.Length;i++) {
        if( rbMwSelect[i].Checked) {
          sel=(int)rbMwSelect[i].Tag;
        }
      }

      int mwVal=0;
      int mwSelect=0;
      int trendSelect = 0;
      plicsMethods.GetDeviceTrendModeParameterForSelection(sel,ref mwVal,ref mwSelect,ref trendSelect,arg.Context);
      arg.Variables.GetVariable("TrendValueSel").ValueInt = trendSelect;
      arg.Variables.GetVariable("TrendMeasValNr").ValueInt = mwVal;
      arg.Variables.GetVariable("TrendMeasValSelect").ValueInt = mwSelect;

      int unit = plicsMethods.GetUnitForMeasValueType(arg,sel);
      arg.Variables.GetVariable("TrendValueUnit").ValueInt = unit;

      // A hidden temperature box counts as off, even if it is still checked.
      if( this.tempVisible && this.temperatureSelection.Checked) {
        sel = 1 ;
      }  else   {
        sel = 0;
      }
      InstanceVariable varTempRec = arg.Variables.GetVariable("TrendTemperatureRecording"); ;
      // This variable may be absent, so the write is skipped on null. initPage reads it with the
      // same check.
      if(varTempRec!=null) varTempRec.ValueInt = sel;

      return true;
    }
    protected override bool initPage() {

      PlicsMethods plicsMethods=(PlicsMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
      this.pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath,"Pages\\PgXX_TrendUnit.png");

      SelectionList list = plicsMethods.GTrendMesswertAuswahl(arg);      
      this.labelInfo.Text = arg.Dictionary.Text("6378");

      // Turns the three stored trend parameters into the same list number that ValidatePage later
      // reads back from the button Tag.
      int selected= plicsMethods.GetDeviceTrendModeSelectionForParameter(arg.Variables.GetVariable("TrendMeasValNr").ValueInt,arg.Variables.GetVariable("TrendMeasValSelect").ValueInt,arg.Variables.GetVariable("TrendValueSel").ValueInt,arg.Context);
      int count=-1;
      bool found=false;

      rbMwSelect=new RadioButton[list.Items.Count];
      foreach( SelctionListItem item in list.Items) {
        count++;
        RadioButton rbSelect = new RadioButton();
        // Buttons are spaced 20 px apart starting at y=18, so the third entry (count 2) sits at
        // y=58.
        rbSelect.Location=new Point(marginLeft,18+count*20);
        rbSelect.Name="rbMwSelect"+count.ToString();
        rbSelect.Size = new Size(408, 18);
        rbSelect.TabIndex=count;
        rbSelect.Text=item.Label;
        rbSelect.Tag=item.NumValue;
        rbMwSelect[count]=rbSelect;
        this.panelEdit.Controls.Add(rbSelect);
        if( item.NumValue==selected) {
          rbMwSelect[count].Checked=true;
          found=true;
        }
      }
      // If the stored selection is not in the list, the first entry is checked instead.
      if( found==false) {
        rbMwSelect[0].Checked=true;
      }

      this.tempVisible = PlicsMethods.TempValueVisible(arg.Variables);
      this.temperatureSelection.Visible = this.tempVisible;
      this.temperatureSelection.Left = marginLeft;
      // After the loop, count is the index of the last button. With three entries that button is
      // at Top 58 with height 18, so the box goes to 58+18+20=96.
      this.temperatureSelection.Top = this.rbMwSelect[count].Top + rbMwSelect[count].Height+20;
      this.temperatureSelection.Text = arg.Dictionary.Text("3857");

      InstanceVariable varTempRecInit = arg.Variables.GetVariable("TrendTemperatureRecording");
      // The box is only ever set to checked here. It stays unchecked when the variable is missing
      // or holds any value other than 1.
      if( varTempRecInit!=null && varTempRecInit.ValueInt==1)
         this.temperatureSelection.Checked = true;
      return true;
    }
  }
}
