/*
 * Lazily loads reference data sets for a DtmContext, such as error codes, picture and label infos,
 * flume tables, applications, event labels and enums, transactions and a Modbus register map. Each
 * set comes either from XML or JSON files in the "xml" folder under DtmPath, or, when a resource
 * path is given, from a stream opened through a static delegate: gzip-compressed XML for most sets
 * and uncompressed text for the Modbus map. Each provider subclass supplies both load routines,
 * and the base class's GetData picks one, caches the result and stops retrying after a null
 * result. InitAll4Dtm puts one file-based provider of each kind on the context. The file also
 * holds a case-insensitive list of block parameters and helpers that start an external data
 * importer on a background worker.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Diagnostics;

using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{	
	
	/// <summary>
	/// List of block parameters with lookup by name that ignores case; by-name access always acts
	/// on the first entry with a matching name, and every name and stored Name must be non-null for
	/// the comparison to run.
	/// </summary>
	public class BlockParameterCollection : List<BlockParameter>
	{
		public BlockParameter this[string name]
		{
			get
			{
				return GetItemByName(name);
			}
			// Replaces the first entry whose name matches ignoring case, or appends when none
			// matches, so setting never creates a duplicate of a name.
			set
			{
				for (int i = 0; i < this.Count; i++)
				{
					if (this[i].Name.ToUpper() == name.ToUpper())
					{
						this[i] = value;
						return;
					}
				}
				
				this.Add(value);
			}
		}
		/// <summary>
		/// Returns the first entry whose name matches ignoring case, e.g. "level" finds an entry
		/// named "LEVEL", or null when no entry matches.
		/// </summary>
		public BlockParameter GetItemByName(string name)
		{
			for (int i = 0; i < this.Count; i++)
			{
				// Lookup ignores case, the same way the setter compares names.
				if (this[i].Name.ToUpper() == name.ToUpper())
				{
					return this[i];
				}
			}
			return null;
		}
	}
	
	
	#region Resource provider
	/// <summary>
	/// Base for the lazy data providers: the constructor fixes the source mode, GetData loads at
	/// most once per success, and subclasses only fill _data inside their load routines.
	/// </summary>
	public abstract class DataResourceProviderBase : IDataResourceProvider
	{
		protected abstract void LoadData4Dtm();
		protected abstract void LoadData4App();
		
		protected DtmContext _context;
		/// <summary>
		/// Cached result of the last load; it stays null until a load succeeds or a subclass
		/// SetData call fills it.
		/// </summary>
		protected object _data = null;
		/// <summary>
		/// Set to false after a load that left _data null, so later GetData calls return null at
		/// once instead of loading again.
		/// </summary>
		protected bool _isAvailable = true;
		protected string _resourcePath = null;
		protected bool _isApp = true;
		
		public DataResourceProviderBase(DtmContext context, string resPath)
		{
			_context = context;
			_resourcePath = resPath;
			// A non-null resource path selects stream loading; a null path, as in every provider
			// created by InitAll4Dtm, selects loading from files under DtmPath.
			_isApp = (_resourcePath != null);
		}
		
		/// <summary>
		/// Runs the mode's load routine only while nothing is cached and no earlier load has come
		/// back empty, then returns the cached object, which may be null.
		/// </summary>
		public object GetData()
		{
			if (_data == null && _isAvailable)
			{
				if (_isApp)
				{
					LoadData4App();
				}
				else
				{
					LoadData4Dtm();
				}
				
				// Recorded only when the load returns normally; if a load routine throws,
				// _isAvailable stays true and the next call tries again.
				_isAvailable = (_data != null);
			}
			return _data;
		}
		
		#region Static Functions
		
		/// <summary>
		/// Opens a stream for a resource path in stream mode. It must be assigned before any
		/// provider with a resource path calls GetData, because the load routines invoke it without
		/// a null check; a null stream it returns is handled by each provider.
		/// </summary>
		public static Func<string, Stream> GetStreamOfFileFunc { get; set; }
		
		
		
		/// <summary>
		/// Replaces all nine providers on the context with new file-based instances, which drops
		/// any data they had cached.
		/// </summary>
		public static void InitAll4Dtm(DtmContext co)
		{
			co.DeviceErrorCodes = new DataResourceProvider4DeviceErrorCodes(co);
			co.AllPictureLabelInfos = new DataResourceProvider4AllPictureLabelInfos(co);
			co.PictureInfos = new DataResourceProvider4PictureInfos(co);
			co.IscoParshalFlumes = new DataResourceProvider4IscoParshalFlumes(co);
			co.MetApplications = new DataResourceProvider4MetApplications(co);
			co.EventListLabels = new DataResourceProvider4EventListLabels(co);
			co.EventListEnums = new DataResourceProvider4EventListEnums(co);
			co.TransactionsList = new DataResourceProvider4Transactions(co);
			co.ModbusRegister = new DataResourceProvider4ModbusRegister(co);

		}
		
		#endregion Static Functions
	}
	
	public class DataResourceProvider4DeviceErrorCodes : DataResourceProviderBase
	{
		public DataResourceProvider4DeviceErrorCodes(DtmContext co, string resPath = null)
			: base(co, resPath)
		{
					
		}
		
		/// <summary>
		/// Reads DeviceErrorCodes_&lt;family&gt;.xml; a failed read is reported through the context
		/// and leaves _data null, so the provider is then marked unavailable.
		/// </summary>
		protected override void LoadData4Dtm()
		{
			string xmlFamilyName = _context.DtmFamily;
			// Replaces each "23" in the family name with "3", e.g. "AB23" becomes "AB3".
			xmlFamilyName = xmlFamilyName.Replace("23", "3");
			
			// A non-empty DeviceTypeId overrides the name taken from DtmFamily completely, so the
			// replacement above only matters when the id is empty.
			if (_context.DeviceTypeId != "")
			{
				ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(_context.DeviceTypeId);
				xmlFamilyName = subDevId.FamilyName;
			}
			
			DeviceErrorCodes xDeviceErrorCodes = null;
			
			try
			{
				xDeviceErrorCodes = (DeviceErrorCodes)GenericSerialization.ReadObjectFromXml(
					Path.Combine(_context.DtmPath, Path.Combine("xml", "DeviceErrorCodes_" + xmlFamilyName + ".xml")),
						typeof(DeviceErrorCodes));
			}
			catch (Exception exc)
			{
				_context.OnError(exc.Message);
			}
			
			_data = xDeviceErrorCodes;
		}
		
		/// <summary>
		/// Stream mode never leaves _data null: a missing stream or a failed deserialization stores
		/// an empty DeviceErrorCodes, so GetData keeps returning that empty object.
		/// </summary>
		protected override void LoadData4App()
		{
			using (Stream s = DataResourceProviderBase.GetStreamOfFileFunc(this._resourcePath))
			{
				if (s != null)
				{
					// Disposing the GZipStream also disposes the stream it wraps, before the outer
					// using disposes it again.
					using (var stream = new GZipStream(s, CompressionMode.Decompress))
					{
						var xmlS = new XmlSerializer(typeof(DeviceErrorCodes));
						try
						{
							_data = (DeviceErrorCodes)xmlS.Deserialize(stream);;
						}
						catch (Exception exc)
						{
							Debug.WriteLine(exc.Message);
							_data = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceErrorCodes();
						}
					}
				}
				else
				{
					_data = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceErrorCodes();
				}
			}
		}
	}
	
	public partial class DataResourceProvider4PictureInfos : DataResourceProviderBase
	{
		public DataResourceProvider4PictureInfos(DtmContext co, string resPath = null)
			: base(co, resPath)
		{
		}
		
		/// <summary>
		/// No try/catch here, so a read failure propagates out of GetData and the provider stays
		/// available for another attempt.
		/// </summary>
		protected override void LoadData4Dtm()
		{
			string filepath = Path.Combine(_context.DtmPath, Path.Combine("xml", "PictureInfos.xml"));
			_data = (PictureInfos)GenericSerialization.ReadObjectFromXml(filepath, System.Text.Encoding.UTF8, typeof(PictureInfos));
		}
		
		/// <summary>
		/// A missing stream or a failed deserialization leaves _data null, which GetData then
		/// records as unavailable.
		/// </summary>
		protected override void LoadData4App()
		{
			using (Stream s = DataResourceProviderBase.GetStreamOfFileFunc(this._resourcePath))
			{
				if (s != null)
				{
					using (var stream = new GZipStream(s, CompressionMode.Decompress))
					{
						try
						{
							_data = (PictureInfos)new XmlSerializer(typeof(PictureInfos)).Deserialize(stream);
						}
						catch (Exception exc)
						{
							Debug.WriteLine(exc.Message);
						}
					}
				}
			}
		}
	}
	
	public class DataResourceProvider4AllPictureLabelInfos : DataResourceProviderBase
	{
		public DataResourceProvider4AllPictureLabelInfos(DtmContext co, string resPath = null)
			: base(co, resPath)
		{
		}
		
		/// <summary>
		/// Same file pattern as PictureInfos: exceptions reach the GetData caller.
		/// </summary>
		protected override void LoadData4Dtm()
		{
			string filepath = Path.Combine(_context.DtmPath, Path.Combine("xml", "PictureLabelInfos.xml"));
			AllPictureLabelInfos xAllPictureLabelInfos =
				(AllPictureLabelInfos)GenericSerialization.ReadObjectFromXml(filepath, System.Text.Encoding.UTF8, typeof(AllPictureLabelInfos));
			_data = xAllPictureLabelInfos;
		}
		
		/// <summary>
		/// A null stream or a deserialization error leaves _data null; the return in the catch only
		/// ends the method early.
		/// </summary>
		protected override void LoadData4App()
		{
			using (Stream s = DataResourceProviderBase.GetStreamOfFileFunc(this._resourcePath))
			{
				if (s != null)
				{
					using (var stream = new GZipStream(s, CompressionMode.Decompress))
					{
						var xmlS = new XmlSerializer(typeof(AllPictureLabelInfos));
						try
						{
							_data = (AllPictureLabelInfos)xmlS.Deserialize(stream);
						}
						catch (Exception exc)
						{
							Debug.WriteLine(exc.Message);
							return;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Injects data from outside and re-enables the provider, which also undoes an earlier
		/// failed load; GetData then returns this object without loading.
		/// </summary>
		public void SetData(AllPictureLabelInfos infos)
		{
			_data = infos;
			_isAvailable = true;
		}
	}
	
	public class DataResourceProvider4IscoParshalFlumes : DataResourceProviderBase
	{
		public DataResourceProvider4IscoParshalFlumes(DtmContext co, string resPath = null)
			: base(co, resPath)
		{
		}
		
		/// <summary>
		/// Exceptions from the read are not caught and reach the GetData caller.
		/// </summary>
		protected override void LoadData4Dtm()
		{
			string pathToFile = Path.Combine(_context.DtmPath,
			                                 Path.Combine("xml", "IscoParshalFlumes.xml"));
			FlowChannelList flowChannelList = (FlowChannelList)GenericSerialization
				                                .ReadObjectFromXml(pathToFile,
				                                                   System.Text.Encoding.UTF8,
				                                                   typeof(FlowChannelList));
			
			_data = flowChannelList;
		}
		
		/// <summary>
		/// A null stream or a failed deserialization leaves _data null, so the provider is marked
		/// unavailable.
		/// </summary>
		protected override void LoadData4App()
		{
			using (Stream s = DataResourceProviderBase.GetStreamOfFileFunc(this._resourcePath))
			{
				if (s != null)
				{
					using (var stream = new GZipStream(s, CompressionMode.Decompress))
					{
						var xmlS = new XmlSerializer(typeof(FlowChannelList));
						try
						{
							_data = (FlowChannelList)xmlS.Deserialize(stream);
						}
						catch (Exception exc)
						{
							Debug.WriteLine(exc.Message);
							return;
						}
					}
				}
			}
		}
	}
	
	public class DataResourceProvider4MetApplications : DataResourceProviderBase
	{
		public DataResourceProvider4MetApplications(DtmContext co, string resPath = null)
			: base(co, resPath)
		{
		}
		
		/// <summary>
		/// The file name is fixed and does not depend on family or device type; read errors
		/// propagate to the GetData caller.
		/// </summary>
		protected override void LoadData4Dtm()
		{
			_data = (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.MetApplications)GenericSerialization.ReadObjectFromXml(
				Path.Combine(_context.DtmPath, Path.Combine("xml", "Application_Met-v2G1.xml")),
				Encoding.UTF8, 
				typeof(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.MetApplications)
			);		
		}
		
		/// <summary>
		/// A null stream or a failed deserialization leaves _data null, so GetData then marks the
		/// provider unavailable.
		/// </summary>
		protected override void LoadData4App()
		{
			using (Stream s = DataResourceProviderBase.GetStreamOfFileFunc(this._resourcePath))
			{
				if (s != null)
				{
					using (var stream = new GZipStream(s, CompressionMode.Decompress))
					{
						var xmlS = new XmlSerializer(typeof(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.MetApplications));
						try
						{
							_data = (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.MetApplications)xmlS.Deserialize(stream);
						}
						catch (Exception exc)
						{
							Debug.WriteLine(exc.Message);
							return;
						}
					}
				}
			}
		}
	}
	
	public class DataResourceProvider4EventListLabels : DataResourceProviderBase
	{
		public DataResourceProvider4EventListLabels(DtmContext co, string resPath = null)
			: base(co, resPath)
		{
		}
		
		/// <summary>
		/// Picks the labels file from the family name and, when DeviceTypeId is set, the bus type
		/// name taken from it.
		/// </summary>
		protected override void LoadData4Dtm()
		{
			string busType = "";
			string xmlFamilyName = _context.DtmFamily;
			xmlFamilyName = xmlFamilyName.Replace("23", "3");
			
			if (_context.DeviceTypeId != "")
			{
				ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(_context.DeviceTypeId);
				xmlFamilyName = subDevId.FamilyName;
				busType = subDevId.BusTypeName;
			}
			
			EventListLabels xEventListLabels = null;
			
			try
			{
				// Bluetooth devices use only the family file; every other bus type, including the
				// empty one used when DeviceTypeId is empty, first tries
				// EventListLabels_<family>_<bus>.xml. With an empty bus type the first name tried
				// is EventListLabels_<family>_.xml.
				if (busType == "Bluetooth")
					xEventListLabels = (EventListLabels)GenericSerialization.ReadObjectFromXml(
						Path.Combine(_context.DtmPath, Path.Combine("xml", "EventListLabels_" + xmlFamilyName + ".xml")),
						typeof(EventListLabels));
				else
				{
					xEventListLabels = (EventListLabels)GenericSerialization.ReadObjectFromXml(
						Path.Combine(_context.DtmPath, Path.Combine("xml", "EventListLabels_" + xmlFamilyName + "_" + busType + ".xml")),
						typeof(EventListLabels));
					
					// The family-only fallback runs only when the first read returns null; an
					// exception from the first read goes straight to the catch and skips it.
					if (xEventListLabels == null)
						xEventListLabels = (EventListLabels)GenericSerialization.ReadObjectFromXml(
							Path.Combine(_context.DtmPath, Path.Combine("xml", "EventListLabels_" + xmlFamilyName + ".xml")),
							typeof(EventListLabels));
				}
			}
			catch (Exception exc)
			{
				_context.OnError(exc.Message);
			}
			
			_data = xEventListLabels;
		}
		
		/// <summary>
		/// As with error codes, a missing stream or a failed deserialization stores an empty
		/// EventListLabels, so _data is never null in stream mode.
		/// </summary>
		protected override void LoadData4App()
		{
			using (Stream s = DataResourceProviderBase.GetStreamOfFileFunc(this._resourcePath))
			{
				if (s != null)
				{
					using (var stream = new GZipStream(s, CompressionMode.Decompress))
					{
						var xmlS = new XmlSerializer(typeof(EventListLabels));
						try
						{
							_data = (EventListLabels)xmlS.Deserialize(stream);;
						}
						catch (Exception exc)
						{
							Debug.WriteLine(exc.Message);
							_data = new EventListLabels();
						}
					}
				}
				else
				{
					_data = new EventListLabels();
				}
			}
		}
	}
	
	public class DataResourceProvider4EventListEnums : DataResourceProviderBase
	{
		public DataResourceProvider4EventListEnums(DtmContext co, string resPath = null)
			: base(co, resPath)
		{
		}
		
		/// <summary>
		/// Chooses the enums file by checking which one exists rather than by whether a read fails.
		/// </summary>
		protected override void LoadData4Dtm()
		{
			string xmlFamilyName = _context.DtmFamily;
			xmlFamilyName = xmlFamilyName.Replace("23", "3");
			string busType = "";
			
			if (_context.DeviceTypeId != "")
			{
				ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(_context.DeviceTypeId);
				xmlFamilyName = subDevId.FamilyName;
				busType = subDevId.BusTypeName;
			}
			SelectionLists xEventListEnums = null;
			
			
			
			try
			{
				// Prefers Enums_<family>_<bus>.xml, then Enums_<family>.xml. If neither exists,
				// _data stays null and the provider becomes unavailable; read errors are reported
				// through the context.
				if (File.Exists(Path.Combine(_context.DtmPath, Path.Combine("xml", "Enums_" + xmlFamilyName + "_" + busType + ".xml"))))
					xEventListEnums =
						(SelectionLists)GenericSerialization.ReadObjectFromXml(Path.Combine(_context.DtmPath,
						                                                                    Path.Combine("xml", "Enums_" + xmlFamilyName + "_" + busType + ".xml")),
						                                                       typeof(SelectionLists));
				else if (File.Exists(Path.Combine(_context.DtmPath, Path.Combine("xml", "Enums_" + xmlFamilyName + ".xml"))))
					xEventListEnums =
						(SelectionLists)GenericSerialization.ReadObjectFromXml(Path.Combine(_context.DtmPath,
						                                                                    Path.Combine("xml", "Enums_" + xmlFamilyName + ".xml")),
						                                                       typeof(SelectionLists));
				else
					xEventListEnums = null;
			}
			catch (Exception exc)
			{
				_context.OnError(exc.Message);
			}
			
			_data = xEventListEnums;
		}
		
		/// <summary>
		/// A missing stream or a failed deserialization stores an empty SelectionLists, so stream
		/// mode always returns an object.
		/// </summary>
		protected override void LoadData4App()
		{
			using (Stream s = DataResourceProviderBase.GetStreamOfFileFunc(this._resourcePath))
			{
				if (s != null)
				{
					using (var stream = new GZipStream(s, CompressionMode.Decompress))
					{
						var xmlS = new XmlSerializer(typeof(SelectionLists));
						try
						{
							_data = (SelectionLists)xmlS.Deserialize(stream);
						}
						catch (Exception exc)
						{
							Debug.WriteLine(exc.Message);
							_data = new SelectionLists();
						}
					}
				}
				else
				{
					_data = new SelectionLists();
				}
			}
		}
	}
	
	public class DataResourceProvider4Transactions : DataResourceProviderBase
	{
		public DataResourceProvider4Transactions(DtmContext co, string resPath = null)
			: base(co, resPath)
		{
		}
		
		/// <summary>
		/// Unlike the family-based providers, the file name uses DeviceTypeId as it is, e.g. id
		/// "X1" gives Transaction_X1.xml and an empty id gives Transaction_.xml; read errors
		/// propagate.
		/// </summary>
		protected override void LoadData4Dtm()
		{
			_data = (Transactions)GenericSerialization
				.ReadObjectFromXml(Path.Combine(_context.DtmPath,
				                                Path.Combine("xml", "Transaction_" +
				                                             _context.DeviceTypeId + ".xml")),
				                   System.Text.Encoding.UTF8,
				                   typeof(Transactions));
		}
		
		/// <summary>
		/// A null stream or a failed deserialization leaves _data null, and GetData then marks the
		/// provider unavailable.
		/// </summary>
		protected override void LoadData4App()
		{
			using (Stream s = DataResourceProviderBase.GetStreamOfFileFunc(this._resourcePath))
			{
				if (s != null)
				{
					using (var stream = new GZipStream(s, CompressionMode.Decompress))
					{
						var xmlS = new XmlSerializer(typeof(Transactions));
						try
						{
							_data = (Transactions)xmlS.Deserialize(stream);
						}
						catch (Exception exc)
						{
							Debug.WriteLine(exc.Message);
							return;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Injects transactions from outside and makes the provider available again, overriding any
		/// earlier failed load.
		/// </summary>
		public void SetData(Transactions data)
		{
			_data = data;
			_isAvailable = true;
		}
	}
	
	public class DataResourceProvider4ModbusRegister : DataResourceProviderBase
	{
		public DataResourceProvider4ModbusRegister(DtmContext co, string resPath = null)
			: base(co, resPath)
		{
		}
		
		/// <summary>
		/// A missing ModbusRegister.json leaves _data null, so the provider becomes unavailable;
		/// parse errors are not caught and reach the GetData caller.
		/// </summary>
		protected override void LoadData4Dtm()
		{
			string filePath = Path.Combine(_context.DtmPath, Path.Combine("xml", "ModbusRegister.json"));

			if(File.Exists(filePath))
			{
				ModbusRegisterModel model = GenericSerialization.ReadObjectAsJson<ModbusRegisterModel>(filePath);
				this._data = new ModbusRegister(model);
			}
		}
		
		/// <summary>
		/// Reads the stream as uncompressed JSON text, unlike the gzip-compressed XML of the other
		/// providers; a null stream leaves _data null and parse errors propagate.
		/// </summary>
		protected override void LoadData4App()
		{
			using (Stream s = DataResourceProviderBase.GetStreamOfFileFunc(this._resourcePath))
			{
				if (s != null)
				{
					StreamReader reader = new StreamReader(s);
					string rawData = reader.ReadToEnd();
					ModbusRegisterModel model = GenericSerialization.DeserializeJson<ModbusRegisterModel>(rawData);
					this._data = new ModbusRegister(model);
				}
			}
		}
		
		
		/// <summary>
		/// Injects a register map from outside and makes the provider available again, so GetData
		/// returns it without loading.
		/// </summary>
		public void SetData(ModbusRegister mr)
		{
			_data = mr;
			_isAvailable = true;
		}
	}
	
	
	#endregion Resource provider
	
	/// <summary>
	/// Starts an external importer for record files. The caller only starts a background worker;
	/// all checks and the process launch happen on the worker.
	/// </summary>
	public class DataViewerFunctions
	{		
		/// <summary>
		/// Bundles the export arguments so they can pass through BackgroundWorker's single argument
		/// object.
		/// </summary>
		protected class BackgroundWorkerContent
		{
			public DtmContext Context;
			public TextProvider Dictionary;
			public string[] RecordFiles;
			public bool DeleteFiles;
		}		
		
		/// <summary>
		/// Wraps the single file in a one-element array and uses the multi-file path.
		/// </summary>
		public static bool ExportRecordToDataViewer(DtmContext context, TextProvider dictionary, string recordFile, bool deleteFile)
		{
			return ExportRecordsToDataViewer(context, dictionary, new string[] { recordFile }, deleteFile );
		}
		
		/// <summary>
		/// Returns true as soon as the worker is started. Whether the importer actually launched is
		/// decided on the worker, and that result is not passed back.
		/// </summary>
		public static bool ExportRecordsToDataViewer(DtmContext context, TextProvider dictionary, string[] recordFiles, bool deleteFiles)
		{		
			bool exportPiv = false;
			
			foreach (string fn in recordFiles)
			{
				if (Path.GetExtension(fn).ToLowerInvariant() == ".piv")
					exportPiv = true;
			}
			
			if (!exportPiv)
			{
				Debug.WriteLine("## no piv file");
			}
			
			// A new worker for each call, so overlapping exports never hit a worker that is
			// already busy.
			System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker();
			backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker_DoWork);
			backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
			backgroundWorker.WorkerReportsProgress = true;
			backgroundWorker.RunWorkerAsync(new BackgroundWorkerContent
			                                {
			                                	Context = context,
			                                	Dictionary = dictionary,
			                                	RecordFiles = recordFiles,
			                                	DeleteFiles = deleteFiles
			                                });
			return true;			
		}
		
		/// <summary>
		/// Unpacks the arguments and runs the export; an argument of any other type does nothing,
		/// and the export's boolean result is discarded.
		/// </summary>
		private static void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			BackgroundWorkerContent bwContent = e.Argument as BackgroundWorkerContent;
			
			if (bwContent != null)
			{
				ExportRecordsToDataViewerAsync(bwContent.Context,
				                               bwContent.Dictionary,
				                               bwContent.RecordFiles,
				                               bwContent.DeleteFiles);
			}
		}
		
		/// <summary>
		/// Detaches both static handlers from the finished worker so the event subscriptions no
		/// longer reference it.
		/// </summary>
		private static void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			System.ComponentModel.BackgroundWorker bw = sender as System.ComponentModel.BackgroundWorker;
			if (bw != null)
			{
				try
				{
					bw.DoWork -= backgroundWorker_DoWork;
					bw.RunWorkerCompleted -= backgroundWorker_RunWorkerCompleted;
					bw = null;
				}
				catch (Exception exc)
				{
					Debug.WriteLine("backgroundWorker_RunWorkerCompleted Error: " + exc.Message, "RestoreBackupSelection");
				}
			}
		}		
		
		/// <summary>
		/// Returns false, without launching anything, when the importer path is empty, private
		/// dialogs are disabled, the start option is off or the executable does not exist; only the
		/// first two cases return before the start option is read.
		/// </summary>
		private static bool ExportRecordsToDataViewerAsync(DtmContext context, TextProvider dictionary, string[] recordFiles, bool deleteFiles)
		{
			bool success = false;
			
			if (context.ToolsDataViewerImportPath == "")
			{
				return false;
			}
			
			if (!context.PrivateDialogEnabled)
			{
				return false;
			}
			
			if (context.SpecificFunctionContext.StartOptions.ExportRecordsToDataViewer)
			{
				
				string clp = context.ToolsDataViewerImportPath;
				if (File.Exists(clp))
				{
					// Builds the command line: "/D " first when the files are to be deleted, then
					// each file in quotes. For example, true with a.piv and b.csv gives /D "a.piv"
					// "b.csv" once the trailing space is trimmed.
					string args = "";
					
					if (deleteFiles)
						args += "/D ";
					
					foreach (string fn in recordFiles)
					{
						args += "\"" + fn + "\" ";
					}
					args = args.Trim();
					
					try
					{
					// Runs the importer directly rather than through the shell, with its own
					// folder as the working directory.
					ProcessStartInfo pro = new ProcessStartInfo()
					{
						Arguments = args,
						FileName = clp,
						WorkingDirectory = Path.GetDirectoryName(clp),
						WindowStyle = ProcessWindowStyle.Normal,
						CreateNoWindow = true,
						UseShellExecute = false
					};
					
					// The process is not waited on, so success only means it was started, not that
					// the import finished.
					Process p = Process.Start(pro);
					success = true;
					}
					catch (Exception exc)
					{
						string msg = exc.Message;
						// On a start failure, shows an error message box on the worker thread,
						// with a localized text that has "DataImport.exe" inserted, and reports
						// false.
						context.VvoFdtMessageBox(dictionary.Text("dev_sId_69", "DataImport.exe"),
						                                         "Error",
						                                         VvoMessageBox.VvoMessageBoxButtons.OK,
						                                         VvoMessageBox.VvoMessageBoxIcon.Error,
						                                         VvoMessageBox.VvoMessageBoxDefaultButton.Button1);
						success = false;
					}
				}
			}
			
			return success;
		}
	}
}
