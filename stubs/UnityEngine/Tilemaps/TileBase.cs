// Stand-in for UnityEngine.Tilemaps' TileBase: an asset placed in tilemap cells.
namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject
    {
    }
}
