/// <summary>
/// 家长中心相关面板ID
/// </summary>
public enum Panel
{
    FamilyCenterView = 31,
    FamilyBuyRecordView = 32,
    BuyDiamondsView = 55,
}
