/*
 * Panel with close, buy and redeem buttons plus a code field. Close and buy switch panels; redeem
 * sends the typed code to the server, and its reply handler shows the reply's msg, closes this
 * panel and then runs the callback set through SetCallBack.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using DG.Tweening;

/// <summary>
/// 创建时间：2019-9-28
/// 描述：钥匙消耗界面
/// </summary>
public class BuyDiamondsView : MonoBehaviour
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private Button CloseBtn;
    /// <summary>
    /// 购买按钮
    /// </summary>
    private Button BuyBtn;
    /// <summary>
    /// Set through SetCallBack and run after a parsed redeem reply; when it is never set, nothing
    /// runs.
    /// </summary>
    private System.Action ExchangeCallBack;

    /// <summary>
    /// 兑换钥匙输入框
    /// </summary>
    private InputField mInputField;
    /// <summary>
    /// 兑换按钮
    /// </summary>
    private Button ActiveBtn;


    #region Unity回调
    void Awake()
    {
        // Children are found by name, so CloseBtn, BuyBtn, ActiveBtn and InputField must each
        // exist under this object.
        CloseBtn = transform.Find("CloseBtn").GetComponent<Button>();
        BuyBtn = transform.Find("BuyBtn").GetComponent<Button>();
        ActiveBtn = transform.Find("ActiveBtn").GetComponent<Button>();
        mInputField = transform.Find("InputField").GetComponent<InputField>();
        CloseBtn.onClick.AddListener(OnClickClose);
        BuyBtn.onClick.AddListener(OnClickBuy);
        ActiveBtn.onClick.AddListener(OnClickActive);
    }

    #endregion

    /// <summary>
    /// 执行兑换方法回调
    /// </summary>
    public void SetCallBack(Action CallBack)
    {
        ExchangeCallBack = CallBack;
    }
    private void OnClickClose()
    {
        Singleton<PanelManager>.Instance.ClosePanel((int)Panel.BuyDiamondsView);
        // When the book list holds exactly one entry, closing also loads the scanner scene.
        if (GlobalVars.bookList!=null&&GlobalVars.bookList.Count == 1)
        {
            SingletonMonoBehaviour<MethodManager>.Instance.LoadSceneManager(GlobalVars.SCANNER_SCENE, true);
        }
    }
    private void OnClickBuy()
    {
        Singleton<PanelManager>.Instance.ClosePanel((int)Panel.BuyDiamondsView);
        Singleton<PanelManager>.Instance.OpenPanel((int)Panel.FamilyCenterView, true);
        // The panel is opened first, and then its component is fetched by the same panel id.
        FamilyCenterView mFamilyCenterView = ResManager.GetInstance().GetCompentForID<FamilyCenterView>((int)Panel.FamilyCenterView);
        mFamilyCenterView.SetCallBack(CallBack,false);
    }

    private void CallBack()
    {
        Singleton<PanelManager>.Instance.OpenPanel((int)Panel.FamilyBuyRecordView, false);
    }

    /// <summary>
    /// 领取激活码
    /// </summary>
    private void OnClickActive()
    {
        Debug.Log("OnClickActive");
        SingletonMonoBehaviour<NetManager>.Instance.GetExchangeActiveCodeToServer(mInputField.text,ActiveCallBack);
    }

    /// <summary>
    /// 领取激活码 回调
    /// </summary>
    /// <param name="str"></param>
    private void ActiveCallBack(string str)
    {
        Debug.Log("激活码数据==" + str);
        JObject IsSuccessJson = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);

        // Any reply that parses is handled the same way: its msg is shown, the panel closes and
        // the callback runs, whatever the reply reports.
        if (IsSuccessJson != null)
        {
            SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo(IsSuccessJson["msg"].Value<string>());
            Singleton<PanelManager>.Instance.ClosePanel((int)Panel.BuyDiamondsView);
            if (ExchangeCallBack != null)
            {
                ExchangeCallBack();
            }
        }
    }
  

}
