/// <summary>
/// 属性工具
/// </summary>
static class SetPropertyUtilityExt
{
    /// <summary>
    /// Compares all four channels exactly; writes and returns true only when at least one of them
    /// differs.
    /// </summary>
    public static bool SetColor(ref UnityEngine.Color currentValue, UnityEngine.Color newValue)
    {
        if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
        {
            return false;
        }

        currentValue = newValue;
        return true;
    }

    /// <summary>
    /// Same rule as SetColor, using Equals for the comparison.
    /// </summary>
    public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
    {
        if (currentValue.Equals(newValue))
        {
            return false;
        }

        currentValue = newValue;
        return true;
    }

    public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
    {
        // Two nulls count as unchanged, and a null current value with a non-null new one counts as
        // a change.
        if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
        {
            return false;
        }

        currentValue = newValue;
        return true;
    }
}
