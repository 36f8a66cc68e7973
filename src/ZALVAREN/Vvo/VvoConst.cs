namespace ZALVAREN.Vvo
{
	/// <summary>
	/// Constants of VVO telegrams.
	/// </summary>
	public static class VvoConst
	{
		/// <summary>
		/// The check byte that closes every VVO telegram: CRC-8 (polynomial x^8+x^2+x+1, start 0,
		/// MSB first) over all bytes of the telegram before it.
		/// </summary>
		public static byte VvoCRC(byte[] frame)
		{
			byte crc = 0;
			foreach (byte b in frame)
			{
				crc ^= b;
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (byte)(((crc & 0x80) != 0) ? ((crc << 1) ^ 0x07) : (crc << 1));
				}
			}
			return crc;
		}
	}
}
