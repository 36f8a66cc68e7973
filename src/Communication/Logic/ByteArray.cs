using System.Text;

namespace Communication.Logic
{
	/// <summary>
	/// Byte helpers of the communication adapters.
	/// </summary>
	public static class ByteArray
	{
		/// <summary>
		/// {0x0A, 0xFF} gives "0A FF"; null gives "".
		/// </summary>
		public static string BytesToHex(byte[] bytes)
		{
			if (bytes == null)
				return "";
			StringBuilder sb = new StringBuilder(bytes.Length * 3);
			for (int i = 0; i < bytes.Length; i++)
			{
				if (i > 0)
					sb.Append(' ');
				sb.Append(bytes[i].ToString("X2"));
			}
			return sb.ToString();
		}
	}
}
