using System.Text.Json.Serialization;

namespace Application.Common.Models;

/// <summary>
/// The "ConnectionOptions" settings section. Every subsection starts filled, so a section missing
/// from the settings files reads as its defaults.
/// </summary>
public class ConnectionOptions
{
    /// <summary>The OVP backend, an absolute address without a trailing slash.</summary>
    public string BaseAddress { get; set; } = string.Empty;

    /// <summary>The path prefix of the OVP REST API, such as "/api".</summary>
    public string ApiPrefix { get; set; } = string.Empty;

    /// <summary>The path, under ApiPrefix, of the customer of this machine.</summary>
    public string CustomerQueryUrl { get; set; } = string.Empty;

    public int CacheTimeoutInMinutes { get; set; }

    public int BaseTimeoutInSeconds { get; set; }

    public bool AutoStartWindows { get; set; }

    /// <summary>The categories (sections) this backend handles.</summary>
    public int[] CategoryIds { get; set; } = [];

    /// <summary>The locations this backend handles; empty means all.</summary>
    public int[] LocationIds { get; set; } = [];

    public CredentialsOptions Credentials { get; set; } = new();

    public SignalROptions SignalR { get; set; } = new();

    /// <summary>Internal: from appsettings.internal.json, so the configuration tool does not write it.</summary>
    [JsonIgnore]
    public HubApiOptions HubApi { get; set; } = new();

    /// <summary>Written by the backend into appsettings.json, so the configuration tool does not write it.</summary>
    [JsonIgnore]
    public CustomerInfo CustomerInfo { get; set; } = new();

    public CheckInternetAccessOptions CheckInternetAccess { get; set; } = new();

    public AutomaticCameraControllerOptions AutomaticCameraController { get; set; } = new();

    public Obs Obs { get; set; } = new();

    public FileCleanerOptions FileCleaner { get; set; } = new();

    public OverlayOptions Overlay { get; set; } = new();
}

public class CredentialsOptions
{
    public string Username { get; set; } = string.Empty;

    public string Password { get; set; } = string.Empty;
}

public class SignalROptions
{
    public string Address { get; set; } = string.Empty;

    /// <summary>Internal: from appsettings.internal.json, so the configuration tool does not write it.</summary>
    [JsonIgnore]
    public string HubName { get; set; } = string.Empty;

    /// <summary>Zero or less retries without end.</summary>
    public int MaxRetryAttempts { get; set; }

    public int RetryDelayMilliseconds { get; set; }

    [JsonIgnore]
    public int TransportConnectTimeoutSeconds { get; set; }
}

public class HubApiOptions
{
    public bool Enabled { get; set; }

    public string Key { get; set; } = string.Empty;

    public string BaseAddress { get; set; } = string.Empty;
}

/// <summary>
/// The customer of this machine, as the hub API last reported it.
/// </summary>
public class CustomerInfo
{
    public string CustomerGuid { get; set; } = string.Empty;

    public int CustomerId { get; set; }

    public string? CustomerName { get; set; }

    public string? BaseAddress { get; set; }

    public string? ProductType { get; set; }

    public string? Version { get; set; }

    public string? CountryCode { get; set; }

    public bool IsInternal { get; set; }
}

public class CheckInternetAccessOptions
{
    public bool Enabled { get; set; }

    public int CheckEveryMinutes { get; set; }
}

public class AutomaticCameraControllerOptions
{
    public bool AutomaticCameraEnabled { get; set; }

    public bool AutomaticMicrophoneEnabled { get; set; }

    /// <summary>Seconds between the camera preset and the switch to the speaker scene.</summary>
    public int AutomaticCameraChangeDelay { get; set; }

    public CameraControllerOptions CameraController { get; set; } = new();

    public AudioControllerOptions AudioController { get; set; } = new();
}

public class CameraControllerOptions
{
    public bool CameraEnabled { get; set; }

    /// <summary>The seat camera that commands from the named pipe move.</summary>
    public string CameraUri { get; set; } = "http://192.168.1.177";
}

public class AudioControllerOptions
{
    public bool AudioEnabled { get; set; }

    public string MicrophoneControllerPassword { get; set; } = string.Empty;

    /// <summary>The microphone controller that commands from the named pipe reach.</summary>
    public string MicrophoneControllerUri { get; set; } = "http://192.168.1.219";
}

/// <summary>
/// How the video mixer is started and reached.
/// </summary>
public class Obs
{
    public string StartupArguments { get; set; } = string.Empty;

    public int WebsocketMaxRetries { get; set; }

    public int WebsocketRetryDelayInSeconds { get; set; }

    /// <summary>The password of the OBS websocket of a camera that requires authentication.</summary>
    public string WebsocketPassword { get; set; } = string.Empty;

    /// <summary>The capture device of every camera that has none of its own.</summary>
    public AudioDevice AudioDevice { get; set; } = new();

    /// <summary>The capture device of a camera, by camera name.</summary>
    public Dictionary<string, AudioDevice> CameraAudioDevices { get; set; } = new();
}

public class AudioDevice
{
    public string PreferredDeviceName { get; set; } = string.Empty;

    public string PreferredDeviceId { get; set; } = string.Empty;

    public string FallbackDeviceName { get; set; } = string.Empty;

    public bool AutoFixDeviceId { get; set; }

    public bool EnableHealthCheck { get; set; }
}

public class FileCleanerOptions
{
    public bool Enabled { get; set; }

    public string Crontab { get; set; } = string.Empty;
}

public class OverlayOptions
{
    public bool OverlayEnabled { get; set; }
}
