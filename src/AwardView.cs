/*
 * Shows a gold amount; SetInfo finds the Text/gold label on first use, then sets its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class AwardView : MonoBehaviour {

    private Text Gold;

    private bool IsInit = false;

    private void Init()
    {
        if (!IsInit)
        {
            Gold = transform.Find("Text/gold").GetComponent<Text>();
            IsInit = true;
        }
    }

    public void SetInfo(string gold)
    {
        Init();
        Gold.text = gold;
    }
}
