/*
 * Manages native vectors for 40-byte MonitoredItemSpecifier, 48-byte PackageAttachment, 56-byte
 * Parameter and single-byte elements, and converts OPC UA data type and package type enums in both
 * directions. Each vector header is three 32-bit words: the first element at offset 0, one past
 * the last constructed element at offset 4, and the end of storage at offset 8. Appending compares
 * the last word with the end word. When room remains it copy-constructs in place through exi or
 * exm, and otherwise hands off to cfm or che, while cfr and chl size growth and cft and chn
 * allocate raw storage by byte size. A three-word build buffer records a start and a moving end
 * while elements are constructed, so the run can be destroyed with cgh or chw or kept with cgg or
 * chv. Addresses are stored and compared as 32-bit ints throughout, so every layout here assumes
 * 4-byte pointers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Zeroes the first, last and end words so the vector starts empty with no storage, and returns
    /// the same pointer so the call can be chained.
    /// </summary>
    internal static unsafe std.rk* cff(std.rk* vector)
    {
        *(int*)vector = 0;
        *(int*)((nint)vector + 4) = 0;
        *(int*)((nint)vector + 8) = 0;
        return vector;
    }

    /// <summary>
    /// Appends a copy of value and returns the address of the new element. Example: first 1000,
    /// last 1080 and end 1160 mean two 40-byte elements and two free slots, so the copy lands at
    /// 1080 and last becomes 1120.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* cfg(std.rk* vector, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* value)
    {
        Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier** lastSlot;
        int last;
        uint lastAddress;
        // The last word is reached through a pointer so that the same slot can be read as an
        // address and then advanced in place.
        std.rk* lastField = (std.rk*)((nint)vector + 4);
        lastAddress = (uint)(*(int*)lastField);
        // Equal last and end words mean storage is full, and that includes a fresh vector whose
        // words are both zero.
        if ((int)lastAddress != *(int*)((nint)vector + 8))
        {
            lastSlot = (Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier**)lastField;
            // exi builds the element at the old last address before last moves, so the last word
            // only ever covers constructed elements.
            exi(*lastSlot, value);
            last = *(int*)lastSlot;
            *(int*)lastSlot = last + 40;
            return (Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier*)last;
        }

        // With no free slot, the append goes to cfm together with the current last address, which
        // is where the new element belongs.
        return cfm(vector, lastAddress, value);
    }

    /// <summary>
    /// Sets the same empty state as cff. The tag argument only selects this overload and is never
    /// read.
    /// </summary>
    internal static unsafe std.rl* cfh(std.rl* vector, std._Zero_then_variadic_args_t tag)
    {
        *(int*)vector = 0;
        *(int*)((nint)vector + 4) = 0;
        *(int*)((nint)vector + 8) = 0;
        return vector;
    }

    /// <summary>
    /// Sets the same empty state as cff, for a vector of another element type.
    /// </summary>
    internal static unsafe std.rm* cfi(std.rm* vector)
    {
        *(int*)vector = 0;
        *(int*)((nint)vector + 4) = 0;
        *(int*)((nint)vector + 8) = 0;
        return vector;
    }

    /// <summary>
    /// Returns the allocator pointer unchanged, because there is nothing to copy or set up.
    /// </summary>
    internal static unsafe std.rn* cfj(std.rn* allocator)
    {
        return allocator;
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* cfk(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Appends without comparing last against end, so the caller must already know that a free slot
    /// exists at the last address. Returns the address where exi built the copy.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* cfl(std.rk* vector, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* value)
    {
        exi(*(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier**)((nint)vector + 4), value);
        int last = *(int*)((nint)vector + 4);
        *(int*)((nint)vector + 4) = last + 40;
        return (Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier*)last;
    }

    /// <summary>
    /// Returns the vector's own address reinterpreted as the allocator pointer, so the allocator
    /// sits at offset 0 and nothing is read.
    /// </summary>
    internal static unsafe std.rn* cfn(std.rk* vector)
    {
        return (std.rn*)vector;
    }

    internal static unsafe void cfo(std.rk* vector, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* first, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* last)
    {
    }

    /// <summary>
    /// Chooses a growth capacity in elements: 1.5 times the current capacity, or _Newsize when that
    /// is larger, capped at 107374182. The current capacity is end minus first divided by 40, which
    /// counts slots rather than elements.
    /// </summary>
    internal static unsafe uint cfr(std.rk* vector, uint _Newsize)
    {
        uint capacity = (uint)((*(int*)((nint)vector + 8) - *(int*)vector) / 40);
        uint grown;
        uint half = capacity >> 1;
        // This is capacity + half > limit written so that it cannot overflow. Near the cap, the
        // cap is returned even when _Newsize is smaller.
        if (capacity > 107374182u - half)
        {
            return 107374182u;
        }

        // Example: capacity 10 gives half 5 and grown 15, so a request for 12 returns 15 and a
        // request for 20 returns 20. Capacity 0 gives grown 0, so the first growth returns exactly
        // _Newsize.
        grown = half + capacity;
        uint result;
        if (grown >= _Newsize)
        {
            result = grown;
        }
        else
        {
            result = _Newsize;
        }

        return result;
    }

    /// <summary>
    /// Largest element count this vector accepts. 107374182 times 40 is 4294967280, which still
    /// fits in a uint, so byte sizes derived from it cannot wrap.
    /// </summary>
    internal static unsafe uint cfs(std.rk* vector)
    {
        return 107374182u;
    }

    /// <summary>
    /// Allocates raw storage for _Count 40-byte elements without constructing any. The count check
    /// runs first so that the multiplication below stays within uint range.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* cft(std.rn* allocator, uint _Count)
    {
        if (_Count > 107374182u)
        {
            bnm();
        }

        uint size = _Count * 40u;
        void* memory;
        // Example: 100 elements need 4000 bytes and go to @new, while 103 elements need 4120 bytes
        // and go to bsj, which takes every request of 4096 bytes or more.
        if (size >= 4096u)
        {
            memory = bsj(size);
        }
        else if (size != 0u)
        {
            memory = @new(size);
        }
        else
        {
            // A zero count allocates nothing and returns null, so callers must accept null as the
            // storage of an empty vector.
            memory = null;
        }

        return (Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier*)memory;
    }

    /// <summary>
    /// Reinterprets the vector address as its allocator, like cfn, for another vector type.
    /// </summary>
    internal static unsafe std.rn* cfv(std.rl* vector)
    {
        return (std.rn*)vector;
    }

    /// <summary>
    /// Same reinterpretation as cfn. No field is read.
    /// </summary>
    internal static unsafe std.rn* fex(std.rk* vector)
    {
        return (std.rn*)vector;
    }

    /// <summary>
    /// Capacity in elements, computed as the end word minus the first word divided by 40. The count
    /// of constructed elements would use the last word at offset 4 instead.
    /// </summary>
    internal static unsafe uint cfw(std.rk* vector)
    {
        return (uint)((*(int*)((nint)vector + 8) - *(int*)vector) / 40);
    }

    /// <summary>
    /// Reports the same element limit as cfs, from the allocator side.
    /// </summary>
    internal static unsafe uint cfx(std.rn* allocator)
    {
        return 107374182u;
    }

    internal static unsafe std.rn* fey(std.rl* vector)
    {
        return (std.rn*)vector;
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* cfy(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Copy-constructs value at _Ptr through exi. The allocator argument is not used.
    /// </summary>
    internal static unsafe void cfz(std.rn* allocator, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* value)
    {
        exi(_Ptr, value);
    }

    /// <summary>
    /// Returns the element address that the iterator slot holds.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* cgb(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier** _It)
    {
        return *_It;
    }

    /// <summary>
    /// Same as cgb: a plain read of the address held in the iterator slot.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* cgd(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier** _It)
    {
        return *_It;
    }

    /// <summary>
    /// Destroys each element in the half-open range from _First to _Last with exj, stepping 40
    /// bytes, and frees no storage. _Last must lie a whole number of 40-byte steps past _First for
    /// the inequality test to end the loop.
    /// </summary>
    internal static unsafe void cge(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _First, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _Last, std.rn* _Al)
    {
        // The range is checked first because the do-while body would otherwise destroy one element
        // before testing.
        if (_First != _Last)
        {
            do
            {
                exj(_First);
                _First = (Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier*)((nint)_First + 40);
            }
            while (_First != _Last);
        }
    }

    /// <summary>
    /// Converts an element count to bytes with the same limit check as cft. The largest count
    /// allowed, 107374182, gives 4294967280 bytes.
    /// </summary>
    internal static uint cgf(uint _Count)
    {
        if (_Count > 107374182u)
        {
            bnm();
        }

        return _Count * 40u;
    }

    /// <summary>
    /// Commits the build buffer: copies the moving end word into the start word and returns that
    /// address. The range is then empty, so a later cgh destroys nothing.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* cgg(std.rp* buffer)
    {
        int last = *(int*)((nint)buffer + 4);
        *(int*)buffer = last;
        return (Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier*)last;
    }

    /// <summary>
    /// Destroys every element built between the buffer's start word and its moving end word, which
    /// undoes a partly filled run. After cgg both words are equal and the loop is skipped.
    /// </summary>
    internal static unsafe void cgh(std.rp* buffer)
    {
        Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* current;
        Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* last = *(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier**)((nint)buffer + 4);
        current = *(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier**)buffer;
        if (current != last)
        {
            do
            {
                exj(current);
                current = (Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier*)((nint)current + 40);
            }
            while (current != last);
        }
    }

    /// <summary>
    /// Starts a build buffer at _Dest, with the start and moving end both pointing there and the
    /// allocator in the third word. Elements are added with cgk or cgm, and the run is then kept
    /// with cgg or destroyed with cgh.
    /// </summary>
    internal static unsafe std.rp* cgi(std.rp* buffer, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _Dest, std.rn* _Al_)
    {
        *(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier**)buffer = _Dest;
        *(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier**)((nint)buffer + 4) = _Dest;
        *(std.rn**)((nint)buffer + 8) = _Al_;
        return buffer;
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier** cgj(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Builds a copy of value at the buffer's moving end and only then advances the end by 40, so
    /// the end word covers only fully constructed elements.
    /// </summary>
    internal static unsafe void cgk(std.rp* buffer, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* value)
    {
        exi(*(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier**)((nint)buffer + 4), value);
        *(int*)((nint)buffer + 4) = *(int*)((nint)buffer + 4) + 40;
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* cgl(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Appends into the build buffer exactly as cgk does.
    /// </summary>
    internal static unsafe void cgm(std.rp* buffer, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* value)
    {
        exi(*(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier**)((nint)buffer + 4), value);
        *(int*)((nint)buffer + 4) = *(int*)((nint)buffer + 4) + 40;
    }

    /// <summary>
    /// Destroys one element through exj and leaves its storage in place.
    /// </summary>
    internal static unsafe void cgn(std.rn* allocator, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _Ptr)
    {
        exj(_Ptr);
    }

    /// <summary>
    /// Runs exj on the item, then frees its 40 bytes with delete only when bit 0 of flags is set;
    /// other bits are ignored. The pointer is returned in both cases, so it must not be
    /// dereferenced once it has been freed.
    /// </summary>
    internal static unsafe void* cgo(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* item, uint flags)
    {
        exj(item);
        if ((flags & 1u) != 0u)
        {
            delete(item, 40u);
        }

        return item;
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* cgp(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copy-constructs value at _Ptr through exi, like cfz. The allocator is not read.
    /// </summary>
    internal static unsafe void cgq(std.rn* allocator, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* value)
    {
        exi(_Ptr, value);
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* cgr(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Another copy-construct at _Ptr through exi, with the allocator unused.
    /// </summary>
    internal static unsafe void cgs(std.rn* allocator, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* value)
    {
        exi(_Ptr, value);
    }

    internal static unsafe void* @new(uint size, void* _Where, ad.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Maps each external OPC UA variable type to the managed OPCUADataType of the same name, one
    /// case per value. cgu is its exact inverse, so a new type must be added to both switches for a
    /// value to round-trip.
    /// </summary>
    internal static Fenvaza.DeviceModelServices.Managed.OPCUADataType cgt(Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type eddVariableType)
    {
        Fenvaza.DeviceModelServices.Managed.OPCUADataType result;
        switch (eddVariableType)
        {
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.UndefinedVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.Undefined;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.BooleanVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.Boolean;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.SByteVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.SByte;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.ByteVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.Byte;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.Int16VariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.Int16;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.UInt16VariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.UInt16;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.Int32VariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.Int32;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.UInt32VariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.UInt32;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.Int64VariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.Int64;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.UInt64VariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.UInt64;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.FloatVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.Float;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.DoubleVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.Double;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.StringVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.String;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.DateTimeVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.DateTime;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.GuidVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.Guid;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.ByteStringVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.ByteString;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.XmlElementVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.XmlElement;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.NodeIdVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.NodeId;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.ExpandedNodeIdVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.ExpandedNodeId;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.StatusCodeVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.StatusCode;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.QualifiedNameVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.QualifiedName;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.LocalizedTextVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.LocalizedText;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.ExtensionObjectVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.ExtensionObject;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.DataValueVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.DataValue;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.VariantVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.Variant;
                break;
            case Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.DiagnosticInfoVariableType:
                result = Fenvaza.DeviceModelServices.Managed.OPCUADataType.DiagnosticInfo;
                break;
            // An unlisted value, such as an integer cast into the enum, fails here rather than
            // falling back to Undefined.
            default:
                throw new System.ArgumentException("Invalid OPCUADataType");
        }
        return result;
    }

    /// <summary>
    /// Maps each managed OPCUADataType back to the external variable type with the matching name.
    /// It undoes cgt case for case.
    /// </summary>
    internal static Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type cgu(Fenvaza.DeviceModelServices.Managed.OPCUADataType eddVariableType)
    {
        Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type result;
        switch (eddVariableType)
        {
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.Undefined:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.UndefinedVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.Boolean:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.BooleanVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.SByte:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.SByteVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.Byte:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.ByteVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.Int16:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.Int16VariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.UInt16:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.UInt16VariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.Int32:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.Int32VariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.UInt32:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.UInt32VariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.Int64:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.Int64VariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.UInt64:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.UInt64VariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.Float:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.FloatVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.Double:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.DoubleVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.String:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.StringVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.DateTime:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.DateTimeVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.Guid:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.GuidVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.ByteString:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.ByteStringVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.XmlElement:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.XmlElementVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.NodeId:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.NodeIdVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.ExpandedNodeId:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.ExpandedNodeIdVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.StatusCode:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.StatusCodeVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.QualifiedName:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.QualifiedNameVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.LocalizedText:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.LocalizedTextVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.ExtensionObject:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.ExtensionObjectVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.DataValue:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.DataValueVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.Variant:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.VariantVariableType;
                break;
            case Fenvaza.DeviceModelServices.Managed.OPCUADataType.DiagnosticInfo:
                result = Fenvaza.DeviceModelServices.Datatypes.External.OPCUADataType.Type.DiagnosticInfoVariableType;
                break;
            // The message is the same as in cgt, so the text alone does not show which direction
            // of conversion failed.
            default:
                throw new System.ArgumentException("Invalid OPCUADataType");
        }
        return result;
    }

    /// <summary>
    /// Appends a copy of _Val through cha and discards the element address that cha returns.
    /// </summary>
    internal static unsafe void cgv(std.lx* vector, Fenvaza.DeviceModelServices.PackageAttachment* _Val)
    {
        cha(vector, _Val);
    }

    /// <summary>
    /// Reinterprets the vector address as the allocator pointer, at offset 0.
    /// </summary>
    internal static unsafe std.mf* cgw(std.lx* vector)
    {
        return (std.mf*)vector;
    }

    /// <summary>
    /// Same reinterpretation for the second vector type that shares this allocator type.
    /// </summary>
    internal static unsafe std.mf* cgx(std.mk* vector)
    {
        return (std.mf*)vector;
    }

    internal static unsafe Fenvaza.DeviceModelServices.PackageAttachment* cgz(Fenvaza.DeviceModelServices.PackageAttachment* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// PackageAttachment counterpart of cfg, with 48-byte elements built by exm. Example: first
    /// 2000, last 2096 and end 2192 mean two elements and two free slots, so the copy goes to 2096
    /// and last becomes 2144.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.PackageAttachment* cha(std.lx* vector, Fenvaza.DeviceModelServices.PackageAttachment* value)
    {
        Fenvaza.DeviceModelServices.PackageAttachment** lastSlot;
        int last;
        uint lastAddress;
        std.lx* lastField = (std.lx*)((nint)vector + 4);
        lastAddress = (uint)(*(int*)lastField);
        // Equal words mean there is no free slot, and that includes an empty vector whose words
        // are both zero.
        if ((int)lastAddress != *(int*)((nint)vector + 8))
        {
            lastSlot = (Fenvaza.DeviceModelServices.PackageAttachment**)lastField;
            // The copy is built before last advances, so the last word never covers an unbuilt
            // slot.
            exm(*lastSlot, value);
            last = *(int*)lastSlot;
            *(int*)lastSlot = last + 48;
            return (Fenvaza.DeviceModelServices.PackageAttachment*)last;
        }

        // A full vector goes to che, which receives the last address as the insertion point.
        return che(vector, lastAddress, value);
    }

    /// <summary>
    /// Destroys each 48-byte element from _First up to, but not including, _Last with exl, and
    /// frees no storage. _Last must be a whole number of 48-byte steps past _First.
    /// </summary>
    internal static unsafe void chb(Fenvaza.DeviceModelServices.PackageAttachment* _First, Fenvaza.DeviceModelServices.PackageAttachment* _Last, std.mf* _Al)
    {
        if (_First != _Last)
        {
            do
            {
                exl(_First);
                _First = (Fenvaza.DeviceModelServices.PackageAttachment*)((nint)_First + 48);
            }
            while (_First != _Last);
        }
    }

    internal static unsafe Fenvaza.DeviceModelServices.PackageAttachment* chc(Fenvaza.DeviceModelServices.PackageAttachment* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Appends at the last address without checking it against end, so the caller must have
    /// confirmed a free slot. Returns the address of the new element.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.PackageAttachment* chd(std.lx* vector, Fenvaza.DeviceModelServices.PackageAttachment* value)
    {
        exm(*(Fenvaza.DeviceModelServices.PackageAttachment**)((nint)vector + 4), value);
        int last = *(int*)((nint)vector + 4);
        *(int*)((nint)vector + 4) = last + 48;
        return (Fenvaza.DeviceModelServices.PackageAttachment*)last;
    }

    internal static unsafe Fenvaza.DeviceModelServices.PackageAttachment* chf(Fenvaza.DeviceModelServices.PackageAttachment* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Destroys one attachment through exl without freeing its storage.
    /// </summary>
    internal static unsafe void chg(std.mf* allocator, Fenvaza.DeviceModelServices.PackageAttachment* _Ptr)
    {
        exl(_Ptr);
    }

    /// <summary>
    /// Runs exl, then frees the 48 bytes with delete only when bit 0 of flags is set. The same
    /// pointer is returned in either case.
    /// </summary>
    internal static unsafe void* chh(Fenvaza.DeviceModelServices.PackageAttachment* attachment, uint flags)
    {
        exl(attachment);
        if ((flags & 1u) != 0u)
        {
            delete(attachment, 48u);
        }

        return attachment;
    }

    internal static unsafe void chi(std.lx* vector, Fenvaza.DeviceModelServices.PackageAttachment* first, Fenvaza.DeviceModelServices.PackageAttachment* last)
    {
    }

    /// <summary>
    /// Growth rule of cfr for 48-byte elements, capped at 89478485. Example: capacity 4 gives half
    /// 2 and grown 6, so a request for 5 returns 6 and a request for 9 returns 9.
    /// </summary>
    internal static unsafe uint chl(std.lx* vector, uint _Newsize)
    {
        uint capacity = (uint)((*(int*)((nint)vector + 8) - *(int*)vector) / 48);
        uint grown;
        uint half = capacity >> 1;
        // This is capacity + half > limit in a form that cannot overflow.
        if (capacity > 89478485u - half)
        {
            return 89478485u;
        }

        grown = half + capacity;
        uint result;
        if (grown >= _Newsize)
        {
            result = grown;
        }
        else
        {
            result = _Newsize;
        }

        return result;
    }

    /// <summary>
    /// 89478485 times 48 is 4294967280, which is still inside uint range.
    /// </summary>
    internal static unsafe uint chm(std.lx* vector)
    {
        return 89478485u;
    }

    internal static unsafe Fenvaza.DeviceModelServices.PackageAttachment* chn(std.mf* allocator, uint _Count)
    {
        if (_Count > 89478485u)
        {
            bnm();
        }

        uint size = _Count * 48u;
        void* memory;
        if (size >= 4096u)
        {
            memory = bsj(size);
        }
        else if (size != 0u)
        {
            memory = @new(size);
        }
        else
        {
            memory = null;
        }

        return (Fenvaza.DeviceModelServices.PackageAttachment*)memory;
    }

    internal static unsafe std.mf* fez(std.lx* vector)
    {
        return (std.mf*)vector;
    }

    /// <summary>
    /// Capacity in elements from the end word, not the count of constructed attachments.
    /// </summary>
    internal static unsafe uint cho(std.lx* vector)
    {
        return (uint)((*(int*)((nint)vector + 8) - *(int*)vector) / 48);
    }

    /// <summary>
    /// Reports the same element limit as chm, from the allocator side.
    /// </summary>
    internal static unsafe uint chp(std.mf* allocator)
    {
        return 89478485u;
    }

    internal static unsafe std.mf* ffa(std.mk* vector)
    {
        return (std.mf*)vector;
    }

    /// <summary>
    /// Copy-constructs value at _Obj through exm.
    /// </summary>
    internal static unsafe void chq(Fenvaza.DeviceModelServices.PackageAttachment* _Obj, Fenvaza.DeviceModelServices.PackageAttachment* value)
    {
        exm(_Obj, value);
    }

    internal static unsafe void chr(std.mf* allocator, Fenvaza.DeviceModelServices.PackageAttachment* _Ptr, Fenvaza.DeviceModelServices.PackageAttachment* value)
    {
        exm(_Ptr, value);
    }

    internal static unsafe Fenvaza.DeviceModelServices.PackageAttachment* cht(Fenvaza.DeviceModelServices.PackageAttachment** _It)
    {
        return *_It;
    }

    /// <summary>
    /// Byte size for a count of attachments, checked against the same limit as chn before
    /// multiplying.
    /// </summary>
    internal static uint chu(uint _Count)
    {
        if (_Count > 89478485u)
        {
            bnm();
        }

        return _Count * 48u;
    }

    /// <summary>
    /// Commits the attachment build buffer by setting its start word to the moving end word, which
    /// empties the range that chw would destroy.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.PackageAttachment* chv(std.rq* buffer)
    {
        int last = *(int*)((nint)buffer + 4);
        *(int*)buffer = last;
        return (Fenvaza.DeviceModelServices.PackageAttachment*)last;
    }

    /// <summary>
    /// Destroys the attachments built so far between the buffer's start and moving end. It is a
    /// no-op once chv has committed the run.
    /// </summary>
    internal static unsafe void chw(std.rq* buffer)
    {
        Fenvaza.DeviceModelServices.PackageAttachment* current;
        Fenvaza.DeviceModelServices.PackageAttachment* last = *(Fenvaza.DeviceModelServices.PackageAttachment**)((nint)buffer + 4);
        current = *(Fenvaza.DeviceModelServices.PackageAttachment**)buffer;
        if (current != last)
        {
            do
            {
                exl(current);
                current = (Fenvaza.DeviceModelServices.PackageAttachment*)((nint)current + 48);
            }
            while (current != last);
        }
    }

    /// <summary>
    /// Starts an attachment build buffer at _Dest with an empty range and stores the allocator in
    /// the third word. It pairs with chz to fill the buffer, then chv to keep or chw to destroy.
    /// </summary>
    internal static unsafe std.rq* chx(std.rq* buffer, Fenvaza.DeviceModelServices.PackageAttachment* _Dest, std.mf* _Al_)
    {
        *(Fenvaza.DeviceModelServices.PackageAttachment**)buffer = _Dest;
        *(Fenvaza.DeviceModelServices.PackageAttachment**)((nint)buffer + 4) = _Dest;
        *(std.mf**)((nint)buffer + 8) = _Al_;
        return buffer;
    }

    internal static unsafe Fenvaza.DeviceModelServices.PackageAttachment* chy(Fenvaza.DeviceModelServices.PackageAttachment* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Constructs the copy at the moving end first and advances the end by 48 only afterwards.
    /// </summary>
    internal static unsafe void chz(std.rq* buffer, Fenvaza.DeviceModelServices.PackageAttachment* value)
    {
        exm(*(Fenvaza.DeviceModelServices.PackageAttachment**)((nint)buffer + 4), value);
        *(int*)((nint)buffer + 4) = *(int*)((nint)buffer + 4) + 48;
    }

    internal static unsafe void* @new(uint size, void* _Where, ao.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Reads the external package type as a raw int and maps 0, 1 and 2 to DevicePackage,
    /// CommunicationPackage and LegacyPackage. Because this switch matches numbers while cib
    /// matches names, the round trip holds only while the external enum keeps those numeric values.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Managed.PackageType cia(Fenvaza.DeviceModelServices.Datatypes.External.PackageType.Type* unmanagedPackageType)
    {
        Fenvaza.DeviceModelServices.Managed.PackageType result;
        int rawValue = *(int*)unmanagedPackageType;
        switch (rawValue)
        {
            case 0:
                result = Fenvaza.DeviceModelServices.Managed.PackageType.DevicePackage;
                break;
            case 1:
                result = Fenvaza.DeviceModelServices.Managed.PackageType.CommunicationPackage;
                break;
            case 2:
                result = Fenvaza.DeviceModelServices.Managed.PackageType.LegacyPackage;
                break;
            default:
                // Any other number throws, with PackageType as the parameter name.
                throw new System.ArgumentOutOfRangeException("PackageType");
        }

        return result;
    }

    /// <summary>
    /// Inverse of cia, matching managed package types to external ones by name. An undefined
    /// managed value throws ArgumentOutOfRangeException.
    /// </summary>
    internal static Fenvaza.DeviceModelServices.Datatypes.External.PackageType.Type cib(Fenvaza.DeviceModelServices.Managed.PackageType managedPackageType)
    {
        Fenvaza.DeviceModelServices.Datatypes.External.PackageType.Type result;
        switch (managedPackageType)
        {
            case Fenvaza.DeviceModelServices.Managed.PackageType.DevicePackage:
                result = Fenvaza.DeviceModelServices.Datatypes.External.PackageType.Type.DevicePackage;
                break;
            case Fenvaza.DeviceModelServices.Managed.PackageType.CommunicationPackage:
                result = Fenvaza.DeviceModelServices.Datatypes.External.PackageType.Type.CommunicationPackage;
                break;
            case Fenvaza.DeviceModelServices.Managed.PackageType.LegacyPackage:
                result = Fenvaza.DeviceModelServices.Datatypes.External.PackageType.Type.LegacyPackage;
                break;
            default:
                throw new System.ArgumentOutOfRangeException("PackageType");
        }

        return result;
    }

    internal static unsafe void* @new(uint size, void* _Where, o.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Builds a managed Parameter from six values, each read from the external parameter by one
    /// function and converted by another: exs then ffi, ext then cpe, exu then cwq, exv then cid,
    /// exw then bxl, and exx then bwx. Each pairing and the argument order must match the
    /// constructor.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Managed.Parameter cic(Fenvaza.DeviceModelServices.Datatypes.External.Parameter* parameter)
    {
        Fenvaza.DeviceModelServices.Managed.Parameter result = new Fenvaza.DeviceModelServices.Managed.Parameter(ffi(exs(parameter)), cpe(ext(parameter)), cwq(exu(parameter)), cid(exv(parameter)), bxl(exw(parameter)), bwx(exx(parameter)));
        return result;
    }

    /// <summary>
    /// Converts the external Parameter vector into a new managed list, in order. The element count,
    /// last minus first divided by 56, presizes the list. An empty vector, whose first equals last,
    /// yields an empty list.
    /// </summary>
    internal static unsafe System.Collections.Generic.IEnumerable<Fenvaza.DeviceModelServices.Managed.Parameter> cif(std.rr* parameter)
    {
        Fenvaza.DeviceModelServices.Datatypes.External.Parameter* current;
        System.Collections.Generic.List<Fenvaza.DeviceModelServices.Managed.Parameter> converted = new System.Collections.Generic.List<Fenvaza.DeviceModelServices.Managed.Parameter>((*(int*)((nint)parameter + 4) - *(int*)parameter) / 56);
        current = *(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)parameter;
        // The last word at offset 4 bounds the walk, so only constructed entries are converted and
        // spare capacity is skipped.
        while (current != *(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)((nint)parameter + 4))
        {
            converted.Add(cic(current));
            // Steps by 56 bytes, the size of one external Parameter.
            current = (Fenvaza.DeviceModelServices.Datatypes.External.Parameter*)((nint)current + 56);
        }

        return converted;
    }

    /// <summary>
    /// Two iterators differ when the element addresses they hold differ. The result is marshalled
    /// as a one-byte bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cii(std.rs* iterator, std.rs* _Right)
    {
        return *(int*)iterator != *(int*)_Right;
    }

    /// <summary>
    /// Prefix advance: moves the held address forward by one 56-byte Parameter and returns the same
    /// iterator.
    /// </summary>
    internal static unsafe std.rs* cij(std.rs* iterator)
    {
        *(int*)iterator = *(int*)iterator + 56;
        return iterator;
    }

    /// <summary>
    /// Returns the Parameter address held by the iterator.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Parameter* cik(std.rs* iterator)
    {
        return *(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)iterator;
    }

    /// <summary>
    /// Element count from the last word at offset 4, unlike the capacity helpers, which read the
    /// end word at offset 8.
    /// </summary>
    internal static unsafe uint cil(std.rr* vector)
    {
        return (uint)((*(int*)((nint)vector + 4) - *(int*)vector) / 56);
    }

    /// <summary>
    /// End iterator: copies the last word into result and returns it.
    /// </summary>
    internal static unsafe std.rs* cim(std.rr* vector, std.rs* result)
    {
        *(int*)result = *(int*)((nint)vector + 4);
        return result;
    }

    /// <summary>
    /// Begin iterator: copies the first word into result. With cij, cii and cik this gives a
    /// begin-to-end walk.
    /// </summary>
    internal static unsafe std.rs* cin(std.rr* vector, std.rs* result)
    {
        *(int*)result = *(int*)vector;
        return result;
    }

    /// <summary>
    /// Appends a copy of _Val through cjl.
    /// </summary>
    internal static unsafe void cio(std.rr* vector, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _Val)
    {
        cjl(vector, _Val);
    }

    /// <summary>
    /// Sets the Parameter vector to the empty state: first, last and end all zero.
    /// </summary>
    internal static unsafe std.rr* cip(std.rr* vector)
    {
        *(int*)vector = 0;
        *(int*)((nint)vector + 4) = 0;
        *(int*)((nint)vector + 8) = 0;
        return vector;
    }

    /// <summary>
    /// Returns the address of byte _Pos counted from first. No check against the size from cir is
    /// made here, so _Pos must be below that size.
    /// </summary>
    internal static unsafe byte* ciq(std.ga* vector, uint _Pos)
    {
        return *(byte**)vector + (int)_Pos;
    }

    /// <summary>
    /// Byte count, computed as last minus first, since each element is one byte.
    /// </summary>
    internal static unsafe uint cir(std.ga* vector)
    {
        return (uint)(*(int*)((nint)vector + 4) - *(int*)vector);
    }

    /// <summary>
    /// Ensures storage for at least _Newcapacity bytes. A request at or below the current capacity
    /// (end minus first) does nothing, so this never shrinks. Example: at capacity 16, a request
    /// for 16 leaves the vector alone and a request for 32 calls cjd.
    /// </summary>
    internal static unsafe void cis(std.ga* vector, uint _Newcapacity)
    {
        if (_Newcapacity > (uint)(*(int*)((nint)vector + 8) - *(int*)vector))
        {
            // Requests above int.MaxValue go to ciz before cjd can be reached.
            if (_Newcapacity > 2147483647u)
            {
                ciz();
            }

            cjd(vector, _Newcapacity);
        }
    }

    /// <summary>
    /// Appends the byte at _Val through cjn.
    /// </summary>
    internal static unsafe void cit(std.ga* vector, byte* _Val)
    {
        cjn(vector, _Val);
    }

    /// <summary>
    /// Forwards the vector unchanged to cja.
    /// </summary>
    internal static unsafe void ciu(std.ga* vector)
    {
        cja(vector);
    }
}
