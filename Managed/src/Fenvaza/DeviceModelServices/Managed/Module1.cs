/*
 * Converts native structures reached through pointers into managed objects: a variable's type
 * description becomes a VariableDataType, and a native write outcome becomes a WriteResult. Each
 * converter reads fields through the pointer, maps native enums and nested structs through helper
 * converters, then calls an internal constructor.
 */
using System;
using Fenvaza.DeviceModelServices.Datatypes;
using Fenvaza.DeviceModelServices;
using Fenvaza.DeviceModelServices.Infrastructure.Exceptions;

namespace Fenvaza.DeviceModelServices.Managed
{
    internal static unsafe partial class GlobalFunctions
    {
        /// <summary>
        /// The caller must pass a non-null pointer to live native memory, because both it and its
        /// NativeType pointer are dereferenced with no check.
        /// </summary>
        internal static VariableDataType Convert(Datatypes.External.VariableDataType* variableDataType)
        {
            EDDVariableType eddType = TypeUtils.Convert((Datatypes.External.EDDVariableType) variableDataType->EDDType);
            OPCUADataType opcUADataType = variableDataType->NativeType->Convert();
            int stringSize = variableDataType->StringSize;
            return new VariableDataType(eddType, stringSize, opcUADataType);
        }

        internal static WriteResult Convert(Datatypes.External.WriteResult* writeResult)
        {
            StatusCode statusCode = TypeUtils.Convert((Datatypes.External.StatusCode.Type)writeResult->statusCode);
            // Passes the address of the embedded struct, so the nested error info is read in place
            // rather than copied out first.
            InnerErrorInfo innerErrorInfo = ManagedDataTypeExtensions.Convert(&writeResult->innerErrorInfo);
            return new WriteResult(statusCode, innerErrorInfo);
        }
    }

    public class VariableDataType
    {
        internal VariableDataType(
            EDDVariableType eddType,
            int stringSize,
            OPCUADataType opcUADataType)
        {
            this.EDDType = eddType;
            this.StringSize = stringSize;
            this.OPCUADataType = opcUADataType;
        }

        public EDDVariableType EDDType { get; set; }
        public int StringSize { get; set; }
        public OPCUADataType OPCUADataType { get; set; }
    }

    /// <summary>
    /// The values are explicit and skip numbers such as 6 and 9, so casting an arbitrary integer
    /// may yield an unnamed value.
    /// </summary>
    public enum EDDVariableType
    {
        BooleanType = 0,
        UnsignedType = 1,
        IntegerType = 2,
        FloatingType = 3,
        StringType = 4,
        OctetStringType = 5,
        EnumType = 7,
        BitEnumType = 8,
        BlobType = 10,
        OpaqueType = 17,
        ArrayType = 100,
        ArrayElementType = 101
    }

    /// <summary>
    /// With no explicit values, members are numbered from OPCNull = 0 in declaration order, so
    /// inserting one shifts every later value.
    /// </summary>
    public enum OPCUADataType
    {
        OPCNull,
        OPCBoolean,
        OPCSByte,
        OPCByte,
        OPCInt16,
        OPCUInt16,
        OPCInt32,
        OPCUInt32,
        OPCInt64,
        OPCUInt64,
        OPCFloat,
        OPCDouble,
        OPCString,
        OPCDateTime,
        OPCGuid,
        OPCByteString,
        OPCXmlElement,
        OPCNodeId,
        OPCNumeric,
        OPCExpandedNodeId,
        OPCStatusCode,
        OPCQualifiedName,
        OPCLocalizedText,
        OPCExtensionObject,
        OPCDataValue,
        OPCVariant,
        OPCDiagnosticInfo
    }
}
