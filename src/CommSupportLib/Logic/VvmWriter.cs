using System;
using System.IO;

namespace CommSupportLib.Logic
{
	/// <summary>
	/// Writes a communication log (.vvm): one line per telegram with time, direction and bytes.
	/// </summary>
	public class VvmWriter
	{
		private StreamWriter writer;

		public VvmWriter(string fileName)
		{
			writer = new StreamWriter(fileName, true);
			writer.AutoFlush = true;
		}

		public void WriteRequest(string hexBytes)
		{
			Write("Req", hexBytes);
		}

		public void WriteResponse(string hexBytes)
		{
			Write("Rsp", hexBytes);
		}

		private void Write(string direction, string hexBytes)
		{
			lock (this)
			{
				writer?.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}: {2}", DateTime.Now, direction, hexBytes));
			}
		}

		public void Close()
		{
			lock (this)
			{
				writer?.Close();
				writer = null;
			}
		}
	}
}
