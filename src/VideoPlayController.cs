using BookReader;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class VideoPlayController : MonoBehaviour
{
    public string source;


    RawImage targetImage;
    VoidVideoPlayer vPlayer;
    // Use this for initialization
    void Start()
    {
        

        // Create a new VoidVideoPlayer component
        vPlayer = gameObject.AddComponent<VoidVideoPlayer>();
        string mbookID = GlobalVars.BookId;
        string finalPath = "file://" + Path.Combine(FileManager.PackagePath, string.Format("{0}/{1}", mbookID, source));
        DebugLogManager.DebugInfo("finalPath = " + finalPath);
        // Set the input video URL
        vPlayer.url = finalPath;

        // Check to start video playback as soon as it is ready
        vPlayer.playOnAwake = true;

        // Register an event to receive a call when the player is ready to play the video
        // (we will configure our RawImage surface within this event handler)
        vPlayer.AddEventListener(VoidAREvent.READY, OnReady);

        // Width is set to the screen width before playback starts.
        GetComponent<RectTransform>().SetWidth(Screen.width);
        // Since the target surface is a RawImage component, we must make sure that we
        // disable it until it has received event that VideoPlayer is ready to play media
        targetImage = GetComponent<RawImage>();
        // Kept hidden until READY so no empty texture is drawn.
        targetImage.enabled = false;
    }


    void OnReady(VoidAREvent evt)
    {
        Texture2D texture = vPlayer.texture;

        DebugLogManager.DebugInfo("Video play start  " + vPlayer.videoWidth + " , " + vPlayer.videoHeight +" Screen.width = "+Screen.width);
        // Resize the target texture to fit the video
        texture.Resize(vPlayer.videoWidth, vPlayer.videoHeight);
        // Assign the texture to the RawImage component
        targetImage.texture = texture;
        // Finally make the surface visible
        targetImage.enabled = true;

        //根据视频实际宽高比例最大显示
        GetComponent<AspectRatioFitter>().aspectRatio = (float)vPlayer.videoWidth / (float)vPlayer.videoHeight;
    }
}
