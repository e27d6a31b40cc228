/*
 * Copies the schema version settings from the options-bound internal config. A missing no-backup
 * list or takeover set becomes an empty array, so neither property is ever null.
 */
using Microsoft.Extensions.Options;

namespace CYLAREX.EDIUS.Hub.CBL;

public class CBLSchemaConfig : ICBLSchemaConfig
{
    public DBSchemaVersions Versions { get; }
    public DBSchemaVersions[] NoBackupVersions { get; }
    public (int breakingVer, DBSchemaVersions taken)[] TakeoverBreakingVersionSet { get; }

    public CBLSchemaConfig(IOptions<CBLInternalConfig> internalCfgOpt)
    {
        var internalCfg = internalCfgOpt.Value;
        this.Versions = internalCfg.Versions;
        this.NoBackupVersions = internalCfg.NoBackupVersions ?? [];
        this.TakeoverBreakingVersionSet = internalCfg.TakeoverBreakingVersionSet ?? [];
    }
}
