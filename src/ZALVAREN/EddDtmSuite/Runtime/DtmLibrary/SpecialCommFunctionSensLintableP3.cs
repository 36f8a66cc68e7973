/*
 * Uploads or downloads a sensor linearization table of X/Y point pairs, packed two points per
 * device structure, as a polled state machine whose direction is fixed by the constructor's
 * operation. Upload first presets every point from index 2 onward to the end value, then reads
 * structure 0 alone. If the second X of structure 0 already reaches the end value, the table is
 * complete; otherwise all remaining structures are read in one packet and unpacked point by point.
 * Download packs the current table values into structures, cutting the table at the end value, and
 * sends them in one packet. The three Required methods let the caller decide beforehand, from
 * change counters and table status, whether a transfer is needed.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using DeviceDescription;
    using System;
    using System.Collections;
    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    public class SpecialCommFunctionSensLintableP3 : SpecialCommFunctions
    {
        private int tableNo;
        /// <summary>
        /// Point count, taken from tableX. tableY is indexed with the same point numbers, so it
        /// must hold at least as many points.
        /// </summary>
        private int tableLength;
        /// <summary>
        /// Cut-off X value. It is 100 by default and can be changed through EndValue before DoJob
        /// runs. The first point at or above it ends the used part of the table.
        /// </summary>
        private double endValue;
        /// <summary>
        /// Device parameter number of structure 0; structure j is addressed as baseIndex + j.
        /// </summary>
        private int baseIndex;
        private States state;
        private InstanceVariableArray tableX;
        private InstanceVariableArray tableY;
        private TextProvider dictionary;
        private linTabStruct[] strList;

        public SpecialCommFunctionSensLintableP3(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, int tableNo, InstanceVariableArray tableX, InstanceVariableArray tableY, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary) : base(commServer, context, operation)
        {
            this.tableNo = tableNo;
            this.tableX = tableX;
            this.tableY = tableY;
            this.dictionary = dictionary;
            this.baseIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SensorLinearizationPoints1And2, context.DeviceTypeId);
            this.tableLength = tableX.Variables.Count;
            this.endValue = 100.0;
            // One structure per pair of points, rounded up. For example, 5 points give 5/2 + 5%2 =
            // 2 + 1 = 3 structures, and the last one carries a single point.
            this.strList = new linTabStruct[(this.tableLength / 2) + (this.tableLength % 2)];
            if (operation == CommFunctionOperations.upload)
            {
                this.state = States.uploadStep1;
            }
            else
            {
                this.state = States.download;
            }
        }

        public double EndValue
        {
            get
            {
                return this.endValue;
            }
            set
            {
                this.endValue = value;
            }
        }

        public override void DoJob()
        {
            bool endReached;
            int used;
            switch (this.state)
            {
                case States.uploadStep1:
                    // Points from index 2 on are preset to end/end and marked validModified. Any
                    // point the upload does not overwrite therefore keeps the end value, which is
                    // what remains when the upload stops after structure 0.
                    for (int i = 2; i < this.tableLength; i++)
                    {
                        InstanceVariable var = this.tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableX.ID, i));
                        var.ValueStr = this.endValue.ToString();
                        var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                        var = this.tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableY.ID, i));
                        var.ValueStr = this.endValue.ToString();
                        var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    }
                    for (int j = 0; j < this.strList.Length; j++)
                    {
                        this.strList[j] = new linTabStruct(j, j, this.baseIndex);
                        if ((j == (this.strList.Length - 1)) && ((this.strList.Length % 2) == 1))
                        {
                            this.strList[j].Used = 1;
                        }
                    }
                    this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // The first packet carries only structure 0, in packet slot 0. Its second
                    // point decides whether the rest must be read.
                    this.strList[0].SetUpload(this.comm);
                    this.state = States.uploadStep1Wait;
                    break;

                case States.uploadStep1Wait:
                {
                    if (this.comm.PollAsync())
                    {
                        base.commStatus = this.comm.GetCommStatus();
                        if (base.commStatus == 0)
                        {
                            // Read returns false only when the parameter came back with status 0
                            // but its structure could not be decoded. A parameter with a nonzero
                            // status reads as all 100 and returns true.
                            if (!this.strList[0].Read(this.comm))
                            {
                                this.setError();
                                break;
                            }
                            InstanceVariable variable = this.tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableX.ID, 0));
                            variable.ValueDbl = this.strList[0].X1;
                            variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            variable = this.tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableY.ID, 0));
                            variable.ValueDbl = this.strList[0].Y1;
                            variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            variable = this.tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableX.ID, 1));
                            variable.ValueDbl = this.strList[0].X2;
                            variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            variable = this.tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableY.ID, 1));
                            variable.ValueDbl = this.strList[0].Y2;
                            variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            // The second X is read back as a string and parsed. If it is at or
                            // above the end value, the table ends within the first two points, and
                            // the presets from uploadStep1 stand for every later point.
                            if (DtmMethodsBase.DoubleParse(this.tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableX.ID, 1)).ValueStr) >= this.endValue)
                            {
                                this.tableX.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                this.tableY.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                this.state = States.done;
                                this.success = true;
                                base.commFunctionState = CommJob.JobStates.done;
                            }
                            else
                            {
                                this.state = States.uploadStep2;
                            }
                        }
                        else
                        {
                            this.setError();
                        }
                    }
                    break;
                }
                case States.uploadStep2:
                {
                    this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // Structure j carries points 2j and 2j+1; pointIndex below walks through them,
                    // starting at point 2.
                    for (int j = 1; j < this.strList.Length; j++)
                    {
                        // Each structure uses its own index j as packet slot, so this packet fills
                        // slots 1 to n-1 and leaves slot 0 empty.
                        this.strList[j].SetUpload(this.comm);
                    }
                    this.state = States.uploadStep2Wait;
                    break;
                }
                case States.uploadStep2Wait:
                {
                    base.progress = 0.5 * this.comm.GetProgress();
                    if (this.comm.PollAsync())
                    {
                        base.commStatus = this.comm.GetCommStatus();
                        // Status 1 is tolerated here, while uploadStep1Wait and downloadWait
                        // accept only 0.
                        if (base.commStatus > 1)
                        {
                            this.setError();
                        }
                        else
                        {
                            int pointIndex = 2;
                            for (int j = 1; j < this.strList.Length; j++)
                            {
                                if (!this.strList[j].Read(this.comm))
                                {
                                    this.setError();
                                    return;
                                }
                                InstanceVariable variable = this.tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableX.ID, pointIndex));
                                variable.ValueDbl = this.strList[j].X1;
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                variable = this.tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableY.ID, pointIndex));
                                variable.ValueDbl = this.strList[j].Y1;
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                pointIndex++;
                                // The code treats Used 0 as a structure carrying two points. Any
                                // other value makes it a single point, so pointIndex advances by
                                // one only.
                                if (this.strList[j].Used == 0)
                                {
                                    variable = this.tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableX.ID, pointIndex));
                                    // Guards the second point of the last structure when the point
                                    // count is odd. With 5 points, structure 1 maps to points 2
                                    // and 3, and structure 2 maps to point 4 and would put its
                                    // second point at index 5, past the table.
                                    if (variable != null)
                                    {
                                        variable.ValueDbl = this.strList[j].X2;
                                        variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                        variable = this.tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableY.ID, pointIndex));
                                        variable.ValueDbl = this.strList[j].Y2;
                                        variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                    }
                                    pointIndex++;
                                }
                            }
                            // The table-level status is set only after every structure has been
                            // unpacked. An error partway leaves the arrays in their earlier
                            // status, even though some points already hold new values.
                            this.tableX.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            this.tableY.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            this.state = States.done;
                            this.success = true;
                            base.commFunctionState = CommJob.JobStates.done;
                        }
                    }
                    break;
                }

                case States.download:
                    this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // used counts the points consumed from the tables and doubles as the next
                    // point index. Each structure takes one or two points.
                    used = 0;
                    endReached = false;
                    // Structures are rebuilt here because a download can run without an upload
                    // first; the last structure is marked when the point count is odd.
                    for (int j = 0; j < this.strList.Length; j++)
                    {
                        this.strList[j] = new linTabStruct(j, j, this.baseIndex);
                        if ((j == (this.strList.Length - 1)) && ((this.tableLength % 2) == 1))
                        {
                            this.strList[j].Used = 1;
                        }
                        // Example with end value 100 and X values 10, 50, 100, 120: structure 0
                        // keeps (10, 50) with their Y values. In structure 1, X1 = 100 sets
                        // endReached, so both of its points are sent as 100/100.
                        InstanceVariable variable = this.tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableX.ID, used));
                        this.strList[j].X1 = variable.ValueDbl;
                        // Once one X reaches the end value, endReached stays set, so that point and
                        // every later one are written as end/end. This cuts the table at its first
                        // point at or above the end value.
                        if (variable.ValueDbl >= this.endValue)
                        {
                            endReached = true;
                        }
                        variable = this.tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableY.ID, used));
                        this.strList[j].Y1 = variable.ValueDbl;
                        if (endReached)
                        {
                            this.strList[j].X1 = this.endValue;
                            this.strList[j].Y1 = this.endValue;
                        }
                        used++;
                        // When the table runs out after the first point, the structure is marked
                        // single-point and keeps the 100/100 defaults for its second point.
                        if (used == this.tableLength)
                        {
                            this.strList[j].Used = 1;
                        }
                        else
                        {
                            variable = this.tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableX.ID, used));
                            this.strList[j].X2 = variable.ValueDbl;
                            if (variable.ValueDbl >= this.endValue)
                            {
                                endReached = true;
                            }
                            variable = this.tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableY.ID, used));
                            this.strList[j].Y2 = variable.ValueDbl;
                            if (endReached)
                            {
                                this.strList[j].X2 = this.endValue;
                                this.strList[j].Y2 = this.endValue;
                            }
                            used++;
                        }
                        // Each structure goes into the same packet in slot j, addressed as
                        // baseIndex + j. A 4-point table thus sends two structures, at baseIndex
                        // and baseIndex + 1.
                        this.strList[j].SetDownload(this.comm);
                    }
                    this.state = States.downloadWait;
                    break;

                case States.downloadWait:
                    base.progress = this.comm.GetProgress();
                    if (this.comm.PollAsync())
                    {
                        base.commStatus = this.comm.GetCommStatus();
                        // On success, every point and both tables are set to allDataLoaded. This
                        // replaces the validModified status that DownloadRequired checks.
                        if (base.commStatus == 0)
                        {
                            for (int j = 0; j < this.tableLength; j++)
                            {
                                InstanceVariable var = this.tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableX.ID, j));
                                var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                            for (int j = 0; j < this.tableLength; j++)
                            {
                                InstanceVariable var = this.tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(this.tableY.ID, j));
                                var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                            this.tableX.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            this.tableY.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            this.state = States.done;
                            this.success = true;
                            base.commFunctionState = CommJob.JobStates.done;
                        }
                        else
                        {
                            this.setError();
                        }
                    }
                    break;

                // Further calls do nothing; the caller reads the outcome from commFunctionState
                // and success.
                case States.done:
                    break;
            }
        }

        /// <summary>
        /// Ends the job with a text from the dictionary: one for upload and one for download.
        /// Unlike the other special functions, the packet's status and error text are not included.
        /// </summary>
        private void setError()
        {
            this.state = States.done;
            if (this.operation == CommFunctionOperations.upload)
            {
                this.errorMessage = this.dictionary.Text("devA_sId_131107_095417");
            }
            else
            {
                this.errorMessage = this.dictionary.Text("devA_sId_131107_095443");
            }
            this.success = false;
            base.commFunctionState = CommJob.JobStates.done;
        }

        /// <summary>
        /// Returns the same array objects that were passed to the constructor, which an upload has
        /// filled in place.
        /// </summary>
        public InstanceVariableArray GetTableX()
        {
            return this.tableX;
        }

        public InstanceVariableArray GetTableY()
        {
            return this.tableY;
        }

        public override void Cancel()
        {
            if (this.comm != null)
            {
                this.comm.Release();
            }
        }

        /// <summary>
        /// An upload is needed when the ChangeCounterLinTable counter is present and reports a
        /// change, or when either table is not allDataLoaded. A non-null page list that names
        /// neither LinTabX nor LinTabY turns the result to false regardless. A null list leaves the
        /// result unchanged.
        /// </summary>
        public bool UploadRequired(ArrayList changeCounters, ArrayList pageParameterList)
        {
            bool required = false;
            string changeCounterName = "ChangeCounterLinTable";
            // ArrayList.IndexOf matches through Equals, so a fresh instance carrying only the name
            // is used as the search key. A counter that is not found (index -1) adds no reason to
            // transfer.
            int index = changeCounters.IndexOf(new ChangeCounter(changeCounterName));
            if (index >= 0)
            {
                if (!(changeCounters[index] as ChangeCounter).IsEqual())
                {
                    required = true;
                }
            }
            if (this.tableX.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                required = true;
            }
            if (this.tableY.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                required = true;
            }
            if ((pageParameterList != null) && (!pageParameterList.Contains("LinTabX") && !pageParameterList.Contains("LinTabY")))
            {
                required = false;
            }
            return required;
        }

        /// <summary>
        /// A download is needed when the ChangeCounterLinTable counter reports a change or either
        /// table as a whole is validModified. A table that is merely not loaded does not count
        /// here, and there is no page filter.
        /// </summary>
        public bool DownloadRequired(ArrayList changeCounters)
        {
            bool required = false;
            string changeCounterName = "ChangeCounterLinTable";
            int index = changeCounters.IndexOf(new ChangeCounter(changeCounterName));
            if (index >= 0)
            {
                if (!(changeCounters[index] as ChangeCounter).IsEqual())
                {
                    required = true;
                }
            }
            if (this.tableX.Status == InstanceVariables.InstanceDataStatusTypes.validModified)
            {
                required = true;
            }
            if (this.tableY.Status == InstanceVariables.InstanceDataStatusTypes.validModified)
            {
                required = true;
            }
            return required;
        }

        /// <summary>
        /// Same test as UploadRequired, but keyed on the ChangeCounterSensLin counter and without
        /// the page filter.
        /// </summary>
        public bool UpDnloadRequiredSensLin(ArrayList changeCounters)
        {
            bool required = false;
            string changeCounterName = "ChangeCounterSensLin";
            int index = changeCounters.IndexOf(new ChangeCounter(changeCounterName));
            if (index >= 0)
            {
                if (!(changeCounters[index] as ChangeCounter).IsEqual())
                {
                    required = true;
                }
            }
            if (this.tableX.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                required = true;
            }
            if (this.tableY.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                required = true;
            }
            return required;
        }

        /// <summary>
        /// One device structure: a validity byte and two X/Y points. The field defaults, 0/0 for
        /// the first point and 100/100 for the second, are what a new structure sends for values it
        /// has not been given.
        /// </summary>
        private class linTabStruct
        {
            private int commIndex = 0;
            private CommPacket.VvoStructElement[] data;
            public byte Used = 0;
            private int relIndex = 0;
            private int startIndex = 0;
            public double X1 = 0.0;
            public double X2 = 100.0;
            public double Y1 = 0.0;
            public double Y2 = 100.0;

            /// <summary>
            /// commIdx is the slot in the packet, and startIndex + relStructIndex is the device
            /// parameter number. Every caller in this class passes j for both indices.
            /// </summary>
            public linTabStruct(int commIdx, int relStructIndex, int startIndex)
            {
                this.relIndex = relStructIndex;
                this.startIndex = startIndex;
                this.commIndex = commIdx;
                // The element order fixes the positions used by Read and SetDownload: 0 validity,
                // 1 X1, 2 Y1, 3 X2, 4 Y2.
                this.data = new CommPacket.VvoStructElement[] { new CommPacket.VvoStructElement("PointValidity", "UBYTE"), new CommPacket.VvoStructElement("X1", "FLOAT"), new CommPacket.VvoStructElement("Y1", "FLOAT"), new CommPacket.VvoStructElement("X2", "FLOAT"), new CommPacket.VvoStructElement("Y2", "FLOAT") };
            }

            public bool Read(CommPacket comm)
            {
                bool dataStructG = true;
                if (comm.GetParameterStatus(this.commIndex) == 0)
                {
                    dataStructG = comm.GetDataStructG3(this.commIndex, ref this.data, false);
                    if (dataStructG)
                    {
                        this.Used = this.data[0].GetDataByte;
                        this.X1 = this.data[1].GetDataFloat;
                        this.Y1 = this.data[2].GetDataFloat;
                        this.X2 = this.data[3].GetDataFloat;
                        this.Y2 = this.data[4].GetDataFloat;
                    }
                    return dataStructG;
                }
                this.Used = 0;
                this.X1 = 100.0;
                this.X2 = 100.0;
                this.Y1 = 100.0;
                this.Y2 = 100.0;
                return dataStructG;
            }

            public void SetDownload(CommPacket comm)
            {
                this.data[0].Data = this.Used;
                // The doubles are narrowed to float for the FLOAT elements, so values are rounded
                // to float precision on download.
                this.data[1].Data = (float) this.X1;
                this.data[2].Data = (float) this.Y1;
                this.data[3].Data = (float) this.X2;
                this.data[4].Data = (float) this.Y2;
                comm.AddParameterG3(this.commIndex, this.startIndex + this.relIndex);
                comm.SetDataStructG3(this.commIndex, ref this.data);
            }

            public void SetUpload(CommPacket comm)
            {
                // An upload needs only the parameter address. The structure layout is applied
                // later, when Read decodes the reply.
                comm.AddParameterG3(this.commIndex, this.startIndex + this.relIndex);
            }
        }

        private enum States
        {
            uploadStep1,
            uploadStep1Wait,
            uploadStep2,
            uploadStep2Wait,
            uploadStep3,
            uploadStep3Wait,
            download,
            downloadWait,
            done
        }
    }
}
