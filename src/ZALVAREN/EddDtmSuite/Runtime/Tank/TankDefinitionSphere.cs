/*
 * Models a spherical vessel by its inner diameter and turns it into a level-to-volume
 * linearization table. Calculate fills the base class's xp/yp arrays with 33 points between the
 * two fading-out heights abglHe_0 and abglHe_100. Each point is a percent of usable height paired
 * with a percent of usable volume. Validate records errors into validationResult and is run by
 * Initialize, which also sets the overall height and width to the diameter. The DTO and
 * linearization-document methods move only the diameter plus the values passed in.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public class TankDefinitionSphere : TankDefinitionBase
    {
        private double innerDia;
        public TankDefinitionSphere()
        {
            innerDia = 1000.0;
            tankType = TankTypes.TankSphere;
        }
        [XmlAttribute]
        public double InnerDia
        {
            get { return innerDia; }
            set { innerDia = value; }
        }


        /// <summary>
        /// Sets the size even when Validate fails; the outcome is only kept in valid and
        /// validationResult.
        /// </summary>
        public override void Initialize()
        {
            Validate();
            hTotal = innerDia;
            wTotal = innerDia;
        }

        internal override void GetSpecificDtoValues(TankDefinitionDto dto)
        {
            dto.innerDia = innerDia;
        }

        internal override void SetSpecificDtoValues(TankDefinitionDto dto)
        {
            innerDia = dto.innerDia;
        }

        public override bool Calculate()
        {
            // v100 is the full sphere volume, with the constant equal to 4π/3.
            double r = innerDia / 2.0;
            double v100 = 4.1887902047863905 * r * r * r;
            // Spherical cap of height h in a sphere of radius r, k·h²(3r−h) with k equal to π/3;
            // v0 is the cap below abglHe_0, vm the same cap at the top, which by symmetry is the
            // space above abglHe_100.
            double v0 = 1.0471975511965976 * abglHe_0 * abglHe_0
               * (3.0 * r - abglHe_0);
            double vm = 1.0471975511965976 * abglHe_100 * abglHe_100
               * (3.0 * r - abglHe_100);
            // Usable volume v and usable height hp lie between the two fading-out heights; vol_100
            // counts from the bottom, so it includes v0.
            double v = v100 - v0 - vm;
            double hp = innerDia - abglHe_100 - abglHe_0;
            volTotal = v100;
            vol_0 = v0;
            vol_100 = v100 - vm;
            np = 33;
            hTotal = innerDia;
            wTotal = innerDia;

            // With no usable volume the table is not filled; the method still returns true.
            if (v > 0.0)
            {
                for (int i = 0; i <= np - 1; i++)
                {
                    // hx runs from abglHe_0 to innerDia − abglHe_100 in 32 equal steps; e.g.
                    // diameter 1000 with both heights 0 gives hx 500 at i 16, vx is then half the
                    // sphere, so xp and yp are both 50.
                    double hx = abglHe_0 + hp * i / (np - 1);
                    double vx = 1.0471975511965976 * hx * hx
                       * (3.0 * r - hx);
                    yp[i] = (vx - v0) / v * 100.0;
                    xp[i] = (hx - abglHe_0) / hp * 100.0;
                }
                // The last point is set to exactly 100 so floating-point rounding cannot leave it
                // short.
                xp[np - 1] = 100.0;
                yp[np - 1] = 100.0;
            }
            return true;
        }

        public override bool Validate()
        {
            bool res = true;
            validationResult.Clear();
            if (InnerDia <= 0.0)
            {
                res = false;
                validationResult.Add(new ErrorMessage("InnerDia", nameof(ResourceTexts.Root.Roland_sId_151013_103202)));
            }

            // The remaining-height test appears under both fading-out fields, so one oversized
            // pair adds two messages.
            if (abglHe_100 < 0.0 || innerDia - abglHe_100 - abglHe_0 <= 0.0)
            {
                res = false;
                validationResult.Add(new ErrorMessage("AbglHe_100", nameof(ResourceTexts.Root.Roland_sId_151013_105158)));
            }

            if (abglHe_0 < 0.0 || innerDia - abglHe_100 - abglHe_0 <= 0.0)
            {
                res = false;
                validationResult.Add(new ErrorMessage("AbglHe_0", nameof(ResourceTexts.Root.Roland_sId_151013_105158)));
            }
            valid = res;
            return res;
        }

        public override void ChangeValues(double dFactor)
        {
            // Only the diameter is scaled here.
            innerDia *= dFactor;
        }

        public override List<byte> GetBytesForLinearizationDocu(DtmMethodArgument arg,
              float fadingOutH1, float fadingOutH2, int unitCode, float sensorPosition)
        {
            // Record layout: vessel type byte, a fixed byte, the unit code, then four floats
            // through ByteArray.FloatToBytesVVO3 (diameter, both fading-out heights, sensor
            // position); ReadFromLinearizationDocu reads them back in this order.
            List<byte> bytes = new List<byte>();
            bytes.Add(4);   //vessel type
            bytes.Add(1);   //fixed value
            bytes.Add((byte)unitCode);
            ByteArray.FloatToBytesVVO3((float)InnerDia, bytes);
            ByteArray.FloatToBytesVVO3((float)fadingOutH1, bytes);
            ByteArray.FloatToBytesVVO3((float)fadingOutH2, bytes);
            ByteArray.FloatToBytesVVO3((float)sensorPosition, bytes);
            return bytes;
        }

        public static void ReadFromLinearizationDocu(DtmMethodArgument arg, byte[] bytes)
        {
            // Index 2 skips the vessel type and fixed bytes; each float takes 4 bytes.
            int j = 2;
            arg.Variables.GetVariable("LinAssist_VesselType").ValueInt = 3; // sphere
            arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = UnitList.GetUnitCodeFromHart(bytes[j++], arg.Context.TypeData.UnitTableSelection);
            arg.Variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, j); j += 4;
            // The socket correction is set equal to the empty distance just read.
            arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;
        }
    }


}
