/*
 * Wraps Unity's WWW for form posts, GET requests, downloads and uploads. Both FastWWW overloads
 * are coroutines the caller must start. DownloadFile2 and UploadFile start their own coroutines on
 * this object and report through WWWResponse. For both, Finish builds the final response the same
 * way: from 1f when there is no error, otherwise from the error text, with isDone set to success
 * and the WWW attached as Raw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;

/// <summary>
/// 网络请求管理：表单请求、图片下载、文件下载与上传
/// </summary>
public class WWWManager : SingletonMonoBehaviour<WWWManager>
{
    /// <summary>
    /// POST表单，返回服务器文本；网络错误且无返回内容时不回调
    /// </summary>
    public IEnumerator FastWWW(string url, Dictionary<string, string> headers, byte[] postData, Action<string> callBack)
    {
        WWW www = new WWW(url, postData, headers);
        yield return www;
        // A failed request that still returned bytes, such as an HTTP error page, is passed to the
        // callback as text. Only failures with an empty body are dropped with a log.
        if (!string.IsNullOrEmpty(www.error) && www.bytes.Length == 0)
        {
            Debug.LogError("请求失败 " + url + " : " + www.error);
            yield break;
        }
        if (callBack != null)
        {
            callBack(www.text);
        }
    }

    /// <summary>
    /// GET请求（图片等），完成后把WWW交给回调
    /// </summary>
    public IEnumerator FastWWW(string url, Action<WWW> callBack)
    {
        WWW www = new WWW(url);
        yield return www;
        if (callBack != null)
        {
            callBack(www);
        }
    }

    /// <summary>
    /// 下载文件：下载中每帧回调进度，结束时回调结果或错误
    /// </summary>
    public void DownloadFile2(string url, Action<WWWResponse> callback)
    {
        StartCoroutine(Download(url, callback));
    }

    private IEnumerator Download(string url, Action<WWWResponse> callback)
    {
        WWW www = new WWW(url);
        // callback must be non-null and may run once per frame with partial progress before the
        // final call from Finish.
        while (!www.isDone)
        {
            callback(new WWWResponse(www.progress));
            yield return null;
        }
        callback(Finish(www));
    }

    /// <summary>
    /// 上传文件：表单字段加文件数据（字段名file），带Token与语言头
    /// </summary>
    public void UploadFile(string url, byte[] bytes, NameValueCollection fields, Action<WWWResponse> callback)
    {
        WWWForm form = new WWWForm();
        // fields must be non-null. A key with several values yields them joined by commas through
        // the NameValueCollection indexer.
        foreach (string key in fields.AllKeys)
        {
            form.AddField(key, fields[key]);
        }
        form.AddBinaryData("file", bytes, "file.mp3", "audio/mpeg");
        // Copies the form's own headers, including the multipart content type, before the token
        // and language headers are added.
        var headers = new Dictionary<string, string>(form.headers);
        headers.Add(GlobalVars.TokenParam, GlobalVars.AUTH_TOKEN);
        headers.Add(GlobalVars.LanuageParam, Localization.Instance.CurrentLanguage);
        StartCoroutine(Upload(new WWW(url, form.data, headers), callback));
    }

    private IEnumerator Upload(WWW www, Action<WWWResponse> callback)
    {
        yield return www;
        callback(Finish(www));
    }

    private static WWWResponse Finish(WWW www)
    {
        WWWResponse response = string.IsNullOrEmpty(www.error) ? new WWWResponse(1f) : new WWWResponse(www.error);
        response.Raw = www;
        // isDone here means the request succeeded, not merely that it finished.
        response.isDone = string.IsNullOrEmpty(www.error);
        return response;
    }
}
