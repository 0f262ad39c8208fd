// What the net48 builds need beyond the Polyfill package: members that .NET Framework lacks and
// that Polyfill does not supply.
namespace System;

internal static class Net48Compat
{
    extension(Environment)
    {
        /// <summary>Milliseconds since the system started, as on .NET Core.</summary>
        public static long TickCount64 => Diagnostics.Stopwatch.GetTimestamp() * 1000 / Diagnostics.Stopwatch.Frequency;
    }
}
