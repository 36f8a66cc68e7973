/*
 * Converts values between their native and managed forms: status codes map name for name in both
 * directions, native wide strings and string vectors become .NET strings, and subscription ids and
 * download sequences are wrapped or unwrapped. Native vectors are read straight from raw memory.
 * The first 32-bit word holds the address of the first element and the second word holds the
 * address just past the last, so a size is their difference divided by the element width: 28 bytes
 * for set-parameter results, 16 for subscribe results and 24 for strings. Each iterator helper
 * keeps one 32-bit element address, so a walk takes Begin and End, then compares, dereferences and
 * increments until the two are equal.
 */
using System;
using System.Runtime.InteropServices;
using Fenvaza.DeviceModelServices.Datatypes.External;
using std;

internal partial class Module1
{
	internal static unsafe Fenvaza.DeviceModelServices.Managed.LegacyDownloadSequence ToManagedLegacyDownloadSequence(LegacyDownloadSequence* managedReviseDownloadSequenceResult)
	{
		// Passes the native pointer through eyg and then bun, and wraps the outcome in a new
		// managed sequence object.
		var result = new Fenvaza.DeviceModelServices.Managed.LegacyDownloadSequence(bun(eyg(managedReviseDownloadSequenceResult)));
		return result;
	}

	internal static unsafe void DestroySequence(nb* sequence)
	{
		// Hands the pointer to cor and adds no checks of its own, so a null pointer reaches cor
		// unchanged.
		cor(sequence);
	}

	internal static unsafe void* @new(uint size, void* _Where, bg.__clr_placement_new_t tag)
	{
		// Placement form: no memory is allocated and size is ignored, so the caller must supply
		// storage at _Where that is large enough and already owned.
		return _Where;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetParameterIteratorNotEqual(sl* iterator, sl* _Right)
	{
		// Two iterators differ exactly when their stored element addresses differ; nothing else
		// about the iterators is compared.
		return *(int*)iterator != *(int*)_Right;
	}

	internal static unsafe SetParameterResult* SetParameterIteratorDereference(sl* iterator)
	{
		// The iterator's only state is the element address, so dereferencing reinterprets that
		// word as a pointer; an iterator set by the zero-argument Init gives a null pointer here.
		return (SetParameterResult*)*(int*)iterator;
	}

	internal static unsafe sl* SetParameterIteratorInit(sl* iterator)
	{
		*(int*)iterator = 0;
		// Produces an iterator holding address 0, which only compares equal to another zero
		// iterator.
		return iterator;
	}

	internal static unsafe uint SetParameterVectorSize(sk* vector)
	{
		// Element count is (end - begin) / 28. For example, begin 1000 and end 1084 give 84 / 28 =
		// 3 results, and an empty vector with begin equal to end gives 0.
		return (uint)((*(int*)((nint)vector + 4) - *(int*)vector) / 28);
	}

	internal static unsafe sl* SetParameterVectorEnd(sk* vector, sl* result)
	{
		*(int*)result = *(int*)((nint)vector + 4);
		return result;
	}

	internal static unsafe sl* SetParameterVectorBegin(sk* vector, sl* result)
	{
		*(int*)result = *(int*)vector;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetParameterIteratorEqual(sl* iterator, sl* _Right)
	{
		// Equality is by stored address alone, which is how a walk detects that it has reached
		// End.
		return *(int*)iterator == *(int*)_Right;
	}

	internal static unsafe sl* SetParameterIteratorIncrement(sl* iterator)
	{
		*(int*)iterator += 28;
		return iterator;
	}

	internal static unsafe sl* SetParameterIteratorInit(sl* iterator, SetParameterResult* _Parg, _Container_base0* _Pvector)
	{
		*(int*)iterator = (int)_Parg;
		return iterator;
	}

	internal static unsafe void SetParameterIteratorCheckCompatible(sl* iterator, sl* _Right)
	{
	}

	internal static unsafe sm* Forward(sm* _Val)
	{
		// Returns the same pointer unchanged, so the value is passed on without any copy.
		return _Val;
	}

	internal static unsafe void* @new(uint size, void* _Where, aa.__clr_placement_new_t tag)
	{
		// Another placement overload that differs only in its tag type; it also returns _Where
		// unchanged without allocating.
		return _Where;
	}

	internal static Fenvaza.DeviceModelServices.Managed.StatusCode ToManagedStatusCode(StatusCode.Type statusCode)
	{
		// Each native code maps to the managed member of the same name, and any value not listed,
		// such as an out-of-range cast integer, throws ArgumentException naming "statusCode".
		return statusCode switch
		{
			StatusCode.Type.Bad => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad,
			StatusCode.Type.Bad_UnexpectedError => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_UnexpectedError,
			StatusCode.Type.Bad_NothingToDo => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_NothingToDo,
			StatusCode.Type.Bad_TooManyOperations => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_TooManyOperations,
			StatusCode.Type.Bad_UserAccessDenied => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_UserAccessDenied,
			StatusCode.Type.Bad_SubscriptionIdInvalid => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_SubscriptionIdInvalid,
			StatusCode.Type.Bad_AlreadyLocked => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_AlreadyLocked,
			StatusCode.Type.Bad_WaitingForInitialData => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_WaitingForInitialData,
			StatusCode.Type.Bad_NodeInvalid => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_NodeInvalid,
			StatusCode.Type.Bad_AttributeInvalid => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_AttributeInvalid,
			StatusCode.Type.Bad_IndexRangeInvalid => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_IndexRangeInvalid,
			StatusCode.Type.Bad_NotReadable => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_NotReadable,
			StatusCode.Type.Bad_NotWritable => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_NotWritable,
			StatusCode.Type.Bad_OutOfRange => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_OutOfRange,
			StatusCode.Type.Bad_NotSupported => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_NotSupported,
			StatusCode.Type.Bad_RequestCancelled => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_RequestCancelled,
			StatusCode.Type.Bad_UIPHandleInvalid => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_UIPHandleInvalid,
			StatusCode.Type.Bad_MaxAgeInvalid => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_MaxAgeInvalid,
			StatusCode.Type.Bad_TypeMismatch => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_TypeMismatch,
			StatusCode.Type.Bad_TooManySubscriptions => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_TooManySubscriptions,
			StatusCode.Type.Bad_Timeout => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_Timeout,
			StatusCode.Type.Bad_ConfigurationError => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_ConfigurationError,
			StatusCode.Type.Bad_NotConnected => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_NotConnected,
			StatusCode.Type.Bad_DeviceFailure => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_DeviceFailure,
			StatusCode.Type.Bad_SensorFailure => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_SensorFailure,
			StatusCode.Type.Bad_OutOfService => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_OutOfService,
			StatusCode.Type.Bad_InvalidState => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_InvalidState,
			StatusCode.Type.Bad_DominantValueChanged => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_DominantValueChanged,
			StatusCode.Type.Bad_DependentValueChanged => Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_DependentValueChanged,
			StatusCode.Type.Good => Fenvaza.DeviceModelServices.Managed.StatusCode.Good,
			StatusCode.Type.Good_LocalOverride => Fenvaza.DeviceModelServices.Managed.StatusCode.Good_LocalOverride,
			StatusCode.Type.Good_Edited => Fenvaza.DeviceModelServices.Managed.StatusCode.Good_Edited,
			StatusCode.Type.Good_PostActionFailed => Fenvaza.DeviceModelServices.Managed.StatusCode.Good_PostActionFailed,
			StatusCode.Type.Good_DependentValueChanged => Fenvaza.DeviceModelServices.Managed.StatusCode.Good_DependentValueChanged,
			StatusCode.Type.Uncertain => Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain,
			StatusCode.Type.Uncertain_NoCommunicationLastValue => Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_NoCommunicationLastValue,
			StatusCode.Type.Uncertain_LastUsuableValue => Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_LastUsuableValue,
			StatusCode.Type.Uncertain_SubstituteValue => Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_SubstituteValue,
			StatusCode.Type.Uncertain_InitialValue => Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_InitialValue,
			StatusCode.Type.Uncertain_SensorNotAccurate => Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_SensorNotAccurate,
			StatusCode.Type.Uncertain_EngineeringUnitsExceeded => Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_EngineeringUnitsExceeded,
			StatusCode.Type.Uncertain_SubNormal => Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_SubNormal,
			StatusCode.Type.Uncertain_DominantValueChanged => Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_DominantValueChanged,
			StatusCode.Type.Uncertain_DependentValueChanged => Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_DependentValueChanged,
			_ => throw new ArgumentException("Invalid StatusCode", "statusCode"), 
		};
	}

	internal static StatusCode.Type ToNativeStatusCode(Fenvaza.DeviceModelServices.Managed.StatusCode statusCode)
	{
		// Reverse of ToManagedStatusCode with the same name-for-name pairs, though listed in a
		// different order. Unlisted values throw the same ArgumentException, so a member added to
		// one enum needs an arm in both switches.
		return statusCode switch
		{
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad => StatusCode.Type.Bad, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_UnexpectedError => StatusCode.Type.Bad_UnexpectedError, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_NothingToDo => StatusCode.Type.Bad_NothingToDo, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_TooManyOperations => StatusCode.Type.Bad_TooManyOperations, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_UserAccessDenied => StatusCode.Type.Bad_UserAccessDenied, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_SubscriptionIdInvalid => StatusCode.Type.Bad_SubscriptionIdInvalid, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_WaitingForInitialData => StatusCode.Type.Bad_WaitingForInitialData, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_AlreadyLocked => StatusCode.Type.Bad_AlreadyLocked, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_NodeInvalid => StatusCode.Type.Bad_NodeInvalid, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_IndexRangeInvalid => StatusCode.Type.Bad_IndexRangeInvalid, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_AttributeInvalid => StatusCode.Type.Bad_AttributeInvalid, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_NotReadable => StatusCode.Type.Bad_NotReadable, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_OutOfRange => StatusCode.Type.Bad_OutOfRange, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_NotWritable => StatusCode.Type.Bad_NotWritable, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_NotSupported => StatusCode.Type.Bad_NotSupported, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_UIPHandleInvalid => StatusCode.Type.Bad_UIPHandleInvalid, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_RequestCancelled => StatusCode.Type.Bad_RequestCancelled, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_MaxAgeInvalid => StatusCode.Type.Bad_MaxAgeInvalid, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_TooManySubscriptions => StatusCode.Type.Bad_TooManySubscriptions, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_TypeMismatch => StatusCode.Type.Bad_TypeMismatch, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_Timeout => StatusCode.Type.Bad_Timeout, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_ConfigurationError => StatusCode.Type.Bad_ConfigurationError, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_NotConnected => StatusCode.Type.Bad_NotConnected, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_SensorFailure => StatusCode.Type.Bad_SensorFailure, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_DeviceFailure => StatusCode.Type.Bad_DeviceFailure, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_OutOfService => StatusCode.Type.Bad_OutOfService, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_DominantValueChanged => StatusCode.Type.Bad_DominantValueChanged, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_InvalidState => StatusCode.Type.Bad_InvalidState, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Bad_DependentValueChanged => StatusCode.Type.Bad_DependentValueChanged, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Good_Edited => StatusCode.Type.Good_Edited, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Good => StatusCode.Type.Good, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Good_LocalOverride => StatusCode.Type.Good_LocalOverride, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Good_PostActionFailed => StatusCode.Type.Good_PostActionFailed, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Good_DependentValueChanged => StatusCode.Type.Good_DependentValueChanged, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_LastUsuableValue => StatusCode.Type.Uncertain_LastUsuableValue, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain => StatusCode.Type.Uncertain, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_NoCommunicationLastValue => StatusCode.Type.Uncertain_NoCommunicationLastValue, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_InitialValue => StatusCode.Type.Uncertain_InitialValue, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_SubstituteValue => StatusCode.Type.Uncertain_SubstituteValue, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_SensorNotAccurate => StatusCode.Type.Uncertain_SensorNotAccurate, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_DominantValueChanged => StatusCode.Type.Uncertain_DominantValueChanged, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_EngineeringUnitsExceeded => StatusCode.Type.Uncertain_EngineeringUnitsExceeded, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_SubNormal => StatusCode.Type.Uncertain_SubNormal, 
			Fenvaza.DeviceModelServices.Managed.StatusCode.Uncertain_DependentValueChanged => StatusCode.Type.Uncertain_DependentValueChanged, 
			_ => throw new ArgumentException("Invalid StatusCode", "statusCode"), 
		};
	}

	internal static unsafe string ToManagedString(en* str)
	{
		// Starts by assuming the characters are stored inline at the start of the native string
		// object.
		char* chars = (char*)str;
		// The 32-bit word at byte offset 20 is compared with 8. If it is 8 or more, the first word
		// of the object holds a pointer to the characters; below 8, the characters stay inline.
		if (8u <= *(uint*)((byte*)str + 20))
		{
			chars = (char*)*(int*)str;
		}
		// Reads characters up to the first null character, so the native buffer must be
		// null-terminated, and any embedded null ends the managed string early.
		string result = new string(chars);
		return result;
	}

	/// <summary>
	/// Same logic as ToManagedString(en*): the word at offset 20 chooses inline or pointed-to
	/// characters, and reading stops at the first null.
	/// </summary>
	internal static unsafe string StringFromNative(en* str)
	{
		char* chars = (char*)str;
		if (8u <= *(uint*)((byte*)str + 20))
		{
			chars = (char*)*(int*)str;
		}
		string result = new string(chars);
		return result;
	}

	internal static unsafe string[] ToManagedString(sn* strvec)
	{
		// Reads the begin address; the end address sits 4 bytes later, and string elements are 24
		// bytes apart.
		int first = *(int*)strvec;
		// Example: begin 5000 and end 5072 give 72 / 24 = 3 strings; equal addresses give an empty
		// array and skip the loop.
		int count = (*(int*)((byte*)strvec + 4) - first) / 24;
		string[] array = new string[count];
		uint index = 0u;
		if (0 < (uint)count)
		{
			int offset = 0;
			// The uint.MaxValue bound only guards the counter; in practice the loop ends at the
			// break below once index reaches the element count.
			while (index < uint.MaxValue)
			{
				// Element address is the begin address plus 24 times the index, built up through
				// offset.
				en* element = (en*)(offset + first);
				char* chars = (char*)element;
				// Same inline-or-pointer choice as the single-string converter, using the word at
				// offset 20 of this element.
				if (8u <= *(uint*)((byte*)element + 20))
				{
					chars = (char*)*(int*)element;
				}
				string text = new string(chars);
				array[index] = text;
				index++;
				offset += 24;
				// Rereads begin and recomputes the count from memory on every pass rather than
				// reusing the first values.
				first = *(int*)strvec;
				// Stops once every element has been copied; for 3 elements this breaks after index
				// reaches 3, having filled array slots 0 to 2.
				if (index >= (uint)((*(int*)((byte*)strvec + 4) - first) / 24))
				{
					break;
				}
			}
		}
		return array;
	}

	internal static unsafe en* StringVectorAt(sn* vector, uint _Pos)
	{
		// Address is begin + _Pos * 24, with no check against the size; callers keep _Pos below
		// StringVectorSize.
		return (en*)((int)(_Pos * 24) + *(int*)vector);
	}

	internal static unsafe uint StringVectorSize(sn* vector)
	{
		// Same calculation as the count in ToManagedString(sn*): the byte span divided by the
		// 24-byte element width.
		return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) / 24);
	}

	internal static unsafe void* @new(uint size, void* _Where, g.__clr_placement_new_t tag)
	{
		// Placement overload for another tag type; it returns _Where and allocates nothing.
		return _Where;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SubscribeIteratorNotEqual(sq* iterator, sq* _Right)
	{
		// Compares the stored element addresses of two subscribe iterators.
		return *(int*)iterator != *(int*)_Right;
	}

	internal static unsafe SubscribeResult* SubscribeIteratorDereference(sq* iterator)
	{
		// Reinterprets the stored address as a SubscribeResult pointer; a zero-initialised
		// iterator yields null.
		return (SubscribeResult*)*(int*)iterator;
	}

	internal static unsafe sq* SubscribeIteratorInit(sq* iterator)
	{
		*(int*)iterator = 0;
		// Produces an iterator holding address 0.
		return iterator;
	}

	internal static unsafe uint SubscribeVectorSize(sp* vector)
	{
		// Subtraction happens before the shift, so this is (end - begin) / 16; for example, a
		// 48-byte span gives 3 results.
		return (uint)(*(int*)((byte*)vector + 4) - *(int*)vector >> 4);
	}

	internal static unsafe sq* SubscribeVectorEnd(sp* vector, sq* result)
	{
		*(int*)result = *(int*)((byte*)vector + 4);
		return result;
	}

	internal static unsafe sq* SubscribeVectorBegin(sp* vector, sq* result)
	{
		*(int*)result = *(int*)vector;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SubscribeIteratorEqual(sq* iterator, sq* _Right)
	{
		// Equality by address, used to detect the end of a walk.
		return *(int*)iterator == *(int*)_Right;
	}

	internal static unsafe sq* SubscribeIteratorIncrement(sq* iterator)
	{
		*(int*)iterator += 16;
		return iterator;
	}

	internal static unsafe sq* SubscribeIteratorInit(sq* iterator, SubscribeResult* _Parg, _Container_base0* _Pvector)
	{
		*(int*)iterator = (int)_Parg;
		return iterator;
	}

	internal static unsafe void SubscribeIteratorCheckCompatible(sq* iterator, sq* _Right)
	{
	}

	internal static unsafe sr* Forward(sr* _Val)
	{
		// Identity: returns the same pointer it was given.
		return _Val;
	}

	internal static unsafe void* @new(uint size, void* _Where, ae.__clr_placement_new_t tag)
	{
		// Placement overload that returns the caller's storage unchanged.
		return _Where;
	}

	internal static unsafe Fenvaza.DeviceModelServices.Managed.SubscriptionId ToManagedSubscriptionId(SubscriptionId* idToConvert)
	{
		// Passes the native id through eyo and wraps the value in a new managed SubscriptionId.
		return new Fenvaza.DeviceModelServices.Managed.SubscriptionId(eyo(idToConvert));
	}

	internal static unsafe SubscriptionId* ToNativeSubscriptionId(SubscriptionId* result, Fenvaza.DeviceModelServices.Managed.SubscriptionId idToConvert)
	{
		// A null managed id is rejected before any native memory is written.
		if (idToConvert == null)
		{
			throw new ArgumentNullException("subscriptionId");
		}
		uint id = idToConvert.Id;
		// The caller owns the result storage; ewc receives that storage together with the managed
		// id's Id value, and the same pointer is returned so the call can be chained.
		ewc(result, id);
		return result;
	}

	internal static unsafe void* @new(uint size, void* _Where, be.__clr_placement_new_t tag)
	{
		// Last placement overload, again returning _Where without allocating.
		return _Where;
	}
}
