using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using TemporaryInterfaces;

namespace ZALVAREN.EddDtmSuite.Runtime.Text
{
	///<summary>
	///Class to provide TextCollection instance.
	///</summary>
	public class TextProvider : ITextProvider
	{
#pragma warning disable
		/// <summary>
		/// Windows locale numbers for the languages named; undefined is 0, the same value
		/// BaseLanguageId returns when no language matches.
		/// </summary>
		public enum LanguageID
		{
			undefined = 0,
			EN = 1033,
			DE = 1031,
			FR = 1036,
			IT = 1040,
			ES = 1034,
			NL = 1043,
			RU = 1049,
			PT = 2070,
			ZH = 2052,
			TR = 1055,
			JA = 1041,
			KO = 1042,
			CS = 1029,
			PL = 1045,
		}
#pragma warning restore

	
		#region Variables
		private TextCollection txt;
		private TextCollection fallback;
		private string lastError;
		private Language currentLanguage;
		private string textPath;
		/// <summary>
		/// Target of SyncTextCollection(); a file-based load sets it only when it succeeds.
		/// </summary>
		private string filename = "textEN.xml";
		private LanguageList languageList;
		#endregion Variables

		#region Constructors

		/// <summary>
		/// Deafult constructor
		/// </summary>
		public TextProvider()
		{
            
		}

		/// <summary>
		/// Constructor of an instance using a given file path
		/// </summary>
		/// <param name="path">path to text files</param>
		public TextProvider(string path)
		{
			textPath = path;
			currentLanguage = null;
			// Only this constructor sets textPath; with the others Path.Combine receives null and
			// file-based loading and saving fail.
			languageList = new LanguageList(path);
		}
		public TextProvider(LanguageList languageFiles)
		{
			currentLanguage = null;
			languageList = languageFiles;
		}
		#endregion Constructors

		#region Properties

		/// <summary>
		/// Language file, which was actually loaded
		/// </summary>
		public Language CurrentLanguage
		{
			get	{ return currentLanguage; }
		}

		///<summary>
		///Shows last error
		///</summary>
		public string LastError
		{
			get { return lastError; }
		}
		#endregion Properties

		#region Methods

		/// <summary>
		/// Returns the list of available Language specifications
		/// </summary>
		/// <returns></returns>
		public LanguageList GetLanguageList()
		{
			return languageList;
		}
		/// <summary>
		/// Load TextCollection instance from file
		/// </summary>
		/// <param name="localeId">Window lcid number</param>
		/// <returns>true if succeded</returns>
		public bool LoadTextStorage(int localeId)
		{
			Language l = languageList.GetLanguageForLocaleId(localeId);
			if (l == null)
				return false;

			// Text files are named text plus the ShortName, e.g. ShortName DE gives textDE.xml in
			// textPath.
			string name = "text" + l.ShortName + ".xml";
			String path = Path.Combine(textPath, name);
			XmlSerializer xSer = new XmlSerializer(typeof(TextCollection));
			try
			{
				TextReader txtReader = new StreamReader(path);
				// txt is replaced only after the whole file parses, so on failure the previous
				// texts and language stay active.
				txt = (TextCollection)xSer.Deserialize(txtReader);
				txtReader.Close();
                // Set only after a successful load, so CurrentLanguage never points to a language
                // whose texts failed to load.
                currentLanguage = l;
                filename = name;
				lastError = "";
				return true;

			}
			catch (Exception e)
			{
				lastError = "Error loading TextCollection:" + e.Message + "\nPath:" + path;
				return false;
			}
		}
		/// <summary>
		/// Loads a TextCollection instance from file
		/// </summary>
		/// <param name="fileName">filename of xml texts to load</param>
		/// <returns>true if succeeded</returns>
		public bool LoadTextStorage(string fileName)
		{
			// Unlike the other loads, CurrentLanguage is left unchanged, so it can name a language
			// other than the loaded texts.
			String path = Path.Combine(textPath, fileName);
			XmlSerializer xSer = new XmlSerializer(typeof(TextCollection));
			try
			{
				TextReader txtReader = new StreamReader(path);
				txt = (TextCollection)xSer.Deserialize(txtReader);
				txtReader.Close();
				filename = fileName;
				lastError = "";
				return true;

			}
			catch (Exception e)
			{
				lastError = "Error loading TextCollection:" + e.Message + "\nPath:" + path;
				return false;
			}
		}
		/// <summary>
		/// Loads the TextCollection from stream and uses shortName as language marker.
		/// </summary>
		/// <param name="stream">any stream containing the necessary xml text definitions</param>
		/// <param name="shortName">Language shortName as Culture</param>
		/// <returns>true, if XmlSerialize was successful</returns>
		public bool LoadTextStorage(Stream stream, string shortName)
		{
			XmlSerializer xSer = new XmlSerializer(typeof(TextCollection));
			try
			{
				// The stream is read from its current position and neither closed nor rewound.
				txt = (TextCollection)xSer.Deserialize(stream);
				lastError = "";
				// Null when shortName is not in the list, even though the texts did load.
				currentLanguage = languageList.GetLanguage(shortName);
				return true;
			}
			catch (Exception e)
			{
				lastError = "Error loading TextCollection:" + e.Message;
				return false;
			}
		}
		///<summary>
		///Loads the fallback TextCollection instance from stream
		///</summary>
		public bool LoadFallbackTextStorage(Stream stream)
		{
			XmlSerializer xSer = new XmlSerializer(typeof(TextCollection));
			try
			{
				// A successful load leaves lastError as it was, so an earlier error text can
				// remain.
				fallback = (TextCollection)xSer.Deserialize(stream);
				return true;
			}
			catch (Exception e)
			{
				lastError = "Error loading TextCollection:" + e.Message;
				return false;
			}
		}

        public string GetLanguageShortNameForLocaleId(int localeId)
        {
			Language l = languageList.GetLanguageForLocaleId(localeId);
			if (l == null)
				return null;

			return l.ShortName;
		}
		/// <summary>
		/// Load TextCollection instance from file
		/// </summary>
		/// <param name="language">language whose text file is loaded</param>
		/// <returns>true if succeded</returns>
		public bool LoadTextStorage(Language language)
		{
			// A null language throws here, outside the try block, instead of returning false.
			string name = "text" + language.ShortName + ".xml";
			String path = Path.Combine(textPath, name);
			XmlSerializer xSer = new XmlSerializer(typeof(TextCollection));
			try
			{
				TextReader txtReader = new StreamReader(path);
				txt = (TextCollection)xSer.Deserialize(txtReader);
				txtReader.Close();
				currentLanguage = language;
				filename = name;
				lastError = "";
				return true;

			}
			catch (Exception e)
			{
				lastError = "Error loading TextCollection:" + e.Message + "\nPath:" + path;
				return false;
			}
		}

		/// <summary>
		/// Loads the base language Id for the passed locale id
		/// </summary>
		/// <param name="localeId">original locale Id</param>
		/// <returns>Locale Id of found text provider.</returns>
		public int BaseLanguageId(int localeId)
		{
			// Returns 0 when no list exists or no language accepts the number; otherwise the main
			// LocaleId of the matching language, e.g. a number listed only as compatible maps to
			// that language's own id.
			if (languageList == null)
				return 0;

			Language l = languageList.GetLanguageForLocaleId(localeId);
			if (l == null)
				return 0;
			return l.LocaleId;
		}

		public bool ChangeLanguage(int winLanId)
		{
			return this.LoadTextStorage(winLanId);
		}
		#region Text output functions
		/// <summary>
		/// Returns current TextCollection dictionary
		/// </summary>
		public TextCollection GetTextCollection
		{
			get { return txt; }
		}
		///<summary>
		///Text output for entered id (from dictionary TextCollection)
		///</summary>
		///<param name="id">text id</param>
		///<returns>text from assembly named resource table</returns>
		public string Text(string id)
		{
			if (txt == null)
			{
				// Returned as the text itself, so callers cannot tell it from a stored text
				// without checking GetTextCollection.
				return "no Text(not loaded)";
			}
			// An empty id always gives an empty string, even if the table holds an entry under the
			// empty key.
			if (id == "")
			{
				return "";
			}

			string txtString = txt.GetText(id);

			if (txtString == null)
			{
				// Missing ids show as the id framed by question marks, e.g. "?sId_5?", so gaps are
				// visible on screen.
				txtString = "?" + id + "?";
			}
			return txtString;
		}
		/// <summary>
		/// Text output for entered ID with one replacement string.
		///
		/// The parameter is inserted as a replacement for the first string array entry.
		/// </summary>
		/// <param name="id">text id</param>
		/// <param name="replaceText">replacement text</param>
		/// <returns></returns>
		public string Text(string id, string replaceText)
		{
			string txtString = Text(id);
			// Plain text replacement: no format escaping applies, and a missing placeholder leaves
			// the text unchanged.
			return txtString.Replace("{0}", replaceText);
		}
		/// <summary>
		/// Text output for entered ID with two replacement strings.
		///
		/// The parameter is inserted as replacements for the first and second string array entries.
		/// </summary>
		/// <param name="id">text id</param>
		/// <param name="replaceText0">replacement text for index 0</param>
		/// <param name="replaceText1">replacement text for index 1</param>
		/// <returns></returns>
		public string Text(string id, string replaceText0, string replaceText1)
		{
			string txtString = Text(id);
			// Replacement runs in order 0, 1, 2, so a {1} inside replaceText0 is itself replaced
			// by the next step.
			txtString = txtString.Replace("{0}", replaceText0);
			return txtString.Replace("{1}", replaceText1);
		}
		/// <summary>
		/// Text output for entered ID with three replacement strings.
		///
		/// The parameter is inserted as replacements for the first, second and third string array entries.
		/// </summary>
		/// <param name="id">text id</param>
		/// <param name="replaceText0">replacement text for index 0</param>
		/// <param name="replaceText1">replacement text for index 1</param>
		/// <param name="replaceText2">replacement text for index 2</param>
		/// <returns></returns>
		public string Text(string id, string replaceText0, string replaceText1, string replaceText2)
		{
			string txtString = Text(id);
			txtString = txtString.Replace("{0}", replaceText0);
			txtString = txtString.Replace("{1}", replaceText1);
			return txtString.Replace("{2}", replaceText2);
		}
		#endregion

		/// <summary>
		/// Search a text in TextCollection.
		/// </summary>
		/// <param name="textToSearch">Text to search</param>
		/// <param name="matchWholeWord">text must be found completely</param>
		/// <param name="matchCase">text must be exact</param>
		/// <returns>The result is written to an ArrayList with key/value as DictionaryEntry.</returns>
		public ArrayList Search(string textToSearch, bool matchWholeWord, bool matchCase)
		{
			ArrayList resultList = new ArrayList();
			// txt must be loaded; a null table throws here.
			foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in txt)
			{
				string valStr = kvp.Value.ToString();
				if (!matchCase)
				{
					valStr = valStr.ToUpper();
					// The search text is uppercased on every pass; the result stays the same, only
					// the work repeats.
					textToSearch = textToSearch.ToUpper();
				}
				if (matchWholeWord)
				{
					// Whole word here means the entire stored text must equal the search text, not
					// a word inside it.
					if (valStr == textToSearch)
					{
						resultList.Add(new DictionaryEntry() { Key = kvp.Key, Value = kvp.Value });
					}
				}
				else
				{
					if (valStr.IndexOf(textToSearch) >= 0)
					{
						resultList.Add(new DictionaryEntry() { Key = kvp.Key, Value = kvp.Value });
					}
				}
			}
			return resultList;
		}
		/// <summary>
		/// Saves the current TextCollection instance to its original file name.
		/// </summary>
		/// <returns>true, if the file was successfully written, otherwise false</returns>
		public bool SyncTextCollection()
		{
			// Writes to the file name of the last successful file-based load in textPath, replacing it
			// completely; stream loads do not change that name.
			String path = Path.Combine(textPath, filename);
			XmlSerializer xSer = new XmlSerializer(typeof(TextCollection));
			try
			{
				TextWriter textWriter = new StreamWriter(path);
				xSer.Serialize(textWriter, txt);
				textWriter.Close();
				lastError = "";
				return true;

			}
			catch (Exception e)
			{
				lastError = "Error saving TextCollection:" + e.Message + "\nPath:" + path;
				return false;
			}
		}
		/// <summary>
		/// Saves the current TextCollection instance to a new file name
		/// </summary>
		/// <param name="newFilename">New file name to serialize the TextCollectoin</param>
		/// <returns></returns>
		public bool SyncTextCollection(string newFilename)
		{
			XmlSerializer xSer = new XmlSerializer(typeof(TextCollection));
			try
			{
				// newFilename is used as given, not joined with textPath, so a relative name
				// resolves against the working directory.
				TextWriter textWriter = new StreamWriter(newFilename);
				xSer.Serialize(textWriter, txt);
				textWriter.Close();
				lastError = "";
				return true;

			}
			catch (Exception e)
			{
				lastError = "Error saving TextCollection:" + e.Message + "\nPath:" + newFilename;
				return false;
			}
		}
		#endregion Methods
	}
}
