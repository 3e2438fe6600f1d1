// Stand-in for Unity's WWW and WWWForm: not the real engine. http:// GET and form POST go through
// System.Net.Http on a background task (only to this machine: 127.0.0.1/localhost); file:// URLs
// and bare paths are read from disk. Yielding a WWW waits until isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string _url;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        byte[] _bytes = new byte[0];
        string _error;
        volatile bool done;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            _url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                UnityHost.RequestStarted();
                Task.Run(() => Fetch(form));
            }
            else
                ReadFile(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url);
        }

        void ReadFile(string path)
        {
            try
            {
                _bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                _error = "Couldn't open file " + path;
            }
            done = true;
        }

        async Task Fetch(WWWForm form)
        {
            try
            {
                Uri uri = new Uri(_url);
                if (!uri.IsLoopback)
                    throw new HttpRequestException("Cannot connect to destination host " + uri.Host + " (the stand-in only reaches 127.0.0.1)");
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(uri, cancel.Token)
                    : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields), cancel.Token);
                _bytes = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                if (!response.IsSuccessStatusCode)
                    _error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                _error = e is OperationCanceledException && !cancel.IsCancellationRequested ? "Request timed out" : e.Message;
            }
            done = true;
            UnityHost.RequestFinished();
        }

        public override bool keepWaiting { get { return !done; } }

        public bool isDone { get { return done; } }

        public float progress { get { return done ? 1f : 0f; } }

        public string url { get { return _url; } }

        // null on success; a message on failure or a non-2xx status.
        public string error { get { return done ? _error : null; } }

        public byte[] bytes { get { return done ? _bytes : new byte[0]; } }

        public string text
        {
            get
            {
                if (!done) return "";
                using (StreamReader reader = new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true))
                    return reader.ReadToEnd();
            }
        }

        string FileName
        {
            get
            {
                string path = _url;
                int q = path.IndexOfAny(new[] { '?', '#' });
                if (q >= 0 && path.Contains("://")) path = path.Substring(0, q);
                return Path.GetFileName(path);
            }
        }

        // A blank bundle named after the file.
        public AssetBundle assetBundle
        {
            get
            {
                if (!done || _error != null) return null;
                AssetBundle bundle = new AssetBundle();
                bundle.name = FileName;
                return bundle;
            }
        }

        // A blank clip named after the file.
        public AudioClip GetAudioClipCompressed()
        {
            AudioClip clip = new AudioClip();
            clip.name = Path.GetFileNameWithoutExtension(FileName);
            return clip;
        }

        public void Dispose()
        {
            if (!done) cancel.Cancel();
        }

        // Form encoding of the UTF-8 bytes: letters, digits and "-_." stay, space becomes '+',
        // everything else %XX. null gives null.
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.')
                    sb.Append(c);
                else if (c == ' ')
                    sb.Append('+');
                else
                    sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
