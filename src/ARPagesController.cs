/*
 * Holds the page index the AR reader is showing and plays clips through the AudioSource that
 * RequireComponent keeps on the same object.
 */
using UnityEngine;

/// <summary>
/// AR阅读器的翻页控制：当前显示的页，以及在本物体的AudioSource上播放声音
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ARPagesController : SingletonMonoBehaviour<ARPagesController>
{
    /// <summary>
    /// 当前显示的页码（由阅读器翻页时设置）
    /// </summary>
    public int currPageIndex;

    /// <summary>
    /// 播放声音（如刚录好的录音），正在播放的被替换
    /// </summary>
    public void PlayAudio(AudioClip clip)
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.Play();
    }
}
