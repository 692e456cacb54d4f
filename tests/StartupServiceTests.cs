/*
 * Saves the per-user Run key's values with their kinds when each test starts and, on dispose,
 * deletes the key and rebuilds it from that snapshot, or leaves it absent if it did not exist. One
 * test enables startup, checks the stored quoted path plus minimized flag, then disables twice to
 * show a repeated disable is harmless; the other removes the key and checks that enabling fails
 * quietly.
 */
using System;
using System.Diagnostics;
using System.Linq;
using AutoShutdown.Services;
using Microsoft.Win32;
using Xunit;

namespace AutoShutdown.Tests
{
    /// <summary>Each test leaves the per-user Run key, values included, as it found it.</summary>
    public class StartupServiceTests : IDisposable
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Null when the Run key was absent at construction, which Dispose reads as "leave the key
        /// deleted".
        /// </summary>
        private readonly (string Name, object Value, RegistryValueKind Kind)[] _found;

        public StartupServiceTests()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(RunKey))
            {
                _found = key?.GetValueNames().Select(n => (n, key.GetValue(n), key.GetValueKind(n))).ToArray();
            }
        }

        public void Dispose()
        {
            // Deleting the whole key first drops any value a test added; the false argument keeps
            // this from throwing when the key is already gone.
            Registry.CurrentUser.DeleteSubKeyTree(RunKey, false);
            if (_found == null) return;
            using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                foreach (var v in _found) key.SetValue(v.Name, v.Value, v.Kind);
            }
        }

        [Fact]
        public void EnablingStoresTheMinimizedStartCommandAndDisablingRemovesIt()
        {
            // Windows always has the Run key; Mono's own registry may not, so the host's part is done here.
            Registry.CurrentUser.CreateSubKey(RunKey).Dispose();

            StartupService.SetRunOnStartup(true);
            Assert.True(StartupService.IsRunOnStartupEnabled());
            string exePath = Process.GetCurrentProcess().MainModule.FileName;
            using (var key = Registry.CurrentUser.OpenSubKey(RunKey))
            {
                Assert.Equal($"\"{exePath}\" -minimized", key.GetValue("HCAutoShutdown"));
            }

            StartupService.SetRunOnStartup(false);
            Assert.False(StartupService.IsRunOnStartupEnabled());
            StartupService.SetRunOnStartup(false);
            Assert.False(StartupService.IsRunOnStartupEnabled());
        }

        [Fact]
        public void WithoutTheRunKeyEnablingThrowsNothingAndStaysDisabled()
        {
            Registry.CurrentUser.DeleteSubKeyTree(RunKey, false);

            StartupService.SetRunOnStartup(true);
            Assert.False(StartupService.IsRunOnStartupEnabled());
        }
    }
}
