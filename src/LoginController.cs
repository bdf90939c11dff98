/*
 * Stores the new access and refresh tokens from a token-refresh reply.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// 登录控制：处理刷新Token的回复，info中的access_token为新Token，refresh_token为新的刷新Token
/// </summary>
public class LoginController : Singleton<LoginController>
{
    /// <summary>
    /// 刷新Token回复：成功时保存新Token（GlobalVars.AUTH_TOKEN）与刷新Token（PlayerPrefs "refresh_token"）
    /// </summary>
    /// <param name="jsonStr">服务器回复</param>
    /// <param name="isShowError">失败时是否弹出错误提示（后台定时刷新时不弹）</param>
    public void RefreshTokenHandler(string jsonStr, bool isShowError)
    {
        JObject jsondata;
        // The prompting path shows the server message to the user, while the silent path only logs
        // it. Both paths leave the stored tokens unchanged on failure.
        if (isShowError)
        {
            jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(jsonStr);
        }
        else
        {
            jsondata = JsonConvert.DeserializeObject<JObject>(jsonStr);
            if (jsondata["errorcode"].Value<int>() != 0)
            {
                Debug.LogError("刷新Token失败：" + jsondata["msg"].Value<string>());
                jsondata = null;
            }
        }
        if (jsondata == null)
        {
            return;
        }

        GlobalVars.AUTH_TOKEN = jsondata["info"]["access_token"].Value<string>();
        PlayerPrefs.SetString("refresh_token", jsondata["info"]["refresh_token"].Value<string>());
        // Writes PlayerPrefs to disk now rather than later, so the new refresh token is persisted
        // immediately.
        PlayerPrefs.Save();
    }
}
