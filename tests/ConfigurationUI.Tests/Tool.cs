using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Application;
using ConfigurationUI.Services;
using Infrastructure;
using Infrastructure.ObsController;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;

namespace ConfigurationUI.Tests;

/// <summary>
/// The tool as a user runs it: from a folder of its own holding appsettings.json, against the
/// OVP backend stand-in, with its forms driven on a thread that pumps their messages.
/// </summary>
public sealed class Tool : IDisposable
{
    private readonly Process standIn;

    public Tool()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        BaseAddress = $"http://127.0.0.1:{port}";
        // The output folder's parent names the build configuration, so bin/Debug/net10.0 gives
        // Debug.
        var configuration = new DirectoryInfo(Output).Parent!.Name;
        standIn = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(Root, "stubs", "ovp-backend", "bin", configuration, "net10.0", "ovp-backend.dll")}\" --port {port}")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        })!;
        using var client = new WebClient();
        // Polls up to 100 times, 200 ms apart, stopping at the first successful answer.
        for (var i = 0; i < 100; i++)
        {
            try
            {
                client.DownloadString(BaseAddress + "/api");
                break;
            }
            catch (WebException)
            {
                Thread.Sleep(200);
            }
        }

        Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "abs-ui-" + Guid.NewGuid().ToString("N"))).FullName;
        var settings = JObject.Parse(File.ReadAllText(Path.Combine(Output, "appsettings.json")));
        settings["ConnectionOptions"]!["BaseAddress"] = BaseAddress;
        settings["ConnectionOptions"]!["SignalR"]!["Address"] = BaseAddress + "/api/";
        // The tool is set to watch categories 1 and 2.
        settings["ConnectionOptions"]!["CategoryIds"] = new JArray(1, 2);
        File.WriteAllText(Path.Combine(Folder, "appsettings.json"), settings.ToString());
        File.Copy(Path.Combine(Output, "appsettings.internal.json"), Path.Combine(Folder, "appsettings.internal.json"));
        // The tool writes its user settings to the current folder and Services reads from there.
        Environment.CurrentDirectory = Folder;
        // The static field points the message-box closer at this instance's list.
        messages = Messages;
    }

    public string BaseAddress { get; }

    /// <summary>This test assembly's folder, beside the tool's build.</summary>
    private static string Output => Path.GetDirectoryName(typeof(Tool).Assembly.Location)!;

    public string Folder { get; }

    /// <summary>What the tool saved for the user.</summary>
    public JObject UserSettings => JObject.Parse(File.ReadAllText(Path.Combine(Folder, "appsettings.user.json")));

    /// <summary>
    /// The captions of the message boxes the tool showed, in order; a question is answered Yes.
    /// </summary>
    public List<string> Messages { get; } = new();

    private static string Root
    {
        get
        {
            var directory = new DirectoryInfo(Output);
            while (!File.Exists(Path.Combine(directory.FullName, "ABS.slnx")))
            {
                directory = directory.Parent!;
            }

            return directory.FullName;
        }
    }

    /// <summary>The services as the tool's Program builds them, from the current folder.</summary>
    public IServiceProvider Services()
    {
        var builder = Microsoft.Extensions.Hosting.Host.CreateApplicationBuilder();
        builder.Configuration.AddJsonFile("appsettings.json", optional: false, reloadOnChange: true);
        // Added after appsettings.json, so user values override the base ones.
        builder.Configuration.AddJsonFile("appsettings.user.json", optional: true, reloadOnChange: true);
        builder.Services.AddApplication(builder.Configuration);
        builder.Services.AddInfrastructure(builder.Configuration);
        builder.Services.AddVideoStreamService();
        builder.Services.AddSingleton<AudioDeviceConfigurationService>();
        return builder.Services.BuildServiceProvider();
    }

    /// <summary>
    /// Runs the test on the thread that pumps the tool's window messages, as its main thread does:
    /// one such thread serves every test, and message boxes are read and closed there.
    /// </summary>
    public void Run(Func<Task> test)
    {
        Task? running = null;
        using var done = new ManualResetEventSlim();
        UiThread.Add(() =>
        {
            // The test starts on the UI thread, so its awaits resume there through the Windows
            // Forms context.
            running = test();
            // Signals completion whether the test passed, failed or was cancelled.
            running.ContinueWith(_ => done.Set());
        });
        done.Wait();
        // The task's first inner exception is rethrown, wrapped, on the calling thread.
        if (running!.Exception?.InnerException is { } error)
        {
            throw new Exception("The UI test failed: " + error.Message, error);
        }
    }

    private static readonly System.Collections.Concurrent.BlockingCollection<Action> UiThread = StartUiThread();

    private static List<string>? messages;

    private static System.Collections.Concurrent.BlockingCollection<Action> StartUiThread()
    {
        var work = new System.Collections.Concurrent.BlockingCollection<Action>();
        var thread = new Thread(() =>
        {
            // Without this context, awaits in tests would resume on pool threads away from the
            // forms.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var closer = new System.Windows.Forms.Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                // Message boxes are matched by their form type's name.
                foreach (var box in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    messages?.Add(box.Text);
                    // The ampersand accelerator marker is stripped before comparing the caption;
                    // boxes without a Yes button are simply closed.
                    var yes = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes");
                    if (yes != null)
                    {
                        yes.PerformClick();
                    }
                    else
                    {
                        box.Close();
                    }
                }
            };
            closer.Start();
            while (true)
            {
                // Pumps messages, then waits up to 10 ms for the next queued test.
                System.Windows.Forms.Application.DoEvents();
                if (work.TryTake(out var action, 10))
                {
                    action();
                }
            }
        }) { IsBackground = true };
        // Windows Forms needs a single-threaded apartment.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return work;
    }

    /// <summary>Waits, pumping, until the condition holds.</summary>
    public static async Task Until(Func<bool> condition, int seconds = 20)
    {
        // Checks 20 times a second, so the default 20 seconds allow 400 checks, with a final
        // asserted check after.
        for (var i = 0; i < seconds * 20 && !condition(); i++)
        {
            await Task.Delay(50);
        }

        Assert.True(condition(), "The tool did not get there in time.");
    }

    /// <summary>
    /// Single throws if no control, or more than one, bears the name.
    /// </summary>
    public static T Find<T>(Control form, string name) where T : Control => (T)AllControls(form).Single(c => c.Name == name);

    public static void Click(Control form, string name) => Find<Button>(form, name).PerformClick();

    /// <summary>
    /// Searches recursively, listing descendants before each control's direct children.
    /// </summary>
    private static IEnumerable<Control> AllControls(Control control) =>
        control.Controls.Cast<Control>().SelectMany(AllControls).Concat(control.Controls.Cast<Control>());

    public void Dispose()
    {
        standIn.Kill();
        standIn.Dispose();
    }
}
