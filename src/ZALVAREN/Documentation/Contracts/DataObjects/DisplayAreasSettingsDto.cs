/*
 * Holds settings for drawing display areas: a value range with unit and optional decimals, four
 * thresholds, five separately coloured ranges, several optional colour strings and a percent scale
 * mode. It has no behaviour of its own, and consumers read the properties directly.
 */
using System.Xml.Serialization;

namespace ZALVAREN.Documentation.Contracts.DataObjects;

public class DisplayAreasSettingsDto
{
	public double RangeMin { get; set; }
	public double RangeMax { get; set; }
	public string? Unit { get; set; }
	/// <summary>
	/// Left null unless set, so a consumer can tell "no decimal count given" apart from an explicit
	/// zero.
	/// </summary>
	public int? Decimals { get; set; } = null;
	public double Threshold1 { get; set; }
	public double Threshold2 { get; set; }
	public double Threshold3 { get; set; }
	public double Threshold4 { get; set; }
	/// <summary>
	/// Each range pairs a UseColor flag with three byte channels, each 0–255. The channels keep
	/// their values even when the flag is false.
	/// </summary>
	public bool Range1UseColor { get; set; }
	public byte Range1Color_R { get; set; }
	public byte Range1Color_G { get; set; }
	public byte Range1Color_B { get; set; }
	public bool Range2UseColor { get; set; }
	public byte Range2Color_R { get; set; }
	public byte Range2Color_G { get; set; }
	public byte Range2Color_B { get; set; }
	public bool Range3UseColor { get; set; }
	public byte Range3Color_R { get; set; }
	public byte Range3Color_G { get; set; }
	public byte Range3Color_B { get; set; }
	public bool Range4UseColor { get; set; }
	public byte Range4Color_R { get; set; }
	public byte Range4Color_G { get; set; }
	public byte Range4Color_B { get; set; }
	public bool Range5UseColor { get; set; }
	public byte Range5Color_R { get; set; }
	public byte Range5Color_G { get; set; }
	public byte Range5Color_B { get; set; }

	/// <summary>
	/// Defaults to 1. Nothing here keeps it within the five colour sets or orders the thresholds.
	/// </summary>
	public int NumberOfRanges { get; set; } = 1;

	public string? AeraBackgroundColor { get; set; } = null;
	public string? RangesOutlineColor { get; set; } = null;
	public string? LabelsColor { get; set; } = null;
	public string? ErrorRangeColor { get; set; } = null;
	public string? ErrorMessageColor { get; set; } = null;

	public enum PercentScaleMode
	{
		none,
		standardRange,
		differentialMeasurementRange
	}
	
	/// <summary>
	/// Starts at none, the enum's zero value.
	/// </summary>
	public PercentScaleMode PercentScale { get; set; }

	public float MinDrawAngle_deg { get; set; } = 5;
}
