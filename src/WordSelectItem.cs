/*
 * Clickable letter tile for a spelling view. A click, from the button or through IReadInput, asks
 * the view to check the letter and hides the tile when the view accepts it.
 */
using UnityEngine;
using UnityEngine.UI;

public class WordSelectItem : MonoBehaviour, IReadInput, IReadDisabled
{
    Button button;
    Image image;

    char Words;
    bool IsInit;
    SpellWordView View;
    void Init()
    {
        if (!IsInit)
        {
            image = GetComponent<Image>();
            button = GetComponent<Button>();
            // Guarded by IsInit, so repeated SetInfo calls never stack extra listeners.
            button.onClick.AddListener(OnClickWord);
            IsInit = true;
        }

    }
    public void SetInfo(char word,SpellWordView view)
    {
        Init();
        Words = word;
        View = view;
        Sprite sprite = Resources.Load("UIImage/Letter/" + word, typeof(Sprite)) as Sprite;
        image.sprite = sprite;
    }

    public void OnClickWord()
    {
        if (View.GetSelectResult(Words))
        {
            gameObject.SetActive(false);
        }
    }

    bool disabled = false;
    /// <summary>
    /// IReadInput entry point. It takes the same path as a button click, unless disabled.
    /// </summary>
    public void OnClick()
    {
        if (!disabled)
        {
            OnClickWord();
        }
    }

    /// <summary>
    /// Affects only the IReadInput path; the button's own listener still calls OnClickWord
    /// directly.
    /// </summary>
    public void SetDisabled(bool b)
    {
        disabled = b;
    }
}
