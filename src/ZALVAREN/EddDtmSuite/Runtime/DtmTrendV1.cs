/*
 * Reads and writes trend recordings stored as one text line with a version and a header size, then
 * an ASCII XML header padded with spaces to that size, then fixed-size binary records. ReadFile
 * parses the XML menu and column descriptions into a DtmTrendData and derives per-curve names,
 * units and scales. It then finds the first binary record and decodes rows of a time offset,
 * values, statuses and, from version 0.95, three Int32 fields. Files at version 0.93 or below go
 * to the line-based ReadOldFile instead. For writing, CreateFileHeader reserves the header region
 * and keeps its size in m_iHeaderLength, and AddNewData appends unwritten rows and rewrites the
 * header in place at that same size. The fileInfo and trendData fields are shared by all these
 * paths, so OpenFile or CreateFileHeader must set the file before reading or appending.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Trend - File
	/// </summary>
	public class DtmTrendV1 : TrendFileBase
	{
		//DTM trend file versions
		private static int iCurrentTrendFileVersion = 98;  //file version of dtm xy saves
		/// <summary>
		/// A file whose version, scaled by 100 and rounded, is at or below this value is read by
		/// ReadOldFile as text.
		/// </summary>
		private static int iOldTrendFileVersion = 93;  // file version of old dtm xy reads

		/// <summary>
		/// Target file for reading, copying and writing; it stays null until OpenFile or
		/// CreateFileHeader assigns it.
		/// </summary>
		private FileInfo	fileInfo;
		/// <summary>
		/// Parsed or collected trend content. ReadFile, ReadOldFile and NewFile each replace it,
		/// and WriteHeader and AddData serialize it.
		/// </summary>
		private DtmTrendData trendData;
		/// <summary>
		/// Header size in 8-byte units as returned by the first WriteHeader. The value -1 means not
		/// yet known and makes WriteHeader compute a fresh size.
		/// </summary>
		private int m_iHeaderLength;
		public DtmTrendV1()
		{
			m_iHeaderLength = -1;
		}
		/// <summary>
		/// Neue Werte hinzufügen
		/// </summary>
		/// <param name="ColInfo">Xml mit den Werten</param>
		/// <param name="xVal">X-Wert (XmTime)</param>
		/// <param name="yVal">Y_Wert (Messwert)</param>
		/// <param name="status">Chack-Array</param>
		public bool AddValue(XmlDocument ColInfo, double xVal, double[] yVal, int[] status)
		{
			// The arguments are ignored and nothing is added to trendData.
			return true;
		}


		/// <summary>
		/// Testet, ob die Datei abgespeichert werden darf
		/// </summary>
		/// <returns>gesetzt, wenn die Datei noch abgespeichert werden kann</returns>
		public override bool AllowSaving()
		{
			// Compares the version text as a number via DoubleParse. A file read with version
			// "0.93" blocks saving, while "0.94" (set by NewFile) and "0.98" allow it.
			return DtmLibrary.DtmMethodsBase.DoubleParse(sFileVersion) >= 0.94; //DTM < 0.94 expects time diffs in milliseconds
		}

		/// <summary>
		/// Datei schliessen
		/// </summary>
		/// <returns></returns>
		public override bool CloseFile()
		{
			// Nothing is held open between calls, and the result is false.
			return false;
		}

		/// <summary>
		/// Öffnet eine Datei
		/// </summary>
		/// <param name="fPath">Pfad der Datei</param>
		/// <param name="fName">ohne Dateiendung</param>
		/// <returns></returns>
		public override bool OpenFile(string fPath, string fName)
		{
			// Only records the location; the file is not opened or read here, ReadFile does that
			// later.
			Filepath = fPath;
			Filename = fName;
			try
			{
				// Path and name are concatenated directly, so fPath must already end with a
				// directory separator.
				fileInfo = new FileInfo(Filepath + Filename + TrendFileBase.DtmTrendExt);
			}
			catch (Exception ex)
			{
				lastError = ex.Message;
				return false;
			}
			return true;
		}
		/// <summary>
		/// Datei unter dem angebenen Pfad und Name speichern
		/// </summary>
		/// <param name="newFilepath"></param>
		/// <param name="newFilename"></param>
		/// <returns></returns>
		public override bool SaveFileAs(string newFilepath, string newFilename)
		{
			// The target gets the trend extension and is compared with the current full name as
			// plain strings. A null fileInfo throws inside the try and is reported as false.
			string sCombinedName = Path.Combine(newFilepath, newFilename + TrendFileBase.DtmTrendExt);
			try
			{
				if (fileInfo.FullName != sCombinedName)
				{
					// new file name: first copy the file
					System.IO.File.Copy(fileInfo.FullName, sCombinedName, true); // true = override existing file without warning
					// and then open the new file
					fileInfo = new FileInfo(sCombinedName);
					// and then store the new file path + name to be ready for new data
					Filepath = newFilepath;
					Filename = newFilename;
				}
				else
				{
					// same file name
				}

			}
			catch (Exception ex)
			{
				lastError = ex.Message;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Neue Datei - Trend löschen, alle Spalten löschen
		/// </summary>
		public override void NewFile()
		{
			// A new recording is marked as version 0.94, the lowest that AllowSaving accepts.
			sFileVersion = "0.94";
			trendData = new DtmTrendData();
		}


		/// <summary>
		/// Welche Dateiendung hat die aktuelle FileKlasse
		/// </summary>
		public override string Fileext
		{
			get
			{
				return TrendFileBase.DtmTrendExt;
			}
		}

		/// <summary>
		/// Enthät die Spaltenbeschreibung als XmlDocument
		/// </summary>
		/// <returns></returns>
		public override XmlDocument GetColInfo()
		{
			return null;
		}


		/// <summary>
		/// Lesen der Daten
		/// </summary>
		/// <returns></returns>
		public override bool ReadFile()
		{
			// Reads in two passes: a StreamReader for the first line and the XML header, then a
			// BinaryReader on a fresh stream for the records.
			int iHeaderLength = 0;
			// Without OpenFile there is nothing to read.
			if (fileInfo == null) return false;
			try
			{
				trendData = new DtmTrendData();
				string[] anArr;
				FileStream dtmFile = fileInfo.OpenRead();
				StreamReader textReader = new StreamReader(dtmFile);
				string textLine = textReader.ReadLine();
				// The first line is "version;size": the version text padded with spaces, then ";"
				// and the header size in 8-byte units.
				anArr = textLine.Split(';');
				float fVersion;
				sFileVersion = anArr[0].Trim();
				string sVersion = anArr[0].Trim();
				// Scales the version to an integer: "0.98" gives 98 and "0.95" gives 95. This
				// number selects every format branch below.
				fVersion = (int)Math.Round(DtmLibrary.DtmMethodsBase.DoubleParse(sVersion) * 100);
				trendData.deviceTrendInfo.Version = sVersion;
				// Old text files are handed to ReadOldFile, which fills trendData, and this method
				// then reports false.
				if (fVersion <= iOldTrendFileVersion)
				{
					ReadOldFile();
					return false;
				}
				// Example: a stored size of 520 means the header region spans 4160 bytes from the
				// file start. Without a size field the length stays 0 and the check below throws.
				if (anArr.Length >= 2)
					iHeaderLength = DtmLibrary.DtmMethodsBase.IntParse(anArr[1].Trim()) * 8;

				// Position of the underlying stream after the first ReadLine; the XML read then
				// takes the remaining len characters of the header region.
				int iStart = (int)textReader.BaseStream.Position;
				int len = iHeaderLength - iStart;
				long iLength = fileInfo.Length;
				// The thrown exception reaches the outer catch, which only sets lastError, so the
				// method still returns true.
				if (iHeaderLength < 0 || len < 0 || len > iLength)
				{
					textReader.Close();
					throw new InvalidDataException("Invalid header length in " + fileInfo.Name);
				}
				char[] chArr = new Char[len];
				int iRead;
				try
				{
					// A failed read is swallowed, and parsing continues with whatever chArr holds.
					iRead = textReader.ReadBlock(chArr, 0, len);
				}
				catch (Exception ex)
				{
					string text = ex.Message;
				}
				// Trim drops the space padding that fills the header region after the XML.
				string sHeader = new string(chArr).Trim();
				XmlDocument xdcCol = new XmlDocument();
				try
				{
					xdcCol.LoadXml(sHeader);
				}
				catch
				{
					// mask not allowed characters ([", \, <, >]) in the attribute values
					try
					{
						// Fallback rebuild that alternates between quoted and unquoted text. Text
						// between an opening quote and its partner goes through FormatTextForXML,
						// and the text from a closing quote up to the next opening quote is copied
						// as is.
						int index = sHeader.IndexOf("\"", 0);
						int index2 = sHeader.IndexOf("\"", index + 1);
						string strHelper = "";

						string strRes = "";

						DtmUtil du = new DtmUtil();

						strRes = sHeader.Substring(0, index + 1);
						// Example: for <A a="x<y" b="z"> the first pass escapes x<y and copies "
						// b=". The second pass escapes z and, finding no further quote, copies the
						// rest "> and the loop ends.
						while (index >= 0 && index2 >= 0)
						{
							strHelper = sHeader.Substring(index + 1, index2 - index - 1);

							strRes += du.FormatTextForXML(strHelper);
							index = sHeader.IndexOf("\"", index2 + 1);
							if (index > index2)
								strRes += sHeader.Substring(index2, index - index2 + 1);
							else
								strRes += sHeader.Substring(index2);
							index2 = sHeader.IndexOf("\"", index + 1);
						}
						// If the header holds no quote at all, strRes stays empty and this load
						// fails, which ends the read with false.
						xdcCol.LoadXml(strRes);

					}
					catch (Exception excLoading) // Laden des bearbeiteten String in XmlDocument
					{
						// An unrecoverable header ends the read with false; trendData keeps only
						// the version set so far.
						System.Diagnostics.Trace.WriteLine("Fehler beim einlesen der XmlDatei " + fileInfo.FullName + "\n" + excLoading.Message, "DtmTrendV1");
						return false;
					}
				}
				// The root must be VVOTREND. A missing root or required attribute throws
				// NullReferenceException, which the outer catch turns into lastError; only
				// snrAscii, typ_nr and user_visibility may be absent.
				XmlNode colNode = xdcCol.SelectSingleNode("VVOTREND");
				trendData.trendSensorInfo.Tag = CheckString(colNode.Attributes.GetNamedItem("sensortag").Value);
				trendData.trendSensorInfo.SerialNumber = CheckString(colNode.Attributes.GetNamedItem("snr").Value);
				if(colNode.Attributes.GetNamedItem("snrAscii")!=null)trendData.trendSensorInfo.SerialNumberAscii = CheckString(colNode.Attributes.GetNamedItem("snrAscii").Value);
				trendData.trendSensorInfo.DeviceName = CheckString(colNode.Attributes.GetNamedItem("geraetename").Value);
				trendData.trendSensorInfo.DeviceTypeNo = CheckString(colNode.Attributes.GetNamedItem("device_type_id").Value);
				trendData.deviceTrendInfo.DtmVersion = CheckString(colNode.Attributes.GetNamedItem("dtm_version").Value);
				// lastindex and basetime are read twice: into deviceTrendInfo, and into locals
				// that drive the row count and timestamps.
				trendData.deviceTrendInfo.TrendAktAnzahl = DtmLibrary.DtmMethodsBase.IntParse(colNode.Attributes.GetNamedItem("lastindex").Value);
				trendData.deviceTrendInfo.TrendStartTime = DtmLibrary.DtmMethodsBase.DoubleParse(colNode.Attributes.GetNamedItem("basetime").Value);
				if (fVersion >= 96)
					trendData.trendSensorInfo.UnitTableSelection = colNode.Attributes.GetNamedItem("unitTableSelection").Value;
				int iIndex = DtmLibrary.DtmMethodsBase.IntParse(colNode.Attributes.GetNamedItem("lastindex").Value);
				double dBaseTime = DtmLibrary.DtmMethodsBase.DoubleParse(colNode.Attributes.GetNamedItem("basetime").Value);
				// basetime is an OLE Automation date. FromOADate yields an unspecified kind, which
				// ToLocalTime treats as UTC, matching the UTC times AddData stores.
				DateTime dtBaseTime = DateTime.FromOADate(dBaseTime).ToLocalTime();
				// The first child of VVOTREND is taken as the menu element and its next sibling as
				// the column element.
				XmlNode menuNode = colNode.FirstChild;
				XmlNode menuNodeChild = menuNode.FirstChild;
				string sLevel1 = "";
				string sLevel1Nr = "";
				int menuEntryCount = 0;
				// Flattens the menu tree into the parallel MenuEntry lists, one item per entry in
				// each list, so an index names the same entry in all of them. alUserVisibility is
				// filled only from version 97.
				for (; menuNodeChild != null; menuNodeChild = menuNodeChild.NextSibling)
				{
					// A node with children is a group. It gets column index -1, and each of its
					// children stores the group's list position.
					if (menuNodeChild.HasChildNodes)
					{
						string sVal = CheckString(menuNodeChild.Attributes.GetNamedItem("text_nr").Value);
						sVal = checkTextNr(sVal);
						int iParentPosition = -1;
						trendData.MenuEntry.alIsParent.Add(true);
						// ArrayList.Add returns the index of the new item, so iParentPosition is
						// the group's position in all the parallel lists.
						iParentPosition = trendData.MenuEntry.alParentPosition.Add(-1);// index = position des elternknotens

						trendData.MenuEntry.alText.Add(CheckString(menuNodeChild.Attributes.GetNamedItem("text").Value));
						trendData.MenuEntry.alMstNr.Add(CheckString(menuNodeChild.Attributes.GetNamedItem("mst_nr").Value));
						trendData.MenuEntry.alTypeNr.Add(CheckString(menuNodeChild.Attributes.GetNamedItem("typ_nr")?.Value));
						trendData.MenuEntry.alTextId.Add(sVal);
						trendData.MenuEntry.alValueId.Add(CheckString(menuNodeChild.Attributes.GetNamedItem("id").Value));
						trendData.MenuEntry.alStatusId.Add(CheckString(menuNodeChild.Attributes.GetNamedItem("status_id").Value));
						trendData.MenuEntry.alIndexOfCol.Add(-1); //valueoffset is only for a parent node = unknown
						if (fVersion >= 97)
						{
							trendData.MenuEntry.alUserVisibility.Add(CheckBool(menuNodeChild.Attributes.GetNamedItem("user_visibility") != null ? menuNodeChild.Attributes.GetNamedItem("user_visibility").Value : null, true));
						}
						sLevel1 = CheckString(sVal);
						sLevel1Nr = CheckString(menuNodeChild.Attributes.GetNamedItem("typ_nr")?.Value);

						for (XmlNode menuNodeChildChild = menuNodeChild.FirstChild; menuNodeChildChild != null; menuNodeChildChild = menuNodeChildChild.NextSibling)
						{
							sVal = CheckString(menuNodeChildChild.Attributes.GetNamedItem("text_nr").Value);
							sVal = checkTextNr(sVal);
							trendData.MenuEntry.alIsParent.Add(false);
							trendData.MenuEntry.alParentPosition.Add(iParentPosition);// index = position des elternknotens
							trendData.MenuEntry.alText.Add(CheckString(menuNodeChildChild.Attributes.GetNamedItem("text").Value));
							trendData.MenuEntry.alMstNr.Add(CheckString(menuNodeChildChild.Attributes.GetNamedItem("mst_nr").Value));
							trendData.MenuEntry.alTypeNr.Add(CheckString(menuNodeChildChild.Attributes.GetNamedItem("typ_nr")?.Value));

							trendData.MenuEntry.alTextId.Add(sVal);
							trendData.MenuEntry.alValueId.Add(CheckString(menuNodeChildChild.Attributes.GetNamedItem("id").Value));
							trendData.MenuEntry.alStatusId.Add(CheckString(menuNodeChildChild.Attributes.GetNamedItem("status_id").Value));
							// Leaf entries, nested or top-level, get consecutive column indices 0,
							// 1, 2 in document order. These indices address the value and status
							// arrays of each row.
							trendData.MenuEntry.alIndexOfCol.Add(menuEntryCount++);
							if (fVersion >= 97)
							{
								trendData.MenuEntry.alUserVisibility.Add(CheckBool(menuNodeChildChild.Attributes.GetNamedItem("user_visibility") != null ? menuNodeChildChild.Attributes.GetNamedItem("user_visibility").Value : null, true));
							}
						}
					}
					else
					{
						// A childless top-level node is a plain curve with no group.
						string sVal = CheckString(menuNodeChild.Attributes.GetNamedItem("text_nr").Value);
						sVal = checkTextNr(sVal);
						trendData.MenuEntry.alIsParent.Add(false);
						trendData.MenuEntry.alParentPosition.Add(-1);
						trendData.MenuEntry.alText.Add(CheckString(menuNodeChild.Attributes.GetNamedItem("text").Value));
						trendData.MenuEntry.alMstNr.Add(CheckString(menuNodeChild.Attributes.GetNamedItem("mst_nr").Value));
						trendData.MenuEntry.alTypeNr.Add(CheckString(menuNodeChild.Attributes.GetNamedItem("typ_nr")?.Value));

						trendData.MenuEntry.alTextId.Add(sVal);
						trendData.MenuEntry.alValueId.Add(CheckString(menuNodeChild.Attributes.GetNamedItem("id").Value));
						trendData.MenuEntry.alStatusId.Add(CheckString(menuNodeChild.Attributes.GetNamedItem("status_id").Value));
						trendData.MenuEntry.alIndexOfCol.Add(menuEntryCount++);

						if (fVersion >= 97)
						{
							trendData.MenuEntry.alUserVisibility.Add(CheckBool(menuNodeChild.Attributes.GetNamedItem("user_visibility") != null ? menuNodeChild.Attributes.GetNamedItem("user_visibility").Value : null, true));
						}

					}
				}
				// Row count example: with 2 curves and version 95 or later, each row takes 2*2+1+3
				// = 8 index units, so a lastindex of 40 means 5 rows. Before version 95 a row
				// takes 5 units.
				int iCurvCount = menuEntryCount;
				int iColCount = iIndex / (iCurvCount * 2 + 1);
				if (fVersion >= 95)
				{
					iColCount = iIndex / (iCurvCount * 2 + 1 + 3);
				}

				trendData.alValueName = new ArrayList(iCurvCount);
				trendData.alValueNameNr = new ArrayList(iCurvCount);
				trendData.alParentName = new ArrayList(iCurvCount);
				trendData.alParentNameNr = new ArrayList(iCurvCount);
				trendData.alValueUnits = new ArrayList(iCurvCount);
				trendData.alMinValue = new ArrayList(iCurvCount);
				trendData.alMaxValue = new ArrayList(iCurvCount);

				// Only non-status column descriptions are collected; WriteHeader writes status
				// columns as copies of the value columns.
				XmlNode colNode2 = menuNode.NextSibling;
				XmlNode colNodeChild = colNode2.FirstChild;
				for (; colNodeChild != null; colNodeChild = colNodeChild.NextSibling)
				{
					// ToLower makes the status test case-insensitive; a missing col_type throws.
					if (CheckString(colNodeChild.Attributes.GetNamedItem("col_type").Value).ToLower() != "status")
					{
						trendData.ColEntry.alId.Add(CheckString(colNodeChild.Attributes.GetNamedItem("id").Value));
						trendData.ColEntry.alColType.Add(CheckString(colNodeChild.Attributes.GetNamedItem("col_type").Value));
						trendData.ColEntry.alFbNr.Add(CheckString(colNodeChild.Attributes.GetNamedItem("fb_nr").Value));
						trendData.ColEntry.alMmessGr.Add(CheckString(colNodeChild.Attributes.GetNamedItem("mess_gr").Value));
						trendData.ColEntry.alVisibleUnit.Add(CheckString(colNodeChild.Attributes.GetNamedItem("visible_unit").Value));
						trendData.ColEntry.alStorageUnit.Add(CheckString(colNodeChild.Attributes.GetNamedItem("storage_unit").Value));
						if (colNodeChild.Attributes.GetNamedItem("unit_str") != null)
							trendData.ColEntry.alUnitString.Add(CheckString(colNodeChild.Attributes.GetNamedItem("unit_str").Value));
						else
							trendData.ColEntry.alUnitString.Add("");
						trendData.ColEntry.alFormatDzp.Add(CheckString(colNodeChild.Attributes.GetNamedItem("format_dzp").Value));
						trendData.ColEntry.alScaleMin.Add(CheckString(colNodeChild.Attributes.GetNamedItem("scale_min").Value));
						trendData.ColEntry.alScaleMax.Add(CheckString(colNodeChild.Attributes.GetNamedItem("scale_max").Value));
						trendData.ColEntry.alBlockNr.Add(CheckString(colNodeChild.Attributes.GetNamedItem("block_nr").Value));
						trendData.ColEntry.alTypeId.Add(CheckString(colNodeChild.Attributes.GetNamedItem("typeid").Value));
						trendData.ColEntry.alTypeIdNr.Add(CheckString(colNodeChild.Attributes.GetNamedItem("typeid_nr").Value));
					}
				}
				// Joins menu entries to columns by id. Each matched entry contributes one curve
				// with its parent's text id, units, scale limits and format.
				for (int iCol = 0; iCol < trendData.MenuEntry.alValueId.Count; iCol++)
				{
					int iColInfo = trendData.ColEntry.alId.IndexOf(trendData.MenuEntry.alValueId[iCol].ToString());
					if (iColInfo >= 0)
					{
						int iParentIndex = (int)trendData.MenuEntry.alParentPosition[iCol];
						// Top-level entries have no parent, so empty parent names keep the parent
						// lists aligned with the curves.
						if (iParentIndex != -1)
						{
							trendData.alParentName.Add(trendData.MenuEntry.alTextId[iParentIndex].ToString());
							trendData.alParentNameNr.Add(trendData.MenuEntry.alTypeNr[iParentIndex].ToString());
						}
						else
						{
							trendData.alParentName.Add("");
							trendData.alParentNameNr.Add("");
						}
						trendData.alValueName.Add(trendData.MenuEntry.alTextId[iCol].ToString());
						trendData.alValueNameNr.Add(trendData.MenuEntry.alTypeNr[iCol].ToString());
						if (fVersion >= 97)
						{
							trendData.alUserVisibility.Add((bool)trendData.MenuEntry.alUserVisibility[iCol]);
						}
						trendData.alValueUnits.Add(trendData.ColEntry.alStorageUnit[iColInfo].ToString());
						trendData.alValueUnitStrings.Add(trendData.ColEntry.alUnitString[iColInfo].ToString());
						trendData.alMinValue.Add(DtmLibrary.DtmMethodsBase.DoubleParse(trendData.ColEntry.alScaleMin[iColInfo].ToString()));
						trendData.alMaxValue.Add(DtmLibrary.DtmMethodsBase.DoubleParse(trendData.ColEntry.alScaleMax[iColInfo].ToString()));
						trendData.alFormat.Add(DtmLibrary.DtmMethodsBase.IntParse(trendData.ColEntry.alFormatDzp[iColInfo].ToString()));
					}
					else
					{
						// Groups without a matching column are skipped. Leaves without one get
						// placeholders: range 0 to 100 and format 2.
						if ((bool)trendData.MenuEntry.alIsParent[iCol]) continue;
						trendData.alValueName.Add("");
						trendData.alValueNameNr.Add("");
						trendData.alParentName.Add("");
						trendData.alParentNameNr.Add("");
						trendData.alValueUnits.Add("");
						trendData.alMinValue.Add(0.0);
						trendData.alMaxValue.Add(100.0);
						trendData.alFormat.Add(2);
					}
				}
				// Closes the text stream and its FileStream before the file is reopened for binary
				// access.
				textReader.Close();

				int iAkt = 0;
				byte[] cArr = new byte[8];
				// Record size in bytes: one time double, plus a value double and a status double
				// per curve, plus three Int32 fields from version 95. For example, 2 curves give
				// 5*8+12 = 52 bytes.
				int multipl = (1 + iCurvCount * 2) * 8;
				if (fVersion >= 95)
				{
					multipl += 12;
				}
				dtmFile = fileInfo.OpenRead();
				BinaryReader binReader = new BinaryReader(dtmFile);
				byte chk = binReader.ReadByte();
				// 239 (0xEF) is the first byte of the UTF-8 byte order mark EF BB BF, so every
				// offset in such a file is shifted by 3.
				if (chk == 239) iAkt = 3;
				// Reads the last expected header byte and the first expected data byte. A space
				// followed by a non-space means the data starts exactly at the header end.
				dtmFile.Seek(iHeaderLength + iAkt - 1, SeekOrigin.Begin);
				binReader = new BinaryReader(dtmFile); // test des ersten Datensatzes
				byte[] bCheck = binReader.ReadBytes(2);
				if (bCheck.Length == 2 && (bCheck[0] == 0x20 && bCheck[1] != 0x20))
				{
				}
				else
				{
					// Otherwise the start is searched. If the expected last header byte is not
					// padding, seeking -9 undoes the 2 bytes just read and lands 8 bytes before
					// the expected data start.
					if (bCheck[0] != 0x20)
					{
						dtmFile.Seek(-9, SeekOrigin.Current);
						iAkt -= 8;
					}
					int index = 0;
					byte[] numArray2 = binReader.ReadBytes(multipl);
					// Counts spaces from the scan start, and iAkt moves past them. The
					// BinaryReader shares dtmFile, so these reads advance the same position that
					// the Seek below resets.
					while (index < multipl && numArray2[index] == 32)
					{
						++index;
					}
					iAkt += (index + 1);
					// A whole record length of spaces means there are no data rows. A message is
					// shown when a context exists, and the read ends with false.
					if (index == multipl)
					{
						if (context != null) context.SpecificFunctionContext.FdtMessageBox(dictionary.Text("dev_sId_15", fileInfo.Name), dictionary.Text("8028"),
							System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
						return false;
					}

				}
				dtmFile.Seek(iHeaderLength + iAkt, SeekOrigin.Begin);
				double devTimeDiff;

				try
				{
					int iReadErr = 0;
					int iRow = 0;
					// Rows are read until the count derived from lastindex is reached or the
					// stream ends.
					while (iRow < iColCount)
					{
						try
						{
							if (binReader.BaseStream.Position == binReader.BaseStream.Length)
							{
								System.Diagnostics.Trace.WriteLine("Ende der Datei bei Zeile " + iRow.ToString() + " / " + iColCount.ToString(), "DtmTrendV1");
								break; // remaining old devices that didn't flush the file correctly are to be ignored 
							}

							double[] yVal = new double[iCurvCount];
							int[] yCheck = new int[iCurvCount];

							// Seconds since basetime, as AddData writes them.
							devTimeDiff = binReader.ReadDouble();

							// Reads 2*curves doubles. The position cnt+1 is looked up first as a
							// value id, then as a status id, and the double goes to that entry's
							// column index. With 2 curves, ids 1 and 2 are values and 3 and 4
							// their statuses, because WriteHeader makes each status id the value
							// id plus the column count.
							for (int cnt = 0; cnt < iCurvCount * 2; cnt++)
							{
								try
								{
									int yIndex = -1;
									int chkIndex = -1;
									int ind = trendData.MenuEntry.alValueId.IndexOf((cnt + 1).ToString());
									if (ind >= 0)
										yIndex = DtmLibrary.DtmMethodsBase.IntParse(trendData.MenuEntry.alIndexOfCol[ind].ToString());
									ind = trendData.MenuEntry.alStatusId.IndexOf((cnt + 1).ToString());
									if (ind >= 0)
										chkIndex = DtmLibrary.DtmMethodsBase.IntParse(trendData.MenuEntry.alIndexOfCol[ind].ToString());
									// The double is read even when no entry matches, which keeps
									// the stream aligned with the record layout; unmatched values
									// are dropped.
									double val = (double)binReader.ReadDouble(); // double statt float !!!!

									if (yIndex >= 0)
										yVal[yIndex] = val;
									else
										if (chkIndex >= 0)
										yCheck[chkIndex] = (int)val;
								}
								catch (Exception ex)
								{
									lastError = ex.Message;
								}
							}
							DateTime recordTimeStamp = dtBaseTime.AddSeconds(devTimeDiff);
							// Cut off the milliseconds. DTM never displays miliseconds in the legend row of
							// the line chart for a trend recording.
							if (recordTimeStamp.Millisecond != 0) recordTimeStamp = recordTimeStamp.AddMilliseconds(-recordTimeStamp.Millisecond);

							if (fVersion >= 95)
							{
								// From version 95 each record ends with three Int32 fields, which
								// are passed to AddData as strings.
								string counter = binReader.ReadInt32().ToString();
								string deviceStatus = binReader.ReadInt32().ToString();
								string detailedStatus = binReader.ReadInt32().ToString();
								// Only the first row is validated. If CheckCorrect rejects it, the
								// start is retried 8 bytes earlier each time, beginning one record
								// length minus 8 past the guessed start.
								if (iRow == 0)
								{
									if (iReadErr < multipl)
									{
										bool blCheck = CheckCorrect(devTimeDiff, yVal, yCheck, counter, deviceStatus, detailedStatus);
										if (blCheck == false)
										{
											// Setting iRow to -1 and incrementing it at once keeps
											// the loop on row 0 for the retry.
											iRow = -1;//iRow intialized with 0 again and after that incremeted to 1
											// With a 52-byte record the retries seek to +44, +36,
											// +28 and so on down to -4 from the guessed start.
											// Once iReadErr reaches 56, which is not below 52, the
											// first row is accepted as read.
											iReadErr += 8;
											// go back to this point - 8 Byte
											dtmFile.Seek(iHeaderLength + iAkt + multipl - iReadErr, SeekOrigin.Begin);
											iRow++;
											continue; // while-Schleife
										}
									}
								}
								trendData.AddData(recordTimeStamp, yVal, yCheck, counter, deviceStatus, detailedStatus);
							}
							else
							{
								if (iRow == 0)
								{
									if (iReadErr < multipl)
									{
										// Records without status fields are checked with zero
										// statuses.
										bool blCheck = CheckCorrect(devTimeDiff, yVal, yCheck, "0", "0", "0");
										if (blCheck == false)
										{
											iRow = -1;
											iReadErr += 8;
											// go back to this point - 8 Byte
											dtmFile.Seek(iHeaderLength + iAkt + multipl - iReadErr, SeekOrigin.Begin);
											iRow++;
											continue;
										}
									}
								}
								trendData.AddData(recordTimeStamp, yVal, yCheck);
							}
						}
						catch (Exception ex)
						{
							lastError = ex.Message;
							// A read exception on row 0 triggers the same backward retry. On later
							// rows the failed row is counted but not stored.
							if (iRow == 0)
							{
								if (iReadErr < multipl)
								{
									iRow = -1;
									iReadErr += 8;
									// go back to this point - 8 Byte
									dtmFile.Seek(iHeaderLength + iAkt + multipl - iReadErr, SeekOrigin.Begin);
									iRow++;
									continue;
								}
							}
						}
						iRow++;
					}
				}
				catch (Exception ex)
				{
					lastError = ex.Message;
				}
				// setMinMaxValue runs once the rows are collected, even when the row loop ended by
				// an exception.
				dtmFile.Close();
				trendData.setMinMaxValue();
			}
			catch
			{
				// Any error not handled above, including the header length check, ends here with a
				// message in lastError; the method still returns true.
				if (dictionary != null)
					lastError = dictionary.Text("111", fileInfo.Name);
				else
					lastError = "Error when opening file " + fileInfo.Name;
			}
			return true;
		}

		/// <summary>
		/// Test der eingelesenen Werte
		/// </summary>
		/// <param name="dTimeDiff">Zeit - Über OADateTime</param>
		/// <param name="da">Wert</param>
		/// <param name="ia">Status</param>
		/// <param name="sDeviceStatus">Gerätestatus</param>
		/// <param name="sNamurStatus">NAMUR - Gerätestatus</param>
		/// <param name="sDetailedStatus">DetailierterStatus</param>
		/// <returns></returns>
		bool CheckCorrect(double dTimeDiff, double[] da, int[] ia, string sDeviceStatus, string sNamurStatus, string sDetailedStatus)
		{
			// Rejects a row if the time offset or any value exceeds e^64 (about 6.2e27) in
			// magnitude. It also rejects one whose status strings parse outside 0 to 65535, or
			// whose status elements lie outside 0 to 65536.
			bool blComplete = false;
			if (Math.Abs(dTimeDiff) > Math.Exp(64))
			{
				blComplete |= true;
			}
			if (DtmLibrary.DtmMethodsBase.IntParse(sDeviceStatus) < 0)
			{
				blComplete |= true;
			}
			if (DtmLibrary.DtmMethodsBase.IntParse(sNamurStatus) < 0)
			{
				blComplete |= true;
			}
			if (DtmLibrary.DtmMethodsBase.IntParse(sDetailedStatus) < 0)
			{
				blComplete |= true;
			}
			if (DtmLibrary.DtmMethodsBase.IntParse(sDeviceStatus) > 65535)
			{
				blComplete |= true;
			}
			if (DtmLibrary.DtmMethodsBase.IntParse(sNamurStatus) > 65535)
			{
				blComplete |= true;
			}
			if (DtmLibrary.DtmMethodsBase.IntParse(sDetailedStatus) > 65535)
			{
				blComplete |= true;
			}
			foreach (int iVal in ia)
			{
				if (iVal > 65536)
				{
					blComplete |= true;
				}
				if (iVal < 0)
				{
					blComplete |= true;
				}
			}
			foreach (double dVal in da)
			{
				if (Math.Abs(dVal) > Math.Exp(64))
				{
					blComplete |= true;
				}
			}
			// True only when no rule fired.
			return !blComplete;
		}


		/// <summary>
		/// Rückgabe der Werte
		/// </summary>
		/// <returns></returns>
		public override bool GetValue(out TrendData dtmTrendData)
		{
			// Hands out the shared instance; false only when neither NewFile nor a read has
			// created it.
			dtmTrendData = trendData;
			return trendData != null;
		}

		/// <summary>
		/// Create the new trend file and save the file header
		/// </summary>
		/// <returns></returns>
		public bool CreateFileHeader()
		{
			try
			{
				// Uses filepath and filename with an explicit backslash. FileMode.Create truncates
				// an existing file, so earlier rows are lost.
				fileInfo = new FileInfo(Path.Combine(filepath + "\\", filename + TrendFileBase.DtmTrendExt));
				FileStream fs = fileInfo.Open(FileMode.Create, FileAccess.ReadWrite);
				// The size chosen by this first write is kept, so every later header rewrite
				// reuses the same region and the data never moves.
				m_iHeaderLength = WriteHeader(fs);
				fs.Close();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine("iRefreshFileHeader: " + ex.Message);
			}

			// Exceptions only go to debug output; the result is true either way.
			return true;
		}
		/// <summary>
		/// Save the file header after a change of the menu selection, without the need to add data rows at the same time
		/// </summary>
		/// <returns></returns>
		public bool RefreshFileHeader()
		{
			try
			{
				fileInfo = new FileInfo(Path.Combine(filepath + "\\", filename + TrendFileBase.DtmTrendExt));
				// Overwrites only the start of the file. The reserved size keeps the rows after
				// the header intact as long as the new header fits.
				FileStream fs = fileInfo.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite);
				WriteHeader(fs, m_iHeaderLength);
				fs.Close();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine("iRefreshFileHeader: " + ex.Message);
			}
			return true;
		}

		/// <summary>
		/// Add data to the trend file
		/// </summary>
		/// <returns></returns>
		public bool AddNewData()
		{
			if (fileInfo != null)
			{
				// Needs a header written first: AddData appends after the current end and then
				// rewrites the header using m_iHeaderLength.
				FileStream fs = fileInfo.Open(FileMode.OpenOrCreate, FileAccess.Write);
				AddData(fs);
				// fileLength reflects the size after this append.
				fileLength = fs.Length;
				fs.Close();
			}
			return true;
		}

		/// <summary>
		/// Write the header information which is an abbreviation of the menue selection
		/// </summary>
		/// <param name="fs"></param>
		/// <returns></returns>
		protected int WriteHeader(FileStream fs)
		{
			// Passing -1 makes the worker size the header itself.
			return WriteHeader(fs, -1);
		}
		// Write the new header to the file so it keeps the same length as the one that is already contained in the file
		protected int WriteHeader(FileStream fs, int iHeaderLength)
		{
			// Writing always starts at offset 0. With ASCII one character is one byte, which the
			// padding arithmetic below relies on.
			fs.Seek(0, SeekOrigin.Begin);
			StreamWriter sWriter = new StreamWriter(fs, Encoding.ASCII); // encoding ASCII instead of Unicode since the EDDL strings used should all be ASCII 7 bit, so better to avoid any kind of misconversion from the start
			DtmUtil du = new DtmUtil();
			string colCollection = "<VVOTREND"; //<VVOTREND sensortag="?????????????????????????" snr="-1" geraetename="VEGAbar 57" device_type_id="28" dtm_version="V2.0.0">
			// Only the tag and the unit strings pass through FormatTextForXML; the other attribute
			// values are written unchanged.
			colCollection += " sensortag=\"" + du.FormatTextForXML(trendData.trendSensorInfo.Tag) + "\"";
			colCollection += " snr=\"" + trendData.trendSensorInfo.SerialNumber + "\"";
			colCollection += " geraetename=\"" + trendData.trendSensorInfo.DeviceName + "\"";
			colCollection += " device_type_id=\"" + trendData.trendSensorInfo.DeviceTypeNo + "\"";
			colCollection += " dtm_version=\"" + trendData.deviceTrendInfo.DtmVersion + "\"";
			colCollection += " lastindex=\"" + trendData.deviceTrendInfo.TrendAktAnzahl.ToString() + "\"";
			colCollection += " basetime=\"" + trendData.deviceTrendInfo.TrendStartTime.ToString() + "\"";
			colCollection += " unitTableSelection=\"" + trendData.trendSensorInfo.UnitTableSelection + "\"";
			colCollection += " snrAscii=\"" + trendData.trendSensorInfo.SerialNumberAscii + "\"";
			colCollection += ">\r\n";
			colCollection += "\t";
			colCollection += "<menu>";
			// par_pos marks an open group element. Groups are written without a closing slash and
			// are closed when the next top-level entry or the end of the menu is reached.
			int par_pos = -1;
			int iMenusCount = trendData.MenuEntry.alParentPosition.Count;
			for (int i = 1; i <= iMenusCount; i++)
			{
				if ((int)trendData.MenuEntry.alParentPosition[i - 1] == -1)
				{
					if (par_pos > -1) // nur wenn nicht der aller erste menueentry mitverarbeitet wird!!!!!!!!
					{
						colCollection += "</menuentry>";
						par_pos = -1;
					}
				}
				int iCurvId = DtmLibrary.DtmMethodsBase.IntParse(trendData.MenuEntry.alValueId[i - 1].ToString());
				String iVlId = "";
				string iStId = "";
				// Entries without a positive id, such as groups, get empty id and status_id.
				// Otherwise status_id is the id plus the column count, so id 2 with 3 columns
				// gives 5.
				if (iCurvId > 0)
				{
					iVlId = iCurvId.ToString();
					iStId = (iCurvId + trendData.ColEntry.alId.Count).ToString();
				}
				colCollection += "<menuentry";
				colCollection += " id=\"" + iVlId + "\"";
				colCollection += " status_id=\"" + iStId + "\"";
				colCollection += " text=\"\"";
				if (trendData.MenuEntry.alTextId.Count > 0)
					colCollection += " text_nr=\"" + trendData.MenuEntry.alTextId[i - 1].ToString() + "\"";
				else
					colCollection += " text_nr=\"\"";
				if (trendData.MenuEntry.alMstNr.Count > 0)
					colCollection += " mst_nr=\"" + trendData.MenuEntry.alMstNr[i - 1].ToString() + "\"";
				else
					colCollection += " mst_nr=\"\"";
				if (trendData.MenuEntry.alTypeNr.Count > 0)
					colCollection += " typ_nr=\"" + trendData.MenuEntry.alTypeNr[i - 1].ToString() + "\"";

				// Visibility is written with bool.ToString as True or False, which CheckBool
				// parses back.
				if (trendData.MenuEntry.alUserVisibility.Count > 0)
					colCollection += " user_visibility=\"" + trendData.MenuEntry.alUserVisibility[i - 1].ToString() + "\"";

				// Without type numbers every entry is self-closed, so the written menu is flat.
				if (trendData.MenuEntry.alTypeNr.Count > 0)
				{
					// nicht jede Gerätegeneration liefert den TypArray
					if ((bool)trendData.MenuEntry.alIsParent[i - 1])
					{
						par_pos = i;
					}
					else
					{
						colCollection += "/";
					}
				}
				else
				{
					colCollection += "/";
				}
				colCollection += ">";
			}

			if (par_pos > -1)  // Wenns vorher noch keiner war
			{
				colCollection += "</menuentry>";
			}

			colCollection += "</menu>";
			// Writes one colentry per non-status column with ids 1..N, then a status copy of each
			// with ids N+1..2N, matching the status_id values in the menu.
			iMenusCount = trendData.ColEntry.alId.Count;
			colCollection += "<column>";

			for (int i = 1; i <= iMenusCount; i++)
			{
				colCollection += "<colentry";
				colCollection += " id=\"" + i.ToString() +
								"\"";
				colCollection += " col_type=\"" + trendData.ColEntry.alColType[i - 1].ToString() + "\"";
				if (trendData.ColEntry.alFbNr.Count > 0)
					colCollection += " fb_nr=\"" + trendData.ColEntry.alFbNr[i - 1].ToString() + "\"";
				else
					colCollection += " fb_nr=\"1\"";
				colCollection += " mess_gr=\"\"";
				// A unit that does not parse above 0 is written as "01".
				if (DtmLibrary.DtmMethodsBase.IntParse(trendData.ColEntry.alVisibleUnit[i - 1].ToString()) > 0)
					colCollection += " visible_unit=\"" + trendData.ColEntry.alVisibleUnit[i - 1].ToString() + "\"";
				else
					colCollection += " visible_unit=\"01\"";
				if (DtmLibrary.DtmMethodsBase.IntParse(trendData.ColEntry.alStorageUnit[i - 1].ToString()) > 0)
					colCollection += " storage_unit=\"" + trendData.ColEntry.alStorageUnit[i - 1].ToString() + "\"";
				else
					colCollection += " storage_unit=\"01\"";
				colCollection += " unit_str=\"" + du.FormatTextForXML(trendData.ColEntry.alUnitString[i - 1].ToString()) + "\"";
				// A column without a format entry is written with format 2.
				if (trendData.ColEntry.alFormatDzp.Count < i)
					colCollection += " format_dzp=\"" + "2" + "\"";
				else
					colCollection += " format_dzp=\"" + trendData.ColEntry.alFormatDzp[i - 1].ToString() + "\"";
				colCollection += " scale_min=\"" + trendData.ColEntry.alScaleMin[i - 1].ToString() + "\"";
				colCollection += " scale_max=\"" + trendData.ColEntry.alScaleMax[i - 1].ToString() + "\"";
				colCollection += " block_nr=\"\"";
				colCollection += " typeid=\"\"";
				colCollection += " typeid_nr=\"\"";
				colCollection += "/>";
			}
			for (int i = 1; i <= iMenusCount; i++)
			{
				colCollection += "<colentry";
				colCollection += " id=\"" + (i + iMenusCount).ToString() + "\"";
				colCollection += " col_type=\"status\"";
				if (trendData.ColEntry.alFbNr.Count > 0)
					colCollection += " fb_nr=\"" + trendData.ColEntry.alFbNr[i - 1].ToString() + "\"";
				else
					colCollection += " fb_nr=\"1\"";
				colCollection += " mess_gr=\"\"";
				colCollection += " visible_unit=\"" + trendData.ColEntry.alVisibleUnit[i - 1].ToString() + "\"";
				colCollection += " storage_unit=\"" + trendData.ColEntry.alStorageUnit[i - 1].ToString() + "\"";
				colCollection += " unit_str=\"" + du.FormatTextForXML(trendData.ColEntry.alUnitString[i - 1].ToString()) + "\"";
				if (trendData.ColEntry.alFormatDzp.Count < i)
					colCollection += " format_dzp=\"" + "2" + "\"";
				else
					colCollection += " format_dzp=\"" + trendData.ColEntry.alFormatDzp[i - 1].ToString() + "\"";
				colCollection += " scale_min=\"" + trendData.ColEntry.alScaleMin[i - 1].ToString() + "\"";
				colCollection += " scale_max=\"" + trendData.ColEntry.alScaleMax[i - 1].ToString() + "\"";
				colCollection += " block_nr=\"\"";
				colCollection += " typeid=\"\"";
				colCollection += " typeid_nr=\"\"";
				colCollection += "/>";
			}
			colCollection += "</column>";
			colCollection += "</VVOTREND>";

			// die xml daten werden mit einem Return abgeschlossen
			colCollection += "\r\n";

			//8 muss der Schritt sein in dem zum Header hinzugefügt wird
			int iColCollengthByte = colCollection.Length / 8 + 5;

			// A fresh size is four times the XML length in 8-byte units plus 5. For 1000
			// characters, 1000/8+5 = 130, giving 520 units or 4160 bytes, which leaves room for
			// the header to grow.
			if (iHeaderLength == -1)
				iHeaderLength = iColCollengthByte * 4; // es muss mehr abgelegt werden als die eigentliche Länge
			// Region size in bytes that the first line, the XML and the padding together must
			// fill.
			int iColCollength = iHeaderLength * 8;
			// bestimmung der Headerlänge

			string sTrendCore = String.Format("{0}.{1}", (iCurrentTrendFileVersion / 100).ToString(), (iCurrentTrendFileVersion % 100).ToString());
			// The first line is always 46 characters: the version padded to 22, then ";" and the
			// size padded to 44, then CRLF.
			string sHeader = sTrendCore.PadRight(22, ' ') + ";";
			sHeader += iHeaderLength.ToString();
			sHeader = sHeader.PadRight(44, ' ');
			sHeader += "\r\n"; //jede Zeile muss am Ende mit "\r\n" abgeschlossen werden

			sWriter.Write(sHeader);
			sWriter.Flush();

			sWriter.Write(colCollection);
			sWriter.Flush();

			string sDump = ""; // Datenpuffer
			// If the XML outgrew the reserved region, the width is negative and PadRight throws
			// ArgumentOutOfRangeException, after the first line and the XML are already written.
			sDump = sDump.PadRight(iColCollength - (sHeader.Length + colCollection.Length), ' '); // mit Leerzeichen aufffüllen

			// den gesamten Header mit Leerzeichen auffüllen
			sWriter.Write(sDump);
			sWriter.Flush();

			// Returned in 8-byte units, the same number written into the first line.
			return iHeaderLength;
		}

		/// <summary>
		/// Write the data to the new trend file
		/// </summary>
		/// <param name="fs"></param>
		protected void AddData(FileStream fs)
		{
			// Rows are appended at the end, so the header must already occupy its reserved region.
			fs.Seek(0, SeekOrigin.End);
			BinaryWriter bWriter = new BinaryWriter(fs);
			DateTime dt = DateTime.FromOADate(trendData.deviceTrendInfo.TrendStartTime);
			// Index units per row; ReadFile divides lastindex by the same figure.
			int itt = trendData.GetCurveCount() * 2 + 1 + 3;
			// TrendAktAnzahl / itt is the number of rows already written, so each call appends
			// only newer rows. With 2 curves itt is 8, and a lastindex of 24 starts at row 3.
			for (int i = trendData.deviceTrendInfo.TrendAktAnzahl / itt; i < trendData.GetLength(); i++)
			{
				DateTime dt1 = trendData.GetXVal(i);
				dt1 = dt1.ToUniversalTime();
				// A start time before 1970, such as the OA date 0 of an unset value, is replaced
				// by the first row's UTC time, which then becomes basetime.
				if (dt < new DateTime(1970, 1, 1))
				{
					dt = dt1;
					trendData.deviceTrendInfo.TrendStartTime = dt1.ToOADate();
				}
				// Offsets are seconds from basetime; ReadFile adds them back.
				double dt2 = (dt1 - dt).TotalSeconds;
				double[] dArr = trendData.GetYVal(i);
				int[] iArr = trendData.GetStatus(i);
				bWriter.Write(dt2);
				for (int j = 0; j < dArr.Length; j++)
				{
					bWriter.Write(dArr[j]);
				}
				for (int j = 0; j < iArr.Length; j++)
				{
					// Statuses are stored as doubles, matching the all-double part of the layout
					// that ReadFile reads before the three Int32 fields.
					bWriter.Write((double)iArr[j]);
				}
				bWriter.Write(DtmLibrary.DtmMethodsBase.IntParse(trendData.GetDeviceStatus(i)));
				bWriter.Write(DtmLibrary.DtmMethodsBase.IntParse(trendData.GetNamurStatus(i)));
				bWriter.Write(DtmLibrary.DtmMethodsBase.IntParse(trendData.GetDetailedStatus(i)));
				bWriter.Flush();
				// Each row raises lastindex by itt; the header rewrite below saves the new value.
				trendData.deviceTrendInfo.TrendAktAnzahl += itt;
			}

			// Rewriting the header stores the new lastindex and basetime in the same reserved
			// region.
			WriteHeader(fs, m_iHeaderLength);
		}
		protected string checkTextNr(string sNr)
		{
			// Replaces selected text numbers by others; any other value, including an empty one,
			// is returned unchanged.
			switch (sNr)
			{
				case "80": //Empty calibration
					sNr = "2003";
					break;
				case "3651": //Einheit Sollwertausgang
					sNr = "3804";
					break;
				case "4305": //mS/cm
					sNr = "3502";
					break;
				case "56": //Betriebsart
					sNr = "10144";
					break;
				case "39": // Füllvorgang
					sNr = "3741";
					break;
				case "125"://Min-Wert Schalt-AWE A2
					sNr = "130";
					break;
				case "184":
					sNr = "47";
					break;
				case "185":
					sNr = "46";
					break;
				case "186":
					sNr = "48";
					break;
			}
			return sNr;
		}

		/// <summary>
		/// Read an old trend file
		/// </summary>
		/// <returns></returns>
		protected bool ReadOldFile()
		{
			int irows = 0;
			trendData = new DtmTrendData();
			StreamReader textreader = fileInfo.OpenText();
			string line = textreader.ReadLine();
			while (line != null)
			{
				irows++;
				line = line.Trim();
				string[] fields;
				fields = line.Split(';');
				if (fields.Length != 0)
				{
					switch (irows)
					{
						case 1:
							//1.Zeile Identifikation
							trendData.trendSensorInfo.DeviceTypeNo = fields[1].Trim();
							trendData.trendSensorInfo.DeviceName = fields[2].Trim();
							trendData.trendSensorInfo.SerialNumber = fields[3].Trim();
							trendData.trendSensorInfo.Tag = fields[4].Trim();
							break;
						case 2:
							// Name der Darstellunsgarten
							trendData.alValueName = new ArrayList(fields.Length - 3);
							trendData.alValueNameNr = new ArrayList(fields.Length - 3);
							trendData.alParentName = new ArrayList(fields.Length - 3);
							trendData.alParentNameNr = new ArrayList(fields.Length - 3);
							trendData.alValueUnits = new ArrayList(fields.Length - 3);
							for (int i = 3; i < fields.Length; i++)
							{
								trendData.alValueName.Add(fields[i].Trim());
								trendData.alValueNameNr.Add("");
								trendData.alParentName.Add("");
								trendData.alParentNameNr.Add("");
								trendData.alValueUnits.Add("");
							}
							break;
						case 3:
							// Min-Werte
							trendData.alMinValue = new ArrayList(fields.Length - 3);
							for (int i = 3; i < fields.Length; i++)
							{
								trendData.alMinValue.Add(DtmLibrary.DtmMethodsBase.DoubleParse(fields[i].Trim()));
							}
							break;
						case 4:
							// Max-Werte
							trendData.alMaxValue = new ArrayList(fields.Length - 3);
							for (int i = 3; i < fields.Length; i++)
							{
								trendData.alMaxValue.Add(DtmLibrary.DtmMethodsBase.DoubleParse(fields[i].Trim()));
							}
							break;
						default:
							// restliche Daten zu den Werten
							if (DtmLibrary.DtmMethodsBase.IntParse(fields[0].Trim()) > 0)
							{
								double[] yval = new double[fields.Length - 3];
								int[] yCheck = new int[fields.Length - 3];
								DateTime dt = DateTime.FromOADate(DtmLibrary.DtmMethodsBase.DoubleParse(fields[2].Trim()));
								for (int i = 3; i < fields.Length; i++)
								{
									yval[i - 3] = DtmLibrary.DtmMethodsBase.DoubleParse(fields[i].Trim());
									yCheck[i - 3] = 0;
								}
								trendData.AddData(dt, yval, yCheck);
							}
							break;

					}
				}
				line = textreader.ReadLine();
			}
			return true;
		}

		public string CheckString(string stringVal)
		{
			// Null becomes empty, so values of absent optional attributes can be stored without
			// further checks.
			if (stringVal == null) return "";
			else
			{
				return stringVal;
			}
		}
		public bool CheckBool(string boolVal, bool bDefaultVal)
		{
			// Null, or text that bool.Parse rejects, yields the default; ReadFile passes true as
			// that default.
			if (boolVal == null) return bDefaultVal;
			else
			{
				try
				{
					return (bool.Parse(boolVal));
				}
				catch
				{
					return bDefaultVal;
				}
			}
		}
	}
}
