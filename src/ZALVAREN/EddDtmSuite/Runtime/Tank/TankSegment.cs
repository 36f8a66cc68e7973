/*
 * Holds what every tank segment shares: a name, a shape tag, a height and the analysis state
 * (Habs, H0, H100, Npts, InRange) that TankDefinitionSegment writes during Initialize and
 * Calculate. Subclasses supply their widths through the abstract members. Store writes the common
 * fixed-size byte record that TankDefinitionSegment.ReadFromLinearizationDocu reads back.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public abstract class TankSegment : INamedItem
    {
        /// <summary>
        /// Store writes the ordinal as the shape byte, and the reader matches it by number, so
        /// reordering the members changes the byte format.
        /// </summary>
        public enum TankSegmentType
        {
            box,     // TankSegmentBox
            pyramid, // TankSegmentPyramid
            cylinder,// TankSegmentCylinder
            cone     // TankSegmentCone
        }; 

        /// <summary>
        /// Selects which dimension SetProperty changes. On a pyramid, xT and yT set the top widths
        /// and xB and yB the bottom ones; box and cylinder map both ends to one value.
        /// </summary>
        public  enum Properties
        {
            h,
            xT,
            yT,
            xB,
            yB
        };
  
        private TankSegmentType shape;
        private double height;
        private string name;
        private double h0;
        private double h100;
        private int npts;
        private double habs;
        private bool inRange;

        public TankSegment()
        {
            // Defaults to box; each subclass constructor replaces the shape with its own.
            shape = TankSegmentType.box;
            height = 0;
            name = "";
        }

        public abstract void GetTopDimensions (ref double x, ref double y);
        public abstract void GetBottomDimensions(ref double x, ref double y);
        public abstract bool SetProperty(Properties p, string propVal);
        public abstract double MaxWidth();
        public abstract bool Validate();
        public abstract void ChangeSegmentSpecificValues(double dFactor);

        // name of tank element
        [XmlAttribute]
        public string Name
        {
            get { return name; }    
            set { name = value; }
        }

        // shape of tank element
        [XmlAttribute]
        public TankSegmentType Shape
        {
            get { return shape; }    
            set { shape = value; }
        }

        // height of segment
        [XmlAttribute]
        public double Height
        {
            get { return height; }    
            set { height = value; }
        }

        // height of segment in abolute terms
        [XmlAttribute]
        public double Habs
        {
            get{ return habs; }    
            set{ habs = value; }
        }

        // begin of analysis
        [XmlAttribute]
        public double H0
        {
            get { return h0; }    
            set { h0 = value; }
        } 

        // end of analysis
        [XmlAttribute]
        public double H100
        {
            get { return h100; }    
            set { h100 = value; }
        }

        // number of analysis points
        [XmlAttribute]
        public int Npts
        {
            get { return npts; }    
            set { npts = value; }
        }

        // in range  of analysis
        [XmlAttribute]
        public bool InRange
        {
            get { return inRange; }    
            set { inRange = value; }
        }

        /// <summary>
        /// Scales every length by the same factor, then lets the subclass scale its widths. Npts
        /// and InRange are a count and a flag and stay as they are.
        /// </summary>
        public void ChangeValues(double dFactor)
        {
            h0 *= dFactor;
            h100 *= dFactor;
            height *= dFactor;
            habs *= dFactor;
            ChangeSegmentSpecificValues(dFactor);
         
        }

        public void Store(List<byte> bytes)
        {
            // Unused slots are written as 0 so that records of all four shapes have the same
            // length. A segment of any other type writes only its shape and height.
            bytes.Add((byte)shape);
            ByteArray.FloatToBytesVVO3(Convert.ToSingle(Height), bytes);
            if (this is TankSegmentBox)
            {
                var box = (TankSegmentBox)this;
                ByteArray.FloatToBytesVVO3(Convert.ToSingle(box.XWidth), bytes);
                ByteArray.FloatToBytesVVO3(Convert.ToSingle(box.YWidth), bytes);
                ByteArray.FloatToBytesVVO3(0, bytes);
                ByteArray.FloatToBytesVVO3(0, bytes);
            }
            
            if (this is TankSegmentCone)
            {
                var cone = (TankSegmentCone)this;
                // The cone puts its top diameter in slot 1 and its bottom diameter in slot 3, the
                // same slots a pyramid uses for its top and bottom X widths.
                ByteArray.FloatToBytesVVO3(Convert.ToSingle(cone.DiameterTop), bytes);
                ByteArray.FloatToBytesVVO3(0, bytes);
                ByteArray.FloatToBytesVVO3(Convert.ToSingle(cone.DiameterBottom), bytes);
                ByteArray.FloatToBytesVVO3(0, bytes);
            }

            if (this is TankSegmentCylinder)
            {
                var tube = (TankSegmentCylinder)this;
                ByteArray.FloatToBytesVVO3(Convert.ToSingle(tube.Diameter), bytes);
                ByteArray.FloatToBytesVVO3(0, bytes);
                ByteArray.FloatToBytesVVO3(0, bytes);
                ByteArray.FloatToBytesVVO3(0, bytes);
            }

            if (this is TankSegmentPyramid)
	        {
                var pyramid = (TankSegmentPyramid)this;
                ByteArray.FloatToBytesVVO3(Convert.ToSingle(pyramid.XWidthTop), bytes);
                ByteArray.FloatToBytesVVO3(Convert.ToSingle(pyramid.YWidthTop), bytes);
                ByteArray.FloatToBytesVVO3(Convert.ToSingle(pyramid.XWidthBottom), bytes);
                ByteArray.FloatToBytesVVO3(Convert.ToSingle(pyramid.YWidthBottom), bytes);
            }
        }
    }
}
