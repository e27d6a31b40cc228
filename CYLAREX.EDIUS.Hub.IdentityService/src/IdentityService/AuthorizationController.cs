using System.Security.Claims;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Negotiate;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using OpenIddict.Abstractions;
using OpenIddict.Server.AspNetCore;
using static OpenIddict.Abstractions.OpenIddictConstants;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    using global::IdentityService.Helpers;

    /// <summary>
    /// Handles the authorize, token and userinfo endpoints that Startup hands through to MVC
    /// (EnableAuthorizationEndpointPassthrough, EnableTokenEndpointPassthrough,
    /// EnableUserInfoEndpointPassthrough). OpenIddict has already validated the client, its
    /// secret, the PKCE verifier, the code and the refresh token when an action is reached.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = true)]
    public class AuthorizationController : ControllerBase
    {
        private readonly IOpenIddictApplicationManager _applicationManager;
        private readonly IOpenIddictScopeManager _scopeManager;
        private readonly IUserService _userSvc;

        public AuthorizationController(IOpenIddictApplicationManager applicationManager, IOpenIddictScopeManager scopeManager, IUserService userSvc)
        {
            _applicationManager = applicationManager;
            _scopeManager = scopeManager;
            _userSvc = userSvc;
        }

        /// <summary>
        /// Authorization code flow: the Windows user is signed in through Negotiate, recorded, and
        /// a code is issued to the client's redirect URI (implicit consent).
        /// </summary>
        [HttpGet("connect/authorize")]
        [HttpPost("connect/authorize")]
        public async Task<IActionResult> Authorize()
        {
            var request = HttpContext.GetOpenIddictServerRequest() ?? throw new EHubException(EHubError.InvalidArg);

            var result = await HttpContext.AuthenticateAsync(NegotiateDefaults.AuthenticationScheme);
            if (!result.Succeeded)
            {
                return Challenge(NegotiateDefaults.AuthenticationScheme);
            }

            var identity = await CreateUserIdentityAsync(result.Principal);
            identity.SetScopes(request.GetScopes());
            return await SignInAsync(identity);
        }

        [HttpPost("connect/token")]
        public async Task<IActionResult> Exchange()
        {
            var request = HttpContext.GetOpenIddictServerRequest() ?? throw new EHubException(EHubError.InvalidArg);

            if (request.IsClientCredentialsGrantType())
            {
                var application = await _applicationManager.FindByClientIdAsync(request.ClientId!);
                if (application == null)
                {
                    return Refuse(Errors.InvalidClient, "The client application cannot be found.");
                }

                ClaimsIdentity identity;
                // client_credentials_with_userauth: the token is issued to the Windows user that
                // signs in with the request, not to the client itself.
                if (await _applicationManager.HasRequirementAsync(application, IdentityServiceConstants.Requirements.UserAuth))
                {
                    var result = await HttpContext.AuthenticateAsync(NegotiateDefaults.AuthenticationScheme);
                    if (!result.Succeeded)
                    {
                        return Challenge(NegotiateDefaults.AuthenticationScheme);
                    }
                    identity = await CreateUserIdentityAsync(result.Principal);
                }
                else
                {
                    identity = NewIdentity();
                    identity.SetClaim(Claims.Subject, await _applicationManager.GetClientIdAsync(application));
                    identity.SetClaim(Claims.Name, await _applicationManager.GetDisplayNameAsync(application));
                }

                identity.SetScopes(request.GetScopes());
                return await SignInAsync(identity);
            }

            if (request.IsAuthorizationCodeGrantType() || request.IsRefreshTokenGrantType())
            {
                // The principal stored in the code or refresh token is issued again.
                var result = await HttpContext.AuthenticateAsync(OpenIddictServerAspNetCoreDefaults.AuthenticationScheme);
                if (result.Principal == null)
                {
                    return Refuse(Errors.InvalidGrant, "The token is no longer valid.");
                }

                var identity = new ClaimsIdentity(result.Principal.Claims, OpenIddictServerAspNetCoreDefaults.AuthenticationScheme, Claims.Name, Claims.Role);
                identity.SetDestinations(GetDestinations);
                return SignIn(new ClaimsPrincipal(identity), OpenIddictServerAspNetCoreDefaults.AuthenticationScheme);
            }

            return Refuse(Errors.UnsupportedGrantType, "The specified grant type is not supported.");
        }

        [Authorize(AuthenticationSchemes = OpenIddictServerAspNetCoreDefaults.AuthenticationScheme)]
        [HttpGet("connect/userinfo")]
        [HttpPost("connect/userinfo")]
        [Produces("application/json")]
        public IActionResult UserInfo()
        {
            var claims = new Dictionary<string, object>(StringComparer.Ordinal)
            {
                [Claims.Subject] = User.GetClaim(Claims.Subject)!
            };

            if (User.HasScope(Scopes.Profile))
            {
                claims[Claims.Name] = User.GetClaim(Claims.Name)!;
            }

            return Ok(claims);
        }

        private static ClaimsIdentity NewIdentity()
            => new ClaimsIdentity(OpenIddictServerAspNetCoreDefaults.AuthenticationScheme, Claims.Name, Claims.Role);

        /// <summary>
        /// The user is keyed by the Windows account's SID (the name when no SID is given) and is
        /// created or renamed in the user store at each sign-in.
        /// </summary>
        private async Task<ClaimsIdentity> CreateUserIdentityAsync(ClaimsPrincipal windowsUser)
        {
            var name = windowsUser.Identity!.Name!;
            var id = windowsUser.FindFirst(ClaimTypes.PrimarySid)?.Value ?? name;

            await _userSvc.UpdateUserAtSignInAsync(id, name);

            var identity = NewIdentity();
            identity.SetClaim(Claims.Subject, id);
            identity.SetClaim(Claims.Name, name);
            return identity;
        }

        private async Task<IActionResult> SignInAsync(ClaimsIdentity identity)
        {
            // The scopes' resources (ehub_service) become the token's audiences, which lets that
            // client introspect the token.
            identity.SetResources(await _scopeManager.ListResourcesAsync(identity.GetScopes()).ToListAsync());
            identity.SetDestinations(GetDestinations);

            return SignIn(new ClaimsPrincipal(identity), OpenIddictServerAspNetCoreDefaults.AuthenticationScheme);
        }

        private IActionResult Refuse(string error, string description)
            => Forbid(new AuthenticationProperties(new Dictionary<string, string?>
            {
                [OpenIddictServerAspNetCoreConstants.Properties.Error] = error,
                [OpenIddictServerAspNetCoreConstants.Properties.ErrorDescription] = description
            }), OpenIddictServerAspNetCoreDefaults.AuthenticationScheme);

        /// <summary>
        /// Every claim goes into the access token; the name also goes into the identity token when
        /// the profile scope was granted.
        /// </summary>
        private static IEnumerable<string> GetDestinations(Claim claim)
        {
            yield return Destinations.AccessToken;

            if (claim.Type == Claims.Subject ||
                (claim.Type == Claims.Name && claim.Subject!.HasScope(Scopes.Profile)))
            {
                yield return Destinations.IdentityToken;
            }
        }
    }
}
