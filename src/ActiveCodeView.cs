/*
 * Active-code entry popup. Both public setters call the lazy Init first, so whichever runs first
 * wires the buttons. IsInit keeps Init from adding listeners twice. Closing runs the callback
 * stored by SetCloseInfo. A successful server reply shows its message, closes the popup and runs
 * the callback stored by SetInfo.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ActiveCodeView : MonoBehaviour {

    private Action ActiveCallBack;
    private Action DownloadCallBack;

    private Button Close;
    private Button Active;
    private InputField InputText;

    private bool IsInit = false;

    private void Init()
    {
        if (!IsInit)
        {
            Close = transform.Find("CloseBtn").GetComponent<Button>();
            Active = transform.Find("ActiveBtn").GetComponent<Button>();
            InputText = transform.Find("InputField").GetComponent<InputField>();

            Close.onClick.AddListener(OnClickClose);
            Active.onClick.AddListener(OnClickActive);
            IsInit = true;
        }
    }

    public void SetInfo(Action downloadCallBack = null)
    {
        // Each setter replaces only its own callback, so SetInfo and SetCloseInfo can be called in
        // either order.
        Init();
        DownloadCallBack = downloadCallBack;
    }

    public void SetCloseInfo(Action activeCallBack = null)
    {
        Init();
        ActiveCallBack = activeCallBack;
    }

    private void OnClickClose()
    {
        Debug.Log("==========close");
        Singleton<PanelManager>.Instance.ClosePanel(70);
        // The close callback may be null, since both setters default it to null.
        if (ActiveCallBack!=null)
        {
            ActiveCallBack();
        }
    }
    private void OnClickActive()
    {
        // Empty input never reaches the server; a prompt is shown instead.
        if (!string.IsNullOrEmpty(InputText.text))
        {
            SingletonMonoBehaviour<NetManager>.Instance.GetExchangeActiveCodeToServer(InputText.text, ActiveServerCallBack);
        }
        else
        {
            SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo("请输入激活码！");
        }
    }
    private void ActiveServerCallBack(string str)
    {
        JObject jsonInfo = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject(str);
        // Any parsed reply is treated as done. Its "msg" is shown, the popup closes and the
        // download callback runs; an unparsed reply leaves the popup open.
        if (jsonInfo!=null)
        {
            SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo(jsonInfo["msg"].Value<string>());
            Singleton<PanelManager>.Instance.ClosePanel(70);
            if (DownloadCallBack!=null)
            {
                DownloadCallBack();
            }
        }
    }

}
