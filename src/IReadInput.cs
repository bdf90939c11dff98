/// <summary>
/// 阅读器的点击输入：实现者在OnClick中执行点击时的行为
/// </summary>
public interface IReadInput
{
    void OnClick();
}
