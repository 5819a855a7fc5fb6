// Stand-in for UnityEngine's Grid: the parent component of tilemaps; cells are unit squares.
namespace UnityEngine
{
    public class Grid : Behaviour
    {
    }
}
