/*
 * Drives one USB status lamp, finding it lazily on the first call to TurnOn or TurnOff rather than
 * at construction. EnsureInitializedAsync asks the DelcomDeviceManager for the first matching
 * device, stores it and sets isLampAttached. Both public methods then forward to the manager only
 * when that flag is set, and otherwise just log at trace level. A scan that finds nothing is not
 * repeated, and neither is one that throws.
 */
using Application.Common.Interfaces;
using Application.Constants.Shared;
using Microsoft.Extensions.Logging;
using Infrastructure.UsbLampController.Delcom;

namespace Infrastructure.UsbLamp.Service
{
    public class UsbLampService : IUsbLampService
    {
        private readonly DelcomDeviceManager delcomDeviceManager = new();
        /// <summary>
        /// Admits one caller at a time into the scan, so concurrent first calls don't enumerate
        /// devices twice; the later callers wait, then find _initialized set and return.
        /// </summary>
        private readonly SemaphoreSlim _initializationLock = new(1, 1);
        /// <summary>
        /// Set true only after the scan returned a device, so whenever it is true delcomDevice is
        /// non-null; the null-forgiving uses below rely on this.
        /// </summary>
        private bool isLampAttached = false;
        private readonly ILogger<UsbLampService> logger;
        private DelcomDevice? delcomDevice;
        private bool _initialized = false;

        public UsbLampService(ILogger<UsbLampService> logger)
        {
            this.logger = logger;
            // Don't initialize synchronously in constructor - do it lazily on first use
            logger.LogDebug("UsbLampService initialized - device will be scanned on first use");
        }

        private async Task EnsureInitializedAsync()
        {
            // Fast path that skips the lock once any scan has finished, whether it succeeded or
            // not.
            if (_initialized)
                return;

            await _initializationLock.WaitAsync();
            try
            {
                // Second check under the lock: a caller that waited while another caller scanned
                // returns here without scanning again.
                if (_initialized)
                    return;

                logger.LogInformation("Scanning for USB light..");
                
                delcomDevice = await delcomDeviceManager.GetFirstAvailableDeviceAsync();
                
                if (delcomDevice != null)
                {
                    isLampAttached = true;
                    logger.LogInformation("USB light attached: {DevicePath}", delcomDevice.DevicePath);
                    logger.LogDebug("USB lamp device details - Manufacturer: {Manufacturer}, Product: {Product}, Serial: {SerialNumber}", 
                        delcomDevice.Manufacturer, delcomDevice.Product, delcomDevice.SerialNumber);
                }
                else
                {
                    logger.LogWarning("No USB light attached!");
                }
                
                _initialized = true;
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, "Failed to initialize USB light - operations will be disabled");
                _initialized = true; // Mark as initialized to avoid repeated attempts
            }
            finally
            {
                // Released in finally so that waiters are not left stuck after the early return or
                // the exception path.
                _initializationLock.Release();
            }
        }

        public async Task TurnOn(DelcomColors color, bool flash = false)
        {
            await EnsureInitializedAsync();
            
            if (isLampAttached)
            {
                logger.LogDebug("Turning on USB lamp with color: {Color}, flash: {Flash}", color, flash);
                await delcomDeviceManager.TurnOnAsync(delcomDevice!, color, flash);
                logger.LogInformation("USB lamp turned on: {Color}{FlashMode}", color, flash ? " (flashing)" : "");
            }
            else
            {
                logger.LogTrace("USB lamp turn-on skipped - no device attached (Color: {Color})", color);
            }
        }

        public async Task TurnOff()
        {
            await EnsureInitializedAsync();
            
            if (isLampAttached)
            {
                logger.LogDebug("Turning off USB lamp");
                await delcomDeviceManager.TurnOffAsync(delcomDevice!);
                logger.LogInformation("USB lamp turned off");
            }
            else
            {
                logger.LogTrace("USB lamp turn-off skipped - no device attached");
            }
        }


    }
}
