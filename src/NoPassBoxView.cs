/*
 * Shows the not-yet-passed items in a grid. ShowNoPassInfo stores the JArray in
 * MapModel.NoPassInfo and rebuilds the grid's children from it; ContinueBtn closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;

public class NoPassBoxView : MonoBehaviour 
{
    private Button KnowBtn;

    private GridLayoutGroup mGridObj;
    private RectTransform GridRect;


    private void Awake()
    {
        KnowBtn = transform.Find("ContinueBtn").GetComponent<Button>();

        mGridObj = transform.GetComponentInChildren<GridLayoutGroup>();
        GridRect = mGridObj.GetComponent<RectTransform>();

        KnowBtn.onClick.AddListener(OnClickKnowBtn);
    }

    public void ShowNoPassInfo(JArray noPassInfo)
    {
        Singleton<MapModel>.Instance.NoPassInfo = noPassInfo;
        ShowGridData();
    }

    private void OnClickKnowBtn()
    {
        Singleton<PanelManager>.Instance.ClosePanel(UIPanelType.NoPassPanel);
    }

    private void ShowGridData()
    {
        int count = mGridObj.transform.childCount;

        // Every child is hidden first.
        for (int i = 0; i < count; i++)
        {
            mGridObj.transform.GetChild(i).gameObject.SetActive(false);
        }

        // Width and x offset both become count × (cell width + spacing): 3 entries with cell 150
        // and spacing 10 give 480.
        GridRect.sizeDelta = new Vector2(Singleton<MapModel>.Instance.NoPassInfo.Count * (mGridObj.cellSize.x + mGridObj.spacing.x), GridRect.sizeDelta.y);
        GridRect.anchoredPosition3D = new Vector3(Singleton<MapModel>.Instance.NoPassInfo.Count * (mGridObj.cellSize.x + mGridObj.spacing.x), GridRect.anchoredPosition3D.y, GridRect.anchoredPosition3D.z);

        // Children get BoxEquItemInfo.SetInfo(i) only when there are at least as many children as
        // entries; with more entries than children, none are set up.
        if (Singleton<MapModel>.Instance.NoPassInfo.Count <= count)
        {
            for (int i = 0; i < Singleton<MapModel>.Instance.NoPassInfo.Count; i++)
            {
                Transform t = mGridObj.transform.GetChild(i);
                BoxEquItemInfo item = t.GetComponent<BoxEquItemInfo>();
                if(item==null)
                {
                    item = t.gameObject.AddComponent<BoxEquItemInfo>();
                }
                item.SetInfo(i);
            }
        }
    }
}
