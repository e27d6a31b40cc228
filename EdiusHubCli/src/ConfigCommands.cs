/*
 * Builds the "configurations" command group. Service attaches five subcommands. Each subcommand
 * method declares its arguments and options, then registers an async handler that runs later, when
 * the command line is executed. Every handler runs inside CommonUtils.ExecuteAsync with the
 * --impersonate-user option, calls the shared Program._configClient, and prints the returned
 * object as indented JSON. Create and update first build a request body from the positional data
 * argument through ParseAndConvertToModel, then let explicit options overwrite fields of that
 * body. Missing required input shows help and gives exit code 1; success gives 0.
 */
using EdiusHubCli.ConfigStore;

using Microsoft.Extensions.CommandLineUtils;

using Newtonsoft.Json;

namespace EdiusHubCli
{
    internal class ConfigCommands
    {
        public static void Service(CommandLineApplication service)
        {
            service.Description = "Config Store: /configurations";
            service.HelpOption("-h|--help");
            // Runs only when no subcommand is named; exit code 1 marks the bare group call as a
            // usage error.
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("create", CreateConfiguration);
            service.Command("get", GetConfiguration);
            service.Command("list", ListConfigurations);
            service.Command("update", UpdateConfiguration);
            service.Command("delete", DeleteConfiguration);
        }

        // createマスターコンフィグ
        public static void CreateConfiguration(CommandLineApplication command)
        {
            command.Description = "Create configuration.";
            command.HelpOption("-h|--help");
            // Optional positional argument. --input-method chooses whether its text is read as
            // inline data, a file path or stdin, and ParseAndConvertToModel resolves that choice.
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin",
                CommandOptionType.SingleValue);

            // The help text lists the enum's names, which are what Enum.Parse below expects.
            // Enum.Parse<T>(string) is case-sensitive and throws ArgumentException for a name it
            // doesn't know.
            var configurationType = command.Option("--configuration-type", "Configuration type (" + CommonUtils.GetEnumNamesAsString<ConfigurationType>() + ")", CommandOptionType.SingleValue);
            var classId = command.Option("--class-id", "Class ID", CommandOptionType.SingleValue);
            var environmentId = command.Option("--environment", "Environment ID", CommandOptionType.SingleValue);
            var impersonateUser = command.Option("--impersonate-user", "Impersonate User", CommandOptionType.SingleValue);

            command.OnExecute(async () => await CommonUtils.ExecuteAsync(impersonateUser,async () =>
            {
                // A null result falls through to help and exit code 1 before any request is sent.
                ConfigurationRequest configurationRequest = CommonUtils.ParseAndConvertToModel<ConfigurationRequest>(data, inputMethod);
                if (configurationRequest == null)
                {
                    command.ShowHelp();
                    return 1;
                }

                // Overrides are applied after parsing, so an option wins over the same field in
                // the body. For example, a body with class ID "A" plus --class-id B is sent with
                // ClassId "B". Fields without an option keep whatever the body held.
                if (configurationType.HasValue())
                {
                    configurationRequest.ConfigurationType = Enum.Parse<ConfigurationType>(configurationType.Value());
                }

                if (classId.HasValue())
                {
                    configurationRequest.ClassId = classId.Value();
                }

                if (environmentId.HasValue())
                {
                    configurationRequest.Environment = environmentId.Value();
                }

                var ret = await Program._configClient.CreateConfigurationAsync(configurationRequest);
                Console.WriteLine(JsonConvert.SerializeObject(ret, Formatting.Indented));
                return 0;
            }));
        }

        // guid指定コンフィグ取得
        public static void GetConfiguration(CommandLineApplication command)
        {
            command.Description = "Get configuration.";
            command.HelpOption("-h|--help");
            var configId = command.Argument("<config-id>", "Configuration ID");
            var impersonateUser = command.Option("--impersonate-user", "Impersonate User", CommandOptionType.SingleValue);

            command.OnExecute(async () =>
            {
                return await CommonUtils.ExecuteAsync(impersonateUser, async () =>
                {
                // Value is null when the positional argument is omitted. The check runs after
                // ExecuteAsync has already been entered.
                if (configId.Value == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                var ret = await Program._configClient.GetConfigurationAsync(configId.Value);
                Console.WriteLine(JsonConvert.SerializeObject(ret, Formatting.Indented));
                return 0;
                });
            });
        }

        // マスターコンフィグ一覧
        public static void ListConfigurations(CommandLineApplication command)
        {
            command.Description = "List configurations.";
            command.HelpOption("-h|--help");
            var configurationType = command.Option("--configuration-type", "Configuration type (" + CommonUtils.GetEnumNamesAsString<ConfigurationType>() + ")", CommandOptionType.SingleValue);
            var classId = command.Option("--class-id", "Class ID", CommandOptionType.SingleValue);
            var environmentId = command.Option("--environment", "Environment ID", CommandOptionType.SingleValue);
            var impersonateUser = command.Option("--impersonate-user", "Impersonate User", CommandOptionType.SingleValue);

            command.OnExecute(async () => await CommonUtils.ExecuteAsync(impersonateUser, async () =>
            {
                // Stays null when --configuration-type is absent, so the list call gets no type
                // filter.
                ConfigurationType? parsedconfigType = null;
                if (configurationType.HasValue())
                {
                    parsedconfigType = Enum.Parse<ConfigurationType>(configurationType.Value());
                }
                // Value() of an unset single-value option returns null, so each absent filter is
                // passed as null rather than as an empty string.
                var ret = await Program._configClient.GetConfigurationsAsync(parsedconfigType, classId.Value(), environmentId.Value());
                Console.WriteLine(JsonConvert.SerializeObject(ret, Formatting.Indented));
                return 0;
            }));
        }

        // guid指定コンフィグ更新
        public static void UpdateConfiguration(CommandLineApplication command)
        {
            command.Description = "Update configuration.";
            command.HelpOption("-h|--help");
            var configId = command.Argument("<config-id>", "Configuration ID");
            // Second positional argument: the configuration ID must come first on the command
            // line, then the body.
            var data = command.Argument("[<data|file>]", "Data or file path");

            var inputMethod = command.Option("--input-method", "data|file|stdin",
                CommandOptionType.SingleValue);

            var configurationType = command.Option("--configuration-type", "Configuration type (" + CommonUtils.GetEnumNamesAsString<ConfigurationType>() + ")", CommandOptionType.SingleValue);
            var classId = command.Option("--class-id", "Class ID", CommandOptionType.SingleValue);
            var environmentId = command.Option("--environment", "Environemnt ID", CommandOptionType.SingleValue);
            var impersonateUser = command.Option("--impersonate-user", "Impersonate User", CommandOptionType.SingleValue);


            command.OnExecute(async () => await CommonUtils.ExecuteAsync(impersonateUser, async () =>
            {
                // The ID is checked before the body is parsed, so a missing ID never causes the
                // file or stdin to be read.
                if (configId.Value == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                // Parsed as ConfigurationResource rather than ConfigurationRequest; the same
                // option overrides as in create are then applied to it.
                ConfigurationResource configurationResource = CommonUtils.ParseAndConvertToModel<ConfigurationResource>(data, inputMethod);
                if (configurationResource == null)
                {
                    command.ShowHelp();
                    return 1;
                }

                if (configurationType.HasValue())
                {
                    configurationResource.ConfigurationType = Enum.Parse<ConfigurationType>(configurationType.Value());
                }

                if (classId.HasValue())
                {
                    configurationResource.ClassId = classId.Value();
                }

                if (environmentId.HasValue())
                {
                    configurationResource.Environment = environmentId.Value();
                }
                // The target is chosen by configId, passed apart from the body; the server's
                // response is printed.
                var ret = await Program._configClient.UpdateConfigurationAsync(configId.Value, configurationResource);
                Console.WriteLine(JsonConvert.SerializeObject(ret, Formatting.Indented));
                return 0;

            }));
        }

        // コンフィグ削除
        public static void DeleteConfiguration(CommandLineApplication command)
        {
            command.Description = "Delete configuration.";
            command.HelpOption("-h|--help");
            var configId = command.Argument("<config-id>", "Configuration ID");
            var impersonateUser = command.Option("--impersonate-user", "Impersonate User", CommandOptionType.SingleValue);

            command.OnExecute(async () => await CommonUtils.ExecuteAsync(impersonateUser, async () =>
            {
                if (configId.Value == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                // Nothing is printed on success; exit code 0 is the only signal.
                await Program._configClient.DeleteConfigurationAsync(configId.Value);
                return 0;
            }));
        }

    }
}
