/*
 * At Start, sends the user-init request and the version check through NetManager. Both replies are
 * JSON strings that MethodManager.ToJObject parses before use.
 */
using BookReader;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// 启动界面：启动时向账号服务器发送用户初始化请求，回复的info（字段与UserData同名）保存为GlobalVars.UserDatas；
/// 并检测版本，回复的info字段与VersionChecker同名：NewVersion（与VERSION_CODE同一形式）比VERSION_CODE新时，
/// 安卓（CheckVersion把iOS以外都报为安卓）设置ServerMD5并下载URL处的安装包，iOS打开URL（商店页面）
/// </summary>
public class StartView : SingletonMonoBehaviour<StartView>
{
    private void Start()
    {
        // ReSendInitData is public so the same request can be repeated later.
        ReSendInitData();
        SingletonMonoBehaviour<NetManager>.Instance.CheckVersion(CheckVersionCallBack);
    }

    /// <summary>
    /// 重新发送启动数据（断网恢复后）
    /// </summary>
    public void ReSendInitData()
    {
        SingletonMonoBehaviour<NetManager>.Instance.GetUserInitInfo(InitDataCallBack);
    }

    private void InitDataCallBack(string str)
    {
        DebugLogManager.DebugInfo("用户初始化数据==" + str);
        JObject jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        // A reply that fails to parse leaves the previous GlobalVars.UserDatas in place.
        if (jsondata != null)
        {
            GlobalVars.UserDatas = jsondata["info"].ToObject<UserData>();
        }
    }

    private void CheckVersionCallBack(string str)
    {
        JObject jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        // A missing NewVersion casts to null, and the comparison is then false. NewVersion 12
        // against VERSION_CODE "11" starts an update. VERSION_CODE must parse as an int.
        if (jsondata != null && (int?)jsondata["info"]["NewVersion"] > int.Parse(GlobalVars.VERSION_CODE))
        {
            VersionChecker checker = SingletonMonoBehaviour<VersionChecker>.Instance;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                checker.ToUpdatePage((string)jsondata["info"]["URL"]);
            }
            else
            {
                checker.ServerMD5 = (string)jsondata["info"]["ServerMD5"];
                // 更新界面在场景里是隐藏的，下载报进度前显示
                checker.versionView.gameObject.SetActive(true);
                // NewVersion is passed on as a string, alongside the download URL.
                checker.DownloadAPK((string)jsondata["info"]["URL"], (string)jsondata["info"]["NewVersion"]);
            }
        }
    }
}
