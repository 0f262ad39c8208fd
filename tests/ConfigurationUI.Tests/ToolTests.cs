using Application.Common.Models;
using ConfigurationUI.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;

namespace ConfigurationUI.Tests;

public class ToolTests
{
    [Fact]
    public void WizardFinishWritesTheChosenCategoriesAndTemplate()
    {
        using var tool = new Tool();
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
            await Tool.Until(() => Tool.Find<Label>(wizard, "lblConnectionStatus").Text.Contains("Example Municipality"));
            Tool.Click(wizard, "btnNext");
            var categories = Tool.Find<ListView>(wizard, "lvCategories");
            await Tool.Until(() => categories.Items.Count == 2 && categories.Items[1].Checked);
            categories.Items.Cast<ListViewItem>().Single(i => i.Text.StartsWith("Planning")).Checked = false;
            Tool.Click(wizard, "btnNext");
            Tool.Click(wizard, "btnNext");
            await Tool.Until(() => wizard.SetupCompleted && tool.Messages.Contains("Setup Complete"));
        });

        var settings = tool.UserSettings;
        Assert.Equal(new[] { 1 }, settings["ConnectionOptions"]!["CategoryIds"]!.Values<int>());
        Assert.Equal(new[] { 1, 2 }, settings["ConnectionOptions"]!["LocationIds"]!.Values<int>());
        Assert.True((bool)settings["NdiApi"]!["Enabled"]!);
        Assert.True((bool)settings["ConnectionOptions"]!["AutomaticCameraController"]!["AutomaticCameraEnabled"]!);
        Assert.False((bool)settings["ConnectionOptions"]!["AutomaticCameraController"]!["AutomaticMicrophoneEnabled"]!);
    }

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

    [Fact]
    public void SaveWritesEveryTab()
    {
        using var tool = new Tool();
        tool.Run(async () =>
        {
            using var main = new frmMain(tool.Services());
            main.Show();
            Tool.Click(main, "btnVerify");
            var categories = Tool.Find<ListView>(main, "lvCategories");
            await Tool.Until(() => categories.Items.Count == 2 && Tool.Find<TabPage>(main, "tabPage2").Enabled);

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
            categories.Items.Cast<ListViewItem>().Single(i => i.Text.StartsWith("Planning")).Checked = false;
            var before = File.Exists(Path.Combine(tool.Folder, "appsettings.user.json")) ? File.GetLastWriteTime(Path.Combine(tool.Folder, "appsettings.user.json")) : DateTime.MinValue;
            await Task.Delay(1100);
            Tool.Click(main, "btnSave");
            await Tool.Until(() => File.GetLastWriteTime(Path.Combine(tool.Folder, "appsettings.user.json")) > before && tool.UserSettings["ConnectionOptions"]!["CacheTimeoutInMinutes"]!.Value<int>() == 7);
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
        // What the backend keeps elsewhere is not overwritten.
        Assert.Null(connection["HubApi"]);
        Assert.Null(connection["SignalR"]!["HubName"]);
    }

    [Fact]
    public async Task CaptureDeviceValidation()
    {
        using var tool = new Tool();
        var services = tool.Services();
        var validation = services.GetRequiredService<AudioDeviceConfigurationService>();
        var device = services.GetRequiredService<IOptionsMonitor<ConnectionOptions>>().CurrentValue.Obs.AudioDevice;

        Assert.Equal(ValidationSeverity.Warning, (await validation.ValidateCurrentDeviceAsync()).Severity);
        var present = (await validation.GetAudioDeviceItemsAsync())[1];
        device.PreferredDeviceId = present.DeviceId;
        device.PreferredDeviceName = present.DeviceName;
        Assert.Equal(ValidationSeverity.Success, (await validation.ValidateCurrentDeviceAsync()).Severity);
        device.PreferredDeviceId = "{0.0.1.00000000}.{gone}";
        Assert.Equal(ValidationSeverity.Error, (await validation.ValidateCurrentDeviceAsync()).Severity);
    }
}
