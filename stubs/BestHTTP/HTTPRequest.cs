// Stand-in for the core of the BestHTTP plug-in (not served by any registry): HTTPRequest,
// HTTPResponse and HTTPRequestStates, the members the game calls. It does the real request with
// System.Net.Http and calls back on the game's frame loop, as the plug-in does.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public class HTTPRequest
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            this.callback = callback;
            Timeout = TimeSpan.FromSeconds(60);
        }

        public Uri Uri { get; private set; }

        public HTTPRequestStates State { get; private set; }

        public Exception Exception { get; private set; }

        public TimeSpan Timeout { get; set; }

        public object Tag { get; set; }

        public OnDownloadProgressDelegate OnProgress { get; set; }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            HTTPUpdateDelegator.CheckInstance();
            UnityHost.RequestStarted();
            var cancel = new System.Threading.CancellationTokenSource(Timeout);
            // This stub always sends a GET with no body, while BestHTTP sends the request's own
            // method and any form fields or raw data it holds.
            client.GetAsync(Uri, cancel.Token).ContinueWith(task =>
            {
                HTTPResponse response = null;
                HTTPRequestStates state;
                if (task.IsCanceled)
                {
                    state = HTTPRequestStates.TimedOut;
                }
                else if (task.IsFaulted)
                {
                    Exception = task.Exception.GetBaseException();
                    state = HTTPRequestStates.Error;
                }
                else
                {
                    var message = task.Result;
                    response = new HTTPResponse((int)message.StatusCode, message.ReasonPhrase, message.Content.ReadAsByteArrayAsync().Result);
                    state = HTTPRequestStates.Finished;
                }
                HTTPUpdateDelegator.Post(() =>
                {
                    State = state;
                    // Progress is reported only once, with the full length, after the whole body
                    // has arrived; BestHTTP reports it as the chunks of the download come in.
                    if (response != null && OnProgress != null)
                        OnProgress(this, response.Data.Length, response.Data.Length);
                    if (callback != null)
                        callback(this, response);
                });
                UnityHost.RequestFinished();
            });
            return this;
        }
    }

    public class HTTPResponse
    {
        public HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
        }

        public int StatusCode { get; private set; }

        public string Message { get; private set; }

        public byte[] Data { get; private set; }

        public bool IsSuccess
        {
            get { return StatusCode >= 200 && StatusCode < 300; }
        }

        public string DataAsText
        {
            get { return System.Text.Encoding.UTF8.GetString(Data); }
        }
    }

    /// <summary>Runs the finished callbacks in Update, on the game's frame loop.</summary>
    public class HTTPUpdateDelegator : MonoBehaviour
    {
        private static HTTPUpdateDelegator instance;

        private static readonly ConcurrentQueue<Action> callbacks = new ConcurrentQueue<Action>();

        public static void CheckInstance()
        {
            if (instance == null)
                instance = new GameObject("HTTP Update Delegator").AddComponent<HTTPUpdateDelegator>();
        }

        public static void Post(Action action)
        {
            callbacks.Enqueue(action);
        }

        void Update()
        {
            Action action;
            while (callbacks.TryDequeue(out action))
                action();
        }
    }
}
