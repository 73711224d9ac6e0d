/*
 * Runs one bundle's logging in this process, from preprocessing to post-processing, then plays the
 * PostProcessor's part by calling WixLoggerMerger directly on the log index that PostProcess
 * wrote, and checks the archive it makes. The calls DoPreProcessing, logging, WixEngineQuit and
 * PostProcess follow the order of a bundle's run.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;
using InstallerNetLib.Logging.LogModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace InstallerNetLib.Tests.Logging
{
    public class LogArchiveTests
    {
        [Fact]
        public void PostProcessWritesStateAndIndexAndTheMergerArchivesThisRunsPartOfTheLogs()
        {
            EngineDouble.StartBundle(out _, out _);
            // A line from an earlier run is already in the session log, and the archive must leave
            // it out, so only what is logged after DoPreProcessing counts as this run.
            File.WriteAllText(SessionLogger.LogFilePath, "earlier run\n");

            WixLogger.DoPreProcessing();
            SessionLogger.Info("this run");
            WixLogger.WixEngineQuit(0);
            WixLogger.PostProcess();

            var logIndexPath = Path.Combine(InstallerVariables.TemporaryPostProcessorFolder, InstallerConstants.LogIndexFilename);
            Assert.True(LogHeader.LoadLogIndex(logIndexPath, out var logIndex));
            Assert.Equal(Path.GetTempPath(), logIndex.TempPath);
            Assert.Equal(Path.Combine(InstallerVariables.TemporaryPostProcessorFolder, InstallerConstants.PostProcessorExecutableFileName), logIndex.PostProcessorPath);
            Assert.Equal("InstallerNetLibTests", logIndex.InstallerCompactName);
            Assert.True(logIndex.InstallerBootstrapper);
            Assert.Equal(LaunchAction.Install, logIndex.Action);
            var merger = new WixLoggerMerger();
            merger.CreateLogArchives(logIndex, out var keepLogAfterUninstall, out _);
            // CleanupStateFiles deletes the log index, and the File.Exists check below depends on
            // that.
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

        /// <summary>
        /// GetEntry yields null for an entry that does not exist, so a missing file makes the test
        /// fail with an exception rather than an assertion.
        /// </summary>
        private static string Read(ZipArchive archive, string entryName)
        {
            using (var reader = new StreamReader(archive.GetEntry(entryName).Open()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
