internal partial class Module1
{
    /// <summary>
    /// Maps a managed error to an unmanaged error pointer by testing its runtime type.
    /// BuiltinDialogAbortedError is tested first and goes to byi, InvalidSubscriptionIdError goes
    /// to byj, and anything else falls through to byk. A new error type needs its own branch ahead
    /// of the final else, or it will silently take the byk path.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Errors.Error* byh(Fenvaza.DeviceModelServices.Managed.Errors.Error error)
    {
        Fenvaza.DeviceModelServices.Errors.Error* result;
        if (error as Fenvaza.DeviceModelServices.Managed.Errors.BuiltinDialogAbortedError != null)
        {
            result = byi(error);
        }
        else
        {
            if (error as Fenvaza.DeviceModelServices.Managed.Errors.InvalidSubscriptionIdError != null)
            {
                result = byj(error);
            }
            else
            {
                result = byk(error);
            }
        }
        return result;
    }


    /// <summary>
    /// Uses the same type test as the first branch of byh. The result is marshaled as a one-byte
    /// value for unmanaged callers.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool byn(Fenvaza.DeviceModelServices.Managed.Errors.Error u)
    {
        return u as Fenvaza.DeviceModelServices.Managed.Errors.BuiltinDialogAbortedError != null;
    }


    /// <summary>
    /// Uses the same type test as the second branch of byh, so callers can predict which converter
    /// byh will pick.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool byo(Fenvaza.DeviceModelServices.Managed.Errors.Error u)
    {
        return u as Fenvaza.DeviceModelServices.Managed.Errors.InvalidSubscriptionIdError != null;
    }


    /// <summary>
    /// Placement form of new: it returns the caller's storage unchanged and ignores the size
    /// argument. Construction happens in that memory, so the caller owns it and must size and free
    /// it.
    /// </summary>
    internal static unsafe void* @new(uint __unnamed000, void* _Where, ah.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }


    internal static unsafe void byq(std.pf* a, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* _Val)
    {
        byt(a, _Val);
    }


    /// <summary>
    /// Treats the object as three 32-bit words and zeroes all of them. Elsewhere in this file word
    /// 0 is the start of the element block, word 4 the current end and word 8 the capacity end, so
    /// all-zero means empty with no storage.
    /// </summary>
    internal static unsafe std.pf* byr(std.pf* a)
    {
        std.pf* _Atvalue = a;
        std.pf* result;
        *(int*)_Atvalue = 0;
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;
        *(int*)((System.IntPtr)((void*)a) + 8) = 0;
        result = a;
        return result;
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* bys(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* _Arg)
    {
        return _Arg;
    }


    /// <summary>
    /// Appends one 28-byte element. While the end word at offset 4 differs from the capacity word
    /// at offset 8, there is room: ewn builds the element at the current end, the end moves forward
    /// 28 bytes, and the new element's address is returned. When the block is full, the current end
    /// is handed to byz instead.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* byt(std.pf* a, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* b)
    {
        std.pf* ptr = (std.pf*)((System.IntPtr)((void*)a) + 4);
        uint num = *(uint*)ptr;
        Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* result;
        if (num != *(uint*)((System.IntPtr)((void*)a) + 8))
        {
            // The end field is reused as the write cursor, so reading it again after ewn still
            // gives the slot that was just filled.
            Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument** ptr2 = (Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument**)ptr;
            ewn(*ptr2, b);
            Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* ptr4 = *ptr2;
            *ptr2 = (Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument*)((System.IntPtr)((void*)ptr4) + 28);
            result = ptr4;
        }
        else
        {
            result = byz(a, num, b);
        }
        return result;
    }


    /// <summary>
    /// Empties a three-word block the same way byr does. The tag argument is only used to choose
    /// this overload.
    /// </summary>
    internal static unsafe std.pg* byu(std.pg* a, std._Zero_then_variadic_args_t A_1)
    {
        std.pg* _Atvalue = a;
        std.pg* result;
        *(int*)_Atvalue = 0;
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;
        *(int*)((System.IntPtr)((void*)a) + 8) = 0;

        result = a;
        return result;
    }


    internal static unsafe std.ph* byv(std.ph* A_0)
    {
        std.ph* _Atvalue = A_0;
        std.ph* result;
        *(int*)_Atvalue = 0;
        *(int*)((System.IntPtr)((void*)A_0) + 4) = 0;
        *(int*)((System.IntPtr)((void*)A_0) + 8) = 0;
        result = A_0;
        return result;
    }


    internal static unsafe std.pi* byw(std.pi* a)
    {
        return a;
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* byx(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* _Arg)
    {
        return _Arg;
    }


    /// <summary>
    /// Same append as the room branch of byt, but with no capacity check. The caller must already
    /// know that offset 4 is below offset 8, or the element is written past the allocated block.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* byy(std.pf* a, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* b)
    {
        Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument** last = (Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument**)((System.IntPtr)((void*)a) + 4);
        ewn(*last, b);
        Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* result = *last;
        *last = (Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument*)((System.IntPtr)((void*)result) + 28);
        return result;
    }


    internal static unsafe std.pi* bza(std.pf* a)
    {
        return (std.pi*)a;
    }


    internal static unsafe void bzb(std.pf* a, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* A_0, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* A_1)
    {
    }


    /// <summary>
    /// Computes a new capacity in 28-byte elements. It grows the current capacity by half, keeps at
    /// least _Newsize, and stops at the 153391689 limit. Example: capacity 10 gives 10 + 5 = 15, so
    /// _Newsize 12 returns 15 and _Newsize 20 returns 20.
    /// </summary>
    internal static unsafe uint bze(std.pf* a, uint _Newsize)
    {
        // Capacity is the byte distance from the start word to the capacity word divided by the
        // 28-byte element size.
        uint num = (uint)((*(int*)((System.IntPtr)((void*)a) + 8) - *(int*)a) / 28);
        uint result;
        uint num2;
        // Comparing against the limit minus the half-step avoids computing num + num2 first, which
        // could overflow.
        if (num > 153391689U - (num2 = num >> 1))
        {
            result = 153391689U;
        }
        else
        {
            uint num3;
            result = ((num3 = num2 + num) >= _Newsize) ? num3 : _Newsize;
        }
        return result;
    }


    internal static unsafe uint bzf(std.pf* a)
    {
        return 153391689U;
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* bzg(std.pi* A_0, uint _Count)
    {
        if (_Count > 153391689U)
        {
            bnm();
        }
        uint num = _Count * 28U;
        void* result;
        if (num >= 4096U)
        {
            result = bsj(num);
        }
        else if (num != 0U)
        {
            result = @new(num);
        }
        else
        {
            result = null;
        }
        return (Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument*)result;
    }


    internal static unsafe std.pi* bzi(std.pg* a)
    {
        return (std.pi*)a;
    }


    internal static unsafe std.pi* feq(std.pf* a)
    {
        return (std.pi*)a;
    }


    /// <summary>
    /// Same capacity formula as bze: the bytes between the start and capacity words divided by 28.
    /// </summary>
    internal static unsafe uint bzj(std.pf* a)
    {
        return (uint)((*(int*)((System.IntPtr)((void*)a) + 8) - *(int*)a) / 28);
    }


    internal static unsafe uint bzk(std.pi* A_0)
    {
        return 153391689U;
    }


    internal static unsafe std.pi* fer(std.pg* a)
    {
        return (std.pi*)a;
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* bzl(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* _Ptr)
    {
        return _Ptr;
    }


    /// <summary>
    /// Builds an element at _Ptr from a. The first argument is not used.
    /// </summary>
    internal static unsafe void bzm(std.pi* A_0, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* a)
    {
        ewn(_Ptr, a);
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* bzo(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument** _It)
    {
        return *_It;
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* bzq(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument** _It)
    {
        return *_It;
    }


    /// <summary>
    /// Runs ewo on each 28-byte element from _First up to, but not including, _Last. An empty range
    /// does nothing, and _Last must lie an exact multiple of 28 bytes after _First or the loop
    /// never stops.
    /// </summary>
    internal static unsafe void bzr(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* _First, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* _Last, std.pi* _Al)
    {
        if (_First != _Last)
        {
            do
            {
                ewo(_First);
                _First = (Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument*)((System.IntPtr)((void*)_First) + 28);
            }
            while (_First != _Last);
        }
    }


    /// <summary>
    /// Byte size for _Count elements of 28 bytes, using the same 153391689 bound as bzg to avoid
    /// overflow.
    /// </summary>
    internal static uint bzs(uint _Count)
    {
        if (_Count > 153391689U)
        {
            bnm();
        }
        return _Count * 28U;
    }


    /// <summary>
    /// Copies the end pointer at offset 4 into offset 0. This marks every element built so far as
    /// kept, so a later bzu on the same object destroys nothing.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* bzt(std.pk* A_0)
    {
        Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* result = *(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument**)((System.IntPtr)((void*)A_0) + 4);
        *(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument**)A_0 = result;
        return result;
    }


    /// <summary>
    /// Destroys the elements between offset 0 and the cursor at offset 4. Used after bzv and bzx or
    /// bzy, it undoes a partly finished run of constructions unless bzt has moved offset 0 up
    /// first.
    /// </summary>
    internal static unsafe void bzu(std.pk* A_0)
    {
        Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* ptr = *(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument**)((System.IntPtr)((void*)A_0) + 4);
        Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* ptr2 = *(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument**)A_0;
        Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* ptr3;
        if ((ptr3 = ptr2) != ptr)
        {
            do
            {
                ewo(ptr3);
                ptr3 = (Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument*)((System.IntPtr)((void*)ptr3) + 28);
            }
            while (ptr3 != ptr);
        }
    }


    /// <summary>
    /// Starts a construction run at _Dest: the kept pointer and the cursor both point there, and
    /// the allocator pointer is stored at offset 8.
    /// </summary>
    internal static unsafe std.pk* bzv(std.pk* a, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* _Dest, std.pi* _Al_)
    {
        std.pk* _Atvalue = a;
        std.pk* result;
        *(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument**)_Atvalue = _Dest;
        *(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument**)((System.IntPtr)((void*)a) + 4) = _Dest;
        *(std.pi**)((System.IntPtr)((void*)a) + 8) = _Al_;
        result = a;
        return result;
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument** bzw(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument** _Arg)
    {
        return _Arg;
    }


    /// <summary>
    /// Builds one element at the cursor with ewn and then moves the cursor 28 bytes. The cursor
    /// only moves after ewn returns, so an element whose construction did not finish is never
    /// inside the range bzu destroys.
    /// </summary>
    internal static unsafe void bzx(std.pk* A_0, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* b)
    {
        Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument** last = (Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument**)((System.IntPtr)((void*)A_0) + 4);
        ewn(*last, b);
        *last = (Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument*)((System.IntPtr)((void*)*last) + 28);
    }


    /// <summary>
    /// Same step as bzx.
    /// </summary>
    internal static unsafe void bzy(std.pk* A_0, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* b)
    {
        Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument** last = (Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument**)((System.IntPtr)((void*)A_0) + 4);
        ewn(*last, b);
        *last = (Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument*)((System.IntPtr)((void*)*last) + 28);
    }


    internal static unsafe void bzz(std.pi* A_0, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* _Ptr)
    {
        ewo(_Ptr);
    }


    /// <summary>
    /// Runs ewo on the object, then frees its 28 bytes only when bit 0 of A_1 is set, so callers
    /// can destroy in place without freeing. The returned pointer is the same address in both
    /// cases.
    /// </summary>
    internal static unsafe void* caa(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* A_0, uint A_1)
    {
        ewo(A_0);
        if ((A_1 & 1U) != 0U)
        {
            delete(A_0, 28U);
        }
        return A_0;
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* cab(Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* _Arg)
    {
        return _Arg;
    }


    internal static unsafe void cac(std.pi* A_0, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.ActionArgument* a)
    {
        ewn(_Ptr, a);
    }


    internal static unsafe void* @new(uint __unnamed000, void* _Where, j.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }


    /// <summary>
    /// Builds a System.Exception chain from the unmanaged exception chain. The message comes from
    /// ffi applied to ewq, and each non-null ewp result becomes the InnerException. The inner
    /// exception is converted first by recursion, so the depth equals the chain length.
    /// </summary>
    internal static unsafe System.Exception cad(Fenvaza.DeviceModelServices.Infrastructure.Exceptions.Exception* exception)
    {
        System.Exception result;
        string message = ffi(ewq(exception));
        Fenvaza.DeviceModelServices.Infrastructure.Exceptions.Exception* innerException;
        if ((innerException = ewp(exception)) != null)
        {
            result = new System.Exception(message, cad(innerException));
        }
        else
        {
            result = new System.Exception(message);
        }
        return result;
    }


    internal static unsafe void* @new(uint __unnamed000, void* _Where, bl.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }


    /// <summary>
    /// Compares _N UTF-16 units in order and returns at the first difference, -1 or 1 by unsigned
    /// code-unit value. Example: "ab" and "ac" with _N 2 return -1 at the second unit. _N 0 returns
    /// 0 without reading either pointer.
    /// </summary>
    internal static unsafe int wmemcmp(char* _S1, char* _S2, uint _N)
    {
        if (0U < _N)
        {
            do
            {
                if (*_S1 != *_S2)
                {
                    return *_S1 < *_S2 ? -1 : 1;
                }
                _S1++;
                _S2++;
                _N -= 1U;
            }
            while (0U < _N);
        }
        return 0;
    }


    internal static unsafe void caf(std.mq* A_0)
    {
        car((std.mt*)A_0, (std.mu*)A_0);
    }


    /// <summary>
    /// Zeroes the first two words, then stores a new self-linked node from cau in word 0. The
    /// object never holds a null node pointer after this runs.
    /// </summary>
    internal static unsafe std.mq* cah(std.mq* a)
    {
        std.mq* _Atvalue = a;
        std.mq* result;
        *(int*)_Atvalue = 0;
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;
        *(std.mx**)_Atvalue = cau((std.mu*)a);
        result = a;
        return result;
    }


    internal static unsafe void cai(std.ms* a)
    {
        car((std.mt*)a, (std.mu*)a);
    }


    /// <summary>
    /// Returns the character data. When the 32-bit word at offset 20 is 8 or more, the characters
    /// are in separate storage whose pointer is at offset 0; below 8 they sit inline starting at
    /// offset 0.
    /// </summary>
    internal static unsafe char* caj(std.en* a)
    {
        char* result = (char*)a;
        if (8U <= *(uint*)((System.IntPtr)((void*)a) + 20))
        {
            result = *(char**)a;
        }
        return result;
    }


    internal static unsafe std.mt* cak(std.ms* A_0)
    {
        return (std.mt*)A_0;
    }


    internal static unsafe std.mu* cal(std.ms* A_0)
    {
        return (std.mu*)A_0;
    }


    /// <summary>
    /// Sets up the same state as cah. _Parg is not read.
    /// </summary>
    internal static unsafe std.ms* cam(std.ms* a, std.qr* _Parg)
    {
        std.ms* _Atvalue = a;
        std.ms* result;
        *(int*)_Atvalue = 0;
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;
        *(std.mx**)_Atvalue = cau((std.mu*)a);
        result = a;
        return result;
    }


    internal static unsafe std.mu* can(std.mv* a)
    {
        return (std.mu*)a;
    }


    internal static unsafe void cao(std.ms* a)
    {
        *(std.mx**)a = cau((std.mu*)a);
    }


    internal static unsafe std.mt* cas(std.mt* _Val)
    {
        return _Val;
    }


    internal static unsafe std.qt* cat(std.qt* a, std._One_then_variadic_args_t __unnamed000, std.qr* _Val1, std._Zero_then_variadic_args_t* _Val2)
    {
        std.qt* _Atvalue = a;
        std.qt* result;
        *(int*)_Atvalue = 0;
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;

        result = a;
        return result;
    }


    /// <summary>
    /// Allocates one 64-byte node and points its three link fields at itself. Both flag bytes at 12
    /// and 13 are set to 1. cbf and ccb stop when byte 13 is non-zero, so this node ends every
    /// walk.
    /// </summary>
    internal static unsafe std.mx* cau(std.mu* A_0)
    {
        std.mx* ptr = cay(A_0, 1U);
        *(std.mx**)ptr = ptr;
        *(std.mx**)((System.IntPtr)((void*)ptr) + 4) = ptr;
        *(std.mx**)((System.IntPtr)((void*)ptr) + 8) = ptr;
        *(sbyte*)((System.IntPtr)((void*)ptr) + 12) = 1;
        *(sbyte*)((System.IntPtr)((void*)ptr) + 13) = 1;
        return ptr;
    }


    internal static unsafe std.qu* cav(std.qu* a, std.mx* A_1, std.mt* A_2)
    {
        *(std.mx**)a = A_1;
        return a;
    }


    internal static unsafe std.qv* caw(std.qv* a, std.mx* A_1, std.mt* A_2)
    {
        *(std.mx**)a = A_1;
        return a;
    }


    internal static unsafe std.qw* cax(std.qw* a, std.mx* _Pnode, std.mt* _Plist)
    {
        *(std.mx**)a = _Pnode;
        return a;
    }


    internal static unsafe std.mx* cay(std.mu* a, uint _Count)
    {
        if (_Count > 67108863U)
        {
            bnm();
        }
        uint num = _Count * 64U;
        void* result;
        if (num >= 4096U)
        {
            result = bsj(num);
        }
        else if (num != 0U)
        {
            result = @new(num);
        }
        else
        {
            result = null;
        }
        return (std.mx*)result;
    }


    internal static unsafe std.mv* caz(std.mv* a, std._Zero_then_variadic_args_t __unnamed000)
    {
        std.mv* _Atvalue = a;
        std.mv* result;
        *(int*)_Atvalue = 0;
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;
        result = a;
        return result;
    }


    internal static unsafe char** cba(char** A_0)
    {
        return A_0;
    }


    internal static unsafe std.en* cbb(std.en* A_0)
    {
        return A_0;
    }


    internal static unsafe std.mz* cbc(std.mz* A_0)
    {
        return A_0;
    }


    /// <summary>
    /// Frees every node below _Rootnode without freeing any node whose byte 13 is set. It recurses
    /// into the link at offset 8 and loops along the link at offset 0, so the stack depth follows
    /// only one side of each node. Each node is released through ccj after its offset-0 link has
    /// been read.
    /// </summary>
    internal static unsafe void cbf(std.mt* A_0, std.mu* _Al, std.mx* _Rootnode)
    {
        if (*(sbyte*)((System.IntPtr)((void*)_Rootnode) + 13) == 0)
        {
            do
            {
                cbf(A_0, _Al, *(std.mx**)((System.IntPtr)((void*)_Rootnode) + 8));
                std.mx* ptr = _Rootnode;
                _Rootnode = *(std.mx**)_Rootnode;
                ccj(_Al, ptr);
            }
            while (*(sbyte*)((System.IntPtr)((void*)_Rootnode) + 13) == 0);
        }
    }


    /// <summary>
    /// Frees one node using the same 64-byte size that cay allocates.
    /// </summary>
    internal static unsafe void cbg(std.mu* A_0, std.mx* _Ptr)
    {
        delete(_Ptr, 64U);
    }


    internal static unsafe std.qr* cbh(std.qr* A_0)
    {
        return A_0;
    }


    internal static unsafe std._Zero_then_variadic_args_t* cbi(std._Zero_then_variadic_args_t* A_0)
    {
        return A_0;
    }


    internal static unsafe void cbj(std.mx** _Obj, std.mx** _Arg1)
    {
        *(int*)_Obj = *(int*)_Arg1;
    }

    /// <summary>
    /// Byte size for _Count 64-byte nodes, with the 67108863 bound applied first.
    /// </summary>
    internal static uint cbk(uint _Count)
    {
        if (_Count > 67108863U)
        {
            bnm();
        }
        return _Count * 64U;
    }


    /// <summary>
    /// Hands the node pointer at offset 4 to the caller and clears the slot, so a later cbu finds
    /// null and does not free it.
    /// </summary>
    internal static unsafe std.mx* cbm(std.qz* a)
    {
        std.mx* result = *(std.mx**)((System.IntPtr)((void*)a) + 4);
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;
        return result;
    }


    internal static unsafe std.en* cbn(std.mz* _Val)
    {
        return (std.en*)_Val;
    }


    internal static unsafe std.mt* cbp(std.mt* a)
    {
        std.mt* _Atvalue = a;
        std.mt* result;
        *(int*)_Atvalue = 0;
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;
        result = a;
        return result;
    }


    /// <summary>
    /// Calls cae when the count at offset 4 has reached 67108863, the maximum that cbx and cby
    /// report. Call it before adding a node so the count cannot go past that maximum.
    /// </summary>
    internal static unsafe void cbq(std.ms* A_0)
    {
        if (67108863 == *(int*)((System.IntPtr)((void*)A_0) + 4))
        {
            cae();
        }
    }

    internal static unsafe std.mu* cbs(std.mu* a)
    {
        return a;
    }


    internal static unsafe void cbt(std.rb* A_0)
    {
        cbu((std.qz*)A_0);
    }


    /// <summary>
    /// Frees the node held at offset 4 unless cbm has already taken it or none was allocated.
    /// </summary>
    internal static unsafe void cbu(std.qz* a)
    {
        void* result = *(void**)((System.IntPtr)((void*)a) + 4);
        if (result != null)
        {
            delete(result, 64U);
        }
    }


    internal static unsafe uint cbx(std.ms* A_0)
    {
        return 67108863U;
    }


    internal static unsafe std.mu* fet(std.ms* a)
    {
        return (std.mu*)a;
    }


    internal static unsafe uint cby(std.mu* A_0)
    {
        return 67108863U;
    }


    internal static unsafe std.mu* feu(std.mv* a)
    {
        return (std.mu*)a;
    }


    /// <summary>
    /// True only when _Bound is not an end node, meaning byte 13 is 0, and cdg places _Keyval at or
    /// after the key stored 16 bytes into that node.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ccb(std.ms* A_0, std.mx* _Bound, std.en* _Keyval)
    {
        return *(sbyte*)((System.IntPtr)((void*)_Bound) + 13) == 0 && (int)cdg(_Keyval, (std.en*)((System.IntPtr)((void*)_Bound) + 16)) >= 0;
    }


    /// <summary>
    /// Fills a two-field result: the node pointer word, and the bool as one byte at offset 4.
    /// </summary>
    internal static unsafe std.qx* ccc(std.qx* a, std.mx** _Val1, bool* _Val2)
    {
        std.qx* _Atvalue = a;
        std.qx* result;
        *(int*)_Atvalue = *(int*)_Val1;
        *(byte*)((System.IntPtr)((void*)a) + 4) = *(byte*)_Val2;
        result = a;
        return result;
    }


    internal static unsafe std.mz* ccd(std.mz* a)
    {
        return a;
    }


    internal static unsafe std.qx* ccf(std.qx* a, std.mx** _Val1, bool* _Val2)
    {
        std.qx* _Atvalue = a;
        std.qx* result;
        *(int*)_Atvalue = *(int*)_Val1;
        *(byte*)((System.IntPtr)((void*)a) + 4) = *(byte*)_Val2;
        result = a;
        return result;
    }


    internal static unsafe std.qu* ccg(std.qu* a)
    {
        return a;
    }


    internal static unsafe bool* cch(bool* A_0)
    {
        return A_0;
    }


    /// <summary>
    /// Exchange step: writes the new value into *_Val and returns the value it replaced.
    /// </summary>
    internal static unsafe std.mx* cci(std.mx** _Val, std.mx** _New_val)
    {
        std.mx* result = *_Val;
        *_Val = *_New_val;
        return result;
    }


    internal static unsafe void cck(std.mx** _Obj)
    {
    }


    internal static unsafe std.mx** ccl(std.mx** A_0)
    {
        return A_0;
    }


    internal static unsafe std.mx** ccm(std.mx** A_0)
    {
        return A_0;
    }


    internal static unsafe std.mz* ccn(std.mz* _Val)
    {
        return _Val;
    }


    /// <summary>
    /// Same exchange as cci, but the new value comes through an untyped pointer.
    /// </summary>
    internal static unsafe std.mx* ccp(std.mx** _Val, void** _New_val)
    {
        std.mx* result = *_Val;
        *_Val = (std.mx*)*_New_val;
        return result;
    }

    /// <summary>
    /// Less-than built on the sign of cdg.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ccs(std.qr* A_0, std.en* _Left, std.en* _Right)
    {
        return (int)cdg(_Left, _Right) < 0;
    }


    internal static unsafe std.mt* fes(std.ms* a)
    {
        return (std.mt*)a;
    }


    internal static unsafe std.qr* cct(std.ms* A_0)
    {
        return (std.qr*)A_0;
    }


    /// <summary>
    /// Clears the slot before allocating, so cbu sees null instead of a stale value if cay does not
    /// return. The allocator pointer is read from offset 0, where ccv stored it.
    /// </summary>
    internal static unsafe void ccu(std.qz* a)
    {
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;
        *(std.mx**)((System.IntPtr)((void*)a) + 4) = cay(*(std.mu**)a, 1U);
    }


    /// <summary>
    /// Stores the allocator pointer and starts with no node, which keeps cbu harmless until ccu or
    /// another call fills the slot.
    /// </summary>
    internal static unsafe std.qz* ccv(std.qz* a, std.mu* _Al_)
    {
        std.qz* _Atvalue = a;
        std.qz* result;
        *(std.mu**)_Atvalue = _Al_;
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;
        result = a;
        return result;
    }


    internal static unsafe std.qr* ccw(std.qt* a)
    {
        return (std.qr*)a;
    }


    internal static unsafe std.en* ccx(std.mz* _Val)
    {
        return (std.en*)_Val;
    }

    /// <summary>
    /// Less-than on the same cdg sign test as ccs, without the unused first argument.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ccy(std.en* A_0, std.en* _Right)
    {
        return (int)cdg(A_0, _Right) < 0;
    }


    internal static unsafe std.mx** ccz(std.mx** A_0)
    {
        return A_0;
    }


    internal static unsafe bool* cda(bool* A_0)
    {
        return A_0;
    }


    internal static unsafe void cdb(std.mu* A_0, std.mz* _Ptr, std.mz* _Arg2)
    {
        cdf(_Ptr, _Arg2);
    }


    internal static unsafe void cdc(std.mx** _Obj, std.mx** _Arg1)
    {
        *(int*)_Obj = *(int*)_Arg1;
    }


    internal static unsafe std.mx** cdd(std.mx** A_0)
    {
        return A_0;
    }


    internal static unsafe std.mt* cde(std.mt* _Val)
    {
        return _Val;
    }


    /// <summary>
    /// Same unit-by-unit comparison as wmemcmp, using local copies of the cursors.
    /// </summary>
    internal static unsafe int cdi(char* _First1, char* _First2, uint _Count)
    {
        char* ptr = _First1;
        char* ptr2 = _First2;
        uint num = _Count;
        if (0U < _Count)
        {
            do
            {
                if (*ptr != *ptr2)
                {
                    return *ptr < *ptr2 ? -1 : 1;
                }
                ptr++;
                ptr2++;
                num -= 1U;
            }
            while (0U < num);
        }
        return 0;
    }


    internal static unsafe void* @new(uint __unnamed000, void* _Where, q.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }


    /// <summary>
    /// A null input gives a null result. Otherwise the short description, message and details are
    /// each read and converted by ffi, then combined into one managed object.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Managed.InnerErrorInfo cdj(Fenvaza.DeviceModelServices.Datatypes.External.InnerErrorInfo* unmanagedInnerErrorInfo)
    {
        Fenvaza.DeviceModelServices.Managed.InnerErrorInfo result;
        if (unmanagedInnerErrorInfo == null)
        {
            result = null;
        }
        else
        {
            std.en* shortDescriptionText = ewz(unmanagedInnerErrorInfo);
            std.en* messageText = ewy(unmanagedInnerErrorInfo);
            std.en* detailsText = ewx(unmanagedInnerErrorInfo);
            string shortDescription = ffi(shortDescriptionText);
            string message = ffi(messageText);
            string details = ffi(detailsText);
            result = new Fenvaza.DeviceModelServices.Managed.InnerErrorInfo(shortDescription, message, details);
        }
        return result;
    }


    /// <summary>
    /// Copies b into a, skipping self-assignment. The source characters are found with the same
    /// offset-20 test as caj, and the length passed to cdm is read from offset 16.
    /// </summary>
    internal static unsafe std.en* cdl(std.en* a, std.en* b)
    {
        if (a != b)
        {
            char* ptr = (char*)b;
            if (8U <= *(uint*)((System.IntPtr)((void*)b) + 20))
            {
                ptr = *(char**)b;
            }
            cdm(a, ptr, *(uint*)((System.IntPtr)((void*)b) + 16));
        }
        return a;
    }


    /// <summary>
    /// Same inline-or-separate lookup as caj.
    /// </summary>
    internal static unsafe char* fei(std.gj* b)
    {
        char* result = (char*)b;
        if (8U <= *(uint*)((System.IntPtr)((void*)b) + 20))
        {
            result = *(char**)b;
        }
        return result;
    }


    /// <summary>
    /// Moves _Count UTF-16 units. The shift by 1 converts units to bytes, and memmove allows the
    /// ranges to overlap.
    /// </summary>
    internal unsafe static char* cdo(char* _First1, char* _First2, uint _Count)
    {
        memmove(_First1, _First2, _Count << 1);
        return _First1;
    }


    internal static unsafe std.en* cdp(std.en* _Val)
    {
        return _Val;
    }


    internal static unsafe void cdq(std.gn* _Left, std.gn* _Right)
    {
    }


    internal static unsafe void* @new(uint __unnamed000, void* _Where, az.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }


    internal static unsafe void* @new(uint __unnamed000, void* _Where, k.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }


    /// <summary>
    /// Throws ArgumentNullException for a null managed id. Otherwise exh writes the conversion of
    /// its Id into the caller-supplied _Result, which is returned.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* cds(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Result, Fenvaza.DeviceModelServices.Managed.MonitoredItemId idToConvert)
    {
        if (idToConvert == null)
        {
            throw new System.ArgumentNullException("idToConvert");
        }
        exh(_Result, idToConvert.Id);
        return _Result;
    }


    /// <summary>
    /// Builds a new managed id from the value exg reads out of the unmanaged one.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Managed.MonitoredItemId cdt(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* idToConvert)
    {
        Fenvaza.DeviceModelServices.Managed.MonitoredItemId result = new Fenvaza.DeviceModelServices.Managed.MonitoredItemId(exg(idToConvert));
        return result;
    }


    internal static unsafe void cdu(std.re* a, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Val)
    {
        cdx(a, _Val);
    }


    internal static unsafe std.re* cdv(std.re* a)
    {
        std.re* _Atvalue = a;
        std.re* result;
        *(int*)_Atvalue = 0;
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;
        *(int*)((System.IntPtr)((void*)a) + 8) = 0;
        result = a;
        return result;
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* cdw(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Arg)
    {
        return _Arg;
    }


    internal static unsafe std.rf* cdy(std.rf* a, std._Zero_then_variadic_args_t __unnamed000)
    {
        std.rf* _Atvalue = a;
        std.rf* result;
        *(int*)_Atvalue = 0;
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;
        *(int*)((System.IntPtr)((void*)a) + 8) = 0;

        result = a;
        return result;
    }


    internal static unsafe std.rg* cdz(std.rg* a)
    {
        std.rg* _Atvalue = a;
        std.rg* result;
        *(int*)_Atvalue = 0;
        *(int*)((System.IntPtr)((void*)a) + 4) = 0;
        *(int*)((System.IntPtr)((void*)a) + 8) = 0;

        result = a;
        return result;
    }


    internal static unsafe std.rh* cea(std.rh* a)
    {
        return a;
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* ceb(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Arg)
    {
        return _Arg;
    }


    /// <summary>
    /// Byte size for _Count 4-byte items. 1073741823 is the largest count whose size, 4294967292,
    /// fits in 32 bits.
    /// </summary>
    internal static uint cee(uint _Count)
    {
        if (_Count > 1073741823U)
        {
            bnm();
        }
        return _Count << 2;
    }


    internal static unsafe std.rh* cef(std.re* a)
    {
        return (std.rh*)a;
    }


    internal static unsafe void ceg(std.re* A_0, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Arg1, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Arg2)
    {
    }


    /// <summary>
    /// Same growth rule as bze for 4-byte items. The shift by 2 divides the byte span by 4, and the
    /// result is capped at 1073741823.
    /// </summary>
    internal static unsafe uint cej(std.re* A_0, uint _Newsize)
    {
        uint num = (uint)(*(int*)((System.IntPtr)((void*)A_0) + 8) - *(int*)A_0 >> 2);
        uint result;
        uint num2;
        if (num > 1073741823U - (num2 = num >> 1))
        {
            result = 1073741823U;
        }
        else
        {
            uint num3;
            result = ((num3 = num2 + num) >= _Newsize) ? num3 : _Newsize;
        }
        return result;
    }


    internal static unsafe uint cek(std.re* a)
    {
        return 1073741823U;
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* cel(std.rh* A_0, uint _Count)
    {
        if (_Count > 1073741823U)
        {
            bnm();
        }
        uint num = _Count * 4U;
        void* result;
        if (num >= 4096U)
        {
            result = bsj(num);
        }
        else if (num != 0U)
        {
            result = @new(num);
        }
        else
        {
            result = null;
        }
        return (Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId*)result;
    }


    internal static unsafe std.rh* cen(std.rf* a)
    {
        return (std.rh*)a;
    }


    internal static unsafe std.rh* fev(std.re* a)
    {
        return (std.rh*)a;
    }


    /// <summary>
    /// Number of 4-byte items that fit between the start word and the capacity word.
    /// </summary>
    internal static unsafe uint ceo(std.re* a)
    {
        return (uint)(*(int*)((System.IntPtr)((void*)a) + 8) - *(int*)a >> 2);
    }


    internal static unsafe uint cep(std.rh* A_0)
    {
        return 1073741823U;
    }


    internal static unsafe std.rh* few(std.rf* a)
    {
        return (std.rh*)a;
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* cer(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Ptr)
    {
        return _Ptr;
    }


    /// <summary>
    /// Copies the range byte-wise with memmove and returns _Dest advanced by the same number of
    /// 4-byte items. Example: 3 items is 12 bytes, and the result is _Dest + 3.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* cet(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _First, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Last, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Dest, std.rh* _Al)
    {
        int num = (int)_Last - (int)_First;
        memmove(_Dest, _First, (uint)num);
        return _Dest + (num >> 2);
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* ceu(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId** _It)
    {
        return *_It;
    }


    /// <summary>
    /// Does nothing for the range it is given.
    /// </summary>
    internal static unsafe void cev(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _First, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Last, std.rh* A_2)
    {

    }


    /// <summary>
    /// Copies the cursor into the kept pointer, the same as bzt, for 4-byte items.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* cew(std.rj* a)
    {
        Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* result = *(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId**)((System.IntPtr)((void*)a) + 4);
        *(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId**)a = result;
        return result;
    }


    /// <summary>
    /// Does nothing, so a run set up with cey has nothing to undo.
    /// </summary>
    internal static unsafe void cex(std.rj* A_0)
    {
    }


    /// <summary>
    /// Starts a run at _Dest in the same layout as bzv: kept pointer, cursor and allocator.
    /// </summary>
    internal static unsafe std.rj* cey(std.rj* a, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Dest, std.rh* _Al_)
    {
        std.rj* _Atvalue = a;
        std.rj* result;
        *(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId**)_Atvalue = _Dest;
        *(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId**)((System.IntPtr)((void*)a) + 4) = _Dest;
        *(std.rh**)((System.IntPtr)((void*)a) + 8) = _Al_;
        result = a;
        return result;
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* cez(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Val)
    {
        return _Val;
    }


    /// <summary>
    /// Same byte-wise copy as cet, but the return value adds the byte count to the address
    /// directly, which gives the same end pointer.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* cfa(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _First, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Last, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* _Dest)
    {
        uint num = (uint)((int)_Last - (int)_First);
        memmove(_Dest, _First, num);
        return (Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId*)((int)num + (int)(void*)_Dest);
    }


    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId* cfb(Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemId** _Val)
    {
        return *_Val;
    }


    internal static unsafe void* @new(uint __unnamed000, void* _Where, p.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }


    internal static unsafe void cfe(std.rk* a, Fenvaza.DeviceModelServices.Datatypes.External.MonitoredItemSpecifier* _Val)
    {
        cfg(a, _Val);
    }
}
