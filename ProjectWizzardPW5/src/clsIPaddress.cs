/*
 * Parses a string into either a four-part IPv4 address or a hostname, and orders the results
 * through IComparable. Two IPv4 values compare numerically; if either side is a hostname, the
 * hostname strings are compared instead.
 */
using System;
using System.Text.RegularExpressions;

namespace ZALVAREN.ProjectWizzardPW5
{
	public class clsIPaddress : IComparable
	{
		private string hostname = null;
		private int[] ipSubAddr = null;

		public bool IsHostname()
		{
			return (ipSubAddr == null);
		}

		public override string ToString()
		{
			string ipAddr;
			if (IsHostname())
			{
				ipAddr = hostname;
			}
			else
			{
				ipAddr = String.Format("{0}.{1}.{2}.{3}", ipSubAddr[0], ipSubAddr[1], ipSubAddr[2], ipSubAddr[3]);
			}
			return ipAddr;
		}

		long ToLong()
		{
			if (IsHostname()) return long.MaxValue;
			return ((ipSubAddr[0] * 1000L + ipSubAddr[1]) * 1000L + ipSubAddr[2]) * 1000L + ipSubAddr[3];
		}

		#region IComparable Member

		public int CompareTo(object o)
		{
			if (!(o is clsIPaddress))
			{
				throw new ArgumentException("The object is not instance of clsIPaddress.");
			}

			clsIPaddress ipAddr = (clsIPaddress)o;
			int retVal;
			if (IsHostname() || ipAddr.IsHostname())
			{
				retVal = String.Compare(hostname, ipAddr.hostname);
			}
			else
			{
				long addr1 = ToLong();
				long addr2 = ipAddr.ToLong();
				// Math.Sign collapses the long difference to -1, 0 or 1.
				retVal = Math.Sign(addr1 - addr2);
			}
			return retVal;
		}
		#endregion

		public clsIPaddress(string addr)
		{
			Match m = null;
			Regex regexRandomId = new Regex("Random:[0-9a-fA-F]{1,2}[-][0-9a-fA-F]{1,2}[-][0-9a-fA-F]{1,2}[-][0-9a-fA-F]{1,2}[-][0-9a-fA-F]{1,2}[-][0-9a-fA-F]{1,2}$");
			m = regexRandomId.Match(addr);
			if (m.Success)
			{
				hostname = addr.Substring("Random:".Length);
			}
			else
			{
				Regex regex1 = new Regex(@"(?<HOST>[a-zA-Z0-9\-]*)");
				m = regex1.Match(addr);
				if (m.Success)
				{
					hostname = m.Groups["HOST"].Value;
				}
			}
			// The match is not anchored and each part accepts up to 999; a dotted quad found
			// anywhere makes the value an address, and a Random: id has no dots, so it stays a
			// hostname.
			Regex regex2 = new Regex(@"(?<IP>\d{1,3}[.]\d{1,3}[.]\d{1,3}[.]\d{1,3}).*");
			m = regex2.Match(addr);
			if (m.Success)
			{
				ipSubAddr = new int[4];
				string[] subAddr = m.Groups["IP"].Value.Split(new char[] { '.' });
				for (int i = 0; i < 4; i++)
				{
					ipSubAddr[i] = Int32.Parse(subAddr[i]);
				}
			}
		}
	}
}
