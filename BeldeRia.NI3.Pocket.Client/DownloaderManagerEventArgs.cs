/*
 * Carries download event data, either a progress percentage or a file name; each constructor sets
 * only one, so the other reads as 0 or an empty string.
 */
namespace BeldeRia.NI3.Pocket.Client
{
    public class DownloaderManagerEventArgs : System.EventArgs
    {
        private int _Percent = 0;
        private string _FileName = "";

        /// <summary>
        /// The percentage is stored as given, with no range check.
        /// </summary>
        public DownloaderManagerEventArgs(int percentDone)
        {
            _Percent = percentDone;
        }
        public DownloaderManagerEventArgs(string fileName)
        {
            _FileName = fileName;
        }

        public int PercentDone
        {
            get { return _Percent; }
        }
        public string FileName
        {
            get { return _FileName; }
        }
    }
}
