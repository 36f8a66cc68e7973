using System;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Simple job to read one parameter from a VVO sensor
    /// (Data is not copied to a IV!)
    /// </summary>
    public class CommJobReadVvoParameter : CommJob
    {
        int				parameterNr;
		int[]			index;
		string			data;
        int				commStatus;
        int				parameterStatus;
        // States
        bool			waiting;
        bool			escape;
        bool			isStruct;
        CommPacket		comm;

        /// <summary>
        /// Upload One Device Item for VVO
        /// </summary>
        /// <param name="initData">JobRequestData including "Item ID"
		/// For VVO ID has the format "nr;index[0];index[1];...index[n];" 
        /// as [uint16].[uint8][uint8]..[uint8] e.g. "3;1" (no arrays) 
		/// or "63;1;3;0" (two dim. array)</param>
        /// <param name="commServer">the Communication interface needed to allocate a CommPacket</param>
        /// <param name="dictionary">the dictionary to resolve texts</param>

        public CommJobReadVvoParameter(
            JobRequestData initData,
            NetCommWrapper commServer,
            TextProvider dictionary
            )
            : base(initData, commServer, dictionary)
        {
			jobType = JobTypes.singleVvoParameterUpload;
			escape = true;

			// "63;1;3;0" gives parameterNr 63 and index {1,3,0}; "3" alone gives an empty index
			// array.
			char[] splitChar = new char[]{';'};
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml( initData.SpecificData);
			string idString = xmlDoc.DocumentElement.GetAttribute("ParameterData");
			string[] split = idString.Split( splitChar, StringSplitOptions.RemoveEmptyEntries);

			parameterNr = int.Parse( split[0]);
			// Empty entries, such as the one after a trailing ';', are dropped before parsing.
			index = new int[split.Length - 1];
			for( int i = 1; i < split.Length; ++i)
			{
				index[i - 1] = int.Parse( split[i]);
			}

			// Only the presence of ArrayLen matters here; its value is ignored and the raw bytes
			// are returned.
			isStruct = xmlDoc.DocumentElement.GetAttribute("ArrayLen") != "";
        }

		
        /// <summary>
        /// Reads the parameter from the sensor.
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
				comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );
				comm.AddParameter( 1, parameterNr, escape, index);
				waiting = true;
			}
			else
			{
				if ( comm.PollAsync() )
					{
						commStatus = comm.GetCommStatus();
						if ( commStatus == 0) // successful
						{
							if( isStruct)
							{
								byte[] dataB = comm.GetDataArray(1);
								data = "";
								for( int i = 0; i < dataB.Length; ++i)
								{
									// Bytes are written as decimal numbers, each followed by a
									// space, e.g. {1,255} becomes "1 255 ".
									data += dataB[i] + " ";
								}
							}
							else
							{
								data = comm.GetDataString( 1);
							}
							Success = true;
							lastError = String.Empty;
							parameterStatus = comm.GetParameterStatus( 1);
						}
						else
						{
							// Status 1 is a negative device reply and carries a parameter status;
							// other codes are transfer errors reported as "E<code>".
							if (comm.GetCommStatus() == 1) // Response negativ
							{
								lastError = "E" + comm.GetParameterStatus( 1) ;
								Success = false;
								parameterStatus = comm.GetParameterStatus( 1);
							}
							else // Communication error
							{
								lastError = "E" + comm.GetCommStatus();
								Success = false;
							}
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
			// commStatus stays 0 until a reply arrives, so a job cancelled before then reports
			// success with null data.
			if (commStatus == 0)
			{ 
				CsrSingleParameterUpload data_ = new CsrSingleParameterUpload();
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
