/*
 * Holds text labels and axis limits for an echo curve picture. Every string starts null, and the
 * four axis bounds start at zero.
 */
namespace ZALVAREN.Documentation.Contracts.DataObjects;

public class EchoCurveInfoDto
{
	public string? Spg_offset { get; set; }
	public string? EchoShot { get; set; }
	public string? CurveName1 { get; set; }
	public string? CurveName2 { get; set; }
	public string? CurveName3 { get; set; }
	public string? CurveName4 { get; set; }

	public string? SondenLaengeText { get; set; }
	public string? StoersignalAusblendungText { get; set; }
	public string? DistanzString { get; set; }
	public string? DistanzTrennschicht { get; set; }
	public string? DistanzFuellstand { get; set; }
	public string? DistanzProzentString { get; set; }
	public string? Plattform { get; set; }

	/// <summary>
	/// Nothing here keeps XStart below XEnd or YStart below YEnd.
	/// </summary>
	public double XStart { get; set; }
	public double XEnd { get; set; }
	public double YStart { get; set; }
	public double YEnd { get; set; }
}
