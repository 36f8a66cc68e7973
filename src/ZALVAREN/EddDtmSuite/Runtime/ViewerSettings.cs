/*
 * Groups a viewer's display state as public fields: rectangles for display, background and
 * picture, the ids of the selected curve and echo, the held shot, and several view flags.
 * RadioButtonViewIndexChecked starts at -1 while the other ints start at 0, and EchoData starts
 * true while the other flags start false.
 */
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class ViewerSettings
    {
        public RectangleF Show;
        public RectangleF Back;
        public RectangleF Pic; // Actual picture size in pixel (arranged to fit within surronding rect)
        public int CurrentCurveId;
        public int SelectedEchoInfoId;
        public int SelectedEchoInfoPosition;
        public int RadioButtonViewIndexChecked = -1;
        public int RadioButtonViewIndexLastChecked;
        public EchoShot HoldShot;
        public int SelectedCurves;
        public int SelectedHoldCurves;
        public bool PlayTimerRuns = false;
        public bool HiResolution = false;
        public bool EchoData = true;
        public bool Extended;
        public string Note;
        public bool Legende;
        public bool ServiceMode;

        public bool OpenWithStoersignalausblendung;
    }
}
