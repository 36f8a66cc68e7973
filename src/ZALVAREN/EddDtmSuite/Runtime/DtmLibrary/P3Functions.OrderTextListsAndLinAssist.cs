using System;
using System.IO;
using System.Xml;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// Class for your device specific DTM functions
	/// </summary>
	public partial class P3Functions : DtmMethodsBase
	{
		public P3Functions()
		{
		}

		#region p3

		/// <summary>
		/// Maximum number of lines in the order order text
		/// </summary>
		public int MaxOrderTextRows
		{
			get
			{
				return 20; // 20 lines are possible, value can be customized
			}
		}

		/// <summary>
		/// Delete all existent order text lines
		/// </summary>
		/// <param name="docP3">P3 XML document</param>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public void DeleteOrderText(XmlDocument docP3)
		{
			// Nodes are gathered first and removed afterwards so that the XmlNodeList being
			// enumerated is not changed during the foreach.
			ArrayList deleteNodes = new ArrayList();
			// Only the first Device node is cleared; the document must contain
			// ServiceDTM3/Devices/Device or the foreach throws on null.
			XmlNode devices = docP3.SelectSingleNode("ServiceDTM3/Devices/Device");

			foreach(XmlNode OrderTextNode in devices.SelectNodes("OrderText"))
			{
				deleteNodes.Add(OrderTextNode);
			}

			for(int i = 0; i < deleteNodes.Count; i++)
			{
				devices.RemoveChild((XmlNode)deleteNodes[i]);
			}
		}

		/// <summary>
		/// Contains the index off the order text Pointer
		/// </summary>
		/// <param name="docP3">P3 XML document</param>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public void AddOrderTextPointer(XmlDocument docP3, string devTypeId)
		{
			// Add Order Text information
			XmlElement parameterElem = docP3.CreateElement("Parameter");

			// Set attributes
			parameterElem.SetAttribute("id", "NameOrderTextPointer.TextPointer");
			// The index depends on the device type, so the same structure can sit at a different
			// index on other device types.
			parameterElem.SetAttribute("index", Vvo3IndexNo(Vvo3Struct.NameOrderTextPointer, devTypeId).ToString());
			parameterElem.SetAttribute("subIndex", "1");
			parameterElem.SetAttribute("dataType", "VU8");
			parameterElem.SetAttribute("value", "0");
			parameterElem.SetAttribute("source", "zalvaren");
			parameterElem.SetAttribute("textDE", "Sensormerkmale Textpointer");
			parameterElem.SetAttribute("textEN", "Sensor details textpointer");

			// Append element to document
			docP3.SelectSingleNode("ServiceDTM3/Devices/Device").AppendChild(parameterElem);

			// Add Order Text information
			parameterElem = docP3.CreateElement("Parameter");

			// Set attributes
			parameterElem.SetAttribute("id", "ValueOrderTextPointer.TextPointer");
			parameterElem.SetAttribute("index", Vvo3IndexNo(Vvo3Struct.ValueOrderTextPointer, devTypeId).ToString());
			parameterElem.SetAttribute("subIndex", "1");
			parameterElem.SetAttribute("dataType", "VU8");
			parameterElem.SetAttribute("value", "0");
			parameterElem.SetAttribute("source", "zalvaren");
			parameterElem.SetAttribute("textDE", "Sensormerkmale Textpointer");
			parameterElem.SetAttribute("textEN", "Sensor details textpointer");

			// Append element to document
			docP3.SelectSingleNode("ServiceDTM3/Devices/Device").AppendChild(parameterElem);
		}

		/// <summary>
		/// Add an order text element to a given device
		/// </summary>
		/// <param name="docP3">P3 document</param>
		/// <param name="text">Order Text</param>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public void AddOrderText(XmlDocument docP3, string name, int cnt, string text, string devTypeId)
		{
			// Add Order Text
			XmlElement oTextElem = docP3.CreateElement("OrderText");

			// Set attributes
			oTextElem.SetAttribute("id", name);
			// Only these two ids get an index attribute; any other name yields an OrderText
			// element without an index.
			if(name == "PartialNameOrderText")
				oTextElem.SetAttribute("index", Vvo3IndexNo(Vvo3Struct.PartialNameOrderText, devTypeId).ToString());
			if(name == "PartialValueOrderText")
				oTextElem.SetAttribute("index", Vvo3IndexNo(Vvo3Struct.PartialValueOrderText, devTypeId).ToString());
			// The number attribute carries the position within its column, so callers must pass
			// the counters in sequence.
			oTextElem.SetAttribute("number", cnt.ToString());
			oTextElem.SetAttribute("value", text);
			oTextElem.SetAttribute("source", "zalvaren");
			oTextElem.SetAttribute("textDE", "Sensormerkmale");
			oTextElem.SetAttribute("textEN", "Sensor details");

			// Append element to document
			docP3.SelectSingleNode("ServiceDTM3/Devices/Device").AppendChild(oTextElem);
		}

		/// <summary>
		/// Create the order text table
		/// </summary>
		/// <param name="docP3">p3 xml document</param>
		/// <param name="col0">order text of the first column</param>
		/// <param name="col1">order text of the second column</param>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("AddOrderText")]
		public void AddOrderTextTable(XmlDocument docP3, string[] col0, string[] col1, string devTypeId)
		{
			string tempString0;
			string tempCharString;
			string charString;

			int countCharString;
			int countOrderTextLines;

			countCharString = 0;

			tempString0 = col0[0];
			// Rows are read up to MaxOrderTextRows, so col0 must hold at least that many entries
			// unless an empty row stops the loop earlier; a shorter array throws
			// IndexOutOfRangeException. A null row throws on its Length check.
			for(int iString = 0; iString < MaxOrderTextRows; iString++)
			{
				bool dummy = false;
				charString = col0[iString];
				// At most 100 pieces per row, which covers rows of up to 1782 characters; longer
				// rows are cut off without error.
				for(int iChar = 0; iChar < 100; iChar++)
				{
					tempCharString = "";
					if(dummy)
					{
						break;
					}

					// Rows are cut into pieces of at most 18 characters. A 40-character row gives
					// pieces of 18, 18 and 4, numbered on in sequence. The piece shorter than 18
					// characters ends the row.
					if(charString.Length < 18)
					{
						tempCharString = charString;
						charString = "";
						dummy = true;
					}
					else if(charString.Length == 18)
					{
						tempCharString = charString;
						charString = "";
					}
					else if(charString.Length > 18)
					{
						tempCharString = charString.Substring(0, 18);
						charString = charString.Remove(0, 18);
					}

					AddOrderText(docP3, "PartialNameOrderText", countCharString, tempCharString, devTypeId);
					// The number runs on across rows, so it identifies the fragment's place in the
					// whole column, not within its row.
					countCharString++;
				}

				// Reached only after the first row has been split, so an empty col0[0] still
				// writes one empty fragment before the loop stops.
				if(tempString0 == "")
					break;
				// The value tested next round comes from the row just handled, not the next row,
				// so the loop stops one row after an empty row has itself been written as an empty
				// fragment.
				tempString0 = col0[iString];
			}

			// A closing empty fragment always follows the name column, so its entries end in an
			// empty value.
			AddOrderText(docP3, "PartialNameOrderText", countCharString, "", devTypeId);

			// The value column is numbered from zero again, on its own and apart from the name
			// column.
			countCharString = 0;

			tempString0 = col1[0];
			// Same splitting and stopping rules as the name column; col1 has the same length
			// requirement.
			for(int iString = 0; iString < MaxOrderTextRows; iString++)
			{
				bool dummy = false;
				charString = col1[iString];
				for(int iChar = 0; iChar < 100; iChar++)
				{
					tempCharString = "";
					if(dummy)
					{
						break;
					}

					if(charString.Length < 18)
					{
						tempCharString = charString;
						charString = "";
						dummy = true;
					}
					else if(charString.Length == 18)
					{
						tempCharString = charString;
						charString = "";
					}
					else if(charString.Length > 18)
					{
						tempCharString = charString.Substring(0, 18);
						charString = charString.Remove(0, 18);
					}

					AddOrderText(docP3, "PartialValueOrderText", countCharString, tempCharString, devTypeId);
					countCharString++;
				}

				if(tempString0 == "")
					break;
				tempString0 = col1[iString];
			}

			// Closing empty fragment for the value column, matching the one written for the name
			// column.
			AddOrderText(docP3, "PartialValueOrderText", countCharString, "", devTypeId);
		}

		/// <summary>
		/// Create a list for the namur categories 
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
    [DtmFunction("Auswahlmöglichkeiten der Namur Statuskategorieen")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    public SelectionList NamurStateCategoryList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();
			list.Size = "3";

			list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("alpha_sId_200")));
			list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("alpha_sId_451")));
			list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("bravo_sId_23")));

			return list;
		}

		/// <summary>
		/// Create a list with all possible ident numbers for this device
		/// </summary>
		/// <param name="args">DDEDeviceArgument object of the device</param>
		/// <returns>SelectionList with all possible PA parameter</returns>
    [DtmFunction("Auswahl Profibus Ident Number")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    [DDExportableFieldbusType(DDExportableFieldbusType.Types.PROFIBUS)]
    public virtual SelectionList PbIdentNumberSelector(DtmMethodArgument arg)
    {
      return null;
    }

    /// <summary>
    /// Create a list for all available Echo Curve Storage types 
    /// </summary>
    /// <param name="args">DDEDeviceArgument object of the device</param>
    /// <returns>SelectionList with all possible Echo Curve Storage Types</returns>
    [DtmFunction("Auswahlliste für den Kurventyp Echokurven speichern")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    public virtual SelectionList EchoCurveStorageStoreCurveCurveTypeList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("foxtrot_sId_134")));
      list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("alpha_sId_624")));
      list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("charlie_sId_220223_115957")));
      list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("charlie_sId_220223_115957")));
      list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("charlie_sId_220223_115957")));
      list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("charlie_sId_220223_115957")));
      list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("charlie_sId_220223_115957")));

      return list;
    }

    /// <summary>
    /// Create the unit list for the linearization assistent and the pressure assistent
    /// </summary>
    /// <param name="arg">DtmMethodArgument object of the device</param>
    /// <returns>SelectionList</returns>
    [DtmFunction("Auswahlliste für die Skalierungseinheit im Linearisierungsassistenten")]
    [UsedVariables("")]
    [UsedFunctions("GetLinAssistModeParameter")]
    [DDExportableList]
    public virtual SelectionList LinAsssistentScalingUnitList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      // hart_dtm_algorithm_value.generic.hart code unit class = Volume Flow Rate Units 000576
      int[] unitsHart = new int[1];

      ZalvarenSubDeviceId ids = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

      // The wizard mode stored in the variable found by GetLinAssistModeParameter selects the
      // units offered.
      int modeMethod; // 0 = Berechung, 1 = Tabelle, 2 = Auslitern, 3 = Import

      modeMethod = GetLinAssistModeParameter(arg).ValueInt;

      switch(modeMethod)
      {
        // Mode 0 and mode 3, and any other value, keep the one-element array, whose single entry
        // is 0 by default, so one entry for HART code 0 is offered.
        case 0:
          //Berechnung
          break;
        case 1:
          //Tabelle Drucktransmitter
          unitsHart = new int[7] { 41, 236, 43, 113, 40, 112, 46 };
          break;
        case 2:
          //Tabelle Füllstand/Volumen => Liter
          unitsHart = new int[] {  61, 62, 63, 60, 64, 65, //Flow
            41, 236, 43, 113, 40, 112, //Pressure
            46, 24, 17, 138, 25, 73, 28, 131, 19, 29, 80, 81, 82, 22, 16, 136, 235, 23, 26, 15, 130, 27, 132, 133, 134, 135, 137, 18, 30, 31}; //Volume
          break;
      }

      // The array is filtered before the list is built, so items follow its order after filtering.
      unitsHart = CheckSiLimited(unitsHart, arg);

      UnitList unitList = new UnitList(UnitList.Table.HART);

      // hart code
      for(int i = 0; i < unitsHart.Length; i++)
      {
        // Item values are converted from HART codes to the unit code of the current context; the
        // displayed text comes from the HART table.
        list.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(unitsHart[i], arg.Context).ToString(), unitList.Unit(unitsHart[i])));
      }


      return list;
    }

    /// <summary>
    /// Create a list of values for the led brightness for ring devices
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>SelectionList</returns>
    [DtmFunction("Geräte mit Leuchtring: Liste für Helligkeit LED-Leuchtring")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    public SelectionList LedDimValueList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Size = "1";

      // Eleven steps from 0 to 100 percent in tens; value and text use the same number.
      for(int i = 0; i <= 10; i++)
      {
        int iValue = i * 10;

        list.Items.Add(new SelctionListItem(iValue.ToString(), iValue.ToString() + "%"));
      }

      return list;
    }

    /// <summary>
    /// Create a list of values for the switching style for ring devices
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>SelectionList</returns>
    [DtmFunction("Geräte mit Leuchtring: Liste für Signalisierung")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    public virtual SelectionList SignalisationStyleList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Size = "1";

      list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("charlie_sId_180515_100956")));
      list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("charlie_sId_180515_101114")));

      return list;
    }

		/// <summary>
		/// Create a list of values for the bustyps
		/// </summary>
		/// <param name="arg"></param>
		/// <returns>SelectionList</returns>
		[DtmFunction("Liste des Geräte-Bustyps")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    public SelectionList BusTypeIdList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6178")));
      list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1114")));
      list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("bravo_sId_492")));
      list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("1116")));
      list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("alpha_sId_111011_080919")));
      list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("charlie_sId_190718_140713")));
      list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("charlie_sId_211215_104414")));
      list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("charlie_sId_221129_155206")));
      list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("delta_sId_250512_085652")));

      return list;
    }

    /// <summary>
    /// List of all possible approvals for the attached device
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Auswahlmöglichkeit für die möglichen Zulassungen des angeschlossenen Gerätes")]
    [UsedVariables("")]
    [UsedFunctions("ProofAssistApprovalModeSilVisible,ProofAssistApprovalModeWhgVisible,ProofAssistApprovalModeSilWhgVisible")]
    public SelectionList ProofAssistApprovalModeList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("charlie_sId_210923_101505")), ProofAssistApprovalModeSilVisible, arg);  // SIL 
      list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("charlie_sId_210923_101535")), ProofAssistApprovalModeWhgVisible, arg); // WHG
      list.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("charlie_sId_210923_101613")), ProofAssistApprovalModeSilWhgVisible, arg); // WHG und SIL


      // Items whose visibility function returns false are dropped; the list's GenerateMaxEnumList
      // setting controls how this filtering behaves.
      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

    /// <summary>
    /// Possible proof modes for a device with SIL-Qualification 
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Auswahlmöglichkeit für die möglichen Überprüfungen für Geräte mit SIL-Qualifikation")]
    [UsedVariables("ProofAssist_ApprovalMode")]
    [UsedFunctions("")]
    public virtual SelectionList ProofAssistModeList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      return list;
    }
    /// <summary>
    /// Auswahlliste des aktuell aktiven Simulations
    /// </summary>
    /// <param name="arg">DtmMethodArgument object of the device</param>
    /// <returns>SelectionList</returns>
    [DtmFunction("Anzeige der aktiven Simulation auf Seiten Simulation der Fehlerströme")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public SelectionList ProofAssistSimulationActiveList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("charlie_sId_211001_075101")));
      list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("charlie_sId_211001_075017")));

      return list;
    }


    /// <summary>
    /// Create a list of values for the significance of the byte for devices with profibus or modbus 
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>SelectionList</returns>
    [DtmFunction("Byte-Reihenfolge Big Endian (ABCD), Middle Endian(CDAB or BADC), Little Endian(DCBA)")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    [DDExportableFieldbusType(DDExportableFieldbusType.Types.Modbus)]
    public SelectionList FloatingPointFormatList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();
      list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("alpha_sId_110927_151942")));
      list.Items.Add(new SelctionListItem("1", "CDAB"));
      list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("alpha_sId_110927_152025")));
      list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("alpha_sId_110927_152212")));

      return list;
    }

    /// <summary>
    /// Create a list of values for the baudrate
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>SelectionList</returns>
    [DtmFunction("Rs232Baudrate")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    [DDExportableFieldbusType(DDExportableFieldbusType.Types.Modbus)]
    public SelectionList Rs232BaudrateList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem(1200, "1200"));
      list.Items.Add(new SelctionListItem(2400, "2400"));
      list.Items.Add(new SelctionListItem(4800, "4800"));
      list.Items.Add(new SelctionListItem(9600, "9600"));
      list.Items.Add(new SelctionListItem(19200, "19200"));
      list.Items.Add(new SelctionListItem(38400, "38400"));
      list.Items.Add(new SelctionListItem(57600, "57600"));

      return list;
    }

    /// <summary>
    /// Create a list of values for the databits
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>SelectionList</returns>
    [DtmFunction("Rs232DataBits")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    [DDExportableFieldbusType(DDExportableFieldbusType.Types.Modbus)]
    public SelectionList Rs232DataBitsList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem(7, "7"));
      list.Items.Add(new SelctionListItem(8, "8"));

      return list;
    }

    /// <summary>
    /// Create a list of values for the parity
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>SelectionList</returns>
    [DtmFunction("Rs232Parity")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    [DDExportableFieldbusType(DDExportableFieldbusType.Types.Modbus)]
    public SelectionList Rs232ParityList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("31011")));
      list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("31012")));
      list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6178")));

      return list;
    }

    /// <summary>
    /// Create a list of values for the StoppBits
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>SelectionList</returns>
    [DtmFunction("Rs232StoppBits")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    [DDExportableFieldbusType(DDExportableFieldbusType.Types.Modbus)]
    public virtual SelectionList Rs232StoppBitsList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem(1, "1"));
      list.Items.Add(new SelctionListItem(2, "2"));

      return list;
    }

    /// <summary>
    ///  Create a list of values for the selectable levelmaster measurement values 
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>SelectionList</returns>
    [DtmFunction("Levelmaster: Anzahl Messwerte")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    [DDExportableFieldbusType(DDExportableFieldbusType.Types.Modbus)]
    public SelectionList LevelMasterValuesList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();
      list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("charlie_sId_200403_133651")));
      list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("charlie_sId_200403_133746")));


      return list;
    }

    /// <summary>
    ///  Create a list of values for the decimal places used for the calculated measurement values in levelmaster 
    /// </summary>
    /// <returns>SelectionList</returns>
    [DtmFunction("Nachkommastellen Summenzähler")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    [DDExportableFieldbusType(DDExportableFieldbusType.Types.Modbus)]
    public SelectionList LevelMasterDecimalPlaces()
    {
      SelectionList list = new SelectionList();
      list.Items.Add(new SelctionListItem("0", "#########"));
      list.Items.Add(new SelctionListItem("1", "########.#"));
      list.Items.Add(new SelctionListItem("2", "#######.##"));
      list.Items.Add(new SelctionListItem("3", "######.###"));
      list.Items.Add(new SelctionListItem("4", "#####.####"));


      return list;
    }

    /// <summary>
    /// Create a list of values Open Register 
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>SelectionList</returns>
    [DtmFunction("Auswahl für die Anzeige Registertabelle")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableFieldbusType(DDExportableFieldbusType.Types.Modbus)]
    public SelectionList OpenRegisterList(DtmMethodArgument arg)
    {
      String filename;
      FileInfo fileInfo;

      SelectionList list = new SelectionList();

      XmlDocument docModbusRegister = new XmlDocument();
      // With no resolver set, Load does not fetch external DTDs or entities named in the file.
      docModbusRegister.XmlResolver = null;

      // Xml document ModbusRegister
      filename = System.IO.Path.Combine(arg.Context.DtmPath, @"xml\ModbusRegister.xml");
      fileInfo = new FileInfo(filename);

      // A missing register file yields an empty list rather than an error.
      if(fileInfo.Exists)
      {

        docModbusRegister.Load(filename);

        if(docModbusRegister.DocumentElement != null)
        {
          // The running number counts only visible areas, so the numbers shown stay gapless when
          // areas are hidden.
          int i = 1;
          foreach(XmlElement registerAreaNode in docModbusRegister.SelectNodes("/ModbusRegister/RegisterTypes/RegisterType/RegisterAreas/RegisterArea"))
          {
            // Areas are shown unless visible is exactly "0"; a missing attribute counts as
            // visible.
            if(registerAreaNode.GetAttribute("visible") != "0")
            {
              String txt = arg.Dictionary.Text("alpha_sId_110921_081335", i.ToString() + " " + registerAreaNode.GetAttribute("name"));
              // A missing or non-numeric id attribute makes int.Parse throw FormatException.
              int registerAreaId = int.Parse(registerAreaNode.GetAttribute("id"));
              // The register type is the grandparent, because areas sit inside a RegisterAreas
              // node under each RegisterType.
              int registerTypeId = int.Parse(((registerAreaNode.ParentNode.ParentNode) as XmlElement).GetAttribute("id"));

              // Packs the register type id in the upper 16 bits and the area id in the lower 16
              // bits; type 3 with area 5 gives 3 << 16 | 5 = 196613. Area ids above 0xFFFF would
              // spill into the type bits.
              int key = (registerTypeId << 16) | registerAreaId;

              list.Items.Add(new SelctionListItem(key, txt));
              i++;
            }
          }
        }
      }

      return list;
    }

    /// <summary>
    /// Create a list of values HART Einheit Export
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>SelectionList</returns>
    [DtmFunction("Gesamte HART/Profibus Einheitenliste für XCOM exportieren")]
    [UsedVariables("")]
    [UsedFunctions("UnitList.GetUnitCodeFromHart")]
    [DDExportableUnitList]
    public SelectionList CompleteFieldbusUnitList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();
      list.Size = "2";

      UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

      // All 256 one-byte HART codes are exported; codes that map to the same unit code appear more
      // than once.
      for(int code = 0; code <= 0xFF; code++)
      {
        int Code = UnitList.GetUnitCodeFromHart(code, arg.Context.TypeData.UnitTableSelection);

        list.Items.Add(new SelctionListItem(Code, unitList.Unit(Code)));
      }

      return list;
    }
    #endregion
		#region Linearisierungsassistent

		/// <summary>
    /// Function to control the direction of the linearization assistant
    /// </summary>
    /// <param name="arg">DTM method argument with return value</param>
    /// <returns>true to stay on the checked page, false to move to the nearest page</returns>
    [DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite betreten wird.")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public virtual bool LinAssistBranchAction(DtmMethodArgument arg)
    {
      // Returns true only for a page name that one of the branches below accepts; any other page
      // or target stays disabled.
      bool isEnabled = false;
      switch(arg.WizardData.Name)
      {
        case "LinAssist_LinSelection": //Auswahl Berechnung/Tabelle/Auslitern
          if("LinAssistentMeasuredVariable" == arg.ValueToCheck) isEnabled = IsLinAssistMeasuredVariable(arg);
          if("LinAssist_Calc_VesselType" == arg.ValueToCheck) isEnabled = IsLinAssistCalculation(arg);
          if("LinAssist_Gauge_Mode" == arg.ValueToCheck) isEnabled = IsLinAssistGaugingLitres(arg);
          if("LinAssist_ImportTable" == arg.ValueToCheck) isEnabled = IsLinAssistImport(arg);

          // The tank table page can always follow the selection page, whatever mode is chosen.
          if("LinAssistentTankTable" == arg.ValueToCheck) isEnabled = true;
          break;
        case "LinAssist_Calc_VesselType": //Berechnung Vessel Type
          if("LinAssist_Calc_Segment" == arg.ValueToCheck) isEnabled = CheckNextPageLinAssistSegments(arg);
          // Exactly one of the segment page and the size page is enabled, since they use the same
          // test negated.
          if("LinAssist_Calc_VesselSize" == arg.ValueToCheck) isEnabled = !CheckNextPageLinAssistSegments(arg);
          break;
        case "LinAssist_Calc_VesselSize": //Berechnung Calc Geometrie Tank
          if("LinAssist_Calc_UpperEnd" == arg.ValueToCheck) isEnabled = CheckNextPageLinAssistStLyTank(arg);
          if("LinAssist_Calc_Table" == arg.ValueToCheck) isEnabled = true;
          break;
        case "LinAssist_Calc_Table"://Berechnung Calc Tabelle   
          if("LinAssist_Calc_EmptyDistance" == arg.ValueToCheck) isEnabled = CheckNextPageLinAssistCalcEmptyDistance(arg);
          if("LinAssist_Calc_HorizontalTankLevel" == arg.ValueToCheck) isEnabled = CheckNextPageLinAssistCalcHorizontalTankLevel(arg);
          break;
        case "LinAssistentMeasuredVariable": // Abgleicheinheit (Datum, Druck, Flow) 
          if("LinAssist_Gauge_Mode" == arg.ValueToCheck) isEnabled = IsLinAssistGaugingLitres(arg);
          if("LinAssistentScaling" == arg.ValueToCheck) isEnabled = true;
          break;
        case "LinAssist_Gauge_Mode": // Auslitern, ggf. erneut auslitern 
          // Gauge mode 0 continues to scaling and 1 to the gauge table; any other value enables
          // neither.
          if("LinAssistentScaling" == arg.ValueToCheck) isEnabled = arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 0;
          if("LinAssist_Gauge_Table" == arg.ValueToCheck) isEnabled = arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 1;
          break;
        case "LinAssistentScaling": // Abgleich
          if("LinAssistentEmptyDistance" == arg.ValueToCheck) isEnabled = IsLinAssistGaugingLitres(arg);
          if("LinAssistentTankTable" == arg.ValueToCheck) isEnabled = true;
          break;
        case "LinAssistentEmptyDistance": // Leerdistanz
          if("LinAssist_Gauge_Table" == arg.ValueToCheck) isEnabled = IsLinAssistGaugingLitres(arg);
          if("LinAssistentFadingOutRange" == arg.ValueToCheck) isEnabled = true;
          break;

      }
      return isEnabled;
    }


    /// <summary>
    /// Helpmethod for use linearisation method over different variables 
    /// </summary>
    /// <returns>InstanceVariable</returns>
    [DtmFunction("Linearisierungsassistent Berechnungsassistent ausgewählt")]
    [UsedVariables("LinAssistentMode,LinAssist_LinSelection")]
    [UsedFunctions("")]
    public InstanceVariable GetLinAssistModeParameter(DtmMethodArgument arg)
    {
      // LinAssistentMode is preferred and LinAssist_LinSelection is used only when the first does
      // not exist; if neither exists the callers reading ValueInt throw NullReferenceException.
      InstanceVariable varModeLinAsssistent = arg.Variables.GetVariable("LinAssistentMode"); // P3B
      
      if(varModeLinAsssistent == null)
      {
        varModeLinAsssistent = arg.Variables.GetVariable("LinAssist_LinSelection");
      }
      return varModeLinAsssistent;
    }

    /// <summary>
    /// Linearisierungsassistent linearisierung über Berechnung
    /// </summary>
    /// <param name="arg">DTM method argument with return value</param>
    /// <returns>true -modus Berechnung, false - ein anderer Modus</returns>
    [DtmFunction("Linearisierungsassistent Berechnungsassistent ausgewählt")]
    [UsedVariables("")]
    [UsedFunctions("GetLinAssistModeParameter")]
    public virtual bool IsLinAssistCalculation(DtmMethodArgument arg)
    {
      return GetLinAssistModeParameter(arg).ValueInt == 0;
    }

    /// <summary>
    /// Linearisierungsassistent linearisierung über Auslitern
    /// </summary>
    /// <param name="arg">DTM method argument with return value</param>
    /// <returns>true -modus Auslitern, false - ein anderer Modus</returns>
    [DtmFunction("Linearisierungsassistent Auslitern ausgewählt")]
    [UsedVariables("")]
    [UsedFunctions("GetLinAssistModeParameter")]
    public virtual bool IsLinAssistGaugingLitres(DtmMethodArgument arg)
    {
      return GetLinAssistModeParameter(arg).ValueInt == 2;
    }

    /// <summary>
    /// Linearisierungsassistent lineariserung über Import
    /// </summary>
    /// <param name="args">DDEDevice object of the device</param>
    /// <returns>true -modus Import, false - ein anderer Modus</returns>
    [DtmFunction("Linearisierungsassistent Import ausgewählt")]
    [UsedVariables("")]
    [UsedFunctions("GetLinAssistModeParameter")]
    public virtual bool IsLinAssistImport(DtmMethodArgument arg)
    {
      return GetLinAssistModeParameter(arg).ValueInt == 3;
    }

    /// <summary>
    /// Linearisierungsassistent, Seite 'Abgleicheinheit des Gerätes' anzeigen
    /// </summary>
    /// <param name="args">DDEDevice object of the device</param>
    /// <returns>true -entsprechende Applikation, false - ein anderer Applikation</returns>
    [DtmFunction("Linearisierungsassistent Seite'Abgleicheinheit des Gerätes' anzeigen")]
    [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
    [UsedFunctions("")]
    public virtual bool IsLinAssistMeasuredVariable(DtmMethodArgument arg)
    {
      return false;
    }

    /// <summary>
    /// Liegender Rundtank mit Neigungswinkel Sensoren anzeigen
    /// </summary>
    /// <param name="arg">DDEDevice object of the device</param>
    /// <returns>True - liegender rundtank mit Neigungswinkel, alle anderen false</returns>
    [DtmFunction("Seite liegender Rundtank mit Neigungswinkel Sensoren anzeigen")]
    [UsedVariables("")]
	[UsedFunctions("CheckTankCylLyInclined")]
	public bool CheckNextPageLinAssistCalcHorizontalTankLevel(DtmMethodArgument arg)
    {
      if(!IsLinAssistCalculation(arg))
        return false;      

	  if(CheckTankCylLyInclined(arg))
	  {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Zusammengesetzter Tank in liste auswählen
    /// </summary>
    /// <param name="arg">DDEDevice object of the device</param>
    /// <returns>True - Zusammengesetzter Tank, alle anderen false</returns>
    [DtmFunction("Abfrage auf Zusammengesetzter Tank")]
    [UsedVariables("LinAssist_VesselType")]
    [UsedFunctions("")]
    public bool CheckNextPageLinAssistSegments(DtmMethodArgument arg)
    {
      // Vessel type 4 is the composite tank.
      if(arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 4)
      {
        return true;// Zusammengesetzter Tank
      }
      
      return false;
      
    }

    /// <summary>
    /// Stehender u. liegender Tank welcher in der liste ausgewählt
    /// </summary>
    /// <param name="arg">DDEDevice object of the device</param>
    /// <returns>True - Stehender u. liegender  Tank, alle anderen false</returns>
    [DtmFunction("Abfrage auf Stehender u. liegender Tank")]
    [UsedVariables("LinAssist_VesselType")]
    [UsedFunctions("")]
    public bool CheckNextPageLinAssistStLyTank(DtmMethodArgument arg)
    {
      // Vessel types 1 and 2 are the upright and horizontal tanks.
      if(arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 1 || arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 2)
      {
        return true;// stehender Tank || liegender Tank
      }
      
      return false;
    }
    
    /// <summary>
    /// Neigungswinkel Sensoren blenden
    /// </summary>
    /// <param name="args">DDEDevice object of the device</param>
    /// <returns>True - Leerdistanz kann kalkuliert werden, nicht alle anderen false</returns>
    [DtmFunction("Seite Leerdistanz anzeigen")]
    [UsedVariables("")]
    [UsedFunctions("IsLinAssistCalculation,CheckTankCylLyInclined")]
    public bool CheckNextPageLinAssistCalcEmptyDistance(DtmMethodArgument arg)
    {
	  // The empty-distance page applies only to calculation mode and only when the tank is not
	  // inclined; it and the horizontal level page never show together.
	  if(!IsLinAssistCalculation(arg)) return false;

	  if(CheckTankCylLyInclined(arg)) return false;

      return true;
    }

    /// <summary>
    /// Liegender Rundtank mit Neigungswinkel
    /// </summary>
    /// <param name="args">DDEDevice object of the device</param>
    /// <returns>True - liegender rundtank mit Neigungswinkel, alle anderen false</returns>
    [DtmFunction("Liegender Rundtank mit Neigungswinkel")]
    [UsedVariables("LinAssist_VesselType,LinAssist_VesselSizeInclinationAngle")]
    [UsedFunctions("")]
    public bool CheckTankCylLyInclined(DtmMethodArgument arg)
    {
      // Any inclination other than exactly 0.0 counts as inclined; a tiny nonzero angle left by a
      // calculation still counts.
      if(arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 2 &&
        arg.Variables.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl != 0.0)
      {
        return true;//Liegender Rundtank mit Neigungswinkel
      }
     
      return false;
    }

    /// <summary>
    /// Linearisierungsassistent, in Listenabfrage zum Auslitern
    /// </summary>
    /// <param name="args">DDEDevice object of the device</param>
    /// <returns>SelectionList</returns>    
    [DtmFunction("Auswahl bei Typ Auslitern für Linearisierungskurve neu erstellen/erweitern ")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public SelectionList LinAssistGaugeModeList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2062")));
      list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("alpha_sId_131128_134944")));

      return list;
    }

    /// <summary>
    /// Die Ausblendbereiche aus den aktuellen Abgleichwerten übernehmen
    /// </summary>
    /// <param name="arg">DDEDevice object of the device</param>
    /// <returns>true if data not missing or error</returns>
    [DtmFunction("Die Ausblendbereiche aus den aktuellen Abgleichwerten übernehmen")]
    [UsedVariables("LinAssistentMode")]
    [UsedFunctions("GetParNameScalingUnit,GetLinAssistModeParameter")]
    public bool PrePageLinAssistentScaling(DtmMethodArgument arg)
    {
      // Returns false without changes when either unit variable is missing; only HART and Modbus
      // devices are then adjusted.
      if(GetParNameScalingUnit(arg) == null || !arg.Variables.Exists("LinAsssistentScalingUnit"))
      {
        return false;
      }

      if(IsHart(arg) || IsModbus(arg))
      {
        // The GetLinAssistModeParameter lookup must succeed, since the unit list read next also
        // depends on it.
        int scalingUnit = arg.Variables.GetVariable(GetParNameScalingUnit(arg)).ValueInt;

        int newScalingUnit = 0; // damit können wir die Standardeinheit bestimmen

        SelectionList list = LinAsssistentScalingUnitList(arg);

        // The current unit is kept only when it appears in the list for the current mode;
        // otherwise the result stays 0.
        foreach(SelctionListItem item in list.GetItemArray)
        {
          if(item.NumValue == scalingUnit)
            newScalingUnit = scalingUnit;
        }

        // es wurde keine gültige Einheit gefunden
        // dann bestimmen wir die Standardeinheit aus dem Modus, der "Übernehmen" statt findent

        if(newScalingUnit == 0)
        {
          int modeMethod; // 0 = Berechung, 1 = Tabelle, 2 = Auslitern, 3 = Import

          modeMethod = GetLinAssistModeParameter(arg).ValueInt;

          switch(modeMethod)
          {
            case 0:
              // hier gibt es nichts
              break;
            case 1:
              // Feld per Import wählt man SGD mbar
              newScalingUnit = 41; // mbar
              break;
            case 2:
              // Feld per Import wählt man SGD mbar            
              newScalingUnit = 41; // mbar
              break;
          }
        }

        // und diese auch auswählen
        arg.Variables.GetVariable("LinAsssistentScalingUnit").ValueInt = newScalingUnit;
      }

      return true;
    }
		#endregion
	}
}
