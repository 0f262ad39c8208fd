/*
 * A WinForms control that lets the user pick a preferred audio device from the devices returned by
 * AudioDeviceConfigurationService. It also exposes an auto-fix flag and a fallback device name for
 * a caller to read or set. InitializeAsync, and likewise the Refresh button, first loads the
 * device list and then validates the current device. Both steps report their progress and errors
 * in lblStatus, coloured by outcome. The shared isLoading flag blocks overlapping loads and stops
 * selection changes made while loading from raising DeviceSelectionChanged, so the event fires
 * only for user picks.
 */
using ConfigurationUI.Services;
using Microsoft.Extensions.Logging;

namespace ConfigurationUI.UserControls;

public partial class AudioDeviceSelector : UserControl
{
    private readonly AudioDeviceConfigurationService? audioDeviceService;
    private readonly ILogger<AudioDeviceSelector>? logger;
    /// <summary>
    /// True while the list is being rebuilt; it blocks a second load and keeps selection changes
    /// made during loading from raising DeviceSelectionChanged.
    /// </summary>
    private bool isLoading;

    public event EventHandler? DeviceSelectionChanged;

    /// <summary>
    /// This constructor leaves the service null, so InitializeAsync only shows an error, and
    /// loading and validation do nothing.
    /// </summary>
    public AudioDeviceSelector()
    {
        InitializeComponent();
    }

    public AudioDeviceSelector(AudioDeviceConfigurationService audioDeviceService, ILogger<AudioDeviceSelector> logger)
        : this()
    {
        this.audioDeviceService = audioDeviceService;
        this.logger = logger;
    }

    public async Task InitializeAsync()
    {
        if (audioDeviceService == null)
        {
            lblStatus.Text = "Service not available";
            lblStatus.ForeColor = Color.Red;
            return;
        }

        // Validation runs after loading, so its message replaces the "Loaded N audio devices"
        // text.
        await LoadAudioDevicesAsync();
        await ValidateCurrentSelectionAsync();
    }

    /// <summary>
    /// Returns null when nothing is selected or when the placeholder string at index 0 is selected,
    /// because only AudioDeviceItem entries carry a name and id.
    /// </summary>
    public string? SelectedDeviceName =>
        (cboAudioDevice.SelectedItem as AudioDeviceItem)?.DeviceName;

    public string? SelectedDeviceId =>
        (cboAudioDevice.SelectedItem as AudioDeviceItem)?.DeviceId;

    public bool AutoFixEnabled => chkEnableAutoFix.Checked;

    public string FallbackDeviceName => txtFallbackDevice.Text;

    public void SetAutoFixEnabled(bool enabled) => chkEnableAutoFix.Checked = enabled;

    public void SetFallbackDeviceName(string? name) => txtFallbackDevice.Text = name ?? string.Empty;

    private async Task LoadAudioDevicesAsync()
    {
        if (audioDeviceService == null || isLoading) return;

        try
        {
            // Set before the items are cleared and refilled, so the selection changes those steps
            // cause are ignored by cboAudioDevice_SelectedIndexChanged.
            isLoading = true;
            btnRefresh.Enabled = false;
            cboAudioDevice.Enabled = false;

            lblStatus.Text = "Loading audio devices...";
            lblStatus.ForeColor = Color.Blue;

            var devices = await audioDeviceService.GetAudioDeviceItemsAsync();

            cboAudioDevice.Items.Clear();

            // Add "No selection" option
            cboAudioDevice.Items.Add("(No audio device)");

            // Add devices
            foreach (var device in devices)
            {
                cboAudioDevice.Items.Add(device);
            }

            // Select current device
            var currentDevice = await audioDeviceService.GetCurrentSelectedDeviceAsync();
            if (currentDevice != null)
            {
                // Matches by DeviceId. If the saved device is not in the list, the placeholder at
                // index 0 is selected.
                var matchingDevice = cboAudioDevice.Items.OfType<AudioDeviceItem>()
                    .FirstOrDefault(d => d.DeviceId == currentDevice.DeviceId);
                if (matchingDevice != null)
                {
                    cboAudioDevice.SelectedItem = matchingDevice;
                }
                else
                {
                    cboAudioDevice.SelectedIndex = 0; // "(No audio device)"
                }
            }
            else
            {
                cboAudioDevice.SelectedIndex = 0; // "(No audio device)"
            }

            lblStatus.Text = $"Loaded {devices.Count} audio devices";
            lblStatus.ForeColor = Color.Green;

            logger?.LogInformation("Loaded {Count} audio devices in UI", devices.Count);
        }
        catch (Exception ex)
        {
            lblStatus.Text = "Error loading devices: " + ex.Message;
            lblStatus.ForeColor = Color.Red;
            logger?.LogError(ex, "Failed to load audio devices in UI");
        }
        finally
        {
            // Runs even after a failure, so the controls come back and Refresh can be pressed
            // again.
            isLoading = false;
            btnRefresh.Enabled = true;
            cboAudioDevice.Enabled = true;
        }
    }

    private async Task ValidateCurrentSelectionAsync()
    {
        if (audioDeviceService == null) return;

        try
        {
            var validation = await audioDeviceService.ValidateCurrentDeviceAsync();

            // Success shows green, Warning orange and Error red; any other severity falls back to
            // blue.
            switch (validation.Severity)
            {
                case ValidationSeverity.Success:
                    lblStatus.ForeColor = Color.Green;
                    break;
                case ValidationSeverity.Warning:
                    lblStatus.ForeColor = Color.Orange;
                    break;
                case ValidationSeverity.Error:
                    lblStatus.ForeColor = Color.Red;
                    break;
                default:
                    lblStatus.ForeColor = Color.Blue;
                    break;
            }

            lblStatus.Text = validation.Message;
        }
        catch (Exception ex)
        {
            lblStatus.Text = "Validation error: " + ex.Message;
            lblStatus.ForeColor = Color.Red;
            logger?.LogError(ex, "Failed to validate audio device");
        }
    }

    /// <summary>
    /// async void because this is an event handler. Both awaited methods catch exceptions inside
    /// their try blocks and show them in lblStatus.
    /// </summary>
    private async void btnRefresh_Click(object sender, EventArgs e)
    {
        await LoadAudioDevicesAsync();
        await ValidateCurrentSelectionAsync();
    }

    private void cboAudioDevice_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (!isLoading)
        {
            DeviceSelectionChanged?.Invoke(this, EventArgs.Empty);

            // Clear validation status when user changes selection
            var selectedItem = cboAudioDevice.SelectedItem as AudioDeviceItem;
            // When the placeholder is chosen, the event has still fired, but the status text is
            // left unchanged.
            if (selectedItem != null)
            {
                lblStatus.Text = "Selected: " + selectedItem.DeviceName;
                lblStatus.ForeColor = Color.Blue;
            }
        }
    }
}
