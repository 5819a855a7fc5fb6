// Stand-in for UnityEngine's SpriteRenderer: draws a sprite with a tint colour.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
