/*
 * Bit flags for new asset and project setup; values combine with bitwise OR, and None sets none.
 */
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Serialization;


namespace CYLAREX.EDIUS.Hub
{
    [Flags]
    public enum AssetModelSetupFlags
    {
        None = 0,
        PreserveModified = 1,
    }
}
