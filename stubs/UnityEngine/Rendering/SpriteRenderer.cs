// Stand-in for UnityEngine's SpriteRenderer: draws a sprite with a tint colour; only the colour is kept.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
    }
}
