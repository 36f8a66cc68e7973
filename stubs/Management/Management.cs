// Stands in for System.Management (WMI), which Mono does not implement: the Comtest program reads the class
// Win32_PnPentity for the serial ports (Name "... (COMn)", Status, Caption, DeviceID). Here the instances are
// this machine's serial devices in /sys/class/tty (those with a device behind them), numbered COM1, COM2, ...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
	public class ManagementPath
	{
		public string Server { get; set; }
		public string NamespacePath { get; set; }
		public string RelativePath { get; set; }
	}

	public class ObjectGetOptions
	{
		public ObjectGetOptions(object context, TimeSpan timeout, bool useAmendedQualifiers)
		{
		}
	}

	public class ManagementScope
	{
		public ManagementScope(ManagementPath path)
		{
		}
	}

	public class PropertyData
	{
		public string Name { get; set; }
		public object Value { get; set; }
	}

	public class ManagementObject
	{
		public List<PropertyData> Properties { get; } = new List<PropertyData>();
	}

	public class ManagementClass : IDisposable
	{
		private readonly ManagementPath path;

		public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
		{
			this.path = path;
		}

		public IEnumerable<ManagementObject> GetInstances()
		{
			if (path.RelativePath != "Win32_PnPentity")
				throw new ManagementException("Invalid class " + path.RelativePath);
			string[] ports = Directory.Exists("/sys/class/tty")
				? Directory.GetDirectories("/sys/class/tty").Where(d => Directory.Exists(Path.Combine(d, "device"))).OrderBy(d => d).ToArray()
				: new string[0];
			for (int i = 0; i < ports.Length; i++)
			{
				string name = Path.GetFileName(ports[i]) + " (COM" + (i + 1) + ")";
				ManagementObject port = new ManagementObject();
				port.Properties.Add(new PropertyData { Name = "Name", Value = name });
				port.Properties.Add(new PropertyData { Name = "Caption", Value = name });
				port.Properties.Add(new PropertyData { Name = "Status", Value = "OK" });
				port.Properties.Add(new PropertyData { Name = "DeviceID", Value = "/dev/" + Path.GetFileName(ports[i]) });
				yield return port;
			}
		}

		public void Dispose()
		{
		}
	}

	public class ManagementException : Exception
	{
		public ManagementException(string message) : base(message)
		{
		}
	}
}
