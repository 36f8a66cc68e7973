// Stands in for DSCLib, the sensor library of the MET controllers' DSC sensors: only the sensor type ids the
// adjustment pictures compare the EB variable EbSensorTypeId with.
namespace DSCLib
{
    public class DscDtmFunctions
    {
        public enum DSCSensorTypes { ST_05215, ST_05235, ST_05287, ST_25287 }
    }
}
