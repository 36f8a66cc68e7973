/*
 * Refreshes the readout for the selected point of the trend. It asks curveViewer for the values at
 * the stored OLE Automation date. When point display is on, it fills the date, time and value
 * labels and gives both value labels the same width. It then passes the viewer's two status
 * strings on to SetStatusSymbolText.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util {
  public partial class TrendView : UserControl {
    #region private methods
    /// <summary>
    /// Always returns true; nothing changes when YValuesOfTime fails or bShowValuesOfPoint is
    /// false.
    /// </summary>
    private bool ShowValuesOfSavedTime() {
      DateTime dateSel = DateTime.FromOADate(dDateOfShowPoint);
      string strLevelVal, strQual, storageSymbolVal, dateStr;
      if (curveViewer.YValuesOfTime(dateSel, out strLevelVal, out strQual, out storageSymbolVal, out dateStr)) {
        if (bShowValuesOfPoint) {
          dDateOfShowPoint = dateSel.ToOADate();
          int iStart, iEnd;
          iStart = this.labelY.Text.LastIndexOf("[");
          iEnd = this.labelY.Text.LastIndexOf("]");
          // Einheit
          string unit = "";
          // Takes the text between the last '[' and ']' of the axis label: "Level [mm]" gives '['
          // at 6 and ']' at 9, so Substring(7, 2) is "mm". Without brackets both indices are -1,
          // the test fails and the unit stays empty.
          if (iEnd >= iStart + 2) unit = this.labelY.Text.Substring(iStart + 1, iEnd - iStart - 1);
          iStart = this.labelY2.Text.LastIndexOf("[");
          iEnd = this.labelY2.Text.LastIndexOf("]");
          string unit2 = "";
          if (iEnd >= iStart + 2) unit2 = this.labelY2.Text.Substring(iStart + 1, iEnd - iStart - 1);
          string sTEntityStatus;
          string sDEntityStatus;
          // Dates before 1970 leave the labels as they were, but the status symbols are still
          // refreshed.
          if (dateSel >= new System.DateTime(1970, 1, 1)) {
            this.lblSelDate.Text = dateSel.ToShortDateString();
            this.lblSelTime.Text = dateSel.ToLongTimeString();
            // Trim removes the spaces left behind when the unit or the symbol is empty.
            if (strLevelVal != "") lblSelYVal.Text = (strLevelVal + " " + unit + " " + storageSymbolVal).Trim();
            else lblSelYVal.Text = storageSymbolVal.Trim();
            if (bCurveOnY2) {
              if (strQual != "") this.lblSelY2Val.Text = (strQual + " " + unit2 + " " + dateStr).Trim();
              else this.lblSelY2Val.Text = dateStr.Trim();
            }
            else {
              this.lblSelY2Val.Text = "";
            }

            // Zeilengröße anpassen
            Graphics g = Graphics.FromHwnd(this.lblSelYVal.Handle);
            g.TextRenderingHint = this.textRenderingHint;
            SizeF size1 = g.MeasureString(lblSelYVal.Text, lblSelYVal.Font);
            g.Dispose();
            g = Graphics.FromHwnd(this.lblSelY2Val.Handle);
            g.TextRenderingHint = this.textRenderingHint;
            SizeF size2 = g.MeasureString(lblSelY2Val.Text, lblSelY2Val.Font);
            g.Dispose();
            // Widths of 83.4 and 61.2 give 93, so both rows end up equally wide.
            int iWidth = (size1.Width > size2.Width ? (int)size1.Width : (int)size2.Width) + 10;
            lblSelYVal.Width = iWidth;
            lblSelY2Val.Width = iWidth;
          }
          sTEntityStatus = curveViewer.GetNamurStatus();
          sDEntityStatus = curveViewer.GetDeviceStatus();
          this.SetStatusSymbolText(sDEntityStatus, sTEntityStatus);
        }
      }
      return true;
    }
    #endregion
  }
}
