/*
 * Runs update checks and feed searches as asynchronous web service calls. Each public method
 * starts a Begin call on the one proxy built in the constructor and returns at once. The matching
 * private callback then ends the call and raises the completion event with a success flag and the
 * response. If ending the call throws, the error is logged and the event is raised with false and
 * an empty response object.
 */
using System;

namespace BeldeRia.NI3.Pocket.Client
{
    public sealed class WebServicesLogic
    {
        /// <summary>
        /// Shared by both operations, so overlapping calls of either kind go through this one proxy
        /// instance.
        /// </summary>
        private WebServicesProxy _WebServicesProxy;

        #region Public Events

        public event CheckUpdateEventHandler  CheckUpdateCompleted;
        public event FindFeedsEventHandler  FindFeedsCompleted;

        #endregion

        public WebServicesLogic()
        {
            _WebServicesProxy = new WebServicesProxy();
        }

        #region Public Method

        public void CheckUpdate(string product, string version)
        {
            _WebServicesProxy.BeginCheckUpdate(product, version, CheckUpdateCallback, null);
        }

        /// <summary>
        /// The search arguments go to the proxy unchanged; no state is passed, so the callback
        /// relies only on the async result.
        /// </summary>
        public void FindFeeds(Objects.WebServiceFindFeedsType type, string keyword, int lastIdFeed)
        {
            _WebServicesProxy.BeginFindFeeds(type, keyword, lastIdFeed, FindFeedsCallback, null);
        }

        #endregion

        #region Private Methods

        void CheckUpdateCallback(IAsyncResult res)
        {
            // Built up front so listeners get a non-null response object even when the End call
            // fails.
            Objects.ResponseCheckUpdate responseCheckUpdate = new BeldeRia.NI3.Pocket.Objects.ResponseCheckUpdate();
            bool callSuccess = false;
            try
            {
                responseCheckUpdate = _WebServicesProxy.EndCheckUpdate(res);
                callSuccess = true;
                // Raised inside the try, so an exception thrown by a listener is also caught and
                // logged; listeners hear of the call with false only when the call itself failed.
                if (CheckUpdateCompleted != null) CheckUpdateCompleted(true, responseCheckUpdate);
            }
            catch (Exception ex)
            {
                Logic.AddDebugLog("Error while receiving content of CheckUpdate: " + ex.Message, "WebServiceLogic", Objects.LogType.Error);
                if (!callSuccess && CheckUpdateCompleted != null) CheckUpdateCompleted(false, responseCheckUpdate);
            }
        }

        void FindFeedsCallback(IAsyncResult res)
        {
            // Same pattern as the update callback: an empty default response, plus a flag that
            // keeps a listener's exception from raising the event a second time.
            Objects.ResponseFindFeeds responseFindFeeds = new BeldeRia.NI3.Pocket.Objects.ResponseFindFeeds();
            bool callSuccess = false;
            try
            {
                responseFindFeeds = _WebServicesProxy.EndFindFeeds(res);
                callSuccess = true;
                if (FindFeedsCompleted != null) FindFeedsCompleted(true, responseFindFeeds);
            }
            catch (Exception ex)
            {
                Logic.AddDebugLog("Error while receiving content of FindFeeds: " + ex.Message, "WebServiceLogic", Objects.LogType.Error);
                if (!callSuccess && FindFeedsCompleted != null) FindFeedsCompleted(false, responseFindFeeds);
            }
        }

        #endregion
    }
}
