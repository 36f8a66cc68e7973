using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
	/// <summary>
	/// Datenklasse für die Device-Revisionierung (Toolspezifisch, wird in das Projekt-File übernommen)
	/// </summary>
	public class DeviceRevisionInfos : DeviceRevisionInfosBase
	{

		#region ctor
		public DeviceRevisionInfos()
		{
			this.WithoutFieldbusDeviceRevisions = new DeviceRevisionCollection();
			this.SDIDeviceRevisions = new DeviceRevisionCollection();

			// HART
			this.HartDeviceRevisions = new DeviceRevisionCollection();
			this.SymbolTable_HART = new SymbolTable();
			this.TokenizerOptionen_HART = string.Empty;
			this. PadimSupport_HART = false;
			this. BurstModeSupport_HART = true;
			this. ImplementedCommonPracticeCommands_HART = string.Empty;
			// Defaults to HART 7 until a project file sets something else.
			this.HartRevision = 7;
			this.VvoTunnelVersion = 1;	//  HART only
			
			// HART-Sil
			this.HartSilDeviceRevisions = new DeviceRevisionCollection();
			this.SymbolTable_HARTSil = new SymbolTable();
			this.TokenizerOptionen_HARTSil = string.Empty;
			this.PadimSupport_HARTSil = false;
			this.BurstModeSupport_HARTSil = true;
			this.ImplementedCommonPracticeCommands_HARTSil = string.Empty;
			this.HartRevision_HARTSil = 7;
			this.VvoTunnelVersion_HARTSil = 1;	//  HART only

			// PA = Profibus
			this.PaDeviceRevisions = new DeviceRevisionCollection();
			this.SymbolTable_PB = new SymbolTable();
			this.TokenizerOptionen_PB = string.Empty;
			this.PadimSupport_PB = false;
			this.NumberOfFBs_PB = 0;
			// 4 is the starting slot and 80 (0x50) the starting index.
			this.BaseVvo3Slot_PB = 4;	// Wird für Profibus und für alle Feldbusse außer FF und IoLink auf 4 gesetzt
			this.BaseVvo3Index_PB = 80;	// Entspricht 0x50

			// FF = Foundation Bus
			this.FfDeviceRevisions = new DeviceRevisionCollection();
			this.SymbolTable_FF = new SymbolTable();
			this.TokenizerOptionen_FF = string.Empty;
			this.PadimSupport_FF = false;
			this.NumberOfFBs_FF = 0;

			// Modubs
			this.ModbusDeviceRevisions = new DeviceRevisionCollection();
			this.SymbolTable_Modbus = new SymbolTable();
			this.TokenizerOptionen_Modbus = string.Empty;
			this.PadimSupport_Modbus = false;

			this.ProfinetDeviceRevisions = new DeviceRevisionCollection();
			this.SymbolTable_Profinet = new SymbolTable();
			this.TokenizerOptionen_Profinet = string.Empty;
			this.PadimSupport_Profinet = false;

			// IoLink
			this.IoLinkDeviceRevisions = new DeviceRevisionCollection();
			this.SymbolTable_IoLink = new SymbolTable();
			this.TokenizerOptionen_IoLink = string.Empty;
			this.PadimSupport_IoLink = false;
			this.IoLink_StackVersion = "1.1.2";

			// EtherNet/IP
			this.EthernetIPDeviceRevisions = new DeviceRevisionCollection();
			this.SymbolTable_EthernetIP = new SymbolTable();
			this.TokenizerOptionen_EthernetIP = string.Empty;
			this.PadimSupport_EthernetIP = false;

			this.EddLibrary = new Library();
			this.EddOptions = new Options();
			this.Compression_Pictures = new PictureCompression();
		}
		#endregion

		#region Fields

		/// <summary>Device-Revisions ohne Feldbusunterstützung</summary>
		public DeviceRevisionCollection WithoutFieldbusDeviceRevisions;
		public DeviceRevisionCollection SDIDeviceRevisions;

		// HART
		public DeviceRevisionCollection HartDeviceRevisions;
		public SymbolTable SymbolTable_HART;
		public string TokenizerOptionen_HART;
		/// <summary>Unterstützung für Readable Datalogging über das ZALVAREN-Adapter-Modul (Modem E)</summary>
		public bool PadimSupport_HART;
		/// <summary>Unterstützung des Burst-Mode beim HART Master</summary>
		public bool BurstModeSupport_HART;
		/// <summary>Unterstützte HART-Common-Practice-Kommandos für den HART Master</summary>
		public string ImplementedCommonPracticeCommands_HART;
		/// <summary>Defines the HART revision level to be advertised by the device (offered by the Short Form of the DEVICE_SETUP command).
		/// Example: HartRevision=5, which means that the device will be described as being Revision 5.
		/// Remarks: This property is definied in the HART tokenizer options file ".cfc". 
		/// This is an offline value only and not reported by the device through HART communication</summary>
		public byte HartRevision;
		/// <summary>1 for "Big" devices with "VVO" parameters, 2 for compact devices with "VVO²"</summary>
		public int VvoTunnelVersion;			// HART only
		
		// HART-Sil
		public DeviceRevisionCollection HartSilDeviceRevisions;
		public SymbolTable SymbolTable_HARTSil;
		public string TokenizerOptionen_HARTSil;
		/// <summary>Unterstützung des Burst-Mode beim HART Master</summary>
		public bool BurstModeSupport_HARTSil;
		/// <summary>Unterstützte HART-Common-Practice-Kommandos für den HART Master</summary>
		public string ImplementedCommonPracticeCommands_HARTSil;
		/// <summary>Unterstützung für Readable Datalogging über das ZALVAREN-Adapter-Modul (Modem E)</summary>
		public bool PadimSupport_HARTSil;
		/// <summary>Defines the HART revision level to be advertised by the device (offered by the Short Form of the DEVICE_SETUP command).
		/// Example: HartRevision=5, which means that the device will be described as being Revision 5.
		/// Remarks: This property is definied in the HART tokenizer options file ".cfc". 
		/// This is an offline value only and not reported by the device through HART communication</summary>
		public byte HartRevision_HARTSil;
		/// <summary>1 for "Big" devices with "VVO" parameters, 2 for compact devices with "VVO²"</summary>
		public int VvoTunnelVersion_HARTSil;			// HART only
		
		// PA = Profibus
		public DeviceRevisionCollection PaDeviceRevisions;
		public SymbolTable SymbolTable_PB;
		public string TokenizerOptionen_PB;
		public bool PadimSupport_PB;
		/// <summary>NumberOfFBs (neu seit rev9) 0 for no FB, 1 for A,C und 2 for A,B,C,D</summary>
		public int NumberOfFBs_PB;
		public int BaseVvo3Slot_PB;	// Wird für Profibus und für alle Feldbusse außer FF und IoLink auf 4 gesetzt
		public int BaseVvo3Index_PB;	// Entspricht 0x50

		// FF = Foundation Bus
		public DeviceRevisionCollection FfDeviceRevisions;
		public SymbolTable SymbolTable_FF;
		public string TokenizerOptionen_FF;
		public bool PadimSupport_FF;
		/// <summary>NumberOfFBs (neu seit rev9) 0 for no FB, 1 for A,C und 2 for A,B,C,D</summary>
		public int NumberOfFBs_FF;
		public string Filenname_Symboltabelle_FF; // Datei für FF revision 7 gerätespezifischerZugriff für HFF

		// Modubs
		public DeviceRevisionCollection ModbusDeviceRevisions;
		public SymbolTable SymbolTable_Modbus;
		public string TokenizerOptionen_Modbus;
		public bool PadimSupport_Modbus;
		// Profinet
		public DeviceRevisionCollection ProfinetDeviceRevisions;
		public SymbolTable SymbolTable_Profinet;
		public string TokenizerOptionen_Profinet;
		public bool PadimSupport_Profinet;
		
		// EthernetIP
		public DeviceRevisionCollection EthernetIPDeviceRevisions;
		public SymbolTable SymbolTable_EthernetIP;
		public string TokenizerOptionen_EthernetIP;
		public bool PadimSupport_EthernetIP;

		// IoLink
		public DeviceRevisionCollection IoLinkDeviceRevisions;
		public SymbolTable SymbolTable_IoLink;
		public string TokenizerOptionen_IoLink;
		public bool PadimSupport_IoLink;
		public string IoLink_StackVersion;

		public Library EddLibrary;

		/// <summary>Some options for generation the EDD descriptions.</summary>
		public Options EddOptions;

		/// <summary>Bildkompression für die Ausgabe der EDD-Grafiken</summary>
		public PictureCompression Compression_Pictures;

		#endregion
		
	}

	/// <summary>
	/// Device-Revisions der unterstützen Feldbusse
	/// </summary>
	public class DeviceRevision
	{
		#region ctor
		public DeviceRevision()
		{
			// "*" makes a new revision apply to every subdevice type in the firmware lookups.
			this.subDeviceTypeId = "*";
			this.revision = 1;
			this.fromFirmwareVersion = 0;
			this.vvoCommunicationRevision = 0;
			this.fieldbusCommunicationRevision = 0;
			this.useForEddBuild = false;
			this.stdLib = string.Empty;
		}
		#endregion

		#region Fields
		private string subDeviceTypeId;
		private Int32 revision;
		private Int32 fromFirmwareVersion;
		private Int32 vvoCommunicationRevision;
		private Int32 fieldbusCommunicationRevision;
		private bool useForEddBuild;
		private string stdLib;
		#endregion

		#region XML-Properties
		[XmlAttribute]
		public string SubDeviceTypeId
		{
			get { return subDeviceTypeId; }
			set { subDeviceTypeId = value; }
		}

		[XmlAttribute]
		public Int32 Revision
		{
			get { return revision; }
			set { revision = value; }
		}

		[XmlAttribute]
		public Int32 FromFirmwareVersion
		{
			get { return fromFirmwareVersion; }
			set { fromFirmwareVersion = value; }
		}

		/// <summary>Number of VVO² communication protocol revision, where this
		/// Device revision is used (Minor-Version of VVO²)
		/// </summary>
		[XmlAttribute]
		public Int32 VvoCommunicationRevision
		{
			get { return vvoCommunicationRevision; }
			set { vvoCommunicationRevision = value; }
		}

		[XmlAttribute]
		public Int32 FieldbusCommunicationRevision
		{
			get { return fieldbusCommunicationRevision; }
			set { fieldbusCommunicationRevision = value; }
		}

		[XmlAttribute]
		public bool UseForEddBuild
		{
			get { return useForEddBuild; }
			set { useForEddBuild = value; }
		}
		[XmlAttribute]
		public string StdLib
		{
			get { return stdLib; }
			set { stdLib = value; }
		}

		#endregion
	}

	public class Library
	{
		private string sourcepfad;
		private string ddCodeLibraryPrefix;

		public Library()
		{
			this.ddCodeLibraryPrefix = string.Empty;
		}

		[XmlAttribute]
		public string Sourcepfad
		{
			get { return sourcepfad; }
			set { sourcepfad = value; }
		}
		[XmlAttribute]
		public string DDCodeLibraryPrefix
		{
			get { return ddCodeLibraryPrefix; }
			set { ddCodeLibraryPrefix = value; }
		}

	}
	public class Options
	{
		bool packedAiTb;
		bool zeroTerminatedStrings;

		public Options()
		{
			this.packedAiTb = true;
			this.zeroTerminatedStrings = false;
		}

		[XmlAttribute]
		public bool PackedAiTb
		{
			get { return packedAiTb; }
			set { packedAiTb = value; }
		}
		[XmlAttribute]
		public bool ZeroTerminatedStrings
		{
			get { return zeroTerminatedStrings; }
			set { zeroTerminatedStrings = value; }
		}
	}


	public class SymbolTable
	{
		private string path;
		private string filenname;

		public SymbolTable()
		{
			this.path = string.Empty;
			this.filenname = string.Empty;
		}

		[XmlAttribute]
		public string Path
		{
			get { return path; }
			set { path = value; }
		}
		[XmlAttribute]
		public string Filename
		{
			get { return filenname; }
			set { filenname = value; }
		}

	}

	public class PictureCompression
	{
		#region ctor
		public PictureCompression()
		{
			// The defaults give thumbnails 60 and page pictures 100.
			this.compression_Thumbnails = 60;
			this.compression_PagePictures = 100;
		}
		#endregion


		#region Fields
		private int compression_Thumbnails;
		private int compression_PagePictures;
		#endregion

		#region XML-Properties
		[XmlAttribute]
		public int Compression_Thumbnails
		{
			get { return compression_Thumbnails; }
			set { compression_Thumbnails = value; }
		}
		[XmlAttribute]
		public int Compression_PagePictures
		{
			get { return compression_PagePictures; }
			set { compression_PagePictures = value; }
		}
		#endregion
	}

	public class DeviceRevisionCollection : List<DeviceRevision>
	{
		/// <summary>
		/// Gibt Item für den EDD-Buld zurück, das für den gewünschten DeviceRevision gilt (falls vorhanden, null sonst)
		/// </summary>
		/// <param name="deviceRevision">Device-Revision, für die eine passende Device-Revision gesucht wird</param>
		/// <returns></returns>
		public DeviceRevision GetItemForEddBuildByDeviceRevision(Int32 deviceRevision)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].Revision == deviceRevision)
				{
					// Entries with the right revision but UseForEddBuild false are skipped, so the
					// result is the first one flagged for the build.
					if (this[i].UseForEddBuild)
						return this[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Gibt Device Revision mit der gewünschten Firmwareversion zurück (falls vorhanden, null sonst)
		/// </summary>
		/// <param name="fromFirmwareversion">Firmwareversion, die gesucht wird</param>
		/// <returns></returns>
		public DeviceRevision GetDeviceRevisionByFromFirmwareVersion(int fromFirmwareversion)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].FromFirmwareVersion == fromFirmwareversion)
					return this[i];
			}
			return null;	// Elemnt nicht gefunden
		}

		public DeviceRevisionCollection GetItemsByDeviceRevision(int deviceRevision)
		{
			DeviceRevisionCollection collection = new DeviceRevisionCollection();
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].Revision == deviceRevision)
				{
					collection.Add(this[i]);
				}
			}
			return collection;
		}
		
		/// <summary>
		/// Ermittelt die höchste Device-Revisionsnummer und gibt diese zurück
		/// </summary>
		/// <returns></returns>
		public int GetHighestDeviceRevision()
		{
			// An empty list or one holding only revisions at or below 0 returns 0.
			int highestDeviceRevision = 0;
			for (int i = 0; i < this.Count; i++ )
			{
				if (this[i].Revision > highestDeviceRevision)
				    highestDeviceRevision = this[i].Revision;
			}

			return highestDeviceRevision;
		}


		/// <summary>
		/// Gibt den korrekten VVO-Communication-Revision (vom Device im Oper-Mode nicht verwendet) anhand 
		/// der angegebenen Firmware-Version zurück.
		/// </summary>
		/// <param name="firmwareVersion">Aktuelle Firmware-Version</param>
		/// <returns></returns>
		public int GetVvoRevisionByFirmwareVersion(int firmwareVersion, string subDeviceTypeId)
		{
			// Result is never below 1, even with an empty list or no matching entry.
			int vvoRevision = 1;	// Vorbesetzen mit erstem Eintrag (für alle Geräte)
			for (int i = 0; i < this.Count; i++)
			{
				// An entry counts once the firmware has reached its FromFirmwareVersion; list
				// order is irrelevant because the highest VVO revision wins.
				if (firmwareVersion >= this[i].FromFirmwareVersion )
				{
					int currentVvoRevision = this[i].VvoCommunicationRevision;	// Vvo-Revision für aktuelle Firmware
					string currentSubDeviceType = this[i].SubDeviceTypeId;		// gerätetyp, wo diese Revision gilt ($) für alle
					bool useCurrentRevision = false;							// Diese Revision für das derzeit ausgewählte Gerät zu verwenden
					// An empty or "*" subtype matches every device, otherwise the exact subtype is
					// required.
					if (currentSubDeviceType == "" || currentSubDeviceType == "*" || currentSubDeviceType == subDeviceTypeId)
						useCurrentRevision = true;
					// Example: entries (from 100, vvo 2, "*") and (from 200, vvo 3, "A"); firmware
					// 250 with subtype "A" gives 3, with subtype "B" gives 2, firmware 50 gives 1.
					if (currentVvoRevision > vvoRevision && useCurrentRevision)
						vvoRevision = currentVvoRevision;
				}
			}
			return vvoRevision;
		}

		/// <summary>
		/// Gibt den kompletten Info-Satz anhand der EDD-Firmware zurück. Also alle Informationen, welche
		/// Revisionsversion von DD (Device-Revision) und Gerät (FeldbusCommunicationrevision) nun zu verwenden
		/// ist.
		/// </summary>
		/// <param name="firmwareVersion">Firmwareversion, für die eine Device-Revision gewünscht wird</param>
		/// <returns></returns>
		public DeviceRevision GetDeviceRevisionInfoByFirmwareVersionAndSubDeviceType(int firmwareVersion, string subDeviceTypeId)
		{
			int vvoRevision = 1;	// Vorbesetzen mit erstem Eintrag (für alle Geräte)
			int deviceInfoNum = -1;	// Liste-Element
			for (int i = 0; i < this.Count; i++)
			{
				if (firmwareVersion >= this[i].FromFirmwareVersion)
				{
					int currentVvoRevision = this[i].VvoCommunicationRevision;	// Vvo-Revision für aktuelle Firmware
					string currentSubDeviceType = this[i].SubDeviceTypeId;		// gerätetyp, wo diese Revision gilt ($) für alle
					bool useCurrentRevision = false;							// Diese Revision für das derzeit ausgewählte Gerät zu verwenden
					if (currentSubDeviceType == "" || currentSubDeviceType == "*" || currentSubDeviceType == subDeviceTypeId)
						useCurrentRevision = true;
					// Strictly greater, so among ties the earliest entry stays, and entries with
					// VVO revision 1 or less are never picked.
					if (currentVvoRevision > vvoRevision && useCurrentRevision)
					{
						vvoRevision = currentVvoRevision;
						deviceInfoNum = i;
					}
				}
			}
			if (deviceInfoNum > -1)
				return this[deviceInfoNum];
			else
				return null;

		}

	}


	/// <summary>
	/// Datenklasse für die Device-Revisionierung (Toolspezifisch, wird in das Projekt-File übernommen)
	/// </summary>
	public class DeviceRevisionInfosBase
	{

		#region ctor
		public DeviceRevisionInfosBase()
		{
			this.Note = "";
			// -1 marks the revision without fieldbus as not set, while every bus starts at 1.
			this.WithoutFieldbusDeviceRevision = -1;
			this.WithoutFieldbusDDRevision = -1;
			this.WithoutFieldbusDDVariant = -1;

			// HART
			this.HartDeviceRevision = 1;
			this.HartDDRevision = 1;
			this.HartDDVariant = 1;

			// HART-Sil
			this.HartSilDeviceRevision = 1;
			this.HartSilDDRevision = 1;
			this.HartSilDDVariant = 1;

			// Profibus
			this.PaDeviceRevision = 1;
			this.PaDDRevision = 1;
			this.PaDDVariant = 1;

			// Foundation
			this.FfDeviceRevision = 1;
			this.FfDDRevision = 1;
			this.FfDDVariant = 1;

			// Modbus
			this.ModbusDeviceRevision = 1;
			this.ModbusDDRevision = 1;
			this.ModbusDDVariant = 1;

			// IoLink
			this.IoLinkDeviceRevision = 1;
			this.IoLinkDDRevision = 1;
			this.IoLinkDDVariant = 1;

			// Profinet
			this.ProfinetDeviceRevision = 1;
			this.ProfinetDDRevision = 1;
			this.ProfinetDDVariant = 1;

			// EthernetIP
			this.EthernetIPDeviceRevision = 1;
			this.EthernetIPDDRevision = 1;
			this.EthernetIPDDVariant = 1;


		}
		#endregion
		#region Fields
		/// <summary>Zusatz für den Anwender, wenn z.B. noch was zu beachten ist</summary>
		public String Note;

		// Device-Revision ohne Feldbusunterstützung
		/// <summary>ID der Geräte-Revision (Projektspezifisch -> existiert im Projekt-File)</summary>
		public Int32 WithoutFieldbusDeviceRevision;
		/// <summary>DD-Revsion ohne Feldbusuntersützung (angezeigt im Projektexplorer + Parametereditor)</summary>
		public Int32 WithoutFieldbusDDRevision;
		/// <summary>DD-Variante ohne Feldbusunterstützung</summary>
		public Int32 WithoutFieldbusDDVariant;

		// Device Revision for HART
		/// <summary>ID der Geräte-Revision (Projektspezifisch -> existiert im Projekt-File)</summary>
		public Int32 HartDeviceRevision;
		/// <summary>DD-Revision des Gerätes</summary>
		public Int32 HartDDRevision;
		/// <summary>DD-Variante des Gerätes</summary>
		public Int32 HartDDVariant;

		// Device Revision for HART-Sil
		/// <summary>ID der Geräte-Revision (Projektspezifisch -> existiert im Projekt-File)</summary>
		public Int32 HartSilDeviceRevision;
		/// <summary>DD-Revision des Gerätes</summary>
		public Int32 HartSilDDRevision;
		/// <summary>DD-Variante des Gerätes</summary>
		public Int32 HartSilDDVariant;
		
		// Device Revision for Profibus
		/// <summary>ID der Geräte-Revision (Projektspezifisch -> existiert im Projekt-File)</summary>
		public Int32 PaDeviceRevision;
		/// <summary>DD-Revision des Gerätes</summary>
		public Int32 PaDDRevision;
		/// <summary>DD-Variante des Gerätes</summary>
		public Int32 PaDDVariant;

		// Device Revision for FF
		/// <summary>ID der Geräte-Revision (Projektspezifisch -> existiert im Projekt-File)</summary>
		public Int32 FfDeviceRevision;
		/// <summary>DD-Revision des Gerätes</summary>
		public Int32 FfDDRevision;
		/// <summary>DD-Variante des Gerätes</summary>
		public Int32 FfDDVariant;

		// Device Revision for Modbus
		/// <summary>ID der Geräte-Revision (Projektspezifisch -> existiert im Projekt-File)</summary>
		public Int32 ModbusDeviceRevision;
		/// <summary>DD-Revision des Gerätes</summary>
		public Int32 ModbusDDRevision;
		/// <summary>DD-Variante des Gerätes</summary>
		public Int32 ModbusDDVariant;

		// Device Revision for IoLink
		/// <summary>ID der Geräte-Revision (Projektspezifisch -> existiert im Projekt-File)</summary>
		public Int32 IoLinkDeviceRevision;
		/// <summary>DD-Revision des Gerätes</summary>
		public Int32 IoLinkDDRevision;
		/// <summary>DD-Variante des Gerätes</summary>
		public Int32 IoLinkDDVariant;

        // Device Revision for Profinet
        /// <summary>ID der Geräte-Revision (Projektspezifisch -> existiert im Projekt-File)</summary>
        public Int32 ProfinetDeviceRevision;
        /// <summary>DD-Revision des Gerätes</summary>
        public Int32 ProfinetDDRevision;
        /// <summary>DD-Variante des Gerätes</summary>
        public Int32 ProfinetDDVariant;

		// Device Revision for EthernetIP
		/// <summary>ID der Geräte-Revision (Projektspezifisch -> existiert im Projekt-File)</summary>
		public Int32 EthernetIPDeviceRevision;
		/// <summary>DD-Revision des Gerätes</summary>
		public Int32 EthernetIPDDRevision;
		/// <summary>DD-Variante des Gerätes</summary>
		public Int32 EthernetIPDDVariant;

		#endregion
	}
}
