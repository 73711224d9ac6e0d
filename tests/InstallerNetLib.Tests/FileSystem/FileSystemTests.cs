/*
 * Installs a shortcut into the common Start Menu folder for a target in a fresh temp folder, reads
 * the written shortcut as text lines to check its target and working directory, and then removes
 * it.
 */
using System;
using System.IO;
using InstallerNetLib.FileSystem;
using Xunit;

namespace InstallerNetLib.Tests.FileSystem
{
    public class FileSystemTests
    {
        [Fact]
        public void StartMenuShortcutIsSavedAndRemoved()
        {
            var folder = EngineDouble.NewFolder();
            var target = Path.Combine(folder, "App.exe");
            File.WriteAllText(target, "");
            var shortcut = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), "InstallerNetLibTests App.lnk");
            var startMenu = new StartMenuShortcut();

            startMenu.Install("InstallerNetLibTests App", target);
            var lines = File.ReadAllLines(shortcut);
            Assert.Contains("TargetPath=" + target, lines);
            // The working directory is expected to be the folder that holds the target.
            Assert.Contains("WorkingDirectory=" + folder, lines);

            startMenu.Remove("InstallerNetLibTests App");
            Assert.False(File.Exists(shortcut));
        }
    }
}
