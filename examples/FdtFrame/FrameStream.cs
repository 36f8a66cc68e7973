/*
 * Gives a DTM a COM stream for saving and loading its state, backed by an in-memory MemoryStream.
 * Read, Write, Seek and SetSize pass straight through to that MemoryStream and report counts or
 * the new position through optional pointers. Commit and Revert only flush, region locking always
 * throws, and Clone yields an independent copy.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace FdtFrame
{
	/// <summary>
	/// The frame's storage for a DTM instance: the COM stream it hands to IPersistStreamInit.Save and Load,
	/// kept in memory (a frame writes it into its project file).
	/// </summary>
#pragma warning disable 618 // UCOMIStream is the stream type the DTM's persistence interface takes
	public class FrameStream : UCOMIStream
	{
		private readonly MemoryStream data;

		public FrameStream() : this(new MemoryStream()) { }

		private FrameStream(MemoryStream data)
		{
			this.data = data;
		}

		public long Length { get { return data.Length; } }

		public void Read(byte[] pv, int cb, IntPtr pcbRead)
		{
			int read = data.Read(pv, 0, cb);
			// COM callers may pass a null pointer when they do not want the count, so it is
			// written only when one is given.
			if (pcbRead != IntPtr.Zero) Marshal.WriteInt32(pcbRead, read);
		}

		public void Write(byte[] pv, int cb, IntPtr pcbWritten)
		{
			data.Write(pv, 0, cb);
			if (pcbWritten != IntPtr.Zero) Marshal.WriteInt32(pcbWritten, cb);
		}

		public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
		{
			// The COM seek origins 0, 1 and 2 line up with SeekOrigin Begin, Current and End, so a
			// plain cast maps them.
			long position = data.Seek(dlibMove, (SeekOrigin)dwOrigin);
			if (plibNewPosition != IntPtr.Zero) Marshal.WriteInt64(plibNewPosition, position);
		}

		public void SetSize(long libNewSize) { data.SetLength(libNewSize); }

		public void CopyTo(UCOMIStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
		{
			// Copies no more than what remains after the current position: with cb 100, length 40
			// and position 10, the buffer holds 30 bytes.
			byte[] buffer = new byte[Math.Min(cb, data.Length - data.Position)];
			int read = data.Read(buffer, 0, buffer.Length);
			pstm.Write(buffer, read, pcbWritten);
			if (pcbRead != IntPtr.Zero) Marshal.WriteInt64(pcbRead, read);
		}

		/// <summary>The memory stream has no transaction: everything written is already committed.</summary>
		public void Commit(int grfCommitFlags) { data.Flush(); }
		public void Revert() { data.Flush(); }
		public void LockRegion(long libOffset, long cb, int dwLockType) { throw new COMException("locking not supported", unchecked((int)0x80030001)); }
		public void UnlockRegion(long libOffset, long cb, int dwLockType) { throw new COMException("locking not supported", unchecked((int)0x80030001)); }

		public void Stat(out STATSTG pstatstg, int grfStatFlag)
		{
			pstatstg = new STATSTG { type = 2, cbSize = data.Length };
		}

		public void Clone(out UCOMIStream ppstm)
		{
			FrameStream clone = new FrameStream(new MemoryStream(data.ToArray()));
			// The clone owns its own copy of the bytes, so later writes to either stream leave the
			// other unchanged; only the position is carried over.
			clone.data.Position = data.Position;
			ppstm = clone;
		}
	}
#pragma warning restore 618
}
