/*
 * Holds the current task's type, ID, name and state in a singleton shared with the task panel and
 * the main view, and runs the request cycle with the server through NetManager. InitTaskInfoData
 * and GetTask fetch a task and store it with state 0. GetTaskResult submits a finished task when
 * its ID matches, and TaskResultInfoCall sets state 1 on status 1 or 2, which lets GetTask fetch
 * again. CallBack runs once: each path that calls it clears it, and TaskView calls it when its
 * panel closes unless IsClickMainEnter is set.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class TaskModel : Singleton<TaskModel>
{
    /// <summary>
    /// Callers pass these IDs to GetTaskResult, which submits only when the ID equals CurTaskID.
    /// </summary>
    public const int TaskID1 = 1;//阅读绘本一次
    public const int TaskID2 = 2;//完成边看边听一次
    public const int TaskID3 = 3;//完成听读识字一次
    public const int TaskID4 = 4;//完成绘本共读一次
    public const int TaskID5 = 5;//完成区域识字一次
    /********************/
    public int TodayIsTask = 1;//今天是否有任务(1有任务0没有任务)
    /// <summary>
    /// Set to 0 whenever a task is received and to 1 when the server reports status 1 or 2; GetTask
    /// only sends a request while it is 1 or -1.
    /// </summary>
    public int CurTaskState = -1;//任务的状态(-1默认状态1可领取任务状态0领取任务状态2已完成状态)==只用于用户阅读回来一次任务的批量点读的多次任务统计
    /********************/
    public TaskView mTaskView;

    /// <summary>
    /// Passed with CallBack to the video guide when new-user task 1 is shown.
    /// </summary>
    public JArray JInfo = null;
    public MainView mMainView;

    /// <summary>
    /// Runs once after a task step ends; each caller sets it back to null right after calling it.
    /// </summary>
    public System.Action CallBack = null;

    public List<string> SuccessPageList = new List<string>();//批量点读历史记录
    public List<string> SuccessBookList = new List<string>();//听读识字

    public bool IsClickMainEnter;//是否点击了主界面的按钮进入

    /// <summary>
    /// 当前任务
    /// </summary>
    public string CurTaskType = null;
    public int CurTaskID = 0;
    public string CurTaskDesc = null;

    /// <summary>
    /// Called at the end of GetInitTaskInfoDataCall, whether or not the reply parsed.
    /// </summary>
    public System.Action InitTaskCallBack = null;//如果添加你自己的逻辑请在添加到这里面
    public bool IsNewTask()
    {
        if (CurTaskType == "new")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取新任务
    /// </summary>
    public void GetTask()
    {
        // Nothing is requested when the last reply said there is no task, or while a received task
        // is still unsubmitted (state 0).
        if (TodayIsTask == 1)
        {
            if (CurTaskState == 1 || CurTaskState == -1)
            {
                SingletonMonoBehaviour<NetManager>.Instance.getTaskToServer(TaskInfoCall);
            }
        }

    }
    /// <summary>
    /// 第一次初始化任务信息
    /// </summary>
    public void InitTaskInfoData()
    {
        Debug.Log("初始化任务信息===");
        SingletonMonoBehaviour<NetManager>.Instance.getTaskToServer(GetInitTaskInfoDataCall);
    }
    /// <summary>
    /// With has_task 1, the type, ID and name come from task_info and the state becomes 0; any
    /// other value sets CurTaskID to -1, which matches none of the task IDs above.
    /// </summary>
    private void GetInitTaskInfoDataCall(string str)
    {
        Debug.Log("=============获取任务信息");
        JObject JO = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str, null);
        if (JO != null)
        {
            TodayIsTask = JO["info"]["has_task"].Value<int>();
            if (TodayIsTask == 1)
            {
                CurTaskType = JO["info"]["task_info"]["task_type"].Value<string>();
                CurTaskID = JO["info"]["task_info"]["task_id"].Value<int>();
                CurTaskDesc = JO["info"]["task_info"]["task_name"].Value<string>();
                Debug.Log("当前领取任务：" + TodayIsTask + "===" + CurTaskType + "===" + CurTaskID + "===" + CurTaskDesc);
                CurTaskState = 0;
            }
            else { CurTaskID = -1; }
        }
        if (InitTaskCallBack != null)
        {
            InitTaskCallBack();
        }
    }
    /// <summary>
    /// 获取任务结果
    /// </summary>
    /// <param name="id"></param>
    public void GetTaskResult(int id)
    {
        Debug.Log("准备提交的任务ID：" + id + "=====================当前任务：" + CurTaskID);
        // On a mismatch nothing is submitted, and the caller carries on at once through CallBack.
        if (CurTaskID == id)
        {
            Debug.Log("当前可以提交任务：" + CurTaskType + "===" + CurTaskID);
            SingletonMonoBehaviour<NetManager>.Instance.getTaskResultToServer(CurTaskType, CurTaskID, TaskResultInfoCall);

        }
        else
        {
            if (CallBack != null)
            {
                CallBack();
                CallBack = null;
            }
        }
    }
    /// <summary>
    /// Parses the reply like the first fetch, but also updates the main view's task state and the
    /// open task panel; with no task it hides the task state on the main view.
    /// </summary>
    private void TaskInfoCall(string str)
    {
        JObject JO = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str, null);
        if (JO != null)
        {
            TodayIsTask = JO["info"]["has_task"].Value<int>();
            if (TodayIsTask == 1)
            {
                CurTaskType = JO["info"]["task_info"]["task_type"].Value<string>();
                CurTaskID = JO["info"]["task_info"]["task_id"].Value<int>();
                CurTaskDesc = JO["info"]["task_info"]["task_name"].Value<string>();
                Debug.Log("当前领取任务：" + TodayIsTask + "===" + CurTaskType + "===" + CurTaskID + "===" + CurTaskDesc);
                CurTaskState = 0;
                if (mMainView != null)
                {
                    mMainView.ShowTaskState();
                }
                if (mTaskView != null)
                {
                    mTaskView.ShowTask();
                }
            }
            else
            {
                CurTaskID = -1;
                if (mMainView != null)
                {
                    mMainView.HideTaskState();
                }
            }
        }
    }

    /// <summary>
    /// 提交任务结果后获取返回值
    /// </summary>
    /// <param name="str"></param>
    private void TaskResultInfoCall(string str)
    {
        JObject JO = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str, null);
        Debug.Log("当前提交任务信息：" + str);
        if (JO != null)
        {
            //Status 1 2 表示任务已经完成  3 4表示任务未完成   获取现在的任务加1是下一个任务但服务器已经自动解锁
            if (JO["info"]["status"].Value<int>() == 1)
            {
                CurTaskState = 1;
                if (Singleton<TaskModel>.Instance.CurTaskType == "new")
                {
                    Singleton<PanelManager>.Instance.OpenPanel(81, false, true, false);
                    mTaskView = ResManager.GetInstance().GetCompentForID<TaskView>(81);
                    mTaskView.ShowTaskEnd(JO["info"]["reward"]["deer_money"].Value<string>());
                }
                else
                {
                    if (mMainView != null)
                    {
                        mMainView.ShowEveryTask(false, "NO." + Singleton<TaskModel>.Instance.CurTaskID + "任务完成鹿币*" + JO["info"]["reward"]["deer_money"].Value<string>());
                    }

                    if (CallBack != null)
                    {
                        CallBack();
                        CallBack = null;
                    }
                }

                // The gold value is overwritten with the server's user_balance, and then the main
                // view redraws the user info.
                GlobalVars.UserDatas.UserGold = JO["info"]["reward"]["user_balance"].Value<int>();
                if (mMainView != null)
                {
                    mMainView.UpdateUserInfo();
                }
            }
            else if (JO["info"]["status"].Value<int>() == 2)
            {
                CurTaskState = 1;
                if (CallBack != null)
                {
                    CallBack();
                    CallBack = null;
                }
            }

            else
            {
                if (CallBack != null)
                {
                    CallBack();
                    CallBack = null;
                }
            }
        }
        else
        {
            // A reply that can't be read still lets the caller go on.
            if (CallBack != null)
            {
                CallBack();
                CallBack = null;
            }
        }
    }

    /// <summary>
    /// 打开任务界面开始的界面
    /// </summary>
    /// <param name="info"></param>
    /// <param name="call"></param>
    public void OpenTaskStart(JArray info = null, System.Action call = null)
    {
        // ShowTask reads JInfo and CallBack back from this singleton, so both must be set before
        // it runs.
        JInfo = info;
        CallBack = call;
        Singleton<PanelManager>.Instance.OpenPanel(81, false, true, false);
        mTaskView = ResManager.GetInstance().GetCompentForID<TaskView>(81);
        mTaskView.ShowTask();
    }
}
