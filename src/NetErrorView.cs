/*
 * Network error prompt. While NetManagerModel reports IsInRead, each showing plays a voice line,
 * net1 the first time and net2 after that; a showing outside that state resets the counter.
 * Confirm stops reading audio, closes the panel, clears TimerObjManager's IsShowNetError flag and
 * opens the system settings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 断网提示界面
/// </summary>
public class NetErrorView : MonoBehaviour
{
    private Button ConfirmBtn;
    /// <summary>
    /// 0 until the first voiced showing, then 1 until a showing outside IsInRead resets it.
    /// </summary>
    private int Index;
	
    private void Awake()
    {
        ConfirmBtn = transform.Find("Confirm").GetComponent<Button>();

        ConfirmBtn.onClick.AddListener(OnClickConfirm);
    }

    void GoSet()
    {

    }


    private void OnEnable()
    {
        if (Singleton<NetManagerModel>.Instance.IsInRead)
        {
            if (Index == 0)
            {
                Index++;
                SingletonMonoBehaviour<AudioManager>.Instance.LocalAudio("Audio/net1", false);
            }
            else
            {
                SingletonMonoBehaviour<AudioManager>.Instance.LocalAudio("Audio/net2", false);
            }
        }
        else
        {
            Index = 0;
        }
    }


    private void OnClickConfirm()
    {
        if (Singleton<NetManagerModel>.Instance.IsInRead)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudio();
        }
        else
        {
        }

        Singleton<PanelManager>.Instance.ClosePanel(UIPanelType.NetErrorPanel);
        SingletonMonoBehaviour<TimerObjManager>.Instance.IsShowNetError = false;
        //打开系统设置界面
        SingletonMonoBehaviour<OpenSDKController>.Instance.GoToSetting();
    }
}
