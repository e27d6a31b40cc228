/*
 * Builds the "markers" command group on a CommandLineUtils application. Service attaches nine
 * subcommands, and each configure method declares that command's arguments and options and then
 * sets an OnExecute handler. Each handler runs inside CommonUtils.ExecuteAsync. It first checks
 * the input it requires, then calls the matching method on the shared Program._assetClient. Most
 * handlers print the result as indented JSON and return 0, while delete and exist print nothing.
 * Missing input shows help and returns 1. Commands that take a body read it through
 * ParseAndConvertToModel, using the optional data argument and --input-method.
 */
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace EdiusHubCli
{
    class MarkerCommands
    {
        /// <summary>
        /// Running the group with no subcommand prints a hint and the help text, then exits with 1
        /// so it does not count as success.
        /// </summary>
        public static void Service(CommandLineApplication service)
        {
            service.Description = "Asset Store: /markers";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            // The library calls each configure method on its own child command, so the argument
            // and option variables in each method belong only to that subcommand.
            service.Command("create", Create);
            service.Command("get", Get);
            service.Command("list", List);
            service.Command("update", Update);
            service.Command("patch", Patch);
            service.Command("delete", Delete);
            service.Command("bulk", Bulk);
            service.Command("count", Count);
            service.Command("exist", Exist);
        }

        public static void Create(CommandLineApplication command)
        {
            command.Description = "Create marker";
            command.HelpOption("-h|--help");
            // The data argument is optional in the syntax. Whether it is taken as literal JSON, as
            // a file path, or ignored in favour of stdin is decided by --input-method inside
            // ParseAndConvertToModel.
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            var assetId = command.Option("--asset-id", "Asset ID", CommandOptionType.SingleValue);
            var associationId = command.Option("--association-id", "Association ID", CommandOptionType.SingleValue);
            var clipId = command.Option("--clip-id", "Clip ID", CommandOptionType.SingleValue);
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                // If the body comes back null, the handler shows help and exits with 1 before any
                // request is sent.
                var body = CommonUtils.ParseAndConvertToModel<AssetStore.Marker>(data, inputMethod);
                if (body == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                // The three IDs are forwarded as given. An omitted option makes Value() return
                // null, which goes to CreateMarkerAsync unchanged.
                Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.CreateMarkerAsync(assetId.Value(), associationId.Value(), clipId.Value(), body), Formatting.Indented));
                return 0;
            }));
        }

        public static void Get(CommandLineApplication command)
        {
            command.Description = "Get marker";
            command.HelpOption("-h|--help");
            var markerId = command.Argument("<marker-id>", "Marker ID");
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                // A positional argument that was not supplied has a null Value, so this catches a
                // bare "get" with no ID.
                if (markerId.Value == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.GetMarkerAsync(markerId.Value), Formatting.Indented));
                return 0;
            }));
        }

        public static void List(CommandLineApplication command)
        {
            command.Description = "List markers";
            command.HelpOption("-h|--help");
            var assetId = command.Option("--asset-id", "Asset ID", CommandOptionType.SingleValue);
            var associationId = command.Option("--association-id", "Association ID", CommandOptionType.SingleValue);
            var clipId = command.Option("--clip-id", "Clip ID", CommandOptionType.SingleValue);
            // The allowed names are read from the enum when the command is configured and appear
            // only in the help text. The value the user gives is forwarded as a raw string and is
            // not checked against them.
            var assetType = command.Option("--asset-type", "Asset type (" + CommonUtils.GetEnumNamesAsString<AssetStore.AssetType>() + ")", CommandOptionType.SingleValue);
            var markerType = command.Option("--marker-type", "Marker type (" + CommonUtils.GetEnumNamesAsString<AssetStore.MarkerType>() + ")", CommandOptionType.SingleValue);
            var mergeWithParent = command.Option("--merge-with-parent", "Whether to merge with parent markers (true|false)", CommandOptionType.SingleValue);
            var startAt = command.Option("--start-at", "Start at", CommandOptionType.SingleValue);
            var maxResults = command.Option("--max-results", "Max results", CommandOptionType.SingleValue);
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                // Every filter is optional and is forwarded without checks. For example, "list
                // --asset-id A --max-results 10" sends "A" as the asset ID and the parsed 10 as
                // maxResults. The other string filters go as null, and the boolean and integer
                // conversions are left to BoolValue and IntValue.
                Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.GetMarkersAsync(assetId.Value(), associationId.Value(), clipId.Value(), assetType.Value(), markerType.Value(), mergeWithParent.BoolValue(), startAt.IntValue(), maxResults.IntValue()), Formatting.Indented));
                return 0;
            }));
        }

        public static void Update(CommandLineApplication command)
        {
            command.Description = "Update marker";
            command.HelpOption("-h|--help");
            var markerId = command.Argument("<marker-id>", "Marker ID");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                // The marker ID is checked before the body is parsed, so a call with no ID never
                // reads a file or stdin.
                if (markerId.Value == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                // Update sends a whole Marker model, while patch sends a list of string pairs.
                var body = CommonUtils.ParseAndConvertToModel<AssetStore.Marker>(data, inputMethod);
                if (body == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.UpdateMarkerAsync(markerId.Value, body), Formatting.Indented));
                return 0;
            }));
        }

        public static void Patch(CommandLineApplication command)
        {
            command.Description = "Patch marker";
            command.HelpOption("-h|--help");
            // The first positional argument is always the marker ID, and the second is the data,
            // so the order on the command line matters.
            var markerId = command.Argument("<marker-id>", "Marker ID");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            var rev = command.Option("--rev", "Revision", CommandOptionType.SingleValue);
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                if (markerId.Value == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                // The patch body is an array of string-to-string dictionaries, not a Marker. For
                // example, [{"a":"1"},{"b":"2"}] gives two dictionaries of one entry each, and
                // non-string JSON values must fit that shape.
                var body = CommonUtils.ParseAndConvertToModel<Dictionary<string, string>[]>(data, inputMethod);
                if (body == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                // --rev is forwarded as given, or as null when omitted.
                Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.PatchMarkerAsync(markerId.Value, rev.Value(), body), Formatting.Indented));
                return 0;
            }));
        }

        public static void Delete(CommandLineApplication command)
        {
            command.Description = "Delete marker";
            command.HelpOption("-h|--help");
            var markerId = command.Argument("<marker-id>", "Marker ID");
            // The help text states the rule that true needs an asset or clip ID, but this handler
            // does not check it. The three values go to DeleteMarkerAsync as given.
            var mergeWithParent = command.Option("--merge-with-parent", "If true, either assetId or clipId need to be specified (true|false)", CommandOptionType.SingleValue);
            var assetId = command.Option("--asset-id", "Asset ID using to merge with parent markers", CommandOptionType.SingleValue);
            var clipId = command.Option("--clip-id", "Clip ID using to merge with parent markers", CommandOptionType.SingleValue);
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                if (markerId.Value == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                // NOTE: If mergeWithParent is true, necessary to specify assetId or clipId
                await Program._assetClient.DeleteMarkerAsync(markerId.Value, mergeWithParent.BoolValue(), assetId.Value(), clipId.Value());
                // Nothing is printed after a delete, so a successful run shows no output and exits
                // with 0.
                return 0;
            }));
        }

        public static void Bulk(CommandLineApplication command)
        {
            command.Description = "Bulk operation for marker";
            command.HelpOption("-h|--help");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                // A bulk request is deserialized into one MarkerBulkRequest, and its contents are
                // left to the client and service.
                var body = CommonUtils.ParseAndConvertToModel<AssetStore.MarkerBulkRequest>(data, inputMethod);
                if (body == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.MarkerBulkOperationAsync(body), Formatting.Indented));
                return 0;
            }));
        }

        public static void Count(CommandLineApplication command)
        {
            command.Description = "Count operation for marker";
            command.HelpOption("-h|--help");
            var assetId = command.Option("--asset-id", "Asset ID", CommandOptionType.SingleValue);
            var associationId = command.Option("--association-id", "Association ID", CommandOptionType.SingleValue);
            var clipId = command.Option("--clip-id", "Clip ID", CommandOptionType.SingleValue);
            var assetType = command.Option("--asset-type", "Asset type (" + CommonUtils.GetEnumNamesAsString<AssetStore.AssetType>() + ")", CommandOptionType.SingleValue);
            var markerType = command.Option("--marker-type", "Marker type (" + CommonUtils.GetEnumNamesAsString<AssetStore.MarkerType>() + ")", CommandOptionType.SingleValue);
            var mergeWithParent = command.Option("--merge-with-parent", "Whether to merge with parent markers (true|false)", CommandOptionType.SingleValue);
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                // Count takes the same filters as list, without --start-at and --max-results, and
                // prints whatever CountMarkersAsync returns.
                Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.CountMarkersAsync(assetId.Value(), associationId.Value(), clipId.Value(), assetType.Value(), markerType.Value(), mergeWithParent.BoolValue()), Formatting.Indented));
                return 0;
            }));
        }

        public static void Exist(CommandLineApplication command)
        {
            command.Description = "Exist operation for marker";
            command.HelpOption("-h|--help");
            var markerId = command.Argument("<marker-id>", "Marker ID");
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                if (markerId.Value == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                // The awaited result is discarded, so exist prints nothing and returns 0 once the
                // call completes.
                await Program._assetClient.ExistMarkerAsync(markerId.Value);
                return 0;
            }));
        }
    }
}
