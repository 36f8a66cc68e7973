namespace Communication.WhoIs
{
	/// <summary>
	/// A device's answer to "WHO IS ZALVAREN?": fields closed by ':'. The first five are
	/// DeviceName:IpAddress:HostName:SerialNo:System:, newer devices add
	/// Manufacturer:DeviceType:DtmId:DeviceTag:FieldBusSystem:VvoTransport: (the new data set).
	/// </summary>
	public class WhoIsZalvarenModel
	{
		public string DeviceName { get; set; } = "";
		public string IpAddress { get; set; } = "";
		public string HostName { get; set; } = "";
		public string SerialNo { get; set; } = "";
		public string System { get; set; } = "";
		public string Manufacturer { get; set; } = "";
		public string DeviceType { get; set; } = "";
		public string DtmId { get; set; } = "";
		public string DeviceTag { get; set; } = "";
		/// <summary>"A" for an Ethernet-APL device.</summary>
		public string FieldBusSystem { get; set; } = "";
		/// <summary>"WS" when the device takes VVO telegrams over a WebSocket instead of plain TCP.</summary>
		public string VvoTransport { get; set; } = "";
		public bool NewDataSetAvailable { get; set; }

		public void DecodeWhoIsZalvaren(string answer)
		{
			string[] fields = answer.Split(':');
			// a trailing ':' leaves an empty last piece that is no field
			int count = fields.Length - 1;
			string[] values = new string[11];
			for (int i = 0; i < values.Length; i++)
				values[i] = (i < count) ? fields[i].Trim() : "";
			DeviceName = values[0];
			IpAddress = values[1];
			HostName = values[2];
			SerialNo = values[3];
			System = values[4];
			Manufacturer = values[5];
			DeviceType = values[6];
			DtmId = values[7];
			DeviceTag = values[8];
			FieldBusSystem = values[9];
			VvoTransport = values[10];
			NewDataSetAvailable = count >= 10;
		}

		public override string ToString()
		{
			return string.Format("{0} SerialNo={1} Manufacturer={2} DeviceType={3} DtmId={4} Tag={5} FieldBusSystem={6} VvoTransport={7}",
				DeviceName, SerialNo, Manufacturer, DeviceType, DtmId, DeviceTag, FieldBusSystem, VvoTransport);
		}
	}
}
