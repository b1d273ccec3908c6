/*
 * Shows floating damage labels from a pool of DamageInfo objects kept under this object.
 * AddDamageInfo reuses the first inactive label, or instantiates a new one when none is free, and
 * then hands it the text, type and position. A label deactivates itself when its lifetime ends,
 * which returns it to the pool, and ClearAll hides every label that is still showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageHintMgr : MonoBehaviour
{
	private static DamageHintMgr s_instance;
	public static DamageHintMgr Instance {
		get {
			if (s_instance == null)
			{
				// Found in the scene on first access and cached for later calls.
				s_instance = FindObjectOfType<DamageHintMgr>();
			}
			return s_instance;
		}
	}
	public DamageInfo m_damageInfoPrefab;

	private List<DamageInfo> m_damageInfos = new List<DamageInfo>();

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void AddDamageInfo(string damage, Vector2 pos, DamageInfo.DamageType damageType) {
		int freeIdx = -1;
		for(int i=0; i<m_damageInfos.Count; i++) {
			if(!m_damageInfos[i].gameObject.activeSelf) {
				freeIdx = i;
				break;
			}
		}

		DamageInfo damageInfo = null;
		if(freeIdx != -1) {
			// use gameobject in pool
			damageInfo = m_damageInfos[freeIdx];
			damageInfo.gameObject.SetActive(true);
		} else {
			// pool not enought free, so instansiate new gameobject
			freeIdx = m_damageInfos.Count;
			damageInfo = Instantiate(m_damageInfoPrefab);
			damageInfo.transform.SetParent(transform);
			damageInfo.transform.localScale = new Vector3(1f, 1f, 1f);
			m_damageInfos.Add(damageInfo);
		}

		damageInfo.rectTransform.anchoredPosition = pos;
		// The direction alternates with the pool index: even slots get 1 and odd slots get -1.
		// Every label lives 0.6 seconds.
		damageInfo.SetInfo(damage, damageType, pos, 0.6f, freeIdx % 2 == 0 ? 1 : -1);
		// Moving the label to the end of its siblings makes it draw above older labels.
		damageInfo.transform.SetAsLastSibling();
	}

	public void ClearAll() {
		for(int i=0; i<m_damageInfos.Count; i++) {
			if(m_damageInfos[i].gameObject.activeSelf) {
				m_damageInfos[i].gameObject.SetActive(false);
			}
		}
	}
}
