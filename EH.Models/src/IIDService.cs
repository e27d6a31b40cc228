/*
 * Contract for creating new identifiers for each kind of asset-store item, and a configuration
 * identifier from a user, class ID and workspace.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public interface IIDService
    {
        string CreateNewAssetID();
        string CreateNewAssociationID();
        string CreateNewClipID();
        string CreateNewMarkerID();
        string CreateNewAttachmentID();
        string CreateConfigurationId(string user, string classId, string workspace);
    }
}
