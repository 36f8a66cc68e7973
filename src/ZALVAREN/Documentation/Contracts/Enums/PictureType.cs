/*
 * Enumerates six picture kinds, starting at zero with LinearisationCurve.
 */
namespace ZALVAREN.Documentation.Contracts.Enums;

public enum PictureType
{
	LinearisationCurve,
	ProtracLinearisationCurve,
	DisplayAreasSettings,
	EchoCurve,
	Flume,
	Tank,
}
