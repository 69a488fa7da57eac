// Stand-in for the Unity engine (UnityEngine.Networking, and WWWForm in UnityEngine): web
// requests made for real with HttpClient (10 s timeout). Send starts the request on a task and
// returns an AsyncOperation that isDone once it has finished, so a coroutine can yield it.
// isError means no answer came (network failure or timeout); an HTTP error status is only a
// responseCode, as in Unity.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Sent as application/x-www-form-urlencoded.
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private readonly string m_Url;
        private readonly WWWForm m_Form;
        private Task m_Task;
        // Written by the task before it completes; read once it has.
        private long m_ResponseCode;
        private string m_Error;

        private UnityWebRequest(string url, WWWForm form)
        {
            m_Url = url;
            m_Form = form;
            downloadHandler = new DownloadHandler();
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, formData);
        }

        public DownloadHandler downloadHandler { get; set; }

        public AsyncOperation Send()
        {
            m_Task = Task.Run(Run);
            return new WebRequestOperation(m_Task);
        }

        private async Task Run()
        {
            try
            {
                using (FormUrlEncodedContent content = new FormUrlEncodedContent(m_Form != null ? m_Form.m_Fields : new List<KeyValuePair<string, string>>()))
                using (HttpResponseMessage response = await s_Client.PostAsync(m_Url, content).ConfigureAwait(false))
                {
                    m_ResponseCode = (long)response.StatusCode;
                    downloadHandler.m_Text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
            catch (TaskCanceledException)
            {
                m_Error = "Request timeout";
            }
            catch (Exception e)
            {
                m_Error = "Cannot connect to destination host: " + e.Message;
            }
        }

        private bool Done
        {
            get { return m_Task != null && m_Task.IsCompleted; }
        }

        public bool isError
        {
            get { return Done && m_Error != null; }
        }

        public long responseCode
        {
            get { return Done ? m_ResponseCode : 0; }
        }

        public string error
        {
            get { return Done ? m_Error : null; }
        }

        private sealed class WebRequestOperation : AsyncOperation
        {
            private readonly Task m_Task;

            public WebRequestOperation(Task task)
            {
                m_Task = task;
            }

            public override bool isDone
            {
                get { return m_Task.IsCompleted; }
            }

            public override float progress
            {
                get { return m_Task.IsCompleted ? 1f : 0f; }
            }
        }
    }

    public class DownloadHandler
    {
        internal string m_Text;

        // The body of the answer (null until it has come).
        public string text
        {
            get { return m_Text; }
        }
    }
}
