using UnityEngine;

/// <summary>
/// Spins its transform about z while doRotate is set, e.g. a human thrown into the air.
/// </summary>
public class Rotate : MonoBehaviour
{
    public bool doRotate;
    // Degrees per second; negative turns clockwise.
    public float speed = -360f;

    private float m_angle;

    void Update()
    {
        if (!doRotate)
        {
            m_angle = 0f;
            return;
        }
        m_angle = (m_angle + speed * Time.deltaTime) % 360f;
        transform.localEulerAngles = new Vector3(0f, 0f, m_angle);
    }
}
