/*
 * These tests cover the Comtest transaction model. They load and save transaction lists and
 * collections as XML through GenericSerialization and check the values that come back. They also
 * check the byte conversions of CopyOperations and of content arrays, and build a VVO3 transaction
 * from XML structure definitions. Every file goes into a fresh folder from TempFile, so no test
 * sees another test's files.
 */
using System.IO;
using System.Xml;
using Xunit;
using ZALVAREN.Comtest;

namespace EddDtmSuite.Tests
{
	public class ComtestDataTests
	{
		static string TempFile(string name)
		{
			// Each call makes a new random folder and never deletes it, so a name such as
			// missing.xml is sure not to exist yet.
			string dir = Path.Combine(Path.GetTempPath(), "comtest" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, name);
		}

		/// <summary>
		/// The content holds a 4-byte VFLT32, an 8-character string and a VU8 bit enum whose items
		/// have the values 1 and 4, so a value of 5 selects both items.
		/// </summary>
		static Vvo3Transaction Distance()
		{
			Vvo3Transaction tr = new Vvo3Transaction();
			tr.Name = "Distance";
			tr.Index = 1003;
			tr.Version = 1;
			tr.Content = new TransactionContent[]
			{
				new TransactionContent { ParameterName = "Value", DataType = Transaction.VVODataTypes.VFLT32 },
				new TransactionContentString(8) { ParameterName = "Tag", DataType = Transaction.VVODataTypes.VCHAR },
				new TransactionContentEnum { ParameterName = "Flags", DataType = Transaction.VVODataTypes.VU8, IsBitEnum = true,
					Items = new[] { new TransactionContentEnumItem(1, "A"), new TransactionContentEnumItem(4, "C") } }
			};
			return tr;
		}

		[Fact]
		public void TransactionsLoadAndSave()
		{
			string file = TempFile("Transactions.xml");
			File.WriteAllText(file,
				"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
				"<Transactions xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><Items>\n" +
				" <Vvo3Transaction Index=\"1003\" SubIndex=\"0\" Version=\"1\"><Content>\n" +
				"  <TransactionContent ParameterName=\"Value\" DataType=\"VFLT32\" />\n" +
				"  <TransactionContentArray ParameterName=\"Curve\" DataType=\"VU16\" NumberOfElements=\"0\" />\n" +
				"  <TransactionContentString ParameterName=\"Tag\" DataType=\"VCHAR\" Length=\"8\" />\n" +
				" </Content><Name>Distance</Name><Protocol>VVO3</Protocol></Vvo3Transaction>\n" +
				" <Vvo1Transaction bEscPara=\"true\" paraNo=\"12\" maxReturnLength=\"10\"><Name>Para 12</Name>\n" +
				"  <dataType><paraDataType baseDataType=\"VU16\" multiplier=\"2\" /></dataType>\n" +
				"  <ContentVVO1><idxUsed><unsignedByte>3</unsignedByte><unsignedByte>4</unsignedByte></idxUsed></ContentVVO1>\n" +
				" </Vvo1Transaction>\n" +
				"</Items></Transactions>");

			Transactions transactions = (Transactions)GenericSerialization.ReadObjectFromXml(file, typeof(Transactions));
			Vvo3Transaction vvo3 = (Vvo3Transaction)transactions.Item("Distance");
			Assert.True(((TransactionContentArray)vvo3.Content[1]).IsVariableSizeArray);
			// The expected length adds the float's 4 bytes, 32 two-byte elements for the
			// variable-size VU16 array declared with NumberOfElements 0, and the string's 8 bytes,
			// giving 76.
			Assert.Equal(4 + 32 * 2 + 8, vvo3.DataLength);
			Vvo1Transaction vvo1 = (Vvo1Transaction)transactions.Item("Para 12");
			Assert.Equal(new byte[] { 3, 4 }, vvo1.ContentVVO1.idxUsed);
			Assert.Equal(2, vvo1.dataType[0].multiplier);

			Assert.True(GenericSerialization.SaveObjectAsXml(transactions, file));
			Transactions again = (Transactions)GenericSerialization.ReadObjectFromXml(file, typeof(Transactions));
			// After the save and the reload, the third content is still a TransactionContentString
			// and not the base type, so the subtypes survive a round trip.
			Assert.IsType<TransactionContentString>(((Vvo3Transaction)again.Item("Distance")).Content[2]);
			Assert.Equal((ushort)12, ((Vvo1Transaction)again.Item("Para 12")).paraNo);
			// A file that does not exist gives null here instead of an exception.
			Assert.Null(GenericSerialization.ReadObjectFromXml(TempFile("missing.xml"), typeof(Transactions)));
		}

		[Fact]
		public void Vvo1ParaCollectionSaveAndLoad()
		{
			Vvo1Transaction tr = new Vvo1Transaction();
			tr.Name = "Para 12";
			tr.paraNo = 12;
			tr.dataType = new[] { new paraDataType(Transaction.VVODataTypes.VS16, 1) };
			tr.ContentVVO1.idxUsed = new byte[] { 1, 2, 3 };
			tr.ContentVVO1.dataPart = new[] { "-5" };
			VVO1ParaCollection collection = new VVO1ParaCollection();
			// The collection gets a clone, so later changes to tr do not reach what is saved.
			collection.Items.Add(tr.Clone());
			string file = TempFile("para.xml");

			Assert.True(collection.Save(file));
			Vvo1Transaction loaded = VVO1ParaCollection.Load(file).Items[0];
			// nIdx is not set by the test; after loading it matches the three bytes of idxUsed.
			Assert.Equal(3, loaded.ContentVVO1.nIdx);
			Assert.Equal(new byte[] { 1, 2, 3 }, loaded.ContentVVO1.idxUsed);
			Assert.Equal("-5", loaded.ContentVVO1.dataPart[0]);
			Assert.Equal(Transaction.VVODataTypes.VS16, loaded.dataType[0].baseDataType);
		}

		[Fact]
		public void Vvo3StructureCollectionSaveAndLoad()
		{
			// The name given to the selection is what ToString returns after loading.
			StructureSelection selection = new StructureSelection("Distance #1", Distance()).Clone();
			selection.SelectedTransaction.Content[0].ParseContent("1.5");
			selection.SelectedTransaction.Content[1].ParseContent("TANK");
			// The value 5 sets bits 1 and 4, so it formats as "5 (A | C)".
			selection.SelectedTransaction.Content[2].ParseContent("5");
			VVO3StructureCollection collection = new VVO3StructureCollection();
			collection.Items.Add(selection);
			string file = TempFile("structures.xml");

			Assert.True(collection.Save(file));
			StructureSelection loaded = VVO3StructureCollection.Load(file).Items[0];
			Assert.Equal("Distance #1", loaded.ToString());
			Assert.Equal(1003, loaded.SelectedTransaction.Index);
			Assert.Equal(1.5f, loaded.SelectedTransaction.Content[0].Data);
			Assert.Equal("TANK", loaded.SelectedTransaction.Content[1].FormattedData);
			Assert.Equal("5 (A | C)", loaded.SelectedTransaction.Content[2].FormattedData);
		}

		[Fact]
		public void CopyOperationsConvertInDeviceAndBusOrder()
		{
			// The 1.0f value is written in bus order, highest byte first. VvoBytesToFloat reads
			// device order, lowest byte first, from index 1, so the bytes 00 00 80 3F again give
			// 1.0. A bus float with fewer than 4 bytes gives 0.
			Assert.Equal(new byte[] { 0x3F, 0x80, 0, 0 }, CopyOperations.FloatToBusBytes(1.0f));
			Assert.Equal(1.0f, CopyOperations.VvoBytesToFloat(new byte[] { 9, 0, 0, 0x80, 0x3F }, 1));
			Assert.Equal(new byte[] { 0xFE, 0xFF }, CopyOperations.VvoIntToVvoBytes(-2));
			Assert.Equal(0x01020304, CopyOperations.VvoBytesToVvoLong(new byte[] { 4, 3, 2, 1 }));
			Assert.Equal(0f, CopyOperations.BusBytesToFloat(new byte[] { 0x3F, 0x80, 0 }, 0));

			// a variable VS16 array reads whole elements in bus order, then writes them back
			TransactionContentArray curve = new TransactionContentArray(0) { DataType = Transaction.VVODataTypes.VS16 };
			int idx = 0;
			byte[] response = { 0xFF, 0xFE, 0x01, 0x02, 0x07 };
			// Each VS16 element takes two bytes in bus order: FF FE is -2 and 01 02 is 258. The
			// trailing 07 makes no whole element, so it is left unread and idx stops at 4.
			curve.Data = curve.ReadResponseData(response, ref idx);
			Assert.Equal("-2;258", curve.FormattedData);
			Assert.Equal(4, idx);
			Assert.Equal(new byte[] { 0xFF, 0xFE, 0x01, 0x02 }, curve.AddRequestData(new byte[0], curve.ParseContent(curve.FormattedData)));

			TransactionContent counter = new TransactionContent { DataType = Transaction.VVODataTypes.VU32 };
			idx = 0;
			Assert.Equal(uint.MaxValue, counter.ReadResponseData(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, ref idx));
			// 2147483649 is above int's range; as a VU32 it is 0x80000001 and is written highest
			// byte first.
			Assert.Equal(new byte[] { 0x80, 0, 0, 1 }, counter.AddRequestData(new byte[0], counter.ParseContent("2147483649")));
		}

		[Fact]
		public void UploadRequestKeepsTheBitEnum()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Defs><Enums><Enum Name=\"Flags\" DataType=\"VU8\"><Item Value=\"1\" String=\"A\" /><Item Value=\"4\" String=\"C\" /></Enum></Enums>" +
				"<Structure Name=\"Cmd3\"><Elements><Element Name=\"Value\" DataType=\"VFLT32\" /></Elements></Structure>" +
				"<Structure Name=\"Cmd3Req\"><Elements><ElementBitEnum Name=\"Select\" EnumType=\"Flags\" DataValue=\"5\" /></Elements></Structure></Defs>");

			// The constructor's "3" and 1000 give the index 1003. The request structure's bit-enum
			// element looks up its items in the Enums node passed as the last argument.
			Vvo3Transaction tr = new Vvo3Transaction("3", 1000, (XmlElement)doc.SelectSingleNode("//Structure[@Name='Cmd3']"),
				(XmlElement)doc.SelectSingleNode("//Structure[@Name='Cmd3Req']"), "0", doc.SelectSingleNode("//Enums"));

			Assert.Equal(1003, tr.Index);
			Assert.Equal("5 (A | C)", tr.ContentUploadRequest[0].FormattedData);
		}
	}
}
