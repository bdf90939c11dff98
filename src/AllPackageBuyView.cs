/*
 * Buy popup offering a single book or a whole package. SetCallback must run after Awake and before
 * any click, because both buy handlers read the stored Info. A buy click records a user-data event
 * and remembers the price and mode. If the user has enough gold, it closes this popup and opens
 * FamilyCenterView, otherwise another panel. FamilyCenterView later calls EndFamilyCenter, which
 * sends the purchase; the reply updates gold, shows its message and runs the stored callback.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AllPackageBuyView : MonoBehaviour
{

    private Action CallBack;

    private Button BGBtn;
    private Button AllBuy;
    private Button OneBuy;
    private Text Desc;
    private Text OnePrice;
    private Text AllPrice;

    private JObject Info;
    /// <summary>
    /// Set by whichever buy button was clicked last and read by EndFamilyCenter after
    /// FamilyCenterView finishes.
    /// </summary>
    private string curPrice; //当前点击购买绘本的价格
    /// <summary>
    /// Either "package" or "single", sent with curPrice.
    /// </summary>
    private string buyModel;

    private void Awake()
    {
        BGBtn = transform.Find("BG1").GetComponent<Button>();
        AllBuy = transform.Find("AllBtn").GetComponent<Button>();
        OneBuy = transform.Find("OneBtn").GetComponent<Button>();
        Desc = transform.Find("Desc2").GetComponent<Text>();
        OnePrice = transform.Find("OnePrice").GetComponent<Text>();
        AllPrice = transform.Find("AllPrice").GetComponent<Text>();

        AllBuy.onClick.AddListener(OnClickAllBuy);
        OneBuy.onClick.AddListener(OnClickOneBuy);
        BGBtn.onClick.AddListener(OnClickBG);
    }

    public void SetCallback(Action callBack,JObject info)
    {
        CallBack = callBack;
        Info = info;
        // For example, a book_package_count of 10 shows "全套10本购买需要".
        Desc.text = "全套" + info["book_package_count"].Value<string>() + "本购买需要";
        OnePrice.text = info["book_price"].Value<string>();
        AllPrice.text = Info["book_package_price"].Value<string>();
    }

    //点击全套购买
    private void OnClickAllBuy()
    {
        Singleton<UserDataManageModel>.Instance.Book_UserData18();
        curPrice = Info["book_package_price"].Value<string>();
        buyModel = "package";
        // The same price is read as an int for this comparison but sent as a string. With 50 gold
        // and a package price of 60, the else branch opens the other panel instead.
        if (GlobalVars.UserDatas.UserGold >= Info["book_package_price"].Value<int>())
        {
            // This popup closes first, then FamilyCenterView opens and gets EndFamilyCenter as its
            // callback.
            OnClickBG();
            Singleton<PanelManager>.Instance.OpenPanel(31, true, false, false);
            FamilyCenterView view= ResManager.GetInstance().GetCompentForID<FamilyCenterView>(31);
            view.SetCallBack(EndFamilyCenter,false);
        }
        else
        {
            Singleton<PanelManager>.Instance.OpenPanel(55, true, false, false);
        }
    }
    //回调购买
    private void EndFamilyCenter()
    {
        SingletonMonoBehaviour<NetManager>.Instance.GetBuyDeerMoneyToServer(curPrice, buyModel, BuyInfoCallBack);
    }
    //购买回调
    private void BuyInfoCallBack(string str)
    {
        JObject jsonInfo = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        if (jsonInfo != null)
        {
            // The reply's "info" replaces the gold total rather than adjusting it.
            GlobalVars.UserDatas.UserGold = jsonInfo["info"].Value<int>();
            SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo(jsonInfo["msg"].Value<string>());
            if (CallBack!=null)
            {
                CallBack();
            }
        }
    }

    //点击单本购买
    private void OnClickOneBuy()
    {
        Singleton<UserDataManageModel>.Instance.Book_UserData19();
        curPrice = Info["book_price"].Value<string>();
        buyModel = "single";
        // Same flow as OnClickAllBuy, using book_price and "single".
        if (GlobalVars.UserDatas.UserGold >= Info["book_price"].Value<int>())
        {
            OnClickBG();
            Singleton<PanelManager>.Instance.OpenPanel(31, true, false, false);
            FamilyCenterView view = ResManager.GetInstance().GetCompentForID<FamilyCenterView>(31);
            view.SetCallBack(EndFamilyCenter,false);
        }
        else
        {
            Singleton<PanelManager>.Instance.OpenPanel(55, true, false, false);
        }
    }

    private void OnClickBG()
    {
        Singleton<PanelManager>.Instance.ClosePanel(58);
    }
}
