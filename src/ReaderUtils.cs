/*
 * Reads the clip's interleaved samples, trims trailing silence to a whole frame, and passes the
 * result to Mp3Encoder.Encode with the clip's channel count and sample rate.
 */
using UnityEngine;

/// <summary>
/// 阅读器工具方法
/// </summary>
public static class ReaderUtils
{
    /// <summary>
    /// 录音转MP3数据。麦克风录音的片段比录到的长，没录到的部分全是0，所以先去掉末尾的0；
    /// 整段都是0时分不出录到哪里，保留整段。编码交给Mp3Encoder（这里是stubs中的替身，写出的是WAV数据）。
    /// </summary>
    public static byte[] ConvertAudioClipToMp3(AudioClip clip)
    {
        float[] samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);

        int end = samples.Length;
        // Only samples that are exactly 0f count as unrecorded.
        while (end > 0 && samples[end - 1] == 0f)
        {
            end--;
        }
        if (end == 0)
        {
            end = samples.Length;
        }
        // 按整帧（每个声道各一个采样）截取
        int frames = (end + clip.channels - 1) / clip.channels;
        // With 2 channels and end at 7, frames is (7+1)/2 = 4, so 8 samples are copied and the
        // last frame keeps both channels.
        float[] recorded = new float[frames * clip.channels];
        System.Array.Copy(samples, recorded, recorded.Length);

        return Mp3Encoder.Encode(recorded, clip.channels, clip.frequency);
    }
}
