/*
 * Translates values between the native interop structures of the external datatypes namespace and
 * their managed counterparts, in both directions where a pair exists. Enum conversions either map
 * member by member in a switch or cast the numeric value straight across. Pointer-based methods
 * read fields from native memory the caller owns: they build strings from UTF-16 pointers and copy
 * the collection of EDD file records into a new list. The methods share no state and can be called
 * in any order. Callers must pass valid pointers for the duration of each call.
 */
namespace Fenvaza.DeviceModelServices.Managed;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Fenvaza.DeviceModelServices.Datatypes.External;

using E = Fenvaza.DeviceModelServices.Datatypes.External;
using M = Fenvaza.DeviceModelServices.Managed;
using MC = Fenvaza.DeviceModelServices.Managed.Communication;

/// <summary>
/// Stateless helpers used at the boundary with the native layer; every member is static and works
/// only on its arguments.
/// </summary>
internal static class Utility
{
    /// <summary>
    /// Maps each external download item kind to the managed member with the same name. Any value
    /// outside the three known ones, such as an integer cast into the enum, throws
    /// ArgumentException instead of being passed through.
    /// </summary>
    public static DownloadItemType ConvertUnmanagedDownloadItemTypeToManaged(E.DownloadItemType.Type downloadItemType) =>
        downloadItemType switch
        {
            E.DownloadItemType.Type.Unknown => DownloadItemType.Unknown,
            E.DownloadItemType.Type.Parameter => DownloadItemType.Parameter,
            E.DownloadItemType.Type.Action => DownloadItemType.Action,
            _ => throw new ArgumentException("Invalid DownloadItemType", nameof(downloadItemType))
        };

    /// <summary>
    /// Inverse of the method above, with the same three pairs. An undefined managed value throws,
    /// so nothing unknown reaches native code.
    /// </summary>
    public static E.DownloadItemType.Type ConvertManagedDownloadItemTypeToUnmanaged(DownloadItemType downloadItemType) =>
        downloadItemType switch
        {
            DownloadItemType.Unknown => E.DownloadItemType.Type.Unknown,
            DownloadItemType.Parameter => E.DownloadItemType.Type.Parameter,
            DownloadItemType.Action => E.DownloadItemType.Type.Action,
            _ => throw new ArgumentException("Invalid DownloadItemType", nameof(downloadItemType))
        };

    /// <summary>
    /// Reads only the status code from the native result. It is cast first to the external enum and
    /// then to the managed one, so the number carries across unchanged. This relies on both
    /// StatusCode enums keeping identical numeric values.
    /// </summary>
    public static unsafe DownloadResult ConvertUnmanagedDownloadResultToManaged(Fenvaza.DeviceModelServices.Datatypes.External.DownloadResult* downloadResult) =>
        new DownloadResult((StatusCode)((E.StatusCode.Type)downloadResult->StatusCode));

    /// <summary>
    /// Dereferences the pointer, so it must point at a readable value. Only Regular and VerifyOnly
    /// are accepted, and anything else throws ArgumentOutOfRangeException.
    /// </summary>
    public static unsafe DownloadType ConvertUnmanagedDownloadTypeToManaged(E.DownloadType.Type* unmanagedDownloadType) =>
        *unmanagedDownloadType switch
        {
            E.DownloadType.Type.Regular => DownloadType.Regular,
            E.DownloadType.Type.VerifyOnly => DownloadType.VerifyOnly,
            _ => throw new ArgumentOutOfRangeException(nameof(DownloadType))
        };


    /// <summary>
    /// Mirror of the unmanaged-to-managed download type mapping. Any value other than Regular or
    /// VerifyOnly throws.
    /// </summary>
    public static E.DownloadType.Type ConvertManagedDownloadTypeToUnamanged(M.DownloadType managedDownloadType) =>
        managedDownloadType switch
        {
            DownloadType.Regular => E.DownloadType.Type.Regular,
            DownloadType.VerifyOnly => E.DownloadType.Type.VerifyOnly,
            _ => throw new ArgumentOutOfRangeException(nameof(DownloadType))
        };

    /// <summary>
    /// This mapping never throws. Any unrecognised native value falls back to Interactive, so a new
    /// native member would silently be treated as interactive.
    /// </summary>
    public static Download ConvertUnmanagedInteractiveDownloadTypeToManaged(E.DownloadType.Download unmanagedDownloadInteractiveType) =>
        unmanagedDownloadInteractiveType switch
        {
            E.DownloadType.Download.Interactive => Download.Interactive,
            E.DownloadType.Download.NonInteractive => Download.NonInteractive,
            _ => Download.Interactive
        };

    /// <summary>
    /// Managed-to-native counterpart of the interactive mapping, built as a statement switch around
    /// a preset result.
    /// </summary>
    public static E.DownloadType.Download ConvertManagedInteractiveDownloadTypeToUnmanaged(
        Download managedDownloadInteractiveType)
    {
        // Preset to Interactive, so a managed value that matches neither case below comes back as
        // Interactive.
        var unmanagedDownloadInteractiveType = E.DownloadType.Download.Interactive;
        switch (managedDownloadInteractiveType)
        {
            case Download.Interactive:
                unmanagedDownloadInteractiveType = E.DownloadType.Download.Interactive;
                break;

            case Download.NonInteractive:
                unmanagedDownloadInteractiveType = E.DownloadType.Download.NonInteractive;
                break;

            default:
                new ArgumentOutOfRangeException("InteractiveDownloadType");
                break;
        }

        return unmanagedDownloadInteractiveType;
    }

    /// <summary>
    /// Plain numeric cast with no range check. Any underlying value, defined or not, carries over,
    /// so both EDDClass enums must keep identical numbering.
    /// </summary>
    public static EDDClass ConvertUnmanagedEDDClassToManaged(E.EDDClass.Type EDDClass) =>
        (M.EDDClass)EDDClass;

    /// <summary>
    /// Same unchecked numeric cast in the other direction, with the same requirement that the two
    /// enums stay aligned.
    /// </summary>
    public static E.EDDClass.Type ConvertManagedEDDClassToUnmanaged(M.EDDClass EDDClass) =>
        (E.EDDClass.Type)EDDClass;

    /// <summary>
    /// Treats the native collection as a half-open range of EddFile records running from _Myfirst
    /// up to, but not including, _Mylast. It converts each record eagerly, so the result no longer
    /// depends on native memory.
    /// </summary>
    public static unsafe IEnumerable<M.EddFile> ConvertUnmanagedEDDFilesToManaged(EddFiles* unmanagedEddFiles)
    {
        // Pointer subtraction yields an element count, not a byte count. For example, if _Mylast
        // is three records past _Myfirst, the capacity is 3. Equal pointers give an empty list.
        var eddFiles = new List<M.EddFile>((int)(unmanagedEddFiles->_Mylast - unmanagedEddFiles->_Myfirst));
        // The loop stops on pointer equality, so _Mylast must be reachable from _Myfirst by
        // whole-record steps.
        for (var eddFile = unmanagedEddFiles->_Myfirst; eddFile != unmanagedEddFiles->_Mylast; ++eddFile)
        {
            eddFiles.Add(ConvertUnmanagedEDDFileToManaged(eddFile));
        }

        return eddFiles;
    }

    /// <summary>
    /// Copies the four UTF-16 path strings into managed strings and takes the cache flag as is. The
    /// ! operators only silence nullable warnings. A null native pointer would still produce a null
    /// string here.
    /// </summary>
    public static unsafe M.EddFile ConvertUnmanagedEDDFileToManaged(E.EddFile* unmanagedEddFile) =>
        new M.EddFile(
            eddFilePath: Marshal.PtrToStringUni((IntPtr)unmanagedEddFile->EddFilePath)!,
            iDeviceInformationPath: Marshal.PtrToStringUni((IntPtr)unmanagedEddFile->iDeviceInformationPath)!,
            iDeviceInformationBinaryPath: Marshal.PtrToStringUni((IntPtr)unmanagedEddFile->iDeviceInformationBinaryPath)!,
            cacheFile: Marshal.PtrToStringUni((IntPtr)unmanagedEddFile->iDeviceInformationCacheFile)!,
            hasCacheFile: unmanagedEddFile->hasCacheFile
            );

    /// <summary>
    /// Maps each native variable type to the managed member of the same name. Any value not listed
    /// throws ArgumentException, so a member added to one enum must be added here and in the
    /// reverse method.
    /// </summary>
    public static EDDVariableType ConvertUnmanagedEDDVariableTypeToManaged(E.EDDVariableType.Type eddVariableType) =>
        eddVariableType switch
        {
            E.EDDVariableType.Type.EDD_VT_UNUSED => EDDVariableType.EDD_VT_UNUSED,
            E.EDDVariableType.Type.EDD_VT_INTEGER => EDDVariableType.EDD_VT_INTEGER,
            E.EDDVariableType.Type.EDD_VT_UNSIGNED => EDDVariableType.EDD_VT_UNSIGNED,
            E.EDDVariableType.Type.EDD_VT_FLOAT => EDDVariableType.EDD_VT_FLOAT,
            E.EDDVariableType.Type.EDD_VT_DOUBLE => EDDVariableType.EDD_VT_DOUBLE,
            E.EDDVariableType.Type.EDD_VT_ENUMERATED => EDDVariableType.EDD_VT_ENUMERATED,
            E.EDDVariableType.Type.EDD_VT_BIT_ENUMERATED => EDDVariableType.EDD_VT_BIT_ENUMERATED,
            E.EDDVariableType.Type.EDD_VT_INDEX => EDDVariableType.EDD_VT_INDEX,
            E.EDDVariableType.Type.EDD_VT_ASCII => EDDVariableType.EDD_VT_ASCII,
            E.EDDVariableType.Type.EDD_VT_PACKED_ASCII => EDDVariableType.EDD_VT_PACKED_ASCII,
            E.EDDVariableType.Type.EDD_VT_PASSWORD => EDDVariableType.EDD_VT_PASSWORD,
            E.EDDVariableType.Type.EDD_VT_BITSTRING => EDDVariableType.EDD_VT_BITSTRING,
            E.EDDVariableType.Type.EDD_VT_EDD_DATE => EDDVariableType.EDD_VT_EDD_DATE,
            E.EDDVariableType.Type.EDD_VT_TIME => EDDVariableType.EDD_VT_TIME,
            E.EDDVariableType.Type.EDD_VT_DATE_AND_TIME => EDDVariableType.EDD_VT_DATE_AND_TIME,
            E.EDDVariableType.Type.EDD_VT_DURATION => EDDVariableType.EDD_VT_DURATION,
            E.EDDVariableType.Type.EDD_VT_EUC => EDDVariableType.EDD_VT_EUC,
            E.EDDVariableType.Type.EDD_VT_OCTETSTRING => EDDVariableType.EDD_VT_OCTETSTRING,
            E.EDDVariableType.Type.EDD_VT_VISIBLESTRING => EDDVariableType.EDD_VT_VISIBLESTRING,
            E.EDDVariableType.Type.EDD_VT_TIME_VALUE => EDDVariableType.EDD_VT_TIME_VALUE,
            E.EDDVariableType.Type.EDD_VT_OBJECT_REFERENCE => EDDVariableType.EDD_VT_OBJECT_REFERENCE,
            E.EDDVariableType.Type.EDD_VT_BOOLEAN => EDDVariableType.EDD_VT_BOOLEAN,
            E.EDDVariableType.Type.EDD_VT_EMPTY => EDDVariableType.EDD_VT_EMPTY,
            _ => throw new ArgumentException("Invalid EDDVariabableType")
        };

    /// <summary>
    /// Maps native communication data types to managed ones, and some names differ. For example,
    /// EDD_DT_UNSIGNED becomes UNSIGNED_INTEGER, EDD_DT_OCTET becomes OCTET, and EDD_DT_VISIBLE
    /// becomes VISIBLE. Any unlisted value throws, with the managed enum's name as the exception
    /// message.
    /// </summary>
    public static MC.EddDataTypeEnum ConvertUnmanagedEddDataTypeEnumToManaged(Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type eddDataType) =>
        eddDataType switch
        {
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_BOOLEAN => MC.EddDataTypeEnum.BOOLEAN,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_DOUBLE => MC.EddDataTypeEnum.DOUBLE,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_FLOAT => MC.EddDataTypeEnum.FLOAT,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_INTEGER => MC.EddDataTypeEnum.INTEGER,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_UNSIGNED => MC.EddDataTypeEnum.UNSIGNED_INTEGER,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_DATE => MC.EddDataTypeEnum.DATE,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_DATE_AND_TIME => MC.EddDataTypeEnum.DATE_AND_TIME,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_DURATION => MC.EddDataTypeEnum.DURATION,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_TIME => MC.EddDataTypeEnum.TIME,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_TIME_VALUE => MC.EddDataTypeEnum.TIME_VALUE,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_BIT_ENUMERATED => MC.EddDataTypeEnum.BIT_ENUMERATED,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_ENUMERATED => MC.EddDataTypeEnum.ENUMERATED,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_ASCII => MC.EddDataTypeEnum.ASCII,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_BITSTRING => MC.EddDataTypeEnum.BITSTRING,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_EUC => MC.EddDataTypeEnum.EUC,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_OCTET => MC.EddDataTypeEnum.OCTET,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_PACKED_ASCII => MC.EddDataTypeEnum.PACKED_ASCII,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_PASSWORD => MC.EddDataTypeEnum.PASSWORD,
            Fenvaza.DeviceModelServices.Datatypes.External.Communication.EddDataTypeEnum.Type.EDD_DT_VISIBLE => MC.EddDataTypeEnum.VISIBLE,
            _ => throw new ArgumentException(nameof(MC.EddDataTypeEnum))
        };

    /// <summary>
    /// Inverse of the variable type mapping above, name for name. Unknown managed values throw
    /// ArgumentException.
    /// </summary>
    public static E.EDDVariableType.Type ConvertManagedEDDVariableTypeToUnmanaged(EDDVariableType eddVariableType) =>
        eddVariableType switch
        {
            EDDVariableType.EDD_VT_UNUSED => E.EDDVariableType.Type.EDD_VT_UNUSED,
            EDDVariableType.EDD_VT_INTEGER => E.EDDVariableType.Type.EDD_VT_INTEGER,
            EDDVariableType.EDD_VT_UNSIGNED => E.EDDVariableType.Type.EDD_VT_UNSIGNED,
            EDDVariableType.EDD_VT_FLOAT => E.EDDVariableType.Type.EDD_VT_FLOAT,
            EDDVariableType.EDD_VT_DOUBLE => E.EDDVariableType.Type.EDD_VT_DOUBLE,
            EDDVariableType.EDD_VT_ENUMERATED => E.EDDVariableType.Type.EDD_VT_ENUMERATED,
            EDDVariableType.EDD_VT_BIT_ENUMERATED => E.EDDVariableType.Type.EDD_VT_BIT_ENUMERATED,
            EDDVariableType.EDD_VT_INDEX => E.EDDVariableType.Type.EDD_VT_INDEX,
            EDDVariableType.EDD_VT_ASCII => E.EDDVariableType.Type.EDD_VT_ASCII,
            EDDVariableType.EDD_VT_PACKED_ASCII => E.EDDVariableType.Type.EDD_VT_PACKED_ASCII,
            EDDVariableType.EDD_VT_PASSWORD => E.EDDVariableType.Type.EDD_VT_PASSWORD,
            EDDVariableType.EDD_VT_BITSTRING => E.EDDVariableType.Type.EDD_VT_BITSTRING,
            EDDVariableType.EDD_VT_EDD_DATE => E.EDDVariableType.Type.EDD_VT_EDD_DATE,
            EDDVariableType.EDD_VT_TIME => E.EDDVariableType.Type.EDD_VT_TIME,
            EDDVariableType.EDD_VT_DATE_AND_TIME => E.EDDVariableType.Type.EDD_VT_DATE_AND_TIME,
            EDDVariableType.EDD_VT_DURATION => E.EDDVariableType.Type.EDD_VT_DURATION,
            EDDVariableType.EDD_VT_EUC => E.EDDVariableType.Type.EDD_VT_EUC,
            EDDVariableType.EDD_VT_OCTETSTRING => E.EDDVariableType.Type.EDD_VT_OCTETSTRING,
            EDDVariableType.EDD_VT_VISIBLESTRING => E.EDDVariableType.Type.EDD_VT_VISIBLESTRING,
            EDDVariableType.EDD_VT_TIME_VALUE => E.EDDVariableType.Type.EDD_VT_TIME_VALUE,
            EDDVariableType.EDD_VT_OBJECT_REFERENCE => E.EDDVariableType.Type.EDD_VT_OBJECT_REFERENCE,
            EDDVariableType.EDD_VT_BOOLEAN => E.EDDVariableType.Type.EDD_VT_BOOLEAN,
            EDDVariableType.EDD_VT_EMPTY => E.EDDVariableType.Type.EDD_VT_EMPTY,
            _ => throw new ArgumentException("Invalid EDDVariableType")
        };

    /// <summary>
    /// Builds the managed edit context from the native identifier and production flag. The
    /// identifier is passed to the constructor unchanged.
    /// </summary>
    public static unsafe EditContext ConvertUnamagedEditContextToManaged(Fenvaza.DeviceModelServices.Datatypes.External.EditContext* editContextToConvert)
    {
        // The boolean flag selects between only two kinds: true gives Production, and false gives
        // PreProduction.
        var editContextType = editContextToConvert->IsProduction
            ? EditContextType.Production
            : EditContextType.PreProduction;

        return new EditContext(editContextToConvert->Identifier, editContextType);
    }

    /// <summary>
    /// Builds the general managed error from the native message pointer and status code. The status
    /// code goes through the external enum, just as in the download result conversion.
    /// </summary>
    public static unsafe Fenvaza.DeviceModelServices.Managed.Errors.Error ConvertUnmanagedErrorToManaged(Fenvaza.DeviceModelServices.Errors.Error* error) =>
        new Fenvaza.DeviceModelServices.Managed.Errors.Error(
            errorString: Marshal.PtrToStringUni((IntPtr)error->ErrorString)!,
            statusCode: (StatusCode)((E.StatusCode.Type)error->StatusCode)
            );

    /// <summary>
    /// Reads the same native error fields as the general converter but creates an
    /// UnknownEditContextError. The caller chooses this overload, because the native error carries
    /// nothing here that selects the subclass. The result is typed as the base Error.
    /// </summary>
    public static unsafe Fenvaza.DeviceModelServices.Managed.Errors.Error ConvertUnmanagedUnknownEditContextErrorToManaged(Fenvaza.DeviceModelServices.Errors.Error* error) =>
        new Fenvaza.DeviceModelServices.Managed.Errors.UnknownEditContextError(
            errorString: Marshal.PtrToStringUni((IntPtr)error->ErrorString)!,
            statusCode: (StatusCode)((E.StatusCode.Type)error->StatusCode)
            );

    /// <summary>
    /// Same field conversion as the two converters above, but produces a ConfigurationFailedError,
    /// returned through the base Error type.
    /// </summary>
    public static unsafe Fenvaza.DeviceModelServices.Managed.Errors.Error ConvertUnmanagedConfigurationFailedErrorToManaged(Fenvaza.DeviceModelServices.Errors.Error* error) =>
        new Fenvaza.DeviceModelServices.Managed.Errors.ConfigurationFailedError(
            errorString: Marshal.PtrToStringUni((IntPtr)error->ErrorString)!,
            statusCode: (StatusCode)((E.StatusCode.Type)error->StatusCode)
            );
}
