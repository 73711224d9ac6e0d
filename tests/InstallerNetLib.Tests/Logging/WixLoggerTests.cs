using System.IO;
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
        public void LogLevelTextThatIsNotKnownIsRejected()
        {
            Assert.False(WixLogger.ConvertToLogLevelEnumeration("verbose", out var level));
            Assert.Equal(ELogLevel.UNDEFINED, level);
            Assert.True(WixLogger.ConvertToLogLevelEnumeration("Detailed", out level));
            Assert.Equal(ELogLevel.Debug, level);
        }
    }
}
