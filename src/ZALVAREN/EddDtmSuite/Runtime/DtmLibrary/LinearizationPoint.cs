namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
  /// <summary>
  /// One calibration pair of X and Y with an active flag.
  /// </summary>
  public class LinearizationPoint
  {
    protected double xValue = 0;
    protected double yValue = 0;

    protected bool isActiveValue = false;

    /// <summary>
    /// A point built without a flag is active.
    /// </summary>
    public LinearizationPoint(double X, double Y)
    {
      this.X = X;
      this.Y = Y;
      IsActive = true;
    }

    public LinearizationPoint(double X, double Y, bool IsActive)
    {
      this.X = X;
      this.Y = Y;
      this.IsActive = IsActive;
    }



    public double X
    {
      get
      {
        return xValue;
      }
      set
      {
        xValue = value;
      }
    }
    public double Y
    {
      get
      {
        return yValue;
      }
      set
      {
        yValue = value;
      }
    }
    /// <summary>
    /// Property gives the status if the point should be shown in the point graphic or in the grid
    /// </summary>
    public bool IsActive
    {
      get
      {
        return isActiveValue;
      }
      set
      {
        isActiveValue = value;
      }
    }
  }
}
