/*
 * Builds the asset-store branch of the command-line tool. The group methods attach named
 * subcommands to a CommandLineApplication, and each subcommand method declares its arguments and
 * options and then registers an async handler. Each handler runs inside CommonUtils.ExecuteAsync,
 * reads its input (an ID argument, filter options or a JSON model taken from data, a file or
 * stdin), calls the shared Program._assetClient and usually prints the reply as indented JSON.
 * Recursive deletion walks relations depth-first and shares one list of visited IDs across calls,
 * so assets that point at an asset are deleted before it. Cleanup takes a cutoff time from exactly
 * one of two options and raises the shared HTTP client's timeout before calling the service.
 */
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EdiusHubCli.AssetStore;

namespace EdiusHubCli
{
    /// <summary>
    /// Holds only static methods and no fields. Each command's state lives in the option and
    /// argument objects that its handler closure captures.
    /// </summary>
    class AssetCommands
    {
        #region /assets 

        /// <summary>
        /// Registers the asset subcommands on the node it is given. The library calls each named
        /// method with that subcommand's own CommandLineApplication so it can configure it. With
        /// throwOnUnexpectedArg set to true, an extra argument or an unknown option makes the
        /// library throw a parsing exception instead of collecting the leftover text.
        /// </summary>
        public static void Service(CommandLineApplication service)
        {
            service.Description = "Asset Store: /assets";
            service.HelpOption("-h|--help");
            // Runs only when no subcommand name matched. A bare group name is a usage error, so it
            // prints a hint and the help text and exits with 1.
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("create", Create, throwOnUnexpectedArg: true);
            service.Command("get", Get, throwOnUnexpectedArg: true);
            service.Command("list", List, throwOnUnexpectedArg: true);
            service.Command("update", Update, throwOnUnexpectedArg: true);
            service.Command("patch", Patch, throwOnUnexpectedArg: true);
            service.Command("delete", Delete, throwOnUnexpectedArg: true);
            service.Command("delete-with-relations", DeleteWithRelations, throwOnUnexpectedArg: true);
            service.Command("bulk", Bulk, throwOnUnexpectedArg: true);
            service.Command("count", Count, throwOnUnexpectedArg: true);
            service.Command("exist", Exist, throwOnUnexpectedArg: true);
            service.Command("cleanup", Cleanup, throwOnUnexpectedArg: true);
        }

        /// <summary>
        /// Same pattern as Service, for the metadata-properties group. The route in the description
        /// is only help text; each subcommand takes the asset ID as its own argument.
        /// </summary>
        public static void MetadataPropertyService(CommandLineApplication service)
        {
            service.Description = "Asset Store: /assets/{assetId}/metadata/properties";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("list", MetadataPropertyList, throwOnUnexpectedArg: true);
            service.Command("array-patch", MetadataPropertyArrayPatch, throwOnUnexpectedArg: true);
        }

        /// <summary>
        /// Relations group, built the same way: a bare call prints help and exits with 1, and
        /// "list" and "array-patch" are the only subcommands.
        /// </summary>
        public static void RelationService(CommandLineApplication service)
        {
            service.Description = "Asset Store: /assets/{assetId}/relations";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("list", RelationList, throwOnUnexpectedArg: true);
            service.Command("array-patch", RelationArrayPatch, throwOnUnexpectedArg: true);
        }

        /// <summary>
        /// Search group. The subcommand name "run" maps to SearchDo, and "group-by" maps to
        /// SearchGroupBy.
        /// </summary>
        public static void SearchService(CommandLineApplication service)
        {
            service.Description = "Asset Store: /assets/_search";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("run", SearchDo, throwOnUnexpectedArg: true);
            service.Command("group-by", SearchGroupBy, throwOnUnexpectedArg: true);
        }

        /// <summary>
        /// The schema group has a single subcommand, but a bare call still prints help and exits
        /// with 1, like the other groups.
        /// </summary>
        public static void SearchSchemaService(CommandLineApplication service)
        {
            service.Description = "Asset Store: /assets/_search/schemas";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("list", SearchSchemaList, throwOnUnexpectedArg: true);
        }

        public static void Create(CommandLineApplication command)
        {
            command.Description = "Create asset";
            command.HelpOption("-h|--help");
            // The argument is optional at parse time. ParseAndConvertToModel decides, together
            // with --input-method, whether the text is inline JSON or a path, or whether stdin is
            // read instead.
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // A null model stops the command with help and exit code 1 before any request
                    // is sent, whatever the reason ParseAndConvertToModel returned null.
                    var input = CommonUtils.ParseAndConvertToModel<Asset>(data, inputMethod);
                    if (input == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The two leading nulls go unchanged to the client's first two parameters.
                    // Whatever object the service returns is echoed as indented JSON.
                    var _result = await Program._assetClient.CreateAssetAsync(null, null, input);
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void Get(CommandLineApplication command)
        {
            command.Description = "Get asset";
            command.HelpOption("-h|--help");
            // The library leaves Value null when the user omits the argument, so the handler
            // checks for it explicitly.
            var assetId = command.Argument("<asset-id>", "Asset ID");
            var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (assetId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // BoolValue converts --retrieve-metadata-name, so the option takes an explicit
                    // value such as true or false rather than acting as a bare switch.
                    var _result = await Program._assetClient.GetAssetAsync(assetId.Value, retrieveMetadataName.BoolValue());
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void List(CommandLineApplication command)
        {
            command.Description = "List assets";
            command.HelpOption("-h|--help");
            // The help text lists the enum's names and is built when the command is configured.
            // The value the user types is forwarded as a raw string, not as an enum.
            var assetType = command.Option("--asset-type", $"Asset type ({CommonUtils.GetEnumNamesAsString<AssetType>()})", CommandOptionType.SingleValue);
            var associationId = command.Option("--association-id", "Association ID", CommandOptionType.SingleValue);
            var associationType = command.Option("--association-type", $"Association type ({CommonUtils.GetEnumNamesAsString<AssociationType>()})", CommandOptionType.SingleValue);
            var associationUri = command.Option("--association-uri", "Association URI", CommandOptionType.SingleValue);
            var clipId = command.Option("--clip-id", "Clip ID", CommandOptionType.SingleValue);
            var markerId = command.Option("--marker-id", "Marker ID", CommandOptionType.SingleValue);
            var fileId = command.Option("--file-id", "File ID", CommandOptionType.SingleValue);
            var diskId = command.Option("--disk-id", "Disk ID", CommandOptionType.SingleValue);
            var relationUri = command.Option("--relation-uri", "Relation URI", CommandOptionType.SingleValue);
            var relationType = command.Option("--relation-type", $"Relation type ({CommonUtils.GetEnumNamesAsString<RelationType>()})", CommandOptionType.SingleValue);
            var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
            var startAt = command.Option("--start-at", "Start at", CommandOptionType.SingleValue);
            var maxResults = command.Option("--max-results", "Max results", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // Arguments are positional and follow the client method's parameter order,
                    // which differs from the order the options are declared above. Association ID,
                    // clip ID and marker ID come before the asset type. Reordering either side
                    // swaps filters without any error. Only startAt and maxResults go through
                    // IntValue.
                    var _result = await Program._assetClient.GetAssetsAsync(
                        associationId.Value(),
                        clipId.Value(),
                        markerId.Value(),
                        assetType.Value(),
                        associationUri.Value(),
                        associationType.Value(),
                        fileId.Value(),
                        diskId.Value(),
                        relationUri.Value(),
                        relationType.Value(),
                        retrieveMetadataName.BoolValue(),
                        startAt.IntValue(),
                        maxResults.IntValue()
                    );
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void Update(CommandLineApplication command)
        {
            command.Description = "Update asset";
            command.HelpOption("-h|--help");
            // CommandLineUtils fills arguments in declaration order. With "update X body", X
            // becomes the asset ID and the body goes to data.
            var assetId = command.Argument("<asset-id>", "Asset ID");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (assetId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The ID check runs first, so an omitted ID shows help without reading a file
                    // or stdin.
                    var input = CommonUtils.ParseAndConvertToModel<Asset>(data, inputMethod);
                    if (input == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The full Asset model is sent, unlike Patch, which sends a list of string
                    // maps. The null in the middle is passed through for the client's second
                    // parameter.
                    var _result = await Program._assetClient.UpdateAssetAsync(
                        assetId.Value,
                        null,
                        input
                    );
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void Patch(CommandLineApplication command)
        {
            command.Description = "Patch asset";
            command.HelpOption("-h|--help");
            var assetId = command.Argument("<asset-id>", "Asset ID");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            // The revision is forwarded as a raw string. When --rev is absent, Value() yields null
            // and the client receives null.
            var rev = command.Option("--rev", "Revision", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (assetId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The body type is an array of string-to-string dictionaries. The input must
                    // therefore be a JSON array of objects whose values are strings; a lone object
                    // does not fit this type.
                    var input = CommonUtils.ParseAndConvertToModel<Dictionary<string, string>[]>(data, inputMethod);
                    if (input == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // Argument order matches the client: ID, revision, a null for the third
                    // parameter, then the patch list.
                    var _result = await Program._assetClient.PatchAssetAsync(
                        assetId.Value,
                        rev.Value(),
                        null,
                        input
                    );
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void Delete(CommandLineApplication command)
        {
            command.Description = "Delete asset";
            command.HelpOption("-h|--help");
            var assetId = command.Argument("<asset-id>", "Asset ID");
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (assetId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // Nothing is printed when the delete succeeds. Exit code 0 is the only visible
                    // result.
                    await Program._assetClient.DeleteAssetAsync(assetId.Value);
                    return 0;
                });
            });
        }

        /// <summary>
        /// Deletes one asset, after first deleting depth-first every asset found by a relation
        /// lookup on its ID. deletedAssetIDs is shared across the whole walk as a visited set, and
        /// the same list object is returned. Example: if B relates to A and C relates to B, a call
        /// on A adds A and finds B, then adds B and finds C, then adds C and finds nothing. It then
        /// deletes C, B and A in that order, and the list reads A, B, C.
        /// </summary>
        static async Task<List<string>> DeleteWithRelations(Asset asset, List<string> deletedAssetIDs)
        {
            try
            {
                // The ID is recorded before the walk so that a relation leading back to this
                // asset is not followed again. It is taken out again if this asset's delete fails.
                deletedAssetIDs.Add(asset.Id);
                // Filters by relation URI built from this asset's ID, so the result is the assets
                // that point at this one, not the ones it points to. The named argument leaves
                // every other filter at its default. If this lookup throws the handled API error,
                // this asset's own delete is skipped.
                var assets = await Program._assetClient.GetAssetsAsync(relationUri: "urn:edius:assetid:" + asset.Id);
                foreach (var _asset in assets)
                {
                    // Skipping IDs already recorded also breaks cycles. If A and B relate to each
                    // other, B's lookup finds A already in the list, and the walk does not go back
                    // to it.
                    if (!deletedAssetIDs.Contains(_asset.Id))
                    {
                        // A handled API error in the recursive call is caught inside that call.
                        // The loop then moves on to the next related asset, and this asset's own
                        // delete is still attempted.
                        await DeleteWithRelations(_asset, deletedAssetIDs);
                    }
                }

                // Runs only after every related asset has been handled, so an asset is deleted
                // after the assets that reference it.
                await Program._assetClient.DeleteAssetAsync(asset.Id);
            }
            catch (ApiException<ProblemDetails> e)
            {
                // A failed asset is not treated as done by later lookups.
                deletedAssetIDs.Remove(asset.Id);
                // Only ApiException<ProblemDetails> is handled here: its problem body is printed
                // and the walk continues. Any other exception leaves this method and unwinds every
                // level of the recursion.
                Console.WriteLine(JsonConvert.SerializeObject(e.Result, Formatting.Indented));
            }

            // At the end of the outermost call, the list holds each ID whose own lookup and delete
            // finished without a handled API error. A parent can succeed even though one of its
            // children failed and was removed.
            return deletedAssetIDs;
        }

        public static void DeleteWithRelations(CommandLineApplication command)
        {
            command.Description = "Delete with releations";
            command.HelpOption("-h|--help");
            // One argument carries either an asset ID or the literal all-assets. An asset whose ID
            // equals that literal cannot be chosen by ID here.
            var assetId = command.Argument("<asset-id>|all-assets", "When specified asset id, delete asset with relations, Specified all-assets, delete all assets");
            // The list is created once, when the command is configured, and the handler captures
            // it. Every asset processed in one invocation shares it, which lets the all-assets
            // loop skip assets already removed as relations of earlier items.
            var deletedAssetIDs = new List<string>();
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (assetId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    try
                    {
                        // Plain string equality, so the comparison is case-sensitive and
                        // "All-Assets" is treated as an asset ID.
                        if (assetId.Value == "all-assets")
                        {
                            // Takes whatever the unfiltered list call returns as a fixed snapshot.
                            // Assets deleted during one item's walk still appear later in this
                            // snapshot, hence the check below.
                            var assets = await Program._assetClient.GetAssetsAsync();
                            foreach (var asset in assets)
                            {
                                // Without this skip, an asset already deleted as part of an
                                // earlier walk would be walked and deleted a second time.
                                if (deletedAssetIDs.Contains(asset.Id)) continue;
                                await DeleteWithRelations(asset, deletedAssetIDs);
                            }
                        }
                        else
                        {
                            // The asset is fetched first so the helper receives a full Asset
                            // object. A handled API error from this fetch is caught below, and
                            // nothing is deleted.
                            var asset = await Program._assetClient.GetAssetAsync(assetId.Value, null);
                            await DeleteWithRelations(asset, deletedAssetIDs);
                        }
                    }
                    catch (ApiException<ProblemDetails> e)
                    {
                        // Reached only for errors from the top-level list or get call, because the
                        // helper handles its own API errors. It prints the problem details and
                        // returns the ApiError code instead of 1.
                        Console.WriteLine(JsonConvert.SerializeObject(e.Result, Formatting.Indented));
                        return (int)ExitCode.ApiError;
                    }

                    return 0;
                });
            });
        }

        public static void Bulk(CommandLineApplication command)
        {
            command.Description = "Bulk operation for asset";
            command.HelpOption("-h|--help");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
            // --modified is converted later by DateTimeValue. Like --preserve-modified, it is
            // forwarded as given; the handler does not check how the two interact.
            var modified = command.Option("--modified", "Specifies the datetime to apply to 'modified' when updating assets.", CommandOptionType.SingleValue);
            var preserveModified = command.Option("--preserve-modified", "Whether to preserve 'modified' property specified within each model as is.", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // The whole batch is one AssetBulkRequest model, read through the same data,
                    // file or stdin path as single-asset input.
                    var input = CommonUtils.ParseAndConvertToModel<AssetBulkRequest>(data, inputMethod);
                    if (input == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // Client argument order: metadata-name flag, modified time, preserve flag,
                    // then the request body.
                    var _result = await Program._assetClient.AssetBulkOperationAsync(retrieveMetadataName.BoolValue(), modified.DateTimeValue(), preserveModified.BoolValue(), input);
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void MetadataPropertyList(CommandLineApplication command)
        {
            command.Description = "List metadata of asset";
            command.HelpOption("-h|--help");
            var assetId = command.Argument("<asset-id>", "Asset ID");
            // Takes an explicit true or false value, converted by BoolValue, like the
            // metadata-name option.
            var mergeWithParent = command.Option("--merge-with-parent", "Whether to merge with parent properties (true|false)", CommandOptionType.SingleValue);
            var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (assetId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // Both flags are positional: merge-with-parent comes before
                    // retrieve-metadata-name in the client call.
                    var _result = await Program._assetClient.GetMetadataPropertiesInAssetAsync(assetId.Value, mergeWithParent.BoolValue(), retrieveMetadataName.BoolValue());
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void MetadataPropertyArrayPatch(CommandLineApplication command)
        {
            command.Description = "Patch array of asset metadata property";
            command.HelpOption("-h|--help");
            var assetId = command.Argument("<asset-id>", "Asset ID");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            var mergeWithParent = command.Option("--merge-with-parent", "Whether to merge with parent properties (true|false)", CommandOptionType.SingleValue);
            var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (assetId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The body must fit MetadataPropArrayPatchRequest. A null result stops with
                    // help and exit code 1, as in the other body-taking commands.
                    var input = CommonUtils.ParseAndConvertToModel<MetadataPropArrayPatchRequest>(data, inputMethod);
                    if (input == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The null before the body goes unchanged to the client's fourth parameter.
                    // The asset ID and both flags come first.
                    var _result = await Program._assetClient.PatchMetadataPropertiesInAssetAsync(assetId.Value, mergeWithParent.BoolValue(), retrieveMetadataName.BoolValue(), null, input);
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void RelationList(CommandLineApplication command)
        {
            command.Description = "List relations of asset";
            command.HelpOption("-h|--help");
            var assetId = command.Argument("<asset-id>", "Asset ID");
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (assetId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // Only the ID is sent; the service's list of relations is printed as indented
                    // JSON.
                    var _result = await Program._assetClient.GetRelationsAsync(assetId.Value);
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void RelationArrayPatch(CommandLineApplication command)
        {
            command.Description = "Patch array of asset relation";
            command.HelpOption("-h|--help");
            var assetId = command.Argument("<asset-id>", "Asset ID");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (assetId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The body must fit RelationArrayPatchRequest. Unlike the metadata patch,
                    // there are no flags and no extra null argument.
                    var input = CommonUtils.ParseAndConvertToModel<RelationArrayPatchRequest>(data, inputMethod);
                    if (input == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    var _result = await Program._assetClient.PatchRelationsAsync(assetId.Value, input);
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void SearchDo(CommandLineApplication command)
        {
            command.Description = "Search asset";
            command.HelpOption("-h|--help");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // The search criteria come only from the body model. The metadata-name flag is
                    // the only option passed alongside it.
                    var input = CommonUtils.ParseAndConvertToModel<AssetSearchRequest>(data, inputMethod);
                    if (input == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The flag comes first and the request body second.
                    var _result = await Program._assetClient.SearchAssetsAsync(retrieveMetadataName.BoolValue(), input);
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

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
                    // This command has no options other than input handling; the whole grouping
                    // request is in the body.
                    var input = CommonUtils.ParseAndConvertToModel<AssetSearchGroupRequest>(data, inputMethod);
                    if (input == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The client's reply is printed as is, with no post-processing.
                    var _result = await Program._assetClient.GroupByAsync(input);
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void SearchSchemaList(CommandLineApplication command)
        {
            command.Description = "List search schemas";
            command.HelpOption("-h|--help");
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // Takes no input at all, so there is no help-and-exit path; the schema list is
                    // printed directly.
                    var _result = await Program._assetClient.GetSearchSchemasAsync();
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void Count(CommandLineApplication command)
        {
            command.Description = "Count operation for asset";
            command.HelpOption("-h|--help");
            // Count offers a subset of List's filters. It has no association ID, clip ID, marker
            // ID, paging or metadata-name options.
            var assetType = command.Option("--asset-type", $"Asset type ({CommonUtils.GetEnumNamesAsString<AssetType>()})", CommandOptionType.SingleValue);
            var associationUri = command.Option("--association-uri", "Association URI", CommandOptionType.SingleValue);
            var associationType = command.Option("--association-type", $"Association type ({CommonUtils.GetEnumNamesAsString<AssociationType>()})", CommandOptionType.SingleValue);
            var fileId = command.Option("--file-id", "File ID", CommandOptionType.SingleValue);
            var diskId = command.Option("--disk-id", "Disk ID", CommandOptionType.SingleValue);
            var relationUri = command.Option("--relation-uri", "Relation URI", CommandOptionType.SingleValue);
            var relationType = command.Option("--relation-type", $"Relation type ({CommonUtils.GetEnumNamesAsString<RelationType>()})", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // Arguments are positional in the client's order, with every option forwarded
                    // as its raw string, or null when it is absent.
                    var _result = await Program._assetClient.CountAssetsAsync(assetType.Value(), associationUri.Value(), associationType.Value(), fileId.Value(), diskId.Value(), relationUri.Value(), relationType.Value());
                    Console.WriteLine(JsonConvert.SerializeObject(_result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void Exist(CommandLineApplication command)
        {
            command.Description = "Exist operation for asset";
            command.HelpOption("-h|--help");
            var assetId = command.Argument("<asset-id>", "Asset ID");
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (assetId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // Nothing is printed. Exit code 0 after the call returns is the result, and
                    // any exception the client throws is left to ExecuteAsync.
                    await Program._assetClient.ExistAssetAsync(assetId.Value);
                    return 0;
                });
            });
        }

        public static void Cleanup(CommandLineApplication command)
        {
            command.Description = "Delete assets with 'modified' value prior to the date specified in the parameter.";
            command.HelpOption("-h|--help");
            CommandOption date = command.Option("--date", "Specify a date in the format 'yyyy-MM-ddThh:mm:ss'.", CommandOptionType.SingleValue);
            CommandOption days = command.Option("--days", "Specify the number of days. Assets older than the current date minus this number of days will be deleted.", CommandOptionType.SingleValue);
            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // The cutoff stays null unless exactly one of --date and --days is given.
                    // Giving both, or neither, falls through to the usage message below.
                    DateTimeOffset? _date = null;

                    if (date.HasValue() && !days.HasValue())
                    {
                        // When the text has no offset, DateTimeOffset.Parse assumes the local
                        // offset, and it throws FormatException on text it cannot parse.
                        // ToLocalTime then expresses the same instant in the machine's local
                        // offset.
                        var __date = DateTimeOffset.Parse(date.Value());
                        _date = __date.ToLocalTime();
                    }
                    else if (!date.HasValue() && days.HasValue())
                    {
                        var __date2 = DateTimeOffset.Now;
                        // Example: --days 30 gives the current local time minus 30 days, with the
                        // time of day kept. --days 0 gives the present moment, and a negative
                        // number moves the cutoff into the future. If IntValue yields null, .Value
                        // throws InvalidOperationException.
                        _date = __date2.AddDays(-days.IntValue().Value);
                    }

                    // Covers both the both-options and no-option cases with the same message, help
                    // text and exit code 1.
                    if (!_date.HasValue)
                    {
                        Console.WriteLine("Specify either --days or --date option.");
                        command.ShowHelp();
                        return 1;
                    }

                    // Sets the timeout on the shared Program._httpClient to 15 minutes before the
                    // cleanup request is sent. It stays at that value for any later request made
                    // through the same client in this process. The reply is printed by
                    // OutputJsonString instead of the indented serializer used elsewhere.
                    Program._httpClient.Timeout = TimeSpan.FromMinutes(15);
                    (await Program._assetClient.CleanupAssetsAsync(_date.Value)).OutputJsonString();
                    return 0;
                });
            });
        }

        #endregion
    }
}
