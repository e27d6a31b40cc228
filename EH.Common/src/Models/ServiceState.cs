/*
 * Whether a service is Ready, which is the default, or UnderMaintenance.
 */
namespace CYLAREX.EDIUS.Hub.Models
{
    public enum ServiceState
    {
        Ready,
        UnderMaintenance
    }
}
