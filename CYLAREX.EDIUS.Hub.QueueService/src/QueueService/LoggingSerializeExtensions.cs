/*
 * Sets up serializer options for log output: applies the shared setup, turns on indentation, and
 * returns the same instance.
 */
using CYLAREX.EDIUS.Hub.CBL;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.QueueService {
    public static class LoggingSerializeExtensions {
        public static JsonSerializerOptions AddLoggingJobConverter(this JsonSerializerOptions options) {
            options.SetupForEdius();
            options.WriteIndented = true;

            return options;
        }
    }
}
