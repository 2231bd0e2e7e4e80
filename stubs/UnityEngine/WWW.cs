// Stand-in for Unity's WWW and WWWForm: a real HTTP request to the URL (a POST for a form, or for
// bytes with headers), done when it is made, so `yield return www` resumes on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        internal string Encoded()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var f in fields)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
            }
            return sb.ToString();
        }
    }

    public class WWW : YieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url, WWWForm form)
        {
            HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, url);
            req.Content = new StringContent(form.Encoded(), Encoding.UTF8, "application/x-www-form-urlencoded");
            Send(req);
        }
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) req.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (DictionaryEntry h in headers)
                {
                    string k = h.Key.ToString(), v = h.Value.ToString();
                    if (k.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (req.Content != null) req.Content.Headers.TryAddWithoutValidation(k, v);
                    }
                    else if (k.Equals("Expect", StringComparison.OrdinalIgnoreCase)) req.Headers.ExpectContinue = true;
                    else req.Headers.TryAddWithoutValidation(k, v);
                }
            Send(req);
        }

        void Send(HttpRequestMessage req)
        {
            try
            {
                // The request blocks the constructor until the reply arrives or the 30-second
                // timeout passes, unlike Unity's WWW, which downloads in the background.
                using (HttpResponseMessage resp = client.Send(req))
                {
                    m_Bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public string error { get { return m_Error; } }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        /// <summary>
        /// Does nothing in this stub, while Unity's Dispose aborts a download still in progress and
        /// frees it.
        /// </summary>
        public void Dispose() { }
    }
}
