using System.Threading.Tasks;

namespace EdiusHubCli.APIGatewayService {
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public interface IClient {
        System.Threading.Tasks.Task<EHubProblemDetails> GetServerHealthAsync();

        System.Threading.Tasks.Task<EHubProblemDetails> GetServerHealthAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<HubServerSettingsResponse> GetServerSettingsAsync(string since, int? timeout);

        System.Threading.Tasks.Task<HubServerSettingsResponse> GetServerSettingsAsync(string since, int? timeout, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<HubServerSettingsResponse> PatchServerSettingsAsync(HubServerSettingsPatch body);

        System.Threading.Tasks.Task<HubServerSettingsResponse> PatchServerSettingsAsync(HubServerSettingsPatch body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ServiceInfo>> ServicesAsync(bool? internalUrl);

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ServiceInfo>> ServicesAsync(bool? internalUrl, System.Threading.CancellationToken cancellationToken);

    }
}
