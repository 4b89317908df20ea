/*
 * Declares the callback shapes the client uses between its workers and their listeners. Six of
 * them start with a success flag, most followed by a result such as a response object, a feed, or
 * the news added from it. The two downloader handlers use the sender and event-args pattern
 * instead.
 */
using BeldeRia.NI3.Pocket.Objects;

namespace BeldeRia.NI3.Pocket.Client
{
    public delegate void CheckUpdateEventHandler(bool callSuccess, ResponseCheckUpdate response);
    public delegate void DownloaderHandler(object sender, DownloaderEventArgs e);
    public delegate void DownloaderManagerHandler(object sender, DownloaderManagerEventArgs e);
    public delegate void FeedParsedEventHandler(bool callSuccess, Feed feed, NewsCollection addedNewsList);
    public delegate void FeedStartedEventHandler(bool callSuccess, Feed feed);
    public delegate void FindFeedsEventHandler(bool callSuccess, ResponseFindFeeds response);
    public delegate void GetContentEventHandler(bool callSuccess, ResponseParserGetContent response);
    public delegate void ManagerCompletedEventHandler(bool callSuccess);
}
