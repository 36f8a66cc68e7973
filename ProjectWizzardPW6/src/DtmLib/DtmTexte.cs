/*
 * Serves localized UI strings by id from one shared TextProvider, which is built from a "language"
 * folder in the parent of the executing assembly's directory. Text loads the dictionary on first
 * use with language id 1031. LoadTextDictionary can also be called directly to switch language; on
 * success both static fields point at the same provider.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using PWUtil5;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.DtmLib
{
    public static class DtmTexte
    {
        private static TextProvider dictionary;
        private static TextProvider texte;

        /// <summary>
        /// Reads the provider directly, so this throws a NullReferenceException until a
        /// LoadTextDictionary call has assigned dictionary.
        /// </summary>
        public static Language CurrentLanguage => dictionary.CurrentLanguage;

        /// <summary>
        /// Get the text for the id
        /// </summary>
        /// <param name="i">Id of text</param>
        /// <returns>Text</returns>
        public static string Text(string i)
        {
            // If loading fails, texte stays null: every call returns "?" and tries the load again.
            if (texte == null) LoadTextDictionary(1031);
            if (texte != null) return texte.Text(i);
            return "?";
        }

        public static void LoadTextDictionary(int iLanId)
        {
            try
            {
                var executingPath = string.Empty;
                var info = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                // Uses the parent of the assembly folder, so an assembly in X\bin reads its texts
                // from X\language.
                if (info.Exists) executingPath = info?.Parent.FullName;

                var lanid = default(TextProvider.LanguageID);
                lanid = (TextProvider.LanguageID)iLanId;

                // Joined with a literal backslash; if executingPath stayed empty the path becomes
                // "\language", rooted at the current drive.
                dictionary = new TextProvider(executingPath + "\\language");
                dictionary.ChangeLanguage((int)lanid);
                texte = dictionary;
            }
            catch (Exception ex)
            {
                // Errors are swallowed. If ChangeLanguage throws, dictionary already holds the new
                // provider while texte keeps its previous value, possibly null.
                var m = ex.Message;
            }
        }
    }
}
