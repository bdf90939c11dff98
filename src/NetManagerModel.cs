/*
 * Reports whether the active scene is a book-reading scene, recomputed from the scene name on
 * every read so it never goes stale.
 */
using UnityEngine.SceneManagement;

/// <summary>
/// 网络相关状态
/// </summary>
public class NetManagerModel : Singleton<NetManagerModel>
{
    /// <summary>
    /// 是否正在读绘本：当前场景是读绘本的场景（文字、AI、iOS AI、在线绘本）
    /// </summary>
    public bool IsInRead
    {
        get
        {
            string scene = SceneManager.GetActiveScene().name;
            return scene == GlobalVars.TextRead_SCENE || scene == GlobalVars.AI_SCENE
                || scene == GlobalVars.IOS_AI_SCENE || scene == GlobalVars.PACKAGE_SCENE;
        }
    }
}
