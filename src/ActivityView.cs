/*
 * Popup showing a server-loaded icon and a button that opens an external link. SetInfo runs the
 * lazy Init, starts the icon download, and stores the link, label text and close callback. The
 * button opens the link and removes the panel. Tapping the background removes the panel and then
 * runs the close callback, which the button path never does.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ActivityView : MonoBehaviour {


    private Action CallBack;//关闭回调

    private Button Btn;
    private Text BtnDesc;
    private Image Icon;
    private Button BG;

    private bool IsInit = false;

    private string URL;

    /// <summary>
    /// Frame size handed to GetImageData after the icon loads.
    /// </summary>
    private float FrameWidth = 400;
    private float FrameHeight = 400;

    private void Init()
    {
        if (!IsInit)
        {
            Btn = transform.Find("Button").GetComponent<Button>();
            BtnDesc = Btn.transform.Find("Text").GetComponent<Text>();
            Icon = transform.Find("Icon").GetComponent<Image>();
            BG = transform.Find("BGBottom").GetComponent<Button>();
            BG.onClick.AddListener(OnClickBG);
            Btn.onClick.AddListener(OnClickBtn);
            IsInit = true;
        }
    }

    /// <summary>
    /// 设置弹窗信息
    /// </summary>
    /// <param name="iconurl">icon地址</param>
    /// <param name="url">外链地址</param>
    /// <param name="btnText">button文字</param>
    /// <param name="callBack">关闭回调</param>
	public void SetInfo(string iconurl ,string url,string btnText, Action callBack)
    {
        Init();
        // The download finishes later in WWWCallBack, so the icon appears after SetInfo returns.
        LoadIcon(iconurl);
        URL = url;
        BtnDesc.text = btnText;
        CallBack = callBack;
    }

    private void OnClickBtn()
    {
        WebPageController.Instance.OpenURL(URL, null);
        // This path removes the panel without running CallBack.
        Singleton<PanelManager>.Instance.DeletePanel(67);
    }

    private void OnClickBG()
    {
        Singleton<PanelManager>.Instance.DeletePanel(67);
        if (CallBack != null)
        {
            CallBack();
        }
    }
    //获取图片图片
    private void LoadIcon(string url)
    {
        SingletonMonoBehaviour<LoadIconManager>.Instance.GetServerCover(url, Icon, null, WWWCallBack);
    }
    private void WWWCallBack(WWW www)
    {
        Texture2D t = www.texture;
        // The image is first sized to the texture's pixels, for example 512x256. GetImageData then
        // receives the 400x400 frame.
        Icon.rectTransform.sizeDelta = new Vector2(t.width, t.height);

        // The sprite spans the whole texture with a centered pivot.
        Sprite sp = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
        Icon.sprite = sp;
        SingletonMonoBehaviour<ImageEffectManager>.Instance.GetImageData(Icon, FrameWidth, FrameHeight);
        // The icon becomes visible only after its sprite is set.
        Icon.gameObject.SetActive(true);
    }
}
