/*
 * Declares two enums nested in FdtTypes: FdtStates, with twelve states from up to zombie, and
 * FdtUsers, with five user roles from Observer to Service. Both use default numbering, starting at
 * zero in declaration order.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.FdtInterface
{
    public class FdtTypes
    {
        /// <summary>
        /// FdtStates
        /// </summary>
        public enum FdtStates
        {
            up,
            new_created,
            existing_created,
            new_enabled,
            running,
            configured,
            communication_set,
            going_online,
            online,
            going_offline,
            destroyed,
            zombie
        };

        /// <summary>
        /// FdtUsers
        /// </summary>
        public enum FdtUsers
        {
            Observer,
            Operator,
            Maintenance,
            PlanningEngineer,
            Service
        };
    }
}
