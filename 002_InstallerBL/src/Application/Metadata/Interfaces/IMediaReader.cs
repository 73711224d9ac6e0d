/*
 * Declares the reader that fetches content from a URL as XML, and also tracks the current and the
 * upcoming online state. It handles layout-mode files in a target layout directory and navigation
 * to release notes. It raises error events tagged with a method name and an online state, and
 * downloads files.
 */
using CommonNetLib.Controls.WebCtrl;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Helpers;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;

namespace InstallerBL.Application.Metadata.Interfaces
{
    public interface IMediaReader
    {
        /// <summary>
        /// Gets the layout mode file path.
        /// </summary>
        string LayoutModeFilename { get; }

        string InstallerCatalogXml { get; }

        /// <summary>
        /// Gets or sets the startup location.
        /// </summary>
        string StartupLocation { get; set; }

        EOnlineState OnlineState { get; }
        EOnlineState UpcomingOnlineState { get; }

        void Initialize();
        bool Read(string url, out string xml);
        /// <summary>
        /// Like the two-argument Read, but also returns the PayloadType: inline, local or remote.
        /// </summary>
        bool Read(string url, out string xml, out PayloadType payloadType);
        EOnlineState FindOnlineStatus();
        void Navigate(NavigatingEventArgs eventArgs, string releaseNotesDownloadUrl);
        string GetTargetLayoutDirectory();
        void AddLayoutModeFileToDirectory(string targetLayoutDirectory);
        Result InvokeErrorEvent(string methodName, EOnlineState onlineState);
        /// <summary>
        /// The overload taking an Action receives a callback from the caller. The other overload
        /// takes only a source URL and a local temp path.
        /// </summary>
        bool DownloadFile(string sourceUrl, string correctLocalSource, Action resetErrorManager);
        bool DownloadFile(string fileUrl, string localTempFilePath);
    }
}
