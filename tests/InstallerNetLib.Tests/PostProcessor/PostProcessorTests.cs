/*
 * Runs an uninstall whose parameters keep the logs. A PostProcessor executable is built beside the
 * library from a Main that calls StartExternalProcessing, and the test checks that the logs are
 * archived once and left on disk. PostProcess is expected to hand over to that program, and the
 * test can only tell it has finished when it deletes the log index.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;
using InstallerNetLib.PostProcessor;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace InstallerNetLib.Tests.PostProcessor
{
    public class PostProcessorTests
    {
        [Fact]
        public void SuccessfulUninstallThatKeepsItsLogsArchivesThemAndLeavesThemInPlace()
        {
            EngineDouble.StartBundle(out var folder, out var burnLog).CommandAction = LaunchAction.Uninstall;
            // Replaced so that the parameters found have KeepLogAfterUninstall set.
            WixLogger.FindPostProcessorParameters = () => new PostProcessorParameters { KeepLogAfterUninstall = true };
            var postProcessor = HostProgram.Build(InstallerConstants.PostProcessorExecutableFileName, "new InstallerNetLib.PostProcessor.PostProcessorManager().StartExternalProcessing();");
            var logIndexPath = Path.Combine(InstallerVariables.TemporaryPostProcessorFolder, InstallerConstants.LogIndexFilename);
            try
            {
                WixLogger.DoPreProcessing();
                SessionLogger.Info("uninstalled");
                WixLogger.WixEngineQuit(0);
                WixLogger.PostProcess();

                // The PostProcessor deletes the log index once it has archived and cleaned up.
                var stopwatch = Stopwatch.StartNew();
                // Polls every 100 ms for at most 60,000 ms; if it times out, the asserts below
                // fail on the log index that is still there.
                while (File.Exists(logIndexPath) && stopwatch.ElapsedMilliseconds < 60 * 1000)
                {
                    Thread.Sleep(100);
                }
            }
            finally
            {
                // The built program is removed even if the run throws.
                File.Delete(postProcessor);
            }

            Assert.False(File.Exists(logIndexPath));
            Assert.True(File.Exists(burnLog));
            Assert.Contains("uninstalled", File.ReadAllText(SessionLogger.LogFilePath));
            Assert.Single(Directory.GetFiles(WixLogger.LogArchivePath, "Installer_*_log.zip"));
            // WixLogger keeps the log files of this process for later runs; it archives only those that exist.
            Directory.Delete(folder, true);
        }
    }
}
