namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// A document the services keep in their database: id, revision, created and modified.
    /// </summary>
    public interface IDocument : IIDRevHolder, IDateHolder
    {
    }

    /// <summary>
    /// A document of the Config Store.
    /// </summary>
    public interface IConfigDocument : IDocument
    {
    }

    /// <summary>
    /// A document of the Identity Service.
    /// </summary>
    public interface IIdentityDocument : IDocument
    {
    }
}
