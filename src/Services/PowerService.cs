/*
 * Carries out power actions (shut down, restart, sleep, hibernate, sign out and lock) on a
 * thread-pool thread so the calling UI thread returns at once. Each action first enables the
 * shutdown privilege in the process token, then uses the shutdown command, Win32 power calls, or a
 * chain of fallbacks. No failure is reported back to the caller. AbortWindowsShutdown cancels a
 * pending Windows shutdown in the same queued way.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace AutoShutdown.Services
{
    /// <summary>
    /// Sistem güç, uyku, kapatma ve hazırda bekletme komutlarını çalıştıran servis sınıfı.
    /// </summary>
    public static class PowerService
    {
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool LockWorkStation();

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool ExitWindowsEx(uint uFlags, uint dwReason);

        [DllImport("PowrProf.dll", CharSet = CharSet.Auto, ExactSpelling = true, SetLastError = true)]
        private static extern bool SetSuspendState(bool hibernate, bool forceCritical, bool disableWakeEvent);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetSystemPowerState(bool fSuspend, bool fForce);

        [DllImport("kernel32.dll", ExactSpelling = true)]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr h);

        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LookupPrivilegeValue(string? host, string name, ref long pluid);

        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokPriv1Luid newst, int len, IntPtr prev, IntPtr relen);

        /// <summary>
        /// Mirrors the native token-privileges structure holding exactly one privilege: a count, a
        /// 64-bit LUID and its attribute flags, packed with no padding so the native side finds the
        /// fields where it expects them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }

        private const int TOKEN_ADJUST_PRIVILEGES = 0x20;
        private const int TOKEN_QUERY = 0x8;
        private const int SE_PRIVILEGE_ENABLED = 0x2;
        private const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";

        /// <summary>
        /// Opens this process's own token with adjust and query rights, looks up the LUID for the
        /// shutdown privilege and enables it, as shutting down or suspending through the API calls
        /// below requires. Failures at any step are silent, and the handle is closed only if it was
        /// opened.
        /// </summary>
        private static void EnableShutdownPrivilege()
        {
            try
            {
                IntPtr hToken = IntPtr.Zero;
                if (OpenProcessToken(GetCurrentProcess(), TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref hToken))
                {
                    TokPriv1Luid tp;
                    tp.Count = 1;
                    tp.Luid = 0L;
                    tp.Attr = SE_PRIVILEGE_ENABLED;

                    if (LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref tp.Luid))
                    {
                        // A buffer length of zero with null pointers means the previous privilege
                        // state is not returned.
                        AdjustTokenPrivileges(hToken, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);
                    }
                    CloseHandle(hToken);
                }
            }
            catch
            {
            }
        }

        public static void Execute(PowerAction action, bool force = true)
        {
            // Work runs on the thread pool so the UI does not block; exceptions are caught inside
            // the lambda, since an unhandled exception on a pool thread would end the process.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    EnableShutdownPrivilege();

                    switch (action)
                    {
                        case PowerAction.Shutdown:
                            // /t 0 acts immediately and /f closes applications without waiting for
                            // them; with force false, the argument string just ends in a space.
                            RunCommand("shutdown", $"/s /t 0 {(force ? "/f" : "")}");
                            break;
                        case PowerAction.Restart:
                            RunCommand("shutdown", $"/r /t 0 {(force ? "/f" : "")}");
                            break;
                        case PowerAction.Sleep:
                            // 1. Kernel32 SetSystemPowerState
                            bool success = false;
                            try
                            {
                                success = SetSystemPowerState(true, force);
                            }
                            catch { }

                            // 2. System.Windows.Forms.Application.SetSuspendState
                            if (!success)
                            {
                                try
                                {
                                    success = System.Windows.Forms.Application.SetSuspendState(System.Windows.Forms.PowerState.Suspend, force, false);
                                }
                                catch { }
                            }

                            // 3. PowrProf.dll SetSuspendState
                            if (!success)
                            {
                                try
                                {
                                    // The first argument false requests sleep rather than
                                    // hibernation; the last false leaves wake events enabled.
                                    success = SetSuspendState(false, force, false);
                                }
                                catch { }
                            }

                            // 4. rundll32 PowrProf.dll
                            if (!success)
                            {
                                RunCommand("rundll32.exe", "powrprof.dll,SetSuspendState 0,1,0");
                            }
                            break;
                        case PowerAction.Hibernate:
                            // The API fallback runs when "shutdown /h" cannot start or exits
                            // with an error code, so this waits for the tool, unlike RunCommand.
                            bool hibernated = false;
                            try
                            {
                                using (Process p = Process.Start(new ProcessStartInfo("shutdown", "/h") { CreateNoWindow = true, UseShellExecute = false }))
                                {
                                    p.WaitForExit();
                                    hibernated = p.ExitCode == 0;
                                }
                            }
                            catch { }

                            if (!hibernated)
                            {
                                // True selects hibernation instead of sleep.
                                SetSuspendState(true, force, false);
                            }
                            break;
                        case PowerAction.SignOut:
                            ExitWindowsEx(0x00000004, 0x00000000); // EWX_LOGOFF | EWX_FORCE
                            break;
                        case PowerAction.Lock:
                            // Only asks Windows to lock; the call returns before the lock screen
                            // appears, and the session keeps running.
                            LockWorkStation();
                            break;
                    }
                }
                catch
                {
                }
            });
        }

        /// <summary>
        /// Cancels a pending system shutdown with "shutdown /a", queued like Execute so the caller
        /// does not wait for the tool.
        /// </summary>
        public static void AbortWindowsShutdown()
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    RunCommand("shutdown", "/a");
                }
                catch
                {
                }
            });
        }

        /// <summary>
        /// Starts the tool without a window or shell and does not wait for it; disposing the
        /// Process object releases only this process's handle, not the started program. Start
        /// failures are swallowed, so callers cannot tell whether the command ran.
        /// </summary>
        private static void RunCommand(string file, string args)
        {
            try
            {
                var psi = new ProcessStartInfo
                {
                    FileName = file,
                    Arguments = args,
                    CreateNoWindow = true,
                    UseShellExecute = false
                };
                using (Process? p = Process.Start(psi))
                {
                }
            }
            catch
            {
            }
        }
    }
}
