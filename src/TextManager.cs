/*
 * Fills the attached Text character by character and ends with "..." once the rendered width
 * reaches 240.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour
{
    Text text;
    void Awake()
    {
        text = transform.GetComponent<Text>();
    }
    public void SetInfo(string str)
    {
        text.text = string.Empty;
        char[] s = str.ToCharArray();
        for (int i = 0; i < s.Length; i++)
        {
            // The width is checked before each append, so the last character can push the text
            // past 240.
            if (text.preferredWidth < 240)//字符总长为240
            {
                text.text += s[i];
            }
            else
            {
                text.text += "...";
                break;
            }
        }
    }
}
