/*
 * Adapts a VoidVideoPlayer to IMediaPlayerController by forwarding each member to the wrapped
 * player. Seek reads and writes the player's time.
 */
namespace BookReader.PlayVideo
{
    /// <summary>
    /// VoidAR视频播放器的控制：把播放器包装成IMediaPlayerController
    /// </summary>
    public class VideoPlayerController : IMediaPlayerController
    {
        private VoidVideoPlayer player;

        /// <summary>
        /// The player is stored as given, so a null player fails only when a member is first used.
        /// </summary>
        public VideoPlayerController(VoidVideoPlayer player)
        {
            this.player = player;
        }

        public bool isPlaying
        {
            get { return player.isPlaying; }
        }

        public float Duration
        {
            get { return player.duration; }
        }

        public float Seek
        {
            get { return player.time; }
            set { player.time = value; }
        }

        public void Play()
        {
            player.Play();
        }

        public void Pause()
        {
            player.Pause();
        }
    }
}
