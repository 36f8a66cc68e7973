/*
 * Binds one named device parameter to an editing control. The constructor looks up the parameter
 * definition, its block type, whether it is dynamic and the device's firmware version. Later calls
 * reuse these to evaluate definition properties against the current instance variables. Getters
 * supply visibility, enabled state, format, value, unit and label, and PopulateListItems fills a
 * dropdown from a selection-list function and keeps that list. The OnValueChanged overloads write
 * control input back through ChangeVariable, and UpdateStatus then sets the control's state and
 * tooltip from the variable's Modified flag and status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	public class AssistentControlHelper
	{
		private InstanceVariables devData;
		private DtmContext context = null;
		private TextProvider dictionary;
		private Parameters paramList = null;

		private string parameter;
		/// <summary>
		/// Set from the definition's Dynamic property; when true, GetValue returns an empty string
		/// instead of formatting the stored value.
		/// </summary>
		private bool bOnlineDataRequired = false;
		private Parameter parameterDef;
		/// <summary>
		/// Its ToString() is the block-type string passed to the variable lookups and to most
		/// property evaluations.
		/// </summary>
		private InstanceVariables.BlockTypes blockType;
		/// <summary>
		/// Taken from the FirmwareVersion variable, and left at 0 when that variable is absent;
		/// IsEnabled checks the definition against it.
		/// </summary>
		private int version = 0;
		/// <summary>
		/// Holds the result of the last PopulateListItems call that found a list function,
		/// including null when that function returned none.
		/// </summary>
		private SelectionList list = null;
		private int blockNo = 0;
		private bool assistantMode = false;

		public AssistentControlHelper(string parameter, DtmMethodArgument arg)
		{
			this.parameter = parameter;
			this.devData = arg.Variables;
			this.context = arg.Context;
			this.dictionary = arg.Dictionary;
			this.paramList = arg.ParameterList;
			this.assistantMode = arg.AssistantMode;

			// Null when the parameter list has no item of this name.
			parameterDef = arg.ParameterList.Items.GetItemByName(parameter);
			assistantMode = arg.AssistantMode;

			if (parameterDef != null)
			{
				// if the value is dynamic (i.e. the value can change "independendly" without user interaction
				// i.e. firmware upgrade / device reset etc 
				// and used in the context, then the get functions should check at online data to avoid 
				// giving back wrong data
				if ((bool)parameterDef.GetPropertyValue("Dynamic", false))
				{
					bOnlineDataRequired = true;
				}

				blockType = InstanceVariables.StringToBlockTypes((string)parameterDef.GetPropertyValue("BlockType", null, null, null, "", 0, "none"));
			}
			blockType = InstanceVariables.StringToBlockTypes((string)parameterDef.GetPropertyValue("BlockType", null, null, null, "", 0, "none"));


			// look for the version
			blockNo = arg.BlockNo;
			// The version is read once, at construction, so later changes to FirmwareVersion do
			// not reach this helper.
			InstanceVariable ivVersion = devData.GetVariable("FirmwareVersion");
			if (ivVersion != null)
				version = ivVersion.ValueInt;
		}

		public bool IsVisible()
		{
			// A missing Visible property counts as visible, and so does a method property whose
			// call yields null, because resolveFunction then returns the default.
			bool bVisible = (bool)resolveFunction(parameterDef.PropertyList.GetItemByName("Visible"), true);
			return bVisible;
		}

		public bool IsEnabled()
		{
			// A new argument is built on each call so that the Enabled expression sees the current
			// instance data and assistant mode.
			DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
			arg.AssistantMode = assistantMode;
			bool bEnabled = (bool)parameterDef.GetPropertyValue("Enabled", true, blockType.ToString(), arg);
			// A failed version check disables the control even when the Enabled expression is
			// true.
			bEnabled &= parameterDef.CheckVersion(version);
			return bEnabled;
		}

		public int GetFormatInfo()
		{
			// Falls back to the numeric value of Format.STRING when the definition gives no
			// FormatInfo.
			int iFormatInfo = (int)parameterDef.GetPropertyValue("FormatInfo", context, devData, dictionary, blockType.ToString(), blockNo, (int)sgControls.Format.STRING);
			return iFormatInfo;
		}

		public sgControls.Format GetFormat()
		{
			sgControls.Format sgFormat = (sgControls.Format)parameterDef.GetPropertyValue("Format", context, devData, dictionary, blockType.ToString(), blockNo, (int)sgControls.Format.STRING);
			return sgFormat;
		}

		public string GetValue()
		{
			InstanceVariable iv = devData.GetVariable(parameter, blockType.ToString(), blockNo);
			string strValue = "";
			// A dynamic value may have changed on the device, so the stored copy is not shown and
			// the result stays empty.
			if (!bOnlineDataRequired)
			{
				if (parameterDef.PropertyList.GetItemByName("ListFunction") != null) // note: for checking this, field.ListFunction != null cannot be used in the derived control as list function might be set to null if there is no one..
				{
					// With a list function, the formatter is given the parameter name; otherwise
					// it is given the variable looked up for this block type and number.
					strValue = DocumentationUtil.FormattedVariableValue(parameter, context, devData, parameterDef, dictionary, blockNo);
				}
				else
				{
					strValue = DocumentationUtil.FormattedVariableValue(iv, context, devData, parameterDef, dictionary, blockNo, blockType.ToString());
				}
			}
			return strValue;
		}

		public int GetIntValue()
		{
			InstanceVariable iv = devData.GetVariable(parameter, blockType.ToString(), blockNo);
			// Assumes that a variable exists for this parameter, block type and block number.
			return iv.ValueInt;
		}

		public int GetValueId()
		{
            InstanceVariable iv = devData.GetVariable(parameter, blockType.ToString(), blockNo);
			// Same lookup as GetIntValue; the dropdown controls use the result as the id of the
			// selected item.
			return iv.ValueInt;
		}

		public void PopulateListItems(sgDropdownList newField, int selectedId, ElementPropertyMethod listFunction)
		{
			// A list function supplied by the control takes precedence over the definition's
			// ListFunction property.
			if (listFunction == null)   listFunction = parameterDef.PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;

				if (listFunction != null)
				{
					// The items are cleared only once a list function is known, so without one the
					// control keeps its current entries.
					newField.Clear();

					DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
					arg.AssistantMode = assistantMode;

					// now call the functions and evaluate the return value
					DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
					// The function is resolved by name within the context's function namespace,
					// and its result is cast to SelectionList.
					list = (SelectionList)functions.InvokeFunction(listFunction.Function, arg , null);

					if (list == null)
					{
						context.OnError("unknown SelectionList:" + listFunction.Function);
					}
					else
					{
						// add items
						foreach (SelctionListItem listItem in list.Items)
						{
							try
							{
								// Disabled items are left out except the one currently selected,
								// so the stored value can still be shown. Example: with selectedId
								// 3, a disabled item 3 is added and a disabled item 4 is skipped.
								if (listItem.NumValue == selectedId || listItem.Enabled)
								{
									// Item names must parse as integers, and these become the
									// dropdown ids.
									newField.Add(int.Parse(listItem.Name), listItem.Label);
								}
							}
							catch
							{
								Debug.WriteLine("invalid selection list item:" + listItem.Label);
								// An item that fails stops the loop, so the remaining items are
								// not added; those already added stay.
								break;
							}
						}

						newField.CurrentValueId = selectedId;
					}
                }
		}

		public string GetUnit()
		{
			DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
			DtmMethodArgument arg = new DtmMethodArgument(this.devData, context, dictionary, blockNo, paramList);
			UnitList unitlist = functions.GetUnitList(arg);
			// UnitCode defaults to -1. The unit list's text for the code is used first, and an
			// empty result falls back to the definition's plain Unit text.
			string unit = unitlist.Unit((int)parameterDef.GetPropertyValue("UnitCode", context, devData, dictionary, blockType.ToString(), blockNo, -1));

			if (unit == "")
			{
				unit = (string)parameterDef.GetPropertyValue("Unit", context, devData, dictionary, blockType.ToString(), blockNo, "");
			}

			return unit;
		}

		public void PreEditAction()
		{
			InstanceVariable instVar = devData.GetVariable(parameter, blockType.ToString(), blockNo);

			// The pre-edit method runs only for visible parameters. It is called through a new
			// ElementPropertyMethod that carries only the function name.
			if (IsVisible() && (parameterDef != null))
			{
				ElementPropertyMethod preEditAction = parameterDef.PropertyList.GetItemByName("PreEditAction") as ElementPropertyMethod;
		
				if (preEditAction != null)
				{
					ElementPropertyMethod method = new ElementPropertyMethod();
					method.Function = preEditAction.Function;
					method.GetValue(this.context, this.devData, this.dictionary, blockType.ToString(), blockNo, this.paramList);
				}
			}
		}        

        /// <summary>
        /// Evaluates a property according to its exact runtime type. A null property gives
        /// defaultReturn, and a method is called with the current data and gives defaultReturn when
        /// it yields null. A reference is resolved with block number 0, a constant is evaluated
        /// without context, and any other type gives null. The block type is passed as an empty
        /// string in every case.
        /// </summary>
        public object resolveFunction(ElementProperty attr, object defaultReturn)
        {
            if (attr == null)
            {
                return defaultReturn;
            }

            if (attr.GetType() == typeof(ElementPropertyMethod))
            {
                ElementPropertyMethod method = (ElementPropertyMethod)attr;
                object o = method.GetValue(context, devData, dictionary, "", blockNo, paramList);
                if (o == null) return defaultReturn;
                return o;
            }
            else if (attr.GetType() == typeof(ElementPropertyReference))
            {
                return attr.GetValue(context, devData, dictionary, "", 0, paramList);
            }
            else if (attr.GetType() == typeof(ElementPropertyConst))
            {
                return attr.GetValue(null, null, null, "", 0, null);
            }
            return null;
        }

        public void OnValueChanged(sgTextBox edfControl)
        {
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
            arg.Cause = DtmMethodArgument.MethodCause.UI_ELEMENT;
            // A failed format check does not stop the write; its result is passed on to
            // ChangeVariable as the validity flag.
            bool onValid = edfControl.ValidateInputFormat();

            // get scaling value
            ElementPropertyConst propScaling = parameterDef.PropertyList.GetItemByName("ScalingFactor") as ElementPropertyConst;

            if (propScaling != null)
            {
                // The entered value is divided by the scaling factor before it is stored. Example:
                // with a factor of 10, an entry of 25 is written as 2.5.
                double dbScaling = DtmMethodsBase.DoubleParse(propScaling.ConstValue);

                double value = DtmMethodsBase.DoubleParse(edfControl.CurrentValue) / dbScaling;
                functions.ChangeVariable(parameter, blockType.ToString(), blockNo, value.ToString(), arg, paramList, onValid);
            }
            else
            {
                functions.ChangeVariable(parameter, blockType.ToString(), blockNo, edfControl.CurrentValue, arg, paramList, onValid);
            }
        }

        public void OnValueChanged(sgCheckbox edfControl)
        {
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
            arg.Cause = DtmMethodArgument.MethodCause.UI_ELEMENT;
            // The checkbox state is written as 1 or 0 and is always reported as valid.
            string strValue = edfControl.CurrentValue ? "1" : "0";
            functions.ChangeVariable(parameter, blockType.ToString(), blockNo, strValue, arg, paramList, true);
        }

        public void OnValueIdChanged(sgDropdownList edfControl)
        {
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
            arg.Cause = DtmMethodArgument.MethodCause.UI_ELEMENT;
            // The selected id is written as text; this overload passes no validity flag.
            functions.ChangeVariable(parameter, blockType.ToString(), blockNo, edfControl.CurrentValueId.ToString(), arg, paramList);
        }

        public void UpdateStatus(sgBaseControl editField)
        {
            InstanceVariable iv = devData.GetVariable(parameter, blockType.ToString(), blockNo);
            // An unmodified variable leaves the control's state and tooltip as they were, so
            // callers reset the state first when they need a clean display.
            if (iv.Modified != 0)
            {
                if (!editField.ValidateInputFormat())            // u.u.Ungültig Änderung (rot)
                {
                    editField.State = sgControls.State.Data_Invalid;
                    sgTextBox editFieldTmp = editField as sgTextBox;
                    editField.ToolTipStatus = this.dictionary.Text("anna_sId_29");

                    if(editFieldTmp != null) // This warning can only be appear for strings, as long as we have no long strings..
                    {
                        if (editFieldTmp.Format == Format.STRING)
                        {
                            // When a string is longer than FormatInfo allows, the generic invalid
                            // text is replaced by one that names the allowed length.
                            if (editFieldTmp.CurrentValue.Length > editFieldTmp.FormatInfo) // falls nur der Wert zu lang ist, dann einen Hinweis zulässigen Länge anzeigen
                                editField.ToolTipStatus = this.dictionary.Text("bert_sId_120411_155603",editFieldTmp.FormatInfo.ToString());
                        }
                    }

                }                                                                                    // sonst (falls Parameter flag in Range)
                else
                {
                    // The input format is valid but the variable is marked invalidModified, so the
                    // tooltip shows the range text from RangeChecker.
                    if (devData.GetVariable(parameter, blockType.ToString(), blockNo).Status == InstanceVariables.InstanceDataStatusTypes.invalidModified) // unguültig Änderung (rot)
                    {
                        editField.State = sgControls.State.Data_Invalid;
                        RangeChecker rc = new RangeChecker(this.context, this.dictionary, this.devData, this.paramList);

                        editField.ToolTipStatus = rc.GetRangeValueText(parameterDef, blockNo);
                    }
                    else
                    {
                        editField.State = sgControls.State.Data_Changed;  // Änderung (orange)
                        editField.ToolTipStatus = this.dictionary.Text("anna_sId_30");
                    }
                }
            }
        }
        /// <summary>
        /// A non-empty LabelId is translated through the dictionary; otherwise the Label property
        /// is used, with defaultLabel as its fallback. A non-empty VdmaExtension is appended in
        /// parentheses, so label "Pressure" with extension "X" gives "Pressure (X)".
        /// </summary>
        internal string GetLabel(string defaultLabel="") 
        {
            string labelkey = (string)parameterDef.GetPropertyValue("LabelId", context, devData, dictionary, "", blockNo, "");
         
            string label = defaultLabel;
            if (labelkey != "")
            {
                label = dictionary.Text(labelkey);
            }
            else
            {
                label = (string)parameterDef.GetPropertyValue("Label", context, devData, dictionary, blockType.ToString(), blockNo, defaultLabel);
            }
            
            string vdmaExtension = (string)parameterDef.GetPropertyValue("VdmaExtension", context, devData, dictionary, "", blockNo, "");
            if (vdmaExtension != "")
            {
                label = label + " (" + vdmaExtension + ")";
            }
            return label;
        }
        public string ParameterId
        {
            get { return parameter; }
        }

        /// <summary>
        /// Null until PopulateListItems has obtained a list.
        /// </summary>
        public SelectionList List
        {
            get { return list; }
        }
	}
}
