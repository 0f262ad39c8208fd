/*
 * Recalls a preset on a PTZ camera with one HTTP GET, using a client the factory creates under
 * this class's name.
 */
using Application.Common.Interfaces;
using Microsoft.Extensions.Logging;

namespace Infrastructure.Camera;

/// <summary>
/// A PTZ camera with the common HTTP-CGI control: a preset is recalled with
/// GET /cgi-bin/ptzctrl.cgi?ptzcmd&amp;poscall&amp;{preset} on the camera's address.
/// </summary>
public class HttpPtzCameraService : ICameraService
{
    private readonly IHttpClientFactory httpClientFactory;
    private readonly ILogger<HttpPtzCameraService> logger;

    public HttpPtzCameraService(IHttpClientFactory httpClientFactory, ILogger<HttpPtzCameraService> logger)
    {
        this.httpClientFactory = httpClientFactory;
        this.logger = logger;
    }

    public async Task RecallPresetAsync(string cameraUri, string preset, CancellationToken cancellationToken)
    {
        var client = httpClientFactory.CreateClient(nameof(HttpPtzCameraService));
        var address = new Uri(new Uri(cameraUri), $"/cgi-bin/ptzctrl.cgi?ptzcmd&poscall&{Uri.EscapeDataString(preset)}");
        logger.LogInformation("Camera {CameraUri}: recalling preset {Preset}", cameraUri, preset);
        using var response = await client.GetAsync(address, cancellationToken);
        // A refused request is only logged and the caller sees success; network errors and
        // cancellation still throw from GetAsync.
        if (!response.IsSuccessStatusCode)
        {
            logger.LogWarning("Camera {CameraUri} refused preset {Preset}: HTTP {StatusCode}", cameraUri, preset, (int)response.StatusCode);
        }
    }
}
