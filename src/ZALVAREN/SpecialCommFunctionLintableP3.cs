/*
 * Reads a linearization table from a device into two instance-variable arrays of X and Y values,
 * or writes it back, as a state machine that DoJob advances one step per call. The table travels
 * in structures of up to two points, each handled by the nested linTabStruct, which adds its
 * address or data to a comm packet and reads its reply. An upload first fetches only the first
 * structure and stops there if its second X already reaches the end value; otherwise a second
 * request fetches all remaining structures. A download packs every point into one packet and
 * forces each point from the first X at or above the end value onward to that end value. Three
 * checks combine a named change counter with the tables' statuses to decide whether an upload or
 * download is needed.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN
{
    namespace EddDtmSuite
    {
        namespace Runtime
        {
            namespace DtmLibrary
            {
                //-----------------------------------------------------------------------------
                // class SpecialCommFunctionLintableP3
                //-----------------------------------------------------------------------------

                public class SpecialCommFunctionLintableP3 : SpecialCommFunctions
                {
                    private int tableNo;
                    /// <summary>
                    /// Point count, taken from the X table's variable count; the Y table is looked
                    /// up with the same item indices, so its items must exist up to this count as
                    /// well.
                    /// </summary>
                    private int tableLength;
                    /// <summary>
                    /// X value that closes the table, set to 100 in the constructor. Upload stops
                    /// early when point 1 reaches it, and download replaces every point from the
                    /// first X at or above it.
                    /// </summary>
                    private double endValue;
                    /// <summary>
                    /// Device index of the first two-point structure; structure k is addressed at
                    /// baseIndex + k.
                    /// </summary>
                    private int baseIndex;
                    /// <summary>
                    /// Current step of DoJob, set by the constructor and moved forward by each case
                    /// or by setError.
                    /// </summary>
                    private States state;
                    private InstanceVariableArray tableX;
                    private InstanceVariableArray tableY;
                    
                    private TextProvider dictionary;
                    /// <summary>
                    /// One linTabStruct per pair of points, indexed by structure number.
                    /// </summary>
                    private linTabStruct[] strList;



                    public SpecialCommFunctionLintableP3( NetCommWrapper commServer,
                                                    DtmContext context,
                                                    CommFunctionOperations operation,
                                                    int tableNo,
                                                    InstanceVariableArray tableX,
                                                    InstanceVariableArray tableY,
                                                  TextProvider dictionary)
                        : base(commServer, context, operation)
                    {
                        this.tableNo = tableNo;
                        this.tableX = tableX;
                        this.tableY = tableY;
                        this.dictionary = dictionary;

                        // The device address of the first structure depends on the device type of
                        // the context.
                        baseIndex = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.LinarizationPoints1And2, context.DeviceTypeId);

                        tableLength = tableX.Variables.Count;

                        endValue = 100;

                        // Rounds up so that an odd point count gets a last structure holding a
                        // single point: 5 points give 5/2 + 5%2 = 2 + 1 = 3 structures, 4 points
                        // give 2 + 0 = 2.
                        strList = new linTabStruct[tableLength/2 + tableLength % 2 ];

                        // The operation chosen at construction fixes the starting state; a job
                        // never switches between upload and download.
                        if (operation == CommFunctionOperations.upload)
                        {
                            state = States.uploadStep1;
                        }
                        else
                        {
                            state = States.download;
                        }
                    }

                    /// <summary>
                    /// Runs the case for the current state and returns. The wait states do nothing
                    /// until PollAsync reports the packet finished, so the job only completes if
                    /// DoJob is called again until commFunctionState becomes done.
                    /// </summary>
                    public override void DoJob()
                    {
                        int usedPoints;

                        bool valueFound;

                        switch (state)
                        {


                            
                            // First upload step: presets the table, builds all structures and
                            // sends a request for structure 0 only.
                            case States.uploadStep1:

                                // Points from index 2 on are preset to the end value and marked
                                // validModified before the device is read. Any point the second request
                                // does not overwrite then reads as unused, and the table status is
                                // not allDataLoaded until a read succeeds.
                                for (int i = 2; i < tableLength; i++)
                                {

                                    InstanceVariable var;


                                    var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, i));
                                    var.ValueStr = endValue.ToString();
                                    var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;

                                    var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, i));
                                    var.ValueStr = endValue.ToString();
                                    var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                }

                                // Structure i gets comm index i and device index baseIndex + i;
                                // Used = 1 on the last one marks it as carrying only its first
                                // point.
                                for (int i = 0; i < strList.Length; i++)
                                {
                                    strList[i] = new linTabStruct(i,  //communikation indize, geht von 0 bis n
                                                                  i, //Relativindex, geht von 0 bis n
                                                                  baseIndex); //Startindex auf dem device

                                    if (i == (strList.Length - 1) && strList.Length % 2 == 1) strList[i].Used = 1; //letztes Element

                                }


                                // The first packet carries only structure 0, which holds points 0
                                // and 1.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                                strList[0].SetUpload(comm);


                                state = States.uploadStep1Wait;

                                break;

                            case States.uploadStep1Wait:

                                // A false result means the request is still running; the state is
                                // kept and the next DoJob call polls again.
                                if (comm.PollAsync())
                                {
                                    commStatus = comm.GetCommStatus();

                                    if (commStatus == 0)
                                    {
                                        // A failed read ends the job through setError, and the
                                        // break leaves the switch before anything is written to
                                        // the tables.
                                        if (!strList[0].Read(comm))
                                        {
                                            setError();
                                            break;
                                        }

                                        InstanceVariable var;

                                        // Structure 0 fills items 0 and 1 of both tables; items
                                        // from 2 on keep the preset end value and validModified
                                        // status for now.
                                        var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, 0));
                                        var.ValueDbl = strList[0].X1;
                                        var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                                        var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, 0));
                                        var.ValueDbl = strList[0].Y1;
                                        var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;


                                        var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, 1));
                                        var.ValueDbl = strList[0].X2;
                                        var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                                        var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, 1));
                                        var.ValueDbl = strList[0].Y2;
                                        var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;


                                        // The second X is parsed back from its string form. At or
                                        // above the end value, the table ends within the first
                                        // structure and the presets already cover points 2 onward,
                                        // so no second request is made. When the device gave the
                                        // parameter a nonzero status, Read supplies 100 for every
                                        // coordinate, so the upload also ends here.
                                        if (DtmMethodsBase.DoubleParse(tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, 1)).ValueStr) >= endValue)
                                        {
                                            this.tableX.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                            this.tableY.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                                            state = States.done;

                                            success = true;
                                            commFunctionState = CommJob.JobStates.done;
                                        }
                                        else
                                        {
                                            state = States.uploadStep2;
                                        }
                                    }
                                    else
                                    {
                                        //comm returned with an error
                                        setError();

                                    }
                                }
                                break;

                           


                            // Second upload step, reached only when point 1 lies below the end
                            // value.
                            case States.uploadStep2:
                                // One packet requests all remaining structures, 1 through
                                // strList.Length - 1.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);


                                for (int i = 1; i < strList.Length; i++)
                                {

                                    strList[i].SetUpload(comm);

                                }

                                state = States.uploadStep2Wait;

                                break;

                            case States.uploadStep2Wait:

                                // This phase is reported as the first half of the progress range;
                                // the first request sets no progress.
                                progress = 0.5 * comm.GetProgress();
                                if (comm.PollAsync())
                                {

                                    commStatus = comm.GetCommStatus();

                                    // Status values 0 and 1 are both taken as success here, while
                                    // the first request and the download accept only 0.
                                    if (commStatus <= 1)
                                    {
                                        // communication successfully finished
                                        int varCounter = 2;

                                        // varCounter is the next table item to fill; it starts at
                                        // 2 because the first request filled items 0 and 1.
                                        for (int i = 1; i < strList.Length; i++)
                                        {

                                            // Returning here leaves DoJob right after setError, so
                                            // later structures are not written; items filled by
                                            // earlier iterations keep their new values.
                                            if (!strList[i].Read(comm))
                                            {
                                                setError();
                                                return;
                                            }

                                            InstanceVariable var;

                                            var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, varCounter));
                                            var.ValueDbl = strList[i].X1;
                                            var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                                            var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, varCounter));
                                            var.ValueDbl = strList[i].Y1;
                                            var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                                            varCounter++;

                                            // A Used value of 0, taken from the device's
                                            // PointValidity byte by Read, means the structure
                                            // carries a second point. With 5 points, structure 1
                                            // fills items 2 and 3, and structure 2 fills item 4
                                            // and then, if Used is 0, tries item 5, which the null
                                            // check below skips.
                                            if (strList[i].Used == 0)
                                            {
                                                var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, varCounter));
                                                if (var != null)
                                                {

                                                    var.ValueDbl = strList[i].X2;
                                                    var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                                                    var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, varCounter));
                                                    var.ValueDbl = strList[i].Y2;
                                                    var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                                                }
                                                // varCounter advances even when the lookup found no
                                                // item, since that can only happen past the end of
                                                // the table.
                                                varCounter++;
                                            }

                                        }


                                        // Only after every structure is read are the tables marked
                                        // loaded, which clears the upload need reported by
                                        // UploadRequired.
                                        this.tableX.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                        this.tableY.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                                        state = States.done;

                                        success = true;
                                        commFunctionState = CommJob.JobStates.done;


                                    }

                                    else
                                    {
                                        // comm returned with an error
                                        setError();
                                    }

                                }
                                break;
                                
                            // Download: fills every structure from the tables and sends them all
                            // in one packet.
                            case States.download:

                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                                
                                // usedPoints is the next table item to pack; it rises once or
                                // twice per structure.
                                usedPoints = 0;

                                // valueFound latches once any X reaches the end value and stays
                                // set for the rest of the loop.
                                valueFound = false;

                                for (int i = 0; i < strList.Length; i++)
                                {


                                    // Each structure is created fresh, with device index baseIndex
                                    // + i and the default coordinates, before its points are
                                    // filled.
                                    strList[i] = new linTabStruct(i,  //communikation indize, geht von 0 bis n
                                                                  i, //Relativindex, geht von 0 bis n
                                                                  baseIndex); //Startindex auf dem device

                                   


                                    if (i == (strList.Length - 1) && tableLength % 2 == 1) strList[i].Used = 1; //letztes Element

                                    InstanceVariable var;

                                    //Punkt i
                                    var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, usedPoints));

                                    strList[i].X1 = var.ValueDbl;
                                    // From the first X at or above the end value onward, both X
                                    // and Y are replaced by the end value. Example with X = 0, 20,
                                    // 50, 100, 30: points 0 to 2 go out as stored, point 3 goes
                                    // out as 100, 100, and point 4 goes out as 100, 100 instead of
                                    // X 30.
                                    if (var.ValueDbl >= endValue) valueFound = true;

                                    var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, usedPoints));
                                    strList[i].Y1 = var.ValueDbl;
                                    
                                    if (valueFound)
                                    {
                                        strList[i].X1 = endValue;
                                        strList[i].Y1 = endValue;
                                    }

                                    usedPoints++;

                                   

                                    // Reaching tableLength here means the structure has no second
                                    // point, so Used becomes 1 and X2 and Y2 keep their default of
                                    // 100.
                                    if (usedPoints == tableLength)
                                    {
                                        strList[i].Used = 1;
                                    }
                                    else
                                    {

                                        //Punkt i+1
                                        var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, usedPoints));
                                        strList[i].X2 = var.ValueDbl;
                                        if (var.ValueDbl >= endValue) valueFound = true;

                                        var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, usedPoints));
                                        strList[i].Y2 = var.ValueDbl;
                                        if (valueFound)
                                        {
                                            strList[i].X2 = endValue;
                                            strList[i].Y2 = endValue;
                                        }

                                        usedPoints++;
                                    }
                                    // Each structure is added to the download packet as soon as
                                    // its points are filled.
                                    strList[i].SetDownload(comm);
                                }


                                
                                
                                state = States.downloadWait;

                                break;


                            // Waits for the download packet to finish.
                            case States.downloadWait:

                                // The download uses the full progress range, unlike the upload's
                                // second phase.
                                progress = comm.GetProgress();

                                if (comm.PollAsync())
                                {

                                    commStatus = comm.GetCommStatus();

                                    // Only on success are all items and both tables marked
                                    // allDataLoaded, which clears the validModified status that
                                    // DownloadRequired checks.
                                    if (commStatus == 0)
                                    {
                                        //communication successfully finished

                                        for (int i = 0; i < tableLength; i++)
                                        {
                                            InstanceVariable var;

                                            var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, i));
                                            var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                        }

                                        for (int i = 0; i < tableLength; i++)
                                        {
                                            InstanceVariable var;

                                            var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, i));
                                            var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                        }

                                        this.tableX.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                        this.tableY.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                                        state = States.done;

                                        success = true;
                                        commFunctionState = CommJob.JobStates.done;


                                    }

                                    else
                                    {
                                        // comm returned with an error
                                        setError();
                                    }

                                }
                                break;
                               

                            // Terminal state, reached on success or through setError; further
                            // DoJob calls do nothing.
                            case States.done:
                                break;



                        }
                    }

                    /// <summary>
                    /// Ends the job as failed from any state: the state becomes done, an error text
                    /// for the current operation is looked up in the dictionary, and
                    /// commFunctionState is set to done. Table values already written during this
                    /// run are left as they are.
                    /// </summary>
                    private void setError()
                    {
                        state = States.done;
                        if (operation == CommFunctionOperations.upload)
                            this.errorMessage = dictionary.Text("alex_sId_131107_095039");
                        else
                            this.errorMessage = dictionary.Text("alex_sId_131107_095106");
                        success = false;
                        commFunctionState = CommJob.JobStates.done;
                    }

                    /// <summary>
                    /// Returns the same array the job writes into, not a copy.
                    /// </summary>
                    public InstanceVariableArray GetTableX()
                    {
                        return this.tableX;
                    }

                    public InstanceVariableArray GetTableY()
                    {
                        return this.tableY;
                    }


                    /// <summary>
                    /// Releases the packet currently held, if any; state and commFunctionState are
                    /// left unchanged.
                    /// </summary>
                    public override void Cancel()
                    {
                        if (comm != null)
                            comm.Release();
                    }

                    /// <summary>
                    /// Returns true when the table's change counter differs or either table is not
                    /// fully loaded. A non-null pageParameterList that names neither LinTabX nor
                    /// LinTabY forces false over both checks, while a null list applies no filter.
                    /// </summary>
                    public bool UploadRequired(ArrayList changeCounters, ArrayList pageParameterList)
                    {
                        bool uploadRequired = false;
                        string ccName = "ChangeCounterLinTable";
                        // IndexOf matches the list entry through ChangeCounter's equality with a
                        // new counter of this name; when no entry matches, the counter adds
                        // nothing to the result.
                        int index = changeCounters.IndexOf(new ChangeCounter(ccName));

                        if (index >= 0)
                        {
                            //if DB change counter not equal
                            //  set uploadRequired flag true
                            if (!(changeCounters[index] as ChangeCounter).IsEqual())
                            {
                                uploadRequired = true;
                            }
                        }

                        // Any status other than allDataLoaded, not only validModified, requires an
                        // upload.
                        if (this.tableX.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        {
                            uploadRequired = true;
                        }

                        if (this.tableY.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        {
                            uploadRequired = true;
                        }

                        if (pageParameterList != null)
                        {
                            if (!pageParameterList.Contains("LinTabX") && !pageParameterList.Contains("LinTabY"))
                                uploadRequired = false;
                        }

                        return uploadRequired;
                    }

                    /// <summary>
                    /// Returns true when the table's change counter differs or either table holds
                    /// values marked validModified; there is no page filter here.
                    /// </summary>
                    public bool DownloadRequired(ArrayList changeCounters)
                    {
                        bool downloadRequired = false;
                        string ccName = "ChangeCounterLinTable";
                        int index = changeCounters.IndexOf(new ChangeCounter(ccName));

                        if (index >= 0)
                        {
                            //if DB change counter not equal
                            //  set downloadRequired flag true
                            if (!(changeCounters[index] as ChangeCounter).IsEqual())
                            {
                                downloadRequired = true;
                            }
                        }

                        // Unlike the upload check, only a validModified status triggers a download. Other
                        // statuses that differ from allDataLoaded do not.
                        if (this.tableX.Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                        {
                            downloadRequired = true;
                        }

                        if (this.tableY.Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                        {
                            downloadRequired = true;
                        }

                        return downloadRequired;
                    }

                    /// <summary>
                    /// Same status test as UploadRequired, but against the ChangeCounterSensLin
                    /// counter and without a page filter; the single result serves both directions.
                    /// </summary>
                    public bool UpDnloadRequiredSensLin(ArrayList changeCounters)
                    {
                        bool updnloadRequired = false;
                        string ccName = "ChangeCounterSensLin";
                        int index = changeCounters.IndexOf(new ChangeCounter(ccName));

                        if (index >= 0)
                        {
                            //if DB change counter not equal
                            //  set updnloadRequired flag true
                            if (!(changeCounters[index] as ChangeCounter).IsEqual())
                            {
                                updnloadRequired = true;
                            }
                        }

                        if (this.tableX.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        {
                            updnloadRequired = true;
                        }

                        if (this.tableY.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        {
                            updnloadRequired = true;
                        }

                        return updnloadRequired;
                    }


                    /// <summary>
                    /// Diese Klasse wird für das Übertragen eines Lintabutsructes
                    /// bestehend aus 1 oder 2 Punkten
                    /// </summary>
                    private class linTabStruct

                    {

                        /// <summary>
                        /// Position of this structure's parameter inside the comm packet; Read and
                        /// SetDownload use it to address its data again.
                        /// </summary>
                        private int commIndex;
                        /// <summary>
                        /// Five elements in device order: the validity byte, then X1, Y1, X2 and Y2
                        /// as floats.
                        /// </summary>
                        private CommPacket.VvoStructElement[] data;

                        /// <summary>
                        /// 0 -> Uesed
                        /// 1 -> Nicht used
                        /// </summary>
                        public byte Used = 0;
                        
                        /// <summary>
                        /// Offset of the structure from startIndex; the device address is
                        /// startIndex + relIndex.
                        /// </summary>
                        private int relIndex = 0;
                     
                        private int startIndex = 0;
                        
                        /// <summary>
                        /// A fresh structure holds a first point of 0, 0 and a second point of 100,
                        /// 100, so a second point no table item fills goes out at the end value.
                        /// </summary>
                        public double X1 = 0;
                        public double X2 = 100;
                        public double Y1 = 0;
                        public double Y2 = 100;
                        

                       

                        /// <summary>
                        /// Only stores the indices and builds the element layout; no points are set
                        /// and nothing is sent.
                        /// </summary>
                        public linTabStruct(int commIdx,
                                            int relStructIndex,
                                            int startIndex)
                        {
                            this.relIndex = relStructIndex;
                            this.startIndex = startIndex;
                            this.commIndex = commIdx;
                            data = new CommPacket.VvoStructElement[5];
                            data[0] = new CommPacket.VvoStructElement("PointValidity", "UBYTE");
                            data[1] = new CommPacket.VvoStructElement("X1", "FLOAT");
                            data[2] = new CommPacket.VvoStructElement("Y1", "FLOAT");
                            data[3] = new CommPacket.VvoStructElement("X2", "FLOAT");
                            data[4] = new CommPacket.VvoStructElement("Y2", "FLOAT"); 
                        }
                        /// <summary>
                        /// Returns false only when GetDataStructG3 fails. A nonzero parameter
                        /// status is not an error: the structure takes Used = 0 and 100 for every
                        /// coordinate and returns true, so the caller writes end values instead of
                        /// failing.
                        /// </summary>
                        public bool Read(CommPacket comm)
                        {
                            bool retVal = true;

                            if (comm.GetParameterStatus(commIndex) == 0)
                            {
                                retVal = comm.GetDataStructG3(commIndex, ref data, false);
                                if (retVal)
                                {
                                    Used = data[0].GetDataByte;
                                    X1 = data[1].GetDataFloat;
                                    Y1 = data[2].GetDataFloat;
                                    X2 = data[3].GetDataFloat;
                                    Y2 = data[4].GetDataFloat;
                                }
                            }
                            else
                            {
                                //Default Werte
                                Used = 0;
                                X1 = 100;
                                X2 = 100;
                                Y1 = 100;
                                Y2 = 100;
                            }

                            return retVal;


                        }
                        /// <summary>
                        /// Adds only the device address; the reply data is picked up later by Read
                        /// under the same comm index.
                        /// </summary>
                        public void SetUpload(CommPacket comm)
                        {

                            comm.AddParameterG3(commIndex, startIndex + relIndex);
                        }

                        /// <summary>
                        /// Values are narrowed from double to float to match the FLOAT elements, so
                        /// any precision beyond a float is lost on the device.
                        /// </summary>
                        public void SetDownload(CommPacket comm)
                        {
                            data[0].Data = this.Used;
                            data[1].Data = (float)this.X1;
                            data[2].Data = (float)this.Y1;
                            data[3].Data = (float)this.X2;
                            data[4].Data = (float)this.Y2;
                           

                            
                            // The address is added first, and the data is then attached under the
                            // same comm index.
                            comm.AddParameterG3(commIndex, startIndex + relIndex);
                            comm.SetDataStructG3(commIndex, ref data);
                        }
                    }


                    /// <summary>
                    /// Steps of DoJob's state machine; each DoJob call runs the case for the
                    /// current value.
                    /// </summary>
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
        }
    }
}
