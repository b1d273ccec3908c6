// Stands in for Gamelogic Extensions' GLRandom; draws from UnityEngine.Random, so the engine's seed applies.
namespace Gamelogic.Extensions
{
    public static class GLRandom
    {
        // min inclusive, max exclusive; min when max <= min.
        public static int Range(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        // Between min and max, both inclusive.
        public static float Range(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }
    }
}
