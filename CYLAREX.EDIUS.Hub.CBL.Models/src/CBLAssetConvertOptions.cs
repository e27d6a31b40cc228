/*
 * Options that carry a database path and use that same path to build the custom JSON converter
 * registered for Attachment.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class CBLAssetConvertOptions : CBLConvertOptions
{
    public string DatabasePath { get; }
    
    public CBLAssetConvertOptions(string databasePath)
    {
        DatabasePath = databasePath;

        SetCustomJsonConverter([ (typeof(Attachment), new AttachmentConverter(databasePath)) ]);
    }
}
