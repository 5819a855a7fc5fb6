// Stand-in for UnityEngine.Tilemaps' Tile: the plain tile asset the scenes place in tilemaps.
namespace UnityEngine.Tilemaps
{
    public class Tile : TileBase
    {
    }
}
