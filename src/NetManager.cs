/*
 * Wraps the app's HTTP API in one component: a public method builds a request, starts it as a
 * coroutine and returns at once, and the server's reply text reaches the caller's Action<string>
 * later. A typical method fills a WWWForm from its arguments, GlobalVars (book id, version code)
 * or SystemInfo, then copies form.headers so the form's own Content-Type survives. It then adds
 * the stored auth token and the current language as headers and hands URL, headers and body to
 * WWWManager.Instance.FastWWW. Apart from two placeholder strings, the methods share no fields;
 * they depend on global values read at call time, chiefly GlobalVars.AUTH_TOKEN and
 * GlobalVars.BookId, so those must be set before the matching request is made. Methods up to
 * GetBookAudioInfo first ask MethodManager for the network state and return without a request or a
 * callback when it is false. The demo region sends the device identifier under an ACCESS-TOKEN
 * header instead of the stored token, and it sends no language header.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using System.Collections;

/// <summary>
/// The class derives from SingletonMonoBehaviour&lt;NetManager&gt; and calls StartCoroutine
/// unqualified, so it is a MonoBehaviour and every request coroutine runs on this component. Unity
/// stops a component's coroutines when its GameObject is deactivated or destroyed, so the object
/// must stay alive for as long as replies are expected.
/// </summary>
public class NetManager : SingletonMonoBehaviour<NetManager>
{
    /// <summary>
    /// Field name for endpoints that take no arguments, so the form still has one field and a body
    /// to post. The server receives the pair null=null, not an empty form.
    /// </summary>
    string NoParamkey = "null";
    /// <summary>
    /// Value half of the placeholder pair. Nothing in this class reassigns either field, so every
    /// placeholder request carries the same pair.
    /// </summary>
    string NoParamvalue = "null";

    /// <summary>
    /// 获取在app处于活跃状态时返回
    /// </summary>
    public void GetActiveLoginInfo(Action<string> callBack)
    {
        // Returns before building anything when the network check reports false. callBack is not
        // invoked on this path, so a caller that waits for a reply before moving its UI forward
        // gets nothing. The same guard opens every method through GetBookAudioInfo.
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }    

        WWWForm form = new WWWForm();
        // Device identity: did, device_brand, device_model, device_os and app_version.
        // LoginByWechat sends the same five fields, so the server receives matching device data
        // from the login and from this active-state report.
        form.AddField("did", SystemInfo.deviceUniqueIdentifier);
        form.AddField("device_brand", SystemInfo.deviceName);
        form.AddField("device_model", SystemInfo.deviceModel);
        form.AddField("device_os", SystemInfo.operatingSystem);
        form.AddField("app_version", GlobalVars.APP_VERSION);

        // form.headers is copied first so the Content-Type that WWWForm computes for its body goes
        // with the request. The extra headers are added with Dictionary.Add, which throws
        // ArgumentException on a key that is already present. TokenParam and LanuageParam must
        // therefore differ from each other and from any header the form supplies.
        var headers = new Dictionary<string, string>(form.headers);
        // The token is read from GlobalVars when the method runs. A request started before a new
        // token is stored goes out with whatever value was there at that moment.
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        // The language header is also read at call time. Changing the language afterwards does not
        // affect requests that have already started.
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        // StartCoroutine returns straight away, and callBack runs only after the FastWWW coroutine
        // ends. Two calls made back to back become separate coroutines, and nothing here fixes the
        // order of their replies.
        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.ACTIVELOGIN_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取应该进入游戏的信息
    /// </summary>
    public void GetUserInitInfo(Action<string> callBack)
    {
        // Same guard as GetActiveLoginInfo: when offline, no request is sent and no callback is
        // made.
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }

        WWWForm form = new WWWForm();
        // The endpoint needs no arguments, so the placeholder pair is the only field in the body.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        // Same body and headers as the other no-argument requests; only the URL constant differs.
        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.USERDATA_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取默认宝贝信息
    /// </summary>
    public void GetDefaultChildInfo(Action<string> callBack)
    {
        // The guard sits before the form is built, so nothing is allocated when it fires.
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        // The reply is passed through as raw text. Parsing it is left to the callback.
        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEFAULTCHILD_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 发送获取地图信息请求
    /// </summary>
    public void GetMapInfo(string id,string from,Action<string> callBack,int isUpgrade=0)
    {
        // Logged before the network check, so the line appears even when the request is then
        // skipped.
        DebugLogManager.DebugInfo("地图开始----服务器");
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // id and from are posted as strings exactly as given; nothing here checks their format or
        // emptiness.
        form.AddField("game_id", id);
        form.AddField("from", from);
        // is_upgrade uses the int overload of AddField, which writes the decimal text. The default
        // 0 is sent rather than omitted, so GetMapInfo("5", "home", cb) posts game_id=5, from=home
        // and is_upgrade=0.
        form.AddField("is_upgrade", isUpgrade);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETMAP_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取记录
    /// </summary>
    public void GetRecordInfo(Action<string> callBack)
    {
        // Network guard as above; offline calls return with no callback.
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // Placeholder body for a no-argument endpoint.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETUSERRECORDAUDIO, headers, form.data, callBack));
    }

    /// <summary>
    /// 请求购买商品
    /// </summary>
    public void ShopBuyInfo(string id, Action<string> callBack)
    {
        // Network guard; no purchase request is sent while offline, and the caller hears nothing
        // back.
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // The item is identified only by props_no. No price or quantity field is sent with the
        // purchase.
        form.AddField("props_no", id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        // ChangeEquip posts the same single props_no field. The two differ only in URL, so a call
        // to the wrong method still sends a well-formed body to the other endpoint.
        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETSHOPBUY, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取商城信息
    /// </summary>
    public void GetShopPropInfo(Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // No arguments; the placeholder pair keeps the body non-empty.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETPROPLIST, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取当前用户装备信息
    /// </summary>
    public void GetCurUserEquInfo(Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // Placeholder body again; this request depends only on the token header to identify the
        // user.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETUSERDRESS, headers, form.data, callBack));
    }

    /// <summary>
    /// 上传截图
    /// </summary>
    public void UpScreenShot(byte[] bytes, Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // AddBinaryData turns the form into multipart/form-data. The screenshot bytes go out as a
        // file part named screen_shot.
        form.AddBinaryData("screen_shot", bytes);

        // form.headers is read after the binary part is added, so the copied Content-Type already
        // carries the multipart boundary. A hand-built header set would lose that boundary.
        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.UPLOAD_SCREENSHOT, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取章节里书出场图片信息
    /// </summary>
    public void GetBookIconInfo(Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // Reads GlobalVars.BookId at call time. It must already hold the current book, because the
        // method takes no book argument.
        form.AddField("book_id", GlobalVars.BookId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETBOOKICON_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取当前用户拥有道具信息
    /// </summary>
    public void GetUserPropInfo(Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // Placeholder body; the owned-props list is chosen by the token header alone.
        form.AddField(NoParamkey, NoParamvalue); ;

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETUSERPACK, headers, form.data, callBack));
    }

    /// <summary>
    /// 切换装备
    /// </summary>
    public void ChangeEquip(string id, Action<string> callBack)
    {
        // Network guard; offline calls send nothing and get no callback.
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // Same props_no field as ShopBuyInfo, posted to the equip URL instead.
        form.AddField("props_no", id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DRESSPROPS, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取亲子家长题时间口诀单词对于数字图片
    /// </summary>
    public void GetFamilyImageResult(Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }

        WWWForm form = new WWWForm();
        // Same book_id-only body as GetBookIconInfo, posted to the graphical key-code URL.
        form.AddField("book_id", GlobalVars.BookId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETGRAPHICALKEYCODE_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 验证验证码
    /// </summary>
    public void GetVerificationResult(string inputInfo, Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // The user's typed text is posted as it is, with no trimming or length check. An empty
        // string goes out as an empty captcha_value field.
        form.AddField("captcha_value", inputInfo);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.CHECKGRAPHICALKEYCODE_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取解锁测试面板结果 验证激活码
    /// </summary>
    /// <param name="inputInfo">激活码</param>
    /// <param name="callBack">回掉信息</param>
    public void GetKeyPanelResult(string inputInfo, Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // Sends the global book id together with the user's code. GetExchangeActiveCodeToServer
        // posts the same two fields to another URL, without the network guard.
        form.AddField("book_id", GlobalVars.BookId);
        form.AddField("active_code", inputInfo);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETKEYCODE_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取每关上星及解锁情况
    /// </summary>
    public void GetLevelListInfo(Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // Placeholder body; the level list is chosen by the token header.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETLEVELLIST_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取阅读书记录
    /// </summary>
    /// <param name="callBack"></param>
    public void GetReadFinishInfo(Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // The book comes from GlobalVars.BookId, so this reports on whichever book is current when
        // the call is made.
        form.AddField("book_id", GlobalVars.BookId);

        // Tags the request with the running platform. On any platform other than Android, iPhone
        // player or Windows player, such as the editor, no app_assetbundle field is added and
        // book_id goes alone.
        if (Application.platform == RuntimePlatform.Android)
        {
            form.AddField("app_assetbundle", "android");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            form.AddField("app_assetbundle", "ios");
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            form.AddField("app_assetbundle", "windows");
        }
        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.READFINISH, headers, form.data, callBack));
    }


    /// <summary>
    /// 自动下载消息提示
    /// </summary>
    /// <param name="callBack"></param>
    public void GetHideInfo(Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // There is no Windows branch here. On Windows, in the editor or on any other platform
        // neither field is added, and the form has no fields at all.
        if (Application.platform == RuntimePlatform.Android)
        {
            form.AddField("app_assetbundle", "android");
            // The version is sent only together with the platform tag. Here the key is version,
            // while CheckVersion and GetBattleToServer send the same GlobalVars value as
            // version_code.
            form.AddField("version", GlobalVars.VERSION_CODE);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            form.AddField("app_assetbundle", "ios");
            form.AddField("version", GlobalVars.VERSION_CODE);
        }

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.HIDEMESSAGE, headers, form.data, callBack));
    }


    /// <summary>
    /// 检查Token
    /// </summary>
    /// <param name="callBack"></param>
    public void CheckTokenInfo(Action<string> callBack)
    {
        // GetNetworkState is queried twice: once for this log line and again for the guard below.
        DebugLogManager.DebugInfo("网络状况=" + MethodManager.Instance.GetNetworkState());
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // The token travels as the access_token form field, not as a TokenParam header; only the
        // language header is added below.
        form.AddField("access_token", GlobalVars.AUTH_TOKEN);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        // Logs the endpoint URL, not the token.
        Debug.Log("检测Token=" + GlobalVars.CHECKTOKEN);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.CHECKTOKEN, headers, form.data, callBack));
    }

    /// <summary>
    /// 清除记录 void audio
    /// </summary>
    /// <param name="callBack"></param>
    public void DeleteAudioInfo(Action<string> callBack, string pageKey = "-1")
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("book_id", GlobalVars.BookId);
        // "-1" means no page. DeleteAudioInfo(cb) sends only book_id, while DeleteAudioInfo(cb,
        // "3") adds page_no=3. The test is exact string equality, so "-01" or " -1" count as real
        // page keys.
        if (pageKey != "-1")
        {
            form.AddField("page_no", pageKey);
        }

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DELETEAUDIO, headers, form.data, callBack));
    }

    /// <summary>
    /// 发送失败信息给面板
    /// </summary>
    /// <param name="gameId"></param>
    /// <param name="levelId"></param>
    /// <param name="callBack"></param>
    public void GetFallDownInfo(string gameId, string levelId, Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }

        WWWForm form = new WWWForm();
        // game_id and level_no are posted as given. GetMapPanelToServer takes the same two
        // arguments in the same order but sends them to another URL, without the network guard.
        form.AddField("game_id", gameId);
        form.AddField("level_no", levelId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.FALLDOWNURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 切换页数 发送页数
    /// </summary>
    /// <param name="totalPage"></param>
    /// <param name="curPage"></param>
    public void GetPageReadFinishInfo(string curPage, string totalPage, Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("book_id", GlobalVars.BookId);
        // Both page values are strings, so the caller formats the numbers. For example, "4" and
        // "12" go out as current_page=4 and total_page=12.
        form.AddField("current_page", curPage);
        form.AddField("total_page", totalPage);

        // Same three-way platform tag as GetReadFinishInfo; other platforms leave the field out.
        if (Application.platform == RuntimePlatform.Android)
        {
            form.AddField("app_assetbundle", "android");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            form.AddField("app_assetbundle", "ios");
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            form.AddField("app_assetbundle", "windows");
        }
        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.PAGEFINISH, headers, form.data, callBack));
    }

    /// <summary>
    /// 发送进入阅读模式关卡的阅读进度
    /// </summary>
    /// <param name="time"></param>
    /// <param name="callBack"></param>
    public void GetReadTimeInfo(string time, Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("book_id", GlobalVars.BookId);
        // time goes out as use_time in whatever string form the caller chose; no unit or format is
        // fixed here.
        form.AddField("use_time", time);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.READTIME, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取图书资源
    /// </summary>
    /// <param name="callBack"></param>
    public void GetBookAudioInfo(Action<string> callBack)
    {
        if (!MethodManager.Instance.GetNetworkState())
        {
            return;
        }
        WWWForm form = new WWWForm();
        // The book comes from the global, like the other reading-progress calls.
        form.AddField("book_id", GlobalVars.BookId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        // Unlike the other methods, this one bypasses WWWManager and runs its own coroutine below.
        // Its failure reply is therefore the fixed string "error", not whatever FastWWW reports.
        StartCoroutine(WWWWGetBookAudioInfo(GlobalVars.GETBOOKAUDIO, headers, form.data, callBack));
    }

    IEnumerator WWWWGetBookAudioInfo(string url, Dictionary<string, string> headers, byte[] data, Action<string> callback)
    {
        WWW www = new WWW(url, data, headers);
        // Yielding the WWW suspends the coroutine until the download completes or fails.
        yield return www;
        // A null or empty error string counts as success. A server body that is itself the text
        // "error" would look the same to the callback as a transport failure.
        if (string.IsNullOrEmpty(www.error))
        {
            callback(www.text);
        }
        else
        {
            // Only the log gets the transport message; the caller sees just the sentinel.
            DebugLogManager.DebugInfo("www.error=" + www.error);
            callback("error");
        }
        www.Dispose();
        // The AsyncOperation returned here is not yielded on, so the coroutine ends while the
        // unload may still be running.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 点击已下载过
    /// </summary>
    /// <param name="bookId"></param>
    /// <param name="callBack"></param>
    public void GetDownLoadBookToServer(string bookId, Action<string> callBack)
    {
        // From here on, no method checks the network. The request starts whatever the connection
        // state, and failure handling is left to FastWWW and the callback. This method also takes
        // the book id as an argument instead of reading GlobalVars.BookId.
        WWWForm form = new WWWForm();
        form.AddField("book_id", bookId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DOWNLOADBOOKURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 通知api pk地图是否通过
    /// </summary>
    /// <param name="callBack"></param>
    public void GetMapPanelToServer(string gameId, string levelId, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Takes gameId and levelId in the same order as GetFallDownInfo; only the order of the
        // AddField calls differs.
        form.AddField("level_no", levelId);
        form.AddField("game_id", gameId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETMAPPANEL, headers, form.data, callBack));
    }

    /// <summary>
    /// 读书地图阅读中 隔一定时间发送一次阅读进度
    /// </summary>
    /// <param name="process"></param>
    /// <param name="callBack"></param>
    public void GetReadProcessToServer(string process, string time, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The book comes from the global, while process and time are strings formatted by the
        // caller. Calls repeated on a timer each start their own independent coroutine.
        form.AddField("book_id", GlobalVars.BookId);
        form.AddField("progress", process);
        form.AddField("time", time);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.READPROCESS_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取热更新信息
    /// </summary>
    public void GetBattleToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Platform tag with the same three branches as GetReadFinishInfo.
        if (Application.platform == RuntimePlatform.Android)
        {
            form.AddField("app_assetbundle", "android");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            form.AddField("app_assetbundle", "ios");
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            form.AddField("app_assetbundle", "windows");
        }
        // version_code is added whatever the platform. In the editor, where no branch matches, the
        // form carries version_code alone.
        form.AddField("version_code", GlobalVars.VERSION_CODE);
        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.BATTLE_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取亲子阅读眼睛列表
    /// </summary>
    /// <param name="callBack"></param>
    public void GeEyeListToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body; the eye list is chosen by the token header.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.FAMILYEYE_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 修改眼睛模型
    /// </summary>
    /// <param name="callBack"></param>
    public void GeEyeSetToServer(string id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The chosen model id is posted as eye_model_id, exactly as passed.
        form.AddField("eye_model_id", id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.FAMILYEYESET_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取消息数
    /// </summary>
    /// <param name="callBack"></param>
    public void GeMsgToServer(Action<string> callBack, string id = "-1")
    {
        WWWForm form = new WWWForm();
        // Unlike DeleteAudioInfo and GeReadTreeMapToServer, the "-1" default is not filtered out.
        // GeMsgToServer(cb) posts notify_id=-1, and its meaning is left to the server.
        form.AddField("notify_id", id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.MSG_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// Posts a raw JSON body instead of a form. data is encoded as UTF-8 bytes and sent as
    /// application/json, so it must already be a complete JSON document; nothing here checks it.
    /// The whole payload is logged first.
    /// </summary>
    public void setScore(string data, Action<string> callBack)
    {
        Debug.Log("data ===== " + data);
        // With no WWWForm, the dictionary starts empty and Content-Type must be added by hand. Add
        // would throw if TokenParam or LanuageParam were "Content-Type".
        var headers = new Dictionary<string, string>();
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);
        headers.Add("Content-Type", "application/json");
        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.SETSCORE_URL, headers, System.Text.Encoding.UTF8.GetBytes(data), callBack));
    }

    /// <summary>
    /// 删除消息
    /// </summary>
    /// <param name="callBack"></param>
    public void GeMsgDeleteToServer(string id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The message id goes out under the key notification, not notify_id as in GeMsgToServer.
        form.AddField("notification", id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.MSGDELETE_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 设置语言
    /// </summary>
    /// <param name="callBack"></param>
    public void GetLanguageSetToServer(string lanuage, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The new language goes in the lang field, while the header still carries Localization's
        // current language. The two differ on this request whenever the local switch has not
        // happened yet.
        form.AddField("lang", lanuage);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.LANGUAGESET_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 设置网络
    /// </summary>
    /// <param name="callBack"></param>
    public void GetNetWorkSetToServer(string net, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // net is posted as the network field exactly as passed.
        form.AddField("network", net);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.NETWORKSET_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 关于自己
    /// </summary>
    /// <param name="callBack"></param>
    public void GetAboutToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body; this request sends no argument of its own.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.ABOUTME_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 兑换活动码
    /// </summary>
    /// <param name="code"></param>
    /// <param name="callBack"></param>
    public void GetActivationCodeToServer(string code, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Only active_code is sent. GetExchangeActiveCodeToServer and GetKeyPanelResult also send
        // the global book id.
        form.AddField("active_code", code);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.ACTIVATIONCODE_URL, headers, form.data, callBack));
    }


    /// <summary>
    /// 问题与反馈
    /// </summary>
    /// <param name="callBack"></param>
    public void GetHelpToServer(Action<string> callBack, string type, string id)
    {
        WWWForm form = new WWWForm();
        // callBack comes first in this signature, unlike most methods here. type and id are posted
        // as strings.
        form.AddField("article_type", type);
        form.AddField("article_id", id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.HELP_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 微信登录
    /// </summary>
    public void LoginByWechat(string code, string force, Action<string> callBack)
    {
        // No TokenParam header is added. Identity rests on code and force plus the five device
        // fields also sent by GetActiveLoginInfo.
        WWWForm form = new WWWForm();
        form.AddField("force", force);
        form.AddField("code", code);
        form.AddField("did", SystemInfo.deviceUniqueIdentifier);
        form.AddField("device_brand", SystemInfo.deviceName);
        form.AddField("device_model", SystemInfo.deviceModel);
        form.AddField("device_os", SystemInfo.operatingSystem);
        form.AddField("app_version", GlobalVars.APP_VERSION);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);


        // The path is appended to ACCOUNTBASE_URL with no separator, so that constant must end in
        // a slash. A base without one would run host and path together into a single bad segment.
        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.ACCOUNTBASE_URL + "api/v1/loginByWechat", headers, form.data, callBack));

    }

    /// <summary>
    /// 按小鹿币购买绘本
    /// </summary>
    public void GetBuyDeerMoneyToServer(string price, string buy_option, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // price is a caller string, so the client's idea of the price is what gets posted.
        // buy_option is also sent as given, and the book comes from GlobalVars.BookId.
        form.AddField("book_price", price);
        form.AddField("book_id", GlobalVars.BookId);
        form.AddField("buy_option", buy_option);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEERMONEY_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 兑换活动码
    /// </summary>
    public void GetExchangeActiveCodeToServer(string code, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Same two fields as GetKeyPanelResult, posted to the exchange URL without a network
        // guard.
        form.AddField("book_id", GlobalVars.BookId);
        form.AddField("active_code", code);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);


        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.EXCHANGEACTIVECODE_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 刷新token
    /// </summary>
    public void RefreshToken(string refresh_token, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The refresh token goes in the body and no TokenParam header is added, so this request
        // does not depend on the value currently in GlobalVars.AUTH_TOKEN.
        form.AddField("refresh_token", refresh_token);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);


        // Same concatenation rule as LoginByWechat: ACCOUNTBASE_URL must end in a slash.
        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.ACCOUNTBASE_URL + "api/v1/refreshToken", headers, form.data, callBack));
    }

    /// <summary>
    /// 亲子阅读出现列表
    /// </summary>
    public void GeReadTreeListToServer(string page, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // page is a string, so the caller chooses its format and starting value.
        form.AddField("page", page);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.READTREELIST_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 亲子阅读出现地图接口
    /// </summary>
    public void GeReadTreeMapToServer(string plan_id, string bookid, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        form.AddField("plan_id", plan_id);
        // "-1" means no book. GeReadTreeMapToServer("7", "-1", cb) sends plan_id=7 alone, while
        // any other bookid also adds book_id.
        if (bookid != "-1")
        {
            form.AddField("book_id", bookid);
        }

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.READTREEMAP_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取亲子书下一天的地图信息
    /// </summary>
    public void GetNewRecommendPlanToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body; the next day's plan is chosen by the token header alone.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.NEWRECOMMENDREADPLAN_URL, headers, form.data, callBack));
    }


    /// <summary>
    /// 发送给服务器“想要加入阅读“按钮点击
    /// </summary>
    public void GeWantToServer(string plan_id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Only the plan id identifies which plan the user wants to join.
        form.AddField("plan_id", plan_id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.WANT_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 是否已下载绘本过
    /// </summary>
    public void GetCheckDownLoadBookToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Asks about the book in GlobalVars.BookId, unlike GetDownLoadBookToServer, which takes
        // the id as an argument.
        form.AddField("book_id", GlobalVars.BookId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);


        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.CHECKDOWNLOADBOOK_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 用户行为统计上报
    /// </summary>
    public void SendStatisticsToServer(string eventId)
    {
        WWWForm form = new WWWForm();
        // The event id is posted as given; no other context is attached besides the two headers.
        form.AddField("event_id", eventId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        // Passes null as the callback, so the reply is not delivered to any caller. How FastWWW
        // handles a null callback is up to WWWManager.
        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.NEWSTATISTICSURL, headers, form.data, null));
    }

    /// <summary>
    ///  读完绘本最后的大奖
    /// </summary>
    public void GetReadEndAwardToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The award is requested for the book currently in GlobalVars.BookId.
        form.AddField("book_id", GlobalVars.BookId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.READENDAWARD_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 今天的阅读任务是否已完成
    /// </summary>
    /// <param name="planid"></param>
    public void GetTodayCompleteStateToServer(string planid, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // planid is posted as plan_id; the parameter spelling differs from the field name.
        form.AddField("plan_id", planid);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.TODAYCOMPLETESTATE_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取未阅读计划
    /// </summary>
    public void GetNoReadPlanToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body; no plan argument is needed for this list.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETNOREADPLAN_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取推荐加入的计划
    /// </summary>
    public void GetRecommedPlanToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body, same shape as GetNoReadPlanToServer, differing only in URL.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETRECOMMEDPLAN_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 阅读模式地图上获取推荐加入的计划
    /// </summary>
    public void GetRecommedPlanOnMapToServer(string planId, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The map version of the recommended-plan request sends the plan id that
        // GetRecommedPlanToServer does without.
        form.AddField("plan_id", planId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETRECOMMENDPLANONMAP_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取阶段书信息
    /// </summary>
    public void GetStageBookToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Stage info is fetched for the current global book.
        form.AddField("book_id", GlobalVars.BookId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETSTAGEBOOK_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 保存阶段信息到服务器
    /// </summary>
    public void SaveStageBookToServer(string stage_id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The global book id and the caller's stage id go together, so a stage is always saved
        // against whichever book is current.
        form.AddField("book_id", GlobalVars.BookId);
        form.AddField("stage_id", stage_id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.SAVESTAGEBOOK_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// Same shape as SaveStageBookToServer, but the argument is sent as total_stage and to
    /// SAVESTAGEBOOK_URL2. The parameter named stage_id therefore fills the total_stage field.
    /// </summary>
    public void SaveStageBook2ToServer(string stage_id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        form.AddField("book_id", GlobalVars.BookId);
        form.AddField("total_stage", stage_id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.SAVESTAGEBOOK_URL2, headers, form.data, callBack));
    }

    /// <summary>
    /// 联调打点功能
    /// </summary>
    public void GetChannelToServer(string channel_label, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The channel label is posted as given, with the usual token and language headers.
        form.AddField("channel_label", channel_label);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.CHANNEL_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 检查H5页面是否应该显示同样通过这个判断是否要更新
    /// </summary>
    public void GetCheckH5StateToServer(string app_assetbundle, string version, Action<string> callBack)
    {
        // No token header is sent. The platform and version come from the caller as free strings,
        // unlike CheckVersion, which works them out itself.
        WWWForm form = new WWWForm();
        form.AddField("app_assetbundle", app_assetbundle);
        form.AddField("version_code", version);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.CHECKH5STATE_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 版本检测
    /// </summary>
    /// <param name="callBack"></param>
    public void CheckVersion(Action<string> callBack)
    {
        DebugLogManager.DebugInfo("版本检测");
        // Defaults to "android", so every platform other than iPhone reports itself as Android.
        // For example, a Windows player or the editor leaves assetBundle as "android".
        string assetBundle = "android";
        // This branch reassigns the default value and leaves it unchanged.
        if (Application.platform == RuntimePlatform.Android)
        {
            assetBundle = "android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            assetBundle = "ios";
        }
        WWWForm form = new WWWForm();
        form.AddField("app_assetbundle", assetBundle);
        form.AddField("version_code", GlobalVars.VERSION_CODE);

        var headers = new Dictionary<string, string>(form.headers);
        // Only the language header is added; the version check sends no token.
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.VERSION_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 发送读书结束的简单总分到服务器
    /// </summary>
    public void GetSaveScoreToServer(int score, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        form.AddField("book_id", GlobalVars.BookId);
        // score.ToString() gives the decimal text, so 85 becomes "85".
        form.AddField("child_score", score.ToString());

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.SAVESCOREURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 发送读书结束后各个环节的分数，时间，正确率—保存阅读记录
    /// isquit 1主动退出 -1被动退出(页面完成)
    /// </summary>
    public void GetSaveReadingRecordsToServer(int use_time, int score, string correct_rate, Action<string> callBack, int isQuit = -1)
    {
        WWWForm form = new WWWForm();
        form.AddField("book_id", GlobalVars.BookId);
        // Both ints go out as their decimal text, for example use_time=120 and score=90.
        form.AddField("use_time", use_time.ToString());
        form.AddField("score", score.ToString());
        // correct_rate is already a string, so ToString() returns it unchanged. A null
        // correct_rate throws NullReferenceException here, before any request starts.
        form.AddField("correct_rate", correct_rate.ToString());
        // The default -1 leaves is_quit out of the body. Passing 1 adds is_quit=1, and any other
        // value except -1 is also sent as given.
        if (isQuit != -1)
        {
            form.AddField("is_quit", isQuit);
        }
        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.SAVERECORDSURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取最近一次阅读记录
    /// </summary>
    public void GetNewReadingRecordsToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The latest record is asked for the current global book.
        form.AddField("book_id", GlobalVars.BookId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETNEWREADINGURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取统计中记录  后面是是否马上加入阅读计划  个人/亲子
    /// </summary>
    public void getReadingRecordsForIndexToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body; the summary records are chosen by the token header.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETREADINGFORINDEXURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取具体阅读记录
    /// </summary>
    public void getReadingRecordsToServer(int page_no, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Uses the int overload of AddField, so getReadingRecordsToServer(1, cb) posts page_no=1.
        // The first page number is decided by callers and the server.
        form.AddField("page_no", page_no);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETREADINGRECORDSURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取账户明细
    /// </summary>
    public void getAccountDetailToServer(int page_no, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Same paging field as getReadingRecordsToServer, posted to the account-detail URL.
        form.AddField("page_no", page_no);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETACCOUNTDETAILURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取图书排行
    /// </summary>
    public void getRankForBookToServer(int page_no, string bookid, string position, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // bookid here is an argument, not GlobalVars.BookId, so rankings for any book can be asked
        // for. position is sent as the caller's string.
        form.AddField("page_no", page_no);
        form.AddField("book_id", bookid);
        form.AddField("position", position);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETRANKFORBOOKURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取全球冠军排行榜
    /// </summary>
    public void getRankForAllToServer(int page_no, string position, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Same paging and position fields as the book ranking, but with no book id.
        form.AddField("page_no", page_no);
        form.AddField("position", position);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETRANKFORALLURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取main界面中通知表情
    /// </summary>
    public void getTodayTaskOnIndexToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body; the index notification data depends only on the token header.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETTODAYYASKONINDEXURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取地图中宝箱
    /// </summary>
    public void getGiftBoxListOnMapToServer(string plan_id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Gift boxes are listed per plan id.
        form.AddField("plan_id", plan_id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETGIFTBOXLISTONMAPURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 如何在地图中打开宝箱
    /// </summary>
    public void getOpenGiftBoxListOnMapToServer(string plan_id, string page_no, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Opening a box on the map takes both the plan and the page number, each as a caller
        // string.
        form.AddField("plan_id", plan_id);
        form.AddField("page_no", page_no);


        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETOPENGIFTBOXURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 如何在计划中查看宝箱
    /// </summary>
    public void getGiftBoxListOnPlanToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body; plan-side box list needs no argument.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETGIFTBOXLISTONPLANURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 计划中打开宝箱
    /// </summary>
    public void getOpenGiftBoxListOnPlanToServer(string page_no, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The plan-side open call needs only page_no, unlike the map version, which also needs
        // plan_id.
        form.AddField("page_no", page_no);


        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETOPENGIFTBOXONPLANURL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取3月活动
    /// </summary>
    public void getActivityToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // version_code is added before the platform tag. Field order in the body follows the order
        // of the AddField calls.
        form.AddField("version_code", GlobalVars.VERSION_CODE);
        // Same three-branch platform tag; on other platforms only version_code is sent.
        if (Application.platform == RuntimePlatform.Android)
        {
            form.AddField("app_assetbundle", "android");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            form.AddField("app_assetbundle", "ios");
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            form.AddField("app_assetbundle", "windows");
        }
        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.ACTIVITY_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取用户权限帮助
    /// </summary>
    public void getUserHelpToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body for the permission-help text.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.USERHELP_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取注册提示信息
    /// </summary>
    public void getRegisterPromptToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body for the registration prompt.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.REGISTERPROMPT_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取点点点数据
    /// </summary>
    public void getTabInfoToServer(int score, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Sends the current global book and the int score as decimal text.
        form.AddField("book_id", GlobalVars.BookId);
        form.AddField("score", score.ToString());

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETTABINFO_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取视频配音作品列表
    /// </summary>
    public void getDubbingListToServer(int pageno, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // pageno is turned into a string before AddField, which gives the same text the int
        // overload would write.
        form.AddField("page_no", pageno.ToString());

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETDUBBINGLIST_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 删除配音
    /// </summary>
    public void getDeleteDubbingToServer(int id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The dubbing id is converted to a string and posted as id.
        form.AddField("id", id.ToString());

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DELETEDUBBING_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取配音作品详情
    /// </summary>
    public void getDubbingDetailsInfoToServer(int id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Same single id field as getDeleteDubbingToServer, posted to the details URL, so the two
        // are told apart only by URL.
        form.AddField("id", id.ToString());

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETDETAILSINFO_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 保存zip到服务器
    /// </summary>
    public void getSaveZipToServer(int score, byte[] bytes, Action<string> callBack)
    {
        // Mixes plain fields with binary data. score uses the int overload.
        WWWForm form = new WWWForm();
        form.AddField("book_id", GlobalVars.BookId);
        form.AddField("score", score);
        // The zip bytes become a multipart file part, so the form.headers copied next carries the
        // multipart boundary.
        form.AddBinaryData("zip", bytes);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.SAVEZIP_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取分享累计获得小鹿币
    /// </summary>
    public void getDubbingShareToServer(int id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The id is posted under the key voice_id.
        form.AddField("voice_id", id.ToString());

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DUBBINGSHARE_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 分享成功领奖
    /// </summary>
    public void getShareAwardToServer(int id, int target, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // id and target both go out as decimal text.
        form.AddField("id", id.ToString());
        form.AddField("target", target.ToString());

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.SHAREAWARD_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 保存绘本星级
    /// </summary>
    public void getSaveBookStarToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The star rating is saved for the current global book; no rating value is sent from here.
        form.AddField("book_id", GlobalVars.BookId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.SAVEBOOKSTAR_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取任务
    /// </summary>
    public void getTaskToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body for the task list.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETTASK_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取任务结果
    /// </summary>
    public void getTaskResultToServer(string type, int id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The task type string and the numeric task id identify which result to fetch.
        form.AddField("task_type", type);
        form.AddField("task_id", id.ToString());

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETTASKRESULT_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 保存单元记录
    /// </summary>
    public void saveUnitScoreToServer(string unit, string score, string time, string correctrate, Action<string> callBack)
    {
        // Apart from the book id, every value is a caller string, so the formats of score, time
        // and correct rate are fixed by callers. Compare GetSaveReadingRecordsToServer, which
        // takes use_time and score as ints.
        WWWForm form = new WWWForm();
        form.AddField("book_id", GlobalVars.BookId);
        form.AddField("unit", unit);
        form.AddField("score", score);
        form.AddField("use_time", time);
        form.AddField("correct_rate", correctrate);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.SAVEUNITRECORDS_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 读取单元记录
    /// </summary>
    public void getUnitScoreToServer(string unit, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Reads back the unit record for the current global book and the given unit string.
        form.AddField("book_id", GlobalVars.BookId);
        form.AddField("unit", unit);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.GETUNITRECORDS_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取阅读信息
    /// </summary>
    public void getReadInfoToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body for the reading info request.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.SHOWREADINFO, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取英文列表
    /// </summary>
    public void getEnglishBookListToServer(string pageno, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // pageno is already a string here, unlike the int paging methods above.
        form.AddField("page_no", pageno);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.SHOWENGLISHBOOKLIST, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取日志参数开关
    /// </summary>
    public void getAppDebugToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body; what the reply switches on is left to callBack.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.APPDEBUG, headers, form.data, callBack));
    }

    /// <summary>
    /// 发送日志
    /// </summary>
    public void getSaveAppDebugToServer(string info, Action<string> callBack = null)
    {
        // The callBack parameter is replaced before anything else, so whatever the caller passes
        // is never used and replies go to APPDebug.
        callBack = APPDebug;

        // Log uploads are gated by GlobalVars.IsAppDebug; when it is false the method returns
        // without sending.
        if (!GlobalVars.IsAppDebug)
        {
            return;
        }
        WWWForm form = new WWWForm();
        // Each log line is tagged with the device identifier, so entries from one device can be
        // grouped together.
        form.AddField("did", SystemInfo.deviceUniqueIdentifier);
        form.AddField("info", info);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.SAVEAPPDEBUG, headers, form.data, callBack));
    }

    /// <summary>
    /// Receives the server's reply to a log upload and discards it, because its body is empty.
    /// </summary>
    void APPDebug(string str)
    {
        
    }


    #region demo
    /// <summary>
    /// 初始demo
    /// </summary>
    public void getMainToServer(string levelid, Action<string> callBack)
    {
        // From this region on, the device's unique identifier is sent under the literal header
        // ACCESS-TOKEN instead of GlobalVars.AUTH_TOKEN, and no language header is added. These
        // requests therefore do not depend on the stored token.
        WWWForm form = new WWWForm();
        form.AddField("user_level", levelid);

        var headers = new Dictionary<string, string>(form.headers);
        // Add would throw if the form's own headers already used the key ACCESS-TOKEN.
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_MAIN_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取视频数据
    /// </summary>
    public void getVideoToServer(string id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The video id is posted as given; the same single field is sent by
        // getVideoDubbingToServer to another URL.
        form.AddField("video_id", id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_VIDEO_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取是否存在录音
    /// </summary>
    public void getVideoDubbingToServer(string id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Same body as getVideoToServer; only the URL differs.
        form.AddField("video_id", id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_VIDEODUBBING_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 上传配音作品
    /// </summary>
    public void getVideoDubbingUploadToServer(string id, string score, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The score is a caller string, so its format is decided by the caller.
        form.AddField("video_id", id);
        form.AddField("score", score);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_DUBBINGUPLOAD_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取作品列表
    /// </summary>
    public void getRecordListToServer(int pageno, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // pageno is stringified before being added, like getDubbingListToServer.
        form.AddField("page_no", pageno.ToString());

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_RECORDLIST_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 删除作品
    /// </summary>
    public void getDeteleRecordToServer(string id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Records are addressed by record_id here, while videos use video_id.
        form.AddField("record_id", id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_DELETERECORD_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取作品详情
    /// </summary>
    public void getRecordDetailToServer(string id, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Same record_id body as the delete call, sent to the detail URL.
        form.AddField("record_id", id);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_RECORDDETAIL_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 账户初始状态
    /// </summary>
    public void getUserInitToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Only the platform tag is sent. On platforms outside the three branches, such as the
        // editor, the form has no fields.
        if (Application.platform == RuntimePlatform.Android)
        {
            form.AddField("app_assetbundle", "android");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            form.AddField("app_assetbundle", "ios");
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            form.AddField("app_assetbundle", "windows");
        }

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_USERINIT_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取城市信息
    /// </summary>
    public void getCityToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body; the city list takes no argument.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_GETCITY_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取学校信息
    /// </summary>
    /// <param name="cityId"></param>
    /// <param name="callBack"></param>
    public void getSchoolToServer(string cityId, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The school list is filtered by the city id the caller supplies.
        form.AddField("city_id", cityId);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_GETSCHOOL_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 发送短信验证码请求
    /// </summary>
    public void getSendSmsToServer(string phone, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The phone number is posted as mobile, the same key that getBindToServer uses.
        form.AddField("mobile", phone);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_SENDSMS_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 绑定账户
    /// </summary>
    public void getBindToServer(byte[] bytes, string namecn, string nameen, string cityId,
        string schoolId, string mobile, string code, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The head image turns the form into multipart, and the copied form.headers carries the
        // boundary. The text fields below travel as separate parts of the same body.
        form.AddBinaryData("head_img", bytes);
        form.AddField("name_cn", namecn);
        form.AddField("name_en", nameen);
        form.AddField("city_id", cityId);
        form.AddField("school_id", schoolId);
        form.AddField("mobile", mobile);
        // code is posted alongside mobile, the same key that getSendSmsToServer sends.
        form.AddField("code", code);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);
        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_BIND_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取关卡
    /// </summary>
    /// <param name="callBack"></param>
    public void getAllLevelToServer(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Placeholder body for the level list.
        form.AddField(NoParamkey, NoParamvalue);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_GETALLLevel_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 设置当前关卡
    /// </summary>
    /// <param name="callBack"></param>
    public void getSetLevelToServer(string levelID, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // The chosen level id is posted as level_id.
        form.AddField("level_id", levelID);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_SETLevel_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 判断是否开启了配音
    /// </summary>
    public void getEnableDubbingToServer(string levelID, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Logs the level id before sending.
        Debug.Log(levelID);
        form.AddField("level_id", levelID);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_ISENABLEDUBBING_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取配音前排行榜
    /// </summary>
    /// <param name="callBack"></param>
    public void getRankToServer(string id, string score, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Same video_id and score fields as getVideoDubbingUploadToServer, posted to the
        // pre-ranking URL.
        form.AddField("video_id", id);
        form.AddField("score", score);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_PRERANK_URL, headers, form.data, callBack));
    }

    /// <summary>
    /// 获取播放视频资源
    /// </summary>
    public void getPlayVideoToServer(string id,byte[] by, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        form.AddField("video_id", id);
        // The zip bytes make the form multipart, with video_id sent as a plain part beside them.
        form.AddBinaryData("zip", by);

        var headers = new Dictionary<string, string>(form.headers);
        headers.Add("ACCESS-TOKEN", SystemInfo.deviceUniqueIdentifier);

        StartCoroutine(WWWManager.Instance.FastWWW(GlobalVars.DEMO_GETPLAYVIDEO_URL, headers, form.data, callBack));
    }
    #endregion
}
