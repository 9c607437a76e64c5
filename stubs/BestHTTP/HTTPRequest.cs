// Stand-in for BestHTTP's HTTPRequest (the asset-store HTTP client can't be had here): it hands the
// request on to System.Net.Http.HttpClient and runs the callback on the main thread, from the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// One HTTP request. The body is RawData when it is set, otherwise the fields given to AddField
    /// as application/x-www-form-urlencoded.
    /// </summary>
    public class HTTPRequest
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public Uri Uri { get; private set; }

        public HTTPMethods MethodType { get; set; }

        public OnRequestFinishedDelegate Callback { get; set; }

        /// <summary>
        /// The raw body; its type is the Content-type header given to SetHeader.
        /// </summary>
        public byte[] RawData { get; set; }

        /// <summary>
        /// The answer of the last Send, once its callback has run (null when no answer came).
        /// </summary>
        public HTTPResponse Response { get; private set; }

        /// <summary>
        /// Sets a header, replacing one of the same name.
        /// </summary>
        public void SetHeader(string name, string value)
        {
            _headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            _headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Adds a form field to the body.
        /// </summary>
        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        /// <summary>
        /// Starts the request. The callback runs on the main thread at the start of a later frame.
        /// </summary>
        public HTTPRequest Send()
        {
            var message = CreateMessage();
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                Exception error = null;
                try
                {
                    using (var answer = await Client.SendAsync(message).ConfigureAwait(false))
                    {
                        var data = await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        response = new HTTPResponse((int)answer.StatusCode, data);
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    message.Dispose();
                }

                UnityHost.Post(() =>
                {
                    if (error != null) Debug.LogWarning("HTTPRequest " + Uri + " failed: " + error.Message);
                    Response = response;
                    if (Callback != null) Callback(this, response);
                });
            });
            return this;
        }

        private HttpRequestMessage CreateMessage()
        {
            var message = new HttpRequestMessage(MethodType == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, Uri);
            if (RawData != null)
                message.Content = new ByteArrayContent(RawData);
            else if (_fields.Count > 0)
                message.Content = new FormUrlEncodedContent(_fields);
            else if (MethodType == HTTPMethods.Post)
                message.Content = new ByteArrayContent(new byte[0]);

            foreach (var header in _headers)
            {
                if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    if (message.Content != null) message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                }
                else if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }
    }
}
