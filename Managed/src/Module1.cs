/*
 * Static helpers that bridge native memory layouts, in which pointers are 32-bit words, and
 * managed device-model types. Most methods read or write raw words at fixed byte offsets. String
 * objects use the word at offset 20 to decide whether their characters sit inline or behind a
 * pointer at offset 0. Vector objects keep begin, end and capacity-end pointers in three
 * consecutive 4-byte words. Iterator helpers step one pointer word by each element type's size,
 * and the ToManaged* converters walk those ranges or read fields through accessor calls to build
 * managed objects. Byte counts of 4096 or more go to an aligned allocation path.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using FenvazaModels1 = Fenvaza.DeviceModelServices.Datatypes.External;
using Managed = Fenvaza.DeviceModelServices.Managed;
using ManagedConfiguration = Fenvaza.DeviceModelServices.Managed.DeviceModelServicesConfiguration;
using NativeConfiguration = Fenvaza.DeviceModelServices.DeviceModelServicesConfiguration;

internal partial class Module1 {

    internal static int MaxIntValue() {
        return int.MaxValue;
    }

    /// <summary>
    /// Placement form: _Size is ignored and _Where comes back unchanged, so the object is built in
    /// storage the caller already holds and nothing is allocated.
    /// </summary>
    internal static unsafe void* @new(uint _Size, void* _Where) {
        return _Where;
    }

    internal static unsafe void DestroyExceptionPtr(std.exception_ptr* @this) {
        __ExceptionPtrDestroy((void*)@this);
    }

    [SpecialName]
    internal static unsafe std.exception_ptr* AssignExceptionPtr(std.exception_ptr* @this, std.exception_ptr* _Rhs) {
        __ExceptionPtrCopy((void*)@this, (void*)_Rhs);
        return @this;
    }

    internal static unsafe void* AllocateBytes(uint _Bytes) {
        return Module1.@new(_Bytes);
    }

    /// <summary>
    /// Empty, like the swap and proxy hooks that follow: no per-container iterator bookkeeping is
    /// kept, so these calls have no effect.
    /// </summary>
    internal static unsafe void OrphanAllContainer(std._Container_base0* @this) {
    }

    internal static unsafe void SwapProxyContainer(std._Container_base0* @this, std._Container_base0* _Right) {
    }

    internal static unsafe void AllocProxyContainer(std._Container_base0* @this, std._Fake_allocator* _Allocator) {
    }

    /// <summary>
    /// Copy construction clears the word at offset 4 first, then copies only the first word from
    /// _Right. The new iterator therefore never inherits the source's second word.
    /// </summary>
    [SpecialName]
    internal static unsafe std._Iterator_base12* ConstructIteratorBaseCopy(std._Iterator_base12* @this, std._Iterator_base12* _Right) {
        *(int*)((byte*)@this + 4) = 0;
        *(int*)@this = *(int*)_Right;
        return @this;
    }

    /// <summary>
    /// Assignment counterpart of the copy constructor: only the first word is copied, and the word
    /// at offset 4 keeps whatever it held before.
    /// </summary>
    internal static unsafe std._Iterator_base12* AdoptIteratorBase(std._Iterator_base12* @this, std._Iterator_base12* _Right) {
        *(int*)@this = *(int*)_Right;
        return @this;
    }

    /// <summary>
    /// Builds nothing. The allocator and container arguments go unread and the same address is
    /// returned, and ReleaseFakeProxy is its empty counterpart.
    /// </summary>
    internal static unsafe std._Fake_proxy_ptr_impl* ConstructFakeProxy(std._Fake_proxy_ptr_impl* @this, std._Fake_allocator* _Allocator, std._Container_base0* _Container) {
        return @this;
    }

    internal static unsafe void ReleaseFakeProxy(std._Fake_proxy_ptr_impl* @this) {
    }

    [SpecialName]
    internal static unsafe std.ex* ConstructExCopy(std.ex* @this, std.ex* _Right) {
        return @this;
    }

    internal static unsafe void DestroyEyVector(std.ey* @this) {
        bpk(@this);
    }

    /// <summary>
    /// Zeroes three consecutive 4-byte words, so any size taken as the difference of the first two
    /// words comes out as 0.
    /// </summary>
    internal static unsafe std.ey* ConstructEyVector(std.ey* @this) {
        *(uint*)@this = 0;
        *(uint*)((byte*)@this + 4) = 0;
        *(uint*)((byte*)@this + 8) = 0;
        return @this;
    }

    internal static unsafe void DestroyGf(std.gf* @this) {
    }

    internal static unsafe void DestroyGg(std.gg* @this) {
    }

    internal static unsafe void DestroyGj(std.gj* @this) {
    }

    internal static unsafe void DestroyGk(std.gk* @this) {
    }

    internal static unsafe std.gn* GetWideStringAllocator(std.en* @this) {
        return (std.gn*)@this;
    }

    internal static unsafe std.gn* GetWideStringAllocatorConst(std.en* @this) {
        return (std.gn*)@this;
    }

    internal static unsafe void DestroyWideStringBuffer(std.gj._Bxty* @this) {
    }

    internal static unsafe char* GetWideStringPointer(std.gj* @this) {
        char* pointer = (char*)@this;
        if (8U <= *(uint*)((byte*)@this + 20))
        {
            pointer = *(char**)@this;
        }

        return pointer;
    }

    internal static unsafe std.gn* CopyWideCharAllocator(std.gn* @this, std.gn* _Al) {
        return @this;
    }

    internal static unsafe std.gp* GetStringAllocator(std.em* @this) {
        return (std.gp*)@this;
    }

    internal static unsafe std.gp* GetStringAllocatorConst(std.em* @this) {
        return (std.gp*)@this;
    }

    internal static unsafe void TidyInitString(std.em* @this) {
        *(int*)((byte*)@this + 16) = 0;
        *(int*)((byte*)@this + 20) = 15;
        *(sbyte*)@this = 0;
    }

    internal static unsafe void DestroyStringBuffer(std.gk._Bxty* @this) {
    }

    /// <summary>
    /// Narrow counterpart of GetWideStringPointer with a threshold of 16: a word of 15 at offset 20
    /// keeps the inline bytes, while 16 or more follows the pointer stored at offset 0.
    /// </summary>
    internal static unsafe sbyte* GetStringPointer(std.gk* @this) {
        sbyte* pointer = (sbyte*)@this;
        if (16U <= *(uint*)((byte*)@this + 20))
        {
            pointer = *(sbyte**)@this;
        }

        return pointer;
    }

    internal static unsafe std.gp* CopyCharAllocator(std.gp* @this, std.gp* _Al) {
        return @this;
    }

    [SpecialName]
    internal static unsafe std.gn* ConstructWideCharAllocatorCopy(std.gn* @this, std.gn* _Right) {
        return @this;
    }

    [SpecialName]
    internal static unsafe std.gp* ConstructCharAllocatorCopy(std.gp* @this, std.gp* _Right) {
        return @this;
    }

    internal static unsafe std.gv* GetEyVectorAllocator(std.ey* @this) {
        return (std.gv*)@this;
    }

    /// <summary>
    /// Returns one of the two pointers, never a copy of the value. On a tie _Left wins. Example: 5
    /// and 5 gives _Left, and 3 and 9 gives _Right.
    /// </summary>
    internal static unsafe uint* MaxOf(uint* _Left, uint* _Right) {
        return     *(uint*)_Left >= *(uint*)_Right     ? _Left : _Right;
    }

    internal static unsafe std.gn* GetGfAllocator(std.gf* @this) {
        return (std.gn*)@this;
    }

    internal static unsafe std.gn* GetGfAllocatorConst(std.gf* @this) {
        return (std.gn*)@this;
    }

    /// <summary>
    /// The same test GetWideStringPointer applies: true once the word at offset 20 reaches 8.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsWideStringLarge(std.gj* @this) {
        return 8U <= *(uint*)((byte*)@this + 20);
    }

    internal static unsafe std.gp* GetGgAllocator(std.gg* @this) {
        return (std.gp*)@this;
    }

    internal static unsafe std.gp* GetGgAllocatorConst(std.gg* @this) {
        return (std.gp*)@this;
    }

    internal static unsafe void SwapStringProxies(std.em* @this, std.em* _Right) {
    }

    internal static unsafe void OrphanStringIterators(std.gk* @this) {
    }

    /// <summary>
    /// The same test GetStringPointer applies: true once the word at offset 20 reaches 16.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsStringLarge(std.gk* @this) {
        return 16U <= *(uint*)((byte*)@this + 20);
    }

    internal static unsafe void AssignChar(sbyte* _Left, sbyte* _Right) {
        *_Left = *_Right;
    }

    internal static unsafe std.gv* GetHcAllocator(std.hc* @this) {
        return (std.gv*)@this;
    }

    /// <summary>
    /// Zeroes three words. The tag argument only selects this overload and is never read.
    /// </summary>
    internal static unsafe std.hc* ConstructHc(std.hc* @this, std._Zero_then_variadic_args_t _Tag) {
        *(uint*)@this = 0;
        *(uint*)((byte*)@this + 4) = 0;
        *(uint*)((byte*)@this + 8) = 0;
        return @this;
    }

    /// <summary>
    /// The comparison is _Right &gt;= _Left, so a tie also returns _Left. Example: 4 and 4 gives
    /// _Left, and 7 and 2 gives _Right.
    /// </summary>
    internal static unsafe uint* MinOf(uint* _Left, uint* _Right) {
        return     *(uint*)_Right >= *(uint*)_Left     ? _Left : _Right;
    }

    internal static unsafe std.gp* ForwardCharAllocator(std.gp* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Walks 8-byte elements from _First up to _Last. For each one, the word at its offset 4 goes
    /// to boh when it is nonzero. The loop pointer starts 4 bytes into the first element and stops
    /// when pointer minus 4 equals _Last, so _Last must lie a whole number of 8-byte steps past
    /// _First. Example: _First 0x100 and _Last 0x110 visit 0x104 and 0x10C, which is two elements.
    /// Equal arguments visit none.
    /// </summary>
    internal static unsafe void DestroyRange(std.gw* _First, std.gw* _Last, std.gv* _Al) {
        if (_First != _Last)
        {
            std.gw* element = (std.gw*)((byte*)_First + 4);
            do
            {
                uint block = *(uint*)element;
                if (block != 0U)
                {
                    boh(block);
                }

                element = (std.gw*)((byte*)element + 8);
            }
            while ((byte*)element - 4 != (byte*)_Last);
        }
    }

    internal static unsafe char* UnfancyWide(char* _Ptr) {
        return _Ptr;
    }

    internal static unsafe void DestroyCharPointer(sbyte** _Obj) {
    }

    internal static unsafe void ConstructCharPointer(sbyte** _Obj, sbyte** _Rhs) {
        *_Obj = *_Rhs;
    }

    internal static unsafe sbyte* UnfancyNarrow(sbyte* _Ptr) {
        return _Ptr;
    }

    internal static unsafe std.gk* MoveStringValue(std.gk* _Val) {
        return _Val;
    }

    internal static unsafe std.gk* ForwardStringValue(std.gk* _Val) {
        return _Val;
    }

    internal static unsafe std.hv* ConstructHv(std.hv* @this) {
        *(uint*)@this = 0;
        *(uint*)((byte*)@this + 4) = 0;
        *(uint*)((byte*)@this + 8) = 0;
        return @this;
    }

    internal static unsafe std.gv* ForwardGvAllocator(std.gv* @this) {
        return @this;
    }

    internal static unsafe uint WideStringMaxSize(std.en* @this) {
        return 2147483646U;
    }

    /// <summary>
    /// Empty, as is ReleaseChars. Memory from AllocateWideChars or AllocateChars is not given back
    /// through these calls.
    /// </summary>
    internal static unsafe void ReleaseWideChars(char* _Ptr, uint _Size) {
    }

    /// <summary>
    /// Counts above 2147483647 first go to bnm. The count is then doubled into bytes and sent
    /// through the same size rule as AllocateStorage. Example: 3000 characters make 6000 bytes,
    /// which take the aligned path, while 0 characters give null.
    /// </summary>
    internal static unsafe char* AllocateWideChars(std.gn* @this, uint _Count) {
        if (_Count > 2147483647U)
        {
            Module1.bnm();
        }

        uint num = _Count * 2U;
        void* voidPtr = num < 4096U ? (num == 0U ? null : Module1.@new(num)) : Module1.AllocateManuallyVectorAligned(num);
        return (char*)voidPtr;
    }

    internal static unsafe uint StringMaxSize(std.em* @this) {
        return 2147483647U;
    }

    internal static unsafe void ReleaseChars(sbyte* _Ptr, uint _Size) {
    }

    internal static unsafe sbyte* AllocateChars(std.gp* @this, uint _Count) {
        void* voidPtr = _Count < 4096U ? (_Count == 0U ? null : Module1.@new(_Count)) : Module1.AllocateManuallyVectorAligned(_Count);
        return (sbyte*)voidPtr;
    }

    internal static unsafe uint WideCharAllocatorMaxSize(std.gn* _Al) {
        return 2147483647U;
    }

    /// <summary>
    /// Unlike the wide-character limit, this is the whole uint range.
    /// </summary>
    internal static unsafe uint CharAllocatorMaxSize(std.gp* _Al) {
        return 4294967295U;
    }

    internal static unsafe std.gn* ForwardWideCharAllocator(std.gn* _Arg) {
        return _Arg;
    }

    internal static unsafe void ConstructWideCharPointer(char** _Obj, char** _Rhs) {
        *_Obj = *_Rhs;
    }

    internal static unsafe std.gp* MoveCharAllocator(std.gp* _Arg) {
        return _Arg;
    }

    internal static unsafe void AssignCharPointer(sbyte** _Obj, sbyte** _Rhs) {
        *_Obj = *_Rhs;
    }

    internal static unsafe std.gw* UnfancyGw(std.gw* _Ptr) {
        return _Ptr;
    }

    internal static unsafe void DestroyGwElement(std.gv* _Al, std.gw* _Ptr) {
        uint block = *(uint*)((byte*)_Ptr + 4);
        if (block != 0U)
        {
            boh(block);
        }
    }

    internal static unsafe char** ForwardWideCharPointer(char** _Val) {
        return _Val;
    }

    internal static unsafe sbyte** ForwardCharPointer(sbyte** _Val) {
        return _Val;
    }

    internal static unsafe sbyte** MoveCharPointer(sbyte** _Arg) {
        return _Arg;
    }

    internal static unsafe void* AllocateStorage(uint _Bytes) {
        if (_Bytes >= 4096U)
        {
            return Module1.AllocateManuallyVectorAligned(_Bytes);
        }

        if (_Bytes != 0U)
        {
            return Module1.@new(_Bytes);
        }

        return null;
    }

    /// <summary>
    /// Applies the same bnm check as AllocateWideChars, then doubles by a one-bit left shift. For
    /// counts up to the limit the result fits in 32 bits: 2147483647 becomes 4294967294.
    /// </summary>
    internal static uint GetWideByteCount(uint _Count) {
        if (_Count > 2147483647U)
        {
            Module1.bnm();
        }

        return _Count << 1;
    }

    internal static uint GetByteCount(uint _Count) {
        return _Count;
    }

    /// <summary>
    /// Releases the block at offset 4 through boh when it is nonzero. Bit 0 of _Flags then decides
    /// whether the 8-byte object itself is deleted. With flag 0 only the inner block is released,
    /// and the address is returned either way.
    /// </summary>
    internal static unsafe void* DeletingDestroyGw(std.gw* @this, uint _Flags) {
        uint block = *(uint*)((byte*)@this + 4);
        if (block != 0U)
        {
            boh(block);
        }

        if ((_Flags & 1U) != 0U)
        {
            delete((void*)@this, 8U);
        }

        return @this;
    }

    /// <summary>
    /// The release step of DeletingDestroyGw without freeing the object. DestroyIk and
    /// DestroyGwElement apply the same check to the word at offset 4.
    /// </summary>
    internal static unsafe void DestroyGw(std.gw* @this) {
        uint block = *(uint*)((byte*)@this + 4);
        if (block != 0U)
        {
            boh(block);
        }
    }

    internal static unsafe void DestroyIk(std.ik* @this) {
        uint block = *(uint*)((byte*)@this + 4);
        if (block != 0U)
        {
            boh(block);
        }
    }

    internal static unsafe char** MoveWideCharPointer(char** _Arg) {
        return _Arg;
    }

    internal static unsafe sbyte** PassCharPointer(sbyte** _Arg) {
        return _Arg;
    }

    internal static unsafe void* AllocateManuallyVectorAligned(uint _Bytes) {
        uint num = _Bytes + 35U;
        if (num <= _Bytes)
        {
            Module1.bnm();
        }

        void* allocated = Module1.@new(num);
        if (allocated != null)
        {
            void* voidPtr = (void*)(((uint)allocated + 35U) & 4294967264U);
            *(int*)((byte*)voidPtr - 4) = (int)allocated;
            return voidPtr;
        }

        _invalid_parameter_noinfo_noreturn();
        return null;
    }

    /// <summary>
    /// This and the other tagged placement overloads differ only in the tag type that picks them.
    /// Each one returns _Where.
    /// </summary>
    internal static unsafe void* @new(uint _Size, void* _Where, ba.__clr_placement_new_t _Placement) {
        return _Where;
    }

    internal static unsafe void* @new(uint _Size, void* _Where, br.__clr_placement_new_t _Placement) {
        return _Where;
    }

    internal static unsafe void AdoptIteratorBase0(std._Iterator_base0* @this, void* where) {
    }

    /// <summary>
    /// Reads the native value as a 32-bit int and maps codes 0 through 21 one to one onto managed
    /// members. Any other code raises ArgumentException with the number in its message, for example
    /// "Unknown node type: 22".
    /// </summary>
    internal static unsafe Managed.NodeType ToManagedNodeType(FenvazaModels1.BrowseResult.NodeType* unmanagedNodeType) {
        int result = *(int*)unmanagedNodeType;
        switch (result)
        {
            case 0:
                return Managed.NodeType.Property;
            case 1:
                return Managed.NodeType.UidContainer;
            case 2:
                return Managed.NodeType.BaseObject;
            case 3:
                return Managed.NodeType.Folder;
            case 4:
                return Managed.NodeType.FunctionalGroup;
            case 5:
                return Managed.NodeType.Attachment;
            case 6:
                return Managed.NodeType.Block;
            case 7:
                return Managed.NodeType.Action;
            case 8:
                return Managed.NodeType.Image;
            case 9:
                return Managed.NodeType.Menu;
            case 10:
                return Managed.NodeType.Variable;
            case 11:
                return Managed.NodeType.ItemArray;
            case 12:
                return Managed.NodeType.Collection;
            case 13:
                return Managed.NodeType.Record;
            case 14:
                return Managed.NodeType.Array;
            case 15:
                return Managed.NodeType.File;
            case 16:
                return Managed.NodeType.List;
            case 17:
                return Managed.NodeType.Component;
            case 18:
                return Managed.NodeType.ComponentFolder;
            case 19:
                return Managed.NodeType.ComponentRelation;
            case 20:
                return Managed.NodeType.ComponentReference;
            case 21:
                return Managed.NodeType.SemanticMap;
            default:
                throw new ArgumentException($"Unknown node type: {result}");
        }

    }

    /// <summary>
    /// The three strings go through ffi and the node type through ToManagedNodeType, all read
    /// before the managed object is built.
    /// </summary>
    internal static unsafe Managed.BrowseResult ToManagedBrowseResult(FenvazaModels1.BrowseResult* unmanagedBrowseResult) {
        string unmanagedItemId = ffi(euj(unmanagedBrowseResult));
        string unmanagedContainerId = ffi(eui(unmanagedBrowseResult));
        string unmanagedItemType = ffi(euh(unmanagedBrowseResult));
        Managed.NodeType unmanagedNodeType = Module1.ToManagedNodeType(eug(unmanagedBrowseResult));
        Managed.VariableDataType unmanagedDataTypeInfo = null;
        // Data-type info is converted only when at least one of the two values read from the eue
        // section is nonzero. When both are 0, the result carries null.
        if ((int)euf(eue(unmanagedBrowseResult)) != 0 || (int)eud(eue(unmanagedBrowseResult)) != 0)
        {
            unmanagedDataTypeInfo = Module1.dez(eue(unmanagedBrowseResult));
        }

        return new Managed.BrowseResult(unmanagedItemId, unmanagedContainerId, unmanagedItemType, unmanagedNodeType, unmanagedDataTypeInfo);
    }

    /// <summary>
    /// An iterator here is a single pointer word, so (in)equality is a plain 32-bit address
    /// comparison. The same holds for the change-notification, failed-parameter and download-item
    /// iterators.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool BrowseResultIteratorNotEqual(std.lf* _Left, std.lf* _Right) {
        return *(int*)_Left != *(int*)_Right;
    }

    /// <summary>
    /// Steps one native browse result, which is 88 bytes. Begin and end come from words 0 and 4 of
    /// the vector.
    /// </summary>
    internal static unsafe std.lf* IncrementBrowseResultIterator(std.lf* @this) {
        *(int*)@this = *(int*)@this + 88;
        return @this;
    }

    internal static unsafe FenvazaModels1.BrowseResult* DereferenceBrowseResultIterator(std.lf* @this) {
        return *(FenvazaModels1.BrowseResult**)@this;
    }

    /// <summary>
    /// A default iterator holds a null address.
    /// </summary>
    internal static unsafe std.lf* ConstructBrowseResultIterator(std.lf* @this) {
        *(int*)@this = 0;
        return @this;
    }

    internal static unsafe std.lf* BrowseResultVectorEnd(std.le* @this, std.lf* _Parg) {
        *(int*)_Parg = *(int*)((byte*)@this + 4);
        return _Parg;
    }

    internal static unsafe std.lf* BrowseResultVectorBegin(std.le* @this, std.lf* _Parg) {
        *(int*)_Parg = *(int*)@this;
        return _Parg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool BrowseResultIteratorEqual(std.lf* _Left, std.lf* _Right) {
        return *(int*)_Left == *(int*)_Right;
    }

    /// <summary>
    /// Stores only the element address. The container argument is not read, and nothing ties the
    /// iterator to a vector, because CompatBrowseResultIterator is empty.
    /// </summary>
    internal static unsafe std.lf* ConstructBrowseResultIterator(std.lf* @this, FenvazaModels1.BrowseResult* _Parg, std._Container_base0* _Pvector) {
        *(FenvazaModels1.BrowseResult**)@this = _Parg;
        return @this;
    }

    internal static unsafe void CompatBrowseResultIterator(std.lf* @this, std.lf* _Right) {
    }

    internal static unsafe std.lg* ForwardLg(std.lg* _Val) {
        return _Val;
    }

    internal static unsafe void* @new(uint _Size, void* _Where, m.__clr_placement_new_t _Placement) {
        return _Where;
    }

    internal static unsafe Managed.CallIdentifier ToManagedCallIdentifier(FenvazaModels1.CallIdentifier* unmanagedCallIdentifier) {
        string unmanagedCallIdentifierString = ffi(eul(unmanagedCallIdentifier));
        return new Managed.CallIdentifier(unmanagedCallIdentifierString);
    }

    internal static unsafe void OrphanWideStringIterators(std.gj* @this) {
    }

    internal static unsafe void AssignWideChar(char* _Left, char* _Right) {
        *_Left = *_Right;
    }

    internal static unsafe void DestroyWideCharPointer(char** _Obj) {
    }

    internal static unsafe void* @new(uint _Size, void* _Where, au.__clr_placement_new_t _Placement) {
        return _Where;
    }

    /// <summary>
    /// Value, status code and inner error info go through their converters. The eum value goes to
    /// the constructor as it was read.
    /// </summary>
    internal static unsafe Managed.ChangeNotificationData ToManagedChangeNotificationData(FenvazaModels1.ChangeNotificationData* changeNotificationData) {
        Managed.Value unmanagedValue = Module1.cwq(eup(changeNotificationData));
        Managed.StatusCode unmanagedStatusCode = Module1.cpe(euo(changeNotificationData));
        Managed.InnerErrorInfo unmanagedInnerErrorInfo = Module1.cdj(eun(changeNotificationData));
        return new Managed.ChangeNotificationData(unmanagedValue, unmanagedStatusCode, eum(changeNotificationData), unmanagedInnerErrorInfo);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ChangeNotificationIteratorNotEqual(std.lj* _Left, std.lj* _Right) {
        return *(int*)_Left != *(int*)_Right;
    }

    internal static unsafe FenvazaModels1.ChangeNotificationData* DereferenceChangeNotificationIterator(std.lj* @this) {
        return *(FenvazaModels1.ChangeNotificationData**)@this;
    }

    internal static unsafe std.lj* ConstructChangeNotificationIterator(std.lj* @this) {
        *(int*)@this = 0;
        return @this;
    }

    /// <summary>
    /// Element count is (end minus begin) divided by 44, using words 4 and 0. Example: begin 0x2000
    /// and end 0x2084 give 132/44 = 3. A zeroed vector gives 0.
    /// </summary>
    internal static unsafe uint ChangeNotificationVectorSize(std.li* @this) {
        return (uint)((*(int*)((byte*)@this + 4) - *(int*)@this) / 44);
    }

    internal static unsafe std.lj* ChangeNotificationVectorEnd(std.li* @this, std.lj* _Parg) {
        *(int*)_Parg = *(int*)((byte*)@this + 4);
        return _Parg;
    }

    internal static unsafe std.lj* ChangeNotificationVectorBegin(std.li* @this, std.lj* _Parg) {
        *(int*)_Parg = *(int*)@this;
        return _Parg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ChangeNotificationIteratorEqual(std.lj* _Left, std.lj* _Right) {
        return *(int*)_Left == *(int*)_Right;
    }

    /// <summary>
    /// Steps by 44 bytes, matching the divisor in ChangeNotificationVectorSize.
    /// </summary>
    internal static unsafe std.lj* IncrementChangeNotificationIterator(std.lj* @this) {
        *(int*)@this = *(int*)@this + 44;
        return @this;
    }

    internal static unsafe std.lj* ConstructChangeNotificationIterator(std.lj* @this, FenvazaModels1.ChangeNotificationData* _Parg, std._Container_base0* _Pvector) {
        *(FenvazaModels1.ChangeNotificationData**)@this = _Parg;
        return @this;
    }

    internal static unsafe void CompatChangeNotificationIterator(std.lj* @this, std.lj* _Right) {
    }

    internal static unsafe std.lk* ForwardLk(std.lk* _Val) {
        return _Val;
    }

    internal static unsafe void* @new(uint _Size, void* _Where, bd.__clr_placement_new_t _Placement) {
        return _Where;
    }

    /// <summary>
    /// Three strings go through ffi and the failure reason through cpe. They reach the managed
    /// constructor in reading order.
    /// </summary>
    internal static unsafe Managed.FailedParameter ToManagedFailedParameter(FenvazaModels1.FailedParameter* commitResult) {
        string unmanagedVariableName = ffi(euv(commitResult));
        string unmanagedAttribute = ffi(euu(commitResult));
        Managed.StatusCode unmanagedFailureReason = Module1.cpe(eut(commitResult));
        string unmanagedCurrentValue = ffi(eus(commitResult));
        return new Managed.FailedParameter(unmanagedVariableName, unmanagedAttribute, unmanagedFailureReason, unmanagedCurrentValue);
    }

    /// <summary>
    /// The status code comes from dereferencing the eur field as a native status type before cpe
    /// maps it. The list always exists, so a native range with no entries gives an empty list
    /// rather than null.
    /// </summary>
    internal static unsafe Managed.CommitResult ToManagedCommitResult(FenvazaModels1.CommitResult* commitResult) {
        Managed.StatusCode unmanagedStatusCode = Module1.cpe(*(FenvazaModels1.StatusCode.Type*)eur(commitResult));
        List<Managed.FailedParameter> unmanagedFailedParameters = new List<Managed.FailedParameter>();
        FenvazaModels1.FailedParameter* item = *(FenvazaModels1.FailedParameter**)euq(commitResult);
        // Walks from the begin pointer in word 0 to the end pointer in word 4 of the euq range, 76
        // bytes at a time. The end address must be begin plus a whole number of elements.
        while (item != *(FenvazaModels1.FailedParameter**)((byte*)(std.ln*)euq(commitResult) + 4))
        {
            unmanagedFailedParameters.Add(Module1.ToManagedFailedParameter(item));
            item = (FenvazaModels1.FailedParameter*)((byte*)item + 76);
        }

        return new Managed.CommitResult(unmanagedStatusCode, unmanagedFailedParameters);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FailedParameterIteratorNotEqual(std.ll* _Left, std.ll* _Right) {
        return *(int*)_Left != *(int*)_Right;
    }

    internal static unsafe FenvazaModels1.FailedParameter* DereferenceFailedParameterIterator(std.ll* @this) {
        return *(FenvazaModels1.FailedParameter**)@this;
    }

    internal static unsafe std.ll* FailedParameterVectorEnd(std.lm* @this, std.ll* _Parg) {
        *(int*)_Parg = *(int*)((byte*)@this + 4);
        return _Parg;
    }

    internal static unsafe std.ll* FailedParameterVectorBegin(std.lm* @this, std.ll* _Parg) {
        *(int*)_Parg = *(int*)@this;
        return _Parg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FailedParameterIteratorEqual(std.ll* _Left, std.ll* _Right) {
        return *(int*)_Left == *(int*)_Right;
    }

    /// <summary>
    /// Steps by 76 bytes, the same stride ToManagedCommitResult uses.
    /// </summary>
    internal static unsafe std.ll* IncrementFailedParameterIterator(std.ll* @this) {
        *(int*)@this = *(int*)@this + 76;
        return @this;
    }

    internal static unsafe std.ll* ConstructFailedParameterIterator(std.ll* @this, FenvazaModels1.FailedParameter* _Parg, std._Container_base0* _Pvector) {
        *(FenvazaModels1.FailedParameter**)@this = _Parg;
        return @this;
    }

    internal static unsafe void CompatFailedParameterIterator(std.ll* @this, std.ll* _Right) {
    }

    internal static unsafe std.ln* ForwardLn(std.ln* _Val) {
        return _Val;
    }

    internal static unsafe void* @new(uint _Size, void* _Where, f.__clr_placement_new_t _Placement) {
        return _Where;
    }

    internal static unsafe void* @new(uint _Size, void* _Where, bc.__clr_placement_new_t _Placement) {
        return _Where;
    }

    /// <summary>
    /// The first field is converted by cpw, and the second is passed on as euw returns it.
    /// </summary>
    internal static unsafe Managed.CreateSubscriptionResult ToManagedCreateSubscriptionResult(FenvazaModels1.CreateSubscriptionResult* resultToConvert) {
        return new Managed.CreateSubscriptionResult(Module1.cpw(eux(resultToConvert)), euw(resultToConvert));
    }

    internal static unsafe void* @new(uint _Size, void* _Where, h.__clr_placement_new_t _Placement) {
        return _Where;
    }

    /// <summary>
    /// Three keys are mapped by name. Any other value is cast by its number, so an unlisted key
    /// reaches the native side with the same integer.
    /// </summary>
    internal static NativeConfiguration.ExtraInformationKey ToNativeExtraInformationKey(ManagedConfiguration.ExtraInformationKey managedExtraInformationKey) {
        switch (managedExtraInformationKey)
        {
            case ManagedConfiguration.ExtraInformationKey.Profibus_Ident_Number:
                return NativeConfiguration.ExtraInformationKey.Profibus_Ident_Number;
            case ManagedConfiguration.ExtraInformationKey.Profinet_VendorID:
                return NativeConfiguration.ExtraInformationKey.Profinet_VendorID;
            case ManagedConfiguration.ExtraInformationKey.Profinet_DeviceID:
                return NativeConfiguration.ExtraInformationKey.Profinet_DeviceID;
            default:
                return (NativeConfiguration.ExtraInformationKey)managedExtraInformationKey;
        }
    }

    /// <summary>
    /// Size is (end minus begin) divided by 28. Example: a 56-byte span holds 2 elements.
    /// </summary>
    internal static unsafe uint LvVectorSize(std.lv* @this) {
        return (uint)((*(int*)((byte*)@this + 4) - *(int*)@this) / 28);
    }

    /// <summary>
    /// Counts characters up to the first NUL, which is not counted. Example: "ab\0" gives 2, and a
    /// leading NUL gives 0 without entering the loop.
    /// </summary>
    internal static unsafe uint WideStringLength(char* _First) {
        char* end = _First;
        if (*_First != '\0')
        {
            do
            {
                end++;
            }
            while (*end != '\0');
        }

        return (uint)(end - _First);
    }

    internal static uint GetLength(uint _Len) {
        return _Len;
    }

    [SpecialName]
    internal static unsafe std.mb* ConstructMbCopy(std.mb* @this, std.mb* _Right) {
        return @this;
    }

    [SpecialName]
    internal static unsafe std.md* ConstructMdCopy(std.md* @this, std.md* _Right) {
        return @this;
    }

    [SpecialName]
    internal static unsafe std.mf* ConstructMfCopy(std.mf* @this, std.mf* _Right) {
        return @this;
    }

    internal static unsafe std.gn* SelectWideCharAllocator(std.gn* @this) {
        return @this;
    }

    [SpecialName]
    internal static unsafe std.lz* ConstructLzCopy(std.lz* @this, std.lz* _Right) {
        return @this;
    }

    internal static unsafe void* @new(uint _Size, void* _Where, aq.__clr_placement_new_t _Placement) {
        return _Where;
    }

    /// <summary>
    /// Builds the managed item from bws on the evm field, then from the evn and evo strings
    /// converted by ffi, in that order.
    /// </summary>
    internal static unsafe Managed.DownloadItem ToManagedDownloadItem(FenvazaModels1.DownloadItem* downloadItem) {
        return new Managed.DownloadItem(Module1.bws(evm(downloadItem)), ffi(evn(downloadItem)), ffi(evo(downloadItem)));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DownloadItemIteratorNotEqual(std.nc* _Left, std.nc* _Right) {
        return *(int*)_Left != *(int*)_Right;
    }

    internal static unsafe FenvazaModels1.DownloadItem* DereferenceDownloadItemIterator(std.nc* @this) {
        return *(FenvazaModels1.DownloadItem**)@this;
    }

    internal static unsafe std.nc* ConstructDownloadItemIterator(std.nc* @this) {
        *(int*)@this = 0;
        return @this;
    }

    /// <summary>
    /// Size is (end minus begin) divided by 52. Example: a 156-byte span holds 3 items.
    /// </summary>
    internal static unsafe uint DownloadItemVectorSize(std.nb* @this) {
        return (uint)((*(int*)((byte*)@this + 4) - *(int*)@this) / 52);
    }

    internal static unsafe std.nc* DownloadItemVectorEnd(std.nb* @this, std.nc* _Parg) {
        *(int*)_Parg = *(int*)((byte*)@this + 4);
        return _Parg;
    }

    internal static unsafe std.nc* DownloadItemVectorBegin(std.nb* @this, std.nc* _Parg) {
        *(int*)_Parg = *(int*)@this;
        return _Parg;
    }

    /// <summary>
    /// Forwards to EmplaceBackDownloadItem and drops the element pointer it returns.
    /// </summary>
    internal static unsafe void PushBackDownloadItem(std.nb* @this, FenvazaModels1.DownloadItem* _Val) {
        Module1.EmplaceBackDownloadItem(@this, _Val);
    }

    /// <summary>
    /// All three words are zero, so begin equals end and the size is 0. The first
    /// EmplaceBackDownloadItem then finds end equal to capacity-end and takes the bvq branch.
    /// </summary>
    internal static unsafe std.nb* ConstructDownloadItemVector(std.nb* @this) {
        *(int*)@this = 0;
        *(int*)((byte*)@this + 4) = 0;
        *(int*)((byte*)@this + 8) = 0;
        return @this;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DownloadItemIteratorEqual(std.nc* _Left, std.nc* _Right) {
        return *(int*)_Left == *(int*)_Right;
    }

    internal static unsafe std.nc* IncrementDownloadItemIterator(std.nc* @this) {
        *(int*)@this = *(int*)@this + 52;
        return @this;
    }

    internal static unsafe std.nc* ConstructDownloadItemIterator(std.nc* @this, FenvazaModels1.DownloadItem* _Parg, std._Container_base0* _Pvector) {
        *(FenvazaModels1.DownloadItem**)@this = _Parg;
        return @this;
    }

    internal static unsafe void CompatDownloadItemIterator(std.nc* @this, std.nc* _Right) {
    }

    internal static unsafe void SwapWideStringProxies(std.en* @this, std.en* _Right) {
    }

    /// <summary>
    /// Wide counterpart of TidyInitString: offset 20 becomes 7, below the threshold of 8, and the
    /// first 2-byte character is cleared.
    /// </summary>
    internal static unsafe void TidyInitWideString(std.en* @this) {
        *(int*)((byte*)@this + 16) = 0;
        *(int*)((byte*)@this + 20) = 7;
        *(short*)@this = 0;
    }

    internal static unsafe std.nd* ForwardNd(std.nd* _Val) {
        return _Val;
    }

    /// <summary>
    /// When end in word 4 differs from capacity-end in word 8, fgb gets the end slot and _Val, and
    /// end moves forward one 52-byte element. The new element's address is returned. With no spare
    /// slot, bvq gets the vector, the end address as a uint and _Val, and its result is returned.
    /// </summary>
    internal static unsafe FenvazaModels1.DownloadItem* EmplaceBackDownloadItem(std.nb* @this, FenvazaModels1.DownloadItem* _Val) {
        FenvazaModels1.DownloadItem** pointerListEnd = (FenvazaModels1.DownloadItem**)((byte*)@this + 4);
        if (*pointerListEnd != *(FenvazaModels1.DownloadItem**)((byte*)@this + 8))
        {
            Module1.fgb(*pointerListEnd, _Val);
            FenvazaModels1.DownloadItem* constructed = *pointerListEnd;
            *pointerListEnd = (FenvazaModels1.DownloadItem*)((byte*)constructed + 52);
            return constructed;
        }

        return Module1.bvq(@this, *(uint*)pointerListEnd, _Val);
    }

    /// <summary>
    /// Zeroes three words; the tag is not read. ConstructNd does the same without a tag.
    /// </summary>
    internal static unsafe std.ne* ConstructNe(std.ne* @this, std._Zero_then_variadic_args_t _Tag) {
        *(int*)@this = 0;
        *(int*)((byte*)@this + 4) = 0;
        *(int*)((byte*)@this + 8) = 0;
        return @this;
    }

    internal static unsafe std.gn* MoveWideCharAllocator(std.gn* _Arg) {
        return _Arg;
    }

    internal static unsafe void AssignWideCharPointer(char** _Obj, char** _Rhs) {
        *_Obj = *_Rhs;
    }

    internal static unsafe std.gj* MoveWideStringValue(std.gj* _Val) {
        return _Val;
    }

    internal static unsafe std.gj* ForwardWideStringValue(std.gj* _Val) {
        return _Val;
    }

    internal static unsafe std.nd* ConstructNd(std.nd* @this) {
        *(int*)@this = 0;
        *(int*)((byte*)@this + 4) = 0;
        *(int*)((byte*)@this + 8) = 0;
        return @this;
    }

    internal static unsafe std.nf* ForwardNf(std.nf* @this) {
        return @this;
    }

    internal static unsafe FenvazaModels1.DownloadItem* UnfancyDownloadItem(FenvazaModels1.DownloadItem* _Arg) {
        return _Arg;
    }

}
