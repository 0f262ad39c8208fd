/*
 * Deletes or archives old files for the categories listed in the options. For each category it
 * asks the OVP API for the configuration and the rules, then applies each enabled rule to the file
 * system. A failing rule is logged and the next one runs, but a failing API call ends the whole
 * run. The category ids are read from the current options on each run.
 */
using System.IO.Compression;
using Application.Common.Interfaces;
using Application.Common.Models;
using Domain.Entities.Legacy;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Infrastructure.FileCleaner;

/// <summary>
/// For each configured category whose configuration enables the file cleaner, applies its enabled
/// rules: the files under Directory (and its subfolders when Recursive) that end in FileExtension
/// and are older than DaysToKeep days go into the zip ArchiveFileName when Archive, and are
/// deleted when Delete.
/// </summary>
public class FileCleanerService : IFileCleanerService
{
    private readonly IOvpApiService ovpApiService;
    private readonly IOptionsMonitor<ConnectionOptions> options;
    private readonly ILogger<FileCleanerService> logger;

    public FileCleanerService(IOvpApiService ovpApiService, IOptionsMonitor<ConnectionOptions> options, ILogger<FileCleanerService> logger)
    {
        this.ovpApiService = ovpApiService;
        this.options = options;
        this.logger = logger;
    }

    public async Task CleanAsync(CancellationToken cancellationToken)
    {
        foreach (var categoryId in options.CurrentValue.CategoryIds)
        {
            var configuration = await ovpApiService.GetCategoryConfigurationAsync(categoryId, cancellationToken);
            // A null configuration counts as disabled.
            if (configuration?.FileCleanerEnabled != true)
            {
                logger.LogDebug("File cleaner is not enabled for category {CategoryId}", categoryId);
                continue;
            }

            foreach (var rule in (await ovpApiService.GetFileCleanerRulesAsync(categoryId, cancellationToken)).Where(r => r.Enabled))
            {
                try
                {
                    Apply(rule);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "File cleaner rule {RuleId} on {Directory} failed", rule.Id, rule.Directory);
                }
            }
        }
    }

    private void Apply(ABSFileCleanerRuleModel rule)
    {
        if (string.IsNullOrEmpty(rule.Directory) || !Directory.Exists(rule.Directory))
        {
            logger.LogWarning("File cleaner rule {RuleId}: directory {Directory} does not exist", rule.Id, rule.Directory);
            return;
        }

        // The cutoff is in local time; e.g. DaysToKeep 30 at noon on the 31st selects files last
        // written before noon on the 1st. DaysToKeep 0 selects every file older than now.
        var before = DateTime.Now.AddDays(-rule.DaysToKeep);
        // The extension is compared with the end of the full path, ignoring case; a null extension
        // matches every file.
        var files = Directory.GetFiles(rule.Directory, "*", rule.Recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
            .Where(f => f.EndsWith(rule.FileExtension ?? "", StringComparison.OrdinalIgnoreCase) && File.GetLastWriteTime(f) < before)
            .ToList();
        logger.LogInformation("File cleaner rule {RuleId}: {Count} files in {Directory} older than {Days} days", rule.Id, files.Count, rule.Directory, rule.DaysToKeep);

        if (rule.Archive && files.Count > 0)
        {
            // An existing zip is opened for update, so new entries join the old ones; entry names
            // are paths relative to Directory, which keeps subfolders for recursive rules.
            var archivePath = Path.Combine(rule.Directory, rule.ArchiveFileName ?? "archive.zip");
            using var archive = ZipFile.Open(archivePath, File.Exists(archivePath) ? ZipArchiveMode.Update : ZipArchiveMode.Create);
            foreach (var file in files)
            {
                archive.CreateEntryFromFile(file, Path.GetRelativePath(rule.Directory, file));
            }
        }

        // The archive was closed at the end of the block above, so files are deleted only after
        // being written into it; with Delete but not Archive they are removed without a copy. A
        // failed delete ends the rule, leaving the remaining files.
        if (rule.Delete)
        {
            files.ForEach(File.Delete);
        }
    }
}
