/*
 * Shows a single reused prompt object under the Canvas, creating it on first use. Every call
 * rewrites the title, the content and all three buttons, so nothing from an earlier prompt carries
 * over.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示框：标题、内容与一个或两个按钮，点击按钮关闭提示框并执行对应回调
/// </summary>
public class PromptModel : Singleton<PromptModel>
{
    private GameObject promptUI;

    /// <summary>
    /// leftB/rightB：按钮是否为高亮样式；closeCall：点关闭按钮时回调
    /// </summary>
    public void OpenPromptUI(PromptType type, string title, string content, string leftBtnText, Action leftCall, bool leftB = false, string rightBtnText = null, Action rightCall = null, bool rightB = false, Action closeCall = null)
    {
        if (promptUI == null)
        {
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas == null)
            {
                canvas = new GameObject("Canvas", typeof(Canvas));
            }
            promptUI = new GameObject("PromptUI");
            promptUI.transform.SetParent(canvas.transform, false);
        }
        Transform root = promptUI.transform;
        root.Find("Title").GetComponent<Text>().text = title;
        root.Find("Content").GetComponent<Text>().text = content;
        SetButton(root.Find("LeftBtn"), leftBtnText, leftCall, leftB);
        SetButton(root.Find("RightBtn"), rightBtnText, rightCall, rightB);
        // The right button is configured even for OneBtnType and is then hidden, so its stale
        // callback cannot be clicked.
        root.Find("RightBtn").gameObject.SetActive(type == PromptType.TwoBtnType);
        SetButton(root.Find("CloseBtn"), null, closeCall, false);
        root.SetAsLastSibling();
        promptUI.SetActive(true);
    }

    private void SetButton(Transform btn, string text, Action call, bool highlight)
    {
        // A null label, such as the close button's, shows as empty text.
        btn.Find("Text").GetComponent<Text>().text = text ?? string.Empty;
        btn.GetComponent<Image>().color = highlight ? Color.white : GlobalVars.DisabledColor;
        Button button = btn.GetComponent<Button>();
        // Old listeners are cleared so reopening the prompt does not stack callbacks from earlier
        // calls.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            // The prompt is hidden before the callback runs, so a callback that calls OpenPromptUI
            // again leaves the new prompt showing.
            promptUI.SetActive(false);
            if (call != null)
            {
                call();
            }
        });
    }
}
