/*
 * Writes a temporary language folder and checks how the text provider picks a language and looks
 * up texts. The folder holds two language descriptions with their locale ids and compatible ids,
 * plus one text file per language. The tests select languages by id, fill placeholders, switch
 * languages and check the results for unknown ids and missing files.
 */
using System.IO;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace EddDtmSuite.Tests
{
	public class TextProviderTests
	{
		static string LanguageFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "lang" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			// English answers to 1033, and to 2057 and 3081 through CompatibleLocaleId.
			File.WriteAllText(Path.Combine(dir, "Language.EN.xml"), "<Language Name=\"English\" LocaleId=\"1033\" CompatibleLocaleId=\"2057,3081\" ShortName=\"EN\" />");
			File.WriteAllText(Path.Combine(dir, "Language.DE.xml"), "<Language Name=\"Deutsch\" LocaleId=\"1031\" CompatibleLocaleId=\"2055\" ShortName=\"DE\" />");
			File.WriteAllText(Path.Combine(dir, "textEN.xml"), "<TextCollection>\n  <Text Id=\"sId_1\">Level</Text>\n  <Text Id=\"sId_2\">{0} of {1} to {2}</Text>\n</TextCollection>");
			File.WriteAllText(Path.Combine(dir, "textDE.xml"), "<TextCollection>\n  <Text Id=\"sId_1\">Füllstand</Text>\n</TextCollection>");
			return dir;
		}

		[Fact]
		public void LoadsSwitchesAndFillsTexts()
		{
			TextProvider provider = new TextProvider(LanguageFolder());
			Assert.Equal(2, provider.GetLanguageList().Count);

			// 2057 is only listed as compatible, yet it selects English. The placeholders {0} to
			// {2} take "1", "5" and "m" in order, and an unknown id comes back wrapped in question
			// marks.
			Assert.True(provider.LoadTextStorage(2057));
			Assert.Equal("EN", provider.CurrentLanguage.ShortName);
			Assert.Equal("Level", provider.Text("sId_1"));
			Assert.Equal("1 of 5 to m", provider.Text("sId_2", "1", "5", "m"));
			Assert.Equal("?sId_9?", provider.Text("sId_9"));

			Assert.True(provider.ChangeLanguage(1031));
			Assert.Equal("Füllstand", provider.Text("sId_1"));
			// 2055 is listed as compatible with German, so its base id is 1031.
			Assert.Equal(1031, provider.BaseLanguageId(2055));
		}

		[Fact]
		public void UnknownLanguageKeepsTheLoadedTexts()
		{
			TextProvider provider = new TextProvider(LanguageFolder());
			Assert.Equal("no Text(not loaded)", provider.Text("sId_1"));
			Assert.True(provider.LoadTextStorage(1033));
			// Neither 1040 nor textFR.xml exists in the folder, so both loads return false. The
			// texts loaded for 1033 stay in use.
			Assert.False(provider.LoadTextStorage(1040));
			Assert.False(provider.LoadTextStorage("textFR.xml"));
			Assert.Contains("textFR.xml", provider.LastError);
			Assert.Equal("Level", provider.Text("sId_1"));
		}
	}
}
