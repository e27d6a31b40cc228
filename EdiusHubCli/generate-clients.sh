#!/bin/bash
# Regenerates the NSwag clients of the CLI (src/<Service>/Client.Generated.cs) from the OpenAPI
# documents that the built services describe. Build the services first (dotnet build ChorusHub.slnx).
#   ./generate-clients.sh [Service ...]     (default: all)
# Swashbuckle's CLI writes each service's "v1" document from its assembly into openapi/<Service>.json;
# NSwag (openapi2csclient, Newtonsoft.Json) writes class Client implementing the IClient that
# src/<Service>/ already holds (interface left out of the output; AssetStore has none, so its
# IClient is written too, with optional parameters as its callers use them), the DTOs, ApiException and the problem-details types, leaving out the
# enums that the existing files hold (EXCLUDED).
set -e
cd "$(dirname "$0")"
dotnet tool restore >/dev/null
export ProgramData="${ProgramData:-$(mktemp -d)}"
declare -A DLL=(
  [MessageService]=../CYLAREX.EDIUS.Hub.MessageService/bin/Debug/net10.0/CYLAREX.EDIUS.Hub.MessageService.dll
  [ConfigStore]=../CYLAREX.EDIUS.Hub.ConfigStore/bin/Debug/net10.0/CYLAREX.EDIUS.Hub.ConfigStore.dll
  [QueueService]=../CYLAREX.EDIUS.Hub.QueueService/bin/Debug/net10.0/CYLAREX.EDIUS.Hub.QueueService.dll
  [APIGatewayService]=../CYLAREX.EDIUS.Hub.ApiGateway/bin/Debug/net10.0/CYLAREX.EDIUS.Hub.ApiGateway.dll
  [IdentityService]=../CYLAREX.EDIUS.Hub.IdentityService/bin/Debug/net10.0/CYLAREX.EDIUS.Hub.IdentityService.dll
  [RenderService]=../CYLAREX.EDIUS.Hub.RenderServiceHost/bin/Debug/net10.0/CYLAREX.EDIUS.Hub.RenderServiceHost.dll
  [AssetStore]=../CYLAREX.EDIUS.Hub.AssetStore/bin/Debug/net10.0/CYLAREX.EDIUS.Hub.AssetStore.dll
)
declare -A EXCLUDED=(
  [ConfigStore]=DocOperationType
  [QueueService]=QueueJobLogState,QueueJobState,QueueSchemaType,UpdateJobState
  [RenderService]=JobOperationOperationType,JobState,OperationType,State
  [AssetStore]=MetadataType,Operator,RelationType,SearchDataType,DocOperationType,AssetCategory,AssetType,ColorName,AssociationType,ClipColor
)
# Render's document has no server entry and keeps the route prefix in its paths (the other services'
# document filters move "/edius-hub/<service>/v1" into the server URL, which is also the form of the
# base URLs that `service get` saves), and it describes JsonPatchDocument<Job> by its .NET members.
# jq gives it the server URL (EHServiceUtility: https 1224) with the prefix moved there, and PatchJob's body as what
# goes over the wire, an array of JSON-patch operations (Operation: op, path, from, value).
RENDER_FIX='.servers = [{"url": "https://localhost:1224/edius-hub/render/v1"}]
  | .paths |= with_entries(.key |= sub("^/edius-hub/render/v1"; ""))
  | .components.schemas.Operation = {"type": "object", "properties": {"op": {"type": "string"},
      "path": {"type": "string"}, "from": {"type": "string", "nullable": true}, "value": {"nullable": true}}}
  | (.paths[][] | select(.operationId == "PatchJob") | .requestBody.content[].schema)
      = {"type": "array", "items": {"$ref": "#/components/schemas/Operation"}}'
for svc in "${@:-${!DLL[@]}}"; do
  dotnet swagger tofile --output "openapi/$svc.json" "${DLL[$svc]}" v1
  if [ $svc = RenderService ]; then jq "$RENDER_FIX" openapi/$svc.json > openapi/$svc.json.tmp && mv openapi/$svc.json.tmp openapi/$svc.json; fi
  dotnet nswag openapi2csclient "/input:openapi/$svc.json" "/output:src/$svc/Client.Generated.cs" \
    "/namespace:EdiusHubCli.$svc" /className:Client /GenerateClientInterfaces:true \
    $([ $svc = AssetStore ] && echo /SuppressClientInterfacesOutput:false /GenerateOptionalParameters:true || echo /SuppressClientInterfacesOutput:true) "/ExcludedTypeNames:${EXCLUDED[$svc]}"
done
