/*
 * Resizes an Image to fit inside a frame while keeping its aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图片效果：按框的大小等比缩放图片
/// </summary>
public class ImageEffectManager : SingletonMonoBehaviour<ImageEffectManager>
{
    /// <summary>
    /// 把图片（精灵的宽高，没有精灵时用当前大小）等比缩放到框内，设置图片的RectTransform大小；
    /// 框的宽或高不大于0时以整个屏幕为框
    /// </summary>
    public void GetImageData(Image image, float frameWidth, float frameHeight)
    {
        if (image == null)
        {
            return;
        }
        Vector2 size = image.rectTransform.sizeDelta;
        if (image.sprite != null)
        {
            size = new Vector2(image.sprite.rect.width, image.sprite.rect.height);
        }
        // Stops on a zero size, which would otherwise divide by zero below.
        if (size.x <= 0 || size.y <= 0)
        {
            return;
        }
        if (frameWidth <= 0 || frameHeight <= 0)
        {
            frameWidth = Screen.width;
            frameHeight = Screen.height;
        }
        // The smaller ratio keeps both sides inside the frame: an 800x600 sprite in a 400x400
        // frame gives min(0.5, 0.667) = 0.5, so the result is 400x300.
        float scale = Mathf.Min(frameWidth / size.x, frameHeight / size.y);
        image.rectTransform.sizeDelta = new Vector2(size.x * scale, size.y * scale);
    }
}
