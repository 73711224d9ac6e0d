/*
 * Extends WebClient so its requests use TLS 1.2, bypass caches, accept compressed content and
 * carry a fresh random token header, and so callers can follow redirects themselves. The
 * GetWebRequest override refreshes the Host and token headers and applies timeout, decompression
 * and the redirect setting. The GetWebResponse override records the status code and any redirect
 * Location. Callers such as HttpHelper pass false, download, then read HttpStatusCode, IsRedirect
 * and RedirectLocation to choose the next hop; these values describe only the latest response.
 */
namespace InstallerBL.Application.Common.Helpers.Web
{
    using InstallerNetLib.Logging;
    using System;
    using System.Net;
    using System.Net.Cache;
    using System.Text;
    using System.Reflection;
    using InstallerNetLib.Helpers;

    public class InstallerWebClient : WebClient
    {
        private const int DefaultRequestTimeoutInMs = 30000;
        /// <summary>
        /// Pass false to receive 3xx responses instead of having HttpWebRequest follow them;
        /// ContentLength -1 and HttpStatusCode Unused mark that no response has been seen yet.
        /// </summary>
        public InstallerWebClient(bool allowAutoRedirect = true)
        {
            AllowAutoRedirect = allowAutoRedirect;
            RequestTimeout = DefaultRequestTimeoutInMs;
            RedirectLocation = string.Empty;
            ContentLength = -1;
            HttpStatusCode = HttpStatusCode.Unused;
            ConfigureWixWebClient();
        }

        private bool AllowAutoRedirect { get; set; }

        private int RequestTimeout { get; set; }

        public string RedirectLocation { get; set;}

        private long ContentLength { get; set; }

        public HttpStatusCode HttpStatusCode { get; set; }

        /// <summary>
        /// True only for 301, 302, 303 and 307; any other status, including other 3xx codes, counts
        /// as not a redirect.
        /// </summary>
        public bool IsRedirect(HttpStatusCode httpStatusCode)
        {
            return httpStatusCode == HttpStatusCode.MovedPermanently ||
                   httpStatusCode == HttpStatusCode.Found ||
                   httpStatusCode == HttpStatusCode.SeeOther ||
                   httpStatusCode == HttpStatusCode.TemporaryRedirect;
        }

        /// <summary>
        /// Configure WebClient
        /// </summary>
        private void ConfigureWixWebClient()
        {
            // https://www.ssllabs.com/projects/best-practices/#ssl-security => validate: working https://support.microsoft.com/en-us/help/3140245/update-to-enable-tls-1-1-and-tls-1-2-as-default-secure-protocols-in-wi
            // according to website with description to use HTTPS it seems this has to do before creating the client, But I keep in client: 
            // defaults (populates HTTP(S) protocol version - can only be set on .NET 4.5 framework) and TLS>=1.2
            ServicePointManager.Expect100Continue = true;
            // Expect100Continue and SecurityProtocol are static ServicePointManager settings, so
            // constructing any instance restricts the whole process to TLS 1.2 for connections
            // opened afterwards.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12; // setup TLS1.2 
            UseDefaultCredentials = true;
            Encoding = new UTF8Encoding();
            RequestTimeout = RequestTimeout;
            // BypassCache sends each request to the server instead of answering it from a local
            // cache.
            CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);
            SetupHeader();
        }

        private const string MotionInstallerTokenHeaderName = "MotionInstaller-Token";

        /// <summary>
        /// The token header added here is replaced by AdjustHostHeader, which also runs on every
        /// request, so each request carries a new lowercase GUID.
        /// </summary>
        private void SetupHeader()
        {
            Headers.Add(HttpRequestHeader.UserAgent, "MotionInstaller/1.0");
            Headers.Add(HttpRequestHeader.Accept, "*/*");
            Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip, deflate");

            // add a custom MI token header to validate that cache do not any more effect the download
            Headers.Add(MotionInstallerTokenHeaderName, Guid.NewGuid().ToString().ToLower());

            AdjustHostHeader();
        }
        /// <summary>
        /// Without an address only the token is renewed; with one, the Host header is also set to
        /// the target host. Errors are logged and swallowed, so a request still proceeds with the
        /// headers it has.
        /// </summary>
        private void AdjustHostHeader(Uri address = null)
        {
            try 
            { 
                if(address != null)
                {
                    UpdateHeader("Host", address.Host);
                }

                string newTokenValue = Guid.NewGuid().ToString().ToLower();
                UpdateHeader(MotionInstallerTokenHeaderName, newTokenValue);
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
        }
        /// <summary>
        /// Removes any existing value before adding, so the header holds one value rather than a
        /// comma-joined list; an empty newValue just removes the header.
        /// </summary>
        private void UpdateHeader(string headerName, string newValue)
        {
            try
            {
                if (!string.IsNullOrEmpty(Headers.Get(headerName)))
                {
                    Headers.Remove(headerName);
                }

                if (!string.IsNullOrEmpty(newValue))
                {
                    Headers.Add(headerName, newValue);
                }
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            // Headers must be adjusted before base.GetWebRequest, which copies the current Headers
            // into the new request.
            AdjustHostHeader(address);

            var webRequest = base.GetWebRequest(address) as HttpWebRequest;
            if (webRequest != null)
            {
                webRequest.Timeout = RequestTimeout;
                // Decoding gzip and deflate here matches the Accept-Encoding header set in
                // SetupHeader, so callers get the plain body.
                webRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                webRequest.AllowAutoRedirect = AllowAutoRedirect;
                webRequest.KeepAlive = true;
            }
            return webRequest;
        }

        protected override WebResponse GetWebResponse(WebRequest webRequest)
        {
            // State is saved only for HTTP responses and is overwritten by each one, so after a
            // download it reflects the last response received.
            var res = base.GetWebResponse(webRequest);

            if(res is HttpWebResponse webResponse)
            {
                SaveStatusResponse(webResponse);
                SaveRedirectLocation(webResponse);
                LogWebResponse(webRequest, webResponse);
            }
            return res;
        }

        private void SaveStatusResponse(HttpWebResponse webResponse)
        {
            long contentLength = -1;
            HttpStatusCode statusCode = HttpStatusCode.Unused;
            if (webResponse != null)
            {
                statusCode = webResponse.StatusCode;
                // ContentLength is -1 when the response gave no length.
                contentLength = webResponse.ContentLength;
            }
            HttpStatusCode = statusCode;
            ContentLength = contentLength;
        }

        private void SaveRedirectLocation(HttpWebResponse webResponse)
        {
            // save location for a redirect
            string locationResult = string.Empty;
            // RedirectLocation is reset to empty for every non-redirect response, so a location
            // from an earlier hop is never reused.
            if (webResponse?.Headers != null && IsRedirect(webResponse.StatusCode))
            {
                foreach (object header in webResponse.Headers)
                {
                    // Matches the header name in any casing.
                    if(string.Equals((string)header, "Location", StringComparison.OrdinalIgnoreCase))
                    {
                        locationResult = webResponse.Headers["Location"];
                        break;
                    }
                }
            }
            RedirectLocation = locationResult;
        }

        private static void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }
        private void LogWebResponse(WebRequest webRequest, HttpWebResponse webResponse)
        {
            LogMessage(MethodBase.GetCurrentMethod()?.Name, string.Format("WebResponse.StatusCode: {0} RequestUri: {1} ResponseUri: {2}", webResponse.StatusCode, webRequest.RequestUri, webResponse.ResponseUri));

            if (webResponse.Headers.Count > 0)
            {
                var sb = new StringBuilder();
                sb.Append("WebResponse.Header: ");
                // Logs every non-empty header name with its value at debug level.
                foreach (string header in webResponse.Headers)
                {
                    if (!string.IsNullOrEmpty(header))
                    {
                        sb.Append("'" + header + "' = '" + webResponse.Headers[header] + "' ");
                    }
                }

                LogMessage(MethodBase.GetCurrentMethod()?.Name, sb.ToString());
            }
        }

        private static void LogMessage(string methodName, string message)
        {
            // Appending an empty string turns a null prefix into empty text.
            WixLogger.Debug(GetClassMethodInfo(methodName) + "", message);
        }

        private static string GetClassMethodInfo(string methodName)
        {
            // DeclaringType is read here, so the prefix is always InstallerWebClient.
            return ReflectHelper.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.DeclaringType, methodName);
        }
    }
}
