using System;

namespace Assets.Dranolio.PanDownloadManager
{
    /// <summary>
    /// A finished download: where it came from and where it is kept.
    /// </summary>
    public class PanDownloadedFile
    {
        public PanDownloadedFile(Uri url, string filePath)
        {
            Url = url;
            FilePath = filePath;
        }

        public Uri Url { get; private set; }

        public string FilePath { get; private set; }
    }
}
