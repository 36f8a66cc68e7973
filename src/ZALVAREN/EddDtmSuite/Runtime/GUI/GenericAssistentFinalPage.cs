/*
 * Builds the last page of an assistant, which lists the collected application settings in a
 * rich-text box. initPage sets the header labels from the dictionary and then calls
 * ShowApplicationSettings. That method clears rtBox1 and writes the application type. If the type
 * is nonzero, it walks every element index from 1 to MaxMstCount that the function set accepts and
 * writes that element's tag, adjustment, scaling, totalizer and display-view rows. The values come
 * from the shared arg (variables, parameter list, dictionary and context). ValidatePage returns
 * true unconditionally, so this page adds no input checks of its own.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Relies on members inherited from AssistentPageBase: arg, minimumSize, panelPicture,
	/// panelEdit, panelHeader, labelHeader, lblHdInfo and vvoProgressBar1. None of them are
	/// declared in this class.
	/// </summary>
	public class GenericAssistentFinalPage : AssistentPageBase
	{

    /// <summary>
    /// Its designer text is only a placeholder, because initPage overwrites it with a dictionary
    /// string followed by a period.
    /// </summary>
    private System.Windows.Forms.Label labelInfo1;
    /// <summary>
    /// Holds the whole summary as a sequence of sections. Each section is added with a text and a
    /// format string. The box is cleared and refilled on every ShowApplicationSettings call.
    /// </summary>
    private Controls.RTBox rtBox1;
    /// <summary>
    /// Its designer text is also overwritten in initPage, and its visibility follows whether
    /// communication is possible.
    /// </summary>
    private System.Windows.Forms.Label labelInfo2;
    /// <summary>
    /// Gets no image in this class; it is only created, placed and added to panelPicture.
    /// </summary>
    private System.Windows.Forms.PictureBox pictureArea;

    /// <summary>
    /// Disposed only when non-null. Nothing in this class assigns it, so the null check in Dispose
    /// is what decides whether any work happens.
    /// </summary>
    private System.ComponentModel.Container components = null;

    #region construction,   dispose
    /// <summary>
    /// Only creates and lays out the controls; no data is shown until initPage runs and fills
    /// rtBox1.
    /// </summary>
    public GenericAssistentFinalPage()
    {
      InitializeComponent();
    }
    #endregion construction,   dispose

    /// <summary>
    /// The container is disposed only on the explicit path (disposing true). base.Dispose runs in
    /// both cases, so inherited controls are released either way.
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

    /// <summary>
    /// Each SetChildIndex(x, 0) moves x to the front, so the last call wins. The final z-order is
    /// vvoProgressBar1 on top, then pictureArea, labelInfo2 and labelInfo1. panelEdit starts at y
    /// 160 and is 312 high, so 160 + 312 = 472, which is exactly the page height. rtBox1 is
    /// anchored on all sides with 16 px margins: 16 + 560 + 16 = 592 wide, and 16 + 272 leaves 24
    /// px below it. The two labels at y 72 and 88, each 16 high, stack without a gap.
    /// </summary>
    private void InitializeComponent()
    {
        this.labelInfo1 = new System.Windows.Forms.Label();
        this.rtBox1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox();
        this.labelInfo2 = new System.Windows.Forms.Label();
        this.pictureArea = new System.Windows.Forms.PictureBox();
        this.panelPicture.SuspendLayout();
        this.panelEdit.SuspendLayout();
        this.panelHeader.SuspendLayout();
        this.SuspendLayout();
        // 
        // panelPicture
        // 
        this.panelPicture.Controls.Add(this.pictureArea);
        this.panelPicture.Controls.Add(this.labelInfo2);
        this.panelPicture.Controls.Add(this.labelInfo1);
        this.panelPicture.Name = "panelPicture";
        this.panelPicture.Size = new System.Drawing.Size(592, 128);
        this.panelPicture.Controls.SetChildIndex(this.labelInfo1, 0);
        this.panelPicture.Controls.SetChildIndex(this.labelInfo2, 0);
        this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
        this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
        // 
        // panelEdit
        // 
        this.panelEdit.BackColor = System.Drawing.Color.White;
        this.panelEdit.Controls.Add(this.rtBox1);
        this.panelEdit.Location = new System.Drawing.Point(0, 160);
        this.panelEdit.Name = "panelEdit";
        this.panelEdit.Size = new System.Drawing.Size(592, 312);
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
        // vvoProgressBar1
        // 
        this.vvoProgressBar1.Name = "vvoProgressBar1";
        // 
        // labelInfo1
        // 
        this.labelInfo1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
        this.labelInfo1.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.labelInfo1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.labelInfo1.Location = new System.Drawing.Point(16, 72);
        this.labelInfo1.Name = "labelInfo1";
        this.labelInfo1.Size = new System.Drawing.Size(560, 16);
        this.labelInfo1.TabIndex = 0;
        this.labelInfo1.Text = "Der Assistent hat nun alle erforderlichen Daten für das Einrichten Ihrer Anwendun" +
            "g gesammelt:";
        // 
        // rtBox1
        // 
        this.rtBox1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
        this.rtBox1.Location = new System.Drawing.Point(16, 16);
        this.rtBox1.Name = "rtBox1";
        this.rtBox1.Size = new System.Drawing.Size(560, 272);
        this.rtBox1.TabIndex = 1;
        // 
        // labelInfo2
        // 
        this.labelInfo2.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
        this.labelInfo2.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.labelInfo2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.labelInfo2.Location = new System.Drawing.Point(16, 88);
        this.labelInfo2.Name = "labelInfo2";
        this.labelInfo2.Size = new System.Drawing.Size(560, 16);
        this.labelInfo2.TabIndex = 1;
        this.labelInfo2.Text = "Mit Fertigstellen werden alle im DTM geänderten Daten ins Gerät übernommen";
        // 
        // pictureArea
        // 
        this.pictureArea.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
        this.pictureArea.Location = new System.Drawing.Point(48, -64);
        this.pictureArea.Name = "pictureArea";
        this.pictureArea.Size = new System.Drawing.Size(576, 120);
        this.pictureArea.TabIndex = 2;
        this.pictureArea.TabStop = false;
        // 
        // GenericAssistentFinalPage
        // 
        this.Name = "GenericAssistentFinalPage";
        this.Size = new System.Drawing.Size(592, 472);
        this.panelPicture.ResumeLayout(false);
        this.panelEdit.ResumeLayout(false);
        this.panelHeader.ResumeLayout(false);
        this.ResumeLayout(false);

    }

		/// <summary>
		/// Always true: the page only displays data, so moving past it is never blocked by this
		/// check.
		/// </summary>
		public override bool ValidatePage()
    {
      return true;
    }

		/// <summary>
		/// Runs the steps in a fixed order: size, labels, then content. ShowApplicationSettings
		/// therefore sees arg as it is when the page is entered, and returns true afterwards.
		/// </summary>
		protected override bool initPage()
		{
      // Sets the inherited minimumSize to 350 by 350. The panel height of 128 repeats the designer
      // value in case the base layout changed it.
      minimumSize			= new Size(350, 350);
      panelPicture.Height	= 128;
      // The dictionary text gets a period appended here; labelInfo2 is used as returned.
      labelInfo1.Text		= arg.Dictionary.Text("authorA_sId_303") + ".";
      labelInfo2.Text		= arg.Dictionary.Text("authorB_sId_488");
      // When communication is not possible the second hint is hidden, while the first label stays
      // visible.
      labelInfo2.Visible	= arg.Context.CommunicationPossible;

      // Rebuilds the summary each time the page is initialized. Re-entering the page reflects the
      // current variable values instead of adding to the old text.
      ShowApplicationSettings();

      return true;
		}

    /// <summary>
    /// Every row is built the same way: a dictionary label, a tab, and a value. The value comes
    /// either from DocumentationUtil.FormattedVariableValue using the parameter item of the same
    /// name, or raw from a variable. The second Add argument follows a visible pattern: its first
    /// number is 600 for the top line, 800 for group headers, 1000 for entries and 1200 or 1400 for
    /// deeper rows, while the second number is always 4000.
    /// </summary>
    private void ShowApplicationSettings()
    {
      ZALVAREN.EddDtmSuite.Runtime.Controls.RtSection sec;
      // The cast uses as. If the namespace does not resolve to a MetV2Functions instance, fnc is
      // null and the GetUnitList call below throws NullReferenceException.
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetV2Functions fnc = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetV2Functions;
      // The flag is set on the shared arg before any helper is called, and it stays set after this
      // method returns.
      arg.AssistantMode = true;
      // unitList turns a unit selection number into the text appended after physical and scaling
      // values.
      UnitList unitList = fnc.GetUnitList(arg);
 
      // The tab and newline are plain strings, so every row is the label, then a tab, then the
      // value, ended by the newline.
      string indent1 = "\t";
      string crlf = "\n";
      string name;
      string msg;
      // i is the loop index and also the block number passed for each element's variables. t holds
      // that element's application type for the switch.
      int i = 0;
      int t;

      // Without this Clear, a second initPage call would append a second copy of the whole
      // summary.
      rtBox1.Clear();

      // An empty format string is used for bare line breaks that separate the groups.
      sec = rtBox1.Add( crlf, "");
      name = "FbApplicationType";

      // The top-level type is read with arg.BlockNo, while every element below is read with its
      // own index i.
      msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, arg.BlockNo);

      // Label and value go in separate sections, so that only the label can be made bold.
      sec = rtBox1.Add(indent1 + arg.Dictionary.Text("2224"),"600;4000");
      // Bold applies to the section just returned. The value line added next stays regular.
      sec.Bold = true;
      sec = rtBox1.Add(indent1 + msg + crlf, "600;4000");



      // With type 0 the summary stops after the type line and the trailing blank line, so no
      // element sections appear.
      if (arg.Variables.GetVariable(name, "FB", arg.BlockNo).ValueInt != 0)
      {
        // The range is 1-based and inclusive, and MaxMstCount is read again on each pass. For
        // example, 3 gives i = 1, 2, 3, and 0 or less gives no element sections.
        for (i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
        {
          // Indices the function set rejects are skipped entirely, leaving gaps in the numbered
          // headers.
          if (fnc.IsFbApplicationElement(arg, i))
          {
            // arg2 carries i as its block number, so the helper checks for visibility, units and
            // labels evaluate element i. The original arg keeps its own BlockNo.
            DtmMethodArgument arg2 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i, arg.ParameterList);
            arg2.AssistantMode = true;
            // unit1 follows the element's FbUnitSel and is used for the physical adjustment
            // limits. unit2 follows FbScalingUnitSel and is used for the scaling limits.
            string unit1 = unitList.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", i).ValueInt);
            string unit2 = unitList.Unit(arg.Variables.GetVariable("FbScalingUnitSel", "FB", i).ValueInt);

            sec = rtBox1.Add( crlf,"");
            // The header is a dictionary label plus the element index, for example the label
            // followed by 2 for the second element.
            sec = rtBox1.Add(indent1 + arg.Dictionary.Text("6123") + " " + i.ToString() + crlf, "600;4000");
            sec.Bold = true;

            // The tag is shown as the raw string value, without going through
            // FormattedVariableValue.
            sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorB_sId_235") + indent1 + arg.Variables.GetVariable("FbTag", "FB", i).ValueStr + crlf,
                              "800;4000");
            sec = rtBox1.Add(indent1 + arg.Dictionary.Text("3501") + crlf, "800;4000");
            // The percent rows depend on the helper, but the physical rows are always listed. The
            // order is max percent, max physical, min percent, min physical.
            if (fnc.FbAdjustmentPercentVisible(arg2))
            {
              name = "FbAdjustMaxPercent";
              msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
              sec = rtBox1.Add(indent1 + arg.Dictionary.Text("e1") +  indent1 + msg + " %" + crlf, "1000;4000");
            }

            // The unit appended here comes from the element's unit selection, not from its scaling
            // unit.
            name = "FbAdjustMaxPhysical";
            msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
            sec = rtBox1.Add(indent1 + arg.Dictionary.Text("sId_20") +  indent1 + msg + " " + unit1 + crlf, "1000;4000");

            if (fnc.FbAdjustmentPercentVisible(arg2))
            {
              name = "FbAdjustMinPercent";
              msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
              sec = rtBox1.Add(indent1 + arg.Dictionary.Text("e2") +  indent1 + msg + " %" + crlf, "1000;4000");
            }

            name = "FbAdjustMinPhysical";
            msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
            sec = rtBox1.Add(indent1 + arg.Dictionary.Text("sId_21") +  indent1 + msg + " " + unit1 + crlf, "1000;4000");

            // Group header for the scaling rows that follow, written one level less indented than
            // its entries.
            sec = rtBox1.Add(indent1 + arg.Dictionary.Text("3904") + crlf, "800;4000");

            name = "FbScalingUnitGroupSel";
            msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
            sec = rtBox1.Add(indent1 + arg.Dictionary.Text("2606") +  indent1 + msg + crlf, "1000;4000");
            name = "FbScalingUnitSel";
            msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
            sec = rtBox1.Add(indent1 + arg.Dictionary.Text("2607") + indent1 + msg + crlf, "1000;4000");
            // The user-defined unit text is shown raw, and only when the helper reports such a
            // unit for this element.
            if (fnc.UserDefinedUnitSelected(arg2))
              sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorA_sId_130628_090739") + indent1 + arg.Variables.GetVariable("FbScalingUserDefinedUnit", "FB", i).ValueStr + crlf, "1000;4000");
            name = "FbScalingFormat";
            msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
            sec = rtBox1.Add(indent1 + arg.Dictionary.Text("4616") + indent1 + msg + crlf, "1000;4000");
            name = "FbScalingMax";
            msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
            // Scaling limits carry unit2, unlike the adjustment limits, which carry unit1.
            sec = rtBox1.Add(indent1 + arg.Dictionary.Text("2624") + indent1 + msg + " " + unit2 + crlf, "1000;4000");
            name = "FbScalingMin";
            msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
            sec = rtBox1.Add(indent1 + arg.Dictionary.Text("2623") + indent1 + msg + " " + unit2 + crlf, "1000;4000");

            // The whole totalizer group, including its header, depends on the visibility helper
            // evaluated for this element.
            if (fnc.FbTotalizerVisible(arg2))
            {
              // The group heading comes from the function set for arg2, not from the dictionary.
              sec = rtBox1.Add(indent1 + fnc.FbTotalizer1Label(arg2) + crlf, "800;4000");
              name = "FbTotalizerEnabled";
              msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
              sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorB_sId_120") + indent1 + msg + crlf, "1000;4000");

              // Only a value of exactly 1 shows the detail rows; any other value leaves just the
              // enabled row.
              if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", i).ValueInt == 1)
              {
                name = "FbTotalizerUnitSel";
                msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                sec = rtBox1.Add(indent1 + arg.Dictionary.Text("2607") + indent1 + msg + crlf, "1000;4000");
                name = "FbTotalizerDecimalPointSel";
                msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                sec = rtBox1.Add(indent1 + arg.Dictionary.Text("4616") +  indent1 + msg + crlf, "1000;4000");
                // The reset rows depend on a version check against arg.Variables, not on the
                // element. The result is therefore the same for every i.
                if (fnc.IsCompatibleVersion("D", arg.Variables))
                {
                  name = "FbTotalizerResetIfContact";
                  msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_200629_141817") + indent1 + msg + crlf, "1000;4000");

                  // The contact number and its inversion are listed only when contact reset is
                  // switched on (value 1).
                  if (arg.Variables.GetVariable("FbTotalizerResetIfContact", "FB", i).ValueInt == 1)
                  {
                    name = "FbTotalizerResetContact";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("7662") + indent1 + msg + crlf, "1000;4000");

                    name = "FbTotalizerResetContInv";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_200629_141944") +  indent1 + msg + crlf, "1000;4000");
                  }

                  name = "FbTotalizerResetAtTime";
                  msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_200629_141622") + indent1 + msg + crlf, "1000;4000");

                  // The local reset time is listed only when time-based reset is 1.
                  if (arg.Variables.GetVariable("FbTotalizerResetAtTime", "FB", i).ValueInt ==1)
                  {
                    name = "FbTotalizerResetTimeLocal";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_200629_140756") + indent1 + msg + crlf, "1000;4000");
                  }
                }
                // This sits inside the FbTotalizerEnabled == 1 branch. The second totalizer's rows
                // therefore appear only when the first totalizer is enabled.
                sec = rtBox1.Add(indent1 + fnc.FbTotalizer2Label(arg2) + crlf, "800;4000");
                name = "FbTotalizer2Enabled";
                msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorB_sId_120") + indent1 + msg + crlf, "1000;4000");

                // Mirrors the first totalizer: a value of exactly 1 unlocks unit, decimal point
                // and the version-dependent reset rows.
                if (arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", i).ValueInt == 1)
                {
                  name = "FbTotalizer2UnitSel";
                  msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("2607") + indent1 + msg + crlf, "1000;4000");
                  name = "FbTotalizer2DecimalPointSel";
                  msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("4616") + indent1 + msg + crlf, "1000;4000");
                  if (fnc.IsCompatibleVersion("D", arg.Variables))
                  {
                    name = "FbTotalizer2ResetIfContact";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_200629_141817") + indent1 + msg + crlf, "1000;4000");

                    if (arg.Variables.GetVariable("FbTotalizer2ResetIfContact", "FB", i).ValueInt == 1)
                    {
                      name = "FbTotalizer2ResetContact";
                      msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                      sec = rtBox1.Add(indent1 + arg.Dictionary.Text("7662") + indent1 + msg + crlf, "1200;4000");

                      name = "FbTotalizer2ResetContInv";
                      msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                      sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_200629_141944") + indent1 + msg + crlf, "1200;4000");
                    }

                    name = "FbTotalizer2ResetAtTime";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_200629_141622") + indent1 + msg + crlf, "1000;4000");

                    if (arg.Variables.GetVariable("FbTotalizer2ResetAtTime", "FB", i).ValueInt == 1)
                    {
                      name = "FbTotalizer2ResetTimeLocal";
                      msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                      sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_200629_140756") + indent1 + msg + crlf, "1200;4000");
                    }
                  }
                }
              }
            }

            // The type is read per element with i here, whereas the check before the loop used
            // arg.BlockNo.
            t = arg.Variables.GetVariable("FbApplicationType", "FB", i).ValueInt;

            // Only types 2, 8 and 9 add display rows. Every other type falls through with nothing
            // added, since there is no default case.
            switch (t)
            {
              case 2:
              case 8:
              case 9:
                // Display view 1 is tied to element 1 and view 2 to element 2, so an element 3 or
                // higher with type 2, 8 or 9 adds nothing here.
                if (i == 1)
                {
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_171103_112958") + crlf, "800;4000");
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_180105_121959") + crlf, "1000;4000");
                  // The count is formatted for block i, but the conditions below read
                  // DisplayView1MeasCount through the overload without a block.
                  name = "DisplayView1MeasCount";
                  msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorA_sId_110927_153542") + indent1 + msg + crlf, "1200;4000");
                  name = "DisplayViewAb18ValueSelection";
                  msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_190527_101451") + indent1 + msg + crlf, "1200;4000");
                  name = "DisplayViewAb18MeasuredVariables";
                  msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                  // The first value row (Ab18) is always listed, whatever the count is.
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("6082") +  indent1 + msg + crlf, "1400;4000");
                  name = "DisplayViewAb18MeasuredVariableFormat";
                  msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("4616") +  indent1 + msg + crlf, "1400;4000");

                  // The count picks the extra rows. A count of 1 adds only the bar graph, 2 adds
                  // the second value row, and 3 adds the second and third rows with no bar graph.
                  if (arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt == 1)
                  {
                    name = "DisplayView1BarGraph";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_180323_084126") + indent1 + msg + crlf, "1400;4000");
                  }

                  // More than one value adds the second value row (Ab19).
                  if (arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt > 1)
                  {
                    name = "DisplayViewAb19ValueSelection";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_190527_101528") + indent1 + msg + crlf, "1200;4000");
                    name = "DisplayViewAb19MeasuredVariables";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("6082") + indent1 + msg + crlf, "1400;4000");
                    name = "DisplayViewAb19MeasuredVariableFormat";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("4616") + indent1 + msg + crlf, "1400;4000");
                  }

                  // More than two values adds the third value row (Ab20).
                  if (arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt > 2)
                  {
                    name = "DisplayViewAb20ValueSelection";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_190527_101552") + indent1 + msg + crlf, "1200;4000");
                    name = "DisplayViewAb20MeasuredVariables";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("6082") + indent1 + msg + crlf, "1400;4000");
                    name = "DisplayViewAb20MeasuredVariableFormat";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("4616") + indent1 + msg + crlf, "1400;4000");
                  }
                }
                else if (i == 2)
                {
                  // Same layout as view 1 but with view 2 variables. Ab21 is always listed, Ab22
                  // needs a count above 1 and Ab23 a count above 2.
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_171103_112958") + crlf, "800;4000");
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_180108_073437") + crlf, "1000;4000");
                  name = "DisplayView2MeasCount";
                  msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorA_sId_110927_153542") + indent1 + msg + crlf, "1200;4000");
                  name = "DisplayViewAb21ValueSelection";
                  msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_190527_101451") + indent1 + msg + crlf, "1200;4000");
                  name = "DisplayViewAb21MeasuredVariables";
                  msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("6082") + indent1 + msg + crlf, "1200;4000");
                  name = "DisplayViewAb21MeasuredVariableFormat";
                  msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                  sec = rtBox1.Add(indent1 + arg.Dictionary.Text("4616") + indent1 + msg + crlf, "1200;4000");

                  // A count of exactly 1 adds the bar-graph row for view 2.
                  if (arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt == 1)
                  {
                    name = "DisplayView2BarGraph";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_180323_084126") + indent1 + msg + crlf, "1400;4000");
                  }

                  if (arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt > 1)
                  {


                    // Second value row of view 2, listed only when DisplayView2MeasCount is above
                    // 1.
                    name = "DisplayViewAb22ValueSelection";                                                                                            
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_190527_101528") + indent1 + msg + crlf, "1200;4000");
                    name = "DisplayViewAb22MeasuredVariables";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("6082") + indent1 + msg + crlf, "1400;4000");
                    name = "DisplayViewAb22MeasuredVariableFormat";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("4616") + indent1 + msg + crlf, "1400;4000");
                  }

                  // More than two values adds the third value row of this view.
                  if (arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt > 2)
                  {
                    name = "DisplayViewAb23ValueSelection";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("authorC_sId_190527_101552") + indent1 + msg + crlf, "1200;4000");
                    name = "DisplayViewAb23MeasuredVariables";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("6082") + indent1 + msg + crlf, "1400;4000");
                    name = "DisplayViewAb23MeasuredVariableFormat";
                    msg = DocumentationUtil.FormattedVariableValue(name, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(name), arg.Dictionary, i);
                    sec = rtBox1.Add(indent1 + arg.Dictionary.Text("4616") + indent1 + msg + crlf, "1400;4000");
                  }
                }
                // Cases 2, 8 and 9 share this single body and leave the switch here.
                break;
            }
          }
        }
      }
      //--------------------  Final ----------------
      sec = rtBox1.Add(crlf, "");

      // Runs once, after every section, including the trailing blank line, has been added.
      rtBox1.RefreshText();
    }
  }
}
