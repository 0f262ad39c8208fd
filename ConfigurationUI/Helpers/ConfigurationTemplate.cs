using Application.Common.Models;

namespace ConfigurationUI.Helpers;

/// <summary>
/// A kind of installation the quick setup offers, with the settings it turns on or off. Custom
/// has no template and changes nothing.
/// </summary>
public class ConfigurationTemplate
{
    /// <summary>Basic recording and streaming without advanced features.</summary>
    public static readonly ConfigurationTemplate Basic = new("Basic", automaticCamera: false, automaticMicrophones: false, ndi: false, notifications: false);

    /// <summary>Religious services with automatic camera control and NDI support.</summary>
    public static readonly ConfigurationTemplate Church = new("Church", automaticCamera: true, automaticMicrophones: false, ndi: true, notifications: false);

    /// <summary>Public meetings and council sessions: the seat with the floor gets camera and microphone.</summary>
    public static readonly ConfigurationTemplate Municipal = new("Municipal", automaticCamera: true, automaticMicrophones: true, ndi: false, notifications: true);

    private ConfigurationTemplate(string name, bool automaticCamera, bool automaticMicrophones, bool ndi, bool notifications)
    {
        Name = name;
        AutomaticCamera = automaticCamera;
        AutomaticMicrophones = automaticMicrophones;
        Ndi = ndi;
        Notifications = notifications;
    }

    public string Name { get; }

    public bool AutomaticCamera { get; }

    public bool AutomaticMicrophones { get; }

    public bool Ndi { get; }

    public bool Notifications { get; }

    public static ConfigurationTemplate? GetSelectedTemplate(bool basic, bool church, bool municipal, bool custom) =>
        basic ? Basic : church ? Church : municipal ? Municipal : null;

    /// <summary>Sets the template's choices on the options given.</summary>
    public static void ApplyTemplate(ConfigurationTemplate template, ConnectionOptions connectionOptions, NDIApi ndiApi, CommunicationApi communicationApi, PublisherOptions publisherOptions)
    {
        var controller = connectionOptions.AutomaticCameraController;
        controller.AutomaticCameraEnabled = template.AutomaticCamera;
        controller.CameraController.CameraEnabled = template.AutomaticCamera;
        controller.AutomaticMicrophoneEnabled = template.AutomaticMicrophones;
        controller.AudioController.AudioEnabled = template.AutomaticMicrophones;
        ndiApi.Enabled = template.Ndi;
        communicationApi.Enabled = template.Notifications;
    }
}
