/*
 * Extends the delegate set for models with id and rev, taking the id and revision from the
 * document, the query metadata or the JSON envelope; nested dictionaries carry the revision in a
 * "rev" field. SetModel and GetModel aren't assigned here and come from a derived converter.
 */
using Couchbase.Lite.Query;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;
using System.Text;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class IIDRevHolderCBLConverter<T> : CBLConverter<T> where T : IIDRevHolder
    {
        public IIDRevHolderCBLConverter()
        {
            ToCBLDocument = (m, former, currentDoc, ctx) =>
            {
                // A new document takes the model's id; no "rev" field is written at this level.
                var doc = currentDoc == null ? new MutableDocument(m.id) : currentDoc;
                SetModel(doc, m, former, ctx);
                return doc;
            };

            ToCBLDictionary = (m, former, existingDict, ctx) =>
            {
                var dict = existingDict ?? new MutableDictionaryObject();
                SetModel(dict, m, former, ctx);
                dict.SetString("rev", m.rev);

                return dict;
            };



            // A top-level document takes its id and revision from the database, not from a stored
            // field.
            CBLDocToModel = (doc, ctx) =>
            {
                // CBLDictToModel is read only when this runs, so it is the version below that also
                // reads "rev", which is then replaced by the document's own values.
                var m = CBLDictToModel(doc, ctx);
                m.id = doc.Id;
                m.rev = doc.RevisionID;
                return m;
            };

            CBLDictToModel = (dict, ctx) =>
            {
                var m = GetModel(dict, ctx);
                m.rev = dict.GetString("rev");
                return m;
            };


            CBLResultToModel = (result, dbName, ctx) =>
            {
                var m = result.GetDictionary(dbName!).CBLDictToModel<T>(ctx);
                // Query results carry the id and revision in separate columns next to the model's
                // dictionary.
                m.id = result.GetString(MetaResult.ID);
                m.rev = result.GetString(MetaResult.RevisionID);
                return m;
            };

            JsonToModel = (json, ctx) =>
            {
                // GetModelFromJson takes precedence when set; otherwise the context's options
                // deserialize the body.
                var model = GetModelFromJson == null ? ctx.Options.DeserializeJsonString<T>(json.DocJson!) : GetModelFromJson(json.DocJson!, ctx);
                model.id = json.Id;
                model.rev = json.Rev;
                return model;
            };

        }
    }
}
