/*
 * Packs a recorded dubbing into a zip and uploads it. BuildZip clears .wav files from the video's
 * folder and zips what remains. The completion callback reads the zip back as bytes and sends it
 * through NetManager. A successful reply stores the returned preview video URL on the caller's
 * UIDemo_PlayVideo and deletes the local zip. GetAudioPath separately forwards a recorded file
 * name to any OnCallBack subscriber.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using BookReader;

public class DubbingAudioManager : MonoBehaviour
{
    public static Action<string> OnCallBack;

    string FolderPath;
    string ZIPPath;
    string CurFileName;

    private void Awake()
    {
        // Instance is set only once this component has woken, so callers that reach it earlier
        // find null.
        Instance = this;
    }

    public static DubbingAudioManager Instance=null;

    /// <summary>
    /// 获取音频录制完成后的存储名称
    /// </summary>
    /// <param name="fileName"></param>
    public void GetAudioPath(string fileName)
    {
        Debug.Log("获取配音音频文件夹路径=="+fileName);
        CurFileName = fileName;

        if (OnCallBack != null)
        {
            OnCallBack(fileName);
        }
    }

    int ShareNum;
    UIDemo_PlayVideo mVideo;

    public void BuildZip(UIDemo_PlayVideo video)
    {
        mVideo = video;
        Debug.Log("原生传入名称=="+Singleton<UIDemo_Model>.Instance.CurVideoId);
        CurFileName = Singleton<UIDemo_Model>.Instance.CurVideoId;
        if (!Singleton<UIDemo_Model>.Instance.IsNeedAuido)
        {
            FolderPath = FileManager.DubbingMp3Path + "/" + Singleton<UIDemo_Model>.Instance.CurVideoId;
        }
        else
        {
            FolderPath = FileManager.DubbingMp3Path + "/" + CurFileName;            
        }
        Debug.Log("准备压缩文件夹路径==="+FolderPath);
        List<string> names= FileManager.GetFileNamesFromDirectory(FolderPath);

        for (int i = 0; i < names.Count; i++) {
            // Any name containing .wav is deleted, so the zip holds only the other files left in
            // the folder.
            if (names[i].Contains(".wav")) {
                FileManager.DeleteFile(FolderPath + "/" + names[i]);
            }
        }

        if (!string.IsNullOrEmpty(FolderPath))
        {
            ZIPPath = FileManager.DubbingAudioZIPPath + "/" + Singleton<UIDemo_Model>.Instance.CurVideoId+".zip";
            Debug.Log("ZIP路径=="+ZIPPath);
            ZipHelper.ZipCreateMuilFiles(FolderPath,ZIPPath,BuildSuccess);
        }
    }

    private void BuildSuccess()
    {
        Debug.Log("文夹压缩成功");
        StartCoroutine(LoadZIP());
    }

    private IEnumerator LoadZIP()
    {
        // The zip is read back through WWW with the local-file prefix so that its bytes can be
        // sent in the upload.
        string ZIPPATH = GlobalVars.LOCAL_FILE_STARTWITH + FileManager.DubbingAudioZIPPath + "/" + Singleton<UIDemo_Model>.Instance.CurVideoId + ".zip";
        WWW www = new WWW(ZIPPATH);
        yield return www;
        SingletonMonoBehaviour<NetManager>.Instance.getPlayVideoToServer(Singleton<UIDemo_Model>.Instance.CurVideoId, www.bytes,ZIPSaveCallBack);
    }

    private void ZIPSaveCallBack(string str)
    {
        Debug.Log("ZIP上传信息="+str);
        JObject o = (JObject)JsonConvert.DeserializeObject(str);
        // On a nonzero errorcode nothing changes and the zip stays on disk.
        if (o["errorcode"].Value<int>() == 0)
        {
            mVideo.NoAudioURL = o["data"]["pre_video"].Value<string>();
            FileManager.DeleteFile(ZIPPath);
        }
    }

    void OnClickWXCricle(string url)
    {
        // Share type 1 here and 3 in OnClickWXFriend; the title, text and cover are fixed.
        SingletonMonoBehaviour<OpenSDKController>.Instance.DubbingShare(1, url, "星光树动画配音分享", "这是我的星光树直营校亲子配音大赛参赛作品,都来为我加油吧！", "http://media.starlight.example/video/8/cover_small.jpg");
    }

    void OnClickWXFriend(string url)
    {
        SingletonMonoBehaviour<OpenSDKController>.Instance.DubbingShare(3, url, "星光树动画配音分享", "这是我的星光树直营校亲子配音大赛参赛作品,都来为我加油吧！", "http://media.starlight.example/video/8/cover_small.jpg");
    }   
}
