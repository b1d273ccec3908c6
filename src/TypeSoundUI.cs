/// <summary>
/// DoozyUI sound names; only the names matter, they are passed to UIManager.PlaySound as strings.
/// </summary>
public enum TypeSoundUI
{
    buttonClick,
    sfxPurchase,
    sfxClaim,
    sfxClose
}
