// Stands in for VvoUsbComm, the native USB driver interface of the CONNECT adapters used by the Comtest program:
// cUsbConnectionClass.VVOFunction(name, ref args). This machine has no USB adapter attached, so OpenUsb answers
// 1 (USB_OPEN_DEVICE_NOT_FOUND) and the adapter list is empty.
namespace VvoUsbComm
{
	public class cUsbConnectionClass
	{
		public object VVOFunction(string function, ref object[] args)
		{
			switch (function)
			{
				case "OpenUsb":
					return (short)1;
				case "GetConnectSnr":
					return 0;
				case "GetConnectList":
					return "<connects></connects>";
				case "CloseUsb":
					return (short)0;
				default:
					throw new System.ArgumentException("unknown function " + function);
			}
		}
	}
}
