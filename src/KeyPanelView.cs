/*
 * Runs key panel 5. The verification button sends the typed key to the server. Any reply that
 * parses as JSON shows its msg, closes the panel and runs the stored callback once. The buy button
 * is hidden through IosHide when the panel wakes.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class KeyPanelView : MonoBehaviour {
    Action CallBack;
    Button CloseBtn;
    Button VerificationBtn;
    Button BuyBtn;
    InputField InputText;
    void Awake() {
        CloseBtn = transform.Find("CloseBtn").GetComponent<Button>();
        VerificationBtn = transform.Find("VerificationBtn").GetComponent<Button>();
        BuyBtn = transform.Find("BuyBtn").GetComponent<Button>();
        InputText = transform.Find("InputField").GetComponent<InputField>();
        CloseBtn.onClick.AddListener(OnClickClose);
        VerificationBtn.onClick.AddListener(OnClickVerification);
        BuyBtn.onClick.AddListener(OnClickBuy);
        SingletonMonoBehaviour<MethodManager>.Instance.IosHide(BuyBtn.gameObject);
    }

    /// <summary>
    /// Only one callback is held, and a later call replaces an earlier one.
    /// </summary>
    public void SetAction(Action call) {
        CallBack = call;
    }
    void OnClickClose() {
        Singleton<PanelManager>.Instance.ClosePanel(5);
    }
    void OnClickVerification() {
        SingletonMonoBehaviour<NetManager>.Instance.GetKeyPanelResult(InputText.text, GetServerDataCall);
    }
    void OnClickBuy() {
    }

    void GetServerDataCall(string text) {
        JObject jsondata = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(text);
        // errorcode is not checked here, so a failed key and an accepted key both close the panel
        // and run the callback.
        if (jsondata != null)
        {
           SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo(jsondata["msg"].Value<string>());
            Singleton<PanelManager>.Instance.ClosePanel(5);
            // The callback is cleared after it runs, so a second reply cannot run it again.
            if (CallBack != null) { CallBack(); CallBack = null; }
           
        }

    }
}
