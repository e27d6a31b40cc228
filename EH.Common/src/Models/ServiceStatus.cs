namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Describes a services current status
    /// </summary>
    public class ServiceStatus
    {
        /// <summary>
        /// Services execution state
        /// </summary>
        public ServiceState? state { get; set; }

        /// <summary>
        /// Optional elaboration on the maintenance being performed
        /// </summary>
        public ServiceMaintenanceStatus maintenance { get; set; }

        /// <summary>
        /// The date and time the state changed to this state
        /// </summary>
        public string since { get; set; }
    }

    /// <summary>
    /// Describes the services maintenance status
    /// </summary>
    public class ServiceMaintenanceStatus
    {
        /// <summary>
        /// The stage the maintenance is in
        /// </summary>
        public string stage { get; set; }

        /// <summary>
        /// A description of the maintenance stage, if available
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// progress through the current maintenance stage
        /// </summary>
        public Fraction progress { get; set; }
    }
}
