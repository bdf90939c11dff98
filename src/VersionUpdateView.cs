/*
 * Awake finds the ProgressBar image and the ProgressMsg text among the direct children and empties
 * the bar. ShowProgress and ShowProgressMsg then write straight into them, so neither may be
 * called before Awake.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 版本更新界面：下载进度条（ProgressBar的fillAmount）与进度说明（ProgressMsg）
/// </summary>
public class VersionUpdateView : MonoBehaviour
{
    private Image ProgressBar;
    private Text ProgressMsg;

    private void Awake()
    {
        ProgressBar = transform.Find("ProgressBar").GetComponent<Image>();
        ProgressMsg = transform.Find("ProgressMsg").GetComponent<Text>();
        ProgressBar.fillAmount = 0;
    }

    /// <summary>
    /// 显示下载进度（0-1）
    /// </summary>
    public void ShowProgress(float progress)
    {
        // Passed on as given; Image keeps fillAmount within 0..1.
        ProgressBar.fillAmount = progress;
    }

    /// <summary>
    /// 显示进度说明
    /// </summary>
    public void ShowProgressMsg(string msg)
    {
        ProgressMsg.text = msg;
    }
}
