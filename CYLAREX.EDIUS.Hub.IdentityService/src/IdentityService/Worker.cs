/*
 * Seeds the authorization server at host startup. First it creates the database if absent, then it
 * registers OpenIddict client applications, then it registers scopes. A single DI scope opened in
 * StartAsync supplies the DbContext and both managers to the two local functions. Clients come
 * from a hard-coded list and from OidcClients.json in the service's program-data folder; both pass
 * through RegisterOidcClientAsync, which validates the grant-type shape. A few clients are built
 * directly as descriptors. Every registration creates only when no application or scope with that
 * id or name exists, so existing entries are never modified. StopAsync does nothing.
 */
using EHServiceUtility;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using OpenIddict.Abstractions;
using OpenIddict.Server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using static OpenIddict.Abstractions.OpenIddictConstants;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class Worker : IHostedService
    {
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// Only the root provider is kept. Scoped services are resolved per StartAsync call through
        /// a scope created there.
        /// </summary>
        public Worker(IServiceProvider serviceProvider) => _serviceProvider = serviceProvider;
        public async Task StartAsync(CancellationToken cancellationToken)
        {
            // using var disposes the scope when StartAsync returns, after both awaited local
            // functions have finished with the managers resolved from it.
            using var scope = _serviceProvider.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<DbContext>();
            // EnsureCreatedAsync creates the database and schema only when the database does not
            // exist; it does not apply migrations to an existing one.
            await context.Database.EnsureCreatedAsync(cancellationToken);

            // This id names the introspection client created below and is also set as the resource
            // of both scopes in RegisterScopes.
            string clientId_EdiusHubService = "ehub_service";

            // Clients are registered before scopes. Both local functions capture scope and
            // cancellationToken from this method.
            await RegisterClients();
            await RegisterScopes();

            async Task RegisterClients()
            {
                // Chorus Hub Native Application
                var manager = scope.ServiceProvider.GetRequiredService<IOpenIddictApplicationManager>();
                // The built-in clients use the same validation as file entries. For example, a
                // two-item list containing refresh_token passes the count check and reaches the
                // branch matching its other grant type. A secret-less entry with
                // authorization_code (the CLI client further down) gets a descriptor with a null
                // ClientSecret and PKCE required.
                await RegisterOidcClientAsync(manager, new()
                {
                    clientId = "<NATIVE_APP_CLIENT_ID>",
                    clientSecretPlain = "<NATIVE_APP_CLIENT_SECRET>",
                    displayName = "Chorus Hub Native Application",

                    grantTypes = new[] { "client_credentials_with_userauth", "refresh_token" },
                }, cancellationToken);

                // Chorus Hub Service-side Program
                await RegisterOidcClientAsync(manager, new()
                {
                    clientId = "<SERVICE_PROGRAM_CLIENT_ID>",
                    clientSecretPlain = "<SERVICE_PROGRAM_CLIENT_SECRET>",
                    displayName = "Chorus Hub Service-side Program",

                    grantTypes = new[] { "client_credentials", "refresh_token" },
                }, cancellationToken);

                // Generic Native Application
                await RegisterOidcClientAsync(manager, new()
                {
                    clientId = "<GENERIC_NATIVE_APP_CLIENT_ID>",
                    clientSecretPlain = "<GENERIC_NATIVE_APP_CLIENT_SECRET>",
                    displayName = "Generic Native Application",

                    grantTypes = new[] { "client_credentials_with_userauth", "refresh_token" },
                }, cancellationToken);

                // Other New Client
                await RegisterOidcClientAsync(manager, new()
                {
                    clientId = "test1",
                    clientSecretPlain = "<TEST1_CLIENT_SECRET>",
                    displayName = "My client application",

                    grantTypes = new[] { "client_credentials_with_userauth", "refresh_token" },
                }, cancellationToken);

                // Chorus Hub CLI
                await RegisterOidcClientAsync(manager, new()
                {
                    clientId = "ehub_cli",
                    displayName = "Chorus Hub CLI",

                    grantTypes = new[] { "authorization_code", "refresh_token" },

                    redirectUris = new[]
                    {
                        "http://localhost/ehub_cli/callback",
                    },

                    pkce = true,
                }, cancellationToken);

                // Load OidcClients.json
                string folder = EHServiceUtil.GetProgramDataServiceFolder(serviceEnum.Identity);

                // LoadOidcClients returns null when the file is missing or unreadable, so the
                // null-conditional access covers both a missing file and a file without a clients
                // list.
                var archive = LoadOidcClients(Path.Combine(folder, "OidcClients.json"));
                if (archive?.clients != null)
                {
                    // Entries are processed in file order. One whose clientId already exists,
                    // including any of the built-in ids registered above, is skipped, so the file
                    // cannot alter an existing client.
                    foreach (var client in archive.clients)
                    {
                        await RegisterOidcClientAsync(manager, client, cancellationToken);
                    }
                }

                // For Console Test App
                if (await manager.FindByClientIdAsync("auth_code_test", cancellationToken) == null)
                {
                    // Built directly rather than through RegisterOidcClientAsync, so it skips the
                    // grant-type checks. It has no secret, requires PKCE, and redirects to a fixed
                    // local port.
                    var descriptor = new OpenIddictApplicationDescriptor
                    {
                        ClientId = "auth_code_test",
                        ConsentType = ConsentTypes.Implicit,
                        DisplayName = "Console application",
                        RedirectUris =
                        {
                            new Uri("http://localhost:7890/")
                        },
                        Permissions =
                        {
                            Permissions.Endpoints.Authorization,
                            Permissions.Endpoints.Token,
                            Permissions.GrantTypes.AuthorizationCode,
                            Permissions.GrantTypes.RefreshToken,
                            Permissions.ResponseTypes.Code,
                            Permissions.Scopes.Profile,
                            Permissions.Prefixes.Scope + "ehub_api",
                        },
                        Requirements =
                        {
                            Requirements.Features.ProofKeyForCodeExchange
                        }
                    };

                    await manager.CreateAsync(descriptor, cancellationToken);
                }

                // For Chorus Hub Service (token introspection)
                if (await manager.FindByClientIdAsync(clientId_EdiusHubService, cancellationToken) == null)
                {
                    // Allowed only the introspection endpoint, with no grant types or scopes.
                    var descriptor = new OpenIddictApplicationDescriptor
                    {
                        ClientId = clientId_EdiusHubService,
                        ClientSecret = "<EHUB_SERVICE_CLIENT_SECRET>",
                        Permissions =
                        {
                            Permissions.Endpoints.Introspection
                        }
                    };

                    await manager.CreateAsync(descriptor, cancellationToken);
                }

                // For EDIUS and its web applications
                if (await manager.FindByClientIdAsync("edius", cancellationToken) == null)
                {
                    // Each app name listed here adds its own set of redirect URIs below.
                    var apps = new List<string> { "gvjobmonitorweb", "assetbrowser" };
                    var desc = new OpenIddictApplicationDescriptor
                    {
                        ClientId = "edius",
                        ConsentType = ConsentTypes.Implicit,
                        DisplayName = "EDIUS",
                        RedirectUris =
                        {
                            new Uri("http://localhost/edius/callback"),
                            new Uri("http://localhost")
                        },
                        Permissions =
                        {
                            Permissions.Endpoints.Authorization,
                            Permissions.Endpoints.Token,
                            Permissions.GrantTypes.AuthorizationCode,
                            Permissions.GrantTypes.RefreshToken,
                            Permissions.ResponseTypes.Code,
                            Permissions.Scopes.Profile,
                            Permissions.Prefixes.Scope + "ehub_api",
                        }
                    };

                    // The address list is copied with ToList for each app, so every app gets one
                    // HTTPS URI per address.
                    var ips = ServiceDiscoveryHelper.GetIPAddress();
                    var host = ServiceDiscoveryHelper.GetHostName();

                    // Per app: one http and one https localhost URI, one https URI per IP, and one
                    // for the host name if it is non-empty. With two apps, one IP and a host name,
                    // that gives 2 + 2 × (2 + 1 + 1) = 10 redirect URIs.
                    apps.ForEach(app =>
                    {
                        desc.RedirectUris.Add(new Uri("http://localhost/edius/v1/" + app + "/"));
                        desc.RedirectUris.Add(new Uri("https://localhost/edius/v1/" + app + "/"));
                        ips.ToList().ForEach(ip =>
                        {
                            desc.RedirectUris.Add(new Uri("https://" + ip.ToString() + "/edius/v1/" + app + "/"));
                        });
                        if (!string.IsNullOrEmpty(host))
                        {
                            desc.RedirectUris.Add(new Uri("https://" + host + "/edius/v1/" + app + "/"));
                        }
                    });

                    // Created only on the first start; later changes to addresses or host name do
                    // not reach an existing client, because the whole block is skipped once the id
                    // exists.
                    await manager.CreateAsync(desc, cancellationToken);
                }
            }

            // Creates the two scopes that clients request. Both point at the same resource id, and
            // each is created only if its name is not yet present.
            async Task RegisterScopes()
            {
                var manager = scope.ServiceProvider.GetRequiredService<IOpenIddictScopeManager>();

                // For Chorus Hub Web
                if (await manager.FindByNameAsync("ehub_api", cancellationToken) == null)
                {
                    var mergedResource = new OpenIddictScopeDescriptor
                    {
                        Name = "ehub_api",
                        Resources =
                        {
                            clientId_EdiusHubService
                        }
                    };

                    await manager.CreateAsync(mergedResource, cancellationToken);
                }

                // For Service Applications
                if (await manager.FindByNameAsync("ehub_service", cancellationToken) == null)
                {
                    var mergedResource = new OpenIddictScopeDescriptor
                    {
                        Name = "ehub_service",
                        Resources =
                        {
                            clientId_EdiusHubService
                        }
                    };

                    await manager.CreateAsync(mergedResource, cancellationToken);
                }
            }
        }

        /// <summary>
        /// Nothing is torn down; all seeding work is done in StartAsync.
        /// </summary>
        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;

        /// <summary>
        /// Reads the whole file and deserializes it. Every exception is swallowed and yields null,
        /// including a missing file and malformed JSON. An empty file also ends in null, because
        /// deserializing an empty string throws.
        /// </summary>
        public static OidcClients LoadOidcClients(string filePath)
        {
            try
            {
                string content = null;
                using (var sr = new StreamReader(filePath))
                {
                    content = sr.ReadToEnd();
                }

                if (content != null)
                {
                    var instance = System.Text.Json.JsonSerializer.Deserialize<OidcClients>(content);
                    return instance;
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Creates one application from an OidcClient entry. An entry is silently skipped when its
        /// id is empty, the id already exists, or its grant types have an unsupported shape. Its
        /// required fields for the chosen branch must also be present.
        /// </summary>
        public static async Task RegisterOidcClientAsync(IOpenIddictApplicationManager manager, OidcClient client, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(client.clientId))
            {
                return;
            }

            // An existing client is left exactly as stored; this method never updates one.
            var entry = await manager.FindByClientIdAsync(client.clientId, cancellationToken);
            if (entry == null)
            {
                // The accepted shapes are exactly one grant type, or exactly two where one is
                // refresh_token. ["client_credentials","refresh_token"] passes. ["refresh_token"]
                // alone fails (1 ≠ 2). ["authorization_code","client_credentials"] fails (2 ≠ 1).
                const int grantTypesCountIncludeRefreshToken = 2;
                const int grantTypesCountNotInclude = 1;

                // A file entry without grant types is skipped.
                if (client.grantTypes == null)
                {
                    return;
                }

                // Contains is an exact element match, so "client_credentials_with_userauth" does
                // not count as "client_credentials".
                var refreshToken = client.grantTypes.Contains("refresh_token");
                if (refreshToken)
                {
                    if (client.grantTypes.Count() != grantTypesCountIncludeRefreshToken)
                    {
                        return;
                    }
                }
                else
                {
                    if (client.grantTypes.Count() != grantTypesCountNotInclude)
                    {
                        return;
                    }
                }

                // Branches are tested in this order. A list that passes the count check but holds
                // no known type, such as refresh_token with an unknown value, matches none and
                // creates nothing.
                var authorization_code = client.grantTypes.Contains("authorization_code");
                var client_credentials = client.grantTypes.Contains("client_credentials");
                var client_credentials_with_userauth = client.grantTypes.Contains("client_credentials_with_userauth");

                if (authorization_code)
                {
                    // An authorization-code client needs at least one redirect URI.
                    if (client.redirectUris == null || client.redirectUris.Count() == 0)
                    {
                        return;
                    }

                    // ClientSecret is copied as given and may be null when the entry has no
                    // secret.
                    var newSettings = new OpenIddictApplicationDescriptor()
                    {
                        ClientId = client.clientId,
                        ClientSecret = client.clientSecretPlain,
                        ConsentType = ConsentTypes.Implicit,
                        DisplayName = client.displayName,

                        Permissions =
                        {
                            Permissions.Endpoints.Authorization,
                            Permissions.Endpoints.Token,
                            Permissions.GrantTypes.AuthorizationCode,
                            Permissions.ResponseTypes.Code,
                            Permissions.Scopes.Profile,
                            Permissions.Prefixes.Scope + "ehub_api",
                        },
                    };

                    foreach (var redirect in client.redirectUris)
                    {
                        // A string that is not an absolute URI makes new Uri throw. That exception
                        // is not caught here, so it propagates out through StartAsync.
                        newSettings.RedirectUris.Add(new Uri(redirect));
                    }

                    if (refreshToken)
                    {
                        newSettings.Permissions.Add(Permissions.GrantTypes.RefreshToken);
                    }

                    // PKCE is required unless pkce is explicitly false; a missing value counts as
                    // true.
                    if ((client.pkce == null) || (client.pkce == true))
                    {
                        newSettings.Requirements.Add(Requirements.Features.ProofKeyForCodeExchange);
                    }

                    await manager.CreateAsync(newSettings, cancellationToken);
                }
                else if (client_credentials)
                {
                    // A plain client-credentials client needs a secret; without one it is skipped.
                    if (string.IsNullOrEmpty(client.clientSecretPlain))
                    {
                        return;
                    }

                    // Only this branch grants both the ehub_api and ehub_service scopes.
                    var newSettings = new OpenIddictApplicationDescriptor()
                    {
                        ClientId = client.clientId,
                        ClientSecret = client.clientSecretPlain,
                        DisplayName = client.displayName,

                        Permissions =
                        {
                            Permissions.Endpoints.Token,
                            Permissions.GrantTypes.ClientCredentials,
                            Permissions.Scopes.Profile,
                            Permissions.Prefixes.Scope + "ehub_api",                            
                            Permissions.Prefixes.Scope + "ehub_service",
                        },
                    };

                    if (refreshToken)
                    {
                        newSettings.Permissions.Add(Permissions.GrantTypes.RefreshToken);
                    }

                    await manager.CreateAsync(newSettings, cancellationToken);
                }
                else if (client_credentials_with_userauth)
                {
                    // This branch does not check for a secret. It uses the ordinary
                    // ClientCredentials grant permission and is set apart by the custom UserAuth
                    // requirement added below.
                    var newSettings = new OpenIddictApplicationDescriptor()
                    {
                        ClientId = client.clientId,
                        ClientSecret = client.clientSecretPlain,
                        DisplayName = client.displayName,

                        Permissions =
                        {
                            Permissions.Endpoints.Token,
                            Permissions.GrantTypes.ClientCredentials,
                            Permissions.Scopes.Profile,
                            Permissions.Prefixes.Scope + "ehub_api",
                        },
                        Requirements =
                        {
                            IdentityServiceConstants.Requirements.UserAuth
                        }
                    };

                    if (refreshToken)
                    {
                        newSettings.Permissions.Add(Permissions.GrantTypes.RefreshToken);
                    }

                    await manager.CreateAsync(newSettings, cancellationToken);
                }
            }
        }
    }
}
