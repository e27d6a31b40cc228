/*
 * Contract for loading metadata schemas asynchronously from any number of directory paths into one
 * list.
 */
using CYLAREX.EDIUS.Hub.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    public interface IMetadataLoader
    {
        Task<List<MetadataSchema>> LoadSchema(params string[] dirPaths);
    }

}
