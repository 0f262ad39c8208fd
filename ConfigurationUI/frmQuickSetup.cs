/*
 * Runs a four-step setup wizard by showing one of four stacked panels at a time and enabling Next
 * only when the current step's input is valid. Leaving step 1 applies the chosen template to the
 * injected option objects. Step 2 writes the typed address and credentials into the connection
 * options and probes the server. Step 3 fetches categories and locations and lists them all
 * checked, and step 4 builds a text summary. Finish copies the text boxes and checked IDs into the
 * connection options, writes all four option objects to appsettings.user.json and closes with
 * DialogResult.OK; the option objects are edited in place, so changes stay in them even if the
 * wizard is later cancelled.
 */
using System.Text;
using System.Text.Json;
using Application.Common.Exceptions;
using Application.Common.Interfaces;
using Application.Common.Models;
using ConfigurationUI.Helpers;
using ConfigurationUI.Wrappers;
using Domain.Entities.Legacy;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace ConfigurationUI;

public partial class frmQuickSetup : Form
{
    private readonly IOvpApiService ovpApiService;
    private readonly IAuthTokenService authTokenService;
    private readonly IOptionsMonitor<ConnectionOptions> options;
    private readonly IOptions<CommunicationApi> communicationApiOptions;
    private readonly IOptions<NDIApi> ndiApi;
    private readonly IOptions<PublisherOptions> publisherOptions;

    /// <summary>
    /// Set only by ShowStep; CanProceedToNextStep, UpdateNavigationButtons and btnNext_Click all
    /// branch on it.
    /// </summary>
    private int currentStep = 1;
    private const int TotalSteps = 4;
    /// <summary>
    /// True only after a successful server probe; any edit to the three connection boxes clears it,
    /// which is what keeps Next off on step 2.
    /// </summary>
    private bool isVerified = false;
    /// <summary>
    /// Null until a fetch has filled it; a null list makes the next visit to step 3 fetch again.
    /// </summary>
    private List<ABSCategoryModel>? availableCategories;
    private List<ABSLocationModel>? availableLocations;
    /// <summary>
    /// Set while a fetch is awaited so that a second visit to step 3 does not start a parallel
    /// fetch.
    /// </summary>
    private bool isLoading;

    /// <summary>
    /// Becomes true only after the settings file was written; cancelling or a failed save leaves it
    /// false.
    /// </summary>
    public bool SetupCompleted { get; private set; }

    /// <summary>
    /// GetRequiredService throws if a service is not registered, so the form cannot be built unless
    /// all six resolve.
    /// </summary>
    public frmQuickSetup(IServiceProvider serviceProvider)
    {
        InitializeComponent();
        this.ovpApiService = serviceProvider.GetRequiredService<IOvpApiService>();
        this.authTokenService = serviceProvider.GetRequiredService<IAuthTokenService>();
        this.options = serviceProvider.GetRequiredService<IOptionsMonitor<ConnectionOptions>>();
        this.ndiApi = serviceProvider.GetRequiredService<IOptions<NDIApi>>();
        this.publisherOptions = serviceProvider.GetRequiredService<IOptions<PublisherOptions>>();
        this.communicationApiOptions = serviceProvider.GetRequiredService<IOptions<CommunicationApi>>();
    }

    private void frmQuickSetup_Load(object sender, EventArgs e)
    {
        // Municipal is the default pick; setting Checked raises rbTemplate_CheckedChanged before
        // ShowStep runs.
        rbTemplateMunicipal.Checked = true;
        ShowStep(1);
        UpdateNavigationButtons();
    }

    /// <summary>
    /// Makes exactly one panel visible for steps 1 to 4; any other value hides all four and keeps
    /// the old title. Entering step 3 may start a fetch, and entering step 4 always rebuilds the
    /// summary.
    /// </summary>
    private void ShowStep(int step)
    {
        currentStep = step;

        // Hide all panels
        pnlStep1.Visible = false;
        pnlStep2.Visible = false;
        pnlStep3.Visible = false;
        pnlStep4.Visible = false;

        // Show current panel
        switch (step)
        {
            case 1:
                pnlStep1.Visible = true;
                lblStepTitle.Text = "Step 1 of 4: Choose Installation Type";
                break;
            case 2:
                pnlStep2.Visible = true;
                lblStepTitle.Text = "Step 2 of 4: Connection Settings";
                break;
            case 3:
                pnlStep3.Visible = true;
                lblStepTitle.Text = "Step 3 of 4: Select Categories & Locations";
                // When a fetch starts, this call returns at its first await, so the button update
                // below sees an empty list and turns Next off; the select-all after loading turns
                // it on again through ItemChecked.
                LoadCategoriesAndLocations();
                break;
            case 4:
                pnlStep4.Visible = true;
                lblStepTitle.Text = "Step 4 of 4: Review & Finish";
                PopulateReview();
                break;
        }

        UpdateNavigationButtons();
    }

    /// <summary>
    /// Back is off on step 1, and Next reads Finish on the last step.
    /// </summary>
    private void UpdateNavigationButtons()
    {
        btnBack.Enabled = currentStep > 1;
        btnNext.Enabled = CanProceedToNextStep();
        btnNext.Text = currentStep == TotalSteps ? "Finish" : "Next >";
    }

    /// <summary>
    /// Step 4 always allows Finish, and an unknown step never allows Next.
    /// </summary>
    private bool CanProceedToNextStep()
    {
        switch (currentStep)
        {
            case 1:
                return rbTemplateBasic.Checked || rbTemplateChurch.Checked ||
                       rbTemplateMunicipal.Checked || rbTemplateCustom.Checked;
            case 2:
                return isVerified && !string.IsNullOrWhiteSpace(txtBaseAddress.Text);
            case 3:
                // Ensure at least one category is selected
                return lvCategories.CheckedItems.Count > 0;
            case 4:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// An async void click handler, so every exception must be caught here. The button stays
    /// disabled during the probe and is re-enabled in finally whatever the outcome.
    /// </summary>
    private async void btnVerifyConnection_Click(object sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(txtBaseAddress.Text))
        {
            MessageBox.Show("Please enter a base address.", "Validation Error",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // Only a blank address is refused; empty username or password still go to the probe.
        btnVerifyConnection.Enabled = false;
        lblConnectionStatus.Text = "Verifying connection...";
        lblConnectionStatus.ForeColor = Color.Orange;
        pbarConnection.Visible = true;

        try
        {
            // Update options for testing
            options.CurrentValue.BaseAddress = txtBaseAddress.Text;
            // These writes stay in the options even if the probe then fails; FinishSetup copies
            // the boxes again before saving.
            options.CurrentValue.Credentials.Username = txtUsername.Text;
            options.CurrentValue.Credentials.Password = txtPassword.Text;
            
            // Also update the services
            ovpApiService.UpdateBaseAddress(txtBaseAddress.Text);
            authTokenService.UpdateBaseAddress(txtBaseAddress.Text);

            // Try to get customer to test connection
            var customer = await this.ovpApiService.GetCustomerAsync(CancellationToken.None);

            // A null customer counts as failure without an exception; on success the customer's
            // Header is shown.
            if (customer != null)
            {
                lblConnectionStatus.Text = $"✓ Connected to: {customer.Header}";
                lblConnectionStatus.ForeColor = Color.DarkGreen;
                isVerified = true;
                UpdateNavigationButtons();
            }
            else
            {
                lblConnectionStatus.Text = "✗ No customer found";
                lblConnectionStatus.ForeColor = Color.Red;
                isVerified = false;
            }
        }
        catch (ApiException apiEx)
        {
            // ApiException is caught before Exception so the API's reason phrase is shown; any
            // other error shows its message.
            MessageBox.Show($"Failed to verify connection!\n\n{apiEx.ReasonPhrase}", "Connection Error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            lblConnectionStatus.Text = "✗ Connection failed";
            lblConnectionStatus.ForeColor = Color.Red;
            isVerified = false;
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Unexpected error: {ex.Message}", "Error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            lblConnectionStatus.Text = "✗ Connection failed";
            lblConnectionStatus.ForeColor = Color.Red;
            isVerified = false;
        }
        finally
        {
            pbarConnection.Visible = false;
            btnVerifyConnection.Enabled = true;
            // A failed test turns Next off again.
            UpdateNavigationButtons();
        }
    }

    /// <summary>
    /// Async void: the caller regains control at the first await, so the step 3 title already shows
    /// while the lists are hidden.
    /// </summary>
    private async void LoadCategoriesAndLocations()
    {
        // Fetches only once per wizard. Returning to this step keeps the earlier lists and checks,
        // even if the address was changed in step 2. If either fetch throws, at least one list
        // stays null, so the next visit tries again. A visit while a fetch runs starts no second.
        if (!isLoading && (availableCategories == null || availableLocations == null))
        {
            isLoading = true;
            // Hide lists and buttons while loading
            lvCategories.Visible = false;
            lvLocations.Visible = false;
            btnSelectAllCategories.Enabled = false;
            btnDeselectAllCategories.Enabled = false;
            btnSelectAllLocations.Enabled = false;
            btnDeselectAllLocations.Enabled = false;

            // Display loading text
            var lblLoading = new Label
            {
                Text = "Loading categories and locations, please wait...",
                AutoSize = false,
                Size = new Size(600, 30),
                Location = new Point(40, 180),
                Font = new Font("Segoe UI", 12, FontStyle.Bold),
                ForeColor = Color.DarkBlue,
                TextAlign = ContentAlignment.MiddleCenter
            };
            // The temporary label sits on top of the panel and is removed and disposed in finally,
            // however the fetch ends.
            pnlStep3.Controls.Add(lblLoading);
            lblLoading.BringToFront();

            try
            {
                // Clear previous data
                lvCategories.Items.Clear();
                lvLocations.Items.Clear();

                // Try to fetch categories and locations from server
                availableCategories = (await this.ovpApiService.GetCategoriesAsync(CancellationToken.None)).ToList();
                // Categories are fetched before locations, one after the other; if the location
                // call throws, categories stay stored but neither list gets items, and the next
                // visit fetches both again.
                availableLocations = (await this.ovpApiService.GetLocationsAsync(CancellationToken.None)).ToList();

                // Sort ascending by Title/Name
                var sortedCategories = availableCategories
                    .Select(c => new ListViewItem($"{c.Title} ({c.Code})")
                    {
                        Tag = c,
                        Checked = false
                    })
                    .OrderBy(c => c.Text)
                    .ToArray();

                // Each item shows "Title (Code)" and keeps the model in Tag, which FinishSetup
                // reads back for the Id; sorting is by that text, so "Board (B1)" comes before
                // "Council (C2)".
                lvCategories.Items.AddRange(sortedCategories);

                var sortedLocations = availableLocations
                    .Select(l => new ListViewItem(l.Name)
                    {
                        Tag = l,
                        Checked = false
                    })
                    .OrderBy(l => l.Text)
                    .ToArray();

                lvLocations.Items.AddRange(sortedLocations);

                // Default to select all categories and locations
                btnSelectAllCategories_Click(null, EventArgs.Empty);
                // The handlers ignore their sender, so null is passed; checking each category
                // raises lvCategories_ItemChecked, which turns Next on after the first one.
                btnSelectAllLocations_Click(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Failed to load categories and locations: {ex.Message}", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Cleared before anything else in finally, so a later visit can retry after a
                // failure.
                isLoading = false;
                // Restore visibility and buttons state
                pnlStep3.Controls.Remove(lblLoading);
                lblLoading.Dispose();

                lvCategories.Visible = true;
                lvLocations.Visible = true;
                btnSelectAllCategories.Enabled = true;
                btnDeselectAllCategories.Enabled = true;
                btnSelectAllLocations.Enabled = true;
                btnDeselectAllLocations.Enabled = true;
            }
        }
    }

    /// <summary>
    /// The password is never included.
    /// </summary>
    private void PopulateReview()
    {
        var review = new StringBuilder();
        // AppendLine after a text ending in \n leaves a blank line below the heading.
        review.AppendLine("=== Configuration Summary ===\n");

        // Installation type
        string templateType = "Custom";
        // Both the Custom pick and no pick at all fall through to the default "Custom".
        if (rbTemplateBasic.Checked) templateType = "Basic Recording Setup";
        else if (rbTemplateChurch.Checked) templateType = "Church Configuration";
        else if (rbTemplateMunicipal.Checked) templateType = "Municipal Hall Setup";

        review.AppendLine($"Installation Type: {templateType}\n");

        // Connection
        review.AppendLine("Connection Settings:");
        review.AppendLine($"  Base Address: {txtBaseAddress.Text}");
        review.AppendLine($"  Username: {txtUsername.Text}");
        review.AppendLine($"  Status: {(isVerified ? "Verified ✓" : "Not Verified")}\n");

        // Categories
        review.AppendLine($"Selected Categories: ({lvCategories.CheckedItems.Count})");
        // CheckedItems follow list order, so names appear in the sorted order from step 3.
        foreach (ListViewItem item in lvCategories.CheckedItems)
        {
            review.AppendLine($"  • {item.Text}");
        }

        review.AppendLine();

        // Locations
        review.AppendLine($"Selected Locations: ({lvLocations.CheckedItems.Count})");
        foreach (ListViewItem item in lvLocations.CheckedItems)
        {
            review.AppendLine($"  • {item.Text}");
        }

        txtReview.Text = review.ToString();
    }

    private void btnNext_Click(object sender, EventArgs e)
    {
        // On the last step Next acts as Finish; otherwise it advances one step.
        if (currentStep == TotalSteps)
        {
            FinishSetup();
        }
        else
        {
            // Apply template settings when moving from step 1
            if (currentStep == 1)
            {
                // Runs each time the user leaves step 1, including after going back, so the
                // then-selected template is applied again.
                ApplyTemplateSettings();
            }

            ShowStep(currentStep + 1);
        }
    }

    /// <summary>
    /// Hands the option instances themselves to ApplyTemplate; a null template from
    /// GetSelectedTemplate means nothing is applied.
    /// </summary>
    private void ApplyTemplateSettings()
    {
        // Get selected template
        var template = ConfigurationTemplate.GetSelectedTemplate(
            rbTemplateBasic.Checked,
            rbTemplateChurch.Checked,
            rbTemplateMunicipal.Checked,
            rbTemplateCustom.Checked);

        if (template != null)
        {
            ConfigurationTemplate.ApplyTemplate(template,
                this.options.CurrentValue,
                 this.ndiApi.Value,
                 this.communicationApiOptions.Value,
                 this.publisherOptions.Value);
        }
    }

    /// <summary>
    /// Async void, so errors surface only in the catch here; on failure the form stays open on step
    /// 4 and Finish can be tried again.
    /// </summary>
    private async void FinishSetup()
    {
        try
        {
            // Save connection settings
            options.CurrentValue.BaseAddress = txtBaseAddress.Text;
            // Copied again because the boxes may hold text that no probe has written yet.
            options.CurrentValue.Credentials.Username = txtUsername.Text;
            options.CurrentValue.Credentials.Password = txtPassword.Text;

            // Save selected categories
            options.CurrentValue.CategoryIds = lvCategories.CheckedItems
                .Cast<ListViewItem>()
                .Where(c => c.Tag is ABSCategoryModel)
                .Select(c => ((ABSCategoryModel)c.Tag!).Id)
                .ToArray();

            // Save selected locations
            options.CurrentValue.LocationIds = lvLocations.CheckedItems
                .Cast<ListViewItem>()
                .Where(l => l.Tag is ABSLocationModel)
                .Select(l => ((ABSLocationModel)l.Tag!).Id)
                .ToArray();

            // Save to JSON file
            var settingsWrapper = new AppSettingsWrapper
            {
                ConnectionOptions = this.options.CurrentValue,
                CommunicationApi = this.communicationApiOptions.Value,
                NdiApi = this.ndiApi.Value,
                PublisherOptions = this.publisherOptions.Value
            };

            // All four option objects go into one indented document; the ID arrays above skip any
            // item whose Tag is not the matching model type.
            var json = JsonSerializer.Serialize(settingsWrapper, new JsonSerializerOptions
            {
                WriteIndented = true
            });
            
            // The relative path resolves against the process's current working directory, and an
            // existing file is replaced.
            await File.WriteAllTextAsync("appsettings.user.json", json);

            // Set only after the write succeeded, although the connection options above were
            // already changed even when the write fails.
            SetupCompleted = true;
            MessageBox.Show("Configuration saved successfully!\n\nYou can now start using the ABS system.",
                "Setup Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);

            // Setting DialogResult before Close lets a ShowDialog caller read OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Failed to save configuration: {ex.Message}", "Error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void btnBack_Click(object sender, EventArgs e)
    {
        // Mirrors btnBack being disabled on step 1.
        if (currentStep > 1)
        {
            ShowStep(currentStep - 1);
        }
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        var result = MessageBox.Show(
            "Are you sure you want to cancel the setup?\n\nAny unsaved changes will be lost.",
            "Cancel Setup",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Question);

        // Only Yes closes the form; No keeps the wizard on its current step, and SetupCompleted
        // stays false either way.
        if (result == DialogResult.Yes)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }

    /// <summary>
    /// Shared by all four radios; it fires for the one being unchecked as well as the one being
    /// checked.
    /// </summary>
    private void rbTemplate_CheckedChanged(object sender, EventArgs e)
    {
        UpdateNavigationButtons();
    }

    /// <summary>
    /// Shared by the address, username and password boxes, so any keystroke invalidates the last
    /// probe.
    /// </summary>
    private void txtConnectionField_TextChanged(object sender, EventArgs e)
    {
        isVerified = false;
        lblConnectionStatus.Text = "Click 'Test Connection' to verify";
        lblConnectionStatus.ForeColor = Color.Gray;
        UpdateNavigationButtons();
    }

    /// <summary>
    /// Locations have no such handler because step 3 requires only categories; select-all raises
    /// this once per item.
    /// </summary>
    private void lvCategories_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
        UpdateNavigationButtons();
    }

    private void btnSelectAllCategories_Click(object sender, EventArgs e)
    {
        foreach (ListViewItem item in lvCategories.Items)
        {
            item.Checked = true;
        }
    }

    private void btnDeselectAllCategories_Click(object sender, EventArgs e)
    {
        // Unchecking every category turns Next off on step 3 through ItemChecked.
        foreach (ListViewItem item in lvCategories.Items)
        {
            item.Checked = false;
        }
    }

    private void btnSelectAllLocations_Click(object sender, EventArgs e)
    {
        foreach (ListViewItem item in lvLocations.Items)
        {
            item.Checked = true;
        }
    }

    private void btnDeselectAllLocations_Click(object sender, EventArgs e)
    {
        foreach (ListViewItem item in lvLocations.Items)
        {
            item.Checked = false;
        }
    }
}
