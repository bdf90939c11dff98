/*
 * Detail popup for one book from the book list. SetInfo fills it from a book JObject. The download
 * button closes the popup, runs BuyBookZIPModel's unlock check, and starts the download through
 * PackageController when that check calls back.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 绘本详情（面板85）：封面、书名、价格；下载按钮与点绘本格子一样先走解锁判断再下载
/// </summary>
public class BookZIPDetailView : MonoBehaviour
{
    private Image Icon;
    private Text Name;
    private Text Price;
    private Button DownloadBtn;
    private Button CloseBtn;
    private Image IconFrame;       //封面的框（400x400），封面按它缩放

    private JObject JObj;

    private void Awake()
    {
        Icon = transform.Find("Icon").GetComponent<Image>();
        IconFrame = transform.Find("IconFrame").GetComponent<Image>();
        // Set once, before any cover is loaded into the frame.
        IconFrame.rectTransform.sizeDelta = new Vector2(400, 400);
        Name = transform.Find("Name").GetComponent<Text>();
        Price = transform.Find("Price").GetComponent<Text>();
        DownloadBtn = transform.Find("DownloadBtn").GetComponent<Button>();
        CloseBtn = transform.Find("CloseBtn").GetComponent<Button>();

        DownloadBtn.onClick.AddListener(OnClickDownload);
        CloseBtn.onClick.AddListener(OnClickClose);
    }

    /// <summary>
    /// jObj为书单里的一本绘本；封面先用系列封面，绘本自己的封面（book_thumb）加载后替换
    /// </summary>
    public void SetInfo(JObject jObj, BookZIPView view)
    {
        JObj = jObj;
        Name.text = jObj["book_name"].Value<string>();
        Price.text = jObj["book_price"].Value<string>();
        // The series cover from the list view is shown at once, so the popup is not blank while
        // book_thumb downloads.
        Icon.sprite = view.GetIconSprite();
        SingletonMonoBehaviour<LoadIconManager>.Instance.GetServerCover(jObj["book_thumb"].Value<string>(), Icon, IconFrame);
    }

    /// <summary>
    /// 关闭详情后按绘本的解锁条件（会员、激活码、渠道、购买）决定是否下载
    /// </summary>
    private void OnClickDownload()
    {
        Singleton<PanelManager>.Instance.ClosePanel(85);
        // Set before BuyBookZIP, whose callback may start the download at once.
        GlobalVars.IsGroupPackage = JObj["quality_union_id"] != null && JObj["quality_union_id"].Value<int>() != 0;
        Singleton<BuyBookZIPModel>.Instance.BuyBookZIP(JObj, DownLoadBook, true);
    }

    private void DownLoadBook()
    {
        Singleton<PanelManager>.Instance.OpenPanel(2, false);
        // The download uses book_zip, book_id, book_name and book_version from the JObj stored by
        // the last SetInfo.
        PackageController.Instance.SelectBook(JObj["book_zip"].Value<string>(), JObj["book_id"].Value<string>(), JObj["book_name"].Value<string>(), JObj["book_version"].Value<string>(), false);
    }

    private void OnClickClose()
    {
        Singleton<PanelManager>.Instance.ClosePanel(85);
    }
}
