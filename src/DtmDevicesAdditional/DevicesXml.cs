/*
 * Collects a vendor's device type documents into one DeviceFamily and keeps a map from lowercase
 * ProgId to the type info file that last claimed it. ReadAllXml or ReadSingleTypeInfoXml must run
 * first to fill the list. AddRemoveV4xExtention, ActivateAllDevices, WriteXml and
 * RemoveFdtKeyFromDeselectedDevices then walk every DeviceTypeInfos in it, visiting elements
 * through each document's SelectElementAtPos cursor. Later files and sub-installation ProgIds
 * replace earlier map entries. The static AddRemoveV4Extention runs the whole load, rename and
 * write sequence and then stamps a fresh modification flag in the registry.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using Microsoft.Win32;
using System.Text.RegularExpressions;


namespace DtmDevicesAdditional
{	
	public class DevicesXml
	{
        /// <summary>
        /// Suffix that is appended to or stripped from device names, passed to each document
        /// together with the generation value below.
        /// </summary>
        public static readonly string V4Extention = "V4.X";
        public static readonly string Generation = "P3";
		
		string dtmVendorId;
		string dtmPath;
		DeviceFamily allDevicesDoc;
		TypeInfoProgIds typeInfoProgIds;
		
		/// <summary>
		/// Loads only the two named type info files, applies or strips the suffix on each loaded
		/// document and writes them through WriteXml. It then stores a new random GUID as
		/// ModificationFlag, with a dated comment. Registry failures are only logged and do not
		/// undo the written files.
		/// </summary>
		public static void AddRemoveV4Extention(string dtmVendorId, bool addV4Extention, string dtmPath)
		{
			DevicesXml devicesXml = new DevicesXml(dtmVendorId, dtmPath);
			
			devicesXml.ReadSingleTypeInfoXml("TypeInfo_PULSG23.xml");
			devicesXml.ReadSingleTypeInfoXml("TypeInfo_FMCWG3.xml");
			
			devicesXml.AddRemoveV4xExtention(addV4Extention);
			devicesXml.WriteXml();

			try
			{
                // CreateSubKey opens the key or creates it; without write access to HKLM it
                // throws, which lands in the catch below.
                RegistryKey fdtRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\FDT\DTMCatalogUpdates");
                if (fdtRegKey != null)
                {
	                    // Make up a nice new ModificationFlag.
	                    string flag = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
	                    // Add the new flag
	                    fdtRegKey.SetValue("ModificationFlag", flag);
	
	                    string comment = DateTime.Now.ToShortDateString() + " V4 extention " + (addV4Extention ? "added" : "removed");
	                    fdtRegKey.SetValue("ModificationComment", comment);
	            }
			}
            catch(Exception ex) 
            {
                Debug.WriteLine("Write ModificationFlag ModificationFlag failed: " + ex.Message);
	        }


		}
		
		
		/// <summary>
		/// Only stores the vendor id and base folder; no file is read until ReadAllXml or
		/// ReadSingleTypeInfoXml is called.
		/// </summary>
		public DevicesXml(string newDtmVendorId, string newDtmPath)
		{
			dtmVendorId = newDtmVendorId;
			dtmPath = newDtmPath;
			typeInfoProgIds = new TypeInfoProgIds();
			allDevicesDoc = new DeviceFamily();
		}

		public DeviceFamily AllDevicesDocuments
		{
			get {return allDevicesDoc;}
			private set {allDevicesDoc=value;}
		}

		public TypeInfoProgIds TypeInfoProgIds
		{
			get {return typeInfoProgIds;}
		}


		/// <summary>
		/// Builds the list in this order: Serie 40/50 (vendor ZALVAREN only), every TypeInfo_*.xml,
		/// sub-installation packages, then the communication, VEGALOG and generic Profibus
		/// documents.
		/// </summary>
		public void ReadAllXml()
		{
			string sFdtDtmPath=dtmPath;
			// Type info files live in the XML subfolder of the base folder, while _config.xml sits
			// in the base folder itself.
			string sXmlFilePath = Path.Combine(sFdtDtmPath,"XML");
			Debug.WriteLine("+ReadXml","ZalvarenDtmSelector");
			// create new devices document
			if (dtmVendorId=="ZALVAREN")
			{
				Debug.WriteLine("Serie 40/50","ZalvarenDtmSelector");
				ZalvarenSerie4050Devices devSerie4050 = new ZalvarenSerie4050Devices(dtmVendorId);
				DeviceTypeInfos nr = new DeviceTypeInfos(dtmVendorId);
				nr.Name = "series 40/50";
				nr.Doc = devSerie4050;
				allDevicesDoc.Items.Add(nr);
			}

			Debug.WriteLine("Serie 60","ZalvarenDtmSelector");
			// read all type info files

			if (Directory.Exists(sXmlFilePath))
			{
				string[] sa = Directory.GetFiles(sXmlFilePath,"TypeInfo_*.xml");
				foreach (string sTypeInfoFile in sa)
				{
					string sPath = Path.Combine(sXmlFilePath, sTypeInfoFile);
					DeviceTypeInfos di = DeviceTypeInfos.ReadXml(sPath, dtmVendorId);
					allDevicesDoc.Items.Add(di);
					// Each file first dedupes its own lowercased ProgIds and then claims them in
					// the shared map. A ProgId also found in a later file moves to that file,
					// because AddOrReplace overwrites.
					int iPos = 0;
					DeviceDocument doc = di.Doc;
					StringCollection scProgId = new StringCollection();
					while(doc.SelectElementAtPos(iPos++))
					{
						string sPrId = doc.SelectedElementProgId.ToLowerInvariant();
						if (!scProgId.Contains(sPrId))
						{
							scProgId.Add(sPrId);
							typeInfoProgIds.AddOrReplace(sPrId, sPath);
						}
					}

				}

				// Sub-installations are only examined when the main XML folder exists, since this
				// block is nested inside that check.
				string sConfigXml = Path.Combine(sFdtDtmPath, "_config.xml");
				if (File.Exists(sConfigXml))
				{
					XmlDocument docDtmConfig = new XmlDocument();
					docDtmConfig.Load(sConfigXml);
					XmlElement el = (XmlElement)docDtmConfig.SelectSingleNode("DtmConfig");
					// Expects a DtmConfig root whose SubInstallation children carry installPath
					// and list their ProgIds as ProgId elements with an id attribute.
					XmlNodeList nl = el.SelectNodes("SubInstallation");
					
					// iterate all installation packages
					foreach (XmlElement el1 in nl)
					{
						// Reset for each package, so at most one document per package joins the
						// list: the one holding the first listed ProgId that was found in the
						// package files.
						bool isFirstPackage = true;
						string subInstallPath = el1.GetAttribute("installPath");
						string subInstallXmlPath = Path.Combine(subInstallPath, "XML");
						if (Directory.Exists(subInstallXmlPath))
						{
							string[] subInstallXmlFiles = Directory.GetFiles(subInstallXmlPath,"TypeInfo_*.xml");
							// Three parallel lists indexed together. The first package file
							// containing a ProgId wins, and its path and document are stored at
							// the same index as the ProgId.
							StringCollection scProgId = new StringCollection();
							StringCollection scTypeInfoPath = new StringCollection();
							ArrayList alDeviceTypeInfos = new ArrayList();
							
							// read installation package device type info files
							foreach (string subInstallXmlFile in subInstallXmlFiles)
							{
								string sTypeInfoPath = Path.Combine(sXmlFilePath, subInstallXmlFile);
								DeviceTypeInfos deviceTypeInfos = DeviceTypeInfos.ReadXml(sTypeInfoPath, dtmVendorId);
								
								int iPos = 0;
								DeviceDocument deviceDoc = deviceTypeInfos.Doc;
								while(deviceDoc.SelectElementAtPos(iPos++))
								{
									string sPrId = deviceDoc.SelectedElementProgId.ToLowerInvariant();
									if (!scProgId.Contains(sPrId))
									{
										scProgId.Add(sPrId);
										scTypeInfoPath.Add(sTypeInfoPath);
										alDeviceTypeInfos.Add(deviceTypeInfos);
									}
								}
							}
							
							// set InstallationPackage device type info and replace master installation <Sub>
							XmlNodeList nl1 = el1.SelectNodes("ProgId");
							// Only ProgIds named in the config are claimed, overriding any entry
							// from the main folder; listed ids absent from the package files are
							// skipped.
							foreach (XmlElement el2 in nl1)
							{
								string sPrId = el2.GetAttribute("id").ToLowerInvariant();
								int fpos = scProgId.IndexOf(sPrId);
								if (fpos>=0)
								{
									string sPath = scTypeInfoPath[fpos];
									typeInfoProgIds.AddOrReplace(sPrId, sPath);
									if (isFirstPackage)
									{
										isFirstPackage=false;
										allDevicesDoc.Items.Add((DeviceTypeInfos)alDeviceTypeInfos[fpos]);
									}
	
								}
							}
						}
					}
				}
			}

			// read other type info files

			if (dtmVendorId=="ZALVAREN")
			{
				Debug.WriteLine("Communication","ZalvarenDtmSelector");
				CommunicationDevices devComm = new CommunicationDevices(dtmVendorId);
				DeviceTypeInfos nrComm = new DeviceTypeInfos(dtmVendorId);
				nrComm.Name = "Communication";
				nrComm.Doc = devComm;
				allDevicesDoc.Items.Add(nrComm);
			}

			if (dtmVendorId=="ZALVAREN")
			{
				Debug.WriteLine("VEGALOG","ZalvarenDtmSelector");
				ZalvarenLogLogDevices devLog = new ZalvarenLogLogDevices(dtmVendorId);
				DeviceTypeInfos nrLog = new DeviceTypeInfos(dtmVendorId);
				nrLog.Name = "VEGALOG";
				nrLog.Doc = devLog;
				allDevicesDoc.Items.Add(nrLog);
			}

			if (dtmVendorId=="ZALVAREN")
			{
				Debug.WriteLine("GenericPb","ZalvarenDtmSelector");
				GenericProfibusDevices devPb = new GenericProfibusDevices(dtmVendorId);
				DeviceTypeInfos nrPb = new DeviceTypeInfos(dtmVendorId);
				nrPb.Name = "GenericPb";
				nrPb.Doc = devPb;
				allDevicesDoc.Items.Add(nrPb);
			}


			Debug.WriteLine("-ReadXml","ZalvarenDtmSelector");
		}

		/// <summary>
		/// Concatenates the non-empty results of each document's WriteXml, one per line; the result
		/// is empty when no document reports anything.
		/// </summary>
		public string WriteXml()
		{
			String sResult="";
			foreach(DeviceTypeInfos ndi in allDevicesDoc.Items)
			{
				string s=ndi.WriteXml(); 
				if (s!="")
					sResult=sResult+s+"\n";
			}
			return sResult;
		}

		public void AddRemoveV4xExtention(bool bAdd)
		{
			Trace.Write((bAdd?"Add":"Remove") + " V4 Extention", "DtmDevicesAdditional");
			foreach(DeviceTypeInfos ndi in allDevicesDoc.Items)
			{
				if (bAdd)
					ndi.Doc.AddExtentionToDeviceName(V4Extention, Generation); 
				else
					ndi.Doc.RemoveExtentionFromDeviceName(V4Extention, Generation); 
			}
		}

		public void AddRemoveV4xExtention(bool bAdd, string deviceNameWithWildcards)
		{
			Trace.Write((bAdd?"Add":"Remove") + " V4 Extention", "DtmDevicesAdditional");
			
			// Turns a wildcard name into an anchored, case-sensitive regex: escape everything,
			// then restore ? as one character and * as any run. Example: "Ab?*" escapes to
			// "Ab\?\*" and becomes "^Ab..*$", which matches the list entry names "Abc" and "Abcde"
			// but not "Ab".
			string pat = "^" + Regex.Escape(deviceNameWithWildcards).Replace("\\?",".").Replace("\\*",".*") + "$"; 
			
			foreach(DeviceTypeInfos ndi in allDevicesDoc.Items)
			{
				if (Regex.IsMatch(ndi.Name, pat))
				{
					if (bAdd)
						ndi.Doc.AddExtentionToDeviceName(V4Extention, Generation); 
					else
						ndi.Doc.RemoveExtentionFromDeviceName(V4Extention, Generation); 
				}
			}
		}
		
		/// <summary>
		/// Enables every element of every document. With bNoCal set, elements whose family name
		/// matches the hard-coded family case-insensitively are disabled instead; elements with no
		/// family name are enabled.
		/// </summary>
		public void ActivateAllDevices(bool bNoCal)
		{
			foreach (DeviceTypeInfos ndi in allDevicesDoc.Items)
			{
				int iPos = 0;
				bool bEl = ndi.Doc.SelectElementAtPos(iPos++);
				while(bEl)
				{
					if (bNoCal)
						if (ndi.Doc.SelectedElementFamilyName!=null)
							if (ndi.Doc.SelectedElementFamilyName.ToUpper()=="VEGACAL")
						{
							ndi.Doc.SelectedElementEnabled=false;
							// The cursor must advance before continue, otherwise the same element
							// would be tested again and again.
							bEl = ndi.Doc.SelectElementAtPos(iPos++);
							continue;
						}
					ndi.Doc.SelectedElementEnabled=true;
					bEl = ndi.Doc.SelectElementAtPos(iPos++);
				}
			}
		}


		/// <summary>
		/// Works in two passes. First it merges the Enabled attribute of every element by its exact
		/// ProgId string, so any enabled duplicate wins. Then each wrapper name is looked up among
		/// those ProgIds, and the registry category subkey is created when enabled or deleted when
		/// disabled. Both collections are read at the same index, so DtmWrapperClassIds needs at
		/// least as many entries as DtmWrapperNames.
		/// </summary>
		public void RemoveFdtKeyFromDeselectedDevices(StringCollection DtmWrapperNames, StringCollection DtmWrapperClassIds)
		{
			// read all device enabled states
			StringCollection scProgIds = new StringCollection();
			ArrayList alEnabledStates = new ArrayList();

			foreach (DeviceTypeInfos ndi in allDevicesDoc.Items)
			{
				DeviceDocument doc = ndi.Doc;
				int iPos = 0;
				while(doc.SelectElementAtPos(iPos++))
				{
					string sEnabled = doc.SelectedElement.GetAttribute("Enabled");
					string sClsId = doc.SelectedElement.GetAttribute("ProgId");
					// Only a case-insensitive "true" counts as enabled; a missing attribute reads
					// as empty and therefore as disabled.
					bool bEnabled = (sEnabled.ToLower()==Boolean.TrueString.ToLower());
					if (!string.IsNullOrEmpty(sClsId))
					{
						int fpos = scProgIds.IndexOf(sClsId);
						if (fpos==-1)
						{
							scProgIds.Add(sClsId);
							alEnabledStates.Add(bEnabled);
						}
						else
						{
							if (bEnabled)
							{ // a device is defined multiple times
							  // enable the dtm if at least one device is enabled
							  alEnabledStates[fpos]=true;
							}	
						}
					}
				}
			}

			// remove FDT key from disabled devices
			for (int i=0;i<DtmWrapperNames.Count;i++)
			{	
				string sClsName = DtmWrapperNames[i];
				string sClsId = DtmWrapperClassIds[i];
				// An exact, case-sensitive string match, unlike the lowercased ProgIds kept in
				// TypeInfoProgIds.
				int fpos = scProgIds.IndexOf(sClsName);
				if (fpos<0) continue; // wrapper device not in list
				bool bEnabled = (bool)alEnabledStates[fpos];
				try 
				{
					// A missing key anywhere along this path makes a later call fail on null.
					// That, like a denied write, is caught and traced without stopping the loop.
					RegistryKey rk = Registry.ClassesRoot.OpenSubKey("ClsId");
					RegistryKey rkClsId = rk.OpenSubKey("{" + sClsId + "}");
					RegistryKey rkcImplCat = rkClsId.OpenSubKey("Implemented Categories");
					if (bEnabled)
					{
						if (rkcImplCat.OpenSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}")==null)
						{
							RegistryKey rkcImplCatW = rkClsId.OpenSubKey("Implemented Categories",true);
							rkcImplCatW.CreateSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}");
						}
					}
					else
						if (rkcImplCat.OpenSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}")!=null)
						{
							RegistryKey rkcImplCatW = rkClsId.OpenSubKey("Implemented Categories",true);
							rkcImplCatW.DeleteSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}");
						}
				}
				catch 
				{
					string msg = ((bEnabled)?"Create":"Delete") + " Registry Key failed. (\"HKCR\\ClsId\\{"+sClsId+"}\\Implemented Categories\\{036D1490-387B-11D4-86E1-00E0987270B9}\")";
					Trace.WriteLine(msg,"DtmSelector");
				}
			}

			scProgIds.Clear();
			alEnabledStates.Clear();
		}

		/// <summary>
		/// Claims ProgIds the same way as the main file loop of ReadAllXml, but for one named file
		/// in the xml subfolder. Nothing is added if the folder is missing.
		/// </summary>
		public void ReadSingleTypeInfoXml(string typeInfoFileName)
		{
			string sFdtDtmPath=dtmPath;
			string sXmlFilePath = Path.Combine(sFdtDtmPath,"xml");

			if (Directory.Exists(sXmlFilePath))
			{
				{
					string sPath = Path.Combine(sXmlFilePath, typeInfoFileName);
					DeviceTypeInfos di = DeviceTypeInfos.ReadXml(sPath, dtmVendorId);
					allDevicesDoc.Items.Add(di);
					int iPos = 0;
					DeviceDocument doc = di.Doc;
					StringCollection scProgId = new StringCollection();
					while(doc.SelectElementAtPos(iPos++))
					{
						string sPrId = doc.SelectedElementProgId.ToLowerInvariant();
						if (!scProgId.Contains(sPrId))
						{
							scProgId.Add(sPrId);
							typeInfoProgIds.AddOrReplace(sPrId, sPath);
						}
					}

				}
			}
		}
	}	
	
	/// <summary>
	/// Maps lowercase ProgIds to the lowercase path of the type info file that owns them, using two
	/// lists kept at equal length with matching indexes.
	/// </summary>
	public class TypeInfoProgIds
	{
		private StringCollection scFile;
		private StringCollection scProgId;

		public TypeInfoProgIds()
		{
			scFile = new StringCollection();
			scProgId = new StringCollection();
		}

		/// <summary>
		/// Returns the entry's index. An existing ProgId keeps its slot and only its file changes,
		/// so the last caller wins.
		/// </summary>
		public int AddOrReplace(string sProgId, string sFile)
		{
			int pos = 0;
			sProgId = sProgId.ToLowerInvariant();
			sFile = sFile.ToLowerInvariant();
			pos = scProgId.IndexOf(sProgId);
			if (pos>=0)
			{
				scFile[pos]=sFile;
			}
			else
			{
				// StringCollection.Add returns the new index, and both lists grow together, so
				// this index also addresses the ProgId.
				pos = scFile.Add(sFile);
				scProgId.Add(sProgId);
			}
			return pos;
		}

		protected string[] GetProgIdsOfFile(string sFile)
		{
			StringCollection sc = GetProgIdListOfFile(sFile);
			string[] sa = new string[sc.Count];
			sc.CopyTo(sa,0);
			return sa;
		}

		protected StringCollection GetProgIdListOfFile(string sFile)
		{
			StringCollection sc = new StringCollection();
			for (int i=0;i<scProgId.Count;i++)
			{
				if (scFile[i].ToLowerInvariant()==sFile.ToLowerInvariant())
				{
					sc.Add(scProgId[i]);
				}	
			}
			return sc;
		}

		protected string GetFileOfProgId(string sProgId)
		{
			string fl = "";
			sProgId = sProgId.ToLowerInvariant();
			int pos = scProgId.IndexOf(sProgId);
			if (pos>=0)
			{
				fl=scFile[pos];
			}	
			return fl;
		}

		/// <summary>
		/// True when a non-empty ProgId is owned by a file other than sFile; both are compared in
		/// lowercase. Example: after AddOrReplace("A.B", "x.xml"), Ignore("a.b", "X.XML") is false
		/// and Ignore("a.b", "y.xml") is true. An unmapped ProgId looks up an empty file name, so
		/// it is ignored for any non-empty sFile.
		/// </summary>
		public bool Ignore(string sProgId, string sFile)
		{
			bool ignore = false;
			sProgId = sProgId.ToLowerInvariant();
			sFile = sFile.ToLowerInvariant();
			
			if (!string.IsNullOrEmpty(sProgId))
			{
				string newFile = GetFileOfProgId(sProgId);
				if (sFile!=newFile)
				{
					ignore = true;
				}	
			}	
			return ignore;
		}
		
	}
}
