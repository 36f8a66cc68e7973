using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Everything a DTM function of the device library works on: the instance variables, the
    /// context, the texts, the block and the parameter definitions, plus what the caller hands in
    /// (value to check, cause, wizard step) and what the function hands back (OutParameter).
    /// </summary>
    public class DtmMethodArgument
    {
        /// <summary>
        /// Why a function is called. Spellings that mean the same cause share one value.
        /// </summary>
        public enum MethodCause
        {
            Default,
            UserEdit,
            Normal = UserEdit,
            UserInput = UserEdit,
            UI_ELEMENT = UserEdit,
            Restore,
            Download,
            PartialDownload,
            Write,
            PostEdit,
            OnPostRead,
            Import,
            ImportExport = Import,
            VariableChanged,
            CHANGEVALUE = VariableChanged,
            FromDD,
            calledByProcessing
        }

        public DtmMethodArgument(InstanceVariables variables)
            : this(variables, null)
        {
        }

        public DtmMethodArgument(InstanceVariables variables, DtmContext context)
            : this(variables, context, null)
        {
        }

        public DtmMethodArgument(InstanceVariables variables, DtmContext context, TextProvider dictionary)
            : this(variables, context, dictionary, 0)
        {
        }

        public DtmMethodArgument(InstanceVariables variables, DtmContext context, TextProvider dictionary, int blockNo)
            : this(variables, context, dictionary, blockNo, null)
        {
        }

        public DtmMethodArgument(InstanceVariables variables, DtmContext context, TextProvider dictionary, int blockNo, Parameters parameterList)
            : this(variables, context, dictionary, blockNo, parameterList, String.Empty)
        {
        }

        public DtmMethodArgument(InstanceVariables variables, DtmContext context, TextProvider dictionary, int blockNo, Parameters parameterList, string pageId)
        {
            Variables = variables;
            Context = context;
            Dictionary = dictionary;
            BlockNo = blockNo;
            ParameterList = parameterList;
            PageId = pageId;
            ValueToCheck = String.Empty;
            OutParameter = String.Empty;
            PostEditOldValue = String.Empty;
            Cause = MethodCause.Default;
        }

        public InstanceVariables Variables { get; set; }

        public DtmContext Context { get; set; }

        public TextProvider Dictionary { get; set; }

        /// <summary>Number of the block (FB, EB, ...) the function works on.</summary>
        public int BlockNo { get; set; }

        public Parameters ParameterList { get; set; }

        /// <summary>Id of the page the call comes from.</summary>
        public string PageId { get; set; }

        /// <summary>The value a check or validation function is asked about.</summary>
        public string ValueToCheck { get; set; }

        /// <summary>Text a function hands back, e.g. the message for a rejected value.</summary>
        public string OutParameter { get; set; }

        /// <summary>The value a variable had before a user edit, for the post edit action.</summary>
        public string PostEditOldValue { get; set; }

        /// <summary>Set while the full list of an enumeration is built: every item stays visible.</summary>
        public bool GenerateMaxEnumList { get; set; }

        /// <summary>Set when the function is called from an assistant.</summary>
        public bool AssistantMode { get; set; }

        /// <summary>The assistant step the call comes from.</summary>
        public AssiStep WizardData { get; set; }

        public MethodCause Cause { get; set; }
    }
}
