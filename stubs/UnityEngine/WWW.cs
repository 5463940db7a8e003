// Stand-in for UnityEngine.WWW and WWWForm: a real HTTP GET (POST with a form) through System.Net.Http to the
// address the code passes; "file://" addresses read the local file, "jar:file://...!/assets/<file>" (a file packed
// in the Android application) the file under streamingAssetsPath. A coroutine waits on it until it is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        internal HttpContent ToContent() { return new FormUrlEncodedContent(m_Fields); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();

        readonly Task m_Task;
        byte[] m_Bytes;
        string m_Error;

        public string url { get; private set; }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            m_Task = Task.Run(() => Fetch(form));
        }

        async Task Fetch(WWWForm form)
        {
            try
            {
                // On Android "jar:file://<dataPath>!/assets/<file>" is a file packed in the application: here, under streamingAssetsPath.
                int packed = url != null && url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase) ? url.IndexOf("!/assets/", StringComparison.Ordinal) : -1;
                if (packed >= 0)
                {
                    m_Bytes = File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, url.Substring(packed + "!/assets/".Length)));
                    return;
                }
                if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    m_Bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                    return;
                }
                HttpResponseMessage response = form == null
                    ? await s_Client.GetAsync(url).ConfigureAwait(false)
                    : await s_Client.PostAsync(url, form.ToContent()).ConfigureAwait(false);
                using (response)
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return;
                    }
                    m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                m_Error = e.GetBaseException().Message;
            }
        }

        public bool isDone { get { return m_Task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }

        /// <summary>Null while loading or when the load worked; else what went wrong.</summary>
        public string error { get { return isDone ? m_Error : null; } }

        public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        /// <summary>A texture the size of the downloaded image; null when the data is no PNG/JPEG image.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                return tex.LoadImage(bytes) ? tex : null;
            }
        }

        /// <summary>A bundle of the downloaded data (whose assets are found as in AssetBundle); null when nothing was loaded.</summary>
        public AssetBundle assetBundle
        {
            get { return isDone && m_Bytes != null ? new AssetBundle(url) : null; }
        }

        public void Dispose() { }

        /// <summary>A coroutine that yields this object waits until the load is done.</summary>
        public override bool keepWaiting { get { return !isDone; } }
    }
}

namespace UnityEngine.Networking
{
    // Stand-in for UnityEngine.Networking.UnityWebRequest: a GET through WWW.
    public class UnityWebRequest
    {
        WWW m_Load;

        public string url { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public IEnumerator SendWebRequest()
        {
            m_Load = new WWW(url);
            return m_Load;
        }

        public bool isDone { get { return m_Load != null && m_Load.isDone; } }
        public string error { get { return m_Load != null ? m_Load.error : null; } }
    }
}
