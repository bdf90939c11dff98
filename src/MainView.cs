/*
 * Drives the main screen's user name, coin count, task badge and a timed daily-task banner. Awake
 * caches the child widgets and registers this view with TaskModel, whose calls show or hide the
 * badge and banner. Each showing refreshes the user info and the badge state. The banner hides
 * itself through a coroutine that restarts with every new message.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主界面（面板1）：用户名与鹿币、任务状态角标、每日任务提示
/// </summary>
public class MainView : MonoBehaviour
{
    private Text UserName;
    private Text UserGold;
    private GameObject TaskState;           //任务状态角标
    private GameObject EveryTaskObj;        //每日任务提示
    private Text EveryTaskDesc;

    private float EveryTaskShowTime = 5;    //每日任务提示显示的秒数
    private Coroutine EveryTaskCoroutine;

    private void Awake()
    {
        UserName = transform.Find("UserInfo/Name").GetComponent<Text>();
        UserGold = transform.Find("UserInfo/Gold").GetComponent<Text>();
        TaskState = transform.Find("TaskState").gameObject;
        EveryTaskObj = transform.Find("EveryTask").gameObject;
        EveryTaskDesc = EveryTaskObj.transform.Find("Text").GetComponent<Text>();

        EveryTaskObj.SetActive(false);
        // Registered in Awake, before OnEnable runs, so TaskModel can reach this view to update
        // the badge.
        Singleton<TaskModel>.Instance.mMainView = this;
    }

    /// <summary>
    /// 每次显示刷新用户信息；今天有已领取的任务时显示角标
    /// </summary>
    private void OnEnable()
    {
        UpdateUserInfo();
        // The badge shows only when TodayIsTask is 1 and CurTaskState is 0; any other pair hides
        // it.
        TaskState.SetActive(Singleton<TaskModel>.Instance.TodayIsTask == 1 && Singleton<TaskModel>.Instance.CurTaskState == 0);
    }

    /// <summary>
    /// 打开3D摄像机
    /// </summary>
    public void ShowCamera3D()
    {
        // Changes only the camera flag and passes the current magic flag through unchanged.
        SingletonMonoBehaviour<MethodManager>.Instance.MainCameraState(true, GlobalVars.IsOpenMagic);
    }

    /// <summary>
    /// 打开AI（魔法模式）
    /// </summary>
    public void OpenCloudAI()
    {
        // Keeps the current camera flag and turns magic mode on.
        SingletonMonoBehaviour<MethodManager>.Instance.MainCameraState(GlobalVars.CameraIsShow, true);
    }

    /// <summary>
    /// 显示任务角标（有新任务）
    /// </summary>
    public void ShowTaskState()
    {
        TaskState.SetActive(true);
    }

    /// <summary>
    /// 隐藏任务角标（今天没有任务）
    /// </summary>
    public void HideTaskState()
    {
        TaskState.SetActive(false);
    }

    /// <summary>
    /// 显示每日任务提示msg，几秒后隐藏；isShowTaskState为任务角标是否继续显示（任务完成时为false）
    /// </summary>
    public void ShowEveryTask(bool isShowTaskState, string msg)
    {
        TaskState.SetActive(isShowTaskState);
        EveryTaskDesc.text = msg;
        EveryTaskObj.SetActive(true);
        if (EveryTaskCoroutine != null)
        {
            // Stopping the previous timer gives a new message the full five seconds; otherwise the
            // old timer could hide it early.
            StopCoroutine(EveryTaskCoroutine);
        }
        EveryTaskCoroutine = StartCoroutine(HideEveryTask());
    }

    /// <summary>
    /// 用户名与鹿币数（用户信息未取到时不变）
    /// </summary>
    public void UpdateUserInfo()
    {
        if (GlobalVars.UserDatas == null)
        {
            return;
        }
        UserName.text = GlobalVars.UserDatas.Name;
        UserGold.text = GlobalVars.UserDatas.UserGold.ToString();
    }

    private IEnumerator HideEveryTask()
    {
        yield return new WaitForSeconds(EveryTaskShowTime);
        EveryTaskObj.SetActive(false);
        // Cleared so that a later ShowEveryTask does not try to stop a finished coroutine.
        EveryTaskCoroutine = null;
    }

}
