// Stand-in for HighDpiMode and Application.SetHighDpiMode, which Windows Forms gained after
// .NET Framework 4.8: only what ApplicationConfiguration.Initialize calls.
using System.Runtime.InteropServices;

namespace System.Windows.Forms;

internal enum HighDpiMode
{
    SystemAware
}

internal static class HighDpiModeStub
{
    extension(Application)
    {
        /// <summary>
        /// On Windows makes the process system-DPI-aware and tells whether that worked; elsewhere,
        /// as under Mono on Linux, there is no such mode to set, so it returns false.
        /// </summary>
        public static bool SetHighDpiMode(HighDpiMode highDpiMode) =>
            Environment.OSVersion.Platform == PlatformID.Win32NT && SetProcessDPIAware();
    }

    [DllImport("user32.dll")]
    private static extern bool SetProcessDPIAware();
}
