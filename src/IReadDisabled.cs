/// <summary>
/// 阅读器中可被禁用的输入
/// </summary>
public interface IReadDisabled
{
    void SetDisabled(bool b);
}
