/*
 * Starts the configuration desktop app by building a host whose configuration layers
 * appsettings.user.json over appsettings.json, registering a retry-and-timeout pipeline with the
 * application, infrastructure, video stream and audio device services, and passing a service
 * provider to the Windows Forms windows. When the user file is missing or lacks a usable
 * ConnectionOptions.BaseAddress, the quick setup dialog runs first. If setup ends with OK and is
 * completed, every registration is rebuilt so the main form sees the new settings; otherwise the
 * app exits without opening the main form.
 */
using System;
using System.ServiceProcess;
using Polly;
using Application;
using Infrastructure;
using Infrastructure.ObsController;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace ConfigurationUI
{
    /// <summary>
    /// Punto de entrada principal de la aplicación de configuración.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Punto de entrada principal de la aplicación.
        /// </summary>
        [STAThread]
        static void Main()
        {
            var builder = Microsoft.Extensions.Hosting.Host.CreateApplicationBuilder();
            // The base file is required, so a missing appsettings.json makes the build fail; both
            // paths are relative to the working directory.
            builder.Configuration.AddJsonFile("appsettings.json", optional: false, reloadOnChange: true);
            // Added second, so any key it defines overrides the same key from appsettings.json; it
            // may be absent on first run.
            builder.Configuration.AddJsonFile("appsettings.user.json", optional: true, reloadOnChange: true);
            builder.Services.AddResiliencePipeline("default", x =>
            {
                // Every exception gets up to 2 retries, so at most 3 attempts, waiting about 2 s
                // then 4 s with jitter; the timeout added after the retry sits inside it, limiting
                // each attempt to 30 seconds.
                x.AddRetry(new Polly.Retry.RetryStrategyOptions
                {
                    ShouldHandle = new PredicateBuilder().Handle<Exception>(),
                    Delay = TimeSpan.FromSeconds(2),
                    MaxRetryAttempts = 2,
                    BackoffType = DelayBackoffType.Exponential,
                    UseJitter = true
                }).AddTimeout(TimeSpan.FromSeconds(30));
            });
            builder.Services.AddApplication(builder.Configuration);
            builder.Services.AddInfrastructure(builder.Configuration);
            builder.Services.AddVideoStreamService();
            builder.Services.AddSingleton<Services.AudioDeviceConfigurationService>();
            using var app = builder.Build();
            var serviceProvider = builder.Services.BuildServiceProvider();
            
            // Inicializar configuración de la aplicación
            ApplicationConfiguration.Initialize();
            
            // Verificar si es la primera ejecución o no hay configuración válida
            if (!System.IO.File.Exists("appsettings.user.json") || IsConfigurationEmpty())
            {
                // Mostrar el setup rápido
                using (var quickSetupForm = new frmQuickSetup(serviceProvider))
                {
                    // Both the dialog result and SetupCompleted must agree before the app
                    // continues.
                    var result = quickSetupForm.ShowDialog();
                    
                    // Si el usuario completa la configuración, recargar los servicios con la nueva configuración
                    if (result == System.Windows.Forms.DialogResult.OK && quickSetupForm.SetupCompleted)
                    {
                        // The pre-setup containers are released so none of their services stay
                        // alive beside the rebuilt ones.
                        serviceProvider.Dispose();
                        app.Dispose();
                        
                        // Repeats the startup registrations; a change to one block must be copied
                        // to the other or the two paths will differ.
                        var builder2 = Microsoft.Extensions.Hosting.Host.CreateApplicationBuilder();
                        builder2.Configuration.AddJsonFile("appsettings.json", optional: false, reloadOnChange: true);
                        builder2.Configuration.AddJsonFile("appsettings.user.json", optional: true, reloadOnChange: true);
                        builder2.Services.AddResiliencePipeline("default", x =>
                        {
                            x.AddRetry(new Polly.Retry.RetryStrategyOptions
                            {
                                ShouldHandle = new PredicateBuilder().Handle<Exception>(),
                                Delay = TimeSpan.FromSeconds(2),
                                MaxRetryAttempts = 2,
                                BackoffType = DelayBackoffType.Exponential,
                                UseJitter = true
                            }).AddTimeout(TimeSpan.FromSeconds(30));
                        });
                        builder2.Services.AddApplication(builder2.Configuration);
                        builder2.Services.AddInfrastructure(builder2.Configuration);
                        builder2.Services.AddVideoStreamService();
                        builder2.Services.AddSingleton<Services.AudioDeviceConfigurationService>();
                        
                        using var app2 = builder2.Build();
                        var serviceProvider2 = builder2.Services.BuildServiceProvider();
                        
                        // Blocks until the main form closes, so app2 is disposed only after the
                        // session ends.
                        System.Windows.Forms.Application.Run(new frmMain(serviceProvider2));
                        // Returning here keeps control from reaching the later Application.Run,
                        // which would use the disposed first provider.
                        return;
                    }
                    
                    // Si el usuario cancela la configuración, cerrar la aplicación
                    return;
                }
            }
            
            // Ejecutar la aplicación principal
            System.Windows.Forms.Application.Run(new frmMain(serviceProvider));
        }
        
        /// <summary>
        /// Verifica si la configuración está vacía o incompleta
        /// </summary>
        private static bool IsConfigurationEmpty()
        {
            // Any read or parse failure counts as empty, sending the user to quick setup instead
            // of ending in an unhandled exception.
            try
            {
                if (!System.IO.File.Exists("appsettings.user.json"))
                    return true;
                    
                var userConfigContent = System.IO.File.ReadAllText("appsettings.user.json");
                if (string.IsNullOrWhiteSpace(userConfigContent))
                    return true;
                    
                // If the root is not a JSON object, TryGetProperty throws and the catch returns
                // true.
                var userConfigObject = System.Text.Json.JsonSerializer.Deserialize<System.Text.Json.JsonElement>(userConfigContent);
                
                // Verificar si tiene configuraciones básicas
                if (userConfigObject.TryGetProperty("ConnectionOptions", out var connOptions) &&
                    connOptions.TryGetProperty("BaseAddress", out var baseAddress))
                {
                    // For example, a BaseAddress of " " returns true, and a numeric BaseAddress
                    // makes GetString throw, which also yields true.
                    return string.IsNullOrWhiteSpace(baseAddress.GetString());
                }
                
                // A missing ConnectionOptions section or BaseAddress key means setup is still
                // needed.
                return true;
            }
            catch
            {
                return true;
            }
        }
    }
}
