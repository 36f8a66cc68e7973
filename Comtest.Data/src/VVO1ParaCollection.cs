/*
 * Keeps a list of Vvo1Transaction objects and saves it to, or loads it from, an XML file with
 * XmlSerializer, reporting failures in a message box.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace ZALVAREN.Comtest
{
	[Serializable]
	public class VVO1ParaCollection
	{
		public System.Collections.Generic.List<Vvo1Transaction> Items;

		public VVO1ParaCollection()
		{
			this.Items = new System.Collections.Generic.List<Vvo1Transaction>();
		}
		
		/// <summary>
		/// Overwrites the file on success; returns false after showing the error.
		/// </summary>
		public bool Save(string fileName)
		{
			XmlSerializer s = new XmlSerializer(this.GetType());
			try
			{
				TextWriter w = new StreamWriter(fileName);
				s.Serialize(w,this);
				w.Close();
			}
			catch(Exception ee)
			{
				System.Windows.Forms.MessageBox.Show("Serialization error:" + ee.Message + "\nPath:" + fileName + "\n Type:" + this.GetType().ToString());
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns null after showing the error, so callers must check for null.
		/// </summary>
		public static VVO1ParaCollection Load(string fileName)
		{
			XmlSerializer s = new XmlSerializer(typeof(VVO1ParaCollection));
			try
			{
				using (TextReader w = new StreamReader(fileName))
				{
					return (s.Deserialize(w) as VVO1ParaCollection);
				}
			}
			catch(Exception ee)
			{
				System.Windows.Forms.MessageBox.Show("Deserialization error:" + ee.Message + "\nPath:" + fileName);
			}
			return null; 
		}
	}

}
