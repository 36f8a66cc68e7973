/*
 * Parses an address string into a hostname and, when a dotted quad is present, four IPv4 octets,
 * and orders such values. The constructor first takes a hostname, either from a "Random:" form of
 * six hex pairs or from the leading run of letters, digits and hyphens. If a dotted quad appears
 * anywhere in the string, it also stores the octets; from then on the value counts as an IP and
 * ToString prints the octets. CompareTo orders IPs numerically and compares hostname strings
 * whenever either side is a hostname.
 */
using System;
using System.Text.RegularExpressions;

namespace ZALVAREN.ProjectWizzardPW6
{

    /// <summary>
    /// Host: von DTM 
    /// </summary>
    public class clsIPaddress : IComparable
    {

        private string hostname;
        /// <summary>
        /// Null means no dotted quad was found; IsHostname tests exactly this.
        /// </summary>
        private int[] ipSubAddr;

        public bool IsHostname()
        {
            return ipSubAddr == null;
        }

        public override string ToString()
        {
            String iss;
            if (IsHostname())
                iss = hostname;
            else
                iss = String.Format("{0}.{1}.{2}.{3}", ipSubAddr[0], ipSubAddr[1], ipSubAddr[2], ipSubAddr[3]);
            return iss;
        }

        private long ToLong()
        {
            if (IsHostname())
                return long.MaxValue;
            return (((ipSubAddr[0] * 1000L + ipSubAddr[1]) * 1000L + ipSubAddr[2]) * 1000L + ipSubAddr[3]);
        }

        public int CompareTo(Object o)
        {
            if (!(o is clsIPaddress))
                throw new ArgumentException("The object is not instance of clsIPaddress.");
            clsIPaddress other = (clsIPaddress)o;
            int res;
            if (IsHostname() || other.IsHostname())
            {
                res = String.Compare(hostname, other.hostname);
            }
            else
            {
                long thismnr = this.ToLong();
                long othermnr = other.ToLong();
                // Sign limits the result to -1, 0 or 1.
                res = System.Math.Sign(thismnr - othermnr);
            }
            return res;
        }

        public clsIPaddress(string addr)
        {
            Regex rx = null;
            Match m = null;

            // The pattern is anchored only at the end. Substring(7) removes the seven-character
            // "Random:" prefix, leaving e.g. "A1-B2-C3-D4-E5-F6".
            rx = new Regex("Random:[0-9a-fA-F]{1,2}[-][0-9a-fA-F]{1,2}[-][0-9a-fA-F]{1,2}[-][0-9a-fA-F]{1,2}[-][0-9a-fA-F]{1,2}[-][0-9a-fA-F]{1,2}$");
            m = rx.Match(addr);
            if (m.Success)
            {
                // hostname will be ignored while connecting to a randomly generated address
                this.hostname = addr.Substring(7);
            }
            else
            {
                // The pattern can match zero characters, so it always succeeds; a string starting
                // with a dot or another symbol gives an empty hostname.
                rx = new Regex(@"(?<HOST>[a-zA-Z0-9\-]*)");
                m = rx.Match(addr);
                if (m.Success)
                {
                    this.hostname = m.Groups["HOST"].Value;
                }
            }
            // Each part has one to three digits, so int.Parse always succeeds, but values above
            // 255 such as 999 are stored as they are.
            rx = new Regex(@"(?<IP>\d{1,3}[.]\d{1,3}[.]\d{1,3}[.]\d{1,3}).*");
            m = rx.Match(addr);
            if (m.Success)
            {
                this.ipSubAddr = new int[4];
                string[] sa = m.Groups["IP"].Value.Split('.');
                for (int i = 0; i < 4; i++)
                    this.ipSubAddr[i] = int.Parse(sa[i]);
            }
        }
    }
}
