// Stand-in for an MP3 encoder: no package here encodes MP3, so this one writes the samples as a
// 16-bit PCM WAV file's bytes (the engine stand-in's AudioClip and WWW read those back).
using System;
using System.IO;
using System.Text;

public static class Mp3Encoder
{
    public static byte[] Encode(float[] samples, int channels, int frequency)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        int dataBytes = samples.Length * 2;
        w.Write(Encoding.ASCII.GetBytes("RIFF"));
        w.Write(36 + dataBytes);
        w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        w.Write(16);
        w.Write((short)1);
        w.Write((short)channels);
        w.Write(frequency);
        w.Write(frequency * channels * 2);
        w.Write((short)(channels * 2));
        w.Write((short)16);
        w.Write(Encoding.ASCII.GetBytes("data"));
        w.Write(dataBytes);
        foreach (float s in samples) w.Write((short)(Math.Max(-1f, Math.Min(1f, s)) * 32767));
        w.Flush();
        return ms.ToArray();
    }
}
