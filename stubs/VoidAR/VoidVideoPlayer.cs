// Stand-in for the VoidAR SDK's video player (global namespace, as the SDK has it): it loads the
// url (a file or http through WWW), raises READY once it is loaded (the next frame) with the size from the
// setting STUB_VIDEO_SIZE (default 640x360), plays for STUB_VIDEO_SECONDS (default 10) of game time,
// then raises END. Nothing is decoded or drawn.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class VoidAREvent
{
    public const string READY = "ready";
    public const string END = "end";

    public string type { get; private set; }
    public VoidVideoPlayer target { get; private set; }

    public VoidAREvent(string type, VoidVideoPlayer target) { this.type = type; this.target = target; }
}

public class VoidVideoPlayer : MonoBehaviour
{
    readonly Dictionary<string, List<UnityAction<VoidAREvent>>> listeners = new Dictionary<string, List<UnityAction<VoidAREvent>>>();
    string loadedUrl;
    bool loading, ready, playing;
    float position;

    public string url { get; set; }
    public bool playOnAwake { get; set; }
    public Texture2D texture { get; private set; }
    public int videoWidth { get; private set; }
    public int videoHeight { get; private set; }
    public bool isPlaying { get { return playing; } }

    /// <summary>Seconds from STUB_VIDEO_SECONDS (default 10); 0 until READY.</summary>
    public float duration { get { return ready ? Seconds() : 0; } }

    /// <summary>The play position in seconds.</summary>
    public float time { get { return position; } set { position = Mathf.Clamp(value, 0, duration); } }

    static float Seconds()
    {
        float s;
        return float.TryParse(System.Environment.GetEnvironmentVariable("STUB_VIDEO_SECONDS"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s) ? s : 10f;
    }

    public void AddEventListener(string type, UnityAction<VoidAREvent> listener)
    {
        if (!listeners.ContainsKey(type)) listeners[type] = new List<UnityAction<VoidAREvent>>();
        listeners[type].Add(listener);
    }

    void Raise(string type)
    {
        Debug.Log("VoidVideoPlayer: " + type + " " + url);
        if (listeners.ContainsKey(type))
            foreach (UnityAction<VoidAREvent> l in listeners[type].ToArray()) l(new VoidAREvent(type, this));
    }

    /// <summary>Loads the url when it changed, else resumes.</summary>
    public void Play()
    {
        if (url != loadedUrl)
        {
            loadedUrl = url;
            ready = false;
            playing = false;
            position = 0;
            StopAllCoroutines();
            StartCoroutine(Load(url));
            return;
        }
        if (ready) playing = true;
    }

    public void Pause() { playing = false; }

    public void Stop()
    {
        playing = false;
        position = 0;
    }

    /// <summary>What the SDK's exit leaves: nothing loaded, so the next Play loads and reports READY.</summary>
    internal void Exit()
    {
        Stop();
        StopAllCoroutines();
        loading = ready = false;
        url = loadedUrl = null;
    }

    IEnumerator Load(string address)
    {
        loading = true;
        WWW www = new WWW(address);
        yield return www;
        loading = false;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("VoidVideoPlayer: can't load " + address + ": " + www.error);
            yield break;
        }
        string[] size = (System.Environment.GetEnvironmentVariable("STUB_VIDEO_SIZE") ?? "640x360").Split('x');
        videoWidth = int.Parse(size[0]);
        videoHeight = int.Parse(size[1]);
        texture = new Texture2D(videoWidth, videoHeight) { name = System.IO.Path.GetFileName(address) };
        ready = true;
        playing = true;
        Raise(VoidAREvent.READY);
    }

    void Update()
    {
        if (playOnAwake && url != null && loadedUrl == null && !loading) Play();
        if (!playing) return;
        position += Time.deltaTime;
        if (position >= Seconds())
        {
            position = Seconds();
            playing = false;
            Raise(VoidAREvent.END);
        }
    }
}

/// <summary>The SDK's entry object; only its helper is used.</summary>
public class VoidAR
{
    static readonly VoidAR instance = new VoidAR();

    public static VoidAR GetInstance() { return instance; }

    public VoidARHelper helper { get; } = new VoidARHelper();
}

public class VoidARHelper
{
    /// <summary>Releases the SDK's video surfaces: every player is left with nothing loaded.</summary>
    public void VideoPlayerExit()
    {
        Debug.Log("VoidAR: video player exit");
        foreach (GameObject go in Player.AllGameObjects())
            foreach (VoidVideoPlayer p in go.GetComponents<VoidVideoPlayer>()) p.Exit();
    }
}
