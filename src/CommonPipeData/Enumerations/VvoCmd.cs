namespace CommonPipeData.Enumerations
{
	/// <summary>
	/// VVO command of a transaction, as the frame passes it in its commandNumber attribute
	/// (75 reads a parameter, 74 writes one); onlinePassthroughAcyclic hands the data unchanged to
	/// the addressed unit of the device.
	/// </summary>
	public enum VvoCmd
	{
		onlinePassthroughAcyclic = 76,
	}
}
