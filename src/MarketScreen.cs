using UnityEngine;

/// <summary>
/// The market screen of the test scene; it stays hidden until shown.
/// </summary>
public class MarketScreen : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
