using System.Reflection;
using Couchbase.Lite.Sync;

namespace CYLAREX.EDIUS.Hub.CBL;

/// <summary>
/// Reaches the replicator options that Couchbase Lite keeps internally, so options that its public
/// configuration does not expose can be set.
/// </summary>
public static class CBLReplicatorConfigurationExtensions
{
    /// <summary>
    /// Returns the configuration's internal options dictionary, or null when the library has none.
    /// </summary>
    public static IDictionary<string, object?>? GetReplicatorOptionsDictionary(this ReplicatorConfiguration config)
    {
        var prop = typeof(ReplicatorConfiguration).GetProperty("Options", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return prop?.GetValue(config) as IDictionary<string, object?>;
    }

    /// <summary>
    /// Sets the named property of the options object; false when it has no writable property of
    /// that name.
    /// </summary>
    public static bool SetPropertyValue(this IDictionary<string, object?> dict, string name, object? value)
    {
        var prop = dict.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (prop == null || !prop.CanWrite) return false;
        prop.SetValue(dict, value);
        return true;
    }
}
