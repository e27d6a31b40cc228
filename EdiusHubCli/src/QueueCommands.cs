/*
 * Builds the "queue" branch of the command line with the same pattern as the project commands.
 * Service registers five subcommands, and each configure method declares that subcommand's inputs.
 * Each handler checks those inputs, calls the shared Program._queueClient inside
 * CommonUtils.ExecuteAsync and prints the result as indented JSON. A missing name or body shows
 * help and exits with 1, and a completed call exits with 0.
 */
using System;
using EdiusHubCli.QueueService;
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;

namespace EdiusHubCli {
	class QueueCommands {
		public static void Service(CommandLineApplication service) {
			service.Description = "Queue Service: /queue";
			service.HelpOption("-h|--help");
			// Reached only when no subcommand follows "queue"; it prints a hint and help and exits
			// with 1.
			service.OnExecute(() => {
				Console.WriteLine("Specify a subcommand");
				service.ShowHelp();
				return 1;
			});

			service.Command("list", List);
			service.Command("create", Create);
			service.Command("get", Get);
			service.Command("delete", Delete);
			service.Command("update", Update);
		}

		/// <summary>
		/// Takes no arguments or options and prints whatever GetQueuesAsync returns.
		/// </summary>
		public static void List(CommandLineApplication command) {
			command.Description = "List queue";
			command.HelpOption("-h|--help");
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					Console.WriteLine(JsonConvert.SerializeObject(await Program._queueClient.GetQueuesAsync(), Formatting.Indented));

					return 0;
				});
			});
		}

		public static void Create(CommandLineApplication command) {
			command.Description = "Create queue";
			command.HelpOption("-h|--help");
			// Optional body argument whose Value is null when omitted; ParseAndConvertToModel
			// reads it with --input-method.
			var data			= command.Argument("[<data|file>]", "Data or file path");
			var inputMethod		= command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					Queue queue = CommonUtils.ParseAndConvertToModel<Queue>(data, inputMethod);
					if(queue == null) {
						command.ShowHelp();
						return 1;
					}

					Console.WriteLine(JsonConvert.SerializeObject(await Program._queueClient.CreateQueueAsync(
						queue
					), Formatting.Indented));

					return 0;
				});
			});
		}

		public static void Get(CommandLineApplication command) {
			command.Description = "Get queue";
			command.HelpOption("-h|--help");
			// Required name; the null check below catches a missing value before the client is
			// called.
			var queueName = command.Argument("<queue-name>", "Queue Name");
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					if(queueName.Value == null) {
						command.ShowHelp();
						return 1;
					}

					Console.WriteLine(JsonConvert.SerializeObject(await Program._queueClient.GetQueueAsync(
						queueName.Value
					), Formatting.Indented));

					return 0;
				});
			});
		}

		public static void Delete(CommandLineApplication command) {
			command.Description = "Delete queue";
			command.HelpOption("-h|--help");
			var queueName = command.Argument("<queue-name>", "Queue Name");
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					if(queueName.Value == null) {
						command.ShowHelp();
						return 1;
					}

					// Nothing is printed; exit code 0 only shows that the awaited call returned.
					await Program._queueClient.DeleteQueueAsync(
						queueName.Value
					);

					return 0;
				});
			});
		}

		public static void Update(CommandLineApplication command) {
			command.Description = "Update queue";
			command.HelpOption("-h|--help");
			// Declared before data, so the first positional value is the queue name and the second
			// is the body.
			var queueName		= command.Argument("<queue-name>", "Queue Name");
			var data			= command.Argument("[<data|file>]", "Data or file path");
			var inputMethod		= command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
			command.OnExecute(async() => {
				return await CommonUtils.ExecuteAsync(null, async() => {
					if(queueName.Value == null) {
						command.ShowHelp();
						return 1;
					}

					// Parsed as UpdateQueue rather than Queue, because that is the model
					// UpdateQueueAsync takes together with the name.
					UpdateQueue updateQueue = CommonUtils.ParseAndConvertToModel<UpdateQueue>(data, inputMethod);
					if(updateQueue == null) {
						command.ShowHelp();
						return 1;
					}

					Console.WriteLine(JsonConvert.SerializeObject(await Program._queueClient.UpdateQueueAsync(
						queueName.Value,
						updateQueue
					), Formatting.Indented));

					return 0;
				});
			});
		}
	}
}
