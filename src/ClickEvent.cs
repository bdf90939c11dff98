/*
 * On EnterEvent the Image scales to 1.5 over half a second with DOTween, and ExitEvent returns it
 * to normal size in 0.1 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 按钮暂未设置区域,暂时无用
/// </summary>
public class ClickEvent : MonoBehaviour
{
    private Image Img;
    private void Awake()
    {
        Img = transform.GetComponent<Image>();
    }

    public void EnterEvent()
    {
        Img.rectTransform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
    }
    public void ExitEvent()
    {
        Img.rectTransform.DOScale(new Vector3(1, 1, 1), 0.1f);
    }
}
