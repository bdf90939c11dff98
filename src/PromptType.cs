/// <summary>
/// 提示框类型：一个按钮或两个按钮
/// </summary>
public enum PromptType
{
    OneBtnType,
    TwoBtnType,
}
