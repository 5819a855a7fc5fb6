// Stand-in for UnityEngine.Tilemaps' Tile: a tile asset showing a sprite.
namespace UnityEngine.Tilemaps
{
    public class Tile : TileBase
    {
        public Sprite sprite;
    }
}
