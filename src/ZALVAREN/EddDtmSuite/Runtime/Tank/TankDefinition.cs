namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    using System;
    using System.Collections;
    using System.Xml;
    using System.Xml.Serialization;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;


    /// <summary>
    /// Contains the type data for tank definition
    /// </summary>
    [XmlInclude(typeof(TankDefinitionSt))]
    [XmlInclude(typeof(TankDefinitionLy))]
    [XmlInclude(typeof(TankDefinitionSphere))]
    [XmlInclude(typeof(TankDefinitionSegment))]
    [XmlInclude(typeof(TankDefinitionFormula))]
    [XmlInclude(typeof(TankDefinitionIsco))]
    [XmlInclude(typeof(TankDefinitionMcert))]
    public abstract class TankDefinitionBase : LinCurveDefinition
    {
        /// <summary>
        /// Type of tank
        /// </summary>
        protected TankTypes tankType;

        /// <summary>
        /// Validate-OK
        /// </summary>
        protected bool valid;

        /// <summary>
        /// List of found validation errors
        /// </summary>
        protected ArrayList validationResult;

        /// <summary>
        /// Used unit
        /// </summary>
        protected string unit;

        /// <summary>
        /// Inner height
        /// </summary>
        protected double hTotal;

        /// <summary>
        /// Inner width
        /// </summary>
        protected double wTotal;

        /// <summary>
        /// Distance from bottom 0%
        /// </summary>
        protected double abglHe_0;

        /// <summary>
        /// Distance from bottom at 100%
        /// </summary>
        protected double abglHe_100;

        /// <summary>
        /// Distance from bottom 0%
        /// </summary>
        protected double abglHeGrayed_0;

        /// <summary>
        /// Distance from bottom at 100%
        /// </summary>
        protected double abglHeGrayed_100;

        /// <summary>
        /// Total estimated volume
        /// </summary>
        protected double volTotal;

        /// <summary>
        /// Calculated volume for the tank adjusted between 0 (abglHe_0) and hTotal
        /// </summary>
        protected double vol_0;

        /// <summary>
        /// Calculated volume for the tank adjusted between 0 (abglHe_100) and hTotal
        /// </summary>
        protected double vol_100;

        /// <summary>
        /// Number of points
        /// </summary>
        protected int np;

        /// <summary>
        /// X-Pointx from calculation
        /// </summary>
        protected double[] xp;

        /// <summary>
        /// Y-Points from calculation
        /// </summary>
        protected double[] yp;

        /// <summary>
        /// Calculate the points of the tank definition
        /// </summary>
        /// <returns>True if calculation/validation is OK</returns>
        public abstract bool Calculate();

        /// <summary>
        /// Validate the definition
        /// </summary>
        /// <returns>True if calculation/validation is OK</returns>
        public abstract bool Validate();

        /// <summary>
        /// Changes the values of this tank definition by a given factor (for example used if unit is changed)
        /// </summary>
        /// <param name="dFactor">factor for Change</param>
        public abstract void ChangeValues(double dFactor);

        /// <summary>
        /// for backward compatibility
        /// </summary>
        public bool IsAdjustmentRelativeLinCurve { get; set; } = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public TankDefinitionBase()
        {
            TypeId = this.ToString();

            this.tankType = TankTypes.Undefined;
            this.valid = true;
            this.validationResult = new ArrayList();
            this.abglHe_0 = 0;
            this.abglHe_100 = 0;
            this.abglHeGrayed_0 = 0;
            this.abglHeGrayed_100 = 0;
            this.xp = new double[33];
            this.yp = new double[33];
        }

        /// <summary>
        /// true if definition is valid
        /// </summary>
        [XmlAttribute]
        public bool Valid { get => this.valid; }

        /// <summary>
        /// distance from sensor to bottom at lower reference point
        /// </summary>
        [XmlAttribute]
        public double AbglHe_0 { get => this.abglHe_0; set => this.abglHe_0 = value; }

        /// <summary>
        /// distance from sensor to bottom at upper reference point
        /// </summary>
        [XmlAttribute]
        public double AbglHe_100 { get => this.abglHe_100; set => this.abglHe_100 = value; }

        /// <summary>
        /// distance from sensor to bottom at lower grayed reference point currently not used. Always the same as AbglHe_0
        /// </summary>
        [XmlAttribute]
        public double AbglHeGrayed_0 { get => this.abglHeGrayed_0; set => this.abglHeGrayed_0 = value; }

        /// <summary>
        /// distance from sensor to bottom at upper grayed reference point currently not used. Always the same as AbglHe_100
        /// </summary>
        [XmlAttribute]
        public double AbglHeGrayed_100 { get => this.abglHeGrayed_100; set => this.abglHeGrayed_100 = value; }

        /// <summary>
        /// total height of the tank
        /// </summary>
        public double HTotal { get => this.hTotal; }

        /// <summary>
        /// total width of the tank
        /// </summary>
        public double WTotal { get => this.wTotal; }

        /// <summary>
        /// volume at 0%
        /// </summary>
        public double Vol_0 { get => this.vol_0; }

        /// <summary>
        /// volume at 100%
        /// </summary>
        public double Vol_100 { get => this.vol_100; }

        /// <summary>
        /// Exported X Points on calculation
        /// </summary>
        [XmlIgnore]
        public override double[] Xp { get => this.xp; set => this.xp = value; }

        /// <summary>
        /// Exported Y Points on calculation
        /// </summary>
        [XmlIgnore]
        public override double[] Yp { get => this.yp; set => this.yp = value; }

        /// <summary>
        /// Exported X Points on calculation
        /// </summary>
        [XmlIgnore]
        public override int Np { get => this.np; }

        /// <summary>
        /// Used unit
        /// </summary>
        [XmlAttribute]
        public string Unit
        {
            get => this.unit;

            set
            {
                if (this.unit != value)
                {
                    UnitList unitList = new UnitList("HART"); //for converting the tank values when changing units
                    int unitFrom = 49; //fallback for not yet initialized items. Should never be used
                    if (this.unit != null && this.unit != "")
                    {
                        unitFrom = unitList.UnitNo(this.unit);
                    }
                    int unitTo = unitList.UnitNo(value);
                    double factor = unitList.ConvertUnit(1, unitFrom, unitTo);
                    ChangeValues(factor);
                }

                this.unit = value;
            }
        }

        /// <summary>
        /// returns true if this is a horizontal tank with inclination.
        /// used for special inclination handling in TankDefinitionBase
        /// </summary>
        public bool IsHorizontalTankWithInclination
        {
            get
            {
                TankDefinitionLy tankCylLy = this as TankDefinitionLy;
                if (tankCylLy != null)
                {
                    return tankCylLy.Angle > 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Type of tank
        /// </summary>
        public TankTypes TankType => this.tankType;

        /// <summary>
        /// List of found validation errors
        /// </summary>
        public ArrayList ValidationResult => this.validationResult;

        /// <summary>
        /// Retrieve the error for a specific ID
        /// </summary>
        /// <param name="id">id to search error for</param>
        /// <returns>Matching error or null</returns>
        public ErrorMessage GetError(string id)
        {
            foreach (ErrorMessage err in this.validationResult)
            {
                if (err.ValueId == id)
                {
                    return err;
                }
            }

            return null;
        }

        /// <summary>
        /// calculates the elements ((half) circle) area of a tank
        /// </summary>
        /// <param name="r">radius of the tank</param>
        /// <param name="hx">height of the circle from 0 to (max) 2 * r</param>
        /// <returns></returns>
        public static double GetCircleArea(double r, double hx)
        {
            double aKreis;
            double A = Math.PI * r * r;
            if (hx <= 0)
            {
                return 0;
            }

            if (r == hx)
            {
                aKreis = A / 2.0;
            }
            else
            {
                if (hx >= 2 * r)
                {
                    aKreis = A;
                }
                else
                {
                    double B;
                    int sgn;

                    if (hx > r)
                    {
                        hx = 2 * r - hx;

                        sgn = -1;
                    }
                    else
                    {
                        sgn = 1;
                    }

                    double C = 2 * Math.Sqrt(2 * hx * r - hx * hx);
                    B = Math.Atan(2 * hx / C) * 4;
                    aKreis = r * r * (B - Math.Sin(B)) / 2;

                    if (sgn == -1)
                    {
                        aKreis = A - aKreis;
                    }
                }
            }

            return aKreis;
        }

        /// <summary>
        /// Returns a byte array that can be stored into a variable.
        /// For backward compatibility this method is made virtual and much used functionalities are included here.
        /// </summary>
        /// <param name="arg"></param>
        public virtual System.Collections.Generic.List<byte> GetBytesForLinearizationDocu(
            DtmMethodArgument arg,
            float fadingOutH1,
            float fadingOutH2,
            int unitCode,
            float sensorPosition)
        {
            return null;
        }

        /// <summary>
        /// Returns a DTO copy of this definition needed for serialization
        /// </summary>
        /// <returns>serialiable DTO element</returns>
        public TankDefinitionDto GetDto()
        {
            TankDefinitionDto dto = new TankDefinitionDto() //values for all TankTypes
            {
                tankType = tankType,
                unit = unit,
                hTotal = hTotal,
                wTotal = wTotal,
                abglHe_0 = abglHe_0,
                abglHe_100 = abglHe_100,
                abglHeGrayed_0 = abglHeGrayed_0,
                abglHeGrayed_100 = abglHeGrayed_100,
                volTotal = volTotal,
                vol_0 = vol_0,
                vol_100 = vol_100,
                isAdjustmentRelativeLinCurve = IsAdjustmentRelativeLinCurve
            };

            GetSpecificDtoValues(dto);
            return dto;
        }

        internal virtual void GetSpecificDtoValues(TankDefinitionDto dto)
        {
            //for Overriding only
        }

        /// <summary>
        /// Sets the values defined in the DTO in the current definition
        /// </summary>
        /// <param name="dto">parameter set to write into current definition</param>
        public void SetDto(TankDefinitionDto dto)
        {
            //values for all TankTypes
            if (dto == null)
            {
                return;
            }

            tankType = dto.tankType;
            unit = dto.unit;
            hTotal = dto.hTotal;
            wTotal = dto.wTotal;
            abglHe_0 = dto.abglHe_0;
            abglHe_100 = dto.abglHe_100;
            abglHeGrayed_0 = dto.abglHeGrayed_0;
            abglHeGrayed_100 = dto.abglHeGrayed_100;
            volTotal = dto.volTotal;
            vol_0 = dto.vol_0;
            vol_100 = dto.vol_100;
            this.IsAdjustmentRelativeLinCurve = dto.isAdjustmentRelativeLinCurve;

            SetSpecificDtoValues(dto);
        }

        internal virtual void SetSpecificDtoValues(TankDefinitionDto dto)
        {
            //for Overriding only
        }

        /// <summary>
        /// Reads the LinearisationDocu_XX variable and returns it in the TankDefinition class. Also verifies the hash value to detect manipulation of the data.
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>error code: 0 on not available data, 1 on success and -1 on hash verification problems</returns>
        public static int ReadVariablesFromLinearizationDocu(DtmMethodArgument arg)
        {
            byte[] data = null;
            InstanceVariable linDocuVar = arg.Variables.GetVariable("LinearizationDocu_" + arg.BlockNo.ToString("00"));
            if (linDocuVar != null)
            {
                data = ByteArray.HexToBytes(linDocuVar.ValueStr);
                if (data == null)
                {
                    return 0;
                }

                if (data.Length == 0)
                {
                    return 0;
                }

                if (data[0] == 2)
                {
                    TankDefinitionSt.ReadFromLinearizationDocu(arg, data);
                }
                else if (data[0] == 5)
                {
                    TankDefinitionSegment.ReadFromLinearizationDocu(arg, data);
                }
                else if (data[0] == 3)
                {
                    TankDefinitionLy.ReadFromLinearizationDocu(arg, data);
                }
                else if (data[0] == 4)
                {
                    TankDefinitionSphere.ReadFromLinearizationDocu(arg, data);
                }
                else
                {
                    return 0;
                }

                // Verify the hash value to detect manipulation of the data
                DtmMethodsBase methodBase = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                byte[] hash = methodBase.GetHashOfLinearizationRelevantParameters(arg);
                string myHash = linDocuVar.ValueStr.Substring(linDocuVar.ValueStr.Length - 64, 64);
                if (myHash != ByteArray.BytesToHex(hash))
                {
#if DEBUG
                    System.Diagnostics.Debug.WriteLine("ReadFromLinearizationDocu Hash Error");
#endif
                    return -1;
                }
            }
            else
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// sets the tank dimensions from a DTO
        /// </summary>
        /// <param name="dto">dto to write tankend of</param>
        /// <returns>Tank end definition</returns>
        internal static TankEnd SetTankEnd(TankEndDto dto)
        {
            switch (dto.capType)
            {
                case TankEnd.CapType.Dkloepper:
                    {
                        TankEndKloepper tEK = new TankEndKloepper();
                        tEK.H1 = dto.h1;
                        tEK.Height = dto.height;
                        tEK.InnerDia = dto.innerDia;
                        tEK.WallThk = dto.wallThk;
                        return tEK;
                    }

                case TankEnd.CapType.D6608:
                case TankEnd.CapType.D6618:
                    {
                        TankEndDin6608 tED = new TankEndDin6608();
                        tED.H1 = dto.h1;
                        tED.Height = dto.height;
                        tED.InnerDia = dto.innerDia;
                        tED.WallThk = dto.wallThk;
                        return tED;
                    }

                case TankEnd.CapType.Dkorb:
                    {
                        TankEndKorbbogen tEKb = new TankEndKorbbogen();
                        tEKb.H1 = dto.h1;
                        tEKb.Height = dto.height;
                        tEKb.InnerDia = dto.innerDia;
                        tEKb.WallThk = dto.wallThk;
                        return tEKb;
                    }

                case TankEnd.CapType.Dflach:
                    {
                        TankEndFlat tEF = new TankEndFlat(); //slightly different from the others
                        return tEF;
                    }

                case TankEnd.CapType.Dkegel:
                    {
                        TankEndCone tEC = new TankEndCone();
                        tEC.Height = dto.height;
                        tEC.InnerDia = dto.innerDia;
                        tEC.EndDia = dto.endDia;
                        return tEC;
                    }

                case TankEnd.CapType.DSchraeg:
                    {
                        TankEndSlope tES = new TankEndSlope();
                        tES.Height = dto.height;
                        tES.InnerDia = dto.innerDia;
                        return tES;
                    }

                case TankEnd.CapType.Dkugel:
                    {
                        TankEndSpheric tESp = new TankEndSpheric();
                        tESp.Height = dto.height;
                        tESp.InnerDia = dto.innerDia;
                        return tESp;
                    }
            }
            return null;
        }

        /// <summary>
        /// Returns the factor used to convert two lenght units into the corresponding volume unit
        /// </summary>
        /// <param name="lenghtUnit">source unit</param>
        /// <param name="volUnit">target unit</param>
        /// <returns></returns>
        public static double VolumeFactor(string lenghtUnit, string volUnit)
        {
            double reqLenghtUnit = 1.0;
            switch (lenghtUnit)
            {
                case "m": reqLenghtUnit = 1.0; break;
                case "cm": reqLenghtUnit = Math.Pow(100, -3.0); break;
                case "mm": reqLenghtUnit = Math.Pow(1000, -3.0); break;
                case "ft": reqLenghtUnit = Math.Pow(3.28084, -3.0); break;
                case "in": reqLenghtUnit = Math.Pow(39.37008, -3.0); break;
                case "yd": reqLenghtUnit = Math.Pow(1.09361, -3.0); break;
            }

            double reqVolumeUnit = 1.0;
            switch (volUnit)
            {
                case "m³": reqVolumeUnit = 1.0; break;
                case "l": reqVolumeUnit = Math.Pow(10, 3.0); break;
                case "hl": reqVolumeUnit = 10; break;
                case "ft³": reqVolumeUnit = Math.Pow(3.28084, 3.0); break;
                case "in³": reqVolumeUnit = Math.Pow(39.37008, 3.0); break;
                case "gal": reqVolumeUnit = 264.173; break;
                case "yd³": reqVolumeUnit = Math.Pow(1.09361, 3.0); break;
                case "barrel": reqVolumeUnit = 6.28982; break;
            }

            return reqLenghtUnit * reqVolumeUnit;
        }

        /// <summary>
        /// Read the dished end from the instance variables
        /// </summary>
        /// <param name="selection">"Upper"/"Lower"</param>
        /// <param name="variables">Instance variable data</param>
        /// <returns>tank end definition</returns>
        public static TankEnd GetTankEndFromVariables(string selection, InstanceVariables variables)
        {
            TankEnd tankEnd = null;

            int endSeries = variables.GetVariable("LinAssist_" + selection + "EndSeries").ValueInt;
            if (endSeries == 0)
            {
                tankEnd = new TankEndKloepper();
            }

            if (endSeries == 2 || endSeries == 3)
            {
                tankEnd = new TankEndDin6608();
            }

            if (endSeries == 5)
            {
                tankEnd = new TankEndFlat();
            }

            if (endSeries == 7)
            {
                tankEnd = new TankEndCone();
                ((TankEndCone)tankEnd).EndDia = variables.GetVariable("LinAssist_" + selection + "ConeD").ValueDbl;
                ((TankEndCone)tankEnd).Height = variables.GetVariable("LinAssist_" + selection + "SphereConeL").ValueDbl;
                ((TankEndCone)tankEnd).InnerDia = variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl;
            }

            if (endSeries == 1)
            {
                tankEnd = new TankEndKorbbogen();
            }

            if (endSeries == 4)
            {
                tankEnd = new TankEndSpheric();
                ((TankEndSpheric)tankEnd).Height = variables.GetVariable("LinAssist_" + selection + "SphereConeL").ValueDbl;
                ((TankEndSpheric)tankEnd).InnerDia = variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl;
            }

            if (endSeries == 6)
            {
                tankEnd = new TankEndSlope();
                ((TankEndSlope)tankEnd).Height = variables.GetVariable("LinAssist_" + selection + "SphereConeL").ValueDbl;
                ((TankEndSlope)tankEnd).InnerDia = variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl;
            }

            if (tankEnd is TankEndRounded)
            {
                ((TankEndRounded)tankEnd).WallThk = variables.GetVariable("LinAssist_" + selection + "EndWallThk").ValueDbl;
                ((TankEndRounded)tankEnd).H1 = variables.GetVariable("LinAssist_" + selection + "FlangeHeightH1").ValueDbl;
                ((TankEndRounded)tankEnd).InnerDia = variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl;
            }

            return tankEnd;
        }

        /// <summary>
        /// get the Tank parameters from instance variables aka "LinAssist_VesselType=1"
        /// </summary>
        /// <param name="instData">instance variables on the current block to use for deserailisation</param>
        /// <param name="withAdjustment">true if fading out parameters should be taken from instance variables (not used at the moment)</param>
        /// <param name="context">DTM context if DeviceDescription data should be read</param>
        /// <returns>deserialised tank parameter object on success else null</returns>
        public static TankDefinitionBase GetTankFromVariables(InstanceVariables instData, bool withAdjustment, DtmContext context)
        {
            TankDefinitionBase result = null;

            int vesselType = instData.GetVariable("LinAssist_VesselType").ValueInt;
            UnitList tankUnitList = new UnitList(context.TypeData.UnitTableSelection); //for display and more accurate/less converting
            string tankUnit = tankUnitList.Unit(instData.GetVariable("LinAssist_VesselTypeUnit").ValueInt);
            if (vesselType == 1) //upright cyc
            {
                TankDefinitionSt tank = new TankDefinitionSt();
                tank.Unit = tankUnit;
                tank.OptionHeight = instData.GetVariable("LinAssist_OptVesselSize").ValueInt; //0 calc

                //non calc tank size values //both with the same data as only one is used
                tank.TotalHeight = instData.GetVariable("LinAssist_VesselSizeInnerHeight").ValueDbl; //manual
                tank.CentralHeight = instData.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl; //manual

                tank.InnerDia = instData.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl; //manual
                tank.bottom = GetTankEndFromVariables("Lower", instData);
                tank.top = GetTankEndFromVariables("Upper", instData);
                tank.AbglHe_0 = withAdjustment ? instData.GetVariable("LinAssist_FadingOutH2").ValueDbl : 0;
                tank.AbglHe_100 = withAdjustment ? instData.GetVariable("LinAssist_FadingOutH1").ValueDbl : 0;
                result = tank;
            }
            else if (vesselType == 2) //horizontal cyc
            {
                TankDefinitionLy tank = new TankDefinitionLy();
                tank.Unit = tankUnit;

                tank.CentralHeight = instData.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl;

                tank.InnerDia = instData.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl;
                tank.bottom = GetTankEndFromVariables("Lower", instData);
                tank.top = GetTankEndFromVariables("Upper", instData);
                tank.AbglHe_0 = withAdjustment ? instData.GetVariable("LinAssist_FadingOutH2").ValueDbl : 0;
                tank.AbglHe_100 = withAdjustment ? instData.GetVariable("LinAssist_FadingOutH1").ValueDbl : 0;

                tank.Angle = instData.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl;
                tank.HorizontalSensorPosition = instData.GetVariable("LinAssist_SocketPosition").ValueDbl;
                tank.PhysicalSocketHeight = instData.GetVariable("LinAssist_SocketLength").ValueDbl;
                tank.HorizontalSensorPositionValid = true;
                result = tank;
            }
            else if (vesselType == 3) //sphere
            {
                TankDefinitionSphere tank = new TankDefinitionSphere();
                tank.Unit = tankUnit;

                tank.InnerDia = instData.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl;
                tank.AbglHe_0 = withAdjustment ? instData.GetVariable("LinAssist_FadingOutH2").ValueDbl : 0;
                tank.AbglHe_100 = withAdjustment ? instData.GetVariable("LinAssist_FadingOutH1").ValueDbl : 0;
                result = tank;
            }
            else if (vesselType == 4) //user defined
            {
                TankDefinitionSegment tank = new TankDefinitionSegment();
                tank.Unit = tankUnit;

                int unitNo = 49;
                int UnitSelection = tankUnitList.GetHartUnit(instData.GetVariable("LinAssist_VesselTypeUnit").ValueInt);
                if (context.TypeData.UnitTableSelection == "PB")
                {
                    unitNo = 1013;
                    UnitSelection = instData.GetVariable("LinAssist_VesselTypeUnit").ValueInt;
                }

                string serializedSegments = instData.GetVariable("LinAssist_Segments").ValueStr; //serialize the shape data

                if (serializedSegments == "")
                {
                    tank.Items.Add(new TankSegmentBox(tankUnitList.ConvertUnit(300, unitNo, UnitSelection), tankUnitList.ConvertUnit(1000, unitNo, UnitSelection), tankUnitList.ConvertUnit(400, unitNo, UnitSelection)));
                    tank.Items.Add(new TankSegmentPyramid(tankUnitList.ConvertUnit(500, unitNo, UnitSelection), tankUnitList.ConvertUnit(1000, unitNo, UnitSelection), tankUnitList.ConvertUnit(400, unitNo, UnitSelection), tankUnitList.ConvertUnit(400, unitNo, UnitSelection), tankUnitList.ConvertUnit(400, unitNo, UnitSelection)));
                    tank.Items.Add(new TankSegmentBox(tankUnitList.ConvertUnit(300, unitNo, UnitSelection), tankUnitList.ConvertUnit(400, unitNo, UnitSelection), tankUnitList.ConvertUnit(400, unitNo, UnitSelection)));
                    instData.GetVariable("LinAssist_Segments").ValueStr = GenericSerialization.SerializeObjectToString(tank);
                }
                else
                {
                    TankDefinitionSegment testTank = null;
                    try //no tryFunction available in this version of VisualStudio
                    {
                        testTank = GenericSerialization.DeSerializeObjectFromString(serializedSegments, typeof(LinCurveDefinition)) as TankDefinitionSegment;
                        if (testTank == null) //needed for the correct decoding when written from the DTM
                        {
                            testTank = GenericSerialization.DeSerializeObjectFromString(serializedSegments, typeof(TankDefinitionSegment)) as TankDefinitionSegment;
                        }
                    }
                    catch
                    {
                        //false serialization
                    }

                    if (testTank == null)
                    {
                        tank.Items.Add(new TankSegmentBox(tankUnitList.ConvertUnit(300, unitNo, UnitSelection), tankUnitList.ConvertUnit(1000, unitNo, UnitSelection), tankUnitList.ConvertUnit(400, unitNo, UnitSelection)));
                        tank.Items.Add(new TankSegmentPyramid(tankUnitList.ConvertUnit(500, unitNo, UnitSelection), tankUnitList.ConvertUnit(1000, unitNo, UnitSelection), tankUnitList.ConvertUnit(400, unitNo, UnitSelection), tankUnitList.ConvertUnit(400, unitNo, UnitSelection), tankUnitList.ConvertUnit(400, unitNo, UnitSelection)));
                        tank.Items.Add(new TankSegmentBox(tankUnitList.ConvertUnit(300, unitNo, UnitSelection), tankUnitList.ConvertUnit(400, unitNo, UnitSelection), tankUnitList.ConvertUnit(400, unitNo, UnitSelection)));
                        instData.GetVariable("LinAssist_Segments").ValueStr = GenericSerialization.SerializeObjectToString(tank);
                    }
                    else
                    {
                        tank.Items = testTank.Items;
                    }
                }

                tank.Initialize();

                tank.AbglHe_0 = withAdjustment ? instData.GetVariable("LinAssist_FadingOutH2").ValueDbl : 0;
                tank.AbglHe_100 = withAdjustment ? instData.GetVariable("LinAssist_FadingOutH1").ValueDbl : 0;
                result = tank;
            }
            return result;
        }

        /// <summary>
        /// get the tank's end shape from the passed parameter set and write it into the instance variables
        /// </summary>
        /// <param name="selection">top or bottom shape</param>
        /// <param name="variables">variable set to write shape data to</param>
        /// <param name="tankEnd">tank shape data definition</param>
        public static void GetVariablesFromTankEnd(string selection, InstanceVariables variables, TankEnd tankEnd)
        {
            //yes those parameter names seem to be weird but they are existing like this in the code
            string endSeriesName = "LinAssist_" + selection + "EndSeries";
            switch (tankEnd.Bodentyp)
            {
                case TankEnd.CapType.Dkloepper: variables.GetVariable(endSeriesName).ValueInt = 0; break;
                case TankEnd.CapType.Dkorb: variables.GetVariable(endSeriesName).ValueInt = 1; break;
                case TankEnd.CapType.D6608: variables.GetVariable(endSeriesName).ValueInt = 2; break;
                case TankEnd.CapType.D6618: variables.GetVariable(endSeriesName).ValueInt = 3; break;
                case TankEnd.CapType.Dkugel: variables.GetVariable(endSeriesName).ValueInt = 4; break;
                case TankEnd.CapType.Dflach: variables.GetVariable(endSeriesName).ValueInt = 5; break;
                case TankEnd.CapType.DSchraeg: variables.GetVariable(endSeriesName).ValueInt = 6; break;
                case TankEnd.CapType.Dkegel: variables.GetVariable(endSeriesName).ValueInt = 7; break;
            }

            if (tankEnd.Bodentyp == TankEnd.CapType.Dkloepper || tankEnd.Bodentyp == TankEnd.CapType.D6608 || tankEnd.Bodentyp == TankEnd.CapType.D6618 || tankEnd.Bodentyp == TankEnd.CapType.Dkorb)
            {
                variables.GetVariable("LinAssist_" + selection + "EndWallThk").ValueDbl = ((TankEndRounded)tankEnd).WallThk;
                variables.GetVariable("LinAssist_" + selection + "FlangeHeightH1").ValueDbl = ((TankEndRounded)tankEnd).H1;
            }

            if (tankEnd.Bodentyp == TankEnd.CapType.Dkegel)
            {
                variables.GetVariable("LinAssist_" + selection + "ConeD").ValueDbl = ((TankEndCone)tankEnd).EndDia;
                variables.GetVariable("LinAssist_" + selection + "SphereConeL").ValueDbl = ((TankEndCone)tankEnd).Height;
            }

            if (tankEnd.Bodentyp == TankEnd.CapType.Dkugel)
            {
                variables.GetVariable("LinAssist_" + selection + "SphereConeL").ValueDbl = ((TankEndSpheric)tankEnd).Height;
                variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = ((TankEndSpheric)tankEnd).InnerDia;
            }

            if (tankEnd.Bodentyp == TankEnd.CapType.DSchraeg)
            {
                variables.GetVariable("LinAssist_" + selection + "SphereConeL").ValueDbl = ((TankEndSlope)tankEnd).Height;
                variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = ((TankEndSlope)tankEnd).InnerDia;
            }
        }

        /// <summary>
        /// Read all tank shape definition data from definition data and write it to the instance variables for a specific block
        /// </summary>
        /// <param name="instData">variable set to write shape data to</param>
        /// <param name="context">DTM context for accessing the unit table</param>
        /// <param name="blockNo">block no</param>
        /// <param name="tankData">tank shape definition data</param>
        public static void GetVariablesFromTank(InstanceVariables instData, DtmContext context, int blockNo, TankDefinitionBase tankData)
        {
            UnitList refUnitList = new UnitList("HART");
            if (tankData != null)
            {
                if (tankData.TankType == TankTypes.TankCylSt)
                {
                    TankDefinitionSt tank = (TankDefinitionSt)tankData;
                    instData.GetVariable("LinAssist_VesselType").ValueInt = 1;
                    instData.GetVariable("LinAssist_VesselTypeUnit").ValueInt = refUnitList.UnitNo(tank.Unit);

                    instData.GetVariable("LinAssist_OptVesselSize").ValueInt = tank.OptionHeight;

                    //non calc tank size values //both with the same data as only one is used
                    instData.GetVariable("LinAssist_VesselSizeInnerHeight").ValueDbl = tank.TotalHeight;
                    instData.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl = tank.CentralHeight;

                    instData.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = tank.InnerDia; //manual

                    GetVariablesFromTankEnd("Lower", instData, tank.bottom);
                    GetVariablesFromTankEnd("Upper", instData, tank.top);
                }

                if (tankData.TankType == TankTypes.TankCylLy)
                {
                    TankDefinitionLy tank = (TankDefinitionLy)tankData;
                    instData.GetVariable("LinAssist_VesselType").ValueInt = 2;
                    instData.GetVariable("LinAssist_VesselTypeUnit").ValueInt = refUnitList.UnitNo(tank.Unit);

                    instData.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl = tank.CentralHeight;
                    instData.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = tank.InnerDia; //manual

                    instData.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl = tank.Angle;
                    instData.GetVariable("LinAssist_SocketPosition").ValueDbl = tank.HorizontalSensorPosition;
                    instData.GetVariable("LinAssist_SocketLength").ValueDbl = tank.PhysicalSocketHeight;

                    GetVariablesFromTankEnd("Lower", instData, tank.bottom);
                    GetVariablesFromTankEnd("Upper", instData, tank.top);
                }

                if (tankData.TankType == TankTypes.TankSphere)
                {
                    TankDefinitionSphere tank = (TankDefinitionSphere)tankData;
                    instData.GetVariable("LinAssist_VesselType").ValueInt = 3;
                    instData.GetVariable("LinAssist_VesselTypeUnit").ValueInt = refUnitList.UnitNo(tank.Unit);

                    instData.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = tank.InnerDia;
                }

                if (tankData.TankType == TankTypes.TankUserDef)
                {
                    TankDefinitionSegment tank = (TankDefinitionSegment)tankData;
                    instData.GetVariable("LinAssist_VesselType").ValueInt = 4;
                    tank.Initialize();
                    instData.GetVariable("LinAssist_VesselTypeUnit").ValueInt = refUnitList.UnitNo(tank.Unit);

                    instData.GetVariable("LinAssist_Segments").ValueStr = tank.Serialize(); //for the segment data only serialzed data is stored
                }
            }
        }

        /// <summary>
        /// Returns a serializeable copy of the passed tank end data
        /// </summary>
        /// <param name="te">dished end to get data from</param>
        /// <returns>serialiable DTO element</returns>
        public static TankEndDto GetTankEnd(TankEnd te)
        {
            if (te is TankEndRounded)
            {
                TankEndRounded t = (TankEndRounded)te;
                return new TankEndDto()
                {
                    capType = t.Bodentyp,
                    height = t.Height,
                    wallThk = t.WallThk,
                    innerDia = t.InnerDia,
                    h1 = t.H1
                };
            }
            else if (te is TankEndCone)
            {
                TankEndCone t = (TankEndCone)te;
                return new TankEndDto()
                {
                    capType = t.Bodentyp,
                    height = t.Height,
                    endDia = t.EndDia,
                    innerDia = t.InnerDia
                };
            }
            else if (te is TankEndFlat)
            {
                TankEndFlat t = (TankEndFlat)te;
                return new TankEndDto()
                {
                    capType = t.Bodentyp
                };
            }
            else if (te is TankEndSlope)
            {
                TankEndSlope t = (TankEndSlope)te;
                return new TankEndDto()
                {
                    capType = t.Bodentyp,
                    height = t.Height,
                    innerDia = t.InnerDia
                };
            }
            else if (te is TankEndSpheric)
            {
                TankEndSpheric t = (TankEndSpheric)te;
                return new TankEndDto()
                {
                    capType = t.Bodentyp,
                    height = t.Height,
                    r = t.R,
                    innerDia = t.InnerDia
                };
            }
            return null;
        }

        /// <summary>
        /// Sensor types of the MET function block (FbSensorType) the tank pictures tell apart; Standard is the
        /// pulse radar value 4 (BlockDefFB.SensorTypes.Puls), the others follow BlockDefFB.SensorTypes' last value.
        /// </summary>
        public enum SensorTypes { Standard = 4, Close = 20, Far = 21, VestaFMCW = 22, P80FMCW = 23, FlexOff = 24 }

        /// <summary>
        /// Types of tank
        /// </summary>
        public enum TankTypes
        {
            /// <summary>
            /// Undefined
            /// </summary>
            Undefined,

            /// <summary>
            /// Vertical tank
            /// </summary>
            TankCylSt,

            /// <summary>
            /// Horizontal tank
            /// </summary>
            TankCylLy,

            /// <summary>
            /// Spheric tank
            /// </summary>
            TankSphere,

            /// <summary>
            /// User defined segment tank
            /// </summary>
            TankUserDef,

            /// <summary>
            /// Base class for all formula based tanks
            /// </summary>
            TankFormula,

            /// <summary>
            /// User defined mcert flume
            /// </summary>
            TankMcert,

            /// <summary>
            /// User defined isco flume
            /// </summary>
            TankIsco
        }
    }

    /// <summary>
    /// Defines an error
    /// </summary>
    public class ErrorMessage
    {
        string valueId;
        string messageText;

        /// <summary>
        /// Constructor
        /// </summary>
        public ErrorMessage()
        {
            this.valueId = string.Empty;
            this.messageText = string.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="valueId">Value ID to match the calling element</param>
        /// <param name="messageText">Text of the error message</param>
        public ErrorMessage(string valueId, string messageText)
        {
            this.valueId = valueId;
            this.messageText = messageText;
        }

        /// <summary>
        /// Value ID to match the calling element
        /// </summary>
        public string ValueId
        {
            get
            {
                return this.valueId;
            }

            set
            {
                this.valueId = value;
            }
        }

        /// <summary>
        /// Text of the error message
        /// </summary>
        public string MessageText
        {
            get
            {
                return this.messageText;
            }

            set
            {
                this.messageText = value;
            }
        }
    }

    /// <summary>
    /// Transfer object for deserialisation
    /// </summary>
    public class TankDefinitionDto
    {
        /// <summary>
        /// type of tank
        /// </summary>
        public TankDefinitionBase.TankTypes tankType = TankDefinitionBase.TankTypes.Undefined;

        /// <summary>
        /// unit of tank
        /// </summary>
        public string unit = "";

        /// <summary>
        /// tank height
        /// </summary>
        public double hTotal = 0;

        /// <summary>
        /// tank width
        /// </summary>
        public double wTotal = 0;

        /// <summary>
        /// Distance from bottom 0%
        /// </summary>
        public double abglHe_0 = 0;

        /// <summary>
        /// Distance from bottom at 100%
        /// </summary>
        public double abglHe_100 = 0;

        /// <summary>
        /// Distance from bottom 0%
        /// </summary>
        public double abglHeGrayed_0 = 0;

        /// <summary>
        /// Distance from bottom at 100%
        /// </summary>
        public double abglHeGrayed_100 = 0;

        /// <summary>
        /// Total estimated volume
        /// </summary>
        public double volTotal = 0;

        /// <summary>
        /// Calculated volume for the tank adjusted between 0 (abglHe_0) and hTotal
        /// </summary>
        public double vol_0 = 0;

        /// <summary>
        /// Calculated volume for the tank adjusted between 0 (abglHe_100) and hTotal
        /// </summary>
        public double vol_100 = 0;

        /// <summary>
        /// value for DeviceDescriptionFormatVersion &gt;= 12 per definition the adjustment curve is relative and the inherited one not (also for backward compatibility). The curve type is read from the DeviceDescriptionFormatVersion before its created
        /// </summary>
        public bool isAdjustmentRelativeLinCurve = false;

        //TankDefinitionSt (neeed also values from TankDefinitionLy)
        /// <summary>
        /// inner diameter of the tank
        /// </summary>
        public double innerDia = 0;

        /// <summary>
        /// wall thickness of the tank for the visualisation
        /// </summary>
        public double wallThk = 0;

        /// <summary>
        /// height of the center part of the tank
        /// </summary>
        public double centralHeight = 0;

        /// <summary>
        /// total height of the tank
        /// </summary>
        public double totalHeight = 0;

        /// <summary>
        /// bottom option for calculating tank size
        /// </summary>
        public int optionHeight = 0;

        //TankDefinitionLy

        /// <summary>
        /// tilt angle of the tank
        /// </summary>
        public double angle = 0;

        /// <summary>
        /// horizontal position of the sensor approach depending on unit
        /// </summary>
        public double horizontalSensorPosition = 0;

        /// <summary>
        /// horizontal position of the sensor approach is valid
        /// </summary>
        public bool horizontalSensorPositionValid = false;

        /// <summary>
        /// physical height of the socket related to tank height
        /// </summary>
        public double physicalSocketHeight = 0;

        //TankDefinitionFormula
        /// <summary>
        /// factor for the flow formula
        /// </summary>
        public double flowLinFormulaFactorK = 0;

        /// <summary>
        /// exponent for the flow formula
        /// </summary>
        public double flowLinFormulaExponentExp = 0;

        /// <summary>
        /// minimum flow height
        /// </summary>
        public double flowLinFormulaMinFlowHeight = 0;

        /// <summary>
        /// Flow Unit Enum value
        /// </summary>
        public int flowLinFormulaFlowUnit = 0;

        //TankDefinitionIsco
        /// <summary>
        /// isco/palmer bovlus flow type select list index
        /// </summary>
        public int flowIscoFlumeTypeList = 0;

        /// <summary>
        /// Flow Unit select list index
        /// </summary>
        public int flowIscoFlowUnit = 0;

        /// <summary>
        /// minimum height for formula
        /// </summary>
        public double flowIscoMinHeight = 0;

        /// <summary>
        /// the flow formula as string for the user defined ISCO-flume
        /// </summary>
        public string flowIscoFormula = "";

        //TankDefinitionMcert
        /// <summary>
        /// -
        /// </summary>
        public double flowMcertSlope = 0;

        /// <summary>
        /// -
        /// </summary>
        public double flowMcertApproachWidth = 0;

        /// <summary>
        /// -
        /// </summary>
        public double flowMcertThroatWidth = 0;

        /// <summary>
        /// -
        /// </summary>
        public double flowMcertHumpHeight = 0;

        /// <summary>
        /// -
        /// </summary>
        public double flowMcertThroatLength = 0;

        /// <summary>
        /// -
        /// </summary>
        public double flowMcertNotchAngle = 0;

        /// <summary>
        /// -
        /// </summary>
        public double flowMcertCrestWidth = 0;

        /// <summary>
        /// -
        /// </summary>
        public double flowMcertCrestHeight = 0;

        /// <summary>
        /// -
        /// </summary>
        public double flowMcertCrestLength = 0;

        /// <summary>
        /// Bottom definition
        /// </summary>
        public TankEndDto bottom = new TankEndDto();

        /// <summary>
        /// Top definition
        /// </summary>
        public TankEndDto top = new TankEndDto();

        /// <summary>
        /// Segments
        /// </summary>
        public TankDefinitionSegmentDto[] segments = new TankDefinitionSegmentDto[0];
    }

    /// <summary>
    /// Transfer object for deserialisation
    /// </summary>
    public class TankDefinitionSegmentDto
    {
        /// <summary>
        /// Shape type
        /// </summary>
        public TankSegmentType shape;

        /// <summary>
        /// min/max of segment - Only for validation
        /// </summary>
        public double height = 0;

        /// <summary>
        /// segment name
        /// </summary>
        public string name = "";

        /// <summary>
        /// width in x direction
        /// </summary>
        public double xWidth = 0;

        /// <summary>
        /// width in y direction
        /// </summary>
        public double yWidth = 0;

        /// <summary>
        /// top width in x direction
        /// </summary>
        public double xWidthTop = 0;

        /// <summary>
        /// top width in y direction
        /// </summary>
        public double yWidthTop = 0;

        /// <summary>
        /// bottom width in x direction
        /// </summary>
        public double xWidthBottom = 0;

        /// <summary>
        /// bottom width in y direction
        /// </summary>
        public double yWidthBottom = 0;

        /// <summary>
        /// Diameter in Cylinder mode
        /// </summary>
        public double diameter = 0;

        /// <summary>
        /// Top diameter in cone mode
        /// </summary>
        public double diameterTop = 0;

        /// <summary>
        /// Bottom diameter in cone mode
        /// </summary>
        public double diameterBottom = 0;

        /// <summary>
        /// shape of the tank segment
        /// </summary>
        public enum TankSegmentType
        {
            /// <summary>
            /// box
            /// </summary>
            box,

            /// <summary>
            /// Pyramid
            /// </summary>
            pyramid,

            /// <summary>
            /// cylinder
            /// </summary>
            cylinder,

            /// <summary>
            /// cone
            /// </summary>
            cone
        }
    }

    /// <summary>
    /// Transfer object for deserialisation
    /// </summary>
    public class TankEndDto
    {
        /// <summary>
        /// cap type
        /// </summary>
        public TankEnd.CapType capType;

        /// <summary>
        /// tank height
        /// </summary>
        public double height;

        /// <summary>
        /// inner diameter
        /// </summary>
        public double innerDia;

        /// <summary>
        /// H1
        /// </summary>
        public double h1;

        /// <summary>
        /// wall
        /// </summary>
        public double wallThk;

        /// <summary>
        /// Cone end
        /// </summary>
        public double endDia;

        /// <summary>
        /// Segment r
        /// </summary>
        public double r;
    }
}
