using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.CommJobs
{
    /// <summary>
    /// Implementation of a vvo3 struct to read the previous saved echo curve
    /// </summary>
    internal class EchoCurvePacketRead : Vvo3Struct
    {
        #region Fields

        /// <summary>
        /// The packet Number
        /// </summary>
        public ushort PaketNumber = 0; //PaketNumber
        /// <summary>
        /// The packet Data
        /// </summary>
        public byte[] Data;

        #endregion

        #region Construction

        /// <summary>
        /// Construct the vvo3 struct to write to the device
        /// </summary>
        /// <param name="context">The Dtm context</param>
        public EchoCurvePacketRead(DtmContext context): base(context)
        {
            // The struct index depends on the device type, so the same packet can map to a
            // different index on each device type.
            this.StructIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveRead, context.DeviceTypeId);

            // Element order sets the field order of the struct: packet number first, then the data
            // bytes.
            RequestData = new CommPacket.VvoStructElement[2];

            this.RequestData[0] = new CommPacket.VvoStructElement("PaketNumber", "UWORD", PaketNumber);
            this.RequestData[1] = new CommPacket.VvoStructElement("Data", "BYTEARRAY", Data);
            this.Data = new byte[0];
        }
        #endregion

        #region Methods
       /// <summary>
        /// Reads the Data from the vvo3 struct
       /// </summary>
        public void ReadData ()
        {
            // Reads back what the device filled into the request elements, so call it only after
            // the transfer has completed.
            this.PaketNumber = this.RequestData[0].GetDataUInt16;
            // The "as" cast gives null, not an exception, if the element does not hold a byte
            // array.
            this.Data = this.RequestData[1].Data as byte[];
        }
        #endregion
    }

    /// <summary>
    /// Implementation of a vvo3 struct to frenish the transition of the echo curve
    /// </summary>
    internal class EchoCurveTransmissionFinished : Vvo3Struct
    {
        #region Construction

        /// <summary>
        /// Construct the vvo3 struct to write to the device
        /// </summary>
        /// <param name="GUI_Id"> The gui Id of the widget the receives the data</param>
        /// <param name="context">The Dtm context</param>
        public EchoCurveTransmissionFinished(ushort GUI_Id ,DtmContext context)
            : base(context)
        {
            // The index is looked up per device type, like the echo packet read.
            this.StructIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveTransmissionFinished, context.DeviceTypeId);
          
            RequestData = new CommPacket.VvoStructElement[1];

            // The single UWORD names the receiving widget, so the device reply can be routed to
            // it.
            this.RequestData[0] = new CommPacket.VvoStructElement("GUI_Id", "UWORD", GUI_Id);
        }
        #endregion
    }

    /// <summary>
    /// Implementation of a vvo3 struct to upload a manual false echo
    /// </summary>
    public class FalseEchoUpload : Vvo3Struct
    {
        #region Fields

        /// <summary>
        /// The valid flag, default is false
        /// </summary>
        public byte Valid = 0x00; //M_MANUAL_FALSE_ECHO_VALID_OFS   

        /// <summary>
        /// The false echo Id, default is zero
        /// </summary>
        public byte ManualFalseEchoID = 0x00; //M_MANUAL_FALSE_ECHO_ID_OFS

        /// <summary>
        /// The amplitude of the false echo, default is zero
        /// </summary>
        public byte ManualFalseEchoAmplitude = 0x00; //M_MANUAL_FALSE_ECHO_AMPLITUDE_OFS

        /// <summary>
        /// The beginning of the false echo, default is zero
        /// </summary>
        public float ManualFalseEchoBeginning = 0f; //M_MANUAL_FALSE_ECHO_BEGIN_OFS

        /// <summary>
        /// The Ending of the false echo, default is zero
        /// </summary>
        public float ManualFalseEchoEnding = 0f; //M_MANUAL_FALSE_ECHO_END_OFS
       
        #endregion

        #region Construction

        /// <summary>
        /// Construct the vvo3 struct to write to the device
        /// </summary>
        /// <param name="context">The Dtm context</param>
        public FalseEchoUpload(DtmContext context): base(context)
        {
            // The index is resolved per device type, so the same upload may use a different struct
            // index on each device.
            this.StructIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ManualFalseEchoUpload, context.DeviceTypeId);

            // Five elements are created in this order: three UBYTEs, then two FLOATs. ReadData
            // reads them back by these same positions.
            RequestData = new CommPacket.VvoStructElement[5];

            this.RequestData[0] = new CommPacket.VvoStructElement("Valid", "UBYTE");
            this.RequestData[1] = new CommPacket.VvoStructElement("ManualFalseEchoID", "UBYTE");
            this.RequestData[2] = new CommPacket.VvoStructElement("ManualFalseEchoAmplitude", "UBYTE");
            this.RequestData[3] = new CommPacket.VvoStructElement("ManualFalseEchoBeginning", "FLOAT");
            this.RequestData[4] = new CommPacket.VvoStructElement("ManualFalseEchoEnding", "FLOAT");
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads the Data from the vvo3 struct.
        /// </summary>
        public void ReadData()
        {
            // Copies the values from the request elements into the public fields, using the
            // element order set up in the constructor.
            this.Valid = this.RequestData[0].GetDataByte;
            this.ManualFalseEchoID = this.RequestData[1].GetDataByte;
            this.ManualFalseEchoAmplitude = this.RequestData[2].GetDataByte;
            this.ManualFalseEchoBeginning = this.RequestData[3].GetDataFloat;
            this.ManualFalseEchoEnding = this.RequestData[4].GetDataFloat;
        }
        #endregion
    }
}
