/*
 * Builds a pick list of running applications and answers whether a chosen one is still running.
 * The list combines processes that own a titled main window with a fixed set of known background
 * programs, and each process appears once. IsProcessRunning checks by id when it has one and
 * otherwise by name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace AutoShutdown.Services
{
    public class ProcessInfoItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Shows the name alone when there is no title, and otherwise the name and title, such as
        /// "editor (notes.txt)".
        /// </summary>
        public override string ToString() => string.IsNullOrEmpty(Title) ? Name : $"{Name} ({Title})";
    }

    public class ProcessWatcherService
    {
        public static List<ProcessInfoItem> GetRunningApplications()
        {
            var list = new List<ProcessInfoItem>();
            var allProcesses = Process.GetProcesses();
            
            foreach (var p in allProcesses)
            {
                // Reading a window title can throw for a process that exited or cannot be queried;
                // such a process is skipped.
                try
                {
                    if (!string.IsNullOrEmpty(p.MainWindowTitle))
                    {
                        list.Add(new ProcessInfoItem
                        {
                            Id = p.Id,
                            Name = p.ProcessName,
                            Title = p.MainWindowTitle
                        });
                    }
                }
                catch
                {
                }
            }

            // Names are compared in lower case and without an extension, since ProcessName carries
            // none. These processes may have no visible window, so the first pass would miss them.
            var backgroundApps = new HashSet<string> { "steam", "epicgameslauncher", "qbittorrent", "utorrent", "idman", "blender", "handbrake" };
            foreach (var p in allProcesses)
            {
                try
                {
                    if (backgroundApps.Contains(p.ProcessName.ToLowerInvariant()))
                    {
                        // A process already added by the first pass keeps its window title instead
                        // of the placeholder.
                        if (!list.Any(x => x.Id == p.Id))
                        {
                            // The placeholder title is Turkish text under every language setting.
                            list.Add(new ProcessInfoItem
                            {
                                Id = p.Id,
                                Name = p.ProcessName,
                                Title = "[Arka Plan Süreci]"
                            });
                        }
                    }
                }
                catch
                {
                }
            }

            return list.OrderBy(x => x.Name).ToList();
        }

        public static bool IsProcessRunning(string processName, int? processId = null)
        {
            try
            {
                // With an id, only that exact process is checked; GetProcessById throws when it is
                // gone, which the catch turns into false. The Process is disposed, so each timer
                // tick releases its handle.
                if (processId != null && processId > 0)
                {
                    using (var p = Process.GetProcessById(processId.Value))
                    {
                        return (p != null && !p.HasExited);
                    }
                }
                else
                {
                    // Without a usable id, any process whose name matches counts; for example, a
                    // name of "notepad" is given without the ".exe" extension.
                    var processes = Process.GetProcessesByName(processName);
                    return processes.Length > 0;
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // The process exists but may not be queried, such as one running elevated, so it
                // is still running.
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
