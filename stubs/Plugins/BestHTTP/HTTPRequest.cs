// Stand-in for the BestHTTP plug-in: an HTTP request, sent with System.Net.Http.HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(20) })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        private readonly Uri uri;
        private readonly HTTPMethods methodType;
        private readonly OnRequestFinishedDelegate callback;
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.methodType = methodType;
            this.callback = callback;
        }

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        /// <summary>
        /// Returns at once; the callback runs on the main thread, from the player loop, once the
        /// answer is in. The fields go as a url-encoded form body, whatever the method.
        /// </summary>
        public HTTPRequest Send()
        {
            HTTPUpdateDelegator.Ensure();
            HttpRequestMessage message = new HttpRequestMessage(methodType == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
            if (fields.Count > 0)
            {
                message.Content = new FormUrlEncodedContent(fields);
            }
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    using (CancellationTokenSource timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
                    using (HttpResponseMessage answer = await client.SendAsync(message, timeout.Token))
                    {
                        byte[] data = await answer.Content.ReadAsByteArrayAsync(timeout.Token);
                        response = new HTTPResponse(data);
                    }
                }
                catch (Exception e)
                {
                    // This stub only prints the error. BestHTTP also keeps the error on the
                    // request as Exception and sets the request's State to Error.
                    Console.WriteLine("BestHTTP: request to " + uri + " failed: " + e.Message);
                }
                finally
                {
                    message.Dispose();
                }
                HTTPUpdateDelegator.Finished(() =>
                {
                    if (callback != null)
                    {
                        callback(this, response);
                    }
                });
            });
            return this;
        }
    }
}
