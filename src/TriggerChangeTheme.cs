/*
 * A one-shot trigger: the first Player-tagged collider to enter disables the box and has the
 * active theme change its colours. ResetTrigger re-arms it.
 */
using Spine.Unity;
using UnityEngine;

public class TriggerChangeTheme : MonoBehaviour
{
    private bool m_hasTriggerOnce = false;

    private BoxCollider2D m_boxCollider2d;

    private void Awake()
    {
        m_boxCollider2d = GetComponent<BoxCollider2D>();
    }

    private void Start()
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (m_hasTriggerOnce)
        {
            return;
        }

        if (collision.CompareTag("Player"))
        {
            m_hasTriggerOnce = true;
            m_boxCollider2d.enabled = false;

            Gameplay.Instance.currentActiveTheme.ChangeColorTheme();    
        }
    }

    /// <summary>
    /// Both the collider and the flag must be restored, or later Player entries are ignored.
    /// </summary>
    public void ResetTrigger()
    {
        m_boxCollider2d.enabled = true;
        m_hasTriggerOnce = false;
    }
}
