/*
 * These tests check the runtime's data model against the dtm folder next to the test assemblies.
 * They cover saving instance data through an in-memory IStream, the context's XML round trip, and
 * loading device description files. They also evaluate properties through the device functions and
 * check unit tables, byte and hex conversions, and dtm.ini start options and view settings. Most
 * tests build their context with Context, so they use the same device type, 11061 of the family
 * Type.Puls with the function namespace plics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using FdtFrame;
using VeTestCsDtm;
using Xunit;
using ZALVAREN.EddDtmSuite;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
	public class CoreDataModelTests
	{
		/// <summary>The DTM's install folder: the parent of the assemblies' folder, where the tests put dtm/.</summary>
		static string DtmPath()
		{
			return Path.GetDirectoryName(Path.GetDirectoryName(typeof(CoreDataModelTests).Assembly.Location));
		}

		/// <summary>The context of the device type of dtm/ as DtmBo sets it at InitNew.</summary>
		static DtmContext Context()
		{
			DtmContext context = new DtmContext();
			context.DtmPath = DtmPath();
			context.DtmFamily = "Type.Puls";
			context.DeviceTypeId = "11061";
			context.FunctionNameSpace = "plics";
			// FunctionCall is the function object of the namespace; later tests cast it to
			// DtmMethodsBase to call functions by name.
			context.FunctionCall = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
			return context;
		}

		/// <summary>The host's stream, in memory (the frame hands the DTM an IStream to save to and load from).</summary>
		class MemoryStreamHost : UCOMIStream
		{
			/// <summary>
			/// Read, Write and Seek share this one stream position, so a caller has to rewind it
			/// between writing and reading.
			/// </summary>
			public readonly MemoryStream Data = new MemoryStream();
			public void Read(byte[] pv, int cb, IntPtr pcbRead) { Data.Read(pv, 0, cb); }
			public void Write(byte[] pv, int cb, IntPtr pcbWritten) { Data.Write(pv, 0, cb); }
			/// <summary>
			/// The IStream origins STREAM_SEEK_SET, CUR and END are 0, 1 and 2, the same values as
			/// SeekOrigin Begin, Current and End, so a plain cast maps them.
			/// </summary>
			public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) { Data.Seek(dlibMove, (SeekOrigin)dwOrigin); }
			public void SetSize(long libNewSize) { Data.SetLength(libNewSize); }
			public void CopyTo(UCOMIStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
			public void Commit(int grfCommitFlags) { }
			public void Revert() { }
			public void LockRegion(long libOffset, long cb, int dwLockType) { }
			public void UnlockRegion(long libOffset, long cb, int dwLockType) { }
			/// <summary>
			/// Only the size is filled in; every other STATSTG field stays at its default.
			/// </summary>
			public void Stat(out STATSTG pstatstg, int grfStatFlag) { pstatstg = new STATSTG(); pstatstg.cbSize = Data.Length; }
			public void Clone(out UCOMIStream ppstm) { throw new NotSupportedException(); }
		}

		[Fact]
		public void InstanceDataAndContextRoundTripThroughTheirXml()
		{
			InstanceVariables offline = new InstanceVariables(true);
			InstanceVariable tag = new InstanceVariable("DeviceTag", InstanceVariables.InstanceDataTypes.Ascii);
			tag.SetOfflineValue("Tank 1");
			offline.Variables.Add(tag);
			InstanceVariable damping = new InstanceVariable("Damping", InstanceVariables.InstanceDataTypes.Real);
			damping.SetOfflineValue(2.5);
			offline.Variables.Add(damping);
			InstanceVariables online = new InstanceVariables(true);

			// as DtmBo saves to and loads from the frame's stream
			MemoryStreamHost stream = new MemoryStreamHost();
			Assert.True(new PersistentDataDevice01(offline, online).WriteData(stream));
			// The stream is rewound because writing left its position at the end.
			stream.Data.Position = 0;
			// The reader starts with no data; ReadData fills both the offline and the online sets.
			PersistentDataDevice01 reader = new PersistentDataDevice01(null, null);
			Assert.True(reader.ReadData(stream));
			InstanceVariables loaded = reader.GetOfflineData();
			Assert.Equal("Tank 1", loaded.GetVariable("DeviceTag").ValueStr);
			Assert.Equal(2.5, loaded.GetVariable("Damping").ValueDbl);
			Assert.Equal(InstanceVariables.InstanceDataTypes.Real, loaded.GetVariable("Damping").DataType);
			// The online set was saved empty, yet it loads as an object rather than null.
			Assert.NotNull(reader.GetOnlineData());

			// as the DTM hands its context to its screens (GetContext)
			DtmContext context = Context();
			context.DtmSystemTag = "Frame_1";
			context.TypeData.UnitTableSelection = "PB";
			context.SpecificFunctionContext.StartOptions.TrendAutostart = true;
			DtmContext copy = DtmContext.DeSerialize(context.Serialize());
			Assert.Equal("11061", copy.DeviceTypeId);
			Assert.Equal("plics", copy.FunctionNameSpace);
			Assert.Equal("Frame_1", copy.DtmSystemTag);
			Assert.Equal(context.DtmPath, copy.DtmPath);
			Assert.Equal("PB", copy.TypeData.UnitTableSelection);
			Assert.True(copy.SpecificFunctionContext.StartOptions.TrendAutostart);
		}

		[Fact]
		public void DeviceDescriptionFilesLoadAsTheRuntimeLoadsThem()
		{
			DtmContext context = Context();
			// The path is built with backslashes from the family name, so it points to
			// xml\TypeInfo_Type.Puls.xml under the install folder.
			VvoDeviceTypeInfos types = (VvoDeviceTypeInfos)GenericSerialization.ReadObjectFromXml(context.DtmPath + "\\xml\\TypeInfo_" + context.DtmFamily + ".xml", Encoding.UTF8, typeof(VvoDeviceTypeInfos));
			VvoDeviceTypeInfo type = types.GetDeviceType("11061");
			Assert.Equal("plics", type.FunctionNamespace);
			Assert.Equal("11061", type.DeviceDescriptionPostfix);

			Parameters parameters = VariableHandling.LoadParameterData(context.DeviceTypeId, context);
			Assert.Equal(InstanceVariables.InstanceDataTypes.Real, parameters.Items.GetItemByName("Damping").DtmDataType);

			Transactions transactions = VariableHandling.LoadTransactionData(context.DeviceTypeId, context);
			// The content lengths come from the parameters, which is where DeviceTag's array
			// length of 20 is taken from.
			VariableHandling.UpdateTransactionContentLen(transactions, parameters);
			VvoTransaction maxAdjustment = (VvoTransaction)transactions.Items.GetItemByName("MaxAdjustment");
			Assert.Equal(1, maxAdjustment.Number);
			Assert.Equal(1, ((VvoIndexConst)maxAdjustment.IndexList[1]).IndexValue);
			Assert.Equal(20, transactions.Items.GetItemByName("DeviceTag").Content[0].ArrayLength);

			Pages pages = VariableHandling.LoadNavigationPages(context.DeviceTypeId, context);
			Assert.Equal("Damping", pages.getPageByName("RS6X_Setup").PageElements[4].ID);
			Treenodes tree = VariableHandling.LoadNavigationNodesTree(context.DeviceTypeId, context);
			Assert.Equal("RS6X_MeasuredValue", tree.FindNode("MeasuredValue").PageName);
		}

		[Fact]
		public void PropertyValuesComeFromTheDeviceFunctions()
		{
			DtmContext context = Context();
			TextProvider dictionary = new TextProvider(context.DtmPath + "\\language");
			dictionary.LoadTextStorage(1033);
			Parameters parameters = VariableHandling.LoadParameterData(context.DeviceTypeId, context);
			InstanceVariables devData = null;
			// devData is passed by ref because LoadDevData creates the set and fills it with the
			// parameters' defaults.
			VariableHandling.LoadDevData(parameters, true, context, ref devData, dictionary);

			// defaults, a reference to another value and a list from the functions of the type
			Assert.Equal("Sensor", devData.GetVariable("DeviceTag").ValueStr);
			// LinTabX loads as an array variable with 33 elements.
			Assert.Equal(33, ((InstanceVariableArray)devData.GetVariable("LinTabX")).Variables.Count);
			// UnitCode gives the HART code 45, which the unit tests further down read as m.
			Assert.Equal(45, parameters.Items.GetItemByName("AdjustMinPhysical").GetPropertyValue("UnitCode", context, devData, dictionary, "", 0, 0));
			SelectionList units = (SelectionList)parameters.Items.GetItemByName("AdjustmentUnit").GetPropertyValue("ListFunction", context, devData, dictionary, "", 0, null);
			Assert.Equal("m", units.Items[0].Label);
			Assert.Equal("ft", units.Items[1].Label);

			// visibility by the user's level
			Parameter boot = parameters.Items.GetItemByName("FirmwareVersionBoot");
			// FirmwareVersionBoot is hidden at the default user level and shown once the user is
			// ServiceEbene1.
			Assert.Equal(false, boot.GetPropertyValue("Visible", context, devData, dictionary, "", 0, true));
			context.DtmUser = DtmContext.DtmUsers.ServiceEbene1;
			Assert.Equal(true, boot.GetPropertyValue("Visible", context, devData, dictionary, "", 0, true));
			Pages pages = VariableHandling.LoadNavigationPages(context.DeviceTypeId, context);
			Assert.Equal(true, pages.getPageByName("RS6X_Setup").GetPropertyValue("Visible", context, devData, dictionary, "", 0, true));
		}

		/// <summary>A screen that, like the DTM's pages, evaluates a method property with the context it gets at Init.</summary>
		class UnitScreen : FdtControlBase
		{
			public SelectionList Units;
			/// <summary>
			/// The context and the dictionary used here are the ones the base class took at Init.
			/// The parameters are passed as the last argument, and devData is null.
			/// </summary>
			protected override bool addFdtAxInit()
			{
				Parameters parameters = VariableHandling.LoadParameterData(context.DeviceTypeId, context);
				Units = (SelectionList)parameters.Items.GetItemByName("AdjustmentUnit").PropertyList.GetItemByName("ListFunction").GetValue(context, null, dictionary, "", 0, parameters);
				return true;
			}
		}

		[Fact]
		public void ScreensEvaluatePropertiesWithTheContextTheDtmHandsThem()
		{
			// The frame writes its log into a StringWriter and works in the temp folder.
			DtmMainProxy dtm = Program.Start(new Frame(new StringWriter(), Path.GetTempPath()), new StringWriter());
			using (UnitScreen screen = new UnitScreen())
			{
				Assert.True(screen.Init("core_1", Program.FunctionCall, dtm));
				Assert.Equal("m", screen.Units.Items[0].Label);
				// The screen is released before the DTM that it was initialised with.
				screen.PrepareToRelease();
			}
			dtm.PrepareToRelease();
		}

		[Fact]
		public void UnitsConvertBetweenCodesAndTables()
		{
			UnitList hart = new UnitList(UnitList.Table.HART);
			Assert.Equal("m", hart.Unit(45));
			Assert.Equal(49, hart.UnitNo("mm"));
			// The HART codes are 45 for m and 49 for mm, so 1 m converts to 1000 mm.
			Assert.Equal(1000.0, hart.ConvertUnit(1.0, 45, 49), 6);

			UnitList pa = new UnitList("PB");
			Assert.Equal("m", pa.Unit(1010));
			Assert.Equal(45, pa.GetHartUnit(1010));
			Assert.Equal(1010, UnitList.GetUnitCodeFromHart(45, "PB"));
			// The PB table's own code for m is 1010, which maps to HART 45. Converting 1 m to code
			// 1018 gives 3.28084.
			Assert.Equal(3.28084, pa.ConvertUnit(1.0, 1010, 1018), 4);
		}

		[Fact]
		public void ByteArrayConvertsVvo2AndVvo3Values()
		{
			// VVO3: highest byte first
			List<byte> vvo3 = new List<byte>();
			ByteArray.FloatToBytesVVO3(1.5f, vvo3);
			ByteArray.Int32ToBytesVVO3(-2, vvo3);
			// 1.5f is 3FC00000 and -2 as an Int32 is FFFFFFFE, both highest byte first.
			Assert.Equal("3FC00000FFFFFFFE", ByteArray.BytesToHex(vvo3.ToArray()));
			Assert.Equal(1.5f, ByteArray.BytesToFloatVVO3(vvo3.ToArray(), 0));
			Assert.Equal(-2, ByteArray.BytesToLongVVO3(vvo3.ToArray(), 4, 4, true));
			// Read without the signed flag, the same four bytes give 4294967294 instead of -2.
			Assert.Equal(4294967294, ByteArray.BytesToLongVVO3(vvo3.ToArray(), 4, 4));

			// VVO2: lowest byte first
			byte[] vvo2 = ByteArray.LongToBytesVVO2("305419896");
			// 305419896 is 0x12345678, so its bytes, lowest first, are 78 56 34 12.
			Assert.Equal("78563412", ByteArray.BytesToHex(vvo2));
			Assert.Equal(305419896, ByteArray.BytesToLongVVO2(vvo2));
			Assert.Equal(1.5f, ByteArray.BytesToFloatVVO2(ByteArray.HexToBytes("0000C03F")));
		}

		[Fact]
		public void DtmIniAndViewSettingsAreReadAndWritten()
		{
			// the DTM reads <common application data>\<vendor>\dtm.ini; a rooted vendor folder puts it in a temp folder
			string dir = Path.Combine(Path.GetTempPath(), "ini" + Path.GetRandomFileName());
			string ini = Path.Combine(dir, "dtm.ini");
			new DtmStartOptions().Create(ini);
			IniFile file = new IniFile(ini);
			Assert.True(file.WriteIniValue("StartOptions", "TrendAutostart", "1"));
			Assert.True(file.WriteIniValue("StartOptions", "ServiceRecordPath", dir));
			Assert.Equal("1", new IniFile(ini).GetIniValue("StartOptions", "TrendAutostart"));

			DtmStartOptions options = new DtmStartOptions();
			// The second argument is the folder that holds dtm.ini. Keys not in the file take
			// defaults, such as AuditTrail on and MaxFileSizeEchos 500.
			options.Read(DtmPath(), dir);
			Assert.True(options.TrendAutostart);
			Assert.False(options.HighResolution);
			Assert.True(options.AuditTrail);
			Assert.Equal(500, options.MaxFileSizeEchos);
			Assert.Equal(dir, options.ServiceRecordPath);

			ViewSettings settings = ViewSettings.LoadFromFile(Path.Combine(DtmPath(), "xml", "ViewSettings.xml"));
			Assert.Equal(Color.FromArgb(255, 255, 255, 102), settings.MeasValueBoxColor);
			Assert.Equal(Color.White, settings.TreeColor);
			settings.TreeColor = Color.FromArgb(255, 1, 2, 3);
			settings.SaveSettings(Path.Combine(dir, "ViewSettings.xml"));
			Assert.Equal(Color.FromArgb(255, 1, 2, 3), ViewSettings.LoadFromFile(Path.Combine(dir, "ViewSettings.xml")).TreeColor);
		}

		[Fact]
		public void UnknownUnitsAndManufacturerCodes()
		{
			UnitList hart = new UnitList(UnitList.Table.HART);
			// An unknown code gives an empty name, an unknown name gives -1, and a conversion
			// involving an unknown code returns the value unchanged.
			Assert.Equal("", hart.Unit(999));
			Assert.Equal(-1, hart.UnitNo("furlong"));
			Assert.Equal(7.0, hart.ConvertUnit(7.0, 45, 999));
			// 100 in code 32 gives 212 in code 33: 100 × 9 / 5 + 32 = 212.
			Assert.Equal(212.0, hart.ConvertUnit(100.0, 32, 33), 6);

			// HART 240..249 are the PA/FF codes from 32768 on; a unit PA/FF lacks keeps its HART code
			Assert.Equal(248, new UnitList("PB").GetHartUnit(32776));
			// 32776 is 32768 + 8, and it pairs with HART 248, which is 240 + 8.
			Assert.Equal(32776, UnitList.GetUnitCodeFromHart(248, "PB"));
			Assert.Equal(37, UnitList.GetUnitCodeFromHart(37, "PB"));
			Assert.Equal(45, UnitList.GetUnitCodeFromHart(45, "HART"));

			// the P3 table takes the HART and the PA/FF code of a unit
			UnitList p3 = new UnitList(UnitList.Table.P3);
			Assert.Equal("m", p3.Unit(45));
			Assert.Equal("m", p3.Unit(1010));
		}

		[Fact]
		public void ByteArrayHexBitsAndShortData()
		{
			// An odd-length hex string is padded on the left, so "ABC" gives 0A BC.
			Assert.Equal(new byte[] { 0x0A, 0xBC }, ByteArray.HexToBytes("ABC"));
			Assert.Equal("C0A80001", ByteArray.IpStringToHex("192.168.0.1"));
			Assert.Equal("192.168.0.1", ByteArray.HexToIpString("C0A80001"));
			// The text stops at the first zero byte, so 41 42 00 43 gives "AB" and the 43 is
			// dropped.
			Assert.Equal("AB", ByteArray.ByteArrayToAscii(ByteArray.HexToBytes("41420043")));

			ByteArray bits = new ByteArray("01");
			Assert.True(bits.GetBit(0));
			// Asking for a bit beyond the data gives false and does not throw.
			Assert.False(bits.GetBit(20));
			bits.SetBit(9, true);
			bits.SetBit(0, false);
			// SetBit(9) grows the data to two bytes and sets bit 1 of the second, 0x02. Clearing
			// bit 0 then leaves the first byte 00, so the text is "0002".
			Assert.Equal("0002", bits.StringValue);

			Assert.Equal(-2, ByteArray.BytesToLongVVO2(new byte[] { 0xFE, 0xFF }, 0, 2, true));
			// A range that runs past the end of the array, or a float read with fewer than 4
			// bytes, gives 0.
			Assert.Equal(0, ByteArray.BytesToLongVVO3(new byte[] { 1, 2 }, 1, 2));
			Assert.Equal(0f, ByteArray.BytesToFloatVVO3(new byte[3], 0));

			// echo curves are kept as four hex digits a value
			Assert.Equal("0001FFFE", ShortArray.ShortToHex(new short[] { 1, -2 }));
			// The trailing "0" makes no whole group of four digits, so it is dropped.
			Assert.Equal(new short[] { 1, -2 }, ShortArray.HexToShort("0001FFFE0"));
		}

		[Fact]
		public void ConstantsFollowFirmwarePatchesAndFailedFunctionsGiveTheDefault()
		{
			ElementPropertyConst range = new ElementPropertyConst { Name = "RangeMax", ConstValue = "75" };
			range.patches.Add(new PatchValue { FromVersion = "200", ToVersion = "*", ConstValue = "120" });
			InstanceVariables devData = new InstanceVariables(true);
			// With no FirmwareVersion variable in devData, the base constant 75 applies.
			Assert.Equal("75", range.GetValue(null, devData, null, "", 0, null));
			InstanceVariable firmware = new InstanceVariable("FirmwareVersion", InstanceVariables.InstanceDataTypes.Int);
			devData.Variables.Add(firmware);
			firmware.ValueStr = "199";
			Assert.Equal("75", range.GetValue(null, devData, null, "", 0, null));
			firmware.ValueStr = "200";
			// The patch applies from version 200 on, including 200 itself; 199 still gives 75.
			Assert.Equal("120", range.GetValue(null, devData, null, "", 0, null));

			// a name the functions class lacks, or a function failing on missing data, gives the default
			DtmContext context = Context();
			DtmMethodArgument arg = new DtmMethodArgument(devData, context);
			Assert.Equal("none", ((DtmMethodsBase)context.FunctionCall).InvokeFunction("NoSuchFunction", arg, "none"));
			// VisiblePaSkalFormat exists, but it fails on the missing data, so it also returns the
			// default.
			Assert.Equal("none", ((DtmMethodsBase)context.FunctionCall).InvokeFunction("VisiblePaSkalFormat", arg, "none"));
			Assert.Null(new ElementPropertyMethod { Function = "IsOnline" }.GetValue(null, devData, null, "", 0, null));
		}

		[Fact]
		public void BrokenStoredDataIsRefused()
		{
			MemoryStreamHost stream = new MemoryStreamHost();
			// ReadData refuses this stream, yet ReadIdentifier still holds what it read, as the
			// first byte, 0x93, shows.
			stream.Data.Write(new byte[] { 0x93, 0xB2, 0, 0, 2, 0, 0, 0, 0, 0, 0, 0, 0 }, 0, 13);
			stream.Data.Position = 0;
			PersistentDataDevice01 reader = new PersistentDataDevice01(null, null);
			Assert.False(reader.ReadData(stream));
			Assert.Equal(0x93, reader.ReadIdentifier[0]);
			// Unfinished XML gives null instead of an exception.
			Assert.Null(InstanceVariables.DeSerialize("<InstanceVariables><Variables>"));

			string file = Path.Combine(Path.GetTempPath(), "view" + Path.GetRandomFileName() + ".xml");
			File.WriteAllText(file, "<ViewSettings><TreeColor>Purple</TreeColor></ViewSettings>");
			// An unreadable colour name falls back to the default White.
			Assert.Equal(Color.White, ViewSettings.LoadFromFile(file).TreeColor);
		}

		[Fact]
		public void StartOptionsTakeOnlyZeroAsOffAndKeepTheDataLengthInRange()
		{
			string dir = Path.Combine(Path.GetTempPath(), "ini" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			// The values are written with spaces around the equals sign. Only 0 turns an option
			// off, so "false" leaves TrendAutostart on. 40000 is cut to 32767, and "x" makes Debug
			// 0.
			File.WriteAllLines(Path.Combine(dir, "dtm.ini"), new[] { "[StartOptions]", "TrendAutostart = false", "Echodata = 0",
				"MaxCommunicationDataLen = 40000", "DebugMode = x", "ServiceRecordPath = " + dir });

			DtmStartOptions options = new DtmStartOptions();
			options.Read(DtmPath(), dir);
			Assert.True(options.TrendAutostart);
			Assert.False(options.Echodata);
			Assert.Equal(32767, options.MaxCommunicationDataLen);
			Assert.Equal(0, options.Debug);
			Assert.Equal(1, options.AutoEchoUpload);
			Assert.False(options.UseVvoChannelInfo);
		}
	}
}
