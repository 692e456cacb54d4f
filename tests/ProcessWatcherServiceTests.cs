/*
 * Starts a copy of the system sleep program named "blender" from a fresh temp folder for 60
 * seconds, checks that the watcher service lists it by id and name and finds it by name with and
 * without its id, then kills it and checks that the id lookup no longer finds it.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using AutoShutdown.Services;
using Xunit;

namespace AutoShutdown.Tests
{
    public class ProcessWatcherServiceTests
    {
        [Fact]
        public void ListsABackgroundAppAndSeesItClose()
        {
            // "blender" is on the service's background-app list, so it is listed without a window.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string exe = Path.Combine(dir, "blender");
            File.Copy("/bin/sleep", exe);
            var process = Process.Start(new ProcessStartInfo(exe, "60") { UseShellExecute = false });
            try
            {
                var item = ProcessWatcherService.GetRunningApplications().Single(x => x.Id == process.Id);
                Assert.Equal("blender", item.Name);
                Assert.True(ProcessWatcherService.IsProcessRunning("blender", process.Id));
                Assert.True(ProcessWatcherService.IsProcessRunning("blender"));

                process.Kill();
                // Waiting for the exit before the check keeps it from racing the kill.
                process.WaitForExit();
                Assert.False(ProcessWatcherService.IsProcessRunning("blender", process.Id));
            }
            finally
            {
                if (!process.HasExited) process.Kill();
                Directory.Delete(dir, true);
            }
        }
    }
}
