using System.Runtime.InteropServices;

namespace ZALVAREN.Comtest
{
    /// <summary>
    /// A 32-bit value and its bytes in memory order (Byte0 the lowest on this machine).
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct ConvertUnion
    {
        [FieldOffset(0)]
        public uint CompositeU32;
        [FieldOffset(0)]
        public byte Byte0;
        [FieldOffset(1)]
        public byte Byte1;
        [FieldOffset(2)]
        public byte Byte2;
        [FieldOffset(3)]
        public byte Byte3;
    }
}
