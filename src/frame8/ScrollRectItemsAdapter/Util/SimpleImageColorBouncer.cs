/*
 * Moves the color of this object's Graphic back and forth between a and b, mapping a sine wave
 * from -1..1 to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace frame8.ScrollRectItemsAdapter.Util
{
    public class SimpleImageColorBouncer : MonoBehaviour
    {
        public Color a, b;

        [Range(0.001f, 10f), SerializeField]
        float _PeriodInSeconds = 0.3f;

        Graphic _Graphic;

        void Start()
        {
            _Graphic = GetComponent<Graphic>();
        }

        void Update()
        {
            // One full cycle takes 2π times _PeriodInSeconds, about 1.9 seconds at the default
            // 0.3.
            _Graphic.color = Color.Lerp(a, b, (Mathf.Sin(Time.time / _PeriodInSeconds) + 1f) / 2f);
        }
    }
}
