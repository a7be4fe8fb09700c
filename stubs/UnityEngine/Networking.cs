// Stand-in for Unity's web requests (UnityEngine.Networking): texture requests read local files (path or file:// uri).
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public string url;
        public string error { get; private set; }
        /// <summary>Set when the file could not be read.</summary>
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return false; } }
        internal Texture2D texture;

        public UnityWebRequest(string url) { this.url = url; }

        /// <summary>Reads the file at once; the returned operation is done.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            string path = url;
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(path.Substring(7));
            try
            {
                byte[] bytes = File.ReadAllBytes(path);
                int w, h;
                ImageSize(bytes, out w, out h);
                texture = new Texture2D(w, h, TextureFormat.RGBA32, false);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                isNetworkError = true;
                error = "Cannot connect to destination host";
            }
            return new UnityWebRequestAsyncOperation { isDone = true, progress = 1f };
        }

        public void Dispose() { }

        /// <summary>Width and height from a PNG or JPEG header; 8x8 for anything else.</summary>
        private static void ImageSize(byte[] b, out int w, out int h)
        {
            w = h = 8;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                return;
            }
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return;
            for (int i = 2; i + 9 < b.Length && b[i] == 0xFF;)
            {
                byte m = b[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    h = b[i + 5] << 8 | b[i + 6];
                    w = b[i + 7] << 8 | b[i + 8];
                    return;
                }
                i += 2 + (b[i + 2] << 8 | b[i + 3]);
            }
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri); }
    }

    public static class DownloadHandlerTexture
    {
        /// <summary>The texture read by the request (null if it failed).</summary>
        public static Texture2D GetContent(UnityWebRequest www) { return www.texture; }
    }
}
