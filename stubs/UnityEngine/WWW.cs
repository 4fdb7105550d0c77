// Stand-in for the Unity engine (UnityEngine.WWW, WWWForm): a download or form post over HTTP(S), or
// a file read from disk (file:// or a plain path), run in the background; a coroutine that yields
// it waits until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityStandIn;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW : IWait
    {
        static readonly HttpClient client = new HttpClient();

        readonly Task task;
        byte[] m_Bytes;
        string m_Error;

        public WWW(string url) : this(url, null) { }

        // With a form, the fields are posted as application/x-www-form-urlencoded.
        public WWW(string url, WWWForm form)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("http://") || url.StartsWith("https://"))
                    {
                        HttpResponseMessage response = form == null ? await client.GetAsync(url)
                            : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                        m_Bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                    else
                        m_Bytes = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
                }
                catch (Exception e)
                {
                    m_Error = e.Message;
                }
            });
        }

        public bool isDone { get { return task.IsCompleted; } }
        // Null while running and after a success.
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        bool IWait.keepWaiting { get { return !isDone; } }
    }
}
