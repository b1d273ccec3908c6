/*
 * Sizes a rectangle from map units at 120 UI units each, and hides it once it has moved off to the
 * left.
 */
using UnityEngine;
public class ZoneDebugArea : BaseObject
{
	protected Vector2 	m_mapSize;
    
	void Start() {
    }

	public void SetSize(Vector2 size)
	{
		m_mapSize = size;
        rectTransform.sizeDelta = size * 120f;
    }
	public virtual void Setup()
	{
		
	}
    public override void OnGameStep(float dtTime)
    {
        base.OnGameStep(dtTime);
        // A width of 2 hides it once x drops below −10.
        if (m_mapPos.x < -m_mapSize.x - 8) {
            gameObject.SetActive(false);
        }
    }
}
