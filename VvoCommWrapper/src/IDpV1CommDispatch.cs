/*
 * Declares a managed view of an existing COM interface, identified by its Guid, so that a runtime
 * callable wrapper can expose the COM object to .NET code. Each method forwards to that object,
 * and the runtime converts arguments and results as the MarshalAs attributes say. The interface
 * holds no state of its own; any state lives in the COM object behind it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace VvoCommWrapper
{
	/// <summary>
	/// FHidden only hides the interface from type-library browsers; it does not change how calls
	/// are made.
	/// </summary>
	[ComImport, Guid("D1CEB3B8-696A-4B89-8789-47E4347F9EBA"), TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface IDpV1CommDispatch
	{
		[DispId(0x60030003), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetErrDescriptor();
		[DispId(0x60030004), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetErrTag();
		[DispId(0x60030005), MethodImpl(MethodImplOptions.InternalCall)]
		void Cancel();
		/// <summary>
		/// DtmCommRef crosses as an IDispatch pointer, and bWriteCmd as a VARIANT_BOOL, the COM
		/// default for bool when no MarshalAs overrides it.
		/// </summary>
		[DispId(0x60030006), MethodImpl(MethodImplOptions.InternalCall)]
		void Initialize([In] [MarshalAs(UnmanagedType.IDispatch)] object DtmCommRef, [In] bool bWriteCmd, [In] short slot, [In] short index, [In] [MarshalAs(UnmanagedType.BStr)] string id);
		[DispId(0x60030007), MethodImpl(MethodImplOptions.InternalCall)]
		void SendSync();
		[DispId(0x60030009), MethodImpl(MethodImplOptions.InternalCall)]
		bool PollAsync();
		[DispId(0x6003000A), MethodImpl(MethodImplOptions.InternalCall)]
		void SendAsync();
		[DispId(0x6003000B), MethodImpl(MethodImplOptions.InternalCall)]
		short GetStatus();
		[DispId(0x6003000C), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetRespDPV1ErrorCode();
		/// <summary>
		/// Struct marshaling turns the returned VARIANT into the managed object matching its
		/// variant type, so callers must cast the result.
		/// </summary>
		[DispId(0x6003000D), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetRespDataArray();
		[DispId(0x6003000E), MethodImpl(MethodImplOptions.InternalCall)]
		void SetReqDataArray([In] [Out] ref Array reqDataArray);
		/// <summary>
		/// The short is passed by reference in both directions, so the COM side may write a changed
		/// value back into the caller's variable.
		/// </summary>
		[DispId(0x6003000F), MethodImpl(MethodImplOptions.InternalCall)]
		void SetRetryLimit([In] [Out] ref short retryLimit);
		[DispId(0x60030010), MethodImpl(MethodImplOptions.InternalCall)]
		void SetSubAddr([In] [Out] [MarshalAs(UnmanagedType.BStr)] ref string addr);
		[DispId(0x60030014), MethodImpl(MethodImplOptions.InternalCall)]
		void SetTransactionId([In] [Out] ref short transactionId);
		[DispId(0x60030015), MethodImpl(MethodImplOptions.InternalCall)]
		short GetRespTransactionId();
	}
}
