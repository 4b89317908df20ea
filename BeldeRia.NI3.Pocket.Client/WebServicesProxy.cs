/*
 * Two SOAP operations, CheckUpdate and FindFeeds, are each exposed as a blocking call and as a
 * Begin/End pair. Each goes through SoapHttpClientProtocol's Invoke, BeginInvoke or EndInvoke,
 * passing the operation name and the arguments in the declared parameter order. The constructor
 * sets the service address and the application's user agent, and sets a proxy only when
 * Logic.Settings.UseProxy is true. In each case the first element of the returned object array is
 * cast to the response type.
 */
using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace BeldeRia.NI3.Pocket.Client
{
    /// <summary>
    /// Client proxy of the product site's web service (document/literal SOAP, as wsdl.exe writes
    /// them). Both methods are compressed by GZipSoapExtension, in each direction.
    /// </summary>
    [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://www.product-site.example/")]
    public class WebServicesProxy : SoapHttpClientProtocol
    {
        public WebServicesProxy()
        {
            this.Url = "http://www.product-site.example/WebServices/Service.asmx";
            this.UserAgent = Logic.GetAppUserAgent();
            // UseProxy is read only here, so changing it later affects only instances built
            // afterwards.
            if (Logic.Settings.UseProxy)
            {
                this.Proxy = Helper.GetProxyObject();
            }
        }

        #region CheckUpdate

        [BeldeRia.NI3.Pocket.Helper.GZipSoapExtension]
        [SoapDocumentMethod("http://www.product-site.example/CheckUpdate", RequestNamespace = "http://www.product-site.example/", ResponseNamespace = "http://www.product-site.example/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Objects.ResponseCheckUpdate CheckUpdate(string product, string version)
        {
            // The name passed to Invoke must match this C# method, whose attributes define the
            // message. The argument array follows its parameter order.
            object[] results = this.Invoke("CheckUpdate", new object[] { product, version });
            // The wrapped response carries one return value at index zero. Any other type there
            // throws InvalidCastException.
            return (Objects.ResponseCheckUpdate)results[0];
        }

        public IAsyncResult BeginCheckUpdate(string product, string version, AsyncCallback callback, object asyncState)
        {
            // This starts the same call without blocking. When the callback runs, EndCheckUpdate
            // must be called with this IAsyncResult to get the result.
            return this.BeginInvoke("CheckUpdate", new object[] { product, version }, callback, asyncState);
        }

        public Objects.ResponseCheckUpdate EndCheckUpdate(IAsyncResult asyncResult)
        {
            // EndInvoke rethrows any error from the call, so failures of the asynchronous call
            // surface here.
            object[] results = this.EndInvoke(asyncResult);
            return (Objects.ResponseCheckUpdate)results[0];
        }

        #endregion

        #region FindFeeds

        [BeldeRia.NI3.Pocket.Helper.GZipSoapExtension]
        [SoapDocumentMethod("http://www.product-site.example/FindFeeds", RequestNamespace = "http://www.product-site.example/", ResponseNamespace = "http://www.product-site.example/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Objects.ResponseFindFeeds FindFeeds(Objects.WebServiceFindFeedsType type, string keyword, int lastIdFeed)
        {
            // The arguments travel in the order type, keyword, lastIdFeed, matching the method's
            // parameters.
            object[] results = this.Invoke("FindFeeds", new object[] { type, keyword, lastIdFeed });
            return (Objects.ResponseFindFeeds)results[0];
        }

        public IAsyncResult BeginFindFeeds(Objects.WebServiceFindFeedsType type, string keyword, int lastIdFeed, AsyncCallback callback, object asyncState)
        {
            // The argument array must match the one FindFeeds builds, and the result is read back
            // with EndFindFeeds.
            return this.BeginInvoke("FindFeeds", new object[] { type, keyword, lastIdFeed }, callback, asyncState);
        }

        public Objects.ResponseFindFeeds EndFindFeeds(IAsyncResult asyncResult)
        {
            // Any error from the asynchronous call is rethrown here, as in EndCheckUpdate.
            object[] results = this.EndInvoke(asyncResult);
            return (Objects.ResponseFindFeeds)results[0];
        }

        #endregion
    }
}
