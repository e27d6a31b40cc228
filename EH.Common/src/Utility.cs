/*
 * JSON file helpers. Loading returns a new T on any read or parse failure. Saving writes indented
 * UTF-8 and replaces any existing file.
 */
using System.Text;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub;

public static class Utility
{
    public static T LoadJsonFile<T>(string filePath) where T : new()
    {
        try
        {
            var json = File.ReadAllText(filePath, Encoding.UTF8);
            return json.DeserializeJsonString<T>();
        }
        catch
        {
            return new T();
        }
    }
    public static void SaveJsonFile<T>(string filePath, T value)
    {
        var options = EHCommonExtensions.GetJsonSerializerOptions();
        options.WriteIndented = true;
        byte[] json = JsonSerializer.SerializeToUtf8Bytes(value, options);
        File.WriteAllBytes(filePath, json);
    }
}
