namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>Values of the trend (and echo storage) record mode selection.</summary>
        private enum TrendRecordMode { timeDriven = 0, valueChange = 1, valueOrTimeDriven = 2 }

        /// <summary>Triggered value selection of the echo storage; 2 records on echo curves.</summary>
        private enum DeviceTrendTriggeredValue { valueStartAndStop = 2 }

        /// <summary>Event trigger of the echo storage: start, stop or both.</summary>
        private enum EchoStorageEventTrigger { valueChangeStart = 0, valueChangeStop = 1, valueChangeStartAndStop = 2 }

        /// <summary>Stop-when-memory-full flag of the trend settings.</summary>
        private enum TrendStopMemoryFull { destructive = 1 }

        /// <summary>Activation status of the ProTrac device trend.</summary>
        private enum EDeviceTrendStatus { inactive = 0, active = 1 }

        /// <summary>Input selection of the ProTrac X-ray and standardization inputs.</summary>
        private enum DigitalInput { Analog = 0, Digital = 1 }

        /// <summary>HART unit code of the density adjustment unit in API mode (degree API).</summary>
        private enum DensityAdjustUnit { API = 104 }
    }
}
