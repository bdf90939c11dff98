/*
 * Shows the user's gold balance. Awake caches the Gold text and registers the view with
 * BuyBookZIPModel, and each time the view is enabled it reads the number again from
 * GlobalVars.UserDatas.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 书单界面：支付后刷新显示的鹿币余额
/// </summary>
public class BookListView : MonoBehaviour
{
    private Text Gold;

    private void Awake()
    {
        Gold = transform.Find("Gold").GetComponent<Text>();
        Singleton<BuyBookZIPModel>.Instance.bookListView = this;
    }

    private void OnEnable()
    {
        PayUpdateData();
    }

    /// <summary>
    /// 支付后更新数据：显示用户当前的鹿币数
    /// </summary>
    public void PayUpdateData()
    {
        // With no user data yet, the text keeps whatever it showed before.
        if (GlobalVars.UserDatas != null)
        {
            Gold.text = GlobalVars.UserDatas.UserGold.ToString();
        }
    }
}
