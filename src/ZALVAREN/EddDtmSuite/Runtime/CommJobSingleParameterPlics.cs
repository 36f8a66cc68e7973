/*
 * Handles special function ids for single-parameter jobs. The base job calls initSpecialFunction
 * once and then doSpecialFunction repeatedly until it returns true; the two share the comm packet,
 * the current funcState and the stored function id. Only "$DeviceState" is handled: it reads one
 * device parameter and turns the returned string into a status value for the matching list item.
 */
using System.Timers;


using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobSingleParameterPlics : CommJobSingleParameter 
	{
		private enum funcStates

		{
			uninitialized = 0,
			upload1

		}



		/// <summary>
		/// Step of the special function; upload1 means a packet has been queued and is polled by
		/// doSpecialFunction.
		/// </summary>
		private funcStates	funcState;
		/// <summary>
		/// Id passed to initSpecialFunction; it is kept so the finished upload can find its list
		/// item by the same name.
		/// </summary>
		private string		specialFunctionId;


		public CommJobSingleParameterPlics( 
			JobRequestData			initData,
			NetCommWrapper			commServer,
			TextProvider			dictionary,
			Transactions			transactionsList,
			Parameters				parameterList,
			DtmContext				context,
			FdtSingleDeviceParameter singleDeviceParameterHandler
			)
			: base( initData,  commServer,  dictionary, transactionsList, parameterList, context, singleDeviceParameterHandler)
		{
			specialFunctionId = "";
			funcState = funcStates.uninitialized;
		}

		protected override bool initSpecialFunction( string funcId )
		{
			// Ids other than "$DeviceState" queue no packet and leave funcState as it was, yet the
			// method still returns true.
			specialFunctionId = funcId;
			switch( specialFunctionId )
			{
				case "$DeviceState":
				{
					comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );
					// Upload of parameter 72, with the index bytes built from "0,0" and escaping
					// on.
					comm.AddParameter( 1, 72, true, CommJob.IndexBytes("0,0"));
					funcState = funcStates.upload1;
					break;
				}
			}
			return true;
		}

		protected override bool doSpecialFunction()
		{
			bool retval = false; // done = true

			switch(funcState)
			{
				case funcStates.upload1:
				{
					// Returns false while the packet is in flight, so each call polls once until
					// the answer is in.
					if ( comm.PollAsync() )
					{
						commStatus = comm.GetCommStatus();
						DtmItemListItem item = getItemFromList(specialFunctionId, itemList);
						if ( commStatus == 0)
						{ 
							DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace( context.FunctionNameSpace); 
							DtmMethodArgument funcArg = new DtmMethodArgument(null, context, dictionary);
							// The data string is mapped to a status icon index, and the functions
							// object then turns that index into the item's value.
							DtmMethodsBase.StatusIconId iconIndex = functions.GetNamurStatusIconIndex(funcArg, comm.GetDataString(1) );
							item.Value = functions.GetDiagnoseStatusForPactware(iconIndex);
						}
						else
						{
							// On any non-zero comm status the item gets value "3" and is flagged
							// with a transaction error.
							item.Value = "3";
							item.ParameterStatus = 0x80; // Transaction Error
							item.CommError = true;
						}
						// End of comm packet processing
						comm = null;
						retval = true;
					}
					break;
				}
				default:
				{
					break;
				}
			}
			return retval;
		}
	}
}
