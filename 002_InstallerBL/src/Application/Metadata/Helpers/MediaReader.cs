/*
 * Decides whether the installer works offline from a layout on disk or online against a media
 * server, and serves catalog XML, release-note links and file downloads to match. Initialization
 * first looks for the layout marker file, then loads the installer catalog stored next to the
 * assembly, takes a payload URL from it and probes that URL. The probe sets OnlineState, which
 * every later read, location lookup and download branches on. Initialization runs on the first
 * catalog or Read access. Failures are reported through ErrorManagerEvents, whose Retry or Abort
 * answer drives the retry loops.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using CommonNetLib.Controls.WebCtrl;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Exceptions;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


namespace InstallerBL.Application.Metadata.Helpers
{
    /// <summary>
    /// Holds the current and pending online states, the probe URL and the cached catalog text. Each
    /// public read starts initialization first if it has not yet completed.
    /// </summary>
    public class MediaReader : IMediaReader
    {
        /// <summary>
        /// Created lazily on first use by the FileDownloader property. Only the two-argument
        /// DownloadFile uses it.
        /// </summary>
        private FileDownloader _fileDownloader;
        /// <summary>
        /// Set only by Initialize. It holds the remote catalog text if the startup probe succeeded
        /// and the local catalog text otherwise.
        /// </summary>
        private string _installerCatalogXml;

        /// <summary>
        /// Both states start as Unknown. Unknown UpcomingOnlineState is what lets the first failed
        /// probe in FindOnlineStatus switch to OfflineMode.
        /// </summary>
        public MediaReader(IErrorManagerEvents errorManagerEvents,
            IInstallEngineWrapper engine)
        {
            LayoutModeFilename = "layout.txt";
            ErrorManagerEvents = errorManagerEvents;
            Engine = engine;
            OnlineState = EOnlineState.Unknown;
            UpcomingOnlineState = EOnlineState.Unknown;
        }

        public string LayoutModeFilename { get; }
        public string StartupLocation { get; set; }
        private string DravovanMediaServerCheckUrl { get; set; }
        private IErrorManagerEvents ErrorManagerEvents { get; }
        private bool Initialized { get; set; }
        private IInstallEngineWrapper Engine { get; }

        public EOnlineState OnlineState { get; protected set; }

        /// <summary>
        /// Stays Unknown until the first failed probe, which stores its diagnosis here:
        /// MediaServerNotAvailable if the internet is reachable, NoInternetConnection if not. Once
        /// set, later failed probes return that kind of state directly instead of OfflineMode.
        /// </summary>
        public EOnlineState UpcomingOnlineState { get; protected set; }

        public string InstallerCatalogXml
        {
            get
            {
                // Lazy initialization. If Initialize throws, Initialized stays false, so the next
                // access tries again.
                if (!Initialized)
                {
                    Initialize();
                }

                return _installerCatalogXml;
            }
        }

        private FileDownloader FileDownloader
        {
            get { return _fileDownloader ?? (_fileDownloader = CreateFileDownloader()); }
        }

        private static FileDownloader CreateFileDownloader()
        {
            return new FileDownloader();
        }

        /// <summary>
        /// Initialized is set only after Initialize(out) returns, so an exception leaves the reader
        /// uninitialized and the cached XML unchanged.
        /// </summary>
        public void Initialize()
        {
            string xml;
            Initialize(out xml);
            _installerCatalogXml = xml;
            Initialized = true;
        }

        /// <summary>
        /// Must run before the probe in Initialize. OfflineMode here makes every later branch skip
        /// the network. Any other state lets the probe run, and NoInternetConnection only serves as
        /// that starting value until the probe replaces it.
        /// </summary>
        protected virtual void SetInitialOnlineMode()
        {
            if (IsLayoutModeFileExisting())
            {
                OnlineState = EOnlineState.OfflineMode;
                LogMediaReaderOfflineMode(MethodBase.GetCurrentMethod()?.Name);
            }
            else
            {
                OnlineState = EOnlineState.NoInternetConnection;
                LogMediaReaderOnlineMode(MethodBase.GetCurrentMethod()?.Name);
            }
        }
        
        /// <summary>
        /// Only null, empty text or text that XmlDocument cannot parse counts as invalid. Only
        /// XmlException is caught, and any other exception reaches the caller.
        /// </summary>
        bool IsValidXmlFormat(string xml)
        {
            bool isValidXml = false;
            if (!string.IsNullOrEmpty(xml))
            {
                try
                {
                    new XmlDocument().LoadXml(xml);
                    isValidXml = true;
                }
                catch (XmlException)
                {
                    // ignored
                    isValidXml = false;
                }
            }

            return isValidXml;
        }

        /// <summary>
        /// Checks four candidate folders in order and stops at the first match: the Burn original
        /// source folder, StartupLocation, the folder of the original source file, and the
        /// process's current directory. StartupLocation must be set before initialization for the
        /// second candidate to count.
        /// </summary>
        private bool IsLayoutModeFileExisting()
        {
            var layoutPath1 = Engine.GetBurnVariable(InstallerVariables.WixBundleOriginalSourceFolderVariableName);
            var layoutParentDir = Path.GetDirectoryName((Engine.GetBurnVariable(InstallerVariables.WixBundleOriginalSourceVariableName)));
            var currentDir = Environment.CurrentDirectory;

            return IsLayoutFileExistingOnLocation("1", layoutPath1) || IsLayoutFileExistingOnLocation("2", StartupLocation) ||
                IsLayoutFileExistingOnLocation("3", layoutParentDir) || IsLayoutFileExistingOnLocation("4", currentDir);
        }
        
        /// <summary>
        /// A null or empty location is logged and treated as not found, without touching the file
        /// system. The index only labels the candidate in the log.
        /// </summary>
        private bool IsLayoutFileExistingOnLocation(string index, string location)
        {
            bool isLayoutModeFileExisting = false;
            LogMessageLayoutExistsOnPath(MethodBase.GetCurrentMethod()?.Name, index, location);
            if (!string.IsNullOrEmpty(location))
            {
                var path = $"{location}\\{LayoutModeFilename}";
                var fileInfo = new FileInfo(path);
                isLayoutModeFileExisting = fileInfo.Exists;
                LogMessageLayoutExistsOnPath(MethodBase.GetCurrentMethod()?.Name, index, isLayoutModeFileExisting, path);
            }

            return isLayoutModeFileExisting;
        }
        
        /// <summary>
        /// Re-probes only when not in OfflineMode, which is never left once entered. It uses the
        /// URL stored by Initialize, so calling it before initialization probes with a null URL.
        /// The retrieved XML is thrown away and only the state is kept.
        /// </summary>
        public EOnlineState FindOnlineStatus()
        {
            if (OnlineState != EOnlineState.OfflineMode)
            {
                var xml = string.Empty;
                FindOnlineStatus(ref xml, DravovanMediaServerCheckUrl, out var tempOnlineState);
                OnlineState = tempOnlineState;
            }

            return OnlineState;
        }

        /// <summary>
        /// Returns true only when the URL returned valid XML, which also sets onlineState to Online
        /// and fills xml. On failure xml is left unchanged. In OfflineMode nothing is fetched, and
        /// the current state is returned with false.
        /// </summary>
        private bool FindOnlineStatus(ref string xml, string downloadUrl, out EOnlineState onlineState)
        {
            bool found = false;
            onlineState = OnlineState;
            if (onlineState != EOnlineState.OfflineMode)
            {
                string realDownloadXml;
                if (ReadRemote(downloadUrl, out realDownloadXml))
                {
                    onlineState = EOnlineState.Online;
                    xml = realDownloadXml;
                    found = true;
                }
                else
                {
                    // First failure: the diagnosis goes into UpcomingOnlineState and the state
                    // returned is OfflineMode. InvokeErrorEvent raises no event for OfflineMode
                    // and returns Abort, so the startup loop in Initialize ends and the installer
                    // falls back to the local catalog.
                    if (UpcomingOnlineState == EOnlineState.Unknown)
                    {
                        UpcomingOnlineState = HttpHelper.IsInternetAvailable()
                            ? EOnlineState.MediaServerNotAvailable
                            : EOnlineState.NoInternetConnection;
                        
                        onlineState = EOnlineState.OfflineMode;
                    }
                    else
                    {
                        // Later failures return the diagnosis itself, so callers such as
                        // DownloadFile raise the matching error event.
                        onlineState = HttpHelper.IsInternetAvailable()
                            ? EOnlineState.MediaServerNotAvailable
                            : EOnlineState.NoInternetConnection;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Looks only in the folder of the assembly that defines the runtime type. A true result
        /// means the file exists there.
        /// </summary>
        private bool FindFilePath(string filename, out string filePath)
        {
            bool filePathFound = false;
            filePath = string.Empty;

            string localDirectory;
            bool localDirLocationFound = FindLocalDirectory(out localDirectory);
            if (localDirLocationFound)
            {
                filePath = Path.Combine(localDirectory, filename);
                filePathFound = File.Exists(filePath);
            }

            return filePathFound;
        }

        private bool FindLocalDirectory(out string localDirectory)
        {
            localDirectory = Path.GetDirectoryName(GetType().Assembly.Location);
            return !string.IsNullOrEmpty(localDirectory);
        }

        /// <summary>
        /// The URL is mapped to a path under the assembly folder by GetLocalPath. A missing file is
        /// logged at debug level and reported as false, with localPath still set to the mapped
        /// path.
        /// </summary>
        private bool FindLocalLocation(string url, out string localPath)
        {
            bool isLocalFileFound = false;
            localPath = string.Empty;
            
            if (GetLocalPath(url, out localPath))
            {
                isLocalFileFound = File.Exists(localPath);
                if (!isLocalFileFound)
                {
                    LogPathNotFound(MethodBase.GetCurrentMethod()?.Name, localPath);
                }
            }
            
            return isLocalFileFound;
        }


        private string FindFileNamePathFromUrl(string url)
        {
            string filePath = string.Empty;
            var candidateStartPath = GetInstallerCompactName() + "/";
            var uri = new Uri(url);
            var bundleNameIndex = uri.Segments.Length - 1;
            for (var i = bundleNameIndex; i >= 0; i--)
            {
                // Segments keep their trailing slash, so the compact name needs the "/" added
                // above to match.
                if (uri.Segments[i].Equals(candidateStartPath))
                {
                    break;
                }

                filePath = uri.Segments[i] + filePath;
            }

            filePath = TranslateToRelativeFileSystemPath(filePath);
            return filePath;
        }

        /// <summary>
        /// Tells a caller of Read whether the returned XML came from the layout on disk or from the
        /// network.
        /// </summary>
        private PayloadType FindPayloadType()
        {
            return OnlineState == EOnlineState.OfflineMode ? PayloadType.Local : PayloadType.Remote;
        }
        
        /// <summary>
        /// Handles a link clicked in the release notes view. The link's local path is resolved
        /// against the folder of the release notes URL and then mapped to a local file or kept as a
        /// URL, depending on the online state. The result is opened with the shell only if it
        /// passes IsLocationPlausible as a .pdf.
        /// </summary>
        public void Navigate(NavigatingEventArgs eventArgs, string releaseNotesDownloadUrl)
        {
            var mainPath = GetDirectoryName(releaseNotesDownloadUrl);
            var fileIdentifier = eventArgs?.Uri?.LocalPath;
            if (!string.IsNullOrEmpty(mainPath) && !string.IsNullOrEmpty(fileIdentifier))
            {
                var completePath = Path.Combine(mainPath, fileIdentifier);
                string newWindowLocation;
                if (FindLocation(completePath, out newWindowLocation))
                {
                    if (IsLocationPlausible(newWindowLocation, ".pdf"))
                    {
                        Process.Start(newWindowLocation);
                    }
                }
            }
        }

        /// <summary>
        /// Path.GetDirectoryName returns backslash-separated text. The first backslash becomes "//"
        /// to restore the separator after the URL scheme, and the remaining backslashes become "/".
        /// Null or empty input gives an empty string.
        /// </summary>
        private string GetDirectoryName(string fullPath)
        {
            var @string = string.Empty;
            if (!string.IsNullOrEmpty(fullPath))
            {
                @string = Path.GetDirectoryName(fullPath);
                @string = ReplaceFirstInstance(@string, @"\", @"//");
                @string = @string.Replace(@"\", "/");
            }

            return @string;
        }

        /// <summary>
        /// In OfflineMode the URL must map to an existing file under the assembly folder. Otherwise
        /// the URL is accepted as given. Any exception is logged and the result is false.
        /// </summary>
        private bool FindLocation(string url, out string path)
        {
            var hasLocationFound = false;
            path = string.Empty;
            try
            {
                if (url != null)
                {
                    // Backslashes are turned into slashes first so that Uri parsing and segment
                    // matching treat the combined path as a URL.
                    url = url.Replace("\\", "/");
                    if (OnlineState == EOnlineState.OfflineMode)
                    {
                        hasLocationFound = FindLocalLocation(url, out path);
                    }
                    else
                    {
                        path = url;
                        hasLocationFound = true;
                    }

                    // Runs even when the local lookup failed, so path is then the normalized form
                    // of the mapped path.
                    path = FixUrl(path);
                }
            }
            catch (Exception ex)
            {
                WixLogger.Exception(WixLogger.CurrentSource, ex);
            }

            return hasLocationFound;
        }

        private string FixUrl(string url)
        {
            var newUrl = string.Empty;
            if (!string.IsNullOrWhiteSpace(url))
            {
                var uri = new Uri(url);
                // A local file path parses as a file URI with an empty host, which Uri reports as
                // host type Basic.
                var isFile = uri.HostNameType == UriHostNameType.Basic && uri.IsFile;
                newUrl = url.Replace(" ", "%20");

                if (isFile)
                {
                    newUrl = newUrl
                        .Replace("\\", "/")
                        .Replace("//", "/");

                    if (!newUrl.StartsWith("file:///"))
                    {
                        newUrl = "file:///" + newUrl;
                    }
                }
            }

            return newUrl;
        }
        
        /// <summary>
        /// Replaces only the first ordinal match. Null input comes back as null, and a source
        /// without a match comes back unchanged.
        /// </summary>
        private string ReplaceFirstInstance(string source, string search, string replace)
        {
            var dest = source;
            if (source != null)
            {
                var found = source.IndexOf(search, StringComparison.InvariantCulture);
                if (found >= 0)
                {
                    dest = source.Substring(0, found) + replace + source.Substring(found + search.Length);
                }
            }

            return dest;
        }
        
        /// <summary>
        /// Accepts only two shapes: an http or https URL with a DNS host name, or a local file URI.
        /// Either shape must have no query, fragment or user info, must be well formed and
        /// absolute, and must end in the extension, compared in lower case. Any parse exception
        /// leaves the result false.
        /// </summary>
        private bool IsLocationPlausible(string location, string fileExtension)
        {
            var plausible = false;
            try
            {
                if (!string.IsNullOrWhiteSpace(location))
                {
                    // Braces are stripped before parsing, but the extension test below still uses
                    // the unstripped location.
                    var uri = new Uri(location.Replace("{", string.Empty).Replace("}", string.Empty));
                    // Hosts given as IP addresses parse with a host type other than Dns, so they
                    // never count as URLs here.
                    var isUrl = uri.HostNameType == UriHostNameType.Dns && uri.IsFile == false;
                    var isFile = uri.HostNameType == UriHostNameType.Basic && uri.IsFile;
                    plausible = isUrl || isFile;
                    if (isUrl)
                    {
                        plausible = !string.IsNullOrWhiteSpace(uri.Scheme) &&
                                    Uri.CheckSchemeName(uri.Scheme) &&
                                    (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
                    }

                    if (plausible)
                    {
                        plausible = string.IsNullOrEmpty(uri.Query) &&
                                    string.IsNullOrEmpty(uri.Fragment) &&
                                    string.IsNullOrEmpty(uri.UserInfo) &&
                                    uri.IsWellFormedOriginalString() &&
                                    uri.IsAbsoluteUri &&
                                    location.ToLower().EndsWith(fileExtension);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return plausible;
        }
        
        /// <summary>
        /// Drops one leading slash or backslash and decodes %20 back to spaces for use with the
        /// file system. Text of one character keeps its slash, because of the length check.
        /// </summary>
        private string TranslateToRelativeFileSystemPath(string url)
        {
            if (url.Length > 1)
            {
                if (url.StartsWith("\\") || url.StartsWith("/"))
                {
                    url = url.Substring(1);
                }
            }

            return url.Replace("%20", " ");
        }
        
        /// <summary>
        /// An explicit layout directory from the command line wins. If it is relative, it is
        /// resolved against StartupLocation. With no layout directory, StartupLocation itself is
        /// the target.
        /// </summary>
        public string GetTargetLayoutDirectory()
        {
            var layoutDirectory = Engine.Command.LayoutDirectory;
            if (!string.IsNullOrEmpty(layoutDirectory))
            {
                return Path.IsPathRooted(layoutDirectory)
                    ? layoutDirectory
                    : Path.Combine(StartupLocation, layoutDirectory);
            }

            return StartupLocation;
        }

        /// <summary>
        /// Returns true whenever the assembly folder is known, even if the mapped file does not
        /// exist. FindLocalLocation checks existence separately.
        /// </summary>
        private bool GetLocalPath(string url, out string localPath)
        {
            localPath = string.Empty;
            string localDirectory;
            var hasLocalDirectory = FindLocalDirectory(out localDirectory);
            if (hasLocalDirectory)
            {
                var filePath = FindFileNamePathFromUrl(url);
                localPath = Path.Combine(localDirectory, filePath);
            }

            return hasLocalDirectory;
        }

        private string GetInstallerCompactName()
        {
            return Engine.GetBurnVariable(InstallerVariables.WixInstallerCompactName);
        }

        /// <summary>
        /// Loads from the layout when in OfflineMode. In every other state, including the failure
        /// states, it tries the network. Exceptions, including file read errors, are logged and
        /// give false with empty xml.
        /// </summary>
        public bool Read(string url, out string xml)
        {
            bool readingSucceeded = false;

            if (!Initialized)
            {
                Initialize();
            }

            xml = string.Empty;
            try
            {
                if (url != null)
                {
                    if (OnlineState == EOnlineState.OfflineMode)
                    {
                        readingSucceeded = ReadLocal(url, out xml);
                    }
                    else
                    {
                        readingSucceeded = ReadRemote(url, out xml);
                    }
                }
            }
            catch (Exception ex)
            {
                WixLogger.Exception(WixLogger.CurrentSource, ex);
            }

            return readingSucceeded;
        }

        /// <summary>
        /// The payload type stays Inline when the read fails. On success it is Local in OfflineMode
        /// and Remote otherwise.
        /// </summary>
        public bool Read(string url, out string xml, out PayloadType payloadType)
        {
            xml = string.Empty;
            if (!Initialized)
            {
                Initialize();
            }

            payloadType = PayloadType.Inline;
            bool readSucceeded = Read(url, out xml);
            if (readSucceeded)
            {
                payloadType = FindPayloadType();
            }

            return readSucceeded;
        }

        /// <summary>
        /// Succeeds only when the download returns text that parses as XML. Other text is logged
        /// and rejected.
        /// </summary>
        private bool ReadRemote(string url, out string xml)
        {
            LogTryReadingRemote(MethodBase.GetCurrentMethod()?.Name, url);

            bool result = DownloadXmlString(url, out xml);

            if (!result)
            {
                LogFailedReadingRemote(MethodBase.GetCurrentMethod()?.Name , url);
            }

            return result;
        }

        /// <summary>
        /// A missing local file raises a FileNotFound error event whose answer is not used. A file
        /// that exists but is empty is logged as a failed read.
        /// </summary>
        private bool ReadLocal(string url, out string xml)
        {
            bool resultFile = false;
            xml = string.Empty;

            bool resultPath;
            string filePath;

            resultPath = FindLocalLocation(url, out filePath);
            LogTryReadingLocal(MethodBase.GetCurrentMethod()?.Name, filePath, resultPath);
            if (resultPath)
            {
                resultFile = ReadFromFilePath(filePath, out xml);
                if (!resultFile)
                {
                    LogFailedReadingLocal(MethodBase.GetCurrentMethod()?.Name, url);
                }
            }
            else
            {
                InvokeFileNotFoundErrorEvent(MethodBase.GetCurrentMethod()?.Name, filePath);
            }

            return resultFile;
        }

        /// <summary>
        /// An empty file counts as failure. Exceptions from File.ReadAllText are not caught here
        /// but by the callers.
        /// </summary>
        private bool ReadFromFilePath(string filePath, out string xml)
        {
            xml = string.Empty;

            LogMessageTryReadingFromFilePath(MethodBase.GetCurrentMethod()?.Name, filePath);

            xml = File.ReadAllText(filePath);

            return !string.IsNullOrEmpty(xml);
        }

        /// <summary>
        /// The catalog must lie next to the assembly. If it is missing, a PathNotFound error event
        /// is raised. A read exception is logged. Both cases return false, which makes Initialize
        /// throw.
        /// </summary>
        private bool ReadInstallerCatalogLocal(out string xml)
        {
            bool catalogLoaded = false;
            xml = string.Empty;
            try
            {
                string filePath;
                bool catalogFound = FindFilePath(InstallerConstants.InstallerCatalogFilename, out filePath);

                if (catalogFound)
                {
                    catalogLoaded = ReadFromFilePath(filePath, out xml);
                }
                else
                {
                    InvokePathNotFoundErrorEvent(MethodBase.GetCurrentMethod()?.Name, filePath);
                }
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex,
                    "Get " + InstallerConstants.InstallerCatalogName + " failed!, msg = '" + ex.Message + "'");
            }

            return catalogLoaded;
        }

        /// <summary>
        /// Returns an empty string if the catalog text cannot be parsed, leaving the URL check in
        /// Initialize to reject it.
        /// </summary>
        private string ReadPayloadUrl(string xml)
        {
            string payloadUrl = string.Empty;

            var installerDocument = new InstallerCatalogDocument(ErrorManagerEvents, null);
            if (installerDocument.ReadXml(xml))
            {
                payloadUrl = installerDocument.GetPayloadDownloadUrl();
            }

            return payloadUrl;
        }

        /// <summary>
        /// Writes the marker that IsLayoutModeFileExisting looks for, so an installer started from
        /// that layout will start in OfflineMode. An existing file is overwritten, and write errors
        /// are logged but not thrown.
        /// </summary>
        public void AddLayoutModeFileToDirectory(string targetLayoutDirectory)
        {
            var content = "This file is used to mark the existence of a layout. " +
                          "It will be used by the installer to stay offline before and while installing.";

            var path = Path.Combine(targetLayoutDirectory, LayoutModeFilename);

            try
            {
                using (StreamWriter streamWriter = new StreamWriter(path, false))
                {
                    streamWriter.Write(content);
                }
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
        }

        /// <summary>
        /// Whatever HttpHelper.DownloadString returns goes through IsValidXmlFormat, so empty or
        /// non-XML responses are reported as failures.
        /// </summary>
        private bool DownloadXmlString(string url, out string xml)
        {
            bool xmlSuccess = false;
            xml = string.Empty;


            string tempXml = HttpHelper.DownloadString(url);

            if (IsValidXmlFormat(tempXml))
            {
                xml = tempXml;
                xmlSuccess = true;
            }
            else
            {
                LogTextIsNotValidXmlFormat(MethodBase.GetCurrentMethod()?.Name, tempXml);
            }

            return xmlSuccess;
        }
        /// <summary>
        /// Retries while the download fails, the reader is not in OfflineMode and the error handler
        /// answers Retry. After each failure the status is re-probed and an error is raised for the
        /// new state. If that state is Online, InvokeErrorEvent returns Abort without raising an
        /// event, so the loop stops. resetErrorManager runs before each retry.
        /// </summary>
        public bool DownloadFile(string sourceUrl, string correctLocalSource, Action resetErrorManager)
        {
            bool success = false;
            var result = Result.Retry;

            while (!success && OnlineState != EOnlineState.OfflineMode && result == Result.Retry)
            {
                success = HttpHelper.DownloadFile(sourceUrl, correctLocalSource);
                if (!success)
                {
                    LogMessageDownloadSourceUnsuccessful(MethodBase.GetCurrentMethod()?.Name, sourceUrl);
                    FindOnlineStatus();
                    result = InvokeErrorEvent(MethodBase.GetCurrentMethod()?.Name, OnlineState);
                    if (result == Result.Retry)
                    {
                        resetErrorManager();
                    }
                }
                else if (OnlineState != EOnlineState.Online)
                {
                    // A successful download while not marked Online re-probes, so OnlineState
                    // catches up with the working connection.
                    FindOnlineStatus();
                }
                
            }

            return success;
        }
        /// <summary>
        /// Same retry rules as the overload above, but it uses the shared FileDownloader and has no
        /// reset callback. In OfflineMode it only logs and returns false without trying.
        /// </summary>
        public bool DownloadFile(string fileUrl, string localTempFilePath)
        {
            bool downloaded = false;
            var result = Result.Retry;

            if (OnlineState == EOnlineState.OfflineMode)
            {
                LogMessageDownloadFileOffline(MethodBase.GetCurrentMethod()?.Name, fileUrl, localTempFilePath);
            }

            while (!downloaded && OnlineState != EOnlineState.OfflineMode && result == Result.Retry)
            {
                downloaded = FileDownloader.DownloadFile(fileUrl, localTempFilePath);
                if (!downloaded)
                {
                    LogMessageDownloadSourceUnsuccessful(MethodBase.GetCurrentMethod()?.Name, fileUrl);
                    FindOnlineStatus();
                    result = InvokeErrorEvent(MethodBase.GetCurrentMethod()?.Name, OnlineState);
                }
                else if (OnlineState != EOnlineState.Online)
                {
                    FindOnlineStatus();
                }
            }

            return downloaded;
        }

        #region Init

        /// <summary>
        /// The order is fixed. Layout detection comes first, then the mandatory local catalog, then
        /// URL validation, then the probe loop. A missing catalog or a bad URL throws
        /// MetaDataInconsistencyException, which leaves the reader uninitialized. xml ends as the
        /// remote catalog if a probe succeeded and as the local catalog otherwise.
        /// </summary>
        private void Initialize(out string xml)
        {
            bool onlineSucceeded = false;
            bool offlineMode = false;
            xml = string.Empty;

            SetInitialOnlineMode();

            string localDownloadXml;
            if (!ReadInstallerCatalogLocal(out localDownloadXml))
            {
                ThrowLocalInstallerCatalogCouldNotBeLoaded();
            }

            var downloadUrl = ReadPayloadUrl(localDownloadXml);

            // All four parse failures are turned into the same exception. ArgumentNullException
            // derives from ArgumentException, so it has to be caught before the more general
            // handler.
            try
            {
                HttpHelper.CheckUrl(downloadUrl);
            }
            catch (ArgumentNullException ex)
            {
                ThrowDownloadUrlFormatInvalid(ex);
            }
            catch (UriFormatException ex)
            {
                ThrowDownloadUrlFormatInvalid(ex);
            }
            catch (InvalidOperationException ex)
            {
                ThrowDownloadUrlFormatInvalid(ex);
            }
            catch (ArgumentException ex)
            {
                ThrowDownloadUrlFormatInvalid(ex);
            }

            // Stored both here and on HttpHelper, so later status checks here and in HttpHelper
            // probe the same server.
            DravovanMediaServerCheckUrl = downloadUrl;
            if (!offlineMode && OnlineState != EOnlineState.OfflineMode)
            {
                HttpHelper.DravovanMediaServerCheckUrl = downloadUrl;
                var result = Result.Retry;

                // Repeats until a probe succeeds or the error handler answers something other than
                // Retry. A state of OfflineMode or Online returns Abort from InvokeErrorEvent
                // without raising an event, which also ends the loop.
                while (OnlineState != EOnlineState.Online && result == Result.Retry)
                {
                    EOnlineState state;
                    onlineSucceeded = FindOnlineStatus(ref xml, downloadUrl, out state);
                    OnlineState = state;

                    if (!onlineSucceeded)
                    {
                        result = InvokeErrorEvent(MethodBase.GetCurrentMethod()?.Name, state);
                    }
                }
            }
            
            // Covers OfflineMode, an aborted retry and a probe that fell back to offline. In each
            // case the catalog loaded from disk is used.
            if (!onlineSucceeded)
            {
                xml = localDownloadXml;
            }
        }

        private void ThrowLocalInstallerCatalogCouldNotBeLoaded()
        {
            throw new MetaDataInconsistencyException("Local InstallerCatalog could not be loaded");
        }

        private void ThrowDownloadUrlFormatInvalid(Exception innerException)
        {
            throw new MetaDataInconsistencyException("DownloadUrl format invalid", innerException);
        }

        #endregion Init

        #region Logging

        /// <summary>
        /// For IOException and UnauthorizedAccessException, the HResult and the message argument
        /// are appended after the prefix. For other exception types only the prefix is logged,
        /// without the message argument.
        /// </summary>
        private void LogException(string methodName, Exception exception, string message = "")
        {
            string msgString = GetClassMethodInfo(methodName);
            var sb = new StringBuilder();
            sb.Append(msgString ?? "");
            switch (exception)
            {
                case IOException ex:
                    sb.Append(string.Format("{0}: HResult: {1} {2}",
                        msgString, ex.HResult, message));
                    break;
                case UnauthorizedAccessException ex:
                    sb.Append(string.Format("{0}: HResult: {1} {2}",
                        msgString, ex.HResult, message));
                    break;
            }

            WixLogger.Exception(string.Format("{0}", sb), exception);
        }

        private void LogMessageTryReadingFromFilePath(string methodName, string filePath)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "Try reading xml local from: " + filePath);
        }

        private void LogMessageDownloadFileOffline(string methodName, string fileUrl, string localTempFilePath)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "Download from '" + fileUrl + "' to '" + localTempFilePath + "' not possible in Offline mode.");
        }

        private void LogMessageLayoutExistsOnPath(string methodName, string index, string path)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "index = " + index + " layout exists on path = " + (path ?? "null"));
        }

        private void LogMessageLayoutExistsOnPath(string methodName, string index, bool exist, string path)
        {
            WixLogger.Info(
                GetClassMethodInfo(methodName) ?? "",
                $"index = {index} layout exists on path = {path ?? "null"} is {exist}");
        }

        private void LogMessageDownloadSourceUnsuccessful(string methodName, string sourceUrl)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "Download from '" + sourceUrl + "' unsuccessful");
        }

        protected virtual void LogMediaReaderOfflineMode(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "File " + LayoutModeFilename + " found. Installer turned in to offline mode.");
        }

        private void LogMediaReaderOnlineMode(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "File " + LayoutModeFilename + " not found. Installer turned in to online mode.");
        }

        private void LogTryReadingRemote(string methodName, string url)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "Try reading xml remote from: " + url);
        }

        private void LogTryReadingLocal(string methodName, string filePath, bool fileExists)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "",
                $"Try reading xml local from: {filePath} File exists {fileExists}");
        }

        private void LogFailedReadingRemote(string methodName, string url)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "Failed reading xml remote from: " + url);
        }

        private void LogFailedReadingLocal(string methodName, string url)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "Failed reading xml local from: " + url);
        }

        private void LogTextIsNotValidXmlFormat(string methodName, string xml)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "Text is not valid XML: " + xml);
        }

        private void LogPathNotFound(string methodName, string path)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", path + " not found.");
        }

        #endregion Logging

        #region Events

        /// <summary>
        /// Only MediaServerNotAvailable and NoInternetConnection raise an error event, and the
        /// handler's Result is returned. Every other state returns Abort without an event, which is
        /// what ends the retry loops above.
        /// </summary>
        public Result InvokeErrorEvent(string methodName, EOnlineState onlineState)
        {
            var result = Result.Abort;

            switch (onlineState)
            {
                case EOnlineState.MediaServerNotAvailable:
                    result = InvokeWebServerNotAvailableErrorEvent(methodName);
                    break;
                case EOnlineState.NoInternetConnection:
                    result = InvokeNoInternetConnectionErrorEvent(methodName);
                    break;
            }

            return result;
        }

        private Result InvokeWebServerNotAvailableErrorEvent(string methodName)
        {
            string msgString = GetClassMethodInfo(methodName);
            return ErrorManagerEvents.Error(this,
                DaltelixErrors.WebServerNotAvailable,
                msgString + ": WebServer not available");
        }

        private Result InvokeNoInternetConnectionErrorEvent(string methodName)
        {
            string msgString = GetClassMethodInfo(methodName);
            return ErrorManagerEvents.Error(this,
                DaltelixErrors.NoInternetConnection,
                msgString + ": No Internet connection");
        }

        /// <summary>
        /// The Result from the error handler is not used, so this event cannot trigger a retry.
        /// </summary>
        private void InvokePathNotFoundErrorEvent(string methodName, string filePath)
        {
            string msgString = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(this,
                DaltelixErrors.PathNotFound,
                msgString + ": Path not found: '" +
                filePath +
                "' with '" + InstallerConstants.InstallerCatalogFilename + "'");
        }

        private void InvokeFileNotFoundErrorEvent(string methodName, string filePath)
        {
            string msgString = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(this,
                DaltelixErrors.FileNotFound,
                msgString +
                ": File not found local error. File: '" + filePath +
                                     "'. Is it added to Wix//Bundle//Payload??");
        }

        /// <summary>
        /// Builds the class and method prefix used in every log and error message from the runtime
        /// type, so subclasses report under their own name.
        /// </summary>
        protected string GetClassMethodInfo(string methodName) => ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        #endregion
    }
}
