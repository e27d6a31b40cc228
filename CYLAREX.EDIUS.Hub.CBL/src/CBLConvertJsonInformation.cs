/*
 * Snapshots a document's JSON body, id and revision, which JsonToModel deserializes and then
 * assigns back onto the model.
 */
using Couchbase.Lite;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLConvertJsonInformation
    {
        public CBLConvertJsonInformation(Document doc)
        {
            DocJson = doc.ToJSON();
            Id = doc.Id;
            Rev = doc.RevisionID;
        }
        public string? DocJson { get; set; }
        public string? Id { get; set; }
        public string? Rev { get; set; }
    }
}
