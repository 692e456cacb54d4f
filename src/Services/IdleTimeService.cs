/*
 * Reports how long it has been since the last keyboard or mouse input by comparing the system tick
 * count with the tick stored by GetLastInputInfo.
 */
using System;
using System.Runtime.InteropServices;

namespace AutoShutdown.Services
{
    public static class IdleTimeService
    {
        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        public static TimeSpan GetIdleTime()
        {
            LASTINPUTINFO lastInput = new LASTINPUTINFO();
            lastInput.cbSize = (uint)Marshal.SizeOf(lastInput);
            if (GetLastInputInfo(ref lastInput))
            {
                uint envTickCount = (uint)Environment.TickCount;
                // Unsigned subtraction wraps, so a tick count of 5 after a last input at
                // 4294967291 still yields 10 ms.
                uint elapsedMs = envTickCount - lastInput.dwTime;
                return TimeSpan.FromMilliseconds(elapsedMs);
            }
            return TimeSpan.Zero;
        }
    }
}
