using System.IO;
using System.Net;

namespace CommonNetLib.Controls.WebCtrl
{
    public class FileDownloader
    {
        /// <summary>
        /// Downloads url to localPath; false when the download fails or leaves no file.
        /// </summary>
        public bool DownloadFile(string url, string localPath)
        {
            try
            {
                using (var webClient = new WebClient())
                {
                    webClient.DownloadFile(url, localPath);
                }

                return File.Exists(localPath);
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
