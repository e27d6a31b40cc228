/*
 * Optional identity-service settings; nullable members let an absent value be told apart from zero
 * or false.
 */
namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class IdentityServiceSettings
    {
        public int? AccessTokenLifetimeSeconds { get; set; }
        public int? RefreshTokenLifetimeSeconds { get; set; }
        public bool? UseInMemoryDatabase { get; set; }
    }
}
