/*
 * Points EHServiceUtil's static ProgramData folder at a unique temp directory for one test and
 * restores it on disposal. It also has helpers that drop per-service files there and build Kestrel
 * endpoint JSON.
 */
using EHServiceUtility;
using Xunit;

namespace ServiceUtility.Tests;

/// <summary>
/// Tests that use TempProgramData join this collection so they run one at a time, because they
/// share one static folder.
/// </summary>
[CollectionDefinition("ProgramData", DisableParallelization = true)]
public class ProgramDataCollection { }

/// <summary>Points EHServiceUtil's ProgramData folder at a fresh temp folder for one test.</summary>
public sealed class TempProgramData : IDisposable
{
    /// <summary>
    /// This field initializer runs before the constructor overwrites the static, so Dispose can put
    /// the old folder back.
    /// </summary>
    private readonly string saved = EHServiceUtil.ProgramDataFolder;

    public string Root { get; } = Path.Combine(Path.GetTempPath(), "ehsu-" + Guid.NewGuid().ToString("N"));

    public TempProgramData()
    {
        Directory.CreateDirectory(Root);
        EHServiceUtil.ProgramDataFolder = Root;
    }

    public string Write(serviceEnum service, string fileName, string text)
    {
        // The service folder is resolved under the redirected root, so this relies on
        // ProgramDataFolder already pointing at Root.
        var dir = EHServiceUtil.GetProgramDataServiceFolder(service);
        Directory.CreateDirectory(dir);
        var path = Path.Combine(dir, fileName);
        File.WriteAllText(path, text);
        return path;
    }

    public static string Kestrel(string? http, string? https, int? version = null) =>
        "{" + (version is null ? "" : $"\"Version\": {version},") +
        "\"Kestrel\": {\"EndPoints\": {" +
        string.Join(",", new[] { http is null ? null : $"\"Http\": {{\"Url\": \"{http}\"}}", https is null ? null : $"\"Https\": {{\"Url\": \"{https}\"}}" }.Where(x => x != null)) +
        "}}}";

    public void Dispose()
    {
        EHServiceUtil.ProgramDataFolder = saved;
        // Deletion failures are swallowed so that leftover files cannot fail a test after its
        // assertions pass.
        try { Directory.Delete(Root, true); } catch { }
    }
}
