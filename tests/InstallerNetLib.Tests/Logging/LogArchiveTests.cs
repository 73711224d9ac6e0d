using System.IO;
using System.IO.Compression;
using System.Linq;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;
using InstallerNetLib.Logging.LogModel;
using Xunit;

namespace InstallerNetLib.Tests.Logging
{
    public class LogArchiveTests
    {
        [Fact]
        public void PostProcessWritesStateAndIndexAndTheMergerArchivesThisRunsPartOfTheLogs()
        {
            // Mono has no file ACLs: the state folder is made here, so that LogState does not set its rights.
            Directory.CreateDirectory(InstallerVariables.TemporaryPostProcessorFolder);
            var folder = EngineDouble.NewFolder();
            var burnLog = Path.Combine(folder, "Installer_burn.log");
            File.WriteAllText(burnLog, "burn line\n");
            SessionLogger.SetLogFolder(folder);
            File.WriteAllText(SessionLogger.LogFilePath, "earlier run\n");
            var engine = new EngineDouble();
            engine.Variables[InstallerVariables.WixBundleLogVariableName] = burnLog;
            WixLogger.Create(engine.Engine);
            WixLogger.LogLevel = ELogLevel.Detailed;
            WixLogger.LogArchivePath = Path.Combine(folder, "Archive");

            WixLogger.DoPreProcessing();
            SessionLogger.Info("this run");
            WixLogger.WixEngineQuit(0);
            WixLogger.PostProcess();

            var logIndexPath = Path.Combine(InstallerVariables.TemporaryPostProcessorFolder, InstallerConstants.LogIndexFilename);
            Assert.True(LogHeader.LoadLogIndex(logIndexPath, out var logIndex));
            var merger = new WixLoggerMerger();
            merger.CreateLogArchives(logIndex, out var keepLogAfterUninstall, out _);
            merger.CleanupStateFiles(logIndex);

            Assert.True(keepLogAfterUninstall);
            Assert.False(File.Exists(logIndexPath));
            var zip = Directory.GetFiles(WixLogger.LogArchivePath, "Installer_*_log.zip").Single();
            using (var archive = ZipFile.OpenRead(zip))
            {
                Assert.Equal("burn line\n", Read(archive, "Installer_burn.log"));
                var session = Read(archive, Path.GetFileName(SessionLogger.LogFilePath));
                Assert.Contains("Info: this run", session);
                Assert.DoesNotContain("earlier run", session);
            }
        }

        private static string Read(ZipArchive archive, string entryName)
        {
            using (var reader = new StreamReader(archive.GetEntry(entryName).Open()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
