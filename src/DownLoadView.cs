/*
 * Drives a download screen: a status message, a description, a radial progress fill with a pointer
 * icon that turns with it, and the book cover. The cover comes from one of three sources. The
 * first is a sprite already held in DownloadModel, used on enable. The others are a server URL or
 * a local file for GlobalVars.BookId, both loaded through LoadIconManager into WWWCallBack.
 * Disabling hides the cover and turns the pointer back to its start angle.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DownLoadView:MonoBehaviour
{
    private float FrameWidth = 400;
    private float FrameHeight = 400;
    private float InitDirctionZ=40.5f;

    private Image BookIcon;
    private Text Desc;
    private Image ProcessIcon;
    private Text ProcessText;
    private Image DirctionIcon;

    private void Awake()
    {
        BookIcon = transform.Find("BookIcon").GetComponent<Image>();
        Desc = transform.Find("Desc").GetComponent<Text>();
        ProcessIcon = transform.Find("ProcessBG/ProcessIcon").GetComponent<Image>();
        ProcessText = transform.Find("ProcessBG/Process").GetComponent<Text>();
        DirctionIcon = transform.Find("ProcessBG/DirectionIcon").GetComponent<Image>();
    }

    #region 事件监听
    private void OnEnable()
    {
        // The cached sprite in DownloadModel is shown only when bookList holds more than one
        // entry; otherwise the cover waits for LoadIcon(string) or LoadLocalIcon.
        if (GlobalVars.bookList.Count > 1)
        {
            LoadIcon(Singleton<DownloadModel>.Instance.CurDownloadIcon);
        }
    }
    private void OnDisable()
    {
        BookIcon.gameObject.SetActive(false);
        GetDirection(0);
    }
    #endregion

    #region 进度信息
    public void ShowProgressMsg(string msg)
    {
        ProcessText.text = msg;
    }
    public void ShowProgress(float progress)
    {
        // Unity clamps fillAmount to 0..1, and the pointer angle is taken from that clamped value
        // rather than the raw argument.
        ProcessIcon.fillAmount = progress;
        GetDirection(ProcessIcon.fillAmount);
    }
    #endregion

    #region 描述信息
    public void ShowDescInfo(string msg)
    {
        Desc.text = msg;
    }
    #endregion

    #region 加载封面
    /// <summary>
    /// 加载本地Icon
    /// </summary>
    private void LoadIcon(Sprite sprite)
    {
        BookIcon.sprite = sprite;
        BookIcon.rectTransform.sizeDelta = Singleton<DownloadModel>.Instance.TextureSize;
        ImageEffectManager.Instance.GetImageData(BookIcon, FrameWidth, FrameHeight);
        BookIcon.gameObject.SetActive(true);
    }
    public void LoadIcon(string url)
    {
        Debug.Log("封面地址="+url);
        Debug.Log("加载服务器书封面==========="+url);
        LoadIconManager.Instance.GetServerCover(url,BookIcon, null,WWWCallBack);
    }

    /// <summary>
    /// 加载本地封面
    /// </summary>
    public void LoadLocalIcon()
    {
        Debug.Log("加载本地书封面==========="+GlobalVars.BookId);
        LoadIconManager.Instance.GetLoacalCover(GlobalVars.BookId,BookIcon,null, WWWCallBack);
    }
    private void WWWCallBack(WWW www)
    {
        Texture2D tex = www.texture;
        // The cover takes the texture's pixel size before the 400x400 frame is passed to
        // ImageEffectManager.
        BookIcon.rectTransform.sizeDelta = new Vector2(tex.width, tex.height);
        Sprite m_Sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        BookIcon.sprite = m_Sprite;

        ImageEffectManager.Instance.GetImageData(BookIcon, FrameWidth, FrameHeight);
        BookIcon.gameObject.SetActive(true);

        Singleton<LoadingModel>.Instance.BookIcon = BookIcon;
    }
    #endregion

    private void GetDirection(float value)
    {
        // The Z angle is InitDirctionZ minus a full turn scaled by progress: at 0.25 it is 40.5 -
        // 90 = -49.5 degrees, and at 1 it ends 360 degrees below the start.
        DirctionIcon.rectTransform.localRotation = Quaternion.Euler(DirctionIcon.rectTransform.localRotation.x, DirctionIcon.rectTransform.localRotation.y,InitDirctionZ- value * 360);
    }
}
