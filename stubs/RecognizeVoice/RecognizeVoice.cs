// Stand-in for the phone's speech recorder and scorer (the native RecognizeVoice bridge): it records
// through the Microphone stand-in to a WAV file, answers its callback on the next frame with the
// score the setting STUB_VOICE_SCORE gives (the tester's "voice"; without it, 0), saves a named
// recording as <persistentDataPath>/DubbingMp3/<videoId>/<section>.mp3 (through the MP3 encoder
// stand-in), and plays a recording for its length before calling PlayAudioCallBack on the object
// named after the path.
using System.Collections;
using System.IO;
using UnityEngine;

public class RecognizeVoice : MonoBehaviour
{
    static RecognizeVoice instance;
    AudioClip recording;
    byte[] lastRecording;
    Coroutine playing;

    public System.Action<int, string> callback;

    public static RecognizeVoice Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<RecognizeVoice>() ?? new GameObject("RecognizeVoice").AddComponent<RecognizeVoice>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    static string Folder { get { return Path.Combine(Application.persistentDataPath, "DubbingMp3"); } }

    public void GetAudioPermission() { Debug.Log("RecognizeVoice: microphone permission granted"); }

    /// <summary>Starts recording the sentence in answer (mode and timeout as the native side takes them).</summary>
    public void StarRecord(int mode, string answer, float timeout)
    {
        Debug.Log("RecognizeVoice: record \"" + answer + "\"");
        recording = Microphone.Start(null, false, 60, 16000);
    }

    /// <summary>Stops recording, keeps it as WAV and answers the callback with the score.</summary>
    public void StopRrecord()
    {
        if (!Microphone.IsRecording(null) || recording == null) return;
        int count = Microphone.GetPosition(null);
        Microphone.End(null);
        var samples = new float[count];
        recording.GetData(samples, 0);
        lastRecording = Mp3Encoder.Encode(samples, 1, recording.frequency);
        Directory.CreateDirectory(Folder);
        File.WriteAllBytes(Path.Combine(Folder, "record.wav"), lastRecording);
        string score = System.Environment.GetEnvironmentVariable("STUB_VOICE_SCORE");
        StartCoroutine(Answer(string.IsNullOrEmpty(score) ? "0" : score));
    }

    IEnumerator Answer(string score)
    {
        yield return null;
        Debug.Log("RecognizeVoice: score " + score);
        if (callback != null) callback(0, score);
    }

    /// <summary>Saves the last recording under the name "videoId_section".</summary>
    public void GetAudioName(string name)
    {
        if (lastRecording == null) return;
        string[] parts = name.Split('_');
        string path = Path.Combine(Folder, parts[0], parts[parts.Length - 1] + ".mp3");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, lastRecording);
        Debug.Log("RecognizeVoice: saved " + path);
    }

    /// <summary>Plays "path:objectName", then calls PlayAudioCallBack on that object.</summary>
    public void StartPlay(string url)
    {
        int colon = url.LastIndexOf(':');
        string path = url.Substring(0, colon), target = url.Substring(colon + 1);
        Debug.Log("RecognizeVoice: play " + path);
        StopPlay();
        playing = StartCoroutine(Play(path, target));
    }

    IEnumerator Play(string path, string target)
    {
        WWW www = new WWW("file://" + path);
        yield return www;
        yield return new WaitForSeconds(www.GetAudioClip().length);
        playing = null;
        Debug.Log("RecognizeVoice: played " + path);
        GameObject go = GameObject.Find(target);
        if (go != null) go.SendMessage("PlayAudioCallBack");
    }

    public void StopPlay()
    {
        if (playing != null) { StopCoroutine(playing); Debug.Log("RecognizeVoice: playback stopped"); }
        playing = null;
    }

    /// <summary>The native side would hand the finished recordings' path back; here it only says so.</summary>
    public void NeedAudioPath() { Debug.Log("RecognizeVoice: recordings are in " + Folder); }
}
