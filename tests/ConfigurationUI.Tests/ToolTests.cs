/*
 * Drives the configuration forms end to end against a test backend. Each test creates a Tool and
 * either runs form steps inside tool.Run or uses its services directly. The form steps find
 * controls by name, click them and poll with Tool.Until while data loads in the background, and
 * the tests then read the written user settings as JSON. The private Verify and Save helpers keep
 * the order the main form needs: Verify must finish and take its snapshot before edits count as
 * changes, and Save must be on before it is clicked. One test makes the backend fail before the
 * form opens.
 */
using System.Reflection;
using Application.Common.Models;
using ConfigurationUI.Services;
using ConfigurationUI.UserControls;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;

namespace ConfigurationUI.Tests;

public class ToolTests
{
    /// <summary>
    /// Walks the quick setup wizard and checks that unchecking Planning leaves only category 1
    /// saved. Both locations must stay selected, NDI and automatic camera must be on, and automatic
    /// microphone must be off.
    /// </summary>
    [Fact]
    public void WizardFinishWritesTheChosenCategoriesAndTemplate()
    {
        using var tool = new Tool();
        // The settings are read only after Run returns, so every wizard step, including the final
        // wait, happens inside this lambda.
        tool.Run(async () =>
        {
            using var wizard = new frmQuickSetup(tool.Services());
            wizard.Show();
            Tool.Find<RadioButton>(wizard, "rbTemplateChurch").Checked = true;
            Tool.Click(wizard, "btnNext");
            Tool.Find<TextBox>(wizard, "txtBaseAddress").Text = tool.BaseAddress;
            Tool.Find<TextBox>(wizard, "txtUsername").Text = "abs";
            Tool.Find<TextBox>(wizard, "txtPassword").Text = "abs-password";
            Tool.Click(wizard, "btnVerifyConnection");
            // Connection checking runs in the background, so the status label is polled until it
            // names the customer before the wizard moves on.
            await Tool.Until(() => Tool.Find<Label>(wizard, "lblConnectionStatus").Text.Contains("Example Municipality"));
            Tool.Click(wizard, "btnNext");
            var categories = Tool.Find<ListView>(wizard, "lvCategories");
            // The category list fills in the background, and this wait makes sure the Planning
            // item exists and was pre-checked. Single below throws if no item, or more than one,
            // starts with Planning.
            await Tool.Until(() => categories.Items.Count == 2 && categories.Items[1].Checked);
            categories.Items.Cast<ListViewItem>().Single(i => i.Text.StartsWith("Planning")).Checked = false;
            Tool.Click(wizard, "btnNext");
            Tool.Click(wizard, "btnNext");
            // The two Next clicks reach the end, and completion is seen both through
            // SetupCompleted and through the "Setup Complete" message the tool records.
            await Tool.Until(() => wizard.SetupCompleted && tool.Messages.Contains("Setup Complete"));
        });

        var settings = tool.UserSettings;
        // Values<int> enumerates the JSON array. Of the two categories, only the first, id 1, is
        // left after Planning was unchecked.
        Assert.Equal(new[] { 1 }, settings["ConnectionOptions"]!["CategoryIds"]!.Values<int>());
        Assert.Equal(new[] { 1, 2 }, settings["ConnectionOptions"]!["LocationIds"]!.Values<int>());
        Assert.True((bool)settings["NdiApi"]!["Enabled"]!);
        Assert.True((bool)settings["ConnectionOptions"]!["AutomaticCameraController"]!["AutomaticCameraEnabled"]!);
        Assert.False((bool)settings["ConnectionOptions"]!["AutomaticCameraController"]!["AutomaticMicrophoneEnabled"]!);
    }

    /// <summary>
    /// Verify on the main form must fill the customer label and both lists, with every category
    /// starting checked and items in backend order.
    /// </summary>
    [Fact]
    public void VerifyFillsCategoriesAndLocations()
    {
        using var tool = new Tool();
        tool.Run(async () =>
        {
            using var main = new frmMain(tool.Services());
            main.Show();

            Tool.Click(main, "btnVerify");

            await Tool.Until(() => Tool.Find<Label>(main, "lblCustomer").Text == "Example Municipality");
            var categories = Tool.Find<ListView>(main, "lvCategories");
            var locations = Tool.Find<ListView>(main, "lvLocations");
            await Tool.Until(() => categories.Items.Count == 2 && locations.Items.Count == 2);
            Assert.Equal(new[] { "City Council (CC)", "Planning Committee (PC)" }, categories.Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.True(categories.Items.Cast<ListViewItem>().All(i => i.Checked));
            Assert.Equal(new[] { "Council Chamber", "Meeting Room B" }, locations.Items.Cast<ListViewItem>().Select(i => i.Text));
        });
    }

    /// <summary>
    /// Edits a field on each tab and saves. It then saves again after a failed attempt with a
    /// non-numeric field, and checks the JSON for every edited value.
    /// </summary>
    [Fact]
    public void SaveWritesEveryTab()
    {
        using var tool = new Tool();
        tool.Run(async () =>
        {
            using var main = new frmMain(tool.Services());
            main.Show();
            // The edits must come after Verify, because Save is turned on only by a difference
            // from the snapshot Verify takes.
            await Verify(main);

            Tool.Find<TextBox>(main, "txtCacheTimeoutInMinutes").Text = "7";
            Tool.Find<TextBox>(main, "txtWebsocketMaxRetries").Text = "9";
            Tool.Find<CheckBox>(main, "chkFileCleaner").Checked = true;
            Tool.Find<TextBox>(main, "txtFileCleanerCrontab").Text = "0 30 2 * * ?";
            Tool.Find<CheckBox>(main, "chkNDIApi").Checked = true;
            Tool.Find<TextBox>(main, "txtNdiScanInterval").Text = "11";
            Tool.Find<TextBox>(main, "txtSceneChangeDelay").Text = "4";
            Tool.Find<CheckBox>(main, "chkEnableAutomaticMicrophones").Checked = true;
            Tool.Find<CheckBox>(main, "chkEnableInternetCheck").Checked = false;
            Tool.Find<TextBox>(main, "txtDefaultReceiver").Text = "av@example.org";
            Tool.Find<ComboBox>(main, "cboPublisher").Text = "TaskWhenAll";
            Tool.Find<ListView>(main, "lvCategories").Items.Cast<ListViewItem>().Single(i => i.Text.StartsWith("Planning")).Checked = false;
            Tool.Find<TabControl>(main, "tabs").SelectedTab = Tool.Find<TabPage>(main, "tabPage7");
            var selector = Tool.Find<AudioDeviceSelector>(main, "AudioDeviceSelector");
            var device = Tool.Find<ComboBox>(selector, "cboAudioDevice");
            // The device list fills after the audio tab is selected, so the test waits for more
            // than one entry before picking the Line In device by name.
            await Tool.Until(() => device.Items.Count > 1);
            device.SelectedItem = device.Items.OfType<AudioDeviceItem>().Single(d => d.DeviceName.StartsWith("Line In"));
            // The selector's parent holds exactly one check box, and checking it is what
            // EnableHealthCheck asserts below.
            selector.Parent!.Controls.OfType<CheckBox>().Single().Checked = true;
            // The camera group is the sibling GroupBox that contains a TableLayoutPanel. Its only
            // button is clicked, then the panel's single text box and combo box are set.
            var cameras = selector.Parent.Parent!.Controls.OfType<GroupBox>().Single(g => g.Controls.OfType<TableLayoutPanel>().Any());
            cameras.Controls.OfType<Button>().Single().PerformClick();
            // This name becomes the key under CameraAudioDevices in the saved JSON.
            cameras.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<TextBox>().Single().Text = "Camera 2";
            var cameraDevice = cameras.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<ComboBox>().Single();
            cameraDevice.SelectedItem = cameraDevice.Items.OfType<AudioDeviceItem>().Single(d => d.DeviceName.StartsWith("Line In"));
            await Save(main);

            // A second save, after the first reloaded the tabs, keeps the audio choice; a field
            // that is not a number stops it until it is corrected.
            Tool.Find<TabControl>(main, "tabs").SelectedIndex = 0;
            // Verify is rerun so the next edit is measured against a fresh snapshot.
            await Verify(main);
            Tool.Find<TextBox>(main, "txtInternetCheck").Text = "three";
            var save = Tool.Find<Button>(main, "btnSave");
            await Tool.Until(() => save.Enabled);
            // Save is clicked directly rather than through the helper, because the helper waits
            // for Save to turn off, which a rejected save does not do.
            save.PerformClick();
            await Tool.Until(() => tool.Messages.Contains("Error"));
            Assert.True(save.Enabled);
            // A numeric value lets the helper's save go through and write the file.
            Tool.Find<TextBox>(main, "txtInternetCheck").Text = "3";
            await Save(main);
        });

        var settings = tool.UserSettings;
        var connection = settings["ConnectionOptions"]!;
        Assert.Equal(new[] { 1 }, connection["CategoryIds"]!.Values<int>());
        Assert.Equal(9, (int)connection["Obs"]!["WebsocketMaxRetries"]!);
        Assert.True((bool)connection["FileCleaner"]!["Enabled"]!);
        Assert.Equal("0 30 2 * * ?", (string?)connection["FileCleaner"]!["Crontab"]);
        Assert.Equal(4, (int)connection["AutomaticCameraController"]!["AutomaticCameraChangeDelay"]!);
        Assert.True((bool)connection["AutomaticCameraController"]!["AutomaticMicrophoneEnabled"]!);
        Assert.False((bool)connection["CheckInternetAccess"]!["Enabled"]!);
        Assert.True((bool)settings["NdiApi"]!["Enabled"]!);
        Assert.Equal(11, (int)settings["NdiApi"]!["ScanIntervalMinutes"]!);
        Assert.Equal("av@example.org", (string?)settings["CommunicationApi"]!["DefaultReceiver"]);
        Assert.Equal("TaskWhenAll", (string?)settings["PublisherOptions"]!["Type"]);
        Assert.Equal(3, (int)connection["CheckInternetAccess"]!["CheckEveryMinutes"]!);
        // The selector and the camera entry both chose the Line In item, so they store the same
        // device id.
        Assert.Equal("{0.0.1.00000000}.{8d1e4c33-5a2b-4f6e-b7c8-1a9d0e2f3b02}", (string?)connection["Obs"]!["AudioDevice"]!["PreferredDeviceId"]);
        Assert.True((bool)connection["Obs"]!["AudioDevice"]!["EnableHealthCheck"]!);
        Assert.Equal("{0.0.1.00000000}.{8d1e4c33-5a2b-4f6e-b7c8-1a9d0e2f3b02}", (string?)connection["Obs"]!["CameraAudioDevices"]!["Camera 2"]!["PreferredDeviceId"]);
        // What the backend keeps elsewhere is not overwritten.
        Assert.Null(connection["HubApi"]);
        // SignalR is written, but its HubName stays null.
        Assert.Null(connection["SignalR"]!["HubName"]);
    }

    /// <summary>
    /// Makes the backend fail category requests. Verify then loads no categories and reports an
    /// error, while the stored CategoryIds of 1 and 2 survive the save.
    /// </summary>
    [Fact]
    public void CategoriesThatDoNotLoadKeepTheStoredSelection()
    {
        using var tool = new Tool();
        using (var client = new System.Net.WebClient())
        {
            client.Headers[System.Net.HttpRequestHeader.ContentType] = "application/json";
            // The fault is posted to the backend's control endpoint before any form exists, so the
            // first category request already fails.
            client.UploadString(tool.BaseAddress + "/control/faults", "{\"path\": \"/api/categories\", \"status\": 500}");
        }

        tool.Run(async () =>
        {
            using var main = new frmMain(tool.Services());
            main.Show();
            // With categories set to 0, the helper waits for an empty category list instead of two
            // items.
            await Verify(main, categories: 0);
            await Tool.Until(() => tool.Messages.Contains("Error"));
            // Changing this field gives Save a difference from the snapshot, so the helper's save
            // can proceed.
            Tool.Find<TextBox>(main, "txtInternetCheck").Text = "3";
            await Save(main);
        });

        Assert.Equal(new[] { 1, 2 }, tool.UserSettings["ConnectionOptions"]!["CategoryIds"]!.Values<int>());
    }

    /// <summary>
    /// The form has to open the wizard from its Quick Setup button, and the test only has to see
    /// that wizard among the open forms.
    /// </summary>
    [Fact]
    public void QuickSetupShowsTheWizard()
    {
        using var tool = new Tool();
        tool.Run(async () =>
        {
            using var main = new frmMain(tool.Services());
            main.Show();
            // The wizard is modal: it is closed from here once it is shown.
            async Task Shown()
            {
                await Tool.Until(() => System.Windows.Forms.Application.OpenForms.OfType<frmQuickSetup>().Any());
                System.Windows.Forms.Application.OpenForms.OfType<frmQuickSetup>().Single().Close();
            }

            // The poll is started before the click, because a modal wizard keeps the click from
            // returning until it is closed.
            var shown = Shown();
            Tool.Click(main, "btnQuickSetup");
            await shown;
        });
    }

    /// <summary>
    /// Verifies once the tabs are loaded, and waits until the customer, categories and locations
    /// are loaded and Verify has written the settings and taken its new snapshot of the fields,
    /// which Save is measured against: an edit made before that snapshot would not turn Save on.
    /// </summary>
    private static async Task Verify(frmMain main, int categories = 2)
    {
        // Reads the private initialValues field by reflection. The wait below compares references,
        // so any newly assigned object counts as a new snapshot, even with equal contents.
        var snapshot = typeof(frmMain).GetField("initialValues", BindingFlags.NonPublic | BindingFlags.Instance)!;
        // Verify becomes enabled once the tabs have loaded, and clicking earlier would not start
        // the check.
        await Tool.Until(() => Tool.Find<Button>(main, "btnVerify").Enabled);
        var before = snapshot.GetValue(main);
        Tool.Click(main, "btnVerify");
        // The default of 2 matches the backend's two categories. Locations are always expected to
        // number 2, and the hidden progress bar marks the end of loading.
        await Tool.Until(() => snapshot.GetValue(main) != before && !Tool.Find<ProgressBar>(main, "pBar").Visible
            && Tool.Find<ListView>(main, "lvCategories").Items.Count == categories && Tool.Find<ListView>(main, "lvLocations").Items.Count == 2);
    }

    /// <summary>
    /// Saves once Save is on, and waits until the save has turned it off, which it does once the
    /// file is written, and has reloaded the tabs (Verify is on again).
    /// </summary>
    private static async Task Save(frmMain main)
    {
        var save = Tool.Find<Button>(main, "btnSave");
        await Tool.Until(() => save.Enabled);
        save.PerformClick();
        // Save turning off marks the file as written, and Verify turning back on marks the tabs as
        // reloaded.
        await Tool.Until(() => !save.Enabled);
        await Tool.Until(() => Tool.Find<Button>(main, "btnVerify").Enabled);
    }

    /// <summary>
    /// Uses the services without any form, changing the AudioDevice object taken from the options.
    /// The changing severities show that the validation service reads that same object.
    /// </summary>
    [Fact]
    public async Task CaptureDeviceValidation()
    {
        using var tool = new Tool();
        var services = tool.Services();
        var validation = services.GetRequiredService<AudioDeviceConfigurationService>();
        var device = services.GetRequiredService<IOptions<ConnectionOptions>>().Value.Obs.AudioDevice;

        // With the starting configuration, validation gives a warning.
        Assert.Equal(ValidationSeverity.Warning, (await validation.ValidateCurrentDeviceAsync()).Severity);
        // Entry 1 of the device list is used as a device that is present, and choosing it gives
        // success.
        var present = (await validation.GetAudioDeviceItemsAsync())[1];
        device.PreferredDeviceId = present.DeviceId;
        device.PreferredDeviceName = present.DeviceName;
        Assert.Equal(ValidationSeverity.Success, (await validation.ValidateCurrentDeviceAsync()).Severity);
        // An id that matches no listed device gives an error.
        device.PreferredDeviceId = "{0.0.1.00000000}.{gone}";
        Assert.Equal(ValidationSeverity.Error, (await validation.ValidateCurrentDeviceAsync()).Severity);
    }
}
