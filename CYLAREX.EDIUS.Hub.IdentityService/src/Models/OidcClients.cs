/*
 * Holds a list of OIDC client definitions, each with client id, optional display name, plain
 * secret, grant types, redirect URIs and an optional PKCE flag.
 */
using System.Collections.Generic;

namespace CYLAREX.EDIUS.Hub.Models
{
    public class OidcClient
    {
        /// <summary>
        /// Non-nullable members start as null! so nullable analysis accepts them until they are
        /// assigned.
        /// </summary>
        public string clientId { get; set; } = null!;
        public string? displayName { get; set; }
        public string clientSecretPlain { get; set; } = null!;
        public IEnumerable<string> grantTypes { get; set; } = null!;
        public IEnumerable<string> redirectUris { get; set; } = null!;
        public bool? pkce { get; set; }
    }

    public class OidcClients
    {
        public List<OidcClient> clients { get; set; } = null!;
    }
}
