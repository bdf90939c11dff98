/*
 * Letter slot for a spelling view that shows a background-letter image until ShowWord swaps in the
 * plain letter image. SetInfo must run first: it lazily caches both child images and their
 * starting sizes, loads the sprite named after the character, and resizes both images by the
 * view's word length.
 */
using UnityEngine;
using UnityEngine.UI;

public class WordCookItem : MonoBehaviour
{
    Image image;
    Image showImage;

    char Words;

    bool IsInit;
    Vector2 NeedWordInitSize;
    Vector2 ShowWordInitSize;

    SpellWordView View;
    /// <summary>
    /// Starting sizes are captured once, before any scaling, so ScaleState can reset to them on
    /// each SetInfo instead of compounding the shrink.
    /// </summary>
    void Init()
    {
        if (!IsInit)
        {
            image = transform.Find("NeedWord").GetComponent<Image>();
            showImage = transform.Find("ShowWord").GetComponent<Image>();
            NeedWordInitSize = image.rectTransform.sizeDelta;
            ShowWordInitSize = showImage.rectTransform.sizeDelta;
            IsInit = true;
        }

    }
    public void SetInfo(char word,SpellWordView view)
    {
        Init();
        Words = word;
        View = view;
        image.gameObject.SetActive(true);
        showImage.gameObject.SetActive(false);
        // The path uses the character itself, e.g. 'a' loads UIImage/LetterBG/a; if no such sprite
        // exists the cast yields null.
        Sprite sprite = Resources.Load("UIImage/LetterBG/" + word, typeof(Sprite)) as Sprite;
        image.sprite = sprite;
        ScaleState();
    }
    /// <summary>
    /// Relies on the character and images set up by SetInfo.
    /// </summary>
    public void ShowWord()
    {
        Sprite sprite = Resources.Load("UIImage/Letter/" + Words, typeof(Sprite)) as Sprite;
        showImage.sprite = sprite;
        image.gameObject.SetActive(false);
        showImage.gameObject.SetActive(true);
    }
    void ScaleState()
    {
        // Resetting first makes each call's scaling start from the captured sizes.
        image.rectTransform.sizeDelta = NeedWordInitSize;
        showImage.rectTransform.sizeDelta = ShowWordInitSize;
        if (View.GetWordLength() > 4)
        {
            // Each letter past four shrinks both images by 10%. A six-letter word gives
            // extraLetters = 2, so each side is 80% of its initial size.
            int extraLetters = View.GetWordLength() - 4;
            float needWidth = image.rectTransform.sizeDelta.x * (1 - extraLetters / 10f);
            float needHeight = image.rectTransform.sizeDelta.y * (1 - extraLetters / 10f);
            float showWidth = showImage.rectTransform.sizeDelta.x * (1 - extraLetters / 10f);
            float showHeight = showImage.rectTransform.sizeDelta.y * (1 - extraLetters / 10f);
            image.rectTransform.sizeDelta = new Vector2(needWidth, needHeight);
            showImage.rectTransform.sizeDelta = new Vector2(showWidth, showHeight);
        }
        else
        {
            // Words of four letters or fewer use fixed sizes rather than the captured ones.
            image.rectTransform.sizeDelta = new Vector2(117, 115);
            showImage.rectTransform.sizeDelta = new Vector2(122, 137);
        }
    }
}
