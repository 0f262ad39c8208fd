/*
 * Serves named-pipe clients one at a time in an endless loop, reading one line per connection. A
 * four-part line starting with ACTIVATE or DEACTIVATE is published through the mediator as a seat
 * activated or deactivated event. Each event also carries the camera and microphone controller
 * addresses from the current connection options. Each non-null line handled without an exception
 * gets an echoing acknowledgment, and then the pipe is disposed.
 */
using System.IO.Pipes;
using Application.Common.Interfaces;
using Application.Common.Models;
using Domain.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Infrastructure.Servers;

public class NamedPipeServer : INamedPipeServer
{
    private readonly ILogger<NamedPipeServer> _logger;
    private readonly IMediator _mediator;
    /// <summary>
    /// Read through CurrentValue on each message, so changed connection options apply from the next
    /// client on.
    /// </summary>
    private readonly IOptionsMonitor<ConnectionOptions> _options;
    private const string PipeName = "ABSPipeServer"; // Unique pipe name
    
    public NamedPipeServer(ILogger<NamedPipeServer> logger, IMediator mediator, IOptionsMonitor<ConnectionOptions> options)
    {
        _logger = logger;
        _mediator = mediator;
        _options = options;
    }
    public async Task Start()
    {
        _logger.LogInformation("Starting named pipe server on pipe: {PipeName}", PipeName);

        // There is no exit condition; each pass handles exactly one client connection.
        while (true)
        {
            // With one server instance allowed, the previous pass's stream must be gone before
            // this one is created. The using declaration disposes it at the end of each pass.
            using var pipeServer = new NamedPipeServerStream(
                PipeName,
                PipeDirection.InOut,
                1,
                PipeTransmissionMode.Byte,
                PipeOptions.Asynchronous
            );

            _logger.LogDebug("Pipe server initiated and waiting for connection on {PipeName}", PipeName);

            await pipeServer.WaitForConnectionAsync();

            _logger.LogDebug("Client connected to pipe server.");

            using var reader = new StreamReader(pipeServer);
            using var writer = new StreamWriter(pipeServer) { AutoFlush = true };

            try
            {
                // Only the first line is read. A client that closes without sending gives null,
                // and no reply is written.
                var message = await reader.ReadLineAsync();

                if (message != null)
                {
                    _logger.LogInformation("Received message from pipe client: {Message}", message);

                    // A command is carried out only with its three parameters; without them it is
                    // answered as an unknown command, so no seat of another broadcast is moved.
                    var broadcastId = 0;
                    var uri = _options.CurrentValue.AutomaticCameraController.CameraController.CameraUri;
                    string cameraPreset = string.Empty;
                    var microphoneController = _options.CurrentValue.AutomaticCameraController.AudioController.MicrophoneControllerUri;
                    string microphoneId = string.Empty;
                    
                    // Splitting on single spaces keeps empty parts, so "ACTIVATE  3 mic1 42" with
                    // a double space gives five parts and is treated as unknown. For "ACTIVATE 3
                    // mic1 42" the preset is "3", the microphone is "mic1" and the broadcast is
                    // 42.
                    var messageParts = message.Split(' ');
                    _logger.LogDebug("Parsed message parts: {Parts}", string.Join(", ", messageParts));
                    if (messageParts.Length == 4)
                    {
                        cameraPreset = messageParts[1];
                        microphoneId = messageParts[2];
                        // A non-numeric fourth part makes int.Parse throw. The general catch logs
                        // it, and the client gets no acknowledgment.
                        broadcastId = int.Parse(messageParts[3]);
                    }

                    // The keyword is checked only as a prefix, ignoring case. "DEACTIVATE" does
                    // not start with "ACTIVATE", so the branches never overlap.
                    if (messageParts.Length == 4 && message.StartsWith("ACTIVATE", StringComparison.CurrentCultureIgnoreCase))
                    {
                        _logger.LogInformation("Processing ACTIVATE command for broadcast {BroadcastId}, camera preset {CameraPreset}", broadcastId, cameraPreset);

                        await _mediator.Publish(new SeatActivatedEvent()
                        {
                            BroadcastId = broadcastId,
                            CameraPreset = cameraPreset,
                            CameraUri = uri,
                            MicrophoneControllerUri = microphoneController,
                            MicrophoneId = microphoneId
                        });
                    }
                    else if (messageParts.Length == 4 && message.StartsWith("DEACTIVATE", StringComparison.CurrentCultureIgnoreCase))
                    {
                        _logger.LogInformation("Processing DEACTIVATE command for broadcast {BroadcastId}, camera preset {CameraPreset}", broadcastId, cameraPreset);

                        await _mediator.Publish(new SeatDeactivatedEvent()
                        {
                            BroadcastId = broadcastId,
                            CameraPreset = cameraPreset,
                            CameraUri = uri,
                            MicrophoneControllerUri = microphoneController,
                            MicrophoneId = microphoneId
                        });
                    }
                    else
                    {
                        // Unknown commands still reach the acknowledgment below, so the reply
                        // alone does not show whether an event was published.
                        _logger.LogWarning("Received unknown command: {Message}", message);
                    }

                    // Send acknowledgment back to the client
                    await writer.WriteLineAsync($"200 OK: {message}");
                }
            }
            catch (IOException ioEx)
            {
                // Raised when the client breaks off before the read or reply completes; the loop
                // then waits for the next client.
                _logger.LogError(ioEx, "Named pipe connection was broken or terminated unexpectedly.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An unexpected error occurred while processing named pipe message.");
            }

            _logger.LogDebug("Client disconnected from pipe server.");
        }
    }
}
