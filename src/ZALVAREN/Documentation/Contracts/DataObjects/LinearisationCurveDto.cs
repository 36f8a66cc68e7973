/*
 * Describes a linearisation curve picture: axis texts and value arrays, point display, font size,
 * tick spacing and picture size, using the defaults shown.
 */
namespace ZALVAREN.Documentation.Contracts.DataObjects;

public class LinearisationCurveDto
{
	/// <summary>
	/// NaN marks an adjustment as unset, since zero is a valid value.
	/// </summary>
	public double MinAdjustment { get; set; } = double.NaN;
	public double MaxAdjustment { get; set; } = double.NaN;

	public string? XAxisText { get; set; } = null;
	public double[]? XAxisValues { get; set; }
	public string? YAxisText { get; set; } = null;
	public double[]? YAxisValues { get; set; }

	public bool ShowPoints { get; set; }
	public float PointsSize { get; set; } = 3;

	public float FontSize { get; set; } = 24;

	public double TicksSpacing { get; set; } = 10.0;

	public int PictureWidth { get; set; } = 1024;
	public int PictureHeight { get; set; } = 768;
}
