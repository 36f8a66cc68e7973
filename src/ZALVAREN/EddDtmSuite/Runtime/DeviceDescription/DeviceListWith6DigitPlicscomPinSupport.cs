namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// The devices of a type that support a 6 digit plics.com pin, written as the child element
    /// DeviceListWith6DigitPin of DeviceTypeInfo. Whether the type itself uses such a pin is the
    /// attribute Uses6DigitPlicscomPin.
    /// </summary>
    public class DeviceListWith6DigitPlicscomPinSupport
    {
    }
}
