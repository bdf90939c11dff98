/*
 * Records one spoken page of the book being read. Init opens the recording panel and routes its
 * Start, Stop, Share and Delete commands here. Start begins a looping microphone capture. Stop
 * trims the capture to the recorded samples, writes it as an MP3 under the book and current page,
 * plays it back and, when the network is available, uploads it. A successful upload marks the page
 * complete, keeps the returned share link and shows the share option once every page is recorded.
 * step becomes 2 after a stop and 0 on Delete or Reset.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using System.Collections.Specialized;
using UnityEngine;

/// <summary>
/// 配音管理
/// </summary>
public class DubbingManager : Singleton<DubbingManager>
{
    /// <summary>
    /// WXShare passes 0 to ShareURL when this is false and 1 when it is true.
    /// </summary>
    public bool IsFriend = false;
    /// <summary>
    /// Read only on a repeat Init, to choose between the view's OnClickDubbing and Init.
    /// </summary>
    public bool IsRecordMode = false;
    /// <summary>
    /// 录音频率
    /// </summary>
    int frequency = 44100;
    /// <summary>
    /// Holds the live 100-second capture while recording and, after StopRrecord, the trimmed copy
    /// that is saved, uploaded and played.
    /// </summary>
    AudioClip clip;
    int step = 0 ;
    RecordingView recordView;
    /// <summary>
    /// Set from the "info" field of the last accepted upload; until one succeeds it is null and
    /// WXShare sends that.
    /// </summary>
    string shareURL;
    public bool IsInit =false;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // The first call, or the first after the panel went with its scene, opens the panel and
        // wires the command callback; later calls show the same view again.
        if (!IsInit || recordView == null)
        {
            PanelManager.Instance.OpenPanel(UIPanelType.RecordingPanel);
            recordView = ResManager.GetInstance().GetCompentForID<RecordingView>(UIPanelType.RecordingPanel);
            recordView.Init();
            // The callback is wired only on this path; a repeat call reuses the view with the
            // callback it already has.
            recordView.callback = (command) =>
            {
                DebugLogManager.DebugInfo("view command = " + command);
                if (command == ReaderCommandEnum.Start)
                {
                    StarRecord();
                }
                else if (command == ReaderCommandEnum.Stop)
                {
                    StopRrecord();
                }
                else if (command == ReaderCommandEnum.Share)
                {
                    WXShare();
                }
                else if (command == ReaderCommandEnum.Delete)
                {
                    // Delete resets step before removing the file for the page currently shown.
                    step = 0;
                    DeleteMp3();
                }
            };
            IsInit = true;
        }
        else
        {
            // Repeat calls reopen the same panel and choose the view's entry point by
            // IsRecordMode.
            PanelManager.Instance.OpenPanel(UIPanelType.RecordingPanel);
            if (IsRecordMode)
            {
                recordView.OnClickDubbing();
            }
            else
            {
                recordView.Init();
            }
        }
    }

    public void Reset()
    {
        step = 0;
    }

    public void OnStop()
    {
        DebugLogManager.DebugInfo("AudioRecord OnStop");
        PanelManager.Instance.ClosePanel(UIPanelType.RecordingPanel);
    }

    /// <summary>
    /// 开始录音
    /// </summary>
    void StarRecord()
    {
        recordView.PlayVoiceEnd();
        // Records from the first device into a 100-second looping clip at the output sample rate;
        // an empty device list makes the index throw.
        clip = Microphone.Start(Microphone.devices[0], true, 100, AudioSettings.outputSampleRate);
    }

    /// <summary>
    /// 结束录音
    /// </summary>
    void StopRrecord()
    {
        float time;
        // Read before Microphone.End stops the capture; null selects the default device.
        int recordedSamples = Microphone.GetPosition(null);
        if (Microphone.IsRecording(null))
        {
            // e.g. 88200 samples give 2 seconds. If the microphone has already stopped, 30 is used
            // instead. time feeds only the log lines below.
            time = recordedSamples / (float)frequency;
        }
        else
        {
            time = 30;
        }
        Microphone.End(Microphone.devices[0]);
        // Only the recorded part of the 100-second buffer is kept.
        if (recordedSamples > 0)
        {
            // With 2 channels and 1000 recorded samples this copies 2000 floats, and the new clip
            // holds exactly 1000 frames. With 0 samples the full 100-second clip is kept.
            float[] samples = new float[recordedSamples * clip.channels];
            clip.GetData(samples, 0);
            clip = AudioClip.Create(clip.name, recordedSamples, clip.channels, clip.frequency, false);
            clip.SetData(samples, 0);
        }
        if (time < 1f)
        {
            DebugLogManager.DebugInfo("录音时间太短...");
        }
        else
        {
            DebugLogManager.DebugInfo("录音时间 : " + time);
        }

        step = 2;
        // Saving comes first so that the file and the upload use the trimmed clip; playback then
        // reuses the same clip.
        SaveMp3();
        Play();
    }

    /// <summary>
    /// 播放录音(不保存)
    /// </summary>
    void Play()
    {
        ARPagesController.Instance.PlayAudio(clip);
    }

    /// <summary>
    /// 保存文件
    /// </summary>
    void SaveMp3()
    {
        byte[] buffer = ReaderUtils.ConvertAudioClipToMp3(clip);
        int pageIndex = ARPagesController.Instance.currPageIndex;
        // Laid out as RecordPath/bookID/pageIndex.mp3; DeleteMp3 builds the same path, so it
        // removes the file for the page shown at that moment.
        string filePath = Path.Combine(FileManager.RecordPath, string.Format("{0}/{1}.mp3", GlobalVars.currReadBook.bookID, pageIndex));
        FileManager.SaveFile(filePath, buffer);

        // Without a network the MP3 stays only on disk, and nothing here retries the upload later.
        if (MethodManager.Instance.GetNetworkState())
            Upload(buffer);
    }

    void DeleteMp3()
    {
        int pageIndex = ARPagesController.Instance.currPageIndex;
        string filePath = Path.Combine(FileManager.RecordPath, string.Format("{0}/{1}.mp3", GlobalVars.currReadBook.bookID, pageIndex));
        FileManager.DeleteFile(filePath);
    }

    void Upload(byte[] bytes)
    {
        DebugLogManager.DebugInfo("UploadFile Start data length = " + bytes.Length);
        int pageIndex = ARPagesController.Instance.currPageIndex;
        // book_id and page_no travel as form fields beside the bytes, with the page index taken
        // when the upload starts.
        WWWManager.Instance.UploadFile(GlobalVars.UPLOAD_AUDIO_URL, bytes, new NameValueCollection { { "book_id", GlobalVars.currReadBook.bookID }, { "page_no", pageIndex.ToString() } }, delegate (WWWResponse response)
        {
            if (string.IsNullOrEmpty(response.ErrorText))
            {
                string str = response.getData<string>();
                // The uploaded page is marked complete only when the server accepts it; shareURL
                // comes from "info".
                JObject data = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
                if (data != null)
                {
                    OnSaveSuccess(pageIndex);
                    shareURL = data["info"].Value<string>();
                }
                DebugLogManager.DebugInfo("UploadFile result= " + str + " shareURL="+ shareURL);
            }
            else
            {
                // Failures are only logged: the page is not marked complete and shareURL keeps its
                // earlier value.
                DebugLogManager.DebugErrorInfo(response.ErrorText);
            }
        });
    }

    /// <summary>
    /// 保存成功
    /// </summary>
    void OnSaveSuccess(int pageIndex)
    {
        PageNumModel.Instance.AddDataRecordCompleteDic(pageIndex);
        // The uploaded page is recorded at 100, even if the reader has turned the page since. The
        // share option appears only once ReadAllRecordEnd reports every page recorded.
        GlobalVars.currReadBook.UpdateRecordProgress(pageIndex, 100);

        if (GlobalVars.currReadBook.ReadAllRecordEnd())
        {
            recordView.ShowShare();
        }
    }

    /// <summary>
    /// 微信分享
    /// </summary>
    void WXShare()
    {
        if (!IsFriend)
        {
            WXShareController.Instance.ShareURL(shareURL, 0);
        }
        else
        {
            WXShareController.Instance.ShareURL(shareURL, 1);
        }
        
    }

    /// <summary>
    /// 分享回调
    /// </summary>
    public void ShareCallBack()
    {
        // Forwards to the view stored by Init; before the first Init, recordView is null.
        recordView.ShareCallBack();
    }

}
