/// <summary>
/// Reward currency; Gold is 0 and Gem 1, as the daily-mission TypeReward column counts them.
/// </summary>
public enum TypeFortuneReward
{
    Gold,
    Gem,
    FortuneChest
}
