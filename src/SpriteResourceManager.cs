using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites loaded by Resources path, each loaded once and then served from the cache.
/// </summary>
public static class SpriteResourceManager
{
    private static readonly Dictionary<string, Sprite> s_cache = new Dictionary<string, Sprite>();

    public static Sprite GetSprite(string resourcePath)
    {
        Sprite sprite;
        // A destroyed cached sprite compares equal to null and is loaded again.
        if (!s_cache.TryGetValue(resourcePath, out sprite) || sprite == null)
        {
            sprite = Resources.Load<Sprite>(resourcePath);
            s_cache[resourcePath] = sprite;
        }
        return sprite;
    }
}
