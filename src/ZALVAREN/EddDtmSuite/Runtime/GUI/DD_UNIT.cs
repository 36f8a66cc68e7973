namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Unit codes (the HART codes of UnitList) the density adjustment converts between.
	/// </summary>
	public enum DD_UNIT
	{
		meter_ID = 45,
		centimeter_ID = 48,
		g_per_cm3_ID = 91,
		kg_per_m3_ID = 92
	}

	/// <summary>
	/// Fixed block numbers of the density application.
	/// </summary>
	public enum DD_CONSTANTS
	{
		/// <summary>FB block of the difference point (point 3) that holds the density scaling and the
		/// pressure adjustment.</summary>
		Index_Variables = 3
	}
}
