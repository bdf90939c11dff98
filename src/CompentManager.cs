/*
 * A lazily created single instance with helpers that add, fetch or remove a component of type T on
 * a given GameObject; each one does nothing and returns default when the object is null.
 */
using UnityEngine;
/// <summary>
/// 创建时间：2019-12-27
/// 描述：组件管理类
/// </summary>
public class CompentManager
{
    private static CompentManager mInstance;
    public static CompentManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new CompentManager();
        }
        return mInstance;
    }
    /// <summary>
    /// 添加组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="Obj"></param>
    /// <returns></returns>
    public T AddCompent<T>(GameObject Obj = null) where T : Component
    {
        // Returns the existing component when present and adds one only when it is missing, so
        // this call never adds a second copy.
        T t = default(T);
        if (Obj == null)
        {
            return t;
        }
        t = Obj.GetComponent<T>();
        if (t == null)
        {
            t = Obj.AddComponent<T>();
        }
        return t;


    }
    /// <summary>
    /// 得到组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="Obj"></param>
    /// <returns></returns>
    public T GetCompent<T>(GameObject Obj = null) where T : Component
    {
        T t = default(T);
        if (Obj == null)
        {
            return t;
        }
        t = Obj.GetComponent<T>();
        if (t == null)
        {
            return default(T);
        }
        return t;


    }
    /// <summary>
    /// 删除组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="Obj"></param>
    public void DeleteCompent<T>(GameObject Obj = null) where T : Component
    {
        if (Obj == null)
        {
            return;
        }
        T t = Obj.GetComponent<T>();
        // DestroyImmediate removes the component at once rather than at the end of the frame.
        GameObject.DestroyImmediate(t);

    }
}
