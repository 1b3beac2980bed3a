// Stand-in for Unity's plain engine types (Unity does not run here): art, animation, particles, physics, camera and
// timeline types with no behaviour beyond the members the game calls, and WWW, a real HTTP GET limited to this
// machine (these machines have no network; no run may reach an address that the code names).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>A PNG of the texture's size; the art is blank, so every pixel is clear.</summary>
        public byte[] EncodeToPNG()
        {
            var rows = new System.IO.MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(rows, System.IO.Compression.CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++) z.Write(new byte[1 + 4 * width]);
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            void Chunk(string type, byte[] data)
            {
                byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
                png.Write(BigEndian((uint)data.Length));
                png.Write(body);
                png.Write(BigEndian(Crc(body)));
            }
            Chunk("IHDR", BigEndian((uint)width).Concat(BigEndian((uint)height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk("IDAT", rows.ToArray());
            Chunk("IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static uint Crc(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }

    /// <summary>Form data for a web request: text fields and files.</summary>
    public class WWWForm
    {
        public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public readonly Dictionary<string, byte[]> binary = new Dictionary<string, byte[]>();
        /// <summary>
        /// A repeated field name replaces the earlier value in this stub, whereas Unity's form
        /// keeps every field added under the same name.
        /// </summary>
        public void AddField(string fieldName, string value) => fields[fieldName] = value;
        /// <summary>
        /// The file name and MIME type are ignored here, while Unity sends them with the file in a
        /// multipart body.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) => binary[fieldName] = contents;
    }

    public class SpriteRenderer : Component { public Color color = Color.white; }

    public class Camera : Behaviour { }

    public class Collider : Component { }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = "trigger";
    }

    public class ParticleSystem : Component
    {
        public int plays, emitted;
        public void Play() => plays++;
        public void Emit(int count) => emitted += count;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip lastPlayed;
        public void PlayOneShot(AudioClip clip) => lastPlayed = clip;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Returns the rect unchanged; Unity snaps it to whole screen pixels for the canvas.
        /// </summary>
        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) => rectTransform.rect;
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        internal static int inFlight;
        volatile bool done;

        public string url { get; }
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public override bool keepWaiting => !done;

        public WWW(string url)
        {
            this.url = url;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !uri.IsLoopback)
            {
                error = "Cannot resolve destination host";
                done = true;
                return;
            }
            Interlocked.Increment(ref inFlight);
            client.GetAsync(uri).ContinueWith(t =>
            {
                if (t.IsFaulted || t.IsCanceled) error = t.Exception?.GetBaseException().Message ?? "Request timeout";
                else
                {
                    text = t.Result.Content.ReadAsStringAsync().Result;
                    if (!t.Result.IsSuccessStatusCode) error = (int)t.Result.StatusCode + " " + t.Result.ReasonPhrase;
                }
                Interlocked.Decrement(ref inFlight);
                done = true;
            });
        }
    }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        public bool playing;
        /// <summary>
        /// Only clears a flag and logs the call; Unity stops the timeline graph and logs nothing.
        /// </summary>
        public void Stop() { playing = false; Debug.Log("PlayableDirector.Stop"); }
    }
}
