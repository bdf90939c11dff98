using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 关于界面适配的问题
/// </summary>
public class CanvasSizeManager : SingletonMonoBehaviour<CanvasSizeManager>
{

    /// <summary>
    /// 标准宽度
    /// </summary>
    public float StandardWidth = 768f;
    /// <summary>
    /// 标准高度
    /// </summary>
    public float StandardHeight = 1024f;
    /// <summary>
    /// 公式中求出来的宽度倍数
    /// </summary>
    private float WidthAspect;
    /// <summary>
    /// 公式中求出来的高度倍数
    /// </summary>
    private float HeightAspet;

    /// <summary>
    /// 画布的CanvasScaler。
    /// </summary>
    private CanvasScaler canvasScaler;

    /// <summary>
    /// 画布。
    /// </summary>
    private RectTransform canvasTran;

    /// <summary>
    /// 背景图的宽度高度
    /// </summary>
    private float BGWidth = 768;
    private float BGHeigh = 1400;

    /// <summary>
    /// Needs a GameObject named Canvas with a CanvasScaler, and must run before any getter here,
    /// since they read the fields set below.
    /// </summary>
    public void Init()
    {
        canvasScaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
        canvasTran = canvasScaler.gameObject.GetComponent<RectTransform>();
        // Each aspect is reference size over canvas size. A 1536-wide canvas gives WidthAspect
        // 0.5, so GetWidthAspect(100) returns 200.
        WidthAspect = StandardWidth / GetCanvasWidth();
        // A zero canvas height makes HeightAspet infinite, and GetHeightAspect then returns 0.
        HeightAspet = StandardHeight / GetCanvasHeight();
    }
    /// <summary>
    /// 根据宽度比求出真实的宽度
    /// </summary>
    /// <param name="x"></param>
    /// <returns></returns>
    public float GetWidthAspect(float x)
    {
        return x / WidthAspect;
    }

    /// <summary>
    /// 根据高度比求出真实的高度
    /// </summary>
    /// <param name="y"></param>
    /// <returns></returns>
    public float GetHeightAspect(float y)
    {
        return y / HeightAspet;
    }
    /// <summary>
    /// 获取画布的宽
    /// </summary>
    /// <returns></returns>
    public float GetCanvasWidth()
    {
        return canvasTran.sizeDelta.x;
    }
    /// <summary>
    /// 获取画布的高
    /// </summary>
    /// <returns></returns>
    public float GetCanvasHeight()
    {
        return canvasTran.sizeDelta.y;
    }
    /// <summary>
    /// 背景图宽度
    /// </summary>
    /// <returns></returns>
    public float GetBGWidth()
    {
        return GetCanvasWidth();
    }
    /// <summary>
    /// 背景图高度
    /// </summary>
    /// <returns></returns>
    public float GetBGHeight()
    {
        // At exactly the 768 reference width, the fixed 1400 is returned. Otherwise the canvas
        // height is divided by width/768; for example, 1536×2048 gives 2048/2 = 1024.
        if (GetCanvasWidth() == BGWidth)
            return BGHeigh;
        return GetCanvasHeight() / (GetBGWidth() / BGWidth);
    }

}
