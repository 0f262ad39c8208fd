namespace ConfigurationUI;

internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        // Must run before any form is created, since these settings affect only windows created
        // afterwards.
        System.Windows.Forms.Application.EnableVisualStyles();
        System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
#if NET
        System.Windows.Forms.Application.SetHighDpiMode(HighDpiMode.SystemAware);
#endif
    }
}
