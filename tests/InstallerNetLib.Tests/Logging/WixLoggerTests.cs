/*
 * Checks four things: WixLogger's level filtering of lines sent to the engine, SessionLogger
 * appending to a file that another writer holds open, concurrent writes from separate processes,
 * and parsing of level names. The tests share the static WixLogger.LogLevel and the SessionLogger
 * folder, so each test sets what it needs before it logs.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;
using Xunit;

namespace InstallerNetLib.Tests.Logging
{
    public class WixLoggerTests
    {
        [Fact]
        public void LineBelowTheLevelIsDroppedAndAboveReachesTheEngineLog()
        {
            var engine = new EngineDouble();
            WixLogger.Create(engine.Engine);
            WixLogger.LogLevel = ELogLevel.Standard;

            // At Standard the Debug line is dropped and only the Info line reaches EngineLog, so
            // Log holds exactly one entry.
            WixLogger.Debug("Test", "detail line");
            WixLogger.Info("Test", "standard line");

            Assert.Single(engine.Log);
            Assert.EndsWith("[Test] Info: standard line", engine.Log[0]);
        }

        [Fact]
        public void SessionLoggerAppendsToTheSharedFile()
        {
            WixLogger.LogLevel = ELogLevel.Detailed;
            SessionLogger.SetLogFolder(EngineDouble.NewFolder());
            File.WriteAllText(SessionLogger.LogFilePath, "other process\n");

            using (new FileStream(SessionLogger.LogFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
            {
                SessionLogger.Info("first");
                SessionLogger.Error("second");
            }

            var lines = File.ReadAllLines(SessionLogger.LogFilePath);
            Assert.Equal(3, lines.Length);
            Assert.EndsWith("Info: first", lines[1]);
            Assert.EndsWith("ERROR: second", lines[2]);
        }

        [Fact]
        public void SessionLinesOfThreeProcessesWritingAtOnceAreAllKept()
        {
            var folder = EngineDouble.NewFolder();
            var go = Path.Combine(folder, "go");
            // Each writer waits until the go file exists, so all three start writing together once
            // that file is created.
            var writer = HostProgram.Build("SessionLogWriter.exe", "InstallerNetLib.Logging.SessionLogger.SetLogFolder(args[0]); " +
                "while (!System.IO.File.Exists(args[1])) { System.Threading.Thread.Sleep(1); } " +
                "for (var i = 0; i < 200; i++) { InstallerNetLib.Logging.SessionLogger.Info(\"line \" + i); }");
            try
            {
                var writers = Enumerable.Range(0, 3).Select(_ => Process.Start(new ProcessStartInfo(writer, $"\"{folder}\" \"{go}\"") { UseShellExecute = false })).ToList();
                File.WriteAllText(go, "");
                writers.ForEach(process => process.WaitForExit());
            }
            finally
            {
                File.Delete(writer);
            }

            // Three processes writing 200 lines each gives 600; a lost or merged line would change
            // the count.
            Assert.Equal(600, File.ReadAllLines(Directory.GetFiles(folder, "daltelix_*.log").Single()).Length);
        }

        [Fact]
        public void LogLevelTextThatIsNotKnownIsRejected()
        {
            Assert.False(WixLogger.ConvertToLogLevelEnumeration("verbose", out var level));
            Assert.Equal(ELogLevel.UNDEFINED, level);
            Assert.True(WixLogger.ConvertToLogLevelEnumeration("Detailed", out level));
            Assert.Equal(ELogLevel.Debug, level);
        }
    }
}
