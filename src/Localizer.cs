/*
 * Fills the Text on its object with the localized string for Key, at Start and again whenever
 * Localization switches language; an empty Key leaves the text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class Localizer : MonoBehaviour
{
    public string Key;

    void Start()
    {
        SetLanguage();
    }

    public void SetLanguage()
    {
        if (!string.IsNullOrEmpty(Key))
        {
            var str = Localization.Instance[Key];
            this.GetComponent<Text>().text = str;
        }
    }
}
