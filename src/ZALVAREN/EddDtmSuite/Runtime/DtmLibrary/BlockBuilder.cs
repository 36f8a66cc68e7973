/*
 * Builds device blocks from block definitions and EDD parameters. It also keeps the sensor
 * variables of element blocks (EB) and function blocks (FB) consistent when a measuring point's
 * sensor, address, serial number or device type changes. CreateBlock fills the block group in the
 * instance's InstanceVariables. The static setters SetEbSensorType and SetEbSensorTypeV2 link an
 * FB to an EB through FbSourceBlock and update the EB's sensor variables via SetEbDefaults. When
 * the link, type or device changed, they reset the FB's range and unit defaults through
 * SetMstDefaultValues or SetMstDefaultValuesMetV2. The setters pair their writes with
 * SetOfflineChanged calls, and all shared state lives in the InstanceVariables passed in.
 */
using System;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// Holds the instance variables and EDD parameter set that CreateBlock reads and writes; the
	/// static methods take their InstanceVariables as an argument instead of using these fields.
	/// </summary>
	public class BlockBuilder
	{
		/// <summary>
		/// Target of CreateBlock: supplies SubDeviceType and receives each built block in its
		/// Groups, keyed by block type.
		/// </summary>
		public InstanceVariables variables;
		/// <summary>
		/// EDD parameter set; CreateBlock looks each block parameter up here by name to get its
		/// data type and Array property.
		/// </summary>
		Parameters parameters;

	    /// <exclude/>

		public BlockBuilder(InstanceVariables variables, Parameters parameters)
		{
			this.variables = variables;
			this.parameters = parameters;
		}

        /// <summary>
        /// Diese Methode erstellt einen Block (EB, FB, AB, TB) mit den Variablen, die in dem übergebenen Block (der mit FinishBlock-Tag) stehen.
        /// In der Block-Def. sind die Parameter nach ihrer Bedeutung gruppiert (also z.B. bei einem FB in Basic, Unit, ...)
        /// Diese Methode geht alle Parameter der EDD und alle Variablen in der Block-Def. durch und wenn der Variablenname in der Block-Def.
        /// und im Parameter der EDD identisch ist, dann wird die Variabe im Block mit den Attributen Name, Datentyp, ... aus der
        /// EDD (dem Parameter) angelegt.
        /// </summary>
        /// <param name="blockNo">Block-Nummer des anzulegenden Blocks</param>
        /// <param name="blockDef">Block-Definition des anzulegenden Blocks</param>
        /// <returns> True, wenn der Block richtig angelegt wurde</returns>

        public bool CreateBlock(int blockNo, Object blockDef)
        {

          // Builds with every new variable in the allDataLoaded state; the three-argument overload
          // allows another state such as validModified, which also sets Modified to 1.
          return  CreateBlock(blockNo, blockDef, InstanceVariables.InstanceDataStatusTypes.allDataLoaded);

	
        }

		/// <summary>
		/// Returns false and leaves the groups untouched when blockDef matches none of the known
		/// definition types; otherwise stores the block in the group for its type and returns true,
		/// even if no parameter matched.
		/// </summary>
		public bool CreateBlock(int blockNo, Object blockDef, InstanceVariables.InstanceDataStatusTypes initialState)
		{
			// The block starts with only its number; the type string is filled in by whichever
			// definition check below matches.
			Block newBlock = new Block(blockNo);
			BlockParameterCollection blockParameters = null;
			// Only the last three characters of SubDeviceType are compared with each parameter's
			// DeviceTypes, e.g. "ABC123" gives "123"; a value shorter than three characters makes
			// Substring throw.
			String DevTypeStr = variables.GetVariable("SubDeviceType").ValueStr;
			DevTypeStr = DevTypeStr.Substring(DevTypeStr.Length - 3, 3);
			// The type checks are independent ifs, not else-ifs, so if an object matched several
			// definition types the last match would decide blockParameters and BlockType.
			if (blockDef is BlockDefEB)
			{
                BlockDefEB eb = blockDef as BlockDefEB;
				blockParameters = eb.GetBlockParameter();
                newBlock.BlockType = "EB";
			}	

			// TMF LINCC 121541.Spec_V1
			if (blockDef is BlockDefEbHartPMobile2)
			{
				// The mobile EB definition yields the same "EB" block type as BlockDefEB.
				BlockDefEbHartPMobile2 eb = blockDef as BlockDefEbHartPMobile2;
				blockParameters = eb.GetBlockParameter();
				newBlock.BlockType = "EB";
			}

			if (blockDef is BlockDefFB)
            {

                BlockDefFB fb = blockDef as BlockDefFB;
                blockParameters = fb.GetBlockParameter();
                newBlock.BlockType = "FB";
            }
			
			// TMF FDT/LINCC3.0.Spec_V1, 
			if (blockDef is BlockDefFBC6X) 
			{ 
				BlockDefFBC6X fb = blockDef as BlockDefFBC6X; 
				blockParameters = fb.GetBlockParameter(); 
				newBlock.BlockType = "FB"; 
			} 

			if (blockDef is BlockDefFBPMobile2)
			{
				BlockDefFBPMobile2 fb = blockDef as BlockDefFBPMobile2;
				blockParameters = fb.GetBlockParameter();
				newBlock.BlockType = "FB";
			}

			// BlockDefFailureSignalAB and BlockDefAB both produce an "AB" block.
			if (blockDef is BlockDefFailureSignalAB)
		    {
			    BlockDefFailureSignalAB ab = blockDef as BlockDefFailureSignalAB;
			    blockParameters = ab.GetBlockParameter();
			    newBlock.BlockType = "AB";
		    }
            if (blockDef is BlockDefAB)
            {
                BlockDefAB ab = blockDef as BlockDefAB;
                blockParameters = ab.GetBlockParameter();
                newBlock.BlockType = "AB";
            }
            if (blockDef is BlockDefPB)
            {
                BlockDefPB pb = blockDef as BlockDefPB;
                blockParameters = pb.GetBlockParameter();
                newBlock.BlockType = "PB";
            }
            if (blockDef is BlockDefLT)
            {
                BlockDefLT pb = blockDef as BlockDefLT;
                blockParameters = pb.GetBlockParameter();
                newBlock.BlockType = "LT";
            }
            if (blockDef is BlockDefTB)
            {
                BlockDefTB tb = blockDef as BlockDefTB;
                blockParameters = tb.GetBlockParameter();
                newBlock.BlockType = "TB";
            }
	
			if (blockDef is BlockDefMB)
			{
				BlockDefMB mb = blockDef as BlockDefMB;
				blockParameters = mb.GetBlockParameter();
				newBlock.BlockType = "MB";
			}

	        if (blockDef is BlockDefCB)
	        {
		        BlockDefCB cb = blockDef as BlockDefCB;
		        blockParameters = cb.GetBlockParameter();
		        newBlock.BlockType = "CB";
	        }

            // blockParameters is still null only when none of the type checks matched.
            if (blockParameters != null)
            {
                foreach (BlockParameter bParam in blockParameters)
                {
					// A parameter is taken when DeviceTypes is the wildcard "*" or contains
					// DevTypeStr anywhere as a substring, e.g. "100,123" matches "123".
					if (bParam.DeviceTypes == "*" || (bParam.DeviceTypes.IndexOf(DevTypeStr) >= 0))
					{
						// Block parameters without a same-named EDD parameter are skipped, so the
						// block can hold fewer variables than the definition lists.
						Parameter param = parameters.Items.GetItemByName(bParam.Name);
						if (param == null)
						{
							continue;
						}
						Variables.InstanceVariable v;
						// An Array property turns the variable into an InstanceVariableArray whose
						// element count is parsed from the property value; a non-numeric value
						// makes Int32.Parse throw.
						ElementProperty arrayProp = param.PropertyList.GetItemByName("Array");
						if (arrayProp != null)
						{
							int arrayElements = Int32.Parse((String)arrayProp.GetValue(null, null, null, "", 0, null));
							// The array variable is named after the EDD parameter and is created
							// without the block number and type that the scalar branch passes.
							v = new InstanceVariableArray(param.Name, param.DtmDataType);
                            // The default value is assigned before InitVariableArray sizes the
                            // array.
                            v.ValueStr = bParam.DefaultValue;
							((InstanceVariableArray)v).InitVariableArray(arrayElements);
							newBlock.Variables.Add(v);
							v.Status = initialState;
							// Only validModified also flags the variable with Modified = 1; any
							// other initial state leaves Modified as the constructor set it.
							if (initialState == InstanceVariables.InstanceDataStatusTypes.validModified) v.Modified = 1;
						}
						else
						{
                            // Scalar variables carry the block number and block type and take
                            // their name from the block definition.
                            v = new InstanceVariable(bParam.Name, param.DtmDataType, blockNo, newBlock.BlockType);
							newBlock.Variables.Add(v);
							// Ab TMF4.8 wird der DefaultWert vom besonderen modifiziert
							v.ValueStr = bParam.DefaultValue;
							
							v.Status = initialState;
							if (initialState == InstanceVariables.InstanceDataStatusTypes.validModified) v.Modified = 1;
						}
					}
                }
                // Removing by the block number as a string before adding means a rebuilt block
                // takes the place of the entry of that number, e.g. rebuilding block 3 first
                // removes "3".
                variables.Groups[newBlock.BlockType].Blocks.RemoveByName(blockNo.ToString());

                variables.Groups[newBlock.BlockType].Blocks.Add(newBlock);
                
				
	            // true means the block was stored, not that every definition parameter found an
	            // EDD match.
	            return true;
            }
			return false;
		}

		/// <summary>
		/// Setzt den Sensortyp des EB im HART-Device
		/// </summary>
		/// <param name="ebNo">Nummer des EB</param>
		/// <param name="mstNo">Nummer der Messstelle</param>
		/// <param name="address">NAmur-Address</param>
		/// <param name="newType">Neuer Sensortyp</param>
		/// <param name="newSnr">Neue Seriennummer (Bei digitalen Sensoren)</param>
		/// <param name="newDevType">Device-Type</param>
		/// <param name="devData">DevData enthällt die Variablen des Devices (siehe TMF4 EDD d) Spec, ab Seite 5)</param>
		

		public static void SetEbSensorType(int ebNo, int mstNo, int address, int newType, int newSnr, int newDevType, InstanceVariables devData)
		{
			// bChanged records a new FbSourceBlock link, sensor type or device id; only then are
			// the FB defaults reset at the end, so address or serial changes alone do not trigger
			// them.
			bool bChanged = false;
			// First links FB mstNo to EB ebNo, so the SetMstDefaultValues call at the end reads
			// the new EB through FbSourceBlock.
			if (devData.GetVariable("FbSourceBlock", "FB", mstNo).ValueInt != ebNo)
			{
				bChanged = true;
				devData.GetVariable("FbSourceBlock", "FB", mstNo).ValueInt = ebNo;
				devData.GetVariable("FbSourceBlock", "FB", mstNo).SetOfflineChanged();
			}
			// Spezialverarbeitung für lokales Diagnosegerät 
			if (ebNo == 16)
			{
			}
			else
			{
				// Runs for every EB number except 16, for which only the FbSourceBlock link above
				// and the final FB defaults apply.
				bool deviceChanged = false;
				// EbSensorTypeId is optional: if the EB lacks it, v is null, deviceChanged stays
				// false and no type id is written.
				InstanceVariable v = devData.GetVariable("EbSensorTypeId", "EB", ebNo);
				if (v != null)
				{
					if (devData.GetVariable("EbSensorTypeId", "EB", ebNo).ValueInt != newDevType)
					{
						deviceChanged = true;
						// Device types above 255 are cut down to one byte: the value is formatted
						// as hex, passed to ByteArray.HexToBytes, and the second byte becomes the
						// candidate id. For example, 4660 formats as "1234". If the second byte
						// equals the stored id, the device counts as unchanged. If only one byte
						// comes back, newDevType keeps its large value and deviceChanged stays
						// true.
						if (newDevType > 255)
						{
							string s = newDevType.ToString("X");
							byte[] ba = ByteArray.HexToBytes(s);
							if (ba.Length > 1)
							{
								int i = ba[1];
								if (i == devData.GetVariable("EbSensorTypeId", "EB", ebNo).ValueInt) deviceChanged = false;
								else newDevType = i;
							}
						}

					}
				}

				// Only a different sensor type or device id rewrites the EB type data and resets
				// its defaults.
				if (devData.GetVariable("EbSensorTypeSel", "EB", ebNo).ValueInt != newType || deviceChanged)
				{
					bChanged = true;
					// Types 1 to 6, 13 and 14 force EbType 4 and store the new selection; 10 and
					// any other value write nothing here, although bChanged is already set.
					switch (newType)
					{
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
						case 6:
						case 13:
						case 14:
							// XGX-17762
							devData.GetVariable("EbType", "EB", ebNo).ValueInt = 4;
							devData.GetVariable("EbType", "EB", ebNo).SetOfflineChanged();
							devData.GetVariable("EbSensorTypeSel", "EB", ebNo).ValueInt = newType;
							devData.GetVariable("EbSensorTypeSel", "EB", ebNo).SetOfflineChanged();
							// The type id is written only when the EB has that variable.
							if (v != null)
							{
								devData.GetVariable("EbSensorTypeId", "EB", ebNo).ValueInt = newDevType;
							}
							break;
						case 10: // eigenes Gerät
							break;
					}
					// Every type handled here clears EbSensorTag; 2 and 13 pass message type 11 to
					// SetEbDefaults and the others 0, which decides the unit written there.
					switch (newType)
					{
						case 3:
						case 4:
						case 5:
						case 6:
						case 14: // REMU
							SetEbDefaults(newType, 0, ebNo, devData);
							devData.GetVariable("EbSensorTag", "EB", ebNo).ValueStr = "";
							devData.GetVariable("EbSensorTag", "EB", ebNo).SetOfflineChanged();
							break;
						case 1: // Pressure
							SetEbDefaults(newType, 0, ebNo, devData);
							devData.GetVariable("EbSensorTag", "EB", ebNo).ValueStr = "";
							devData.GetVariable("EbSensorTag", "EB", ebNo).SetOfflineChanged();
							break;
						case 2: // Flow
						case 13: // TISYS
							SetEbDefaults(newType, 11, ebNo, devData);
							devData.GetVariable("EbSensorTag", "EB", ebNo).ValueStr = "";
							devData.GetVariable("EbSensorTag", "EB", ebNo).SetOfflineChanged();
							break;
						case 10: // eigenes Gerät
							break;
					}
				}
				// Own devices (type 10) keep their address; for the rest the address is written
				// when it differs, and rewritten even when equal while still in the allDataLoaded
				// state.
				if (newType != 10) // wenn es nicht ein eigenes Gerät ist
				{
					if (devData.GetVariable("EbSensorAddress", "EB", ebNo).ValueInt != address || devData.GetVariable("EbSensorAddress", "EB", ebNo).Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
					{
						devData.GetVariable("EbSensorAddress", "EB", ebNo).ValueInt = address;
						devData.GetVariable("EbSensorAddress", "EB", ebNo).SetOfflineChanged();
						// ebNo is passed as the FB number, so the FB variables numbered ebNo are
						// the ones invalidated.
						setOfflineAfterAddressChange(ebNo, devData);
					}
				}
				// Switches on the stored selection after the update above, so when it was not
				// rewritten (e.g. newType 10) the previous type decides; 2 and 13 hold serial 0,
				// 10 is left alone, others take newSnr.
				switch (devData.GetVariable("EbSensorTypeSel", "EB", ebNo).ValueInt)
				{
					case 2:
					case 13:
						if (devData.GetVariable("EbSensorSerialnumber", "EB", ebNo).ValueInt != 0)
						{
							devData.GetVariable("EbSensorSerialnumber", "EB", ebNo).ValueInt = 0;
							devData.GetVariable("EbSensorSerialnumber", "EB", ebNo).SetOfflineChanged();
						}
						break;
					case 10: // eigenes Gerät
						break;
					default:
						if (devData.GetVariable("EbSensorSerialnumber", "EB", ebNo).ValueInt != newSnr)
						{
							devData.GetVariable("EbSensorSerialnumber", "EB", ebNo).ValueInt = newSnr;
							devData.GetVariable("EbSensorSerialnumber", "EB", ebNo).SetOfflineChanged();
						}
						break;
				}
			}
			// SetMstDefaultValues finds the EB through FbSourceBlock, which was updated at the
			// top.
			if (bChanged)
			{
				SetMstDefaultValues(mstNo, devData);
			}
		}

		/// <summary>
		/// Setzt den Sensortyp des EB im HART-Device
		/// </summary>
		/// <param name="ebNo">Nummer des EB</param>
		/// <param name="mstNo">Nummer der Messstelle</param>
		/// <param name="address">NAmur-Address</param>
		/// <param name="newType">Neuer Sensortyp</param>
		/// <param name="newSnr">Neue Seriennummer (Bei digitalen Sensoren)</param>
		/// <param name="newDevType">Device-Type</param>
		/// <param name="devData">DevData enthällt die Variablen des Devices (siehe TMF4 EDD d) Spec, ab Seite 5)</param>
		public static void SetEbSensorTypeV2(int ebNo, int mstNo, int address, int newType, String newSnr, int newDevType, InstanceVariables devData)
		{
			// Same flow as SetEbSensorType, but with a string serial number, EB 17 skipped as
			// well, the type 14 to 5 exception, and SetMstDefaultValuesMetV2 for the FB defaults.
			bool bChanged = false;
			if (devData.GetVariable("FbSourceBlock", "FB", mstNo).ValueInt != ebNo)
			{
				bChanged = true;
				devData.GetVariable("FbSourceBlock", "FB", mstNo).ValueInt = ebNo;
				devData.GetVariable("FbSourceBlock", "FB", mstNo).SetOfflineChanged();
			}
			// Spezialverarbeitung für lokales Diagnosegerät 
			if (ebNo == 16 || ebNo == 17)
			{
			}
			else
			{
				// Runs for every EB number except 16 and 17.
				bool deviceChanged = false;
				InstanceVariable v = devData.GetVariable("EbSensorTypeId", "EB", ebNo);
				if (v != null)
				{
					if (devData.GetVariable("EbSensorTypeId", "EB", ebNo).ValueInt != newDevType)
					{
						deviceChanged = true;
						// Same one-byte reduction of device types above 255 as in SetEbSensorType.
						if (newDevType > 255)
						{
							string s = newDevType.ToString("X");
							byte[] ba = ByteArray.HexToBytes(s);
							if (ba.Length > 1)
							{
								int i = ba[1];
								if (i == devData.GetVariable("EbSensorTypeId", "EB", ebNo).ValueInt) deviceChanged = false;
								else newDevType = i;
							}

						}

					}
				}

				bool bTypeChanged = false;
				// Read before any write, so the comparison uses the EB's stored type.
				int actEbSensorType = devData.GetVariable("EbSensorTypeSel", "EB", ebNo).ValueInt;
				if (actEbSensorType != newType)
				{
					bTypeChanged = true;
					// Bis TMF-4.8 wurde der Type 14 als DT-Radar und mit dem Type 5 als FMCW-Radar mit der Spin-Id 254 angemeldet
					// Ab 4.8 wurden die alten Radars REMU und REMU-LVL eingeführt, aber die EDD muss weiter so gebaut werden, dass
					// der Type 5 die FMCW-Radars REMU-GER und REMU-LVL ansteuert
					if (actEbSensorType == 14 && newType == 5) bTypeChanged = false;
				}
				// Example: stored type 14, newType 5 and the same device id give bTypeChanged
				// false, so nothing is rewritten, EbSensorTypeSel stays 14 and the serial switch
				// takes its default branch; a changed device id still stores 5.
				if (bTypeChanged || deviceChanged)
				{
					bChanged = true;
					switch (newType)
					{
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
						case 6:
						case 13:
						case 14:
							// XGX-17762
							devData.GetVariable("EbType", "EB", ebNo).ValueInt = 4;
							devData.GetVariable("EbType", "EB", ebNo).SetOfflineChanged();
							devData.GetVariable("EbSensorTypeSel", "EB", ebNo).ValueInt = newType;
							devData.GetVariable("EbSensorTypeSel", "EB", ebNo).SetOfflineChanged();
							if (v != null)
							{
								devData.GetVariable("EbSensorTypeId", "EB", ebNo).ValueInt = newDevType;
							}
							break;
						case 10: // eigenes Gerät
							break;
					}
					switch (newType)
					{
						case 3:
						case 4:
						case 5:
						case 6:
						case 14: // REMU
							SetEbDefaults(newType, 0, ebNo, devData);
							devData.GetVariable("EbSensorTag", "EB", ebNo).ValueStr = "";
							devData.GetVariable("EbSensorTag", "EB", ebNo).SetOfflineChanged();
							break;
						case 1: // Pressure
							SetEbDefaults(newType, 0, ebNo, devData);
							devData.GetVariable("EbSensorTag", "EB", ebNo).ValueStr = "";
							devData.GetVariable("EbSensorTag", "EB", ebNo).SetOfflineChanged();
							break;
						case 2: // Flow
						case 13: // TISYS
							SetEbDefaults(newType, 11, ebNo, devData);
							devData.GetVariable("EbSensorTag", "EB", ebNo).ValueStr = "";
							devData.GetVariable("EbSensorTag", "EB", ebNo).SetOfflineChanged();
							break;
						case 10: // eigenes Gerät
							break;
					}
				}
				// Address handling as in SetEbSensorType, invalidating the FB variables numbered
				// ebNo.
				if (newType != 10) // wenn es nicht ein eigenes Gerät ist
				{
					if (devData.GetVariable("EbSensorAddress", "EB", ebNo).ValueInt != address || devData.GetVariable("EbSensorAddress", "EB", ebNo).Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
					{
						devData.GetVariable("EbSensorAddress", "EB", ebNo).ValueInt = address;
						devData.GetVariable("EbSensorAddress", "EB", ebNo).SetOfflineChanged();
						setOfflineAfterAddressChange(ebNo, devData);
					}
				}
				// Serial numbers compare as strings, so for types 2 and 13 a stored "00" differs
				// from "0" and is rewritten to "0".
				switch (devData.GetVariable("EbSensorTypeSel", "EB", ebNo).ValueInt)
				{
					case 2:
					case 13:
						if (devData.GetVariable("EbSensorSerialnumber", "EB", ebNo).ValueStr != "0")
						{
							devData.GetVariable("EbSensorSerialnumber", "EB", ebNo).ValueStr = "0";
							devData.GetVariable("EbSensorSerialnumber", "EB", ebNo).SetOfflineChanged();
						}
						break;
					case 10: // eigenes Gerät
						break;
					default:
						if (devData.GetVariable("EbSensorSerialnumber", "EB", ebNo).ValueStr != newSnr)
						{
							devData.GetVariable("EbSensorSerialnumber", "EB", ebNo).ValueStr = newSnr;
							devData.GetVariable("EbSensorSerialnumber", "EB", ebNo).SetOfflineChanged();
						}
						break;
				}
			}
			// The V2 defaults also take FbApplicationType and the EbRange variables into account.
			if (bChanged)
			{
				SetMstDefaultValuesMetV2(mstNo, devData);
			}
		}

        ///<summary>
        /// Setzt einige Voreinstellwerte des EB (der Messstelle)
        ///</summary>
        ///<param name="newType">Neuer EbSensorTypeSel</param>
        ///<param name="newMsg">Neuer EbMsgType</param>
        ///<param name="EbNo">Nummer des EB</param>
        ///<param name="deviceData">InstanceVariable</param>
        
		public static void SetEbDefaults(int newType, int newMsg, int EbNo, InstanceVariables deviceData)
		{
			// Writes EbUnitSel and EbValueSel of EB EbNo, choosing the unit by message type and,
			// for messages 0 and 9, by sensor type; message types 6, 7, 8, 10 and unlisted values
			// write nothing. Example: type 1 with message 0 gives unit 7; type 2 with message 11
			// gives unit 251.
			switch (newMsg)
			{
				case 0:
				case 9:
					// Under message 0 or 9, sensor type 10 and unlisted types write nothing.
					switch (newType)
					{
						case 3:
						case 4:
						case 5:
							deviceData.GetVariable("EbUnitSel", "EB", EbNo).ValueInt = 45;
							deviceData.GetVariable("EbValueSel", "EB", EbNo).ValueInt = newMsg;
							deviceData.GetVariable("EbUnitSel", "EB", EbNo).SetOfflineChanged();
							deviceData.GetVariable("EbValueSel", "EB", EbNo).SetOfflineChanged();
							break;
						case 14:
							deviceData.GetVariable("EbUnitSel", "EB", EbNo).ValueInt = 45;
							deviceData.GetVariable("EbValueSel", "EB", EbNo).ValueInt = newMsg;
							deviceData.GetVariable("EbUnitSel", "EB", EbNo).SetOfflineChanged();
							deviceData.GetVariable("EbValueSel", "EB", EbNo).SetOfflineChanged();
							break;
						case 1:
							deviceData.GetVariable("EbUnitSel", "EB", EbNo).ValueInt = 7;
							deviceData.GetVariable("EbValueSel", "EB", EbNo).ValueInt = newMsg;
							deviceData.GetVariable("EbUnitSel", "EB", EbNo).SetOfflineChanged();
							deviceData.GetVariable("EbValueSel", "EB", EbNo).SetOfflineChanged();
							break;
						case 6:
							deviceData.GetVariable("EbUnitSel", "EB", EbNo).ValueInt = 153;
							deviceData.GetVariable("EbValueSel", "EB", EbNo).ValueInt = newMsg;
							deviceData.GetVariable("EbUnitSel", "EB", EbNo).SetOfflineChanged();
							deviceData.GetVariable("EbValueSel", "EB", EbNo).SetOfflineChanged();
							break;
						case 2: // Flow
						case 13: // TISYS
							deviceData.GetVariable("EbUnitSel", "EB", EbNo).ValueInt = 251;
							deviceData.GetVariable("EbValueSel", "EB", EbNo).ValueInt = newMsg;
							deviceData.GetVariable("EbUnitSel", "EB", EbNo).SetOfflineChanged();
							deviceData.GetVariable("EbValueSel", "EB", EbNo).SetOfflineChanged();
							break;
						case 10: // eigenes Gerät
							break;
					}
					break;
				// Message 5 sets unit 35 whatever the sensor type.
				case 5:
					deviceData.GetVariable("EbUnitSel", "EB", EbNo).ValueInt = 35;
					deviceData.GetVariable("EbValueSel", "EB", EbNo).ValueInt = newMsg;
					deviceData.GetVariable("EbUnitSel", "EB", EbNo).SetOfflineChanged();
					deviceData.GetVariable("EbValueSel", "EB", EbNo).SetOfflineChanged();
					break;
				// Messages 11 to 14 set unit 251 regardless of sensor type; the sensor setters
				// reach this branch for types 2 and 13.
				case 11:
				case 12:
				case 13:
				case 14:
					deviceData.GetVariable("EbUnitSel", "EB", EbNo).ValueInt = 251;
					deviceData.GetVariable("EbValueSel", "EB", EbNo).ValueInt = newMsg;
					deviceData.GetVariable("EbUnitSel", "EB", EbNo).SetOfflineChanged();
					deviceData.GetVariable("EbValueSel", "EB", EbNo).SetOfflineChanged();
					break;
				case 6:
					break;
				case 7:
					break;
				case 8:
					break;
				case 10:
					break;
			}
		}

		// hängt die alle Devicespezifischen Variablen aus, wenn die Adresse geändert wird.
		// Somit wird der Inhalt dieser Variablen beim nächsten Onlinezugriff neu gelesen
		// pName enhält den Namen der Variablen oder wenn für eine bestimmte Messstelle die Variable ausgehängt
		// werden hängt, dann den Namen des Params mit der Parameterinstanz z.B. FbVent[1]
		static void setOfflineAfterAddressChange(int fbNo, InstanceVariables deviceData)
		{
			// Invalidates twelve FB variables of block fbNo, each through setOnlineToOffline and
			// its per-variable checks.
			setOnlineToOffline("FbAdjustMinPhysical", fbNo, "FB", deviceData);
			setOnlineToOffline("FbAdjustMaxPhysical", fbNo, "FB", deviceData);
			setOnlineToOffline("FbType", fbNo, "FB", deviceData);
			setOnlineToOffline("FbSensorType", fbNo, "FB", deviceData);
			setOnlineToOffline("FbUnitSel", fbNo, "FB", deviceData);
			setOnlineToOffline("FbUnitSelC6x", fbNo, "FB", deviceData);
			setOnlineToOffline("FbAdjustMinPercent", fbNo, "FB", deviceData);
			setOnlineToOffline("FbAdjustMaxPercent", fbNo, "FB", deviceData);
			setOnlineToOffline("FbDensity", fbNo, "FB", deviceData);
			setOnlineToOffline("FbDensityUnitSel", fbNo, "FB", deviceData);
			setOnlineToOffline("FbSourceBlock", fbNo, "FB", deviceData);
			setOnlineToOffline("FbValueSel", fbNo, "FB", deviceData);
		}

		// hängt eine Instanzvariable aus, ist es kein Instanzvariable, so müss bstTyp und bNo auf "" gesetzt werden
		static void setOnlineToOffline(string pName, int bNo, string bstTyp, InstanceVariables deviceData)
		{
			InstanceVariable v;
			// An empty or "none" block type means a device-wide variable looked up by name alone;
			// bNo is then ignored.
			if (bstTyp == "" || bstTyp == "none")
			{
				v = deviceData.GetVariable(pName);
			}
			else
			{
				v = deviceData.GetVariable(pName, bstTyp, bNo);
			}
			if (v != null)
			{
				// Only variables in the allDataLoaded state are changed; a missing variable or any
				// other state is left alone.
				if (v.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) v.SetOfflineChanged();
			}
		}


		///<summary>
		/// Setzt einige Voreinstellwerte der MST-DeviceVariablen (nicht des EB)
		///</summary>
		///<param name="mstNo">Nummer der Messstelle</param>
		///<param name="devData">InstanceVariable</param>

		public static void SetMstDefaultValues(int mstNo, InstanceVariables devData)
		{
            // uList turns unit names such as "m" and "bar" into the numbers written to FbUnitSel.
            UnitList uList = new UnitList(2);
			// The EB is found through the FB's FbSourceBlock, so that link must be set before this
			// is called.
			int EbNo = devData.GetVariable("FbSourceBlock", "FB", mstNo).ValueInt;
            // An EB with EbType 2 gets fixed FB defaults regardless of EbValueSel: sensor type 10,
            // FbType 2 when FbApprovalWhg is 0 and 1 otherwise, physical range 4 to 20, unit 39.
            if (devData.GetVariable("EbType", "EB", EbNo).ValueInt == 2) 
			{ 
				// TMF 140714/TRX-16: ISF300
				devData.GetVariable("FbSensorType", "FB", mstNo).ValueInt = 10;
				if (devData.GetVariable("FbApprovalWhg", "FB", mstNo).ValueInt == 0)
				{
				    devData.GetVariable("FbType", "FB", mstNo).ValueInt = 2;
				}
				else
				{
				    devData.GetVariable("FbType", "FB", mstNo).ValueInt = 1;
				}
                devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "4";
                devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "20";
                devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
                devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";
                devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = 39;
            }
			else
			{
				// Other EBs are handled by their EbValueSel; 6, 7, 8, 10 and unlisted values
				// change nothing in this switch, not even FbValueSel.
				switch (devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt)
				{
					case 0:
						// Under value selection 0 the sensor type picks FbType, unit and range;
						// types 2, 7, 8, 9, 10 and unlisted ones only get FbValueSel 0 below.
						switch (devData.GetVariable("EbSensorTypeSel", "EB", EbNo).ValueInt)
						{
							case 3:
							case 4:
							case 5:
								// SetEbDefaults here reads the sensor type from, and writes into,
								// the EB numbered mstNo, while the surrounding switch reads EB
								// EbNo; the two coincide only when mstNo equals EbNo.
								SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
								devData.GetVariable("FbType", "FB", mstNo).ValueInt = 2;
								devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = uList.UnitNo("m");
								// Min physical 60 and max 0 pair with 0 % and 100 %, so the range
								// is stored in descending order.
								devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "60";
								devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";
								break;
							case 14:
								SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
								// Sensor type 14 differs from types 3 to 5 only by FbType 5.
								devData.GetVariable("FbType", "FB", mstNo).ValueInt = 5;
								devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = uList.UnitNo("m");
								devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "60";
								devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";
								break;
							case 1:
								SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
								devData.GetVariable("FbType", "FB", mstNo).ValueInt = 2;
								devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = uList.UnitNo("bar");
								devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "1";
								devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";

								// Only sensor type 1 sets a density: 1, with density unit "96".
								devData.GetVariable("FbDensity", "FB", mstNo).ValueStr = "1";
								devData.GetVariable("FbDensityUnitSel", "FB", mstNo).ValueStr = "96";
								break;
							case 6:
								SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
								devData.GetVariable("FbType", "FB", mstNo).ValueInt = 2;
								devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = 153;
								devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "3000";
								devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";
								break;
							case 10: // eigenes Gerät
								break;
							case 2:
								break;
							case 7:
								break;
							case 8:
								break;
							case 9:
								break;

						}
						devData.GetVariable("FbValueSel", "FB", mstNo).ValueInt = 0;
						break;
					case 9: // hat der Sensor nichtvariable Messwerte (meist digitale Sensoren), wird MeasurementType2 verwendet
						// Value selection 9 uses the same descending metre range as sensor types 3
						// to 5, regardless of sensor type.
						SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
						devData.GetVariable("FbType", "FB", mstNo).ValueInt = 2;
						devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = uList.UnitNo("m");
						devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "60";
						devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "0";
						devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
						devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";
						devData.GetVariable("FbValueSel", "FB", mstNo).ValueInt = 0;
						break;
					case 11:
					case 12:
					case 13:
					case 14:
						SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
						devData.GetVariable("FbType", "FB", mstNo).ValueInt = 1;
						devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = 251;
						devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "0";
						devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "100";
						devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
						devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";
						devData.GetVariable("FbValueSel", "FB", mstNo).ValueInt = 0;
						break;
					case 5: // Opner: Lenticular level Switch
						SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
						devData.GetVariable("FbType", "FB", mstNo).ValueInt = 6;
						devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = 32;
						devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "0";
						devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "100";
						devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
						devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";
						devData.GetVariable("FbValueSel", "FB", mstNo).ValueInt = 0;
						break;
					case 6:
						break;
					case 7:
						break;
					case 8:
						break;
					case 10:
						break;

				}
				// FbSourceBlock is written back with the value it was read from, and FbSensorType
				// copies the EB's selection.
				devData.GetVariable("FbSourceBlock", "FB", mstNo).ValueInt = EbNo;
				devData.GetVariable("FbSensorType", "FB", mstNo).ValueInt = devData.GetVariable("EbSensorTypeSel", "EB", EbNo).ValueInt;
			}
			
			// Both branches end by marking eight FB variables offline-changed; FbDensity,
			// FbDensityUnitSel and FbValueSel, written above in some cases, are not in this list.
			devData.GetVariable("FbSensorType", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbSourceBlock", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbType", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbUnitSel", "FB", mstNo).SetOfflineChanged();
		}


        ///<summary>
        /// Setzt einige Voreinstellwerte der MST-DeviceVariablen (nicht des EB)
        ///</summary>
        ///<param name="mstNo">Nummer der Messstelle</param>
        ///<param name="devData">InstanceVariable</param>

        public static void SetMstDefaultValuesMetV2(int mstNo, InstanceVariables devData)
		{
            UnitList uList = new UnitList(2);
			// The EB is found through FbSourceBlock, as in SetMstDefaultValues.
			int EbNo = devData.GetVariable("FbSourceBlock", "FB", mstNo).ValueInt;
            // For EbType 2 the FB's own FbSensorType chooses the defaults; FbType, FbUnitSel,
            // FbSensorType and FbSourceBlock are not written here, though the final block still
            // marks them.
            if (devData.GetVariable("EbType", "EB", EbNo).ValueInt == 2) 
			{ 
				// TMF 190716/XGX-25565: Zurücksetzen der Min Max Parameter
				devData.GetVariable("EbRangeMax", "EB", mstNo + 15).ValueStr = "0";
				devData.GetVariable("EbRangeMin", "EB", mstNo + 15).ValueStr = "10";

				// FB mobile2 - set offline also for EbType = 2
				devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
				devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";

				// Example: FbSensorType 4 with FbApplicationType 136 gives physical 10 to 0 and
				// range min 10, max 0; any other application type uses 15.
				switch (devData.GetVariable("FbSensorType", "FB", mstNo).ValueInt) {
				case 4: // REMU
					devData.GetVariable("EbUnitSel", "EB", EbNo).ValueInt = 45;
					String levelEmpty = "15";
					if (devData.GetVariable("FbApplicationType", "FB", mstNo).ValueInt == 136) levelEmpty = "10"; // dis Device TypeId = mTWIN200
					devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = levelEmpty;
					devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "0";
					// TMF 190716/XGX-25565: Zurücksetzen der Min Max Parameter
					devData.GetVariable("EbRangeMax", "EB", mstNo + 15).ValueStr = "0";
					devData.GetVariable("EbRangeMin", "EB", mstNo + 15).ValueStr = levelEmpty;
					break;
				case 3:
				case 5:
				case 14:
					devData.GetVariable("EbUnitSel", "EB", EbNo).ValueInt = 45;
					devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "10";
					devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "0";
					break;
				case 1:
				case 2:
					devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "0";
					devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "10";
					devData.GetVariable("EbUnitSel", "EB", EbNo).ValueInt = uList.UnitNo("bar");
					devData.GetVariable("EbRangeMax", "EB", mstNo + 15).ValueStr = "1";
					devData.GetVariable("EbRangeMin", "EB", mstNo + 15).ValueStr = "0";
					break;
				case 6: // lenticular sensors
					devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "0";
					devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "20";
					devData.GetVariable("EbUnitSel", "EB", EbNo).ValueInt = 153;
					devData.GetVariable("EbRangeMax", "EB", mstNo + 15).ValueStr = "0";
					devData.GetVariable("EbRangeMin", "EB", mstNo + 15).ValueStr = "20";
					break;
				// Unlisted sensor types fall back to a 4 to 20 range with unit 39.
				default:
					devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "4";
					devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "20";
					devData.GetVariable("EbUnitSel", "EB", EbNo).ValueInt = 39;
					devData.GetVariable("EbRangeMax", "EB", mstNo + 15).ValueStr = "20";
					devData.GetVariable("EbRangeMin", "EB", mstNo + 15).ValueStr = "4";
					break;
				}
				devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).SetOfflineChanged();
				devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).SetOfflineChanged();
				// FB mobile2 - set offline also for EbType = 2
				devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).SetOfflineChanged();
				devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).SetOfflineChanged();
				devData.GetVariable("EbUnitSel", "EB", EbNo).SetOfflineChanged();
				// The range variables are marked on EB EbNo, while the values above were written
				// to EB mstNo+15.
				devData.GetVariable("EbRangeMax", "EB", EbNo).SetOfflineChanged();
				devData.GetVariable("EbRangeMin", "EB", EbNo).SetOfflineChanged();

			}
			else
			{
				// Same value-selection switch as SetMstDefaultValues with two differences:
				// FbApplicationType 8 turns FbType 2 into 8, and sensor type 14 is grouped with 3
				// to 5 instead of getting FbType 5.
				switch (devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt)
				{
					case 0:
						switch (devData.GetVariable("EbSensorTypeSel", "EB", EbNo).ValueInt)
						{
							case 3:
							case 4:
							case 5:
							case 14:
								SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
								if (devData.GetVariable("FbApplicationType", "FB", mstNo).ValueInt == 8) // Empty Handling
									devData.GetVariable("FbType", "FB", mstNo).ValueInt = 8;
								else
									devData.GetVariable("FbType", "FB", mstNo).ValueInt = 2;
								devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = uList.UnitNo("m");
								devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "60";
								devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";
								break;
							case 1:
								SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
								if (devData.GetVariable("FbApplicationType", "FB", mstNo).ValueInt == 8) // Foam Handling
									devData.GetVariable("FbType", "FB", mstNo).ValueInt = 8;
								else
									devData.GetVariable("FbType", "FB", mstNo).ValueInt = 2;
								devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = uList.UnitNo("bar");
								devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "1";
								devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";

								devData.GetVariable("FbDensity", "FB", mstNo).ValueStr = "1";
								devData.GetVariable("FbDensityUnitSel", "FB", mstNo).ValueStr = "96";
								break;
							case 6:
								SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
								if (devData.GetVariable("FbApplicationType", "FB", mstNo).ValueInt == 8) // Foam Handling
									devData.GetVariable("FbType", "FB", mstNo).ValueInt = 8;
								else
									devData.GetVariable("FbType", "FB", mstNo).ValueInt = 2;
								devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = 153; // [l/h] in LINCC
								devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "3000";
								devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
								devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";
								break;
							case 10: // eigenes Gerät
								break;
							case 2:
								break;
							case 7:
								break;
							case 8:
								break;
							case 9:
								break;


						}
						devData.GetVariable("FbValueSel", "FB", mstNo).ValueInt = 0;
						break;
					case 9: // hat der Sensor nichtvariable Messwerte (meist digitale Sensoren), wird MeasurementType2 verwendet
						SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
						if (devData.GetVariable("FbApplicationType", "FB", mstNo).ValueInt == 8) // Foam Handling
							devData.GetVariable("FbType", "FB", mstNo).ValueInt = 8;
						else
							devData.GetVariable("FbType", "FB", mstNo).ValueInt = 2;
						devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = uList.UnitNo("m");
						devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "60";
						devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "0";
						devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
						devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";
						devData.GetVariable("FbValueSel", "FB", mstNo).ValueInt = 0;
						break;
					case 11:
					case 12:
					case 13:
					case 14:
						SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
						devData.GetVariable("FbType", "FB", mstNo).ValueInt = 1;
						devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = 251;
						devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "0";
						devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "100";
						devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
						devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";
						devData.GetVariable("FbValueSel", "FB", mstNo).ValueInt = 0;
						break;
					case 5: // Opner: Lenticular level Switch
						SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", mstNo).ValueInt, devData.GetVariable("EbValueSel", "EB", EbNo).ValueInt, mstNo, devData);
						devData.GetVariable("FbType", "FB", mstNo).ValueInt = 6;
						devData.GetVariable("FbUnitSel", "FB", mstNo).ValueInt = 32;
						devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).ValueStr = "0";
						devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).ValueStr = "100";
						devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).ValueStr = "0";
						devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).ValueStr = "100";
						devData.GetVariable("FbValueSel", "FB", mstNo).ValueInt = 0;
						break;
					case 6:
						break;
					case 7:
						break;
					case 8:
						break;
					case 10:
						break;

				}
				devData.GetVariable("FbSourceBlock", "FB", mstNo).ValueInt = EbNo;
				devData.GetVariable("FbSensorType", "FB", mstNo).ValueInt = devData.GetVariable("EbSensorTypeSel", "EB", EbNo).ValueInt;
			}
			
			// After either branch ten FB variables are marked offline-changed, here including
			// FbDensity and FbDensityUnitSel.
			devData.GetVariable("FbSensorType", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbSourceBlock", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbType", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbAdjustMinPhysical", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbAdjustMaxPhysical", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbAdjustMinPercent", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbAdjustMaxPercent", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbUnitSel", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbDensity", "FB", mstNo).SetOfflineChanged();
			devData.GetVariable("FbDensityUnitSel", "FB", mstNo).SetOfflineChanged();
		}

	} // ende public class BlockBuilder
} //ende namespace
