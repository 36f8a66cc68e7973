namespace ZALVAREN.EddDtmSuite.Runtime
{
	#region FdtMethodCallCheck
	using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.FdtTypes;

	/// <summary>
	/// This class contains the information about the calling sequence of the fdt interface methods.
	/// It is used in debug mode to check if all interfaces are used in the correct sequence.
	/// </summary>
	public class FdtMethodCallCheck
	{
		#region constructors and destructors

		/// <summary>
		/// Shared instance created on the first CheckFdtState call; its constructor fills the
		/// static tables.
		/// </summary>
		private static FdtMethodCallCheck m_checkFdtState;

		/// <summary>
		/// Builds the allowed-state table once. It is private so that only CheckFdtState creates
		/// it.
		/// </summary>
		private FdtMethodCallCheck()
		{
			// The position of a state in this array is its column in baPossibleStates. Reordering
			// it changes which column each state maps to, but the table stays consistent because
			// SetPossibleState and CheckFdtState both use this same array.
			eaFdtStatesToArrayPos = new FdtStates[] { 
				FdtStates.fdsNewCreated,
				FdtStates.fdsPersisting,
				FdtStates.fdsReady,
				FdtStates.fdsStopping,
				FdtStates.fdsInit,
				FdtStates.fdsRunning,
				FdtStates.fdsConnecting,
				FdtStates.fdsConnected,
				FdtStates.fdsDisconnecting,
				FdtStates.fdsDisconnected,
				FdtStates.fdsSuccess,
				FdtStates.fdsFailed,
			};
			// One row per method number (0..83) and one column per state in the order of
			// eaFdtStatesToArrayPos, so 84 x 12 cells. Every cell starts false, so a method with
			// no SetPossibleState call is rejected in every state.
			baPossibleStates = new bool[84, eaFdtStatesToArrayPos.Length];

			// IPersist
			SetPossibleState(0, FdtStates.fdsNewCreated, FdtStates.fdsFailed);
			// Method numbers follow the ranges used by GetMethodName (IPersist 0..4, IDtm 5..16,
			// IDtm2 17..18, and so on). The calls below are grouped by interface, not by number,
			// so the numbers jump around.
			SetPossibleState(1, FdtStates.fdsNewCreated, FdtStates.fdsFailed);
			SetPossibleState(2, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(3, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(4, FdtStates.fdsNewCreated, FdtStates.fdsFailed);

			// IDtm
			SetPossibleState(5, FdtStates.fdsPersisting, FdtStates.fdsStopping);
			SetPossibleState(6, FdtStates.fdsReady);
			SetPossibleState(7, FdtStates.fdsInit);
			SetPossibleState(8, FdtStates.fdsRunning);
			SetPossibleState(9, FdtStates.fdsConnecting);
			SetPossibleState(10, FdtStates.fdsRunning);
			SetPossibleState(11, FdtStates.fdsNewCreated, FdtStates.fdsReady, FdtStates.fdsRunning, FdtStates.fdsSuccess);
			SetPossibleState(12, FdtStates.fdsReady, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsConnecting, FdtStates.fdsDisconnecting);
			SetPossibleState(13, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(14, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(15, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(16, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtm2
			SetPossibleState(17, FdtStates.fdsPersisting, FdtStates.fdsStopping);
			SetPossibleState(18, FdtStates.fdsReady, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtmActiveXInformation
			SetPossibleState(42, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(43, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtmApplication
			SetPossibleState(45, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(44, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtmChannel
			SetPossibleState(46, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtmDocumentation
			SetPossibleState(47, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtmDiagnosis
			SetPossibleState(48, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(49, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(50, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(51, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtmInformation, IDtmInformation2
			SetPossibleState(54, FdtStates.fdsReady, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(55, FdtStates.fdsReady, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtmImportExport
			SetPossibleState(53, FdtStates.fdsRunning);
			SetPossibleState(52, FdtStates.fdsRunning);

			// IDtmOnlineDiagnosis
			SetPossibleState(56, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(57, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtmOnlineParameter
			SetPossibleState(59, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(60, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(58, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtmParameter
			SetPossibleState(61, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(62, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtmHardwareIdentification
			SetPossibleState(73, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(72, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IFdtCommunicationEvents, IFdtCommunicationEvents2
			SetPossibleState(63, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(64, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(65, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(66, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(67, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IFdtEvents
			SetPossibleState(68, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(69, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(70, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(71, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IFdtChannel, IFdtChannelActiveXInformation
			SetPossibleState(74, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(75, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(76, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(77, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(78, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(79, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IFdtChannelSubTopology, IFdtChannelSubTopology2
			SetPossibleState(19, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(20, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(21, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(22, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(23, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(24, FdtStates.fdsInit, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IFdtChannelScan
			SetPossibleState(25, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(26, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IFdtCommunication
			SetPossibleState(27, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(28, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(29, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(30, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(31, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(32, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(33, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(34, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IFdtFunctionBlockData
			SetPossibleState(80, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(81, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtmSingleInstanceDataAccess
			SetPossibleState(35, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(36, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(37, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// IDtmSingleDeviceDataAccess
			SetPossibleState(38, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(39, FdtStates.fdsRunning, FdtStates.fdsDisconnected, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(40, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);
			SetPossibleState(41, FdtStates.fdsDisconnecting, FdtStates.fdsConnected, FdtStates.fdsConnecting);

			// Responce
			SetPossibleState(82, FdtStates.fdsDisconnected, FdtStates.fdsConnected);
			SetPossibleState(83, FdtStates.fdsDisconnected, FdtStates.fdsConnected);
		}

		#endregion

		#region query the allowed states

		/// <summary>
		/// Check if a method of a fdt interface can be called now.
		/// </summary>
		/// <param name="eMethod"></param>
		/// <param name="eStatus"></param>
		/// <returns></returns>
		public static bool CheckFdtState(int eMethod, FdtStates eStatus)
		{
			bool bRetVal;
			// The table is built lazily on the first check. The lazy check is not locked, so two
			// threads arriving together may each build an instance.
			if (m_checkFdtState == null)
			{
				// The instance is only kept to run ReverseFind; the constructor fills the static
				// arrays that the lookup below reads.
				m_checkFdtState = new FdtMethodCallCheck();
			}

			// ReverseFind returns -1 for a state missing from eaFdtStatesToArrayPos, and indexing
			// column -1 throws IndexOutOfRangeException instead of returning false, so every state
			// a caller can pass must be listed in the constructor.
			int i = m_checkFdtState.ReverseFind(eStatus, eaFdtStatesToArrayPos);

			// The row index is the method number and must lie in 0..83; a larger value throws
			// before any message is logged.
			if (baPossibleStates[eMethod, i])
			{
				bRetVal = true;
			}
			else
			{
				// Only a disallowed call is logged, with the interface and method name taken from
				// GetMethodName. Debug.WriteLine is conditional on DEBUG, so in a release build
				// the call still returns false but nothing is written.
				System.Diagnostics.Debug.WriteLine("Method " + GetMethodName(eMethod) + " can't start in state \""
					+ eStatus.ToString() + "\"");
				bRetVal = false;
			}
			// Returns true only when the cell for this method and state was set in the
			// constructor.
			return bRetVal;
		}

		/// <summary>
		/// Find a value in the array and return the loop position where
		/// </summary>
		/// <param name="iArrayValue">The value looking dfor.</param>
		/// <param name="iaArray">the array to search</param>
		/// <returns>The array position or -1.</returns>
		protected int ReverseFind(FdtStates iArrayValue, FdtStates[] iaArray)
		{
			// The search runs from index 0 upward and returns the first match, despite the name.
			for (int i = 0; i < iaArray.Length; i++)
			{
				if (iaArray[i] == iArrayValue)
				{
					return i;
				}
			}
			// -1 means the value is not in the array; callers have to check for it before using it
			// as an index.
			return -1;
		}

		/// <summary>
		/// Set the state that a fdtmethod can be called.
		/// </summary>
		/// <param name="iMethod">The fdtmethod.</param>
		/// <param name="eaStates">the states which are allowed for this method.</param>
		protected void SetPossibleState(int iMethod, params FdtStates[] eaStates)
		{
			// Column of the current state in baPossibleStates, or -1 when the state is not in
			// eaFdtStatesToArrayPos.
			int i;
			foreach (FdtStates iState in eaStates)
			{
				// A state missing from eaFdtStatesToArrayPos is skipped without any error, so a
				// method set up with only such states can never be called.
				i = this.ReverseFind(iState, eaFdtStatesToArrayPos);
				if (i >= 0)
				{
					// Cells are only ever set to true, so calling SetPossibleState twice for the
					// same method adds to its allowed states instead of replacing them.
					baPossibleStates[iMethod, i] = true;
				}
			}
		}
		#endregion

		#region fields for the states to booleanarray dimension position

		/// <summary>
		/// contains the states which are applicable.
		/// </summary>
		private static FdtStates[] eaFdtStatesToArrayPos;

		/// <summary>
		/// Contains the states for each method is it can be called.
		/// </summary>
		private static bool[,] baPossibleStates;
		#endregion

		#region get the name of the method to be written in the error message

		/// <summary>
		/// Each branch covers the method numbers below its bound that the branch before did not
		/// cover. For example, 20 falls in 19..23 and is printed as "IFdtChannelSubTopology:"
		/// followed by the enum name for 20. The bounds must stay in step with the numbering of the
		/// interface enums.
		/// </summary>
		private static string GetMethodName(int eMethod)
		{
			// Every path through the if/else chain assigns a value, so this initial value is
			// always overwritten.
			string sRetVal = "ERROR";
			if (eMethod < 5)
				sRetVal = "IPersist:" + ((eIPersist)eMethod).ToString();
			else if (eMethod < 17)
				sRetVal = "IDtm:" + ((eIDtm)eMethod).ToString();
			else if (eMethod < 19)
				sRetVal = "IDtm2:" + ((eIDtm2)eMethod).ToString();
			else if (eMethod < 24)
				sRetVal = "IFdtChannelSubTopology:" + ((eIFdtChannelSubTopology)eMethod).ToString();
			else if (eMethod < 25)
				sRetVal = "IFdtChannelSubTopology2:" + ((eIFdtChannelSubTopology2)eMethod).ToString();
			else if (eMethod < 27)
				sRetVal = "IFdtChannelScan:" + ((eIFdtChannelScan)eMethod).ToString();
			else if (eMethod < 35)
				sRetVal = "IFdtCommunication:" + ((eIFdtCommunication)eMethod).ToString();
			else if (eMethod < 38)
				sRetVal = "IDtmSingleInstanceDataAccess:" + ((eIDtmSingleInstanceDataAccess)eMethod).ToString();
			else if (eMethod < 42)
				sRetVal = "IDtmSingleDeviceDataAccess:" + ((eIDtmSingleDeviceDataAccess)eMethod).ToString();
			else if (eMethod < 44)
				sRetVal = "IDtmActiveXInformation:" + ((eIDtmActiveXInformation)eMethod).ToString();
			else if (eMethod < 46)
				sRetVal = "IDtmApplication:" + ((eIDtmApplication)eMethod).ToString();
			else if (eMethod < 47)
				sRetVal = "IDtmChannel:" + ((eIDtmChannel)eMethod).ToString();
			else if (eMethod < 48)
				sRetVal = "IDtmDocumentation:" + ((eIDtmDocumentation)eMethod).ToString();
			else if (eMethod < 52)
				sRetVal = "IDtmDiagnosis:" + ((eIDtmDiagnosis)eMethod).ToString();
			else if (eMethod < 54)
				sRetVal = "IDtmImportExport:" + ((eIDtmImportExport)eMethod).ToString();
			else if (eMethod < 55)
				sRetVal = "IDtmInformation:" + ((eIDtmInformation)eMethod).ToString();
			else if (eMethod < 56)
				sRetVal = "IDtmInformation2:" + ((eIDtmInformation2)eMethod).ToString();
			else if (eMethod < 58)
				sRetVal = "IDtmOnlineDiagnosis:" + ((eIDtmOnlineDiagnosis)eMethod).ToString();
			else if (eMethod < 61)
				sRetVal = "IDtmOnlineParameter:" + ((eIDtmOnlineParameter)eMethod).ToString();
			else if (eMethod < 63)
				sRetVal = "IDtmParameter:" + ((eIDtmParameter)eMethod).ToString();
			else if (eMethod < 67)
				sRetVal = "IFdtCommunicationEvents:" + ((eIFdtCommunicationEvents)eMethod).ToString();
			else if (eMethod < 68)
				sRetVal = "IFdtCommunicationEvents2:" + ((eIFdtCommunicationEvents2)eMethod).ToString();
			else if (eMethod < 72)
				sRetVal = "IFdtEvents:" + ((eIFdtEvents)eMethod).ToString();
			else if (eMethod < 74)
				sRetVal = "IDtmHardwareIdentification:" + ((eIDtmHardwareIdentification)eMethod).ToString();
			else if (eMethod < 77)
				sRetVal = "IFdtChannel:" + ((eIFdtChannel)eMethod).ToString();
			else if (eMethod < 80)
				sRetVal = "IFdtChannelActiveXInformation:" + ((eIFdtChannelActiveXInformation)eMethod).ToString();
			else if (eMethod < 82)
				sRetVal = "IFdtFunctionBlockData:" + ((eIFdtFunctionBlockData)eMethod).ToString();
			else if (eMethod < 84)
				sRetVal = "Responce:" + ((eResponce)eMethod).ToString();
			else
				sRetVal = "NrOfMethods:" + ((eNrOfMethods)eMethod).ToString();

			return sRetVal;
		}

		#endregion
	}
	#endregion
}
