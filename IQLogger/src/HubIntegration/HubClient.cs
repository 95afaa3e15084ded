/*
 * Calls the hub's HTTP API under one base path: Get pulls the remote project list and Post pushes
 * logger records converted to their push form. Each call builds a fresh HttpClient from
 * HubConnectionData, with the Authorization header, an optional subscription key and an optional
 * proxy, and disposes it when done. A non-success response goes to HandleFailedResult, which logs
 * the request and response and then throws, so callers see failures as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using IQLogger.HubIntegration.Interfaces;
using IQLogger.Logger;
using IQLogger.Utilities;
using Newtonsoft.Json;

namespace IQLogger.HubIntegration
{

    public class HubClient : IHubClient
    {
        private const string BaseApiPath = "tools/v1/iqlogger";

        public async Task<IList<RemoteProject>> Get(HubConnectionData hubConnectionData)
        {
            using (var client = GetHttpClient(hubConnectionData))
            {
                // BaseApiPath has no leading slash, so it is resolved relative to HubURL: a base
                // ending in /api/ keeps the api segment, while one ending in /api without the
                // slash loses it.
                var getResult = await client.GetAsync($"{BaseApiPath}/getProjects");
                var success = getResult.IsSuccessStatusCode;
                // The body is read before the status is checked so it is at hand for the error log
                // as well as for parsing.
                var content = await getResult.Content.ReadAsStringAsync();
                if (success)
                {
                    return new List<RemoteProject>(JsonConvert.DeserializeObject<RemoteProject[]>(content));
                }
                HandleFailedResult(getResult, content);
            }

            return new List<RemoteProject>();
        }

        public async Task<bool> Post(HubConnectionData hubConnectionData, IList<LoggerRecord> records)
        {
            // The records are converted lazily and serialized once into a single JSON array; an
            // empty list still posts [].
            var pushData = records.Select(x => RemoteLoggerRecordFactory.CreatePushData(x));
            var payload = JsonConvert.SerializeObject(pushData);
            using (var client = GetHttpClient(hubConnectionData))
            {
                var content = new StringContent(payload, Encoding.UTF8, "application/json");
                var postResult = await client.PostAsync(BaseApiPath, content);

                if (postResult.IsSuccessStatusCode)
                {
                    return true;
                }

                var responseContent = await postResult.Content.ReadAsStringAsync();
                HandleFailedResult(postResult, responseContent, payload);
            }

            return false;
        }

        private static HttpClient GetHttpClient(HubConnectionData hubConnectionData)
        {
            var httpClientHandler = new HttpClientHandler 
            {
                Proxy = hubConnectionData.Proxy,
                UseProxy = hubConnectionData.Proxy != null
            };
            var client = new HttpClient(httpClientHandler);
            client.DefaultRequestHeaders.Add("Authorization", hubConnectionData.BasicAuthorization);
            if (hubConnectionData.SubscriptionKey != null)
            {
                client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", hubConnectionData.SubscriptionKey);
            }
            // Ten minute timeout, so a large upload or a slow hub is given time before the call
            // fails.
            client.Timeout = new TimeSpan(0, 10, 0); 
            client.BaseAddress = new Uri(hubConnectionData.HubURL);
            return client;
        }

        private static void HandleFailedResult(HttpResponseMessage responseMessage, string responseContent, string payload = "")
        {
            var requestUri = responseMessage.RequestMessage.RequestUri;
            var method = responseMessage.RequestMessage.Method;
            var errorMessage = new StringBuilder();
            errorMessage.AppendLine("Unable to sync with IMDEXHUB-IQ.");
            errorMessage.AppendLine(responseMessage.ToString());
            errorMessage.AppendLine("Response: " + responseContent);
            errorMessage.AppendLine($"Request Address: {method} {requestUri}");
            // Only Post passes a payload; Get relies on the default empty string, so this line is
            // skipped for it.
            if (!string.IsNullOrWhiteSpace(payload))
            {
                errorMessage.AppendLine("Request Payload: " + payload);
            }

            LoggingUtil.LogError(errorMessage.ToString());
            // Every branch throws: 401 becomes InvalidUserNamePasswordException, 403
            // UnauthorisedException and any other status FailedException.
            switch (responseMessage.StatusCode)
            {
                case System.Net.HttpStatusCode.Unauthorized:
                    throw new InvalidUserNamePasswordException();
                case System.Net.HttpStatusCode.Forbidden:
                    throw new UnauthorisedException();
                default:
                    throw new FailedException();
            }
        }
    }
}
