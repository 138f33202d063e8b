// Stand-in for Unity's WWW and WWWForm (HTTP and file:// fetched in the background) and UNET's
// MessageBase, NetworkWriter and NetworkReader (a ushort length before each byte array).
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
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        /// <summary>The fields, URL-encoded as a form body.</summary>
        public byte[] data
        {
            get
            {
                var parts = m_fields.ConvertAll(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""));
                return Encoding.UTF8.GetBytes(string.Join("&", parts));
            }
        }
    }

    /// <summary>Fetches the URL on a background task. A request that answers within 2 s takes one frame: from the
    /// next frame on, isDone waits for the task, so results do not hang on how fast frames run. Beyond that, frames
    /// are held back to real time while it runs (as a device's would pass), so a caller's timeout can run out.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly int m_startFrame = Engine.s_frame;
        readonly float m_startTime = Time.realtimeSinceStartup;
        readonly System.Diagnostics.Stopwatch m_clock = System.Diagnostics.Stopwatch.StartNew();
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        readonly Task m_task;
        byte[] m_bytes;
        string m_error;

        public WWW(string url) : this(url, (byte[])null) { }

        public WWW(string url, WWWForm form) : this(url, form.data) { }

        WWW(string url, byte[] post)
        {
            m_task = Task.Run(() => Fetch(url, post));
        }

        async Task Fetch(string url, byte[] post)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                    return;
                }
                HttpResponseMessage response;
                if (post != null)
                {
                    var content = new ByteArrayContent(post);
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    response = await s_client.PostAsync(url, content, m_cancel.Token);
                }
                else response = await s_client.GetAsync(url, m_cancel.Token);
                m_bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
        }

        public bool isDone
        {
            get
            {
                if (!m_task.IsCompleted && Engine.s_frame > m_startFrame)
                    m_task.Wait(TimeSpan.FromSeconds(Math.Max(0, 2 + Time.realtimeSinceStartup - m_startTime - m_clock.Elapsed.TotalSeconds)));
                return m_task.IsCompleted;
            }
        }

        public override bool keepWaiting => !isDone;
        public string error => isDone ? m_error : null;
        public byte[] bytes => isDone ? m_bytes ?? new byte[0] : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        /// <summary>A new texture of the downloaded image's size each time, as in Unity.</summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);

        public void Dispose() => m_cancel.Cancel();
    }
}

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        readonly MemoryStream m_stream = new MemoryStream();

        /// <summary>Writes the length as a ushort, then the bytes (null writes length 0).</summary>
        public void WriteBytesFull(byte[] buffer)
        {
            int n = buffer?.Length ?? 0;
            if (n > ushort.MaxValue) throw new ArgumentException("NetworkWriter WriteBytesFull: buffer is too large (" + n + ") bytes.");
            m_stream.WriteByte((byte)(n & 0xFF));
            m_stream.WriteByte((byte)(n >> 8));
            if (n > 0) m_stream.Write(buffer, 0, n);
        }

        public byte[] ToArray() => m_stream.ToArray();
    }

    public class NetworkReader
    {
        readonly byte[] m_buffer;
        int m_pos;

        public NetworkReader(byte[] buffer) { m_buffer = buffer; }

        /// <summary>Reads what WriteBytesFull wrote: a ushort length, then that many bytes (length 0 gives null).</summary>
        public byte[] ReadBytesAndSize()
        {
            if (m_pos + 2 > m_buffer.Length) throw new IndexOutOfRangeException("NetworkReader: no length to read.");
            int n = m_buffer[m_pos] | m_buffer[m_pos + 1] << 8;
            m_pos += 2;
            if (n == 0) return null;
            if (m_pos + n > m_buffer.Length) throw new IndexOutOfRangeException("NetworkReader: " + n + " bytes announced, " + (m_buffer.Length - m_pos) + " left.");
            var result = new byte[n];
            Array.Copy(m_buffer, m_pos, result, 0, n);
            m_pos += n;
            return result;
        }
    }

    public abstract class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer) { }
        public virtual void Deserialize(NetworkReader reader) { }
    }
}
