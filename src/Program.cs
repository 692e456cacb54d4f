/*
 * Allows one running instance through a named mutex and starts a WPF application whose main window
 * may stay hidden. A second launch broadcasts a registered window message asking the first
 * instance to show itself, then exits without opening a window. Shutdown is explicit, so the
 * process lives until the main window closes.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using AutoShutdown.UI;

namespace AutoShutdown
{
    public static class Program
    {
        private static Mutex? _mutex = null;
        private static readonly IntPtr HWND_BROADCAST = new IntPtr(0xffff);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [STAThread]
        public static void Main(string[] args)
        {
            bool createdNew;
            // Passing true asks to own the mutex at once; createdNew is false when another process
            // already created a mutex with this name.
            _mutex = new Mutex(true, "HC_AutoShutdown_App_v3", out createdNew);

            if (!createdNew)
            {
                // Ask the already running instance to show its window
                try
                {
                    // Every process that registers the same string gets the same message id, so
                    // the running instance can recognise it; zero means registration failed.
                    uint msg = RegisterWindowMessage("HC_AUTOSHUTDOWN_SHOW_WINDOW");
                    if (msg != 0)
                    {
                        PostMessage(HWND_BROADCAST, msg, IntPtr.Zero, IntPtr.Zero);
                    }
                }
                catch
                {
                }
                return;
            }

            var app = new Application();
            // Keeps the process running while no window is visible, as after a minimized start;
            // the Closed handler below is the exit path.
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            var mainWindow = new MainWindow();
            app.MainWindow = mainWindow;

            mainWindow.Closed += (s, e) =>
            {
                app.Shutdown();
            };

            // If the -minimized flag is passed, start without showing the window
            bool startMinimized = false;
            if (args != null && args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    if (string.Equals(args[i], "-minimized", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(args[i], "/minimized", StringComparison.OrdinalIgnoreCase))
                    {
                        startMinimized = true;
                        break;
                    }
                }
            }

            if (!startMinimized)
            {
                mainWindow.Show();
            }

            app.Run();
            GC.KeepAlive(_mutex);
        }
    }
}
