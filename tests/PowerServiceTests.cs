using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using AutoShutdown.Services;
using Xunit;

namespace AutoShutdown.Tests
{
    /// <summary>
    /// Runs the power actions against the stand-ins in stubs/, with PATH pointing at that folder
    /// alone so no real shutdown tool can be reached, and with no other test class running beside
    /// it, since they start processes. On Windows the real tool would run, so there the test
    /// does nothing.
    /// </summary>
    [CollectionDefinition(nameof(PowerServiceTests), DisableParallelization = true)]
    [Collection(nameof(PowerServiceTests))]
    public class PowerServiceTests
    {
        [Fact]
        public void EachActionRunsItsWindowsCommand()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return;

            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
            string log = Path.GetTempFileName();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("POWER_LOG", log);
            Environment.SetEnvironmentVariable("PATH", stubs);
            try
            {
                PowerService.Execute(PowerAction.Shutdown, true);
                Assert.Equal("shutdown /s /t 0 /f", NextLine(log, 1));
                PowerService.Execute(PowerAction.Restart, false);
                Assert.Equal("shutdown /r /t 0", NextLine(log, 2));
                PowerService.Execute(PowerAction.Hibernate);
                Assert.Equal("shutdown /h", NextLine(log, 3));
                PowerService.Execute(PowerAction.Sleep);
                Assert.Equal("rundll32.exe powrprof.dll,SetSuspendState 0,1,0", NextLine(log, 4));
                PowerService.AbortWindowsShutdown();
                Assert.Equal("shutdown /a", NextLine(log, 5));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                File.Delete(log);
            }
        }

        /// <summary>Waits up to 10 s for the log to hold the given number of lines and returns the last, trimmed.</summary>
        private static string NextLine(string log, int count)
        {
            var clock = Stopwatch.StartNew();
            string[] lines;
            while ((lines = File.ReadAllLines(log)).Length < count && clock.Elapsed < TimeSpan.FromSeconds(10))
            {
                Thread.Sleep(50);
            }
            Assert.Equal(count, lines.Length);
            return lines.Last().Trim();
        }
    }
}
