// Stand-in for the FDT 1.2 interop assembly's COM persistence interfaces (namespace Jigfdt.COMInterop):
// IPersist, IPersistPropertyBag, IPersistStreamInit, IPropertyBag and IErrorLog as the DTM implements them.
using System;
using System.Runtime.InteropServices;

namespace Jigfdt.COMInterop
{
    public interface UCOMIPersist
    {
        void GetClassID(out Guid pClassID);
    }

    public interface UCOMIPersistPropertyBag : UCOMIPersist
    {
        void InitNew();
        void Load(UCOMIPropertyBag pPropBag, UCOMIErrorLog pErrorLog);
        void Save(UCOMIPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties);
    }

    public interface UCOMIPersistStreamInit : UCOMIPersist
    {
        void GetSizeMax(out long pcbSize);
        void InitNew();
        int IsDirty();
        void Load(UCOMIStream pStm);
        void Save(UCOMIStream pStm, bool fClearDirty);
    }

    public interface UCOMIPropertyBag
    {
    }

    public interface UCOMIErrorLog
    {
    }
}
