/// <summary>
/// The views; each name equals the view's UIElement.elementName and its prefab under Resources/Views.
/// </summary>
public enum ViewIndex
{
    Loading,
    MainMenu,
    InGame,
    Buff
}
