namespace ConfigurationUI;

internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        // Must run before any form is created, since these settings affect only windows created
        // afterwards.
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.SetHighDpiMode(HighDpiMode.SystemAware);
    }
}
