/*
 * Subclasses VimeoDotNet's VimeoClient so it can be built either from the app credentials or from
 * an existing access token. It also re-exposes the OAuth2 client and the access token as internal
 * members.
 */
using VimeoDotNet;

namespace SyvaTra
{
	/// <summary>
	/// VimeoClientのOAuth2クライアントとアクセストークンを公開する
	/// </summary>
	class LrdVimeoClient : VimeoClient
	{
		/// <summary>
		/// vimeoのAppのClientIDとSecretKeyを呼び出れる様にする
		/// </summary>
		internal static string clientID = "YOUR_VIMEO_CLIENT_ID";
		/// <summary>
		/// The parameterless constructor passes both static values to the base client.
		/// </summary>
		internal static string client_secret = "YOUR_VIMEO_CLIENT_SECRET";

		internal LrdVimeoClient():base(clientID, client_secret)
		{}
		/// <summary>
		/// Builds a client that is already authorized by a saved access token, without using the
		/// app credentials.
		/// </summary>
		internal LrdVimeoClient(string token):base(token)
		{}

		internal VimeoDotNet.Authorization.IAuthorizationClient OAuth2
		{
			get 
			{
				return base.OAuth2Client;
			}
			set
			{
				base.OAuth2Client = value;
			}
		}
		internal string accessToken
		{
			get
			{
				return base.AccessToken;
			}
			set
			{
				base.AccessToken = value;
			}
		}
	}
}
