/*
 * Keeps one value of type T in a JSON file at a given path. The constructor writes a fresh T when
 * the file is missing. Load reads the file into the cached value and returns it, Save rewrites the
 * file from the cached value as indented JSON, and Delete removes the file. All three run under
 * the same lock.
 */
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// 使用Newtonsoft.Json.dll来操作Json文件读写
/// </summary>
/// <typeparam name="T"></typeparam>
public class JsonStore<T> where T : new()
{
    /// <summary>
    /// Because it is static in a generic class, there is one lock per closed type T. Stores of the
    /// same T share it even across different files, while JsonStore&lt;A&gt; and JsonStore&lt;B&gt;
    /// never block each other.
    /// </summary>
    private static object ObjectLock = new object();
    private readonly JsonSerializer serializer;
    private string filePath;
    private T source;

    #region .structors
    /// <summary>
    /// 构造函数:若该文件不存在则创建该文件
    /// </summary>
    /// <param name="path"></param>
    public JsonStore(string path)
    {
        serializer = new JsonSerializer();
        serializer.Formatting = Formatting.Indented;
        filePath = path;
        if (!File.Exists(filePath))
        {
            source = new T();
            Save();
        }
    }
    #endregion

    #region Public methods
    /// <summary>
    /// 加载Json数据
    /// </summary>
    /// <returns></returns>
    public T Load()
    {
        lock (ObjectLock)
        {
            try
            {
                using (
                    FileStream fileStream = new FileStream(filePath, FileMode.Open))
                {
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        using (JsonReader jsonReader = new JsonTextReader(streamReader))
                        {
                            source = serializer.Deserialize<T>(jsonReader);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            // An IOException, which includes a missing file, is swallowed and the previously
            // cached value is returned. That value is default(T) if neither Load nor the
            // constructor set it.
            return source;
        }
    }

    /// <summary>
    /// 保存Json数据
    /// </summary>
    public void Save()
    {
        lock (ObjectLock)
        {
            // FileMode.Create truncates an existing file, so the whole value is rewritten on each
            // save.
            using (
                FileStream fileStream = new FileStream(filePath, FileMode.Create))
            {
                using (StreamWriter streamWriter = new StreamWriter(fileStream))
                {
                    using (JsonWriter jsonWriter = new JsonTextWriter(streamWriter))
                    {
                        serializer.Serialize(jsonWriter, source);
                    }
                    streamWriter.Close();
                }
            }
        }
    }

    /// <summary>
    /// 删除该Json数据文件，若存在则删除并返回True，若不存在则返回False
    /// </summary>
    /// <returns></returns>
    public bool Delete()
    {
        lock (ObjectLock)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    #endregion
}
