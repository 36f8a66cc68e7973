using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using CommunicationComponentInterface.Enumerations;

namespace KeyChainUtility
{
	/// <summary>
	/// The user's key chain of device keys: one entry per serial number and method, the key
	/// protected for the current Windows user. An empty path means the chain in the user's
	/// local application data.
	/// </summary>
	public class MyZalvarenKeyChainAccess
	{
		private readonly string keyChainFile;

		public MyZalvarenKeyChainAccess(string keyChainPath)
		{
			keyChainFile = string.IsNullOrEmpty(keyChainPath)
				? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZALVAREN", "KeyChain.xml")
				: keyChainPath;
		}

		/// <summary>Returns an empty string on success, otherwise the error.</summary>
		public string StoreKeyToChain(string serialNumber, AuthenticationMethod method, string key)
		{
			try
			{
				XmlDocument doc = Load();
				XmlElement entry = FindEntry(doc, serialNumber, method);
				if (entry == null)
				{
					entry = doc.CreateElement("Key");
					entry.SetAttribute("SerialNumber", serialNumber);
					entry.SetAttribute("Method", method.ToString());
					doc.DocumentElement.AppendChild(entry);
				}
				byte[] protectedKey = ProtectedData.Protect(Encoding.UTF8.GetBytes(key), null, DataProtectionScope.CurrentUser);
				entry.InnerText = Convert.ToBase64String(protectedKey);
				Directory.CreateDirectory(Path.GetDirectoryName(keyChainFile));
				doc.Save(keyChainFile);
				return string.Empty;
			}
			catch (Exception e)
			{
				return e.Message;
			}
		}

		/// <summary>Returns the stored key, or an empty string when there is none.</summary>
		public string ReadKeyFromChain(string serialNumber, AuthenticationMethod method)
		{
			try
			{
				XmlElement entry = FindEntry(Load(), serialNumber, method);
				if (entry == null)
					return string.Empty;
				byte[] key = ProtectedData.Unprotect(Convert.FromBase64String(entry.InnerText), null, DataProtectionScope.CurrentUser);
				return Encoding.UTF8.GetString(key);
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		private XmlDocument Load()
		{
			XmlDocument doc = new XmlDocument();
			if (File.Exists(keyChainFile))
				doc.Load(keyChainFile);
			else
				doc.LoadXml("<KeyChain/>");
			return doc;
		}

		private static XmlElement FindEntry(XmlDocument doc, string serialNumber, AuthenticationMethod method)
		{
			foreach (XmlElement entry in doc.DocumentElement.GetElementsByTagName("Key"))
			{
				if (entry.GetAttribute("SerialNumber") == serialNumber && entry.GetAttribute("Method") == method.ToString())
					return entry;
			}
			return null;
		}
	}
}
