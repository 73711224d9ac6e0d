using InstallerBL.Application.Common.Helpers.Web;
using InstallerNetLib.Logging;
using System;
using System.IO;
using System.Net;
using System.Reflection;

namespace InstallerBL.Application.Common.Helpers
{
    /// <summary>
    /// Static helpers for web reachability checks and downloads; every public method logs
    /// WebException and returns a fallback value instead of throwing.
    /// </summary>
    public static class HttpHelper
    {
        private const int MaxRedirects = 64;
        private static string _mediaServerCheckUrl;

        public static string DravovanMediaServerCheckUrl
        {
            get => _mediaServerCheckUrl;
            set
            {
                try
                {
                    _mediaServerCheckUrl = CheckUrl(value);
                }
                catch (ArgumentNullException ex)
                {
                    // On a null or malformed value the previous URL stays in place and the error
                    // is only logged.
                    WixLogger.Exception(string.Format("{0}::{1}", MethodBase.GetCurrentMethod()?.DeclaringType, MethodBase.GetCurrentMethod()?.Name), ex);
                }
                catch (UriFormatException ex)
                {
                    WixLogger.Exception(string.Format("{0}::{1}", MethodBase.GetCurrentMethod()?.DeclaringType, MethodBase.GetCurrentMethod()?.Name), ex);
                }
                catch (InvalidOperationException ex)
                {
                    WixLogger.Exception(string.Format("{0}::{1}", MethodBase.GetCurrentMethod()?.DeclaringType, MethodBase.GetCurrentMethod()?.Name), ex);
                }
            }
        }

        /// <summary>
        /// Validates url
        /// </summary>
        /// <param name="url"></param>
        /// <returns>url to test if media server is available</returns>
        public static string CheckUrl(string url)
        {
            // Throws ArgumentNullException on null and UriFormatException on a relative or
            // malformed URL; the setter above catches both.
            Uri uri = new Uri(url);
            return uri.GetLeftPart(UriPartial.Authority);
        }

        /// <summary>
        /// Ping the media server to see if it's available
        /// </summary>
        /// <returns>true, if available, false otherwise</returns>
        public static bool IsMediaServerAvailable()
        {
            // Returns false while no valid media server URL has been set, because the check skips
            // null or empty URLs.
            return IsInternetDomainAvailable(DravovanMediaServerCheckUrl);
        }

        /// <summary>
        /// Ping Internet
        /// </summary>
        /// <returns>true, if available, false otherwise</returns>
        public static bool IsInternetAvailable()
        {
            return IsInternetDomainAvailable("https://google.com");
        }

        /// <summary>
        /// Ping url to validate if it's available
        /// </summary>
        /// <param name="url">Url that should available</param>
        /// <returns>true, if available, false otherwise</returns>
        private static bool IsInternetDomainAvailable(string url)
        {
            bool isAvailable = false;

            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    // A successful OpenRead is the whole test; the stream is never read.
                    using (var webclient = new InstallerWebClient())
                    {
                        WixLogger.Info(string.Format("{0}::{1}", MethodBase.GetCurrentMethod()?.DeclaringType, MethodBase.GetCurrentMethod()?.Name), "validate access to '" + url + "'");
                        using (Stream openStream = webclient.OpenRead(url))
                        {
                            LogInternetStreamDebugInformation(MethodBase.GetCurrentMethod()?.Name, openStream, url);
                            isAvailable = true;
                        }                        
                    }
                }
            }
            catch (WebException ex)
            {
                // Only WebException is caught; other exceptions from OpenRead reach the caller.
                WixLogger.Exception(MethodBase.GetCurrentMethod()?.Name, ex);
            }
            
            return isAvailable;
        }

        /// <summary>
        /// Load string from url
        /// </summary>
        /// <param name="url">web resource</param>
        /// <returns>content of url as string</returns>
        public static string DownloadString(string url)
        {
            string resultString;
            try
            {
                // GetTargetUrl runs before the try body uses the URL, so a null url throws
                // NullReferenceException, which is not caught here.
                string targetUrl = GetTargetUrl(url);

                using (var webClient = new InstallerWebClient())
                {
                    resultString = webClient.DownloadString(targetUrl);
                }
            }
            catch (WebException ex)
            {
                // Any WebException, including a plain 404 or a timeout, triggers a second attempt
                // that follows redirects by hand.
                WixLogger.Exception(MethodBase.GetCurrentMethod()?.Name, ex);
                // validate with manual redirect client
                resultString = DownloadStringWithManualRedirect(url);                
            }
            return resultString;
        }

        /// <summary>
        /// Load string from url
        /// </summary>
        /// <param name="url">web resource</param>
        /// <returns>content of url as string</returns>
        private static string DownloadStringWithManualRedirect(string url)
        {
            // Stays empty when the manual attempt also fails, so callers get an empty string
            // rather than an exception.
            string resultString = string.Empty;
            try
            {
                string targetUrl = GetTargetUrl(url);

                bool isLocationRedirect;
                int redirectCount = 0;

                do
                {
                    using (var webClient = new InstallerWebClient(false))
                    {
                        // The body of a redirect response is kept in resultString until a
                        // non-redirect response overwrites it.
                        resultString = webClient.DownloadString(targetUrl);

                        isLocationRedirect = webClient.IsRedirect(webClient.HttpStatusCode);
                        if (isLocationRedirect)
                        {
                            // A redirect with no Location header gives an empty string here, and
                            // the next DownloadString call on it throws a WebException.
                            targetUrl = webClient.RedirectLocation;
                            redirectCount++;
                        }
                    }
                }
                while (isLocationRedirect && redirectCount < MaxRedirects);
            }
            catch (WebException ex)
            {
                WixLogger.Exception(MethodBase.GetCurrentMethod()?.Name, ex);
            }
            return resultString;
        }

        /// <summary>
        /// Load cache enabled url to file system
        /// </summary>
        /// <param name="url">url to load</param>
        /// <param name="target">target file, if exists then it will be deleted</param>
        /// <returns>true if url loaded successfully to disk</returns>
        public static bool DownloadFile(string url, string target)
        {
            bool isOk = false;
            try
            {
                // Deletes any old file first, so a later File.Exists check only sees the new
                // download.
                PrepareFilesystemTarget(target);
                string targetUrl = GetTargetUrl(url);

                using (var webClient = new InstallerWebClient())
                {
                    webClient.DownloadFile(targetUrl, target);
                    // Success is judged only by the file existing on disk; its length and content
                    // are not checked.
                    if(File.Exists(target))
                    {
                        LogHashCodeOfFile(MethodBase.GetCurrentMethod()?.Name, target);
                        isOk = true;
                    }
                }
            }
            catch (WebException ex)
            {
                WixLogger.Exception(MethodBase.GetCurrentMethod()?.Name, ex);

                // do manual redirect
                isOk = DownloadFileWithManualRedirect(url, target);
            }

            return isOk;
        }

        /// <summary>
        /// Load cache enabled url to file system with manual redirect. This implementation is needed because the https web client is not doing a redirect for 308 redirects (problem on windows 7)
        /// </summary>
        /// <param name="url">url to load</param>
        /// <param name="target">target file, if exists then it will be deleted</param>
        /// <returns>true if url loaded successfully to disk</returns>
        public static bool DownloadFileWithManualRedirect(string url, string target)
        {
            bool isOk = false;
            try
            {
                PrepareFilesystemTarget(target);
                string targetUrl = GetTargetUrl(url);

                bool isLocationRedirect;
                int redirectCount = 0;

                do
                {
                    using (var webClient = new InstallerWebClient(false))
                    {
                        // Each redirect response body is written to the target and then
                        // overwritten by the next response.
                        webClient.DownloadFile(targetUrl, target);
                        isLocationRedirect = webClient.IsRedirect(webClient.HttpStatusCode);
                        if (isLocationRedirect)
                        {
                            targetUrl = webClient.RedirectLocation;
                            redirectCount++;
                        }
                        else
                        {
                            // isOk is set only on the final non-redirect response, so hitting the
                            // redirect limit returns false.
                            if (File.Exists(target))
                            {
                                LogHashCodeOfFile(MethodBase.GetCurrentMethod()?.Name, target);
                                isOk = true;
                            }
                        }
                    }
                }
                while (isLocationRedirect && redirectCount < MaxRedirects);
            }
            catch (WebException ex)
            {
                WixLogger.Exception(MethodBase.GetCurrentMethod()?.Name, ex);
            }

            return isOk;
        }

        /// <summary>
        /// Check taget file if exists delete it and prepare directory
        /// </summary>
        /// <param name="target"></param>
        private static void PrepareFilesystemTarget(string target)
        {
            if (File.Exists(target))
            {
                File.Delete(target);
            }
            // Path.GetDirectoryName returns null for a root path; what MakeSureDirectoryExists
            // does with that is up to that helper.
            InstallerNetLib.Helpers.DirHelper.MakeSureDirectoryExists(Path.GetDirectoryName(target));
        }

        
        private static string GetClassMethodInfo(string methodName)
        {
            return InstallerNetLib.Helpers.ReflectHelper.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.DeclaringType, methodName);
        }

        private static void LogHashCodeOfFile(string methodName, string target)
        {
            string className = GetClassMethodInfo(methodName);
            HashCodeHelper.FindSha1HashCodeForFile(target, out string sha1HashCode, out long fileSize);
            WixLogger.Info(className, string.Format("File '{0}' with length {1} has hash '{2}'", target, fileSize, sha1HashCode));
        }

        private static void LogInternetStreamDebugInformation(string methodName, Stream stream, string url)
        {
            string loggingInfo = " - OK - URL: " + url + " ";
            if (stream != null)
            {
                loggingInfo += string.Format("Stream.CanRead: {0}", stream.CanRead);
            }
            WixLogger.Debug(GetClassMethodInfo(methodName) ?? "", loggingInfo);
        }

        private static string GetTargetUrl(string url)
        {
            string targetUrl = url;
            // A URL that already has a query is sent unchanged, so the cache-busting id is never
            // added to it.
            if (!url.Contains("?") && IsCacheToDisable(url))
            {
                targetUrl = new UriBuilder(url) { Query = "id=" + Guid.NewGuid().ToString() }.ToString();
            }
            return targetUrl;
        }

        /// <summary>
        /// Validate if cache has to disable for defined urls
        /// </summary>
        /// <param name="url">url to check</param>
        /// <returns>true if known xml content or msi that is not sign. for this files the cache needs always to be disabled for the web request</returns>
        private static bool IsCacheToDisable(string url)
        {
            // The test is on the end of the whole string, so "…/metadata.xml" matches but
            // "…/data.xml?v=1" does not.
            return url.Trim().ToLower().EndsWith("xml") || url.Trim().ToLower().EndsWith("metadata.msi");
        }
    }
}
