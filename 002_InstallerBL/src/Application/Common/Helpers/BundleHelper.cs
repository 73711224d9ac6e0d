using System;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Common.Helpers
{
    /// <summary>
    /// Answers Burn's resolve-source requests by downloading the missing payload through the media
    /// reader.
    /// </summary>
    public class BundleHelper
    {
        public BundleHelper(IErrorManagerEvents errorManagerEvents, IMediaReader mediaReader, Action resetErrorManager)
        {
            MediaReader = mediaReader;
            ResetErrorManager = resetErrorManager;
        }

        private IMediaReader MediaReader { get; }
        private Action ResetErrorManager { get; }

        /// <summary>
        /// Retry tells Burn to look at the local source again, now that the file is there; when
        /// the download fails the action is cancelled.
        /// </summary>
        public Result ResolveSource(IInstallEngineWrapper engine, ResolveSourceEventArgs eventArgs)
        {
            var result = Result.Cancel;
            if (!string.IsNullOrEmpty(eventArgs.DownloadSource) &&
                MediaReader.DownloadFile(eventArgs.DownloadSource, eventArgs.LocalSource, ResetErrorManager))
            {
                engine.SetLocalSource(eventArgs.PackageOrContainerId, eventArgs.PayloadId, eventArgs.LocalSource);
                result = Result.Retry;
            }

            WixLogger.Info($"{GetType().Name}::{nameof(ResolveSource)}", $"{eventArgs.PackageOrContainerId} {eventArgs.DownloadSource}: {result}");
            return result;
        }
    }
}
