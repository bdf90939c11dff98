/*
 * Shows the end-of-day reading panel and decides what screen follows it. SetInfo fills the panel
 * from CoverModel and plays one of three local clips. The callback of that clip picks the next
 * step. On one path it closes the panel and invokes the caller's callback. On the others it
 * records a step in UserDataManageModel and opens a cover screen of the award type or the
 * recommendation type. WaitTime follows the same branch after a fixed two-second wait instead of a
 * clip.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 今天任务完成结束页面.
/// </summary>
public class TodayCompleteView : MonoBehaviour
{
    /// <summary>
    /// Stored by SetInfo and invoked only from AudioEnd, which is the main, not-complete path.
    /// </summary>
    System.Action CloseCallBack;
    bool TodayIsComplete = false;
    bool AllReadIsComplete = false;
    Image BookIcon;
    GameObject Fireworks;
    Text Desc;
    Text PlanName;
    Text BookName;
    bool IsInit = false;
    /// <summary>
    /// Width and height of the frame given to ImageEffectManager when the cover arrives.
    /// </summary>
    float FrameWidth = 200;
    float FrameHeight = 200;
    /// <summary>
    /// Resolves the child references on the first call; SetInfo calls it so the fields are set
    /// before use.
    /// </summary>
    void Init()
    {
        if (!IsInit)
        {
            BookIcon = transform.Find("Image").GetComponent<Image>();
            Desc = transform.Find("Desc").GetComponent<Text>();
            Fireworks = transform.Find("Fireworks").gameObject;
            PlanName = transform.Find("PlanName").GetComponent<Text>();
            BookName = transform.Find("BookName").GetComponent<Text>();
            IsInit = true;
        }
    }
    /// <summary>
    /// 设置基础信息
    /// </summary>
    public void SetInfo(bool isMain = false, bool todayIsComplete = false, bool allReadIsComplete = false, System.Action closecall = null)
    {
        Init();
        TodayIsComplete = todayIsComplete;
        AllReadIsComplete = allReadIsComplete;
        CloseCallBack = closecall;
        Debug.Log("当前显示的ICon===" + Singleton<CoverModel>.Instance.IconURL);

        //今天阅读任务不完成
        if (!TodayIsComplete)
        {
            Fireworks.SetActive(false);
            LoadIcon(Singleton<CoverModel>.Instance.IconURL);
            if (isMain)
            {
                PlanName.gameObject.SetActive(true);
                BookName.gameObject.SetActive(true);
                PlanName.text = Singleton<CoverModel>.Instance.PlanName;
                BookName.text = Singleton<CoverModel>.Instance.BookName;
                AudioManager.Instance.LocalAudioCallBack(GlobalVars.READTREE + "20",
                                                           () => { AudioEnd(); });
            }
            else
            {
                PlanName.gameObject.SetActive(true);
                BookName.gameObject.SetActive(true);
                PlanName.text = Singleton<CoverModel>.Instance.PlanName;
                BookName.text = Singleton<CoverModel>.Instance.BookName;
                AudioManager.Instance.LocalAudioCallBack(GlobalVars.READTREE + "17",
                                                           () => { NoCompleteDeal(); });
            }
        }
        else
        {
            // Complete: the names and cover are hidden and the fireworks are shown; CompleteDeal
            // runs after clip "3".
            PlanName.gameObject.SetActive(false);
            BookName.gameObject.SetActive(false);
            Fireworks.SetActive(true);
            BookIcon.gameObject.SetActive(false);
            AudioManager.Instance.LocalAudioCallBack(GlobalVars.READTREE + "3",
                                                           () => { CompleteDeal(); });
        }
    }

    void AudioEnd()
    {
        Singleton<PanelManager>.Instance.ClosePanel(PanelPath.TODAY_READ_COMPLTE_view);
        if (CloseCallBack != null)
        {
            CloseCallBack();
        }
    }

    private void OnDisable()
    {
        // Hiding the icon here means a reopened panel shows no old cover until WWWCallBack has
        // loaded the new one.
        BookIcon.gameObject.SetActive(false);
        Fireworks.SetActive(false);
    }


	IEnumerator WaitTime()
	{
        yield return new WaitForSeconds(2);
        // Uses the TodayIsComplete value stored by the last SetInfo call.
        if (TodayIsComplete)
        {
            CompleteDeal();
        }
        else
        {
            NoCompleteDeal();
        }
    }

    /// <summary>
    /// 加载封面图
    /// </summary>
    /// <param name="url"></param>
    private void LoadIcon(string url)
    {
        Debug.Log("封面地址=" + url);
        LoadIconManager.Instance.GetServerCover(url, BookIcon, null, (www) => { WWWCallBack(www); });
    }


    private void WWWCallBack(WWW www)
    {
        Texture2D tex = www.texture;
        // The image is first sized to the texture's pixels, for example 300 by 400, before
        // ImageEffectManager receives the 200 by 200 frame.
        BookIcon.rectTransform.sizeDelta = new Vector2(tex.width, tex.height);
        Sprite mySprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        BookIcon.sprite = mySprite;
        ImageEffectManager.Instance.GetImageData(BookIcon, FrameWidth, FrameHeight);
        BookIcon.gameObject.SetActive(true);
    }

    void CompleteDeal()
    {
        Singleton<PanelManager>.Instance.ClosePanel(PanelPath.TODAY_READ_COMPLTE_view);

        // When all reading is done, the award cover opens with IsNewReadPlan set; otherwise it
        // opens the same recommendation cover as NoCompleteDeal.
        if (AllReadIsComplete)
        {
            Singleton<UserDataManageModel>.Instance.TreeMap_UserData13();
            Singleton<CoverModel>.Instance.IsNewReadPlan = true;
            //重新读一次和建立新的计划
            Singleton<CoverModel>.Instance.OpenCoverUI(CoverType.AWARD, Singleton<CoverModel>.Instance.IconURL, CloseCallType.None, true, false);

        }
        else
        {
            Singleton<UserDataManageModel>.Instance.TreeMap_UserData14();
            Singleton<CoverModel>.Instance.OpenCoverUI(CoverType.NOCOMPLETERECOMMED, Singleton<CoverModel>.Instance.IconURL, CloseCallType.None, true, false);
        }
    }
    void NoCompleteDeal()
    {
        // Records the step before closing the panel, whereas CompleteDeal closes the panel first.
        Singleton<UserDataManageModel>.Instance.TreeMap_UserData14();
        Singleton<PanelManager>.Instance.ClosePanel(PanelPath.TODAY_READ_COMPLTE_view);

        Singleton<CoverModel>.Instance.OpenCoverUI(CoverType.NOCOMPLETERECOMMED, Singleton<CoverModel>.Instance.IconURL, CloseCallType.None, true, false);

    }
}
