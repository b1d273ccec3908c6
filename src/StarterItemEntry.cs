/*
 * Fills one UI row with the name and owned count of the consumable in a market slot, and blanks
 * both texts when the slot has no configured item.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StarterItemEntry : MonoBehaviour {

	[SerializeField]
    private Button m_button;
    
    [SerializeField]
    private TextMeshProUGUI m_nameText;

	[SerializeField]
    private TextMeshProUGUI m_remainText;

    public Button button { get { return m_button; } }
    
	void Start () {
	
	}
    
	public void Setup(int comsumeSlot)
	{
		MarketObjectInfo consumeInfo = DataConfigMrg.Instance.GetMarketConsumeObject(comsumeSlot);
		if( consumeInfo == null )
		{
			m_nameText.text = string.Empty;
			m_remainText.text = string.Empty;

			return;
		}
		m_nameText.text = consumeInfo.Name;
		// The slot number is also the index into the player's saved consumable counts; a count of
		// 3 shows "x 3".
		int consumeCount = LocalPlayerProfile.Instance.gameData.consumeObjects[comsumeSlot];
		m_remainText.text = "x " + consumeCount;

	}
	
	void Update () {
	
	}
}
