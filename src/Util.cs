/*
 * Produces smooth 3-D value noise: GetNoise finds the integer cell around the point, eases the
 * position inside it with Smooth, and blends the values Lattice hashes from the integer
 * coordinates of the cell's eight corners.
 */
using UnityEngine;

public static class Util
{
    /// <summary>
    /// Smooth value noise: random values on the integer lattice, blended with a smoothstep.
    /// </summary>
    public static class Noise
    {
        // Returns a value in [0, 1]; equal inputs give equal outputs.
        public static float GetNoise(float x, float y, float z)
        {
            int ix = Mathf.FloorToInt(x), iy = Mathf.FloorToInt(y), iz = Mathf.FloorToInt(z);
            // Smooth keeps 0 and 1 fixed with zero slope, so cell edges show no creases; t = 0.25
            // gives 0.15625.
            float fx = Smooth(x - ix), fy = Smooth(y - iy), fz = Smooth(z - iz);
            float x00 = Mathf.Lerp(Lattice(ix, iy, iz), Lattice(ix + 1, iy, iz), fx);
            float x10 = Mathf.Lerp(Lattice(ix, iy + 1, iz), Lattice(ix + 1, iy + 1, iz), fx);
            float x01 = Mathf.Lerp(Lattice(ix, iy, iz + 1), Lattice(ix + 1, iy, iz + 1), fx);
            float x11 = Mathf.Lerp(Lattice(ix, iy + 1, iz + 1), Lattice(ix + 1, iy + 1, iz + 1), fx);
            return Mathf.Lerp(Mathf.Lerp(x00, x10, fy), Mathf.Lerp(x01, x11, fy), fz);
        }

        static float Smooth(float t)
        {
            return t * t * (3f - 2f * t);
        }

        static float Lattice(int x, int y, int z)
        {
            uint h = (uint) (x * 73856093 ^ y * 19349663 ^ z * 83492791);
            h ^= h >> 13;
            h *= 0x5bd1e995;
            h ^= h >> 15;
            // Keeps the low 24 bits and divides by their maximum, so the result lies in [0, 1].
            return (h & 0xFFFFFF) / (float) 0xFFFFFF;
        }
    }
}
