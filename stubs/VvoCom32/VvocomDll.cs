// Stands in for the native vvocom32.dll of the Comtest program (and its copy vvocom_2.dll): the text command
// interface vvoCom32 ("K=kind;S=interface;A=(sub-addresses);P=parameter;I=(indexes);D=(data);..." in,
// "status;values;" out), vvocomGetDebugInfo and vvocomGetLastTelegram. Uploads (K=U, UB, ULB), downloads
// (K=D, DB, DLB) and the live list (K=S;S=...;) go as VVO telegrams over TCP to a device at the S= address
// ('ip' or 'ip:port', port 8200 if none), e.g. the stand-in stubs/Device/FieldDevice. A record status s of the
// device comes back as 128 + s. USB, serial and the bus kinds (HART, PROFIBUS, FF, ...) have no hardware here.
// As with AsyncCallMode=1, a command runs on a worker: the same text polled again returns "" until its answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace VvoCom
{
	public class VvocomDll
	{
		public static readonly VvocomDll Vvocom32 = new VvocomDll();
		public static readonly VvocomDll Vvocom2 = new VvocomDll();

		private const byte CmdDownload = 74, CmdUpload = 75;
		private readonly object sync = new object();
		private Task<string> running;
		private string runningCommand;
		private string interfaceMode = "";
		private readonly StringBuilder debugInfo = new StringBuilder();
		private byte[] lastTx, lastRx;
		private readonly Dictionary<string, TcpClient> connections = new Dictionary<string, TcpClient>();
		private byte transactionId;

		public int vvoCom32(StringBuilder command)
		{
			string request = command.ToString();
			lock (sync)
			{
				if (running == null || runningCommand != request)
				{
					runningCommand = request;
					running = Task.Run(() => Execute(request));
				}
				command.Clear();
				if (running.IsCompleted)
				{
					command.Append(running.Result);
					running = null;
				}
			}
			return 0;
		}

		/// <summary>Hands out the telegram log gathered since the last call.</summary>
		public int vvocomGetDebugInfo(StringBuilder info, ref uint infoLen)
		{
			lock (debugInfo)
			{
				string text = debugInfo.ToString();
				if (text.Length > infoLen)
					text = text.Substring(text.Length - (int)infoLen);
				info.Clear().Append(text);
				infoLen = (uint)text.Length;
				debugInfo.Clear();
			}
			return 0;
		}

		public int vvocomGetLastTelegram(byte[] txBuffer, ref int txLen, byte[] rxBuffer, ref int rxLen)
		{
			if (lastTx == null || lastRx == null)
				return 0;
			txLen = Math.Min(txLen, lastTx.Length);
			rxLen = Math.Min(rxLen, lastRx.Length);
			Array.Copy(lastTx, txBuffer, txLen);
			Array.Copy(lastRx, rxBuffer, rxLen);
			return 1;
		}

		/// <summary>"K=UB;S='ip';A=(1);P=3;I=(0);" as (name, value) pairs, brackets and quotes kept.</summary>
		private static List<KeyValuePair<string, string>> Parse(string command)
		{
			List<KeyValuePair<string, string>> parts = new List<KeyValuePair<string, string>>();
			int depth = 0;
			bool quoted = false;
			StringBuilder part = new StringBuilder();
			foreach (char c in command)
			{
				if (c == '\'')
					quoted = !quoted;
				else if (!quoted && c == '(')
					depth++;
				else if (!quoted && c == ')')
					depth--;
				if (c == ';' && depth == 0 && !quoted)
				{
					string text = part.ToString().Trim();
					int equals = text.IndexOf('=');
					if (equals > 0)
						parts.Add(new KeyValuePair<string, string>(text.Substring(0, equals).Trim(), text.Substring(equals + 1).Trim()));
					part.Clear();
				}
				else
					part.Append(c);
			}
			return parts;
		}

		/// <summary>"(0, 1;2)" gives {0, 1, 2}.</summary>
		private static byte[] Bytes(string list)
		{
			return list.Trim('(', ')').Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(byte.Parse).ToArray();
		}

		private string Execute(string command)
		{
			try
			{
				List<KeyValuePair<string, string>> parts = Parse(command);
				string kind = parts.Count > 0 && parts[0].Key == "K" ? parts[0].Value : "";
				string target = parts.Where(p => p.Key == "S").Select(p => p.Value.Trim('\'')).FirstOrDefault();
				switch (kind)
				{
					case "M":
						if (parts.Any(p => p.Key == "P" && p.Value == "NONE"))
							CloseConnections();
						return "0;";
					case "I":
						interfaceMode = parts.Where(p => p.Key == "P").Select(p => p.Value.Trim('(', ')')).First();
						return "0;";
					case "S":
						if (target == null)
							return "0;<devices></devices>;"; // no USB or Bluetooth adapter attached
						// the live list: the device at the address answers an empty upload
						Exchange(target, CmdUpload, new byte[0], new byte[] { 0 });
						return "0;0;";
					case "U":
					case "UB":
					case "ULB":
					case "D":
					case "DB":
					case "DLB":
						return Transfer(target, kind.StartsWith("U") ? CmdUpload : CmdDownload, parts);
					default:
						return "1000;'Command K=" + kind + " not supported by interface " + interfaceMode + "';";
				}
			}
			catch (Exception e)
			{
				return "1000;'" + e.Message.Replace("'", "").Replace("\r", "").Replace("\n", "") + "';";
			}
		}

		/// <summary>Sends every P= of the command as one record and answers each with its status and data.</summary>
		private string Transfer(string target, byte command, List<KeyValuePair<string, string>> parts)
		{
			byte[] subAddresses = Bytes(parts.Where(p => p.Key == "A").Select(p => p.Value).FirstOrDefault() ?? "");
			List<byte[]> addresses = new List<byte[]>();
			List<byte[]> values = new List<byte[]>();
			foreach (KeyValuePair<string, string> p in parts)
			{
				if (p.Key == "P")
				{
					ushort number = ushort.Parse(p.Value.TrimStart('E'));
					addresses.Add(p.Value.StartsWith("E") ? new byte[] { 254, (byte)number, (byte)(number >> 8) } : new byte[] { (byte)number });
					values.Add(new byte[0]);
				}
				else if (p.Key == "I")
					addresses[addresses.Count - 1] = addresses[addresses.Count - 1].Concat(Bytes(p.Value)).ToArray();
				else if (p.Key == "D")
					values[values.Count - 1] = Bytes(p.Value);
			}
			List<byte> data = new List<byte> { (byte)addresses.Count };
			for (int i = 0; i < addresses.Count; i++)
			{
				data.Add((byte)(2 + addresses[i].Length + values[i].Length));
				data.Add((byte)addresses[i].Length);
				data.AddRange(addresses[i]);
				data.AddRange(values[i]);
			}
			byte[] payload = Exchange(target, command, subAddresses, data.ToArray());

			StringBuilder answer = new StringBuilder();
			for (int pos = 0; pos < payload.Length; pos += payload[pos])
			{
				int status = payload[pos + 1] == 0 ? 0 : 128 + payload[pos + 1];
				string bytes = string.Join(";", payload.Skip(pos + 2).Take(payload[pos] - 2));
				if (status != 0)
					answer.Append(status + ";");
				else if (addresses.Count > 1)
					answer.Append("0;(" + bytes + ");");
				else
					answer.Append("0;" + (bytes == "" ? "" : bytes + ";"));
			}
			return answer.ToString();
		}

		/// <summary>
		/// One VVO telegram [transactionId][len][cmd][n][sub-addresses][data][CRC] to the device; returns the
		/// response's data (between length and CRC).
		/// </summary>
		private byte[] Exchange(string target, byte command, byte[] subAddresses, byte[] data)
		{
			if (interfaceMode != "TCP")
				throw new IOException("no device attached to interface " + interfaceMode);
			List<byte> request = new List<byte> { ++transactionId, 0, command, (byte)subAddresses.Length };
			request.AddRange(subAddresses);
			request.AddRange(data);
			request[1] = (byte)request.Count;
			request.Add(Crc(request));
			Log("Tx", request.ToArray());

			NetworkStream stream = Connection(target).GetStream();
			try
			{
				stream.Write(request.ToArray(), 0, request.Count);
				byte[] head = ReadExactly(stream, 2);
				byte[] response = head.Concat(ReadExactly(stream, head[1] - 1)).ToArray();
				Log("Rx", response);
				lastTx = request.ToArray();
				lastRx = response;
				return response.Skip(2).Take(response.Length - 3).ToArray();
			}
			catch (IOException)
			{
				CloseConnections();
				throw new IOException("no response from " + target);
			}
		}

		private TcpClient Connection(string target)
		{
			lock (connections)
			{
				TcpClient client;
				if (!connections.TryGetValue(target, out client))
				{
					string[] hostPort = target.Split(':');
					client = new TcpClient();
					client.ReceiveTimeout = 3000;
					client.Connect(hostPort[0], hostPort.Length > 1 ? int.Parse(hostPort[1]) : 8200);
					connections[target] = client;
				}
				return client;
			}
		}

		private void CloseConnections()
		{
			lock (connections)
			{
				foreach (TcpClient client in connections.Values)
					client.Close();
				connections.Clear();
			}
		}

		private static byte[] ReadExactly(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			for (int got = 0, n; got < count; got += n)
				if ((n = stream.Read(buffer, got, count - got)) <= 0)
					throw new IOException("closed");
			return buffer;
		}

		private void Log(string direction, byte[] telegram)
		{
			lock (debugInfo)
				debugInfo.Append(direction + ": " + BitConverter.ToString(telegram).Replace("-", " ") + "\n");
		}

		/// <summary>CRC-8, polynomial 0x07, over all bytes given.</summary>
		private static byte Crc(IEnumerable<byte> bytes)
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
	}
}
