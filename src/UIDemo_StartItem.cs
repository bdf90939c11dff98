/*
 * Shows one clip entry with its two-language name and a downloaded cover image. On click it
 * records the clip's id in the shared model before opening the video player view. SetInfo can be
 * called many times on the same item, and the component lookups and click listener are set up only
 * on the first call.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
public class UIDemo_StartItem : MonoBehaviour 
{
    Image icon;
    Button iconBtn;
    Text Name;
    private string Id;
    private bool isInit;
    private void Init()
    {
        // The isInit guard keeps the click listener from being added again when a reused child
        // receives new data.
        if (!isInit)
        {
            icon = GetComponent<Image>();
            iconBtn = icon.GetComponent<Button>();
            Name = transform.Find("Name").GetComponent<Text>();
            iconBtn.onClick.AddListener(OnClickIcon);
            isInit = true;
        }
    }
    public void SetInfo(JObject info)
    {
        Init();
        Id = info["video_id"].Value<string>();
        Name.text = info["video_name_cn"].Value<string>() + "\n" + info["video_name_en"].Value<string>();
        // The coroutine runs on this item, so the download callback writes to this item's own
        // icon.
        StartCoroutine(SingletonMonoBehaviour<WWWManager>.Instance.FastWWW(info["video_img"].Value<string>(), WWWCallBack));
    }

    private void WWWCallBack(WWW www)
    {
        Texture2D texture = www.texture;
        // The sprite covers the whole texture with a centred pivot.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        icon.sprite = sprite;
    }

    private void OnClickIcon()
    {
        // The id must be stored before the play view is shown, since it is taken from the shared
        // model rather than passed along.
        Singleton<UIDemo_Model>.Instance.CurVideoId = Id;
        // 进入视频播放界面
        UIDemo_Manager.Instance.ShowPlayVideo();
    }
}
