/*
 * Describes a sensor and stores its identity strings in a versioned binary layout, with a small
 * companion record for a file date and comment. EchoSensorInfo classifies the sensor by building a
 * ZalvarenSubDeviceId from deviceTypeNo on each call, or by comparing the raw number string. It
 * derives dB and voltage limits that prefer stored values from Version 2 on and otherwise fall
 * back to per-type defaults. Version must be set before Serialize or DeSerialize, because it
 * decides which optional fields are written and read; DeSerialize also probes the stream and seeks
 * back when a field does not look as expected, so older layouts can still be read.
 */
using System;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class EchoSensorInfo
	{
		#region private Variablen
		private string tag;
		private string serialNumber;
        private string serialNumberAscii;
        private string deviceName;
		private string deviceTypeNo;
		private string sensorMeasType;
		private string min_abgleich;
		private string max_abgleich;
		private string messgroesse;
		private string spg_offset;
		private string dtmVersion;
		private string max_dB;
		private string min_mV;
		private string max_mV;
		private string deviceVersion;
		/// <summary>
		/// Layout version, exposed as Version. Version 2 adds the dB and millivolt fields, 4 adds
		/// deviceVersion and 6 adds serialNumberAscii; below 5, a zero spg_offset triggers the
		/// old-layout handling in DeSerialize.
		/// </summary>
		private int iVersion;
        #endregion
        #region Initialisierungen
        /// <summary>
        /// Konstruktor
        /// </summary>
        public EchoSensorInfo()
		{
			tag = String.Empty;
			serialNumber = String.Empty;
			serialNumberAscii = String.Empty;
			deviceName = String.Empty;
			deviceTypeNo = String.Empty;
			sensorMeasType = String.Empty;
			messgroesse = String.Empty;
			spg_offset = "1.02";
			min_abgleich = String.Empty;
			max_abgleich = String.Empty;
			dtmVersion = String.Empty;
			max_dB = String.Empty;
			min_mV = String.Empty;
			max_mV = String.Empty;
			deviceVersion = String.Empty;
			iVersion = 0;
        }
        #endregion

        #region DeviceInformations

        /// <summary>
        /// Gibt die DeviceType aus Devicetypnummer zurück.
        /// </summary>
        /// <returns></returns>
        public string DeviceType()
        {
            // Returns the number as parsed by ZalvarenSubDeviceId, not the raw deviceTypeNo
            // string.
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(deviceTypeNo);
            return subDevice.DeviceTypeNo;
        }

        /// <summary>
        /// bestimmt anhand der im Sensor gespeicherten Geräte die Radar-Technologie
        /// </summary>
        /// <returns></returns>
        public bool IsFlex()
        {
            bool bret = false;

            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(deviceTypeNo);

            // bestimmt anhand der im Sensor gespeicherten Geräte die Radar-Technologie
            bret = subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex;
            return bret;
        }

        /// <summary>
        /// bestimmt anhand der im Sensor gespeicherten Geräte die Radar-Technologie
        /// </summary>
        /// <returns></returns>
        public bool IsFlex67()
        {
            bool bret = false;

            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(deviceTypeNo);

            // bestimmt anhand der im Sensor gespeicherten Geräte die Radar-Technologie
            bret = subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex;

            // Both the flex type and device number "67" are required.
            bret &= subDevice.DeviceTypeNo == "67";
            return bret;
		}

		/// <summary>
		/// Flex P3 Kompakt
		/// </summary>
		/// <returns></returns>
		public bool IsFlexP3()
		{
            bool bret = false;

            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(deviceTypeNo);

            // bestimmt anhand der im Sensor gespeicherten Geräte die Radar-Technologie
            bret = subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex;

            // Needs flex on platform "P3"; IsP3Sensor checks the platform alone.
            bret &= subDevice.Plattform == "P3";
            return bret;
		}

		/// <summary>
		/// bestimmt anhand der im Sensor gespeicherten Geräte die Radar-Technologie
		/// </summary>
		/// <returns></returns>
		public bool IsPuls()
        {
            bool bret = false;

            // bestimmt anhand der im Sensor gespeicherten Geräte die Radar-Technologie
            // Puls-Sensor
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(deviceTypeNo);
            bret = subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls;
            return bret;
		}

		/// <summary>
		/// bestimmt anhand der im Sensor gespeicherten Geräte die Radar-Technologie
		/// </summary>
		/// <returns></returns>
		public bool IsFmcw()
		{
            bool bret = false;

            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(deviceTypeNo);

            bret = subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw;
            return bret;
        }
        /// <summary>
        /// True for the fmcwV2 measuring type unless the raw number is one matched by IsPuls6x, so
        /// the two never both return true.
        /// </summary>
        public bool IsPuls2x()
        {
            bool bret = false;

            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(deviceTypeNo);

            bret = subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2;
            return bret && !IsPuls6x();
        }

        public bool IsPuls6x()
        {
            // This check, like IsAura, IsAirG2 and IsPuls42, compares the whole deviceTypeNo
            // string, while the other predicates classify through ZalvarenSubDeviceId.
            return deviceTypeNo == "11260" || deviceTypeNo == "12260" || deviceTypeNo == "14260" || deviceTypeNo == "18260" || deviceTypeNo == "19260";
        }

        public bool IsAura()
        {
            return deviceTypeNo == "10112";
        }

        public bool IsAirG2()
        {
            return deviceTypeNo == "10212";
        }

        public bool IsPuls42()
        {
            return deviceTypeNo == "10142";
        }

        public bool IsSon()
        {
            bool bret = false;

            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(DeviceTypeNo);

            bret = subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son;
            return bret;
        }

        public bool IsP3Sensor()
        {
            bool bret = false;

            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(deviceTypeNo);

            bret = subDevice.Plattform == "P3";
            return bret;
        }
        #endregion

        public double MaxDb
		{
			get
			{
				// A stored value is used only from layout version 2 on, the first version in which
				// Serialize and DeSerialize carry max_dB.
				if (iVersion >= 2 && Max_dB != String.Empty)
				{
					return DtmMethodsBase.DoubleParse(Max_dB);
				}

				// Default
				double result = 120;

                // The default is 120. Son devices get 180 for numbers 64 to 66 and 150 otherwise;
                // puls devices get 150 for 61, 62, 63, 67 and 68 and 120 otherwise. For example, a
                // puls sensor with number 67 yields 150, while a flex sensor keeps 120.
                ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(deviceTypeNo);
				// Without a parsed number none of the type rules apply, and 120 is returned.
				if (subDevice.DeviceTypeNo != null)
				{
					if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
					{
                        switch (DtmMethodsBase.IntParse(subDevice.DeviceTypeNo))
						{
							case 64:
							case 65:
							case 66:
								result = 180;
								break;
							default:
								result = 150;
								break;
						}
					}

					if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
					{
                        switch (DtmMethodsBase.IntParse(subDevice.DeviceTypeNo))
						{
							case 61:
							case 62:
							case 63:
							case 67:
							case 68:
								result = 150;
								break;
							default:
								result = 120;
								break;
						}
					}

					// fmcw and fmcwV2 always get 150, whatever their device number.
					if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw ||
						subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2)
					{
						result = 150;
					}
				}
				return result;
			}
		}

		public double MinVolt
		{
			get
			{
				// Stored values are millivolts and are converted to volts, e.g. "-800" becomes
				// -0.8.
				if (iVersion >= 2 && min_mV != String.Empty)
				{
					return DtmMethodsBase.DoubleParse(min_mV) / 1000;
				}

				ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(deviceTypeNo);
				if (subDevice.DeviceTypeNo != null)
				{
					// Without a stored value, a parsed number starting with "5" gives -1 V; any
					// other number, or none, gives -0.8 V.
					return subDevice.DeviceTypeNo.StartsWith("5") ? -1 : -0.8;
				}
				else
					return -0.8;
			}
		}

		public double MaxVolt
		{
			get
			{
				if (iVersion >= 2 && max_mV != String.Empty)
				{
					return DtmMethodsBase.DoubleParse(max_mV) / 1000;
				}

				ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(deviceTypeNo);
				if (subDevice.DeviceTypeNo != null)
				{
					// Same rule as MinVolt: a number starting with "5" gives 2 V, otherwise 1.6 V.
					return subDevice.DeviceTypeNo.StartsWith("5") ? 2 : 1.6;
				}
				else
					return 1.6;
			}
		}

		#region Eigenschaftsmethoden

		public int Version
		{
			get { return iVersion; }
			set { iVersion = value; }
		}

		public string Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		public string SerialNumber
		{
			get { return serialNumber; }
			set { serialNumber = value; }
		}

        public string SerialNumberAscii
        {
            get { return serialNumberAscii; }
            set { serialNumberAscii = value; }
        }

        public string DeviceName
		{
			get { return deviceName; }
			set { deviceName = value; }
		}

		public string DeviceTypeNo
		{
			get { return deviceTypeNo; }
			set { deviceTypeNo = value; }
		}

		public string SensorMeasType
		{
			get { return sensorMeasType; }
			set { sensorMeasType = value; }
		}

		public string Min_abgleich
		{
			get { return min_abgleich; }
			set { min_abgleich = value; }
		}

		public string Max_abgleich
		{
			get { return max_abgleich; }
			set { max_abgleich = value; }
		}

		public string Messgroesse
		{
			get { return messgroesse; }
			set { messgroesse = value; }
		}

		public string Spg_offset
		{
			get { return spg_offset; }
			set { spg_offset = value; }
		}

		public string DtmVersion
		{
			get { return dtmVersion; }
			set { dtmVersion = value; }
		}

		public string Max_dB
		{
			get { return max_dB; }
			set { max_dB = value; }
		}

		public string Min_mV
		{
			get { return min_mV; }
			set { min_mV = value; }
		}

		public string Max_mV
		{
			get { return max_mV; }
			set { max_mV = value; }
		}

		public string DeviceVersion
		{
			get { return deviceVersion; }
			set { deviceVersion = value; }
        }
        #endregion

        #region Serialisierungsroutinen

        public bool HasValidVesselHeightAddRange
        {
            get
            {
                // True only when deviceVersion, split at '.' and '/', has 2 to 4 parts, is at most
                // 15 characters long and has a major.minor of at least 4.4. For example, "4.4.0"
                // and "5.0/1" give true, while "4.3" or an empty version give false.
                if (deviceVersion == String.Empty)
                    return false;
                string[] version = deviceVersion.Split(new[] { '.', '/' });
                if (deviceVersion.Length <= 15 && version.Length >= 2 && version.Length <= 4)
                {
                    int tmp = DtmMethodsBase.IntParse(version[0]);
                    int tmp1 = DtmMethodsBase.IntParse(version[1]);
                    if ((tmp == 4 && tmp1 >= 4) || tmp > 4)
                        return true;
                }

                return false;
            }
        }
        /// <summary>
        /// serialisiert die Sensordaten
        /// </summary>
        /// <param name="stm">Stream der beschrieben werden soll</param>
        /// <returns>true wenn erfolgreich ausgelesen wurde</returns>
        public bool Serialize(Stream stm)
		{
			// Writes length-prefixed strings in a fixed order that DeSerialize mirrors under the
			// same Version, so the version gates in both methods must stay in step. Every written
			// field must be non-null, because BinaryWriter.Write(string) rejects null.
			// serialNumberAscii is written only from version 6 on.
			BinaryWriter writer = new BinaryWriter(stm);

			writer.Write(tag);
			writer.Write(serialNumber);
			writer.Write(deviceName);
			writer.Write(deviceTypeNo);
			writer.Write(sensorMeasType);
			writer.Write(spg_offset);
			writer.Write(min_abgleich);
			writer.Write(max_abgleich);

			if (iVersion >= 2)
			{
				writer.Write(max_dB);
				writer.Write(min_mV);
				writer.Write(max_mV);
			}

			writer.Write(dtmVersion);

			if (iVersion >= 4)
			{
				writer.Write(deviceVersion);
			}

			if (iVersion >= 6)
			{
				writer.Write(serialNumberAscii);
			}
			return true;
		}

		/// <summary>
		/// deserialisiert die Sensordaten
		/// </summary>
		/// <param name="stm">Sensordaten die aus einem Stream gelesen werden sollen</param>
		/// <returns>true wenn erfolgreich ausgelesen wurde</returns>
		public bool DeSerialize(Stream stm)
		{
			BinaryReader reader = new BinaryReader(stm);

			tag = reader.ReadString();
			serialNumber = reader.ReadString();
			deviceName = reader.ReadString();
			deviceTypeNo = reader.ReadString();
			sensorMeasType = reader.ReadString();

			// pos is a checkpoint: before each uncertain field it moves to that field's start, so
			// a rejected value can be unread with Seek and the outer catch can rewind to the last
			// checkpoint.
			long pos = stm.Position;

			try
			{
				spg_offset = reader.ReadString();
				// Below version 5, a zero offset is taken to mean a layout without the offset. The
				// stream is rewound, the default "1.02" is used and the whole else branch is
				// skipped, so only five strings are consumed.
				if (DtmMethodsBase.DoubleParse(spg_offset) == 0 && iVersion < 5)
				{
					stm.Seek(pos, SeekOrigin.Begin);
					spg_offset = "1.02";
				}
				else
				{
					pos = stm.Position;
					min_abgleich = reader.ReadString();
					max_abgleich = reader.ReadString();

					// A non-empty value that parses to 0 but is not written with zeros, signs and
					// separators only is taken as not numeric. Both
					// calibration values are then reset to "0" and their bytes are read again as
					// later fields.
					if ((min_abgleich.Trim('0', '.', ',', '-', '+') != "" && DtmMethodsBase.DoubleParse(min_abgleich) == 0) ||
						(max_abgleich.Trim('0', '.', ',', '-', '+') != "" && DtmMethodsBase.DoubleParse(max_abgleich) == 0))
					{
						// For example, "0.00" or "-0,0" trims to an empty string and is kept as a
						// genuine zero, so only other text that parses to 0 causes this rewind.
						stm.Seek(pos, SeekOrigin.Begin);
						min_abgleich = "0";
						max_abgleich = "0";
					}

					if (iVersion >= 2)
					{
						max_dB = reader.ReadString();
						min_mV = reader.ReadString();
						max_mV = reader.ReadString();
					}

					pos = stm.Position;
					dtmVersion = reader.ReadString();

					// IF DTMVersion defined IS a flex dtm).
					string[] version = dtmVersion.Split(new[] { '.' });
					// A valid dtmVersion has at most 15 characters and 2 to 4 dot-separated parts,
					// such as "3.12.0". Anything else is cleared, and a non-empty rejected string
					// is unread so its bytes are available to the next field.
					if (dtmVersion.Length > 15 || version.Length < 2 || version.Length > 4)
					{
						if (dtmVersion != "")
							stm.Seek(pos, SeekOrigin.Begin);

						dtmVersion = "";
					}
					// deviceVersion is tried only if dtmVersion was kept, or if an empty
					// dtmVersion string was actually consumed, which moves the position past pos.
					// After a rewind, position equals pos and this step is skipped.
					if (dtmVersion != "" || stm.Position != pos)
					{
						if (iVersion >= 4)
						{
							pos = stm.Position;
							try
							{
								// Checked like dtmVersion but also split at '/'. An exception
								// here, such as reaching the end of the stream, rewinds only this
								// field.
								deviceVersion = reader.ReadString();

								string[] deviceVersions = deviceVersion.Split(new[] { '.', '/' });
								if (deviceVersion.Length > 15 || deviceVersions.Length < 2 || deviceVersions.Length > 4)
								{
									if (deviceVersion != "")
										stm.Seek(pos, SeekOrigin.Begin);
									deviceVersion = String.Empty;
								}
							}
							catch
							{
								stm.Seek(pos, SeekOrigin.Begin);
							}
						}
					}
				}

				// Also reached after the zero-offset shortcut, so from version 6 on this string is
				// read from wherever the stream currently stands.
				if (iVersion >= 6)
				{
					serialNumberAscii = reader.ReadString();
				}
            }
			catch
			{
				// Rewinds to the last checkpoint and keeps the fields read before it. The offset
				// becomes "1.02" if it is effectively zero, both calibration values become "0" and
				// the three range strings become empty, so MaxDb, MinVolt and MaxVolt use their
				// per-type defaults; the method still returns true.
				stm.Seek(pos, SeekOrigin.Begin);

				if (Math.Abs(DtmMethodsBase.DoubleParse(spg_offset)) < 0.0000001)
					Spg_offset = "1.02";

				min_abgleich = "0";
				max_abgleich = "0";
				max_dB = String.Empty;
				min_mV = String.Empty;
				max_mV = String.Empty;
			}

			return true;
		}
		#endregion
	}

	public class EchoFileInfo
	{
		public string DateStr;
		public double Date;

		/// <summary>
		/// Commentar wird automatisch auf 1000 Zeichen limitiert.
		/// </summary>
		private string comment;

		private bool bCurveFromEchoCurveStorage;
		private string staticFileInfo;
		/// <summary>
		/// Cap applied by the Comment setter; for example, a 1200-character value keeps its first
		/// 1000 characters.
		/// </summary>
		private int commentLength = 1000;

        public EchoFileInfo()
        {
            try
            {
                Date = DateTime.Now.ToUniversalTime().ToOADate();
            }
            catch
            {
                Date = 1;
            }

            Comment = "";
            staticFileInfo = "";
            bCurveFromEchoCurveStorage = false;
        }

        public string StaticFileInfo
        {
            get { return staticFileInfo; }
            set { staticFileInfo = value; }
        }

		public string Comment
		{
			get { return comment; }
			set
			{
				// value must not be null, because its Length is read before anything else.
				if (value.Length > commentLength)
					value = value.Substring(0, commentLength);

				comment = value;
			}
		}
        #region Serialisierungsroutinen
        /// <summary>
        /// serialisiert die Dateiinformationen
        /// </summary>
        /// <param name="stm">Stream der beschrieben werden soll</param>
        /// <returns>true wenn erfolgreich ausgelesen wurde</returns>
        public bool Serialize(Stream stm)
		{
			// Writes Date as an 8-byte double followed by the comment as a length-prefixed string;
			// DateStr, StaticFileInfo and CurveFromEchoCurveStorage are not persisted.
			BinaryWriter writer = new BinaryWriter(stm);

			writer.Write(Date);
			writer.Write(comment);

			return true;
		}

		/// <summary>
		/// deserialisiert die Dateiinformationen
		/// </summary>
		/// <param name="stm">Dateiinformationen die aus einem Stream gelesen werden sollen</param>
		/// <returns>true wenn erfolgreich ausgelesen wurde</returns>
		public bool DeSerialize(Stream stm)
		{
			BinaryReader reader = new BinaryReader(stm);

			Date = reader.ReadDouble();
			// Assigned to the field directly, so the setter's 1000-character cap is not applied to
			// a comment that is read back.
			comment = reader.ReadString();

			return true;
		}

		public bool CurveFromEchoCurveStorage
		{
			get { return bCurveFromEchoCurveStorage; }
			set { bCurveFromEchoCurveStorage = value; }
		}
        #endregion
    }
}
