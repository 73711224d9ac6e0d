/*
 * Checks that product settings survive a write and a read. One ProductPersistenceManager writes
 * log settings, language, download cache, a program path and a product state under a new compact
 * name, and a second instance reads them back. A second test writes a single Setting through an
 * XmlTextWriter and parses it back to confirm that markup characters survive escaping. The first
 * test bridges the backslash-joined settings path with a symbolic link created through libc.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using InstallerBL.Application.Bootstrapper.Common.Persistence.Settings;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Persistence;
using InstallerNetLib.Definitions;
using Xunit;

namespace InstallerBL.Tests.Engine
{
    [Collection("Catalog files")]
    public class SettingsTests
    {
        /// <summary>
        /// Binds libc's symlink(target, link), which creates link as a symbolic link pointing at
        /// target.
        /// </summary>
        [DllImport("libc")]
        private static extern int symlink(string target, string link);

        [Fact]
        public void SettingsAndProductStateAreWrittenAndReadBack()
        {
            // The GUID in the name gives each run its own data folder.
            var compactName = "EngSettingsTest" + Guid.NewGuid().ToString("N");
            var folder = InstallerVariables.FindProgramDataMainFolder(compactName);
            // The settings path is joined with '\\'; on Linux a link with that literal name leads
            // to the folder that XmlDocument reads from.
            Directory.CreateDirectory(Path.Combine(folder, "Settings"));
            symlink(Path.Combine(folder, "Settings", "Settings.xml"), folder + "\\Settings\\Settings.xml");
            try
            {
                var written = new ProductPersistenceManager(compactName);
                written.WriteLogLevel(ELogLevel.Detailed);
                written.WriteLogPath("/tmp/logs");
                written.WriteKeepLogAfterUninstall(true);
                written.WriteLanguageCode("de");
                written.WriteDownloadCachePath("/tmp/cache");
                written.WriteProgramPath("P1", "/opt/p1");
                // Creates the state for product P1 with release list and version 1.0, then marks
                // it installed before serializing.
                var state = written.CreateProductState("P1", new List<string> { "1.0" }, "1.0");
                state.Installed = true;
                Assert.True(written.Serialize(state));

                // A separate instance, so the reads do not rely on the object that wrote the
                // values.
                var read = new ProductPersistenceManager(compactName);
                Assert.True(read.ReadLogLevel(out var level) && level == ELogLevel.Detailed);
                Assert.True(read.ReadLogPath(out var logPath) && logPath == "/tmp/logs");
                Assert.True(read.ReadKeepLogAfterUninstall(out var keepLog) && keepLog);
                Assert.True(read.ReadLanguageCode(out var language) && language == "de");
                Assert.True(read.ReadDownloadCachePath(out var cache) && cache == "/tmp/cache");
                Assert.True(read.ReadProgramPath("P1", out var location) && location == "/opt/p1");
                // No shared program path was written, so reading it reports false.
                Assert.False(read.ReadProgramSharedPath(out _));
                // CreateProductState on the reader is expected to return the Installed flag that
                // Serialize stored.
                Assert.True(read.CreateProductState("P1", new List<string> { "1.0" }, "1.0").Installed);
            }
            finally
            {
                // Not DeleteSettings: on Linux the settings file's folder is /usr/share itself.
                File.Delete(folder + "\\Settings\\Settings.xml");
                // The recursive delete removes the data folder together with everything written
                // under it.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SettingValueWithMarkupCharactersIsReadBackUnchanged()
        {
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
            {
                // The value holds &, < and >, which XML has to escape as entities.
                new Setting("DownloadCachePath", "/tmp/a&b <c>").Write(writer);
            }

            var doc = new XmlDocument();
            doc.LoadXml(text.ToString());
            var read = new Setting();
            // Read is given the element the writer produced, which is the document root here.
            read.Read(doc.DocumentElement);

            Assert.Equal("/tmp/a&b <c>", read.Value);
        }
    }
}
