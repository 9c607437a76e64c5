/*
 * DownloadFile queues a request and, if no drain is running, starts one coroutine that runs
 * Download for each queued request in turn. Download hands the transfer to a thread-pool task
 * (DownloadToFile) and polls it once a frame. That task streams the body into a .part file and
 * then copies it to the final path. A DownloadProgress object is the only state the pool thread
 * and the main thread share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.Dranolio.PanDownloadManager
{
    /// <summary>
    /// Downloads files over HTTP one at a time, in the order asked. Each file is kept in the
    /// engine's download cache folder, named after its escaped address, so that the cache knows
    /// the address from then on (Caching.IsVersionCached); progress goes to the request's callback
    /// every frame and DownloadCompleted is raised when the file is stored. A failed download is
    /// logged and raises nothing.
    /// </summary>
    public class PanDownloadManager : MonoBehaviour
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };

        private readonly PanLog.PanLog _log = new PanLog.PanLog(typeof(PanDownloadManager).Name, PanLog.DebugLevels.Log);

        private readonly Queue<PanDownloadRequest> _waitingRequests = new Queue<PanDownloadRequest>();

        /// <summary>
        /// True while a drain coroutine runs. It keeps DownloadFile from starting a second one,
        /// which would run two downloads at once.
        /// </summary>
        private bool _isDownloading;

        public event Action<PanDownloadRequest, PanDownloadedFile> DownloadCompleted;

        public static string DownloadFolder
        {
            get { return Caching.currentCacheForWriting.path; }
        }

        /// <summary>
        /// Where the file of the address is kept once downloaded.
        /// </summary>
        public static string GetFilePath(Uri url)
        {
            // EscapeDataString turns the address's ':' and '/' into %3A and %2F. So the whole
            // address becomes one flat file name in the cache folder, with no subfolders.
            return Path.Combine(DownloadFolder, Uri.EscapeDataString(url.AbsoluteUri));
        }

        public void DownloadFile(PanDownloadRequest request)
        {
            _waitingRequests.Enqueue(request);
            // A drain that is already running picks the request up when its loop checks the queue
            // again. Both run on the main thread, so the check and the flag cannot race.
            if (!_isDownloading)
            {
                StartCoroutine(DownloadWaitingRequests());
            }
        }

        private IEnumerator DownloadWaitingRequests()
        {
            _isDownloading = true;
            while (_waitingRequests.Count > 0)
            {
                // Yielding the nested coroutine waits until that download ends, so downloads never
                // overlap.
                yield return StartCoroutine(Download(_waitingRequests.Dequeue()));
            }
            _isDownloading = false;
        }

        private IEnumerator Download(PanDownloadRequest request)
        {
            var filePath = GetFilePath(request.Url);
            var progress = new DownloadProgress();
            var task = Task.Run(() => DownloadToFile(request, filePath, progress));

            // -1 is never a real ratio, so the first value read, usually 0, is always reported.
            float reportedProgress = -1f;
            while (!task.IsCompleted)
            {
                float current = progress.Value;
                // Only changes are reported: a ratio still at 0.25 on the next frame raises no
                // second callback.
                if (current != reportedProgress)
                {
                    reportedProgress = current;
                    ReportProgress(request, current);
                }
                yield return null;
            }

            // A faulted task ends here after logging, with no final progress and no
            // DownloadCompleted. GetBaseException unwraps the AggregateException to the error that
            // was thrown.
            if (task.IsFaulted)
            {
                _log.Error("Download of " + request.Url + " failed: " + task.Exception.GetBaseException().Message, "Download");
                yield break;
            }

            // Sent even when no total was known and progress never moved from 0.
            ReportProgress(request, 1f);

            if (DownloadCompleted != null)
            {
                DownloadCompleted(request, new PanDownloadedFile(request.Url, filePath));
            }
        }

        private void ReportProgress(PanDownloadRequest request, float progress)
        {
            if (!request.IsSilenced)
            {
                // Example: 0.437 logs as 44%.
                _log.Write(request.Url + " " + Mathf.RoundToInt(progress * 100) + "%", "Download");
            }

            if (request.ProgressCallback != null)
            {
                request.ProgressCallback(progress);
            }
        }

        /// <summary>
        /// Runs off the main thread; the file appears under its name only when complete.
        /// </summary>
        private static async Task DownloadToFile(PanDownloadRequest request, string filePath, DownloadProgress progress)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            var partPath = filePath + ".part";

            using (var response = await Client.GetAsync(request.Url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
            {
                // A non-success status throws here, which faults the task so that Download logs
                // it.
                response.EnsureSuccessStatusCode();

                // Without a Content-Length header the request's FileSize stands in. If that is 0
                // or less, progress is not updated during the transfer.
                long total = response.Content.Headers.ContentLength ?? request.FileSize;
                using (var source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                using (var target = File.Create(partPath))
                {
                    var buffer = new byte[81920];
                    long received = 0;
                    int read;
                    while ((read = await source.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                    {
                        await target.WriteAsync(buffer, 0, read).ConfigureAwait(false);
                        received += read;
                        if (total > 0)
                        {
                            // Example: 40960 of 163840 bytes gives 0.25. Min keeps the ratio at 1
                            // when more bytes arrive than the total said.
                            progress.Value = Math.Min(1f, (float)received / total);
                        }
                    }
                }
            }

            // Overwrites any older copy at the final name, then removes the partial file.
            // File.Create above likewise overwrites a .part left by an earlier failed attempt.
            File.Copy(partPath, filePath, true);
            File.Delete(partPath);
        }

        private class DownloadProgress
        {
            private float _value;

            public float Value
            {
                // Volatile reads and writes let the main thread see the latest ratio that the pool
                // thread stored.
                get { return Volatile.Read(ref _value); }
                set { Volatile.Write(ref _value, value); }
            }
        }
    }
}
