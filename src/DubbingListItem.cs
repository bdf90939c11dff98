using Newtonsoft.Json.Linq;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 绘本配音作品列表（DubbingListView）的一行：书名、日期、分数，取自DubbingListModel.DubbingInfoList的
/// id、book_name、date、score；删除按钮经列表的删除提示确认后删除服务器上的作品，再从列表中去掉这一行
/// </summary>
public class DubbingListItem : MonoBehaviour
{
    public Text Name;
    public Text Date;
    public Text Score;
    public Button Delete;

    private ItemData Data;
    private int Id;
    private bool IsInit;

    public void SetItemData(ItemData itemData, int itemIndex)
    {
        if (!IsInit)
        {
            Delete.onClick.AddListener(OnClickDelete);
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
                    DubbingListModel.Instance.DubbingInfoList.RemoveAll(info => info["id"].Value<int>() == id);
                    data.mChecked = true;
                    DubbingListModel.Instance.dubbingListView.DeleteInfo();
                }
            }));
    }
}
