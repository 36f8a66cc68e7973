namespace CommunicationComponentInterface.Enumerations
{
	/// <summary>
	/// Connection state reported with connect and transaction results.
	/// </summary>
	public enum VvoConnectionState
	{
		operational,
		down,
		Offline,
	}

	/// <summary>
	/// How a device is to be authenticated; isNone and None both mean no particular method.
	/// </summary>
	public enum AuthenticationMethod
	{
		isNone = 0,
		None = 0,
		fromKeyChain,
		Pin4,
		Pin6,
		Puk,
	}
}
