/*
 * Builds the item lists shown by the DTM's measured-value view, measured-value page and diagnostic
 * page. It also holds two checks that correct FB variables in place and several checks that report
 * which optional views a device supports. Each list method walks the measurement loops from 1 to
 * MaxMstCount and keeps only those that IsMstActive accepts. BlockNoFromItemNo and
 * ItemNoFromBlockNo translate between item numbers and FB/AB/PB/EB block numbers, so each output
 * block can be grouped under the loop that feeds it. Items are addressed by path strings such as
 * "MST_001/MW_phys", with numbers formatted to three digits. Device type ids and
 * IsCompatibleVersion letters switch sections and labels on or off, and DiagValuePageList calls
 * the relay availability checks to decide which statistics rows appear.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;



namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class MetScanPrMethods : DtmMethodsBase
	{



		/// <summary>
		/// For each FB instance, forces FbAdjustFormat to 2 when FbUnitSel reads 153. Any other
		/// unit selection leaves FbAdjustFormat as it was, and instances where either variable is
		/// missing are skipped by the nested null checks.
		/// </summary>
		public void checkFbDZPCal(InstanceVariables vars)
		{
			// Instance numbers are 1-based and the bound is reread from MaxFbCount on each pass,
			// so a count of 0 runs no iteration.
			for (int i = 1; i <= vars.GetVariable("MaxFbCount").ValueInt; i++)
			{
				if (vars.GetVariable("FbAdjustFormat", "FB", i) != null)
					if (vars.GetVariable("FbUnitSel", "FB", i) != null)
                        if (vars.GetVariable("FbUnitSel", "FB", i).ValueInt == 153)
							vars.GetVariable("FbAdjustFormat", "FB", i).ValueInt = 2;
			}
		}


		/// <summary>
		/// Keeps each FB instance's stored minimum at or below its maximum by swapping the two
		/// values when they are reversed. For example, Min 100 and Max 20 become Min 20 and Max
		/// 100. Equal or already ordered pairs are left untouched, as are instances where either
		/// variable is missing.
		/// </summary>
		public void CheckFbAdjustPhysRanges(InstanceVariables vars)
		{//sometimes FbAdjustPhysRangeMax < FbAdjustPhysRangeMin
			for (int i = 1; i <= vars.GetVariable("MaxFbCount").ValueInt; i++)
			{
				InstanceVariable iv1 = vars.GetVariable("FbAdjustPhysRangeMax", "FB", i);
				InstanceVariable iv2 = vars.GetVariable("FbAdjustPhysRangeMin", "FB", i);
				if (iv1 != null && iv2 != null)
				{
					// Both values are read into locals before either is written, so the swap does
					// not lose the value overwritten first.
					double dd = iv2.ValueDbl;
					double dh = iv1.ValueDbl;
					if (dd > dh)
					{
						iv1.ValueDbl = dd;
						iv2.ValueDbl = dh;
					}
				}
			}
		}

        
		/// <summary>
		/// Get measurement values to display in the DTM measurements value view
		/// </summary>
		/// <returns>measurement values</returns>
		[DtmFunctionAttribute("Liste der Messwerte die im DTM angezeigt werden")]
		[UsedVariables("")]
		public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
		{
			// Returns one block per active measurement loop, named MST_ plus the three-digit loop
			// number, so loop 2 gives MST_002. Inactive loops produce no block, so the list can be
			// shorter than MaxMstCount or empty.
			MvItemInfoList ret = new MvItemInfoList();
			ret.Blocks = new MvItemInfoListCollection();

			// instanceNo is read from MaxMstCount once, before the first pass, and itemNo counts
			// from 1 up to it.
			for (int instanceNo = arg.Variables.GetVariable("MaxMstCount").ValueInt, itemNo = 1; itemNo <= instanceNo; itemNo++)
			{
				// IsMstActive takes only a DtmMethodArgument, so the loop number is passed by
				// wrapping it in a new argument with the same variables, context and dictionary.
				DtmMethodArgument loopArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, itemNo);
				if (IsMstActive(loopArg))
				{
					MvItemInfoList il = new MvItemInfoList();
					il.Name = "MST_" + itemNo.ToString("000");
					// With exactly one loop the block label stays empty; with more loops each
					// block is labelled by MstLabelText.
					if (instanceNo == 1)
						il.Label = "";
					else
						il.Label = MstLabelText(itemNo, arg.Context, arg.Dictionary);
					il.ItemNo = itemNo;

					// On device type 160662, loops 4 and up get only the single switching value
					// MW_schalt. Loops 1 to 3 there, and every loop on other device types, get
					// MW_phys, MW_proz, MW_linproz and MW_skal. Names here are relative to the
					// block, whereas MeasValuePageList prefixes them with the block name.
					if (arg.Context.DeviceTypeId != "160662" || itemNo < 4)
					{
						MvItemInfo mi = new MvItemInfo("MW_phys", MeasValueTypeText(10, arg.Dictionary));
						il.Items.Add(mi);

						mi = new MvItemInfo("MW_proz", MeasValueTypeText(1, arg.Dictionary));
						il.Items.Add(mi);

						mi = new MvItemInfo("MW_linproz", MeasValueTypeText(2, arg.Dictionary));
						il.Items.Add(mi);

						mi = new MvItemInfo("MW_skal", MeasValueTypeText(3, arg.Dictionary));
						il.Items.Add(mi);
					}
					else
					{
						// The switching value reuses type text 10, the same text as the physical
						// value.
						MvItemInfo mi = new MvItemInfo("MW_schalt", MeasValueTypeText(10, arg.Dictionary));
						il.Items.Add(mi);
					}
					ret.Blocks.Add(il);
				}
			}
			return ret;
		}

		
		/// <summary>
		/// Get measurement values to display in the DTM page with the measurement values
		/// </summary>
		/// <returns>measurement values</returns>
		[DtmFunctionAttribute("Liste der Messwerte die auf der Messwert-Page angezeigt werden")]
		[UsedVariables("")]
		public virtual MvItemInfoList MeasValuePageList(DtmMethodArgument arg)
		{
            // lib is the methods object registered for the context's function namespace, and the
            // ItemNoFromBlockNo calls below go through it rather than through this instance.
            MetScanPrMethods lib = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;



            // The page list holds, in order: an All block, one block per active loop, a digital
            // input block on device types 160391/161391, relays, currents, PLS outputs and, when
            // enabled, a totalizer block. The digital input, current and PLS blocks are dropped
            // when they end up empty.
            MvItemInfoList pl = new MvItemInfoList();
			pl.Blocks = new MvItemInfoListCollection();

			// complete MST block - all MST variables
			MvItemInfoList il = new MvItemInfoList();
			il.Name = "All";
			il.Label = arg.Dictionary.Text("7149");
			il.ContentType = "All";
			pl.Blocks.Add(il);
			// allList keeps a reference to the All block because il is reused for every later
			// block, and the loop section still appends to the All block through it.
			MvItemInfoList allList = il;

			// On device type 160662, the All block gets fixed items for loops 1 to 3 (MW_linproz)
			// and 4 to 6 (MW_schalt) regardless of MaxMstCount, labelled by loop number. Items 1
			// to 3 are added unconditionally, while 4 to 6 get a blank label when that loop is
			// inactive.
			if (arg.Context.DeviceTypeId == "160662")
			{
				for (int i = 1; i <= 3; i++)
				{
					MvItemInfo mi = new MvItemInfo("MST_" + i.ToString("000") + "/MW_linproz", i.ToString(""));
					il.Items.Add(mi);
				}
				for (int i = 4; i <= 6; i++)
				{
					MvItemInfo mi = new MvItemInfo("MST_" + i.ToString("000") + "/MW_schalt", i.ToString(""));
					DtmMethodArgument loopArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
					if (IsMstActive(loopArg))
						mi.Label = arg.Dictionary.Text("7142", i.ToString());
					else
						mi.Label = "";
					il.Items.Add(mi);
				}
			}


			// One MeasLoop block is built per active loop, and its first item is the FbTag
			// variable of the FB block that the loop maps to.
			for (int itemNo = 1; itemNo <= arg.Variables.GetVariable("MaxMstCount").ValueInt; itemNo++)
			{
				DtmMethodArgument loopArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, itemNo);
				if (IsMstActive(loopArg))
				{
					// bNo is the FB block number mapped from this loop's item number.
					int bNo = BlockNoFromItemNo(itemNo, "FB", "", arg.Context.DeviceTypeId);
					// mstNo is the loop number that each output's source FB, translated back to a
					// loop number, must equal for that output to join this block.
					int mstNo = itemNo;
					il = new MvItemInfoList();
					il.Name = "MST_" + itemNo.ToString("000");
					il.Label = MstLabelText(itemNo, arg.Context, arg.Dictionary);
					il.ContentType = "MeasLoop";
					il.ItemNo = itemNo;
					
					MvItemInfo mvii = new MvItemInfo("FbTag", arg.Dictionary.Text("6055")); 
					mvii.BlockNo = bNo;
					mvii.BlockType = "FB";
					mvii.ContentType = "Variable";
					il.Items.Add(mvii);

					// Same item split as in MeasValueList, but each path is prefixed with the
					// block name, e.g. MST_002/MW_proz.
					if (arg.Context.DeviceTypeId != "160662" || itemNo < 4)
					{
						MvItemInfo mi = new MvItemInfo(il.Name + "/MW_phys", MeasValueTypeText(10, arg.Dictionary));
						il.Items.Add(mi);

						mi = new MvItemInfo(il.Name + "/MW_proz", MeasValueTypeText(1, arg.Dictionary));
						il.Items.Add(mi);

						mi = new MvItemInfo(il.Name + "/MW_linproz", MeasValueTypeText(2, arg.Dictionary));
						il.Items.Add(mi);

						mi = new MvItemInfo(il.Name + "/MW_skal", MeasValueTypeText(3, arg.Dictionary));
						il.Items.Add(mi);
					}
					else
					{
						MvItemInfo mi = new MvItemInfo(il.Name + "/MW_schalt", MeasValueTypeText(10, arg.Dictionary));
						il.Items.Add(mi);
					}

					// On every device type except 160662, the loop's MW_linproz is also added to
					// the All block. Device types 160391 and 161391 label it with the loop number,
					// e.g. text 7142 with "2" for loop 2, while the others use one shared text for
					// every loop.
					if (arg.Context.DeviceTypeId != "160662")
					{
						MvItemInfo mi = new MvItemInfo();
						if (arg.Context.DeviceTypeId != "160391" && arg.Context.DeviceTypeId != "161391")
							mi = new MvItemInfo(il.Name + "/MW_linproz", arg.Dictionary.Text("6123"));
						else
							mi = new MvItemInfo(il.Name + "/MW_linproz", arg.Dictionary.Text("7142", itemNo.ToString("")));
						allList.Items.Add(mi);
					}


					// A relay output joins this loop when its AbSourceBlock, translated from an FB
					// block number to a loop number, equals mstNo; outputs without AbSourceBlock
					// are skipped. The current and PLS loops below use the same pattern with their
					// own counts and mappings, so an output whose source matches no active loop
					// appears in no loop block.
					for (int abI = 1; abI <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; abI++)
					{
						int abNo = BlockNoFromItemNo(abI, "AB", "relais", arg.Context.DeviceTypeId);
						InstanceVariable iv1 = arg.Variables.GetVariable("AbSourceBlock", "AB", abNo);
						if (iv1 != null)
						{
							if (lib.ItemNoFromBlockNo(iv1.ValueInt, "FB", arg.Context.DeviceTypeId) == mstNo)
							{
								MvItemInfo mi = new MvItemInfo("AB_" + abNo.ToString("000") + "/MW_schalt", arg.Dictionary.Text("4347", abI.ToString()));
								il.Items.Add(mi);
							}
						}
					}
					for (int abI = 1; abI <= arg.Variables.GetVariable("MaxStromCount").ValueInt; abI++)
					{
						int abNo = BlockNoFromItemNo(abI, "AB", "current", arg.Context.DeviceTypeId);
						InstanceVariable iv1 = arg.Variables.GetVariable("AbSourceBlock", "AB", abNo);
						if (iv1 != null)
						{
							if (lib.ItemNoFromBlockNo(iv1.ValueInt, "FB", arg.Context.DeviceTypeId) == mstNo)
							{
								MvItemInfo mi = new MvItemInfo("AB_" + abNo.ToString("000") + "/MW_phys", StromLabelText(abI, arg.Context, arg.Dictionary));
								il.Items.Add(mi);
							}
						}
					}
					// PLS outputs use PbSourceBlock and the "pls" mapping instead of
					// AbSourceBlock.
					for (int abI = 1; abI <= arg.Variables.GetVariable("MaxPbCount").ValueInt; abI++)
					{
						int abNo = BlockNoFromItemNo(abI, "PB", "pls", arg.Context.DeviceTypeId);
						InstanceVariable iv1 = arg.Variables.GetVariable("PbSourceBlock", "PB", abNo);
						if (iv1 != null)
						{
							if (lib.ItemNoFromBlockNo(iv1.ValueInt, "FB", arg.Context.DeviceTypeId) == mstNo)
							{
								MvItemInfo mi = new MvItemInfo("PB_" + abNo.ToString("000") + "/MW_phys", arg.Dictionary.Text("7329", abI.ToString()));
								il.Items.Add(mi);
							}
						}
					}

					
					pl.Blocks.Add(il);
				}
			}


			// Digital inputs are listed only for device types 160391 and 161391. Each input up to
			// MaxDigitalInputCount gets one EB switching value, with no activity or source check.
			if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
			{
				il = new MvItemInfoList();
				il.Blocks = new MvItemInfoListCollection();
				il.Label = arg.Dictionary.Text("sId_68");
				il.Name = "DigitalInput";
				il.ContentType = "DigitalInput";

				for (int abI = 1; abI <= arg.Variables.GetVariable("MaxDigitalInputCount").ValueInt; abI++)
				{
					int abNo = BlockNoFromItemNo(abI, "EB", "digital", arg.Context.DeviceTypeId);
					MvItemInfo mi = new MvItemInfo("EB_" + abNo.ToString("000") + "/MW_schalt", arg.Dictionary.Text("sId_69", abI.ToString()));
					il.Items.Add(mi);
				}
				if (il.Items.Count > 0)
					pl.Blocks.Add(il);
			}


			il = new MvItemInfoList();
			il.Blocks = new MvItemInfoListCollection();
			il.Label = arg.Dictionary.Text("4346");
			il.Name = "Relais";
			il.ContentType = "Relais";


			// The Relais block always starts with the standard fault relay, so this block is
			// always added. Device types 160391 and 161391 give that entry a different label.
			int faultRelaisAbNo = GetStandardFaultRelaisAb(arg);
			string label = arg.Dictionary.Text("6076");
			if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
			{
				label = arg.Dictionary.Text("sId_70");
			}
			MvItemInfo mii = new MvItemInfo("AB_" + faultRelaisAbNo.ToString("000") + "/MW_schalt",
						    label);
			il.Items.Add(mii);

			for (int abI = 1; abI <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; abI++)
			{
				int abNo = BlockNoFromItemNo(abI, "AB", "relais", arg.Context.DeviceTypeId);
				
				label = arg.Dictionary.Text("4347", abI.ToString());
				InstanceVariable abType = arg.Variables.GetVariable("AbType","AB", abNo);
				
				if (abType != null)
				{
					// A relay whose AbType is 6 gets the same text as the standard fault relay.
					// Any other or missing AbType keeps the numbered text, e.g. relay 3 gets text
					// 4347 with "3".
					if (abType.ValueInt == 6)
					{
						label = arg.Dictionary.Text("6076");
					}
				}
				MvItemInfo mi = new MvItemInfo("AB_" + abNo.ToString("000") + "/MW_schalt", label);
				il.Items.Add(mi);
			}
			if (il.Items.Count > 0)
				pl.Blocks.Add(il);


			il = new MvItemInfoList();
			il.Blocks = new MvItemInfoListCollection();
			il.Label = arg.Dictionary.Text("3502");
			il.Name = "Current";
			il.ContentType = "Current";

			// Every current output up to MaxStromCount is listed here, whichever loop feeds it and
			// whether or not that loop is active.
			for (int abI = 1; abI <= arg.Variables.GetVariable("MaxStromCount").ValueInt; abI++)
			{
				int abNo = BlockNoFromItemNo(abI, "AB", "current", arg.Context.DeviceTypeId);
				MvItemInfo mi = new MvItemInfo("AB_" + abNo.ToString("000") + "/MW_phys", StromLabelText(abI, arg.Context, arg.Dictionary));
				il.Items.Add(mi);
			}
			if (il.Items.Count > 0)
				pl.Blocks.Add(il);


			il = new MvItemInfoList();
			il.Blocks = new MvItemInfoListCollection();
			il.Label = arg.Dictionary.Text("6316");
			il.Name = "PLS";
			il.ContentType = "PLS";

			// A PLS output appears only when its PbSourceBlock is non-zero and the loop it maps to
			// is active. Here the PB number is the counter itself rather than a BlockNoFromItemNo
			// result, so PLS 2 is addressed as PB_002/MW_phys.
			for (int abI = 1; abI <= arg.Variables.GetVariable("MaxPbCount").ValueInt; abI++)
			{
				InstanceVariable iv1 = arg.Variables.GetVariable("PbSourceBlock", "PB", abI);
				if (iv1 != null)
				{
					if (iv1.ValueInt != 0)
					{
						// ItemNoFromBlockNo turns the FB source into a loop number so that
						// IsMstActive can test that loop.
						DtmMethodArgument loopArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, lib.ItemNoFromBlockNo(iv1.ValueInt, "FB", arg.Context.DeviceTypeId));
						if (IsMstActive(loopArg))
						{
							MvItemInfo mi = new MvItemInfo("PB_" + abI.ToString("000") + "/MW_phys", arg.Dictionary.Text("7329", abI.ToString()));
							il.Items.Add(mi);
						}
					}
				}
			}
			if (il.Items.Count > 0)
				pl.Blocks.Add(il);

			if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
			{
				// Only FB 1 is consulted. The block holds totalizer 1 with its reset button, and
				// adds totalizer 2 with its own reset only on version V compatible devices where
				// FbTotalizer2Enabled is 1.
				if ((arg.Variables.GetVariable("FbType", "FB", 1).ValueInt == 8)) //if device supports totalizer
				{
					if ((arg.Variables.GetVariable("FbTotalizerEnabled", "FB", 1).ValueInt == 1)) //Totalizer is turned on
					{
						il = new MvItemInfoList();
						il.Blocks = new MvItemInfoListCollection();
						il.Label = arg.Dictionary.Text("mira_sId_55");//Totalizer
						il.Name = "Totalizer_001";
						il.ContentType = "Totalizer";
						//add totalizer 1
						//Totalizer 1
						MvItemInfo mi = new MvItemInfo("Totalizer_001/MW_phys", arg.Dictionary.Text("mira_sId_130522_080040"));
						il.Items.Add(mi);
						//ResetTotalizer 1
						mi = new MvItemInfo("ResetTotalizer_001", "", arg.Dictionary.Text("tobias_sId_357"), MvItemInfo.ContolTypeSelection.button);
						il.Items.Add(mi);
						//add totalizer 2 (for compatibilaty reasons only if its compatible with version "V")
						if (IsCompatibleVersion("V", arg.Variables))
						{
							if ((arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", 1).ValueInt == 1)) //Totalizer 2 is turned on
							{
								//Totalizer 2
								mi = new MvItemInfo("Totalizer_002/MW_phys", arg.Dictionary.Text("mira_sId_130522_080122"));
								il.Items.Add(mi);
								//ResetTotalizer 2
								mi = new MvItemInfo("ResetTotalizer_002", "", arg.Dictionary.Text("tobias_sId_357"), MvItemInfo.ContolTypeSelection.button);
								il.Items.Add(mi);
							}
						}
						pl.Blocks.Add(il);
					}
				}
			}
			return pl;
		}


		/// <summary>
		/// Get device values to display in the DTM page with the device calculated values
		/// </summary>
		/// <returns>device calculated values</returns>
		[DtmFunctionAttribute("Liste der Diagnosewerte die auf der Diagnode-Page angezeigt werden (momentan nur für MET gültig!)")]
		[UsedVariables("")]
		public virtual MvItemInfoList DiagValuePageList(DtmMethodArgument arg)
		{
            // As in MeasValuePageList, ItemNoFromBlockNo and some IsCompatibleVersion calls below
            // go through lib.
            MetScanPrMethods lib = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;



            // The page holds a device status block, one block per active loop, a Relais block that
            // is added even when empty, and optional Statistics and NetworkInfo blocks.
            // DiagLogFiles is set only for version G compatible devices with communication, and
            // DiagStatistics is always false.
            MvItemInfoList pl = new MvItemInfoList();
			pl.Blocks = new MvItemInfoListCollection();

			if(IsCompatibleVersion("G", arg.Variables))
			{
			if (IsCommunication(arg))
			{
				pl.DiagLogFiles = true;
			}
			}

			pl.DiagStatistics = false;

			MvItemInfoList il = new MvItemInfoList();
			il.Name = "DeviceStatus/STATUS";
			il.Label = arg.Dictionary.Text("3606");
			il.ContentType = "DeviceStatus";

			pl.Blocks.Add(il);

			MvItemInfo mvi = new MvItemInfo("DeviceStatus/STATUS", arg.Dictionary.Text("3606"));
			mvi.ContentType = "Status";
			il.Items.Add(mvi);

			// AB_001 is always listed as the fault relay; device types 160391 and 161391 use a
			// different label for it.
			if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
			{
				mvi = new MvItemInfo("AB_001/MW_schalt", arg.Dictionary.Text("sId_70"));
			}
			else
			{
				mvi = new MvItemInfo("AB_001/MW_schalt", arg.Dictionary.Text("6076"));
			}
			mvi.ContentType = "Value";
			il.Items.Add(mvi);


			if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
			{
				// On those two device types, the relay returned by GetPossibleFaultRelaisAb is
				// also listed under the fault relay text, but only when its AbType is 6.
				int x = GetPossibleFaultRelaisAb(arg);
				
				InstanceVariable abType = arg.Variables.GetVariable("AbType", "AB", x);
				if (abType != null)
				{
					if (abType.ValueInt == 6)
					{
						mvi = new MvItemInfo("AB_" + x.ToString("000") + "/MW_schalt",
								    arg.Dictionary.Text("6076"));
						mvi.ContentType = "Value";
						il.Items.Add(mvi);
					}
				}
			}


			mvi = new MvItemInfo("Serialnumber", arg.Dictionary.Text("1099"));
			mvi.ContentType = "Variable";
			il.Items.Add(mvi);

			mvi = new MvItemInfo("FirmwareVersion", arg.Dictionary.Text("2223"));
			mvi.ContentType = "Variable";
			il.Items.Add(mvi);

			mvi = new MvItemInfo("SB_001/OnTime", arg.Dictionary.Text("sId_66"));
			mvi.ContentType = "Value";
			il.Items.Add(mvi);

			// The electronics temperature value is listed only when IsSIL holds.
			if (IsSIL(arg))
			{
				mvi = new MvItemInfo("ElectronicTemp_001/MW_phys", arg.Dictionary.Text("tobias_sId_205"));
				mvi.ContentType = "Value";
				il.Items.Add(mvi);
			}


			for (int mstNo = 1; mstNo <= arg.Variables.GetVariable("MaxMstCount").ValueInt; mstNo++)
			{
				DtmMethodArgument loopArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
				if (IsMstActive(loopArg))
				{
					int bNo = BlockNoFromItemNo(mstNo, "FB", "", arg.Context.DeviceTypeId);
					il = new MvItemInfoList();
					il.Name = "MST_" + mstNo.ToString("000");
					il.Label = MstLabelText(mstNo, arg.Context, arg.Dictionary);
					il.ContentType = "MeasLoop";
					il.ItemNo = mstNo;

					pl.Blocks.Add(il);

					// The per-loop SensorSTATUS item appears only on version R compatible devices.
					if(lib.IsCompatibleVersion("R", arg.Variables))
					{
					mvi = new MvItemInfo("MST_" + mstNo.ToString("000") + "/SensorSTATUS", arg.Dictionary.Text("mira_sId_121023_114944")); //"SensorSTATUS"
					mvi.ContentType = "SensorSTATUS";
					il.Items.Add(mvi);
					}

					// On 160662 the loop shows its EB sensor address and the selected input. The
					// raw EbValueSel value is converted by GetT6xInputNoFromC62InputSel and
					// inserted into text tobias_sId_119, shown as a fixed text rather than a live
					// variable.
					if (arg.Context.DeviceTypeId == "160662")
					{
						mvi = new MvItemInfo("EbSensorAddress", arg.Dictionary.Text("tobias_sId_94"));
						mvi.ContentType = "Variable";
						mvi.BlockNo = bNo;
						mvi.BlockType = "EB";
						il.Items.Add(mvi);

						mvi = new MvItemInfo("EbValueSel", arg.Dictionary.Text("tobias_sId_95"));
						mvi.ContentType = "Const";
						mvi.ValueText = arg.Dictionary.Text("tobias_sId_119",
								 GetT6xInputNoFromC62InputSel(arg.Variables.GetVariable("EbValueSel", "EB", bNo).ValueInt).ToString());
						il.Items.Add(mvi);
					}
					else
					{
						// A loop for which IsFbDifference holds lists both EB_001 and EB_002
						// statuses, labelled 1 and 2. Other loops list the EB named by their FB's
						// FbSourceBlock, labelled with the loop number, e.g. loop 2 fed by EB 3
						// gives EB_003/STATUS.
						if (IsFbDifference(loopArg))
						{
							int t = 1;
							mvi = new MvItemInfo("EB_001/STATUS", arg.Dictionary.Text("4342") + " " + t.ToString());
							il.Items.Add(mvi);
							t = 2;
							mvi = new MvItemInfo("EB_002/STATUS", arg.Dictionary.Text("4342") + " " + t.ToString());
							il.Items.Add(mvi);
						}
						else
						{
							int t = arg.Variables.GetVariable("FbSourceBlock", "FB", bNo).ValueInt;
							mvi = new MvItemInfo("EB_" + t.ToString("000") + "/STATUS", arg.Dictionary.Text("4342") + " " + mstNo.ToString());
							il.Items.Add(mvi);
						}
					}
					mvi = new MvItemInfo("MST_" + mstNo.ToString("000") + "/MstSTATUS", MstLabelText(mstNo, arg.Context, arg.Dictionary));
					il.Items.Add(mvi);

					// Relay, current and PLS outputs fed by this loop are listed by their STATUS,
					// using the same source matching as MeasValuePageList.
					for (int abI = 1; abI <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; abI++)
					{
						int abNo = BlockNoFromItemNo(abI, "AB", "relais", arg.Context.DeviceTypeId);
						InstanceVariable iv1 = arg.Variables.GetVariable("AbSourceBlock", "AB", abNo);
						if (iv1 != null)
						{
							if (lib.ItemNoFromBlockNo(iv1.ValueInt, "FB", arg.Context.DeviceTypeId) == mstNo)
							{
								mvi = new MvItemInfo("AB_" + abNo.ToString("000") + "/STATUS", arg.Dictionary.Text("4347", abI.ToString()));
								il.Items.Add(mvi);
							}
						}
					}
					for (int abI = 1; abI <= arg.Variables.GetVariable("MaxStromCount").ValueInt; abI++)
					{
						int abNo = BlockNoFromItemNo(abI, "AB", "current", arg.Context.DeviceTypeId);
						InstanceVariable iv1 = arg.Variables.GetVariable("AbSourceBlock", "AB", abNo);
						if (iv1 != null)
						{
							if (lib.ItemNoFromBlockNo(iv1.ValueInt, "FB", arg.Context.DeviceTypeId) == mstNo)
							{
								mvi = new MvItemInfo("AB_" + abNo.ToString("000") + "/STATUS", StromLabelText(abI, arg.Context, arg.Dictionary));
								il.Items.Add(mvi);
							}
						}
					}
					for (int abI = 1; abI <= arg.Variables.GetVariable("MaxPbCount").ValueInt; abI++)
					{
						int abNo = BlockNoFromItemNo(abI, "PB", "pls", arg.Context.DeviceTypeId);
						InstanceVariable iv1 = arg.Variables.GetVariable("PbSourceBlock", "PB", abNo);
						if (iv1 != null)
						{
							if (lib.ItemNoFromBlockNo(iv1.ValueInt, "FB", arg.Context.DeviceTypeId) == mstNo)
							{
								mvi = new MvItemInfo("PB_" + abNo.ToString("000") + "/STATUS", arg.Dictionary.Text("7329", abI.ToString()));
								il.Items.Add(mvi);
							}
						}
					}
				}
			}
			il = new MvItemInfoList();
			il.Name = "Relais";
			il.Label = arg.Dictionary.Text("4346");
			il.ContentType = "Relais";
			pl.Blocks.Add(il);


			// When IsSIL holds, relay statistics cover relays 1 and 2 only, whatever
			// MaxRelaisCount says.
			int maxRelaisCountForLabel = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
			if (IsSIL(arg))
				maxRelaisCountForLabel = 2;

			// Each relay gets a label row, its on-time statistic, a switch-on value only where
			// RelaisSwitchOnAvailable holds, and a reset button. No relay rows appear unless
			// RelaisOnTimeAvailable holds.
			if (RelaisOnTimeAvailable(arg))
			{
				for (int abI = 1; abI <= maxRelaisCountForLabel; abI++)
				{
					int abNo = BlockNoFromItemNo(abI, "AB", "relais", arg.Context.DeviceTypeId);
					string sabI = abI.ToString();

					mvi = new MvItemInfo("label" + abI.ToString(), arg.Dictionary.Text("4347", sabI), MvItemInfo.ContolTypeSelection.label);
					il.Items.Add(mvi);

					mvi = new MvItemInfo("AB_" + abNo.ToString("000") + "/RelaisStatistic", arg.Dictionary.Text("sId_66"), 1);
					mvi.ContentType = "Value";
					il.Items.Add(mvi);

					if (RelaisSwitchOnAvailable(arg))
					{
						mvi = new MvItemInfo("AB_" + abNo.ToString("000") + "/RelaisSwitchOn", arg.Dictionary.Text("Mira_sId_150618_095715"), 1);
						mvi.ContentType = "Value";
						il.Items.Add(mvi);
					}


					mvi = new MvItemInfo("ResetRelaisStatistic_" + abNo.ToString("000"), "", arg.Dictionary.Text("lena_vdsID_591"), MvItemInfo.ContolTypeSelection.button);
					il.Items.Add(mvi);
				}
			}

			// The Statistics block requires version B compatibility and is never shown on 161391.
			// On 160391 it also requires IsCommunication, while other device types need only the
			// version check.
			if (IsCompatibleVersion("B", arg.Variables) && arg.Context.DeviceTypeId != "161391"
				&& ((IsCommunication(arg) && arg.Context.DeviceTypeId == "160391") || arg.Context.DeviceTypeId != "160391"))
			{
			    il = new MvItemInfoList();
			    il.Name = "Statistics";
			    il.Label = arg.Dictionary.Text("6461");
			    il.ContentType = "Statistics";

			    pl.Blocks.Add(il);
			}

			if (IpInfosAvailable(arg))
			{
				il = new MvItemInfoList();
				il.Name = "NetworkInfo";
				il.Label = arg.Dictionary.Text("6478");
				il.ContentType = "NetworkInfo";
				pl.Blocks.Add(il);

				mvi = new MvItemInfo("NetworkInfo/ip_info_data_0", arg.Dictionary.Text("6257"));
				il.Items.Add(mvi);

				mvi = new MvItemInfo("NetworkInfo/ip_info_data_2", arg.Dictionary.Text("6258"));
				il.Items.Add(mvi);

				mvi = new MvItemInfo("NetworkInfo/ip_info_data_5", arg.Dictionary.Text("6259"));
				il.Items.Add(mvi);

				// IP info items 7 and 8 are added only when IpOptionDhcp is non-zero and the user
				// level is ServiceEbene1.
				if (arg.Variables.GetVariable("IpOptionDhcp").ValueInt != 0 && arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene1)
				{
					mvi = new MvItemInfo("NetworkInfo/ip_info_data_7", arg.Dictionary.Text("6476"));
					il.Items.Add(mvi);
					mvi = new MvItemInfo("NetworkInfo/ip_info_data_8", arg.Dictionary.Text("6477"));
					il.Items.Add(mvi);
				}

				mvi = new MvItemInfo("NetworkInfo/ip_info_data_3", arg.Dictionary.Text("6261", "1"));
				il.Items.Add(mvi);

				mvi = new MvItemInfo("NetworkInfo/ip_info_data_4", arg.Dictionary.Text("6261", "2"));
				il.Items.Add(mvi);

                // SIM card rows need both version U compatibility and SimCardInfoAvailable.
                if (lib.IsCompatibleVersion("U", arg.Variables))
                {
                if (SimCardInfoAvailable(arg))
                {
                    mvi = new MvItemInfo("SimCardInfo/SIMCARD_ID", arg.Dictionary.Text("Mira_sId_140806_143713"));
                    il.Items.Add(mvi);
                    mvi = new MvItemInfo("SimCardInfo/SIMCARD_STATIONARYDATA", arg.Dictionary.Text("Mira_sId_140806_143730", "1"));
                    il.Items.Add(mvi);
                }
				}
			}
			return pl;
		}


		/// <summary>
		/// Check number of relais which support a measurement time
		/// </summary>
		/// <returns>there is at least one relais with a measurement time</returns>
		[DtmFunctionAttribute("")]
		[UsedVariables("MaxRelaisCount")]
		public virtual bool RelaisOnTimeAvailable(DtmMethodArgument arg)
		{	
				// Returns true only for a version F compatible device whose MaxRelaisCount is
				// above zero; the count is read only after the version check passes.
				if (IsCompatibleVersion("F", arg.Variables))
			{
				if (arg.Variables.GetVariable("MaxRelaisCount").ValueInt > 0)
					return true;
				else
					return false;
			}
			else
				return false;
		}
		
		/// <summary>
		/// Check number of relais which support a switch-on time
		/// </summary>
		/// <returns>there is at least one relais with a switch-on time</returns>
		[DtmFunctionAttribute("")]
		[UsedVariables("MaxRelaisCount")]
		public virtual bool RelaisSwitchOnAvailable(DtmMethodArgument arg)
		{
			// Works like RelaisOnTimeAvailable but requires version V and device type 160391
			// exactly, so 161391 always gets false.
			if (IsCompatibleVersion("V", arg.Variables) && arg.Context.DeviceTypeId == "160391")
			{
				if (arg.Variables.GetVariable("MaxRelaisCount").ValueInt > 0)
					return true;
				else
					return false;
			}
			else
				return false;
		}

		/// <summary>
		/// Check if it is allowed to show time format select view
		/// </summary>
		/// <returns>true if allowed</returns>
		[DtmFunctionAttribute("")]
		[UsedVariables("")]
		public virtual bool TimeFormatAvailable(DtmMethodArgument arg)
		{
			bool ret = false;
			// Returns true for device types 160391, 161391, 160761 and 160762, or any id that
			// IsPlicsMobile2 accepts; no device variable is consulted.
			if ((arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391" || arg.Context.DeviceTypeId == "160761" || arg.Context.DeviceTypeId == "160762") || IsPlicsMobile2(arg.Context.DeviceTypeId))
				ret = true;
			return ret;
		}

		/// <summary>
		/// Check if the Password/VVO layout page is available
		/// </summary>
		/// <returns>the Password/VVO page is available</returns>
		[DtmFunctionAttribute("")]
		[UsedVariables("")]
		public bool PasswordVvoAvailable(DtmMethodArgument arg)
		{
			// Starts at true, and only the default case or the version D check clears it. Ids
			// 160391, 161391, 160662, 160761, 160762 and 160763 return true; 160624, 160625 and
			// 160693 return true only with version D compatibility; any other id returns false.
			bool ret = true;
			switch (arg.Context.DeviceTypeId)
			{
				case "160391":
				case "161391":
					break;
				case "160624":
				case "160625":
				case "160693":
					if (!IsCompatibleVersion("D", arg.Variables))
						ret = false;
					break;
				case "160662":
				case "160761":
				case "160762":
				case "160763":
					break;
				default:
					ret = false;
					break;
			}


			return ret;
		}
	}
}
