/*
 * Decides whether a book package must be downloaded by comparing the version in the local data.txt
 * header with the server's version.
 */
using System.IO;

/// <summary>
/// 本地绘本资源包缓存
/// </summary>
public static class CacheManager
{
    /// <summary>
    /// 该绘本的这个版本是否还没下载：包目录下没有data.txt，或data.txt里记的版本不同，即为新包。
    /// data.txt首行是空格分隔的头信息，第一项之后为key=value（如cover=、version=），与LoadIconManager读封面的格式相同
    /// </summary>
    public static bool isNewBookPackage(string bookId, string version)
    {
        string configPath = Path.Combine(FileManager.PackagePath, string.Format("{0}/data.txt", bookId));
        if (!FileManager.FileExists(configPath))
        {
            return true;
        }
        string localVersion = GetHeadValue(FileManager.ReadText(configPath), "version");
        // Example: a local version=3 against a server "3" gives false. A server "4", or a header
        // with no version key, gives true.
        return localVersion == null || localVersion != version;
    }

    /// <summary>
    /// 首行头信息里key的值，没有时为null
    /// </summary>
    private static string GetHeadValue(string txtData, string key)
    {
        int index = txtData.IndexOf("\n");
        if (index < 0)
        {
            index = txtData.Length;
        }
        // Only the first line is read, and Trim removes a trailing '\r'. A word containing more
        // than one '=' is skipped because its split does not give exactly two parts.
        string[] headInfo = txtData.Substring(0, index).Trim().Split(' ');
        for (int i = 1; i < headInfo.Length; i++)
        {
            string[] iData = headInfo[i].Split('=');
            if (iData.Length == 2 && iData[0] == key)
            {
                return iData[1];
            }
        }
        return null;
    }
}
