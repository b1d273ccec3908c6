/*
 * Asset holding a start tile sprite and an end tile sprite, created from the CreateTile menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Tile", menuName = "CreateTile/Tile")]
public class TileTheme : ScriptableObject
{
    public Sprite startTile;
    public Sprite endTile;

}
