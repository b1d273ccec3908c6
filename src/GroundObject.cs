using UnityEngine;

/// <summary>
/// A block of ground in the run. Its top-left corner is its map position, it hangs down by its
/// height, and its tiles may take the start and end sprites of the current ground theme.
/// </summary>
public class GroundObject : SegmentObject
{
    [SerializeField]
    private TileTheme[] m_tileThemes;

    public override void Setup()
    {
        int themeIdx = Gameplay.Instance.CurrentThemeGroundTileIndex;
        if (m_tileThemes == null || themeIdx < 0 || themeIdx >= m_tileThemes.Length || m_tileThemes[themeIdx] == null)
            return;
        TileList[0].sprite = m_tileThemes[themeIdx].startTile;
        TileList[TileList.Count - 1].sprite = m_tileThemes[themeIdx].endTile;
    }
}
