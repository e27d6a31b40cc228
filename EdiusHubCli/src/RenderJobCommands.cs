/*
 * Registers the render service's job subcommands and connects each one to a call on the shared
 * Program._renderClient. Service attaches nine subcommands. Each configure delegate declares that
 * command's arguments and options, then installs an async OnExecute handler that runs inside
 * CommonUtils.ExecuteAsync. A handler checks its input first; if input is missing it shows help
 * and returns 1. Otherwise it calls the client and prints the result as indented JSON, or returns
 * 0 without output for calls whose result is not printed. Request bodies for create, patch and the
 * bulk commands come from CommonUtils.ParseAndConvertToModel, driven by the positional data
 * argument and --input-method.
 */
namespace EdiusHubCli
{
    using EdiusHubCli.RenderService;
    using Microsoft.Extensions.CommandLineUtils;
    using Newtonsoft.Json;
    using System;

    internal class RenderJobCommands
    {
        public static void Service(CommandLineApplication service)
        {
            service.Description = "Render Service: /jobs";
            service.HelpOption("-h|--help");
            // Running the parent command with no subcommand is a usage error: it prints a hint and
            // help, then exits with 1.
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });

            // With throwOnUnexpectedArg set to true, the parser rejects unrecognised extra
            // arguments instead of silently collecting them.
            service.Command("create", Create, throwOnUnexpectedArg: true);
            service.Command("get", Get, throwOnUnexpectedArg: true);
            service.Command("list", List, throwOnUnexpectedArg: true);
            service.Command("patch", Patch, throwOnUnexpectedArg: true);
            service.Command("delete", Delete, throwOnUnexpectedArg: true);
            service.Command("delete-all", DeleteAll, throwOnUnexpectedArg: true);
            service.Command("cancel", Cancel, throwOnUnexpectedArg: true);
            service.Command("bulk-create", BulkCreate, throwOnUnexpectedArg: true);
            service.Command("bulk-cancel", BulkCancel, throwOnUnexpectedArg: true);
        }



        public static void Create(CommandLineApplication command)
        {
            command.Description = "Create job";
            command.HelpOption("-h|--help");

            // The argument is optional because the help text also offers stdin as an input mode,
            // which needs no positional value.
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // A null body from the parser is treated as missing input, so the user sees
                    // help and the command exits with 1.
                    var body = CommonUtils.ParseAndConvertToModel<Job>(data, inputMethod);
                    if (body is null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The created job returned by the service is printed, so the caller can read
                    // fields the service assigned.
                    var result = await Program._renderClient.CreateJobAsync(body);
                    Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void Get(CommandLineApplication command)
        {
            command.Description = "Get job";
            command.HelpOption("-h|--help");

            var jobId = command.Argument("<job-id>", "Job ID");

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // Argument.Value is null when the positional argument was not supplied, so a
                    // bare "get" shows help and exits with 1.
                    if (jobId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    var result = await Program._renderClient.GetJobAsync(jobId.Value);
                    Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.Indented));
                    return 0;
                });
            });
        }

        public static void List(CommandLineApplication command)
        {
            command.Description = "List jobs";
            command.HelpOption("-h|--help");



            // All four paging and sorting options are optional. An absent option's value is
            // forwarded as is, leaving the service to handle unset parameters.
            var filter = command.Option("--filter", "Filter", CommandOptionType.SingleValue);
            var orderBy = command.Option("--order-by", "Order by", CommandOptionType.SingleValue);
            var startAt = command.Option("--start-at", "Start at", CommandOptionType.SingleValue);
            var maxResults = command.Option("--max-results", "Max results", CommandOptionType.SingleValue);

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // The options are forwarded by name. For example, "--max-results 10" reaches
                    // GetJobsAsync as maxResults through IntValue.
                    var result = await Program._renderClient.GetJobsAsync
                    (
                        filter: filter.Value(),
                        orderBy: orderBy.Value(),
                        startAt: startAt.IntValue(),
                        maxResults: maxResults.IntValue()
                    );

                    Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.Indented));

                    return 0;
                });
            });
        }

        public static void Patch(CommandLineApplication command)
        {
            command.Description = "Patch job";
            command.HelpOption("-h|--help");

            var jobId = command.Argument("<job-id>", "Job ID");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // The job ID is checked before the body is parsed, so a missing ID fails
                    // without reading a file or stdin.
                    if (jobId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The body is parsed as an array of Operation objects and sent unchanged to
                    // the patch endpoint.
                    var body = CommonUtils.ParseAndConvertToModel<Operation[]>(data, inputMethod);
                    if (body is null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // Success produces no output; only the exit code 0 reports it.
                    await Program._renderClient.PatchJobAsync(jobId.Value, body);
                    return 0;
                });
            });
        }

        public static void Delete(CommandLineApplication command)
        {
            command.Description = "Delete job";
            command.HelpOption("-h|--help");

            var jobId = command.Argument("<job-id>", "Job ID");

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (jobId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // Deletion prints nothing; failures surface through CommonUtils.ExecuteAsync.
                    await Program._renderClient.DeleteJobAsync(jobId.Value);
                    return 0;
                });
            });


        }

        public static void DeleteAll(CommandLineApplication command)
        {
            command.Description = "Delete all jobs";
            command.HelpOption("-h|--help");

            // The positional argument is a typed confirmation. The user must write the literal
            // word all-jobs for anything to be deleted.
            var jobId = command.Argument("all-jobs", "Delete all jobs");

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // Any other value, including no argument, shows help and exits with 1 before
                    // any request is made.
                    if (jobId.Value != "all-jobs")
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    try
                    {
                        // auto paging
                        while (true)
                        {
                            // Every pass requests the first page with no filter or offset, deletes
                            // each job in it, and asks again. Deleted jobs no longer appear, so
                            // the next request returns the following batch. The loop stops when a
                            // page comes back empty.
                            var result = await Program._renderClient.GetJobsAsync(null, null, null, null);
                            if (result.Count == 0) break;

                            foreach (var r in result)
                            {
                                await Program._renderClient.DeleteJobAsync(r.Id);
                            }
                        }
                        return 0;
                    }
                    catch (ApiException<ProblemDetails> e)
                    {
                        // This API error is caught here so the service's problem details are
                        // printed as JSON and the command returns ExitCode.ApiError. Jobs deleted
                        // before the failing call stay deleted.
                        Console.WriteLine(JsonConvert.SerializeObject(e.Result, Formatting.Indented));
                        return (int)ExitCode.ApiError;
                    }
                });
            });
        }


        public static void Cancel(CommandLineApplication command)
        {
            command.Description = "Cancel job";
            command.HelpOption("-h|--help");

            var jobId = command.Argument("<job-id>", "Job ID");

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    if (jobId.Value == null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // Cancelling prints nothing on success; the exit code 0 is the only signal.
                    await Program._renderClient.CancelJobAsync(jobId.Value);
                    return 0;
                });
            });
        }

        public static void BulkCreate(CommandLineApplication command)
        {
            command.Description = "Bulk operation to create";
            command.HelpOption("-h|--help");

            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // Bulk create expects a JSON array of Job objects rather than the single Job
                    // that create takes.
                    var body = CommonUtils.ParseAndConvertToModel<Job[]>(data, inputMethod);
                    if (body is null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    // The array is sent in one CreateJobsAsync call, and any result is not
                    // printed.
                    await Program._renderClient.CreateJobsAsync(body);
                    return 0;
                });
            });
        }
        public static void BulkCancel(CommandLineApplication command)
        {
            command.Description = "Bulk operation to cancel";
            command.HelpOption("-h|--help");

            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(null, async () =>
                {
                    // Bulk cancel expects a JSON array of strings, passed unchanged to
                    // CancelJobsAsync.
                    var body = CommonUtils.ParseAndConvertToModel<string[]>(data, inputMethod);
                    if (body is null)
                    {
                        command.ShowHelp();
                        return 1;
                    }

                    await Program._renderClient.CancelJobsAsync(body);
                    return 0;
                });
            });
        }
    }
}
