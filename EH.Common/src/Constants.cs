/*
 * Shared constants: relative URL path prefixes for each hub service and API version, and database
 * directory, change channel and bucket names for each service. It also holds a request body size
 * limit and search key strings grouped under nested static classes. Because they are const, every
 * value is compiled into each assembly that uses it, so a change needs those assemblies rebuilt.
 */
namespace CYLAREX.EDIUS.Hub
{
    public static class Constants
    {
        /// <summary>
        /// Every service prefix is relative, with no leading slash and with a trailing slash, so
        /// names can be appended directly: AssetSvcUrl_V1 + "x" gives "edius-hub/asset/v1/x". The
        /// _V1 and _V1Internal forms add v1/ or v1internal/ under the service prefix.
        /// </summary>
        public const string EHubUrl = @"edius-hub/";
        public const string AssetSvcUrl = @"edius-hub/asset/";
        public const string AssetSvcUrl_V1 = @"edius-hub/asset/v1/";
        public const string AssetSvcUrl_V1Internal = @"edius-hub/asset/v1internal/";
        public const string AssetAdminEngineUrl = @"edius-hub/asset-admin/";
        public const string AssetAdminEngineUrl_V1 = @"edius-hub/asset-admin/v1/";
        public const string MessageSvcUrl = @"edius-hub/message/";
        public const string MessageSvcUrl_V1 = @"edius-hub/message/v1/";
        public const string ConfigSvcUrl = @"edius-hub/config/";
        public const string ConfigSvcUrl_V1 = @"edius-hub/config/v1/";
        public const string ConfigSvcUrl_V1Internal = @"edius-hub/config/v1internal/";
        public const string APIGatewaySvcUrl = @"edius-hub/apigw/";
        public const string APIGatewaySvcUrl_V1 = @"edius-hub/apigw/v1/";
        public const string APIGatewaySvcUrl_V1Internal = @"edius-hub/apigw/v1internal/";
        public const string IdentitySvcUrl = @"edius-hub/identity/";
        public const string IdentitySvcUrl_V1 = @"edius-hub/identity/v1/";
        public const string IdentitySvcUrl_V1Internal = @"edius-hub/identity/v1internal/";
        public const string RenderSvcUrl = @"edius-hub/render/";
        public const string RenderSvcUrl_V1 = @"edius-hub/render/v1/";
        public const string RenderSvcUrl_V1Internal = @"edius-hub/render/v1internal/";

        /// <summary>
        /// Each store below has a directory name, which may contain spaces, and where they are
        /// defined, a change channel and a bucket name that share the eh- prefix.
        /// </summary>
        public const string AssetStoreDBDirName = @"Asset Store";
        public const string AssetStoreChangeChannel = @"eh-asset-change";
        public const string AssetStoreBucketName = @"eh-asset";

        public const string ConfigStoreDBDirName = @"Config Store";
        public const string ConfigStoreChangeChannel = @"eh-config-change";
        public const string ConfigStoreBucketName = @"eh-config";

        public const string RenderServiceDBDirName = @"Render Service";
        public const string RenderServiceChangeChannel = @"eh-render-change";
        public const string RenderServiceBucketName = @"eh-render";

        public const string MessageSvcDBDirName = @"Message Service";

        public const string IdentityServiceDBDirName = @"Identity Service";
        public const string IdentityServiceChangeChannel = @"eh-identity-change";
        public const string IdentityServiceBucketName = @"eh-identity";

        public const string QueueSvcUrl = @"edius-hub/queue/";
        public const string QueueSvcUrl_V1 = @"edius-hub/queue/v1/";
        public const string QueueServiceDBDirName = @"Queue Service";
        public const string QueueServiceChangeChannel = @"eh-queue-change";

        /// <summary>
        /// These are single path segments without slashes, unlike the prefixes above.
        /// </summary>
        public const string ServiceUrlPath = @"service";
        public const string HealthCheckUrlPath = @"healthcheck";

        /// <summary>
        /// Both constants hold the same text, and changing one does not change the other.
        /// </summary>
        public const string EHubDisplayName = @"Chorus Hub";
        public const string EHubDirName = @"Chorus Hub";

        /// <summary>
        /// The originator id under two names: one in HTTP header form and one as a metadata key.
        /// </summary>
        public const string OriginatorHeaderName = @"X-Originator-Id";
        public const string OriginatorMetadataKey = @"originatorId";

        /// <summary>
        /// 100 * 1,000,000 = 100,000,000 bytes, a decimal limit just under 100 MiB (104,857,600
        /// bytes).
        /// </summary>
        public const int MaxRequestBodySize = 100*1000000;  // server MaxRequestBodySize, Max 100MB.

        /// <summary>
        /// Search keys, in the "type:field" form the search data schemas use.
        /// </summary>
        public static class Search
        {
            public static class Clip
            {
                /// <summary>
                /// Contains ':', so N1ql.EscapeProperty wraps the whole key in backticks:
                /// "`clip:metadata:name`".
                /// </summary>
                public const string NameKey = @"clip:metadata:name";
                public const string OriginalAssociationUriKey = @"association:Original:uri";

                /// <summary>
                /// Metadata property keys of a clip.
                /// </summary>
                public static class Properties
                {
                    /// <summary>
                    /// A plain key with no character that EscapeProperty would put in backticks.
                    /// </summary>
                    public const string Name = @"name";
                }
            }
        }
    }
}
