// Stands in for a field device on the network: it takes the DTM's VVO telegrams over TCP on a loopback address and
// answers them from a parameter table (a read returns the stored value, a write stores it; Write tells the commands
// and change counters of the plics sensor it stands for; a lock request written with the device's PIN sets its lock
// state, as do a ProTrac's lock parameters; a P3 sensor's status signal and temperature peaks, a point switch's switching
// outputs and their simulation come from its state, a point level switch's impedance curve is sent in packets after its
// request; a P3 sensor stores its echo curve when told to (in its logbook or as its comparison curve) and sends the
// stored curves in packets after their request; a radiation sensor's data collection (a P3 one's over VVO3) gives the count rate it holds;
// as a controller it gives and takes its clock, gives the measured values of its measuring points,
// gives its diagnosis files and sends PINs to its SIM card; an APL device switches a protocol written) and Modbus register reads (function codes 3 and 4) from its
// register table,
// and answers the "WHO IS ZALVAREN?" discovery on UDP port 5678 of the same address. It keeps its own copy of the telegram framing
// and check byte that the suite's comm code uses (request [transactionId][len][cmd][n][sub-addresses][data][CRC],
// response [transactionId][len][data][CRC], len counting every byte after the first, CRC-8 polynomial 0x07).
// With an AuthenticationPin it also answers the PIN authentication by challenge and response of the Comtest program.
// With a Psk it wants its link encrypted: asked for its SSL info it says so, and once told to start the encryption it
// takes the TLS-PSK handshake (TLS 1.2) with the key SHA-256(PSK + identity) of the PSK it holds; a wrong key fails it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
	public class FieldDevice : IDisposable
	{
		public const int WhoIsPort = 5678;
		private const byte CmdDownload = 74, CmdUpload = 75, CmdPassthrough = 76;
		private const byte ReadHoldingRegisters = 3, ReadInputRegisters = 4;

		private readonly Dictionary<string, byte[]> parameters = new Dictionary<string, byte[]>();
		private readonly Dictionary<int, ushort> registers = new Dictionary<int, ushort>();
		private readonly TcpListener listener;
		private readonly UdpClient whoIsSocket;
		private volatile bool running = true;

		public IPEndPoint VvoEndPoint { get; }
		public string DeviceName { get; set; } = "Radar Sensor 6X";
		public uint SerialNumber { get; set; } = 43215678;
		public string Manufacturer { get; set; } = "98";
		public string DeviceType { get; set; } = "11061";
		public string DtmId { get; set; } = "11061";
		public string Tag { get; set; } = "Sensor";
		/// <summary>The measuring principle the device names in its identification (0 pulse radar, 9 radiometric).</summary>
		public int MeasuringPrinciple { get; set; }
		/// <summary>The PIN a Bluetooth central must pair with; null when none is needed.</summary>
		public string Pin { get; set; }
		/// <summary>The pre-shared key (20 letters) the device's encrypted link wants; null when it wants none.</summary>
		public string Psk { get; set; }
		/// <summary>The numeric PIN of the device's authentication by challenge and response; null when it has none.</summary>
		public string AuthenticationPin { get; set; }
		/// <summary>Number of telegrams answered so far.</summary>
		public int Answered { get; private set; }

		public FieldDevice(IPAddress address, int vvoPort)
		{
			listener = new TcpListener(address, vvoPort);
			listener.Start();
			VvoEndPoint = (IPEndPoint)listener.LocalEndpoint;
			whoIsSocket = new UdpClient(new IPEndPoint(address, WhoIsPort));
			new Thread(AcceptLoop) { IsBackground = true }.Start();
			new Thread(WhoIsLoop) { IsBackground = true }.Start();
		}

		/// <summary>The discovery answer: DeviceName:Ip:HostName:SerialNo:System: and the new data set.</summary>
		public string Identity
		{
			get
			{
				return string.Format("{0}:{1}:{2}:{3}:{4}:{5}:{6}:{7}:{8}:{9}:{10}:", DeviceName, VvoEndPoint.Address, "device-" + SerialNumber,
					SerialNumber, "VVO", Manufacturer, DeviceType, DtmId, Tag, "E", "TCP");
			}
		}

		/// <summary>Parameter addresses of the device's VVO3 lock request (action byte, PIN high byte first) and status (SIL active, lock state).</summary>
		public static readonly byte[] LockRequestAddress = { 252, 0, 171 }, LockStatusAddress = { 252, 0, 226 };
		/// <summary>The PIN that locks and unlocks the device's parameters.</summary>
		public ushort UserPin { get; set; }
		/// <summary>Lock state of the parameters: 0 open, 1 locked, 3 locked for verification.</summary>
		public byte LockState
		{
			get { byte[] status = GetParameter(LockStatusAddress); return status == null ? (byte)0 : status[1]; }
			set { SetParameter(LockStatusAddress, new byte[] { 0, value }); }
		}

		/// <summary>
		/// Carries out a lock request written to the device: with the right PIN lock (3), lock for verification (5) and
		/// unlock (4, 8) set the lock state; the request is kept with its action byte cleared once done. A wrong PIN is refused.
		/// </summary>
		private bool LockRequest(byte[] value)
		{
			if (value.Length < 3 || ((value[1] << 8) | value[2]) != UserPin)
				return false;
			switch (value[0])
			{
				case 3: LockState = 1; break;
				case 5: LockState = 3; break;
				case 4: case 8: LockState = 0; break;
			}
			SetParameter(LockRequestAddress, new byte[] { 0, value[1], value[2] });
			return true;
		}

		/// <summary>
		/// Escaped parameters of a ProTrac's lock (values as text): 0xD4[0] lock and 0xD4[2] unlock with the PIN,
		/// 0xD3[0] the state of its safe parameters (1 measuring: locked, 2 user edit: open), 0x8A[2,4] a new PIN that the
		/// action 0x89[2,2] (write 1, reads 0 once done) makes the PIN.
		/// </summary>
		public static readonly byte[] ProTracLockAddress = { 0x10, 0x02, 0xD4, 0 }, ProTracUnlockAddress = { 0x10, 0x02, 0xD4, 2 },
			ProTracLockStateAddress = { 0x10, 0x02, 0xD3, 0 }, ProTracNewPinAddress = { 0x10, 0x02, 0x8A, 2, 4 }, ProTracPinActionAddress = { 0x10, 0x02, 0x89, 2, 2 };

		/// <summary>State of a ProTrac's safe parameters: 1 locked, 2 open.</summary>
		public int ProTracLockState
		{
			get { byte[] state = GetParameter(ProTracLockStateAddress); return state == null ? 2 : int.Parse(Encoding.ASCII.GetString(state)); }
			set { SetParameter(ProTracLockStateAddress, Encoding.ASCII.GetBytes(value.ToString())); }
		}

		/// <summary>
		/// Carries out a write to a ProTrac's lock parameters; false when the device refuses it (wrong PIN). An unlock of
		/// parameters already open changes nothing and is taken whatever the PIN.
		/// </summary>
		private bool ProTracLockRequest(string address, byte[] value)
		{
			string text = Encoding.ASCII.GetString(value);
			if (address == BitConverter.ToString(ProTracPinActionAddress))
			{
				byte[] pin = GetParameter(ProTracNewPinAddress);
				if (text == "1" && pin != null)
					UserPin = ushort.Parse(Encoding.ASCII.GetString(pin));
				SetParameter(ProTracPinActionAddress, Encoding.ASCII.GetBytes("0"));
				return true;
			}
			if (text != UserPin.ToString() && !(address == BitConverter.ToString(ProTracUnlockAddress) && ProTracLockState == 2))
				return false;
			ProTracLockState = address == BitConverter.ToString(ProTracLockAddress) ? 1 : 2;
			return true;
		}

		/// <summary>The count rate (ct/s) the radiation sensor measures.</summary>
		public double CountRate { get; set; }

		/// <summary>VVO3 indexes of a P3 radiation sensor's data collection (the P3 Trac description's DataCollect_Control and
		/// DataCollect_Status): its control (mode, period in s) is kept as written; a mode other than 0 collects at once, the
		/// status then reads done (2), the period as the time collected, CountRate and no process value difference, else idle (0);
		/// its filtered count rate (the P3 Trac description's SigProc_CountrateFiltered) reads CountRate.</summary>
		public const int DataCollectControlIndex = 5250, DataCollectStatusIndex = 5251, CountRateFilteredIndex = 5252;

		/// <summary>
		/// A radiation sensor's data collection (escaped, values as text): written with its mode (180[3,32]), or the vapour
		/// correction started (180[85,32]), it is done at once, its state (180[7,32]) then reads 2, else 0; the time to
		/// collect (179[20,0]) and the time left (178[34,16]) read 0, no source error (180[94,32]), the collected count rate (176[11,16,240]) is CountRate; a ProTrac's sum of
		/// its change counters (8[4]) the sum of 8[0..3]; null for any other parameter.
		/// </summary>
		private byte[] DataCollectState(byte[] address)
		{
			switch (BitConverter.ToString(address))
			{
				case "10-02-08-04":
					return Encoding.ASCII.GetBytes(Enumerable.Range(0, 4).Sum(i => int.Parse(Encoding.ASCII.GetString(GetParameter(new byte[] { 0x10, 0x02, 8, (byte)i }) ?? new byte[] { (byte)'0' }))).ToString());
				case "10-02-B0-0B-10-F0": return Encoding.ASCII.GetBytes(CountRate.ToString(System.Globalization.CultureInfo.InvariantCulture));
				case "10-02-B4-07-20": return Encoding.ASCII.GetBytes(GetParameter(new byte[] { 0x10, 0x02, 180, 3, 32 }) == null && GetParameter(new byte[] { 0x10, 0x02, 180, 85, 32 }) == null ? "0" : "2");
				case "10-02-B3-14-00": case "10-02-B2-22-10": case "10-02-B4-5E-20": return Encoding.ASCII.GetBytes("0");
				default: return null;
			}
		}

		public void SetParameter(byte[] address, byte[] value)
		{
			lock (parameters) parameters[BitConverter.ToString(address)] = value;
		}

		/// <summary>The NAMUR status the device reports (0 ok); SetVvoIdentification puts it into the table.</summary>
		public byte NamurStatus { get; set; }

		/// <summary>VVO3 indexes a P3 sensor answers from its state: its modification record, change counters, status signal,
		/// the peak values of its electronics temperature, the status of its echo curve recording and its serial number as text.</summary>
		public const int ModificationIndex = 14, ChangeCountersIndex = 16, SignalStatusIndex = 273, TemperaturePeaksIndex = 288, EchoRecordingStatusIndex = 6, DeviceModeIndex = 225, LinearisationIndex = 7, UnitsIndex = 222, SerialNumberStringIndex = 143;
		/// <summary>VVO3 index of an APL device's network protocols (one byte each, 1 on), as SetParameter puts them into its table.</summary>
		public const int AplProtocolsIndex = 1102;
		/// <summary>VVO3 indexes of an FMCW sensor's clock and its format.</summary>
		public const int ClockIndex = 148, ClockFormatIndex = 150;
		/// <summary>VVO3 indexes of the echo curve recording's configuration (base, extended) and its start (enable 1) or stop (0), stored as written.</summary>
		public static readonly byte[] EchoRecordingBaseAddress = { 252, 0, 122 }, EchoRecordingExtendedAddress = { 252, 0, 125 }, EchoRecordingEnableAddress = { 252, 0, 124 };
		/// <summary>The device state (0 ok) and its detailed code of the status signal, beside NamurStatus.</summary>
		public ushort DeviceState { get; set; }
		public uint DetailedState { get; set; }
		private float temperature = 25, minTemperature = 25, maxTemperature = 25;
		private uint minTemperatureTime, maxTemperatureTime;
		/// <summary>The electronics temperature (°C); the device keeps its lowest and highest value with their time (seconds since 1970).</summary>
		public float ElectronicsTemperature
		{
			get { return temperature; }
			set
			{
				uint now = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
				temperature = value;
				if (value < minTemperature) { minTemperature = value; minTemperatureTime = now; }
				if (value > maxTemperature) { maxTemperature = value; maxTemperatureTime = now; }
			}
		}

		/// <summary>The device details (sensor details) in two columns (label, value): SetVvoParameters puts them into the table
		/// as escaped 116[line, column, block] in blocks of 16 characters, where a hardware exchange writes them too.</summary>
		public string[][] DeviceDetails { get; set; } =
		{
			new[] { "Measuring principle", "Frequency", "Measuring range" },
			new[] { "Pulse radar", "26 GHz", "0 ... 35 m" }
		};

		/// <summary>A block of the device details the device does not hold (past a line's end, a line after the last): empty.</summary>
		private static byte[] EmptyDetailsBlock(byte[] address)
		{
			return address.Length == 6 && address[0] == 0x10 && address[1] == 0x02 && address[2] == 116 ? new byte[0] : null;
		}

		/// <summary>VVO3 indexes of a point level switch: the states of its two switching outputs, their simulation (enable and
		/// simulated state, written by the proof test) and the peaks of its front end temperature.</summary>
		public const int SwitchingStatesIndex = 310, SimulationSwitchingState1Index = 172, FrontEndTemperaturePeaksIndex = 311;
		/// <summary>The states of the switching outputs (0 off, 1 on) the switch measures; a simulation switched on puts its state in their place.</summary>
		public byte[] SwitchingStates { get; } = { 0, 0 };
		/// <summary>The front end temperature (°C), which stays as it is: its peaks are this value.</summary>
		public float FrontEndTemperature { get; set; } = 30;

		/// <summary>
		/// The answer of a VVO3 structure kept in the device's state (values high byte first): the status signal (NAMUR
		/// status, device state, detailed state), the temperature peaks (time and value of the minimum, of the maximum), the
		/// change counters (escaped 8[0..3]) and the modification record (their sum; day, month, year, hour, minute, second
		/// of the last change, escaped 7[0..5]), the impedance curve transfer and the echo curve storage's (status, packet count,
		/// the next packet with its number), the state of the last curve stored (not busy, its selection, no error), the echo
		/// curve recording's status (recording as last enabled, times of the first and last curve stored, their number, time of
		/// the comparison curve), the clock of an FMCW sensor (year, month, day, hour, minute, second, 24 hours: ClockOffset ahead
		/// of this machine's), its units, a pulse radar's as well (distance m, temperature °C) and the first struct
		/// of its linearisation table (validity, two points X;Y) as written, else linear (0;0 and 100;100); a P3 radiation sensor's
		/// data collection status and filtered count rate; the serial number as text (SerialNumber, 12 characters, zero-filled);
		/// null for any other parameter.
		/// </summary>
		private byte[] Vvo3State(byte[] address)
		{
			if (address.Length != 3 || address[0] != 252)
				return null;
			List<byte> data = new List<byte>();
			Action<uint, int> add = (value, size) => { for (int i = size - 1; i >= 0; i--) data.Add((byte)(value >> (8 * i))); };
			Func<byte[], uint> number = a => { byte[] v = GetParameter(a); return v == null ? 0 : uint.Parse(Encoding.ASCII.GetString(v)); };
			switch ((address[1] << 8) | address[2])
			{
				case ChangeCountersIndex:
					for (byte i = 0; i < 4; i++) add(number(new byte[] { 0x10, 0x02, 8, i }), 2);
					break;
				case ModificationIndex:
					add(Enumerable.Range(0, 4).Aggregate(0u, (sum, i) => sum + number(new byte[] { 0x10, 0x02, 8, (byte)i })), 4);
					foreach (int part in new[] { 2, 1, 0, 3, 4, 5 })
						add(number(new byte[] { 0x10, 0x02, 7, (byte)part, 0, 0 }), part == 0 ? 2 : 1);
					break;
				case SignalStatusIndex: data.Add(NamurStatus); add(DeviceState, 2); add(DetailedState, 4); break;
				case TemperaturePeaksIndex: add(minTemperatureTime, 4); add(Bits(minTemperature), 4); add(maxTemperatureTime, 4); add(Bits(maxTemperature), 4); break;
				case ImpedanceCurveStatusIndex: case EchoStorageStatusIndex: add(transferGuiId, 2); data.Add((byte)(transfer == null ? 2 : 1)); break;
				case ImpedanceCurvePacketCountIndex: case EchoStoragePacketCountIndex:
					if (transfer == null)
						return null;
					add((uint)((transfer.Length + transferPacketSize - 1) / transferPacketSize), transferNumberSize);
					break;
				case ImpedanceCurvePacketIndex: case EchoStoragePacketIndex:
					if (transfer == null)
						return null;
					add((uint)transferPacket, transferNumberSize);
					data.AddRange(transfer.Skip(transferPacket++ * transferPacketSize).Take(transferPacketSize));
					break;
				case EchoStoreStateIndex: data.AddRange(new byte[] { 0, storedSelection, 0 }); break;
				case ClockIndex:
					DateTime clock = DateTime.Now + ClockOffset;
					add((uint)clock.Year, 2);
					data.AddRange(new[] { clock.Month, clock.Day, clock.Hour, clock.Minute, clock.Second, 0 }.Select(part => (byte)part));
					break;
				case ClockFormatIndex: data.Add(0); break;
				case DeviceModeIndex: case UnitsIndex: add(45, 2); add(32, 2); break;
				case SerialNumberStringIndex: data.AddRange(Encoding.ASCII.GetBytes(SerialNumber.ToString().PadRight(12, '\0'))); break;
				case LinearisationIndex:
					byte[] points = GetParameter(address);
					if (points != null)
						return points;
					data.Add(1);
					foreach (float point in new float[] { 0, 0, 100, 100 }) add(Bits(point), 4);
					break;
				case DataCollectStatusIndex:
					byte[] control = GetParameter(new byte[] { 252, DataCollectControlIndex >> 8, DataCollectControlIndex & 0xFF });
					bool collected = control != null && control[0] != 0;
					data.Add((byte)(collected ? 2 : 0));
					add(collected ? BigEndian(control, 1, 4) : 0, 4);
					add(Bits((float)CountRate), 4);
					add(0, 4);
					break;
				case CountRateFilteredIndex: add(Bits((float)CountRate), 4); break;
				case EchoRecordingStatusIndex:
					data.Add((GetParameter(EchoRecordingEnableAddress) ?? new byte[1])[0]);
					add(StoredCurves.Select(c => c.Time).FirstOrDefault(), 4);
					add(StoredCurves.Select(c => c.Time).LastOrDefault(), 4);
					add((uint)StoredCurves.Count, 4);
					add(ComparisonCurve == null ? 0 : ComparisonCurve.Time, 4);
					break;
				case FrontEndTemperaturePeaksIndex: add(0, 4); add(Bits(FrontEndTemperature), 4); add(0, 4); add(Bits(FrontEndTemperature), 4); break;
				case SwitchingStatesIndex:
					for (int i = 0; i < SwitchingStates.Length; i++)
					{
						byte[] simulation = GetParameter(new byte[] { 252, 0, (byte)(SimulationSwitchingState1Index + i) });
						data.Add(simulation != null && simulation.Length == 2 && simulation[0] == 1 ? simulation[1] : SwitchingStates[i]);
					}
					break;
				default: return null;
			}
			return data.ToArray();
		}

		/// <summary>VVO3 indexes of a point level switch's impedance curve transfer: packet count, packet pointer, packet, request,
		/// status, end of the transfer.</summary>
		public const int ImpedanceCurvePacketCountIndex = 177, ImpedanceCurvePacketPointerIndex = 178, ImpedanceCurvePacketIndex = 179,
			ImpedanceCurveRequestIndex = 180, ImpedanceCurveStatusIndex = 181, ImpedanceCurveFinishedIndex = 182;
		/// <summary>The point level switch's impedance curve: its amplitude at 0 % to 100 % of its frequency sweep, a value each 0.5 %.</summary>
		public double[] ImpedanceCurve { get; set; } = Enumerable.Range(0, 201).Select(i => Math.Round(20 + 60 * Math.Exp(-Math.Pow((i - 120) / 20.0, 2)), 2)).ToArray();
		/// <summary>The curve transfer the device prepared (impedance curve or stored echo curves), the size of its packets, the
		/// next packet, the bytes of the packet count and number (impedance curve 2, echo curve storage 4) and the GUI id.</summary>
		private byte[] transfer;
		private int transferPacketSize, transferPacket, transferNumberSize;
		private uint transferGuiId;

		/// <summary>
		/// A write to the impedance curve transfer: the request (selection, resolution 0 fine / 1 coarse, packet size, GUI
		/// id, timeout) prepares the curve as the switch sends it: selection, status, application and output modes (1 byte
		/// each), the adjustments (12 values), the impedance point (2), the switching states (4 bytes) and the covered state,
		/// all 0 (no adjustment), then the points (fine each 0.5 %, coarse each 1 %), each value x100, 2 bytes high byte
		/// first; the pointer sets the next packet, the end closes the transfer. The echo curve storage's (see StoredCurves) as
		/// well. False for any other parameter.
		/// </summary>
		private bool CurveTransferWrite(byte[] address, byte[] value)
		{
			if (address.Length != 3 || address[0] != 252)
				return false;
			switch ((address[1] << 8) | address[2])
			{
				case ImpedanceCurveRequestIndex:
					List<byte> data = new List<byte> { value[0], value[1] };
					data.AddRange(new byte[37]);
					for (int i = 0; i < ImpedanceCurve.Length; i += value[2] == 0 ? 1 : 2)
					{
						short point = (short)Math.Round(ImpedanceCurve[i] * 100);
						data.AddRange(new[] { (byte)(point >> 8), (byte)point });
					}
					transferPacketSize = value[3];
					transferGuiId = BigEndian(value, 4, 2);
					transferPacket = 0;
					transferNumberSize = 2;
					transfer = data.ToArray();
					return true;
				case ImpedanceCurvePacketPointerIndex:
					transferPacket = (int)BigEndian(value, 2, 2);
					return true;
				case EchoStoragePacketPointerIndex:
					transferPacket = (int)BigEndian(value, 2, 4);
					return true;
				case ImpedanceCurveFinishedIndex: case EchoStorageFinishedIndex:
					transfer = null;
					return true;
				case EchoStoreCurveIndex:
					StoredEchoCurve stored = new StoredEchoCurve { Time = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds, Curve = EchoCurve.ToArray() };
					storedSelection = value[0];
					if (value[0] == 1)
						StoredCurves.Add(stored);
					else
						ComparisonCurve = stored;
					return true;
				case EchoStorageComparisonRequestIndex: case EchoStorageStoredRequestIndex:
					bool logbook = address[2] == EchoStorageStoredRequestIndex;
					int at = logbook ? 8 : 0;
					List<StoredEchoCurve> curves = logbook ? StoredCurves.Where(c => c.Time >= BigEndian(value, 0, 4) && c.Time <= BigEndian(value, 4, 4)).ToList()
						: ComparisonCurve == null ? new List<StoredEchoCurve>() : new List<StoredEchoCurve> { ComparisonCurve };
					transferPacketSize = (int)BigEndian(value, at, 2);
					transferGuiId = BigEndian(value, at + 2, 2);
					transferPacket = 0;
					transferNumberSize = 4;
					transfer = curves.Count == 0 ? null : EchoCurveSets(curves);
					return true;
			}
			return false;
		}

		/// <summary>The unsigned number of the bytes of the value from that position, high byte first.</summary>
		private static uint BigEndian(byte[] value, int at, int size)
		{
			return (uint)value.Skip(at).Take(size).Aggregate(0L, (n, b) => n << 8 | b);
		}

		/// <summary>The bits of a float (IEEE 754 single), as the device sends it.</summary>
		private static uint Bits(float value)
		{
			return BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
		}

		/// <summary>VVO3 indexes of a P3 sensor's echo curve storage: the store request (selection 1 the logbook, 0 the comparison
		/// curve) and its state; the transfer requests of the comparison curve (packet size, GUI id, timeout) and of the logbook
		/// (the curves stored from a time to a time, packet size, GUI id, timeout), the end of the transfer, its packet, packet
		/// count, packet pointer (GUI id, packet) and status.</summary>
		public const int EchoStoreCurveIndex = 112, EchoStoreStateIndex = 105, EchoStorageComparisonRequestIndex = 123, EchoStorageStoredRequestIndex = 126,
			EchoStorageFinishedIndex = 127, EchoStoragePacketIndex = 128, EchoStoragePacketCountIndex = 129, EchoStoragePacketPointerIndex = 130, EchoStorageStatusIndex = 131;
		/// <summary>An echo curve the P3 sensor stored: its time (seconds since 1970) and its samples, EchoCurve when it was stored.</summary>
		public class StoredEchoCurve
		{
			public uint Time;
			public byte[] Curve;
		}
		/// <summary>The echo curves stored in the logbook, oldest first, and the comparison curve (null: none stored).</summary>
		public List<StoredEchoCurve> StoredCurves { get; } = new List<StoredEchoCurve>();
		public StoredEchoCurve ComparisonCurve { get; set; }
		private byte storedSelection;

		/// <summary>
		/// Stored echo curves as the P3 sensor sends them: their number, the operating mode (0), the unit (45: m), low byte first,
		/// then for each its time (low byte first) and three blocks, each its type (2 bytes) and version (1), high byte first:
		/// the curve (type 2: header length 25, x scale 0.025 m, x offset 0, y scale 1, y offset 0, the numbers of compressed
		/// and uncompressed bytes, reference echo 0, the samples compressed), the echo list (type 8: no echo) and the additional
		/// data (type 0x40: 28 bytes, all 0 but the distance, m, of the highest sample).
		/// </summary>
		private static byte[] EchoCurveSets(List<StoredEchoCurve> curves)
		{
			List<byte> data = new List<byte> { (byte)curves.Count, 0, 45, 0 };
			Action<uint, int> add = (value, size) => { for (int i = size - 1; i >= 0; i--) data.Add((byte)(value >> (8 * i))); };
			foreach (StoredEchoCurve curve in curves)
			{
				data.AddRange(new[] { (byte)curve.Time, (byte)(curve.Time >> 8), (byte)(curve.Time >> 16), (byte)(curve.Time >> 24) });
				byte[] compressed = Compress(curve.Curve);
				add(2, 2);
				data.AddRange(new byte[] { 1, 25 });
				foreach (float f in new[] { 0.025f, 0, 1, 0 })
					add(Bits(f), 4);
				add((uint)compressed.Length, 2);
				add((uint)curve.Curve.Length * 2, 2);
				add(0, 4);
				data.AddRange(compressed);
				data.AddRange(new byte[] { 0, 8, 1, 0, 0, 0, 0x40, 1, 28 });
				data.AddRange(new byte[23]);
				add(Bits(Array.IndexOf(curve.Curve, curve.Curve.Max()) * 0.025f), 4);
				data.Add(0);
			}
			return data.ToArray();
		}

		/// <summary>
		/// Samples compressed as the P3 sensor sends them, high bit first: the first value (16 bits), then each difference to
		/// the value before: its class (2 bits; 0: 0..3, 1: 4..19, 2: 20..147, 3: from 148), a sign bit and its amount above
		/// the class's base in 2, 4, 7 or 15 bits, of a negative difference the amount less one with its bits inverted.
		/// </summary>
		private static byte[] Compress(byte[] samples)
		{
			List<bool> bits = new List<bool>();
			Action<int, int> put = (value, count) => { for (int i = count - 1; i >= 0; i--) bits.Add((value >> i & 1) != 0); };
			int[] bases = { 0, 4, 20, 148 }, sizes = { 2, 4, 7, 15 };
			put(samples[0], 16);
			for (int i = 1; i < samples.Length; i++)
			{
				int difference = samples[i] - samples[i - 1], amount = difference < 0 ? -difference - 1 : difference;
				int c = amount < 4 ? 0 : amount < 20 ? 1 : amount < 148 ? 2 : 3;
				put(c, 2);
				put(difference < 0 ? 1 : 0, 1);
				put(difference < 0 ? ~(amount - bases[c]) : amount - bases[c], sizes[c]);
			}
			byte[] packed = new byte[(bits.Count + 7) / 8];
			for (int i = 0; i < bits.Count; i++)
				if (bits[i])
					packed[i / 8] |= (byte)(0x80 >> (i % 8));
			return packed;
		}

		/// <summary>
		/// Puts the device's identification into its table as a plics (P2) sensor answers it (values as text): 93[0] the
		/// family probe (20: P2), escaped 72[0,0] the device status (NamurStatus), 41[0,0] the serial number, 9 the device
		/// name, 29[0] the device type number (DtmId's last three digits), 29[1] the measuring principle (MeasuringPrinciple),
		/// 29[6] the bus (3 HART two-wire), 10[2,0..2] and 10[0,0..2] the software and boot versions, 44[1,1] the HART
		/// address, 33[0,0,0] no WHG approval, 29[8] HART off, 159[1,0,0] the fieldbus manufacturer, 159[2,0,0] its device type (DeviceType), 6[0,0] the tag; 11 the device name;
		/// a ProTrac's 33[4,0,0] and 33[4] no SIL approval, 0xD3[0] its lock state (ProTracLockState, open unless set) and
		/// 180[38|79|34|35|32|98|31,32] the simulation of its measured values (count rate, process value, analogue and digital
		/// input, relay, switching state, current) off, written they are kept as written; 34[3] the format of its clock (0).
		/// </summary>
		public void SetVvoIdentification()
		{
			Func<string, byte[]> text = v => Encoding.GetEncoding("ISO-8859-1").GetBytes(v);
			SetParameter(new byte[] { 93, 0 }, text("20"));
			SetParameter(new byte[] { 0x10, 0x02, 72, 0, 0 }, text(NamurStatus.ToString()));
			SetParameter(new byte[] { 0x10, 0x02, 41, 0, 0 }, text(SerialNumber.ToString()));
			SetParameter(new byte[] { 0x10, 0x02, 9 }, text(DeviceName));
			SetParameter(new byte[] { 0x10, 0x02, 29, 0 }, text(int.Parse(DtmId.Substring(DtmId.Length - 3)).ToString()));
			SetParameter(new byte[] { 0x10, 0x02, 29, 1 }, text(MeasuringPrinciple.ToString()));
			SetParameter(new byte[] { 0x10, 0x02, 29, 6 }, text("3"));
			foreach (byte part in new byte[] { 0, 2 })
			{
				SetParameter(new byte[] { 0x10, 0x02, 10, part, 0 }, text("1"));
				SetParameter(new byte[] { 0x10, 0x02, 10, part, 1 }, text("0"));
				SetParameter(new byte[] { 0x10, 0x02, 10, part, 2 }, text("0"));
			}
			SetParameter(new byte[] { 0x10, 0x02, 44, 1, 1 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 33, 0, 0, 0 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 33, 4, 0, 0 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 33, 4 }, text("0"));
			if (GetParameter(ProTracLockStateAddress) == null)
				ProTracLockState = 2;
			foreach (byte flag in new byte[] { 38, 79, 34, 35, 32, 98, 31 })
				SetParameter(new byte[] { 0x10, 0x02, 180, flag, 32 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 34, 3 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 29, 8 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 159, 1, 0, 0 }, text(Manufacturer));
			SetParameter(new byte[] { 0x10, 0x02, 159, 2, 0, 0 }, text(DeviceType));
			SetParameter(new byte[] { 0x10, 0x02, 6, 0, 0 }, text(Tag));
			SetParameter(new byte[] { 11 }, text(DeviceName));
		}

		/// <summary>
		/// Puts the plics sensor's parameters into its table (values as text, struct items separated by ';'): 3[0] the tag,
		/// 19[0,0] the serial number, 20[0] the distance, 21[0] the distance unit, escaped 1[1,0..1,45,1] the adjustment (distance
		/// at min. and max., m) and 1[1,2..3,57,1] its levels (%), 23[0] the damping,
		/// escaped 8[0..3] the change counters (user parameters, linearisation table, false signals, lab parameters) and a
		/// ProTrac's 8[5], 8[6] (its level and density calibration tables),
		/// 70[128,point,0|1] the linearisation table (0 % to 100 %), and for the false signal memory 35[254,52,0,curve,0|1,45]
		/// the ranges of the curves (start;end), escaped 17[0|1,1,45,1,2] the range ends, 83[30] the range's fraction,
		/// 27[0,45,1,2] the distance, 27[1,57,1,2] the percentage, 54[3,0] the number of false signals, 54[5,0] the
		/// packets of the false signal curve (none), 50[5,45] its scan rate, 18[1,0,48] the memory's end; escaped
		/// 7[0..5,0,0] the date of the last change (year, month, day, hour, minute, second); escaped 44[1,0] the HART address and
		/// 35[254,44,0,1,0] its range (lower;upper); escaped 29[4] the probe (no standpipe), 30[0,45] the standpipe length,
		/// 126[0..1] the application type, 122[0..1] the averaging, 12[1|3,45,1,1] the offsets of the distance (m); escaped
		/// 116[line,column,block] the device details (DeviceDetails); escaped 134[0,0,2] the values its trend memory holds
		/// (TrendMemorySize) and 134[1,0,3] those recorded (TrendCount, or as many as TrendValues), whose settings (131..134[0,0,n]) and action
		/// (135[0,0]: 0 stopped, 1 recording) are kept as written; the recording's (131..134[1,0,n]): a value a minute (133[1,0,0],
		/// s) of the distance in m (134[1,0,4]), no temperature, no start or stop condition; its values up to now (142[9,0,0,51],
		/// s), each of TrendValues (a float, lowest byte first) and its status (1 valid), in packets of 16 bytes (136[9,0,0,packet, lowest
		/// byte first]), their number 143[9,0,0]; VVO3 226 the lock status (open).
		/// </summary>
		public void SetVvoParameters()
		{
			Func<string, byte[]> text = v => Encoding.GetEncoding("ISO-8859-1").GetBytes(v);
			LockState = 0;
			SetParameter(new byte[] { 3, 0 }, text(Tag));
			for (byte column = 0; column < DeviceDetails.Length; column++)
				for (byte line = 0; line < DeviceDetails[column].Length; line++)
					for (byte block = 0; 16 * block < DeviceDetails[column][line].Length; block++)
						SetParameter(new byte[] { 0x10, 0x02, 116, line, column, block }, text(DeviceDetails[column][line].Substring(16 * block, Math.Min(16, DeviceDetails[column][line].Length - 16 * block))));
			SetParameter(new byte[] { 19, 0, 0 }, text(SerialNumber.ToString()));
			SetParameter(new byte[] { 20, 0 }, text("4.2"));
			SetParameter(new byte[] { 21, 0 }, text("45"));
			SetParameter(new byte[] { 0x10, 0x02, 1, 1, 0, 45, 1 }, text("10"));
			SetParameter(new byte[] { 0x10, 0x02, 1, 1, 1, 45, 1 }, text("1"));
			SetParameter(new byte[] { 0x10, 0x02, 1, 1, 2, 57, 1 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 1, 1, 3, 57, 1 }, text("100"));
			SetParameter(new byte[] { 23, 0 }, text("0"));
			foreach (byte counter in new byte[] { 0, 1, 2, 3, 5, 6 })
				SetParameter(new byte[] { 0x10, 0x02, 8, counter }, text("1"));
			SetParameter(new byte[] { 0x10, 0x02, 70, 128, 0, 0 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 70, 128, 0, 1 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 70, 128, 1, 0 }, text("100"));
			SetParameter(new byte[] { 0x10, 0x02, 70, 128, 1, 1 }, text("100"));
			foreach (byte curve in new byte[] { 1, 5 })
				for (byte end = 0; end < 2; end++)
					SetParameter(new byte[] { 35, 254, 52, 0, curve, end, 45 }, text("0;30"));
			SetParameter(new byte[] { 0x10, 0x02, 17, 0, 1, 45, 1, 2 }, text("30"));
			SetParameter(new byte[] { 0x10, 0x02, 17, 1, 1, 45, 1, 2 }, text("30"));
			SetParameter(new byte[] { 0x10, 0x02, 83, 30 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 27, 0, 45, 1, 2 }, text("4.2"));
			SetParameter(new byte[] { 0x10, 0x02, 27, 1, 57, 1, 2 }, text("85.7"));
			SetParameter(new byte[] { 0x10, 0x02, 54, 3, 0 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 54, 5, 0 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 50, 5, 45 }, text("0.1"));
			SetParameter(new byte[] { 0x10, 0x02, 18, 1, 0, 48 }, text("30"));
			SetParameter(new byte[] { 0x10, 0x02, 44, 1, 0 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 29, 4 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 30, 0, 45 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 126, 0 }, text("1"));
			SetParameter(new byte[] { 0x10, 0x02, 126, 1 }, text("1"));
			SetParameter(new byte[] { 0x10, 0x02, 122, 0 }, text("1"));
			SetParameter(new byte[] { 0x10, 0x02, 122, 1 }, text("1"));
			SetParameter(new byte[] { 0x10, 0x02, 12, 1, 45, 1, 1 }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 12, 3, 45, 1, 1 }, text("0"));
			SetParameter(new byte[] { 35, 254, 44, 0, 1, 0 }, text("0;15"));
			SetParameter(new byte[] { 0x10, 0x02, 134, 0, 0, 2 }, text(TrendMemorySize.ToString()));
			SetParameter(new byte[] { 0x10, 0x02, 135, 0, 0 }, text("0"));
			float[] values = TrendValues ?? Enumerable.Repeat(4.2f, TrendCount).ToArray();
			SetParameter(new byte[] { 0x10, 0x02, 134, 1, 0, 3 }, text(values.Length.ToString()));
			foreach (byte[] setting in new[] { new byte[] { 131, 0 }, new byte[] { 131, 1 }, new byte[] { 131, 2 }, new byte[] { 132, 1 }, new byte[] { 132, 2 },
				new byte[] { 132, 3 }, new byte[] { 132, 4 }, new byte[] { 132, 5 }, new byte[] { 133, 1 }, new byte[] { 133, 2 }, new byte[] { 133, 3 }, new byte[] { 134, 0 }, new byte[] { 134, 1 } })
				SetParameter(new byte[] { 0x10, 0x02, setting[0], 1, 0, setting[1] }, text("0"));
			SetParameter(new byte[] { 0x10, 0x02, 133, 1, 0, 0 }, text("60"));
			SetParameter(new byte[] { 0x10, 0x02, 134, 1, 0, 4 }, text("45"));
			SetParameter(new byte[] { 0x10, 0x02, 142, 9, 0, 0, 51 }, text((-60 * values.Length).ToString()));
			byte[] recorded = values.SelectMany(v => BitConverter.GetBytes(v).Concat(new byte[] { 1 })).ToArray();
			SetParameter(new byte[] { 0x10, 0x02, 143, 9, 0, 0 }, text(((recorded.Length + 15) / 16).ToString()));
			for (int packet = 0; 16 * packet < recorded.Length; packet++)
			{
				byte[] data = new byte[16];
				Array.Copy(recorded, 16 * packet, data, 0, Math.Min(16, recorded.Length - 16 * packet));
				SetParameter(new byte[] { 0x10, 0x02, 136, 9, 0, 0, (byte)packet, (byte)(packet >> 8) }, data);
			}
			int[] modified = { 2026, 1, 1, 8, 0, 0 };
			for (byte part = 0; part < 6; part++)
				SetParameter(new byte[] { 0x10, 0x02, 7, part, 0, 0 }, text(modified[part].ToString()));
			// the registers of its Modbus register list (dtm/xml/ModbusRegister.xml): address, device state, distance (float, high word first)
			uint distance = Bits(4.2f);
			SetRegister(true, 200, 1);
			SetRegister(false, 100, DeviceState);
			SetRegister(false, 101, (ushort)(distance >> 16));
			SetRegister(false, 102, (ushort)distance);
			SetVvoEchoCurve();
		}

		/// <summary>The number of values the device's trend memory holds.</summary>
		public int TrendMemorySize { get; set; } = 60000;
		/// <summary>The values the device trend has recorded (escaped 134[1,0,3]): an hour's.</summary>
		public int TrendCount { get; set; } = 60;
		/// <summary>The recorded values, a value a minute up to now; unset, TrendCount times the distance (4.2 m).</summary>
		public float[] TrendValues { get; set; }

		/// <summary>
		/// The sensor's raw value curve, one amplitude a sample of 2.5 cm (the echo at the distance of 4.2 m), in packets of
		/// 16 samples; at most 224 samples, as the answer to a telegram holds 14 packets.
		/// </summary>
		public byte[] EchoCurve { get; set; } = Enumerable.Range(0, 208).Select(i => (byte)(Math.Abs(i - 168) < 12 ? 90 - 5 * Math.Abs(i - 168) : 20 + i % 5)).ToArray();

		/// <summary>
		/// Puts EchoCurve into the table as the plics sensor provides its curves after the request (escaped 53[curve,0]):
		/// the raw value curve (1) and the echo curve (4) uncompressed (0), in packets of 16 samples 59[curve,0,packet],
		/// their number 54[curve,0] and scan rate (m) 50[curve,45]; the echo list (54[0,0]) holds no echo, the echo is
		/// approved (21[0|1,1,0,0]).
		/// </summary>
		public void SetVvoEchoCurve()
		{
			foreach (byte curve in new byte[] { 1, 4 })
			{
				SetParameter(new byte[] { 0x10, 0x02, 54, curve, 0 }, Encoding.ASCII.GetBytes(((EchoCurve.Length + 15) / 16).ToString()));
				SetParameter(new byte[] { 0x10, 0x02, 50, curve, 45 }, Encoding.ASCII.GetBytes("0.025"));
				for (int packet = 0; 16 * packet < EchoCurve.Length; packet++)
					SetParameter(new byte[] { 0x10, 0x02, 59, curve, 0, (byte)packet }, EchoCurve.Skip(16 * packet).Concat(new byte[16]).Take(16).ToArray());
			}
			SetParameter(new byte[] { 0x10, 0x02, 54, 0, 0 }, Encoding.ASCII.GetBytes("0"));
			SetParameter(new byte[] { 0x10, 0x02, 21, 0, 1, 0, 0 }, Encoding.ASCII.GetBytes("1"));
			SetParameter(new byte[] { 0x10, 0x02, 21, 1, 1, 0, 0 }, Encoding.ASCII.GetBytes("1"));
		}

		public byte[] GetParameter(byte[] address)
		{
			lock (parameters)
			{
				byte[] value;
				return parameters.TryGetValue(BitConverter.ToString(address), out value) ? value : null;
			}
		}

		/// <summary>Sets a Modbus register of the device (a holding register, else an input register).</summary>
		public void SetRegister(bool holding, int registerNo, ushort value)
		{
			lock (registers) registers[((holding ? ReadHoldingRegisters : ReadInputRegisters) << 16) | registerNo] = value;
		}

		/// <summary>Makes the device reachable through the Bluetooth radio stand-in under this address.</summary>
		public void AdvertiseOnBluetooth(string macAddress)
		{
			lock (BluetoothLe.BleCentral.InRange)
				BluetoothLe.BleCentral.InRange.Add(new BluetoothLe.BlePeripheral(
				new BluetoothLe.BleAdvertisement { Address = macAddress, LocalName = DeviceName, ManufacturerData = Identity, Rssi = -60 },
				VvoEndPoint) { RequiredPin = () => Pin });
		}

		private void WhoIsLoop()
		{
			while (running)
			{
				try
				{
					IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
					byte[] question = whoIsSocket.Receive(ref from);
					if (Encoding.ASCII.GetString(question) == "WHO IS ZALVAREN?")
					{
						byte[] answer = Encoding.ASCII.GetBytes(Identity);
						whoIsSocket.Send(answer, answer.Length, from);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		private void AcceptLoop()
		{
			while (running)
			{
				try
				{
					TcpClient client = listener.AcceptTcpClient();
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
				catch (Exception)
				{
				}
			}
		}

		private void Serve(TcpClient client)
		{
			using (client)
			{
				Stream stream = client.GetStream();
				try
				{
					while (running)
					{
						byte[] head = ReadExactly(stream, 2);
						byte[] request = new byte[1 + head[1]];
						Array.Copy(head, request, 2);
						Array.Copy(ReadExactly(stream, request.Length - 2), 0, request, 2, request.Length - 2);
						byte[] response = Answer(request);
						if (response != null)
						{
							stream.Write(response, 0, response.Length);
							Answered++;
							if (Psk != null && IsUnitCommand(request, 0x05))
							{
								Org.BouncyCastle.Tls.TlsServerProtocol tls = new Org.BouncyCastle.Tls.TlsServerProtocol(client.GetStream());
								tls.Accept(new PskServer(Psk));
								stream = tls.Stream;
							}
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>True for a passthrough telegram whose data end with the device unit's command [2][0xA1][command].</summary>
		private static bool IsUnitCommand(byte[] request, byte command)
		{
			int n = request.Length - 1;
			return request[2] == CmdPassthrough && n >= 7 && request[n - 3] == 2 && request[n - 2] == 0xA1 && request[n - 1] == command;
		}

		/// <summary>The device's side of the TLS-PSK handshake: the key of any identity comes from the device's PSK.</summary>
		private class PskServer : Org.BouncyCastle.Tls.PskTlsServer
		{
			public PskServer(string psk)
				: base(new Org.BouncyCastle.Tls.Crypto.Impl.BC.BcTlsCrypto(new Org.BouncyCastle.Security.SecureRandom()), new Keys(psk))
			{
			}

			protected override Org.BouncyCastle.Tls.ProtocolVersion[] GetSupportedVersions()
			{
				return Org.BouncyCastle.Tls.ProtocolVersion.TLSv12.Only();
			}

			private class Keys : Org.BouncyCastle.Tls.TlsPskIdentityManager
			{
				private readonly string psk;

				public Keys(string psk)
				{
					this.psk = psk.Trim().ToUpper().Replace("-", "");
				}

				public byte[] GetHint()
				{
					return null;
				}

				public byte[] GetPsk(byte[] identity)
				{
					using (SHA256 sha = SHA256.Create())
						return sha.ComputeHash(Encoding.ASCII.GetBytes(psk).Concat(identity).ToArray());
				}
			}
		}

		private static byte[] ReadExactly(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			int got = 0;
			while (got < count)
			{
				int n = stream.Read(buffer, got, count - got);
				if (n <= 0)
					throw new IOException("closed");
				got += n;
			}
			return buffer;
		}

		/// <summary>The response telegram, or null for a telegram with a wrong check byte.</summary>
		public byte[] Answer(byte[] request)
		{
			byte[] body = new byte[request.Length - 1];
			Array.Copy(request, body, body.Length);
			if (request.Length < 5 || Crc(body) != request[request.Length - 1])
				return null;
			byte cmd = request[2];
			int dataStart = 4 + request[3];
			byte[] data = new byte[request.Length - 1 - dataStart];
			Array.Copy(request, dataStart, data, 0, data.Length);

			List<byte> payload = new List<byte>();
			if (cmd == CmdPassthrough)
			{
				// commands of the device's own unit end the data: [2][0xA1][command]
				if (IsUnitCommand(request, 0x04))
				{
					AddUInt(payload, SerialNumber);
					AddUInt(payload, Psk == null ? 0u : 1u); // encryption needed
				}
				else if (IsUnitCommand(request, 0x05))
				{
					AddUInt(payload, Psk == null ? 0u : 1u); // encryption started
				}
			}
			else if (cmd == ReadHoldingRegisters || cmd == ReadInputRegisters)
			{
				// Modbus PDU [function code][start register][count], registers high byte first; a register the device
				// does not have gives the exception "illegal data address" (2)
				int start = (data[1] << 8) | data[2], count = (data[3] << 8) | data[4];
				List<byte> values = new List<byte>();
				lock (registers)
					for (int i = 0; i < count && values != null; i++)
					{
						ushort value;
						if (registers.TryGetValue((cmd << 16) | (start + i), out value))
							values.AddRange(new[] { (byte)(value >> 8), (byte)value });
						else
							values = null;
					}
				if (values == null)
					payload.AddRange(new byte[] { (byte)(cmd | 0x80), 2 });
				else
				{
					payload.Add(cmd);
					payload.Add((byte)values.Count);
					payload.AddRange(values);
				}
			}
			else if (cmd == CmdUpload || cmd == CmdDownload)
			{
				// [count] then per parameter [recLen][idxLen][parameter number and indexes][data]
				int pos = 1;
				for (int i = 0; i < data[0] && pos < data.Length; i++)
				{
					int recLen = data[pos];
					byte[] address = new byte[data[pos + 1]];
					Array.Copy(data, pos + 2, address, 0, address.Length);
					byte[] value = new byte[recLen - 2 - address.Length];
					Array.Copy(data, pos + 2 + address.Length, value, 0, value.Length);
					pos += recLen;
					byte[] authentication = Authenticate(address, value, cmd == CmdDownload);
					if (authentication != null)
					{
						payload.AddRange(authentication);
					}
					else if (cmd == CmdDownload && BitConverter.ToString(address) == BitConverter.ToString(LockRequestAddress))
					{
						payload.AddRange(new byte[] { 2, (byte)(LockRequest(value) ? 0 : 2) }); // 2: refused
					}
					else if (cmd == CmdDownload && new[] { ProTracLockAddress, ProTracUnlockAddress, ProTracPinActionAddress }.Any(a => BitConverter.ToString(a) == BitConverter.ToString(address)))
					{
						payload.AddRange(new byte[] { 2, (byte)(ProTracLockRequest(BitConverter.ToString(address), value) ? 0 : 2) });
					}
					else if (cmd == CmdDownload && CurveTransferWrite(address, value))
					{
						payload.AddRange(new byte[] { 2, 0 });
					}
					else if (cmd == CmdDownload)
					{
						Write(address, value);
						ControllerRequest(address, value);
						payload.AddRange(new byte[] { 2, 0 });
					}
					else
					{
						byte[] stored = Vvo3State(address) ?? ControllerState(address) ?? DataCollectState(address) ?? (BitConverter.ToString(address) == BitConverter.ToString(LoopCounterAddress)
							? Encoding.ASCII.GetBytes((measuring.ElapsedMilliseconds / 20 & 0xFFFF).ToString()) : GetParameter(address)) ?? EmptyDetailsBlock(address);
						if (stored == null)
						{
							payload.AddRange(new byte[] { 2, 1 }); // unknown parameter
						}
						else
						{
							payload.Add((byte)(2 + stored.Length));
							payload.Add(0);
							payload.AddRange(stored);
						}
					}
				}
			}
			List<byte> response = new List<byte> { request[0], (byte)(payload.Count + 2) };
			response.AddRange(payload);
			response.Add(Crc(response.ToArray()));
			return response.ToArray();
		}

		/// <summary>
		/// Stores a written value as the plics sensor does: its commands (escaped 22[2] clears the false signal memory,
		/// escaped 22[7] resets the offset correction's measurement, escaped 53 provides a curve, escaped 141 the trend's
		/// range) are carried out at once and
		/// then read 0 (idle); a written offset (escaped 12[1,45,1,1]) moves the measured distance (27[0,45,1,2], 20[0]) with it; a written user parameter (not
		/// escaped) counts up change counter 8[0], a point of the linearisation table (escaped 70) 8[1], a part of the false
		/// signal memory (escaped 59, 22[2]) 8[2]; the other escaped ones (curve settings, modification date) count nothing; a
		/// ProTrac's trend activation (escaped 260) is taken into its trend status (escaped 259) as its first item; an APL
		/// device's protocol written by its sub index (e.g. HTTP, its web server) is switched in its protocols (VVO3 AplProtocolsIndex).
		/// </summary>
		private void Write(byte[] address, byte[] value)
		{
			bool escaped = address.Length > 2 && address[0] == 0x10 && address[1] == 0x02;
			int number = escaped ? address[2] : -1;
			int counter = escaped ? -1 : 0;
			lock (parameters)
			{
				if (number == 22 && address.Length == 4 && address[3] == 2)
				{
					foreach (string key in parameters.Keys.Where(k => k.StartsWith(BitConverter.ToString(new byte[] { 0x10, 0x02, 59, 5 }))).ToList())
						parameters.Remove(key);
					parameters[BitConverter.ToString(new byte[] { 0x10, 0x02, 54, 3, 0 })] = new byte[] { (byte)'0' };
					value = new byte[] { (byte)'0' };
					counter = 2;
				}
				else if (number == 53 || number == 141)
					value = new byte[] { (byte)'0' };
				else if (number == 70)
					counter = 1;
				else if (number == 59)
					counter = 2;
				else if (number == 22 && address.Length > 3 && address[3] == 7)
					value = new byte[] { (byte)'0' };
				else if (number == 12 && address.Length == 7 && address[3] == 1)
				{
					// the measured distance (27[0,45,1,2] and 20[0]) moves with the offset
					Func<byte[], double> real = v => double.Parse(Encoding.ASCII.GetString(v).Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
					byte[] old;
					double shift = real(value) - (parameters.TryGetValue(BitConverter.ToString(address), out old) ? real(old) : 0);
					foreach (string distance in new[] { BitConverter.ToString(new byte[] { 0x10, 0x02, 27, 0, 45, 1, 2 }), BitConverter.ToString(new byte[] { 20, 0 }) })
						parameters[distance] = Encoding.ASCII.GetBytes((real(parameters[distance]) + shift).ToString(System.Globalization.CultureInfo.InvariantCulture));
				}
				else if (number == 16 && address.Length == 4 && address[3] == 11)
				{
					value = DielectricConstant();
				}
				else if (number == (260 & 0xFF) && address.Length == 3)
				{
					// a ProTrac's trend status (escaped 259: activation;first time;last time;memory size;count) follows its activation (escaped 260)
					string trend = BitConverter.ToString(new byte[] { 0x10, 0x02, 259 & 0xFF });
					byte[] status;
					if (parameters.TryGetValue(trend, out status))
						parameters[trend] = value.Concat(status.SkipWhile(b => b != ';')).ToArray();
				}
				else if (address.Length == 4 && address[0] == 252 && ((address[1] << 8) | address[2]) == AplProtocolsIndex)
				{
					// one protocol switched by its sub index (1 the first) in the protocols the APL device holds
					byte[] protocols;
					if (parameters.TryGetValue(BitConverter.ToString(address, 0, 3), out protocols) && address[3] <= protocols.Length)
						protocols[address[3] - 1] = value[0];
				}
				parameters[BitConverter.ToString(address)] = value;
				if (counter >= 0)
				{
					string key = BitConverter.ToString(new byte[] { 0x10, 0x02, 8, (byte)counter });
					byte[] count;
					int current = parameters.TryGetValue(key, out count) ? int.Parse(Encoding.ASCII.GetString(count)) : 0;
					parameters[key] = Encoding.ASCII.GetBytes((current + 1).ToString());
				}
			}
		}

		/// <summary>
		/// A controller's diagnosis files (number: text; 100 its event log). Escaped 20[100] written with a file's number
		/// selects it; escaped 48[100,0,1,1] then reads its next piece, an empty one at its end.
		/// </summary>
		public Dictionary<int, string> DiagnosisFiles { get; } = new Dictionary<int, string>();
		public static readonly byte[] FileSelectAddress = { 0x10, 0x02, 20, 100 }, FilePieceAddress = { 0x10, 0x02, 48, 100, 0, 1, 1 };
		private string fileLeft = "";

		/// <summary>The PIN of the controller's SIM card, its tries left (3 after a right PIN) and whether the card is opened.</summary>
		public int SimCardPin { get; set; }
		public int SimCardTries { get; set; } = 3;
		public bool SimCardOpen { get; private set; }
		/// <summary>
		/// Escaped 137[3,3] the card's PIN tries left, 137[3,5] its PUK tries, 42[12,0,10] its state (0xD0: ready, known, PIN
		/// asked); 138[3,0] the PIN, which 137[3,2] written with 1 sends to the card: a closed card opens with its PIN (137[3,2]
		/// reads 0) and counts a wrong one (reads 2), an opened one takes the PIN as its new one.
		/// </summary>
		public static readonly byte[] SimTriesAddress = { 0x10, 0x02, 137, 3, 3 }, SimPukTriesAddress = { 0x10, 0x02, 137, 3, 5 },
			SimStateAddress = { 0x10, 0x02, 42, 12, 0, 10 }, SimPinAddress = { 0x10, 0x02, 138, 3, 0 }, SimSendPinAddress = { 0x10, 0x02, 137, 3, 2 };

		/// <summary>
		/// Puts a controller of type DtmId into the table: its identification and the parameters it shares with the plics
		/// sensor (SetVvoIdentification, SetVvoParameters), its software 1.80.0 (escaped 10[2,1] 80); its clock (escaped
		/// 68[0,part,1,0], a ProTrac's 68[0,part]: year, month, day, hour, minute, second) runs with this machine's, ClockOffset
		/// ahead; its linearisation tables 129 and 130 beside the sensor's 128 (escaped 70[table,point,x/y]), linear as that one;
		/// its version bytes (112: 1, 80, 0) and its two passwords (161[1], 161[2], stored XOR 0x55555555: none set), which its
		/// password job reads.
		/// </summary>
		public void SetVvoController()
		{
			SetVvoIdentification();
			SetVvoParameters();
			SetParameter(new byte[] { 0x10, 0x02, 10, 2, 1 }, Encoding.ASCII.GetBytes("80"));
			for (byte table = 129; table <= 130; table++)
				for (byte point = 0; point < 2; point++)
					for (byte axis = 0; axis < 2; axis++)
						SetParameter(new byte[] { 0x10, 0x02, 70, table, point, axis }, GetParameter(new byte[] { 0x10, 0x02, 70, 128, point, axis }));
			SetParameter(new byte[] { 112 }, new byte[] { 1, 80, 0 });
			for (byte password = 1; password <= 2; password++)
				SetParameter(new byte[] { 161, password }, Encoding.ASCII.GetBytes(0x55555555.ToString()));
			// a second generation controller (DtmId 162nn0) gives its type number nn1 (2341 for 162340) and its SIL state
			// (VVO3 223: SIL active, state, connection state, bus id)
			if (DtmId.StartsWith("162"))
			{
				SetParameter(new byte[] { 0x10, 0x02, 29, 0 }, Encoding.ASCII.GetBytes(DtmId.Substring(2, 3) + "1"));
				SetParameter(new byte[] { 252, 0, 223 }, new byte[4]);
			}
		}

		/// <summary>
		/// Puts a plicsmobile into the table: a controller (SetVvoController) with its IP address (escaped
		/// 267[0,0,1,0], the address it listens on; the telegram carries the low byte of the number) and its parameter storage
		/// status (escaped 268: items separated by ';').
		/// </summary>
		public void SetVvoPlicsmobile()
		{
			SetVvoController();
			SetParameter(new byte[] { 0x10, 0x02, 267 & 0xFF, 0, 0, 1, 0 }, VvoEndPoint.Address.GetAddressBytes());
			SetParameter(new byte[] { 0x10, 0x02, 268 & 0xFF }, Encoding.ASCII.GetBytes("0;0;1"));
		}

		/// <summary>What a controller answers from its state to a read of the address; null for any other.</summary>
		private byte[] ControllerState(byte[] address)
		{
			string key = BitConverter.ToString(address);
			if (address.Length >= 5 && address[0] == 0x10 && address[1] == 0x02 && address[2] == 68 && address[3] == 0 && address[4] < 6 && (address.Length == 5 || address.Length == 7 && address[5] == 1 && address[6] == 0))
			{
				DateTime now = DateTime.Now + ClockOffset;
				return Encoding.ASCII.GetBytes(new[] { now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second }[address[4]].ToString());
			}
			if (key == BitConverter.ToString(FilePieceAddress))
			{
				string piece = fileLeft.Substring(0, Math.Min(200, fileLeft.Length));
				fileLeft = fileLeft.Substring(piece.Length);
				return Encoding.GetEncoding("ISO-8859-1").GetBytes(piece);
			}
			if (key == BitConverter.ToString(SimTriesAddress))
				return Encoding.ASCII.GetBytes(SimCardTries.ToString());
			if (key == BitConverter.ToString(SimPukTriesAddress))
				return Encoding.ASCII.GetBytes("10");
			if (key == BitConverter.ToString(SimStateAddress))
				return Encoding.ASCII.GetBytes("208");
			if (address.Length == 7 && address[0] == 0x10 && address[1] == 0x02 && address[2] == 172)
				return MeasuredValues(address);
			if (key == BitConverter.ToString(OnTimeAddress))
				return Encoding.ASCII.GetBytes(((int)measuring.Elapsed.TotalSeconds).ToString());
			return null;
		}

		/// <summary>Escaped 69[1]: the seconds the controller is switched on.</summary>
		public static readonly byte[] OnTimeAddress = { 0x10, 0x02, 69, 1 };

		/// <summary>A controller's measuring points (1, 2, …): each its physical, percent, linearised percent and scaled value.</summary>
		public List<float[]> MeasuringPoints { get; } = new List<float[]>();
		private readonly Dictionary<byte, float[][]> frozen = new Dictionary<byte, float[][]>();
		private byte lastHandle;

		/// <summary>
		/// Escaped 172[0,0,0,0] freezes the measured values of the measuring points and gives the handle of the frozen set;
		/// 172[handle, n, first, type] then reads the values of n blocks of the type from the first (2: measuring points),
		/// 172[handle, 128 + n, first, type] their states (0, 2, 4: the device, its measuring points): a mask of the blocks there (a bit each,
		/// lowest first) and for each there its four values (floats, lowest byte first) or its state (0: OK); written, 172[handle,0,0,0] releases
		/// the set (ControllerRequest). Null for an unknown handle.
		/// </summary>
		private byte[] MeasuredValues(byte[] address)
		{
			lock (frozen)
			{
				float[][] points;
				if (address[3] == 0)
				{
					lastHandle = (byte)(lastHandle % 255 + 1);
					frozen[lastHandle] = MeasuringPoints.Select(p => (float[])p.Clone()).ToArray();
					return new[] { lastHandle };
				}
				if (!frozen.TryGetValue(address[3], out points))
					return null;
				bool states = address[4] >= 128;
				int count = address[4] & 0x7F, first = address[5], type = address[6];
				int there = states && type == 0 ? 1 : (states && type == 4) || type == 2 ? points.Length : 0;
				byte[] mask = new byte[(count + 7) / 8];
				List<byte> data = new List<byte>();
				for (int i = 0; i < count && first + i <= there; i++)
				{
					mask[i / 8] |= (byte)(1 << i % 8);
					if (states)
						data.Add(0);
					else
						foreach (uint bits in points[first + i - 1].Select(Bits))
							for (int at = 0; at < 4; at++)
								data.Add((byte)(bits >> 8 * at));
				}
				return mask.Concat(data).ToArray();
			}
		}

		/// <summary>How far the controller's (or FMCW sensor's) clock is ahead of this machine's; a part of the controller's clock written sets it.</summary>
		public TimeSpan ClockOffset { get; set; }

		/// <summary>Carries out a controller's clock part, file selection, SIM card request and release of frozen measured values written (see DiagnosisFiles, SimCardPin, MeasuredValues).</summary>
		private void ControllerRequest(byte[] address, byte[] value)
		{
			string key = BitConverter.ToString(address), text = Encoding.ASCII.GetString(value);
			if (address.Length == 7 && address[0] == 0x10 && address[1] == 0x02 && address[2] == 68 && address[3] == 0 && address[4] < 6 && address[5] == 1 && address[6] == 0)
			{
				DateTime now = DateTime.Now, clock = now + ClockOffset;
				int[] parts = { clock.Year, clock.Month, clock.Day, clock.Hour, clock.Minute, clock.Second };
				parts[address[4]] = int.Parse(text);
				ClockOffset = new DateTime(parts[0], parts[1], Math.Min(parts[2], DateTime.DaysInMonth(parts[0], parts[1])), parts[3], parts[4], parts[5]) - now;
			}
			if (address.Length == 7 && address[0] == 0x10 && address[1] == 0x02 && address[2] == 172 && address[4] == 0)
				lock (frozen)
					frozen.Remove(address[3]);
			if (key == BitConverter.ToString(FileSelectAddress))
			{
				string file;
				fileLeft = DiagnosisFiles.TryGetValue(int.Parse(text), out file) ? file : "";
			}
			else if (key == BitConverter.ToString(SimSendPinAddress) && text == "1")
			{
				int pin = int.Parse(Encoding.ASCII.GetString(GetParameter(SimPinAddress)));
				bool taken = SimCardOpen || pin == SimCardPin;
				if (SimCardOpen)
					SimCardPin = pin;
				else if (taken)
				{
					SimCardOpen = true;
					SimCardTries = 3;
				}
				else if (SimCardTries > 0)
					SimCardTries--;
				SetParameter(SimSendPinAddress, Encoding.ASCII.GetBytes(taken ? "0" : "2"));
			}
		}

		/// <summary>Escaped 151[0,4]: the number of measurement cycles (one each 20 ms) since the device started, the low 16 bits.</summary>
		public static readonly byte[] LoopCounterAddress = { 0x10, 0x02, 151, 0, 4 };
		private readonly System.Diagnostics.Stopwatch measuring = System.Diagnostics.Stopwatch.StartNew();

		/// <summary>Apparent distance (m) of the interface echo, seen through the upper medium.</summary>
		public double InterfaceEchoDistance { get; set; } = 5.6;

		/// <summary>
		/// The dielectric constant calculation started by writing 1 to escaped 16[11] (parameters locked): the thickness of the
		/// upper layer written to 15[11,0,unit] against the apparent one between the level echo (27[0,45,1,2]) and the
		/// interface echo gives εr = (apparent / real)²; the result goes to 17[0,0] and the status (16[11]) reads 0, or 3
		/// for a thickness not above 0.
		/// </summary>
		private byte[] DielectricConstant()
		{
			string layer = parameters.Keys.FirstOrDefault(k => k.StartsWith(BitConverter.ToString(new byte[] { 0x10, 0x02, 15, 11, 0 })));
			double real = layer == null ? 0 : double.Parse(Encoding.ASCII.GetString(parameters[layer]).Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
			double apparent = InterfaceEchoDistance - double.Parse(Encoding.ASCII.GetString(parameters[BitConverter.ToString(new byte[] { 0x10, 0x02, 27, 0, 45, 1, 2 })]), System.Globalization.CultureInfo.InvariantCulture);
			if (real <= 0)
				return Encoding.ASCII.GetBytes("3");
			parameters[BitConverter.ToString(new byte[] { 0x10, 0x02, 17, 0, 0 })] =
				Encoding.ASCII.GetBytes(Math.Round(Math.Pow(apparent / real, 2), 3).ToString(System.Globalization.CultureInfo.InvariantCulture));
			return Encoding.ASCII.GetBytes("0");
		}

		// the authentication's VVO3 parameters (indexes 4000 to 4002): status and challenge (read), response (write),
		// result (read); the response is a random number (28 bytes) and SHA-256(SHA-256(PIN + random) + challenge), the
		// PIN as its 32-bit number, low byte first
		private const string StatusAddress = "FC-0F-A0", ResponseAddress = "FC-0F-A1", ResultAddress = "FC-0F-A2";
		private byte[] challenge;
		private byte authenticationResult = 2;
		private int failedAttempts;
		private DateTime nextAttempt = DateTime.MinValue;

		/// <summary>The answer record of an authentication parameter: null for any other.</summary>
		private byte[] Authenticate(byte[] address, byte[] value, bool write)
		{
			string key = BitConverter.ToString(address);
			List<byte> data = new List<byte>();
			lock (parameters)
			{
				if (key == StatusAddress && !write)
				{
					int wait = (int)Math.Ceiling(Math.Max(0, (nextAttempt - DateTime.UtcNow).TotalSeconds));
					data.Add((byte)(AuthenticationPin == null ? 0 : 1));
					data.AddRange(new[] { (byte)(wait >> 24), (byte)(wait >> 16), (byte)(wait >> 8), (byte)wait });
					if (AuthenticationPin != null)
					{
						challenge = new byte[28];
						using (RandomNumberGenerator random = RandomNumberGenerator.Create())
							random.GetBytes(challenge);
						data.AddRange(challenge);
					}
				}
				else if (key == ResponseAddress && write)
				{
					authenticationResult = Verify(value);
					challenge = null;
				}
				else if (key == ResultAddress && !write)
				{
					data.Add(authenticationResult);
				}
				else
				{
					return null;
				}
			}
			data.InsertRange(0, new byte[] { (byte)(2 + data.Count), 0 });
			return data.ToArray();
		}

		/// <summary>0 right PIN, 1 wrong PIN (from the third on, the next attempt waits a minute), 2 out of sequence, 3 no PIN.</summary>
		private byte Verify(byte[] response)
		{
			if (AuthenticationPin == null)
				return 3;
			if (challenge == null || response.Length != 60 || DateTime.UtcNow < nextAttempt)
				return 2;
			using (SHA256 sha = SHA256.Create())
			{
				byte[] inner = sha.ComputeHash(BitConverter.GetBytes(uint.Parse(AuthenticationPin)).Concat(response.Take(28)).ToArray());
				if (sha.ComputeHash(inner.Concat(challenge).ToArray()).SequenceEqual(response.Skip(28)))
				{
					failedAttempts = 0;
					return 0;
				}
			}
			if (++failedAttempts >= 3)
				nextAttempt = DateTime.UtcNow.AddMinutes(1);
			return 1;
		}

		private static void AddUInt(List<byte> payload, uint value)
		{
			payload.AddRange(new byte[] { 6, 0 });
			payload.AddRange(BitConverter.GetBytes(value));
		}

		private static byte Crc(byte[] bytes)
		{
			byte crc = 0;
			foreach (byte b in bytes)
			{
				crc ^= b;
				for (int bit = 0; bit < 8; bit++)
					crc = (byte)(((crc & 0x80) != 0) ? ((crc << 1) ^ 0x07) : (crc << 1));
			}
			return crc;
		}

		public void Dispose()
		{
			running = false;
			listener.Stop();
			whoIsSocket.Close();
			lock (BluetoothLe.BleCentral.InRange)
				BluetoothLe.BleCentral.InRange.RemoveAll(p => p.Device.Equals(VvoEndPoint));
		}
	}
}
