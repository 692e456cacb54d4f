/*
 * Turns launching at sign-in on or off by adding or removing a value under the current user's Run
 * registry key, and reports whether that value exists. Every registry error is swallowed, so a
 * failed change shows up only when IsRunOnStartupEnabled is checked again.
 */
using System.Diagnostics;
using Microsoft.Win32;

namespace AutoShutdown.Services
{
    /// <summary>
    /// Windows Registry üzerindeki Startup (Başlangıç) kayıtlarını yöneten sınıf.
    /// Kullanıcı ayarlarından "Windows ile Başlat" seçimini takip eder ve registry'i günceller.
    /// </summary>
    public static class StartupService
    {
        private const string AppRegistryName = "HCAutoShutdown";

        public static bool IsRunOnStartupEnabled()
        {
            try
            {
                using (RegistryKey? key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", false))
                {
                    if (key != null)
                    {
                        object? value = key.GetValue(AppRegistryName);
                        // Only the presence of the value counts; a value pointing at another path
                        // still reads as enabled.
                        return (value != null);
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public static void SetRunOnStartup(bool enable)
        {
            try
            {
                using (RegistryKey? key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true))
                {
                    if (key != null)
                    {
                        if (enable)
                        {
                            // The path is quoted so a folder name containing spaces stays one
                            // argument; the -minimized flag is the one Program.Main looks for.
                            string exePath = Process.GetCurrentProcess().MainModule!.FileName!;
                            // Başlangıçta pencere gösterilmeden açılması için -minimized parametresi eklenir
                            key.SetValue(AppRegistryName, $"\"{exePath}\" -minimized");
                        }
                        else
                        {
                            // Passing false avoids an exception when the value is already absent.
                            key.DeleteValue(AppRegistryName, false);
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
