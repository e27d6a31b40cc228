/*
 * Runs the port configuration tool in a child dotnet process against a temp folder that the
 * constructor seeds with appsettings.json files for ten Kestrel endpoints, then reads the
 * rewritten files and the tool's output. xUnit makes a new instance per test, so each test gets
 * its own folder, removed by Dispose. ProgramData points the tool at that folder, and
 * NETSH_EXCLUDED_PORTS names a ranges file inside it that tests write to simulate taken ports.
 */
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PortConfig.Tests;

/// <summary>
/// Runs the built port configuration tool as a user would, with the netsh stand-in on PATH and
/// ProgramData pointed at a temp folder.
/// </summary>
public class PortConfigTests : IDisposable
{
    /// <summary>
    /// Offsets 0 to 9 are contiguous; Api Gateway has both schemes, so nine folders hold ten
    /// endpoints, seeded at 1224 + offset, which puts Queue Service Https at 1233.
    /// </summary>
    private static readonly (string folder, string scheme, int offset)[] Endpoints =
    {
        ("Render Service", "Https", 0), ("Asset Store", "Http", 1), ("Message Service", "Http", 2),
        ("Config Store", "Http", 3), ("Application Host", "Http", 4), ("Api Gateway", "Http", 5),
        ("Api Gateway", "Https", 6), ("Identity Service", "Https", 7), ("Asset Admin Engine", "Https", 8),
        ("Queue Service", "Https", 9),
    };

    private readonly string root = Directory.CreateTempSubdirectory("portconfig").FullName;
    private string Hub => Path.Combine(root, "IxmeZo", "Chorus Hub");
    private string Ranges => Path.Combine(root, "ranges");

    public PortConfigTests()
    {
        foreach (var group in Endpoints.GroupBy(e => e.folder))
        {
            var endPoints = new JObject(group.Select(e => new JProperty(e.scheme, new JObject(new JProperty("Url", $"{e.scheme.ToLower()}://127.0.0.1:{1224 + e.offset}")))));
            Directory.CreateDirectory(Path.Combine(Hub, group.Key));
            File.WriteAllText(Path.Combine(Hub, group.Key, "appsettings.json"), new JObject(new JProperty("Kestrel", new JObject(new JProperty("EndPoints", endPoints)))).ToString());
        }
    }

    public void Dispose() => Directory.Delete(root, true);

    private (int code, string output) Run(params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ChorusHubPortConfig.dll"));
        foreach (var arg in args) start.ArgumentList.Add(arg);
        start.Environment["ProgramData"] = root;
        start.Environment["NETSH_EXCLUDED_PORTS"] = Ranges;
        var stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/netsh"));
        // Prepending the stubs folder makes its netsh the one the tool finds first.
        start.Environment["PATH"] = stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
        using var process = Process.Start(start)!;
        var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
    }

    private int PortOf(string folder, string scheme)
        => new Uri((string)JObject.Parse(File.ReadAllText(Path.Combine(Hub, folder, "appsettings.json")))["Kestrel"]!["EndPoints"]![scheme]!["Url"]!).Port;

    [Fact]
    public void ReserveRewritesEverySettingsFileAndShowPrintsIt()
    {
        var (code, _) = Run("reserve", "--start-port", "2224");

        Assert.Equal(0, code);
        foreach (var (folder, scheme, offset) in Endpoints)
            Assert.Equal(2224 + offset, PortOf(folder, scheme));
        var show = Run("show").output;
        // Ten ports from 2224 end at 2233.
        Assert.Contains("2224        2233", show);
        Assert.Contains("\"startPort\": 2224", show);
        Assert.Contains("\"numPorts\": 10", show);
    }

    [Fact]
    public void DeleteRemovesTheReservation()
    {
        Run("reserve", "--start-port", "2224");

        Assert.Equal(0, Run("delete").code);
        Assert.False(File.Exists(Path.Combine(Hub, "PortConfig", "ReservedPorts.json")));
        // Deleting the reservation leaves the ranges file present but empty.
        Assert.Equal("", File.ReadAllText(Ranges));
        Assert.Contains("None", Run("show").output);
    }

    [Fact]
    public void AClashFailsWithoutAutoRetryAndMovesOnWithIt()
    {
        // This recorded range overlaps the requested 2224 to 2233.
        File.WriteAllText(Ranges, "2220 10\n");

        Assert.Equal(2, Run("reserve", "--start-port", "2224").code);
        // Exit code 2 and the seeded 1233 show nothing was rewritten.
        Assert.Equal(1233, PortOf("Queue Service", "Https"));

        Assert.Equal(0, Run("reserve", "--start-port", "2224", "--auto-retry").code);
        // With --auto-retry the reservation is expected to start at 2324, 100 above the request,
        // so Queue Service Https gets 2324 + 9.
        Assert.Equal(2324 + 9, PortOf("Queue Service", "Https"));
    }

    [Fact]
    public void AutoRetryThatFindsNoFreeRangeRecordsAndAppliesNothing()
    {
        // 65000 + 536 = 65536, so the recorded range covers 65000 up to the last port, 65535.
        File.WriteAllText(Ranges, "65000 536\n");

        Assert.Equal(2, Run("reserve", "--start-port", "65000", "--auto-retry").code);
        // A failed retry writes no ReservedPorts.json and leaves the settings at their seeds.
        Assert.False(File.Exists(Path.Combine(Hub, "PortConfig", "ReservedPorts.json")));
        Assert.Equal(1233, PortOf("Queue Service", "Https"));
    }
}
