/*
 * Moves linearization settings between the LinAssist device variables and a hex-encoded record
 * held in a LinearizationDocu string variable. LinearizationDataStorageV2 picks a storage object
 * from LinAssist_LinSelection and, for flow, from the open-channel type. WriteToLinearizationDocu
 * serializes that object as a type byte, a version byte and its fields, then appends a parameter
 * hash. ReadFromVariables must run first, and ReadFromVariablesAndWriteToLinearizationDocu keeps
 * that order. ReadVariablesFromLinearizationDocu goes the other way: it dispatches on the record's
 * first byte, lets the matching class parse it and rescale it where it implements
 * IAdjustLinearizationUnit, writes the values to the variables and then checks the stored hash.
 */
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// Keeps the method argument, whose Variables and Context every step uses, together with the
	/// storage object chosen by the last ReadFromVariables call.
	/// </summary>
	public class LinearizationDataStorageV2
	{
		/// <summary>
		/// Values of LinAssist_Gauge_Mode: Level enters the table offline, Stage gauges online.
		/// </summary>
		public enum GaugeModes
		{
			Level = 0,
			Stage = 1
		}

		/// <summary>
		/// Either a tank definition or one of the DataStorageV2 record classes. It is null until
		/// ReadFromVariables assigns it, and it keeps its previous value when the selection matches
		/// no case.
		/// </summary>
		private object lintabStorage;
		private DtmMethodArgument arg;
		public LinearizationDataStorageV2(DtmMethodArgument arg)
		{
			this.lintabStorage = null;
			this.arg = arg;
		}

		/// <summary>
		/// Builds the storage object for the current selection, stores it and returns it. It
		/// returns null without touching lintabStorage when LinAssist_LinSelection does not exist.
		/// </summary>
		public object ReadFromVariables()
		{
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable instanceVariable = this.arg.Variables.GetVariable("LinAssist_LinSelection");
			if (instanceVariable == null)
			{
				return null;
			}
			int valueInt = instanceVariable.ValueInt;
			// Selection 0 builds a tank, 1 Peiltabelle, 2 Auslitern, 3 import and 4 flow. Any
			// other value returns whatever lintabStorage already held.
			switch (valueInt)
			{
				case 0:
					this.lintabStorage = ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionBase.GetTankFromVariables(this.arg.Variables, true, this.arg.Context);
					break;
				case 3:
					this.lintabStorage = new LinImportDataStorageV2();
					break;
				case 2:
					this.lintabStorage = new LinAusliternDataStorageV2();
					this.lintabStorage = LinAusliternDataStorageV2.ReadFromVariables(this.arg);
					break;
				case 1:
					this.lintabStorage = new LinPeiltabelleDataStorageV2();
					this.lintabStorage = LinPeiltabelleDataStorageV2.ReadFromVariables(this.arg);
					break;
				case 4:
					// For flow, the open-channel type picks the record: 241 to 246 inclusive give
					// Mcert, 9 Isco, 10 formula and 11 QH table. Any other type leaves
					// lintabStorage unchanged.
					instanceVariable = this.arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType");
					if (instanceVariable.ValueInt >= 241 && instanceVariable.ValueInt <= 246)
					{
						this.lintabStorage = McertDataStorageV2.ReadFromVariables(this.arg);
					}
					if (instanceVariable.ValueInt == 9)
					{
						this.lintabStorage = IscoDataStorageV2.ReadFromVariables(this.arg);
					}
					if (instanceVariable.ValueInt == 10)
					{
						this.lintabStorage = LinFormulaDataStorageV2.ReadFromVariables(this.arg);
					}
					if (instanceVariable.ValueInt == 11)
					{
						this.lintabStorage = LinQhTabelleDataStorageV2.ReadFromVariables(this.arg);
					}
					break;
			}
			return this.lintabStorage;
		}

		/// <summary>
		/// Restores the variables from the stored record. It returns 1 on success. It returns 0
		/// when the docu variable is missing or empty, when the hex decodes to nothing, or when the
		/// type byte is unknown. It returns -1 when the appended hash does not match the current
		/// parameters.
		/// </summary>
		public int ReadVariablesFromLinearizationDocu()
		{
			byte[] array = null;
			int num = 0;
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable instanceVariable;
			DtmMethodsBase functionsByNamespace = DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
			if (functionsByNamespace.IsMet8xx(this.arg))
			{
				// When IsMet8xx holds, each block has its own docu variable, named with the block
				// number padded to two digits; block 3 gives LinearizationDocu_03.
				instanceVariable=this.arg.Variables.GetVariable("LinearizationDocu_" + this.arg.BlockNo.ToString("00"));
			}
			else
			{
				instanceVariable=this.arg.Variables.GetVariable("LinearizationDocu");
			}
			// The device's unit code is the target for rescaling stored lengths. On a PROFIBUS/FF
			// unit table it is mapped to a HART code, because the AdjustValues methods convert
			// through the HART unit table.
			int adjustmentUnitCode=GetAdjustmentUnitCode(arg ,functionsByNamespace);
			UnitList unitList = functionsByNamespace.GetUnitList(this.arg);
			if (unitList.UsedTable == UnitList.Table.PB_FF)
			{
				adjustmentUnitCode = unitList.GetHartUnit(adjustmentUnitCode); //PROFIBUS or FF
			}
			
			if (instanceVariable!=null && instanceVariable.ValueStr != "")
			{
				// Selection is reset to 0 first, so tank records (types 2 to 5), which do not set
				// it below, end up selected as tank. The reset also stays in place when an unknown
				// type makes the method return 0.
				this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = 0;
				array = ByteArray.HexToBytes(instanceVariable.ValueStr);
				// A null or empty decode result both count as no record.
				if (array == null)
				{
					return 0;
				}
				
				if (array.Length == 0)
				{
					return 0;
				}
				// The first byte is the record type that the GetBytesForLinearizationDocu methods
				// write. Each branch decodes the rest and sets the selection that
				// ReadFromVariables maps back to the same storage class.
				if (array[0] == 2)
				{
					ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionSt.ReadFromLinearizationDocu(this.arg, array);
				}
				else if (array[0] == 5)
				{
					ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionSegment.ReadFromLinearizationDocu(this.arg, array);
				}
				else if (array[0] == 3)
				{
					ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionLy.ReadFromLinearizationDocu(this.arg, array);
				}
				else if (array[0] == 4)
				{
					ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionSphere.ReadFromLinearizationDocu(this.arg, array);
				}
				else if (array[0] == 1)
				{
					McertDataStorageV2 mcertDataStorageV = McertDataStorageV2.ReadFromLinearizationDocu(array);
					if (mcertDataStorageV != null)
					{
						IAdjustLinearizationUnit adjustLinearizationUnit = mcertDataStorageV;
						if (adjustLinearizationUnit != null)
						{
							adjustLinearizationUnit.AdjustValues(adjustmentUnitCode);
						}
						
						mcertDataStorageV.WriteToVariables(this.arg);
					}
					// Flow records select 4 and set the open-channel type group: 2 for Mcert, 4
					// for Isco, 3 for formula and 5 for QH.
					this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = 4;
					this.arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").SetOnlineValue(2);
				}
				else if (array[0] == 7)
				{
					IscoDataStorageV2 iscoDataStorageV = IscoDataStorageV2.ReadFromLinearizationDocu(array);
					if (iscoDataStorageV != null)
					{
						// The object returned here is exactly an IscoDataStorageV2, which does not
						// implement IAdjustLinearizationUnit. The cast therefore yields null, and
						// the stored codes are written back without rescaling.
						IAdjustLinearizationUnit adjustLinearizationUnit = iscoDataStorageV as IAdjustLinearizationUnit;
						if (adjustLinearizationUnit != null)
						{
							adjustLinearizationUnit.AdjustValues(adjustmentUnitCode);
						}
						
						iscoDataStorageV.WriteToVariables(this.arg);
					}
					this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = 4;
					this.arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").SetOnlineValue(4);
				}
				else if (array[0] == 6)
				{
					LinFormulaDataStorageV2 linFormulaDataStorageV = LinFormulaDataStorageV2.ReadFromLinearizationDocu(array);
					if (linFormulaDataStorageV != null)
					{
						IAdjustLinearizationUnit adjustLinearizationUnit = linFormulaDataStorageV;
						if (adjustLinearizationUnit != null)
						{
							adjustLinearizationUnit.AdjustValues(adjustmentUnitCode);
						}
						
						linFormulaDataStorageV.WriteToVariables(this.arg);
					}
					this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = 4;
					this.arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").SetOnlineValue(3);
				}
				else if (array[0] == 8)
				{
					LinImportDataStorageV2 linImportDataStorageV = LinImportDataStorageV2.ReadFromLinearizationDocu(array);
					if (linImportDataStorageV != null)
					{
						// LinImportDataStorageV2 does not implement IAdjustLinearizationUnit
						// either, so no rescaling happens for import records.
						IAdjustLinearizationUnit adjustLinearizationUnit = linImportDataStorageV as IAdjustLinearizationUnit;
						if (adjustLinearizationUnit != null)
						{
							adjustLinearizationUnit.AdjustValues(adjustmentUnitCode);
						}
						
						linImportDataStorageV.WriteToVariables(this.arg);
					}
					this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = 3;
				}
				else if (array[0] == 10)
				{
					LinAusliternDataStorageV2 linAusliternDataStorageV = LinAusliternDataStorageV2.ReadFromLinearizationDocu(array);
					if (linAusliternDataStorageV != null)
					{
						IAdjustLinearizationUnit adjustLinearizationUnit = linAusliternDataStorageV;
						if (adjustLinearizationUnit != null)
						{
							adjustLinearizationUnit.AdjustValues(adjustmentUnitCode);
						}
						
						linAusliternDataStorageV.WriteToVariables(this.arg);
					}
					this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = 2;
				}
				else if (array[0] == 9)
				{
					LinPeiltabelleDataStorageV2 linPeiltabelleDataStorageV = LinPeiltabelleDataStorageV2.ReadFromLinearizationDocu(array);
					if (linPeiltabelleDataStorageV != null)
					{
						IAdjustLinearizationUnit adjustLinearizationUnit = linPeiltabelleDataStorageV;
						if (adjustLinearizationUnit != null)
						{
							adjustLinearizationUnit.AdjustValues(adjustmentUnitCode);
						}
						
						linPeiltabelleDataStorageV.WriteToVariables(this.arg);
					}
					this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = 1;
				}
				else
					if (array[0] == 11)
				{
					LinQhTabelleDataStorageV2 linQhTabelleDataStorageV = LinQhTabelleDataStorageV2.ReadFromLinearizationDocu(this.arg, array);
					if (linQhTabelleDataStorageV != null)
					{
						IAdjustLinearizationUnit adjustLinearizationUnit = linQhTabelleDataStorageV;
						if (adjustLinearizationUnit != null)
						{
							adjustLinearizationUnit.AdjustValues(adjustmentUnitCode);
						}
						
						linQhTabelleDataStorageV.WriteToVariables(this.arg);
					}
					// QH records supply their own hash start position. For every other type num
					// stays 0, and the hash is taken from the end of the string.
					num = LinQhTabelleDataStorageV2.GetStartPositionHashValue(this.arg);					

					this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = 4;
					this.arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").SetOnlineValue(5);
					this.arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 11;
				}
				else
				{
					return 0;
				}
				
				// The hash is a 64-character hex tail appended by WriteToLinearizationDocu, and
				// shorter strings skip the check. For example, a 100-character string with num 0
				// compares characters 36 to 99. The variables have already been written above, so
				// a mismatch returns -1 while they hold the decoded values.
				if (instanceVariable.ValueStr.Length > 64)
				{
					byte[] hashOfLinearizationRelevantParameters = functionsByNamespace.GetHashOfLinearizationRelevantParameters(this.arg);
					if (num == 0) num = instanceVariable.ValueStr.Length - 64;	
					string text = instanceVariable.ValueStr.Substring(num, 64);
					if (text != ByteArray.BytesToHex(hashOfLinearizationRelevantParameters))
					{
						System.Diagnostics.Debug.WriteLine("ReadFromLinearizationDocu Hash Error");
						return -1;
					}
				}
			}
			else
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Returns the rescaling target unit. IsMet8xx devices use the function block's FbUnitSel;
		/// other devices use DeviceUnits_PhysicalValueUnit, falling back to DeviceUnit. The result
		/// is 0 when neither exists.
		/// </summary>
		private int GetAdjustmentUnitCode(DtmMethodArgument arg, DtmMethodsBase func)
		{
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable instanceVariable = null;
		
			if (func.IsMet8xx(arg))
			{
				instanceVariable = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo);
			}
			else
			{
				instanceVariable = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit");
				if (instanceVariable == null)
				{
					instanceVariable = arg.Variables.GetVariable("DeviceUnit");
				}
			}
			
			if (instanceVariable != null)
			{
				return instanceVariable.ValueInt;
			}
			return 0;
		}

		/// <summary>
		/// Serializes lintabStorage according to its runtime type and stores it as hex in the docu
		/// variable. It depends on ReadFromVariables having set lintabStorage.
		/// </summary>
		private void WriteToLinearizationDocu()
		{
			List<byte> list = null;
			if (this.lintabStorage is McertDataStorageV2)
			{
				McertDataStorageV2 mcertDataStorageV = this.lintabStorage as McertDataStorageV2;
				list = mcertDataStorageV.GetBytesForLinearizationDocu(this.arg);
			}
			if (this.lintabStorage is IscoDataStorageV2)
			{
				IscoDataStorageV2 iscoDataStorageV = this.lintabStorage as IscoDataStorageV2;
				list = iscoDataStorageV.GetBytesForLinearizationDocu(this.arg);
			}
			if (this.lintabStorage is LinFormulaDataStorageV2)
			{
				LinFormulaDataStorageV2 linFormulaDataStorageV = this.lintabStorage as LinFormulaDataStorageV2;
				list = linFormulaDataStorageV.GetBytesForLinearizationDocu(this.arg);
			}
			if (this.lintabStorage is LinAusliternDataStorageV2)
			{
				LinAusliternDataStorageV2 linAusliternDataStorageV = this.lintabStorage as LinAusliternDataStorageV2;
				list = linAusliternDataStorageV.GetBytesForLinearizationDocu(this.arg);
			}
			if (this.lintabStorage is LinPeiltabelleDataStorageV2)
			{
				LinPeiltabelleDataStorageV2 linPeiltabelleDataStorageV = this.lintabStorage as LinPeiltabelleDataStorageV2;
				list = linPeiltabelleDataStorageV.GetBytesForLinearizationDocu(this.arg);
			}
			
			if (this.lintabStorage is LinQhTabelleDataStorageV2)
			{
				LinQhTabelleDataStorageV2 linQhTabelleDataStorageV = this.lintabStorage as LinQhTabelleDataStorageV2;
				list = linQhTabelleDataStorageV.GetBytesForLinearizationDocu(this.arg);
			}
				
			if (this.lintabStorage is LinImportDataStorageV2)
			{
				LinImportDataStorageV2 linImportDataStorageV = this.lintabStorage as LinImportDataStorageV2;
				list = linImportDataStorageV.GetBytesForLinearizationDocu(this.arg);
			}
			// Tank definitions need extra values from InitTankCalcDataV2. Of those, only buu and
			// num are passed on, together with the two fading-out heights.
			if (this.lintabStorage is ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionBase)
			{
				int upperHeightPosition = 0;
				int lowerHeightPosition = 0;
				int positionHighPressureIsEmpty = 0;
				float liquidDensity = 0f;
				float liquidDensityUnitFactor = 0f;
				float referenceLiquidDensityUnitFactor = 0f;
				ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionBase bt = null;
				double num = 0.0;
				int buu = 0;
				ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManagerPlicsLightBase lmpl = null;
			   
				DtmMethodsBase.InitTankCalcDataV2(this.arg, ref bt, ref num, ref buu, ref lmpl, ref liquidDensity, ref liquidDensityUnitFactor, ref referenceLiquidDensityUnitFactor, ref upperHeightPosition, ref positionHighPressureIsEmpty, ref lowerHeightPosition);
				
				ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionBase tankDefinitionBase = this.lintabStorage as ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionBase;
				list = tankDefinitionBase.GetBytesForLinearizationDocu(this.arg, (float)this.arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl, (float)this.arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl, buu, (float)num);
			}
			DtmMethodsBase functionsByNamespace = DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
				ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable instanceVariable;
			if (functionsByNamespace.IsMet8xx(this.arg))
			{
				instanceVariable=this.arg.Variables.GetVariable("LinearizationDocu_" + this.arg.BlockNo.ToString("00"));
			}
			else
			{
				instanceVariable=this.arg.Variables.GetVariable("LinearizationDocu");
			}

			// The record bytes are followed by the parameter hash that
			// ReadVariablesFromLinearizationDocu checks. The whole list is then hex-encoded and
			// flagged as an offline change.
			if(instanceVariable!=null && list != null && list.Count > 0)
			{
				byte[] hashOfLinearizationRelevantParameters = functionsByNamespace.GetHashOfLinearizationRelevantParameters(this.arg);
				for (int i = 0; i < hashOfLinearizationRelevantParameters.Length; i++)
				{
					list.Add(hashOfLinearizationRelevantParameters[i]);
				}
				byte[] array=new byte[list.Count];
				list.CopyTo(array);

				instanceVariable.ValueStr = ByteArray.BytesToHex(array);
				instanceVariable.SetOfflineChanged();
			}
			// When no type matched, including a null lintabStorage, the docu is cleared. A
			// non-null but empty list leaves it untouched.
			if (list == null && instanceVariable != null)
			{
				instanceVariable.ValueStr = "";
				instanceVariable.SetOfflineChanged();
			}
		}

		/// <summary>
		/// Order matters: WriteToLinearizationDocu serializes whatever ReadFromVariables has just
		/// stored in lintabStorage.
		/// </summary>
		public void ReadFromVariablesAndWriteToLinearizationDocu()
		{
			this.ReadFromVariables();
			this.WriteToLinearizationDocu();
		}
	}

	/// <summary>
	/// Record for flow types 241 to 246, holding flume geometry and the unit code its lengths are
	/// given in.
	/// </summary>
	public class McertDataStorageV2 : IAdjustLinearizationUnit
	{
		/// <summary>
		/// Written as the second byte of the record; ReadFromLinearizationDocu skips it without
		/// checking.
		/// </summary>
		private static byte mcertRecordVersion = 1;

		public int FlumeType;
		public float ApproachWidth;
		public float ThroatWidth;
		public float HumpHeight;
		public float ThroatLength;
		public float Slope;
		public float NotchAngle;
		public float CrestWidth;
		public float CrestHeight;
		public float CrestLength;
		public int UnitCode;

		/// <summary>
		/// Copies the Mcert variables into a new instance. If any lookup or read throws, for
		/// example on a missing variable, the exception is swallowed and null is returned.
		/// </summary>
		public static McertDataStorageV2 ReadFromVariables(DtmMethodArgument arg)
		{
			try
			{
				McertDataStorageV2 mcertDataStorageV = new McertDataStorageV2();
				mcertDataStorageV.FlumeType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
				mcertDataStorageV.UnitCode = arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt;
				mcertDataStorageV.ApproachWidth = (float)arg.Variables.GetVariable("LinAssist_Flow_McertApproachWidth").ValueDbl;
				mcertDataStorageV.ThroatWidth = (float)arg.Variables.GetVariable("LinAssist_Flow_McertThroatWidth").ValueDbl;
				mcertDataStorageV.HumpHeight = (float)arg.Variables.GetVariable("LinAssist_Flow_McertHumpHeight").ValueDbl;
				mcertDataStorageV.ThroatLength = (float)arg.Variables.GetVariable("LinAssist_Flow_McertThroatLength").ValueDbl;
				mcertDataStorageV.Slope = (float)arg.Variables.GetVariable("LinAssist_Flow_McertSlope").ValueDbl;
				mcertDataStorageV.NotchAngle = (float)arg.Variables.GetVariable("LinAssist_Flow_McertNotchAngle").ValueDbl;
				mcertDataStorageV.CrestWidth = (float)arg.Variables.GetVariable("LinAssist_Flow_McertCrestWidth").ValueDbl;
				mcertDataStorageV.CrestHeight = (float)arg.Variables.GetVariable("LinAssist_Flow_McertCrestHeight").ValueDbl;
				mcertDataStorageV.CrestLength = (float)arg.Variables.GetVariable("LinAssist_Flow_McertCrestLength").ValueDbl;
				return mcertDataStorageV;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Layout: type 1, version, flume type and unit code, then nine 4-byte floats, 40 bytes in
		/// all. Both codes are cast to byte, so values above 255 keep only their low eight bits.
		/// </summary>
		public List<byte> GetBytesForLinearizationDocu(DtmMethodArgument arg)
		{
			McertDataStorageV2 this2 = this;
			List<byte> list = new List<byte>
			{
				1,
				mcertRecordVersion,
				(byte)this2.FlumeType,
				(byte)this2.UnitCode
			};
			ByteArray.FloatToBytesVVO3(this2.ApproachWidth, list);
			ByteArray.FloatToBytesVVO3(this2.ThroatWidth, list);
			ByteArray.FloatToBytesVVO3(this2.HumpHeight, list);
			ByteArray.FloatToBytesVVO3(this2.ThroatLength, list);
			ByteArray.FloatToBytesVVO3(this2.Slope, list);
			ByteArray.FloatToBytesVVO3(this2.NotchAngle, list);
			ByteArray.FloatToBytesVVO3(this2.CrestWidth, list);
			ByteArray.FloatToBytesVVO3(this2.CrestHeight, list);
			ByteArray.FloatToBytesVVO3(this2.CrestLength, list);
			return list;
		}

		/// <summary>
		/// Reads the layout written by GetBytesForLinearizationDocu, starting at index 2. An array
		/// too short for all fields throws inside the try and yields an all-zero instance rather
		/// than null.
		/// </summary>
		public static McertDataStorageV2 ReadFromLinearizationDocu(byte[] bytes)
		{
			bool flag = false;
			McertDataStorageV2 mcertDataStorageV = new McertDataStorageV2();
			int num = 2;
			try
			{
				mcertDataStorageV.FlumeType = bytes[num];
				num++;
				mcertDataStorageV.UnitCode = bytes[num];
				num++;
				mcertDataStorageV.ApproachWidth = ByteArray.BytesToFloatVVO3(bytes, num);
				num += 4;
				mcertDataStorageV.ThroatWidth = ByteArray.BytesToFloatVVO3(bytes, num);
				num += 4;
				mcertDataStorageV.HumpHeight = ByteArray.BytesToFloatVVO3(bytes, num);
				num += 4;
				mcertDataStorageV.ThroatLength = ByteArray.BytesToFloatVVO3(bytes, num);
				num += 4;
				mcertDataStorageV.Slope = ByteArray.BytesToFloatVVO3(bytes, num);
				num += 4;
				mcertDataStorageV.NotchAngle = ByteArray.BytesToFloatVVO3(bytes, num);
				num += 4;
				mcertDataStorageV.CrestWidth = ByteArray.BytesToFloatVVO3(bytes, num);
				num += 4;
				mcertDataStorageV.CrestHeight = ByteArray.BytesToFloatVVO3(bytes, num);
				num += 4;
				mcertDataStorageV.CrestLength = ByteArray.BytesToFloatVVO3(bytes, num);
				num += 4;
			}
			catch
			{
				flag = true;
			}
			if (flag)
			{
				mcertDataStorageV = new McertDataStorageV2();
			}
			return mcertDataStorageV;
		}

		/// <summary>
		/// Pushes the values as online values. The unit code is mapped from HART into the context's
		/// unit code list.
		/// </summary>
		public void WriteToVariables(DtmMethodArgument arg)
		{
			McertDataStorageV2 this2 = this;
			arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").SetOnlineValue(this2.FlumeType);
			arg.Variables.GetVariable("LinAssist_AdjustUnit").SetOnlineValue(UnitList.GetUnitCodeFromHart(this2.UnitCode, arg.Context));
			arg.Variables.GetVariable("LinAssist_Flow_McertApproachWidth").SetOnlineValue(this2.ApproachWidth);
			arg.Variables.GetVariable("LinAssist_Flow_McertThroatWidth").SetOnlineValue(this2.ThroatWidth);
			arg.Variables.GetVariable("LinAssist_Flow_McertHumpHeight").SetOnlineValue(this2.HumpHeight);
			arg.Variables.GetVariable("LinAssist_Flow_McertThroatLength").SetOnlineValue(this2.ThroatLength);
			arg.Variables.GetVariable("LinAssist_Flow_McertSlope").SetOnlineValue(this2.Slope);
			arg.Variables.GetVariable("LinAssist_Flow_McertNotchAngle").SetOnlineValue(this2.NotchAngle);
			arg.Variables.GetVariable("LinAssist_Flow_McertCrestWidth").SetOnlineValue(this2.CrestWidth);
			arg.Variables.GetVariable("LinAssist_Flow_McertCrestHeight").SetOnlineValue(this2.CrestHeight);
			arg.Variables.GetVariable("LinAssist_Flow_McertCrestLength").SetOnlineValue(this2.CrestLength);
			
		}
		
		/// <summary>
		/// Rescales the stored lengths to the target unit; a UnitCode of 0 or an equal code skips
		/// the scaling. The factor is what 1 in the stored unit converts to, so a factor of 10
		/// turns an approach width of 0.5 into 5. Slope and NotchAngle are not scaled.
		/// </summary>
		public void AdjustValues(int adjustmentUnitCode)
		{
			if (UnitCode == adjustmentUnitCode || UnitCode == 0)
			{
				return;
			}
			UnitList unitList=new UnitList(UnitList.Table.HART);
			float cf = (float)unitList.ConvertUnit(1, UnitCode, adjustmentUnitCode, 1);
			UnitCode = adjustmentUnitCode;
			ApproachWidth *= cf;
			CrestWidth *= cf;
			CrestLength *= cf;
			CrestHeight *= cf;
			HumpHeight *= cf;
			ThroatWidth *= cf;
			ThroatLength *= cf;
		}
	}

	/// <summary>
	/// Flow record of type 7 that holds only an Isco flume type and a flow unit code. It does not
	/// implement IAdjustLinearizationUnit.
	/// </summary>
	public class IscoDataStorageV2
	{
		private static byte recordVersion = 1;

		public int FlumeType;
		public int UnitCode;

		public static IscoDataStorageV2 ReadFromVariables(DtmMethodArgument arg)
		{
			try
			{
				IscoDataStorageV2 iscoDataStorageV = new IscoDataStorageV2();
				iscoDataStorageV.FlumeType = arg.Variables.GetVariable("LinAssist_Flow_IscoFlumeTypeList").ValueInt;
				iscoDataStorageV.UnitCode = arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt;
				return iscoDataStorageV;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Four bytes: type 7, version, flume type and unit code, with each code truncated to a
		/// byte.
		/// </summary>
		public List<byte> GetBytesForLinearizationDocu(DtmMethodArgument arg)
		{
			IscoDataStorageV2 this2 = this;
			List<byte> list = new List<byte>
			{
				7,
				recordVersion,
				(byte)this2.FlumeType,
				(byte)this2.UnitCode
			};
			return list;
		}

		/// <summary>
		/// An array too short for both codes falls back to an all-zero instance.
		/// </summary>
		public static IscoDataStorageV2 ReadFromLinearizationDocu(byte[] bytes)
		{
			bool flag = false;
			IscoDataStorageV2 iscoDataStorageV = new IscoDataStorageV2();
			int num = 2;
			try
			{
				iscoDataStorageV.FlumeType = bytes[num];
				num++;
				iscoDataStorageV.UnitCode = bytes[num];
				num++;
			}
			catch
			{
				flag = true;
			}
			if (flag)
			{
				iscoDataStorageV = new IscoDataStorageV2();
			}
			return iscoDataStorageV;
		}

		/// <summary>
		/// Sets ValueInt directly rather than an online value, and writes the unit code without any
		/// HART mapping.
		/// </summary>
		public void WriteToVariables(DtmMethodArgument arg)
		{
			IscoDataStorageV2 this2 = this;
			arg.Variables.GetVariable("LinAssist_Flow_IscoFlumeTypeList").ValueInt = this2.FlumeType;
			arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = this2.UnitCode;
		}
	}

	/// <summary>
	/// Flow formula record of type 6. Version 2 adds the height unit code at the end.
	/// </summary>
	public class LinFormulaDataStorageV2 : IAdjustLinearizationUnit
	{
		private static byte recordVersion = 2;

		public double Exponent;
		public double FactorK;
		public double MinHeight;
		public int UnitCode;
		public int HeightUnitCode;

		public static LinFormulaDataStorageV2 ReadFromVariables(DtmMethodArgument arg)
		{
			try
			{
				LinFormulaDataStorageV2 linFormulaDataStorageV = new LinFormulaDataStorageV2();
				linFormulaDataStorageV.Exponent = arg.Variables.GetVariable("LinAssist_Flow_FormulaExponentExp").ValueDbl;
				linFormulaDataStorageV.FactorK = arg.Variables.GetVariable("LinAssist_Flow_FormulaFactorK").ValueDbl;
				linFormulaDataStorageV.UnitCode = arg.Variables.GetVariable("LinAssist_Flow_FormulaFlowUnit").ValueInt;
				linFormulaDataStorageV.HeightUnitCode = arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt;
				linFormulaDataStorageV.MinHeight = arg.Variables.GetVariable("LinAssist_Flow_FormulaMinFlowHeight").ValueDbl;
				return linFormulaDataStorageV;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Layout: 6, version and flow unit code, then Exponent, FactorK and MinHeight as 4-byte
		/// floats, then the height unit code, 16 bytes in all. The doubles are narrowed to float,
		/// so precision beyond float is lost on a round trip.
		/// </summary>
		public List<byte> GetBytesForLinearizationDocu(DtmMethodArgument arg)
		{
			LinFormulaDataStorageV2 this2 = this;
			List<byte> list = new List<byte>
			{
				6,
				recordVersion,
				(byte)this2.UnitCode
			};
			ByteArray.FloatToBytesVVO3((float)this2.Exponent, list);
			ByteArray.FloatToBytesVVO3((float)this2.FactorK, list);
			ByteArray.FloatToBytesVVO3((float)this2.MinHeight, list);
			list.Add((byte)HeightUnitCode);
			return list;
		}

		/// <summary>
		/// The version byte at index 1 decides whether the trailing height unit is read. Version 1
		/// records leave HeightUnitCode at 0, which AdjustValues later replaces without scaling. A
		/// throw leaves an all-zero instance.
		/// </summary>
		public static LinFormulaDataStorageV2 ReadFromLinearizationDocu(byte[] bytes)
		{
			bool flag = false;
			LinFormulaDataStorageV2 linFormulaDataStorageV = new LinFormulaDataStorageV2();
			int num = 2;
			try
			{
				byte rnr=bytes[1];
				linFormulaDataStorageV.UnitCode = bytes[num];
				num++;
				linFormulaDataStorageV.Exponent = ByteArray.BytesToFloatVVO3(bytes, num);
				num += 4;
				linFormulaDataStorageV.FactorK = ByteArray.BytesToFloatVVO3(bytes, num);
				num += 4;
				linFormulaDataStorageV.MinHeight = ByteArray.BytesToFloatVVO3(bytes, num);
				num += 4;
				if (rnr >= 2)
				{
					linFormulaDataStorageV.HeightUnitCode = bytes[num];
					num++;
				}
			}
			catch
			{
				flag = true;
			}
			if (flag)
			{
				linFormulaDataStorageV = new LinFormulaDataStorageV2();
			}
			return linFormulaDataStorageV;
		}

		/// <summary>
		/// The height unit is mapped from HART into the context's code list, while the flow unit is
		/// written as stored.
		/// </summary>
		public void WriteToVariables(DtmMethodArgument arg)
		{
			LinFormulaDataStorageV2 this2 = this;
			arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = UnitList.GetUnitCodeFromHart(this2.HeightUnitCode, arg.Context);
			arg.Variables.GetVariable("LinAssist_Flow_FormulaFlowUnit").ValueInt = this2.UnitCode;
			arg.Variables.GetVariable("LinAssist_Flow_FormulaExponentExp").ValueDbl = this2.Exponent;
			arg.Variables.GetVariable("LinAssist_Flow_FormulaFactorK").ValueDbl = this2.FactorK;
			arg.Variables.GetVariable("LinAssist_Flow_FormulaMinFlowHeight").ValueDbl = this2.MinHeight;
		}
		
		/// <summary>
		/// Only MinHeight is rescaled; Exponent, FactorK and the flow unit stay unchanged. A
		/// HeightUnitCode of 0 simply adopts the target code.
		/// </summary>
		public void AdjustValues(int adjustmentUnitCode)
		{
			if (HeightUnitCode == 0)
			{
				HeightUnitCode = adjustmentUnitCode;
				return;
			}
			if (HeightUnitCode == adjustmentUnitCode)
			{
				return;
			}
			
			UnitList unitList=new UnitList(UnitList.Table.HART);
			float cf = (float)unitList.ConvertUnit(1, HeightUnitCode, adjustmentUnitCode, 1);
			MinHeight *= cf;
			HeightUnitCode = adjustmentUnitCode;
			
		}
	}

	/// <summary>
	/// Import record of type 8. It carries nothing beyond type and version: reading ignores the
	/// bytes, and writing to the variables does nothing.
	/// </summary>
	public class LinImportDataStorageV2
	{
		private static byte recordVersion = 1;

		public static LinImportDataStorageV2 ReadFromVariables(DtmMethodArgument arg)
		{
			try
			{
				LinImportDataStorageV2 linImportDataStorageV = new LinImportDataStorageV2();
				return linImportDataStorageV;
			}
			catch
			{
			}
			return null;
		}

		public List<byte> GetBytesForLinearizationDocu(DtmMethodArgument arg)
		{
			LinImportDataStorageV2 this2 = this;
			List<byte> list = new List<byte>
			{
				8,
				recordVersion
			};
			return list;
		}

		public static LinImportDataStorageV2 ReadFromLinearizationDocu(byte[] bytes)
		{
			LinImportDataStorageV2 linImportDataStorageV = new LinImportDataStorageV2();
			return linImportDataStorageV;
		}

		public void WriteToVariables(DtmMethodArgument arg)
		{
		}
	}

	/// <summary>
	/// Auslitern record of type 10. It holds one offset and a flag for distance measurement;
	/// version 2 adds the offset's unit code.
	/// </summary>
	public class LinAusliternDataStorageV2: IAdjustLinearizationUnit
	{
		private static byte recordVersion = 2;

		public double Offset = 0.0;
		public byte IsDistanceMeasurement = 0;
		public int UnitCode = 0;

		/// <summary>
		/// The flag picks the source of Offset: 1 reads LinAssist_EmptyDistance and any other value
		/// reads LinAssist_SocketCorrection. A throwing lookup gives null.
		/// </summary>
		public static LinAusliternDataStorageV2 ReadFromVariables(DtmMethodArgument arg)
		{
			try
			{
				LinAusliternDataStorageV2 linAusliternDataStorageV = new LinAusliternDataStorageV2();
				linAusliternDataStorageV.IsDistanceMeasurement = (byte)arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt;
				if (linAusliternDataStorageV.IsDistanceMeasurement == 1)
				{
					linAusliternDataStorageV.Offset = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;
				}
				else
				{
					linAusliternDataStorageV.Offset = arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;
				}
				linAusliternDataStorageV.UnitCode = arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt;
				return linAusliternDataStorageV;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Layout: 10, version, Offset as a 4-byte float, the flag and the unit code, 8 bytes in
		/// all.
		/// </summary>
		public List<byte> GetBytesForLinearizationDocu(DtmMethodArgument arg)
		{
			LinAusliternDataStorageV2 this2 = this;
			List<byte> list = new List<byte>
			{
				10,
				recordVersion
			};
			ByteArray.FloatToBytesVVO3((float)this2.Offset, list);
			list.Add(IsDistanceMeasurement);
			list.Add((byte)UnitCode);
			return list;
		}

		/// <summary>
		/// There is no try/catch here, so an array too short for the offset and flag makes this
		/// throw to the caller. The unit code is read only for version 2 or later; otherwise it
		/// stays 0.
		/// </summary>
		public static LinAusliternDataStorageV2 ReadFromLinearizationDocu(byte[] bytes)
		{
			LinAusliternDataStorageV2 linAusliternDataStorageV = new LinAusliternDataStorageV2();
			int num = 2;
			byte rNR =bytes[1];
			linAusliternDataStorageV.Offset = ByteArray.BytesToFloatVVO3(bytes, num);
			num += 4;
			linAusliternDataStorageV.IsDistanceMeasurement = bytes[num];
			num++;
			if (rNR >= 2)
			{
				linAusliternDataStorageV.UnitCode = bytes[num];
				num++;
			}
			return linAusliternDataStorageV;
		}

		/// <summary>
		/// Writes the offset back to the variable its flag selects and clears both fading-out
		/// heights. LinAssist_AdjustUnit is overwritten only when UnitCode is above 0.
		/// </summary>
		public void WriteToVariables(DtmMethodArgument arg)
		{
			LinAusliternDataStorageV2 this2 = this;
			if (this2.IsDistanceMeasurement == 1)
			{
				arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = this2.Offset;
			}
			else
			{
				arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = this2.Offset;
			}
			arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = this2.IsDistanceMeasurement;
			
			DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace).SetLinAssistVesselTypeUnit(arg);
			
			arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = 0.0;
			arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = 0.0;
			
			if (this2.UnitCode>0)
			{
				arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = UnitList.GetUnitCodeFromHart(this2.UnitCode, arg.Context);				
			}
		}
		
		/// <summary>
		/// A code of 0 adopts the target, and an equal code does nothing. Otherwise Offset is
		/// multiplied by the factor for 1 stored unit, so a factor of 0.001 turns 1500 into 1.5.
		/// </summary>
		public void AdjustValues(int adjustmentUnitCode)
		{
			if (UnitCode == 0)
			{
				UnitCode = adjustmentUnitCode;
				return;
			}
			if (UnitCode == adjustmentUnitCode)
			{
				return;
			}
			
			UnitList unitList=new UnitList(UnitList.Table.HART);
			float cf = (float)unitList.ConvertUnit(1, UnitCode, adjustmentUnitCode, 1);
			Offset *= cf;
			UnitCode = adjustmentUnitCode;
		}
	}
}
