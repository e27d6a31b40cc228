using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace ServiceUtility.Tests;

/// <summary>CYLAREX.EDIUS.Hub: the Queue Service's engine holder and change paths.</summary>
public class EngineHolderTests
{
    [Fact]
    public async Task Engines_follow_their_jobs_and_are_dropped_with_the_last_one()
    {
        var holder = new EngineHolder(NullLogger<EngineHolder>.Instance);
        await holder.UpdateJobAsync(UpdateOperation.Update, "j1", "engineA", "q1");
        await holder.UpdateJobAsync(UpdateOperation.Update, "j2", "engineA", "q2");
        await holder.UpdateJobAsync(UpdateOperation.Update, "j3", "engineB", "q1");
        // Without an engine name the engine is found by the job id.
        holder.UpdateJob(UpdateOperation.Update, "j1", null, "q1");

        var engines = await holder.GetEngines();
        Assert.Equal(new[] { "j1", "j2" }, engines.Single(e => e.name == "engineA").jobContexts.Select(j => j.jobId));
        // The result is a copy: changing it leaves the holder alone.
        engines[0].jobContexts.Clear();
        Assert.Equal(2, (await holder.GetEngines()).Single(e => e.name == "engineA").jobContexts.Count);

        // Removing queue q1 drops engineB (its only job) and j1 from engineA.
        await holder.UpdateQueue(UpdateOperation.Remove, "q1");
        engines = await holder.GetEngines();
        Assert.Equal("engineA", Assert.Single(engines).name);
        Assert.Equal("j2", Assert.Single(engines[0].jobContexts).jobId);

        await holder.UpdateJobAsync(UpdateOperation.Remove, "j2", null);
        Assert.Empty(await holder.GetEngines());
        // Remove never creates an engine.
        await holder.UpdateJobAsync(UpdateOperation.Remove, "j9", "engineC");
        Assert.Empty(await holder.GetEngines());
    }

    [Fact]
    public void Json_pointers_list_the_changed_paths_but_not_the_revision()
    {
        var before = new Queue { id = "q1", rev = "1-a", name = "render", daysKeepHistory = 7 };
        var after = new Queue { id = "q1", rev = "2-b", name = "render", daysKeepHistory = 30 };

        Assert.Equal(new[] { "/daysKeepHistory" }, after.GetJsonPointers(before));
        Assert.Empty(new Queue { id = "q1", rev = "3-c", name = "render", daysKeepHistory = 30 }.GetJsonPointers(after));
    }
}
