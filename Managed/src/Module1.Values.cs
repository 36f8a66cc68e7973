internal unsafe partial class Module1
{
    /// <summary>
    /// Returns the byte size of _Count eight-byte elements, calling bnm first for counts above
    /// 536870911, since 536870912 &lt;&lt; 3 no longer fits in 32 bits. Example: 3 gives 24, and
    /// 536870911 gives 4294967288.
    /// </summary>
    internal static uint GetSizeOfEightByteElements(uint _Count) {
        if (_Count > 536870911U) {
            bnm();
        }
        return _Count << 3;
    }

    /// <summary>
    /// The pointers at offsets 0 and 4 bound the items built so far. Copying the end over the start
    /// empties that range, and the return value tells the caller where construction stopped. The
    /// items themselves are left in place.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerReadResponseItem * ReleaseReadItemBackout(std.ty * self) {
        Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerReadResponseItem *_Last;
        _Last = *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerReadResponseItem **)((byte *)self + 4);
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerReadResponseItem **)self = _Last;
        return _Last;
    }

    /// <summary>
    /// Empty, so ending a read-item backout never touches the items it recorded, whether or not
    /// ReleaseReadItemBackout ran first.
    /// </summary>
    internal static unsafe void EndReadItemBackout(std.ty * self) {
    }

    /// <summary>
    /// Starts with first and last both at _Dest, meaning nothing is built yet, and keeps _Al_ at
    /// offset 8. EmplaceBackReadItem then grows the range by moving the last pointer. Returns self.
    /// </summary>
    internal static unsafe std.ty * InitReadItemBackout(std.ty * self, Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerReadResponseItem * _Dest, std.tp * _Al_) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerReadResponseItem **)self = _Dest;
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerReadResponseItem **)((byte *)self + 4) = _Dest;
        *(std.tp **)((byte *)self + 8) = _Al_;
        return self;
    }

    /// <summary>
    /// Mirrors ReleaseReadItemBackout for write items. It copies the last pointer over the first so
    /// the range becomes empty, then returns where construction ended.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerWriteResponseItem * ReleaseWriteItemBackout(std.tz * self) {
        Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerWriteResponseItem *_Last;
        _Last = *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerWriteResponseItem **)((byte *)self + 4);
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerWriteResponseItem **)self = _Last;
        return _Last;
    }

    /// <summary>
    /// Does nothing; no write item is destroyed when this backout ends.
    /// </summary>
    internal static unsafe void EndWriteItemBackout(std.tz * self) {
    }

    /// <summary>
    /// Starts an empty write-item backout at _Dest with _Al_ kept at offset 8. EmplaceBackWriteItem
    /// advances the last pointer from here.
    /// </summary>
    internal static unsafe std.tz * InitWriteItemBackout(std.tz * self, Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerWriteResponseItem * _Dest, std.tn * _Al_) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerWriteResponseItem **)self = _Dest;
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerWriteResponseItem **)((byte *)self + 4) = _Dest;
        *(std.tn **)((byte *)self + 8) = _Al_;
        return self;
    }

    /// <summary>
    /// Empty; no iterator bookkeeping is done for the range.
    /// </summary>
    internal static unsafe void OrphanTransactionResponseRange(std.ey * self, std.gw * _First, std.gw * _Last) {
    }

    /// <summary>
    /// Picks a new capacity for a container of 8-byte elements. The current capacity is the
    /// distance between the pointers at offsets 8 and 0, shifted right by 3. It grows by half,
    /// never past 536870911 and never below _Newsize. Example: capacity 10 gives 15, so a request
    /// for 12 returns 15 and a request for 20 returns 20.
    /// </summary>
    internal static unsafe uint CalculateTransactionResponseGrowth(std.ey * self, uint _Newsize) {
        uint _Oldsize = (uint)(*(int *)((byte *)self + 8) - *(int *)self >> 3);
        uint _Size = _Oldsize >> 1;
        // Testing against the limit minus the half keeps the addition below from wrapping in 32
        // bits. At capacity 400000000 the half is 200000000, the test is true and the limit is
        // returned.
        if (_Oldsize > 536870911U - _Size) {
            return 536870911U;
        }
        uint _Newoff = _Size + _Oldsize;
        return _Newoff < _Newsize ? _Newsize : _Newoff;
    }

    /// <summary>
    /// The same fixed limit used by CalculateTransactionResponseGrowth and
    /// AllocateTransactionResponses.
    /// </summary>
    internal static unsafe uint TransactionResponseVectorMaxSize(std.ey * self) {
        return 536870911U;
    }

    /// <summary>
    /// Reserves room for _Count 8-byte elements without constructing any. Counts above 536870911
    /// call bnm first, so _Count * 8 cannot wrap.
    /// </summary>
    internal static unsafe std.gw * AllocateTransactionResponses(std.gv * self, uint _Count) {
        if (_Count > 536870911U) {
            bnm();
        }
        void *_Ptr;
        uint _Bytes = _Count * 8U;
        // Requests of 4096 bytes or more go to bsj and smaller ones to @new; zero bytes gives null
        // with no call. Example: 600 elements is 4800 bytes and takes bsj, while 10 elements is 80
        // bytes and takes @new.
        if (_Bytes >= 4096U) {
            _Ptr = bsj(_Bytes);
        } else if (_Bytes == 0U) {
            _Ptr = null;
        } else {
            _Ptr = @new(_Bytes);
        }
        return (std.gw *)_Ptr;
    }

    /// <summary>
    /// The allocator is taken at the container's own address, so self is returned cast.
    /// </summary>
    internal static unsafe std.gv * GetTransactionResponseAllocator(std.ey * self) {
        return (std.gv *)self;
    }

    /// <summary>
    /// Capacity in elements: the bytes between the start at offset 0 and the end of storage at
    /// offset 8, divided by 8. Example: a 40-byte gap gives 5.
    /// </summary>
    internal static unsafe uint TransactionResponseCapacity(std.ey * self) {
        return (uint)(*(int *)((byte *)self + 8) - *(int *)self >> 3);
    }

    internal static unsafe uint TransactionResponseAllocatorMaxSize(std.gv * _Al) {
        return 536870911U;
    }

    internal static unsafe std.gv * GetTransactionResponseAllocatorOfPair(std.hc * self) {
        return (std.gv *)self;
    }

    /// <summary>
    /// Builds the element at _Ptr by passing it and the response pointer read from response to cuz;
    /// _Al plays no part.
    /// </summary>
    internal static unsafe void ConstructTransactionResponse(std.gv * _Al, std.gw * _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse ** response) {
        cuz(_Ptr, *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)response);
    }

    internal static unsafe std.gw * UnwrapTransactionResponseIterator(std.gw ** _It) {
        return *(std.gw **)_It;
    }

    /// <summary>
    /// Runs fal on the slot at the backout's last pointer, then moves that pointer 4 bytes on, so
    /// the new write item falls inside the recorded range.
    /// </summary>
    internal static unsafe void EmplaceBackWriteItem(std.tz * self) {
        fal(*(Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerWriteResponseItem **)((byte *)self + 4));
        *(int *)((byte *)self + 4) = *(int *)((byte *)self + 4) + 4;
    }

    /// <summary>
    /// Runs fak on the slot at the last pointer, then advances it by 8 bytes, one read item, so the
    /// item counts as built.
    /// </summary>
    internal static unsafe void EmplaceBackReadItem(std.ty * self) {
        fak(*(Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerReadResponseItem **)((byte *)self + 4));
        *(int *)((byte *)self + 4) = *(int *)((byte *)self + 4) + 8;
    }

    /// <summary>
    /// Empties the backout by copying its last pointer over its first and returns that pointer.
    /// After this, DestroyTransactionResponseBackout finds nothing to walk, so the built elements
    /// survive.
    /// </summary>
    internal static unsafe std.gw * ReleaseTransactionResponseBackout(std.ua * self) {
        std.gw *_Last;
        _Last = *(std.gw **)((byte *)self + 4);
        *(std.gw **)self = _Last;
        return _Last;
    }

    /// <summary>
    /// Walks the recorded elements from the first pointer to the last in 8-byte steps. Each element
    /// is a pair whose second word, at offset 4, is passed to boh when nonzero; pairs with a null
    /// second word are skipped. An empty or released range makes the loop run zero times.
    /// </summary>
    internal static unsafe void DestroyTransactionResponseBackout(std.ua * self) {
        std.gw *_Ptr;
        uint _Rep;
        std.gw *_Ptrx;
        _Ptrx = *(std.gw **)((byte *)self + 4);
        for (_Ptr = *(std.gw **)self; _Ptr != _Ptrx; _Ptr = (std.gw *)((byte *)_Ptr + 8)) {
            _Rep = *(uint *)((byte *)_Ptr + 4);
            if (_Rep != 0U) {
                boh(_Rep);
            }
        }
    }

    /// <summary>
    /// Records _Dest as both first and last, so the range starts empty, and stores _Al_ at offset
    /// 8.
    /// </summary>
    internal static unsafe std.ua * InitTransactionResponseBackout(std.ua * self, std.gw * _Dest, std.gv * _Al_) {
        *(std.gw **)self = _Dest;
        *(std.gw **)((byte *)self + 4) = _Dest;
        *(std.gv **)((byte *)self + 8) = _Al_;
        return self;
    }

    /// <summary>
    /// Returns _Arg unchanged, like the other Unfancy helpers in this file.
    /// </summary>
    internal static unsafe std.gw * UnfancyTransactionResponse(std.gw * _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Moves the pair at source into the slot at the last pointer, then advances that pointer by 8
    /// so the new element is covered by the range. Both words of source are nulled, so the
    /// reference-count pointer ends up held only by the new element.
    /// </summary>
    internal static unsafe void EmplaceBackMovedTransactionResponse(std.ua * self, std.gw * source) {
        std.gw *_Ptr;
        _Ptr = *(std.gw **)((byte *)self + 4);
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)_Ptr = null;
        *(std._Ref_count_base **)((byte *)_Ptr + 4) = null;
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)_Ptr = *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)source;
        *(std._Ref_count_base **)((byte *)_Ptr + 4) = *(std._Ref_count_base **)((byte *)source + 4);
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)source = null;
        *(std._Ref_count_base **)((byte *)source + 4) = null;
        *(int *)((byte *)self + 4) = *(int *)((byte *)self + 4) + 8;
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerWriteResponseItem * UnfancyWriteItem(Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerWriteResponseItem * _Ptr) {
        return _Ptr;
    }

    /// <summary>
    /// Runs fal on _Ptr; the allocator argument is not used.
    /// </summary>
    internal static unsafe void ConstructWriteItem(std.tn * _Al, Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerWriteResponseItem * _Ptr) {
        fal(_Ptr);
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerReadResponseItem * UnfancyReadItem(Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerReadResponseItem * _Ptr) {
        return _Ptr;
    }

    /// <summary>
    /// Runs fak on _Ptr; _Al is not used.
    /// </summary>
    internal static unsafe void ConstructReadItem(std.tp * _Al, Fenvaza.DeviceModelServices.Datatypes.External.Communication.CommServerReadResponseItem * _Ptr) {
        fak(_Ptr);
    }

    /// <summary>
    /// Sets the request pointer and its reference-count pointer to null, giving an empty holder.
    /// </summary>
    internal static unsafe std.ik * InitTransactionRequestPointer(std.ik * self) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionRequest **)self = null;
        *(std._Ref_count_base **)((byte *)self + 4) = null;
        return self;
    }

    /// <summary>
    /// Stores _Ptr_ as the only field; no reference count is involved.
    /// </summary>
    internal static unsafe std.uc * InitTransactionResponseOwner(std.uc * self, Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse * _Ptr_) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)self = _Ptr_;
        return self;
    }

    /// <summary>
    /// Empty; ending this owner releases nothing.
    /// </summary>
    internal static unsafe void EndTransactionResponseOwner(std.ub * self) {
    }

    /// <summary>
    /// Writes _Px and _Rx into the two words; the previous contents of self are neither read nor
    /// released.
    /// </summary>
    internal static unsafe void SetTransactionResponsePointer(std.gw * self, Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse * _Px, std._Ref_count_base * _Rx) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)self = _Px;
        *(std._Ref_count_base **)((byte *)self + 4) = _Rx;
    }

    /// <summary>
    /// Returns _Arg unchanged.
    /// </summary>
    internal static unsafe std.gw * ForwardTransactionResponse(std.gw * _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Constructs a pair at _Ptr by taking both words from source and then nulling source, so the
    /// reference-count pointer is moved rather than shared. _Al is not used.
    /// </summary>
    internal static unsafe void MoveConstructTransactionResponse(std.gv * _Al, std.gw * _Ptr, std.gw * source) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)_Ptr = null;
        *(std._Ref_count_base **)((byte *)_Ptr + 4) = null;
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)_Ptr = *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)source;
        *(std._Ref_count_base **)((byte *)_Ptr + 4) = *(std._Ref_count_base **)((byte *)source + 4);
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)source = null;
        *(std._Ref_count_base **)((byte *)source + 4) = null;
    }

    /// <summary>
    /// Moves the pair from _Right into self, leaves _Right as two nulls and returns self. The old
    /// words in self are overwritten without being read.
    /// </summary>
    internal static unsafe std.gw * MoveTransactionResponsePointer(std.gw * self, std.gw * _Right) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)self = *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)_Right;
        *(std._Ref_count_base **)((byte *)self + 4) = *(std._Ref_count_base **)((byte *)_Right + 4);
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionResponse **)_Right = null;
        *(std._Ref_count_base **)((byte *)_Right + 4) = null;
        return self;
    }

    /// <summary>
    /// Does the same move for a request pair: self takes both words and _Right is set to two nulls.
    /// </summary>
    internal static unsafe void MoveTransactionRequestPointer(std.ik * self, std.ik * _Right) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionRequest **)self = *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionRequest **)_Right;
        *(std._Ref_count_base **)((byte *)self + 4) = *(std._Ref_count_base **)((byte *)_Right + 4);
        *(Fenvaza.DeviceModelServices.Datatypes.External.Communication.TransactionRequest **)_Right = null;
        *(std._Ref_count_base **)((byte *)_Right + 4) = null;
    }

    /// <summary>
    /// Returns _Where unchanged and ignores the size and tag, so construction happens in memory the
    /// caller already holds.
    /// </summary>
    internal static unsafe void* @new(uint _Size, void* _Where, bf.__clr_placement_new_t _Tag)
{
        return _Where;
    }

    /// <summary>
    /// Reads a status code through fba, converts it with cpe and wraps the result in a new managed
    /// UnsubscribeResult.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Managed.UnsubscribeResult ToManagedUnsubscribeResult(Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult * unsubscribeResult) {
        return new Fenvaza.DeviceModelServices.Managed.UnsubscribeResult(cpe(*(Fenvaza.DeviceModelServices.Datatypes.External.StatusCode.Type *)fba(unsubscribeResult)));
    }
/// <summary>
/// True when the two iterators hold different result addresses; only the stored pointers are
/// compared, never the results themselves.
/// </summary>
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool UnsubscribeResultIteratorsDiffer(std.uj * self, std.uj * _Right) {
        return *(Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult **)self != *(Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult **)_Right;
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult * DereferenceUnsubscribeResultIterator(std.uj * self) {
        return *(Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult **)self;
    }

    /// <summary>
    /// Leaves the iterator holding null.
    /// </summary>
    internal static unsafe std.uj * InitUnsubscribeResultIterator(std.uj * self) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult **)self = null;
        return self;
    }

    /// <summary>
    /// Counts results as the bytes between the pointers at offsets 4 and 0, shifted right by 2,
    /// since each result takes 4 bytes here. Example: a 12-byte gap gives 3.
    /// </summary>
    internal static unsafe uint UnsubscribeResultCount(std.ui * self) {
        return (uint)(*(int *)((byte *)self + 4) - *(int *)self >> 2);
    }

    /// <summary>
    /// Fills result with the pointer at offset 4, one past the last result, and returns it for
    /// comparison against a begin iterator.
    /// </summary>
    internal static unsafe std.uj * UnsubscribeResultsEnd(std.ui * self, std.uj * result) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult **)result = *(Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult **)((byte *)self + 4);
        return result;
    }

    /// <summary>
    /// Fills result with the pointer at offset 0, the first result.
    /// </summary>
    internal static unsafe std.uj * UnsubscribeResultsBegin(std.ui * self, std.uj * result) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult **)result = *(Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult **)self;
        return result;
    }
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool UnsubscribeResultIteratorsEqual(std.uj * self, std.uj * _Right) {
        return *(Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult **)self == *(Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult **)_Right;
    }

    /// <summary>
    /// Steps one 4-byte element forward by adding 4 to the stored address; there is no check
    /// against the end.
    /// </summary>
    internal static unsafe std.uj * AdvanceUnsubscribeResultIterator(std.uj * self) {
        *(int *)self = *(int *)self + 4;
        return self;
    }

    /// <summary>
    /// Stores _Parg as the position; _Pvector is accepted but not recorded.
    /// </summary>
    internal static unsafe std.uj * InitUnsubscribeResultIterator(std.uj * self, Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult * _Parg, std._Container_base0 * _Pvector) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.UnsubscribeResult **)self = _Parg;
        return self;
    }

    /// <summary>
    /// Empty; iterators are never checked for belonging to the same container.
    /// </summary>
    internal static unsafe void CheckUnsubscribeResultIteratorCompat(std.uj * self, std.uj * _Right) {
    }

    internal static unsafe std.uk * ForwardUnsubscribeResultList(std.uk * _Val) {
        return _Val;
    }

    internal static unsafe void* @new(uint _Size, void* _Where, bq.__clr_placement_new_t _Tag)
{
        return _Where;
    }

    /// <summary>
    /// Maps each of the five native dialog results to the managed member of the same name. Any
    /// other value throws ArgumentOutOfRangeException, so a new native member needs a case here
    /// too.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Managed.ErrorDialogResult ToManagedErrorDialogResult(Fenvaza.DeviceModelServices.Datatypes.External.ErrorDialogResult.Type * unmanagedDownloadType) {
        switch (*unmanagedDownloadType) {
        case Fenvaza.DeviceModelServices.Datatypes.External.ErrorDialogResult.Type.Abort:
            return Fenvaza.DeviceModelServices.Managed.ErrorDialogResult.Abort;
        case Fenvaza.DeviceModelServices.Datatypes.External.ErrorDialogResult.Type.Retry:
            return Fenvaza.DeviceModelServices.Managed.ErrorDialogResult.Retry;
        case Fenvaza.DeviceModelServices.Datatypes.External.ErrorDialogResult.Type.Ignore:
            return Fenvaza.DeviceModelServices.Managed.ErrorDialogResult.Ignore;
        case Fenvaza.DeviceModelServices.Datatypes.External.ErrorDialogResult.Type.Yes:
            return Fenvaza.DeviceModelServices.Managed.ErrorDialogResult.Yes;
        case Fenvaza.DeviceModelServices.Datatypes.External.ErrorDialogResult.Type.No:
            return Fenvaza.DeviceModelServices.Managed.ErrorDialogResult.No;
        default:
            throw new System.ArgumentOutOfRangeException("ErrorDialogResult");
        }
    }
    internal static unsafe void* @new(uint _Size, void* _Where, bm.__clr_placement_new_t _Tag)
{
        return _Where;
    }

    /// <summary>
    /// Follows the same pattern as ToManagedUnsubscribeResult, with the status code read through
    /// fbb.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Managed.UploadResult ToManagedUploadResult(Fenvaza.DeviceModelServices.Datatypes.External.UploadResult * uploadResult) {
        return new Fenvaza.DeviceModelServices.Managed.UploadResult(cpe(*(Fenvaza.DeviceModelServices.Datatypes.External.StatusCode.Type *)fbb(uploadResult)));
    }

    internal static unsafe void* @new(uint _Size, void* _Where, av.__clr_placement_new_t _Tag)
{
        return _Where;
    }

    /// <summary>
    /// Every DestroyValue overload casts self to Value and passes it to fcw, so a single routine
    /// handles all of these value kinds.
    /// </summary>
    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.InvalidValue * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.ev * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.EmptyValue * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.ew * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    /// <summary>
    /// Converts by passing the native value to cws with true as the second argument.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Managed.Value ToManagedValue(Fenvaza.DeviceModelServices.Datatypes.External.Value * value) {
        return cws(value, true);
    }

    /// <summary>
    /// For a slot holding a value pointer, dereferences once and converts as above.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Managed.Value ToManagedValue(Fenvaza.DeviceModelServices.Datatypes.External.Value ** value) {
        return cws(*value, true);
    }
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ValueIteratorsDiffer(std.un * self, std.un * _Right) {
        return *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)self != *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)_Right;
    }

    /// <summary>
    /// Returns the slot address, not the Value; callers dereference once more.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Value ** DereferenceValueIterator(std.un * self) {
        return *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)self;
    }

    internal static unsafe std.un * InitValueIterator(std.un * self) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)self = null;
        return self;
    }

    /// <summary>
    /// End iterator: the pointer at offset 4, one slot past the last stored value pointer.
    /// </summary>
    internal static unsafe std.un * ValuesEnd(std.um * self, std.un * result) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)result = *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)((byte *)self + 4);
        return result;
    }

    /// <summary>
    /// Begin iterator: the pointer at offset 0.
    /// </summary>
    internal static unsafe std.un * ValuesBegin(std.um * self, std.un * result) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)result = *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)self;
        return result;
    }

    /// <summary>
    /// Appends by passing the vector and the slot to dar; PushBackMovedValue uses das with the same
    /// inputs.
    /// </summary>
    internal static unsafe void PushBackValue(std.um * self, Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Val) {
        dar(self, _Val);
    }

    internal static unsafe void PushBackMovedValue(std.um * self, Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Val) {
        das(self, _Val);
    }

    internal static unsafe void DestroyValueVector(std.um * self) {
        cxg(self);
    }

    /// <summary>
    /// An empty vector is three null pointers: first at 0, last at 4 and end of storage at 8.
    /// ValueVectorCapacity and CalculateValueVectorGrowth read offsets 0 and 8 of this layout.
    /// </summary>
    internal static unsafe std.um * InitValueVector(std.um * self) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)self = null;
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)((byte *)self + 4) = null;
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)((byte *)self + 8) = null;
        return self;
    }
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ValueIteratorsEqual(std.un * self, std.un * _Right) {
        return *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)self == *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)_Right;
    }

    /// <summary>
    /// Moves one 4-byte slot forward with no bounds check.
    /// </summary>
    internal static unsafe std.un * AdvanceValueIterator(std.un * self) {
        *(int *)self = *(int *)self + 4;
        return self;
    }

    /// <summary>
    /// Stores _Parg; _Pvector is ignored.
    /// </summary>
    internal static unsafe std.un * InitValueIterator(std.un * self, Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Parg, std._Container_base0 * _Pvector) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)self = _Parg;
        return self;
    }

    /// <summary>
    /// Length in characters, read from offset 16 of the string object; offset 20 holds the
    /// capacity.
    /// </summary>
    internal static unsafe uint WideStringSize(std.en * self) {
        return (uint)(*(int *)((byte *)self + 16));
    }

    /// <summary>
    /// 65535 serves as the end marker for 16-bit characters; PutBackWideChar and WideNotEof test
    /// against it.
    /// </summary>
    internal static ushort WideEof() {
        return 65535;
    }
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WideIntTypesEqual(ushort * _Left, ushort * _Right) {
        return *_Left == *_Right;
    }

    internal static unsafe ushort WideToIntType(char * _Ch) {
        return (ushort)*_Ch;
    }
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
    internal static unsafe char WideToCharType(ushort * _Meta) {
        return (char)(*_Meta);
    }

    internal static unsafe void CheckValueIteratorCompat(std.un * self, std.un * _Right) {
    }

    /// <summary>
    /// The allocator is taken at the vector's own address.
    /// </summary>
    internal static unsafe std.uo * GetValueAllocator(std.um * self) {
        return (std.uo *)self;
    }

    internal static unsafe std.uo * GetValueAllocatorOfPair(std.up * self) {
        return (std.uo *)self;
    }

    /// <summary>
    /// Each GetValueData overload returns the address 8 bytes into self, typed as that overload's
    /// pointer; only the pointer type differs between them.
    /// </summary>
    internal static unsafe byte * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.uq * self) {
        return (byte *)((byte *)self + 8);
    }

    internal static unsafe int * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.ur * self) {
        return (int *)((byte *)self + 8);
    }

    internal static unsafe uint * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.us * self) {
        return (uint *)((byte *)self + 8);
    }

    internal static unsafe long * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.ut * self) {
        return (long *)((byte *)self + 8);
    }

    internal static unsafe ulong * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.uu * self) {
        return (ulong *)((byte *)self + 8);
    }

    internal static unsafe float * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.uv * self) {
        return (float *)((byte *)self + 8);
    }

    internal static unsafe double * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.uw * self) {
        return (double *)((byte *)self + 8);
    }

    internal static unsafe bool * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.ux * self) {
        return (bool *)((byte *)self + 8);
    }

    /// <summary>
    /// Here the data is a wide string object, so WideStringSize, WideStringData and WriteWideString
    /// can take the returned pointer.
    /// </summary>
    internal static unsafe std.en * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.uy * self) {
        return (std.en *)((byte *)self + 8);
    }

    /// <summary>
    /// The std.ga data read here and in the next overload is laid out as ByteVectorFirst and
    /// ByteVectorLast expect, with pointers at offsets 0 and 4.
    /// </summary>
    internal static unsafe std.ga * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.uz * self) {
        return (std.ga *)((byte *)self + 8);
    }

    internal static unsafe std.ga * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.va * self) {
        return (std.ga *)((byte *)self + 8);
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.DateTimeType * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.vb * self) {
        return (Fenvaza.DeviceModelServices.Datatypes.External.DateTimeType *)((byte *)self + 8);
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.TimeSpanType * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.vd * self) {
        return (Fenvaza.DeviceModelServices.Datatypes.External.TimeSpanType *)((byte *)self + 8);
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.EUInfo * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.ve * self) {
        return (Fenvaza.DeviceModelServices.Datatypes.External.EUInfo *)((byte *)self + 8);
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Range * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.vf * self) {
        return (Fenvaza.DeviceModelServices.Datatypes.External.Range *)((byte *)self + 8);
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.EnumValuesType * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.vg * self) {
        return (Fenvaza.DeviceModelServices.Datatypes.External.EnumValuesType *)((byte *)self + 8);
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.VariableDataType * GetValueData(Fenvaza.DeviceModelServices.Datatypes.External.vh * self) {
        return (Fenvaza.DeviceModelServices.Datatypes.External.VariableDataType *)((byte *)self + 8);
    }

    internal static unsafe std.vi * ForwardVectorStorage(std.vi * _Val) {
        return _Val;
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Value ** UnfancyValuePointer(Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Uses the same three-null layout as InitValueVector for the allocator-and-pointers pair; the
    /// tag only selects this overload.
    /// </summary>
    internal static unsafe std.up * InitValueStorage(std.up * self, std._Zero_then_variadic_args_t _Tag) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)self = null;
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)((byte *)self + 4) = null;
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)((byte *)self + 8) = null;
        return self;
    }

    /// <summary>
    /// Empty; nothing is done for the slots in the range, and the Value objects they point to are
    /// not destroyed here.
    /// </summary>
    internal static unsafe void DestroyValueRange(Fenvaza.DeviceModelServices.Datatypes.External.Value ** _First, Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Last, std.uo * _Al) {
    }

    /// <summary>
    /// Works on the part of the stream 80 bytes into self, passing that address first to dcf and
    /// then, cast, to fbg.
    /// </summary>
    internal static unsafe void DestroyWideStringStream(std.hr * self) {
        std.hr *_Ptr;
        _Ptr = (std.hr *)((byte *)self + 80);
        dcf(_Ptr);
        fbg((std.fk *)_Ptr);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.uq * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.ur * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.us * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.ut * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.uu * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.uv * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.uw * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.ux * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.vb * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    internal static unsafe void DestroyValue(Fenvaza.DeviceModelServices.Datatypes.External.vd * self) {
        fcw((Fenvaza.DeviceModelServices.Datatypes.External.Value *)self);
    }

    /// <summary>
    /// Tries to step back one character. It goes ahead only when fbk gives a non-null pointer above
    /// the one fbx gives. Even then it needs _Meta to be the end marker, to equal the character
    /// just before that pointer, or bit 2 of the int at offset 60 to be clear.
    /// </summary>
    internal static unsafe ushort PutBackWideChar(std.hs * self, ushort _Meta) {
        char *_Ptr;
        _Ptr = fbk((std.fs *)self);
        if (_Ptr != null && (ulong)_Ptr > (ulong)fbx((std.fs *)self)) {
            if (_Meta == 65535 || _Meta == *(ushort *)((byte *)_Ptr - 2) || (*(int *)((byte *)self + 60) & 2) == 0) {
                // fbi is called with -1, then a real character is written where fbk now points;
                // the end marker writes nothing. Success returns _Meta, or 0 for the marker, so
                // 65535 is left to signal failure.
                fbi((std.fs *)self, -1);
                if (_Meta != 65535) {
                    *(ushort *)fbk((std.fs *)self) = _Meta;
                }
                return (ushort)(_Meta == 65535 ? 0 : _Meta);
            }
        }
        // Reached when either check above fails, and reported to the caller with the end marker.
        return 65535;
    }

    /// <summary>
    /// Writes three zero ints, the same empty state InitValueVector writes with pointers.
    /// </summary>
    internal static unsafe std.vi * InitVectorStorage(std.vi * self) {
        *(int *)self = 0;
        *(int *)((byte *)self + 4) = 0;
        *(int *)((byte *)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Returns self; no copy is made.
    /// </summary>
    internal static unsafe std.uo * CopyValueAllocator(std.uo * self) {
        return self;
    }
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SentryIsOk(std.fi.sentry * self) {
        return *(byte *)((byte *)self + 4) != 0;
    }

    internal static unsafe char * ForwardWideChars(char * _Val) {
        return _Val;
    }

    /// <summary>
    /// Adds the 64-bit fields at offsets 0 and 8 to give one position value.
    /// </summary>
    internal static unsafe long StreamPositionOffset(std.gl * self) {
        return *(long *)((byte *)self + 8) + *(long *)self;
    }

    /// <summary>
    /// Maps 65535 to 0 and passes any other code through, so the result never equals WideEof.
    /// </summary>
    internal static unsafe ushort WideNotEof(ushort * _Meta) {
        return (ushort)(*_Meta == 65535 ? 0 : *_Meta);
    }
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WideCharsEqual(char * _Left, char * _Right) {
        return *(ushort *)_Left == *(ushort *)_Right;
    }

    /// <summary>
    /// Builds flags from _Mode one bit at a time: bit 1 clear adds 4, bit 2 clear adds 2, bit 8 set
    /// adds 8 and bit 4 set adds 16. Example: _Mode 1 gives 2, _Mode 3 gives 0, _Mode 0 gives 6 and
    /// _Mode 12 gives 30.
    /// </summary>
    internal static int GetStringBufferState(int _Mode) {
        int _Result = 0;
        _Result = (_Mode & 1) != 0 ? _Result : 4;
        if ((_Mode & 2) == 0) {
            _Result |= 2;
        }
        if ((_Mode & 8) != 0) {
            _Result |= 8;
        }
        if ((_Mode & 4) != 0) {
            _Result |= 16;
        }
        return _Result;
    }

    /// <summary>
    /// Passes the string's first character and its length from offset 16 to ddy, and returns what
    /// ddy returns.
    /// </summary>
    internal static unsafe std.fi * WriteWideString(std.fi * _Ostr, std.en * _Str) {
        char *_Ptr;
        uint _Size = (uint)(*(int *)((byte *)_Str + 16));
        _Ptr = (char *)_Str;
        // A capacity of 8 or more at offset 20 means the characters live in a separate buffer
        // whose address is at offset 0. Below 8 they sit inline at the start of the object.
        // WideStringData and WideStringContentEquals choose the same way.
        if (8U <= (uint)(*(int *)((byte *)_Str + 20))) {
            _Ptr = *(char **)_Str;
        }
        return ddy(_Ostr, _Ptr, _Size);
    }
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WideStringsEqual(std.en * _Left, std.en * _Right) {
        return WideStringContentEquals(_Left, _Right);
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Value ** ForwardValuePointer(Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Returns _Arg as is; the source slot is not cleared, so a move of a raw pointer is the same
    /// as a copy.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Value ** MoveValuePointer(Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Returns whichever argument holds the higher address, compared as 32-bit unsigned values; on
    /// a tie _Left wins.
    /// </summary>
    internal static unsafe char ** LaterWideCharPointer(char ** _Left, char ** _Right) {
        return *(uint *)_Left >= *(uint *)_Right ? _Left : _Right;
    }

    internal static unsafe std.hs * ForwardWideStringBuffer(std.hs * _Val) {
        return _Val;
    }

    internal static unsafe char * UnfancyWideChars(char * _Val) {
        return _Val;
    }

    /// <summary>
    /// Returns the pointer at offset 4, one past the last byte; subtracting ByteVectorFirst gives
    /// the byte count.
    /// </summary>
    internal static unsafe byte * ByteVectorLast(std.ga * self) {
        return *(byte **)((byte *)self + 4);
    }

    internal static unsafe byte * ByteVectorFirst(std.ga * self) {
        return *(byte **)self;
    }

    internal static unsafe void OrphanValueRange(std.um * self, Fenvaza.DeviceModelServices.Datatypes.External.Value ** _First, Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Last) {
    }

    /// <summary>
    /// Works like CalculateTransactionResponseGrowth but for 4-byte slots, with a limit of
    /// 1073741823. Example: capacity 8 gives 12, so a request for 30 returns 30.
    /// </summary>
    internal static unsafe uint CalculateValueVectorGrowth(std.um * self, uint _Newsize) {
        uint _Oldsize = (uint)(*(int *)((byte *)self + 8) - *(int *)self >> 2);
        uint _Size = _Oldsize >> 1;
        // Comparing against the limit minus the half avoids overflow in the sum. Once capacity
        // passes about two thirds of the limit, the limit itself is returned.
        if (_Oldsize > 1073741823U - _Size) {
            return 1073741823U;
        }
        uint _Newoff = _Size + _Oldsize;
        return _Newoff < _Newsize ? _Newsize : _Newoff;
    }

    internal static unsafe uint ValueVectorMaxSize(std.um * self) {
        return 1073741823U;
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Value ** AllocateValues(std.uo * self, uint _Count) {
        if (_Count > 1073741823U) {
            bnm();
        }
        void *_Ptr;
        uint _Bytes = _Count * 4U;
        if (_Bytes >= 4096U) {
            _Ptr = bsj(_Bytes);
        } else if (_Bytes == 0U) {
            _Ptr = null;
        } else {
            _Ptr = @new(_Bytes);
        }
        return (Fenvaza.DeviceModelServices.Datatypes.External.Value **)_Ptr;
    }
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WideStringContentEquals(std.en * self, std.en * _Right) {
        char *_Ptr1;
        char *_Ptr2;
        _Ptr2 = (char *)_Right;
        // Each side's data pointer is chosen by its own capacity, so an inline string can be
        // compared with one held in a separate buffer.
        if (8U <= (uint)(*(int *)((byte *)_Right + 20))) {
            _Ptr2 = *(char **)_Right;
        }
        _Ptr1 = (char *)self;
        if (8U <= (uint)(*(int *)((byte *)self + 20))) {
            _Ptr1 = *(char **)self;
        }
        uint _Size = (uint)(*(int *)((byte *)self + 16));
        return (int)_Size == *(int *)((byte *)_Right + 16) && cdi(_Ptr1, _Ptr2, _Size) == 0;
    }

    /// <summary>
    /// Returns the first character: the buffer address at offset 0 when the capacity is 8 or more,
    /// otherwise the object's own address.
    /// </summary>
    internal static unsafe char * WideStringData(std.en * self) {
        char *_Ptr;
        _Ptr = (char *)self;
        if (8U <= (uint)(*(int *)((byte *)self + 20))) {
            _Ptr = *(char **)self;
        }
        return _Ptr;
    }

    internal static unsafe std.uo * GetConstValueAllocator(std.um * self) {
        return (std.uo *)self;
    }

    /// <summary>
    /// Counts 4-byte slots between offset 0 and the end of storage at offset 8.
    /// </summary>
    internal static unsafe uint ValueVectorCapacity(std.um * self) {
        return (uint)(*(int *)((byte *)self + 8) - *(int *)self >> 2);
    }

    internal static unsafe uint ValueAllocatorMaxSize(std.uo * _Al) {
        return 1073741823U;
    }

    internal static unsafe std.uo * GetConstValueAllocatorOfPair(std.up * self) {
        return (std.uo *)self;
    }

    /// <summary>
    /// Copies the Value pointer itself; the Value is shared, not duplicated.
    /// </summary>
    internal static unsafe void ConstructValuePointerCopy(Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Obj, Fenvaza.DeviceModelServices.Datatypes.External.Value ** source) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value **)_Obj = *(Fenvaza.DeviceModelServices.Datatypes.External.Value **)source;
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Value ** UnfancyConstructedValuePointer(Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Ptr) {
        return _Ptr;
    }

    internal static unsafe void AllocatorConstructValuePointerCopy(std.uo * _Al, Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.Value ** source) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value **)_Ptr = *(Fenvaza.DeviceModelServices.Datatypes.External.Value **)source;
    }

    /// <summary>
    /// Moves the bytes of the range to _Dest with memmove, which allows overlapping ranges, and
    /// returns the slot after the last one written. Example: 3 slots is 12 bytes, so the result is
    /// _Dest plus 12 bytes.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Value ** CopyValuePointerRange(Fenvaza.DeviceModelServices.Datatypes.External.Value ** _First, Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Last, Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Dest, std.uo * _Al) {
        int _Count = (int)((byte *)_Last - (byte *)_First);
        memmove((void *)_Dest, (void *)_First, (uint)_Count);
        return (Fenvaza.DeviceModelServices.Datatypes.External.Value **)((byte *)_Dest + (_Count >> 2) * 4);
    }

    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Value ** UnwrapValueIterator(Fenvaza.DeviceModelServices.Datatypes.External.Value *** _It) {
        return *_It;
    }

    /// <summary>
    /// As with the copy, source keeps its pointer after the move.
    /// </summary>
    internal static unsafe void ConstructValuePointerMove(Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Obj, Fenvaza.DeviceModelServices.Datatypes.External.Value ** source) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value **)_Obj = *(Fenvaza.DeviceModelServices.Datatypes.External.Value **)source;
    }

    internal static unsafe void AllocatorConstructValuePointerMove(std.uo * _Al, Fenvaza.DeviceModelServices.Datatypes.External.Value ** _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.Value ** source) {
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value **)_Ptr = *(Fenvaza.DeviceModelServices.Datatypes.External.Value **)source;
    }

    internal static unsafe std.gn * ForwardArgument(std.gn * _Arg) {
        return _Arg;
    }
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WideCharRangesEqual(char * _Left, uint _Left_size, char * _Right, uint _Right_size) {
        return _Left_size == _Right_size && cdi(_Left, _Right, _Left_size) == 0;
    }

    /// <summary>
    /// Empties the value-pointer range by copying its last pointer (offset 4) over its first and
    /// returns it; the slots built before it stay in place.
    /// </summary>
    internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Value ** ReleaseValueBackout(std.vk * self) {
        Fenvaza.DeviceModelServices.Datatypes.External.Value **_Last;
        _Last = *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)((byte *)self + 4);
        *(Fenvaza.DeviceModelServices.Datatypes.External.Value ***)self = _Last;
        return _Last;
    }
}
