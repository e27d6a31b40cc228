/*
 * Rewrites a JSON settings file in place. It reads the file as UTF-8, or uses {} when the file is
 * missing or empty, and creates the hubServer object if it is absent. The handler edits that
 * object in place, and the whole document is written back indented, other top-level keys included.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYLAREX.EDIUS.Hub;

public static class ServerSettingsUtil
{
    public const string ServerSettingsKey = "hubServer";

    public static void PatchServerSettingsFile(string filePath, Action<JObject> handler)
    {
        var text = string.Empty;
        if (File.Exists(filePath))
        {
            text = File.ReadAllText(filePath, Encoding.UTF8);
        }
        var x = JObject.Parse(string.IsNullOrEmpty(text) ? "{}" : text);

        if (x[ServerSettingsKey] == null)
            x[ServerSettingsKey] = new JObject();

        handler((JObject)x[ServerSettingsKey]!);

        using var sw = File.CreateText(filePath);
        using var writer = new JsonTextWriter(sw) { Formatting = Formatting.Indented };
        x.WriteTo(writer);
    }
}
