/*
 * Runs a picture-check panel. Each time the panel is shown, it asks NetManager for a check image
 * and loads it into VerificationIcon. The continue button sends the typed text to the server for
 * checking. Both server replies are handled the same way: a non-zero errorcode shows the reply's
 * msg and leaves the panel open. Otherwise the maintenance code is checked, and a notice may open,
 * before the reply's own action runs. For the image request, that action is loading the picture;
 * for the check request, it is closing panel 6.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FamilySockView : MonoBehaviour {
    Button FamilyCloseBtn;
    Button FamilyContinueBtn;
    InputField FamilyInputText;
    Image VerificationIcon;
    /// <summary>
    /// Children are looked up by fixed paths, so renaming or moving any of them in the prefab
    /// breaks Awake before the listeners are attached.
    /// </summary>
    void Awake() {
        FamilyCloseBtn = transform.Find("CloseBtn").GetComponent<Button>();
        FamilyContinueBtn = transform.Find("ContinueBtn").GetComponent<Button>();
        FamilyInputText = transform.Find("InputBG/InputField").GetComponent<InputField>();
        VerificationIcon = transform.Find("VerificationIcon").GetComponent<Image>();
        FamilyCloseBtn.onClick.AddListener(OnClickFamilyClose);
        FamilyContinueBtn.onClick.AddListener(OnClickFamilyContinue);
    }
    void OnEnable() {
        // This runs on every enable, not only the first, so reopening the panel always fetches and
        // shows a new image.
        SingletonMonoBehaviour<NetManager>.Instance.GetFamilyImageResult(GetServerDataCall);
    }
    void OnClickFamilyClose() {
        Singleton<PanelManager>.Instance.ClosePanel(6);
    }
    void OnClickFamilyContinue() {
        // The field's text is sent exactly as typed, with no trimming and no empty check.
        SingletonMonoBehaviour<NetManager>.Instance.GetVerificationResult(FamilyInputText.text, GetServerVerificationDataCall);
    }
    void GetServerDataCall(string text) {
        DebugLogManager.DebugInfo("获取图形验证="+text);
        JObject jsondata = JsonConvert.DeserializeObject<JObject>(text as string);
        int error_code = jsondata["errorcode"].Value<int>();
        if (error_code != 0) {
            SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo(jsondata["msg"].Value<string>());
        } else {
            string maintaincode = jsondata["maintaincode"].Value<string>();
            // A code of "0" skips the notice entirely. Only "1" and "2" open one. Any other
            // non-zero code still reads the three maintenance fields but shows nothing.
            if (maintaincode != "0") {
                string maintain_notice = jsondata["maintain_notice"].Value<string>();
                string maintain_publisher = jsondata["maintain_publisher"].Value<string>();
                string maintain_publish_time = jsondata["maintain_publish_time"].Value<string>();
                if (maintaincode == "1" || maintaincode == "2") {
                    Singleton<NoticeModel>.Instance.OpenNotice(maintaincode, maintain_notice, maintain_publisher, maintain_publish_time);
                }
            }

            // The image is loaded whether or not a notice was opened, because this call sits
            // outside the maintenance branch.
            SingletonMonoBehaviour<LoadIconManager>.Instance.GetServerCover(jsondata["info"].Value<string>(), VerificationIcon);

        }

    }
    void GetServerVerificationDataCall(string text) {
        JObject jsondata = JsonConvert.DeserializeObject<JObject>(text as string);
        DebugLogManager.DebugInfo("图形验证结果=" + text);
        int error_code = jsondata["errorcode"].Value<int>();
        // On failure the panel is not closed, so the user can type again and press continue.
        if (error_code != 0) {
            SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo( jsondata["msg"].Value<string>());
        } else {
            string maintaincode = jsondata["maintaincode"].Value<string>();
            if (maintaincode != "0") {
                string maintain_notice = jsondata["maintain_notice"].Value<string>();
                string maintain_publisher = jsondata["maintain_publisher"].Value<string>();
                string maintain_publish_time = jsondata["maintain_publish_time"].Value<string>();
                if (maintaincode == "1" || maintaincode == "2") {
                    Singleton<NoticeModel>.Instance.OpenNotice(maintaincode, maintain_notice, maintain_publisher, maintain_publish_time);
                }
            }

            // Success closes the same panel 6 that the close button closes, after any maintenance
            // notice has been opened.
            Singleton<PanelManager>.Instance.ClosePanel(6);
            DebugLogManager.DebugInfo("图形验证成功！跳转支付宝");
        }
    }

}
