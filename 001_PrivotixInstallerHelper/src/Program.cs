/*
 * Empties an installation folder, given as the first argument, once nothing is running from inside
 * it. It loops over the running processes, and while any process's executable lies under the
 * folder it shows a Retry/Cancel warning; Cancel exits with 1. It then deletes every subfolder
 * except Logs and Temp, and every top-level file except appsettings.json. Items that fail to
 * delete are skipped. Exit code 1 means a missing argument or a cancel, and 0 means everything
 * else, including a folder that does not exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Privotix.Installer.Helper
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // A missing or empty argument is the only input error, reported as exit code 1.
            if (args.Length < 1 || string.IsNullOrEmpty(args[0]))
            {
                return 1;
            }

            string installationFolder = args[0];
            if (!Directory.Exists(installationFolder))
            {
                // A folder that does not exist leaves nothing to clean, so this counts as success.
                return 0;
            }

            string currentApplicationFileName = Path.GetFileName(Assembly.GetExecutingAssembly().Location);
            // The prefix always ends with exactly one separator, so "C:\App" and "C:\App\" both
            // become "C:\App\", and "C:\AppData\x.exe" does not match.
            string installationFolderPrefix = Path.GetFullPath(installationFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            bool isAnyInstallationFileAppRunning = true;
            while (isAnyInstallationFileAppRunning)
            {
                // After a Retry, the whole scan starts again from a fresh process snapshot.
                isAnyInstallationFileAppRunning = false;
                var processList = Process.GetProcesses();
                foreach (var process in processList)
                {
                    // Reading MainModule can throw for processes this one may not inspect, and
                    // those processes are skipped.
                    try
                    {
                        if (process.MainModule == null)
                        {
                            continue;
                        }

                        // Files inside the folder match in any letter case; the helper's own file
                        // name is excluded so a copy of it running from the folder does not block.
                        if (process.MainModule.FileName.StartsWith(installationFolderPrefix, StringComparison.OrdinalIgnoreCase) && !process.MainModule.FileName.EndsWith(currentApplicationFileName))
                        {
                            if (MessageBox.Show($"Cannot delete file '{process.MainModule.FileName}' because it is currently running. Please restart your device and try again!", "Privotix Installer", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                            {
                                return 1;
                            }

                            isAnyInstallationFileAppRunning = true;
                            break;
                        }
                    }
                    catch(Exception e)
                    {
                        continue;
                    }
                }

                // Every process in the snapshot is disposed on each pass, even after an early
                // break.
                Array.ForEach(processList, process => process.Dispose());
            }

            string[] logsFolders = Directory.GetDirectories(installationFolder, "Logs");
            string[] tempFolders = Directory.GetDirectories(installationFolder, "Temp");
            // Only direct subfolders are considered, and those named Logs or Temp keep their
            // contents.
            foreach (var folder in Directory.GetDirectories(installationFolder).Except(logsFolders).Except(tempFolders))
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (Exception e)
                {
                    continue;
                }
            }

            var appSettingsFiles = Directory.GetFiles(installationFolder, "appsettings.json");
            foreach (var file in Directory.GetFiles(installationFolder).Except(appSettingsFiles))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception e)
                {
                    continue;
                }
            }

            // The result is 0 even if some deletions failed.
            return 0;
        }
    }
}
