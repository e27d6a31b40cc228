/*
 * Registers the queue-job subcommands of the command-line tool and runs each one against the
 * shared Program._queueClient. Service attaches eight subcommands to a parent command, and each
 * subcommand method declares its arguments and options and then installs a handler. Each handler
 * checks its required arguments and, where a body is needed, builds one with
 * CommonUtils.ParseAndConvertToModel. It then calls the client and prints the result as indented
 * JSON. Missing input shows help and yields exit code 1, and a completed call yields 0.
 */
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;
using EdiusHubCli.QueueService;

namespace EdiusHubCli;

internal class QueueJobCommands
{
    /// <summary>
    /// Service must run on the parent command before parsing so that the subcommands below exist
    /// when arguments are matched.
    /// </summary>
    public static void Service(CommandLineApplication service)
    {
        service.Description = "Queue Service: /queue-job";
        service.HelpOption("-h|--help");

        // With no subcommand given, the service does no work: it prints a prompt and the help text
        // and exits with 1.
        service.OnExecute(() =>
        {
            Console.WriteLine("Specify a subcommand");
            service.ShowHelp();
            return 1;
        });

        // Each name is bound to a method below, which receives the new subcommand and configures
        // its arguments, options and handler.
        service.Command("list", List);
        service.Command("create", Create);
        service.Command("get", Get);
        service.Command("delete", Delete);
        service.Command("update", Update);
        service.Command("request", Request);
        service.Command("search", Search);
        service.Command("notify", Notify);
    }

    public static void List(CommandLineApplication command)
    {
        command.Description = "List queue-job";
        command.HelpOption("-h|--help");
        // Arguments bind by position in declaration order, so the queue name is always the first
        // value after the subcommand.
        var queueName = command.Argument("<queue-name>", "Queue Name");
        var startAt = command.Option("--start-at", "Start at", CommandOptionType.SingleValue);
        var maxResults = command.Option("--max-results", "Max results", CommandOptionType.SingleValue);

        // The handler's exit code is whatever CommonUtils.ExecuteAsync returns when given this
        // body, which returns 1 or 0.
        command.OnExecute(async () => await CommonUtils.ExecuteAsync(null, async () =>
        {
            // An omitted positional argument leaves Value null, so the check catches a bare "list"
            // before any client call.
            if (queueName.Value == null)
            {
                command.ShowHelp();
                return 1;
            }

            // Both paging options go through IntValue and are passed as start then maximum, after
            // the queue name.
            Console.WriteLine(JsonConvert.SerializeObject(await Program._queueClient.GetJobsAsync(queueName.Value, startAt.IntValue(), maxResults.IntValue()), Formatting.Indented));
            return 0;
        }));
    }

    public static void Create(CommandLineApplication command)
    {
        command.Description = "Create queue-job";
        command.HelpOption("-h|--help");
        var queueName = command.Argument("<queue-name>", "Queue Name");
        // This argument is optional and is read according to --input-method, so it may hold inline
        // data, a path, or be unused when input comes from stdin.
        var data = command.Argument("[<data|file>]", "Data or file path");
        var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);

        command.OnExecute(async () => await CommonUtils.ExecuteAsync(null, async () =>
        {
            if (queueName.Value == null)
            {
                command.ShowHelp();
                return 1;
            }

            // A null model means no usable body could be produced, so help is shown and no job is
            // created.
            var queueJob = CommonUtils.ParseAndConvertToModel<QueueJob>(data, inputMethod);
            if (queueJob == null)
            {
                command.ShowHelp();
                return 1;
            }

            Console.WriteLine(JsonConvert.SerializeObject(await Program._queueClient.CreateJobAsync(queueName.Value, queueJob), Formatting.Indented));
            return 0;
        }));
    }

    public static void Get(CommandLineApplication command)
    {
        command.Description = "Get queue-job";
        command.HelpOption("-h|--help");
        var queueName = command.Argument("<queue-name>", "Queue Name");
        var queueJobId = command.Argument("<queue-job-id>", "QueueJob ID");

        command.OnExecute(async () => await CommonUtils.ExecuteAsync(null, async () =>
        {
            if (queueName.Value == null || queueJobId.Value == null)
            {
                command.ShowHelp();
                return 1;
            }

            Console.WriteLine(JsonConvert.SerializeObject(await Program._queueClient.GetJobAsync(queueName.Value, queueJobId.Value), Formatting.Indented));
            return 0;
        }));
    }

    public static void Delete(CommandLineApplication command)
    {
        command.Description = "Delete queue-job";
        command.HelpOption("-h|--help");
        var queueName = command.Argument("<queue-name>", "Queue Name");
        var queueJobId = command.Argument("<queue-job-id>", "QueueJob ID");

        command.OnExecute(async () => await CommonUtils.ExecuteAsync(null, async () =>
        {
            if (queueName.Value == null || queueJobId.Value == null)
            {
                command.ShowHelp();
                return 1;
            }

            // Delete prints nothing, so on success exit code 0 is the only output.
            await Program._queueClient.DeleteJobAsync(queueName.Value, queueJobId.Value);
            return 0;
        }));
    }
    
    public static void Update(CommandLineApplication command)
    {
        command.Description = "Update queue-job";
        command.HelpOption("-h|--help");
        var queueName = command.Argument("<queue-name>", "Queue Name");
        var queueJobId = command.Argument("<queue-job-id>", "QueueJob ID");
        var data = command.Argument("[<data|file>]", "Data or file path");
        var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);

        command.OnExecute(async () => await CommonUtils.ExecuteAsync(null, async () =>
        {
            if (queueName.Value == null || queueJobId.Value == null)
            {
                command.ShowHelp();
                return 1;
            }

            // Update parses into UpdateJob rather than QueueJob, so its body can take a different
            // shape from the one create accepts.
            var queueJob = CommonUtils.ParseAndConvertToModel<UpdateJob>(data, inputMethod);
            if (queueJob == null)
            {
                command.ShowHelp();
                return 1;
            }

            Console.WriteLine(JsonConvert.SerializeObject(await Program._queueClient.UpdateJobAsync(queueName.Value, queueJobId.Value, queueJob), Formatting.Indented));
            return 0;
        }));
    }

    public static void Request(CommandLineApplication command)
    {
        command.Description = "Request queue-job";
        command.HelpOption("-h|--help");
        var queueName = command.Argument("<queue-name>", "Queue Name");
        // The request body is a required raw string. It is sent as given, without
        // ParseAndConvertToModel, so --input-method does not apply here.
        var requestData = command.Argument("<request-body>", "Request Body");
        var maxCount = command.Option("--max-count", "Max count", CommandOptionType.SingleValue);
        var timeout = command.Option("--timeout", "timeout", CommandOptionType.SingleValue);

        command.OnExecute(async () => await CommonUtils.ExecuteAsync(null, async () =>
        {
            if (queueName.Value == null || requestData.Value == null)
            {
                command.ShowHelp();
                return 1;
            }

            // The client takes maxCount and timeout before the body, which is a different order
            // from the one in which they are declared on the command line.
            Console.WriteLine(JsonConvert.SerializeObject(await Program._queueClient.RequestJobAsync(queueName.Value, maxCount.IntValue(), timeout.IntValue(), requestData.Value), Formatting.Indented));
            return 0;
        }));
    }

    public static void Search(CommandLineApplication command)
    {
        command.Description = "Search queue-job";
        command.HelpOption("-h|--help");
        var queueName = command.Argument("<queue-name>", "Queue Name");
        var data = command.Argument("[<data|file>]", "Data or file path");
        var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);

        command.OnExecute(async () => await CommonUtils.ExecuteAsync(null, async () =>
        {
            if (queueName.Value == null)
            {
                command.ShowHelp();
                return 1;
            }

            // Search criteria come from the same data, file or stdin choice as create and are
            // converted to QueueJobSearchRequest.
            var queueJobSearchRequest = CommonUtils.ParseAndConvertToModel<QueueJobSearchRequest>(data, inputMethod);
            if (queueJobSearchRequest == null)
            {
                command.ShowHelp();
                return 1;
            }
            
            Console.WriteLine(JsonConvert.SerializeObject(await Program._queueClient.SearchJobsAsync(queueName.Value, queueJobSearchRequest), Formatting.Indented));
            return 0;
        }));
    }

    public static void Notify(CommandLineApplication command)
    {
        command.Description = "Notify queue-job";
        command.HelpOption("-h|--help");
        var queueName = command.Argument("<queue-name>", "Queue Name");
        var queueJobId = command.Argument("<queue-job-id>", "QueueJob ID");

        command.OnExecute(async () => await CommonUtils.ExecuteAsync(null, async () =>
        {
            if (queueName.Value == null || queueJobId.Value == null)
            {
                command.ShowHelp();
                return 1;
            }

            // Notify needs only the queue name and job id and sends no body; the client's result
            // is printed as JSON.
            Console.WriteLine(JsonConvert.SerializeObject(await Program._queueClient.NotifyJobAsync(queueName.Value, queueJobId.Value), Formatting.Indented));
            return 0;
        }));
    }
}
