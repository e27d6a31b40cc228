/*
 * Extension helpers that turn optional command-line option text into nullable ints, booleans or
 * timestamps, and print any object to the console as indented JSON.
 */
using Microsoft.Extensions.CommandLineUtils;
using Newtonsoft.Json;

namespace EdiusHubCli
{
    public static class CommonExtensions
    {
        public static int? IntValue(this CommandOption option)
        {
            if (!option.HasValue()) return null;
            // An absent option yields null, but present text that fails to parse throws from Parse
            // instead of returning null.
            return int.Parse(option.Value());
        }

        public static bool? BoolValue(this CommandOption option)
        {
            if (!option.HasValue()) return null;
            return bool.Parse(option.Value());
        }

        public static DateTimeOffset? DateTimeValue(this CommandOption option)
        {
            if (!option.HasValue()) return null;
            return DateTimeOffset.Parse(option.Value());
        }

        public static void OutputJsonString(this object obj)
        {
            Console.WriteLine(JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented));
        }
    }
}
