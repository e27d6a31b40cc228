/*
 * Builds the clip-related part of a command-line client's command tree. Four group methods
 * (Service, MetadataPropertyService, SearchService and SearchSchemaService) attach subcommands by
 * passing the other static methods to Command as configuration callbacks. Each subcommand method
 * declares its arguments and options first, then registers an async handler whose closures read
 * the parsed values when the command actually runs. Every handler runs inside
 * CommonUtils.ExecuteAsync. It checks its required inputs, calls one method on the shared
 * Program._assetClient, and, for most commands, prints the response as indented JSON. It returns 1
 * after showing help when required input is missing, and 0 once the call completes.
 */
using System.Collections.Generic;
using EdiusHubCli.AssetStore;
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;
using System;

namespace EdiusHubCli
{
    /// <summary>
    /// Holds only static configuration callbacks and keeps no state of its own; every network call
    /// goes through the shared Program._assetClient, so that client must be set up before any
    /// handler here executes.
    /// </summary>
    internal class ClipCommands
    {
        /// <summary>
        /// Wires ten subcommands under the clips group; the library calls each registered method
        /// with the newly created child application so it can add its own arguments, options and
        /// handler.
        /// </summary>
        public static void Service(CommandLineApplication service)
        {
            service.Description = "Asset Store: /clips";
            service.HelpOption("-h|--help");
            // The library runs this only when no subcommand name matched, so a bare group
            // invocation prints a hint and help and exits with 1 instead of doing nothing.
            service.OnExecute(() =>
            {
                System.Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("create", Create);
            service.Command("get", Get);
            service.Command("list", List);
            service.Command("update", Update);
            service.Command("patch", Patch);
            service.Command("delete", Delete);
            service.Command("bulk", Bulk);
            service.Command("count", Count);
            service.Command("exist", Exist);
            service.Command("reorder", Reorder);
        }

        /// <summary>
        /// Groups the two commands for a clip's metadata properties, reading them with or without
        /// parent merging and patching them as an array; the group itself, like the others, only
        /// prints help and exits 1.
        /// </summary>
        public static void MetadataPropertyService(CommandLineApplication service)
        {
            service.Description = "Asset Store: /clips/{clipId}/metadata/properties";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                System.Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("list", MetadataPropertyList);
            service.Command("array-patch", MetadataPropertyArrayPatch);
        }

        /// <summary>
        /// Groups the request-body-driven search commands: a plain search and a group-by query,
        /// each reading its body through the same data, file or stdin mechanism.
        /// </summary>
        public static void SearchService(CommandLineApplication service)
        {
            service.Description = "Asset Store: /clips/_search";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                System.Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("run", SearchDo);
            service.Command("group-by", SearchGroupBy);
        }

        /// <summary>
        /// Holds a single list command for the search schemas; running the group without it shows
        /// help and returns 1.
        /// </summary>
        public static void SearchSchemaService(CommandLineApplication service)
        {
            service.Description = "Asset Store: /clips/_search/schemas";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                System.Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("list", SearchSchemaList);
        }

        /// <summary>
        /// Creates a clip under an asset: the asset id comes from the --asset-id option rather than
        /// a positional argument, and the clip body comes from the optional positional data,
        /// interpreted according to --input-method.
        /// </summary>
        public static void Create(CommandLineApplication command)
        {
            command.Description = "Create clip";
            command.HelpOption("-h|--help");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            var assetId = command.Option("--asset-id", "Asset ID", CommandOptionType.SingleValue);
            // Registers the async handler overload, so the awaited task's integer becomes the
            // process exit code reported by Execute.
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // Checking the asset id first means a missing option stops the command before
                    // any body input is parsed.
                    if (!assetId.HasValue())
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    // A null model is treated the same as a missing argument: help is shown and
                    // the exit code is 1, with no request sent.
                    var clip = CommonUtils.ParseAndConvertToModel<Clip>(data, inputMethod);
                    if (clip == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    System.Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.CreateClipAsync(assetId.Value(), null, clip), Formatting.Indented));
                    return 0;
                });
            });
        }

        /// <summary>
        /// Fetches one clip by its positional id; the --retrieve-metadata-name option is converted
        /// with BoolValue and forwarded unchanged to GetClipAsync.
        /// </summary>
        public static void Get(CommandLineApplication command)
        {
            command.Description = "Get clip";
            command.HelpOption("-h|--help");
            var clipId = command.Argument("<clip-id>", "Clip ID");
            var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // The positional argument's Value is null when the user omits it, which is the
                    // only validation done before the request.
                    if (clipId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    System.Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.GetClipAsync(clipId.Value, retrieveMetadataName.BoolValue()), Formatting.Indented));
                    return 0;
                });
            });
        }

        /// <summary>
        /// Lists clips with every filter and paging option forwarded as given; nothing is required,
        /// so running it with no options still issues a request. Option Value() yields null for an
        /// option that was not supplied, and that null is what the client receives.
        /// </summary>
        public static void List(CommandLineApplication command)
        {
            command.Description = "List clip";
            command.HelpOption("-h|--help");
            var assetId = command.Option("--asset-id", "Asset ID", CommandOptionType.SingleValue);
            // The help text lists the enum names, but the raw string is what gets passed on; no
            // check against the enum happens here.
            var assetType = command.Option("--asset-type", $"Asset type ({CommonUtils.GetEnumNamesAsString<AssetType>()})", CommandOptionType.SingleValue);
            var sourceId = command.Option("--source-id", "Source ID", CommandOptionType.SingleValue);
            var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
            var startAt = command.Option("--start-at", "Start at", CommandOptionType.SingleValue);
            var maxResults = command.Option("--max-results", "Max results", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    System.Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.GetClipsAsync(assetId.Value(), assetType.Value(), sourceId.Value(), retrieveMetadataName.BoolValue(), startAt.IntValue(), maxResults.IntValue()), Formatting.Indented));
                    return 0;
                });
            });
        }

        /// <summary>
        /// Replaces a clip: positional values bind in declaration order, so in 'update abc
        /// body.json --input-method file' the id is "abc" and data is "body.json".
        /// </summary>
        public static void Update(CommandLineApplication command)
        {
            command.Description = "Update clip";
            command.HelpOption("-h|--help");
            var clipId = command.Argument("<clip-id>", "Clip ID");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // Without an id there is nothing to address, so help is shown and the body is
                    // never read.
                    if (clipId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    var clip = CommonUtils.ParseAndConvertToModel<Clip>(data, inputMethod);
                    if (clip == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    System.Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.UpdateClipAsync(clipId.Value, null, clip), Formatting.Indented));
                    return 0;
                });
            });
        }

        /// <summary>
        /// Partially modifies a clip; unlike Update, the body is not a Clip model and an optional
        /// --rev revision value is forwarded as a string, null when omitted.
        /// </summary>
        public static void Patch(CommandLineApplication command)
        {
            command.Description = "Patch clip";
            command.HelpOption("-h|--help");
            var clipId = command.Argument("<clip-id>", "Clip ID");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            var rev = command.Option("--rev", "Revision", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (clipId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    // The body must convert to an array of string-to-string maps; anything that
                    // yields null here ends the command with help and exit code 1.
                    var clip = CommonUtils.ParseAndConvertToModel<Dictionary<string, string>[]>(data, inputMethod);
                    if (clip == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    System.Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.PatchClipAsync(clipId.Value, rev.Value(), null, clip), Formatting.Indented));
                    return 0;
                });
            });
        }

        /// <summary>
        /// Deletes by id and prints nothing; the exit code 0 only says the awaited call returned
        /// without throwing.
        /// </summary>
        public static void Delete(CommandLineApplication command)
        {
            command.Description = "Delete clip";
            command.HelpOption("-h|--help");
            var clipId = command.Argument("<clip-id>", "Clip ID");
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (clipId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    await Program._assetClient.DeleteClipAsync(clipId.Value, null);
                    return 0;
                });
            });
        }

        /// <summary>
        /// Sends one request object describing several clip operations at once; there is no
        /// positional id, so the body is the only required input.
        /// </summary>
        public static void Bulk(CommandLineApplication command)
        {
            command.Description = "Bulk operation for clip";
            command.HelpOption("-h|--help");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    var clipBulkRequest = CommonUtils.ParseAndConvertToModel<ClipBulkRequest>(data, inputMethod);
                    if (clipBulkRequest == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    System.Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.ClipBulkOperationAsync(retrieveMetadataName.BoolValue(), null, clipBulkRequest), Formatting.Indented));
                    return 0;
                });
            });
        }

        /// <summary>
        /// Reads the metadata properties attached to a clip; both boolean options are forwarded
        /// through BoolValue and the response is printed as indented JSON.
        /// </summary>
        public static void MetadataPropertyList(CommandLineApplication command)
        {
            command.Description = "List metadata of clip";
            command.HelpOption("-h|--help");
            var clipId = command.Argument("<clip-id>", "Clip ID");
            var mergeWithParent = command.Option("--merge-with-parent", "Whether to merge with parent properties (true|false)", CommandOptionType.SingleValue);
            var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (clipId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    System.Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.GetMetadataPropertiesInClipAsync(clipId.Value, mergeWithParent.BoolValue(), retrieveMetadataName.BoolValue()), Formatting.Indented));
                    return 0;
                });
            });
        }

        /// <summary>
        /// Patches a clip's metadata properties from a MetadataPropArrayPatchRequest body; the two
        /// boolean flags shape the call and the result is printed.
        /// </summary>
        public static void MetadataPropertyArrayPatch(CommandLineApplication command)
        {
            command.Description = "Patch array of clip metadata property";
            command.HelpOption("-h|--help");
            var clipId = command.Argument("<clip-id>", "Clip ID");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            var mergeWithParent = command.Option("--merge-with-parent", "Whether to merge with parent properties (true|false)", CommandOptionType.SingleValue);
            var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // The id check precedes body parsing, matching Update and Patch, so a missing
                    // id never triggers input reading.
                    if (clipId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    var array = CommonUtils.ParseAndConvertToModel<MetadataPropArrayPatchRequest>(data, inputMethod);
                    if (array == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    System.Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.PatchMetadataPropertiesInClipAsync(clipId.Value, mergeWithParent.BoolValue(), retrieveMetadataName.BoolValue(), array), Formatting.Indented));
                    return 0;
                });
            });
        }

        /// <summary>
        /// Counts clips using the same three filters as List but without the metadata or paging
        /// options; all are optional and pass through as raw strings or null.
        /// </summary>
        public static void Count(CommandLineApplication command)
        {
            command.Description = "Count operation for clip";
            command.HelpOption("-h|--help");
            var assetId = command.Option("--asset-id", "Asset ID", CommandOptionType.SingleValue);
            var assetType = command.Option("--asset-type", $"Asset type ({CommonUtils.GetEnumNamesAsString<AssetType>()})", CommandOptionType.SingleValue);
            var sourceId = command.Option("--source-id", "Source ID", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    System.Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.CountClipsAsync(assetId.Value(), assetType.Value(), sourceId.Value()), Formatting.Indented));
                    return 0;
                });
            });
        }

        /// <summary>
        /// Checks whether a clip exists; the awaited call's outcome is not printed, so the command
        /// reports only through its exit code and whatever ExecuteAsync does if the call throws.
        /// </summary>
        public static void Exist(CommandLineApplication command)
        {
            command.Description = "Exist operation for clip";
            command.HelpOption("-h|--help");
            var clipId = command.Argument("<clip-id>", "Clip ID");
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (clipId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    await Program._assetClient.ExistClipAsync(clipId.Value);
                    return 0;
                });
            });
        }

        /// <summary>
        /// Reorders clips from a ReorderRequest body alone; no clip id argument exists because the
        /// request itself carries what is reordered, and nothing is printed on completion.
        /// </summary>
        public static void Reorder(CommandLineApplication command)
        {
            command.Description = "Reorder clips";
            command.HelpOption("-h|--help");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    var reorderRequest = CommonUtils.ParseAndConvertToModel<ReorderRequest>(data, inputMethod);
                    if (reorderRequest == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    await Program._assetClient.ReorderClipsAsync(reorderRequest);
                    return 0;
                });
            });
        }

        /// <summary>
        /// Runs a clip search from a ClipSearchRequest body, forwarding the merge and metadata-name
        /// flags through BoolValue before the request.
        /// </summary>
        public static void SearchDo(CommandLineApplication command)
        {
            command.Description = "Search clips";
            command.HelpOption("-h|--help");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            var mergeWithParent = command.Option("--merge-with-parent", "Whether to merge with parent metadata properties (true|false)", CommandOptionType.SingleValue);
            var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // A body that cannot be turned into the request model gives null, which ends
                    // the command with help and exit code 1.
                    var clipSearchReq = CommonUtils.ParseAndConvertToModel<ClipSearchRequest>(data, inputMethod);
                    if (clipSearchReq == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    System.Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.SearchClipsAsync(mergeWithParent.BoolValue(), retrieveMetadataName.BoolValue(), clipSearchReq), Formatting.Indented));
                    return 0;
                });
            });
        }

        /// <summary>
        /// Sends a ClipSearchGroupRequest body to the group-by endpoint; it takes no flags beyond
        /// the input method, unlike the plain search.
        /// </summary>
        public static void SearchGroupBy(CommandLineApplication command)
        {
            command.Description = "Group by";
            command.HelpOption("-h|--help");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    var clipSearchGroupReq = CommonUtils.ParseAndConvertToModel<ClipSearchGroupRequest>(data, inputMethod);
                    if (clipSearchGroupReq == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }
                    System.Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.ClipGroupByAsync(clipSearchGroupReq), Formatting.Indented));
                    return 0;
                });
            });
        }

        /// <summary>
        /// Lists the search schemas with no arguments or options, so the handler has no validation
        /// step and always issues the request.
        /// </summary>
        public static void SearchSchemaList(CommandLineApplication command)
        {
            command.Description = "List search schemas";
            command.HelpOption("-h|--help");
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    System.Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.GetClipSearchSchemasAsync(), Formatting.Indented));
                    return 0;
                });
            });
        }
    }
}
