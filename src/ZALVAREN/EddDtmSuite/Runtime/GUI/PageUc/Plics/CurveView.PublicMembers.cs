using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
    /// CurveView: the data, range and appearance members of ICurveViewBase.
    /// </summary>
    public partial class CurveView : UserControl, ICurveViewBase, IMessageFilter
    {
        private string fileName = "";

        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                lblFile.Text = sFilenameName + ": " + Path.GetFileName(value);
            }
        }

        /// <summary>Progress of a running upload in percent; 0 hides the progress bar.</summary>
        public int Progress
        {
            set
            {
                progress = value;
                panelProgress.Visible = value > 0;
                panelProgress.Refresh();
            }
        }

        public double ShowDistanceBegin
        {
            get { return fStartXShow; }
            set { fStartXShow = (float)value; }
        }

        public double ShowDistanceEnd
        {
            get { return fEndXShow; }
            set { fEndXShow = (float)value; }
        }

        public double ShowAmplitudeBegin
        {
            get { return fStartYShow; }
            set { fStartYShow = (float)value; }
        }

        public double ShowAmplitudeEnd
        {
            get { return fEndYShow; }
            set { fEndYShow = (float)value; }
        }

        public string ShowDistanceUnit
        {
            get { return labelX.Text; }
        }

        public string ShowAmplitudeUnit
        {
            get { return labelY.Text; }
        }

        public TextProvider Dictionary
        {
            set { dictionary = value; }
        }

        public DtmContext Context
        {
            set { context = value; }
        }

        public Font Fnt
        {
            get { return fnt; }
            set { fnt = value; }
        }

        public Color BarColor
        {
            get { return barCol; }
            set { barCol = value; }
        }

        public Color TextColor
        {
            get { return textCol; }
            set { textCol = value; }
        }

        public int UnitId
        {
            get { return iUnitId; }
            set
            {
                iUnitId = value;
                if (ecv != null)
                    ecv.ShowUnit = value;
            }
        }

        /// <summary>Set when a new file starts: its first shot shows its whole range.</summary>
        public bool BNewFile
        {
            set { bNewFile = value; }
        }

        public HelpProvider helpProvider
        {
            get { return hp; }
            set { hp = value; }
        }

        public void RefreshPicture()
        {
            calcBitmapSize();
            getBitmap();
        }

        public void SetSelectedEchoDataIdNo(int iIdNo)
        {
            iIdNrOfDataToShow = iIdNo;
            panelBitmapPaint();
        }

        public void SetSensorInfo(EchoSensorInfo esiNew)
        {
            SetSensorInfo(esiNew, false);
        }

        /// <summary>
        /// Takes the sensor's ranges and curve set; with new echo data its standard curves are
        /// switched on.
        /// </summary>
        public void SetSensorInfo(EchoSensorInfo esiNew, bool bNewEchodata)
        {
            if (esiNew == null)
                return;
            ecv.SetSensorInfo(esiNew);
            SetDataFromSensorInfo(esiNew, bNewEchodata);
            RefreshPicture();
        }

        /// <summary>
        /// Shows a shot: its measuring range becomes the picture range (the whole range for the
        /// first shot of a new file), date and shot number are updated.
        /// </summary>
        public void SetEchoShot(EchoShot esNew)
        {
            es = esNew;
            if (es == null)
                return;
            ecv.SetData(es);
            if (es.MB_Start >= 0)
                fStartXPic = (float)es.MB_Start;
            object endData = es.GetItemData((int)EchoShot.EchoShotItems.MB_Ende);
            double end = endData == null ? 0 : (double)endData;
            // A shot without its measuring range (none or 0, as in first-format files) is shown up
            // to the largest range end of its curves.
            if ((int)end == 0)
                foreach (EchoShot.EchoShotItems item in new[] { EchoShot.EchoShotItems.Rohwertkurve, EchoShot.EchoShotItems.Echokurve, EchoShot.EchoShotItems.Stoerechokurve, EchoShot.EchoShotItems.log_Echokurve })
                {
                    EchoKurveData curve = es.GetItemData((int)item) as EchoKurveData;
                    if (curve != null && curve.BereichseingrenzungEnd > end)
                        end = curve.BereichseingrenzungEnd;
                }
            if (Math.Abs(end - 1.0) > 0.01)
                fEndXPic = (float)end;
            if (bNewFile)
            {
                fStartXShow = fStartXPic;
                fEndXShow = fEndXPic;
                bNewFile = false;
            }
            lblDatum.Text = DateTime.FromOADate(es.DateValue).ToString();
            ShowShotPosition();
            ShowContextMenuWithData(true);
            RefreshPicture();
        }

        /// <summary>Stops the timers and frees the pictures before the view is dropped.</summary>
        public void Release()
        {
            timerPlay.Stop();
            timerToolTip.Stop();
            timerShowContextMenu.Stop();
            timerNoDblClick.Stop();
            replaceImage(ref img, null);
            replaceImage(ref img2, null);
            replaceImage(ref imgGrid, null);
            replaceImage(ref imgSaved, null);
            replaceImage(ref imgSaved2, null);
            replaceImage(ref imgBitmap, null);
            if (gr != null)
            {
                gr.Dispose();
                gr = null;
            }
        }

        /// <summary>The progress bar: the done part in the bar colour, the percentage on it.</summary>
        private void panelProgress_Paint(object sender, PaintEventArgs e)
        {
            CurveViewShared.PaintProgress(panelProgress, e, progress, barCol, textCol, fnt ?? Font);
        }
    }
}
