using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.CBL;

public class ConfigurationResourceCBLConverterFactory : ICBLConverterFactory
{
    /// <summary>
    /// The converter is found by naming convention: a type named "X" needs
    /// "CYLAREX.EDIUS.Hub.CBL.XCBLConverter" with a public parameterless constructor; otherwise
    /// this returns null.
    /// </summary>
    public object? GetConverter(Type type)
    {
        var converterType = Type.GetType($"CYLAREX.EDIUS.Hub.CBL.{type.Name}CBLConverter");
        if (converterType == null)
            return null;
        return Activator.CreateInstance(converterType);
    }
}
