/*
 * Sets Collide on the parent DataBindingMidas when a collider tagged "Human" or "Bomb" enters, but
 * only while the parent GoldZObject has alignIdx 0.
 */
using UnityEngine;

public class TriggerMidas : MonoBehaviour
{
    private DataBindingMidas dataBindingMidas;
    private GoldZObject goldZObject;

    public void Awake()
    {
        dataBindingMidas = GetComponentInParent<DataBindingMidas>();
        goldZObject = GetComponentInParent<GoldZObject>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // && binds tighter than ||, so both tags require alignIdx 0.
        if ((collision.gameObject.tag == "Human" && goldZObject.alignIdx == 0) ||
            collision.gameObject.tag == "Bomb" && goldZObject.alignIdx == 0)
            if (dataBindingMidas != null)
                dataBindingMidas.Collide = true;
    }
}
