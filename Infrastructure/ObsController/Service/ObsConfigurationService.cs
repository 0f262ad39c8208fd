/*
 * Prepares a camera's portable OBS install before launch by writing five files under its config
 * folder. global.ini selects the profile and scene collection, and the websocket plugin's
 * config.json opens the port. The profile's basic.ini, streamEncoder.json and service.json set
 * output, encoder and RTMP target, and the scene collection carries the capture device. Values
 * come from the StreamSource and the current Obs options, with the capture device resolved through
 * IAudioDeviceService. Each file is read, changed and written back whole, creating missing folders
 * and files. The writes run in a fixed order and stop at the first exception, leaving earlier
 * files already written.
 */
using Application.Common.Models;
using Domain.Constants;
using Domain.Entities;
using Infrastructure.ObsController.Interfaces;
using Infrastructure.ObsController.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Infrastructure.ObsController.Service;

/// <summary>
/// Writes what the portable OBS install of a camera needs before OBS starts, under
/// &lt;root&gt;/config/obs-studio: the websocket server, the profile "ABS" (recording, output,
/// encoder and stream service) and the scene collection "ABS" with the camera's capture device.
/// Existing files are updated, so settings ABS does not manage stay as they are.
/// </summary>
public class ObsConfigurationService : IObsConfigurationService
{
    /// <summary>
    /// Serves as the profile name, its folder, the scene collection name and its file name, so
    /// global.ini's references match the written paths.
    /// </summary>
    private const string Name = "ABS";

    /// <summary>
    /// Null properties are skipped so model fields left unset are not written as null into OBS's
    /// files.
    /// </summary>
    private static readonly JsonSerializer Serializer = new() { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.Indented };

    private readonly IOptionsMonitor<ConnectionOptions> options;
    private readonly IAudioDeviceService audioDeviceService;
    private readonly ILogger<ObsConfigurationService> logger;

    public ObsConfigurationService(IOptionsMonitor<ConnectionOptions> options, IAudioDeviceService audioDeviceService, ILogger<ObsConfigurationService> logger)
    {
        this.options = options;
        this.audioDeviceService = audioDeviceService;
        this.logger = logger;
    }

    public async Task WriteConfiguration(StreamSource streamSource, CancellationToken cancellationToken)
    {
        // A camera whose OBS is not a portable install is refused before any file is touched,
        // since its configuration would not live under RootFolder.
        if (!streamSource.RootFolderValid)
        {
            throw new InvalidOperationException($"OBS of camera {streamSource.Name} is not a portable install: {streamSource.OBSFilename}");
        }

        // Options are read per call, so a changed password or device applies at the next write.
        var obs = options.CurrentValue.Obs;
        var config = Path.Combine(streamSource.RootFolder, "config", "obs-studio");
        var profile = Path.Combine(config, "basic", "profiles", Name);
        logger.LogInformation("Writing the OBS configuration of camera {Name} under {Folder}", streamSource.Name, config);

        UpdateIni(Path.Combine(config, "global.ini"), new()
        {
            ["Basic"] = new() { ["Profile"] = Name, ["ProfileDir"] = Name, ["SceneCollection"] = Name, ["SceneCollectionFile"] = Name },
            ["BasicWindow"] = new()
            {
                ["RecordWhenStreaming"] = Flag(streamSource.OBSRecordWhenStreaming),
                ["KeepRecordingWhenStreamStops"] = Flag(streamSource.OBSKeepRecordingWhenStreamStops),
            },
        });

        // Only these keys are set; other keys of an existing plugin config stay.
        UpdateJson(Path.Combine(config, "plugin_config", "obs-websocket", "config.json"), websocket =>
        {
            websocket["first_load"] = false;
            websocket["server_enabled"] = streamSource.OBSWebsocketServerEnabled;
            websocket["server_port"] = streamSource.OBSPort;
            websocket["auth_required"] = streamSource.OBSWebsocketAuthRequired;
            // The password comes from the shared options, not the camera, so every instance
            // written gets the same one.
            websocket["server_password"] = obs.WebsocketPassword;
            websocket["debug_enabled"] = streamSource.OBSWebsocketDebugEnabled;
            websocket["alerts_enabled"] = streamSource.OBSWebsocketAlertsEnabled;
        });

        // A missing recording folder is written as an empty value.
        UpdateIni(Path.Combine(profile, "basic.ini"), new()
        {
            ["General"] = new() { ["Name"] = Name },
            ["Output"] = new() { ["Mode"] = "Advanced" },
            ["AdvOut"] = new()
            {
                ["Encoder"] = "obs_x264",
                ["RecType"] = "Standard",
                ["RecEncoder"] = "none",
                ["RecFilePath"] = streamSource.OBSRecordingFolder ?? "",
                ["RecFormat2"] = streamSource.OBSRecordingFormat,
            },
            ["Video"] = new() { ["FPSType"] = "1", ["FPSInt"] = streamSource.OBSFramesPerSecond.ToString() },
        });

        UpdateJson(Path.Combine(profile, "streamEncoder.json"), encoder =>
        {
            encoder["rate_control"] = streamSource.OBSRateControl;
            encoder["bitrate"] = streamSource.OBSBitrate;
            encoder["keyint_sec"] = streamSource.OBSKeyFramesPerSecond;
        });

        // The customer's default server, by name, from the listed servers; else the customer's own.
        var customer = streamSource.Customer ?? new Customer();
        var server = streamSource.Servers?.FirstOrDefault(s => s.Name == customer.DefaultServerName)?.Url ?? customer.Server ?? "";
        // Unlike the other files, the whole settings object is replaced; use_auth is true only
        // when a username is set.
        UpdateJson(Path.Combine(profile, "service.json"), service =>
        {
            service["type"] = "rtmp_custom";
            service["settings"] = new JObject
            {
                ["server"] = $"{server.TrimEnd('/')}/{streamSource.WowzaApplication ?? customer.Application}",
                ["key"] = streamSource.Pubpoint,
                ["use_auth"] = !string.IsNullOrEmpty(customer.DefaultWowzaStreamingUsername),
                ["username"] = customer.DefaultWowzaStreamingUsername,
                ["password"] = customer.DefaultWowzaStreamingPassword,
            };
        });

        // The device is resolved before the scene collection is written, so a lookup failure
        // leaves the earlier files written and this one unchanged.
        WriteSceneCollection(Path.Combine(config, "basic", "scenes", Name + ".json"), await CaptureDeviceId(streamSource, obs));
    }

    /// <summary>
    /// The camera's own device, else the default one. With AutoFixDeviceId, a device that is not
    /// available is replaced by the device of the preferred name, of the fallback name, or the
    /// default device of this machine.
    /// </summary>
    private async Task<string> CaptureDeviceId(StreamSource streamSource, Obs obs)
    {
        // A camera's own entry is found by its exact name, with an empty name when it has none;
        // otherwise the default device applies.
        var device = obs.CameraAudioDevices.TryGetValue(streamSource.Name ?? "", out var cameraDevice) ? cameraDevice : obs.AudioDevice;
        var deviceId = device.PreferredDeviceId;
        // Availability is checked only with AutoFixDeviceId; without it the preferred id is kept
        // even if the device is gone. The search order is preferred name, fallback name, then the
        // machine's default; if all three fail, the original id stays.
        if (device.AutoFixDeviceId && (string.IsNullOrEmpty(deviceId) || !await audioDeviceService.IsDeviceAvailableAsync(deviceId)))
        {
            var found = await FindByName(device.PreferredDeviceName) ?? await FindByName(device.FallbackDeviceName) ?? await audioDeviceService.GetDefaultAudioDeviceAsync();
            if (found != null)
            {
                logger.LogWarning("Capture device {DeviceId} of camera {Name} is not available; using {DeviceName}", deviceId, streamSource.Name, found.DeviceName);
                deviceId = found.DeviceId;
            }
        }

        // With no id at all, OBS gets "default", the capture device id that selects the system
        // default device.
        return string.IsNullOrEmpty(deviceId) ? "default" : deviceId;
    }

    /// <summary>
    /// Empty names skip the lookup, so the service is never asked for an empty name.
    /// </summary>
    private async Task<AudioDeviceConfiguration?> FindByName(string name) =>
        string.IsNullOrEmpty(name) ? null : await audioDeviceService.FindDeviceByNameAsync(name);

    /// <summary>
    /// Sets the capture device of an existing collection, keeping the rest of it; a missing
    /// collection is created with the scenes ABS switches between.
    /// </summary>
    private static void WriteSceneCollection(string path, string deviceId)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        if (File.Exists(path))
        {
            var collection = JObject.Parse(File.ReadAllText(path));
            // An existing AuxAudioDevice1 is round-tripped through the model, so keys the model
            // lacks are dropped from that object; a collection without one gets a new capture
            // device.
            var device = collection["AuxAudioDevice1"]?.ToObject<AuxAudioDevice1>() ?? CaptureDevice();
            device.settings ??= new Settings();
            device.settings.device_id = deviceId;
            collection["AuxAudioDevice1"] = JObject.FromObject(device, Serializer);
            // Only this key changes; scenes and other sources of the existing file are kept.
            File.WriteAllText(path, collection.ToString());
            return;
        }

        // A new collection gets three empty scenes in this order, with the live scene current.
        var scenes = new[] { BroadcastStrings.BroadcastLiveScene, BroadcastStrings.BroadcastPauseScene, BroadcastStrings.BroadcastSpeakerScene };
        var captureDevice = CaptureDevice();
        captureDevice.settings.device_id = deviceId;
        var created = new ScenesConfiguration
        {
            name = Name,
            AuxAudioDevice1 = captureDevice,
            current_scene = BroadcastStrings.BroadcastLiveScene,
            current_program_scene = BroadcastStrings.BroadcastLiveScene,
            scene_order = scenes.Select(scene => new SceneOrder { name = scene }).ToList(),
            sources = scenes.Select(scene => new Source
            {
                name = scene,
                id = "scene",
                versioned_id = "scene",
                enabled = true,
                volume = 1.0,
                settings = new Settings { items = new List<Item>(), id_counter = 0, custom_size = false },
            }).ToList(),
            groups = new List<object>(),
            quick_transitions = new List<QuickTransition>(),
            transitions = new List<object>(),
            saved_projectors = new List<object>(),
            current_transition = "Fade",
            transition_duration = 300,
            modules = new Modules
            {
                scriptstool = new List<object>(),
                outputtimer = new OutputTimer(),
                autosceneswitcher = new AutoSceneSwitcher { interval = 300, switches = new List<object>() },
                captions = new Captions(),
            },
            version = 1,
        };
        // StreamWriter creates or overwrites the file.
        using var writer = new StreamWriter(path);
        Serializer.Serialize(writer, created);
    }

    /// <summary>
    /// A WASAPI input capture routed to every mixer track (255 sets the low eight bits), at full
    /// volume and centred balance; the caller fills in device_id.
    /// </summary>
    private static AuxAudioDevice1 CaptureDevice() => new()
    {
        name = "Mic/Aux",
        id = "wasapi_input_capture",
        versioned_id = "wasapi_input_capture",
        settings = new Settings(),
        enabled = true,
        mixers = 255,
        volume = 1.0,
        balance = 0.5,
    };

    /// <summary>
    /// OBS's INI files take lower-case true and false, unlike bool.ToString, which gives True and
    /// False.
    /// </summary>
    private static string Flag(bool value) => value ? "true" : "false";

    /// <summary>Sets keys of an INI file, keeping its other lines.</summary>
    private static void UpdateIni(string path, Dictionary<string, Dictionary<string, string>> values)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        var lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
        foreach (var section in values)
        {
            // Headers match after trimming; a missing section is appended at the end of the file.
            var start = lines.FindIndex(l => l.Trim() == $"[{section.Key}]");
            if (start < 0)
            {
                lines.Add($"[{section.Key}]");
                start = lines.Count - 1;
            }

            foreach (var value in section.Value)
            {
                // The section's end is found again for each key because inserts shift the lines;
                // e.g. with [Basic] at 0 and the next header at 3, a new key goes in at 3, just
                // before that header.
                var end = lines.FindIndex(start + 1, l => l.TrimStart().StartsWith("["));
                end = end < 0 ? lines.Count : end;
                // Keys are compared by the trimmed text before the first '=' and only inside the
                // section; only the first match is replaced, and any later line with the same key
                // stays.
                var at = lines.FindIndex(start + 1, end - start - 1, l => l.Split('=')[0].Trim() == value.Key);
                if (at >= 0)
                {
                    lines[at] = $"{value.Key}={value.Value}";
                }
                else
                {
                    lines.Insert(end, $"{value.Key}={value.Value}");
                }
            }
        }

        File.WriteAllLines(path, lines);
    }

    /// <summary>Changes a JSON file, keeping what the change does not touch.</summary>
    private static void UpdateJson(string path, Action<JObject> change)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        // A missing file starts as an empty object; text that is not valid JSON throws, and the
        // file is left as it was.
        var json = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        change(json);
        // JObject.ToString writes indented JSON.
        File.WriteAllText(path, json.ToString());
    }
}
