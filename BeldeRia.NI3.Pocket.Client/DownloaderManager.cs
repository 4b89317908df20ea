using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections;

using BeldeRia.NI3.Pocket.Objects;

namespace BeldeRia.NI3.Pocket.Client
{
    /// <summary>
    /// Keeps the downloads it is given and, once StartAllDownloads has been called, fetches those
    /// waiting (None or TagForDownload) in the order they came, at most MaxNumberThreads at once,
    /// each through a Downloader on its own thread. StateChanged and CurrentProgressChanged are
    /// raised on those threads, so their handlers must marshal before touching controls.
    /// </summary>
    public class DownloaderManager
    {
        private readonly object _Lock = new object();
        private DownloadCollection _DownloadList = new DownloadCollection();
        private ArrayList _RunningList = new ArrayList();
        private bool _IsStarted = false;

        public int MaxNumberThreads = 1;
        /// <summary>
        /// When set, a stopped download goes on from the bytes already on disk if the server
        /// answers the range request; otherwise it is fetched again from its start.
        /// </summary>
        public bool AllowResume = false;

        public event DownloaderHandler StateChanged;
        public event DownloaderHandler CurrentProgressChanged;

        public bool IsDownloading
        {
            get
            {
                lock (_Lock)
                {
                    return _RunningList.Count > 0;
                }
            }
        }

        public void AddDownloadList(DownloadCollection downloadList)
        {
            for (int i = 0; i < downloadList.Count; i++)
            {
                AddDownload(downloadList[i]);
            }
        }

        /// <summary>
        /// A download already known is skipped. One saved while Downloading (the program ended
        /// without stopping it) waits again.
        /// </summary>
        public void AddDownload(Download download)
        {
            lock (_Lock)
            {
                if (_DownloadList[download.ID.ToString()] != null) return;
                if (download.State == DownloadState.Downloading) download.State = DownloadState.None;
                _DownloadList.Add(download);
            }
            StartNextDownloads();
        }

        public void StartAllDownloads()
        {
            lock (_Lock)
            {
                _IsStarted = true;
            }
            StartNextDownloads();
        }

        /// <summary>
        /// The running transfers are aborted; each goes back to None (waiting) when its thread
        /// ends, and IsDownloading turns false once the last one has ended.
        /// </summary>
        public void StopAllDownloads()
        {
            lock (_Lock)
            {
                _IsStarted = false;
                foreach (Downloader downloader in _RunningList)
                {
                    downloader.Stop();
                }
            }
        }

        /// <summary>
        /// A running transfer still holds its file, so its thread deletes the file once stopped.
        /// </summary>
        public void DeleteDownload(int id, bool deleteFileOnDisk)
        {
            Download download;
            lock (_Lock)
            {
                download = _DownloadList[id.ToString()];
                _DownloadList.Remove(id.ToString());
                foreach (Downloader downloader in _RunningList)
                {
                    if (downloader.Download.ID == id)
                    {
                        downloader.IsDeleted = true;
                        downloader.DeleteFileOnDisk = deleteFileOnDisk;
                        downloader.Stop();
                        return;
                    }
                }
            }
            if (download != null && deleteFileOnDisk) DeleteFile(download.DownloadPath + download.FileName);
        }

        private void StartNextDownloads()
        {
            ArrayList startedList = new ArrayList();
            lock (_Lock)
            {
                for (int i = 0; i < _DownloadList.Count && _IsStarted && _RunningList.Count < MaxNumberThreads; i++)
                {
                    Download download = _DownloadList[i];
                    if (download.State == DownloadState.None || download.State == DownloadState.TagForDownload)
                    {
                        download.State = DownloadState.Downloading;
                        Downloader downloader = new Downloader(download, AllowResume);
                        downloader.ProgressChanged += new DownloaderManagerHandler(Downloader_ProgressChanged);
                        downloader.Completed += new DownloaderManagerHandler(Downloader_Completed);
                        downloader.Failed += new DownloaderManagerHandler(Downloader_Failed);
                        _RunningList.Add(downloader);
                        startedList.Add(downloader);
                    }
                }
            }
            // Raised outside the lock: a handler that waits on the UI thread must not block it.
            foreach (Downloader downloader in startedList)
            {
                if (StateChanged != null) StateChanged(this, new DownloaderEventArgs(downloader.Download));
                downloader.Start();
            }
        }

        private void Downloader_ProgressChanged(object sender, DownloaderManagerEventArgs e)
        {
            Download download = ((Downloader)sender).Download;
            download.PercentCompleted = e.PercentDone;
            if (CurrentProgressChanged != null) CurrentProgressChanged(this, new DownloaderEventArgs(download));
        }
        private void Downloader_Completed(object sender, DownloaderManagerEventArgs e)
        {
            Download download = ((Downloader)sender).Download;
            download.PercentCompleted = 100;
            download.DownloadDate = DateTime.Now;
            EndDownload((Downloader)sender, DownloadState.Completed, e.FileName);
        }
        private void Downloader_Failed(object sender, DownloaderManagerEventArgs e)
        {
            Downloader downloader = (Downloader)sender;
            if (!downloader.IsStopped)
            {
                Logic.AddDebugLog("Error downloading " + downloader.Download.Url + " to " + e.FileName + ": " + downloader.LastErrorMessage, "DownloaderManager", LogType.Error);
            }
            EndDownload(downloader, downloader.IsStopped ? DownloadState.None : DownloadState.Error, e.FileName);
        }

        /// <summary>
        /// The slot is handed back only after StateChanged, so IsDownloading stays true until the
        /// last handler has run.
        /// </summary>
        private void EndDownload(Downloader downloader, DownloadState state, string fileName)
        {
            try
            {
                lock (_Lock)
                {
                    downloader.Download.State = state;
                }
                if (downloader.IsDeleted)
                {
                    if (downloader.DeleteFileOnDisk) DeleteFile(fileName);
                }
                else if (StateChanged != null)
                {
                    StateChanged(this, new DownloaderEventArgs(downloader.Download));
                }
            }
            catch (Exception e)
            {
                Logic.AddDebugLog("Error after download end: " + e.Message, "DownloaderManager", LogType.Error);
            }
            finally
            {
                lock (_Lock)
                {
                    _RunningList.Remove(downloader);
                }
            }
            StartNextDownloads();
        }

        private void DeleteFile(string fileName)
        {
            try
            {
                File.Delete(fileName);
            }
            catch (Exception e)
            {
                Logic.AddDebugLog("Error deleting download file: " + e.Message, "DownloaderManager", LogType.Error);
            }
        }
    }

    /// <summary>
    /// Fetches one download on its own thread into DownloadPath + FileName, keeping TotalSize and
    /// CurrentSize up to date. Reports each new percent through ProgressChanged, then the file
    /// name through Completed, or through Failed on an error or after Stop.
    /// </summary>
    public class Downloader
    {
        private HttpWebRequest _WebRequest;
        private volatile bool _IsStopped = false;
        private bool _AllowResume;
        private Download _Download;
        private string _LastErrorMessage = "";
        public bool IsDeleted = false;
        public bool DeleteFileOnDisk = false;

        public event DownloaderManagerHandler ProgressChanged;
        public event DownloaderManagerHandler Completed;
        public event DownloaderManagerHandler Failed;

        public Downloader(Download download, bool allowResume)
        {
            _Download = download;
            _AllowResume = allowResume;
        }

        public Download Download
        {
            get { return _Download; }
        }
        public bool IsStopped
        {
            get { return _IsStopped; }
        }
        public string LastErrorMessage
        {
            get { return _LastErrorMessage; }
        }

        public void Start()
        {
            Thread thread = new Thread(new ThreadStart(Run));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Aborting the request makes the blocked read on the transfer thread throw.
        /// </summary>
        public void Stop()
        {
            _IsStopped = true;
            HttpWebRequest request = _WebRequest;
            if (request != null) request.Abort();
        }

        private void Run()
        {
            string fileName = _Download.DownloadPath + _Download.FileName;
            HttpWebResponse response = null;
            Stream file = null;
            bool success = false;
            try
            {
                _WebRequest = (HttpWebRequest)HttpWebRequest.Create(_Download.Url);
                _WebRequest.UserAgent = Logic.GetAppUserAgent();
                if (Logic.Settings.UseProxy)
                {
                    _WebRequest.Proxy = Helper.GetProxyObject();
                }
                long offset = 0;
                if (_AllowResume && File.Exists(fileName))
                {
                    offset = new FileInfo(fileName).Length;
                    if (offset > 0) _WebRequest.AddRange(offset);
                }
                if (_IsStopped) _WebRequest.Abort();

                response = (HttpWebResponse)_WebRequest.GetResponse();
                // A server that ignores the range sends the whole file again.
                if (response.StatusCode != HttpStatusCode.PartialContent) offset = 0;
                if (response.ContentLength > 0) _Download.TotalSize = offset + response.ContentLength;
                _Download.CurrentSize = offset;
                file = new FileStream(fileName, (offset > 0) ? FileMode.Append : FileMode.Create, FileAccess.Write);

                Stream stream = response.GetResponseStream();
                byte[] buffer = new byte[8192];
                int read;
                int percent = -1;
                while (!_IsStopped && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    file.Write(buffer, 0, read);
                    _Download.CurrentSize += read;
                    if (_Download.TotalSize > 0 && (int)(_Download.CurrentSize * 100 / _Download.TotalSize) != percent)
                    {
                        percent = (int)(_Download.CurrentSize * 100 / _Download.TotalSize);
                        if (ProgressChanged != null) ProgressChanged(this, new DownloaderManagerEventArgs(percent));
                    }
                }
                // A connection closed before Content-Length was reached is a failure.
                success = !_IsStopped && (response.ContentLength < 0 || _Download.CurrentSize == _Download.TotalSize);
                if (!success) _LastErrorMessage = "Transfer ended at " + _Download.CurrentSize + " bytes";
                if (response.ContentLength < 0) _Download.TotalSize = _Download.CurrentSize;
            }
            catch (Exception e)
            {
                _LastErrorMessage = e.Message;
            }
            finally
            {
                if (file != null) file.Close();
                if (response != null) response.Close();
            }

            if (success)
            {
                if (Completed != null) Completed(this, new DownloaderManagerEventArgs(fileName));
            }
            else if (Failed != null)
            {
                Failed(this, new DownloaderManagerEventArgs(fileName));
            }
        }
    }
}
