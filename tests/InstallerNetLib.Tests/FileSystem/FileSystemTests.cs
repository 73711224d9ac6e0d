using System.IO;
using InstallerNetLib.FileSystem;
using Xunit;

namespace InstallerNetLib.Tests.FileSystem
{
    public class FileSystemTests
    {
        private class FolderShortcut : ShortcutBase
        {
            public bool Install(string targetPath, string folder, string name) => InstallShortcut(targetPath, folder, name);
            public bool Remove(string folder, string name) => RemoveShortcut(folder, name);
        }

        [Fact]
        public void ShortcutIsSavedAndReadBack()
        {
            var folder = EngineDouble.NewFolder();
            var target = Path.Combine(folder, "App.exe");
            File.WriteAllText(target, "");
            var shortcuts = new FolderShortcut();

            Assert.True(shortcuts.Install(target, folder, "My App"));
            var lines = File.ReadAllLines(Path.Combine(folder, "My App.lnk"));
            Assert.Contains("TargetPath=" + target, lines);
            Assert.Contains("WorkingDirectory=" + folder, lines);

            Assert.True(shortcuts.Remove(folder, "My App"));
            Assert.False(File.Exists(Path.Combine(folder, "My App.lnk")));
        }

        [Fact]
        public void ForcedDeleteRemovesAReadOnlyFile()
        {
            var file = Path.Combine(EngineDouble.NewFolder(), "readonly.txt");
            File.WriteAllText(file, "x");
            File.SetAttributes(file, FileAttributes.ReadOnly);

            new InstallFileDeleter().DeleteFileForced(file);

            Assert.False(File.Exists(file));
        }
    }
}
