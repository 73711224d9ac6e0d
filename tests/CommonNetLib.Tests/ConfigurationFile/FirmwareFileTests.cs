/*
 * Writes small OpenMcdf compound files and a plain text file, then reads them back through
 * FirmwareFile to check the firmware versions and file path it reports. In the compound files each
 * firmware is a storage whose Summary.txt stream holds INI text. Further tests parse INI text with
 * IniFileContent and read typed values from it, including point decimals under a comma-decimal
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CommonNetLib.Common.Files.Firmware;
using CommonNetLib.Common.Files.Ini.Content;
using CommonNetLib.Common.Files.Interfaces;
using Xunit;
using Cfb = OpenMcdf;

namespace CommonNetLib.Tests.ConfigurationFile
{
    public class FirmwareFileTests
    {
        /// <summary>
        /// The summary is written as ASCII into a new storage's Summary.txt stream, and disposing
        /// the stream ends the write.
        /// </summary>
        private static void AddFirmware(Cfb.RootStorage root, string storageName, string summary)
        {
            using (var stream = root.CreateStorage(storageName).CreateStream("Summary.txt"))
            {
                var bytes = Encoding.ASCII.GetBytes(summary);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        [Fact]
        public void GetFirmwareInfo_ReadsSummaryOfEachFirmwareStorage()
        {
            var path = Path.GetTempFileName();
            // The root is disposed before reading, so the file is fully written and closed when
            // FirmwareFile opens it.
            using (var root = Cfb.RootStorage.Create(path, Cfb.Version.V3, Cfb.StorageModeFlags.None))
            {
                AddFirmware(root, "Epos4Firmware_A", "[Version]\nSoftwareVersion=0x0110\nHardwareVersion=0x6050\nApplicationNumber=0\nApplicationVersion=0\n");
                AddFirmware(root, "DriveFw", "; drive\n[Version]\nSoftwareVersion=272\nHardwareVersion=1\nApplicationNumber=2\nApplicationVersion=3\n");
                AddFirmware(root, "Other", "[Version]\nSoftwareVersion=9\n");
            }

            var infos = new List<IFirmwareInfo>();
            using (var stream = File.OpenRead(path))
            {
                var firmwareFile = new FirmwareFile();
                Assert.True(firmwareFile.Init(stream, FileAccess.Read));
                // With "DriveFw" as the only name passed, the result holds the Epos4Firmware_A and
                // DriveFw storages but not "Other", as the asserts below show.
                Assert.True(firmwareFile.GetFirmwareInfo(new List<string> { "DriveFw" }, "package.bin", ref infos));
            }
            File.Delete(path);

            Assert.Equal(2, infos.Count);
            // DriveFw's decimal 272 equals 0x0110, so both hex and decimal values are read as the
            // same version.
            Assert.All(infos, x => Assert.Equal(0x0110, x.FirmwareVersion.SoftwareVersion));
            Assert.Equal(new ushort[] { 0x6050, 1 }, infos.Select(x => x.FirmwareVersion.HardwareVersion).OrderByDescending(x => x));
            Assert.Equal(3, infos.Single(x => x.FirmwareVersion.HardwareVersion == 1).FirmwareVersion.ApplicationVersion);
            Assert.All(infos, x => Assert.Equal("package.bin", x.FilePathName));
        }

        [Fact]
        public void FirmwareFile_OnAFileThatIsNoPackage_LeavesTheFileFreeForOthers()
        {
            var path = Path.GetTempFileName();
            // INI-looking text padded with 1024 semicolons: a readable file that is not a compound
            // file.
            File.WriteAllText(path, "[Version]\nSoftwareVersion=0x0110\n" + new string(';', 1024));

            var firmwareFile = new FirmwareFile(path);
            var infos = new List<IFirmwareInfo>();
            Assert.True(firmwareFile.GetFirmwareInfo(null, path, ref infos));
            Assert.Empty(infos);
            // Opening with FileShare.None succeeds only if FirmwareFile no longer holds the file
            // open. GC.KeepAlive keeps the object reachable until then, so a finalizer cannot
            // close the file early and hide a held handle.
            using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
            GC.KeepAlive(firmwareFile);
            File.Delete(path);
        }

        [Fact]
        public void IniContent_WithCrLfLines_ReadsTypedValues()
        {
            var content = new IniFileContent();

            Assert.True(content.Parse("; comment\r\n[Version]\r\nSoftwareVersion=0x0110\r\nName=Drive\r\n"));
            Assert.True(content.GetValue("Version", "SoftwareVersion", out ushort version));
            Assert.Equal(0x0110, version);
            Assert.True(content.GetValue("Version", "Name", out string name));
            Assert.Equal("Drive", name);
            Assert.False(content.GetValue("Version", "Missing", out ushort _));
            Assert.False(content.GetValue("Other", "Name", out string _));
            // "Drive" cannot be read as a DateTime, so the typed read fails even though the key
            // exists.
            Assert.False(content.GetValue("Version", "Name", out DateTime _));
        }

        [Fact]
        public void IniContent_OnACommaDecimalLocale_ReadsPointDecimals()
        {
            var content = new IniFileContent();
            Assert.True(content.Parse("[Motor]\nGain=1.5\nRatio=-0.25\n"));
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // de-DE uses a comma as its decimal separator, yet "1.5" and "-0.25" must still
                // parse. The culture is restored in finally so other tests are not affected.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.True(content.GetValue("Motor", "Gain", out float gain));
                Assert.Equal(1.5f, gain);
                Assert.True(content.GetValue("Motor", "Ratio", out double ratio));
                Assert.Equal(-0.25, ratio);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
