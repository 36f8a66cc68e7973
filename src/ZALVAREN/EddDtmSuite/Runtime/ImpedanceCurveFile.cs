namespace ZALVAREN.EddDtmSuite.Runtime
{
	using System;
	using System.IO;
	using System.Diagnostics;
	using System.Globalization;

	using ZALVAREN.EddDtmSuite.Runtime.Text;

	/// <summary>
	///  Impedance curve file.
	/// </summary>
	public class ImpedanceCurveFile
	{
		protected string	filename;
		protected string	filepath;
		protected string	fileext;
		protected string	lastError;
		private ImpedanceSensorInfo sensorInfo;
		private ImpedanceCurveShotCollection shots;
		protected TextProvider	dictionary;

		private FileStream	dataStream;

		protected long		fileLength=0;
		protected long		positionOfFirstShot=0;
		protected int		numberOfShots=0;

		/// <summary>
		/// Version written by Create(). Open() accepts any version from 1 to MaxFileVersion.
		/// </summary>
		public static readonly short CurrentFileVersion = 3;
		public static readonly short MaxFileVersion = 10;
		/// <summary>
		/// Two-character file signature written by Create() and checked by Open() ahead of the
		/// version string.
		/// </summary>
		public static readonly char FileIdentificateinByte0 = 'i';
		public static readonly char FileIdentificateinByte1 = 'c';

		public static readonly string CurveExt = VendorSpecifics.FileExtensions.ImpedanceFileExtension;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ImpedanceCurveFile()
		{
			filename="";
			filepath="";
			fileext = CurveExt;
			dataStream=null;
			sensorInfo = new ImpedanceSensorInfo();
			shots = new ImpedanceCurveShotCollection();
			numberOfShots=0;
		}

		public ImpedanceSensorInfo SensorInfo
		{
			get
			{
				return sensorInfo;
			}
		}

		/// <summary>
		/// Filename which was used for last save or open command.
		/// </summary>
		public string Filename
		{
			get
			{
				return filename;
			}
			set
			{
				filename = value;
			}
		}
		/// <summary>
		/// Filepath which was used for last save or open command.
		/// </summary>
		public string Filepath
		{
			get
			{
				return filepath;
			}

			set
			{
				filepath = value;
			}
		}
		/// <summary>
		/// File extension which was used for last save or open command.
		/// </summary>
		public string Fileext
		{
			get
			{
				return fileext;
			}
		}
		/// <summary>
		/// If an error occured this parameter contains the message about it.
		/// Is cleered in every save or open method	when no error occur.
		/// </summary>
		public string LastError
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		/// The dictionary which is needed to get texts for errors.
		/// When not set, all errors are return as plain text.
		/// </summary>
		public TextProvider Dictionary
		{
			set
			{
				dictionary = value;
			}
		}

		/// <summary>
		/// Resets lastError variable.
		/// </summary>
		public void ClearLastError()
		{
			lastError="";
		}

		/// <summary>
		/// Position in file where the data of the first shot is saved.
		/// </summary>
		public long PositionOfFirstShot
		{
			get
			{
				return positionOfFirstShot;
			}
		}

		/// <summary>
		/// Get number of shots
		/// </summary>
		public int NumberOfShots
		{
			get
			{
				return numberOfShots;
			}
		}

		/// <summary>
		/// Length of file in bytes
		/// </summary>
		public long FileLength
		{
			get
			{
				return fileLength;
			}
		}

		/// <summary>
		/// Checks if file to acces a file without any exception.
		/// </summary>
		/// <returns>Returns True if file is opened, false if file is not opened</returns>
		public bool IsOpened()
		{
			bool ret = false;

			if(dataStream != null)
			{
				ret |= dataStream.CanRead;
				ret |= dataStream.CanSeek;
				ret |= dataStream.CanWrite;
			}

			return ret;
		}

		/// <summary>
		/// Open a file and reads all shots from it.
		/// After done reading Close() must be called to release ressources.
		/// </summary>
		/// <returns>True if file was opened without any problems, false on error</returns>
		public bool Open()
		{
			try
			{
				string fullFilename = Path.Combine(filepath, filename + fileext);
				
				if(!IsOpened())
				{	
					FileAccess fileAccess = FileAccess.ReadWrite;
					// if file is readonly, open it also as readonly
					FileAttributes fa = File.GetAttributes(fullFilename);
					if ((fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
						fileAccess = FileAccess.Read;

					try
					{
						dataStream = new FileStream(fullFilename, FileMode.Open, fileAccess);
					}
					catch
					{
						fileAccess = FileAccess.Read;
						dataStream = new FileStream(fullFilename, FileMode.Open, fileAccess);
					}

				}
				else
				{
					dataStream.Seek(0,SeekOrigin.Begin);
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message,"ImpedanceCurveFile.Open()");

				if(dictionary != null)
					this.lastError = dictionary.Text("111",filename + fileext);
				else
					this.lastError = "Error when opening file " + filename + fileext; 

				return false;
			}

			BinaryReader dataReader = new BinaryReader(dataStream);

			char fileIdChar0;
			char fileIdChar1;
			short version;

			fileIdChar0 = dataReader.ReadChar();
			fileIdChar1 = dataReader.ReadChar();
			// The version is stored as an invariant-culture string, not as a number. Text that
			// cannot be parsed throws out of Open() without being caught, and the stream stays
			// open.
			version = short.Parse(dataReader.ReadString());

			// Error when no valid file type (ZALVAREN filetype identification) or version

			if((fileIdChar0 != FileIdentificateinByte0) || (fileIdChar1 != FileIdentificateinByte1) || ((version <= 0) || (version > MaxFileVersion)))
			{
				Trace.WriteLine("Wrong file version " + version.ToString(), "ImpedanceCurveFile.Open()");
				if(dictionary != null)
					this.lastError = dictionary.Text("txt_sId_390",filename + fileext, version.ToString(), MaxFileVersion.ToString());
				else
					this.lastError = "Faulty file " + filename + fileext;	


				Close();
				return false;
			}
			else
			{
				// This condition always holds, because versions of 0 and below were rejected
				// above.
				if(version >= 1)
				{
					sensorInfo = ImpedanceSensorInfo.DeSerialize(dataStream,version);
					ImpedanceCurveShot shot = ImpedanceCurveShot.DeSerialize(dataStream,version);
					// Shots are read until DeSerialize returns null. Shots are appended to the
					// collection already held, so opening the same object twice accumulates shots.
					while(shot != null)
					{
						shots.Add(shot);
						numberOfShots++;
						shot = ImpedanceCurveShot.DeSerialize(dataStream,version);
					}
					fileLength = dataStream.Length;

				}

				return true;
			}
		}

		/// <summary>
		/// Create a new file yb writing only the sensor description to it.
		/// After adding all shot with AddShot() Close() has to be called to release the resources.
		/// </summary>
		/// <returns>true if file was opened without any problems, false on error</returns>
		public bool Create()
		{
			Close();
			// The count is reset before the file is recreated.
			numberOfShots=0;

			try
			{
				dataStream=new FileStream(Path.Combine(filepath, filename + fileext), FileMode.Create, FileAccess.ReadWrite);
			}
			catch(Exception ex)
			{
				Trace.WriteLine("Create() Error: " + ex.Message, "ImpedanceCurveFile");
				if(dictionary != null)
					this.lastError = dictionary.Text("txt_sId_23", filename + fileext);
				else
					this.lastError = "Error when creating the file " + filename + fileext; 

				//old file is maybe locked, try open a new one
				int t=0; 
				// Fallback names run from name_00 to name_99. The name that succeeds replaces
				// filename. Create() returns false after 100 failures.
				while(true)
				{
					try
					{
						dataStream=new FileStream(Path.Combine(filepath, filename + "_" + t.ToString("00") + fileext), FileMode.Create, FileAccess.ReadWrite);
						filename = filename + "_" + t.ToString("00");
 						lastError = "";
                        Trace.WriteLine("Create() use " + filename + fileext + " to save", "ImpedanceCurveFile");
                        break;
					}
					catch
					{
						t++;
						if(t>=100)
						{
							return false;
						}
					}
				}

			}
            System.Diagnostics.Trace.WriteLine("Create() use " + filename + fileext + " to save", "ImpedanceCurveFile");
			
			BinaryWriter dataWriter=new BinaryWriter(dataStream);

			try
			{
				dataWriter.Write(FileIdentificateinByte0);
				dataWriter.Write(FileIdentificateinByte1);
				dataWriter.Write(CurrentFileVersion.ToString(CultureInfo.InvariantCulture));
				// The identification and version are flushed before the sensor info writes through
				// a separate writer on the same stream.
				dataWriter.Flush();

				sensorInfo.Serialize(dataStream);
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message, "ImpedanceCurveFile.Create()");

				if(dictionary != null)
					this.lastError = dictionary.Text("118", filename + fileext);
				else
					this.lastError = "Error when saving file " + filename + fileext; 
				
				Close();
				return false;
			}

			// The first shot follows directly after the sensor block.
			positionOfFirstShot = dataStream.Position;
			fileLength = dataStream.Length;

			return true;
		}

		/// <summary>
		/// Close file.
		/// </summary>
		public void Close()
		{
			// Close() resets the shot count but leaves the loaded shots in the collection.
			numberOfShots=0;
			if(dataStream != null)
			{
				dataStream.Close();
			}
		}

		/// <summary>
		/// Delete file at system.
		/// </summary>
		/// <returns>True if file was deleted, else false</returns>
		public bool Delete()
		{
			bool ret = false;

			if(!IsOpened())
			{
				try
				{
					Debug.WriteLine("Delete : " + filename + fileext, "ImpedanceCurveFile");
					File.Delete(Path.Combine(filepath, filename + fileext));
					ret = true;
					numberOfShots=0;
					fileLength=0;
				}
				catch(Exception ex)
				{
					Trace.WriteLine("Delete Error: " + ex.Message, "ImpedanceCurveFile");
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Add another shot and saves it at the end of the file
		/// </summary>
		/// <param name="shot">Shot to add</param>
		/// <returns>
		/// <para>True if all went fine. False on error.</para>
		/// <para>To get more information about the error look at parameter lastError.</para>
		/// </returns>
		public bool AddShot(ImpedanceCurveShot shot)
		{
			// Writes at the current stream position, so the stream must come from Create() and
			// still be positioned at the end. A null stream is passed on to Serialize() unchanged.
			if(shot.Serialize(dataStream))
			{			
				numberOfShots++;
				fileLength = dataStream.Length;

				return true;
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Sensor details stored in the header of an impedance curve file. The block records its own
	/// length so that readers can skip fields they do not know.
	/// </summary>
	public class ImpedanceSensorInfo
	{
		private int length;
		private string tag;
		private string serialNumber;
		private string serialNumberAscii;
		private string deviceName;
		private string deviceTypeNo;
		private string dtmVersion;
		private string deviceVersion;

		public ImpedanceSensorInfo()
		{
			this.length = 0;
			this.tag=string.Empty;
			this.serialNumber=string.Empty;
			this.serialNumberAscii=string.Empty;
			this.deviceName=string.Empty;
			this.deviceTypeNo=string.Empty;
			this.dtmVersion=string.Empty;
			this.deviceVersion=string.Empty;
		}

		public string DeviceType()
		{
			Runtime.DtmLibrary.ZalvarenSubDeviceId ts;
			ts = new Runtime.DtmLibrary.ZalvarenSubDeviceId(this.deviceTypeNo);
			return ts.DeviceTypeNo;
		}


		/// <summary>
		/// Save settings
		/// </summary>
		/// <param name="stm">Stream for saving</param>
		public bool Serialize(FileStream stm)
		{
			BinaryWriter bw = new BinaryWriter(stm);
			
			long startpos = stm.Position;
			// A five-digit placeholder string is written first and is replaced below by the real
			// block length. For example, 0 is written as "00000", and a block of 312 bytes becomes
			// "00312".
			bw.Write( (0).ToString("00000", CultureInfo.InvariantCulture));
			bw.Write( this.tag.ToString(CultureInfo.InvariantCulture));
			bw.Write( this.serialNumber.ToString(CultureInfo.InvariantCulture));
			bw.Write(this.serialNumberAscii.ToString(CultureInfo.InvariantCulture));
			bw.Write( this.deviceName.ToString(CultureInfo.InvariantCulture));
			bw.Write( this.deviceTypeNo.ToString(CultureInfo.InvariantCulture));
			bw.Write( this.dtmVersion.ToString(CultureInfo.InvariantCulture));
			bw.Write( this.deviceVersion.ToString(CultureInfo.InvariantCulture));
			bw.Write("\r\n");

			long endpos = stm.Position;
			// The length covers the whole block, placeholder included. Because it is also written
			// as five digits, the rewrite keeps exactly the same byte size and does not move any
			// field.
			this.length = (int)(endpos - startpos);
			stm.Position = startpos;
			bw.Write( this.length.ToString("00000", CultureInfo.InvariantCulture));
			stm.Position = endpos;

			return true;
		}

		/// <summary>
		/// Recover settings as paramters.
		/// Old settings are lost! 
		/// </summary>
		/// <param name="stm">Stream for recovering</param>
		/// <param name="fileVersion">file version for converting</param>
		/// <returns>Device settings</returns>
		public static ImpedanceSensorInfo DeSerialize(FileStream stm, short fileVersion)
		{
			ImpedanceSensorInfo retVal = null; 
			
			if(fileVersion >= 1)
			{
				long startpos = stm.Position;

				retVal = new ImpedanceSensorInfo();

				BinaryReader br = new BinaryReader(stm);
				// The length, written by Serialize as a five-digit string.
				retVal.Length = DtmLibrary.DtmMethodsBase.IntParse(br.ReadString());
				retVal.Tag = br.ReadString();
				retVal.SerialNumber = br.ReadString();

				// The ASCII serial number exists only from file version 2 on and is read only in
				// that case.
				if(fileVersion >= 2)
				{
					retVal.SerialNumberAscii = br.ReadString();
				}

				retVal.DeviceName = br.ReadString();
				retVal.DeviceTypeNo = br.ReadString();
				retVal.DtmVersion = br.ReadString();
				retVal.DeviceVersion = br.ReadString();
	
				// The stream is positioned after the whole block using the stored length, so any
				// extra fields in newer versions are skipped.
				stm.Position = startpos + retVal.Length;
			}
			
			return retVal;
		}

		/// <summary>
		/// Length of serialized sensor info.
		/// </summary>
		public int Length
		{
			get
			{
				return this.length;
			}
			set
			{
				this.length = value;
			}
		}

		/// <summary>
		/// Device tag
		/// </summary>
		public string Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
			}
		}

		/// <summary>
		/// Serial number of device
		/// </summary>
		public string SerialNumber
		{
			get
			{
				return this.serialNumber;
			}
			set
			{
				this.serialNumber = value;
			}
		}

		/// <summary>
		/// Serial number of device in ascii code.
		/// </summary>
		public string SerialNumberAscii
		{
			get
			{
				return this.serialNumberAscii;
			}
			set
			{
				this.serialNumberAscii = value;
			}
		}

		/// <summary>
		/// Name of device
		/// </summary>
		public string DeviceName
		{
			get
			{
				return this.deviceName;
			}
			set
			{
				this.deviceName = value;
			}
		}

		/// <summary>
		/// Type Nummer of device
		/// </summary>
		public string DeviceTypeNo
		{
			get
			{
				return this.deviceTypeNo;
			}
			set
			{
				this.deviceTypeNo = value;
			}
		}

		/// <summary>
		/// Version of the dtm.
		/// </summary>
		public string DtmVersion
		{
			get
			{
				return this.dtmVersion;
			}
			set
			{
				this.dtmVersion = value;
			}
		}

		/// <summary>
		/// Version of the device.
		/// </summary>
		public string DeviceVersion
		{
			get
			{
				return this.deviceVersion;
			}
			set
			{
				this.deviceVersion = value;
			}
		}
	}
}
