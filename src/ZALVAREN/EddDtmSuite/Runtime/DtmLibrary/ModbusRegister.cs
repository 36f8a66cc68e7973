/*
 * Walks the register model in order (register types, then their areas, then their registers) and
 * flattens it into plain lists: one RegisterSet per area, and one RegisterValue per register. A
 * register's value comes from a fixed table that maps its number to a device variable id. The
 * value is shown only when that variable reports a fully loaded status. RegisterList exposes the
 * same variable ids to callers. Two static helpers deal with float byte order: FloatingPointFormat
 * turns a format id into a four-letter order string, and GetRespDataFloatSpecialByteOrder uses
 * that string to rearrange four response bytes before converting them.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Lists the register sets and current register values described by an XML register model.
    /// </summary>
    public class ModbusRegister
    {
        /// <summary>
        /// Set once by the constructor and afterwards only read. A null model, or a null
        /// RegisterType or RegisterArea collection, makes both list methods throw in their first
        /// foreach.
        /// </summary>
        private ModbusRegisterModel _model;
        public ModbusRegister(ModbusRegisterModel model)
        {
            _model = model;
        }

        public void ModbusRegisterConvert(string fileName)
        {
        }

        /// <summary>
        /// Builds the list in full before returning, so callers can enumerate it more than once.
        /// RegisterTypeId repeats the parent type's id for every area of that type, and areas keep
        /// the order they have in the model.
        /// </summary>
        public IEnumerable<RegisterSet> GetRegisterSets()
        {
            List<RegisterSet> registerSets = new List<RegisterSet>();
            foreach (ModbusRegisterTypeModel modbusRegisterType in _model.RegisterType)
            {
                foreach (ModbusRegisterAreaModel modbusRegisterArea in modbusRegisterType.RegisterArea)
                {
                    // Ids come from XML attributes as strings; a non-numeric id throws
                    // FormatException here.
                    registerSets.Add(new RegisterSet{Id = int.Parse(modbusRegisterArea.Id), RegisterType = modbusRegisterType.Name, Name = modbusRegisterArea.Name, RegisterTypeId = int.Parse(modbusRegisterType.Id)});
                }
            }
            return registerSets;
        }

        /// <summary>
        /// Reads devData at the moment of the call. A later call therefore shows newer variable
        /// states, and the result is a snapshot rather than a live view.
        /// </summary>
        public IEnumerable<RegisterValue> GetRegisterValues(InstanceVariables devData)
        {
            List<RegisterValue> registerValues = new List<RegisterValue>();
            foreach (ModbusRegisterTypeModel modbusRegisterType in _model.RegisterType)
            {
                foreach (ModbusRegisterAreaModel modbusRegisterArea in modbusRegisterType.RegisterArea)
                {
                    foreach (RegisterModel register in modbusRegisterArea.Register)
                    {
                        // Area joins type name and area id, e.g. "Holding 3". Value is looked up
                        // per register number.
                        RegisterValue registerValue = new RegisterValue{Area = modbusRegisterType.Name + " " + modbusRegisterArea.Id, Name = register.Name, Register = register.RegisterNo.ToString(), Value = GetRegisterValue(register.RegisterNo.ToString(), devData)};
                        registerValues.Add(registerValue);
                    }
                }
            }
            return registerValues;
        }

        /// <summary>
        /// Maps a register number to its device variable; unknown numbers, missing variables and
        /// values whose status is not okay all give "---".
        /// </summary>
        private string GetRegisterValue(string registerNo, InstanceVariables devData)
        {
            // The placeholder survives unless every check below passes: the number is mapped, the
            // variable is found, and its status is loaded.
            string value = "---";
            // Null here means the register number has no mapping; the variable lookup is then
            // skipped.
            string variableId = null;
            // Matching is an exact string comparison with the case labels, so a number written
            // differently, such as with leading zeros, finds no variable. Within each set the
            // numbers rise in steps of two, e.g. 2000, 2002, 2004.
            switch (registerNo)
            {
                case "200":
                    variableId = "ModbusCommSettings_Address";
                    break;
                case "201":
                    variableId = "ModbusCommSettings_Baudrate";
                    break;
                case "202":
                    variableId = "ModbusCommSettings_Parity";
                    break;
                case "203":
                    variableId = "ModbusCommSettings_StopBits";
                    break;
                case "206":
                    variableId = "ModbusMinTurnaroundDelay_MinTurnaroundDelay";
                    break;
                case "3000":
                    variableId = "FloatingPointFormat_FloatingPointFormatCode";
                    break;
                // Set 3 puts a unit register before each value, e.g. 104 PvUnit and then 106 Pv.
                // Sets 4, 6, 7 and 8 have one status register followed by the four values.
                case "100":
                    variableId = "ModbusRegisterSet3_Status";
                    break;
                case "104":
                    variableId = "ModbusRegisterSet3_PvUnit";
                    break;
                case "106":
                    variableId = "ModbusRegisterSet3_Pv";
                    break;
                case "108":
                    variableId = "ModbusRegisterSet3_SvUnit";
                    break;
                case "110":
                    variableId = "ModbusRegisterSet3_Sv";
                    break;
                case "112":
                    variableId = "ModbusRegisterSet3_TvUnit";
                    break;
                case "114":
                    variableId = "ModbusRegisterSet3_Tv";
                    break;
                case "116":
                    variableId = "ModbusRegisterSet3_QvUnit";
                    break;
                case "118":
                    variableId = "ModbusRegisterSet3_Qv";
                    break;
                case "1300":
                    variableId = "ModbusRegisterSet4_Status";
                    break;
                case "1302":
                    variableId = "ModbusRegisterSet4_Pv";
                    break;
                case "1304":
                    variableId = "ModbusRegisterSet4_Sv";
                    break;
                case "1306":
                    variableId = "ModbusRegisterSet4_Tv";
                    break;
                case "1308":
                    variableId = "ModbusRegisterSet4_Qv";
                    break;
                // Set 5 pairs a status with each value instead: 1400/1402 for Pv, and each later
                // pair starts 12 higher (1412, 1424, 1436).
                case "1400":
                    variableId = "ModbusRegisterSet5_PvStatus";
                    break;
                case "1402":
                    variableId = "ModbusRegisterSet5_Pv";
                    break;
                case "1412":
                    variableId = "ModbusRegisterSet5_SvStatus";
                    break;
                case "1414":
                    variableId = "ModbusRegisterSet5_Sv";
                    break;
                case "1424":
                    variableId = "ModbusRegisterSet5_TvStatus";
                    break;
                case "1426":
                    variableId = "ModbusRegisterSet5_Tv";
                    break;
                case "1436":
                    variableId = "ModbusRegisterSet5_QvStatus";
                    break;
                case "1438":
                    variableId = "ModbusRegisterSet5_Qv";
                    break;
                case "2000":
                    variableId = "ModbusRegisterSet6_Status";
                    break;
                case "2002":
                    variableId = "ModbusRegisterSet6_Pv";
                    break;
                case "2004":
                    variableId = "ModbusRegisterSet6_Sv";
                    break;
                case "2006":
                    variableId = "ModbusRegisterSet6_Tv";
                    break;
                case "2008":
                    variableId = "ModbusRegisterSet6_Qv";
                    break;
                case "2100":
                    variableId = "ModbusRegisterSet7_Status";
                    break;
                case "2102":
                    variableId = "ModbusRegisterSet7_Pv";
                    break;
                case "2104":
                    variableId = "ModbusRegisterSet7_Sv";
                    break;
                case "2106":
                    variableId = "ModbusRegisterSet7_Tv";
                    break;
                case "2108":
                    variableId = "ModbusRegisterSet7_Qv";
                    break;
                case "2200":
                    variableId = "ModbusRegisterSet8_Status";
                    break;
                case "2202":
                    variableId = "ModbusRegisterSet8_Pv";
                    break;
                case "2204":
                    variableId = "ModbusRegisterSet8_Sv";
                    break;
                case "2206":
                    variableId = "ModbusRegisterSet8_Tv";
                    break;
                case "2208":
                    variableId = "ModbusRegisterSet8_Qv";
                    break;
            }
            if (variableId != null)
            {
                InstanceVariable tempVar = devData.GetVariable(variableId);
                // If GetVariable returns null for the id, the value stays "---" and nothing is
                // dereferenced.
                if (tempVar != null)
                {
                    // Only allDataLoaded counts. Any other status keeps the placeholder, even if
                    // ValueStr already holds text.
                    if (tempVar.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        value = tempVar.ValueStr;
                    }
                }
            }
            return value;
        }
        /// <summary>
        /// Lists the same variables as the switch in GetRegisterValue, in the same order; both must
        /// change together. A new array is built on each access.
        /// </summary>
        public static string[] RegisterList
        {
          // Holds 43 ids, one for each case of the switch in GetRegisterValue. The returned array
          // is a fresh copy, so changing it does not affect later calls.
          get {                 
            return new string[] {"ModbusCommSettings_Address",
                                "ModbusCommSettings_Baudrate",
                                "ModbusCommSettings_Parity",
                                "ModbusCommSettings_StopBits",
                                "ModbusMinTurnaroundDelay_MinTurnaroundDelay",
                                "FloatingPointFormat_FloatingPointFormatCode",
                                "ModbusRegisterSet3_Status",
                                "ModbusRegisterSet3_PvUnit",
                                "ModbusRegisterSet3_Pv",
                                "ModbusRegisterSet3_SvUnit",
                                "ModbusRegisterSet3_Sv",
                                "ModbusRegisterSet3_TvUnit",
                                "ModbusRegisterSet3_Tv",
                                "ModbusRegisterSet3_QvUnit",
                                "ModbusRegisterSet3_Qv",
                                "ModbusRegisterSet4_Status",
                                "ModbusRegisterSet4_Pv",
                                "ModbusRegisterSet4_Sv",
                                "ModbusRegisterSet4_Tv",
                                "ModbusRegisterSet4_Qv",
                                "ModbusRegisterSet5_PvStatus",
                                "ModbusRegisterSet5_Pv",
                                "ModbusRegisterSet5_SvStatus",
                                "ModbusRegisterSet5_Sv",
                                "ModbusRegisterSet5_TvStatus",
                                "ModbusRegisterSet5_Tv",
                                "ModbusRegisterSet5_QvStatus",
                                "ModbusRegisterSet5_Qv",
                                "ModbusRegisterSet6_Status",
                                "ModbusRegisterSet6_Pv",
                                "ModbusRegisterSet6_Sv",
                                "ModbusRegisterSet6_Tv",
                                "ModbusRegisterSet6_Qv",
                                "ModbusRegisterSet7_Status",
                                "ModbusRegisterSet7_Pv",
                                "ModbusRegisterSet7_Sv",
                                "ModbusRegisterSet7_Tv",
                                "ModbusRegisterSet7_Qv",
                                "ModbusRegisterSet8_Status",
                                "ModbusRegisterSet8_Pv",
                                "ModbusRegisterSet8_Sv",
                                "ModbusRegisterSet8_Tv",
                                "ModbusRegisterSet8_Qv"
                                };
          }
 	    }

        /// <summary>
        /// Each letter A..D picks a source byte by its offset from 'A' (65), so "CDAB" takes b[2],
        /// b[3], b[0], b[1]. The order string needs at least four letters in A..D and b at least
        /// four bytes.
        /// </summary>
        public static float GetRespDataFloatSpecialByteOrder(byte[] b, string byteOrder)
        {
            // Only the first four characters are used, and extra letters are ignored. A string
            // shorter than four throws IndexOutOfRangeException.
            char[] a = byteOrder.ToCharArray();
            byte[] tempList = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // Subtracting 65 turns 'A'..'D' into indices 0..3. For example, "DCBA" gives j =
                // 3, 2, 1, 0, so tempList is b[3], b[2], b[1], b[0]. A lowercase letter gives 32
                // or more, which lies outside a four-byte buffer.
                int j = a[i] - 65;
                tempList[i] = b[j];
            }
            // The reordered bytes are always converted the same way, so "ABCD" passes b through
            // unchanged and every other order is a permutation applied first.
            float temp = ByteArray.BytesToFloatVVO3(tempList);
            return temp;
        }
        /// <summary>
        /// Unknown format ids fall back to "ABCD", the same as format 0.
        /// </summary>
        public static string FloatingPointFormat(int formatId)
        {
            // This default is returned for ids 0 and below 0, and for any id above 3.
            string temp = "ABCD";
            switch (formatId)
            {
                case 0: //Motorola Format
                    temp = "ABCD";
                    break;
                // Format 1 swaps the two halves, giving b[2], b[3], b[0], b[1]. Format 3 swaps the
                // bytes inside each half, giving b[1], b[0], b[3], b[2].
                case 1: //Mixed-endian Format
                    temp = "CDAB";
                    break;
                case 2: //Little-endian Format
                    temp = "DCBA";
                    break;
                case 3: //Byte-swapped Format
                    temp = "BADC";
                    break;
                default:
                    break;
            }
            return temp;
        }

    }

    /// <summary>
    /// One register area, as built by GetRegisterSets. Id and RegisterTypeId hold the parsed
    /// numeric attributes, and RegisterType holds the parent type's name.
    /// </summary>
    public class RegisterSet
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public string RegisterType { get; set; }
        public int RegisterTypeId { get; set; }
    }

    /// <summary>
    /// Every member is text. Value is either the variable's ValueStr or "---", and Register is the
    /// register number converted to a string.
    /// </summary>
    public class RegisterValue
    {
        public string Area { get; set; }
        public string Name { get; set; }
        public string Register { get; set; }
        public string Value { get; set; }

    }
}
