/*
 * Confirmation popup for buying a book with gold. SetCallBack must run before the popup is used;
 * it stores the price and the action to run after purchase. Confirm sends the price to the server,
 * and on a successful reply the view updates the gold balance, closes the popup, refreshes pay
 * data and runs the stored action. The activation-code button instead hands that same action to
 * ActiveCodeView.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 鹿币购书确认（面板34）：显示价格，确认后用鹿币购买再下载；绘本有激活码时可改用激活码
/// </summary>
public class ConfirmBuyView : MonoBehaviour
{
    private Text Price;
    private Button ConfirmBtn;
    private Button CancelBtn;
    private Button ActiveBtn;

    private Action DownloadCallBack;
    /// <summary>
    /// Kept as an int and sent to the server in its string form.
    /// </summary>
    private int CurPrice;

    private void Awake()
    {
        Price = transform.Find("Price").GetComponent<Text>();
        ConfirmBtn = transform.Find("ConfirmBtn").GetComponent<Button>();
        CancelBtn = transform.Find("CancelBtn").GetComponent<Button>();
        ActiveBtn = transform.Find("ActiveBtn").GetComponent<Button>();

        ConfirmBtn.onClick.AddListener(OnClickConfirm);
        CancelBtn.onClick.AddListener(OnClickCancel);
        ActiveBtn.onClick.AddListener(OnClickActive);
    }

    /// <summary>
    /// downloadCallBack在购买成功后执行；isShowActive为绘本是否也能用激活码解锁（显示激活码按钮）
    /// </summary>
    public void SetCallBack(Action downloadCallBack, int price, bool isShowActive)
    {
        DownloadCallBack = downloadCallBack;
        CurPrice = price;
        Price.text = price.ToString();
        ActiveBtn.gameObject.SetActive(isShowActive);
    }

    /// <summary>
    /// 由服务器用鹿币购买当前绘本（GlobalVars.BookId）
    /// </summary>
    private void OnClickConfirm()
    {
        SingletonMonoBehaviour<NetManager>.Instance.GetBuyDeerMoneyToServer(CurPrice.ToString(), "single", BuyInfoCallBack);
    }

    /// <summary>
    /// 购买成功：info为新的鹿币余额，提示msg，关闭后下载；失败时ToJObject已提示，界面不变
    /// </summary>
    private void BuyInfoCallBack(string str)
    {
        JObject jsonInfo = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        if (jsonInfo != null)
        {
            // The reply's info replaces the local balance outright; the price is not subtracted
            // locally.
            GlobalVars.UserDatas.UserGold = jsonInfo["info"].Value<int>();
            SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo(jsonInfo["msg"].Value<string>());
            Singleton<PanelManager>.Instance.ClosePanel(34);
            // Called after UserGold is set, so anything it reads sees the new balance.
            Singleton<BuyBookZIPModel>.Instance.UpdatePayData();
            if (DownloadCallBack != null)
            {
                DownloadCallBack();
            }
        }
    }

    private void OnClickCancel()
    {
        Singleton<PanelManager>.Instance.ClosePanel(34);
    }

    /// <summary>
    /// 改用激活码：打开激活码界面（面板70），激活成功后下载
    /// </summary>
    private void OnClickActive()
    {
        Singleton<PanelManager>.Instance.ClosePanel(34);
        Singleton<PanelManager>.Instance.OpenPanel(70, false);
        ActiveCodeView view = ResManager.GetInstance().GetCompentForID<ActiveCodeView>(70);
        // The same download action is passed on, so a successful activation leads to the same
        // download a purchase would.
        view.SetInfo(DownloadCallBack);
    }
}
