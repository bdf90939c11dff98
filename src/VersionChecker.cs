/*
 * Downloads an update APK, checks it against an MD5 supplied by the server, and launches the
 * Android package installer for it. DownloadAPK stores the URL and version so that the error
 * prompt's retry button can rerun the same download through the parameterless overload. Each
 * WWWManager response either saves and verifies the finished file, logs an error, or reports
 * progress, and the view's progress bar is updated on every call. ServerMD5 must be set before the
 * download finishes, or the check fails and the retry prompt opens. InstallAPK builds the install
 * Intent through Android JNI, and if it throws, a second attempt is made without pinning the
 * system installer.
 */
using System;
using System.IO;
using BookReader;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VersionChecker : SingletonMonoBehaviour<VersionChecker>
{
    public VersionUpdateView versionView;

    string URL;
    string NewVersion;

    /// <summary>
    /// Compared with the hash of the saved file, so a null or differing value sends the user to the
    /// retry prompt.
    /// </summary>
    public string ServerMD5; //服务端返回的apkmd5
    /// <summary>
    /// Opens the URL outside the app and then quits, so the update is handled there instead of by
    /// DownloadAPK.
    /// </summary>
    public void ToUpdatePage(string url)
    {
        Application.OpenURL(url);
        Application.Quit();
    }

    public void DownloadAPK(string url, string newVersion)
    {
        // Kept so that the retry prompt can restart this exact download.
        URL = url;
        NewVersion = newVersion;
        
        SingletonMonoBehaviour<WWWManager>.Instance.DownloadFile2(url, response =>
        {
            if (response.isDone)
            {
                byte[] data = response.getData<byte[]>();
                // The file name carries the new version, e.g. newVersion "2.1" is saved as
                // version_2.1.apk in the temp directory.
                string savePath = Path.Combine(FileManager.TempPath, string.Format("version_{0}.apk", newVersion));
                OnDebug("下载完成 apk大小 =" + data.Length + " save path=" + savePath);
                FileManager.SaveFile(savePath,data);

                // The hash is taken from the file on disk after saving, not from the bytes in
                // memory.
                if (FileManager.GetMD5HashFromFile(savePath).Equals(ServerMD5))
                {

                    bool result = InstallAPK(savePath);//安装,重试机制

                    //安装失败重试
                    if (result == false)
                    {
                        Debug.Log("Install try again!");
                        // The second attempt passes true, which leaves out the explicit
                        // package-installer component on API levels below 24.
                        result = InstallAPK(savePath, true);
                    }

                    Debug.Log("Install result = " + (result));
                }
                else//md5校验不通过
                {
                    OpenError();
                }

            }
            else if (!string.IsNullOrEmpty(response.ErrorText))
            {
                DebugLogManager.DebugErrorInfo("下载错误  =" + response.ErrorText);
            }
            else
            {
                OnDebug("下载中  =" + Mathf.Ceil(response.progress * 100) + "%");
            }
            // Runs for every response, including finished and failed ones, so the bar shows the
            // last reported progress.
            versionView.ShowProgress(response.progress);

        });
    }

    /// <summary>
    /// Parameterless form used as the prompt's button callback; it reuses the last URL and version.
    /// </summary>
    void DownloadAPK()
    {
        DownloadAPK(URL, NewVersion);
    }


    void OpenError()
    {
        Singleton<PromptModel>.Instance.OpenPromptUI(PromptType.OneBtnType, "下载失败", "下载异常，请重试", "确定", DownloadAPK);
    }
        /// <summary>
        /// bReTry 为 true 时不指定系统安装器
        /// </summary>
    public bool InstallAPK(string path,bool bReTry=false)//安装
    {
        // Any exception thrown by the JNI calls is logged below and turned into a false return.
        try
        {
            // 生成 Intent 对象
            DebugLogManager.DebugInfo("InstallAPK 1");
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            string ACTION_VIEW = intentClass.GetStatic<string>("ACTION_VIEW");
            // The FileProvider class is looked up on every call but used only on API 24 and above.
            AndroidJavaClass fileProvider = new AndroidJavaClass("android.support.v4.content.FileProvider");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", ACTION_VIEW);
            AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", path);
            DebugLogManager.DebugInfo("InstallAPK 2");
            AndroidJavaClass buildVersion = new AndroidJavaClass("android.os.Build$VERSION");
            int apiLevel = buildVersion.GetStatic<int>("SDK_INT");
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            DebugLogManager.DebugInfo("InstallAPK apiLevel = " + apiLevel);

            AndroidJavaObject contentUri = null;
            if (apiLevel < 24)//DEVICE_APILEVEL_N = 24(24以下直接fromFile)
            {
                DebugLogManager.DebugInfo("InstallAPK 3a");
                int FLAG_ACTIVITY_NEW_TASK = intentObject.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                contentUri = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
                intentObject.Call<AndroidJavaObject>("setDataAndType", contentUri, "application/vnd.android.package-archive");
                intentObject.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_NEW_TASK);

                if (bReTry == false)
                {
                    // Only on the first attempt is the stock installer activity named; on retry
                    // the system picks the handler.
                    intentObject.Call<AndroidJavaObject>("setClassName", "com.android.packageinstaller", "com.android.packageinstaller.PackageInstallerActivity");
                }
            }
            else
            {
                DebugLogManager.DebugInfo("InstallAPK 3b");

                //和low api逻辑区分，尝试按官方方式安装            
                int FLAG_GRANT_READ_URI_PERMISSION = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");
                // setFlags replaces any flags set so far, so this branch grants only read
                // permission on the content URI.
                intentObject.Call<AndroidJavaObject>("setFlags", FLAG_GRANT_READ_URI_PERMISSION);
                AndroidJavaObject appContext = unityActivity.Call<AndroidJavaObject>("getApplicationContext");
                // The authority is the app identifier plus ".fileprovider", e.g.
                // com.example.app.fileprovider, and must match a provider the app declares.
                contentUri = fileProvider.CallStatic<AndroidJavaObject>("getUriForFile", appContext, Application.identifier + ".fileprovider", fileObject);


            }
            //唤起安装界面： setDataAndType
            //https://developer.android.com/reference/android/content/Intent.html#ACTION_VIEW
            intentObject.Call<AndroidJavaObject>("setDataAndType", contentUri, "application/vnd.android.package-archive");

            DebugLogManager.DebugInfo("InstallAPK 4");
            // setDataAndType has just run for both branches, repeating the pre-24 call with the
            // same URI and type.
            unityActivity.Call("startActivity", intentObject);

            DebugLogManager.DebugInfo("InstallAPK 5");
            // True only means startActivity returned without throwing, not that installation
            // finished.
            return true;
        }
        catch (Exception e)
        {
            string exceptionLog = "InstallAPK Error:" + e.Message + " -- " + e.StackTrace;
            DebugLogManager.DebugErrorInfo(exceptionLog);
            return false;
        }
    }

    /// <summary>
    /// 成功安装后清除以前的安装包
    /// </summary>
    public void DeleteApk()
    {
        // The name is built from the running VERSION_CODE, so this removes the file a DownloadAPK
        // call saved for that version, if it is still there.
        string savePath = Path.Combine(FileManager.TempPath, string.Format("version_{0}.apk", GlobalVars.VERSION_CODE));
        if (FileManager.FileExists(savePath))
        {
            FileManager.DeleteFile(savePath);
        }
    }

    /// <summary>
    /// Sends the message both to the log and to the update view's status text.
    /// </summary>
    void OnDebug(string infoStr)
    {
        DebugLogManager.DebugInfo(infoStr);
        versionView.ShowProgressMsg(infoStr);
    }
}
