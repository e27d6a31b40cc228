/*
 * Builds the "messages" command group, with publish and subscribe, against the shared
 * Program._messageClient. Both subcommands need --channel and --subject and show help with exit
 * code 1 when either is missing. Publish sends a parsed JSON body and prints nothing. Subscribe
 * prints the result as indented JSON.
 */
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;
using System;

namespace EdiusHubCli
{
    class MessageCommands
    {
        public static void Service(CommandLineApplication service)
        {
            service.Description = "Message Service: /messages";
            service.HelpOption("-h|--help");
            service.OnExecute(() =>
            {
                Console.WriteLine("Specify a subcommand");
                service.ShowHelp();
                return 1;
            });
            service.Command("publish", Publish);
            service.Command("subscribe", Subscribe);
        }

        public static void Publish(CommandLineApplication command)
        {
            command.Description = "Publish a new message.";
            command.HelpOption("-h|--help");
            var data = command.Argument("[<data|file>]", "Data or file path");
            var inputMethod = command.Option("--input-method", "data|file|stdin", CommandOptionType.SingleValue);
            var channel = command.Option("--channel", "Required. Channel name", CommandOptionType.SingleValue);
            var subject = command.Option("--subject", "Required. Subject name", CommandOptionType.SingleValue);
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                // The required options are checked before the body is parsed, so a rejected call
                // never reads a file or stdin.
                if (!channel.HasValue() || !subject.HasValue())
                {
                    command.ShowHelp();
                    return 1;
                }
                // Using object as the target lets any JSON value through as the message body, and
                // no shape is checked here.
                var body = CommonUtils.ParseAndConvertToModel<object>(data, inputMethod);
                if (body == null)
                {
                    command.ShowHelp();
                    return 1;
                }
                await Program._messageClient.PublishAsync(channel.Value(), subject.Value(), body);
                return 0;
            }));
        }

        public static void Subscribe(CommandLineApplication command)
        {
            command.Description = "Subscribe messages.";
            command.HelpOption("-h|--help");
            var channel = command.Option("--channel", "Required. Channel name", CommandOptionType.SingleValue);
            var subject = command.Option("--subject", "Required. Subject name. You can use two wildcards('*', '>')", CommandOptionType.SingleValue);
            // The sequence is passed as a raw string, including the word "now". When the option is
            // omitted it is null.
            var sequence = command.Option("--sequence", @"Sequence ID. If you start to subscribe from now, set to ""now"". If you continue to subscribe, set to the value of ""nextSequence"" in the previous response. If this option is not specified, it's subscribed from the top of queue.", CommandOptionType.SingleValue);
            var timeout = command.Option("--timeout", "timeout", CommandOptionType.SingleValue);
            var maxResults = command.Option("--max-results", "The max number of message. (default: 1)", CommandOptionType.SingleValue);
            command.OnExecute(() => CommonUtils.ExecuteAsync(null, async () =>
            {
                if (!channel.HasValue() || !subject.HasValue())
                {
                    command.ShowHelp();
                    return 1;
                }
                // No default for --max-results is set in this handler. Whatever IntValue returns
                // for timeout and maxResults goes straight to SubscribeAsync, together with the
                // possibly null sequence.
                Console.WriteLine(JsonConvert.SerializeObject(await Program._messageClient.SubscribeAsync(channel.Value(), subject.Value(), sequence.Value(), timeout.IntValue(), maxResults.IntValue()), Formatting.Indented));
                return 0;
            }));
        }
    }
}
