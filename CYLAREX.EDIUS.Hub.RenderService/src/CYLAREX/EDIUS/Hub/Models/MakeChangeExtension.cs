/*
 * Turns a job edit into change records by diffing the JSON forms of the job before and after. One
 * family returns Change lists built by the job's GetChangeForDocument from an operation result.
 * The other builds JobChange entries directly, one per add, replace or remove operation found by
 * JsonDiffer. In both, a null previous job means an Add and a non-Job document yields an empty
 * list. Both diffs serialize with camel-case names, string enums and nulls left out, and drop the
 * /rev path.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.Models
{
    public static class MakeChangeExtension
    {
        /// <summary>
        /// Without a previous job the whole document is reported as added. Otherwise only the
        /// changed JSON pointers are handed to GetChangeForDocument along with the previous job.
        /// </summary>
        public static List<Change> MakeRenderJobChangeFrom(this Job after, Job before, IJobDBOperationResult result)
        {
            if(before == null)
                return after.GetChangeForDocument(ChangeOperation.Add, result);
            
            var changedPath = GetJsonPointers(after, before);

            var change = after.GetChangeForDocument(ChangeOperation.Update, result, before, null, changedPath);

            return change;
        }

        /// <summary>
        /// The as cast yields null for a null or non-Job document, which gives an empty list rather
        /// than an exception.
        /// </summary>
        public static List<Change> MakeRemoveChangeFrom(this RenderServiceDocument doc, IJobDBOperationResult result)
        {
            var job = doc as Job;

            if (job != null)
                return job.GetChangeForDocument(ChangeOperation.Remove, result);
            
            return new List<Change>();
        }

        /// <summary>
        /// Returns the JSON Pointer path of every diff operation except one exactly equal to /rev.
        /// For example, if only Priority and the revision changed, the result is /priority,
        /// lowercased by the camel-case resolver. A nested path such as /a/rev is kept.
        /// </summary>
        public static List<String> GetJsonPointers(this Job after, Job before)
        {
            var serializeSettings = new JsonSerializerSettings();
            serializeSettings.NullValueHandling = NullValueHandling.Ignore;
            serializeSettings.Converters.Add(new StringEnumConverter());
            serializeSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();

            // Both sides use the same settings so names line up; because nulls are omitted, a
            // property set to null appears as a removal.
            var beforeToken = JsonConvert.SerializeObject(before, serializeSettings);
            var afterToken = JToken.Parse(JsonConvert.SerializeObject(after, serializeSettings));
            PatchDocument diff = new JsonDiffer().Diff(JToken.Parse(beforeToken), afterToken, false);

            var keyPaths = new List<String>();
            keyPaths.AddRange(diff.Operations.Select(x => x.Path.ToString()).Where(x => string.Compare(x, "/rev") != 0).ToList());
          
            return keyPaths;
        }

     
        /// <summary>
        /// A before that is not a Job becomes null through the as cast and is therefore reported as
        /// an Add of after.
        /// </summary>
        public static List<JobChange> MakeChangeFrom(this RenderServiceDocument after, RenderServiceDocument before)
        {
            var job = after as Job;

            if (job != null)
                return MakeChangeFrom(job, before as Job);
            
            return new List<JobChange>();
            
        }


        /// <summary>
        /// Null from MakeChangesFromPatchDoc becomes an empty list. Otherwise /rev entries are
        /// filtered out, so an edit that touched only the revision also ends as an empty list.
        /// </summary>
        public static List<JobChange> MakeChangeFrom(this Job after, Job before)
        {
            if (before == null)
                return MakeAddChangeFrom(after);

            var changes = MakeChangesFromPatchDoc(before, after);
            if (changes != null)
                return changes.Where(x => string.Compare(x.keyPath, "/rev") != 0).ToList();

            return new List<JobChange> { };
        }

        public static List<JobChange> MakeAddChangeFrom(this Job job)
        {
            return MakeAddChangeFrom(job as RenderServiceDocument);
        }

        public static List<JobChange> MakeRemoveChangeFrom(this RenderServiceDocument doc)
        {
            var job = doc as Job;

            if (job != null)
                return MakeRemoveChangeFrom(job);
            else
                return new List<JobChange>();
        }

        /// <summary>
        /// A remove is one entry stamped with the current UTC time, with no key path or value.
        /// </summary>
        static List<JobChange> MakeRemoveChangeFrom(this Job job)
        {
            var changes = new List<JobChange>();

            changes.Add(new JobChange()
            {
                id = job.id,
                dataTime = DateTime.UtcNow,
                changeEvent = ChangeEvent.Remove
            });

            return changes;
        }

        static List<JobChange> MakeAddChangeFrom(RenderServiceDocument doc)
        {
            var changes = new List<JobChange>();

            // The timestamp is the document's modified time, or the current UTC time when that is
            // null.
            changes.Add(new JobChange() { changeEvent = ChangeEvent.Add, id = doc.id, dataTime = doc.modified ?? DateTime.UtcNow});
        
            return changes;
        }

        /// <summary>
        /// Every kept entry shares the after document's id and timestamp. Add and replace entries
        /// carry the new value as text, while remove entries carry none. The method returns null,
        /// not an empty list, when nothing is kept.
        /// </summary>
        static List<JobChange> MakeChangesFromPatchDoc(RenderServiceDocument before, RenderServiceDocument after)
        {
            var serializeSettings = new JsonSerializerSettings();
            serializeSettings.NullValueHandling = NullValueHandling.Ignore;
            serializeSettings.Converters.Add(new StringEnumConverter());
            serializeSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();

            var beforeToken = JsonConvert.SerializeObject(before, serializeSettings);
            var afterToken = JToken.Parse(JsonConvert.SerializeObject(after, serializeSettings));
            PatchDocument diff = new JsonDiffer().Diff(JToken.Parse(beforeToken), afterToken, false);
         
            var jobTime = after.modified ?? DateTime.UtcNow;
            var jobId = after.id;

            List<JobChange> jobChanges = null;
            if (diff.Operations.Any())
            {
                foreach (var op in diff.Operations)
                {
                    var change = new JobChange()
                    {
                        id = jobId,
                        keyPath = op.Path.ToString(),
                        dataTime = jobTime
                    };

                    // GetType is compared exactly, so any other operation type, including a
                    // subclass of these three, reaches the continue below.
                    if (op.GetType() == typeof(AddOperation))
                    {
                      
                        change.changeEvent = ChangeEvent.Add;
                        var value = (op as AddOperation).Value;
                        change.value = value.ToString();
                                              
                    }
                    else if (op.GetType() == typeof(ReplaceOperation))
                    {
                        change.changeEvent = ChangeEvent.Update;
                        var value = (op as ReplaceOperation).Value;
                        change.value = value.ToString();
                    }
                    else if (op.GetType() == typeof(RemoveOperation))
                    {
                        change.changeEvent = ChangeEvent.Remove;
                    }
                    else
                        continue;

                    // The list is created only for the first kept operation, which is why the
                    // method can return null.
                    jobChanges = jobChanges ?? new List<JobChange>();

                    jobChanges.Add(change);
                        
                }
            }
            
            return jobChanges;
        }

   
        /// <summary>
        /// Lowercases the character after each slash, so /Status/Code becomes /status/code. The
        /// loop condition i + 1 &lt; length keeps a trailing slash from indexing past the end.
        /// </summary>
        private static string ToCamelCase(string x)
        {
            int length = x.Length;
            var c = x.ToCharArray();
            for (int i = 0; i + 1 < length; i++)
            {
                if (c[i] == '/')
                    c[i + 1] = Char.ToLower(c[i + 1]);
            }
            return new string(c);
        }


    }
}
