/*
 * On Start, opens the read-tree map UI for the plan_id taken from the current plan book info.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BattleView : MonoBehaviour {
    private void Start()
    {
        //访问网络请求树的状态
        Singleton<ReadTreeMapModel>.Instance.OpenReadTreeMapUI(1,Singleton<BuyBookZIPModel>.Instance.CurPlanBookInfo["plan_info"]["plan_id"].Value<string>());
    }
}
