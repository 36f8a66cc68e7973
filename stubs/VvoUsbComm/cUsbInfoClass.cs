// Stands in for VvoUsbComm.cUsbInfoClass, the native USB driver's list of attached CONNECT adapters
// (VVOFunction("GetConnectList") gives <connects><connect vendorId=".." productId=".." snr=".."/>...</connects>).
// This machine has no USB adapter attached, so the list is empty.
namespace VvoUsbComm
{
	public class cUsbInfoClass
	{
		public object VVOFunction(string function, ref object[] args)
		{
			if (function == "GetConnectList")
				return "<connects></connects>";
			throw new System.ArgumentException("unknown function " + function);
		}
	}
}
