using System;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Simple job to write one parameter of a VVO sensor
    /// (Data is not copied to a IV!)
    /// </summary>
    public class CommJobWriteVvoParameter : CommJob
    {
        int				parameterNr;
		int[]			index;
		string			data;
        int				commStatus;
        int				parameterStatus;
        // States
        bool			waiting;
        bool			escape;
        int				arrayLen;
        CommPacket		comm;

        /// <summary>
        /// Write One Device Item for VVO
        /// </summary>
        /// <param name="initData">JobRequestData including "Item ID"
		/// For VVO ID has the format "nr;index[0];index[1];...index[n];" 
        /// as [uint16].[uint8][uint8]..[uint8] e.g. "3;1" (no arrays) 
		/// or "63;1;3;0" (two dim. array)</param>
        /// <param name="commServer">the Communication interface needed to allocate a CommPacket</param>
        /// <param name="dictionary">the dictionary to resolve texts</param>

        public CommJobWriteVvoParameter(
            JobRequestData initData,
            NetCommWrapper commServer,
            TextProvider dictionary
            )
            : base(initData, commServer, dictionary)
        {
			// The constructor parses ParameterData the same way as the read job, e.g. "63;1;3;0".
			jobType = JobTypes.singleVvoParameterDownload;
			escape = true;

			char[] splitChar = new char[]{';'};
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml( initData.SpecificData);
			string idString = xmlDoc.DocumentElement.GetAttribute("ParameterData");
			string[] split = idString.Split( splitChar, StringSplitOptions.RemoveEmptyEntries);

			parameterNr = int.Parse( split[0]);
			index = new int[split.Length - 1];
			for( int i = 1; i < split.Length; ++i)
			{
				index[i - 1] = int.Parse( split[i]);
			}
			arrayLen = 0;
			// The value to write is taken as text from the Content attribute unless ArrayLen is
			// given.
			data = xmlDoc.DocumentElement.GetAttribute("Content");
			if( xmlDoc.DocumentElement.GetAttribute("ArrayLen") != "")
			{
				arrayLen = int.Parse( xmlDoc.DocumentElement.GetAttribute("ArrayLen"));
			}
        }

		
        /// <summary>
        /// Writes the parameter to the sensor.
        /// </summary>
		protected override void doJob()
        {
			// Check if job has been canceled
			if (releaseRequest)
			{
				lastError = "Canceled";
				Success = false;
				jobDone = true;
				return;
			}

			if( !waiting)
			{
				comm = commServer.NewCommPacket( NetCommWrapper.Command.download );
				comm.AddParameter( 1, parameterNr, escape, index);
				if( arrayLen == 0)
				{
					comm.SetData( 1, data);
				}
				else
				{
					Byte[] arrayB = new Byte[arrayLen];
					// Content holds values separated by spaces; with "10 20" and ArrayLen 4 the
					// bytes are {10,20,0,0}.
					string[] arraySplit = data.Trim().Split(new Char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < arrayB.Length; i++)
					{
						// Surplus values beyond arrayLen are dropped.
						if (i < arraySplit.Length)
						{
							int temp = DtmMethodsBase.IntParse(arraySplit[i]);
							//Check for value overflow: a value that does not fit a byte is not written,
							// the job ends with a request format error.
							if( temp < 0 || temp > 255)
							{
								commStatus = (int)NetCommWrapper.VVOCommState.ReqFormat;
								lastError = "E" + commStatus;
								Success = false;
								data = null;
								comm.Release();
								jobDone = true;
								return;
							}

							arrayB[i] = (Byte)temp;
						}
						else
						{
							arrayB[i] = 0;
						}						
					}
					comm.SetDataArray( 1, arrayB);
				}
				waiting = true;
			}
			else
			{
				if ( comm.PollAsync() )
					{
						commStatus = comm.GetCommStatus();
						
						if ( commStatus == 0) 
						{
							parameterStatus = comm.GetParameterStatus( 1);
							Success = true;
							lastError = String.Empty;
						}
						else
						{
							if (comm.GetCommStatus() == 1) 
							{
								parameterStatus = comm.GetParameterStatus( 1);
								lastError = "E" + comm.GetParameterStatus( 1) ;
								Success = false;
							}
							else 
							{
								lastError = "E" + comm.GetCommStatus();
								Success = false;
							}
							// On failure data is cleared, so GetSpecificData never echoes the
							// rejected value.
							data = null;
						}
						// End of comm packet processing
						comm.Release();

						jobDone = true;
					}

			}
        }

		public override void Release()
        {
			if( comm != null)
			{
				comm.Release();
			}
		}


		public override void GetSpecificData( ref CommServiceResult res)
		{
			if (commStatus == 0)
			{ 
				CsrSingleParameterUpload data_ = new CsrSingleParameterUpload();
				// On success the written text (Content) is returned as Data, not a value read back
				// from the device.
				data_.Data = this.data;
				data_.Status = parameterStatus.ToString();
				res.SpecificData = data_;
			}
			else
			{
				if (commStatus == 1) // Response negativ
				{
					res.ErrInfo = new CsrErrorInfo(parameterStatus.ToString(), lastError);
				}
				else // Communication error
				{
					res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
				}
			}
		}

    }
}
