namespace Days.ClientApplication
{
    using System.Net.Http;
    using System.Net.Security;
    using EdiusHubCli.AssetStore;
    using EHServiceUtility;

    /// <summary>
    /// The Hub's Asset Store client of the offline restore (written like LrdConfigStoreClient of
    /// LrdGlobalData): requests carry the Identity Service token and go to the Asset Store's base URL.
    /// When setup fails AssetClient stays null and each later call fails inside its caller's catch.
    /// </summary>
    public class LrdAssetStoreClient
    {
        public IClient AssetClient;

        public LrdAssetStoreClient()
        {
            try
            {
                var client = new HttpClient(new AuthorizationDelegatingHandler(new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback = (httpRequestMessage, cert, cetChain, policyErrors) =>
                    {
                        return policyErrors == SslPolicyErrors.None;
                    }
                }, EHServiceUtil.GetBaseUrl(serviceEnum.Identity, true), null, false));

                this.AssetClient = new Client(client);
                (this.AssetClient as Client).BaseUrl = EHServiceUtil.GetBaseUrl(serviceEnum.Asset);
            }
            catch
            {
            }
        }
    }
}
