/*
 * Holds a device version as major, minor, revision and optional customer bytes, and converts it to
 * and from one packed integer (Composite) and a dotted string. Two packings exist: with p3Format
 * each part below major takes two decimal digits (major*1000000 + minor*10000 + revision*100 +
 * customer), otherwise three digits (major*1000000 + minor*1000 + revision). The int and string
 * constructors set p3Format before assigning Composite, because the setter reads that flag to
 * decide how to split the number. FromString builds a version from dotted parts and selects the P3
 * layout only when four parts are given.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class DeviceVersionInfo
    {
        // Zeitliche Aufsteigende Reihenfolge der Versionierung
        // 1) G1:       hmaxx
        // 2) G2:       hmajj.mn   /r      der Revision wird ggf. beim Vergleich ignoriert
        // 3) G3       hmajj.mn.r  /cu

        byte major; 
        byte minor; 
        byte revision;
        /// <summary>
        /// Selects the packing used by Composite and the text layout used by ToString.
        /// </summary>
        bool p3Format;
        byte customer;
        /// <summary>
        /// Only read by ToString in the non-P3 layout.
        /// </summary>
        bool showRevision;

        public DeviceVersionInfo() {
            this.major = 0;
            this.minor = 0;
            this.revision = 0;
            this.customer = 0;
            this.p3Format = false;
        }

        public DeviceVersionInfo(int v) {
		 	Composite = v;
        }

        /// <summary>
        /// The flag must be stored before Composite is assigned; in the other order the value would
        /// be split with the three-digit layout.
        /// </summary>
        public DeviceVersionInfo(int v, bool p3Format) {
            this.p3Format = p3Format;
		 	Composite = v;
        }

        public DeviceVersionInfo(string v)
        {
            // "*" is taken as version 0; any other text goes through int.Parse, which throws on
            // non-numeric input.
            if (v == "*")
                Composite = 0;
            else
                Composite = int.Parse(v);
        }

        public DeviceVersionInfo(string v, bool p3Format)
        {
            this.p3Format = p3Format;
            if (v == "*")
                Composite = 0;
            else
                Composite = int.Parse(v);
        }

        /// <summary>
        /// p3Format selects the format in which the value is decoded.
        /// </summary>
        public DeviceVersionInfo(string v, bool p3Format, bool showRevision)
        {
            this.p3Format = p3Format;
            if (v == "*")
                Composite = 0;
            else
                Composite = int.Parse(v);
            this.showRevision = showRevision;
        }

        /// <summary>
        /// p3Format stays false here, so Composite packs three-digit groups and customer is 0.
        /// </summary>
        public DeviceVersionInfo(byte major, byte minor, byte revision)
        {
            this.major = major;
            this.minor = minor;
            this.revision = revision;
        }

        public DeviceVersionInfo(byte major, byte minor, byte revision, byte customer)
        {
            this.major = major;
            this.minor = minor;
            this.revision = revision;
            this.customer = customer;
            this.p3Format = true;
        }

        public byte Major {
            get { return major; }
            set { major = value; }
        }

        public byte Minor
        {
            get { return minor; }
            set { minor = value; }
        }

        public byte Revision
        {
            get { return revision; }
            set { revision = value; }
        }

        public bool P3Format
        {
            get { return p3Format; }
            set { p3Format = value; }
        }

        public byte Customer
        {
            get { return customer; }
            set { customer = value; }
        }

        public int Composite
        {
            get
            {
                // Example: 4.2.10/3 gives 3 + 10*100 + 2*10000 + 4*1000000 = 4021003.
                if(p3Format) {
                    int comp = customer;
                    comp += revision * 100;
                    comp += minor * 100 * 100;
                    comp += major * 100 * 100 * 100;
                    return comp;
                }
                else {
                    // Example: 1.05.20 gives 20 + 5*1000 + 1*1000000 = 1005020.
                    int comp = revision;
                    comp += minor * 1000;
                    comp += major * 1000 * 1000;
                    return comp;
                }
            }
            set
            {
                if (p3Format) {
                    int comp = value;
                    // Reverses the getter by division and remainder: 4021003 yields major 4,
                    // remainder 21003, minor 2, remainder 1003, revision 10, customer 3.
                    major = (byte)(comp / 1000000);
                    comp %= 1000000;
                    minor = (byte)(comp / 10000);
                    comp %= 10000;
                    revision = (byte)(comp / 100);
                    comp %= 100;
                    customer = (byte)comp;
                }
                else {
                    int comp = value;
                    // Example: 1005020 yields major 1, remainder 5020, minor 5, revision 20.
                    major = (byte)(comp / (1000*1000));
                    comp %= 1000 * 1000;
                    minor = (byte)(comp / 1000);
                    comp %= 1000;
                    revision = (byte)comp;
                }
            }
        }

        public override string ToString()
        {
            // P3 text is "4.2.10", with "/3" appended only when customer is nonzero.
            if(p3Format) {
                if(customer == 0) {
                    return major.ToString() + "." + minor.ToString() + "." + revision.ToString();
                }
                else {
                    return major.ToString() + "." + minor.ToString() + "." + revision.ToString() + "/" + customer.ToString();
                }
            }
            else {
                // Minor is always padded to two digits; with showRevision the revision is too
                // ("1.05.20"), otherwise a zero revision is dropped ("1.05") and a nonzero one is
                // unpadded ("1.05.7").
                if(showRevision) {
                    return major.ToString() + "." + minor.ToString("00") + "." + revision.ToString("00");
                } else if (revision == 0) {
                    return major.ToString() + "." + minor.ToString("00");
                }
                else {
                    return major.ToString() + "." + minor.ToString("00") + "." + revision.ToString();
                }
            }     
        }



        public static DeviceVersionInfo FromString(string vs) {
            
            // Empty text gives version 0 in the non-P3 layout.
            if(vs == "") return new DeviceVersionInfo(0);

            string[] vc = vs.Split(new char[] { '.' });
            if(vc.Length == 0) return new DeviceVersionInfo(0);

            int[] v = new int[vc.Length];
            byte[] vq = new byte[4]; 
            for(int k=0; k<vc.Length;k++) {
                if(k < vc.Length) {
                    v[k] = DtmMethodsBase.IntParse(vc[k]);
                    // Only the low eight bits of each part are kept, so "260" becomes 4.
                    v[k] &= 0xFF;
                    vq[k] = (byte)v[k];
                }
            }
            // Four parts give a P3 version with customer; any other count gives the three-part
            // non-P3 form, with missing parts left at 0, so "4.2" becomes 4.2.0.
            if(vc.Length == 4) {
               return new DeviceVersionInfo(vq[0], vq[1], vq[2], vq[3]);
            }
            else { //minimum
                return new DeviceVersionInfo(vq[0], vq[1], vq[2]);
            }
        }
    }
}
