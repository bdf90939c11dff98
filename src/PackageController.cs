/*
 * Takes a picture book from selection to opening. SelectBook shows the download panel. If the
 * version is already held it goes straight to CheckBook; otherwise it downloads, asking first when
 * BuyBookZIPModel reports that the network needs it. DownloadPackage saves the zip to Temp, checks
 * its MD5, unzips it and calls CheckBook. CheckBook registers OpenBook with BuyBookZIPModel before
 * asking the server, and OpenBook then picks the scene from the unpacked book's feature.
 */
using System.IO;
using System.IO.Compression;
using UnityEngine;

/// <summary>
/// 绘本资源包：在下载界面（面板2）显示进度下载、按MD5校验并解压资源包，检查阅读计划后打开绘本
/// </summary>
public class PackageController : SingletonMonoBehaviour<PackageController>
{
    /// <summary>
    /// Kept so that retries from the prompt can call DownloadPackage again without arguments.
    /// </summary>
    private string URL;
    private string BookId;

    /// <summary>
    /// 选中绘本：url为资源包地址；这个版本没下载过（或isForce）时先下载（运营商网络下按家长的网络设置先提示），
    /// 已下载的直接检查阅读计划后打开
    /// </summary>
    public void SelectBook(string url, string bookId, string bookName, string bookVersion, bool isForce)
    {
        URL = url;
        BookId = bookId;
        GlobalVars.BookId = bookId;
        Singleton<PanelManager>.Instance.OpenPanel(2, false);
        DownLoadView view = GetView();
        view.ShowDescInfo(bookName);
        view.ShowProgress(0);

        // isForce makes even a cached version download again.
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
            // DownloadPackage is handed to the prompt as its callback.
            Singleton<BuyBookZIPModel>.Instance.OpenDownloadPrompt(DownloadPackage);
        }
    }

    private DownLoadView GetView()
    {
        return ResManager.GetInstance().GetCompentForID<DownLoadView>(2);
    }

    /// <summary>
    /// 下载资源包，显示进度，与DownloadModel.CurMd5校验（不符时提示重试），解压到PackagePath/绘本ID后检查阅读计划
    /// </summary>
    private void DownloadPackage()
    {
        SingletonMonoBehaviour<WWWManager>.Instance.DownloadFile2(URL, response =>
        {
            // The callback fires repeatedly, carrying progress updates until the download is done
            // or an error text appears.
            if (response.isDone)
            {
                string zipPath = Path.Combine(FileManager.TempPath, BookId + ".zip");
                FileManager.SaveFile(zipPath, response.getData<byte[]>());
                // String Equals is case-sensitive, so CurMd5 must be in the lowercase hex form
                // that FileManager produces.
                if (!FileManager.GetMD5HashFromFile(zipPath).Equals(Singleton<DownloadModel>.Instance.CurMd5))
                {
                    OpenError();
                    return;
                }
                // Extracts into the book's own folder, overwriting files left from an older
                // version.
                ZipFile.ExtractToDirectory(zipPath, Path.Combine(FileManager.PackagePath, BookId), true);
                GetView().ShowProgress(1);
                GetView().ShowProgressMsg("下载完成");
                CheckBook();
            }
            else if (!string.IsNullOrEmpty(response.ErrorText))
            {
                // Errors are only logged here; this path offers no prompt or retry.
                Debug.LogError("绘本下载错误=" + response.ErrorText);
            }
            else
            {
                GetView().ShowProgress(response.progress);
                // Rounds up, so a progress of 0.423 shows as 43%.
                GetView().ShowProgressMsg(Mathf.Ceil(response.progress * 100) + "%");
            }
        });
    }

    private void OpenError()
    {
        // Retrying downloads the whole package again.
        Singleton<PromptModel>.Instance.OpenPromptUI(PromptType.OneBtnType, "下载失败", "下载异常，请重试", "确定", DownloadPackage);
    }

    /// <summary>
    /// 由服务器检查绘本是否在阅读计划里（计划绘本可能先显示计划封面），之后打开绘本
    /// </summary>
    private void CheckBook()
    {
        // The callback is set before the request so that the reply handler can call OpenBook.
        Singleton<BuyBookZIPModel>.Instance.SetCheckBookCallBack(OpenBook);
        SingletonMonoBehaviour<NetManager>.Instance.GetCheckDownLoadBookToServer(Singleton<BuyBookZIPModel>.Instance.CheckBookCall);
    }

    /// <summary>
    /// 打开绘本：关闭下载界面，绘本包的feature为文字绘本时进文字阅读场景，其余进AI阅读场景
    /// </summary>
    private void OpenBook()
    {
        Singleton<PanelManager>.Instance.ClosePanel(2);
        // Reads the feature from the unpacked package, so the package must be in place before this
        // runs.
        SingletonMonoBehaviour<MethodManager>.Instance.LoadSceneManager(new BookObject(BookId).feature == GlobalVars.TEXTREAD ? GlobalVars.TextRead_SCENE : GlobalVars.AI_SCENE);
    }
}
