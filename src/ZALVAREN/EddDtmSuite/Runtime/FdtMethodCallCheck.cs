/*
 * Decides, from a fixed table, whether an FDT interface method given by an integer id may be
 * called while an object is in a given FdtStates value, and writes a debug line when it may not.
 * The table is a static bool matrix with one row per method id (0 to 83) and one column per listed
 * state. The private constructor fills it through SetPossibleState, which maps each state to its
 * column with ReverseFind. CheckFdtState is the only entry point: it builds the single instance on
 * first use, looks up the column, reads the cell and, on a miss, names the method through
 * GetMethodName.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
	#region FdtMethodCallCheck
	using static ZALVAREN.EddDtmSuite.Runtime.FdtInterface.FdtTypes;

	/// <summary>
	/// This class contains the information about the calling sequence of the fdt interface methods.
	/// It is used in debug mode to check if all interfaces are used in the correct sequence.
	/// </summary>
	public class FdtMethodCallCheck
	{
		#region constructors and destructors

		/// <summary>
		/// Single instance created lazily by CheckFdtState. Its only job is to run the constructor
		/// once, which fills the static tables, so both tables stay null until the first check.
		/// </summary>
		private static FdtMethodCallCheck m_checkFdtState;

		/// <summary>
		/// Private, so the tables are only built through CheckFdtState. The fields it writes are
		/// static, so each run rebuilds both tables from scratch.
		/// </summary>
		private FdtMethodCallCheck()
		{
			// The order of this array sets the column index of each state in baPossibleStates: up
			// is column 0, running column 4, configured column 5 and zombie column 11. Filling and
			// lookup both go through ReverseFind on this same array, so a reordering stays
			// consistent.
			eaFdtStatesToArrayPos = new FdtStates[] { 
				FdtStates.up,
				FdtStates.new_created,
				FdtStates.new_enabled,
				FdtStates.existing_created,
				FdtStates.running,
				FdtStates.configured,
				FdtStates.communication_set,
				FdtStates.going_online,
				FdtStates.online,
				FdtStates.going_offline,
				FdtStates.destroyed,
				FdtStates.zombie,
			};
			// The 84 rows cover method ids 0 through 83. Every cell starts false, so a method and
			// state pair is allowed only if a SetPossibleState call below marks it.
			baPossibleStates = new bool[84, eaFdtStatesToArrayPos.Length];

			// IPersist
			SetPossibleState(0, FdtStates.up, FdtStates.zombie);
			// Rows 0, 1 and 4 allow only the first and last listed states, up and zombie, so these
			// calls are rejected in every state in between.
			SetPossibleState(1, FdtStates.up, FdtStates.zombie);
			// Rows 2 and 3 need a configured object or one in a communication state. They are
			// rejected in up, running and the creation states.
			SetPossibleState(2, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(3, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(4, FdtStates.up, FdtStates.zombie);

			// IDtm
			SetPossibleState(5, FdtStates.new_created, FdtStates.existing_created);
			// Most IDtm rows here list a single state. For example, row 7 passes only in running
			// and is rejected once the object is configured.
			SetPossibleState(6, FdtStates.new_enabled);
			SetPossibleState(7, FdtStates.running);
			SetPossibleState(8, FdtStates.configured);
			SetPossibleState(9, FdtStates.communication_set);
			SetPossibleState(10, FdtStates.configured);
			// Row 11 is one of the few rows that accept up and destroyed, alongside new_enabled
			// and configured.
			SetPossibleState(11, FdtStates.up, FdtStates.new_enabled, FdtStates.configured, FdtStates.destroyed);
			SetPossibleState(12, FdtStates.new_enabled, FdtStates.running, FdtStates.configured, FdtStates.communication_set, FdtStates.online);
			SetPossibleState(13, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(14, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(15, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(16, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtm2
			SetPossibleState(17, FdtStates.new_created, FdtStates.existing_created);
			SetPossibleState(18, FdtStates.new_enabled, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtmActiveXInformation
			SetPossibleState(42, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(43, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtmApplication
			SetPossibleState(45, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			// The order of calls in the constructor does not matter. Each call only sets cells to
			// true and never clears them, so filling row 45 before row 44 gives the same table.
			SetPossibleState(44, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtmChannel
			SetPossibleState(46, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtmDocumentation
			SetPossibleState(47, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtmDiagnosis
			SetPossibleState(48, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(49, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(50, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(51, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtmInformation, IDtmInformation2
			SetPossibleState(54, FdtStates.new_enabled, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(55, FdtStates.new_enabled, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtmImportExport
			SetPossibleState(53, FdtStates.configured);
			SetPossibleState(52, FdtStates.configured);

			// IDtmOnlineDiagnosis
			SetPossibleState(56, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(57, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtmOnlineParameter
			SetPossibleState(59, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(60, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(58, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtmParameter
			SetPossibleState(61, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(62, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtmHardwareIdentification
			SetPossibleState(73, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(72, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IFdtCommunicationEvents, IFdtCommunicationEvents2
			SetPossibleState(63, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(64, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(65, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(66, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(67, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IFdtEvents
			SetPossibleState(68, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(69, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(70, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(71, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IFdtChannel, IFdtChannelActiveXInformation
			SetPossibleState(74, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(75, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(76, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(77, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(78, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(79, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IFdtChannelSubTopology, IFdtChannelSubTopology2
			SetPossibleState(19, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(20, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			// Row 21 needs a communication state, while its neighbouring rows 19, 20 and 22 to 24
			// also accept running and configured.
			SetPossibleState(21, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(22, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(23, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(24, FdtStates.running, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IFdtChannelScan
			SetPossibleState(25, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(26, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IFdtCommunication
			SetPossibleState(27, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(28, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(29, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(30, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			// Row 31 is the only row in this group that also accepts configured.
			SetPossibleState(31, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(32, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(33, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(34, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IFdtFunctionBlockData
			SetPossibleState(80, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(81, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtmSingleInstanceDataAccess
			SetPossibleState(35, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(36, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(37, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// IDtmSingleDeviceDataAccess
			SetPossibleState(38, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(39, FdtStates.configured, FdtStates.going_offline, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(40, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);
			SetPossibleState(41, FdtStates.online, FdtStates.going_online, FdtStates.communication_set);

			// Responce
			SetPossibleState(82, FdtStates.going_offline, FdtStates.going_online);
			// Rows 82 and 83 accept only the two transitional states, going_online and
			// going_offline. They are rejected once online is reached or the object is back in
			// configured.
			SetPossibleState(83, FdtStates.going_offline, FdtStates.going_online);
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
			// Preconditions: eMethod must lie in 0 to 83, and eStatus must be one of the twelve
			// states in eaFdtStatesToArrayPos. Otherwise an index into baPossibleStates is out of
			// range and the array access throws IndexOutOfRangeException.
			bool bRetVal;
			// Lazy creation. The constructor fills the static tables, so the first call pays for
			// building all 84 rows.
			if (m_checkFdtState == null)
			{
				m_checkFdtState = new FdtMethodCallCheck();
			}

			// Worked example: CheckFdtState(7, FdtStates.configured) finds configured at column 5.
			int i = m_checkFdtState.ReverseFind(eStatus, eaFdtStatesToArrayPos);

			// Continuing the example: row 7 has only column 4 (running) set, so cell [7,5] is
			// false and the else branch logs and returns false.
			if (baPossibleStates[eMethod, i])
			{
				bRetVal = true;
			}
			else
			{
				// Debug.WriteLine is only compiled in when DEBUG is defined. In other builds a
				// rejected call returns false without output, but the return value is the same.
				System.Diagnostics.Debug.WriteLine("Method " + GetMethodName(eMethod) + " can't start in state \""
					+ eStatus.ToString() + "\"");
				bRetVal = false;
			}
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
			// Scans from index 0 upward and returns the first match. Each state appears once in
			// the state array, so the first match is the only one.
			for (int i = 0; i < iaArray.Length; i++)
			{
				if (iaArray[i] == iArrayValue)
				{
					return i;
				}
			}
			// -1 means the value was not found. SetPossibleState skips it, while CheckFdtState
			// uses it directly as an index.
			return -1;
		}

		/// <summary>
		/// Set the state that a fdtmethod can be called.
		/// </summary>
		/// <param name="iMethod">The fdtmethod.</param>
		/// <param name="eaStates">the states which are allowed for this method.</param>
		protected void SetPossibleState(int iMethod, params FdtStates[] eaStates)
		{
			int i;
			// Duplicate states in eaStates just set the same cell twice. An empty list leaves the
			// row all false, so that method is rejected in every state.
			foreach (FdtStates iState in eaStates)
			{
				i = this.ReverseFind(iState, eaFdtStatesToArrayPos);
				// A state missing from the column array is ignored without any message, so passing
				// one adds nothing to the row.
				if (i >= 0)
				{
					// iMethod is not range-checked. A value outside 0 to 83 makes this array
					// access throw IndexOutOfRangeException.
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
		/// Turns a method id into "Interface:member" text for the debug message by testing the id
		/// against ascending upper bounds. The first bound the id falls below picks the enum it is
		/// cast to. Example: id 20 is not below 5, 17 or 19 but is below 24, so the result is
		/// "IFdtChannelSubTopology:" plus the name of value 20 in eIFdtChannelSubTopology. If that
		/// enum has no member with that value, Enum.ToString gives the number itself.
		/// </summary>
		private static string GetMethodName(int eMethod)
		{
			string sRetVal = "ERROR";
			// Each test relies on the earlier branches having excluded lower ids, so a new range
			// must go in sorted position. Negative ids land in this first branch, and ids of 84 or
			// more reach the final else and are cast to eNrOfMethods.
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
