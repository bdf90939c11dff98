using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

/// <summary>
/// 绘本资源包：在下载界面（面板2）显示进度下载、校验、解压资源包，检查阅读计划后打开绘本
/// </summary>
public class PackageController : SingletonMonoBehaviour<PackageController>
{
    private string URL;
    private string BookId;
    private string BookName;

    /// <summary>
    /// 选中绘本：url为资源包地址；这个版本没下载过（或isForce）时先下载（运营商网络下按家长的网络设置先提示），
    /// 已下载的直接检查阅读计划后打开
    /// </summary>
    public void SelectBook(string url, string bookId, string bookName, string bookVersion, bool isForce)
    {
        URL = url;
        BookId = bookId;
        BookName = bookName;
        GlobalVars.BookId = bookId;

        Singleton<PanelManager>.Instance.OpenPanel(2, false);
        DownLoadView view = GetView();
        view.ShowDescInfo(bookName);
        view.ShowProgress(0);

        bool isNew = isForce || CacheManager.isNewBookPackage(bookId, bookVersion);
        // With several books listed the view already shows the series cover (DownLoadView.OnEnable).
        if (GlobalVars.bookList == null || GlobalVars.bookList.Count <= 1)
        {
            if (isNew)
            {
                view.LoadIcon(Singleton<DownloadModel>.Instance.CurDownloadURL);
            }
            else
            {
                view.LoadLocalIcon();
            }
        }

        if (!isNew)
        {
            CheckBook();
        }
        else if (Singleton<BuyBookZIPModel>.Instance.NetworkCheckState())
        {
            DownloadPackage();
        }
        else
        {
            Singleton<BuyBookZIPModel>.Instance.OpenDownloadPrompt(DownloadPackage);
        }
    }

    private DownLoadView GetView()
    {
        return ResManager.GetInstance().GetCompentForID<DownLoadView>(2);
    }

    /// <summary>
    /// 下载资源包到临时目录，按DownloadModel.CurMd5校验（没有MD5时不校验），解压到PackagePath/绘本ID
    /// </summary>
    private void DownloadPackage()
    {
        Debug.Log("下载绘本=" + BookName + " " + URL);
        SingletonMonoBehaviour<WWWManager>.Instance.DownloadFile2(URL, response =>
        {
            DownLoadView view = GetView();
            if (response.isDone)
            {
                string zipPath = Path.Combine(FileManager.TempPath, BookId + ".zip");
                FileManager.SaveFile(zipPath, response.getData<byte[]>());
                string md5 = Singleton<DownloadModel>.Instance.CurMd5;
                if (!string.IsNullOrEmpty(md5) && !FileManager.GetMD5HashFromFile(zipPath).Equals(md5, StringComparison.OrdinalIgnoreCase))
                {
                    FileManager.DeleteFile(zipPath);
                    OpenError();
                    return;
                }
                if (!Unzip(zipPath))
                {
                    OpenError();
                    return;
                }
                if (view != null)
                {
                    view.ShowProgress(1);
                    view.ShowProgressMsg("下载完成");
                }
                CheckBook();
            }
            else if (!string.IsNullOrEmpty(response.ErrorText))
            {
                Debug.LogError("绘本下载错误=" + response.ErrorText);
                OpenError();
            }
            else if (view != null)
            {
                view.ShowProgress(response.progress);
                view.ShowProgressMsg(Mathf.Ceil(response.progress * 100) + "%");
            }
        });
    }

    /// <summary>
    /// 解压（先删掉旧版本的目录），删除压缩包；资源包不是有效的zip时返回false
    /// </summary>
    private bool Unzip(string zipPath)
    {
        string bookPath = Path.Combine(FileManager.PackagePath, BookId);
        try
        {
            if (Directory.Exists(bookPath))
            {
                Directory.Delete(bookPath, true);
            }
            ZipFile.ExtractToDirectory(zipPath, bookPath);
            return true;
        }
        catch (InvalidDataException e)
        {
            Debug.LogError("绘本解压失败=" + e.Message);
            return false;
        }
        finally
        {
            FileManager.DeleteFile(zipPath);
        }
    }

    private void OpenError()
    {
        Singleton<PromptModel>.Instance.OpenPromptUI(PromptType.OneBtnType, "下载失败", "下载异常，请重试", "确定", DownloadPackage);
    }

    /// <summary>
    /// 由服务器检查绘本是否在阅读计划里（计划绘本可能先显示计划封面），之后打开绘本
    /// </summary>
    private void CheckBook()
    {
        Singleton<BuyBookZIPModel>.Instance.SetCheckBookCallBack(OpenBook);
        SingletonMonoBehaviour<NetManager>.Instance.GetCheckDownLoadBookToServer(Singleton<BuyBookZIPModel>.Instance.CheckBookCall);
    }

    /// <summary>
    /// 打开绘本：文字绘本进文字阅读场景，其余进AI阅读场景（iOS用iOS的AI场景）
    /// </summary>
    private void OpenBook()
    {
        Singleton<PanelManager>.Instance.ClosePanel(2);
        string scene;
        if (GetBookFeature() == GlobalVars.TEXTREAD)
        {
            scene = GlobalVars.TextRead_SCENE;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            scene = GlobalVars.IOS_AI_SCENE;
        }
        else
        {
            scene = GlobalVars.AI_SCENE;
        }
        SingletonMonoBehaviour<MethodManager>.Instance.LoadSceneManager(scene);
    }

    /// <summary>
    /// 书单（或地图绘本）里这本绘本的book_feature，找不到时为null
    /// </summary>
    private string GetBookFeature()
    {
        foreach (JArray list in new[] { GlobalVars.bookList, GlobalVars.levelBookList })
        {
            if (list == null)
            {
                continue;
            }
            foreach (JToken book in list)
            {
                if (book["book_id"] != null && book["book_id"].Value<string>() == BookId && book["book_feature"] != null)
                {
                    return book["book_feature"].Value<string>();
                }
            }
        }
        return null;
    }
}
