/// <summary>
/// State of the selected upgrade cell: bought, free of prerequisites, or normal.
/// </summary>
public enum UpgradeViewType
{
    Normal,
    NotRequire,
    Unlocked
}
