/*
 * Contract for preparing configuration models before create or update, each returning the
 * timestamp it applied.
 */
namespace CYLAREX.EDIUS.Hub
{
    using System;
    using CYLAREX.EDIUS.Hub.Models;

    public interface IModelService
    {
        public DateTime SetupNewModel<T>(T model, DateTime? created, string user);
        public DateTime MakeupModel<T>(T model, T sourceModel, DateTime? modified);
    }
}
