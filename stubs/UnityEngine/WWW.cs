// Stand-in for UnityEngine.WWW and WWWForm: the request goes out through HttpClient in the background (with no
// network it ends in its error); a coroutine that yields it waits until it is done. The setting WWW_HOSTS, like a
// hosts file, sends an address to another: "FROM=TO …" puts TO in place of an address's start FROM, e.g.
// WWW_HOSTS="https://redeem.example/=http://127.0.0.1:8123/" for the stand-in redeem server on this machine.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient();

        private volatile bool done;

        public WWW(string url) : this(url, (HttpContent)null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields), null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, new ByteArrayContent(postData), null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, new ByteArrayContent(postData), headers)
        {
        }

        private WWW(string url, HttpContent content, Dictionary<string, string> headers)
        {
            Task.Run(() => Send(Mapped(url), content, headers));
        }

        private static string Mapped(string url)
        {
            foreach (string pair in (Environment.GetEnvironmentVariable("WWW_HOSTS") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                int split = pair.IndexOf('=');
                if (split > 0 && url.StartsWith(pair.Substring(0, split)))
                {
                    return pair.Substring(split + 1) + url.Substring(split);
                }
            }
            return url;
        }

        public bool isDone => done;

        public string error { get; private set; }

        public string text { get; private set; } = "";

        public override bool keepWaiting => !done;

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        private async Task Send(string url, HttpContent content, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = content };
                foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    {
                        content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using HttpResponseMessage response = await client.SendAsync(request);
                string body = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    text = body;
                }
                else
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }
    }
}
