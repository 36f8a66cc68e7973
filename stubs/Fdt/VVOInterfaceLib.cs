// Stand-in for VVOInterfaceLib (the VVO COM interface library): IVVOParent, the private interface through
// which ZALVAREN DTMs and add-ins call each other's named VVO functions.
namespace VVOInterfaceLib
{
    public interface _IVVOParent
    {
        object VVOFunction(string functionName, ref object[] parameters);
    }

    public interface IVVOParent : _IVVOParent
    {
    }
}
