/*
 * One row of the saved-dubbing list, reused by a scroll view. SetItemData or SetInfo binds the row
 * to an index in UIDemo_DubbingListMode.DubbingInfoList, fills the text fields and loads the
 * cover. In edit mode the select button toggles the record's id in the shared DeleteDubbingId
 * list. Otherwise tapping the row fetches the record's details, copies them into UIDemo_Model and
 * opens the dubbing screen.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class DubbingItemInfo : MonoBehaviour
{

    public Text Name;
    public Image Img;
    public Text time;
    public Text score;
    string id;
    public Button Select;
    public GameObject SelectState;
    public RectTransform VideoInfo;
    public Button BG;

    private JObject DubbingData;
    private int mItemDataIndex;

    private bool IsInit;
    private float InitVideoInfoPosX;
    private bool IsSelect;
    SuperScrollView.ItemData Data;
    // Use this for initialization
    public void Init()
    {
        // Listeners are added only on the first bind, so a recycled row does not fire its handlers
        // twice.
        if (!IsInit)
        {
            InitVideoInfoPosX = VideoInfo.localPosition.x;
            Select.onClick.AddListener(OnClickSelect);
            BG.onClick.AddListener(OnClickBG);
            IsInit = true;
        }
    }

    public void SetItemData(SuperScrollView.ItemData itemData, int itemIndex)
    {
        Data = itemData;
        Init();
        UpdateData(itemIndex);
    }

    public void SetInfo(int itemIndex)
    {
        Init();
        UpdateData(itemIndex);
    }

    public void UpdateData(int itemIndex)
    {
        mItemDataIndex = itemIndex;
        DubbingData = Singleton<UIDemo_DubbingListMode>.Instance.DubbingInfoList[mItemDataIndex];

        Name.text = DubbingData["video_name"].Value<string>();
        time.text = Singleton<UserDataManage>.Instance.GetDateTime(DubbingData["time"].Value<int>()).ToString();
        score.text = DubbingData["score"].Value<string>();
        id = DubbingData["record_id"].Value<string>();
        // A reused row shows whether its own record is picked for deletion.
        IsSelect = Singleton<UIDemo_DubbingListMode>.Instance.DeleteDubbingId.Contains(id);
        SelectState.SetActive(IsSelect);

        // Coroutines cannot start on an inactive object, so an inactive row keeps its old cover
        // until it is bound again while active.
        if(gameObject.activeSelf)
        {
            Img.sprite = null;
            // A cover still loading for the record this row showed before is dropped.
            StopAllCoroutines();
            // FastWWW hands the texture to WWWCallBack, which wraps the full texture in a sprite
            // with a centred pivot.
            StartCoroutine(WWWManager.Instance.FastWWW(DubbingData["video_img"].Value<string>(), WWWCallBack));
        }
    }

    private void WWWCallBack(WWW www)
    {
        Texture2D tex = www.texture;
        Sprite m_Sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        Img.sprite = m_Sprite;
    }

    public void SetEdit(bool isEdit)
    {
        if (isEdit)
        {
            // DOTween slides the info block to local x = -100 over half a second in edit mode, and
            // back to -20 when editing ends.
            VideoInfo.DOLocalMoveX(-100, 0.5f);
            // Entering edit mode shows the row as unselected.
            IsSelect = false;
            SelectState.SetActive(false);
        }
        else
        {
            VideoInfo.DOLocalMoveX(-20, 0.5f);
        }
    }

    void OnClickSelect()
    {
        IsSelect = !IsSelect;

        if (IsSelect)
        {
            SelectState.SetActive(true);
            // The Contains checks keep DeleteDubbingId free of duplicates, and Data.mChecked
            // follows it, so Data must have been set by SetItemData before a click.
            if (!Singleton<UIDemo_DubbingListMode>.Instance.DeleteDubbingId.Contains(id))
            {
                Singleton<UIDemo_DubbingListMode>.Instance.DeleteDubbingId.Add(id);
                Data.mChecked = true;
            }
        }
        else
        {   
            SelectState.SetActive(false);
            if (Singleton<UIDemo_DubbingListMode>.Instance.DeleteDubbingId.Contains(id))
            {
                Singleton<UIDemo_DubbingListMode>.Instance.DeleteDubbingId.Remove(id);
                Data.mChecked = false;
            }
        }
        // The list screen itself, so a row made in delete mode (scrolled into view) updates the
        // delete bar too.
        Singleton<UIDemo_DubbingListMode>.Instance.dubbingListView.GetDeleteState();
    }

    void OnClickBG()
    {
        // Taps on the row are ignored while the list is in delete mode.
        if (Singleton<UIDemo_DubbingListMode>.Instance.IsDeleting)
        {
            return;
        }

        SingletonMonoBehaviour<NetManager>.Instance.getRecordDetailToServer(id, RecordDetailCallBack);
    }

    private void RecordDetailCallBack(string str)
    {
        Debug.Log("作品详情数据=" + str);
        JObject o = (JObject)JsonConvert.DeserializeObject(str);
        if (o["errorcode"].Value<int>() == 0)
        {
            // The model is filled before GetVideoDubbingUI runs. The score comes from the row's
            // own text, and video_id is stored both as DuubingListID and as CurVideoId.
            Singleton<UIDemo_Model>.Instance.IsDubbingListEnter = true;
            Singleton<UIDemo_Model>.Instance.DubbingListEnterURL = o["data"]["mix_video"].Value<string>();
            Singleton<UIDemo_Model>.Instance.DubbingListInfoArray = o["data"]["dubbing"].Value<JArray>();
            Singleton<UIDemo_Model>.Instance.DubbingListScore = score.text;
            Singleton<UIDemo_Model>.Instance.DuubingListID =  o["data"]["video_id"].Value<string>();
            Singleton<UIDemo_Model>.Instance.CurVideoId= o["data"]["video_id"].Value<string>();
            Singleton<UIDemo_Model>.Instance.CurLevel = o["data"]["video_rank"].Value<int>();
            Singleton<UIDemo_Model>.Instance.shareh5url= o["data"]["share_h5"].Value<string>();

            UIDemo_Manager.Instance.GetVideoDubbingUI();
        }
    }
}
