// Stand-in for the Unity engine (UnityEngine): Sprite, a rectangle of a texture with a pivot and a pixels-per-unit scale.
using System;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Texture2D _texture;
        Rect _rect;
        Vector2 _pivot;
        float _pixelsPerUnit;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) =>
            Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight);

        /// <summary>pivot is given relative to the rect (0..1), as Unity takes it; Sprite.pivot reports it in pixels.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            if (texture == null)
                return null;
            if (rect.xMin < 0 || rect.yMin < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height +
                    ") from a " + texture.width + "x" + texture.height + " texture.");
            return new Sprite
            {
                _texture = texture,
                _rect = rect,
                _pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                _pixelsPerUnit = pixelsPerUnit,
            };
        }

        public Texture2D texture => _texture;
        public Rect rect => _rect;
        public Rect textureRect => _rect;
        public Vector2 pivot => _pivot;
        public float pixelsPerUnit => _pixelsPerUnit;

        /// <summary>The sprite's box in its own local space (units), placed by the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(_rect.width, _rect.height) / _pixelsPerUnit;
                Vector2 center = (new Vector2(_rect.width / 2f, _rect.height / 2f) - _pivot) / _pixelsPerUnit;
                return new Bounds(center, new Vector3(size.x, size.y, 0f));
            }
        }
    }
}
