/*
 * Program-wide state kept in static fields: Settings, one store of categories, feeds, news and
 * downloads, and the debug log. LoadSettingsFromDisk fills Settings in place and replaces the
 * store, and SaveSettingsToDisk writes both as XML to the data folder. Most store accesses take
 * _StoreLock. Every add method takes its ID from NextId, and ImportFile merges another saved store
 * through the same add methods. Enclosure typing, download records and browser opening are here
 * too.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

using BeldeRia.NI3.Pocket.Objects;

namespace BeldeRia.NI3.Pocket.Client
{
    /// <summary>
    /// The program's settings and its one store of categories, feeds, news and downloads. Every
    /// NewsListView reads and writes the same store; IDs are given here, from 1 up.
    /// </summary>
    public sealed class Logic
    {
        /// <summary>
        /// Filled field by field by LoadSettingsFromDisk rather than replaced, so code holding this
        /// instance sees the loaded values.
        /// </summary>
        public static AppSettings Settings = new AppSettings();
        /// <summary>
        /// Replaced whole by LoadSettingsFromDisk. Collections returned earlier by GetFeedList,
        /// GetNewsList or GetDownloadList still belong to the store that was current when they were
        /// fetched.
        /// </summary>
        private static LogicStore _Store = new LogicStore();
        /// <summary>
        /// Memory only; AddDebugLog locks on this collection itself, not on _StoreLock.
        /// </summary>
        private static LogCollection _Logs = new LogCollection();
        private static readonly object _StoreLock = new object();

        private const string FILE_SETTINGS = "settings.xml";
        private const string FILE_STORE = "store.xml";

        #region Feeds and categories

        public static Feed GetFeed(int id, NewsListView view)
        {
            lock (_StoreLock)
            {
                return _Store.Feeds[id.ToString()];
            }
        }

        /// <summary>
        /// Linear scan with an exact, case-sensitive comparison. Returns the first match, or null
        /// when none matches.
        /// </summary>
        public static Feed GetFeed(string url, NewsListView view)
        {
            lock (_StoreLock)
            {
                foreach (Feed feed in _Store.Feeds.AllValues)
                {
                    if (feed.Url == url) return feed;
                }
            }
            return null;
        }

        public static FeedCollection GetFeedList(NewsListView view)
        {
            return _Store.Feeds;
        }

        public static Feed AddFeed(Feed feed, NewsListView view)
        {
            lock (_StoreLock)
            {
                // Any ID already on the feed is overwritten, so an imported feed never keeps its
                // ID from the file.
                feed.ID = NextId(_Store.Feeds.AllKeys);
                _Store.Feeds.Add(feed);
            }
            return feed;
        }

        public static Feed UpdateFeed(Feed feed, NewsListView view)
        {
            // The stored object is changed in place and returned, so lists holding it see the new
            // values; the passed object is not stored.
            Feed stored = GetFeed(feed.ID, view);
            stored.Title = feed.Title;
            stored.Url = feed.Url;
            stored.SiteUrl = feed.SiteUrl;
            stored.IdCategory = feed.IdCategory;
            return stored;
        }

        /// <summary>
        /// The feed's news go with it, since the news lists look up each item's feed.
        /// </summary>
        public static void DeleteFeed(int id, NewsListView view)
        {
            lock (_StoreLock)
            {
                _Store.Feeds.Remove(id.ToString());
                foreach (News news in _Store.News.AllValues)
                {
                    if (news.IdFeed == id) _Store.News.Remove(news);
                }
            }
        }

        public static Category GetCategory(string name, NewsListView view)
        {
            lock (_StoreLock)
            {
                foreach (Category category in _Store.Categories.AllValues)
                {
                    // Exact, case-sensitive name match; the first category found is returned.
                    if (category.Name == name) return category;
                }
            }
            return null;
        }

        public static Category AddCategory(Category category, NewsListView view)
        {
            lock (_StoreLock)
            {
                category.ID = NextId(_Store.Categories.AllKeys);
                _Store.Categories.Add(category);
            }
            return category;
        }

        #endregion

        #region News

        public static NewsCollection GetNewsList(NewsListView view)
        {
            return _Store.News;
        }

        public static News GetNews(int id, NewsListView view)
        {
            lock (_StoreLock)
            {
                return _Store.News[id.ToString()];
            }
        }

        /// <summary>
        /// A feed's item is stored once: the item already held for that feed with the same link
        /// (the same title where there is no link) is returned instead of a copy.
        /// </summary>
        public static News AddNews(News news, NewsListView view)
        {
            lock (_StoreLock)
            {
                foreach (News stored in _Store.News.AllValues)
                {
                    if (stored.IdFeed == news.IdFeed &&
                        ((news.Link != "") ? stored.Link == news.Link : stored.Title == news.Title))
                    {
                        return stored;
                    }
                }
                // Reached only when no duplicate was found; on a duplicate, the passed item gets
                // no ID and is not stored.
                news.ID = NextId(_Store.News.AllKeys);
                _Store.News.Add(news);
            }
            return news;
        }

        public static void DeleteNews(int id, NewsListView view)
        {
            lock (_StoreLock)
            {
                _Store.News.Remove(id.ToString());
            }
        }

        /// <summary>
        /// Keeps the newest max items; the oldest stand first in the store.
        /// </summary>
        public static void VerifyNewsListLength(NewsListView view, int max)
        {
            lock (_StoreLock)
            {
                // For example, with max 100 and 103 items, the three first (oldest) items are
                // removed. A max of 0 empties the list.
                while (_Store.News.Count > max)
                {
                    _Store.News.Remove(0);
                }
            }
        }

        public static EnclosureType GetNewsEnclosureType(News news)
        {
            // An item with no enclosure URL is None, whatever its MIME type.
            if (news.EnclosureUrl == "") return EnclosureType.None;

            // The MIME type decides first and is compared in lower case, so "Audio/MPEG" is Audio.
            string mime = news.EnclosureType.ToLower();
            if (mime.StartsWith("audio/")) return EnclosureType.Audio;
            if (mime.StartsWith("video/")) return EnclosureType.Video;
            if (mime.StartsWith("image/")) return EnclosureType.Image;

            // Only when the MIME type does not settle it does the file extension in the URL
            // decide. For example, "application/octet-stream" with a URL ending in ".cab" gives
            // Executable.
            string file = Helper.GetFileNameFromFullUrl(news.EnclosureUrl);
            foreach (string extension in new string[] { "exe", "cab", "msi" })
            {
                if (Helper.CheckFileExtension(file, extension)) return EnclosureType.Executable;
            }
            foreach (string extension in new string[] { "pdf", "doc", "txt", "rtf", "xls", "ppt" })
            {
                if (Helper.CheckFileExtension(file, extension)) return EnclosureType.Document;
            }
            return EnclosureType.Other;
        }

        #endregion

        #region Downloads

        public static DownloadCollection GetDownloadList()
        {
            return _Store.Downloads;
        }

        public static Download GetDownload(int id)
        {
            lock (_StoreLock)
            {
                return _Store.Downloads[id.ToString()];
            }
        }

        /// <summary>
        /// Queues the item's enclosure; null when the item has none.
        /// </summary>
        public static Download AddDownload(News news, NewsListView view)
        {
            // Returns before anything is stored, so an item without an enclosure adds no record.
            if (news.EnclosureUrl == "") return null;

            Download download = new Download();
            download.Url = news.EnclosureUrl;
            download.FileName = Helper.GetFileNameFromFullUrl(news.EnclosureUrl);
            // LoadSettingsFromDisk makes its default folder end in a backslash, so the downloader
            // can join DownloadPath and FileName directly.
            download.DownloadPath = Settings.DownloadsDir;
            // The size announced by the feed; the downloader overwrites it once the server gives a
            // length.
            download.TotalSize = news.EnclosureLength;
            download.Type = GetNewsEnclosureType(news);
            // None is one of the states DownloaderManager treats as waiting, so the download is
            // fetched once it is handed over and downloads are started.
            download.State = DownloadState.None;
            lock (_StoreLock)
            {
                download.ID = NextId(_Store.Downloads.AllKeys);
                _Store.Downloads.Add(download);
            }
            return download;
        }

        public static void DeleteDownload(int id)
        {
            lock (_StoreLock)
            {
                // Only the record is removed; the file on disk is left in place.
                _Store.Downloads.Remove(id.ToString());
            }
        }

        #endregion

        #region Settings and files

        /// <summary>
        /// Reads the settings and the store from the data folder. With nothing saved yet, this is
        /// the first run. The upper-case constants of AppSettings are not read back.
        /// </summary>
        public static void LoadSettingsFromDisk()
        {
            string path = Helper.GetProductApplicationDataPath();
            Helper.CreateDirectory(path);

            // ReadXml returns null for a missing or unreadable file, so a damaged settings file
            // also counts as a first run.
            AppSettings loaded = (AppSettings)ReadXml(path + FILE_SETTINGS, typeof(AppSettings));
            if (loaded == null)
            {
                Settings.FirstTimeRun = true;
            }
            else
            {
                foreach (FieldInfo field in typeof(AppSettings).GetFields())
                {
                    // Only fields whose name differs from its upper-case form are copied. For
                    // example, "Guid" is copied, while "DIR_DOWNLOADS" equals its upper case and
                    // keeps the value in this build.
                    if (field.Name != field.Name.ToUpper()) field.SetValue(Settings, field.GetValue(loaded));
                }
                // Stored encrypted by SaveSettingsToDisk and kept in plain form in memory.
                Settings.ProxyPassword = Helper.DecryptString(Settings.ProxyPassword);
            }

            LogicStore store = (LogicStore)ReadXml(path + FILE_STORE, typeof(LogicStore));
            lock (_StoreLock)
            {
                // A missing or unreadable store file starts an empty store.
                _Store = (store != null) ? store : new LogicStore();
            }

            // Defaults the forms need
            if (Settings.NewsListMaxItems == 0) Settings.NewsListMaxItems = 100;
            // Ends with a backslash; see AddDownload.
            if (Settings.DownloadsDir == "") Settings.DownloadsDir = path + Settings.DIR_DOWNLOADS + "\\";
            Helper.CreateDirectory(Settings.DownloadsDir);
            // Created once; the value is kept with the next save.
            if (Settings.Guid == "") Settings.Guid = Helper.GenerateUniqueGuid();
        }

        public static void SaveSettingsToDisk()
        {
            string path = Helper.GetProductApplicationDataPath();
            Helper.CreateDirectory(path);

            string password = Settings.ProxyPassword;
            // Encrypted only for the write. The finally block puts the plain value back even if
            // the write throws.
            Settings.ProxyPassword = Helper.EncryptString(password);
            try
            {
                WriteXml(path + FILE_SETTINGS, Settings);
            }
            finally
            {
                Settings.ProxyPassword = password;
            }
            lock (_StoreLock)
            {
                // Written under the lock so that no other thread changes the store while it is
                // serialized.
                WriteXml(path + FILE_STORE, _Store);
            }
        }

        /// <summary>
        /// Adds the categories and feeds of a .nix file (the form the store is saved in) that are
        /// not registered yet.
        /// </summary>
        public static bool ImportFile(string fileName)
        {
            LogicStore imported = (LogicStore)ReadXml(fileName, typeof(LogicStore));
            // False when the file cannot be read or parsed; nothing has been added at that point.
            if (imported == null) return false;

            Hashtable categoryIds = new Hashtable();
            foreach (Category category in imported.Categories.AllValues)
            {
                Category stored = GetCategory(category.Name, NewsListView.PersonalList);
                if (stored == null) stored = AddCategory(category, NewsListView.PersonalList);
                // For a category already registered under the same name, this maps the file's
                // category ID to the local one, so its feeds are moved below.
                categoryIds[category.ID] = stored.ID;
            }
            foreach (Feed feed in imported.Feeds.AllValues)
            {
                if (GetFeed(feed.Url, NewsListView.PersonalList) == null)
                {
                    // A feed whose category ID has no entry in the map keeps the ID it had in the
                    // file.
                    if (categoryIds.ContainsKey(feed.IdCategory)) feed.IdCategory = (int)categoryIds[feed.IdCategory];
                    AddFeed(feed, NewsListView.PersonalList);
                }
            }
            return true;
        }

        internal static object ReadXml(string fileName, Type type)
        {
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    return new XmlSerializer(type).Deserialize(stream);
                }
            }
            catch
            {
                // Every error (missing file, bad XML, wrong type) gives null; callers read null as
                // "nothing there".
                return null;
            }
        }

        internal static void WriteXml(string fileName, object value)
        {
            try
            {
                // Create truncates an existing file. An error is logged, not thrown, so callers do
                // not learn that the save failed.
                using (FileStream stream = new FileStream(fileName, FileMode.Create))
                {
                    new XmlSerializer(value.GetType()).Serialize(stream, value);
                }
            }
            catch (Exception e)
            {
                AddDebugLog("Error while saving " + fileName + ": " + e.Message, "Logic", LogType.Error);
            }
        }

        private static int NextId(string[] keys)
        {
            // Returns the highest key plus one. For example, keys "1", "4" and "2" give 5, and no
            // keys give 1. Deleting the highest record lets its ID be given again.
            int id = 0;
            foreach (string key in keys)
            {
                id = Math.Max(id, int.Parse(key));
            }
            return id + 1;
        }

        #endregion

        #region Application

        /// <summary>
        /// Kept only with EnableLogs; written to FILE_DEBUG in the data folder with SaveLogsToFile.
        /// </summary>
        public static void AddDebugLog(string message, string source, LogType type)
        {
            // With logging off, nothing is kept or written.
            if (!Settings.EnableLogs) return;

            Log log = new Log();
            log.Date = DateTime.Now;
            log.Source = source;
            log.Message = message;
            log.Type = type;
            lock (_Logs)
            {
                // IDs follow the count, so they run from 1 up as long as no log is removed.
                log.ID = _Logs.Count + 1;
                _Logs.Add(log);
                if (Settings.SaveLogsToFile)
                {
                    Helper.SaveTextFile(Helper.GetProductApplicationDataPath() + Settings.FILE_DEBUG,
                        log.Date + " [" + type + "] " + source + ": " + message + "\r\n", true);
                }
            }
        }

        public static string GetAppUserAgent()
        {
            // Sent as the User-Agent header of each download request.
            return Settings.PRODUCT_NAME + " " + Settings.APP_VERSION;
        }

        public static void OpenNewsInBrowser(News news)
        {
            OpenUrlInBrowser(news.Link);
        }

        public static void OpenSiteInBrowser(Feed feed)
        {
            OpenUrlInBrowser(feed.SiteUrl);
        }

        /// <summary>
        /// Opens the URL with the registered browser, else with the system's default handler.
        /// </summary>
        public static void OpenUrlInBrowser(string url)
        {
            try
            {
                string browser = Helper.GetDefaultBrowserFilePath();
                // With no registered browser found, the system's default handler opens the URL.
                // Any error is only logged.
                if (browser != "")
                {
                    System.Diagnostics.Process.Start(browser, url);
                }
                else
                {
                    Helper.BrowserDefaultOpenUrl(url);
                }
            }
            catch (Exception e)
            {
                AddDebugLog("Error while opening " + url + ": " + e.Message, "Logic", LogType.Error);
            }
        }

        #endregion
    }

    /// <summary>
    /// The store as it is saved on disk, and the form of the .nix files.
    /// </summary>
    public class LogicStore
    {
        public CategoryCollection Categories = new CategoryCollection();
        public FeedCollection Feeds = new FeedCollection();
        public NewsCollection News = new NewsCollection();
        public DownloadCollection Downloads = new DownloadCollection();
    }
}
