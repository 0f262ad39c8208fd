/*
 * Polls the configured base address with "/api" appended on a timer, and publishes an
 * InternetAccessLostEvent through the mediator whenever a check fails on every try. StartAsync
 * creates the timer only when checking is enabled in configuration. Each tick starts one check as
 * a detached task, and a flag keeps checks from overlapping. A check makes up to three GET
 * requests with growing pauses between them, then updates the shared failure count and the time of
 * the last error log, which decide how loudly a failure is logged. StopAsync halts further ticks,
 * and Dispose releases the timer and the HTTP client.
 */
using Application.Common.Interfaces;
using Application.Common.Models;
using Domain.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Infrastructure.Internet.Service;

public class InternetAccessService : IInternetAccessService, IDisposable
{
    private readonly ILogger<InternetAccessService> _logger;
    private readonly IMediator _mediator;
    private Timer? _timer;
    private readonly HttpClient _httpClient;
    private readonly ConnectionOptions _options;
    /// <summary>
    /// Raised before each request and set back to 1 once a request that brings it to 10 returns a
    /// response; starting from 1, the ninth request takes it to 10.
    /// </summary>
    private int _attemptCount;
    private bool _disposed;
    /// <summary>
    /// Counts whole checks, not single requests, that failed in a row; it is cleared only by the
    /// first success after failures.
    /// </summary>
    private int _consecutiveFailures;
    /// <summary>
    /// Local time of the last failure log; null means the next failure is logged at once.
    /// </summary>
    private DateTime? _lastErrorLoggedAt;
    /// <summary>
    /// Kept as an int so Interlocked.Exchange can set and test it in one atomic step; it is 1 while
    /// a check is in flight.
    /// </summary>
    private int _checkRunning;
    private const int MaxRetries = 3;
    private const int MinSecondsBetweenErrorLogs = 60;

    public InternetAccessService(
        ILogger<InternetAccessService> logger,
        IMediator mediator,
        IOptions<ConnectionOptions> options)
    {
        _logger = logger;
        _mediator = mediator;
        // Created and owned by this instance, reused for every request, and released in Dispose.
        _httpClient = new HttpClient();
        _options = options.Value;
        _attemptCount = 1;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        if (_options.CheckInternetAccess.Enabled)
        {
            _logger.LogInformation(
                "Internet access monitoring started - checking connectivity every {CheckEveryMinutes} minute(s) against {BaseAddress}",
                _options.CheckInternetAccess.CheckEveryMinutes,
                _options.BaseAddress);

            // A due time of zero runs the first check right away; after that the timer fires once
            // per configured number of minutes.
            _timer = new Timer(
                CheckInternetAccess,
                null,
                TimeSpan.Zero,
                TimeSpan.FromMinutes(_options.CheckInternetAccess.CheckEveryMinutes)
            );
        }
        else
        {
            _logger.LogInformation("Internet access monitoring is disabled in configuration");
        }

        return Task.CompletedTask;
    }

    private void CheckInternetAccess(object? state)
    {
        // A tick that comes while a slow check still runs is passed over, so checks never overlap
        // on the counters below.
        if (Interlocked.Exchange(ref _checkRunning, 1) == 1)
        {
            return;
        }

        // The timer callback cannot await, so the check runs as a detached task; what it throws,
        // a notification handler's failure among them, is logged when it ends.
        _ = Task.Run(async () =>
        {
            var isAccessible = false;
            Exception? lastException = null;
            var checkAddress = $"{_options.BaseAddress}/api";

            // The pause after a failed attempt is 1000 × attempt ms, so it is 1 s after the first
            // attempt, 2 s after the second, and none after the third.
            for (int attempt = 1; attempt <= MaxRetries; attempt++)
            {
                try
                {
                    _attemptCount++;
                    _logger.LogTrace("Internet connectivity check attempt {Attempt}/{MaxRetries} to {Address}",
                        attempt, MaxRetries, checkAddress);

                    var response = await _httpClient.GetAsync(checkAddress);

                    // Every tenth attempt is logged with its number, then the count starts again.
                    if (_attemptCount == 10)
                    {
                        _logger.LogDebug("Internet connectivity check #{Count} to {Address} - HTTP {StatusCode}",
                            _attemptCount, checkAddress, (int)response.StatusCode);
                        _attemptCount = 1;
                    }

                    // Only a 2xx status counts as access; any other status is recorded as the
                    // attempt's failure.
                    if (response.IsSuccessStatusCode)
                    {
                        isAccessible = true;

                        // The restored message is written once, on the first success after one or
                        // more failed checks.
                        if (_consecutiveFailures > 0)
                        {
                            _logger.LogInformation(
                                "Internet access restored to {Address} after {Failures} consecutive check failures",
                                checkAddress, _consecutiveFailures);

                            _consecutiveFailures = 0;
                            _lastErrorLoggedAt = null;
                        }

                        break;
                    }

                    // Built so that a failure by status code still has an exception to attach to
                    // the final warning.
                    lastException = new HttpRequestException($"HTTP {response.StatusCode}: {response.ReasonPhrase}");

                    if (attempt < MaxRetries)
                    {
                        var delayMs = 1000 * attempt;
                        _logger.LogDebug(
                            "Internet check attempt {Attempt}/{MaxRetries} to {Address} failed with HTTP {StatusCode}. Retrying in {DelayMs}ms...",
                            attempt, MaxRetries, checkAddress, (int)response.StatusCode, delayMs);
                        await Task.Delay(delayMs);
                    }
                }
                catch (Exception ex)
                {
                    // Network errors and timeouts count as failed attempts in the same way as a
                    // bad status.
                    lastException = ex;

                    if (attempt < MaxRetries)
                    {
                        var delayMs = 1000 * attempt;
                        _logger.LogDebug(ex,
                            "Internet check attempt {Attempt}/{MaxRetries} to {Address} failed with exception. Retrying in {DelayMs}ms...",
                            attempt, MaxRetries, checkAddress, delayMs);
                        await Task.Delay(delayMs);
                    }
                }
            }

            // Reached only when all three attempts failed.
            if (!isAccessible)
            {
                _consecutiveFailures++;

                // With MinSecondsBetweenErrorLogs at 60, a failure 30 s after the last log is only
                // traced, while one 60 s or more after it is logged.
                var shouldLogError = !_lastErrorLoggedAt.HasValue ||
                                    (DateTime.Now - _lastErrorLoggedAt.Value).TotalSeconds >= MinSecondsBetweenErrorLogs;

                if (shouldLogError)
                {
                    // The first failure in a row and every tenth one log a warning, and the rest
                    // log at debug level; a tenth failure that falls inside the 60 s window gets
                    // no warning.
                    if (_consecutiveFailures == 1)
                    {
                        _logger.LogWarning(lastException,
                            "Internet access check to {Address} failed after {Retries} attempts. This may indicate network connectivity issues or endpoint unavailability.",
                            checkAddress, MaxRetries);
                    }
                    else if (_consecutiveFailures % 10 == 0)
                    {
                        _logger.LogWarning(lastException,
                            "Internet access still unavailable to {Address} after {Failures} consecutive check failures",
                            checkAddress, _consecutiveFailures);
                    }
                    else
                    {
                        _logger.LogDebug(lastException,
                            "Internet access check to {Address} failed ({Failures} consecutive failures)",
                            checkAddress, _consecutiveFailures);
                    }

                    _lastErrorLoggedAt = DateTime.Now;
                }
                else
                {
                    _logger.LogTrace("Suppressing error log due to flapping protection (last logged {Seconds}s ago)",
                        (DateTime.Now - _lastErrorLoggedAt!.Value).TotalSeconds);
                }

                _logger.LogDebug("Publishing InternetAccessLostEvent due to connectivity failure");
                // Published on every failed check, even when the log is held back, and awaited, so
                // a handler's exception faults the task and is logged by the continuation.
                await _mediator.Publish(new InternetAccessLostEvent());
            }
        }).ContinueWith(check =>
        {
            // Runs whether the check ended normally or faulted.
            if (check.IsFaulted)
            {
                _logger.LogError(check.Exception, "Internet access check failed");
            }

            // Clearing the flag lets the next tick run; if this step were skipped, every later
            // tick would return early.
            Interlocked.Exchange(ref _checkRunning, 0);
        });
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        if (_options.CheckInternetAccess.Enabled)
        {
            _logger.LogInformation("Stopping internet access monitoring service");
            // Stops future ticks only; a check already running still finishes.
            _timer?.Change(Timeout.Infinite, 0);
        }
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        // Guards against disposing the timer and the client twice.
        if (!_disposed)
        {
            _logger.LogDebug("Disposing InternetAccessService resources");

            _timer?.Dispose();
            _httpClient?.Dispose();
            _disposed = true;
        }
        GC.SuppressFinalize(this);
    }
}
