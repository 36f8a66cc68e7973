/*
 * Models a horizontal cylindrical tank, tilted by 0 to 20 degrees, made of a cylindrical section
 * between a bottom and a top TankEnd. It turns that tank into a 33-point level-to-volume table.
 * Validate checks the dimensions and stores its result in the inherited valid flag. Initialize
 * reruns Validate and, only on success, passes the inner diameter to both ends and initializes
 * them. Calculate then samples get_lt_vol, a slice-by-slice volume integration along the tank
 * axis, at 32 fill heights and writes percentages into the inherited xp and yp arrays. The
 * geometry is also copied to and from a TankDefinitionDto and to and from a byte layout, where the
 * writer and the reader must keep the same field order.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    /// <summary>
    /// XmlSerializer needs each concrete TankEnd subclass listed here to write and read the top and
    /// bottom fields, which are declared as the base type. A new end type needs its own entry.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof(TankEndCone))]
    [System.Xml.Serialization.XmlInclude(typeof(TankEndDin6608))]
    [System.Xml.Serialization.XmlInclude(typeof(TankEndFlat))]
    [System.Xml.Serialization.XmlInclude(typeof(TankEndKloepper))]
    [System.Xml.Serialization.XmlInclude(typeof(TankEndKorbbogen))]
    [System.Xml.Serialization.XmlInclude(typeof(TankEndRounded))]
    [System.Xml.Serialization.XmlInclude(typeof(TankEndSlope))]
    [System.Xml.Serialization.XmlInclude(typeof(TankEndSpheric))]
    public class TankDefinitionLy : TankDefinitionBase
    {
        private double innerDia;
        private double wallThk;
        private double angle;
        private double centralHeight;
        /// <summary>
        /// The bottom end's Height is the axial offset where get_lt_vol starts the cylindrical
        /// section. SetSpecificDtoValues replaces the object entirely.
        /// </summary>
        public TankEnd bottom;
        public TankEnd top;
        private double horizontalSensorPosition;
        private double physicalSocketHeight;
        /// <summary>
        /// Only stored, serialized and copied through the DTO. No calculation here reads it.
        /// </summary>
        private bool horizontalSensorPositionValid;

        public TankDefinitionLy()
            : base()
        {
            // The defaults give a 1000 by 1000 cylinder with Kloepper ends, zero angle and zero
            // wall thickness.
            innerDia = 1000;
            centralHeight = 1000;

            tankType = TankTypes.TankCylLy;

            bottom = new TankEndKloepper();
            top = new TankEndKloepper();

            horizontalSensorPosition = 0;
        }

        #region properties

        [System.Xml.Serialization.XmlAttribute()]
        public double InnerDia
        {
            get { return innerDia; }
            set { innerDia = value; }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public double WallThk
        {
            get { return wallThk; }
            set { wallThk = value; }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public double CentralHeight
        {
            get { return centralHeight; }
            set { centralHeight = value; }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public double Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public double HorizontalSensorPosition
        {
            get { return horizontalSensorPosition; }
            set { horizontalSensorPosition = value; }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public bool HorizontalSensorPositionValid
        {
            get { return horizontalSensorPositionValid; }
            set { horizontalSensorPositionValid = value; }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public double PhysicalSocketHeight
        {
            get { return physicalSocketHeight; }
            set { physicalSocketHeight = value; }
        }
        #endregion

        #region [   private/protected/internal    ]
        internal override void GetSpecificDtoValues(TankDefinitionDto dto)
        {
            dto.innerDia = innerDia;
            dto.wallThk = wallThk;
            dto.angle = angle;
            dto.centralHeight = centralHeight;
            dto.horizontalSensorPosition = horizontalSensorPosition;
            dto.physicalSocketHeight = physicalSocketHeight;
            dto.horizontalSensorPositionValid = horizontalSensorPositionValid;
            // The ends go through the inherited GetTankEnd and SetTankEnd helpers rather than
            // field copies, because they are objects of varying subtype.
            dto.bottom = GetTankEnd(bottom);
            dto.top = GetTankEnd(top);
        }

        internal override void SetSpecificDtoValues(TankDefinitionDto dto)
        {
            innerDia = dto.innerDia;
            wallThk = dto.wallThk;
            centralHeight = dto.centralHeight;
            angle = dto.angle;
            horizontalSensorPosition = dto.horizontalSensorPosition;
            physicalSocketHeight = dto.physicalSocketHeight;
            horizontalSensorPositionValid = dto.horizontalSensorPositionValid;
            // Replaces the end objects, so references to the previous top or bottom no longer
            // describe this tank.
            bottom = SetTankEnd(dto.bottom);
            top = SetTankEnd(dto.top);
        }
        #endregion

        public override void Initialize()
        {
            // Validate refreshes the inherited valid flag read on the next line. Without this
            // call, the check would act on a stale result.
            Validate();
            if (valid)
            {
                // Each end receives the diameter before its own Initialize runs. Swapping the two
                // calls would initialize the end with its previous diameter.
                bottom.InnerDia = innerDia;
                bottom.Initialize();
                top.InnerDia = innerDia;
                top.Initialize();
                // Example: innerDia 1000, centralHeight 1000 and angle 0 give hTotal 1000. An
                // angle of 10 degrees adds 1000 × sin 10°, about 173.6.
                hTotal = innerDia + centralHeight * Math.Sin(angle * Math.PI / 180.0);
                wTotal = top.Height + centralHeight + bottom.Height;
            }
        }

        public override bool Calculate()
        {
            // Refreshes the end heights and diameters that get_lt_vol reads. The table below is
            // built whatever Validate returned.
            Initialize();
            double alpha = angle * Math.PI / 180;
            // Example: angle 0, innerDia 1000, AbglHe_100 100 and AbglHe_0 50 give haDiff 850, the
            // vertical span covered by the 32 steps.
            double haDiff = innerDia * Math.Cos(alpha) + centralHeight * Math.Sin(alpha) - AbglHe_100 - AbglHe_0;

            yp[0] = 0;
            xp[0] = 0;
            double vAbg = 0;
            // The volume at the lower offset is the baseline. Subtracting it makes every table
            // value start from zero at abglHe_0.
            double vol_1 = get_lt_vol(abglHe_0);
            for (int i = 1; i <= 32; i++)
            {
                // With the example above, He runs from 50 + 850/32 = 76.5625 up to 900 in equal
                // steps.
                double He = abglHe_0 + (haDiff * i / 32.0);
                vAbg = get_lt_vol(He);
                yp[i] = vAbg - vol_1;
                xp[i] = He - abglHe_0;
            }
            // vAbg still holds the volume from the last step, i = 32, so vTotal is the volume
            // between the two offsets.
            double vTotal = vAbg - vol_1;
            vol_0 = 0;
            vol_100 = vTotal;
            // When vTotal is zero or negative, the points stay in absolute heights and volumes and
            // are not divided.
            if (vTotal > 0)
            {
                for (int i = 1; i <= 32; i++)
                {
                    yp[i] /= vTotal;
                    yp[i] *= 100.0;
                    xp[i] /= haDiff;
                    xp[i] *= 100.0;
                }
                // Forces the last point to exactly 100 percent, removing floating-point residue
                // from the division.
                xp[32] = 100;
                yp[32] = 100;
            }
            // There are 33 points: the origin plus 32 samples.
            np = 33;

            return true;
        }

        private double get_lt_vol(double He)
        {
            double alpha = angle * Math.PI / 180;
            double vTotal = 0;
            // Each Calculate call makes 33 calls here, so it costs 165,000 slice evaluations.
            // Changing the slice count trades accuracy against that cost.
            int number1 = 5000;
            double he_gesamt = (top.Height + centralHeight + bottom.Height);
            double dz = he_gesamt / number1;

            for (int i = 1; i <= number1; i++)
            {
                // he is the far edge of slice i, so the first slice is sampled at dz and the last
                // at he_gesamt, a right-endpoint rectangle sum.
                double he = he_gesamt * i / number1;
                // Converts the level He into the fill depth across the section at axial position
                // he. It removes the rise of the tilted axis since the start of the cylinder and
                // divides by cos(alpha). With angle 0, l equals He for every slice.
                double l = (He - (he - bottom.Height) * Math.Sin(alpha)) / Math.Cos(alpha);
                // A slice whose depth is zero or negative is dry and adds no volume.
                if (l > 0)
                {
                    double d = 0;
                    double a = 0;
                    if (he < bottom.Height)
                    {
                        d = bottom.GetRadius(bottom.Height - he);
                        // The end section has a radius d smaller than the cylinder radius R, so
                        // its lowest point sits R − d higher. The fill above it is l − (R − d),
                        // written here as d − (R − l).
                        a = bottom.GetArea(d, d - (innerDia / 2.0 - l));
                    }
                    else if ((he > (bottom.Height + centralHeight)) && (top.Height > 0))
                    {
                        // Uses the top end only when it has height. Otherwise the remaining slices
                        // fall through to the cylinder branch.
                        d = top.GetRadius(he - (bottom.Height + centralHeight));
                        a = top.GetArea(d, d - (innerDia / 2.0 - l));
                    }
                    else
                    {
                        d = innerDia / 2.0;
                        // Here d equals R, so the fill argument reduces to l.
                        a = TankDefinitionBase.GetCircleArea(d, d - (innerDia / 2.0 - l));
                    }
                    vTotal += a * dz;
                }
            }

            return vTotal;
        }

        #region [   INTERFACE    ]
        public override bool Validate()
        {
            bool valid = true;
            // Clears messages from the previous run. The ends append to this same list further
            // down.
            validationResult.Clear();
            if (InnerDia <= 0.0)
            {
                valid = false;
                validationResult.Add(new ErrorMessage("InnerDia", "Editor_sId_151013_103202"));
            }

            // A single overlap flags both offsets. Example: innerDia 1000, abglHe_0 600 and
            // abglHe_100 500 give −100, so AbglHe_100 and AbglHe_0 each get an error.
            if (abglHe_100 < 0.0 ||
                innerDia - abglHe_100 - abglHe_0 <= 0.0)
            {
                valid = false;
                validationResult.Add(new ErrorMessage("AbglHe_100", "Editor_sId_151013_105158"));
            }

            if (abglHe_0 < 0.0 ||
                innerDia - abglHe_100 - abglHe_0 <= 0.0)
            {
                valid = false;
                validationResult.Add(new ErrorMessage("AbglHe_0", "Editor_sId_151013_105158"));
            }

            // The 0 to 20 degree limit keeps cos(alpha) well above zero for the division in
            // get_lt_vol.
            if (angle < 0.0 || angle > 20.0)
            {
                valid = false;
                validationResult.Add(new ErrorMessage("Angle", "Editor_sId_151013_105314"));
            }

            // &= always evaluates its right side, so both ends validate and add their messages
            // even after an earlier failure.
            valid &= top.Validate(validationResult);
            valid &= bottom.Validate(validationResult);

            // The local valid shadows the inherited field. This assignment is what Initialize
            // reads.
            this.valid = valid;
            return valid;
        }

        /// <summary>
        /// Angle is left as it is on purpose, because it has no length unit. Only lengths are
        /// scaled, the ends' too.
        /// </summary>
        public override void ChangeValues(double dFactor)
        {
            // Example: dFactor 0.001 turns innerDia 1000 into 1. The inherited abglHe offsets are
            // not scaled in this method.
            innerDia *= dFactor;
            wallThk *= dFactor;
            centralHeight *= dFactor;
            horizontalSensorPosition *= dFactor;
            physicalSocketHeight *= dFactor;
            top.ChangeValues(dFactor);
            bottom.ChangeValues(dFactor);
        }

        public override List<byte> GetBytesForLinearizationDocu(DtmMethodArgument arg, float fadingOutH1, float fadingOutH2, int unitCode, float sensorPosition)
        {
            // The layout is four header bytes, five floats, the top end and the bottom end written
            // by Store, then three floats. ReadFromLinearizationDocu reads the same order back.
            List<byte> bytes = new List<byte>();

            // Vessel Type: Horizontal cylindrical
            bytes.Add(3);

            // Dimension Unit
            bytes.Add(1);

            // List of units and unit chosen
            bytes.Add((byte)unitCode);

            // Reserved
            bytes.Add(0);

            // Inner diameter
            ByteArray.FloatToBytesVVO3((float)InnerDia, bytes);

            // Angle
            ByteArray.FloatToBytesVVO3((float)Angle, bytes);

            // CentralHeight / CylindricalPart
            ByteArray.FloatToBytesVVO3((float)CentralHeight, bytes);

            // FadingOutH1
            ByteArray.FloatToBytesVVO3((float)fadingOutH1, bytes);

            // FadingOutH2
            ByteArray.FloatToBytesVVO3((float)fadingOutH2, bytes);

            // Top before bottom matches the reader, which takes the Upper end fields before the
            // Lower ones.
            top.Store(bytes);
            bottom.Store(bytes);

            // Position over tank bottom
            ByteArray.FloatToBytesVVO3((float)arg.Variables.GetVariable("LinAssist_SocketPosition").ValueDbl, bytes);

            // Face of flange socket
            ByteArray.FloatToBytesVVO3((float)arg.Variables.GetVariable("LinAssist_SocketLength").ValueDbl, bytes);

            // Position of empty beam
            ByteArray.FloatToBytesVVO3((float)sensorPosition, bytes);

            return bytes;
        } // GetBytesForLinearizationDocu(..)

        public static void ReadFromLinearizationDocu(DtmMethodArgument arg, byte[] bytes)
        {
            // Skips the four header bytes. Of those, only bytes[2], the unit code, is read.
            int idx = 4;

            arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = UnitList.GetUnitCodeFromHart(bytes[2], arg.Context.TypeData.UnitTableSelection);
            // Set to the fixed value 2 regardless of the vessel-type byte at bytes[0].
            arg.Variables.GetVariable("LinAssist_VesselType").ValueInt = 2;

            arg.Variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            arg.Variables.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            arg.Variables.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            // Each end is read as one series byte followed by four floats, 17 bytes in all.
            arg.Variables.GetVariable("LinAssist_UpperEndSeries").ValueInt = bytes[idx];
            idx++;

            arg.Variables.GetVariable("LinAssist_UpperSphereConeL").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx); // if cone: cone height | if sphere: Bending radius
            idx += 4;

            arg.Variables.GetVariable("LinAssist_UpperFlangeHeightH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            arg.Variables.GetVariable("LinAssist_UpperEndWallThk").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            arg.Variables.GetVariable("LinAssist_UpperConeD").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            arg.Variables.GetVariable("LinAssist_LowerEndSeries").ValueInt = bytes[idx];
            idx++;

            arg.Variables.GetVariable("LinAssist_LowerSphereConeL").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx); // if cone: cone height | if sphere: Bending radius
            idx += 4;

            arg.Variables.GetVariable("LinAssist_LowerFlangeHeightH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            arg.Variables.GetVariable("LinAssist_LowerEndWallThk").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            arg.Variables.GetVariable("LinAssist_LowerConeD").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            arg.Variables.GetVariable("LinAssist_SocketPosition").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            arg.Variables.GetVariable("LinAssist_SocketLength").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            // After this read, idx is 70, so bytes must hold at least 70 bytes. The array length
            // is not checked first.
            arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, idx);
            idx += 4;

            // The socket correction starts out equal to the empty distance just read.
            arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;
        } // ReadFromLinearizationDocu(..)
        #endregion
    }
}
