/*
 * Manages growable arrays laid out as three pointer slots (first, last, end) at offsets 0, 4 and 8
 * of their header: byte arrays, 56-byte Parameter records and 44-byte ReadSpecifier records, plus
 * iteration over 24-byte ReadResult records. Allocation goes through one size rule: 4096 bytes or
 * more go to bsj, smaller nonzero sizes go to @new, and zero gives null. Growth is 1.5 times the
 * old capacity, capped at a per-type maximum chosen so that count times element size still fits in
 * a uint. Backout records hold a (first, last) range of elements already built in a destination,
 * so a failed fill can tear them down. The file also maps the six ParameterFilter values both ways
 * and builds a native LegacyDownloadSequence from a managed one.
 */
using System;

internal partial class Module1
{
	/// <summary>
	/// Byte stride of one Parameter element. Pointers step by this amount, and byte spans are
	/// divided by it to get element counts.
	/// </summary>
	private const int ParameterSize = 56;
	/// <summary>
	/// Byte stride of one ReadResult element, used by the size and increment helpers below.
	/// </summary>
	private const int ReadResultSize = 24;
	/// <summary>
	/// Byte stride of one ReadSpecifier element. It plays the same role for ReadSpecifier arrays
	/// that ParameterSize plays for Parameter arrays.
	/// </summary>
	private const int ReadSpecifierSize = 44;
	private const uint DownloadSequenceSize = 12u;

	/// <summary>
	/// Moves ownership of a byte buffer: copies _Right's first, last and end slots into a and nulls
	/// them in _Right, so only a refers to the buffer afterwards. Because all three values are held
	/// in locals before a is written, passing the same header as both arguments leaves it
	/// unchanged.
	/// </summary>
	internal static unsafe std.ga* CharVectorMove(std.ga* a, std.ga* _Right)
	{
		byte* first, last;
		byte* end = *(byte**)((byte*)_Right + 8);
		*(byte**)((byte*)_Right + 8) = null;
		last = *(byte**)((byte*)_Right + 4);
		*(byte**)((byte*)_Right + 4) = null;
		first = *(byte**)_Right;
		*(byte**)_Right = null;
		*(byte**)a = first;
		*(byte**)((byte*)a + 4) = last;
		*(byte**)((byte*)a + 8) = end;
		return a;
	}

	/// <summary>
	/// Puts a byte-array header into its empty state: all three slots null, so size and capacity
	/// both compute to 0.
	/// </summary>
	internal static unsafe std.ga* CharVectorConstruct(std.ga* a)
	{
		*(byte**)a = null;
		*(byte**)((byte*)a + 4) = null;
		*(byte**)((byte*)a + 8) = null;
		return a;
	}

	/// <summary>
	/// Compares only the stored element addresses. The return value is marshalled as a single byte.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ParameterIteratorEquals(std.rs* a, std.rs* _Right)
	{
		return *(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)a == *(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)_Right;
	}

	/// <summary>
	/// Stores just the element address in the iterator. The container argument is not recorded
	/// anywhere.
	/// </summary>
	internal static unsafe std.rs* ParameterIteratorConstruct(std.rs* a, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _Parg, std._Container_base0* _Pvector)
	{
		*(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)a = _Parg;
		return a;
	}

	/// <summary>
	/// Returns the header address itself, reinterpreted as an allocator pointer; no separate
	/// allocator object is stored.
	/// </summary>
	internal static unsafe std.gx* CharVectorGetAllocator(std.ga* a)
	{
		return (std.gx*)a;
	}

	/// <summary>
	/// Capacity in bytes is end minus first, since each element is one byte. For example, first at
	/// 0x1000 and end at 0x1010 gives 16.
	/// </summary>
	internal static unsafe uint CharVectorCapacity(std.ga* a)
	{
		return (uint)(*(byte**)((byte*)a + 8) - *(byte**)a);
	}

	/// <summary>
	/// Returns int.MaxValue, the same limit that CharVectorBuy and CharVectorCalculateGrowth
	/// enforce.
	/// </summary>
	internal static unsafe uint CharVectorMaxSize(std.ga* a)
	{
		return 2147483647u;
	}

	internal static unsafe void ParameterIteratorCompat(std.rs* a, std.rs* _Right)
	{
	}

	internal static unsafe std.gx* CharPairGetAllocator(std.hd* a)
	{
		return (std.gx*)a;
	}

	internal static unsafe std.gx* CharVectorAllocatorReference(std.ga* a)
	{
		return (std.gx*)a;
	}

	/// <summary>
	/// The allocator-level limit is the full uint range; the tighter vector limit comes from
	/// CharVectorMaxSize.
	/// </summary>
	internal static unsafe uint CharAllocatorMaxSize(std.gx* allocator)
	{
		return uint.MaxValue;
	}

	/// <summary>
	/// Returns raw, uninitialized storage for _Count bytes, routed by size.
	/// </summary>
	internal static unsafe byte* CharAllocatorAllocate(std.gx* a, uint _Count)
	{
		void* memory;
		// Requests of 4096 bytes or more go to bsj; smaller nonzero requests go to the plain @new
		// overload.
		if (_Count >= 4096u)
		{
			memory = bsj(_Count);
		}
		else if (_Count != 0u)
		{
			memory = @new(_Count);
		}
		else
		{
			// A zero-byte request allocates nothing and yields null, which matches the all-null
			// empty header.
			memory = null;
		}
		return (byte*)memory;
	}

	internal static unsafe std.gx* CharPairAllocatorReference(std.hd* a)
	{
		return (std.gx*)a;
	}

	internal static unsafe std.ru* ForwardParameterVectorValue(std.ru* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Appends one Parameter built from b and returns the address of the new element.
	/// </summary>
	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Parameter* ParameterVectorEmplaceBack(std.rr* a, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* b)
	{
		Fenvaza.DeviceModelServices.Datatypes.External.Parameter** last = (Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)((byte*)a + 4);
		Fenvaza.DeviceModelServices.Datatypes.External.Parameter* where = *last;
		// Spare capacity exists while last has not reached end.
		if (where != *(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)((byte*)a + 8))
		{
			// fgc builds the element in place at the current last slot, before last is advanced.
			// If the build fails, the vector's size is unchanged.
			fgc(*last, b);
			Fenvaza.DeviceModelServices.Datatypes.External.Parameter* result = *last;
			*last = (Fenvaza.DeviceModelServices.Datatypes.External.Parameter*)((byte*)result + ParameterSize);
			return result;
		}
		// With no spare slot (last equals end), the append is handed to cke along with the
		// insertion point.
		return cke(a, where, b);
	}

	/// <summary>
	/// Zeroes the three pointer slots of a Parameter header. The tag argument only selects this
	/// overload.
	/// </summary>
	internal static unsafe std.rv* ParameterPairConstruct(std.rv* a, std._Zero_then_variadic_args_t tag)
	{
		*(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)a = null;
		*(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)((byte*)a + 4) = null;
		*(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)((byte*)a + 8) = null;
		return a;
	}

	internal static unsafe std.gx* ForwardCharAllocator(std.gx* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Replaces the pointer at _Val with the pointer read from _New_val and returns the previous
	/// value, in the manner of an exchange.
	/// </summary>
	internal static unsafe byte* ExchangeBytePointer(byte** _Val, void** _New_val)
	{
		byte* old = *_Val;
		*_Val = *(byte**)_New_val;
		return old;
	}

	/// <summary>
	/// Fills a byte-array header from three separate pointer locations (first, last, end, in that
	/// order). The allocator argument is not stored.
	/// </summary>
	internal static unsafe std.hd* CharPairConstruct(std.hd* a, std._One_then_variadic_args_t tag, std.gx* _Val1, byte** b, byte** i, byte** s)
	{
		*(byte**)a = *b;
		*(byte**)((byte*)a + 4) = *i;
		*(byte**)((byte*)a + 8) = *s;
		return a;
	}

	internal static unsafe std.hd* CharPairConstructEmpty(std.hd* a, std._Zero_then_variadic_args_t tag)
	{
		*(byte**)a = null;
		*(byte**)((byte*)a + 4) = null;
		*(byte**)((byte*)a + 8) = null;
		return a;
	}

	internal static unsafe void DestroyCharRange(byte* _First, byte* _Last, std.gx* _Al)
	{
	}

	/// <summary>
	/// Copies the bytes in [_First, _Last) to _Dest and returns the address just past the copied
	/// bytes. The byte count goes through int, so the range must be under 2 GB.
	/// </summary>
	internal static unsafe byte* UninitializedMoveChars(byte* _First, byte* _Last, byte* _Dest, std.gx* _Al)
	{
		int count = (int)(_Last - _First);
		// memmove is used rather than a plain copy, so overlapping source and destination ranges
		// are copied correctly.
		memmove((void*)_Dest, (void*)_First, (uint)count);
		return _Dest + count;
	}

	internal static unsafe byte* UnwrapCharIterator(byte** _It)
	{
		return *_It;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.gx* CharAllocatorConstruct(std.gx* a, std.gx* other)
	{
		return a;
	}

	/// <summary>
	/// Commits a byte backout by setting first equal to last, so the guarded range becomes empty.
	/// Returns that end address, which is where the filled range stops.
	/// </summary>
	internal static unsafe byte* ReleaseCharBackout(std.rw* a)
	{
		byte* last = *(byte**)((byte*)a + 4);
		*(byte**)a = last;
		return last;
	}

	internal static unsafe void DestroyCharBackout(std.rw* a)
	{
	}

	/// <summary>
	/// Starts a backout with an empty range: first and last both at _Dest, and the allocator
	/// pointer in the third slot.
	/// </summary>
	internal static unsafe std.rw* CharBackoutConstruct(std.rw* a, byte* _Dest, std.gx* _Al_)
	{
		*(byte**)a = _Dest;
		*(byte**)((byte*)a + 4) = _Dest;
		*(std.gx**)((byte*)a + 8) = _Al_;
		return a;
	}

	internal static unsafe std.ru* ParameterVectorValueConstruct(std.ru* a)
	{
		*(byte**)a = null;
		*(byte**)((byte*)a + 4) = null;
		*(byte**)((byte*)a + 8) = null;
		return a;
	}

	internal static unsafe std.rx* ParameterAllocatorConstruct(std.rx* a)
	{
		return a;
	}

	/// <summary>
	/// Initializes a header from explicit first, last and end pointers. The caller must ensure
	/// first &lt;= last &lt;= end within one block.
	/// </summary>
	internal static unsafe std.kc* CharVectorValueConstruct(std.kc* a, byte* _First, byte* _Last, byte* _End)
	{
		*(byte**)a = _First;
		*(byte**)((byte*)a + 4) = _Last;
		*(byte**)((byte*)a + 8) = _End;
		return a;
	}

	internal static unsafe std.kc* CharVectorValueConstruct(std.kc* a)
	{
		*(byte**)a = null;
		*(byte**)((byte*)a + 4) = null;
		*(byte**)((byte*)a + 8) = null;
		return a;
	}

	internal static unsafe std.gx* CharAllocatorConstruct(std.gx* a)
	{
		return a;
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Parameter* UnfancyParameter(Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same in-place append as ParameterVectorEmplaceBack, but without the capacity check. The
	/// caller must already know that last is below end, or the write lands past the block.
	/// </summary>
	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Parameter* ParameterVectorEmplaceBackWithUnusedCapacity(std.rr* a, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* b)
	{
		Fenvaza.DeviceModelServices.Datatypes.External.Parameter** last = (Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)((byte*)a + 4);
		fgc(*last, b);
		Fenvaza.DeviceModelServices.Datatypes.External.Parameter* result = *last;
		*last = (Fenvaza.DeviceModelServices.Datatypes.External.Parameter*)((byte*)result + ParameterSize);
		return result;
	}

	internal static unsafe byte* ForwardCharPointer(byte* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.gx* MoveCharAllocator(std.gx* _Arg)
	{
		return _Arg;
	}

	internal static unsafe byte** ForwardCharIterator(byte** _Arg)
	{
		return _Arg;
	}

	internal static unsafe byte* MoveCharPointer(byte* _Arg)
	{
		return _Arg;
	}

	internal static unsafe byte* UnfancyCharPointer(byte* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Copies [_First, _Last) to _Dest with memmove and returns _Dest plus the count. For example,
	/// a 10-byte source written to D returns D + 10.
	/// </summary>
	internal static unsafe byte* CopyMemmoveChars(byte* _First, byte* _Last, byte* _Dest)
	{
		uint count = (uint)(int)(_Last - _First);
		memmove((void*)_Dest, (void*)_First, count);
		return _Dest + (int)count;
	}

	internal static unsafe byte* UnwrapCharPointer(byte** _Val)
	{
		return *_Val;
	}

	internal static unsafe std.rx* ParameterVectorGetAllocator(std.rr* a)
	{
		return (std.rx*)a;
	}

	internal static unsafe void OrphanParameterRange(std.rr* a, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* first, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* last)
	{
	}

	/// <summary>
	/// Picks a new Parameter capacity: 1.5 times the current capacity, raised to _Newsize if that
	/// is larger, and capped at 76695844 elements.
	/// </summary>
	internal static unsafe uint ParameterVectorCalculateGrowth(std.rr* a, uint _Newsize)
	{
		// Capacity is the byte span from first to end divided by the 56-byte stride. An empty
		// vector gives 0, so the geometric term is 0 and _Newsize wins.
		uint oldCapacity = (uint)((int)(*(byte**)((byte*)a + 8) - *(byte**)a) / ParameterSize);
		uint half = oldCapacity >> 1;
		// Written as a subtraction so that oldCapacity + half is never formed when it would pass
		// the cap. For example, capacity 60000000 has half 30000000, and 60000000 > 46695844, so
		// the cap is returned.
		if (oldCapacity > 76695844u - half)
		{
			return 76695844u;
		}
		// For capacity 10, half is 5, giving 15; with _Newsize 20 the result is 20.
		uint geometric = half + oldCapacity;
		uint result;
		if (geometric >= _Newsize)
		{
			result = geometric;
		}
		else
		{
			result = _Newsize;
		}
		return result;
	}

	internal static unsafe uint ParameterVectorMaxSize(std.rr* a)
	{
		return 76695844u;
	}

	/// <summary>
	/// Returns uninitialized storage for _Count Parameters, using the same 4096-byte routing as the
	/// byte allocator.
	/// </summary>
	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Parameter* ParameterAllocatorAllocate(std.rx* a, uint _Count)
	{
		// bnm is called for counts above the cap. At the cap itself, 76695844 * 56 = 4294967264,
		// which still fits in a uint, so the multiplication below cannot wrap.
		if (_Count > 76695844u)
		{
			bnm();
		}
		uint bytes = _Count * (uint)ParameterSize;
		void* memory;
		if (bytes >= 4096u)
		{
			memory = bsj(bytes);
		}
		else if (bytes != 0u)
		{
			memory = @new(bytes);
		}
		else
		{
			memory = null;
		}
		return (Fenvaza.DeviceModelServices.Datatypes.External.Parameter*)memory;
	}

	internal static unsafe void OrphanCharRange(std.ga* a, byte* first, byte* last)
	{
	}

	/// <summary>
	/// Same 1.5x growth rule for byte arrays, capped at int.MaxValue. For example, capacity
	/// 1500000000 has half 750000000, which exceeds 2147483647 - 750000000, so the cap is returned.
	/// </summary>
	internal static unsafe uint CharVectorCalculateGrowth(std.ga* a, uint _Newsize)
	{
		uint oldCapacity = (uint)(*(byte**)((byte*)a + 8) - *(byte**)a);
		uint half = oldCapacity >> 1;
		if (oldCapacity > 2147483647u - half)
		{
			return 2147483647u;
		}
		uint geometric = half + oldCapacity;
		uint result;
		if (geometric >= _Newsize)
		{
			result = geometric;
		}
		else
		{
			result = _Newsize;
		}
		return result;
	}

	internal static unsafe std.rx* ParameterPairGetAllocator(std.rv* a)
	{
		return (std.rx*)a;
	}

	internal static unsafe std.rx* ParameterVectorAllocatorReference(std.rr* a)
	{
		return (std.rx*)a;
	}

	/// <summary>
	/// Element capacity is the byte span from first to end divided by 56. For example, a 560-byte
	/// span gives 10.
	/// </summary>
	internal static unsafe uint ParameterVectorCapacity(std.rr* a)
	{
		return (uint)((int)(*(byte**)((byte*)a + 8) - *(byte**)a) / ParameterSize);
	}

	internal static unsafe uint ParameterAllocatorMaxSize(std.rx* allocator)
	{
		return 76695844u;
	}

	internal static unsafe std.rx* ParameterPairAllocatorReference(std.rv* a)
	{
		return (std.rx*)a;
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Parameter* ToParameterAddress(Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Builds a Parameter at _Ptr from a through fgc; the allocator argument is ignored.
	/// </summary>
	internal static unsafe void ConstructParameter(std.rx* allocator, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* a)
	{
		fgc(_Ptr, a);
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Parameter* UnwrapParameterIterator(Fenvaza.DeviceModelServices.Datatypes.External.Parameter** _It)
	{
		return *_It;
	}

	/// <summary>
	/// Calls exq on each Parameter in [_First, _Last), stepping 56 bytes at a time. An empty range
	/// does nothing. _Last must be reachable from _First in whole 56-byte steps, because the loop
	/// stops only on equality.
	/// </summary>
	internal static unsafe void DestroyParameterRange(Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _First, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _Last, std.rx* _Al)
	{
		if (_First != _Last)
		{
			do
			{
				exq(_First);
				_First = (Fenvaza.DeviceModelServices.Datatypes.External.Parameter*)((byte*)_First + ParameterSize);
			}
			while (_First != _Last);
		}
	}

	/// <summary>
	/// Constructs a byte element by copying the single byte at a.
	/// </summary>
	internal static unsafe void ConstructChar(byte* _Obj, byte* a)
	{
		*_Obj = *a;
	}

	internal static unsafe void AllocatorConstructChar(std.gx* allocator, byte* _Ptr, byte* a)
	{
		*_Ptr = *a;
	}

	internal static unsafe byte* ForwardCharValue(byte* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void AllocatorConstructCharCopy(std.gx* allocator, byte* _Ptr, byte* a)
	{
		*_Ptr = *a;
	}

	/// <summary>
	/// Converts a Parameter count to a byte size, calling bnm first when the product could exceed
	/// the uint range.
	/// </summary>
	internal static uint GetParameterArraySize(uint _Count)
	{
		if (_Count > 76695844u)
		{
			bnm();
		}
		return _Count * (uint)ParameterSize;
	}

	/// <summary>
	/// Commits the Parameter backout: first is set to last, so a later DestroyParameterBackout
	/// finds an empty range and leaves the built elements alone. Returns the end of the filled
	/// range.
	/// </summary>
	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Parameter* ReleaseParameterBackout(std.rz* a)
	{
		Fenvaza.DeviceModelServices.Datatypes.External.Parameter* last = *(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)((byte*)a + 4);
		*(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)a = last;
		return last;
	}

	/// <summary>
	/// Calls exq on every element between the backout's first and last slots. Before release, these
	/// are exactly the elements appended so far; after release, the range is empty.
	/// </summary>
	internal static unsafe void DestroyParameterBackout(std.rz* a)
	{
		Fenvaza.DeviceModelServices.Datatypes.External.Parameter* current;
		Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _Last = *(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)((byte*)a + 4);
		current = *(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)a;
		if (current != _Last)
		{
			do
			{
				exq(current);
				current = (Fenvaza.DeviceModelServices.Datatypes.External.Parameter*)((byte*)current + ParameterSize);
			}
			while (current != _Last);
		}
	}

	/// <summary>
	/// Starts an empty Parameter backout at _Dest and records the allocator in the third slot.
	/// </summary>
	internal static unsafe std.rz* ParameterBackoutConstruct(std.rz* a, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _Dest, std.rx* _Al_)
	{
		*(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)a = _Dest;
		*(Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)((byte*)a + 4) = _Dest;
		*(std.rx**)((byte*)a + 8) = _Al_;
		return a;
	}

	/// <summary>
	/// Copy-constructs a byte array: a starts empty, then clv receives the source byte count
	/// together with the addresses of _Right's first and last slots.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe std.ga* CharVectorConstruct(std.ga* a, std.ga* _Right)
	{
		*(byte**)a = null;
		*(byte**)((byte*)a + 4) = null;
		*(byte**)((byte*)a + 8) = null;
		std.ga* last = (std.ga*)((byte*)_Right + 4);
		// The count is last minus first in bytes. For example, a source holding 7 bytes passes 7.
		clv(a, (uint)(*(byte**)last - *(byte**)_Right), (byte**)_Right, (byte**)last);
		return a;
	}

	internal static unsafe std.gx* CharAllocatorSelectForCopy(std.gx* a, std.gx* _Al)
	{
		return a;
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Parameter* ForwardParameter(Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Appends one element to the backout range through exr. last advances only after exr returns,
	/// so an element whose construction failed is never included in the range that gets torn down.
	/// </summary>
	internal static unsafe void ParameterBackoutEmplaceBack(std.rz* a, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* b)
	{
		Fenvaza.DeviceModelServices.Datatypes.External.Parameter** last = (Fenvaza.DeviceModelServices.Datatypes.External.Parameter**)((byte*)a + 4);
		exr(*last, b);
		*last = (Fenvaza.DeviceModelServices.Datatypes.External.Parameter*)((byte*)*last + ParameterSize);
	}

	/// <summary>
	/// Calls exq on a single Parameter; the allocator argument is ignored.
	/// </summary>
	internal static unsafe void AllocatorDestroyParameter(std.rx* allocator, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _Ptr)
	{
		exq(_Ptr);
	}

	internal static unsafe byte* ForwardCharArgument(byte* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Zeroes a byte-array header. The allocator argument is accepted but not stored.
	/// </summary>
	internal static unsafe std.hd* CharPairConstructWithAllocator(std.hd* a, std._One_then_variadic_args_t tag, std.gx* _Val1)
	{
		*(byte**)a = null;
		*(byte**)((byte*)a + 4) = null;
		*(byte**)((byte*)a + 8) = null;
		return a;
	}

	/// <summary>
	/// Calls exq on the Parameter, then frees its 56 bytes only when bit 0 of flags is set. In both
	/// cases the original address is returned.
	/// </summary>
	internal static unsafe void* ParameterScalarDeletingDestructor(Fenvaza.DeviceModelServices.Datatypes.External.Parameter* a, uint flags)
	{
		exq(a);
		if ((flags & 1u) != 0u)
		{
			delete((void*)a, (uint)ParameterSize);
		}
		return (void*)a;
	}

	/// <summary>
	/// Reads the first 4 bytes at a as a uint value and passes it to cja only when it is nonzero,
	/// so an empty holder causes no call.
	/// </summary>
	internal static unsafe void ReleaseOwnedPointer(std.sa* a)
	{
		uint pointer = *(uint*)a;
		if (pointer != 0u)
		{
			cja(pointer);
		}
	}

	/// <summary>
	/// Calls ciz when the requested capacity exceeds int.MaxValue, then allocates through
	/// CharVectorBuyRaw.
	/// </summary>
	internal static unsafe void CharVectorBuy(std.ga* a, uint _Newcapacity)
	{
		if (_Newcapacity > 2147483647u)
		{
			ciz();
		}
		CharVectorBuyRaw(a, _Newcapacity);
	}

	/// <summary>
	/// Allocates a fresh byte block with the 4096-byte routing, then sets first and last to the
	/// block start (size 0) and end to the start plus the capacity. With capacity 0, all three
	/// slots become null. Existing slot values are overwritten without being freed, so the header
	/// must be empty on entry.
	/// </summary>
	internal static unsafe void CharVectorBuyRaw(std.ga* a, uint _Newcapacity)
	{
		void* memory;
		byte** last = (byte**)((byte*)a + 4);
		byte** end = (byte**)((byte*)a + 8);
		if (_Newcapacity >= 4096u)
		{
			memory = bsj(_Newcapacity);
		}
		else if (_Newcapacity != 0u)
		{
			memory = @new(_Newcapacity);
		}
		else
		{
			memory = null;
		}
		*(byte**)a = (byte*)memory;
		*last = (byte*)memory;
		*end = (byte*)memory + _Newcapacity;
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.Parameter* MoveParameter(Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Builds a Parameter at _Ptr through exr, the call the backout append also uses, whereas
	/// ConstructParameter and the vector appends use fgc.
	/// </summary>
	internal static unsafe void AllocatorConstructParameterCopy(std.rx* allocator, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.Parameter* a)
	{
		exr(_Ptr, a);
	}

	internal static unsafe byte** MoveCharIterator(byte** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Performs the same bounded memmove copy as UninitializedMoveChars and returns the end of the
	/// written range.
	/// </summary>
	internal static unsafe byte* UninitializedCopyChars(byte* _First, byte* _Last, byte* _Dest, std.gx* _Al)
	{
		int count = (int)(_Last - _First);
		memmove((void*)_Dest, (void*)_First, (uint)count);
		return _Dest + count;
	}

	internal static unsafe byte* GetCharIteratorPointer(byte** _It)
	{
		return *_It;
	}

	internal static unsafe byte** ForwardCharIteratorReference(byte** _Arg)
	{
		return _Arg;
	}

	internal static unsafe byte* MoveCharArgument(byte* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void AllocatorConstructCharMove(std.gx* allocator, byte* _Ptr, byte* a)
	{
		*_Ptr = *a;
	}

	/// <summary>
	/// Placement form: ignores size and returns _Where unchanged, so the object is built in storage
	/// the caller already owns.
	/// </summary>
	internal static unsafe void* @new(uint size, void* _Where, bp.__clr_placement_new_t tag)
	{
		return _Where;
	}

	/// <summary>
	/// Maps each native filter value to the managed value of the same name, one to one.
	/// </summary>
	internal static Fenvaza.DeviceModelServices.Managed.ParameterFilter ToManagedParameterFilter(Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType parameterFilter)
	{
		Fenvaza.DeviceModelServices.Managed.ParameterFilter result;
		switch (parameterFilter)
		{
			case Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType.All:
				result = Fenvaza.DeviceModelServices.Managed.ParameterFilter.All;
				break;
			case Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType.File:
				result = Fenvaza.DeviceModelServices.Managed.ParameterFilter.File;
				break;
			case Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType.Static:
				result = Fenvaza.DeviceModelServices.Managed.ParameterFilter.Static;
				break;
			case Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType.Modified:
				result = Fenvaza.DeviceModelServices.Managed.ParameterFilter.Modified;
				break;
			case Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType.Device:
				result = Fenvaza.DeviceModelServices.Managed.ParameterFilter.Device;
				break;
			case Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType.Local:
				result = Fenvaza.DeviceModelServices.Managed.ParameterFilter.Local;
				break;
			// Any value outside the six named cases, such as an out-of-range cast integer, throws
			// ArgumentException instead of producing a default.
			default:
				throw new System.ArgumentException("Invalid ParameterFilter");
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToManagedParameterFilter over the same six names, so converting a value there and
	/// back returns the original.
	/// </summary>
	internal static Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType ToNativeFilterType(Fenvaza.DeviceModelServices.Managed.ParameterFilter parameterFilter)
	{
		Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType result;
		switch (parameterFilter)
		{
			case Fenvaza.DeviceModelServices.Managed.ParameterFilter.All:
				result = Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType.All;
				break;
			case Fenvaza.DeviceModelServices.Managed.ParameterFilter.File:
				result = Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType.File;
				break;
			case Fenvaza.DeviceModelServices.Managed.ParameterFilter.Static:
				result = Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType.Static;
				break;
			case Fenvaza.DeviceModelServices.Managed.ParameterFilter.Modified:
				result = Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType.Modified;
				break;
			case Fenvaza.DeviceModelServices.Managed.ParameterFilter.Device:
				result = Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType.Device;
				break;
			case Fenvaza.DeviceModelServices.Managed.ParameterFilter.Local:
				result = Fenvaza.DeviceModelServices.Datatypes.External.ParameterFilter.FilterType.Local;
				break;
			default:
				throw new System.ArgumentException("Invalid ParameterFilter");
		}
		return result;
	}

	/// <summary>
	/// Two ReadResult iterators differ when they hold different element addresses.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ReadResultIteratorNotEquals(std.sc* a, std.sc* _Right)
	{
		return *(Fenvaza.DeviceModelServices.Datatypes.External.ReadResult**)a != *(Fenvaza.DeviceModelServices.Datatypes.External.ReadResult**)_Right;
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadResult* ReadResultIteratorDereference(std.sc* a)
	{
		return *(Fenvaza.DeviceModelServices.Datatypes.External.ReadResult**)a;
	}

	internal static unsafe std.sc* ReadResultIteratorConstruct(std.sc* a)
	{
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadResult**)a = null;
		return a;
	}

	/// <summary>
	/// Element count is the byte span from first to last divided by 24. For example, a 72-byte span
	/// gives 3.
	/// </summary>
	internal static unsafe uint ReadResultVectorSize(std.sb* a)
	{
		return (uint)((int)(*(byte**)((byte*)a + 4) - *(byte**)a) / ReadResultSize);
	}

	/// <summary>
	/// Writes the last slot (offset 4) into the iterator b and returns b, so the caller owns the
	/// iterator storage.
	/// </summary>
	internal static unsafe std.sc* ReadResultVectorEnd(std.sb* a, std.sc* b)
	{
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadResult**)b = *(Fenvaza.DeviceModelServices.Datatypes.External.ReadResult**)((byte*)a + 4);
		return b;
	}

	/// <summary>
	/// Writes the first slot into b. An empty vector gives begin equal to end, both null.
	/// </summary>
	internal static unsafe std.sc* ReadResultVectorBegin(std.sb* a, std.sc* b)
	{
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadResult**)b = *(Fenvaza.DeviceModelServices.Datatypes.External.ReadResult**)a;
		return b;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ReadResultIteratorEquals(std.sc* a, std.sc* _Right)
	{
		return *(Fenvaza.DeviceModelServices.Datatypes.External.ReadResult**)a == *(Fenvaza.DeviceModelServices.Datatypes.External.ReadResult**)_Right;
	}

	/// <summary>
	/// Advances the iterator by one 24-byte ReadResult. No bound is checked against the vector.
	/// </summary>
	internal static unsafe std.sc* ReadResultIteratorIncrement(std.sc* a)
	{
		*(byte**)a = *(byte**)a + ReadResultSize;
		return a;
	}

	internal static unsafe std.sc* ReadResultIteratorConstruct(std.sc* a, Fenvaza.DeviceModelServices.Datatypes.External.ReadResult* _Parg, std._Container_base0* _Pvector)
	{
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadResult**)a = _Parg;
		return a;
	}

	internal static unsafe void ReadResultIteratorCompat(std.sc* a, std.sc* _Right)
	{
	}

	internal static unsafe std.sd* ForwardReadResultVectorValue(std.sd* _Val)
	{
		return _Val;
	}

	internal static unsafe void* @new(uint size, void* _Where, ac.__clr_placement_new_t tag)
	{
		return _Where;
	}

	/// <summary>
	/// Appends through ReadSpecifierVectorEmplaceBack and discards the returned element address.
	/// </summary>
	internal static unsafe void ReadSpecifierVectorPushBack(std.se* a, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Val)
	{
		ReadSpecifierVectorEmplaceBack(a, _Val);
	}

	internal static unsafe std.se* ReadSpecifierVectorConstruct(std.se* a)
	{
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)a = null;
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 4) = null;
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 8) = null;
		return a;
	}

	/// <summary>
	/// Appends one ReadSpecifier built by eyf at last when spare capacity remains; otherwise it
	/// delegates to cng with the insertion point.
	/// </summary>
	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* ReadSpecifierVectorEmplaceBack(std.se* a, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* b)
	{
		Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier** last = (Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 4);
		Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* where = *last;
		// There is room while last differs from end; last advances by 44 bytes only after eyf
		// returns.
		if (where != *(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 8))
		{
			eyf(*last, b);
			Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* result = *last;
			*last = (Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier*)((byte*)result + ReadSpecifierSize);
			return result;
		}
		return cng(a, where, b);
	}

	internal static unsafe std.sf* ReadSpecifierPairConstruct(std.sf* a, std._Zero_then_variadic_args_t tag)
	{
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)a = null;
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 4) = null;
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 8) = null;
		return a;
	}

	internal static unsafe std.sg* ReadSpecifierVectorValueConstruct(std.sg* a)
	{
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)a = null;
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 4) = null;
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 8) = null;
		return a;
	}

	internal static unsafe std.sh* ReadSpecifierAllocatorConstruct(std.sh* a)
	{
		return a;
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* UnfancyReadSpecifier(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Appends without a capacity check, so the caller must know that last is below end.
	/// </summary>
	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* ReadSpecifierVectorEmplaceBackWithUnusedCapacity(std.se* a, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* b)
	{
		Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier** last = (Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 4);
		eyf(*last, b);
		Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* result = *last;
		*last = (Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier*)((byte*)result + ReadSpecifierSize);
		return result;
	}

	internal static unsafe std.sh* ReadSpecifierVectorGetAllocator(std.se* a)
	{
		return (std.sh*)a;
	}

	internal static unsafe void OrphanReadSpecifierRange(std.se* a, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* first, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* last)
	{
	}

	/// <summary>
	/// ReadSpecifier growth: 1.5 times the current capacity or _Newsize, whichever is larger,
	/// capped at 97612893. For example, capacity 8 has half 4, giving 12.
	/// </summary>
	internal static unsafe uint ReadSpecifierVectorCalculateGrowth(std.se* a, uint _Newsize)
	{
		uint oldCapacity = (uint)((int)(*(byte**)((byte*)a + 8) - *(byte**)a) / ReadSpecifierSize);
		uint half = oldCapacity >> 1;
		// Comparing against the cap minus half keeps the addition from passing the cap.
		if (oldCapacity > 97612893u - half)
		{
			return 97612893u;
		}
		uint geometric = half + oldCapacity;
		uint result;
		if (geometric >= _Newsize)
		{
			result = geometric;
		}
		else
		{
			result = _Newsize;
		}
		return result;
	}

	internal static unsafe uint ReadSpecifierVectorMaxSize(std.se* a)
	{
		return 97612893u;
	}

	/// <summary>
	/// Returns uninitialized storage for _Count ReadSpecifiers, using the same 4096-byte routing as
	/// the other allocators.
	/// </summary>
	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* ReadSpecifierAllocatorAllocate(std.sh* a, uint _Count)
	{
		// 97612893 * 44 = 4294967292, the largest such product within a uint, so counts that pass
		// this check cannot overflow the byte size.
		if (_Count > 97612893u)
		{
			bnm();
		}
		uint bytes = _Count * (uint)ReadSpecifierSize;
		void* memory;
		if (bytes >= 4096u)
		{
			memory = bsj(bytes);
		}
		else if (bytes != 0u)
		{
			memory = @new(bytes);
		}
		else
		{
			memory = null;
		}
		return (Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier*)memory;
	}

	internal static unsafe std.sh* ReadSpecifierPairGetAllocator(std.sf* a)
	{
		return (std.sh*)a;
	}

	internal static unsafe std.sh* ReadSpecifierVectorAllocatorReference(std.se* a)
	{
		return (std.sh*)a;
	}

	/// <summary>
	/// Element capacity is the byte span from first to end divided by 44. For example, 440 bytes
	/// gives 10.
	/// </summary>
	internal static unsafe uint ReadSpecifierVectorCapacity(std.se* a)
	{
		return (uint)((int)(*(byte**)((byte*)a + 8) - *(byte**)a) / ReadSpecifierSize);
	}

	internal static unsafe uint ReadSpecifierAllocatorMaxSize(std.sh* allocator)
	{
		return 97612893u;
	}

	internal static unsafe std.sh* ReadSpecifierPairAllocatorReference(std.sf* a)
	{
		return (std.sh*)a;
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* ToReadSpecifierAddress(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe void ConstructReadSpecifier(std.sh* allocator, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* a)
	{
		eyf(_Ptr, a);
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* UnwrapReadSpecifierIterator(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier** _It)
	{
		return *_It;
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* GetReadSpecifierIteratorPointer(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier** _It)
	{
		return *_It;
	}

	/// <summary>
	/// Calls eye on each ReadSpecifier in [_First, _Last), stepping 44 bytes. The loop stops only
	/// on equality, so the range must be a whole number of elements.
	/// </summary>
	internal static unsafe void DestroyReadSpecifierRange(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _First, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Last, std.sh* _Al)
	{
		if (_First != _Last)
		{
			do
			{
				eye(_First);
				_First = (Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier*)((byte*)_First + ReadSpecifierSize);
			}
			while (_First != _Last);
		}
	}

	/// <summary>
	/// Converts a ReadSpecifier count to bytes, calling bnm for counts whose product would not fit
	/// in a uint.
	/// </summary>
	internal static uint GetReadSpecifierArraySize(uint _Count)
	{
		if (_Count > 97612893u)
		{
			bnm();
		}
		return _Count * (uint)ReadSpecifierSize;
	}

	/// <summary>
	/// Commits the backout by collapsing it to an empty range at last and returns that address.
	/// </summary>
	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* ReleaseReadSpecifierBackout(std.sj* a)
	{
		Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* last = *(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 4);
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)a = last;
		return last;
	}

	/// <summary>
	/// Calls eye on each element still inside the backout range. After ReleaseReadSpecifierBackout
	/// the range is empty, so nothing is visited.
	/// </summary>
	internal static unsafe void DestroyReadSpecifierBackout(std.sj* a)
	{
		Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* current;
		Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Last = *(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 4);
		current = *(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)a;
		if (current != _Last)
		{
			do
			{
				eye(current);
				current = (Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier*)((byte*)current + ReadSpecifierSize);
			}
			while (current != _Last);
		}
	}

	/// <summary>
	/// Starts an empty backout at _Dest with the allocator in the third slot.
	/// </summary>
	internal static unsafe std.sj* ReadSpecifierBackoutConstruct(std.sj* a, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Dest, std.sh* _Al_)
	{
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)a = _Dest;
		*(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 4) = _Dest;
		*(std.sh**)((byte*)a + 8) = _Al_;
		return a;
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier** ForwardReadSpecifierIterator(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Builds the next element at last through eyf, then widens the range by 44 bytes.
	/// </summary>
	internal static unsafe void ReadSpecifierBackoutEmplaceBack(std.sj* a, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* b)
	{
		Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier** last = (Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 4);
		eyf(*last, b);
		*last = (Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier*)((byte*)*last + ReadSpecifierSize);
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* ForwardReadSpecifier(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Identical to ReadSpecifierBackoutEmplaceBack; both paths use eyf.
	/// </summary>
	internal static unsafe void ReadSpecifierBackoutEmplaceBackCopy(std.sj* a, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* b)
	{
		Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier** last = (Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier**)((byte*)a + 4);
		eyf(*last, b);
		*last = (Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier*)((byte*)*last + ReadSpecifierSize);
	}

	internal static unsafe void AllocatorDestroyReadSpecifier(std.sh* allocator, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Ptr)
	{
		eye(_Ptr);
	}

	/// <summary>
	/// Calls eye, then frees 44 bytes only when bit 0 of flags is set.
	/// </summary>
	internal static unsafe void* ReadSpecifierScalarDeletingDestructor(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* a, uint flags)
	{
		eye(a);
		if ((flags & 1u) != 0u)
		{
			delete((void*)a, (uint)ReadSpecifierSize);
		}
		return (void*)a;
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* MoveReadSpecifier(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void AllocatorConstructReadSpecifier(std.sh* allocator, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* a)
	{
		eyf(_Ptr, a);
	}

	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* ForwardReadSpecifierValue(Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void AllocatorConstructReadSpecifierCopy(std.sh* allocator, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* _Ptr, Fenvaza.DeviceModelServices.Datatypes.External.ReadSpecifier* a)
	{
		eyf(_Ptr, a);
	}

	internal static unsafe void* @new(uint size, void* _Where, bh.__clr_placement_new_t tag)
	{
		return _Where;
	}

	/// <summary>
	/// Converts the managed DownloadSequence through buo, builds a native LegacyDownloadSequence in
	/// a new 12-byte block through eyh, then disposes of the intermediate block from buo.
	/// </summary>
	internal static unsafe Fenvaza.DeviceModelServices.Datatypes.External.LegacyDownloadSequence* ToNativeLegacyDownloadSequence(Fenvaza.DeviceModelServices.Managed.LegacyDownloadSequence managedReviseDownloadSequenceResult)
	{
		std.nb* sequence = buo(managedReviseDownloadSequenceResult.DownloadSequence);
		// The block is raw storage; the object exists only after eyh returns.
		Fenvaza.DeviceModelServices.Datatypes.External.LegacyDownloadSequence* memory = (Fenvaza.DeviceModelServices.Datatypes.External.LegacyDownloadSequence*)@new(DownloadSequenceSize);
		// This flag records whether construction finished, so the finally block frees the raw
		// block only on an exception.
		bool constructed = false;
		Fenvaza.DeviceModelServices.Datatypes.External.LegacyDownloadSequence* result;
		try
		{
			// If @new returned null, no construction is attempted and the result is null.
			if (memory != null)
			{
				result = eyh(memory, sequence);
			}
			else
			{
				result = null;
			}
			// Set after eyh, so an exception from eyh leaves the flag false.
			constructed = true;
		}
		finally
		{
			// Frees the unconstructed block with the same 12-byte size it was allocated with.
			if (!constructed)
			{
				delete((void*)memory, DownloadSequenceSize);
			}
		}
		// The intermediate from buo is passed to cor and then freed as a 12-byte block once the
		// result exists.
		if (sequence != null)
		{
			cor(sequence);
			delete((void*)sequence, DownloadSequenceSize);
		}
		return result;
	}

	/// <summary>
	/// Calls cor on the block, then frees its 12 bytes only when bit 0 of flags is set, and returns
	/// the original address.
	/// </summary>
	internal static unsafe void* DownloadSequenceVectorScalarDeletingDestructor(std.nb* a, uint flags)
	{
		cor(a);
		if ((flags & 1u) != 0u)
		{
			delete((void*)a, DownloadSequenceSize);
		}
		return (void*)a;
	}
}
