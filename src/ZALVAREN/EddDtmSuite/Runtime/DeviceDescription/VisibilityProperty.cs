/*
 * Defines the values attached to an element as named, typed properties, and the version patches
 * that may override them. ElementProperty fixes the name, the return type and a patch list, and
 * each subclass computes its value its own way. A reference reads a device variable. A constant
 * returns its stored text, replaced by the first patch whose version range contains the device
 * firmware version. A method hands the call to the function agent of the DtmContext. Reference and
 * constant results are converted to the declared return type through DtmUtil. ElementProperties
 * and PatchValues are lists with lookups by name; the first ignores case, the second does not.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using ZALVAREN.EddDtmSuite.Runtime.Text;
using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

using System.Diagnostics;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public abstract class ElementProperty
    {
        /// <summary>
        /// Defaults to an unnamed string property with an empty patch list.
        /// </summary>
        public ElementProperty()
        {
            Name = "";
            ReturnType = AttributeReturnTypes.tString;
            patches = new PatchValues();
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public AttributeReturnTypes ReturnType { get; set; }

        /// <summary>
        /// Serialized as a list of PatchValue elements; only ElementPropertyConst reads it in
        /// GetValue.
        /// </summary>
        [XmlArrayItem(typeof(PatchValue))]
        public PatchValues patches;

        /// <summary>
        /// Each implementation uses a different subset of these arguments; blockType, for example,
        /// is used only by the reference kind.
        /// </summary>
        public abstract object GetValue(DtmContext context, InstanceVariables deviceData, TextProvider dictionary, String blockType, int blockNo, Parameters parameterList);

    }

    [DebuggerDisplay("ElementPropertyReference, Name={Name}, VariableReference={VariableReference}")]
    public class ElementPropertyReference : ElementProperty
    {
        public ElementPropertyReference()
        {
            VariableReference = "";
        }

        [XmlAttribute]
        public string VariableReference
        { get; set; }

        public override object GetValue(DtmContext context, InstanceVariables deviceData, TextProvider dictionary, String blockType, int blockNo, Parameters parameterList)
        {
            InstanceVariable variable;
            // A positive block number selects the lookup within that block; 0 or a negative number
            // searches without block scope.
            if (blockNo > 0)
            {
                variable = deviceData.GetVariable(VariableReference, blockType, blockNo);
            }
            else
            {
                variable = deviceData.GetVariable(VariableReference);
            }

            if (variable != null)
            {
                // Any return type without its own case yields the raw string, as tString does.
                switch (ReturnType)
                {
                    case AttributeReturnTypes.tBool:
                        return DtmUtil.ToBool(variable.ValueStr);
                    case AttributeReturnTypes.tDouble:
                        return DtmUtil.ToDouble(variable.ValueStr);
                    case AttributeReturnTypes.tInt:
                        return DtmUtil.ToInt(variable.ValueStr);
                    case AttributeReturnTypes.tString:
                        return variable.ValueStr;
                    default:
                        return variable.ValueStr;
                }
            }
            // A missing variable gives null, whatever the return type.
            return null;
        }
    }

    [DebuggerDisplay("ElementPropertyConst, Name={Name}, ConstValue={ConstValue}")]
    public class ElementPropertyConst : ElementProperty
    {
        public ElementPropertyConst()
        {
            ConstValue = "";
        }

        [XmlAttribute]
        public string ConstValue
        { get; set; }

        /// <summary>
        /// Ignores the context, dictionary, block and parameter arguments; only the device data
        /// matter, for patching.
        /// </summary>
        public override object GetValue(DtmContext context, InstanceVariables deviceData, TextProvider dictionary, String blockType, int blockNo, Parameters parameterList)
        {
            String value = ConstValue;

            // Without device data, or without a FirmwareVersion variable, the stored ConstValue is
            // used unchanged.
            if (deviceData != null)
            {
                InstanceVariable firmwareVersion = deviceData.GetVariable("FirmwareVersion");
                if (firmwareVersion != null)
                {
                    // Patches are tried in list order and the first whose range contains the
                    // firmware version wins. ConstValue "10" with a patch from "100" to "200"
                    // giving "20" yields "20" for version 150 and "10" for version 200. The
                    // firmware value is parsed with int.Parse for each patch, so a non-numeric
                    // version throws FormatException once there is a patch.
                    foreach (PatchValue patch in patches)
                    {
                        if (patch.CheckVersion(int.Parse(firmwareVersion.ValueStr)))
                        {
                            value = patch.ConstValue;
                            break;
                        }
                    }
                }
            }

            // The chosen text is converted in the same way as in ElementPropertyReference.
            switch (ReturnType)
            {
                case AttributeReturnTypes.tBool:
                    return DtmUtil.ToBool(value);
                case AttributeReturnTypes.tDouble:
                    return DtmUtil.ToDouble(value);
                case AttributeReturnTypes.tInt:
                    return DtmUtil.ToInt(value);
                case AttributeReturnTypes.tString:
                    return value;
                default:
                    return value;
            }
        }
    }

    [DebuggerDisplay("ElementPropertyMethod, Name={Name}, Function={Function}")]
    public class ElementPropertyMethod : ElementProperty
    {
        public ElementPropertyMethod()
        {
            Function = "";
        }


        [XmlAttribute]
        public string Function
        {
            get;
            set;
        }

        /// <summary>
        /// Aufruf der Funktion aus der jeweiligen Zeile der Parameterlist
        /// </summary>
        /// <param name="deviceData"> Aktuelle Werte im Gerät </param>
        /// <param name="dictionary"> Text Dictionary</param>
        /// <param name="blockType"> Aktueller Parameterblock </param>
        /// <param name="blockNo"> Blocknr des Parameterblocks </param>
        /// <param name="parameterList"> Aktuelle Parameterliste </param>
        /// <returns> Rückgabewert der DTM-Library Funktion </returns>
        public Object GetValue(DtmContext context, InstanceVariables deviceData, TextProvider dictionary, String blockType, int blockNo, Parameters parameterList, bool assistantMode, object defaultReturn)
        {
            // Every GetValue overload returns null without a context, before the function agent is
            // touched.
            if (context == null)
            { 
                return null;
            }

            IFunctionCall functionAgent = context.FunctionCall;

            // Debug.Assert fires only in debug builds; in release builds a missing agent fails at
            // the InvokeFunction call instead.
            System.Diagnostics.Debug.Assert(functionAgent != null, "FunctionAgent not initalized DTM ParameterAttribute");

            // blockType is not part of the argument; only data, context, dictionary, block number
            // and parameter list reach the function.
            DtmMethodArgument arg = new DtmMethodArgument(deviceData,context,dictionary,blockNo,parameterList);
            arg.AssistantMode = assistantMode;

            // defaultReturn is handed to the agent unchanged; the other overloads pass null in its
            // place.
            return functionAgent.InvokeFunction(this.Function, arg, defaultReturn);
        }

        /// <summary>
        /// Same as the overload above, with null as the default return.
        /// </summary>
        public Object GetValue(DtmContext context, InstanceVariables deviceData, TextProvider dictionary, String blockType, int blockNo, Parameters parameterList, bool assistantMode)
        {
            if (context == null)
            {
                return null;
            }

            IFunctionCall functionAgent = context.FunctionCall;

            System.Diagnostics.Debug.Assert(functionAgent != null, "FunctionAgent not initalized DTM ParameterAttribute");

            DtmMethodArgument arg = new DtmMethodArgument(deviceData, context, dictionary, blockNo, parameterList);
            arg.AssistantMode = assistantMode;

            return functionAgent.InvokeFunction(this.Function, arg, null);
        }

        /// <summary>
        /// Alternativer Aufruf einer Funktion aus einer Parameter-Liste
        /// </summary>
        public override Object GetValue(DtmContext context, InstanceVariables deviceData, TextProvider dictionary, String blockType, int blockNo, Parameters parameterList)
        {
            if (context == null)
            { 
                return null;
            }

            IFunctionCall functionAgent = context.FunctionCall;

            System.Diagnostics.Debug.Assert(functionAgent != null, "FunctionAgent not initalized DTM ParameterAttribute");

            // Unlike the overloads above, this one leaves AssistantMode at whatever
            // DtmMethodArgument sets by default.
            return functionAgent.InvokeFunction(this.Function, new DtmMethodArgument(deviceData, context, dictionary, blockNo, parameterList), null);
           
        }

        /// <summary>
        /// Takes a ready-made argument, so the caller controls AssistantMode and every other field.
        /// </summary>
        public Object GetValue(DtmMethodArgument arg)
        {
            // The argument itself must not be null, since its Context is read first.
            if (arg.Context == null)
            {
                return null;
            }

            IFunctionCall functionAgent = arg.Context.FunctionCall;

            System.Diagnostics.Debug.Assert(functionAgent != null, "FunctionAgent not initalized DTM ParameterAttribute");

            return functionAgent.InvokeFunction(this.Function, arg, null);

        }
    }

    public class PatchValue
    {
        private string name;
        private string attribute;
        /// <summary>
        /// Both bounds are kept as strings so they can hold "*" for an open end; CheckVersion
        /// parses them on each call.
        /// </summary>
        private string fromVersion;
        private string toVersion;
        private string type;
        private enPatchTypes patchType;
        private string subPatchName;
        private string constValue;
        private string note;

        public PatchValue()
        {
            name = "";
            attribute = "";
            fromVersion = "";
            toVersion = "";
            type = "";
            constValue = "";
            subPatchName = "";
            // The parameterless constructor starts with patch type None; the other constructor
            // takes the type from its argument.
            patchType = enPatchTypes.None;
            note = "";
        }

        public PatchValue(enPatchTypes PatchType)
        {
            name = "";
            attribute = "";
            fromVersion = "";
            toVersion = "";
            type = "";
            constValue = "";
            patchType = PatchType;
            subPatchName = "";
            note = "";
        }


        [XmlAttribute]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        [XmlAttribute]
        public string FromVersion
        {
            get
            {
                return fromVersion;
            }
            set
            {
                fromVersion = value;
            }
        }

        [XmlAttribute]
        public string ToVersion
        {
            get
            {
                return toVersion;
            }
            set
            {
                toVersion = value;
            }
        }

        [XmlAttribute]
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        [XmlAttribute]
        public enPatchTypes PatchType
        {
            get
            {
                return patchType;
            }
            set
            {
                patchType = value;
            }
        }

        [XmlAttribute]
        public string SubPatchName
        {
            get
            {
                return subPatchName;
            }
            set
            {
                subPatchName = value;
            }
        }

        [XmlAttribute]
        public string ConstValue
        {
            get
            {
                return constValue;
            }
            set
            {
                constValue = value;
            }
        }

        [XmlAttribute]
        public string Attribute
        {
            get
            {
                return attribute;
            }
            set
            {
                attribute = value;
            }
        }

        [XmlAttribute]
        public string Note
        {
            get
            {
                return note;
            }
            set
            {
                note = value;
            }
        }

        /// <summary>
        /// Compares all nine fields, Note included, with exact string equality.
        /// </summary>
        public bool CompareTo(PatchValue obj)
        {
            if (name != obj.name)
                return false;
            if (attribute != obj.attribute)
                return false;
            if (fromVersion != obj.fromVersion)
                return false;
            if (toVersion != obj.toVersion)
                return false;
            if (type != obj.type)
                return false;
            if (patchType != obj.patchType)
                return false;
            if (subPatchName != obj.subPatchName)
                return false;
            if (constValue != obj.constValue)
                return false;
            if (note != obj.note)
                return false;
            return true;
        }

        /// <summary>
        /// The range is half-open: FromVersion is inclusive, ToVersion exclusive, and "*" leaves
        /// that end open. With "100" and "200", versions 99 and 200 give false and 100 and 199 give
        /// true; with "*" on both ends every version passes. A bound that is neither "*" nor
        /// accepted by int.Parse throws FormatException.
        /// </summary>
        public bool CheckVersion(int version)
        {
            bool patchOn = true;

            if (fromVersion != "*")
            {
                if (version < int.Parse(fromVersion))
                {
                    patchOn = false;
                }
            }

            if (toVersion != "*")
            {
                if (version >= int.Parse(toVersion))
                { 
                    patchOn = false;
                }
            }
            return patchOn;
        }

        public enum enPatchTypes
        {
            None,           // No patch
            Parameter,
            Page,
            PageElement
        };
    }


    public class ElementProperties : List<ElementProperty>
    {
        public ElementProperty this[string name]
        {
            get
            {
                return GetItemByName(name);
            }
            // Matches names ignoring case and replaces the first match; otherwise appends the
            // value.
            set
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Name.ToLower() == name.ToLower())
                    {
                        this[i] = value;
                        return;
                    }
                }
                this.Add(value);
            }
        }

        /// <summary>
        /// Returns the first property whose name equals the argument ignoring case, or null; a null
        /// name throws NullReferenceException at ToLower.
        /// </summary>
        public ElementProperty GetItemByName(String name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name.ToLower() == name.ToLower())
                {
                    return this[i];
                }
            }
            return null;
        }
    }

    public class PatchValues : List<PatchValue>
    {
        public PatchValue this[string name]
        {
            get
            {
                return GetItemByName(name);
            }
            // Unlike ElementProperties, names here must match exactly, including case.
            set
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Name == name)
                    {
                        this[i] = value;
                        return;
                    }
                }
                this.Add(value);
            }
        }

        /// <summary>
        /// Returns the first patch with exactly this name, or null; a null argument does not throw
        /// and matches a patch whose Name was set to null.
        /// </summary>
        public PatchValue GetItemByName(String name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first patch whose Attribute equals the argument exactly, or null.
        /// </summary>
        public PatchValue GetItemByAttribute(String attribute)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Attribute == attribute)
                {
                    return this[i];
                }
            }
            return null;
        }

    }


}
