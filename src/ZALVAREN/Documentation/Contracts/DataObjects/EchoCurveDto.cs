/*
 * Carries what is needed to draw echo curves: up to two distance readings with text, value, status
 * and percent, the ranges of both axes, and arrays of curves, vertical lines and shaded areas. The
 * nested types are plain records. Only the two Status properties start at a non-default value.
 */
using System.Xml.Serialization;

namespace ZALVAREN.Documentation.Contracts.DataObjects;

public class EchoCurveDto
{
	public string? TimeStamp { get; set; }

	/// <summary>
	/// Non-nullable but has no initializer, so it is null until assigned. The same holds for the
	/// other text properties declared the same way.
	/// </summary>
	public string DistanceText { get; set; }
	public double DistanceValue { get; set; }
	public string? DistanceFormat { get; set; }
	/// <summary>
	/// Set to Hidden explicitly because Ok is the enum's zero value; without this, a new object
	/// would report Ok.
	/// </summary>
	public Status DistanceStatus { get; set; } = Status.Hidden;


	public bool DistancePercentVisible { get; set; }
	public string DistancePercentText { get; set; }
	public double DistancePercentValue { get; set; }

	public string Distance2Text { get; set; }
	public double Distance2Value { get; set; }
	public Status Distance2Status { get; set; } = Status.Hidden;
	public bool DistancePercent2Visible { get; set; }
	public double Distance2PercentValue { get; set; }
		
	public double DistanceAdjust0Percent { get; set; }
	public double DistanceAdjust100Percent { get; set; }

	public string? DistanceUnit { get; set; }
	public double MinDistance { get; set; }
	public double MaxDistance { get; set; }

	public string? ValueUnit { get; set; }
	public double MinValue { get; set; }
	public double MaxValue { get; set; }

	public EchoCurve[]? EchoCurves { get; set; }
	public Line[]? Lines { get; set; }
	public Area[]? Areas { get; set; }

	public class EchoCurve
	{
		public string? CurveText { get; set; }
		/// <summary>
		/// Distances and Values are separate arrays, and nothing here checks that their lengths
		/// match.
		/// </summary>
		public double[]? Distances { get; set; }
		public double[]? Values { get; set; }
		public int[]? MarkedAreaIndex { get; set; }
		public string? CurveColor { get; set; } = null;
		public bool SecondAxie { get; set; } = false;
	}

	public class Line
	{
		public string? LineText { get; set; }
		public double Distance { get; set; }
		public bool DashedLine { get; set; }
		public string? LineColor { get; set; } = null;
	}

	public class Area
	{
		public string? LineText { get; set; }
		public double DistanceStart { get; set; }
		public double DistanceEnd { get; set; }
		public string? BackgroundColor { get; set; } = null;
		public string? FrameColor { get; set; } = null;
	}

	public enum Status
	{
		Ok,
		Invalid,
		OverLengh,
		InvalidOverLengh,
		Hidden,
	}
}
