/*
 * Shows the row's "One" child on SetInfo and hides both "One" and "Half" when disabled.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class UIDemo_PlayVideoItem : MonoBehaviour
{
    private GameObject one;
    private GameObject half;
    private bool isInit;

    private void Init()
    {
        if (!isInit)
        {
            one = transform.FindChild("One").gameObject;
            half = transform.FindChild("Half").gameObject;
            isInit = true;
        }
    }

    public void SetInfo(int index)
    {
        Init();
        one.SetActive(true);
    }

    private void OnDisable()
    {
        // one stays null until SetInfo has run Init.
        if (one != null)
        {
            one.SetActive(false);
            half.SetActive(false);
        }
    }
}
