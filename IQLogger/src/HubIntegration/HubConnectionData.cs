/*
 * Immutable connection settings for the hub, with the credentials already turned into a Basic
 * Authorization header value.
 */
using System;
using System.Net;

namespace IQLogger.HubIntegration
{
    public class HubConnectionData
    {
        public string BasicAuthorization { get; }
        public string HubURL { get; }
        public string SubscriptionKey { get; }
        public IWebProxy Proxy { get; }

        public HubConnectionData(string HubUsername, string HubPassword, string HubURL, string subscriptionKey, IWebProxy proxy = null)
        {
            // Username and password are joined with a colon and Base64-encoded from UTF-8, e.g. a
            // and b give a:b and then Basic YTpi.
            var combinedCredentials = HubUsername + ":" + HubPassword;
            this.BasicAuthorization = "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(combinedCredentials));
            this.HubURL = HubURL;
            this.SubscriptionKey = subscriptionKey;
            Proxy = proxy;
        }
    }
}
