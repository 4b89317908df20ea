/*
 * Downloads and parses a queue of feeds while keeping the number of requests in flight bounded.
 * ParserManager holds the queue. A Windows Forms timer ticking every 500 ms starts at most one
 * feed per tick, and only while fewer than MaxNumberThreads requests are open; each feed gets its
 * own Parser. A Parser sends an asynchronous web request and loads the body as XML. It picks RSS,
 * Atom or RDF from the first rss, feed or rdf:RDF element it finds, fills a Feed with News items
 * and reports through GetContentCompleted. CompleteParseFeed merges the result into the stored
 * feed and frees the slot, and a later tick ends the run with ManagerCompleted.
 */
using System;
using System.Xml;
using System.IO;

using System.Windows.Forms;
using System.Threading;
using System.Net;

using BeldeRia.NI3.Pocket.Objects;

namespace BeldeRia.NI3.Pocket.Client
{
    /// <summary>
    /// Callers queue feeds with AddFeedList and call StartParsingFeeds. MaxNumberThreads must be
    /// above zero first: at zero no feed is ever started, and a queue that is not empty keeps the
    /// run from finishing.
    /// </summary>
    public class ParserManager
    {
        /// <summary>
        /// A Windows Forms timer raises Tick on the thread running the message loop, so feeds are
        /// taken from the queue and FeedStarted is raised there, while completions arrive from
        /// request callbacks.
        /// </summary>
        private System.Windows.Forms.Timer tmrParse;
        private readonly object _CurrentNumberThreadsLock = new object();
        private readonly object _CurrentFeedListLock = new object();
        /// <summary>
        /// True from StartParsingFeeds until the tick that ends the run; the end check in
        /// tmrParse_Tick requires it, so the end is handled once per run.
        /// </summary>
        private bool _IsParsing = false;
        /// <summary>
        /// Number of requests started and not yet finished. It is raised in tmrParse_Tick and
        /// lowered in the finally of CompleteParseFeed, both through Interlocked on this field.
        /// </summary>
        private int _CurrentNumberThreadsVal;
        private BeldeRia.NI3.Pocket.Objects.FeedCollection _CurrentFeedListVal;
        /// <summary>
        /// _TotalFeedsInQueue counts feeds accepted by AddFeedList and _TotalFeedsParsed counts
        /// completions. Both are cleared only when a run ends, after ManagerCompleted has been
        /// raised, so its handlers still see the final numbers.
        /// </summary>
        private int _TotalFeedsInQueue = 0;
        private int _TotalFeedsParsed = 0;		
        /// <summary>
        /// Upper limit on open requests, checked against the live count before each start. With 3
        /// and a queue of 10, the first three ticks start three requests and later ticks wait for a
        /// slot to be freed.
        /// </summary>
        public int MaxNumberThreads = 0;
        /// <summary>
        /// Updated with Interlocked because CompleteParseFeed can run on several request threads at
        /// once; StartParsingFeeds resets both to zero.
        /// </summary>
        public int TotalNewsFound = 0;
        public int TotalFeedsError = 0;

        /// <summary>
        /// CompleteParseFeed treats a parsed item whose title equals one of these strings exactly
        /// as a failure of the whole feed. The three map in order to ErrorGettingContent,
        /// UnsupportedXmlFormat and ErrorGettingContent.
        /// </summary>
        private string ERROR_RSSCACHE_ACCESSING = "Problem Accessing This Feed";
        private string ERROR_RSSCACHE_FORMAT = "Feed Format Is Not Supported";
        private string ERROR_RSSCACHE_SERVICE = "RSScache Service Error";

        public ParserManager()
        {
            this.tmrParse = new System.Windows.Forms.Timer();
            this._CurrentNumberThreads = 0;
            this._CurrentFeedList = new FeedCollection();
            _TotalFeedsInQueue = 0;
            _TotalFeedsParsed = 0;

            _IsParsing = false;
        }

        /// <summary>
        /// The lock covers only the read or the write on its own, so a slot is claimed and handed
        /// back with Interlocked on the field itself, never with "+= 1" or "-= 1".
        /// </summary>
        private int _CurrentNumberThreads
        {
            get
            {
                lock (_CurrentNumberThreadsLock)
                {
                    return _CurrentNumberThreadsVal;
                }
            }
            set
            {
                lock (_CurrentNumberThreadsLock)
                {
                    _CurrentNumberThreadsVal = value;
                }
            }
        }
        /// <summary>
        /// The lock guards only reading or replacing the collection reference; Count, indexing, Add
        /// and Remove on the collection itself run outside it.
        /// </summary>
        private FeedCollection _CurrentFeedList
        {
            get
            {
                lock (_CurrentFeedListLock)
                {
                    return _CurrentFeedListVal;
                }
            }
            set
            {
                lock (_CurrentFeedListLock)
                {
                    _CurrentFeedListVal = value;
                }
            }
        }

        /// <summary>
        /// Read together with TotalFeedsParsed to show progress: 10 queued and 4 parsed leaves 6
        /// waiting or in flight.
        /// </summary>
        public int TotalFeedsInQueue
        {
            get
            {
                return _TotalFeedsInQueue;
            }
        }
        public int TotalFeedsParsed
        {
            get
            {
                return _TotalFeedsParsed;
            }
        }
        public bool IsParsing
        {
            get
            {
                return _IsParsing;
            }
        }

        /// <summary>
        /// FeedStarted fires from the timer tick. FeedParsed fires from CompleteParseFeed inside
        /// the request's completion callback, so it may arrive on a thread other than the one that
        /// owns the timer.
        /// </summary>
        public event FeedStartedEventHandler FeedStarted;
        public event FeedParsedEventHandler FeedParsed;
        public event ManagerCompletedEventHandler ManagerCompleted;

        /// <summary>
        /// Each tick does one of two things. It starts at most one queued feed if a slot is free,
        /// or it ends the run if nothing is queued or running and a run is active. With feeds
        /// queued but every slot busy, the tick does nothing.
        /// </summary>
        private void tmrParse_Tick(object sender, System.EventArgs e)
        {
            Parser parser;
            BeldeRia.NI3.Pocket.Objects.Feed feed;

            if ((_CurrentFeedList.Count > 0) &&
                (_CurrentNumberThreads < MaxNumberThreads)) //can open a new thread for parsing?
            {
                // The slot is claimed before the request starts so the next tick already sees it
                // taken; CompleteParseFeed hands it back.
                Interlocked.Increment(ref _CurrentNumberThreadsVal);

                feed = _CurrentFeedList[0]; //on first item
                _CurrentFeedList.Remove(0); //remove the items

                // Marking the feed Parsing keeps AddFeedList from queuing it again while its
                // request is open.
                feed.Status = FeedStatus.Parsing;

                if (FeedStarted != null) FeedStarted(true, feed);
                Logic.AddDebugLog("Parsing feed url " + feed.Url, "ParserManager", LogType.Info);
                parser = new Parser();
                // The request goes to the address Helper.UrlWithMyRssCache builds from the feed
                // URL; CompleteParseFeed passes it back through Helper.UrlWithoutMyRssCache to
                // find the stored feed.
                parser.Url = BeldeRia.NI3.Pocket.Client.Helper.UrlWithMyRssCache(feed.Url);
                // The handler is attached before BeginGetContent because errors found before the
                // request is sent are reported from inside that call.
                parser.GetContentCompleted += new GetContentEventHandler(CompleteParseFeed);
                parser.BeginGetContent();
            }
            else
            {
                // An empty queue alone is not the end while requests are still open; the
                // _IsParsing check lets the end be handled once per run.
                if ((_CurrentFeedList.Count == 0) && 
                    (_CurrentNumberThreads == 0) &&
                    (this._IsParsing))
                {
                    _IsParsing = false;
                    // Stopping the timer ends polling; StartParsingFeeds turns it back on for the
                    // next run.
                    tmrParse.Enabled = false;
                    if (ManagerCompleted != null) ManagerCompleted(true);

                    _TotalFeedsInQueue = 0;
                    _TotalFeedsParsed = 0;
                }
            }
        }
        /// <summary>
        /// Runs once per started feed, from Parser.GetContentCompleted. It finds the stored feed
        /// and adds each parsed item to the backup news list, stopping at an item with one of the
        /// error titles. It then updates the feed's status and error count and raises FeedParsed.
        /// In every case it frees the request slot.
        /// </summary>
        private void CompleteParseFeed(bool callSuccess, ResponseParserGetContent response)
        {
            Objects.News news;
            Objects.Feed feed = null;
            Objects.Feed feedParsed;
            bool isValid = true;
            Objects.NewsCollection addedNewsList = new NewsCollection();

            try
            {
                feed = Logic.GetFeed(Helper.UrlWithoutMyRssCache(response.Parser.Url), NewsListView.Backup);
                // Set before the result is checked, so failed attempts are recorded too.
                feed.DateLastParsed = DateTime.Now;

                feedParsed = response.Parser.Feed;

                // callSuccess is true whenever the response body was read, even if loading the XML
                // or detecting its format failed inside LoadContent. LastErrorCode and a non-null
                // Feed must therefore be checked too; after a format failure, Reset has left Feed
                // null.
                if (callSuccess && feedParsed != null && feed != null && response.Parser.LastErrorCode == ParserErrorCode.NoError)
                {
                    // Items are walked from last to first, and the first error title met stops the
                    // loop. Items at higher positions, already processed, stay added and stay in
                    // addedNewsList. With no items at all, isValid stays true and the feed counts
                    // as parsed.
                    for (int i = feedParsed.NewsList.Count - 1; i >= 0; i--)
                    {
                        news = feedParsed.NewsList[i];
                        if (news.Title == ERROR_RSSCACHE_ACCESSING)
                        {
                            feed.LastErrorCode = ParserErrorCode.ErrorGettingContent;
                            isValid = false;
                            break;
                        }
                        else if (news.Title == ERROR_RSSCACHE_FORMAT)
                        {
                            feed.LastErrorCode = ParserErrorCode.UnsupportedXmlFormat;
                            isValid = false;
                            break;
                        }
                        else if (news.Title == ERROR_RSSCACHE_SERVICE)
                        {
                            feed.LastErrorCode = ParserErrorCode.ErrorGettingContent;
                            isValid = false;
                            break;
                        }
                        else
                        {
                            // Setting IdFeed from the stored feed's ID ties the item to the feed
                            // record, not to the temporary Feed the Parser built.
                            news.IdFeed = feed.ID;

                            news = Logic.AddNews(news, NewsListView.Backup);
                            addedNewsList.Add(news);

                            // Called after each single addition with the NewsListMaxItems setting,
                            // not once per feed.
                            Logic.VerifyNewsListLength(NewsListView.Backup, Logic.Settings.NewsListMaxItems);

                            Interlocked.Increment(ref TotalNewsFound);
                            isValid = true;
                        }
                    }
                }
                else //PARSING ERROR!
                {
                    // The parser's own error code is copied, for example UnsupportedXmlFormat when
                    // no rss, feed or rdf:RDF element was found.
                    feed.LastErrorCode = response.Parser.LastErrorCode;
                    isValid = false;
                }

                // Only a valid result overwrites the stored site URL, language, description and
                // email, so a failed parse keeps the last known values.
                if (isValid)
                {
                    //Acquire the feed information - only if no error.
                    feed.SiteUrl = feedParsed.SiteUrl;
                    feed.Language = feedParsed.Language;
                    feed.Description = feedParsed.Description;
                    feed.Email = feedParsed.Email;
                    feed.Status = BeldeRia.NI3.Pocket.Objects.FeedStatus.Parsed;
                    feed.LastErrorCode = BeldeRia.NI3.Pocket.Objects.ParserErrorCode.NoError;
                    //All fine - reset errors count!
                    feed.TotalErrors = 0;
                }
                else
                {
                    feed.Status = BeldeRia.NI3.Pocket.Objects.FeedStatus.ErrorServer;
                    // TotalErrors counts consecutive failures: two failures make it 2, and the
                    // next valid result sets it back to 0.
                    feed.TotalErrors += 1;
                    Interlocked.Increment(ref TotalFeedsError);
                }

                // Counted for valid and invalid results alike; an exception earlier in this try
                // skips it.
                Interlocked.Increment(ref _TotalFeedsParsed);
                if (FeedParsed != null)
                {
                    FeedParsed(isValid, feed, addedNewsList);
                }
                Logic.AddDebugLog("Parsing done url " + response.Parser.Url, "ParserManager", LogType.Info);
            }
            catch
            {
                // The exception is only logged and FeedParsed is not raised for this feed, but the
                // finally still frees its slot so the run can finish.
                Logic.AddDebugLog("Error after getting feed parsing result.", "ParserManager", LogType.Error);
            }
            finally
            {
                // Without this decrement the slot would stay taken, and the end check in
                // tmrParse_Tick, which needs zero open requests, could never pass.
                Interlocked.Decrement(ref _CurrentNumberThreadsVal);
            }
        }

        /// <summary>
        /// Every call adds one more Tick handler. A second start without clearing them makes each
        /// tick run tmrParse_Tick twice.
        /// </summary>
        public void StartParsingFeeds()
        {
            TotalNewsFound = 0;
            TotalFeedsError = 0;
            // If the queue is still empty at the first tick, that tick ends the run at once and
            // raises ManagerCompleted.
            this._IsParsing = true;
            this.tmrParse.Enabled = true;
            // The interval is in milliseconds, so at most two feeds start per second whatever
            // MaxNumberThreads is.
            this.tmrParse.Interval = 500;
            this.tmrParse.Tick += new EventHandler(tmrParse_Tick);

            Logic.AddDebugLog("Tick", "ParserManager", LogType.Info);
        }

        /// <summary>
        /// Feeds that are already Parsing are skipped, so a feed is never queued while its request
        /// is in flight.
        /// </summary>
        public void AddFeedList(FeedCollection feedList)
        {
            for (int i = 0; i < feedList.Count; i++)
            {
                //Do not add feed if it's currently parsing...
                if (feedList[i].Status != BeldeRia.NI3.Pocket.Objects.FeedStatus.Parsing)
                {
                    // Only the Parsing status is checked. The same feed passed twice, or passed
                    // again before a tick has taken it, is queued twice and counted twice.
                    _CurrentFeedList.Add(feedList[i]);
                    _TotalFeedsInQueue += 1;
                }
            }
        }
    }

    /// <summary>
    /// Carries the Parser back to the GetContentCompleted handler, which reads its Url, Feed and
    /// LastErrorCode to learn the outcome.
    /// </summary>
    public class ResponseParserGetContent
    {
        public Parser Parser;
    }

    /// <summary>
    /// Each instance keeps the state of one request in fields shared by BeginGetContent, its
    /// callbacks and LoadContent, so ParserManager creates a new Parser for every feed.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// Milliseconds, that is two minutes, before TimeoutCallback aborts an unanswered
        /// asynchronous request.
        /// </summary>
        private const int _DefaultTimeout = 120000;
        private string _Url;
        private Objects.ParserErrorCode _LastErrorCode;
        private string _LastErrorMessage;
        private BeldeRia.NI3.Pocket.Objects.Feed _Feed;
        public event GetContentEventHandler GetContentCompleted;

        private System.Xml.XmlDocument _XmlDocument = null;
        /// <summary>
        /// Stored so GetContentCallback ends the same request that BeginGetContent began.
        /// </summary>
        private HttpWebRequest _WebRequest;

        public Parser()
        {
            _WebRequest = null;
            Reset();
        }

        public string Url
        {
            get
            {
                return _Url;
            }
            set
            {
                _Url = value;
            }
        }
        public Objects.ParserErrorCode LastErrorCode
        {
            get
            {
                return _LastErrorCode;
            }
        }
        public string LastErrorMessage
        {
            get
            {
                return _LastErrorMessage;
            }
        }
        public BeldeRia.NI3.Pocket.Objects.Feed Feed
        {
            get
            {
                return _Feed;
            }
        }

        /// <summary>
        /// Blocking form of BeginGetContent. It fills Feed and the error fields directly and raises
        /// no event, with no timeout beyond the request's own defaults.
        /// </summary>
        public void GetContent()
        {
            HttpWebRequest request = null;
            WebResponse response = null;

            Stream responseStream = null;

            try
            {
                Reset();

                if (Url == "")
                {
                    _LastErrorCode = Objects.ParserErrorCode.InvalidUrl;
                    _LastErrorMessage = "URL is empty";
                    return;
                }

                request = (HttpWebRequest)HttpWebRequest.Create(Url);
                request.UserAgent = Logic.GetAppUserAgent();
                if (Logic.Settings.UseProxy)
                {
                    request.Proxy = Helper.GetProxyObject();
                }

                response = request.GetResponse();
                responseStream = response.GetResponseStream();

                LoadContent(responseStream);
            }
            catch (Exception e)
            {
                _LastErrorCode = Objects.ParserErrorCode.ErrorGettingContent;
                _LastErrorMessage = e.Message;
            }
            finally
            {
                // Closing the response releases the connection; LoadContent closes the stream
                // itself.
                if (response != null) response.Close();
            }
        }

        /// <summary>
        /// Errors raised before the request is sent, including an empty URL, are stored and passed
        /// to GetContentCompleted at once, so ParserManager gets a callback for every feed. A
        /// request without an answer is aborted after _DefaultTimeout.
        /// </summary>
        public void BeginGetContent()
        {
            ResponseParserGetContent response = new ResponseParserGetContent();
            response.Parser = this;
            bool started = false;
            try
            {
                Reset();

                if (Url == "")
                {
                    _LastErrorCode = Objects.ParserErrorCode.InvalidUrl;
                    _LastErrorMessage = "URL is empty";
                    return;
                }

                _WebRequest = (HttpWebRequest)HttpWebRequest.Create(Url);

                if (Logic.Settings.UseProxy)
                {
                    _WebRequest.Proxy = Helper.GetProxyObject();
                }

                _WebRequest.UserAgent = Logic.GetAppUserAgent();

                // The callback runs when the response arrives or the request is aborted. No state
                // object is passed because the request is kept in _WebRequest.
                IAsyncResult res = _WebRequest.BeginGetResponse(
            new AsyncCallback(GetContentCallback), null);
                started = true;
                // The wait fires once, when the request completes or the timeout passes; only the
                // timeout case does anything in TimeoutCallback.
                ThreadPool.RegisterWaitForSingleObject(res.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), _WebRequest, _DefaultTimeout, true);
            }
            catch (Exception e)
            {
                _LastErrorCode = Objects.ParserErrorCode.ErrorGettingContent;
                _LastErrorMessage = e.Message;
            }
            finally
            {
                if (!started) GetContentCompleted(false, response);
            }
        }

        /// <summary>
        /// Reports true once the body was read, whatever error LoadContent recorded. A failure from
        /// EndGetResponse, including one caused by an aborted request, is stored as
        /// ErrorGettingContent and reported as false.
        /// </summary>
        private void GetContentCallback(IAsyncResult res)
        {
            ResponseParserGetContent response = new ResponseParserGetContent();
            WebResponse webResponse = null;
            Stream webResponseStream = null;
            response.Parser = this;
            try
            {
                webResponse = _WebRequest.EndGetResponse(res);
                webResponseStream = webResponse.GetResponseStream();
                this.LoadContent(webResponseStream);
                GetContentCompleted(true, response);
            }
            catch (Exception e)
            {
                _LastErrorCode = Objects.ParserErrorCode.ErrorGettingContent;
                _LastErrorMessage = e.Message;
                GetContentCompleted(false, response);
            }
            finally
            {
                if (webResponse != null) webResponse.Close();
            }
        }
        /// <summary>
        /// Aborting the request makes EndGetResponse in GetContentCallback throw, so a timed-out
        /// feed still gets its completion callback.
        /// </summary>
        private void TimeoutCallback(object state, bool timedOut)
        {
            if (timedOut)
            {
                HttpWebRequest request = state as HttpWebRequest;
                if (request != null)
                {
                    request.Abort();
                }
            }
        }

        /// <summary>
        /// Parses the stream into _XmlDocument and builds _Feed from it. XML that fails to load
        /// gives ErrorLoadingXml, and well-formed XML in no known format gives
        /// UnsupportedXmlFormat. The stream is closed in every case.
        /// </summary>
        private void LoadContent(Stream stream)
        {
            XmlTextReader xr = null;

            try
            {
                _XmlDocument = new XmlDocument();
                // Neither the document nor the reader that loads it has a resolver, so external
                // DTDs and entities are not fetched while loading.
                _XmlDocument.XmlResolver = null;
                // The reader decodes the body in the encoding its byte order mark or XML
                // declaration states, UTF-8 when neither does.
                xr = new XmlTextReader(stream);
                xr.XmlResolver = null;
                _XmlDocument.Load(xr);

                _Feed = new BeldeRia.NI3.Pocket.Objects.Feed();
                if (this.LoadFeedInfo() == false)
                {
                    _LastErrorCode = Objects.ParserErrorCode.UnsupportedXmlFormat;
                    _LastErrorMessage = "Unsupported XML format";
                }
                else
                {
                    _Feed.Status = BeldeRia.NI3.Pocket.Objects.FeedStatus.Parsed;
                }
            }
            catch (Exception e)
            {
                _LastErrorCode = Objects.ParserErrorCode.ErrorLoadingXml;
                _LastErrorMessage = e.Message;
            }
            finally
            {
                if (stream != null) stream.Close();
                if (xr != null) xr.Close();
            }
        }

        /// <summary>
        /// Clears the results of an earlier call: the XML and Feed go back to null and the error
        /// back to NoError. LoadContent then overwrites the error when format detection fails.
        /// </summary>
        private void Reset()
        {
            _XmlDocument = null;
            _Feed = null;
            _LastErrorCode = Objects.ParserErrorCode.NoError;
            _LastErrorMessage = "";
        }

        /// <summary>
        /// Tries rss, then feed, then rdf:RDF, and takes the first tag found anywhere in the
        /// document, so a document with an rss element is treated as RSS. GetElementsByTagName
        /// compares qualified names, so the RDF root is found only when written with the rdf
        /// prefix. A failed LoadRootNode calls Reset, leaving Feed null.
        /// </summary>
        private bool LoadFeedInfo()
        {
            try
            {
                System.Xml.XmlNode root;

                root = _XmlDocument.GetElementsByTagName("rss").Item(0);
                if (root != null) //RSS 2.0 format
                {
                    _Feed.FeedFormat = "rss";
                    if (LoadRootNode(root, "item") == false)
                    {
                        Reset();
                        return false;
                    }
                }
                else
                {
                    //RSS Atom Format 0.3, 1.0:
                    root = _XmlDocument.GetElementsByTagName("feed").Item(0);
                    if (root != null) //Atom format
                    {
                        _Feed.FeedFormat = "atom";
                        if (LoadRootNode(root, "entry") == false)
                        {
                            Reset();
                            return false;
                        }
                    }
                    else
                    {
                        //RSS 1.0 format
                        root = _XmlDocument.GetElementsByTagName("rdf:RDF").Item(0);
                        if (root != null)
                        {
                            _Feed.FeedFormat = "rdf:RDF";
                            if (LoadRootNode(root, "item") == false)
                            {
                                Reset();
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return true;

            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// A version attribute that is present but empty rejects the document; a missing one is
        /// accepted. The result of RetrieveFeedFromXml is not checked, and items are looked up by
        /// itemTag across the whole document, not only under root.
        /// </summary>
        private bool LoadRootNode(System.Xml.XmlNode root, string itemTag)
        {
            try
            {
                if (root.Attributes.GetNamedItem("version") != null)
                {
                    _Feed.FeedVersion = root.Attributes.GetNamedItem("version").Value;
                    if (_Feed.FeedVersion == "")
                    {
                        return false;
                    }
                }

                RetrieveFeedFromXml(root);
                // This is the address actually requested, in the form ParserManager built with
                // Helper.UrlWithMyRssCache.
                _Feed.Url = this.Url;

                XmlNodeList items = _XmlDocument.GetElementsByTagName(itemTag);
                for (int i = 0; i < items.Count; i++)
                {
                    // An item that throws is dropped inside RetrieveNewsFromXml without affecting
                    // the others.
                    RetrieveNewsFromXml(items.Item(i));
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Copies root into its own document so tag lookups stay inside it. It then reads title,
        /// description, language, email and site link through a name table chosen by format. Each
        /// lookup takes the first match in document order.
        /// </summary>
        private bool RetrieveFeedFromXml(XmlNode root)
        {
            string[] values = null;
            XmlDocument doc = new XmlDocument();
            XmlNode node;
            try
            {
                doc.LoadXml(root.OuterXml);
                switch (_Feed.FeedFormat)
                {
                    case "rss":
                        values = new string[] { "title", "description", "language", "webMaster", "link" };
                        break;

                    case "atom":
                        values = new string[] { "title", "tagline", "xml:lang", "atom:email", "link" };
                        break;

                    case "rdf:RDF":
                        values = new string[] { "title", "description", "dc:language", "dc:creator", "link" };
                        break;
                }

                node = doc.GetElementsByTagName(values[0]).Item(0);
                if (node != null)
                {
                    _Feed.Title = node.InnerText;
                }

                node = doc.GetElementsByTagName(values[1]).Item(0);
                if (node != null)
                {
                    _Feed.Description = node.InnerText;
                }

                node = doc.GetElementsByTagName(values[2]).Item(0);
                // Falls back to an attribute of that name on the root element, which is where
                // Atom's xml:lang is found when no element carries it.
                if (node == null) node = doc.DocumentElement.Attributes.GetNamedItem(values[2]);
                if (node != null)
                {
                    _Feed.Language = node.InnerText;
                }

                node = doc.GetElementsByTagName(values[3]).Item(0);
                if (node != null)
                {
                    _Feed.Email = node.InnerText;
                }

                node = doc.GetElementsByTagName(values[4]).Item(0);
                if (node != null)
                {
                    if (_Feed.FeedFormat == "atom")
                    {
                        int count = 1;
                        // The Atom site URL is the href of the first link typed text/html. With a
                        // link typed application/atom+xml followed by one typed text/html, the
                        // second is used.
                        while (node != null && (node.Attributes.GetNamedItem("type").Value != "text/html"))
                        {
                            node = doc.GetElementsByTagName(values[4]).Item(count++);
                        }
                        if (node != null)
                        {
                            _Feed.SiteUrl = node.Attributes.GetNamedItem("href").Value;
                        }
                    }
                    else
                    {
                        _Feed.SiteUrl = node.InnerText;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds one News from an item element and appends it to _Feed.NewsList. The eight-slot
        /// name table holds title, link, content, summary, date, topic, author and enclosure, and
        /// an empty name marks a field the format lacks. Any exception drops the item.
        /// </summary>
        private bool RetrieveNewsFromXml(XmlNode root)
        {
            BeldeRia.NI3.Pocket.Objects.News news = new BeldeRia.NI3.Pocket.Objects.News();
            string[] values = null;
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlNode node;

            try
            {
                doc.LoadXml(root.OuterXml);
                switch (_Feed.FeedFormat)
                {
                    case "rss":
                        values = new string[] { "title", "link", "description", "content:encoded", "pubDate", "category", "author", "enclosure" };
                        break;

                    case "atom":
                        values = new string[] { "title", "link", "content", "summary", "issued", "", "name", "" };
                        break;

                    case "rdf:RDF":
                        values = new string[] { "title", "link", "description", "", "dc:date", "", "author", "" };
                        break;
                }

                node = doc.GetElementsByTagName(values[0]).Item(0);
                if (node != null)
                {
                    news.Title = node.InnerText;
                    // Line breaks are removed, not replaced, so a title split across two lines as
                    // Breaking and News becomes BreakingNews.
                    news.Title = news.Title.Replace("\n", "");
                    news.Title = news.Title.Replace("\r", "");
                }

                node = doc.GetElementsByTagName(values[1]).Item(0);
                if (node != null)
                {
                    if (_Feed.FeedFormat == "atom")
                    {
                        int count = 1;
                        // Links without a type attribute are skipped like those of another type.
                        while (node != null && (node.Attributes.GetNamedItem("type") == null || node.Attributes.GetNamedItem("type").Value != "text/html"))
                        {
                            node = doc.GetElementsByTagName(values[1]).Item(count++);
                        }
                        if (node != null)
                        {
                            news.Link = node.Attributes.GetNamedItem("href").Value;
                        }
                    }
                    else
                    {
                        news.Link = node.InnerText;
                    }
                }

                node = doc.GetElementsByTagName(values[2]).Item(0);
                if (node != null)
                {
                    news.Content = node.InnerText;
                }

                if (values[3] != "")
                {
                    node = doc.GetElementsByTagName(values[3]).Item(0);
                    if (node != null)
                    {
                        news.Summary = node.InnerText;
                    }
                }

                if (values[4] != "")
                {
                    node = doc.GetElementsByTagName(values[4]).Item(0);
                    if (node != null)
                    {
                        try
                        {
                            // DateTime.Parse uses the current culture; text it cannot read leaves
                            // DatePublished as it was instead of dropping the item.
                            news.DatePublished = DateTime.Parse(node.InnerText);
                        }
                        catch { }
                    }
                }

                if (values[5] != "")
                {
                    node = doc.GetElementsByTagName(values[5]).Item(0);
                    if (node != null)
                    {
                        news.Topic = node.InnerText;
                    }
                }

                if (values[6] != "")
                {
                    node = doc.GetElementsByTagName(values[6]).Item(0);
                    if (node != null)
                    {
                        news.Author = node.InnerText;
                    }
                }

                if (values[7] != "")
                {
                    node = doc.GetElementsByTagName(values[7]).Item(0);
                    if (node != null)
                    {
                        if (_Feed.FeedFormat == "rss")
                        {
                            // Only the RSS table names an enclosure. The url and type attributes
                            // must be present, since a missing one throws and the item is dropped.
                            news.EnclosureUrl = node.Attributes.GetNamedItem("url").Value;
                            // A missing, empty or non-numeric length leaves EnclosureLength as it was.
                            int length;
                            if (node.Attributes.GetNamedItem("length") != null && int.TryParse(node.Attributes.GetNamedItem("length").Value, out length)) news.EnclosureLength = length;
                            news.EnclosureType = node.Attributes.GetNamedItem("type").Value;
                        }
                    }
                }

                news.DateReceived = DateTime.Now;
                news.IsNew = true;
                // The ID is the item's position at the moment it is added, so items get 0, 1, 2 in
                // document order.
                news.ID = _Feed.NewsList.Count;
                _Feed.NewsList.Add(news);
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
