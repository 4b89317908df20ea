using BeldeRia.NI3.Pocket.Objects;

namespace BeldeRia.NI3.Pocket.Client
{
    /// <summary>
    /// Carries the download whose state or progress changed.
    /// </summary>
    public class DownloaderEventArgs : System.EventArgs
    {
        private Download _Download;

        public DownloaderEventArgs(Download download)
        {
            _Download = download;
        }

        public Download Download
        {
            get { return _Download; }
        }
    }
}
