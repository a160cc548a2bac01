/*
 * Shared pieces for the UI mesh effects: a base class whose SetDirty asks the graphic to rebuild
 * its mesh, an extension that turns an EffectArea choice into the rectangle an effect measures
 * against, a reference-counted material cache keyed by hash, and a small affine matrix. The matrix
 * is built from such a rectangle plus a cosine and sine, and maps vertex positions into a rotated
 * 0..1 space over that rectangle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    /// <summary>
    /// Area for the effect.
    /// </summary>
    public enum EffectArea
    {
        RectTransform,
        Fit,
        Character,
    }

    /// <summary>
    /// Base of the UI effects: a mesh effect that rebuilds its graphic's mesh when marked dirty.
    /// </summary>
    public abstract class UIEffectBase : BaseMeshEffect
    {
        // Reused between rebuilds; each effect empties it when done.
        protected static readonly List<UIVertex> tempVerts = new List<UIVertex>();

        /// <summary>
        /// Marks the graphic's vertices dirty, so its mesh is rebuilt through ModifyMesh.
        /// </summary>
        protected void SetDirty()
        {
            graphic.SetVerticesDirty();
        }
    }

    public static class EffectAreaExtensions
    {
        static readonly Rect rectForCharacter = new Rect(0, 0, 1, 1);

        /// <summary>
        /// Returns the RectTransform rect, a fixed unit rect for Character, or for Fit the bounding
        /// box of the vertices currently in vh; any other value falls back to the RectTransform
        /// rect.
        /// </summary>
        public static Rect GetEffectArea(this EffectArea area, VertexHelper vh, Graphic graphic)
        {
            switch (area)
            {
                case EffectArea.RectTransform:
                    return graphic.rectTransform.rect;
                case EffectArea.Character:
                    return rectForCharacter;
                case EffectArea.Fit:
                    Rect rect = new Rect();
                    UIVertex vertex = default(UIVertex);

                    const float max = float.MaxValue;
                    const float min = float.MinValue;

                    // Bounds start inverted, with min at float.MaxValue and max at float.MinValue,
                    // so the first vertex sets them and later vertices can only widen them.
                    rect.yMin = rect.xMin = max;
                    rect.yMax = rect.xMax = min;

                    for (var i = 0; i < vh.currentVertCount; i++)
                    {
                        vh.PopulateUIVertex(ref vertex, i);
                        rect.xMin = Mathf.Min(rect.xMin, vertex.position.x);
                        rect.yMin = Mathf.Min(rect.yMin, vertex.position.y);
                        rect.xMax = Mathf.Max(rect.xMax, vertex.position.x);
                        rect.yMax = Mathf.Max(rect.yMax, vertex.position.y);
                    }

                    return rect;
                default:
                    return graphic.rectTransform.rect;
            }
        }
    }

    public class MaterialCache
    {
        public static List<MaterialCache> materialCache = new List<MaterialCache>();

        public ulong hash { get; private set; }

        public int referenceCount { get; private set; }

        public Texture texture { get; private set; }

        public Material material { get; private set; }

        /// <summary>
        /// Looks up an entry by hash. A hit only raises its count and ignores texture and
        /// onCreateMaterial, so the material factory runs only on a miss, where the new entry
        /// starts at count 1.
        /// </summary>
        public static MaterialCache Register(ulong hash, Texture texture, System.Func<Material> onCreateMaterial)
        {
            var cache = materialCache.FirstOrDefault(x => x.hash == hash);
            if (cache != null) cache.referenceCount++;

            if (cache == null)
            {
                cache = new MaterialCache()
                {
                    hash = hash,
                    texture = texture,
                    material = onCreateMaterial.Invoke(),
                    referenceCount = 1
                };
                materialCache.Add(cache);
            }

            return cache;
        }

        public static void Unregister(MaterialCache cache)
        {
            if (cache == null) return;

            // Each Register is balanced by one Unregister. When the count reaches zero the entry
            // leaves the shared list and drops its material and texture references, so a later
            // Register with the same hash builds a fresh material.
            cache.referenceCount--;
            if (cache.referenceCount <= 0)
            {
                materialCache.Remove(cache);
                cache.material = null;
                cache.texture = null;
            }
        }
    }

    internal struct Matrix2x3
    {
        public float m00, m01, m02;
        public float m10, m11, m12;

        /// <summary>
        /// Maps a position to rect-normalised coordinates (0..1 across the rect), rotated about the
        /// rect centre by the angle whose cos and sin are given. Example: rect (0,0,100,50) with
        /// cos 1 and sin 0 gives m00 = 0.01, m11 = 0.02 and m02 = m12 = 0, so (50,25) maps to
        /// (0.5,0.5).
        /// </summary>
        public Matrix2x3(Rect rect, float cos, float sin)
        {
            // x and y are the rect origin in normalised units, shifted by -0.5 so the rotation
            // turns around the rect centre; the +0.5 in m02 and m12 moves the result back.
            var x = -rect.xMin / rect.width - 0.5f;
            var y = -rect.yMin / rect.height - 0.5f;
            m00 = cos / rect.width;
            m01 = -sin / rect.height;
            m02 = x * cos - y * sin + 0.5f;
            m10 = sin / rect.width;
            m11 = cos / rect.height;
            m12 = x * sin + y * cos + 0.5f;
        }

        /// <summary>
        /// Applies the affine transform: the 2x2 part times v, plus the translation column m02,
        /// m12.
        /// </summary>
        public static Vector2 operator *(Matrix2x3 m, Vector2 v)
        {
            return new Vector2(
                m.m00 * v.x + m.m01 * v.y + m.m02,
                m.m10 * v.x + m.m11 * v.y + m.m12
            );
        }
    }
}
