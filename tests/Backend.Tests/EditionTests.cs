/*
 * Runs the built Console and WindowsService editions as separate processes, each from a temporary
 * folder that Install prepares. It checks them through out.log, their settings files, their SQLite
 * database and what StandIn recorded. Install copies the build output and deletes any leftover
 * user settings, settings backup and database. It then rewrites appsettings.json and
 * appsettings.internal.json to point at StandIn. WaitForConnection and WaitForLog poll every 200
 * ms, up to 150 times (about 30 s), before throwing TimeoutException. DeviceTests uses all three
 * helpers. Each process is ended with SIGTERM through kill.
 */
using System.Diagnostics;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Data.Sqlite;

namespace Backend.Tests;

/// <summary>
/// Both editions started as a user starts them, from a folder of their own, against the stand-in.
/// </summary>
public class EditionTests
{
    [Theory]
    [InlineData("Application.Console", "Application.Console.dll")]
    [InlineData("Application.WindowsService", "Application.WindowsService.dll")]
    public async Task StartsConnectsAndStopsOnSigterm(string project, string dll)
    {
        using var standIn = new StandIn();
        var folder = Install(standIn, project, categories: [1]);
        using var process = StandIn.Start(Path.Combine(folder, dll), "", folder, Path.Combine(folder, "out.log"));

        var connections = await WaitForConnection(standIn);
        // The category list that Install wrote reaches the hub as the CategoryIds query value.
        Assert.Equal("1", (string?)connections[0]!["query"]!["CategoryIds"]);
        // Install deleted this file, so the edition must have created it.
        Assert.True(File.Exists(Path.Combine(folder, "appsettings.user.json")));
        await WaitForLog(folder, "ABS database initialized");
        // All three tables must exist once the edition logs that its database is initialized.
        using (var db = new SqliteConnection($"Data Source={Path.Combine(folder, "cyvozo.db")}"))
        {
            db.Open();
            using var command = new SqliteCommand("SELECT name FROM sqlite_master WHERE type = 'table' AND name IN ('settings', 'BroadcastStatus', 'BroadcastCameraStatus')", db);
            using var reader = command.ExecuteReader();
            var tables = 0;
            while (reader.Read()) tables++;
            Assert.Equal(3, tables);
        }

        // The start-up handler has refreshed the customer, reported the version and stored the
        // customer in the settings.
        var hubApi = await standIn.WaitFor("hubapi", r => r.Count == 2);
        Assert.Equal(["find-by-hostname", "abs-version"], hubApi.Select(x => (string?)x!["name"]));
        // The version report is the second hub API call, made after the customer lookup.
        Assert.Equal("1.0.0.0", (string?)hubApi[1]!["data"]!["absVersion"]);
        await WaitForLog(folder, "Successfully reported ABS version");
        var customer = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "appsettings.json")))!["ConnectionOptions"]!["CustomerInfo"]!;
        // This is the customer GUID from StandIn's seed, now stored in the edition's own settings.
        Assert.Equal("6f1c2a4e-3b7d-4c1e-9a55-0d2b7e9f1a01", (string?)customer["CustomerGuid"]);
        // The host takes the signals over once it runs its services.
        await WaitForLog(folder, "Screen saver control");

        Process.Start("kill", $"-TERM {process.Id}")!.WaitForExit();
        Assert.True(process.WaitForExit(30000));
        // Waits for the rest of the output as well.
        process.WaitForExit();
        // An exit code of zero after SIGTERM means the shutdown path ran to the end.
        Assert.Equal(0, process.ExitCode);
        var log = File.ReadAllText(Path.Combine(folder, "out.log"));
        Assert.Contains("ABS is stopping: stopping background services", log);
        Assert.Contains("ABS is shutting down", log);
    }

    [Fact]
    public async Task CustomerIsWrittenIntoSettingsWithComments()
    {
        // The quotes in the name check that the written settings escape them.
        using var standIn = new StandIn(seed => seed["customerInfo"]!["customerName"] = "The \"Example\" Municipality");
        var folder = Install(standIn, "Application.Console", categories: [1]);
        // A comment, which only the text fallback writes around, and a stored customer that further
        // settings follow.
        var path = Path.Combine(folder, "appsettings.json");
        // The file is re-indented so the ConnectionOptions pattern matches, then a line comment
        // and a CustomerInfo with an empty GUID are inserted as its first member.
        var text = JsonNode.Parse(File.ReadAllText(path))!.ToJsonString(new() { WriteIndented = true });
        File.WriteAllText(path, text.Replace("\"ConnectionOptions\": {", "\"ConnectionOptions\": {\n    // from the hub API\n    \"CustomerInfo\": {\n      \"CustomerGuid\": \"\"\n    },"));
        using var process = StandIn.Start(Path.Combine(folder, "Application.Console.dll"), "", folder, Path.Combine(folder, "out.log"));
        try
        {
            // This log line shows that the customer was written through the text path rather than
            // as parsed JSON.
            await WaitForLog(folder, "Successfully updated customer info using direct file manipulation");
        }
        finally
        {
            Process.Start("kill", $"-TERM {process.Id}")!.WaitForExit();
            // Here the wait has no timeout, so it also waits for the output to finish before the
            // file is read.
            process.WaitForExit();
        }

        // System.Text.Json rejects comments by default, and the file still holds the inserted one.
        var settings = JsonNode.Parse(File.ReadAllText(path), documentOptions: new() { CommentHandling = JsonCommentHandling.Skip })!["ConnectionOptions"]!;
        Assert.Equal("The \"Example\" Municipality", (string?)settings["CustomerInfo"]!["CustomerName"]);
        // BaseAddress comes after CustomerInfo, so its surviving shows the rewrite left the
        // following settings intact.
        Assert.Equal(standIn.BaseAddress, (string?)settings["BaseAddress"]);
    }

    [Fact]
    public async Task WithoutCategoryDoesNotStart()
    {
        using var standIn = new StandIn();
        var folder = Install(standIn, "Application.Console", categories: []);
        using var process = StandIn.Start(Path.Combine(folder, "Application.Console.dll"), "", folder, Path.Combine(folder, "out.log"));

        // Without a category, the edition must exit on its own within 30 s, log the failure and
        // never connect to the hub.
        Assert.True(process.WaitForExit(30000));
        process.WaitForExit();
        var log = File.ReadAllText(Path.Combine(folder, "out.log"));
        Assert.Contains("at least one category must be configured", log);
        Assert.Contains("Application startup failed", log);
        Assert.Empty((await standIn.Control.GetFromJsonAsync<JsonArray>("/control/connections"))!);
    }

    /// <summary>
    /// Copies an edition's output to a folder of its own, its settings pointed at the stand-in and
    /// changed as more says.
    /// </summary>
    internal static string Install(StandIn standIn, string project, int[] categories, Dictionary<string, string?>? more = null)
    {
        // Only the directory of the built file is used; everything in it is copied.
        var source = Path.GetDirectoryName(StandIn.Built(project, "x"))!;
        var folder = Directory.CreateTempSubdirectory("abs-").FullName;
        foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(folder, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }

        // File.Delete does nothing for a missing file, so this holds whether or not the build left
        // these behind.
        foreach (var name in new[] { "appsettings.user.json", "appsettings.json.backup", "cyvozo.db" })
        {
            File.Delete(Path.Combine(folder, name));
        }

        var settings = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "appsettings.json")))!;
        // Settings bind from strings, so every value is written as one.
        foreach (var (key, value) in standIn.Settings.Where(s => !s.Key.Contains("CategoryIds") && !s.Key.Contains("HubApi")).Concat(more ?? new()))
        {
            // A key such as ConnectionOptions:AutomaticCameraController:CameraController:CameraUri
            // walks down to CameraController and sets CameraUri. Every part but the last must
            // already exist in the file.
            var path = key.Split(':');
            var node = settings;
            foreach (var part in path[..^1]) node = node[part]!;
            node[path[^1]] = value;
        }

        // The ids are written as JSON numbers. An empty array is what WithoutCategoryDoesNotStart
        // relies on.
        settings["ConnectionOptions"]!["CategoryIds"] = new JsonArray(categories.Select(c => (JsonNode)c).ToArray());
        File.WriteAllText(Path.Combine(folder, "appsettings.json"), settings.ToJsonString());
        var internalSettings = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "appsettings.internal.json")))!;
        // The hub API address lives in the internal settings file, not in appsettings.json.
        internalSettings["ConnectionOptions"]!["HubApi"]!["BaseAddress"] = standIn.BaseAddress;
        File.WriteAllText(Path.Combine(folder, "appsettings.internal.json"), internalSettings.ToJsonString());
        return folder;
    }

    internal static async Task<JsonArray> WaitForConnection(StandIn standIn)
    {
        for (var i = 0; i < 150; i++)
        {
            var connections = (await standIn.Control.GetFromJsonAsync<JsonArray>("/control/connections"))!;
            // Only the first recorded connection counts, and only once StandIn marks it as
            // streaming.
            if (connections.Count > 0 && (bool)connections[0]!["streaming"]!)
            {
                return connections;
            }

            await Task.Delay(200);
        }

        throw new TimeoutException("The backend did not connect to the hub.");
    }

    internal static async Task WaitForLog(string folder, string text, int times = 1)
    {
        for (var i = 0; i < 150; i++)
        {
            // A text found n times splits the log into n + 1 pieces, so times = 2 needs at least
            // two occurrences. The whole file is read again on every poll.
            if (File.ReadAllText(Path.Combine(folder, "out.log")).Split(text).Length > times)
            {
                return;
            }

            await Task.Delay(200);
        }

        throw new TimeoutException($"The backend did not log \"{text}\" {times} time(s).");
    }
}
