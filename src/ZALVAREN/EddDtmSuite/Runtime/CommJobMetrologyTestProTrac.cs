/*
 * Runs a device self-test as a polled state machine. Each doJob call handles the current state: it
 * either builds an upload packet on the communication server or polls the pending packet and moves
 * on once that packet completes. The steps run in a fixed order: a status pair, then every entry
 * of an indexed error log (one round trip per entry), then temperature peaks with their
 * timestamps, then four voltages, and last the device clock read twice at least five seconds
 * apart. Results go into the XML report that setDefaultXml builds in the constructor. A failed
 * check sets its element's result and testResult to 2, and a nonzero comm status at any completed
 * step ends in doneError. GetSpecificData hands out the XML or the error, and Release frees the
 * current packet.
 */
using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobMetrologyTestProTrac : CommJob
	{
		/// <summary>
		/// The numeric values are used as step keys. (int)state goes to GetProgressInfo, and
		/// notStarted registers steps 1, 3, 6, 8 and 12, which are initState, initServiceError,
		/// waitingPeak, waitingVoltage and waitingCheckTime. Reordering or inserting members breaks
		/// that mapping.
		/// </summary>
		private enum States
		{
			notStarted,
			initState,
			waitingState,
			initServiceError,
			waitingServiceError,
			initPeak,
			waitingPeak,
			initVoltage,
			waitingVoltage,
			initClock,
			waitingClock,
			waitingClockTime,
			waitingCheckTime,
			doneOK,
			doneError
		}

		private States state;

		/// <summary>
		/// Starts at 0 and changes only when a poll completes, so GetSpecificData returns the XML
		/// unless a completed exchange reported a nonzero status.
		/// </summary>
		private int commStatus;

		private InstanceVariables devData;

		private DtmContext context;

		private CommPacket comm;

		/// <summary>
		/// Index of the next error log entry to read. It goes up by one for each nonzero entry,
		/// which walks the log until a zero entry is returned.
		/// </summary>
		private int ErrorLogNr = 0;

		/// <summary>
		/// Set to 1 in the constructor and to 2 by any failed check. doneOK copies it into the root
		/// element's result, which setDefaultXml starts at 0.
		/// </summary>
		private int testResult;

		/// <summary>
		/// Error codes from the log joined with semicolons, for example "1089;1128". It stays empty
		/// when the first entry read is zero.
		/// </summary>
		private string detailedState = "";

		/// <summary>
		/// Deadline set five seconds after the first clock read completes.
		/// </summary>
		private DateTime waitTime;

		/// <summary>
		/// Device clock from the first read, compared against deviceTimeWait.
		/// </summary>
		private DateTime deviceTime;

		private DateTime deviceTimeWait;

		private XmlDocument xmlDoc;

		/// <summary>
		/// Scratch reference to whichever report element the current step is updating.
		/// </summary>
		private XmlElement textNd;

		/// <summary>
		/// devData and context are assigned before setDefaultXml because it reads device variables
		/// and the function namespace from them.
		/// </summary>
		public CommJobMetrologyTestProTrac(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, DtmContext context, TextProvider dictionary)
			: base(initData, commServer, dictionary)
		{
			jobType = JobTypes.metrologyTestProTrac;
			state = States.notStarted;
			this.devData = devData;
			this.context = context;
			testResult = 1;
			setDefaultXml();
		}

		protected override void doJob()
		{
			// Checked before the state switch, so a cancel takes effect on the next call even
			// while a packet is still pending.
			if (releaseRequest)
			{
				state = States.doneError;
				lastError = "Canceled";
				Success = false;
				jobDone = true;
				return;
			}
			int value;
			switch (state)
			{
			// The step weights add up to 80. Each step key matches a state that later calls
			// GetProgressInfo.
			case States.notStarted:
				Success = true;
				progressData.StartPerc = 10;
				progressData.EndPerc = 100;
				progressData.AddStep(1, 20.0, dictionary.Text("AuthorA_sId_180926_103244"));
				progressData.AddStep(3, 20.0, dictionary.Text("AuthorA_sId_180926_103244"));
				progressData.AddStep(6, 10.0, dictionary.Text("AuthorA_sId_180926_103244"));
				progressData.AddStep(8, 10.0, dictionary.Text("AuthorA_sId_180926_103244"));
				progressData.AddStep(12, 20.0, dictionary.Text("AuthorA_sId_180926_103244"));
				state = States.initState;
				break;
			case States.initState:
				progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				// The parameter numbers 1 and 2 are the keys used afterwards with GetDataInt to
				// read the replies.
				comm.AddParameter(1, 72, true, IndexBytes("0,0"));
				comm.AddParameter(2, 225, true, IndexBytes("0,0,0,0"));
				state = States.waitingState;
				break;
			case States.waitingState:
				// A false result leaves the state unchanged, so the next doJob call polls the same
				// packet again.
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						int dataInt = comm.GetDataInt(1);
						int dataInt2 = comm.GetDataInt(2);
						textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/stateSignal");
						textNd.SetAttribute("deviceState", dataInt.ToString());
						textNd.SetAttribute("namurState", dataInt2.ToString());
						// Marks the state check as failed only when both hold. For example, 3 and
						// 4 sets result 2, while 0 and 4 leaves result 1.
						if (dataInt != 0 && (dataInt2 == 2 || dataInt2 == 4))
						{
							textNd.SetAttribute("result", 2.ToString());
							testResult = 2;
						}
						state = States.initServiceError;
					}
					else
					{
						state = States.doneError;
					}
				}
				break;
			case States.initServiceError:
				progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				// ErrorLogNr is built into the index, so successive passes request "1,0,0",
				// "1,1,0" and so on.
				comm.AddParameter(1, 196, true, IndexBytes("1," + ErrorLogNr + ",0"));
				state = States.waitingServiceError;
				break;
			case States.waitingServiceError:
				if (!comm.PollAsync())
				{
					break;
				}
				commStatus = comm.GetCommStatus();
				if (commStatus == 0)
				{
					// A nonzero entry loops back to initServiceError for the next index. Codes not
					// listed in the switch are still appended to detailedState but mark no
					// element.
					if (comm.GetDataInt(1) != 0)
					{
						switch (comm.GetDataInt(1))
						{
						case 1089:
							textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/ramTest");
							textNd.SetAttribute("result", 2.ToString());
							testResult = 2;
							break;
						case 1090:
							textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/clockControl");
							textNd.SetAttribute("result", 2.ToString());
							testResult = 2;
							break;
						case 1124:
							textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/logicalFlowControl");
							textNd.SetAttribute("result", 2.ToString());
							testResult = 2;
							break;
						case 1126:
							textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/internalSupplyVoltage");
							textNd.SetAttribute("result", 2.ToString());
							testResult = 2;
							break;
						case 1128:
							textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/current");
							textNd.SetAttribute("result", 2.ToString());
							testResult = 2;
							break;
						case 1131:
							textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/electronicTemp");
							textNd.SetAttribute("result", 2.ToString());
							testResult = 2;
							break;
						}
						state = States.initServiceError;
						ErrorLogNr++;
						if (detailedState == "")
						{
							detailedState = comm.GetDataInt(1).ToString();
						}
						else
						{
							detailedState = detailedState + ";" + comm.GetDataInt(1);
						}
					}
					else
					{
						// Reached on the first zero entry. The collected codes are attached to
						// stateSignal before the temperature step starts.
						textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/stateSignal");
						textNd.SetAttribute("detailedState", detailedState);
						state = States.initPeak;
					}
				}
				else
				{
					state = States.doneError;
				}
				break;
			case States.initPeak:
				// The unit code becomes the third index of both peak reads. The same variable
				// later picks the unit text shown next to the values.
				value = devData.GetVariable("TempCompUnit").ValueInt;
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				comm.AddParameter(1, 177, true, IndexBytes("147,0," + value));
				comm.AddParameter(2, 177, true, IndexBytes("148,0," + value));
				comm.AddParameter(3, 203, true, IndexBytes("100,0"));
				comm.AddParameter(4, 203, true, IndexBytes("101,0"));
				state = States.waitingPeak;
				break;
			case States.waitingPeak:
				// Progress is reported here rather than in initPeak because step 6 was registered
				// for waitingPeak.
				progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						double minTemp = comm.GetDataFloat(1);
						double maxTemp = comm.GetDataFloat(2);
						string minTempTime = "---";
						string maxTempTime = "---";
						byte[] dataArray = comm.GetDataArray(3);
						// A first byte of byte.MaxValue leaves the time as "---". Otherwise the
						// first byte is an offset from year 2000 and the next five bytes are
						// month, day, hour, minute and second.
						if (dataArray[0] < byte.MaxValue)
						{
							minTempTime = new DateTime(2000 + dataArray[0], dataArray[1], dataArray[2], dataArray[3], dataArray[4], dataArray[5]).ToString();
						}
						dataArray = comm.GetDataArray(4);
						if (dataArray[0] < byte.MaxValue)
						{
							maxTempTime = new DateTime(2000 + dataArray[0], dataArray[1], dataArray[2], dataArray[3], dataArray[4], dataArray[5]).ToString();
						}
						UnitList unitList = new UnitList(UnitList.Table.Temperature);
						string tempUnit = unitList.Unit(devData.GetVariable("TempCompUnit").ValueInt);
						textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/electronicTemp");
						textNd.SetAttribute("minValueTime", minTempTime);
						// One decimal followed by the unit text. For example, 23.46 becomes "23.5"
						// plus the unit.
						textNd.SetAttribute("minValue", minTemp.ToString("0.0") + " " + tempUnit);
						textNd.SetAttribute("maxValueTime", maxTempTime);
						textNd.SetAttribute("maxValue", maxTemp.ToString("0.0") + " " + tempUnit);
						textNd.SetAttribute("minValueTimeLabel", dictionary.Text("AuthorB_sId_260"));
						textNd.SetAttribute("minValueLabel", dictionary.Text("AuthorB_sId_120423_092009"));
						textNd.SetAttribute("maxValueTimeLabel", dictionary.Text("AuthorB_sId_259"));
						textNd.SetAttribute("maxValueLabel", dictionary.Text("AuthorB_sId_120423_092027"));
						state = States.initVoltage;
					}
					else
					{
						state = States.doneError;
					}
				}
				break;
			case States.initVoltage:
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				// The four replies are read back in the same order as vcc1, vcc2, hv and hvInput.
				comm.AddParameter(1, 176, true, IndexBytes("191,16,58"));
				comm.AddParameter(2, 176, true, IndexBytes("192,16,58"));
				comm.AddParameter(3, 176, true, IndexBytes("193,16,58"));
				comm.AddParameter(4, 176, true, IndexBytes("194,16,58"));
				state = States.waitingVoltage;
				break;
			case States.waitingVoltage:
				progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						double vcc1 = comm.GetDataFloat(1);
						double vcc2 = comm.GetDataFloat(2);
						double hv = comm.GetDataFloat(3);
						double hvInput = comm.GetDataFloat(4);
						textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/internalSupplyVoltage");
						// Two decimals with a volt suffix. For example, 3.3 becomes "3.30 V".
						textNd.SetAttribute("vcc1", vcc1.ToString("0.00") + " V");
						textNd.SetAttribute("vcc2", vcc2.ToString("0.00") + " V");
						textNd.SetAttribute("hv", hv.ToString("0.00") + " V");
						textNd.SetAttribute("hvInput", hvInput.ToString("0.00") + " V");
						textNd.SetAttribute("vcc1Label", dictionary.Text("AuthorA_sId_181009_101755"));
						textNd.SetAttribute("vcc2Label", dictionary.Text("AuthorA_sId_181009_101837"));
						textNd.SetAttribute("hvLabel", dictionary.Text("AuthorB_sId_285"));
						textNd.SetAttribute("hvInputLabel", dictionary.Text("AuthorA_sId_181009_102042"));
						state = States.initClock;
					}
					else
					{
						state = States.doneError;
					}
				}
				break;
			case States.initClock:
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				// The six parameters supply year, month, day, hour, minute and second in the order
				// the DateTime constructor below takes them.
				comm.AddParameter(1, 68, true, IndexBytes("0,0"));
				comm.AddParameter(2, 68, true, IndexBytes("0,1"));
				comm.AddParameter(3, 68, true, IndexBytes("0,2"));
				comm.AddParameter(4, 68, true, IndexBytes("0,3"));
				comm.AddParameter(5, 68, true, IndexBytes("0,4"));
				comm.AddParameter(6, 68, true, IndexBytes("0,5"));
				state = States.waitingClock;
				break;
			case States.waitingClock:
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						try
						{
							// If the fields do not form a valid date, the catch falls back to
							// local time so the clock check can still run.
							deviceTime = new DateTime(comm.GetDataInt(1), comm.GetDataInt(2), comm.GetDataInt(3), comm.GetDataInt(4), comm.GetDataInt(5), comm.GetDataInt(6));
						}
						catch
						{
							deviceTime = DateTime.Now;
						}
						// The second clock read is not sent until this deadline has passed.
						waitTime = DateTime.Now.AddSeconds(5.0);
						state = States.waitingClockTime;
					}
					else
					{
						state = States.doneError;
					}
				}
				break;
			case States.waitingClockTime:
				// True only once waitTime is earlier than the current time, so the second read
				// comes strictly after the five-second wait.
				if (waitTime.CompareTo(DateTime.Now) == -1)
				{
					// Uses the same six clock parameters as initClock, so both readings are
					// directly comparable.
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					comm.AddParameter(1, 68, true, IndexBytes("0,0"));
					comm.AddParameter(2, 68, true, IndexBytes("0,1"));
					comm.AddParameter(3, 68, true, IndexBytes("0,2"));
					comm.AddParameter(4, 68, true, IndexBytes("0,3"));
					comm.AddParameter(5, 68, true, IndexBytes("0,4"));
					comm.AddParameter(6, 68, true, IndexBytes("0,5"));
					state = States.waitingCheckTime;
				}
				break;
			case States.waitingCheckTime:
				progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						try
						{
							deviceTimeWait = new DateTime(comm.GetDataInt(1), comm.GetDataInt(2), comm.GetDataInt(3), comm.GetDataInt(4), comm.GetDataInt(5), comm.GetDataInt(6));
						}
						catch
						{
							deviceTimeWait = DateTime.Now;
						}
						// The device clock must advance at least five seconds across a wait of at
						// least five seconds. A difference of 6 s passes, while 2 s marks
						// clockControl as failed.
						if (deviceTimeWait.Subtract(deviceTime).TotalSeconds < 5.0)
						{
							textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/clockControl");
							textNd.SetAttribute("result", 2.ToString());
							testResult = 2;
						}
						state = States.doneOK;
					}
					else
					{
						state = States.doneError;
					}
				}
				break;
			case States.doneOK:
				// The overall result and the test time (general "G" format) go on the root
				// element. Individual failures were already recorded along the way.
				progress = new ProgressInfo(jobType, "", 100, false);
				textNd = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");
				textNd.SetAttribute("result", testResult.ToString());
				textNd.SetAttribute("testdate", DateTime.Now.ToString("G"));
				Success = true;
				jobDone = true;
				break;
			// Only doneError reaches this branch, since every other state has its own case.
			default:
				if (state == States.doneError)
				{
					progress = new ProgressInfo(jobType, "", 100, false);
					Success = false;
					jobDone = true;
				}
				break;
			}
		}

		/// <summary>
		/// Builds the report skeleton. The root DeviceTest element holds the device identity
		/// attributes and result 0, and FunctionTests holds seven named child elements. doJob later
		/// finds these children by path and casts them to XmlElement, so renaming one here breaks
		/// that lookup.
		/// </summary>
		private void setDefaultXml()
		{
			DtmMethodArgument mArgs = new DtmMethodArgument(devData, context, dictionary);
			DtmMethodsBase functionsByNamespace = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
			xmlDoc = new XmlDocument();
			xmlDoc.LoadXml("<DeviceTest/>");
			XmlElement xmlElement = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");
			xmlElement.SetAttribute("result", 0.ToString());
			xmlElement.SetAttribute("deviceName", devData.GetVariable("DeviceName").ValueStr);
			xmlElement.SetAttribute("deviceTag", devData.GetVariable("DeviceTag").ValueStr);
			xmlElement.SetAttribute("serialnumber", devData.GetVariable("Serialnumber").ValueStr);
			xmlElement.SetAttribute("firmwareVersionAscii", devData.GetVariable("FirmwareVersionAscii").ValueStr);
			// Starting result for current, logicalFlowControl and ramTest: 1 when IsSIL reports
			// true, otherwise 0. The other four checks start at 1. doJob only ever changes a
			// result to 2.
			string value = 0.ToString();
			if (functionsByNamespace.IsSIL(mArgs))
			{
				value = 1.ToString();
			}
			XmlElement newChild = xmlDoc.CreateElement("FunctionTests");
			xmlDoc.SelectSingleNode("DeviceTest").AppendChild(newChild);
			newChild = xmlDoc.CreateElement("current");
			newChild.SetAttribute("label", mArgs.Dictionary.Text("AuthorA_sId_180927_070327"));
			newChild.SetAttribute("result", value);
			xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(newChild);
			newChild = xmlDoc.CreateElement("logicalFlowControl");
			newChild.SetAttribute("label", mArgs.Dictionary.Text("AuthorA_sId_180927_070704"));
			newChild.SetAttribute("result", value);
			xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(newChild);
			newChild = xmlDoc.CreateElement("ramTest");
			newChild.SetAttribute("label", mArgs.Dictionary.Text("AuthorA_sId_180927_070738"));
			newChild.SetAttribute("result", value);
			xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(newChild);
			newChild = xmlDoc.CreateElement("stateSignal");
			newChild.SetAttribute("label", mArgs.Dictionary.Text("AuthorA_sId_180927_071115"));
			newChild.SetAttribute("result", 1.ToString());
			xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(newChild);
			newChild = xmlDoc.CreateElement("electronicTemp");
			newChild.SetAttribute("label", mArgs.Dictionary.Text("AuthorA_sId_180927_071301"));
			newChild.SetAttribute("result", 1.ToString());
			xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(newChild);
			newChild = xmlDoc.CreateElement("clockControl");
			newChild.SetAttribute("label", mArgs.Dictionary.Text("AuthorA_sId_180927_071353"));
			newChild.SetAttribute("result", 1.ToString());
			xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(newChild);
			newChild = xmlDoc.CreateElement("internalSupplyVoltage");
			newChild.SetAttribute("label", mArgs.Dictionary.Text("AuthorA_sId_180927_071514"));
			newChild.SetAttribute("result", 1.ToString());
			xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(newChild);
		}

		/// <summary>
		/// Frees the packet currently held in comm, if one has been created.
		/// </summary>
		public override void Release()
		{
			if (comm != null)
			{
				comm.Release();
			}
		}

		/// <summary>
		/// Returns the serialized report when the last completed exchange succeeded. Otherwise it
		/// returns the status code and lastError as error info.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			if (commStatus == 0)
			{
				res.SpecificData = xmlDoc.InnerXml.ToString();
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}
	}
}
