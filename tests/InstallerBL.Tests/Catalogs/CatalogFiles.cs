/*
 * Gives the installer catalog tests a shared file directory, a local HTTP server started on first
 * use, an error collector, and a ready MediaReader. Media writes InstallerCatalog.xml with its
 * download root pointing at the server. It then builds the reader on an install-engine proxy whose
 * interceptor does nothing. Errors turns each error raised on an ErrorManagerEvents into an entry
 * in a caller's list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Castle.DynamicProxy;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Metadata.Helpers;
using InstallerInterfacesNetLib.WindowsInstaller;

namespace InstallerBL.Tests.Catalogs
{
    /// <summary>
    /// Catalog files written next to InstallerBL.dll, where the readers look for them; the remote
    /// copies are served from there on 127.0.0.1.
    /// </summary>
    internal static class CatalogFiles
    {
        public static readonly string Dir = Path.GetDirectoryName(typeof(MediaReader).Assembly.Location);

        /// <summary>
        /// Lazy starts the server at most once, on the first BaseUrl read, and returns the same
        /// prefix on every later read.
        /// </summary>
        private static readonly Lazy<string> Server = new Lazy<string>(StartServer);

        /// <summary>
        /// The media server: serves the files of Dir on 127.0.0.1.
        /// </summary>
        public static string BaseUrl => Server.Value;

        /// <summary>
        /// name is appended as it is, so it must be a path relative to Dir without a leading slash.
        /// </summary>
        public static string Url(string name) => BaseUrl + name;

        private static string StartServer()
        {
            // Port 0 makes the OS pick a free loopback port. The TcpListener is stopped at once,
            // and only its port number is kept for the HttpListener prefix.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string prefix = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // A background thread, so it does not keep the test process alive; it serves one
            // request at a time until the process ends.
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    // The URL path, without its leading slash, is taken relative to Dir.
                    string path = Path.Combine(Dir, context.Request.Url.AbsolutePath.TrimStart('/'));
                    // A missing file is answered with 404 and an empty body.
                    context.Response.StatusCode = File.Exists(path) ? 200 : 404;
                    if (File.Exists(path))
                    {
                        byte[] content = File.ReadAllBytes(path);
                        context.Response.OutputStream.Write(content, 0, content.Length);
                    }

                    // Closing sends the response so the loop can take the next request.
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return prefix;
        }

        public static string Write(string name, string content)
        {
            string path = Path.Combine(Dir, name);
            // Any earlier file of the same name is overwritten.
            File.WriteAllText(path, content);
            return path;
        }

        public static ErrorManagerEvents Errors(List<DaltelixErrors> raised)
        {
            var errors = new ErrorManagerEvents(null);
            // Each raised error is added to the caller's list, so a test can assert that the list
            // stays empty.
            errors.DravovanEvent += (sender, e) => raised.Add(e.DaltelixError);
            return errors;
        }

        /// <summary>
        /// Media reader online on the local InstallerCatalog.xml; Burn's variables are unset.
        /// </summary>
        public static MediaReader Media(ErrorManagerEvents errors)
        {
            // Payload URLs are relative to DownloadUrl, the server root. Installer 1.0 upgrades to
            // 1.1 and carries the product catalog; 1.1 carries the single action, for PKG_Core.
            Write("InstallerCatalog.xml", $@"<InstallerCatalog DownloadUrl=""{BaseUrl}"">
  <Payload DownloadUrl=""InstallerCatalog.xml""/>
  <Installer Version=""1.0"" Upgrade=""1.1""><Payload DownloadUrl=""setup10.exe"" DownloadSize=""10""/>
    <ProductCatalog><Payload DownloadUrl=""ProductCatalog.xml""/></ProductCatalog></Installer>
  <Installer Version=""1.1""><Payload DownloadUrl=""setup11.exe"" DownloadSize=""11""/>
    <Actions><Action uniqueID=""A1"" msiId=""PKG_Core"" Stage=""install""/></Actions></Installer>
</InstallerCatalog>");
            // Every call on the engine proxy goes to NoBurnVariables.
            var engine = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IInstallEngineWrapper>(new NoBurnVariables());
            return new MediaReader(errors, engine);
        }

        private class NoBurnVariables : IInterceptor
        {
            /// <summary>
            /// Sets neither a return value nor any argument for the call.
            /// </summary>
            public void Intercept(IInvocation invocation)
            {
            }
        }
    }
}
