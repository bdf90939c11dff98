/*
 * Drives panel 81, which shows the current TaskModel task: a title by task type, then either the
 * description or, for new-user task 1, the video guide. On completion it shows a progress bar, the
 * reward, and the Next or Close button. All task data is read from the TaskModel singleton, and
 * the panel closes itself through PanelManager. After a reward it moves on to the next task after
 * five seconds; for task 5 it fetches again and closes after five seconds instead. Closing resets
 * the widgets and may run TaskModel's pending CallBack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskView : MonoBehaviour
{
    GameObject VideoGuildeObj;//视频引导的对象
    VideoGuideView mVideoGuideView;
    Text Title;
    Button NextBtn;
    Button CloseBtn;
    GameObject TaskEndObj;//任务完成的界面
    GameObject ProcessObjBox;
    Image ProImg;
    Text GetGoldNum;
    Text Desc;

    bool IsEnterNext;//防止重复进入,点击切换下一张按钮
    /// <summary>
    /// Looks up the child widgets by path once; each path must exist under this panel, or the
    /// chained member access throws.
    /// </summary>
    private void Awake()
    {
        VideoGuildeObj = transform.FindChild("VideoGuildeObj").gameObject;
        mVideoGuideView = VideoGuildeObj.GetComponent<VideoGuideView>();

        Title = transform.FindChild("BGTitle/Title").GetComponent<Text>();

        NextBtn = transform.FindChild("Next").GetComponent<Button>();
        TaskEndObj = transform.FindChild("TaskEndObj").gameObject;
        ProImg = transform.FindChild("ProcessBG/ProImg").GetComponent<Image>();
        ProcessObjBox = transform.FindChild("ProcessBox").gameObject;
        GetGoldNum = TaskEndObj.transform.FindChild("GlodBG/Num").GetComponent<Text>();

        Desc = transform.FindChild("Desc").GetComponent<Text>();

        CloseBtn = transform.FindChild("Close").GetComponent<Button>();

        NextBtn.onClick.AddListener(OnClickNext);
        CloseBtn.onClick.AddListener(OnClickClose);

        Init();
    }

    /// <summary>
    /// Returns every widget to its hidden state and turns off each progress marker; runs at Awake
    /// and on every disable, so a reopened panel starts blank.
    /// </summary>
    void Init()
    {
        VideoGuildeObj.SetActive(false);
        TaskEndObj.SetActive(false);
        Desc.gameObject.SetActive(false);
        Desc.text = string.Empty;
        NextBtn.gameObject.SetActive(false);
        CloseBtn.gameObject.SetActive(false);

        for (int i = 0, j = ProcessObjBox.transform.childCount; i < j; i++)
        {
            ProcessObjBox.transform.GetChild(i).FindChild("open").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 打开界面
    /// 在这里做一张任务提示界面与任务提交界面切换
    /// </summary>
    void OnEnable()
    {
        if (Singleton<TaskModel>.Instance.CurTaskType == "new")
        {
            Title.text = "新手任务";
        }
        else if (Singleton<TaskModel>.Instance.CurTaskType == "daily")
        {
            Title.text = "每日任务";
        }
    }

    /// <summary>
    /// 显示任务相关界面
    /// </summary>
    public void ShowTask()
    {
        // When the panel is opened from the main screen, only Close is offered.
        if (Singleton<TaskModel>.Instance.IsClickMainEnter)
        {
            CloseBtn.gameObject.SetActive(true);
            NextBtn.gameObject.SetActive(false);
        }

        ShowDesc();

        Debug.Log("任务界面====" + Singleton<TaskModel>.Instance.CurTaskType + "=====" + Singleton<TaskModel>.Instance.CurTaskID);
        if (Singleton<TaskModel>.Instance.CurTaskType == "new")
        {
            Title.text = "新手任务";
            // New-user task 1 shows the video guide instead of text.
            if (Singleton<TaskModel>.Instance.CurTaskID == 1)
            {
                Desc.gameObject.SetActive(false);
                VideoGuildeObj.SetActive(true);
                mVideoGuideView.SetInfo(Singleton<TaskModel>.Instance.JInfo, Singleton<TaskModel>.Instance.CallBack);
            }
            else
            {
                Desc.gameObject.SetActive(true);
            }
        }
        else if (Singleton<TaskModel>.Instance.CurTaskType == "daily")
        {
            Title.text = "每日任务";
            Desc.gameObject.SetActive(true);
        }

        // Task 5 fills the last step of the progress bar, so Next is hidden and Close is shown.
        if (Singleton<TaskModel>.Instance.CurTaskID == 5)
        {
            NextBtn.gameObject.SetActive(false);
            CloseBtn.gameObject.SetActive(true);
        }
    }

    void ShowDesc()
    {
        Desc.text = Singleton<TaskModel>.Instance.CurTaskDesc;
    }

    /// <summary>
    /// Runs when panel 81 closes. The pending CallBack fires here only for flows not started from
    /// the main screen; the flag is then cleared for the next open.
    /// </summary>
    void OnDisable()
    {
        Init();
        if (!Singleton<TaskModel>.Instance.IsClickMainEnter)
        {
            if (Singleton<TaskModel>.Instance.CallBack != null)
            {
                Singleton<TaskModel>.Instance.CallBack();
                Singleton<TaskModel>.Instance.CallBack = null;
            }
        }
        Singleton<TaskModel>.Instance.IsClickMainEnter = false;
    }

    /// <summary>
    /// 新手任务的时候点击下一个任务
    /// </summary>
    void OnClickNext()
    {
        // Both the Next button and the WaitTime timer call this; the flag lets only the first of
        // them act after each reward.
        if (IsEnterNext)
        {
            return;
        }
        IsEnterNext = true;
        Desc.text = string.Empty;
        // The state is 1 after a rewarded task, so this requests the next one, and TaskInfoCall
        // then fills it in through ShowTask.
        Singleton<TaskModel>.Instance.GetTask();
        NextBtn.gameObject.SetActive(false);
        CloseBtn.gameObject.SetActive(true);
        TaskEndObj.SetActive(false);
        Desc.gameObject.SetActive(true);
        StartCoroutine(WaitNext());
    }

    void OnClickClose()
    {
        Singleton<PanelManager>.Instance.ClosePanel(81);
    }

    IEnumerator WaitNext()
    {
        yield return new WaitForSeconds(5);
        OnClickClose();
    }

    /// <summary>
    /// For example, CurTaskID 3 gives a fill of 0.6 and turns on the first three markers, while ID
    /// 5 gives 1. ProcessBox needs at least CurTaskID children.
    /// </summary>
    public void ShowTaskEnd(string gold)
    {
        ProImg.fillAmount = Singleton<TaskModel>.Instance.CurTaskID * 0.2f;
        if (ProImg.fillAmount >= 1)
        {
            ProImg.fillAmount = 1;
        }
        for (int i = 0; i < Singleton<TaskModel>.Instance.CurTaskID; i++)
        {
            ProcessObjBox.transform.GetChild(i).FindChild("open").gameObject.SetActive(true);
        }
        VideoGuildeObj.SetActive(false);
        TaskEndObj.SetActive(true);
        Desc.gameObject.SetActive(false);
        GetGoldNum.text = gold;
        // After the last step the next task is requested and the panel closes after five seconds.
        if (Singleton<TaskModel>.Instance.CurTaskID == 5)
        {
            Singleton<TaskModel>.Instance.GetTask();
            CloseBtn.gameObject.SetActive(true);
            StartCoroutine(WaitNext());
        }
        else
        {
            // Reopens the guard so that either the Next button or the five-second timer can move
            // on.
            IsEnterNext = false;
            NextBtn.gameObject.SetActive(true);
            StartCoroutine(WaitTime());
        }
    }

    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(5);
        OnClickNext();
    }
}
