using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Text
{
	/// <summary>
	/// Holds the Language definitions found at construction; the order of the array decides which
	/// language wins when several accept the same locale number.
	/// </summary>
	public class LanguageList
	{
		private Language[] list;

		/// <summary>
		/// creates an instance of LanguageList with file based creation of dictionary
		/// </summary>
		/// <param name="languagePath">path for Language definitions e.g. Language.DE-de.xml</param>
		/// <returns>a new instance of LanguageList</returns>
		public LanguageList(string languagePath)
		{
			list = new Language[0];
			if (!Directory.Exists(languagePath))
				return;
			// The pattern "??" takes exactly two characters, so a name like Language.DE-de.xml is
			// not picked up.
			string[] languageFiles = Directory.GetFiles(languagePath, "Language.??.xml");
			Language[] l = new Language[languageFiles.Length];
			// count is the index of the last stored entry, so -1 means none was read and count + 1
			// is the number read.
			int count = -1;
			for (int i=0; i < languageFiles.Length; i++)
			{
				try
				{
					Language newLanguage = Language.ReadObjectFromXml(languageFiles[i]);
					// Files that fail to load are skipped, so the result can be shorter than the
					// file list.
					if (newLanguage == null)
						continue;
					count++;
					l[count] = newLanguage;
				}
				catch (Exception e)
				{
					System.Diagnostics.Debug.WriteLine("Error in LanguageFile " + languageFiles[i] + " " + e.Message,"DTM LanguageList");
				}
			}
			if (count == -1)
				return;
			// Copies into an exactly sized array so Count and indexing see no null gaps; with no
			// readable file list stays empty, never null.
			list = new Language[count + 1];
			for (int j=0; j < list.Length;j++)
			{
				list[j] = l[j];
			}
		}

		public static Language[] CreateLanguageFileList(string[] languageFiles, Func<string, Language> readLanguageFile)
		{
			// Returns null, not an empty array, for null or empty input; a LanguageList built from
			// that would fail on Count.
			if (languageFiles == null || languageFiles.Length == 0)
				return null;
			List<Language> l = new List<Language>();
			foreach (string s in languageFiles)
			{
				Language newLanguage = readLanguageFile(s);
				if (newLanguage != null)
					l.Add (newLanguage);
			}
			return l.ToArray();
		}

		/// <summary>
		/// Creates a LanguageList from a Language field instead of the file based creation
		/// </summary>
		/// <param name="languageFiles"></param>
		public LanguageList(Language[] languageFiles)
		{
			// The array is used as given, not copied; later changes to it show up in this list.
			list = languageFiles;
		}

		/// <summary>
		/// Count of list items
		/// </summary>
		public int Count
		{
			get { return list.Length; }
		}
		/// <summary>
		/// Get a Language item from list
		/// </summary>
		/// <param name="idx">zero based index of languages</param>
		/// <returns>one language item or null if not possible</returns>
		public Language GetLanguage(int idx)
		{
			// An index outside 0..Count-1 throws rather than returning null.
			return list[idx];
		}
		/// <summary>
		/// Searches for Language instance with the matching id (as lcid)
		/// </summary>
		/// <param name="localeId">Windows localeId number (e.g. 1031 = german)</param>
		/// <returns>a Language instance with the searched id or null if not found</returns>
		public Language GetLanguageForLocaleId(int localeId)
		{
			for (int i=0; i < list.Length; i++)
			{
				// The first language in list order that accepts the number is returned, so an id
				// listed as compatible by two languages goes to the earlier one.
				if (list[i].IsCompatibleLocaleId(localeId))
				{
					return list[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Searches for Language instance with the matching short name
		/// </summary>
		/// <param name="shortName">the searched short name of languages</param>
		/// <returns>a Language instance with the searched short namne or null if not found</returns>
		internal Language GetLanguage(string shortName)
		{
			for (int i = 0; i < list.Length; i++)
			{
				// Comparison ignores case, e.g. "de" finds "DE"; a null shortName or ShortName
				// throws.
				if (list[i].ShortName.ToLower() == shortName.ToLower())
				{
					return list[i];
				}
			}
			return null;
		}
	}
}
