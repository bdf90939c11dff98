using BookReader;
using Newtonsoft.Json.Linq;

/// <summary>
/// 启动界面：向账号服务器发送用户初始化请求，回复的info（字段与UserData同名）保存为GlobalVars.UserDatas
/// </summary>
public class StartView : SingletonMonoBehaviour<StartView>
{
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
        if (jsondata != null)
        {
            GlobalVars.UserDatas = jsondata["info"].ToObject<UserData>();
        }
    }
}
