/*
 * Imports a creatable COM class, identified by its CLSID Guid, so that new vvoPbDpv1CommClass()
 * makes the runtime create the COM object and wrap it. Every member is an extern InternalCall stub
 * with no managed body, so each call goes straight to the COM object, with arguments and results
 * converted as their MarshalAs attributes say. The DispIds match those on IDpV1CommDispatch member
 * by member. ClassInterfaceType.None means no class interface is generated for it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace VvoCommWrapper
{
	/// <summary>
	/// FCanCreate marks the class as creatable through its type library entry.
	/// </summary>
	[ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("407A40BE-8378-4C7A-8B64-6BF96CADF764")]
	public class vvoPbDpv1CommClass : IDpV1CommRaw, IDpV1CommApi
	{
		/// <summary>
		/// Each method is virtual so that it can serve as the implementation of the matching member
		/// on the interfaces listed above.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(0x60030003)]
		public virtual extern string GetErrDescriptor();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(0x60030004)]
		public virtual extern string GetErrTag();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x60030005)]
		public virtual extern void Cancel();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x60030006)]
		public virtual extern void Initialize([In] [MarshalAs(UnmanagedType.IDispatch)] object DtmCommRef, [In] bool bWriteCmd, [In] short slot, [In] short index, [In] [MarshalAs(UnmanagedType.BStr)] string id);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x60030007)]
		public virtual extern void SendSync();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x60030009)]
		public virtual extern bool PollAsync();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x6003000A)]
		public virtual extern void SendAsync();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x6003000B)]
		public virtual extern short GetStatus();
		[DispId(0x6003000C), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetRespDPV1ErrorCode();
		[DispId(0x6003000D), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetRespDataArray();
		/// <summary>
		/// The Array is passed by reference, so the COM side may replace the caller's array
		/// reference as well as read it.
		/// </summary>
		[DispId(0x6003000E), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetReqDataArray([In] [Out] ref Array reqDataArray);
		[DispId(0x6003000F), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetRetryLimit([In] [Out] ref short retryLimit);
		/// <summary>
		/// As a ref BStr, the string is copied out to COM, and a possibly different string is
		/// copied back into addr when the call returns.
		/// </summary>
		[DispId(0x60030010), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetSubAddr([In] [Out] [MarshalAs(UnmanagedType.BStr)] ref string addr);
		[DispId(0x60030014), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetTransactionId([In] [Out] ref short transactionId);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030015)]
		public virtual extern short GetRespTransactionId();
	}
}
