namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// IDs of instance data variables the pages read by name.
	/// </summary>
	public static class InstanceDataNames
	{
		public const string ApprovalSil = "ApprovalSil";
		public const string CommunicationHardwareSel = "CommunicationHardwareSel";
		public const string DeviceName = "DeviceName";
		public const string MwSimulationActive = "MwSimulationActive";
		public const string PasswordActivated = "PasswordActivated";
		public const string PinEnabled = "PinEnabled";
		public const string PskEnabled = "PskEnabled";
		public const string Serialnumber = "Serialnumber";
		public const string SimulationUnit = "SimulationUnit";
		public const string SimulationValue = "SimulationValue";
		public const string WebServerEnabled = "WebServerEnabled";
		public const string WebServerPassword = "WebServerPassword";
		public const string WebServerUsername = "WebServerUsername";
	}

	/// <summary>
	/// Values of InstanceVariable.Modified: DataModified marks a value changed since it was read
	/// (ResetModified sets 0 again).
	/// </summary>
	public static class VariableReadStatus
	{
		public const int DataModified = 1;
	}
}
