using System.IO;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace EddDtmSuite.Tests
{
	public class DtmDataTests
	{
		/// <summary>The shipped dtm/ data (copied beside the test assembly) read the way DtmBo reads it at start.</summary>
		[Fact]
		public void ShippedLanguageAndVersionLoadAsTheDtmReadsThem()
		{
			string dtmPath = Path.GetDirectoryName(typeof(DtmDataTests).Assembly.Location);

			TextProvider dictionary = new TextProvider(dtmPath + "\\language");
			Assert.True(dictionary.LoadTextStorage(1033), dictionary.LastError);
			Assert.Equal("EN", dictionary.CurrentLanguage.ShortName);
			Assert.Equal("Serial number", dictionary.Text("1099"));

			DtmVersionInfo version = DtmVersionInfo.Deserialize(Path.Combine(dtmPath, "xml\\DtmVersionInfo.xml"));
			Assert.Equal("1.0.0", version.DtmVersion);
		}
	}
}
