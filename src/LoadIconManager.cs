/*
 * Loads book cover images into UI Images, either from a URL or from a book folder under
 * FileManager.PackagePath whose data.txt names the cover file. Both routes start a FastWWW
 * coroutine on this component. With no callback given, WWWCallBack turns the texture into a
 * sprite, sizes the image to it, optionally fits it to a frame and activates it. A supplied
 * callback replaces that handling entirely.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 加载绘本封面图片 
/// </summary>
public class LoadIconManager : SingletonMonoBehaviour<LoadIconManager> {

	
    public LoadIconManager() { }

  

    /// <summary> 从服务器加载绘本封面图片 </summary>
    /// <param name="url"> 绘本图片路径</param>
    /// <param name="img">  绘本图片 </param>
    /// <param name="frameImg"> 框框 </param>
    /// <param name="action">  图片加载完毕后的回调行为 </param> 
    public void GetServerCover( string url , Image img , Image frameImg = null , Action<WWW> action = null ) {
        if (action == null)
        {
            StartCoroutine(SingletonMonoBehaviour<WWWManager>.Instance.FastWWW(url, www => WWWCallBack(www, img, frameImg)));
        }
        else
        {
            StartCoroutine(SingletonMonoBehaviour<WWWManager>.Instance.FastWWW(url, action));
        }
    }

    /// <summary> 从本地加载绘本封面图片 </summary>
    /// <param name="bookId"> 绘本编号 </param>
    /// <param name="img">  绘本图片 </param>
    /// <param name="frameImg"> 框框 </param>
    /// <param name="action">  图片加载完毕后的回调行为 </param>
    public void GetLoacalCover(string bookId, Image img, Image frameImg = null, Action<WWW> action = null)
    {
        DebugLogManager.DebugInfo(bookId + "====" + FileManager.PackagePath);

        string configPath = System.IO.Path.Combine(FileManager.PackagePath, string.Format("{0}/data.txt", bookId));

        DebugLogManager.DebugInfo(configPath);
        // Without data.txt the method returns before any request, so the image is left untouched
        // and a given callback is never called.
        if (!FileManager.FileExists(configPath))
        {
            return;
        }

        string txtData = FileManager.ReadText(configPath);

        var index = txtData.IndexOf("\n");
        if (index < 0)
        {
            index = txtData.Length;
        }

        string headStr = txtData.Substring(0, index);

        var headInfo = headStr.Split(' ');

        string coverName = string.Empty;

        // The header is the first line of data.txt, split on spaces. Token 0 is skipped, and the
        // first key=value token whose key is cover wins. For the header "b1 cover=c.png",
        // coverName becomes "c.png". If no token matches, coverName stays empty and the path ends
        // at the book folder.
        for (int i = 1; i < headInfo.Length; i++)
        {
            var iData = headInfo[i].Split('=');
            if (iData[0] == "cover")
            {
               coverName = iData[1];
                break;
            }
        }

        string localpath = System.IO.Path.Combine(FileManager.PackagePath, string.Format("{0}/{1}", bookId, coverName));
 
        if (!localpath.StartsWith(GlobalVars.LOCAL_FILE_STARTWITH))
        {
            localpath = GlobalVars.LOCAL_FILE_STARTWITH + localpath;
        }

        DebugLogManager.DebugInfo("封面图片路径=" +localpath);
        if (action == null)
        {
            StartCoroutine(SingletonMonoBehaviour<WWWManager>.Instance.FastWWW(localpath, www => WWWCallBack(www, img, frameImg)));
        }
        else
        {
            StartCoroutine(SingletonMonoBehaviour<WWWManager>.Instance.FastWWW(localpath, action));
        }
    
     }

    /// <summary> 绘本图片加载回调行为 </summary>
    /// <param name="www">  WWW请求成功的图片</param>
    /// <param name="image">  这次加载的绘本图片 </param>
    /// <param name="frameImage"> 框框 </param>
    private void WWWCallBack(WWW www, Image image, Image frameImage)
    {
        // A cover that failed to load leaves the image as it was.
        if (!string.IsNullOrEmpty(www.error))
        {
            return;
        }
        Texture2D loadTexture = www.texture;
        // The image takes the texture's pixel size before any frame fitting, and the sprite's
        // pivot is its centre (0.5, 0.5).
        image.rectTransform.sizeDelta = new Vector2(loadTexture.width, loadTexture.height);
        Sprite temSprite = Sprite.Create(loadTexture, new Rect(0, 0, loadTexture.width, loadTexture.height), new Vector2(0.5f, 0.5f));
        image.sprite = temSprite;
        if (frameImage != null)
        {
            SingletonMonoBehaviour<ImageEffectManager>.Instance.GetImageData(image, frameImage.rectTransform.sizeDelta.x,frameImage.rectTransform.sizeDelta.y);
        }
        image.gameObject.SetActive(true);
    }
}
