/*
 * A two-combo picker: the left list shows each distinct Name/Bus pair once, and the right list
 * shows one line per registered entry of the chosen pair, so several entries of one device are
 * told apart by revision. Callers fill it with Add, which returns an index into the full entry
 * list that SetSelectedIndex later accepts. GetSelectedItem maps the two visible choices back to
 * an entry by reparsing the revision line's text. The noEvents flag keeps the control's own combo
 * changes from running the handlers, and OnSelectionChanged reports selections to subscribers.
 */
using System;
using System.Windows.Forms;

namespace ZALVAREN.Comtest
{
    internal class DeviceSelectionBox : UserControl
    {
        /// <summary>
        /// Every added entry in insertion order, duplicates of a Name/Bus pair included; cmbDevice
        /// holds only the first entry of each pair, so the two collections are not index-aligned.
        /// </summary>
        private System.Collections.Generic.List<deviceSelection> items = new System.Collections.Generic.List<deviceSelection>();
        /// <summary>
        /// Set while the control changes its own combos, so both SelectedIndexChanged handlers
        /// return early instead of refilling lists or raising OnSelectionChanged.
        /// </summary>
        private bool noEvents;
        public delegate void EventDelegate(object sender, EventArgs e);
        public event EventDelegate OnSelectionChanged;

        public DeviceSelectionBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the entry's position in items, the index SetSelectedIndex expects. The combo
        /// gets the entry only if no listed entry has the same Name and Bus, so adding a second
        /// revision of a listed device changes only items.
        /// </summary>
        internal int Add(deviceSelection item)
        {
            noEvents = true;
            items.Add(item);
            bool found = false;
            foreach (deviceSelection ds in cmbDevice.Items)
            {
                if (ds.Name == item.Name && ds.Bus == item.Bus)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                cmbDevice.Items.Add(item);
            }
            noEvents = false;
            return items.Count - 1;
        }

        /// <summary>
        /// idx must be a valid items index. Because noEvents is set, assigning SelectedItem does
        /// not run the device handler, so the revision list is filled here explicitly and
        /// OnSelectionChanged is raised once at the end.
        /// </summary>
        public void SetSelectedIndex(int idx)
        {
            noEvents = true;
            foreach (deviceSelection ds in cmbDevice.Items)
            {
                if (ds.Name == items[idx].Name && ds.Bus == items[idx].Bus)
                {
                    cmbDevice.SelectedItem = ds;
                    break;
                }
            }
            fillRevisionList(items[idx].VVOcommunicationRevision);
            // The revision list holds one line per entry of this Name/Bus in items order, so the
            // requested entry's line is the count of earlier entries with the same Name and Bus.
            int revIndex = 0;
            for (int i = 0; i < idx; i++)
            {
                if (items[i].Name == items[idx].Name && items[i].Bus == items[idx].Bus)
                {
                    revIndex++;
                }
            }
            // This replaces the line fillRevisionList chose by revision text, which matters when
            // several entries share one VVO revision.
            cmbRevision.SelectedIndex = revIndex;
            noEvents = false;
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Only switches to white; passing false leaves the current background unchanged.
        /// </summary>
        public void SetSelectionBackcolor(bool oem)
        {
            if (oem)
            {
                cmbDevice.BackColor = System.Drawing.Color.White;
                cmbRevision.BackColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// Adds one line per items entry with the selected device's Name and Bus, in items order. A
        /// line is the VVO revision alone unless another entry of that device shares it; then the
        /// non-empty HART, PA and FF revisions are appended, e.g. two entries with revision 3 and
        /// HART revisions 5 and 6 give "3 (HART Comm Rev 5)" and "3 (HART Comm Rev 6)". The last
        /// line matching rev is selected, else the last line; with no device selected the list
        /// stays empty.
        /// </summary>
        private void fillRevisionList(string rev)
        {
            cmbRevision.Items.Clear();
            deviceSelection ds1 = cmbDevice.SelectedItem as deviceSelection;
            if (ds1 == null)
            {
                return;
            }
            int selIndex = -1;
            foreach (deviceSelection ds2 in items)
            {
                if (ds2.Name == ds1.Name && ds2.Bus == ds1.Bus)
                {
                    string s = ds2.VVOcommunicationRevision;
                    int cnt = 0;
                    foreach (deviceSelection ds3 in items)
                    {
                        if (ds3.Name == ds1.Name && ds3.Bus == ds1.Bus && ds3.VVOcommunicationRevision == ds2.VVOcommunicationRevision)
                        {
                            cnt++;
                        }
                    }
                    if (cnt > 1)
                    {
                        if (ds2.HARTCommunicationRevision != "")
                        {
                            s += " (HART Comm Rev " + ds2.HARTCommunicationRevision + ")";
                        }
                        if (ds2.PACommunicationRevision != "")
                        {
                            s += " (PA Comm Rev " + ds2.PACommunicationRevision + ")";
                        }
                        if (ds2.FFCommunicationRevision != "")
                        {
                            s += " (FF Comm Rev " + ds2.FFCommunicationRevision + ")";
                        }
                    }
                    int idx = cmbRevision.Items.Add(s);
                    if (ds2.VVOcommunicationRevision == rev)
                    {
                        selIndex = idx;
                    }
                }
            }
            if (selIndex > -1)
            {
                cmbRevision.SelectedIndex = selIndex;
            }
            else
            {
                cmbRevision.SelectedIndex = cmbRevision.Items.Count - 1;
            }
        }

        /// <summary>
        /// Reverses fillRevisionList's format: for "3 (HART Comm Rev 5)" the text after the last
        /// "Rev " up to the last ")" gives "5", and the text before the first space gives "3". An
        /// entry must match Name, Bus and that VVO revision, plus the parsed HART, PA or FF
        /// revision when one exists; without a suffix the first match is returned. Returns null
        /// when no device is selected or nothing matches.
        /// </summary>
        internal deviceSelection GetSelectedItem()
        {
            deviceSelection ds1 = cmbDevice.SelectedItem as deviceSelection;
            if (ds1 == null)
            {
                return null;
            }
            foreach (deviceSelection ds2 in items)
            {
                string revision = cmbRevision.SelectedItem.ToString();
                string hartcommrev = "";
                string pacommrev = "";
                string ffcommrev = "";
                if (revision.Contains("HART"))
                {
                    hartcommrev = revision.Substring(revision.LastIndexOf("Rev ") + 4);
                    hartcommrev = hartcommrev.Substring(0, hartcommrev.LastIndexOf(")"));
                    revision = revision.Substring(0, revision.IndexOf(' '));
                }
                if (revision.Contains("PA"))
                {
                    pacommrev = revision.Substring(revision.LastIndexOf("Rev ") + 4);
                    pacommrev = pacommrev.Substring(0, pacommrev.LastIndexOf(")"));
                    revision = revision.Substring(0, revision.IndexOf(' '));
                }
                if (revision.Contains("FF"))
                {
                    ffcommrev = revision.Substring(revision.LastIndexOf("Rev ") + 4);
                    ffcommrev = ffcommrev.Substring(0, ffcommrev.LastIndexOf(")"));
                    revision = revision.Substring(0, revision.IndexOf(' '));
                }
                if (ds2.Name == ds1.Name && ds2.Bus == ds1.Bus && ds2.VVOcommunicationRevision == revision)
                {
                    if (hartcommrev != "")
                    {
                        if (ds2.HARTCommunicationRevision == hartcommrev)
                        {
                            return ds2;
                        }
                    }
                    else if (pacommrev != "")
                    {
                        if (ds2.PACommunicationRevision == pacommrev)
                        {
                            return ds2;
                        }
                    }
                    else if (ffcommrev != "")
                    {
                        if (ds2.FFCommunicationRevision == ffcommrev)
                        {
                            return ds2;
                        }
                    }
                    else
                    {
                        return ds2;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A device change by the user rebuilds the revision list with no preferred revision, so
        /// its last line is selected.
        /// </summary>
        private void cmbDevice_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (noEvents)
            {
                return;
            }
            fillRevisionList("");
        }

        /// <summary>
        /// Setting cmbRevision.SelectedIndex during the device handler's refill also ends up here,
        /// so a device change reaches OnSelectionChanged through this handler.
        /// </summary>
        private void cmbRevision_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (noEvents)
            {
                return;
            }
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(this, e);
            }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.cmbDevice = new System.Windows.Forms.ComboBox();
            this.cmbRevision = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cmbDevice
            // 
            this.cmbDevice.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.cmbDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDevice.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmbDevice.FormattingEnabled = true;
            this.cmbDevice.Location = new System.Drawing.Point(0, 0);
            this.cmbDevice.Name = "cmbDevice";
            this.cmbDevice.Size = new System.Drawing.Size(203, 21);
            this.cmbDevice.TabIndex = 0;
            this.cmbDevice.SelectedIndexChanged += new System.EventHandler(this.cmbDevice_SelectedIndexChanged);
            // 
            // cmbRevision
            // 
            this.cmbRevision.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbRevision.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.cmbRevision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRevision.FormattingEnabled = true;
            this.cmbRevision.Location = new System.Drawing.Point(379, 0);
            this.cmbRevision.Name = "cmbRevision";
            this.cmbRevision.Size = new System.Drawing.Size(148, 21);
            this.cmbRevision.TabIndex = 1;
            this.cmbRevision.SelectedIndexChanged += new System.EventHandler(this.cmbRevision_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(318, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "VVO Rev.";
            // 
            // DeviceSelectionBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbRevision);
            this.Controls.Add(this.cmbDevice);
            this.Name = "DeviceSelectionBox";
            this.Size = new System.Drawing.Size(530, 22);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private ComboBox cmbDevice;
        private ComboBox cmbRevision;
        private Label label1;
    }
}
