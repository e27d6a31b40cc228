/*
 * Builds the "projects" branch of the command line. Service attaches one subcommand per asset
 * store project operation, and each configure method declares that subcommand's arguments, options
 * and async handler. At run time a handler checks its required input and, where a request body is
 * needed, turns the data argument into a model with ParseAndConvertToModel. It then calls the
 * matching method on the shared Program._assetClient and writes the result as indented JSON. Every
 * handler runs inside CommonUtils.ExecuteAsync; it returns 1 after showing help when input is
 * missing, and 0 otherwise.
 */
using System;
using EdiusHubCli.AssetStore;
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;

namespace EdiusHubCli {
	/// <summary>
	/// Holds only static configure callbacks and no state of its own; all store access goes through
	/// Program._assetClient.
	/// </summary>
	class ProjectCommands {
		public static void Service(CommandLineApplication service) {
			service.Description = "Asset Store: /projects";
			service.HelpOption("-h|--help");
			// This handler runs only when no subcommand name follows the service name, so a bare
			// call prints a hint and help and exits with 1.
			service.OnExecute(() => {
				Console.WriteLine("Specify a subcommand");
				service.ShowHelp();
				return 1;
			});

			// The string is what the user types after the service name; the method passed is
			// invoked to configure that subcommand's arguments, options and handler.
			service.Command("create", Create);
			service.Command("get", Get);
			service.Command("list", List);
			service.Command("update", Update);
			service.Command("delete", Delete);
			service.Command("count", Count);
			service.Command("exist", Exist);
			service.Command("patch-elements", PatchElements);
		}

		public static void Create(CommandLineApplication command) {
			command.Description = "Create project";
			command.HelpOption("-h|--help");
			// Optional positional argument whose Value is null when omitted;
			// ParseAndConvertToModel reads it together with --input-method to decide where the
			// JSON comes from.
			var data			= command.Argument("[<data|file>]", "Data or file path");
			var inputMethod		= command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);

			// Both options are kept as raw strings and converted only at call time by
			// DateTimeValue and BoolValue, then passed straight to the client.
			var modified		= command.Option("--modified", "Specifies the datetime to apply to 'modified' when updating assets.", CommandOptionType.SingleValue);
			var preserveModified = command.Option("--preserve-modified", "Whether to preserve 'modified' property specified within each model as is.", CommandOptionType.SingleValue);
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					Project project = CommonUtils.ParseAndConvertToModel<Project>(data, inputMethod);
					// A null model means no usable body was obtained, so help is shown and the
					// command exits with 1 without contacting the store.
					if(project == null) {
						command.ShowHelp();
						return 1;
					}

					// The project returned by the client is printed as indented JSON; the handler
					// then returns 0.
					Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.CreateProjectAsync(
						modified.DateTimeValue(),
						preserveModified.BoolValue(),
						project
					), Formatting.Indented));

					return 0;
				});
			});
		}

		public static void Get(CommandLineApplication command) {
			command.Description = "Get project";
			command.HelpOption("-h|--help");
			// Required positional argument; CommandArgument.Value is null when it is missing,
			// which the handler checks before calling the client.
			var projectId = command.Argument("<project-id>", "Project ID");
			var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
	
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					if(projectId.Value == null) {
						command.ShowHelp();
						return 1;
					}

					Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.GetProjectAsync(
						projectId.Value,
						retrieveMetadataName.BoolValue()
					), Formatting.Indented));

					return 0;
				});
			});
		}

		public static void List(CommandLineApplication command) {
			command.Description = "List project";
			command.HelpOption("-h|--help");
			// The help text lists the enum names from GetEnumNamesAsString, but the option value
			// itself is passed on as the raw string.
			var assetType		= command.Option("--asset-type", $"Asset type ({CommonUtils.GetEnumNamesAsString<AssetType>()})", CommandOptionType.SingleValue);
			var associationType	= command.Option("--association-type", $"Association type ({CommonUtils.GetEnumNamesAsString<AssociationType>()})", CommandOptionType.SingleValue);
			var associationUri	= command.Option("--association-uri", "Association URI", CommandOptionType.SingleValue);
			var relationUri		= command.Option("--relation-uri", "Relation URI", CommandOptionType.SingleValue);
			var relationType	= command.Option("--relation-type", $"Relation type ({CommonUtils.GetEnumNamesAsString<RelationType>()})", CommandOptionType.SingleValue);
			var retrieveMetadataName = command.Option("--retrieve-metadata-name", "Whether to retrieve name of MetadataProperty (true|false)", CommandOptionType.SingleValue);
			// Paging inputs are converted with IntValue only when the handler runs.
			var startAt			= command.Option("--start-at", "Start at", CommandOptionType.SingleValue);
			var maxResults		= command.Option("--max-results", "Max results", CommandOptionType.SingleValue);
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					// Arguments reach GetProjectsAsync by position, so the order in this call must
					// match the client signature. Declaration order above only sets the help
					// listing, which is why associationUri comes before associationType here even
					// though they were declared the other way round.
					Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.GetProjectsAsync(
						assetType.Value(),
						associationUri.Value(),
						associationType.Value(),
						relationUri.Value(),
						relationType.Value(),
						retrieveMetadataName.BoolValue(),
						startAt.IntValue(),
						maxResults.IntValue()
					), Formatting.Indented));

					return 0;
				});
			});
		}

		public static void Update(CommandLineApplication command) {
			command.Description = "Update project";
			command.HelpOption("-h|--help");
			// Declared before data, so the first positional value is the ID and the second is the
			// body; swapping these declarations would swap their meaning.
			var projectId = command.Argument("<project-id>", "Project ID");
			var data			= command.Argument("[<data|file>]", "Data or file path");
			var inputMethod		= command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);

			var modified		= command.Option("--modified", "Specifies the datetime to apply to 'modified' when updating assets.", CommandOptionType.SingleValue);
			var preserveModified = command.Option("--preserve-modified", "Whether to preserve 'modified' property specified within each model as is.", CommandOptionType.SingleValue);
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					// The ID is checked before the body is parsed, so a missing ID stops the
					// command before any file or stdin input is read.
					if(projectId.Value == null) {
						command.ShowHelp();
						return 1;
					}

					Project project = CommonUtils.ParseAndConvertToModel<Project>(data, inputMethod);
					if(project == null) {
						command.ShowHelp();
						return 1;
					}

					Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.UpdateProjectAsync(
						projectId.Value,
						modified.DateTimeValue(),
						preserveModified.BoolValue(),
						project
					), Formatting.Indented));

					return 0;
				});
			});
		}

		public static void Delete(CommandLineApplication command) {
			command.Description = "Delete project";
			command.HelpOption("-h|--help");
			var projectId = command.Argument("<project-id>", "Project ID");
	
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					if(projectId.Value == null) {
						command.ShowHelp();
						return 1;
					}

					// Nothing is written to the console; exit code 0 only shows that the awaited
					// call returned.
					await Program._assetClient.DeleteProjectAsync(
						projectId.Value
					);

					return 0;
				});
			});
		}

		public static void Count(CommandLineApplication command) {
			command.Description = "Count operation for project";
			command.HelpOption("-h|--help");
			// Same filters as List, without metadata names or paging; the count from the client is
			// printed as JSON.
			var assetType		= command.Option("--asset-type", $"Asset type ({CommonUtils.GetEnumNamesAsString<AssetType>()})", CommandOptionType.SingleValue);
			var associationUri	= command.Option("--association-uri", "Association URI", CommandOptionType.SingleValue);
			var associationType	= command.Option("--association-type", $"Association type ({CommonUtils.GetEnumNamesAsString<AssociationType>()})", CommandOptionType.SingleValue);
			var relationUri		= command.Option("--relation-uri", "Relation URI", CommandOptionType.SingleValue);
			var relationType	= command.Option("--relation-type", $"Relation type ({CommonUtils.GetEnumNamesAsString<RelationType>()})", CommandOptionType.SingleValue);
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.CountProjectsAsync(
						assetType.Value(),
						associationUri.Value(),
						associationType.Value(),
						relationUri.Value(),
						relationType.Value()
					), Formatting.Indented));

					return 0;
				});
			});
		}

		public static void Exist(CommandLineApplication command) {
			command.Description = "Exist operation for project";
			command.HelpOption("-h|--help");
			var projectId = command.Argument("<project-id>", "Project ID");
	
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					if(projectId.Value == null) {
						command.ShowHelp();
						return 1;
					}

					// Nothing is written to the console; the handler returns 0 once the awaited
					// call completes.
					await Program._assetClient.ExistProjectAsync(
						projectId.Value
					);

					return 0;
				});
			});
		}

		/// <summary>
		/// Same flow as Update, but the body is parsed as a ProjectElementArrayPatchRequest and
		/// sent to PatchProjectElementsAsync with the same modified options.
		/// </summary>
		public static void PatchElements(CommandLineApplication command) {
			command.Description = "Patch elements of project";
			command.HelpOption("-h|--help");
			var projectId = command.Argument("<project-id>", "Project ID");
			var data			= command.Argument("[<data|file>]", "Data or file path");
			var inputMethod		= command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);

			var modified		= command.Option("--modified", "Specifies the datetime to apply to 'modified' when updating assets.", CommandOptionType.SingleValue);
			var preserveModified = command.Option("--preserve-modified", "Whether to preserve 'modified' property specified within each model as is.", CommandOptionType.SingleValue);
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					if(projectId.Value == null) {
						command.ShowHelp();
						return 1;
					}

					ProjectElementArrayPatchRequest request = CommonUtils.ParseAndConvertToModel<ProjectElementArrayPatchRequest>(data, inputMethod);
					if(request == null) {
						command.ShowHelp();
						return 1;
					}

					Console.WriteLine(JsonConvert.SerializeObject(await Program._assetClient.PatchProjectElementsAsync(
						projectId.Value,
						modified.DateTimeValue(),
						preserveModified.BoolValue(),
						request
					), Formatting.Indented));

					return 0;
				});
			});
		}
	}
}
