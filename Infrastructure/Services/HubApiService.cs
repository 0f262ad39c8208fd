using System.Net;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using Application.Common.Interfaces;
using Application.Common.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Infrastructure.Services;

/// <summary>
/// Service implementation for external API operations
/// </summary>
public class HubApiService : IHubApiService, IDisposable
{
    private readonly HttpClient _httpClient;
    private readonly ILogger<HubApiService> _logger;
    private readonly IConfiguration _configuration;
    private readonly IOptionsMonitor<ConnectionOptions> _optionsMonitor;
    private readonly IDisposable? _optionsChangedListener;
    
    // Cached options for current operations
    private ConnectionOptions _options;
    private bool _disposed = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="HubApiService"/> class
    /// </summary>
    /// <param name="httpClient">HTTP client configured for Hub API</param>
    /// <param name="logger">Logger instance</param>
    /// <param name="configuration">Configuration instance</param>
    /// <param name="optionsMonitor">Options monitor for connection configuration</param>
    public HubApiService(
        HttpClient httpClient, 
        ILogger<HubApiService> logger,
        IConfiguration configuration,
        IOptionsMonitor<ConnectionOptions> optionsMonitor)
    {
        _httpClient = httpClient;
        _logger = logger;
        _configuration = configuration;
        _optionsMonitor = optionsMonitor;
        
        // Monitor configuration changes
        _optionsChangedListener = optionsMonitor.OnChange(OptionsChanged);
        _options = optionsMonitor.CurrentValue;
    }

    /// <inheritdoc />
    public async Task<ApplicationResult> RefreshCustomerInfoAsync(CancellationToken cancellationToken = default)
    {
        if (!_options.HubApi.Enabled)
        {
            _logger.LogDebug("Hub API is disabled, skipping customer info refresh");
            return ApplicationResult.Success; // Return success to not break startup flow
        }

        // Only the refresh needs the hub key. The version report authenticates with the customer
        // GUID instead.
        if (string.IsNullOrEmpty(_options.HubApi.Key))
        {
            _logger.LogError("Hub API key is not configured");
            return ApplicationResult.Failed(new ApplicationError
            {
                Code = "HubApiKeyMissing",
                Description = "Hub API key is not configured"
            });
        }

        try
        {
            // Extract hostname from BaseAddress
            var hostname = ExtractHostnameFromBaseAddress(_options.BaseAddress);
            if (string.IsNullOrEmpty(hostname))
            {
                _logger.LogError("Could not extract hostname from BaseAddress: {BaseAddress}", _options.BaseAddress);
                return ApplicationResult.Failed(new ApplicationError
                {
                    Code = "InvalidBaseAddress",
                    Description = "Invalid BaseAddress configuration"
                });
            }

            _logger.LogInformation("Refreshing customer info for hostname: {Hostname}", hostname);

            var request = new FindCustomerByHostnameRequest
            {
                Hostname = hostname
            };

            // DefaultRequestHeaders applies to every later request on this shared client, and
            // ReportAbsVersionAsync puts a different value under the same header name. Clearing
            // first drops any earlier value, so the request carries one X-OVP-Key and it holds the
            // hub key.
            _httpClient.DefaultRequestHeaders.Clear();
            _httpClient.DefaultRequestHeaders.Add("X-OVP-Key", _options.HubApi.Key);

            var response = await _httpClient.PostAsJsonAsync("/api/customers/find-by-hostname", request, cancellationToken);
            
            // This check has to run before EnsureSuccessStatusCode. That call would throw on 404,
            // and the catch would report RefreshFailed instead of CustomerNotFound.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                _logger.LogWarning("Customer not found for hostname: {Hostname}", hostname);
                
                // Check if we have existing customer data - if so, continue operating
                if (!string.IsNullOrEmpty(_options.CustomerInfo.CustomerGuid))
                {
                    _logger.LogWarning("Customer not found but we have existing customer data - keeping existing configuration");
                    return ApplicationResult.Success;
                }
                
                // No existing customer data - mark as critical
                _logger.LogCritical("Customer not found and no existing customer data available for hostname: {Hostname}", hostname);
                return ApplicationResult.Failed(new ApplicationError
                {
                    Code = "CustomerNotFound",
                    Description = "Customer not found and no existing data available"
                });
            }

            // Any other non-success status throws here and lands in the catch. If a CustomerGuid
            // is already known, even a server error counts as success there.
            response.EnsureSuccessStatusCode();

            // A body that is JSON null yields null here. A malformed body throws and goes to the
            // catch.
            var customerInfo = await response.Content.ReadFromJsonAsync<CustomerInfoResponse>(cancellationToken);
            if (customerInfo == null)
            {
                _logger.LogError("Failed to parse customer info response");
                return ApplicationResult.Failed(new ApplicationError
                {
                    Code = "InvalidResponse",
                    Description = "Invalid response from Hub API"
                });
            }
            
            _logger.LogInformation("Retrieved customer info: {CustomerName} ({CustomerGuid})", 
                customerInfo.CustomerName, customerInfo.CustomerGuid);

            // Update configuration in memory and persist changes
            await UpdateCustomerInfoInConfiguration(customerInfo);

            return ApplicationResult.Success;
        }
        catch (Exception ex)
        {
            // Check if we have existing customer data - if so, continue operating
            if (!string.IsNullOrEmpty(_options.CustomerInfo.CustomerGuid))
            {
                _logger.LogWarning(ex, "Failed to refresh customer info, but existing customer data is available - continuing");
                return ApplicationResult.Success;
            }
            
            // No existing customer data and refresh failed - mark as critical
            _logger.LogCritical(ex, "Failed to refresh customer info and no existing customer data available");
            // ex.Message is passed on in the description given to the caller.
            return ApplicationResult.Failed(new ApplicationError
            {
                Code = "RefreshFailed",
                Description = "Failed to refresh customer info: " + ex.Message
            });
        }
    }

    /// <inheritdoc />
    public async Task<ApplicationResult> ReportAbsVersionAsync(CancellationToken cancellationToken = default)
    {
        if (!_options.HubApi.Enabled)
        {
            _logger.LogDebug("Hub API is disabled, skipping ABS version report");
            return ApplicationResult.Success; // Return success to not break startup flow
        }

        // A GUID is needed both for the URL and for the header, so a refresh that succeeded has to
        // run first.
        if (string.IsNullOrEmpty(_options.CustomerInfo.CustomerGuid))
        {
            _logger.LogError("Customer GUID is not available, cannot report ABS version");
            return ApplicationResult.Failed(new ApplicationError
            {
                Code = "CustomerGuidMissing",
                Description = "Customer GUID is not available"
            });
        }

        try
        {
            // Get version from the Console assembly (main application)
            var consoleAssembly = GetConsoleAssembly();
            var version = consoleAssembly?.GetName().Version?.ToString() ?? "Unknown";
            var buildDate = GetAssemblyBuildDate(consoleAssembly);

            _logger.LogInformation("Reporting ABS version {Version} built on {BuildDate} for customer {CustomerGuid}", 
                version, buildDate, _options.CustomerInfo.CustomerGuid);

            var request = new AbsVersionRequest
            {
                AbsVersion = version,
                AbsVersionDate = buildDate
            };

            _httpClient.DefaultRequestHeaders.Clear();
            // This call sends the customer GUID, not the hub key, in X-OVP-Key. It clears first so
            // no key left by RefreshCustomerInfoAsync goes along with it.
            _httpClient.DefaultRequestHeaders.Add("X-OVP-Key", _options.CustomerInfo.CustomerGuid);

            var response = await _httpClient.PostAsJsonAsync($"/api/customers/{_options.CustomerInfo.CustomerGuid}/abs-version", request, cancellationToken);
            response.EnsureSuccessStatusCode();

            _logger.LogInformation("Successfully reported ABS version to Hub API");
            return ApplicationResult.Success;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to report ABS version to Hub API");
            return ApplicationResult.Failed(new ApplicationError
            {
                Code = "VersionReportFailed",
                Description = "Failed to report ABS version: " + ex.Message
            });
        }
    }

    /// <summary>
    /// Extracts hostname from base address URL
    /// So we extract it from the configured BaseAddress.
    /// </summary>
    /// <param name="baseAddress">Base address URL</param>
    /// <returns>Hostname or empty string if extraction fails</returns>
    private string ExtractHostnameFromBaseAddress(string baseAddress)
    {
        try
        {
            if (Uri.TryCreate(baseAddress, UriKind.Absolute, out var uri))
            {
                return uri.Host;
            }
            return string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Updates customer info in configuration both in memory and in appsettings.json file
    /// </summary>
    /// <param name="customerInfo">Customer information to update</param>
    private async Task UpdateCustomerInfoInConfiguration(CustomerInfoResponse customerInfo)
    {
        try
        {
            // Update in-memory configuration
            _configuration["ConnectionOptions:CustomerInfo:CustomerGuid"] = customerInfo.CustomerGuid;
            // Values are stored as strings. IsInternal becomes "True" or "False", which
            // configuration binding reads back as a bool.
            _configuration["ConnectionOptions:CustomerInfo:CustomerId"] = customerInfo.CustomerId.ToString();
            _configuration["ConnectionOptions:CustomerInfo:CustomerName"] = customerInfo.CustomerName;
            _configuration["ConnectionOptions:CustomerInfo:BaseAddress"] = customerInfo.BaseAddress;
            _configuration["ConnectionOptions:CustomerInfo:ProductType"] = customerInfo.ProductType;
            _configuration["ConnectionOptions:CustomerInfo:Version"] = customerInfo.Version;
            _configuration["ConnectionOptions:CustomerInfo:CountryCode"] = customerInfo.CountryCode;
            _configuration["ConnectionOptions:CustomerInfo:IsInternal"] = customerInfo.IsInternal.ToString();

            // Also update our cached options
            _options.CustomerInfo ??= new CustomerInfo();
            // Once the cached options hold the new GUID, a later throw reaches the caller's catch
            // with a non-empty CustomerGuid. The refresh then reports success.
            _options.CustomerInfo.CustomerGuid = customerInfo.CustomerGuid;
            _options.CustomerInfo.CustomerId = customerInfo.CustomerId;
            _options.CustomerInfo.CustomerName = customerInfo.CustomerName;
            _options.CustomerInfo.BaseAddress = customerInfo.BaseAddress;
            _options.CustomerInfo.ProductType = customerInfo.ProductType;
            _options.CustomerInfo.Version = customerInfo.Version;
            _options.CustomerInfo.CountryCode = customerInfo.CountryCode;
            _options.CustomerInfo.IsInternal = customerInfo.IsInternal;

            // Persist to appsettings.json file
            await WriteToAppSettingsFile(customerInfo);

            _logger.LogInformation("Successfully updated customer info in configuration and appsettings.json");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to update customer info in configuration");
            throw;
        }
    }

    /// <summary>
    /// Writes customer info to appsettings.json file
    /// </summary>
    /// <param name="customerInfo">Customer information to persist</param>
    private async Task WriteToAppSettingsFile(CustomerInfoResponse customerInfo)
    {
        try
        {
            // BaseDirectory is the application's own directory, not the working directory.
            var appSettingsPath = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
            
            // Without the file, the new data lives only in memory and is fetched again on the next
            // start.
            if (!File.Exists(appSettingsPath))
            {
                _logger.LogWarning("appsettings.json not found at {Path}, customer info will only be stored in memory", appSettingsPath);
                return;
            }

            // Read existing JSON content
            var jsonContent = await File.ReadAllTextAsync(appSettingsPath);
            
            // Configure JsonDocumentOptions to handle comments and trailing commas
            var documentOptions = new JsonDocumentOptions
            {
                CommentHandling = JsonCommentHandling.Skip,
                AllowTrailingCommas = true
            };
            
            // With Skip, comments are read past but not kept. Rewriting the file drops every
            // comment and trailing comma it had.
            using var jsonDocument = JsonDocument.Parse(jsonContent, documentOptions);
            var rootElement = jsonDocument.RootElement;

            // Convert to mutable structure for modification
            var mutableJson = new Dictionary<string, object?>();
            
            // Copy all existing properties
            foreach (var property in rootElement.EnumerateObject())
            {
                // Each top-level value is round-tripped unchanged. Only ConnectionOptions is
                // rebuilt below. Key lookup here is case-sensitive, unlike configuration keys.
                mutableJson[property.Name] = JsonSerializer.Deserialize<object>(property.Value.GetRawText());
            }

            // Ensure ConnectionOptions section exists
            if (!mutableJson.ContainsKey("ConnectionOptions"))
            {
                mutableJson["ConnectionOptions"] = new Dictionary<string, object?>();
            }

            // Serializing and deserializing turns the stored value into a mutable dictionary. A
            // JSON null becomes an empty dictionary. A non-object value throws JsonException,
            // which sends the write to the text fallback.
            var connectionOptions = JsonSerializer.Deserialize<Dictionary<string, object?>>(
                JsonSerializer.Serialize(mutableJson["ConnectionOptions"])) ?? new Dictionary<string, object?>();

            // Update CustomerInfo section
            var customerInfoData = new Dictionary<string, object?>
            {
                ["CustomerGuid"] = customerInfo.CustomerGuid,
                ["CustomerId"] = customerInfo.CustomerId,
                ["CustomerName"] = customerInfo.CustomerName,
                ["BaseAddress"] = customerInfo.BaseAddress,
                ["ProductType"] = customerInfo.ProductType,
                ["Version"] = customerInfo.Version,
                ["CountryCode"] = customerInfo.CountryCode,
                ["IsInternal"] = customerInfo.IsInternal
            };

            // The whole CustomerInfo object is replaced, so keys under it that are not listed
            // above are not kept.
            connectionOptions["CustomerInfo"] = customerInfoData;
            mutableJson["ConnectionOptions"] = connectionOptions;

            // Serialize back to JSON with proper formatting
            var options = new JsonSerializerOptions
            {
                WriteIndented = true
            };

            var updatedJson = JsonSerializer.Serialize(mutableJson, options);

            // Write back to file
            await File.WriteAllTextAsync(appSettingsPath, updatedJson);
            _logger.LogDebug("Successfully wrote customer info to appsettings.json at {Path}", appSettingsPath);
        }
        catch (JsonException jsonEx)
        {
            // Only JSON errors from parsing or from rebuilding ConnectionOptions reach the text
            // fallback. File I/O errors are only logged, below.
            _logger.LogError(jsonEx, "JSON parsing error when updating appsettings.json. This may be due to comments or invalid JSON syntax in the file.");
            // Try alternative approach: direct string manipulation for CustomerInfo section
            await TryDirectCustomerInfoUpdate(customerInfo);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to write customer info to appsettings.json file");
            // Don't throw here - in-memory configuration is still updated, so we can continue operation
        }
    }

    /// <summary>
    /// Alternative method to update CustomerInfo by directly manipulating the JSON text
    /// </summary>
    /// <param name="customerInfo">Customer information to persist</param>
    private async Task TryDirectCustomerInfoUpdate(CustomerInfoResponse customerInfo)
    {
        try
        {
            var appSettingsPath = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
            var lines = await File.ReadAllLinesAsync(appSettingsPath);
            
            // Find the CustomerInfo section and update it
            var customerInfoStart = -1;
            var customerInfoEnd = -1;
            var inConnectionOptions = false;
            var inCustomerInfo = false;
            var customerInfoIndent = 0;
            
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i].Trim();
                
                // The first line that has "CustomerInfo" and an opening brace starts the section,
                // wherever it sits in the file. The section ends at the next line that is "}" or,
                // when more properties follow it, "}," after trimming.
                if (line.Contains("\"CustomerInfo\"") && line.Contains("{"))
                {
                    inCustomerInfo = true;
                    inConnectionOptions = true;
                    customerInfoStart = i;
                    // Calculate indentation level
                    customerInfoIndent = GetIndentLevel(lines[i]);
                }
                else if (inConnectionOptions && line.TrimEnd(',') == "}")
                {
                    customerInfoEnd = i;
                    break;
                }
            }
            
            // A section whose closing brace is not on a line of its own, as in a file written on
            // one line, cannot be replaced line by line, so the file is left as it is.
            if (inCustomerInfo && customerInfoEnd < 0)
            {
                _logger.LogWarning("CustomerInfo in appsettings.json does not end on a line of its own; the file is not changed");
                return;
            }

            // Create the new CustomerInfo section with correct indentation
            var contentIndent = new string(' ', customerInfoIndent + 2);
            var newCustomerInfoSection = new List<string>
            {
                new string(' ', customerInfoIndent) + "\"CustomerInfo\": {",
                $"{contentIndent}\"CustomerGuid\": {JsonString(customerInfo.CustomerGuid)},",
                $"{contentIndent}\"CustomerId\": {customerInfo.CustomerId},",
                $"{contentIndent}\"CustomerName\": {JsonString(customerInfo.CustomerName)},",
                $"{contentIndent}\"BaseAddress\": {JsonString(customerInfo.BaseAddress)},",
                $"{contentIndent}\"ProductType\": {JsonString(customerInfo.ProductType)},",
                $"{contentIndent}\"Version\": {JsonString(customerInfo.Version)},",
                $"{contentIndent}\"CountryCode\": {JsonString(customerInfo.CountryCode)},",
                $"{contentIndent}\"IsInternal\": {customerInfo.IsInternal.ToString().ToLower()}",
                // The section keeps the comma of the one it replaces.
                new string(' ', customerInfoIndent) + (customerInfoEnd >= 0 && lines[customerInfoEnd].TrimEnd().EndsWith(",") ? "}," : "}")
            };
            
            // Replace or insert the CustomerInfo section
            var updatedLines = new List<string>();
            
            if (inCustomerInfo)
            {
                // Replace existing CustomerInfo
                updatedLines.AddRange(lines.Take(customerInfoStart));
                updatedLines.AddRange(newCustomerInfoSection);
                updatedLines.AddRange(lines.Skip(customerInfoEnd + 1));
            }
            else
            {
                // Find the last property in ConnectionOptions and add CustomerInfo after it
                updatedLines = new List<string>(lines);
                // This walks from the bottom, so it picks the last brace that
                // IsConnectionOptionsClose accepts. Here customerInfoIndent is still 0, because no
                // CustomerInfo line was found.
                for (int i = lines.Length - 1; i >= 0; i--)
                {
                    if (lines[i].Trim().StartsWith("}") && IsConnectionOptionsClose(lines, i))
                    {
                        // Insert before the closing brace with proper indentation
                        updatedLines.Insert(i, new string(' ', customerInfoIndent) + ",");
                        updatedLines.InsertRange(i + 1, newCustomerInfoSection);
                        break;
                    }
                }
            }
            
            await File.WriteAllLinesAsync(appSettingsPath, updatedLines);
            _logger.LogDebug("Successfully updated customer info using direct file manipulation");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to update customer info using direct file manipulation");
            // Log but don't throw - in-memory configuration is still updated
        }
    }
    
    /// <summary>
    /// A value as a JSON string, quotes and backslashes escaped; null is written as "".
    /// </summary>
    private static string JsonString(string? value) => JsonSerializer.Serialize(value ?? string.Empty);

    /// <summary>
    /// Gets the indentation level of a line
    /// </summary>
    private static int GetIndentLevel(string line)
    {
        // Only leading spaces are counted and a tab stops the count. "    \"CustomerInfo\": {"
        // gives 4.
        int indent = 0;
        foreach (char c in line)
        {
            if (c == ' ') indent++;
            else break;
        }
        return indent;
    }
    
    /// <summary>
    /// Checks if a closing brace belongs to ConnectionOptions
    /// </summary>
    private static bool IsConnectionOptionsClose(string[] lines, int index)
    {
        // Simple check - look backwards for ConnectionOptions or check if we're at the right nesting level
        for (int i = index - 1; i >= 0; i--)
        {
            // Walking upward, the result is true only if a line naming ConnectionOptions comes
            // before any line starting with "}". A section that contains nested objects therefore
            // never matches.
            if (lines[i].Contains("\"ConnectionOptions\""))
                return true;
            if (lines[i].Trim().StartsWith("}"))
                return false; // Found another closing brace first
        }
        return false;
    }

    /// <summary>
    /// Gets the build date of an assembly
    /// </summary>
    /// <param name="assembly">Assembly to get build date from</param>
    /// <returns>Build date or current date if not available</returns>
    private static DateTime GetAssemblyBuildDate(Assembly? assembly)
    {
        try
        {
            if (assembly == null) return DateTime.UtcNow;

            var location = assembly.Location;
            if (!string.IsNullOrEmpty(location) && File.Exists(location))
            {
                // The last write time is the build's and survives a copy, which sets a new
                // creation time; it is read in UTC, as the fallbacks are. In a single-file
                // publish, Location is empty, so UtcNow is used.
                return System.IO.File.GetLastWriteTimeUtc(location);
            }
            return DateTime.UtcNow;
        }
        catch
        {
            return DateTime.UtcNow;
        }
    }

    /// <summary>
    /// Gets the Console assembly (Application.Console) which contains the main application version
    /// </summary>
    /// <returns>Console assembly or null if not found</returns>
    private static Assembly? GetConsoleAssembly()
    {
        try
        {
            // First try to get the entry assembly
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null && IsConsoleAssembly(entryAssembly))
            {
                return entryAssembly;
            }

            // If entry assembly is not the console, try to find it in loaded assemblies
            var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in loadedAssemblies)
            {
                if (IsConsoleAssembly(assembly))
                {
                    return assembly;
                }
            }

            // As a last resort, try to load the Console assembly from the application directory
            var assemblyPath = Path.Combine(AppContext.BaseDirectory, "Application.Console.exe");
            if (File.Exists(assemblyPath))
            {
                // LoadFrom loads the file into the process, where it stays. If it throws, the
                // catch falls back to the entry assembly.
                return Assembly.LoadFrom(assemblyPath);
            }

            // Fallback to entry assembly
            return entryAssembly;
        }
        catch
        {
            // If all else fails, return the entry assembly
            return Assembly.GetEntryAssembly();
        }
    }

    /// <summary>
    /// Checks if the assembly is the Console application assembly
    /// </summary>
    /// <param name="assembly">Assembly to check</param>
    /// <returns>True if it's the Console assembly</returns>
    private static bool IsConsoleAssembly(Assembly assembly)
    {
        return assembly.GetName().Name?.Equals("Application.Console", StringComparison.OrdinalIgnoreCase) == true;
    }

    /// <summary>
    /// Handles configuration changes
    /// </summary>
    /// <param name="options">Updated connection options</param>
    /// <param name="name">Configuration section name</param>
    private void OptionsChanged(ConnectionOptions options, string? name)
    {
        // The whole cached instance is replaced. Values written into _options by
        // UpdateCustomerInfoInConfiguration last only until the next change notification.
        _options = options;
        _logger.LogDebug("Configuration options updated, CustomerGuid: {CustomerGuid}", 
            string.IsNullOrEmpty(options.CustomerInfo.CustomerGuid) ? "(empty)" : options.CustomerInfo.CustomerGuid);
    }

    /// <inheritdoc />
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Protected dispose pattern
    /// </summary>
    /// <param name="disposing">True if disposing</param>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                // Disposing the listener unsubscribes OptionsChanged, so the monitor stops calling
                // into this instance.
                _optionsChangedListener?.Dispose();
            }
            _disposed = true;
        }
    }
}
