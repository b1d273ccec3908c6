/*
 * A one-shot trigger: the first Player-tagged collider to enter raises the game speed through
 * Gameplay and disables the box. ResetTrigger re-arms it.
 */
using UnityEngine;

public class TriggerChangeSpeed : MonoBehaviour
{
    private bool m_hasTriggerOnce = false;

    private BoxCollider2D m_boxCollider2d;

    int count = 0;

    private void Awake()
    {
        m_boxCollider2d = GetComponent<BoxCollider2D>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (m_hasTriggerOnce)
            return;

        if (collision.CompareTag("Player"))
        {
            count++;

            m_hasTriggerOnce = true;
            Gameplay.Instance.IncreaseSpeed();

            m_boxCollider2d.enabled = false;
        }
    }

    /// <summary>
    /// Reopens the trigger, so the next Player entry raises the speed again.
    /// </summary>
    public void ResetTrigger()
    {
        m_hasTriggerOnce = false;
        m_boxCollider2d.enabled = true;
    }
}
