/*
 * Declares the user32 BeginPaint, EndPaint and GetUpdateRect calls and the RECT and PAINTSTRUCT
 * layouts they fill, for controls that paint a window's update region themselves.
 */
using System;
using System.Runtime.InteropServices;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
	/// <summary>
	/// The user32 paint calls the double buffered controls use in their WM_PAINT handling.
	/// </summary>
	internal static class Win32
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct PAINTSTRUCT
		{
			public IntPtr hdc;
			public int fErase;
			public RECT rcPaint;
			public int fRestore;
			public int fIncUpdate;
			/// <summary>
			/// The 32 reserved bytes keep the marshalled struct the same size as the native
			/// PAINTSTRUCT that BeginPaint writes into.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] rgbReserved;
		}

		[DllImport("user32.dll")]
		public static extern int GetUpdateRect(IntPtr hWnd, ref RECT rect, bool erase);

		[DllImport("user32.dll")]
		public static extern IntPtr BeginPaint(IntPtr hWnd, ref PAINTSTRUCT paint);

		[DllImport("user32.dll")]
		public static extern bool EndPaint(IntPtr hWnd, ref PAINTSTRUCT paint);
	}
}
