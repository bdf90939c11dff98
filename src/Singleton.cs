/// <summary>
/// 普通单例基类：第一次访问Instance时创建
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // T needs a public parameterless constructor, which the first read of Instance
                // calls.
                instance = new T();
            }
            return instance;
        }
    }
}
