/*
 * Holds axis limits and texts, plus two pairs of X and Y arrays: one for a regression curve and
 * one for the linearization points. It also holds status and regression type texts.
 */
namespace ZALVAREN.Documentation.Contracts.DataObjects;

public class ProtracLinearisationCurveDto()
{
	public double XMin { get; set; }
	public double XMax { get; set; }
	public string? XAxisText { get; set; }

	public double YMin { get; set; }
	public double YMax { get; set; }
	public string? YAxisText { get; set; }

	public double[]? RegressionCurveXValues { get; set; }
	public double[]? RegressionCurveYValues { get; set; }

	public double[]? LinearizationPointsXValues { get; set; }
	public double[]? LinearizationPointsYValues { get; set; }
	public string? CorrelationStatusText { get; set; }
	public string? RegressionType { get; set; }
}
