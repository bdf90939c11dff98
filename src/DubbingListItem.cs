/*
 * One recycled row of the dubbing list, bound by index to an entry of
 * DubbingListModel.DubbingInfoList. Delete asks the list view for confirmation, then calls the
 * server; on success it removes every entry with that id from the model and tells the view.
 * Tapping the row fetches the work's details, turns its cover into a sprite, and opens the details
 * panel with it.
 */
using Newtonsoft.Json.Linq;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 绘本配音作品列表（DubbingListView）的一行：书名、日期、分数，取自DubbingListModel.DubbingInfoList的
/// id、book_name、date、score；删除按钮经列表的删除提示确认后删除服务器上的作品，再从列表中去掉这一行；
/// 点行（BG）按id取作品详情，info的jInfo（各页url）、icon（封面地址）、name、title、desc、date、score交给
/// DubbingListDetailsView.SetInfo，star为星级（DubbingListModel.CurStarNum）
/// </summary>
public class DubbingListItem : MonoBehaviour
{
    public Text Name;
    public Text Date;
    public Text Score;
    public Button Delete;
    public Button BG;

    private ItemData Data;
    private int Id;
    private bool IsInit;

    public void SetItemData(ItemData itemData, int itemIndex)
    {
        // Listeners are added once per row object and later calls only rebind the data, so a
        // reused row does not fire twice.
        if (!IsInit)
        {
            Delete.onClick.AddListener(OnClickDelete);
            BG.onClick.AddListener(OnClickBG);
            IsInit = true;
        }
        Data = itemData;
        JObject info = DubbingListModel.Instance.DubbingInfoList[itemIndex];
        Id = info["id"].Value<int>();
        Name.text = info["book_name"].Value<string>();
        Date.text = info["date"].Value<string>();
        Score.text = info["score"].Value<string>();
    }

    private void OnClickDelete()
    {
        // 行会被列表复用，确认时删除的是点击时这一行的作品
        int id = Id;
        ItemData data = Data;
        DubbingListModel.Instance.dubbingListView.OpenDeletePrompt(id, () =>
            NetManager.Instance.getDeleteDubbingToServer(id, str =>
            {
                if (MethodManager.Instance.ToJObject(str) != null)
                {
                    // Matching by id rather than by index removes the right entry even if the list
                    // shifted while the request was pending.
                    DubbingListModel.Instance.DubbingInfoList.RemoveAll(info => info["id"].Value<int>() == id);
                    data.mChecked = true;
                    DubbingListModel.Instance.dubbingListView.DeleteInfo();
                }
            }));
    }

    private void OnClickBG()
    {
        // 行会被列表复用，打开的是点击时这一行的作品
        int id = Id;
        NetManager.Instance.getDubbingDetailsInfoToServer(id, str =>
        {
            JObject data = MethodManager.Instance.ToJObject(str);
            if (data != null)
            {
                JObject info = data["info"].Value<JObject>();
                // No target image or frame is passed. The callback receives the download and
                // builds a sprite from the whole texture with a centred pivot.
                LoadIconManager.Instance.GetServerCover(info["icon"].Value<string>(), null, null, www =>
                {
                    Texture2D texture = www.texture;
                    Sprite icon = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    // CurStarNum is stored on the model before the panel is opened.
                    DubbingListModel.Instance.CurStarNum = info["star"].Value<int>();
                    PanelManager.Instance.OpenPanel(UIPanelType.DubbingListDetailsPanel);
                    ResManager.GetInstance().GetCompentForID<DubbingListDetailsView>(UIPanelType.DubbingListDetailsPanel).SetInfo(info["jInfo"].Value<JArray>(), id,
                        icon, info["name"].Value<string>(), info["title"].Value<string>(), info["desc"].Value<string>(), info["date"].Value<string>(), info["score"].Value<string>());
                });
            }
        });
    }
}
