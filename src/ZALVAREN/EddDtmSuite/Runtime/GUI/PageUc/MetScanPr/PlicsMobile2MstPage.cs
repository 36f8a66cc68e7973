/*
 * Shows one list row per measuring point, up to MaxMstCount, with an active or inactive status and
 * an icon for a changed tag or sensor type. AddInitialisation must run first: it builds the rows
 * and sets arg and func, which updateList and the selection handler use. Every parameter
 * notification reruns updateList on the existing rows. Selecting a row decides which buttons are
 * enabled. Setup and edit pass the 1-based point number to an assistant action, while deactivate
 * writes the point's variables directly and then calls the function library.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
	/// <summary>
	/// Page that lists measuring points with their status and a changed icon. The buttons set up,
	/// edit or deactivate the selected point.
	/// </summary>
	public class PlicsMobile2MstPage : specialPagePict
	{
		private ListView listMst;
		private Label labelInfo1;
		private ColumnHeader columnMst;
		private ColumnHeader columnActive;
		private ImageList imageList1;
		private System.ComponentModel.IContainer components;
		private Label label1;
		private Button buttonNew;
		private Button buttonChange;
		private Button buttonDelete;

		/// <summary>
		/// Built once with the page's blockNo. Calls that concern a single point pass the point
		/// number separately, so this one instance serves every row.
		/// </summary>
		DtmMethodArgument arg;
		/// <summary>
		/// Found by namespace in AddInitialisation and stays null until then, so the handlers that
		/// use it must not run earlier.
		/// </summary>
		Plicsmobile2Functions func;

        public PlicsMobile2MstPage()
		{
			// Required for Windows Forms Designer-Unterstützung
			//
			InitializeComponent();
			// The buttons stay disabled until a list item is selected.
			buttonNew.Enabled = false;
			buttonChange.Enabled = false;
			buttonDelete.Enabled = false;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PlicsMobile2MstPage));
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
			this.listMst.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left;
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

        protected override bool AddInitialisation()
        {
            minimalSize = new System.Drawing.Size(512, 384);
            SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));

            initPicture(pg);
            showPicture();

            //Page help
            setHelpId(Controls);

            // These dictionary texts replace the German texts set by the designer, so the labels
            // follow the dictionary's language.
            labelInfo1.Text = dictionary.Text("6182"); // Messtellenübersicht
            label1.Text = dictionary.Text("6183"); // Ausgewählte Messstelle
            buttonNew.Text = dictionary.Text("6184"); // Einrichten
            buttonChange.Text = dictionary.Text("2088"); // Ändern
            buttonDelete.Text = dictionary.Text("6348"); // Deaktivieren
            listMst.Columns[0].Text = dictionary.Text("6123"); // Messstelle
            listMst.Columns[1].Text = dictionary.Text("3854"); // Betriebsart

            // arg and func must be set before the loop below and before updateList, because both
            // of them use func.
            arg = new DtmMethodArgument(devData, context, dictionary, blockNo);
            func = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;

            // One row per measuring point, in order. updateList expects row i - 1 for point i.
            for (int i = 1; i <= devData.GetVariable("MaxMstCount").ValueInt; i++)
            {
                // The row text is text 7142 filled with the point number, so row i - 1 shows point
                // i.
                var item = listMst.Items.Add(dictionary.Text("7142", i.ToString()));

                // This status text is replaced by updateList below.
                if(func.IsMstActive(arg))
                    item.SubItems.Add(dictionary.Text("5253")); // aktiv
                else
                    item.SubItems.Add(dictionary.Text("156")); // inaktiv
            } 

            // Runs once here so the initial status and icons match the same sensor address and
            // modified-flag tests that later refreshes use.
            updateList();

			return true;
        }
        /// <summary>
        /// Both notifications only refresh the status texts and icons. Button states are set only
        /// in listMst_SelectedIndexChanged.
        /// </summary>
        public override void OnParameterChanged()
        {
            updateList();
        }

        public override void OnParameterStatusChanged()
        {
            updateList();
        }


        /// <summary>
        /// A point counts as active when its sensor address is not 255. Image 1 marks a point with
        /// changed tag or sensor type, and image 0 marks all others.
        /// </summary>
        private void updateList()
        {
            // MaxMstCount is read again on each call. It must not exceed the number of rows added
            // in AddInitialisation, or Items[i - 1] has no row to return.
            for (int i = 1; i <= devData.GetVariable("MaxMstCount").ValueInt; i++)
            {
                var item = listMst.Items[i - 1];

                // The sensor address 255 is the only inactive value tested here. Any other
                // address, 0 included, shows the point as active.
                if (func.GetEbSensorAddress(arg, i) != 255)
                {
                    item.SubItems[1].Text = dictionary.Text("5253"); // aktiv
                }
                else
                {
                    item.SubItems[1].Text = dictionary.Text("156"); // inaktiv
                }

                if (checkChangedMst(i))
                {
                    item.ImageIndex = 1;
                }
                else
                {
                    item.ImageIndex = 0;
                }
            }
        }

        /// <summary>
        /// Variables that do not exist count as unchanged.
        /// </summary>
        private bool checkChangedMst(int mstNo)
        {
            // The |= lets either variable mark the point. For example, FbTag with Modified 1 and
            // no FbSensorType variable gives true.
            bool bResult = false;

            if (devData.GetVariable("FbTag", "FB", mstNo) != null)
                bResult |= (devData.GetVariable("FbTag", "FB", mstNo).Modified == 1);

            if (devData.GetVariable("FbSensorType", "FB", mstNo) != null)
                bResult |= (devData.GetVariable("FbSensorType", "FB", mstNo).Modified == 1);

            return bResult;
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            // With MultiSelect off, at most one item is selected, so SelectedItems[0] is the whole
            // selection.
            if (listMst.SelectedItems.Count == 0)
                return;
            // List indices are 0-based and points are 1-based, so row 0 is point 1.
            int mstNo = listMst.SelectedItems[0].Index + 1;

            // The selected point number goes to DoActions, so the assistant works on that point
            // and not on the page's block.
            DoActions("StartAssistent", "StartNewPlicsMobile2MstAssistent", mstNo);
        }

        private void buttonChange_Click(object sender, EventArgs e)
        {
            if (listMst.SelectedItems.Count == 0)
                return;

            int mstNo = listMst.SelectedItems[0].Index + 1;

            DoActions("StartAssistent", "StartEditPlicsMobile2MstAssistent", mstNo);
        }

        /// <summary>
        /// Clears value selections 0 to 7 to 255 and units to 0, and sets the sensor type to 0,
        /// before the point is deactivated. Only the value selections and the sensor type are
        /// flagged as changed. The units only get offline status.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (listMst.SelectedItems.Count == 0)
                return;

            int mstNo = listMst.SelectedItems[0].Index + 1;

            // Covers the eight value and unit slots, 0 to 7, of the selected point's EB block.
            for (int i = 0; i <= 7; i++)
            {
                devData.GetVariable("EbValueSel_" + i.ToString(), "EB", mstNo).ValueInt = 255;
                devData.GetVariable("EbValueSel_" + i.ToString(), "EB", mstNo).SetOfflineChanged();
                devData.GetVariable("EbUnitSel_" + i.ToString(), "EB", mstNo).ValueInt = 0;
                devData.GetVariable("EbUnitSel_" + i.ToString(), "EB", mstNo).Status = Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;
            }

            devData.GetVariable("FbSensorType", "FB", mstNo).ValueInt = 0;
            devData.GetVariable("FbSensorType", "FB", mstNo).SetOfflineChanged();

            // Called after the slots and sensor type are cleared, with an argument for the
            // selected point rather than the page-level arg.
            func.DeActivateMst(new DtmMethodArgument(devData, context, dictionary, mstNo));

            // Reports the change to the base page after all the point's variables have been
            // written.
            OnParameterChanged(true);
        }

        /// <summary>
        /// An active point allows edit and deactivate. An inactive point allows only setup. This is
        /// the same 255 test as updateList.
        /// </summary>
        private void listMst_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listMst.SelectedItems.Count == 0)
            {
                buttonNew.Enabled = false;
                buttonChange.Enabled = false;
                buttonDelete.Enabled = false;
            }
            else
            {
                // The row index is turned into a point number the same way as in the button
                // handlers, so the enabled buttons match the point they act on.
                int mstNo = listMst.SelectedItems[0].Index + 1;
                if (func.GetEbSensorAddress(arg, mstNo) != 255)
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
    }
}
