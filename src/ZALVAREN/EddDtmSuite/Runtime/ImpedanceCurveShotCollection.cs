/*
 * A serializable list of ImpedanceCurveShot items that adds no members of its own.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	[Serializable]
	public class ImpedanceCurveShotCollection : List<ImpedanceCurveShot>
	{
	}
}
