using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
    /// The echo list of a shot as a table, one row per echo, the columns named by SetHeadline:
    /// P2 number, distance, amplitude, width (cm, or ft for other units), useful echo, relative
    /// amplitude, threshold; P3 number, distance, amplitude, width and the quality columns of the
    /// device family. The two marked echoes (e.g. level and interface) are shown bold; a row
    /// picked by the user is announced by SelectedEchoDataIdNo.
    /// </summary>
    public class EchoTable : UserControl
    {
        public delegate void SelectedEchoDataIdNoEvent(int iIdNo);

        public event SelectedEchoDataIdNoEvent SelectedEchoDataIdNo;

        private readonly ListView list = new ListView();
        private EchodatenType echoDaten;
        private EchosDataP3 echoDatenP3;
        private int iMarked1 = -1;
        private int iMarked2 = -1;
        private bool bSelectingFromCode;
        private Color highlitColor = SystemColors.Window;

        public EchoTable()
        {
            list.Dock = DockStyle.Fill;
            list.View = View.Details;
            list.FullRowSelect = true;
            list.MultiSelect = false;
            list.HideSelection = false;
            list.SelectedIndexChanged += list_SelectedIndexChanged;
            Controls.Add(list);
        }

        /// <summary>Unit code of the distances (45 m, 44 ft, ...).</summary>
        public int Unit { get; set; }

        public bool IsFlexP3 { get; set; }

        public bool IsFmcw { get; set; }

        /// <summary>Background of the selected echo's row.</summary>
        public Color HighlitColor
        {
            get { return highlitColor; }
            set
            {
                highlitColor = value;
                markSelection();
            }
        }

        public void SetHeadline(params string[] headlines)
        {
            list.Columns.Clear();
            foreach (string h in headlines)
                list.Columns.Add(h, -2, HorizontalAlignment.Right);
            ShowEchos();
        }

        public void ShowEchos(EchodatenType echos, int iMarkedId1, int iMarkedId2)
        {
            echoDaten = echos;
            echoDatenP3 = null;
            iMarked1 = iMarkedId1;
            iMarked2 = iMarkedId2;
            ShowEchos();
        }

        public void ShowEchos(EchosDataP3 echos, int iMarkedId1, int iMarkedId2)
        {
            echoDatenP3 = echos;
            echoDaten = null;
            iMarked1 = iMarkedId1;
            iMarked2 = iMarkedId2;
            ShowEchos();
        }

        /// <summary>Fills the table again from the last echoes (e.g. in a new unit).</summary>
        public void ShowEchos()
        {
            int selected = selectedId();
            list.BeginUpdate();
            list.Items.Clear();
            if (echoDaten != null && echoDaten.EchoDatenEK != null)
            {
                foreach (EchoDataElement e in echoDaten.EchoDatenEK)
                {
                    string width = Unit == 45 ? e.Laenge.ToString() : distance(e.Laenge / 100.0);
                    addRow(e.IdNr, e.IdNr.ToString(), distance(e.OrtKorr / 100.0), e.AmpNorm.ToString(), width,
                        e.Nutz.ToString(), e.RelAmplitude.ToString(), e.Schwellwert.ToString());
                }
            }
            if (echoDatenP3 != null && echoDatenP3.EchoDatenP3 != null)
            {
                foreach (EchoDataElementP3 e in echoDatenP3.EchoDatenP3)
                {
                    string nr = e.IdNr.ToString(), dist = distance(e.Ort), amp = e.Amplitude.ToString("0.0"), width = distance(e.Laenge);
                    string stoer = e.Stoerechow.ToString("0"), sicher = e.Messsicherheit.ToString("0.0"),
                        mobil = e.Mobilitaet.ToString("0"), fuell = e.Fuellstandsw.ToString("0");
                    if (IsFlexP3)
                        addRow(e.IdNr, nr, dist, amp, width, sicher, mobil, fuell);
                    else if (IsFmcw)
                        addRow(e.IdNr, nr, dist, amp, width, stoer, sicher, fuell);
                    else
                        addRow(e.IdNr, nr, dist, amp, width, stoer, sicher, mobil, fuell);
                }
            }
            list.EndUpdate();
            SetSelectedEchoDataIdNo(selected);
        }

        /// <summary>Selects the row of the echo without telling SelectedEchoDataIdNo.</summary>
        public void SetSelectedEchoDataIdNo(int iIdNo)
        {
            bSelectingFromCode = true;
            try
            {
                foreach (ListViewItem item in list.Items)
                    item.Selected = (int)item.Tag == iIdNo;
            }
            finally
            {
                bSelectingFromCode = false;
            }
            markSelection();
        }

        private string distance(double dMeter)
        {
            double d = Unit == 45 || Unit == 0 ? dMeter : UnitConversionTable.ConvertUnit(dMeter, 45, Unit, null);
            return d.ToString("0.000");
        }

        private void addRow(int id, params string[] cells)
        {
            ListViewItem item = new ListViewItem(cells);
            item.Tag = id;
            if (id == iMarked1 || id == iMarked2)
                item.Font = new Font(list.Font, FontStyle.Bold);
            list.Items.Add(item);
        }

        private int selectedId()
        {
            return list.SelectedItems.Count > 0 ? (int)list.SelectedItems[0].Tag : -1;
        }

        private void markSelection()
        {
            foreach (ListViewItem item in list.Items)
                item.BackColor = item.Selected ? highlitColor : SystemColors.Window;
        }

        private void list_SelectedIndexChanged(object sender, EventArgs e)
        {
            markSelection();
            if (!bSelectingFromCode && list.SelectedItems.Count > 0 && SelectedEchoDataIdNo != null)
                SelectedEchoDataIdNo(selectedId());
        }
    }
}
