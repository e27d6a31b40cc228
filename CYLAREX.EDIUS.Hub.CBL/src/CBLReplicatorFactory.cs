using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.CBL;

/// <summary>
/// Concrete factory for <see cref="ICBLReplicator"/>
/// </summary>
public class CBLReplicatorFactory : ICBLReplicatorFactory
{
    /// <summary>
    /// Kept so that each replicator created gets its own typed loggers from the same factory.
    /// </summary>
    private ILoggerFactory loggerFactory;

    /// <summary>
    /// Constructor for using an instance of <see cref="ILoggerFactory"/>
    /// </summary>
    /// <param name="loggerFactory"></param>
    public CBLReplicatorFactory(ILoggerFactory loggerFactory)
    {
        this.loggerFactory = loggerFactory;
    }

    /// <inheritdoc/>
    public ICBLReplicator CreateReplicator(CBLDatabase db, CBLReplicatorConfig config)
    {
        // Replicators need a model converter for pulled documents, so creation fails early rather
        // than when the first document arrives.
        if (db.ConvertToModel == null)
        {
            throw new InvalidOperationException("DocumentToModel not provided");
        }

        // Two loggers are created, one for the replicator and one for its filter, so their output
        // can be told apart by category.
        return new CBLReplicator(loggerFactory.CreateLogger<CBLReplicator>(),
            loggerFactory.CreateLogger<CBLReplicator.Filter>(),
            db,
            config);
    }
}
