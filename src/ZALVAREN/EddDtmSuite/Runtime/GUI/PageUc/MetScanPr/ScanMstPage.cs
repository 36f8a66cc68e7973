/*
 * Shows one list row per measuring point, up to MaxMstCount, with a state text taken from the bits
 * of FbList and a change icon taken from the Modified flags of four per-point FB variables.
 * AddInitialisation builds the rows once. After that, updateList only rewrites the state text and
 * icon of the existing rows when parameters or their status change. Selecting a row enables either
 * setup, or edit and deactivate, depending on that point's FbList bit. Each button passes the
 * 1-based point number on. Deactivation resets the point to defaults, calls the library
 * deactivation, clears the point's alarm-selection bit and then raises a parameter change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
    /// <summary>
    /// Page listing each measuring point with its active state and a marker for unsaved changes;
    /// the buttons start the setup or edit wizard, or deactivate the selected point.
    /// </summary>
    public class ScanMstPage : specialPagePict
    {
        #region Member variables

        /// <summary>
        /// Row index i holds point i + 1, and column 1 holds the state text that updateList later
        /// overwrites.
        /// </summary>
        private System.Windows.Forms.ListView listMst;
        private System.Windows.Forms.Label labelInfo1;
        private System.Windows.Forms.ColumnHeader columnMst;
        private System.Windows.Forms.ColumnHeader columnActive;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonNew;
        private System.Windows.Forms.Button buttonChange;
        private System.Windows.Forms.Button buttonDelete;
        /// <summary>
        /// imageList1 is created with this container, so disposing the container in Dispose also
        /// releases the image list.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion Member variables

        #region Constructions and Disposing

        public ScanMstPage()
            : base()
        {
            InitializeComponent();

            // Nothing is selected yet, so every action stays disabled until SelectedIndexChanged
            // enables the matching ones.
            buttonNew.Enabled = false;
            buttonChange.Enabled = false;
            buttonDelete.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion Constructions and Disposing

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {

            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ScanMstPage));
            this.listMst = new System.Windows.Forms.ListView();
            this.columnMst = new System.Windows.Forms.ColumnHeader();
            this.columnActive = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.labelInfo1 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonNew = new System.Windows.Forms.Button();
            this.buttonChange = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.buttonDelete);
            this.panelParameter.Controls.Add(this.buttonChange);
            this.panelParameter.Controls.Add(this.buttonNew);
            this.panelParameter.Controls.Add(this.label1);
            this.panelParameter.Controls.Add(this.labelInfo1);
            this.panelParameter.Controls.Add(this.listMst);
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
            // listMst
            // 
            this.listMst.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.listMst.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnMst,
            this.columnActive});
            this.listMst.FullRowSelect = true;
            this.listMst.GridLines = true;
            this.listMst.Location = new System.Drawing.Point(16, 40);
            this.listMst.MultiSelect = false;
            this.listMst.Name = "listMst";
            this.listMst.Size = new System.Drawing.Size(240, 104);
            this.listMst.SmallImageList = this.imageList1;
            this.listMst.TabIndex = 0;
            this.listMst.View = System.Windows.Forms.View.Details;
            this.listMst.SelectedIndexChanged += new System.EventHandler(this.listMst_SelectedIndexChanged);
            // 
            // columnMst
            // 
            this.columnMst.Text = "Messstelle";
            this.columnMst.Width = 120;
            // 
            // columnActive
            // 
            this.columnActive.Text = "Status";
            this.columnActive.Width = 100;
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // labelInfo1
            // 
            this.labelInfo1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelInfo1.Location = new System.Drawing.Point(16, 16);
            this.labelInfo1.Name = "labelInfo1";
            this.labelInfo1.Size = new System.Drawing.Size(232, 16);
            this.labelInfo1.TabIndex = 1;
            this.labelInfo1.Text = "Messtellenübersicht";
            // 
            // label1
            // 
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.Location = new System.Drawing.Point(304, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(208, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "Ausgewählte Messstelle";
            // 
            // buttonNew
            // 
            this.buttonNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonNew.Location = new System.Drawing.Point(304, 40);
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.Size = new System.Drawing.Size(160, 24);
            this.buttonNew.TabIndex = 3;
            this.buttonNew.Text = "Einrichten";
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // buttonChange
            // 
            this.buttonChange.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonChange.Location = new System.Drawing.Point(304, 80);
            this.buttonChange.Name = "buttonChange";
            this.buttonChange.Size = new System.Drawing.Size(160, 24);
            this.buttonChange.TabIndex = 4;
            this.buttonChange.Text = "Ändern";
            this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonDelete.Location = new System.Drawing.Point(304, 120);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(160, 24);
            this.buttonDelete.TabIndex = 5;
            this.buttonDelete.Text = "Deaktivieren";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // ScanMstPage
            // 
            this.Name = "ScanMstPage";
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region  Overrides of base class

        /// <summary>
        /// Replaces the designer's fixed German texts with dictionary texts looked up by ID, then
        /// fills the list; the rows are added here and nowhere else.
        /// </summary>
        protected override bool AddInitialisation()
        {
            minimalSize = new Size(512, 384);
            SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
            initPicture(pg);
            showPicture();
            setHelpId(this.Controls);

            labelInfo1.Text = dictionary.Text("6182");
            label1.Text = dictionary.Text("6183");
            buttonNew.Text = dictionary.Text("6184");
            buttonChange.Text = dictionary.Text("2088");
            buttonDelete.Text = dictionary.Text("6348");

            listMst.Columns[0].Text = dictionary.Text("6123");
            listMst.Columns[1].Text = dictionary.Text("3854");

            // Each bit of FbList is one measuring point: bit 0 is point 1, bit 1 is point 2, and
            // so on.
            ByteArray deviceArray = new ByteArray(devData.GetVariable("FbList").ValueStr);

            // MaxMstCount is read again on every pass; with a value of 0 or less the loop adds no
            // rows and the list stays empty.
            for (int i = 1; i <= devData.GetVariable("MaxMstCount").ValueInt; i++)
            {
                // Text 7142 is formatted with the point number, so with i = 3 the third row is
                // labelled for point 3.
                ListViewItem lvItem = listMst.Items.Add(dictionary.Text("7142", i.ToString()));

                if (deviceArray.GetBit(i - 1) == true)
                {
                    lvItem.SubItems.Add(dictionary.Text("5253")); // aktiv
                }
                else
                {
                    lvItem.SubItems.Add(dictionary.Text("156")); // nicht aktiv
                }
            }

            // Sets the change icons, which the loop above leaves unset; image 0 means unchanged,
            // image 1 means modified.
            updateList();

            return true;
        }

        #endregion Overrides of base class

        #region controlling

        /// <summary>
        /// Refreshes state text and change icons in place without rebuilding the items.
        /// </summary>
        public override void OnParameterChanged()
        {
            updateList();
        }

        /// <summary>
        /// Runs the same refresh as OnParameterChanged, so a status change also updates the state
        /// texts and change icons.
        /// </summary>
        public override void OnParameterStatusChanged()
        {
            updateList();
        }

        private void updateList()
        {
            // FbList is read again on each refresh, so a point activated or deactivated through
            // another path shows its new state.
            ByteArray deviceArray = new ByteArray(devData.GetVariable("FbList").ValueStr);

            for (int i = 1; i <= devData.GetVariable("MaxMstCount").ValueInt; i++)
            {
                // Relies on AddInitialisation having created exactly one item per point; if
                // MaxMstCount grows after that, Items[i - 1] throws.
                ListViewItem lvItem = listMst.Items[i - 1];

                if (deviceArray.GetBit(i - 1) == true)
                {
                    lvItem.SubItems[1].Text = dictionary.Text("5253"); // aktiv
                }
                else
                {
                    lvItem.SubItems[1].Text = dictionary.Text("156"); // nicht aktiv
                }
                if (checkChangedMst(i))
                {
                    lvItem.ImageIndex = 1;
                }
                else
                {
                    lvItem.ImageIndex = 0;
                }
            }

        }

        /// <summary>
        /// A point counts as changed when any of its four FB variables has Modified == 1; variables
        /// the device lacks (null) are skipped instead of failing.
        /// </summary>
        private bool checkChangedMst(int mstNo)
        {
            bool changed = false;
            // Each variable is looked up twice, once for the null test and once to read Modified.
            // Using |= checks all four, but the result is the same as stopping at the first
            // modified one.
            if (devData.GetVariable("FbType", "FB", mstNo) != null) changed |= devData.GetVariable("FbType", "FB", mstNo).Modified == 1;
            if (devData.GetVariable("FbTag", "FB", mstNo) != null) changed |= devData.GetVariable("FbTag", "FB", mstNo).Modified == 1;
            if (devData.GetVariable("FbSensorType", "FB", mstNo) != null) changed |= devData.GetVariable("FbSensorType", "FB", mstNo).Modified == 1;
            if (devData.GetVariable("FbSourceBlock", "FB", mstNo) != null) changed |= devData.GetVariable("FbSourceBlock", "FB", mstNo).Modified == 1;
            return changed;
        }

        private void buttonNew_Click(object sender, System.EventArgs e)
        {
            // MultiSelect is off, so at most one item is selected; a click with no selection does
            // nothing.
            if (listMst.SelectedItems.Count == 0) return;

            // List index is zero-based while measuring point numbers start at 1, e.g. the third
            // row is point 3.
            int mstNo = listMst.SelectedItems[0].Index + 1;

            // Opens the setup wizard for the selected point. The edit button uses the same action
            // name and differs only in the wizard name.
            DoActions("StartAssistent", "StartNewScanMstAssistent", mstNo);
        }

        private void buttonChange_Click(object sender, System.EventArgs e)
        {
            if (listMst.SelectedItems.Count == 0) return;

            // Same zero-based to 1-based mapping as in buttonNew_Click.
            int mstNo = listMst.SelectedItems[0].Index + 1;

            DoActions("StartAssistent", "StartEditScanMstAssistent", mstNo);
        }

        private void buttonDelete_Click(object sender, System.EventArgs e)
        {
            if (listMst.SelectedItems.Count == 0) return;

            int mstNo = listMst.SelectedItems[0].Index + 1;

            // set Values to Default
            MetScanPrMethods functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;
            // One argument carries the device data, context, dictionary, point number and
            // parameter list. Both library calls below receive this same argument object.
            DtmMethodArgument argument = new DtmMethodArgument(this.devData, this.context, this.dictionary, mstNo, this.paramList);
            // Defaults are written before deactivation so the point is both inactive and reset in
            // one action.
            functions.SetMstToDefaultValues(argument, InstanceDataStatusTypes.defaultData);
            functions.DeActivateMst(argument);
            // Marking FbType offline-changed makes checkChangedMst report this point as modified
            // after updateList runs.
            devData.GetVariable("FbType", "FB", mstNo).SetOfflineChanged();

            // The alarm selection is a single AB variable, instance 1, shared by all points,
            // unlike the per-point FB variables.
            ByteArray arr = new ByteArray(devData.GetVariable("AbAlarmSelection", "AB", 1).ValueStr);
            // The deactivated point no longer signals faults: its bit (bit mstNo - 1) is cleared
            // before the selection is written back and marked offline-changed.
            arr.SetBit(mstNo - 1, false);
            // Writes the changed bit string back. Without this step, the cleared bit would exist
            // only in the local ByteArray copy.
            devData.GetVariable("AbAlarmSelection", "AB", 1).ValueStr = arr.StringValue;
            devData.GetVariable("AbAlarmSelection", "AB", 1).SetOfflineChanged();

            // This is the inherited overload taking a bool, not the parameterless override in this
            // class.
            OnParameterChanged(true);

        }

        /// <summary>
        /// updateList never touches the buttons, so their enabled state is set only here and in the
        /// constructor; after a deactivation they keep their state until the selection changes.
        /// </summary>
        private void listMst_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // WinForms also raises this event when a row is deselected, including the deselect
            // step when moving from one row to another. This branch handles that empty selection.
            if (listMst.SelectedItems.Count == 0)
            {
                buttonNew.Enabled = false;
                buttonChange.Enabled = false;
                buttonDelete.Enabled = false;
            }
            else
            {
                int mstNo = listMst.SelectedItems[0].Index + 1;

                ByteArray deviceArray = new ByteArray(devData.GetVariable("FbList").ValueStr);

                // Only one action set is valid per point: an inactive point can only be set up, an
                // active one only edited or deactivated.
                if (deviceArray.GetBit(mstNo - 1) == true)
                {
                    buttonNew.Enabled = false;
                    buttonChange.Enabled = true;
                    buttonDelete.Enabled = true;
                }
                else
                {
                    buttonNew.Enabled = true;
                    buttonChange.Enabled = false;
                    buttonDelete.Enabled = false;
                }
            }

        }

        #endregion controlling

    }
}
