/*
 * Shared holder for the current download's cover sprite, URL, MD5 string and texture size.
 */
using Newtonsoft.Json.Linq;


using UnityEngine;

public class DownloadModel : Singleton<DownloadModel>
{
    /// <summary>
    /// 下载资离
    /// </summary>
    public Sprite CurDownloadIcon;
    public string CurDownloadURL;
    public string CurMd5;
    public Vector2 TextureSize;
}
