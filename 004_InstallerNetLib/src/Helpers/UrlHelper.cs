/*
 * Shortens URLs for display to the protocol, host and last path segment, and extracts a file name
 * from a URL through System.Uri. ReduceUrl appends the three parts in that order, each found by
 * parsing the text after "://". Any part that comes out blank is left out.
 */
using System;
using System.IO;
using System.Text;
using InstallerNetLib.Logging;

namespace InstallerNetLib.Helpers
{
    public class UrlHelper
    {
        private const string ProtocolEndDelimiter = "://";
        public string ReduceUrl(string fullUrl)
        {
            StringBuilder urlBuilder = new StringBuilder();
            AddProtocol(urlBuilder, fullUrl);
            AddDomain(urlBuilder, fullUrl);
            AddFilename(urlBuilder, fullUrl);
            
            return urlBuilder.ToString();
        }

        private void AddProtocol(StringBuilder builder, string fullUrl)
        {
            string protocol = FindProtocol(fullUrl);
            if ( !string.IsNullOrWhiteSpace(protocol) )
            {
                builder.Append(protocol + ProtocolEndDelimiter);
            }
        }


        private void AddDomain(StringBuilder builder, string fullUrl)
        {
            string domain = FindDomain(fullUrl);
            if ( !string.IsNullOrWhiteSpace(domain) )
            {
                builder.Append(domain ?? "");
            }
        }


        private void AddFilename(StringBuilder builder, string fullUrl)
        {
            string file = FindFilename(fullUrl);
            if ( !string.IsNullOrWhiteSpace(file) )
            {
                builder.Append($"/.../{file}");
            }
        }


        private string FindFilename(string fullUrl)
        {
            string file = string.Empty;
            if ( !string.IsNullOrWhiteSpace(fullUrl) )
            {
                string urlWithoutProtocol = RemoveProtocol(fullUrl);
                var indexOfFilenameBegin = urlWithoutProtocol.LastIndexOf('/') + 1;
                if ( indexOfFilenameBegin > -1 && urlWithoutProtocol.Length > (indexOfFilenameBegin + 1) )
                {
                    file = urlWithoutProtocol.Substring(indexOfFilenameBegin);
                }
                else
                {
                    file = string.Empty;
                }
            }

            return file;
        }


        private string FindDomain(string fullUrl)
        {
            string domain = string.Empty;
            if ( !string.IsNullOrWhiteSpace(fullUrl) )
            {
                string urlWithoutProtocol = RemoveProtocol(fullUrl);
                var indexOfDomainEnd = urlWithoutProtocol.IndexOf('/');
                if ( indexOfDomainEnd > -1 )
                {
                    domain = urlWithoutProtocol.Substring(0, indexOfDomainEnd);
                }
                else
                {
                    domain = string.Empty;
                }
            }

            return domain;
        }


        /// <summary>
        /// Returns the text before "://", cut from the original fullUrl, so it keeps its original
        /// case.
        /// </summary>
        private string FindProtocol(string fullUrl)
        {
            string protocol = CleanUpUrl(fullUrl);
            if ( !string.IsNullOrWhiteSpace(protocol) )
            {
                var indexOfProtocolEnd = fullUrl.IndexOf(ProtocolEndDelimiter, StringComparison.InvariantCultureIgnoreCase);
                if ( indexOfProtocolEnd > -1 )
                {
                    protocol = fullUrl.Substring(0, indexOfProtocolEnd);
                }
            }

            return protocol;
        }


        /// <summary>
        /// The delimiter is searched case-insensitively in the original fullUrl and the remainder
        /// is cut from it, so when "://" is present the result keeps the original case and
        /// backslashes. The cleaned text is returned only when there is no delimiter.
        /// </summary>
        private string RemoveProtocol(string fullUrl)
        {
            string urlWithoutProtocol = CleanUpUrl(fullUrl);
            if ( !string.IsNullOrWhiteSpace(urlWithoutProtocol) )
            {
                var indexOfProtocolEnd = fullUrl.IndexOf(ProtocolEndDelimiter, StringComparison.InvariantCultureIgnoreCase);
                if ( indexOfProtocolEnd > -1 )
                {
                    urlWithoutProtocol = fullUrl.Substring(indexOfProtocolEnd + ProtocolEndDelimiter.Length);
                }
            }

            return urlWithoutProtocol;
        }


        /// <summary>
        /// Backslashes become forward slashes, then the text is lowercased and trimmed; null or
        /// blank input is returned unchanged.
        /// </summary>
        private string CleanUpUrl(string fullUrl)
        {
            if ( !string.IsNullOrWhiteSpace(fullUrl) )
            {
                fullUrl = fullUrl.Replace('\\', '/');
                fullUrl = fullUrl.ToLower().Trim();
            }

            return fullUrl;
        }


        public string GetFileNameFromUrl(string url)
        {
            string file = string.Empty;
            try
            {
                var uri = new Uri(url);
                file = Path.GetFileName(uri.LocalPath);
            }
            catch ( Exception exception )
            {
                WixLogger.Exception(GetType().Name + " - ", exception);
            }

            return file;
        }
    }
}
