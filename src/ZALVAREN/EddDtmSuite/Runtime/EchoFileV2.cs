namespace ZALVAREN.EddDtmSuite.Runtime
{
	using System;
	using System.IO;
	using System.Diagnostics;
	using Text;

	/// <summary>
	/// This calss contains the whole data of one echocurve file measurement (like .ect)
	/// </summary>
	public class EchoFileV2 : EchoFileBase
	{
		/// <summary>
		/// Index of the last stored shot, so Length is lastIndex + 1 and -1 means an empty file.
		/// Open() and AddShot() keep it in step with the count written at byte offset 2.
		/// </summary>
		private int lastIndex;
		/// <summary>
		/// File offset where the next shot will be written. Shot data never starts before
		/// dataPositionOffset, so the header must fit into the first 2000 bytes.
		/// </summary>
		private long nextPosition;
		private int currentIndex;
		private Stream dataStream;

		private EchoShot currentData;
		/// <summary>
		/// Holds one boxed long per shot: the file offset of shot i sits at entry i.
		/// loadDataFromIndex() uses its Count as the upper bound for valid indexes.
		/// </summary>
		private System.Collections.ArrayList positionTable;

		private double firstDate = 0.0;
		private double lastDate = 0.0;

		/// <summary>
		/// Fixed start of the shot area. The header (version, count, source string, SensorInfo,
		/// FileInfo) is written in front of it and may be rewritten in place without moving any
		/// shot.
		/// </summary>
		private long dataPositionOffset = 2000;
		/// <summary>
		/// Written as a 2-byte short, which is why the shot count that follows starts at byte
		/// offset 2.
		/// </summary>
		private short version = 1;
		protected int maxVersion = 8;

		/// <summary>
		/// Creates a new instance of an EchoFile
		/// </summary>
		public EchoFileV2()
		{
			lastIndex = -1;
			nextPosition = dataPositionOffset;
			positionTable = new System.Collections.ArrayList();
			currentIndex=-1;

			bStoredCurvesFromDevice = false;
		}

		/// <summary>
		/// Date of first shot in file
		/// </summary>
		public override double CurveTimeFirst
		{
			get
			{
				return firstDate;
			}
		}

		/// <summary>
		/// Date of last shot in file
		/// </summary>
		public override double CurveTimeLast
		{
			get
			{
				return lastDate;
			}
		}

		/// <summary>
		/// Count of shots in file
		/// </summary>
		public override int Length
		{
			get
			{
				return (lastIndex + 1);
			}
		}

		/// <summary>
		/// Current index of selected shot
		/// </summary>
		public override int CurrentIndex
		{
			get
			{
				return currentIndex;
			}
			set
			{
				// Out-of-range values are clamped instead of rejected. With an empty file
				// lastIndex is -1, so the value ends up at -1, no shot loads and the current shot
				// stays unchanged.
				if(value <0 )
					value = 0;

				if(value > lastIndex)
					value = lastIndex;

				EchoShot shot = loadDataFromIndex(value);
				
				// On a failed load both the current data and the index keep their previous values.
				if(shot !=null)
				{
					this.currentData = shot;
					this.currentIndex = value;
				}
			}
		}

		/// <summary>
		/// Returns data of selected shot.
		/// </summary>
		public override EchoShot CurrentData
		{
			get
			{
				return currentData;
			}
		}

		/// <summary>
		/// Not implemented yet!
		/// </summary>
		/// <param name="timeVal">-</param>
		/// <returns>no value</returns>
		public override long GetIdxForTime(double timeVal)
		{
			return 0;
		}

		/// <summary>
		/// Open a file with direct access
		/// </summary>
		/// <returns>true if file was opened without any problems, false on error</returns>
		public override bool Open()
		{
			string cstoredEchoSource = "";
			try
			{
				// An empty extension falls back to the echo curve extension, so the same name can
				// be opened, created and saved consistently.
				if(fileext=="")
					fileext = EchoCurveP2Ext;
				string FullFilenamePath = Path.Combine(filepath, filename + fileext);
				// When a temporary name and path are both set, the temporary file is opened in
				// place of the regular one.
				if(filenameTemp != "" && filepathTemp != "")
					FullFilenamePath = Path.Combine(filepathTemp, filenameTemp + fileext);

				if(!IsOpened())
				{
					FileAccess fileAccess = FileAccess.ReadWrite;
					// if file is readonly, open it also as readonly
					FileAttributes fa = File.GetAttributes(FullFilenamePath);
					// A read-only file would make a ReadWrite open throw, so it is opened with
					// read access from the start.
					if ((fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
						fileAccess = FileAccess.Read;

					try
					{
						dataStream = new FileStream(FullFilenamePath, FileMode.Open, fileAccess);
					}
					catch
					{
						// Any failure of the read/write open, for example a file that another
						// process holds, gets one retry with read access only. If that retry also
						// fails, the outer catch reports the open error.
						fileAccess = FileAccess.Read;
						dataStream = new FileStream(FullFilenamePath, FileMode.Open, fileAccess);
					}
				}
				else
				{
					// An already open stream is rewound so the header can be read again from
					// offset 0.
					dataStream.Seek(0, SeekOrigin.Begin);
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message, "EchoFileV2.Open()");
				if(dictionary != null)
					this.lastError = dictionary.Text("111", filename + fileext);
				else
					this.lastError = "Error when opening file " + filename + fileext;

				return false;
			}

			short version = 0;
			BinaryReader br = new BinaryReader(dataStream);

			try
			{
				// Header layout: Int16 version at offset 0, Int32 last shot index at offset 2.
				// AddShot() and WriteFileHeader() depend on these offsets.
				version = br.ReadInt16();
				lastIndex = br.ReadInt32();
			}
			catch
			{
				if(dictionary != null)
					this.lastError = dictionary.Text("txt_sId_15", filename + fileext);
				else
					this.lastError = "Faulty file " + filename + fileext;

				Close();
				return false;
			}

			// Version 0, negative versions and versions above maxVersion (8) are rejected before
			// any further header field is interpreted.
			if(version <= 0 || version > maxVersion)
			{
				System.Diagnostics.Trace.WriteLine("Wrong file version " + version.ToString(), "EchoFileV2.Open()");
				if(dictionary != null)
					this.lastError = dictionary.Text("txt_sId_390", filename + fileext, version.ToString(), maxVersion.ToString());
				else
					this.lastError = "Faulty file " + filename + fileext;

				Close();
				return false;
			}
			else
			{
				this.version = version;
				// SensorInfo is given the version before it is deserialized so it can read the
				// layout that matches that version.
				this.SensorInfo.Version = version;

				// The source string exists only from version 4 on. Older files go straight on to
				// the sensor information.
				if(version >= 4)
				{
					cstoredEchoSource = br.ReadString();
				}


				//sensor information
				bool sensorInfoOk = false;
				try
				{
					sensorInfoOk = this.SensorInfo.DeSerialize(dataStream);
				}
				catch
				{
					sensorInfoOk = false;
				}

				if(!sensorInfoOk)
				{
					Close();
					System.Diagnostics.Trace.WriteLine("Error reading SensorInfo file " + this.Filename, "EchoFileV2.Open()");
					if(dictionary != null)
						this.lastError = dictionary.Text("txt_sId_15", filename + fileext);
					else
						this.lastError = "Faulty file " + filename + fileext;
					return false;
				}

				// file information
				bool fileInfoOk = false;
				try
				{
					fileInfoOk = this.FileInfo.DeSerialize(dataStream);
				}
				catch
				{
					fileInfoOk = false;
				}

				if(!fileInfoOk)
				{
					Close();
					System.Diagnostics.Trace.WriteLine("Error reading FileInfo file " + this.Filename, "EchoFileV2.Open()");
					if(dictionary != null)
						this.lastError = dictionary.Text("txt_sId_15", filename + fileext);
					else
						this.lastError = "Faulty file " + filename + fileext;
					return false;
				}
				else
				{
					// The marker string is compared exactly, spelling included, with the text that
					// Create() and WriteFileHeader() write. Changing either side means files
					// already stored are no longer recognised.
					if(cstoredEchoSource.Trim() == "Echocurves form echocurvestorage (device)")
					{
						this.FileInfo.CurveFromEchoCurveStorage = true;
					}
				}
				// memorize start positions of each shot


				long nextPosition = dataPositionOffset;

				this.positionTable.Clear();
				// Each shot begins with an Int64 holding the offset of the next shot, so the table
				// is built by walking that chain from dataPositionOffset. For example, shots at
				// 2000 and 5120 give the entries 2000 and 5120, and the walk ends at the value
				// stored in the last shot.
				for(int t=0; t <= lastIndex; t++)
				{
					try
					{
						this.positionTable.Add(nextPosition);
						this.dataStream.Seek(nextPosition, SeekOrigin.Begin);

						long nextentry = br.ReadInt64();

						// A next offset that does not move forward means the chain is broken.
						// lastIndex is cut back to the last good shot, which also ends the loop.
						// The offset of the failing shot has already been added to the table.
						if(nextentry <= nextPosition)
						{
							if(dictionary != null)
							{
								lastError = dictionary.Text("txt_vdsID_130619_145640",filename);
								lastError += "\n";
								lastError += dictionary.Text("txt_vdsID_130619_150023", (t-1).ToString(), lastIndex.ToString());
							}
							else
								lastError = "Faulty file " + filename + fileext;
							// After this cut Length no longer agrees with the count stored in the
							// header. The header is not rewritten here.
							this.lastIndex = t-1;
							// The append position stays at the start of the failing shot.
							nextentry = nextPosition;
						}
						nextPosition = nextentry;

					}
					catch 
					{
						//Error when reading file!
					}
				}

				// The offset read from the last shot becomes the append position, so AddShot()
				// continues directly after the existing data.
				this.nextPosition = nextPosition;

				// Read first shot
				if((currentIndex<0 || currentIndex >= lastIndex) && lastIndex >= 0)
				{
					this.currentData = loadDataFromIndex(0);
					this.currentIndex = 0;
				}

				return true;
			}

		}

		/// <summary>
		/// Create a new file at system (automatically overwriting)
		/// </summary>
		/// <returns>true if file was opened without any problems, false on error</returns>
		public override bool Create()
		{
			// Any stream already held is closed before the file is recreated.
			Close();
			try
			{
				if(fileext=="")
					fileext = EchoCurveP2Ext;
				dataStream = new FileStream(Path.Combine(filepath, filename + fileext), FileMode.Create, FileAccess.ReadWrite);
			}
			catch(Exception ex)
			{
				Trace.WriteLine("Create() Error: " + ex.Message, "EchoFileV2");
				if(dictionary != null)
					this.lastError = dictionary.Text("txt_sId_23", filename + fileext);
				else
					this.lastError = "Error when creating the file " + filename + fileext;

				//old file is maybe locked, try open a new one
				int t=0;
				// Fallback names run from name_00 to name_99. The first one that can be created is
				// used, and filename is changed to it so that later Open, Delete and SaveAs calls
				// use the new name. Create() returns false after 100 failures.
				while(true)
				{
					try
					{
						dataStream = new FileStream(Path.Combine(filepath, filename + "_" + t.ToString("00") + fileext), FileMode.Create, FileAccess.ReadWrite);
						filename = filename + "_" + t.ToString("00");
 						lastError = "";
                        Trace.WriteLine("Create() use " + filename + fileext + " to save", "EchoFileV2");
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
            System.Diagnostics.Trace.WriteLine("Create() use " + filename + fileext + " to save", "EchoFileV2");

			BinaryWriter bw = new BinaryWriter(dataStream);
			try
			{
				// The header written here uses the current lastIndex. For a fresh instance that is
				// -1, which stands for an empty file.
				bw.Write(version);
				bw.Write(lastIndex);

				if(version >= 4)
				{
					if(bStoredCurvesFromDevice)
						bw.Write("Echocurves form echocurvestorage (device)");
					else
						bw.Write("");
				}
			}
			catch(Exception ex)
			{
                System.Diagnostics.Trace.WriteLine(ex.Message, "EchoFileV2.Create()");
				if(dictionary != null)
					this.lastError = dictionary.Text("118", filename + fileext);
				else
					this.lastError = "Error when saving file " + filename + fileext;

				Close();
				return false;
			}

			//sensor description	
			if(!this.SensorInfo.Serialize(dataStream))
			{
				Close();
				System.Diagnostics.Trace.WriteLine("Error SensorInfo file " + this.Filename, "EchoFileV2.Create()");
				if(dictionary != null)
					this.lastError = dictionary.Text("118", filename + fileext);
				else
					this.lastError = "Error when saving file " + filename + fileext;

				return false;
			}

			//file description
			if(!this.FileInfo.Serialize(dataStream))
			{
				Close();
				System.Diagnostics.Trace.WriteLine("Error writing FileInfo " + this.Filename, "EchoFileV2.Create()");
				if(dictionary != null)
					this.lastError = dictionary.Text("118", filename + fileext);
				else
					this.lastError = "Error when saving file " + filename + fileext;

				return false;
			}

			return true;
		}

		/// <summary>
		/// Create a new file created in memory
		/// </summary>
		/// <param name="stream">Stram for writing</param>
		/// <returns>true if file was opened without any problems, false on error</returns>
		public bool Create(Stream stream)
		{
			// The caller's stream becomes the data stream, so Close() also closes the caller's
			// stream.
			Close();
			dataStream = stream;

			BinaryWriter bw = new BinaryWriter(dataStream);
			try
			{
				bw.Write(version);
				bw.Write(lastIndex);

				if(version >= 4)
				{
					if(bStoredCurvesFromDevice)
						bw.Write("Echocurves form echocurvestorage (device)");
					else
						bw.Write("");
				}
			}
			catch
			{
				if(dictionary != null)
					this.lastError = dictionary.Text("118", filename + fileext);
				else
					this.lastError = "Error when saving file " + filename + fileext;

				Close();
				return false;
			}

			//sensor description	
			if(!this.SensorInfo.Serialize(dataStream))
			{
				Close();
				if(dictionary != null)
					this.lastError = dictionary.Text("118", filename + fileext);
				else
					this.lastError = "Error when saving file " + filename + fileext;

				return false;
			}

			//file description
			if(!this.FileInfo.Serialize(dataStream))
			{
				Close();
				if(dictionary != null)
					this.lastError = dictionary.Text("118", filename + fileext);
				else
					this.lastError = "Error when saving file " + filename + fileext;

				return false;
			}

			return true;
		}

		/// <summary>
		/// Close file opened with Create() or Open() method
		/// </summary>
		public override void Close()
		{
			// The reference is kept after closing. IsOpened() reports false afterwards because
			// every Can* flag of a closed stream is false.
			if(dataStream != null)
			{
				dataStream.Close();
			}

		}

		/// <summary>
		/// Delete file at system.
		/// Be sure that file was closed with Close() before you delete it,
		/// </summary>
		/// <returns>True if file was deleted, else false</returns>
		public override bool Delete()
		{
			bool ret = false;

			// The file is deleted only while this object has no usable stream on it. When the
			// delete is skipped or fails, the method returns false and throws nothing.
			if(!IsOpened())
			{
				try
				{
					if(filenameTemp != "" && filepathTemp != null)
					{
						Debug.WriteLine("Delete : " + filenameTemp + fileext, "EchoFileV2");
						File.Delete(Path.Combine(filepathTemp, filenameTemp + fileext));
					}
					else
					{
						Debug.WriteLine("Delete : " + filename + fileext, "EchoFileV2");
						File.Delete(Path.Combine(filepath, filename + fileext));
					}

					ret = true;
				}
				catch(Exception ex)
				{
					Trace.WriteLine("Delete Error: " + ex.Message, "EchoFileV2");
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
		public override bool AddShot(EchoShot shot)
		{
			// The count is raised once the stream is open and is not rolled back when
			// Serialize() fails.
			if(!IsOpened())
			{
				Open();
				if(!IsOpened())
				{
					System.Diagnostics.Trace.WriteLine("AddShot failed: Datastream is not opened", "EchoFileV2");
					return false;
				}
			}
			lastIndex++;
			shot.Index = lastIndex;

			// The append offset is saved because Serialize() moves nextPosition on to the end of
			// the new shot through its ref parameter.
			long savedPos = nextPosition;
			if(shot.Serialize(dataStream, ref nextPosition))
			{
				//Update number of shots
				dataStream.Seek(2, SeekOrigin.Begin);

				BinaryWriter bw = new BinaryWriter(dataStream);
				bw.Write(lastIndex);

				//save position
				positionTable.Add(savedPos);

				//update current data
				currentData = shot;
				currentIndex = lastIndex;

				// The flush writes both the shot and the updated count to disk, so a crash after a
				// successful add still leaves a readable file.
				dataStream.Flush();

				this.fileLength = dataStream.Length;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Load a single shot from file
		/// </summary>
		/// <param name="index">Index of shot to load (0..Length-1)</param>
		/// <param name="esiItemsToLoad">Select data items which have to be loaded, saves time for loading.</param>
		/// <returns>
		/// <para>Loaded shot. Or null on failure.</para>
		/// <para>To get more information about the error look at parameter lastError.</para>
		/// </returns>
		protected override EchoShot loadDataFromIndex(int index, params EchoShot.EchoShotItems[] esiItemsToLoad)
		{
			if(index < 0 || index >= positionTable.Count)
			{
				return null;
			}
			else
			{
				EchoShot newShot = new EchoShot();


				// The open state is remembered so that a file opened only for this load is closed
				// again afterwards and a file that was already open stays open.
				bool isOpened = IsOpened();
				if(!IsOpened())
				{
					Open();
					// Open() may shorten the table, either when the shot chain is broken or when
					// the file has fewer shots than before, so the index is clamped to the last
					// entry that still exists.
					if(index >= positionTable.Count)
					{
						if(positionTable.Count == 0)
						{
							Close();
							return null;
						}
						else
						{
							index = positionTable.Count-1;
						}
					}
				}

				if(newShot.DeSerialize(dataStream, (long)positionTable[index], esiItemsToLoad))
				{
					if(!isOpened)
						Close();
					return newShot;
				}
				else
				{
					// The stream is closed on a failed read even when the caller had it open, and
					// the caller has to reopen it.
					Close();
					return null;
				}

			}
		}

		/// <summary>
		/// Saves file under new name. File must closed and already saved before.
		/// </summary>
		/// <param name="sFilename">
		/// New filename with path.
		/// NOTE: When filepath is not empty, it then will be used as save directory.
		/// When filepath is empty, current file directory will be used.
		/// </param>
		/// <returns>true if saved succesfully. Else false</returns>
		public override bool SaveAs(string sFilename)
		{
			if(fileext=="")
				fileext = EchoCurveP2Ext;
			string oldFile = Path.Combine(filepath, filename + fileext);

			try
			{
				Close();

				// The file is copied only when the target path differs from the current one. The
				// copy's attributes are reset to Normal so that a read-only source does not make
				// the new file read-only too.
				if(oldFile != sFilename)
				{
					File.Copy(oldFile, sFilename, true);
					File.SetAttributes(sFilename, FileAttributes.Normal);

					// From here on the object refers to the copy, so WriteFileHeader() below
					// updates the new file rather than the old one.
					filepath = Path.GetDirectoryName(sFilename);
					filename = Path.GetFileNameWithoutExtension(sFilename);
				}

				// write new header
				if(!WriteFileHeader())
				{
					return false;
				}

			}
			catch(Exception ex)
			{
				if(dictionary != null)
					this.lastError = dictionary.Text("29714");
				else
					this.lastError = "error during file saving";

				Trace.WriteLine("SaveAs Exception: " + ex.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Writes the file header based on the values which are currently stored in this object:
		/// SensorInfo, FileInfo
		/// </summary>
		/// <returns>true if saved succesfully. Else false</returns>
		/// <remarks>
		/// This method only overwrite the header, not the packages.
		/// </remarks>
		public bool WriteFileHeader()
		{
			// WriteFileHeader() doesn't induce SaveAs() to close the file
			// in cases where the file isn't opened, no reopening is required afterwards
			bool bKeifeFileIsOpened = true;   // default: no reopening required

			try
			{
				// SensorInfo is kept by reference and Open() reads into a new object in its place,
				// while Comment and Date are copied into a separate object, because Open() reads
				// the header again and would replace the values the caller has edited.
				EchoSensorInfo SensorInfoSaved = SensorInfo;
				EchoFileInfo FileInfoSaved = new EchoFileInfo();
				FileInfoSaved.Comment = FileInfo.Comment;
				FileInfoSaved.Date = FileInfo.Date;

				if(!IsOpened())
				{
					SensorInfo = new EchoSensorInfo();
					Open();
					// we opened the file, so we have to close it again later on in order to keep the sstck state
					// of the file
					bKeifeFileIsOpened = false;   // reopening required
					// Restore:  Open() overwrites local variables
					SensorInfoSaved.Version = version;
					SensorInfo = SensorInfoSaved;
					FileInfo.Comment = FileInfoSaved.Comment;
					FileInfo.Date = FileInfoSaved.Date;

				}

				// Only the header at offset 0 is rewritten. This works only because the header
				// stays below dataPositionOffset and so never reaches shot data.
				dataStream.Seek(0, SeekOrigin.Begin);
				BinaryWriter bw = new BinaryWriter(dataStream);

				try
				{
					bw.Write(version);
					bw.Write(lastIndex);

					if(version >= 4)
					{
						if(bStoredCurvesFromDevice)
							bw.Write("Echocurves form echocurvestorage (device)");
						else
							bw.Write("");
					}
				}
				catch(Exception ex)
				{
					Trace.WriteLine("SaveAs Exception: " + ex.Message);

					if(dictionary != null)
						this.lastError = lastError =  dictionary.Text("29714");
					else
						this.lastError =  "error during file saving";

					if(!bKeifeFileIsOpened) 
						Close();
					return false;
				}

				//sensor description	
				if(!SensorInfoSaved.Serialize(dataStream))
				{
					if(!bKeifeFileIsOpened) 
						Close();
					
					if(dictionary != null)
						this.lastError =  dictionary.Text("29714");
					else
						this.lastError =  "error during file saving";

					return false;
				}

				//file description
				if(!FileInfoSaved.Serialize(dataStream))
				{
					if(!bKeifeFileIsOpened) 
						Close();
					
					if(dictionary != null)
						this.lastError =  dictionary.Text("29714");
					else
						this.lastError =  "error during file saving";

					return false;
				}

				dataStream.Flush();

				if(!bKeifeFileIsOpened) 
					Close();
			}
			catch(Exception ex)
			{
				Trace.WriteLine("WriteFileHeader Error: " + ex.Message, "EchoFileV2");

				if(dictionary != null)
					this.lastError =  dictionary.Text("29714");
				else
					this.lastError =  "error during file saving";

				return false;

			}

			//When we have a shadow datei, also save this file.
			if(filepathTemp != "" && filenameTemp != "" )
			{
				Stream oldsteam = dataStream;
				string oldpath = filepathTemp;
				string oldname = filenameTemp;
				dataStream = null;
				filepathTemp = "";
				filenameTemp = "";

				this.WriteFileHeader();

				filepathTemp = oldpath;
				filenameTemp = oldname;
				dataStream = oldsteam;
			}

			return true;
		}

		/// <summary>
		/// Gets the file version information
		/// </summary>
		public int Version
		{
			get
			{
				return version;
			}
			set
			{
				version = (short)value;
				SensorInfo.Version = version;
			}
		}

		/// <summary>
		/// Checks if file to acces a file without any exception.
		/// </summary>
		/// <returns>Returns True if file is opened, false if file is not opened</returns>
		public override bool IsOpened()
		{
			bool ret = false;

			if(dataStream != null)
			{
				// Any single capability counts as open. A closed FileStream reports false for all
				// three.
				ret |= dataStream.CanRead;
				ret |= dataStream.CanSeek;
				ret |= dataStream.CanWrite;
			}

			return ret;
		}

		/// <summary>
		/// Is file readonly and open
		/// </summary>
		/// <returns>True if file is opened in readonly file.Else false</returns>
		public override bool IsReadOnly()
		{
			// Returns true when no stream exists at all.
			bool ret = true;
			if(dataStream != null)
			{
				ret &= dataStream.CanRead;
				ret &= !dataStream.CanWrite;
			}
			return ret;
		}
		
	}
}
