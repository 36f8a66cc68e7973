using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime
{
  /// <exclude />
  public class ImpedanceViewerSettings
  {
    /// <exclude />
    public RectangleF Show;
    /// <exclude />
    public RectangleF Back;
    /// <exclude />
    public RectangleF Pic;

    /// <exclude />
    public int CurrentCurveId;
    /// <exclude />
    public int SelectedImpedanceInfoId;
    /// <exclude />
    public int SelectedImpedanceInfoPosition;

    /// <exclude />
    public ImpedanceCurveShot HoldShot;
    /// <exclude />
    public int SelectedHoldCurves;

    /// <exclude />
    public bool ImpedanceCurve = true;
    /// <exclude />
    public bool HiResolution = false;
    /// <exclude />
    public bool Legende = true;
    /// <exclude />
    public bool Switch1Adjustment = true;
    /// <exclude />
    public bool Switch2Adjustment = false;
    /// <exclude />
    public bool ServiceMode = false;
    /// <exclude />
    public bool ShowInfoOfPoint = true;
  }
}
