/*
 * Builds an XML list of a device's offline child devices from one or two FDT channels, and runs
 * two communication jobs as step-by-step state machines. ChildDtmList keeps one XmlDocument rooted
 * at Sensors/offline: UpdateOfflineChildlist rebuilds it from each channel's child system tags,
 * GetXmlList returns it, and AddThis adds an entry for the current device to a list passed in.
 * Each CommJob subclass handles one state per doJob call, usually creating a packet in one state
 * and polling it in the next, and a release request ends the job as canceled. The first job
 * triggers an adjust action, polls until it finishes, then reads back the min and max physical
 * values. The second uploads a salt, hashes the new PIN with it, downloads the hash and records
 * the code in key storage.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Text;
namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class ChildDtmList
	{
		/// <summary>
		/// The offline child list; UpdateOfflineChildlist replaces the whole document, so nodes
		/// taken from an earlier document are not part of the new one.
		/// </summary>
		private System.Xml.XmlDocument childList;
		private DtmContext context;
		private string channelId;
		/// <summary>
		/// Optional second channel; while null, only channelId is read for children.
		/// </summary>
		private string channel2Id;
		
		public ChildDtmList(DtmContext context, string channelId)
		{
			this.context = context;
			this.channelId = channelId;
			this.childList = new System.Xml.XmlDocument();
			// Starts as an empty offline element marked valid="0", so GetXmlList returns
			// well-formed XML before any update.
			this.childList.LoadXml("<Sensors><offline/></Sensors>");
            childList.DocumentElement.SetAttribute("valid", "0");
		}

		/// <summary>
		/// Must be set before UpdateOfflineChildlist for the second channel's children to be
		/// included.
		/// </summary>
		public string Channel2Id
		{
			get{ return channel2Id; }
			set{ channel2Id = value; }
		}


		/// <summary>
		/// InnerXml of the document is the Sensors element with its children, e.g. "&lt;Sensors
		/// valid=\"1\"&gt;&lt;offline&gt;...&lt;/offline&gt;&lt;/Sensors&gt;" after an update.
		/// </summary>
		public string GetXmlList()
		{
			return this.childList.InnerXml;
		}

		public void UpdateOfflineChildlist()
		{
			// A new document is built on each call, so earlier entries are dropped rather than
			// duplicated.
			this.childList = new System.Xml.XmlDocument();
			this.childList.LoadXml("<Sensors><offline/></Sensors>");
			ZALVAREN.EddDtmSuite.Runtime.FdtInterface.FdtChildList chList = new ZALVAREN.EddDtmSuite.Runtime.FdtInterface.FdtChildList(context.DtmSystemTag,channelId,context);

			// Returns early only when the first channel has no children and no second channel is
			// set; otherwise the second channel is still read.
			if (chList.ChildList.Length == 0 && channel2Id == null)
				return;

			foreach (string device in chList.ChildList)
			{
				ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument childParams = new ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument();
				System.Xml.XmlDocument subList = null;
				bool gsdIo = false;
				// gsdIo depends on the parent's DeviceTypeId matching one of three listed values
				// and is the same for every child; it is passed to ChildDtm and decides whether
				// sub-children are copied.
				switch (context.DeviceTypeId)
				{
					case "170611":
					case "170621":
					case "160662":
						gsdIo = true;
						break;
				}
				ZALVAREN.EddDtmSuite.Runtime.FdtInterface.ChildDtm childDtm = new ZALVAREN.EddDtmSuite.Runtime.FdtInterface.ChildDtm(device, context, gsdIo, false);
				// A child whose ChildDtm reports DataValid false gets no sensor element.
				if (childDtm.DataValid)
				{
					childParams = childDtm.ChildDtmParameter;
					if(gsdIo)
						subList = childDtm.SubChildDtmList;

					System.Xml.XmlElement sensor = this.childList.CreateElement("sensor");
					sensor.SetAttribute("systemtag", device);
					this.childList.SelectSingleNode("Sensors/offline").AppendChild(sensor);
					sensor.SetAttribute("address", childDtm.Address);
					sensor.SetAttribute("tag", childDtm.DeviceTag);
					sensor.SetAttribute("manufacturerId", childDtm.ManuId);
					sensor.SetAttribute("deviceTypeId", childDtm.BusDevId);
					sensor.SetAttribute("subDeviceType", childDtm.SubDevId);
					sensor.SetAttribute("name", childDtm.Name);
					// The sensortyp attribute is written only when the function set for the
					// context's namespace is a MetScanPrMethods; the sensor type itself comes from
					// a static call.
					MetScanPrMethods metScanPrMetMethods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
					if (metScanPrMetMethods != null)
					{
						int sensortyp = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods.GetSensortypeForDeviceTypeIdMet(childDtm.ManuId, childDtm.DevId, childDtm.Name);
						sensor.SetAttribute("sensortyp", sensortyp.ToString());
					}
					sensor.SetAttribute("snr", childDtm.SerialNumber);
					// Each element under the sub-list's Sensors/offline is deep-cloned and nested
					// inside this sensor element.
					if(subList != null)
					{
						foreach(System.Xml.XmlNode node in subList.SelectNodes("Sensors/offline/*"))
						{
							sensor.AppendChild(node.CloneNode(true));
						}
					}
				}

			}

			// Children of the second channel are read with gsdIo false, so they never get nested
			// sub-entries.
			if (channel2Id != null)
			{
				chList = new ZALVAREN.EddDtmSuite.Runtime.FdtInterface.FdtChildList(context.DtmSystemTag, channel2Id, context);
				if (chList != null)
				{
					foreach (string device in chList.ChildList)
					{
						ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument childParams = new ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument();
						ZALVAREN.EddDtmSuite.Runtime.FdtInterface.ChildDtm childDtm = new ZALVAREN.EddDtmSuite.Runtime.FdtInterface.ChildDtm(device, context,false,false);
						if (childDtm.DataValid)
						{
							childParams = childDtm.ChildDtmParameter;

							System.Xml.XmlElement sensor = this.childList.CreateElement("sensor");
							sensor.SetAttribute("systemtag", device);
							this.childList.SelectSingleNode("Sensors/offline").AppendChild(sensor);
							int addr = DtmMethodsBase.IntParse(childDtm.Address);
							// The second channel's addresses are shifted by 128, e.g. a child
							// address "5" is written as "133".
							addr += 128;
							sensor.SetAttribute("address", addr.ToString());
							sensor.SetAttribute("tag", childDtm.DeviceTag);
							sensor.SetAttribute("manufacturerId", childDtm.ManuId);
							sensor.SetAttribute("deviceTypeId", childDtm.BusDevId);
							sensor.SetAttribute("subDeviceType", childDtm.SubDevId);
							sensor.SetAttribute("name", childDtm.Name);
							MetScanPrMethods metScanPrMetMethods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
							if (metScanPrMetMethods != null)
							{
								int sensortyp = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods.GetSensortypeForDeviceTypeIdMet(childDtm.ManuId, childDtm.DevId, childDtm.Name);
								sensor.SetAttribute("sensortyp", sensortyp.ToString());
							}
							sensor.SetAttribute("snr", childDtm.SerialNumber);
						}

					}
				}
			}
	        // Marks the list as filled once both channels have been processed.
	        childList.DocumentElement.SetAttribute("valid", "1");
		}

		/// <summary>
		/// Parses the given list, appends a sensor element describing this device, and returns the
		/// whole list as OuterXml. Empty input returns "" without parsing. The input must contain
		/// Sensors/offline for the new element to be appended. Values come from the context
		/// parameter and devData, not from this instance's fields.
		/// </summary>
		public string AddThis(string childListXml,DtmContext context, InstanceVariables devData)
		{
			if (childListXml == "")
				return "";

			System.Xml.XmlDocument fdtOfflineChildList = new System.Xml.XmlDocument();
			fdtOfflineChildList.LoadXml(childListXml);
			ZalvarenSubDeviceId subDeviceType = new ZalvarenSubDeviceId(context.DeviceTypeId);

			System.Xml.XmlElement me = fdtOfflineChildList.CreateElement("sensor");
			me.SetAttribute("systemtag", context.DtmSystemTag);
			fdtOfflineChildList.SelectSingleNode("Sensors/offline").AppendChild(me);
			// The device's own entry gets a fixed address, and its manufacturer value depends on
			// whether the bus type is pb; deviceTypeId and subDeviceType both take the context's
			// DeviceTypeId.
			me.SetAttribute("address", "99");
			me.SetAttribute("tag", devData.GetVariable("DeviceTag").ValueStr);
			me.SetAttribute("manufacturerId", ((subDeviceType.BusType == ZalvarenSubDeviceId.BusTypes.pb) ? ("5654347") : ("98")));
			me.SetAttribute("deviceTypeId", context.DeviceTypeId);
			me.SetAttribute("subDeviceType", context.DeviceTypeId);
			me.SetAttribute("name", devData.GetVariable("DeviceName").ValueStr);
			// A serial number of "0" is written as "---".
			if (devData.GetVariable("Serialnumber").ValueStr == "0")
				me.SetAttribute("snr", "---");
			else
				me.SetAttribute("snr", devData.GetVariable("Serialnumber").ValueStr);

			return fdtOfflineChildList.OuterXml;
		}

	}

	public class CommJobLiveAdjustSwingP4 : CommJob
	{
		private enum States
		{
			initAdjust,
			waitingAdjust,
			initAdjustActionState,
			waitingAdjustActionState,
			reloadAdjust,
			waitingReloadAdjust,

			done,
			doneError
		}
		States state;
		/// <summary>
		/// Taken from initData.SpecificData; "Min" selects parameter 266 and any other value
		/// selects 267.
		/// </summary>
		private string jobMode = "";
        private CommPacket comm;
		private int commStatus;
		private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
		private DtmContext context;
		/// <summary>
		/// Set only when the final read in waitingReloadAdjust succeeds.
		/// </summary>
		private double physValueMin;
		private double physValueMax;


		public CommJobLiveAdjustSwingP4(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData, Parameters parList, Transactions transactionsList, TextProvider dictionary)
			: base(initData, commServer, dictionary)
		{
			jobType = CommJob.JobTypes.liveAdjustSwing;
			state = States.initAdjust;
			this.context = context;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			jobMode = initData.SpecificData;
		}

		protected override void doJob()
		{
			// Cancellation is checked before any state is handled; it ends the job as failed with
			// "Canceled" without passing through the doneError case.
			if(releaseRequest)
			{
				state = States.done;
				lastError = "Canceled";
				this.Success = false;
				jobDone = true;
				return;
			}

			switch(state)
			{
				case States.initAdjust:
				{
					// Writes the Action byte with value 1 to the parameter that jobMode selects.
					comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					if (jobMode == "Min")
						comm.AddParameterG3(1, 266);
					else
						comm.AddParameterG3(1, 267);
					CommPacket.VvoStructElement[] xData = { new CommPacket.VvoStructElement("Action", "UBYTE", 1) };
					comm.SetDataStructG3(1, ref xData);					
					state = States.waitingAdjust;
				}
					break;

				case States.waitingAdjust:
				{
					// PollAsync returns true once the packet has finished; until then the state
					// stays the same and the next doJob call polls again.
					if(comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						if(commStatus == 0)
							state = States.initAdjustActionState;
						else
						{
							lastError = dictionary.Text("104");
							state = States.doneError;
						}
					}
				}
					break;

				case States.initAdjustActionState:
				{
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					if (jobMode == "Min")
						comm.AddParameterG3(1, 266);
					else
						comm.AddParameterG3(1, 267);
					state = States.waitingAdjustActionState;
				}
					break;

				case States.waitingAdjustActionState:
				{
					// While the read-back Action byte is non-zero, the job returns to
					// initAdjustActionState and sends a new upload; a zero byte moves on to
					// reading the result.
					if(comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						if(commStatus == 0)
						{
							CommPacket.VvoStructElement[] structElems = 
								{
									new CommPacket.VvoStructElement("Action", "UBYTE")
								};
							comm.GetDataStructG3(1, ref structElems);
							if(structElems[0].GetDataByte != 0)
								state = States.initAdjustActionState;
							else
								state = States.reloadAdjust;
						}
						else
						{
							lastError = dictionary.Text("104");
							state = States.doneError;
						}
					}
				}
					break;

				case States.reloadAdjust:
				{
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					// Parameter 265 is read as five floats, of which only the first two, the min
					// and max physical values, are kept.
					comm.AddParameterG3(1, 265);
					state = States.waitingReloadAdjust;
				}
					break;

				case States.waitingReloadAdjust:
				{
					if(comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						if(commStatus == 0)
						{
							CommPacket.VvoStructElement[] structElems = 
								{
									new CommPacket.VvoStructElement("MinPhysicalValue", "FLOAT"),
									new CommPacket.VvoStructElement("MaxPhysicalValue", "FLOAT"),
									new CommPacket.VvoStructElement("MinPercentValue", "FLOAT"),
									new CommPacket.VvoStructElement("MaxPercentValue", "FLOAT"),
									new CommPacket.VvoStructElement("Offset", "FLOAT"),
								};
							comm.GetDataStructG3(1, ref structElems);
							physValueMin = structElems[0].GetDataFloat;
							physValueMax = structElems[1].GetDataFloat;
							state = States.done;
						}
						else
						{
							lastError = dictionary.Text("104");
							state = States.doneError;
						}
					}
				}
					break;

				// The final states run on the doJob call after they are set, reporting 100%
				// progress and setting jobDone.
				case States.doneError:
					progress = new ProgressInfo(jobType, "", 100, false);
					this.Success = false;
					jobDone = true;
					break;
					
				case States.done:
					progress = new ProgressInfo(jobType, "", 100, false);
					this.Success = true;					
					jobDone = true;
					break;

			}
		}

		public override void Release()
		{
            if (comm != null)
            {
                comm.Release();
            }
		}

		/// <summary>
		/// On success SpecificData is jobMode, min and max joined by ";", e.g. "Max;0;10.5";
		/// ToString uses the current culture's decimal separator. On failure ErrInfo carries
		/// commStatus and lastError, and res.Success is left as it was.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			if (commStatus == 0 && Success)
			{
				res.SpecificData = jobMode + ";" + physValueMin.ToString() + ";" + physValueMax.ToString();
				res.Success = 1;
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}

		/// <summary>
		/// Returns the base class's synchronizeData; this job never assigns it.
		/// </summary>
		public override InstanceVariables GetSynchronizeData()
		{
			return this.synchronizeData;
		}
	}

	/// <summary>
	/// CommJobNetworkCodeP3
	/// </summary>
	public class CommJobNetworkCodeP3 : CommJob
	{
		private enum States
		{
			initUploadSalt,
			waitingUploadSalt,
			initSetHashTemp,
			waitingSetHashTemp,

			done,
			doneError
		}
		private States state;
		private string jobMode = "";
        private CommPacket comm;
		private int commStatus;
		private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
		private string newPinPw;
		private DtmContext context;
		private byte[] accessProtectionSalt;
		private byte[] hashedPinTemp;


		public CommJobNetworkCodeP3(JobRequestData initData, NetCommWrapper commServer, DtmContext context, InstanceVariables devData, Parameters parList, Transactions transactionsList, TextProvider dictionary)
			: base(initData, commServer, dictionary)
		{
			jobType = CommJob.JobTypes.networkCodeP3;
			state = States.initUploadSalt;
			this.context = context;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;

			// SpecificData must be XML. The root's mode attribute is read, and only
			// "downloadNetworkCode" reads newPinPw; any other mode leaves newPinPw null while the
			// job still starts at initUploadSalt.
			System.Xml.XmlDocument jobXml = new System.Xml.XmlDocument();
			jobXml.LoadXml(initData.SpecificData);
			this.jobMode = jobXml.DocumentElement.GetAttribute("mode");
			switch(this.jobMode)
			{
			case "downloadNetworkCode":
				if (jobXml.DocumentElement.HasAttribute("newPinPw"))
					this.newPinPw = jobXml.DocumentElement.GetAttribute("newPinPw");
				state = States.initUploadSalt;
				break;
			}
		}


		protected override void doJob()
		{
			if(releaseRequest)
			{
				state = States.done;
				lastError = "Canceled";
				this.Success = false;
				jobDone = true;
				return;
			}

			switch(state)
			{
				case States.initUploadSalt:
				{
					// Registers this state's progress step at 50 with its status text, and
					// waitingUploadSalt reports against it.
					progressData.AddStep((int)state, 50, dictionary.Text("DammR_sId_240715_140125")+"...");
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					// The salt read here is stored in accessProtectionSalt and is needed by
					// calculateHashTemps in the next state.
					comm.AddParameterG3(1, "NetworkAccess_Salt", transactionsList, 1);
					state = States.waitingUploadSalt;
				}
					break;

				case States.waitingUploadSalt:
				{
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
					if(comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						if(commStatus == 0)
						{
							accessProtectionSalt = comm.GetDataArray(1);
							state = States.initSetHashTemp;
						}
						else
						{
							lastError = dictionary.Text("104");
							state = States.doneError;
						}
					}
				}
					break;

				case States.initSetHashTemp:
				{
					// Hashes the new PIN with the salt, then downloads the hash through
					// NetworkAccess_SetHashCode using the parameter version from the online info.
					if(calculateHashTemps())
					{
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						comm.AddParameterG3(1, "NetworkAccess_SetHashCode", transactionsList, context.OnlineInfo.Vvo3ParameterVersion, new object[]{hashedPinTemp});
						state = States.waitingSetHashTemp;
					}
					else
					{
						lastError = dictionary.Text("104");
						state = States.doneError;
					}
				}
					break;

				case States.waitingSetHashTemp:
				{
					if(comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						if(commStatus == 0)
						{
							// Key storage is written only after the device has accepted the hash;
							// both the code and the protection state are keyed by the device's
							// serial number.
							KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
							keyStorage.WriteNetworkCode(context.OnlineInfo.SerialNumber, newPinPw);
							keyStorage.WriteNetworkCodeProtectionState(context.OnlineInfo.SerialNumber);

							state = States.done;
						}
						else
						{
							lastError = dictionary.Text("104");
							state = States.doneError;
						}
					}
				}
					break;

				case States.doneError:
					progress = new ProgressInfo(jobType, "", 100, false);
					this.Success = false;
					jobDone = true;
					break;
			
				case States.done:
					progress = new ProgressInfo(jobType, "", 100, false);
					this.Success = true;					
					jobDone = true;
					break;

			}
		}


		public override void Release()
		{
            if (comm != null)
            {
                comm.Release();
            }
		}

		/// <summary>
		/// On success the new PIN is returned as SpecificData; on failure SpecificData is empty and
		/// ErrInfo carries the status and last error.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			if(commStatus == 0 && Success)
			{
				res.SpecificData = newPinPw;
			}
			else
			{
				res.SpecificData = "";
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}

		public override InstanceVariables GetSynchronizeData()
		{
			return this.synchronizeData;
		}

		/// <summary>
		/// The hash input is the PIN's ASCII bytes followed by the salt bytes, e.g. PIN "12" gives
		/// 0x31 0x32 and then the salt.
		/// </summary>
		private bool calculateHashTemps()
		{
			byte[] newPinByte = ByteArray.AsciiToByteArray(newPinPw);
			hashedPinTemp = CreateHash(newPinByte, accessProtectionSalt);
			return true;
		}

		/// <summary>
		/// Encodes the int as four little-endian bytes whatever the host byte order, e.g. 1 becomes
		/// 01 00 00 00, and then hashes it like the byte overload.
		/// </summary>
		private byte[] CreateHash(int part1, byte[] part2)
		{
			byte[] part1Bytes = BitConverter.GetBytes(part1);
			if (!BitConverter.IsLittleEndian) Array.Reverse(part1Bytes);
			return CreateHash(part1Bytes, part2);
		}

		/// <summary>
		/// Joins part1 and then part2 into one byte array in that order and passes it to
		/// Encryption.CreateHash.
		/// </summary>
		private byte[] CreateHash(byte[] part1, byte[] part2)
		{
			System.Collections.ArrayList byteBasis = new System.Collections.ArrayList(part1.Length + part2.Length);
			byteBasis.AddRange(part1);
			byteBasis.AddRange(part2);

			byte[] hash = Encryption.CreateHash((byte[])byteBasis.ToArray(typeof(byte)));
			return hash;
		}
	}
}
