namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using System.Collections;

    /// <summary>
    /// Compares the change counter read from the device with the stored instance value. -1 means
    /// the value has not been read yet.
    /// </summary>
    public class ChangeCounter
    {
        public String Name;

        // is -1 as long as assistant has not read the value from device successfully
        public long CounterDevice;
        // is -1 as long as assistant has not read the variant data successfully from the UI
        public long CounterInstance;
        // contains the value, the CounterDevice will contain after all changes are downloaded. -1 if no download has taken place yet (incomplete prediction type)
        public long ExpectedAfterDownload;
        // in case we could write the parameter -> we have a transaction
        public Boolean HasTransaction;
        // The assumptions that ExpectedAfterDownload is predicting is correct
        public Boolean PredictionForDownloadApplicable;

        public ChangeCounter(string name)
        {
            Name = name;
            CounterDevice = -1;
            CounterInstance = -1;
            ExpectedAfterDownload = -1;
            HasTransaction = true;
            PredictionForDownloadApplicable = true;
        }

        public ChangeCounter(string name, string instanceCounterValue)
        {
            Name = name;
            CounterDevice = -1;
            ExpectedAfterDownload = -1;
            HasTransaction = true;
            PredictionForDownloadApplicable = true;

            // Only the empty string maps to -1. Any other text goes to long.Parse, which throws on
            // non-numeric input.
            if (instanceCounterValue == "")
            {
                CounterInstance = -1;
            }
            else
            {
                CounterInstance = long.Parse(instanceCounterValue);
            }
        }

        /// <summary>
        /// Two counters that are both unread (-1) also count as equal.
        /// </summary>
        public Boolean IsEqual()
        {
            return CounterDevice == CounterInstance;
        }

        /// <summary>
        /// Identity depends only on Name, so Contains, IndexOf and Remove on lists match counters
        /// by name and ignore their values.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ChangeCounter)
            {
                return (obj as ChangeCounter).Name == Name;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }
    }

    public class ChangeCounterArrayList : ArrayList
    {
        /// <summary>
        /// Returns the first counter with the given name, or null if there is none.
        /// </summary>
        public ChangeCounter GetItem(string name)
        {
            for (int i = 0; i < Count; i ++)
            {
                if ((this[i] as ChangeCounter).Name == name)
                    return this[i] as ChangeCounter;
            }
            return null;
        }
    }
}
