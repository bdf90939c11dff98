// Stand-in for the app's bridge to the phone's share SDK (WeChat) and system settings: it prints
// what would be shared or opened and calls nothing.
using UnityEngine;

public class OpenSDKController : MonoBehaviour
{
    static OpenSDKController instance;

    public static OpenSDKController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<OpenSDKController>() ?? new GameObject("OpenSDKController").AddComponent<OpenSDKController>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    /// <summary>wechatType: 1 moments, 3 (or 2) a friend.</summary>
    public void DubbingShare(int wechatType, string url, string title, string desc, string image)
    {
        Debug.Log("Share SDK: share type=" + wechatType + " url=" + url + " title=" + title + " desc=" + desc + " image=" + image);
    }

    public void GoToSetting() { Debug.Log("Share SDK: open the system's network settings"); }
}
