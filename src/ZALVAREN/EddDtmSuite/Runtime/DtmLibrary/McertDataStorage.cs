using System.Reflection;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Dimensions of a certified (MCERTS) flume or weir as the linearisation assistant and the
    /// documentation handle them: the fields of McertDataStorageV2, read and written by the name
    /// of a McertParameter. They are kept in the LinAssist_Flow_* variables of the device.
    /// </summary>
    public class McertDataStorage : McertDataStorageV2
    {
        /// <summary>Value of the dimension field with the given name (McertParameter.Name).</summary>
        public float Get(string name)
        {
            return (float)GetType().GetField(name).GetValue(this);
        }

        public void Set(string name, float value)
        {
            GetType().GetField(name).SetValue(this, value);
        }

        /// <summary>
        /// Reads the stored dimensions from the variables. Returns true when a certified flume
        /// type (one McertDefinitions knows) is stored; storage is null if the variables are missing.
        /// </summary>
        public static bool Read(DtmMethodArgument arg, out McertDataStorage storage)
        {
            storage = null;
            McertDataStorageV2 stored = ReadFromVariables(arg);
            if (stored == null)
                return false;
            storage = new McertDataStorage();
            foreach (FieldInfo field in typeof(McertDataStorageV2).GetFields(BindingFlags.Public | BindingFlags.Instance))
                field.SetValue(storage, field.GetValue(stored));
            return McertDefinitions.GetHeaderTextId(storage.FlumeType) != "";
        }

        public static void Store(DtmMethodArgument arg, McertDataStorage storage)
        {
            storage.WriteToVariables(arg);
        }
    }
}
