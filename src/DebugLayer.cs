using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Developer panel: god mode, all maps active, a fixed starting horde, a fixed level to play and
/// a read-out of the scroll speed. Gameplay only reads it when one is assigned.
/// </summary>
public class DebugLayer : MonoBehaviour
{
    public bool isGodMode;
    public bool isFullMapActive;

    [SerializeField]
    private int m_initZom = -1;
    // Resource path of a level file to play instead of the generated zones; empty for none.
    [SerializeField]
    private string m_debugMapPath = string.Empty;
    [SerializeField]
    private Text m_speedText;

    private float m_chopX;

    public bool LoadDebugMap(LevelConfig levelConfig)
    {
        if (string.IsNullOrEmpty(m_debugMapPath))
            return false;
        LevelConfig debugMap = DataConfigMrg.Instance.LoadRawLevelConfig(m_debugMapPath);
        if (debugMap == null)
            return false;
        levelConfig.HeightMap = debugMap.HeightMap;
        levelConfig.PlacementObjects = debugMap.PlacementObjects;
        return true;
    }

    public void SetChopX(float chopX)
    {
        m_chopX = chopX;
        if (m_speedText != null)
            m_speedText.text = m_chopX.ToString("0.00");
    }

    public int GetInitZom()
    {
        return m_initZom;
    }
}
