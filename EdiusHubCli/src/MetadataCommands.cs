/*
 * Builds the "metadata schemas" command group against the shared Program._assetClient. It offers
 * list, which takes an optional custom-only filter, and array-patch, which sends a parsed request
 * body. Both print the service response as indented JSON.
 */
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;
using System;

namespace EdiusHubCli
{
    class MetadataCommands
    {
        public static void SchemaService(CommandLineApplication service)
        {
            service.Description = "Asset Store: /metadata/schemas";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("list", SchemaList);
            service.Command("array-patch", SchemaArrayPatch);
        }

        public static void SchemaList(CommandLineApplication command)
        {
            command.Description = "List schemas";
            command.HelpOption("-h|--help");
            var isCustom = command.Option("--is-custom", "If true, only custom schemas are listed. If false, only built-in schemas are listed. If not specified, the both of built-in schemas and custom schemas are listed.", CommandOptionType.SingleValue);
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                // The --is-custom value is converted by BoolValue and forwarded as the only
                // filter.
                Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.GetMetadataSchemasAsync(isCustom.BoolValue()), Formatting.Indented));
                return 0;
            }));
        }

        public static void SchemaArrayPatch(CommandLineApplication command)
        {
            command.Description = "Patch array of schema";
            command.HelpOption("-h|--help");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                // The body must deserialize into a MetadataSchemaArrayPatchRequest. A null result
                // shows help and exits with 1 before any request is made.
                var body = CommonUtils.ParseAndConvertToModel<AssetStore.MetadataSchemaArrayPatchRequest>(data, inputMethod);
                if (body == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.PatchMetadataSchemasAsync(body), Formatting.Indented));
                return 0;
            }));
        }
    }
}
