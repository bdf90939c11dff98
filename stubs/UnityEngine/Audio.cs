// Stand-ins for Unity's audio: AudioClip (length from a WAV header or an MP3 frame header, samples
// kept), AudioSource (plays in game time: isPlaying until the clip's length has passed), Microphone
// (a silent clip of the asked length) and AudioSettings.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN, ACC, AIFF, MOD, MPEG, OGGVORBIS, S3M, WAV, XM, XMA, VAG, AUDIOQUEUE }

    public sealed class AudioClip : Object
    {
        float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name, samples = lengthSamples, channels = channels, frequency = frequency,
                length = frequency > 0 ? (float)lengthSamples / frequency : 0, data = new float[lengthSamples * channels]
            };
        }

        /// <summary>
        /// Reads stop at the clip's end, leaving the rest of the buffer unchanged, where Unity
        /// wraps around to the clip's start.
        /// </summary>
        public bool GetData(float[] buffer, int offsetSamples)
        {
            Array.Copy(data, offsetSamples * channels, buffer, 0, Math.Min(buffer.Length, Math.Max(0, data.Length - offsetSamples * channels)));
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            Array.Copy(buffer, 0, data, offsetSamples * channels, Math.Min(buffer.Length, Math.Max(0, data.Length - offsetSamples * channels)));
            return true;
        }

        /// <summary>A clip from a WAV or MP3 file's bytes (length from its header), or null.</summary>
        internal static AudioClip FromBytes(byte[] b, string name)
        {
            if (b.Length > 44 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
            {
                int ch = 1, rate = 44100, bits = 16, pos = 12;
                while (pos + 8 <= b.Length)
                {
                    string id = Encoding.ASCII.GetString(b, pos, 4);
                    int size = BitConverter.ToInt32(b, pos + 4);
                    if (id == "fmt ")
                    {
                        ch = BitConverter.ToInt16(b, pos + 10);
                        rate = BitConverter.ToInt32(b, pos + 12);
                        bits = BitConverter.ToInt16(b, pos + 22);
                    }
                    else if (id == "data")
                    {
                        int count = Math.Min(size, b.Length - pos - 8) / (bits / 8) / Math.Max(ch, 1);
                        AudioClip clip = Create(name, count, ch, rate, false);
                        // Only 16-bit samples are decoded; other bit depths give a silent clip of
                        // the right length, where Unity decodes them.
                        if (bits == 16)
                            for (int i = 0; i < count * ch; i++) clip.data[i] = BitConverter.ToInt16(b, pos + 8 + i * 2) / 32768f;
                        return clip;
                    }
                    pos += 8 + size + (size & 1);
                }
                return null;
            }
            // MP3 clips are silent mono at 44100 Hz, with a length estimated from the first
            // frame's bitrate; Unity decodes the real audio.
            float seconds = Mp3Seconds(b);
            return seconds > 0 ? Create(name, (int)(seconds * 44100), 1, 44100, false) : null;
        }

        static readonly int[] Mpeg1L3 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 0 };
        static readonly int[] Mpeg2L3 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160, 0 };

        /// <summary>The length of a constant-bitrate MP3 from its first frame header (after an ID3 tag).</summary>
        static float Mp3Seconds(byte[] b)
        {
            int pos = 0;
            if (b.Length > 10 && b[0] == 'I' && b[1] == 'D' && b[2] == '3')
                pos = 10 + ((b[6] & 0x7F) << 21 | (b[7] & 0x7F) << 14 | (b[8] & 0x7F) << 7 | (b[9] & 0x7F));
            for (; pos + 4 < b.Length; pos++)
            {
                if (b[pos] != 0xFF || (b[pos + 1] & 0xE0) != 0xE0) continue;
                bool mpeg1 = (b[pos + 1] & 0x18) == 0x18;
                int kbps = (mpeg1 ? Mpeg1L3 : Mpeg2L3)[b[pos + 2] >> 4];
                if (kbps == 0 || (b[pos + 2] & 0x0C) == 0x0C) continue;
                return (b.Length - pos) * 8f / (kbps * 1000f);
            }
            return 0;
        }
    }

    public class AudioSource : Behaviour
    {
        float startedAt, pausedAt = -1;
        bool playing;

        AudioClip current;

        /// <summary>Another clip stops what was playing or paused.</summary>
        public AudioClip clip { get { return current; } set { if (value != current) { playing = false; pausedAt = -1; } current = value; } }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }

        /// <summary>True until the clip's length has passed in game time (always while looping).</summary>
        public bool isPlaying
        {
            get { return playing && pausedAt < 0 && clip != null && (loop || Time.time - startedAt < clip.length); }
        }

        public float time
        {
            get { float t = (pausedAt >= 0 ? pausedAt : Time.time) - startedAt; return clip == null ? 0 : loop && clip.length > 0 ? t % clip.length : Math.Min(t, clip.length); }
            set { startedAt = (pausedAt >= 0 ? pausedAt : Time.time) - value; }
        }

        /// <summary>On a paused source Play goes on from where it was paused.</summary>
        public void Play()
        {
            if (playing && pausedAt >= 0) startedAt += Time.time - pausedAt;
            else startedAt = Time.time;
            playing = true;
            pausedAt = -1;
            // Play also writes a console line, which Unity's AudioSource does not.
            Debug.Log("AudioSource: play " + (clip != null ? clip.name : "(no clip)"));
        }

        public void Stop() { playing = false; pausedAt = -1; }

        public void Pause() { if (playing && pausedAt < 0) pausedAt = Time.time; }


    }

    public static class AudioSettings
    {
        /// <summary>
        /// Fixed at 44100 here; Unity reports the output device's rate.
        /// </summary>
        public static int outputSampleRate { get { return 44100; } }
    }

    /// <summary>A stand-in microphone: it records silence.</summary>
    public static class Microphone
    {
        static string recordingDevice;
        static float startedAt;
        static AudioClip recording;

        public static string[] devices { get { return new[] { "Stub Microphone" }; } }

        /// <summary>
        /// The loop flag is ignored: GetPosition stops at the last sample, where a looping
        /// recording in Unity wraps back to zero.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recordingDevice = deviceName ?? devices[0];
            startedAt = Time.time;
            recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            return recording;
        }

        public static void End(string deviceName) { recordingDevice = null; }

        public static bool IsRecording(string deviceName) { return recordingDevice != null; }

        public static int GetPosition(string deviceName)
        {
            if (recording == null) return 0;
            return Math.Min(recording.samples, (int)((Time.time - startedAt) * recording.frequency));
        }
    }
}
