/*
 * Default token lifetimes, the default database setting, and the name of the custom requirement
 * that Worker attaches to user-auth clients.
 */
namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public static class IdentityServiceConstants
    {
        /// <summary>
        /// 14400 seconds is 4 hours.
        /// </summary>
        public const int AccessTokenLifetimeSecondsDefault = 14400;

        /// <summary>
        /// 1209600 seconds is 14 days.
        /// </summary>
        public const int RefreshTokenLifetimeSecondsDefault = 1209600;

        public const bool UseInMemoryDatabaseDefault = true;

        public static class Requirements
        {
            /// <summary>
            /// Worker adds this to the Requirements of clients whose grant type is
            /// client_credentials_with_userauth.
            /// </summary>
            public const string UserAuth = "ehub:userauth";
        }
    }
}
