/// <summary>
/// Which info panel the shop side panel shows.
/// </summary>
public enum TypeShop
{
    Upgrade,
    Mission,
    ConditionUpgrade
}
