/*
 * Serves localised strings by key from a TextProvider loaded from the "language" folder under the
 * install path of the first registered DTM wrapper. Text and CurrentLanguage load it with language
 * id 1031 on first use, and LoadTextDictionary replaces it when the language changes.
 */
using System;
using System.Windows.Forms;
using VendorSpecifics;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.DtmLib
{
	public static class DtmTexte
	{
		static TextProvider dictionary = null;
		static TextProvider texte = null;

		public static Language CurrentLanguage
		{
			get
			{
				if (texte == null)
				{
					LoadTextDictionary(1031);
				}

				return dictionary != null ? dictionary.CurrentLanguage : default(Language);
			}
		}

		public static string Text(string i)
		{
			if (texte == null)
			{
				LoadTextDictionary(1031);
			}

			// Returns "?" when loading failed; texte then stays null, so every later call tries to
			// load again.
			if (texte != null)
			{
				return texte.Text(i);
			}
			else
			{
				return "?";
			}
		}
		
		public static void LoadTextDictionary(int iLanId)
		{
			Installation myinst = new VendorSpecifics.Installation(Register.DtmWrapper[0].Name);
			string Path = myinst.InstallPath;

			// dictionary is assigned before ChangeLanguage runs, so if that call throws,
			// dictionary holds the new provider while texte keeps the old one.
			try
			{
                TextProvider.LanguageID eLang = TextProvider.LanguageID.EN;
				eLang = (TextProvider.LanguageID)iLanId;
                dictionary = new TextProvider(Path + "\\" + "language");
				dictionary.ChangeLanguage((int)eLang);
				texte = dictionary;
			}
			catch (Exception ex)
			{
				string strMessage = ex.Message;
			}
		}
	}
}
