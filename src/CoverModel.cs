/*
 * Builds one reading-plan cover overlay and reuses it for later calls. ShowCover fills the texts,
 * hides the image until GetServerCover loads it, brings the overlay to the front and shows it. The
 * plan-start overload also plays a local audio, and the end of that audio goes to CloseCover, just
 * as the close button does. PlanName and BookName are read from the public fields when the cover
 * is shown, so they must be set before opening.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 阅读计划封面：封面图、计划名与书名，计划开启、奖励与推荐时弹出
/// </summary>
public class CoverModel : Singleton<CoverModel>
{
    /// <summary>
    /// 当前计划封面地址
    /// </summary>
    public string IconURL;
    /// <summary>
    /// 当前计划名
    /// </summary>
    public string PlanName;
    /// <summary>
    /// 当前绘本名
    /// </summary>
    public string BookName;
    /// <summary>
    /// 是否要建立新的阅读计划（计划全部读完时设置）
    /// </summary>
    public bool IsNewReadPlan;

    private GameObject coverUI;
    private Image Icon;
    private Text PlanNameText;
    private Text BookNameText;
    private Text Desc;
    private Action CloseCallBack;
    private bool IsMain;
    private Image IconFrame;       //封面的框（400x400），封面按它缩放

    /// <summary>
    /// 计划开启封面：显示iconUrl的封面并播放audioPath，播完（或点关闭）关闭封面后执行closeCallBack
    /// </summary>
    public void OpenCoverUI(string audioPath, string iconUrl, Action closeCallBack)
    {
        // For the plan-start cover, names are shown and the main view is not restored on close.
        ShowCover(iconUrl, string.Empty, true, false, closeCallBack);
        SingletonMonoBehaviour<AudioManager>.Instance.LocalAudioCallBack(audioPath, CloseCover);
    }

    /// <summary>
    /// 奖励或推荐封面：isShowName为是否显示计划名与书名，isMain为是否从主界面进入（关闭时恢复主界面）；
    /// CloseCallType.None关闭后不做其他操作
    /// </summary>
    public void OpenCoverUI(CoverType type, string iconUrl, CloseCallType closeType, bool isShowName, bool isMain)
    {
        // AWARD selects the completion message; any other type selects the recommendation message.
        string desc = type == CoverType.AWARD ? "恭喜完成阅读计划！" : "阅读计划还没完成，继续阅读推荐绘本吧";
        ShowCover(iconUrl, desc, isShowName, isMain, null);
    }

    private void ShowCover(string iconUrl, string desc, bool isShowName, bool isMain, Action closeCallBack)
    {
        InitCoverUI();
        IconURL = iconUrl;
        // This replaces any callback still stored, so a cover that was reopened before it closed
        // never runs its earlier callback.
        CloseCallBack = closeCallBack;
        IsMain = isMain;
        Desc.text = desc;
        PlanNameText.text = PlanName;
        BookNameText.text = BookName;
        PlanNameText.gameObject.SetActive(isShowName);
        BookNameText.gameObject.SetActive(isShowName);
        // The cover stays hidden until its image has loaded.
        Icon.gameObject.SetActive(false);
        SingletonMonoBehaviour<LoadIconManager>.Instance.GetServerCover(iconUrl, Icon, IconFrame);
        // Moving the overlay to the last sibling draws it over the other panels under the same
        // Canvas.
        coverUI.transform.SetAsLastSibling();
        coverUI.SetActive(true);
    }

    /// <summary>
    /// 封面界面：Canvas下的CoverUI（Icon、PlanName、BookName、Desc、CloseBtn）；换场景后重新创建
    /// </summary>
    private void InitCoverUI()
    {
        // Once built, the overlay and its cached child references are reused.
        if (coverUI != null)
        {
            return;
        }
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            // If the scene has no Canvas, one is created so the overlay always has a parent.
            canvas = new GameObject("Canvas", typeof(Canvas));
        }
        coverUI = new GameObject("CoverUI");
        coverUI.transform.SetParent(canvas.transform, false);
        Transform root = coverUI.transform;
        Icon = root.Find("Icon").GetComponent<Image>();
        IconFrame = root.Find("IconFrame").GetComponent<Image>();
        IconFrame.rectTransform.sizeDelta = new Vector2(400, 400);
        PlanNameText = root.Find("PlanName").GetComponent<Text>();
        BookNameText = root.Find("BookName").GetComponent<Text>();
        Desc = root.Find("Desc").GetComponent<Text>();
        root.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(CloseCover);
    }

    /// <summary>
    /// 关闭封面；回调只执行一次（音频播完与点关闭都会走到这里）
    /// </summary>
    private void CloseCover()
    {
        // Returning when the overlay is already hidden makes the second of audio-end and
        // close-button do nothing.
        if (coverUI == null || !coverUI.activeSelf)
        {
            return;
        }
        coverUI.SetActive(false);
        if (IsMain)
        {
            MainView mainView = ResManager.GetInstance().GetCompentForID<MainView>(1);
            if (mainView != null)
            {
                mainView.ShowCamera3D();
                mainView.OpenCloudAI();
            }
        }
        Action call = CloseCallBack;
        // The callback is cleared before it runs, so a callback that opens another cover keeps
        // that cover's own callback.
        CloseCallBack = null;
        if (call != null)
        {
            call();
        }
    }
}
