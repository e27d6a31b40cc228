/*
 * Builds the association commands of a command-line client for an asset store. Each static method
 * receives a CommandLineApplication node, sets its description and help option, declares arguments
 * and options, and installs an async handler. Service and MetadataPropertyService attach the other
 * methods as named subcommands, so a node only gets its handler once one of them has registered
 * it. Each handler goes through CommonUtils.ExecuteAsync, reads ids, filters or a parsed body,
 * calls the shared Program._assetClient, and prints any returned object as indented JSON. Handlers
 * return 1 after showing help when a required id or body is missing, and 0 once the client call
 * completes.
 */
using EdiusHubCli.AssetStore;
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;

namespace EdiusHubCli;

/// <summary>
/// Holds only static registration methods and no instance state; the declared arguments and options
/// live on the command nodes, and each handler closure reads them back when it runs.
/// </summary>
internal class AssociationCommands
{
    /// <summary>
    /// Wires the /associations subcommands under the given node; each name is bound to a method
    /// below, which configures that child node's description, inputs and handler.
    /// </summary>
    public static void Service(CommandLineApplication service)
    {
        service.Description = "Asset Store: /associations";
        service.HelpOption("-h|--help");

        // Runs only when the user names no subcommand: it prints a hint and the help text and
        // returns 1, so scripts see the bare call as a failure.
        service.OnExecute(() =>
        {
            Console.WriteLine("Specify a subcommand");
            service.ShowHelp();
            return 1;
        });

        // The strings here are what users type, for example 'get <association-id>'; renaming one
        // changes the command line but not the method it binds to.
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

    /// <summary>
    /// A separate node for the metadata property endpoint nested under one association; Service
    /// does not register it, so it must be attached to a parent node on its own.
    /// </summary>
    public static void MetadataPropertyService(CommandLineApplication service)
    {
        service.Description = "Asset Store: /associations/{associationId}/metadata/properties";
        service.HelpOption("-h|--help");

        service.OnExecute(() =>
        {
            Console.WriteLine("Specify a subcommand");
            service.ShowHelp();
            return 1;
        });

        service.Command("list", MetadataPropertyList);
        service.Command("array-patch", MetadataPropertyArrayPatch);
    }

    public static void Create(CommandLineApplication command)
    {
        command.Description = "Create association";
        command.HelpOption("-h|--help");
        // Optional positional body whose meaning depends on --input-method (data, file or stdin,
        // as the help text lists); ParseAndConvertToModel reads the two together.
        CommandArgument data = command.Argument("[<data|file>]", "Data or file path");
        CommandOption inputMethod = command.Option(
            "--input-method",
            "data|file|stdin",
            CommandOptionType.SingleValue
        );
        // The parser does not require this option; when it is omitted, Value() yields null and
        // that null is passed to CreateAssociationAsync unchanged.
        CommandOption assetId = command.Option("--asset-id", "Asset ID", CommandOptionType.SingleValue);
        // The inner lambda's return value is the command's status: 1 for missing input, 0 after
        // the client call; the first argument to ExecuteAsync is null in every command here.
        command.OnExecute(
            async () => await CommonUtils.ExecuteAsync(
                null,
                async () =>
                {
                    // A null model ends the command with help and status 1 before any request is
                    // sent, whatever made the parser return null.
                    Association? model =
                        CommonUtils.ParseAndConvertToModel<Association>(data, inputMethod);
                    if (model == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    Association? association = await Program._assetClient.CreateAssociationAsync(
                        assetId.Value(),
                        body: model
                    );
                    // The client's response, not the input model, is serialized as indented JSON
                    // to stdout; the same pattern follows every call here that returns data.
                    Console.WriteLine(
                        JsonConvert.SerializeObject(
                            association,
                            Formatting.Indented
                        )
                    );
                    return 0;
                }
            )
        );
    }

    public static void Get(CommandLineApplication command)
    {
        command.Description = "Get association";
        command.HelpOption("-h|--help");
        // The angle brackets mark the id as required only in the help text; the parser does not
        // enforce it, so the null check in the handler is what rejects a missing id.
        CommandArgument associationId = command.Argument("<association-id>", "Association ID");
        // Takes the text true or false; BoolValue converts it in the handler, and the converted
        // value is sent to the client as the metadata-name flag.
        CommandOption retrieveMetadataName = command.Option(
            "--retrieve-metadata-name",
            "Whether to retrieve name of MetadataProperty (true|false)",
            CommandOptionType.SingleValue
        );
        command.OnExecute(
            async () => await CommonUtils.ExecuteAsync(
                null,
                async () =>
                {
                    if (associationId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    Association? association = await Program._assetClient.GetAssociationAsync(
                        associationId.Value,
                        retrieveMetadataName.BoolValue()
                    );
                    Console.WriteLine(
                        JsonConvert.SerializeObject(
                            association,
                            Formatting.Indented
                        )
                    );
                    return 0;
                }
            )
        );
    }

    public static void List(CommandLineApplication command)
    {
        command.Description = "List associations";
        command.HelpOption("-h|--help");
        CommandOption assetId = command.Option("--asset-id", "Asset ID", CommandOptionType.SingleValue);
        // The allowed names in this help text come from GetEnumNamesAsString<AssetType>() and are
        // computed once, when the command is registered.
        CommandOption assetType = command.Option(
            "--asset-type",
            $"Asset type ({CommonUtils.GetEnumNamesAsString<AssetType>()})",
            CommandOptionType.SingleValue
        );
        CommandOption associationType = command.Option(
            "--association-type",
            $"Association type ({CommonUtils.GetEnumNamesAsString<AssociationType>()})",
            CommandOptionType.SingleValue
        );
        CommandOption associationUri = command.Option("--association-uri", "Association URI", CommandOptionType.SingleValue);
        CommandOption fileId = command.Option("--file-id", "File ID", CommandOptionType.SingleValue);
        CommandOption diskId = command.Option("--disk-id", "Disk ID", CommandOptionType.SingleValue);
        CommandOption retrieveMetadataName = command.Option(
            "--retrieve-metadata-name",
            "Whether to retrieve name of MetadataProperty (true|false)",
            CommandOptionType.SingleValue
        );
        // Paging inputs converted by IntValue in the handler and passed straight to the list call;
        // no bounds check is made here.
        CommandOption startAt = command.Option("--start-at", "Start at", CommandOptionType.SingleValue);
        CommandOption maxResults = command.Option("--max-results", "Max results", CommandOptionType.SingleValue);
        command.OnExecute(
            async () => await CommonUtils.ExecuteAsync(
                null,
                async () =>
                {
                    // Every filter is optional and an unset one arrives as null; the call passes
                    // associationUri before associationType, the reverse of the declaration order
                    // above, so keep positions in step with the client method when editing.
                    ICollection<Association>? associations = await Program._assetClient.GetAssociationsAsync(
                        assetId.Value(),
                        assetType.Value(),
                        associationUri.Value(),
                        associationType.Value(),
                        fileId.Value(),
                        diskId.Value(),
                        retrieveMetadataName.BoolValue(),
                        startAt.IntValue(),
                        maxResults.IntValue()
                    );
                    Console.WriteLine(
                        JsonConvert.SerializeObject(
                            associations,
                            Formatting.Indented
                        )
                    );
                    return 0;
                }
            )
        );
    }

    public static void Update(CommandLineApplication command)
    {
        command.Description = "Update association";
        command.HelpOption("-h|--help");
        // Positional arguments are filled in declaration order, so the id must precede the body,
        // for example 'update A1 body.json --input-method file' sets id A1 and body body.json.
        CommandArgument associationId = command.Argument("<association-id>", "Association ID");
        CommandArgument data = command.Argument("[<data|file>]", "Data or file path");
        CommandOption inputMethod = command.Option(
            "--input-method",
            "data|file|stdin",
            CommandOptionType.SingleValue
        );
        command.OnExecute(
            async () => await CommonUtils.ExecuteAsync(
                null,
                async () =>
                {
                    // Checking the id before parsing avoids reading a file or stdin when the
                    // command would fail anyway.
                    if (associationId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // Update sends a full Association model, whereas Patch sends an array of
                    // string maps.
                    Association? model = CommonUtils.ParseAndConvertToModel<Association>(data, inputMethod);
                    if (model == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    Association? association = await Program._assetClient.UpdateAssociationAsync(
                        associationId.Value,
                        body: model
                    );
                    Console.WriteLine(
                        JsonConvert.SerializeObject(
                            association,
                            Formatting.Indented
                        )
                    );
                    return 0;
                }
            )
        );
    }

    public static void Patch(CommandLineApplication command)
    {
        command.Description = "Patch association";
        command.HelpOption("-h|--help");
        CommandArgument associationId = command.Argument("<association-id>", "Association ID");
        CommandArgument data = command.Argument("[<data|file>]", "Data or file path");
        CommandOption inputMethod = command.Option(
            "--input-method",
            "data|file|stdin",
            CommandOptionType.SingleValue
        );
        // The revision is optional and forwarded as given; when it is omitted, the client receives
        // null.
        CommandOption rev = command.Option("--rev", "Revision", CommandOptionType.SingleValue);
        command.OnExecute(
            async () => await CommonUtils.ExecuteAsync(
                null,
                async () =>
                {
                    if (associationId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The body must deserialize to an array of objects whose values are strings;
                    // for example [{"a":"1"},{"b":"2"}] yields two maps with one entry each.
                    Dictionary<string, string>[]? model =
                        CommonUtils.ParseAndConvertToModel<Dictionary<string, string>[]>(data, inputMethod);
                    if (model == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    Association? association = await Program._assetClient.PatchAssociationAsync(
                        associationId.Value,
                        rev.Value(),
                        body: model
                    );
                    Console.WriteLine(
                        JsonConvert.SerializeObject(
                            association,
                            Formatting.Indented
                        )
                    );
                    return 0;
                }
            )
        );
    }

    public static void Delete(CommandLineApplication command)
    {
        command.Description = "Delete association";
        command.HelpOption("-h|--help");
        CommandArgument associationId = command.Argument("<association-id>", "Association ID");
        command.OnExecute(
            async () => await CommonUtils.ExecuteAsync(
                null,
                async () =>
                {
                    if (associationId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // Nothing is printed on success, so status 0 is the only signal; scripts
                    // should check it rather than the output.
                    await Program._assetClient.DeleteAssociationAsync(associationId.Value);
                    return 0;
                }
            )
        );
    }

    public static void Bulk(CommandLineApplication command)
    {
        command.Description = "Bulk operation for association";
        command.HelpOption("-h|--help");
        CommandArgument data = command.Argument("[<data|file>]", "Data or file path");
        CommandOption inputMethod = command.Option(
            "--input-method",
            "data|file|stdin",
            CommandOptionType.SingleValue
        );
        CommandOption retrieveMetadataName = command.Option(
            "--retrieve-metadata-name",
            "Whether to retrieve name of MetadataProperty (true|false)",
            CommandOptionType.SingleValue
        );
        command.OnExecute(
            async () => await CommonUtils.ExecuteAsync(
                null,
                async () =>
                {
                    // One request carries the whole batch, and the single AssociationBulkResponse
                    // is printed as one JSON document rather than one per item.
                    AssociationBulkRequest? model =
                        CommonUtils.ParseAndConvertToModel<AssociationBulkRequest>(data, inputMethod);
                    if (model == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    AssociationBulkResponse? bulkResponse = await Program._assetClient.AssociationBulkOperationAsync(
                        retrieveMetadataName.BoolValue(),
                        body: model
                    );
                    Console.WriteLine(
                        JsonConvert.SerializeObject(
                            bulkResponse,
                            Formatting.Indented
                        )
                    );
                    return 0;
                }
            )
        );
    }

    /// <summary>
    /// Reads the metadata properties of one association; it prints the same result type that
    /// MetadataPropertyArrayPatch prints, so both outputs share a shape.
    /// </summary>
    public static void MetadataPropertyList(CommandLineApplication command)
    {
        command.Description = "List metadata of association";
        command.HelpOption("-h|--help");
        CommandArgument associationId = command.Argument("<association-id>", "Association ID");
        CommandOption retrieveMetadataName = command.Option(
            "--retrieve-metadata-name",
            "Whether to retrieve name of MetadataProperty (true|false)",
            CommandOptionType.SingleValue
        );
        command.OnExecute(
            async () => await CommonUtils.ExecuteAsync(
                null,
                async () =>
                {
                    if (associationId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    MetadataPropArrayPatchResult? metadataProperties =
                        await Program._assetClient.GetMetadataPropertiesInAssociationAsync(
                            associationId.Value,
                            retrieveMetadataName.BoolValue()
                        );
                    Console.WriteLine(
                        JsonConvert.SerializeObject(
                            metadataProperties,
                            Formatting.Indented
                        )
                    );
                    return 0;
                }
            )
        );
    }

    public static void MetadataPropertyArrayPatch(CommandLineApplication command)
    {
        command.Description = "Patch array of association metadata property";
        command.HelpOption("-h|--help");
        CommandArgument associationId = command.Argument("<association-id>", "Association ID");
        CommandArgument data = command.Argument("[<data|file>]", "Data or file path");
        CommandOption inputMethod = command.Option(
            "--input-method",
            "data|file|stdin",
            CommandOptionType.SingleValue
        );
        CommandOption retrieveMetadataName = command.Option(
            "--retrieve-metadata-name",
            "Whether to retrieve name of MetadataProperty (true|false)",
            CommandOptionType.SingleValue
        );
        command.OnExecute(
            async () => await CommonUtils.ExecuteAsync(
                null,
                async () =>
                {
                    // As in the other id-based commands, the id is checked before the body is
                    // parsed, so no input is read for a call that cannot proceed.
                    if (associationId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    MetadataPropArrayPatchRequest? model =
                        CommonUtils.ParseAndConvertToModel<MetadataPropArrayPatchRequest>(data, inputMethod);
                    if (model == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The id and the metadata-name flag go as separate parameters, while the
                    // parsed body carries only the patch request itself.
                    MetadataPropArrayPatchResult? response =
                        await Program._assetClient.PatchMetadataPropertiesInAssociationAsync(
                            associationId.Value,
                            retrieveMetadataName.BoolValue(),
                            body: model
                        );
                    Console.WriteLine(
                        JsonConvert.SerializeObject(
                            response,
                            Formatting.Indented
                        )
                    );
                    return 0;
                }
            )
        );
    }

    public static void Count(CommandLineApplication command)
    {
        command.Description = "Count operation for association";
        command.HelpOption("-h|--help");
        // The same filters as List, without --retrieve-metadata-name and the paging options; the
        // whole CountResult object is printed, not a bare number.
        CommandOption assetId = command.Option("--asset-id", "Asset ID", CommandOptionType.SingleValue);
        CommandOption assetType = command.Option(
            "--asset-type",
            $"Asset type ({CommonUtils.GetEnumNamesAsString<AssetType>()})",
            CommandOptionType.SingleValue
        );
        CommandOption associationUri = command.Option("--association-uri", "Association URI", CommandOptionType.SingleValue);
        CommandOption associationType = command.Option(
            "--association-type",
            $"Association type ({CommonUtils.GetEnumNamesAsString<AssociationType>()})",
            CommandOptionType.SingleValue
        );
        CommandOption fileId = command.Option("--file-id", "File ID", CommandOptionType.SingleValue);
        CommandOption diskId = command.Option("--disk-id", "Disk ID", CommandOptionType.SingleValue);
        command.OnExecute(
            async () => await CommonUtils.ExecuteAsync(
                null,
                async () =>
                {
                    // Here associationUri is also passed before associationType, and in this
                    // method the options are declared in that same order.
                    CountResult? count = await Program._assetClient.CountAssociationsAsync(
                        assetId.Value(),
                        assetType.Value(),
                        associationUri.Value(),
                        associationType.Value(),
                        fileId.Value(),
                        diskId.Value()
                    );
                    Console.WriteLine(
                        JsonConvert.SerializeObject(
                            count,
                            Formatting.Indented
                        )
                    );
                    return 0;
                }
            )
        );
    }

    public static void Exist(CommandLineApplication command)
    {
        command.Description = "Exist operation for association";
        command.HelpOption("-h|--help");
        // Like Delete, this command prints nothing; it returns 0 once ExistAssociationAsync
        // completes, and it neither inspects nor prints anything the call produces.
        CommandArgument associationId = command.Argument("<association-id>", "Association ID");
        command.OnExecute(
            async () => await CommonUtils.ExecuteAsync(
                null,
                async () =>
                {
                    if (associationId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    await Program._assetClient.ExistAssociationAsync(associationId.Value);
                    return 0;
                }
            )
        );
    }
}
