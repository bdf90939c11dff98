/*
 * Panel listing the items dropped on level-up. SetInfo hides every grid slot, then fills one slot
 * per entry of MapModel.FallDownInfo and loads each icon through WWWManager. Closing the panel
 * calls MapModel.GetSpineMove.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 升级掉落界面：显示MapModel.FallDownInfo中的每个掉落物（prop_name名称、prop_icon图标地址），
/// 格子由Grid下的模板Item复制；关闭后主人物走到新关卡。
/// </summary>
public class FallDownView : MonoBehaviour
{
    private Button CloseBtn;
    private Transform Grid;
    private GameObject ItemTemplate;

    private void Awake()
    {
        CloseBtn = transform.Find("CloseBtn").GetComponent<Button>();
        Grid = transform.Find("Grid");
        ItemTemplate = Grid.Find("Item").gameObject;
        CloseBtn.onClick.AddListener(OnClickClose);
    }

    /// <summary>
    /// 显示掉落物
    /// </summary>
    public void SetInfo()
    {
        JArray info = Singleton<MapModel>.Instance.FallDownInfo;
        for (int i = 0; i < Grid.childCount; i++)
        {
            // Every slot, the template included, is hidden first, so slots left over from a longer
            // earlier list stay hidden.
            Grid.GetChild(i).gameObject.SetActive(false);
        }
        // 回复的info为null时没有掉落物
        for (int i = 0; info != null && i < info.Count; i++)
        {
            // Slots are reused by index and cloned from the template only when the grid runs out.
            Transform item = i < Grid.childCount ? Grid.GetChild(i) : Instantiate(ItemTemplate, Grid).transform;
            item.Find("Name").GetComponent<Text>().text = info[i]["prop_name"].Value<string>();
            item.gameObject.SetActive(true);
            // icon is declared inside the loop, so each download callback sets the image of its
            // own slot.
            Image icon = item.Find("Icon").GetComponent<Image>();
            StartCoroutine(SingletonMonoBehaviour<WWWManager>.Instance.FastWWW(info[i]["prop_icon"].Value<string>(), www =>
            {
                Texture2D texture = www.texture;
                icon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }));
        }
    }

    private void OnClickClose()
    {
        Singleton<PanelManager>.Instance.ClosePanel(UIPanelType.FallDownPanel);
        Singleton<MapModel>.Instance.GetSpineMove();
    }
}
