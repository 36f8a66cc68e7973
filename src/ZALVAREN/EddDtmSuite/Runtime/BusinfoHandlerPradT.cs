/*
 * Reuses the HART handler unchanged, taking its slave address template and TargetAddress mapping.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class BusinfoHandlerPradT : BusinfoHandlerHART
	{
		#region Constructor

		public BusinfoHandlerPradT(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfo typeInfo, DtmContext context)
			: base(typeInfo, context)
		{
		}

		#endregion
	}
}
