// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm. A real HTTP request (GET, or POST of the form as
// application/x-www-form-urlencoded) runs on a background task; a coroutine yielding the WWW waits until isDone.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result;
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] body = new byte[0];
        string err;
        public string url { get; }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Task.Run(async () =>
            {
                try
                {
                    using var r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    var b = await r.Content.ReadAsByteArrayAsync();
                    if (r.IsSuccessStatusCode) body = b;
                    else err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
            });
        }

        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error => isDone ? err : null;
        public byte[] bytes => isDone ? body : new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        /// <summary>
        /// Empty in this stub, so disposing neither stops the background request nor releases
        /// anything, unlike Unity, whose Dispose aborts a download still in progress.
        /// </summary>
        public void Dispose() { }
    }
}
