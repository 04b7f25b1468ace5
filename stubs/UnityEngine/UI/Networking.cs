// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: a real GET on a background thread, sent to the
// host in env UNITY_WEB_HOST (e.g. http://127.0.0.1:5080) in place of the URL's scheme and host:port. With no
// UNITY_WEB_HOST it fails on the next frame (Unity never completes a request inside SendWebRequest) with a
// connection error, and nothing leaves the machine.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public sealed class UnityWebRequestAsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; }
        public bool isDone => webRequest.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3
        }

        private static readonly HttpClient Client = new HttpClient();
        private readonly CancellationTokenSource _abort = new CancellationTokenSource();
        private volatile bool _isDone;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone => _isDone;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandler() };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation(this);
            string host = Environment.GetEnvironmentVariable("UNITY_WEB_HOST");

            if (string.IsNullOrEmpty(host))
            {
                SynchronizationContext.Current.Post(_ => Finish(Result.ConnectionError, null), null);
                return operation;
            }

            string target = host.TrimEnd('/') + new Uri(url).PathAndQuery;
            Task.Run(() => Send(target));
            return operation;
        }

        private async Task Send(string target)
        {
            try
            {
                using HttpResponseMessage response = await Client.GetAsync(target, _abort.Token);
                string body = await response.Content.ReadAsStringAsync();
                Finish(response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError, body);
            }
            catch (Exception)
            {
                Finish(Result.ConnectionError, null);
            }
        }

        private void Finish(Result outcome, string body)
        {
            if (downloadHandler != null)
            {
                downloadHandler.text = body;
            }

            result = outcome;
            _isDone = true;
        }

        // Aborts a request still in flight; its callers are done with it.
        public void Dispose()
        {
            _abort.Cancel();
        }
    }
}
