/*
 * Models a tank as a vertical stack of box, cylinder, cone and pyramid segments and turns it into
 * a table of fill height against volume. Items is ordered top to bottom. Initialize walks the list
 * from its last entry upward to give each segment its absolute start height, and it also sets the
 * tank's total height and width. Calculate needs those heights: it clips each segment to the
 * analysis band, shares out a fixed point budget and fills xp and yp in percent. The other methods
 * copy the same list to and from a DTO array or a byte record, or size a new segment from its
 * neighbours.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{ 
    public class TankDefinitionSegment : TankDefinitionBase
    {
        /// <summary>
        /// Each XmlArrayItem maps one segment subclass to its own element, so XmlSerializer can
        /// write and rebuild a mixed list. A further segment type needs an entry here as well as in
        /// the DTO and byte methods below.
        /// </summary>
        [XmlArrayItem(typeof(TankSegmentBox))]
        [XmlArrayItem(typeof(TankSegmentPyramid))]
        [XmlArrayItem(typeof(TankSegmentCylinder))]
        [XmlArrayItem(typeof(TankSegmentCone))]
        public TankSegmentCollection Items;

        public TankDefinitionSegment()
        {
            Items = new TankSegmentCollection();
            // Marks the definition as user defined. The segment list starts empty.
            base.tankType = TankTypes.TankUserDef;
        }

        /// <summary> Calculate segment begin and totalheight, width</summary>
        public override void Initialize()
        {
            // Validate refreshes valid and validationResult. When any segment fails, Habs, hTotal
            // and wTotal keep their previous values.
            Validate();
            // set begin levels
            if (valid)
            {
                double dHBegin = 0;
                double dMaxWidth = 0;

                // go bottom up
                for (int i = Items.Count - 1; i >= 0; i--)
                {
                    // Index 0 is the top segment and the last index is the bottom one, so Habs is
                    // the summed height of all segments below. Example: items [cylinder h=2, cone
                    // h=1] give the cone Habs 0 and the cylinder Habs 1, and hTotal becomes 3.
                    Items[i].Habs = dHBegin;
                    dHBegin += Items[i].Height;
                    // wTotal is the largest MaxWidth of any single segment, not a sum of widths.
                    if (Items[i].MaxWidth() > dMaxWidth)
                        dMaxWidth = Items[i].MaxWidth();
                }
                hTotal = dHBegin;         // total height 
                wTotal = dMaxWidth;       // max width
            }
        }

        //======================================================================================================
        //===   Serialize - DeSerialize  
        //=====================================================================================================

        internal override void GetSpecificDtoValues(TankDefinitionDto dto)
        {
            // Each segment is tested against all four shapes. Since they are separate classes, at
            // most one test matches, so the array keeps the list's top-to-bottom order and a
            // segment of any other type is left out.
            List<TankDefinitionSegmentDto> segments = new List<TankDefinitionSegmentDto>();
            foreach (var seg in Items)
            {
                TankSegmentBox box = seg as TankSegmentBox;
                if (box != null)
                {
                    // Only the fields of the matching shape are filled in; the other DTO fields
                    // keep their defaults.
                    segments.Add(new TankDefinitionSegmentDto
                    {
                        shape = TankDefinitionSegmentDto.TankSegmentType.box,
                        name = seg.Name,
                        height = seg.Height,
                        xWidth = box.XWidth,
                        yWidth = box.YWidth
                    });
                }

                TankSegmentCone cone = seg as TankSegmentCone;
                if (cone != null)
                {
                    segments.Add(new TankDefinitionSegmentDto
                    {
                        shape = TankDefinitionSegmentDto.TankSegmentType.cone,
                        name = seg.Name,
                        height = seg.Height,
                        diameterTop = cone.DiameterTop,
                        diameterBottom = cone.DiameterBottom
                    });
                }

                TankSegmentCylinder cyl = seg as TankSegmentCylinder;
                if (cyl != null)
                {
                    segments.Add(new TankDefinitionSegmentDto
                    {
                        shape = TankDefinitionSegmentDto.TankSegmentType.cylinder,
                        name = seg.Name,
                        height = seg.Height,
                        diameter = cyl.Diameter
                    });
                }

                TankSegmentPyramid pyr = seg as TankSegmentPyramid;
                if (pyr != null)
                {
                    segments.Add(new TankDefinitionSegmentDto
                    {
                        shape = TankDefinitionSegmentDto.TankSegmentType.pyramid,
                        name = seg.Name,
                        height = seg.Height,
                        xWidthTop = pyr.XWidthTop,
                        yWidthTop = pyr.YWidthTop,
                        xWidthBottom = pyr.XWidthBottom,
                        yWidthBottom = pyr.YWidthBottom
                    });
                }

            }
            dto.segments = segments.ToArray();
        }

        internal override void SetSpecificDtoValues(TankDefinitionDto dto)
        {
            // Rebuilds the list from scratch, so segments already present are dropped. A null
            // segments array makes the foreach throw after the list has already been cleared.
            Items.Clear();
            foreach (var item in dto.segments)
            {
                // A shape value outside the four cases adds nothing. Habs, H0, H100 and Npts are
                // not carried by the DTO, so Initialize and Calculate must run again before the
                // table is used.
                switch (item.shape)
                {
                    case TankDefinitionSegmentDto.TankSegmentType.box:
                        Items.Add(new TankSegmentBox
                        {
                            Name = item.name,
                            Height = item.height,
                            XWidth = item.xWidth,
                            YWidth = item.yWidth
                        });
                        break;

                    case TankDefinitionSegmentDto.TankSegmentType.cone:
                        Items.Add(new TankSegmentCone()
                        {
                            Name = item.name,
                            Height = item.height,
                            DiameterTop = item.diameterTop,
                            DiameterBottom = item.diameterBottom
                        });
                        break;

                    case TankDefinitionSegmentDto.TankSegmentType.cylinder:
                        Items.Add(new TankSegmentCylinder()
                        {
                            Name = item.name,
                            Height = item.height,
                            Diameter = item.diameter
                        });
                        break;

                    case TankDefinitionSegmentDto.TankSegmentType.pyramid:
                        Items.Add(new TankSegmentPyramid()
                        {
                            Name = item.name,
                            Height = item.height,
                            XWidthTop = item.xWidthTop,
                            YWidthTop = item.yWidthTop,
                            XWidthBottom = item.xWidthBottom,
                            YWidthBottom = item.yWidthBottom
                        });
                        break;
                }
            }
        }

        //======================================================================================================
        //===   Calculate
        //=====================================================================================================

        /// <summary> calculate the analysis points</summary>
        public override bool Calculate()
        {
            // Index 0 is the top segment, so hBottom is the total stack height. This needs
            // Initialize to have set Habs, and it throws on an empty list. abglHe_0 cuts the band
            // from the bottom and abglHe_100 from the top, so the analysed band runs from abglHe_0
            // to hBottom - abglHe_100.
            double hBottom = Items[0].Habs + Items[0].Height;
            // The 33 points are shared out in two steps: each in-range segment takes one, and what
            // remains is split evenly among the cones and pyramids.
            int iNumberOfPoints = 33;      // avaliable number of points 
            int iNumberOfPointsFilled = 0;
            // fill in calculation points
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].InRange = true;
                // H0 and H100 are offsets from the segment's own bottom. Example with hBottom 3
                // and abglHe_0 = abglHe_100 = 0.5: a cone at Habs 0 with height 1 gets H0 0.5 and
                // H100 1. A cylinder at Habs 1 with height 2 gets H0 0 and H100 1.5.
                if (Items[i].Habs < abglHe_0)
                {
                    if (Items[i].Habs + Items[i].Height < abglHe_0)          // segment not in range
                    {
                        Items[i].InRange = false;
                    }
                    else Items[i].H0 = abglHe_0 - Items[i].Habs;
                }
                else Items[i].H0 = 0;
                // A segment whose top lies above the upper cut ends at that cut; a segment that
                // starts above the cut is dropped.
                if (Items[i].Habs + Items[i].Height > hBottom - abglHe_100)
                {
                    if (Items[i].Habs > hBottom - abglHe_100)            // segment not in range
                    {
                        Items[i].InRange = false;
                    }
                    else Items[i].H100 = hBottom - abglHe_100 - Items[i].Habs;
                }
                else Items[i].H100 = Items[i].Height;

                // H0 above H100 means no part of the segment lies inside the band, so it is
                // dropped as well.
                if (Items[i].H0 > Items[i].H100)
                    Items[i].InRange = false;

                if (Items[i].InRange)
                {
                    iNumberOfPoints--;
                    if (Items[i] is TankSegmentCone || Items[i] is TankSegmentPyramid)
                    {
                        iNumberOfPointsFilled++;
                    }
                }
            }
            if (iNumberOfPointsFilled > 0)
            {
                // Integer division drops the remainder. Example: three segments in range, two of
                // them cones, leave 30 points, so each cone gets 15. The loop sets Npts on every
                // cone and pyramid, in range or not; with none in range, Npts is left unchanged.
                int iNpts = iNumberOfPoints / iNumberOfPointsFilled;
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i] is TankSegmentCone || Items[i] is TankSegmentPyramid)
                    {
                        Items[i].Npts = iNpts;
                    }
                }
            }

            // dVol_h and dH accumulate volume and height from the bottom of the band upward. Index
            // 0 of xp and yp is not written here; the stored points start at index 1.
            double dVol_h = 0;
            double dH = 0;
            double dH_H0 = 0;
            int iPoints = 1;

            // go from bottom to top
            for (int i = Items.Count - 1; i >= 0; i--)
            {
                if (Items[i].InRange)                                    // only segments in range will be calculated
                {
                    double htot = 0;
                    double htot2 = 0;
                    // dH_Segment is the height of the part of the segment that lies inside the
                    // band.
                    double dH_Segment = Items[i].H100 - Items[i].H0;

                    // A constant cross-section makes volume linear in height, so one point at the
                    // top of the band part is enough.
                    if (Items[i] is TankSegmentBox || Items[i] is TankSegmentCylinder)     // box => linear vol_h
                    {
                        if (Items[i] is TankSegmentCylinder)
                        {
                            // Computes the area pi*d^2/4 times the band height. Example: diameter
                            // 2 and dH_Segment 1.5 give about 4.712.
                            htot = 3.1415926535897931*(Items[i] as TankSegmentCylinder).Diameter*
                                   (Items[i] as TankSegmentCylinder).Diameter/4*dH_Segment;
                        }
                        else
                        {
                            htot = (Items[i] as TankSegmentBox).XWidth*(Items[i] as TankSegmentBox).YWidth*dH_Segment;
                        }
                        dVol_h += htot;
                        dH += dH_Segment;
                        yp[iPoints] = dVol_h;
                        xp[iPoints] = dH;
                        iPoints++;
                    }
                    else                                                    // pyramid or cone
                    {
                        // Each cone or pyramid is sampled Npts times over its band part. The j = 0
                        // pass only records the volume up to H0, so each later point stores the
                        // volume gained above it.
                        double dStep2 = dH_Segment/Items[i].Npts;
                        for (int j = 0; j <= Items[i].Npts; j++)
                        {
                            dH_H0 = j*dStep2 + Items[i].H0;

                            if (Items[i] is TankSegmentCone)
                            {
                                TankSegmentCone cone = Items[i] as TankSegmentCone;
                                // r is the radius at dH_H0, interpolated linearly between the
                                // bottom and top diameters. htot is the frustum volume pi/3*h*(R^2
                                // + r^2 + R*r), measured from the segment's own bottom up to
                                // dH_H0.
                                double r = (cone.DiameterBottom + ((cone.DiameterTop - cone.DiameterBottom)*dH_H0)/cone.Height)/2;
                                htot = 1.0471975511965976*dH_H0*(cone.DiameterBottom*cone.DiameterBottom/4 + r*r + cone.DiameterBottom/2*r);
                                
                            }
                            else // tank Element Pyramide
                            {
                                TankSegmentPyramid pyramid = Items[i] as TankSegmentPyramid;
                                // dXh and dYh are half widths at dH_H0. With them, htot equals
                                // h/3*(xB*yB + xh*yh + (xB*yh + yB*xh)/2), which is the volume of
                                // a rectangular frustum from its bottom up to h.
                                double dXh = (pyramid.XWidthBottom + ((pyramid.XWidthTop - pyramid.XWidthBottom)*dH_H0)/pyramid.Height)/2;
                                double dYh = (pyramid.YWidthBottom + ((pyramid.YWidthTop - pyramid.YWidthBottom)*dH_H0)/pyramid.Height)/2;
                                htot = 0.3333333333333333*dH_H0*(pyramid.XWidthBottom*pyramid.YWidthBottom + 4*dXh*dYh + pyramid.XWidthBottom*dYh + pyramid.YWidthBottom*dXh);
                            }

                            if (j == 0)                                     // first element, skip
                            {
                                htot2 = htot;
                            }
                            else                                            // store points
                            {
                                // The stored volume is the running total plus the gain above H0,
                                // and the stored height is the running height plus j steps.
                                yp[iPoints] = dVol_h + (htot - htot2);
                                xp[iPoints] = dH + j*dStep2;
                                iPoints++;
                            }
                        }
                        // After the last sample, htot holds the volume up to H100, so the running
                        // volume grows by this segment's share of the band.
                        dH += Items[i].H100 - Items[i].H0;
                        dVol_h += htot - htot2;
                    }
                }
            }

            // np counts the stored points plus index 0.
            np = iPoints;

            // Converts both arrays to percent of the band height and of the total volume. The pass
            // runs over the full array length, not just the first np entries. With nothing in
            // range, dVol_h stays 0, the arrays keep their absolute values and vol_100 becomes 0.
            if (dVol_h > 0)  // if not out of range
            {
                for (int j = 0; j < xp.Length; j++)
                {
                    yp[j] = yp[j] / (dVol_h / 100);
                    xp[j] = xp[j] / (dH / 100);
                }
                // just in case hit rounding errors withing last increments make sure the interpolated points 
                // system gets its maximum values right
                xp[xp.Length - 1] = 100;
                yp[xp.Length - 1] = 100;
            }
            vol_0 = 0;
            vol_100 = dVol_h;
            return true;
        }

        public override bool Validate()
        {
            bool bValid = true;
            // Every call rebuilds validationResult from scratch. An empty list counts as valid.
            validationResult.Clear();

            for (int i = 0; i < Items.Count; i++)
            {
                if (!Items[i].Validate())
                {
                    // Each failing segment gets its own message, labelled with its list index.
                    validationResult.Add(new ErrorMessage("Segment " + i, "axel_sId_238"));
                    bValid = false;
                }
            }

            valid = bValid;
            return bValid;
        }
         
        //======================================================================================================
        //===   Insert, Adjust Items 
        //=====================================================================================================

        public void InsertSegment(TankSegment newSeg, int index, bool autoInitialize)
        {
            // An index at or past the end of the list appends the segment.
            if (index >= Items.Count)
            {
                Items.Add(newSeg);
                index = Items.IndexOf(newSeg);          // in case collection is sorted

            }
            else
            {
                Items.Insert(index, newSeg);
            }

            if (autoInitialize)
            {
                //
                //    Used when inserting a new segment into the list.
                //        Sets dimensions according to adjacent objects
                //
                int iAbove = index - 1;
                // Lower indexes sit higher in the tank, so index - 1 is the segment above and
                // index + 1 is the one below.
                int iBelow = index + 1;
                double width = 0;
                double height = 0;
                double widthAbove = 0;
                double heightAbove = 0;

                // h starts as the height of the segment above and is replaced by the height of the
                // segment below when one exists.
                double h = 0;

                if (iAbove >= 0)
                {
                    TankSegment aboveItem = Items[iAbove];

                    h = aboveItem.Height;
                    aboveItem.GetBottomDimensions(ref width, ref height);
                    widthAbove = width;
                    heightAbove = height;
                }

                if (iBelow < Items.Count)
                {
                    TankSegment belowItem = Items[iBelow];

                    h = belowItem.Height;

                    // Despite their names, widthAbove and heightAbove are overwritten here with
                    // the top size of the segment below. width and height take that size only when
                    // the segment above gave zero or there is none.
                    belowItem.GetTopDimensions(ref widthAbove, ref heightAbove);
                    if (width == 0) width = widthAbove;
                    if (height == 0) height = heightAbove;
                }

                // With no neighbours, every dimension, Height included, ends at zero.
                newSeg.Height = h;

                if (newSeg is TankSegmentBox)
                {
                    (newSeg as TankSegmentBox).XWidth = width;
                    (newSeg as TankSegmentBox).YWidth = height;
                }
                
                // A cone spans from the top of the segment below (its bottom diameter) to the
                // bottom of the segment above (its top diameter). Example: a cylinder of diameter
                // 4 above and one of diameter 2 below give DiameterTop 4 and DiameterBottom 2.
                if (newSeg is TankSegmentCone)
                {
                    (newSeg as TankSegmentCone).DiameterBottom  = widthAbove;
                    (newSeg as TankSegmentCone).DiameterTop = width;
                }
                
                if (newSeg is TankSegmentCylinder)
                {
                    (newSeg as TankSegmentCylinder).Diameter = width;
                }

                // The pyramid uses the same mapping as the cone, applied separately to each axis.
                if (newSeg is TankSegmentPyramid)
                {
                    (newSeg as TankSegmentPyramid).XWidthBottom = widthAbove;
                    (newSeg as TankSegmentPyramid).YWidthBottom = heightAbove;
                    (newSeg as TankSegmentPyramid).XWidthTop = width;
                    (newSeg as TankSegmentPyramid).YWidthTop = height;

                }
            }
        }

        /// <summary> Changes the underlying base unit of each value in the tank data definition
        /// by the given factor </summary>
        public override void ChangeValues(double dFactor)
        {
            // Scales every segment's lengths. hTotal and wTotal are not changed here; only a later
            // Initialize updates them.
            foreach (TankSegment segment in Items)
            {
                segment.ChangeValues(dFactor);
            }
        }

        public override List<byte> GetBytesForLinearizationDocu(DtmMethodArgument arg, float fadingOutH1, float fadingOutH2, int unitCode, float sensorPosition)
        {
            // The header holds two fixed bytes, the unit code and three floats.
            // ReadFromLinearizationDocu skips the two fixed bytes and reads the rest in this
            // order.
            List<byte> bytes = new List<byte>();
            bytes.Add(5);                                                               // fill level measurement
            bytes.Add(1);                                                               // by mesurement
            // The cast keeps only the low byte of the unit code.
            byte unitHartCode = (byte)unitCode;
            bytes.Add(unitHartCode);
            ByteArray.FloatToBytesVVO3(Convert.ToSingle(fadingOutH1), bytes);
            ByteArray.FloatToBytesVVO3(Convert.ToSingle(fadingOutH2), bytes);
            ByteArray.FloatToBytesVVO3(Convert.ToSingle(sensorPosition), bytes);

            // The count is stored as one byte, so a list of more than 255 segments wraps around.
            bytes.Add((byte)Items.Count);
            for (int i = 0; i < Items.Count; i++)
            {
               // Each segment appends its shape byte, its height and four float slots, in
               // top-to-bottom order.
               Items[i].Store(bytes);
            }

            return bytes;
        }

        public static void ReadFromLinearizationDocu(DtmMethodArgument arg, byte[] bytes)
        {
            // Reading starts at 2, past the two fixed header bytes that
            // GetBytesForLinearizationDocu writes.
            int i = 2;
            UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);


            arg.Variables.GetVariable("LinAssist_VesselType").ValueInt = 4;
            // Translates the stored unit byte back into the unit list of the current unit table.
            arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = UnitList.GetUnitCodeFromHart(bytes[i++], arg.Context.TypeData.UnitTableSelection);
            arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, i);
            i += 4; 
            arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, i);        
            i += 4;
            // The third header float, written from sensorPosition, becomes the empty distance and
            // is then copied to the socket correction.
            arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, i);
            i += 4;
            arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;

            // count of segments
            byte iCols = bytes[i++];

            TankDefinitionSegment Tank = new TankDefinitionSegment();

            for (byte x = 0; x < iCols; x++)
            {
                // Every record is read as one shape byte followed by five 4-byte floats, whatever
                // its shape.
                byte usedShape = bytes[i++];
                float height = ByteArray.BytesToFloatVVO3(bytes, i);
                i += 4;
                float segVar1 = ByteArray.BytesToFloatVVO3(bytes, i);
                i += 4;
                float segVar2 = ByteArray.BytesToFloatVVO3(bytes, i);
                i += 4;
                float segVar3 = ByteArray.BytesToFloatVVO3(bytes, i);
                i += 4;
                float segVar4 = ByteArray.BytesToFloatVVO3(bytes, i);
                i += 4;

                // The shape codes follow the TankSegmentType order that Store writes. An unknown
                // code adds nothing, but its bytes are still consumed. The cone reads its bottom
                // diameter from the third float, matching Store's slot layout.
                switch (usedShape)
	            {
                    case 0:
                        TankSegmentBox box = new TankSegmentBox();
                        // Each float reaches double through its default text form rather than by
                        // direct widening.
                        box.XWidth = double.Parse(segVar1.ToString());
                        box.YWidth = double.Parse(segVar2.ToString());
                        box.Height = double.Parse(height.ToString());
                        Tank.Items.Add(box);
                        break;
                    case 3:
                        TankSegmentCone cone = new TankSegmentCone();
                        cone.DiameterTop = double.Parse(segVar1.ToString());
                        cone.DiameterBottom = double.Parse(segVar3.ToString());
                        cone.Height = double.Parse(height.ToString());
                        Tank.Items.Add(cone);
                        break;
                     case 2:
                        TankSegmentCylinder cylinder = new TankSegmentCylinder();
                        cylinder.Diameter = double.Parse(segVar1.ToString());
                        cylinder.Height = double.Parse(height.ToString());
                        Tank.Items.Add(cylinder);
                        break;
                    case 1:
                        TankSegmentPyramid pyramid = new TankSegmentPyramid();
                        pyramid.XWidthTop = double.Parse(segVar1.ToString());
                        pyramid.YWidthTop = double.Parse(segVar2.ToString());
                        pyramid.XWidthBottom = double.Parse(segVar3.ToString());
                        pyramid.YWidthBottom = double.Parse(segVar4.ToString());
                        pyramid.Height = double.Parse(height.ToString());
                        Tank.Items.Add(pyramid);
                        break;
                }
            }

            // Only the serialized segment list is stored; Habs and the other calculation fields
            // come out at their defaults.
            arg.Variables.GetVariable("LinAssist_Segments").ValueStr = Tank.Serialize();
        }
    }
}
