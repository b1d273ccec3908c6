/// <summary>
/// Lists four view indices in a fixed order: loading, main menu, in-game and buff.
/// </summary>
public class ViewConfig
{
    public static ViewIndex[] viewIndices = new ViewIndex[] {
        ViewIndex.Loading,
        ViewIndex.MainMenu,
        ViewIndex.InGame,
        ViewIndex.Buff
    };
}
