/*
 * Tests the upgrade manager's chain following and download against a one-request local HTTP
 * server, and checks where it puts downloaded installers. The catalog is read from inline XML, and
 * private members are reached by reflection because the public Upgrade() path cannot run here. The
 * downloaded bytes, requested paths and progress reports are compared with the served payload.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling;
using InstallerBL.Application.Metadata;
using InstallerBL.Application.Metadata.Catalogs;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap;
using InstallerBL.Application.Upgrade;
using Xunit;

namespace InstallerBL.Tests.Engine
{
    public class UpgradeTests
    {
        [Fact]
        public async Task UpgradeChainIsFollowedAndLatestPayloadDownloaded()
        {
            // Binding port 0 lets the OS pick a free port. The listener is stopped at once so that
            // HttpListener can take the same port for the URL.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
            // A fixed seed gives the same 100000 bytes on every run.
            var payload = new byte[100000];
            new System.Random(1).NextBytes(payload);
            var requested = new List<string>();
            using (var server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                // The server takes one request only: it records that request's path and answers it
                // with the full payload.
                var serving = Task.Run(async () =>
                {
                    var context = await server.GetContextAsync();
                    requested.Add(context.Request.Url.AbsolutePath);
                    context.Response.ContentLength64 = payload.Length;
                    await context.Response.OutputStream.WriteAsync(payload, 0, payload.Length);
                    context.Response.Close();
                });

                var events = new ErrorManager(new FakeBurn()).ErrorManagerEvents;
                var catalog = new InstallerCatalogDocument(events, null);
                // The installers are listed out of order: 1.0 upgrades to 1.1, and 1.1 upgrades to
                // 1.2, which names no further upgrade. Only 1.2 declares the real size; the others
                // declare 1 byte.
                Assert.True(catalog.ReadXml($"<InstallerCatalog DownloadUrl='{url}'>" +
                    $"<Installer Version='1.0' Upgrade='1.1'><Payload DownloadUrl='{url}1.0.exe' DownloadSize='1'/></Installer>" +
                    $"<Installer Version='1.2'><Payload DownloadUrl='{url}1.2.exe' DownloadSize='{payload.Length}'/></Installer>" +
                    $"<Installer Version='1.1' Upgrade='1.2'><Payload DownloadUrl='{url}1.1.exe' DownloadSize='1'/></Installer>" +
                    "</InstallerCatalog>"));
                var reader = new BootstrapperMetaReader(events, null, null, null, null, null) { InstallerCatalog = catalog };
                // BundleVersion 1.0 is the start of the chain, so ShouldUpgrade has newer
                // installers to follow.
                var manager = new UpgradeManager(reader, events) { BundleVersion = "1.0" };
                var progress = new List<long>();
                manager.DownloadProgressChanged += (s, e) => progress.Add(e.TotalBytesDownloaded);

                Assert.True(manager.ShouldUpgrade());

                // Upgrade() reports its states through WPF's Application dispatcher, which Mono lacks,
                // so the test runs its download step on the node the chain ended at.
                var flags = BindingFlags.NonPublic | BindingFlags.Instance;
                // After ShouldUpgrade, the node read here is the one whose URL and size drive the
                // download. The request and size checks below show that it is 1.2, the end of the
                // chain.
                var latest = (InstallerNode)typeof(UpgradeManager).GetProperty("LatestInstallerNode", flags).GetValue(manager);
                var target = Path.GetTempFileName();
                var download = (Task<bool>)typeof(UpgradeManager).GetMethod("DownloadFileAsync", flags)
                    .Invoke(manager, new object[] { latest.Payload.DownloadUrl, target, latest.Payload.DownloadSize });
                Assert.True(await download);
                await serving;

                // Only /1.2.exe is fetched, never 1.1 along the way, and the last progress report
                // equals the full 100000 bytes.
                Assert.Equal(new[] { "/1.2.exe" }, requested);
                Assert.Equal(payload, File.ReadAllBytes(target));
                Assert.Equal(payload.Length, progress[progress.Count - 1]);
                File.Delete(target);
            }
        }

        [Fact]
        public void DownloadedInstallerGoesIntoANewFolderOfItsOwn()
        {
            var events = new ErrorManager(new FakeBurn()).ErrorManagerEvents;
            var manager = new UpgradeManager(new BootstrapperMetaReader(events, null, null, null, null, null), events) { BundleVersion = "1.0" };
            var destination = typeof(UpgradeManager).GetMethod("GetDestinationFilePath", BindingFlags.NonPublic | BindingFlags.Instance);

            // Two calls must give two different folders. Each must be empty, and neither may be
            // the temp folder itself.
            var first = (string)destination.Invoke(manager, null);
            var second = (string)destination.Invoke(manager, null);

            var folder = Path.GetDirectoryName(first);
            Assert.NotEqual(Path.GetFullPath(Path.GetTempPath()).TrimEnd(Path.DirectorySeparatorChar), folder);
            Assert.Empty(Directory.GetFileSystemEntries(folder));
            Assert.NotEqual(folder, Path.GetDirectoryName(second));
            Directory.Delete(folder);
            Directory.Delete(Path.GetDirectoryName(second));
        }
    }
}
