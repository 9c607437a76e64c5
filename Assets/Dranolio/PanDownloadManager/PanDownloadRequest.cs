using System;

namespace Assets.Dranolio.PanDownloadManager
{
    /// <summary>
    /// One file to download: its address, version and expected size (-1 when unknown), and the
    /// callback that hears the progress from 0 to 1.
    /// </summary>
    public class PanDownloadRequest
    {
        public PanDownloadRequest(Uri url, int version, int fileSize, bool isSilenced, Action<float> progressCallback)
        {
            Url = url;
            Version = version;
            FileSize = fileSize;
            IsSilenced = isSilenced;
            ProgressCallback = progressCallback;
        }

        public Uri Url { get; private set; }

        public int Version { get; private set; }

        public int FileSize { get; private set; }

        /// <summary>
        /// A silenced download does not log its progress.
        /// </summary>
        public bool IsSilenced { get; set; }

        public Action<float> ProgressCallback { get; private set; }
    }
}
