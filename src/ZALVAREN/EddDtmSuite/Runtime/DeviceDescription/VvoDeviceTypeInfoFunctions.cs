/*
 * Builds the FDT XML that describes the DTM and its device types, reads device identification XML
 * files from the DTM folder, and updates supported languages and device type attributes. Most XML
 * is assembled from SXmlElement nodes and returned through their XML property. GetXmlStructure for
 * the whole set picks the enabled types with a matching ProgId and embeds one DtmDeviceType
 * element per type, which the single-type GetXmlStructure builds. PublicProtocols and
 * KnownBusCategoryIDs are shared lookup tables: the first filters the protocols that get schema
 * paths, and the second turns the protocol names in ReqProtocolsReference into bus category IDs.
 * UpdateSupportedLanguages writes a ';'-separated list that SupportedLanguagesFrom splits back
 * when the XML is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class VvoDeviceTypeInfoFunctions
    {
        /// <summary>
        /// Used only by SupportedProprietaryProtocolsIn, which removes these IDs so that only the
        /// remaining protocols get schema paths.
        /// </summary>
        private static readonly string[] PublicProtocols = new[]{
            "036D1498-387B-11D4-86E1-00E0987270B9", // HART
			"036D1497-387B-11D4-86E1-00E0987270B9", // Profibus DP
			"036D1499-387B-11D4-86E1-00E0987270B9", // Profibus PA
			"036D1691-387B-11D4-86E1-00E0987270B9", // Foundation Fieldbus
			"DFC98364-DAB8-493B-BB92-23B3F92FEBCD", // ProfiNET
		};

        /// <summary>
        /// Keys are the tokens found in ReqProtocolsReference after splitting on '+'; lookup uses
        /// the default case-sensitive comparer, and unknown tokens are skipped.
        /// </summary>
        private static readonly Dictionary<string, string> KnownBusCategoryIDs = new Dictionary<string, string>
            {
                {"VVO", "41AC4930-B617-11D4-9393-004033A0F806"},
                {"HART", "036D1498-387B-11D4-86E1-00E0987270B9"},
                {"FF", "036D1691-387B-11D4-86E1-00E0987270B9"},
                {"PB", "036D1499-387B-11D4-86E1-00E0987270B9"}, 
                {"WIRELESS", "41188A3E-FFBD-4400-BCDA-5DC075C16A97"},
                {"ProTrac", "41378B71-3397-464E-8F7F-212F26E186A7"},
                {"USB", "411889E3-0E58-4CDE-8125-DDD9D6F948A9"},
                {"MODBUS", "59629A40-285F-11DB-A98B-0800200C9A66"},
                {"BLE", "5934D7F1-3C04-4112-AD03-9A33AEBCE082"},
                {"PN", "DFC98364-DAB8-493B-BB92-23B3F92FEBCD"},
                {"WS", "414779C7-2A5C-4442-A013-C34726B0CB56"} // Wifi server interface
            };

        /// <summary>
        /// Completes all data needed and inserted strings in different places in the xml document.
        /// </summary>
        /// <param name="thisType">The type information instance, that has to complete the data.</param>
        /// <param name="deviceType">The xml device type element, where the data has to be completed.</param>
        /// <param name="namespaceManager">The xml namespace manager.</param>
        /// <param name="text">The text provider.</param>
        public static void CompleteXmlDocument(VvoDeviceTypeInfo thisType, XmlElement deviceType, XmlNamespaceManager namespaceManager, TextProvider text, string dtmPath, bool useDtmInfoTypeDescriptorText)
        {
            // versionInformation
            XmlElement versionInformation = (XmlElement)deviceType.SelectSingleNode("fdt:VersionInformation", namespaceManager);
            // The descriptor comes either from the type's DtmInfo text or from the text provider
            // by ID, and the same value is reused below for non-PB types.
            string type_descriptor = useDtmInfoTypeDescriptorText ? thisType.DtmInfoTypeDescriptorText : text.Text(thisType.TypeDescriptorTextId); 
            // deviceType needs an fdt:VersionInformation child for this call to complete.
            versionInformation.SetAttribute("descriptor", type_descriptor);

            // deviceTypeInformation
						if (thisType.FieldbusInterface == "PB")
						{
							if (thisType.YGsdFile != "")
							{
								string gsd_file = Path.Combine(dtmPath, Path.Combine("gsd", thisType.YGsdFile));
								if (File.Exists(gsd_file))
								{
									StreamReader fh = File.OpenText(gsd_file);
									var gsd = fh.ReadToEnd();
									fh.Close();
									deviceType.SetAttribute("deviceTypeInformation", gsd);
								}
								// The path attribute is only overwritten when already present,
								// which CreateDeviceTypeInfoWith arranges only for PB types in FDT
								// 1.2.1 frames.
								if (deviceType.Attributes.GetNamedItem("deviceTypeInformationPath") != null)
								{
									deviceType.SetAttribute("deviceTypeInformationPath", Path.Combine(dtmPath, Path.Combine("gsd", thisType.YGsdFile)));
								}
							}
						}
						else
						{
							// such available as attribute in the current fdt-dtm/parameter
							deviceType.SetAttribute("deviceTypeInformation", type_descriptor);
						}
        }

        /// <summary>
        /// The first type whose DeviceDescriptionPostfix equals typeId is used; on false the ref
        /// parameters are left unchanged.
        /// </summary>
        public static bool GetDeviceTypeXmlStructure(VvoDeviceTypeInfos thisInfos, string installPath, string typeId,
                                                     ref string typeXml, ref string descriptorId, ref string gsdFile, bool fdt121Frame)
        {
            VvoDeviceTypeInfo t_info = null;
            foreach (VvoDeviceTypeInfo info in thisInfos.Items)
            {
                if (info.DeviceDescriptionPostfix == typeId)
                {
                    t_info = info;
                    break;
                }
            }

            if (t_info != null)
            {
                typeXml = GetXmlStructure(t_info, installPath, fdt121Frame);
                descriptorId = t_info.TypeDescriptorTextId;
                gsdFile = t_info.YGsdFile;
                return true;
            }
            return false;
        }

				/// <summary>
				/// Creates DtmXmlFile entry.
				/// </summary>
				/// <param name="thisTypes">this context.</param>
				/// <param name="dtmVersion">DTM version label.</param>
				/// <param name="dtmDate">Relese date.</param>
        public static string GetXmlStructure(VvoDeviceTypeInfos thisTypes, string consideringInstallPath, string dtmVersion, string dtmDate, bool isFdt121Frame, string withProgid)
        {
            // "1.2.1" becomes major 1, minor 2, release 1, while "1.2" gives no release attribute.
            SXmlElement xeFdt = CreateDtmInfoElementWithFdtVersion(isFdt121Frame ? "1.2.1" : "1.2");

            xeFdt.AddElement(VersionInformationWithDate(thisTypes.DtmName, thisTypes.VendorName, dtmVersion, dtmDate));

            // Schema paths are written only in FDT 1.2.1 frames.
            if (isFdt121Frame)
                xeFdt.AddElement(DtmSchemaPathsFrom(SupportedProprietaryProtocolsIn(thisTypes.Items), consideringInstallPath));
            
            // Only enabled types whose ProgId equals withProgid, compared after upper-casing, are
            // listed.
            xeFdt.AddElement(DtmDeviceTypesFrom(AvailableDeviceTypesIn(thisTypes.Items, withProgid), consideringInstallPath, isFdt121Frame));
            
            return CreateFdtElementContaining(xeFdt).XML;
        }

        /// <summary>
        /// For embedding information in to Identification Service
        /// </summary>
        public static String GetXmlStructure(VvoDeviceTypeInfo thisType, String installPath, bool isFdt121Frame)
        {
            // NOTE: not used by now reserved for future changes
            string deviceTypeInformation = "";
            string deviceTypeInformationPath = "";
            // This version value is written only in FDT 1.2.1 frames.
            string dtmDevTypeIDVersion = "0";
            
            SXmlElement xeDeviceTypeInformation = CreateDeviceTypeInfoWith(thisType.ManufacturerId, thisType.DeviceTypeId, thisType.SubDeviceType,
                                                                       deviceTypeInformation, deviceTypeInformationPath,
                                                                       thisType.FieldbusInterface, thisType.FdtClassificationId,
                                                                       thisType.Fdt121DtmDevTypeUuid, dtmDevTypeIDVersion,
                                                                       isFdt121Frame);

            // Being empty rather than null, it still produces a descriptor attribute with no text.
            string translatedIcoName = "";

            // The vendor attribute is VendorPrefix and VendorName joined without a separator.
            xeDeviceTypeInformation.AddElement(VersionInformationWithDescriptor(thisType.Name, thisType.VendorPrefix + thisType.VendorName, thisType.TypeVersion, translatedIcoName));
            xeDeviceTypeInformation.AddElement(SupportedLanguagesFrom(thisType.SupportedLanguages));
            xeDeviceTypeInformation.AddElement(BusCategoriesFrom(thisType.ReqProtocolsReference, thisType.CommChannels));
            xeDeviceTypeInformation.AddElement(DeviceIconFrom(thisType.IconFile, installPath));

            return xeDeviceTypeInformation.XML;
        }

				/// <summary>
				/// For communication with server at connectin time (Identification service)
				/// </summary>
        public static String GetVersionInformationXML(VvoDeviceTypeInfos thisTypes, String dtmVersion,String dtmDate)
        {
            // create version information, containing DTM infos
            string dtmDescriptor = null;
            // A null descriptor leaves out the descriptor attribute, so this element carries the
            // date instead.
            SXmlElement xeDtmVersionInformation = CreateVersionInformationWith(thisTypes.DtmName, thisTypes.VendorName, dtmVersion, dtmDescriptor, dtmDate);
            return xeDtmVersionInformation.XML;
				}

				/// <summary>
				/// Call at language change event
				/// </summary>
				/// <param name="lanList">New list of languages supported by the DTM</param>
        public static void UpdateSupportedLanguages(VvoDeviceTypeInfos thisTypes, LanguageList lanList)
        {
            // A null or empty list leaves the stored languages as they are.
            if (lanList == null) return;
            if (lanList.Count == 0) return;

					  string newSupportedLanguages = "";
            for (var i = 0; i < lanList.Count; i++)
            {
                // For locale IDs 1031 and 1033 the loop builds "1031;1033;" and the next line
                // drops the final ';' to give "1031;1033".
                newSupportedLanguages += lanList.GetLanguage(i).LocaleId.ToString() + ";";
            }
            newSupportedLanguages = newSupportedLanguages.Remove(newSupportedLanguages.Length - 1, 1); // remove last ';'
			
						thisTypes.SupportedLanguages = newSupportedLanguages;
            // Every type gets the same list as the set, which SupportedLanguagesFrom later splits
            // into LanguageId elements.
            foreach (VvoDeviceTypeInfo type in thisTypes.Items)
            {
                type.SupportedLanguages = newSupportedLanguages;
            }
        }

		// Get devid-identification information (XML format) for one device type. Identified by the SubdeviceType or name and id.
        public static String GetDeviceIdentificationInformation(VvoDeviceTypeInfos thisTypes, string devid, string subid, string name, string protocolId, DtmContext context)
        {
			string devIdInfo = "";
			VvoDeviceTypeInfo theType = null;

            // A non-empty subid selects by SubDeviceType alone; otherwise DeviceTypeId and Name
            // must both match. The first match wins, and no match returns an empty string.
            if (subid != "")
            {
			    foreach (VvoDeviceTypeInfo type in thisTypes.Items)
			    {
				    if (type.SubDeviceType == subid)
				    {
					    theType = type;
					    break;
				    }
                }
			}
			else
			{
			    foreach (VvoDeviceTypeInfo type in thisTypes.Items)
			    {
				    if ((type.DeviceTypeId == devid) && (type.Name == name))
				    {
					    theType = type;
					    break;
				    }
                }
			}
			if (theType != null)
			{
				String busProt = "";
				// Upper-casing lets lower-case IDs match the constants; an ID matching none of
				// them leaves busProt empty, so the file looked up ends in "_.xml".
				protocolId = protocolId.ToUpper();
				if (protocolId == "41AC4930-B617-11D4-9393-004033A0F806")
				{
					busProt = "VVO";
				}
				if (protocolId == "41378B71-3397-464E-8F7F-212F26E186A7")
				{
					busProt = "VVO";
				}
				if (protocolId == "411889E3-0E58-4CDE-8125-DDD9D6F948A9")
				{
					busProt = "VVO";
				}
				if (protocolId == "41188A3E-FFBD-4400-BCDA-5DC075C16A97")
				{
					busProt = "VVO";
				}
				if (protocolId == "036D1498-387B-11D4-86E1-00E0987270B9")
				{
					busProt = "HART";
				}
				if (protocolId == "036D1497-387B-11D4-86E1-00E0987270B9")
				{
					busProt = "Profibus";
				}
				if (protocolId == "036D1499-387B-11D4-86E1-00E0987270B9")
				{
					busProt = "Profibus";
				}
				if (protocolId == "036D1691-387B-11D4-86E1-00E0987270B9")
				{
					busProt = "FF";
				}
				if (protocolId == "59629A40-285F-11DB-A98B-0800200C9A66")
				{
					busProt = "ModbusSerial";
				}
				if (protocolId == "5934D7F1-3C04-4112-AD03-9A33AEBCE082")
				{
					busProt = "Bluetooth";
				}
				
				// A type without a DeviceIdentificationInformation name yields an empty string.
				if (theType.DeviceIdentificationInformation != "")
				{
					// For HART types whose SubDeviceType has five characters and starts with
					// "1116" and whose name does not end with "V4", entries from a second file are
					// merged into the first.
					if ((busProt == "HART") && (theType.SubDeviceType.StartsWith("1116")) && (theType.SubDeviceType.Length == 5) && !theType.Name.EndsWith("V4")) // HART-Multidrop-Compatibility
					{
						string devId2 = null; 
						string path1 = Path.Combine(context.DtmPath, Path.Combine("xml", theType.DeviceIdentificationInformation+"_"+busProt+".xml"));
						if (File.Exists(path1))
						{
							StreamReader fh;
							fh = File.OpenText(path1);
							// If the first file is missing nothing is read and an empty string is
							// returned, even if the second file exists.
							devIdInfo = fh.ReadToEnd();
							fh.Close();
							// --- Try to read base device instead
							path1 = Path.Combine(context.DtmPath, Path.Combine("xml", theType.DeviceIdentificationInformation.Replace("1116","1106")+"_"+busProt+".xml"));
							if (File.Exists(path1))
							{
								fh = File.OpenText(path1);
								devId2 = fh.ReadToEnd();
								fh.Close();
							}
							// devIdInfo is never null here, so the merge depends only on the
							// second file being found; without it, the first file's text is
							// returned alone.
							if ((devId2 != null) && (devIdInfo != null))
							{
                                // Takes the second file's text from its first
                                // "<DevId:DeviceIdentification " up to its closing
                                // "</DevId:DeviceIdentifications>" tag and inserts it before the
                                // closing tag of the first, so the result lists the entries of
                                // both files.
                                int colon1 = devId2.IndexOf("<DevId:DeviceIdentification ");
                                int colon2 = devId2.IndexOf("</DevId:DeviceIdentifications>");
                                string d1 = devId2.Substring(colon1,colon2-colon1);
                                colon2 = devIdInfo.IndexOf("</DevId:DeviceIdentifications>");
                                devIdInfo = devIdInfo.Insert(colon2,d1+"\n");
                             }
						 }
					}
					else
					{
						// All other types return the whole file for this bus protocol, or an empty
						// string when the file does not exist.
						string path1 = Path.Combine(context.DtmPath, Path.Combine("xml", theType.DeviceIdentificationInformation+"_"+busProt+".xml"));
						if (File.Exists(path1))
						{
							StreamReader fh;
							fh = File.OpenText(path1);
							devIdInfo = fh.ReadToEnd();
							fh.Close();
						}
					}
				}
			}
			return devIdInfo;
        }
        private static SXmlElement CreateFdtElementContaining(SXmlElement child)
        {
            // Wraps the DtmInfo element in the FDT root with the three schema namespace
            // declarations.
            SXmlElement xeFdt = new SXmlElement("FDT");
            xeFdt.AddAttribute("xmlns", "x-schema:DTMInformationSchema.xml");
            xeFdt.AddAttribute("xmlns:fdt","x-schema:FDTDataTypesSchema.xml");
            xeFdt.AddAttribute("xmlns:fdtappid", "x-schema:FDTApplicationIdSchema.xml");
            xeFdt.AddElement(child);
            return xeFdt;
        }

        private static IEnumerable AvailableDeviceTypesIn(DeviceTypeInfoCollection deviceTypes, String progId)
        {
            var culturEN = new CultureInfo("en");
            // Both sides are upper-cased with the "en" culture, so the ProgId comparison ignores
            // case.
            return deviceTypes.Where(devType => devType.Enabled && devType.ProgId.ToUpper(culturEN).Equals(progId.ToUpper(culturEN)));

        }
        private static SXmlElement DtmDeviceTypesFrom(IEnumerable deviceTypes, string consideringInstallPath, bool isFdt121Frame)
        {
            SXmlElement xeDtmDeviceTypes = new SXmlElement("DtmDeviceTypes");
            // Each item is cast to VvoDeviceTypeInfo, and its single-type XML string is added as a
            // child element.
            foreach (VvoDeviceTypeInfo deviceType in deviceTypes)
            {
                xeDtmDeviceTypes.AddElement(GetXmlStructure(deviceType, consideringInstallPath, isFdt121Frame));
            }
            return xeDtmDeviceTypes;
        }
        private static SXmlElement CreateDtmInfoElementWithFdtVersion(string version)
        {
            // version needs at least a major and a minor part; a third part becomes the release
            // attribute.
            string[] versionNumbers = version.Split('.');

            SXmlElement xeFdtVersion = new SXmlElement("FDTVersion");
            xeFdtVersion.AddAttribute("major", versionNumbers[0]);
            xeFdtVersion.AddAttribute("minor", versionNumbers[1]);
            if (versionNumbers.Length > 2)
                xeFdtVersion.AddAttribute("release", versionNumbers[2]);

            SXmlElement xeDtmInfo = new SXmlElement("DtmInfo");
            xeDtmInfo.AddElement(xeFdtVersion);
            return xeDtmInfo;
        }
        private static SXmlElement DtmSchemaPathsFrom(IEnumerable supportedProtocols, string installPath)
        {
            SXmlElement xeDtmSchemaPaths = new SXmlElement("DtmSchemaPaths");

            foreach (string protocol in supportedProtocols)
            {
                SXmlElement xeDtmSchemaPath = new SXmlElement("DtmSchemaPath");
                xeDtmSchemaPath.AddAttribute("fdt:busCategory", protocol);
                // For example, a protocol ID P gives the path installPath\XMLSchemas\P\.
                xeDtmSchemaPath.AddAttribute("fdt:path", Path.Combine(installPath, "XMLSchemas\\" + protocol + "\\"));
                xeDtmSchemaPaths.AddElement(xeDtmSchemaPath);
            }
            return xeDtmSchemaPaths;
        }
        private static IEnumerable SupportedProprietaryProtocolsIn(DeviceTypeInfoCollection deviceTypes)
        {
            // Collects every protocol of every channel of enabled types that have channels,
            // leaving out the public ones.
            IEnumerable<string> supportedProtocols = deviceTypes.Where(devType => devType.Enabled && devType.CommChannels != null)
                                                                .SelectMany(devType => devType.CommChannels)
                                                                .SelectMany(commChannel => commChannel.supportedProtocols)
                                                                .Where(protocol => !PublicProtocols.Contains(protocol));
            // The VVO bus category is placed first, and Distinct removes repeats, so it appears
            // once even if channels list it.
            return new[]{"41AC4930-B617-11D4-9393-004033A0F806"}.Concat(supportedProtocols).Distinct();
        }
        private static SXmlElement CreateDeviceTypeInfoWith(string manufacturerId, string deviceTypeId, string subDeviceType, string deviceTypeInformation, 
													  string deviceTypeInformationPath, string fieldbusInterface, string fdtClassificationId, 
													  string fdt121DtmDevTypeUuid, string fdt121DtmDevTypeIDVersion, bool isFdt121Frame)
        {
            SXmlElement xeDtmDeviceType = new SXmlElement("fdt:DtmDeviceType");
            xeDtmDeviceType.AddAttribute("manufacturerId", manufacturerId);
            xeDtmDeviceType.AddAttribute("deviceTypeId", deviceTypeId);
            // subDeviceType is written only for these three manufacturer IDs.
            if ((manufacturerId == "98")||(manufacturerId == "5654347")||(manufacturerId == "1731"))
			{
				xeDtmDeviceType.AddAttribute("subDeviceType", subDeviceType);
			}
            xeDtmDeviceType.AddAttribute("deviceTypeInformation", deviceTypeInformation);
            // This path attribute exists only for PB types in FDT 1.2.1 frames, which
            // CompleteXmlDocument relies on before overwriting it.
            if (isFdt121Frame && fieldbusInterface == "PB")
			{
                xeDtmDeviceType.AddAttribute("deviceTypeInformationPath", deviceTypeInformationPath);
			}
            xeDtmDeviceType.AddAttribute("classificationId", fdtClassificationId);

            // The device type UUID and its version belong to the FDT 1.2.1 format only.
            if (isFdt121Frame)
            {
                xeDtmDeviceType.AddAttribute("dtmDevTypeID", fdt121DtmDevTypeUuid);
                xeDtmDeviceType.AddAttribute("dtmDevTypeIDVersion", fdt121DtmDevTypeIDVersion);
            }
            return xeDtmDeviceType;
        }
        private static SXmlElement VersionInformationWithDescriptor(string name, string vendor, string version, string descriptor)
        {
            string dtmDate = null;
            return CreateVersionInformationWith(name, vendor, version, descriptor, dtmDate);
        }
        private static SXmlElement VersionInformationWithDate(string name, string vendor, string version, string date)
        {
            string dtmDescriptor = null;
            return CreateVersionInformationWith(name, vendor, version, dtmDescriptor, date);
        }
        private static SXmlElement SupportedLanguagesFrom(string supportedLanguages)
        {
            SXmlElement xeSupportedLanguages = new SXmlElement("fdt:SupportedLanguages");
            foreach (string languageId in supportedLanguages.Split(';'))
            {
                xeSupportedLanguages.AddElement("<fdt:LanguageId languageId=\"" + languageId + "\"/>");
            }
            return xeSupportedLanguages;
        }
        private static SXmlElement BusCategoriesFrom(string requiredProtocols, CommChannelInfo[] supportedCommChannels)
        {
            SXmlElement xeBusCategories = new SXmlElement("fdt:BusCategories");
            AddRequiredProtocolsTo(xeBusCategories, requiredProtocols);
            AddSupportedProtocolsTo(xeBusCategories, supportedCommChannels);
            return xeBusCategories;
        }
        private static SXmlElement DeviceIconFrom(string iconFile, string installPath)
        {
            SXmlElement xeDeviceIcon = new SXmlElement("fdt:DeviceIcon");
            xeDeviceIcon.AddAttribute("path", Path.Combine(installPath,Path.Combine("icons", iconFile)));
            return xeDeviceIcon;
        }
        private static void AddRequiredProtocolsTo(SXmlElement xeBuscategories, string requiredProtocols)
        {
            // For example, "VVO+HART" gives two tokens and therefore two required BusCategory
            // elements, each with its ID and protocol name.
            string[] protocols = requiredProtocols.Split('+');

            foreach (string protocol in protocols)
            {
                string value;
                if(KnownBusCategoryIDs.TryGetValue(protocol,out value))
                {
                    SXmlElement xeBusCategory = new SXmlElement("fdt:BusCategory");
                    xeBusCategory.AddAttribute("busCategory", value);
                    xeBusCategory.AddAttribute("busCategoryName", FdtConst.ProtocolName(value));
                    xeBusCategory.AddElement("<fdt:CommunicationTypeEntry communicationType=\"required\"/>");
                    xeBuscategories.AddElement(xeBusCategory);
                }
            }
        }
        private static void AddSupportedProtocolsTo(SXmlElement xeBuscategories, CommChannelInfo[] commChannels)
        {
            // A null or empty channel array adds nothing; otherwise each channel contributes only
            // its first supported protocol, marked as supported.
            if (commChannels != null)
            {
                if (commChannels.Length != 0)
                {
                    foreach (CommChannelInfo commChannel in commChannels)
                    {
					SXmlElement xeBusCategory = new SXmlElement("fdt:BusCategory");
					xeBusCategory.AddAttribute("busCategory", commChannel.supportedProtocols[0]);
					xeBusCategory.AddAttribute("busCategoryName", FdtConst.ProtocolName(commChannel.supportedProtocols[0]));
					xeBusCategory.AddElement("<fdt:CommunicationTypeEntry communicationType=\"supported\"/>");
					xeBuscategories.AddElement(xeBusCategory);
                    }
                }
            }
        }
        private static SXmlElement CreateVersionInformationWith(string name, string vendor, string version, string descriptor, string date)
        {
            SXmlElement xeVersionInformation = new SXmlElement("fdt:VersionInformation");
            xeVersionInformation.AddAttribute("name", name);
            xeVersionInformation.AddAttribute("vendor", vendor);
            xeVersionInformation.AddAttribute("version", version);
            // Only null leaves out the descriptor or date attribute; an empty string still writes
            // it.
            if (descriptor != null) 
                xeVersionInformation.AddAttribute("descriptor", descriptor);
            if (date != null) 
                xeVersionInformation.AddAttribute("date", date);
            
            return xeVersionInformation;
        }
    }
}
