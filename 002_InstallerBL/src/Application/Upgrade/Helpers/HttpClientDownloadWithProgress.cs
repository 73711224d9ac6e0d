/*
 * Downloads one URL to a local file in up to three attempts, streaming the body in 8 KB chunks and
 * reporting progress through an event. StartDownload runs the retry loop, and each attempt builds
 * a new HttpClient whose timeout doubles from one attempt to the next. After reading the headers,
 * DownloadFileFromHttpResponseMessage checks the status code and ProcessContentStream writes the
 * file, recreating it on every attempt. Text about each attempt, each error and each wait goes to
 * the caller's callback, while ProgressChanged receives the byte counts.
 */
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace InstallerBL.Application.Upgrade.Helpers
{
    public class HttpClientDownloadWithProgress : IDisposable
    {
        /// <summary>
        /// Arguments: the total size, null when unknown; the bytes written so far; and the
        /// percentage rounded to two decimals, which is 0 when the size is unknown or zero.
        /// </summary>
        public delegate void ProgressChangedHandler(long? totalFileSize, long totalBytesDownloaded, double? progressPercentage);

        private readonly string? _downloadUrl;
        private readonly string _destinationFilePath;

        public event ProgressChangedHandler? ProgressChanged;

        public HttpClientDownloadWithProgress(string? downloadUrl, string destinationFilePath)
        {
            // Base timeout. Attempt n uses 2^n times this value, so 5 gives 5 s, 10 s and 20 s.
            TimeoutInSec = 5;
            _downloadUrl = downloadUrl;
            _destinationFilePath = destinationFilePath;
        }

        /// <summary>
        /// Used as the total size only when the response has no Content-Length; the default of 0
        /// keeps the reported percentage at 0.
        /// </summary>
        public int TotalFileSize { get; set; }

        public int TimeoutInSec { get; set; }

        /// <summary>
        /// Returns true after the first successful attempt and false after three failures.
        /// Exceptions raised inside an attempt are reported through the callback rather than
        /// rethrown.
        /// </summary>
        public async Task<bool> StartDownload(Action<string> progressCallback)
        {
            string? methodName = MethodBase.GetCurrentMethod()?.Name;

            int maxRetries = 3;
            int retryAttempt = 0;

            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();

            bool result = false;

            while (retryAttempt < maxRetries && result == false)
            {
                try
                {
                    LogMessageStartDownload(progressCallback, methodName, retryAttempt);
                    
                    using (HttpClient httpClient = new HttpClient
                           {
                               Timeout = TimeSpan.FromSeconds(Math.Pow(2, retryAttempt) * TimeoutInSec)
                           })
                    {
                        using (HttpResponseMessage response = await httpClient.GetAsync(_downloadUrl, HttpCompletionOption.ResponseHeadersRead))
                        {
                            await DownloadFileFromHttpResponseMessage(response);
                        }
                    }

                    result = true;
                }
                catch (TaskCanceledException ex)
                {
                    // HttpClient signals its own timeout with a TaskCanceledException. Each caught
                    // exception here reaches the callback twice: once with its stack trace from
                    // LogException, and once as type plus message.
                    LogException(progressCallback, methodName, ex);
                    progressCallback.Invoke($"{ex.GetType()} {ex.Message}");
                }
                catch (IOException ex)
                {
                    LogException(progressCallback, methodName, ex);
                    progressCallback.Invoke($"{ex.GetType()} {ex.Message}");
                }
                catch (HttpRequestException ex)
                {
                    LogException(progressCallback, methodName, ex);
                    progressCallback.Invoke($"{ex.GetType()} {ex.Message}");
                }
                catch (Exception ex)
                {
                    // Other exceptions skip WixLogger and go only to the callback, but the loop
                    // still retries.
                    progressCallback.Invoke($"{ex.GetType()} {ex.Message}");
                }

                LogMessageFinishedDownload(progressCallback, methodName, retryAttempt, result);

                retryAttempt++;

                // The counter has already been incremented, so the waits are 2^0 and 2^1 times
                // TimeoutInSec seconds: with 5, that is 5000 ms after the first failure and 10000
                // ms after the second, with no wait after the last.
                if (result == false && retryAttempt < maxRetries)
                {
                    // Exponential Backoff
                    int delayMilliseconds = (int)(Math.Pow(2, retryAttempt - 1) * 1000 * TimeoutInSec);
                    progressCallback.Invoke($"Delay: {delayMilliseconds} ms.");
                    await Task.Delay(delayMilliseconds);
                }
            }

            taskCompletionSource.SetResult(result);

            return await taskCompletionSource.Task;
        }

        private async Task DownloadFileFromHttpResponseMessage(HttpResponseMessage response)
        {
            // A non-success status throws HttpRequestException, which StartDownload catches before
            // retrying.
            response.EnsureSuccessStatusCode();

            long? totalBytes = response.Content.Headers.ContentLength;
            // ContentLength is null when the header is absent, and TotalFileSize stands in for it.
            totalBytes ??= TotalFileSize;

            using (var contentStream = await response.Content.ReadAsStreamAsync())
            {
                await ProcessContentStream(totalBytes, contentStream);
            }
        }

        private async Task ProcessContentStream(long? totalDownloadSize, Stream contentStream)
        {
            long totalBytesRead = 0L;
            long readCount = 0L;
            var buffer = new byte[8192];
            var isMoreToRead = true;

            // FileMode.Create truncates any partial file left by a failed attempt. FileShare.None
            // keeps other handles out while writing, and the final true requests asynchronous I/O.
            using (var fileStream = new FileStream(_destinationFilePath, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true))
            {
                do
                {
                    int bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length);

                    // A read of zero bytes marks the end of the stream; a last progress event
                    // reports the final count, and continue reaches the while test, which now
                    // exits.
                    if (bytesRead == 0)
                    {
                        isMoreToRead = false;
                        TriggerProgressChanged(totalDownloadSize, totalBytesRead);
                        continue;
                    }

                    await fileStream.WriteAsync(buffer, 0, bytesRead);

                    totalBytesRead += bytesRead;
                    readCount++;

                    // Progress is raised every 100 reads, at most about 800 KB apart with the
                    // 8192-byte buffer, because a read may return fewer bytes than requested.
                    if (readCount % 100 == 0)
                    {
                        TriggerProgressChanged(totalDownloadSize, totalBytesRead);
                    }
                } while (isMoreToRead);
            }
        }

        private void TriggerProgressChanged(long? totalDownloadSize, long totalBytesRead)
        {
            if (ProgressChanged == null)
            {
                return;
            }

            double? progressPercentage = 0;
            if (totalDownloadSize != null && totalDownloadSize > 0)
            {
                // Example: 3,000,000 of 12,000,000 bytes gives 25. The value can pass 100 if the
                // announced size is smaller than the data received.
                progressPercentage = Math.Round((double)totalBytesRead / totalDownloadSize.Value * 100, 2);
            }

            ProgressChanged(totalDownloadSize, totalBytesRead, progressPercentage);
        }

        private void LogException(Action<string> progressCallback, string? methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
            progressCallback.Invoke(methodName + " Exception " + exception.Message + " " + exception.StackTrace);
        }

        private void LogMessageStartDownload(Action<string> progressCallback, string? methodName, int retryAttempt)
        {
            string classMethodInfo = GetClassMethodInfo(methodName);
            // Attempt numbers in these messages start at 0.
            string logMessage = $"{classMethodInfo} Start download attempt {retryAttempt}";
            progressCallback.Invoke(logMessage);
        }

        private void LogMessageFinishedDownload(Action<string> progressCallback, string? methodName, int retryAttempt, bool result)
        {
            string classMethodInfo = GetClassMethodInfo(methodName);
            string logMessage = $"{classMethodInfo} Finished download attempt {retryAttempt}. Success = {result}";
            progressCallback.Invoke(logMessage);
        }

        private string GetClassMethodInfo(string? methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

        #region IDisposable Members

        /// <summary>
        /// Nothing to release: each HttpClient and each stream is created and disposed within a
        /// single attempt.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
