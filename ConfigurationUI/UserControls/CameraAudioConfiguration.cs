/*
 * Builds the audio tab's controls in code. They are a default-device selector with a health-check
 * box, and a table of camera rows, each with a name box, a device list and a remove button. Every
 * edit raises ConfigurationChanged so the host form learns of it. The form then reads
 * DefaultAudioDevice and CameraAudioDevices, which are rebuilt from the controls on each read
 * rather than stored. InitializeAsync copies the service's settings into the controls and loads
 * the device list that camera rows draw from, so it must run before those reads reflect saved
 * values. Without a service, both properties return null and InitializeAsync does nothing.
 */
using Application.Common.Models;
using ConfigurationUI.Services;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;

namespace ConfigurationUI.UserControls;

/// <summary>
/// The audio tab: the capture device OBS takes for every camera (an AudioDeviceSelector, with the
/// health check), and the cameras that take a device of their own, by camera name.
/// </summary>
public class CameraAudioConfiguration : UserControl
{
    /// <summary>
    /// Null under the designer constructor; the public members check it and then return null or do
    /// nothing.
    /// </summary>
    private readonly AudioDeviceConfigurationService? audioDeviceService;
    private readonly ILogger<CameraAudioConfiguration>? logger;
    private readonly AudioDeviceSelector defaultDevice;
    private readonly CheckBox chkHealthCheck = new() { Text = "Check the device's health", AutoSize = true, Location = new Point(12, 158) };
    private readonly TableLayoutPanel cameraRows = new() { ColumnCount = 3, AutoScroll = true, Location = new Point(12, 20), Size = new Size(400, 160) };
    /// <summary>
    /// Filled by InitializeAsync; each camera row copies its choices from this list when the row is
    /// created, so rows added while it is still empty get an empty device list.
    /// </summary>
    private List<AudioDeviceItem> devices = new();

    public event EventHandler? ConfigurationChanged;

    /// <summary>For the designer; without the service nothing is loaded.</summary>
    public CameraAudioConfiguration()
        : this(null, null, null)
    {
    }

    /// <param name="options">Not read: the tab shows the settings in memory that the form saves,
    /// through the service, not the ones last loaded from the files.</param>
    public CameraAudioConfiguration(AudioDeviceConfigurationService? audioDeviceService, ILogger<CameraAudioConfiguration>? logger, IOptionsMonitor<ConnectionOptions>? options)
    {
        this.audioDeviceService = audioDeviceService;
        this.logger = logger;
        // The designer gets a selector without a service; otherwise the selector shares this tab's
        // service, with its logging discarded.
        defaultDevice = audioDeviceService == null
            ? new AudioDeviceSelector()
            : new AudioDeviceSelector(audioDeviceService, NullLogger<AudioDeviceSelector>.Instance);
        defaultDevice.Location = new Point(12, 16);
        // The selector's and the check box's changes are forwarded as this tab's
        // ConfigurationChanged.
        defaultDevice.DeviceSelectionChanged += (s, e) => OnConfigurationChanged();
        chkHealthCheck.CheckedChanged += (s, e) => OnConfigurationChanged();

        var defaultGroup = new GroupBox { Text = "Default capture device", Location = new Point(3, 3), Size = new Size(430, 183) };
        defaultGroup.Controls.Add(defaultDevice);
        defaultGroup.Controls.Add(chkHealthCheck);

        var btnAddCamera = new Button { Text = "Add camera", Location = new Point(12, 190), Size = new Size(100, 27) };
        btnAddCamera.Click += (s, e) =>
        {
            AddCameraRow(string.Empty, null);
            OnConfigurationChanged();
        };
        // Three fixed columns mean each row holds exactly three controls, added in the order name,
        // device, remove; CameraRows reads the collection by that order.
        cameraRows.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
        cameraRows.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200));
        cameraRows.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
        var cameraGroup = new GroupBox { Text = "Capture device per camera (camera name)", Location = new Point(3, 192), Size = new Size(430, 225) };
        cameraGroup.Controls.Add(cameraRows);
        cameraGroup.Controls.Add(btnAddCamera);

        Controls.Add(defaultGroup);
        Controls.Add(cameraGroup);
        Size = new Size(440, 475);
    }

    /// <summary>The default device as chosen, or null before the devices were loaded.</summary>
    public AudioDevice? DefaultAudioDevice => audioDeviceService == null ? null : new AudioDevice
    {
        PreferredDeviceName = defaultDevice.SelectedDeviceName ?? string.Empty,
        PreferredDeviceId = defaultDevice.SelectedDeviceId ?? string.Empty,
        FallbackDeviceName = defaultDevice.FallbackDeviceName,
        AutoFixDeviceId = defaultDevice.AutoFixEnabled,
        EnableHealthCheck = chkHealthCheck.Checked,
    };

    /// <summary>The cameras with a name and a device, each device fixed up as the default one is.</summary>
    public Dictionary<string, AudioDevice>? CameraAudioDevices => audioDeviceService == null ? null : CameraRows()
        .Where(row => row.Name.Text.Trim().Length > 0 && row.Device.SelectedItem is AudioDeviceItem)
        .GroupBy(row => row.Name.Text.Trim())
        .ToDictionary(rows => rows.Key, rows =>
        {
            // Rows with a blank name or no chosen device were dropped above. Names equal after
            // trimming are grouped and the last row wins; e.g. two rows "Cam1" with devices A then
            // B give Cam1 → B. Fallback name and auto-fix are copied from the default selector,
            // since rows have no such settings.
            var device = (AudioDeviceItem)rows.Last().Device.SelectedItem!;
            return new AudioDevice
            {
                PreferredDeviceName = device.DeviceName,
                PreferredDeviceId = device.DeviceId,
                FallbackDeviceName = defaultDevice.FallbackDeviceName,
                AutoFixDeviceId = defaultDevice.AutoFixEnabled,
            };
        });

    /// <summary>Loads the devices and shows the settings' choices.</summary>
    public async Task InitializeAsync()
    {
        if (audioDeviceService == null)
        {
            return;
        }

        // Settings come from the service's in-memory copy, as noted on the constructor's options
        // parameter.
        var settings = audioDeviceService.Settings.Obs;
        defaultDevice.SetAutoFixEnabled(settings.AudioDevice.AutoFixDeviceId);
        defaultDevice.SetFallbackDeviceName(settings.AudioDevice.FallbackDeviceName);
        chkHealthCheck.Checked = settings.AudioDevice.EnableHealthCheck;
        // The default selector loads its own device list; this tab's list for the camera rows is
        // loaded separately below.
        await defaultDevice.InitializeAsync();

        try
        {
            // A failed load is only logged and keeps the previous list, so the rows below are
            // still rebuilt with it.
            devices = await audioDeviceService.GetAudioDeviceItemsAsync();
        }
        catch (Exception ex)
        {
            logger?.LogError(ex, "Loading the audio devices failed");
        }

        // Clearing first makes a repeat call rebuild the rows instead of appending a second set.
        cameraRows.Controls.Clear();
        cameraRows.RowStyles.Clear();
        foreach (var camera in settings.CameraAudioDevices)
        {
            AddCameraRow(camera.Key, camera.Value.PreferredDeviceId);
        }
    }

    private void AddCameraRow(string cameraName, string? deviceId)
    {
        var name = new TextBox { Text = cameraName, Width = 140 };
        var device = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 190 };
        device.Items.AddRange(devices.Cast<object>().ToArray());
        // The saved device is matched by id; an id not in the list leaves the row with no
        // selection, and CameraAudioDevices then leaves that camera out.
        device.SelectedItem = devices.FirstOrDefault(d => d.DeviceId == deviceId);
        var remove = new Button { Text = "X", Width = 30 };
        // Each control of the row reports its changes, so typing a name raises
        // ConfigurationChanged per keystroke.
        name.TextChanged += (s, e) => OnConfigurationChanged();
        device.SelectedIndexChanged += (s, e) => OnConfigurationChanged();
        // Removal takes out all three controls of the row, keeping the collection in groups of
        // three for CameraRows.
        remove.Click += (s, e) =>
        {
            cameraRows.Controls.Remove(name);
            cameraRows.Controls.Remove(device);
            cameraRows.Controls.Remove(remove);
            OnConfigurationChanged();
        };
        cameraRows.Controls.Add(name);
        cameraRows.Controls.Add(device);
        cameraRows.Controls.Add(remove);
    }

    private IEnumerable<(TextBox Name, ComboBox Device)> CameraRows()
    {
        var controls = cameraRows.Controls.Cast<Control>().ToList();
        // Walks the controls three at a time; the i + 1 check stops at an incomplete group. E.g.
        // six controls give rows at 0 and 3, and the remove buttons at 2 and 5 are skipped.
        for (var i = 0; i + 1 < controls.Count; i += 3)
        {
            yield return ((TextBox)controls[i], (ComboBox)controls[i + 1]);
        }
    }

    private void OnConfigurationChanged() => ConfigurationChanged?.Invoke(this, EventArgs.Empty);
}
