/*
 * Keeps a persistent object that runs every frame across scene loads. It watches network
 * reachability, opening the network panel once when the connection drops. On reconnect it closes
 * the panel and resends start-scene data. It also shows a health tip once the user's eye-model
 * time has passed since Awake. While user data exists, it refreshes the login token on a timer and
 * recomputes whether the VIP expiry has passed.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimerObjManager : SingletonMonoBehaviour<TimerObjManager>
{
    // Token刷新记录开始时间
    private float mTokenRefreshStart;

    // Token刷新定时器是否可用
    private bool mRefreshTokenTimerEnabled;

    /// <summary>
    /// True while the network panel is open, so that opening and closing happen once per outage
    /// rather than every frame.
    /// </summary>
    public bool IsShowNetError = false;

    public override void Awake()
    {
        base.Awake();
        // The health timer uses realtimeSinceStartup, so time scale does not slow it down.
        Singleton<HealythTimeModel>.Instance.StartTime = Time.realtimeSinceStartup;
        Singleton<HealythTimeModel>.Instance.IsUpdateTime = true;
        //设置为一个常驻物体
        DontDestroyOnLoad(this.gameObject);
    }
    void Update()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable && IsShowNetError == false)
        {
            IsShowNetError = true;
            //断网,并显示弹框
            Singleton<PanelManager>.Instance.OpenPanel(PanelPath.NETWORK_UI, true);
        }
        else if (Application.internetReachability != NetworkReachability.NotReachable && IsShowNetError == true)
        {
            //有网络了
            Singleton<PanelManager>.Instance.ClosePanel(PanelPath.NETWORK_UI);


            //重启应用,重启应 进行心跳重新请求
            StartSceneReSendData();
            IsShowNetError = false;
        }
        //设备的健康时间
        if (GlobalVars.UserDatas != null && Singleton<HealythTimeModel>.Instance.IsUpdateTime && (GlobalVars.UserDatas.EyeModelTime > 0))
        {
            // If NUM_SIXTY is 60, an EyeModelTime of 30 gives 1800 seconds before the tip opens.
            float healtyTimeValue = GlobalVars.UserDatas.EyeModelTime * GlobalVars.NUM_SIXTY;
            if ((Time.realtimeSinceStartup - Singleton<HealythTimeModel>.Instance.StartTime) >= healtyTimeValue)
            {
                // Clearing the flag stops this check, so the tip opens only once until something
                // sets the flag again.
                Singleton<HealythTimeModel>.Instance.IsUpdateTime = false;
                Singleton<PanelManager>.Instance.OpenPanel(PanelPath.READ_HEALTH_TIPS);
            }
        }

        // 记录刷新计时开始时间
        if (!mRefreshTokenTimerEnabled && GlobalVars.UserDatas != null)
        {
            mTokenRefreshStart = Time.time;
        }
        mRefreshTokenTimerEnabled = (GlobalVars.UserDatas != null);

        if (mRefreshTokenTimerEnabled && Time.time - mTokenRefreshStart > GlobalVars.TOKEN_TIMEOUT)
        {
            // The timer restarts before the request is sent, so a request still in flight is not
            // repeated on the next frames.
            mTokenRefreshStart = Time.time;

            // After the first refresh, the interval is overwritten globally to 10 times NUM_SIXTY
            // seconds.
            GlobalVars.TOKEN_TIMEOUT = 10 * GlobalVars.NUM_SIXTY;
            string refreshToken = PlayerPrefs.GetString("refresh_token");
            NetManager.Instance.RefreshToken(refreshToken,
            (string jsonStr) =>
            {
                Singleton<LoginController>.Instance.RefreshTokenHandler(jsonStr, false);
                DebugLogManager.DebugInfo("RefreshToken newToken received");
            });
        }

        //判断会员时间是否小于当前设备时间
        if (GlobalVars.UserDatas != null)
        {
            // Recomputed every frame; the VIP is marked overdue when the expiry is not later than
            // the device's current time.
            GlobalVars.UserDatas.VipIsOverdue = !LocalSystemTime(DateTime.Now, Singleton<UserDataManage>.Instance.GetDateTime(GlobalVars.UserDatas.VipExpired));
        }

    }
    /// <summary>
    /// Returns true only when authorizeTime is strictly later, so an expiry equal to now counts as
    /// expired.
    /// </summary>
    public bool LocalSystemTime(System.DateTime currentTime, System.DateTime authorizeTime)
    {
        return authorizeTime > currentTime;
    }

    //断网重启和重连应用时，进行心跳数据重新发送
    public void StartSceneReSendData()
    {
        // Data is resent only when the active scene is named "Start".
        if (SceneManager.GetActiveScene().name == "Start")
        {
            StartView.Instance.ReSendInitData();
        }
    }
}
