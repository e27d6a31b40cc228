/*
 * Checks the patch service against the configuration model and against raw JSON. Operations in one
 * patch run one after another, so later ones see what earlier ones wrote. A member that is null
 * can still be the target of a replace. A patch that fails a test op, or that points under a
 * missing parent, is refused with InvalidArg.
 */
using System.Text.Json;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging.Abstractions;

namespace Common.Tests;

// EH.Common JsonPatchService: the PATCH endpoints apply RFC 6902 patches to the stored model.
public class JsonPatchServiceTests
{
    /// <summary>
    /// Built with a no-op logger; xUnit constructs the class anew for each test, so no service
    /// state carries over between tests.
    /// </summary>
    readonly IJsonPatchService svc = new JsonPatchService(NullLogger<JsonPatchService>.Instance);

    [Fact]
    public void Patch_operations_are_applied_in_order_to_the_model()
    {
        var model = new ConfigurationResource { id = "c1", classId = "old", keys = null };
        var patch = JsonDocument.Parse("""
            [{"op":"replace","path":"/classId","value":"new"},
             {"op":"add","path":"/environment","value":"dev"},
             {"op":"copy","from":"/environment","path":"/user"}]
            """).RootElement;

        // The copy reads /environment, which exists only after the add just before it, so this
        // passes only if the operations run in list order.
        var patched = svc.ApplyJsonPatch(model, patch);

        Assert.Equal("c1", patched.id);
        Assert.Equal("new", patched.classId);
        Assert.Equal("dev", patched.workspace);
        Assert.Equal("dev", patched.user);
    }

    [Fact]
    public void Member_that_is_null_in_the_model_can_be_replaced()
    {
        var model = new ConfigurationResource { id = "c1", classId = null };
        var patch = JsonDocument.Parse("""[{"op":"replace","path":"/classId","value":"new"}]""").RootElement;

        Assert.Equal("new", svc.ApplyJsonPatch(model, patch).classId);
    }

    [Theory]
    [InlineData("""[{"op":"test","path":"/rev","value":"2-b"},{"op":"replace","path":"/rev","value":"3-c"}]""")]
    [InlineData("""[{"op":"replace","path":"/missing/x","value":1}]""")]
    public void Patch_that_cannot_be_applied_is_refused(string patchJson)
    {
        // The string overload patches raw JSON. In the first case the test op expects rev 2-b
        // while the document holds 1-a, so the replace after it never runs. In the second case the
        // replace targets a path under /missing, which has no parent.
        var ex = Assert.Throws<EHubException>(() => svc.ApplyJsonPatch("""{"rev":"1-a"}""", JsonDocument.Parse(patchJson).RootElement));
        Assert.Equal(EHubError.InvalidArg, ex.Error);
    }
}
