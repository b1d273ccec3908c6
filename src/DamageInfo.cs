/*
 * Animates one floating damage label. SetInfo restyles the text or the background for the damage
 * type and restarts a normalized lifetime. Update then drifts the label upward each frame until
 * that lifetime runs out, and deactivates the object so the pool can reuse it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageInfo : MonoBehaviour 
{
	public RectTransform rectTransform {
		get {
			if(m_rectTransform == null) {
				m_rectTransform = gameObject.GetComponent<RectTransform>();
			}
			return m_rectTransform;
		}
	}
	private RectTransform m_rectTransform;

	[SerializeField]
	private Image m_damageBG;
	[SerializeField]
	private Text m_damageText;
	private string m_damage;
	private DamageType m_damageType;
	private Vector2 m_pos;
	private float m_lifeTime;
	private float m_timeFactor;
	private int m_dir;

	public enum DamageType {
		Normal,
		Crit,
		Buff,
		Gold,
		Human,
		Bonus
	}
	// Use this for initialization
	void Start () 
	{
	
	}
	
	public void SetInfo(string damage, DamageType damageType, Vector2 pos, float lifeTime, int dir) {
		m_damage = damage;
		m_damageType = damageType;
		m_pos = pos;
		// m_lifeTime counts down from 1 to 0, and the time factor stretches that countdown to
		// lifeTime seconds; for example, 0.6 gives a factor of about 1.67.
		m_lifeTime = 1;
		m_timeFactor = 1.0f / lifeTime;
		m_dir = dir;

		// reset
		m_damageBG.gameObject.SetActive(false);
		// Pooled labels keep their last styling, so the background, scale and font size are reset
		// before the type-specific branch.
		transform.localScale = Vector3.one;

		m_damageText.fontSize = 32;
		m_damageText.text =  damage;
		if(damageType == DamageType.Normal) {
			m_damageText.color = Color.cyan;
		} else if(damageType == DamageType.Crit) {
			m_damageText.fontSize = 54;
			m_damageText.color = Color.red;
		} else if(damageType == DamageType.Buff) {
			m_damageText.fontSize = 54;
			m_damageText.color = Color.green;
		} else if(damageType == DamageType.Gold) {
			m_damageText.fontSize = 32;
			m_damageText.color = Color.yellow;
		} else if(damageType == DamageType.Bonus) {
			m_damageText.fontSize = 80;
			m_damageText.color = Color.yellow;
			// Bonus labels start at zero scale, tween up to full size and then tween back once.
			transform.localScale = new Vector3(0, 0, 0);
			LeanTween.scale(gameObject, new Vector3(1, 1, 1), 0.2f).setLoopPingPong(1);
		} else if(damageType == DamageType.Human) {
			// Human hits show a red circle sprite instead of text.
			m_damageText.text = string.Empty;
			m_damageBG.gameObject.SetActive(true);
			m_damageBG.sprite = SpriteResourceManager.GetSprite("sprites/circle");
			m_damageBG.rectTransform.sizeDelta = new Vector2(80, 80);
			m_damageBG.color = Color.red;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		m_lifeTime -= Time.deltaTime * m_timeFactor;
		if(m_lifeTime <= 0) {
			gameObject.SetActive(false);
			return;
		}

		Vector2 pos = m_pos;
		if(m_damageType != DamageType.Bonus) {
			// The label rises 40 units times its current scale over its full lifetime; Bonus
			// labels stay in place.
			pos.y += (1 - m_lifeTime) * 40 * transform.localScale.y;
		}
		rectTransform.anchoredPosition = pos;
	}
}
