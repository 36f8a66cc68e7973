namespace BluetoothAdapter
{
	/// <summary>
	/// The adapter state the Bluetooth debug snapshot reads: its connections and scan state.
	/// </summary>
	internal interface ICommAdapterForDebugInfo : Communication.Interfaces.ICommAdapterForDataProvision
	{
	}
}
