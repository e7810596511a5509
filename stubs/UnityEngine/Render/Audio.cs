// Stand-in for the Unity engine (UnityEngine): AudioClip and AudioSource without sound. A clip knows its name and
// length (read from a WAV header); a source is playing until its clip's length has passed (counted in frames, so
// unscaled time), or until Stop for a looping one. What starts to play is printed as "[audio] play <clip name>";
// a muted source plays silently and prints nothing. A disabled or inactive source does not play, as in Unity.
using System;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        AudioClip() { }

        /// <summary>
        /// Stand-in-only factory for Resources: a clip named <paramref name="name"/> from a RIFF/WAVE file's bytes
        /// (PCM header and data size read; the samples themselves are not kept). Null when the bytes are no WAV.
        /// </summary>
        public static AudioClip FromWav(string name, byte[] bytes)
        {
            if (bytes == null || bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" ||
                Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
                return null;
            int channels = 0, rate = 0, bits = 0, dataSize = -1;
            for (int pos = 12; pos + 8 <= bytes.Length;)
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                if (size < 0) break;
                if (id == "fmt " && pos + 24 <= bytes.Length)
                {
                    channels = BitConverter.ToInt16(bytes, pos + 10);
                    rate = BitConverter.ToInt32(bytes, pos + 12);
                    bits = BitConverter.ToInt16(bytes, pos + 22);
                }
                else if (id == "data")
                {
                    dataSize = Math.Min(size, bytes.Length - pos - 8);
                    break;
                }
                pos += 8 + size + (size & 1);
            }
            if (channels <= 0 || rate <= 0 || bits <= 0 || dataSize < 0)
                return null;
            int count = dataSize / (channels * Math.Max(1, bits / 8));
            return new AudioClip { name = name, length = (float)count / rate };
        }
    }

    public class AudioSource : Behaviour
    {
        int _startFrame = -1;
        int _playId;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }

        static int Frames(float seconds) => (int)Math.Ceiling(seconds / Engine.FrameTime - 1e-4);

        /// <summary>True from Play (or PlayDelayed, its delay included) until the clip has run out; a looping clip until Stop.</summary>
        public bool isPlaying
        {
            get
            {
                if (_startFrame < 0 || clip == null)
                    return false;
                return loop || Engine.frameCount - _startFrame < Frames(clip.length);
            }
        }

        public void Play() => PlayDelayed(0f);

        /// <summary>Starts after delay seconds; the print comes when it starts.</summary>
        public void PlayDelayed(float delay)
        {
            int id = ++_playId;
            _startFrame = -1;
            if (clip == null || !isActiveAndEnabled)
                return;
            if (delay <= 0f)
            {
                _startFrame = Engine.frameCount;
                Announce(clip);
                return;
            }
            _startFrame = Engine.frameCount + Frames(delay);
            Engine.Schedule(delay, () =>
            {
                if (this != null && _playId == id && clip != null)
                    Announce(clip);
            });
        }

        public void Stop()
        {
            _playId++;
            _startFrame = -1;
        }

        void Announce(AudioClip c)
        {
            if (!mute)
                Console.Out.WriteLine("[audio] play " + c.name);
        }
    }
}
