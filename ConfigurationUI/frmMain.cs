/*
 * Drives the settings editor window. It fills the controls from four bound option objects
 * (connection, communication, NDI and publisher), checks the server connection and writes the
 * edited option objects back to appsettings.user.json. Verifying fetches the customer, unlocks the
 * other tabs and loads the category and location lists, whose check marks mirror the stored ids;
 * until a customer is found, verified and canBeSaved stay false. After each load or save, a
 * snapshot of every text box, check box and combo box is taken, and a timer compares the live
 * controls against it to enable Save. Verifying and saving both copy control values into the
 * option instances resolved in the constructor and then serialize them, so these objects are the
 * shared in-memory state of the form.
 */
namespace ConfigurationUI
{
    using Application.Common.Exceptions;
    using Application.Common.Interfaces;
    using Application.Common.Models;
    using ConfigurationUI.Helpers;
    using ConfigurationUI.Services;
    using ConfigurationUI.UserControls;
    using ConfigurationUI.Wrappers;
    using Domain.Entities.Legacy;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Options;
    using Microsoft.Win32;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.Text.Json;
    using System.Windows.Forms;
    using CommunicationNotification = Application.Configuration.UserControls.CommunicationNotification;
    using ServiceManager = Application.Configuration.Services.ServiceManager;

    public partial class frmMain : Form
    {
        /// <summary>
        /// Kept so the Quick Setup wizard can be built with the same provider.
        /// </summary>
        private readonly IServiceProvider serviceProvider;
        private readonly IOvpApiService ovpApiService;
        /// <summary>
        /// The Value object is changed in place by verify, update and save, and is then serialized
        /// as the ConnectionOptions part of the user settings file.
        /// </summary>
        private readonly IOptions<ConnectionOptions> options;
        private readonly IOptions<CommunicationApi> communicationApiOptions;
        private readonly IOptions<NDIApi> ndiApi;
        private readonly IOptions<PublisherOptions> publisherOptions;
        private readonly IConfigurationMigrationService configurationMigrationService;
        private readonly AudioDeviceConfigurationService audioDeviceConfigService;
        /// <summary>
        /// Snapshot of each text box's Text, each check box's Checked as "True"/"False", and each
        /// combo box's Text, keyed by control. It stays null until StoreInitialValues first runs,
        /// and the timer skips all checks while it is null.
        /// </summary>
        private Dictionary<Control, string>? initialValues;
        /// <summary>
        /// Indented output keeps the written appsettings.user.json readable by hand.
        /// </summary>
        private readonly JsonSerializerOptions jsonSerializerOptions = new()
        {
            WriteIndented = true
        };
        /// <summary>
        /// Set only when a customer lookup succeeds. While it is false, SaveConfiguration writes
        /// the connection fields and audio devices but skips every numeric field, the module
        /// settings and the category and location ids.
        /// </summary>
        private bool canBeSaved = false;
        /// <summary>
        /// A single balloon tooltip is shared by all text boxes that have a Tag hint. It is
        /// replaced on each Initiate.
        /// </summary>
        private ToolTip? tooltip;
        /// <summary>
        /// Set in Load to Application.WindowsService.exe next to the running executable. It is
        /// passed to ServiceManager when the service is installed.
        /// </summary>
        private string? servicePath;
        /// <summary>
        /// Used both as the Windows service name and as the value name under the current user's Run
        /// registry key.
        /// </summary>
        private readonly string? serviceName = "CyvozoBackendService";
        private bool isWindowsServiceEmbedded = false;
        private string? applicationPath;
        /// <summary>
        /// Gates the change timer. Edits enable Save only after a customer has been found by verify
        /// or LoadData, and a failed lookup turns it off again.
        /// </summary>
        private bool verified = false;

        /// <summary>
        /// Resolves all dependencies before any event handler can run, then swaps the camera audio
        /// control built by InitializeComponent for one created with its required services.
        /// </summary>
        public frmMain(IServiceProvider serviceProvider)
        {
            this.servicePath = string.Empty;
            InitializeComponent();

            // Resolve services from the IServiceProvider
            this.serviceProvider = serviceProvider;
            // GetRequiredService throws InvalidOperationException when a type is not registered,
            // so a missing registration stops the form from being constructed.
            this.ovpApiService = serviceProvider.GetRequiredService<IOvpApiService>();
            this.options = serviceProvider.GetRequiredService<IOptions<ConnectionOptions>>();
            this.ndiApi = serviceProvider.GetRequiredService<IOptions<NDIApi>>();
            this.publisherOptions = serviceProvider.GetRequiredService<IOptions<PublisherOptions>>();
            this.communicationApiOptions = serviceProvider.GetRequiredService<IOptions<CommunicationApi>>();
            this.configurationMigrationService = serviceProvider.GetRequiredService<IConfigurationMigrationService>();
            this.audioDeviceConfigService = serviceProvider.GetRequiredService<AudioDeviceConfigurationService>();

            // Replace the design-time CameraAudioConfiguration with one that has proper dependencies
            var logger = serviceProvider.GetRequiredService<ILogger<CameraAudioConfiguration>>();
            var optionsMonitor = serviceProvider.GetRequiredService<IOptionsMonitor<ConnectionOptions>>();

            // Store the original design-time properties
            var location = cameraAudioConfiguration1.Location;
            var size = cameraAudioConfiguration1.Size;
            var dock = cameraAudioConfiguration1.Dock;
            var tabIndex = cameraAudioConfiguration1.TabIndex;

            // Remove the design-time control
            var parent = cameraAudioConfiguration1.Parent;
            // The old instance is taken out of its tab page before the new one is added. Location,
            // size, dock and tab index are copied across so the layout does not change.
            parent?.Controls.Remove(cameraAudioConfiguration1);

            // Create new control with proper dependencies and preserved design-time properties
            cameraAudioConfiguration1 = new CameraAudioConfiguration(audioDeviceConfigService, logger, optionsMonitor)
            {
                Location = location,
                Size = size,
                Dock = dock,
                TabIndex = tabIndex
            };

            // Re-establish event handlers
            cameraAudioConfiguration1.ConfigurationChanged += (s, e) =>
            {
                // Changes in the audio control enable Save directly and do not check verified,
                // unlike the timer's text and check box comparisons.
                btnSave.Enabled = true;
            };

            // Add to parent if it exists
            parent?.Controls.Add(cameraAudioConfiguration1);

            //Events
            lvCategories.ItemChecked += (s, e) =>
            {
                // Checking or unchecking a category enables Save at once. MatchCategories and
                // MatchLocations turn Save off again after they fill the lists.
                btnSave.Enabled = true;
            };

            lvLocations.ItemChecked += (s, e) =>
            {
                btnSave.Enabled = true;
            };
        }

        /// <summary>
        /// Runs the configuration migration in the background, works out the service executable
        /// path, adds the version to the title, and then loads icons, notifications and the form
        /// fields.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            this.applicationPath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

            // The migration task is not awaited. The rest of Load and Initiate runs at the same
            // time, and the message boxes appear whenever the task finishes.
            Task.Run(async () =>
            {
                try
                {
                    bool migrated = await configurationMigrationService.MigrateIfNeededAsync();
                    if (migrated)
                    {
                        MessageBox.Show("Configuration has been migrated to appsettings.user.json.\n\n" + 
                                      "Your customer-specific settings are now preserved across updates.\n\n" +
                                      "A backup of your original configuration has been saved as appsettings.json.backup",
                                      "Configuration Migrated",
                                      MessageBoxButtons.OK,
                                      MessageBoxIcon.Information);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Configuration migration failed: {ex.Message}", 
                                  "Warning", 
                                  MessageBoxButtons.OK, 
                                  MessageBoxIcon.Warning);
                }
            });



            // Example: if the executable lives in C:\App, servicePath becomes
            // C:\App\Application.WindowsService.exe. The flag below only records whether that file
            // exists.
            this.servicePath = Path.Combine(this.applicationPath, "Application.WindowsService.exe");
            if (File.Exists(this.servicePath))
            {
                this.isWindowsServiceEmbedded = true;
            }
            this.Text += $" - v{Assembly.GetEntryAssembly().GetName().Version}";
            LoadIcons();
            LoadNotifications();
            Initiate();
        }

        /// <summary>
        /// Builds one CommunicationNotification row per configured notification inside a
        /// single-column TableLayoutPanel that replaces the panel's earlier content. Any edit in a
        /// row rebuilds the option list straight away.
        /// </summary>
        private void LoadNotifications()
        {
            chkEnableCommunicationAPI.Checked = communicationApiOptions.Value.Enabled;
            txtDefaultReceiver.Text = communicationApiOptions.Value.DefaultReceiver;
            pnlNotifications.Controls.Clear();
            // RowCount equals the number of notifications, so three notifications give a 1 by 3
            // grid with one editor per row.
            var container = new TableLayoutPanel
            {
                ColumnCount = 1,
                RowCount = communicationApiOptions.Value.Notifications.Count(),
                Dock = DockStyle.Fill,
                AutoSize = true

            };
            pnlNotifications.Controls.Add(container);
            foreach (var notification in communicationApiOptions.Value.Notifications)
            {
                var item = new CommunicationNotification();
                item.SetNotification(notification);
                // Each change triggers a full rebuild from every row, not just from the row that
                // changed.
                item.NotificationChanged += (s, e) =>
                {
                    UpdateNotifications();
                };
                container.Controls.Add(item);
            }
        }

        /// <summary>
        /// Walks the panel's TableLayoutPanel children and collects each row's current notification
        /// in control order, which is the order in which LoadNotifications added them.
        /// </summary>
        private void UpdateNotifications()
        {
            var notifications = new List<CommunicationApiNotification>();
            foreach (var panel in pnlNotifications.Controls)
            {
                if (panel is TableLayoutPanel container)
                {
                    foreach (var control in container.Controls)
                    {
                        if (control is CommunicationNotification notification)
                        {
                            notifications.Add(notification.GetNotification());
                        }
                    }
                }
            }
            // The option list is replaced, not merged. With no rows present, it becomes empty.
            communicationApiOptions.Value.Notifications = notifications;
        }

        /// <summary>
        /// Keeps the current user's Run registry entry in step with the auto-start check box. A
        /// checked box adds the console executable path under serviceName, and an unchecked box
        /// removes that entry.
        /// </summary>
        private void ConfigureAutoStart()
        {
            try
            {
                var executablePath = Path.Combine(applicationPath, "Application.Console.exe");

                // The key is opened writable. If it cannot be opened, the thrown exception lands
                // in the empty catch below, so nothing is shown to the user.
                using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true)
                    ?? throw new InvalidOperationException("Failed to open the registry key."))
                {
                    if (chkAutoStartWithWindows.Checked)
                    {
                        // Check if the service is already in startup
                        if (key.GetValue(serviceName) == null)
                        {
                            // The value is written only when it is missing, so an existing entry
                            // keeps whatever path it already holds.
                            key.SetValue(serviceName, executablePath);
                        }
                    }
                    else
                    {
                        // Check if the service exists before removing
                        if (key.GetValue(serviceName) != null)
                        {
                            // Deleting only when the value exists avoids the exception DeleteValue
                            // throws for a missing name.
                            key.DeleteValue(serviceName);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The images come from resources embedded in the assembly, addressed by their full
        /// manifest names.
        /// </summary>
        private void LoadIcons()
        {
            btnSave.Image = AssetUtilsExtended.LoadBitmapFromEmbeddedResource("Application.Configuration.Assets.disk.png");
            btnExit.Image = AssetUtilsExtended.LoadBitmapFromEmbeddedResource("Application.Configuration.Assets.house.png");
            btnStart.Image = AssetUtilsExtended.LoadBitmapFromEmbeddedResource("Application.Configuration.Assets.application_xp_terminal.png");
        }

        /// <summary>
        /// Order matters. Fields are filled first, then the snapshot is taken, so loaded values
        /// count as unchanged. SetTooltips writes into the dictionary StoreInitialValues created,
        /// so it must follow it.
        /// </summary>
        private async void Initiate()
        {
            pBar.Visible = true;
            btnVerify.Enabled = false;
            LoadConfiguration();
            StoreInitialValues();
            SetTooltips();
            // Only the Connection tab stays usable until a customer lookup succeeds and calls
            // EnableTabs.
            DisableTabs();
            
            // Initialize CameraAudioConfiguration control
            await InitializeCameraAudioConfigurationAsync();
            
            btnVerify.Enabled = true;
            // Filling the fields and initializing the audio control can enable Save, so it is
            // cleared once loading ends.
            btnSave.Enabled = false;
        }

        private async Task InitializeCameraAudioConfigurationAsync()
        {
            await cameraAudioConfiguration1.InitializeAsync();
        }

        /// <summary>
        /// Tabs 2 to 7 are locked and tabPage1 is left alone. EnableTabs reverses exactly this set.
        /// </summary>
        private void DisableTabs()
        {
            tabPage2.Enabled = false;
            tabPage3.Enabled = false;
            tabPage4.Enabled = false;
            tabPage5.Enabled = false;
            tabPage6.Enabled = false;
            tabPage7.Enabled = false;
        }

        private void EnableTabs()
        {
            tabPage2.Enabled = true;
            tabPage3.Enabled = true;
            tabPage4.Enabled = true;
            tabPage5.Enabled = true;
            tabPage6.Enabled = true;
            tabPage7.Enabled = true;
        }

        /// <summary>
        /// Fetches the customer again. On success it shows the header in green, sets canBeSaved and
        /// verified and unlocks the tabs. Otherwise it shows a red message and clears verified.
        /// </summary>
        private async void LoadData()
        {
            DisableTabs();

            try
            {
                var customer = await ovpApiService.GetCustomerAsync(CancellationToken.None);

                if (customer != null)
                {
                    lblCustomer.Text = customer.Header;
                    lblCustomer.ForeColor = Color.DarkGreen;
                    // The early return still runs the finally block, so the progress bar is hidden
                    // and Save disabled on success too.
                    canBeSaved = true;
                    verified = true;
                    EnableTabs();
                    return;
                }

                lblCustomer.Text = "No customer found";
                lblCustomer.ForeColor = Color.Red;
                verified = false;
            }
            catch (ApiException ex)
            {
                MessageBox.Show(ex.ReasonPhrase, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Only ApiException is caught here. Any other exception leaves this async void
                // method after the finally block has run.
                lblCustomer.Text = "Failed to connect: " + options.Value.BaseAddress + "!";
                lblCustomer.ForeColor = Color.Red;
                verified = false;
            }
            finally
            {
                // Save is disabled on every path, because a fresh lookup is not itself a change to
                // save.
                pBar.Visible = false;
                btnSave.Enabled = false;
            }
        }

        /// <summary>
        /// Creates the balloon tooltip (shown after 500 ms, kept for 5000 ms, 200 ms between
        /// controls). It attaches each text box's Tag text as its hint and records text and check
        /// box values in the snapshot again.
        /// </summary>
        private void SetTooltips()
        {
            tooltip = new ToolTip
            {
                IsBalloon = true,
                ToolTipTitle = "What is this?",
                AutoPopDelay = 5000,
                InitialDelay = 500,
                ReshowDelay = 200
            };

            foreach (var control in GetAllControls(this))
            {
                if (control is TextBox txtBox)
                {
                    if (txtBox != null && txtBox.Tag != null)
                    {
                        tooltip.SetToolTip(txtBox, txtBox.Tag.ToString());
                    }

                    if (txtBox != null)
                    {
                        // This write relies on initialValues already existing, which Initiate
                        // ensures by calling StoreInitialValues first.
                        initialValues[txtBox] = txtBox.Text;
                    }
                }
                else if (control is CheckBox chkBox)
                {
                    initialValues[chkBox] = chkBox.Checked.ToString();
                }
            }
        }

        /// <summary>
        /// Copies option values into the controls. Each of the three option objects is read only
        /// when it and its Value are non-null.
        /// </summary>
        private void LoadConfiguration()
        {
            if (options != null && options.Value != null)
            {
                txtBaseAddress.Text = options.Value.BaseAddress ?? string.Empty;
                txtApiPrefix.Text = options.Value.ApiPrefix ?? string.Empty;
                txtCacheTimeoutInMinutes.Text = options.Value.CacheTimeoutInMinutes.ToString();
                txtCustomerQueryUrl.Text = options.Value.CustomerQueryUrl ?? string.Empty;
                // When SignalR is null, the whole expression is null and the field shows "0". The
                // same fallback applies to the Obs-based fields below.
                txtMaxRetryAttempts.Text = options.Value.SignalR?.MaxRetryAttempts.ToString() ?? "0";
                txtPassword.Text = options.Value.Credentials?.Password ?? string.Empty;
                txtUsername.Text = options.Value.Credentials?.Username ?? string.Empty;
                txtRetryDelayInMilliseconds.Text = options.Value.SignalR?.RetryDelayMilliseconds.ToString() ?? "0";
                txtTimeoutInSeconds.Text = options.Value.BaseTimeoutInSeconds.ToString();
                txtCacheTimeoutInMinutes.Text = options.Value.CacheTimeoutInMinutes.ToString();
                chkAutoStartWithWindows.Checked = options.Value.AutoStartWindows;
                txtStartupArguments.Text = options.Value.Obs?.StartupArguments ?? string.Empty;
                txtWebsocketMaxRetries.Text = options.Value.Obs?.WebsocketMaxRetries.ToString() ?? "0";
                txtRetryIntervalInSeconds.Text = options.Value.Obs?.WebsocketRetryDelayInSeconds.ToString() ?? "0";
                chkFileCleaner.Checked = options.Value.FileCleaner?.Enabled ?? false;
                txtFileCleanerCrontab.Text = options.Value.FileCleaner?.Crontab ?? string.Empty;
                chkOverlay.Checked = options.Value.Overlay?.OverlayEnabled ?? false;
                chkEnableAutomaticCameraProduction.Checked = options.Value.AutomaticCameraController.AutomaticCameraEnabled;
                chkEnableAutomaticMicrophones.Checked = options.Value.AutomaticCameraController.AutomaticMicrophoneEnabled;
                txtSceneChangeDelay.Text = options.Value.AutomaticCameraController.AutomaticCameraChangeDelay.ToString();
                chkEnableMotorizedCameras.Checked = options.Value.AutomaticCameraController.CameraController.CameraEnabled;
                chkEnableMicrophoneWAPController.Checked = options.Value.AutomaticCameraController.AudioController.AudioEnabled;
                txtWAPPassword.Text = options.Value.AutomaticCameraController.AudioController.MicrophoneControllerPassword;
                chkEnableInternetCheck.Checked = options.Value.CheckInternetAccess.Enabled;
                txtInternetCheck.Text = options.Value.CheckInternetAccess.CheckEveryMinutes.ToString();
            }

            if (ndiApi != null && ndiApi.Value != null)
            {
                chkNDIApi.Checked = ndiApi.Value.Enabled;
                txtNdiScanDuration.Text = ndiApi.Value.ScanLengthInMinutes.ToString();
                txtNdiScanInterval.Text = ndiApi.Value.ScanIntervalMinutes.ToString();
            }

            if (publisherOptions != null && publisherOptions.Value != null)
            {
                // The list only holds "TaskWhenAll" and "ForeachAwait", so the stored type is
                // shown through the combo box's Text.
                cboPublisher.Text = publisherOptions.Value.Type;
            }
        }

        /// <summary>
        /// Replaces the category list with the server's categories. An item is checked when its Id
        /// is among the stored CategoryIds.
        /// </summary>
        private async void MatchCategories()
        {
            lvCategories.Items.Clear();

            try
            {
                var availableCategories = await ovpApiService.GetCategoriesAsync(CancellationToken.None);
                var selectedCategories = options.Value.CategoryIds;

                // Example: a category titled News with code N1 shows as "News (N1)" with image 2.
                // The items are sorted by that text, and the model is kept in Tag for saving.
                var items = availableCategories
                    .Select(c => new ListViewItem(c.Title + " (" + c.Code + ")", 2)
                    {
                        Tag = c,
                        Checked = selectedCategories.Contains(c.Id)
                    })
                    .OrderBy(c => c.SubItems[0].Text)
                    .ToArray();

                lvCategories.Items.AddRange(items);
            }
            catch (Exception ex)
            {
                // The list stays empty, and Save keeps the stored selection.
                MessageBox.Show("Failed to load categories: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Runs after both success and failure, so loading the list never leaves Save enabled.
            btnSave.Enabled = false;
        }

        /// <summary>
        /// Same pattern as MatchCategories for locations: each item shows the location name, is
        /// checked from the stored LocationIds, carries the model in Tag and is sorted by name.
        /// </summary>
        private async void MatchLocations()
        {
            lvLocations.Items.Clear();

            try
            {
                var availableLocations = await ovpApiService.GetLocationsAsync(CancellationToken.None);
                var selectedLocations = options.Value.LocationIds;

                var items = availableLocations
                    .Select(l => new ListViewItem(l.Name, 1)
                    {
                        Tag = l,
                        Checked = selectedLocations.Contains(l.Id)
                    })
                    .OrderBy(l => l.Text)
                    .ToArray();

                lvLocations.Items.AddRange(items);
            }
            catch (Exception ex)
            {
                // The list stays empty, and Save keeps the stored selection.
                MessageBox.Show("Failed to load locations: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            btnSave.Enabled = false;
        }

        /// <summary>
        /// Validates, copies control values into the option objects and then writes them through
        /// PerformSave. Category and location ids and most fields are written only once canBeSaved
        /// is set.
        /// </summary>
        private async void SaveConfiguration()
        {
            bool isConnected = false;

            try
            {
                // Fetching the categories acts as a connectivity probe. An exception or an empty
                // result leaves isConnected false, and that skips the at-least-one-category rule
                // below.
                var availableCategories = await ovpApiService.GetCategoriesAsync(CancellationToken.None);

                if (availableCategories != null
                     && availableCategories.Any())
                {
                    isConnected = true;
                }
            }
            catch (Exception)
            {

            }

            // The rule only applies when the server answered with categories, so an offline save
            // goes ahead with no categories checked.
            if (isConnected && lvCategories.CheckedItems.Count == 0)
            {
                MessageBox.Show("Please select at least one category.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // These connection fields and the audio device settings below are applied whether or
            // not the connection was ever verified.
            options.Value.BaseAddress = txtBaseAddress.Text;
            options.Value.ApiPrefix = txtApiPrefix.Text;
            options.Value.CustomerQueryUrl = txtCustomerQueryUrl.Text;
            options.Value.Credentials.Password = txtPassword.Text;
            options.Value.Credentials.Username = txtUsername.Text;

            // Initialize Obs and AudioDevice objects if they don't exist
            options.Value.Obs ??= new Obs();
            // Creating missing Obs and AudioDevice objects first means the assignments that follow
            // cannot hit a null parent.
            options.Value.Obs.AudioDevice ??= new AudioDevice();

            // Update AudioDevice configuration from the control
            var audioDevice = cameraAudioConfiguration1.DefaultAudioDevice;
            // When the control reports no default device, the stored default audio settings are
            // left as they are.
            if (audioDevice != null)
            {
                options.Value.Obs.AudioDevice.PreferredDeviceName = audioDevice.PreferredDeviceName ?? string.Empty;
                options.Value.Obs.AudioDevice.PreferredDeviceId = audioDevice.PreferredDeviceId ?? string.Empty;
                options.Value.Obs.AudioDevice.FallbackDeviceName = audioDevice.FallbackDeviceName ?? string.Empty;
                options.Value.Obs.AudioDevice.AutoFixDeviceId = audioDevice.AutoFixDeviceId;
                options.Value.Obs.AudioDevice.EnableHealthCheck = audioDevice.EnableHealthCheck;
            }
            
            // Update Camera-specific Audio Devices
            options.Value.Obs.CameraAudioDevices = cameraAudioConfiguration1.CameraAudioDevices ?? new Dictionary<string, AudioDevice>();

            try
            {
                // Before a successful verify this block is skipped entirely, and the save writes
                // the values still held in the option objects for these fields.
                if (canBeSaved)
                {
                    // A non-numeric field makes int.Parse throw. Assignments above the failing
                    // line stay applied in memory, the ones below are skipped, and nothing is
                    // written until the field is corrected.
                    options.Value.CacheTimeoutInMinutes = int.Parse(txtCacheTimeoutInMinutes.Text);
                    options.Value.SignalR.MaxRetryAttempts = int.Parse(txtMaxRetryAttempts.Text);
                    options.Value.SignalR.RetryDelayMilliseconds = int.Parse(txtRetryDelayInMilliseconds.Text);
                    options.Value.SignalR.Address = options.Value.BaseAddress + "/api/";
                    options.Value.BaseTimeoutInSeconds = int.Parse(txtTimeoutInSeconds.Text);
                    options.Value.CacheTimeoutInMinutes = int.Parse(txtCacheTimeoutInMinutes.Text);
                    options.Value.AutoStartWindows = chkAutoStartWithWindows.Checked;
                    options.Value.Obs.StartupArguments = txtStartupArguments.Text;
                    options.Value.Obs.WebsocketMaxRetries = int.Parse(txtWebsocketMaxRetries.Text);
                    options.Value.Obs.WebsocketRetryDelayInSeconds = int.Parse(txtRetryIntervalInSeconds.Text);
                    options.Value.FileCleaner.Enabled = chkFileCleaner.Checked;
                    options.Value.FileCleaner.Crontab = txtFileCleanerCrontab.Text;
                    // Only checked items whose Tag is an ABSCategoryModel count. Ids follow the
                    // list's display order. A list that could not be loaded keeps the stored ids.
                    if (lvCategories.Items.Count > 0)
                    {
                        options.Value.CategoryIds = lvCategories.CheckedItems.Cast<ListViewItem>().Where(c => c.Tag is ABSCategoryModel).Select(c => ((ABSCategoryModel)c.Tag).Id).ToArray();
                    }
                    if (lvLocations.Items.Count > 0)
                    {
                        options.Value.LocationIds = lvLocations.CheckedItems.Cast<ListViewItem>().Where(l => l.Tag is ABSLocationModel).Select(l => ((ABSLocationModel)l.Tag).Id).ToArray();
                    }
                    communicationApiOptions.Value.Enabled = chkEnableCommunicationAPI.Checked;
                    communicationApiOptions.Value.DefaultReceiver = txtDefaultReceiver.Text;
                    // Rebuilds the notification list from the editor rows so that rows edited
                    // since the last change event are included.
                    UpdateNotifications();

                    ndiApi.Value.Enabled = chkNDIApi.Checked;
                    ndiApi.Value.ScanLengthInMinutes = int.Parse(txtNdiScanDuration.Text);
                    ndiApi.Value.ScanIntervalMinutes = int.Parse(txtNdiScanInterval.Text);

                    options.Value.Overlay.OverlayEnabled = chkOverlay.Checked;

                    options.Value.AutomaticCameraController.AutomaticCameraEnabled = chkEnableAutomaticCameraProduction.Checked;
                    options.Value.AutomaticCameraController.AutomaticMicrophoneEnabled = chkEnableAutomaticMicrophones.Checked;
                    options.Value.AutomaticCameraController.AutomaticCameraChangeDelay = int.Parse(txtSceneChangeDelay.Text);
                    options.Value.AutomaticCameraController.CameraController.CameraEnabled = chkEnableMotorizedCameras.Checked;
                    options.Value.AutomaticCameraController.AudioController.AudioEnabled = chkEnableMicrophoneWAPController.Checked;
                    options.Value.AutomaticCameraController.AudioController.MicrophoneControllerPassword = txtWAPPassword.Text;

                    options.Value.CheckInternetAccess.Enabled = chkEnableInternetCheck.Checked;
                    options.Value.CheckInternetAccess.CheckEveryMinutes = int.Parse(txtInternetCheck.Text);

                    publisherOptions.Value.Type = cboPublisher.Text;
                }
            }
            catch (Exception ex)
            {
                // The early return means nothing is written to disk when any parse fails.
                MessageBox.Show("Settings were not saved: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Reached after a successful parse or when canBeSaved is false.
            await PerformSave();
        }

        /// <summary>
        /// Serializes the four option objects into one wrapper and writes them to
        /// appsettings.user.json. It then re-snapshots the controls and reruns Initiate, which
        /// relocks the tabs.
        /// </summary>
        private async Task PerformSave()
        {
            try
            {
                var appSettings = new AppSettingsWrapper()
                {
                    ConnectionOptions = options.Value,
                    CommunicationApi = communicationApiOptions.Value,
                    NdiApi = ndiApi.Value,
                    PublisherOptions = publisherOptions.Value
                };

                // The relative path is resolved against the process's current working directory,
                // which may differ from the executable's folder.
                await File.WriteAllTextAsync("appsettings.user.json", JsonSerializer.Serialize<AppSettingsWrapper>(appSettings, jsonSerializerOptions));
                StoreInitialValues();
                btnSave.Enabled = false;
                // Initiate is not awaited. It reloads the fields from the updated options and
                // disables the data tabs until the next verify.
                Initiate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveConfiguration();
        }

        /// <summary>
        /// Takes a fresh snapshot for the timer. Only text boxes, check boxes and combo boxes are
        /// recorded, so list views and the audio control report changes through their own events.
        /// </summary>
        private void StoreInitialValues()
        {
            initialValues = new Dictionary<Control, string>();

            foreach (var control in GetAllControls(this))
            {
                if (control is TextBox txtBox)
                {
                    initialValues[txtBox] = txtBox.Text;
                }
                else if (control is CheckBox chkBox)
                {
                    initialValues[chkBox] = chkBox.Checked.ToString();
                }
                else if (control is ComboBox cboBox)
                {
                    initialValues[cboBox] = cboBox.Text;
                }
            }
        }

        /// <summary>
        /// Returns every descendant of the control: the descendants of each child come first, then
        /// the direct children. For the form, groupBox1's text boxes come before groupBox1, which
        /// comes before tabPage1.
        /// </summary>
        private static IEnumerable<Control> GetAllControls(Control control)
        {
            var controls = control.Controls.Cast<Control>();
            return controls.SelectMany(ctrl => GetAllControls(ctrl)).Concat(controls);
        }

        /// <summary>
        /// Fires every 500 ms. When verified is true and any recorded control differs from its
        /// snapshot, Save is enabled. It never disables Save, so undoing an edit leaves Save on.
        /// </summary>
        private void tmrChangeNotification_Tick(object sender, EventArgs e)
        {
            if (initialValues != null)
            {
                foreach (var control in GetAllControls(this))
                {
                    if (control is TextBox txtBox)
                    {
                        if (initialValues.TryGetValue(txtBox, out var initialValue))
                        {
                            if (initialValue != txtBox.Text && verified == true)
                            {
                                btnSave.Enabled = true;
                            }
                        }
                    }
                    else if (control is CheckBox chkBox)
                    {
                        if (initialValues.TryGetValue(chkBox, out var initialValue))
                        {
                            if (initialValue != chkBox.Checked.ToString() && verified == true)
                            {
                                btnSave.Enabled = true;
                            }
                        }
                    }
                    else if (control is ComboBox cboBox)
                    {
                        if (initialValues.TryGetValue(cboBox, out var initialValue))
                        {
                            if (initialValue != cboBox.Text && verified == true)
                            {
                                btnSave.Enabled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the typed address and credentials into the options, then looks up the customer.
        /// On success it unlocks the tabs, starts loading the data and lists, and writes the
        /// settings file straight away.
        /// </summary>
        private async void btnVerify_Click(object sender, EventArgs e)
        {
            lblCustomer.Text = "Verifying connection...";
            lblCustomer.ForeColor = Color.Black;
            lblHostname.Text = txtBaseAddress.Text;

            try
            {
                // These values go into the shared options before the request, so later saves and
                // the file write use exactly what was verified.
                options.Value.BaseAddress = txtBaseAddress.Text;
                options.Value.Credentials.Username = txtUsername.Text;
                options.Value.Credentials.Password = txtPassword.Text;

                var customer = await ovpApiService.GetCustomerAsync(CancellationToken.None);

                if (customer != null)
                {
                    lblCustomer.Text = customer.Header;
                    lblCustomer.ForeColor = Color.DarkGreen;
                    canBeSaved = true;
                    verified = true;
                    EnableTabs();
                    // LoadData and the two Match methods are async void and are not awaited. They
                    // run alongside the auto-save, and LoadData queries the customer a second
                    // time.
                    LoadData();
                    MatchCategories();
                    MatchLocations();
                    
                    // Save connection details immediately when customer is found
                    await AutoSaveConnectionDetails();
                    return;
                }

                lblCustomer.Text = "No customer found";
                lblCustomer.ForeColor = Color.Red;
                verified = false;
            }
            catch (ApiException ex)
            {
                MessageBox.Show("Failed to verify customer!\n" + ex.ReasonPhrase, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                lblCustomer.Text = "Failed to verify customer!";
                lblCustomer.ForeColor = Color.Red;
                verified = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                lblCustomer.Text = "Failed to verify customer!";
                lblCustomer.ForeColor = Color.Red;
                verified = false;
            }
        }

        /// <summary>
        /// Writes the full set of options, not just the connection fields, to appsettings.user.json
        /// after a successful verify. Other settings are written as they currently stand in memory.
        /// </summary>
        private async Task AutoSaveConnectionDetails()
        {
            try
            {
                // Save only connection-related settings
                options.Value.BaseAddress = txtBaseAddress.Text;
                options.Value.Credentials.Username = txtUsername.Text;
                options.Value.Credentials.Password = txtPassword.Text;
                
                // Save the complete app settings to the user file
                var appSettings = new AppSettingsWrapper()
                {
                    ConnectionOptions = options.Value,
                    CommunicationApi = communicationApiOptions.Value,
                    NdiApi = ndiApi.Value,
                    PublisherOptions = publisherOptions.Value
                };

                await File.WriteAllTextAsync("appsettings.user.json", 
                    JsonSerializer.Serialize<AppSettingsWrapper>(appSettings, jsonSerializerOptions));
                
                // Update initial values to prevent unnecessary save prompts
                StoreInitialValues();
            }
            catch
            {
                // Silent fail - don't interrupt the verification process
                // User can manually save later if needed
            }
        }

        /// <summary>
        /// Fills the startup arguments field with a fixed default set. The timer then sees the
        /// change and enables Save if verified.
        /// </summary>
        private void btnDefault_Click(object sender, EventArgs e)
        {
            txtStartupArguments.Text = "--multi --portable --disable-updater --disable-shutdown-check --disable-missing-files-check";
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Asks for confirmation, then shows the Quick Setup wizard as a modal dialog owned by this
        /// form. Its settings only take effect after a restart.
        /// </summary>
        private void btnQuickSetup_Click(object sender, EventArgs e)
        {
            var result = MessageBox.Show("Launch Quick Setup Wizard?\n\nThis will help you quickly reconfigure your installation.", 
                                        "Quick Setup", 
                                        MessageBoxButtons.YesNo, 
                                        MessageBoxIcon.Question);
            
            if (result == DialogResult.Yes)
            {
                using var quickSetup = new frmQuickSetup(serviceProvider);
                // The wizard writes the settings file; this form goes on with the settings it read.
                if (quickSetup.ShowDialog(this) == DialogResult.OK && quickSetup.SetupCompleted)
                {
                    MessageBox.Show("Please restart the application to use the settings of the Quick Setup wizard.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // The bare file name is resolved relative to the current working directory, unlike the
            // full path used for auto-start.
            Process.Start("Application.Console.exe");
        }

        /// <summary>
        /// Installs the Windows service and then removes the Run registry entry, so the console
        /// does not also start at logon.
        /// </summary>
        private void btnInstallService_Click(object sender, EventArgs e)
        {
            ServiceManager.InstallService(this.serviceName, this.servicePath);
            // If the box was checked, this change already triggers ConfigureAutoStart. The
            // explicit call below also covers a box that was already unchecked.
            chkAutoStartWithWindows.Checked = false;
            ConfigureAutoStart();
        }

        private void btnUninstallService_Click(object sender, EventArgs e)
        {
            ServiceManager.UninstallService(this.serviceName);
        }

        private void btnStartService_Click(object sender, EventArgs e)
        {
            ServiceManager.StartService(this.serviceName);
        }

        private void btnStopService_Click(object sender, EventArgs e)
        {
            ServiceManager.StopService(this.serviceName);
        }

        /// <summary>
        /// Each toggle writes or removes the registry entry at once, separately from Save. Loading
        /// the fields in Initiate can trigger it as well.
        /// </summary>
        private void chkAutoStartWithWindows_CheckedChanged(object sender, EventArgs e)
        {
            ConfigureAutoStart();
        }

        /// <summary>
        /// The notification panel and the default receiver field are usable only while the
        /// Communication API is enabled.
        /// </summary>
        private void chkEnableCommunicationAPI_CheckedChanged(object sender, EventArgs e)
        {
            if (chkEnableCommunicationAPI.Checked)
            {
                pnlNotifications.Enabled = true;
                txtDefaultReceiver.Enabled = true;
            }
            else
            {
                pnlNotifications.Enabled = false;
                txtDefaultReceiver.Enabled = false;
            }
        }

        /// <summary>
        /// The two scan fields are usable only while the NDI API is enabled. Their values are still
        /// parsed on save while they are disabled.
        /// </summary>
        private void chkNDIApi_CheckedChanged(object sender, EventArgs e)
        {
            if (chkNDIApi.Checked)
            {
                txtNdiScanDuration.Enabled = true;
                txtNdiScanInterval.Enabled = true;
            }
            else
            {
                txtNdiScanInterval.Enabled = false;
                txtNdiScanDuration.Enabled = false;
            }
        }

        /// <summary>
        /// The crontab field is usable only while the file cleaner is enabled.
        /// </summary>
        private void chkFileCleaner_CheckedChanged(object sender, EventArgs e)
        {
            if (chkFileCleaner.Checked)
            {
                txtFileCleanerCrontab.Enabled = true;
            }
            else
            {
                txtFileCleanerCrontab.Enabled = false;
            }
        }

        private void lblCustomer_Click(object sender, EventArgs e)
        {

        }

        private void txtCacheTimeoutInMinutes_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Applies the typed address and credentials, saves everything, then restarts so the new
        /// base address takes effect.
        /// </summary>
        private async void btnUpdate_Click(object sender, EventArgs e)
        {
            options.Value.BaseAddress = txtBaseAddress.Text;
            options.Value.Credentials.Password = txtPassword.Text;
            options.Value.Credentials.Username = txtUsername.Text;
            // The restart waits for the file write to finish.
            await PerformSave();
            // PerformSave shows its own error and returns normally, so the restart follows whether
            // or not the write succeeded.
            RestartApplication();
        }

        /// <summary>
        /// The new instance is started before this one exits, so for a short time two instances run
        /// at once.
        /// </summary>
        private void RestartApplication()
        {
            // Start a new instance of the application
            Process.Start(System.Windows.Forms.Application.ExecutablePath);
            
            // Exit the current instance
            System.Windows.Forms.Application.Exit();
        }
    }
}
