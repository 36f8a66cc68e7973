/*
 * Builds a wizard page that shows one checkbox for each entry of a recorded-values selection list
 * and keeps the checked entries as a bit mask in the variable
 * TrendBaseRecordSettings_RecordedValues. initPage loads the picture, creates the checkboxes and
 * pre-checks those whose value shares a bit with the stored mask. ValidatePage ORs the values of
 * the checked boxes back into that variable. initPage must run before ValidatePage, because the
 * checkbox array is only created there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Seite eins des Assistenten Trend Grundeinstellungen ProTrac
    /// </summary>
    public class DeviceTrendProTracPage1 : AssistentPageBase
    {
        #region Attribute
        /// <summary>
        /// One checkbox per selection-list item, created by initPage, with the item's numeric value
        /// held in Tag.
        /// </summary>
        sgCheckbox[] cbMwSelect;
        private PictureBox pictureArea;
        private Container components = null;
        internal static int marginLeft = 30;

        #endregion

        #region Konstruktor
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public DeviceTrendProTracPage1()
        {
            InitializeComponent();

        }

        #endregion

        #region Methoden
        /// Freigeben aller verwendeten Ressourcen.
        protected override void Dispose( bool disposing )
        {
            // The components container is only released on an explicit Dispose; base disposal runs
            // in both cases.
            if( disposing )
           {
              if( components != null )
              {
                  components.Dispose();
              }
           }
            base.Dispose( disposing );
        }
        #endregion

        private void InitializeComponent()
        {
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Name = "panelPicture";
            this.panelEdit.Name = "panelEdit";
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // pictureArea
            // 
            this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureArea.Location = new System.Drawing.Point(12, 30);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(570, 174);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 0;
            this.pictureArea.TabStop = false;
            // 
            // DeviceTrendP3Page1
            // 

            this.Name = "DeviceTrendP3Page1";
            this.panelPicture.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public override bool ValidatePage()
        {
            // welche Geräte-Module wurden ausgewählt
            int ResultSelectedValues = 0;
            // The mask is stored even when it is zero, and the page then reports itself invalid.
            for (int i = 0; i < cbMwSelect.Length; i++)
            {
                if (cbMwSelect[i].CurrentValue)
                {
                    // For example, checked items with values 1 and 4 give a mask of 5.
                    ResultSelectedValues |= (int)cbMwSelect[i].Tag;
                }
            }

            // Ergebnis abspeichern
            arg.Variables.GetVariable("TrendBaseRecordSettings_RecordedValues").ValueInt = ResultSelectedValues;

            // ging das?
            return ResultSelectedValues > 0;
        } // ValidatePage

        protected override bool initPage()
        {
            labelHeader.Text = arg.Dictionary.Text("6378");
            panelHeader.Visible = true;

            ProTracFunctions functions = new ProTracFunctions();

            // load picture
            pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, "Pages\\PgXX_TrendUnit.png");

            // Control Aufbau
            SelectionList recordedValues = functions.TrendRecordedValuesList(arg);
            // The previously stored mask decides which boxes start checked.
            int setVal = arg.Variables.GetVariable("TrendBaseRecordSettings_RecordedValues").ValueInt;

            // Checkbox-Felder erzeugen
            int cbIndex = -1;
            bool isChecked = false;
            cbMwSelect = new sgCheckbox[recordedValues.Items.Count];
            foreach (SelctionListItem item in recordedValues.Items)
            {
                cbIndex++;

                // Checkbox-Kontrollelement erzeugen.
                sgCheckbox cbItem = new sgCheckbox();
                // Rows are 20 pixels apart from y = 18, so index 2 sits at y = 58.
                cbItem.Location = new System.Drawing.Point(marginLeft, 18 + cbIndex * 20);
                cbItem.Name = "cbMwSelect" + cbIndex.ToString();
                cbItem.Width = 600;
                cbItem.TabIndex = cbIndex;
                cbItem.Label = item.Label;
                cbItem.Tag = item.NumValue;

                cbMwSelect[cbIndex] = cbItem;
                panelEdit.Controls.Add(cbItem);

                // Ist der Selection-Value gesetzt
                if ((recordedValues.Items[cbIndex].NumValue & setVal) != 0)
                {
                    // Any shared bit counts: an item value of 6 against a stored mask of 2 is
                    // checked.
                    cbMwSelect[cbIndex].CurrentValue = true;
                    isChecked = true;
                }
            }

            // default
            cbIndex++;
            // When no stored bit matched, the first item becomes the default choice. The increment
            // above turns cbIndex into the item count, so 4 items reserve 4 rows of 20 pixels in
            // the minimum height below the header, the picture and the 18-pixel offset.
            if (!isChecked) cbMwSelect[0].CurrentValue = true;

            // resize
            this.minimumSize = new System.Drawing.Size(500, panelHeader.Height + panelPicture.Height + 18 + (cbIndex * 20));

            return true;
        }
    }
}
