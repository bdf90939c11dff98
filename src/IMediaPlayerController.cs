/// <summary>
/// 媒体播放器控制接口：播放状态、总时长、播放位置（秒）与播放暂停
/// </summary>
public interface IMediaPlayerController
{
    /// <summary>
    /// 是否正在播放
    /// </summary>
    bool isPlaying { get; }

    /// <summary>
    /// 总时长（秒），未加载完时为0
    /// </summary>
    float Duration { get; }

    /// <summary>
    /// 当前播放位置（秒），设置即跳转
    /// </summary>
    float Seek { get; set; }

    void Play();

    void Pause();
}
