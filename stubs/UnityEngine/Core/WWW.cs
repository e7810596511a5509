// Stand-in for the Unity engine (UnityEngine): WWW over local files (a path or a file:// address). The file
// is read at once, so the request is done when made; a missing file sets error.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_path;
        readonly byte[] m_bytes;

        public WWW(string url)
        {
            this.url = url;
            m_path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring("file://".Length) : url;
            if (File.Exists(m_path))
                m_bytes = File.ReadAllBytes(m_path);
            else
                error = "Couldn't open file " + m_path;
        }

        public string url { get; }
        public string error { get; }
        public bool isDone => true;
        public float progress => 1f;
        public override bool keepWaiting => !isDone;

        public byte[] bytes => m_bytes ?? Array.Empty<byte>();

        public string text
        {
            get
            {
                using var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true);
                return reader.ReadToEnd();
            }
        }

        public Texture2D texture => MakeTexture(false);
        public Texture2D textureNonReadable => MakeTexture(true);

        Texture2D MakeTexture(bool nonReadable)
        {
            var t = new Texture2D(2, 2);
            t.LoadImage(bytes, nonReadable);
            t.name = Path.GetFileNameWithoutExtension(m_path);
            return t;
        }

        public void Dispose() { }
    }
}
