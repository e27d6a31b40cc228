/*
 * Tests the EHServiceUtil and EHServerSideUtil lookups of ports, addresses and base URLs, along
 * with settings-file upgrade and reload, each against a throwaway ProgramData folder. Every test
 * opens a TempProgramData and writes per-service appsettings.json files through it. It then calls
 * the utility and checks the result against those files or, where a file or endpoint is absent,
 * against fixed defaults. All the tests repoint one static folder, so they sit in the ProgramData
 * collection and never run side by side.
 */
using EHServiceUtility;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace ServiceUtility.Tests;

[Collection("ProgramData")]
public class ServiceSettingsTests
{
    [Fact]
    public void Ports_come_from_the_services_settings_file_else_the_fixed_defaults()
    {
        using var pd = new TempProgramData();
        // Config gets only an Http endpoint, so the https lookup on Config further down has
        // nothing on disk and falls back.
        pd.Write(serviceEnum.Config, "appsettings.json", TempProgramData.Kestrel("http://127.0.0.1:5127", null));
        // Render's Http port 5000 is never asked for; only its Https endpoint is checked.
        pd.Write(serviceEnum.Render, "appsettings.json", TempProgramData.Kestrel("http://127.0.0.1:5000", "https://127.0.0.1:5124"));
        pd.Write(serviceEnum.Gateway, "appsettings.json", TempProgramData.Kestrel("http://127.0.0.1:5129", "https://127.0.0.1:5130"));

        // With no second argument the Http endpoint is read, which gives 5127 from the Config
        // file.
        Assert.Equal(5127, EHServiceUtil.GetServicePortSetting(serviceEnum.Config));
        Assert.Equal(5124, EHServiceUtil.GetServicePortSetting(serviceEnum.Render, true));
        Assert.Equal(5129, EHServiceUtil.GetServicePortSetting(serviceEnum.Gateway, false));
        Assert.Equal(5130, EHServiceUtil.GetServicePortSetting(serviceEnum.Gateway, true));
        // No file, or a file without the asked endpoint: the fixed port of EHServiceUtility.
        Assert.Equal(1225, EHServiceUtil.GetServicePortSetting(serviceEnum.Asset));
        // Config has a file but no Https endpoint, so 1227 is the default, not a value from disk.
        Assert.Equal(1227, EHServiceUtil.GetServicePortSetting(serviceEnum.Config, true));
        // No Queue or Identity file is written in this test, so both ports come from the defaults.
        Assert.Equal(1233, EHServiceUtil.GetServicePortSetting(serviceEnum.Queue, true));
        Assert.Equal(1231, EHServiceUtil.GetServicePortSetting(serviceEnum.Identity, true));
        // The address comes back as a packed uint rather than a string.
        Assert.Equal(0x0100007Fu, EHServiceUtil.GetServiceAddressSetting(serviceEnum.Config));
    }

    [Fact]
    public void Base_urls_use_the_services_own_port_inside_and_the_gateways_https_port_outside()
    {
        using var pd = new TempProgramData();
        pd.Write(serviceEnum.Config, "appsettings.json", TempProgramData.Kestrel("http://127.0.0.1:5127", null));
        pd.Write(serviceEnum.Gateway, "appsettings.json", TempProgramData.Kestrel("http://127.0.0.1:5129", "https://127.0.0.1:5130"));
        // The Queue Service listens on https only, as shipped.
        pd.Write(serviceEnum.Queue, "appsettings.json", TempProgramData.Kestrel(null, "https://127.0.0.1:5133"));

        // The default call uses Config's own endpoint, which is Http only, giving http on 5127;
        // the host is localhost, not the file's 127.0.0.1.
        Assert.Equal("http://localhost:5127/edius-hub/config/v1", EHServiceUtil.GetBaseUrl(serviceEnum.Config));
        // Passing false gives the outside URL: the gateway's https port 5130 with the same path.
        Assert.Equal("https://localhost:5130/edius-hub/config/v1", EHServiceUtil.GetBaseUrl(serviceEnum.Config, false));
        // No Render file exists here, so the inside https URL uses Render's fixed port 1224.
        Assert.Equal("https://localhost:1224/edius-hub/render/v1", EHServiceUtil.GetBaseUrl(serviceEnum.Render, true));
        // Identity is reached through the gateway's https port either way.
        Assert.Equal("https://localhost:5130/edius-hub/identity/v1", EHServiceUtil.GetBaseUrl(serviceEnum.Identity, true));
        // Queue's own https port 5133 is read from its https-only file.
        Assert.Equal("https://localhost:5133/edius-hub/queue/v1", EHServiceUtil.GetBaseUrl(serviceEnum.Queue, true));
        // Eds yields an empty string instead of a URL.
        Assert.Equal("", EHServiceUtil.GetBaseUrl(serviceEnum.Eds, true));
    }

    [Fact]
    public void A_newer_shipped_settings_file_replaces_the_stored_one_but_keeps_its_ports()
    {
        using var pd = new TempProgramData();
        // The stored file is Version 1 with ports 6001 and 6002; the shipped one below is Version
        // 2 with ports 1233 and 1234.
        var stored = pd.Write(serviceEnum.Queue, "appsettings.json", TempProgramData.Kestrel("http://127.0.0.1:6001", "https://127.0.0.1:6002", 1));
        var shipped = Path.Combine(pd.Root, "shipped.json");
        File.WriteAllText(shipped, TempProgramData.Kestrel("http://127.0.0.1:1233", "https://127.0.0.1:1234", 2));

        // The shipped source comes first and the stored target second.
        EHServerSideUtil.reWriteSettingJson(shipped, stored);

        // The ports still come from the stored file even though the shipped file carries 1233 and
        // 1234.
        Assert.Equal(6001, stored.getPortNumber().port);
        Assert.Equal(6002, stored.getPortNumber(true).port);
        Assert.Contains("\"Version\": 2", File.ReadAllText(stored));

        // An older shipped file leaves the stored one alone.
        File.WriteAllText(shipped, TempProgramData.Kestrel("http://127.0.0.1:1233", null, 1));
        // The stored file is now Version 2, so this Version 1 file counts as older and the https
        // port stays 6002.
        EHServerSideUtil.reWriteSettingJson(shipped, stored);
        Assert.Equal(6002, stored.getPortNumber(true).port);
    }

    [Fact]
    public void A_newer_shipped_file_without_a_certificate_still_replaces_a_stored_one_with_a_certificate()
    {
        using var pd = new TempProgramData();
        // The stored Https endpoint carries a Certificate path, while the shipped Https endpoint
        // has only a Url.
        var stored = pd.Write(serviceEnum.Queue, "appsettings.json",
            "{\"Version\": 1, \"Kestrel\": {\"EndPoints\": {\"Https\": {\"Url\": \"https://127.0.0.1:6002\", \"Certificate\": {\"Path\": \"hub.pfx\"}}}}}");
        var shipped = Path.Combine(pd.Root, "shipped.json");
        File.WriteAllText(shipped, TempProgramData.Kestrel(null, "https://127.0.0.1:1233", 2));

        EHServerSideUtil.reWriteSettingJson(shipped, stored);

        Assert.Contains("\"Version\": 2", File.ReadAllText(stored));
        // Port 6002 survives the replacement even though the shipped endpoint's shape differs.
        Assert.Equal(6002, stored.getPortNumber(true).port);
    }

    [Fact]
    public void The_server_settings_file_is_read_under_hubServer_and_reloaded_when_it_changes()
    {
        using var pd = new TempProgramData();
        // The server settings path is built from the redirected ProgramData root, so it lands
        // inside the temp folder.
        Assert.StartsWith(pd.Root, SettingsHelper.ServerSettingsFilePath);
        // SettingsDir for Config resolves to a fixed three-level path under the root.
        Assert.Equal(Path.Combine(pd.Root, "IxmeZo", "Chorus Hub", "Config Store"), SettingsHelper.SettingsDir(serviceEnum.Config));

        // The file does not exist yet when Build runs, so the key starts out unset.
        var config = SettingsHelper.AddServerSettingsFile(new ConfigurationBuilder()).Build();
        Assert.Null(config["hubServer:primaryServerId"]);

        // Writing the file after Build exercises the reload; the ':' in the key walks into the
        // nested hubServer object.
        File.WriteAllText(SettingsHelper.ServerSettingsFilePath, "{\"hubServer\": {\"primaryServerId\": \"A\"}}");
        // File-change reload is asynchronous, so this polls up to 100 times at 100 ms (about ten
        // seconds) and stops as soon as the value appears.
        for (var i = 0; i < 100 && config["hubServer:primaryServerId"] != "A"; i++)
        {
            Thread.Sleep(100);
        }
        Assert.Equal("A", config["hubServer:primaryServerId"]);
    }
}
